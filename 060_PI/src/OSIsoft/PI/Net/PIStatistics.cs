using System;
using System.Collections.Concurrent;
using System.Collections.Generic;
using System.Linq;

namespace OSIsoft.PI.Net
{
    /// <summary>
    /// Collects per-context timings of finished operations, kept in separate success, warning and
    /// error buckets. One lock covers every read and write of the map, so Update may be called from
    /// several threads at once.
    /// </summary>
    internal class OperationStatistics
    {
        private readonly Dictionary<OperationContext, OperationStatisticsEntry> _metrics = new Dictionary<OperationContext, OperationStatisticsEntry>();
        private readonly object _metricsLock = new object();

        /// <summary>
        /// The key is the context of the operation's package, so all operations that share a
        /// context add into one entry.
        /// </summary>
        public void Update(OperationHandle handle, TimeSpan elapsed)
        {
            OperationContext context = handle.Package.Context;
            lock (_metricsLock)
            {
                // The entry is created and added under the same lock as the update. Two threads
                // that first see a context at the same time still end up sharing one entry, and
                // Add never sees a duplicate key.
                if (!_metrics.TryGetValue(context, out OperationStatisticsEntry entry))
                {
                    entry = new OperationStatisticsEntry();
                    _metrics.Add(context, entry);
                }

                // Only Information counts as success and only Warning counts as a warning. Every
                // other status type, including any added later, counts as an error.
                switch (handle.Status.Type)
                {
                    case PIStatusType.Information:
                        entry.AddToSuccess(elapsed);
                        return;
                    case PIStatusType.Warning:
                        entry.AddToWarning(elapsed);
                        return;
                    default:
                        entry.AddToError(elapsed);
                        return;
                }
            }
        }

        /// <summary>
        /// This is an iterator, so the lock is taken on the first MoveNext, not when Get is called.
        /// It is held until the enumeration ends or the enumerator is disposed, and Update calls
        /// block for that whole time. Callers should consume the results quickly, and the factory
        /// must not call back into Update on this thread for a different context in a way that
        /// waits on another thread.
        /// </summary>
        public IEnumerable<T> Get<T>(OperationStatisticsFactory<T> factory)
        {
            lock (_metricsLock)
            {
                foreach (var pair in _metrics)
                {
                    OperationStatisticsEntry entry = pair.Value;
                    // The factory receives a snapshot of the three metrics as they stood when this
                    // entry was reached. Later updates to the same entry are not reflected in
                    // values already returned.
                    yield return factory(pair.Key, entry.Success, entry.Warning, entry.Error);
                }
            }
        }
    }

    /// <summary>
    /// Holds the three running metrics for one context. It has no locking of its own and relies on
    /// the caller holding OperationStatistics' lock.
    /// </summary>
    internal class OperationStatisticsEntry
    {
        public OperationMetric Success { get; private set; }
        public OperationMetric Warning { get; private set; }
        public OperationMetric Error { get; private set; }

        public void AddToSuccess(TimeSpan elapsed)
        {
            // Add returns the updated metric rather than changing it in place, so the result has
            // to be stored back. Otherwise the property keeps its old value.
            Success = Success.Add(elapsed);
        }

        public void AddToWarning(TimeSpan elapsed)
        {
            Warning = Warning.Add(elapsed);
        }

        public void AddToError(TimeSpan elapsed)
        {
            Error = Error.Add(elapsed);
        }
    }

    /// <summary>
    ///     Contains runtime statistics regarding the network manager and all the connections
    ///     it is managing.
    /// </summary>
    public class PIConnectionStatistics
    {
        /// <summary>
        ///     The channel used to pull the statistics from.
        /// </summary>
        private readonly ClientChannel _channel;

        /// <summary>
        ///     The statistics regarding the network manager.
        /// </summary>
        private PIConnectionStatisticsEntry _netmgrStatistics;

