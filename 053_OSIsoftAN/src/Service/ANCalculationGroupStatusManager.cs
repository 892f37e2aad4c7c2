using OSIsoft.AN.WCF;
using System;
using System.Collections.Generic;
using System.Linq;

namespace OSIsoft.AN.Service
{
    /// <summary>
    /// Caches calculation group status by group name, merging from the global configuration store
    /// and a local file, and keeping the newer StatusSince per group.
    /// </summary>
    class ANCalculationGroupStatusManager
    {
        private static readonly string CalculationGroupStatusFileName = "CalculationGroupStatus.xml";

        private IANManagerConfiguration _managerConfiguration;
        private Dictionary<string, IANGlobalConfigurationStore> _groupNameToConfigurationStore;
        private Dictionary<string, ANCalculationGroupStatusDataContract> _calculationGroupNameToStatus;
        /// <summary>
        /// Set only after a load completes without throwing, so a failed load is retried on the
        /// next request.
        /// </summary>
        private bool _isCalculationGroupStatusLoaded;
        private string _configurationFileName;

        /// <summary>
        /// Constructor for ANCalculationGroupStatusManager.
        /// </summary>
        /// <param name="managerConfiguration">
        /// The IANManagerConfiguration object that specifies how the group status should be persisted.
        /// </param>
        /// <exception cref="System.ArgumentNullException">
        /// This exception is thrown when the managerConfiguration is null.
        /// </exception>
        public ANCalculationGroupStatusManager(IANManagerConfiguration managerConfiguration)
            : this(managerConfiguration, CalculationGroupStatusFileName)
        {
        }

        internal ANCalculationGroupStatusManager(IANManagerConfiguration managerConfiguration, string configurationFileName)
        {
            if (managerConfiguration == null)
            {
                throw new ArgumentNullException("managerConfiguration");
            }

            _managerConfiguration = managerConfiguration;
            _configurationFileName = configurationFileName;

            _calculationGroupNameToStatus = new Dictionary<string, ANCalculationGroupStatusDataContract>();
            _groupNameToConfigurationStore = new Dictionary<string, IANGlobalConfigurationStore>();
        }

        /// <summary>
        /// Updates the manager's in-memory status cache with the calculation group status given.
        /// </summary>
        /// <param name="statusList">The list of calculation group statuses to update the manager with.</param>
        public void UpdateStatusCache(ANCalculationGroupStatusList statusList)
        {
            try
            {
                if (statusList != null)
                {
                    // The cache dictionary itself is the lock object for every read and write of
                    // its contents.
                    lock (_calculationGroupNameToStatus)
                    {
                        UpdateStatusCollection(_calculationGroupNameToStatus, statusList.Items);
                    }
                }
            }
            catch (Exception ex)
            {
                ANTrace.TraceError(ex, "Failed to update status cache");
            }
        }

        /// <summary>
        /// Gets a list of the statuses of all calculation groups in the manager's cache.
        /// </summary>
        /// <returns>A list of every calculation group status in the cache.</returns>
        public ANCalculationGroupStatusList GetStatusForAllGroupsFromCache()
        {
            ANCalculationGroupStatusList statusList;

            lock (_calculationGroupNameToStatus)
            {
                // A copy of the values is taken under the lock so callers can enumerate it without
                // holding it.
                statusList = new ANCalculationGroupStatusList(_calculationGroupNameToStatus.Values);
            }

            return statusList;
        }

        /// <summary>
        /// Returns a dictionary containing the group status for each calculation group specified.
        /// </summary>
        /// <param name="calculationGroupNameList">A list of calculation group names to get the status of.</param>
        /// <returns>
        /// A dictionary that maps a calculation group name to its status. If there is no status for a
        /// calculation group with a specific name, that group will not appear in the dictionary.
        /// </returns>
        /// <remarks>
        /// This method checks to see if the statuses were loaded from the configuration stores. If they have
        /// not been loaded, this methods tries to load the statuses for all specified calculation groups before
        /// returning. If status has already been loaded, this method simply reads from the in-memory status cache and
        /// returns the results.
        /// </remarks>
        public Dictionary<string, ANCalculationGroupStatusDataContract> GetStatusForCalculationGroups(
            IEnumerable<string> calculationGroupNameList)
        {
            var statuses = new Dictionary<string, ANCalculationGroupStatusDataContract>();

            // Empty or null input returns an empty dictionary without loading from the stores.
            if (calculationGroupNameList == null || calculationGroupNameList.Count() == 0)
            {
                return statuses;
            }

            try
            {
                // This check is outside any lock, so concurrent first calls may both load; the
                // merge keeps only newer statuses, so repeated loads cause no loss.
                if (!_isCalculationGroupStatusLoaded)
                {
                    LoadStatusFromAllSources();
                    _isCalculationGroupStatusLoaded = true;
                }

                lock (_calculationGroupNameToStatus)
                {
                    ANCalculationGroupStatusDataContract status;
                    foreach (string groupName in calculationGroupNameList)
                    {
                        if (_calculationGroupNameToStatus.TryGetValue(groupName, out status))
                        {
                            statuses.Add(groupName, status);
                        }
                    }
                }
            }
            catch (Exception ex)
            {
                // On failure the statuses collected so far are returned.
                ANTrace.TraceDetail(ex, "Failed to get status for calculation groups");
            }

            return statuses;
        }

