/*
 * Wraps the status of one server whose buffer failed to initialize as a read-only keyed collection
 * of statistics. The constructor makes one native call, converts each out value to a managed type
 * and adds it to _stats under its FailedServerBufferConfiguration key. Any further entries that
 * the native side reports go into a separate unknown list. Display names for the keys are fetched
 * from native code once per type and shared by every instance.
 */
using System;
using System.Collections;
using System.Collections.Generic;

namespace OSIsoft.PI.Net.BufferHealth
{
    public class FailedServerStatusCollection : IReadOnlyCollection<PIStatistic<FailedServerBufferConfiguration>>,
        IPIStatisticCollection<FailedServerBufferConfiguration>
    {
        /// <summary>
        /// Instance field initializers run before this body, so _stats already exists here. The
        /// static DisplayNames table it was built with is filled at type initialization, before any
        /// instance is created.
        /// </summary>
        internal unsafe FailedServerStatusCollection(VariantTable variantTable)
        {
            var variant = variantTable.Pointer;
            UnsafeNativeMethods.BufferHealth.GetFailedServerBufferConfiguration(variant, out var time, out var attempts, out var status, out var path, out var serverId, out var unknownPtr);
            _stats.Add(FailedServerBufferConfiguration.Path, PIString.FromSBytePointer(path));
            _stats.Add(FailedServerBufferConfiguration.ServerID, PIString.FromSBytePointer(serverId));
            // The time arrives as ticks and is tagged UTC; no conversion is applied.
            _stats.Add(FailedServerBufferConfiguration.LastAttemptTime,new DateTime(time,DateTimeKind.Utc));
            _stats.Add(FailedServerBufferConfiguration.NumberOfAttempts,  attempts);
            _stats.Add(FailedServerBufferConfiguration.Status, new PIStatus(status, PIObjectType.Unknown));
            _unknowns = PIStatistics<FailedServerBufferConfiguration>.GetUnknownEntries(unknownPtr);
        }

        /// <summary>
        /// Treats a null unknown list the same as an empty one.
        /// </summary>
        public bool HasUnknownEntries => _unknowns != null && _unknowns.Count > 0;
        public IReadOnlyCollection<PIStatistic<FailedServerBufferConfiguration>> UnknownEntries => _unknowns;
        private readonly IReadOnlyList<PIStatistic<FailedServerBufferConfiguration>> _unknowns;

        /// <summary>
        /// If any native name call here throws, the exception surfaces as a
        /// TypeInitializationException on the first use of the type and on every use after it.
        /// </summary>
        private static readonly Dictionary<FailedServerBufferConfiguration, string> DisplayNames = new Dictionary<FailedServerBufferConfiguration, string>()
        {
            {FailedServerBufferConfiguration.Path, UnsafeNativeMethods.FailedServerBufferConfiguration.GetPathName().AsString()},
            {FailedServerBufferConfiguration.ServerID, UnsafeNativeMethods.FailedServerBufferConfiguration.GetServerIdName().AsString()},
            {FailedServerBufferConfiguration.LastAttemptTime, UnsafeNativeMethods.FailedServerBufferConfiguration.GetLastAttemptTimeName().AsString()},
            {FailedServerBufferConfiguration.NumberOfAttempts, UnsafeNativeMethods.FailedServerBufferConfiguration.GetNumberOfAttemptsName().AsString()},
            {FailedServerBufferConfiguration.Status, UnsafeNativeMethods.FailedServerBufferConfiguration.GetStatusName().AsString()},
        };
        private readonly PIStatistics<FailedServerBufferConfiguration> _stats = new PIStatistics<FailedServerBufferConfiguration>(DisplayNames);
        public bool Contains(FailedServerBufferConfiguration item) => _stats.ContainsKey(item);

        public PIStatistic<FailedServerBufferConfiguration> this[FailedServerBufferConfiguration index] => _stats[index];
        public PIStatistic<FailedServerBufferConfiguration> Get(FailedServerBufferConfiguration item) => _stats[item];

        public IEnumerator<PIStatistic<FailedServerBufferConfiguration>> GetEnumerator() => _stats.Values.GetEnumerator();
        
        IEnumerator IEnumerable.GetEnumerator() => GetEnumerator();

        /// <summary>
        /// Counts only the keyed statistics; UnknownEntries are held apart and are not included.
        /// </summary>
        public int Count => _stats.Count;
    }
}
