/*
 * Shows a fixed-size dialog with the application icon, the running version and a link label,
 * closed by its OK button.
 */
using System;
using System.Drawing;
using System.Windows.Forms;

namespace mixibrowse
{
	public class About : System.Windows.Forms.Form
	{
		private System.Windows.Forms.Button buttonOk;
		private System.Windows.Forms.LinkLabel linkLabel1;
		private System.Windows.Forms.GroupBox groupBox;
		private System.Windows.Forms.Label label1;
		private System.Windows.Forms.Label label3;
		private System.Windows.Forms.Label labelVersion;
		private System.Windows.Forms.PictureBox pictureBox;

		private System.ComponentModel.Container components = null;

        public About() {
			InitializeComponent();
			// Replaces the designer's placeholder version text with the real version at
			// construction.
			this.labelVersion.Text = "ver. " + MixiBrowse.VersionText;
		}

		protected override void Dispose( bool disposing ) {
			if (disposing) {
				if (components != null) {
					components.Dispose();
				}
			}
			base.Dispose( disposing );
		}

		#region Windows Form Designer generated code
		private void InitializeComponent() {
            System.Resources.ResourceManager resources = new System.Resources.ResourceManager(typeof(About));
			this.buttonOk = new System.Windows.Forms.Button();
			this.linkLabel1 = new System.Windows.Forms.LinkLabel();
			this.labelVersion = new System.Windows.Forms.Label();
			this.groupBox = new System.Windows.Forms.GroupBox();
			this.label3 = new System.Windows.Forms.Label();
			this.label1 = new System.Windows.Forms.Label();
			this.pictureBox = new System.Windows.Forms.PictureBox();
			this.groupBox.SuspendLayout();
			this.SuspendLayout();
			// 
			// buttonOk
			// 
			this.buttonOk.DialogResult = System.Windows.Forms.DialogResult.Cancel;
			this.buttonOk.Location = new System.Drawing.Point(72, 112);
			this.buttonOk.Name = "buttonOk";
			this.buttonOk.Size = new System.Drawing.Size(88, 23);
			this.buttonOk.TabIndex = 0;
			this.buttonOk.Text = "OK";
			this.buttonOk.Click += new System.EventHandler(this.buttonOk_Click);
			// 
			// linkLabel1
			// 
			this.linkLabel1.Location = new System.Drawing.Point(72, 56);
			this.linkLabel1.Name = "linkLabel1";
			this.linkLabel1.Size = new System.Drawing.Size(208, 24);
			this.linkLabel1.TabIndex = 1;
			this.linkLabel1.TabStop = true;
			this.linkLabel1.Text = "http://www.homepage.example/program/mb/";
			// 
			// labelVersion
			// 
			this.labelVersion.Location = new System.Drawing.Point(72, 24);
			this.labelVersion.Name = "labelVersion";
			this.labelVersion.Size = new System.Drawing.Size(100, 16);
			this.labelVersion.TabIndex = 3;
			this.labelVersion.Text = "Ver 1.0.0";
			// 
			// groupBox
			// 
			this.groupBox.Controls.Add(this.label3);
			this.groupBox.Controls.Add(this.label1);
			this.groupBox.Controls.Add(this.labelVersion);
			this.groupBox.Controls.Add(this.linkLabel1);
			this.groupBox.Location = new System.Drawing.Point(72, 8);
			this.groupBox.Name = "groupBox";
			this.groupBox.Size = new System.Drawing.Size(296, 88);
			this.groupBox.TabIndex = 6;
			this.groupBox.TabStop = false;
			this.groupBox.Text = "mixi ブラウザ(仮)";
			// 
			// label3
			// 
			this.label3.Location = new System.Drawing.Point(8, 56);
			this.label3.Name = "label3";
			this.label3.Size = new System.Drawing.Size(56, 23);
			this.label3.TabIndex = 5;
			this.label3.Text = "URL：";
			// 
			// label1
			// 
			this.label1.Location = new System.Drawing.Point(8, 24);
			this.label1.Name = "label1";
			this.label1.Size = new System.Drawing.Size(64, 23);
			this.label1.TabIndex = 4;
			this.label1.Text = "バージョン：";
			// 
			// pictureBox
			// 
			this.pictureBox.BackColor = System.Drawing.SystemColors.Control;
            this.pictureBox.Image = ((System.Drawing.Image)(resources.GetObject("pictureBox.Image")));
			this.pictureBox.Location = new System.Drawing.Point(8, 8);
			this.pictureBox.Name = "pictureBox";
			this.pictureBox.Size = new System.Drawing.Size(48, 48);
			this.pictureBox.SizeMode = System.Windows.Forms.PictureBoxSizeMode.AutoSize;
			this.pictureBox.TabIndex = 7;
			this.pictureBox.TabStop = false;
			// 
			// About
			// 
			this.AcceptButton = this.buttonOk;
			this.AutoScaleBaseSize = new System.Drawing.Size(5, 12);
			this.CancelButton = this.buttonOk;
			this.ClientSize = new System.Drawing.Size(386, 143);
			this.Controls.Add(this.pictureBox);
			this.Controls.Add(this.buttonOk);
			this.Controls.Add(this.groupBox);
			this.FormBorderStyle = System.Windows.Forms.FormBorderStyle.FixedDialog;
			this.MaximizeBox = false;
			this.MinimizeBox = false;
			this.Name = "About";
			this.ShowInTaskbar = false;
			this.Text = "バージョン情報";
			this.groupBox.ResumeLayout(false);
			this.ResumeLayout(false);

        }
		#endregion

		/// <summary>
		/// Enter and Escape also reach this button, because it is both the AcceptButton and the
		/// CancelButton.
		/// </summary>
		private void buttonOk_Click(object sender, System.EventArgs e) {
			this.Close();
		}
	}
}
