/*
 * Backs the Rollup editor. RollupCriteriaViewModel holds the parsed search configuration and one
 * RollupFunctionViewModel per function, and RollupViewModelBuilder creates it from a rule's search
 * mapping and FunctionsEnabled flags. Every criteria setter raises a change of RollupStatement and
 * a ConfigurationChanged with empty arguments. Toggling a function raises ConfigurationChanged
 * with a FunctionSelectionEventArgs that names the function. Evaluate writes the current statement
 * into the rule, reads the current values of the matched attributes, runs Aggregator on a private
 * in-memory state, and then copies each output's value text onto its function.
 */
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Linq;
using OSIsoft.AF;
using OSIsoft.AF.Analysis;
using OSIsoft.AF.Analysis.AnalysisRule;
using OSIsoft.AF.Asset;
using OSIsoft.AF.Time;
using OSIsoft.AN.UI;

namespace OSIsoft.AN.Aggregation
{
    /// <summary>
    /// A function change in the Rollup editor: which function was switched on or off.
    /// </summary>
    internal sealed class FunctionSelectionEventArgs : EventArgs
    {
        public FunctionSelectionEventArgs(string functionName, bool selected)
        {
            FunctionName = functionName;
            Selected = selected;
        }

        public string FunctionName { get; }

        public bool Selected { get; }
    }

    /// <summary>
    /// One aggregate function in the Rollup editor: whether it is written to an output, and its
    /// value when the editor evaluates the rollup.
    /// </summary>
    internal sealed class RollupFunctionViewModel : ANNotifyPropertyChanged
    {
        private readonly RollupCriteriaViewModel _owner;
        private bool _isEnabledForOutput;
        private string _evaluationValue;

        public RollupFunctionViewModel(RollupCriteriaViewModel owner, AggregateFunction function, bool isEnabledForOutput)
        {
            _owner = owner;
            AggregateFunction = function;
            _isEnabledForOutput = isEnabledForOutput;
        }

        public AggregateFunction AggregateFunction { get; }

        /// <summary>
        /// Looks up a localized name by the function's enum name and falls back to that name when
        /// the resource is missing.
        /// </summary>
        public string DisplayName => OSIsoft.AF.Analysis.UIResources.ResourceManager.GetString($"N_AggregationFunction_{AggregateFunction}_DisplayName") ?? AggregateFunction.ToString();

        public bool IsEnabledForOutput
        {
            get { return _isEnabledForOutput; }
            set
            {
                // Assigning the same value again raises nothing, so listeners see only real
                // toggles.
                if (_isEnabledForOutput != value)
                {
                    _isEnabledForOutput = value;
                    OnPropertyChanged();
                    // The owner forwards this to ConfigurationChanged with the function's enum
                    // name and its new state.
                    _owner.OnConfigurationChanged(new FunctionSelectionEventArgs(AggregateFunction.ToString(), value));
                }
            }
        }

        public string EvaluationValue
        {
            get { return _evaluationValue; }
            set
            {
                _evaluationValue = value;
                OnPropertyChanged();
            }
        }
    }

    /// <summary>
    /// The Rollup editor's model: the search criteria (kept as the rule's search statement) and the
    /// functions, which the editor can evaluate on the target's current values.
    /// </summary>
    internal sealed class RollupCriteriaViewModel : ANNotifyPropertyChanged
    {
        private readonly AFObject _target;
        private ANRollupExpressionConfiguration _configuration;
        private string _evaluationError;

        public RollupCriteriaViewModel(string rollupStatement, AFObject target, bool[] functionsEnabled)
        {
            _target = target;
            // The statement is parsed once here; afterwards the configuration object is the
            // source, and the statement is rebuilt from it on each read.
            _configuration = new ANRollupExpressionBuilder(rollupStatement, null).GetConfiguration();
            FunctionList = new ReadOnlyCollection<RollupFunctionViewModel>(
                Rollup.AggregateFunctions.Select(f => new RollupFunctionViewModel(this, f, functionsEnabled != null && functionsEnabled[(int)f])).ToList());
        }

        public event EventHandler ConfigurationChanged;

        public IList<RollupFunctionViewModel> FunctionList { get; }

        /// <summary>
        /// The search statement the rule is mapped to.
        /// </summary>
        public string RollupStatement => new ANRollupExpressionBuilder(_configuration).GetExpression();

        public bool RollupFromChildrenAttributes
        {
            get { return _configuration.RollupFromChildrenAttributes; }
            // There is no check for an unchanged value, so each assignment to a criteria property
            // notifies, even when the value is the same.
            set { _configuration.RollupFromChildrenAttributes = value; OnCriteriaChanged(); }
        }

        public bool RollupFromNestedAttributes
        {
            get { return _configuration.RollupFromNestedAttributes; }
            set { _configuration.RollupFromNestedAttributes = value; OnCriteriaChanged(); }
        }

        public string AttributeNameFilter
        {
            get { return _configuration.AttributeNameFilter; }
            set { _configuration.AttributeNameFilter = value; OnCriteriaChanged(); }
        }

