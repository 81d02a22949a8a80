/*
 * Drives the issue edit screen end to end. Each test seeds projects, issues, attributes, comments
 * and time entries directly through IssueTrackerDB or an NHibernate session. It then requests
 * pages as a signed-in user and matches fragments of the returned HTML, and finally rereads the
 * database through a new IssueTrackerDB. Names carry a per-instance random suffix, so assertions
 * can pick out this test's rows among shared data. Attributes are tied to an issue through
 * WITIssueAttribute records, and issue changes are kept as thoughts of type ISSUE-CHANGES holding
 * XML that the Changes tab renders.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text.RegularExpressions;
using NHibernate;
using Weltara.IssueTracker.Domain;
using Weltara.TimeTracker.Domain;
using Xunit;

namespace Weltara.IssueTracker.Tests
{
	/// <summary>
	/// EditIssue and its tabs through the stand-in site, on issues, projects and attributes that
	/// each test makes.
	/// </summary>
	public class IssueScreenTests
	{
		private string unique = Guid.NewGuid().ToString("N").Substring(0, 8);
		/// <summary>
		/// Set for each test instance, so every test that uses it has its own project.
		/// </summary>
		private int project = DatabaseTests.NewProject(Db());

		private static IssueTrackerDB Db()
		{
			return new IssueTrackerDB(DatabaseTests.Sessions);
		}

		/// <summary>
		/// An active attribute of the module with a name of this test's own.
		/// </summary>
		private ITAttribute NewAttribute(IssueTrackerDB db, string type, int projectID = -1)
		{
			// The name is the type plus the suffix, so each type made by one test has a distinct
			// name; ForumID is -1 unless a project is passed, as the VERSION attribute below does.
			ITAttribute attribute = new ITAttribute { AttributeType = type, Name = type + " " + unique, Active = true, ForumID = projectID, Application = "Weltara-IssueTracker", CreatedDate = DateTime.Now };
			db.SaveAttribute(attribute);
			return attribute;
		}

		[Fact]
		public void EditIssueShowsTheIssueAndItsTabs()
		{
			IssueTrackerDB db = Db();
			ITProject versioned = new ITProject { ShortName = "Shown " + unique };
			// With versions on, the edit page is expected to show this project's VERSION attribute
			// as selected.
			versioned.Setting_UseVersions = true;
			db.SaveProject(versioned);
			WITIssue issue = DatabaseTests.NewIssue(db, versioned.ID, "Shown " + unique);
			// Assigned to user 2, which is expected below as the selected assignee option.
			issue.AssignedToID = 2;
			db.Update(issue);
			ITAttribute[] attributes = { NewAttribute(db, "STATUS"), NewAttribute(db, "PRIORITY"), NewAttribute(db, "VERSION", versioned.ID) };
			foreach (ITAttribute attribute in attributes)
				db.SaveIssueAttribute(new WITIssueAttribute(issue.ID, attribute.ID, 1));
			db.SaveThought(new WITIssueDetail { IssueID = issue.ID, ThoughtType = "COMMENT", ThoughtContent = "Seen" });
			// Both comments count towards Comments (2) although one is private, while the
			// ISSUE-CHANGES thought is counted separately as Changes (1).
			db.SaveThought(new WITIssueDetail { IssueID = issue.ID, ThoughtType = "COMMENT", ThoughtContent = "Kept inside", Private = true });
			db.SaveThought(new WITIssueDetail { IssueID = issue.ID, ThoughtType = "ISSUE-CHANGES", ThoughtContent = "<changes><change name=\"Status\" previous=\"In progress\" new=\"Open\" /></changes>", Private = true });
			// Time entries are saved through a raw NHibernate session and flushed so that the page
			// request can read them.
			ISession session = DatabaseTests.Sessions.OpenSession();
			TTServiceType development = new TTServiceType { Name = "Development", RatePerHour = 60 }, support = new TTServiceType { Name = "Support", RatePerHour = 40 };
			session.Save(development);
			session.Save(support);
			// 90 minutes at 60 per hour plus 30 minutes at 40 per hour gives 1.5 + 0.5 = 2.00
			// hours and 90 + 20 = 110.00 in fees, the totals row checked below.
			session.Save(new TTTimeEntry { IssueID = issue.ID, ServiceType = development, Minutes = 90, EntryDate = DateTime.Now });
			session.Save(new TTTimeEntry { IssueID = issue.ID, ServiceType = support, Minutes = 30, EntryDate = DateTime.Now });
			session.Flush();

			Browser browser = Browser.SignedIn("admin");
			string page = browser.Get("/Section.aspx/1/EditIssue/" + issue.ID);
			Assert.Contains("<option selected=\"selected\" value=\"" + versioned.ID + "\">Shown " + unique + "</option>", page);
			foreach (ITAttribute attribute in attributes)
				Assert.Contains("<option selected=\"selected\" value=\"" + attribute.ID + "\">" + attribute.Name + "</option>", page);
			Assert.Contains("<option selected=\"selected\" value=\"2\">jane</option>", page);
			Assert.Contains("<option selected=\"selected\" value=\"1\">admin</option>", page);
			Assert.Contains("About Shown " + unique + "</textarea>", page);
			Assert.Contains(">Comments (2)</a>", page);
			Assert.Contains(">Changes (1)</a>", page);

			page = browser.PostBack("wf_Times1");
			// Whitespace between tags is collapsed first, so the totals row can be matched as one
			// string whatever the page's indentation.
			Assert.Contains("<td>Entries: 2</td><td>&nbsp;</td><td>2.00</td><td>&nbsp;</td><td>&nbsp;</td><td>110.00</td>", Regex.Replace(page, ">\\s+<", "><"));
			page = browser.PostBack("wf_Changes3");
			Assert.Contains("<strong>Status</strong>[In progress <strong>-&gt;</strong> Open]", page);

			// Under section 2 the same issue's page has no Time Entries text, so the time tab
			// depends on the section.
			Assert.DoesNotContain("Time Entries", browser.Get("/Section.aspx/2/EditIssue/" + issue.ID));
		}

		[Fact]
		public void SavingAnUnassignedIssueRecordsItsChangesOnce()
		{
			IssueTrackerDB db = Db();
			WITIssue issue = DatabaseTests.NewIssue(db, project, "Saved " + unique);
			// -1 leaves the reporter unset, which the page shows as the [Reported by] placeholder
			// with value --.
			issue.CreatedByID = -1;
			db.Update(issue);
			ITAttribute status = NewAttribute(db, "STATUS"), priority = NewAttribute(db, "PRIORITY");
			Browser browser = Browser.SignedIn("admin");
			Assert.Contains("<option value=\"--\">[Reported by]</option>", browser.Get("/Section.aspx/1/EditIssue/" + issue.ID));
			// One save changes title, status, priority, assignee, reporter and completion, after
			// which the browser returns to the section's landing view.
			browser.PostBack("wf_Save", new Dictionary<string, string> {
				{ "wf_Title", "Renamed " + unique }, { "wf_Statuses", status.ID.ToString() }, { "wf_Priorities", priority.ID.ToString() },
				{ "wf_AssignedTo", "2" }, { "wf_ReportedBy", "1" }, { "wf_Complete", "on" } });
			Assert.EndsWith("/Section.aspx/1", browser.Url);

			db = Db();
			WITIssue saved = db.GetSingleIssue(issue.ID);
			Assert.Equal("Renamed " + unique, saved.Title);
			Assert.Equal(status.Name, saved.Setting_Status);
			Assert.Equal(priority.Name, saved.Setting_Priority);
			Assert.Equal(2, saved.AssignedToID);
			Assert.Equal(1, saved.CreatedByID);
			Assert.True(saved.Complete);
			// Completing sets the completer to the signed-in admin and sets a completion date
			// within the last five minutes.
			Assert.Equal(1, saved.CompletedByID);
			Assert.True(saved.CompletedDate > DateTime.Now.AddMinutes(-5));
			Assert.Equal(status.ID, ((WITIssueAttribute)db.GetAttributesForIssue(issue.ID, "STATUS")[0]).AttributeID);
			Assert.Equal(priority.ID, ((WITIssueAttribute)db.GetAttributesForIssue(issue.ID, "PRIORITY")[0]).AttributeID);
			// All field changes of one save are recorded as a single private change entry.
			WITIssueDetail change = (WITIssueDetail)db.GetChangesForIssue(issue.ID).Cast<WITIssueDetail>().Single();
			Assert.True(change.Private);

			browser.Get("/Section.aspx/1/EditIssue/" + issue.ID);
			string page = browser.PostBack("wf_Changes1");
			Assert.Contains("<strong>Title</strong>[Saved " + unique + " <strong>-&gt;</strong> Renamed " + unique + "]", page);
			Assert.Contains("<strong>AssignedTo</strong>[-- <strong>-&gt;</strong> jane]", page);
			// Fields that were unset show -- on the old side of the change.
			Assert.Contains("<strong>CreatedBy</strong>[-- <strong>-&gt;</strong> admin]", page);

			browser.Get("/Section.aspx/1/EditIssue/" + issue.ID);
			// Saving again without edits must not add a second change entry.
			browser.PostBack("wf_Save");
			Assert.Single(Db().GetChangesForIssue(issue.ID));
		}

		[Fact]
		public void CommentsAreListedWithEditLinksForTheirAuthorAndAdmin()
		{
			WITIssue issue = DatabaseTests.NewIssue(Db(), project, "Commented " + unique);
			string url = "/Section.aspx/1/EditIssue/" + issue.ID;
			Browser jane = Browser.SignedIn("jane");
			jane.Get(url);
			// The same user adds two comments, the second one private; the author sees both, each
			// with an edit link.
			jane.PostBack("wf_AddComment", new Dictionary<string, string> { { "wf_Comment", "Seen by all" } });
			string page = jane.PostBack("wf_AddComment", new Dictionary<string, string> { { "wf_Comment", "Kept inside" }, { "wf_Private", "on" } });
			Assert.Contains("Seen by all", page);
			Assert.Contains("Kept inside", page);
			Assert.Equal(2, Regex.Matches(page, "/EditIssueComment/").Count);
			// Only the comment that is not private is returned as public.
			Assert.Single(Db().GetPublicCommentsForIssue(issue.ID));

			// The admin also gets edit links on both comments.
			Assert.Equal(2, Regex.Matches(Browser.SignedIn("admin").Get(url), "/EditIssueComment/").Count);
			string reader = "reader" + unique;
			// A new user who wrote neither comment still sees the private one here but gets no
			// edit links.
			DatabaseTests.NewUser(reader);
			page = Browser.SignedIn(reader).Get(url);
			Assert.Contains("Kept inside", page);
			Assert.DoesNotContain("/EditIssueComment/", page);
		}
	}
}
