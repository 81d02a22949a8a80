<%@ Page Language="C#" Inherits="Cuyahoga.Web.SectionPage" %>
<!DOCTYPE html>
<html>
<head runat="server"><title>Issue tracker</title></head>
<body>
	<p><a href='<%= ResolveUrl("~/Login.aspx") %>'>Sign in or out</a></p>
	<form id="PageForm" runat="server"></form>
</body>
</html>
