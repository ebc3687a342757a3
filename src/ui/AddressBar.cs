/*
 * Provides a single-line URL box for the main window and hands its text to the main browser pane
 * when Enter is pressed. The pane is looked up when the control loads. Focusing the box selects
 * all of its text, so a new address can be typed over the old one. The edit-command overrides let
 * the shared menu cut, copy, paste and select text in the box.
 */
using System;
using System.Drawing;
using System.Windows.Forms;

namespace mixibrowse.ui {
	public class AddressBar : mixibrowse.ui.EditableUserControl {
		private System.Windows.Forms.TextBox textUrl;
		private System.ComponentModel.Container components = null;

		BrowserPane browserPane;

		#region CUSTOM_METHODS
        /// <summary>
        /// Hides the control's own Text, so callers read and write the URL box directly.
        /// </summary>
        public string Text {
            get {
                return textUrl.Text;
            }
            set {
                this.textUrl.Text = value;
            }
        }

		public AddressBar() {
			InitializeComponent();

			// These events are wired after InitializeComponent because textUrl does not exist
			// before it runs.
			this.textUrl.KeyDown  += new KeyEventHandler(this.textUrl_KeyDown);
			this.textUrl.GotFocus += new EventHandler(this.textUrl_GotFocus);

			this.Load  += new EventHandler(this.AddressBar_Load);
		}

		protected override void Dispose(bool disposing) {
			if(disposing) {
				if (components != null) {
					components.Dispose();
				}
			}
			base.Dispose( disposing );
		}

		#region InitializeComponent
		private void InitializeComponent() {
			this.textUrl = new System.Windows.Forms.TextBox();
			this.SuspendLayout();
			// 
			// textUrl
			// 
			this.textUrl.Dock = System.Windows.Forms.DockStyle.Fill;
			this.textUrl.Location = new System.Drawing.Point(0, 0);
			this.textUrl.Name = "textUrl";
			this.textUrl.Size = new System.Drawing.Size(512, 19);
			this.textUrl.TabIndex = 1;
			this.textUrl.Text = "http://mixi.jp/";
			// 
			// AddressBar
			// 
			this.Controls.Add(this.textUrl);
			this.Name = "AddressBar";
			this.Size = new System.Drawing.Size(512, 19);
			this.ResumeLayout(false);
		}
		#endregion
		#endregion

		#region OVERRIDE_METHODS
		/// <summary>
		/// True only when some text is highlighted, and this gates Cut and Copy.
		/// </summary>
		private bool IsSelected() {
			return (this.textUrl.SelectionLength != 0);
		}

		public override bool HasFocus() {
			return this.textUrl.Focused || this.Focused;
		}
		public override bool CanCut() {
			return IsSelected();
		}
		public override bool CanCopy() {
			return IsSelected();
		}
		/// <summary>
		/// Paste is offered only while the clipboard holds text.
		/// </summary>
		public override bool CanPaste() {
			IDataObject data = Clipboard.GetDataObject();
			return data != null && data.GetDataPresent(DataFormats.Text);
		}
		public override bool CanFind() {
			return false;
		}
		public override bool CanSelectAll() {
			return true;
		}
		public override bool CanDelete() {
			return this.textUrl.Text != "";
		}

		public override void DoCut() {
			this.textUrl.Cut();
		}
		public override void DoCopy() {
			this.textUrl.Copy();
		}
		public override void DoPaste() {
			this.textUrl.Paste();
		}
		public override void DoFind() {
			throw new NotImplementedException("検索できません");
		}
		public override void DoSelectAll() {
			this.textUrl.SelectAll();
		}
		public override void DoDelete() {
		}
		#endregion

		/// <summary>
		/// Enter opens the typed URL. The address-bar window setting picks the current tab or a new
		/// one, and Shift inverts that choice. If the pane was never found, browserPane is null,
		/// the exception is swallowed and nothing happens.
		/// </summary>
		private void textUrl_KeyDown(object sender, KeyEventArgs e)
		{
			if (e.KeyCode == Keys.Enter) {
				try {
					browserPane.OpenPage(this.Text, MixiBrowse.Settings.WindowAddressbar);
				}
				catch (NullReferenceException) { // テスト中
				}
			}
		}

		private void textUrl_GotFocus(object sender, EventArgs e)
		{
			this.textUrl.SelectAll();
		}

		/// <summary>
		/// The pane is fetched on Load rather than in the constructor. If the main form is missing,
		/// browserPane stays null.
		/// </summary>
		private void AddressBar_Load(object sender, EventArgs e)
		{
			try {
				browserPane = MixiBrowse.MainForm.BrowserPane;
			}
			catch (NullReferenceException) { // テスト中
			}
		}
	}
}
