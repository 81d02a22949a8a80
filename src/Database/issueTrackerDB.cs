/*
 * Wraps one NHibernate session, opened from the injected session manager when the object is built,
 * and runs every read and write on issues, issue details, issue-attribute links, attributes,
 * projects and files through it. Reads build criteria or HQL queries and return untyped IList
 * results of the mapped domain types. Writes go through the Create methods, the Save wrappers,
 * Update and Delete, and each of these opens its own transaction on the shared session, commits
 * it, and on error rolls back and rethrows. Loaded objects stay attached to the session, so a
 * later commit or Flush writes their pending changes.
 */
using System;
using System.Security.Cryptography;
using NHibernate.Util;
using NHibernate.Cfg;
using NHibernate.Criterion;
using NHibernate;
using NHibernate.Dialect;

using Castle.Facilities.NHibernateIntegration;
using System.Collections;
using Weltara.IssueTracker.Domain;

namespace Weltara.IssueTracker
{
	public class IssueTrackerDB
	{
		/// <summary>
		/// Opened once in the constructor and returned by GetNHSession for every call, so all
		/// transactions and loaded objects share this one session.
		/// </summary>
		private ISession _session;

		public IssueTrackerDB(ISessionManager sesmgr)
		{
			if(_session == null)
                _session = sesmgr.OpenSession();
		}

		/// <summary>
		/// Inserts the issue in its own transaction and returns the key NHibernate assigned to
		/// issue.ID during Save. On failure the transaction is rolled back and the exception is
		/// rethrown, so nothing is committed and the caller sees the error.
		/// </summary>
		public int CreateIssue(WITIssue issue)
		{
			ITransaction t = GetNHSession().BeginTransaction();
			try
			{ 
				GetNHSession().Save ( issue );
				t.Commit();
				return issue.ID;
			}
			catch (Exception ex)
			{
				t.Rollback();
				throw ex;
			}
		}

		public int CreateIssueDetail(WITIssueDetail issueDetail)
		{
			ITransaction t = GetNHSession().BeginTransaction();
			try
			{
				GetNHSession().Save ( issueDetail );
				t.Commit();
				return issueDetail.ID;
			}
			catch (Exception ex)
			{
				t.Rollback();
				throw ex;
			}
		}

		#region Getters of single object

		/// <summary>
		/// Load does not return null for a missing id. NHibernate may hand back an uninitialised
		/// proxy and raises an error when no row exists, at the latest when the proxy is first
		/// used. DeleteIssue uses Get where a missing row must be tested.
		/// </summary>
		public WITIssue GetSingleIssue(int issueID)
		{
			return (WITIssue)GetNHSession().Load(typeof(WITIssue), issueID);
		}

		/// <summary>
		/// The "Attribute" alias joins each link row to its attribute so the filter can test the
		/// attribute's type. The result holds WITIssueAttribute links, not attributes, and is empty
		/// when the issue has none of this type.
		/// </summary>
		public IList GetPriorityForIssue(int issueID)
		{
			ICriteria criteria = GetNHSession().CreateCriteria(typeof(WITIssueAttribute));
			criteria.Add(Expression.Eq("IssueID", issueID ));
			criteria.CreateAlias("Attribute", "Attribute");
			criteria.Add(Expression.Eq("Attribute.AttributeType", "PRIORITY") );
			return criteria.List();
		}

		public IList GetStatusForIssue(int issueID)
		{
			ICriteria criteria = GetNHSession().CreateCriteria(typeof(WITIssueAttribute));
			criteria.Add(Expression.Eq("IssueID", issueID ));
			criteria.CreateAlias("Attribute", "Attribute");
			criteria.Add(Expression.Eq("Attribute.AttributeType", "STATUS") );
			return criteria.List();
		}

		/// <summary>
		/// HQL form of the same lookup for any attribute type; the id is bound as its string form.
		/// ReplaceSingularIssueAttribute and RemoveSingularIssueAttribute expect at most one row
		/// per type and throw when there are more.
		/// </summary>
		public IList GetAttributesForIssue(int issueID, string attributeType)
		{
			string strHqlQuery = "FROM WITIssueAttribute ta WHERE ta.IssueID=:IssueID AND ta.Attribute.AttributeType=:AttributeType";
			IQuery query = GetNHSession().CreateQuery( strHqlQuery );
			query.SetString("IssueID", issueID.ToString());
			query.SetString("AttributeType", attributeType);
			return query.List();
		}

