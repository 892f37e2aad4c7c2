/*
 * Adds a list of child rule states to an ANAnalysisRuleState. ANAnalysisRuleStateBuilder passes a
 * read-only list of child states, all built over the same ANStateData as the parent.
 */
using OSIsoft.AF.Analysis;
using System.Collections.Generic;

namespace OSIsoft.AN.Analysis.Calculation
{
    internal sealed class ANAnalysisRuleStateWithChildren : ANAnalysisRuleState
    {
        private readonly IList<IAFAnalysisRuleState> _childAnalysisRuleStateObjects;

        public ANAnalysisRuleStateWithChildren(ANStateData stateData, ANAnalysisRuleStateValueCollection inputs, ANAnalysisRuleStateValueCollection outputs, IList<IAFAnalysisRuleState> childAnalysisRuleStateObjects)
            : base(stateData, inputs, outputs)
        {
            _childAnalysisRuleStateObjects = childAnalysisRuleStateObjects;
        }

        /// <summary>
        /// Returns the list given to the constructor as it stands.
        /// </summary>
        public override IList<IAFAnalysisRuleState> ChildAnalysisRuleState
        {
            get { return _childAnalysisRuleStateObjects; }
        }
    }
}
