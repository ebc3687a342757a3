/*
 * Downloads one URL on a worker thread and keeps the status, any redirect Location, the page text
 * decoded as EUC-JP and the time of the last success. Download starts DownloadSync on a new thread
 * and polls until it ends, so the caller blocks while Stop, called from another thread, can abort
 * the worker. Redirect statuses are recorded with their Location and not followed. A completed
 * mixi page is handed to the parser scripts and the resulting MixiPage is kept. A failure is
 * stored in a field and rethrown by Download on the calling thread.
 */
using System;
using System.Net; // HttpWebRequest, WebException, CookieContainer, HttpStatusCode
using System.IO; // StreamReader
using System.Text; // Encoding
using System.Threading; // Thread

using mixibrowse.Object;

namespace mixibrowse.Http
{
	/// <summary>
	/// Download と Parse それぞれで Exception が発生し得るので、Downloadで取得したExceptionはどこかに保持しておく必要がある。
	/// </summary>
	public class HttpPage
	{
		string url = null;
		string contents = null;
		/// <summary>
		/// Stays DateTime.MinValue until a download completes, so the one-minute cache check in
		/// Download cannot match a page that has never completed.
		/// </summary>
		DateTime lastUpdate;
		HttpPageState state;
		HttpStatusCode statusCode;
		string location;
		Exception exception = null;
		Thread thread = null;

		HttpWebRequest request;
		HttpWebResponse response;

		MixiPage page;

		public HttpWebRequest Request  { get { return request;  } set { request = value; } }
		public HttpWebResponse Response  { get { return response;  } set { response = value; } }
		public string Contents { get { return contents; } set {} }
		public DateTime LastUpdate { get { return lastUpdate; } set { lastUpdate = value; } }
		public HttpStatusCode StatusCode { get { return statusCode; } }
		public string Location { get { return location; } }
		public MixiPage MixiPage { get { return page; } }
		public HttpPageState State { get { return state; } }

		public bool IsDownloading { get { return state == HttpPageState.WaitResponse || state == HttpPageState.Downloading; } }

		public HttpPage( string url )
		{
			this.url = url;
			state = HttpPageState.Notyet;
		}

		void AppendLog( string line )
		{
			MixiBrowse.Log.AppendTrace( line, "ダウンロード処理" );
		}
		
		/// <summary>
		/// Runs on the worker thread and resets location, exception and response first, so values
		/// from an earlier call do not carry into this one. An HTTP error status surfaces as a
		/// WebException from GetResponse and ends in the Error state.
		/// </summary>
		void DownloadSync()
		{
			try
			{
				state = HttpPageState.WaitResponse;
				location = string.Empty;
				exception = null;
				response = null;

				AppendLog("サーバーからの応答を待っています...");

				request = (HttpWebRequest)HttpWebRequest.Create( url );
				request.Timeout = 30000;
				// Redirects are not followed here, so a 300, 301, 302, 303 or 307 is recorded as
				// Redirect and Location is handed back to the browser.
				request.AllowAutoRedirect = false;
				request.CookieContainer = HttpRequestCenter.Instance.CookieContainer;
				request.Proxy = HttpRequestCenter.Instance.Proxy;
				
				response = (HttpWebResponse) request.GetResponse();
				statusCode = response.StatusCode;

				AppendLog("サーバーからの応答がありました");

				switch( statusCode )
				{
					case HttpStatusCode.Redirect:
					case HttpStatusCode.MultipleChoices:
					case HttpStatusCode.MovedPermanently:
					case HttpStatusCode.SeeOther:
					case HttpStatusCode.TemporaryRedirect:
						location = response.Headers["Location"];
						state = HttpPageState.Redirect;
						break;
					default:
						state = HttpPageState.Downloading;
						// Any status that GetResponse returns without throwing and that is not a
						// redirect is read as a body and ends in Complete.
						Encoding encoding = Encoding.GetEncoding("EUC-JP");
						StreamReader reader = new StreamReader( response.GetResponseStream(), encoding );

						AppendLog("ダウンロードを開始します");

						contents = reader.ReadToEnd();

						AppendLog("ダウンロード終了しました");
						
						state = HttpPageState.Complete;
						lastUpdate = DateTime.Now;
						break;
				}
			}
			catch ( Exception e )
			{
				exception = e;
				state = HttpPageState.Error;
			}
			finally
			{
				if ( response !=  null )
				{
					response.Close();
					response = null;
				}
			}
		}

		public void Download( HttpPageRequestType type)
		{
			AppendLog( url + "を取得します。" );
			// WaitResponse, Downloading and Redirect all throw here, so a page object that stopped
			// at a redirect cannot be downloaded again.
			if ( state != HttpPageState.Notyet && state != HttpPageState.Error && state != HttpPageState.Complete )
				throw( new Exception( "現在ダウンロード中です" ) );

			// 前回のアクセスが 1分以内ならキャッシュを使って処理を終了する
			if ( DateTime.Now - lastUpdate < TimeSpan.FromMinutes(1) ) 
			{
				AppendLog("前回ダウンロードしたキャッシュを利用します");
				return;
			}
	
			thread = new Thread( new ThreadStart( DownloadSync ) ); 
			thread.Start();
			while( thread.IsAlive )
			{
				Thread.Sleep(100);
			}
			thread = null;
			
			if ( state == HttpPageState.Complete )
			{
				if ( MixiHttpManager.IsMixiUrl( url ) )
				{
					page = MixiBrowse.Scripts.ParserScriptCollection.Parse( url, contents );
					if ( page != null )
					{
						page.Visited = true;
						if ( page.Updated )
						{
							page.Updated = false;
						}
					}
				}
			}
			else if ( state == HttpPageState.Error )
			{
				// The worker's exception, such as a WebException, is rethrown on this thread so
				// the caller can look at its response.
				if ( exception != null )
					throw exception;
			}
		}

		public bool Stop()
		{
			if ( thread != null && thread.IsAlive )
			{
				thread.Abort();
				// If the worker ends within one second, the page is reset to Notyet with empty
				// contents. Otherwise false is returned and the state is left as it was.
				if ( thread.Join(1000) )
				{
					contents = "";
					this.state = HttpPageState.Notyet;
					return true;
				}
			}
			return false;
		}
	}
}
