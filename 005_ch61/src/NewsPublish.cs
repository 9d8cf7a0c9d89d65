/*
 * Exposes news, user and panel-position data as web methods; each one wraps a single SQL Server
 * stored procedure, except GetRecordPosition, which runs an inline parameterized query. The
 * constructor builds one connection and a set of preconfigured command objects that all share it.
 * Every method opens that connection, assigns the command's parameter values, executes, and closes
 * the connection in a finally block, so it is released even when the call fails. Write methods
 * turn the procedure's return code into their result, where 0 means success. Connection and
 * commands are instance fields, so one instance should handle one call at a time.
 */
using System;
using System.ComponentModel;
using System.Data;
using System.Web;
using System.Web.Services;
using System.Data.SqlClient;
using AjaxPro;

namespace ch61
{		
	//**********************************************************
	// Class Name : NewsPublish
	// Parent Class: System.Web.Services.WebService
	// Description : this class takes charge of 
	//               the published news and logs 
	//***********************************************************
	public class NewsPublish : System.Web.Services.WebService
	{
		/// <summary>
		/// The single connection that every command below is bound to. It stays closed between
		/// calls and each method opens and closes it itself, so opening it again while a call on
		/// the same instance is still running throws.
		/// </summary>
		private System.Data.SqlClient.SqlConnection sqlConnection;
		private System.Data.SqlClient.SqlCommand sqlCommandAddNews;
		private System.Data.SqlClient.SqlCommand sqlCommandAddUser;
		private System.Data.SqlClient.SqlCommand sqlCommandDeleteNews;
		private System.Data.SqlClient.SqlCommand sqlCommandDeleteUser;
		private System.Data.SqlClient.SqlCommand sqlCommandEditNews;
		private System.Data.SqlClient.SqlCommand sqlCommandEditUser;
		private System.Data.SqlClient.SqlCommand sqlCommandGetAllNews;
		private System.Data.SqlClient.SqlCommand sqlCommandGetNews;
		private System.Data.SqlClient.SqlCommand sqlCommandVerifyUser;
		private System.Data.SqlClient.SqlCommand sqlCommandGetAllUsers;
		private System.Data.SqlClient.SqlCommand sqlCommandRecordPosition;
		private System.ComponentModel.IContainer components = null;

		//***********************************************************************
		// Sub Name : NewsPublish
		// Input Arguments : void
		// Output Arguments : void
		// Description : the constructor of the class
		//**********************************************************************
		public NewsPublish()
		{			
			// Builds the connection from the ConnStr entry in appSettings, plus one
			// stored-procedure command per operation. Each command gets an @RETURN_VALUE parameter
			// for the procedure's return code and typed inputs such as 50-character nvarchar
			// names. The methods later look parameters up by name, so a name used there must exist
			// on its command here, or the lookup throws.
			InitializeComponent();
		}
		
