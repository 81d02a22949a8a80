/*
 * One entry in an issue's history, such as a comment or a change record, told apart by ThoughtType
 * and exposed through the IThought interface. IssueTrackerDB selects these entries by IssueID,
 * ThoughtType and Private, newest first.
 */
using System;
using Cuyahoga.Core.Domain;
using Weltara.Core;

namespace Weltara.IssueTracker.Domain
{
	/// <summary>
	/// Summary description for WITIssueDetail.
	/// </summary>
	public class WITIssueDetail : IThought
	{

		#region Private fields
		private int m_ID;
		private int m_IssueID;
		private string m_ThoughtType;
		private int m_CreatedByID;
		private Cuyahoga.Core.Domain.User m_CreatedBy;
		private DateTime m_CreatedDate;
		private bool m_Private;
		private bool m_HasAttachments;
		private string m_CreatedByIPAddress;
		private string m_ThoughtContent;
		#endregion

		/// <summary>
		/// The creation time defaults to the moment of construction, until a stored or assigned
		/// value replaces it.
		/// </summary>
		public WITIssueDetail()
		{
			m_CreatedDate = DateTime.Now;
		}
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

		/// <summary>
		/// TopicID is a second name for IssueID over the same field, so setting either one changes
		/// both.
		/// </summary>
		virtual public int TopicID
		{
			get {return m_IssueID;}
			set {m_IssueID = value;}
		}

		virtual public string ThoughtType
		{
			get {return m_ThoughtType;}
			set {m_ThoughtType  = value;}
		}

		virtual public int CreatedByID
		{
			get {return m_CreatedByID;}
			set {m_CreatedByID = value;}
		}

		virtual public DateTime CreatedDate
		{
			get {return m_CreatedDate;}
			set {m_CreatedDate = value;}
		}

		public Cuyahoga.Core.Domain.User CreatedBy
		{
			get {return m_CreatedBy;}
			set {m_CreatedBy = value;}
		}
		
		/// <summary>
		/// When true, GetPublicCommentsForIssue leaves this entry out; the other detail queries
		/// still return it.
		/// </summary>
		virtual public bool Private
		{
			get {return m_Private;}
			set {m_Private  = value;}
		}
		virtual public bool HasAttachments
		{
			get {return m_HasAttachments;}
			set {m_HasAttachments  = value;}
		}
		
		virtual public string CreatedByIPAddress
		{
			get {return m_CreatedByIPAddress;}
			set {m_CreatedByIPAddress  = value;}
		}

		virtual public string ThoughtContent
		{
			get {return m_ThoughtContent;}
			set {m_ThoughtContent  = value;}
		}
		#endregion

	}
}
