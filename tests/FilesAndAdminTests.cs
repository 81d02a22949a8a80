/*
 * Exercises uploading, retitling and deleting a project's files, and the status-type admin pages.
 * Each test drives pages through a Browser, then checks the database through a fresh
 * IssueTrackerDB and checks the upload folder on disk. Each test instance gets its own random
 * suffix and a new project named from it, so names asserted on shared pages and tables belong to
 * that test alone. Upload is the common first step of the file tests. The signed-in admin browser
 * keeps its current page between calls, so each PostBack acts on whatever page the previous Get or
 * PostBack left it on.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Text;
using Weltara.IssueTracker.Domain;
using Xunit;

namespace Weltara.IssueTracker.Tests
{
	/// <summary>
	/// The files of a project of each test's own and the status-type admin pages through the stand-in site.
	/// </summary>
	public class FilesAndAdminTests
	{
		/// <summary>
		/// Upload folder, reached by walking four directories up from the test binary's base
		/// directory; stored files are found by combining it with a record's FilePath.
		/// </summary>
		private static readonly string FileDir = Path.Combine(AppDomain.CurrentDomain.BaseDirectory, "../../../../.run/site/files");
		private const string AdminUrl = "/Modules/Weltara-IssueTracker/Admin/Admin.aspx?NodeId=1&SectionId=1";
		/// <summary>
		/// First eight hex digits of a new GUID (format N has no dashes); xUnit builds a new
		/// instance for each test, so each test gets its own suffix.
		/// </summary>
		private string unique = Guid.NewGuid().ToString("N").Substring(0, 8);
		private Browser admin = Browser.SignedIn("admin");
		private int project;

		public FilesAndAdminTests()
		{
			// Runs once per test, giving each test a fresh empty project, so counts such as
			// Assert.Empty and Assert.Single see only that test's uploads.
			project = DatabaseTests.NewProject(Db(), "Docs" + unique);
		}

		/// <summary>
		/// Returns a new IssueTrackerDB over the shared session factory on each call.
		/// </summary>
		private static IssueTrackerDB Db()
		{
			return new IssueTrackerDB(DatabaseTests.Sessions);
		}

		private WITFile Upload()
		{
			admin.Get("/Section.aspx/1/EditFile/" + project);
			// The title carries the suffix so the lookup below can single out this upload; the
			// body is the eight ASCII bytes that the first test checks as Size 8.
			admin.PostBack("wf_Upload", new Dictionary<string, string> { { "wf_Title", "Spec " + unique } }, "spec" + unique + ".txt", Encoding.ASCII.GetBytes("the spec"));
			// Single throws unless exactly one file in the project has this title, so a failed or
			// doubled upload stops the calling test here.
			return Db().GetAllFilesInProject(project).Cast<WITFile>().Single(f => f.Title == "Spec " + unique);
		}

		[Fact]
		public void UploadStoresRecordsAndShowsTheFile()
		{
			WITFile file = Upload();
			// After a successful upload the browser ends on the new file's edit page, addressed by
			// project ID and file ID.
			Assert.EndsWith("/Section.aspx/1/EditFile/" + project + "/" + file.ID, admin.Url);
			Assert.Contains("spec" + unique + ".txt", admin.Page);
			// Expected stored name: weltara_, the lowercased project name, today's date as yyMMdd
			// and the uploaded file name, joined by underscores; with suffix ab12cd34 this is
			// weltara_docsab12cd34_<yyMMdd>_specab12cd34.txt.
			Assert.Equal("weltara_docs" + unique + "_" + DateTime.Now.ToString("yyMMdd") + "_spec" + unique + ".txt", file.FilePath);
			Assert.Equal("the spec", File.ReadAllText(Path.Combine(FileDir, file.FilePath)));
			Assert.Equal(8, file.Size);

			admin.Get("/Section.aspx/1/EditFile/" + project);
			// A postback without a file and one with an .aspx file should both add nothing; the
			// error text is checked after the .aspx attempt, and Single confirms that only the
			// first upload remains.
			admin.PostBack("wf_Upload", new Dictionary<string, string> { { "wf_Title", "Nothing" } });
			admin.PostBack("wf_Upload", new Dictionary<string, string> { { "wf_Title", "Page" } }, "page" + unique + ".aspx", Encoding.ASCII.GetBytes("<% Response.Write(6 * 7); %>"));
			Assert.Contains("Files of this type can not be uploaded", admin.Page);
			Assert.Single(Db().GetAllFilesInProject(project));

			// The uploaded name carries a backslash folder part, and the stored DisplayName keeps
			// only the part after it.
			admin.PostBack("wf_Upload", new Dictionary<string, string> { { "wf_Title", "Notes" } }, "docs\\notes" + unique + ".txt", Encoding.ASCII.GetBytes("notes"));
			Assert.Equal("notes" + unique + ".txt", Db().GetAllFilesInProject(project).Cast<WITFile>().Single(f => f.Title == "Notes").DisplayName);

			// A Browser that has not signed in is sent to the NotAuthenticated view instead of the
			// edit-file page.
			Browser anonymous = new Browser();
			anonymous.Get("/Section.aspx/1/EditFile/" + project);
			Assert.EndsWith("/NotAuthenticated/", anonymous.Url);
		}

		[Fact]
		public void RetitledFileIsSavedAndListed()
		{
			WITFile file = Upload();
			// The browser is still on the file's edit page left by Upload, so this saves a new
			// title for that file; saving returns to the project's file list.
			admin.PostBack("wf_SaveFile", new Dictionary<string, string> { { "wf_Title", "Renamed " + unique } });
			Assert.EndsWith("/Section.aspx/1/ViewProjectFiles/" + project, admin.Url);
			Assert.Contains("<td>Renamed " + unique + "</td>", admin.Page);
			// The list links the file name, not the title, to the file's edit page.
			Assert.Contains("/Section.aspx/1/EditFile/" + project + "/" + file.ID + "'>spec" + unique + ".txt</a>", admin.Page);
			Assert.Equal("Renamed " + unique, Db().GetSingleFile(file.ID).Title);
		}

		[Fact]
		public void DeletedFileIsGoneFromFolderAndRecords()
		{
			WITFile file = Upload();
			// Deleting from the edit page removes both the stored file on disk and its record.
			admin.PostBack("wf_DeleteFile");
			Assert.EndsWith("/Section.aspx/1/ViewProjectFiles/" + project, admin.Url);
			Assert.False(File.Exists(Path.Combine(FileDir, file.FilePath)));
			Assert.Empty(Db().GetAllFilesInProject(project));
		}

		[Fact]
		public void AdminListsEveryStatusTypeToSignedInUsers()
		{
			Browser anonymous = new Browser();
			// Without sign-in the admin page redirects to the login page.
			anonymous.Get(AdminUrl);
			Assert.Contains("/Login.aspx", anonymous.Url);

			// Active is not set, so this type is expected with the inactive marker; its ID, read
			// after SaveAttribute, goes into the expected edit link.
			ITAttribute retired = new ITAttribute { Name = "Retired " + unique, Application = "Weltara-IssueTracker", AttributeType = "STATUS", CreatedDate = DateTime.Now };
			Db().SaveAttribute(retired);
			string page = admin.Get(AdminUrl);
			Assert.Contains("<li>Retired " + unique + " (inactive) <a id=", page);
			// Ampersands in the link's query string appear as &amp; in the HTML.
			Assert.Contains("href=\"EditStatusType.aspx?NodeId=1&amp;SectionId=1&amp;StatusTypeID=" + retired.ID + "\">edit</a>", page);
		}

		[Fact]
		public void NewStatusTypeIsCreatedAndOffered()
		{
			admin.Get(AdminUrl);
			admin.PostBack("wf_NewStatusType");
			// The new-status button opens the edit page with StatusTypeId -1, and the submit on
			// that page then reports a create.
			Assert.EndsWith("EditStatusType.aspx?NodeId=1&SectionId=1&StatusTypeId=-1", admin.Url);
			admin.PostBack("wf_Submit", new Dictionary<string, string> { { "wf_Name", "Waiting " + unique }, { "wf_Value", "waiting" } });
			Assert.Contains("status type has been created", admin.Page);

			// Finding it through GetActiveStatuses shows that a created type is active; its ID is
			// then expected as an option on a new issue's edit page.
			ITAttribute created = Db().GetActiveStatuses().Cast<ITAttribute>().Single(a => a.Name == "Waiting " + unique);
			Assert.Equal("waiting", created.Value);
			Assert.Contains("value=\"" + created.ID + "\">Waiting " + unique + "</option>", admin.Get("/Section.aspx/1/EditIssue/" + DatabaseTests.NewIssue(Db(), project, "Offered " + unique).ID));
			admin.Get("/Modules/Weltara-IssueTracker/Admin/EditStatusType.aspx?NodeId=1&SectionId=1&StatusTypeID=" + created.ID);
			// Back returns to the admin list, where an active type is shown without the inactive
			// marker.
			admin.PostBack("wf_Back");
			Assert.Contains("<li>Waiting " + unique + " <a id=", admin.Page);
		}

		[Fact]
		public void EditedStatusTypeIsUpdated()
		{
			ITAttribute status = new ITAttribute { Name = "Parked " + unique, Value = "parked", Active = true, Application = "Weltara-IssueTracker", AttributeType = "STATUS", CreatedDate = DateTime.Now };
			Db().SaveAttribute(status);
			string page = admin.Get("/Modules/Weltara-IssueTracker/Admin/EditStatusType.aspx?NodeId=1&SectionId=1&StatusTypeID=" + status.ID);
			Assert.Contains("value=\"Parked " + unique + "\"", page);
			Assert.Contains("checked=\"checked\"", page);
			// wf_Active is passed as null, and the assertions below expect the saved type to be
			// inactive under its new name.
			admin.PostBack("wf_Submit", new Dictionary<string, string> { { "wf_Name", "Shelved " + unique }, { "wf_Active", null } });
			Assert.Contains("status type has been updated", admin.Page);

			ITAttribute updated = Db().GetSingleAttribute(status.ID);
			Assert.Equal("Shelved " + unique, updated.Name);
			Assert.False(updated.Active);
			// Once inactive, the renamed status is no longer offered on a new issue's edit page
			// but is still listed on the admin page with the inactive marker.
			Assert.DoesNotContain("Shelved " + unique, admin.Get("/Section.aspx/1/EditIssue/" + DatabaseTests.NewIssue(Db(), project, "Offered " + unique).ID));
			Assert.Contains("Shelved " + unique + " (inactive)", admin.Get(AdminUrl));
		}
	}
}
