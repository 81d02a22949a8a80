/*
 * Edit form for one issue in an issue tracker module. Every request checks that the current
 * identity is a Cuyahoga User, reads the issue ID from the module, and loads the comment, change
 * and (when time tracking is on) time entry child controls into their placeholders. Only the first
 * request fills the drop-downs and fields from the stored issue and its PRIORITY, STATUS and
 * VERSION attributes, and stores a return URL in ViewState. Saving reloads the issue, copies the
 * form values back, updates the issue, its initial detail and its attributes, and logs each
 * difference as an XML detail before redirecting to the stored URL.
 */
namespace Weltara.IssueTracker.Web
{
    using System;
    using System.Collections.Generic;
    using System.Drawing;
    using System.Linq;
    using System.Web;
    using System.Web.Security;
    using System.Web.UI;
    using System.Web.UI.HtmlControls;
    using System.Web.UI.WebControls;
    using System.Web.UI.WebControls.WebParts;

    using Cuyahoga.Core.Domain;
    using Cuyahoga.Core.Service;
    using Cuyahoga.Web.UI;
    using Cuyahoga.Web.Util;
    using System.Collections;
    using Weltara.IssueTracker.Domain;
    using System.Security.Principal;
    using Weltara.Core;


    /// <summary>
    /// issueID is copied from the module in Page_Load, and every later load and save step reads it.
    /// The three child control fields are created again on each request.
    /// </summary>
    public class EditIssue : BaseModuleControl
    {
        private IssueTrackerModule _module;
        private int issueID;
        private CommentsForIssue commentsForIssue;
        private ChangesForIssue changesForIssue;
        private TimeEntriesForIssue timesForIssue;

        protected IssueTrackerNav IssueTrackerNav1;
        protected IssueProjectNav ctrl_ProjectNav;
        protected LinkButton LinkButton1;
        protected LinkButton LinkButton2;
        protected TextBox wf_Title;
        protected DropDownList wf_Projects;
        protected Label wf_CreatedDate;
        protected DropDownList wf_Statuses;
        protected CheckBox wf_Complete;
        protected Label wf_CompletedDate;
        protected DropDownList wf_Priorities;
        protected DropDownList wf_AssignedTo;
        protected Literal wf_VersionLabel;
        protected DropDownList wf_Versions;
        protected DropDownList wf_ReportedBy;
        protected TextBox wf_Subject;
        protected TextBox wf_Description;
        protected MultiView MultiView1;
        protected View view_Comments;
        protected LinkButton wf_Comments1;
        protected LinkButton wf_Changes1;
        protected LinkButton wf_Times1;
        protected PlaceHolder place_issuecomments;
        protected View view_Changes;
        protected LinkButton wf_Comments2;
        protected LinkButton wf_Changes2;
        protected LinkButton wf_Times2;
        protected PlaceHolder place_issuechanges;
        protected View view_TimeEntries;
        protected LinkButton wf_Comments3;
        protected LinkButton wf_Changes3;
        protected LinkButton wf_Times3;
        protected PlaceHolder place_timeentries;
        protected LinkButton wf_Save;
        protected LinkButton wf_Back;



        protected void Page_Load(object sender, EventArgs e)
        {
            // The cast result is used without a null check, so the hosting module must be an
            // IssueTrackerModule.
            _module = this.Module as IssueTrackerModule;

            // user is authenticated when this is hit from the modules public view
            if (!this.CheckModulePermissions())
            {
                // if not authenticated and page is accessible not then
                // redirect to not authenticated message.                
                Response.Redirect(Cuyahoga.Web.Util.UrlHelper.GetUrlFromSection(_module.Section) + "/NotAuthenticated/");
            }

            // The child controls are loaded on postbacks too, and before BindData. Dynamically
            // added controls must be re-added on every request for their view state and events to
            // work, and their counts set the tab labels.
            issueID = _module.IssueID;
            LoadIssueComments();
            LoadIssueChanges();
            if (_module.UsingTimeTracker) LoadTimeEntries();

            // Binding runs only on the first request, so stored data does not overwrite the posted
            // form values before wf_Save_Click reads them.
            if (!IsPostBack)
            {
                // BindData runs before SetPreviousNavPage. When issueID is negative, its
                // GoToPreviousPage finds no stored URL yet and redirects to the section root.
                BindData();
                SetPreviousNavPage();
            }



        }





