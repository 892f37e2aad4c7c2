/*
 * Code-behind whose constructor only loads the control's XAML content, with no further logic here.
 */
using System.Windows;
using System.Windows.Controls;

namespace OSIsoft.PINotifications.UI
{
    /// <summary>
    /// Interaction logic for SampleOptionControl.xaml
    /// </summary>
    public partial class SampleOptionControl : UserControl
    {
        public SampleOptionControl()
        {
            InitializeComponent();
        }
    }
}
