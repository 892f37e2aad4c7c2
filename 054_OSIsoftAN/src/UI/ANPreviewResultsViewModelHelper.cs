/*
 * Exports a results DataTable to a delimited text file and runs a preview calculation that reports
 * progress and can be cancelled. ExportTableToFile writes a header line built from each column's
 * display name, then one line per row, formatting each value with its column's custom format.
 * CalculatePreview wraps the caller's token and progress sink in a tracker, hands it to a preview
 * executor and runs it synchronously on the calling thread. The two methods share only the logger.
 */
using System;
using System.Collections.Generic;
using System.Data;
using System.IO;
using System.Threading;
using NLog;
using OSIsoft.AF.Analysis;
using OSIsoft.AF.Data;
using OSIsoft.AN.Analysis;
using OSIsoft.AN.Analysis.Calculation;

namespace OSIsoft.AN.UI
{
    internal static class ANPreviewResultsViewModelHelper
    {
        #region Private Members

        /// <summary>
        /// Used only to record a failure to open the export file.
        /// </summary>
        private static readonly Logger _Logger = LogManager.GetCurrentClassLogger();

        #endregion

        #region Private Methods
        
        /// <summary>
        /// Exports the list data to a file.
        /// </summary>
        /// <param name="filePath">The file path.</param>
        /// <param name="resultsTable">Results table</param>
        /// <param name="columnNameToHeaderMapping">Contains column info. So we can get display name and specify different custom format for each column</param>
        public static void ExportTableToFile(string filePath, DataTable resultsTable, Dictionary<string, ANColumnInfo> columnNameToHeaderMapping)
        {
            var table = resultsTable;
            // A null table or an empty path returns without writing or reporting anything.
            if (table == null || String.IsNullOrEmpty(filePath))
                return;

            string delimiter = DisplayValueBuilder.ListSeparator;
            using (StreamWriter file = ANDataIO.TryGetStreamWriter(filePath, out ANDataIO.Result result))
            {
                if (!result.IsGood)
                {
                    _Logger.Error("Failed to open file for writing: {0}", result.ErrorMessage);
                    // After logging, a failure that carries an exception is rethrown; a failure
                    // without one returns quietly and no rows are written.
                    if (result.Error != null) throw result.Error;

                    return;
                }

                // Column infos are cached by position so the row loop can look up each column's
                // format without repeating the dictionary lookup. The dictionary indexer throws
                // KeyNotFoundException if a column has no mapping entry.
                ANColumnInfo[] column_infos = new ANColumnInfo[table.Columns.Count];

                for (int i = 0; i < table.Columns.Count; ++i)
                {
                    string columnName = table.Columns[i].ColumnName;
                    ANColumnInfo columnInfo = columnNameToHeaderMapping[columnName];
                    column_infos[i] = columnInfo;

                    string columnHeaderDisplayName = columnInfo.DisplayName;
                    file.Write(DisplayValueBuilder.Escape(columnHeaderDisplayName));
                    // Delimiters go only between fields, so three columns produce three escaped
                    // names separated by two delimiters.
                    if (i != table.Columns.Count - 1)
                        file.Write(delimiter);
                }

                file.WriteLine();

                for (int row = 0; row < table.Rows.Count; ++row)
                {
                    for (int col = 0; col < table.Columns.Count; col++)
                    {
                        string valueStr;
                        object obj = table.Rows[row][col];

                        // Values that implement IFormattable, such as numbers and dates, use the
                        // column's CustomFormat, and a null provider means the current culture.
                        // DBNull is not IFormattable, and its ToString yields an empty string.
                        if (obj is IFormattable formattable)
                        {
                            valueStr = formattable.ToString(column_infos[col].CustomFormat, null);
                        }
                        else
                        {
                            valueStr = obj != null ? obj.ToString() : String.Empty;
                        }

                        string writeString = DisplayValueBuilder.Escape(valueStr);
                        file.Write(writeString);

                        if (col != table.Columns.Count - 1)
                            file.Write(delimiter);
                    }

                    // No line break follows the last row, so the file does not end with a newline.
                    // The header is always followed by a line break, even when there are no rows.
                    if (row != table.Rows.Count - 1)
                        file.WriteLine();
                }
            }
        }
        /// <summary>
        /// Calculates the preview.
        /// </summary>
        /// <param name="workItem">The work item defining the preview to calculate. </param>
        /// <param name="token">The <see cref="CancellationToken"/> to pass through to the code that runs the
        ///                     preview logic. </param>
        /// <param name="progress">The <see cref="IProgress{T}"/> object to use to provide
        ///                        status updates to the user/UI. </param>
        public static void CalculatePreview(ANPreviewWorkItem workItem, IProgress<ANPreviewProgressState> progress, CancellationToken token)
        {
            // If the work item or the progress sink is null, the method returns without
            // calculating anything.
            if (workItem != null && progress != null)
            {
                ANExecutionProgressTracker<ANPreviewProgressState, object> tracker = new ANExecutionProgressTracker<ANPreviewProgressState, object>()
                {
                    IsCancelledFunction = () => { return token.IsCancellationRequested; },
                    IsSuspendedFunction = null,
                    ReportProgressWaitTime = TimeSpan.FromSeconds(1),
                    ReportProgressAction = newState =>
                    {
                        // Null states from the tracker are dropped, so the UI never receives a
                        // null report.
                        if (newState != null)
                        {
                            progress.Report(newState);
                        }
                    }
                };

                using (ANPreviewExecutor previewExecutor = new ANPreviewExecutor(workItem.Calculation, workItem.TimeRange, tracker))
                {
                    // The token is checked after the executor is built and before it runs, so a
                    // cancel requested during setup skips the run. The using block disposes the
                    // executor in either case.
                    if (tracker.IsCancelled)
                        return;

                    previewExecutor.Run();
                }
            }
        }
        #endregion
    }
}
