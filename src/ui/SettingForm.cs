/*
 * A settings dialog that copies values from the shared MixiBrowse.Settings object into its
 * controls when it is built, lets the user edit them on five tab pages, and writes them back only
 * when OK is pressed. Each settings area has an Init method (settings to controls) and an Apply
 * method (controls to settings), called in matching groups from the constructor and
 * buttonOK_Click. Cancel is the form's CancelButton and calls no Apply method, so the settings
 * object stays as it was. CheckedChanged handlers enable or disable dependent controls to match
 * their checkbox or radio button.
 */
using System;
using System.Drawing;
using System.ComponentModel;
using System.Windows.Forms;

namespace mixibrowse.ui
{
	public class SettingForm : System.Windows.Forms.Form
	{
		private System.Windows.Forms.Button buttonOK;
		private System.Windows.Forms.Button buttonCancel;
		private System.Windows.Forms.TabControl tabControl;
		private System.Windows.Forms.TabPage tabStartUp;
		private System.Windows.Forms.TabPage tabProxy;
		private System.Windows.Forms.TabPage tabTour;
		private System.Windows.Forms.Panel panel;
		private System.Windows.Forms.Label label1;
		private System.Windows.Forms.Button buttonStartUpCandidate;
		private System.Windows.Forms.TextBox textStartUp;
		private System.Windows.Forms.RadioButton radioProxyOriginal;
		private System.Windows.Forms.RadioButton radioProxyIE;
		private System.Windows.Forms.NumericUpDown numericPeriodicTourSpan;
		private System.Windows.Forms.CheckBox checkPeriodicTour;
		private System.Windows.Forms.Label label2;
		private System.Windows.Forms.Label label3;
		private System.Windows.Forms.CheckBox checkTourOnStartUp;
		private System.Windows.Forms.ContextMenu contextPageCandidate;
		private System.Windows.Forms.MenuItem menuPageBlank;
		private System.Windows.Forms.MenuItem menuPageTop;
		private System.Windows.Forms.MenuItem menuPageProfile;
		private System.Windows.Forms.Label label4;
		private System.Windows.Forms.ComboBox proxyServer;
		private System.Windows.Forms.Label label5;
		private System.Windows.Forms.TabPage tabTab;
		private System.Windows.Forms.Label label6;
		private System.Windows.Forms.Label label7;
		private System.Windows.Forms.Label label8;
		private System.Windows.Forms.GroupBox groupBox1;
		private System.Windows.Forms.ComboBox comboTabAfterClose;
		private System.Windows.Forms.ComboBox comboTabNew;
		private System.Windows.Forms.CheckBox checkTabMultiline;
		private System.Windows.Forms.NumericUpDown numericTabWidth;
		private System.Windows.Forms.CheckBox checkTabSizeFixed;
		private System.Windows.Forms.TabPage tabWindow;
		private System.Windows.Forms.GroupBox groupBox2;
		private System.Windows.Forms.CheckBox checkWindowInMixi;
		private System.Windows.Forms.CheckBox checkWindowOutMixi;
		private System.Windows.Forms.CheckBox checkWindowAddress;
		private System.Windows.Forms.CheckBox checkWindowSide;
		private System.Windows.Forms.GroupBox groupBox3;

		/// <summary>
		/// Taken from MixiBrowse.Settings in the constructor; the Apply methods write straight into
		/// this object, so anything else holding it sees the new values as soon as OK is pressed.
		/// </summary>
		private Settings settings;
		private System.Windows.Forms.CheckBox checkWindowActivate;

		/// <summary>
		/// 必要なデザイナ変数です。
		/// </summary>
		private System.ComponentModel.Container components = null;

		public SettingForm()
		{
			// Must run before the Init calls, because they read and write controls that
			// InitializeComponent creates.
			InitializeComponent();
			settings = MixiBrowse.Settings;
			InitStartUp();
			InitWindow();
			InitTab();
			InitProxy();
			InitTour();
		}

		// 
		// [スタートアップ]
		// 
		private void InitStartUp()
		{
			// スタートアップ
			textStartUp.Text = settings.StartUpUrl;
		}

		private void ApplyStartUp()
		{
			settings.StartUpUrl = textStartUp.Text;
		}