		public ITAttribute GetSingleAttribute(int attributeID)
		{
			return (ITAttribute)GetNHSession().Load(typeof(ITAttribute), attributeID );
		}

		/// <summary>
		/// Will return the project.
		/// </summary>
		/// <param name="projectID"></param>
		/// <returns></returns>
		public ITProject GetSingleProject(int projectID )
		{
			return (ITProject)GetNHSession().Load(typeof(ITProject), projectID );
		}

	
		public WITIssueDetail GetSingleIssueDetail(int issueDetailID)
		{
			return (WITIssueDetail)GetNHSession().Load(typeof(WITIssueDetail), issueDetailID);
		}
		
		public WITFile GetSingleFile(int fileID)
		{
			return (WITFile)GetNHSession().Load(typeof(WITFile), fileID);
		}

		
		public void DeleteIssue( int issueID)
		{
			// Get returns null when no issue has this id, so deleting a missing issue silently
			// does nothing instead of raising an error.
			WITIssue witissue = (WITIssue)GetNHSession().Get(typeof(WITIssue), issueID);
			if( witissue != null )
				Delete( witissue );
		}
		#endregion

		#region Getters of multiple objects
		
		public IList GetAllIssues()
		{
			ICriteria criteria = GetNHSession().CreateCriteria(typeof(WITIssue));
			return criteria.List();
		}
		
		public IList GetAllThoughts()
		{
			ICriteria criteria = GetNHSession().CreateCriteria(typeof(WITIssueDetail));
			return criteria.List();
		}

		/// <summary>
		/// Return all public issues
		/// </summary>
		/// <returns></returns>
		public IList GetAllPublicIssues()
		{
			ICriteria criteria = GetNHSession().CreateCriteria(typeof(WITIssue));
			return criteria.List();
		}
		
		public IList GetAllOpenIssues()
		{

			ICriteria criteria = GetNHSession().CreateCriteria(typeof(WITIssue));
			// Keeps issues whose Status is anything other than "Closed", with the highest Priority
			// first and, within one priority, the least recently modified first.
			criteria.Add(Expression.Not(Expression.Eq("Status", "Closed")) );
			criteria.AddOrder( Order.Desc("Priority"));
			criteria.AddOrder( Order.Asc("ModifiedDate"));
			return criteria.List();
		}

		public IList GetIssuesAssignedTo(int userID)
		{
			ICriteria criteria = GetNHSession().CreateCriteria(typeof(WITIssue));
			criteria.Add( Expression.Eq("AssignedToID", userID ) );
			return criteria.List();
		}

		public IList GetAllIssuesInProject(int projectID)
		{
			// A negative daysAgo turns off the completion-date filter, so every issue in the
			// project comes back with the same ordering.
			return GetIssuesInProjectClosedWithin(projectID, -1);
		}

		/// <summary>
		/// Will return the open issues in project and closed issues that are 
		/// closed within the 'number of dayes ago'
		/// </summary>
		/// <param name="projectID"></param>
		/// <param name="daysAgo"> -1 = all issues; number is days after close of issue</param>
		/// <returns></returns>
		public IList GetIssuesInProjectClosedWithin(int projectID, int daysAgo )
		{
			ICriteria criteria = GetNHSession().CreateCriteria(typeof(WITIssue));
			criteria.Add(Expression.Eq("ProjectID", projectID ));
			// Example: daysAgo 7 keeps issues whose CompletedDate is on or after this moment seven
			// days ago; daysAgo 0 keeps only those completed from now on; any negative value skips
			// the filter.
			if(daysAgo >= 0)
			{
				DateTime date = DateTime.Now.AddDays(-1 * daysAgo);
				criteria.Add(Expression.Ge("CompletedDate", date));
			}
			criteria.AddOrder( Order.Asc("Complete") );
			criteria.AddOrder( Order.Desc("CompletedDate") );
			criteria.AddOrder( Order.Desc("CreatedDate") );
			return criteria.List();
		}

		public IList GetOpenIssuesInProject(int projectID )
		{
			ICriteria criteria = GetNHSession().CreateCriteria(typeof(WITIssue));
			criteria.Add(Expression.Eq("ProjectID", projectID ));
			criteria.Add( Expression.Eq("Closed", false));
			criteria.AddOrder( Order.Desc("CompletedDate") );
			criteria.AddOrder( Order.Desc("CreatedDate") );
			return criteria.List();
		}

