// Stand-in for the Internet Explorer ActiveX control (AxSHDocVw.AxWebBrowser). It is a renderer,
// which is not rebuilt here: a local file is shown as plain text in a read-only text box, any
// other URL by its name only. Navigation events, the history list and the document object are
// kept so that the program's own navigation code runs through them.
using System;
using System.Collections.Generic;
using System.IO;
using System.Text;
using System.Text.RegularExpressions;
using System.Windows.Forms;
using SHDocVw;

namespace AxSHDocVw
{
	public class DWebBrowserEvents2_BeforeNavigate2Event
	{
		public object pDisp;
		public object uRL;
		public object flags;
		public object targetFrameName;
		public object postData;
		public object headers;
		public bool cancel;

		public DWebBrowserEvents2_BeforeNavigate2Event(object pDisp, object uRL, object flags, object targetFrameName, object postData, object headers, bool cancel)
		{
			this.pDisp = pDisp;
			this.uRL = uRL;
			this.flags = flags;
			this.targetFrameName = targetFrameName;
			this.postData = postData;
			this.headers = headers;
			this.cancel = cancel;
		}
	}

	public class DWebBrowserEvents2_CommandStateChangeEvent
	{
		public int command;
		public bool enable;

		public DWebBrowserEvents2_CommandStateChangeEvent(int command, bool enable)
		{
			this.command = command;
			this.enable = enable;
		}
	}

	public class DWebBrowserEvents2_WindowClosingEvent
	{
		public bool isChildWindow;
		public bool cancel;
	}

	public class DWebBrowserEvents2_TitleChangeEvent
	{
		public string text;

		public DWebBrowserEvents2_TitleChangeEvent(string text)
		{
			this.text = text;
		}
	}

	public class DWebBrowserEvents2_StatusTextChangeEvent
	{
		public string text;

		public DWebBrowserEvents2_StatusTextChangeEvent(string text)
		{
			this.text = text;
		}
	}

	public class DWebBrowserEvents2_NavigateComplete2Event
	{
		public object pDisp;
		public object uRL;

		public DWebBrowserEvents2_NavigateComplete2Event(object pDisp, object uRL)
		{
			this.pDisp = pDisp;
			this.uRL = uRL;
		}
	}

	public class DWebBrowserEvents2_NewWindow2Event
	{
		public object ppDisp;
		public bool cancel;
	}

	public delegate void DWebBrowserEvents2_BeforeNavigate2EventHandler(object sender, DWebBrowserEvents2_BeforeNavigate2Event e);
	public delegate void DWebBrowserEvents2_CommandStateChangeEventHandler(object sender, DWebBrowserEvents2_CommandStateChangeEvent e);
	public delegate void DWebBrowserEvents2_WindowClosingEventHandler(object sender, DWebBrowserEvents2_WindowClosingEvent e);
	public delegate void DWebBrowserEvents2_TitleChangeEventHandler(object sender, DWebBrowserEvents2_TitleChangeEvent e);
	public delegate void DWebBrowserEvents2_StatusTextChangeEventHandler(object sender, DWebBrowserEvents2_StatusTextChangeEvent e);
	public delegate void DWebBrowserEvents2_NavigateComplete2EventHandler(object sender, DWebBrowserEvents2_NavigateComplete2Event e);
	public delegate void DWebBrowserEvents2_NewWindow2EventHandler(object sender, DWebBrowserEvents2_NewWindow2Event e);

	public class AxWebBrowser : Control
	{
		const int CommandForward = 1;
		const int CommandBack = 2;

		readonly TextBox view;
		readonly List<string> history = new List<string>();
		int position = -1;
		// Index that a Back or Forward step is bound for while its navigation is still on its way
		// (the program cancels a site URL and navigates to its own temp file later).
		int pendingIndex = -1;
		string locationUrl = "";
		string statusText = "";
		volatile bool busy;
		TextDocument document;

		public event DWebBrowserEvents2_BeforeNavigate2EventHandler BeforeNavigate2;
		public event DWebBrowserEvents2_CommandStateChangeEventHandler CommandStateChange;
		/// <summary>
		/// This stub never raises WindowClosing, unlike the real control, which raises it when a
		/// script in the page closes the window.
		/// </summary>
		public event DWebBrowserEvents2_WindowClosingEventHandler WindowClosing;
		public event EventHandler DownloadBegin;
		public event DWebBrowserEvents2_TitleChangeEventHandler TitleChange;
		public event DWebBrowserEvents2_StatusTextChangeEventHandler StatusTextChange;
		public event DWebBrowserEvents2_NavigateComplete2EventHandler NavigateComplete2;
		/// <summary>
		/// This stub never raises NewWindow2, unlike the real control, which raises it before
		/// opening a new window for a link or script.
		/// </summary>
		public event DWebBrowserEvents2_NewWindow2EventHandler NewWindow2;

		public AxWebBrowser()
		{
			view = new TextBox();
			view.Multiline = true;
			view.ReadOnly = true;
			view.ScrollBars = ScrollBars.Vertical;
			view.Dock = DockStyle.Fill;
			Controls.Add(view);
		}

		public object Document { get { return document; } }
		public string LocationURL { get { return locationUrl; } }
		public bool Busy { get { return busy; } }
		public string StatusText { get { return statusText; } }
		public object Application { get { return this; } }

		public object GetOcx()
		{
			return this;
		}

		public void Navigate2(ref object URL, ref object flags, ref object targetFrameName, ref object postData, ref object headers)
		{
			Go(Convert.ToString(URL), flags, targetFrameName, postData, headers);
		}

		public void GoBack()
		{
			if (position > 0) {
				pendingIndex = position - 1;
				Go(history[pendingIndex], null, null, null, null);
			}
		}

