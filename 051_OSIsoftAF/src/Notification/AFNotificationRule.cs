using OSIsoft.AF.Analysis;
using OSIsoft.AF.Asset;
using OSIsoft.AF.Diagnostics;
using OSIsoft.AF.Search;
using OSIsoft.AF.Service;
using OSIsoft.AF.Support;
using OSIsoft.AF.Time;
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Security;
using System.Text;

namespace OSIsoft.AF.Notification
{
    /// <summary>
    /// A notification rule that will send notifications to subscribers when the associated evaluation
    /// matches one or more criteria.
    /// </summary>
    /// <achtung>Requires PI Notifications to run.</achtung>
    [Serializable]
    [System.Diagnostics.CodeAnalysis.SuppressMessage("Microsoft.Maintainability", "CA1506:AvoidExcessiveClassCoupling", Justification = "AFNotificationRule is our most complicated class. The functionality required of this class requires many objects to represent the data and communicated back to the server.")]
    public sealed class AFNotificationRule : AFObject
        , IAFTransactable, IAFChangedEvent, IAFSecurable, IAFTargetedObject, IAFNamedObject, IAFObjectDescription, IAFCategories, IComparable<AFNotificationRule>
    {
        // Data Members
        private string _description;
        private string _criteria;
        private string _categoriesString;
        /// <summary>
        /// Holds either the target AFElement or only its Guid. A Guid means the element has not
        /// been resolved yet, or the cached instance went out of sync. GetTarget/LoadTarget swap
        /// the Guid for the instance on demand.
        /// </summary>
        private object _targetOrID;
        /// <summary>
        /// Holds either the template or its Guid, in the same way as _targetOrID. It is resolved
        /// through AFNotificationRuleTemplate.GetTemplate.
        /// </summary>
        private object _templateOrID;
        /// <summary>
        /// Holds either the content example object or its Guid. ContentExampleType records which
        /// identity to search for when only the Guid is known.
        /// </summary>
        private object _exampleOrID;
        /// <summary>
        /// This is only meaningful when the rule has no template. With a template, the getter
        /// returns the template's value, and GetChanges sends -1 ticks instead.
        /// </summary>
        private TimeSpan _resendInterval;
        private TimeSpan _nonrepetitionInterval;
        /// <summary>
        /// This is the rule's own option, used only without a template. UpdateHeaderImplementation
        /// copies it from the header as a short value.
        /// </summary>
        private AFMultiTriggerEventOption _multiTriggerEventOption;
        private AFCategories _categories;
        /// <summary>
        /// Created once in each constructor and never replaced. Check out, load, dirty tracking and
        /// change events all go through this instance.
        /// </summary>
        private readonly AFTransactable _transactable;
        private readonly AFSecurity _security;
        private AFDeliveryFormats _deliveryFormats;
        private AFNotificationRuleSubscribers _subscribers;
        private AFDefaultDeliveryFormats _defaultDeliveryFormats;

        /// <summary>
        /// These column names are shared by XML and CSV import and export. Renaming one breaks
        /// round-tripping of previously exported files.
        /// </summary>
        private const string XML_RESETRULE_COL = "ResetRule";
        private const string XML_DESCRIPTION_COL = "Description";
        private const string XML_STATUS_COL = "Status";
        private const string XML_RESENDINTERVAL_COL = "ResendInterval";
        private const string XML_NONREPETITIONINTERVAL_COL = "NonrepetitionInterval";
        private const string XML_CONTENTEXAMPLE_COL = "ContentExample";
        private const string XML_CRITERIA_COL = "Criteria";
        private const string XML_MULTITRIGGEREVENTOPTION_COL = "MultiTriggerEventOption";
        /// <summary>
        /// The column name is singular, but the value is a ';'-separated list of delivery format
        /// paths (see InternalExportDefaultDeliveryChannels).
        /// </summary>
        private const string XML_DEFAULTDELIVERYFORMATS_COL = "DefaultDeliveryFormat";
        private const string CSV_CREATIONDATE_COL = "CreationDate";
        private const string CSV_MODIFYDATE_COL = "ModifyDate";

        #region Internal Properties

        // Used internally by the SDK to determine the identity of _exampleOrID
        internal AFIdentity ContentExampleType { get; set; }

        /// <summary>
        /// These Storage* members are the backing slots that AFObject reads and writes for security
        /// rights, deletion state and name.
        /// </summary>
        internal override AFBasicSecurityRights StorageForBasicSecurityRights
        {
            get;
            set;
        }

        internal override AFIdentity StorageForIdentity
        {
            // Always NotificationRule. It identifies this object type to the manager cache, the
            // proxies and path lookups.
            get { return AFIdentity.NotificationRule; }
        }

        internal override bool StorageForIsDeleted
        {
            get;
            set;
        }

        internal override AFName StorageForName
        {
            get;
            set;
        }

        #endregion

        #region Constructor

        /// <summary>
        /// Initializes a new instance of the <see cref="AFNotificationRule"/> class.
        /// </summary>
        /// <param name="name">The unique name of the notification.</param>
        /// <param name="template">The notification template to base the new notification rule on.</param>
        /// <param name="target">The AF element, either in the Elements or ElementTemplates tree, that the notification rule applies to.</param>
        public AFNotificationRule(string name, AFNotificationRuleTemplate template = null, AFElement target = null)
            : this(AFGuid.NewGuid(AFIdentity.NotificationRule, null), name, template, target, false)
        {
        }

        /// <summary>
        /// A rule starts Disabled. InitializeSubCollections switches a new rule to Enabled only
        /// when its template has CreateEnabled set.
        /// </summary>
        private AFStatus _status = AFStatus.Disabled;

        /// <summary>
        /// Main constructor. When inLoad is true, the object is being materialised from server
        /// data: it is not registered in the manager or checked out, and template values are not
        /// copied.
        /// </summary>
        internal AFNotificationRule(Guid id, string name, AFNotificationRuleTemplate template, AFElement target, bool inLoad)
            : base(id)
        {
            // The name is trimmed here, but not in the child-collection constructor below.
            StorageForName = AFName.Create<AFNotificationRule>(this, AFSupport.TrimString(name), inLoad);

            // The database is taken from the target early, so that template validation and
            // registration below see the correct database.
            if (target?.Database != null)
            {
                this.MyDatabase = target.Database;
            }

            // A template that has not been added to a database cannot be referenced, so the rule
            // is rejected before any state is created.
            if ((template != null) && (template.Database == null))
            {
                throw new ArgumentException(AFSupport.FormatString(Properties.Resources.ERR_MUST_ADD_TO_COLLECTION, template.FriendlyName(true, false)), nameof(template));
            }

            // The transactable and security objects must exist before CheckOut, because check out
            // runs through _transactable.
            _transactable = new AFTransactable(this, inLoad, false);
            _security = new AFSecurity(this);

            if (!inLoad)
            {
                // A user-created rule is placed in the manager cache before check out, so later
                // lookups by ID return this same instance.
                PISystem system = this.PISystem;
                system?.Manager.NotificationRules.AddObject(this, true, true); // Sponsor in the manager, no events        

                // A new object is checked out at creation so that it can be edited and saved
                // without an explicit CheckOut call.
                CheckOut();     // Creation of a new object causes a check out
            }

            // Sub collections must exist before InitializeSubCollections reads Categories and
            // _subscribers.
            CreateSubCollections();

            if (!inLoad)
            {
                if (template != null)
                {
                    // Only the description and criteria are copied directly. The other
                    // template-owned properties are read through Template at access time.
                    _templateOrID = template;
                    _description = template.Description;
                    _criteria = template.Criteria;
                    InitializeSubCollections(template, null, AFCollectionMode.Loaded);
                }

                if (target != null)
                {
                    // Adding the rule to the target's collection is what assigns the target
                    // (through SetTarget). Doing this last means the rule is fully built before
                    // the element sees it.
                    target.NotificationRules.Add(this);     // Add the notification rule, this will assign the target
                }
            }
        }

        // Constructor used internally for child collections
        internal AFNotificationRule(AFCollection parentCollection, Guid id, string name, bool inLoad)
            : base(parentCollection, id)
        {
            // The name is not trimmed on this path, unlike the public constructor.
            StorageForName = AFName.Create<AFNotificationRule>(this, name, inLoad);

            _transactable = new AFTransactable(this, inLoad, false);
            _security = new AFSecurity(this);

            // Sub collections are created only for new objects. For loaded objects, UpdateData
            // creates them when data arrives.
            if (!inLoad)
            {
                CheckOut();             // Creation of a new object causes a check out
                CreateSubCollections();
            }
        }

        // Constructor used internally for header info only.
        private AFNotificationRule(PISystem system, dcNotificationRuleHeader header, AFTime queryDate, bool fullLoad)
            : base(header.ID)
        {
            StorageForName = AFName.Create(header.Name);
            // Resolves the database from the header's DatabaseID at the given query date. This can
            // throw SecurityException, which Create handles.
            SetMyDatabase(system, header.DatabaseID, queryDate);

            _transactable = new AFTransactable(this, true, fullLoad);
            _security = new AFSecurity(this);
        }

        /// <summary>
        /// Creates a child rule and registers it. If the cache already holds a rule with this ID,
        /// the cached instance is the one that receives the template values and is returned.
        /// </summary>
        internal static AFNotificationRule Create(AFCollection parentCollection, Guid id, string name, AFNotificationRuleTemplate template, bool inLoad)
        {
            AFNotificationRule item = new AFNotificationRule(parentCollection, id, name, inLoad);
            // AddObject may return an existing cached instance in place of the new one. The rest
            // of this method works on whichever instance the cache keeps.
            AFNotificationRule cacheItem = item.PISystem?.Manager.NotificationRules.AddObject(item, true, true); // Sponsor in the manager, no events 
            if (cacheItem != null)
            {
                item = cacheItem;
            }

            if (template != null)
            {
                item._templateOrID = template;
                item._description = template.Description;
                item._criteria = template.Criteria;
                item.InitializeSubCollections(template, null, AFCollectionMode.Loaded);
            }

            return item;
        }

        /// <summary>
        /// Materialises a rule from server data. data can be full (dcNotificationRule) or null, and
        /// header can be a full header or only a bare identity.
        /// </summary>
        internal static AFNotificationRule Create(PISystem system, AFDatabase database, AFCollection parentCollection, IdcObjectData data, IdcObjectHeader header, AFTime queryDate)
        {
            dcNotificationRule fullData = data as dcNotificationRule;
            dcNotificationRuleHeader headerData = header as dcNotificationRuleHeader;
            // A full load requires dcNotificationRule data. Otherwise only header fields are
            // applied.
            bool fullLoad = (fullData != null);
            AFNotificationRule item = null;

            try
            {
                // This indicates that new data is needed for this object.
                if (headerData == null)
                {
                    item = new AFNotificationRule(header.UniqueID, header.Name, null, null, true);
                }
                else
                {
                    item = new AFNotificationRule(system, headerData, queryDate, fullLoad);
                }
            }
            catch (SecurityException)
            {
                // When querying the database in a search, you may get objects you do not have access to.
                // Just skip them if you do not have access.
                if (database == null)
                {
                    return null;
                }
                else
                {
                    throw;
                }
            }

            // Handle the parent collections
            if (item.MyDatabase == null)
            {
                item.MyDatabase = database;
            }
            if (parentCollection != null)
            {
                item.MyParentCollection = parentCollection;
            }

            // UpdateData also runs the header update through base.UpdateData, so only one of the
            // two branches is needed.
            if (fullLoad)
            {
                item.UpdateData(data, header, false, true);
            }
            else
            {
                item.UpdateHeader(data, header);
            }

            // Sponsor in the manager, no events
            return system.Manager.NotificationRules.AddObjectOrUseExisting(item);
        }

        // NOTE: it is not safe to call UpdateData after calling this method.
        private void CreateSubCollections()
        {
            if (_categories == null)
            {
                _categories = new AFCategories(AFCollectionType.RefSubCollection, this);
            }
            if (_subscribers == null)
            {
                _subscribers = new AFNotificationRuleSubscribers(this);
            }
            if (_deliveryFormats == null)
            {
                _deliveryFormats = new AFDeliveryFormats(this);
            }
            if (_defaultDeliveryFormats == null)
            {
                _defaultDeliveryFormats = new AFDefaultDeliveryFormats(this);
            }
        }
        #endregion

        #region Static Methods

        /// <summary>
        /// Checks out the given notification rules with database queryDate. Once a check out is executed, the notification rules objects are available to be modified. 
        /// </summary>
        /// <param name="system">The AF system (<see cref="PISystem"/>) whose notification rules to retrieve.</param>
        /// <param name="ids">The unique IDs of the notification rules to retrieve.</param>
        /// <param name="queryDate">An AF time object type. Used to determine the version of AF objects to return.</param>
        /// <exception cref="AFException">Thrown if multiple exceptions occur while retrieving the notification rules.</exception>
        /// <returns>An <see cref="AFNamedCollectionList{T}"/> object containing the retrieved notification rules.</returns>
        public static AFNamedCollectionList<AFNotificationRule> CheckOutNotificationRules(PISystem system, IList<Guid> ids, object queryDate = null)
        {
            AFObject.CheckNullOrDeleted("system", system);

            // A null or empty ID list returns an empty list without contacting the server.
            if ((ids == null) || (ids.Count == 0))
            {
                // The empty list is built with the system, so the caller can still use it as a
                // bound collection.
                return new AFNamedCollectionList<AFNotificationRule>(AFIdentity.NotificationRule, system); ;
            }

            // InitEventItems starts queueing change events. The finally block raises them and
            // restores the culture even if the server call fails.
            bool revertCulture = system.InitEventItems();
            try
            {
                // Notification Rules were added in Pi Notifications 2.1
                if (system.ServerCompatibilityNumber < 210000000)
                {
                    AFNamedCollectionList<AFNotificationRule> checkedOutItems = FindNotificationRules(system, ids.ToArray(), queryDate);

                    // Check out the notification rules 
                    foreach (AFNotificationRule item in checkedOutItems)
                    {
                        // Perform the check out
                        item.CheckOut();

                        // If the notification has already been checked out by the server then force a thread check in
                        // so that it gets updated when we go to save.
                        if (!(item.CheckOutInfo?.IsCheckedOutThisSession ?? true))
                        {
                            if (item.AFTransactable != null)
                            {
                                item.AFTransactable.UpdateCheckOutInfoThisThread(false);
                            }
                        }
                    }
                    return checkedOutItems;
                }
                else
                {
                    dcNotificationRule[] changesList;
                    using (AFSerialProxy proxy = system.GetProxy(false))
                    {
                        // The second argument asks the server to check the rules out while it
                        // fetches them.
                        changesList = proxy.GetNotificationRules(ids.ToArray(), true);
                    }

                    AFTime systemResolvedTime = AFTime.ResolveQueryDate(queryDate);

                    // The returned collection is built directly from the fetched data at the
                    // resolved query date. Rules the server does not return are simply absent from
                    // it.
                    AFNamedCollectionList<AFNotificationRule> returnData = new AFNamedCollectionList<AFNotificationRule>(AFIdentity.NotificationRule, AFCollectionType.NoAutoCheckOutUserDefined, system, (IdcObjectData[])changesList, systemResolvedTime);

                    AFCache.SponsorCreated(returnData);

                    return returnData;
                }
            }
            finally
            {
                system.RaiseEventItems(revertCulture);
            }
        }

        /// <summary> 
        /// Deletes the given notification rules. 
        /// </summary>
        /// <param name="system">The AF system (<see cref="PISystem"/>) whose notification rules to delete.</param>
        /// <param name="ids">The unique IDs of the notification rules to delete.</param>
        /// <exception cref="AFException">Thrown if an error occurred while deleting notification rules.</exception>
        public static void DeleteNotificationRules(PISystem system, IList<Guid> ids)
        {
            AFObject.CheckNullOrDeleted("system", system);
            if ((ids == null) || (ids.Count == 0))
            {
                return;
            }

            bool revertCulture = system.InitEventItems();
            try
            {
                // Notification Rules were added in Pi Notifications 2.1
                if (system.ServerCompatibilityNumber < 210000000)
                {
                    // Only rules that still exist and are not deleted are found. IDs that are
                    // missing are skipped without an error.
                    AFNamedCollectionList<AFNotificationRule> foundNotificationRules = FindNotificationRules(system, ids.ToArray(), null);
                    List<IAFTransactable> checkInElements = new List<IAFTransactable>(foundNotificationRules.Count);

                    foreach (AFNotificationRule item in foundNotificationRules)
                    {
                        // If the notification has not already been checked out by the server then force an undo check out
                        if (!(item.CheckOutInfo?.IsCheckedOutToMe ?? true))
                        {
                            item.UndoCheckOut(true);
                        }
                        item.Delete();

                        checkInElements.Add(item);
                    }

                    // All deletions are committed together with one CheckIn.
                    system.CheckIn(checkInElements);
                }
                else
                {
                    using (AFSerialProxy proxy = system.GetProxy(false))
                    {
                        // The server has already deleted the rules at this point. The loop below
                        // only updates cached instances and raises Delete events for them.
                        proxy.DeleteNotificationRules(ids.ToArray());
                    }

                    // Delete from the Manager cache.
                    foreach (Guid item in ids)
                    {
                        AFNotificationRule cacheItem = system.Manager.NotificationRules.FindObject(item, Guid.Empty, true);
                        // IDs that are not cached, or are already deleted, are skipped.
                        if (!(cacheItem?.IsDeleted ?? true))
                        {
                            // Item may be loaded and elements not loaded so get the merged AFObject, if needed.
                            AFObject parent = cacheItem.GetTarget(true);
                            // The Delete event carries the target ID, or Guid.Empty when the rule
                            // has no target.
                            cacheItem.AFTransactable.AddChangedEvent(AFChangeAction.Delete, parent?.ID ?? Guid.Empty);
                            // A rule without a target is removed from its database instead.
                            parent = parent ?? cacheItem.Database;
                            cacheItem.DeleteItem(parent, false, true, true, false);
                        }
                    }
                }
            }
            finally
            {
                system.RaiseEventItems(revertCulture);
            }
        }

        /// <summary>
        /// Returns an <see cref="AFNamedCollectionList{T}"/> object containing the notification rules for the provided IDs.
        /// </summary>
        /// <param name="system">The <see cref="PISystem"/> on which the notification rules are defined.</param>
        /// <param name="ids">An array whose size is >=0 and whose values are unique IDs of AF notification rules to find.</param>
        /// <param name="queryDate">An AF time object type. Used to determine the version of AF objects to return.</param>
        /// <exception cref="AFException">Thrown when one or more errors occurred while retrieving the notification rules.</exception>
        /// <returns>An <see cref="AFNamedCollectionList{T}"/> object containing the requested notification rules.</returns>
        public static AFNamedCollectionList<AFNotificationRule> FindNotificationRules(PISystem system, Guid[] ids, object queryDate = null)
        {
            AFObject.CheckNullOrDeleted("system", system);

            AFNamedCollectionList<AFNotificationRule> returnCol = new AFNamedCollectionList<AFNotificationRule>(AFIdentity.NotificationRule, system);
            // A null or empty array returns an empty list without any server call.
            if ((ids == null) || (ids.Length == 0))
            {
                return returnCol;
            }

            AFTime systemResolvedTime = AFTime.ResolveQueryDate(queryDate);
            HashSet<Guid> notCached = null;

            // Quickly look in cache for existing items
            foreach (Guid id in ids)
            {
                AFNotificationRule item = system.Manager.NotificationRules.FindObject(systemResolvedTime, id, true);

                if (item == null)
                {
                    // LazyCollection.Get allocates the set on first use, so no set is created when
                    // every ID is found in the cache.
                    LazyCollection.Get(ref notCached).Add(id);
                }
                else
                {
                    // Skip over items that have been deleted
                    if (!item.IsDeleted)
                    {
                        returnCol.Add(item);
                    }
                }
            }

            if (!LazyCollection.IsNullOrEmpty(notCached))
            {
                Guid[] notCachedArray = notCached.ToArray();
                dcNotificationRuleHeader[] dcItems;
                using (AFSerialProxy proxy = system.GetProxy(false))
                {
                    dcItems = proxy.GetNotificationRuleHeaders(notCachedArray);
                }

                if (dcItems != null)
                {
                    foreach (dcNotificationRuleHeader dcItem in dcItems)
                    {
                        // Headers that are null or carry an empty ID are skipped, so missing rules
                        // leave no entry in the result.
                        if ((dcItem?.ID ?? Guid.Empty) == Guid.Empty)
                        { // skip if the header instance is null or ID is empty
                            continue;
                        }
                        // Remove returns false if the server sent the same ID twice, so each rule
                        // is added to the result only once.
                        if (notCached.Remove(dcItem.ID))
                        {
                            // The cache is checked again, because the rule may have been cached by
                            // another call after the first lookup.
                            AFNotificationRule item = system.Manager.NotificationRules.FindObject(systemResolvedTime, dcItem.ID, true);

                            // Item is not sponsered, so create a header only instance.
                            if (item == null)
                            {
                                // If Create returns null (an inaccessible rule when no database is
                                // given), the rule is skipped below.
                                item = Create(system, null, null, null, dcItem, systemResolvedTime);
                            }

                            // Skip over items that have been deleted
                            if ((item != null) && !item.IsDeleted)
                            {
                                returnCol.Add(item);
                            }
                        }
                    }
                }
            }

            // Sponser the items in the cache
            AFCache.SponsorCreated(returnCol);

            return returnCol;
        }

        /// <summary>
        /// Returns notification rule count information by status.
        /// </summary>
        /// <param name="database">The AF Database containing the notification rules.</param>
        /// <exception cref="NotSupportedException">The selected system does not support this method because it is an earlier version than PI Notifications 2015 Update.</exception>
        /// <returns>A collection of key value pairs where the key is AFStatus and the integer is the count.</returns>
        /// <remarks>This method returns counts of notification rules by status for the entire database.</remarks>
        public static IList<KeyValuePair<AFStatus, int>> GetCounts(AFDatabase database)
        {
            AFObject.CheckNullOrDeleted("database", database);
            List<KeyValuePair<AFStatus, int>> returnList = new List<KeyValuePair<AFStatus, int>>();
            PISystem system = database.PISystem;

            // AF 2.8+
            if (system.ServerCompatibilityNumber < 2800000)
            {
                throw new NotSupportedException(AFSupport.FormatString(Properties.Resources.ERR_GETCOUNTS_BYSTATUS_NOTSUPPORTED, system));
            }

            bool revertCulture = database.InitEventItems();
            try
            {
                dcCount[] counts;
                using (AFSerialProxy proxy = system.GetProxy(true))
                {
                    // Asking for counts by AFIdentity.Database gives one entry per status across
                    // the whole database.
                    counts = proxy.GetNotificationRulesCounts(database, AFIdentity.Database);
                }

                // Convert the dcCount to KeyValuePair<AFStatus, int>
                if (counts != null)
                {
                    foreach (dcCount item in counts)
                    {
                        // The server's status value is cast to AFStatus without checking it.
                        returnList.Add(new KeyValuePair<AFStatus, int>((AFStatus)item.Status, item.Count));
                    }
                }
            }
            finally
            {
                database.RaiseEventItems(revertCulture);
            }

            return returnList;
        }

        /// <summary>
        /// Returns notification rule count information by category or template.
        /// </summary>
        /// <typeparam name="T">The AFObject type. T must be either <see cref="AFCategory"/> or <see cref="AFNotificationRuleTemplate" />.</typeparam>
        /// <param name="database">The AF Database containing the given notification rule.</param>
        /// <exception cref="NotSupportedException">The selected system does not support this method because it is an earlier version than PI Notifications 2015 Update.</exception>
        /// <returns>A collection of key value pairs where the key is the category or template and the integer is the count.</returns>
        public static IList<KeyValuePair<T, int>> GetCounts<T>(AFDatabase database) where T : AFObject
        {
            AFObject.CheckNullOrDeleted("database", database);
            PISystem system = database.PISystem;

            // Validate the function parameters
            AFIdentity identity;
            Type type = typeof(T);
            if (type == typeof(AFNotificationRuleTemplate))
            {
                identity = AFIdentity.NotificationRuleTemplate;
            }
            else if (type == typeof(AFCategory))
            {
                identity = AFIdentity.CategoryNotificationRule;
            }
            else
            {
                throw new NotSupportedException(AFSupport.FormatString(Properties.Resources.ERR_GETCOUNTS_FILTERED_NOTSUPPORTED, system, type));
            }
            // AF 2.8+
            if (system.ServerCompatibilityNumber < 2800000)
            {
                // This message uses the identity, while the one for an unsupported type above uses
                // the type.
                throw new NotSupportedException(AFSupport.FormatString(Properties.Resources.ERR_GETCOUNTS_FILTERED_NOTSUPPORTED, system, identity));
            }

            bool revertCulture = database.InitEventItems();
            try
            {
                dcCount[] counts;
                using (AFSerialProxy proxy = system.GetProxy(true))
                {
                    counts = proxy.GetNotificationRulesCounts(database, identity);
                }

                // Convert the dcCount to KeyValuePair<T, int>
                List<KeyValuePair<T, int>> returnList = new List<KeyValuePair<T, int>>();
                if (counts != null)
                {
                    // There may be an empty guid with the count of objects without a category or without a linked template.
                    foreach (dcCount item in counts)
                    {
                        // this block determines if item has the value that the caller was looking for.
                        T temp = null;
                        // A non-empty ID whose object cannot be found, or is deleted, is dropped,
                        // so the returned counts can add up to less than the total.
                        if (item.ID != Guid.Empty)
                        {
                            switch (identity)
                            {
                                case AFIdentity.NotificationRuleTemplate:
                                    temp = AFNotificationRuleTemplate.FindNotificationRuleTemplate(system, item.ID) as T;
                                    break;
                                case AFIdentity.CategoryNotificationRule:
                                    temp = AFCategory.FindCategory(system, item.ID) as T;
                                    break;
                            }

                            if ((temp == null) || temp.IsDeleted)
                            {
                                continue;
                            }
                        }
                        returnList.Add(new KeyValuePair<T, int>(temp, item.Count));
                    }
                }
                return returnList;
            }
            finally
            {
                database.RaiseEventItems(revertCulture);
            }
        }

        /// <summary>
        /// Retrieve the current statuses for the given notification rules.
        /// </summary>
        /// <param name="notificationRules">List of notification rule objects to get their status.</param>     
        /// <exception cref="ArgumentNullException"><paramref name="notificationRules"/> cannot be null.</exception>
        /// <returns>
        /// Error collection that if not null will contain exceptions for each item that had an error.
        /// </returns>
        public static AFErrors<AFNotificationRule> GetStatus(IList<AFNotificationRule> notificationRules)
        {
            // An empty list throws ArgumentNullException here, while the bulk SetStatus below
            // returns null for an empty list.
            if ((notificationRules == null) || (notificationRules.Count == 0))
            {
                throw new ArgumentNullException(nameof(notificationRules));
            }

            PISystem lastSystem = null;
            AFErrors<AFNotificationRule> errors = null;
            Dictionary<PISystem, List<AFNotificationRule>> sysNotifications = new Dictionary<PISystem, List<AFNotificationRule>>();
            Dictionary<PISystem, List<Guid>> sysIDs = new Dictionary<PISystem, List<Guid>>();
            Dictionary<Guid, bool> revertCultures = new Dictionary<Guid, bool>();

            foreach (AFNotificationRule item in notificationRules)
            {
                try
                {
                    // Null rules, and rules without a PISystem, are skipped silently rather than
                    // reported as errors.
                    if (item?.PISystem != null)
                    {
                        CheckNullOrDeleted(nameof(notificationRules), item);

                        // Create a new list for each PISystem, so operations will be perfomed against the correct system.
                        if ((lastSystem == null) || (lastSystem != item.PISystem))
                        {
                            lastSystem = item.PISystem;
                            if (!sysNotifications.ContainsKey(lastSystem))
                            {
                                // Verify this method against earlier AF servers
                                lastSystem.CheckFeatureSupported(PISystemFeatures.NotificationRule, true);
                                sysNotifications.Add(lastSystem, new List<AFNotificationRule>());
                                sysIDs.Add(lastSystem, new List<Guid>());
                                // The event batch is started once per system and closed in the
                                // finally block of the second loop, keyed by system ID.
                                revertCultures.Add(lastSystem.ID, lastSystem.EventQueue.InitEventItems());
                            }
                        }

                        // New rules do not exist on the server, so they are left out of the
                        // request and keep their local status.
                        if (!item.IsNew)
                        {
                            sysNotifications[lastSystem].Add(item);
                            sysIDs[lastSystem].Add(item.ID);
                        }
                    }
                }
                catch (Exception ex)
                {
                    if (errors == null)
                    {
                        errors = new AFErrors<AFNotificationRule>();
                    }
                    errors.AddError(item, ex);
                }
            }

            foreach (KeyValuePair<PISystem, List<AFNotificationRule>> kvp in sysNotifications)
            {
                try
                {
                    if (kvp.Value.Count > 0)
                    {
                        lastSystem = kvp.Key;
                        List<AFNotificationRule> sysItems = kvp.Value;
                        List<Guid> sysIDItems = sysIDs[lastSystem];
                        byte[] results;
                        using (AFSerialProxy proxy = kvp.Key.GetProxy(false))
                        {
                            results = proxy.GetStatuses(AFIdentity.NotificationRule, sysIDItems.ToArray());
                        }

                        if (results != null)
                        {
                            // The server returns one status byte per requested ID, in request
                            // order. Index i matches both sysItems and sysIDItems.
                            for (int i = 0; i < sysItems.Count; i++)
                            {
                                // Should never get out of sync since we are using the same pattern on all objects of this type.
                                if (i >= results.Length)
                                {
                                    break;
                                }

                                AFNotificationRule item = sysItems[i];
                                AFStatus newStatus = (AFStatus)results[i];
                                // A change event is raised only when the status actually changes.
                                if (item._status != newStatus)
                                {
                                    item._status = newStatus;
                                    item.AddValueChangedEvent();
                                }
                            }
                        }
                    }
                }
                finally
                {
                    // This runs for every system that was registered, even when its list is empty
                    // or the proxy call throws, so every InitEventItems is paired with a raise.
                    kvp.Key.EventQueue.RaiseEventItems(revertCultures[kvp.Key.ID]);
                }
            }

            return errors;
        }

        /// <summary>
        /// Set the status for notification rules in the given database filtered with optional notification rule template or Category.
        /// </summary>
        /// <param name="database">The database containing the notifications.</param>
        /// <param name="filter">
        /// An optional filter that establishes conditions for what notification rules to include in the operation. See AFObject types for valid values.
        /// AFDatabase - filters the operation for all notification rules in the given database.
        /// AFNotificationRuleTemplate - filters the operation for only those notification rules based on the given notification rule template in the given database.
        /// AFCategory with ID equal to AFServerCommon.NoneID - filters the operation for only those notification rules with a zero length categories string (no categories).
        /// AFCategory with ID not equal to AFServerCommon.NoneID - filters the operation for only those notification rules with the given category in its categories string.
        /// </param>
        /// <param name="newStatus">The new status.</param>
        /// <param name="oldStatus">An optional old status to limit the operation to only those notification rules with the given status.</param>
        /// <exception cref="ArgumentNullException">database cannot be null.</exception>
        /// <exception cref="ArgumentException">filter cannot be in a different database than the database argument.</exception>
        /// <exception cref="NotSupportedException">Method is not supported when the filter type is not one of the types described above.</exception>
        /// <remarks>
        /// If newStatus and oldStatus are the same, nothing is done.
        /// The PI System must be PI Notifications 2.7 or later.
        /// </remarks>
        public static void SetStatus(AFDatabase database, AFObject filter, AFStatus newStatus, AFStatus oldStatus = AFStatus.None)
        {
            AFObject.CheckNullOrDeleted("database", database);
            // This rejects a filter from a different database before any server work is done.
            AFObject.VerifyDatabaseParameter("filter", database, filter, false);

            // The server does this too but we don't want to send an revert to the cache, so don't go to the server.
            if (newStatus == oldStatus)
            {
                return;
            }

            PISystem system = database.PISystem;  // should not be null since we do a null check

            // Notification Rules were added in PI Notifications 2.7 and the method we use applied to 2.7
            if (system.ServerCompatibilityNumber < 2700000)
            {
                throw new NotSupportedException(AFSupport.FormatString(Properties.Resources.ERR_SETSTATUS_FILTERED_NOTSUPPORTED, system, (filter == null) ? "<null>" : filter.FriendlyName(true, false)));
            }

            // A null filter means the whole database. The Database case in the sandbox switch
            // below relies on this substitution.
            if (filter == null)
            {
                filter = database;
            }
            else
            {
                // Validate our filter
                switch (filter.Identity)
                {
                    case AFIdentity.NotificationRuleTemplate:               // template filter
                    case AFIdentity.CategoryNotificationRule:               // category filter
                        break;
                    case AFIdentity.CategoryElement:
                        // For CategoryElement, only the "no category" ID is accepted, meaning
                        // rules with an empty categories string.
                        if (filter.ID != dcServerCommon.NoneID)             // Only the Empty ID is valid for CategoryElement
                        {
                            throw new NotSupportedException(AFSupport.FormatString(Properties.Resources.ERR_SETSTATUS_FILTERED_NOTSUPPORTED, system, filter.FriendlyName(true, false)));
                        }
                        break;
                    default:
                        throw new NotSupportedException(AFSupport.FormatString(Properties.Resources.ERR_SETSTATUS_FILTERED_NOTSUPPORTED, system, filter.FriendlyName(true, false)));
                }
            }

            bool revertCulture = database.InitEventItems();
            try
            {
                // Edits go to the primary server through a proxy dedicated to edit operations.
                using (AFSerialProxy proxy = system.GetPrimaryProxyForEditOperation("SetStatus"))
                {
                    proxy.SetStatusOnNotificationRules(database, filter, newStatus, oldStatus);
                }

                // Find New In Sandbox items and check to see if they are effected
                IList<AFNotificationRule> sandbox = system.Manager.NotificationRules.FindNewInSandboxObjects(database, true);
                if (sandbox != null)
                {
                    // Find all in manager based on the filter and apply the status change
                    switch (filter.Identity)
                    {
                        case AFIdentity.Database:
                            foreach (AFNotificationRule item in sandbox)
                            {
                                if (item != null)
                                {
                                    // Synch the status if status matches or none is provided.
                                    if ((oldStatus == AFStatus.None) || (item.Status == oldStatus))
                                    {
                                        item._status = newStatus;
                                    }
                                }
                            }
                            break;
                        case AFIdentity.NotificationRuleTemplate:
                            AFNotificationRuleTemplate template = filter as AFNotificationRuleTemplate;
                            // The "none" template ID selects rules that have no template. Setting
                            // template to null makes the Equals check below match those rules.
                            if (filter.ID == dcServerCommon.NoneID)
                            {
                                template = null;
                            }
                            foreach (AFNotificationRule item in sandbox)
                            {
                                if (item != null)
                                {
                                    // Check the template for match
                                    if (object.Equals(template, item.Template))
                                    {
                                        // Synch the status if status matches or none is provided.
                                        if ((oldStatus == AFStatus.None) || (item.Status == oldStatus))
                                        {
                                            item._status = newStatus;
                                        }
                                    }
                                }
                            }
                            break;
                        case AFIdentity.CategoryElement:
                        case AFIdentity.CategoryNotificationRule:
                            AFCategory category = filter as AFCategory;
                            bool noCategory = (filter.ID == dcServerCommon.NoneID);

                            foreach (AFNotificationRule item in sandbox)
                            {
                                if (item != null)
                                {
                                    // Check the category for match
                                    if ((noCategory && (item.Categories.Count == 0)) || (!noCategory && item.Categories.Contains(category)))
                                    {
                                        // Synch the status if status matches or none is provided.
                                        if ((oldStatus == AFStatus.None) || (item.Status == oldStatus))
                                        {
                                            item._status = newStatus;
                                        }
                                    }
                                }
                            }
                            break;
                    }
                }

                // Refesh database to sync it will all the objects in sandbox
                database.RefreshDatabase(false, true, true);
            }
            finally
            {
                database.RaiseEventItems(revertCulture);
            }
        }

        /// <summary>
        /// Set the status for the given notification rules.
        /// </summary>
        /// <param name="notificationRules">List of notification rule objects.</param>
        /// <param name="newStatus">The status to set each item.</param>
        /// <returns>Error collection that if not null will contain exceptions for each item that had an error.</returns>
        /// <remarks>This method allows you to set the status for a collection of notification rules efficiently. The collection
        /// can be different instances of AFNotificationRule from different AFElement objects.</remarks>
        public static AFErrors<AFNotificationRule> SetStatus(IList<AFNotificationRule> notificationRules, AFStatus newStatus)
        {
            // Unlike GetStatus, an empty list is not an error here.
            if ((notificationRules == null) || (notificationRules.Count == 0))
            {
                return null;
            }

            PISystem lastSystem = null;
            AFErrors<AFNotificationRule> errors = null;
            Dictionary<PISystem, List<AFNotificationRule>> sysNotifications = new Dictionary<PISystem, List<AFNotificationRule>>();
            Dictionary<Guid, bool> revertCultures = new Dictionary<Guid, bool>();

            foreach (AFNotificationRule item in notificationRules)
            {
                try
                {
                    if (item?.PISystem != null)
                    {
                        CheckNullOrDeleted(nameof(notificationRules), item);

                        // Create a new list for each PISystem, so operations will be perfomed against the correct system.
                        if ((lastSystem == null) || (lastSystem != item.PISystem))
                        {
                            lastSystem = item.PISystem;
                            if (!sysNotifications.ContainsKey(lastSystem))
                            {
                                // Verify this method against earlier AF servers
                                lastSystem.CheckFeatureSupported(PISystemFeatures.NotificationRule, true);
                                sysNotifications.Add(lastSystem, new List<AFNotificationRule>());
                                revertCultures.Add(lastSystem.ID, lastSystem.EventQueue.InitEventItems());
                            }
                        }

                        // Only items whose status changes are sent to the server
                        if (item._status != newStatus)
                        {
                            // New rules are not checked for write permission, because they exist
                            // only locally. RemoteSetStatus also leaves them out of the server
                            // call but still updates their status locally.
                            if (!item.IsNew)
                            {
                                item.CheckWritePermission();
                            }

                            // A rule that fails any check above is recorded in errors and not
                            // added, so it is never sent.
                            sysNotifications[lastSystem].Add(item);
                        }
                    }
                }
                catch (Exception ex)
                {
                    if (errors == null)
                    {
                        errors = new AFErrors<AFNotificationRule>();
                    }
                    errors.AddError(item, ex);
                }
            }

            // Do each individual system at a time
            foreach (KeyValuePair<PISystem, List<AFNotificationRule>> kvp in sysNotifications)
            {
                // No point in doing it if we have nothing to process.
                if (kvp.Value.Count > 0)
                {
                    // Failures in the remote call are appended to errors through the ref
                    // parameter, instead of being thrown.
                    RemoteSetStatus(kvp.Key, newStatus, kvp.Value, ref errors);
                }

                // Always raise the event queue for this system
                kvp.Key.EventQueue.RaiseEventItems(revertCultures[kvp.Key.ID]);
            }

            return errors;
        }
        #endregion Static Methods

        #region Public Properties

        /// <summary>
        /// Name of AFNotificationRule. Overrides <see cref="AFObject.Name">AFObject.Name</see>.
        /// </summary>
        /// <remarks>Note: names must be 259 characters or less in length.</remarks>
        public string Name
        {
            [System.Diagnostics.DebuggerStepThrough]
            get
            {
                return MyName;
            }
            set
            {
                MyName = value;
            }
        }

        /// <summary>
        /// The name is read after a header load. An auto-created rule that has a template reports
        /// the template's name instead of its stored name.
        /// </summary>
        internal override string MyName
        {
            get
            {
                // LoadHeader(false) does not throw for a deleted object, so a deleted rule can
                // still report its name.
                LoadHeader(false);

                // Get the notification rule name from the template if the notification rule is auto-created.
                if (!IsDeleted && AutoCreated)
                {
                    AFNotificationRuleTemplate template;
                    // GetTemplate(true) skips the header reload, which was already done above.
                    template = GetTemplate(true);
                    if (template != null)
                    {
                        return template.Name;
                    }
                }
                return base.MyName;
            }

            set
            {
                // Assigning the current name is a no-op and skips the template check.
                if (MyName != value)
                {
                    // Check if the name is being changed on something that should never be changed
                    if (AutoCreated && HasTemplate)
                    {
                        throw new InvalidOperationException(AFSupport.FormatString(Properties.Resources.ERR_PROPERTY_DEFINED_BY_TEMPLATE, "Name", this.FriendlyName(true, false)));
                    }
                    base.MyName = value;
                }
            }
        }

        /// <summary>
        /// Indicates what to do when the same notification rule is triggered multiple times before an attempt is made to resolve the initial notification event.
        /// </summary>
        /// <remarks>Value is taken from the template if the notification rule is based on a template.</remarks>
        public AFMultiTriggerEventOption MultiTriggerEventOption
        {
            get
            {
                LoadHeader(true);

                // With a template, the template's value is returned, and the rule's own field is
                // ignored.
                if (HasTemplate)
                {
                    return Template.MultiTriggerEventOption;
                }
                else
                {
                    return _multiTriggerEventOption;
                }
            }
            set
            {
                // A setter does nothing when the effective value already matches. Otherwise, it
                // throws if a template defines the property, checks the rule out, and then stores
                // the value.
                if (MultiTriggerEventOption != value)
                {
                    // This throws InvalidOperationException whenever a template is set.
                    CheckIsDefinedOnTemplate(XML_MULTITRIGGEREVENTOPTION_COL);

                    bool revertCulture = InitEventItems();
                    try
                    {
                        // The auto check out marks the rule dirty before the field changes, and
                        // the change event is raised in the finally block.
                        AutoCheckOut(null, false, true, true, true);
                        _multiTriggerEventOption = value;
                    }
                    finally
                    {
                        RaiseEventItems(revertCulture);
                    }
                }
            }
        }

        /// <summary>
        /// Indicates if the notification rule was automatically created by the server when a template was instantiated.
        /// </summary>        
        public bool AutoCreated { get; internal set; }

        /// <summary>
        /// An expression that is used to evaluate if the notification rule should generate a notification.
        /// </summary>
        public string Criteria
        {
            get
            {
                LoadHeader(true);
                if (HasTemplate)
                {
                    return Template.Criteria;
                }
                else
                {
                    // A null criteria string reads as an empty string.
                    return NonNullString(_criteria);
                }
            }
            set
            {
                if (Criteria != value)
                {
                    // Criteria owned by a template cannot be overridden on the rule.
                    CheckIsDefinedOnTemplate(XML_CRITERIA_COL);

                    bool revertCulture = InitEventItems();
                    try
                    {
                        AutoCheckOut(null, false, true, true, true);
                        _criteria = value;
                    }
                    finally
                    {
                        RaiseEventItems(revertCulture);
                    }
                }
            }
        }

        /// <summary>
        /// Gets the categories associated with the notification rule.
        /// </summary>
        public AFCategories Categories
        {
            get
            {
                // If the notification rule has a template, use the template categories.
                if (this.Template != null)
                {
                    return this.Template.Categories;
                }

                // Without a template, this forces a full load so that the collection is populated.
                Load();
                return _categories;
            }
        }

        /// <summary>
        /// Gets the categories as a string.
        /// </summary>
        /// <remarks>
        /// The notification rule does not need to be loaded. Used by clients for rendering or other operations which require simple 
        /// manipulations of the data.
        /// </remarks>
        public string CategoriesString
        {
            get
            {
                // If the notification rule has a template, use the template categories.
                if (this.Template != null)
                {
                    return this.Template.CategoriesString;
                }

                // Before a full load, the cached header string is returned, which avoids a server
                // round trip.
                if (!AFTransactable.IsLoaded)
                {
                    return NonNullString(_categoriesString);
                }

                // After loading, the string is rebuilt from the live collection, so it reflects
                // unsaved edits.
                return AFCategory.BuildCategoryString(this.Categories);
            }
        }

        /// <summary>
        /// The AF database associated with the notification rule.
        /// </summary>
        /// <seealso cref="AFNotificationRules"/>
        public AFDatabase Database
        {
            [System.Diagnostics.DebuggerStepThrough]
            get { return MyDatabase; }
        }

        /// <summary>
        /// Description property of this AF object. The description can be empty string.
        /// </summary>
        /// <exception cref="AFInvalidValueException">The value contains invalid characters.</exception>
        public string Description
        {
            get
            {
                LoadHeader(true);
                return NonNullString(_description);
            }
            set
            {
                // The value is validated only when it actually changes.
                if (Description != value)
                {
                    ValidateDescription(value);

                    bool revertCulture = InitEventItems();
                    try
                    {
                        AutoCheckOut(null, false, true, true, true);
                        _description = value;
                    }
                    finally
                    {
                        RaiseEventItems(revertCulture);
                    }
                }
            }
        }

        /// <summary>
        /// The status of the notification rule.
        /// </summary>
        public AFStatus Status
        {
            get
            {
                LoadHeader(true);
                return _status;
            }
        }

        /// <summary>
        /// True if a notification template was used to generate this notification rule.
        /// </summary>
        public bool HasTemplate
        {
            get
            {
                LoadHeader(true);
                // This is true even when only the template's Guid is known and the template itself
                // has not been resolved.
                return _templateOrID != null;
            }
        }

        /// <summary>
        /// The notification rule template that this notification rule was derived from.
        /// </summary>
        /// <remarks>
        /// This property can be set but once the object is checked in the object will need to load it's own copy of all the values from the
        /// new template. This occurs by calling CheckIn or ResetToTemplate.
        /// </remarks>
        public AFNotificationRuleTemplate Template
        {
            get
            {
                return GetTemplate(false);
            }
            set
            {
                if (Template != value)
                {
                    // Rejects a template from a different database. A null value is allowed and
                    // detaches the rule.
                    AFObject.VerifyDatabaseParameter(XML_TEMPLATE_COL, Database, value, false);

                    bool revertCulture = InitEventItems();

                    try
                    {
                        AutoCheckOut(null, false, true, true, true);

                        // Remove any dynamic template items, they will be refreshed after the template is set.
                        if (this.HasTemplate)
                        {
                            this.Subscribers.RemoveTemplateItems(false);
                            this.DeliveryFormats.RemoveTemplateItems(false);
                        }
                        else
                        {
                            // Without a template, only template-sourced categories are removed.
                            // The rule keeps its subscribers and delivery formats.
                            Categories.RemoveTemplateItems(true);
                        }

                        if (value == null)
                        {
                            // Detach from the template
                            _templateOrID = null;
                        }
                        else
                        {
                            // A new rule with no database joins the template's database, so it can
                            // be saved together with it.
                            if (IsNew && (Database == null) && (value.Database != null))
                            {
                                value.Database.AddNewObject<AFNotificationRule>(null, this);
                            }
                            _templateOrID = value;
                        }

                        //Attach Template
                        InitializeSubCollections(value, null, AFCollectionMode.InLoad);

                        // Since AFTransactable has been updated, add a Change Event to make it dirty
                        AddChangedEvent(AFChangeAction.Refresh);
                    }
                    finally
                    {
                        // Raise all queued events
                        RaiseEventItems(revertCulture);
                    }
                }
            }
        }

        /// <summary>
        /// inLoad skips both the header reload and the sync check. skipLoadHeader only skips the
        /// reload, which avoids recursion when called from UpdateData.
        /// </summary>
        internal AFNotificationRuleTemplate GetTemplate(bool inLoad, bool skipLoadHeader = false)
        {
            if (!inLoad && !skipLoadHeader)
            {
                LoadHeader(true);
            }

            // The shared helper may swap _templateOrID between the Guid and the instance, which is
            // why it is passed by ref.
            return AFNotificationRuleTemplate.GetTemplate(this, ref _templateOrID, inLoad);   // throws exception if out of sync
        }

        // Internal property to get/set TemplateID
        internal Guid TemplateID
        {
            get
            {
                object templateOrID = _templateOrID;
                // A Guid is returned as is. An instance gives its ID. Null gives Guid.Empty.
                if (templateOrID is Guid)
                {
                    return (Guid)templateOrID;
                }

                return (templateOrID as AFNotificationRuleTemplate)?.ID ?? Guid.Empty;
            }
            set
            {
                // We only support the following values:
                // Guid.Empty which clears this object of the notification rule template
                // A new ID for a notification rule template
                if (value == Guid.Empty)
                {
                    _templateOrID = null;
                }
                else
                {
                    if (TemplateID != value)
                    {
                        _templateOrID = value;
                    }
                }
            }
        }

        /// <summary>
        /// An example AF object that can be used to help users configure their notification rules. The type must
        /// be one of AFElement, AFEventFrame or AFElementTemplate objects.
        /// </summary>
        /// <exception cref="InvalidOperationException">This object contains a notification rule template therefore cannot override property.</exception>
        /// <exception cref="InvalidOperationException">Thrown if the value is not a valid type.</exception>
        public AFObject ContentExample
        {
            get
            {
                LoadHeader(true);

                // With a template, the template's example is returned, even if _exampleOrID holds
                // an old value.
                if (this.HasTemplate)
                {
                    return Template.ContentExample;
                }
                else if (_exampleOrID != null)
                {
                    return GetContentExample(false);
                }
                else
                {
                    return null;
                }
            }
            set
            {
                if (!object.Equals(ContentExample, value))
                {
                    CheckIsDefinedOnTemplate(XML_CONTENTEXAMPLE_COL);
                    // Rejects an example from a different database. A null value is allowed and
                    // clears the example.
                    AFObject.VerifyDatabaseParameter("Target", Database, value, false);

                    bool revertCulture = InitEventItems();
                    try
                    {
                        AutoCheckOut(null, false, true, true, true);

                        // Clear content example if it is no different than template
                        if (this.HasTemplate && (Template.ContentExample == value))
                        {
                            _exampleOrID = null;
                        }
                        else
                        {
                            SetContentExample(value);
                        }
                    }
                    finally
                    {
                        RaiseEventItems(revertCulture);
                    }
                }
            }
        }

        /// <summary>
        /// Gets the target of the notification rule, i.e. the element that will be monitored by the notification rule.
        /// </summary>
        /// <remarks>
        /// When a notification rule is set to enabled, the object specified as the
        /// target will be monitored for notifications. To stop monitoring the target for notifications, set the notification
        /// rule's status to disabled.
        /// </remarks>
        /// <achtung>You must call CheckIn() to save your changes.</achtung>
        public AFElement Target
        {
            [System.Diagnostics.DebuggerStepThrough]
            get
            {
                return GetTarget(false);
            }
        }

        /// <summary>
        /// True if a notification rule has a target.
        /// </summary>
        public bool HasTarget
        {
            get
            {
                LoadHeader(true);
                // This compares the raw Guid and never resolves the element, so it is cheap and
                // also works while the target is not loaded.
                return TargetID != Guid.Empty;
            }
        }

        /// <summary>
        /// A collection of all the notification rule subscribers.
        /// </summary>
        /// <exception cref="AFException">Subscribers failed to load.</exception>
        public AFNotificationRuleSubscribers Subscribers
        {
            [System.Diagnostics.DebuggerStepThrough]
            get
            {
                return GetNotificationRuleSubscribers(false);
            }
        }

        /// <summary>
        /// inLoad skips the full load. This is used while the object is already being loaded, to
        /// avoid re-entering Load.
        /// </summary>
        internal AFNotificationRuleSubscribers GetNotificationRuleSubscribers(bool inLoad)
        {
            if (!inLoad)
            {
                Load();
            }
            return _subscribers;
        }

        /// <summary>
        /// A collection of delivery formats.
        /// </summary>
        /// <remarks>This method returns the delivery formats for the individual notification rule. It does not include inherited delivery formats from the notification rule template.</remarks>
        public AFDeliveryFormats DeliveryFormats
        {
            get
            {
                return GetNotificationRuleDeliveryFormats(false);
            }
        }

        /// <summary>
        /// A collection of default delivery formats indexed by <see cref="AFPlugIn"/>.
        /// </summary>
        /// <remarks>
        /// This method returns the default delivery formats for the individual notification rule. It does not include inherited default delivery formats from the notification rule template.
        /// <para>Empty list means "no default" is set by user.</para>
        /// </remarks>
        public AFDefaultDeliveryFormats DefaultDeliveryFormats
        {
            get
            {
                Load();
                return _defaultDeliveryFormats;
            }
        }

        private AFDeliveryFormats GetNotificationRuleDeliveryFormats(bool inLoad)
        {
            if (!inLoad)
            {
                Load();
            }
            return _deliveryFormats;
        }

        /// <summary>
        /// Gets the collection of effective delivery formats.
        /// The original delivery formats are not updated.
        /// </summary>
        /// <param name="deliveryChannelPlugIn">Optional filter that only returns delivery formats that belongs to the given plug-in.</param>
        /// <remarks>
        /// <para>The object returned is a read-only list.</para>
        /// Use <see cref="AFNotificationRuleSubscriber"/> to modify delivery formats.
        /// </remarks>
        public AFNamedCollectionList<AFDeliveryFormat> GetAllDeliveryFormats(AFPlugIn deliveryChannelPlugIn = null)
        {
            AFNamedCollectionList<AFDeliveryFormat> result = new AFNamedCollectionList<AFDeliveryFormat>(
                AFIdentity.DeliveryFormat,
                AFCollectionType.NoAutoCheckOutUserDefined,
                this.DeliveryFormats.GetAllDeliveryFormats(deliveryChannelPlugIn),
                null)
            {
                IsReadOnly = true
            };

            return result;
        }

        /// <summary>
        /// Gets the effective default delivery formats collection. 
        /// </summary>
        /// <remarks>
        /// <para>The object returned is a read-only collection that can not be modified. This method doesn't modify the notification rule but returns inherited default delivery formats from the template if provided.</para>
        /// Use <see cref="DefaultDeliveryFormats"/> to modify the current object.
        /// </remarks>
        public AFDefaultDeliveryFormats GetAllDefaultDeliveryFormats()
        {
            AFDefaultDeliveryFormats result = new AFDefaultDeliveryFormats();

            // Override delivery channels
            foreach (AFDeliveryFormat format in DefaultDeliveryFormats)
            {
                if (!format.IsDeleted)
                {
                    // The rule's own non-deleted formats take priority, and each plug-in keeps at
                    // most one entry.
                    result[format.DeliveryChannelPlugIn] = format;
                }
            }

            // Inherit default delivery channels
            if (this.HasTemplate)
            {
                foreach (AFDeliveryFormat item in Template.DefaultDeliveryFormats)
                {
                    // The template fills only the plug-ins the rule has not already set.
                    if (result[item.DeliveryChannelPlugIn] == null)
                    {
                        result[item.DeliveryChannelPlugIn] = item;
                    }
                }
            }

            // Inherit delivery channels based on available plug-ins.
            if (this.PISystem != null)
            {
                // System-level formats keyed by plug-in ID fill any plug-ins that are still empty.
                foreach (AFPlugIn plugIn in this.PISystem.DeliveryChannelPlugIns)
                {
                    AFDeliveryFormat deliveryFormat = this.PISystem.DeliveryFormats[plugIn.ID];
                    if ((deliveryFormat != null) && !deliveryFormat.IsDeleted && (result[plugIn] == null))
                    {
                        result[plugIn] = deliveryFormat;
                    }
                }
            }

            // The merged result is read-only. Edits must go through DefaultDeliveryFormats.
            result.IsReadOnly = true;
            return result;
        }

        /// <summary>
        /// Indicates how long to consider a notification event to be a repeat of a previously sent notification event.
        ///<para>The default value is 00:00:00.</para>
        /// </summary>
        public TimeSpan NonrepetitionInterval
        {
            get
            {
                LoadHeader(true);

                // With a template, the template's interval is returned. Without one, the rule's
                // own value is returned; its default is TimeSpan.Zero.
                if (this.HasTemplate)
                {
                    return this.Template.NonrepetitionInterval;
                }
                else if (_nonrepetitionInterval == null)
                {
                    return default(TimeSpan);
                }
                else
                {
                    return _nonrepetitionInterval;
                }
            }
            set
            {
                if (NonrepetitionInterval != value)
                {
                    CheckIsDefinedOnTemplate(XML_NONREPETITIONINTERVAL_COL);

                    bool revertCulture = InitEventItems();
                    try
                    {
                        AutoCheckOut(null, false, true, true, true);
                        _nonrepetitionInterval = value;
                    }
                    finally
                    {
                        RaiseEventItems(revertCulture);
                    }
                }
            }
        }

        /// <summary>
        /// The time between repeated notifier generated notification events.
        ///<para>The default value is 00:00:00.</para>
        /// </summary>
        public TimeSpan ResendInterval
        {
            get
            {
                LoadHeader(true);

                // Same template precedence as NonrepetitionInterval.
                if (this.HasTemplate)
                {
                    return Template.ResendInterval;
                }
                else if (_resendInterval == null)
                {
                    return default(TimeSpan);
                }
                else
                {
                    return _resendInterval;
                }
            }
            set
            {
                if (ResendInterval != value)
                {
                    CheckIsDefinedOnTemplate(XML_RESENDINTERVAL_COL);

                    bool revertCulture = InitEventItems();
                    try
                    {
                        AutoCheckOut(null, false, true, true, true);
                        _resendInterval = value;
                    }
                    finally
                    {
                        RaiseEventItems(revertCulture);
                    }
                }
            }
        }

        #endregion

        #region Public Methods      

        /// <summary>
        /// Removes this object and all subordinate objects recursively.
        /// </summary>
        /// <exception Cref="SecurityException">The notification rule is auto-created or the user does not have permission to delete it.</exception>
        public void Delete()
        {
            // Initialize the data first.
            this.LoadHeader(false);

            // Deleting twice is a no-op.
            if (this.IsDeleted)
            {
                return;
            }

            bool revertCulture = InitEventItems();
            try
            {
                // If AutoCreated is set then this notification rule is associated with an element template notification rule template
                // and we are not allow to delete it.
                if (this.AutoCreated)
                {
                    throw new System.Security.SecurityException(AFSupport.FormatString(Properties.Resources.ERR_NO_DELETE_PERMISSION_AUTOCREATED, this.FriendlyName(true, false)));
                }

                CheckDeletePermission();

                // The rule is checked out before deletion, so the delete can be committed at check
                // in.
                AutoCheckOut(null, false, true, true, true);

                AFObject parent = this.Target;

                // If there are no targets then there may be a database.
                parent = parent ?? this.Database;
                this.DeleteItem(parent, true, false, true, false);
            }
            finally
            {
                RaiseEventItems(revertCulture);
            }
        }

        /// <summary>
        /// Set the status of the notification rule.
        /// </summary>
        /// <param name="newStatus">The status of the notification rule.</param>
        public void SetStatus(AFStatus newStatus)
        {
            if (this.Status != newStatus)
            {
                bool revertCulture = InitEventItems();
                try
                {
                    // A new rule is not yet on the server, so only the local value changes. It is
                    // sent with the next check in through GetChanges.
                    if (!this.IsNew)
                    {
                        CheckWritePermission();
                        using (AFSerialProxy proxy = GetPrimaryProxyForEditOperation("SetStatus"))
                        {
                            proxy.SetStatus(this, newStatus, null);
                        }
                    }
                    // The local value is updated only after the server call succeeds. If that call
                    // throws, the cached status stays as it was.
                    this.SetStatusInternal(newStatus);
                }
                finally
                {
                    RaiseEventItems(revertCulture);
                }
            }
        }

        /// <summary>
        /// Sets the status without contacting the server and queues a value-changed event. The
        /// caller must have started an event batch.
        /// </summary>
        internal void SetStatusInternal(AFStatus newStatus)
        {
            _status = newStatus;
            this.AddValueChangedEvent();
        }

        /// <summary>
        /// Gets the status of the notification rule.
        /// </summary>
        public AFStatus GetStatus()
        {
            if (this.IsNew || this.IsDeleted)
            {
                return Status;
            }

            // Load the status.
            AFStatus newStatus;
            // Passing true selects a read proxy that may be a secondary server, unlike the edit
            // proxy used by SetStatus.
            using (AFSerialProxy proxy = GetProxy(true))
            {
                newStatus = proxy.GetStatus(this);
            }

            if (this.Status != newStatus)
            {
                bool revertCulture = InitEventItems();
                try
                {
                    _status = newStatus;
                    this.AddValueChangedEvent();
                }
                finally
                {
                    RaiseEventItems(revertCulture);
                }
            }
            return newStatus;
        }

        /// <summary>
        /// Creates a notification rule template based on this notification rule. The template inherits all of its properties from this notification rule.
        /// </summary>
        /// <param name="name">The name of the new notification rule template. Cannot be an empty string.</param>
        /// <returns>An in memory notification rule template.</returns>
        /// <exception cref="InvalidOperationException">The notification rule's target is null.</exception>
        /// <exception cref="InvalidOperationException">The notification rule's target doesn't have an element template.</exception>
        /// <remarks>
        /// <para>Use this method to create a notification rule template based on any notification rule. The notification rule template that will be created effectively
        /// clones the notification rule.</para>
        /// <para>To create a notification rule template, the notification rule's target must be set.</para>
        /// <para>After this method is called, the notification rule and its children will inherit their properties from the notification rule template.</para>
        /// </remarks>
        public AFNotificationRuleTemplate CreateNotificationRuleTemplate(string name)
        {
            AFElement target = this.Target;
            if (target == null)
            {
                throw new InvalidOperationException(AFSupport.FormatString(Properties.Resources.ERR_CANNOT_CREATE_TEMPLATE, this.FriendlyName(true, false)));
            }

            if (target.Template == null)
            {
                throw new InvalidOperationException(AFSupport.FormatString(Properties.Resources.ERR_CANNOT_CREATE_TEMPLATE_WITHOUT_ELEMENT_TEMPLATE, this.FriendlyName(true, false), target.FriendlyName(true, false)));
            }

            bool revertCulture = this.InitEventItems();
            try
            {
                return CreateNotificationRuleTemplateInternal(name, true);
            }
            finally
            {
                this.RaiseEventItems(revertCulture);
            }
        }

        /// <summary>
        /// Resets the notification rule to the values of its template. Returns if any modifications were made.
        /// </summary>
        public bool ResetToTemplate()
        {
            bool changesMade = false;
            if (Template != null)
            {
                // Init the main object
                if (Description != Template.Description)
                {
                    Description = Template.Description;
                    changesMade = true;
                }

                bool checkSubscribers = false;
                // Subscribers are compared by ID and by position. A reorder with the same members
                // also counts as a change.
                if (Subscribers.Count != Template.Subscribers.Count)
                {
                    checkSubscribers = true;
                }
                else
                {
                    for (int i = 0; i < Subscribers.Count; i++)
                    {
                        if (Subscribers[i].ID != Template.Subscribers[i].ID)
                        {
                            checkSubscribers = true;
                            break;
                        }
                    }
                }

                // Init the Sub collections
                if (checkSubscribers)
                {
                    changesMade = true;
                    // Right now there is only items inherited or overwritten, so clear out and add
                    Subscribers.Clear();
                    InitializeSubCollections(Template, null, AFCollectionMode.InLoad);
                }

                // Clear out any overwritten items.
                if (DeliveryFormats.Count > 0)
                {
                    DeliveryFormats.Clear();
                    changesMade = true;
                }

                if (DefaultDeliveryFormats.Count > 0)
                {
                    DefaultDeliveryFormats.Clear();
                    changesMade = true;
                }
            }
            return changesMade;
        }

        #endregion Public Methods

        #region IAFSecurable Members

        internal override AFSecurity AFSecurity
        {
            get
            {
                //Do not check for initialized state... Otherwise every AFSecurity load
                //requests another aftransactable.load call.
                return _security;
            }
        }

        internal override void LoadSecurity()
        {
            LoadHeader(true);
        }

        /// <summary>
        /// The security of this notification rule.
        /// </summary>
        public AFSecurity Security
        {
            [System.Diagnostics.DebuggerStepThrough]
            get
            {
                LoadHeader(true);
                return _security;
            }
        }

        /// <summary>
        /// Get the security item specified by securityItem.
        /// </summary>
        /// <param name="securityItem">The security item to get.</param>
        /// <returns>The security associated with the notification rule.</returns>
        [System.Diagnostics.DebuggerStepThrough]
        public AFSecurity GetSecurity(AFSecurityItem securityItem)
        {
            // Notification rules only have the default security item.
            return securityItem == AFSecurityItem.Default ? this.Security : null;
        }

        #endregion IAFSecurable Members

        #region Internal Methods

        // Called by AFNotificationRules object on itself. Do not set IsDirty because this is just to update the to correct server because we have
        // moved this notification rule to a different database. 
        internal void ResetTarget(AFDatabase newDatabaseOwner)
        {
            AFObject target = _targetOrID as AFObject;

            if (target != null)
            {
                _targetOrID = target.ID;
            }

            // Register our ID and set our parent to be the newDatabaseOwner.
            this.UpdateObjectContext(this.PISystem, newDatabaseOwner, null);
        }

        #endregion Internal Methods

        #region Private Methods

        // AFNotificationRule -------------------

        /// <summary>
        /// Validates the new name against the parent collection.
        /// </summary>
        /// <param name="newName">The new name.</param>
        /// <exception cref="AFException">NewName already exists.</exception>
        protected override void ValidateNameInParentCollection(string newName)
        {
            ValidateName<AFNotificationRule>(ParentCollection<AFNotificationRules>(), newName, "name");
        }

        /// <summary>
        /// Renames this object to newName.
        /// </summary>
        /// <param name="oldName">The name of the object before the rename.</param>
        /// <param name="newName">The name of the object after the rename.</param>
        /// <param name="force">The name should be overwritten even if it is already set to what appears to be the requested new name.</param>
        /// <param name="inLoad">This object is currently being loaded so take care to not do the wrong thing during loading.</param>
        protected override void ChangeItemName(string oldName, string newName, bool force, bool inLoad)
        {
            // Change the item's name in the collection
            AFNotificationRules collection = this.ParentCollection<AFNotificationRules>();
            if (collection != null)
            {
                collection.ChangeItemName(this, newName);
            }
        }

        /// <summary>
        /// Builds a template from this rule and relinks the rule to it. Owned categories, formats
        /// and subscribers move to the template, and the rule's own copies are cleared. If the rule
        /// already has a template, that template is returned unchanged.
        /// </summary>
        internal AFNotificationRuleTemplate CreateNotificationRuleTemplateInternal(string name, bool applyChanges)
        {
            // If there is a notification rule template already, return it
            if (this.Template != null)
            {
                return this.Template;
            }

            // Values are read from the rule while it has no template yet, so they are the rule's
            // own values.
            AFNotificationRuleTemplate result = new AFNotificationRuleTemplate(name);
            result.MyDatabase = this.MyDatabase;
            result.ContentExample = this.ContentExample;
            result.Criteria = this.Criteria;
            result.Description = this.Description;
            result.MultiTriggerEventOption = this.MultiTriggerEventOption;
            result.NonrepetitionInterval = this.NonrepetitionInterval;
            result.ResendInterval = this.ResendInterval;

            // Copy categories
            foreach (AFCategory catItem in this.Categories)
            {
                result.Categories.Add(catItem);
            }
            // The rule's categories are cleared once they are on the template, so they are not
            // kept twice.
            this.Categories.Clear();

            // Move delivery formats
            foreach (AFDeliveryFormat item in this.DeliveryFormats)
            {
                item.CopyTo(result.DeliveryFormats);
            }
            this.DeliveryFormats.Clear();

            // Set default delivery formats
            foreach (AFDeliveryFormat item in this.DefaultDeliveryFormats)
            {
                // A default the rule owns points at the copy just made in the template, found by
                // the same ID. A system-level default is shared as is.
                if (item.Owner == this)
                {
                    // This lookup depends on CopyTo keeping the format's ID, and on the delivery
                    // formats being copied first.
                    result.DefaultDeliveryFormats.Add(result.DeliveryFormats[item.ID]);
                }
                else
                {
                    result.DefaultDeliveryFormats.Add(item);
                }
            }
            // The template's lists are filled from these before each clear, so every clear here
            // must follow its copy loop.
            this.DefaultDeliveryFormats.Clear();

            // Move subscribers
            foreach (AFNotificationRuleSubscriber item in this.Subscribers)
            {
                item.CopyTo(result.Subscribers);
            }
            this.Subscribers.Clear();

            // Let the target initialize the created template
            AFElement target = this.Target;
            target?.InitializeCreatedNotificationRuleTemplate(result, this);

            // The template is assigned last. Earlier, the getters and CheckIsDefinedOnTemplate
            // would have used the template instead of the rule's own values.
            this.Template = result;

            if (applyChanges)
            {
                // Applies the changes without checking in. The public caller passes true.
                ApplyChanges();
            }

            return result;
        }

        // AFCollection<AFNotificationRule> -------------------

        /// <summary>
        /// Finds a notification rule in a collection by the name or ID of the path token.
        /// </summary>
        /// <param name="pathToken">The <see cref="OSIsoft.AF.AFPathToken"/>to use while performing this operation.</param>
        /// <param name="relativeFrom">Used to indicate what object the path was relative from, typically this object's parent.</param>
        /// <param name="handlePathInName">Used to determine if the name portion of the path should be separated and handled here as well.</param>
        /// <returns>The <see cref="AFNotificationRule"/> or null if the item is not found.</returns>
        private static AFNotificationRule FindNotificationRuleInCollection(ref AFPathToken pathToken, AFObject relativeFrom, bool handlePathInName)
        {
            // Resolves one path token to a rule. Under an element, its NotificationRules
            // collection is searched. Otherwise, the database is searched by name and then by ID.
            if ((relativeFrom == null) || (relativeFrom.MyDatabase == null))
            {
                return null;
            }

            AFDatabase database = relativeFrom.MyDatabase;

            // Only AFElements have notification rules.
            if (relativeFrom is AFElement element)
            {
                AFNotificationRule item = AFCollection<AFNotificationRule>.FindItemInCollection(
                    element.NotificationRules,
                    ref pathToken,
                    relativeFrom,
                    handlePathInName);

                // If the element exists but the child was not found, check for ID or in changed items
                if (item == null)
                {
                    // preferred ID
                    if (pathToken.ID != Guid.Empty)
                    {
                        // Search for the item in the total list
                        item = FindNotificationRule(element.PISystem, pathToken.ID, (AFTime)element.QueryDate);

                        // If the item is in the same database and not a child of another element, return it
                        if (item != null)
                        {
                            // A rule found by ID only is accepted if it is in the same database
                            // and targets this element, meaning it is not a child of another element.
                            if ((item.Database != database) || (item.TargetID != element.ID))
                            {
                                item = null;
                            }
                        }
                    }

                    // If it was not found by ID then also check changed items in the database
                    if (item == null)
                    {
                        // Renamed or new rules that are not yet saved are found among the
                        // database's modified objects.
                        item = database.FindModifiedObject(typeof(AFNotificationRule), element, pathToken.Name) as AFNotificationRule;
                    }
                }

                return item;
            }
            else
            {
                // Check the database for the object
                if (pathToken.NameIsPreferred || (pathToken.ID == Guid.Empty))
                {
                    if (!String.IsNullOrEmpty(pathToken.Name))
                    {
                        AFNamedCollectionList<AFNotificationRule> foundNotifers = 
                            new AFNamedCollectionList<AFNotificationRule>(
                                AFIdentity.NotificationRule, 
                                AFCollectionType.NoAutoCheckOutUserDefined, 
                                SearchNotificationRules(database, AFSearchFilter.Name, pathToken.Name, AFSortOrder.Ascending, 1));

                        if (foundNotifers.Count > 0)
                        {
                            return foundNotifers[0];
                        }

                        // If not found check new objects
                        AFNotificationRule item = database.FindModifiedObject(typeof(AFNotificationRule), pathToken.Name) as AFNotificationRule;

                        if (item != null)
                        {
                            return item;
                        }
                    }
                }

                // ID is always used if provided and not found by name (for performance)
                if (pathToken.ID != Guid.Empty)
                {
                    // We don't allow another database to provide a search for this database
                    AFNotificationRule item = FindNotificationRule(relativeFrom.PISystem, pathToken.ID, (AFTime)AFVersion.GetQueryDate(relativeFrom));
                    // A rule from another database is ignored, even if the ID matches.
                    if ((item != null) && (item.Database == database))
                    {
                        return item;
                    }
                }

                return null;
            }
        }

        /// <summary>
        /// Resolves a path token to one rule or a filtered list. foundItems is filled only when
        /// returnFoundItems is true; otherwise it is null.
        /// </summary>
        internal static AFObject FindNotificationRulesInCollection(ref AFPathToken pathToken, AFObject relativeFrom, bool handlePathInName, bool returnFoundItems, out IList<AFObject> foundItems)
        {
            if ((relativeFrom == null) || (relativeFrom.MyDatabase == null))
            {
                foundItems = null;
                return null;
            }

            // A simple name-or-ID token returns a single rule, or null.
            if (pathToken.IsNameOrID)
            {
                foundItems = null;
                var notiRul = FindNotificationRuleInCollection(ref pathToken, relativeFrom, handlePathInName);

                if (returnFoundItems)
                {
                    AFCollection.AddFoundItem(notiRul, ref foundItems);
                }

                return notiRul;
            }
            else
            {
                AFDatabase database = relativeFrom.MyDatabase;

                // We may get back elements based on the filters provided
                AFElement element = relativeFrom as AFElement;

                // Create our initial list from a single parent or the collection of the list
                IList<AFNotificationRule> parentItems;
                if (element != null)
                {
                    parentItems = element.NotificationRules;

                    // Perform each of the filter's on the parent items
                    for (int i = 0; i < pathToken.Filters.Count; i++)
                    {
                        AFPathFilter filter = pathToken.Filters[i];
                        parentItems = FindNotificationRulesInCollection(database, parentItems, ref pathToken, filter, returnFoundItems);
                    }

                    return AFCollection<AFNotificationRule>.AddFoundItems(parentItems, returnFoundItems, out foundItems);
                }
                else
                {
                    // Perform a search for the notification rules from the database using the first filter
                    AFPathFilter filter = pathToken.Filters[0];
                    IList<AFNotificationRule> foundNotifRul;

                    switch (filter.Type)
                    {
                        case AFPathFilterType.Name:
                            foundNotifRul = SearchNotificationRules(database, AFSearchFilter.Name, filter.Expression, pathToken.SortOrder, filter.SearchCount);
                            break;
                        case AFPathFilterType.Index:
                            // The filter.Expression maybe empty
                            foundNotifRul = SearchNotificationRules(database, AFSearchFilter.Name, String.Empty, pathToken.SortOrder, filter.SearchCount);
                            break;
                        case AFPathFilterType.Description:
                            foundNotifRul = SearchNotificationRules(database, AFSearchFilter.Description, filter.Expression, pathToken.SortOrder, filter.SearchCount);
                            break;
                        case AFPathFilterType.Template:
                            foundNotifRul = SearchNotificationRules(database, AFSearchFilter.TemplateName, filter.Expression, pathToken.SortOrder, filter.SearchCount);
                            break;
                        case AFPathFilterType.Category:
                            // A category that cannot be found returns null, with no search.
                            AFCategory category = database.NotificationRuleCategories[filter.Expression];
                            if (category == null)
                            {
                                // The category was not found
                                foundItems = null;
                                return null;
                            }
                            foundNotifRul = SearchNotificationRules(database, AFSearchFilter.Category, category.GetPath(), pathToken.SortOrder, filter.SearchCount);
                            break;
                        default:
                            throw new NotSupportedException(AFSupport.FormatString(Properties.Resources.ERR_UNSUPPORTED_PATH_FILTER, filter.Type, AFIdentity.NotificationRule));
                    }

                    if (foundNotifRul == null)
                    {
                        foundItems = null;
                        return null;
                    }

                    // Handle the index filter if there was one
                    if (filter.HasIndex)
                    {
                        foundNotifRul = AFCollection<AFNotificationRule>.DefaultFindItemsInCollection(foundNotifRul, ref pathToken, filter.Index);
                    }

                    // Perform each of the remaining filter's on the found item
                    for (int i = 1; i < pathToken.Filters.Count; i++)
                    {
                        filter = pathToken.Filters[i];
                        foundNotifRul = FindNotificationRulesInCollection(database, foundNotifRul, ref pathToken, filter, returnFoundItems);
                    }

                    return AFCollection<AFNotificationRule>.AddFoundItems(foundNotifRul, returnFoundItems, out foundItems);
                }
            }
        }

        /// <summary>
        /// In-memory filtering for the description, template and category filters. Other filter
        /// types go to the default collection matcher.
        /// </summary>
        private static IList<AFNotificationRule> FindNotificationRulesInCollection(AFDatabase database, IList<AFNotificationRule> items, ref AFPathToken pathToken, AFPathFilter filter, bool returnFoundItems)
        {
            switch (filter.Type)
            {
                case AFPathFilterType.Description:
                    return filter.AddFoundItems(items, ref pathToken,
                        returnFoundItems,
                        (i) => { return AFSupport.StringCompare(i.Description, filter.Expression, true); });
                case AFPathFilterType.Template:
                    return filter.AddFoundItems(items, ref pathToken,
                        returnFoundItems,
                        (i) => { return AFSupport.StringCompare(i.Template?.Name, filter.Expression, true); });
                case AFPathFilterType.Category:
                    // An empty category expression matches rules that have no categories.
                    if (String.IsNullOrEmpty(filter.Expression))
                    {
                        return filter.AddFoundItems(items, ref pathToken,
                            returnFoundItems,
                            (i) => { return String.IsNullOrEmpty(i.CategoriesString); });
                    }
                    else
                    {
                        AFCategory category = database?.NotificationRuleCategories[filter.Expression];
                        if (category != null)
                        {
                            // The match name is computed once, outside the per-item predicate.
                            var catMatchName = AFCategory.GetCategoryMatchName(category.Name);

                            return filter.AddFoundItems(items, ref pathToken,
                                returnFoundItems,
                                (i) => { return AFCategory.IsMatch(catMatchName, i.CategoriesString, false); }
                            );
                        }
                        else
                        {
                            // Cannot match the category since it is not found
                            return new List<AFNotificationRule>();
                        }
                    }
                default:
                    return AFCollection<AFNotificationRule>.DefaultFindItemsInCollection(AFIdentity.NotificationRule, items, ref pathToken, filter, returnFoundItems);
            }
        }

        /// <summary>
        /// Runs a server search on one field plus a sort order, and returns at most maxCount
        /// results.
        /// </summary>
        private static IList<AFNotificationRule> SearchNotificationRules(AFDatabase database, AFSearchFilter searchFilter, string value, AFSortOrder sortOrder = AFSortOrder.Ascending, int maxCount = Int32.MaxValue)
        {
            using (AFNotificationRuleSearch search = new AFNotificationRuleSearch(database, String.Empty,
                new AFSearchFilterToken[] {
                        new AFSearchFilterToken(searchFilter, value, AFSearchOperator.Equal),
                        new AFSearchFilterToken(AFSearchFilter.SortOrder, sortOrder.ToString(), AFSearchOperator.Equal)  }))
            {
                // Requests larger than one page keep the server-side search cached briefly, while
                // the enumeration pages through it.
                if (maxCount > AFGlobalSettings.CollectionPageSize)
                {
                    // 1 minute cache, just for this search
                    search.CacheTimeout = TimeSpan.FromMinutes(1.0);
                }

                List<AFNotificationRule> results = new List<AFNotificationRule>();
                IEnumerable<AFNotificationRule> searchResults = search.FindObjects();

                int count = 0;
                foreach (AFNotificationRule item in searchResults)
                {
                    // Stopping at maxCount ends the enumeration early, so pages beyond the limit
                    // are not fetched.
                    if (count >= maxCount)
                    {
                        break;
                    }
                    results.Add(item);
                    count++;
                }
                return results;
            }
        }

        // AFNotificationRule Helpers --------------------

        private Guid ContentExampleID
        {
            get
            {
                object exampleOrID = _exampleOrID;
                if (exampleOrID is Guid)
                {
                    return (Guid)exampleOrID;
                }

                return (exampleOrID as AFObject)?.ID ?? Guid.Empty;
            }

            set
            {
                if (value == Guid.Empty)
                {
                    _exampleOrID = null;
                }
                else
                {
                    if (ContentExampleID != value)
                    {
                        _exampleOrID = value;
                    }
                }
            }
        }

        private AFObject GetContentExample(bool inLoad)
        {
            if (!inLoad)
            {
                LoadHeader(true);
            }

            return LoadContentExample(true, inLoad);
        }

        /// <summary>
        /// Returns the cached example if it is still valid. Otherwise, it looks the example up by
        /// Guid and type. A deleted instance, or one at another query date, is reduced back to its
        /// Guid first.
        /// </summary>
        private AFObject LoadContentExample(bool fullLoad, bool inLoad)
        {
            AFObject newInstance = _exampleOrID as AFObject;

            // Verify the instance is not out of sync
            if (!inLoad && (newInstance != null))
            {
                // An instance at a different query date belongs to another version of the data, so
                // it is replaced.
                if (newInstance.IsDeleted || (AFVersion.GetQueryDate(newInstance) != AFVersion.GetQueryDate(this)))
                {
                    _exampleOrID = newInstance.ID;
                    newInstance = null;
                }
            }

            if (newInstance != null)
            {
                return newInstance;
            }

            // If it is a Guid then we have not successfully loaded our content example.
            if (_exampleOrID is Guid)
            {
                Guid id = (Guid)_exampleOrID;

                AFTime queryDate = AFVersion.GetQueryDate(this);

                // The lookup needs ContentExampleType, because the Guid alone does not say which
                // kind of object to search.
                newInstance = AFObject.FindObjectByID(this, this.ContentExampleType, id, Guid.Empty, queryDate, fullLoad);

                // A failed lookup stores null, so the Guid is lost and the next call returns null
                // without searching again.
                _exampleOrID = newInstance;
            }

            return newInstance;
        }

        /// <summary>
        /// Only elements, event frames and element templates are accepted, and the identity is
        /// stored with the object. Null clears both.
        /// </summary>
        internal void SetContentExample(AFObject newExample)
        {
            if (newExample != null)
            {
                if (IsValidContentExampleType(newExample.Identity))
                {
                    _exampleOrID = newExample;
                    this.ContentExampleType = newExample.Identity;
                }
                else
                {
                    throw new InvalidOperationException(AFSupport.FormatString(Properties.Resources.ERR_UNSUPPORTED_CONTENTEXAMPLE, newExample.FriendlyName(true, false), this.FriendlyName(true, false)));
                }
            }
            else
            {
                _exampleOrID = null;
                this.ContentExampleType = AFIdentity.Unknown;
            }
        }

        /// <summary>
        /// Throws when the rule has a template, because template-owned properties cannot be
        /// overridden. The message names propertyName.
        /// </summary>
        private void CheckIsDefinedOnTemplate(string propertyName)
        {
            if (this.Template != null)
            {
                throw new InvalidOperationException(AFSupport.FormatString(Properties.Resources.ERR_PROPERTY_DEFINED_BY_TEMPLATE, propertyName, this.FriendlyName(true, false)));
            }
        }

        // Internal method to check if we are reconnecting this notification rule to a collection
        internal override bool AddToCollection(AFCollection parentCollection)
        {
            // The name is expanded and validated against the new parent, so a duplicate is
            // rejected before the rule is added.
            this.ExpandAndValidateName<AFNotificationRule>(parentCollection, this.Name, true);

            // Call the base to notify the collection that we have been added.
            return base.AddToCollection(parentCollection);
        }

        internal override void DeleteItem(AFObject parent, bool raiseParentEvent, bool inLoad, bool fullDelete, bool setDirty)
        {
            base.DeleteItem(parent, raiseParentEvent, inLoad, fullDelete, setDirty);
            // A new rule is detached from its target's collection as well. A saved rule is dropped
            // from its target when the change is applied.
            if (!inLoad && this.IsNew)
            {
                AFElement target = this.GetTarget(true);
                target?.RemoveNotificationRule(this, true);
            }
        }

        #endregion // Private Methods

        #region IAFTransactable Members
        // ======================================================================================
        // IAFTransactable  Members - Check In/Out, Update, Apply, Refresh and Undo Check Out
        // ======================================================================================

        /// <summary>
        /// Occurs after the property of the object or its subordinates have changed.
        ///</summary>
        public event EventHandler<AFChangedEventArgs> Changed
        {
            [System.Diagnostics.DebuggerStepThrough]
            add
            {
                _transactable.Changed += value;
                // The tracing calls run only when ETW event tracing is enabled.
                if (AFETWTrace.IsEventsEnabled)
                {
                    _transactable.WriteAddChangedEventHandler(value);
                }
            }
            [System.Diagnostics.DebuggerStepThrough]
            remove
            {
                _transactable.Changed -= value;
                if (AFETWTrace.IsEventsEnabled)
                {
                    _transactable.WriteRemoveChangedEventHandler(value);
                }
            }
        }

        internal override AFTransactable AFTransactable
        {
            get { return _transactable; }
        }

        bool IAFTransactable.IsSystemDefined
        {
            get { return _transactable.IsSystemDefined; }
        }

        /// <summary>
        /// Indicates whether the object is new and has not been checked in since it was created.
        /// </summary>
        public bool IsNew
        {
            get
            {
                return _transactable.IsNew;
            }
        }

        /// <summary>
        /// Indicates whether any changes have been made to the object.
        /// </summary>
        public bool IsDirty
        {
            get
            {
                return _transactable.IsDirty;
            }
        }

        /// <summary>
        /// The known creation time of the object.
        /// </summary>
        AFTime IAFTransactable.CreationDate
        {
            get { return _transactable.CreationDate; }
        }

        /// <summary>
        /// The known last modification time of the object.
        /// </summary>
        AFTime IAFTransactable.ModifyDate
        {
            get { return _transactable.ModifyDate; }
        }

        /// <summary>
        /// The revision number used for keeping in sync with the backing store.
        /// </summary>
        int IAFTransactable.RevisionNumber
        {
            get { return _transactable.RevisionNumber; }
        }

        /// <summary>
        /// Information about the check out status of this object.
        /// </summary>
        public AFCheckOutInfo CheckOutInfo
        {
            get
            {
                return _transactable.CheckOutInfo;
            }
        }

        /// <summary>
        /// Saves this object and all changed subordinate objects to their backing stores.
        /// </summary>
        /// <remarks>
        /// Check in is the final step in making all changes made to the AF object permanent and viewable by other clients.
        /// Call the <see cref="UndoCheckOut"/> method to undo all modifications and release the lock without checking in.</remarks>
        public void CheckIn()
        {
            _transactable.CheckIn();
        }

        /// <summary>
        /// Obtains exclusive access to modify this object and all of its subordinates. 
        /// </summary>
        /// <returns>The result of the check out operation.</returns>
        public bool CheckOut()
        {
            return _transactable.CheckOut();
        }

        /// <summary>
        /// Releases the check out lock by discarding any changes and updating to the latest change set.
        /// </summary>
        /// <exception Cref="AFOperationTimeoutException">Could not obtain a lock on a PI system object due to contention with another 
        /// client and a local timeout occurred.</exception>
        public void UndoCheckOut(bool force)
        {
            // The current target is passed as context, so AfterUndoCheckOut can move the rule if
            // the reverted data has a different target.
            _transactable.UndoCheckOut(force, this.GetTarget(true));
        }

        /// <summary>
        /// Applies the changes made to this object and all subordinates.
        /// </summary>
        public void ApplyChanges()
        {
            _transactable.ApplyChanges();
        }

        /// <summary>
        /// Updates this and all subordinates with the changes saved by other clients. Unsaved changes will be marked dirty if there are conflicts.
        /// </summary>
        public void Refresh()
        {
            _transactable.Refresh(false, false);
        }

        /// <summary>
        /// After an undo, the rule is moved between targets if the reverted data changed the
        /// target. A deleted rule has no new target.
        /// </summary>
        internal override void AfterUndoCheckOut(bool databaseLevel, bool updateCheckedOutItems, bool force, object context)
        {
            base.AfterUndoCheckOut(databaseLevel, updateCheckedOutItems, force, context);

            AFElement existingTarget = context as AFElement;

            AFElement newTarget;
            if (!this.IsDeleted)        // it is possible we were reverted to server values that are deleted. Unlikely but possible
            {
                newTarget = GetTarget(false);
            }
            else
            {
                newTarget = null;
            }

            if (existingTarget != newTarget)
            {
                // It is removed from the old element's collection only if that element still
                // exists.
                if ((existingTarget != null) && !existingTarget.IsDeleted)
                {
                    existingTarget.RemoveNotificationRule(this, true);
                }

                if ((newTarget != null) && !newTarget.IsDeleted)
                {
                    newTarget.AddNotificationRule(this, true);
                }
            }
        }
        #endregion

        #region Data Load, Update, Cleanup and Sub Collections

        /// <summary>
        /// Sub collections are reset only if they are loaded, so they refresh on next access
        /// without triggering a load now.
        /// </summary>
        internal override void ResetLastUpdate()
        {
            base.ResetLastUpdate();

            // Refresh our internal collections
            if (_subscribers?.IsLoaded ?? false)
            {
                _subscribers.ResetLastCollUpdate();
            }

            if (_deliveryFormats?.IsLoaded ?? false)
            {
                _deliveryFormats.ResetLastCollUpdate();
            }
        }

        // Indicates whether the data of this object is loaded.
        internal bool IsLoaded
        {
            get
            {
                return _transactable?.IsLoaded ?? false;
            }
        }

        //Loads all the data into this object
        [System.Diagnostics.DebuggerStepThrough]
        private void Load()
        {
            // Note this will fully load the notification rule and its sub collections.
            _transactable?.Load();
        }

        [System.Diagnostics.DebuggerStepThrough]
        private void LoadHeader(bool checkDeleted)
        {
            _transactable?.LoadHeader(checkDeleted);
        }

        // Moves this notification rule to a new ID in its target's collection.
        internal override void UpdateIdInParentCollection(Guid oldId, Guid newId)
        {
            AFElement target = GetTarget(true);

            // Update the parent collection with the new ID
            if (target?.IsNotificationRulesLoaded == true)
            {
                target.NotificationRules.ChangeItemId(this, oldId, newId);
            }
        }

        internal override void ReloadParents(bool removeReference, object context)
        {
            AFNotificationRule.ReloadParents(GetTarget(true));
        }

        /// <summary>
        /// Makes the target's loaded rule collection refresh on next access. A target that is not
        /// loaded is left alone.
        /// </summary>
        internal static void ReloadParents(AFElement target)
        {
            if (target?.IsNotificationRulesLoaded == true)
            {
                target.NotificationRules.ResetLastCollUpdate();
            }
        }

        #endregion Data Load, Update, Cleanup and Sub Collections

        #region IAFTargetedObject Members

        Guid IAFTargetedObject.TemplateID
        {
            get { return this.TemplateID; }
        }

        /// <summary>
        /// Changes the object to checked out from loaded mode.  The parent object is implicitly changed if required.
        /// </summary>
        /// <returns>Mode that the object and parent were changed to.</returns>
        AFCollectionMode IAFTargetedObject.AutoCheckOut(bool setDirty)
        {
            // This passes setDirty through. The property setters always pass true.
            return AutoCheckOut(null, false, setDirty, true, true);
        }

        /// <summary>
        /// Marks the object, any subordinates and the parent collection dirty if they were not already dirty.
        /// </summary>
        /// <param name="raiseEvents">Send events before returning if true.</param>
        bool IAFTargetedObject.SetDirty(bool raiseEvents)
        {
            return SetDirty(null, raiseEvents, true);
        }

        bool IAFTargetedObject.IsDeleted
        {
            get { return IsDeleted; }
            set { IsDeleted = value; }
        }

        /// <summary>
        /// Notification rules can be created automatically from element templates.
        /// </summary>
        bool IAFTargetedObject.SupportsAutoCreated()
        {
            return true;
        }

        bool IAFTargetedObject.GetHasLinkedObject(bool inLoad)
        {
            return false;
        }

        #endregion IAFTargetedObject Members

        #region IComparable<AFNotificationRule> Members

        int IComparable<AFNotificationRule>.CompareTo(AFNotificationRule other)
        {
            if (other == null)
            {
                return 1;
            }
            // Ordered by name, without case, using the current culture. Null sorts first.
            return String.Compare(Name, other.Name, StringComparison.CurrentCultureIgnoreCase);
        }

        #endregion IComparable<AFNotificationRule> Members

        #region Value changed internal helpers

        // Sub item changes
        private void AddValueChangedEvent()
        {
            // Status changes are reported as a sub-object value change on this rule, not as a
            // normal dirty edit.
            if (AFTransactable != null)
            {
                AFTransactable.AddSubObjectChangedEvent(AFChangeAction.SubObjectValueChange, this.Identity, this.ID, Guid.Empty, false);
            }
        }

        #endregion // Value changed internal helpers

        #region Static Helper Methods

        // Static Members ------------------

        /// <summary>
        /// Loads the data for the given notification rules and all related objects.
        /// </summary>
        /// <param name="notificationRules">The notification rules to load.</param>
        /// <exception cref="ArgumentException">A notification rule has a null database.</exception>
        public static void LoadNotificationRules(IList<AFNotificationRule> notificationRules)
        {
            if ((notificationRules == null) || (notificationRules.Count == 0))
            {
                return;
            }

            // The first element is checked explicitly because it supplies the system. Nulls later
            // in the list are skipped.
            AFNotificationRule item = notificationRules[0];
            if (item == null)
            {
                throw new ArgumentNullException("notificationRules[0]");
            }
            else if (item.Database == null)
            {
                throw new ArgumentException(AFSupport.FormatString(Properties.Resources.ERR_MUST_ADD_TO_COLLECTION, item.FriendlyName(true, false)), "notificationRules");
            }

            // Get the PISystem.
            PISystem system = item.PISystem;
            CheckNullOrDeleted("system", system);
            AFTime queryDate = AFVersion.GetQueryDate(item);

            // find the unloaded items, first check the manager then the server.
            HashSet<Guid> idList = new HashSet<Guid>();
            HashSet<Guid> templateIDs = new HashSet<Guid>();
            foreach (AFNotificationRule notifRule in notificationRules)
            {
                if (notifRule != null)
                {
                    // Every rule must belong to the same PISystem as the first one.
                    AFObject.VerifySystemParameter("notificationRules", system, notifRule, true);

                    if (!notifRule.IsLoaded && !idList.Contains(notifRule.ID))
                    {
                        idList.Add(notifRule.ID);
                    }
                    else if (notifRule.TemplateID != Guid.Empty)
                    {
                        templateIDs.Add(notifRule.TemplateID);
                    }
                }
            }

            if (templateIDs.Count > 0)
            {
                AFNotificationRuleTemplate.LoadNotificationRuleTemplates(system, templateIDs.ToArray(), queryDate);
            }

            if (idList.Count > 0)
            {
                LoadReferencedObjects(system, idList, queryDate);
            }
        }

        /// <summary>
        /// Loads the data for the given IDs and all related objects
        /// </summary>
        /// <param name="system">The PI System to load from.</param>
        /// <param name="ids">The array of IDs to load.</param>
        /// <param name="queryDate">An AF time object type. Used to determine the version of AF objects to return.</param>
        /// <returns>The loaded notification rules; entries can be null if the objects have been deleted from the PI System.</returns>
        /// <achtung>Requires PI Notifications to run.</achtung>
        public static AFNamedCollectionList<AFNotificationRule> LoadNotificationRules(PISystem system, Guid[] ids, object queryDate)
        {
            CheckNullOrDeleted("system", system);
            // The list is pre-sized with nulls, so loaded rules can be written into their original
            // index.
            List<AFNotificationRule> returnData = new List<AFNotificationRule>(new AFNotificationRule[(ids != null) ? ids.Length : 0]);

            if ((ids != null) && (ids.Length > 0))
            {
                List<Guid> unloaded = new List<Guid>(ids.Length);
                List<Guid> templateIDs = new List<Guid>(ids.Length);
                HashSet<Guid> visited = new HashSet<Guid>();

                // Quickly look in cache for existing items
                AFTime systemResolvedTime = AFTime.ResolveQueryDate(queryDate);
                for (int i = 0; i < ids.Length; i++)
                {
                    Guid id = ids[i];

                    // Make sure the ID is not a duplicate
                    if (!visited.Contains(id))
                    {
                        AFNotificationRule item = system.Manager.NotificationRules.FindObject(systemResolvedTime, id, true);

                        // Both rules that are not cached and rules that are cached but not loaded
                        // are fetched.
                        if (item?.IsLoaded != true)
                        {
                            unloaded.Add(id);
                        }
                        else
                        {
                            // Skip over items that have been deleted
                            if (!item.IsDeleted)
                            {
                                returnData[i] = item;
                                if (item.TemplateID != Guid.Empty && !templateIDs.Contains(item.TemplateID))
                                {
                                    templateIDs.Add(item.TemplateID);
                                }
                            }
                        }
                        visited.Add(id);
                    }
                }

                if (templateIDs.Count > 0)
                {
                    AFNotificationRuleTemplate.LoadNotificationRuleTemplates(system, templateIDs.ToArray(), systemResolvedTime);
                }

                if (unloaded.Count > 0)
                {
                    // returnData is passed as the loaded list, so LoadReferencedObjects fills the
                    // null slots in order and removes the slots of deleted rules.
                    LoadReferencedObjects(system, unloaded, systemResolvedTime, null, null, null, returnData);
                }

                // Sponser the items in the cache
                AFCache.SponsorCreated(returnData);
            }

            return new AFNamedCollectionList<AFNotificationRule>(AFIdentity.NotificationRule, AFCollectionType.NoAutoCheckOutUserDefined, returnData);
        }

        /// <summary>
        /// Returns the list of elements the given notification rules are targeted at.
        /// </summary>
        /// <param name="notificationRules">The entire notification rule list to look for targeted objects.</param>
        /// <param name="fullLoad">If true the object in the list will be full objects else just header objects will be loaded.</param>
        /// <achtung>Requires PI Notifications to run.</achtung>
        public static IList<object> LoadTargets(IList<AFNotificationRule> notificationRules, bool fullLoad)
        {
            if ((notificationRules == null) || (notificationRules.Count == 0))
            {
                return new List<object>();
            }

            AFNotificationRule item = notificationRules[0];
            if (item == null)
            {
                throw new ArgumentNullException("notificationRules[0]");
            }
            else if (item.Database == null)
            {
                throw new ArgumentException(AFSupport.FormatString(Properties.Resources.ERR_MUST_ADD_TO_COLLECTION, item.FriendlyName(true, false)), nameof(notificationRules));
            }

            // Get the PISystem.
            PISystem system = item.PISystem;
            CheckNullOrDeleted("system", system);
            AFTime queryDate = AFVersion.GetQueryDate(item);

            List<object> returnData = new List<object>(notificationRules.Count);

            HashSet<Guid> visited = new HashSet<Guid>();

            // Collect all target IDs of non-null, non-deleted notification rules
            foreach (AFNotificationRule rule in notificationRules)
            {
                // Rules without a target add Guid.Empty to the set. That ID is requested along
                // with the real ones.
                if (rule != null && !rule.IsDeleted && !visited.Contains(rule.TargetID))
                {
                    AFObject.VerifySystemParameter(nameof(notificationRules), system, rule, true);
                    visited.Add(rule.TargetID);
                }
            }

            if (visited.Count > 0)
            {
                AFNamedCollectionList<AFElement> targets = null;

                if (fullLoad)
                {
                    targets = AFElement.LoadElements(system, visited.ToArray(), queryDate);
                    foreach (AFElement element in targets)
                    {
                        returnData.Add(element);
                    }
                }
                else
                {
                    AFElement[] targetHeader = AFElement.RemoteLoadElementHeaders(system, visited.ToArray(), queryDate);
                    returnData.AddRange(targetHeader);

                    // Build an internal list for LoadParents below
                    targets = new AFNamedCollectionList<AFElement>(AFIdentity.Element);
                    foreach (AFElement element in targetHeader)
                    {
                        targets.Add(element);
                    }
                }

                // Batch load all the element parents
                AFElement.LoadParents(targets, 10, false);

                // Register all the targets of the notification rules since we skip the normal code pathways
                foreach (AFNotificationRule notif in notificationRules)
                {
                    if (notif != null && !notif.IsDeleted)
                    {
                        // With inLoad true, the sync check is skipped and the Guid is resolved
                        // from the elements that were just cached.
                        notif.LoadTarget(true);
                    }
                }
            }

            // Sponser the items in the cache, no events are raised
            AFCache.SponsorCreated(returnData);

            return returnData;
        }

        /// <summary>
        /// Returns an <see cref="AFNotificationRule"/> based on ID.
        /// </summary>
        /// <param name="system">The <see cref="PISystem"/> on which the notification rule is defined.</param>
        /// <param name="id">The ID of the notification rule to find.</param>
        /// <achtung>Requires PI Notifications to run.</achtung>
        public static AFNotificationRule FindNotificationRule(PISystem system, Guid id)
        {
            // AFTime.MaxValue means the current version.
            return FindNotificationRule(system, id, AFTime.MaxValue);
        }

        /// <summary>
        /// Returns an <see cref="AFNotificationRule"/> based on ID.
        /// </summary>
        /// <param name="system">The <see cref="PISystem"/> on which the notification rule is defined.</param>
        /// <param name="id">The ID of the notification rule to find.</param>
        /// <param name="queryDate">An AF time object type. Used to determine the version of AF objects to return.</param>
        /// <achtung>Requires PI Notifications to run.</achtung>
        public static AFNotificationRule FindNotificationRule(PISystem system, Guid id, object queryDate)
        {
            CheckNullOrDeleted("system", system);

            AFTime systemResolvedTime = AFTime.ResolveQueryDate(queryDate);

            // The cache is checked first. The server is asked only if the rule is not cached.
            AFNotificationRule returnNotifRule = system.Manager.NotificationRules.FindObject(systemResolvedTime, id, true);

            if (returnNotifRule == null)
            {
                dcNotificationRule data;

                using (AFSerialProxy proxy = system.GetProxy(false))
                {
                    bool alreadyCheckedOut;
                    // Fetches the full rule without checking it out. The alreadyCheckedOut result
                    // is not used.
                    data = proxy.GetNotificationRule(id, null, false, out alreadyCheckedOut);
                }

                if (data != null)
                {
                    returnNotifRule = Create(system, null, null, data, data.Header, systemResolvedTime);
                    AFCache.SponsorCreated(returnNotifRule);
                }
            }

            // A deleted rule is reported as not found.
            if ((returnNotifRule != null) && !returnNotifRule.IsDeleted)
            {
                return returnNotifRule;
            }

            return null;
        }

        #endregion Static Helper Methods

        #region Content Example Helper Methods

        internal static bool IsValidContentExampleType(AFIdentity identity)
        {
            switch (identity)
            {
                case AFIdentity.Element:
                case AFIdentity.EventFrame:
                case AFIdentity.ElementTemplate:
                    return true;
            }

            return false;
        }

        #endregion Content Example Helper Methods

        #region Remote Helper Methods

        /// <summary>
        /// Loads full rule data in chunks of at most CollectionPageSize IDs, loads referenced
        /// templates and targets, and fills loadedList in place. With refreshOnly, only existing
        /// instances are updated.
        /// </summary>
        internal static void LoadReferencedObjects(PISystem system, ICollection<Guid> ids, AFTime queryDate, List<AFObject> objList = null, HashSet<Guid> idLookup = null, HashSet<Guid> idElementList = null, IList<AFNotificationRule> loadedList = null, bool refreshOnly = false)
        {
            if ((ids == null) || (ids.Count <= 0))
            {
                return;
            }

            int idCount = ids.Count;
            // Example: with 2500 IDs and a page size of 1000, the chunks are 1000, 1000 and a
            // final array re-sized to 500.
            Guid[] idChunks = new Guid[Math.Min(idCount, AFGlobalSettings.CollectionPageSize)];
            IEnumerator<Guid> idEnum = ids.GetEnumerator();
            bool haveLoadedList = (loadedList != null);
            bool haveElementList = (idElementList != null);
            bool allocatedObjList = false;
            // The cursor into loadedList moves forward across chunks. Slots that are already set
            // are passed over, and each fetched rule fills the next null slot.
            int loadedIndex = 0;

            // When refreshing we are only passed parents
            if (!refreshOnly)
            {
                if (!haveLoadedList)
                {
                    loadedList = new List<AFNotificationRule>(idChunks.Length);
                }

                if (idLookup == null)
                {
                    idLookup = new HashSet<Guid>();
                }

                if (!haveElementList)
                {
                    idElementList = new HashSet<Guid>();
                }

                if (objList == null)
                {
                    allocatedObjList = true;
                    objList = new List<AFObject>();
                }
            }

            do
            {
                // The last chunk gets a shorter array, so no stale IDs from the previous chunk are
                // sent.
                if (idCount < idChunks.Length)
                {
                    idChunks = new Guid[idCount];
                }

                if (!AFSupport.GetNextIDChunck(idEnum, idChunks))
                {
                    break;
                }
                idCount -= idChunks.Length;

                dcNotificationRule[] dcItems;
                using (AFSerialProxy proxy = system.GetProxy(false))
                {
                    // false means the rules are fetched without checking them out.
                    dcItems = proxy.GetNotificationRules(idChunks, false);
                }

                // An empty reply skips the chunk. The loop still ends, because idCount has already
                // been reduced.
                if ((dcItems == null) || (dcItems.Length == 0))
                {
                    continue;
                }

                if (!refreshOnly)
                {
                    LoadReferencedTemplates(system, dcItems, queryDate, objList);
                    // When this method allocated objList itself, the templates loaded for this
                    // chunk are sponsored here.
                    if (allocatedObjList && (objList.Count > 0))
                    {
                        AFCache.SponsorCreated(objList);
                    }
                }

                // Update the loaded objects
                for (int i = 0; i < idChunks.Length; i++)
                {
                    if (i >= dcItems.Length)
                    {
                        break;
                    }

                    // Collect the references of the already loaded items
                    if (haveLoadedList)
                    {
                        // Rules that were already loaded before the call still need their targets
                        // collected. Processing stops at the next null slot, which belongs to the
                        // current dcItem.
                        for (; loadedIndex < loadedList.Count; loadedIndex++)
                        {
                            AFNotificationRule loaded = loadedList[loadedIndex];
                            if (loaded == null)
                            {
                                // Stop at the next slot to be filled by the dcItems.
                                break;
                            }

                            loaded.GetReferencedObjects(system, idLookup, idElementList, objList, queryDate);
                        }
                    }

                    dcNotificationRule dcItem = dcItems[i];

                    // Entry can be null if it has been deleted.
                    Guid headerID = dcItem?.Header?.ID ?? Guid.Empty;

                    // An empty ID means the server has no such rule, so any cached instance is
                    // marked deleted and removed from the cache.
                    if (headerID == Guid.Empty)
                    {
                        AFNotificationRule returnData = system.Manager.NotificationRules.FindObject(queryDate, idChunks[i], true);
                        if (returnData != null && !returnData.IsDeleted)
                        {
                            if (AFETWTrace.IsCacheVerboseEnabled)
                            {
                                AFETWTrace.Write(Properties.NonTranslatable.ETW_ATTEMPT_LOAD_DELETED_OBJECT, returnData);
                            }
                            returnData.IsDeleted = true;
                            system.Manager.NotificationRules.RemoveObject(returnData, true);
                            returnData.AddChangedEvent(AFChangeAction.Delete);
                        }

                        // Deleted entries are removed from the loaded list.
                        if (haveLoadedList)
                        {
                            // The null slot is removed, so the caller's list no longer has a
                            // position for this deleted rule.
                            loadedList.RemoveAt(loadedIndex);
                        }
                    }
                    else
                    {
                        // Not deleted AFNotificationRules are loaded.
                        AFNotificationRule returnData = system.Manager.NotificationRules.FindObject(queryDate, dcItem.Header.ID, true);
                        if (returnData != null)
                        {
                            // An existing cached instance is updated in place, which keeps
                            // references that callers already hold.
                            returnData.AFTransactable.Load((IdcObjectData)dcItem);
                            if (refreshOnly)
                            {
                                returnData.AfterRefresh(true);
                            }
                        }
                        else
                        {
                            returnData = Create(system, null, null, dcItem, dcItem.Header, queryDate);

                            if (returnData == null)
                            {
                                if (AFETWTrace.IsCacheVerboseEnabled)
                                {
                                    AFETWTrace.Write(Properties.NonTranslatable.ETW_ATTEMPT_LOAD_DELETED_OBJECT, returnData);
                                }
                                // Create returns null for an inaccessible rule. The slot stays
                                // null and the loaded index does not advance.
                                continue;
                            }
                        }

                        if (!refreshOnly)
                        {
                            // Replace the indexed value in the loaded list
                            if (haveLoadedList)
                            {
                                loadedList[loadedIndex++] = returnData;
                            }
                            else
                            {
                                loadedList.Add(returnData);
                            }

                            returnData.GetReferencedObjects(system, idLookup, idElementList, objList, queryDate);
                        }

                        objList?.Add(returnData);
                    }
                }
            } while (idCount > 0);

            // Only element relationships need to be loaded now
            if (!refreshOnly)
            {
                // Elements are loaded here only when this call owns idElementList. A caller that
                // passes its own list loads them itself.
                if (!haveElementList && (idElementList.Count > 0))
                {
                    AFElement.LoadReferencedObjects(system, idElementList, queryDate, objList, null);

                    // Update the object's referenced items based on the now loaded list of parents
                    foreach (AFObject item in objList)
                    {
                        // With the elements cached, the rules can swap their target Guids for
                        // instances.
                        item.SetReferencedObjects(system, queryDate);
                    }
                }
            }
        }

        /// <summary>
        /// Records the target ID once. Unloaded targets are queued for batch loading, and loaded
        /// ones are added to objList directly.
        /// </summary>
        private void GetReferencedObjects(PISystem system, HashSet<Guid> idLookup, HashSet<Guid> idElementList, List<AFObject> objList, AFTime queryDate)
        {
            if (TargetID != Guid.Empty && !idLookup.Contains(TargetID))
            {
                AFElement item = system.Manager.Elements.FindObject(queryDate, TargetID, true);

                idLookup.Add(TargetID);
                if (item?.IsLoaded != true)
                {
                    idElementList.Add(TargetID);
                }
                else
                {
                    // Add in my references 
                    if (item?.IsDeleted == false)
                    {
                        objList?.Add(item);
                    }
                }
            }
        }

        /// <summary>
        /// Resolves a target Guid into the cached element, if there is one. An element that is
        /// missing from the cache leaves the Guid in place.
        /// </summary>
        internal override void SetReferencedObjects(PISystem system, AFTime queryDate)
        {
            if (this._targetOrID is Guid)
            {
                Guid targetID = (Guid)_targetOrID;

                if (targetID != Guid.Empty)
                {
                    AFElement target = system.Manager.Elements.FindObject(queryDate, targetID, true);
                    if (target != null)
                    {
                        _targetOrID = target;
                    }
                }
            }
        }

        // Loads the templates for the given items and adds them the object list.
        internal static void LoadReferencedTemplates(PISystem system, dcNotificationRule[] dcItems, AFTime queryDate, List<AFObject> objList)
        {
            AFDatabase lastDatabase = null;

            HashSet<Guid> unloaded = new HashSet<Guid>();

            foreach (dcNotificationRule item in dcItems)
            {
                // Skip over items that are deleted
                if ((item == null) || (item.Header == null) || (item.Header.ID == Guid.Empty))
                {
                    continue;
                }

                // The database is looked up only when it changes from the previous item, so
                // consecutive rules in the same database share one lookup.
                if ((lastDatabase == null) || (lastDatabase.ID != item.Header.DatabaseID))
                {
                    lastDatabase = system.Databases[item.Header.DatabaseID];
                    // For a historical query date, the version of the database at that date is
                    // used.
                    if ((lastDatabase != null) && (queryDate < AFTime.MaxValue))
                    {
                        lastDatabase = lastDatabase.FindDatabase(queryDate, false);
                    }

                    if (lastDatabase != null)
                    {
                        // Load the Notification categories, it is needed for the Template and Categories relationships
                        lastDatabase.NotificationRuleCategories.LoadIfNeeded();
                    }
                }

                // Add to the list if the Template needs loading and is not already in the list
                if (item.Header.TemplateID != Guid.Empty && !unloaded.Contains(item.Header.TemplateID))
                {
                    AFNotificationRuleTemplate template = system.Manager.NotificationRuleTemplates.FindObject(queryDate, item.Header.TemplateID, true);

                    if (!(template?.IsLoaded ?? false))
                    {
                        unloaded.Add(item.Header.TemplateID);
                    }
                }
            }

            // Load the templates if any were not loaded
            if (unloaded.Count > 0)
            {
                AFNotificationRuleTemplate.LoadReferencedObjects(system, unloaded, queryDate, objList);
            }
        }

        #endregion

        #region Serialization

        internal override int Export(AFExportInfo exportInfo)
        {
            return this.Export(exportInfo, false);
        }

        /// <summary>
        /// force exports the rule even in an all-references export, where it would otherwise be
        /// exported only through its references.
        /// </summary>
        internal int Export(AFExportInfo exportInfo, bool force)
        {
            if (force || !exportInfo.AllReferences)
            {
                return base.Export(exportInfo);
            }
            return 0;
        }

        /// <summary>
        /// With AllReferences set, everything the rule depends on is queued for export: system
        /// delivery formats, subscribers, categories, template, target and content example. It
        /// always returns false.
        /// </summary>
        internal override bool ExportBuildList(AFExportInfo exportInfo, bool includePeers, bool topLevelOnly)
        {
            if (base.ExportBuildList(exportInfo, includePeers, topLevelOnly) && exportInfo.AllReferences)
            {
                // Reference the System level AFDeliveryFormat items.
                foreach (var deliveryFormat in this.PISystem.DeliveryFormats)
                {
                    deliveryFormat.ExportBuildList(exportInfo, false, true);
                }

                foreach (var subscriber in this.Subscribers)
                {
                    subscriber.ExportBuildList(exportInfo, false, true);
                }

                // Categories are left out of a database export, which is assumed to export them
                // separately.
                if (!exportInfo.DatabaseExport)
                {
                    foreach (var category in this.Categories)
                    {
                        category.ExportBuildList(exportInfo, false, true);
                    }
                }

                if (this.Template != null)
                {
                    this.Template.ExportBuildList(exportInfo, false, true);
                }

                if (this.Target != null)
                {
                    this.Target.ExportBuildList(exportInfo, false, true);
                }

                if (this.ContentExample != null)
                {
                    this.ContentExample.ExportBuildList(exportInfo, false, true);
                }
            }
            return false;
        }

        internal override void ExportCore(AFExportInfo exportInfo)
        {
            base.ExportCore(exportInfo);

            bool exportDefaults = exportInfo.DefaultValues;

            // Defaults are written only when DefaultValues is set. Otherwise, only values that
            // differ from the defaults appear.
            if (Description.Length > 0 || exportDefaults)
            {
                exportInfo.ExportStringValue(XML_DESCRIPTION_COL, Description);
            }
            if (Status != AFStatus.None || exportDefaults)
            {
                exportInfo.ExportStringValue(XML_STATUS_COL, Status.ToString());
            }
            if (MultiTriggerEventOption != AFMultiTriggerEventOption.ResendEveryScanUntilResolved || exportDefaults)
            {
                exportInfo.ExportStringValue(XML_MULTITRIGGEREVENTOPTION_COL, MultiTriggerEventOption.ToString());
            }
            // Intervals are written in seconds as doubles. Import reads them back with
            // TimeSpan.FromSeconds, so 90 s round-trips as 90.
            if ((_resendInterval != null && ResendInterval.Ticks > 0L) || exportDefaults)
            {
                exportInfo.WriteElementDouble(XML_RESENDINTERVAL_COL, ResendInterval.TotalSeconds);
            }
            if ((_nonrepetitionInterval != null && NonrepetitionInterval.Ticks > 0L) || exportDefaults)
            {
                exportInfo.WriteElementDouble(XML_NONREPETITIONINTERVAL_COL, NonrepetitionInterval.TotalSeconds);
            }
            // The raw field is checked, not the effective Criteria, so a rule that inherits
            // criteria from its template does not write them.
            if (!String.IsNullOrEmpty(_criteria) || exportDefaults)
            {
                exportInfo.ExportStringValue(XML_CRITERIA_COL, Criteria);
            }

            if (this.HasTemplate)
            {
                // The template path is relative to the rule's database.
                exportInfo.ExportStringValue(XML_TEMPLATE_COL, this.Template.GetPath(this.Database));
            }
            else if (exportDefaults)
            {
                exportInfo.ExportStringValue(XML_TEMPLATE_COL, string.Empty);
            }

            if (exportInfo.UseCSV)
            {
                // Save the Identity in case of mixed exports--CSV is the only export type that has this field
                exportInfo.ExportStringValue(CSV_IDENTITY_COL, Identity.ToString());

                // The target, if any, is the parent
                if (this.Target != null)
                {
                    // In CSV, the target is written as the parent, by path and by ID.
                    exportInfo.ExportStringValue(CSV_PARENT_COL, this.Target.GetPath(AFEncodeType.ShortName, this.Target.Database));
                    exportInfo.ExportStringValue(CSV_PARENT_UNIQUEID_COL, System.Xml.XmlConvert.ToString(TargetID));
                }

                if (Categories != null)
                {
                    exportInfo.ExportStringValue(CSV_CATEGORIES_COL, AFCategory.BuildCategoryString(this.Categories));
                }

                if (this.ContentExample != null)
                {
                    exportInfo.ExportStringValue(XML_CONTENTEXAMPLE_COL, this.ContentExample.GetPath(AFEncodeType.LongName, this.ContentExample.MyDatabase));
                }

                this.InternalExportDefaultDeliveryChannels(exportInfo);

                AFTime modifyDate = this.AFTransactable.ModifyDate;
                // Empty dates are left out. Dates are written in the server's time zone when a
                // system is available.
                if (!modifyDate.IsEmpty)
                    exportInfo.WriteElementDateTime(CSV_MODIFYDATE_COL, (DateTime)modifyDate, this.PISystem?.ServerTimeZone);

                AFTime creationDate = this.AFTransactable.CreationDate;
                if (!creationDate.IsEmpty)
                    exportInfo.WriteElementDateTime(CSV_CREATIONDATE_COL, (DateTime)creationDate, this.PISystem?.ServerTimeZone);

                // Mark the end to the line
                exportInfo.ExportFinishCurrentLine(this);
            }
            else if (exportInfo.UseXML)
            {
                if (ContentExample != null)
                {
                    exportInfo.ExportStringValue(XML_CONTENTEXAMPLE_COL, ContentExample.GetPath(AFEncodeType.LongName, ContentExample.MyDatabase));
                }
                else if (exportDefaults)
                {
                    exportInfo.ExportStringValue(XML_CONTENTEXAMPLE_COL, string.Empty);
                }

                InternalExportDefaultDeliveryChannels(exportInfo);
            }
        }

        private void InternalExportDefaultDeliveryChannels(AFExportInfo exportInfo)
        {
            if (exportInfo != null)
            {
                StringBuilder defaultDeliveryFormatValue = new StringBuilder();
                foreach (var item in this.DefaultDeliveryFormats)
                {
                    if (item != null)
                    {
                        // Produces "path1;path2". The trailing ';' is removed below, and import
                        // splits on ';' again.
                        defaultDeliveryFormatValue.Append(item.GetPath(this) + ";");
                    }
                }

                if (defaultDeliveryFormatValue.Length > 0)
                {
                    defaultDeliveryFormatValue.Remove(defaultDeliveryFormatValue.Length - 1, 1);
                }

                exportInfo.ExportStringValue(XML_DEFAULTDELIVERYFORMATS_COL, defaultDeliveryFormatValue.ToString());
            }
        }

        internal override void ExportChildren(AFExportInfo exportInfo)
        {
            base.ExportChildren(exportInfo);

            if (exportInfo.UseXML)
            {
                // Save all the categories
                foreach (AFCategory category in Categories.CopyToSortedArray())
                {
                    // Categories inherited from the template are not exported, because import
                    // would get them from the template.
                    if (!HasTemplate || !Template.Categories.Contains(category))
                    {
                        category.ExportReference(exportInfo);
                    }
                }

                if (!exportInfo.NoReferences)
                {
                    // Delivery channels
                    foreach (var item in DeliveryFormats)
                    {
                        if (item != null)
                        {
                            item.Export(exportInfo);
                        }
                    }
                    // Save the subscribers
                    foreach (var item in Subscribers.CopyToSortedArray())
                    {
                        if (item != null)
                        {
                            item.Export(exportInfo);
                        }
                    }
                }
            }
            else if (exportInfo.UseCSV)
            {
                // We only export references, so only when all are specified or we are exporting our own type
                if (!exportInfo.NoReferences)
                {
                    if (exportInfo.IsExportingType(typeof(AFDeliveryFormat)))
                    {
                        foreach (var item in this.DeliveryFormats.CopyToSortedArray())
                        {
                            if (item != null)
                            {
                                // In CSV, template-defined items are exported only when defaults
                                // are requested. Subscribers are also exported when they are
                                // overridden.
                                if (exportInfo.DefaultValues || !item.IsDefinedByTemplate)
                                {
                                    item.Export(exportInfo);
                                }
                            }
                        }
                    }

                    if (exportInfo.IsExportingType(typeof(AFNotificationRuleSubscriber)))
                    {
                        foreach (var item in Subscribers.CopyToSortedArray())
                        {
                            if (item != null)
                            {
                                if (exportInfo.DefaultValues || !item.IsDefinedByTemplate || item.IsOverridden)
                                {
                                    item.Export(exportInfo);
                                }
                            }
                        }
                    }
                }
            }
        }

        internal override AFObject ImportAddReference(AFImportInfo importInfo, AFIdentity identity, string refName, Guid refID, AFReferenceType refType)
        {
            try
            {
                // Only rule categories are handled here. Other references go to the base class.
                if (identity == AFIdentity.CategoryNotificationRule)
                {
                    // A rule with a template takes its categories from the template, so imported
                    // category references are ignored.
                    if (!this.HasTemplate)
                    {
                        AFCategory category = MyDatabase.NotificationRuleCategories.FindItemInCollection(refName, refID, false, false);
                        // A missing category is created only when the import allows creation and
                        // the name is not empty.
                        if ((category == null) && importInfo.AllowCreate && importInfo.CreateCategories && !String.IsNullOrEmpty(refName))
                        {
                            category = MyDatabase.NotificationRuleCategories.Add(refName);
                        }
                        if (category != null)
                        {
                            Categories.Add(category);
                        }
                        return category;
                    }
                    return null;
                }
            }
            catch (System.Exception ex)
            {
                // A catchable error is reported as progress. If the handler asks to continue, the
                // reference is skipped; otherwise the base handling runs.
                if (AFImportInfo.IsCatchableException(ex))
                {
                    if (importInfo.RaiseProgressEvent(this, ex, true))
                    {
                        return null;
                    }
                }
                else
                {
                    throw;
                }
            }
            return base.ImportAddReference(importInfo, identity, refName, refID, refType);
        }

        /// <summary>
        /// Applies one imported node's values to this rule. The template is set before the fields
        /// it governs, because those setters throw once a template is set.
        /// </summary>
        internal override void ImportNodeUpdate(AFImportInfo importInfo, string newName, IDictionary nodeValues)
        {
            try
            {
                this.Name = newName;

                // Set the references.
                String value;
                value = nodeValues[XML_DESCRIPTION_COL] as String;
                if (value != null)
                {
                    this.Description = value;
                }

                value = nodeValues[XML_CRITERIA_COL] as String;
                if (value != null)
                {
                    this.Criteria = value;
                }

                // In a paste operation, the template link is not changed.
                if (!importInfo.PasteOperation)
                {
                    value = nodeValues[XML_TEMPLATE_COL] as String;
                    if (!String.IsNullOrEmpty(value))
                    {
                        // Fail with error if the template does not exist
                        AFNotificationRuleTemplate template = AFObject.FindObject(value, this.Database) as AFNotificationRuleTemplate;
                        if (template == null)
                        {
                            Exception ex = new ArgumentException(AFSupport.FormatString(Properties.Resources.ERR_IMPORT_NOTIFICATIONRULE_TEMPLATE_NOT_FOUND, value, this.FriendlyName(true, false)));
                            importInfo.RaiseProgressEvent(this, ex, true);
                            return;
                        }

                        // Fail with error if the notification rule's template is not the same as the import template
                        if (importInfo.UseCSV && (Template != null) && !AFSupport.StringCompare(value, this.Template.GetPath(this.Database), true))
                        {
                            Exception ex = new ArgumentException(AFSupport.FormatString(Properties.Resources.ERR_IMPORT_CANT_CHANGE_NOTIFICATIONRULE_TEMPLATE, this.FriendlyName(true, false), value));
                            importInfo.RaiseProgressEvent(this, ex, true);
                            return;
                        }

                        this.Template = template;
                    }
                }

                // For XML imports with new analyses and notifications disabled, the status column
                // is ignored, and new rules are disabled.
                if (importInfo.UseCSV || !importInfo.DisableNewAnalysesAndNotifications)
                {
                    value = nodeValues[XML_STATUS_COL] as String;
                    if (value != null)
                    {
                        try
                        {
                            // Enum names are parsed without case. An unknown name is reported, and
                            // the import continues unless the handler stops it.
                            AFStatus newEnum = (AFStatus)Enum.Parse(typeof(AFStatus), value, true);
                            this.SetStatus(newEnum);
                        }
                        catch (ArgumentException ex)
                        {
                            Exception ex2 = new ArgumentException(AFSupport.FormatString(Properties.Resources.ERR_IMPORT_STATUS_ENUM_NOT_RECOGNIZED, value, this.FriendlyName(true, false)), ex);
                            if (importInfo.RaiseProgressEvent(this, ex2, true))
                            {
                                return;
                            }
                        }
                    }
                }
                else if (importInfo.UseXML && importInfo.DisableNewAnalysesAndNotifications && this.IsNew)
                {
                    this.SetStatus(AFStatus.Disabled);
                }


                value = nodeValues[XML_MULTITRIGGEREVENTOPTION_COL] as String;
                if (value != null)
                {
                    try
                    {
                        AFMultiTriggerEventOption newEnum = (AFMultiTriggerEventOption)Enum.Parse(typeof(AFMultiTriggerEventOption), value, true);
                        this.MultiTriggerEventOption = newEnum;
                    }
                    catch (ArgumentException ex)
                    {
                        Exception ex2 = new ArgumentException(AFSupport.FormatString(Properties.Resources.ERR_IMPORT_MULTITRIGGEREVENTOPTION_ENUM_NOT_RECOGNIZED, value, this.FriendlyName(true, false)), ex);
                        if (importInfo.RaiseProgressEvent(this, ex2, true))
                        {
                            return;
                        }
                    }
                }

                value = nodeValues[XML_DEFAULTDELIVERYFORMATS_COL] as String;
                if (value != null)
                {
                    String[] defaultDeliveryFormatValues = value.Split(';');
                    foreach (String defaultDeliveryFormatValue in defaultDeliveryFormatValues)
                    {
                        if (defaultDeliveryFormatValue.Length > 0)
                        {
                            AFDeliveryFormat deliveryFormat = AFObject.FindObject(defaultDeliveryFormatValue, this) as AFDeliveryFormat;

                            // The delivery format may be a new item, so defer the change.
                            if (deliveryFormat == null)
                            {
                                String errorDescription = AFSupport.FormatString(Properties.Resources.ERR_OBJECT_PATH_NOT_FOUND, value, this.FriendlyName(true, false));
                                AFDeferredChange deferred = new AFDeferredChange(new Object[] { this, errorDescription, XML_DEFAULTDELIVERYFORMATS_COL, defaultDeliveryFormatValue }, (importInfo.ReaderCurrentLineNumber), importInfo.ReaderCurrentPosition);
                                importInfo.AddDeferredChange(deferred);
                            }
                            else
                            {
                                DefaultDeliveryFormats.Add(deliveryFormat);
                            }
                        }
                    }
                }

                value = nodeValues[XML_RESENDINTERVAL_COL] as String;
                if (value != null)
                {
                    this.ResendInterval = TimeSpan.FromSeconds(importInfo.ReadDouble(value));
                }

                value = nodeValues[XML_NONREPETITIONINTERVAL_COL] as String;
                if (value != null)
                {
                    this.NonrepetitionInterval = TimeSpan.FromSeconds(importInfo.ReadDouble(value));
                }

                value = nodeValues[XML_CONTENTEXAMPLE_COL] as String;
                if (!String.IsNullOrEmpty(value))
                {
                    AFObject obj = AFObject.FindObject(value, this.Database);

                    // The content example may be a new item, so defer the change.
                    if (obj == null)
                    {
                        String errorDescription = AFSupport.FormatString(Properties.Resources.ERR_OBJECT_PATH_NOT_FOUND, value, this.FriendlyName(true, false));
                        AFDeferredChange deferred = new AFDeferredChange(new Object[] { this, errorDescription, XML_CONTENTEXAMPLE_COL, value }, (importInfo.ReaderCurrentLineNumber), importInfo.ReaderCurrentPosition);
                        importInfo.AddDeferredChange(deferred);
                    }

                    // When the object was not found, obj is null here, which clears the current
                    // example.
                    this.ContentExample = obj;
                }

                if (importInfo.UseCSV)
                {
                    value = nodeValues[CSV_CATEGORIES_COL] as String;
                    if (value != null)
                    {
                        Categories.ImportCategories(importInfo, value);
                    }
                }

                // The reset command runs last, so it undoes any overrides this same row has just
                // applied.
                value = nodeValues[XML_RESETRULE_COL] as String;
                if (String.Equals(value, Properties.NonTranslatable.IMPORT_CSV_RESET_TO_TEMPLATE_COMMAND, StringComparison.OrdinalIgnoreCase))
                {
                    this.ResetToTemplate();
                    // The reset is logged, so ImportNodeAdd skips child rows for this rule
                    // afterwards.
                    importInfo.LogResetNotificationRule(this.ID);
                }
            }
            catch (System.Exception ex)
            {
                if (AFImportInfo.IsCatchableException(ex))
                {
                    if (importInfo.RaiseProgressEvent(this, ex, true))
                    {
                        return;
                    }
                }
                else
                {
                    throw;
                }
            }
        }

        internal override AFObject ImportNodeAdd(AFImportInfo importInfo, AFIdentity identity, string childName, Guid childID, IDictionary nodeValues)
        {
            // This notification rule has had been reset
            if (importInfo.HasResetNotificationRule(this.ID))
            {
                AFProgressEventArgs progress = new AFProgressEventArgs(AFProgressStatus.InProgress, identity, this.ID, AFSupport.FormatString(Properties.Resources.MSG_IMPORT_UPDATE_SKIPPING_RESET, Properties.Resources.ResourceManager.GetString("ENUM_AFIdentity_" + identity.ToString()), childName));
                importInfo.RaiseProgressEvent(this, progress);
                return null;
            }
            else
            {
                if (childID == Guid.Empty)
                {
                    // A child without an ID gets a new one, generated for its identity type.
                    childID = NewGuid(this, identity);
                }
            }

            switch (identity)
            {
                case AFIdentity.DeliveryFormat:
                    {
                        AFDeliveryFormat deliveryFormat = DeliveryFormats.AddImportItem(childID, childName);
                        if (deliveryFormat != null)
                        {
                            deliveryFormat.ImportNodeUpdate(importInfo, childName, nodeValues);
                        }
                        return deliveryFormat;
                    }
                case AFIdentity.NotificationRuleSubscriber:
                    {
                        // Subscribers are matched by name. A missing subscriber is created from a
                        // contact template, looked up by the template column or else by the
                        // child's name.
                        AFNotificationRuleSubscriber sub = Subscribers[childName];

                        // If it did not exist by name then add it from the contact template
                        if (sub == null)
                        {
                            // Use the template name if provided, otherwise the child name is the contact template name.
                            AFNotificationContactTemplate contactTemplate = null;
                            String tempName = nodeValues[XML_TEMPLATE_COL] as String;
                            if (!String.IsNullOrEmpty(tempName))
                            {
                                contactTemplate = this.PISystem.NotificationContactTemplates[tempName];
                            }
                            else
                            {
                                contactTemplate = this.PISystem.NotificationContactTemplates[childName];
                            }

                            if (contactTemplate == null)
                            {
                                Exception ex1 = new ArgumentException(AFSupport.FormatString(Properties.Resources.ERR_IMPORT_NOTIFICATION_CONTACT_TEMPLATE_NOT_FOUND_CANNOT_ADD_SUBSCRIBER, tempName, childName, this.FriendlyName(true, false)));
                                importInfo.RaiseProgressEvent(this, ex1, true);
                                return null;
                            }
                            else
                            {
                                sub = Subscribers.Add(contactTemplate);
                            }
                        }

                        // Only load if found or created new subscriber
                        if (sub != null)
                        {
                            sub.ImportNodeUpdate(importInfo, childName, nodeValues);
                        }

                        return sub;
                    }
            }

            return base.ImportNodeAdd(importInfo, identity, childName, childID, nodeValues);
        }

        /// <summary>
        /// Retries a deferred change. Returning false leaves it unresolved. The layout of the array
        /// matches what ImportNodeUpdate stored.
        /// </summary>
        internal override bool ImportDeferred(AFImportInfo importInfo, Object[] deferredChanges)
        {
            String attributeName = deferredChanges[2] as String;
            String attributeValue = deferredChanges[3] as String;
            if (attributeName == XML_CONTENTEXAMPLE_COL)
            {
                AFObject example = AFObject.FindObject(attributeValue, Database);
                if (example == null)
                {
                    return false;
                }

                ContentExample = example;
                return true;
            }
            if (attributeName == XML_DEFAULTDELIVERYFORMATS_COL)
            {
                AFDeliveryFormat deliveryFormat = AFObject.FindObject(attributeValue, this) as AFDeliveryFormat;
                if (deliveryFormat == null)
                {
                    return false;
                }

                DefaultDeliveryFormats.Add(deliveryFormat);
                return true;
            }
            return false;
        }

        internal override void ImportRemove(AFImportInfo importInfo, AFObject item)
        {
            switch (item.Identity)
            {
                case AFIdentity.DeliveryFormat:
                    DeliveryFormats.Remove(item as AFDeliveryFormat);
                    break;
                case AFIdentity.NotificationRuleSubscriber:
                    Subscribers.Remove(item as AFNotificationRuleSubscriber);
                    break;
                default:
                    base.ImportRemove(importInfo, item);
                    break;
            }
        }

        #endregion

        #region Serialization Csv Helper Methods

        /// <summary>
        /// The rule's CSV columns, followed by the delivery format and subscriber columns, so a
        /// single sheet can hold all three.
        /// </summary>
        internal static AFCsvColumns GetCsvColumns()
        {
            AFCsvColumns cols = GetStandardCsvColumns(true);
            if (cols == null)
            {
                cols = new AFCsvColumns();
            }

            if (cols != null)
            {
                cols.Add(new AFCsvColumn(false, String.Empty, XML_DESCRIPTION_COL, Properties.Resources.CSVCOL_DESC_DESCRIPTION, typeof(AFNotificationRule), typeof(String)));
                cols.Add(new AFCsvColumn(false, String.Empty, XML_TEMPLATE_COL, Properties.Resources.CSVCOL_DESC_TEMPLATE, typeof(AFNotificationRule), typeof(AFNotificationRuleTemplate)));
                cols.Add(new AFCsvColumn(false, String.Empty, XML_RESETRULE_COL, Properties.Resources.CSVCOL_DESC_RESETRULE, typeof(AFNotificationRule), typeof(String)));
                cols.Add(new AFCsvColumn(false, String.Empty, XML_STATUS_COL, Properties.Resources.CSVCOL_DESC_NOTIFRULE_STATUS, typeof(AFNotificationRule), typeof(AFStatus)));
                cols.Add(new AFCsvColumn(false, String.Empty, XML_MULTITRIGGEREVENTOPTION_COL, Properties.Resources.CSVCOL_DESC_NOTIFRULE_MULTITRIGGEREVENTOPTION, typeof(AFNotificationRule), typeof(AFMultiTriggerEventOption)));
                cols.Add(new AFCsvColumn(false, String.Empty, XML_RESENDINTERVAL_COL, Properties.Resources.CSVCOL_DESC_NOTIFRULE_RESENDINTERVAL, typeof(AFNotificationRule), typeof(Double)));
                cols.Add(new AFCsvColumn(false, String.Empty, XML_NONREPETITIONINTERVAL_COL, Properties.Resources.CSVCOL_DESC_NOTIFRULE_NONREPETITIONINTERVAL, typeof(AFNotificationRule), typeof(Double)));
                cols.Add(new AFCsvColumn(false, String.Empty, XML_CRITERIA_COL, Properties.Resources.CSVCOL_DESC_NOTIFRULE_CRITERIA, typeof(AFNotificationRule), typeof(String)));
                cols.Add(new AFCsvColumn(false, String.Empty, XML_CONTENTEXAMPLE_COL, Properties.Resources.CSVCOL_DESC_NOTIFRULE_CONTENTEXAMPLE, typeof(AFNotificationRule), typeof(AFObject)));
                cols.Add(new AFCsvColumn(false, String.Empty, XML_DEFAULTDELIVERYFORMATS_COL, Properties.Resources.CSVCOL_DESC_NOTIFRULE_DEFAULTDELIVERYFORMATS, typeof(AFNotificationRule), typeof(AFDeliveryFormats)));
                cols.Add(new AFCsvColumn(false, String.Empty, CSV_CREATIONDATE_COL, Properties.Resources.CSVCOL_DESC_CREATIONDATE, typeof(AFNotificationRule), typeof(AFTime)));
                cols.Add(new AFCsvColumn(false, String.Empty, CSV_MODIFYDATE_COL, Properties.Resources.CSVCOL_DESC_MODIFYDATE, typeof(AFNotificationRule), typeof(AFTime)));
                cols.AddRange(AFDeliveryFormat.GetCsvColumns());
                cols.AddRange(AFNotificationRuleSubscriber.GetCsvColumns(false));
                cols.SetType(typeof(AFNotificationRule));
            }

            return cols;
        }

        #endregion

        #region Target Values not updated by events

        /// <summary>
        /// These target members are maintained directly, not through change events.
        /// </summary>
        internal Guid TargetID
        {
            get
            {
                object targetOrID = _targetOrID;
                if (targetOrID is Guid)
                {
                    return (Guid)targetOrID;
                }

                return (targetOrID as AFObject)?.ID ?? Guid.Empty;
            }

            // The private setter follows the same rules as TemplateID: Empty clears the target,
            // and an equal ID keeps the resolved instance.
            private set
            {
                // We only support the following values:
                // Guid.Empty which clears this object of the element
                // A new ID for a element 
                if (value == Guid.Empty)
                {
                    _targetOrID = null;
                }
                else
                {
                    if (TargetID != value)
                    {
                        _targetOrID = value;
                    }
                }
            }
        }

        internal AFElement GetTarget(bool inLoad)
        {
            if (!inLoad)
            {
                LoadHeader(true);
            }

            return LoadTarget(inLoad);
        }

        /// <summary>
        /// Returns the cached element while it is still valid. Otherwise, it looks the element up
        /// by Guid at this rule's query date. A deleted or out-of-date instance falls back to its
        /// Guid.
        /// </summary>
        private AFElement LoadTarget(bool inLoad)
        {
            AFElement newInstance = _targetOrID as AFElement;

            // Verify the instance is not out of sync
            if (!inLoad && (newInstance != null))
            {
                if (newInstance.IsDeleted || (AFVersion.GetQueryDate(newInstance) != AFVersion.GetQueryDate(this)))
                {
                    _targetOrID = newInstance.ID;
                    newInstance = null;
                }
            }

            if (newInstance != null)
            {
                return newInstance;
            }

            // If it is a Guid then we have not successfully loaded our target.
            if (_targetOrID is Guid)
            {
                Guid id = (Guid)_targetOrID;

                AFTime queryDate = AFVersion.GetQueryDate(this);
                newInstance = AFElement.FindElement(this.PISystem, id, queryDate);

                // A failed lookup stores null, so the target ID is lost from memory until the
                // header is reloaded.
                _targetOrID = newInstance;
            }

            return newInstance;
        }

        /// <summary>
        /// Binds the rule to a new target element. It checks that the element matches the
        /// template's target type, optionally adds the rule to the element's collection, and
        /// detaches the rule from origTarget.
        /// </summary>
        internal void SetTarget(object newTarget, object origTarget = null, bool addToNotificationRules = false, bool checkOut = false)
        {
            // An event batch is only started together with a check out. Otherwise the caller
            // already owns the batch.
            bool revertCulture = checkOut ? InitEventItems() : false;

            try
            {
                if (checkOut)
                {
                    AutoCheckOut(null, false, true, true, true);
                }

                // Validate that this is a correct element
                if (newTarget != null)
                {
                    AFElement element = newTarget as AFElement;

                    if (element != null)
                    {
                        // Validate that the notification target is correct
                        if ((Template != null) && (Template.Target != null) && !element.IsTypeOf(this.Template.Target))
                        {
                            throw new ArgumentException(AFSupport.FormatString(Properties.Resources.ERR_INVALID_TARGET, element.FriendlyName(true, false), this.Template.Target.FriendlyName(true, false), this.FriendlyName(true, false)));
                        }

                        if (addToNotificationRules)
                        {
                            // A new sandbox element has its rules loaded first, so the
                            // duplicate-name check below sees them.
                            if (element.AFTransactable.IsNewInSandbox && !element.IsNotificationRulesLoaded)
                            {
                                element.LoadNotificationRules();
                            }

                            // The below call to AddNotificationRule will not check if we are already in the collection.
                            if (element.IsNotificationRulesLoaded && element.NotificationRules.Contains(Name))
                            {
                                throw new InvalidOperationException(AFSupport.FormatString(Properties.Resources.ERR_ALREADY_EXISTS, this));
                            }
                        }
                        _targetOrID = element;
                        // If we are new with no database set, then add our self to the same database as our target.
                        if (IsNew && (Database == null) && (element.Database != null))
                        {
                            // A new rule with no database adopts the target's database.
                            element.Database.AddNewObject<AFNotificationRule>(addToNotificationRules ? element.NotificationRules : null, this);
                        }

                        element.AddNotificationRule(this, addToNotificationRules);
                    }
                    else
                    {
                        AFObject obj = newTarget as AFObject;
                        throw new InvalidOperationException(AFSupport.FormatString(Properties.Resources.ERR_UNSUPPORTED_TARGET, (obj != null) ? obj.FriendlyName(true, false) : newTarget.ToString(), this.FriendlyName(true, false)));
                    }
                }
                else
                {
                    // Allow target to be null to free up any memory and reset what we think is the target.
                    _targetOrID = null;
                }

                if (origTarget != null)
                {
                    // The old target is detached last, after the new link has succeeded.
                    AFElement element = origTarget as AFElement;
                    if (element != null)
                    {
                        element.RemoveNotificationRule(this, true);
                    }
                }

            }
            finally
            {
                RaiseEventItems(revertCulture);
            }
        }

        #endregion Target Values not updated by events

        #region InitializeSubCollection

        /// <summary>
        /// Applies the template's categories and subscribers, and optionally server data, to the
        /// sub collections. It returns true if the subscriber data changed.
        /// </summary>
        private bool InitializeSubCollections(AFNotificationRuleTemplate template, dcNotificationRule data, AFCollectionMode mode)
        {
            bool dataChanged = false;

            if ((template != null) && !template.IsDeleted)
            {
                // Create the Categories
                template.CreateCategories(Categories);

                // If new, enable it when the template says so
                if (this.IsNew && template.CreateEnabled)
                {
                    _status = AFStatus.Enabled;
                }
            }

            // The template property is read here, not the parameter, so the existing template link
            // decides the mode.
            if (this.Template != null)
            {
                // Change the mode so the items in the loaded collection are 
                // set to be 'not defined' because the template is
                mode = mode | AFCollectionMode.NotDefinedByTemplate;
            }

            if (CreateSubscribers(template?.Subscribers, data, mode))
            {
                SetBool(ref dataChanged);
            }

            return dataChanged;
        }

        /// <summary>
        /// Puts the inherited subscribers first, in template order, and the rule's own subscribers
        /// after them. It returns true if loading the data changed anything.
        /// </summary>
        private bool CreateSubscribers(AFNotificationRuleSubscribers templateItems, dcNotificationRule data, AFCollectionMode mode)
        {
            // Create the new items with correct ordering
            int count = templateItems?.Count ?? -1;
            if (count > -1)
            {
                // The order here will be correct
                for (int i = 0; i < count; i++)
                {
                    AFNotificationRuleSubscriber template = templateItems[i];
                    // Subscribers are matched by ID, so a subscriber renamed on the template is
                    // still recognised.
                    AFNotificationRuleSubscriber current = _subscribers[template.ID];

                    // Find it by ID in order to inherit name changes
                    if (current == null)
                    {
                        _subscribers.InsertItem(null, i, new AFNotificationRuleSubscriber(_subscribers, template), (int)AFCollectionMode.InLoad, null);
                    }
                    else
                    {
                        // Move it into its correct place
                        int currentIdx = _subscribers.IndexOf(current);
                        if (currentIdx != i)
                        {
                            _subscribers.Swap(i, currentIdx, mode);
                        }

                        // Propagate down the change
                        current.CreateSubscribers(current.SubscriberDefinedOnTemplate, true);
                    }
                }

                // Remove any inherited items we have that were not in our template
                while (count < _subscribers.Count)
                {
                    AFNotificationRuleSubscriber current = _subscribers[count];

                    // If the item is not inherited then all of the remaining items are not inherited by definition
                    if (!current.IsDefinedByTemplate)
                    {
                        break;
                    }

                    // If not removed because it has been overwritten then we are done as well
                    if (!_subscribers.RemoveItemInternal(current, AFCollectionMode.InLoad | AFCollectionMode.Loaded))
                    {
                        break;
                    }
                }
            }

            dcNotificationRuleSubscriber[] dcDataArray = data?.ParentSubscribers.Values.OrderBy(s => s.Order).ToArray();

            // If we have found some dynamic data items then adjust them for proper order
            if ((dcDataArray?.Length ?? -1) > 0)
            {
                // The rule's own items are renumbered after the inherited ones. Example: with 3
                // inherited items, own orders 0 and 1 become 3 and 4.
                if (dcDataArray[0].Order < count)
                {
                    // Reorder the rest to sort correctly
                    for (int i = 0; i < dcDataArray.Length; i++)
                    {
                        dcDataArray[i].Order = count + i;
                    }
                }
            }

            bool dataChanged = false;
            if (data != null)
            {
                dataChanged = _subscribers.Load(data, dcDataArray, mode);
            }

            // Runs whether or not data was loaded, so the subscribers' delivery channels match the
            // current formats.
            _subscribers.UpdateDeliveryChannel();
            return dataChanged;
        }

        /// <summary>
        /// Sends one status update for a system's rules. If the call fails, every rule gets the
        /// error and none changes locally. Otherwise, each rule's cached status is updated.
        /// </summary>
        private static void RemoteSetStatus(PISystem system, AFStatus newStatus, List<AFNotificationRule> sysNotifications, ref AFErrors<AFNotificationRule> errors)
        {
            bool skip = false;
            try
            {
                List<dcObjectIdentity> idList = new List<dcObjectIdentity>(sysNotifications.Count);
                foreach (AFNotificationRule item in sysNotifications)
                {
                    // New rules are updated locally but are not in the server request.
                    if (!item.IsNew)
                    {
                        idList.Add(new dcObjectIdentity(item));
                    }
                }

                using (AFSerialProxy proxy = system.GetProxy(false))
                {
                    proxy.SetStatuses(idList.ToArray(), newStatus, null);
                }
            }
            catch (Exception ex)
            {
                skip = true;
                if (errors == null)
                {
                    errors = new AFErrors<AFNotificationRule>();
                }

                foreach (AFNotificationRule item in sysNotifications)
                {
                    errors.AddError(item, ex);
                }
            }

            if (!skip)
            {
                foreach (AFNotificationRule item in sysNotifications)
                {
                    try
                    {
                        item._status = newStatus;
                        item.AddValueChangedEvent();
                    }
                    catch (Exception ex)
                    {
                        if (errors == null)
                        {
                            errors = new AFErrors<AFNotificationRule>();
                        }

                        errors.AddError(item, ex);
                    }
                }
            }
        }

        #endregion InitializeSubCollection

        #region Load from data

        /// <summary>
        /// Returns the cached rule, updating its header if the given data is newer, or else creates
        /// it. For reference collections with only a bare header, the full rule is fetched first so
        /// the cache holds it.
        /// </summary>
        internal static AFNotificationRule CreateLoadItem(PISystem system, AFDatabase database, AFCollection parentCollection, IdcObjectData data, IdcObjectHeader header, AFCollectionType collType, AFTime queryDate)
        {
            // When we don't have a header object, we always query the notification rule because we can't load the header
            if ((header is dcNotificationRuleHeader) == false && AFSDKExtension.IsFlagSet(collType, AFCollectionType.RefCollection))
            {
                // The return value is not used. The call is made so that the FindObject lookup
                // below finds the rule in the cache.
                FindNotificationRule(system, header.UniqueID, queryDate);
            }

            AFNotificationRule item = system.Manager.NotificationRules.FindObject(queryDate, header.UniqueID, true);

            if (item != null)
            {
                // Reload header data only if this object is newer than the cached object
                item.UpdateHeaderIfNewer(data, header);
                return item;
            }
            else
            {
                item = Create(system, database, parentCollection, data, header, queryDate);
                return item;
            }
        }

        /// <summary>
        /// Copies the header fields into the rule and reports whether any of them changed. The
        /// rule's own intervals and trigger option are copied only when the rule has no template.
        /// </summary>
        internal override bool UpdateHeaderImplementation(IdcObjectData data, IdcObjectHeader header)
        {
            bool dataChanged = base.UpdateHeaderImplementation(data, header);
            dcNotificationRuleHeader notificationHeader = header as dcNotificationRuleHeader;

            if (notificationHeader != null)
            {
                // If Template ID is different, remove the items of the old template
                if (TemplateID != notificationHeader.TemplateID)
                {
                    if (_templateOrID is AFNotificationRuleTemplate)
                    {
                        if ((_categories != null) && _categories.IsLoaded)
                        {
                            _categories.RemoveTemplateItems(false);
                        }
                        if ((_subscribers != null) && _subscribers.IsLoaded)
                        {
                            _subscribers.RemoveTemplateItems(false);
                        }
                        if ((_deliveryFormats != null) && _deliveryFormats.IsLoaded)
                        {
                            _deliveryFormats.RemoveTemplateItems(false);
                        }
                    }

                    SetBool(ref dataChanged);
                    this.TemplateID = notificationHeader.TemplateID;
                }

                // Set the Target
                if (TargetID != notificationHeader.TargetID)
                {
                    SetBool(ref dataChanged);
                    TargetID = notificationHeader.TargetID;
                }

                // Strings are compared without case, so a difference only in case is not taken as
                // a change.
                if (!AFSupport.StringCompare(_description, notificationHeader.Description, true))
                {
                    SetBool(ref dataChanged);
                    _description = notificationHeader.Description;
                }

                if (this.AutoCreated != notificationHeader.AutoCreated)
                {
                    SetBool(ref dataChanged);
                    this.AutoCreated = notificationHeader.AutoCreated;
                }

                if (!AFSupport.StringCompare(_categoriesString, notificationHeader.CategoriesString, true))
                {
                    SetBool(ref dataChanged);
                    _categoriesString = notificationHeader.CategoriesString;
                }

                if (!AFSupport.StringCompare(_criteria, notificationHeader.Criteria, true))
                {
                    SetBool(ref dataChanged);
                    _criteria = notificationHeader.Criteria;
                }

                if (_status != notificationHeader.AFStatus)
                {
                    SetBool(ref dataChanged);
                    _status = notificationHeader.AFStatus;
                }

                if (this.ContentExampleID != notificationHeader.ContentExampleID)
                {
                    SetBool(ref dataChanged);
                    this.ContentExampleID = notificationHeader.ContentExampleID;
                    this.ContentExampleType = (AFIdentity)notificationHeader.ContentExampleType;
                }

                // Rules with a template receive -1 sentinels for these fields, which must not
                // overwrite the rule's own values.
                if (!HasTemplate)
                {
                    if (_resendInterval.Ticks != notificationHeader.ResendInterval)
                    {
                        _resendInterval = new TimeSpan(notificationHeader.ResendInterval);
                        SetBool(ref dataChanged);
                    }

                    if (_nonrepetitionInterval.Ticks != notificationHeader.NonrepetitionInterval)
                    {
                        _nonrepetitionInterval = new TimeSpan(notificationHeader.NonrepetitionInterval);
                        SetBool(ref dataChanged);
                    }

                    if ((short)_multiTriggerEventOption != notificationHeader.MultiTriggerEventOption)
                    {
                        SetBool(ref dataChanged);
                        _multiTriggerEventOption = (AFMultiTriggerEventOption)notificationHeader.MultiTriggerEventOption;
                    }
                }
            }

            // Security and check-out information are refreshed on every header update, even when
            // no data field changed.
            _security.UpdateSecurityInfo(header as IdcSecurityHeader);
            _transactable.UpdateCheckOutInfo(header as IdcCheckOutInfoHeader);

            return dataChanged;
        }

        /// <summary>
        /// Applies full server data. Re-entrant calls are ignored through StartUpdateInProgress.
        /// Categories and delivery formats load before the subscribers, which refer to the formats.
        /// </summary>
        internal override bool UpdateData(IdcObjectData data, IdcObjectHeader header, bool raiseEvents, bool inLoad)
        {
            bool dataChanged = false;

            if (AFTransactable.StartUpdateInProgress())
            {
                try
                {
                    dataChanged = base.UpdateData(data, header, raiseEvents, inLoad);

                    dcNotificationRule fullData = data as dcNotificationRule;

                    // Make sure sub collections are initialized
                    CreateSubCollections();

                    // Set the categories
                    AFCollectionMode notifierMode = AFCollection.AddRaiseEventsAndInLoad(AFCollectionMode.Reference, raiseEvents, inLoad);
                    // fullData is used here without a null check, unlike the calls that follow.
                    if (_categories.Load(data, fullData.CategoriesNotification, notifierMode))
                    {
                        SetBool(ref dataChanged);
                    }

                    // Set the delivery formats, this needs to occur before the subscribers are loaded.
                    if (_deliveryFormats.Load(data, fullData?.DeliveryFormats, notifierMode))
                    {
                        SetBool(ref dataChanged);
                    }

                    // Next initalize subscribers
                    if (InitializeSubCollections(GetTemplate(inLoad, true), fullData, notifierMode))
                    {
                        SetBool(ref dataChanged);
                    }

                    if (_defaultDeliveryFormats.Load(fullData?.DefaultDeliveryFormats))
                    {
                        SetBool(ref dataChanged);
                    }
                }
                finally
                {
                    AFTransactable.FinishUpdateInProgress();
                }
            }
            return dataChanged;
        }

        #endregion Load from data

        #region GetChanges

        // Retrieve the changes from this NotificationRule to be submitted to the server.
        internal override void GetChanges(IdcObjectData changes, IdcObjectHeader header, AFCollection parentCollection = null, int idx = 0)
        {
            base.GetChanges(changes, header, parentCollection, idx);

            dcNotificationRuleHeader notificationHeader = header as dcNotificationRuleHeader;

            // Say we are sending header data
            notificationHeader.AFStatus = _status;
            notificationHeader.AutoCreated = AutoCreated;
            notificationHeader.CategoriesString = _categoriesString;
            notificationHeader.DatabaseID = this.Database.ID;
            notificationHeader.Description = _description;
            notificationHeader.TemplateID = this.TemplateID;
            notificationHeader.TargetID = this.TargetID;
            // The target's version is sent alongside its ID, or Guid.Empty when there is no
            // target.
            notificationHeader.TargetVersionId = GetTarget(true)?.AFVersion?.VersionID ?? Guid.Empty;

            // Do not overwrite owned data if this object is defined by a template.
            notificationHeader.Criteria = (HasTemplate ? String.Empty : _criteria);
            notificationHeader.NonrepetitionInterval = (HasTemplate ? -1L : _nonrepetitionInterval.Ticks);
            notificationHeader.ResendInterval = (HasTemplate ? -1L : _resendInterval.Ticks);
            notificationHeader.MultiTriggerEventOption = (short)(HasTemplate ? -1 : (short)_multiTriggerEventOption);
            // The content example is sent only when the rule owns it and it differs from the value
            // already in the header.
            if (!HasTemplate && (this.ContentExampleID != notificationHeader.ContentExampleID))
            {
                notificationHeader.ContentExampleID = this.ContentExampleID;
                notificationHeader.ContentExampleType = (byte)this.ContentExampleType;
            }

            // Sub-collection changes are gathered only for rules that are not deleted. A deleted
            // rule sends only its header.
            if (!IsDeleted)
            {
                dcNotificationRule fullData = changes as dcNotificationRule;

                _categories.GetChanges(fullData, notificationHeader);
                _subscribers.GetChanges(fullData, notificationHeader);
                _deliveryFormats.GetChanges(fullData, notificationHeader);

                // Update the categories string along with the changes item.
                _categoriesString = AFCategory.BuildCategoryString(fullData.CategoriesStringList);

                notificationHeader.CategoriesString = _categoriesString;

                fullData.CategoriesNotification = fullData.CategoriesNotificationRuleList.ToArray();
                fullData.Subscribers = fullData.SubscribersList.ToArray();
                fullData.DeliveryFormats = fullData.DeliveryFormatsList.ToArray();
                fullData.DefaultDeliveryFormats = _defaultDeliveryFormats?.ToGuidArray();
            }
        }

        #endregion GetChanges

        #region DataTransfer

        // Takes a list of individual dcNotificationRule items and saves the changes to the server.
        internal static void RemoteSaveNotificationRule(bool checkIn, AFDatabase database, dcNotificationRule[] changes, dcObjectIdentity[] deletedIdentities)
        {
            int[] newDataIDs;
            long[] newAFVersionIds;
            DateTime newUtcRestoreTime;

            using (AFSerialProxy proxy = database.GetProxy(false))
            {
                newDataIDs = proxy.SaveNotificationRule(checkIn, changes, deletedIdentities, out newAFVersionIds, out newUtcRestoreTime);
            }

            // Update the objects in the active AFObject cache to match the cache of the server
            AFObject.UpdateChangedObjects(database.PISystem, checkIn, false, changes, deletedIdentities, newDataIDs, newAFVersionIds, newUtcRestoreTime);
        }

        /// <summary>
        /// Fetches full data, optionally checking the rule out. A null reply means the rule is
        /// gone, so it is marked deleted, removed from the cache, and reported as changed.
        /// </summary>
        internal override bool RemoteUpdateData(bool checkOut, bool raiseEvents, bool inLoad, out bool alreadyCheckedOut)
        {
            dcNotificationRule fullData;
            using (AFSerialProxy proxy = GetProxy(false))
            {
                fullData = proxy.GetNotificationRule(this.ID, this.GetMyName(), checkOut, out alreadyCheckedOut);
            }

            if (fullData != null)
            {
                return UpdateData(fullData, fullData.Header, raiseEvents, inLoad);
            }
            else
            {
                if (AFETWTrace.IsCacheVerboseEnabled)
                {
                    AFETWTrace.Write(Properties.NonTranslatable.ETW_ATTEMPT_LOAD_DELETED_OBJECT, this);
                }

                IsDeleted = true;
                this.PISystem.Manager.NotificationRules.RemoveObject(this, true);
                AddChangedEvent(AFChangeAction.Delete);
                return true;
            }
        }

        /// <summary>
        /// Adds the objects this rule references (template, loaded categories, target, example and
        /// contact templates) so that new ones are saved before it. Each is resolved with inLoad
        /// set, so no load is triggered.
        /// </summary>
        internal override void RemoteAddReferencedObjects(AFProcessChangesList changesList)
        {
            // get the parent referenced items.
            base.RemoteAddReferencedObjects(changesList);

            // Add this objects references
            changesList.AddReferenceIfNew(GetTemplate(true));

            var enumer = Categories.GetLoadedObjectsEnumerator();
            while (enumer.MoveNext())
            {
                changesList.AddReferenceIfNew(enumer.Current);
            }

            changesList.AddReferenceIfNew(GetTarget(true));
            changesList.AddReferenceIfNew(GetContentExample(true));
            Subscribers.AddReferencedContactTemplates(changesList);
        }

        #endregion DataTransfer

        #region Header Only Functions

        /// <summary>
        /// Returns a header-only rule from the cache or from one header request, at the database's
        /// query date. Deleted and missing rules give null.
        /// </summary>
        internal static AFNotificationRule FindNotificationRuleHeaderOnly(AFDatabase database, Guid id)
        {
            CheckNullOrDeleted("database", database);
            PISystem system = database.PISystem;
            AFTime queryDate = database.QueryDate;

            AFNotificationRule notification = system.Manager.NotificationRules.FindObject(queryDate, id, true);

            if (notification == null)
            {
                dcNotificationRuleHeader[] dcData;
                using (AFSerialProxy proxy = database.GetProxy(false))
                {
                    dcData = proxy.GetNotificationRuleHeaders(new Guid[] { id });
                }

                // The header is checked for null because the server may return a null entry for a
                // missing rule.
                if ((dcData != null) && (dcData.Length > 0) && (dcData[0] != null))
                {
                    notification = CreateLoadItem(system, database, null, null, dcData[0], AFCollectionType.NoAutoCheckOutUserDefined, queryDate);
                }
            }

            if ((notification != null) && !notification.IsDeleted)
            {
                return notification;
            }
            return null;
        }

        #endregion
    }
}