		//***********************************************************************
		// Sub Name : InitializeComponent
		// Input Arguments : void
		// Output Arguments : void
		// Description :  DO not change the constructor by hand!!!!!!!!!!!
		//**********************************************************************
		private void InitializeComponent()
		{
			this.sqlConnection = new System.Data.SqlClient.SqlConnection();
			this.sqlCommandAddNews = new System.Data.SqlClient.SqlCommand();
			this.sqlCommandAddUser = new System.Data.SqlClient.SqlCommand();
			this.sqlCommandDeleteNews = new System.Data.SqlClient.SqlCommand();
			this.sqlCommandDeleteUser = new System.Data.SqlClient.SqlCommand();
			this.sqlCommandEditNews = new System.Data.SqlClient.SqlCommand();
			this.sqlCommandEditUser = new System.Data.SqlClient.SqlCommand();
			this.sqlCommandGetAllNews = new System.Data.SqlClient.SqlCommand();
			this.sqlCommandGetNews = new System.Data.SqlClient.SqlCommand();
			this.sqlCommandVerifyUser = new System.Data.SqlClient.SqlCommand();
			this.sqlCommandGetAllUsers = new System.Data.SqlClient.SqlCommand();
			this.sqlCommandRecordPosition = new System.Data.SqlClient.SqlCommand();
			// 
			// sqlConnection
			// 
			this.sqlConnection.ConnectionString = System.Configuration.ConfigurationSettings.AppSettings["ConnStr"];
			// 
			// sqlCommandAddNews
			// 
			this.sqlCommandAddNews.CommandText = "dbo.[AddNews]";
			this.sqlCommandAddNews.CommandType = System.Data.CommandType.StoredProcedure;
			this.sqlCommandAddNews.Connection = this.sqlConnection;
			this.sqlCommandAddNews.Parameters.Add(new System.Data.SqlClient.SqlParameter("@RETURN_VALUE", System.Data.SqlDbType.Int, 4, System.Data.ParameterDirection.ReturnValue, false, ((System.Byte)(0)), ((System.Byte)(0)), "", System.Data.DataRowVersion.Current, null));
			this.sqlCommandAddNews.Parameters.Add(new System.Data.SqlClient.SqlParameter("@title", System.Data.SqlDbType.NVarChar, 50));
			this.sqlCommandAddNews.Parameters.Add(new System.Data.SqlClient.SqlParameter("@content", System.Data.SqlDbType.NVarChar, 2147483647));
			// 
			// sqlCommandAddUser
			// 
			this.sqlCommandAddUser.CommandText = "dbo.[AddUser]";
			this.sqlCommandAddUser.CommandType = System.Data.CommandType.StoredProcedure;
			this.sqlCommandAddUser.Connection = this.sqlConnection;
			this.sqlCommandAddUser.Parameters.Add(new System.Data.SqlClient.SqlParameter("@RETURN_VALUE", System.Data.SqlDbType.Int, 4, System.Data.ParameterDirection.ReturnValue, false, ((System.Byte)(0)), ((System.Byte)(0)), "", System.Data.DataRowVersion.Current, null));
			this.sqlCommandAddUser.Parameters.Add(new System.Data.SqlClient.SqlParameter("@username", System.Data.SqlDbType.NVarChar, 50));
			this.sqlCommandAddUser.Parameters.Add(new System.Data.SqlClient.SqlParameter("@password", System.Data.SqlDbType.NVarChar, 50));
			// 
			// sqlCommandDeleteNews
			// 
			this.sqlCommandDeleteNews.CommandText = "dbo.[DeleteNews]";
			this.sqlCommandDeleteNews.CommandType = System.Data.CommandType.StoredProcedure;
			this.sqlCommandDeleteNews.Connection = this.sqlConnection;
			this.sqlCommandDeleteNews.Parameters.Add(new System.Data.SqlClient.SqlParameter("@RETURN_VALUE", System.Data.SqlDbType.Int, 4, System.Data.ParameterDirection.ReturnValue, false, ((System.Byte)(0)), ((System.Byte)(0)), "", System.Data.DataRowVersion.Current, null));
			this.sqlCommandDeleteNews.Parameters.Add(new System.Data.SqlClient.SqlParameter("@id", System.Data.SqlDbType.Int, 4));
			// 
			// sqlCommandDeleteUser
			// 
			this.sqlCommandDeleteUser.CommandText = "dbo.[DeleteUser]";
			this.sqlCommandDeleteUser.CommandType = System.Data.CommandType.StoredProcedure;
			this.sqlCommandDeleteUser.Connection = this.sqlConnection;
			this.sqlCommandDeleteUser.Parameters.Add(new System.Data.SqlClient.SqlParameter("@RETURN_VALUE", System.Data.SqlDbType.Int, 4, System.Data.ParameterDirection.ReturnValue, false, ((System.Byte)(0)), ((System.Byte)(0)), "", System.Data.DataRowVersion.Current, null));
			this.sqlCommandDeleteUser.Parameters.Add(new System.Data.SqlClient.SqlParameter("@username", System.Data.SqlDbType.NVarChar, 50));
			// 
			// sqlCommandEditNews
			// 
			this.sqlCommandEditNews.CommandText = "dbo.[EditNews]";
			this.sqlCommandEditNews.CommandType = System.Data.CommandType.StoredProcedure;
			this.sqlCommandEditNews.Connection = this.sqlConnection;
			this.sqlCommandEditNews.Parameters.Add(new System.Data.SqlClient.SqlParameter("@RETURN_VALUE", System.Data.SqlDbType.Int, 4, System.Data.ParameterDirection.ReturnValue, false, ((System.Byte)(0)), ((System.Byte)(0)), "", System.Data.DataRowVersion.Current, null));
			this.sqlCommandEditNews.Parameters.Add(new System.Data.SqlClient.SqlParameter("@id", System.Data.SqlDbType.Int, 4));
			this.sqlCommandEditNews.Parameters.Add(new System.Data.SqlClient.SqlParameter("@title", System.Data.SqlDbType.NVarChar, 50));
			this.sqlCommandEditNews.Parameters.Add(new System.Data.SqlClient.SqlParameter("@content", System.Data.SqlDbType.NVarChar, 2147483647));
			// 
			// sqlCommandEditUser
			// 
			this.sqlCommandEditUser.CommandText = "dbo.[EditUser]";
			this.sqlCommandEditUser.CommandType = System.Data.CommandType.StoredProcedure;
			this.sqlCommandEditUser.Connection = this.sqlConnection;
			this.sqlCommandEditUser.Parameters.Add(new System.Data.SqlClient.SqlParameter("@RETURN_VALUE", System.Data.SqlDbType.Int, 4, System.Data.ParameterDirection.ReturnValue, false, ((System.Byte)(0)), ((System.Byte)(0)), "", System.Data.DataRowVersion.Current, null));
			this.sqlCommandEditUser.Parameters.Add(new System.Data.SqlClient.SqlParameter("@username", System.Data.SqlDbType.NVarChar, 50));
			this.sqlCommandEditUser.Parameters.Add(new System.Data.SqlClient.SqlParameter("@password", System.Data.SqlDbType.NVarChar, 50));
			// 
			// sqlCommandGetAllNews
			// 
			this.sqlCommandGetAllNews.CommandText = "dbo.[GetAllNews]";
			this.sqlCommandGetAllNews.CommandType = System.Data.CommandType.StoredProcedure;
			this.sqlCommandGetAllNews.Connection = this.sqlConnection;
			this.sqlCommandGetAllNews.Parameters.Add(new System.Data.SqlClient.SqlParameter("@RETURN_VALUE", System.Data.SqlDbType.Int, 4, System.Data.ParameterDirection.ReturnValue, false, ((System.Byte)(0)), ((System.Byte)(0)), "", System.Data.DataRowVersion.Current, null));
			// 
			// sqlCommandGetNews
			// 
			this.sqlCommandGetNews.CommandText = "dbo.[GetNews]";
			this.sqlCommandGetNews.CommandType = System.Data.CommandType.StoredProcedure;
			this.sqlCommandGetNews.Connection = this.sqlConnection;
			this.sqlCommandGetNews.Parameters.Add(new System.Data.SqlClient.SqlParameter("@RETURN_VALUE", System.Data.SqlDbType.Int, 4, System.Data.ParameterDirection.ReturnValue, false, ((System.Byte)(0)), ((System.Byte)(0)), "", System.Data.DataRowVersion.Current, null));
			this.sqlCommandGetNews.Parameters.Add(new System.Data.SqlClient.SqlParameter("@id", System.Data.SqlDbType.Int, 4));
			// 
			// sqlCommandVerifyUser
			// 
			this.sqlCommandVerifyUser.CommandText = "dbo.[VerifyUser]";
			this.sqlCommandVerifyUser.CommandType = System.Data.CommandType.StoredProcedure;
			this.sqlCommandVerifyUser.Connection = this.sqlConnection;
			this.sqlCommandVerifyUser.Parameters.Add(new System.Data.SqlClient.SqlParameter("@RETURN_VALUE", System.Data.SqlDbType.Int, 4, System.Data.ParameterDirection.ReturnValue, false, ((System.Byte)(0)), ((System.Byte)(0)), "", System.Data.DataRowVersion.Current, null));
			this.sqlCommandVerifyUser.Parameters.Add(new System.Data.SqlClient.SqlParameter("@username", System.Data.SqlDbType.NVarChar, 50));
			this.sqlCommandVerifyUser.Parameters.Add(new System.Data.SqlClient.SqlParameter("@password", System.Data.SqlDbType.NVarChar, 50));
			this.sqlCommandGetAllUsers.CommandText = "dbo.[GetAllUsers]";
			this.sqlCommandGetAllUsers.CommandType = System.Data.CommandType.StoredProcedure;
			this.sqlCommandGetAllUsers.Connection = this.sqlConnection;
			this.sqlCommandGetAllUsers.Parameters.Add(new System.Data.SqlClient.SqlParameter("@RETURN_VALUE", System.Data.SqlDbType.Int, 4, System.Data.ParameterDirection.ReturnValue, false, ((System.Byte)(0)), ((System.Byte)(0)), "", System.Data.DataRowVersion.Current, null));
			// 
			// sqlCommandRecordPosition
			// 
			this.sqlCommandRecordPosition.CommandText = "dbo.[RecordPosition]";
			this.sqlCommandRecordPosition.CommandType = System.Data.CommandType.StoredProcedure;
			this.sqlCommandRecordPosition.Connection = this.sqlConnection;
			this.sqlCommandRecordPosition.Parameters.Add(new System.Data.SqlClient.SqlParameter("@RETURN_VALUE", System.Data.SqlDbType.Int, 4, System.Data.ParameterDirection.ReturnValue, false, ((System.Byte)(0)), ((System.Byte)(0)), "", System.Data.DataRowVersion.Current, null));
			this.sqlCommandRecordPosition.Parameters.Add(new System.Data.SqlClient.SqlParameter("@username", System.Data.SqlDbType.NVarChar, 50));
			this.sqlCommandRecordPosition.Parameters.Add(new System.Data.SqlClient.SqlParameter("@panelname", System.Data.SqlDbType.NVarChar, 50));
			this.sqlCommandRecordPosition.Parameters.Add(new System.Data.SqlClient.SqlParameter("@x", System.Data.SqlDbType.Int, 4));
			this.sqlCommandRecordPosition.Parameters.Add(new System.Data.SqlClient.SqlParameter("@y", System.Data.SqlDbType.Int, 4));

		}

