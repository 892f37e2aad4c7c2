using OSIsoft.AF;
using OSIsoft.AF.Analysis;
using OSIsoft.AF.Asset;
using OSIsoft.AN.Library;
using OSIsoft.AN.WCF;
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Linq;
using System.ServiceModel;
using System.Threading;

namespace OSIsoft.AN
{
    /// <summary>
    /// Provides access to the global configuration store.
    /// </summary>
    internal class ANGlobalConfigurationStore : IANGlobalConfigurationStore, IANWCFClientConfigurator<IANClientToManagerWCFContract>, IEditableObject, IANPISystemSubscriber
    {
        /// <summary>
        /// The store lives at OSIsoft\PIANO\AnalysisService\&lt;store path&gt; in the configuration
        /// database. These names make up the fixed part of that path.
        /// </summary>
        private const string OSIsoftElementName = @"OSIsoft";
        private const string PIANOElementName = @"PIANO";
        private const string AnalysisServiceElementName = @"AnalysisService";
        private const string ServiceConfigurationElementName = "ServiceConfiguration";
        private const string PersistedFileHashConfigurationElementName = "PersistedFileData";
        private const string BackFillElementName = "Backfill";

        private EventHandler _configurationChanged;
        private int _hostIndex = -1;
        private readonly PISystem _piSystem;
        private readonly bool _isServiceConfigurationStore;
        private readonly string _storeRootElementPath;

        /// <summary>
        /// Initializes a new instance of the <see cref="ANGlobalConfigurationStore"/> class.
        /// </summary>
        /// <param name="piSystem">The PI System where this Analysis Service configuration store will reside.</param>
        public ANGlobalConfigurationStore(PISystem piSystem)
            : this(piSystem, ServiceConfigurationElementName, true)
        { }

        /// <summary>
        /// Initializes a new instance of the <see cref="ANGlobalConfigurationStore"/> class.
        /// </summary>
        /// <param name="piSystem">The PI System where this Analysis Service configuration store will reside.</param>
        internal ANGlobalConfigurationStore(PISystem piSystem, string storeElementPath, bool isServiceConfigurationStore)
        {

            if (piSystem == null)
                throw new ArgumentNullException("piSystem");

            // An empty path is rejected like a null one, because every lookup builds the element
            // path from it.
            if (String.IsNullOrEmpty(storeElementPath))
                throw new ArgumentNullException("storeElementPath");

            _piSystem = piSystem;
            _storeRootElementPath = storeElementPath;
            _isServiceConfigurationStore = isServiceConfigurationStore;

        }

        /// <summary>
        /// Raised when a change to the global configuration store is detected.
        /// </summary>
        public event EventHandler ConfigurationChanged
        {
            add
            {
                // The first handler added registers this store with the PI System's sign-up.
                // Removing the last handler unregisters it, so adding several handlers registers
                // only once.
                if (_configurationChanged == null)
                {
                    ANPISystemSignUp.GetSignUpForPISystem(_piSystem).AddSignUp(this);
                }
                _configurationChanged += value;
            }
            remove
            {
                _configurationChanged -= value;
                if (_configurationChanged == null)
                {
                    ANPISystemSignUp.GetSignUpForPISystem(_piSystem).RemoveSignUp(this);
                }
            }
        }

        /// <summary>
        /// Gets the PI System that the configuration store belongs to.
        /// </summary>
        /// <value>The PISystem.</value>
        public PISystem PISystem
        {
            get
            {
                return _piSystem;
            }
        }

        /// <summary>
        /// Gets the PISystemID.
        /// </summary>        
        public Guid PISystemID
        {
            get
            {
                return _piSystem.ID;
            }
        }

        /// <summary>
        /// Gets the PISystemName.
        /// </summary>        
        public string PISystemName
        {
            get
            {
                return _piSystem.Name;
            }
        }

        private string StoreRootElementPath
        {
            get
            {
                return _storeRootElementPath;
            }
        }

