using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;

using OSIsoft.AF.Asset;
using OSIsoft.PI.Net;

namespace OSIsoft.AF.PI
{
    /// <summary>
    /// The digital state sets of a PI Data Archive, as <see cref="AFEnumerationSet"/> objects whose
    /// <see cref="AFEnumerationSet.PIServer"/> is the server. The sets are read from the server on
    /// first use and again by <see cref="Refresh"/>.
    /// </summary>
    /// <remarks>
    /// A set added with <see cref="Add"/> is created on the server when it is checked in; a change
    /// of an existing set replaces its states on the server at check-in.
    /// </remarks>
    public sealed class PIStateSets : IEnumerable<AFEnumerationSet>, ICollection
    {
        /// <summary>The ID of the server's own set of system states ("SYSTEM").</summary>
        internal const int SystemStateSetID = 0;

        private readonly object _lock = new object();
        private Dictionary<string, AFEnumerationSet> _byName = new Dictionary<string, AFEnumerationSet>(StringComparer.OrdinalIgnoreCase);
        private Dictionary<int, AFEnumerationSet> _byServerID = new Dictionary<int, AFEnumerationSet>();
        // The server's ID and name of each set read from the server; new sets have none yet.
        private Dictionary<Guid, KeyValuePair<int, string>> _serverKeys = new Dictionary<Guid, KeyValuePair<int, string>>();
        private bool _loaded;

        internal PIStateSets(PIServer server)
        {
            PIServer = server ?? throw new ArgumentNullException(nameof(server));
        }

        /// <summary>The server of the sets.</summary>
        public PIServer PIServer { get; }

        #region Loading

        private void LoadIfNeeded()
        {
            if (_loaded)
                return;
            lock (_lock)
            {
                if (!_loaded)
                    Load();
            }
        }

        /// <summary>
        /// Reads every set with its states. Sets that are new or checked out here keep their local
        /// state; the others are rebuilt from the server.
        /// </summary>
        private void Load()
        {
            PIServer.AutoConnect(true);

            var byName = new Dictionary<string, AFEnumerationSet>(StringComparer.OrdinalIgnoreCase);
            var byServerID = new Dictionary<int, AFEnumerationSet>();
            var serverKeys = new Dictionary<Guid, KeyValuePair<int, string>>();

            IEnumerable<DigitalTable> tables;
            try
            {
                tables = DigitalTable.GetAllDigitalTables(PIServer.Channel).ToList();
            }
            catch (Exception ex)
            {
                PIException.ConvertAndThrowException(PIServer, ex);
                throw;
            }

            foreach (DigitalTable table in tables)
            {
                AFEnumerationSet set = null;
                if (_byServerID.TryGetValue(table.ID, out AFEnumerationSet existing) && (existing.IsDirty || existing.CheckOutInfo != null))
                    set = existing;
                else
                    set = CreateSet(table);

                byName[set.Name] = set;
                byServerID[table.ID] = set;
                serverKeys[set.ID] = new KeyValuePair<int, string>(table.ID, table.Name);
            }

            // Sets added here and not yet on the server stay in the collection.
            foreach (AFEnumerationSet set in _byName.Values)
            {
                if (set.IsNew && !byName.ContainsKey(set.Name))
                    byName[set.Name] = set;
            }

            _byName = byName;
            _byServerID = byServerID;
            _serverKeys = serverKeys;
            _loaded = true;
        }

        private AFEnumerationSet CreateSet(DigitalTable table)
        {
            AFEnumerationSet set = AFEnumerationSet.CreateStateSet(table.ID, table.Name, PIServer, false);
            FillStates(set, table);
            return set;
        }

        private static void FillStates(AFEnumerationSet set, DigitalTable table)
        {
            int code = 0;
            foreach (string state in table)
                set.AddStateSetValue(state, code++);
            set.IsLoaded = true;
        }

        /// <summary>
        /// Reads the sets from the server again.
        /// </summary>
        public void Refresh()
        {
            lock (_lock)
            {
                Load();
            }
        }

        /// <summary>
        /// Reads the states of one set from the server again, dropping its local changes.
        /// </summary>
        internal void ReloadStateSet(AFEnumerationSet set)
        {
            if (set == null)
                throw new ArgumentNullException(nameof(set));

            lock (_lock)
            {
                if (!_serverKeys.TryGetValue(set.ID, out KeyValuePair<int, string> key))
                    return;

                PIServer.AutoConnect(true);
                DigitalTable table;
                try
                {
                    table = DigitalTable.GetDigitalTable(PIServer.Channel, key.Key);
                }
                catch (Exception ex)
                {
                    PIException.ConvertAndThrowException(PIServer, ex);
                    throw;
                }

                if (table == null)
                {
                    // The set was deleted on the server.
                    _serverKeys.Remove(set.ID);
                    _byServerID.Remove(key.Key);
                    _byName.Remove(set.Name);
                    set.RemovedByPIServer();
                    return;
                }

                table.Refresh();
                set.Clear();
                FillStates(set, table);
                if (!string.Equals(set.Name, table.Name, StringComparison.Ordinal))
                {
                    _byName.Remove(set.Name);
                    set.Name = table.Name;
                    _byName[table.Name] = set;
                }
                _serverKeys[set.ID] = new KeyValuePair<int, string>(table.ID, table.Name);
                set.ReloadedByPIServer();
            }
        }

