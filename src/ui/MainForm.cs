/*
 * Main browser window: it hosts a tabbed browser pane, a side bar of MixiObject items, an address
 * bar, a log pane and a status bar. Menu items, toolbar buttons and shortcut keys are routed to
 * the current browser or to the focused editable control. The constructor registers the form,
 * wires tab events, builds the controls, starts the scripts, loads the MixiObject root from its
 * file and restores the layout from Settings, and closing writes both back. TabCollection is the
 * source of truth for tabs, and its events keep tabControl, the address bar and the title aligned
 * with it. Tours run TourScripts on a worker thread, with a shared touring flag allowing one at a
 * time and UI updates marshalled back to the form's thread.
 */
namespace mixibrowse.ui {
	using System;
	using System.Threading;
	using System.ComponentModel;
	using System.Drawing;
	using System.Windows.Forms;
	using SHDocVw;
	using mixibrowse.script;

	public class MainForm : System.Windows.Forms.Form {
		private System.ComponentModel.IContainer components;
		private System.Windows.Forms.ContextMenu contextPerson;
		private System.Windows.Forms.MenuItem menuOpenUrl;
		private System.Windows.Forms.MenuItem menuSendMessage;
		private System.Windows.Forms.MenuItem menuViewDiary;
		private System.Windows.Forms.MenuItem menuViewMyMixi;
		private System.Windows.Forms.MenuItem menuViewCommunity;
		private System.Windows.Forms.MenuItem menuViewPhoto;
		private System.Windows.Forms.MenuItem menuViewReview;
		private System.Windows.Forms.MenuItem menuItem31;
		private System.Windows.Forms.MenuItem menuItem33;
		private System.Windows.Forms.MenuItem menuEdit;
		private System.Windows.Forms.MenuItem menuHelpCommunity;
		private System.Windows.Forms.MenuItem menuHelpSite;
		private System.Windows.Forms.MenuItem menuItem22;
		private System.Windows.Forms.MenuItem menuFileNew;
		private System.Windows.Forms.MenuItem menuFileClose;
		private System.Windows.Forms.MenuItem menuFileNewBlank;
		private System.Windows.Forms.MenuItem menuItem20;
		private System.Windows.Forms.MenuItem menuItem21;
		private System.Windows.Forms.MenuItem menuItem23;
		private System.Windows.Forms.MenuItem menuWindowRightTab;
		private System.Windows.Forms.MenuItem menuWindowLeftTab;
		private System.Windows.Forms.MenuItem menuToolScript;
		private System.Windows.Forms.MenuItem menuItem25;
		private System.Windows.Forms.MenuItem menuViewLogDisplay;
		private System.Windows.Forms.MenuItem menuToolSideBarSetting;
		private System.Windows.Forms.MenuItem menuFocusAddressBar;
		private System.Windows.Forms.MenuItem menuItem2;
		private System.Windows.Forms.MenuItem menuFavoriteAdd;
		private System.Windows.Forms.MenuItem menuTour;
		private System.Windows.Forms.MenuItem menuItem19;
		private System.Windows.Forms.MenuItem menuToolSetting;
		private System.Windows.Forms.MenuItem menuPeriodicTour;
		private System.Windows.Forms.MainMenu mainMenu1;
		private System.Windows.Forms.MenuItem menuItem3;
		private System.Windows.Forms.MenuItem menuItem6;
		private System.Windows.Forms.MenuItem menuItem7;
		private System.Windows.Forms.MenuItem menuItem9;
		private System.Windows.Forms.MenuItem menuItem12;
		private System.Windows.Forms.MenuItem menuItem13;
		private System.Windows.Forms.MenuItem menuMoveHome;
		private System.Windows.Forms.MenuItem menuExit;
		private System.Windows.Forms.MenuItem menuShowSidebar;
		private System.Windows.Forms.MenuItem menuAbout;
		private System.Windows.Forms.MenuItem menuFocusSidebar;
		private System.Windows.Forms.MenuItem menuFocusBrowser;
		private System.Windows.Forms.MenuItem menuItem16;
		private System.Windows.Forms.MenuItem menuReload;
		private System.Windows.Forms.MenuItem menuPause;
		private System.Windows.Forms.MenuItem menuGoBack;
		private System.Windows.Forms.MenuItem menuGoForward;
		private System.Windows.Forms.MenuItem menuCut;
		private System.Windows.Forms.MenuItem menuCopy;
		private System.Windows.Forms.MenuItem menuPaste;
		private System.Windows.Forms.MenuItem menuSelectAll;
		private System.Windows.Forms.MenuItem menuItem15;
		private System.Windows.Forms.MenuItem menuItem17;
		private System.Windows.Forms.MenuItem menuFind;
		private System.Windows.Forms.MenuItem menuItem5;
		private System.Windows.Forms.MenuItem menuSaveAs;
		private System.Windows.Forms.MenuItem menuOpen;
		private System.Windows.Forms.MenuItem menuItem8;
		private System.Windows.Forms.MenuItem menuItem18;
		private System.Windows.Forms.MenuItem menuViewSource;
		private System.Windows.Forms.MenuItem menuPrint;
		private System.Windows.Forms.MenuItem menuProperty;
		private System.Windows.Forms.MenuItem menuItem10;
		private System.Windows.Forms.MenuItem menuInternetOption;
		private System.Windows.Forms.MenuItem menuPrintPreview;
		private System.Windows.Forms.MenuItem menuViewStatusBar;
		private System.Windows.Forms.MenuItem menuItem11;
		private System.Windows.Forms.MenuItem menuFontLargest;
		private System.Windows.Forms.MenuItem menuFontLarge;
		private System.Windows.Forms.MenuItem menuFontMedium;
		private System.Windows.Forms.MenuItem menuFontSmaller;
		private System.Windows.Forms.MenuItem menuFontSmallest;
		private System.Windows.Forms.MenuItem menuItem14;
		private System.Windows.Forms.MenuItem menuViewExplorerBarDisplay;
		private System.Windows.Forms.MenuItem menuFile;
		private System.Windows.Forms.MenuItem menuFileNewHome;
		/// <summary>
		/// Enabled with a 2000 ms interval in InitializeComponent; it drives periodic tours through
		/// timer_Tick.
		/// </summary>
		private System.Windows.Forms.Timer timer;
		private System.Windows.Forms.StatusBar statusBar1;
		private System.Windows.Forms.StatusBarPanel statusBarText;
		private System.Windows.Forms.Splitter splitter1;
		private System.Windows.Forms.StatusBarPanel statusTour;
		private Splitter splitter2;
		private ImageList imageListObject;
		private RebarDotNet.RebarWrapper rebar;
		private RebarDotNet.BandWrapper bandAddress;
		private RebarDotNet.BandWrapper bandToolbar;
		private RebarDotNet.BandWrapper bandTab;
		private ToolBar toolBar;
		private ToolBarButton toolBarBack;
		private ToolBarButton toolBarForward;
		private ImageList imageListToolbar;
		private ContextMenu contextToolBack;
		/// <summary>
		/// Shows one page per tab in tabCollection at the same index; selection reaches the
		/// collection from here only through tabControl_Click.
		/// </summary>
		private TabControlEx tabControl;
		private BrowserPane browserPane;
		private AddressBar addressBar;
		private SideBar sideBar;
		private LogForm logForm;
		/// <summary>
		/// Created after InitializeComponent with this form as owner, and detached in form_Closing.
		/// </summary>
		private mixibrowse.Log.MessageBoxErrorHandler logHandler;

		private Settings settings;
		private MixiObjectContextMenu mixiObjectContextMenu;
		/// <summary>
		/// Loaded from MixiObjectRoot.FilePath in the constructor and saved back to it in
		/// form_Closing; it is also handed to the side bar settings dialog.
		/// </summary>
		private mixibrowse.Object.MixiObjectRoot root;
		/// <summary>
		/// Holds the open tabs and the selected index, which is -1 when none is selected; every tab
		/// display update here starts from its events.
		/// </summary>
		private TabCollection tabCollection;
		/// <summary>
		/// Time the last full tour finished. It stays at DateTime.MinValue until then, so with
		/// periodic touring on, the first timer tick starts a tour at once. Tours of a single
		/// script leave it unchanged.
		/// </summary>
		private DateTime lastTour;
		/// <summary>
		/// Worker of the most recent tour; each start overwrites it.
		/// </summary>
		private Thread threadTour;
		/// <summary>
		/// Script the next worker runs, or null for every script in
		/// MixiBrowse.Scripts.TourScriptCollection. It is written on the UI thread just before
		/// Thread.Start and read by TourBackgroundProc.
		/// </summary>
		private TourScript threadTourScript;

		public MixiObjectContextMenu MixiObjectContextMenu {
			get { return mixiObjectContextMenu; }
		}
		public Splitter Splitter {
			get { return this.splitter1; }
		}
		public SideBar SideBar {
			get { return this.sideBar; }
		}
		public BrowserPane BrowserPane {
			get { return this.browserPane; }
		}
		public ImageList ImageListObject {
			get { return this.imageListObject; }
		}

		public TabCollection TabCollection {
			get { return this.tabCollection; }
		}
		public StatusBar StatusBar {
			get { return this.statusBar1; }
		}
		/// <summary>
		/// Reads and writes the first status panel; any failure yields an empty string or leaves
		/// the panel unchanged, so callers never see an exception.
		/// </summary>
		public string StatusBarText {
			get {
				try {
					return this.statusBar1.Panels[0].Text;
				} catch {
					return "";
				}
			}
			set {
				try {
					this.statusBar1.Panels[0].Text = value;
				} catch {
				}
			}
		}
		public mixibrowse.Object.MixiObjectRoot MixiObjectRoot {
			get { return root; }
		}

		/// <summary>
		/// True while a tour runs. It is set under lock(this) only inside TourBackgroundProc, and
		/// Tour and TourBackground read it to skip starting another thread.
		/// </summary>
		private bool touring = false;

