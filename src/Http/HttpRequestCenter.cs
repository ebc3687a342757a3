/*
 * A single shared instance hands out HttpPage objects by URL and supplies the cookie container and
 * proxy that every HttpPage request uses. Each GetHttpPage call first copies the BF_SESSION cookie
 * from the system cookie store into the container and rebuilds the proxy from the settings. It
 * then reuses a cached page only if that page is Complete, and replaces any other cached page with
 * a new one.
 */
using System;
using System.Net; // CookieContainer, Cookie, WebProxy
using System.Collections; // Hashtable
using System.Text;

namespace mixibrowse.Http
{
	/// <summary>
	///  アクセスしているページを管理するクラスです。
	/// </summary>
	public class HttpRequestCenter
	{		
		/// <summary>
		/// シングルトン
		/// </summary>
		public static readonly HttpRequestCenter Instance = new HttpRequestCenter();

		Hashtable pageTable;
		CookieContainer cookieContainer;
		WebProxy webProxy;

		public CookieContainer CookieContainer { get { return cookieContainer; } }
		public WebProxy Proxy { get { return webProxy; } }

		private HttpRequestCenter()
		{
			pageTable = new Hashtable();
			cookieContainer = new CookieContainer();
			webProxy = WebProxy.GetDefaultProxy();
			UpdateCookie();
		}

		public HttpPage GetHttpPage( string url )
		{
			UpdateCookie();
			UpdateProxy();

			if ( pageTable.Contains( url ) )
			{
				HttpPage cached = (HttpPage)pageTable[url];
				if ( cached.State == HttpPageState.Complete ) return cached;
			}
			HttpPage page = new HttpPage( url );
			pageTable[url] = page;
			return page;
		}
		
		void UpdateCookie()
		{
			uint size = 256;
			StringBuilder cookieString = new StringBuilder( (int)size );
			Win32.API.InternetGetCookie( "http://mixi.jp/", "BF_SESSION", cookieString, ref size );
			string cookieText = cookieString.ToString();
			// The buffer holds text such as "BF_SESSION=abc", and the part after the equals sign,
			// "abc", becomes a cookie for path / on mixi.jp.
			if ( cookieText.StartsWith("BF_SESSION=") ) 
			{
				Cookie cookie = new Cookie( "BF_SESSION", cookieText.Substring( "BF_SESSION=".Length ), "/", "mixi.jp" );
				cookieContainer.Add( cookie );
			}
		}

		void UpdateProxy()
		{
			Settings settings = MixiBrowse.Settings;
			if ( settings.ProxyIE )
			{
				webProxy = WebProxy.GetDefaultProxy();
				return;
			}

			string proxyString = settings.ProxyServer;
			if ( proxyString == "" )
			{
				// A proxy left over from an earlier setting gives way to a direct connection.
				if ( webProxy.Address != null )
				{
					webProxy = new WebProxy();
				}
				return;
			}

			if ( !proxyString.StartsWith("http") )
			{
				proxyString = "http://" + proxyString;
			}

			if ( !proxyString.EndsWith("/") )
			{
				proxyString += "/";
			}

			try
			{
				if ( webProxy != null && webProxy.Address != null && webProxy.Address.ToString() == proxyString ) 
				{
					return;
				}
			}
			catch( Exception )
			{
			}
			
			webProxy = new WebProxy();
			webProxy.Address = new Uri( proxyString );
			return;
		}
	}
}
