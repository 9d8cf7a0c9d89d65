/*
 * Splits a chosen picture into 100-pixel square tiles and saves each tile as a JPEG file. The two
 * browse buttons only fill the source and destination text boxes. The output button then reads
 * both boxes, loads the image, walks it row by row, copies each tile into a new bitmap and saves
 * it. The handlers share nothing but the text boxes' contents.
 */
using System;
using System.Drawing;
using System.ComponentModel;
using System.Windows.Forms;
using System.Drawing.Imaging;
using System.Drawing.Drawing2D;


namespace SplitPic
{
	/// <summary>
	/// Form1 的摘要说明。
	/// </summary>
	public class Form1 : System.Windows.Forms.Form
	{
		private System.Windows.Forms.OpenFileDialog openFileDialog1;
		private System.Windows.Forms.TextBox tbSource;
		private System.Windows.Forms.Button btnBrowse;
		private System.Windows.Forms.Label lblSource;
		private System.Windows.Forms.Button btnOutput;
		private System.Windows.Forms.Label lblDest;
		private System.Windows.Forms.TextBox tbDestPath;
		private System.Windows.Forms.Button btnBrowse2;
		private System.Windows.Forms.FolderBrowserDialog folderBrowserDialog1;
		/// <summary>
		/// 必需的设计器变量。
		/// </summary>
		private System.ComponentModel.Container components = null;

		public Form1()
		{
			//
			// Windows 窗体设计器支持所必需的
			//
			InitializeComponent();
		}

		/// <summary>
		/// 清理所有正在使用的资源。
		/// </summary>
		protected override void Dispose( bool disposing )
		{
			if( disposing )
			{
				if(components != null)
				{
					components.Dispose();
				}
			}
			base.Dispose( disposing );
		}

		#region Windows 窗体设计器生成的代码
		/// <summary>
		/// 设计器支持所需的方法 - 不要使用代码编辑器修改
		/// 此方法的内容。
		/// </summary>
		private void InitializeComponent()
		{
			this.openFileDialog1 = new System.Windows.Forms.OpenFileDialog();
			this.tbSource = new System.Windows.Forms.TextBox();
			this.btnBrowse = new System.Windows.Forms.Button();
			this.lblSource = new System.Windows.Forms.Label();
			this.btnOutput = new System.Windows.Forms.Button();
			this.lblDest = new System.Windows.Forms.Label();
			this.tbDestPath = new System.Windows.Forms.TextBox();
			this.btnBrowse2 = new System.Windows.Forms.Button();
			this.folderBrowserDialog1 = new System.Windows.Forms.FolderBrowserDialog();
			this.SuspendLayout();
			// 
			// tbSource
			// 
			this.tbSource.Location = new System.Drawing.Point(88, 40);
			this.tbSource.Name = "tbSource";
			this.tbSource.Size = new System.Drawing.Size(232, 21);
			this.tbSource.TabIndex = 0;
			this.tbSource.Text = "";
			// 
			// btnBrowse
			// 
			this.btnBrowse.Location = new System.Drawing.Point(344, 40);
			this.btnBrowse.Name = "btnBrowse";
			this.btnBrowse.TabIndex = 1;
			this.btnBrowse.Text = "浏览";
			this.btnBrowse.Click += new System.EventHandler(this.btnBrowse_Click);
			// 
			// lblSource
			// 
			this.lblSource.Location = new System.Drawing.Point(16, 40);
			this.lblSource.Name = "lblSource";
			this.lblSource.Size = new System.Drawing.Size(64, 23);
			this.lblSource.TabIndex = 3;
			this.lblSource.Text = "源图位置:";
			this.lblSource.TextAlign = System.Drawing.ContentAlignment.MiddleCenter;
			// 
			// btnOutput
			// 
			this.btnOutput.Location = new System.Drawing.Point(24, 168);
			this.btnOutput.Name = "btnOutput";
			this.btnOutput.TabIndex = 4;
			this.btnOutput.Text = "输出小图";
			this.btnOutput.Click += new System.EventHandler(this.btnOutput_Click);
			// 
			// lblDest
			// 
			this.lblDest.Location = new System.Drawing.Point(16, 96);
			this.lblDest.Name = "lblDest";
			this.lblDest.Size = new System.Drawing.Size(64, 23);
			this.lblDest.TabIndex = 5;
			this.lblDest.Text = "目标位置:";
			this.lblDest.TextAlign = System.Drawing.ContentAlignment.MiddleCenter;
			// 
			// tbDestPath
			// 
			this.tbDestPath.Location = new System.Drawing.Point(88, 96);
			this.tbDestPath.Name = "tbDestPath";
			this.tbDestPath.Size = new System.Drawing.Size(232, 21);
			this.tbDestPath.TabIndex = 6;
			this.tbDestPath.Text = "";
			// 
			// btnBrowse2
			// 
			this.btnBrowse2.Location = new System.Drawing.Point(344, 96);
			this.btnBrowse2.Name = "btnBrowse2";
			this.btnBrowse2.TabIndex = 7;
			this.btnBrowse2.Text = "浏览";
			this.btnBrowse2.Click += new System.EventHandler(this.btnBrowse2_Click);
			// 
			// Form1
			// 
			this.AutoScaleBaseSize = new System.Drawing.Size(6, 14);
			this.ClientSize = new System.Drawing.Size(448, 254);
			this.Controls.Add(this.btnBrowse2);
			this.Controls.Add(this.tbDestPath);
			this.Controls.Add(this.lblDest);
			this.Controls.Add(this.btnOutput);
			this.Controls.Add(this.lblSource);
			this.Controls.Add(this.btnBrowse);
			this.Controls.Add(this.tbSource);
			this.Name = "Form1";
			this.Text = "Form1";
			this.ResumeLayout(false);

		}
		#endregion

