/*
 * Records one block of work on an issue. It holds the issue by ID only, the kind of work as a
 * linked TTServiceType carrying the hourly rate, the length in whole minutes, and when it was
 * entered.
 */
using System;

namespace Weltara.TimeTracker.Domain
{
	/// <summary>
	/// Minutes of one service type spent on an issue.
	/// </summary>
	public class TTTimeEntry
	{
		#region Private fields
		private int m_ID;
		/// <summary>
		/// This is a plain ID, not an issue object. TimeTrackerDB filters on this property by name.
		/// </summary>
		private int m_IssueID;
		private TTServiceType m_ServiceType;
		private int m_Minutes;
		private DateTime m_EntryDate;
		private string m_Description;
		#endregion

		#region public properties

		virtual public int ID
		{
			get {return m_ID;}
			set {m_ID = value;}
		}

		virtual public int IssueID
		{
			get {return m_IssueID;}
			set {m_IssueID = value;}
		}

		virtual public TTServiceType ServiceType
		{
			get {return m_ServiceType;}
			set {m_ServiceType = value;}
		}

		virtual public int Minutes
		{
			get {return m_Minutes;}
			set {m_Minutes = value;}
		}

		virtual public DateTime EntryDate
		{
			get {return m_EntryDate;}
			set {m_EntryDate = value;}
		}

		virtual public string Description
		{
			get {return m_Description;}
			set {m_Description = value;}
		}
		#endregion
	}
}
