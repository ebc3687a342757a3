/*
 * Mirrors a tree of MixiObjectComponent items as tabs that hold tree views. Each MixiObjectTab
 * child of the root becomes a TabPage with one TreeViewEx, and the folders and links below it
 * become TreeNodes. componentToNode maps each model item to the TabPage or TreeNode that shows it,
 * so repeated updates reuse and reposition existing controls rather than creating new ones. On
 * load the root and image list are read from the main form and everything is built through
 * UpdateRoot; later, Update dispatches a single item by type, and model change events patch node
 * text, color and expansion in place. Clicking a link opens its page and marks it visited, while
 * clicking a folder toggles its expansion, which is written back to the model.
 */
using System;
using System.Drawing;
using System.Collections;
using System.ComponentModel;
using System.Windows.Forms;

using mixibrowse;
using mixibrowse.Object;

namespace mixibrowse.ui
{
	public class SideBar : System.Windows.Forms.UserControl
	{
		#region フィールド

		///<summary>
		/// タブコントロール．
		///</summary>
		private TabControl tabControl;
		///<summary>
		/// イメージリスト．
		///</summary>
		private ImageList imageList;
		///<summary>
		/// メインパネル．
		///</summary>
		private Panel panel1;

		/// <summary>
		/// Owns both image lists created in InitializeComponent, so Dispose releases them through
		/// this container.
		/// </summary>
		private System.ComponentModel.IContainer components;

		////<summary>
		/// サイドバーを閉じるためのツールバー．
		///</summary>
		private ToolBar toolBar;
		///<summary>
		/// 閉じるボタン．
		///</summary>
		private ToolBarButton closeButton;
		///<summary>
		/// 閉じるボタンの絵のイメージリスト．
		///</summary>
		private ImageList imageListClose;

		///<summary>
		/// 現在のタブページ．
		///</summary>
		TabPage activeTab = null;
		///<summary>
		/// アクティブなツリービュー．
		///</summary>
		TreeView activeTree = null;

		/// <summary>
		/// Selection saved by UpdateFolder before it clears its child nodes; UpdateLink reselects a
		/// reinserted node if it is this same instance, so the selection survives a rebuild.
		/// </summary>
		TreeNode selectedNode;

		#endregion

		#region プロパティ

		///<summary>
		/// アクティブなツリビューを返す．
		///</summary>
		public TreeView ActiveTree {
			get { return activeTree; }
		}

		///<summary>
		/// アクティブなタブページを返す．
		///</summary>
		public TabPage ActiveTab {
			get { return activeTab; }
		}

		///<summary>
		/// 選択中のオブジェクトを返す．
		///</summary>
		public MixiObjectComponent ActiveObject {
			// Returns null rather than throwing when there is no active tree, no selected node, or
			// a Tag that is not a MixiObjectComponent; the catch swallows the null reference or
			// the failed cast.
			get {
				try{
					return (MixiObjectComponent)activeTree.SelectedNode.Tag;
				}catch{
					return null;
				}
			}
		}

		private MainForm mainForm;

		public MainForm MainForm {
			get { return mainForm; }
		}

		public ImageList ImageList {
			get { return imageList; }
		}

		private MixiObjectRoot root;

		/// <summary>
		/// Keys are model components; values are the TabPage for a tab, or the TreeNode for a
		/// folder or link. Items missing from this map are skipped by UpdateNode and
		/// ObjectUpdatedHandler.
		/// </summary>
		private Hashtable componentToNode;
		/// <summary>
		/// One delegate instance is kept so the -= in DetachNodeLink removes exactly what
		/// AttachNodeLink added.
		/// </summary>
		private ValueChangedEventHandler objectUpdateHandler;

		#endregion
		
		public SideBar()
		{
			InitializeComponent();
			mainForm = MixiBrowse.MainForm;
			componentToNode = new Hashtable();
			objectUpdateHandler = new ValueChangedEventHandler(this.ObjectUpdatedHandler);
		}

		/// <summary>
		/// 使用されているリソースに後処理を実行します。
		/// </summary>
		protected override void Dispose( bool disposing )
		{
			if( disposing ){
				if(components != null){
					components.Dispose();
				}
			}
			base.Dispose( disposing );
		}

