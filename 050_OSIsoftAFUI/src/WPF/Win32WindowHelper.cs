using System;
using System.Diagnostics;
using System.Windows.Forms;

namespace OSIsoft.AF.UI.WPF
{
    /// <summary>
    /// Provides a mechanism for creating an IWin32Window handle
    /// based a window in the current process.
    /// </summary>
    internal class Win32WindowHelper : IWin32Window
    {
        public IntPtr Handle { get; private set; }

        /// <summary>
        /// Initializes a new instance of the Win32WindowHelper class.
        /// </summary>
        public Win32WindowHelper()
        {
            // Captured once; zero when the process has no main window, and never updated
            // afterwards.
            Handle = Process.GetCurrentProcess().MainWindowHandle;
        }
    }
}