        private void BindData()
        {

            IssueTrackerDB _IssueTrackerDB = new IssueTrackerDB(_module.SessMgr);


            // The lists are bound first, so the placeholders inserted at index 0 and the
            // SelectedValue assignments below act on lists that already have items.
            BindDropDowns();

            // A negative ID means no issue to show, so the else branch leaves the page instead of
            // querying the database.
            if (issueID >= 0)
            {
                WITIssue _issue = _IssueTrackerDB.GetSingleIssue(issueID);

                wf_Title.Text = _issue.Title;
                wf_Subject.Text = _issue.Subject;

                // InitialThought is dereferenced directly, so every issue reaching this point is
                // expected to have an initial detail.
                wf_Description.Text = _issue.InitialThought.ThoughtContent;
                
                // ResizeTextBox returns a Size whose Height becomes the row count and whose Width
                // becomes the column count of the description box.
                Size _size = _module.ResizeTextBox(wf_Description);

                wf_Description.Rows = _size.Height;
                wf_Description.Columns = _size.Width;

                wf_CreatedDate.Text = _issue.CreatedDate.ToString();
                wf_Complete.Checked = _issue.Complete;

                // DateTime.MaxValue marks an incomplete issue, and SaveIssue writes it when
                // Complete is unchecked. Any date within 20 days of it counts as unset and hides
                // the label. Its Text then stays empty, so SaveIssue's parse fails and it treats
                // the date as unset.
                if ((_issue.CompletedDate < (DateTime.MaxValue).AddDays(-20)))
                {
                    wf_CompletedDate.Text = _issue.CompletedDate.ToString();
                    wf_CompletedDate.Visible = true;
                }
                else
                {
                    wf_CompletedDate.Visible = false;
                }
                
                
                // Placeholders use the value "--", which SaveIssue's Int32.TryParse rejects. A
                // project ID below zero leaves the placeholder as the first item.
                wf_Projects.Items.Insert(0, new ListItem("[projects]", "--"));
                int _projID = _issue.ProjectID;
                if (_projID >= 0)
                {
                    wf_Projects.SelectedValue = _projID.ToString();
                }


                wf_Priorities.Items.Insert(0, new ListItem("[priorities]", "--"));
                // A selection is made only when exactly one PRIORITY attribute exists. With zero
                // or several, the placeholder stays first.
                IList _priorities = _IssueTrackerDB.GetAttributesForIssue(issueID, "PRIORITY");
                if (_priorities.Count == 1)
                {
                    wf_Priorities.SelectedValue = ((WITIssueAttribute)_priorities[0]).Attribute.ID.ToString();
                }


                wf_Statuses.Items.Insert(0, new ListItem("[status]", "--"));
                IList _statuses = _IssueTrackerDB.GetAttributesForIssue(issueID, "STATUS");
                if (_statuses.Count == 1)
                {
                    wf_Statuses.SelectedValue = ((WITIssueAttribute)_statuses[0]).Attribute.ID.ToString();

                    // If the stored status ID did not become the selected value, the attribute is
                    // appended by name and ID and then selected. This way a status missing from
                    // the active list still displays.
                    if (wf_Statuses.SelectedValue != ((WITIssueAttribute)_statuses[0]).Attribute.ID.ToString())
                    {
                        wf_Statuses.Items.Add(new ListItem(((WITIssueAttribute)_statuses[0]).Attribute.Name, ((WITIssueAttribute)_statuses[0]).Attribute.ID.ToString()));
                        wf_Statuses.SelectedIndex = wf_Statuses.Items.Count - 1;
                    }
                }


                // The project navigation and the version controls depend on the issue belonging to
                // a project, that is, on a non-negative ProjectID.
                if (_projID >= 0)
                {
                    ITProject _project = _IssueTrackerDB.GetSingleProject(_projID);

                    ctrl_ProjectNav.ProjectID = _projID;

                    // When this issue is the project's own base issue, Save and LinkButton1 are
                    // hidden, so the issue cannot be saved from this form.
                    if (_project.IssueID == issueID)
                    {
                        //this is the base issue for a project, don't allow the deleting of the issue
                        wf_Save.Visible = LinkButton1.Visible = false;
                    }


                    // The version list is shown and filled only for projects with
                    // Setting_UseVersions. Otherwise the list and its label are hidden, and
                    // SaveIssue skips versions for such projects.
                    if (_project.Setting_UseVersions)
                    {
                        wf_Versions.DataSource = _IssueTrackerDB.GetVersionsInProject(_projID);
                        wf_Versions.DataBind();

                        wf_Versions.Visible = wf_VersionLabel.Visible = true;

                        wf_Versions.Items.Insert(0, new ListItem("[versions]", "--"));
                        IList _IssueVersions = _IssueTrackerDB.GetAttributesForIssue(issueID, "VERSION");
                        // As with statuses, a single VERSION attribute is selected. If it is
                        // absent from the project's list, it is appended and selected.
                        if (_IssueVersions.Count == 1)
                        {
                            wf_Versions.SelectedValue = ((WITIssueAttribute)_IssueVersions[0]).Attribute.ID.ToString();
                            
                            //if this has a version set that is not in the current list of versions (i.e. someone modified the dropdownlist item)
                            //then add this version to the version dropdownlist so that it's available for display
                            if (wf_Versions.SelectedValue != ((WITIssueAttribute)_IssueVersions[0]).Attribute.ID.ToString())
                            {
                                wf_Versions.Items.Add(new ListItem(((WITIssueAttribute)_IssueVersions[0]).Attribute.Name, ((WITIssueAttribute)_IssueVersions[0]).Attribute.ID.ToString()));
                                wf_Versions.SelectedIndex = wf_Versions.Items.Count - 1;
                            }

                        }
                    }
                    else
                    {
                        wf_Versions.Visible = wf_VersionLabel.Visible = false;
                    }

                }

                // With an assignee set, no placeholder is inserted, so the list offers users only.
                // Without one, "[Assigned to]" is added at the top.
                if (_issue.AssignedToID >= 0)
                {
                    wf_AssignedTo.SelectedValue = _issue.AssignedToID.ToString();
                }
                else
                {
                    wf_AssignedTo.Items.Insert(0, new ListItem("[Assigned to]", "--"));
                }

                // The reporter list follows the same rule as the assignee list, keyed on
                // CreatedByID.
                if (_issue.CreatedByID >= 0)
                {
                    wf_ReportedBy.SelectedValue = _issue.CreatedByID.ToString();
                }
                else
                {
                    wf_ReportedBy.Items.Insert(0, new ListItem("[Reported by]", "--"));
                }

            } //end if ->Don't attempt to engage to the database for a improper issue id
            else
            {
                GoToPreviousPage();
            }


        }

