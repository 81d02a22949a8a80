using System;
using System.Collections.Generic;
using System.Net;
using System.Net.Http;
using System.Text.RegularExpressions;

namespace Weltara.IssueTracker.Tests
{
	/// <summary>
	/// A browser for the site that stubs/start.sh serves: keeps its cookies, follows redirects and
	/// posts a page's form back as a browser does. Controls are named by their own ID.
	/// </summary>
	public class Browser
	{
		public const string Site = "http://127.0.0.1:8080";
		private HttpClient client = new HttpClient(new HttpClientHandler { CookieContainer = new CookieContainer() });

		public string Url { get; private set; }
		public string Page { get; private set; }

		public static Browser SignedIn(string userName)
		{
			Browser browser = new Browser();
			browser.Get("/Login.aspx");
			browser.PostBack("SignIn", new Dictionary<string, string> { { "UserName", userName } });
			return browser;
		}

		public string Get(string path)
		{
			return Load(client.GetAsync(Site + path).Result);
		}

		/// <summary>
		/// Posts the page's form with the fields a browser sends, the changes made (null unticks a
		/// check box) and, where given, a file for the file input.
		/// </summary>
		public string PostBack(string eventTarget, Dictionary<string, string> changes = null, string fileName = "", byte[] file = null)
		{
			Dictionary<string, string> fields = new Dictionary<string, string>();
			foreach (Match input in Regex.Matches(Page, "<input ([^>]*)>"))
			{
				string type = Attribute(input.Value, "type"), name = Attribute(input.Value, "name");
				if (name != null && type != "submit" && type != "file" && (type != "checkbox" || input.Value.Contains("checked")))
					fields[name] = Attribute(input.Value, "value") ?? "on";
			}
			foreach (Match select in Regex.Matches(Page, "<select name=\"([^\"]*)\".*?</select>", RegexOptions.Singleline))
			{
				Match option = Regex.Match(select.Value, "<option selected=\"selected\" value=\"([^\"]*)\"");
				fields[WebUtility.HtmlDecode(select.Groups[1].Value)] = WebUtility.HtmlDecode((option.Success ? option : Regex.Match(select.Value, "<option value=\"([^\"]*)\"")).Groups[1].Value);
			}
			foreach (Match textarea in Regex.Matches(Page, "<textarea name=\"([^\"]*)\"[^>]*>\r?\n?(.*?)</textarea>", RegexOptions.Singleline))
				fields[WebUtility.HtmlDecode(textarea.Groups[1].Value)] = WebUtility.HtmlDecode(textarea.Groups[2].Value);
			fields["__EVENTTARGET"] = FullName(eventTarget);
			foreach (KeyValuePair<string, string> change in changes ?? new Dictionary<string, string>())
			{
				fields.Remove(FullName(change.Key));
				if (change.Value != null)
					fields[FullName(change.Key)] = change.Value;
			}

			MultipartFormDataContent content = new MultipartFormDataContent();
			foreach (KeyValuePair<string, string> field in fields)
				content.Add(new StringContent(field.Value), "\"" + field.Key + "\"");
			Match fileInput = Regex.Match(Page, "<input type=\"file\" name=\"([^\"]*)\"");
			if (fileInput.Success)
				content.Add(new ByteArrayContent(file ?? new byte[0]), "\"" + fileInput.Groups[1].Value + "\"", "\"" + fileName + "\"");
			string action = WebUtility.HtmlDecode(Regex.Match(Page, "<form [^>]*action=\"([^\"]*)\"").Groups[1].Value);
			return Load(client.PostAsync(new Uri(new Uri(Url), action), content).Result);
		}

		private string Load(HttpResponseMessage response)
		{
			Url = response.RequestMessage.RequestUri.ToString();
			Page = response.Content.ReadAsStringAsync().Result;
			if (!response.IsSuccessStatusCode)
				throw new Exception(Url + ": " + Page);
			return Page;
		}

		private static string Attribute(string tag, string name)
		{
			Match value = Regex.Match(tag, " " + name + "=\"([^\"]*)\"");
			return value.Success ? WebUtility.HtmlDecode(value.Groups[1].Value) : null;
		}

		/// <summary>
		/// The name on the page of the control with this ID, such as "ctl02$wf_Save" for "wf_Save".
		/// </summary>
		private string FullName(string id)
		{
			return Regex.Match(Page, "(?<=[\"';])([\\w$]+\\$)?" + id + "(?=[\"&])").Value;
		}
	}
}
