/*
 * Checks how the sidebar shows links under a tab of MainForm, and that disposing an editable
 * control drops it from a private static list.
 */
using System.Collections;
using System.Windows.Forms;
using mixibrowse.Object;
using mixibrowse.ui;
using Xunit;

namespace mixibrowse.Tests
{
	public class WindowTests : TestBase
	{
		[Fact]
		public void LinkUnderATabIsShownOnceAndFollowsItsTarget()
		{
			CopyShippedScripts();
			MixiBrowse.Settings.StartUpUrl = "about:blank";
			using (MainForm form = new MainForm(MixiBrowse.Settings)) {
				form.Show();
				MixiObjectComponent tab = form.MixiObjectRoot.Children[0];
				MixiObjectLink link = new MixiObjectLink(MixiBrowse.PageCache.GetDiary("1"));
				tab.Children.Add(link);
				form.SideBar.UpdateAll();
				form.SideBar.UpdateAll();
				TreeView tree = form.SideBar.ActiveTree;
				// The default first tab holds five folders, so one link makes six nodes, and the
				// second UpdateAll must not add it again.
				Assert.Equal(6, tree.Nodes.Count);

				MixiObjectLink added = new MixiObjectLink(MixiBrowse.PageCache.GetDiary("2"));
				tab.Children.Add(added);
				form.SideBar.Update(added);
				Assert.Equal(7, tree.Nodes.Count);

				MixiBrowse.PageCache.GetDiary("3").Name = "三つ目";
				link.SetTarget("3", MixiObjectType.Diary);
				form.SideBar.Update(link);
				// After the five folders the link is node 5, and retargeting it to diary 3 updates
				// its text.
				Assert.StartsWith("三つ目", tree.Nodes[5].Text);
			}
			mixibrowse.ui.sidebar.SideBarLinkNode node = new mixibrowse.ui.sidebar.SideBarLinkNode(new MixiObjectLink());
			node.Update(false);
			// A link with no target shows an empty text.
			Assert.Equal("", node.Text);
		}

		[Fact]
		public void DisposedEditableControlLeavesTheFocusList()
		{
			AddressBar bar = new AddressBar();
			bar.Dispose();

			// Read through reflection, as the list is private.
			ArrayList controls = (ArrayList)typeof(EditableUserControl).GetField("controls",
				System.Reflection.BindingFlags.NonPublic | System.Reflection.BindingFlags.Static).GetValue(null);
			Assert.False(controls.Contains(bar));
		}
	}
}
