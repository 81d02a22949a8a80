/*
 * Exposes a project's settings as typed properties over the string settings dictionary inherited
 * from Forum, using fixed lowercase keys. Each getter falls back to a default when the key reads
 * as null and otherwise parses the stored text. Each setter writes the value's string form back.
 */
using System;
using Weltara.Core;

namespace Weltara.IssueTracker.Domain
{
	/// <summary>
	/// Summary description for ITProject.
	/// </summary>
	/// 
	public class ITProject : Forum
	{

		public string Setting_DefaultStatus
		{
			get { return _forumSettings["defaultstatus"]; }
			set { _forumSettings["defaultstatus"] = value; }
		}
		public bool Setting_UseVersions
		{
			get 
			{
				// Any stored text that starts with "TRUE", in any case, counts as true.
				// bool.ToString writes "True", so values written by the setter read back
				// correctly.
				if(_forumSettings["useversions"]!=null)
					return _forumSettings["useversions"].ToUpper().StartsWith("TRUE");
				return false;
			}
			set 
			{
				// Also overwrites showversionsinnav with the same value, so switching versions on
				// or off resets Setting_ShowVersionInNav to match.
				_forumSettings["useversions"] = _forumSettings["showversionsinnav"] = value.ToString();
			}
		}
		public bool Setting_ShowVersionInNav
		{
			get 
			{
				if(_forumSettings["showversionsinnav"]!=null)
					return _forumSettings["showversionsinnav"].ToUpper().StartsWith("TRUE");
				return false;
			}
			set { _forumSettings["showversionsinnav"] = value.ToString(); }
		}
		public int Setting_ProjectCounter
		{
			get 
			{
				// int.Parse throws FormatException on stored text that is not a whole number. An
				// absent counter reads as 1, while the other int settings below default to -1, or
				// 21 for fresh days.
				if(_forumSettings["wit_counter"] != null) return int.Parse(_forumSettings["wit_counter"]);
				return 1;
			}
			set { _forumSettings["wit_counter"] = value.ToString(); }
		}
		public int Setting_NewIssuesAssignedTo
		{
			get 
			{
				if(_forumSettings["wit_assignedto"] != null) return int.Parse(_forumSettings["wit_assignedto"]);
				return -1;
			}
			set { _forumSettings["wit_assignedto"] = value.ToString(); }
		}
		public int Setting_DaysFresh
		{
			get 
			{
				if(_forumSettings["wit_freshdays"] != null) return int.Parse(_forumSettings["wit_freshdays"]);
				return 21;
			}
			set { _forumSettings["wit_freshdays"] = value.ToString(); }
		}
		public int Setting_NextVersion
		{
			get 
			{
				if(_forumSettings["wit_nextversion"] != null) return int.Parse(_forumSettings["wit_nextversion"]);
				return -1;
			}
			set { _forumSettings["wit_nextversion"] = value.ToString(); }
		}
		public int Setting_DefaultVersion
		{
			get 
			{
				if(_forumSettings["wit_defaultversion"] != null) return int.Parse(_forumSettings["wit_defaultversion"]);
				return -1;
			}
			set { _forumSettings["wit_defaultversion"] = value.ToString(); }
		}
	}
}
