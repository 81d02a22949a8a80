using System;

namespace Weltara.Core
{
	/// <summary>
	/// One changed value of a topic: its name, the value before and the value after.
	/// </summary>
	public class Change
	{
		private string m_AttributeName;
		private object m_PreviousValue;
		private object m_NewValue;

		public Change(string attributeName, object previousValue, object newValue)
		{
			m_AttributeName = attributeName;
			m_PreviousValue = previousValue;
			m_NewValue = newValue;
		}

		public string AttributeName
		{
			get {return m_AttributeName;}
		}

		public object PreviousValue
		{
			get {return m_PreviousValue;}
		}

		public object NewValue
		{
			get {return m_NewValue;}
		}
	}
}
