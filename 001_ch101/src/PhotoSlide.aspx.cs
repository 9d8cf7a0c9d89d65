/*
 * Lets browser script call three database lookups through AjaxPro, and each returns a DataSet.
 * GetSubCategory lists the child categories of a parent, with a leaf flag for each. GetPhotoList
 * lists photo ids and paths in a category, and GetPhotoInfo gets the title and description of one
 * photo. Each method builds its own connection from the ConnStr app setting and fills a new
 * DataSet.
 */
using System;
using System.ComponentModel;
using System.Data;
using System.Data.SqlClient;
using System.Configuration;
using System.Web;
using System.Web.SessionState;
using System.Web.UI;
using System.Web.UI.WebControls;
using System.Web.UI.HtmlControls;

using AjaxPro;

namespace ch101
{
	public class PhotoSlide : System.Web.UI.Page
	{
		Random rand = new Random();

		private void Page_Load(object sender, System.EventArgs e)
		{
			// Registering the page type on load writes the client proxy script, which the browser
			// needs in order to call the AjaxMethod members.
			AjaxPro.Utility.RegisterTypeForAjax(typeof(PhotoSlide));
		}

		#region Web Form 设计器生成的代码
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
			this.Load += new System.EventHandler(this.Page_Load);

		}
		#endregion

		[AjaxPro.AjaxMethod()]
		public DataSet GetSubCategory(int iCategoryID)
		{
			// A failed query is thrown on, so the browser gets the error instead of an empty DataSet
			// that looks like a category with no subcategories.
			DataSet ds = new DataSet();
			// The connection is created closed; Fill opens it, and the finally block closes it
			// whether the fill succeeds or throws.
			SqlConnection cnn = new SqlConnection(ConfigurationSettings.AppSettings["ConnStr"]);
			SqlCommand command = cnn.CreateCommand();
			// dbo.IsLeaf(CategoryID) is computed per row and returned as the IsChild column.
			command.CommandText = "SELECT CategoryID, CategoryName, FatherID, dbo.IsLeaf(CategoryID) as IsChild " 
				+ "FROM Category WHERE FatherID = @FatherID";
			// The id is sent as a typed parameter rather than joined into the SQL text.
			command.Parameters.Add("@FatherID", SqlDbType.Int).Value = iCategoryID;
			SqlDataAdapter adapt = new SqlDataAdapter(command);
			try
			{
				adapt.Fill(ds);
			}
			catch (SqlException)
			{
				throw;
			}
			finally
			{
				cnn.Close();				
			}
			return ds;
		}

		[AjaxPro.AjaxMethod()]
		public DataSet GetPhotoList(int iCategoryID)
		{
			DataSet ds = new DataSet();
			SqlConnection cnn = new SqlConnection(ConfigurationSettings.AppSettings["ConnStr"]);
			SqlCommand command = cnn.CreateCommand();
			// A category with no photos yields an empty table, not an error.
			command.CommandText = "SELECT id, photo_path FROM Photo WHERE photo_category_id = @CategoryID";
			command.Parameters.Add("@CategoryID", SqlDbType.Int).Value = iCategoryID;
			SqlDataAdapter adapt = new SqlDataAdapter(command);
			try
			{
				adapt.Fill(ds);
			}
			catch (SqlException)
			{
				throw;
			}
			finally
			{
				cnn.Close();				
			}
			return ds;
		}

		[AjaxPro.AjaxMethod()]
		public DataSet GetPhotoInfo(int id)
		{
			DataSet ds = new DataSet();
			SqlConnection cnn = new SqlConnection(ConfigurationSettings.AppSettings["ConnStr"]);
			SqlCommand command = cnn.CreateCommand();
			// An unknown id gives a table with no rows.
			command.CommandText = "SELECT photo_title, photo_description FROM Photo WHERE id = @id";
			command.Parameters.Add("@id", SqlDbType.Int).Value = id;
			SqlDataAdapter adapt = new SqlDataAdapter(command);
			try
			{
				adapt.Fill(ds);
			}
			catch (SqlException)
			{
				throw;
			}
			finally
			{
				cnn.Close();				
			}
			return ds;
		}
	}
}
