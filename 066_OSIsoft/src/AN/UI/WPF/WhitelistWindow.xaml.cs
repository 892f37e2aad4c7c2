using System.Windows;

namespace OSIsoft.AN.UI.WPF
{
    /// <summary>
    /// Asks for the trusted sites before a link image is generated; closes with true once the
    /// view model has saved them.
    /// </summary>
    public partial class WhitelistWindow : Window
    {
        public WhitelistWindow()
        {
            InitializeComponent();
        }

        private void Window_DataContextChanged(object sender, DependencyPropertyChangedEventArgs e)
        {
            if (e.NewValue is WhitelistWindowViewModel viewModel)
            {
                viewModel.CloseAction = () =>
                {
                    DialogResult = true;
                    Close();
                };
            }
        }
    }
}