		public MainForm(Settings settings) {
			// Registered before anything else so any code run by the later steps can already reach
			// the form through MixiBrowse.MainForm.
			MixiBrowse.MainForm = this;
			this.settings = settings;
			this.tabCollection = new TabCollection();
			// The tab handlers use tabControl, which InitializeComponent creates below, so no tab
			// may be inserted before that call.
			tabCollection.OnInsert += new TabCollectionActionHandler(tabCollection_OnInsert);
			tabCollection.OnRemove += new TabCollectionActionHandler(tabCollection_OnRemove);
			tabCollection.SelectedIndexChanged += new EventHandler(tabCollection_SelectedIndexChanged);

			//
			// Windows フォーム デザイナ サポートに必要です。
			//
			InitializeComponent();
			// Mono measures the designer's font otherwise and would scale the window, and the size
			// restored by LoadSettings with it, at every start.
			this.AutoScale = false;
			this.logHandler = new mixibrowse.Log.MessageBoxErrorHandler(this, MixiBrowse.Log);
			this.logForm.Attach();

			// スクリプトを起動
			MixiBrowse.Scripts.Start();

			// The root is rebuilt from its file on every start and saved back in form_Closing.
			LoadMixiObject();
			this.mixiObjectContextMenu = new MixiObjectContextMenu();

			// 設定を読み込む
			this.LoadSettings();
		}
		/// <summary>
		/// 使用されているリソースに後処理を実行します。
		/// </summary>
		protected override void Dispose( bool disposing ) {
			if (disposing && components != null) {
				components.Dispose();
			}
			base.Dispose( disposing );
		}
		/// <summary>
		/// Always replaces root with a new object, then fills it from MixiObjectRoot.FilePath. A
		/// missing file, or a load error logged as a start-up error, falls back to Init, so a
		/// failed load still ends with Init called on the root.
		/// </summary>
		private void LoadMixiObject() {
			this.root = new mixibrowse.Object.MixiObjectRoot();
			if (!System.IO.File.Exists(mixibrowse.Object.MixiObjectRoot.FilePath)) {
				root.Init();
				return;
			}

			try {
				this.root.Load(mixibrowse.Object.MixiObjectRoot.FilePath);
			} catch (Exception e) {
				MixiBrowse.Log.AppendError("MixiObjectの読み取りに失敗しました :\n" + e.ToString(), "起動エラー");
				root.Init();
			}
		}
		/// <summary>
		/// Restores window placement in one of three cases: maximized; an unusable saved rectangle
		/// (empty size or outside the working area), which gets two thirds of the primary screen,
		/// centred; or the saved location and client size. A saved width or height of -1 means none
		/// was stored and keeps the designer size.
		/// </summary>
		public void LoadSettings() {
			// ウインドウ位置復元
			if (settings.IsMaximized) {
				this.WindowState = FormWindowState.Maximized;
			} else if (settings.WindowSize.IsEmpty || IsOutOfScreen(settings.WindowLocation, settings.WindowSize)) {
				// For a 1920x1080 primary screen this gives 1280x720; integer division truncates
				// any remainder.
				Size = new Size(Screen.PrimaryScreen.Bounds.Width * 2 / 3, Screen.PrimaryScreen.Bounds.Height * 2 / 3);
					CenterToScreen();
			} else {
				this.Location = settings.WindowLocation;
				// ClientSize, not Size, matches what SaveSettings stores.
				this.ClientSize = settings.WindowSize;
				this.WindowState = settings.IsMaximized ? FormWindowState.Maximized : FormWindowState.Normal;
			}

			// サイドバーの幅を復元
			if (settings.SideBarWidth != -1) {
				this.sideBar.Width = settings.SideBarWidth;
			}

			// ログ欄の高さを復元
			if (settings.LogHeight != -1) {
				this.logForm.Height = settings.LogHeight;
			}

			// ステータスバー表示
			this.statusBar1.Visible = settings.showStatusBar;
			// Applies the side bar and log visibility flags to the panes and their splitters.
			UpdateSplitter();
			UpdateTab();
		}
		/// <summary>
		/// Only copies values into the Settings object; writing that object to storage is left to
		/// its owner. form_Closing calls it before saving the MixiObject root.
		/// </summary>
		public void SaveSettings() {
			// ウインドウ位置保存
			Rectangle r = new Rectangle(this.Location, this.ClientSize);
			settings.WindowLocation = r.Location;
			settings.WindowSize = r.Size;
			settings.IsMaximized = (WindowState == FormWindowState.Maximized);

			// サイドバー幅保存
			settings.SideBarWidth = this.sideBar.Width;

			// ログ欄高さ保存
			settings.LogHeight = this.logForm.Height;
		}
		/// <summary>
		/// Returns true when the window's far edge lies left of or above zero, or its near edge
		/// lies beyond the working area's width or height. Example: location (-800, 10) with size
		/// 640x480 gives -800 + 640 = -160, below zero, so the window counts as off screen.
		/// Location (100, 100) on a 1920x1040 area is kept.
		/// </summary>
		private bool IsOutOfScreen(Point location, Size size) {
			Rectangle r = Screen.PrimaryScreen.WorkingArea;
			bool result = (location.X + size.Width >= 0 &&
				location.Y + size.Height >= 0 &&
				location.X <= r.Width &&
				location.Y <= r.Height);

			return !result;
		}
		#region Windows フォーム デザイナで生成されたコード
		/// <summary>
		/// 設計者サポートに必要なメソッドです。
		/// このメソッドの内容をコード エディタで変更しないでください。
		/// </summary>
		private void InitializeComponent() {
			this.components = new System.ComponentModel.Container();
			System.Resources.ResourceManager resources = new System.Resources.ResourceManager(typeof(MainForm));
			this.mainMenu1 = new System.Windows.Forms.MainMenu();
			this.menuFile = new System.Windows.Forms.MenuItem();
			this.menuFileNew = new System.Windows.Forms.MenuItem();
			this.menuFileNewBlank = new System.Windows.Forms.MenuItem();
			this.menuFileNewHome = new System.Windows.Forms.MenuItem();
			this.menuOpen = new System.Windows.Forms.MenuItem();
			this.menuSaveAs = new System.Windows.Forms.MenuItem();
			this.menuItem8 = new System.Windows.Forms.MenuItem();
			this.menuPrint = new System.Windows.Forms.MenuItem();
			this.menuPrintPreview = new System.Windows.Forms.MenuItem();
			this.menuProperty = new System.Windows.Forms.MenuItem();
			this.menuFileClose = new System.Windows.Forms.MenuItem();
			this.menuItem18 = new System.Windows.Forms.MenuItem();
			this.menuExit = new System.Windows.Forms.MenuItem();
			this.menuEdit = new System.Windows.Forms.MenuItem();
			this.menuCut = new System.Windows.Forms.MenuItem();
			this.menuCopy = new System.Windows.Forms.MenuItem();
			this.menuPaste = new System.Windows.Forms.MenuItem();
			this.menuItem17 = new System.Windows.Forms.MenuItem();
			this.menuSelectAll = new System.Windows.Forms.MenuItem();
			this.menuItem5 = new System.Windows.Forms.MenuItem();
			this.menuFind = new System.Windows.Forms.MenuItem();
			this.menuItem3 = new System.Windows.Forms.MenuItem();
			this.menuViewStatusBar = new System.Windows.Forms.MenuItem();
			this.menuShowSidebar = new System.Windows.Forms.MenuItem();
			this.menuViewExplorerBarDisplay = new System.Windows.Forms.MenuItem();
			this.menuViewLogDisplay = new System.Windows.Forms.MenuItem();
			this.menuItem6 = new System.Windows.Forms.MenuItem();
			this.menuItem9 = new System.Windows.Forms.MenuItem();
			this.menuFocusSidebar = new System.Windows.Forms.MenuItem();
			this.menuFocusBrowser = new System.Windows.Forms.MenuItem();
			this.menuFocusAddressBar = new System.Windows.Forms.MenuItem();
			this.menuItem12 = new System.Windows.Forms.MenuItem();
			this.menuItem13 = new System.Windows.Forms.MenuItem();
			this.menuGoBack = new System.Windows.Forms.MenuItem();
			this.menuGoForward = new System.Windows.Forms.MenuItem();
			this.menuItem16 = new System.Windows.Forms.MenuItem();
			this.menuMoveHome = new System.Windows.Forms.MenuItem();
			this.menuPause = new System.Windows.Forms.MenuItem();
			this.menuReload = new System.Windows.Forms.MenuItem();
			this.menuItem19 = new System.Windows.Forms.MenuItem();
			this.menuTour = new System.Windows.Forms.MenuItem();
			this.menuPeriodicTour = new System.Windows.Forms.MenuItem();
			this.menuItem14 = new System.Windows.Forms.MenuItem();
			this.menuItem11 = new System.Windows.Forms.MenuItem();
			this.menuFontLargest = new System.Windows.Forms.MenuItem();
			this.menuFontLarge = new System.Windows.Forms.MenuItem();
			this.menuFontMedium = new System.Windows.Forms.MenuItem();
			this.menuFontSmaller = new System.Windows.Forms.MenuItem();
			this.menuFontSmallest = new System.Windows.Forms.MenuItem();
			this.menuItem15 = new System.Windows.Forms.MenuItem();
			this.menuViewSource = new System.Windows.Forms.MenuItem();
			this.menuItem2 = new System.Windows.Forms.MenuItem();
			this.menuFavoriteAdd = new System.Windows.Forms.MenuItem();
			this.menuItem10 = new System.Windows.Forms.MenuItem();
			this.menuToolSetting = new System.Windows.Forms.MenuItem();
			this.menuToolScript = new System.Windows.Forms.MenuItem();
			this.menuToolSideBarSetting = new System.Windows.Forms.MenuItem();
			this.menuItem25 = new System.Windows.Forms.MenuItem();
			this.menuInternetOption = new System.Windows.Forms.MenuItem();
			this.menuItem20 = new System.Windows.Forms.MenuItem();
			this.menuItem21 = new System.Windows.Forms.MenuItem();
			this.menuItem23 = new System.Windows.Forms.MenuItem();
			this.menuWindowRightTab = new System.Windows.Forms.MenuItem();
			this.menuWindowLeftTab = new System.Windows.Forms.MenuItem();
			this.menuItem7 = new System.Windows.Forms.MenuItem();
			this.menuHelpSite = new System.Windows.Forms.MenuItem();
			this.menuHelpCommunity = new System.Windows.Forms.MenuItem();
			this.menuItem22 = new System.Windows.Forms.MenuItem();
			this.menuAbout = new System.Windows.Forms.MenuItem();
			this.statusBar1 = new System.Windows.Forms.StatusBar();
			this.statusBarText = new System.Windows.Forms.StatusBarPanel();
			this.statusTour = new System.Windows.Forms.StatusBarPanel();
			this.sideBar = new mixibrowse.ui.SideBar();
			this.splitter1 = new System.Windows.Forms.Splitter();
			this.timer = new System.Windows.Forms.Timer(this.components);
			this.logForm = new mixibrowse.ui.LogForm();
			this.splitter2 = new System.Windows.Forms.Splitter();
			this.imageListObject = new System.Windows.Forms.ImageList(this.components);
			this.rebar = new RebarDotNet.RebarWrapper();
			this.bandToolbar = new RebarDotNet.BandWrapper();
			this.toolBar = new System.Windows.Forms.ToolBar();
			this.toolBarBack = new System.Windows.Forms.ToolBarButton();
			this.toolBarForward = new System.Windows.Forms.ToolBarButton();
			this.imageListToolbar = new System.Windows.Forms.ImageList(this.components);
			this.bandAddress = new RebarDotNet.BandWrapper();
			this.addressBar = new mixibrowse.ui.AddressBar();
			this.bandTab = new RebarDotNet.BandWrapper();
			this.tabControl = new mixibrowse.ui.TabControlEx();
			this.contextToolBack = new System.Windows.Forms.ContextMenu();
			this.browserPane = new mixibrowse.ui.BrowserPane();
			this.contextPerson = new System.Windows.Forms.ContextMenu();
			this.menuOpenUrl = new System.Windows.Forms.MenuItem();
			this.menuViewPhoto = new System.Windows.Forms.MenuItem();
			this.menuViewDiary = new System.Windows.Forms.MenuItem();
			this.menuViewReview = new System.Windows.Forms.MenuItem();
			this.menuItem33 = new System.Windows.Forms.MenuItem();
			this.menuSendMessage = new System.Windows.Forms.MenuItem();
			this.menuItem31 = new System.Windows.Forms.MenuItem();
			this.menuViewMyMixi = new System.Windows.Forms.MenuItem();
			this.menuViewCommunity = new System.Windows.Forms.MenuItem();
			((System.ComponentModel.ISupportInitialize)(this.statusBarText)).BeginInit();
			((System.ComponentModel.ISupportInitialize)(this.statusTour)).BeginInit();
			this.rebar.SuspendLayout();
			this.SuspendLayout();
			// 
			// mainMenu1
			// 
			this.mainMenu1.MenuItems.AddRange(new System.Windows.Forms.MenuItem[] {
																					  this.menuFile,
																					  this.menuEdit,
																					  this.menuItem3,
																					  this.menuItem2,
																					  this.menuItem10,
																					  this.menuItem20,
																					  this.menuItem7});
			// 
			// menuFile
			// 
			this.menuFile.Index = 0;
			this.menuFile.MenuItems.AddRange(new System.Windows.Forms.MenuItem[] {
																					 this.menuFileNew,
																					 this.menuOpen,
																					 this.menuSaveAs,
																					 this.menuItem8,
																					 this.menuPrint,
																					 this.menuPrintPreview,
																					 this.menuProperty,
																					 this.menuFileClose,
																					 this.menuItem18,
																					 this.menuExit});
			this.menuFile.Text = "ファイル(&F)";
			this.menuFile.Popup += new System.EventHandler(this.menuFile_Popup);
			// 
			// menuFileNew
			// 
			this.menuFileNew.Index = 0;
			this.menuFileNew.MenuItems.AddRange(new System.Windows.Forms.MenuItem[] {
																						this.menuFileNewBlank,
																						this.menuFileNewHome});
			this.menuFileNew.Text = "新規作成(&N)\tCtrl+N";
			// 
			// menuFileNewBlank
			// 
			this.menuFileNewBlank.DefaultItem = true;
			this.menuFileNewBlank.Index = 0;
			this.menuFileNewBlank.Text = "空白のページ(&B)";
			this.menuFileNewBlank.Click += new System.EventHandler(this.menuFileNewBlank_Click);
			// 
			// menuFileNewHome
			// 
			this.menuFileNewHome.Index = 1;
			this.menuFileNewHome.Text = "ホームページ(&H)";
			this.menuFileNewHome.Click += new System.EventHandler(this.menuFileNewHome_Click);
			// 
			// menuOpen
			// 
			this.menuOpen.Index = 1;
			this.menuOpen.Shortcut = System.Windows.Forms.Shortcut.CtrlO;
			this.menuOpen.Text = "開く(&O)";
			this.menuOpen.Visible = false;
			this.menuOpen.Click += new System.EventHandler(this.menuOpen_Click);
			// 
			// menuSaveAs
			// 
			this.menuSaveAs.Index = 2;
			this.menuSaveAs.Text = "名前をつけて保存(&A)...";
			this.menuSaveAs.Click += new System.EventHandler(this.menuSaveAs_Click);
			// 
			// menuItem8
			// 
			this.menuItem8.Index = 3;
			this.menuItem8.Text = "-";
			// 
			// menuPrint
			// 
			this.menuPrint.Index = 4;
			this.menuPrint.Shortcut = System.Windows.Forms.Shortcut.CtrlP;
			this.menuPrint.Text = "印刷(&P)...";
			this.menuPrint.Click += new System.EventHandler(this.menuPrint_Click);
			// 
			// menuPrintPreview
			// 
			this.menuPrintPreview.Index = 5;
			this.menuPrintPreview.Text = "印刷プレビュー(&V)...";
			this.menuPrintPreview.Click += new System.EventHandler(this.menuPrintPreview_Click);
			// 
			// menuProperty
			// 
			this.menuProperty.Index = 6;
			this.menuProperty.Text = "プロパティ(&R)...";
			this.menuProperty.Click += new System.EventHandler(this.menuProperty_Click);
			// 
			// menuFileClose
			// 
			this.menuFileClose.Index = 7;
			this.menuFileClose.Text = "閉じる(&C)\tCtrl+W, Ctrl+F4";
			this.menuFileClose.Click += new System.EventHandler(this.menuFileClose_Click);
			// 
			// menuItem18
			// 
			this.menuItem18.Index = 8;
			this.menuItem18.Text = "-";
			// 
			// menuExit
			// 
			this.menuExit.Index = 9;
			this.menuExit.Text = "終了(&X)";
			this.menuExit.Click += new System.EventHandler(this.menuExit_Click);
			// 
			// menuEdit
			// 
			this.menuEdit.Index = 1;
			this.menuEdit.MenuItems.AddRange(new System.Windows.Forms.MenuItem[] {
																					 this.menuCut,
																					 this.menuCopy,
																					 this.menuPaste,
																					 this.menuItem17,
																					 this.menuSelectAll,
																					 this.menuItem5,
																					 this.menuFind});
			this.menuEdit.Text = "編集(&E)";
			this.menuEdit.Popup += new System.EventHandler(this.menuEdit_Popup);
			// 
			// menuCut
			// 
			this.menuCut.Index = 0;
			this.menuCut.Shortcut = System.Windows.Forms.Shortcut.CtrlX;
			this.menuCut.Text = "切り取り(&T)";
			this.menuCut.Click += new System.EventHandler(this.menuCut_Click);
			// 
			// menuCopy
			// 
			this.menuCopy.Index = 1;
			this.menuCopy.Shortcut = System.Windows.Forms.Shortcut.CtrlC;
			this.menuCopy.Text = "コピー(&C)";
			this.menuCopy.Click += new System.EventHandler(this.menuCopy_Click);
			// 
			// menuPaste
			// 
			this.menuPaste.Index = 2;
			this.menuPaste.Shortcut = System.Windows.Forms.Shortcut.CtrlV;
			this.menuPaste.Text = "貼り付け(&P)";
			this.menuPaste.Click += new System.EventHandler(this.menuPaste_Click);
			// 
			// menuItem17
			// 
			this.menuItem17.Index = 3;
			this.menuItem17.Text = "-";
			// 
			// menuSelectAll
			// 
			this.menuSelectAll.Index = 4;
			this.menuSelectAll.Shortcut = System.Windows.Forms.Shortcut.CtrlA;
			this.menuSelectAll.Text = "全て選択(&A)";
			this.menuSelectAll.Click += new System.EventHandler(this.menuSelectAll_Click);
			// 
			// menuItem5
			// 
			this.menuItem5.Index = 5;
			this.menuItem5.Text = "-";
			// 
			// menuFind
			// 
			this.menuFind.Index = 6;
			this.menuFind.Shortcut = System.Windows.Forms.Shortcut.CtrlF;
			this.menuFind.Text = "このページを検索...(&F)";
			this.menuFind.Click += new System.EventHandler(this.menuFind_Click);
			// 
			// menuItem3
			// 
			this.menuItem3.Index = 2;
			this.menuItem3.MenuItems.AddRange(new System.Windows.Forms.MenuItem[] {
																					  this.menuViewStatusBar,
																					  this.menuShowSidebar,
																					  this.menuViewLogDisplay,
																					  this.menuItem6,
																					  this.menuItem9,
																					  this.menuItem12,
																					  this.menuItem13,
																					  this.menuPause,
																					  this.menuReload,
																					  this.menuItem19,
																					  this.menuTour,
																					  this.menuPeriodicTour,
																					  this.menuItem14,
																					  this.menuItem11,
																					  this.menuItem15,
																					  this.menuViewSource});
			this.menuItem3.Text = "表示(&V)";
			this.menuItem3.Popup += new System.EventHandler(this.menuView_Popup);
			// 
			// menuViewStatusBar
			// 
			this.menuViewStatusBar.Index = 0;
			this.menuViewStatusBar.Text = "ステータスバー(&B)";
			this.menuViewStatusBar.Click += new System.EventHandler(this.menuViewStatusBar_Click);
			// 
			// menuShowSidebar
			// 
			this.menuShowSidebar.Index = 1;
			this.menuShowSidebar.MenuItems.AddRange(new System.Windows.Forms.MenuItem[] {
																							this.menuViewExplorerBarDisplay});
			this.menuShowSidebar.Text = "サイドバー(&E)";
			// 
			// menuViewExplorerBarDisplay
			// 
			this.menuViewExplorerBarDisplay.Index = 0;
			this.menuViewExplorerBarDisplay.Shortcut = System.Windows.Forms.Shortcut.CtrlI;
			this.menuViewExplorerBarDisplay.Text = "表示/非表示(&V)";
			this.menuViewExplorerBarDisplay.Click += new System.EventHandler(this.menuViewExplorerBarDisplay_Click);
			// 
			// menuViewLogDisplay
			// 
			this.menuViewLogDisplay.Index = 2;
			this.menuViewLogDisplay.Text = "ログ(&L)";
			this.menuViewLogDisplay.Click += new System.EventHandler(this.menuViewLogDisplay_Click);
			// 
			// menuItem6
			// 
			this.menuItem6.Index = 3;
			this.menuItem6.Text = "-";
			// 
			// menuItem9
			// 
			this.menuItem9.Index = 4;
			this.menuItem9.MenuItems.AddRange(new System.Windows.Forms.MenuItem[] {
																					  this.menuFocusSidebar,
																					  this.menuFocusBrowser,
																					  this.menuFocusAddressBar});
			this.menuItem9.Text = "フォーカス移動(&F)";
			// 
			// menuFocusSidebar
			// 
			this.menuFocusSidebar.Index = 0;
			this.menuFocusSidebar.Text = "サイドバーへ(&S)\tAlt+C";
			this.menuFocusSidebar.Click += new System.EventHandler(this.menuFocusSidebar_Click);
			// 
			// menuFocusBrowser
			// 
			this.menuFocusBrowser.Index = 1;
			this.menuFocusBrowser.Text = "画面へ(&X)\tAlt+X";
			this.menuFocusBrowser.Click += new System.EventHandler(this.menuFocusBrowser_Click);
			// 
			// menuFocusAddressBar
			// 
			this.menuFocusAddressBar.Index = 2;
			this.menuFocusAddressBar.Text = "アドレスバーへ(&D)\tAlt+D";
			this.menuFocusAddressBar.Click += new System.EventHandler(this.menuFocusAddressBar_Click);
			// 
			// menuItem12
			// 
			this.menuItem12.Index = 5;
			this.menuItem12.Text = "-";
			// 
			// menuItem13
			// 
			this.menuItem13.Index = 6;
			this.menuItem13.MenuItems.AddRange(new System.Windows.Forms.MenuItem[] {
																					   this.menuGoBack,
																					   this.menuGoForward,
																					   this.menuItem16,
																					   this.menuMoveHome});
			this.menuItem13.Text = "移動(&O)";
			// 
			// menuGoBack
			// 
			this.menuGoBack.Index = 0;
			this.menuGoBack.Text = "前へ戻る(&B)\tAlt+Left";
			this.menuGoBack.Click += new System.EventHandler(this.menuGoBack_Click);
			// 
			// menuGoForward
			// 
			this.menuGoForward.Index = 1;
			this.menuGoForward.Text = "次へ進む(&F)\tAlt+Right";
			this.menuGoForward.Click += new System.EventHandler(this.menuGoForward_Click);
			// 
			// menuItem16
			// 
			this.menuItem16.Index = 2;
			this.menuItem16.Text = "-";
			// 
			// menuMoveHome
			// 
			this.menuMoveHome.Index = 3;
			this.menuMoveHome.Text = "ホーム(&H)\tAlt+Home";
			this.menuMoveHome.Click += new System.EventHandler(this.menuMoveHome_Click);
			// 
			// menuPause
			// 
			this.menuPause.Index = 7;
			this.menuPause.Text = "中止(&P)\tEsc";
			this.menuPause.Click += new System.EventHandler(this.menuPause_Click);
			// 
			// menuReload
			// 
			this.menuReload.Index = 8;
			this.menuReload.Text = "更新(&R)\tF5, Ctrl+R";
			this.menuReload.Click += new System.EventHandler(this.menuReload_Click);
			// 
			// menuItem19
			// 
			this.menuItem19.Index = 9;
			this.menuItem19.Text = "-";
			// 
			// menuTour
			// 
			this.menuTour.Index = 10;
			this.menuTour.Shortcut = System.Windows.Forms.Shortcut.CtrlM;
			this.menuTour.Text = "巡回(&T)";
			this.menuTour.Click += new System.EventHandler(this.menuTour_Click);
			// 
			// menuPeriodicTour
			// 
			this.menuPeriodicTour.Index = 11;
			this.menuPeriodicTour.Shortcut = System.Windows.Forms.Shortcut.CtrlShiftM;
			this.menuPeriodicTour.Text = "定期巡回を行う(&P)";
			this.menuPeriodicTour.Click += new System.EventHandler(this.menuPeriodicTour_Click);
			// 
			// menuItem14
			// 
			this.menuItem14.Index = 12;
			this.menuItem14.Text = "-";
			// 
			// menuItem11
			// 
			this.menuItem11.Index = 13;
			this.menuItem11.MenuItems.AddRange(new System.Windows.Forms.MenuItem[] {
																					   this.menuFontLargest,
																					   this.menuFontLarge,
																					   this.menuFontMedium,
																					   this.menuFontSmaller,
																					   this.menuFontSmallest});
			this.menuItem11.Text = "文字のサイズ(&X)";
			this.menuItem11.Visible = false;
			// 
			// menuFontLargest
			// 
			this.menuFontLargest.Index = 0;
			this.menuFontLargest.Text = "最大(&G)";
			this.menuFontLargest.Click += new System.EventHandler(this.menuFontSize_Click);
			// 
			// menuFontLarge
			// 
			this.menuFontLarge.Index = 1;
			this.menuFontLarge.Text = "大(&L)";
			this.menuFontLarge.Click += new System.EventHandler(this.menuFontSize_Click);
			// 
			// menuFontMedium
			// 
			this.menuFontMedium.Index = 2;
			this.menuFontMedium.Text = "中(&M)";
			this.menuFontMedium.Click += new System.EventHandler(this.menuFontSize_Click);
			// 
			// menuFontSmaller
			// 
			this.menuFontSmaller.Index = 3;
			this.menuFontSmaller.Text = "小(&S)";
			this.menuFontSmaller.Click += new System.EventHandler(this.menuFontSize_Click);
			// 
			// menuFontSmallest
			// 
			this.menuFontSmallest.Index = 4;
			this.menuFontSmallest.Text = "最小(&A)";
			this.menuFontSmallest.Click += new System.EventHandler(this.menuFontSize_Click);
			// 
			// menuItem15
			// 
			this.menuItem15.Index = 14;
			this.menuItem15.Text = "-";
			this.menuItem15.Visible = false;
			// 
			// menuViewSource
			// 
			this.menuViewSource.Index = 15;
			this.menuViewSource.Text = "ソース(&C)";
			this.menuViewSource.Click += new System.EventHandler(this.menuViewSource_Click);
			// 
			// menuItem2
			// 
			this.menuItem2.Index = 3;
			this.menuItem2.MenuItems.AddRange(new System.Windows.Forms.MenuItem[] {
																					  this.menuFavoriteAdd});
			this.menuItem2.Text = "お気に入り(&A)";
			this.menuItem2.Visible = false;
			// 
			// menuFavoriteAdd
			// 
			this.menuFavoriteAdd.Index = 0;
			this.menuFavoriteAdd.Shortcut = System.Windows.Forms.Shortcut.CtrlD;
			this.menuFavoriteAdd.Text = "お気に入りに追加(&A)";
			// 
			// menuItem10
			// 
			this.menuItem10.Index = 4;
			this.menuItem10.MenuItems.AddRange(new System.Windows.Forms.MenuItem[] {
																					   this.menuToolSetting,
																					   this.menuToolScript,
																					   this.menuToolSideBarSetting,
																					   this.menuItem25,
																					   this.menuInternetOption});
			this.menuItem10.Text = "ツール(&T)";
			// 
			// menuToolSetting
			// 
			this.menuToolSetting.Index = 0;
			this.menuToolSetting.Shortcut = System.Windows.Forms.Shortcut.F4;
			this.menuToolSetting.Text = "設定(&S)...";
			this.menuToolSetting.Click += new System.EventHandler(this.menuToolSetting_Click);
			// 
			// menuToolScript
			// 
			this.menuToolScript.Index = 1;
			this.menuToolScript.Text = "スクリプト(&C)...";
			this.menuToolScript.Click += new System.EventHandler(this.menuToolScript_Click);
			// 
			// menuToolSideBarSetting
			// 
			this.menuToolSideBarSetting.Index = 2;
			this.menuToolSideBarSetting.Text = "サイドバーの設定(&B)...";
			this.menuToolSideBarSetting.Click += new System.EventHandler(this.menuToolSideBarSetting_Click);
			// 
			// menuItem25
			// 
			this.menuItem25.Index = 3;
			this.menuItem25.Text = "-";
			// 
			// menuInternetOption
			// 
			this.menuInternetOption.Index = 4;
			this.menuInternetOption.Shortcut = System.Windows.Forms.Shortcut.ShiftF4;
			this.menuInternetOption.Text = "インターネットオプション(&O)...";
			this.menuInternetOption.Click += new System.EventHandler(this.menuInternetOption_Click);
			// 
			// menuItem20
			// 
			this.menuItem20.Index = 5;
			this.menuItem20.MenuItems.AddRange(new System.Windows.Forms.MenuItem[] {
																					   this.menuItem21,
																					   this.menuItem23,
																					   this.menuWindowRightTab,
																					   this.menuWindowLeftTab});
			this.menuItem20.Text = "ウインドウ(&W)";
			// 
			// menuItem21
			// 
			this.menuItem21.Index = 0;
			this.menuItem21.Text = "閉じる(&C)\tCtrl+W, Ctrl+F4";
			this.menuItem21.Click += new System.EventHandler(this.menuFileClose_Click);
			// 
			// menuItem23
			// 
			this.menuItem23.Index = 1;
			this.menuItem23.Text = "-";
			// 
			// menuWindowRightTab
			// 
			this.menuWindowRightTab.Index = 2;
			this.menuWindowRightTab.Text = "右のタブ(&R)\tCtrl+Tab";
			this.menuWindowRightTab.Click += new System.EventHandler(this.menuWindowMoveTab_Click);
			// 
			// menuWindowLeftTab
			// 
			this.menuWindowLeftTab.Index = 3;
			this.menuWindowLeftTab.Text = "左のタブ(&L)\tCtrl+Shift+Tab";
			this.menuWindowLeftTab.Click += new System.EventHandler(this.menuWindowMoveTab_Click);
			// 
			// menuItem7
			// 
			this.menuItem7.Index = 6;
			this.menuItem7.MenuItems.AddRange(new System.Windows.Forms.MenuItem[] {
																					  this.menuHelpSite,
																					  this.menuHelpCommunity,
																					  this.menuItem22,
																					  this.menuAbout});
			this.menuItem7.Text = "ヘルプ(&H)";
			// 
			// menuHelpSite
			// 
			this.menuHelpSite.Index = 0;
			this.menuHelpSite.Text = "mixi ブラウザ(仮)のサイト(&S)";
			this.menuHelpSite.Click += new System.EventHandler(this.menuHelpSite_Click);
			// 
			// menuHelpCommunity
			// 
			this.menuHelpCommunity.Index = 1;
			this.menuHelpCommunity.Text = "mixi ブラウザ(仮)コミュニティー(&C)";
			this.menuHelpCommunity.Click += new System.EventHandler(this.menuHelpCommunity_Click);
			// 
			// menuItem22
			// 
			this.menuItem22.Index = 2;
			this.menuItem22.Text = "-";
			// 
			// menuAbout
			// 
			this.menuAbout.Index = 3;
			this.menuAbout.Text = "バージョン情報(&A)...";
			this.menuAbout.Click += new System.EventHandler(this.menuAbout_Click);
			// 
			// statusBar1
			// 
			this.statusBar1.Location = new System.Drawing.Point(0, 421);
			this.statusBar1.Name = "statusBar1";
			this.statusBar1.Panels.AddRange(new System.Windows.Forms.StatusBarPanel[] {
																						  this.statusBarText,
																						  this.statusTour});
			this.statusBar1.ShowPanels = true;
			this.statusBar1.Size = new System.Drawing.Size(672, 20);
			this.statusBar1.TabIndex = 0;
			// 
			// statusBarText
			// 
			this.statusBarText.AutoSize = System.Windows.Forms.StatusBarPanelAutoSize.Spring;
			this.statusBarText.Width = 506;
			// 
			// statusTour
			// 
			this.statusTour.Width = 150;
			// 
			// sideBar
			// 
			this.sideBar.Dock = System.Windows.Forms.DockStyle.Left;
			this.sideBar.Location = new System.Drawing.Point(0, 82);
			this.sideBar.Name = "sideBar";
			this.sideBar.Size = new System.Drawing.Size(240, 339);
			this.sideBar.TabIndex = 2;
			// 
			// splitter1
			// 
			this.splitter1.Location = new System.Drawing.Point(240, 82);
			this.splitter1.Name = "splitter1";
			this.splitter1.Size = new System.Drawing.Size(3, 339);
			this.splitter1.TabIndex = 15;
			this.splitter1.TabStop = false;
			// 
			// timer
			// 
			this.timer.Enabled = true;
			this.timer.Interval = 2000;
			this.timer.Tick += new System.EventHandler(this.timer_Tick);
			// 
			// logForm
			// 
			this.logForm.Dock = System.Windows.Forms.DockStyle.Bottom;
			this.logForm.Location = new System.Drawing.Point(243, 331);
			this.logForm.Name = "logForm";
			this.logForm.Size = new System.Drawing.Size(429, 90);
			this.logForm.TabIndex = 1;
			// 
			// splitter2
			// 
			this.splitter2.Dock = System.Windows.Forms.DockStyle.Bottom;
			this.splitter2.Location = new System.Drawing.Point(243, 328);
			this.splitter2.Name = "splitter2";
			this.splitter2.Size = new System.Drawing.Size(429, 3);
			this.splitter2.TabIndex = 21;
			this.splitter2.TabStop = false;
			// 
			// imageListObject
			// 
			this.imageListObject.ColorDepth = System.Windows.Forms.ColorDepth.Depth24Bit;
			this.imageListObject.ImageSize = new System.Drawing.Size(16, 16);
			this.imageListObject.ImageStream = ((System.Windows.Forms.ImageListStreamer)(resources.GetObject("imageListObject.ImageStream")));
			this.imageListObject.TransparentColor = System.Drawing.Color.Transparent;
			// 
			// rebar
			// 
			this.rebar.Bands.Add(this.bandToolbar);
			this.rebar.Bands.Add(this.bandAddress);
			this.rebar.Bands.Add(this.bandTab);
			this.rebar.Controls.Add(this.toolBar);
			this.rebar.Controls.Add(this.tabControl);
			this.rebar.Controls.Add(this.addressBar);
			this.rebar.Dock = System.Windows.Forms.DockStyle.Top;
			this.rebar.Location = new System.Drawing.Point(0, 0);
			this.rebar.Name = "rebar";
			this.rebar.Size = new System.Drawing.Size(672, 82);
			this.rebar.TabIndex = 23;
			// 
			// bandToolbar
			// 
			this.bandToolbar.Child = this.toolBar;
			this.bandToolbar.GripSettings = RebarDotNet.GripperSettings.Always;
			this.bandToolbar.Header = -1;
			this.bandToolbar.IdealWidth = -1;
			this.bandToolbar.Integral = 1;
			this.bandToolbar.MaxHeight = 0;
			this.bandToolbar.MinHeight = 22;
			this.bandToolbar.Width = 668;
			// 
			// toolBar
			// 
			this.toolBar.Appearance = System.Windows.Forms.ToolBarAppearance.Flat;
			this.toolBar.AutoSize = false;
			this.toolBar.Buttons.AddRange(new System.Windows.Forms.ToolBarButton[] {
																					   this.toolBarBack,
																					   this.toolBarForward});
			this.toolBar.Divider = false;
			this.toolBar.Dock = System.Windows.Forms.DockStyle.None;
			this.toolBar.DropDownArrows = true;
			this.toolBar.ImageList = this.imageListToolbar;
			this.toolBar.Location = new System.Drawing.Point(9, 2);
			this.toolBar.Name = "toolBar";
			this.toolBar.ShowToolTips = true;
			this.toolBar.Size = new System.Drawing.Size(655, 22);
			this.toolBar.TabIndex = 0;
			this.toolBar.TextAlign = System.Windows.Forms.ToolBarTextAlign.Right;
			this.toolBar.ButtonClick += new System.Windows.Forms.ToolBarButtonClickEventHandler(this.toolBar_ButtonClick);
			// 
			// toolBarBack
			// 
			this.toolBarBack.ImageIndex = 0;
			this.toolBarBack.Text = "戻る";
			// 
			// toolBarForward
			// 
			this.toolBarForward.ImageIndex = 2;
			// 
			// imageListToolbar
			// 
			this.imageListToolbar.ImageSize = new System.Drawing.Size(16, 16);
			this.imageListToolbar.ImageStream = ((System.Windows.Forms.ImageListStreamer)(resources.GetObject("imageListToolbar.ImageStream")));
			this.imageListToolbar.TransparentColor = System.Drawing.Color.Transparent;
			// 
			// bandAddress
			// 
			this.bandAddress.Caption = "アドレス(D)";
			this.bandAddress.Child = this.addressBar;
			this.bandAddress.GripSettings = RebarDotNet.GripperSettings.Always;
			this.bandAddress.Header = -1;
			this.bandAddress.IdealWidth = -1;
			this.bandAddress.Integral = 1;
			this.bandAddress.MaxHeight = 32;
			this.bandAddress.MinHeight = 20;
			this.bandAddress.Width = 668;
			// 
			// addressBar
			// 
			this.addressBar.Location = new System.Drawing.Point(64, 30);
			this.addressBar.Name = "addressBar";
			this.addressBar.Size = new System.Drawing.Size(600, 20);
			this.addressBar.TabIndex = 24;
			// 
			// bandTab
			// 
			this.bandTab.Child = this.tabControl;
			this.bandTab.GripSettings = RebarDotNet.GripperSettings.Always;
			this.bandTab.Header = -1;
			this.bandTab.IdealWidth = -1;
			this.bandTab.Integral = 1;
			this.bandTab.MaxHeight = 0;
			this.bandTab.MinHeight = 20;
			this.bandTab.Width = 668;
			// 
			// tabControl
			// 
			this.tabControl.Appearance = System.Windows.Forms.TabAppearance.FlatButtons;
			this.tabControl.Location = new System.Drawing.Point(9, 56);
			this.tabControl.Name = "tabControl";
			this.tabControl.SelectedIndex = 0;
			this.tabControl.Size = new System.Drawing.Size(655, 20);
			this.tabControl.TabIndex = 24;
			this.tabControl.TabStop = false;
			this.tabControl.Click += new System.EventHandler(this.tabControl_Click);
			this.tabControl.GotFocus += new System.EventHandler(this.tabControl_FocusCanceler);
			this.tabControl.Enter += new System.EventHandler(this.tabControl_FocusCanceler);
			// 
			// browserPane
			// 
			this.browserPane.Backable = false;
			this.browserPane.BackColor = System.Drawing.SystemColors.AppWorkspace;
			this.browserPane.Dock = System.Windows.Forms.DockStyle.Fill;
			this.browserPane.Forwardable = false;
			this.browserPane.Location = new System.Drawing.Point(243, 82);
			this.browserPane.Name = "browserPane";
			this.browserPane.Size = new System.Drawing.Size(429, 246);
			this.browserPane.TabIndex = 0;
			this.browserPane.BackableChanged += new mixibrowse.ui.BoolChanged(this.browserPane_BackableChanged);
			this.browserPane.ForwardableChanged += new mixibrowse.ui.BoolChanged(this.browserPane_ForwardableChanged);
			// 
			// contextPerson
			// 
			this.contextPerson.MenuItems.AddRange(new System.Windows.Forms.MenuItem[] {
																						  this.menuOpenUrl,
																						  this.menuViewPhoto,
																						  this.menuViewDiary,
																						  this.menuViewReview,
																						  this.menuItem33,
																						  this.menuSendMessage,
																						  this.menuItem31,
																						  this.menuViewMyMixi,
																						  this.menuViewCommunity});
			// 
			// menuOpenUrl
			// 
			this.menuOpenUrl.DefaultItem = true;
			this.menuOpenUrl.Index = 0;
			this.menuOpenUrl.Text = "開く(&O)";
			// 
			// menuViewPhoto
			// 
			this.menuViewPhoto.Index = 1;
			this.menuViewPhoto.Text = "写真を見る(&P)";
			// 
			// menuViewDiary
			// 
			this.menuViewDiary.Index = 2;
			this.menuViewDiary.Text = "日記(&D)";
			// 
			// menuViewReview
			// 
			this.menuViewReview.Index = 3;
			this.menuViewReview.Text = "おすすめレビュー(&R)";
			// 
			// menuItem33
			// 
			this.menuItem33.Index = 4;
			this.menuItem33.Text = "-";
			// 
			// menuSendMessage
			// 
			this.menuSendMessage.Index = 5;
			this.menuSendMessage.Text = "メッセージを送る(&M)";
			// 
			// menuItem31
			// 
			this.menuItem31.Index = 6;
			this.menuItem31.Text = "-";
			// 
			// menuViewMyMixi
			// 
			this.menuViewMyMixi.Index = 7;
			this.menuViewMyMixi.Text = "マイミクシー(&I)";
			// 
			// menuViewCommunity
			// 
			this.menuViewCommunity.Index = 8;
			this.menuViewCommunity.Text = "参加コミュニティー(&C)";
			// 
			// MainForm
			// 
			this.AutoScaleBaseSize = new System.Drawing.Size(5, 12);
			this.ClientSize = new System.Drawing.Size(672, 441);
			this.Controls.Add(this.browserPane);
			this.Controls.Add(this.splitter2);
			this.Controls.Add(this.logForm);
			this.Controls.Add(this.splitter1);
			this.Controls.Add(this.sideBar);
			this.Controls.Add(this.statusBar1);
			this.Controls.Add(this.rebar);
			this.Icon = ((System.Drawing.Icon)(resources.GetObject("$this.Icon")));
			this.Menu = this.mainMenu1;
			this.Name = "MainForm";
			this.Text = "mixiブラウザ";
			this.Closing += new System.ComponentModel.CancelEventHandler(this.form_Closing);
			this.Load += new System.EventHandler(this.form_Load);
			((System.ComponentModel.ISupportInitialize)(this.statusBarText)).EndInit();
			((System.ComponentModel.ISupportInitialize)(this.statusTour)).EndInit();
			this.rebar.ResumeLayout(false);
			this.ResumeLayout(false);

		}
		#endregion

