/*
 * Checks that settings saved to Settings.FilePath are what a later MixiBrowse.Start reads, and
 * that starting creates the tour scripts folder.
 */
using System.Drawing;
using System.IO;
using Xunit;

namespace mixibrowse.Tests
{
	public class StartTests : TestBase
	{
		[Fact]
		public void SettingsWrittenAreReadBackByTheNextStart()
		{
			// -1 is the width a fresh settings file gives.
			Assert.Equal(-1, MixiBrowse.Settings.SideBarWidth);
			MixiBrowse.Settings.SideBarWidth = 180;
			MixiBrowse.Settings.WindowSize = new Size(640, 480);
			MixiBrowse.Settings.TabPosNew = Settings.TabPosition.LeftMost;
			MixiBrowse.Settings.Save(Settings.FilePath);

			MixiBrowse.Start(folder);

			Assert.Equal(180, MixiBrowse.Settings.SideBarWidth);
			Assert.Equal(new Size(640, 480), MixiBrowse.Settings.WindowSize);
			Assert.Equal(Settings.TabPosition.LeftMost, MixiBrowse.Settings.TabPosNew);
			Assert.True(Directory.Exists(Path.Combine(Settings.ScriptsPath, "tour")));
		}
	}
}
