using System;
using System.Collections;
using System.Collections.Generic;
using System.Diagnostics;
using System.Diagnostics.CodeAnalysis;
using System.Linq;
using OSIsoft.AF.Diagnostics;
using OSIsoft.AF.Support;

namespace OSIsoft.AF.PI
{
    /// <summary>
    /// An ordered collection of PI Identity Mappings within a PI Server.
    /// The collection implements ICollection, IEnumerable, and ICollection&lt;PIIdentityMapping>.
    /// </summary>
    [DebuggerDisplay("PIIdentityMappings Count = {Count}")]
    public sealed class PIIdentityMappings : IList<PIIdentityMapping>, IList
    {
        #region Constructor and Fields

        private bool _isLoaded;

        /// <summary>
        /// Change counter returned by the last successful bulk read; it starts at 0 and is sent
        /// back to the server so it can report whether anything changed since then.
        /// </summary>
        private long _changeCounter;

        private AFBaseNameCollection<PIIdentityMapping> _nameCollection = new AFBaseNameCollection<PIIdentityMapping>();

        // lock around access to the collection (_nameCollection)
        private object _lock = new object();

        // Only called by PIServer to create the instance
        internal PIIdentityMappings(PIServer piServer)
        {
            // Server must be set before AutoConnect and Load, since both use it; the constructor
            // always performs a forced load.
            Server = piServer;

            AutoConnect();
            Load(true);
        }

        #endregion

        #region IList<PIIdentityMapping> Interface

        /// <summary>Searches for the specified PI Identity Mapping and returns the zero-based index of the first occurrence within the entire collection.</summary>
        /// <param name="item">The PI Identity Mapping to locate in the collection.</param>
        /// <returns>The zero-based index of the first occurrence of <paramref name="item" /> within the entire collection, if found; otherwise, -1.</returns>
        public int IndexOf(PIIdentityMapping item)
        {
            lock (_lock)
            {
                return _nameCollection.IndexOf(item);
            }
        }

        void IList<PIIdentityMapping>.Insert(int index, PIIdentityMapping item)
        {
            throw new NotSupportedException();
        }

        void IList<PIIdentityMapping>.RemoveAt(int index)
        {
            // Looks the item up by index and then removes it by name, so the removal also deletes
            // it on the server like Remove does.
            PIIdentityMapping piIdMap = this[index];
            ((ICollection<PIIdentityMapping>)this).Remove(piIdMap);
        }

        PIIdentityMapping IList<PIIdentityMapping>.this[int index]
        {
            [DebuggerStepThrough]
            get
            {
                return this[index];
            }
            set
            {
                throw new NotSupportedException();
            }
        }

        #endregion
        #region ICollection<PIIdentityMapping> Interface

        /// <summary>
        /// Gets the PI Identity Mapping at the specified index in the <see cref="PIIdentityMappings"/> instance.
        /// </summary>
        /// <param name="index">The zero-based index of the PI Identity Mapping to get.</param>
        public PIIdentityMapping this[int index]
        {
            [DebuggerStepThrough]
            get 
            {
                lock (_lock)
                {
                    return _nameCollection[index];
                }
            }
        }

        /// <summary>
        /// Gets the PI Identity Mapping with the specified name in the <see cref="PIIdentityMappings"/> instance.
        /// </summary>
        /// <value>The PI Identity Mapping with the specified name, or null if the the PI Identity Mapping was not found in the collection of current PI Identity Mappings in PI.</value>
        /// <remarks>
        /// If the PI Identity Mapping is not yet in the collection, it is looked up in PI and added to the collection.
        /// </remarks>
        /// <exception cref="System.ArgumentNullException"><paramref name="name"/> is <see langword="null"/>.</exception>
        /// <seealso cref="Points.PointBase.IdentityMappingName"/>
        public PIIdentityMapping this[string name]
        {
            [DebuggerStepThrough]
            get 
            {
                PIIdentityMapping piIdMap;
                TryGetPIIdentityMappingByName(name, out piIdMap);
                return piIdMap;
            }
        }

        void ICollection<PIIdentityMapping>.Add(PIIdentityMapping item)
        {
            throw new NotSupportedException();
        }

        void ICollection<PIIdentityMapping>.Clear()
        {
            throw new NotSupportedException();
        }