        /// <summary>
        ///     One or more statistics describing the network manager and all
        ///     the connections it is managing.
        /// </summary>
        private IEnumerable<PIConnectionStatisticsEntry> _statistics;

        /// <summary>
        ///     Initializes a new instance of the <see cref="PIConnectionStatistics" /> class.
        ///     <para/>
        ///     This is the instance constructor for the <see cref="PIConnectionStatistics" /> class.
        /// </summary>
        /// <param name="channel">The channel.</param>
        private PIConnectionStatistics(ClientChannel channel)
        {
            // A null channel is allowed here and tells Refresh to read statistics from the current
            // process rather than from a server.
            this._channel = channel;
        }

        /// <summary>
        ///     Gets the statistics for all applications managed by the network manager.
        /// </summary>
        /// <value>
        ///     The statistics for all the applications managed by the network manager.
        /// </value>
        public IEnumerable<PIConnectionStatisticsEntry> Applications
        {
            get { return _statistics; }
        }

        /// <summary>
        ///     Gets the statistics for the PI SDK network manager.
        /// </summary>
        /// <value>
        ///     The statistics for the network manager.
        /// </value>
        public PIConnectionStatisticsEntry NetworkManager
        {
            get { return _netmgrStatistics; }
        }

        /// <summary>
        /// This is an iterator, so nothing here runs until Refresh enumerates the sequence. The
        /// network manager entry is skipped because Refresh has already turned it into
        /// NetworkManager.
        /// </summary>
        private static IEnumerable<PIConnectionStatisticsEntry> Marshal(IVariantTableTable table)
        {
            foreach (KeyValuePair<string, IVariantTable> pair in table)
            {
                if (!pair.Key.Equals(Subsystem.Network.GetName(), StringComparison.OrdinalIgnoreCase))
                {
                    // Each per-application table is disposed once the caller moves past its entry.
                    // The entry has already copied the values it needs in its constructor.
                    using (IVariantTable statistics = pair.Value)
                    {
                        yield return new PIConnectionStatisticsEntry(statistics);
                    }
                }
            }

            // This runs when enumeration reaches the end; Refresh always enumerates to the end.
            table.Dispose();
        }

        /// <summary>
        ///     Gets the specified channel.
        /// </summary>
        /// <param name="channel">The channel.</param>
        /// <returns></returns>
        /// <exception cref="System.ArgumentNullException"></exception>
        public static PIConnectionStatistics Get(ClientChannel channel)
        {
            // Unlike GetLocal, this path needs a channel, so null is rejected before any request
            // is made.
            if (channel == null)
            {
                throw new ArgumentNullException(Resources.Nonlocalizable.Channel);
            }

            var statistics = new PIConnectionStatistics(channel);
            statistics.Refresh();
            return statistics;
        }

        /// <summary>
        ///     Refreshes the statistics for the network manager and all the connections it is managing.
        /// </summary>
        /// <exception cref="System.Exception">Thrown if the refresh fails.</exception>
        public void Refresh()
        {
            // Without a channel the handle is built for the local process. With a channel the
            // request goes to the host behind that channel.
            using (
                var handle = (_channel == null)
                    ? new OperationHandle(PIObjectType.User)
                    : new OperationHandle(_channel, PIObjectType.User, true))
            {
                IVariantTableTable table;
                ServiceOperations.ServiceOperationFactory.Operations.GetNetManagerStatistics(handle, out table);
                // Failures come back on the handle rather than as an exception from the call, so
                // they are rethrown here. In that case both statistics fields keep their values
                // from any earlier refresh.
                if (handle.Error != null)
                {
                    throw handle.Error;
                }

                IVariantTable netmgr;
                // The result of the lookup is not checked. The code relies on the network manager
                // entry being present in every response.
                table.TryGetValue(Subsystem.Network.GetName(), out netmgr);
                _netmgrStatistics = new PIConnectionStatisticsEntry(netmgr);
                // The entry has already copied every value from the table in its constructor, so
                // the source table can be released right away.
                netmgr.Dispose();
                // The sequence is enumerated fully here, so every per-application entry is built
                // and the tables are released during Refresh.
                _statistics = Marshal(table).ToList();
            }
        }

