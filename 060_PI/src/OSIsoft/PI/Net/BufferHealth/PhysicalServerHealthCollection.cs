/*
 * Exposes one physical server's buffer health counters as statistics keyed by
 * PhysicalServerBufferHealth. The constructor makes two native calls in order. The first, on the
 * table handle, yields the server ID, any health issues and the handle of the counters table; the
 * second reads every counter from that handle in one go. Each raw long is converted to its stored
 * form (seconds or milliseconds to TimeSpan, 1 to true, integers to enums, a timestamp through
 * PITimestamp) and added under its key, which has a native display name. Lookups, Contains,
 * enumeration and Count all read the same PIStatistics store.
 */
namespace OSIsoft.PI.Net.BufferHealth
{
    using System;
    using System.Collections;
    using System.Collections.Generic;
    using System.Linq;
    using Configuration;

    public class PhysicalServerHealthCollection :
        IReadOnlyCollection<PIStatistic<PhysicalServerBufferHealth>>,
        IPIStatisticCollection<PhysicalServerBufferHealth>
    {
        /// <summary>
        /// This is null when the first native call returned no issues pointer, and Issues then
        /// returns null.
        /// </summary>
        private readonly List<BufferHealthIssue> _issues;
        /// <summary>
        /// Holds what the counters call reported in its last output, as converted by PIStatistics.
        /// </summary>
        private readonly IReadOnlyList<PIStatistic<PhysicalServerBufferHealth>> _unknownEntries;
        /// <summary>
        /// Relies on the static DisplayNames, which the type initializer fills before any instance
        /// field initializer runs, even though it is declared lower down.
        /// </summary>
        private readonly PIStatistics<PhysicalServerBufferHealth> _stats = new PIStatistics<PhysicalServerBufferHealth>(DisplayNames);

        internal unsafe PhysicalServerHealthCollection(VariantTable variantTable)
        {
            sbyte* server;
            IntPtr ptr;
            // serverCountersPtr starts as the table handle and is overwritten by the call below
            // with the counters handle, which the second native call needs. That call must
            // therefore come after this one.
            var serverCountersPtr = variantTable.Pointer;
            UnsafeNativeMethods.BufferHealth.GetPhysicalServer(serverCountersPtr, out server, out serverCountersPtr, out ptr);
            // The ID comes from the first call's string output, before the issues and counters are
            // read.
            ServerID = PIString.FromSBytePointer(server);
            // A zero issues pointer means there is no issue table. Nothing is wrapped, and _issues
            // stays null rather than becoming an empty list.
            if (ptr != IntPtr.Zero)
            {
                using (var variant = new VariantTable(ptr))
                {
                    // Each issue table is converted while the wrapper is alive, and ToList
                    // finishes before the using block disposes it.
                    _issues = variant.Select(item => new BufferHealthIssue((VariantTable)item.Value)).ToList();
                }
            }

            // All 34 counters are received as long, whatever their final stored type.
            long status;
            long modeIndex;
            long trialEventsPerSend;
            long trialEventsPerSecond;
            long optimizedEventsPerSend;
            long optCheckTimer;
            long lastOptimizedLowestEventsPending;
            long lastOptimizedLowestQueueFileCount;
            long errorRecoveryMode;
            long timerToRestart;
            long optimizationStep;
            long eventsPerSendUpperLimit;
            long isConnected;
            long isSendingOk;
            long isSendingEnabled;
            long isStopped;
            long isQueueEnabled;
            long queueCapacity;
            long lastSuccessfulSend;
            long pointWithPostError;
            long totalQueueWrites;
            long totalQueueWritesExclusive;
            long totalEventsSent;
            long totalSnapshotPosts;
            long totalQueuedEvents;
            long queueWriteErrors;
            long queueFileCount;
            long queueResetFolderCount;
            long postCurrentEventsPerSend;
            long postSendMode;
            long postTimeToSend;
            long postTimeToPeek;
            long postTimeToSeek;
            long postTimeToSeekSendPeek;
            IntPtr unknownEntries;
            // The out arguments follow the native parameter order, not the order of the
            // declarations above. Every slot is a long, so swapping two would still compile and
            // would silently exchange their values.
            UnsafeNativeMethods.BufferHealth.GetPhysicalServerCounters(serverCountersPtr, out status, out modeIndex, out trialEventsPerSend, out trialEventsPerSecond, out optimizedEventsPerSend, out optCheckTimer, out lastOptimizedLowestEventsPending, out lastOptimizedLowestQueueFileCount, out errorRecoveryMode, out timerToRestart, out optimizationStep, out eventsPerSendUpperLimit, out postSendMode, out postTimeToSend, out postTimeToPeek, out postTimeToSeek, out postTimeToSeekSendPeek, out postCurrentEventsPerSend, out queueCapacity, out queueWriteErrors, out queueFileCount, out queueResetFolderCount, out pointWithPostError, out totalQueueWrites, out totalQueueWritesExclusive, out totalEventsSent, out totalSnapshotPosts, out totalQueuedEvents, out isConnected, out isSendingOk, out isSendingEnabled, out isStopped, out isQueueEnabled, out lastSuccessfulSend, out unknownEntries);
            // Unlike the global parameters, there is no -1 check here, and every counter is added
            // unconditionally. The countdown is treated as seconds, so 90 becomes a TimeSpan of 1
            // minute 30 seconds.
            _stats.Add(PhysicalServerBufferHealth.AutotuneCountdownToRestart, TimeSpan.FromSeconds(timerToRestart));
            // Autotune counts such as the upper limit, optimization step and the events figures
            // are stored as raw longs.
            _stats.Add(PhysicalServerBufferHealth.AutotuneEventsPerSendUpperLimit, eventsPerSendUpperLimit);
            _stats.Add(PhysicalServerBufferHealth.AutotuneLastOptimizedLowestEventsPending, lastOptimizedLowestEventsPending);
            _stats.Add(PhysicalServerBufferHealth.AutotuneLastOptimizedLowestQueueFileCount, lastOptimizedLowestQueueFileCount);
            // The mode index is cast straight to the enum. A number with no defined member is kept
            // as that number, not rejected.
            _stats.Add(PhysicalServerBufferHealth.AutoTuneMode, (BufferHealthAutotuneMode)modeIndex);
            // This timer is also treated as seconds, so 300 gives 5 minutes.
            _stats.Add(PhysicalServerBufferHealth.AutotuneOptimizationCheckTimer, TimeSpan.FromSeconds(optCheckTimer));
            _stats.Add(PhysicalServerBufferHealth.AutotuneOptimizationStep, optimizationStep);
            _stats.Add(PhysicalServerBufferHealth.AutotuneOptimizedEventsPerSend, optimizedEventsPerSend);
            // The recovery mode stays a plain long, unlike AutoTuneMode, which becomes an enum.
            _stats.Add(PhysicalServerBufferHealth.AutotuneSendErrorRecoveryMode, errorRecoveryMode);
            _stats.Add(PhysicalServerBufferHealth.AutotuneTrialEventsPerSecond, trialEventsPerSecond);
            _stats.Add(PhysicalServerBufferHealth.AutotuneTrialEventsPerSend, trialEventsPerSend);
            // Health is cast from the raw status code in the same unchecked way.
            _stats.Add(PhysicalServerBufferHealth.Health, (BufferHealthStatus)status);
            // The long value is widened to double for PITimestamp.FromDouble.
            _stats.Add(PhysicalServerBufferHealth.LastSuccessfulSendTime, PITimestamp.FromDouble(lastSuccessfulSend));
            _stats.Add(PhysicalServerBufferHealth.PointsWithPostError, pointWithPostError);
            // Queue and total counters are stored as raw longs, without unit conversion.
            _stats.Add(PhysicalServerBufferHealth.TotalQueueWrites, totalQueueWrites);
            _stats.Add(PhysicalServerBufferHealth.PostCurrentEventsPerSend, postCurrentEventsPerSend);
            // The send mode is cast to BufferHealthPostMode without a range check.
            _stats.Add(PhysicalServerBufferHealth.PostSendMode, (BufferHealthPostMode)postSendMode);
            // The four post timings are treated as milliseconds, unlike the autotune timers, so
            // 250 gives a quarter of a second.
            _stats.Add(PhysicalServerBufferHealth.PostTimeToPeek, TimeSpan.FromMilliseconds(postTimeToPeek));
            _stats.Add(PhysicalServerBufferHealth.PostTimeToSeek, TimeSpan.FromMilliseconds(postTimeToSeek));
            _stats.Add(PhysicalServerBufferHealth.PostTimeToSeekSendPeek, TimeSpan.FromMilliseconds(postTimeToSeekSendPeek));
            _stats.Add(PhysicalServerBufferHealth.PostTimeToSend, TimeSpan.FromMilliseconds(postTimeToSend));
            // Queue capacity is converted as seconds, so 3600 becomes one hour.
            _stats.Add(PhysicalServerBufferHealth.QueueCapacity, TimeSpan.FromSeconds(queueCapacity));
            _stats.Add(PhysicalServerBufferHealth.QueueFileCount, queueFileCount);
            _stats.Add(PhysicalServerBufferHealth.QueueResetFolderCount, queueResetFolderCount);
            _stats.Add(PhysicalServerBufferHealth.QueueWriteErrors, queueWriteErrors);
            // State flags are true only for exactly 1; 0 or any other value gives false.
            _stats.Add(PhysicalServerBufferHealth.StateIsConnected, isConnected == 1);
            _stats.Add(PhysicalServerBufferHealth.StateIsQueueEnabled, isQueueEnabled == 1);
            _stats.Add(PhysicalServerBufferHealth.StateIsSendingOK, isSendingOk == 1);
            _stats.Add(PhysicalServerBufferHealth.StateIsSendingEnabled, isSendingEnabled == 1);
            _stats.Add(PhysicalServerBufferHealth.StateIsStopped, isStopped == 1);
            _stats.Add(PhysicalServerBufferHealth.TotalEventsSent, totalEventsSent);
            _stats.Add(PhysicalServerBufferHealth.TotalQueuedEvents, totalQueuedEvents);
            _stats.Add(PhysicalServerBufferHealth.TotalQueueWritesExclusive, totalQueueWritesExclusive);
            _stats.Add(PhysicalServerBufferHealth.TotalSnapshotPosts, totalSnapshotPosts);
            // This is read last, from the final out argument of the counters call.
            _unknownEntries = PIStatistics<PhysicalServerBufferHealth>.GetUnknownEntries(unknownEntries);
        }

        public string ServerID { get; }

        /// <summary>
        /// This may be null; see _issues.
        /// </summary>
        public IReadOnlyCollection<BufferHealthIssue> Issues => _issues;

        /// <summary>
        /// False when PIStatistics returned null or an empty list.
        /// </summary>
        public bool HasUnknownEntries => _unknownEntries != null && _unknownEntries.Count > 0;

        public IReadOnlyCollection<PIStatistic<PhysicalServerBufferHealth>> UnknownEntries => _unknownEntries;

        /// <summary>
        /// Checks the same store that the constructor filled, one entry per added counter.
        /// </summary>
        public bool Contains(PhysicalServerBufferHealth item)
        {
            return _stats.ContainsKey(item);
        }

        /// <summary>
        /// The indexer and Get are the same lookup, so call Contains first if a key might be
        /// absent.
        /// </summary>
        public PIStatistic<PhysicalServerBufferHealth> this[PhysicalServerBufferHealth index] => Get(index);

        public PIStatistic<PhysicalServerBufferHealth> Get(PhysicalServerBufferHealth item)
        {
            return _stats[item];
        }

        /// <summary>
        /// Enumerates only the stored statistics; unknown entries are not included.
        /// </summary>
        public IEnumerator<PIStatistic<PhysicalServerBufferHealth>> GetEnumerator()
        {
            return _stats.Values.GetEnumerator();
        }

        /// <summary>
        /// The non-generic enumerator forwards to the generic one, so both walk the same
        /// statistics.
        /// </summary>
        IEnumerator IEnumerable.GetEnumerator()
        {
            return GetEnumerator();
        }

        /// <summary>
        /// Each key's display name is fetched once from the native library when the type is
        /// initialized. 11 names come from the general server counter functions and 23 from the
        /// physical-server counter functions.
        /// </summary>
        private static readonly unsafe Dictionary<PhysicalServerBufferHealth, string> DisplayNames = new Dictionary<PhysicalServerBufferHealth, string>()
        {
            { PhysicalServerBufferHealth.Health, PIString.FromSBytePointer(UnsafeNativeMethods.ServerCounters.GetHealthName()) },
            { PhysicalServerBufferHealth.PointsWithPostError, PIString.FromSBytePointer(UnsafeNativeMethods.ServerCounters.GetPointsWithPostErrorName()) },
            { PhysicalServerBufferHealth.LastSuccessfulSendTime, PIString.FromSBytePointer(UnsafeNativeMethods.PhysicalServerCounters.GetLastSuccessfulSendTimeName()) },
            { PhysicalServerBufferHealth.TotalQueueWrites, PIString.FromSBytePointer(UnsafeNativeMethods.ServerCounters.GetTotalQueueWritesName()) },
            { PhysicalServerBufferHealth.TotalQueueWritesExclusive, PIString.FromSBytePointer(UnsafeNativeMethods.ServerCounters.GetTotalQueueWritesExclusiveName()) },
            { PhysicalServerBufferHealth.TotalEventsSent, PIString.FromSBytePointer(UnsafeNativeMethods.ServerCounters.GetTotalEventsSentName()) },
            { PhysicalServerBufferHealth.TotalSnapshotPosts, PIString.FromSBytePointer(UnsafeNativeMethods.ServerCounters.GetTotalSnapshotPostsName()) },
            { PhysicalServerBufferHealth.TotalQueuedEvents, PIString.FromSBytePointer(UnsafeNativeMethods.ServerCounters.GetTotalQueuedEventsName()) },
            { PhysicalServerBufferHealth.QueueCapacity, PIString.FromSBytePointer(UnsafeNativeMethods.ServerCounters.GetQueueCapacityName()) },
            { PhysicalServerBufferHealth.QueueWriteErrors, PIString.FromSBytePointer(UnsafeNativeMethods.ServerCounters.GetQueueWriteErrorsName()) },
            { PhysicalServerBufferHealth.QueueFileCount, PIString.FromSBytePointer(UnsafeNativeMethods.ServerCounters.GetQueueFileCountName()) },
            { PhysicalServerBufferHealth.QueueResetFolderCount, PIString.FromSBytePointer(UnsafeNativeMethods.ServerCounters.GetQueueResetFolderCountName()) },
            { PhysicalServerBufferHealth.PostCurrentEventsPerSend, PIString.FromSBytePointer(UnsafeNativeMethods.PhysicalServerCounters.GetPostCurrentEventsPerSendName()) },
            { PhysicalServerBufferHealth.PostSendMode, PIString.FromSBytePointer(UnsafeNativeMethods.PhysicalServerCounters.GetPostSendModeName()) },
            { PhysicalServerBufferHealth.PostTimeToSend, PIString.FromSBytePointer(UnsafeNativeMethods.PhysicalServerCounters.GetPostTimeToSendName()) },
            { PhysicalServerBufferHealth.PostTimeToPeek, PIString.FromSBytePointer(UnsafeNativeMethods.PhysicalServerCounters.GetPostTimeToPeekName()) },
            { PhysicalServerBufferHealth.PostTimeToSeek, PIString.FromSBytePointer(UnsafeNativeMethods.PhysicalServerCounters.GetPostTimeToSeekName()) },
            { PhysicalServerBufferHealth.PostTimeToSeekSendPeek, PIString.FromSBytePointer(UnsafeNativeMethods.PhysicalServerCounters.GetPostTimeToSeekSendPeekName()) },
            { PhysicalServerBufferHealth.AutoTuneMode, PIString.FromSBytePointer(UnsafeNativeMethods.PhysicalServerCounters.GetAutotuneModeName()) },
            { PhysicalServerBufferHealth.AutotuneTrialEventsPerSend, PIString.FromSBytePointer(UnsafeNativeMethods.PhysicalServerCounters.GetAutotuneTrialEventsPerSendName()) },
            { PhysicalServerBufferHealth.AutotuneTrialEventsPerSecond, PIString.FromSBytePointer(UnsafeNativeMethods.PhysicalServerCounters.GetAutotuneTrialEventsPerSecondName()) },
            { PhysicalServerBufferHealth.AutotuneOptimizedEventsPerSend, PIString.FromSBytePointer(UnsafeNativeMethods.PhysicalServerCounters.GetAutotuneOptimizedEventsPerSendName()) },
            { PhysicalServerBufferHealth.AutotuneOptimizationCheckTimer, PIString.FromSBytePointer(UnsafeNativeMethods.PhysicalServerCounters.GetAutotuneOptimizationCheckTimerName()) },
            { PhysicalServerBufferHealth.AutotuneLastOptimizedLowestEventsPending, PIString.FromSBytePointer(UnsafeNativeMethods.PhysicalServerCounters.GetAutotuneLastOptimizedLowestEventsPendingName()) },
            { PhysicalServerBufferHealth.AutotuneLastOptimizedLowestQueueFileCount, PIString.FromSBytePointer(UnsafeNativeMethods.PhysicalServerCounters.GetAutotuneLastOptimizedLowestQueueFileCountName()) },
            { PhysicalServerBufferHealth.AutotuneSendErrorRecoveryMode, PIString.FromSBytePointer(UnsafeNativeMethods.PhysicalServerCounters.GetAutotuneSendErrorRecoveryModeName()) },
            { PhysicalServerBufferHealth.AutotuneCountdownToRestart, PIString.FromSBytePointer(UnsafeNativeMethods.PhysicalServerCounters.GetAutotuneCountdownToRestartName()) },
            { PhysicalServerBufferHealth.AutotuneOptimizationStep, PIString.FromSBytePointer(UnsafeNativeMethods.PhysicalServerCounters.GetAutotuneOptimizationStepName()) },
            { PhysicalServerBufferHealth.AutotuneEventsPerSendUpperLimit, PIString.FromSBytePointer(UnsafeNativeMethods.PhysicalServerCounters.GetAutotuneEventsPerSeondUpperLimitName()) },
            { PhysicalServerBufferHealth.StateIsConnected, PIString.FromSBytePointer(UnsafeNativeMethods.PhysicalServerCounters.GetIsConnectedName()) },
            { PhysicalServerBufferHealth.StateIsSendingOK, PIString.FromSBytePointer(UnsafeNativeMethods.PhysicalServerCounters.GetIsSendingOKName()) },
            { PhysicalServerBufferHealth.StateIsSendingEnabled, PIString.FromSBytePointer(UnsafeNativeMethods.PhysicalServerCounters.GetIsSendingEnabledName()) },
            { PhysicalServerBufferHealth.StateIsStopped, PIString.FromSBytePointer(UnsafeNativeMethods.PhysicalServerCounters.GetIsStoppedName()) },
            { PhysicalServerBufferHealth.StateIsQueueEnabled, PIString.FromSBytePointer(UnsafeNativeMethods.PhysicalServerCounters.GetIsQueuingEnabledName()) }
        };

        /// <summary>
        /// Counts only the known statistics, not UnknownEntries.
        /// </summary>
        public int Count => _stats.Count;
    }
}
