/*
 * Tab stores a page's title and URL and raises its change event only when a set value differs from
 * the stored one. TabCollection keeps the tabs in order along with the selected index, which is -1
 * when nothing is selected. On insert and removal it moves that index so it follows the same tab,
 * unless the settings choose another. On insert, OnInsert fires before the selection moves; on
 * removal, the index is settled first and then OnRemove and SelectedIndexChanged fire.
 */
using System;
using System.Collections;

namespace mixibrowse.ui
{
	/// <summary>
	/// ブラウザのタブ1つ分
	/// </summary>
	public class Tab
	{
		string title = "";
		string url = "";
		MxWebBrowser browser;

		public event EventHandler TitleChanged;
		public event EventHandler UrlChanged;

		public string Title {
			get { return title; }
			set {
				if (title != value) {
					title = value;
					if (TitleChanged != null) TitleChanged(this, EventArgs.Empty);
				}
			}
		}

		public string Url {
			get { return url; }
			set {
				if (url != value) {
					url = value;
					if (UrlChanged != null) UrlChanged(this, EventArgs.Empty);
				}
			}
		}

		public MxWebBrowser MxWebBrowser {
			get { return browser; }
			set { browser = value; }
		}
	}

	/// <summary>
	/// タブの並びと選択中のタブ
	/// </summary>
	public class TabCollection
	{
		ArrayList list = new ArrayList();
		int selectedIndex = -1;

		public event TabCollectionActionHandler OnInsert;
		public event TabCollectionActionHandler OnRemove;
		public event EventHandler SelectedIndexChanged;

		public Tab this[int index] {
			get { return (Tab)list[index]; }
		}

		public int Count {
			get { return list.Count; }
		}

		public int IndexOf(Tab tab) {
			return list.IndexOf(tab);
		}

		public int SelectedIndex {
			get { return selectedIndex; }
			set {
				if (selectedIndex != value) {
					selectedIndex = value;
					RaiseSelectedIndexChanged();
				}
			}
		}

		/// <summary>
		/// The new tab is selected when Settings.WindowActivate is set or nothing is selected;
		/// otherwise the selected tab stays selected, at its shifted index.
		/// </summary>
		public void Insert(int index, Tab tab) {
			list.Insert(index, tab);
			if (OnInsert != null) OnInsert(this, index, tab);

			// The event fires even if selectedIndex already equals index, because the tab at that
			// index is now the inserted one.
			if (MixiBrowse.Settings.WindowActivate || selectedIndex == -1) {
				selectedIndex = index;
				RaiseSelectedIndexChanged();
			}
			else if (index <= selectedIndex) {
				// For example, if index 2 is selected and a tab is inserted at 1, the selection
				// moves to 3; an insert after the selected tab leaves the index unchanged.
				SelectedIndex = selectedIndex + 1;
			}
		}

		/// <summary>
		/// Closing the selected tab selects the next one by Settings.TabPosAfterClose; closing
		/// another keeps the selected tab selected.
		/// </summary>
		public void RemoveAt(int index) {
			Tab tab = this[index];
			list.RemoveAt(index);

			if (list.Count == 0) {
				selectedIndex = -1;
			}
			else if (index == selectedIndex) {
				switch (MixiBrowse.Settings.TabPosAfterClose) {
				case Settings.TabPosition.ActiveRight:
					// For example, with three tabs and index 2 selected, removing it leaves two
					// tabs, so Math.Min(2, 1) selects index 1, the new last tab.
					selectedIndex = Math.Min(index, list.Count - 1);
					break;
				case Settings.TabPosition.ActiveLeft:
					selectedIndex = Math.Max(index - 1, 0);
					break;
				case Settings.TabPosition.RightMost:
					selectedIndex = list.Count - 1;
					break;
				case Settings.TabPosition.LeftMost:
					selectedIndex = 0;
					break;
				}
			}
			else if (index < selectedIndex) {
				selectedIndex--;
			}

			if (OnRemove != null) OnRemove(this, index, tab);
			// This is raised on every removal, even when the removed tab came after the selected
			// one and the index did not change.
			RaiseSelectedIndexChanged();
		}

		void RaiseSelectedIndexChanged() {
			if (SelectedIndexChanged != null) SelectedIndexChanged(this, EventArgs.Empty);
		}
	}
}
