using System.IO;
using mixibrowse.Http;
using mixibrowse.Object;
using mixibrowse.script;
using Xunit;

namespace mixibrowse.Tests
{
	public class TourTests : TestBase
	{
		MixiObjectFolder TourFolder(string scriptFileName)
		{
			MixiObjectFolder folder = new MixiObjectFolder("folder");
			folder.TourEnabled = true;
			folder.MaxChildren = 15;
			folder.ScriptFileName = scriptFileName;
			return folder;
		}

		void SignIn()
		{
			StartSite();
			HttpRequestCenter.Instance.GetHttpPage("http://mixi.jp/login.pl?email=taro&password=secret").Download(HttpPageRequestType.MANUAL);
		}

		[Fact]
		public void TourFillsTheFolderWithLinksToCachedPagesOnce()
		{
			UseShippedScripts();
			SignIn();
			MixiObjectFolder folder = TourFolder("diary.js");

			folder.Tour();
			// The second tour must add no duplicates, so the count stays at two.
			folder.Tour();

			Assert.Empty(errors);
			Assert.Equal(2, folder.Children.Count);
			MixiObjectLink first = (MixiObjectLink)folder.Children[0];
			MixiObjectLink second = (MixiObjectLink)folder.Children[1];
			Assert.Same(MixiBrowse.PageCache.GetDiary("101"), first.TargetObject);
			mixibrowse.ui.sidebar.SideBarLinkNode node = new mixibrowse.ui.sidebar.SideBarLinkNode(first);
			node.Update(false);
			// A link node shows the diary title with the owner's name in parentheses.
			Assert.Equal("秋の散歩 (花子)", node.Text);
			Assert.Equal("view_diary.pl?id=102&owner_id=3", second.TargetObject.Url);
			Assert.Equal("09月30日 18:05", ((Diary)second.TargetObject).Time);
		}
	
		[Fact]
		public void FolderGivenAnotherScriptKeepsOnlyThatScriptInTheCollection()
		{
			UseShippedScripts();
			MixiObjectFolder folder = TourFolder("diary.js");

			// Changing the script replaces the folder's entry in the collection instead of adding
			// a second one.
			folder.ScriptFileName = "ashiato.js";

			Assert.Same(folder.TourScript, Assert.Single(MixiBrowse.Scripts.TourScriptCollection.ToArray()));
		}

		[Fact]
		public void SignedOutPageRaisesTheErrorAndLeavesTheFolderAsItWas()
		{
			UseShippedScripts();
			// Not signed in, so the tour page comes back as top.html.
			StartSite();
			WriteScript("tour", "signedout.js", @"
class signedout {
	GetTourPages() { return ['show_log.pl?signed_out']; }
	Check(url, html) { return [cache.GetDiary('1')]; }
	IsSameObject(a, b) { return false; }
}");
			MixiObjectFolder folder = TourFolder("signedout.js");

			System.Exception e = Assert.Throws<System.Exception>(() => folder.Tour());

			Assert.Contains("ログオンしていない", e.Message);
			// The error comes before any result of Check is added.
			Assert.Equal(0, folder.Children.Count);
		}

		[Fact]
		public void PeriodicTourAfterAFolderTourToursEveryFolder()
		{
			CopyShippedScripts();
			SignIn();
			using (mixibrowse.ui.MainForm form = new mixibrowse.ui.MainForm(MixiBrowse.Settings)) {
				form.Show();
				MixiObjectComponentCollection folders = form.MixiObjectRoot.Children[0].Children;
				System.Windows.Forms.StatusBarPanel status = form.StatusBar.Panels[1];
				// The fifth folder is toured by hand first; the status panel ends in the tour
				// marker when a tour finishes.
				form.Tour(((MixiObjectFolder)folders[4]).TourScript);
				PumpUntil(() => status.Text.EndsWith(" 巡回"));

				MixiBrowse.Settings.PeriodicTour = true;
				// Turning on PeriodicTour must then reach every folder, the first one included.
				PumpUntil(() => folders[0].Children.Count > 0 && status.Text.EndsWith(" 巡回"));

				Assert.Equal(2, folders[0].Children.Count);
				Assert.StartsWith(System.DateTime.Today.ToShortDateString(), status.Text);
			}
		}

		[Fact]
		public void AshiatoLinksRoundTripThroughTheSavedTree()
		{
			UseShippedScripts();
			SignIn();
			MixiObjectRoot root = new MixiObjectRoot();
			MixiObjectTab tab = new MixiObjectTab("tab");
			root.Children.Add(tab);
			MixiObjectFolder folder = TourFolder("ashiato.js");
			tab.Children.Add(folder);
			folder.Tour();
			string path = Path.Combine(this.folder, "mixiobject.xml");
			root.Save(path);

			MixiObjectRoot loaded = new MixiObjectRoot();
			loaded.Load(path);

			MixiObjectComponentCollection visits = loaded.Children[0].Children[0].Children;
			// Three Ashiato entries come back from the saved tree, each resolved to the cached
			// Person.
			Assert.Equal(3, visits.Count);
			Ashiato first = Assert.IsType<Ashiato>(visits[0]);
			Assert.Same(MixiBrowse.PageCache.GetPerson("2"), first.TargetObject);
			Assert.Equal("花子", first.Name);
			Assert.Equal("10月02日 09:15", first.Time);
			Assert.Equal("show_friend.pl?id=2", first.Url);
		}
	}
}
