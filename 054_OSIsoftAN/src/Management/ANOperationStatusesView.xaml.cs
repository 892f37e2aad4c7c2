/*
 * Hosts the list of operation statuses and handles Remove events bubbling up from child status
 * views by passing the child's view model to RemoveOperation on this view model.
 */
using System.Windows;
using System.Windows.Controls;

namespace OSIsoft.AN.Management
{
    /// <summary>
    /// Interaction logic for ANOperationStatusesView.xaml
    /// </summary>
    internal partial class ANOperationStatusesView : UserControl
    {
        public ANOperationStatusesView()
        {
            InitializeComponent();
        }

        public ANOperationStatusesViewModel ViewModel => DataContext as ANOperationStatusesViewModel;

        private void ANPendingOperationView_RemoveRequested(object sender, RoutedEventArgs e)
        {
            // Marking the event handled stops it from bubbling further up the tree.
            e.Handled = true;

            if (ViewModel != null)
            {
                var originalSource = e.OriginalSource as ANOperationStatusView;

                if (sender != null)
                {
                    ViewModel.RemoveOperation(originalSource.DataContext as ANOperationStatusViewModel);
                }
            }
        }
    }
}
