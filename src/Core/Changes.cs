using System;
using System.Collections.Generic;
using System.Xml;
using System.Xml.Linq;

namespace Weltara.Core
{
	/// <summary>
	/// The change log of one edit of a topic, kept as XML text in a thought.
	/// </summary>
	public class Changes
	{
		private List<Change> m_AllChanges = new List<Change>();

		public List<Change> AllChanges
		{
			get {return m_AllChanges;}
		}

		public void Add(Change change)
		{
			m_AllChanges.Add(change);
		}

		/// <summary>
		/// Adds a change only where the two values differ as text; null counts as empty text.
		/// </summary>
		public void CompareAdd(string attributeName, object previousValue, object newValue)
		{
			if (Convert.ToString(previousValue) != Convert.ToString(newValue))
			{
				Add(new Change(attributeName, previousValue, newValue));
			}
		}

		public string WriteXML()
		{
			XElement log = new XElement("changes");
			foreach (Change change in m_AllChanges)
			{
				log.Add(new XElement("change",
					new XAttribute("name", Convert.ToString(change.AttributeName)),
					new XAttribute("previous", Convert.ToString(change.PreviousValue)),
					new XAttribute("new", Convert.ToString(change.NewValue))));
			}
			return log.ToString();
		}

		/// <summary>
		/// Fills AllChanges from text that WriteXML gave. Returns false for any other text.
		/// </summary>
		public bool ReadXML(string xmlText)
		{
			XElement log;
			try
			{
				log = XElement.Parse(xmlText);
			}
			catch (Exception)
			{
				return false;
			}
			if (log.Name != "changes")
			{
				return false;
			}
			m_AllChanges.Clear();
			foreach (XElement change in log.Elements("change"))
			{
				Add(new Change((string)change.Attribute("name"), (string)change.Attribute("previous"), (string)change.Attribute("new")));
			}
			return true;
		}
	}
}
