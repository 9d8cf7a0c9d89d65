/*
 * Offers the same employee lookup, but the search field is an AjaxTextBox. Its rendered script
 * polls the field every 100 ms and passes the escaped text to a client function, whose
 * response.value fills the popup. GetSearchItems supplies prefix matches through AjaxPro. The
 * search button posts back to BindList, which binds full records for the exact name in the box.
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
	/// Summary description for AutoComplete2.
	/// </summary>
	public class AutoComplete2 : System.Web.UI.Page
	{
		#region 定义页面控件

		protected System.Web.UI.WebControls.Label Label1;
		protected System.Web.UI.WebControls.Label Label2;
		protected System.Web.UI.WebControls.Button btnSearch;
		protected ch41.AjaxTextBox search;
		protected System.Web.UI.WebControls.DataList dlEmployee;
		protected System.Web.UI.WebControls.Label lblMessage;
		#endregion

		#region 页面事件处理
		private void Page_Load(object sender, System.EventArgs e)
		{
			// Without this registration, AjaxPro writes no client proxy for GetSearchItems, so the
			// browser has no route to the method.
			AjaxPro.Utility.RegisterTypeForAjax(typeof(AutoComplete2));
		}
		#endregion


		#region 为Ajax功能定义函数
		[AjaxPro.AjaxMethod]
		public ArrayList GetSearchItems(string query)
		{
			ArrayList names = new ArrayList();

			//创建连接对象
			string strConn = System.Configuration.ConfigurationSettings.AppSettings["ConnStr"];
			string	strSql = null;

			// This is a prefix test against the lowercased name: "jo" matches "John" at position
			// 1, but not "Rajo", where CHARINDEX gives 3.
			strSql = "select fname from employee where CHARINDEX(@query,LOWER(fname)) = 1";
					
			SqlConnection conn = new SqlConnection(strConn);
			SqlCommand cmd = new SqlCommand(strSql,conn);
			cmd.Parameters.Add("@query", SqlDbType.NVarChar).Value = (query == null ? string.Empty : query);
			try
			{
				conn.Open();
				// Because of CloseConnection, closing the reader also closes conn.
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

			strSql = "select a.*,b.job_desc from employee a, jobs b where fname = @fname and a.job_id=b.job_id";
					
			SqlConnection conn = new SqlConnection(strConn);
			SqlCommand	cmd = new SqlCommand(strSql,conn);
			// Reads the posted Text of the AjaxTextBox. Null is turned into an empty string so
			// that @fname is still sent.
			cmd.Parameters.Add("@fname", SqlDbType.NVarChar).Value = (this.search.Text == null ? string.Empty : this.search.Text);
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

			// An empty result shows the not-found message. A match clears it, since Label text can
			// persist across postbacks.
			if (ds.Tables[0].Rows.Count ==0)
				lblMessage.Text = "没有您要查找的员工信息！";
			else
				lblMessage.Text = "";
		}
	}
}
