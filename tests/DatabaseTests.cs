/*
 * Runs xUnit tests of IssueTrackerDB and TimeTrackerDB against a live database, through one
 * session manager built from hibernate.cfg.xml next to the test binary. The assembly attribute
 * turns off parallel runs so tests do not interleave on the database. Helpers create users,
 * projects, issues and attributes. Attribute names and search texts carry a per-instance random
 * suffix, and Names keeps only suffixed rows. Read-back checks often use a new IssueTrackerDB
 * rather than the one that wrote.
 */
using System;
using System.Collections;
using System.IO;
using System.Linq;
using Castle.Facilities.NHibernateIntegration;
using Cuyahoga.Core.Domain;
using NHibernate;
using Weltara.IssueTracker;
using Weltara.IssueTracker.Domain;
using Weltara.TimeTracker.Domain;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

namespace Weltara.IssueTracker.Tests
{
	/// <summary>
	/// The data layer against the database that stubs/start.sh starts. Each test makes its own
	/// project, so the example data and earlier runs do not matter.
	/// </summary>
	public class DatabaseTests
	{
		/// <summary>
		/// Every test and helper shares this manager. Outside a web request it opens a new session
		/// on each OpenSession call, so NewUser and the time-entry test each get a session of their
		/// own.
		/// </summary>
		public static readonly ISessionManager Sessions =
			new SessionManager(Path.Combine(AppDomain.CurrentDomain.BaseDirectory, "hibernate.cfg.xml"), typeof(IssueTrackerModule));

		/// <summary>
		/// xUnit builds a new class instance for each test, so each test gets its own db and its
		/// own suffix.
		/// </summary>
		private IssueTrackerDB db = new IssueTrackerDB(Sessions);
		/// <summary>
		/// This is the first 8 hex digits of a new GUID, appended so this test's rows can be told
		/// apart from any others.
		/// </summary>
		private string unique = Guid.NewGuid().ToString("N").Substring(0, 8);

		/// <summary>
		/// The save is flushed so the user row exists before a test points an issue at user.Id.
		/// </summary>
		public static User NewUser(string userName)
		{
			ISession session = Sessions.OpenSession();
			User user = new User { UserName = userName };
			session.Save(user);
			session.Flush();
			return user;
		}

		/// <summary>
		/// This relies on SaveProject setting ID on the object it was given.
		/// </summary>
		public static int NewProject(IssueTrackerDB db, string shortName = "Test project")
		{
			ITProject project = new ITProject { ShortName = shortName };
			db.SaveProject(project);
			return project.ID;
		}

		/// <summary>
		/// The steps run in the order the parts need. CreateIssue first gives the issue an ID, the
		/// DESCRIPTION detail is then saved with that ID, and SaveIssue finally stores the link
		/// back as InitialThought. The title doubles as the summary, and CreatedByID is always 1.
		/// </summary>
		public static WITIssue NewIssue(IssueTrackerDB db, int projectID, string title, string status = "Open", string priority = "Normal")
		{
			WITIssue issue = new WITIssue { ProjectID = projectID, Title = title, Summary = title, CreatedByID = 1 };
			issue.Setting_Status = status;
			issue.Setting_Priority = priority;
			db.CreateIssue(issue);
			WITIssueDetail detail = new WITIssueDetail { IssueID = issue.ID, ThoughtType = "DESCRIPTION", ThoughtContent = "About " + title };
			db.CreateIssueDetail(detail);
			issue.InitialThought = detail;
			db.SaveIssue(issue);
			return issue;
		}

		/// <summary>
		/// The list's order is kept, so comparing arrays also checks the query's ordering.
		/// </summary>
		private static int[] IDs(IList issues)
		{
			return issues.Cast<WITIssue>().Select(i => i.ID).ToArray();
		}

		/// <summary>
		/// By default the attribute is active, belongs to the issue tracker's application and is
		/// tied to no project (ForumID -1).
		/// </summary>
		private ITAttribute NewAttribute(string type, string name, int ordering, bool active = true, int projectID = -1, string application = "Weltara-IssueTracker")
		{
			ITAttribute attribute = new ITAttribute { AttributeType = type, Name = name + unique, Ordering = ordering, Active = active, ForumID = projectID, Application = application, CreatedDate = DateTime.Now };
			db.SaveAttribute(attribute);
			return attribute;
		}

		/// <summary>
		/// Drops attributes of other runs and strips the suffix, keeping query order. For example,
		/// "high" plus the suffix becomes "high".
		/// </summary>
		private string[] Names(IList attributes)
		{
			return attributes.Cast<ITAttribute>().Where(a => a.Name.EndsWith(unique)).Select(a => a.Name.Replace(unique, "")).ToArray();
		}