        public string AttributeCategory
        {
            get { return _configuration.AttributeCategory; }
            set { _configuration.AttributeCategory = value; OnCriteriaChanged(); }
        }

        public string ElementCategory
        {
            get { return _configuration.ElementCategory; }
            set { _configuration.ElementCategory = value; OnCriteriaChanged(); }
        }

        public string ElementTemplate
        {
            get { return _configuration.ElementTemplate; }
            set { _configuration.ElementTemplate = value; OnCriteriaChanged(); }
        }

        public string EvaluationError
        {
            get { return _evaluationError; }
            // Set only by Evaluate and ClearEvaluationValues.
            private set { _evaluationError = value; OnPropertyChanged(); }
        }

        /// <summary>
        /// Calculates every function over the current values of the attributes the statement
        /// matches, as the rule does when it runs.
        /// </summary>
        public void Evaluate(AFAnalysisRule analysisRule)
        {
            // Cleared first, so a call that returns early leaves no values from an earlier
            // evaluation.
            ClearEvaluationValues();
            var rollup = analysisRule as Rollup;
            // Nothing is calculated unless the rule is a Rollup and a target is set.
            if (rollup == null || _target == null)
            {
                return;
            }

            // Writes the editor's statement into the passed rule's variable map, replacing any
            // earlier mapping, before the configuration is resolved from that rule.
            rollup.VariableMap[Rollup.SearchCriteria] = new AFVariableMappingData(RollupStatement);
            var configuration = analysisRule.GetConfiguration(_target);
            // Only attribute inputs count, and each contributes its current value, read through
            // GetValue.
            var values = configuration.GetInputs().OfType<AFAttribute>().Select(a => a.GetValue()).ToList();
            // Each entry is the function's own value, and the outputs are read back below by that
            // same value.
            var outputIndexes = Rollup.AggregateFunctions.Select(f => (int)f).ToArray();
            // No PrivateData is set, so results carry no unit and input values are not converted.
            var state = new EvaluationState(values, outputIndexes.Length);
            new Aggregator(outputIndexes).Aggregate(state);
            foreach (var function in FunctionList)
            {
                var value = state.Outputs[(int)function.AggregateFunction] as AFValue;
                // An output that is not an AFValue, or that has no value, shows as empty; a failed
                // function shows the text of its Calc Failed value.
                function.EvaluationValue = value?.Value?.ToString();
            }
            // The combined per-function message from Aggregate, or null when every function
            // succeeded.
            EvaluationError = state.EvaluationError?.Message;
        }

        public void ClearEvaluationValues()
        {
            foreach (var function in FunctionList)
            {
                function.EvaluationValue = null;
            }
            EvaluationError = null;
        }

        internal void OnConfigurationChanged(EventArgs e)
        {
            ConfigurationChanged?.Invoke(this, e);
        }

        private void OnCriteriaChanged()
        {
            OnPropertyChanged(nameof(RollupStatement));
            // RollupStatement has no field of its own, so its change is raised by hand whenever a
            // criterion changes.
            OnConfigurationChanged(EventArgs.Empty);
        }

        /// <summary>
        /// The state an evaluation in the editor hands the calculation: the values, one output per
        /// function, evaluated now.
        /// </summary>
        private sealed class EvaluationState : IAFAnalysisRuleState
        {
            public EvaluationState(IList<AFValue> values, int outputCount)
            {
                Inputs = new List<object> { values };
                // Filled with nulls so the list already has outputCount entries; Aggregate assigns
                // outputs by index and checks that index against Count.
                Outputs = new List<object>(new object[outputCount]);
            }

            /// <summary>
            /// Read anew on each access, so every result gets the time of its own creation.
            /// </summary>
            public AFTime ExecutionTime => AFTime.Now;

            public IList<object> Inputs { get; }

            public IList<object> Outputs { get; }

            public IList<IAFAnalysisRuleState> ChildAnalysisRuleState => null;

            public object PrivateData { get; set; }

            public Exception EvaluationError { get; set; }

            public AFAnalysisRuleStatus Status { get; set; }
        }
    }

    /// <summary>
    /// Creates the Rollup editor's model for a rule and the target it is edited for.
    /// </summary>
    internal class RollupViewModelBuilder
    {
        public virtual RollupCriteriaViewModel CreateRollupCriteriaViewModel(AFAnalysisRule analysisRule, AFObject target)
        {
            if (analysisRule == null)
            {
                throw new ArgumentNullException(nameof(analysisRule));
            }

            // Uses the mapped path of the search criteria when present and null otherwise; a rule
            // that is not a Rollup passes no flags, so every function starts off.
            string statement = analysisRule.VariableMap.TryGetMapping(Rollup.SearchCriteria, out AFVariableMappingData mapping) ? mapping.MappedPath : null;
            return new RollupCriteriaViewModel(statement, target, (analysisRule as Rollup)?.FunctionsEnabled);
        }
    }
}
