/*
 * Collects log entries and passes each one to its subscribers. Every entry goes to LogAppended,
 * and Error or Trace entries also go to ErrorAppended or TraceAppended. The shorter overloads pass
 * an empty title, and with no subscribers an entry goes nowhere.
 */
namespace mixibrowse.Log
{
	/// <summary>
	/// ログを付加していく。
	/// </summary>
	public class Log
	{
		public event LogAppendedHandler LogAppended;
		public event SimpleLogAppendedHandler ErrorAppended;
		public event SimpleLogAppendedHandler TraceAppended;

		public void Append( LogType type, string val, string title )
		{
			if ( LogAppended != null ) 
			{
				LogAppended( type, val, title );
			}
			if ( type == LogType.Error &&
				ErrorAppended != null )
			{
				ErrorAppended( val, title );
			}

			if ( type == LogType.Trace && 
				TraceAppended != null )
			{
				TraceAppended( val, title );
			}
		}

		public void Append( LogType type, string val )
		{
			Append( type, val, string.Empty );
		}

		public void AppendError( string val, string title )
		{
			Append( LogType.Error, val, title );
		}
		
		public void AppendError( string val )
		{
			Append( LogType.Error, val, string.Empty );
		}

		public void AppendTrace( string val, string title )
		{
			Append( LogType.Trace, val, title );
		}

		public void AppendTrace( string val )
		{
			Append( LogType.Trace, val, string.Empty );
		}
	}
}
