/*
 * Drives the issue tracker section inside the Cuyahoga module framework. ParsePathInfo reads the
 * first path parameter as an action name and the following ones as IDs, and CurrentViewControlPath
 * turns the chosen action into the user control that is loaded. The IDs start at -1, meaning not
 * given, and each web control reads only those its action fills. The session manager, user service
 * and file service arrive through the constructor and are handed out to the controls, which build
 * their data access from SessMgr. ReadSectionSettings fills the time tracker section ID, from
 * which UsingTimeTracker is derived.
 */
using Castle.Facilities.NHibernateIntegration;
using Cuyahoga.Core;
using Cuyahoga.Core.Domain;
using Cuyahoga.Core.Service.Files;
using Cuyahoga.Core.Service.Membership;
using System;
using System.Drawing;
using System.Web.UI.WebControls;
using Weltara.IssueTracker;
using Weltara.IssueTracker.Domain;


namespace Weltara.IssueTracker
{
    public class IssueTrackerModule : ModuleBase, INHibernateModule
    {
        /// <summary>
        /// Each ID field holds -1 until ParsePathInfo finds it in the path, so a control tests for
        /// &gt;= 0 to know whether the value was supplied.
        /// </summary>
        private int _commentID = -1;
        private int _fileID = -1;
        private int _issueID = -1;
        private int _projectID = -1;
        private int _versionID = -1;
        /// <summary>
        /// Set only from the section setting in ReadSectionSettings; -1 means no time tracker
        /// section is configured.
        /// </summary>
        private int _timeTrackerSectionID = -1;

        private IssueTrackerModuleAction _currentAction;
        private ISessionManager _sessionManager;
        private IUserService _userService;
        private IFileService _fileService;


        // Properties
        #region Properties
        public int CommentID
        {
            get { return _commentID; }
        }
        public IssueTrackerModuleAction CurrentAction
        {
            get { return _currentAction; }
        }
        public int FileID
        {
            get { return _fileID; }
        }
 
        public int IssueID
        {
            get { return _issueID; }
        }

        public int ProjectID
        {
            get { return _projectID; }
        }
        public int VersionID
        {
            get { return _versionID; }
        }

        /// <summary>
        /// Gets the Nhibernate session manager instance.
        /// This is used to create nhibernate sessions.
        /// </summary>
        public ISessionManager SessMgr
        {
            get { return _sessionManager; }
        }

        public IFileService FileService
        {
            get { return _fileService; }
        }
        public IUserService UserService
        {
            get { return _userService; }
        }

        public int TimeTrackerSectionID
        {
            get { return _timeTrackerSectionID; }
        }

        /// <summary>
        /// True for any configured section ID, including 0, since only negative values mean none.
        /// </summary>
        public bool UsingTimeTracker
        {
            get { return _timeTrackerSectionID >= 0; }
        }
        #endregion

        public IssueTrackerModule(IFileService fileService, ISessionManager sessionManager,IUserService userService) : base()
        {
            _sessionManager = sessionManager;
            _userService = userService;
            _fileService = fileService;
            // With no path parameters ParsePathInfo leaves this default in place, so a bare
            // section URL shows the open projects view.
            _currentAction = IssueTrackerModuleAction.ViewAllOpenIssueProjects;
        }
        public User GetUserById(int userId)
        {
            return this._userService.GetUserById(userId);
        }
 
