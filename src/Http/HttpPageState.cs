/*
 * Two enums: the stages of an HTTP page request, and request types.
 */
namespace mixibrowse.Http
{
	public enum HttpPageState
	{
		Notyet,
		WaitResponse,
		Downloading,
		Complete,
		Redirect,
		Error
	}

	public enum HttpPageRequestType
	{
		BROWSER,
		MANUAL
	}
}
