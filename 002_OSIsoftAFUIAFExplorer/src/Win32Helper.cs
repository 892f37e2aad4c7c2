/*
 * Declares user32 entry points for storing, reading and removing named window properties,
 * enumerating top-level windows, and sending a COPYDATASTRUCT to a window. The callback and struct
 * types come from AFCopyData.
 */
using System;
using System.Security.Permissions;
using System.Security;
using System.Runtime.InteropServices;

namespace OSIsoft.AF.UI.AFExplorer
{
    internal static class Win32Helper
    {
        /// <summary>
        /// Message id passed as wMsg to SendMessage when delivering a COPYDATASTRUCT.
        /// </summary>
        internal const int WM_COPYDATA = 0x004A;

        [SecurityCritical]
        [DllImport("user32", CharSet = CharSet.Unicode)]
        internal static extern IntPtr GetProp(IntPtr hwnd, string lpString);

        /// <summary>
        /// Property names marshal as UTF-16 in all three property calls, so one string key matches
        /// across them.
        /// </summary>
        [SecurityCritical]
        [DllImport("user32", CharSet = CharSet.Unicode)]
        internal static extern int SetProp(IntPtr hwnd, string lpString, IntPtr hData);

        [SecurityCritical]
        [DllImport("user32", CharSet = CharSet.Unicode)]
        internal static extern IntPtr RemoveProp(IntPtr hwnd, string lpString);

        [SecurityCritical]
        [DllImport("user32")]
        internal static extern int EnumWindows(AFCopyData.EnumWindowsProc lpEnumFunc, IntPtr lParam);

        /// <summary>
        /// The struct is passed by ref, so it marshals as a pointer in lParam.
        /// </summary>
        [SecurityCritical]
        [DllImport("user32", CharSet = CharSet.Auto)]
        internal static extern IntPtr SendMessage(IntPtr hwnd, int wMsg, IntPtr wParam, ref AFCopyData.COPYDATASTRUCT lParam);
    }
}