		#region コンポーネント デザイナで生成されたコード 
		/// <summary>
		/// デザイナ サポートに必要なメソッドです。このメソッドの内容を
		/// コード エディタで変更しないでください。
		/// </summary>
		private void InitializeComponent()
		{
			this.components = new System.ComponentModel.Container();
			System.Resources.ResourceManager resources = new System.Resources.ResourceManager(typeof(SideBar));
			this.tabControl = new System.Windows.Forms.TabControl();
			this.imageList = new System.Windows.Forms.ImageList(this.components);
			this.panel1 = new System.Windows.Forms.Panel();
			this.toolBar = new System.Windows.Forms.ToolBar();
			this.closeButton = new System.Windows.Forms.ToolBarButton();
			this.imageListClose = new System.Windows.Forms.ImageList(this.components);
			this.panel1.SuspendLayout();
			this.SuspendLayout();
			// 
			// tabControl
			// 
			this.tabControl.Alignment = System.Windows.Forms.TabAlignment.Bottom;
			this.tabControl.Anchor = ((System.Windows.Forms.AnchorStyles)((((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Bottom) 
				| System.Windows.Forms.AnchorStyles.Left) 
				| System.Windows.Forms.AnchorStyles.Right)));
			this.tabControl.Location = new System.Drawing.Point(0, 25);
			this.tabControl.Name = "tabControl";
			this.tabControl.SelectedIndex = 0;
			this.tabControl.Size = new System.Drawing.Size(240, 319);
			this.tabControl.TabIndex = 1;
			this.tabControl.SelectedIndexChanged += new System.EventHandler(this.tab_SelectedIndexChanged);
			// 
			// imageList
			// 
			this.imageList.ColorDepth = System.Windows.Forms.ColorDepth.Depth24Bit;
			this.imageList.ImageSize = new System.Drawing.Size(16, 16);
			this.imageList.ImageStream = ((System.Windows.Forms.ImageListStreamer)(resources.GetObject("imageList.ImageStream")));
			this.imageList.TransparentColor = System.Drawing.Color.Transparent;
			// 
			// panel1
			// 
			this.panel1.BackColor = System.Drawing.SystemColors.Control;
			this.panel1.Controls.AddRange(new System.Windows.Forms.Control[] {
																				 this.toolBar});
			this.panel1.Dock = System.Windows.Forms.DockStyle.Top;
			this.panel1.Location = new System.Drawing.Point(0, 0);
			this.panel1.Name = "panel1";
			this.panel1.Size = new System.Drawing.Size(240, 23);
			this.panel1.TabIndex = 1;
			this.panel1.Resize += new System.EventHandler(this.panel_Resize);
			this.panel1.Paint += new System.Windows.Forms.PaintEventHandler(this.panel_Paint);
			// 
			// toolBar
			// 
			this.toolBar.Anchor = (System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Right);
			this.toolBar.Appearance = System.Windows.Forms.ToolBarAppearance.Flat;
			this.toolBar.AutoSize = false;
			this.toolBar.Buttons.AddRange(new System.Windows.Forms.ToolBarButton[] {
																					   this.closeButton});
			this.toolBar.Divider = false;
			this.toolBar.Dock = System.Windows.Forms.DockStyle.None;
			this.toolBar.DropDownArrows = true;
			this.toolBar.ImageList = this.imageListClose;
			this.toolBar.Location = new System.Drawing.Point(222, 4);
			this.toolBar.Name = "toolBar";
			this.toolBar.ShowToolTips = true;
			this.toolBar.Size = new System.Drawing.Size(16, 16);
			this.toolBar.TabIndex = 3;
			this.toolBar.ButtonClick += new System.Windows.Forms.ToolBarButtonClickEventHandler(this.toolBar_ButtonClick);
			// 
			// closeButton
			// 
			this.closeButton.ImageIndex = 0;
			this.closeButton.ToolTipText = "閉じる";
			// 
			// imageListClose
			// 
			this.imageListClose.ImageSize = new System.Drawing.Size(8, 9);
			this.imageListClose.ImageStream = ((System.Windows.Forms.ImageListStreamer)(resources.GetObject("imageListClose.ImageStream")));
			this.imageListClose.TransparentColor = System.Drawing.Color.Magenta;
			// 
			// SideBar
			// 
			this.Controls.AddRange(new System.Windows.Forms.Control[] {
																		  this.panel1,
																		  this.tabControl});
			this.Name = "SideBar";
			this.Size = new System.Drawing.Size(240, 344);
			this.Load += new System.EventHandler(this.sideBar_Load);
			this.panel1.ResumeLayout(false);
			this.ResumeLayout(false);

		}
		#endregion

