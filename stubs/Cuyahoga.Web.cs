// Stand-in for the content-management host's web part (Cuyahoga.Web), which no registry serves:
// the base classes that the issue-tracker module's controls and pages derive from, and a plain
// host site (Global.asax, Section.aspx, Login.aspx in site/) that creates the module for a section
// and loads its view.
using System;
using System.Configuration;
using System.Security.Principal;
using System.Web;
using System.Web.Security;
using System.Web.UI;
using System.Web.UI.WebControls;
using Castle.Facilities.NHibernateIntegration;
using Cuyahoga.Core;
using Cuyahoga.Core.Domain;
using Cuyahoga.Core.Service.Files;
using Cuyahoga.Core.Service.Membership;
using Cuyahoga.Web.UI;

namespace Cuyahoga.Web.UI
{
	/// <summary>
	/// A control that shows a view of a module.
	/// </summary>
	public class BaseModuleControl : UserControl
	{
		public ModuleBase Module { get; set; }
	}

	/// <summary>
	/// An admin page of a module, for the section and node that the query string names. A visitor
	/// who is not signed in is sent to sign in.
	/// </summary>
	public class ModuleAdminBasePage : Page
	{
		public ModuleBase Module { get; private set; }
		public Node Node { get; private set; }
		public Section Section { get; private set; }

		protected override void OnInit(EventArgs e)
		{
			if (!(Context.User.Identity is User))
			{
				FormsAuthentication.RedirectToLoginPage();
				Response.End();
			}
			Node = new Node { Id = Int32.Parse(Request.QueryString["NodeId"]) };
			Section = HostApplication.GetSection(Int32.Parse(Request.QueryString["SectionId"]));
			Module = HostApplication.CreateModule(Section, "");
			base.OnInit(e);
		}
	}
}

namespace Cuyahoga.Web.Util
{
	public static class UrlHelper
	{
		/// <summary>
		/// The URL of the host's page for the section; a module appends its own path to it.
		/// </summary>
		public static string GetUrlFromSection(Section section)
		{
			return VirtualPathUtility.ToAbsolute("~/Section.aspx/" + section.Id);
		}
	}
}

namespace Cuyahoga.Web
{
	/// <summary>
	/// The host application (Global.asax). Its web.config names the module type, the sections
	/// ("Section.{id}" = "NAME=value;NAME=value") and the NHibernate configuration file.
	/// </summary>
	public class HostApplication : HttpApplication
	{
		private static Type _moduleType;
		private static ISessionManager _sessionManager;
		private static IUserService _userService;
		private static IFileService _fileService;

		public static IUserService UserService
		{
			get { return _userService; }
		}

		protected void Application_Start(object sender, EventArgs e)
		{
			_moduleType = Type.GetType(ConfigurationManager.AppSettings["Module"], true);
			_sessionManager = new SessionManager(HttpRuntime.AppDomainAppPath + ConfigurationManager.AppSettings["NHibernateConfig"], _moduleType);
			_userService = new UserService(_sessionManager);
			_fileService = new FileService();
		}

		/// <summary>
		/// After sign-in the forms ticket holds the user's id; the user becomes the identity.
		/// </summary>
		protected void Application_PostAuthenticateRequest(object sender, EventArgs e)
		{
			if (Context.User != null && Context.User.Identity is FormsIdentity)
			{
				User user = _userService.GetUserById(Int32.Parse(Context.User.Identity.Name));
				Context.User = new GenericPrincipal(user != null ? (IIdentity)user : new GenericIdentity(""), new string[0]);
			}
		}

		protected void Application_EndRequest(object sender, EventArgs e)
		{
			SessionManager.CloseRequestSession(Context);
		}

		public static Section GetSection(int sectionId)
		{
			string settings = ConfigurationManager.AppSettings["Section." + sectionId];
			if (settings == null)
			{
				throw new HttpException(404, "No section " + sectionId);
			}
			Section section = new Section { Id = sectionId };
			foreach (string setting in settings.Split(new char[] { ';' }, StringSplitOptions.RemoveEmptyEntries))
			{
				string[] pair = setting.Split('=');
				section.Settings[pair[0].Trim()] = pair[1].Trim();
			}
			return section;
		}

		public static ModuleBase CreateModule(Section section, string modulePathInfo)
		{
			ModuleBase module = (ModuleBase)Activator.CreateInstance(_moduleType, _fileService, _sessionManager, _userService);
			module.Section = section;
			module.ModulePathInfo = modulePathInfo;
			return module;
		}
	}

	/// <summary>
	/// Section.aspx/{sectionId}/{module path}: the module's current view for the section.
	/// </summary>
	public class SectionPage : Page
	{
		protected override void OnInit(EventArgs e)
		{
			string[] parts = Request.PathInfo.Trim('/').Split(new char[] { '/' }, 2);
			ModuleBase module = HostApplication.CreateModule(HostApplication.GetSection(Int32.Parse(parts[0])), parts.Length > 1 ? parts[1] : "");
			BaseModuleControl control = (BaseModuleControl)LoadControl("~/" + module.CurrentViewControlPath);
			control.Module = module;
			Form.Action = Request.RawUrl;
			Form.Controls.Add(control);
			base.OnInit(e);
		}
	}

	/// <summary>
	/// Login.aspx: signs in a user of the user table by name, or signs out.
	/// </summary>
	public class SignInPage : Page
	{
		protected TextBox UserName;
		protected Label Message;

		protected void SignIn_Click(object sender, EventArgs e)
		{
			foreach (User user in HostApplication.UserService.FindUsersByUsername(UserName.Text))
			{
				if (user.UserName == UserName.Text)
				{
					FormsAuthentication.SetAuthCookie(user.Id.ToString(), false);
					Response.Redirect(Request.QueryString["ReturnUrl"] ?? "~/");
				}
			}
			Message.Text = "No such user.";
		}

		protected void SignOut_Click(object sender, EventArgs e)
		{
			FormsAuthentication.SignOut();
			Response.Redirect(Request.RawUrl);
		}
	}
}