        /// <summary>
        /// Retrieves the group IDs that are currently in use in the PI System's PIANO database.
        /// </summary>
        /// <param name="groupIDsInUse">Outputs the group IDs in use.</param>
        /// <returns><c>true</c> if the group IDs were successfully retrieved; otherwise, <c>false</c>.</returns>
        public bool TryGetGroupIDsInUse(out IList<Int16> groupIDsInUse)
        {
            try
            {
                // Any exception yields false and a null list instead of propagating.
                groupIDsInUse = AFAnalysis.FindAnalysisGroupIDs(_piSystem);
                return true;
            }
            catch
            {
                groupIDsInUse = null;
                return false;
            }
        }

        /// <summary>
        /// Determines whether the store contains the specified property.
        /// </summary>
        /// <param name="propertyName">Name of the property.</param>
        /// <returns><c>true</c> if the property exists in the store; otherwise, <c>false</c></returns>
        public bool Contains(string propertyName)
        {
            string unusedPropertyValue;
            // A property whose value is not a string counts as absent, matching TryGetValue.
            return this.TryGetValue(propertyName, out unusedPropertyValue);
        }

        /// <summary>
        /// Tries to get the value of the requested property.
        /// </summary>
        /// <param name="propertyName">Name of the property.</param>
        /// <param name="propertyValue">The property value.</param>
        /// <returns><c>true</c> if the value is retrieved; otherwise <c>false</c>.</returns>
        public bool TryGetValue(string propertyName, out string propertyValue)
        {
            // Retrieve property
            AFElement storeRootElement;
            // Reads without refreshing, so the value may lag changes made elsewhere. Returns false
            // when the configuration database, any path element, the attribute or a string value
            // is missing.
            if (TryGetStoreRootElement(out storeRootElement, permitRefresh: false))
            {
                AFAttribute attribute = storeRootElement.Attributes[propertyName];
                if (attribute != null)
                {
                    AFValue propertyValueAsAFValue = attribute.GetValue();
                    if (propertyValueAsAFValue != null)
                    {
                        object propertyValueAsObject = propertyValueAsAFValue.Value;
                        // Non-string values, including null, are reported as missing. Attributes
                        // created by this store are typed string so that their values pass this
                        // check.
                        if (propertyValueAsObject is string)
                        {
                            propertyValue = (string)propertyValueAsObject;
                            return true;
                        }
                    }
                }
            }

            // Failed to find
            propertyValue = null;
            return false;
        }

        /// <summary>
        /// Sets the value of the property.
        /// </summary>
        /// <param name="propertyName">Name of the property.</param>
        /// <param name="propertyValue">The value.</param>
        public void SetValue(string propertyName, string propertyValue)
        {
            // Set property with checkout
            AFElement storeRootElement = this.GetOrCreateStoreRootElement(permitRefresh: false, permitCheckOut: true);
            // permitCheckOut makes the lookup create any missing elements along the store path
            // first.
            AFAttribute attribute = GetOrCreateAttribute(storeRootElement, propertyName);
            AFValue aFValue = new AFValue();
            aFValue.Value = propertyValue;
            attribute.SetValue(aFValue);

            // check in
            storeRootElement.ApplyChanges();
            // CheckIn is skipped unless the element is checked out to the current user.
            CheckIn(storeRootElement);
        }

        /// <summary>
        /// Removes a property from the store.
        /// </summary>
        /// <param name="propertyName">Name of the property.</param>
        /// <returns><c>true</c> if the value is removed; otherwise <c>false</c>.</returns>
        public bool Remove(string propertyName)
        {
            // Update property if it exists
            AFElement storeRootElement;
            bool removed = false;
            // Removal never creates the store path; if the path is missing, nothing is removed.
            if (TryGetStoreRootElement(out storeRootElement, permitRefresh: false))
            {
                removed = storeRootElement.Attributes.Remove(propertyName);
            }

            // Checkin if it exists and changed
            if (removed)
            {
                // Only checks in when an attribute was actually removed, so removing an absent
                // property leaves the element untouched.
                CheckIn(storeRootElement);
            }

            return removed;
        }

