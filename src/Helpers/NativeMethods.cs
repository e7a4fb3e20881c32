/*
 * Declares user32.dll imports and the window-message and scroll-bar constants used with them, so
 * other code can read and set scroll positions, send messages, reparent windows and bring a window
 * to the front. ApplyScrollTheme is the only method with a body, and it wraps the private
 * SendMessage import.
 */
using System;
using System.Runtime.InteropServices;
using System.Windows.Forms;

namespace Helpers
{
	internal static class NativeMethods
	{
		public const int ScrollRequestCode = 233;
		public const int WmHScroll = 276;
		public const int WmVScroll = 277;
		public const int WmMouseWheel = 522;
		public const int SbHorizontal = 0;
		public const int SbVertical = 1;
		public const int SbThumbTrack = 5;
		public const int SifTrackPos = 16;
		public const int SifRange = 1;
		public const int SifPos = 4;
		public const int SifPage = 2;
		/// <summary>
		/// Combines the four flags above: 1 (range) + 2 (page) + 4 (position) + 16 (track position)
		/// = 23.
		/// </summary>
		public const int SifAll = 23;

		private const int TvmSetExtendedStyle = 4396;
		private const int TvmGetExtendedStyle = 4397;
		private const int TvsExDoubleBuffer = 4;

		[DllImport("user32.dll", EntryPoint = "GetScrollInfo", SetLastError = true)]
		internal static extern int GetScrollInfo(IntPtr hWnd, int nBar, ref pelroNix.ScrollInfoStruct scrollInfo);

		[DllImport("user32.dll", EntryPoint = "SetScrollInfo")]
		internal static extern int SetScrollInfo(int hWnd, int nBar, [MarshalAs(UnmanagedType.Struct)] ref pelroNix.ScrollInfoStruct scrollInfo, bool bRedraw);

		[DllImport("user32.dll", EntryPoint = "SendMessageA")]
		internal static extern int SendMessageA(int hWnd, uint wMsg, int wParam, int lParam);

		[DllImport("user32.dll", EntryPoint = "SetForegroundWindow")]
		internal static extern bool SetForegroundWindow(IntPtr hWnd);

		[DllImport("user32.dll", EntryPoint = "SetParent")]
		internal static extern IntPtr SetParent(IntPtr hWndChild, IntPtr hWndNewParent);

		[DllImport("user32.dll", EntryPoint = "SendMessage")]
		private static extern IntPtr SendMessage(IntPtr hWnd, int msg, IntPtr wParam, IntPtr lParam);

		/// <summary>
		/// Passes the double-buffer bit as both the mask (wParam) and the value (lParam) of the
		/// set-extended-style message, so only that bit is switched on. Reading control.Handle
		/// creates the window handle if it does not exist yet.
		/// </summary>
		public static void ApplyScrollTheme(Control control)
		{
			SendMessage(control.Handle, TvmSetExtendedStyle, (IntPtr)TvsExDoubleBuffer, (IntPtr)TvsExDoubleBuffer);
		}
	}
}