		//******************************************************************
		// Sub Name : Dispose
		// Input Arguments : bool - disposing
		// Output Arguments : void
		// Description : Dispose component, It would be called by .net framework
		//******************************************************************
		protected override void Dispose( bool disposing )
		{
			// Disposes the designer container when there is one, then lets the web service base
			// class dispose itself. It does not touch sqlConnection, which each method has already
			// closed.
			if(disposing && components != null)
				{
					components.Dispose();
				}
			base.Dispose( disposing );
		}

		//*********************************************************
		// Method Name :GetAllNews
		// Input Arguments :void
		// Output Arguments :ds,DataSet,the dataset which store the logs of all newss
		// Description : this method will invoke the store procedure 'GetAllNews' in sqlserver database and return the DataSet
		//***********************************************************
		[WebMethod]
		public DataSet GetAllNews()                  
		{
			// The DataSet is created outside the try so that, once filled, it can be returned
			// after the finally has closed the connection; Fill adds one table for each result set
			// the procedure returns.
			DataSet ds = new DataSet();
			try
			{
				// Because the connection is opened explicitly, Fill leaves it open when it
				// finishes, and the finally block is what closes it.
				sqlConnection.Open();
				SqlDataAdapter da = new SqlDataAdapter(sqlCommandGetAllNews);
				da.Fill(ds);
			}
			catch
			{
				// The bare throw passes any database error to the caller with its original stack
				// trace, after the finally below has closed the connection; every method in this
				// class follows the same pattern.
				throw;
			}
			finally
			{
				sqlConnection.Close();
			}		
			return ds;
		}

