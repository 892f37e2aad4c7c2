using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.Linq;
using System.Runtime.Serialization;
using System.Security.Permissions;
using System.Threading;
using System.Threading.Tasks;

using OSIsoft.AF.Asset;
using OSIsoft.AF.Data;
using OSIsoft.AF.Diagnostics;
using OSIsoft.AF.Search;
using OSIsoft.AF.Support;
using OSIsoft.AF.Time;
using OSIsoft.AF.UnitsOfMeasure;
using OSIsoft.PI.Configuration;
using OSIsoft.PI.Net;

namespace OSIsoft.AF.PI
{
    public sealed partial class PIServer : AFObject,
                                           IAFNamedObject,
                                           Time.IAFTimeSource,
                                           IAFChangedEvent,
                                           ISerializable,
                                           IPIPersist,
                                           IComparable<PIServer>,
                                           IEquatable<PIServer>,
                                           Data.IBulkAnnotationSource
    {
        #region ... Methods ...

        internal static ArchiveMode ConvertAFRetrievalMode(AFRetrievalMode afmode)
        {
            switch (afmode)
            {
                // Each branch here is the inverse of a branch in ConvertArchiveMode, so these five
                // modes round-trip unchanged.
                case AFRetrievalMode.Auto: return ArchiveMode.Auto;
                case AFRetrievalMode.After: return ArchiveMode.Next;            // 3
                case AFRetrievalMode.AtOrAfter: return ArchiveMode.After;       // 1
                case AFRetrievalMode.AtOrBefore: return ArchiveMode.Before;     // -1
                case AFRetrievalMode.Before: return ArchiveMode.Previous;       // -3
                // Any unlisted AFRetrievalMode value is read as AtOrBefore.
                default: return ArchiveMode.Before;
            }
        }

        internal static AFRetrievalMode ConvertArchiveMode(ArchiveMode afmode)
        {
            switch (afmode)
            {
                case ArchiveMode.Previous: return AFRetrievalMode.Before;      // -3
                case ArchiveMode.Auto: return AFRetrievalMode.Auto;            // -2
                case ArchiveMode.Before: return AFRetrievalMode.AtOrBefore;    // -1
                // Interpolated becomes AtOrBefore, so converting back gives Before, not the
                // original mode.
                case ArchiveMode.Interpolated: return AFRetrievalMode.AtOrBefore; // 0
                case ArchiveMode.After: return AFRetrievalMode.AtOrAfter;      // 1
                case ArchiveMode.Next: return AFRetrievalMode.After;           // 3
                default: return AFRetrievalMode.AtOrBefore;
            }
        }

        internal static void CheckSingleSummaryResult(AFSummaryTypes summaryType, List<AFTime> resultTimes, bool bAutoTime, Dictionary<AFSummaryTypes, AFValues> results)
        {
            // With auto time, a good Maximum or Minimum keeps the timestamp of the extreme value
            // itself; every other case is stamped with the requested interval time.
            bool adjustTimes = (bAutoTime && (summaryType == AFSummaryTypes.Maximum || summaryType == AFSummaryTypes.Minimum));
            string exceptionMessage = String.Empty;
            int expectedResultCount = resultTimes.Count;
            AFValues summaryValues;
            results.TryGetValue(summaryType, out summaryValues);

            // Let's validate the results first
            if (summaryValues == null)
            {
                exceptionMessage = Properties.Resources.ERR_SUMMARY_TYPE_NOT_FOUND_IN_RESULTS;
            }
            else if (summaryValues.Count != resultTimes.Count)
            {
                // Return an error if results were not returned as expected
                exceptionMessage = CurrentCultureFormat(
                    Properties.Resources.ERR_SUMMARY_RESULT_COUNT_MISMATCH,
                    summaryValues.Count, expectedResultCount);
            }
            else
            {
                // Adjust timestamps as appropriate
                for (int t = 0; t < expectedResultCount; t++)
                {
                    // A bad value has no meaningful event time, so it always takes the requested
                    // time, even for Maximum or Minimum.
                    if (summaryValues[t].Status != AFValueStatus.Good)
                    {
                        // If an error occurred with the summary, set the time to the intended time
                        summaryValues[t].Timestamp = resultTimes[t];
                    }
                    else if (!adjustTimes)
                    {
                        summaryValues[t].Timestamp = resultTimes[t];
                    }
                }
            }

            // If an error was encountered, set all of the AFValues to bad
            if (!string.IsNullOrEmpty(exceptionMessage))
            {
                // We couldn't return anything useful, so return errors to all intervals requested
                summaryValues = new AFValues();
                // All replacement values share this one exception. For example, 3 requested times
                // against 2 returned values yields 3 bad values, each reporting the count
                // mismatch.
                Exception ex = new InvalidOperationException(exceptionMessage);
                foreach (AFTime time in resultTimes)
                {
                    #pragma warning disable 618
                    AFValue val = new AFValue(ex, time, null, AFValueStatus.Bad);
                    #pragma warning restore 618
                    summaryValues.Add(val);
                }

                // The dictionary is changed in place, so a missing entry is added and a short
                // entry is fully replaced.
                results[summaryType] = summaryValues;
            }
        }

        /// <summary>
        /// Converts the DynamicBulkRetrieve's range results to AFValues.
        /// </summary>
        /// <param name="inValues">DynamicBulkRetrieve's summary results to be converted.</param>
        /// <param name="summaryHelper">AFSummaryTypesHelper instance used for converting.</param>
        /// <param name="resultTimes">List of timestamps corresponding to the values in inValues.</param>
        /// <param name="bAutoTime">Indicates whether or not to adjust min/max timestamps.</param>
        /// <returns>A dictionary mapping each requested summary type to its results.</returns>
        internal static IDictionary<AFSummaryTypes, AFValues> ConvertSummaryResults(
            IEnumerable<PISummaryResultWrapper> inValues,
            AFSummaryTypesHelper summaryHelper,
            List<AFTime> resultTimes,
            bool bAutoTime)
        {
            bool xferUomValues;
            Dictionary<AFSummaryTypes, AFValues> summaryValues = summaryHelper.ConvertPISummaryResults(inValues, out xferUomValues);
            // When the helper sets xferUomValues, the results are returned as converted, with no
            // count check and no timestamp adjustment.
            if (!xferUomValues)
            {
                foreach(AFSummaryTypes summaryType in summaryHelper.OutputSummaryTypes)
                {
                    CheckSingleSummaryResult(summaryType, resultTimes, bAutoTime, summaryValues);
                }
            }

            return summaryValues;
        }

        /// <summary>
        /// Events Conversion from AFValues to MDA Data Structure.
        /// </summary>
        /// <param name="eventValues">Returns the list of values converted into events.</param>
        /// <param name="bufferOption">The buffer option to be used when communicating with the Server.</param>
        private static Events ConvertAFValuesToMDAEvents(IList<AFValue> values, AFUpdateOption option, ref AFErrors<AFValue> errors, out IList<AFValue> eventValues, AFBufferOption bufferOption)
        {
            // eventValues ends up holding exactly the values whose events were added, in input
            // order; failing values appear only in errors.
            eventValues = new List<AFValue>(values.Count);
            Events events = new Events();
            EventWriteMode mode = PIPoint.ConvertAFUpdateOption(option);

            foreach (AFValue val in values)
            {
                PIPoint pt = null;

                // Convert AFValue + AFUpdateOption to PIEvents needed for update
                try
                {
                    pt = val.PIPoint;
                }
                catch (Exception ex)
                {
                    // errors is created only on the first failure, so it stays null when every
                    // value converts.
                    LazyCollection.Get(ref errors);
                    errors.AddError(val, ex);
                    continue;
                }

                // No point on AFValue
                if (pt == null)
                {
                    Exception ex = new ArgumentException(Properties.Resources.ERR_VALUE_PIPoint_NOT_DEFINED);
                    LazyCollection.Get(ref errors);
                    errors.AddError(val, ex);
                    continue;
                }

                // Do security Check
                try
                {
                    // The security check runs before any event is built, so no events are produced
                    // for a point that cannot be written.
                    pt.CheckSecurityToWrite(bufferOption, nameof(ConvertAFValuesToMDAEvents));
                }
                catch (Exception ex)
                {
                    LazyCollection.Get(ref errors);
                    errors.AddError(val, ex);
                    continue;
                }

                // Convert AFValue to events
                try
                {
                    pt.PopulateMDAEventsForUpdates(val, mode, events);
                }
                catch (Exception ex)
                {
                    LazyCollection.Get(ref errors);
                    errors.AddError(val, ex);
                    continue;
                }

                eventValues.Add(val);
            }

            return events;
        }

        /// <summary>
        /// Events Conversion from AFValues to MDA Data Structure.
        /// </summary>
        /// <param name="eventValues">Returns the list of values converted into events.</param>
        /// <param name="bufferOption">The buffer option to be used when communicating with the Server.</param>
        private static Events ConvertAFValuesToMDAEventsForRangeReplace(AFTimeRange timeRange, IList<AFValues> values, ref AFErrors<AFValue> errors, out IList<AFValue> eventValues, AFBufferOption bufferOption)
        {
            // Each point may appear only once in a range replace. The first list for a point is
            // processed, and every later list for the same point is rejected whole.
            HashSet<PIPoint> uniquePtSet = new HashSet<PIPoint>();
            eventValues = new List<AFValue>(values.Count);
            Events events = new Events();

            // Create all the update commands
            foreach (AFValues vals in values)
            {
                PIPoint pt = null;

                // Convert AFValue + AFUpdateOption to PIEvents needed for update
                try
                {
                    pt = vals.PIPoint;
                }
                catch (Exception ex)
                {
                    if (AFETWTrace.IsErrorEnabled) { AFETWTrace.WriteError(ex); }
                    LazyCollection.Get(ref errors);
                    errors.AddErrors(vals, ex);
                    continue;
                }

                // No point on AFValue
                if (pt == null)
                {
                    Exception ex = new ArgumentException(Properties.Resources.ERR_VALUE_PIPoint_NOT_DEFINED);
                    if (AFETWTrace.IsErrorEnabled) { AFETWTrace.WriteError(ex); }
                    LazyCollection.Get(ref errors);
                    errors.AddErrors(vals, ex);
                    continue;
                }

                // The point is recorded before its security check, so a repeat is rejected even
                // when the first list for that point failed.
                if (!uniquePtSet.Add(pt))
                {
                    Exception ex = new ArgumentException(Properties.Resources.ERR_Duplicate_PIPoint_In_List_AFValues);
                    if (AFETWTrace.IsErrorEnabled) { AFETWTrace.WriteError(ex); }
                    LazyCollection.Get(ref errors);
                    errors.AddErrors(vals, ex);
                    continue;
                }

                // Check security
                try
                {
                    pt.CheckSecurityToWrite(bufferOption, nameof(ConvertAFValuesToMDAEventsForRangeReplace));
                }
                catch (Exception ex)
                {
                    if (AFETWTrace.IsErrorEnabled) { AFETWTrace.WriteError(ex); }
                    LazyCollection.Get(ref errors);
                    errors.AddErrors(vals, ex);
                    continue;
                }

                // Create a new set of events for each pt (cannot have duplicate point names in this event set)
                AFErrors<AFValue> ptErrors;
                IList<AFValue> ptEventValues;
                using (Events ptEvents = pt.ConvertAFValuesToMDAEventsForRangeReplace(timeRange, vals, out ptErrors, out ptEventValues))
                {
                    // Any error in a point's values drops that point's whole list, so a range is
                    // never partly replaced.
                    if (ptErrors != null && ptErrors.HasErrors)
                    {
                        LazyCollection.Get(ref errors);
                        errors.Add(ptErrors);
                        continue;
                    }



                    if (ptEvents != null)
                    {
                        // The events are moved into the combined set before ptEvents is disposed
                        // at the end of the using block.
                        ptEvents.MoveTo(events);
                        (eventValues as List<AFValue>).AddRange(ptEventValues);
                    }
                }

            }

            return events;
        }

        /// <summary>
        /// Creates an instance of a TaskFactory to be used when performing a bulk read.
        /// </summary>
        internal static TaskFactory CreateTaskFactoryForPIDataAccess(out LimitedConcurrencyLevelTaskScheduler scheduler)
        {
            // Every bulk read built on this factory runs at most 4 of its tasks at once; the
            // scheduler is handed back so the caller can reuse it for further factories or inspect
            // it.
            scheduler = new LimitedConcurrencyLevelTaskScheduler(4);
            return new TaskFactory(scheduler);
        }

            #endregion

            #region ... Properties ...

            /// <summary>
            /// Point names compare ordinally without regard to case.
            /// </summary>
            internal static StringComparer PointNameComparer { get; } = StringComparer.OrdinalIgnoreCase;

            #endregion

        #region ... Support structure for Alias collection ...
        internal class AFAliasList : IList<string>
        {
            PIServer _server;
            List<string> _items = new List<string>();

            internal AFAliasList(PIServer server)
            {
                _server = server;
            }

            #region IList<string> Members

            [DebuggerStepThrough]
            public int IndexOf(string item)
            {
                // This lookup is case-sensitive, unlike Contains and Remove, which ignore case.
                return _items.IndexOf(item);
            }

            public void Insert(int index, string item)
            {
                // Insert registers the alias with the parent collection only. Unlike Add, it
                // creates no directory entry and does not skip an existing alias.
                _server?.VerifyNotInReadOnlyMode(nameof(AFAliasList) + '.' + nameof(Insert));

                _items.Insert(index, item);
                if (_server != null && _server.ParentPIServersCollection != null)
                {
                    _server.ParentPIServersCollection.AddAlias(item,_server);
                }
            }

            public void RemoveAt(int index)
            {
                _server?.VerifyNotInReadOnlyMode(nameof(AFAliasList) + '.' + nameof(RemoveAt));

                // Going through Remove also drops the alias from the parent collection and the
                // directory provider, and repeats the read-only check.
                Remove(this[index]);
            }

            public string this[int index]
            {
                [DebuggerStepThrough]
                get { return _items[index]; }
                set
                {
                    _server?.VerifyNotInReadOnlyMode(nameof(AFAliasList) + @".set_Item");

                    // The old alias is removed first, so a new value that differs only in case is
                    // not taken for the old one.
                    string old = _items[index];
                    this.RemoveItem(old);
                    _items.Insert(index, value);
                    // The item is already placed at index, so AddItem must not append it again.
                    this.AddItem(value, addToList: false);
                }
            }

            #endregion

            #region ICollection<string> Members

            public void Add(string item)
            {
                _server?.VerifyNotInReadOnlyMode(nameof(AFAliasList) + '.' + nameof(Add));

                AddItem(item);
            }

            public void Clear()
            {
                _server?.VerifyNotInReadOnlyMode(nameof(AFAliasList) + '.' + nameof(Clear));

                ClearItems();
            }

            [DebuggerStepThrough]
            public bool Contains(string item)
            {
                // An alias counts as present when it matches while ignoring case; a null or empty
                // alias never does.
                return !string.IsNullOrEmpty(FindItem(item));
            }

            [DebuggerStepThrough]
            public void CopyTo(string[] array, int arrayIndex)
            {
                _items.CopyTo(array, arrayIndex);
            }

            public int Count
            {
                [DebuggerStepThrough]
                get { return _items.Count; }
            }

            public bool IsReadOnly
            {
                [DebuggerStepThrough]
                get { return _server.IsReadOnly; }
            }

            public bool Remove(string item)
            {
                _server?.VerifyNotInReadOnlyMode(nameof(AFAliasList) + '.' + nameof(Remove));

                return RemoveItem(item);
            }

            #endregion

            #region IEnumerable<string> Members

            [DebuggerStepThrough]
            public IEnumerator<string> GetEnumerator()
            {
                return _items.GetEnumerator();
            }

            #endregion

            #region IEnumerable Members

            [DebuggerStepThrough]
            System.Collections.IEnumerator System.Collections.IEnumerable.GetEnumerator()
            {
                return _items.GetEnumerator();
            }

            #endregion

            #region Helper methods

            private string FindItem(string item)
            {
                // This returns the stored spelling, so a removal deletes the exact entry even when
                // the caller's casing differs.
                return _items.Find(key => string.Equals(key, item, StringComparison.OrdinalIgnoreCase));
            }


            /// <summary>
            /// Adds an item to the local list and the ConnectionManager, if the given ConnectionKey exists.
            /// </summary>
            /// <param name="forceAdd">Specifies whether or not to add the item even if it already exists in the configuration.</param>
            /// <param name="addToProvider">Specifies whether the alias should be added to the configuration.</param>
            /// <param name="addToList">Specifies whether the alias should be added to the local list.</param>
            internal void AddItem(string item, bool ignoreErrors = false, bool forceAdd = false, bool addToProvider = true, bool addToList = true)
            {
                // With ignoreErrors, an alias already in the list is skipped and any failure is
                // swallowed. Without it, failures propagate and steps already done are not undone.
                try
                {
                    // Not to ignore errors (and hence to add the item against existing configuration but no provder
                    // changes, OR it is not contained in our own cache, but could be teh case 
                    // where it exists but is not in our cache because we loaded the configuration
                    // and the AFAliasList container as two different PIServer objects
                    if (!ignoreErrors || !Contains(item))
                    {
                        // No parent collection means no PIServers and no existing normal alias checking!
                        bool parentAdded = true;
                        if (_server != null && _server.ParentPIServersCollection != null)
                        {
                            // A false result from the parent stops the directory entry from being
                            // created, but the local list is still updated.
                            parentAdded = _server.ParentPIServersCollection.AddAlias(item, _server, ignoreErrors, forceAdd);
                        }

                        if (parentAdded && addToProvider)
                        {
                            // The connection is looked up by the internal key, because the name or
                            // an alias may not identify it uniquely.
                            var connection = PIServersGlobal.GetConnection(_server.ConnectionKey); // Use internal key, not Name or Alias
                            // Must have a connection to copy from
                            if (connection != null)
                            {
                                var server = PIServersGlobal.GetServer(connection);
                                // The alias points at the registered server's name when one is
                                // known, otherwise at the connection's own path.
                                var serviceName = server != null ? server.Name : connection.ServerPath;

                                var alias = new ConnectionEntity();
                                alias.Name = item;

                                // The service id and binding are copied so the alias reaches the
                                // same service as the original connection.
                                alias.ServiceUid = connection.ServiceUid;
                                alias.ServerPath = serviceName;
                                alias.Binding = connection.Binding;
                                PIServersGlobal.PIDirectoryProvider.AddAlias(alias);
                            }
                        }

                        // This check is case-sensitive, so only an exact duplicate is kept out of
                        // the list.
                        if (addToList && !_items.Contains(item))
                        {
                            _items.Add(item);
                        }
                    }
                }

                catch (Exception)
                {
                    // Errors are swallowed only when the caller asked to ignore them.
                    if (!ignoreErrors)
                        throw;
                }
            }

            internal bool RemoveItem(string item, bool force = false)
            {
                bool success = false;
                // First find if the item is contained in our own collection
                // If it fails, then we can return immediately without sending remove provider message
                success = _items.Remove(FindItem(item));
                // Nothing else happens unless the alias was in the local list. The parent's result
                // is not checked, so the local removal stands even if the parent keeps the alias.
                if (success && _server != null && _server.ParentPIServersCollection != null)
                {
                    // Need to ensure both the PIServer internal and PIServers (if the parent exists) are removed
                    // A false result from parent means PIServers wasn't able to remove the alias, but internally
                    // the item still was removed.
                    _server.ParentPIServersCollection.RemoveAlias(item);
                }

                // Let the PIDirectoryProvider remove the alias only when the item was removed from the local list
                // and the force flag is not turned on
                if (!force && success && PIServersGlobal.PIDirectoryProvider != null)
                {
                    // force leaves the stored directory entry in place and removes the alias only
                    // from memory.
                    PIServersGlobal.PIDirectoryProvider.RemoveAlias(item);
                }
                return success;
            }

            internal void ClearItems(bool force = false)
            {
                if (_items.Count > 0)
                {
                    // Let the PIDirectoryProvider remove the aliases only when the force flag is not turned on.
                    if (!force && PIServersGlobal.PIDirectoryProvider != null)
                    {
                        // The directory entries are removed before the list is cleared, because
                        // the loop reads the list.
                        foreach (var item in _items)
                        {
                            PIServersGlobal.PIDirectoryProvider.RemoveAlias(item);
                        }
                    }
                    _items.Clear();
                    if (_server != null && _server.ParentPIServersCollection != null)
                    {
                        // The parent drops every alias of this server at once, rather than one
                        // call per item.
                        _server.ParentPIServersCollection.ClearAliases(_server);
                    }
                }
            }

            #endregion
        }
        #endregion

        #region ... Support Structures for Iterator ...
        internal enum PISubsystem
        {
            Base = 1,
            Archive = 2,
            Snapshot = 3,
            Network = 4,
            Update = 5,
            Message = 6,
            Backup = 7,
            SQL = 8,
            Batch = 9,
            Recalculator = 10,
            Totalizer = 11,
            License = 13,
            AFLink = 14
        }
        
        private class PIServerError
        {
            private DateTime _timeoutExpiration;

            internal Exception Error { get; private set; }

            internal PIServerError(DateTime errorTime, Exception ex)
            {
                // The error counts as expired 60 seconds after errorTime. Expiry is checked
                // against UtcNow, so errorTime must be in UTC or the window shifts by the local
                // offset.
                _timeoutExpiration = errorTime.AddSeconds(60);
                Error = ex;
            }

            internal bool HasTimeoutExpired()
            {
                return (DateTime.UtcNow >= _timeoutExpiration);
            }
        }
        #endregion

        #region ... Support structures for Subscriber ...
        private sealed class Unsubscriber : IDisposable
        {
            private readonly PIServer _subscribedServer;

            public Unsubscriber(PIServer server)
            {
                _subscribedServer = server;
            }

            // Removes the subscriber
            public void Dispose()
            {
                // The server is handed this instance, so it can tell which subscription to drop.
                _subscribedServer.Unsubscribe(this);
            }
        }

        #endregion

        #region ... Support Structure for Limiting Concurrency ...

        /// <summary>
        /// Provides a task scheduler that ensures a maximum concurrency level while
        /// running on top of the ThreadPool.
        /// </summary>
        internal class LimitedConcurrencyLevelTaskScheduler : TaskScheduler
        {
            /// <summary>Whether the current thread is processing work items.</summary>
            [ThreadStatic]
            private static bool _currentThreadIsProcessingItems;
            /// <summary>The maximum concurrency level allowed by this scheduler.</summary>
            private readonly int _maxDegreeOfParallelism;
            /// <summary>The list of tasks to be executed.</summary>
            private readonly LinkedList<Task> _tasks = new LinkedList<Task>(); // protected by lock(_tasks)
            /// <summary>The number of delegates currently queued or running.</summary>
            private int _delegatesQueuedOrRunning; // protected by lock(_tasks)

            /// <summary>Initializes an instance of the LimitedConcurrencyLevelTaskScheduler class.</summary>
            /// <param name="maxDegreeOfParallelism">The maximum degree of parallelism provided by this scheduler.</param>
            public LimitedConcurrencyLevelTaskScheduler(int maxDegreeOfParallelism)
            {
                // A limit below 1 would let queued tasks wait forever, since no worker could ever
                // be started.
                if (maxDegreeOfParallelism < 1) throw new ArgumentOutOfRangeException(nameof(maxDegreeOfParallelism));
                _maxDegreeOfParallelism = maxDegreeOfParallelism;
            }

            /// <summary>Queues a task to the scheduler.</summary>
            /// <param name="task">The task to be queued.</param>
            protected sealed override void QueueTask(Task task)
            {
                // Add the task to the list of tasks to be processed.  If there aren't enough
                // delegates currently queued or running to process tasks, schedule another.
                lock (_tasks)
                {
                    _tasks.AddLast(task);
                    // A new thread-pool worker is started only while fewer than the maximum are
                    // active; otherwise the task waits in the list and an active worker's loop
                    // picks it up.
                    if (_delegatesQueuedOrRunning < _maxDegreeOfParallelism)
                    {
                        ++_delegatesQueuedOrRunning;
                        NotifyThreadPoolOfPendingWork();
                    }
                }
            }

            /// <summary>
            /// Informs the ThreadPool that there's work to be executed for this scheduler.
            /// </summary>
            private void NotifyThreadPoolOfPendingWork()
            {
                // The worker does not capture the caller's ExecutionContext, so tasks here run
                // without the queuing thread's logical call context.
                ThreadPool.UnsafeQueueUserWorkItem(_ =>
                {
                    // Note that the current thread is now processing work items.
                    // This is necessary to enable inlining of tasks into this thread.
                    _currentThreadIsProcessingItems = true;
                    try
                    {
                        // Process all available items in the queue.
                        while (true)
                        {
                            Task item;
                            lock (_tasks)
                            {
                                // When there are no more items to be processed,
                                // note that we're done processing, and get out.
                                if (_tasks.Count == 0)
                                {
                                    // Decrementing in the same lock as the empty check ensures
                                    // that a task queued now either sees a free slot and starts a
                                    // worker, or is seen by this loop; it is never left with no
                                    // worker.
                                    --_delegatesQueuedOrRunning;
                                    break;
                                }

                                // Get the next item from the queue
                                item = _tasks.First.Value;
                                _tasks.RemoveFirst();
                            }

                            // Execute the task we pulled out of the queue
                            base.TryExecuteTask(item);
                        }
                    }
                    // We're done processing items on the current thread
                    finally { _currentThreadIsProcessingItems = false; }
                }, null);
            }

            /// <summary>Attempts to execute the specified task on the current thread.</summary>
            /// <param name="task">The task to be executed.</param>
            /// <returns>Whether the task could be executed on the current thread.</returns>
            protected sealed override bool TryExecuteTaskInline(Task task, bool taskWasPreviouslyQueued)
            {
                // If this thread isn't already processing a task, we don't support inlining
                if (!_currentThreadIsProcessingItems) return false;

                // If the task was previously queued, remove it from the queue
                if (taskWasPreviouslyQueued)
                    // Try to run the task.
                    return TryDequeue(task) && TryExecuteTask(task);
                else
                    return TryExecuteTask(task);
            }

            /// <summary>Attempts to remove a previously scheduled task from the scheduler.</summary>
            /// <param name="task">The task to be removed.</param>
            /// <returns>Whether the task could be found and removed.</returns>
            protected sealed override bool TryDequeue(Task task)
            {
                // Inlining calls this before running a queued task, so the task runs once; if a
                // worker has already taken it, the removal fails and the inline run is refused.
                lock (_tasks) return _tasks.Remove(task);
            }

            /// <summary>Gets the maximum concurrency level supported by this scheduler.</summary>
            public sealed override int MaximumConcurrencyLevel { get { return _maxDegreeOfParallelism; } }

            /// <summary>Gets an enumerable of the tasks currently scheduled on this scheduler.</summary>
            /// <returns>An enumerable of the tasks currently scheduled.</returns>
            protected sealed override IEnumerable<Task> GetScheduledTasks()
            {
                bool lockTaken = false;
                try
                {
                    // This never waits for the lock; when it is busy, NotSupportedException
                    // signals that the list cannot be produced now.
                    Monitor.TryEnter(_tasks, ref lockTaken);
                    if (lockTaken)
                        return _tasks;
                    else
                        throw new NotSupportedException();
                }
                finally
                {
                    if (lockTaken) Monitor.Exit(_tasks);
                }
            }
        }

        #endregion

        #region ... Support Structure for RetryWrapperParams ...

        internal class RetryWrapperParams<T> where T : class
        {
            #region ... Properties ...
            public int ResultIndex { get; set; }
            public T[] ResultArray { get; set; }
            public Action<int> Action { get; set; }

            #endregion

            public static void RetryWrapper(object objectParam)
            {
                RetryWrapperParams<T> args = objectParam as RetryWrapperParams<T>;

                const int maxRetryCount = 5; // 5 times
                int retryCount = 0;
                bool shouldRetry = true;
                // A call gets at most 5 attempts. Only timeouts and the one status code below are
                // retried; on the fifth such failure the error is stored in the result slot.
                while (shouldRetry && retryCount < maxRetryCount)
                {
                    try
                    {
                        // A successful call leaves ResultArray untouched here; this method only
                        // writes the slot at ResultIndex when it gives up.
                        args.Action.Invoke(args.ResultIndex);
                        shouldRetry = false;
                    }
                    catch (PITimeoutException timeoutEx)
                    {
                        retryCount++;
                        if (retryCount == maxRetryCount)
                        {
                            args.ResultArray[args.ResultIndex] = args.WrapException(timeoutEx, args);
                            shouldRetry = false;
                        }

                    }
                    catch (PIException piEx)
                    {
                        // This status code is retried like a timeout. Any other PI error is stored
                        // at once without a further attempt.
                        if (piEx.StatusCode == -10735)
                        {
                            retryCount++;
                            if (retryCount == maxRetryCount)
                            {
                                args.ResultArray[args.ResultIndex] = args.WrapException(piEx, args);
                                shouldRetry = false;
                            }
                        }
                        else
                        {
                            args.ResultArray[args.ResultIndex] = args.WrapException(piEx, args);
                            shouldRetry = false;
                        }

                    }
                    catch (Exception ex) // generic errors
                    {
                        // Errors other than PI errors are never retried.
                        args.ResultArray[args.ResultIndex] = args.WrapException(ex, args);
                        shouldRetry = false;
                    }
                }
            }

            public virtual T WrapException(Exception ex, RetryWrapperParams<T> args)
            {
                // The base class has no error value to build, so any wrapper that does not
                // override this rethrows from RetryWrapper instead of filling the slot.
                throw ex;
            }
        }

        internal class RetryWrapperParamsForPointListByPoint<T> : RetryWrapperParams<T> where T : class
        {
            #region ... Properties ...
            public List<PIPoint> PointList { get; set; }
            public AFTime RequestTime { get; set; }
            public AFSummaryTypes SummaryTypes { get; set; }
            #endregion

            public override T WrapException(Exception ex, RetryWrapperParams<T> args)
            {
                RetryWrapperParamsForPointListByPoint<T> argsForPointListByPoint = args as RetryWrapperParamsForPointListByPoint<T>;
                if (argsForPointListByPoint == null)
                {
                    // The base call throws, so the static wrapping below only runs when args is of
                    // this type.
                    base.WrapException(ex, args);
                }

                return WrapExceptionStatic(ex, argsForPointListByPoint);
            }

            public static T WrapExceptionStatic(Exception ex, RetryWrapperParamsForPointListByPoint<T> argsForPointListByPoint)
            {
                // The single bad value is tied to the point at ResultIndex, so each slot in the
                // result array reports the point it was read for.
                Type type = typeof(T);

                AFValue val =
#pragma warning disable 618 // Suppress obsolete warning - since we should not be using this in replacement code
                    new AFValue(ex, argsForPointListByPoint.RequestTime, null, AFValueStatus.Bad);
#pragma warning restore 618

                AFValues values = new AFValues();
                values.Add(val);

                // associate the item retrieved from PointList with the corresponding AFValues
                values.PIPoint = argsForPointListByPoint.PointList[argsForPointListByPoint.ResultIndex];
                // Only AFValues and the two summary dictionary shapes get an error result; any
                // other T gets null in its slot.
                if (type == typeof(AFValues))
                    return values as T;

                else if (type == typeof(IDictionary<AFSummaryTypes, AFValues>))
                    return AFSummaryTypesHelper.PackageErrorValues(argsForPointListByPoint.SummaryTypes, values) as T;

                else if (type == typeof(IDictionary<AFSummaryTypes, AFValue>))
                    return AFSummaryTypesHelper.PackageErrorValue(argsForPointListByPoint.SummaryTypes, val) as T;

                return null;
            }
        }

        internal class RetryWrapperParamsForPointListByTime<T> : RetryWrapperParams<T> where T : class
        {
            #region ... Properties ...
            public PIPointList PointList { get; set; }
            public IList<AFTime> RequestTimes { get; set; }
            #endregion

            public override T WrapException(Exception ex, RetryWrapperParams<T> args)
            {
                RetryWrapperParamsForPointListByTime<T> argsForPointListByTime = args as RetryWrapperParamsForPointListByTime<T>;
                if (argsForPointListByTime == null)
                {
                    base.WrapException(ex, args);
                }

                return WrapExceptionStatic(ex, argsForPointListByTime);
            }

            public static T WrapExceptionStatic(Exception ex, RetryWrapperParamsForPointListByTime<T> argsForPointListByTime)
            {
                Type type = typeof(T);

                AFValues valuesForPoints = new AFValues();
                foreach (PIPoint pt in argsForPointListByTime.PointList)
                {
                    #pragma warning disable 618 // Suppress obsolete warning - since we should not be using this in replacement code
                    // Every point in the list gets its own bad value, all stamped with the one
                    // request time at ResultIndex.
                    AFValue val = new AFValue(ex, argsForPointListByTime.RequestTimes[argsForPointListByTime.ResultIndex], null, AFValueStatus.Bad);
                    #pragma warning restore 618

                    val.PIPoint = pt;
                    valuesForPoints.Add(val);
                }

                // Only AFValues gets an error result; any other T gets null.
                if (type == typeof(AFValues))
                    return valuesForPoints as T;

                return null;
            }
        }

        internal class RetryWrapperParamsForPointByTime<T> : RetryWrapperParams<T> where T : class
        {
            #region ... Properties ...
            public PIPoint Point { get; set; }
            public IList<AFTime> RequestTimes { get; set; }
            #endregion

            public override T WrapException(Exception ex, RetryWrapperParams<T> args)
            {
                RetryWrapperParamsForPointByTime<T> argsForPointByTime = args as RetryWrapperParamsForPointByTime<T>;
                if (argsForPointByTime == null)
                {
                    base.WrapException(ex, args);
                }

                return WrapExceptionStatic(ex, argsForPointByTime);
            }

            public static T WrapExceptionStatic(Exception ex, RetryWrapperParamsForPointByTime<T> argsForPointByTime)
            {
                Type type = typeof(T);

                #pragma warning disable 618 // Suppress obsolete warning - since we should not be using this in replacement code
                // The bad value carries the request time for this slot and is bound to Point, so
                // the error lands where the value would have been.
                AFValue val = new AFValue(ex, argsForPointByTime.RequestTimes[argsForPointByTime.ResultIndex], null, AFValueStatus.Bad);
                #pragma warning restore 618

                val.PIPoint = argsForPointByTime.Point;
                // Only AFValue gets an error result; any other T gets null.
                if (type == typeof(AFValue))
                    return val as T;

                return null;
            }
        }
        #endregion

        #region ... Support Structures for Point Creation ...

        private struct AttrTypeInfo
        {
            public TypeCode tc;
            public bool ignoreEmptyValue;
        }

        private delegate TResult CreateOrUpdatePIPointsDelegate<T1, T2, TOut1, out TResult>(T1 input1, T2 input2, out TOut1 output);

        #endregion
    }

