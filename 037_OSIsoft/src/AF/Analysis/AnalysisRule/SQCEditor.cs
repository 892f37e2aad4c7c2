/*
 * Provides the WPF editor for an SQC analysis rule. Load builds an SQCViewModel from the rule and
 * binds it as the DataContext. Changes reported by the view model mark the editor dirty and raise
 * the editor's own configuration-changed notification. The evaluate button runs the rule's
 * patterns in UI mode. Save reloads the rule's settings before handing off to the base save.
 */
using System;
using System.Windows;
using System.Windows.Controls;
using OSIsoft.AF;
using OSIsoft.AF.Asset;
using OSIsoft.AF.UI.WPF;

namespace OSIsoft.AF.Analysis.AnalysisRule
{
    /// <summary>
    /// Interaction logic for SQCEditor.xaml
    /// </summary>
    internal partial class SQCEditor : OSIsoft.AF.UI.WPF.AFAnalysisRuleEditor
    {
        /// <summary>
        /// Stays null until Load receives a non-null rule, so until then EvalBtn_Click does
        /// nothing.
        /// </summary>
        SQCViewModel _viewModel;

        public SQCEditor()
        {
            InitializeComponent();
        }

        #region Properties

        /// <summary>
        /// Specifies whether the editor is for analysis rule's approach
        /// or the analysis rule's event frame output
        /// </summary>        
        public bool EFOutputOnly
        {
            get { return (bool)GetValue(EFOutputOnlyProperty); }
            set { SetValue(EFOutputOnlyProperty, value); }
        }
        /// <summary>
        /// Defaults to false when no value is set on the control.
        /// </summary>
        public static readonly DependencyProperty EFOutputOnlyProperty = DependencyProperty.Register("EFOutputOnly", typeof(bool),
            typeof(OSIsoft.AF.Analysis.AnalysisRule.SQCEditor), new PropertyMetadata(false));

        #endregion

        #region Methods

        /// <summary>
        /// Handler for ViewModel's ConfigurationChanged event
        /// </summary>
        public void SQCViewModel_ConfigurationChanged(object sender, EventArgs e)
        {
            // Notifications that arrive before the control is loaded are dropped, so they neither
            // set IsDirty nor raise ConfigurationChanged.
            if (!IsLoaded)
                return;

            this.IsDirty = true;
            this.RaiseConfigurationChanged();
        }

        /// <summary>
        /// Invokes the analysis rule's evaluate method.
        /// </summary>
        internal void EvalBtn_Click(object sender, RoutedEventArgs e)
        {
            if (_viewModel != null)
            {
                try
                {
                    // InUIMode is true only while Evaluate runs. The finally block resets it even
                    // when Evaluate throws, and the exception is traced rather than rethrown.
                    _viewModel.SQCAnalysisRule.InUIMode = true;
                    _viewModel.SQCPatterns.Evaluate(base.AnalysisRule);
                }
                catch (Exception ex)
                {
                    AN.ANTrace.TraceDetail(ex);
                }
                finally
                {
                    _viewModel.SQCAnalysisRule.InUIMode = false;
                }
            }
        }
        #endregion

        #region AFAnalysisRuleEditor Overrides

        /// <summary>
        /// Called by the framework to load the data on this IU
        /// </summary>
        protected override void Load(AFAnalysisRule analysisRule, AFObject effectiveTarget, bool isReadOnly)
        {
            // If there is an analyis rule...
            if (analysisRule != null)
            {
                // Make sure the analysis rule's settings are reloaded.
                var sqc = analysisRule as AnalysisSQC;
                // A rule that is not an AnalysisSQC leaves sqc null, and that null is what the
                // view model is built from.
                if (sqc != null)
                    sqc.ReloadSettings();

                _viewModel = new SQCViewModel(sqc, isReadOnly, effectiveTarget, this.SQCViewModel_ConfigurationChanged);
                _viewModel.ConfigurationChanged += new EventHandler(this.SQCViewModel_ConfigurationChanged);

                this.IsReadOnly = isReadOnly;
                this.DataContext = _viewModel;

                // Evaluation is enabled only for a concrete target. An AFElementTemplate target or
                // a null target disables the button.
                if (effectiveTarget != null)
                {
                    //disable evaluation on element templates
                    this.SQCEvalBtnCtrl.IsEnabled = (effectiveTarget is AFElementTemplate) ? false : true;
                }
                else
                {
                    this.SQCEvalBtnCtrl.IsEnabled = false;
                }
            }
            else
            {
                // A null rule clears the binding but leaves _viewModel as it was.
                this.DataContext = null;
            }
        }

        /// <summary>
        /// Called by the framework to save the data on this IU
        /// </summary>
        protected override bool Save(AFAnalysisRule analysisRule)
        {
            // A null rule reports failure without calling the base save.
            if (analysisRule == null)
            {
                return false;
            }

            var sqc = analysisRule as AnalysisSQC;
            if (sqc != null)
                sqc.ReloadSettings();

            // Reports success regardless of what the base save returns.
            base.Save(analysisRule);
            return true;
        }
        #endregion
    }
}
