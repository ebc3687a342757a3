/*
 * Presents one MixiObjectComponent as a tree on a sidebar tab page, keeping the component in both
 * Tag and Component. A left click or Enter on a node goes through treeNodeClicked, which opens a
 * link leaf's page in the browser pane or toggles a folder node. A right click shows the shared
 * context menu for the node's object. Expanding or collapsing a node updates its folder icon and
 * copies the new state into the node's MixiObjectComposite, keeping the model in step with the
 * tree.
 */
using System;
using System.Drawing;
using System.Windows.Forms;
using mixibrowse.Object;

namespace mixibrowse.ui.sidebar {
    public class SideBarTab : TabPage {
        private MixiObjectComponent component = null;
        private TreeViewEx treeView;
        private SideBar sideBar;
		private MainForm mainForm;

        public MixiObjectComponent Component {
            get {
                return this.component;
            }
        }
        public TreeView TreeView {
            get {
                return this.treeView;
            }
        }

        /// <summary>
        /// Shares the sidebar's image list, so the folder icon indices from SideBar apply to this
        /// tree. Lines, plus-minus buttons and root lines are hidden, leaving the folder icons as
        /// the open and closed cue.
        /// </summary>
        public SideBarTab(MixiObjectComponent component, SideBar sideBar) {
            this.component = component;
            this.sideBar   = sideBar;
			this.mainForm  = sideBar.MainForm; 

			string name = component.Name;

            this.Location = new System.Drawing.Point(4, 4);
			this.Name = name;
			this.Tag = component;
			this.Size = new System.Drawing.Size(232, 343);
			this.TabIndex = 0;
            
			treeView = new TreeViewEx();
			treeView.Dock        = DockStyle.Fill;
			treeView.FullRowSelect = true;
			treeView.HideSelection = false;
			treeView.HotTracking = true;
			treeView.ImageList = sideBar.ImageList;
			treeView.Name = name;
			treeView.ShowLines     = false;
            treeView.ShowPlusMinus = false;
            treeView.ShowRootLines = false;
            treeView.ItemHeight    = 18;
			treeView.Size = new System.Drawing.Size(232, 343);
			treeView.TabIndex = 0;
            treeView.KeyDown += new KeyEventHandler(this.tree_KeyDown);
            treeView.TreeClick += new TreeClickEventHandler(this.tree_ItemClick);
            treeView.AfterExpand += new TreeViewEventHandler(this.tree_AfterExpand);
            treeView.AfterCollapse += new TreeViewEventHandler(this.tree_AfterCollapse);
			treeView.CustomDraw = true;

			this.Controls.Add(this.treeView);
		}
        
		private void tree_ItemClick(object sender, TreeClickEventArgs e) {
			if (e.Button == MouseButtons.Left) {
                TreeNode selectedNode = e.Node;

                this.treeNodeClicked(selectedNode);
			}
            else if (e.Button == MouseButtons.Right) {
				// The menu appears at the cursor, converted to this page's client coordinates. A
				// node whose Tag is not a MixiObject passes null to ShowPopup.
				Point pt = Cursor.Position;
                pt = this.PointToClient(pt);
                MixiObject mo = e.Node.Tag as MixiObject;
                this.mainForm.MixiObjectContextMenu.ShowPopup(mo, this, pt);
            }
		}

        /// <summary>
        /// Enter acts like a left click on the selected node. When nothing is selected, the node is
        /// null and treeNodeClicked returns at once.
        /// </summary>
        private void tree_KeyDown(object sender, KeyEventArgs e) {
            if (e.KeyCode == Keys.Enter) {
                TreeNode selectedNode = this.treeView.SelectedNode;
                this.treeNodeClicked(selectedNode);
            }
        }
		/// <summary>
		/// Setting Expanded on the composite keeps the open state in the model object, not only in
		/// the tree.
		/// </summary>
		private void tree_AfterExpand(object sender, TreeViewEventArgs e) {
			this.SetFolderIcon(e);
			if (e.Node.Tag is MixiObjectComposite)
			((MixiObjectComposite)(e.Node.Tag)).Expanded = true;
		}

		private void tree_AfterCollapse(object sender, TreeViewEventArgs e) {
			this.SetFolderIcon(e);
			if (e.Node.Tag is MixiObjectComposite)
				((MixiObjectComposite)(e.Node.Tag)).Expanded = false;
		}

		private void treeNodeClicked(TreeNode selectedNode) {
            // Nodes without a MixiObject in Tag are ignored.
            if (selectedNode == null || selectedNode.Tag == null || 
				!(selectedNode.Tag is MixiObject)) {
                return;
            }

			MixiObjectComponent mo = selectedNode.Tag as MixiObjectComponent;
            
			// Leaf links open their target page. Any other node toggles open and closed, which
			// runs tree_AfterExpand or tree_AfterCollapse.
			if (mo.IsLeaf) {
				if (mo is MixiObjectLink) {
					MixiPage page = ((MixiObjectLink)mo).TargetObject;
                    if (page != null) {
                        string url = page.Url.StartsWith("http://")? page.Url : Settings.UrlPrefix + page.Url;
                        mainForm.BrowserPane.OpenPage(url, MixiBrowse.Settings.WindowSidebar);
                        // The page is marked visited and its updated flag is cleared, and the node
                        // is greyed to show it has been read.
                        page.Visited = true;

						if (page.Updated) {
							page.Updated = false;
						}

						selectedNode.ForeColor = SystemColors.GrayText;
                    }
				}
			}
			else { // toggle open
				if (selectedNode.IsExpanded) {
					selectedNode.Collapse();
				}
				else {
					selectedNode.Expand();
				}
			}
		}

		private void SetFolderIcon(TreeViewEventArgs e) {
			// Both indices are set so the icon stays the same when the node is selected. The opened
			// folder icon follows a collapse and the closed one an expand.
			e.Node.ImageIndex = e.Node.SelectedImageIndex = 
				(e.Action == TreeViewAction.Collapse)? SideBar.FOLDER_OPENED : SideBar.FOLDER_CLOSED;
		}
    }
}
