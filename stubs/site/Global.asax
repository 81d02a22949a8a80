<%@ Application Inherits="Cuyahoga.Web.HostApplication" %>
