/*
 * Runtime information tied to one viewable analysis. It adds recalculation status,
 * status-in-service text, ValidationResult gates for recalculating and for showing recalculation
 * status, and two refresh calls.
 */
using System.Windows.Controls;

namespace OSIsoft.AN.UI
{
    internal interface IANAnalysisRuntimeInformation : IANRuntimeInformation
    {
        IANAnalysisViewable Analysis { get; }

        ANRecalculationStatusCollectionViewModel RecalculationStatusCollection { get; }

        string StatusInServiceText { get; }

        ValidationResult CanRecalculateAnalysis { get; }

        ValidationResult CanDisplayRecalculationStatus { get; }

        void InvalidateAnalysisStatusInService();

        void UpdateAnalysisState();
    }
}
