/*
 * Admin page that lists the tracker's status types in a repeater, with an edit link on each row
 * and a button that opens the editor for a new status type. Both routes lead to
 * EditStatusType.aspx carrying the current node and section IDs, with -1 as the status type ID
 * when a new one is to be created.
 */
using System;
using System.Web;
using System.Web.UI.WebControls;
using System.Web.UI.HtmlControls;
using Cuyahoga.Core.Domain;
using Cuyahoga.Web.UI;
using Cuyahoga.Core.Service.Membership;
using Weltara.IssueTracker;
using Weltara.IssueTracker.Domain;
using System.Data.Common;

using NHibernate;
using NHibernate.Criterion;

namespace Weltara.IssueTracker.Web.Admin
    {
        public class Admin : Cuyahoga.Web.UI.ModuleAdminBasePage
        {
                // Private Class Fields
            protected System.Web.UI.WebControls.Repeater wf_StatusTypes;
            protected System.Web.UI.WebControls.DropDownList wf_DefaultStatus;
            protected System.Web.UI.WebControls.LinkButton wf_NewStatusType;
            protected System.Web.UI.WebControls.TextBox wf_LicenseCode;
            protected System.Web.UI.WebControls.Literal wf_LicenseFile;
            protected System.Web.UI.WebControls.Label wf_IsLicensed;
            protected System.Web.UI.WebControls.Literal wf_LicenseType;
            protected System.Web.UI.WebControls.HyperLink wf_LicensedToCompany;
            protected System.Web.UI.WebControls.Literal wf_ReleaseDate;
            protected System.Web.UI.WebControls.Literal wf_LicensedUntil;
            private IssueTrackerModule _module;
		
            #region Event Handling


			private void Page_Load(object sender, System.EventArgs e)
			{
                base.Title = "Weltara IssueTracker Administration";

			    // BindData builds its data access from this module's session manager, so the cast
			    // has to happen before any binding.
			    _module = Module as IssueTrackerModule;
                // Binding happens only on the first request; on postbacks the repeater is restored
                // from view state.
                if (! IsPostBack)
                {
                    BindData();
                }
			}		

		#endregion

			#region Web Form Designer generated code
			override protected void OnInit(EventArgs e)
			{
				//
				// CODEGEN: This call is required by the ASP.NET Web Form Designer.
				//
				InitializeComponent();
				base.OnInit(e);
			}
			
			/// <summary>
			/// Required method for Designer support - do not modify
			/// the contents of this method with the code editor.
			/// </summary>
			private void InitializeComponent()
			{    
				this.wf_StatusTypes.ItemDataBound += new System.Web.UI.WebControls.RepeaterItemEventHandler(this.wf_StatusTypes_ItemDataBound);
				this.wf_NewStatusType.Click += new System.EventHandler(this.wf_NewStatusType_Click);
				this.Load += new System.EventHandler(this.Page_Load);

			}
			#endregion

            private void BindData() 
            {
                IssueTrackerDB db = new IssueTrackerDB(_module.SessMgr);
                wf_StatusTypes.DataSource = db.GetAllStatuses();
                wf_StatusTypes.DataBind();
            }

            /// <summary>
            /// Runs once per repeater item; items whose template has no hpledit link are skipped,
            /// and for the rest the data item is the ITAttribute being shown, whose ID goes into
            /// the edit link.
            /// </summary>
            void wf_StatusTypes_ItemDataBound(object sender, RepeaterItemEventArgs e)
            {
                ITAttribute attr = e.Item.DataItem as ITAttribute;
                HyperLink edit = e.Item.FindControl("hpledit") as HyperLink;
                if (edit != null) 
                {
                    edit.NavigateUrl = String.Format("~/Modules/Weltara-IssueTracker/Admin/EditStatusType.aspx?NodeId={0}&SectionId={1}&StatusTypeID={2}", Node.Id, Section.Id, attr.ID.ToString());
                }
            }

            protected void wf_NewStatusType_Click(object sender, EventArgs e)
            {
                // StatusTypeId=-1 tells EditStatusType to start a new record instead of loading an
                // existing one.
                Response.Redirect(String.Format("~/Modules/Weltara-IssueTracker/Admin/EditStatusType.aspx?NodeId={0}&SectionId={1}&StatusTypeId=-1", Node.Id, Section.Id));

            }

        }
}
