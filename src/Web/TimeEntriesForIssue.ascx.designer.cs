namespace Weltara.IssueTracker.Web
{
    public partial class TimeEntriesForIssue
    {
        protected global::System.Web.UI.WebControls.Label wf_Status;

        protected global::System.Web.UI.WebControls.GridView wf_TimeEntries;
    }
}
