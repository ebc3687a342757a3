/*
 * Extends the ActiveX web browser control so each instance is bound to one Tab and to an HTTP
 * manager created for it. Browser events keep the tab's URL and title current and move focus into
 * the page after each navigation. Command state changes become ForwardableChanged and
 * BackableChanged notifications. Stop and Refresh2 first offer the request to the HTTP manager and
 * fall back to the control's own behaviour only when the manager returns false.
 */
using System;
using System.Runtime.CompilerServices;
using System.Runtime.InteropServices;
using System.Windows.Forms;
using SHDocVw;


namespace mixibrowse.ui {
	/// <summary>
	/// MxWebBrowser の概要の説明です。
	/// </summary>
	public class MxWebBrowser : AxSHDocVw.AxWebBrowser {
		/// <summary>
		/// ブラウザが戻れるかどうかを調べます。
		/// </summary>
		public bool Backable {
			get {
				return this.backable;
			}
		}
		/// <summary>
		/// ブラウザが進めるかどうかを調べます。
		/// </summary>
		public bool Forwardable {
			get {
				return this.forwardable;
			}
		}
		/// <summary>
		/// このブラウザを含むタブコントロールの項目を取得します。
		/// </summary>
		public Tab Tab {
			get {
				return this.tab;
			}
		}


		public MxWebBrowser(Tab tab) {
			this.tab = tab;
			// MSHTML's command group, which Exec's commands 1 (find) and 2 (view source) belong to.
			this.IOleCommandTargetGuid = new System.Guid("DE4BA900-59CA-11CF-9592-444553540000");
			// The manager receives this browser here; later it is asked to stop when the window
			// closes, to supply the downloading URL, and to handle stop and reload.
			this.httpManager = new mixibrowse.Http.MixiHttpManager(this);
			this.CommandStateChange += new AxSHDocVw.DWebBrowserEvents2_CommandStateChangeEventHandler(this.OnCommandStatusChange);
			this.WindowClosing += new AxSHDocVw.DWebBrowserEvents2_WindowClosingEventHandler(this.MxWebBrowser_WindowClosing);
			this.DownloadBegin += new EventHandler(this.MxWebBrowser_DownloadBegin);
			this.TitleChange += new AxSHDocVw.DWebBrowserEvents2_TitleChangeEventHandler(this.MxWebBrowser_TitleChange);
			this.NavigateComplete2 += new AxSHDocVw.DWebBrowserEvents2_NavigateComplete2EventHandler(this.MxWebBrowser_NavigateComplete2);
		}

		private void OnCommandStatusChange(object sender, AxSHDocVw.DWebBrowserEvents2_CommandStateChangeEvent e) {
			// Command 1 reports whether going forward is possible and command 2 whether going back
			// is; other commands are ignored. Handlers fire only when the flag actually changes,
			// so a repeated report of the same state raises no event.
			switch (e.command) {
				case 1 :
					bool forwardChanged = this.forwardable != e.enable;
					this.forwardable = e.enable;
					if(forwardChanged && this.forwardableChangedHandler != null) {
						this.forwardableChangedHandler(this, this.forwardable);
					}
					break ;
				case 2 :
					bool backableChanged = this.backable != e.enable;
					this.backable = e.enable;
					if (backableChanged && this.backableChangedHandler != null) {
						this.backableChangedHandler(this, this.backable);
					}
					break ;
			}
		}


		private void MxWebBrowser_WindowClosing(object sender, AxSHDocVw.DWebBrowserEvents2_WindowClosingEvent e) {
			this.httpManager.Stop();
		}


		private void MxWebBrowser_DownloadBegin(object sender, EventArgs e) {
			// The URL comes from the HTTP manager because DownloadBegin carries no URL of its own.
			this.tab.Url = this.httpManager.DownloadingUrl;
		}

		private void MxWebBrowser_TitleChange(object sender, AxSHDocVw.DWebBrowserEvents2_TitleChangeEvent e) {
			this.tab.Title = e.text;
		}

		private void MxWebBrowser_NavigateComplete2(object sender, AxSHDocVw.DWebBrowserEvents2_NavigateComplete2Event e) {
			this.FocusToHtml();
		}


		/// <summary>
		/// 指定した URL を開きます。
		/// </summary>
		/// <param name="url"></param>
		public void Navigate(string url) {
			// Navigate2 takes every argument as ref object, so the URL is boxed and the unused
			// options are passed as null.
			object urlObject = url;
			object flags = null;
			object targetFrameName = null;
			object postData = null;
			object headers = null;
			this.Navigate2(ref urlObject, ref flags, ref targetFrameName, ref postData, ref headers);
		}

		/// <summary>
		/// ナビゲートを中止します。
		/// </summary>
		public override void Stop() {
			// The manager gets the first chance to stop; base.Stop runs only when it returns
			// false. StopNavigate skips the manager entirely.
			if (!this.httpManager.Stop()) {
				base.Stop();
			}
		}
		/// <summary>
		/// ナビゲートを中止します。
		/// </summary>
		public void StopNavigate() {
			base.Stop();
		}


		public override void Refresh2(ref object level) {
			// Same pattern as Stop: the control reloads by itself only if the manager declines.
			if (!this.httpManager.Reload(ref level)) {
				base.Refresh2(ref level);
			}
		}


		/// <summary>
		/// Returns false instead of throwing when the document cannot be cast to an HTML document
		/// or its window cannot be focused.
		/// </summary>
		public bool FocusToHtml() {
			try {
				IHTMLDocument2 document = (IHTMLDocument2)this.Document;
				IHTMLWindow2 window = (IHTMLWindow2)document.parentWindow;
				window.focus();
				return true;
			}
			catch(Exception) {
				return false;
			}
		}


		public void Exec(uint nCmdId, uint nCmdExecOpt, ref object pvaIn, ref object pvaOut) {
			// Commands go to the loaded document under the command group set in the constructor.
			IOleCommandTarget target = (IOleCommandTarget)this.Document;

			target.Exec(ref this.IOleCommandTargetGuid, nCmdId, nCmdExecOpt, ref pvaIn, ref pvaOut);
		}

		private System.Guid IOleCommandTargetGuid;

		private mixibrowse.Http.MixiHttpManager httpManager;

		private bool backable;
		private bool forwardable;

		private Tab tab;
        private BrowserBooleanChanged forwardableChangedHandler;
        private BrowserBooleanChanged backableChangedHandler;

		/// <summary>
		/// Explicit add and remove keep the delegates in private fields so OnCommandStatusChange
		/// can invoke them directly; Synchronized locks the instance while combining or removing.
		/// </summary>
		public event BrowserBooleanChanged ForwardableChanged {
			[MethodImpl(MethodImplOptions.Synchronized)]
			add {
				forwardableChangedHandler = (BrowserBooleanChanged)Delegate.Combine(forwardableChangedHandler, value);
			}
			[MethodImpl(MethodImplOptions.Synchronized)]
			remove {
				forwardableChangedHandler = (BrowserBooleanChanged)Delegate.Remove(forwardableChangedHandler, value);
			}
		}
		public event BrowserBooleanChanged BackableChanged {
			[MethodImpl(MethodImplOptions.Synchronized)]
			add {
				backableChangedHandler = (BrowserBooleanChanged)Delegate.Combine(backableChangedHandler, value);
			}
			[MethodImpl(MethodImplOptions.Synchronized)]
			remove {
				backableChangedHandler = (BrowserBooleanChanged)Delegate.Remove(backableChangedHandler, value);
			}
		}
	}
}
