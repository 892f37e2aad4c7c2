using NLog;
using OSIsoft.AF;
using OSIsoft.AF.Analysis;
using OSIsoft.AF.Time;
using OSIsoft.AN.Service;
using OSIsoft.AN.WCF;
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Linq;
using System.ServiceModel.Security;
using System.Threading.Tasks;

namespace OSIsoft.AN.UI
{
    /// <summary>
    /// A single-instance class that contains all the code related to backfilling from VIA for creating async workers to do the work.
    /// </summary>
    internal class ANRecalculationServant
    {
        /// <summary>
        /// The maximum ANServiceVersion currently supported by this assembly.
        /// </summary>
        internal static readonly ANServiceVersion MaxServiceVersion = System.Enum.GetValues(typeof(ANServiceVersion)).Cast<ANServiceVersion>().Max<ANServiceVersion>();
        private static readonly Logger _Logger = LogManager.GetCurrentClassLogger();
        // PI time-value series have a 0 baseline, while .NET uses 1/1/0001 as a baseline.
        // Adding 1 day to AFTime.MinValue gives us an AFTime that has the same value as the Minimum PI Time in .NET DateTime terms.
        // This is the minimum required by PI to contain values so setting this as the start time accounts for all the PI Time-series
        private static readonly DateTime PITimeOffset = AFTime.MinValue.UtcTime.AddDays(1);

        // Constructor
        public ANRecalculationServant(IANClientToManagerWCFContract client) : this(client, new ANAsyncWorker<RecalculationAsyncWorkerArguments>()) { }

        public ANRecalculationServant(IANClientToManagerWCFContract client, IANAsyncWorker<RecalculationAsyncWorkerArguments> worker)
        {
            _client = client;
            _backgroundWorker = worker;
            // The handler is attached once per instance and never detached, so the worker keeps
            // this servant reachable for as long as the worker is alive.
            _backgroundWorker.WorkCompletedForeground += BackgroundWorker_WorkCompletedForeground;
        }

        /// <summary>
        /// The WorkCompleted event indicates that the work has been completed and returns the RecalculationAsyncWorkerArguments via the RecalculationAsyncWorkerArguments object.
        /// </summary>
        public event EventHandler<RecalculationAsyncWorkerArguments> WorkCompleted;

        /// <summary>
        /// #1 regroup items by efoutput
        /// A. items recalculate together with same output type
        /// B. EF items, replace mode all on
        /// C. non-EF items, replace mode selectable
        /// </summary>
        public static List<ANValidatedRecalculationSet> GroupByOutput(ObservableCollection<ANRecalculationItemViewModel> analyses)
        {
            var recalcList = new List<ANValidatedRecalculationSet>();
            var efList = new List<ANValidatedRecalculationSet>();
            // The items are split first by effective output type and then, for non event frame
            // output, by their own Mode, so each set sent to the service has a single output type
            // and a single mode.
            foreach (IGrouping<AFAnalysisOutputType, ANRecalculationItemViewModel> group in analyses.GroupBy(item => ANRecalculationHelper.GetEffectiveAnalysisOutput((AFAnalysis)item.Analysis.AFObject)))
            {
                if (group.Key.Equals(AFAnalysisOutputType.EventFrame))
                {//always add event frame analysis as a group
                    // The set is built with the IDs of every item in the group, but only items
                    // marked IsValid get a time range, so an invalid item is named in the set
                    // without any range to recalculate.
                    var ef = new ANValidatedRecalculationSet(group.Select(a => a.Analysis.ID).ToList())
                    {
                        TimeSearchMode = ANRecalculationTimeSearchMode.None,
                        Mode = ANRecalculationMode.ReplaceArchiveData
                    };

                    // add valid items
                    foreach (var item in group.Where(item => item.IsValid))
                    {
                        ef.AddRecalculationItem(item.Analysis.ID, item.TimeRange);
                    }

                    efList.Add(ef);
                }
                else
                {
                    // Each distinct Mode chosen in the view models becomes its own set. For
                    // example, three items set to Replace and two set to Additive make two sets.
                    foreach (var modeGroup in group.GroupBy(item => item.Mode))
                    {
                        var items = new ANValidatedRecalculationSet(modeGroup.Select(a => a.Analysis.ID).ToList())
                        {
                            TimeSearchMode = ANRecalculationTimeSearchMode.None,
                            Mode = modeGroup.Key// use replace mode defined for each group
                        };

                        // add valid items
                        foreach (var item in modeGroup.Where(item => item.IsValid))
                        {
                            items.AddRecalculationItem(item.Analysis.ID, item.TimeRange);
                        }

                        recalcList.Add(items);
                    }
                }
            }

            // add event frame sets AFTER other groups to be consistent with PB1
            // for the use case where a user opens the recalculation drawer without changing anything.
            recalcList.AddRange(efList);

            return recalcList;
        }