        /// <summary>
        /// Saves the in-memory calculation group cache statuses to the global store and/or the local file store.
        /// </summary>
        public void SaveStatusForCalculationGroups(bool updateGlobalStore = false, bool updateLocalStore = false)
        {
            try
            {
                // The global and local stores receive the same snapshot taken once here.
                var statusList = GetStatusForAllGroupsFromCache();

                if (updateGlobalStore)
                {
                    SaveCalculationGroupStatusToGlobalStore(statusList);
                }
                if (updateLocalStore)
                {
                    SaveCalculationGroupStatusToLocalStore(statusList);
                }
            }
            catch (Exception ex)
            {
                ANTrace.TraceError(ex, "Failed to save calculation group status to configuration stores and peer hosts");
            }
        }

        #region PrivateMethods

        /// <summary>
        /// Updates the map of calculation group names to status with the statuses in the given source,
        /// overwriting existing status in the map with newer status in the source when possible. If the status in
        /// the source is not newer or the groupNameToStatus map already contains the status, this method does
        /// not perform an update.
        /// </summary>
        /// <param name="groupNameToStatus"></param>
        /// <param name="source"></param>
        private static void UpdateStatusCollection(Dictionary<string, ANCalculationGroupStatusDataContract> groupNameToStatus,
                                                    IEnumerable<ANCalculationGroupStatusDataContract> source)
        {
            foreach (var status in source)
            {
                // Null entries are skipped; a null group name would throw from the dictionary and
                // abort the whole update.
                if (status != null)
                {
                    ANCalculationGroupStatusDataContract currentStatus;
                    if (!groupNameToStatus.TryGetValue(status.CalculationGroupName, out currentStatus))
                    {
                        groupNameToStatus.Add(status.CalculationGroupName, status);
                    }
                    else if (currentStatus == null || currentStatus.StatusSince < status.StatusSince)
                    {
                        groupNameToStatus[status.CalculationGroupName] = status;
                    }
                }
            }
        }

        /// <summary>
        /// Loads the calculation group status from all sources (configuration stores and
        /// local file store) and updates the in-memory cache with the status information it loads.
        /// </summary>
        /// <remarks> 
        /// The in-memory cache is not updated with a certain status unless that status is newer than what the 
        /// manager has stored in the cache for that group, at the time this method is called.
        /// </remarks>
        private void LoadStatusFromAllSources()
        {
            Dictionary<string, ANCalculationGroupStatusDataContract> groupNameToStatus = 
                new Dictionary<string, ANCalculationGroupStatusDataContract>();

            // The global store is read first, so on equal timestamps its status wins over the
            // local file.
            LoadCalculationGroupStatusFromGlobalStore(groupNameToStatus);
            LoadCalculationGroupStatusFromLocalStore(groupNameToStatus);

            // Stores are read outside the lock and merged into the cache in one step under it.
            lock (_calculationGroupNameToStatus)
            {
                UpdateStatusCollection(_calculationGroupNameToStatus, groupNameToStatus.Values);
            }
        }

        /// <summary>
        /// Loads the calculation group statuses from the configuration store and updates the given dictionary with
        /// the information it loaded.
        /// </summary>
        /// <param name="groupNameToStatus">A dictionary that holds the latest statuses.</param>
        /// <remarks> 
        /// The given dictionary is not updated with a certain status unless that status is newer than the existing
        /// status in the dictionary or that group is not already represented in the dictionary.
        /// </remarks>
        private void LoadCalculationGroupStatusFromGlobalStore(Dictionary<string, ANCalculationGroupStatusDataContract> groupNameToStatus)
        {
            // Only the group named "default" is read back from the global store, even though
            // saving writes one store per cached group.
            List<string> calculationGroupNames = new List<string>() { "default" };
            List<ANCalculationGroupStatusDataContract> latestStatus = new List<ANCalculationGroupStatusDataContract>();
            string groupStatusStringified;

            foreach(string calculationGroupName in calculationGroupNames)
            {
                // Create calculation group configuration store if it doesn't exist
                IANGlobalConfigurationStore configurationStore =
                    GetOrCreateConfigurationStoreForCalculationGroup(calculationGroupName);

                // A store that is null or lacks the value is skipped without tracing.
                if (configurationStore != null && configurationStore.TryGetValue("CalculationStatus", out groupStatusStringified))
                {
                    var serializer = ANDataIO.GetSerializer<ANCalculationGroupStatusDataContract>(
                        ANDataIO.SerializerTypes.DataContract);

                    var persistedStatus = serializer.DeserializeFromString(groupStatusStringified);

                    if (persistedStatus.IsGood)
                    {
                        latestStatus.Add(persistedStatus.Deserialized);
                    }
                    else
                    {
                        ANTrace.TraceError("Failed to load a calculation group status: {0}", persistedStatus.ErrorMessage);
                    }
                }
            }

            UpdateStatusCollection(groupNameToStatus, latestStatus);
        }

