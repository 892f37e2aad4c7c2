/*
 * Window showing the service settings from its view model: OK runs the save command and closes,
 * Close just closes.
 */
using System.Windows.Controls;
using System.Windows;
using System.Diagnostics.CodeAnalysis;
using OSIsoft.AN.UI;
using InputValidationWindow = System.Windows.Window;

namespace OSIsoft.AN.Management
{
    /// <summary>
    /// Interaction logic for ANServiceConfigurationView.xaml
    /// </summary>
    internal partial class ANServiceConfigurationView : InputValidationWindow, IANView<ANServiceConfigurationViewModel>
    {
        public ANServiceConfigurationView()
        {
            this.InitializeComponent();
        }

        ANServiceConfigurationViewModel IANView<ANServiceConfigurationViewModel>.ViewModel
        {
            // Reads the view model from DataContext; any other DataContext type yields null.
            get { return this.DataContext as ANServiceConfigurationViewModel; }
            set { this.DataContext = value; }
        }

        private void Close_Click(object sender, RoutedEventArgs e)
        {
            this.Close();
        }

        private void OK_Click(object sender, RoutedEventArgs e)
        {
            (this as IANView<ANServiceConfigurationViewModel>).ViewModel.SaveCommand.Execute(null);
            this.Close();
        }
    }
}