        #endregion

        #region Saving

        private static List<string> States(AFEnumerationSet set)
        {
            // A digital set's states are numbered from 0 by position, so the values are written
            // in order of their codes.
            return set.OrderBy(v => v.Value).Select(v => v.Name).ToList();
        }

        private void CheckNoErrors(NameTable errors, AFEnumerationSet set)
        {
            if (errors == null)
                return;
            var names = new List<string>();
            foreach (object error in (IEnumerable)errors)
                names.Add(Convert.ToString(error, System.Globalization.CultureInfo.CurrentCulture));
            throw new PIException(PIServer, AFSupport.FormatString(Properties.Resources.ERR_CANNOT_SET_TO_NULL, set.Name + ": " + string.Join(", ", names)), 0);
        }

        /// <summary>
        /// Creates a new set on the server with its states.
        /// </summary>
        internal void AddSetToPIServer(AFEnumerationSet set)
        {
            if (set == null)
                throw new ArgumentNullException(nameof(set));

            PIServer.AutoConnect(true);
            DigitalTable table;
            NameTable errors;
            try
            {
                table = DigitalTable.AddTable(PIServer.Channel, set.Name, States(set), out errors);
            }
            catch (Exception ex)
            {
                PIException.ConvertAndThrowException(PIServer, ex);
                throw;
            }
            CheckNoErrors(errors, set);

            lock (_lock)
            {
                if (table != null)
                {
                    _byServerID[table.ID] = set;
                    _serverKeys[set.ID] = new KeyValuePair<int, string>(table.ID, table.Name);
                }
                _byName[set.Name] = set;
            }
        }

        /// <summary>
        /// Replaces the states of an existing set on the server.
        /// </summary>
        /// <exception cref="NotSupportedException">The set was renamed; the server's sets can only be replaced by name.</exception>
        internal void UpdateSetOnPIServer(AFEnumerationSet set)
        {
            if (set == null)
                throw new ArgumentNullException(nameof(set));

            string serverName = set.Name;
            lock (_lock)
            {
                if (_serverKeys.TryGetValue(set.ID, out KeyValuePair<int, string> key))
                    serverName = key.Value;
            }
            if (!string.Equals(serverName, set.Name, StringComparison.OrdinalIgnoreCase))
                throw new NotSupportedException(AFSupport.FormatString(Properties.Resources.ERR_CANNOT_ASSOCIATE_WITH_PISERVER) + " (" + serverName + " -> " + set.Name + ")");

            PIServer.AutoConnect(true);
            NameTable errors;
            try
            {
                DigitalTable.ReplaceTable(PIServer.Channel, serverName, States(set), out errors);
            }
            catch (Exception ex)
            {
                PIException.ConvertAndThrowException(PIServer, ex);
                throw;
            }
            CheckNoErrors(errors, set);
        }

        #endregion

        #region Collection

        /// <summary>
        /// Creates a new set, checked out; it is created on the server when checked in.
        /// </summary>
        /// <param name="name">The name of the set.</param>
        /// <returns>The new set.</returns>
        /// <exception cref="ArgumentException">A set of that name exists.</exception>
        public AFEnumerationSet Add(string name)
        {
            LoadIfNeeded();
            lock (_lock)
            {
                if (!string.IsNullOrEmpty(name) && _byName.ContainsKey(name.Trim()))
                    throw new ArgumentException(AFSupport.FormatString(Properties.Resources.ERR_ALREADY_EXISTS, name), nameof(name));

                AFEnumerationSet set = AFEnumerationSet.CreateStateSet(0, name, PIServer, true);
                _byName[set.Name] = set;
                set.AddPIServerSubObjectEvent(AFChangeAction.SubObjectAdd, AFIdentity.EnumerationSet, set.ID, PIServer);
                return set;
            }
        }

        /// <summary>
        /// Removes a set that was added and not yet created on the server.
        /// </summary>
        /// <param name="set">The set.</param>
        /// <returns>True when the set was removed.</returns>
        /// <exception cref="NotSupportedException">The set exists on the server; its digital sets cannot be deleted through this connection.</exception>
        public bool Remove(AFEnumerationSet set)
        {
            if (set == null)
                return false;

            lock (_lock)
            {
                if (_serverKeys.ContainsKey(set.ID))
                    throw new NotSupportedException(AFSupport.FormatString(Properties.Resources.ERR_NO_WRITE_PERMISSION, set.Name));

                if (_byName.TryGetValue(set.Name, out AFEnumerationSet found) && ReferenceEquals(found, set))
                {
                    _byName.Remove(set.Name);
                    set.RemovedByPIServer();
                    return true;
                }
                return false;
            }
        }

