<%@ Page Language="C#" Inherits="Cuyahoga.Web.SignInPage" %>
<!DOCTYPE html>
<html>
<head runat="server"><title>Sign in</title></head>
<body>
	<form id="LoginForm" runat="server">
		User name: <asp:TextBox ID="UserName" runat="server" />
		<asp:Button ID="SignIn" runat="server" Text="Sign in" OnClick="SignIn_Click" />
		<asp:Button ID="SignOut" runat="server" Text="Sign out" OnClick="SignOut_Click" />
		<asp:Label ID="Message" runat="server" />
	</form>
</body>
</html>