        /// <summary>Determines whether the <see cref="PIIdentityMappings"/> contains a specific value.</summary>
        /// <param name="item">The PI Identity Mapping to locate in the <see cref="PIIdentityMappings"/>.</param>
        /// <returns>true if found; otherwise, false.</returns>
        public bool Contains(PIIdentityMapping item)
        {
            lock (_lock)
            {
                return _nameCollection.Contains(item);
            }
        }

        /// <summary>Copies the elements of the <see cref="PIIdentityMappings"/> to an <see cref="System.Array" />, starting at a particular <see cref="System.Array" /> index.</summary>
        /// <param name="array">The one-dimensional <see cref="System.Array" /> that is the destination of the elements copied from <see cref="PIIdentityMappings"/>. The <see cref="System.Array" /> must have zero-based indexing.</param>
        /// <param name="index">The zero-based index in <paramref name="array" /> at which copying begins.</param>
        public void CopyTo(PIIdentityMapping[] array, int index)
        {
            lock (_lock)
            {
                _nameCollection.CopyTo(array, index);
            }
        }

        /// <summary>Gets the number of PI Mappings contained in the <see cref="PIIdentityMappings"/>.</summary>
        public int Count
        {
            get 
            {
                lock (_lock)
                {
                    return _nameCollection.Count;
                }
            }
        }

        bool ICollection<PIIdentityMapping>.IsReadOnly
        {
            get 
            {
                return ((IList)_nameCollection).IsReadOnly;
            }
        }

        bool ICollection<PIIdentityMapping>.Remove(PIIdentityMapping item)
        {
            return Remove(item);
        }

        /// <summary>Returns an enumerator that iterates through the <see cref="PIIdentityMappings"/>.</summary>
        /// <returns>An enumerator that can be used to iterate through the <see cref="PIIdentityMappings"/>.</returns>
        public IEnumerator<PIIdentityMapping> GetEnumerator()
        {
            // The enumerator is returned without taking _lock, so changes made by other threads
            // during enumeration are not guarded here.
            return _nameCollection.GetEnumerator();
        }

        #endregion
        #region IEnumerable Interface

        IEnumerator IEnumerable.GetEnumerator()
        {
            return _nameCollection.GetEnumerator();
        }

        #endregion
        #region IList Interface

        int IList.Add(object value)
        {
            throw new NotSupportedException();
        }

        bool IList.Contains(object value)
        {
            return ((ICollection<PIIdentityMapping>)this).Contains(value as PIIdentityMapping);
        }

        int IList.IndexOf(object value)
        {
            return this.IndexOf(value as PIIdentityMapping);
        }

        void IList.Insert(int index, object value)
        {
            throw new NotSupportedException();
        }

        void IList.Remove(object value)
        {
            var piIdMap = value as PIIdentityMapping;
            if (piIdMap != null)
            {
                ((ICollection<PIIdentityMapping>)this).Remove(piIdMap);
            }
        }

        void IList.RemoveAt(int index)
        {
            ((IList<PIIdentityMapping>)this).RemoveAt(index);
        }

        void IList.Clear()
        {
            ((ICollection<PIIdentityMapping>)this).Clear();
        }

        bool IList.IsFixedSize
        {
            get 
            {
                return ((IList)_nameCollection).IsFixedSize;
            }
        }

        bool IList.IsReadOnly
        {
            get 
            {
                return ((ICollection<PIIdentityMapping>)this).IsReadOnly;
            }
        }

        object IList.this[int index]
        {
            get 
            {
                return this[index];
            }
            set 
            {
                throw new NotSupportedException();
            }
        }

        #endregion
        #region ICollection Interface

        void ICollection.CopyTo(Array array, int index)
        {
            lock (_lock) {
                ((ICollection)_nameCollection).CopyTo(array, index);
            }
        }

        bool ICollection.IsSynchronized
        {
            [SuppressMessage("Microsoft.Concurrency", "CA8001:AvoidCodeWithNoValidationAgainstRaceConditions", Justification = "We lock around access to the collection, so we are sync'ed")]
            get 
            {
                return ((ICollection)_nameCollection).IsSynchronized;
            }
        }

        object ICollection.SyncRoot
        {
            get 
            {
                return ((ICollection)_nameCollection).SyncRoot;
            }
        }

        #endregion

        /// <summary>
        /// Gets the PI Server which owns this collection.
        /// </summary>
        public PIServer Server
        {
            get;
            private set;
        }

