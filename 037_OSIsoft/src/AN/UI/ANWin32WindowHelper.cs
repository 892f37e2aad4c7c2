/*
 * Exposes the current process's main window handle through the Windows Forms IWin32Window
 * interface, for code that needs a WinForms owner window.
 */
using System;
using System.Windows.Interop;
using System.Windows;
using System.Windows.Forms;
namespace OSIsoft.AN.UI
{
    /// <summary>
    /// Implments the IWin32Window for WPF Form
    /// </summary>
        internal class ANWin32WindowHelper : System.Windows.Forms.IWin32Window
        {
            public ANWin32WindowHelper()
            {
                // Read once at construction, so later main-window changes aren't seen; it is
                // IntPtr.Zero when the process has no main window.
                Handle = System.Diagnostics.Process.GetCurrentProcess().MainWindowHandle;
            }
            public IntPtr Handle
            {
                get;
                private set;
            }
        }
}
