/*
 * Form for creating or editing one status type, stored as an ITAttribute whose type is STATUS. The
 * ID comes from the query string, with -1 meaning new; after a create the new ID is kept in view
 * state, so later submits update that record. BindData fills the form on the first load, and the
 * submit handler writes the attribute back through IssueTrackerDB.
 */
using System;
using System.Web;
using System.Web.UI.WebControls;
using Cuyahoga.Core.Domain;
using Cuyahoga.Web.UI;
using Cuyahoga.Core.Service.Membership;
using Weltara.IssueTracker;
using Weltara.IssueTracker.Domain;
using System.Data.Common;

namespace Weltara.IssueTracker.Web.Admin
{
		public class EditStatusType : ModuleAdminBasePage
		{

        protected System.Web.UI.WebControls.TextBox wf_Name;
        protected System.Web.UI.WebControls.TextBox wf_Value;
        protected System.Web.UI.WebControls.CheckBox wf_Active;
        protected System.Web.UI.WebControls.LinkButton wf_Submit;
        protected System.Web.UI.WebControls.Label wf_Status;
        private IssueTrackerModule _module;
        /// <summary>
        /// ID of the status type being edited; negative while the record has not been created yet.
        /// </summary>
        private int statusTypeID;

			#region Event Handling

			private void Page_Load(object sender, System.EventArgs e)
			{
                base.Title = "Weltara IssueTracker Administration";
			    _module = Module as IssueTrackerModule;
                // ASP.NET query string lookup ignores case, so the StatusTypeID key in the link
                // built by Admin.aspx also matches here.
                if (Request.QueryString["StatusTypeId"] != null)
                {   statusTypeID = Int32.Parse(Request.QueryString["StatusTypeId"]); }
                else { statusTypeID = -1; }
                // The query string ID wins, and view state is consulted only when it is negative;
                // after a create this lets a second submit from the page still opened with -1
                // update the saved record instead of inserting another.
                if (statusTypeID < 0 && ViewState["StatusTypeId"] != null) { statusTypeID = (int)ViewState["StatusTypeId"]; }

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
				this.Load += new System.EventHandler(this.Page_Load);
			}
		
			#endregion



            private void BindData() 
            {
                IssueTrackerDB db = new IssueTrackerDB(_module.SessMgr);
                if (statusTypeID >= 0)
                {
                    ITAttribute attr = db.GetSingleAttribute(statusTypeID);
                    wf_Name.Text = attr.Name;
                    wf_Value.Text = attr.Value;
                    wf_Active.Checked = attr.Active;
                    wf_Status.Visible = false;
                }
                else 
                {
                    // A new status type starts out active, and the submit button text says create.
                    wf_Active.Checked = true;
                    wf_Submit.Text = "create status type";
                };

            }


            protected void wf_Submit_Click(object sender, EventArgs e)
            {
                User user = Context.User.Identity as User;
                IssueTrackerDB db = new IssueTrackerDB(_module.SessMgr);
                ITAttribute attribute;
                if (statusTypeID >= 0)
                { attribute = db.GetSingleAttribute(statusTypeID); }
                else { attribute = new ITAttribute(); }
                attribute.Name = wf_Name.Text;
                attribute.Value = wf_Value.Text;
                attribute.Active = wf_Active.Checked;
                // Creator and date are set on every save, so an update records the last editor and
                // time rather than the original creation.
                attribute.CreatedByID = user.Id;
                attribute.CreatedDate = DateTime.Now;
                // These two constants mark the attribute as a status record belonging to this
                // application.
                attribute.Application = "Weltara-IssueTracker";
                attribute.AttributeType = "STATUS";

                if(statusTypeID >=0) 
                {
                    db.Update(attribute);
                    wf_Status.Text = "status type has been updated";
                    wf_Status.Visible = true;
                }
                else
                {
                    db.SaveAttribute(attribute);                    
                    // Storing the ID read after SaveAttribute lets the next submit take the update
                    // branch through the view state fallback in Page_Load.
                    ViewState["StatusTypeId"] = attribute.ID;
                    wf_Status.Text = "status type has been created";
                    wf_Status.Visible = true;
                };
            }

            protected void wf_Back_Click(object sender, EventArgs e) 
            {
                Response.Redirect(String.Format("~/Modules/Weltara-IssueTracker/Admin/Admin.aspx?NodeId={0}&SectionId={1}", Node.Id, Section.Id));
            }

        }
}