        /// <summary>
        /// group analyses by output type and recalculation mode
        /// </summary>
        public static List<ANValidatedRecalculationSet> GroupByOutput(IEnumerable<IANAnalysisViewable> analyses, ANServiceVersion version, AFTimeRange timeRange, RecalculationMode mode, bool recalDep=false)
        {
            var peSets = new List<ANValidatedRecalculationSet>();
            // Analyses whose AFObject is null are passed on as null, and handling them is left to
            // GroupAndOrderByEffectiveOutput.
            foreach (IGrouping<AFAnalysisOutputType, AFAnalysis> group in ANRecalculationHelper.GroupAndOrderByEffectiveOutput(analyses.Select(a => (AFAnalysis)a.AFObject != null ? (AFAnalysis)a.AFObject : null)))
            {
                var items = new ANValidatedRecalculationSet(group.Select(a => a.ID).ToList())
                {
                    Mode = GetSupportedMode(version, group.Key.Equals(AFAnalysisOutputType.EventFrame), mode == RecalculationMode.Replace),
                    TimeSearchMode = ANRecalculationTimeSearchMode.None,
                    BoundaryType = ANRecalculationBoundaryType.IncludeBoth,
                    RecalculateDependentAnalyses = recalDep
                };

                // Every analysis in the group gets the same time range, since this overload takes
                // a single range for all of them.
                foreach (var a in group.Select(a => a.ID))
                {
                    items.AddRecalculationItem(a, timeRange);
                }
                peSets.Add(items);
            }
            return peSets;
        }

        /// <summary>
        /// This method determines if any EF analyses have been selected.
        /// </summary>
        public static bool AreEFItemsSelected(IEnumerable<IANAnalysisViewable> analyses)
        {
            if (analyses != null)
            {
                foreach (IANObject analysis in analyses)
                {
                    var a = analysis.AFObject as AFAnalysis;
                    if (ANRecalculationHelper.GetEffectiveAnalysisOutput(a).Equals(AFAnalysisOutputType.EventFrame))
                    {
                        return true;
                    }
                }
            }

            return false;
        }

        /// <summary>
        /// This method retuns version number
        /// </summary>
        public Task<ANServiceVersion?> GetVersionAsync()
        {
            // Any failure, including a missing client, turns into a null version instead of a
            // faulted task.
            return Task.Run<ANServiceVersion?>(() =>
            {
                try
                {
                    return _client.GetServiceStatus().EffectiveServiceVersion;
                }
                catch
                {
                    return null;
                }
            });
        }


        /// <summary>
        /// This method gets a list of RecalculationItems that have been validated to fit within a certain time range or edge cases around the min/max times.
        /// This method does validation with the startTime set to January 2, 0001.  If you need more precise control on the start time you can use the
        /// overloaded method.  It sets _lastWorkItemCookie to the cookie of most recent task queued to the worker object.  This is done so that
        /// even if there are pending validation tasks (or any other queued tasks) those work items can
        /// get cancelled because we don't really care about the results anymore.  The only response we care about is one that has _lastWorkItemCookie
        /// as its cookie.
        /// </summary>
        public void GetRecalculationSetListWithValidationAsync(IEnumerable<IANAnalysisViewable> analyses)
        {
            GetRecalculationSetListWithValidationAsync(analyses, PITimeOffset);
        }

