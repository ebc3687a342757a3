using System;
using System.IO;
using System.Net;
using mixibrowse.Http;
using mixibrowse.Object;
using Xunit;

namespace mixibrowse.Tests
{
	public class BrowseTests : TestBase
	{
		static HttpPage Download(string pathAndQuery)
		{
			HttpPage page = HttpRequestCenter.Instance.GetHttpPage(Settings.UrlPrefix + pathAndQuery);
			page.Download(HttpPageRequestType.BROWSER);
			return page;
		}

		[Fact]
		public void SignedInDownloadGivesAParsedCachedPage()
		{
			UseShippedScripts();
			StartSite();

			HttpPage login = Download("login.pl?email=taro%40example.jp&password=secret");
			HttpPage page = Download("show_friend.pl?id=3");

			Assert.Equal(HttpPageState.Redirect, login.State);
			Assert.Equal("http://mixi.jp/home.pl", login.Location);
			Assert.Equal(HttpPageState.Complete, page.State);
			Person person = Assert.IsType<Person>(page.MixiPage);
			Assert.Equal("次郎", person.Name);
			Assert.True(person.Visited);
			// Parsing also writes the person to the cache folder, here as person/3.txt.
			Assert.Contains("Name:次郎", File.ReadAllText(Path.Combine(Settings.CachePath, "person", "3.txt")));
			Assert.Empty(errors);
		}

		[Fact]
		public void MissingPageRaisesWebExceptionWithTheResponse()
		{
			StartSite();
			// Signing in first matters: signed out, any path gives top.html with 200, so only a
			// signed-in request reaches the missing no_such_page.pl.html and gets its 404.
			Download("login.pl?email=taro&password=secret");

			WebException e = Assert.Throws<WebException>(() => Download("no_such_page.pl"));

			Assert.Equal(HttpStatusCode.NotFound, ((HttpWebResponse)e.Response).StatusCode);
		}

		[Fact]
		public void ParserFailureWhileBrowsingIsLogged()
		{
			// A parser class with no Parse method, whose error the browser must report to the log.
			WriteScript("parser", "noparse.js", "class noparse { }");
			MixiBrowse.Scripts.Start();
			StartSite();

			using (System.Windows.Forms.Form form = new System.Windows.Forms.Form()) {
				mixibrowse.ui.MxWebBrowser browser = new mixibrowse.ui.MxWebBrowser(new mixibrowse.ui.Tab());
				form.Controls.Add(browser);
				form.Show();
				browser.Navigate(Settings.UrlPrefix + "home.pl");
				// Messages are pumped because the control hands its work to the form's thread; the
				// wait gives up after 20 seconds, leaving the assertion below to fail.
				PumpUntil(() => errors.Exists(error => error.Contains("Parseメソッドは存在しません")));
			}

			Assert.Contains(errors, error => error.Contains("Parseメソッドは存在しません"));
		}

		[Fact]
		public void PersonParserReadsEveryProfileField()
		{
			UseShippedScripts();

			Person person = (Person)MixiBrowse.Scripts.ParserScriptCollection.Parse(
				"http://mixi.jp/show_friend.pl?id=2", SampleHtml("show_friend.pl_id_2.html"));

			Assert.Equal("show_friend.pl?id=2", person.Url);
			Assert.Equal("花子", person.Name);
			Assert.Equal("山田 花子", person.FullName);
			Assert.Equal(Sex.Female, person.Sex);
			Assert.Equal("東京都", person.Location);
			// The expected year is taken from today's date, not fixed.
			Assert.Equal(DateTime.Now.Year - 25, person.BirthYear);
			Assert.Equal("4月1日", person.Birthday);
			Assert.Equal(BloodType.A, person.BloodType);
			Assert.Equal("大阪府", person.Hometown);
			Assert.Equal("読書、映画鑑賞", person.Hobby);
			Assert.Equal("はじめまして、花子です。\r\n猫と散歩が好きです。", person.Introduction);
			Assert.Equal("http://img.mixi.jp/photo/member/2.jpg", person.Photo);
			Assert.Equal(12, person.MyMixiCount);
			// The signed-out top page under a profile URL parses to null, not to an empty Person.
			Assert.Null(MixiBrowse.Scripts.ParserScriptCollection.Parse(
				"http://mixi.jp/show_friend.pl?id=9", SampleHtml("top.html")));
		}

		[Fact]
		public void DiaryParserReadsTheDiary()
		{
			UseShippedScripts();

			Diary diary = (Diary)MixiBrowse.Scripts.ParserScriptCollection.Parse(
				"http://mixi.jp/view_diary.pl?id=101&owner_id=2", SampleHtml("view_diary.pl_id_101_owner_id_2.html"));

			Assert.Equal("秋の散歩", diary.Name);
			Assert.Equal("秋の散歩", diary.Value);
			Assert.Equal("2005年10月01日 21:30", diary.Time);
			Assert.Equal("花子", diary.PersonName);
			Assert.Equal("2", diary.PersonID);
			Assert.Equal(3, diary.CommentCount);
		}

		[Fact]
		public void CommunityParserReadsTheCommunity()
		{
			UseShippedScripts();

			Community community = (Community)MixiBrowse.Scripts.ParserScriptCollection.Parse(
				"http://mixi.jp/view_community.pl?id=1", SampleHtml("view_community.pl_id_1.html"));
			// Checked before the fields, so a script error shows up as itself rather than as a
			// wrong value.
			Assert.Empty(errors);

			Assert.Equal("猫好きの会", community.Name);
			Assert.Equal("http://img.mixi.jp/photo/comm/1.jpg", community.Photo);
			Assert.Equal(15, community.Category);
			Assert.Equal("2004年05月10日", community.OpenDate);
			Assert.Equal(3, community.AdministratorID);
			Assert.Equal(128, community.MemberCount);
			Assert.Equal(0, community.Level);
			Assert.StartsWith("猫が好きな人のコミュニティです。\r\n", community.Details);
		}

		[Fact]
		public void CommunityBBSParserReadsTheTopic()
		{
			UseShippedScripts();

			CommunityBBS topic = (CommunityBBS)MixiBrowse.Scripts.ParserScriptCollection.Parse(
				"http://mixi.jp/view_bbs.pl?id=502&comm_id=1", SampleHtml("view_bbs.pl_id_502_comm_id_1.html"));

			Assert.Equal("オフ会のお知らせ", topic.Name);
			Assert.Equal("1", topic.CommunityID);
			Assert.Equal("猫好きの会", topic.CommunityName);
			Assert.Equal("2005年09月29日 12:00", topic.Time);
			Assert.Equal("花子", topic.PersonName);
			Assert.Equal("2", topic.PersonID);
			Assert.Equal("来月、猫カフェでオフ会をします。\r\n参加希望の方はコメントください。", topic.Value);
			Assert.Equal(2, topic.CommentCount);
		}
	}
}
