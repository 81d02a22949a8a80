using System;

namespace Weltara.TimeTracker.Domain
{
	/// <summary>
	/// A kind of work that time is entered for, with its rate.
	/// </summary>
	public class TTServiceType
	{
		#region Private fields
		private int m_ID;
		private string m_Name;
		private decimal m_RatePerHour;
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

		virtual public decimal RatePerHour
		{
			get {return m_RatePerHour;}
			set {m_RatePerHour = value;}
		}
		#endregion
	}
}