        /// <summary>
        /// This method gets a list of RecalculationItems that have been validated to fit within a certain time range or edge cases around the min/max times.  This method does validation
        /// with a start time equal to one day after minimum time so that backfilling can't be done over periods of time that underflow(happen before) PI's minimum		/// storage time
        /// range. It sets _lastWorkItemCookie to the cookie of most recent task queued to the worker object. This is done so that
        /// even if there are pending validation tasks (or any other queued tasks) those work items can
        /// get cancelled because we don't really care about the results anymore.  The only response we care about is one that has _lastWorkItemCookie
        /// as its cookie.  Note: This function was created to eliminate atomicity issues where the same instance could be executing multiple validations by different invocations all trying
        /// to set the same field _lastWorkItemCookie.
        /// </summary>
        public void GetRecalculationSetListWithValidationAsync(IEnumerable<IANAnalysisViewable> analyses, DateTime startTime)
        {
            // Only the cookie of the most recent validation or load is kept, and
            // BackgroundWorker_WorkCompletedForeground drops any non-queue result whose cookie is
            // lower, so an older request that finishes late never overwrites a newer one.
            _lastWorkItemCookie = _backgroundWorker.SetNextWorkToProcessAsync(() =>
            {
                ANServiceVersion version;
                if (IsServiceRunning(out version))
                {
                    var arguments = new RecalculationAsyncWorkerArguments { TaskType = RecalculationAsyncWorkerTaskType.LoadAnalyses };
                    try
                    {
                        var list = new List<ANValidatedRecalculationSet>();
                        Tuple<bool, string> errorTuple = null;
                        // Analyses are grouped by the mode the service version supports, and one
                        // service call is made per group. With a mix of event frame and other
                        // output on Version4, that means two calls, one for Replace and one for
                        // Conditional.
                        foreach (var grouping in analyses.GroupBy(a => GetSupportedMode(version, a.AnalysisVerifier.HasEventFrameOutput)))
                        {
                            var criteria = new ANRecalculationTriggerDataContract(grouping.Select(a => a.ID), AFIdentity.Analysis)
                            {
                                StartTime = startTime,
                                EndTime = ANDateTimeHelperFunctions.GetCurrentUTCTime(),
                                Mode = grouping.Key,
                                TimeSearchMode = ANRecalculationTimeSearchMode.MaximalRange,
                                BoundaryType = ANRecalculationBoundaryType.BruteForce
                            };
                            // A group with no IDs is skipped so the service is never called with
                            // empty criteria.
                            if (criteria.IDs.Any())
                            {
                                ANValidatedRecalculationSetList ret = _client.GetAnalysesToBeRecalculated(criteria);
                                list.AddRange(ret.Items);
                                if (ret.ErrorWithReason != null)
                                {
                                    // Only the last error from the per-group calls is kept; an
                                    // earlier group's error is overwritten if a later group also
                                    // reports one.
                                    errorTuple = ret.ErrorWithReason;
                                }
                            }
                        }
                        arguments.RecalculationSetList = new ANValidatedRecalculationSetList(list);
                        arguments.RecalculationSetList.ErrorWithReason = errorTuple;
                        return arguments;
                    }
                    catch (SecurityAccessDeniedException)
                    {
                        arguments.Error = LocalizedResources.ERR_NOT_AUTHORIZED_TO_BACKFILL;
                    }
                    catch (Exception ex)
                    {
                        arguments.Error = ex.Message;
                    }
                    return arguments;
                }
                // The result is still tagged LoadAnalyses, so the cookie filter applies to it and
                // a stale failure to connect is dropped as well.
                return new RecalculationAsyncWorkerArguments { TaskType = RecalculationAsyncWorkerTaskType.LoadAnalyses, Error = LocalizedResources.E_FailedToConnectToService };
            });
        }