        /// <summary>
        /// The control gets its issue ID and module before BindData. Its Count then labels the
        /// Comments link in all three views, because each view repeats the same tab links.
        /// </summary>
        private void LoadIssueComments()
        {

            commentsForIssue = (CommentsForIssue)LoadControl("~/Modules/Weltara-IssueTracker/CommentsForIssue.ascx");
            commentsForIssue.IssueID = issueID;
            commentsForIssue.Module = _module;

            place_issuecomments.Controls.Add(commentsForIssue);
            place_issuecomments.Visible = true;

            commentsForIssue.BindData();

            wf_Comments1.Text =
            wf_Comments2.Text = 
            wf_Comments3.Text = "Comments (" + commentsForIssue.Count.ToString() + ")";
            

        }

        /// <summary>
        /// Mirrors LoadIssueComments for the change history, labelling the Changes link in each
        /// view with the bound count.
        /// </summary>
        private void LoadIssueChanges()
        {

            changesForIssue = (ChangesForIssue)LoadControl("~/Modules/Weltara-IssueTracker/ChangesForIssue.ascx");
            changesForIssue.IssueID = issueID;
            changesForIssue.Module = _module;

            place_issuechanges.Controls.Add(changesForIssue);
            place_issuechanges.Visible = true;

            changesForIssue.BindData();

            wf_Changes1.Text =
                    wf_Changes2.Text = 
                    wf_Changes3.Text = "Changes (" + changesForIssue.Count.ToString() + ")";

        }