        #region Get data from PI

        #region Public Methods

        /// <summary>
        /// Enumerates the PI Identity Mappings that currently exist in PI.
        /// </summary>
        [DebuggerStepThrough]
        public void Refresh()
        {
            Load(true);
        }

        /// <summary>Determines if a PI Identity Mapping exists within a PI Server.</summary>
        /// <param name="name">The name of the PI Identity Mapping for which to search.</param>
        /// <returns>True if the PI Identity Mapping exists; otherwise, false.</returns>
        public bool Contains(string name)
        {
            PIIdentityMapping piIdMap;
            return TryGetPIIdentityMappingByName(name, out piIdMap);
        }

        #endregion

        internal bool IsLoaded
        {
            get { return _isLoaded; }
        }

        /// <summary>
        /// AutoConnect to the PI Server in case we've been disconnected.
        /// </summary>
        private void AutoConnect()
        {
            Server.AutoConnect(true, false);
        }

        /// <summary>
        /// Gets all of the PIIdentityMappings from PI.
        /// </summary>
        /// <param name="force">Force a reload.</param>
        /// <remarks>
        /// If some PI Identity Mappings are no longer valid, removes them from the collection and merges in the valid ones.
        /// Adds any new PI Identity Mappings found to the collection.
        /// </remarks>
        private void Load(bool force)
        {
            lock (_lock)
            {
                if (force || !_isLoaded)
                {
                    // A null result means the server reported no change since the last counter, so
                    // the local list is kept as is and _isLoaded is not set by this call.
                    var idMaps = GetAllMappings();
                    if (idMaps == null)
                    {
                        // nothing changed, so nothing to update
                        return;
                    }

                    // remove any Identity Mappings that may not be valid anymore
                    foreach (var removedMap in _nameCollection.Where(piIdMap => !idMaps.ContainsKey(piIdMap.ID)).ToList())
                    {
                        _nameCollection.Remove(removedMap.Name);
                    }

                    // update or add any Identity Mappings
                    foreach (var idMap in idMaps)
                    {
                        // Entries are matched by ID rather than name, so a mapping renamed on the
                        // server is re-keyed in place instead of being dropped and recreated as a
                        // new object.
                        var items = _nameCollection.Where(piIdMap => piIdMap.ID == idMap.Key);
                        if (items.Count() > 0)
                        {
                            var piIdMap = items.First();
                            // The key is changed before the properties are copied, because
                            // ChangeKey needs the old name still held by piIdMap to find the
                            // existing entry.
                            _nameCollection.ChangeKey(piIdMap, piIdMap.Name, idMap.Value.Name);
                            PIIdentityMapping.UpdateIdentityMapping(idMap.Value, ref piIdMap);
                            continue;
                        }

                        // add new
                        _nameCollection.Add(new PIIdentityMapping(Server, idMap.Value));
                    }

                    // Set only after a full merge, so a failed or skipped load leaves the flag as
                    // it was.
                    _isLoaded = true;
                }
            }
        }

        /// <summary>
        /// Looks in the local list first and asks the server only on a miss. A blank or whitespace
        /// name throws ArgumentNullException, and the name is trimmed before lookup, so " a " and
        /// "a" find the same entry.
        /// </summary>
        private bool TryGetPIIdentityMappingByName(string name, out PIIdentityMapping piIdMap)
        {
            if (string.IsNullOrWhiteSpace(name))
            {
                throw new ArgumentNullException("name");
            }
            name = AFSupport.TrimString(name);

            lock (_lock)
            {
                // if we haven't tried to load this PI Identity Mapping before, try and add it now to the collection
                if (!_nameCollection.TryGetValue(name, out piIdMap))
                {
                    // its not in the collection, so check PI
                    try
                    {
                        var idMap = GetMappingByName(name: name);
                        if (idMap != null)
                        {
                            var piIdMapList = _nameCollection.Where(piMap => piMap.ID == idMap.ID);
                            if (piIdMapList.Count() > 0)
                            {
                                // its already in the collection, so just update it
                                piIdMap = piIdMapList.First();
                                _nameCollection.ChangeKey(piIdMap, piIdMap.Name, idMap.Name);
                                PIIdentityMapping.UpdateIdentityMapping(idMap, ref piIdMap);
                            }
                            else
                            {
                                // does not exist in collection, so create one for it
                                piIdMap = new PIIdentityMapping(Server, idMap);
                                _nameCollection.Add(piIdMap);
                            }
                        }
                    }
                    catch (OSIsoft.PI.Net.PIObjectNotFoundException)
                    {
                        piIdMap = null;
                        return false;
                    }
                    catch (OSIsoft.PI.Net.PIException ex)
                    {
                        piIdMap = null;
                        throw PIException.ConvertToPIException(Server, ex);
                    }
                }
                // True is also returned when the server gave back a null mapping without throwing,
                // in which case piIdMap is null.
                return true;
            }
        }

