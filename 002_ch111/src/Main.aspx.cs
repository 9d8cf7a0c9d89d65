/*
 * Main page for a signed-in user: it shows their name, lets them log out, and exposes AjaxPro
 * methods that browser script calls to fetch online users, detect changes to user data, read or
 * set the user's own status and pick up new messages. Page_Load must register the class with
 * AjaxPro so those AjaxMethod members can be invoked from script. Every AJAX method opens its own
 * connection from the ConnStr app setting, runs one query or procedure keyed on the signed-in
 * name, and closes the connection in finally. GetOnlineUserList, StatusChanged and GetNewMessage
 * swallow SqlException and return an empty or zero result, while CheckStatus and SetUserStatus
 * rethrow it to the caller.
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

	public class Main : System.Web.UI.Page
	{
		protected System.Web.UI.WebControls.Label lblUsername;
		protected System.Web.UI.WebControls.LinkButton lbExit;
	
		private void Page_Load(object sender, System.EventArgs e)
		{
			// Registration runs on every request, postbacks included, so the script proxies are
			// always emitted.
			Utility.RegisterTypeForAjax(typeof(Main));
			
			// Set only on first load; on postbacks the label keeps its text through view state.
			if (!IsPostBack)
				// 加入用户姓名显示
				lblUsername.Text = User.Identity.Name;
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
			this.lbExit.Click += new System.EventHandler(this.lbExit_Click);
			this.Load += new System.EventHandler(this.Page_Load);
		}
		#endregion

		#region 用户退出相关事件
		/// <summary>
		/// Marks the user as logged out through the UserLogout procedure, then removes the
		/// authentication ticket and returns to the login page; a database error is ignored so
		/// logout still completes.
		/// </summary>
		private void lbExit_Click(object sender, System.EventArgs e)
		{
			string strConnection = ConfigurationSettings.AppSettings["ConnStr"];
			SqlConnection sqlConnection = new SqlConnection(strConnection);
			SqlCommand sqlCommand = sqlConnection.CreateCommand();
			sqlCommand.CommandText = "UserLogout @username";
			// The ?? fallback makes the parameter always carry a value, even when no name is
			// available.
			sqlCommand.Parameters.AddWithValue("@username", User.Identity.Name ?? string.Empty);
			try
			{
				sqlConnection.Open();
				sqlCommand.ExecuteNonQuery();
			}
			catch(SqlException)
			{
			}
			finally
			{
				sqlConnection.Close();
			}

			FormsAuthentication.SignOut();
			Response.Redirect("Login.aspx");
		}

		/// <summary>
		/// Returns username and nickname of every user whose status is 1, leaving out the caller;
		/// on a SQL error the still-empty DataSet is returned.
		/// </summary>
		[AjaxMethodAttribute()]
		public DataSet GetOnlineUserList()
		{
			DataSet ds = new DataSet();
			
			string strConnection = System.Configuration.ConfigurationSettings.AppSettings["ConnStr"];
			SqlConnection sqlConnection = new SqlConnection(strConnection);
			SqlCommand sqlCommand = sqlConnection.CreateCommand();
			// 已登录的"外线"用户数据表
			sqlCommand.CommandText = "SELECT username, nickname FROM users WHERE status = 1 AND username <> @username";
			sqlCommand.Parameters.AddWithValue("@username", User.Identity.Name ?? string.Empty);
			try
			{
				SqlDataAdapter sqlAdapter = new SqlDataAdapter(sqlCommand);
				// Fill opens the closed connection itself and closes it again afterwards, which is
				// why no explicit Open is needed here.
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
		/// Returns the single UsersChanged value from global_info as an int, or 0 when the query
		/// fails.
		/// </summary>
		[AjaxMethodAttribute()]
		public int StatusChanged()
		{	
			int ret = 0;
			string strConnection = System.Configuration.ConfigurationSettings.AppSettings["ConnStr"];
			SqlConnection sqlConnection = new SqlConnection(strConnection);
			SqlCommand sqlCommand = sqlConnection.CreateCommand();
			// 取出表示user数据变化的属性
			sqlCommand.CommandText = "SELECT UsersChanged FROM global_info";
			try
			{
				sqlConnection.Open();
				// ExecuteScalar returns the first column of the first row; with no rows it returns
				// null, and Convert.ToInt32 turns null into 0.
				ret = Convert.ToInt32(sqlCommand.ExecuteScalar());
			}
			catch(SqlException)
			{
			}
			finally
			{
				sqlConnection.Close();
			}
		
			return ret;
		}

		/// <summary>
		/// Returns the signed-in user's status, 0 when no row matches; SQL errors propagate to the
		/// AJAX caller.
		/// </summary>
		[AjaxMethodAttribute()]
		public int CheckStatus()
		{
			int iStatus = 0;
			
			string strConnection = System.Configuration.ConfigurationSettings.AppSettings["ConnStr"];
			SqlConnection sqlConnection = new SqlConnection(strConnection);
			SqlCommand sqlCommand = sqlConnection.CreateCommand();
			sqlCommand.CommandText = "SELECT status FROM users WHERE username = @username";
			sqlCommand.Parameters.AddWithValue("@username", User.Identity.Name ?? string.Empty);
			try
			{
				sqlConnection.Open();
				iStatus = Convert.ToInt32(sqlCommand.ExecuteScalar());
			}
			catch(SqlException)
			{
				throw;
			}
			finally
			{
				sqlConnection.Close();
			}
		
			return iStatus;
		}

		/// <summary>
		/// Sets the status of the signed-in user's row to iStatus and returns the affected row
		/// count, 1 for an existing user and 0 when none matches.
		/// </summary>
		[AjaxMethodAttribute()]
		public int SetUserStatus(string strUsername, int iStatus)
		{
			int ret = 0;
			string strConnection = ConfigurationSettings.AppSettings["ConnStr"];
			SqlConnection sqlConnection = new SqlConnection(strConnection);
			SqlCommand sqlCommand = sqlConnection.CreateCommand();
			// iStatus is an int, so the formatted text holds only a number, e.g. 2 gives "UPDATE
			// users SET status = 2 WHERE username=@username".
			sqlCommand.CommandText = string.Format("UPDATE users SET status = {0} WHERE username=@username", iStatus);
			sqlCommand.Parameters.AddWithValue("@username", User.Identity.Name ?? string.Empty);
			try
			{
				sqlConnection.Open();
				ret = sqlCommand.ExecuteNonQuery();
			}
			catch(SqlException)
			{
				throw;
			}
			finally
			{
				sqlConnection.Close();
			}

			return ret;
		}

		/// <summary>
		/// Runs the GetNewMessage procedure for the signed-in user and returns every result set it
		/// yields; empty on a SQL error.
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

		#endregion
	}
}
