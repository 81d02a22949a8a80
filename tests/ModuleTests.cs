/*
 * Unit-tests the module and helper classes without the site. It covers routing of ModulePathInfo
 * into an action, a view control path and IDs, and the section setting that enables the time
 * tracker. It also covers text box sizing, the change log's XML round trip, project setting
 * defaults and time-entry arithmetic. Route builds a module with null constructor arguments and
 * sets only its path info, which is enough for the parsing checks.
 */
using System;
using System.Drawing;
using System.Web.UI.WebControls;
using Cuyahoga.Core.Domain;
using Weltara.Core;
using Weltara.IssueTracker;
using Weltara.IssueTracker.Domain;
using Weltara.IssueTracker.Web;
using Xunit;

namespace Weltara.IssueTracker.Tests
{
	public class ModuleTests
	{
		private static IssueTrackerModule Route(string modulePathInfo)
		{
			IssueTrackerModule module = new IssueTrackerModule(null, null, null);
			module.ModulePathInfo = modulePathInfo;
			return module;
		}

		[Fact]
		public void PathInfoChoosesTheViewAndItsIds()
		{
			IssueTrackerModule module = Route("");
			// An empty path falls back to the view of all open projects.
			Assert.Equal(IssueTrackerModuleAction.ViewAllOpenIssueProjects, module.CurrentAction);
			Assert.Equal("Modules/Weltara-IssueTracker/ViewAllOpenIssueProjects.ascx", module.CurrentViewControlPath);

			module = Route("EditIssue/5");
			Assert.Equal(IssueTrackerModuleAction.EditIssue, module.CurrentAction);
			Assert.Equal(5, module.IssueID);
			Assert.Equal("Modules/Weltara-IssueTracker/EditIssue.ascx", module.CurrentViewControlPath);

			// Leading and trailing slashes and a lower-case view name still parse; the two numbers
			// fill ProjectID and then FileID.
			module = Route("/editfile/3/8/");
			Assert.Equal(IssueTrackerModuleAction.EditFile, module.CurrentAction);
			Assert.Equal(3, module.ProjectID);
			Assert.Equal(8, module.FileID);

			// NewVersion maps to the EditVersion action, with VersionID -1 and the number taken as
			// the project.
			module = Route("NewVersion/7");
			Assert.Equal(IssueTrackerModuleAction.EditVersion, module.CurrentAction);
			Assert.Equal(7, module.ProjectID);
			Assert.Equal(-1, module.VersionID);
		}

		[Fact]
		public void BadPathInfoThrows()
		{
			// An unknown view name and an ID that is not a number fail with different messages.
			Assert.StartsWith("Error when parsing module action", Assert.Throws<Exception>(() => Route("NoSuchView/1")).Message);
			Assert.StartsWith("Error when parsing module parameters", Assert.Throws<Exception>(() => Route("EditIssue/x")).Message);
		}

		[Fact]
		public void SectionSettingsTurnOnTheTimeTracker()
		{
			IssueTrackerModule module = new IssueTrackerModule(null, null, null);
			Section section = new Section();
			// A numeric TIMETRACKER_SECTION turns the tracker on and supplies its section ID; a
			// section without the setting turns it off.
			section.Settings["TIMETRACKER_SECTION"] = "4";
			module.Section = section;
			Assert.True(module.UsingTimeTracker);
			Assert.Equal(4, module.TimeTrackerSectionID);

			module.Section = new Section();
			Assert.False(module.UsingTimeTracker);
		}

		[Fact]
		public void ResizeTextBoxFitsTheText()
		{
			IssueTrackerModule module = new IssueTrackerModule(null, null, null);
			// An empty box gets 20 columns by 2 rows, and 100 characters in 30 columns come out as
			// 30 by 5.
			Assert.Equal(new Size(20, 2), module.ResizeTextBox(new TextBox()));
			Assert.Equal(new Size(30, 5), module.ResizeTextBox(new TextBox { Text = new string('x', 100), Columns = 30 }));
		}

		[Fact]
		public void ChangeLogIsWrittenAndReadBack()
		{
			Changes changes = new Changes();
			changes.CompareAdd("Title", "Old", "New");
			changes.CompareAdd("Subject", null, "");
			// CompareAdd keeps only pairs that differ: null against an empty string, equal
			// booleans and equal dates are dropped, while Add keeps its change as given.
			changes.CompareAdd("Complete", false, false);
			changes.CompareAdd("ProjectID", 1, 2);
			changes.CompareAdd("CompleteDate", DateTime.MaxValue, DateTime.MaxValue);
			changes.Add(new Change("Version", "1.0", "--"));

			Changes read = new Changes();
			Assert.True(read.ReadXML(changes.WriteXML()));
			Assert.Equal(new[] { "Title[Old -> New]", "ProjectID[1 -> 2]", "Version[1.0 -> --]" },
				read.AllChanges.ConvertAll(c => c.AttributeName + "[" + c.PreviousValue + " -> " + c.NewValue + "]"));

			// An empty log still reads back as valid, but plain text and a different root element
			// are rejected.
			Assert.True(read.ReadXML(new Changes().WriteXML()));
			Assert.Empty(read.AllChanges);
			Assert.False(read.ReadXML("a plain comment"));
			Assert.False(read.ReadXML("<other />"));
		}

		[Fact]
		public void ProjectSettingsHaveDefaultsAndUseVersionsSetsShowVersionInNav()
		{
			ITProject project = new ITProject();
			Assert.False(project.Setting_UseVersions);
			Assert.Equal(-1, project.Setting_NewIssuesAssignedTo);
			// Defaults are 21 fresh days, a project counter starting at 1 and -1 as the assignee
			// for new issues.
			Assert.Equal(21, project.Setting_DaysFresh);
			Assert.Equal(1, project.Setting_ProjectCounter);
			Assert.Null(project.Setting_DefaultStatus);

			// Turning versions on also turns on ShowVersionInNav, but turning ShowVersionInNav off
			// leaves versions on.
			project.Setting_UseVersions = true;
			Assert.True(project.Setting_ShowVersionInNav);
			project.Setting_ShowVersionInNav = false;
			Assert.True(project.Setting_UseVersions);
			Assert.False(project.Setting_ShowVersionInNav);
		}

		[Fact]
		public void TimeEntryHoursAndFees()
		{
			TimeEntriesForIssue times = new TimeEntriesForIssue();
			// 90 minutes is 1.50 hours, and at 40 per hour 60.00; a bad minute count gives --
			// hours but a 0.00 fee, while a bad rate gives --.
			Assert.Equal("1.50", times.GetHoursSpent("90"));
			Assert.Equal("--", times.GetHoursSpent("ninety"));
			Assert.Equal("60.00", times.GetEntryFee("90", "40"));
			Assert.Equal("0.00", times.GetEntryFee("ninety", "40"));
			Assert.Equal("--", times.GetEntryFee("90", "forty"));
		}
	}
}
