using System;
using System.IO;
using System.Windows.Forms;

using mixibrowse.Object;
using mixibrowse.script;
using mixibrowse.ui;

namespace mixibrowse
{
	/// <summary>
	/// プログラムの開始点と、全体で共有するオブジェクト
	/// </summary>
	public class MixiBrowse
	{
		public const string VersionText = "2.0.0 beta2";

		public static mixibrowse.Log.Log Log;
		public static Settings Settings;
		public static MixiBrowseScripts Scripts;
		public static MixiPageCache PageCache;
		/// <summary>
		/// Set by MainForm's constructor.
		/// </summary>
		public static MainForm MainForm;

		[STAThread]
		static void Main()
		{
			Start(Application.StartupPath);
			Application.Run(new MainForm(Settings));
			Settings.Save(Settings.FilePath);
		}

		/// <summary>
		/// Everything the main form expects, in the order it needs it: the page cache comes before
		/// the scripts, whose collections read it when they are built.
		/// </summary>
		public static void Start(string basePath)
		{
			Log = new mixibrowse.Log.Log();
			Settings.BasePath = basePath;
			Settings = Settings.Load(Settings.FilePath);
			Directory.CreateDirectory(Settings.CachePath);
			Directory.CreateDirectory(Settings.ScriptCachePath);
			foreach (string folder in new string[] { "util", "parser", "tour" }) {
				Directory.CreateDirectory(Path.Combine(Settings.ScriptsPath, folder));
			}
			PageCache = new MixiPageCache(Settings.CachePath);
			Scripts = new MixiBrowseScripts();
			new mixibrowse.Log.StreamWriterHandler(Path.Combine(basePath, "mixibrowse.log"), Log);
		}
	}
}