		[Fact]
		public void IssueIsCreatedAndReadBackWithItsDescriptionAndSettings()
		{
			WITIssue issue = NewIssue(db, NewProject(db), "Printer jams", "Open", "High");
			// This is set after CreateIssue, so the read-back shows that Update stores settings
			// too.
			issue.Setting_ReleaseNoteID = 4;
			db.Update(issue);

			WITIssue read = new IssueTrackerDB(Sessions).GetSingleIssue(issue.ID);
			Assert.Equal("Printer jams", read.Title);
			Assert.Equal("About Printer jams", read.InitialThought.ThoughtContent);
			Assert.Equal("Open", read.Setting_Status);
			Assert.Equal("High", read.Setting_Priority);
			Assert.Equal(4, read.Setting_ReleaseNoteID);
			// When nobody is assigned, the issue reads back as -1 and a null user.
			Assert.Equal(-1, read.AssignedToID);
			Assert.Null(read.AssignedTo);
			// An issue that never completed keeps a CompletedDate at or near DateTime.MaxValue;
			// the check allows 20 days below it.
			Assert.True(read.CompletedDate >= DateTime.MaxValue.AddDays(-20));

			// There is no Update call here, only Flush, so the session's change tracking must pick
			// up the title change on the already saved object.
			issue.Title = "Printer fixed";
			db.Flush();
			Assert.Equal("Printer fixed", new IssueTrackerDB(Sessions).GetSingleIssue(issue.ID).Title);
		}

		[Fact]
		public void OpenIssuesLeaveOutClosedOnesAndComeByPriority()
		{
			int project = NewProject(db);
			// Priorities are plain text. The expected order puts "B high" before "A low", and the
			// closed "C top" must not appear at all.
			WITIssue low = NewIssue(db, project, "Low", "Open", "A low");
			WITIssue closed = NewIssue(db, project, "Closed", "Closed", "C top");
			WITIssue high = NewIssue(db, project, "High", "Open", "B high");

			// The result is narrowed to this test's three issues, because GetAllOpenIssues spans
			// every project.
			int[] open = IDs(db.GetAllOpenIssues()).Where(id => id == low.ID || id == high.ID || id == closed.ID).ToArray();
			Assert.Equal(new[] { high.ID, low.ID }, open);
		}

		[Fact]
		public void IssuesInProjectByCompletion()
		{
			int project = NewProject(db);
			WITIssue open = NewIssue(db, project, "Open");
			WITIssue recent = NewIssue(db, project, "Recent");
			recent.Complete = true;
			recent.CompletedDate = DateTime.Now.AddDays(-2);
			db.Update(recent);
			WITIssue old = NewIssue(db, project, "Old");
			old.Complete = true;
			old.CompletedDate = DateTime.Now.AddDays(-40);
			old.Closed = true;
			db.Update(old);

			// With 21 days, "recent" (completed 2 days ago) is kept and "old" (completed 40 days
			// ago and closed) is dropped. The open issue always stays.
			Assert.Equal(new[] { open.ID, recent.ID }, IDs(db.GetIssuesInProjectClosedWithin(project, 21)));
			Assert.Equal(new[] { open.ID, recent.ID, old.ID }, IDs(db.GetAllIssuesInProject(project)));
			// Only the closed issue is left out; "recent" is completed but not closed, so it still
			// counts as open.
			Assert.Equal(new[] { open.ID, recent.ID }, IDs(db.GetOpenIssuesInProject(project)));
		}

		[Fact]
		public void IssuesAssignedToAUser()
		{
			User user = NewUser("assignee" + unique);
			WITIssue issue = NewIssue(db, NewProject(db), "Assigned");
			issue.AssignedToID = user.Id;
			db.Update(issue);

			Assert.Equal(new[] { issue.ID }, IDs(db.GetIssuesAssignedTo(user.Id)));
			// AssignedTo is read through the same ID, so the user row must exist; NewUser flushed
			// it.
			Assert.Equal(user.UserName, new IssueTrackerDB(Sessions).GetSingleIssue(issue.ID).AssignedTo.UserName);
		}

		[Fact]
		public void SearchIssuesFiltersAndOrders()
		{
			int project = NewProject(db);
			WITIssue a = NewIssue(db, project, "a paper " + unique, "Open", "P" + unique);
			WITIssue b = NewIssue(db, project, "b toner " + unique, "Waiting" + unique, "P" + unique);
			NewIssue(db, project, "c paper " + unique, "Open", "Other");

			// Empty arguments leave that filter off. By priority alone a and b match and c
			// ("Other") does not, and ordering by Title is expected to give b before a.
			Assert.Equal(new[] { b.ID, a.ID }, IDs(db.SearchIssues(project, "P" + unique, "", "", "Title")));
			Assert.Equal(new[] { b.ID }, IDs(db.SearchIssues(project, "", "Waiting" + unique, "", "")));
			// Text search on "toner " plus the suffix finds b alone.
			Assert.Equal(new[] { b.ID }, IDs(db.SearchIssues(project, "", "", "toner " + unique, "")));
		}