		/// <summary>
		/// Rebuilds from the root captured in sideBar_Load.
		/// </summary>
		public void UpdateAll() {
			UpdateRoot(root, true);
		}

		public void Update(MixiObjectComponent component) {
			Update(component, true);
		}

		public void Update(MixiObjectComponent component, bool recursive) {
			if(component is MixiObjectRoot){
				UpdateRoot((MixiObjectRoot)component, recursive);
			}else if(component is MixiObjectTab){
				UpdateTab((MixiObjectTab)component, recursive);
			}else{
				UpdateNode(component, recursive);
			}
		}

		private void UpdateRoot(MixiObjectRoot root, bool recursive) {
			// A root has no control of its own, so a non-recursive update has nothing to refresh.
			if(!recursive) return;

			// タブ生成
			foreach(MixiObjectComponent component in root.Children){
				if(component is MixiObjectTab){
					UpdateTab((MixiObjectTab)component, recursive);
				}
			}

			// Called directly so activeTab and activeTree reflect the tabs just created without
			// waiting for a selection change.
			tab_SelectedIndexChanged(this, null);
		}

		private void UpdateTab(MixiObjectTab tab, bool recursive) {
			// 未だないタブならば生成
			if(!componentToNode.Contains(tab)){
				TabPage page = CreateTabPage(tab);
				componentToNode.Add(tab, page);
			}

			TabPage tabPage = componentToNode[tab] as TabPage;
			if(tabPage == null) return;

			tabPage.Name = tab.Name;
			
			if(recursive){
				// ツリー取得
				TreeView tree = tabPage.Controls[0] as TreeView;
				// CreateTabPage puts the tree view at index 0 of the page's controls.
				if(tree == null) return;

				// ノード生成
				int i=0;
				foreach(MixiObjectComponent component in tab.Children){
					// The running index places each node at the same position its item has in
					// tab.Children.
					UpdateNode(component, tab, tree.Nodes, i++, recursive);
				}
			}
		}

		private void UpdateNode(MixiObjectComponent component, bool recursive) {
			MixiObjectComponent parent = component.Parent;
			// If the parent was never shown or was dropped for exceeding MaxChildren, the lookup
			// gives null, no branch matches, and the update is skipped.
			object parentNode = componentToNode[parent];
			
			TreeNodeCollection col = null;
			if(parentNode is TreeNode)	col = ((TreeNode)parentNode).Nodes;
			else if(parentNode is TreeView)	col = ((TreeView)parentNode).Nodes;
			else if(parentNode is TabPage)	col = ((TreeView)((TabPage)parentNode).Controls[0]).Nodes;
			else return;

			UpdateNode(component, parent, col, parent.Children.IndexOf(component), recursive);
		}

		private void UpdateNode(MixiObjectComponent component, MixiObjectComponent parent, 
			TreeNodeCollection collection, int index,
			bool recursive) {
			// Components that are neither folders nor links get no node.
			if(component is MixiObjectFolder){
				UpdateFolder((MixiObjectFolder)component, parent, collection, index, recursive);
			}else if(component is MixiObjectLink){
				UpdateLink((MixiObjectLink)component, parent, collection, index);
			}
		}

		/// <summary>
		/// The Tag lets treeNodeClicked, the expand and collapse handlers and UpdateFolder's detach
		/// loop get from a node back to its model object.
		/// </summary>
		private void AttachNodeLink(TreeNode node, MixiObject obj) {
			node.Tag = obj;
			// A node updated again is subscribed once, not once per update.
			DetachNodeLink(node, obj);
			// Links also listen to their target, so the node's text and color follow changes to
			// the target page.
			if(obj is MixiObjectLink) {
				((MixiObjectLink)obj).TargetValueChanged += objectUpdateHandler;
			}
			obj.ValueChanged += objectUpdateHandler;
		}

