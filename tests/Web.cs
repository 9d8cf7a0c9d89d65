using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Net;
using System.Net.Http;
using System.Text;
using System.Text.RegularExpressions;
using System.Web.Script.Serialization;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

namespace Tests
{
	/// <summary>Reaches the parts through the web server that run.sh starts.</summary>
	public class Web
	{
		public const string Root = "http://127.0.0.1:8080";
		public readonly CookieContainer Cookies = new CookieContainer();
		readonly HttpClient client;
		static readonly JavaScriptSerializer json = new JavaScriptSerializer { MaxJsonLength = int.MaxValue };

		public Web(bool follow = true)
		{
			client = new HttpClient(new HttpClientHandler { CookieContainer = Cookies, AllowAutoRedirect = follow });
		}

		public HttpResponseMessage Send(string path, HttpContent body = null, string method = null)
		{
			HttpRequestMessage req = new HttpRequestMessage(body == null ? HttpMethod.Get : HttpMethod.Post, Root + path) { Content = body };
			if (method != null)
				req.Headers.Add("X-AjaxPro-Method", method);
			return client.SendAsync(req).Result;
		}

		public string Get(string path)
		{
			return Send(path).Content.ReadAsStringAsync().Result;
		}

		/// <summary>Posts the page's form back as a browser would, with its hidden fields and these values.</summary>
		public string PostBack(string path, string page, params string[] fields)
		{
			Dictionary<string, string> form = new Dictionary<string, string>();
			foreach (Match m in Regex.Matches(page, "<input type=\"hidden\" name=\"([^\"]+)\" id=\"[^\"]*\" value=\"([^\"]*)\""))
				form[m.Groups[1].Value] = WebUtility.HtmlDecode(m.Groups[2].Value);
			for (int i = 0; i < fields.Length; i += 2)
				form[fields[i]] = fields[i + 1];
			return Send(path, new FormUrlEncodedContent(form)).Content.ReadAsStringAsync().Result;
		}

		/// <summary>Calls an [AjaxMethod] through the AjaxPro handler and returns its value.</summary>
		public object Ajax(string app, string type, string method, object args = null)
		{
			string body = json.Serialize(args ?? new object());
			string text = Send("/" + app + "/ajaxpro/" + type + "," + app + ".ashx", new StringContent(body, Encoding.UTF8), method).Content.ReadAsStringAsync().Result;
			Dictionary<string, object> result = json.Deserialize<Dictionary<string, object>>(text);
			Assert.Null(result["error"]);
			return result["value"];
		}

		/// <summary>The rows of a DataSet's first table, as AjaxPro's JSON gives them.</summary>
		public static Dictionary<string, object>[] Rows(object ds)
		{
			return List(List(((Dictionary<string, object>)ds)["Tables"])[0]["Rows"]);
		}

		/// <summary>A JSON array of objects (object[] or ArrayList, as the serializer gives it).</summary>
		public static Dictionary<string, object>[] List(object array)
		{
			return ((IEnumerable)array).Cast<Dictionary<string, object>>().ToArray();
		}
	}
}
