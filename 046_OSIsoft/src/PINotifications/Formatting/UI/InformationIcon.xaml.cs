/*
 * Code-behind for a XAML user control; the constructor does nothing beyond loading its markup
 * through InitializeComponent.
 */
using System.Windows;
using System.Windows.Controls;

namespace OSIsoft.PINotifications.Formatting.UI
{
    /// <summary>
    /// Interaction logic for InformationIcon.xaml
    /// </summary>
    public sealed partial class InformationIcon : UserControl
    {
        public InformationIcon()
        {
            InitializeComponent();
        }
    }
}