        /// <summary>
        ///     Gets the statistics for the local network manager. This does not require a channel as it gets
        ///     the statistics from the current process rather than the host specified by the channel.
        /// </summary>
        /// <returns>
        ///     The statistics for the local network manager.
        /// </returns>
        /// <exception cref="System.Exception">Thrown if the refresh fails.</exception>
        public static PIConnectionStatistics GetLocal()
        {
            var statistics = new PIConnectionStatistics(null);
            statistics.Refresh();
            return statistics;
        }
    }

    /// <summary>
    ///     A collection of <see cref="OSIsoft.PI.Net.PIConnectionStatistic" /> statistics describing a single connection.
    /// </summary>
    public class PIConnectionStatisticsEntry
        : IEnumerable<PIStatistic<PIConnectionStatistic>>, IPIStatisticCollection<PIConnectionStatistic>
    {
        /// <summary>
        ///     A mapping of a statistic description to it's enum value.
        /// </summary>
        private static readonly Dictionary<string, PIConnectionStatistic> StatisticType = new Dictionary
            <string, PIConnectionStatistic>(StringComparer.OrdinalIgnoreCase)
        {
            {"ID", PIConnectionStatistic.ID},
            {"BytesRecv", PIConnectionStatistic.BytesReceived},
            {"BytesSent", PIConnectionStatistic.BytesSent},
            {"ConTime", PIConnectionStatistic.ConnectedTime},
            {"ConStatus", PIConnectionStatistic.ConnectionStatus},
            {"ConType", PIConnectionStatistic.ConnectionType},
            {"NetType", PIConnectionStatistic.NetworkType},
            {"ElapsedTime", PIConnectionStatistic.ElapsedTime},
            {"Identity", PIConnectionStatistic.Identity},
            {"IsStandalone", PIConnectionStatistic.IsStandalone},
            {"IsTCPListenerOpen", PIConnectionStatistic.IsTCPListenerOpen},
            {"LastCall", PIConnectionStatistic.LastCallTime},
            {"MsgRecv", PIConnectionStatistic.MessageReceived},
            {"MsgSent", PIConnectionStatistic.MessageSent},
            {"RecvErrors", PIConnectionStatistic.ReceiveErrors},
            {"SendErrors", PIConnectionStatistic.SendErrors},
            {"Name", PIConnectionStatistic.Name},
            {"OSSysName", PIConnectionStatistic.OperatingSystemName},
            {"OSVersion", PIConnectionStatistic.OperatingSystemVersion},
            {"OSBuild", PIConnectionStatistic.OperatingSystemBuild},
            {"OSUser", PIConnectionStatistic.OSUser},
            {"PeerName", PIConnectionStatistic.PeerName},
            {"PeerAddress", PIConnectionStatistic.PeerAddress},
            {"PeerPort", PIConnectionStatistic.PeerPort},
            {"PIVersion", PIConnectionStatistic.PINetManagerVersion},
            {"PIPath", PIConnectionStatistic.PIPath},
            {"PID", PIConnectionStatistic.ProcessID},
            {"ProtocolVersion", PIConnectionStatistic.ProtocolVersion},
            {"RegAppName", PIConnectionStatistic.RegisteredAppName},
            {"RegAppType", PIConnectionStatistic.RegisteredAppType},
            {"RegAppID", PIConnectionStatistic.RegisteredAppID},
            {"APICount", PIConnectionStatistic.APIConnectionCount},
            {"SDKCount", PIConnectionStatistic.SDKConnectionCount},
            {"ServerID", PIConnectionStatistic.ServerID},
            {"NumConnections", PIConnectionStatistic.TotalConnectionCount},
            {"Trust", PIConnectionStatistic.Trust},
            {"User", PIConnectionStatistic.User},
        };

        /// <summary>
        ///     The statistics indexed by their type.
        /// </summary>
        private readonly IDictionary<PIConnectionStatistic, PIStatistic<PIConnectionStatistic>> _stats;

        /// <summary>
        ///     Statistics that were present in the source that are not recognized by this SDK.
        /// </summary>
        private readonly List<PIStatistic<PIConnectionStatistic>> _unknownStats = new List<PIStatistic<PIConnectionStatistic>>();

        /// <summary>
        ///     Initializes a new instance of the <see cref="PIConnectionStatisticsEntry" /> class.
        ///     <para/>
        ///     This is the instance constructor for the <see cref="PIConnectionStatisticsEntry" /> class.
        /// </summary>
        /// <param name="value">The table of variants from which to parse the statistic.</param>
        internal PIConnectionStatisticsEntry(IVariantTable value)
        {
            // The capacity is the total key count, which is an upper bound because unrecognized
            // keys go to the separate list.
            _stats = new Dictionary<PIConnectionStatistic, PIStatistic<PIConnectionStatistic>>(value.Count);
            foreach (KeyValuePair<string, object> pair in value)
            {
                // Names are matched ignoring case, so two source keys that differ only in case map
                // to the same statistic. The second one then makes Add throw ArgumentException.
                if (StatisticType.TryGetValue(pair.Key, out PIConnectionStatistic type))
                {
                    // The original source name is kept alongside the enum value, so the caller
                    // sees the name exactly as the server sent it.
                    _stats.Add(type, new PIStatistic<PIConnectionStatistic>(pair.Key, pair.Value, type));
                }
                else
                {
                    // Unrecognized names are kept rather than dropped, all tagged Unknown, so
                    // newer server statistics can still be read by name.
                    _unknownStats.Add(new PIStatistic<PIConnectionStatistic>(pair.Key, pair.Value, PIConnectionStatistic.Unknown));
                }
            }
        }

        /// <summary>
        /// Gets the unknown statistics.
        /// </summary>
        /// <value>
        /// The unknown statistics.
        /// </value>
        public IReadOnlyCollection<PIStatistic<PIConnectionStatistic>> UnknownEntries => _unknownStats;

        /// <summary>
        ///     Gets the enumerator.
        /// </summary>
        /// <returns></returns>
        public IEnumerator<PIStatistic<PIConnectionStatistic>> GetEnumerator()
        {
            // known stats
            // +
            // unknown stats
            IEnumerable<PIStatistic<PIConnectionStatistic>> knownAndUnknownStatistics = _stats.Values.Concat(_unknownStats);
            // Known statistics come first, then unknown ones in the order they were received.
            // Count covers both groups, so it matches what enumeration returns.
            return knownAndUnknownStatistics.GetEnumerator();
        }

        /// <summary>
        ///     Returns an enumerator that iterates through a collection.
        /// </summary>
        /// <returns>
        ///     An <see cref="T:System.Collections.IEnumerator" /> object that can be used to iterate through the collection.
        /// </returns>
        System.Collections.IEnumerator System.Collections.IEnumerable.GetEnumerator()
        {
            return GetEnumerator();
        }

        /// <summary>
        ///     Returns a value indicating if the connection statistics contains the specified statistic. This operation will return <c>false</c> if the
        ///     statistic entry exists in the unknown statistics (they cannot be
        ///     referenced due to not being recognized by the SDK) With the exception of
        ///     <see cref="OSIsoft.PI.Net.PIConnectionStatistic.Unknown" />, which will return <c>true</c> if there is any unknown statistic.
        /// </summary>
        /// <param name="item">The index value.</param>
        /// <returns>
        ///     <c>true</c> if the specified statistic exists; <c>false</c> otherwise.
        /// </returns>
        public bool Contains(PIConnectionStatistic item)
        {
            // Unknown is never a key in _stats, so asking for it is answered from the unknown list
            // instead.
            if (item == PIConnectionStatistic.Unknown)
            {
                return HasUnknownEntries;
            }

            // A statistic missing from this response returns false here, and the indexer would
            // throw KeyNotFoundException for it.
            return _stats.ContainsKey(item);
        }

        /// <summary>
        ///     Gets the count of the values in the collection.
        /// </summary>
        public int Count => _stats.Count + _unknownStats.Count;

        /// <summary>  
        ///     Gets a value indicating whether any unknown statistic counters were encountered, such as ones added by new SDK or server releases.
        /// </summary>
        public bool HasUnknownEntries => _unknownStats.Count > 0;

        /// <summary>
        ///     Gets the statistic with the specified index.
        /// </summary>
        /// <value>
        ///  The statistic value.
        /// </value>
        /// <exception cref="System.Collections.Generic.KeyNotFoundException">
        ///     Thrown when index refers to a value that is not available. This
        ///     exception can be avoided by using the <see
        ///     cref="Contains(PIConnectionStatistic)" /> method to determine if the value is available before
        ///     retrieving it.
        /// </exception>
        public PIStatistic<PIConnectionStatistic> this[PIConnectionStatistic index] => _stats[index];

        /// <summary>
        ///     Gets the statistic with the specified index.
        /// </summary>
        /// <param name="item">The index.</param>
        /// <returns></returns>
        /// <exception cref="System.Collections.Generic.KeyNotFoundException">
        ///     Thrown when index refers to a value that is not available. This
        ///     exception can be avoided by using the <see
        ///     cref="Contains(PIConnectionStatistic)" /> method to determine if the value is available before
        ///     retrieving it.
        /// </exception>
        public PIStatistic<PIConnectionStatistic> Get(PIConnectionStatistic item)
        {
            // This is the same lookup as the indexer. Unknown statistics can never be fetched this
            // way, even when HasUnknownEntries is true.
            return this[item];
        }
    }

