using System.Windows;

namespace OSIsoft.AN.UI
{
    /// <summary>
    /// The dialog an analysis editor shows to create an output attribute (or attribute template) from
    /// a variable: name and description, written by the view model's OK command.
    /// </summary>
    internal partial class ANAnalysisAttributeDialog : Window
    {
        public ANAnalysisAttributeDialog(ANAttributePropertyViewModelBase viewModel)
        {
            InitializeComponent();
            DataContext = viewModel;
        }

        private void okButton_Click(object sender, RoutedEventArgs e)
        {
            var viewModel = (ANAttributePropertyViewModelBase)DataContext;
            viewModel.OkCommand.Execute(null);
            if (viewModel.Error != null)
            {
                MessageBox.Show(this, viewModel.Error, Title, MessageBoxButton.OK, MessageBoxImage.Error);
                return;
            }
            DialogResult = true;
        }
    }
}
