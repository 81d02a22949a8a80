namespace Weltara.IssueTracker
{
    /// <summary>
    /// The views of the module; the first part of the module's path info names one.
    /// </summary>
    public enum IssueTrackerModuleAction
    {
        ViewAllOpenIssueProjects,
        ViewAllIssueProjects,
        NotAuthenticated,
        CreateNewIssue,
        EditIssue,
        ViewIssue,
        EditIssueComment,
        EditVersion,
        NewVersion,
        ViewProjectVersion,
        ViewProjectVersionNotes,
        ViewProjectVersions,
        EditFile,
        ViewProjectFiles,
        EditIssueProject,
        ViewIssueProjectOverview,
        ViewAllIssuesInProject
    }
}
