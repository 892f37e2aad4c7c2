/*
 * Keeps one filter criteria object per search item type and exposes the one that matches the
 * selected ItemType, so bindings follow the selection through property-change notifications.
 * AddFilterCriteria registers criteria keyed by their own ItemType. Changing ItemType announces
 * ItemType and FilterCriteria, raises ItemTypeChanged with a localized name, and asks the newly
 * selected criteria to re-announce its SearchCriteria. Turning SupportsNotifications off forces
 * the selection back to Analysis. Each flag raises a notification only when its value actually
 * changes.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;

namespace OSIsoft.AN.Management
{
    /// <summary>
    /// Class used to provide the information of filter criteria.
    /// </summary>
    internal class ANFiltersProvider : ANNotifyPropertyChanged, IANFilterCriteriaProvider, IANSearchItemTypeChanged
    {
        private OSIsoft.AN.WCF.ANSearchItemType _itemType;
        private bool _supportsNotifications;
        private bool _isConfigurationDB;
        private bool _supportsNotificationService;
        /// <summary>
        /// At most one criteria per item type; registering another one for the same type replaces
        /// the earlier one.
        /// </summary>
        private Dictionary<OSIsoft.AN.WCF.ANSearchItemType, IANFilterCriteria> _filterCriteria = new Dictionary<OSIsoft.AN.WCF.ANSearchItemType, IANFilterCriteria>();

        /// <summary>
        /// Starts as true, unlike the other flags, which start false.
        /// </summary>
        bool _supportsNewSearch = true;

        public ANFiltersProvider()
        {
        }
        /// <summary>
        /// Triggered when the item type changes.
        /// </summary>
        public event EventHandler<PropertyChangedEventArgs> ItemTypeChanged;
           
        /// <summary>
        /// Returns string for the localized toggle button names
        /// </summary>
        public static Dictionary<OSIsoft.AN.WCF.ANSearchItemType, string> SearchItemTypeToLocalizedString
        {
            get
            {
                // A new dictionary is built on every read, so the strings come from the localized
                // resources at the time of the call. It has entries only for Analysis and
                // Notification.
                return new Dictionary<OSIsoft.AN.WCF.ANSearchItemType, string>
                    {
                        {OSIsoft.AN.WCF.ANSearchItemType.Analysis, OSIsoft.AN.UI.LocalizedResources.N_Analyses_String},
                        {OSIsoft.AN.WCF.ANSearchItemType.Notification, OSIsoft.AN.UI.LocalizedResources.N_Notifications}
                    };
            }
        }

        public static string NoRunningAnalysesNotifications
        {
            get
            {
                return OSIsoft.AN.UI.LocalizedResources.NoAnalysesOrNotificationsForConfigDB;
            }
        }

        /// <summary>
        /// Indicates whether this instance represents Analytics Configuration database or not.
        /// </summary>
        public bool IsConfigurationDB
        {
            get
            {
                return _isConfigurationDB;
            }
            set
            {
                if(_isConfigurationDB != value)
                {
                    _isConfigurationDB = value;
                    OnPropertyChanged("IsConfigurationDB");
                }
            }
        }
              
        /// <summary>
        /// Gets or sets the selected <see cref="OSIsoft.AN.WCF.ANSearchItemType"/>.
        /// </summary>
        public OSIsoft.AN.WCF.ANSearchItemType ItemType
        {
            get
            {
                return _itemType;
            }
            set
            {
                // Assigning the current value raises nothing at all, not even ItemTypeChanged or
                // the criteria refresh.
                if (_itemType != value)
                {
                    _itemType = value;
                    OnPropertyChanged("ItemType");
                    // FilterCriteria is computed from ItemType, so its change has to be announced
                    // here; it has no setter of its own.
                    OnPropertyChanged("FilterCriteria");
                    // Raised after the field is updated, so handlers see the new type.
                    RaiseItemTypeChanged();
                    // FilterCriteria is null when no criteria is registered for the new type, so
                    // the refresh is skipped in that case.
                    if (FilterCriteria != null)
                        FilterCriteria.RaiseSearchCriteriaChanged();
                }
            }
        }

        /// <summary>
        /// Gets the filter criteria of the selected <see cref="OSIsoft.AN.WCF.ANSearchItemType"/>.
        /// </summary>
        public IANFilterCriteria FilterCriteria
        {
            get
            {
                IANFilterCriteria criteria = null;
                // Returns null instead of throwing when the selected type has no registered
                // criteria.
                if (_filterCriteria.TryGetValue(ItemType, out criteria))
                {
                    return criteria;
                }

                return null;
            }
        }

        /// <summary>
        /// Gets registered filter criteria.
        /// </summary>
        public IEnumerable<IANFilterCriteria> RegisteredFilterCriteria
        {
            get
            {
                // A live view of the dictionary values, so later registrations appear through the
                // same enumerable.
                return _filterCriteria.Values;
            }            
        }

        /// <summary>
        /// Indicates whether this instance supports notifications.
        /// </summary>
        public bool SupportsNotifications
        {
            get
            {
                return _supportsNotifications;
            }
            set
            {
                if(_supportsNotifications != value)
                {
                    _supportsNotifications = value;
                    OnPropertyChanged("SupportsNotifications");
                    // Turning notifications off routes through the ItemType setter. If the type
                    // was not already Analysis, that setter raises all of its notifications and
                    // the criteria refresh.
                    if(_supportsNotifications == false)
                    {
                        ItemType = OSIsoft.AN.WCF.ANSearchItemType.Analysis; // by default selects analysis
                    }
                }
            }
        }

        /// <summary>
        /// Indicates whether this instance supports 'new search' buttons.
        /// </summary>
        public bool SupportsNewSearch
        {
            get
            {
                return _supportsNewSearch;
            }
            set
            {
                if (_supportsNewSearch != value)
                {
                    _supportsNewSearch = value;
                    OnPropertyChanged("SupportsNewSearch");
                }
            }
        }

        public bool SupportsNotificationService
        {
            get
            {
                return _supportsNotificationService;
            }
            set
            {
                if(_supportsNotificationService != value)
                {
                    _supportsNotificationService = value;
                    OnPropertyChanged("SupportsNotificationService");
                }
            }
        }

        /// <summary>
        /// Triggers the event <see cref="ItemTypeChanged"/>.
        /// </summary>
        public void RaiseItemTypeChanged()
        {
            EventHandler<PropertyChangedEventArgs> handler = ItemTypeChanged;
            if (handler != null)
            {
                // The event argument carries a localized display name, not a property name. The
                // lookup has entries only for Analysis and Notification; for any other type the
                // Dictionary indexer throws KeyNotFoundException. The lookup runs only when at
                // least one handler is attached.
                string name = SearchItemTypeToLocalizedString[_itemType];
                handler(this, new PropertyChangedEventArgs(name));
            }
        }

        /// <summary>
        /// Adds an <see cref="IANFilterCriteria"/> to this instance.
        /// </summary>
        /// <param name="criteria"></param>
        internal void AddFilterCriteria(IANFilterCriteria criteria)
        {
            // The indexer adds or overwrites the entry. FilterCriteria is announced because the
            // replaced entry may be the one that is currently selected.
            _filterCriteria[criteria.ItemType] = criteria;
            OnPropertyChanged("FilterCriteria");
        }

    }
}