        /// <summary>
        /// Keeps the name index in step with a renamed set.
        /// </summary>
        internal void ChangeItemName(AFEnumerationSet set, string newName)
        {
            lock (_lock)
            {
                string oldName = _byName.FirstOrDefault(p => ReferenceEquals(p.Value, set)).Key;
                if (oldName != null)
                    _byName.Remove(oldName);
                if (!string.IsNullOrEmpty(newName))
                    _byName[newName] = set;
            }
        }

        /// <summary>The number of sets.</summary>
        public int Count
        {
            get
            {
                LoadIfNeeded();
                return _byName.Count;
            }
        }

        /// <summary>Gets a set by name (ignoring case), or null.</summary>
        public AFEnumerationSet this[string name]
        {
            get
            {
                if (string.IsNullOrEmpty(name))
                    return null;
                LoadIfNeeded();
                lock (_lock)
                {
                    return _byName.TryGetValue(name, out AFEnumerationSet set) ? set : null;
                }
            }
        }

        /// <summary>True when a set of that name exists.</summary>
        public bool Contains(string name)
        {
            return this[name] != null;
        }

        /// <summary>
        /// Gets the set with a digital set ID of the server, or null.
        /// </summary>
        internal AFEnumerationSet GetStateSet(int stateSetID)
        {
            LoadIfNeeded();
            lock (_lock)
            {
                if (_byServerID.TryGetValue(stateSetID, out AFEnumerationSet set))
                    return set;
            }

            // A set created on the server after the sets were read.
            Refresh();
            lock (_lock)
            {
                return _byServerID.TryGetValue(stateSetID, out AFEnumerationSet set) ? set : null;
            }
        }

        /// <summary>
        /// Gets the server's set of system states ("SYSTEM", digital set 0).
        /// </summary>
        public AFEnumerationSet GetSystemStateSet()
        {
            LoadIfNeeded();
            lock (_lock)
            {
                return _byServerID.TryGetValue(SystemStateSetID, out AFEnumerationSet set) ? set : null;
            }
        }

        /// <summary>
        /// Gets the state of a digital set of the server as an enumeration value. An unknown set or
        /// state gives a value named by its code that belongs to no set.
        /// </summary>
        /// <param name="stateSetID">The digital set ID of the server.</param>
        /// <param name="state">The state code.</param>
        internal AFEnumerationValue GetDigitalState(int stateSetID, int state)
        {
            AFEnumerationSet set = null;
            try
            {
                set = GetStateSet(stateSetID);
            }
            catch (Exception ex) when (!(ex is OutOfMemoryException))
            {
                AF.Diagnostics.AFETWTrace.WriteError(ex);
            }

            AFEnumerationValue value = set?.GetByValue(state);
            if (value == null && set != null)
            {
                // The state may have been added on the server since the set was read.
                try
                {
                    ReloadStateSet(set);
                    value = set.GetByValue(state);
                }
                catch (Exception ex) when (!(ex is OutOfMemoryException))
                {
                    AF.Diagnostics.AFETWTrace.WriteError(ex);
                }
            }

            return value ?? new AFEnumerationValue(state.ToString(System.Globalization.CultureInfo.InvariantCulture), state);
        }

        /// <summary>
        /// The ID of the <see cref="AFEnumerationSet"/> of a server's digital set: the same for the
        /// same server and set every time the set is read.
        /// </summary>
        internal static Guid GenerateSetID(PIServer piServer, int stateSetID)
        {
            byte[] bytes = (piServer?.ID ?? Guid.Empty).ToByteArray();
            byte[] idBytes = BitConverter.GetBytes(stateSetID);
            // Mix the set ID into the bytes the state IDs (AFEnumerationValue.CreateUniqueStateId)
            // leave alone, so set and state IDs never collide.
            for (int i = 0; i < 4; i++)
                bytes[10 + i] ^= idBytes[i];
            bytes[7] ^= 0x5A;
            return new Guid(bytes);
        }

        /// <inheritdoc/>
        public IEnumerator<AFEnumerationSet> GetEnumerator()
        {
            LoadIfNeeded();
            List<AFEnumerationSet> sets;
            lock (_lock)
            {
                sets = _byName.Values.OrderBy(s => s.Name, StringComparer.CurrentCultureIgnoreCase).ToList();
            }
            return sets.GetEnumerator();
        }

        IEnumerator IEnumerable.GetEnumerator() => GetEnumerator();

        void ICollection.CopyTo(Array array, int index)
        {
            foreach (AFEnumerationSet set in this)
                array.SetValue(set, index++);
        }

        object ICollection.SyncRoot => _lock;

        bool ICollection.IsSynchronized => false;

        #endregion
    }
}
