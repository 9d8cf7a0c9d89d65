/*
 * Exercises both ch41 autocomplete pages in the same way: the GetSearchItems Ajax method for name
 * prefixes, the search button's post-back that lists the matching employees, and the markup and
 * script that AutoComplete2 renders to connect its text box to that method.
 */
using System.Linq;
using Xunit;

namespace Tests
{
	public class Ch41Tests
	{
		[Theory]
		[InlineData("AutoComplete")]
		[InlineData("AutoComplete2")]
		public void SearchItemsAreTheFirstNamesThatStartWithTheText(string page)
		{
			var names = (System.Collections.IEnumerable)new Web().Ajax("ch41", "ch41." + page, "GetSearchItems", new { query = "MA" });
			// Duplicates are removed and the names sorted before comparing, so repeats and return
			// order don't matter; the query "MA" finding Maria and Martin shows that the prefix
			// match ignores case.
			Assert.Equal(new[] { "Maria", "Martin" }, names.Cast<string>().Distinct().OrderBy(n => n));
			Assert.Empty((System.Collections.IEnumerable)new Web().Ajax("ch41", "ch41." + page, "GetSearchItems", new { query = "zz" }));
		}

		[Theory]
		[InlineData("AutoComplete")]
		[InlineData("AutoComplete2")]
		public void SearchListsTheEmployeesOfThatFirstName(string page)
		{
			Web web = new Web();
			string path = "/ch41/src/" + page + ".aspx", form = web.Get(path);
			// A lower-case search for "maria" finds both Marias, while Martin, who shares only the
			// prefix, is not listed.
			string found = web.PostBack(path, form, "search", "maria", "btnSearch", "查找");
			Assert.Contains("Maria Sommer:", found);
			Assert.Contains("Maria Pontes:", found);
			Assert.Contains("Editor", found);
			Assert.Contains("Designer", found);
			Assert.DoesNotContain("Martin", found);
			// A search that finds employees leaves lblMessage empty; one with no match fills it
			// with the not-found message.
			Assert.Contains("<span id=\"lblMessage\"></span>", found);
			Assert.Contains("没有您要查找的员工信息！", web.PostBack(path, form, "search", "Nobody", "btnSearch", "查找"));
		}

		[Fact]
		public void AjaxTextBoxRendersThePopupWiredToThePage()
		{
			string page = new Web().Get("/ch41/src/AutoComplete2.aspx");
			Assert.Contains("<input type=\"text\" name=\"search\" id=\"search\" autocomplete=\"off\" />", page);
			Assert.Contains("src='ajax.js'", page);
			Assert.Contains("var DIV_BG_COLOR = '#EEE';", page);
			Assert.Contains("InitQueryCode('search')", page);
			Assert.Contains("var response = ch41.AutoComplete2.GetSearchItems(val);", page);
			Assert.Contains("src=\"/ch41/ajaxpro/ch41.AutoComplete2,ch41.ashx\"", page);
			Assert.Contains("function showQueryDiv(items)", new Web().Get("/ch41/src/ajax.js"));
		}
	}
}
