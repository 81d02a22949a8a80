using System;
using System.Collections.Generic;

namespace Weltara.Core
{
	/// <summary>
	/// A place of discussion that holds topics: the base of a project.
	/// </summary>
	public class Forum
	{
		#region Private fields
		private int m_ID;
		private string m_ShortName;
		private bool m_Closed;
		private int m_IssueID = -1;
		private IDictionary<string, string> m_Settings = new Dictionary<string, string>();
		#endregion

		#region public properties

		virtual public int ID
		{
			get {return m_ID;}
			set {m_ID = value;}
		}

		virtual public string ShortName
		{
			get {return m_ShortName;}
			set {m_ShortName = value;}
		}

		virtual public bool Closed
		{
			get {return m_Closed;}
			set {m_Closed = value;}
		}

		/// <summary>
		/// The forum's own base issue; -1 when it has none.
		/// </summary>
		virtual public int IssueID
		{
			get {return m_IssueID;}
			set {m_IssueID = value;}
		}
		#endregion

		protected Settings _forumSettings
		{
			get {return new Settings(m_Settings);}
		}
	}
}
