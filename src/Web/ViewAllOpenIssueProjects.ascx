<%@ Control Language="C#" AutoEventWireup="true" Inherits="Weltara.IssueTracker.Web.ViewAllOpenIssueProjects" %>
<asp:Repeater ID="wf_Projects" runat="server">
	<ItemTemplate>
		<h3><%# Server.HtmlEncode((string)Eval("ShortName")) %></h3>
		<a href='<%# SectionUrl + "/ViewProjectFiles/" + Eval("ID") %>'>Files</a>
		<ul>
		<asp:Repeater runat="server" DataSource='<%# GetOpenIssues((int)Eval("ID")) %>'>
			<ItemTemplate>
				<li><a href='<%# SectionUrl + "/EditIssue/" + Eval("ID") %>'><%# Server.HtmlEncode((string)Eval("Title")) %></a></li>
			</ItemTemplate>
		</asp:Repeater>
		</ul>
	</ItemTemplate>
</asp:Repeater>
