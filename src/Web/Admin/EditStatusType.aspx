<%@ Page Language="C#" AutoEventWireup="false" Inherits="Weltara.IssueTracker.Web.Admin.EditStatusType" %>
<!DOCTYPE html>
<html>
<head runat="server"><title>Administration</title></head>
<body>
	<form id="EditStatusTypeForm" runat="server">
		<h1>Status type</h1>
		<table>
			<tr><td>Name</td><td><asp:TextBox ID="wf_Name" runat="server" /></td></tr>
			<tr><td>Value</td><td><asp:TextBox ID="wf_Value" runat="server" /></td></tr>
			<tr><td>Active</td><td><asp:CheckBox ID="wf_Active" runat="server" /></td></tr>
		</table>
		<p><asp:LinkButton ID="wf_Submit" runat="server" Text="save status type" OnClick="wf_Submit_Click" />
		<asp:LinkButton ID="wf_Back" runat="server" Text="back" OnClick="wf_Back_Click" />
		<asp:Label ID="wf_Status" runat="server" /></p>
	</form>
</body>
</html>
