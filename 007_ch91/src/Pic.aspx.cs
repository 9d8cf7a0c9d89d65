/*
 * Crops a rectangle from image/big.jpg and sends it as a JPEG; the edge-strip URLs built in Maps
 * point here. Query values l, t, w and h give the source left, top, width and height, defaulting
 * to 0, 0, 100 and 100.
 */
using System;
using System.Drawing;
using System.Drawing.Drawing2D;
using System.Drawing.Imaging;
using System.IO;
using System.Web;
using System.Web.SessionState;
using System.Web.UI;
using System.Web.UI.WebControls;
using System.Web.UI.HtmlControls;

namespace ch91
{
	public class Pic : System.Web.UI.Page
	{
		private void Page_Load(object sender, System.EventArgs e)
		{
			string load_path=Server.MapPath("image/big.jpg");
			int x=0,y=0,width=100,height=100;
			if (Request.QueryString["l"]!=null)
				x=System.Convert.ToInt32(Request.QueryString["l"]);

			if (Request.QueryString["t"]!=null)
				y=System.Convert.ToInt32(Request.QueryString["t"]);

			if (Request.QueryString["w"]!=null)
				width=System.Convert.ToInt32(Request.QueryString["w"]);

			if (Request.QueryString["h"]!=null)
				height=System.Convert.ToInt32(Request.QueryString["h"]);
			//装载图片

			System.Drawing.Image img=new Bitmap(load_path);
			// Width and height are capped at the source image size, so w=600 on a 500-pixel-wide
			// source gives a 500-pixel crop. The l and t values are not adjusted.
			if (width>img.Width)
				width=img.Width;
			if (height>img.Height)
				height=img.Height;
			Rectangle cloneRect =new Rectangle(0,0,width,height);
			Rectangle cloneRect1 =new Rectangle(x,y,width,height);

			Bitmap img2=new Bitmap(width,height);
			Graphics g=Graphics.FromImage(img2);
			g.SmoothingMode = SmoothingMode.HighSpeed;
			g.CompositingQuality= CompositingQuality.HighSpeed;
			// Copies the source region at (x,y) to the destination origin pixel for pixel, since
			// both rectangles have the same size.
			g.DrawImage(img, cloneRect,cloneRect1,GraphicsUnit.Pixel);
			g.Dispose();
			img.Dispose();
			using (MemoryStream ms = new MemoryStream()) 
			{
				img2.Save(ms, ImageFormat.Jpeg);
				Response.ClearContent();
				Response.ContentType = "image/jpeg";
				Response.BinaryWrite(ms.ToArray());
			}
			img2.Dispose();

			Response.Flush (  );
			// Ends the response so nothing from the page markup follows the image bytes.
			Response.End ();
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
	}
}
