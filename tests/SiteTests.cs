/*
 * Checks two pages of the running site. The landing view shows an anonymous visitor a fresh
 * project with links to its issues and files. The issue edit page turns anonymous visitors away
 * but shows the issue to a signed-in user.
 */
using System;
using Weltara.IssueTracker.Domain;
using Xunit;

namespace Weltara.IssueTracker.Tests
{
	/// <summary>
	/// The stand-in host site that stubs/start.sh serves, with a project and an issue of each test's own.
	/// </summary>
	public class SiteTests
	{
		private string unique = Guid.NewGuid().ToString("N").Substring(0, 8);

		[Fact]
		public void LandingViewListsTheOpenProjectsAndTheirIssues()
		{
			IssueTrackerDB db = new IssueTrackerDB(DatabaseTests.Sessions);
			int project = DatabaseTests.NewProject(db, "Landing " + unique);
			WITIssue issue = DatabaseTests.NewIssue(db, project, "Listed " + unique);
			// A Browser that has not signed in is enough to see the landing view.
			string page = new Browser().Get("/Section.aspx/1");
			Assert.Contains("<h3>Landing " + unique + "</h3>", page);
			Assert.Contains("<a href='/Section.aspx/1/EditIssue/" + issue.ID + "'>Listed " + unique + "</a>", page);
			Assert.Contains("<a href='/Section.aspx/1/ViewProjectFiles/" + project + "'>", page);
		}

		[Fact]
		public void EditIssueNeedsASignedInUser()
		{
			IssueTrackerDB db = new IssueTrackerDB(DatabaseTests.Sessions);
			WITIssue issue = DatabaseTests.NewIssue(db, DatabaseTests.NewProject(db), "Guarded " + unique);
			Browser browser = new Browser();
			browser.Get("/Section.aspx/1/EditIssue/" + issue.ID);
			// Without sign-in the edit link leads to the NotAuthenticated view, which offers a
			// sign-in link.
			Assert.EndsWith("/Section.aspx/1/NotAuthenticated/", browser.Url);
			Assert.Contains("Please <a href='/Login.aspx'>sign in</a>", browser.Page);

			browser = Browser.SignedIn("jane");
			Assert.Contains("value=\"Guarded " + unique + "\"", browser.Get("/Section.aspx/1/EditIssue/" + issue.ID));
		}
	}
}
