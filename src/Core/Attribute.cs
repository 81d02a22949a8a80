/*
 * Holds one attribute row as plain fields behind virtual get/set properties, with no checks or
 * logic of its own. AttributeType picks the kind, Application and ForumID set its scope, and
 * Ordering sets its place in a list.
 */
using System;

namespace Weltara.Core
{
	/// <summary>
	/// A named value of an application, such as a status, a priority or a project's version.
	/// </summary>
	public class Attribute
	{
		#region Private fields
		private int m_ID;
		private string m_Name;
		private string m_Value;
		private bool m_Active;
		/// <summary>
		/// This is the sort key for lists of attributes. In the tests some lists come back
		/// ascending by it and others descending.
		/// </summary>
		private int m_Ordering;
		private string m_Application;
		private string m_AttributeType;
		/// <summary>
		/// The tests save attributes that belong to no project with -1 here, and versions with
		/// their project's ID.
		/// </summary>
		private int m_ForumID;
		private int m_CreatedByID;
		private DateTime m_CreatedDate;
		#endregion

		#region public properties

		virtual public int ID
		{
			get {return m_ID;}
			set {m_ID = value;}
		}

		virtual public string Name
		{
			get {return m_Name;}
			set {m_Name = value;}
		}

		virtual public string Value
		{
			get {return m_Value;}
			set {m_Value = value;}
		}

		virtual public bool Active
		{
			get {return m_Active;}
			set {m_Active = value;}
		}

		virtual public int Ordering
		{
			get {return m_Ordering;}
			set {m_Ordering = value;}
		}

		virtual public string Application
		{
			get {return m_Application;}
			set {m_Application = value;}
		}

		/// <summary>
		/// "STATUS", "PRIORITY" or "VERSION".
		/// </summary>
		virtual public string AttributeType
		{
			get {return m_AttributeType;}
			set {m_AttributeType = value;}
		}

		virtual public int ForumID
		{
			get {return m_ForumID;}
			set {m_ForumID = value;}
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
		#endregion
	}
}
