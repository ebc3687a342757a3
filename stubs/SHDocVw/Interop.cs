// Stand-in for the COM types of the Internet Explorer control and MSHTML (namespace SHDocVw) that
// the program names. Only the members the program calls are declared.
using System;

namespace SHDocVw
{
	public enum OLECMDID
	{
		OLECMDID_OPEN = 1,
		OLECMDID_SAVEAS = 4,
		OLECMDID_PRINT = 6,
		OLECMDID_PRINTPREVIEW = 7,
		OLECMDID_PROPERTIES = 10,
		OLECMDID_CUT = 11,
		OLECMDID_COPY = 12,
		OLECMDID_PASTE = 13,
		OLECMDID_SELECTALL = 17,
		OLECMDID_ZOOM = 19,
	}

	public enum OLECMDEXECOPT
	{
		OLECMDEXECOPT_DODEFAULT = 0,
		OLECMDEXECOPT_PROMPTUSER = 1,
		OLECMDEXECOPT_DONTPROMPTUSER = 2,
		OLECMDEXECOPT_SHOWHELP = 3,
	}

	public interface IOleClientSite
	{
		void SaveObject();
		void GetMoniker(uint dwAssign, uint dwWhichMoniker, ref object ppmk);
		void GetContainer(ref object ppContainer);
		void ShowObject();
		void OnShowWindow(bool fShow);
		void RequestNewObjectLayout();
	}

	public interface IOleObject
	{
		void SetClientSite(IOleClientSite pClientSite);
	}

	/// <summary>
	/// This declares only the first three DOCHOSTUIINFO fields; the Windows structure also carries
	/// the host CSS and namespace strings, so its size differs.
	/// </summary>
	public struct DOCHOSTUIINFO
	{
		public uint cbSize;
		public uint dwFlags;
		public uint dwDoubleClick;
	}

	public interface IDocHostUIHandler
	{
		Win32.HRESULT ShowContextMenu(uint dwID, ref Win32.POINT ppt, object pcmdtReserved, object pdispReserved);
		Win32.HRESULT GetHostInfo(ref DOCHOSTUIINFO pInfo);
		Win32.HRESULT ShowUI(uint dwID, IntPtr pActiveObject, IntPtr pCommandTarget, IntPtr pFrame, IntPtr pDoc);
		Win32.HRESULT HideUI();
		Win32.HRESULT UpdateUI();
		Win32.HRESULT EnableModeless(int fEnable);
		Win32.HRESULT OnDocWindowActivate(int fActivate);
		Win32.HRESULT OnFrameWindowActivate(int fActivate);
		Win32.HRESULT ResizeBorder(ref Win32.RECT prcBorder, IntPtr pUIWindow, int fRameWindow);
		Win32.HRESULT TranslateAccelerator(ref Win32.MSG lpmsg, ref Guid pguidCmdGroup, uint nCmdID);
		Win32.HRESULT GetOptionKeyPath(out string pchKey, uint dw);
		Win32.HRESULT GetDropTarget(IntPtr pDropTarget, out IntPtr ppDropTarget);
		Win32.HRESULT GetExternal(out object ppDispatch);
		Win32.HRESULT TranslateUrl(uint dwTranslate, string UrlIn, ref string UrlOut);
		Win32.HRESULT FilterDataObject(IntPtr pDO, out IntPtr ppDORet);
	}

	/// <summary>
	/// Only Exec is declared here; the COM interface places QueryStatus ahead of it.
	/// </summary>
	public interface IOleCommandTarget
	{
		void Exec(ref Guid pguidCmdGroup, uint nCmdID, uint nCmdexecopt, ref object pvaIn, ref object pvaOut);
	}

	public interface IHTMLDocument2
	{
		object parentWindow { get; }
		object ElementFromPoint(int x, int y);
	}

	public interface IHTMLWindow2
	{
		void focus();
	}

	public interface IHTMLElement
	{
		string GetTagName();
		IHTMLElement GetParentElement();
	}

	public interface IHTMLAnchorElement
	{
		string href { get; }
	}

	public interface IHTMLAreaElement
	{
		string href { get; }
	}
}