		//*********************************************************
		// Method Name :GetNews
		// Input Arguments    :id ,int 
		// Output Arguments   :ds,DataSet,the dataset which store the news
		// Description : this method will invoke the store procedure 
	    // 'GetNews' in sqlserver database and return the DataSet
		//***********************************************************
		[WebMethod]
		public DataSet GetNews(int id)  
		{
			DataSet ds = new DataSet();
			try
			{
				sqlConnection.Open();
				// The id is written onto the shared command object and stays there until the next
				// call overwrites it, so it must be set on every call before the adapter runs the
				// command.
				sqlCommandGetNews.Parameters["@id"].Value = id;
				SqlDataAdapter da = new SqlDataAdapter(sqlCommandGetNews);
				da.Fill(ds);
			}
			catch
			{
				throw;
			}
			finally
			{
				sqlConnection.Close();
			}	
			return ds;
		}
                 
		//*********************************************************
		// Method Name : AddNews
		// Input Args	:title string         
		// Input Args	:content string 
		// Output Arguments :intNum ,the return value of the store procedure
		// Description : this method will invoke the store procedure 
	    // 'AddNews' in sqlserver database and publish a new news
		//***********************************************************
		[WebMethod]
		public int AddNews(string title , string content) 
		{	
			// -1 is only a starting value. Any failure before the assignment below is rethrown, so
			// a normal return always carries the value read from @RETURN_VALUE.
			int intNum = -1;
			try
			{
				sqlConnection.Open();
				sqlCommandAddNews.Parameters["@title"].Value = title ;
                sqlCommandAddNews.Parameters["@content"].Value = content ;
				
				// The return parameter is filled only after the procedure has run, so it must be
				// read after this call and not before.
				sqlCommandAddNews.ExecuteNonQuery();
	
				// The procedure's return code is passed through unchanged instead of being mapped
				// to a bool as in the other write methods, so the caller receives whatever integer
				// AddNews returns.
				intNum = (int)sqlCommandAddNews.Parameters["@RETURN_VALUE"].Value;
			}
			catch
			{
				throw;
			}
			finally
			{
				sqlConnection.Close();
			}	
			return intNum;
		}
                 