        /// <summary>
        /// Called only when the module uses the time tracker. It makes the first two time links
        /// visible and labels all three with the entry count.
        /// </summary>
        private void LoadTimeEntries()
        {

            timesForIssue = (TimeEntriesForIssue)LoadControl("~/Modules/Weltara-IssueTracker/TimeEntriesForIssue.ascx");
            timesForIssue.IssueID = issueID;
            timesForIssue.Module = _module;


            
            place_timeentries.Controls.Add(timesForIssue);
            place_timeentries.Visible = true;

            timesForIssue.BindData();

            this.wf_Times1.Visible = this.wf_Times2.Visible = true;
            this.wf_Times1.Text =
                    wf_Times2.Text = 
                    wf_Times3.Text = "Time Entries (" + timesForIssue.Count.ToString() + ")";


        }


        /// <summary>
        /// Each list gets its data source from a new IssueTrackerDB on the module's SessMgr. The
        /// project, priority and status lists are also enabled.
        /// </summary>
        private void BindDropDowns()
        {
            IssueTrackerDB _IssueTrackerDB = new IssueTrackerDB(_module.SessMgr);

            wf_Projects.DataSource = _IssueTrackerDB.GetAllOpenIssueProjects();
            wf_Projects.DataBind();
            wf_Projects.Enabled = true;
            

            wf_Priorities.DataSource = _IssueTrackerDB.GetAllPriorities();
            wf_Priorities.DataBind();
            wf_Priorities.Enabled = true;


            wf_Statuses.DataSource = _IssueTrackerDB.GetActiveStatuses();
            wf_Statuses.DataBind();
            wf_Statuses.Enabled = true;



            wf_AssignedTo.DataSource = _module.UserService.FindUsersByUsername("");
            wf_AssignedTo.DataBind();



            wf_ReportedBy.DataSource = _module.UserService.FindUsersByUsername("");
            wf_ReportedBy.DataBind();

        }


        /// <summary>
        /// Uses the same navigation as a successful save, so Back and Save return to the same
        /// place.
        /// </summary>
        protected void wf_Back_Click(object sender, EventArgs e)
        {
            GoToPreviousPage();
        }

        /// <summary>
        /// The URL stored in ViewState survives postbacks, so a click on a later request still
        /// returns to the target chosen on the first request. Without it, the section root is used.
        /// Response.Redirect(string) ends the current response.
        /// </summary>
        private void GoToPreviousPage()
        {

            if (ViewState["UrlReferrer"] != null)
            {
                Response.Redirect((string)ViewState["UrlReferrer"]);
            }
            else
            {
                Response.Redirect(UrlHelper.GetUrlFromSection(_module.Section));
            }
        }


