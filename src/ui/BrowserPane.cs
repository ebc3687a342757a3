/*
 * Hosts one web browser control per tab of the main form's tab collection, stacks them all docked
 * to fill the pane, and brings the selected one to the front. The collection drives their
 * lifecycle: its insert and remove events create and dispose browsers. Its selection change makes
 * UpdateCurrentTab refresh curTab, curWebBrowser and the Forwardable and Backable flags, which are
 * passed on to listeners only when they change. Other controls ask for navigation through the
 * OpenPage overloads, where Shift flips between the current tab and a new one. The pane also
 * registers itself as each browser's OLE client site, so the browser calls its IDocHostUIHandler
 * methods for context menus and keystrokes.
 */
using System;
using System.ComponentModel;
using System.Drawing;
using System.Runtime.InteropServices;
using System.Windows.Forms;
using mixibrowse.Http;
using mixibrowse.Object;
using SHDocVw;

namespace mixibrowse.ui {
    /// <summary>
	/// mixi のページを表示する画面部品
	/// </summary>
	public class BrowserPane : mixibrowse.ui.EditableUserControl,
    IOleClientSite, IDocHostUIHandler {
		private System.ComponentModel.Container components = null;  // required designer variable
        /// <summary>
        /// These hold the listener lists behind ForwardableChanged and BackableChanged, which the
        /// explicit event accessors below combine and remove. They are null while nobody is
        /// subscribed.
        /// </summary>
        private BoolChanged forwardableChanged;
        private BoolChanged backableChanged;
        #region PROPERTIES
        public event BoolChanged ForwardableChanged {
            add {
                this.forwardableChanged = (BoolChanged)Delegate.Combine(this.forwardableChanged, value);
            }
            remove {
                this.forwardableChanged = (BoolChanged)Delegate.Remove(this.forwardableChanged, value);
            }
        }

        public event BoolChanged BackableChanged {
            add {
                this.backableChanged = (BoolChanged)Delegate.Combine(this.backableChanged, value);
            }
            remove {
                this.backableChanged = (BoolChanged)Delegate.Remove(this.backableChanged, value);
            }
        }

        /// <summary>
        /// The setter raises ForwardableChanged only when the value actually differs. For example,
        /// assigning true twice fires once, so repeated assignments from UpdateCurrentTab or from
        /// browser events stay quiet.
        /// </summary>
        public bool Forwardable {
            get {
                return forwardable;
            }
            set {
                bool changed = this.forwardable != value;
                this.forwardable = value;
                if (changed && this.forwardableChanged != null)
                    this.forwardableChanged(value);
            }
        }
        /// <summary>
        /// Uses the same change-only notification as Forwardable, for the back direction.
        /// </summary>
        public bool Backable {
            get {
                return backable;
            }
            set {
                bool changed = this.backable != value;
                this.backable = value;
                if (changed && this.backableChanged != null)
                    this.backableChanged(value);
            }
        }
        #endregion

        #region fields
        /// <summary>
        /// collection is the main form's tab list. curTab and curWebBrowser mirror its selected
        /// entry and are null when nothing is selected.
        /// </summary>
        TabCollection collection;
        Tab            curTab;
        MxWebBrowser   curWebBrowser;
        bool           forwardable = false, backable = false;
        #endregion

		#region CUSTOM_METHODS
        /// <summary>
        /// Cached selected index. It is -1 before the first UpdateCurrentTab or when there is no
        /// selection, and AddTab and ClosePage read it.
        /// </summary>
        private int currentIndex = -1;
        private MainForm mainForm;

		/// <summary>
		/// Takes the main form from MixiBrowse and subscribes to its tab collection before
		/// InitializeComponent runs. If the main form or its collection is null, the
		/// NullReferenceException is swallowed and the pane gets no tab handling. BrowserPane_Load
		/// then skips the start page when mainForm is null.
		/// </summary>
		public BrowserPane() {
            this.mainForm = MixiBrowse.MainForm;
			try {
				this.collection = this.mainForm.TabCollection;
				this.collection.OnInsert += 
                    new TabCollectionActionHandler(this.collection_OnInsert);
				this.collection.OnRemove += 
                    new TabCollectionActionHandler(this.collection_OnRemove);
				this.collection.SelectedIndexChanged +=
                    new System.EventHandler(this.collection_SelectedIndexChanged);
			}
			catch (NullReferenceException) { // テスト中
			}

			InitializeComponent();

			this.SetStyle(ControlStyles.DoubleBuffer, true);
			this.SetStyle(ControlStyles.UserPaint, false);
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
            this.BackColor = System.Drawing.SystemColors.AppWorkspace;
			this.Name = "BrowserPane";
			this.Size = new System.Drawing.Size(376, 368);
            this.Load += new System.EventHandler(this.BrowserPane_Load);
		}
        #endregion

        /// <summary>
        /// Opens the configured start page once the control loads. Any failure is logged rather
        /// than thrown out of the Load event.
        /// </summary>
        private void BrowserPane_Load(object sender, System.EventArgs e) {
            if (this.mainForm == null)
                return;
            try {
                this.OpenPage(MixiBrowse.Settings.StartUpUrl);
            }
            catch (Exception exp) {
                MixiBrowse.Log.AppendError(exp.ToString(), "初期化エラー");
            }
        }

        /// <summary>
        /// Builds a browser for the given tab. It wires the browser's status, new-window and
        /// history events to this pane and adds it to Controls, where it fills the pane.
        /// </summary>
        private MxWebBrowser CreateBrowser(Tab tab) {
            MxWebBrowser browser = new MxWebBrowser(tab);
			browser.Dock = DockStyle.Fill;
			browser.Enabled = true;
			browser.Location = new System.Drawing.Point(0, 0);
			browser.Size = new System.Drawing.Size(376, 368);
			browser.TabIndex = 0;
			browser.Visible = true;

            
            browser.StatusTextChange += new AxSHDocVw.DWebBrowserEvents2_StatusTextChangeEventHandler(this.wb_StatusTextChange);
            browser.NewWindow2 += new AxSHDocVw.DWebBrowserEvents2_NewWindow2EventHandler(this.wb_NewWindow2);
            browser.ForwardableChanged += new BrowserBooleanChanged(this.wb_ForwardableChanged);
            browser.BackableChanged += new BrowserBooleanChanged(this.wb_BackableChanged);
            this.Controls.Add(browser);
            // Registering the pane as the OLE client site is what makes the browser call this
            // class's IDocHostUIHandler methods. A failure here is ignored, so the browser is
            // still returned, just without those hooks.
            try {
                object ocx = browser.GetOcx();
                if (ocx is IOleObject) {
                    ((IOleObject)ocx).SetClientSite(this);
                }
            }
            catch {}

            return browser;
        }

        /// <summary>
        /// Inserts a new empty Tab at the position chosen by the TabPosNew setting and returns it.
        /// Its browser is attached by collection_OnInsert when the collection raises OnInsert.
        /// </summary>
        private Tab AddTab() {
            Tab tab = new Tab();
            int tabPos = 0;
			// With currentIndex 2 and 5 tabs: ActiveLeft gives 2 (before the active tab),
			// ActiveRight gives 3, LeftMost gives 0 and RightMost gives 5. With no selection (-1),
			// both Active cases give 0, because Max and Min clamp the value to the list bounds.
			switch (MixiBrowse.Settings.TabPosNew) {
			case Settings.TabPosition.ActiveLeft:
				tabPos = Math.Max(this.currentIndex, 0);
				break;
			case Settings.TabPosition.ActiveRight:
				tabPos = Math.Min(this.currentIndex + 1, collection.Count);
				break;
			case Settings.TabPosition.LeftMost:
				tabPos = 0;
				break;
			case Settings.TabPosition.RightMost:
				tabPos = collection.Count;
				break;
			}
			this.collection.Insert(tabPos, tab);

            return tab;
        }

        /// <summary>
        /// Re-reads the selected index and syncs the cached tab, browser and navigation flags. An
        /// index of -1, or one past the end, clears all of them and turns both flags off.
        /// </summary>
        private void UpdateCurrentTab() {
            this.currentIndex = this.collection.SelectedIndex;

            if (this.currentIndex == -1
            || this.currentIndex >= this.collection.Count) {
                this.curTab = null;
                this.curWebBrowser = null;
                this.Forwardable = false;
                this.Backable = false;
                return;
            }

            this.curTab = this.collection[this.currentIndex];
            try {
                this.curWebBrowser = this.curTab.MxWebBrowser;

                if (this.curWebBrowser == null)
                    return;

                // All browsers are docked to fill the pane, so moving the selected one to child
                // index 0 puts it on top of the z-order and makes it the visible one.
                this.Controls.SetChildIndex(this.curWebBrowser, 0);
                this.curWebBrowser.FocusToHtml();
                // Copies the newly selected browser's history state, so listeners see that tab's
                // back and forward availability.
                this.Forwardable = this.curWebBrowser.Forwardable;
                this.Backable = this.curWebBrowser.Backable;
            }
            catch (Exception exp) {
                MixiBrowse.Log.AppendError(exp.ToString(), "タブ");
            }
        }

        public MxWebBrowser GetCurBrowser() {
            return this.curWebBrowser;
        }

        /// <summary>
        /// Shift inverts newPage. With newPage false, holding Shift opens a new tab; with newPage
        /// true, holding Shift reuses the current tab. The high bit of GetAsyncKeyState marks the
        /// key as held down.
        /// </summary>
        public void OpenPage(string url, bool newPage) {
            bool shiftPressed = (Win32.API.GetAsyncKeyState(
                (int)Keys.ShiftKey) & 0x80000000) != 0;
            if ((shiftPressed && !newPage) || (!shiftPressed && newPage)) {
                this.OpenNewPage(url);
            }
            else {
                this.OpenPage(url);
            }
        }

        /// <summary>
        /// Stops any load in progress and navigates the current tab. With no current browser, it
        /// adds a tab first and navigates that tab's browser if one was attached.
        /// </summary>
        public void OpenPage(string url) {
            if (this.curWebBrowser != null)  {
                this.curWebBrowser.Stop();
                this.curWebBrowser.Navigate(url);
                return;
            }

            Tab tab = this.AddTab();
            if (tab != null && tab.MxWebBrowser != null) {
                tab.MxWebBrowser.Navigate(url);
            }
        }

        /// <summary>
        /// Always adds a tab, then navigates its browser. If no browser is attached, the resulting
        /// exception is ignored and only the empty tab remains.
        /// </summary>
        public void OpenNewPage(string url) {
            Tab tab = this.AddTab();
            
            try {    
                tab.MxWebBrowser.Navigate(url);
            }
            catch {}
        }

        /// <summary>
        /// Removes the selected tab. If the cached index has fallen past the end, it is re-read
        /// once. If it is still out of range, the mismatch is logged and nothing is removed.
        /// </summary>
        public void ClosePage() {
            if (this.currentIndex == -1)
                return;

            if (this.currentIndex >= this.collection.Count) {
                this.UpdateCurrentTab(); // 一応更新
                
                if (this.currentIndex < 0 || this.currentIndex >= this.collection.Count) {
                    MixiBrowse.Log.AppendError(string.Format("タブの状態が変っぽい : {0},{1}", this.currentIndex, this.collection.Count), "タブ");
                    return;
                }
            }

            this.collection.RemoveAt(this.currentIndex);
        }
		#endregion
        #region EventHandler
        /// <summary>
        /// Gives each tab inserted into the collection its own browser, so callers of Insert can
        /// use tab.MxWebBrowser afterward while this handler is subscribed.
        /// </summary>
        private void collection_OnInsert(TabCollection collection, int index, Tab tab) {
            MxWebBrowser webBrowser = this.CreateBrowser(tab);
            tab.MxWebBrowser = webBrowser;
        }

        /// <summary>
        /// Disposes the tab's browser, detaches it from the pane and clears the reference, so the
        /// Tab no longer points at a disposed control.
        /// </summary>
        private void collection_OnRemove(TabCollection collection, int index, Tab tab) {
            tab.MxWebBrowser.Dispose();
            this.Controls.Remove(tab.MxWebBrowser);
            tab.MxWebBrowser = null;
        }
        private void collection_SelectedIndexChanged(object sender, System.EventArgs e) {
            this.UpdateCurrentTab();
        }

        /// <summary>
        /// Only the visible browser updates the status bar. Status text from background tabs is
        /// ignored.
        /// </summary>
        private void wb_StatusTextChange(object sender, AxSHDocVw.DWebBrowserEvents2_StatusTextChangeEvent e) {
            if (sender == this.curWebBrowser) {
                this.mainForm.StatusBarText = e.text;
            }
        }
        /// <summary>
        /// Handles a request for a new window using the most recent status text of the current
        /// browser. If that text is a mixi URL and Shift is up, the popup is cancelled and the URL
        /// opens through OpenPage(string), that is, in the current tab. Otherwise a new tab is
        /// added and its browser's Application is returned in ppDisp, so the new window's content
        /// loads inside that tab.
        /// </summary>
        private void wb_NewWindow2(object sender, AxSHDocVw.DWebBrowserEvents2_NewWindow2Event e) {
            if (MixiHttpManager.IsMixiUrl(this.mainForm.StatusBarText) && (Win32.API.GetAsyncKeyState((int)Keys.ShiftKey) & 0x80000000) == 0) {    // shift が押されていない
                e.cancel = true;
                this.OpenPage(this.mainForm.StatusBarText);
            }
            else {
                Tab tab = this.AddTab();
                try {
                    e.ppDisp = tab.MxWebBrowser.Application;
                }
                catch (NullReferenceException) {} //test
            }
        }
        /// <summary>
        /// History changes from background browsers are ignored; only the current browser drives
        /// Forwardable and Backable.
        /// </summary>
        private void wb_ForwardableChanged(MxWebBrowser browser, bool value) {
            if (browser == this.curWebBrowser) {
                this.Forwardable = value;
            }
        }
        private void wb_BackableChanged(MxWebBrowser browser, bool value) {
            if (browser == this.curWebBrowser) {
                this.Backable = value;
            }
        }
        #endregion
        #region OVERRIDE_METHODS
		public override bool HasFocus() {
            return (this.curWebBrowser != null && this.curWebBrowser.Focused) || this.Focused;
		}
        /// <summary>
        /// Each Can method returns true regardless of selection or clipboard, so the edit menu
        /// stays enabled whenever this pane is active.
        /// </summary>
        public override bool CanCut() {
            return true;
        }
        public override bool CanCopy() {
            return true;
        }
        public override bool CanPaste() {
            return true;
        }
        public override bool CanFind() {
            return true;
        }
        public override bool CanSelectAll() {
            return true;
        }
        public override bool CanDelete() {
            return true;
        }

		/// <summary>
		/// Forwards the matching standard OLE command, with default options, to the current
		/// browser, which applies it to its own selection. No arguments are needed, so null is
		/// passed for both.
		/// </summary>
		public override void DoCut() {
            if (this.curWebBrowser == null)
                return;
            object o = null;
            this.curWebBrowser.ExecWB(OLECMDID.OLECMDID_CUT,
                OLECMDEXECOPT.OLECMDEXECOPT_DODEFAULT, ref o, ref o);
		}
		public override void DoCopy() {
            if (this.curWebBrowser == null)
                return;
            object o = null;
            this.curWebBrowser.ExecWB(OLECMDID.OLECMDID_COPY,
                OLECMDEXECOPT.OLECMDEXECOPT_DODEFAULT, ref o, ref o);
		}
		public override void DoPaste() {
            if (this.curWebBrowser == null)
                return;
            object o = null;
            this.curWebBrowser.ExecWB(OLECMDID.OLECMDID_PASTE,
                OLECMDEXECOPT.OLECMDEXECOPT_DODEFAULT, ref o, ref o);
		}
        public override void DoFind() {
            if (this.curWebBrowser == null)
                return;
            object o = null;
            // Unlike the other edit actions, this one sends a command with numeric IDs through
            // Exec instead of ExecWB.
            this.curWebBrowser.Exec(1u, 0u, ref o, ref o);
        }
        public override void DoSelectAll() {
            if (this.curWebBrowser == null)
                return;
            object o = null;
            this.curWebBrowser.ExecWB(OLECMDID.OLECMDID_SELECTALL,
                OLECMDEXECOPT.OLECMDEXECOPT_DODEFAULT, ref o, ref o);
        }
        public override void DoDelete() {}

        #endregion

        #region IOleClientSite メンバ

        /// <summary>
        /// A minimal client site: the browser needs the pane as its site in order to reach the
        /// IDocHostUIHandler methods, and these calls do nothing.
        /// </summary>
        void IOleClientSite.SaveObject() {
            return;
        }

        void IOleClientSite.GetMoniker(uint dwAssign, 
            uint dwWhichMoniker, ref object ppmk) {
            return;
        }

        /// <summary>
        /// Returns the pane itself as the container.
        /// </summary>
        void IOleClientSite.GetContainer(ref object ppContainer) {
            ppContainer = this;
        }

        void IOleClientSite.ShowObject() {
        }

        void IOleClientSite.OnShowWindow(bool fShow) {
        }

        void IOleClientSite.RequestNewObjectLayout() {
        }
        #endregion

        #region IDocHostUIHandler メンバ
        /// <summary>
        /// Replaces the browser's right-click menu on links to a friend's profile. The screen point
        /// is converted to browser coordinates, the element under it is found, and its parents are
        /// walked up to the nearest A or AREA tag to get the link. Returning S_OK tells the browser
        /// the menu was handled. S_FALSE, which is also returned after any exception, lets the
        /// browser show its own menu.
        /// </summary>
        public Win32.HRESULT ShowContextMenu(uint dwID, ref Win32.POINT ppt, object pcmdtReserved, object pdispReserved) {
            try {
                IHTMLDocument2 document = (IHTMLDocument2)this.curWebBrowser.Document;
                Point pt = new Point(ppt.x, ppt.y);
                pt = this.curWebBrowser.PointToClient(pt);
                IHTMLElement elm = (IHTMLElement)document.ElementFromPoint(
                    pt.X - this.curWebBrowser.Left, pt.Y - this.curWebBrowser.Top);

                string url = null;
                while (elm != null) {
                    if (elm.GetTagName() == "A") {
                        url = ((IHTMLAnchorElement)elm).href;
                        break;
                    }
                    else if (elm.GetTagName() == "AREA") {
                        url = ((IHTMLAreaElement)elm).href;
                        break;
                    }
                    elm = elm.GetParentElement();
                }

                if (url != null && MixiHttpManager.IsMixiUrl(url)) {
                    string file = new System.Uri(url).PathAndQuery;
                    // For example, the path /show_friend.pl?id=123 gives id 123. The Person comes
                    // from the page cache, or is created with just that id.
                    if (file.StartsWith("/show_friend.pl?id=")) {
                        string id = file.Substring("/show_friend.pl?id=".Length);
                        Person person = MixiBrowse.PageCache.GetPerson(id, false);
                        if (person == null) {
                            person = new Person(id);
                        }
                        // Both outcomes of ShowPopup return S_OK, so the browser's own menu does
                        // not appear over a friend link.
                        if (MixiBrowse.MainForm.MixiObjectContextMenu.ShowPopup(person, this, pt)) {
                            return Win32.HRESULT.S_OK;
                        }
                        else {
                            return Win32.HRESULT.S_OK;
                        }
                    }
                }
            }
            catch (Exception exp) {
                exp.ToString();
            }
            return Win32.HRESULT.S_FALSE;
        }

        /// <summary>
        /// These handler methods return fixed results and leave the browser's default behaviour in
        /// place.
        /// </summary>
        public Win32.HRESULT HideUI() {
            return Win32.HRESULT.S_OK;
        }
        public Win32.HRESULT UpdateUI() {
            return Win32.HRESULT.S_OK;
        }
        public Win32.HRESULT EnableModeless(int fEnable) {
            return Win32.HRESULT.E_NOTIMPL;
        }
        public Win32.HRESULT OnDocWindowActivate(int fActivate) {
            return Win32.HRESULT.E_NOTIMPL;
        }
        public Win32.HRESULT OnFrameWindowActivate(int fActivate) {
            return Win32.HRESULT.E_NOTIMPL;
        }
        public Win32.HRESULT ResizeBorder(ref Win32.RECT prcBorder, IntPtr pUIWindow, int fRameWindow) {
            return Win32.HRESULT.E_NOTIMPL;
        }
        public Win32.HRESULT GetOptionKeyPath(out string pchKey, uint dw) {
            pchKey = null;
            return Win32.HRESULT.S_OK;
        }
        public Win32.HRESULT GetDropTarget(IntPtr pDropTarget, out IntPtr ppDropTarget) {
            ppDropTarget = IntPtr.Zero;
            return Win32.HRESULT.E_NOTIMPL;
        }
        public Win32.HRESULT GetExternal(out object ppDispatch) {
            ppDispatch = IntPtr.Zero;
            return Win32.HRESULT.E_NOTIMPL;
        }
        public Win32.HRESULT TranslateUrl(uint dwTranslate, string UrlIn, ref string UrlOut) {
            return Win32.HRESULT.E_NOTIMPL;
        }
        public Win32.HRESULT FilterDataObject(IntPtr pDO, out IntPtr ppDORet) {
            ppDORet = IntPtr.Zero;
            return Win32.HRESULT.E_NOTIMPL;
        }
        /// <summary>
        /// Catches Ctrl+N on a WM_KEYDOWN message and runs the main form's FileNew action instead
        /// of passing the key on. Returning S_FALSE hands every other key back to the browser.
        /// </summary>
        public Win32.HRESULT TranslateAccelerator(ref Win32.MSG lpmsg, ref Guid pguidCmdGroup, uint nCmdID) {
            if (lpmsg.message == 0x0100u
                 && (Win32.API.GetAsyncKeyState((int)Keys.ControlKey) & 0x80000000) != 0
                 && (lpmsg.wParam & 0xFF) == (uint)'N') {
                this.mainForm.Fire(MainForm.Action.FileNew);
                return Win32.HRESULT.S_OK;
            }
            return Win32.HRESULT.S_FALSE;
        }
        public Win32.HRESULT ShowUI(uint dwID, IntPtr pActiveObject, IntPtr pCommandTarget, IntPtr pFrame, IntPtr pDoc) {
            return Win32.HRESULT.S_FALSE;
        }
        /// <summary>
        /// Returns S_OK without filling pInfo, so the browser keeps the values already in the
        /// structure.
        /// </summary>
        public Win32.HRESULT GetHostInfo(ref DOCHOSTUIINFO pInfo)
        {
            return Win32.HRESULT.S_OK;
        }

        #endregion
    }
}
