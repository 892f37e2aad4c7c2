/*
 * Holds one physical server's buffer session as a read-only keyed collection of statistics. The
 * constructor makes a single native call that returns every field plus a pointer to unknown
 * entries. It converts the strings, timestamps and state enum and loads them into _stats through a
 * collection initializer. Display names come from a static table that is filled once from native
 * calls and shared by all instances. Count, lookups and enumeration cover only the keyed
 * statistics; the extra native entries are reachable only through UnknownEntries.
 */
using System;
using System.Collections;
using System.Collections.Generic;

namespace OSIsoft.PI.Net.BufferSession
{
    public sealed class PhysicalServerSessionCollection : IReadOnlyCollection<PIStatistic<PhysicalServerBufferSession>>, IPIStatisticCollection<PhysicalServerBufferSession>
    {
        /// <summary>
        /// The VariantTable supplies only its pointer and is not stored; every value is read within
        /// this constructor.
        /// </summary>
        internal unsafe PhysicalServerSessionCollection(VariantTable variantTable)
        {
            var variantPtr = variantTable.Pointer;
            // The out variables bind by position to the native declaration, so their order must
            // match it. The initializer below pairs each variable with its key by name.
            UnsafeNativeMethods.BufferSession.GetPhysicalServer(variantPtr, out var serverId, out var physicalServerString,
                out var state, out var statusCode, out var totalEvents, out var queueDepth, out var snapshotPosts,
                out var successfulConnection, out var firstConnection, out var lastRegistration, out var registrationId,
                out var osPrincipals, out var piIdentities, out var authType, out var lastSendTime, out var unknowns);
            // _stats is created here rather than by a field initializer, and the collection
            // initializer calls Add once per braced pair, in the order written. State is a plain
            // cast to BufferSessionState with no range check, while StateCode keeps statusCode
            // exactly as it arrives. The four timestamps arrive as ticks and are tagged UTC
            // without conversion. A tick count outside the DateTime range makes the constructor
            // throw ArgumentOutOfRangeException.
            _stats = new PIStatistics<PhysicalServerBufferSession>(DisplayNames){
                {PhysicalServerBufferSession.ServerID, PIString.FromSBytePointer(serverId)}
                ,{PhysicalServerBufferSession.StateString, PIString.FromSBytePointer(physicalServerString)}
                ,{PhysicalServerBufferSession.State, (BufferSessionState)state}
                ,{PhysicalServerBufferSession.StateCode, statusCode}
                ,{PhysicalServerBufferSession.TotalEventsSent, totalEvents}
                ,{PhysicalServerBufferSession.QueuedEvents, queueDepth}
                ,{PhysicalServerBufferSession.SnapshotPosts, snapshotPosts}
                ,{PhysicalServerBufferSession.SuccessfulConnections, successfulConnection}
                ,{PhysicalServerBufferSession.FirstConnectionTime, new DateTime(firstConnection, DateTimeKind.Utc)}
                ,{PhysicalServerBufferSession.LastRegistrationTime, new DateTime(lastRegistration, DateTimeKind.Utc)}
                ,{PhysicalServerBufferSession.RegistrationID, registrationId}
                ,{PhysicalServerBufferSession.OSPrincipals, PIString.FromSBytePointer(osPrincipals)}
                ,{PhysicalServerBufferSession.PIIdentities, PIString.FromSBytePointer(piIdentities)}
                ,{PhysicalServerBufferSession.AuthenticationType, PIString.FromSBytePointer(authType)}
                ,{PhysicalServerBufferSession.LastSendTime, new DateTime(lastSendTime, DateTimeKind.Utc)}
            };
            // Read after _stats is filled and kept apart from it.
            _unknownEntries = PIStatistics<PhysicalServerBufferSession>.GetUnknownEntries(unknowns);
        }

        public IReadOnlyCollection<PIStatistic<PhysicalServerBufferSession>> UnknownEntries => _unknownEntries;
        /// <summary>
        /// Treats a null unknown list as empty; UnknownEntries itself passes null through.
        /// </summary>
        public bool HasUnknownEntries => _unknownEntries != null && _unknownEntries.Count > 0;
        private readonly PIStatistics<PhysicalServerBufferSession> _stats;
        private readonly IReadOnlyList<PIStatistic<PhysicalServerBufferSession>> _unknownEntries;