		/// <summary>
		/// 应用程序的主入口点。
		/// </summary>
		[STAThread]
		static void Main() 
		{
			Application.Run(new Form1());
		}

		private void btnBrowse_Click(object sender, System.EventArgs e)
		{
			DialogResult result = openFileDialog1.ShowDialog();
			// On cancel the text box keeps whatever path it already held.
			if(result == DialogResult.OK)
				this.tbSource.Text = openFileDialog1.FileName;
		}

		private void btnOutput_Click(object sender, System.EventArgs e)
		{
			//100x100
			int size = 100;
			//源图像
			int x = 0;
			int y = 0;
			int sx = 0;
			int sy = 0;
			//缩放后图像大小
			int p = size;
			int q = size;
			// The image is loaded before the try, so a path that cannot be loaded throws here and
			// leaves nothing to dispose.
			Image source = new Bitmap(this.tbSource.Text);
			try
			{
				// Integer division drops partial tiles. A 250x130 image gives 1 row and 2 columns,
				// so its right 50 and bottom 30 pixels are never written. An image under 100
				// pixels in either direction writes no files.
				for(int i=0; i<((source.Height)/size); i++)
				{
					sy = i * size;
					for(int j=0; j<((source.Width)/size); j++)
					{
						sx = j * size;
						// The destination rectangle stays at the tile's origin while the source
						// rectangle moves by sx and sy. Both are 100x100, so pixels are copied
						// without scaling.
						Rectangle scaledSize = new Rectangle(x,y,p,q);
						Rectangle sourceSize = new Rectangle(sx,sy,p,q);
						Bitmap scaledImage = new Bitmap(scaledSize.Width,scaledSize.Height);
						Graphics graphic =
							Graphics.FromImage(scaledImage);

						graphic.SmoothingMode =
							SmoothingMode.HighQuality;
						graphic.CompositingQuality =
							CompositingQuality.HighQuality;
						graphic.DrawImage(source, scaledSize, sourceSize,
							GraphicsUnit.Pixel);
						graphic.Dispose();
						// Argument {2} fills both w and h because tiles are square, e.g.
						// "l=200&t=100&w=100&h=100.jpg" for column 2, row 1. With no folder chosen the
						// name stays relative instead of starting at the root.
						string fileName = System.IO.Path.Combine(this.tbDestPath.Text,
							String.Format("l={0}&t={1}&w={2}&h={2}.jpg", sx, sy, size));
						scaledImage.Save(fileName, ImageFormat.Jpeg);
						scaledImage.Dispose();
					}
				}
			}
			finally
			{
				// Disposing the source releases the picture file, which the Bitmap keeps locked until
				// then, also where a tile cannot be saved.
				source.Dispose();
			}
		}

		private void btnBrowse2_Click(object sender, System.EventArgs e)
		{
			DialogResult result = folderBrowserDialog1.ShowDialog();
			// Only a confirmed choice replaces the destination path.
			if(result == DialogResult.OK)
			{
				this.tbDestPath.Text = folderBrowserDialog1.SelectedPath;
			}
		}
	}
}
