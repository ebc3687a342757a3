// Stand-in for the social networking site, which can't be reached from here: a small HTTP server
// on 127.0.0.1 that serves a folder of EUC-JP pages. It answers requests in proxy form
// ("GET http://mixi.jp/home.pl HTTP/1.1") as well as in origin form, so the program reaches it
// through its proxy setting. Sign-in is a plain stand-in: login.pl with an email and a password
// issues a session cookie, and every other page needs one.
using System;
using System.Collections.Generic;
using System.IO;
using System.Net;
using System.Net.Sockets;
using System.Text;
using System.Text.RegularExpressions;
using System.Threading;

namespace site
{
	public class SiteServer
	{
		const string SessionCookie = "BF_SESSION";
		readonly string pagesFolder;
		readonly TcpListener listener;
		readonly HashSet<string> sessions = new HashSet<string>();

		public SiteServer(int port, string pagesFolder)
		{
			this.pagesFolder = pagesFolder;
			listener = new TcpListener(IPAddress.Loopback, port);
		}

		public int Port { get { return ((IPEndPoint)listener.LocalEndpoint).Port; } }

		public void Start()
		{
			listener.Start();
			Thread thread = new Thread(Accept);
			thread.IsBackground = true;
			thread.Start();
		}

		public void Stop()
		{
			listener.Stop();
		}

		/// <summary>
		/// The file that answers a path and query: "?", "&amp;" and "=" become "_", and ".html" is
		/// added, so view_diary.pl?id=101&amp;owner_id=2 is view_diary.pl_id_101_owner_id_2.html.
		/// </summary>
		public static string FileName(string pathAndQuery)
		{
			return Regex.Replace(pathAndQuery, "[?&=]", "_") + ".html";
		}

		void Accept()
		{
			while (true) {
				TcpClient client;
				try {
					client = listener.AcceptTcpClient();
				}
				catch (Exception) {
					return;
				}
				Thread thread = new Thread(() => Serve(client));
				thread.IsBackground = true;
				thread.Start();
			}
		}

		void Serve(TcpClient client)
		{
			using (client) {
				try {
					NetworkStream stream = client.GetStream();
					string requestLine = ReadLine(stream);
					string cookie = "";
					string line;
					while ((line = ReadLine(stream)) != "") {
						if (line.StartsWith("Cookie:", StringComparison.OrdinalIgnoreCase)) {
							cookie = line.Substring("Cookie:".Length);
						}
					}
					string[] parts = requestLine.Split(' ');
					string target = parts.Length > 1 ? parts[1] : "/";
					if (target.StartsWith("http://")) {
						target = new Uri(target).PathAndQuery;
					}
					Answer(stream, target.TrimStart('/'), SessionOf(cookie));
				}
				catch (IOException) {
				}
			}
		}

		void Answer(Stream stream, string pathAndQuery, string session)
		{
			if (pathAndQuery.StartsWith("login.pl")) {
				string email = QueryValue(pathAndQuery, "email");
				string password = QueryValue(pathAndQuery, "password");
				if (email != "" && password != "") {
					string newSession = Guid.NewGuid().ToString("N");
					lock (sessions) {
						sessions.Add(newSession);
					}
					Write(stream, "302 Found", "Location: http://mixi.jp/home.pl\r\nSet-Cookie: " + SessionCookie + "=" + newSession + "; path=/\r\n", new byte[0]);
					return;
				}
			}
			bool signedIn;
			lock (sessions) {
				signedIn = session != null && sessions.Contains(session);
			}
			string path = Path.Combine(pagesFolder, signedIn && pathAndQuery != "" ? FileName(pathAndQuery) : "top.html");
			if (File.Exists(path)) {
				Write(stream, "200 OK", "Content-Type: text/html; charset=EUC-JP\r\n", File.ReadAllBytes(path));
			} else {
				Write(stream, "404 Not Found", "Content-Type: text/html; charset=EUC-JP\r\n", Encoding.ASCII.GetBytes("<html><body>404 Not Found</body></html>"));
			}
		}

		static string SessionOf(string cookie)
		{
			Match m = Regex.Match(cookie, SessionCookie + "=([^;\\s]+)");
			return m.Success ? m.Groups[1].Value : null;
		}

		static string QueryValue(string pathAndQuery, string name)
		{
			Match m = Regex.Match(pathAndQuery, "[?&]" + name + "=([^&]*)");
			return m.Success ? Uri.UnescapeDataString(m.Groups[1].Value) : "";
		}

		static void Write(Stream stream, string status, string headers, byte[] body)
		{
			byte[] head = Encoding.ASCII.GetBytes("HTTP/1.1 " + status + "\r\n" + headers
				+ "Content-Length: " + body.Length + "\r\nConnection: close\r\n\r\n");
			stream.Write(head, 0, head.Length);
			stream.Write(body, 0, body.Length);
			stream.Flush();
		}

		static string ReadLine(Stream stream)
		{
			StringBuilder line = new StringBuilder();
			int b;
			while ((b = stream.ReadByte()) != -1 && b != '\n') {
				if (b != '\r') {
					line.Append((char)b);
				}
			}
			return line.ToString();
		}
	}
}
