using System;
using System.Collections.Generic;

namespace Weltara.Core
{
	/// <summary>
	/// Text settings stored under string keys with their owner. A key that is not stored reads
	/// as null.
	/// </summary>
	public class Settings
	{
		private IDictionary<string, string> m_Values;

		public Settings(IDictionary<string, string> values)
		{
			m_Values = values;
		}

		public string this[string key]
		{
			get
			{
				string value;
				return m_Values.TryGetValue(key, out value) ? value : null;
			}
			set { m_Values[key] = value; }
		}
	}
}
