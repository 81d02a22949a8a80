/*
 * Binds the repeater to the open projects on each load. The markup then calls GetOpenIssues for
 * each project row, and those calls reuse the same IssueTrackerDB.
 */
using System;
using System.Collections;
using System.Web.UI.WebControls;
using Cuyahoga.Web.UI;
using Cuyahoga.Web.Util;

namespace Weltara.IssueTracker.Web
{
    /// <summary>
    /// The open projects, each with its open issues.
    /// </summary>
    public class ViewAllOpenIssueProjects : BaseModuleControl
    {
        private IssueTrackerDB _db;
        protected Repeater wf_Projects;

        protected string SectionUrl
        {
            get { return UrlHelper.GetUrlFromSection(Module.Section); }
        }

        protected void Page_Load(object sender, EventArgs e)
        {
            // A new IssueTrackerDB is built on every load, over the module's session manager.
            _db = new IssueTrackerDB(((IssueTrackerModule)Module).SessMgr);
            wf_Projects.DataSource = _db.GetAllOpenIssueProjects();
            wf_Projects.DataBind();
        }

        /// <summary>
        /// Page_Load must run first, because it sets _db; before that the field is null.
        /// </summary>
        protected IList GetOpenIssues(int projectID)
        {
            return _db.GetOpenIssuesInProject(projectID);
        }
    }
}
