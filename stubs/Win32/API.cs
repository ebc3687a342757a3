// Stand-in for the Windows API that the program calls through namespace Win32 (user32, wininet
// and the common-control structures). Mono has no Win32 API, so each call is answered here.
using System;
using System.Runtime.InteropServices;
using System.Text;
using System.Windows.Forms;

namespace Win32
{
	public static class API
	{
		/// <summary>
		/// High bit set while the key is down; answered from the modifier keys Windows Forms
		/// tracks, so only Shift and Control are ever reported down.
		/// </summary>
		public static short GetAsyncKeyState(int vKey)
		{
			Keys modifiers = Control.ModifierKeys;
			bool down = (vKey == (int)Keys.ShiftKey && (modifiers & Keys.Shift) != 0)
				|| (vKey == (int)Keys.ControlKey && (modifiers & Keys.Control) != 0);
			return down ? unchecked((short)0x8000) : (short)0;
		}

		/// <summary>
		/// The browser stand-in keeps no cookies, so there is never one to find.
		/// </summary>
		public static bool InternetGetCookie(string url, string name, StringBuilder data, ref uint size)
		{
			size = 0;
			return false;
		}
	}

	public enum HRESULT
	{
		S_OK = 0,
		S_FALSE = 1,
		E_NOTIMPL = unchecked((int)0x80004001),
	}

	[StructLayout(LayoutKind.Sequential)]
	public struct POINT
	{
		public int x;
		public int y;
	}

	[StructLayout(LayoutKind.Sequential)]
	public struct RECT
	{
		public int left;
		public int top;
		public int right;
		public int bottom;
	}

	[StructLayout(LayoutKind.Sequential)]
	public struct MSG
	{
		public IntPtr hwnd;
		public uint message;
		public uint wParam;
		public IntPtr lParam;
		public uint time;
		public POINT pt;
	}

	[StructLayout(LayoutKind.Sequential)]
	public struct NMHDR
	{
		public IntPtr hwndFrom;
		public IntPtr idFrom;
		public int code;
	}

	[StructLayout(LayoutKind.Sequential)]
	public struct NMCUSTOMDRAW
	{
		public NMHDR hdr;
		public int dwDrawStage;
		public IntPtr hdc;
		public RECT rc;
		public IntPtr dwItemSpec;
		public uint uItemState;
		public IntPtr lItemlParam;
	}

	[StructLayout(LayoutKind.Sequential)]
	public struct NMTVCUSTOMDRAW
	{
		public NMCUSTOMDRAW nmcd;
		public uint clrText;
		public uint clrTextBk;
		public int iLevel;
	}
}
