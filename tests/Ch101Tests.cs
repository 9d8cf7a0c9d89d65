/*
 * Calls the ch101 PhotoSlide page's Ajax methods and checks the result against fixed seed data:
 * the sub-categories of one category, the photos of one category, and one photo's title and
 * description. It also checks that each listed photo path is served as a JPEG.
 */
using System.Linq;
using System.Net;
using Xunit;

namespace Tests
{
	public class Ch101Tests
	{
		static object Call(string method, object args)
		{
			return new Web().Ajax("ch101", "ch101.PhotoSlide", method, args);
		}

		[Fact]
		public void SubCategoriesCarryIsLeaf()
		{
			var rows = Web.Rows(Call("GetSubCategory", new { iCategoryID = 1 }));
			Assert.Equal(new[] { "风景", "人物" }, rows.Select(r => r["CategoryName"]));
			Assert.Equal(new object[] { 2, 3 }, rows.Select(r => r["CategoryID"]));
			Assert.All(rows, r => Assert.Equal(1, r["FatherID"]));
			// Category 3 is the one marked 1, and the next query finds that it has no
			// sub-categories.
			Assert.Equal(new object[] { 0, 1 }, rows.Select(r => r["IsChild"]));
			Assert.Empty(Web.Rows(Call("GetSubCategory", new { iCategoryID = 3 })));
		}

		[Fact]
		public void PhotosOfOneCategoryOnly()
		{
			var rows = Web.Rows(Call("GetPhotoList", new { iCategoryID = 2 }));
			Assert.Equal(new[] { "photos/lake.jpg", "photos/sunset.jpg" }, rows.Select(r => r["photo_path"]));
			Assert.Equal(new object[] { 1, 2 }, rows.Select(r => r["id"]));
			// PhotoSlide shows each from ../photo_path, i.e. /ch101/photos/NAME.
			Assert.All(rows, r =>
			{
				var res = new Web().Send("/ch101/" + r["photo_path"]);
				Assert.Equal(HttpStatusCode.OK, res.StatusCode);
				Assert.Equal("image/jpeg", res.Content.Headers.ContentType.MediaType);
			});
		}

		[Fact]
		public void PhotoInfo()
		{
			var row = Web.Rows(Call("GetPhotoInfo", new { id = 3 })).Single();
			Assert.Equal("山", row["photo_title"]);
			Assert.Equal("雪后的山峰", row["photo_description"]);
			// An id with no photo gives an empty row set, not an error.
			Assert.Empty(Web.Rows(Call("GetPhotoInfo", new { id = 99 })));
		}
	}
}
