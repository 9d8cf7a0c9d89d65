/*
 * Plain holder for a panel's x and y coordinates, filled by GetRecordPosition; both stay 0 when no
 * position is found.
 */
using System.ComponentModel;
using System.Web;
using System.Web.Services;
using System.Data.SqlClient;

namespace ch61
{
	//**********************************************************
	// Class Name : Pos
	//Description : this class is to store the position of the panel 
	//***********************************************************	
	public class Pos
	{
		private int _x;
		private int _y;
	
		public int x { get{return _x;}set{_x = value;}}
		public int y { get{return _y;}set{_y = value;}}
	}
}