        /// <summary>
        /// Sets the return URL once and returns true on every path. The URL is always built from
        /// the module's section URL plus an optional suffix, so the redirect stays inside this
        /// section.
        /// </summary>
        private bool SetPreviousNavPage()
        {

            string _UrlReferrer;
            string _addon;
            string _justID;
            int _id;

            // The URL is already stored, so nothing is recomputed on later calls.
            if (ViewState["UrlReferrer"] != null)
            {
                return true;
            }


            // A missing referrer becomes an empty string, which matches no test below and gives an
            // empty suffix.
            _UrlReferrer = (Request.UrlReferrer != null) ? Request.UrlReferrer.ToString() : "";

            if (_UrlReferrer.ToUpper().Contains("VIEWISSUE") || _UrlReferrer.ToUpper().Contains("EDITISSUE"))
            {
                // Takes the last path segment after trailing slashes are trimmed. For example, a
                // referrer ending "ViewIssue/42/" yields "42", which parses and gives
                // "/ViewIssue/42". A non-numeric segment such as "EditIssue" gives
                // "/ViewAllOpenIssueProjects/".
                _justID = _UrlReferrer.TrimEnd('/').Substring(_UrlReferrer.TrimEnd('/').LastIndexOf("/") + 1);
                _justID.Trim();

                if (Int32.TryParse(_justID, out _id))
                {
                    _addon = "/ViewIssue/" + _id.ToString();
                }
                else
                {
                    _addon = "/ViewAllOpenIssueProjects/";
                }
            }
            else if (_UrlReferrer.ToUpper().EndsWith("SECTION.ASPX"))
            {
                //getting the default page
                _addon = "";
            }
            else
            {
                //from an external link
                _addon = "";
            }

            // The computed suffix is appended to the section URL and kept in ViewState for
            // GoToPreviousPage.
            ViewState["UrlReferrer"] = UrlHelper.GetUrlFromSection(_module.Section) + _addon;
            
            return true;

        }


        /// <summary>
        /// If user not logged in, don't allow visibility.
        /// </summary>
        /// <returns></returns>
        private bool CheckModulePermissions()
        {
            // Only an identity that is a Cuyahoga User passes. Anything else hides the control and
            // returns false, and Page_Load then redirects to the NotAuthenticated path.
            User _user = (Context.User.Identity as User);

            if (_user == null)
            {
                this.Visible = false;
                return false;
            }

            return true;

        }

        /// <summary>
        /// Redirects only when SaveIssue returns true. If the issue was not found, the user stays
        /// on the form.
        /// </summary>
        protected void wf_Save_Click(object sender, EventArgs e)
        {
            if (SaveIssue())
            {

                GoToPreviousPage();
            }
        }





