using System;
using System.Collections.Generic;
using System.Linq;
using System.Text.RegularExpressions;
using Weltara.IssueTracker.Domain;
using Xunit;

namespace Weltara.IssueTracker.Tests
{
	/// <summary>
	/// EditIssue and its tabs through the stand-in site: the example issue 1 as stubs/example.sql
	/// has it, and issues of the example project that each test makes.
	/// </summary>
	public class IssueScreenTests
	{
		private string unique = Guid.NewGuid().ToString("N").Substring(0, 8);

		private static IssueTrackerDB Db()
		{
			return new IssueTrackerDB(DatabaseTests.Sessions);
		}

		[Fact]
		public void EditIssueShowsTheIssueAndItsTabs()
		{
			Browser browser = Browser.SignedIn("admin");
			string page = browser.Get("/Section.aspx/1/EditIssue/1");
			Assert.Contains("<option selected=\"selected\" value=\"1\">Website</option>", page);
			Assert.Contains("<option selected=\"selected\" value=\"1\">Open</option>", page);
			Assert.Contains("<option selected=\"selected\" value=\"4\">High</option>", page);
			Assert.Contains("<option selected=\"selected\" value=\"2\">jane</option>", page);
			Assert.Contains("<option selected=\"selected\" value=\"1\">admin</option>", page);
			Assert.Contains("<option selected=\"selected\" value=\"7\">1.0</option>", page);
			Assert.Contains("Messages sent with the contact form never reach the mailbox.</textarea>", page);
			Assert.Contains(">Comments (2)</a>", page);
			Assert.Contains(">Changes (1)</a>", page);

			page = browser.PostBack("wf_Times1");
			Assert.Contains("<td>Entries: 2</td><td>&nbsp;</td><td>2.00</td><td>&nbsp;</td><td>&nbsp;</td><td>110.00</td>", Regex.Replace(page, ">\\s+<", "><"));
			page = browser.PostBack("wf_Changes3");
			Assert.Contains("<strong>Status</strong>[In progress <strong>-&gt;</strong> Open]", page);

			Assert.DoesNotContain("Time Entries", browser.Get("/Section.aspx/2/EditIssue/1"));
		}

		[Fact]
		public void SavingAnUnassignedIssueRecordsItsChangesOnce()
		{
			WITIssue issue = DatabaseTests.NewIssue(Db(), 1, "Saved " + unique);
			Browser browser = Browser.SignedIn("admin");
			browser.Get("/Section.aspx/1/EditIssue/" + issue.ID);
			browser.PostBack("wf_Save", new Dictionary<string, string> {
				{ "wf_Title", "Renamed " + unique }, { "wf_Statuses", "2" }, { "wf_Priorities", "4" }, { "wf_AssignedTo", "2" }, { "wf_Complete", "on" } });
			Assert.EndsWith("/Section.aspx/1", browser.Url);

			IssueTrackerDB db = Db();
			WITIssue saved = db.GetSingleIssue(issue.ID);
			Assert.Equal("Renamed " + unique, saved.Title);
			Assert.Equal("In progress", saved.Setting_Status);
			Assert.Equal("High", saved.Setting_Priority);
			Assert.Equal(2, saved.AssignedToID);
			Assert.True(saved.Complete);
			Assert.Equal(1, saved.CompletedByID);
			Assert.True(saved.CompletedDate > DateTime.Now.AddMinutes(-5));
			Assert.Equal(2, ((WITIssueAttribute)db.GetAttributesForIssue(issue.ID, "STATUS")[0]).AttributeID);
			Assert.Equal(4, ((WITIssueAttribute)db.GetAttributesForIssue(issue.ID, "PRIORITY")[0]).AttributeID);
			WITIssueDetail change = (WITIssueDetail)db.GetChangesForIssue(issue.ID).Cast<WITIssueDetail>().Single();
			Assert.True(change.Private);

			browser.Get("/Section.aspx/1/EditIssue/" + issue.ID);
			string page = browser.PostBack("wf_Changes1");
			Assert.Contains("<strong>Title</strong>[Saved " + unique + " <strong>-&gt;</strong> Renamed " + unique + "]", page);
			Assert.Contains("<strong>AssignedTo</strong>[-- <strong>-&gt;</strong> jane]", page);

			browser.Get("/Section.aspx/1/EditIssue/" + issue.ID);
			browser.PostBack("wf_Save");
			Assert.Single(Db().GetChangesForIssue(issue.ID));
		}

		[Fact]
		public void CommentsAreListedWithEditLinksForTheirAuthorAndAdmin()
		{
			WITIssue issue = DatabaseTests.NewIssue(Db(), 1, "Commented " + unique);
			string url = "/Section.aspx/1/EditIssue/" + issue.ID;
			Browser jane = Browser.SignedIn("jane");
			jane.Get(url);
			jane.PostBack("wf_AddComment", new Dictionary<string, string> { { "wf_Comment", "Seen by all" } });
			string page = jane.PostBack("wf_AddComment", new Dictionary<string, string> { { "wf_Comment", "Kept inside" }, { "wf_Private", "on" } });
			Assert.Contains("Seen by all", page);
			Assert.Contains("Kept inside", page);
			Assert.Equal(2, Regex.Matches(page, "/EditIssueComment/").Count);
			Assert.Single(Db().GetPublicCommentsForIssue(issue.ID));

			Assert.Equal(2, Regex.Matches(Browser.SignedIn("admin").Get(url), "/EditIssueComment/").Count);
			string reader = "reader" + unique;
			DatabaseTests.NewUser(reader);
			page = Browser.SignedIn(reader).Get(url);
			Assert.Contains("Kept inside", page);
			Assert.DoesNotContain("/EditIssueComment/", page);
		}
	}
}
