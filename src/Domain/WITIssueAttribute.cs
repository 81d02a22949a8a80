/*
 * Persistent link row tying one issue to one attribute. It holds both the raw ids and the Issue
 * and Attribute references, and IssueTrackerDB queries filter through Attribute.AttributeType and
 * order through Issue.
 */
using System;

namespace Weltara.IssueTracker.Domain
{
	/// <summary>
	/// Summary description for WITIssueAttribute.
	/// </summary>
	/// 
	public class WITIssueAttribute
	{

		#region Private fields
		private int m_ID;
		private int m_IssueID;
		private int m_AttributeID;
		private int m_CreatedByID;
		private DateTime m_CreatedDate;
		/// <summary>
		/// Kept apart from m_IssueID, so setting IssueID does not change Issue, and setting Issue
		/// does not change IssueID.
		/// </summary>
		private WITIssue m_Issue;
		private ITAttribute m_Attribute;
		#endregion

		public WITIssueAttribute()
		{
			m_CreatedDate = DateTime.Now;
		}

		/// <summary>
		/// Sets only the ids, the creator and the timestamp. Issue and Attribute stay null on this
		/// instance, and ID stays 0 until the link is saved.
		/// </summary>
		public WITIssueAttribute(int issueID, int attrID, int userID)
		{
			m_IssueID = issueID;
			m_AttributeID = attrID;
			m_CreatedByID = userID;
			m_CreatedDate = DateTime.Now;
		}

		#region public properties

		virtual public int ID
		{
			get { return m_ID; }
			set { m_ID = value; }
		}

		virtual public int IssueID
		{
			get { return m_IssueID; }
			set { m_IssueID = value; }
		}

		public WITIssue Issue
		{
			get { return m_Issue; }
			set { m_Issue = value; }
		}

		virtual public int AttributeID
		{
			get { return m_AttributeID; }
			set { m_AttributeID = value; }
		}

		public ITAttribute Attribute
		{
			get { return m_Attribute; }
			set { m_Attribute = value; }
		}

		virtual public int CreatedByID
		{
			get { return m_CreatedByID; }
			set { m_CreatedByID = value; }
		}
		virtual public DateTime CreatedDate
		{
			get { return m_CreatedDate; }
			set { m_CreatedDate = value; }
		}
		#endregion

		
	}
}
