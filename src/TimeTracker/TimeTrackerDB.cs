/*
 * Reads time entries with NHibernate criteria, over a session taken once in the constructor and
 * kept for the instance's life.
 */
using System;
using System.Collections;
using NHibernate;
using NHibernate.Criterion;

using Castle.Facilities.NHibernateIntegration;

namespace Weltara.TimeTracker.Domain
{
	/// <summary>
	/// Reads the time entries, through the session this instance holds.
	/// </summary>
	public class TimeTrackerDB
	{
		private ISession _session;

		public TimeTrackerDB(ISessionManager sesmgr)
		{
			_session = sesmgr.OpenSession();
		}

		public IList GetAllTimeEntriesForIssue(int issueID)
		{
			ICriteria criteria = _session.CreateCriteria(typeof(TTTimeEntry));
			// The criteria name properties, not columns. The query returns one issue's entries,
			// earliest EntryDate first, as an untyped list of TTTimeEntry.
			criteria.Add(Expression.Eq("IssueID", issueID));
			criteria.AddOrder(Order.Asc("EntryDate"));
			return criteria.List();
		}
	}
}