        /// <summary>
        /// Returns false only when the issue ID no longer loads. Otherwise it writes the issue, its
        /// initial detail and its attributes, plus a change log entry when anything differed.
        /// </summary>
        private bool SaveIssue()
        {

            IssueTrackerDB _IssueTrackerDB = new IssueTrackerDB(_module.SessMgr);
            User _user = (Context.User.Identity as User);
            WITIssue _issue;
            Weltara.Core.Changes _changes = new Weltara.Core.Changes();

            // The issue is reloaded from the database on each save, so CompareAdd receives the
            // stored values as the old side of each change.
            _issue = _IssueTrackerDB.GetSingleIssue(issueID);
            

            if (_issue != null)
            {
                // Each field is compared before it is overwritten, so the change log keeps the
                // previous value.
                _changes.CompareAdd("Title", _issue.Title, wf_Title.Text);
                _issue.Title = wf_Title.Text;
                _changes.CompareAdd("Subject", _issue.Subject, wf_Subject.Text);
                _issue.Subject = wf_Subject.Text;
                DateTime _completedDate;
                // The label text was set only for a real completion date. An empty or unparsable
                // value becomes MaxValue, meaning not yet completed.
                if (DateTime.TryParse(wf_CompletedDate.Text, out _completedDate) == false)
                {
                    _completedDate = DateTime.MaxValue;
                }

                if (wf_Complete.Checked)
                {
                    _changes.CompareAdd("Complete", _issue.Complete, wf_Complete.Checked);
                    _issue.Complete = true;

                    // When the issue is checked complete without an existing date, the current
                    // time and the current user are stamped as completer. An already completed
                    // issue keeps its original date and completer.
                    if ((_completedDate >= (DateTime.MaxValue).AddDays(-20)))
                    {
                        _changes.CompareAdd("CompleteDate", _issue.CompletedDate, DateTime.Now);
                        _issue.CompletedDate = DateTime.Now;

                        //if the completed by is wrong display as --
                        
                        string _name;
                        // A CompletedByID below zero means no completer, so "--" is logged as the
                        // old name instead of looking up a user.
                        if (_issue.CompletedByID >= 0)
                        {
                            _name = this._module.GetUserById(_issue.CompletedByID).UserName;
                        }
                        else
                        {
                            _name = "--";
                        }
                        _changes.CompareAdd("CompleteBy", _name, _user.UserName);
                        _issue.CompletedByID = _user.Id;
                    }

                }
                else
                {
                    // Unchecking resets the completion date to MaxValue and the completer to -1.
                    // These are the markers that BindData and the check above read as not
                    // completed.
                    _changes.CompareAdd("Complete", _issue.Complete, false);
                    _issue.Complete = false;
                    _issue.CompletedDate = DateTime.MaxValue;
                    _issue.CompletedByID = -1;
                }

                int _projID;
                // The "--" placeholder fails to parse, so choosing it leaves the stored project
                // unchanged rather than clearing it.
                if (Int32.TryParse(wf_Projects.SelectedValue, out _projID))
                {
                    _changes.CompareAdd("ProjectID", _issue.ProjectID, _projID);
                    _issue.ProjectID = _projID;
                }

                int _assigneeID;
                if (Int32.TryParse(wf_AssignedTo.SelectedValue, out _assigneeID))
                {
                    // User names rather than IDs are logged, so the change entry is readable. A
                    // null AssignedTo is logged as "--".
                    _changes.CompareAdd("AssignedTo", _issue.AssignedTo != null ? _issue.AssignedTo.UserName : "--", wf_AssignedTo.SelectedItem.Text);
                    _issue.AssignedToID = _assigneeID;
                }

                int _reporterID;
                if (Int32.TryParse(wf_ReportedBy.SelectedValue, out _reporterID))
                {
                    _changes.CompareAdd("CreatedBy", _issue.CreatedBy != null ? _issue.CreatedBy.UserName : "--", wf_ReportedBy.SelectedItem.Text);
                    _issue.CreatedByID = _reporterID;
                }


                // Priority and status are also stored as text on the issue, with "--" for the
                // placeholder. Clearing to "--" records no change, but the attribute is still
                // removed below.
                if (this.wf_Priorities.SelectedValue.StartsWith("--") == false)
                {
                    _changes.CompareAdd("Priority", _issue.Setting_Priority, wf_Priorities.SelectedItem.Text);
                    _issue.Setting_Priority = wf_Priorities.SelectedItem.Text;
                }
                else
                {
                    _issue.Setting_Priority = "--";
                }

                if (wf_Statuses.SelectedValue.StartsWith("--") == false)
                {
                    _changes.CompareAdd("Status", _issue.Setting_Status, wf_Statuses.SelectedItem.Text);
                    _issue.Setting_Status = wf_Statuses.SelectedItem.Text;
                }
                else
                {
                    _issue.Setting_Status = "--";
                }


                //now save the issue
                _IssueTrackerDB.Update(_issue);





                //then update the it's initial description
                WITIssueDetail _detail = (WITIssueDetail)_issue.InitialThought;

                // Saving rewrites the initial detail's author and IP to the current user and
                // request. A save by another user or from another address is therefore logged even
                // when no field was edited.
                _changes.CompareAdd("DescriptionCreatedByID", _detail.CreatedByID, _user.Id);
                _detail.CreatedByID = _user.Id;

                _changes.CompareAdd("DescriptionIPAddress", _detail.CreatedByIPAddress, Request.UserHostAddress);
                _detail.CreatedByIPAddress = Request.UserHostAddress;

                _changes.CompareAdd("Description", _detail.ThoughtContent, wf_Description.Text);
                _detail.ThoughtContent = wf_Description.Text;


                _IssueTrackerDB.Update(_detail);





                //now update it's priority attribute
                int _priorityid;
                // A numeric selection replaces the issue's single PRIORITY attribute. The
                // placeholder removes it. STATUS below follows the same pattern.
                if (Int32.TryParse(wf_Priorities.SelectedValue, out _priorityid))
                {
                    _IssueTrackerDB.ReplaceSingularIssueAttribute(issueID, _priorityid, "PRIORITY", _user.Id);
                }
                else
                {
                    _IssueTrackerDB.RemoveSingularIssueAttribute(issueID, "PRIORITY", _user.Id);
                }





                //now update it's status attribute
                int _statusid;
                if (Int32.TryParse(wf_Statuses.SelectedValue, out _statusid))
                {
                    _IssueTrackerDB.ReplaceSingularIssueAttribute(issueID, _statusid, "STATUS", _user.Id);
                }
                else
                {
                    _IssueTrackerDB.RemoveSingularIssueAttribute(issueID, "STATUS", _user.Id);
                }




                //Now Save the version attribute for this issue.  
                if (_issue.ProjectID >= 0)
                {
                    // The project is read from the just-updated ProjectID, so the newly chosen
                    // project's version setting decides whether versions are saved.
                    ITProject _project = _IssueTrackerDB.GetSingleProject(_issue.ProjectID);

                    if (_project.Setting_UseVersions)
                    {

                        // Existing VERSION attributes are read before Replace or Remove, so the
                        // previous version name can be logged.
                        IList _issue_attributes = _IssueTrackerDB.GetAttributesForIssue(issueID, "VERSION");


                        // With one existing version, choosing the placeholder adds an explicit
                        // change to "--". With none, a change is logged only if a version is
                        // picked.
                        if (_issue_attributes.Count == 1)
                        {
                            if (this.wf_Versions.SelectedValue != "--")
                                _changes.CompareAdd("Version", ((WITIssueAttribute)_issue_attributes[0]).Attribute.Name, wf_Versions.SelectedItem.Text);
                            else
                                _changes.Add(new Change("Version", ((WITIssueAttribute)_issue_attributes[0]).Attribute.Name, "--"));
                        }
                        else
                        {
                            //this might be the first version set
                            if (this.wf_Versions.SelectedValue != "--")
                                _changes.CompareAdd("Version", "--", wf_Versions.SelectedItem.Text);
                        }


                        int _versionid;
                        // Updates the VERSION attribute the same way as PRIORITY and STATUS: a
                        // parsed ID replaces it, and the placeholder removes it.
                        if (Int32.TryParse(wf_Versions.SelectedValue, out _versionid))
                        {
                            _IssueTrackerDB.ReplaceSingularIssueAttribute(issueID, _versionid, "VERSION", _user.Id);
                        }
                        else
                        {
                            //remove the attribute from the Issue
                            _IssueTrackerDB.RemoveSingularIssueAttribute(issueID, "VERSION", _user.Id);
                        }


                    }
                    //end of if ->UseVersion
                }
                //end of if ->valid project id


                if (_changes.AllChanges.Count > 0)
                {
                    // All collected differences are saved as one new private detail of type
                    // "ISSUE-CHANGES", whose content is the XML from WriteXML.
                    WITIssueDetail _newdetail = new WITIssueDetail();
                    _newdetail.IssueID = issueID;
                    _newdetail.CreatedByID = _user.Id;
                    _newdetail.CreatedByIPAddress = Request.UserHostAddress;
                    _newdetail.CreatedDate = DateTime.Now;
                    _newdetail.Private = true;
                    _newdetail.ThoughtType = "ISSUE-CHANGES";
                    _newdetail.ThoughtContent = _changes.WriteXML();
                    _IssueTrackerDB.SaveThought(_newdetail);
                }


                return true;
            }//end of if ->Issue does exist

            return false;
        }

    }
}