        /// <summary>
        /// The bulk read with a change counter is tried first; if the server reports it does not
        /// support it, every mapping is fetched one at a time instead. Only the bulk path can
        /// return null for "no change".
        /// </summary>
        private Dictionary<long, OSIsoft.PI.Net.Mapping> GetAllMappings()
        {
            Dictionary<long, OSIsoft.PI.Net.Mapping> idMaps = null;
            try
            {
                idMaps = GetAllMappingsInBulkWithCookie();
            }
            catch (OSIsoft.PI.Net.PIVersionNotSupportedException)
            {
                // filtered query not supported, so do it in parts
                idMaps = GetAllMappingsInParts();
            }
            return idMaps;
        }

        /// <summary>
        /// Searches all names with "*" and fetches each mapping separately, one round trip per
        /// mapping. Empty names are skipped with a trace warning. Two names with the same ID would
        /// make Dictionary.Add throw.
        /// </summary>
        private Dictionary<long, OSIsoft.PI.Net.Mapping> GetAllMappingsInParts()
        {
            AutoConnect();

            var idMaps = new Dictionary<long, OSIsoft.PI.Net.Mapping>();
            try
            {
                // get the list of IDMaps
                foreach (var name in OSIsoft.PI.Net.Mapping.Search(this.Server.Channel, "*"))
                {
                    // throw out the bad names
                    if (string.IsNullOrEmpty(name))
                    {
                        if (AFETWTrace.IsErrorEnabled)
                        {
                            AFETWTrace.WriteWarning(AFSupport.FormatString(OSIsoft.AF.Properties.Resources.ERR_PIIdentityMapping_Name_Invalid));
                        }
                        continue;
                    }

                    var idMap = OSIsoft.PI.Net.Mapping.Get(Server.Channel, name);
                    idMaps.Add(idMap.ID, idMap);
                }

            }
            catch (OSIsoft.PI.Net.PIException ex)
            {
                throw PIException.ConvertToPIException(Server, ex);
            }
            return idMaps;
        }

        /// <summary>
        /// We track the change count when getting all the PIIdentityMappings from PI.
        /// If there were no "changes", we don't actually do any "work".
        /// </summary>
        private Dictionary<long, OSIsoft.PI.Net.Mapping> GetAllMappingsInBulkWithCookie()
        {
            AutoConnect();

            var idMaps = new Dictionary<long, OSIsoft.PI.Net.Mapping>();
            try
            {
                // Passing in 0 the first time is not an issue because we shouldn't have any PIIdentityMappings at this point
                // Hence we'll always call GetCollection
                var iDMapCollection = OSIsoft.PI.Net.Mapping.GetCollection(Server.Channel, _changeCounter);

                // A null collection, a counter equal to the one we hold, or a counter of 0 all
                // return null, which Load reads as "nothing changed" and leaves the local list
                // untouched. Because the counter is stored only after a successful bulk read, a
                // reply whose counter stays 0 never advances _changeCounter, so every later call
                // asks the server again.
                if (iDMapCollection == null
                    || (_changeCounter == iDMapCollection.ChangeCounter || iDMapCollection.ChangeCounter == 0))
                {
                    // Either of these are TRUE:
                    //   1. The collection returned from PI is null
                    //   2. Nothing has changed from last time
                    //   3. The ChangeCounter is 0, this is our first call
                    // we're done here and no changes were found 
                    return null;
                }

                // Cycle through all the PIIdentityMappings
                foreach (var idMap in iDMapCollection)
                {
                    idMaps.Add(idMap.ID, idMap);
                }

                // The counter is saved only after every mapping has been copied into the
                // dictionary, so an exception while reading leaves the old counter and the next
                // load retries the full read.
                System.Threading.Interlocked.Exchange(ref _changeCounter, iDMapCollection.ChangeCounter);
            }
            catch (OSIsoft.PI.Net.PIVersionNotSupportedException)
            {
                throw; // allow caller to retry in a different way
            }
            catch (OSIsoft.PI.Net.PIException ex)
            {
                throw PIException.ConvertToPIException(Server, ex);
            }

            return idMaps;
        }

