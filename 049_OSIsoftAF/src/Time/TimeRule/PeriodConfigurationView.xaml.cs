/*
 * Code-behind for a WPF user control whose constructor only loads the layout defined in its XAML
 * through InitializeComponent.
 */
using System.Windows;
using System.Windows.Controls;

namespace OSIsoft.AF.Time.TimeRule
{
    /// <summary>
    /// Interaction logic for PeriodConfigurationView.xaml
    /// </summary>
    public partial class PeriodConfigurationView : UserControl
    {
        public PeriodConfigurationView()
        {
            InitializeComponent();
        }
    }
}
