/*
 * Serves a map viewer through AjaxPro calls from the browser. GetMapInfo splits a 500×500 view
 * whose top-left sits at map pixel (x*5, y*5) into pieces. Full 100-pixel tiles are static files
 * under small/. Where the view is off the 100-pixel grid, the edge strips are cut on demand by
 * Pic.aspx. GetPosInfo looks up the nearest labelled point in the MapInfo table. The class keeps
 * no state between calls.
 */
using System;
using System.Data;
using System.Web;
using System.Web.SessionState;
using System.Web.UI;
using System.Web.UI.WebControls;
using System.Web.UI.HtmlControls;
using System.Data.SqlClient;

namespace ch91
{
	public class Maps : System.Web.UI.Page
	{

		private void Page_Load(object sender, System.EventArgs e)
		{
			// Makes the AjaxMethod members of this class callable from the page's client script.
			AjaxPro.Utility.RegisterTypeForAjax(typeof(ch91.Maps));
		}

		#region Web 窗体设计器生成的代码
		protected override void OnInit(EventArgs e)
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
		public ImageInfo[] GetMapInfo(int x,int y)
		{
			// Tile edge in pixels. The view size 500 is written as a literal below, so the view
			// holds 500/iLen = 5 tiles per side.
			int iLen=100;
			ImageInfo[] Imgs=null;
			int iMod_W,iMod_H;
			// Each remainder tells how far the view's origin lies past a tile boundary. For
			// example, x=3 gives origin 15 and iMod_W=15, so that axis needs shifted tiles and
			// edge strips.
			iMod_W=x*5 % iLen;
			iMod_H=y*5 % iLen;
			if(iMod_W==0)
			{
				// Aligned on both axes: a plain 5×5 grid of 25 static tiles, stored row-major at
				// index i*iLength+j.
				if(iMod_H==0)
				{
					int iLength,iHeight;
					string sTmpID;
					sTmpID="";
					iLength=500/iLen;
					iHeight=500/iLen;
					Imgs=new ImageInfo[iLength*iHeight];
					for(int i=0;i<iHeight;i++)
						for(int j=0;j<iLength;j++)	
						{
							sTmpID=string.Format("l={0}&t={1}&w={2}&h={3}",x*5+(j*iLen),y*5+(i*iLen),iLen,iLen);
							Imgs[i*iLength+j]=new ImageInfo();
							Imgs[i*iLength+j].URL="small/"+sTmpID+".jpg";
							Imgs[i*iLength+j].LEFT=j*iLen;
							Imgs[i*iLength+j].TOP=i*iLen;
							Imgs[i*iLength+j].ID=sTmpID;
						}
				}
				else //生成底部的图片
				{
					// Vertical offset only. Four rows of full tiles sit shifted up by iMod_H, plus
					// two full-width strips from Pic.aspx: one of height 100-iMod_H at the top and
					// one of height iMod_H at the bottom. The array size is 5*4+2 = 22.
					int iLength,iHeight;
					string sTmpID;
					iLength=500/iLen;
					iHeight=500/iLen-1; //生成高度不足100的部分
					Imgs=new ImageInfo[iLength*iHeight+2];
					for(int i=0;i<iHeight;i++)
						for(int j=0;j<iLength;j++)	
						{
							sTmpID=string.Format("l={0}&t={1}&w={2}&h={3}",x*5+(j*iLen),y*5+((i+1)*iLen)-iMod_H,iLen,iLen);
							Imgs[i*iLength+j]=new ImageInfo();
							Imgs[i*iLength+j].URL="small/"+sTmpID+".jpg";
							Imgs[i*iLength+j].LEFT=j*iLen;
							Imgs[i*iLength+j].TOP=((i+1)*iLen)-iMod_H;
							Imgs[i*iLength+j].ID=sTmpID;
						}
					Imgs[iLength*iHeight]=new ImageInfo();
					Imgs[iLength*iHeight].URL=string.Format("Pic.aspx?l={0}&t={1}&w={2}&h={3}",x*5,y*5,500,iLen-iMod_H);
					Imgs[iLength*iHeight].LEFT=0;
					Imgs[iLength*iHeight].TOP=0;
					Imgs[iLength*iHeight].ID=string.Format("l={0}&t={1}&w={2}&h={3}",x*5,y*5,500,iLen-iMod_H);
					Imgs[iLength*iHeight+1]=new ImageInfo();
					Imgs[iLength*iHeight+1].URL=string.Format("Pic.aspx?l={0}&t={1}&w={2}&h={3}",x*5,y*5+500-iMod_H,500,iMod_H);
					Imgs[iLength*iHeight+1].LEFT=0;
					Imgs[iLength*iHeight+1].TOP=500-iMod_H;
					Imgs[iLength*iHeight+1].ID=string.Format("l={0}&t={1}&w={2}&h={3}",x*5,y*5+500-iMod_H,500,iMod_H);
				}
			}
			else
			{
				if(iMod_H==0)
				{
					// Horizontal offset only, the mirror of the case above. Four columns of tiles
					// start at LEFT 100-iMod_W. A full-height strip of width 100-iMod_W fills the
					// left and one of width iMod_W fills the right.
					int iLength,iHeight;
					string sTmpID;
					iLength=500/iLen-1;
					iHeight=500/iLen;
					Imgs=new ImageInfo[iLength*iHeight+2];
					for(int i=0;i<iHeight;i++)
						for(int j=0;j<iLength;j++)	
						{
							sTmpID=string.Format("l={0}&t={1}&w={2}&h={3}",x*5+((j+1)*iLen)-iMod_W,y*5+(i*iLen),iLen,iLen);
							Imgs[i*iLength+j]=new ImageInfo();
							Imgs[i*iLength+j].URL="small/"+sTmpID+".jpg";
							Imgs[i*iLength+j].LEFT=((j+1)*iLen)-iMod_W;
							Imgs[i*iLength+j].TOP=i*iLen;
							Imgs[i*iLength+j].ID=sTmpID;
						}
					Imgs[iLength*iHeight]=new ImageInfo();
					Imgs[iLength*iHeight].URL=string.Format("Pic.aspx?l={0}&t={1}&w={2}&h={3}",x*5,y*5,iLen-iMod_W,500);
					Imgs[iLength*iHeight].LEFT=0;
					Imgs[iLength*iHeight].TOP=0;
					Imgs[iLength*iHeight].ID=string.Format("l={0}&t={1}&w={2}&h={3}",x*5,y*5,iLen-iMod_W,500);
					Imgs[iLength*iHeight+1]=new ImageInfo();
					Imgs[iLength*iHeight+1].URL=string.Format("Pic.aspx?l={0}&t={1}&w={2}&h={3}",x*5+500-iMod_W,y*5,iMod_W,500);
					Imgs[iLength*iHeight+1].LEFT=500-iMod_W;
					Imgs[iLength*iHeight+1].TOP=0;
					Imgs[iLength*iHeight+1].ID=string.Format("l={0}&t={1}&w={2}&h={3}",x*5+500-iMod_W,y*5,iMod_W,500);
				}
				else //生成第四部分，与第一部分交叉的那一块图片
				{
					// Offset on both axes: a 4×4 tile grid plus four strips that meet without
					// overlap. With iMod_W=15 and iMod_H=40 the grid spans x 85..485 and y
					// 60..460. The top strip covers x 0..485, the bottom x 85..500, the left y
					// 60..500 and the right y 0..460.
					int iLength,iHeight;
					string sTmpID;
					iLength=500/iLen-1;
					iHeight=500/iLen-1;
					Imgs=new ImageInfo[iLength*iHeight+4];
					for(int i=0;i<iHeight;i++)
						for(int j=0;j<iLength;j++)	
						{
							sTmpID=string.Format("l={0}&t={1}&w={2}&h={3}",x*5+((j+1)*iLen)-iMod_W,y*5+((i+1)*iLen)-iMod_H,iLen,iLen);
							Imgs[i*iLength+j]=new ImageInfo();
							Imgs[i*iLength+j].URL="small/"+sTmpID+".jpg";
							Imgs[i*iLength+j].LEFT=((j+1)*iLen)-iMod_W;
							Imgs[i*iLength+j].TOP=((i+1)*iLen)-iMod_H;
							Imgs[i*iLength+j].ID=sTmpID;
						}
					Imgs[iLength*iHeight]=new ImageInfo();
					Imgs[iLength*iHeight].URL=string.Format("Pic.aspx?l={0}&t={1}&w={2}&h={3}",x*5,y*5,500-iMod_W,iLen-iMod_H);
					Imgs[iLength*iHeight].LEFT=0;
					Imgs[iLength*iHeight].TOP=0;
					Imgs[iLength*iHeight].ID=string.Format("l={0}&t={1}&w={2}&h={3}",x*5,y*5,500-iMod_W,iLen-iMod_H);

					Imgs[iLength*iHeight+1]=new ImageInfo();
					Imgs[iLength*iHeight+1].URL=string.Format("Pic.aspx?l={0}&t={1}&w={2}&h={3}",x*5+iLen-iMod_W,y*5+500-iMod_H,500-iLen+iMod_W,iMod_H);
					Imgs[iLength*iHeight+1].LEFT=iLen-iMod_W;
					Imgs[iLength*iHeight+1].TOP=500-iMod_H;
					Imgs[iLength*iHeight+1].ID=string.Format("l={0}&t={1}&w={2}&h={3}",x*5+iLen-iMod_W,y*5+500-iMod_H,500-iLen+iMod_W,iMod_H);

					Imgs[iLength*iHeight+2]=new ImageInfo();
					Imgs[iLength*iHeight+2].URL=string.Format("Pic.aspx?l={0}&t={1}&w={2}&h={3}",x*5,y*5+iLen-iMod_H,iLen-iMod_W,500-iLen+iMod_H);
					Imgs[iLength*iHeight+2].LEFT=0;
					Imgs[iLength*iHeight+2].TOP=iLen-iMod_H;
					Imgs[iLength*iHeight+2].ID=string.Format("l={0}&t={1}&w={2}&h={3}",x*5,y*5+(iLen-iMod_H),iLen-iMod_W,500-iLen+iMod_H);
					
					Imgs[iLength*iHeight+3]=new ImageInfo();
					Imgs[iLength*iHeight+3].URL=string.Format("Pic.aspx?l={0}&t={1}&w={2}&h={3}",x*5+500-iMod_W,y*5,iMod_W,500-iMod_H);
					Imgs[iLength*iHeight+3].LEFT=500-iMod_W;
					Imgs[iLength*iHeight+3].TOP=0;
					Imgs[iLength*iHeight+3].ID=string.Format("l={0}&t={1}&w={2}&h={3}",x*5+500-iMod_W,y*5,iMod_W,500-iMod_H);
				}
			}
			return Imgs;
		}