        /// <summary>
        /// Get the PIIdentityMapping in PI
        /// </summary>
        /// <param name="name"></param>
        /// <returns></returns>
        private OSIsoft.PI.Net.Mapping GetMappingByName(string name)
        {
            AutoConnect();

            OSIsoft.PI.Net.Mapping idMap = null;
            try
            {
                // Lookup the PI Identity Mapping by name and get its details.
                idMap = OSIsoft.PI.Net.Mapping.Get(Server.Channel, name);
            }
            catch (OSIsoft.PI.Net.PIObjectNotFoundException)
            {
                throw; // this is "expected" if the mapping does not exist
            }
            catch (OSIsoft.PI.Net.PIException ex)
            {
                throw PIException.ConvertToPIException(Server, ex);
            }
            return idMap;
        }

        /// <summary>
        /// Get the PIIdentityMapping from PI.
        /// </summary>
        /// <param name="id">The ID (key) of the object.</param>
        /// <returns>A PIIdentityMapping object</returns>
        /// <exception cref="System.InvalidOperationException">The PIIdentityMapping does not exist in PI.</exception>
        internal OSIsoft.PI.Net.Mapping GetMappingById(long id)
        {
            AutoConnect();

            OSIsoft.PI.Net.Mapping idMap = null;
            try
            {
                // first, validate the ID exists in PI
                Exception ex;
                // Exists may return false with no exception; only a reported exception is thrown
                // here, otherwise the search below decides.
                if (!OSIsoft.PI.Net.Mapping.Exists(Server.Channel, id, out ex) && ex != null)
                {
                    throw ex;
                }

                try
                {
                    // search for the PIIdentityMapping by its ID
                    var filters = new List<OSIsoft.PI.Net.BulkSearchFilter>()
                    {
                        new OSIsoft.PI.Net.BulkSearchFilter(
                            attributeName: OSIsoft.PI.Net.FilterField.ID, 
                            filter: id, 
                            comparisonType: OSIsoft.PI.Net.PIRelationalOperator.EQ)
                    };

                    // The result is filtered by ID again so only an exact match is returned from
                    // the search.
                    var idMaps = OSIsoft.PI.Net.Mapping.Search(Server.Channel, filters).Where(piMap => piMap.ID == id);
                    if (idMaps.Count() > 0)
                    {
                        idMap = idMaps.First();
                    }
                    else
                    {
                        throw new InvalidOperationException(
                            message: AFSupport.FormatString(OSIsoft.AF.Properties.Resources.ERR_PI_OBJECT_INVALID, "PIIdentityMapping", id));
                    }
                }
                catch (OSIsoft.PI.Net.PIVersionNotSupportedException)
                {
                    // filtered query not supported, so do it in parts (inefficent)
                    if (!GetAllMappingsInParts().TryGetValue(id, out idMap))
                    {
                        throw new InvalidOperationException(
                            message: AFSupport.FormatString(OSIsoft.AF.Properties.Resources.ERR_PI_OBJECT_INVALID, "PIIdentityMapping", id));
                    }
                }
            }
            catch (OSIsoft.PI.Net.PIException ex)
            {
                throw PIException.ConvertToPIException(Server, ex);
            }
            return idMap;
        }

        #endregion

        #region Update data in PI

        #region Insert/Update/Rename/Delete

        /// <summary>
        /// Update PI with the new piIDMap
        /// </summary>
        /// <param name="piIdMap">The PIIdentityMapping object to use for the update</param>
        /// <returns>The newly created PI Identity Mapping</returns>
        internal OSIsoft.PI.Net.Mapping CreateMapping(PIIdentityMapping piIdMap)
        {
            AutoConnect();

            try
            {
                OSIsoft.PI.Net.Mapping.Create(Server.Channel, piIdMap.Name, piIdMap.Identity, piIdMap.Description, (OSIsoft.PI.Net.MappingType)piIdMap.IdentityMappingType, piIdMap.PrincipalName, piIdMap.IsEnabled);
                // The server is read back after creation so the caller gets the values it
                // assigned, such as the ID.
                return OSIsoft.PI.Net.Mapping.Get(Server.Channel, piIdMap.Name);
            }
            catch (OSIsoft.PI.Net.PIException ex)
            {
                throw PIException.ConvertToPIException(Server, ex, null, AFObject.CurrentCultureFormat(OSIsoft.AF.Properties.Resources.ERR_PI_Object_Fail_Create, AFIdentity.PIIdentityMapping, piIdMap.Name), true);
            }
        }