        /// <summary>
        /// Filled once per type from native name calls, with an entry for every key the constructor
        /// adds. If a native call here throws, the exception surfaces as a
        /// TypeInitializationException on first use of the type.
        /// </summary>
        private static readonly unsafe Dictionary<PhysicalServerBufferSession, string> DisplayNames = new Dictionary<PhysicalServerBufferSession, string>
        {
            {PhysicalServerBufferSession.ServerID, PIString.FromSBytePointer(UnsafeNativeMethods.BufferSession.GetServerIDName())},
            {PhysicalServerBufferSession.StateString, PIString.FromSBytePointer(UnsafeNativeMethods.BufferSession.GetStateStringName())},
            {PhysicalServerBufferSession.StateCode, PIString.FromSBytePointer(UnsafeNativeMethods.BufferSession.GetStateCodeName())},
            {PhysicalServerBufferSession.State, PIString.FromSBytePointer(UnsafeNativeMethods.BufferSession.GetStateName())},
            {PhysicalServerBufferSession.TotalEventsSent, PIString.FromSBytePointer(UnsafeNativeMethods.BufferSession.GetTotalEventsSentName())},
            {PhysicalServerBufferSession.QueuedEvents, PIString.FromSBytePointer(UnsafeNativeMethods.BufferSession.GetQueuedEventsName())},
            {PhysicalServerBufferSession.SnapshotPosts, PIString.FromSBytePointer( UnsafeNativeMethods.BufferSession.GetSnapshotPostsName())},
            {PhysicalServerBufferSession.SuccessfulConnections, PIString.FromSBytePointer(UnsafeNativeMethods.BufferSession.GetSuccessfulConnectionsName())},
            {PhysicalServerBufferSession.FirstConnectionTime, PIString.FromSBytePointer(UnsafeNativeMethods.BufferSession.GetFirstConnectionTimeName())},
            {PhysicalServerBufferSession.LastRegistrationTime, PIString.FromSBytePointer(UnsafeNativeMethods.BufferSession.GetLastRegistrationTimeName())},
            {PhysicalServerBufferSession.RegistrationID, PIString.FromSBytePointer(UnsafeNativeMethods.BufferSession.GetRegistrationIDName())},
            {PhysicalServerBufferSession.OSPrincipals, PIString.FromSBytePointer(UnsafeNativeMethods.BufferSession.GetOSPrincipalsName())},
            {PhysicalServerBufferSession.PIIdentities, PIString.FromSBytePointer(UnsafeNativeMethods.BufferSession.GetPIIdentitiesName())},
            {PhysicalServerBufferSession.AuthenticationType, PIString.FromSBytePointer(UnsafeNativeMethods.BufferSession.GetAuthenticationTypeName())},
            {PhysicalServerBufferSession.LastSendTime, PIString.FromSBytePointer(UnsafeNativeMethods.BufferSession.GetLastSendTimeName())}
        };
        /// <summary>
        /// Contains, Get and the indexer all consult only _stats, so unknown entries are never
        /// found through them.
        /// </summary>
        public bool Contains(PhysicalServerBufferSession item) => _stats.ContainsKey(item);
        public PIStatistic<PhysicalServerBufferSession> Get(PhysicalServerBufferSession item) => _stats[item];
        public PIStatistic<PhysicalServerBufferSession> this[PhysicalServerBufferSession index] => _stats[index];
        /// <summary>
        /// Both enumerators are explicit interface members reached through foreach or an interface
        /// reference, and each yields the _stats values directly.
        /// </summary>
        IEnumerator<PIStatistic<PhysicalServerBufferSession>> IEnumerable<PIStatistic<PhysicalServerBufferSession>>.GetEnumerator() => _stats.Values.GetEnumerator();
        IEnumerator IEnumerable.GetEnumerator() => _stats.Values.GetEnumerator();
        /// <summary>
        /// Counts only the keyed statistics, excluding UnknownEntries.
        /// </summary>
        public int Count => _stats.Count;
    }
}
