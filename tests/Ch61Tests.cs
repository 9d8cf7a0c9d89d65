/*
 * Tests the ch61 portal's web services over plain HTTP POST and its Ajax page methods. News and
 * user records go through a full add, read, edit and delete cycle. The tests also cover long text
 * surviving the round trip, a refused insert coming back as an error, saved panel positions, and
 * weather values within fixed ranges. Post turns alternating name and value strings into a form
 * body and parses the XML reply; Rows picks out the Table elements of a returned DataSet.
 */
using System.Collections.Generic;
using System.Linq;
using System.Net.Http;
using System.Xml.Linq;
using Xunit;

namespace Tests
{
	public class Ch61Tests
	{
		/// <summary>Calls a web method by HTTP POST and returns its XML answer.</summary>
		static XElement Post(string service, string method, params string[] fields)
		{
			var form = new List<KeyValuePair<string, string>>();
			// fields must come in name and value pairs: "title", "t1", "content", "c1" gives two
			// form fields.
			for (int i = 0; i < fields.Length; i += 2)
				form.Add(new KeyValuePair<string, string>(fields[i], fields[i + 1]));
			HttpResponseMessage res = new Web().Send("/ch61/src/" + service + ".asmx/" + method, new FormUrlEncodedContent(form));
			// .Result blocks until the body is read, and the reply must be a single XML element,
			// or Parse throws.
			return XElement.Parse(res.Content.ReadAsStringAsync().Result);
		}

		static string News(string method, params string[] fields)
		{
			// Value joins all the text inside the reply, which for these methods is one word or
			// number, such as "true" or the new id.
			return Post("NewsPublish", method, fields).Value;
		}

		static XElement[] Rows(XElement ds)
		{
			// Descendants finds Table elements at any depth of the returned DataSet.
			return ds.Descendants("Table").ToArray();
		}

		[Fact]
		public void NewsAddGetEditListDelete()
		{
			string id = News("AddNews", "title", "t1", "content", "c1");
			Assert.True(int.Parse(id) > 0);
			XElement news = Rows(Post("NewsPublish", "GetNews", "id", id)).Single();
			Assert.Equal("t1", (string)news.Element("title"));
			Assert.Equal("c1", (string)news.Element("content"));
			Assert.Equal("true", News("EditNews", "id", id, "title", "t2", "content", "c2"));
			Assert.Equal("t2", (string)Rows(Post("NewsPublish", "GetNews", "id", id)).Single().Element("title"));
			Assert.Contains(Rows(Post("NewsPublish", "GetAllNews")), r => (string)r.Element("id") == id && (string)r.Element("content") == "c2");
			Assert.Equal("true", News("DeleteNews", "id", id));
			// Deleting or editing an id that is already gone answers false rather than failing.
			Assert.Equal("false", News("DeleteNews", "id", id));
			Assert.Equal("false", News("EditNews", "id", id, "title", "t3", "content", "c3"));
			Assert.Empty(Rows(Post("NewsPublish", "GetNews", "id", id)));
		}

		[Fact]
		public void LongContentComesBackWhole()
		{
			string content = string.Concat(Enumerable.Range(0, 1000).Select(i => "新闻" + i));
			string id = News("AddNews", "title", "long", "content", content);
			Assert.Equal(content, (string)Rows(Post("NewsPublish", "GetNews", "id", id)).Single().Element("content"));
		}

		[Fact]
		public void RefusedStatementIsAnError()
		{
			// Position.username is NOT NULL: PostgreSQL refuses, the stand-in answers an ERROR and the SqlException reaches the caller.
			Web web = new Web();
			// The JSON body leaves out strUsername; the answer's value is null, and its error text
			// starts with PostgreSQL's code 23502.
			string text = web.Send("/ch61/ajaxpro/ch61.Main,ch61.ashx", new StringContent("{\"strPanelName\":\"news\",\"iX\":1,\"iY\":2}"), "RecordPosition").Content.ReadAsStringAsync().Result;
			Assert.StartsWith("{\"value\":null,\"error\":\"23502: null value in column", text);
			Assert.Equal(true, web.Ajax("ch61", "ch61.Main", "RecordPosition", new { strUsername = "u3", strPanelName = "news", iX = 1, iY = 2 }));
		}

