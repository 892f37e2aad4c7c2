/*
 * A WPF dialog that shows preview results; once its native window exists it turns off the minimize
 * button and fixes its current size as the minimum, and its close button shuts it.
 */
using System;
using System.Windows;
using System.Windows.Interop;

namespace OSIsoft.AN.UI
{
    /// <summary>
    /// Preview results dialog
    /// </summary>
    public partial class ANPreviewResultsDialog : Window
    {
        private IntPtr _windowHandle;

        /// <summary>
        /// Instantiates ANPreviewResultsDialog
        /// </summary>
        internal ANPreviewResultsDialog()
        {
            InitializeComponent();
            SourceInitialized += ANPreviewResultsDialog_SourceInitialized;
        }

        private void ANPreviewResultsDialog_SourceInitialized(object sender, EventArgs e)
        {
            // The handle is read in SourceInitialized because it is zero before the native window
            // is created.
            _windowHandle = new WindowInteropHelper(this).Handle;
            WindowMinMaxControl.DisableMinimizeButton(_windowHandle);
            // The size the window has at this point becomes the floor for later resizing.
            MinWidth = ActualWidth;
            MinHeight = ActualHeight;
        }

        private void CloseButton_Click(object sender, RoutedEventArgs e)
        {
            Close();
        }
    }
}
