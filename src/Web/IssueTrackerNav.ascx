<%@ Control Language="C#" AutoEventWireup="true" Inherits="Weltara.IssueTracker.Web.IssueTrackerNav" %>
<asp:HyperLink ID="wf_Home" runat="server" Text="All projects" />
