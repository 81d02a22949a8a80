using System;
using System.Web.UI;
using System.Web.UI.WebControls;
using Cuyahoga.Web.UI;
using Cuyahoga.Web.Util;

namespace Weltara.IssueTracker.Web
{
    /// <summary>
    /// Navigation of the module: a link to its landing view.
    /// </summary>
    public class IssueTrackerNav : UserControl
    {
        protected HyperLink wf_Home;

        protected void Page_Load(object sender, EventArgs e)
        {
            wf_Home.NavigateUrl = UrlHelper.GetUrlFromSection(((BaseModuleControl)NamingContainer).Module.Section);
        }
    }
}
