/*
 * Adds typed access to an issue's status, priority and release note id, which are kept as strings
 * in the issueSettings dictionary inherited from Topic.
 */
using Cuyahoga.Core.Domain;
using Weltara.Core;

namespace Weltara.IssueTracker.Domain
{
	/// <summary>
	/// Summary description for WITIssue.
	/// </summary>
	public class WITIssue : Weltara.Core.Topic
	{
		#region Settings

		public string Setting_Status
		{
			get { return issueSettings["status"]; }
			set { issueSettings["status"] = value; }
		}

		public string Setting_Priority
		{
			get { return issueSettings["priority"]; }
			set { issueSettings["priority"] = value; }
		}

		public int Setting_ReleaseNoteID
		{
			get 
			{
				// A missing "wit_rnid" entry reads as -1.
				if(issueSettings["wit_rnid"] != null) return int.Parse(issueSettings["wit_rnid"]);
				return -1;
			}
			set { issueSettings["wit_rnid"] = value.ToString(); }
		}


		#endregion

	}

}
