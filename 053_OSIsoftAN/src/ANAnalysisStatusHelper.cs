using NLog;
using NLog.Fluent;
using OSIsoft.AF;
using OSIsoft.AF.Analysis;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Security;

namespace OSIsoft.AN
{
    /// <summary>
    /// Bulk status helpers that fall back to per-analysis calls and gather per-analysis errors
    /// instead of throwing.
    /// </summary>
    internal static class ANAnalysisStatusHelper
    {
        private static readonly Logger _Logger = LogManager.GetCurrentClassLogger();

        private const int RefreshChunkSize = 10000;
        private const int MaxRetryCount = 3;

        /// <summary>
        /// Retrieves the status of the analyses from AF and returns for each analysis whether its status changed.
        /// </summary>
        /// <param name="analyses"></param>
        /// <returns></returns>
        public static IList<bool> GetStatus(IList<AFAnalysis> analyses)
        {
            // Statuses are captured before the AF call so a change can be detected afterwards;
            // null or deleted entries read as 255.
            var beforeStatus = analyses.Select(a => GetStatusSafe(a)).ToArray();

            try
            {
                // Failures are only logged; any analysis whose status did not refresh reports
                // false.
                AFAnalysis.GetStatus(analyses);
            }
            catch (Exception ex)
            {
                _Logger.Debug(ex, "Error retrieving status from AF for {0} analyses", analyses.Count);
            }

            var changes = new bool[analyses.Count];
            for (int i = 0; i < analyses.Count; i++)
            {
                changes[i] = GetStatusSafe(analyses[i]) != beforeStatus[i];
            }

            return changes;
        }

        /// <summary>
        /// Updates the status of the analyses in an efficient manner. If the bulk operation fails, it tries operation individually.
        /// If only a subset of operation succeeds, it returns the successful operations in AFKeyedResults.
        /// </summary>
        /// <param name="analyses"></param>
        /// <param name="targetStatus"></param>
        /// <returns></returns>
        public static AFKeyedResults<AFAnalysis, bool> SetStatus(IList<AFAnalysis> analyses, AFStatus targetStatus)
        {
            // Duplicate analyses in the list share one entry, keeping the first status read.
            Dictionary<AFAnalysis, AFStatus> oldStatus = new Dictionary<AFAnalysis, AFStatus>(analyses.Count);

            foreach (var analysis in analyses)
            { 
                oldStatus[analysis] = GetStatusSafe(analysis);
            }

            IList<AFAnalysis> successfulAnalyses = null;
            var results = new AFKeyedResults<AFAnalysis, bool>(analyses.Count);

            try
            {
                AFAnalysis.SetStatus(analyses, targetStatus);
                // A bulk call that does not throw counts as success for every analysis; the actual
                // change is checked further down.
                successfulAnalyses = analyses;
                _Logger.Debug("Successully set status {0} for {1} analyses", successfulAnalyses.Count, analyses.Count);
            }
            catch (SecurityException ex)
            {
                // After a security failure, analyses without readable write access get the
                // exception recorded, and the bulk call is retried on the rest.
                var analysesWithWritePermissions = new List<AFAnalysis>(analyses.Count);
                foreach (var analysis in analyses)
                {
                    if (CanWriteSafe(analysis))
                    {
                        analysesWithWritePermissions.Add(analysis);
                    }
                    else
                    {
                        results.AddError(analysis, ex);
                    }
                }

                try
                {
                    AFAnalysis.SetStatus(analysesWithWritePermissions, targetStatus);
                    successfulAnalyses = analysesWithWritePermissions;
                    _Logger.Debug("Successully set status {0} for {1} analyses", successfulAnalyses.Count, analyses.Count);
                }
                catch (Exception)
                {
                    // When the retry also fails, successfulAnalyses stays null, so the
                    // verification loop below is skipped and SetStatusIndividually records the
                    // results.
                    SetStatusIndividually(analysesWithWritePermissions, targetStatus, oldStatus, results);
                }
            }
            catch (Exception)
            {
                SetStatusIndividually(analyses, targetStatus, oldStatus, results);
            }

            // Verify that the status have indeed changed.
            if (successfulAnalyses != null)
            {
                // Only analyses whose status differs from before are reported true; for example,
                // one already at targetStatus gets no entry.
                foreach (var analysis in successfulAnalyses)
                {
                    if (GetStatusSafe(analysis) != oldStatus[analysis])
                    {
                        results.AddResult(analysis, true);
                    }
                }
            }

            return results;
        }