		private void DetachNodeLink(TreeNode node, MixiObject obj) {
			if(obj is MixiObjectLink) {
				((MixiObjectLink)obj).TargetValueChanged -= objectUpdateHandler;
			}
			obj.ValueChanged -= objectUpdateHandler;
		}

		private void UpdateFolder(MixiObjectFolder folder, MixiObjectComponent parent, 
			TreeNodeCollection collection, int index,
			bool recursive) {
			if(!componentToNode.Contains(folder)){
				componentToNode.Add(folder, new TreeNode());
			}
			TreeNode node = componentToNode[folder] as TreeNode;
			if(node == null) return;

			AttachNodeLink(node, folder);
			node.Text = folder.Name;
			// The icon follows the model's Expanded flag, not the node's current state.
			node.ImageIndex = node.SelectedImageIndex = folder.Expanded ? SideBar.FOLDER_OPENED : SideBar.FOLDER_CLOSED;
			// IndexOfの結果とindexを確認して，入れ替えが必要なら入れ替える
			if(collection != null){
				// Example: the node is at 2 and index is 0, so RemoveAt(2) then Insert(0); a new
				// node has j = -1 and is only inserted.
				int j = collection.IndexOf(node);
				if(index != j){
					if(j != -1) collection.RemoveAt(j);
					collection.Insert(index, node);
				}
			}

			TreeView tree = node.TreeView;
			if(recursive){
				// Saved before the children are cleared, so UpdateLink can restore the selection
				// on the reinserted node.
				this.selectedNode = tree.SelectedNode;
				tree.BeginUpdate();
				foreach(TreeNode n in node.Nodes){
					// Detaching stops the cleared children from calling ObjectUpdatedHandler; they
					// are reattached when UpdateNode reinserts them.
					DetachNodeLink(n, (MixiObject)n.Tag);
				}

				// Clear drops the child nodes from the tree, but componentToNode still holds them,
				// so the loop below reinserts the same instances.
				node.Nodes.Clear();
				// ノード生成
				MixiObjectComponentCollection children = folder.Children;
				int max = children.Count;
				// Example: 10 children with TourEnabled and MaxChildren 3 gives max 3; children 3
				// to 9 get no node and leave componentToNode, so their events are ignored.
				// MaxChildren -1 means no limit.
				if(folder.TourEnabled && folder.MaxChildren != -1){
					max = Math.Min(max, folder.MaxChildren);
				}

				for(int i=0;i<children.Count;i++){
					if(i < max){
						UpdateNode(children[i], folder, node.Nodes, i, recursive);
					}else{
						// limit exceeded
						if(componentToNode.Contains(children[i])){
							componentToNode.Remove(children[i]);
						}
					}
				}
			}
			// 展開状態を再現する
			if(folder.Expanded) node.Expand();

			tree.EndUpdate();
		}

		private void UpdateLink(MixiObjectLink link, MixiObjectComponent parent, 
			TreeNodeCollection collection, int index) {
			if(!componentToNode.Contains(link)){
				componentToNode.Add(link, new TreeNode());
			}
			TreeNode node = componentToNode[link] as TreeNode;
			if(node == null) return;

			node.Text = link.GetDisplayText();
			AttachNodeLink(node, link);

			// A null TargetObject throws here and the catch leaves the color as it was; gray marks
			// a target that has been visited and has no update since.
			try {
				if (link.TargetObject.Visited && !link.TargetObject.Updated){
					node.ForeColor = SystemColors.GrayText;
				}else{
					node.ForeColor = SystemColors.WindowText;
				}
			}catch{
			}

			MixiPage target = link.TargetObject;
			if(target != null) {
				// Without a target, the node keeps whatever icon it had.
				node.ImageIndex = node.SelectedImageIndex = MixiObject.TypeToIconIndex(target.Type);
			}	
			
			if (collection!=null) {
				// As for folders, a node already at its index stays, and one at another index is moved.
				int j = collection.IndexOf(node);
				if(index != j){
					if(j != -1) collection.RemoveAt(j);
					collection.Insert(index, node);
				}

				// ノードが選択状態だったらちゃんと選択してあげる
				if(node == selectedNode) {
					node.TreeView.SelectedNode = node;
				}
			}
		}

		#region イベントハンドラ

