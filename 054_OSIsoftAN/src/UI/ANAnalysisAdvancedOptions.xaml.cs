using System.ComponentModel;
using System.Linq;
using System.Windows;
using System.Windows.Controls;

namespace OSIsoft.AN.UI
{
    /// <summary>
    /// Interaction logic for ANAnalysisAdvancedOptions.xaml
    /// This window is displayed from the Advanced options button.
    /// It offers these options:
    /// 1. TriggerTimeRadioButton - use the trigger time as the output time.
    /// 2. ExecutionTimeRadioButton - use the execution time as the output time.
    /// 3. RelativeToTriggerTimeRadioButton - specify an output time relative to the trigger time.
    /// 4. Common option to select recalculation options.
    /// </summary>
    public partial class ANAnalysisAdvancedOptions : Window, IANView<ANAnalysisAdvancedOptionsViewModel>
    {
        /// <summary>
        /// Set only by OK just before Close; Closing reads it to choose between keeping and
        /// reverting the output time, then clears it.
        /// </summary>
        bool _closingFromOk;
        public ANAnalysisAdvancedOptions()
        {
            InitializeComponent();
        }
        ANAnalysisAdvancedOptionsViewModel IANView<ANAnalysisAdvancedOptionsViewModel>.ViewModel
        {
            get { return DataContext as ANAnalysisAdvancedOptionsViewModel; }
            set { DataContext = value; }

        }
        IANAnalysisConfigurable AnalysisOrTemplate => (DataContext as ANAnalysisAdvancedOptionsViewModel)?.DataContext;

        private void Cancel_Click(object sender, RoutedEventArgs e)
        {
            _closingFromOk = false;
            Close();
        }

        private void OK_Click(object sender, RoutedEventArgs e)
        {
            if (Validate())
            {
                // update our views of the Analysis to reflect the user saving in this dialog (edit option mode)
                AnalysisOrTemplate.OutputTimeConfiguration.UpdateOutputTimeRelatedProperties(true);
                AnalysisOrTemplate.RecalculationOption.Save();
            }
            // Set even when Validate fails, so Closing skips the revert in that case too.
            _closingFromOk = true;
            Close();
        }

        private void DialogWindow_Loaded(object sender, RoutedEventArgs e)
        {
            // Reload so the dialog starts from the analysis's current settings rather than values
            // left over from an earlier session.
            if (Validate())
            {
                AnalysisOrTemplate.OutputTimeConfiguration.ReloadViewModel();
                AnalysisOrTemplate.RecalculationOption.ReloadViewModel();
            }
        }

        /// <summary>
        /// Runs for Cancel, the header close button and OK alike, so only the flag tells them
        /// apart. Only the output time override is reverted; recalculation changes are never saved
        /// unless OK ran.
        /// </summary>
        private void DialogWindow_Closing(object sender, CancelEventArgs e)
        {
            // If we are closing because we clicked the Cancel button or the close button in the header then revert back to old values
            if (!_closingFromOk && Validate())
            {
                AnalysisOrTemplate.OutputTimeConfiguration.RevertToPreviousOutputTimeOverride();
            }
            _closingFromOk = false;
            // Closing is never vetoed, even when nothing could be reverted.
            e.Cancel = false;
        }

        /// <summary>
        /// All three must hold before AnalysisOrTemplate is dereferenced; _advancedOption is null
        /// until InitializeComponent has run.
        /// </summary>
        private bool Validate()
        {
            return _advancedOption != null
                   && DataContext is ANAnalysisAdvancedOptionsViewModel
                   && (DataContext as ANAnalysisAdvancedOptionsViewModel).DataContext != null;
        }
    }
}
