using System;
using System.Diagnostics.CodeAnalysis;
using System.Windows;
using Microsoft.Win32;
using OSIsoft.AF.UI.WPF;
using OSIsoft.AN;
using OSIsoft.AN.Aggregation;
using OSIsoft.AN.Telemetry;

namespace OSIsoft.AF.Analysis.AnalysisRule
{
    /// <summary>
    /// This control represents the analysis rule editor for the Rollup.
    /// It should be a new instance or a reference to an instance of the editor.
    /// This instance is used by the parent view to read the current state of the rule settings.
    /// Previews are generated for the user to see the possible output of the rule settings.
    /// </summary>
    public partial class RollupEditor : AFAnalysisRuleEditor
    {
        /// <summary>
        /// Initializes a new instance of the <see cref="OSIsoft.AF.Analysis.AnalysisRule.RollupEditor"/> class.
        /// </summary>
        public RollupEditor()
            : this(new RollupViewModelBuilder())
        {
        }

        /// <summary>
        /// The builder is checked before InitializeComponent, so a null builder throws before any
        /// UI is created.
        /// </summary>
        internal RollupEditor(RollupViewModelBuilder builder)
        {
            if (builder == null)
                throw new ArgumentNullException("builder");

            this.InitializeComponent();
            _builder = builder;
        }

        private RollupViewModelBuilder _builder;

        /// <summary>
        /// Holds the available search criteria.
        /// </summary>
        internal RollupCriteriaViewModel SearchCriteria
        {
            get { return (RollupCriteriaViewModel)GetValue(SearchCriteriaProperty); }
            set { SetValue(SearchCriteriaProperty, value); }
        }

        /// <summary>
        /// This is a dependency property so the grid's DataContext binding, which reads
        /// SearchCriteria by element name, updates when Load replaces the view model.
        /// </summary>
        public static readonly DependencyProperty SearchCriteriaProperty =
            DependencyProperty.Register("SearchCriteria", typeof(RollupCriteriaViewModel), typeof(RollupEditor));

        /// <summary>
        /// Evaluate the Rollup statement.
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        internal void EvalBtn_Click(object sender, RoutedEventArgs e)
        {
            // Evaluation runs only after Load has created a view model. Any exception is traced
            // and swallowed so a failed preview never closes the editor.
            if (SearchCriteria != null)
            {
                try
                {
                    SearchCriteria.Evaluate(this.AnalysisRule);
                }
                catch (Exception exception)
                {
                    ANTrace.TraceDetail(exception);
                }
            }

            // Telemetry is recorded on every click, even when there was no view model or the
            // evaluation failed.
            ANTelemetryTrace.TraceUserActionData(
                RollupTraceAction.RollupEditor_Evaluate_Click.ToString(),
                RollupTraceActionSource.ConfigurationUI_Button.ToString(),
                null);
        }

        /// <summary>
        /// Called when the editor UI is being loaded, and should send the analysis rule contents to the UI.
        /// In this case, the template search criteria string is being loaded into the relevant fields.
        /// </summary>
        /// <param name="analysisRule">Contains the Rollup</param>
        /// <param name="effectiveTarget">The effective target of the analysis containing the rule.</param>
        /// <param name="isReadOnly">Indicates whether the rule should be editable or read only.</param>
        protected override void Load(AFAnalysisRule analysisRule, AFObject effectiveTarget, bool isReadOnly)
        {
            // If either argument is null, nothing is loaded and SearchCriteria keeps its previous
            // value.
            if (analysisRule != null && effectiveTarget != null)
            {
                RollupCriteriaViewModel viewModel = _builder.CreateRollupCriteriaViewModel(analysisRule, effectiveTarget);
                // The handler is attached before the view model is published, so changes made once
                // the binding is live are not missed.
                viewModel.ConfigurationChanged += RollupViewModel_ConfigurationChanged;
                SetValue(SearchCriteriaProperty, viewModel);

                //The user may previously have save the state of the StatisticsList and use it in enabling functions for display
                var rollup = analysisRule as Rollup; //AN-59 Display only rollup functions
                // FunctionsEnabled is indexed by the numeric value of AggregateFunction, so it
                // must have a slot for every value that appears in FunctionList.
                foreach (var func in viewModel.FunctionList)
                {
                    rollup.FunctionsEnabled[(int)func.AggregateFunction] = func.IsEnabledForOutput;
                }
            }
        }

        /// <summary>
        /// Called when then editor UI is being closed, and should send the modified analysis rule contents to the Rollup.
        /// In this case, the selected search criteria, elements, attributes and aggregated functions are being sent to the Rollup.
        /// </summary>
        /// <param name="analysisRule">An AF analysis object.</param>
        /// <returns>True if the save was successful and the UI should be closed.</returns>
        protected override bool Save(AFAnalysisRule analysisRule)
        {
            // Returning false for a null rule tells the caller the save failed and the editor
            // should stay open.
            if (analysisRule == null || this.SearchCriteria == null)
                return false;

            // This replaces any earlier mapping stored under the "SearchCriteria" key.
            analysisRule.VariableMap["SearchCriteria"] = new AFVariableMappingData(this.SearchCriteria.RollupStatement);

            return true;
        }

        [SuppressMessage("ANMS2026", "ANMS2026", Justification = "VariableMap[string] setter not supported in older products we share this file with.")]
        private void RollupViewModel_ConfigurationChanged(object sender, EventArgs e)
        {
            if (SearchCriteria != null)
            {
                // Any configuration change makes earlier preview results stale, so they are
                // cleared first.
                SearchCriteria.ClearEvaluationValues();
            }

            // EventArgs.Empty marks a general change. Only FunctionSelectionEventArgs carries a
            // function toggle.
            if (e != EventArgs.Empty)
            {
                FunctionSelectionEventArgs fse = e as FunctionSelectionEventArgs;
                Rollup analysis = AnalysisRule as Rollup;
                if (analysis != null && fse != null && !string.IsNullOrEmpty(fse.FunctionName))
                {
                    // determine which function has been selected/deselected and update the view model
                    AggregateFunction function;
                    // The match ignores case. A name that is not an AggregateFunction member is
                    // ignored.
                    if (Enum.TryParse(fse.FunctionName, true, out function))
                    {
                        analysis.FunctionsEnabled[(int)function] = fse.Selected;
                    }
                }
            }

            // This is raised for every change, including ignored function names, so the parent
            // view always rereads the state.
            RaiseConfigurationChanged();
        }
    }
}