		//*********************************************************
		// Method Name :EditNews
		// Input Args	:id int     
		// Input Args	:title string         
		// Input Args	:content string 
		// Output Arguments :bResult ,whether edit successfully
		// Description : this method will edit the news by invoking the store 
        // procedure 'EditNews' in the sql server database
		//***********************************************************
		[WebMethod]
		public bool EditNews(int id, string title, string content) 
		{					
			bool bResult = false;
			try
			{
				sqlConnection.Open();				
				sqlCommandEditNews.Parameters["@id"].Value = id;
				sqlCommandEditNews.Parameters["@title"].Value = title ;
				sqlCommandEditNews.Parameters["@content"].Value = content ;
				
				sqlCommandEditNews.ExecuteNonQuery();
				// Success means a return code of exactly 0; any other code, for example 1, gives
				// false, while errors raised by the database arrive as exceptions instead.
				bResult = ((int)sqlCommandEditNews.Parameters["@RETURN_VALUE"].Value == 0);
			}
			catch
			{
				throw;
			}
			finally
			{
				sqlConnection.Close();
			}
			return bResult;
		}
      
		//*********************************************************
		// Method Name :DeleteNews
		// Input Args	:id int
		// Output Arguments : bResult ,whether delete successfully
		// Description : this method will delete the news by invoking the 
        // stored produre 'DeleteNews' in the sql server database
		//***********************************************************
		[WebMethod]
		public bool DeleteNews(int id) 
		{
			bool bResult = false;
			try
			{
				sqlConnection.Open();
				sqlCommandDeleteNews.Parameters["@id"].Value = id;
				
				sqlCommandDeleteNews.ExecuteNonQuery();
				// Same convention as EditNews: true only when the procedure returns 0.
				bResult = ((int)sqlCommandDeleteNews.Parameters["@RETURN_VALUE"].Value == 0);
			}
			catch
			{
				throw;
			}
			finally
			{
				sqlConnection.Close();
			}
			return bResult;
		}
                  
