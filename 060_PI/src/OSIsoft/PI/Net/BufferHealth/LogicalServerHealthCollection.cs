/*
 * Turns the global buffer counters from a native variant table into a read-only collection of
 * statistics keyed by LogicalServerBufferHealth. The constructor fetches every counter in one
 * native call and converts the two that need it: health becomes a status enum and queue capacity
 * becomes a TimeSpan. It then adds each counter under its key into _stats, which was created with
 * the shared display-name table. Counters that the native side reports beyond the known keys are
 * kept in a separate unknown list. Lookups, Contains, Count and enumeration all read _stats, so
 * unknown entries are reachable only through UnknownEntries.
 */
using System;
using System.Collections;
using System.Collections.Generic;

namespace OSIsoft.PI.Net.BufferHealth
{
    public class LogicalServerHealthCollection : IReadOnlyCollection<PIStatistic<LogicalServerBufferHealth>>, IPIStatisticCollection<LogicalServerBufferHealth>
    {
        /// <summary>
        /// This field is declared above DisplayNames yet never sees it null. Static fields are
        /// initialized when the type is initialized, which happens before any instance field
        /// initializer runs.
        /// </summary>
        private readonly PIStatistics<LogicalServerBufferHealth> _stats = new PIStatistics<LogicalServerBufferHealth>(DisplayNames);
        /// <summary>
        /// Holds counters outside the known key set. They are kept apart from _stats so they never
        /// affect Count, lookups or enumeration.
        /// </summary>
        private readonly IReadOnlyList<PIStatistic<LogicalServerBufferHealth>> _unknownEntries;
        /// <summary>
        /// Built once per type by asking native code for each counter's name. Most names come from
        /// the LogicalServerCounters group and the rest from ServerCounters. Each key the
        /// constructor adds has one entry here. If any of these calls throws, the exception
        /// surfaces as a TypeInitializationException on first use of the type.
        /// </summary>
        private static readonly unsafe Dictionary<LogicalServerBufferHealth, string> DisplayNames = new Dictionary<LogicalServerBufferHealth, string>
        {
            {LogicalServerBufferHealth.BufferSessionsActive, PIString.FromSBytePointer(UnsafeNativeMethods.LogicalServerCounters.GetBufferSessionsActiveName())},
            {LogicalServerBufferHealth.BufferSessionsOffline, PIString.FromSBytePointer(UnsafeNativeMethods.LogicalServerCounters.GetBufferSessionsOffName())},
            {LogicalServerBufferHealth.BufferSessionsTotal, PIString.FromSBytePointer(UnsafeNativeMethods.LogicalServerCounters.GetBufferSessionsTotalName())},
            {LogicalServerBufferHealth.CompressedEvents, PIString.FromSBytePointer(UnsafeNativeMethods.LogicalServerCounters.GetCompressedEventsName())},
            {LogicalServerBufferHealth.EventsInError, PIString.FromSBytePointer(UnsafeNativeMethods.LogicalServerCounters.GetEventsInErrorName())},
            {LogicalServerBufferHealth.EventsReceived, PIString.FromSBytePointer(UnsafeNativeMethods.LogicalServerCounters.GetEventsReceivedName())},
            {LogicalServerBufferHealth.EventsRejected, PIString.FromSBytePointer(UnsafeNativeMethods.LogicalServerCounters.GetEventsRejectedName())},
            {LogicalServerBufferHealth.Health, PIString.FromSBytePointer(UnsafeNativeMethods.ServerCounters.GetHealthName())},
            {LogicalServerBufferHealth.OutOfOrderEvents, PIString.FromSBytePointer(UnsafeNativeMethods.LogicalServerCounters.GetOutOfOrderEventsName())},
            {LogicalServerBufferHealth.PointCount, PIString.FromSBytePointer(UnsafeNativeMethods.LogicalServerCounters.GetPointCountName())},
            {LogicalServerBufferHealth.PointEdits, PIString.FromSBytePointer(UnsafeNativeMethods.LogicalServerCounters.GetPointEditsName())},
            {LogicalServerBufferHealth.PointsWithPostError, PIString.FromSBytePointer(UnsafeNativeMethods.ServerCounters.GetPointsWithPostErrorName())},
            {LogicalServerBufferHealth.QueueCapacity, PIString.FromSBytePointer(UnsafeNativeMethods.ServerCounters.GetQueueCapacityName())},
            {LogicalServerBufferHealth.QueueFileCount, PIString.FromSBytePointer(UnsafeNativeMethods.ServerCounters.GetQueueFileCountName())},
            {LogicalServerBufferHealth.QueueResetFolderCount, PIString.FromSBytePointer(UnsafeNativeMethods.ServerCounters.GetQueueResetFolderCountName())},
            {LogicalServerBufferHealth.QueueWriteErrors, PIString.FromSBytePointer(UnsafeNativeMethods.ServerCounters.GetQueueWriteErrorsName())},
            {LogicalServerBufferHealth.TotalApiBufferedEvents, PIString.FromSBytePointer(UnsafeNativeMethods.LogicalServerCounters.GetTotalApiBufferedEventsName())},
            {LogicalServerBufferHealth.TotalEventsSent, PIString.FromSBytePointer(UnsafeNativeMethods.ServerCounters.GetTotalEventsSentName())},
            {LogicalServerBufferHealth.TotalQueuedEvents, PIString.FromSBytePointer(UnsafeNativeMethods.ServerCounters.GetTotalQueuedEventsName())},
            {LogicalServerBufferHealth.TotalQueueWrites, PIString.FromSBytePointer(UnsafeNativeMethods.ServerCounters.GetTotalQueueWritesName())},
            {LogicalServerBufferHealth.TotalQueueWritesExclusive, PIString.FromSBytePointer(UnsafeNativeMethods.ServerCounters.GetTotalQueueWritesExclusiveName())},
            {LogicalServerBufferHealth.TotalSnapshotPosts, PIString.FromSBytePointer(UnsafeNativeMethods.ServerCounters.GetTotalSnapshotPostsName())},
            {LogicalServerBufferHealth.UnresolvedCachePoints, PIString.FromSBytePointer(UnsafeNativeMethods.LogicalServerCounters.GetUnresolvedCachePointsName())},
        };

