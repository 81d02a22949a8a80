<%@ Page Language="C#" AutoEventWireup="false" Inherits="Weltara.IssueTracker.Web.Admin.Admin" %>
<!DOCTYPE html>
<html>
<head runat="server"><title>Administration</title></head>
<body>
	<form id="AdminForm" runat="server">
		<h1>Status types</h1>
		<asp:Repeater ID="wf_StatusTypes" runat="server">
			<HeaderTemplate><ul></HeaderTemplate>
			<ItemTemplate><li><%# Server.HtmlEncode((string)Eval("Name")) %><%# (bool)Eval("Active") ? "" : " (inactive)" %> <asp:HyperLink ID="hpledit" runat="server" Text="edit" /></li></ItemTemplate>
			<FooterTemplate></ul></FooterTemplate>
		</asp:Repeater>
		<asp:LinkButton ID="wf_NewStatusType" runat="server" Text="New status type" />
	</form>
</body>
</html>
