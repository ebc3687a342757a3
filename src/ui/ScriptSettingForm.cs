/*
 * Dialog that lists the parser and utility scripts in a tree with check boxes and writes the
 * checked states back when OK is pressed. Each of the two root nodes is tagged with its script
 * collection and each child with its Script, in collection order. SaveNode relies on that order,
 * pairing the i-th child with the i-th script before saving the collection and running its enabled
 * items. Selecting a node shows its name and its folder or file path on the right.
 */
using System;
using System.Drawing;
using System.ComponentModel;
using System.Windows.Forms;
using System.IO;

using mixibrowse.script;

namespace mixibrowse.ui {
	/// <summary>
	/// ScriptSettingForm の概要の説明です。
	/// </summary>
	public class ScriptSettingForm : Form {

		private MixiBrowseScripts mixiBrowseScripts;

		private TreeNode parserNode;
		private TreeNode utilNode;

		private Label label1;
		private Button buttonOK;
		private Button buttonCancel;
		private GroupBox groupBox;
		private Label label2;
		private Label label4;
		private TreeView treeScript;
		private ImageList imageList;
		private TextBox textName;
		private TextBox textPath;
		private PictureBox pictureIcon;

		private System.ComponentModel.IContainer components;

		public ScriptSettingForm(MixiBrowseScripts scripts) {
			this.mixiBrowseScripts = scripts;
			this.InitializeComponent();

			// ツリーを作成する
			this.parserNode = new TreeNode("パーサー", 0, 0);
			this.parserNode.Tag = this.mixiBrowseScripts.ParserScriptCollection;
			// Root nodes are shown checked and treeScript_BeforeCheck cancels any attempt to
			// change them.
			this.parserNode.Checked = true;
			InitNode(this.parserNode, this.mixiBrowseScripts.ParserScriptCollection);

			this.utilNode = new TreeNode("ユーティリティ", 0, 0);
			this.utilNode.Tag = this.mixiBrowseScripts.UtilScriptCollection;
			this.utilNode.Checked = true;
			InitNode(this.utilNode, this.mixiBrowseScripts.UtilScriptCollection);
		}


		private void InitNode(TreeNode parent, IOScriptCollection collection) {
			this.treeScript.Nodes.Add(parent);

			foreach(Script script in collection) {
				TreeNode node = new TreeNode(script.ClassName, 1, 1);
				// Each child's check box starts from the script's Enabled flag.
				node.Checked = script.Enabled;
				node.Tag = script;
				parent.Nodes.Add(node);
			}
			// Expanded after the children are added so every script is visible when the dialog
			// opens.
			parent.Expand();
		}

		/// <summary>
		/// 使用されているリソースに後処理を実行します。
		/// </summary>
		protected override void Dispose( bool disposing ) {
			if( disposing ) {
				if(components != null) {
					components.Dispose();
				}
			}
			base.Dispose( disposing );
		}