    #region ... Support Structures for PointList Processing ...

    /// <summary>
    /// Represents an unresolved PI point.
    /// </summary>
    internal class UnresolvedPiPoint
    {
        internal string piPointName;
        internal List<UnresolvedColumn> Columns { get; set; }

        internal UnresolvedPiPoint(string piPointName, List<UnresolvedColumn> columns)
        {
            this.piPointName = piPointName;
            // A null column list becomes an empty one, so Columns is never null straight after
            // construction.
            this.Columns = columns ?? new List<UnresolvedColumn>();
        }

        internal UnresolvedPiPoint(string piPointName)
            : this(piPointName, null)
        { }
    }

    /// <summary>
    /// Represents a NodeName-NodeValue-BlankAsSpace Tuple corresponding to a Column element in the PI Server's PIPointCreateOrUpdateObjs.xsd, used when managing PI Points from NetworkEntry.
    /// <remarks>
    /// For example, this class is used to access/represent elements such as:
    /// <PIPointCreateOrUpdateObj nodeName="PI Point">
    ///     <Columns>
    ///		    <Column nodeName="pointSource">AFLongTermTest</Column>
    ///         <Column nodeName="pointType" ignoreEmptyValue="true"></Column>
    ///     </Columns>
    /// </PIPointCreateOrUpdateObj>
    /// </remarks>
    /// </summary>
    internal class UnresolvedColumn
    {
        internal string nodeName, nodeValue;
        internal bool ignoreEmptyValue;

        public UnresolvedColumn(string nodeName, string nodeValue, bool ignoreEmptyValue)
        {
            this.nodeName = nodeName;
            this.nodeValue = nodeValue;
            this.ignoreEmptyValue = ignoreEmptyValue;
        }
    }

    #endregion



    #region Events monitoring point changes on PIServers
    /// <summary>
    /// Helper class defining the PIServer and the list of its point changes.
    /// </summary>
    internal sealed class ServerPointChanges
    {
        public PIServer Server { get; }
        public IList<PIPointChangeInfo> PointChanges { get; }

        public ServerPointChanges(PIServer server, IList<PIPointChangeInfo> pointChanges)
        {
            Server = server;
            PointChanges = pointChanges;
        }
    }
    #endregion
}
