// Stand-in for the Castle NHibernate facility (Castle.Facilities.NHibernateIntegration), which no
// registry serves: the session manager that the issue-tracker module calls.
using System;
using System.Web;
using Cuyahoga.Core;
using NHibernate;
using NHibernate.Cfg;

namespace Castle.Facilities.NHibernateIntegration
{
	public interface ISessionManager
	{
		ISession OpenSession();
	}

	/// <summary>
	/// Gives one session per web request, closed by CloseRequestSession when the request ends;
	/// outside a request, a new session per call.
	/// </summary>
	public class SessionManager : ISessionManager
	{
		private ISessionFactory _sessionFactory;

		/// <summary>
		/// Builds the session factory from an NHibernate configuration file, the mapping of the
		/// host's User and the mappings in the assembly of each module that is an INHibernateModule.
		/// </summary>
		public SessionManager(string configFile, params Type[] moduleTypes)
		{
			Configuration cfg = new Configuration().Configure(configFile);
			cfg.AddAssembly(typeof(Cuyahoga.Core.Domain.User).Assembly);
			foreach (Type moduleType in moduleTypes)
			{
				if (typeof(INHibernateModule).IsAssignableFrom(moduleType))
				{
					cfg.AddAssembly(moduleType.Assembly);
				}
			}
			_sessionFactory = cfg.BuildSessionFactory();
		}

		public ISession OpenSession()
		{
			HttpContext context = HttpContext.Current;
			if (context == null)
			{
				return _sessionFactory.OpenSession();
			}
			ISession session = context.Items[typeof(ISession)] as ISession;
			if (session == null)
			{
				session = _sessionFactory.OpenSession();
				context.Items[typeof(ISession)] = session;
			}
			return session;
		}

		public static void CloseRequestSession(HttpContext context)
		{
			ISession session = context.Items[typeof(ISession)] as ISession;
			if (session != null)
			{
				session.Close();
			}
		}
	}
}