        /// <summary>
        /// Loads the calculation group statuses from the local configuration file store and updates the given
        /// dictionary with the information it loaded.
        /// </summary>
        /// <param name="groupNameToStatus">A dictionary that holds the latest statuses.</param>
        /// <remarks> 
        /// The given dictionary is not updated with a certain status unless that status is newer than the existing
        /// status in the dictionary or that group is not already represented in the dictionary.
        /// </remarks>
        private void LoadCalculationGroupStatusFromLocalStore(Dictionary<string, ANCalculationGroupStatusDataContract> groupNameToStatus)
        {
            if (!String.IsNullOrEmpty(_configurationFileName))
            {
                var serializer = ANDataIO.GetSerializer<ANCalculationGroupStatusList>(ANDataIO.SerializerTypes.DataContract);

                var latestStatus = serializer.DeserializeFromFile(
                    ANDataIO.Folder.Common,
                    _configurationFileName);

                if (latestStatus.IsGood)
                {
                    UpdateStatusCollection(groupNameToStatus, latestStatus.Deserialized.Items);
                }
                else if (latestStatus.Code != ANDataIO.ResultCode.InvalidPath)
                {
                    // This means that there was a file, but something went wrong when trying to deserialize
                    ANTrace.TraceError("Loading calculation group statuses failed: {0}", latestStatus.ErrorMessage);
                }
            }
        }

        /// <summary>
        /// Gets the configuration store for the calculation group with the specified name. If the configuration
        /// store doesn't exist for the group, this will create and return it.
        /// </summary>
        /// <param name="groupName">The name of the calculation group to get the configuration store for.</param>
        /// <returns>The configuration store for the calculation group with the specified name.</returns>
        private IANGlobalConfigurationStore GetOrCreateConfigurationStoreForCalculationGroup(string groupName)
        {
            IANGlobalConfigurationStore configurationStore;

            // Stores are cached for the manager's lifetime, including a null returned by the
            // configuration.
            lock (_groupNameToConfigurationStore)
            {
                if (!_groupNameToConfigurationStore.TryGetValue(groupName, out configurationStore))
                {
                    configurationStore = _managerConfiguration.GetStoreForCalculationGroup(groupName);
                    _groupNameToConfigurationStore.Add(groupName, configurationStore);
                }
            }

            return configurationStore;
        }

        /// <summary>
        /// Saves the calculation group statuses to the local configuration file store.
        /// </summary>
        /// <param name="statusList">The calculation group statuses to save.</param>
        private void SaveCalculationGroupStatusToLocalStore(ANCalculationGroupStatusList statusList)
        {
            // A null or empty file name turns off the local file store for both loading and
            // saving.
            if (!String.IsNullOrEmpty(_configurationFileName))
            {
                var serializer = ANDataIO.GetSerializer<ANCalculationGroupStatusList>(ANDataIO.SerializerTypes.DataContract);

                var result = serializer.SerializeToFile(
                    statusList,
                    ANDataIO.Folder.Common,
                    _configurationFileName);

                if (!result.IsGood)
                {
                    ANTrace.TraceError(result.Error, "Unable to save calculation group status ({0})", result.Code);
                }
            }
        }

        /// <summary>
        /// Saves the calculation group status to the global store
        /// </summary>
        /// <param name="statusList">The calculation group statuses to save.</param>
        private void SaveCalculationGroupStatusToGlobalStore(ANCalculationGroupStatusList statusList)
        {
            if (statusList != null)
            {
                foreach(ANCalculationGroupStatusDataContract groupStatus in statusList.Items)
                {
                    IANGlobalConfigurationStore configurationStore =
                        GetOrCreateConfigurationStoreForCalculationGroup(groupStatus.CalculationGroupName);

                    string groupStatusStringified;
                    var serializer = ANDataIO.GetSerializer<ANCalculationGroupStatusDataContract>(ANDataIO.SerializerTypes.DataContract);

                    var result = serializer.SerializeToString(groupStatus, out groupStatusStringified);

                    if(result.IsGood)
                    {
                        // Each group's status is kept under the same key in its own store.
                        if (configurationStore != null)
                        {
                            configurationStore.SetValue("CalculationStatus", groupStatusStringified);
                        }
                    }
                    else
                    {
                        ANTrace.TraceError("Failed to serialize calculation group status group {0}, ({1})", groupStatus.CalculationGroupName, result.ErrorMessage);
                    }
                }
            }
        }

        #endregion PrivateMethods
    }
}
