/*
 * Intercepts navigation in the embedded browser so that mixi pages are fetched through HttpPage,
 * with the shared cookie and proxy, rather than by the browser. BeforeNavigate cancels a mixi
 * navigation and calls NavigateManually, which starts NavigateManuallyThread. That thread
 * downloads the page, sends redirects and HTTP errors back to the browser, rewrites the HTML,
 * writes it to a numbered temporary file and points the browser at that file. tmpFilePathCache
 * maps each temporary path to its source URL, so a later navigation or Reload to a deleted file
 * downloads that URL again. Starting a new navigate thread aborts the previous one.
 */
using System;
using System.Collections; // Hashtable
using System.IO;
using System.Net;
using System.Text.RegularExpressions;
using System.Threading;

using AxSHDocVw; // AxWebBrowser, DWebBrowserEvents2_BeforeNavigate2Event

using mixibrowse.ui;

namespace mixibrowse.Http
{
	/// <summary>
	/// WebBrosuer をHTTP通信を行うために使いたい論です。
	/// </summary>
	public class MixiHttpManager
	{		
		//==========================
		// public
		//==========================
		
		//--- プロパティ

		/// <summary>
		/// 今現在のURL。ダウンロード中にDownloadingUrlを取得するとダウンロード中に指定した生のURLが得られる。
		/// </summary>
		public string DownloadingUrl { get { return downloadingUrl; } }
	
	
		//--- 関数
		public MixiHttpManager( MxWebBrowser _browser )
		{
			browser = _browser;
			browser.BeforeNavigate2 += new DWebBrowserEvents2_BeforeNavigate2EventHandler( BeforeNavigate );
			tmpFilePathCache = new Hashtable();
		}

		//--- ブラウザに登録する

		/// <summary>
		/// ブラウザ遷移を開始する際に動作する。
		/// </summary>
		public void BeforeNavigate(object sender, DWebBrowserEvents2_BeforeNavigate2Event e  )
		{
			// ブラウザにIEのふりをさせない
			e.headers = "";

			// POSTは
			if ( e.postData != null ) return;

			// Cache にファイル名が登録されていないか

			string navigateUrl = e.uRL.ToString();
			// Keys are temporary file paths written by NavigateManuallyThread, and values are the
			// mixi URLs they were made from.
			if ( tmpFilePathCache.ContainsKey( navigateUrl ) )
			{
				// The file exists only while the thread that wrote it waits for the browser, so
				// this is that thread's own navigation. Afterwards, on Back for example, the same
				// path leads to a fresh download.
				if ( File.Exists( navigateUrl ) )
				{
					// ブラウザがファイルを読み込むべきなので中断しない
					return;
				}
				else
				{
					// ブラウザにファイルを読み込ませない
					e.cancel = true;

					// キャッシュファイルを読み込む
					NavigateManually( (string)tmpFilePathCache[navigateUrl] );
					return;
				}
			}
			else if ( IsMixiUrl( navigateUrl ) )
			{
				// 現在ダウンロード中の URL を記録しておく
				downloadingUrl = navigateUrl;

				e.cancel = true;

				NavigateManually( e.uRL.ToString() );
			}
			else if ( !navigateUrl.StartsWith( "javascript:" ) )
			{
				// Other pages load normally in the browser with their URL recorded, while
				// javascript: links leave downloadingUrl unchanged.
				downloadingUrl = navigateUrl;
			}
		}

		#region 制御

		/// <summary>
		/// ダウンロードを中止する。（Browser.WebBrowser.Stop から呼ばれる）
		/// </summary>
		public bool Stop()
		{
			// Aborting the navigate thread makes its ThreadAbortException handler stop the
			// HttpPage download. The result is false in both branches.
			if ( navigateThread != null ) 
			{
				navigateThread.Abort();
				return false;
			}
			return false;
		}

		/// <summary>
		/// リロードする。（アドレスバーに直値書かれると試練が与えられてしまうため存在する）
		/// </summary>
		public bool Reload( ref object level )
		{
			const string header = "file:///";
			string currentUrl = browser.LocationURL;
			if ( currentUrl.StartsWith(header) )
			{
				currentUrl = currentUrl.Substring( header.Length );
				currentUrl = currentUrl.Replace( "/", "\\" );
			}

			if ( tmpFilePathCache.ContainsKey(currentUrl) )
			{
				if ( File.Exists( currentUrl ) )
				{
					// ブラウザがファイルを読み込むべきなので中断しない
					return false;
				}
				else
				{
					// キャッシュファイルを読み込む
					NavigateManually( (string)tmpFilePathCache[currentUrl] );
					// True is returned only when a download was started here, and false leaves the
					// reload to the browser.
					return true;
				}
			}

			return false;
		}
		