    /// <summary>
    /// Streaming snapshot statistics from the server - for example event queue size, number of points, etc.
    /// 
    /// You can also read unknown statistic types if we received them from the server.  This
    /// could allow you to get statistics that we didn't previously know about.
    /// </summary>
    public class SnapshotStatistics : IReadOnlyCollection<PIStatistic<SnapshotStatistic>>, IPIStatisticCollection<SnapshotStatistic>
    {
        /// <summary>
        /// Maps statistic names to the enum value.
        /// </summary>
        private static readonly Dictionary<string, SnapshotStatistic> StringToCounter =
            new Dictionary<string, SnapshotStatistic>(StringComparer.InvariantCultureIgnoreCase)
            {
                {"Point Count", SnapshotStatistic.PointCount},
                {"Snapshot Events", SnapshotStatistic.Events},
                {"Out of Order Snapshot Events", SnapshotStatistic.OutOfOrderEvents},
                {"Snapshot Event Reads", SnapshotStatistic.EventReads},
                {"Events Sent to Queue", SnapshotStatistic.EventsSentToQueue},
                {"Events in Queue", SnapshotStatistic.EventsInQueue},
                {"Number of Overflow Queues", SnapshotStatistic.OverFlowQueues},
                {"Number of Queue Files", SnapshotStatistic.Queues},
                {"Total Overflow Events", SnapshotStatistic.TotalOverFlowEvents},
                {"Estimated Remaining Capacity", SnapshotStatistic.EstimatedRemainingCapacity},
                {"Events in Primary Queue", SnapshotStatistic.EventsInPrimaryQueue}
            };

