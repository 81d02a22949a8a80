using System;
using System.Collections.Generic;
using Cuyahoga.Core.Domain;

namespace Weltara.Core
{
	/// <summary>
	/// A topic of discussion in a forum: the base of an issue. -1 in an ID field means nobody.
	/// </summary>
	public class Topic
	{
		#region Private fields
		private int m_ID;
		private int m_ProjectID = -1;
		private string m_Title;
		private string m_Subject;
		private string m_Summary;
		private IThought m_InitialThought;
		private DateTime m_CreatedDate;
		private DateTime m_ModifiedDate;
		private bool m_Complete;
		/// <summary>
		/// DateTime.MaxValue while the topic is not complete.
		/// </summary>
		private DateTime m_CompletedDate = DateTime.MaxValue;
		private int m_CompletedByID = -1;
		private bool m_Closed;
		private int m_AssignedToID = -1;
		private User m_AssignedTo;
		private int m_CreatedByID = -1;
		private User m_CreatedBy;
		private IDictionary<string, string> m_Settings = new Dictionary<string, string>();
		#endregion

		public Topic()
		{
			m_CreatedDate = m_ModifiedDate = DateTime.Now;
		}

		#region public properties

		virtual public int ID
		{
			get {return m_ID;}
			set {m_ID = value;}
		}

		virtual public int ProjectID
		{
			get {return m_ProjectID;}
			set {m_ProjectID = value;}
		}

		virtual public string Title
		{
			get {return m_Title;}
			set {m_Title = value;}
		}

		virtual public string Subject
		{
			get {return m_Subject;}
			set {m_Subject = value;}
		}

		virtual public string Summary
		{
			get {return m_Summary;}
			set {m_Summary = value;}
		}

		/// <summary>
		/// The first thought of the topic: its description.
		/// </summary>
		virtual public IThought InitialThought
		{
			get {return m_InitialThought;}
			set {m_InitialThought = value;}
		}

		virtual public DateTime CreatedDate
		{
			get {return m_CreatedDate;}
			set {m_CreatedDate = value;}
		}

		virtual public DateTime ModifiedDate
		{
			get {return m_ModifiedDate;}
			set {m_ModifiedDate = value;}
		}

		virtual public bool Complete
		{
			get {return m_Complete;}
			set {m_Complete = value;}
		}

		virtual public DateTime CompletedDate
		{
			get {return m_CompletedDate;}
			set {m_CompletedDate = value;}
		}

		virtual public int CompletedByID
		{
			get {return m_CompletedByID;}
			set {m_CompletedByID = value;}
		}

		virtual public bool Closed
		{
			get {return m_Closed;}
			set {m_Closed = value;}
		}

		virtual public int AssignedToID
		{
			get {return m_AssignedToID;}
			set {m_AssignedToID = value;}
		}

		/// <summary>
		/// Read from the same column as AssignedToID; null for nobody.
		/// </summary>
		virtual public User AssignedTo
		{
			get {return m_AssignedTo;}
			set {m_AssignedTo = value;}
		}

		virtual public int CreatedByID
		{
			get {return m_CreatedByID;}
			set {m_CreatedByID = value;}
		}

		/// <summary>
		/// Read from the same column as CreatedByID.
		/// </summary>
		virtual public User CreatedBy
		{
			get {return m_CreatedBy;}
			set {m_CreatedBy = value;}
		}
		#endregion

		protected Settings issueSettings
		{
			get {return new Settings(m_Settings);}
		}
	}
}