		public IList GetIssuesWithAttribute(int attributeID) 
		{
			// Returns link rows for one attribute, ordered through the linked issue by Complete
			// ascending, then newest completion, then oldest creation.
			string strHqlQuery = "FROM WITIssueAttribute ta WHERE ta.AttributeID=:AttributeID ORDER BY ta.Issue.Complete ASC, ta.Issue.CompletedDate DESC, ta.Issue.CreatedDate ASC";
			IQuery query = GetNHSession().CreateQuery( strHqlQuery );
			query.SetString("AttributeID", attributeID.ToString());
			return query.List();
		}

		public IList GetAllOpenIssueProjects()
		{
			ICriteria criteria = GetNHSession().CreateCriteria(typeof(ITProject));
			criteria.Add(Expression.Eq("Closed", false) );
			return criteria.List();			
		}

		/// <summary>
		/// An empty string skips its filter; callers must pass empty strings rather than null,
		/// because Length is read directly. The keyword matches anywhere in Summary, so "log" finds
		/// "Catalog". The ordering text must name a mapped WITIssue property and is applied
		/// descending.
		/// </summary>
		public IList SearchIssues(int discussion, string priority, string status, string keyword, string ordering )
		{
			ICriteria criteria = GetNHSession().CreateCriteria(typeof(WITIssue));
			if(priority.Length > 0 )
			{
				criteria.Add(Expression.Eq("Priority", priority ));
			}
			if(status.Length > 0 )
			{
				criteria.Add(Expression.Eq("Status", status ));
			}
			if(keyword.Length > 0 )
			{
				criteria.Add(Expression.Like("Summary", "%" + keyword + "%" ));
			}
			if(ordering.Length > 0 )
			{
				criteria.AddOrder( Order.Desc(ordering) );
			}

			return criteria.List();
		}

		/// <summary>
		/// Returns every detail of the issue, newest first and of any type. The next three methods
		/// narrow this by ThoughtType and Private.
		/// </summary>
		public IList GetThoughtsAboutIssue(int issueID)
		{
			ICriteria criteria = GetNHSession().CreateCriteria(typeof(WITIssueDetail));
			criteria.Add(Expression.Eq("IssueID", issueID ));
			criteria.AddOrder( Order.Desc("CreatedDate") );
			return criteria.List();
		}
		public IList GetCommentsForIssue(int issueID)
		{
			ICriteria criteria = GetNHSession().CreateCriteria(typeof(WITIssueDetail));
			criteria.Add(Expression.Eq("IssueID", issueID ));
			criteria.Add(Expression.Eq("ThoughtType", "COMMENT" ));
			criteria.AddOrder( Order.Desc("CreatedDate") );
			return criteria.List();
		}
		public IList GetPublicCommentsForIssue(int issueID	)
		{
			ICriteria criteria = GetNHSession().CreateCriteria(typeof(WITIssueDetail));
			criteria.Add(Expression.Eq("IssueID", issueID ));
			criteria.Add(Expression.Eq("ThoughtType", "COMMENT" ));
			// Private false drops detail rows flagged private, leaving only the comments meant for
			// everyone.
			criteria.Add(Expression.Eq("Private", false ));
			criteria.AddOrder( Order.Desc("CreatedDate") );
			return criteria.List();
		}
		public IList GetChangesForIssue(int issueID)
		{
			ICriteria criteria = GetNHSession().CreateCriteria(typeof(WITIssueDetail));
			criteria.Add(Expression.Eq("IssueID", issueID ));
			criteria.Add(Expression.Eq("ThoughtType", "ISSUE-CHANGES" ));
			criteria.AddOrder( Order.Desc("CreatedDate") );
			return criteria.List();
		}

		#region Attributes


		/// <summary>
		/// Every attribute lookup filters on the "Weltara-IssueTracker" application, which excludes
		/// attributes stored under other Application values. Priorities are the active ones, sorted
		/// by Ordering descending.
		/// </summary>
		public IList GetAllPriorities()
		{
			ICriteria criteria = GetNHSession().CreateCriteria(typeof(ITAttribute));
			criteria.Add(Expression.Eq("Application", "Weltara-IssueTracker") );
			criteria.Add(Expression.Eq("AttributeType", "PRIORITY") );
			criteria.Add(Expression.Eq("Active", true));
			criteria.AddOrder( Order.Desc("Ordering"));
			return criteria.List();
		}

