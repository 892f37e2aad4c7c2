using System;
using System.Runtime.InteropServices;

namespace OSIsoft.AN.UI
{
    /// <summary>
    /// Changes the caption buttons of a window through its native handle (WPF has no property for it).
    /// </summary>
    internal static class WindowMinMaxControl
    {
        private const int GWL_STYLE = -16;
        private const int WS_MINIMIZEBOX = 0x20000;

        [DllImport("user32.dll")]
        private static extern int GetWindowLong(IntPtr hWnd, int nIndex);

        [DllImport("user32.dll")]
        private static extern int SetWindowLong(IntPtr hWnd, int nIndex, int dwNewLong);

        public static void DisableMinimizeButton(IntPtr windowHandle)
        {
            SetWindowLong(windowHandle, GWL_STYLE, GetWindowLong(windowHandle, GWL_STYLE) & ~WS_MINIMIZEBOX);
        }
    }
}