        /// <summary>
        /// Update PI with all the properties of the PIIdentityMapping except its Name.
        /// </summary>
        /// <param name="piIdMap">The PI Identity Mapping to use for the update.</param>
        internal void EditMapping(PIIdentityMapping piIdMap)
        {
            AutoConnect();

            try
            {
                OSIsoft.PI.Net.Mapping.Edit(Server.Channel, piIdMap.Name, piIdMap.Identity, piIdMap.Description, piIdMap.PrincipalName, piIdMap.IsEnabled);
            }
            catch (OSIsoft.PI.Net.PIException ex)
            {
                throw PIException.ConvertToPIException(Server, ex, null, AFObject.CurrentCultureFormat(OSIsoft.AF.Properties.Resources.ERR_PI_Object_Fail_Edit, AFIdentity.PIIdentityMapping, piIdMap.Name), true);
            }
        }

        /// <summary>
        /// Changes the name on the server only; the local key is updated separately through
        /// UpdateNameCollectionKey.
        /// </summary>
        internal void RenameMapping(string oldName, string newName)
        {
            AutoConnect();

            try
            {
                OSIsoft.PI.Net.Mapping.Rename(Server.Channel, oldName, newName);
            }
            catch (OSIsoft.PI.Net.PIException ex)
            {
                throw PIException.ConvertToPIException(Server, ex, null, AFObject.CurrentCultureFormat(OSIsoft.AF.Properties.Resources.ERR_PI_Object_Fail_Rename, AFIdentity.PIIdentityMapping, oldName, newName), true);
            }
        }

        /// <summary>
        /// Remove the PI Identity Mapping from PI.
        /// </summary>
        /// <param name="mapName"></param>
        /// <param name="errorIfNotExistInPI"></param>
        internal void DeleteMapping(string mapName, bool errorIfNotExistInPI = true)
        {
            AutoConnect();

            try
            {
                // Remove it from PI.
                OSIsoft.PI.Net.Mapping.Delete(Server.Channel, mapName);
            }
            catch (OSIsoft.PI.Net.PIObjectNotFoundException ex)
            {
                if (errorIfNotExistInPI)
                {
                    throw PIException.ConvertToPIException(Server, ex, null, AFObject.CurrentCultureFormat(OSIsoft.AF.Properties.Resources.ERR_PI_Object_Fail_Delete, AFIdentity.PIIdentityMapping, mapName), true);
                }
                // else ignore error
            }
            catch (OSIsoft.PI.Net.PIException ex)
            {
                throw PIException.ConvertToPIException(Server, ex, null, AFObject.CurrentCultureFormat(OSIsoft.AF.Properties.Resources.ERR_PI_Object_Fail_Delete, AFIdentity.PIIdentityMapping, mapName), true);
            }
        }
 
        #region "Add & Remove Methods"

        /// <summary>
        /// Name, principal name and identity must each be non-blank and are trimmed. New mappings
        /// made here are always of the Windows type.
        /// </summary>
        public PIIdentityMapping Add(string name, string principalName, string identity)
        {
            // check params
            if (string.IsNullOrWhiteSpace(name))
            {
                throw new ArgumentNullException("name");
            }
            if (string.IsNullOrWhiteSpace(principalName))
            {
                throw new ArgumentNullException("principalName");
            }
            if (string.IsNullOrWhiteSpace(identity))
            {
                throw new ArgumentNullException("identity");
            }
            name = AFSupport.TrimString(name);
            principalName = AFSupport.TrimString(principalName);
            identity = AFSupport.TrimString(identity);

            // create PIIdentityMapping
            PIIdentityMapping piIdMap = new PIIdentityMapping(
                name: name, 
                principalName: principalName, 
                identity: identity, 
                type: OSIsoft.PI.Net.PIIdentityMappingType.Windows);
                
            // add it to the collection
            Add(item: piIdMap);

            // return the new object
            return piIdMap;
        }

