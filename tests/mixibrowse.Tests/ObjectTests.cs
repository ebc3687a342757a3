/*
 * Checks that the sidebar tree and the page cache persist to the test folder and read back, and
 * that log output reaches its files. Save and Load round-trip the tree, and a loaded link must
 * resolve to the very object PageCache hands out for its id.
 */
using System.IO;
using mixibrowse.Object;
using Xunit;

namespace mixibrowse.Tests
{
	public class ObjectTests : TestBase
	{
		[Fact]
		public void SideBarTreeIsSavedAndLoadedWithItsLinks()
		{
			MixiObjectRoot root = new MixiObjectRoot();
			MixiObjectTab tab = new MixiObjectTab("最新");
			root.Children.Add(tab);
			MixiObjectFolder diaryFolder = new MixiObjectFolder("最新の日記");
			diaryFolder.MaxChildren = 15;
			tab.Children.Add(diaryFolder);
			Diary diary = MixiBrowse.PageCache.GetDiary("42");
			diary.Name = "日記のタイトル";
			diaryFolder.Children.Add(new MixiObjectLink(diary));
			string path = Path.Combine(folder, "mixiobject.xml");
			root.Save(path);

			MixiObjectRoot loaded = new MixiObjectRoot();
			loaded.Load(path);

			MixiObjectComponent loadedTab = loaded.Children[0];
			MixiObjectFolder loadedFolder = (MixiObjectFolder)loadedTab.Children[0];
			MixiObjectLink link = (MixiObjectLink)loadedFolder.Children[0];
			Assert.Equal("最新", loadedTab.Name);
			Assert.Equal("最新の日記", loadedFolder.Name);
			Assert.Equal(15, loadedFolder.MaxChildren);
			// The check is Same, not Equal, so the loaded link must come back through PageCache to
			// the instance made above.
			Assert.Same(diary, link.TargetObject);
		}

		[Fact]
		public void AFileOfAnotherVersionIsReplacedByTheDefaultTree()
		{
			string path = Path.Combine(folder, "mixiobject.xml");
			// A file written as version 1.0 is not kept: its old tab is dropped for the default
			// tree, whose first tab holds five folders.
			File.WriteAllText(path, "<Root Name=\"\"><Values><Version>1.0</Version></Values><Children><Tab Name=\"old\" /></Children></Root>");

			MixiObjectRoot loaded = new MixiObjectRoot();
			loaded.Load(path);

			Assert.Equal("最新", loaded.Children[0].Name);
			Assert.Equal(5, loaded.Children[0].Children.Count);
		}

		[Fact]
		public void PageWithAMultiLineValueIsReadBackFromTheCache()
		{
			Diary diary = MixiBrowse.PageCache.GetDiary("7");
			diary.Value = "一行目\r\n二行目";
			diary.CommentCount = 3;

			// A second cache over the same folder has none of the first one's objects in memory,
			// so these values must already be on disk.
			Diary read = new MixiPageCache(Settings.CachePath).GetDiary("7");

			Assert.Equal("一行目\r\n二行目", read.Value);
			Assert.Equal(3, read.CommentCount);
		}

		[Fact]
		public void LogReachesTheLogFile()
		{
			MixiBrowse.Log.AppendError("失敗しました", "テスト");

			string path = Path.Combine(folder, "mixibrowse.log");
			// Opened with shared read and write, as the log may still hold the file open.
			using (StreamReader reader = new StreamReader(new FileStream(path, FileMode.Open, FileAccess.Read, FileShare.ReadWrite))) {
				Assert.Contains("Error : テスト : 失敗しました", reader.ReadToEnd());
			}
		}

		[Fact]
		public void DisposedLogHandlersLeaveTheLogWorking()
		{
			string path = Path.Combine(folder, "other.log");
			System.IDisposable file = new mixibrowse.Log.StreamWriterHandler(path, MixiBrowse.Log);
			// Given the folder itself, not a file, so this handler has no open writer; disposing
			// it must still succeed.
			System.IDisposable unopened = new mixibrowse.Log.StreamWriterHandler(folder, MixiBrowse.Log);
			using (System.Windows.Forms.Form form = new System.Windows.Forms.Form()) {
				new mixibrowse.Log.MessageBoxErrorHandler(form).Dispose();
			}

			file.Dispose();
			unopened.Dispose();
			MixiBrowse.Log.AppendTrace("続きます", "テスト");

			// Disposed handlers no longer receive entries, while appending to the log still works.
			Assert.DoesNotContain("続きます", File.ReadAllText(path));
		}
	}
}
