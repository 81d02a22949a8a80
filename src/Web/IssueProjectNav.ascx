<%@ Control Language="C#" Inherits="Weltara.IssueTracker.Web.IssueProjectNav" %>
<asp:HyperLink ID="wf_Files" runat="server" Text="Project files" />
