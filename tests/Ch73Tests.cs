/*
 * Checks the ch73 search page's Ajax methods. GetResultXml returns an ArticleDataSet XML string of
 * the articles whose title contains the word in any case, and GetResultCount returns how many
 * there are. GetXsl returns a stylesheet that turns that XML into list items of title and author.
 */
using System.IO;
using System.Linq;
using System.Xml;
using System.Xml.Linq;
using System.Xml.Xsl;
using Xunit;

namespace Tests
{
	public class Ch73Tests
	{
		static object Call(string method, object args = null)
		{
			return new Web().Ajax("ch73", "ch73.Search", method, args);
		}

		[Fact]
		public void ArticlesWhoseTitleHoldsTheWordInAnyCase()
		{
			XElement ds = XElement.Parse((string)Call("GetResultXml", new { strWord = "ajax" }));
			Assert.Equal("ArticleDataSet", ds.Name.LocalName);
			// "ajax" matches both "Ajax" and "AJAX", with ids 1 and 2 in that order.
			Assert.Equal(new[] { "Ajax入門", "AJAXとXSLT" }, ds.Elements("Table").Select(t => (string)t.Element("title")));
			Assert.Equal(new[] { "1", "2" }, ds.Elements("Table").Select(t => (string)t.Element("id")));
			Assert.Equal("佐藤花子", (string)ds.Elements("Table").Last().Element("author"));
			Assert.Equal(2, Call("GetResultCount", new { strWord = "ajax" }));
		}

		[Fact]
		public void NoTitleHoldsTheWord()
		{
			Assert.Equal(0, Call("GetResultCount", new { strWord = "zzz" }));
			Assert.Empty(XElement.Parse((string)Call("GetResultXml", new { strWord = "zzz" })).Elements());
		}

		[Fact]
		public void StylesheetListsTheTitles()
		{
			XslCompiledTransform xslt = new XslCompiledTransform();
			xslt.Load(XmlReader.Create(new StringReader((string)Call("GetXsl"))));
			StringWriter html = new StringWriter();
			xslt.Transform(XmlReader.Create(new StringReader((string)Call("GetResultXml", new { strWord = "ajax" }))), null, html);
			Assert.Contains("<li>Ajax入門（山田太郎）</li>", html.ToString());
			Assert.Contains("<li>AJAXとXSLT（佐藤花子）</li>", html.ToString());
			// The ASP.NET text must not appear, so the stylesheet lists only the matched rows.
			Assert.DoesNotContain("ASP.NET", html.ToString());
		}
	}
}
