/*
 * Drives the ch111 chat site with several Web instances, one for each logged-in user. Login
 * fetches the login page and posts its form back from that page. The Main and SendMsg Ajax methods
 * are then called as that user. The tests cover the login redirect and failure, the online list
 * and the status changes that StatusChanged signals, one-time delivery of new messages, the
 * recent-message window, and logging out.
 */
using System;
using System.Linq;
using System.Net.Http;
using Xunit;

namespace Tests
{
	public class Ch111Tests
	{
		const string LoginPage = "/ch111/src/Login.aspx", MainPage = "/ch111/src/Main.aspx";

		static string Login(Web web, string name, string password)
		{
			// ddlStatus "1" is the status the user logs in with, and CheckStatus later reports it
			// as 1.
			return web.PostBack(LoginPage, web.Get(LoginPage), "tbUsername", name, "tbPassword", password, "ddlStatus", "1", "btnLogin", "登录");
		}

		static Web LoggedIn(string name)
		{
			Web web = new Web();
			Assert.Contains("<span id=\"lblUsername\">" + name + "</span>", Login(web, name, "123"));
			return web;
		}

		static object Main(Web web, string method, object args = null)
		{
			return web.Ajax("ch111", "ch111.Main", method, args);
		}

		static string[] Online(Web web)
		{
			return Web.Rows(Main(web, "GetOnlineUserList")).Select(r => (string)r["username"]).ToArray();
		}

		[Fact]
		public void LoginGoesToMainWithTheName()
		{
			Web web = new Web();
			Login(web, "alice", "123");
			Assert.Contains("<span id=\"lblUsername\">alice</span>", web.Get(MainPage));
		}

		[Fact]
		public void WrongPasswordShowsTheMessageAndSetsNoCookie()
		{
			Web web = new Web();
			Assert.Contains("登录失败,请检查用户名和密码输入是否正确！", Login(web, "alice", "bad"));
			Assert.Empty(web.Cookies.GetCookies(new Uri(Web.Root)).Cast<System.Net.Cookie>().Where(c => c.Name == ".CH111AUTH"));
		}

		[Fact]
		public void MainWithoutLoginGoesToLogin()
		{
			HttpResponseMessage res = new Web(false).Send(MainPage);
			Assert.StartsWith(LoginPage + "?ReturnUrl=", res.Headers.Location.OriginalString);
		}

		[Fact]
		public void OnlineUsersAndStatus()
		{
			Web alice = LoggedIn("alice"), bob = LoggedIn("bob");
			Assert.Contains("alice", Online(bob));
			// A user's own name is left out of their online list.
			Assert.DoesNotContain("bob", Online(bob));
			Assert.Equal(1, Main(alice, "CheckStatus"));
			// StatusChanged is only compared before and after, so any change in its value counts
			// as the signal.
			object before = Main(bob, "StatusChanged");
			Assert.Equal(1, Main(alice, "SetUserStatus", new { strUsername = "alice", iStatus = 2 }));
			Assert.Equal(2, Main(alice, "CheckStatus"));
			Assert.NotEqual(before, Main(bob, "StatusChanged"));
			// Status 2 takes alice off bob's online list, and logging in again with status 1
			// brings her back.
			Assert.DoesNotContain("alice", Online(bob));
			before = Main(bob, "StatusChanged");
			LoggedIn("alice");
			Assert.NotEqual(before, Main(bob, "StatusChanged"));
			Assert.Contains("alice", Online(bob));
		}

		[Fact]
		public void MessagesComeOnceAndTheLastEightStay()
		{
			Web carol = LoggedIn("carol"), dave = LoggedIn("dave");
			// Reading once first clears whatever dave already had waiting, so the ten messages
			// below are the only new ones.
			Main(dave, "GetNewMessage");
			for (int i = 1; i <= 10; i++)
				carol.Ajax("ch111", "ch111.SendMsg", "SendMessage", new { strUsername = "dave", strContent = "m" + i });
			var news = Web.Rows(dave.Ajax("ch111", "ch111.SendMsg", "GetNewMessage"));
			Assert.Equal(Enumerable.Range(1, 10).Select(i => "m" + i), news.Select(r => (string)r["content"]));
			Assert.All(news, r => Assert.Equal("carol", r["sender"]));
			Assert.Empty(Web.Rows(Main(dave, "GetNewMessage")));
			var recent = Web.Rows(dave.Ajax("ch111", "ch111.SendMsg", "GetRecentMsg", new { strUsername = "carol" }));
			// Of the ten messages sent, GetRecentMsg keeps the last eight: m3 to m10, in order.
			Assert.Equal(Enumerable.Range(3, 8).Select(i => "m" + i), recent.Select(r => (string)r["content"]));
		}

		[Fact]
		public void ExitLogsOut()
		{
			Web bob = LoggedIn("bob"), dave = new Web();
			string main = Login(dave, "dave", "123");
			Assert.Contains("dave", Online(bob));
			// Posting back with __EVENTTARGET set to lbExit fires the exit link; the login page
			// comes back, and dave drops off bob's list.
			Assert.Contains("id=\"btnLogin\"", dave.PostBack(MainPage, main, "__EVENTTARGET", "lbExit"));
			Assert.DoesNotContain("dave", Online(bob));
			// After logout the final request URI carries ReturnUrl, so the main page sent the
			// request on to the login page.
			Assert.Contains("ReturnUrl", dave.Send(MainPage).RequestMessage.RequestUri.Query);
		}
	}
}
