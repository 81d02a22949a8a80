<%@ Control Language="C#" AutoEventWireup="true" Inherits="Weltara.IssueTracker.Web.ViewProjectFiles" %>
<p><a href='<%= SectionUrl %>'>All projects</a> | <a href='<%= SectionUrl + "/EditFile/" + ProjectID %>'>Upload a file</a></p>
<asp:GridView ID="wf_Files" runat="server" AutoGenerateColumns="false">
	<Columns>
		<asp:BoundField DataField="Title" HeaderText="Title" />
		<asp:TemplateField HeaderText="Name"><ItemTemplate><a href='<%# SectionUrl + "/EditFile/" + ProjectID + "/" + Eval("ID") %>'><%# Server.HtmlEncode((string)Eval("DisplayName")) %></a></ItemTemplate></asp:TemplateField>
		<asp:BoundField DataField="Size" HeaderText="Size" />
		<asp:BoundField DataField="NrOfDownloads" HeaderText="Downloads" />
	</Columns>
</asp:GridView>
