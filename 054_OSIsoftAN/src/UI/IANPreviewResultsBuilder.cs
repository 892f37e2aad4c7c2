/*
 * Accumulates analysis rule states into preview results using a settable manual data cache.
 * Results are read with a completion flag and then projected into display rows, trend columns and
 * trend headers.
 */
using System.Collections.Generic;
using OSIsoft.AF.Analysis;
using OSIsoft.AF.Asset;
using OSIsoft.AF.Time;
using OSIsoft.AN.Analysis.Calculation;

namespace OSIsoft.AN.UI
{
    internal interface IANPreviewResultsBuilder
    {
        IANManualDataCache DataCache { get; set; }

        void AddResult(IAFAnalysisRuleState state, AFTime? outputTimeStamp = null);

        ANPreviewResults GetResults(bool isCompleted);

        IEnumerable<object[]> GetRowsToDisplay(ANPreviewResults previewResults);

        IEnumerable<AFValues> GetColumnsToTrend(ANPreviewResults previewResults);

        IEnumerable<ANColumnInfo> GetTrendColumnHeaders(ANPreviewResults previewResults);
    }
}
