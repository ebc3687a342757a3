using System;
using System.IO;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

namespace mixibrowse.Tests
{
	/// <summary>
	/// Starts the program's shared objects over a fresh folder, as Main does, and collects the log.
	/// Scripts are written in Shift_JIS, as Script.Compile reads them.
	/// </summary>
	public abstract class TestBase : IDisposable
	{
		protected readonly string folder;
		site.SiteServer siteServer;
		protected readonly System.Collections.Generic.List<string> errors = new System.Collections.Generic.List<string>();

		protected TestBase()
		{
			folder = Path.Combine(Path.GetTempPath(), "mixibrowse-test-" + Guid.NewGuid().ToString("N"));
			Directory.CreateDirectory(folder);
			MixiBrowse.Start(folder);
			MixiBrowse.Log.ErrorAppended += (val, title) => errors.Add(title + " : " + val);
		}

		protected void WriteScript(string kind, string fileName, string code)
		{
			File.WriteAllText(Path.Combine(Settings.ScriptsPath, kind, fileName), code, System.Text.Encoding.GetEncoding(932));
		}

		/// <summary>
		/// The scripts that ship with the program, copied beside the program.
		/// </summary>
		protected void UseShippedScripts()
		{
			CopyShippedScripts();
			MixiBrowse.Scripts.Start();
		}

		/// <summary>
		/// Without starting them, for MainForm, which starts them itself.
		/// </summary>
		protected static void CopyShippedScripts()
		{
			string shipped = Path.Combine(AppDomain.CurrentDomain.BaseDirectory, "scripts");
			foreach (string file in Directory.GetFiles(shipped, "*.js", SearchOption.AllDirectories)) {
				File.Copy(file, Path.Combine(Settings.ScriptsPath, file.Substring(shipped.Length + 1)), true);
			}
		}

		/// <summary>
		/// The site's stand-in on a free loopback port, reached through the program's own proxy
		/// setting.
		/// </summary>
		protected void StartSite()
		{
			siteServer = new site.SiteServer(0, SamplePage(""));
			siteServer.Start();
			MixiBrowse.Settings.ProxyIE = false;
			MixiBrowse.Settings.ProxyOriginal = true;
			MixiBrowse.Settings.ProxyServer = "127.0.0.1:" + siteServer.Port;
		}

		protected static string SamplePage(string fileName)
		{
			return Path.Combine(AppDomain.CurrentDomain.BaseDirectory, "pages", fileName);
		}

		protected static string SampleHtml(string fileName)
		{
			return File.ReadAllText(SamplePage(fileName), System.Text.Encoding.GetEncoding("EUC-JP"));
		}

		/// <summary>
		/// Runs the form's messages, so that work handed to its thread is done, until done is true.
		/// </summary>
		protected static void PumpUntil(Func<bool> done)
		{
			DateTime end = DateTime.Now.AddSeconds(20);
			while (!done() && DateTime.Now < end) {
				System.Windows.Forms.Application.DoEvents();
				System.Threading.Thread.Sleep(20);
			}
		}

		public void Dispose()
		{
			if (siteServer != null) {
				siteServer.Stop();
			}
			try {
				Directory.Delete(folder, true);
			}
			catch (IOException) {
			}
		}
	}
}