        /// <summary>
        /// This method verifies the proposed time range for the given analyses and returns the validated RecalculationItems.
        /// It sets _lastWorkItemCookie to the cookie of most recent task queued to the worker object.  This is done so that
        /// even if there are pending validation tasks (or any other queued tasks) those work items can
        /// get cancelled because we don't really care about the results anymore.  The only response we care about is one that has _lastWorkItemCookie
        /// as its cookie.
        /// </summary>
        public void ValidateTimeRangesAsync(IList<IANAnalysisViewable> analyses, DateTime startTime, DateTime endTime, bool replaceMode)
        {
            _lastWorkItemCookie = _backgroundWorker.SetNextWorkToProcessAsync(() =>
            {
                var arguments = new RecalculationAsyncWorkerArguments { TaskType = RecalculationAsyncWorkerTaskType.VerifyTimeRange };
                ANServiceVersion version;
                if (IsServiceRunning(out version))
                {
                    try
                    {
                        var list = new List<ANValidatedRecalculationSet>();
                        Tuple<bool, string> errorTuple = null;
                        foreach (var grouping in analyses.GroupBy(a => GetSupportedMode(version, a.AnalysisVerifier.HasEventFrameOutput, replaceMode)))
                        {
                            var criteria = new ANUnvalidatedRecalculationSet(grouping.Select(a => a.ID).ToList())
                            {
                                SearchCriteria = new ANRecalculationSearchCriteria
                                {
                                    TimeSearchMode = ANRecalculationTimeSearchMode.None,
                                    ProposedStartTime = startTime,
                                    ProposedEndTime = endTime,
                                    Mode = grouping.Key // use mode defined within each group
                                }
                            };
                            // Each group is validated against the same proposed start and end, but
                            // with its own resolved mode.
                            var ret = _client.VerifyAnalysesForRecalculation(criteria);
                            list.AddRange(ret.Items);
                            if (ret.ErrorWithReason != null)
                            {
                                // As with loading, only the last group's error survives in
                                // errorTuple.
                                errorTuple = ret.ErrorWithReason;
                            }
                        }
                        arguments.RecalculationSetList = new ANValidatedRecalculationSetList(list);
                        arguments.RecalculationSetList.ErrorWithReason = errorTuple;
                        return arguments;
                    }
                    catch (SecurityAccessDeniedException)
                    {
                        arguments.Error = LocalizedResources.ERR_NOT_AUTHORIZED_TO_BACKFILL;
                    }
                    catch (Exception ex)
                    {
                        arguments.Error = ex.Message;
                    }
                    return arguments;
                }
                arguments.Error = LocalizedResources.E_FailedToConnectToService;
                return arguments;
            });
        }

        /// <summary>
        /// This method queues multiple analyses (and their validated time ranges) for recalculation in one call.
        /// </summary>
        public void QueueValidatedAnalysesForRecalculationAsync(ObservableCollection<ANRecalculationItemViewModel> analyses, bool trackJob, string requestingUser)
        {
            _backgroundWorker.SetNextWorkToProcessAsync(() =>
            {
                try
                {
                    var list = GroupByOutput(analyses);
                    var listObj = new ANValidatedRecalculationSetList(list) { CreateJobTracker = trackJob, RequestingUser = requestingUser };
                    // This passes true because GroupByOutput here does not need the service
                    // version, so the service status has not been checked yet in this task.
                    return QueueAnalysesForRecalculationInternal(listObj, true);
                }
                catch (Exception ex)
                {
                    var arguments = new RecalculationAsyncWorkerArguments { TaskType = RecalculationAsyncWorkerTaskType.QueueAnalyses, Error = ex.Message };
                    return arguments;
                }
            });
        }

        /// <summary>
        /// This method queues multiple analyses (and the same time range of each analysis) for recalculation in one call.
        /// </summary>
        public void QueueAnalysesForRecalculationAsync(IEnumerable<IANAnalysisViewable> analyses, AFTimeRange timeRange, RecalculationMode mode, bool trackJob, string requestingUser, bool recalDep = false)
        {
            // Nothing is queued for an empty selection, so WorkCompleted is not raised in that
            // case.
            if (!analyses.Any())
            {
                return;
            }
            _backgroundWorker.SetNextWorkToProcessAsync(() =>
            {
                ANServiceVersion version;
                if (IsServiceRunning(out version))
                {
                    try
                    {
                        var list = GroupByOutput(analyses, version, timeRange, mode, recalDep);
                        var listObj = new ANValidatedRecalculationSetList(list)
                        {
                            CreateJobTracker = trackJob,
                            RequestingUser = requestingUser
                        };
                        // This passes false because IsServiceRunning was already checked just
                        // above, and calling it again would mean one more status round trip.
                        return QueueAnalysesForRecalculationInternal(listObj, false);
                    }
                    catch (Exception ex)
                    {
                        return new RecalculationAsyncWorkerArguments { TaskType = RecalculationAsyncWorkerTaskType.QueueAnalyses, Error = ex.Message };
                    }
                }
                return new RecalculationAsyncWorkerArguments { TaskType = RecalculationAsyncWorkerTaskType.QueueAnalyses, Error = LocalizedResources.E_FailedToConnectToService };
            });
        }