		public IList GetVersionsInProject(int projID)
		{
			ICriteria criteria = GetNHSession().CreateCriteria(typeof(ITAttribute));
			criteria.Add(Expression.Eq("Application", "Weltara-IssueTracker") );
			criteria.Add(Expression.Eq("AttributeType", "VERSION") );
			criteria.Add(Expression.Eq("Active", true));
			criteria.Add(Expression.Eq("ForumID", projID ));
			criteria.AddOrder( Order.Desc("Ordering"));
			return criteria.List();
		}

		public IList GetActiveStatuses()
		{
			ICriteria criteria = GetNHSession().CreateCriteria(typeof(ITAttribute));
			criteria.Add(Expression.Eq("Application", "Weltara-IssueTracker") );
			criteria.Add(Expression.Eq("AttributeType", "STATUS") );
			criteria.Add(Expression.Eq("Active", true));
			criteria.AddOrder( Order.Desc("Ordering"));
			return criteria.List();
		}
		public IList GetAllStatuses()
		{
			ICriteria criteria = GetNHSession().CreateCriteria(typeof(ITAttribute));
			criteria.Add(Expression.Eq("Application", "Weltara-IssueTracker") );
			criteria.Add(Expression.Eq("AttributeType", "STATUS") );
			criteria.AddOrder( Order.Desc("Ordering"));
			return criteria.List();
		}

		public IList GetAllAttributes()
		{
			ICriteria criteria = GetNHSession().CreateCriteria(typeof(ITAttribute));
			return criteria.List();
		}

		
		/// <summary>
		/// Returns all active versions ordered by ordering and name
		/// </summary>
		/// <param name="projectID"></param>
		/// <returns></returns>
		public IList GetActiveVersionsInProject(int projectID)
		{
			ICriteria criteria = GetNHSession().CreateCriteria(typeof(ITAttribute));
			criteria.Add(Expression.Eq("Application", "Weltara-IssueTracker") );
			criteria.Add(Expression.Eq("AttributeType", "VERSION") );
			criteria.Add(Expression.Eq("ForumID", projectID ));
			criteria.Add(Expression.Eq("Active", true));
			criteria.AddOrder( Order.Asc("Active"));
			criteria.AddOrder( Order.Asc("Ordering"));
			criteria.AddOrder( Order.Asc("Name"));
			return criteria.List();
		}

		/// <summary>
		/// Returns all versions ordered by active, ordering and name.
		/// </summary>
		/// <param name="projectID"></param>
		/// <returns></returns>
		public IList GetAllVersionsInProject(int projectID)
		{
			ICriteria criteria = GetNHSession().CreateCriteria(typeof(ITAttribute));
			criteria.Add(Expression.Eq("Application", "Weltara-IssueTracker") );
			criteria.Add(Expression.Eq("AttributeType", "VERSION") );
			criteria.Add(Expression.Eq("ForumID", projectID ));
			criteria.AddOrder( Order.Asc("Active"));
			criteria.AddOrder( Order.Asc("Ordering"));
			criteria.AddOrder( Order.Asc("Name"));
			return criteria.List();
		}
		#endregion //Attributes
		
		#region files
		public IList GetAllFilesInProject(int projectID)
		{
			ICriteria criteria = GetNHSession().CreateCriteria(typeof(WITFile));
			criteria.Add(Expression.Eq("ProjectID", projectID ));
			return criteria.List();
		}

		#endregion //files

		#endregion

		#region Setters