		private void buttonStartUpCandidate_Click(object sender, System.EventArgs e)
		{
			// Offsetting by the button's height opens the candidate menu just below the button.
			contextPageCandidate.Show(buttonStartUpCandidate,
				new Point(0, buttonStartUpCandidate.Height));
		}

		/// <summary>
		/// All three menu items share this handler, and sender tells which one was clicked; the
		/// chosen URL only fills the text box and is stored when OK is pressed.
		/// </summary>
		private void menuPageCandidate_Click(object sender, System.EventArgs e)
		{
			if (sender.Equals(menuPageBlank))
				textStartUp.Text = "about:blank";
			if (sender.Equals(menuPageTop))
				textStartUp.Text = "http://mixi.jp/home.pl";
			if (sender.Equals(menuPageProfile))
				textStartUp.Text = "http://mixi.jp/show_profile.pl";
		}

		// 
		// [ウインドウ]
		// 
		private void InitWindow()
		{
			checkWindowAddress.Checked = settings.WindowAddressbar;
			checkWindowSide.Checked = settings.WindowSidebar;
			checkWindowActivate.Checked = settings.WindowActivate;
		}

		private void ApplyWindow()
		{
			settings.WindowAddressbar	= checkWindowAddress.Checked;
			settings.WindowSidebar		= checkWindowSide.Checked;
			settings.WindowActivate		= checkWindowActivate.Checked;
		}

		// 
		// [タブ]
		// 
		private void InitTab()
		{
			// 新しいタブを開く位置
			comboTabNew.SelectedIndex = (int)settings.TabPosNew;
			// The combo item index and the TabPosition enum value are cast into each other in both
			// directions, so the four items must stay in the enum's numeric order; a stored value
			// outside 0–3 would make SelectedIndex throw.
			comboTabAfterClose.SelectedIndex = (int)settings.TabPosAfterClose; 

			// タブの幅
			checkTabSizeFixed.Checked = settings.TabSizeFixed;
			// The designer limits this control to 10–255, so a stored width outside that range
			// throws here.
			numericTabWidth.Value = settings.TabWidth;
			checkTabMultiline.Checked = settings.TabMultiline;
			// Called directly because setting Checked to the value it already has raises no
			// CheckedChanged, which would leave Enabled at its designer default.
			checkTabSizeFixed_CheckedChanged(this, null);
		}

		private void ApplyTab()
		{
			settings.TabPosNew			= (Settings.TabPosition)comboTabNew.SelectedIndex;
			settings.TabPosAfterClose	= (Settings.TabPosition)comboTabAfterClose.SelectedIndex;
			settings.TabSizeFixed		= checkTabSizeFixed.Checked;
			settings.TabWidth			= (int)numericTabWidth.Value;
			settings.TabMultiline		= checkTabMultiline.Checked;
		}

		// 幅固定のチェックによって、numericTabWidth のアクティブ／非アクティブを切り替える
		private void checkTabSizeFixed_CheckedChanged(object sender, System.EventArgs e)
		{
			numericTabWidth.Enabled = checkTabSizeFixed.Checked;
		}

		// 
		// [プロクシ]
		// 
		private void InitProxy()
		{
			radioProxyIE.Checked			= settings.ProxyIE;
			radioProxyOriginal.Checked	= settings.ProxyOriginal;
			proxyServer.Text				= settings.ProxyServer;
		}

		private void ApplyProxy()
		{
			settings.ProxyIE = radioProxyIE.Checked;
			// ProxyOriginal is the inverse of the IE radio and is not read from
			// radioProxyOriginal; if neither radio is checked, ProxyOriginal is stored as true.
			settings.ProxyOriginal = !radioProxyIE.Checked;
			if (settings.ProxyOriginal)
			{
				// When the IE option is chosen the stored server is left as it was, so an earlier
				// entry is kept.
				settings.ProxyServer = proxyServer.Text;
			}
		}

		// プロクシのラジオボタンの選択に応じて、プロクシサーバ入力欄の
		// 有効・無効を切り替える。
		private void radioProxy_CheckedChanged(object sender, System.EventArgs e)
		{
			// Enabled depends on which radio raised the event, not on its Checked value.
			bool show = sender.Equals(radioProxyOriginal);
			proxyServer.Enabled = show;
		}