		#endregion 

		#region ページ遷移の原因となるメソッド

		/// <summary>
		/// 原型版。 目的のURLをサーバから取得し、ブラウザ部分に表示させる。
		/// </summary>
		void NavigateManually( string downloadUrl )
		{
			if ( navigateThread != null )
			{
				navigateThread.Abort();
			}
			
			// about:blank を開かないと前回のページのURLがSecurityDomainとしてみなされてActiveXが動かない
			if ( browser.Document == null )
			{
				browser.Navigate( "about:blank" );
			}

			navigateThread = new Thread( new ThreadStart( NavigateManuallyThread ) );
			// Set before Start because the new thread reads downloadingUrl to learn which page to
			// fetch.
			this.downloadingUrl = downloadUrl;
			navigateThread.Start();
		}
		
		void NavigateManuallyThread()
		{
			// The temp file is this thread's own, so an aborted thread's finally cannot delete the
			// file of the thread that replaced it.
			string tmpFilePath = "";
			while( browser.Busy )
			{
				Thread.Sleep(100);
			}

			// Download
			// ネットから取得する
			HttpPage page = HttpRequestCenter.Instance.GetHttpPage( downloadingUrl );
			try
			{
				try
				{
					page.Download( HttpPageRequestType.BROWSER );
				}
				catch( WebException e )
				{
					// No response means the request itself failed, for example by timing out. With
					// a response, meaning an HTTP error status, the browser is sent to a local
					// error page for that status.
					if ( e.Response == null ) 
					{
						MixiBrowse.Log.AppendError( e.ToString(), "ダウンロード処理" );
					}
					else
					{
						string errorUrl = GetErrorUrl( ((HttpWebResponse)(e.Response)).StatusCode );
						browser.Navigate( errorUrl );
					}
					return;
				}

				// 遷移
				// リダイレクトなので URL を移すだけ
				if ( page.State == HttpPageState.Redirect )
				{
					// The browser navigates to the Location, which passes through BeforeNavigate
					// again and, for a mixi URL, starts another manual download.
					browser.Navigate( page.Location );
					return;
				}
			}
			catch( ThreadAbortException )
			{
				// An abort from NavigateManually or Stop lands here, and page.Stop aborts the
				// download worker as well.
				if ( page.Stop() )
				{
					MixiBrowse.Log.AppendTrace( "ダウンロードを中断しました。", "ダウンロード処理" );
				}
				else
				{
					MixiBrowse.Log.AppendError( "ダウンロードを中断できませんでした。", "ダウンロード処理" );					
				}
				return;
			}
			catch( Exception e )
			{
				// Any other failure, a parser script's for example, is logged instead of ending
				// the process from this thread.
				MixiBrowse.Log.AppendError( e.ToString(), "ダウンロード処理" );
				return;
			}

			// 表示
			try
			{
				string html = page.Contents;

				// フォームの初めにBaseURLを指定
				html = html.Replace( "<head>", "<head><base href=\"http://mixi.jp/\">" );

				// Rewrites onclick="MM_openBrWindow('show_picture.pl to an absolute mixi.jp
				// address and keeps the tag's other attributes, captured in group 1.
				Regex r = new Regex( @"<a ([^>]+)onclick=""MM_openBrWindow\('show_picture.pl", RegexOptions.IgnoreCase );
				html = r.Replace( html,  new MatchEvaluator( ReplaceJavascriptDelegate ) );

				if ( page.MixiPage != null )
				{
					r = new Regex( @"<title>[^<]+</title>", RegexOptions.IgnoreCase );
					html = r.Replace( html, "<title>" + page.MixiPage.Name + "</title>" );
				}

				// tmpNumber grows with each page, giving 0.html, 1.html and so on in the cache
				// folder. The file is written in EUC-JP, the encoding the page was read with.
				tmpFilePath = Path.Combine( Settings.CachePath, Convert.ToString(tmpNumber++) + ".html" );
				using ( StreamWriter writer = new StreamWriter( tmpFilePath, false, System.Text.Encoding.GetEncoding("EUC-JP") ) )
				{
					writer.Write( html );
				}

				url = downloadingUrl;
				// Recorded before Navigate so BeforeNavigate recognises the path and lets the
				// browser load the file.
				tmpFilePathCache[tmpFilePath] = url;

				browser.Navigate( tmpFilePath );

				// The file must stay until the browser has read it, and the finally below deletes
				// it after this wait.
				while( browser.Busy )
				{
					Thread.Sleep(100);
				}
			}
			catch( ThreadAbortException )
			{
			}
			catch( Exception e )
			{
				MixiBrowse.Log.AppendError( e.ToString(), "ページ表示エラー" );
			}
			finally
			{
				if ( tmpFilePath != null && tmpFilePath != string.Empty && File.Exists( tmpFilePath ) )
				{
					File.Delete( tmpFilePath );
					tmpFilePath = "";
				}
				// A newer thread may already be stored in navigateThread, so only the thread
				// itself clears the field.
				if ( navigateThread == Thread.CurrentThread )
				{
					navigateThread = null;
				}
			}
		}
	
