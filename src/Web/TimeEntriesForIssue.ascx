<%@ Control Language="C#" AutoEventWireup="true" Inherits="Weltara.IssueTracker.Web.TimeEntriesForIssue" %>
<asp:Label ID="wf_Status" runat="server" Visible="false" />
<asp:GridView ID="wf_TimeEntries" runat="server" AutoGenerateColumns="false" ShowFooter="true" OnRowDataBound="wf_TimeEntries_RowDataBound">
	<Columns>
		<asp:BoundField DataField="EntryDate" HeaderText="Date" DataFormatString="{0:d}" />
		<asp:TemplateField HeaderText="Service"><ItemTemplate><%# Eval("ServiceType.Name") %></ItemTemplate></asp:TemplateField>
		<asp:TemplateField HeaderText="Hours"><ItemTemplate><%# GetHoursSpent(Eval("Minutes").ToString()) %></ItemTemplate></asp:TemplateField>
		<asp:BoundField DataField="Description" HeaderText="Description" />
		<asp:TemplateField HeaderText="Rate"><ItemTemplate><%# Eval("ServiceType.RatePerHour", "{0:0.00}") %></ItemTemplate></asp:TemplateField>
		<asp:TemplateField HeaderText="Fee"><ItemTemplate><%# GetEntryFee(Eval("Minutes").ToString(), Eval("ServiceType.RatePerHour").ToString()) %></ItemTemplate></asp:TemplateField>
	</Columns>
</asp:GridView>
