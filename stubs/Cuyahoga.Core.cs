// Stand-in for the content-management host's core library (Cuyahoga.Core), which no registry
// serves: the members that the issue-tracker module calls, written from its callers.
using System;
using System.Collections;
using System.IO;
using System.Security.Principal;
using Castle.Facilities.NHibernateIntegration;
using NHibernate.Criterion;

namespace Cuyahoga.Core
{
	/// <summary>
	/// A module that the host creates for a section and gives the module part of the URL.
	/// </summary>
	public abstract class ModuleBase
	{
		private Domain.Section _section;
		private string _modulePathInfo;
		private string[] _moduleParams = new string[0];

		/// <summary>
		/// Setting it reads the section's settings.
		/// </summary>
		public Domain.Section Section
		{
			get { return _section; }
			set { _section = value; ReadSectionSettings(); }
		}

		/// <summary>
		/// The module part of the URL, such as "EditIssue/5"; setting it parses it.
		/// </summary>
		public string ModulePathInfo
		{
			get { return _modulePathInfo; }
			set { _modulePathInfo = value; ParsePathInfo(); }
		}

		public string[] ModuleParams
		{
			get { return _moduleParams; }
		}

		/// <summary>
		/// The control that shows the current view, relative to the site's root.
		/// </summary>
		public abstract string CurrentViewControlPath { get; }

		protected virtual void ParsePathInfo()
		{
			string path = (_modulePathInfo ?? "").Trim('/');
			_moduleParams = path.Length > 0 ? path.Split('/') : new string[0];
		}

		public virtual void ReadSectionSettings()
		{
		}
	}

	/// <summary>
	/// Marks a module whose assembly holds NHibernate mappings.
	/// </summary>
	public interface INHibernateModule
	{
	}
}

namespace Cuyahoga.Core.Domain
{
	/// <summary>
	/// A user of the site. The signed-in user is the identity of the request.
	/// </summary>
	public class User : IIdentity
	{
		public virtual int Id { get; set; }
		public virtual string UserName { get; set; }
		public virtual string Name { get { return UserName; } }
		public virtual string AuthenticationType { get { return "Forms"; } }
		public virtual bool IsAuthenticated { get { return true; } }
	}

	/// <summary>
	/// A part of a page that a module fills, with the module's settings.
	/// </summary>
	public class Section
	{
		public int Id { get; set; }
		public IDictionary Settings { get; } = new Hashtable();
	}

	public class Node
	{
		public int Id { get; set; }
	}
}

namespace Cuyahoga.Core.Service.Files
{
	public interface IFileService
	{
		void WriteFile(string filePath, Stream fileContents);
		void DeleteFile(string filePath);
	}

	public class FileService : IFileService
	{
		public void WriteFile(string filePath, Stream fileContents)
		{
			using (FileStream file = File.Create(filePath))
			{
				fileContents.CopyTo(file);
			}
		}

		public void DeleteFile(string filePath)
		{
			File.Delete(filePath);
		}
	}
}

namespace Cuyahoga.Core.Service.Membership
{
	using Cuyahoga.Core.Domain;

	public interface IUserService
	{
		User GetUserById(int userId);
		IList FindUsersByUsername(string searchString);
	}

	public class UserService : IUserService
	{
		private ISessionManager _sessionManager;

		public UserService(ISessionManager sessionManager)
		{
			_sessionManager = sessionManager;
		}

		/// <summary>
		/// Null when there is no such user.
		/// </summary>
		public User GetUserById(int userId)
		{
			return _sessionManager.OpenSession().Get<User>(userId);
		}

		/// <summary>
		/// The users whose name starts with the text, by name.
		/// </summary>
		public IList FindUsersByUsername(string searchString)
		{
			return _sessionManager.OpenSession().CreateCriteria(typeof(User))
				.Add(Restrictions.Like("UserName", searchString, MatchMode.Start))
				.AddOrder(Order.Asc("UserName"))
				.List();
		}
	}
}
