using System;
using Xunit;

namespace Weltara.IssueTracker.Tests
{
	/// <summary>
	/// The stand-in host site with the example data that stubs/start.sh loads.
	/// </summary>
	public class SiteTests
	{
		[Fact]
		public void LandingViewListsTheOpenProjectsAndTheirIssues()
		{
			string page = new Browser().Get("/Section.aspx/1");
			Assert.Contains("<h3>Website</h3>", page);
			Assert.Contains("<a href='/Section.aspx/1/EditIssue/1'>Contact form sends no mail</a>", page);
			Assert.Contains("<a href='/Section.aspx/1/ViewProjectFiles/1'>", page);
		}

		[Fact]
		public void EditIssueNeedsASignedInUser()
		{
			Browser browser = new Browser();
			browser.Get("/Section.aspx/1/EditIssue/1");
			Assert.EndsWith("/Section.aspx/1/NotAuthenticated/", browser.Url);
			Assert.Contains("Please <a href='/Login.aspx'>sign in</a>", browser.Page);

			browser = Browser.SignedIn("jane");
			Assert.Contains("value=\"Contact form sends no mail\"", browser.Get("/Section.aspx/1/EditIssue/1"));
		}
	}
}
