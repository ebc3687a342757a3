/*
 * A log pane that lists entries with a time, title and message column, plus an error or
 * information icon, and lets the user copy, select all, delete or clear them. Attach subscribes
 * LogEventHandler to MixiBrowse.Log.LogAppended once, and Detach removes that subscription. Calls
 * from other threads are re-posted to the UI thread before the list is changed. Keyboard
 * shortcuts, the right-click menu and the editable-control overrides all call the same private
 * helpers, so each path behaves alike. The toolbar button toggles the showLog setting and asks the
 * main form to redo its splitter.
 */
using System;
using System.Drawing;
using System.ComponentModel;
using System.Windows.Forms;

namespace mixibrowse.ui
{
	/// <summary>
	/// LogForm の概要の説明です。
	/// </summary>
	public class LogForm : mixibrowse.ui.EditableUserControl
	{
		private System.Windows.Forms.Panel panel;
		private System.Windows.Forms.ToolBar toolBar;
		private System.Windows.Forms.ToolBarButton closeButton;
		private System.Windows.Forms.ListView listView;
		private System.Windows.Forms.ColumnHeader columnState;
		private System.Windows.Forms.ColumnHeader columnTime;
		private System.Windows.Forms.ColumnHeader columnContext;
		private System.Windows.Forms.ImageList imageListClose;
		/// <summary>
		/// 必要なデザイナ変数です。
		/// </summary>
		private System.ComponentModel.IContainer components;

		/// <summary>
		/// Each value is a position in imageListIcon: the constructor adds the error icon at index
		/// 0 and the information icon at index 1.
		/// </summary>
		private enum ImageIndexInfo
		{
			ALERT = 0,
			INFORMATION = 1
		}

		public LogForm()
		{
			//
			// WIN32 フォーム デザイナ サポートに必要です。
			//
			InitializeComponent();

			// The icons are added in the order ImageIndexInfo expects; swapping the two Add calls
			// would swap the icons shown for errors and other entries.
			imageListIcon = new ImageList();
			imageListIcon.Images.Add(SystemIcons.Error);
			imageListIcon.Images.Add(SystemIcons.Information);
			listView.SmallImageList = imageListIcon;
		}

		/// <summary> 使用されているすべてのリソースをクリーンアップする
		/// </summary>
		protected override void Dispose( bool disposing )
		{
			if( disposing )
			{
				if(components != null)
				{
					components.Dispose();
				}
			}
			base.Dispose( disposing );
		}