        /// <summary>
        /// This method asynchronously cancels analyses (if in appropriate state) provided by input parameter.
        /// </summary>
        /// <param name="analyses">The analyses that need to be cancelled if in appropriate action state.</param>
        public void CancelAnalysesForRecalculationAsync(IEnumerable<IANAnalysisViewable> analyses)
        {
            if (analyses.Any())
            {
                // analyses is read again when the task runs, so it is enumerated twice, once here
                // and once on the worker; the sequence has to give the same items both times.
                _backgroundWorker.SetNextWorkToProcessAsync(() => CancelAnalysesForRecalculationInternal((IANClientToManagerWCFContract proxy) => proxy.CancelRecalculationForAnalyses(analyses.Select(a => a.ID))));
            }
        }

        /// <summary>
        /// This method queues multiple analyses (based on search criteria and same time range for each analysis) for recalculation in one call.
        /// </summary>
        public void QueueAnalysesForRecalculationAsync(ANSearchCriteria criteria, AFTimeRange timeRange, RecalculationMode mode, bool trackJob, string requestingUser, bool recalDep = false)
        {
            if (criteria == null)
            {
                return;
            }
            // Every RecalculationMode other than Replace, Remove included, is mapped to Additive
            // here before the version check.
            ANRecalculationMode recalMode = mode.Equals(RecalculationMode.Replace) ? ANRecalculationMode.ReplaceArchiveData : ANRecalculationMode.NoArchiveData;
            _backgroundWorker.SetNextWorkToProcessAsync(() =>
            {
                ANServiceVersion version;
                if (IsServiceRunning(out version))
                {
                    //backward compatible
                    if (recalMode == ANRecalculationMode.NoArchiveData && version >= ANServiceVersion.Analysis2015R2)
                    {
                        // recalMode is a captured local, so this change stays in place for the
                        // rest of this one queued task only; each call to the method gets its own
                        // copy.
                        recalMode = ANRecalculationMode.FillGapsForSingleOutput;
                    }

                    var recalCriteria = new ANRecalculationCriteria(criteria)
                    {
                        TimeRange = timeRange,
                        Mode = recalMode,
                        EFOutputMode = ANRecalculationMode.ReplaceArchiveData,
                        TimeSearchMode = ANRecalculationTimeSearchMode.None,
                        BoundaryType = ANRecalculationBoundaryType.IncludeBoth,
                        CreateJobTracker = trackJob,
                        RequestingUser = requestingUser,
                        RecalculateDependentAnalyses = recalDep
                    };
                   return QueueAnalysesForRecalculationInternal(recalCriteria, false);
                }
                return new RecalculationAsyncWorkerArguments { TaskType = RecalculationAsyncWorkerTaskType.QueueAnalyses, Error = LocalizedResources.E_FailedToConnectToService };
            });
        }

        /// <summary>
        /// This method cancels items from queue if found.
        /// </summary>
        /// <param name="criteria">The search criteria to search the queue for analyses that need to be cancelled.</param>
        public void CancelAnalysesForRecalculationAsync(ANSearchCriteria criteria)
        {
            if (criteria != null)
            {
                _backgroundWorker.SetNextWorkToProcessAsync(() => CancelAnalysesForRecalculationInternal((IANClientToManagerWCFContract proxy) => proxy.CancelRecalculationForSearchCriteria(criteria)));
            }
        }

        /// <summary>
        /// This method queues an analysis for recalculation (used in the auto-backfill scenario).
        /// </summary>
        public Guid? QueueAnalysisForRecalculation(Guid analysisId, ANRecalculationMode mode, AFTimeRange range, bool recalculateDependent=false)
        {
            // This runs synchronously on the caller's thread, without the worker or the cookie. It
            // returns null when the service is not running, and exceptions from the queue call
            // reach the caller.
            ANServiceVersion version;
            if (IsServiceRunning(out version))
            {
                var item = new ANValidatedRecalculationSet(analysisId) { Mode = mode, RecalculateDependentAnalyses = recalculateDependent };
                // The set is put in the list before its range is added; this depends on the list
                // holding that same set object.
                var list = new ANValidatedRecalculationSetList(new ANValidatedRecalculationSet[] { item });
                item.AddRecalculationItem(analysisId, range);
                return _client.QueueAnalysesForRecalculation(list, false).JobId;
            }
            return null;
        }

