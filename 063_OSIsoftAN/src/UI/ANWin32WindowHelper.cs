/*
 * Supplies the current process's main window handle, read once at construction, as a Windows Forms
 * owner window.
 */
using System.Diagnostics;
using WF = System.Windows.Forms;

namespace OSIsoft.AN.UI
{
    internal class ANWin32WindowHelper : WF.IWin32Window
    {
        public ANWin32WindowHelper()
        {
            this.Handle = Process.GetCurrentProcess().MainWindowHandle;
        }

        public System.IntPtr Handle { get; private set; }
    }

}