        /// <summary>
        /// The known statistic values from the server that the SDK recognized in the most recent server response.
        /// </summary>
        private readonly Dictionary<SnapshotStatistic, PIStatistic<SnapshotStatistic>> _stats;

        /// <summary>
        /// The statistic values from the server that this SDK doesn't know about.  This could be from
        /// newly added statistics on the server side or if the user has created custom statistics.  This
        /// info can still be obtained using the other statistic methods
        /// </summary>
        private List<PIStatistic<SnapshotStatistic>> _unknownEntries;

        /// <summary>
        /// The time that the PI server calls the state of these statistics (if the PI server was connected).  This
        /// time may have clock skew issues as its based off the PI server's clock, rather than this client's
        /// clock.
        /// 
        /// This is useful to know what time the statistics refer to, which can matter if there's
        /// latency between the client making the statistics request and the actual request being sent
        /// (if say, its queued within our process).
        /// </summary>
        public DateTime TimeOfCallUTC { get; private set; }

        /// <summary>
        /// PI channel used to obtain the snapshot statistics from.
        /// </summary>
        private readonly ClientChannel _channel;

        /// <summary>
        /// The archive IDs to request statistics for, or null for the overall statistics.
        /// 
        /// The archive set is sent with the request when the server supports archive sets; otherwise the
        /// overall snapshot and event queue statistics are requested.
        /// </summary>
        private readonly ICollection<ushort> _archiveSet;