		//*********************************************************
		// Method Name :VerifyUser
		// Input Args	:username string
		// Input Args	:password string
		// Output Arguments :bResult ,bool
		// Description : this method will invoke the store procedure 
	    // 'VerifyUser' in the sql server database to verify whether the user is legal
		//***********************************************************
		[WebMethod]
		public bool VerifyUser(string username, string password) 
		{
			bool bResult = false;
			try 
			{
				sqlConnection.Open();
				sqlCommandVerifyUser.Parameters["@username"].Value = username;
				sqlCommandVerifyUser.Parameters["@password"].Value = password;
				
				// No rows are read, so the verdict rests entirely on the return code checked on
				// the next line.
				sqlCommandVerifyUser.ExecuteNonQuery();
				// A return code of 0 yields true and every other code yields false.
				bResult = ((int)sqlCommandVerifyUser.Parameters["@RETURN_VALUE"].Value == 0);
			} 
			catch
			{
				throw;
			}
			finally 
			{
				sqlConnection.Close();
			}
			return bResult;
		}
	
		//*********************************************************
		// Method Name :AddUser
		// Input Args	:username string
		// Input Args	:password string
		// Output Arguments :bResult ,bool
		// Description : this method will invoke the store procedure 
	    // 'AddUser' in the sql server database to adda new user
		//***********************************************************
		[WebMethod]
		public bool AddUser(string username, string password) 
		{
			bool bResult = false;
			try
			{
				sqlConnection.Open();
				sqlCommandAddUser.Parameters["@username"].Value = username;
				sqlCommandAddUser.Parameters["@password"].Value = password;
				
				sqlCommandAddUser.ExecuteNonQuery();
				// true only when AddUser returns 0; any other code becomes false.
				bResult = ((int)sqlCommandAddUser.Parameters["@RETURN_VALUE"].Value == 0);
			}
			catch
			{
				throw;
			}
			finally
			{
				sqlConnection.Close();
			}
			return bResult;		
		}

		//*********************************************************
		// Method Name :EditUser
		// Input Args	:username string
		// Input Args	:password string
		// Output Arguments :bResult bool
		// Description : this method will invoke the store procedure 
	    // 'EditUser' in the sql server database to edit the profile of the user
		//***********************************************************
		[WebMethod]
		public bool EditUser(string username, string password) 
		{
			bool bResult = false;
			try
			{
				sqlConnection.Open();
				sqlCommandEditUser.Parameters["@username"].Value = username;
				sqlCommandEditUser.Parameters["@password"].Value = password;
				
				sqlCommandEditUser.ExecuteNonQuery();
				// true only when EditUser returns 0.
				bResult = ((int)sqlCommandEditUser.Parameters["@RETURN_VALUE"].Value == 0);
			}
			catch
			{
				throw;
			}
			finally
			{
				sqlConnection.Close();
			}
			return bResult;		
		}
				
		//*********************************************************
		// Method Name :DeleteUser
		// Input Args	:username string
		// Output Arguments :bResult bool
		// Description : this method will invoke the store procedure 
	    // 'DeleteUser' in the sql server database to delete the user
		//***********************************************************
		[WebMethod]
		public bool DeleteUser(string username) 
		{
			bool bResult = false;
			try
			{
				sqlConnection.Open();
				sqlCommandDeleteUser.Parameters["@username"].Value = username;
				
				sqlCommandDeleteUser.ExecuteNonQuery();
				// true only when DeleteUser returns 0.
				bResult = ((int)sqlCommandDeleteUser.Parameters["@RETURN_VALUE"].Value == 0);
			}
			catch
			{
				throw;
			}
			finally
			{
				sqlConnection.Close();
			}
			return bResult;
		}
		
