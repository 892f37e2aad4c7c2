using OSIsoft.AF;
using OSIsoft.AF.Analysis;
using OSIsoft.AF.Time;
using System;
using System.Collections;
using System.Collections.Generic;

namespace OSIsoft.AN.Analysis.Calculation
{
    /// <summary>
    /// Per-run analysis rule state whose inputs, outputs, errors and status are views onto a shared
    /// ANStateData.
    /// </summary>
    class ANAnalysisRuleState : IAFAnalysisRuleState
    {
        internal ANAnalysisRuleState(ANStateData stateData, ANAnalysisRuleStateValueCollection inputs, ANAnalysisRuleStateValueCollection outputs)
        {
            this._stateData = stateData;
            this._inputs = inputs;
            this._outputs = outputs;
        }

        public AFTime ExecutionTime { get { return this._stateData.ExecutionTime; } }

        // Remark: This list should still return decorated (wrapped) values.
        public IList<object> Inputs { get { return this._inputs; } }

        public AFTime? OutputTime
        {
            get
            {
                // Null when the configuration has no dynamic output or this state has no outputs.
                if (!this._stateData.DynamicOutputTimeIndex.HasValue || this._outputs == null)
                {
                    return null;
                }

                var output = this._outputs[this._stateData.DynamicOutputTimeIndex.Value];
                if (output == null)
                {
                    return null;
                }

                // The dynamic output's value is parsed as a time relative to the execution time;
                // an unparsable value gives null instead of an error.
                if (AFTime.TryParse(output.ToString(), this.ExecutionTime, out var time))
                {
                    return time;
                }
                
                return null;
            }
        }

        public IList<object> Outputs { get { return this._outputs; } }

        public virtual IList<IAFAnalysisRuleState> ChildAnalysisRuleState
        {
            get
            {
                return Array<IAFAnalysisRuleState>.Empty;
            }
        }

        public object PrivateData { get; set; }

        public Exception EvaluationError
        {
            get
            {
                // Errors and status are stored in the shared state data keyed by this object, so
                // parent and child states sharing the data keep separate entries.
                return this._stateData.GetError(this);
            }
            set
            {
                this._stateData.SetError(this, value);
            }
        }

        public AFAnalysisRuleStatus Status
        {
            get { return this._stateData.GetStatus(this); }
            set { this._stateData.SetStatus(this, value); }
        }

        internal ANStateData StateData { get { return this._stateData; } }

        #region Internal application methods

        internal void UpdateDataItems(IANDataItemProvider dataItemProvider)
        {
            _stateData.UpdateDataItems(dataItemProvider);
        }

        #endregion

        #region Private fields

        private readonly ANStateData _stateData;
        private readonly ANAnalysisRuleStateValueCollection _inputs;
        private readonly ANAnalysisRuleStateValueCollection _outputs;

        #endregion
    }

    /// <summary>
    /// Initializes instances of the analysis state object. Reusing the builder improves performance
    /// by avoiding multiple linear array searches, and skipping the aggregation of error messages.
    /// The instance should be created at the same time as the state that it is used to build.
    /// If the updated analysis state is used to create another instance, the expression must be evaluted again,
    /// becuase the graph structure of attributes may have changed.
    /// </summary>
    sealed class ANAnalysisRuleStateBuilder
    {
        /// <summary>
        /// Positions of this rule's inputs and outputs within the shared state data, in
        /// configuration order.
        /// </summary>
        private readonly int[] _inputIndices;
        private readonly int[] _outputIndices;

        private readonly ANAnalysisRuleStateBuilder[] _childStateBuilders;

        private readonly object _privateData;

        // Set only for the root builder; its state data is the template for every new state.
        private ANAnalysisRuleState _masterState;

        #region Internal factory methods
        