		[AjaxPro.AjaxMethod()]
		public string GetPosInfo(int x,int y)
		{
			// Search radius in pixels. The query compares squared distance against iLen*iLen =
			// 900, so no square root is needed. Unlike GetMapInfo, x and y are used unscaled.
			int iLen=30;
			string sRet="";

			SqlConnection objConn = new SqlConnection(System.Configuration.ConfigurationSettings.AppSettings["ConnectionString"]); 
			SqlCommand objCmd = objConn.CreateCommand(); 
			// Takes the single closest row strictly inside the radius. ORDER BY repeats the
			// distance expression to rank the candidates.
			objCmd.CommandText = "SELECT TOP 1 description FROM MapInfo WHERE ((xPos-@x)*(xPos-@x) + (yPos-@y)*(yPos-@y)) < @r ORDER BY ((xPos-@x)*(xPos-@x) + (yPos-@y)*(yPos-@y))"; 
			objCmd.Parameters.Add("@x", SqlDbType.Int).Value = x;
			objCmd.Parameters.Add("@y", SqlDbType.Int).Value = y;
			objCmd.Parameters.Add("@r", SqlDbType.Int).Value = iLen*iLen;
			// 数据库操作 
			try
			{
				objConn.Open(); 
				SqlDataReader dr = objCmd.ExecuteReader(); 
				
				// When no row lies within the radius, sRet stays empty. A SqlException from
				// opening or querying likewise yields an empty string.
				if (dr.Read()) 
				{ 
					sRet=dr.GetString(0);
				} 

			} 
			catch (SqlException) 
			{ 
			} 
			finally 
			{
				// Runs on success and on failure, so the connection is released either way.
				objConn.Close(); 
			} 
			return sRet;
		}
	}
}
