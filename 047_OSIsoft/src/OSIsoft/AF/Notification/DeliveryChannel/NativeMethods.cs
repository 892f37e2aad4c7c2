/*
 * Imports the user32.dll ShowCaret and HideCaret functions so managed code can show or hide a
 * window's text caret by handle.
 */
using System;
using System.Runtime.InteropServices;

namespace OSIsoft.AF.Notification.DeliveryChannel
{
    internal static class NativeMethods
    {
        [DllImport("user32.dll")]
        internal static extern long ShowCaret(IntPtr hwnd);

        [DllImport("user32.dll")]
        internal static extern long HideCaret(IntPtr hwnd);
    }
}