        private ANAnalysisRuleStateBuilder(
            AFAnalysisRuleConfiguration configuration, 
            ANStateData.Builder stateDataBuilder, 
            ANTimeContext outputTimeContext, 
            string outputTimeOverride,
            IANDataItemProvider dataItemProvider, 
            bool isRoot)
        {
            // Only the first output whose display name matches the override becomes the dynamic
            // output time.
            bool hasSetDynamicOutputTimeIndex = false;
            this._inputIndices = new int[configuration.ResolvedInputs.Count];
            for (var i = 0; i < configuration.ResolvedInputs.Count; i++)
            {
                // Inputs are all registered before outputs, and children register into the same
                // builder after their parent, which fixes the slot layout.
                this._inputIndices[i] = stateDataBuilder.RegisterInput(configuration.ResolvedInputs[i], dataItemProvider, i);
            }

            this._outputIndices = new int[configuration.ResolvedOutputs.Count];
            for (var i = 0; i < configuration.ResolvedOutputs.Count; i++)
            {
                this._outputIndices[i] = stateDataBuilder.RegisterOutput(configuration.ResolvedOutputs[i], outputTimeContext, dataItemProvider, i);

                // Configuration uses a dynamic output - check if this is the dynamic output
                if (!hasSetDynamicOutputTimeIndex && outputTimeContext.IsDynamicTime())
                {
                    // A missing or malformed override leaves expectedOutput empty, which matches
                    // no output name here.
                    ANTimeContextParser.TryGetOutputTimeFromVariableOverride(outputTimeOverride ?? string.Empty, out var expectedOutput);
                    // The match is case-insensitive, like the "Variable:" prefix check.
                    if (configuration.ResolvedOutputs[i].DisplayName.Equals(expectedOutput, StringComparison.InvariantCultureIgnoreCase))
                    {
                        stateDataBuilder.SetDynamicOutputTimeIndex(i);
                        hasSetDynamicOutputTimeIndex = true;
                    }
                }
            }

            // Without children the array stays null, which BuildStateObject uses to choose the
            // plain state type.
            if (configuration.ChildAnalysisRuleConfiguration.Count > 0)
            {
                this._childStateBuilders = new ANAnalysisRuleStateBuilder[configuration.ChildAnalysisRuleConfiguration.Count];
                for (var i = 0; i < configuration.ChildAnalysisRuleConfiguration.Count; i++)
                {
                    this._childStateBuilders[i] = new ANAnalysisRuleStateBuilder(
                        configuration.ChildAnalysisRuleConfiguration[i], 
                        stateDataBuilder, 
                        outputTimeContext, 
                        outputTimeOverride, 
                        dataItemProvider, 
                        false);
                }
            }

            this._privateData = configuration.PrivateData;

            // Only the root has every child registered, so only it can take the finished state
            // data and build the master state.
            if (isRoot)
            {
                var stateData = stateDataBuilder.GetStateData();
                this._masterState = this.BuildStateObject(stateData);
            }
        }

        /// <summary>
        /// Create a new state object based on the provided configuration.
        /// </summary>
        /// <param name="configuration">Analysis rule configuration.</param>
        /// <param name="outputTimeContext">Whether output time rule is valid.</param>
        /// <param name="dataItemProvider">Data item provider that provides data items for data reference</param>
        /// <exception cref="ArgumentException"></exception>
        public static ANAnalysisRuleState CreateStateObject(
            AFAnalysisRuleConfiguration configuration,
            ANTimeContext outputTimeContext,
            IANDataItemProvider dataItemProvider,
            string outputTimeOverride = null)
        {
            // Throws ArgumentException for any configuration error rather than building a partial
            // state.
            if (!configuration.IsValid)
            {
                throw new ArgumentException("Cannot create state object for analysis rule with configuration error.");
            }

            // A one-off factory; callers creating many states should keep the factory from
            // CreateStateFactory instead.
            var factory = CreateStateFactory(configuration, outputTimeContext, dataItemProvider, outputTimeOverride);

            return factory.GetState();
        }

        /// <summary>
        /// Creates a factory object to be used to create new ANAnalysisRuleState objects.
        /// This method takes longer the first time it is called.
        /// Using the builder to create multiple states increases performance and decreases memory use.
        /// If the updated analysis state is used to create another instance, the expression must be evaluted again,
        /// becuase the graph structure of attributes may have changed.
        /// </summary>
        /// <param name="configuration">Analysis rule configuration.</param>
        /// <param name="outputTimeContext">Whether output time rule is valid.</param>
        /// <param name="dataItemProvider">Data item provider that provides data items for data reference</param>
        /// <exception cref="ArgumentException"></exception>
        public static ANAnalysisRuleStateBuilder CreateStateFactory(
            AFAnalysisRuleConfiguration configuration,
            ANTimeContext outputTimeContext,
            IANDataItemProvider dataItemProvider,
            string outputTimeOverride = null)
        {
            if (!configuration.IsValid)
            {
                throw new ArgumentException("Cannot create state object facetory for analysis rule with configuration error.");
            }

            // A fresh state-data builder per factory, so slot indices are never shared between
            // factories.
            var stateDataBuilder = new ANStateData.Builder();
            return new ANAnalysisRuleStateBuilder(
                configuration, 
                stateDataBuilder, 
                outputTimeContext, 
                outputTimeOverride, 
                dataItemProvider, 
                true);
        }

        #endregion

