using System.Windows;
using System.Windows.Controls;

namespace OSIsoft.AF.Analysis.AnalysisRule
{
    /// <summary>
    /// Interaction logic for ANRootCauseConfigureOptions.xaml
    /// </summary>
    public partial class ANRootCauseConfigureOptions : Window
    {
        /// <summary>
        /// Identifies the <see cref="ANRootCauseConfigureOptions.EventFrameConfigurationChanged"/> routed event.
        /// </summary>
        public static readonly RoutedEvent EventFrameConfigurationChangedEvent = EventManager.RegisterRoutedEvent("EventFrameConfigurationChanged", RoutingStrategy.Bubble, typeof(RoutedEventHandler), typeof(ANRootCauseConfigureOptions));

        /// <summary>
        /// Occurs when event frame configuration is being changed.
        /// </summary>
        public event RoutedEventHandler EventFrameConfigurationChanged
        {
            // The window is the root of its tree, so this bubbling event reaches only handlers
            // attached to the window itself.
            add { AddHandler(EventFrameConfigurationChangedEvent, value); }
            remove { RemoveHandler(EventFrameConfigurationChangedEvent, value); }
        }

        /// <summary>
        /// Initializes a new instance of the ANRootCauseConfigureOptions class.
        /// </summary>
        public ANRootCauseConfigureOptions()
        {
            InitializeComponent();
        }

        private void Cancel_Click(object sender, RoutedEventArgs e)
        {
            // Cancel closes without saving and without raising EventFrameConfigurationChanged.
            Close();
        }

        private void OK_Click(object sender, RoutedEventArgs e)
        {
            // DataContext must be an ANRootCauseConfigureOptionsViewModel; otherwise vm is null
            // and the next line throws.
            var vm = this.DataContext as ANRootCauseConfigureOptionsViewModel;
            // Save runs before the event is raised, so listeners read the already saved settings.
            vm.Save.Execute(null);

            // indicate the form event frame configuration was changed.
            this.RaiseEvent(new RoutedEventArgs(EventFrameConfigurationChangedEvent, sender));

            // Closing comes last so handlers run while the window is still open.
            Close();
        }
    }
}
