/*
 * User control for a project's files, reached through the EditFile action: with no file ID it
 * offers an upload, and with one it shows the stored file and lets the user retitle or delete it.
 * Page_Load takes the project and file IDs from IssueTrackerModule and sends anonymous users, and
 * requests without a project, elsewhere. An upload writes the content under ~/files with a
 * generated name through the module's file service, saves the WITFile record, then reloads this
 * control for the new file ID. Deletion removes the disk file first and then the record.
 */
namespace Weltara.IssueTracker.Web
{
	using System;
	using System.Drawing;
	using System.Web;
	using System.Web.UI.WebControls;
	using System.Web.UI.HtmlControls;
	using Cuyahoga.Web.UI;
	using Weltara.IssueTracker.Domain;

using Cuyahoga.Core.Domain;
using Cuyahoga.Core.Service.Membership;
using Weltara.IssueTracker;
using Cuyahoga.Core.Service.Files;
using System.IO;

		/// <summary>
		///	Uploads a file to a project and lets the user
        ///  change its title or delete it
		/// </summary>
		public class EditFile : BaseModuleControl
		{

        private IssueTrackerModule _module;
        protected IssueTrackerNav IssueTrackerNav1;
        protected System.Web.UI.WebControls.Label wf_Status;
        protected System.Web.UI.WebControls.Literal wf_FileUploadLabel;
        protected System.Web.UI.WebControls.FileUpload wf_FileUpload;
        protected System.Web.UI.WebControls.Literal wf_UploadFileName;
        protected System.Web.UI.WebControls.Label wf_UploadedFile;
        protected System.Web.UI.WebControls.Literal wf_StoredFileName;
        protected System.Web.UI.WebControls.Label wf_StoredFile;
        protected System.Web.UI.WebControls.LinkButton wf_DeleteFile;
        protected System.Web.UI.WebControls.TextBox wf_Title;
        protected System.Web.UI.WebControls.Literal wf_NumberDownloads;
        protected System.Web.UI.WebControls.LinkButton wf_SaveFile;
        protected System.Web.UI.WebControls.LinkButton wf_Upload;
        protected System.Web.UI.WebControls.HyperLink wf_Back;
        /// <summary>
        /// Both IDs stay -1 until Page_Load copies them from the module; fileID &gt;= 0 selects
        /// edit mode.
        /// </summary>
        private int fileID = -1;
        private int projectID = -1;
        // a client may send its own path with either separator
        private static readonly char[] ClientPathSeparators = { '/', '\\' };
        // the server runs files of these types when they are requested from the files folder
        private static readonly string[] ServerExecutableExtensions = { ".aspx", ".ashx", ".asmx", ".axd", ".rem", ".soap", ".svc", ".xamlx", ".xoml", ".asp", ".cshtml", ".vbhtml" };
        #region Properties
            public string FileDir
            {
                // Resolved on each access from the current request, so it needs a live
                // HttpContext.
                get { return System.Web.HttpContext.Current.Server.MapPath("~/files"); }
            }
        #endregion

			#region Event Handling

			protected void Page_Load(object sender, EventArgs e)
			{
                _module = Module as IssueTrackerModule;
                // Response.Redirect with only a URL ends the response, so nothing below runs for a
                // user who is not logged in.
                if (!CheckModulePermissions())
                {
                    Response.Redirect(Cuyahoga.Web.Util.UrlHelper.GetUrlFromSection(_module.Section) + "/NotAuthenticated/");
                }
                
                // if the query string is filled with ID the item comes from
                // the request action edit
                if (_module.FileID >= 0)
                {
                    fileID = _module.FileID;
                } 
                else 
                {
                     // if viewstate has a value for tempID the file was succesfully
                     // created so use this file
                   if (this.ViewState["tempFileId"] != null)
                   {   
                       fileID = (int) this.ViewState["tempFileId"];
                   }
                }
                if (_module.ProjectID >= 0)
                {
                    projectID = _module.ProjectID;
                  }
                  else 
                  {
                      //if for some reason the projectID is not set redirect back to projectoverview
                      Response.Redirect(Cuyahoga.Web.Util.UrlHelper.GetUrlFromSection(_module.Section)+ "/ViewAllIssueProjects");
                  }

                if (!Page.IsPostBack)
                  {
                    // Only the first request fills the form; postbacks keep the field values the
                    // user typed.
                    BindData();
                    if (projectID >= 0)
                    {
                        wf_Back.NavigateUrl = Cuyahoga.Web.Util.UrlHelper.GetUrlFromSection(_module.Section) + "/ViewProjectFiles/" + projectID.ToString();
                    }
                    else
                    {
                        wf_Back.NavigateUrl = Cuyahoga.Web.Util.UrlHelper.GetUrlFromSection(_module.Section) + "/ViewAllOpenIssueProjects/";
                    };
                }
			}
		
