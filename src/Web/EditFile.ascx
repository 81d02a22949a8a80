<%@ Control Language="C#" AutoEventWireup="true" Inherits="Weltara.IssueTracker.Web.EditFile" %>
<%@ Register TagPrefix="wit" TagName="IssueTrackerNav" Src="IssueTrackerNav.ascx" %>
<p><wit:IssueTrackerNav ID="IssueTrackerNav1" runat="server" /></p>
<asp:Label ID="wf_Status" runat="server" Visible="false" />
<table>
	<tr><td><asp:Literal ID="wf_FileUploadLabel" runat="server" Text="File" /></td><td><asp:FileUpload ID="wf_FileUpload" runat="server" /></td></tr>
	<tr><td><asp:Literal ID="wf_UploadFileName" runat="server" Text="Name" /></td><td><asp:Label ID="wf_UploadedFile" runat="server" /></td></tr>
	<tr><td><asp:Literal ID="wf_StoredFileName" runat="server" Text="Stored as" /></td><td><asp:Label ID="wf_StoredFile" runat="server" /> <asp:LinkButton ID="wf_DeleteFile" runat="server" Text="Delete" OnClick="wf_DeleteFile_Click" Visible="false" /></td></tr>
	<tr><td>Title</td><td><asp:TextBox ID="wf_Title" runat="server" Columns="60" /> <asp:Literal ID="wf_NumberDownloads" runat="server" Visible="false" /></td></tr>
</table>
<p><asp:LinkButton ID="wf_SaveFile" runat="server" Text="Save" OnClick="wf_SaveFile_Click" /> <asp:LinkButton ID="wf_Upload" runat="server" Text="Upload" OnClick="wf_Upload_Click" /> <asp:HyperLink ID="wf_Back" runat="server" Text="Back" /></p>