        /// <summary>
        /// Reads all counters at once and fills _stats. The VariantTable is used only for its
        /// pointer and is not kept.
        /// </summary>
        internal LogicalServerHealthCollection(VariantTable variantTable)
        {
            // The out variables bind by position to the native declaration, so their order must
            // not change. The Adds below map each variable by name and are listed alphabetically
            // by key instead.
            UnsafeNativeMethods.BufferHealth.GetLogicalServerCounters(variantTable.Pointer, out var health, out var queueCapacity, out var totalQueueWrites, 
                out var totalQueueWritesExclusive, out var totalEventsSent, out var totalSnapshotPosts, out var totalQueuedEvents, 
                out var pointsWithPostError, out var eventsReceived, out var outOfOrderEvents, out var compressedEvents,
                out var pointCount, out var pointEdits, out var unresolvedCachePoints, out var totalApiBufferedEvents, out var queueWriteErrors, 
                out var queueFileCount, out var queueResetFolderCount, out var bufferSessionsActive, 
                out var bufferSessionsOffline, out var bufferSessionsTotal, out var eventsInError, out var eventsRejected, out var unknownsPtr);
            _stats.Add(LogicalServerBufferHealth.BufferSessionsActive, bufferSessionsActive);
            _stats.Add(LogicalServerBufferHealth.BufferSessionsOffline, bufferSessionsOffline);
            _stats.Add(LogicalServerBufferHealth.BufferSessionsTotal, bufferSessionsTotal);
            _stats.Add(LogicalServerBufferHealth.CompressedEvents, compressedEvents);
            _stats.Add(LogicalServerBufferHealth.EventsInError, eventsInError);
            _stats.Add(LogicalServerBufferHealth.EventsReceived, eventsReceived);
            _stats.Add(LogicalServerBufferHealth.EventsRejected, eventsRejected);
            // The value is converted to int first, then to BufferHealthStatus. The cast does no
            // range check, so a native value with no matching member is stored as an undefined
            // enum value.
            _stats.Add(LogicalServerBufferHealth.Health, (BufferHealthStatus)(int)health);
            _stats.Add(LogicalServerBufferHealth.OutOfOrderEvents, outOfOrderEvents);
            _stats.Add(LogicalServerBufferHealth.PointCount, pointCount);
            _stats.Add(LogicalServerBufferHealth.PointEdits, pointEdits);
            _stats.Add(LogicalServerBufferHealth.PointsWithPostError, pointsWithPostError);
            // The native capacity is read as seconds; for example, a value of 5400 becomes a
            // TimeSpan of 1 hour 30 minutes.
            _stats.Add(LogicalServerBufferHealth.QueueCapacity, TimeSpan.FromSeconds(queueCapacity));
            _stats.Add(LogicalServerBufferHealth.QueueFileCount, queueFileCount);
            _stats.Add(LogicalServerBufferHealth.QueueResetFolderCount, queueResetFolderCount);
            _stats.Add(LogicalServerBufferHealth.QueueWriteErrors, queueWriteErrors);
            _stats.Add(LogicalServerBufferHealth.TotalApiBufferedEvents, totalApiBufferedEvents);
            _stats.Add(LogicalServerBufferHealth.TotalEventsSent, totalEventsSent);
            _stats.Add(LogicalServerBufferHealth.TotalQueuedEvents, totalQueuedEvents);
            _stats.Add(LogicalServerBufferHealth.TotalQueueWrites, totalQueueWrites);
            _stats.Add(LogicalServerBufferHealth.TotalQueueWritesExclusive, totalQueueWritesExclusive);
            _stats.Add(LogicalServerBufferHealth.TotalSnapshotPosts,totalSnapshotPosts);
            _stats.Add(LogicalServerBufferHealth.UnresolvedCachePoints, unresolvedCachePoints);
            // Read last, after all known counters are added, and stored as returned without being
            // merged into _stats.
            _unknownEntries = PIStatistics<LogicalServerBufferHealth>.GetUnknownEntries(unknownsPtr);
        }
        /// <summary>
        /// Treats a null unknown list the same as an empty one, so callers can test this before
        /// reading UnknownEntries, which passes null through.
        /// </summary>
        public bool HasUnknownEntries => _unknownEntries != null && _unknownEntries.Count > 0;

        public IReadOnlyCollection<PIStatistic<LogicalServerBufferHealth>> UnknownEntries => _unknownEntries;

        /// <summary>
        /// Lets callers test for a key before using the indexer or Get.
        /// </summary>
        public bool Contains(LogicalServerBufferHealth item) => _stats.ContainsKey(item);

        /// <summary>
        /// The indexer and Get perform the same lookup and return the same entry from _stats.
        /// </summary>
        public PIStatistic<LogicalServerBufferHealth> this[LogicalServerBufferHealth index] => _stats[index];
        public PIStatistic<LogicalServerBufferHealth> Get(LogicalServerBufferHealth item) => _stats[item];

        /// <summary>
        /// Enumerates only the values of _stats. The non-generic enumerator below delegates to this
        /// one.
        /// </summary>
        public IEnumerator<PIStatistic<LogicalServerBufferHealth>> GetEnumerator() => _stats.Values.GetEnumerator();
        
        IEnumerator IEnumerable.GetEnumerator() => GetEnumerator();

        /// <summary>
        /// Counts only the known statistics; UnknownEntries are not included.
        /// </summary>
        public int Count => _stats.Count;
    }
    
}
