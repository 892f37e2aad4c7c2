using System.Windows;
using System.Windows.Controls;
using OSIsoft.AF;

namespace OSIsoft.PINotifications.UI
{
    /// <summary>
    /// Interaction logic for DynamicEndpointEditView.xaml
    /// </summary>
    public partial class DynamicEndpointEditView : UserControl
    {
        public DynamicEndpointEditView()
        {
            InitializeComponent();
        }

        private void EditAttributeCombo_IsVisibleChanged(object sender, DependencyPropertyChangedEventArgs e)
        {
            // Fires on both show and hide; only showing moves focus, and only for a
            // ComboBoxWithAnchor.
            if ((bool)e.NewValue)
            {
                //if the combo/text box is revealed focus it immediately;
                (sender as ComboBoxWithAnchor)?.Focus();
            }
        }
    }
}