        /// <summary>
        /// Gets the version of the service that supports the given service status and requested recalculation mode.
        /// </summary>
        /// <param name="version">The version of the service the application is working with.</param>
        /// <param name="hasEFOutput">Indicates whether the analysis has EF output (older client does not have this info)</param>
        /// <param name="replaceMode">The requested recalculation mode.</param>
        /// <returns>The resolved recalculation mode that is supported by the specified ANServiceVersion.</returns>
        private static ANRecalculationMode GetSupportedMode(ANServiceVersion version, bool hasEFOutput, bool replaceMode = false)
        {
            // When the version is Unavailable the mode is left to the service as Auto instead of
            // guessing what it supports.
            if (version == ANServiceVersion.Unavailable) return ANRecalculationMode.Auto;
            // Event frame analyses always get Replace from Version2 on, whatever replaceMode says,
            // so event frame sets never run in additive or conditional mode against a service that
            // can replace them.
            if (hasEFOutput && version >= ANServiceVersion.Analysis2014R2) return ANRecalculationMode.ReplaceArchiveData;
            // if we don't know whether the analysis has EF output, use conditional when possible
            if (version >= ANServiceVersion.Analysis2015R2 && replaceMode) return ANRecalculationMode.ReplaceArchiveData;
            if (version >= ANServiceVersion.Analysis2015R2) return ANRecalculationMode.FillGapsForSingleOutput;
            return ANRecalculationMode.NoArchiveData;
        }

        /// <summary>
        /// This method cancels analysis for recalculation.
        /// </summary>
        private RecalculationAsyncWorkerArguments CancelAnalysesForRecalculationInternal(System.Func<IANClientToManagerWCFContract, CancelRecalculationResponse> cancellationFunction)
        {
            ANServiceVersion version;
            if (IsServiceRunning(out version))
            {
                // Bulk cancellation is refused below Version8 with a localized error, and the
                // service is not called.
                if (version < ANServiceVersion.Analysis2018)
                {
                    return new RecalculationAsyncWorkerArguments { TaskType = RecalculationAsyncWorkerTaskType.CancelAnalyses, Error = LocalizedResources.InvalidAnalysisServiceVersionForBulkRecalculationCancellation };
                }
                try
                {
                    var response = cancellationFunction(_client);
                    var arguments = new RecalculationAsyncWorkerArguments { TaskType = RecalculationAsyncWorkerTaskType.CancelAnalyses, CancelResponse = response };
                    return arguments;
                }
                catch (Exception ex)
                {
                    var arguments = new RecalculationAsyncWorkerArguments { TaskType = RecalculationAsyncWorkerTaskType.CancelAnalyses, Error = ex.Message };
                    return arguments;

                }
            }
            else
            {
                return new RecalculationAsyncWorkerArguments { TaskType = RecalculationAsyncWorkerTaskType.CancelAnalyses, Error = LocalizedResources.E_FailedToConnectToService };
            }
        }

        /// <summary>
        /// This method queues analyses (via the recalculation search criteria) internal method.
        /// </summary>
        private RecalculationAsyncWorkerArguments QueueAnalysesForRecalculationInternal(ANRecalculationCriteria recalcCriteria, bool checkServiceStatus)
        {
            ANServiceVersion version;
            if (checkServiceStatus && !IsServiceRunning(out version))
            {
                return new RecalculationAsyncWorkerArguments { TaskType = RecalculationAsyncWorkerTaskType.QueueAnalyses, Error = LocalizedResources.E_FailedToConnectToService };
            }
            try
            {
                var ret = _client.QueueRecalculation(recalcCriteria);
                // The criteria path cannot know how many analyses match before the service runs,
                // so QueueCount is reported as 0.
                var arguments = new RecalculationAsyncWorkerArguments { TaskType = RecalculationAsyncWorkerTaskType.QueueAnalyses, QueueCount = 0, QueueResponse = ret };
                return arguments;
            }
            catch (SecurityAccessDeniedException)
            {
                var arguments = new RecalculationAsyncWorkerArguments { TaskType = RecalculationAsyncWorkerTaskType.QueueAnalyses, Error = LocalizedResources.ERR_NOT_AUTHORIZED_TO_BACKFILL };
                return arguments;
            }
            catch (Exception ex)
            {
                var arguments = new RecalculationAsyncWorkerArguments { TaskType = RecalculationAsyncWorkerTaskType.QueueAnalyses, Error = ex.Message };
                return arguments;
            }
        }