        /// <summary>
        /// Refresh analysis member variables in a bulk operation. Will do individual refreshing if the server is too old to support bulk comamnds. 
        /// </summary>
        public static void RefreshAnalyses(PISystem piSystem, IEnumerable<AFAnalysis> analyses)
        {
            // The list of failures is dropped; failures are only logged.
            TryRefreshAnalyses(piSystem, analyses, out var failedAnalysesIgnored);
        }

        /// <summary>
        /// Refresh analysis member variables in a bulk operation. Will do individual refreshing if the server is too old to support the bulk commmand.
        /// </summary>
        public static bool TryRefreshAnalyses(PISystem piSystem, IEnumerable<AFAnalysis> analyses, out IList<AFAnalysis> failedAnalyses) =>
             TryRefreshAnalyses(piSystem, analyses, out failedAnalyses, RefreshChunkSize);

        /// <summary>
        /// Refresh analysis member variables in a bulk operation. Will do individual refreshing if the server is too old to support bulk commmand. Then with a specified chunk size.
        /// </summary>
        internal static bool TryRefreshAnalyses(PISystem piSystem, IEnumerable<AFAnalysis> analyses, out IList<AFAnalysis> failedAnalyses, int chunkSize = RefreshChunkSize)
        {
            failedAnalyses = null;

            // Null analyses are skipped. A failed bulk refresh of one chunk falls back to
            // refreshing each analysis in that chunk with retries, while the other chunks stay on
            // the bulk path.
            foreach (var chunk in analyses.Where(analysis => analysis != null).ChunkBy(chunkSize)) 
            {
                try
                {
                    piSystem.Refresh(chunk);
                }
                catch
                {
                    foreach (var analysis in chunk)
                    {
                        if (ANOperationHelper.InvokeWithRetry(() => analysis.Refresh(), MaxRetryCount) == false)
                        {
                            if (failedAnalyses == null)
                            {
                                failedAnalyses = new List<AFAnalysis>();
                            }

                            failedAnalyses.Add(analysis);
                        }
                    }
                }
            }

            if (failedAnalyses != null)
            {
                // The analyses sequence is enumerated again here, so a lazy source is evaluated a
                // second time.
                _Logger.Error().Message($"Failed to refresh {failedAnalyses.Count()}/{analyses.Count()} analyses.")
                       .WriteThrottled(typeof(ANAnalysisStatusHelper));
            }

            // True only if every non-null analysis refreshed.
            return failedAnalyses == null;
        }

        /// <summary>
        /// Sets the status of analyses individually. 
        /// </summary>
        /// <param name="analyses"></param>
        /// <param name="targetStatus"></param>
        /// <param name="oldStatus"></param>
        /// <param name="results"></param>
        static void SetStatusIndividually(IList<AFAnalysis> analyses, AFStatus targetStatus, Dictionary<AFAnalysis, AFStatus> oldStatus, AFKeyedResults<AFAnalysis, bool> results)
        {
            foreach (var analysis in analyses)
            {
                try
                {
                    analysis.SetStatus(targetStatus);

                    if (GetStatusSafe(analysis) != oldStatus[analysis])
                    { 
                        results.AddResult(analysis, true);
                    }
                }
                catch (Exception ex)
                {
                    results.AddError(analysis, ex);
                }
            }

            // results.Count includes entries added before this call, such as those from the
            // security filter.
            _Logger.Debug("Set status individually for {0} analyses and with errors for {1} analyses", results.Count, results.Errors?.Count);
        }

        /// <summary>
        /// Get the status of an analysis and return the status value 255 if the analysis is null or deleted.
        /// </summary>
        /// <param name="analysis"></param>
        /// <returns></returns>
        static AFStatus GetStatusSafe(AFAnalysis analysis)
        {
            // None serves as a sentinel, so null or deleted analyses compare equal to
            // each other both before and after.
            return analysis != null && !analysis.IsDeleted ? analysis.Status : AFStatus.None;
        }

        /// <summary>
        /// Return false if there is an error accessing security info or no write access is stated.
        /// </summary>
        static bool CanWriteSafe(AFAnalysis analysis)
        {
            try
            {
                // Any exception while reading security returns false, which routes the analysis to
                // the error list.
                return analysis.Security.CanWrite;
            }
            catch
            {
                return false;
            }
        }
    }
}
