/*
 * Data carrier for one weather reading: wind level, temperature and a type code, each a plain
 * integer property. WeatherReport fills it with random values, and any field left unset stays 0.
 */
using System;
using System.ComponentModel;
using System.Web;
using System.Web.Services;
using System.Data.SqlClient;

namespace ch61
{
	//**********************************************************
	// Class Name : WeatherInfo
	// Description : this class takes charge of the Weather Information
	//***********************************************************
	public class WeatherInfo
	{
		private int _wind_lev;
		private int _temper;
		private int _type;

		public WeatherInfo()
		{
		}
		public int WindLevel { get{return _wind_lev;}set{_wind_lev=value;} }
		public int Temperature { get{return _temper;}set{_temper=value;} }
		public int Type { get{return _type;}set{_type=value;} }
	}
}
