/*
 * Checks which tab TabCollection selects on insert and on remove, following WindowActivate and
 * TabPosAfterClose.
 */
using mixibrowse.ui;
using Xunit;

namespace mixibrowse.Tests
{
	public class TabCollectionTests : TestBase
	{
		static TabCollection WithTabs(int count)
		{
			TabCollection tabs = new TabCollection();
			for (int i = 0; i < count; i++) {
				tabs.Insert(i, new Tab());
			}
			return tabs;
		}

		[Fact]
		public void InsertSelectsTheNewTabOnlyWhenWindowActivateIsSet()
		{
			TabCollection tabs = WithTabs(2);
			// With the default settings each insert selects the new tab, so the second tab, index
			// 1, ends selected.
			Assert.Equal(1, tabs.SelectedIndex);

			MixiBrowse.Settings.WindowActivate = false;
			Tab selected = tabs[1];
			int raised = 0;
			tabs.SelectedIndexChanged += delegate { raised++; };
			tabs.Insert(0, new Tab());

			Assert.Same(selected, tabs[tabs.SelectedIndex]);
			// Inserting at 0 shifts the kept tab from index 1 to 2, and that shift alone raises
			// SelectedIndexChanged once.
			Assert.Equal(2, tabs.SelectedIndex);
			Assert.Equal(1, raised);
		}

		[Theory]
		[InlineData(Settings.TabPosition.ActiveRight, 1)]
		[InlineData(Settings.TabPosition.ActiveLeft, 0)]
		[InlineData(Settings.TabPosition.RightMost, 2)]
		[InlineData(Settings.TabPosition.LeftMost, 0)]
		public void ClosingTheSelectedTabSelectsByTabPosAfterClose(Settings.TabPosition position, int expected)
		{
			TabCollection tabs = WithTabs(4);
			tabs.SelectedIndex = 1;
			MixiBrowse.Settings.TabPosAfterClose = position;
			int removedAt = -1;
			tabs.OnRemove += delegate(TabCollection c, int index, Tab tab) { removedAt = index; };

			tabs.RemoveAt(1);

			Assert.Equal(1, removedAt);
			Assert.Equal(3, tabs.Count);
			// Closing index 1 of four tabs leaves three: the right neighbour moves into 1, the
			// left one is 0 and the last one is 2.
			Assert.Equal(expected, tabs.SelectedIndex);
		}

		[Fact]
		public void ClosingTheLastTabLeavesNoSelection()
		{
			TabCollection tabs = WithTabs(1);
			tabs.RemoveAt(0);
			Assert.Equal(-1, tabs.SelectedIndex);
		}
	}
}
