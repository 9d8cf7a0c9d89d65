/*
 * Message page whose AjaxPro methods let the signed-in user load recent messages with another
 * user, send that user a message and poll for new incoming ones. Page_Load registers the class
 * with AjaxPro on each request so script can call these methods. Each method builds its own
 * connection from the ConnStr setting and passes the signed-in name as @myname or @username to a
 * stored procedure, closing the connection in finally.
 */
namespace ch111
{
	using System;
	using System.Data;
	using System.Web;
	using System.Web.UI.WebControls;
	using System.Web.UI.HtmlControls;
	using System.Data.SqlClient;
	using System.Configuration;
	using System.Web.Security;
	using AjaxPro;

	public class SendMsg : System.Web.UI.Page
	{
		protected System.Web.UI.WebControls.Label Label1;
	
		private void Page_Load(object sender, System.EventArgs e)
		{
			Utility.RegisterTypeForAjax(typeof(SendMsg));
		}

		#region Web Form 設計器生成的代碼
		override protected void OnInit(EventArgs e)
		{
			//
			// CODEGEN: 此為 ASP.NET Web Form 設計工具所必需的呼叫。
			//
			InitializeComponent();
			base.OnInit(e);
		}
		
		/// <summary>
		/// 此為設計工具支援所必須的方法 - 請勿使用程式碼編輯器修改
		/// 這個方法的內容。
		/// </summary>
		private void InitializeComponent()
		{    
			this.Load += new System.EventHandler(this.Page_Load);
		}
		#endregion

		/// <summary>
		/// Returns the result sets of GetRecentMsg for the signed-in user and strUsername; empty on
		/// a SQL error.
		/// </summary>
		[AjaxMethodAttribute()]
		public DataSet GetRecentMsg(string strUsername)
		{
			DataSet ds = new DataSet();

			SqlConnection sqlConnection = new SqlConnection(ConfigurationSettings.AppSettings["ConnStr"]);
			SqlCommand sqlCommand = sqlConnection.CreateCommand();
			// The third argument is a literal 8 formatted into the text, so the procedure always
			// receives 8 after the two names.
			sqlCommand.CommandText = string.Format("GetRecentMsg @myname, @username, {0}", 8);
			sqlCommand.Parameters.AddWithValue("@myname", User.Identity.Name ?? string.Empty);
			// A null target name is sent as an empty string rather than a parameter with no value.
			sqlCommand.Parameters.AddWithValue("@username", strUsername ?? string.Empty);
			SqlDataAdapter sqlAdapter = new SqlDataAdapter(sqlCommand);
			try
			{
				sqlAdapter.Fill(ds); 
			}
			catch(SqlException)
			{
			}
			finally
			{
				sqlConnection.Close();
			}
		
			return ds;
		}

		/// <summary>
		/// Stores one message from the signed-in user to strUsername; unlike the read methods it
		/// rethrows SQL errors, so the script call fails instead of appearing to succeed.
		/// </summary>
		[AjaxMethodAttribute()]
		public void SendMessage(string strUsername, string strContent)
		{
			SqlConnection sqlConnection = new SqlConnection(ConfigurationSettings.AppSettings["ConnStr"]);
			SqlCommand sqlCommand = sqlConnection.CreateCommand();
			sqlCommand.CommandText = "SendMessage @myname, @username, @content";
			sqlCommand.Parameters.AddWithValue("@myname", User.Identity.Name ?? string.Empty);
			sqlCommand.Parameters.AddWithValue("@username", strUsername ?? string.Empty);
			sqlCommand.Parameters.AddWithValue("@content", strContent ?? string.Empty);
			try
			{
				sqlConnection.Open();
				sqlCommand.ExecuteNonQuery();
			}
			catch(SqlException)
			{
				throw;
			}
			finally
			{
				sqlConnection.Close();
			}
		}

		/// <summary>
		/// Same query as Main.GetNewMessage, so incoming messages can be polled from this page as
		/// well.
		/// </summary>
		[AjaxMethodAttribute()]
		public DataSet GetNewMessage()
		{
			DataSet ds = new DataSet();

			SqlConnection sqlConnection = new SqlConnection(ConfigurationSettings.AppSettings["ConnStr"]);
			SqlCommand sqlCommand = sqlConnection.CreateCommand();
			sqlCommand.CommandText = "GetNewMessage @username";
			sqlCommand.Parameters.AddWithValue("@username", User.Identity.Name ?? string.Empty);
				
			SqlDataAdapter sqlAdapter = new SqlDataAdapter(sqlCommand);
			try
			{
				// Fill opens and closes the connection itself; the Close in finally is then a
				// no-op on success.
				sqlAdapter.Fill(ds); 
			}
			catch(SqlException)
			{
			}
			finally
			{
				sqlConnection.Close();
			}
		
			return ds;
		}
	}
}
