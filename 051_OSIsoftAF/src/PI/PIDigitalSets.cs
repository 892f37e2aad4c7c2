using System;
using System.Collections.Generic;
using OSIsoft.PI.Net;
using OSIsoft.AF.Support;
using OSIsoft.AF.Diagnostics;
using OSIsoft.AF.Asset;

namespace OSIsoft.AF.PI
{
    #region PIDigitalSets
    /// <summary>
    /// The class wraps the list of digital sets supported by a PI server.
    /// It allows a client application to programmatically discover the names or IDs of the digital sets
    /// supported by a PI server as well as names for equivalent states within each set.
    /// </summary>    
    internal class PIDigitalSets
    {
        /// <summary>
        /// Set only by Init once a fetch succeeds; Refresh never clears it, so a failed reload
        /// keeps the last good list.
        /// </summary>
        private bool _isLoaded;
        /// <summary>
        /// Limits tracing to the first of a run of fetch failures; a successful fetch turns it back
        /// on.
        /// </summary>
        private bool _logError;
        /// <summary>
        /// Indexed by set ID, with null in every slot that has no set, so lookup by number is a
        /// direct index.
        /// </summary>
        private List<PIDigitalSet> _digitalSetList;
        /// <summary>
        /// Also serves as the lock for _digitalSetList, so any other code locking on this channel
        /// waits behind these lookups.
        /// </summary>
        private ClientChannel _channel;
        #region Public Methods

        public PIDigitalSets(
            ClientChannel channel)
        {
            _channel = channel;
            _isLoaded = false;
            _logError = true;
        }

        /// <summary>
        /// Retrieves a PIDigitalSet wrapper instance, given its name. The comparison is case-insensitive.
        /// </summary>
        /// <param name="setName">The name for the digitalset that you want to retrieve.</param>
        /// <param name="set">The output parameter containing the PIDigitalSet wrapper instance for digitalset setName.</param>
        /// <returns>True if retrieval worked and False otherwise.</returns>
        /// <remarks>The column datasets are fetched from the server (and also cached in the client) at the first use of this method. Use Refresh to update the cache.</remarks>
        public bool TryGetSet(
            string setName,
            out PIDigitalSet set)
        {
            // retriving from cache avoids an expensive roundtrip to the server for each DataReference instance
            if (!_isLoaded)
            {
                // Loads lazily on first use; if the server fetch fails, the call returns false and
                // the next call tries again.
                Init();
                if (!_isLoaded)
                {
                    set = null;
                    return false;
                }
            }

            lock (_channel)
            {
                foreach (PIDigitalSet currentSet in _digitalSetList)
                {
                    // Skips the null slots left for IDs that have no set.
                    if (object.ReferenceEquals(currentSet, null) == false)
                    {
                        if (string.Equals(currentSet.Name, setName, StringComparison.OrdinalIgnoreCase))
                        {
                            set = currentSet;

                            return (object.ReferenceEquals(set, null) ? false : true);
                        }
                    }
                }
            }
            set = null;
            return false;
        }

        /// <summary>
        /// Retrieves the enumeration value of a state, given the ID of its digital set and the ID of the state.
        /// </summary>
        /// <param name="setID">The id of the digital set that you want to retrieve.</param>
        /// <param name="stateID">The id of the enum state on that digital set.</param>
        /// <param name="enumStateValue">The output parameter containing the enum state value.</param>
        /// <returns>True if retrieval worked and False otherwise.</returns>
        /// <remarks>The column datasets are fetched from the server (and also cached in the client) at the first use of this method. Use Refresh to update the cache.</remarks>
        public bool TryGetState(
            int setID,
            int stateID,
            out AFEnumerationValue enumStateValue)
        {
            enumStateValue = null;
            if (!_isLoaded)
            {
                Init();
                if (!_isLoaded)
                {
                    return false;
                }
            }
            if (setID < 0)
            {
                return false;
            }

            PIDigitalSet tmpSet;
            // The number lookup returns true for any in-range ID, even when that slot holds null,
            // so the null check below is still needed.
            if (TryGetSet(setID, out tmpSet))
            {
                if (object.ReferenceEquals(tmpSet, null))
                {
                    return false;
                }
                return tmpSet.TryGetState(stateID, out enumStateValue);
            }
            else
            {
                // the digital set does not exist in the cached list
                try
                {
                    // An ID beyond the cached list may be a set added on the server after loading,
                    // so it is fetched alone and added to the cache.
                    DigitalTable dTable = DigitalTable.GetDigitalTable(_channel, setID);
                    if (object.ReferenceEquals(dTable, null))
                    {
                        return false;
                    }
                    tmpSet = new PIDigitalSet(dTable);
                    lock (_channel)
                    {
                        // UpdateSet grows the list with null slots as needed, so an ID far past
                        // the end still lands at its own index.
                        UpdateSet(tmpSet, _digitalSetList);
                    }
                    return tmpSet.TryGetState(stateID, out enumStateValue);
                }
                catch
                {
                }

                return false;
            }
        }

