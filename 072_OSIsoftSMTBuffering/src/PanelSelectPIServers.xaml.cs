/*
 * Code-behind for the server selection panel. It widens the application type combo box so its
 * widest entry fits, and opens a help topic from a link.
 */
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Navigation;
using OSIsoft.SMT.Buffering.Properties;

namespace OSIsoft.SMT.Buffering
{
    /// <summary>
    ///     Interaction logic for PanelSelectPIServers.xaml
    /// </summary>
    internal partial class PanelSelectPIServers
    {
        public PanelSelectPIServers()
        {
            InitializeComponent();

            // Make sure the width of the combo box allows the longest item to
            // be displayed wholly.
            var maxWidth = 0.0;
            // Each item is wrapped in a new ComboBoxItem and measured with unlimited space, so
            // DesiredSize reports its natural width; the wrappers are used only for measuring.
            foreach (var comboBoxItems in comboBoxApplicationType.Items.Cast<object>().Select(item => new ComboBoxItem
            {
                Content = item
            }))
            {
                comboBoxItems.Measure(new Size(double.PositiveInfinity, double.PositiveInfinity));
                if (comboBoxItems.DesiredSize.Width > maxWidth)
                {
                    maxWidth = comboBoxItems.DesiredSize.Width;
                }
            }

            // The cue banner shown when nothing is chosen is measured too, so it is not clipped
            // when it is longer than every item.
            var cueComboBoxItem = new ComboBoxItem
            {
                Content = CueBannerService.GetCueBanner(comboBoxApplicationType)
            };
            cueComboBoxItem.Measure(new Size(double.PositiveInfinity, double.PositiveInfinity));
            if (cueComboBoxItem.DesiredSize.Width > maxWidth)
            {
                maxWidth = cueComboBoxItem.DesiredSize.Width;
            }

            comboBoxApplicationType.Measure(new Size(double.PositiveInfinity, double.PositiveInfinity));
            // Adds the widest content to the box's own desired width; items of 80 and 120, a cue
            // of 150 and a box desiring 24 give a width of 174.
            comboBoxApplicationType.Width = comboBoxApplicationType.DesiredSize.Width + maxWidth;
        }

        private void hyperlinkNotSure_RequestNavigate(object sender, RequestNavigateEventArgs e)
        {
            Globals.ShowHelp(NonLocalizable.Help_GUID_What_Is_PIAPI);
        }
    }
}
