/*
 * Turns a variant table of keyed analysis values into a read-only snapshot of a PI AF Link batch
 * database analysis. Parse walks every entry once, converts each known key into its property and
 * traces a warning for any other key, so a later duplicate key overwrites an earlier one. Keys
 * that never appear leave the constructor defaults in place. Timestamps equal to the beginning of
 * PI time are also left null. Objects come only from Parse, because the constructor is private.
 */
namespace OSIsoft.PI.Net
{
    using System;
    using Diagnostics;

    // Holds information about the status of a PI AF Link batch database analysis.
    public class PIAFLinkBatchDatabaseAnalysisStatus
    {
        // No need to have a factory method as the AF SDK library does not create objects of this type.
        private PIAFLinkBatchDatabaseAnalysisStatus()
        {
            IsInProgress = false;
            // The -1 survives only when no BDBAnalysisPctComplete entry arrives, which lets
            // callers tell a missing percentage from a real 0.
            PercentComplete = -1;
            ReportPath = null;
            StartTime = null;
            EndTime = null;
            Status = null;
        }

        // Whether an analysis is in progress for the given PI AF Link element
        public bool IsInProgress { get; private set; }

        // The overall percent complete
        public int PercentComplete { get; private set; }

        // The number of events processed
        public uint EventsProcessed { get; private set; }

        // The path of the analysis report
        public string ReportPath { get; private set; }

        // The start time of the last analysis
        public DateTime? StartTime { get; private set; }

        // The end time of the last analysis
        public DateTime? EndTime { get; private set; }

        // The status of the last analysis
        public string Status { get; private set; }

        /// <summary>
        /// Members carry no explicit numbers, so they run from 0 (AnalysisNotStarted) to 15
        /// (AnalysisUnknownState) in declared order. Parse casts the raw number straight to this
        /// enum, so reordering members changes what a stored number means; for example, 3 maps to
        /// RebuildUnitIndexFinished. A number outside 0 to 15 still casts without error and gives
        /// an unnamed value.
        /// </summary>
        public enum BatchDatabaseAnalysisState
        {
            AnalysisNotStarted,
            ArchssShutdown,
            RebuildUnitIndexStarting,
            RebuildUnitIndexFinished,
            RebuildUnitIndexFailed,
            PtsStarting,
            PtsFinished,
            PtsFailed,
            PtsAborted,
            AnalysisInProgress,
            AnalysisAborted,
            AnalysisFinished,
            GetUnmappedIdentitiesStarting,
            GetUnmappedIdentitiesFinished,
            GetUnmappedIdentitiesFailed,
            AnalysisUnknownState,
        }

        /// <summary>
        /// Stays AnalysisNotStarted, the zero value, when the table has no BDBAnalysisProgressState
        /// entry.
        /// </summary>
        public BatchDatabaseAnalysisState State { get; private set; }

        internal static PIAFLinkBatchDatabaseAnalysisStatus Parse(IVariantTable variantTable)
        {
            if (variantTable == null)
            {
                return null;
            }

            var outputTable = new PIAFLinkBatchDatabaseAnalysisStatus();
            foreach (var entry in variantTable)
            {
                switch (entry.Key)
                {
                    case "BDBAnalysisProgress":
                        outputTable.Status = entry.Value.ToString();
                        break;

                    case "BDBAnalysisProgressState":
                        // Convert.ToUInt32 throws on a negative or non-numeric value, and that
                        // aborts the whole parse.
                        outputTable.State = (BatchDatabaseAnalysisState) Convert.ToUInt32(entry.Value);
                        break;

                    case "BDBAnalysisInProgress":
                        outputTable.IsInProgress = Convert.ToBoolean(entry.Value);
                        break;

                    case "BDBAnalysisPctComplete":
                        outputTable.PercentComplete = Convert.ToInt32(entry.Value);
                        break;

                    case "BDBAnalysisReport":
                        outputTable.ReportPath = entry.Value.ToString();
                        break;

                    case "BDBAnalysisStartTime":
                        // A value that is not a DateTime is skipped without a warning, and the
                        // beginning-of-PI-time value is treated as no start time.
                        if (entry.Value is DateTime dateTime)
                        {
                            if (dateTime != PIConstants.BeginningOfPiTime)
                            {
                                outputTable.StartTime = dateTime;
                            }
                        }

                        break;

                    case "BDBAnalysisEndTime":
                        if (entry.Value is DateTime d)
                        {
                            if (d != PIConstants.BeginningOfPiTime)
                            {
                                outputTable.EndTime = d;
                            }
                        }

                        break;

                    case "BDBAnalysisEventsProcessed":
                        // Stays 0 when the table has no BDBAnalysisEventsProcessed entry.
                        outputTable.EventsProcessed = Convert.ToUInt32(entry.Value);
                        break;

                    default:
                        // An unknown key does not stop parsing; it is only traced.
                        ExecutionTrace.TraceWarning("PIAFLinkBatchDatabaseAnalysis Parse",
                            "Unknown PIAFLinkBatchDatabaseAnalysis attribute found: " + entry.Key);
                        break;
                }
            }

            return outputTable;
        }

        public override string ToString()
        {
            return $"IsInProgress: {IsInProgress}; PercentComplete: {PercentComplete}";
        }
    }
}
