using System;

using System.Web;
using System.Web.UI;
using System.Web.UI.WebControls;

using Weltara.IssueTracker;
using Weltara.IssueTracker.Domain;

using Cuyahoga.Core.Domain;
using Cuyahoga.Web.Util;
using Cuyahoga.Web.UI;

namespace Weltara.IssueTracker.Web
{
    /// <summary>
    /// Control to display the comments for a single issue.
    /// </summary>
    public class CommentsForIssue : System.Web.UI.UserControl
    {
        /// <summary>
        /// Null until set through Module or found from the parent in Page_Load; every data call
        /// goes through it.
        /// </summary>
        private IssueTrackerModule _module;
        /// <summary>
        /// -1 means no issue set yet, so Page_Load falls back to the module's issue ID.
        /// </summary>
        private int _issueID = -1;
        /// <summary>
        /// Stays 0 until BindData runs.
        /// </summary>
        private int _count = 0;

        protected CheckBox wf_Private;
        protected TextBox wf_Comment;
        protected LinkButton wf_AddComment;
        protected Label wf_Status;
        protected GridView wf_CommentsForIssue;

        /// <summary>
        /// Get the current count of comments for the issue.
        /// </summary>
        public int Count
        {
            get { return (_count); }
        }

        /// <summary>
        /// Set the ID of the issue for which comments are to be shown.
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
        /// Load the issuetracker.
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        protected void Page_Load(object sender, EventArgs e)
        {
            // A Module set by the host wins. Otherwise the parent must be a BaseModuleControl
            // whose module is an IssueTrackerModule, or the next step fails on null.
            if (_module == null)
            {
                // Find the issuetracker module.
                _module = (Parent as BaseModuleControl).Module as IssueTrackerModule;

            }

            // An IssueID set by the host (0 or above) is kept as is.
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

            // Binds on the first request only. On a postback the grid comes back from view state,
            // and wf_AddComment_Click calls BindData itself after saving.
            if (!this.Page.IsPostBack)
            {
                BindData();
            }


        }

        /// <summary>
        /// Bind the comments to the GridView.
        /// </summary>
        public void BindData()
        {
            IssueTrackerDB db =
                new IssueTrackerDB(_module.SessMgr);

            // Signed-in users have an identity of the Cuyahoga User type. Anonymous visitors get
            // some other identity type.

            // The same type test sets both which comments are shown and whether the add-comment
            // inputs are visible. A visitor can never see private comments or the comment form.
            if (Context.User.Identity is User)
            {
                // If a valid user is signed in then show all comments.
                wf_CommentsForIssue.DataSource =
                    db.GetCommentsForIssue(_issueID);
                wf_CommentsForIssue.DataBind();

                // If the user is logged in give them the ability to
                // comment on the issue.
                wf_Comment.Visible = true;
                wf_Private.Visible = true;
                wf_AddComment.Visible = true;
            }
            else
            {
                // If the user is anonymous then limit the comments shown.
                wf_CommentsForIssue.DataSource =
                    db.GetPublicCommentsForIssue(_issueID);
                wf_CommentsForIssue.DataBind();

                // and DON'T give them the ability to
                // comment on the issue.
                wf_Comment.Visible = false;
                wf_Private.Visible = false;
                wf_AddComment.Visible = false;
            }

            // Rows holds only the rows bound in the grid. With paging on, that is the current
            // page, not every comment.
            _count = wf_CommentsForIssue.Rows.Count;
        }

        /// <summary>
        /// Function to get the edit link for a comment.
        /// </summary>
        /// <remarks>
        /// Premisses are, that the edit link will only be shown if the user has a certain role,
        /// or if the user created the commennt.
        /// </remarks>
        /// <param name="entryID"></param>
        /// <param name="createdByUserName"></param>
        /// <returns></returns>
        public string GetEditIssueCommentURL(string entryID, string createdByUserName)
        {


            User user = this.Context.User.Identity as User;
            if (user != null)
            {

                bool allowEdit = false;

                // Edit is allowed if the signed-in user wrote the comment or has the user name
                // ADMIN, in any letter case. Role is not checked here.
                if (user.UserName.CompareTo(createdByUserName) == 0)
                {
                    allowEdit = true;
                }
                else if (user.UserName.ToUpper().CompareTo("ADMIN") == 0)
                {
                    allowEdit = true;
                }
                if (allowEdit == true)
                    return "<a href='" + UrlHelper.GetUrlFromSection(_module.Section) + "/EditIssueComment/" + entryID + "'>edit</a>";
            }
            // Anonymous users and users without edit rights get an empty string, so the grid cell
            // shows nothing.
            return "";
        }

        /// <summary>
        /// React to the click of the add comment link button.
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        protected void wf_AddComment_Click(object sender, EventArgs e)
        {
            // Open instance of the DAL.
            IssueTrackerDB db =
                new IssueTrackerDB(_module.SessMgr);

            // Get the current user main info details.
            User currentUser;
            // The cast uses "as", so an anonymous user gives null rather than an exception. The
            // null check below handles that case.
            try
            {
                // Check if the user is logged in.
                currentUser = this.Context.User.Identity as User;
            }
            catch
            {
                // If the user is not logged in give them a change to do so.
                this.wf_Status.Text =
                    "Please log on before making any changes";
                wf_Status.Visible = true;
                return;
            }

            if (currentUser == null)
            {
                this.wf_Status.Text =
                    "Please log on before making any changes";
                wf_Status.Visible = true;
                return;
            }

            // Gather all the user input.
            WITIssueDetail detail =
                new WITIssueDetail();

            // Make sure the issue number is greater than 0 (we have an exiting record).
            if (_issueID >= 0)
            {
                detail.CreatedByID = currentUser.Id;
                detail.CreatedDate = DateTime.Now;
                detail.CreatedByIPAddress = this.Request.UserHostAddress;
                detail.Private = wf_Private.Checked;
                // The type "COMMENT" marks this entry as a comment, as opposed to other thought
                // types.
                detail.ThoughtType = "COMMENT";
                detail.ThoughtContent = this.wf_Comment.Text;
                detail.IssueID = _issueID;

                // Save the new comment.
                db.SaveThought(detail);

                // Refresh this issue.
                db.RefreshObject(detail);

                // Update the display to show that the issue is changing...
                wf_Status.Visible = false;
                // Clear the inputs so a second click does not post the same comment again.
                wf_Comment.Text = "";
                wf_Private.Checked = false;

                // Now reload the issue detail page.
                this.BindData();
            }
            else // Not able to decipher issue number.
            {
                this.wf_Status.Text = "Error adding comment to unknown issue";
                wf_Status.Visible = true;
            }
        }
    }
}
