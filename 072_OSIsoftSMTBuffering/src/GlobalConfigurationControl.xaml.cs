/*
 * Code-behind for a user control whose content comes entirely from its XAML through
 * InitializeComponent.
 */
using System.Windows.Controls;

namespace OSIsoft.SMT.Buffering
{
    /// <summary>
    /// Interaction logic for GlobalConfigurationControl.xaml
    /// </summary>
    public partial class GlobalConfigurationControl : UserControl
    {
        public GlobalConfigurationControl()
        {
            InitializeComponent();
        }
    }
}