		// 
		// [巡回]
		// 
		private void InitTour()
		{
			// The range is set before Value is assigned, since a Value outside the range throws.
			numericPeriodicTourSpan.Maximum		= 120;
			numericPeriodicTourSpan.Minimum		= 5;
			checkTourOnStartUp.Checked		= settings.TourOnStartUp;
			checkPeriodicTour.Checked		= settings.PeriodicTour;
			// As for the tab width, the enabled states are set even when Checked is unchanged.
			checkPeriodicTour_CheckedChanged(this, null);
			// PeriodicTourSpan is held in seconds and shown in whole minutes by integer division:
			// 900 shows as 15, and 90 gives 1, which is below the minimum of 5 and would throw.
			numericPeriodicTourSpan.Value		= settings.PeriodicTourSpan / 60;
		}

		private void ApplyTour()
		{
			settings.TourOnStartUp		= checkTourOnStartUp.Checked;
			settings.PeriodicTour		= checkPeriodicTour.Checked;
			// Minutes go back to seconds, so 15 is stored as 900.
			settings.PeriodicTourSpan	= (int)numericPeriodicTourSpan.Value * 60;
		}

		// 定期巡回のチェックに応じて、関連するコントロールのアクティブ／非アクティブ
		// を切り替える。
		private void checkPeriodicTour_CheckedChanged(object sender, System.EventArgs e)
		{
			// While periodic touring is on, the startup-tour box is greyed out, but ApplyTour
			// still saves its Checked value.
			checkTourOnStartUp.Enabled		= !checkPeriodicTour.Checked;
			numericPeriodicTourSpan.Enabled	= checkPeriodicTour.Checked;
		}


		/// <summary>
		/// 使用されているリソースに後処理を実行します。
		/// </summary>
		protected override void Dispose( bool disposing )
		{
			// Container components are disposed only on an explicit Dispose, not from a finalizer.
			if( disposing )
			{
				if(components != null)
				{
					components.Dispose();
				}
			}
			base.Dispose( disposing );
		}

