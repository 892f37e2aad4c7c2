using OSIsoft.AF;
using OSIsoft.AF.Analysis;
using OSIsoft.AF.Asset;
using OSIsoft.AF.Data;
using OSIsoft.AF.Time;
using OSIsoft.AN.Library;
using System;
using System.Collections.Generic;
using System.Linq;
using OSIsoft.AF.UnitsOfMeasure;

namespace OSIsoft.AN.Analysis.Calculation
{
    /// <summary>
    /// Splits a rule's state into an immutable part (index maps, child builders, private data)
    /// built once and mutable state data copied for each GetState call.
    /// </summary>
    internal sealed class ANAnalysisRuleStateBuilder
    {
        readonly int[] _inputIndices;
        readonly int[] _outputIndices;
        readonly ANAnalysisRuleStateBuilder[] _childStateBuilders;
        readonly Object _privateData;
        ANAnalysisRuleState _masterState;

        ANAnalysisRuleStateBuilder(AFAnalysisRuleConfiguration configuration, ANStateData.Builder stateDataBuilder, ANTimeContext outputTimeContext, string outputTimeOverride, IANDataItemProvider dataItemProvider, bool isRoot)
        {
            // Only the first output whose display name matches the override becomes the dynamic
            // output time index; later matches are ignored.
            bool found = false;

            _inputIndices = new int[configuration.ResolvedInputs.Count];
            for (int i = 0; i < configuration.ResolvedInputs.Count; i++)
            {
                // Inputs of every rule in the tree register into one shared builder, so the
                // returned indices point into a single flat state data.
                _inputIndices[i] = stateDataBuilder.RegisterInput(configuration.ResolvedInputs[i], dataItemProvider, i);
            }

            _outputIndices = new int[configuration.ResolvedOutputs.Count];
            for (int i = 0; i < configuration.ResolvedOutputs.Count; i++)
            {
                _outputIndices[i] = stateDataBuilder.RegisterOutput(configuration.ResolvedOutputs[i], outputTimeContext, dataItemProvider, i);
                if (!found && ANTimeContextParser.IsDynamicTime(outputTimeContext))
                {
                    string outputTimeAttributeName;
                    // A null override is treated as empty; the parse result is not checked, so the
                    // name comparison alone decides the match.
                    ANTimeContextParser.TryGetOutputTimeFromVariableOverride(outputTimeOverride ?? string.Empty, out outputTimeAttributeName);
                    if (configuration.ResolvedOutputs[i].DisplayName.Equals(outputTimeAttributeName, StringComparison.InvariantCultureIgnoreCase))
                    {
                        stateDataBuilder.SetDynamicOutputTimeIndex(i);
                        found = true;
                    }
                }
            }
            
            if (configuration.ChildAnalysisRuleConfiguration.Count > 0)
            {
                _childStateBuilders = new ANAnalysisRuleStateBuilder[configuration.ChildAnalysisRuleConfiguration.Count];
                for (int i = 0; i < configuration.ChildAnalysisRuleConfiguration.Count; i++)
                {
                    // Children share the parent's state data builder and are built with isRoot
                    // false, so only the root creates the master state.
                    _childStateBuilders[i] = new ANAnalysisRuleStateBuilder(configuration.ChildAnalysisRuleConfiguration[i], stateDataBuilder, outputTimeContext, outputTimeOverride, dataItemProvider, false);
                }
            }

            _privateData = configuration.PrivateData; // The effect of analysis rule builder is that it splits the state object into immutable and mutable compoenents.
            // The master state is built after all children have registered, so its state data
            // covers every input and output in the tree.
            if (isRoot)
            {
                // The effect of analysis rule builder is that it splits the state object into immutable and mutable compoenents.
                var masterData = stateDataBuilder.GetStateData();
                _masterState = BuildStateObject(masterData);
            }
        }