		public void GoForward()
		{
			if (position < history.Count - 1) {
				pendingIndex = position + 1;
				Go(history[pendingIndex], null, null, null, null);
			}
		}

		/// <summary>
		/// This only clears Busy; a navigation already queued through BeginInvoke still runs,
		/// whereas the real control cancels pending navigations and downloads.
		/// </summary>
		public virtual void Stop()
		{
			busy = false;
		}

		public virtual void Refresh2(ref object level)
		{
			if (locationUrl != "") {
				Show(locationUrl);
			}
		}

		/// <summary>
		/// Only select all, copy, cut and paste act on the text box; every other command, printing
		/// and saving included, does nothing here, unlike the real control.
		/// </summary>
		public void ExecWB(OLECMDID cmdID, OLECMDEXECOPT cmdexecopt, ref object pvaIn, ref object pvaOut)
		{
			switch (cmdID) {
				case OLECMDID.OLECMDID_SELECTALL: view.SelectAll(); break;
				case OLECMDID.OLECMDID_COPY: view.Copy(); break;
				case OLECMDID.OLECMDID_CUT: view.Cut(); break;
				case OLECMDID.OLECMDID_PASTE: view.Paste(); break;
			}
		}

		/// <summary>
		/// Runs on the control's thread. Like the real control, a navigation asked for from another
		/// thread starts and returns at once, and Busy stays true until it is over.
		/// </summary>
		void Go(string url, object flags, object targetFrameName, object postData, object headers)
		{
			if (InvokeRequired) {
				busy = true;
				BeginInvoke((MethodInvoker)delegate { Go(url, flags, targetFrameName, postData, headers); });
				return;
			}
			try {
				Navigate(url, flags, targetFrameName, postData, headers);
			} finally {
				busy = false;
			}
		}

		void Navigate(string url, object flags, object targetFrameName, object postData, object headers)
		{
			DWebBrowserEvents2_BeforeNavigate2Event e = new DWebBrowserEvents2_BeforeNavigate2Event(
				this, url, flags, targetFrameName, postData, headers, false);
			if (BeforeNavigate2 != null) {
				BeforeNavigate2(this, e);
			}
			if (e.cancel) {
				return;
			}
			if (pendingIndex >= 0) {
				position = pendingIndex;
				history[position] = url;
				pendingIndex = -1;
			} else {
				history.RemoveRange(position + 1, history.Count - position - 1);
				history.Add(url);
				position = history.Count - 1;
			}
			RaiseCommandState();
			Show(url);
		}

		void Show(string url)
		{
			busy = true;
			try {
				locationUrl = url;
				if (DownloadBegin != null) {
					DownloadBegin(this, EventArgs.Empty);
				}
				string title = url;
				if (File.Exists(url)) {
					string html = File.ReadAllText(url, Encoding.GetEncoding("EUC-JP"));
					Match m = Regex.Match(html, "<title>([^<]*)</title>", RegexOptions.IgnoreCase);
					if (m.Success) {
						title = m.Groups[1].Value;
					}
					view.Text = ToPlainText(html);
				} else {
					view.Text = url;
				}
				if (document == null) {
					document = new TextDocument(view);
				}
				statusText = "ページが表示されました";
				if (NavigateComplete2 != null) {
					NavigateComplete2(this, new DWebBrowserEvents2_NavigateComplete2Event(this, url));
				}
				if (TitleChange != null) {
					TitleChange(this, new DWebBrowserEvents2_TitleChangeEvent(title));
				}
				if (StatusTextChange != null) {
					StatusTextChange(this, new DWebBrowserEvents2_StatusTextChangeEvent(statusText));
				}
			} finally {
				busy = false;
			}
		}

		void RaiseCommandState()
		{
			if (CommandStateChange != null) {
				CommandStateChange(this, new DWebBrowserEvents2_CommandStateChangeEvent(CommandForward, position < history.Count - 1));
				CommandStateChange(this, new DWebBrowserEvents2_CommandStateChangeEvent(CommandBack, position > 0));
			}
		}

		static string ToPlainText(string html)
		{
			string text = Regex.Replace(html, @"<(script|style|head)[^>]*>.*?</\1>", "", RegexOptions.IgnoreCase | RegexOptions.Singleline);
			text = Regex.Replace(text, @"<(br|/p|/tr|/div|/h\d|/li|/table)[^>]*>", "\n", RegexOptions.IgnoreCase);
			text = Regex.Replace(text, @"<(/td|/th)[^>]*>", " ", RegexOptions.IgnoreCase);
			text = Regex.Replace(text, "<[^>]*>", "");
			text = text.Replace("&nbsp;", " ").Replace("&lt;", "<").Replace("&gt;", ">").Replace("&amp;", "&");
			text = Regex.Replace(text, @"[ \t]*\r?\n\s*", "\r\n");
			return text.Trim();
		}

		class TextDocument : IHTMLDocument2, IHTMLWindow2, IOleCommandTarget
		{
			readonly TextBox view;

			public TextDocument(TextBox view)
			{
				this.view = view;
			}

			public object parentWindow { get { return this; } }

			/// <summary>
			/// This stub always returns null, unlike MSHTML, which returns the element under the
			/// point.
			/// </summary>
			public object ElementFromPoint(int x, int y)
			{
				return null;
			}

			public void focus()
			{
				view.Focus();
				view.Select(0, 0);
			}

			/// <summary>
			/// This is empty in the stub, so any command sent here is dropped, whereas MSHTML's
			/// command target carries the command out.
			/// </summary>
			public void Exec(ref Guid pguidCmdGroup, uint nCmdID, uint nCmdexecopt, ref object pvaIn, ref object pvaOut)
			{
			}
		}
	}
}