		/// <summary>
		/// A left click goes to treeNodeClicked; a right click opens the object's context menu at
		/// the cursor, converted to this control's coordinates.
		/// </summary>
		private void tree_ItemClick(object sender, TreeClickEventArgs e){
			// 左クリックなら展開，折りたたみ
			if(e.Button == MouseButtons.Left){
				TreeNode node = e.Node;
				treeNodeClicked(node);
			}else if(e.Button == MouseButtons.Right){
				Point mousePoint = Cursor.Position;
				mousePoint = PointToClient(mousePoint);
				MixiObject mixiObject = e.Node.Tag as MixiObject;
				mainForm.MixiObjectContextMenu.ShowPopup(mixiObject, this, mousePoint);
			}	
		}

		private void tree_KeyDown(object sender, KeyEventArgs e){
			if(e.KeyCode == (Keys.Enter)){
				// Uses the active tree's selection, which TreeViewEx sets on mouse down.
				TreeNode node = activeTree.SelectedNode;
				treeNodeClicked(node);
			}
		}

		private void tree_AfterExpand(object sender, TreeViewEventArgs e){
			// Writing Expanded back keeps the model in step, so the next UpdateFolder restores the
			// same state.
			SetFolderIcon(e);
			if(e.Node.Tag is MixiObjectComposite){
				((MixiObjectComposite)e.Node.Tag).Expanded = true;
			}
		}

		private void tree_AfterCollapse(object sender, TreeViewEventArgs e){
			SetFolderIcon(e);
			if(e.Node.Tag is MixiObjectComposite){
				((MixiObjectComposite)e.Node.Tag).Expanded = false;
			}			
		}

		#endregion

		private void treeNodeClicked(TreeNode selectedNode) {
			if(selectedNode == null || selectedNode.Tag == null || !(selectedNode.Tag is MixiObject)){
				return;
			}

			MixiObjectComponent obj = selectedNode.Tag as MixiObjectComponent;

			if(obj.IsLeaf){
				if(obj is MixiObjectLink){
					MixiPage page = ((MixiObjectLink)obj).TargetObject;
					if (page != null){
						string targetPage;
						// An absolute http URL is used as it is; any other Url is appended to
						// Settings.UrlPrefix.
						if(page.Url.StartsWith("http://")){
							targetPage = page.Url;
						}else{
							targetPage = Settings.UrlPrefix + page.Url;
						}
						mainForm.BrowserPane.OpenPage(targetPage, MixiBrowse.Settings.WindowSidebar);
						// Marking the page visited and clearing Updated makes it gray; the node is
						// also grayed at once.
						page.Visited = true;
						if(page.Updated){
							page.Updated = false;
						}
						selectedNode.ForeColor = SystemColors.GrayText;
					}
				}
			}else{
				if(selectedNode.IsExpanded){
					selectedNode.Collapse();
				}else{
					selectedNode.Expand();
				}
			}
		}

		private void SetFolderIcon(TreeViewEventArgs e){
			// Expand gives FOLDER_OPENED; any other action gives FOLDER_CLOSED.
			e.Node.ImageIndex = e.Node.SelectedImageIndex = 
				(e.Action == TreeViewAction.Expand ? FOLDER_OPENED : FOLDER_CLOSED );
		}

		private void tab_SelectedIndexChanged(object sender, System.EventArgs e)
		{
			activeTab = tabControl.SelectedTab;
			// Reset first, so activeTree stays null when no tab is selected or the page holds no
			// TreeView; the first TreeView found is used.
			activeTree = null;

			if(activeTab == null) {
				return;
			}

			foreach(Control control in activeTab.Controls){
				if(control is TreeView){
					activeTree = (TreeView)control;
					return;
				}
			}
		}

		private void sideBar_Load(object sender, EventArgs e) {
			if(mainForm == null) return;
			try{
				root = mainForm.MixiObjectRoot;
				// Assigned before UpdateRoot so CreateTabPage gives new trees the main form's
				// image list instead of the designer's; any failure is shown in a message box.
				imageList = mainForm.ImageListObject;

				UpdateRoot(root, true);
			}catch(Exception ex){
				MessageBox.Show(ex.ToString());
			}
		}