        /// <summary>
        /// Add a new PI Identity Mapping.
        /// </summary>
        /// <remarks>Adding a PI Identity Mapping to a collection will update the <see cref="PIServer"/> instance which owns the collection.</remarks>
        /// <param name="item">The PI Identity Mapping to add.</param>
        /// <exception cref="System.ArgumentNullException"><paramref name="item">item</paramref> is null.</exception>
        /// <exception cref="System.InvalidOperationException">A PI Identity Mapping with the same name already exists.</exception>
        internal void Add(PIIdentityMapping item)
        {
            if (item == null)
            {
                throw new ArgumentNullException("item");
            }

            // The existence check and the insert are done under one lock, so two callers cannot
            // both add the same name.
            lock (_lock)
            {
                if (!_nameCollection.Contains(item.Name))
                {
                    // The server is attached before CheckNullOrDeleted runs and before the item
                    // enters the list.
                    item.SetPIIdentityMappingServer(Server);

                    PIIdentityMapping.CheckNullOrDeleted("item", item);

                    _nameCollection.Add(item);
                    AddChangedEventOnPIServer(piIdMap: item, action: AFChangeAction.SubObjectAdd);
                }
                else
                {
                    throw new InvalidOperationException(message: AFSupport.FormatString(OSIsoft.AF.Properties.Resources.ERR_ALREADY_EXISTS, item.Name));
                }
            }
        }

        /// <summary>
        /// Removes the first occurrence of the specified PI Identity Mapping from the collection.
        /// </summary>
        /// <param name="name">The name of the PI Identity Mapping to remove in the collection.</param>
        /// <returns>true if PI Identity Mapping was removed from the collection; otherwise, false.</returns>
        /// <remarks>Removing a PI Identity Mapping from a collection may update the <see cref="PIServer"/> instance which owns the collection.</remarks>
        /// <exception cref="System.ArgumentNullException"><paramref name="name">item</paramref> is null.</exception>
        /// <seealso cref="PIIdentityMapping.Delete"/>
        public bool Remove(string name)
        {
            if (string.IsNullOrWhiteSpace(name))
            {
                throw new ArgumentNullException("name");
            }
            name = AFSupport.TrimString(name);
            bool rtn = false;
            lock (_lock)
            {
                PIIdentityMapping piIdMap;
                // Entries still marked new exist only locally, so only older ones are deleted on
                // the server; a mapping already gone there is ignored.
                if (_nameCollection.TryGetValue(name, out piIdMap) && piIdMap != null)
                {
                    // don't remove it from PI if it is "new"
                    if (!piIdMap.IsNew)
                    {
                        DeleteMapping(mapName: piIdMap.Name, errorIfNotExistInPI: false);
                    }

                    // The local entry is removed and flagged deleted even when the server delete
                    // had nothing to remove.
                    rtn = _nameCollection.Remove(name);
                    piIdMap.IsDeleted = true;
                    AddChangedEventOnPIServer(piIdMap: piIdMap, action: AFChangeAction.SubObjectRemove);
                }
            }
            return rtn;
        }

        public bool Remove(PIIdentityMapping item)
        {
            if (item == null)
            {
                throw new ArgumentNullException("item");
            }
            return Remove(item.Name);
        }

        /// <summary>
        /// Calls the PI Identity Mapping's AddChangedEventOnPIServer method.
        /// </summary>
        /// <param name="piIdMap">The PI Identity Mapping whos AddChangedEventOnPIServer method we call</param>
        /// <param name="action">The type of change</param>
        private void AddChangedEventOnPIServer(PIIdentityMapping piIdMap, AFChangeAction action)
        {
            piIdMap.AddChangedEventOnPIServer(
                action, 
                Server, 
                AFIdentity.PIIdentityMapping, 
                Guid.Empty, 
                Guid.Empty, 
                Server);
        }

        /// <summary>
        /// Used when a mapping is renamed so the name key stays in step with the object; the object
        /// must still carry its old name when this is called.
        /// </summary>
        internal bool UpdateNameCollectionKey(PIIdentityMapping piIdMap, string newName)
        {
            lock (_lock)
            {
                return _nameCollection.ChangeKey(piIdMap, piIdMap.Name, newName);
            }
        }
        #endregion
        #endregion
        #endregion

    }
}
