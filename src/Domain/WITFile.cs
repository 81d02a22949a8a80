/*
 * Plain persistent data object for one file record, read and written by IssueTrackerDB through
 * NHibernate. Every property except CreatedBy simply passes its backing field through and is
 * virtual, so NHibernate can substitute a proxy.
 */
using System;
using Cuyahoga.Core.Domain;

namespace Weltara.IssueTracker.Domain
{
	/// <summary>
	/// Summary description for WITFile.
	/// </summary>
	/// 
	public class WITFile
	{

		#region Private fields
		private int m_ID;
		private int m_ProjectID;
		private int m_IssueID;
		private string m_FilePath;
		private string m_DisplayName;
		private string m_Title;
		private int m_Size;
		private int m_NrOfDownloads;
		private string m_ContentType;
		private int m_CreatedByID;
		/// <summary>
		/// Holds the user object, while CreatedByID holds only an id. Nothing here keeps the two in
		/// step, so setting one leaves the other unchanged.
		/// </summary>
		private Cuyahoga.Core.Domain.User m_CreatedBy;
		private DateTime m_CreatedDate;
		#endregion

		public WITFile()
		{
			// New instances are stamped with the time they were constructed, until a loaded or
			// assigned value replaces it.
			m_CreatedDate = DateTime.Now;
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

		virtual public int IssueID
		{
			get {return m_IssueID;}
			set {m_IssueID = value;}
		}

		virtual public string FilePath
		{
			get {return m_FilePath;}
			set {m_FilePath  = value;}
		}
		
		virtual public string DisplayName
		{
			get {return m_DisplayName;}
			set {m_DisplayName = value;}
		}

		virtual public string Title
		{

			get {return m_Title;}
			set {m_Title  = value;}
		}

		virtual public int Size
		{
			get {return m_Size;}
			set {m_Size  = value;}
		}
		
		virtual public int NrOfDownloads
		{
			get {return m_NrOfDownloads;}
			set {m_NrOfDownloads = value;}
		}

		virtual public string ContentType
		{
			get {return m_ContentType;}
			set {m_ContentType  = value;}
		}

		virtual public int CreatedByID
		{
			get {return m_CreatedByID;}
			set {m_CreatedByID = value;}
		}

		public Cuyahoga.Core.Domain.User CreatedBy
		{
			get {return m_CreatedBy;}
			set {m_CreatedBy = value;}
		}

		virtual public DateTime CreatedDate
		{
			get {return m_CreatedDate;}
			set {m_CreatedDate = value;}
		}
		#endregion

	}
}
