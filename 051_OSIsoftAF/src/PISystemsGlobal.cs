/*
 * Keeps PISystem objects in a name-keyed collection that ignores case, plus a Guid-keyed index and
 * an alias dictionary, so a system can be found by name, alias or ID. A name lookup can auto-add
 * an unknown name when the directory options allow it, but first tries to match the name against
 * the hosts of existing systems and, on a match, records it as an alias. Inserts, removals and
 * replacements pass through overridden hooks that keep the ID index in step, save to
 * AFConfigSettings unless loading, and raise Changed with a PISystems wrapper as sender. The
 * default system is held as a cached object plus an ID, resolved lazily and falling back to the
 * first non-deleted system. Refresh re-reads configuration, refreshes connected systems in
 * parallel, then raises their queued events one by one on the calling thread.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Diagnostics;
using System.Diagnostics.CodeAnalysis;

using OSIsoft.AF.PI;
using OSIsoft.AF.Diagnostics;
using OSIsoft.AF.Support;

namespace OSIsoft.AF
{
    #region Internal class: PISystemsGlobal
    /// <summary>
    /// The PISystemsGlobal
    /// </summary>
    [DebuggerDisplay("PISystemsGlobal Count = {Count}")]
    internal class PISystemsGlobal : KeyedCollection<string, PISystem>, IAFChangedEvent, IPISystemProvider
    {
        #region Constructors

        /// <summary>
        /// Names are keyed ignoring case, and the base class builds its lookup dictionary only once
        /// the count exceeds 10, scanning the list below that; the user id stored here is what
        /// ValidateCaller later checks against.
        /// </summary>
        internal PISystemsGlobal(string currentUserName, string currentUserId)
            : base(StringComparer.OrdinalIgnoreCase, 10)
        {
            UserIdentity = currentUserId;
            CurrentUserName = currentUserName;
        }
        #endregion

        /// <summary>
        /// A change has occured
        /// </summary>
        public event EventHandler<AFChangedEventArgs> Changed;

        /// <summary>
        /// Copying Changed into a local keeps the null check and the call on the same delegate. Any
        /// exception from a handler is caught and only traced, so add, remove and default changes
        /// never fail because of a subscriber.
        /// </summary>
        void RaiseSubObjectChangedEvent(AFChangeAction action, AFIdentity identity, Guid id)
        {
            var handler = Changed;
            if (handler != null)
            {
                try
                {
                    var args = new AFChangedEventArgs(action, identity, id, Guid.Empty);
                    if (AFETWTrace.IsEventsEnabled)
                        AFETWTrace.Write(Properties.NonTranslatable.ETW_RAISE_PISYSTEMS_EVENT, args);
                    handler(new PISystems(this), args);
                }
                catch (Exception ex) // There is no way to handle these exceptions where we do not want to throw them back to the calling code.
                {
                    if (AFETWTrace.IsErrorEnabled)
                        AFETWTrace.WriteError(ex);
                }
            }
        }

        #region Aliases

        /// <summary>
        /// Aliases are matched ignoring case and are not checked against system names here; a taken
        /// alias either returns false or throws, with the message naming the system that already
        /// holds it. Returns true only when the alias was added.
        /// </summary>
        internal bool AddAlias(string aliasName, PISystem system, bool ignoreErrors = false)
        {
            PISystem existing;
            if (_aliasCollection.TryGetValue(aliasName, out existing))
            {
                if (ignoreErrors)
                {
                    return false;
                }
                else
                {
                    throw new ArgumentException(AFSupport.FormatString(Properties.Resources.ERR_ALIAS_ALREADY_EXISTS,
                                                                       aliasName, existing.FriendlyName()));
                }
            }
            _aliasCollection.Add(aliasName, system);
            return true;
        }

        /// <summary>
        /// An unknown alias is silently ignored.
        /// </summary>
        internal void RemoveAlias(string aliasName)
        {
            if (_aliasCollection.ContainsKey(aliasName))
            {
                _aliasCollection.Remove(aliasName);
            }
        }

        /// <summary>
        /// Keys are gathered first and removed afterwards because a Dictionary cannot be changed
        /// while it is enumerated; systems are matched by reference.
        /// </summary>
        internal void ClearAliases(PISystem system)
        {
            if (system == null)
            {
                return;
            }
            List<string> existing = new List<string>();
            foreach (var kv in _aliasCollection)
            {
                if (kv.Value == system)
                {
                    existing.Add(kv.Key);
                }
            }
            foreach (string key in existing)
            {
                _aliasCollection.Remove(key);
            }
        }
        #endregion

        #region Properties/Accessors

        /// <summary>
        /// Gets the specified PI System using its unique Id
        /// </summary>
        public PISystem this[Guid id]
        {
            // Returns null rather than throwing when no system has this ID.
            get
            {
                PISystem system;
                if (_idCollection.TryGetValue(id, out system))
                {
                    return system;
                }
                return null;
            }
        }

        /// <summary>
        /// Gets the specified PI System using its name (or alias) 
        /// </summary>
        public PISystem this[string name]
        {
            // Whether an unknown name is auto-added depends on the AutoAdd directory option at the
            // time of the call.
            get
            {
                return GetByName(name, AutoAdd);
            }
        }

        /// <summary>
        /// Order is trimmed name, exact system name, alias, then auto-add. Example with AutoAdd on
        /// and CheckIP off: "srv1" is neither a name nor an alias, but an existing system's host is
        /// "SRV1", so "srv1" joins that system's alias list and that system is returned with
        /// nothing added. Without a host match, Add creates a new system. With auto-add off, the
        /// failed alias lookup leaves found null, so null is returned.
        /// </summary>
        internal PISystem GetByName(string name, bool autoAdd)
        {
            name = AFSupport.TrimString(name);
            if (string.IsNullOrEmpty(name))
            {
                return null;
            }

            if (base.Contains(name))
            {
                return base[name];
            }

            PISystem found;
            if (_aliasCollection.TryGetValue(name, out found))
            {
                return found;
            }

            if (autoAdd)
            {
                string errorMsg;
                // A name that fails AFObject.ValidateName is never auto-added; the error text is
                // discarded.
                autoAdd = AFObject.ValidateName(name, out errorMsg);
                string testIP = name;
                if (autoAdd && CheckIP)
                {
                    // With CheckIP on, the name is resolved first, and an empty result stops
                    // auto-add.
                    testIP = AFSupport.CheckIPAddress(name);
                    if (string.IsNullOrEmpty(testIP))
                    {
                        autoAdd = false;
                    }
                }
                if (autoAdd && !string.IsNullOrEmpty(testIP))
                {
                    foreach (PISystem system in this)
                    {
                        try
                        {
                            // Each host is resolved the same way as the name, so both sides are
                            // compared in the same form; a host that throws is traced and skipped
                            // so the scan continues.
                            string checkIP = CheckIP ? AFSupport.CheckIPAddress(system.ConnectionInfo.Host) : system.ConnectionInfo.Host;
                            if (string.Equals(testIP, checkIP, StringComparison.OrdinalIgnoreCase))
                            {
                                autoAdd = false;
                                found = system;
                                found.AliasNameList.Add(name);
                                break;
                            }
                        }
                        catch (Exception ex)
                        {
                            if (AFETWTrace.IsErrorEnabled)
                                AFETWTrace.WriteError(ex);
                        }
                    }

                    if (autoAdd)
                    {
                        // Goes through Add, so the new system is validated, saved and announced
                        // like any other insert.
                        found = Add(name);
                    }
                }
            }
            return found;
        }

        /// <summary>
        /// Exact system names only, with no trimming, alias lookup or auto-add.
        /// </summary>
        internal PISystem GetByNameOnly(string name)
        {
            if (!string.IsNullOrEmpty(name))
            {
                if (base.Contains(name))
                {
                    return base[name];
                }
            }
            return null;
        }

        /// <summary>
        /// Gets a value indicating whether the PI system collection contains an PI system with the specified key
        /// </summary>
        /// <param name="id">A PI system id to check for</param>
        /// <returns>True if the PI system collection contains an PI system with the specified key; otherwise false</returns>
        [DebuggerStepThrough]
        public new bool Contains(Guid id)
        {
            // Checks the ID index only.
            return _idCollection.Contains(id);
        }

        /// <summary>
        /// Gets a value indicating whether the PI system collection contains an PI system with the specified key
        /// </summary>
        /// <param name="name">A PI system name to check for</param>
        /// <returns>True if the PI system collection contains an PI system with the specified key; otherwise false</returns>
        new public bool Contains(string name)
        {
            // Trims, then checks system names and then aliases, but never auto-adds.
            name = AFSupport.TrimString(name);
            if (string.IsNullOrEmpty(name))
            {
                return false;
            }
            bool hasItem = base.Contains(name);
            if (!hasItem)
            {
                hasItem = _aliasCollection.ContainsKey(name);
            }
            return hasItem;
        }

        /// <summary>
        /// Returns the version string for the AFSDK requested by the calling code.
        /// </summary>
        public static string Version
        {
            [DebuggerStepThrough]
            get
            {
                // Computed on the first read and kept in a static field shared by all instances.
                if (_version == null)
                {
                    _version = AFSupport.GetVersionString();
                }
                return _version;
            }
        }

        /// <summary>
        /// Gets or sets the default selected PISystem.
        /// </summary>
        /// <exception cref = "ArgumentNullException">The PISystem specified is null.</exception>
        /// <exception cref = "ArgumentException">The default PISystem cannot be deleted.</exception>
        public PISystem DefaultPISystem
        {
            [DebuggerStepThrough]
            get
            {
                // May pick and save a fallback default when none is set or the stored one was
                // deleted.
                return GetDefaultPISystem(false);
            }
            set
            {
                // Rejects null or deleted systems. The previous default, then the new one, each
                // get a Change event on the system and a SubObjectChange event on this collection.
                AFObject.CheckNullOrDeleted("DefaultPISystem", value);

                if (value != DefaultPISystem)
                {
                    PISystem last = DefaultPISystem;
                    SetDefaultPISystem(value);

                    // Raise the appropriate change events to indicate a change in the default system
                    if (last != null)
                    {
                        last.AddChangedEvent(AFChangeAction.Change);
                        RaiseSubObjectChangedEvent(AFChangeAction.SubObjectChange, last.Identity, last.ID);
                    }
                    value.AddChangedEvent(AFChangeAction.Change);
                    RaiseSubObjectChangedEvent(AFChangeAction.SubObjectChange, value.Identity, value.ID);
                }
            }
        }
        #endregion

        #region Shared methods

        /// <summary>
        /// Ensure PI 3.x clients have a unique identity and user to prevent
        /// name collisions that can cause failures or deadlocks and to prevent shutdown in use problems
        /// </summary>
        public static void SetApplicationIdentity(string appIdentity)
        {
            // Forwards to PIServersGlobal.
            PIServersGlobal.AddApplicationID(appIdentity);
        }

        /// <summary>
        /// Refreshes all PI System configuration settings from persisted values in the registry. Loads
        /// any new PI System if needed and allows the Default PI System to be updated by an external operation.
        /// Note that this API will never remove any existing PI System unless you refreshed externally using PSE.
        /// </summary>
        /// <param name="refreshConnectedPISystems">If true, also refresh all connected PISystems associated with this collection</param>
        /// <param name="refreshDatabases">If true, also refresh databases for the PISystems.</param>
        public void Refresh(bool refreshConnectedPISystems, bool refreshDatabases)
        {
            // Lock to prevent other thread from changing the configuration
            lock (AFConfigSettings.SyncObject)
            {
                // Refresh AFSystemNames from registry first, then the underlying PI System configuration strings.
                if (!PISystems.Manager.RefreshPISystemsConfigSettings(this))
                {
                    // When the manager does not refresh the settings, configuration is read
                    // directly, still under the shared config lock.
                    AFConfigSettings.Read(this, false);
                }
            }

            // A concurrent queue because the parallel loop bodies enqueue from several threads.
            var eventSystemQueue = new System.Collections.Concurrent.ConcurrentQueue<PISystem>();
            if (refreshConnectedPISystems)
            {
                try
                {
                    // Disconnected systems are skipped. InitEventItems reports whether events
                    // should be raised; for those systems the events are cached after Refresh and
                    // the system is queued.
                    System.Threading.Tasks.Parallel.ForEach(this, (system) =>
                    {
                        if (system.IsConnectedToRemoteServer)
                        {
                            bool raiseEvent = system.EventQueue.InitEventItems();
                            system.Refresh(refreshDatabases);
                            if (raiseEvent)
                            {
                                system.EventQueue.CacheEventItems();
                                eventSystemQueue.Enqueue(system);
                            }
                        }}
                    );
                }
                finally
                {
                    // Runs in finally, so systems already refreshed still raise their events even
                    // if another system's refresh throws out of Parallel.ForEach. Events are
                    // raised in sequence here after the parallel work ends.
                    PISystem system;
                    while (eventSystemQueue.TryDequeue(out system))
                    {
                        system.EventQueue.RaiseEventItems(true);
                    }
                }
            }

            // Refresh any PI servers associated with above PI System instances.
            if (_piServers != null)
            {
                // Only when the PI servers collection has already been created through PIServers.
                _piServers.Refresh(refreshConnectedPISystems);
            }

            // Remove any PISystem instances that are not configured
            PISystems.Manager.CleanUpCache();
        }
        #endregion

        #region Public methods

        /// <summary>
        /// Adds a new PI System with the specified name or URI, all other settings will be default.
        /// </summary>
        /// <param name="name">The name or URI of this PI System.</param>
        /// <exception cref="ArgumentNullException"><paramref name="name"/> is null.</exception>
        public PISystem Add(string name)
        {
            // A trailing "*" is expanded to a free name before validation. Throws
            // ArgumentNullException for blank, ArgumentException for an invalid name and
            // InvalidOperationException for a duplicate. base.Add routes through InsertItem, so
            // the system is saved and announced.
            name = ExpandAndValidateName(name);
            PISystem settings = new PISystem(this, name);
            base.Add(settings);
            return settings;
        }

        /// <summary>
        /// Removes the PI System using the specified unique Id.
        /// </summary>
        [DebuggerStepThrough]
        public new bool Remove(Guid id)
        {
            // An unknown ID gives null, which is not in the list, so false is returned.
            return base.Remove(this[id]);
        }

        /// <summary>
        /// Disconnects all connected PI Systems and clears the identity cache.
        /// </summary>
        public void DisconnectAll()
        {
            // The identity cache is cleared once, after every system has been disconnected.
            foreach (PISystem system in this)
            {
                system.DisconnectInternal();
            }
            AFCache.ClearInternal(false);
        }
        #endregion

        #region Sort

        /// <summary>
        /// Sorts the items in the entire collection.
        /// </summary>
        public void Sort()
        {
            // Items is the list that Collection<T> wraps. If it is not a List<PISystem>, nothing
            // happens. Reordering does not disturb the name or ID lookups, since they map keys to
            // items and not to positions. Uses PISystem's own comparison.
            List<PISystem> items = this.Items as List<PISystem>;
            if (items != null)
            {
                items.Sort();
            }
        }

        /// <summary>
        /// Sorts the items in the entire collection using the specified comparer.
        /// </summary>
        public void Sort(IComparer<PISystem> comparer)
        {
            List<PISystem> items = this.Items as List<PISystem>;
            if (items != null)
            {
                items.Sort(comparer);
            }
        }

        /// <summary>
        /// Sorts the specified range in the collection using the specified comparer.
        /// </summary>
        public void Sort(int index, int count, IComparer<PISystem> comparer)
        {
            // Requires index >= 0, count >= 0 and index + count <= Count. Example: Count 5, index
            // 3, count 3 gives 5 - 3 = 2 < 3, so ArgumentException.
            if (index < 0)
            {
                throw new ArgumentOutOfRangeException("index", index, Properties.Resources.ERR_MUST_BE_GREATER_THAN_EQUAL_ZERO);
            }
            if (count < 0)
            {
                throw new ArgumentOutOfRangeException("count", count, Properties.Resources.ERR_MUST_BE_GREATER_THAN_EQUAL_ZERO);
            }
            if (this.Count - index < count)
            {
                throw new ArgumentException(Properties.Resources.ERR_INVALID_OFFSET_LENGTH);
            }
            List<PISystem> items = this.Items as List<PISystem>;
            if (items != null)
            {
                items.Sort(index, count, comparer);
            }
        }

        /// <summary>
        /// Sorts the specified range in the collection using the specified comparer.
        /// </summary>
        public void Sort(int index, int count, IComparer comparer)
        {
            // A comparer that also implements IComparer<PISystem> is passed to the typed overload
            // first.
            IComparer<PISystem> typedComparer = comparer as IComparer<PISystem>;
            if (typedComparer != null)
            {
                Sort(index, count, typedComparer);
            }

            if (index < 0)
            {
                throw new ArgumentOutOfRangeException("index", index, Properties.Resources.ERR_MUST_BE_GREATER_THAN_EQUAL_ZERO);
            }
            if (count < 0)
            {
                throw new ArgumentOutOfRangeException("count", count, Properties.Resources.ERR_MUST_BE_GREATER_THAN_EQUAL_ZERO);
            }
            if (this.Count - index < count)
            {
                throw new ArgumentException(Properties.Resources.ERR_INVALID_OFFSET_LENGTH);
            }

            // The range is sorted in an array copy and written back with Clear and AddRange on the
            // raw list, which bypasses ClearItems and InsertItem, so nothing is saved and no
            // events fire.
            List<PISystem> items = this.Items as List<PISystem>;
            PISystem[] array = items.ToArray();
            System.Array.Sort(array, index, count, comparer);
            items.Clear();
            items.AddRange(array);
        }
        #endregion

        public PIServersGlobal PIServers
        {
            get
            {
                // Created lazily under a lock on the ID index so concurrent first reads get one
                // shared instance.
                lock (_idCollection)
                {
                    if (_piServers == null)
                    {
                        _piServers = new PIServersGlobal(this);
                    }
                    return _piServers;
                }
            }
        }

        static bool AutoAdd
        {
            [DebuggerStepThrough]
            get
            {
                // Read from the static PISystems.DirectoryOptions on every call, so a change
                // applies to the next lookup.
                return (PISystems.DirectoryOptions & PISystems.AFDirectoryOptions.AutoAdd) != 0;
            }
        }
        static bool CheckIP
        {
            [DebuggerStepThrough]
            get
            {
                // When set, names and hosts are compared after resolving through
                // AFSupport.CheckIPAddress instead of as raw text.
                return (PISystems.DirectoryOptions & PISystems.AFDirectoryOptions.CheckIP) != 0;
            }
        }

        // Gets the name in the PI System for the specified item.
        [DebuggerStepThrough]
        protected override string GetKeyForItem(PISystem item)
        {
            // A null item maps to the empty-string key.
            if (item == null)
                return string.Empty;
            return item.Name;
        }

        [DebuggerStepThrough]
        protected override void InsertItem(int index, PISystem item)
        {
            // The standard Collection<T> insertion path always saves and raises events.
            InsertItem(index, item, true, false);
        }

        /// <summary>
        /// base.InsertItem runs first and throws on a duplicate name, so the ID index, the save and
        /// the event happen only after a successful insert. inLoad true skips saving; raiseEvents
        /// false suppresses Changed.
        /// </summary>
        internal void InsertItem(int index, PISystem item, bool raiseEvents, bool inLoad)
        {
            base.InsertItem(index, item);
            if (!_idCollection.Contains(item.ID))
                _idCollection.Add(item);
            if (!inLoad)
                AFConfigSettings.Save(item, AFChangeInfoAction.Added, false);
            if (raiseEvents)
                RaiseSubObjectChangedEvent(AFChangeAction.SubObjectAdd, item.Identity, item.ID);
        }

        [DebuggerStepThrough]
        protected override void RemoveItem(int index)
        {
            RemoveItem(index, true, false);
        }

        internal void RemoveItem(int index, bool raiseEvents, bool inLoad)
        {
            // The item is captured before removal because its ID, connection and events are still
            // needed afterwards; clearing DefaultPISystemID also drops the cached default.
            PISystem item = this[index];
            Guid unRemovedSettingsID = item != null ? item.ID : Guid.Empty;
            if (item == _defaultPISystem)
            {
                // Prevents remove from calling setDefaultPISystem.
                DefaultPISystemID = Guid.Empty;
            }

            // Do not remove from AFConfigSettings cache until config written to disk to facilitate undo
            if (item != null && item.ConnectionInfo != null && item.ConnectionInfo.IsConnected)
            {
                // A connected system is disconnected before it leaves the collection.
                item.DisconnectInternal();
            }
            base.RemoveItem(index);
            if (item != null)
            {
                // Its aliases are cleared and it is marked deleted, so GetDefaultPISystem and the
                // DefaultPISystem setter will treat it as gone.
                item.AliasNameList.ClearItems();
                item.IsDeleted = true;
            }
            // The ID index is rebuilt from the remaining items rather than having one key removed.
            _idCollection.Clear();
            foreach (PISystem settings in this)
            {
                if (!_idCollection.Contains(settings.ID))
                {
                    _idCollection.Add(settings);
                }
            }
            if (!inLoad)
            {
                // Unless loading, the manager's settings are removed by the captured ID, the
                // removal is saved and the item gets a Delete event.
                PISystems.Manager.RemoveSettings(unRemovedSettingsID);
                AFConfigSettings.Save(item, AFChangeInfoAction.Removed, false, true);
                item.AddChangedEvent(AFChangeAction.Delete);
            }
            if (raiseEvents)
                RaiseSubObjectChangedEvent(AFChangeAction.SubObjectRemove, item.Identity, item.ID);
        }

        // Clears the PI System internal hashtables.
        protected override void ClearItems()
        {
            // Drops the cached default but keeps _defaultPISystemID, and raises a single
            // SubObjectRefresh event for the system identity instead of one event per item.
            _defaultPISystem = null;
            base.ClearItems();
            _idCollection.Clear();
            AFConfigSettings.Clear();
            RaiseSubObjectChangedEvent(AFChangeAction.SubObjectRefresh, AFIdentity.System, Guid.Empty);
        }

        // Sets an item at a given index in the PI System internal list and the PI System internal table.
        protected override void SetItem(int index, PISystem item)
        {
            // A null item is ignored entirely. Otherwise the replacement is indexed by ID and
            // saved as Updated, without raising Changed.
            if (item != null)
            {
                base.SetItem(index, item);
                if (!_idCollection.Contains(item.ID))
                    _idCollection.Add(item);
                AFConfigSettings.Save(item, AFChangeInfoAction.Updated, false, true);
            }
        }

        [DebuggerStepThrough]
        internal void LoadDefaultPISystem(PISystem system)
        {
            // Sets only the cached object; the ID and the saved setting are left alone.
            _defaultPISystem = system;
        }

        internal Guid DefaultPISystemID
        {
            [DebuggerStepThrough]
            get { return _defaultPISystemID; }
            set
            {
                // Drops the cached default when its ID no longer matches, so the next
                // GetDefaultPISystem resolves it again from the ID.
                _defaultPISystemID = value;
                if (_defaultPISystem != null && _defaultPISystem.ID != value)
                {
                    _defaultPISystem = null;
                }
            }
        }

        /// <summary>
        /// A deleted cached default is dropped, then the stored ID is tried, and then the first
        /// non-deleted system in list order. Example: the default was deleted, so its ID lookup
        /// returns a deleted system, the ID is cleared, the first live system becomes default, its
        /// ID is stored and it is saved unless inLoad. An empty collection gives null.
        /// </summary>
        internal PISystem GetDefaultPISystem(bool inLoad)
        {
            if (_defaultPISystem != null && _defaultPISystem.IsDeleted)
            {
                _defaultPISystem = null;
            }
            if (_defaultPISystem == null && Count > 0)
            {
                if (DefaultPISystemID != Guid.Empty)
                {
                    _defaultPISystem = this[DefaultPISystemID];
                    if (_defaultPISystem != null && _defaultPISystem.IsDeleted)
                    {
                        DefaultPISystemID = Guid.Empty;
                        _defaultPISystem = null;
                    }
                }
                if (_defaultPISystem == null)
                {
                    foreach (PISystem settings in this)
                    {
                        if (settings != null && !settings.IsDeleted)
                        {
                            LoadDefaultPISystem(settings);
                            DefaultPISystemID = settings.ID;
                            if (inLoad)
                            {
                                // While loading, the fallback is chosen but not saved.
                                return _defaultPISystem;
                            }
                            AFConfigSettings.SaveDefaultPISystem(settings);
                           break;
                        }
                    }
                }
            }
            return _defaultPISystem;
        }

        /// <summary>
        /// newSystem must not be null. The object is cached before the ID is set, and because the
        /// IDs match, the ID setter keeps it cached.
        /// </summary>
        internal void SetDefaultPISystem(PISystem newSystem)
        {
            LoadDefaultPISystem(newSystem);
            DefaultPISystemID = newSystem.ID;
            AFConfigSettings.SaveDefaultPISystem(newSystem);
        }


        internal string ExpandAndValidateName(string name)
        {
            // Expansion runs before validation so a generated name is also checked.
            name = ExpandUniqueName(name);
            ValidateName(name);
            return name;
        }

        internal string ExpandUniqueName(string name)
        {
            // Trims first; a blank name throws, and a trailing "*" asks for a free name built from
            // the prefix.
            name = AFSupport.TrimString(name);
            if (string.IsNullOrEmpty(name))
            {
                throw new ArgumentNullException("name");
            }
            if (name.EndsWith("*", StringComparison.OrdinalIgnoreCase))
            {
                name = GenerateUniqueName(name.Substring(0, name.Length - 1));
            }
            return name;
        }

        /// <summary>
        /// Only system names are checked, not aliases. Example: if "Srv07" is taken, the loop
        /// strips "07" (suffix 7, digits 2), so the format is "{0}{1:D2}" and "Srv08", "Srv09" and
        /// so on are tried until one is free. If "Srv" is taken, digits becomes 1, giving "Srv1". D
        /// is a minimum width, so "Srv99" leads to "Srv100". An empty prefix becomes "System", and
        /// a prefix that is not taken is returned unchanged.
        /// </summary>
        string GenerateUniqueName(string name)
        {
            int suffix = 0;
            int exp = 1;
            int digits = 0;

            if (string.IsNullOrEmpty(name))
            {
                name = "System";
            }
            if (!base.Contains(name))
            {
                return name;
            }
            // Length > 1 keeps at least one character, so a prefix made only of digits is never
            // stripped to empty.
            while (name.Length > 1 && Char.IsDigit(name[name.Length - 1]))
            {
                suffix += ((int)(name[name.Length - 1] - '0'))*exp;
                exp *= 10;
                digits++;
                name = name.Substring(0, name.Length - 1);
            }
            if (digits == 0)
            {
                digits = 1;
            }
            string format = "{0}{1:D" + digits.ToString(System.Globalization.CultureInfo.InvariantCulture) + "}";
            string newSystem = AFObject.InvariantCultureFormat(format, name, ++suffix);
            while (base.Contains(newSystem))
            {
                newSystem = AFObject.InvariantCultureFormat(format, name, ++suffix);
            }

            return newSystem;
        }

        /// <summary>
        /// The format check comes first and throws ArgumentException with the name as the parameter
        /// name; a duplicate system name, matched ignoring case but not against aliases, then
        /// throws InvalidOperationException.
        /// </summary>
        internal void ValidateName(string name)
        {
            string errorMsg;
            if (!AFObject.ValidateName(name, out errorMsg))
            {
                throw new ArgumentException(errorMsg, name);
            }

            if (base.Contains(name))
            {
                throw new InvalidOperationException(AFSupport.FormatString(
                                 Properties.Resources.ERR_ALREADY_EXISTS, name));
            }
        }
        #region AFGuidCollection Class

        /// <summary>
        /// A second index over the same PISystem objects, keyed by ID with the default Guid
        /// comparer and the same dictionary threshold of 10.
        /// </summary>
        private class AFGuidCollection : KeyedCollection<Guid, PISystem>
        {
            internal AFGuidCollection()
                : base(null, 10)
            { }

            /// <summary>
            /// Uses the base dictionary once it exists; below the threshold it scans the items with
            /// the collection's comparer.
            /// </summary>
            public bool TryGetValue(Guid key, out PISystem value)
            {
                if (Dictionary != null)
                {
                    return Dictionary.TryGetValue(key, out value);
                }

                foreach (PISystem item in Items)
                {
                    if (Comparer.Equals(GetKeyForItem(item), key))
                    {
                        value = item;
                        return true;
                    }
                }
                value = null;
                return false;
            }

            /// <summary>
            /// Re-keys only when oldKey maps to this very instance (reference equality); otherwise
            /// returns false and changes nothing.
            /// </summary>
            public bool ChangeKey(PISystem item, Guid oldKey, Guid newKey)
            {
                PISystem itemByOldKey;

                if (TryGetValue(oldKey, out itemByOldKey) && itemByOldKey == item)
                {
                    ChangeItemKey(item, newKey);
                    return true;
                }
                return false; //couldnt find an item with the old key, so we're not changing
            }


            public bool RemoveKey(Guid key)
            {
                return Remove(key);
            }

            protected override Guid GetKeyForItem(PISystem item)
            {
                // A null item maps to Guid.Empty.
                if (item == null) return Guid.Empty;
                return item.ID;
            }
        }
        #endregion

        internal void UpdateItemUniqueID(PISystem item)
        {
            // Adds the item by reference only if it is not already indexed.
            if (!_idCollection.Contains(item))
                _idCollection.Add(item);
        }

        /// <summary>
        /// When newId is already indexed, that entry is removed and true is returned; otherwise the
        /// item is re-keyed only if oldId currently maps to it.
        /// </summary>
        internal bool ChangeItemUniqueID(PISystem item, Guid oldId, Guid newId)
        {
            if (_idCollection.Contains(newId))
            {
                _idCollection.RemoveKey(newId);
                return true;
            }
            return _idCollection.ChangeKey(item, oldId, newId);
        }

        internal void ChangeItemName(PISystem item, string oldName, string newName)
        {
            if (string.IsNullOrEmpty(newName))
            {
                throw new ArgumentNullException("newName");
            }

            // Re-keys the item in the base name lookup; the base class throws if another item
            // already has newName, compared ignoring case.
            ChangeItemKey(item, newName);
        }

        /// <summary>
        /// Indexes the same systems as the base list, but by ID; every insert, replace and removal
        /// above keeps it in step.
        /// </summary>
        private AFGuidCollection _idCollection = new AFGuidCollection();

        /// <summary>
        /// Alias names compare ignoring case, like system names, and map to a system by reference.
        /// </summary>
        private Dictionary<string, PISystem> _aliasCollection = new Dictionary<string, PISystem>(StringComparer.OrdinalIgnoreCase);
        /// <summary>
        /// The persisted identity of the default; _defaultPISystem below only caches the matching
        /// object.
        /// </summary>
        private Guid _defaultPISystemID;
        private PISystem _defaultPISystem;
        static string _version;

        /// <summary>
        /// Set once in the constructor and compared in ValidateCaller.
        /// </summary>
        internal string UserIdentity { get; private set; }
        internal string CurrentUserName { get; set; }

        #region IPISystemProvider

        void IPISystemProvider.ValidateCaller(PISystem piSystem)
        {
            // Throws when the current user id differs from the one this collection was built for;
            // the message names both users.
            if (AFSupport.CurrentUserId != UserIdentity)
            {
                throw new InvalidOperationException(AFSupport.FormatString(Properties.Resources.ERR_CONNECT_AS_DIFFERENT_USER, piSystem.FriendlyName(), AFSupport.CurrentUserName, CurrentUserName));
            }
        }

        bool IPISystemProvider.IsReadOnly
        {
            get { return false; }
        }

        bool IPISystemProvider.IsShared
        {
            get { return false; }
        }

        IPIServerProvider IPISystemProvider.PIServerProvider
        {
            // Exposes the lazily created PIServers collection.
            get { return this.PIServers; }
        }

        void IPISystemProvider.OnDisconnect(PISystem piSystem)
        {
        }
        #endregion


        /// <summary>
        /// A new Guid per collection instance, fixed for its lifetime.
        /// </summary>
        public Guid ApplicationId { get; } = Guid.NewGuid();

        /// <summary>
        /// Null until PIServers is first read; Refresh checks it before refreshing servers.
        /// </summary>
        PIServersGlobal _piServers;
    }
    #endregion
}