        /// <summary>
        /// Blocks until all local members representing the global configuration in the PIANOAnalysisService database element are in sync.
        /// </summary>
        public void UpdateConfiguration()
        {
            var signUp = ANPISystemSignUp.GetSignUpForPISystem(_piSystem);
            signUp.UpdateNow();
        }

        public System.ServiceModel.ChannelFactory<IANClientToManagerWCFContract> GetChannelFactory()
        {
            // _hostIndex starts at -1, so the first call uses host index 0 and each further call
            // moves on to the next index (0, 1, 2, ...).
            _hostIndex += 1;
            return ANClientToManagerWCFConfigurator.GetChannelFactory(this, _hostIndex);
        }

        bool IANPISystemSubscriber.InspectDatabase(AFDatabase database)
        {
            // Only the PI System's configuration database is of interest; every other database
            // returns false.
            return database == _piSystem.Databases.ConfigurationDatabase;
        }

        void IANPISystemSubscriber.OnDatabaseChanging(IList<AFChangeInfo> databaseChanges)
        {
        }

        void IANPISystemSubscriber.OnDatabaseChanged(IList<AFChangeInfo> databaseChanges)
        {
            // The changes are not inspected here; any batch received raises ConfigurationChanged,
            // whether or not it touches this store's element.
            this.OnConfigurationChanged();
        }

        /// <summary>
        /// See <see cref="IEditableObject" />.
        /// </summary>
        public void BeginEdit()
        {
            // Refreshes before the lookup so elements added elsewhere are found, then creates and
            // checks in any path element still missing.
            this.GetOrCreateStoreRootElement(permitRefresh: true, permitCheckOut: true);
        }

        /// <summary>
        /// See <see cref="IEditableObject" />.
        /// </summary>
        public void CancelEdit()
        {
            // permitCheckOut is false, so cancelling never creates elements; with no store path
            // there is nothing to undo.
            AFElement storeRootElement = this.GetOrCreateStoreRootElement(permitRefresh: false, permitCheckOut: false);
            if (storeRootElement != null)
            {
                storeRootElement.UndoCheckOut(force: false);
            }
        }

        /// <summary>
        /// See <see cref="IEditableObject" />.
        /// </summary>
        public void EndEdit()
        {
            // Creates the path if needed, then checks in only if the element is checked out to the
            // current user.
            CheckIn(GetOrCreateStoreRootElement(permitRefresh: false, permitCheckOut: true));
        }

        internal static IANGlobalConfigurationStore GetPersistedFileHashStore(PISystem piSystem)
        {
            // Not a service configuration store, so attributes created here are not flagged as
            // configuration items.
            return new ANGlobalConfigurationStore(piSystem, $"{PersistedFileHashConfigurationElementName}", false);
        }

        internal bool TryGetStoreRootElement(out AFElement storeRootElement, bool permitRefresh)
        {
            AFDatabase piano = _piSystem.Databases.ConfigurationDatabase;
            if (piano != null)
            {
                // Example: the default store path gives the segments PIANO, AnalysisService and
                // ServiceConfiguration under the OSIsoft element. A store path may add further
                // backslash-separated levels; each segment is trimmed, and an empty one makes the
                // lookup fail.
                var childElementNames = $@"{PIANOElementName}\{AnalysisServiceElementName}\{StoreRootElementPath}".Split(new[] { '\\' }).ToList().Select(name => name.Trim());
                AFElement osisoft;
                AFElement childElement = null;
                // permitCheckOut is false throughout, so this method only finds elements and never
                // creates them.
                if (TryGetOrCreateChildElement(piano.Elements, OSIsoftElementName, out osisoft, permitRefresh, permitCheckOut: false))
                {
                    foreach (var childElementName in childElementNames)
                    {
                        if (String.IsNullOrEmpty(childElementName) || !TryGetOrCreateChildElement(osisoft.Elements, childElementName, out childElement, permitRefresh, permitCheckOut: false))
                        {
                            storeRootElement = null;
                            return false;
                        }

                        // Descends one level; from here on this variable holds the current parent.
                        osisoft = childElement;
                    }

                    storeRootElement = childElement;
                    // The store element itself is refreshed only on request. Intermediate elements
                    // are refreshed only when a child was missing.
                    if (permitRefresh)
                        storeRootElement.Refresh();

                    return true;
                }
            }

            storeRootElement = null;
            return false;
        }