		#region Windows フォーム デザイナで生成されたコード 
		/// <summary>
		/// デザイナ サポートに必要なメソッドです。このメソッドの内容を
		/// コード エディタで変更しないでください。
		/// </summary>
		private void InitializeComponent() {
			this.components = new System.ComponentModel.Container();
			System.Resources.ResourceManager resources = new System.Resources.ResourceManager(typeof(ScriptSettingForm));
			this.label1 = new System.Windows.Forms.Label();
			this.buttonOK = new System.Windows.Forms.Button();
			this.buttonCancel = new System.Windows.Forms.Button();
			this.treeScript = new System.Windows.Forms.TreeView();
			this.imageList = new System.Windows.Forms.ImageList(this.components);
			this.groupBox = new System.Windows.Forms.GroupBox();
			this.pictureIcon = new System.Windows.Forms.PictureBox();
			this.textPath = new System.Windows.Forms.TextBox();
			this.textName = new System.Windows.Forms.TextBox();
			this.label2 = new System.Windows.Forms.Label();
			this.label4 = new System.Windows.Forms.Label();
			this.groupBox.SuspendLayout();
			this.SuspendLayout();
			// 
			// label1
			// 
			this.label1.Location = new System.Drawing.Point(8, 8);
			this.label1.Name = "label1";
			this.label1.Size = new System.Drawing.Size(100, 16);
			this.label1.TabIndex = 0;
			this.label1.Text = "スクリプト一覧(&L)：";
			// 
			// buttonOK
			// 
			this.buttonOK.Anchor = ((System.Windows.Forms.AnchorStyles)(System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Left));
			this.buttonOK.Location = new System.Drawing.Point(8, 326);
			this.buttonOK.Name = "buttonOK";
			this.buttonOK.TabIndex = 3;
			this.buttonOK.Text = "OK";
			this.buttonOK.Click += new System.EventHandler(this.buttonOK_Click);
			// 
			// buttonCancel
			// 
			this.buttonCancel.Anchor = ((System.Windows.Forms.AnchorStyles)(System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Left));
			this.buttonCancel.DialogResult = System.Windows.Forms.DialogResult.Cancel;
			this.buttonCancel.Location = new System.Drawing.Point(96, 326);
			this.buttonCancel.Name = "buttonCancel";
			this.buttonCancel.TabIndex = 4;
			this.buttonCancel.Text = "キャンセル";
			// 
			// treeScript
			// 
			this.treeScript.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Bottom) 
				| System.Windows.Forms.AnchorStyles.Left));
			this.treeScript.CheckBoxes = true;
			this.treeScript.ImageList = this.imageList;
			this.treeScript.ItemHeight = 18;
			this.treeScript.Location = new System.Drawing.Point(8, 24);
			this.treeScript.Name = "treeScript";
			this.treeScript.ShowRootLines = false;
			this.treeScript.Size = new System.Drawing.Size(222, 296);
			this.treeScript.TabIndex = 1;
			this.treeScript.AfterSelect += new System.Windows.Forms.TreeViewEventHandler(this.treeScript_AfterSelect);
			this.treeScript.BeforeCheck += new System.Windows.Forms.TreeViewCancelEventHandler(this.treeScript_BeforeCheck);
			// 
			// imageList
			// 
			this.imageList.ImageSize = new System.Drawing.Size(16, 16);
			this.imageList.ImageStream = ((System.Windows.Forms.ImageListStreamer)(resources.GetObject("imageList.ImageStream")));
			this.imageList.TransparentColor = System.Drawing.Color.Transparent;
			// 
			// groupBox
			// 
			this.groupBox.Anchor = ((System.Windows.Forms.AnchorStyles)((((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Bottom) 
				| System.Windows.Forms.AnchorStyles.Left) 
				| System.Windows.Forms.AnchorStyles.Right)));
			this.groupBox.Controls.Add(this.pictureIcon);
			this.groupBox.Controls.Add(this.textPath);
			this.groupBox.Controls.Add(this.textName);
			this.groupBox.Controls.Add(this.label2);
			this.groupBox.Controls.Add(this.label4);
			this.groupBox.Location = new System.Drawing.Point(240, 4);
			this.groupBox.Name = "groupBox";
			this.groupBox.Size = new System.Drawing.Size(278, 316);
			this.groupBox.TabIndex = 2;
			this.groupBox.TabStop = false;
			this.groupBox.Text = "プロパティ";
			// 
			// pictureIcon
			// 
			this.pictureIcon.Location = new System.Drawing.Point(48, 24);
			this.pictureIcon.Name = "pictureIcon";
			this.pictureIcon.Size = new System.Drawing.Size(16, 16);
			this.pictureIcon.TabIndex = 4;
			this.pictureIcon.TabStop = false;
			// 
			// textPath
			// 
			this.textPath.BorderStyle = System.Windows.Forms.BorderStyle.None;
			this.textPath.Location = new System.Drawing.Point(48, 72);
			this.textPath.Multiline = true;
			this.textPath.Name = "textPath";
			this.textPath.ReadOnly = true;
			this.textPath.Size = new System.Drawing.Size(224, 64);
			this.textPath.TabIndex = 3;
			this.textPath.Text = "";
			// 
			// textName
			// 
			this.textName.BorderStyle = System.Windows.Forms.BorderStyle.None;
			this.textName.Location = new System.Drawing.Point(72, 24);
			this.textName.Multiline = true;
			this.textName.Name = "textName";
			this.textName.ReadOnly = true;
			this.textName.Size = new System.Drawing.Size(200, 40);
			this.textName.TabIndex = 2;
			this.textName.Text = "";
			// 
			// label2
			// 
			this.label2.Location = new System.Drawing.Point(8, 24);
			this.label2.Name = "label2";
			this.label2.Size = new System.Drawing.Size(40, 16);
			this.label2.TabIndex = 0;
			this.label2.Text = "名前：";
			// 
			// label4
			// 
			this.label4.Location = new System.Drawing.Point(8, 72);
			this.label4.Name = "label4";
			this.label4.Size = new System.Drawing.Size(32, 16);
			this.label4.TabIndex = 1;
			this.label4.Text = "パス：";
			// 
			// ScriptSettingForm
			// 
			this.AcceptButton = this.buttonOK;
			this.AutoScaleBaseSize = new System.Drawing.Size(5, 12);
			this.CancelButton = this.buttonCancel;
			this.ClientSize = new System.Drawing.Size(528, 357);
			this.Controls.Add(this.groupBox);
			this.Controls.Add(this.treeScript);
			this.Controls.Add(this.buttonCancel);
			this.Controls.Add(this.buttonOK);
			this.Controls.Add(this.label1);
			this.FormBorderStyle = System.Windows.Forms.FormBorderStyle.FixedDialog;
			this.Icon = ((System.Drawing.Icon)(resources.GetObject("$this.Icon")));
			this.MaximizeBox = false;
			this.MinimizeBox = false;
			this.Name = "ScriptSettingForm";
			this.ShowInTaskbar = false;
			this.Text = "スクリプトの設定";
			this.groupBox.ResumeLayout(false);
			this.ResumeLayout(false);

		}
		#endregion

		private void buttonOK_Click(object sender, EventArgs e) {
			SaveNode(this.parserNode, this.mixiBrowseScripts.ParserScriptCollection);
			SaveNode(this.utilNode, this.mixiBrowseScripts.UtilScriptCollection);
			// The Cancel button closes through its DialogResult without calling SaveNode, so check
			// changes made there are discarded.
			this.Close();
		}

		private void treeScript_AfterSelect(object sender, TreeViewEventArgs e) {
			object obj = e.Node.Tag;
			if(obj is IOScriptCollection) {
				string path = ((IOScriptCollection)obj).FolderPath;
				// Image 0 marks a group and image 1 a script, matching the indexes InitNode gives
				// the nodes.
				this.pictureIcon.Image = this.imageList.Images[0];
				this.textName.Text = obj is ParserScriptCollection ?
					"パーサー\r\nページを解析して情報を取得するスクリプトの一覧です。" :
					"ユーティリティー\r\nパーサースクリプトから使用できるスクリプトの一覧です。\n";
				// A trailing backslash is appended so the path reads as a folder.
				this.textPath.Text = path + "\\";
			}
			else if(obj is Script) {
				string path = ((Script)obj).SourcePath;
				this.pictureIcon.Image = this.imageList.Images[1];
				this.textName.Text = Path.GetFileName(path);
				this.textPath.Text = path;
			}
		}
		/// <summary>
		/// ペアレントの子どもたちの情報をコレクションに保存します。
		/// </summary>
		/// <param name="parent"></param>
		/// <param name="collection"></param>
		private void SaveNode(TreeNode parent, IOScriptCollection collection) {
			for(int i = 0; i < Math.Max(collection.Count, parent.Nodes.Count); i++) {
				collection[i].Enabled = parent.Nodes[i].Checked;
			}
			collection.Save();
			// Called after Save, so the collection runs the items whose flags were just stored.
			collection.RunEnabledItem();
		}

		private void treeScript_BeforeCheck(object sender, TreeViewCancelEventArgs e) {
			if(e.Node == this.utilNode || e.Node == this.parserNode) {
				e.Cancel = true;
			}
		}
	}
}