        /// <summary>
        /// Creates an analysis rule state object given an analysis rule configuration.
        /// </summary>
        /// <param name="configuration">The configuration to use to create the state object.</param>
        /// <param name="outputTimeContext">The time context.</param>
        /// <param name="outputTimeOverride">The output time override.</param>
        /// <param name="dataItemProvider">An object providing data items.</param>
        /// <returns>An analysis rule state object.</returns>
        /// <exception cref="ArgumentException">configuration has a configuration error, use configuration.IsValid to check validity.</exception>
        /// <remarks>You should use this method if you are evaluating the state only once.  Use CreateStateFactory for efficiency if you will be creating state objects repeatedly.</remarks>
        public static ANAnalysisRuleState CreateStateObject(AFAnalysisRuleConfiguration configuration, ANTimeContext outputTimeContext, IANDataItemProvider dataItemProvider, string outputTimeOverride = null)
        {
            if (!configuration.IsValid)
                throw new ArgumentException("Cannot create state object for analysis rule with configuration error.");

            return CreateStateFactory(configuration, outputTimeContext, dataItemProvider, outputTimeOverride).GetState();
        }

        /// <summary>
        /// Creates an analysis rule state object factory for creating repeated analysis rule state objects more efficiently.
        /// </summary>
        /// <param name="configuration">The analysis rule configuration from which input and output attribute information will be drawn.</param>
        /// <param name="outputTimeContext">The time context.</param>
        /// <param name="outputTimeOverride">The output time override.</param>
        /// <param name="dataItemProvider">An object providing data items.</param>
        /// <returns>A factory object that can be used to build analysis rule state objects with the specified configuration.</returns>
        /// <exception cref="ArgumentException">configuration has a configuration error, use configuration.IsValid to check validity.</exception>
        /// <remarks>Use this method to create as many state objects for a particular analysis rule as necessary.  It is more
        /// efficient than creating a state object each time, which is what CreateStateObject does.</remarks>
        public static ANAnalysisRuleStateBuilder CreateStateFactory(AFAnalysisRuleConfiguration configuration, ANTimeContext outputTimeContext, IANDataItemProvider dataItemProvider, string outputTimeOverride = null)
        {
            if (!configuration.IsValid)
                throw new ArgumentException("Cannot create state object facetory for analysis rule with configuration error.");

            var stateDataBuilder = new ANStateData.Builder();

            return new ANAnalysisRuleStateBuilder(configuration, stateDataBuilder, outputTimeContext, outputTimeOverride, dataItemProvider, true);
        }

        /// <summary>
        /// Returns an analysis rule state object
        /// </summary>
        /// <returns>An analysis rule state object as described by the configuration and data context that this factory was created with.</returns>
        public ANAnalysisRuleState GetState()
        {
            // Only the root builder has a master state; calling this on a child builder throws.
            if (_masterState == null)
                throw new InvalidOperationException("Incorrectly configured state factory.");

            // Each call starts from new state data derived from the master, so states returned by
            // separate calls do not share values.
            var newData = _masterState.StateData.GetNewStateData();
            return BuildStateObject(newData);
        }

        private ANAnalysisRuleState BuildStateObject(ANStateData stateData)
        {
            if (_childStateBuilders != null)
            {
                var childRuleState = new List<IAFAnalysisRuleState>(_childStateBuilders.Length);
                
                for (var i = 0; i < _childStateBuilders.Length; i++)
                {
                    // Children are built on the same state data as the parent, so a child's
                    // outputs are visible through the parent's data.
                    var childState = _childStateBuilders[i].BuildStateObject(stateData);
                    childRuleState.Add(childState);
                }

                return new ANAnalysisRuleStateWithChildren(stateData, new ANAnalysisRuleStateValueCollection(stateData, _inputIndices), new ANAnalysisRuleStateValueCollection(stateData, _outputIndices), childRuleState.AsReadOnly()) { PrivateData = _privateData };
            }
            else
            {
                return new ANAnalysisRuleState(stateData, new ANAnalysisRuleStateValueCollection(stateData, _inputIndices), new ANAnalysisRuleStateValueCollection(stateData, _outputIndices)) { PrivateData = _privateData };
            }
        }
    }
}
