/*
 * Runs the SplitPic form's output handler on a 250x230 picture of nine coloured 100-pixel squares.
 * It checks that only whole 100x100 tiles are written, as JPEG files named by their left and top,
 * each keeping its square's colour.
 */
using System;
using System.Drawing;
using System.IO;
using System.Reflection;
using System.Windows.Forms;
using Xunit;

namespace Tests
{
	public class SplitPicTests
	{
		static readonly Color[,] colors = { { Color.Red, Color.Lime, Color.Blue }, { Color.Yellow, Color.Cyan, Color.Magenta }, { Color.Black, Color.Gray, Color.Orange } };

		[Fact]
		public void OutputCutsWholeTilesNamedAsMapsExpects()
		{
			string dir = Path.Combine(Path.GetTempPath(), "splitpic-" + Guid.NewGuid().ToString("N")), tiles = Path.Combine(dir, "tiles");
			Directory.CreateDirectory(tiles);
			string source = Path.Combine(dir, "source.png");
			using (Bitmap picture = new Bitmap(250, 230))
			using (Graphics g = Graphics.FromImage(picture))
			{
				// Squares in the third row and column reach past 250x230 and are clipped; only the
				// 2x2 squares that fit whole become tiles.
				for (int row = 0; row < 3; row++)
					for (int col = 0; col < 3; col++)
						using (Brush brush = new SolidBrush(colors[row, col]))
							g.FillRectangle(brush, col * 100, row * 100, 100, 100);
				picture.Save(source, System.Drawing.Imaging.ImageFormat.Png);
			}

			Type type = typeof(SplitPic.Form1);
			using (Form form = (Form)Activator.CreateInstance(type))
			{
				Field(form, "tbSource").Text = source;
				Field(form, "tbDestPath").Text = tiles;
				// The private click handler is invoked by reflection once the text boxes are
				// filled in, as a click would do.
				type.GetMethod("btnOutput_Click", BindingFlags.NonPublic | BindingFlags.Instance).Invoke(form, new object[] { null, EventArgs.Empty });
			}

			// A 250x230 picture holds two whole tiles in each direction, so there are four files;
			// the 50- and 30-pixel remainders are dropped.
			Assert.Equal(4, Directory.GetFiles(tiles).Length);
			for (int row = 0; row < 2; row++)
				for (int col = 0; col < 2; col++)
					using (Bitmap tile = new Bitmap(Path.Combine(tiles, string.Format("l={0}&t={1}&w=100&h=100.jpg", col * 100, row * 100))))
					{
						Assert.Equal(new Size(100, 100), tile.Size);
						Assert.Equal(System.Drawing.Imaging.ImageFormat.Jpeg, tile.RawFormat);
						// JPEG is lossy: each channel comes back within a few steps of the source colour.
						foreach (Point p in new[] { new Point(1, 1), new Point(50, 50), new Point(98, 98) })
						{
							Color c = tile.GetPixel(p.X, p.Y), e = colors[row, col];
							Assert.True(Math.Abs(c.R - e.R) + Math.Abs(c.G - e.G) + Math.Abs(c.B - e.B) <= 12, e + " but " + c);
						}
					}
			Directory.Delete(dir, true);
		}

		static TextBox Field(Form form, string name)
		{
			// The text boxes are private fields found by name; if a name is not found, GetField
			// returns null and this line throws.
			return (TextBox)form.GetType().GetField(name, BindingFlags.NonPublic | BindingFlags.Instance).GetValue(form);
		}
	}
}