        /// <summary>
        /// This method queues analyses (via the recalculation set list) internal method.
        /// </summary>
        private RecalculationAsyncWorkerArguments QueueAnalysesForRecalculationInternal(ANValidatedRecalculationSetList list, bool checkServiceStatus)
        {
            ANServiceVersion version;
            if (checkServiceStatus && !IsServiceRunning(out version))
            {
                return new RecalculationAsyncWorkerArguments { TaskType = RecalculationAsyncWorkerTaskType.QueueAnalyses, Error = LocalizedResources.E_FailedToConnectToService };
            }
            try
            {
                // The count is the total number of time ranges across all sets, not the number of
                // analyses; a set with three valid items counts as three.
                var count = list.Items.Sum(item => item.RecalculationItems.Count);
                var ret = _client.QueueAnalysesForRecalculation(list, true);
                var arguments = new RecalculationAsyncWorkerArguments { TaskType = RecalculationAsyncWorkerTaskType.QueueAnalyses, QueueCount = count, QueueResponse = ret };
                return arguments;
            }
            catch (SecurityAccessDeniedException)
            {
                var arguments = new RecalculationAsyncWorkerArguments { TaskType = RecalculationAsyncWorkerTaskType.QueueAnalyses, Error = LocalizedResources.ERR_NOT_AUTHORIZED_TO_BACKFILL };
                return arguments;
            }
            catch (Exception ex)
            {
                var arguments = new RecalculationAsyncWorkerArguments { TaskType = RecalculationAsyncWorkerTaskType.QueueAnalyses, Error = ex.Message };
                return arguments;
            }
        }


        /// <summary>
        /// The main work completed event handler for the Analysis Service Recalculation async helper.
        /// This is the only ANRecalculationServant async worker that has the option to do work in the foreground
        /// so we do different things based on whether or not the task executed was a queue or a verify.  If its a verify
        /// we don't rip out the work items based on how many "yield" executions (work items being executed out of order) we've been through.
        /// This is necessary for the case where we have executions come back from the foreground thread out of order (and we at least want to honor the executions in the correct
        /// order for the set of those).
        /// </summary>
        private void BackgroundWorker_WorkCompletedForeground(object sender, WorkCompleteEventArgs<RecalculationAsyncWorkerArguments> e)
        {
            // Queue results are never dropped by cookie, because queue calls do not update
            // _lastWorkItemCookie and every queue outcome has to reach the user even when a
            // validation was started after it.
            if (e.CompletedWork.TaskType != RecalculationAsyncWorkerTaskType.QueueAnalyses)
            {
                // Recalculation Validation or component addition operations.
                if (e.Cookie < _lastWorkItemCookie)
                { // we don't ever want to deal with these work items it was just waiting to timeout on the client or was just waiting for progress, but its not interesting anymore.
                    return;
                }
            }

            // The handler is copied to a local first so that a subscriber removed between the null
            // check and the call cannot cause a null reference.
            EventHandler<RecalculationAsyncWorkerArguments> handler = WorkCompleted;
            if (handler != null)
            {
                handler(this, e.CompletedWork);
            }
        }

        /// <summary>
        /// This method determines if the service is running.
        /// </summary>
        private bool IsServiceRunning(out ANServiceVersion version)
        {
            version = ANServiceVersion.Unavailable;
            bool isRunning = false;
            // A null client counts as not running and reports the version as Unavailable.
            if (_client != null)
            {
                try
                {
                    var statusContract = _client.GetServiceStatus();
                    // The version is read only after the status, so a failure to get the status
                    // leaves the version as Unavailable.
                    isRunning = statusContract.ServiceState.Status == ANServiceRunningStatus.Running;
                    version = statusContract.EffectiveServiceVersion;
                    _Logger.Debug("Service version:{0}", version.ToString());
                }
                catch (Exception ex)
                {
                    isRunning = false;
                    _Logger.Error(ex);
                }
            }
            return isRunning;
        }

        int _lastWorkItemCookie;
        IANAsyncWorker<RecalculationAsyncWorkerArguments> _backgroundWorker;
        IANClientToManagerWCFContract _client;
    }
}