        /// <summary>
        /// Static constructor of the snapshot statistics.
        /// </summary>
        static SnapshotStatistics()
        {
            
        }

        /// <summary>
        /// Constructor which gets the overall PISDK and PI Event Queue statistics.
        /// </summary>
        /// <param name="channel">PI channel to get the statistics from.</param>
        public SnapshotStatistics(ClientChannel channel) 
        {
            // The channel is used again on every Refresh, so it is checked once here.
            if (channel == null)
            {
                throw new ArgumentNullException("channel");
            }

            // No archive set => old, overall system stats.
            _archiveSet = null; 

            // With _archiveSet left null, Refresh still uses the archive-set request when the
            // server supports it and passes null as the set, which the field's summary describes
            // as the overall statistics.
            _channel = channel;
            _stats = new Dictionary<SnapshotStatistic, PIStatistic<SnapshotStatistic>>();
        }

        /// <summary>
        /// Constructor which gets snapshot statistics for a specific archive set.  This uses the PISDK operation <see cref="ServiceInterface.ServiceOperations.IOperations.GetArchiveSetSnapshotStatistics"/>
        /// which provides additional statistic about specific archives.
        /// </summary>
        /// <param name="channel">Channel to use to obtain the statistics from.</param>
        /// <param name="archiveSet">The set of archives (PI OIDs) to get statistics from, or null if it should be the overall event queue (not archive specific) statistics.</param>
        public SnapshotStatistics(ClientChannel channel, IEnumerable<ushort> archiveSet)
        {
            if (channel == null)
            {
                throw new ArgumentNullException("channel");
            }

            // This constructor is rejected outright on servers without archive-set support, even
            // when archiveSet is null. The overall statistics are then only available through the
            // single-argument constructor.
            Version archiveSetsStartSupportingVersion;
            bool supported = channel.ServerVersion.SupportArchiveSets(out archiveSetsStartSupportingVersion);
            if (!supported)
            {
                throw new PIVersionNotSupportedException(
                    "Archive sets not supported",
                    archiveSetsStartSupportingVersion);
            }

            // The sequence is copied once, so later changes to the caller's collection do not
            // alter what Refresh requests. It also means a lazy sequence is evaluated only once,
            // here.
            _archiveSet = (archiveSet != null) ? archiveSet.ToList() : null;
            _channel = channel;
            _stats = new Dictionary<SnapshotStatistic, PIStatistic<SnapshotStatistic>>();
        }