		/// <summary>
		/// Will replace or create an issue attribute
		/// </summary>
		/// <param name="issueID"></param>
		/// <param name="newAttributeID"> new attributeID </param>
		/// <param name="attributeType"> needes as there can be issueAttributes with different attributes required by the issue.</param>
		/// <param name="usrID"> the user replacing the issueAttribute </param>
		/// <returns> true when replaced </returns>
		public bool ReplaceSingularIssueAttribute(int issueID, int newAttributeID, string attributeType, int usrID)
		{
			// Trace: with no link of this type, a new link is saved and false is returned. With
			// one link to another attribute, the link is repointed, stamped with usrID and the
			// current time, saved, and true is returned. With one link already on newAttributeID,
			// nothing is written and true is returned. With two or more, an exception is thrown
			// and nothing changes.
			IList witiaList = GetAttributesForIssue(issueID, attributeType );
			if( witiaList.Count == 1 )
			{
				WITIssueAttribute issueAttr = (WITIssueAttribute)witiaList[0];
				if( issueAttr.AttributeID != newAttributeID)
				{
					// The existing row is reused, so its ID stays the same while its creator and
					// date are overwritten.
					issueAttr.AttributeID = newAttributeID;
					issueAttr.CreatedByID = usrID;
					issueAttr.CreatedDate = System.DateTime.Now;
					SaveIssueAttribute( issueAttr );
				}
				return true; // replace
			}	
			else if( witiaList.Count < 1 )
			{
				// Only the ids are set, so the Issue and Attribute references on this new instance
				// stay unset.
				WITIssueAttribute issueAttr = new WITIssueAttribute( issueID, newAttributeID, usrID );
				SaveIssueAttribute( issueAttr );
				return false; // add
			}
			else
			{
				throw new Exception("To many attributes (" + attributeType + ") for issue #" + issueID.ToString() );
			}
		}

		public bool RemoveSingularIssueAttribute(int issueID, string attributeType, int usrID)
		{
			// Returns true both when the single link was deleted and when none existed. More than
			// one link of the type throws before anything is deleted.
			IList witiaList = GetAttributesForIssue(issueID, attributeType );
			if( witiaList.Count == 1 )
			{
				WITIssueAttribute issueAttr = (WITIssueAttribute)witiaList[0];
				Delete( issueAttr );
				return true; // removed
			}	
			else if( witiaList.Count > 1 )
			{
				throw new Exception("To many attributes (" + attributeType + ") for issue #" + issueID.ToString() );
			}
			return true; // not exists any more .. removed !
		}


		public  void SaveFile(WITFile wfile)
		{
			
			Save(wfile);
		}

		public void SaveAttribute(ITAttribute attr)
		{
			Save(attr);
		}

		public void SaveProject(ITProject proj)
		{
			Save(proj);
		}

		public void SaveThought( WITIssueDetail tho )
		{
			Save(tho);
		}

		public void SaveIssue(WITIssue top)
		{
			Save(top);
		}

		public void SaveIssueAttribute(WITIssueAttribute ta)
		{
			Save(ta);
		}

		/// <summary>
		/// Re-reads the object's state from the database into the instance, which discards unsaved
		/// in-memory changes to it.
		/// </summary>
		public void RefreshObject(object obj)
		{
			GetNHSession().Refresh(obj);
		}
#endregion

		#region utility methods
		private  void Save(object obj)
		{
			ITransaction t = GetNHSession().BeginTransaction();
			try
			{ 
				GetNHSession().Save (obj);
				t.Commit();
			}
			catch (Exception ex)
			{
				t.Rollback();
				throw ex;
			}
		}

		/// <summary>
		/// Update reassociates the object with the session, so its row is updated when the
		/// transaction commits; on error it rolls back and rethrows.
		/// </summary>
		public  void Update(object obj)
		{
			ITransaction t = GetNHSession().BeginTransaction();
			try
			{ 
				GetNHSession().Update (obj);
				t.Commit();
			}
			catch (Exception ex)
			{
				t.Rollback();
				throw ex;
			}
		}

		/// <summary>
		/// Immidiate save on database.
		/// </summary>
		public void Flush()
		{
			// Commits whatever the shared session has pending, including edits to objects loaded
			// earlier that were never passed to a save method.
			ITransaction t = GetNHSession().BeginTransaction();
			GetNHSession().Flush();
			t.Commit();
		}

		/// <summary>
		/// Called directly and by DeleteIssue and RemoveSingularIssueAttribute; the object is
		/// removed in its own committed transaction.
		/// </summary>
		public  void Delete(object obj)
		{
			ITransaction t = GetNHSession().BeginTransaction();
			try
			{ 
				GetNHSession().Delete (obj);
				t.Commit();
			}
			catch (Exception ex)
			{
				t.Rollback();
				throw ex;
			}
		}


		private ISession GetNHSession()
		{
			return _session;
		}
		#endregion

	}
}
