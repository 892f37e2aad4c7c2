/*
 * A WPF dialog for recalculation settings: cancel sets DialogResult to false and closes, while OK
 * asks the bound view model to queue the analysis for recalculation before closing.
 */
using System.Windows;

namespace OSIsoft.AN.UI
{
    /// <summary>
    /// Interaction logic for ANRecalculationConfigurationDialog.xaml
    /// </summary>
    public partial class ANRecalculationConfigurationDialog : Window
    {
        internal ANRecalculationConfigurationDialog()
        {
            InitializeComponent();
        }

        private void CloseButton_Click(object sender, RoutedEventArgs e)
        {
            // Setting DialogResult only works when the dialog was opened with ShowDialog.
            DialogResult = false;
            Close();
        }

        private void OkButton_Click(object sender, RoutedEventArgs e)
        {
            var contact = this.DataContext as ANRecalculationConfigurationViewModel;
            contact.QueueAnalysisForRecalculation();
            Close();
        }
    }
}
