/*
 * Checks that Verify.aspx answers a post-back carrying IsCallBack with only a one-character code
 * for the user name, and renders the full page otherwise.
 */
using Xunit;

namespace Tests
{
	public class Ch32Tests
	{
		const string Page = "/ch32/src/Verify.aspx";

		[Fact]
		public void CallBackAnswersTheCodeAlone()
		{
			Web web = new Web();
			string page = web.Get(Page);
			// The codes are 1 for the two-letter name, 2 for Tom and 0 for newuser1.
			Assert.Equal("1", web.PostBack(Page, page, "IsCallBack", "1", "tbUsername", "ab"));
			Assert.Equal("2", web.PostBack(Page, page, "IsCallBack", "1", "tbUsername", "Tom"));
			Assert.Equal("0", web.PostBack(Page, page, "IsCallBack", "1", "tbUsername", "newuser1"));
		}

		[Fact]
		public void PostBackWithoutCallBackRendersThePage()
		{
			Web web = new Web();
			string page = web.PostBack(Page, web.Get(Page), "tbUsername", "Tom");
			Assert.Contains("id=\"lblMessage\"", page);
		}
	}
}
