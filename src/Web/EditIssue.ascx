<%@ Control Language="C#" AutoEventWireup="true" Inherits="Weltara.IssueTracker.Web.EditIssue" %>
<%@ Register TagPrefix="wit" TagName="IssueTrackerNav" Src="IssueTrackerNav.ascx" %>
<%@ Register TagPrefix="wit" TagName="IssueProjectNav" Src="IssueProjectNav.ascx" %>
<p><wit:IssueTrackerNav ID="IssueTrackerNav1" runat="server" /> | <wit:IssueProjectNav ID="ctrl_ProjectNav" runat="server" /></p>
<p><asp:LinkButton ID="LinkButton1" runat="server" Text="Save" OnClick="wf_Save_Click" /> <asp:LinkButton ID="LinkButton2" runat="server" Text="Back" OnClick="wf_Back_Click" /></p>
<table>
	<tr><td>Title</td><td><asp:TextBox ID="wf_Title" runat="server" Columns="60" /></td></tr>
	<tr><td>Project</td><td><asp:DropDownList ID="wf_Projects" runat="server" DataTextField="ShortName" DataValueField="ID" /></td></tr>
	<tr><td>Created</td><td><asp:Label ID="wf_CreatedDate" runat="server" /></td></tr>
	<tr><td>Status</td><td><asp:DropDownList ID="wf_Statuses" runat="server" DataTextField="Name" DataValueField="ID" /></td></tr>
	<tr><td>Complete</td><td><asp:CheckBox ID="wf_Complete" runat="server" /> <asp:Label ID="wf_CompletedDate" runat="server" /></td></tr>
	<tr><td>Priority</td><td><asp:DropDownList ID="wf_Priorities" runat="server" DataTextField="Name" DataValueField="ID" /></td></tr>
	<tr><td>Assigned to</td><td><asp:DropDownList ID="wf_AssignedTo" runat="server" DataTextField="UserName" DataValueField="Id" /></td></tr>
	<tr><td><asp:Literal ID="wf_VersionLabel" runat="server" Text="Version" /></td><td><asp:DropDownList ID="wf_Versions" runat="server" DataTextField="Name" DataValueField="ID" /></td></tr>
	<tr><td>Reported by</td><td><asp:DropDownList ID="wf_ReportedBy" runat="server" DataTextField="UserName" DataValueField="Id" /></td></tr>
	<tr><td>Subject</td><td><asp:TextBox ID="wf_Subject" runat="server" Columns="60" /></td></tr>
	<tr><td>Description</td><td><asp:TextBox ID="wf_Description" runat="server" TextMode="MultiLine" /></td></tr>
</table>
<asp:MultiView ID="MultiView1" runat="server" ActiveViewIndex="0">
	<asp:View ID="view_Comments" runat="server">
		<p><asp:LinkButton ID="wf_Comments1" runat="server" CommandName="SwitchViewByID" CommandArgument="view_Comments" />
		<asp:LinkButton ID="wf_Changes1" runat="server" CommandName="SwitchViewByID" CommandArgument="view_Changes" />
		<asp:LinkButton ID="wf_Times1" runat="server" CommandName="SwitchViewByID" CommandArgument="view_TimeEntries" Visible="false" /></p>
		<asp:PlaceHolder ID="place_issuecomments" runat="server" />
	</asp:View>
	<asp:View ID="view_Changes" runat="server">
		<p><asp:LinkButton ID="wf_Comments2" runat="server" CommandName="SwitchViewByID" CommandArgument="view_Comments" />
		<asp:LinkButton ID="wf_Changes2" runat="server" CommandName="SwitchViewByID" CommandArgument="view_Changes" />
		<asp:LinkButton ID="wf_Times2" runat="server" CommandName="SwitchViewByID" CommandArgument="view_TimeEntries" Visible="false" /></p>
		<asp:PlaceHolder ID="place_issuechanges" runat="server" />
	</asp:View>
	<asp:View ID="view_TimeEntries" runat="server">
		<p><asp:LinkButton ID="wf_Comments3" runat="server" CommandName="SwitchViewByID" CommandArgument="view_Comments" />
		<asp:LinkButton ID="wf_Changes3" runat="server" CommandName="SwitchViewByID" CommandArgument="view_Changes" />
		<asp:LinkButton ID="wf_Times3" runat="server" CommandName="SwitchViewByID" CommandArgument="view_TimeEntries" /></p>
		<asp:PlaceHolder ID="place_timeentries" runat="server" />
	</asp:View>
</asp:MultiView>
<p><asp:LinkButton ID="wf_Save" runat="server" Text="Save" OnClick="wf_Save_Click" /> <asp:LinkButton ID="wf_Back" runat="server" Text="Back" OnClick="wf_Back_Click" /></p>