        /// <summary>
        /// Force the reloading the data-sets from the server into the cache
        /// </summary>
        public void Refresh()
        {
            // Before the first load there is nothing to replace, so Refresh does the same work as
            // the first load.
            if (!_isLoaded)
            {
                Init();
                return;
            }

            List<PIDigitalSet> setList = FetchDigitalSets();
            // A failed fetch leaves the old cache in place rather than emptying it.
            if (object.ReferenceEquals(setList, null))
            {
                return;
            }

            lock (_channel)
            {
                // The new list is built outside the lock and then swapped in whole, so readers see
                // either the old list or the new one.
                _digitalSetList = setList;
            }
        }

        #endregion

        #region Private Methods

        private void Init()
        {
            lock (_channel)
            {
                // Checked again under the lock so two threads that both saw _isLoaded false fetch
                // only once.
                if (_isLoaded)
                {
                    // first thread in wins
                    return;
                }

                List<PIDigitalSet> setList = FetchDigitalSets();
                if (object.ReferenceEquals(setList, null))
                {
                    return;
                }
                _digitalSetList = setList;
                _isLoaded = true;
            }
        }

        private bool TryGetSet(
            int setID,
            out PIDigitalSet set)
        {
            lock (_channel)
            {
                // The caller has already rejected negative IDs; this only guards the upper bound.
                if (setID < _digitalSetList.Count)
                {
                    set = _digitalSetList[setID];
                    return true;
                }
            }
            set = null;
            return false;
        }

        private List<PIDigitalSet> FetchDigitalSets()
        {
            List<PIDigitalSet> setList = null;

            try
            {
                IList<DigitalTable> tableNameList = new List<DigitalTable>(
                                                        DigitalTable.GetAllDigitalTableNames(_channel));
                // digtables are 1..n in PI, so count should be at least 1
                if (tableNameList.Count <= 0)
                {
                    // A server that reports no sets is treated as a failure: it is traced and null
                    // is returned, so the cache stays unloaded.
                    InvalidOperationException ex = new InvalidOperationException(
                        AFSupport.FormatString(Properties.Resources.ERR_INVALID_NUM_DIGITALTABLES, tableNameList.Count));
                    AFTrace.TraceEvent(ex);
                    _logError = false;
                    return setList;
                }

                // the ID of the last table sizes the list
                int maxID = tableNameList[tableNameList.Count - 1].ID;
                // Capacity is maxID + 3, with room for a few IDs above the highest one before the
                // list must grow.
                setList = new List<PIDigitalSet>(maxID + 3); // just to be safe

                // initialize holes first
                for (int i = 0; i <= maxID; i++)
                {
                    setList.Add(null);
                }

                for (int i = 0; i < tableNameList.Count; i++)
                {
                    PIDigitalSet tmpSet = new PIDigitalSet(tableNameList[i]);
                    UpdateSet(tmpSet, setList);
                }
                _logError = true;
            }
            catch (Exception ex)
            {
                if (_logError)
                {
                    // Tell the user
                    AFTrace.TraceEvent(ex);
                    _logError = false;
                }
            }

            return setList;
        }

        /// <summary>
        /// Places the set at index set.ID. A later set with the same ID replaces the earlier one.
        /// </summary>
        private static void UpdateSet(PIDigitalSet set, List<PIDigitalSet> setList)
        {
            // Validate the input param, check that the set id is not negative
            int setID = set.ID;
            if (setID < 0)
            {
                // A set with a negative ID is traced and skipped, so it never enters the list.
                string errMsg = AFSupport.FormatString(Properties.Resources.ERR_INVALID_DIGITALSET_ID, setID, set.Name);
                InvalidOperationException ex = new InvalidOperationException(errMsg);
                AFTrace.TraceEvent(ex);
                return;
            }

            // Make sure the new set id is not out-of-bounds in our list
            int nSetCount = setList.Count;
            if (setID >= nSetCount)
            {
                for (int i = nSetCount; i <= setID; i++)
                {
                    setList.Add(null);
                }
            }

            setList[setID] = set;
        }

        #endregion
    }
    #endregion PIDigitalSets

    /// <summary>
    /// For internal use only. The class wraps a PI digital set, allowing programmatic elements to access to properties such as the set ID, name, etc.
    /// </summary>
    internal class PIDigitalSet : IEnumerable<AFEnumerationValue>
    {
        bool _isLoaded;
        bool _logError;
        DigitalTable _mdaTable;
        /// <summary>
        /// Indexed by state number: state i is at index i, matching the AFEnumerationValue value
        /// built in FetchStates.
        /// </summary>
        List<AFEnumerationValue> _enumStateValueList;
        object _stateListLock;

