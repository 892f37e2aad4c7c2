/*
 * Code-behind for a XAML user control; the constructor only loads the markup through
 * InitializeComponent.
 */
using System.Windows;
using System.Windows.Controls;

namespace OSIsoft.PINotifications.Formatting.UI
{
    /// <summary>
    /// Interaction logic for ErrorIcon.xaml
    /// </summary>
    public sealed partial class ErrorIcon : UserControl
    {
        public ErrorIcon()
        {
            InitializeComponent();
        }
    }
}
