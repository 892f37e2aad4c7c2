/*
 * Code-behind for a user control whose constructor only loads the content defined in its XAML.
 */
using OSIsoft.PINotifications.Client;
using System.Windows;
using System.Windows.Controls;

namespace OSIsoft.PINotifications.UI
{
    /// <summary>
    /// Interaction logic for SampleEventFrameSelector.xaml
    /// </summary>
    public partial class SampleEventFrameSelector : UserControl
    {
        public SampleEventFrameSelector()
        {
            InitializeComponent();
        }
    }
}