        protected override void ParsePathInfo()
        {
            base.ParsePathInfo();
            // Path parameters are position based: index 0 names the action and index 1, sometimes
            // also 2, carry IDs; for example ViewIssue/42 gives action ViewIssue and issue ID 42.
            if (base.ModuleParams.Length > 0) 
            {
                try
                {
                    // Matching ignores case, so viewissue and ViewIssue select the same action; an
                    // unknown name makes Enum.Parse throw an ArgumentException, handled below.
                    _currentAction = (IssueTrackerModuleAction)Enum.Parse(typeof(IssueTrackerModuleAction),
                        base.ModuleParams[0], true);
        
                    switch (_currentAction)
                    {
                        // Actions that take no ID, including this one and any action not listed in
                        // the switch, leave all IDs at -1.
                        case IssueTrackerModuleAction.CreateNewIssue:
                            break;
                        case IssueTrackerModuleAction.EditIssueComment:
                            _commentID = Int32.Parse(base.ModuleParams[1]);
                            break;
                        case IssueTrackerModuleAction.EditIssue:
                        case IssueTrackerModuleAction.ViewIssue:
                            _issueID = Int32.Parse(base.ModuleParams[1]);
                            break;
                        // EditVersion/5 edits version 5, while EditVersion with no ID or with
                        // extra parameters leaves the version ID at -1.
                        case IssueTrackerModuleAction.EditVersion:
                            if (base.ModuleParams.Length == 2)
                            {
                                _versionID = Int32.Parse(base.ModuleParams[1]);
                            }
                            else
                            {
                                _versionID = -1;
                            }
                            break;

                        case IssueTrackerModuleAction.ViewProjectVersion:
                        case IssueTrackerModuleAction.ViewProjectVersionNotes:
                            _versionID = Int32.Parse(base.ModuleParams[1]);
                            break;
                        case IssueTrackerModuleAction.NewVersion:
                            // Reset action. There is no 'New Version' module action.
                            _currentAction = IssueTrackerModuleAction.EditVersion;
                            // NewVersion/7 thus ends as action EditVersion with project ID 7 and
                            // version ID -1, so the EditVersion control is loaded with a project
                            // and no version.
                            _projectID = Int32.Parse(base.ModuleParams[1]);
                            break;
                        case IssueTrackerModuleAction.EditFile:
                        case IssueTrackerModuleAction.ViewProjectFiles:
                            _projectID = Int32.Parse(base.ModuleParams[1]);
                            // The third parameter is optional: EditFile/3 selects project 3 with
                            // no file, and EditFile/3/9 selects file 9 of project 3.
                            if (base.ModuleParams.Length > 2)
                            {
                                _fileID = Int32.Parse(base.ModuleParams[2]);
                            }
                            break; 

                        case IssueTrackerModuleAction.EditIssueProject:
                        case IssueTrackerModuleAction.ViewIssueProjectOverview:
                        case IssueTrackerModuleAction.ViewAllIssuesInProject:
                        case IssueTrackerModuleAction.ViewProjectVersions:
                            _projectID = Int32.Parse(base.ModuleParams[1]);
                            break;                    }
                }
                catch (ArgumentException ae)
                {
                    // An ArgumentException, as Enum.Parse raises for an unknown action name, is
                    // reported together with that first parameter.
                    throw new Exception("Error when parsing module action: " + base.ModuleParams[0], ae);
                }
                catch (Exception e)
                {
                    // Any other failure, such as a missing ID that indexes past the end of
                    // ModuleParams or an ID that is not a number, is rethrown with the whole path
                    // info, and the original stays as the inner exception.
                    throw new Exception("Error when parsing module parameters: " + base.ModulePathInfo, e);
                }
            }
        }

        public override string CurrentViewControlPath
        {
            get
            {
                // The control file name is the action name itself, so ViewIssue loads
                // Modules/Weltara-IssueTracker/ViewIssue.ascx, and renaming an enum member needs a
                // matching .ascx file.
                String controlPath = "Modules/Weltara-IssueTracker/";
                return controlPath + _currentAction.ToString() + ".ascx";
            }
        }
  
        /// <summary>
        /// Estimates a text box size in characters: Width is the column count and Height the row
        /// count, both chosen from the box's Columns setting and the length of its text.
        /// </summary>
        public Size ResizeTextBox(TextBox textBox)
        {

            Size retSize = new Size();
            int noOfRows = 4;
            int noOfColumns = 20;

            int lastIndex;
            int retIndex = 0;
            while (retIndex < textBox.Text.Length) 
            {
                // Measures, from each position, the distance to the next form-feed character and
                // keeps the largest as the width candidate; with no form feed IndexOf gives -1, so
                // the distance is negative and the candidate stays 20.
                lastIndex = textBox.Text.IndexOf('\f', retIndex) - retIndex;
                if (lastIndex > noOfColumns) {noOfColumns = lastIndex;}

                retIndex++;
            }

            // After this step the width is Columns when Columns exceeds 10 and 20 otherwise, so it
            // is at least 11 and the division by width minus 10 below is never by zero.
            if (textBox.Columns > noOfColumns) 
            {   noOfColumns = textBox.Columns;
            }
            else 
            {         
                if (textBox.Columns > 10)
                {
                    noOfColumns = textBox.Columns;
                }
                else {noOfColumns = 20;}
            };


            
            // Text shorter than one full line gets 2 rows; otherwise rows are the length divided
            // by width minus 10. For 100 characters at width 20: 100/20 = 5, so rows = 100/10 =
            // 10, giving Width 20 and Height 10.
            if (textBox.Text.Length / noOfColumns > 0)
            {
                noOfRows = (textBox.Text.Length / (noOfColumns - 10));
            } 
            else
            {noOfRows = 2;}
            retSize.Height = noOfRows;
            retSize.Width = noOfColumns;

            return retSize;
        }
 
        public override void ReadSectionSettings()
        {
            base.ReadSectionSettings();
            // The setting holds the ID of a time tracker section; a missing key resets the ID to
            // -1, and a value that is not a number makes Convert.ToInt32 throw.
            if (base.Section.Settings["TIMETRACKER_SECTION"] != null)
                this._timeTrackerSectionID = Convert.ToInt32(base.Section.Settings["TIMETRACKER_SECTION"]);
            else
                this._timeTrackerSectionID = -1;
        }

    }
}
