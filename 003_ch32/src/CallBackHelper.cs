using System;
using System.Web;

namespace ch32
{
	/// <summary>
	/// Hepler Class for Asynchronous Client and Server Communication
	/// </summary>
	public sealed class CallBackHelper
	{
		/// <summary>
		/// private constructor will prevent anyone to instantiate the class
		/// </summary>
		private CallBackHelper()
		{
		}

		/// <summary>
		/// Check if there is a callback request
		/// </summary>
		public static bool IsCallBack
		{
			get
			{
				HttpRequest Request = GetHttpRequest();
				// Any value of the IsCallBack field counts, even an empty one; only its absence
				// makes this false.
				return (Request.Params["IsCallBack"] != null);
			}
		}

		/// <summary>
		/// Write text to response output
		/// </summary>
		public static void Write(string Text)
		{
			HttpResponse Response = GetHttpResponse();

			// Clearing first drops page markup already buffered, so the client receives only the
			// text.
			Response.Clear();
			Response.StatusCode = 200;
			Response.StatusDescription = "OK";
			Response.Write(Text);
			Response.Flush();
			// Under Mono, End does not always abort the page; this keeps its markup from following
			// the text.
			Response.SuppressContent = true;
			// End ends the request; where it raises ThreadAbortException, code after a Write or
			// HandleError call in the same request does not run.
			Response.End();
		}

		public static void HandleError(Exception e)
		{
			HttpResponse Response = GetHttpResponse();

			Response.Clear();
			// Errors still go out as status 200; the client has to tell them apart by the "ERROR"
			// description.
			Response.StatusCode = 200;
			Response.StatusDescription = "ERROR";
			Response.Write(e.ToString());
			Response.Flush();
			Response.End();
		}

		/// <summary>
		/// Grab a reference to the current http current response object
		/// </summary>
		private static HttpResponse GetHttpResponse()
		{
			HttpResponse Response = null;
			try
			{
				// HttpContext.Current is null outside a request, which surfaces here as a
				// NullReferenceException and is rethrown with context.
				Response = HttpContext.Current.Response;
			}
			catch (NullReferenceException e)
			{
				throw new Exception("CallBackHelper could not access current HttpResponse object", e);
			}
			return Response;
		}

		/// <summary>
		/// Grab a reference to the current http current request object
		/// </summary>
		private static HttpRequest GetHttpRequest()
		{
			HttpRequest Request = null;
			try
			{
				Request = HttpContext.Current.Request;
			}
			catch (NullReferenceException e)
			{
				throw new Exception("CallBackHelper could not access current HttpRequest object", e);
			}
			return Request;
		}
	}
}