		#region Windows フォーム デザイナで生成されたコード 
		/// <summary>
		/// デザイナ サポートに必要なメソッドです。このメソッド内容を
		/// コード エディタで変更しないでください。
		/// </summary>
		private void InitializeComponent()
		{
			this.buttonOK = new System.Windows.Forms.Button();
			this.buttonCancel = new System.Windows.Forms.Button();
			this.tabControl = new System.Windows.Forms.TabControl();
			this.tabStartUp = new System.Windows.Forms.TabPage();
			this.panel = new System.Windows.Forms.Panel();
			this.buttonStartUpCandidate = new System.Windows.Forms.Button();
			this.textStartUp = new System.Windows.Forms.TextBox();
			this.label1 = new System.Windows.Forms.Label();
			this.tabTab = new System.Windows.Forms.TabPage();
			this.comboTabNew = new System.Windows.Forms.ComboBox();
			this.groupBox1 = new System.Windows.Forms.GroupBox();
			this.checkTabMultiline = new System.Windows.Forms.CheckBox();
			this.label8 = new System.Windows.Forms.Label();
			this.numericTabWidth = new System.Windows.Forms.NumericUpDown();
			this.checkTabSizeFixed = new System.Windows.Forms.CheckBox();
			this.label7 = new System.Windows.Forms.Label();
			this.label6 = new System.Windows.Forms.Label();
			this.comboTabAfterClose = new System.Windows.Forms.ComboBox();
			this.tabProxy = new System.Windows.Forms.TabPage();
			this.label4 = new System.Windows.Forms.Label();
			this.proxyServer = new System.Windows.Forms.ComboBox();
			this.radioProxyOriginal = new System.Windows.Forms.RadioButton();
			this.radioProxyIE = new System.Windows.Forms.RadioButton();
			this.label5 = new System.Windows.Forms.Label();
			this.tabTour = new System.Windows.Forms.TabPage();
			this.checkTourOnStartUp = new System.Windows.Forms.CheckBox();
			this.label3 = new System.Windows.Forms.Label();
			this.label2 = new System.Windows.Forms.Label();
			this.checkPeriodicTour = new System.Windows.Forms.CheckBox();
			this.numericPeriodicTourSpan = new System.Windows.Forms.NumericUpDown();
			this.contextPageCandidate = new System.Windows.Forms.ContextMenu();
			this.menuPageBlank = new System.Windows.Forms.MenuItem();
			this.menuPageTop = new System.Windows.Forms.MenuItem();
			this.menuPageProfile = new System.Windows.Forms.MenuItem();
			this.tabWindow = new System.Windows.Forms.TabPage();
			this.groupBox2 = new System.Windows.Forms.GroupBox();
			this.checkWindowInMixi = new System.Windows.Forms.CheckBox();
			this.checkWindowOutMixi = new System.Windows.Forms.CheckBox();
			this.checkWindowAddress = new System.Windows.Forms.CheckBox();
			this.checkWindowSide = new System.Windows.Forms.CheckBox();
			this.checkWindowActivate = new System.Windows.Forms.CheckBox();
			this.groupBox3 = new System.Windows.Forms.GroupBox();
			this.tabControl.SuspendLayout();
			this.tabStartUp.SuspendLayout();
			this.panel.SuspendLayout();
			this.tabTab.SuspendLayout();
			((System.ComponentModel.ISupportInitialize)(this.numericTabWidth)).BeginInit();
			this.tabProxy.SuspendLayout();
			this.tabTour.SuspendLayout();
			((System.ComponentModel.ISupportInitialize)(this.numericPeriodicTourSpan)).BeginInit();
			this.tabWindow.SuspendLayout();
			this.groupBox2.SuspendLayout();
			this.SuspendLayout();
			// 
			// buttonOK
			// 
			this.buttonOK.Anchor = (System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Right);
			this.buttonOK.Location = new System.Drawing.Point(172, 224);
			this.buttonOK.Name = "buttonOK";
			this.buttonOK.TabIndex = 1;
			this.buttonOK.Text = "OK";
			this.buttonOK.Click += new System.EventHandler(this.buttonOK_Click);
			// 
			// buttonCancel
			// 
			this.buttonCancel.Anchor = (System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Right);
			this.buttonCancel.DialogResult = System.Windows.Forms.DialogResult.Cancel;
			this.buttonCancel.Location = new System.Drawing.Point(260, 224);
			this.buttonCancel.Name = "buttonCancel";
			this.buttonCancel.TabIndex = 2;
			this.buttonCancel.Text = "キャンセル";
			// 
			// tabControl
			// 
			this.tabControl.Anchor = (System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Left | System.Windows.Forms.AnchorStyles.Right);
			this.tabControl.Controls.Add(this.tabStartUp);
			this.tabControl.Controls.Add(this.tabWindow);
			this.tabControl.Controls.Add(this.tabTab);
			this.tabControl.Controls.Add(this.tabProxy);
			this.tabControl.Controls.Add(this.tabTour);
			this.tabControl.Location = new System.Drawing.Point(8, 8);
			this.tabControl.Name = "tabControl";
			this.tabControl.SelectedIndex = 0;
			this.tabControl.Size = new System.Drawing.Size(328, 208);
			this.tabControl.TabIndex = 0;
			// 
			// tabStartUp
			// 
			this.tabStartUp.Controls.Add(this.panel);
			this.tabStartUp.Location = new System.Drawing.Point(4, 21);
			this.tabStartUp.Name = "tabStartUp";
			this.tabStartUp.Size = new System.Drawing.Size(320, 183);
			this.tabStartUp.TabIndex = 0;
			this.tabStartUp.Text = "スタートアップ";
			// 
			// panel
			// 
			this.panel.Controls.Add(this.buttonStartUpCandidate);
			this.panel.Controls.Add(this.textStartUp);
			this.panel.Controls.Add(this.label1);
			this.panel.Dock = System.Windows.Forms.DockStyle.Fill;
			this.panel.Location = new System.Drawing.Point(0, 0);
			this.panel.Name = "panel";
			this.panel.Size = new System.Drawing.Size(320, 183);
			this.panel.TabIndex = 7;
			// 
			// buttonStartUpCandidate
			// 
			this.buttonStartUpCandidate.Location = new System.Drawing.Point(256, 24);
			this.buttonStartUpCandidate.Name = "buttonStartUpCandidate";
			this.buttonStartUpCandidate.Size = new System.Drawing.Size(24, 20);
			this.buttonStartUpCandidate.TabIndex = 2;
			this.buttonStartUpCandidate.Text = "▼";
			this.buttonStartUpCandidate.Click += new System.EventHandler(this.buttonStartUpCandidate_Click);
			// 
			// textStartUp
			// 
			this.textStartUp.Location = new System.Drawing.Point(8, 24);
			this.textStartUp.Name = "textStartUp";
			this.textStartUp.Size = new System.Drawing.Size(240, 19);
			this.textStartUp.TabIndex = 1;
			this.textStartUp.Text = "";
			// 
			// label1
			// 
			this.label1.Location = new System.Drawing.Point(8, 8);
			this.label1.Name = "label1";
			this.label1.Size = new System.Drawing.Size(112, 16);
			this.label1.TabIndex = 0;
			this.label1.Text = "起動時に開くページ：";
			// 
			// tabTab
			// 
			this.tabTab.Controls.Add(this.comboTabNew);
			this.tabTab.Controls.Add(this.groupBox1);
			this.tabTab.Controls.Add(this.checkTabMultiline);
			this.tabTab.Controls.Add(this.label8);
			this.tabTab.Controls.Add(this.numericTabWidth);
			this.tabTab.Controls.Add(this.checkTabSizeFixed);
			this.tabTab.Controls.Add(this.label7);
			this.tabTab.Controls.Add(this.label6);
			this.tabTab.Controls.Add(this.comboTabAfterClose);
			this.tabTab.Location = new System.Drawing.Point(4, 21);
			this.tabTab.Name = "tabTab";
			this.tabTab.Size = new System.Drawing.Size(320, 183);
			this.tabTab.TabIndex = 3;
			this.tabTab.Text = "タブ";
			// 
			// comboTabNew
			// 
			this.comboTabNew.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
			this.comboTabNew.Items.AddRange(new object[] {
															 "アクティブの右側",
															 "アクティブの左側",
															 "右端",
															 "左端"});
			this.comboTabNew.Location = new System.Drawing.Point(152, 8);
			this.comboTabNew.Name = "comboTabNew";
			this.comboTabNew.Size = new System.Drawing.Size(144, 20);
			this.comboTabNew.TabIndex = 1;
			// 
			// groupBox1
			// 
			this.groupBox1.Location = new System.Drawing.Point(8, 72);
			this.groupBox1.Name = "groupBox1";
			this.groupBox1.Size = new System.Drawing.Size(304, 4);
			this.groupBox1.TabIndex = 6;
			this.groupBox1.TabStop = false;
			this.groupBox1.Visible = false;
			// 
			// checkTabMultiline
			// 
			this.checkTabMultiline.Location = new System.Drawing.Point(8, 112);
			this.checkTabMultiline.Name = "checkTabMultiline";
			this.checkTabMultiline.Size = new System.Drawing.Size(160, 16);
			this.checkTabMultiline.TabIndex = 6;
			this.checkTabMultiline.Text = "複数列表示を行う(&M)";
			this.checkTabMultiline.Visible = false;
			// 
			// label8
			// 
			this.label8.Location = new System.Drawing.Point(272, 88);
			this.label8.Name = "label8";
			this.label8.Size = new System.Drawing.Size(24, 16);
			this.label8.TabIndex = 4;
			this.label8.Text = "px";
			this.label8.Visible = false;
			// 
			// numericTabWidth
			// 
			this.numericTabWidth.Location = new System.Drawing.Point(192, 88);
			this.numericTabWidth.Maximum = new System.Decimal(new int[] {
																			255,
																			0,
																			0,
																			0});
			this.numericTabWidth.Minimum = new System.Decimal(new int[] {
																			10,
																			0,
																			0,
																			0});
			this.numericTabWidth.Name = "numericTabWidth";
			this.numericTabWidth.Size = new System.Drawing.Size(72, 19);
			this.numericTabWidth.TabIndex = 5;
			this.numericTabWidth.Value = new System.Decimal(new int[] {
																		  10,
																		  0,
																		  0,
																		  0});
			this.numericTabWidth.Visible = false;
			// 
			// checkTabSizeFixed
			// 
			this.checkTabSizeFixed.Location = new System.Drawing.Point(8, 88);
			this.checkTabSizeFixed.Name = "checkTabSizeFixed";
			this.checkTabSizeFixed.Size = new System.Drawing.Size(160, 16);
			this.checkTabSizeFixed.TabIndex = 4;
			this.checkTabSizeFixed.Text = "タブのサイズを固定する(&F)：";
			this.checkTabSizeFixed.Visible = false;
			this.checkTabSizeFixed.CheckedChanged += new System.EventHandler(this.checkTabSizeFixed_CheckedChanged);
			// 
			// label7
			// 
			this.label7.Location = new System.Drawing.Point(8, 32);
			this.label7.Name = "label7";
			this.label7.Size = new System.Drawing.Size(136, 16);
			this.label7.TabIndex = 2;
			this.label7.Text = "閉じた後に表示するタブ：";
			// 
			// label6
			// 
			this.label6.Location = new System.Drawing.Point(8, 8);
			this.label6.Name = "label6";
			this.label6.Size = new System.Drawing.Size(136, 16);
			this.label6.TabIndex = 0;
			this.label6.Text = "新しいタブの追加位置：";
			// 
			// comboTabAfterClose
			// 
			this.comboTabAfterClose.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
			this.comboTabAfterClose.Items.AddRange(new object[] {
																	"アクティブの右側",
																	"アクティブの左側",
																	"右端",
																	"左端"});
			this.comboTabAfterClose.Location = new System.Drawing.Point(152, 32);
			this.comboTabAfterClose.Name = "comboTabAfterClose";
			this.comboTabAfterClose.Size = new System.Drawing.Size(144, 20);
			this.comboTabAfterClose.TabIndex = 3;
			// 
			// tabProxy
			// 
			this.tabProxy.Controls.Add(this.label4);
			this.tabProxy.Controls.Add(this.proxyServer);
			this.tabProxy.Controls.Add(this.radioProxyOriginal);
			this.tabProxy.Controls.Add(this.radioProxyIE);
			this.tabProxy.Controls.Add(this.label5);
			this.tabProxy.Location = new System.Drawing.Point(4, 21);
			this.tabProxy.Name = "tabProxy";
			this.tabProxy.Size = new System.Drawing.Size(320, 183);
			this.tabProxy.TabIndex = 1;
			this.tabProxy.Text = "プロクシ";
			// 
			// label4
			// 
			this.label4.Location = new System.Drawing.Point(32, 40);
			this.label4.Name = "label4";
			this.label4.Size = new System.Drawing.Size(272, 48);
			this.label4.TabIndex = 8;
			this.label4.Text = "ただし、自動構成スクリプト(proxy.pac)の設定を読みとることはできません。インターネットオプションにて、明示的にプロクシを指定していた場合のみ有効です。";
			// 
			// proxyServer
			// 
			this.proxyServer.Location = new System.Drawing.Point(32, 120);
			this.proxyServer.Name = "proxyServer";
			this.proxyServer.Size = new System.Drawing.Size(216, 20);
			this.proxyServer.TabIndex = 2;
			// 
			// radioProxyOriginal
			// 
			this.radioProxyOriginal.Location = new System.Drawing.Point(16, 96);
			this.radioProxyOriginal.Name = "radioProxyOriginal";
			this.radioProxyOriginal.Size = new System.Drawing.Size(216, 16);
			this.radioProxyOriginal.TabIndex = 1;
			this.radioProxyOriginal.Text = "独自に設定する";
			this.radioProxyOriginal.CheckedChanged += new System.EventHandler(this.radioProxy_CheckedChanged);
			// 
			// radioProxyIE
			// 
			this.radioProxyIE.Location = new System.Drawing.Point(16, 16);
			this.radioProxyIE.Name = "radioProxyIE";
			this.radioProxyIE.Size = new System.Drawing.Size(232, 24);
			this.radioProxyIE.TabIndex = 0;
			this.radioProxyIE.Text = "Internet Explorer の設定を利用する";
			this.radioProxyIE.CheckedChanged += new System.EventHandler(this.radioProxy_CheckedChanged);
			// 
			// label5
			// 
			this.label5.Location = new System.Drawing.Point(32, 144);
			this.label5.Name = "label5";
			this.label5.Size = new System.Drawing.Size(264, 16);
			this.label5.TabIndex = 8;
			this.label5.Text = "例）proxy.example.com:8080";
			// 
			// tabTour
			// 
			this.tabTour.Controls.Add(this.checkTourOnStartUp);
			this.tabTour.Controls.Add(this.label3);
			this.tabTour.Controls.Add(this.label2);
			this.tabTour.Controls.Add(this.checkPeriodicTour);
			this.tabTour.Controls.Add(this.numericPeriodicTourSpan);
			this.tabTour.Location = new System.Drawing.Point(4, 21);
			this.tabTour.Name = "tabTour";
			this.tabTour.Size = new System.Drawing.Size(320, 183);
			this.tabTour.TabIndex = 2;
			this.tabTour.Text = "巡回";
			// 
			// checkTourOnStartUp
			// 
			this.checkTourOnStartUp.Location = new System.Drawing.Point(24, 104);
			this.checkTourOnStartUp.Name = "checkTourOnStartUp";
			this.checkTourOnStartUp.Size = new System.Drawing.Size(144, 24);
			this.checkTourOnStartUp.TabIndex = 3;
			this.checkTourOnStartUp.Text = "起動時に巡回を行う";
			// 
			// label3
			// 
			this.label3.Location = new System.Drawing.Point(200, 48);
			this.label3.Name = "label3";
			this.label3.Size = new System.Drawing.Size(96, 16);
			this.label3.TabIndex = 3;
			this.label3.Text = "分 (5～120）";
			// 
			// label2
			// 
			this.label2.Location = new System.Drawing.Point(24, 48);
			this.label2.Name = "label2";
			this.label2.Size = new System.Drawing.Size(80, 23);
			this.label2.TabIndex = 1;
			this.label2.Text = "時間間隔(&S)：";
			// 
			// checkPeriodicTour
			// 
			this.checkPeriodicTour.Location = new System.Drawing.Point(24, 16);
			this.checkPeriodicTour.Name = "checkPeriodicTour";
			this.checkPeriodicTour.TabIndex = 0;
			this.checkPeriodicTour.Text = "定期巡回を行う";
			this.checkPeriodicTour.CheckedChanged += new System.EventHandler(this.checkPeriodicTour_CheckedChanged);
			// 
			// numericPeriodicTourSpan
			// 
			this.numericPeriodicTourSpan.Location = new System.Drawing.Point(120, 48);
			this.numericPeriodicTourSpan.Name = "numericPeriodicTourSpan";
			this.numericPeriodicTourSpan.Size = new System.Drawing.Size(72, 19);
			this.numericPeriodicTourSpan.TabIndex = 2;
			// 
			// contextPageCandidate
			// 
			this.contextPageCandidate.MenuItems.AddRange(new System.Windows.Forms.MenuItem[] {
																								 this.menuPageBlank,
																								 this.menuPageTop,
																								 this.menuPageProfile});
			// 
			// menuPageBlank
			// 
			this.menuPageBlank.Index = 0;
			this.menuPageBlank.Text = "空白ページ(&B)";
			this.menuPageBlank.Click += new System.EventHandler(this.menuPageCandidate_Click);
			// 
			// menuPageTop
			// 
			this.menuPageTop.Index = 1;
			this.menuPageTop.Text = "mixi.jp トップページ(&T)";
			this.menuPageTop.Click += new System.EventHandler(this.menuPageCandidate_Click);
			// 
			// menuPageProfile
			// 
			this.menuPageProfile.Index = 2;
			this.menuPageProfile.Text = "自分のプロフィール(&P)";
			this.menuPageProfile.Click += new System.EventHandler(this.menuPageCandidate_Click);
			// 
			// tabWindow
			// 
			this.tabWindow.Controls.Add(this.groupBox2);
			this.tabWindow.Location = new System.Drawing.Point(4, 21);
			this.tabWindow.Name = "tabWindow";
			this.tabWindow.Size = new System.Drawing.Size(320, 183);
			this.tabWindow.TabIndex = 4;
			this.tabWindow.Text = "ウインドウ";
			// 
			// groupBox2
			// 
			this.groupBox2.Controls.Add(this.groupBox3);
			this.groupBox2.Controls.Add(this.checkWindowActivate);
			this.groupBox2.Controls.Add(this.checkWindowInMixi);
			this.groupBox2.Controls.Add(this.checkWindowOutMixi);
			this.groupBox2.Controls.Add(this.checkWindowAddress);
			this.groupBox2.Controls.Add(this.checkWindowSide);
			this.groupBox2.Location = new System.Drawing.Point(8, 8);
			this.groupBox2.Name = "groupBox2";
			this.groupBox2.Size = new System.Drawing.Size(304, 88);
			this.groupBox2.TabIndex = 0;
			this.groupBox2.TabStop = false;
			this.groupBox2.Text = "新しいウインドウで開く(&N)";
			// 
			// checkWindowInMixi
			// 
			this.checkWindowInMixi.Location = new System.Drawing.Point(160, 16);
			this.checkWindowInMixi.Name = "checkWindowInMixi";
			this.checkWindowInMixi.Size = new System.Drawing.Size(128, 16);
			this.checkWindowInMixi.TabIndex = 0;
			this.checkWindowInMixi.Text = "mixi 内のページ(&M)";
			this.checkWindowInMixi.Visible = false;
			// 
			// checkWindowOutMixi
			// 
			this.checkWindowOutMixi.Location = new System.Drawing.Point(160, 32);
			this.checkWindowOutMixi.Name = "checkWindowOutMixi";
			this.checkWindowOutMixi.Size = new System.Drawing.Size(128, 16);
			this.checkWindowOutMixi.TabIndex = 0;
			this.checkWindowOutMixi.Text = "mixi 外のページ(&O)";
			this.checkWindowOutMixi.Visible = false;
			// 
			// checkWindowAddress
			// 
			this.checkWindowAddress.Location = new System.Drawing.Point(8, 16);
			this.checkWindowAddress.Name = "checkWindowAddress";
			this.checkWindowAddress.Size = new System.Drawing.Size(112, 16);
			this.checkWindowAddress.TabIndex = 0;
			this.checkWindowAddress.Text = "アドレスバー(&D)";
			// 
			// checkWindowSide
			// 
			this.checkWindowSide.Location = new System.Drawing.Point(8, 32);
			this.checkWindowSide.Name = "checkWindowSide";
			this.checkWindowSide.Size = new System.Drawing.Size(112, 16);
			this.checkWindowSide.TabIndex = 0;
			this.checkWindowSide.Text = "サイドバー(&S)";
			// 
			// checkWindowActivate
			// 
			this.checkWindowActivate.Location = new System.Drawing.Point(8, 64);
			this.checkWindowActivate.Name = "checkWindowActivate";
			this.checkWindowActivate.Size = new System.Drawing.Size(216, 16);
			this.checkWindowActivate.TabIndex = 1;
			this.checkWindowActivate.Text = "アクティブにする(&A)";
			// 
			// groupBox3
			// 
			this.groupBox3.Location = new System.Drawing.Point(8, 56);
			this.groupBox3.Name = "groupBox3";
			this.groupBox3.Size = new System.Drawing.Size(280, 4);
			this.groupBox3.TabIndex = 8;
			this.groupBox3.TabStop = false;
			// 
			// SettingForm
			// 
			this.AcceptButton = this.buttonOK;
			this.AutoScaleBaseSize = new System.Drawing.Size(5, 12);
			this.CancelButton = this.buttonCancel;
			this.ClientSize = new System.Drawing.Size(344, 253);
			this.ControlBox = false;
			this.Controls.Add(this.tabControl);
			this.Controls.Add(this.buttonCancel);
			this.Controls.Add(this.buttonOK);
			this.FormBorderStyle = System.Windows.Forms.FormBorderStyle.FixedDialog;
			this.Name = "SettingForm";
			this.ShowInTaskbar = false;
			this.Text = "設定";
			this.tabControl.ResumeLayout(false);
			this.tabStartUp.ResumeLayout(false);
			this.panel.ResumeLayout(false);
			this.tabTab.ResumeLayout(false);
			((System.ComponentModel.ISupportInitialize)(this.numericTabWidth)).EndInit();
			this.tabProxy.ResumeLayout(false);
			this.tabTour.ResumeLayout(false);
			((System.ComponentModel.ISupportInitialize)(this.numericPeriodicTourSpan)).EndInit();
			this.tabWindow.ResumeLayout(false);
			this.groupBox2.ResumeLayout(false);
			this.ResumeLayout(false);
		}

		#endregion

		/// <summary>
		/// Writes every settings area back into the shared object before closing; Cancel never
		/// reaches this path.
		/// </summary>
		private void buttonOK_Click(object sender, System.EventArgs e)
		{
			ApplyStartUp();
			ApplyWindow();
			ApplyTab();
			ApplyTour();
			ApplyProxy();

			this.Close();
		}
	}
}