        /// <summary>
        /// This method is used to create an analysis rule state.
        /// </summary>
        public ANAnalysisRuleState GetState()
        {
            // Non-root builders have no master state, so GetState may only be called on a root
            // factory.
            if (this._masterState == null)
            {
                throw new InvalidOperationException("Incorrectly configured state factory.");
            }

            // Every new state starts from a copy derived from the master's state data, so states
            // from one factory do not share values.
            var stateData = this._masterState.StateData.GetNewStateData();
            var newState = this.BuildStateObject(stateData);

            return newState;
        }

        #region Private helpers

        private ANAnalysisRuleState BuildStateObject(ANStateData stateData)
        {
            if (this._childStateBuilders != null)
            {
                // Children are built over the same state data, so parent and children read and
                // write the same slots.
                var childStates = new List<IAFAnalysisRuleState>(this._childStateBuilders.Length);
                for (int i = 0; i < this._childStateBuilders.Length; i++)
                {
                    var childStateBuilder = this._childStateBuilders[i];
                    var childState = childStateBuilder.BuildStateObject(stateData);
                    childStates.Add(childState);
                }

                return new ANAnalysisRuleStateWithChildren(
                        stateData,
                        new ANAnalysisRuleStateValueCollection(stateData, this._inputIndices),
                        new ANAnalysisRuleStateValueCollection(stateData, this._outputIndices),
                        childStates.AsReadOnly())
                        {
                            PrivateData = this._privateData
                        };
            }

            return new ANAnalysisRuleState(
                            stateData, 
                            new ANAnalysisRuleStateValueCollection(stateData, this._inputIndices), 
                            new ANAnalysisRuleStateValueCollection(stateData, this._outputIndices))
                            {
                                PrivateData = this._privateData
                            };
        }

        #endregion

    }

    /// <summary>
    /// Fixed-size list view that maps positions to slots in the state data; only indexing and
    /// enumeration are supported.
    /// </summary>
    sealed class ANAnalysisRuleStateValueCollection : IList<object>
    {
        private readonly ANStateData _stateData;
        private readonly int[] _inputIndices;

        public ANAnalysisRuleStateValueCollection(ANStateData stateData, int[] inputIndices)
        {
            this._stateData = stateData;
            this._inputIndices = inputIndices;
        }

        public int Count
        {
            get
            {
                return this._inputIndices.Length;
            }
        }

        /// <summary>
        /// Reports read-only because size cannot change, although the indexer setter still writes
        /// values.
        /// </summary>
        public bool IsReadOnly
        {
            get { return true; }
        }

        /// <summary>
        /// Set an input (or output) value.
        /// </summary>
        public object this[int index]
        {
            get
            {
                // An index outside the mapped range throws IndexOutOfRangeException from the index
                // array.
                return this._stateData.GetValue(this._inputIndices[index]);
            }

            set
            {
                this._stateData.SetValue(this._inputIndices[index], value);
            }
        }

        public int IndexOf(object item)
        {
            throw new NotSupportedException();
        }

        public void Insert(int index, object item)
        {
            throw new NotSupportedException();
        }

        public void RemoveAt(int index)
        {
            throw new NotSupportedException();
        }

        public void Add(object item)
        {
            throw new NotSupportedException();
        }

        public void Clear()
        {
            throw new NotSupportedException();
        }

        public bool Contains(object item)
        {
            throw new NotSupportedException();
        }

        public void CopyTo(object[] array, int arrayIndex)
        {
            throw new NotSupportedException();
        }

        public bool Remove(object item)
        {
            throw new NotSupportedException();
        }

        public IEnumerator<object> GetEnumerator()
        {
            for (var i = 0; i < this.Count; i++)
            {
                yield return this[i];
            }
        }

        #region Explicit interface implementations

        IEnumerator IEnumerable.GetEnumerator()
        {
            return this.GetEnumerator();
        }

        #endregion
    }

    /// <summary>
    /// State for a rule with child rules; the children share this state's state data.
    /// </summary>
    sealed class ANAnalysisRuleStateWithChildren : ANAnalysisRuleState
    {
        public ANAnalysisRuleStateWithChildren(ANStateData stateData, ANAnalysisRuleStateValueCollection inputs, ANAnalysisRuleStateValueCollection outputs, IList<IAFAnalysisRuleState> childAnalysisRuleStateObjects)
            : base(stateData, inputs, outputs)
        {
            _childAnalysisRuleStateObjects = childAnalysisRuleStateObjects;
        }

        /// <summary>Returns the child states.</summary>
        public override IList<IAFAnalysisRuleState> ChildAnalysisRuleState
        {
            get
            {
                return _childAnalysisRuleStateObjects;
            }
        }

        private readonly IList<IAFAnalysisRuleState> _childAnalysisRuleStateObjects;
    }
}
