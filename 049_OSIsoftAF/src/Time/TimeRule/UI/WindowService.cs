/*
 * Shows the periodic configuration dialog through a single shared IWindowService instance. Each
 * call builds a new PeriodicConfigurationWindow bound to the given view model. It makes the
 * process's main window the owner through its native handle, then shows the window modally and
 * returns ShowDialog's result.
 */
using System.Diagnostics;
using System.Windows;
using System.Windows.Interop;

namespace OSIsoft.AF.Time.TimeRule.UI
{
    public class WindowService : IWindowService
    {
        private static readonly WindowService _instance = new WindowService();

        private WindowService()
        {
             
        }

        public static WindowService Instance
        {
            get { return _instance; }
        }

        public bool? ShowPeriodicConfigurationWindow(PeriodicConfigurationWindowViewModel viewModel)
        {
            var window = new PeriodicConfigurationWindow()
            {
                DataContext = viewModel
            };

            WindowInteropHelper helper = new WindowInteropHelper(window);
            // Ownership by native handle is what CenterOwner below centres against.
            helper.Owner = Process.GetCurrentProcess().MainWindowHandle;

            window.WindowStartupLocation = WindowStartupLocation.CenterOwner;

            return window.ShowDialog();
        }       
    }
}