		[Fact]
		public void CommentsAndChangesOfAnIssue()
		{
			WITIssue issue = NewIssue(db, NewProject(db), "Talked about");
			WITIssueDetail open = new WITIssueDetail { IssueID = issue.ID, ThoughtType = "COMMENT", ThoughtContent = "open" };
			WITIssueDetail hidden = new WITIssueDetail { IssueID = issue.ID, ThoughtType = "COMMENT", ThoughtContent = "hidden", Private = true };
			// "<changes />" is what Changes.WriteXML writes for a log with no entries.
			WITIssueDetail change = new WITIssueDetail { IssueID = issue.ID, ThoughtType = "ISSUE-CHANGES", ThoughtContent = "<changes />", Private = true };
			db.SaveThought(open);
			db.SaveThought(hidden);
			db.SaveThought(change);

			// The contents are sorted before comparing, so these checks ignore the order in which
			// the queries return rows.
			Func<IList, string[]> contents = list => list.Cast<WITIssueDetail>().Select(d => d.ThoughtContent).OrderBy(c => c).ToArray();
			// Comments are chosen by ThoughtType, so the change log of the same issue is left out.
			// The public query also drops the private comment.
			Assert.Equal(new[] { "hidden", "open" }, contents(db.GetCommentsForIssue(issue.ID)));
			Assert.Equal(new[] { "open" }, contents(db.GetPublicCommentsForIssue(issue.ID)));
			Assert.Equal(new[] { "<changes />" }, contents(db.GetChangesForIssue(issue.ID)));
		}

		[Fact]
		public void AttributesAreNarrowedAndOrdered()
		{
			int project = NewProject(db);
			NewAttribute("PRIORITY", "low", 1);
			NewAttribute("PRIORITY", "high", 3);
			NewAttribute("PRIORITY", "retired", 2, false);
			NewAttribute("PRIORITY", "elsewhere", 2, true, -1, "Other");
			NewAttribute("STATUS", "open", 1);
			NewAttribute("STATUS", "shelved", 2, false);
			NewAttribute("VERSION", "2.0", 2, true, project);
			NewAttribute("VERSION", "1.0", 1, true, project);
			NewAttribute("VERSION", "0.9", 0, false, project);
			NewAttribute("VERSION", "other", 1, true, project + 1);

			// GetAllPriorities keeps only active priorities of this application, highest Ordering
			// first: high (3), then low (1). "retired" is inactive and "elsewhere" belongs to
			// "Other".
			Assert.Equal(new[] { "high", "low" }, Names(db.GetAllPriorities()));
			Assert.Equal(new[] { "open" }, Names(db.GetActiveStatuses()));
			// GetAllStatuses also includes the inactive status, still sorted by Ordering
			// descending.
			Assert.Equal(new[] { "shelved", "open" }, Names(db.GetAllStatuses()));
			// Only this project's versions count, and "other" belongs to project + 1. The three
			// queries return active versions descending, active versions ascending, and then all
			// versions ascending, including the inactive 0.9.
			Assert.Equal(new[] { "2.0", "1.0" }, Names(db.GetVersionsInProject(project)));
			Assert.Equal(new[] { "1.0", "2.0" }, Names(db.GetActiveVersionsInProject(project)));
			Assert.Equal(new[] { "0.9", "1.0", "2.0" }, Names(db.GetAllVersionsInProject(project)));
		}