		private void panel_Paint(object sender, PaintEventArgs e) {
			Graphics g = e.Graphics;
			ControlPaint.DrawBorder3D(g, 0, 0, panel1.Width, panel1.Height, Border3DStyle.RaisedInner);
		}

		private void panel_Resize(object sender, EventArgs e) {
			// Repainting on resize redraws the raised border at the new size.
			panel1.Invalidate(false);
		}

		private void toolBar_ButtonClick(object sender, ToolBarButtonClickEventArgs e) {
			// Flips the visibility setting, then lets the main form relayout its splitter.
			MixiBrowse.Settings.showSideBar = !MixiBrowse.Settings.showSideBar;
			mainForm.UpdateSplitter();
		}
		
		/// <summary>
		/// Only mapped nodes react. Links recompute text and color and assign them only when they
		/// differ; folders are renamed and, when name is "Expanded", expanded or collapsed to
		/// match; anything else is renamed.
		/// </summary>
		private void ObjectUpdatedHandler(MixiObject updatedObject, string name, string val) {
			if(!componentToNode.Contains(updatedObject)) return;

			TreeNode node = componentToNode[updatedObject] as TreeNode;
			if(node == null) return;

			if(updatedObject is MixiObjectLink) {
				MixiObjectLink link = (MixiObjectLink)updatedObject;
				string text = link.GetDisplayText();
				if(text != node.Text){
					node.Text = text;
				}
				Color c = (link.TargetObject != null && link.TargetObject.Visited && !link.TargetObject.Updated) ? SystemColors.GrayText : SystemColors.WindowText;
				if(c != node.ForeColor){
					node.ForeColor = c;
				}
			}else if(updatedObject is MixiObjectFolder){
				MixiObjectFolder folder = (MixiObjectFolder)updatedObject;
				node.Text = updatedObject.Name;
				if(name == "Expanded") {
					if(folder.Expanded) {
						node.Expand();
					}else{
						node.Collapse();
					}
				}
			}else{
				node.Text = updatedObject.Name;
			}
		}

		/// <summary>
		/// Indices into imageList for the folder icons.
		/// </summary>
		public const int FOLDER_CLOSED = 1;
		public const int FOLDER_OPENED = 2;

		///<summary>
		///ノードをタブページに追加する．
		///</summary>
		private TabPage CreateTabPage(MixiObjectComponent item){
			//新しい名前
			string header = item.Name;

			string name = item.Name;

			//新しい TabPage を作ります．プロパティを設定します．
			TabPage newTabPage = new TabPage(header);
			newTabPage.Location = new System.Drawing.Point(4, 4);
			newTabPage.Name = name;
			newTabPage.Tag = item;
			newTabPage.Size = new System.Drawing.Size(232, 343);
			newTabPage.TabIndex = 0;

			//新しい TreeView を作り、プロパティを設定します．
			TreeViewEx newTreeView = new TreeViewEx();
			newTreeView.Dock = System.Windows.Forms.DockStyle.Fill;
			newTreeView.FullRowSelect = true;
			newTreeView.HideSelection = false;
			newTreeView.HotTracking = true;
			newTreeView.ImageList = this.imageList;
			newTreeView.Name = name;
			newTreeView.ShowLines = false;
			// Without plus and minus boxes, folders open and close through clicks handled by
			// treeNodeClicked.
			newTreeView.ShowPlusMinus = false;
			newTreeView.ShowRootLines = false;
			newTreeView.ItemHeight = 18;
			newTreeView.Size = new System.Drawing.Size(232, 343);
			newTreeView.TabIndex = 0;
			// イベントハンドラの登録
			newTreeView.KeyDown += new KeyEventHandler(this.tree_KeyDown);
			newTreeView.TreeClick += new TreeClickEventHandler(this.tree_ItemClick);
			newTreeView.AfterExpand += new TreeViewEventHandler(this.tree_AfterExpand);
			newTreeView.AfterCollapse += new TreeViewEventHandler(this.tree_AfterCollapse);
			// With custom drawing off, the tree draws its items through the base control.
			newTreeView.CustomDraw = false;

			newTabPage.Controls.Add(newTreeView);	
			tabControl.TabPages.Add(newTabPage);

			return newTabPage;
		}

		private void InsertNode(TreeNode parent, int index, TreeNode child){
			parent.Nodes.Insert(index, child);
		}
	}
}
