/*
 * Page class that acts as the browser's entry point to the services. On every load it registers
 * itself with AjaxPro, which makes its AjaxMethod members callable from the page's client script.
 * Each of those members creates a fresh NewsPublish or WeatherReport and forwards the call to it,
 * returning that object's result unchanged. Exceptions raised by the services pass straight
 * through to the caller.
 */
using System;
using System.ComponentModel;
using System.Data;
using System.Web;
using System.Web.SessionState;
using System.Web.UI;
using System.Web.UI.WebControls;
using System.Web.UI.HtmlControls;
using AjaxPro;

namespace ch61
{	
	//**********************************************************
	// Class Name : Main
	// Parent Class: System.Web.UI.Page
	// Description : The program is the page of the system. 
	//							It is also the User Control container
	//***********************************************************

	public class Main : System.Web.UI.Page
	{	

		#region Web Form Designer generated code		
		private void Page_Load(object sender, System.EventArgs e)
		{
			// Registration emits the client-side script for Main's AjaxMethod members into this
			// page's output. It has to run on each request that renders the page, or the script
			// cannot call them.
			Utility.RegisterTypeForAjax(typeof(Main));
		}

		protected override void OnInit(EventArgs e)
		{
			// InitializeComponent attaches Page_Load to the Load event, so it must run during
			// init, before the page reaches its load stage.
			InitializeComponent();
			base.OnInit(e);
		}
		
		private void InitializeComponent()
		{    
			this.Load += new System.EventHandler(this.Page_Load);
		}
		#endregion

		//*********************************************************
		// Method Name :GetAllNews
		// Input Arguments :void
		// Output Arguments :ds,DataSet,the dataset which store the logs of all newss
		// Description : this method will invoke the method in newspublish class
		//              get all the logs of newss
		//***********************************************************
		[AjaxMethod()]
		public DataSet GetAllNews()                  
		{   
			// A new NewsPublish on every call gives each request its own connection and command
			// objects, so two requests never share them.
			NewsPublish newspublish = new NewsPublish();
			return newspublish.GetAllNews();
		}

		//*********************************************************
		// Method Name :GetWeatherInfo
		// Input Arguments :void
		// Output Arguments :weatherinfo,the instance of the class WeatherInfo
		// Description : the method will invoke the method of GetWeatherInfo in class WeatherReport
		//              and return the weather information.
		//***********************************************************
		[AjaxMethod()]
		public WeatherInfo GetWeatherInfo()           
		{	
			// A new WeatherReport, and with it a new Random, is built on every call; the values
			// follow the ranges set in WeatherReport.GetWeatherInfo.
			WeatherReport weather  = new WeatherReport();
			return weather.GetWeatherInfo();
		}
   
		//*********************************************************
		// Method Name :RecordPosition
		// Input Arguments :the four arguments:the user name ,the panel name and the position of the x and y
		// Output Arguments :flag,bool
		// Description : this method will invoke the method in newspublish class
		//              to record the position of the panel
		//***********************************************************
		[AjaxMethod()] 
		public bool  RecordPosition(string  strUsername ,string strPanelName ,int iX , int iY) 
		{	
			// Returns true only when the RecordPosition procedure reports 0.
			NewsPublish newspublish = new NewsPublish();
			return newspublish.RecordPosition(strUsername ,strPanelName ,iX , iY) ;
		}
 
		//*********************************************************
		// Method Name :GetRecordPosition
		// Input Arguments :two string arguments
		// Output Arguments :Pos,the instance of pos class.it have xpoint and y point of panel
		// Description : this method will invoke the method in newspublish class
		//              to get the recorded position of the panel
		//***********************************************************
		[AjaxMethod()] 
		public Pos  GetRecordPosition(string  strUsername ,string strPanelName)
		{
			// When nothing is stored for this username and panel name, the client receives a Pos
			// with x 0 and y 0.
			NewsPublish newspublish = new NewsPublish();
			return newspublish.GetRecordPosition(strUsername ,strPanelName) ;
		}
	}
}
