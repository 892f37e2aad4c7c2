using System.Windows;
using System.Windows.Controls;

namespace OSIsoft.PINotifications.UI
{
    /// <summary>
    /// Interaction logic for ErrorFallbackEditor.xaml
    /// </summary>
    public partial class ErrorFallbackEditor : UserControl
    {
        public ErrorFallbackEditor()
        {
            InitializeComponent();
        }

        /// <summary>
        /// Make the VM more accessible for easier updates from externals
        /// This is needed because there are externals that use the XAML in a weird way where accessing the DataContext directly doesn't work.
        /// </summary>
        public ErrorFallbackEditorViewModel ViewModel
        {
            // Direct cast: another DataContext type throws InvalidCastException, and a null
            // DataContext returns null.
            get
            {
                return (ErrorFallbackEditorViewModel)DataContext;
            }
        }
    }
}
