/*
 * Web service that returns a generated weather reading. GetWeatherInfo fills a new WeatherInfo
 * from the instance's Random generator, so no data source is involved and each call produces
 * fresh, independent values. The generator is the only state the service keeps between calls.
 */
using System;
using System.ComponentModel;
using System.Web;
using System.Web.Services;
using System.Data.SqlClient;

namespace ch61
{
	//**********************************************************
	// Class Name : WeatherReport
	// Parent Class: System.Web.Services.WebService
	// Description : this class takes charge of the Weather report
	//***********************************************************
	public class WeatherReport : System.Web.Services.WebService
	{
		private System.ComponentModel.IContainer components = null;
		/// <summary>
		/// Created along with the service instance and shared by every GetWeatherInfo call on it.
		/// Random is not thread-safe, so a single instance should not serve concurrent calls.
		/// </summary>
		private Random	rand = new Random();
	
		//***********************************************************************
		// Sub Name : WeatherReport
		// Input Args : void
		// Output Args : void
		// Description :  constructor of the class
		//**********************************************************************
		public WeatherReport()
		{			
			InitializeComponent();
		}
		
		//***********************************************************************
		// Sub Name : InitializeComponent
		// Input Args : void
		// Output Args : void
		// Description :  DO not change it by hand!!!!
		//**********************************************************************
		private void InitializeComponent()
		{
		}
		
		//******************************************************************
		// Sub Name : Dispose
		// Input Args : bool - disposing
		// Output Args : void
		//******************************************************************
		protected override void Dispose( bool disposing )
		{
			if(disposing && components != null)
				{
					components.Dispose();
				}
			base.Dispose( disposing );
		}

		//***********************************************************************
		// Sub Name : GetWeatherInfo
		// Input Args : void
		// Output Args : WeatherInfo  the class to describe some important information of weather
		// Description : returns randomly generated weather information
		//**********************************************************************
		[WebMethod]
		public WeatherInfo GetWeatherInfo()
		{
			WeatherInfo _temp = new WeatherInfo();
			// Next excludes its upper bound, so the wind level is always between 1 and 11.
			_temp.WindLevel	= rand.Next(1,12);
			// The temperature ranges from -20 to 49, since 50 itself is never returned.
			_temp.Temperature   = rand.Next(-20,50);
			// The type code is always 0, 1, 2 or 3; Next(0,4) never returns 4.
			_temp.Type		= rand.Next(0,4);
			
			return _temp;
		}
	}	
}
