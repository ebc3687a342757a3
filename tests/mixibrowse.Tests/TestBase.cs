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

		public void Dispose()
		{
			try {
				Directory.Delete(folder, true);
			}
			catch (IOException) {
			}
		}
	}
}
