using System;
using mixibrowse.Object;
using mixibrowse.script;
using Xunit;

namespace mixibrowse.Tests
{
	public class ScriptTests : TestBase
	{
		/// <summary>
		/// A parser returns null for URLs it does not handle. The cache hands back one shared
		/// object per ID.
		/// </summary>
		const string PersonParser = @"
class person {
	Parse(path, html) {
		var m = /^show_friend\.pl\?id=(\d+)/.exec(path);
		if (!m) {
			return null;
		}
		var page = cache.GetPerson(m[1]);
		page.Name = /<title>([^<]*)<\/title>/.exec(html)[1];
		return page;
	}
}";

		[Fact]
		public void ParserReturnsThePageFromTheCache()
		{
			WriteScript("parser", "person.js", PersonParser);
			MixiBrowse.Scripts.Start();

			MixiPage page = MixiBrowse.Scripts.ParserScriptCollection.Parse(
				"http://mixi.jp/show_friend.pl?id=12", "<title>花子</title>");

			Assert.Same(MixiBrowse.PageCache.GetPerson("12"), page);
			Assert.Equal("花子", page.Name);
			// No parser matches home.pl, so Parse gives null.
			Assert.Null(MixiBrowse.Scripts.ParserScriptCollection.Parse("http://mixi.jp/home.pl", ""));
			Assert.Empty(errors);
		}

		[Fact]
		public void ParserSwitchedOffIsSavedStoppedAndPassedOver()
		{
			WriteScript("parser", "person.js", PersonParser);
			MixiBrowse.Scripts.Start();
			ParserScriptCollection parsers = MixiBrowse.Scripts.ParserScriptCollection;

			parsers[0].Enabled = false;
			parsers.Save();
			parsers.RunEnabledItem();

			Assert.False(parsers[0].IsRunning);
			// index.txt holds one line per script: the Enabled flag, a tab, then the file name.
			Assert.Equal("False\tperson.js", System.IO.File.ReadAllText(System.IO.Path.Combine(parsers.FolderPath, "index.txt")).Trim());
			Assert.Null(parsers.Parse("http://mixi.jp/show_friend.pl?id=12", "<title>花子</title>"));
		}

		[Fact]
		public void UtilityClassIsCallableFromAParser()
		{
			// Parser code reaches a util class by its class name, here Text.Upper.
			WriteScript("util", "Text.js", "class Text { static Upper(s) { return s.toUpperCase(); } }");
			WriteScript("parser", "diary.js", @"
class diary {
	Parse(path, html) {
		var page = cache.GetDiary('1');
		page.Name = Text.Upper(html);
		return page;
	}
}");
			MixiBrowse.Scripts.Start();

			MixiPage page = MixiBrowse.Scripts.ParserScriptCollection.Parse("http://mixi.jp/view_diary.pl?id=1", "abc");

			Assert.Equal("ABC", page.Name);
			Assert.EndsWith(".dll", ((UtilScript)MixiBrowse.Scripts.UtilScriptCollection[0]).PeFilePath);
			Assert.False(MixiBrowse.Scripts.UtilScriptCollection.UpdatePeFiles());
		}

		[Fact]
		public void SyntaxErrorIsLoggedAndTheScriptDoesNotRun()
		{
			// The error is on the script's second line, which the log names as "broken 2行".
			WriteScript("parser", "broken.js", "class broken {\n Parse(path, html) { return ; ) }\n}");
			MixiBrowse.Scripts.Start();

			Script script = MixiBrowse.Scripts.ParserScriptCollection[0];
			Assert.False(script.IsRunning);
			Assert.Contains(errors, e => e.StartsWith("コンパイルエラー") && e.Contains("broken 2行"));
			// A script that failed to compile is not running, and Invoke on it gives null instead
			// of throwing.
			Assert.Null(script.Invoke("Parse", new object[] { "home.pl", "" }));
		}

		[Fact]
		public void ScriptExceptionIsLoggedAndInvokeReturnsNull()
		{
			WriteScript("parser", "thrower.js", "class thrower { Parse(path, html) { throw new Error('壊れたページ'); } }");
			MixiBrowse.Scripts.Start();

			// A throw inside the script is logged with its message and turns into null.
			Assert.Null(MixiBrowse.Scripts.ParserScriptCollection.Parse("http://mixi.jp/home.pl", ""));
			Assert.Contains(errors, e => e.StartsWith("壊れたページ") && e.Contains("JScriptException"));
		}

		[Fact]
		public void MissingMethodGivesArgumentException()
		{
			WriteScript("parser", "empty.js", "class empty { Parse(path, html) { return undefined; } }");
			MixiBrowse.Scripts.Start();

			Script script = MixiBrowse.Scripts.ParserScriptCollection[0];
			// Unlike a compile or run error, a method the class lacks throws ArgumentException.
			Assert.Throws<ArgumentException>(() => script.Invoke("GetDisplayText", new object[0]));
		}
	}
}
