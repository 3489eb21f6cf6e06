/*
 * Finds a top-level window whose title matches a given string exactly and posts it the RF_ACTIVATE
 * message. FindWindow resets found and stores the title in static fields, then EnumWindows calls
 * EnumFunc once per window; the callback reads and sets those fields, so the result is known only
 * after EnumWindows returns.
 */
using System;
using System.Runtime.InteropServices;
using System.Text;
using AlvaVio.Framework.UI.Properties;

namespace AlvaVio.Framework.UI.Helpers
{
	public class ApiHelper
	{
		private const int WM_APP = 0x8000;
		static string WindowTitleToFind=Resources.ApiHelper_WindowTitleToFind_Редактор_проектов;

		public const int RF_StartNewDomainAppMessage = WM_APP + 1;
		public const int RF_ACTIVATE = WM_APP + 2;

		[DllImport("User32.dll")]
		static extern bool EnumWindows(EnumWindowsProc enumFunc,
			IntPtr lParam);

		delegate bool EnumWindowsProc(IntPtr hWnd, IntPtr lParam);

		[DllImport("User32.dll")]
		static extern bool GetWindowText(IntPtr hWnd, StringBuilder lpString,
			int nMaxCount);

		[DllImport("User32.dll")]
		static extern bool PostMessage(IntPtr hWnd, UInt32 msg, UInt32 wParam,
			UInt32 lParam);

		static bool found;

		public static bool FindWindow(string Title)
		{
			found = false;
			WindowTitleToFind = Title;
			EnumWindows(EnumFunc, IntPtr.Zero);
			return found;
		}

		static bool EnumFunc(IntPtr hWnd, IntPtr lParam)
		{
			StringBuilder sb = new StringBuilder(1024);
			GetWindowText(hWnd, sb, 1024);

			if (sb.ToString() == WindowTitleToFind)
			{
				PostMessage(hWnd, RF_ACTIVATE, 0, 0); // Посылаем сообщение
				found = true;
				// Returning false stops EnumWindows, so only the first matching window gets the
				// message.
				return false;
			}
			else
			{
				return true;
			}
		}
	}
}