        internal AFElement GetOrCreateStoreRootElement(bool permitRefresh, bool permitCheckOut)
        {
            AFDatabase piano = _piSystem.Databases.ConfigurationDatabase;
            AFElement storeRootElement = null;
            if (piano != null)
            {
                // Same path walk as TryGetStoreRootElement, except that missing elements are
                // created when permitCheckOut is true and the final element is not refreshed.
                var childElementNames = $@"{PIANOElementName}\{AnalysisServiceElementName}\{StoreRootElementPath}".Split(new[] { '\\' }).ToList().Select(name => name.Trim());
                AFElement osisoft;
                AFElement childElement = null;
                if (TryGetOrCreateChildElement(piano.Elements, OSIsoftElementName, out osisoft, permitRefresh, permitCheckOut))
                {
                    foreach (var childElementName in childElementNames)
                    {
                        if (String.IsNullOrEmpty(childElementName) || !TryGetOrCreateChildElement(osisoft.Elements, childElementName, out childElement, permitRefresh, permitCheckOut))
                        {
                            // A missing element that may not be created yields null, as does an
                            // empty path segment or a missing configuration database.
                            return null;
                        }

                        osisoft = childElement;
                    }

                    storeRootElement = childElement;
                }
            }

            return storeRootElement;
        }

        internal void WaitUntilUpdatesAreBeingProcessed(TimeSpan timeout)
        {
            // Polls every 200 ms until the sign-up reports processing or the timeout passes.
            // Timing out returns silently, and a zero or negative timeout returns after a single
            // check.
            var endwait = DateTime.UtcNow + timeout;
            var signup = ANPISystemSignUp.GetSignUpForPISystem(_piSystem);
            while (!signup.IsProcessing && DateTime.UtcNow < endwait)
            {
                //we still have time left but the signup has not started processing the changes
                Thread.Sleep(200);
            }
        }

        private static bool TryGetOrCreateChildElement(AFElements elements, string childElementName, out AFElement childElement, bool permitRefresh, bool permitCheckOut)
        {
            if (elements == null)
                throw new ArgumentNullException("elements");

            childElement = elements[childElementName];
            // A missing child is retried once after refreshing the parent, to pick up elements
            // added by other clients.
            if (childElement == null && permitRefresh)
            {
                elements.Refresh();
                childElement = elements[childElementName];
            }

            if (childElement == null && permitCheckOut)
            {
                // Adding checks out the parent; checking it in straight away persists the new
                // child before the walk descends into it.
                childElement = elements.Add(childElementName);
                childElement.Parent.CheckIn();
            }

            return (childElement != null);
        }

        private static void CheckIn(AFElement storeRootElement)
        {
            // Skips null elements and elements not checked out to the current user, so it does
            // nothing after reads or when nothing changed.
            if (storeRootElement != null && storeRootElement.CheckOutInfo != null && storeRootElement.CheckOutInfo.IsCheckedOutToMe)
            {
                storeRootElement.CheckIn();
            }
        }

        private void OnConfigurationChanged()
        {
            ANEventHelper.Raise(_configurationChanged, this);
        }

        private AFAttribute GetOrCreateAttribute(AFElement rootElement, string propertyName)
        {
            AFAttribute attribute = rootElement.Attributes[propertyName];
            if (attribute == null)
            {
                attribute = rootElement.Attributes.Add(propertyName);
                // Typed string because TryGetValue only returns string values.
                attribute.Type = typeof(string);
                // Only the service configuration store marks its attributes as configuration
                // items; the persisted-file-hash store does not.
                attribute.IsConfigurationItem = _isServiceConfigurationStore;
            }

            return attribute;
        }
    }
}
