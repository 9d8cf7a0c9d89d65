// Stand-in for the AjaxPro library, which no package registry serves. Written from this project's
// callers only: [AjaxMethod] marks a page method, Utility.RegisterTypeForAjax includes on the page a
// script of client proxies, and AjaxHandlerFactory (registered for ajaxpro/*.ashx in Web.config)
// serves that script (GET) and runs the method (POST: method name in the X-AjaxPro-Method header,
// arguments as a JSON object by parameter name), answering {"value": ..., "error": ...}.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Data;
using System.IO;
using System.Reflection;
using System.Text;
using System.Web;
using System.Web.Script.Serialization;
using System.Web.UI;

namespace AjaxPro
{
	[AttributeUsage(AttributeTargets.Method)]
	public class AjaxMethodAttribute : Attribute
	{
	}

	public sealed class Utility
	{
		private Utility()
		{
		}

		public static void RegisterTypeForAjax(Type type)
		{
			Page page = (Page)HttpContext.Current.Handler;
			string url = "~/ajaxpro/" + type.FullName + "," + type.Assembly.GetName().Name + ".ashx";
			page.ClientScript.RegisterClientScriptInclude(typeof(Utility), type.FullName, page.ResolveUrl(url));
		}
	}

	public class AjaxHandlerFactory : IHttpHandler
	{
		public bool IsReusable
		{
			get { return true; }
		}

		public void ProcessRequest(HttpContext context)
		{
			string name = Path.GetFileNameWithoutExtension(context.Request.FilePath);
			Type type = Type.GetType(name, true, true);
			JavaScriptSerializer json = new JavaScriptSerializer();
			json.MaxJsonLength = int.MaxValue;
			json.RegisterConverters(new JavaScriptConverter[] { new DataSetConverter() });
			if (context.Request.HttpMethod == "GET")
			{
				context.Response.ContentType = "application/x-javascript";
				context.Response.Write(ClientScript(type, context.Request.Url.AbsolutePath, json));
				return;
			}
			Dictionary<string, object> result = new Dictionary<string, object>();
			result["value"] = null;
			result["error"] = null;
			try
			{
				MethodInfo method = type.GetMethod(context.Request.Headers["X-AjaxPro-Method"]);
				if (method == null || !method.IsDefined(typeof(AjaxMethodAttribute), true))
					throw new MissingMethodException(type.FullName, context.Request.Headers["X-AjaxPro-Method"]);
				string body = new StreamReader(context.Request.InputStream, Encoding.UTF8).ReadToEnd();
				IDictionary<string, object> args = body.Trim().Length == 0 ? new Dictionary<string, object>() : json.Deserialize<Dictionary<string, object>>(body);
				ParameterInfo[] parameters = method.GetParameters();
				object[] values = new object[parameters.Length];
				for (int i = 0; i < parameters.Length; i++)
				{
					object arg;
					args.TryGetValue(parameters[i].Name, out arg);
					values[i] = arg == null ? null : json.ConvertToType(arg, parameters[i].ParameterType);
				}
				result["value"] = method.Invoke(Activator.CreateInstance(type), values);
			}
			catch (Exception e)
			{
				result["error"] = (e is TargetInvocationException ? e.InnerException : e).Message;
			}
			context.Response.ContentType = "application/json";
			context.Response.Write(json.Serialize(result));
		}

		/// <summary>
		/// Defines the type's full name as a namespace object with one function per AjaxMethod. A
		/// function called with the method's arguments returns {value, error} at once; a function
		/// given after them is called back with that object.
		/// </summary>
		private static string ClientScript(Type type, string url, JavaScriptSerializer json)
		{
			StringBuilder sb = new StringBuilder();
			string path = "";
			foreach (string part in type.FullName.Split('.'))
			{
				path += (path.Length == 0 ? "window." : ".") + part;
				sb.AppendFormat("if (!{0}) {0} = {{}};\n", path);
			}
			sb.AppendFormat("{0}.__call = function(method, names, a) {{\n" +
				"\tvar args = {{}};\n" +
				"\tfor (var i = 0; i < names.length; i++) args[names[i]] = a[i];\n" +
				"\tvar x = new XMLHttpRequest();\n" +
				"\tx.open('POST', {1}, false);\n" +
				"\tx.setRequestHeader('X-AjaxPro-Method', method);\n" +
				"\tx.send(JSON.stringify(args));\n" +
				"\tvar res = JSON.parse(x.responseText);\n" +
				"\tif (typeof a[names.length] == 'function') a[names.length](res);\n" +
				"\treturn res;\n}};\n", path, json.Serialize(url));
			foreach (MethodInfo method in type.GetMethods())
			{
				if (!method.IsDefined(typeof(AjaxMethodAttribute), true))
					continue;
				List<string> names = new List<string>();
				foreach (ParameterInfo p in method.GetParameters())
					names.Add(p.Name);
				sb.AppendFormat("{0}.{1} = function() {{ return {0}.__call('{1}', {2}, arguments); }};\n",
					path, method.Name, json.Serialize(names));
			}
			return sb.ToString();
		}
	}

	/// <summary>
	/// Writes a DataSet as {"Tables":[{"Rows":[{"column": value, ...}]}]}.
	/// </summary>
	public class DataSetConverter : JavaScriptConverter
	{
		public override IEnumerable<Type> SupportedTypes
		{
			get { return new Type[] { typeof(DataSet) }; }
		}

		public override IDictionary<string, object> Serialize(object obj, JavaScriptSerializer serializer)
		{
			ArrayList tables = new ArrayList();
			foreach (DataTable table in ((DataSet)obj).Tables)
			{
				ArrayList rows = new ArrayList();
				foreach (DataRow row in table.Rows)
				{
					Dictionary<string, object> values = new Dictionary<string, object>();
					foreach (DataColumn column in table.Columns)
						values[column.ColumnName] = row[column] == DBNull.Value ? null : row[column];
					rows.Add(values);
				}
				Dictionary<string, object> t = new Dictionary<string, object>();
				t["Rows"] = rows;
				tables.Add(t);
			}
			Dictionary<string, object> result = new Dictionary<string, object>();
			result["Tables"] = tables;
			return result;
		}

		public override object Deserialize(IDictionary<string, object> dictionary, Type type, JavaScriptSerializer serializer)
		{
			throw new NotSupportedException();
		}
	}
}
