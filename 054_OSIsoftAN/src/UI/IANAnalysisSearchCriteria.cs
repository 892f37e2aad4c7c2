/*
 * A search context and an analysis identity from which FindAnalyses yields configurable analyses.
 */
using System.Collections.Generic;
using OSIsoft.AF;

namespace OSIsoft.AN.UI
{
    internal interface IANAnalysisSearchCriteria
    {
        object SearchContext { get; }

        AFIdentity AnalysisIdentity { get; }

        IEnumerable<IANAnalysisConfigurable> FindAnalyses();
    }
}
