using System;
using System.Data;
using System.Data.SqlClient;
using System.Web;
using System.Web.SessionState;
using System.Web.UI;
using System.Web.UI.WebControls;
using System.Web.UI.HtmlControls;
using System.Xml;
using AjaxPro;

namespace ch73
{
	public class Search : System.Web.UI.Page
	{
		/// <summary>
		/// Registration runs on every load so the page emits the AjaxPro client proxy for the
		/// methods marked AjaxMethodAttribute.
		/// </summary>
		private void Page_Load(object sender, System.EventArgs e)
		{
			// ページ内のクラスをAjaxで使用するよう登録します。
			AjaxPro.Utility.RegisterTypeForAjax(typeof(Search));
		}

		#region Web フォーム デザイナで生成されたコード
		override protected void OnInit(EventArgs e)
		{
			//
			// CODEGEN: この呼び出しは、ASP.NET Web フォーム デザイナで必要です。
			//
			InitializeComponent();
			base.OnInit(e);
		}
		
		/// <summary>
		/// デザイナ サポートに必要なメソッドです。
		/// このメソッドの内容をコード エディタで変更しないでください。
		/// </summary>
		private void InitializeComponent()
		{    
			this.Load += new System.EventHandler(this.Page_Load);
		}
		#endregion

		/// <summary>
		/// 指定された単語を含む検索結果をXMLで返します。
		/// </summary>
		/// <param name="strWord">検索するキーワード</param>
		/// <returns>検索結果をXMLで返します。</returns>
		[AjaxMethodAttribute]
		public string GetResultXml(string strWord)
		{
			// SqlConnectionインスタンス生成
			// ConnectionString: 接続に使用する文字列です。Web.configから読み込みます。
			SqlConnection sqlConnection = new SqlConnection(System.Configuration.ConfigurationSettings.AppSettings["ConnectionString"]);

			// SqlCommandインスタンス生成
			SqlCommand sqlCommand = sqlConnection.CreateCommand();
			// DBから取得するSQLを生成
			sqlCommand.CommandText = "SELECT id, title, author FROM Article WHERE title LIKE '%' + @word + '%'";
			// A null keyword becomes an empty string, so the LIKE pattern is '%%' and every
			// article matches. The keyword is bound as a parameter, but % and _ inside it still
			// act as LIKE wildcards.
			sqlCommand.Parameters.Add("@word", SqlDbType.NVarChar).Value = strWord == null ? string.Empty : strWord;

			// 結果を格納するデータセットのスキーマを生成
			DataSet resultDataSet = new DataSet("ArticleDataSet");

			// 接続時の例外を補足する
			try
			{
				// データアダプターのコンストラクタサンプルです
				// sqlCommand: 実行するDBコマンドを渡す
				SqlDataAdapter sqlDA = new SqlDataAdapter(sqlCommand);
				// SQLの結果を取得してデータセットに結果を格納
				sqlDA.Fill(resultDataSet);
			}
				
			// 例外処理の捕捉を行う
			catch (SqlException)
			{
				// 今回は何も処理しません
			}
			// 終了時にDBの接続を閉じる
			finally
			{
				// SqlDataAdapter.Fill opens and closes the connection itself when it starts
				// closed, so this Close only matters if Fill threw after opening; calling Close on
				// a closed connection is harmless.
				sqlConnection.Close();
			}

			// XMLの形で文字列に出力する
			// 今回は戻り値としてそのままXMLを返します
			return resultDataSet.GetXml();
		}

		/// <summary>
		/// XSLTスタイルシートをXMLで返します。
		/// </summary>
		/// <returns>XSLTスタイルシートを返します。</returns>
		[AjaxMethodAttribute]
		public string GetXsl()
		{
			XmlDocument xmlXsl = new XmlDocument();
			//XSLTファイルのパスを絶対パスに変換
			string strXslPath = Server.MapPath("../xsl/trans.xslt");

			//XSLファイルを読み込む
			xmlXsl.Load(strXslPath);

			// InnerXml keeps the XML declaration and the comment before the stylesheet, so the
			// caller receives the whole file as a string.
			return xmlXsl.InnerXml;
		}

		/// <summary>
		/// 指定された単語を含む検索結果を整数値で返します。
		/// </summary>
		/// <param name="strWord">検索するキーワード</param>
		/// <returns>検索結果を整数値で返します。</returns>
		[AjaxMethodAttribute]
		public int GetResultCount(string strWord)
		{
			int ret = 0;
			// SqlConnectionインスタンス生成
			// ConnectionString: 接続に使用する文字列です。Web.configから読み込みます。
			SqlConnection sqlConnection = new SqlConnection(System.Configuration.ConfigurationSettings.AppSettings["ConnectionString"]);

			// SqlCommandインスタンス生成
			SqlCommand sqlCommand = sqlConnection.CreateCommand();
			// DBから取得するSQLを生成
			sqlCommand.CommandText = "SELECT COUNT(id) FROM Article WHERE title LIKE '%' + @word + '%'";
			// Same null-to-empty rule as GetResultXml, so both methods count and list the same
			// rows for the same keyword.
			sqlCommand.Parameters.Add("@word", SqlDbType.NVarChar).Value = strWord == null ? string.Empty : strWord;

			// 接続時の例外を補足する
			try
			{
				// データベースに接続を開始
				sqlConnection.Open();
				// sqlCommandのExecuteScalarメソッドを使って結果をオブジェクトで受け取る
				ret = Convert.ToInt32(sqlCommand.ExecuteScalar());
			}
				
			// 例外処理の捕捉を行う
			catch (SqlException)
			{
				// 今回は何も処理しません
			}
			// 終了時にDBの接続を閉じる
			finally
			{
				sqlConnection.Close();
			}

			// Stays 0 when a SqlException is caught, so a database failure looks the same to the
			// caller as zero matches.
			return ret;
		}
	}
}