		string ReplaceJavascriptDelegate( Match m )
		{
			return "<a " + m.Groups[1] + @"onclick=""MM_openBrWindow('http://mixi.jp/show_picture.pl";
		}

		string GetErrorUrl( HttpStatusCode statusCode )
		{
			string code = "404";

			switch ( statusCode )
			{
				case HttpStatusCode.Continue: code = "100"; break;
				case HttpStatusCode.SwitchingProtocols: code = "101"; break;
				case HttpStatusCode.OK: code = "200"; break;
				case HttpStatusCode.Created: code = "201"; break;
				case HttpStatusCode.Accepted: code = "202"; break;
				case HttpStatusCode.NonAuthoritativeInformation: code = "203"; break;
				case HttpStatusCode.NoContent: code = "204"; break;
				case HttpStatusCode.ResetContent: code = "205"; break;
				case HttpStatusCode.PartialContent: code = "206"; break;
				case HttpStatusCode.MultipleChoices: code = "300"; break;
				case HttpStatusCode.MovedPermanently: code = "301"; break;
				case HttpStatusCode.Redirect: code = "302"; break;
				case HttpStatusCode.SeeOther: code = "303"; break;
				case HttpStatusCode.NotModified: code = "304"; break;
				case HttpStatusCode.UseProxy: code = "305"; break;
				case HttpStatusCode.Unused: code = "306"; break;
				case HttpStatusCode.TemporaryRedirect: code = "307"; break;
				case HttpStatusCode.BadRequest: code = "400"; break;
				case HttpStatusCode.Unauthorized: code = "401"; break;
				case HttpStatusCode.PaymentRequired: code = "402"; break;
				case HttpStatusCode.Forbidden: code = "403"; break;
				case HttpStatusCode.NotFound: code = "404"; break;
				case HttpStatusCode.MethodNotAllowed: code = "405"; break;
				case HttpStatusCode.NotAcceptable: code = "406"; break;
				case HttpStatusCode.ProxyAuthenticationRequired: code = "407"; break;
				case HttpStatusCode.RequestTimeout: code = "408"; break;
				case HttpStatusCode.Conflict: code = "409"; break;
				case HttpStatusCode.Gone: code = "410"; break;
				case HttpStatusCode.LengthRequired: code = "411"; break;
				case HttpStatusCode.PreconditionFailed: code = "412"; break;
				case HttpStatusCode.RequestEntityTooLarge: code = "413"; break;
				case HttpStatusCode.RequestUriTooLong: code = "414"; break;
				case HttpStatusCode.UnsupportedMediaType: code = "415"; break;
				case HttpStatusCode.RequestedRangeNotSatisfiable: code = "416"; break;
				case HttpStatusCode.ExpectationFailed: code = "417"; break;
				case HttpStatusCode.InternalServerError: code = "500"; break;
				case HttpStatusCode.NotImplemented: code = "501"; break;
				case HttpStatusCode.BadGateway: code = "502"; break;
				case HttpStatusCode.ServiceUnavailable: code = "503"; break;
				case HttpStatusCode.GatewayTimeout: code = "504"; break;
				case HttpStatusCode.HttpVersionNotSupported: code = "505"; break;
			}

			return "res://" + Environment.GetFolderPath( Environment.SpecialFolder.System ) + @"\shdoclc.dll/http_" + code + ".htm#" + this.url;
		}
		
		#endregion

		//==========================
		// private
		//==========================

		MxWebBrowser browser;
		Thread navigateThread;
		string url;
		string downloadingUrl;
		Hashtable tmpFilePathCache;

		//==========================
		// static
		//==========================
		
		static int tmpNumber = 0;
		public static bool IsMixiUrl( string url )
		{
			try
			{
				Uri uri = new Uri(url);
				if ( url.StartsWith( Settings.UrlPrefix ) )
				{
					return true;
				}
				if ( uri.Host.EndsWith( "mixi.jp" ) )
				{
					return true;
				}
			}
			catch
			{
			}
			return false;
		}
	}
}
