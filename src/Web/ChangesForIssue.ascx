<%@ Control Language="C#" AutoEventWireup="true" Inherits="Weltara.IssueTracker.Web.ChangesForIssue" %>
<asp:Label ID="wf_Status" runat="server" />
<asp:GridView ID="wf_ChangesForIssue" runat="server" AutoGenerateColumns="false">
	<Columns>
		<asp:BoundField DataField="CreatedDate" HeaderText="Date" />
		<asp:TemplateField HeaderText="By"><ItemTemplate><%# Eval("CreatedBy.UserName") %></ItemTemplate></asp:TemplateField>
		<asp:TemplateField HeaderText="Changes"><ItemTemplate><%# GetViewChanges((string)Eval("ThoughtContent")) %></ItemTemplate></asp:TemplateField>
	</Columns>
</asp:GridView>