        /// <summary>
        /// Gets the overall PI PISDK and PI Event Queue statistics.
        /// </summary>
        /// <param name="channel">Channel to make the statistics request from.</param>
        /// <returns>Snapshot statistics object with the values.</returns>
        public static SnapshotStatistics Get(ClientChannel channel)
        {
            // The constructor only stores settings, so Refresh is needed before any value is
            // available.
            SnapshotStatistics statistics = new SnapshotStatistics(channel);
            statistics.Refresh();

            return statistics;
        }

        /// <summary>
        /// Gets snapshot statistics for a specific archive set.  This uses the PISDK operation <see cref="ServiceInterface.ServiceOperations.IOperations.GetArchiveSetSnapshotStatistics"/>
        /// which provides additional statistic about specific archives.
        /// </summary>
        /// <param name="channel">Channel to make the statistics request from.</param>
        /// <param name="archiveSet">Archive set IDs to get statistics from, or null for overall archive stats.</param>
        /// <returns>Snapshot statistics object with the values.</returns>
        public static SnapshotStatistics Get(ClientChannel channel, IEnumerable<ushort> archiveSet)
        {
            SnapshotStatistics statistics = new SnapshotStatistics(channel, archiveSet);
            statistics.Refresh();

            return statistics;
        }

        /// <summary>
        /// Refresh the snapshot statistics with the latest values from the server.
        /// 
        /// Network latency may cause the state of some statistics to change before or after
        /// this method is called depending on how many messages have been received since you've requested
        /// an update.
        /// </summary>
        public void Refresh()
        {
            DateTime timeOfCallUTC;
            IReadOnlyList<string> titles;
            IReadOnlyList<uint> counters;
            using (var handle = new OperationHandle(_channel, PIObjectType.User, true))
            {
                Version supportArchiveSetsVersion;
                // Support is checked again on every call rather than cached, and it decides which
                // of the two server operations to use.
                bool supports = _channel.ServerVersion.SupportArchiveSets(out supportArchiveSetsVersion);
                if (supports)
                {
                    ServiceOperations.ServiceOperationFactory.Operations.GetArchiveSetSnapshotStatistics(
                        handle,
                        _archiveSet,
                        true,
                        out timeOfCallUTC,
                        out titles,
                        out counters);
                    // Errors come back on the handle and are rethrown before any state is touched.
                    // A failed request leaves the previous values and TimeOfCallUTC as they were.
                    if (handle.Error != null)
                    {
                        throw handle.Error;
                    }
                }
                else
                {
                    ServiceOperations.ServiceOperationFactory.Operations.GetSnapshotStatistics(
                        handle,
                        true,
                        out timeOfCallUTC,
                        out titles,
                        out counters);
                    if (handle.Error != null)
                    {
                        throw handle.Error;
                    }
                }
            }

            // Existing values are cleared before the response is validated. If the count check
            // below throws, the object is left with no known or unknown entries and its old
            // TimeOfCallUTC.
            _stats.Clear();
            // The unknown list is reused across refreshes instead of being reallocated. Before the
            // first unknown name is ever seen it stays null.
            _unknownEntries?.Clear();
           
            // Titles and counters are parallel lists, where position x in one belongs to position
            // x in the other.
            int titleCount = titles.Count;

            // Make sure we have a title for every counter
            if (titleCount != counters.Count)
            {
                throw new PIException("Returned title count does not match counter count.");
            }

            // The timestamp is set only after the response passes the count check, so it never
            // describes a response that was rejected.
            TimeOfCallUTC = timeOfCallUTC;

            for (int x = 0; x < titleCount; x++)
            {
                string statName = titles[x];
                uint counter = counters[x];

                // Title matching uses invariant-culture case-insensitive comparison. A response
                // that repeats a known title, even in different case, makes Add throw partway
                // through, leaving only the entries added before it.
                if (StringToCounter.TryGetValue(statName, out SnapshotStatistic statistic))
                {
                    _stats.Add(statistic, new PIStatistic<SnapshotStatistic>(statName, counter, statistic));
                }
                else
                {
                    // The unknown list is created only when the first unrecognized title appears,
                    // so UnknownEntries may return null.
                    if (_unknownEntries == null)
                    {
                        _unknownEntries = new List<PIStatistic<SnapshotStatistic>>();
                    }

                    // Unknown titles may repeat, because they go into a list and not a keyed map.
                    _unknownEntries.Add(new PIStatistic<SnapshotStatistic>(statName, counter, SnapshotStatistic.Unknown));
                }
            }
        }

