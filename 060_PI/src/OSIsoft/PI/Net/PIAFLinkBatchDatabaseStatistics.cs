namespace OSIsoft.PI.Net
{
    using System;
    using Diagnostics;

    // Holds information about batch migrations and their event frames (e.g., the status of the last migration).
    public class PIAFLinkBatchDatabaseStatistics
    {
        // No need to have a factory method as the AF SDK library does not create objects of this type.
        private PIAFLinkBatchDatabaseStatistics()
        {
        }

        // The path to the batch report
        public string ReportPath { get; private set; }

        // The overall migration status.
        public BatchDatabaseMigrationState State { get; private set; }

        // The overall migration status (a formatted, user-friendly version of Progress and State)
        public string Status { get; private set; }

        // The overall number of batch event frames
        public uint BatchEventFrameCount { get; private set; }

        // The overall number of unit batch event frames
        public uint UnitBatchEventFrameCount { get; private set; }

        // The overall number of sub-batch event frames
        public uint SubbatchEventFrameCount { get; private set; }

        // The overall number of campaign event frames
        public uint CampaignEventFrameCount { get; private set; }

        // The overall total number of event frames
        public uint TotalEventFrameCount { get; private set; }

        // The overall number of batch events
        public uint BatchEventCount { get; private set; }

        // The overall number of unit batch events
        public uint UnitBatchEventCount { get; private set; }

        // The overall number of sub-batch events
        public uint SubbatchEventCount { get; private set; }

        // The overall number of campaign events
        public uint CampaignEventCount { get; private set; }

        // The overall total number of events
        public uint TotalEventCount { get; private set; }

        // The migration's availability state
        public BatchDatabaseMigrationAvailability Availability { get; private set; }

        /// <summary>
        /// Returns null for a null table. Every property missing from the table keeps its default:
        /// null strings, zero counts, and zero-valued enums.
        /// </summary>
        internal static PIAFLinkBatchDatabaseStatistics Parse(IVariantTable variantTable)
        {
            if (variantTable == null)
            {
                return null;
            }

            var outputTable = new PIAFLinkBatchDatabaseStatistics();
            foreach (var entry in variantTable)
            {
                switch (entry.Key)
                {
                    case "BDB2EFReportFilePath":
                        outputTable.ReportPath = entry.Value.ToString();
                        break;

                    case "BDB2EFMigrationState":
                        // The cast accepts any integer, so an unlisted server code becomes an
                        // unnamed State value instead of failing.
                        outputTable.State = (BatchDatabaseMigrationState) Convert.ToInt32(entry.Value);
                        break;

                    case "BDB2EFCurrentMigrationStatus":
                        outputTable.Status = entry.Value.ToString();
                        break;

                    case "BDB2EFBatchEventFrameCount":
                        // Counts are unsigned, so a negative value throws OverflowException during
                        // conversion and the parse stops.
                        outputTable.BatchEventFrameCount = Convert.ToUInt32(entry.Value);
                        break;

                    case "BDB2EFUnitBatchEventFrameCount":
                        outputTable.UnitBatchEventFrameCount = Convert.ToUInt32(entry.Value);
                        break;

                    case "BDB2EFSubbatchEventFrameCount":
                        outputTable.SubbatchEventFrameCount = Convert.ToUInt32(entry.Value);
                        break;

                    case "BDB2EFCampaignEventFrameCount":
                        outputTable.CampaignEventFrameCount = Convert.ToUInt32(entry.Value);
                        break;

                    case "BDB2EFTotalEventFrameCount":
                        outputTable.TotalEventFrameCount = Convert.ToUInt32(entry.Value);
                        break;

                    case "BDB2EFBatchEventCount":
                        outputTable.BatchEventCount = Convert.ToUInt32(entry.Value);
                        break;

                    case "BDB2EFUnitBatchEventCount":
                        outputTable.UnitBatchEventCount = Convert.ToUInt32(entry.Value);
                        break;

                    case "BDB2EFSubbatchEventCount":
                        outputTable.SubbatchEventCount = Convert.ToUInt32(entry.Value);
                        break;

                    case "BDB2EFCampaignEventCount":
                        outputTable.CampaignEventCount = Convert.ToUInt32(entry.Value);
                        break;

                    case "BDB2EFTotalEventCount":
                        // TotalEventCount is read as given and is not checked against the sum of
                        // the per-kind counts.
                        outputTable.TotalEventCount = Convert.ToUInt32(entry.Value);
                        break;
                    case "BDB2EFBDBAvailability":
                        // Availability is cast without range checking, just like State.
                        outputTable.Availability = (BatchDatabaseMigrationAvailability) Convert.ToInt32(entry.Value);
                        break;

                    default:
                        // Unknown keys are logged and ignored, so the server can add attributes
                        // without breaking this parser.
                        ExecutionTrace.TraceWarning("PIAFLinkBatchDatabaseMigration Parse",
                            "Unknown PIAFLinkBatchDatabaseMigration attribute found: " + entry.Key);
                        break;
                }
            }

            return outputTable;
        }

        public override string ToString()
        {
            return $"ReportPath: {ReportPath}; State: {State}; Status: {Status}";
        }
    }
}
