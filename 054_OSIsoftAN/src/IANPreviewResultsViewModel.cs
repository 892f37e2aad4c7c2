/*
 * Declares what a preview-results view exposes: editable start and end times as
 * ValidatedTimeString, one command for filling or cancelling the table, the results DataTable, and
 * a map from column name to ANColumnInfo.
 */
using System.Collections.Generic;
using System.Data;
using System.Windows.Input;
using OSIsoft.AN.UI;

namespace OSIsoft.AN
{
    internal interface IANPreviewResultsViewModel
    {
        ICommand PopulateOrCancelResultTableCommand { get; }

        ValidatedTimeString StartTime { get; set; }

        ValidatedTimeString EndTime { get; set; }

        DataTable ResultsTable { get; }

        IReadOnlyDictionary<string, ANColumnInfo> ColumnNameToHeaderMapping { get; }

        bool TrendIsEnabled { get; }

        bool IsSupportedOutputTimeOverridden { get; }
    }
}
