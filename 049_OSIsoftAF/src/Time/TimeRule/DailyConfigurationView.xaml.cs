/*
 * Code-behind for a WPF user control whose constructor only loads the layout defined in its XAML
 * through InitializeComponent.
 */
using System.Windows;
using System.Windows.Controls;

namespace OSIsoft.AF.Time.TimeRule
{
    /// <summary>
    /// Interaction logic for DailyConfigurationView.xaml
    /// </summary>
    public partial class DailyConfigurationView : UserControl
    {
        public DailyConfigurationView()
        {
            InitializeComponent();
        }
    }
}
