using System;
using System.IO;

namespace mixibrowse.Log
{
	public class StreamWriterHandler : IDisposable
	{
		Log log = null;
		StreamWriter writer = null;

		public StreamWriterHandler( string path, Log log )
		{
			this.log = log;
			try
			{
				// Opens in append mode. It subscribes only if the file opened, and a failure is
				// reported through the same log.
				writer = new StreamWriter( path, true );
				log.LogAppended += new LogAppendedHandler( LogAppended );
			}
			catch ( Exception e )
			{
				log.AppendError( path + "に書き込みできませんでした。" + e.Message );
			}
		}

		private void LogAppended( LogType type, string val, string title )
		{
			writer.WriteLine( string.Format( "{0} : {1} : {2}", type.ToString(), title, val ) );

			// Flushed after every line, so the file holds each entry as soon as it is written.
			writer.Flush();
		}

		void IDisposable.Dispose()
		{
			// Unsubscribes, so later entries are not written to the closed file. A file that never
			// opened has no writer to close.
			log.LogAppended -= new LogAppendedHandler( LogAppended );
			if ( writer != null )
			{
				writer.Close();
			}
		}
	}
}