		#region Component Designer generated code
		/// <summary>
		/// デザイナ サポートに必要なメソッドです。このメソッドの内容を
		/// コード エディタで変更しないでください。
		/// </summary>
		private void InitializeComponent()
		{
			this.components = new System.ComponentModel.Container();
			System.Resources.ResourceManager resources = new System.Resources.ResourceManager(typeof(LogForm));
			this.listView = new System.Windows.Forms.ListView();
			this.columnState = new System.Windows.Forms.ColumnHeader();
			this.columnTime = new System.Windows.Forms.ColumnHeader();
			this.columnContext = new System.Windows.Forms.ColumnHeader();
			this.imageListClose = new System.Windows.Forms.ImageList(this.components);
			this.panel = new System.Windows.Forms.Panel();
			this.toolBar = new System.Windows.Forms.ToolBar();
			this.closeButton = new System.Windows.Forms.ToolBarButton();
			this.contextMenu = new System.Windows.Forms.ContextMenu();
			this.menuCopy = new System.Windows.Forms.MenuItem();
			this.menuCopyAll = new System.Windows.Forms.MenuItem();
			this.menuItem3 = new System.Windows.Forms.MenuItem();
			this.menuSelectAll = new System.Windows.Forms.MenuItem();
			this.menuItem6 = new System.Windows.Forms.MenuItem();
			this.menuDelete = new System.Windows.Forms.MenuItem();
			this.menuClear = new System.Windows.Forms.MenuItem();
			this.panel.SuspendLayout();
			this.SuspendLayout();
			// 
			// listView
			// 
			this.listView.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Bottom) 
				| System.Windows.Forms.AnchorStyles.Left) 
				| System.Windows.Forms.AnchorStyles.Right));
			this.listView.Columns.AddRange(new System.Windows.Forms.ColumnHeader[] {
																					   this.columnTime,
																					   this.columnState,
																					   this.columnContext});
			this.listView.FullRowSelect = true;
			this.listView.HeaderStyle = System.Windows.Forms.ColumnHeaderStyle.Nonclickable;
			this.listView.HideSelection = false;
			this.listView.Location = new System.Drawing.Point(21, 0);
			this.listView.Name = "listView";
			this.listView.Size = new System.Drawing.Size(536, 152);
			this.listView.TabIndex = 0;
			this.listView.View = System.Windows.Forms.View.Details;
			this.listView.MouseUp += new System.Windows.Forms.MouseEventHandler(this.listView_MouseUp);
			// 
			// columnState
			// 
			this.columnState.Text = "状態";
			this.columnState.Width = 119;
			// 
			// columnTime
			// 
			this.columnTime.Text = "時間";
			this.columnTime.Width = 71;
			// 
			// columnContext
			// 
			this.columnContext.Text = "内容";
			this.columnContext.Width = 273;
			// 
			// imageListClose
			// 
			this.imageListClose.ImageSize = new System.Drawing.Size(8, 9);
			this.imageListClose.ImageStream = ((System.Windows.Forms.ImageListStreamer)(resources.GetObject("imageListClose.ImageStream")));
			this.imageListClose.TransparentColor = System.Drawing.Color.Magenta;
			// 
			// panel
			// 
			this.panel.Controls.Add(this.toolBar);
			this.panel.Dock = System.Windows.Forms.DockStyle.Left;
			this.panel.Location = new System.Drawing.Point(0, 0);
			this.panel.Name = "panel";
			this.panel.Size = new System.Drawing.Size(20, 152);
			this.panel.TabIndex = 2;
			this.panel.Resize += new System.EventHandler(this.panel_Resize);
			this.panel.Paint += new System.Windows.Forms.PaintEventHandler(this.panel_Paint);
			// 
			// toolBar
			// 
			this.toolBar.Appearance = System.Windows.Forms.ToolBarAppearance.Flat;
			this.toolBar.Buttons.AddRange(new System.Windows.Forms.ToolBarButton[] {
																					   this.closeButton});
			this.toolBar.Divider = false;
			this.toolBar.Dock = System.Windows.Forms.DockStyle.None;
			this.toolBar.DropDownArrows = true;
			this.toolBar.ImageList = this.imageListClose;
			this.toolBar.Location = new System.Drawing.Point(2, 2);
			this.toolBar.Name = "toolBar";
			this.toolBar.ShowToolTips = true;
			this.toolBar.Size = new System.Drawing.Size(16, 19);
			this.toolBar.TabIndex = 2;
			this.toolBar.ButtonClick += new System.Windows.Forms.ToolBarButtonClickEventHandler(this.toolBar_ButtonClick);
			// 
			// closeButton
			// 
			this.closeButton.ImageIndex = 0;
			this.closeButton.ToolTipText = "閉じる";
			// 
			// contextMenu
			// 
			this.contextMenu.MenuItems.AddRange(new System.Windows.Forms.MenuItem[] {
																						this.menuCopy,
																						this.menuCopyAll,
																						this.menuItem3,
																						this.menuSelectAll,
																						this.menuItem6,
																						this.menuDelete,
																						this.menuClear});
			// 
			// menuCopy
			// 
			this.menuCopy.Index = 0;
			this.menuCopy.Text = "コピー(&C)\tCtrl+C";
			this.menuCopy.Click += new System.EventHandler(this.menuCopy_Click);
			// 
			// menuCopyAll
			// 
			this.menuCopyAll.Index = 1;
			this.menuCopyAll.Text = "全てコピー(&A)";
			this.menuCopyAll.Click += new System.EventHandler(this.menuCopyAll_Click);
			// 
			// menuItem3
			// 
			this.menuItem3.Index = 2;
			this.menuItem3.Text = "-";
			// 
			// menuSelectAll
			// 
			this.menuSelectAll.Index = 3;
			this.menuSelectAll.Text = "全て選択(&S)\tCtrl+A";
			this.menuSelectAll.Click += new System.EventHandler(this.menuSelectAll_Click);
			// 
			// menuItem6
			// 
			this.menuItem6.Index = 4;
			this.menuItem6.Text = "-";
			// 
			// menuDelete
			// 
			this.menuDelete.Index = 5;
			this.menuDelete.Text = "削除(&D)\tDel";
			this.menuDelete.Click += new System.EventHandler(this.menuDelete_Click);
			// 
			// menuClear
			// 
			this.menuClear.Index = 6;
			this.menuClear.Text = "全て削除(&L)";
			this.menuClear.Click += new System.EventHandler(this.menuClear_Click);
			// 
			// LogForm
			// 
			this.Controls.Add(this.panel);
			this.Controls.Add(this.listView);
			this.Name = "LogForm";
			this.Size = new System.Drawing.Size(560, 152);
			this.Load += new System.EventHandler(this.LogForm_Load);
			this.panel.ResumeLayout(false);
			this.ResumeLayout(false);

		}
		#endregion

		/// <summary>
		/// Ctrl+C, Ctrl+A and Delete are handled here before the list view sees them, and returning
		/// true stops further processing; every other key goes to the base class.
		/// </summary>
		protected override bool ProcessCmdKey(ref Message msg, Keys keyData)
		{
			switch(keyData)
			{
				case Keys.Control | Keys.C:
					CopySelectedItems();
					return true;
				case Keys.Control | Keys.A:
					SelectAll();
					return true;
				case Keys.Delete:
					RemoveSelectedItems();
					return true;
				default:
					return base.ProcessCmdKey(ref msg, keyData);
			}
		}
		
		private void LogForm_Load(object sender, System.EventArgs e)
		{
			// The list can already hold entries if logging was attached before the control loaded,
			// so the view jumps to the last one, once Mono's ListView has had its first layout.
			if(this.listView.Items.Count > 0)
				BeginInvoke((MethodInvoker)delegate { this.listView.EnsureVisible(Math.Max(listView.Items.Count - 1, 0)); });
		}

		private void menuCopy_Click(object sender, System.EventArgs e)
		{
			CopySelectedItems();
		}

		private void menuCopyAll_Click(object sender, System.EventArgs e)
		{
			CopyAllItems();
		}

		private void menuSelectAll_Click(object sender, System.EventArgs e)
		{
			SelectAll();
		}

		private void menuDelete_Click(object sender, System.EventArgs e)
		{
			RemoveSelectedItems();
		}

		private void menuClear_Click(object sender, System.EventArgs e)
		{
			RemoveAll();
		}

		/// <summary>
		/// The sunken border is drawn over the panel's full current bounds.
		/// </summary>
		private void panel_Paint(object sender, System.Windows.Forms.PaintEventArgs e)
		{
			Graphics g = e.Graphics;
			ControlPaint.DrawBorder3D(g, 
				0, 0, panel.Width, panel.Height,
				Border3DStyle.Sunken);
		}

		/// <summary>
		/// Invalidating the whole panel makes the border repaint at the new size.
		/// </summary>
		private void panel_Resize(object sender, System.EventArgs e)
		{
			panel.Invalidate(false);
		}

		/// <summary>
		/// The menu's enabled states are recomputed from the current list on each right-click. On
		/// an empty list, all five commands are disabled.
		/// </summary>
		private void listView_MouseUp(object sender, System.Windows.Forms.MouseEventArgs e)
		{
			if(e.Button == MouseButtons.Right)
			{
				bool isSelected = IsSelected();
				bool isItemExist = IsItemExist();
				menuCopy.Enabled = isSelected;
				menuCopyAll.Enabled = isItemExist;
				menuSelectAll.Enabled = isItemExist;
				menuDelete.Enabled = isSelected;
				menuClear.Enabled = isItemExist;
				contextMenu.Show(listView, new Point(e.X, e.Y));
			}
		}

		/// <summary>
		/// Stops at the first selected item; it scans every item only when nothing is selected.
		/// </summary>
		private bool IsSelected()
		{
			foreach(ListViewItem item in listView.Items)
				if(item.Selected)
					return true;
			return false;
		}

		private bool IsItemExist()
		{
			return listView.Items.Count != 0;
		}

		private void SelectAll()
		{
			foreach(ListViewItem item in listView.Items)
				item.Selected = true;
		}

		/// <summary>
		/// Walks backwards so RemoveAt never shifts an unvisited index. With items 1 and 2 of 3
		/// selected, it removes 2 and then 1.
		/// </summary>
		private void RemoveSelectedItems()
		{
			for(int i = listView.Items.Count - 1; i >= 0; i--)
				if(listView.Items[i].Selected)
					listView.Items.RemoveAt(i);
		}
		
		private void RemoveAll()
		{
			while(listView.Items.Count > 0)
				listView.Items.RemoveAt(0);
		}

		/// <summary>
		/// A newline goes before every selected entry except the first. With nothing selected, an
		/// empty string is put on the clipboard.
		/// </summary>
		private void CopySelectedItems()
		{
			string str = string.Empty;
			foreach(ListViewItem item in listView.Items)
				if(item.Selected)
				{
					if(str != string.Empty && !str.EndsWith(Environment.NewLine))
						str += Environment.NewLine;
					str += GetItemString(item);
				}
			Clipboard.SetDataObject(str);
		}

		private void CopyAllItems()
		{
			string str = string.Empty;
			foreach(ListViewItem item in listView.Items)
			{
				if(str != string.Empty && !str.EndsWith(Environment.NewLine))
					str += Environment.NewLine;
				str += GetItemString(item);
			}
			Clipboard.SetDataObject(str);
		}

		/// <summary>
		/// Sub-items are joined with " : " in column order, giving "time : title : message". Each
		/// "\n" becomes "\n ", so "a\nb" turns into "a\n b" and continuation lines are indented.
		/// </summary>
		private string GetItemString(ListViewItem item)
		{
			string str = string.Empty;
			foreach(ListViewItem.ListViewSubItem subitem in item.SubItems)
			{
				if(str != string.Empty)
					str += " : ";
				str += subitem.Text;
			}
			str = str.Replace("\n", "\n ");
			return str;
		}

		public override bool HasFocus()
		{
			return listView.Focused || toolBar.Focused || this.Focused;
		}

		public override bool CanCut()
		{
			return IsSelected();
		}

		public override bool CanCopy()
		{
			return IsSelected();
		}

		/// <summary>
		/// Paste and find are always unavailable, which matches DoPaste and DoFind throwing.
		/// </summary>
		public override bool CanPaste()
		{
			return false;
		}

		public override bool CanFind()
		{
			return false;
		}

		public override bool CanSelectAll()
		{
			return IsItemExist();
		}

		public override bool CanDelete()
		{
			return IsSelected();
		}


		/// <summary>
		/// Copy must run first, because after RemoveSelectedItems nothing is left selected to copy.
		/// </summary>
		public override void DoCut()
		{
			CopySelectedItems();
			RemoveSelectedItems();
		}

		public override void DoCopy()
		{
			CopySelectedItems();
		}

		public override void DoPaste()
		{
			throw new NotImplementedException("ペーストできません");
		}

		public override void DoFind()
		{
			throw new NotImplementedException("検索できません");
		}

		public override void DoSelectAll()
		{
			SelectAll();
		}

		public override void DoDelete()
		{
			RemoveSelectedItems();
		}

		/// <summary>
		/// Error entries get the ALERT icon and every other type gets INFORMATION. The time is
		/// formatted with the "T" long-time pattern.
		/// </summary>
		private void LogEventHandler(Log.LogType type, string val, string title)
		{
			// Entries also come from download and tour threads; the list is changed on its own.
			if(InvokeRequired)
			{
				// This re-enters the same method on the UI thread with the same arguments, and the
				// return stops the item from being added twice.
				BeginInvoke(new Log.LogAppendedHandler(LogEventHandler), new object[]{type, val, title});
				return;
			}
			ListViewItem item = new ListViewItem(
			new string[]{
							DateTime.Now.ToString("T"),
							title,
							val},
				type == Log.LogType.Error ? 
					(int)ImageIndexInfo.ALERT : (int)ImageIndexInfo.INFORMATION);
			listView.Items.Add(item);
			listView.EnsureVisible(Math.Max(listView.Items.Count - 1, 0));
		}

		private ImageList imageListIcon;
		private ContextMenu contextMenu;
		private System.Windows.Forms.MenuItem menuItem3;
		private System.Windows.Forms.MenuItem menuItem6;
		private System.Windows.Forms.MenuItem menuCopy;
		private System.Windows.Forms.MenuItem menuCopyAll;
		private System.Windows.Forms.MenuItem menuClear;
		private System.Windows.Forms.MenuItem menuSelectAll;
		private System.Windows.Forms.MenuItem menuDelete;
		/// <summary>
		/// The handler is non-null exactly while subscribed, so repeated Attach calls don't
		/// subscribe twice and repeated Detach calls do nothing.
		/// </summary>
		private Log.LogAppendedHandler handler;

		public void Attach()
		{
			if(handler == null)
			{
				handler = new Log.LogAppendedHandler(LogEventHandler);
				MixiBrowse.Log.LogAppended += handler;
			}
		}

		public void Detach()
		{
			if(handler != null)
			{
				MixiBrowse.Log.LogAppended -= handler;
				handler = null;
			}
		}

		private void toolBar_ButtonClick(object sender, System.Windows.Forms.ToolBarButtonClickEventArgs e)
		{
			// Whichever button is clicked, the showLog setting is inverted and UpdateSplitter is
			// called to apply it.
			MixiBrowse.Settings.showLog = !MixiBrowse.Settings.showLog;
			MixiBrowse.MainForm.UpdateSplitter();
		}
	}
}
