/*
 * Serves an employee lookup page in two ways. GetSearchItems answers AjaxPro calls from the
 * browser with the first names that begin with the typed text. A button postback runs BindList,
 * which shows full records for the exact first name in the search field. Each call reads the
 * ConnStr app setting and opens its own connection, so the two paths share no database state.
 */
using System;
using System.Collections;
using System.Data;
using System.Web;
using System.Web.SessionState;
using System.Web.UI;
using System.Web.UI.WebControls;
using System.Web.UI.HtmlControls;
using System.Data.SqlClient;	


namespace ch41
{
	/// <summary>
	/// Summary description for AutoComplete.
	/// </summary>
	public class AutoComplete : System.Web.UI.Page
	{
		#region 页面控件定义
		protected System.Web.UI.WebControls.TextBox tbSearch;
		protected System.Web.UI.WebControls.Label Label2;
		protected System.Web.UI.WebControls.Button btnSearch;
		protected System.Web.UI.WebControls.DataList dlEmployee;
		protected System.Web.UI.HtmlControls.HtmlInputText search;
		protected System.Web.UI.WebControls.Label lblMessage;
		protected System.Web.UI.WebControls.Label Label1;
		#endregion

		#region 页面事件处理
		private void Page_Load(object sender, System.EventArgs e)
		{
			// Runs on every request, postbacks included, so the client proxy for GetSearchItems is
			// written each time the page renders.
			AjaxPro.Utility.RegisterTypeForAjax(typeof(AutoComplete));
		}
		#endregion		
 
		 
		#region 为Ajax注册并定义函数
		[AjaxPro.AjaxMethod]
		public ArrayList GetSearchItems(string query)
		{
			ArrayList names = new ArrayList();

			//创建连接对象
			string strConn = System.Configuration.ConfigurationSettings.AppSettings["ConnStr"];
			string	strSql = null;

			// A row matches when the query starts at position 1 of the lowercased name: for "pa",
			// "Paul" becomes "paul" and CHARINDEX returns 1, while "Alpa" returns 3 and is left
			// out.
			strSql = "select fname from employee where CHARINDEX(@query,LOWER(fname)) = 1";
					
			SqlConnection conn = new SqlConnection(strConn);
			SqlCommand cmd = new SqlCommand(strSql,conn);
			// A null parameter value would leave @query unsent, so null input becomes an empty
			// string.
			cmd.Parameters.Add("@query", SqlDbType.NVarChar).Value = (query == null ? string.Empty : query);
			try
			{
				conn.Open();
				// With CloseConnection, closing the reader also closes conn.
				SqlDataReader dr = cmd.ExecuteReader(CommandBehavior.CloseConnection);

				while (dr.Read())
				  names.Add(dr.GetString(0));
				
				dr.Close();
			}
			finally
			{
				// Where the query or the read fails, dr.Close() is skipped; this still releases conn.
				conn.Close();
			}

			return names;
		}

		#endregion

		#region Web 窗体设计器生成的代码
		override protected void OnInit(EventArgs e)
		{
			//
			// CODEGEN: 该调用是 ASP.NET Web 窗体设计器所必需的。
			//
			InitializeComponent();
			base.OnInit(e);
		}
		
		/// <summary>
		/// 设计器支持所需的方法 - 不要使用代码编辑器修改
		/// 此方法的内容。
		/// </summary>
		private void InitializeComponent()
		{    
			this.btnSearch.Click += new System.EventHandler(this.btnSearch_Click);
			this.Load += new System.EventHandler(this.Page_Load);

		}
		#endregion

		private void btnSearch_Click(object sender, System.EventArgs e)
		{
			this.BindList();
		}

		private void BindList()
		{
			//创建连接对象
			string strConn = System.Configuration.ConfigurationSettings.AppSettings["ConnStr"];
			string	strSql = null;

			// This is an exact match on fname, not a prefix match, and the comma join keeps only
			// employees whose job_id has a row in jobs.
			strSql = "select a.*,b.job_desc from employee a, jobs b where fname = @fname and a.job_id=b.job_id";
					
			SqlConnection conn = new SqlConnection(strConn);
			SqlCommand	cmd = new SqlCommand(strSql,conn);
			cmd.Parameters.Add("@fname", SqlDbType.NVarChar).Value = (this.search.Value == null ? string.Empty : this.search.Value);
			SqlDataAdapter da = new SqlDataAdapter(cmd);
			DataSet ds = new DataSet();
			try
			{							
				conn.Open();
				da.Fill(ds);
				dlEmployee.DataSource=ds.Tables[0].DefaultView;
				dlEmployee.DataBind();
			}
			catch(SqlException se)
			{
				Response.Write(se.Message);
				// ds holds no table then; the message above is the answer.
				return;
			}
			finally
			{
				conn.Close();
			}

			// This check is reached only when Fill succeeded. A match clears the message because a
			// Label can carry its text across postbacks.
			if (ds.Tables[0].Rows.Count ==0)
				lblMessage.Text = "没有您要查找的员工信息！";
			else
				lblMessage.Text = "";
		}
	}
}
