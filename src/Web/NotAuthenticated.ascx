<%@ Control Language="C#" Inherits="Cuyahoga.Web.UI.BaseModuleControl" %>
<p>Please <a href='<%= ResolveUrl("~/Login.aspx") %>'>sign in</a> to see this page.</p>
