/*
 * Adds a TreeClick event to TreeView that reports the node and mouse button of a press that ends
 * in a click rather than a drag. Mouse down records the node under the cursor and selects it.
 * Mouse up, the Click event and a WM_NOTIFY click each call TreeViewEx_Click, and the clickItem
 * flag lets only the first of them raise TreeClick. ItemDrag clears the flag, so a drag raises
 * nothing. With CustomDraw set, custom-draw notifications force the system text and background
 * colors on each item.
 */
using System;
using System.Drawing;
using System.Windows.Forms;
using System.Runtime.InteropServices;

namespace mixibrowse.ui
{
	public class TreeViewEx : System.Windows.Forms.TreeView
	{
		private bool mouseDown = false;
		private bool clickItem = false;
		private bool customDraw = false;

		public bool CustomDraw {
			get {
				return customDraw;
			}
			set {
				customDraw = value;
			}
		}

		private TreeNode mouseDownNode;
		private MouseButtons mouseDownButton;

		private TreeClickEventHandler treeClick;

		public event TreeClickEventHandler TreeClick{
			add{ treeClick=(TreeClickEventHandler)Delegate.Combine(treeClick, value); }
			remove{ treeClick=(TreeClickEventHandler)Delegate.Remove(treeClick, value); }
		}

		public TreeViewEx()
		{
			this.MouseDown += new MouseEventHandler(this.TreeViewEx_MouseDown);
			this.MouseUp += new MouseEventHandler(this.TreeViewEx_MouseUp);
			this.Click += new EventHandler(this.TreeViewEx_Click);
			this.ItemDrag += new ItemDragEventHandler(TreeViewEx_ItemDrag);
		}	

		protected override void WndProc(ref Message m) {
			if(m.Msg == 0x204E){ // WM_NOTIFY
				Win32.NMHDR nmhdr = (Win32.NMHDR)Marshal.PtrToStructure(m.LParam, typeof(Win32.NMHDR));
				// The click is consumed here and not passed to the base handler.
				if(nmhdr.code == -2){ // NM_CLICK
					TreeViewEx_Click(this, new EventArgs());
					return;
				}else if(nmhdr.code == -12 && CustomDraw){ // NM_CUSTOMDRAW
					ProcessCustomDraw(ref m);
				}
			}
			base.WndProc (ref m);
		}

		private void TreeViewEx_MouseDown(object sender, MouseEventArgs e) {
			mouseDown = true;
			clickItem = true;
			mouseDownButton = e.Button;
			mouseDownNode = this.GetNodeAt(e.X, e.Y);
			this.SelectedNode = mouseDownNode;
		}

		private void TreeViewEx_MouseUp(object sender, MouseEventArgs e) {
			if(clickItem){
				TreeViewEx_Click(this, new EventArgs());
			}
			
			mouseDown = false;
			mouseDownNode = null;
		}

		private void TreeViewEx_Click(object sender, EventArgs e){
			if(clickItem){
				// A press on empty space leaves mouseDownNode null, so no event is raised.
				if(treeClick != null && mouseDownNode != null){
					TreeClickEventArgs args = new TreeClickEventArgs(this.mouseDownNode, this.mouseDownButton);
					treeClick(this, args);
				}	

				clickItem = false;
			}
		}

		private void TreeViewEx_ItemDrag(object sender, ItemDragEventArgs e) {
			clickItem = false;
		}

		private bool ProcessCustomDraw(ref Message m) {

			m.Result = (IntPtr) 0; // 通常の処理
			Win32.NMTVCUSTOMDRAW nmcustomdraw = (Win32.NMTVCUSTOMDRAW)
				m.GetLParam(typeof(Win32.NMTVCUSTOMDRAW));

			// 対応するハンドルでない場合は処理終了
			if(nmcustomdraw.nmcd.hdr.hwndFrom != this.Handle){
				// Notifications from other controls are left to normal handling.
				return false;
			}

			switch(nmcustomdraw.nmcd.dwDrawStage){
				case 0x1: // CDDS_PREPAINT
				m.Result = (IntPtr) 0x20; // CDRF_NOTIFYITEMDRAW
				break;

				case 0x10001: // CDDS_ITEMPREPAINT
				nmcustomdraw.clrText = this.ConvertToColorRef(SystemColors.WindowText);
				nmcustomdraw.clrTextBk = this.ConvertToColorRef(SystemColors.Window);

				// Writes the changed colors back into the notification so the control draws with
				// them.
				Marshal.StructureToPtr(nmcustomdraw, m.LParam, true);
				m.Result = (IntPtr) 0x10; // CDRF_NOTIFYPOSTPAINT
				break;
				
				case 0x10002: // CDDS_ITEMPOSTPAINT
				break;
			}

			return false;
		}

		private uint ConvertToColorRef(Color color) {
			// COLORREF puts red in the low byte: Color(255, 0, 0) becomes 0x000000FF.
			return (uint)((0 << 24) | (color.B << 16) | (color.G << 8) | (color.R << 0));
		}
	}
}
