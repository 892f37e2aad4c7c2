/*
 * Polls the manager service for job statuses and turns each one into an ANProgressReport. Each
 * queued recalculation or backfilling job becomes a queue report with its progress and a name
 * built from its size, and each cancellation job becomes a cancel report that allows name updates
 * and keeps its job status. The reports and their IDs go to the base class, which raises both
 * events on the captured context.
 */
using OSIsoft.AN.WCF;
using System;
using System.Collections.Generic;

namespace OSIsoft.AN.Management
{
    internal class ANRecalculationProgressPoller : ANProgressPoller
    {
        private IANClientToManagerWCFContract _client;
        
        /// <summary>
        /// Uses a real threading timer; the internal constructor accepts any IANTimer.
        /// </summary>
        public ANRecalculationProgressPoller(IANClientToManagerWCFContract client) : this(client, new ANThreadingTimer())
        {
            
        }

        internal ANRecalculationProgressPoller(IANClientToManagerWCFContract client, IANTimer timer) : base(timer)
        {
            if (client == null)
            {
                throw new ArgumentNullException(nameof(client));
            }

            this._client = client;
        }

        protected override void Poll()
        {
            // The base constructor arms the timer before this class's constructor assigns _client,
            // so an early tick can reach Poll while _client is still null.
            if (this._client == null)
            {
                return;
            }

            GetJobStatusesResponse response = this._client.GetJobStatuses();
            List<ANProgressReport> reports = new List<ANProgressReport>();

            // A null status list from the service is treated as empty.
            foreach(JobStatus status in response.Statuses ?? Array.Empty<JobStatus>())
            {
                double progress = ComputeProgress(status.Counts, status.TotalCount);
                string message = GetOperationName(status.TotalCount, status.JobType);

                reports.Add(new ANProgressReport(message, status.Id, progress, status.SubmitTime, status.RequestedBy)
                { ReportType = ANProgressReport.Type.QueueRecalculationOrBackfilling});
            }

            foreach (CancellationJobStatus status in response.CancellationStauses ?? Array.Empty<CancellationJobStatus>())
            {
                // Cancel reports are keyed by the cancel job's ID, not the queued job's.
                reports.Add(new ANProgressReport(status.OperationName, status.CancelJobId, status.Progress,
                    status.SubmitTime, status.RequestedBy, true)
                { ReportType = ANProgressReport.Type.CancelRecalculationOrBackfilling, CancellationStatus = status });
            }

            // The response list holds the ID of every report built in this poll.
            base.OnUpdatesReceived(reports, System.Linq.Enumerable.Select(reports, a => a.OperationID));
        }

        /// <summary>
        /// Finished states count fully and InProgress counts half; e.g. total 10 with 4 Completed,
        /// 1 Error and 2 InProgress gives 100 * (4 + 1 + 0.5 * 2) / 10 = 60.
        /// </summary>
        private static double ComputeProgress(Dictionary<ANRecalculationStatus, Int32> stateCounts, int totalCount)
        {
            // Guards the division; an empty job shows 0 percent.
            if (totalCount == 0)
            {
                return 0.0;
            }

            // States missing from the dictionary count as 0, and states not read here, such as
            // queued ones, add nothing.
            int completeCount = stateCounts.GetValueOrDefault(ANRecalculationStatus.Completed);
            int errorCount = stateCounts.GetValueOrDefault(ANRecalculationStatus.Error);
            int warningCount = stateCounts.GetValueOrDefault(ANRecalculationStatus.Warning);
            int cancelCount = stateCounts.GetValueOrDefault(ANRecalculationStatus.Cancelled);
            int progressCount = stateCounts.GetValueOrDefault(ANRecalculationStatus.InProgress);
            double progress = 100.0 * (completeCount + errorCount + warningCount + cancelCount + 0.5 * progressCount) / totalCount;

            return progress;
        }

        private static string GetOperationName(int totalCount, ANJobTypeEnum jobType)
        {
            // Zero uses the plural text without a count, one the singular, and larger totals a
            // formatted count, e.g. 5 fills the count into P_RecalculatingNAnalyses.
            switch (totalCount)
            {
                case 0:
                    // Any job type other than Recalculate gets the backfilling text.
                    return jobType == ANJobTypeEnum.Recalculate
                            ? LocalizedResources.N_RecalculatingAnalyses
                            : LocalizedResources.N_BackfillingAnalyses;
                case 1:
                    return jobType == ANJobTypeEnum.Recalculate
                            ? LocalizedResources.N_RecalculatingAnalysis
                            : LocalizedResources.N_BackfillingAnalysis;
                default:
                    return jobType == ANJobTypeEnum.Recalculate
                            ? string.Format(LocalizedResources.P_RecalculatingNAnalyses, totalCount)
                            : string.Format(LocalizedResources.P_BackfillingNAnalyses, totalCount);
            }
        }
    }
}
