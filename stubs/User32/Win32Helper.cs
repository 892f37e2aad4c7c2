// Stand-in for the user32 window-property and window-message calls of 002's Win32Helper (SetProp,
// GetProp, RemoveProp, EnumWindows, SendMessage with WM_COPYDATA), which don't exist off Windows.
// Window properties are kept for this process's own windows only and EnumWindows lists no window of
// another process, so AFCopyData finds no running explorer to message and starts a new one with the
// command line (its step 4).
using System;
using System.Collections.Generic;

namespace OSIsoft.AF.UI.AFExplorer
{
    internal static class Win32Helper
    {
        internal const int WM_COPYDATA = 0x004A;

        private static readonly Dictionary<KeyValuePair<IntPtr, string>, IntPtr> s_properties = new Dictionary<KeyValuePair<IntPtr, string>, IntPtr>();

        internal static IntPtr GetProp(IntPtr hwnd, string lpString)
        {
            lock (s_properties)
            {
                IntPtr value;
                return s_properties.TryGetValue(new KeyValuePair<IntPtr, string>(hwnd, lpString), out value) ? value : IntPtr.Zero;
            }
        }

        internal static int SetProp(IntPtr hwnd, string lpString, IntPtr hData)
        {
            lock (s_properties)
                s_properties[new KeyValuePair<IntPtr, string>(hwnd, lpString)] = hData;
            return 1;
        }

        internal static IntPtr RemoveProp(IntPtr hwnd, string lpString)
        {
            lock (s_properties)
            {
                IntPtr value = GetProp(hwnd, lpString);
                s_properties.Remove(new KeyValuePair<IntPtr, string>(hwnd, lpString));
                return value;
            }
        }

        /// <summary>Lists no window of another process; returns non-zero (success) as user32 does.</summary>
        internal static int EnumWindows(AFCopyData.EnumWindowsProc lpEnumFunc, IntPtr lParam)
        {
            return 1;
        }

        /// <summary>No window of another process is ever found, so no message is delivered.</summary>
        internal static IntPtr SendMessage(IntPtr hwnd, int wMsg, IntPtr wParam, ref AFCopyData.COPYDATASTRUCT lParam)
        {
            return IntPtr.Zero;
        }
    }
}
