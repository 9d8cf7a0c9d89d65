/*
 * Tests the ch91 map page. GetMapInfo covers a 500x500 view with 100-pixel tiles and adds Pic.aspx
 * strips where the view does not start on a tile edge. GetPosInfo names the nearest place within
 * range. Pic.aspx cuts a JPEG region of a given size from the big map.
 */
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Drawing.Imaging;
using System.IO;
using System.Linq;
using System.Net;
using Xunit;

namespace Tests
{
	public class Ch91Tests
	{
		static Dictionary<string, object>[] MapInfo(int x, int y)
		{
			return Web.List(new Web().Ajax("ch91", "ch91.Maps", "GetMapInfo", new { x, y }));
		}

		[Fact]
		public void AlignedViewIsTwentyFiveTiles()
		{
			var imgs = MapInfo(0, 0);
			// At x=0, y=0 the view is a 5x5 grid of 100-pixel tiles, the last at l=400, t=400.
			Assert.Equal(25, imgs.Length);
			Assert.Equal("small/l=0&t=0&w=100&h=100.jpg", imgs[0]["URL"]);
			Assert.Equal(0, imgs[0]["LEFT"]);
			Assert.Equal(0, imgs[0]["TOP"]);
			Assert.Equal("small/l=400&t=400&w=100&h=100.jpg", imgs[24]["URL"]);

			// The tile at that URL, relative to Maps.aspx, is served though its path holds '&'.
			string tile = Path.Combine(AppDomain.CurrentDomain.BaseDirectory, "../../007_ch91/src", (string)imgs[0]["URL"]);
			Directory.CreateDirectory(Path.GetDirectoryName(tile));
			using (Bitmap img = new Bitmap(100, 100))
				img.Save(tile, ImageFormat.Jpeg);
			try
			{
				var res = new Web().Send("/ch91/src/" + imgs[0]["URL"]);
				Assert.Equal(HttpStatusCode.OK, res.StatusCode);
				Assert.Equal("image/jpeg", res.Content.Headers.ContentType.MediaType);
			}
			finally
			{
				File.Delete(tile);
			}
		}

		/// <summary>
		/// x=26 moves the view to map pixel 130 (x*5, as the l check shows). The view spans 130 to
		/// 630, so whole tiles fit from 200 to 600: four columns by five rows gives 20 tiles, plus
		/// a 70-pixel strip on the left and a 30-pixel strip on the right. With both offsets at 26
		/// it is 4x4 tiles and four strips.
		/// </summary>
		[Theory]
		[InlineData(26, 0, 20, 2)]
		[InlineData(0, 26, 20, 2)]
		[InlineData(26, 26, 16, 4)]
		public void UnalignedViewAddsStripsThatCoverIt(int x, int y, int tiles, int strips)
		{
			var imgs = MapInfo(x, y);
			Assert.Equal(tiles, imgs.Count(i => ((string)i["URL"]).StartsWith("small/")));
			Assert.Equal(strips, imgs.Count(i => ((string)i["URL"]).StartsWith("Pic.aspx?")));
			// Every pixel of the 500x500 view is covered exactly once.
			int area = 0;
			foreach (var i in imgs)
			{
				var q = System.Web.HttpUtility.ParseQueryString((string)i["ID"]);
				int w = int.Parse(q["w"]), h = int.Parse(q["h"]);
				// Each image's ID query holds its map region, whose l and t must equal the view
				// offset (x*5, y*5) plus the image's place on screen.
				Assert.Equal(x * 5 + (int)i["LEFT"], int.Parse(q["l"]));
				Assert.Equal(y * 5 + (int)i["TOP"], int.Parse(q["t"]));
				Assert.InRange((int)i["LEFT"] + w, 1, 500);
				Assert.InRange((int)i["TOP"] + h, 1, 500);
				area += w * h;
			}
			Assert.Equal(500 * 500, area);
		}

		/// <summary>
		/// Points 20 below and 15 to the right of (100,100) still give 火车站, 25 to the right gives
		/// 博物馆, and 30 below gives an empty string.
		/// </summary>
		[Theory]
		[InlineData(100, 100, "火车站")]
		[InlineData(100, 120, "火车站")]
		[InlineData(115, 100, "火车站")]
		[InlineData(125, 100, "博物馆")]
		[InlineData(100, 130, "")]
		public void NearestPlaceWithinThirty(int x, int y, string place)
		{
			Assert.Equal(place, new Web().Ajax("ch91", "ch91.Maps", "GetPosInfo", new { x, y }));
		}

		/// <summary>
		/// No query gives the default 100x100, and a width of 5000 is cut to 1000.
		/// </summary>
		[Theory]
		[InlineData("?l=100&t=200&w=300&h=50", 300, 50)]
		[InlineData("", 100, 100)]
		[InlineData("?l=0&t=0&w=5000&h=10", 1000, 10)]
		public void PicCutsTheBigMap(string query, int width, int height)
		{
			var res = new Web().Send("/ch91/src/Pic.aspx" + query);
			Assert.Equal("image/jpeg", res.Content.Headers.ContentType.MediaType);
			using (var img = new System.Drawing.Bitmap(res.Content.ReadAsStreamAsync().Result))
			{
				Assert.Equal(width, img.Width);
				Assert.Equal(height, img.Height);
			}
		}
	}
}