		[Fact]
		public void SingularIssueAttributesAreReplacedAddedAndRemoved()
		{
			WITIssue issue = NewIssue(db, NewProject(db), "Attributed");
			ITAttribute high = NewAttribute("PRIORITY", "high", 2);
			ITAttribute low = NewAttribute("PRIORITY", "low", 1);
			ITAttribute open = NewAttribute("STATUS", "open", 1);
			db.SaveIssueAttribute(new WITIssueAttribute(issue.ID, open.ID, 1));

			// The issue holds only a STATUS here. After these two calls, low is its only priority,
			// high is linked to no issue, and the STATUS link is untouched.
			Assert.False(db.ReplaceSingularIssueAttribute(issue.ID, high.ID, "PRIORITY", 1));
			Assert.True(new IssueTrackerDB(Sessions).ReplaceSingularIssueAttribute(issue.ID, low.ID, "PRIORITY", 1));
			IssueTrackerDB reader = new IssueTrackerDB(Sessions);
			Assert.Equal(new[] { low.ID }, reader.GetAttributesForIssue(issue.ID, "PRIORITY").Cast<WITIssueAttribute>().Select(a => a.Attribute.ID));
			Assert.Single(reader.GetPriorityForIssue(issue.ID));
			Assert.Equal(new[] { open.ID }, reader.GetStatusForIssue(issue.ID).Cast<WITIssueAttribute>().Select(a => a.AttributeID));
			Assert.Equal(new[] { issue.ID }, reader.GetIssuesWithAttribute(low.ID).Cast<WITIssueAttribute>().Select(a => a.Issue.ID));
			Assert.Empty(reader.GetIssuesWithAttribute(high.ID));

			// Removing the issue's one PRIORITY link returns true and leaves none.
			Assert.True(db.RemoveSingularIssueAttribute(issue.ID, "PRIORITY", 1));
			Assert.Empty(new IssueTrackerDB(Sessions).GetAttributesForIssue(issue.ID, "PRIORITY"));

			db.SaveIssueAttribute(new WITIssueAttribute(issue.ID, high.ID, 1));
			db.SaveIssueAttribute(new WITIssueAttribute(issue.ID, low.ID, 1));
			// Once the issue holds two PRIORITY links, both singular calls throw.
			Assert.Throws<Exception>(() => db.ReplaceSingularIssueAttribute(issue.ID, high.ID, "PRIORITY", 1));
			Assert.Throws<Exception>(() => db.RemoveSingularIssueAttribute(issue.ID, "PRIORITY", 1));
		}

		[Fact]
		public void FilesOfAProject()
		{
			int project = NewProject(db);
			WITFile file = new WITFile { ProjectID = project, FilePath = "weltara_test_" + unique, Title = "Spec" };
			db.SaveFile(file);
			// This file belongs to another project and must not show up.
			db.SaveFile(new WITFile { ProjectID = project + 1, FilePath = "elsewhere" });

			Assert.Equal(new[] { file.ID }, db.GetAllFilesInProject(project).Cast<WITFile>().Select(f => f.ID));
			Assert.Equal("Spec", new IssueTrackerDB(Sessions).GetSingleFile(file.ID).Title);
		}

		[Fact]
		public void DeletedIssueIsGone()
		{
			int project = NewProject(db);
			WITIssue issue = NewIssue(db, project, "Doomed");
			db.DeleteIssue(issue.ID);
			// The project held only this issue, so the list must be empty.
			Assert.Empty(new IssueTrackerDB(Sessions).GetAllIssuesInProject(project));
		}

		[Fact]
		public void TimeEntriesOfAnIssue()
		{
			WITIssue issue = NewIssue(db, NewProject(db), "Timed");
			// TimeTrackerDB only reads, so the rows are written through a session. The service
			// type is saved before the entries that refer to it.
			ISession session = Sessions.OpenSession();
			TTServiceType service = new TTServiceType { Name = "Support", RatePerHour = 40.5m };
			session.Save(service);
			session.Save(new TTTimeEntry { IssueID = issue.ID, ServiceType = service, Minutes = 90, EntryDate = DateTime.Now });
			// This entry belongs to the next issue ID and must not be returned.
			session.Save(new TTTimeEntry { IssueID = issue.ID + 1, ServiceType = service, Minutes = 30, EntryDate = DateTime.Now });
			session.Flush();

			// Single() fails unless exactly one entry matches. The rate is reached through the
			// linked service type.
			TTTimeEntry entry = (TTTimeEntry)new TimeTrackerDB(Sessions).GetAllTimeEntriesForIssue(issue.ID).Cast<TTTimeEntry>().Single();
			Assert.Equal(90, entry.Minutes);
			Assert.Equal(40.5m, entry.ServiceType.RatePerHour);
		}

		[Fact]
		public void ProjectSettingsAreSavedAndReadBack()
		{
			ITProject project = new ITProject { ShortName = "Settled" };
			project.Setting_UseVersions = true;
			project.Setting_NewIssuesAssignedTo = 3;
			db.SaveProject(project);
			// This is set after the first save, so it reaches the database only through Update.
			project.Setting_DaysFresh = 7;
			db.Update(project);

			ITProject read = new IssueTrackerDB(Sessions).GetSingleProject(project.ID);
			// Only UseVersions was set, yet ShowVersionInNav is expected to be true. NextVersion
			// was never set and reads as -1.
			Assert.True(read.Setting_ShowVersionInNav);
			Assert.Equal(3, read.Setting_NewIssuesAssignedTo);
			Assert.Equal(7, read.Setting_DaysFresh);
			Assert.Equal(-1, read.Setting_NextVersion);
			// The project is not closed and has no issues, yet it is expected among the open issue
			// projects.
			Assert.Contains(project.ID, new IssueTrackerDB(Sessions).GetAllOpenIssueProjects().Cast<ITProject>().Select(p => p.ID));
		}
	}
}
