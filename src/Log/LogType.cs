/*
 * Two log entry kinds, and two delegate shapes for handlers told of appended log text.
 */
namespace mixibrowse.Log
{
	/// <summary>
	/// ログの種類
	/// </summary>
	public enum LogType
	{
		Error,
		Trace
	}

	public delegate void LogAppendedHandler( LogType type, string val, string title );
	public delegate void SimpleLogAppendedHandler( string val, string title );
}
