/*
 * Lists the files of the module's current project in a grid on each load, and offers SectionUrl
 * for links built in the markup.
 */
using System;
using System.Web.UI.WebControls;
using Cuyahoga.Web.UI;
using Cuyahoga.Web.Util;

namespace Weltara.IssueTracker.Web
{
    /// <summary>
    /// The files of a project.
    /// </summary>
    public class ViewProjectFiles : BaseModuleControl
    {
        protected GridView wf_Files;

        protected string SectionUrl
        {
            get { return UrlHelper.GetUrlFromSection(Module.Section); }
        }

        protected int ProjectID
        {
            get { return ((IssueTrackerModule)Module).ProjectID; }
        }

        protected void Page_Load(object sender, EventArgs e)
        {
            // The grid is bound on every load, postbacks included, so it always shows a fresh read
            // rather than view state.
            wf_Files.DataSource = new IssueTrackerDB(((IssueTrackerModule)Module).SessMgr).GetAllFilesInProject(ProjectID);
            wf_Files.DataBind();
        }
    }
}