	   		#endregion

        private void BindData()
        {
            IssueTrackerDB db = new IssueTrackerDB(_module.SessMgr);

            // Edit mode shows the stored file's details and the save and delete buttons and hides
            // the upload controls; without a file the detail labels and the save button are
            // hidden.
            if (fileID >= 0)
            {
                WITFile file = db.GetSingleFile(fileID);
                wf_Title.Text = file.Title;
                wf_UploadedFile.Text = file.DisplayName;
                wf_StoredFile.Text = file.FilePath;
                wf_NumberDownloads.Text = file.NrOfDownloads.ToString() + " downloads";
                
                wf_NumberDownloads.Visible = true;

                wf_UploadFileName.Visible = wf_UploadedFile.Visible = 
                    wf_StoredFileName.Visible = wf_StoredFile.Visible = 
                    wf_DeleteFile.Visible = wf_SaveFile.Visible = true;
                wf_FileUploadLabel.Visible = wf_FileUpload.Visible = wf_Upload.Visible = false;

                }
                else 
                { 
                    wf_UploadFileName.Visible = wf_UploadedFile.Visible =   
                    wf_StoredFileName.Visible = wf_StoredFile.Visible = false;
                    wf_SaveFile.Visible = false;
                }
        }

        protected void wf_Back_Click(Object sender, EventArgs e)
        {
            if (projectID >= 0) 
            {
                Response.Redirect(Cuyahoga.Web.Util.UrlHelper.GetUrlFromSection(_module.Section)+ "/ViewProjectFiles/" + projectID.ToString());
            } else 
            {
                Response.Redirect(Cuyahoga.Web.Util.UrlHelper.GetUrlFromSection(_module.Section)+ "/ViewAllOpenIssueProjects/");
            }
        }

        protected void wf_SaveFile_Click(Object sender, EventArgs e) 
        {
            IssueTrackerDB db = new IssueTrackerDB(_module.SessMgr);
            // Only the title changes; the stored file and its name on disk stay as they are, and
            // the user is then sent back to the project's file list.
            WITFile file = db.GetSingleFile(fileID);
            file.Title = wf_Title.Text;
            db.Update(file);
	        wf_Back_Click(sender,e);
        }

        private bool CheckModulePermissions()
        {
            // A request counts as logged in only when its identity is a Cuyahoga User; otherwise
            // the control is hidden, and false makes Page_Load redirect to the NotAuthenticated
            // page.
            User user = Context.User.Identity as User;
            if (user == null)
            {
                this.Visible = false;
                return false;
            }
            else
            {
                return true;
            }
        }

        private string CreateDisplayName(string clientFilename)
        {
            // Keeps only the part after the last slash or backslash, since a client may send its
            // full path: C:\docs\report.pdf becomes report.pdf, and a/b.txt becomes b.txt.
            if (clientFilename.LastIndexOfAny(ClientPathSeparators) > -1)
            {
                return clientFilename.Substring(clientFilename.LastIndexOfAny(ClientPathSeparators) + 1);
            }
            else
            {
                return clientFilename;
            }
        }

        private string CreateServerFilename(string clientFilename)
        {
            IssueTrackerDB db = new IssueTrackerDB(_module.SessMgr);
            string separator = "_";
            string prefix = "weltara";
            string projectname;
            string reverseddate;
            ITProject project = db.GetSingleProject(projectID);
            // Trim with character arrays strips invalid file name and path characters only at the
            // ends of the short name, which is then lowercased; a short name of " Web " gives
            // "web".
            projectname = project.ShortName.Trim().Trim(Path.GetInvalidFileNameChars()).Trim(Path.GetInvalidPathChars()).ToLower();
            reverseddate = this.GenerateReversedDateString();
            // For report.pdf in project web the stored name is weltara_web_, then the six date
            // digits, then _report.pdf.
            return prefix +
                separator + projectname +
                separator + reverseddate +
                separator + clientFilename;
        }

