/*
 * A dialog that lists the non-leaf nodes of an object tree in a TreeView and edits the selected
 * node's properties in a PropertyGrid. When opened from a folder, it climbs to the topmost parent,
 * lists that whole tree and preselects the folder. Otherwise the first node is selected. Closing
 * the form asks the main form's sidebar to refresh, so edits made in the grid show up there.
 */
using System;
using System.Drawing;
using System.Windows.Forms;

using mixibrowse.Object;

namespace mixibrowse.ui
{
	/// <summary>
	/// サイドバーのタブとフォルダの設定
	/// </summary>
	public class SideBarSettingForm : Form
	{
		private TreeView treeObject;
		private PropertyGrid propertyGrid;
		private Button buttonOK;

		private System.ComponentModel.Container components = null;

		public SideBarSettingForm(MixiObjectRoot root) : this(root, null)
		{
		}

		/// <summary>
		/// Opens on the folder's tree, with the folder selected.
		/// </summary>
		public SideBarSettingForm(MixiObjectFolder folder) : this(FindRoot(folder), folder)
		{
		}

		private SideBarSettingForm(MixiObjectComponent root, MixiObjectComponent selected)
		{
			InitializeComponent();
			if (root != null) {
				AddNodes(treeObject.Nodes, root, selected);
			}
			treeObject.ExpandAll();
			if (treeObject.SelectedNode == null && treeObject.Nodes.Count > 0) {
				treeObject.SelectedNode = treeObject.Nodes[0];
			}
		}

		protected override void Dispose( bool disposing )
		{
			if( disposing ) {
				if(components != null) {
					components.Dispose();
				}
			}
			base.Dispose( disposing );
		}

		#region Windows フォーム デザイナで生成されたコード
		private void InitializeComponent()
		{
			this.treeObject = new System.Windows.Forms.TreeView();
			this.propertyGrid = new System.Windows.Forms.PropertyGrid();
			this.buttonOK = new System.Windows.Forms.Button();
			this.SuspendLayout();
			// 
			// treeObject
			// 
			this.treeObject.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Bottom) 
				| System.Windows.Forms.AnchorStyles.Left)));
			this.treeObject.HideSelection = false;
			this.treeObject.Location = new System.Drawing.Point(8, 8);
			this.treeObject.Name = "treeObject";
			this.treeObject.Size = new System.Drawing.Size(176, 296);
			this.treeObject.TabIndex = 0;
			this.treeObject.AfterSelect += new System.Windows.Forms.TreeViewEventHandler(this.treeObject_AfterSelect);
			// 
			// propertyGrid
			// 
			this.propertyGrid.Anchor = ((System.Windows.Forms.AnchorStyles)((((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Bottom) 
				| System.Windows.Forms.AnchorStyles.Left) 
				| System.Windows.Forms.AnchorStyles.Right)));
			this.propertyGrid.Location = new System.Drawing.Point(192, 8);
			this.propertyGrid.Name = "propertyGrid";
			this.propertyGrid.Size = new System.Drawing.Size(288, 296);
			this.propertyGrid.TabIndex = 1;
			// 
			// buttonOK
			// 
			this.buttonOK.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Right)));
			this.buttonOK.DialogResult = System.Windows.Forms.DialogResult.OK;
			this.buttonOK.Location = new System.Drawing.Point(392, 312);
			this.buttonOK.Name = "buttonOK";
			this.buttonOK.Size = new System.Drawing.Size(88, 23);
			this.buttonOK.TabIndex = 2;
			this.buttonOK.Text = "OK";
			// 
			// SideBarSettingForm
			// 
			this.AcceptButton = this.buttonOK;
			this.AutoScaleBaseSize = new System.Drawing.Size(5, 12);
			this.ClientSize = new System.Drawing.Size(488, 343);
			this.Controls.Add(this.buttonOK);
			this.Controls.Add(this.propertyGrid);
			this.Controls.Add(this.treeObject);
			this.MinimizeBox = false;
			this.Name = "SideBarSettingForm";
			this.ShowInTaskbar = false;
			this.Text = "サイドバーの設定";
			this.Closed += new System.EventHandler(this.SideBarSettingForm_Closed);
			this.ResumeLayout(false);

		}
		#endregion

		private static MixiObjectComponent FindRoot(MixiObjectComponent component)
		{
			// Stops at the first component with no parent; a null folder throws here.
			while (component.Parent != null) {
				component = component.Parent;
			}
			return component;
		}

		/// <summary>
		/// Tabs and folders only; the links inside a folder are not edited here.
		/// </summary>
		private void AddNodes(TreeNodeCollection nodes, MixiObjectComponent parent, MixiObjectComponent selected)
		{
			foreach (MixiObjectComponent child in parent.Children) {
				if (child.IsLeaf) {
					continue;
				}
				TreeNode node = new TreeNode(child.Name);
				node.Tag = child;
				nodes.Add(node);
				if (child == selected) {
					treeObject.SelectedNode = node;
				}
				AddNodes(node.Nodes, child, selected);
			}
		}

		private void treeObject_AfterSelect(object sender, TreeViewEventArgs e)
		{
			// Tag holds the component itself, so edits in the grid go straight to the tree object.
			propertyGrid.SelectedObject = e.Node.Tag;
		}

		private void SideBarSettingForm_Closed(object sender, EventArgs e)
		{
			if (MixiBrowse.MainForm != null) {
				MixiBrowse.MainForm.SideBar.UpdateAll();
			}
		}
	}
}
