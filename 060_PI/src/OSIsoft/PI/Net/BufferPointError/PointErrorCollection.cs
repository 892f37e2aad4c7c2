/*
 * Holds one point-error record as a read-only keyed collection of three statistics: status, time
 * and count. The constructor reads them in one native call into _stats, whose display names come
 * from a table built once per type. Any further native entries go into a separate unknown list
 * that Count, lookups and enumeration do not see.
 */
using System;
using System.Collections;
using System.Collections.Generic;

namespace OSIsoft.PI.Net.BufferPointError
{
    public sealed class PointErrorCollection : IReadOnlyCollection<PIStatistic<PhysicalServerBufferPointError>>, IPIStatisticCollection<PhysicalServerBufferPointError>
    {
        /// <summary>
        /// Uses the static DisplayNames declared at the bottom of the class. Static initialization
        /// finishes before any instance field initializer runs, so that table is never null here.
        /// </summary>
        private readonly PIStatistics<PhysicalServerBufferPointError> _stats = new PIStatistics<PhysicalServerBufferPointError>(DisplayNames);
        private readonly IReadOnlyList<PIStatistic<PhysicalServerBufferPointError>> _unknownEntries;

        internal PointErrorCollection(IVariantTable variantTable)
        {
            var variantPtr = variantTable.Pointer;
            UnsafeNativeMethods.BufferPointError.GetPointErrorCollection(variantPtr, out var status, out var time,
                out var count, out var unknowns);
            _stats.Add(PhysicalServerBufferPointError.Status, new PIStatus(status, PIObjectType.Unknown));
            // The native ticks are tagged UTC without conversion. A tick count outside the
            // DateTime range makes this constructor throw ArgumentOutOfRangeException.
            _stats.Add(PhysicalServerBufferPointError.Time, new DateTime(time, DateTimeKind.Utc));
            _stats.Add(PhysicalServerBufferPointError.Count, count);
            _unknownEntries = PIStatistics<PhysicalServerBufferPointError>.GetUnknownEntries(unknowns);
        }

        public bool Contains(PhysicalServerBufferPointError item) => _stats.ContainsKey(item);
        public PIStatistic<PhysicalServerBufferPointError> Get(PhysicalServerBufferPointError item) => _stats[item];

        public PIStatistic<PhysicalServerBufferPointError> this[PhysicalServerBufferPointError index]
            => _stats[index];


        /// <summary>
        /// Both enumerators are explicit interface members, so they are reached through foreach or
        /// an interface reference. Each reads _stats.Values directly.
        /// </summary>
        IEnumerator<PIStatistic<PhysicalServerBufferPointError>> IEnumerable<PIStatistic<PhysicalServerBufferPointError>>.GetEnumerator() => _stats.Values.GetEnumerator();
        IEnumerator IEnumerable.GetEnumerator() => _stats.Values.GetEnumerator();

        public int Count => _stats.Count;

        public IReadOnlyCollection<PIStatistic<PhysicalServerBufferPointError>> UnknownEntries => _unknownEntries;
        /// <summary>
        /// Treats a null unknown list as empty.
        /// </summary>
        public bool HasUnknownEntries => _unknownEntries != null && _unknownEntries.Count > 0;
        private static readonly unsafe Dictionary<PhysicalServerBufferPointError, string> DisplayNames = new Dictionary<PhysicalServerBufferPointError, string>
        {
            {PhysicalServerBufferPointError.Status, PIString.FromSBytePointer(UnsafeNativeMethods.BufferPointError.GetStatusName())},
            {PhysicalServerBufferPointError.Time, PIString.FromSBytePointer(UnsafeNativeMethods.BufferPointError.GetTimeName())},
            {PhysicalServerBufferPointError.Count, PIString.FromSBytePointer(UnsafeNativeMethods.BufferPointError.GetCountName())},
        };
    }
}
