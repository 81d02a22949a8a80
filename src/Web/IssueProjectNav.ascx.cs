/*
 * Points the Files link of one project at the module's ViewProjectFiles view.
 */
using System;
using System.Web.UI;
using System.Web.UI.WebControls;
using Cuyahoga.Web.UI;
using Cuyahoga.Web.Util;

namespace Weltara.IssueTracker.Web
{
    /// <summary>
    /// Navigation of one project: a link to its files.
    /// </summary>
    public class IssueProjectNav : UserControl
    {
        protected HyperLink wf_Files;

        public int ProjectID
        {
            set
            {
                // This only works inside a BaseModuleControl. For example, project 7 in section 3
                // gives the absolute form of ~/Section.aspx/3/ViewProjectFiles/7.
                wf_Files.NavigateUrl = UrlHelper.GetUrlFromSection(((BaseModuleControl)NamingContainer).Module.Section)
                    + "/ViewProjectFiles/" + value.ToString();
            }
        }
    }
}
