using System;
using System.Drawing;
using System.IO;
using System.Xml.Serialization;

namespace mixibrowse
{
	/// <summary>
	/// 設定。プログラムの横の settings.xml に保存される。
	/// </summary>
	public class Settings
	{
		/// <summary>
		/// SettingForm's combo boxes list the positions in this order.
		/// </summary>
		public enum TabPosition
		{
			ActiveRight,
			ActiveLeft,
			RightMost,
			LeftMost
		}

		/// <summary>
		/// Every relative site URL is joined to this.
		/// </summary>
		public const string UrlPrefix = "http://mixi.jp/";
		public const string ApplicationTitle = "mixiブラウザ(仮)";

		/// <summary>
		/// The folder that holds the settings file, the log, the caches and scripts/.
		/// </summary>
		public static string BasePath = System.Windows.Forms.Application.StartupPath;

		public static string FilePath { get { return Path.Combine(BasePath, "settings.xml"); } }
		public static string CachePath { get { return Path.Combine(BasePath, "cache"); } }
		public static string ScriptCachePath { get { return Path.Combine(BasePath, "scriptcache"); } }
		public static string ScriptsPath { get { return Path.Combine(BasePath, "scripts"); } }

		// スタートアップ
		public string StartUpUrl = UrlPrefix;

		// ウインドウ
		public bool WindowAddressbar = false;
		public bool WindowSidebar = false;
		public bool WindowActivate = true;

		// タブ
		public TabPosition TabPosNew = TabPosition.ActiveRight;
		public TabPosition TabPosAfterClose = TabPosition.ActiveRight;
		public bool TabSizeFixed = false;
		public int TabWidth = 100;
		public bool TabMultiline = false;

		// プロクシ
		public bool ProxyIE = true;
		public bool ProxyOriginal = false;
		public string ProxyServer = "";

		// 巡回 (PeriodicTourSpan is in seconds)
		public bool TourOnStartUp = false;
		public bool PeriodicTour = false;
		public int PeriodicTourSpan = 600;

		// 表示とウインドウの配置 (-1: not saved yet)
		public bool showStatusBar = true;
		public bool showSideBar = true;
		public bool showLog = true;
		public bool IsMaximized = false;
		public Size WindowSize = Size.Empty;
		public Point WindowLocation = Point.Empty;
		public int SideBarWidth = -1;
		public int LogHeight = -1;

		/// <summary>
		/// A missing file gives the defaults.
		/// </summary>
		public static Settings Load(string path)
		{
			if (!File.Exists(path)) {
				return new Settings();
			}
			using (StreamReader reader = new StreamReader(path)) {
				return (Settings)new XmlSerializer(typeof(Settings)).Deserialize(reader);
			}
		}

		public void Save(string path)
		{
			using (StreamWriter writer = new StreamWriter(path)) {
				new XmlSerializer(typeof(Settings)).Serialize(writer, this);
			}
		}
	}
}