        protected void wf_Upload_Click(Object sender, EventArgs e)
        {
            IssueTrackerDB db = new IssueTrackerDB(_module.SessMgr);
            User user = Context.User.Identity as User;
            WITFile file = new WITFile();
                wf_Status.Visible = false;
                HttpPostedFile uploadedFile = this.wf_FileUpload.PostedFile;
                // An empty post, as when no file was chosen, does nothing.
                if (uploadedFile.ContentLength > 0)
                {
                    file.Title = wf_Title.Text;
                    file.CreatedDate = DateTime.Now;
                    file.DisplayName = this.CreateDisplayName(uploadedFile.FileName);
                    // Trailing dots and spaces are stripped before the extension is taken, and the
                    // match ignores case, so report.ASPX, report.aspx. and report.aspx followed by
                    // a space are all refused before anything is written.
                    if (Array.IndexOf(ServerExecutableExtensions, Path.GetExtension(file.DisplayName.TrimEnd('.', ' ')).ToLowerInvariant()) > -1)
                    {
                        wf_Status.Visible = true;
                        wf_Status.Text = "Files of this type can not be uploaded";
                        return;
                    }
                    file.FilePath = this.CreateServerFilename(this.CreateDisplayName(uploadedFile.FileName));
                    file.ContentType = uploadedFile.ContentType;
                    file.Size = uploadedFile.ContentLength;
                    file.CreatedByID = user.Id;
                    file.ProjectID = projectID;
                    try
                    {
                        // The content is written to disk before the record is saved; an exception
                        // from either step is shown in the status label.
                        this.SaveFileToFS(file, uploadedFile.InputStream);
                        db.SaveFile(file);
                        // After a save that yields an ID, the redirect reloads this control in
                        // edit mode for the new file.
                        if (file.ID > 0)
                        {
                            Response.Redirect(Cuyahoga.Web.Util.UrlHelper.GetUrlFromSection(_module.Section) + 
                                "/EditFile/" + projectID.ToString()+ "/"+ file.ID.ToString());
                        }
                         
                    }
                    catch (Exception exception)
                    {
                        wf_Status.Visible = true;
                        wf_Status.Text = exception.Message + "<br />Perhaps there are ILLEGAL characters in the projects SHORT NAME or the filename";
                    }
                }

        }
/// <summary>
/// Saves the file to the file system.
/// </summary>
/// <param name="file">the file object</param>
/// <param name="fileContents">the file stream to save to file system</param>
public virtual void SaveFileToFS(WITFile file, Stream fileContents)
{
    // The generated FilePath starts with the weltara prefix and so is relative; Path.Combine
    // places it under the mapped files folder.
    String fullPath = Path.Combine(this.FileDir, file.FilePath);
    _module.FileService.WriteFile(fullPath, fileContents);
}


        private string GenerateReversedDateString()
        {
            // Builds six digits from the last two digits of the year, the zero-padded month and
            // the zero-padded day, so a single-digit day such as 5 becomes 05 and the string keeps
            // six characters for four-digit years.
            string reversedDate = System.DateTime.Now.Year.ToString().Substring(2, 2);
            reversedDate = reversedDate + System.DateTime.Now.Month.ToString("00");
            reversedDate = reversedDate + System.DateTime.Now.Day.ToString("00");
            return reversedDate;
        }

        protected void wf_DeleteFile_Click(Object sender, EventArgs e)
        {
            IssueTrackerDB db = new IssueTrackerDB(_module.SessMgr);
            // With no file ID nothing is deleted; otherwise the disk file is removed before the
            // record, and in both cases the user is sent back to the file list.
            if (fileID >= 0)
            {
                        WITFile file = db.GetSingleFile(fileID);
                        this.DeleteFile(file.FilePath);
                        db.Delete(file);
            }
            wf_Back_Click(sender, e);
        }
/// <summary>
/// Deletes the file with the specified filepath from the file system.
/// </summary>
/// <param name="filepath">the path of the file to delete</param>
public virtual void DeleteFile(String filepath)
{
    // The stored FilePath is joined to the files folder, matching the path SaveFileToFS wrote to.
    String fullPath = Path.Combine(this.FileDir, filepath);
    _module.FileService.DeleteFile(fullPath);
}
    }
}