		[Fact]
		public void Users()
		{
			Assert.Equal("true", News("AddUser", "username", "u1", "password", "p1"));
			// A second AddUser with the same name answers false.
			Assert.Equal("false", News("AddUser", "username", "u1", "password", "p1"));
			Assert.Equal("true", News("VerifyUser", "username", "u1", "password", "p1"));
			Assert.Equal("false", News("VerifyUser", "username", "u1", "password", "bad"));
			Assert.Equal("true", News("EditUser", "username", "u1", "password", "p2"));
			Assert.Equal("true", News("VerifyUser", "username", "u1", "password", "p2"));
			Assert.Equal("false", News("VerifyUser", "username", "u1", "password", "p1"));
			Assert.Contains(Rows(Post("NewsPublish", "GetAllUsers")), r => (string)r.Element("username") == "u1");
			Assert.Equal("true", News("DeleteUser", "username", "u1"));
			Assert.Equal("false", News("DeleteUser", "username", "u1"));
			Assert.Equal("false", News("EditUser", "username", "u1", "password", "p3"));
		}

		[Fact]
		public void PanelPositions()
		{
			// The x and y elements of GetRecordPosition's reply are in the tempuri.org namespace,
			// whereas News reads Value and so ignores namespaces.
			XNamespace ns = "http://tempuri.org/";
			Assert.Equal("true", News("RecordPosition", "strUsername", "u1", "strPanelName", "news", "iX", "10", "iY", "20"));
			XElement pos = Post("NewsPublish", "GetRecordPosition", "strUsername", "u1", "strPanelName", "news");
			Assert.Equal("10", (string)pos.Element(ns + "x"));
			Assert.Equal("20", (string)pos.Element(ns + "y"));
			// Recording again for the same user and panel replaces the position: x reads 30
			// afterwards.
			Assert.Equal("true", News("RecordPosition", "strUsername", "u1", "strPanelName", "news", "iX", "30", "iY", "40"));
			pos = Post("NewsPublish", "GetRecordPosition", "strUsername", "u1", "strPanelName", "news");
			Assert.Equal("30", (string)pos.Element(ns + "x"));
			pos = Post("NewsPublish", "GetRecordPosition", "strUsername", "u1", "strPanelName", "never");
			// A panel that was never recorded gives 0 and 0, not an error.
			Assert.Equal("0", (string)pos.Element(ns + "x"));
			Assert.Equal("0", (string)pos.Element(ns + "y"));
		}

		[Fact]
		public void WeatherReport()
		{
			XNamespace ns = "http://tempuri.org/";
			// Checked over twenty calls, so every answer, not just one, must stay within its
			// range.
			for (int i = 0; i < 20; i++)
			{
				XElement w = Post("WeatherReport", "GetWeatherInfo");
				Assert.InRange((int)w.Element(ns + "WindLevel"), 1, 11);
				Assert.InRange((int)w.Element(ns + "Temperature"), -20, 49);
				Assert.InRange((int)w.Element(ns + "Type"), 0, 3);
			}
		}

		[Fact]
		public void PortalPageCallsTheServices()
		{
			Web web = new Web();
			string id = News("AddNews", "title", "portal", "content", "on the page");
			// The Ajax row gives id as an object rather than the XML string, so it is compared
			// through ToString.
			Assert.Contains(Web.Rows(web.Ajax("ch61", "ch61.Main", "GetAllNews")), r => r["id"].ToString() == id && (string)r["title"] == "portal");
			var w = (Dictionary<string, object>)web.Ajax("ch61", "ch61.Main", "GetWeatherInfo");
			Assert.InRange((int)w["WindLevel"], 1, 11);
			Assert.Equal(true, web.Ajax("ch61", "ch61.Main", "RecordPosition", new { strUsername = "u2", strPanelName = "weather", iX = 5, iY = 6 }));
			var pos = (Dictionary<string, object>)web.Ajax("ch61", "ch61.Main", "GetRecordPosition", new { strUsername = "u2", strPanelName = "weather" });
			// Through Ajax, x and y come back as the ints 5 and 6, not as text.
			Assert.Equal(5, pos["x"]);
			Assert.Equal(6, pos["y"]);
			Assert.Contains("src=\"/ch61/ajaxpro/ch61.Main,ch61.ashx\"", web.Get("/ch61/src/main.aspx"));
		}
	}
}
