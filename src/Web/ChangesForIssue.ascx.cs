using System;

using System.Text;
using System.Web;
using System.Web.UI;
using System.Web.UI.WebControls;

using Weltara.IssueTracker;
using Weltara.IssueTracker.Domain;
using Weltara.Core;

using Cuyahoga.Core.Domain;
using Cuyahoga.Web.UI;

namespace Weltara.IssueTracker.Web
{
    /// <summary>
    /// Display the changes (to issue properties) which have been logged.
    /// </summary>
    public class ChangesForIssue : System.Web.UI.UserControl
    {
        /// <summary>
        /// Null until set through Module or found from the parent in Page_Load.
        /// </summary>
        private IssueTrackerModule _module;
        /// <summary>
        /// -1 means no issue set yet, so Page_Load falls back to the module's issue ID.
        /// </summary>
        private int _issueID = -1;
        private int _count = 0;

        protected Label wf_Status;
        protected GridView wf_ChangesForIssue;

        /// <summary>
        /// Stays 0 for anonymous users, since their grid is never bound.
        /// </summary>
        public int Count
        {
            get { return (_count); }
        }

        /// <summary>
        /// Set the ID of the issue for which changes are to be shown.
        /// </summary>
        public int IssueID
        {
            set { _issueID = value; }
        }

        /// <summary>
        /// Set the module (if not already set from parent).
        /// </summary>
        public IssueTrackerModule Module
        {
            set { _module = value; }
        }


        /// <summary>
        /// On page load show the information about the specified issue.
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        protected void Page_Load(object sender, EventArgs e)
        {
            if (_module == null)
            {
                // Find the issuetracker module.
                _module = (Parent as BaseModuleControl).Module as IssueTrackerModule;

            }

            if (_issueID < 0)
            {
                // Find the issue ID.
                if (_module.IssueID >= 0)
                {
                    _issueID = _module.IssueID;
                }
                else
                {
                    // Void this control if the issue ID can not be determined.
                    this.Visible = false;
                    return;
                }
            }

            // Binds on the first request only. On postbacks the grid comes from view state.
            if (!this.Page.IsPostBack)
            {
                this.BindData();
            }


        }

        /// <summary>
        /// Bind the data.
        /// </summary>
        public void BindData()
        {
            IssueTrackerDB db =
                new IssueTrackerDB(_module.SessMgr);

            // Only signed-in Cuyahoga users see the change log. Anonymous users get the login
            // message and an unbound grid.
            if (Context.User.Identity is User)
            {
                // If a valid user is signed in then show all changes.
                wf_ChangesForIssue.DataSource =
                    db.GetChangesForIssue(_issueID);
                wf_ChangesForIssue.DataBind();

                // and allow the display.
                _count = wf_ChangesForIssue.Rows.Count;
                wf_Status.Visible = false;
            }
            else
            {
                // User must be anonymous - don't show anything
                wf_Status.Text = "Please login to view changes to issue";
                wf_Status.Visible = true;
            }
        }

        /// <summary>
        /// For a chang event show the details.
        /// </summary>
        /// <param name="xmlText"></param>
        /// <returns>Changed types and values.</returns>
        public string GetViewChanges(string xmlText)
        {
            StringBuilder sb = new StringBuilder();

            Changes changes = new Changes();
            // Text that cannot be read gives "Unable to parse". A log with no changes gives an
            // empty string.
            if (changes.ReadXML(xmlText))
            {

                foreach (Change eachChange in changes.AllChanges)
                {
                    sb.Append("<strong>");
                    // Every name and value is HTML-encoded because the result is written out as
                    // markup. For example, Status from "Open" to "Closed" renders as "Status[Open
                    // -> Closed]" followed by a line break.
                    sb.Append(HttpUtility.HtmlEncode(Convert.ToString(eachChange.AttributeName)));
                    sb.Append("</strong>[");
                    sb.Append(HttpUtility.HtmlEncode(Convert.ToString(eachChange.PreviousValue)));
                    sb.Append(" <strong>-&gt;</strong> ");
                    sb.Append(HttpUtility.HtmlEncode(Convert.ToString(eachChange.NewValue)));
                    sb.AppendLine("]<br />");
                }
                return sb.ToString();
            }
            else
            {
                return "Unable to parse";
            }
        }
    }
}
