/*
 * Login page that checks a username, password and chosen status against the database through the
 * UserLogin stored procedure, then signs the user in with forms authentication.
 * InitializeComponent, run from OnInit, builds one connection and one command with four
 * parameters, and btnLogin_Click fills in their values on each click. A return value of 0 from the
 * procedure means success and sends the user on to Main.aspx; any other value shows an error
 * message on the page.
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

	public class Login : System.Web.UI.Page
	{
		protected System.Web.UI.WebControls.Label Label1;
		protected System.Web.UI.WebControls.TextBox tbUsername;
		protected System.Web.UI.WebControls.TextBox tbPassword;
		protected System.Web.UI.WebControls.Label Label3;
		protected System.Web.UI.WebControls.DropDownList ddlStatus;
		protected System.Web.UI.WebControls.Button btnLogin;
		protected System.Web.UI.WebControls.Label lblMessage;
		protected System.Data.SqlClient.SqlConnection sqlConnection;
		protected System.Data.SqlClient.SqlCommand sqlCommand;
		protected System.Web.UI.WebControls.Label Label2;
	
		private void Page_Load(object sender, System.EventArgs e)
		{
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
			this.sqlConnection = new System.Data.SqlClient.SqlConnection();
			this.sqlCommand = new System.Data.SqlClient.SqlCommand();
			this.btnLogin.Click += new System.EventHandler(this.btnLogin_Click);
			this.Load += new System.EventHandler(this.Page_Load);
			// 
			// sqlConnection
			// 
			this.sqlConnection.ConnectionString = System.Configuration.ConfigurationSettings.AppSettings["ConnStr"];
			// 
			// sqlCommand
			// 
			this.sqlCommand.CommandText = "dbo.[UserLogin]";
			this.sqlCommand.CommandType = System.Data.CommandType.StoredProcedure;
			this.sqlCommand.Connection = this.sqlConnection;
			this.sqlCommand.Parameters.Add(new System.Data.SqlClient.SqlParameter("@RETURN_VALUE", System.Data.SqlDbType.Int, 4, System.Data.ParameterDirection.ReturnValue, false, ((System.Byte)(0)), ((System.Byte)(0)), "", System.Data.DataRowVersion.Current, null));
			this.sqlCommand.Parameters.Add(new System.Data.SqlClient.SqlParameter("@username", System.Data.SqlDbType.VarChar, 50));
			this.sqlCommand.Parameters.Add(new System.Data.SqlClient.SqlParameter("@password", System.Data.SqlDbType.VarChar, 50));
			this.sqlCommand.Parameters.Add(new System.Data.SqlClient.SqlParameter("@status", System.Data.SqlDbType.Int, 4));

		}
		#endregion

		private void btnLogin_Click(object sender, System.EventArgs e)
		{
			int iReturn = -1;

			sqlCommand.Parameters["@username"].Value = tbUsername.Text;
			sqlCommand.Parameters["@password"].Value = tbPassword.Text;
			// Convert.ToInt32 throws if the selected value of the status list is not a number.
			sqlCommand.Parameters["@status"].Value = Convert.ToInt32(ddlStatus.SelectedValue);
			
			try
			{
				sqlConnection.Open();
				sqlCommand.ExecuteNonQuery();
				// 取回Return值。
				iReturn = Convert.ToInt32(sqlCommand.Parameters["@RETURN_VALUE"].Value);
			}
			catch(SqlException)
			{
				throw;
			}
			finally
			{
				// Closing in finally releases the connection whether the call succeeded or threw;
				// the same command object is reused on the next click.
				sqlConnection.Close();
			}
			// Only an explicit 0 from the procedure counts as success; the starting value of -1
			// keeps any other outcome on the failure path.
			if(iReturn == 0)
			{
				FormsAuthentication.RedirectFromLoginPage(tbUsername.Text, false);
				// RedirectFromLoginPage sets the non-persistent authentication cookie for the
				// entered name; the following redirect sends the browser to Main.aspx.
				Response.Redirect("Main.aspx");
			}
			else
				lblMessage.Text = "登录失败,请检查用户名和密码输入是否正确！";
		}
	}
}
