<%@ Control Language="C#" AutoEventWireup="true" Inherits="Weltara.IssueTracker.Web.CommentsForIssue" %>
<asp:GridView ID="wf_CommentsForIssue" runat="server" AutoGenerateColumns="false">
	<Columns>
		<asp:BoundField DataField="CreatedDate" HeaderText="Date" />
		<asp:TemplateField HeaderText="Author"><ItemTemplate><%# Eval("CreatedBy.UserName") %></ItemTemplate></asp:TemplateField>
		<asp:TemplateField HeaderText="Comment"><ItemTemplate><%# Server.HtmlEncode((string)Eval("ThoughtContent")) %></ItemTemplate></asp:TemplateField>
		<asp:TemplateField><ItemTemplate><%# GetEditIssueCommentURL(Eval("ID").ToString(), (string)Eval("CreatedBy.UserName")) %></ItemTemplate></asp:TemplateField>
	</Columns>
</asp:GridView>
<p><asp:TextBox ID="wf_Comment" runat="server" TextMode="MultiLine" /> <asp:CheckBox ID="wf_Private" runat="server" Text="Private" />
<asp:LinkButton ID="wf_AddComment" runat="server" Text="Add comment" OnClick="wf_AddComment_Click" /> <asp:Label ID="wf_Status" runat="server" Visible="false" /></p>
