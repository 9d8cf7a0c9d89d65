using System;
using System.Text.RegularExpressions;
using System.Web;
using System.Web.UI;
using System.Web.UI.WebControls;
using System.Web.UI.HtmlControls;

namespace ch32
{
	/// <summary>
	/// Verify 的摘要说明。
	/// </summary>
	public class Verify : System.Web.UI.Page
	{
		protected System.Web.UI.WebControls.TextBox tbUsername;
		protected System.Web.UI.WebControls.Label Label1;
		protected System.Web.UI.WebControls.Label Label2;
		protected System.Web.UI.WebControls.Label lblMessage;
	
		private void Page_Load(object sender, System.EventArgs e)
		{
		}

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
			this.tbUsername.TextChanged += new System.EventHandler(this.tbUsername_TextChanged);
			this.Load += new System.EventHandler(this.Page_Load);
		}

		private void tbUsername_TextChanged(object sender, System.EventArgs e)
		{
			// Ordinary postbacks ignore the text change; only callback requests get an answer.
			if (!CallBackHelper.IsCallBack)
				return;

			// 这里是callback request。
			string sName = tbUsername.Text;

			try
			{
				// Reply codes: "0" free, "1" malformed, "2" taken; the format check runs first so
				// a malformed name never reaches the lookup.
				string sResult;
				
				if (!IsValidUsername(sName))
					sResult = "1";    // 非法用户名
				else if (IsUsernameExist(sName))
					sResult = "2";    // 用户名已存在
				else
					sResult = "0";    // 合法
				
				CallBackHelper.Write(sResult);
			}
			catch (System.Threading.ThreadAbortException)
			{
				// Write ends the request with Response.End; the runtime raises this again when the
				// block ends, and it is not an error to report.
			}
			catch (Exception ex) 
			{
				CallBackHelper.HandleError(ex);
			}
		}

		/// <summary>
		/// 测试用户名是否已存在
		/// </summary>
		private bool IsUsernameExist(string strUsername)
		{
			bool bRes=false;
			
			// Names are compared in lower case, so "Tom" and "TOM" both count as taken.
			switch(strUsername.ToLower())
			{
				case "test":
				case "tom" :
				case "jack":
				case "ajax":
				case "aspnet":
					bRes = true;
					break;

				default:
					break;
			}

			return bRes;
		}
		
		/// <summary>
		/// 测试用户名是否合法
		/// </summary>
		private bool IsValidUsername(string strUsername)
		{
			// Three to fifteen word characters, e.g. "ab" fails and "abc_1" passes; \w also admits
			// non-ASCII letters.
			return Regex.IsMatch(strUsername, "^(\\w{3,15})$");
		}
	}
}