        /// <summary>
        /// Implements the GetEnumerator enumerable method to enumerate the known statistics the SDK understands.
        /// </summary>
        /// <returns>An enumerator to iterate the known statistics.</returns>
        public IEnumerator<PIStatistic<SnapshotStatistic>> GetEnumerator()
        {
            // Only known statistics are enumerated, unlike PIConnectionStatisticsEntry, which also
            // includes unknown ones. Unknown values have to be read through UnknownEntries.
            return _stats.Values.GetEnumerator();
        }

        /// <summary>
        /// Returns an enumerator that iterates through a collection.
        /// </summary>
        /// <returns>
        /// An <see cref="T:System.Collections.IEnumerator" /> object that can be used to iterate through the collection.
        /// </returns>
        System.Collections.IEnumerator System.Collections.IEnumerable.GetEnumerator()
        {
            return GetEnumerator();
        }

        /// <summary>  
        /// Gets a value indicating whether any unknown statistic counters were encountered, such as ones added by new SDK or server releases.
        /// </summary>
        public bool HasUnknownEntries
        {
            // The null check is needed because the list is created only on the first unknown
            // title.
            get { return _unknownEntries != null && _unknownEntries.Count > 0; }
        }

        /// <summary>
        /// Returns the list of unknown statistics we detected from the server.  If <see cref="HasUnknownEntries"/> is false, then
        /// this property may be null or empty.
        /// </summary>
        public IReadOnlyCollection<PIStatistic<SnapshotStatistic>> UnknownEntries
        {
            // This may be null as well as empty, so callers should check HasUnknownEntries or test
            // for null.
            get { return _unknownEntries; }
        }

        /// <summary>  
        /// Tests if there is a value in the connection statistics for the requested counter.  An exception
        /// will be thrown if you try to read an index that is unknown to this snapshot statistics object.
        /// </summary>
        /// <param name="item">Statistic we are testing availability of.</param> 
        /// <returns>True if the statistic is available.</returns> 
        public bool Contains(SnapshotStatistic item)
        {
            // Unknown is never a key in _stats, so this always returns false for it, whatever
            // HasUnknownEntries says.
            return _stats.ContainsKey(item);
        }

        /// <summary>  
        /// Gets the statistic at the specified index.  Note that an exception will occur if you do not check
        /// first with <see cref="Contains"/> before accessing an index.
        /// </summary> 
        /// <param name="index">Statistic to fetch.</param> 
        /// <returns>Statistic's value.</returns> 
        public PIStatistic<SnapshotStatistic> this[SnapshotStatistic index]
        {
            get { return _stats[index]; }
        }

        /// <summary>
        /// Gets the statistic at the specified index.  Note that an exception will occur if you do not check
        /// first with <see cref="Contains"/> before accessing an index.
        /// </summary>
        /// <param name="item">Statistic to fetch.</param> 
        /// <returns>Statistic's value.</returns> 
        /// <exception cref="KeyNotFoundException">Thrown if the statistic isn't present in this collection.</exception>
        public PIStatistic<SnapshotStatistic> Get(SnapshotStatistic item)
        {
            return _stats[item];
        }

        /// <summary>  
        /// Gets the count of possible values in the collection.
        /// </summary>  
        public int Count
        {
            // Unknown entries are not included, which keeps Count in line with what GetEnumerator
            // returns.
            get { return _stats.Count; }
        }
    }
}