		//*********************************************************
		// Method Name :GetAllUsers
		// Input Arguments :void
		// Output Arguments :ds,DataSet,the dataset which store the logs of all users
		// Description : this method will invoke the store procedure 
	    // 'GetAllUsers' in sqlserver database and return the DataSet
		//***********************************************************
		[WebMethod]
		public DataSet GetAllUsers()                  
		{
			DataSet ds = new DataSet();
			try
			{
				sqlConnection.Open();
				SqlDataAdapter da = new SqlDataAdapter(sqlCommandGetAllUsers);
				da.Fill(ds);
			}
			catch
			{
				throw;
			}
			finally
			{
				sqlConnection.Close();
			}		
			return ds;
		}

		//*********************************************************
		// Method Name :RecordPosition			
		// Input Args	:strUsername string
		// Input Args	:strPanelName string
		// Input Args	:iX int
		// Input Args	:iY int
		// Output Arguments :bResult bool
		// Description : this method will invoke the store procedure 
		// 'RecordPosition' to record the position of the user's panel
		//***********************************************************			
		[WebMethod]
		public bool RecordPosition(string  strUsername, string  strPanelName ,int  iX , int iY) 
		{
			bool bResult = false;
			try
			{
				sqlConnection.Open();

				// GetRecordPosition reads the position back by this same username and panel name
				// pair, so both values must match exactly for a stored x and y to be found later.
				sqlCommandRecordPosition.Parameters["@username"].Value = strUsername;
				sqlCommandRecordPosition.Parameters["@panelname"].Value = strPanelName;
				sqlCommandRecordPosition.Parameters["@x"].Value = iX;
				sqlCommandRecordPosition.Parameters["@y"].Value = iY;
				
				sqlCommandRecordPosition.ExecuteNonQuery();
				// Like the other write methods, a return code of 0 is the only success.
				bResult = ((int)sqlCommandRecordPosition.Parameters["@RETURN_VALUE"].Value == 0);
			}
			catch
			{
				throw;
			}
			finally
			{
				sqlConnection.Close();
			}
			return bResult;		
		}
		
		//*********************************************************
		// Method Name :GetRecordPosition			
		// Input Args	:strUsername string
		// Input Args	:strPanelName string
		// Output Arguments :currentpos,Pos,the recorded position of the panel
		// Description : this method will read the recorded position of the user's panel
		//***********************************************************			
		[WebMethod]
		public Pos GetRecordPosition(string  strUsername, string  strPanelName)
		{
			// A new Pos starts at x 0 and y 0, and that is what the caller receives when no row
			// matches.
			Pos  currentpos = new Pos();
			try
			{
				sqlConnection.Open();
					
				// This query runs as plain text on the shared connection; the username and panel
				// name go in as typed parameters and are not spliced into the SQL string.
				SqlCommand selectCommand = sqlConnection.CreateCommand();
				selectCommand.CommandText = "SELECT xPos, yPos FROM Position WHERE username = @username AND panelname= @panelname";		
				selectCommand.Parameters.Add("@username", SqlDbType.NVarChar, 50).Value = strUsername;
				selectCommand.Parameters.Add("@panelname", SqlDbType.NVarChar, 50).Value = strPanelName;
				SqlDataReader reader = selectCommand.ExecuteReader();
				// Only the first matching row is used. xPos and yPos are read by column position
				// as 32-bit integers, so both columns must hold non-null int values.
				if(reader.Read()) {
					currentpos.x = reader.GetInt32(0);
					currentpos.y = reader.GetInt32(1);
				}								
			}
			catch
			{
				throw;
			}
			finally
			{
				sqlConnection.Close();
			}
			return currentpos ;		
		}
	}
}
