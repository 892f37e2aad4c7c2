/*
 * Shows common dialogs and WPF windows modally, and reports errors through the AF UI drawing
 * helper.
 */
using System.Diagnostics;
using System.Windows;
using System.Windows.Interop;
using Microsoft.Win32;
using OSIsoft.AF.UI;

namespace OSIsoft.PINotifications.Formatting.UI
{
    public class WpfDialogService : IDialogService
    {
        public bool? ShowDialog(CommonDialog dialog)
        {
            return dialog.ShowDialog();
        }

        public bool? ShowDialog(Window window)
        {
            // Setting the process's main window handle as owner through WindowInteropHelper keeps
            // the modal window tied to the host application's window, even when that window is not
            // a WPF one.
            var owner = System.Diagnostics.Process.GetCurrentProcess().MainWindowHandle;
            var interopHelper = new WindowInteropHelper(window) { Owner = owner };
            return window.ShowDialog();
        }

        public void ShowErrorMessage(string message)
        {
            DrawingHelper.DisplayErrorMessage(null, null, null, message);
        }
    }
}