        public PIDigitalSet(DigitalTable mdaTable)
        {
            _mdaTable = mdaTable;
            _stateListLock = new object();
            _isLoaded = false;
            _logError = true;
        }

        /// <summary>
        /// Gets the ID of the digital set.
        /// </summary>
        /// <value>Returns the ID of the digital set</value>
        public int ID
        {
            get
            {
                return _mdaTable.ID;
            }
        }

        /// <summary>
        /// Gets the name of the digital set.
        /// </summary>
        /// <value>Returns the name of the digital set</value>
        public string Name
        {
            get
            {
                return _mdaTable.Name;
            }
        }

        #region Public Methods

        /// <summary>
        /// Retrieves the state string for a given state of a digital set wrapped by this object instance.
        /// Invocation of this method will transparently fetch and store set's states from the server.
        /// </summary>
        /// <param name="stateID">identifies the state for which the retrieval needs to happen</param>
        /// <param name="enumStateValue">An object containing the state value</param>
        /// <returns>True if able to fetch the state value and false otherwise</returns>
        public bool TryGetState(
            int stateID,
            out AFEnumerationValue enumStateValue)
        {
            if (!_isLoaded)
            {
                if (!Init())
                {
                    enumStateValue = null;
                    return false;
                }
            }
            // Negative state IDs are rejected only after loading, so even a bad ID can trigger the
            // first fetch.
            if (stateID < 0)
            {
                enumStateValue = null;
                return false;
            }

            lock (_stateListLock)
            {
                int nListCount = _enumStateValueList.Count;
                if (stateID < nListCount)
                {
                    enumStateValue = _enumStateValueList[stateID];
                    return true;
                }
            }

            // A state beyond the cached count may have been added on the server, so the table is
            // refreshed and all states are rebuilt once.
            List<AFEnumerationValue> list = FetchStates(true);
            if (object.ReferenceEquals(list, null))
            {
                enumStateValue = null;
                return false;
            }
            bool bValueExists = stateID < list.Count;
            if (bValueExists)
            {
                enumStateValue = list[stateID];
            }
            else
            {
                enumStateValue = null;
            }

            // Replace the cached list of states if we successfully fetched it
            lock (_stateListLock)
            {
                // The fresh list replaces the cache even when the requested state is still
                // missing, so later lookups use the newer data.
                _enumStateValueList = list;
            }
            return bValueExists;
        }

        IEnumerator<AFEnumerationValue> System.Collections.Generic.IEnumerable<OSIsoft.AF.Asset.AFEnumerationValue>.GetEnumerator()
        {
            if (!_isLoaded)
            {
                if (!Init())
                {
                    return new List<AFEnumerationValue>().GetEnumerator();
                }
            }
            // Hands out the live list; a concurrent TryGetState may swap it, but an enumerator
            // already running keeps the old list.
            return _enumStateValueList.GetEnumerator();
        }

        System.Collections.IEnumerator System.Collections.IEnumerable.GetEnumerator()
        {
            if (!_isLoaded)
            {
                if (!Init())
                {
                    return new List<AFEnumerationValue>().GetEnumerator();
                }
            }
            return _enumStateValueList.GetEnumerator();
        }
        #endregion

        #region Private Methods
        private bool Init()
        {
            lock (_stateListLock)
            {
                if (_isLoaded)
                {
                    return true;
                }

                List<AFEnumerationValue> list = FetchStates();
                if (list == null)
                {
                    return false;
                }

                _enumStateValueList = list;
                _isLoaded = true;
            }

            return true;
        }

        private List<AFEnumerationValue> FetchStates(
            bool bRefresh = false)
        {
            List<AFEnumerationValue> list = null;
            // Locks the table itself because Refresh and the indexer change or read its shared
            // contents.
            lock (_mdaTable)
            {
                try
                {
                    if (bRefresh)
                    {
                        _mdaTable.Refresh();
                    }
                    int iStates = _mdaTable.Count;
                    list = new List<AFEnumerationValue>(iStates);
                    for (int i = 0; i < iStates; i++)
                    {
                        string strShortState = _mdaTable[i];
                        AFEnumerationValue enumStateValue = new AFEnumerationValue(strShortState, i);
                        list.Add(enumStateValue);
                    }

                    _logError = true;
                }
                catch (Exception ex)
                {
                    if (_logError)
                    {
                        AFTrace.TraceEvent(ex); // Tell the user
                        _logError = false;
                    }
                }
            }
            return list;
        }
        #endregion
    }
}