		#region イベント
		/// <summary>
		/// The Back and Forward buttons are synced once here; after that, the BackableChanged and
		/// ForwardableChanged handlers keep them in step.
		/// </summary>
		private void form_Load(object sender, System.EventArgs e) {
			SetStyle(ControlStyles.ResizeRedraw, true);
			SetStyle(ControlStyles.Opaque, true);
			toolBarBack.Enabled = browserPane.Backable;
			toolBarForward.Enabled = browserPane.Forwardable;

			// 自動巡回
			if (settings.TourOnStartUp) {
				// Runs on a worker thread, so loading the window is not held up. It also stamps
				// lastTour, which pushes the first periodic tour back by PeriodicTourSpan.
				this.TourBackground();
			}
		}
		// ショートカットが押されたとき
		protected override bool ProcessCmdKey(ref Message msg, Keys keyData) {
			// Sees keys before the focused control does. Every matched combination returns true so
			// the key goes no further, and anything else falls to the base class, which also
			// serves the menu Shortcut values.
			switch(keyData) {
				case Keys.Control | Keys.W:		// ウインドウを閉じる
				case Keys.Control | Keys.F4:

					this.menuFileClose_Click(this, null);
					return true;
				case Keys.F5:					// 再読み込み
				case Keys.Control | Keys.R:
					this.menuReload_Click(this, null);
					return true;
				case Keys.Escape:				// 中止
					this.menuPause_Click(this, null);
					return true;
				case Keys.Control | Keys.Tab:	// Ctrl+Tab -> 右のタブ
					// The sender must be the menu item itself, since menuWindowMoveTab_Click picks
					// the direction by comparing it.
					this.menuWindowMoveTab_Click(this.menuWindowRightTab, new EventArgs());
					return true;
				case Keys.Control | Keys.Shift | Keys.Tab:	// Ctrl+Shift+Tab -> 左のタブ
					this.menuWindowMoveTab_Click(this.menuWindowLeftTab, new EventArgs());
					return true;
				case Keys.Control | Keys.N:		// 新規作成
					// Same result as the New submenu's default item: FireFileNew opens about:blank
					// in a new page.
					Fire(Action.FileNew);
					return true;
				case Keys.Alt | Keys.Home:		// ホーム
					this.menuMoveHome_Click(this, null);
					return true;
				case Keys.Alt | Keys.C:			// サイドバーへ
					this.menuFocusSidebar_Click(this, null);
					return true;
				case Keys.Alt | Keys.X:			// ブラウザへ
					this.menuFocusBrowser_Click(this, null);
					return true;
				case Keys.Alt | Keys.D:			// アドレスバーへ
					this.menuFocusAddressBar_Click(this, null);
					return true;
				case Keys.Left					// ブラウザにフォーカスがあるときに矢印キーを押されたら
					| Keys.Alt:				// ブラウザにフォーカスを与える(IEだとなぜかキー操作を受け付けない)
				case Keys.Right
					| Keys.Alt:
					this.menuFocusBrowser_Click(this, null);
					return true;
			}
			return base.ProcessCmdKey (ref msg, keyData);
		}
		// 一定時間ごとに巡回
		private void timer_Tick(object sender, System.EventArgs e) {
			// Runs every 2 seconds on the UI thread. With PeriodicTourSpan 600, a tour starts on
			// the first tick more than 10 minutes after lastTour. While a tour is still running,
			// TourBackground returns at once and the next tick tries again.
			if (settings.PeriodicTour &&
				DateTime.Now - lastTour > TimeSpan.FromSeconds(settings.PeriodicTourSpan)) {
				// 定期巡回中なら
				TourBackground();
			}
		}
		// フォームが閉じられるとき
		private void form_Closing(object sender, CancelEventArgs e) {
			// 設定を書き出す
			this.SaveSettings();

			// MixiObjectを書き出す
			try {
				// A save failure is shown in a message box but does not cancel closing, since
				// e.Cancel is never set.
				root.Save(mixibrowse.Object.MixiObjectRoot.FilePath);
			} catch (Exception ex) {
				System.Windows.Forms.MessageBox.Show(ex.Message);
			}
			this.logHandler.Detach();
			this.logForm.Detach();
		}
		// タブがクリックされたとき
		private void tabControl_Click(object sender, System.EventArgs e) {
			// Pushes the clicked page index into tabCollection; its SelectedIndexChanged event
			// then sets tabControl to the same index and refreshes the address bar and title.
			tabCollection.SelectedIndex = tabControl.SelectedIndex;
		}
		// TabControl にフォーカスがいくのを防止する
		private void tabControl_FocusCanceler(object sender, System.EventArgs e) {
			// Sends focus on to the current page instead. With no open browser, the resulting
			// NullReferenceException is ignored and the tab strip keeps focus.
			try {
				this.browserPane.GetCurBrowser().FocusToHtml();
			} catch (NullReferenceException) {
			} catch (Exception ex) {
				MixiBrowse.Log.AppendError(ex.ToString(), "タブ");
			}
		}
		private void tabCollection_SelectedIndexChanged(object sender, EventArgs e) {
			// An index of -1 means no tab is selected, and UpdateTab(int) then clears the address
			// bar, title and status.
			int index = tabCollection.SelectedIndex;
			tabControl.SelectedIndex = index;
			UpdateTab(index);
		}
		private void tabCollection_OnInsert(TabCollection collection, int index, Tab tab) {
			// Pages are inserted at the tab's own index so tabControl.TabPages stays
			// position-for-position aligned with tabCollection, which UpdateTab(int) and OnRemove
			// depend on.
			tabControl.Insert(index, new TabPage(tab.Title));
			// Both events lead to UpdateTab for the tab's current index.
			tab.TitleChanged += new EventHandler(tabCollection_TitleChanged);
			tab.UrlChanged += new EventHandler(tabCollection_UrlChanged);
		}
		private void tabCollection_OnRemove(TabCollection collection, int index, Tab tab) {
			try {
				// Selection is re-synced from tabCollection after the removal; a failure is logged
				// rather than passed back to whoever removed the tab.
				tabControl.TabPages.RemoveAt(index);
				tabControl.SelectedIndex = tabCollection.SelectedIndex;
			} catch (Exception e) {
				MixiBrowse.Log.AppendError(e.ToString(), "タブ");
			}
		}
		private void tabCollection_TitleChanged(object sender, EventArgs e) {
			Tab tab = sender as Tab;
			if (tab == null) return;

			try {
				// The index is looked up on every event because earlier inserts or removals shift
				// it.
				int index = tabCollection.IndexOf(tab);
				UpdateTab(index);
			} catch (Exception ex) {
				MixiBrowse.Log.AppendError(ex.ToString(), "タブ");
			}
		}
		private void tabCollection_UrlChanged(object sender, EventArgs e) {
			Tab tab = sender as Tab;
			if (tab == null) return;

			try {
				int index = tabCollection.IndexOf(tab);
				UpdateTab(index);
			} catch (Exception ex) {
				MixiBrowse.Log.AppendError(ex.ToString(), "タブ");
			}
		}
		// 指定したタブの表示を更新
		private void UpdateTab(int index) {
			// -1 is the no-selection value; the window then shows only the application title.
			if (index == -1) {
				addressBar.Text = "";
				this.Text = Settings.ApplicationTitle;
				StatusBarText = "";
				return;
			}

			Tab tab = tabCollection[index];
			tabControl.TabPages[index].Text = tab.Title;
			// Title and address bar follow only the selected tab; a background tab that changes
			// its title just renames its page.
			if (tabCollection.SelectedIndex == index) {
				addressBar.Text = tab.Url;
				this.Text = tab.Title + " - " + Settings.ApplicationTitle;
			}

			// The status text comes from the current browser, whichever tab changed, and any error
			// while reading it leaves the old text in place.
			if (browserPane.GetCurBrowser() != null) {
				try {
					StatusBarText = browserPane.GetCurBrowser().StatusText;
				} catch {
				}
			}
		}
		private void browserPane_BackableChanged(bool value) {
			toolBarBack.Enabled = value;
		}
		private void browserPane_ForwardableChanged(bool value) {
			toolBarForward.Enabled = value;
		}
		// ツールバーのボタンが押されたとき
		private void toolBar_ButtonClick(object sender, ToolBarButtonClickEventArgs e) {
			ToolBarButton button = e.Button;
			// Only the two buttons on this toolbar are matched; any other button does nothing.
			if (button == toolBarBack) {
				Fire(Action.GoBack);
			} else if (button == toolBarForward) {
				Fire(Action.GoForward);
			}
		}
		/// <summary>
		/// Dispatches an Action to its handler; values not listed do nothing.
		/// </summary>
		public void Fire(Action action) {
			switch(action) {
				case Action.FileNew:
					FireFileNew();
					break;
				case Action.Tour:
					FireTour();
					break;
				case Action.TourSelected:
					FireTourSelected();
					break;
				case Action.GoBack:			// タブを戻る
					FireGoBack();
					break;
				case Action.GoForward:		// タブを進む
					FireGoForward();
					break;
			}
		}
		private void FireFileNew() {
			FireFileNewBlank();
		}
		private void FireFileNewBlank() {
			browserPane.OpenNewPage("about:blank");
		}
		private void FireGoBack() {
			// Navigation acts on the current browser only and does nothing when no tab is open.
			MxWebBrowser item = browserPane.GetCurBrowser();
			if (item == null) return;
			item.GoBack();
		}
		private void FireGoForward() {
			MxWebBrowser item = browserPane.GetCurBrowser();
			if (item == null) return;
			item.GoForward();
		}
		private void FireTour() {
			Tour();
		}
		private void FireTourSelected() {
			try {
				// Tours only when the side bar's active object is a folder with touring enabled
				// and its own TourScript. Any other selection does nothing, and errors are logged
				// under the tour category.
				mixibrowse.Object.MixiObjectComponent obj = sideBar.ActiveObject;

				if (obj is mixibrowse.Object.MixiObjectFolder) {
					mixibrowse.Object.MixiObjectFolder folder = (mixibrowse.Object.MixiObjectFolder)obj;
					if (folder.TourEnabled) {
						if (folder.TourScript != null) {		// このフォルダ用のスクリプトがあるなら
							Tour(folder.TourScript);
						}
					}
				}
			} catch (Exception ex) {
				MixiBrowse.Log.AppendError(ex.ToString(), "巡回");
			}
		}
		public void Tour() {
			this.Tour(null);
		}
		/// <summary>
		/// A null script tours every registered script. While touring is true the call returns
		/// without touching the status text.
		/// </summary>
		public void Tour(TourScript script) {
			if (this.touring) return;

			this.statusTour.Text = "巡回中です...";
			try {
				// Written before Start so the new thread reads the intended script.
				this.threadTourScript = script;
				this.threadTour = new Thread(new ThreadStart(TourBackgroundProc));
				this.threadTour.Start();
			} catch (Exception ex) {
				MixiBrowse.Log.AppendError(ex.ToString(), "巡回に失敗しました");
				// If the thread cannot start, the panel goes back to the time of the last full
				// tour.
				this.statusTour.Text = lastTour.ToString() + " 巡回";
			}
		}
		/// <summary>
		/// Background tour used at startup and by the timer: a tour of every folder, as Tour() is.
		/// </summary>
		private void TourBackground() {
			if (this.touring) return;

			this.statusTour.Text = "定期巡回中です...";
			// Cleared so the worker tours every script and stamps lastTour when done.
			this.threadTourScript = null;
			this.threadTour = new Thread(new ThreadStart(TourBackgroundProc));
			this.threadTour.Start();
		}
		/// <summary>
		/// Runs on a worker thread started by Tour or TourBackground. The touring flag is set here
		/// rather than by the caller, so two threads started close together can both pass the
		/// caller's check; the lock lets only one of them set it and tour.
		/// </summary>
		private void TourBackgroundProc() {
			lock (this) {
				if (this.touring) return;

				touring = true;
			}
			try {
				try {
					// 特定のスクリプトを実行
					if (this.threadTourScript != null) {
						this.threadTourScript.Tour();
					} else {
						// An exception from one script ends this loop, so later scripts are
						// skipped for this tour. The error is logged and the finally block still
						// runs.
						foreach (TourScript script in MixiBrowse.Scripts.TourScriptCollection) {
							script.Tour();
						}
					}
				} catch (Exception e) {
					MixiBrowse.Log.AppendError(e.ToString(), "巡回に失敗しました");
				}
			} finally {
				// BeginInvoke queues work on the form's thread and returns at once, so the worker
				// never waits on the UI.
				try {
					// 描画はメインスレッドにやらせる
					this.BeginInvoke(new MethodInvoker(sideBar.UpdateAll));

					if (this.threadTourScript == null) {
						// Only a full tour restarts the periodic interval measured by timer_Tick.
						lastTour = DateTime.Now;
					}
					// The status text is set on the form's thread as well, after the side bar update.
					this.BeginInvoke((MethodInvoker)delegate { this.statusTour.Text = lastTour.ToString() + " 巡回"; });
				} catch (InvalidOperationException) {
					// The window was closed during the tour, so there is nothing left to update.
				}
				// Cleared last, after the redraw and the timestamp are queued ahead of any later
				// tour, so a new tour cannot start while this one is still finishing.
				touring = false;
			}
		}
		#endregion
		#region メニュー
		/// <summary>
		/// Print, preview, properties and close all need an open browser, so they are enabled
		/// together from one check each time the menu opens.
		/// </summary>
		private void menuFile_Popup(object sender, EventArgs e) {
			bool openable = (this.browserPane.GetCurBrowser() != null);
			menuPrint.Enabled = menuPrintPreview.Enabled = menuProperty.Enabled = menuFileClose.Enabled = openable;
		}
		private void menuFileNewBlank_Click(object sender, System.EventArgs e) {
			FireFileNewBlank();
		}
		private void menuFileNewHome_Click(object sender, EventArgs e) {
			// Opens Settings.UrlPrefix itself in a new page, unlike Home in the View menu, which
			// opens UrlPrefix + home.pl with OpenPage.
			browserPane.OpenNewPage(Settings.UrlPrefix);
		}
		private void menuOpen_Click(object sender, EventArgs e) {
			MxWebBrowser item = browserPane.GetCurBrowser();
			if (item == null) return;

			// ExecWB takes its input and output as ref objects. Null for both, with DODEFAULT,
			// leaves any prompting to the browser's default.
			object flags = null, targetFrameName = null;
			item.ExecWB(
				OLECMDID.OLECMDID_OPEN,
				OLECMDEXECOPT.OLECMDEXECOPT_DODEFAULT,
				ref flags, ref targetFrameName);
		}
		private void menuSaveAs_Click(object sender, EventArgs e) {
			MxWebBrowser item = browserPane.GetCurBrowser();
			if (item == null) return;

			object flags = null, targetFrameName = null;
			item.ExecWB(
				OLECMDID.OLECMDID_SAVEAS,
				OLECMDEXECOPT.OLECMDEXECOPT_DODEFAULT,
				ref flags, ref targetFrameName);
		}
		/// <summary>
		/// Same pattern as menuOpen_Click with the print command; the null check still guards calls
		/// made while no browser is open.
		/// </summary>
		private void menuPrint_Click(object sender, EventArgs e) {
			MxWebBrowser item = browserPane.GetCurBrowser();
			if (item == null) return;

			object flags = null, targetFrameName = null;
			item.ExecWB(
				OLECMDID.OLECMDID_PRINT,
				OLECMDEXECOPT.OLECMDEXECOPT_DODEFAULT,
				ref flags, ref targetFrameName);
		}
		private void menuPrintPreview_Click(object sender, EventArgs e) {
			MxWebBrowser item = browserPane.GetCurBrowser();
			if (item == null) return;

			object flags = null, targetFrameName = null;
			item.ExecWB (
				OLECMDID.OLECMDID_PRINTPREVIEW,
				OLECMDEXECOPT.OLECMDEXECOPT_DODEFAULT,
				ref flags, ref targetFrameName);
		}
		private void menuProperty_Click(object sender, EventArgs e) {
			MxWebBrowser item = browserPane.GetCurBrowser();
			if (item == null) return;

			object flags = null, targetFrameName = null;
			item.ExecWB(
				OLECMDID.OLECMDID_PROPERTIES,
				OLECMDEXECOPT.OLECMDEXECOPT_DODEFAULT,
				ref flags, ref targetFrameName);
		}
		/// <summary>
		/// Removing from tabCollection raises OnRemove, which drops the matching page and re-syncs
		/// the selection; with no tab selected nothing happens.
		/// </summary>
		private void menuFileClose_Click(object sender, System.EventArgs e) {
			if (tabCollection.SelectedIndex != -1) {
				try {
					this.tabCollection.RemoveAt(tabCollection.SelectedIndex);
				} catch (Exception ex) {
					MixiBrowse.Log.AppendError(ex.ToString(), "タブ");
				}
			}
		}
		private void menuExit_Click(object sender, System.EventArgs e) {
			this.Close();
		}
		/// <summary>
		/// Asks whichever EditableUserControl has focus, falling back to the browser pane, so the
		/// enabled states match what the Click handlers below act on; each handler repeats the same
		/// lookup.
		/// </summary>
		private void menuEdit_Popup(object sender, System.EventArgs e) {
			EditableUserControl control = EditableUserControl.FocusedControl;
			if (control == null) {
				control = this.browserPane;
			}
			this.menuCut.Enabled = control.CanCut();
			this.menuCopy.Enabled = control.CanCopy();
			this.menuPaste.Enabled = control.CanPaste();
			this.menuFind.Enabled = control.CanFind();
			this.menuSelectAll.Enabled = control.CanSelectAll();
		}
		private void menuCut_Click(object sender, System.EventArgs e) {
			EditableUserControl control = EditableUserControl.FocusedControl;
			if (control == null) {
				control = this.browserPane;
			}
			control.DoCut();
		}
		private void menuCopy_Click(object sender, System.EventArgs e) {
			EditableUserControl control = EditableUserControl.FocusedControl;
			if (control == null) {
				control = this.browserPane;
			}
			control.DoCopy();
		}
		private void menuPaste_Click(object sender, System.EventArgs e) {
			EditableUserControl control = EditableUserControl.FocusedControl;
			if (control == null) {
				control = this.browserPane;
			}
			control.DoPaste();
		}
		private void menuSelectAll_Click(object sender, System.EventArgs e) {
			EditableUserControl control = EditableUserControl.FocusedControl;
			if (control == null) {
				control = this.browserPane;
			}
			control.DoSelectAll();
		}
		private void menuFind_Click(object sender, System.EventArgs e) {
			EditableUserControl control = EditableUserControl.FocusedControl;
			if (control == null) {
				control = this.browserPane;
			}
			control.DoFind();
		}
		/// <summary>
		/// The check marks follow the settings; Back and Forward are refreshed only while a browser
		/// is open.
		/// </summary>
		private void menuView_Popup(object sender, System.EventArgs e) {
			MxWebBrowser item = this.browserPane.GetCurBrowser();

			this.menuViewStatusBar.Checked = settings.showStatusBar;
			this.menuViewLogDisplay.Checked = settings.showLog;
			this.menuViewExplorerBarDisplay.Checked = settings.showSideBar;
			this.menuPeriodicTour.Checked = settings.PeriodicTour;
			if (item == null) return;

			this.menuGoBack.Enabled = item.Backable;
			this.menuGoForward.Enabled = item.Forwardable;
		}
		private void menuFocusSidebar_Click(object sender, System.EventArgs e) {
			// When ActiveTree is null, the command does nothing.
			TreeView tree = sideBar.ActiveTree;
			if (tree != null) {
				tree.Focus();
			}
		}
		private void menuFocusAddressBar_Click(object sender, System.EventArgs e) {
			addressBar.Focus();
		}
		private void menuFocusBrowser_Click(object sender, System.EventArgs e) {
			MxWebBrowser item = this.browserPane.GetCurBrowser();
			if (item != null) {
				item.FocusToHtml();
			}
		}
		private void menuViewStatusBar_Click(object sender, System.EventArgs e) {
			// LoadSettings reads the same flag at start-up, so the choice carries over as far as
			// Settings is kept.
			settings.showStatusBar = !settings.showStatusBar;
			this.statusBar1.Visible = settings.showStatusBar;
		}
		private void menuViewExplorerBarDisplay_Click(object sender, System.EventArgs e) {
			// UpdateSplitter applies the toggled flag to the side bar and its splitter together.
			settings.showSideBar = !settings.showSideBar;
			this.UpdateSplitter();
		}
		private void menuViewLogDisplay_Click(object sender, EventArgs e) {
			settings.showLog = !settings.showLog;
			this.UpdateSplitter();
		}
		private void menuMoveHome_Click(object sender, System.EventArgs e) {
			browserPane.OpenPage(Settings.UrlPrefix + "home.pl");
		}
		private void menuGoBack_Click(object sender, System.EventArgs e) {
			Fire(Action.GoBack);
		}
		private void menuGoForward_Click(object sender, System.EventArgs e) {
			Fire(Action.GoForward);
		}
		private void menuReload_Click(object sender, System.EventArgs e) {
			MxWebBrowser item = this.browserPane.GetCurBrowser();
			if (item == null) return;

			// Refresh2 takes its level as a ref object; none is passed here.
			object flags = null;
			item.Refresh2(ref flags);
		}
		private void menuPause_Click(object sender, System.EventArgs e) {
			MxWebBrowser item = this.browserPane.GetCurBrowser();
			if (item == null) return;

			item.Stop();
		}
		private void menuTour_Click(object sender, System.EventArgs e) {
			this.Tour();
		}
		private void menuPeriodicTour_Click(object sender, System.EventArgs e) {
			// Only flips the setting. timer_Tick reads it within two seconds, and menuView_Popup
			// shows it as the check mark.
			settings.PeriodicTour = !settings.PeriodicTour;
		}
		private void menuViewSource_Click(object sender, System.EventArgs e) {
			MxWebBrowser item = this.browserPane.GetCurBrowser();
			if (item == null) return;

			object flags = null, targetFrameName = null;
			item.Exec(2, 0,
				ref flags, ref targetFrameName);
		}
		/// <summary>
		/// Maps the clicked item to a zoom level from 0 (smallest) to 4 (largest); for example,
		/// Large gives 3. An unknown sender returns before the browser is touched.
		/// </summary>
		private void menuFontSize_Click(object sender, System.EventArgs e) {
			int size = 0;
			if (sender.Equals(this.menuFontLargest))
				size = 4;
			else if (sender.Equals(this.menuFontLarge))
				size = 3;
			else if (sender.Equals(this.menuFontMedium))
				size = 2;
			else if (sender.Equals(this.menuFontSmaller))
				size = 1;
			else if (sender.Equals(this.menuFontSmallest))
				size = 0;
			else
				return;

			MxWebBrowser item = this.browserPane.GetCurBrowser();
			if (item == null) return;

			// The level is boxed into an object because ExecWB takes its input by ref.
			object flags = null, newSize = size;
			item.ExecWB(OLECMDID.OLECMDID_ZOOM, OLECMDEXECOPT.OLECMDEXECOPT_DODEFAULT,
				ref newSize, ref flags);
		}
		private void menuInternetOption_Click(object sender, System.EventArgs e) {
			// Starts the Windows Internet settings control panel applet as a separate process.
			System.Diagnostics.Process.Start("inetcpl.cpl");
		}
		// ツール
		private void menuToolSetting_Click(object sender, System.EventArgs e) {
			SettingForm form = new SettingForm();
			form.ShowDialog(this);
			UpdateTab();
		}
		private void menuToolScript_Click(object sender, System.EventArgs e) {
			// The dialog works on the shared script collection that tours read.
			ScriptSettingForm form = new ScriptSettingForm(MixiBrowse.Scripts);
			form.ShowDialog(this);
		}
		// サイドバーの設定
		private void menuToolSideBarSetting_Click(object sender, System.EventArgs e) {
			SideBarSettingForm form = new SideBarSettingForm(root);
			form.ShowDialog(this);
			// Disposed explicitly once the modal dialog returns.
			form.Dispose();
		}
		// ウインドウ→右のタブ 左のタブ
		private void menuWindowMoveTab_Click(object sender, System.EventArgs e) {
			// Wraps around in both directions. With 3 tabs and the first selected, Left gives (0 +
			// 3 - 1) % 3 = 2, and Right from the last gives (2 + 1) % 3 = 0. Adding count before
			// subtracting keeps the left result non-negative, and setting SelectedIndex raises the
			// event that syncs tabControl.
			int now = tabCollection.SelectedIndex;
			int count = tabCollection.Count;
			if (now == -1 || count == 0) return;
			if (sender.Equals(this.menuWindowLeftTab)) {
				tabCollection.SelectedIndex = (now + count - 1) % count;
			} else if (sender.Equals(this.menuWindowRightTab)) {
				tabCollection.SelectedIndex = (now + 1) % count;
			}
		}
		private void menuHelpSite_Click(object sender, EventArgs e) {
			browserPane.OpenPage("http://www.mb-author.example/program/mb/");
		}
		private void menuHelpCommunity_Click(object sender, EventArgs e) {
			browserPane.OpenPage("http://mixi.jp/view_community.pl?id=38771");
		}
		// バージョン情報
		private void menuAbout_Click(object sender, System.EventArgs e) {
			About frm = new About();
			frm.ShowDialog(this);
		}
		#endregion
		/// <summary>
		/// MainFormに対する処理を実行する.
		/// </summary>
		public enum Action {
			/// <summary>新規作成</summary>
			FileNew,

			/// <summary>巡回</summary>
			Tour,

			/// <summary>選択されているフォルダのみ巡回</summary>
			TourSelected,

			/// <summary>タブの戻る</summary>
			GoBack,

			/// <summary>タブの進む</summary>
			GoForward
		}
		/// <summary>
		/// サイドバーの表示/非表示、分割線の表示/非表示を更新
		/// </summary>
		public void UpdateSplitter() {
			// Each splitter's visibility follows its pane, so no splitter shows beside a hidden
			// pane.
			this.splitter1.Visible = this.sideBar.Visible = settings.showSideBar;
			this.logForm.Visible = this.splitter2.Visible = settings.showLog;
		}
		public void UpdateTab() {
		}
	}
}
