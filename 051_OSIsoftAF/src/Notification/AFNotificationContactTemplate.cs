using System;
using System.Collections;
using System.Collections.Generic;
using System.ComponentModel;
using System.Diagnostics;
using System.Linq;
using System.Security.Permissions;
using System.Threading;
using System.Xml;
using OSIsoft.AF;
using OSIsoft.AF.Asset;
using OSIsoft.AF.Diagnostics;
using OSIsoft.AF.PI;
using OSIsoft.AF.Time;
using OSIsoft.AF.Service;
using OSIsoft.AF.Support;
using OSIsoft.AF.Search;
using OSIsoft.AF.Notification;
using p = OSIsoft.AF.Properties;
using pnt = OSIsoft.AF.Properties.NonTranslatable;

namespace OSIsoft.AF.Notification
{
    /// <summary>
    /// Represents a notification contact template. Inherits from <see cref="AFObject" />.
    /// </summary>
    [Serializable()]
    public sealed class AFNotificationContactTemplate : AFObject, IAFNamedObject, IAFObjectDescription, IAFNotificationContact, IAFTransactable, IAFChangedEvent, IAFSecurable, System.IComparable<AFNotificationContactTemplate>
    {
        #region Fields

        private string _description;
        private Guid _contactID;
        private AFNotificationContactType _contactType;
        private bool _available;
        private TimeSpan _retryInterval;
        private TimeSpan _escalationTimeout;
        private int _maximumRetries;
        private bool _notifyWhenInstanceEnded;
        private int _minAcknowledgements;
        private Guid _deliveryChannelID;
        private string _configString;
        private bool _hasChildContacts;
        private bool _isInternal;
        private readonly AFTransactable _transactable;
        private readonly AFSecurity _security;

        private AFPlugIn _deliveryChannelPlugIn;
        private AFDeliveryChannel _deliveryChannel;
        private AFContact _contact;
        private AFNotificationContactTemplates _notificationContactTemplates;

        private bool _isLoadingDeliveryChannel;

        // Strings used to save properties in XML and CSV format.
        private const string XML_DESCRIPTION_COL = "Description";
        // ContactID is internal, since the contact may not have been loaded when calling export functions.
        internal const string XML_CONTACT_COL = "Contact";
        internal const string XML_CONTACTID_COL = "ContactID";
        private const string XML_TYPEOFCONTACT_COL = "ContactType";
        private const string XML_AVAILABLE_COL = "Available";
        private const string XML_RETRYINTERVAL_COL = "RetryInterval";
        private const string XML_ESCALATIONTIMEOUT_COL = "EscalationTimeout";
        private const string XML_MAXIMUMRETRIES_COL = "MaximumRetries";
        private const string XML_NOTIFYWHENINSTANCEENDED_COL = "NotifyWhenInstanceEnded";
        private const string XML_MINACKNOWLEDGEMENTS_COL = "MinAcknowledgements";
        private const string XML_ISINTERNAL_COL = "IsInternal";
        private const string XML_DELIVERYCHANNEL_COL = "DeliveryChannel";
        private const string XML_CONFIGSTRING_COL = "ConfigString";
        private const string CSV_CREATIONDATE_COL = "CreationDate";
        private const string CSV_MODIFYDATE_COL = "ModifyDate";

        // 0 if a load is not in progress, 1 if a load is in progress
        private int _loadInProgress;

        #endregion

        #region Internal Properties

        override internal AFIdentity StorageForIdentity
        {
            get { return AFIdentity.NotificationContactTemplate; }
        }

        #endregion

        #region AFNotificationContactTemplate

        internal sealed override AFName StorageForName
        {
            get; set;
        }

        internal override bool StorageForIsDeleted
        {
            get; set;
        }

        internal override AFBasicSecurityRights StorageForBasicSecurityRights
        {
            get; set;
        }

        /// <summary>
        /// Initializes a new instance of the <see cref="AFNotificationContactTemplate"/> class.
        /// </summary>
        /// 
        /// <param name="system">The system to which the notification contact template will belong.</param>
        /// <param name="name">The name of the notification contact template.</param>
        public AFNotificationContactTemplate(PISystem system, string name)
            : this(system, NewGuid("system", system, AFIdentity.NotificationContactTemplate), name, false)
        {
        }

        // private CTOR used by the other CTOR (declared above), and by the Cache.
        private AFNotificationContactTemplate(PISystem system, Guid id, string name, bool inLoad)
            : base(id)
        {
            StorageForName = AFName.Create(this, name, inLoad);

            // The checks run after the name is created. On failure the object is removed from the
            // cache before rethrowing, so it is not left registered there.
            if (!inLoad)  // PISYSTEM, PARENT
            {
                try
                {
                    CheckNullOrDeleted("system", system);
                }
                catch
                {
                    RemoveCachedObject();
                    throw;
                }
            }

            this.PISystem = system;
            _transactable = new AFTransactable(this);
            _security = new AFSecurity(this);

            if (!inLoad)
            {
                // CheckOut needs the PISystem, so it must follow the assignment above.
                CheckOut();   // must be after setting the PISystem
            }

            CreateSubCollections();

            if (!inLoad)
            {
                // Name expansion and validation happen only for new objects. Loaded objects keep
                // the name they were given.
                this.MyName = system.NotificationContactTemplates.ExpandAndValidateName(name, "name", true);
                // ensures correct ordering of contact templates at the system level
                // (the version of Insert that includes the collection type does not do this)
                system.NotificationContactTemplates.Insert(system.NotificationContactTemplates.Count, this);
            }
        }

        //
        // CTOR used by clients (client applications)
        // For use defined, comes with a parent
        //     The input notificationContactTemplate name may contain the AF full path of itself or just name, 
        //     it will pass only name to the helper constructor.
        public AFNotificationContactTemplate(AFContact contact, string name)
            : base(NewGuid("contact", contact, AFIdentity.NotificationContactTemplate))
        {
            StorageForName = AFName.Empty;

            try                             // PISYSTEM, PARENT
            {
                CheckNullOrDeleted("contact", contact);
            }
            catch
            {
                RemoveCachedObject();
                throw;
            }

            var inputNameEmpty = String.IsNullOrEmpty(name);
            // The name counts as the contact's own template when it is empty or starts with the
            // contact name. For example, contact "Ops" with name "Ops Pager" is validated with the
            // last argument false.
            var isContactTemplateItself = inputNameEmpty || contact != null && name.StartsWith(contact.Name, StringComparison.Ordinal);
            // An empty name falls back to the contact's name unchanged.
            string validatedName = inputNameEmpty ? contact.Name : contact.PISystem.NotificationContactTemplates.ExpandAndValidateName(name, "name", !isContactTemplateItself);

            this.PISystem = contact.PISystem;
            _transactable = new AFTransactable(this);
            _security = new AFSecurity(this);

            CheckOut();   // must be after setting the PISystem

            CreateSubCollections();

            // The contact is kept by id only. The Contact getter resolves the object lazily.
            _contactID = contact.ID;

            // Do not use MyName since that will force a load check on the parent.  A new sub-item
            // is defined and does not care wether or not its parent has been loaded.
            SetMyName(validatedName, false, isContactTemplateItself, false);  // do not argue with PI System
            this.PISystem.NotificationContactTemplates.Insert(this.PISystem.NotificationContactTemplates.Count, this);
        }

        internal static AFNotificationContactTemplate Create(AFCollection parentCollection, Guid id, string name, bool skipNameValidation, bool inLoad)
        {
            var item = new AFNotificationContactTemplate(parentCollection, id, name, skipNameValidation, inLoad);
            // The cache may already hold an object with this id. Callers must use the returned
            // instance, which may not be the one just constructed.
            return item.PISystem?.Manager.NotificationContactTemplates.AddObjectOrUseExisting(item) ?? item;
        }

        // This CTOR is for a new object, with a parent collection
        private AFNotificationContactTemplate(AFCollection parentCollection, Guid id, string name, bool skipNameValidation, bool inLoad)
            : base(parentCollection, id)
        {
            StorageForName = AFName.Create(this, name, skipNameValidation);
            _transactable = new AFTransactable(this, inLoad, false);
            _security = new AFSecurity(this);

            if (!inLoad)
            {
                // Checkout happens here only for new items. Items being loaded start checked in.
                CheckOut();        // parent pointers are not valid until after we have been added to the parent collection
                CreateSubCollections();
            }
        }

        //
        // Special case - this is the root item, which is not in any collection
        //
        internal static AFNotificationContactTemplate Create(PISystem system, AFCollection parentCollection, IdcObjectData data, IdcObjectHeader header)
        {
            var dcNotificationContactTemplate = data as dcNotificationContactTemplate;
            var dcNotificationContactTemplateHeader = header as dcNotificationContactTemplateHeader;
            bool fullLoad = dcNotificationContactTemplate != null;
            AFNotificationContactTemplate item;
            if (dcNotificationContactTemplateHeader == null)
            {
                // Without a typed header, only a shell is built from the id and name, in load
                // mode.
                item = new AFNotificationContactTemplate(system, header.UniqueID, header.Name, true);
            }
            else
            {
                item = new AFNotificationContactTemplate(system, dcNotificationContactTemplateHeader, fullLoad);
            }
            if (parentCollection != null)
            {
                item.MyParentCollection = parentCollection;
            }
            // Full data updates both the header and the children. Header-only data leaves the
            // child collection unloaded.
            if (fullLoad)
            {
                item.UpdateData(dcNotificationContactTemplate, header, false, true);
            }
            else
            {
                item.UpdateHeader(null, header);
            }
            // The cached instance is returned when one already exists, so the item built above may
            // be discarded.
            return system.Manager.NotificationContactTemplates.AddObjectOrUseExisting(item);
        }

        // Used by the cache, to create a shell item that is in the cache
        private AFNotificationContactTemplate(PISystem system, dcNotificationContactTemplateHeader header, bool fullLoad)
            : base(header.ID)
        {
            StorageForName = AFName.Create(header.Name);
            
            this.PISystem = system;
            _transactable = new AFTransactable(this, true, fullLoad);
            _security = new AFSecurity(this);
        }

        #endregion

        #region Internal Methods

        internal void Initialize(AFContact contact)
        {
            _contact = contact;
            if (contact != null)
            {
                _contactID = contact.ID;
            }
        }

        private void CreateSubCollections()
        {
            if (_notificationContactTemplates == null)
            {
                _notificationContactTemplates = new AFNotificationContactTemplates(AFCollectionType.RefSubCollection, this);
                // A template known to have no children gets an empty collection marked as loaded,
                // so reading it never goes to the server.
                if (!HasChildren)
                {
                    _notificationContactTemplates.IsLoaded = true;
                }
            }
        }

        private bool StartLoadingDeliveryChannel()
        {
            // This method is used to prevent reentrance of the DeliveryChannel property.
            if (_isLoadingDeliveryChannel)
            {
                return false;
            }

            _isLoadingDeliveryChannel = true;
            return true;
        }

        private void FinishLoadingDeliveryChannel()
        {
            _isLoadingDeliveryChannel = false;
        }

        #endregion

        #region Transactable Events and Methods

        /// <summary>
        /// Occurs when this PI System AF Item changes.
        /// </summary>
        public event EventHandler<AFChangedEventArgs> Changed
        {
            [DebuggerStepThrough]
            add
            {
                _transactable.Changed += value;
                if (AFETWTrace.IsEventsEnabled)
                {
                    _transactable.WriteAddChangedEventHandler(value);
                }
            }
            [DebuggerStepThrough]
            remove
            {
                _transactable.Changed -= value;
                if (AFETWTrace.IsEventsEnabled)
                {
                    _transactable.WriteRemoveChangedEventHandler(value);
                }
            }
        }

        // Note that these properties are required by the IAFTransactable
        // interface.  We do not want to make "AFTransactable" a public base
        // class, so we have to remove the "virtual" status of these properties
        // per Section 10.6.1 of the .NET 2.0 FX CLS 1.0 (ECMA 335) spec.
        // Hence, we have implemented these explicit interfaces. 
        // A side effect of this is that the IAFTransactable interface can not be inherited,
        // and explicit casting is necessary to get to the interface's properties.
        // Also, this is why AFObject can not implement the interface

        internal override AFTransactable AFTransactable
        {
            get { return _transactable; }
        }

        bool IAFTransactable.IsSystemDefined
        {
            get { return _transactable.IsSystemDefined; }
        }

        /// <summary>
        /// Gets a value indicating if this PI AF Database Item is new.
        /// </summary>
        public bool IsNew
        {
            get { return _transactable.IsNew; }
        }

        /// <summary>
        /// Gets a value indicating if this PI AF Database Item is dirty.
        /// </summary>
        public bool IsDirty
        {
            get { return _transactable.IsDirty; }
        }

        AFTime IAFTransactable.CreationDate
        {
            get { return _transactable.CreationDate; }
        }

        AFTime IAFTransactable.ModifyDate
        {
            get { return _transactable.ModifyDate; }
        }

        int IAFTransactable.RevisionNumber
        {
            get { return _transactable.RevisionNumber; }
        }

        /// <summary>
        /// Get the CheckOutInfo associated with this PI AF Database Item.  This property will be null if this item is not checked out.
        /// </summary>
        /// <seealso cref="AFCheckOutInfo" />
        public AFCheckOutInfo CheckOutInfo
        {
            get { return _transactable.CheckOutInfo; }
        }

        /// <overloads>Check in changes that have been made to this PI AF Database Item.</overloads>
        /// <summary>Commit changes that have been done in the scope of this PI AF Database Item.</summary>
        /// <exception cref="AFException">An exception during persistence of this item.</exception> 
        /// <seealso cref="UndoCheckOut(bool)" />
        public void CheckIn()
        {
            _transactable.CheckIn();
        }

        /// <summary>
        /// Make this PI AF object available for changes to be made.
        /// </summary>
        /// 
        /// <returns>True means CheckOut succeeded, False means no action was taken because the object is already checked out.</returns>
        /// 
        /// <exception cref="InvalidOperationException">Can not checkout an object that is dirty.</exception>
        /// <exception cref="OperationCanceledException">There is a pending save on this object in a different thread.</exception>
        /// 
        /// <seealso cref="ApplyChanges()" />
        /// <seealso cref="UndoCheckOut(bool)" />
        public bool CheckOut()
        {
            return _transactable.CheckOut();
        }

        /// <summary>
        /// Cancel all the changes made to the PI AF Item in the scope of this check out operation.
        /// </summary>
        /// 
        /// <param name="force">true to force removal of check out, false to just restore any changes</param>
        /// 
        /// <seealso cref="ApplyChanges()" />
        /// <seealso cref="CheckOut()" />
        public void UndoCheckOut(bool force)
        {
            _transactable.UndoCheckOut(force, null);
        }

        /// <summary>
        /// Make the changes done to this item available for other clients but DO NOT relinquish the item's checked out status.
        /// </summary>
        /// <exception cref="AFException">An exception occurred while persisting the changes.</exception> 
        /// <seealso cref="CheckIn()" />
        public void ApplyChanges()
        {
            _transactable.ApplyChanges();
        }

        /// <summary>
        /// Revert item to stored state.
        /// </summary>
        /// <exception cref="AFException">An exception occurred while refreshing this PI AF Database Item.</exception>
        public void Refresh()
        {
            _transactable.Refresh(false, false);
        }

        internal override void AfterRefresh(bool wasUpdated)
        {
            base.AfterRefresh(wasUpdated);

            if (wasUpdated && PISystem != null)
            {
                RefreshSubscribers(false);
            }
        }

        internal override void AfterApplyChanges(DateTime modifyDate)
        {
            base.AfterApplyChanges(modifyDate);
            RefreshSubscribers(false);
        }

        internal override void AfterCheckIn(bool updateCheckedOutItems, DateTime modifyDate)
        {
            base.AfterCheckIn(updateCheckedOutItems, modifyDate);
            RefreshSubscribers(false);
        }

        internal override void AfterUndoCheckOut(bool databaseLevel, bool updateCheckedOutItems, bool force, object context)
        {
            base.AfterUndoCheckOut(databaseLevel, updateCheckedOutItems, force, context);
            RefreshSubscribers(false);
        }

        private void RefreshSubscribers(bool applyChanges)
        {
            try
            {
                PISystem.Manager.RefreshNotificationRuleSubscribers(this);
            }
            finally
            {
                PISystem.Manager.FinishRefreshTransactableItems(applyChanges, null);
            }
        }

        /// <summary>
        /// Is this notification contact template loaded?
        /// </summary>
        internal bool IsLoaded
        {
            get { return _transactable.IsLoaded; }
        }

        internal override void DeleteNewObject(AFCollectionMode mode)
        {
            base.DeleteNewObject(ParentCollection<AFNotificationContactTemplates>(), mode);
        }

        [DebuggerStepThrough]
        private void LoadHeader(bool checkDeleted)
        {
            _transactable?.LoadHeader(checkDeleted);
        }

        [DebuggerStepThrough]
        private void Load()
        {
            _transactable?.Load();
        }

        internal override void ReloadParents(bool removeReference, object context)
        {
            PISystem?.NotificationContactTemplates.ResetLastCollUpdate();
        }

        #endregion

        #region Security

        internal override AFSecurity AFSecurity
        {
            get { return _security; }
        }

        internal override void LoadSecurity()
        {
            LoadHeader(true);
        }

        /// <summary>
        /// Gets the security information that controls access to this object.
        /// </summary>
        public AFSecurity Security
        {
            [DebuggerStepThrough]
            get
            {
                LoadHeader(true);
                return _security;
            }
        }

        /// <summary>
        /// Gets the security information for the specified security item type.
        /// </summary>
        /// 
        /// <param name="securityItem">The type of item whose security information to retrieve.</param>
        /// 
        /// <returns>The security information for the specified item type.</returns>
        [DebuggerStepThrough]
        public AFSecurity GetSecurity(AFSecurityItem securityItem)
        {
            // Only the Default security item applies to templates; every other value returns
            // null.
            return securityItem != AFSecurityItem.Default ? null : Security;
        }

        #endregion

        #region IComparable<AFNotificationContactTemplate>

        int IComparable<AFNotificationContactTemplate>.CompareTo(AFNotificationContactTemplate other)
        {
            // Null sorts before any template. Names compare with current culture and ignore case.
            return other == null ? 1 : String.Compare(Name, other.Name, StringComparison.CurrentCultureIgnoreCase);
        }

        #endregion

        IAFNamedCollection<IAFNotificationContact> IAFNotificationContact.NotificationContacts
        {
            get { return NotificationContactTemplates; }
        }

        /// <summary>
        /// Templates belong to the system, not to a database, so this is always null.
        /// </summary>
        AFDatabase IAFNotificationContact.Database { get { return null; } }

        #region Public static Methods

        /// <overloads>Bulk check out of AFNotificationContactTemplates.</overloads>
        /// <summary>Check out a group of notification contact template objects by their unique identifiers.</summary>
        /// 
        /// <param name="system">The system containing the notification contact templates.</param>
        /// <param name="ids">A list of notification contact template IDs of the notification contact templates to be checked out.</param>
        /// <param name="queryDate">The <see cref="AFTime" /> used to retrieve old versions of items.  The default is DateTime.Now.</param>
        /// 
        /// <returns>An <see cref="AFNamedCollectionList{T}" />, where T is type <see cref="AFNotificationContactTemplate" />, with the notification contact templates that were checked out. If a notification contact template
        /// could not be checked out, it will be returned in the list but will not have been checked out.</returns>
        /// 
        /// <exception cref="ArgumentNullException"><paramref name="system" /> is null.</exception>
        public static AFNamedCollectionList<AFNotificationContactTemplate> CheckOutNotificationContactTemplates(PISystem system, IList<Guid> ids, object queryDate = null)
        {
            CheckNullOrDeleted("system", system);
            // A null or empty id list returns an empty list with no server call.
            if (ids == null || ids.Count == 0)
            {
                return new AFNamedCollectionList<AFNotificationContactTemplate>(AFIdentity.NotificationContactTemplate, system);
            }
            bool raiseEvents = system.InitEventItems();
            try
            {
                // Servers below this compatibility number have no bulk checkout. Each template is
                // found and checked out one by one instead.
                if (system.ServerCompatibilityNumber < 210000000)
                {
                    AFNamedCollectionList<AFNotificationContactTemplate> tempList = FindNotificationContactTemplates(system, ids.ToArray());
                    foreach (AFNotificationContactTemplate notificationContactTemplate in tempList)
                    {
                        notificationContactTemplate.CheckOut();
                        // When the item ended up checked out by another session, the checkout info
                        // for this thread is updated to false. The item is still returned in the
                        // list.
                        if (!(notificationContactTemplate.CheckOutInfo?.IsCheckedOutThisSession ?? true))
                        {
                            notificationContactTemplate.AFTransactable?.UpdateCheckOutInfoThisThread(false);
                        }
                    }
                    return tempList;
                }

                IdcObjectData[] references;
                using (AFSerialProxy proxy = system.GetProxy(false))
                {
                    references = proxy.GetNotificationContactTemplates(ids.ToArray(), true);
                }
                AFTime queryTime = AFTime.ResolveQueryDate(queryDate);
                var refItems = new AFNamedCollectionList<AFNotificationContactTemplate>(AFIdentity.NotificationContactTemplate, AFCollectionType.NoAutoCheckOutUserDefined, system, references, queryTime);
                AFCache.SponsorCreated(refItems);
                return refItems;
            }
            finally
            {
                // Events queued during the operation are raised even when it throws.
                system.RaiseEventItems(raiseEvents);
            }
        }

        /// <summary>Delete a group of AFNotificationContactTemplates by their unique identifiers.</summary>
        /// 
        /// <param name="system">The system containing the notification contact templates.</param>
        /// <param name="ids">A list of notification contact template IDs of the notification contact templates to be deleted.</param>
        /// 
        /// <exception cref="ArgumentNullException"><paramref name="system" /> is null.</exception>
        /// <exception cref="AFException">An exception occurred while re-serializing or updating the notification contact templates.</exception>
        public static void DeleteNotificationContactTemplates(PISystem system, IList<Guid> ids)
        {
            CheckNullOrDeleted("system", system);
            if (ids == null || ids.Count == 0)
            {
                return;
            }
            bool raiseEvents = system.InitEventItems();
            try
            {
                if (system.ServerCompatibilityNumber < 210000000)
                {
                    AFNamedCollectionList<AFNotificationContactTemplate> tempList = FindNotificationContactTemplates(system, ids.ToArray());
                    List<IAFTransactable> check = new List<IAFTransactable>(tempList.Count);
                    foreach (AFNotificationContactTemplate template in tempList)
                    {
                        // Templates not checked out to this user are force-undone before removal,
                        // so the check-in below can include them. A null CheckOutInfo skips the
                        // undo.
                        if (!(template.CheckOutInfo?.IsCheckedOutToMe ?? true))
                        {
                            template.UndoCheckOut(true);
                        }
                        system.NotificationContactTemplates.Remove(template);
                        check.Add(template);
                    }
                    // On older servers, removal and deletion are committed with one system
                    // check-in.
                    system.CheckIn(check);
                    return;
                }

                using (AFSerialProxy proxy = system.GetProxy(false))
                {
                    proxy.DeleteNotificationContactTemplates(ids.ToArray());
                }

                // This will take care of objects in the PISystem manager cache.                                       
                foreach (Guid id in ids)
                {
                    AFNotificationContactTemplate co = system.Manager.NotificationContactTemplates.FindObject(id, Guid.Empty, true) as AFNotificationContactTemplate;
                    if (co != null && !co.IsDeleted)
                    {
                        // these events get raised when the event list is processed
                        co.AFTransactable.AddChangedEvent(AFChangeAction.Delete, Guid.Empty);
                        // deleting the items raises their own type of change event
                        co.DeleteItem(system, false, true, true, false);
                    }
                }
            }
            finally
            {
                system.RaiseEventItems(raiseEvents);
            }
        }

        /// <overloads>Find a single AFNotificationContactTemplate by its unique identifier.</overloads>
        /// <summary>Find a notification contact template by its unique identifier.</summary>
        /// 
        /// <param name="system">The PI asset server containing the notification contact template.</param>
        /// <param name="id">The notification contact template's unique identifier.</param>
        /// 
        /// <returns>The requested notification contact template, or null if no notification contact template with the specified ID could be found.</returns>
        /// 
        /// <exception cref="ArgumentNullException"><paramref name="system" /> is null.</exception>
        public static AFNotificationContactTemplate FindNotificationContactTemplate(PISystem system, Guid id)
        {
            CheckNullOrDeleted("system", system);
            // The cache is tried first; the server is asked only on a cache miss.
            var requestedObject = system.Manager.NotificationContactTemplates.FindObject(system, id, true) as AFNotificationContactTemplate;
            if (requestedObject == null)  // Not found in PISystem AF Manager cache?  Go to server
            {
                dcNotificationContactTemplate requestedObjectData;
                using (AFSerialProxy proxy = system.GetProxy(false))
                {
                    Boolean fromRecycleBin;
                    requestedObjectData = proxy.GetNotificationContactTemplate(id, null, false, out fromRecycleBin);
                }
                if (requestedObjectData != null)
                {
                    requestedObject = Create(system, null, requestedObjectData, requestedObjectData.Header);
                    AFCache.SponsorCreated(requestedObject);
                }
            }
            // A deleted template is reported as not found.
            return (requestedObject == null || requestedObject.IsDeleted) ? null : requestedObject;
        }

        /// <summary>Find database objects, with an optional sort order.</summary>
        /// 
        /// <param name="system">The system to use for element search.</param>
        /// <param name="query">The search query.</param>
        /// <param name="field">The search field.</param>
        /// <param name="sortField">The field used to sort the results.</param>
        /// <param name="sortOrder">The sorting order.</param>
        /// <param name="maxCount">The maximum number of objects to return.</param>
        /// 
        /// <returns>An <see cref="AFNamedCollectionList{T}" /> with objects which satisfies the search criteria.</returns>
        /// 
        /// <exception cref="ArgumentNullException"><paramref name="system" /> is null.</exception>
        /// <exception cref="ArgumentOutOfRangeException"><paramref name="maxCount" /> is less than or equal to zero.</exception>
        /// <exception cref="ArgumentException"><paramref name="query" /> is null or empty.</exception>
        public static AFNamedCollectionList<AFNotificationContactTemplate> FindNotificationContactTemplates(PISystem system, string query, AFSearchField field, AFSortField sortField, AFSortOrder sortOrder, int maxCount)
        {
            CheckNullOrDeleted("system", system);
            // maxCount must be at least 1.
            if (maxCount <= 0)
            {
                throw new ArgumentOutOfRangeException("maxCount", maxCount, p.Resources.ERR_MUST_BE_GREATER_THAN_ZERO);
            }
            IdcObjectHeader[] configInfos;
            using (AFSerialProxy proxy = system.GetProxy(false))
            {
                configInfos = proxy.FindNotificationContactTemplates(query, field, sortField, sortOrder, maxCount);
            }
            return new AFNamedCollectionList<AFNotificationContactTemplate>(AFIdentity.NotificationContactTemplate, AFCollectionType.NoAutoCheckOutUserDefined, system, configInfos);
        }

        /// <summary>Find AFNotificationContactTemplates by ID.</summary>
        /// 
        /// <param name="system">The system from which to find the notification contact templates.</param>
        /// <param name="ids">A list of notification contact template IDs of the notification contact templates to find.</param>
        /// 
        /// <returns>A list of the notification contact templates with the specified IDs.</returns>
        /// 
        /// <exception cref="ArgumentNullException"><paramref name="system" /> is null.</exception>
        public static AFNamedCollectionList<AFNotificationContactTemplate> FindNotificationContactTemplates(PISystem system, Guid[] ids)
        {
            CheckNullOrDeleted("system", system);
            AFNamedCollectionList<AFNotificationContactTemplate> found = new AFNamedCollectionList<AFNotificationContactTemplate>(AFIdentity.NotificationContactTemplate, system);
            // A null or empty id array returns an empty list with no server call.
            if (ids == null || ids.Length == 0)
            {
                return found;
            }
            // only missing ids contains any entries
            HashSet<Guid> missing = null;
            foreach (Guid id in ids)
            {
                AFNotificationContactTemplate requestedObject = system.Manager.NotificationContactTemplates.FindObject(system, id, true) as AFNotificationContactTemplate;
                if (requestedObject == null)
                {
                    // The set is allocated only when the first id is missing from the cache.
                    LazyCollection.Get(ref missing).Add(id);
                }
                else if (!requestedObject.IsDeleted)
                {
                    found.Add(requestedObject);
                }
            }
            if (!LazyCollection.IsNullOrEmpty(missing))
            {
                Guid[] missingArray = missing.ToArray();
                dcNotificationContactTemplateHeader[] headers;
                using (AFSerialProxy proxy = system.GetProxy(false))
                {
                    headers = proxy.GetNotificationContactTemplateHeaders(missingArray);
                }
                if (headers != null)
                {
                    foreach (dcNotificationContactTemplateHeader header in headers)
                    {
                        // Headers with no ID, or for ids not in the missing set, are skipped.
                        // Removing from the set also ignores duplicate headers.
                        if ((header?.ID ?? Guid.Empty) != Guid.Empty && missing.Remove(header.ID))
                        {
                            // The cache is checked again because another load may have created the
                            // item since the first lookup.
                            AFNotificationContactTemplate notificationContactTemplate = system.Manager.NotificationContactTemplates.FindObject(system, header.ID, true) as AFNotificationContactTemplate;
                            if (notificationContactTemplate == null)
                            {
                                notificationContactTemplate = Create(system, null, null, header);
                            }
                            if (!notificationContactTemplate.IsDeleted)
                            {
                                found.Add(notificationContactTemplate);
                            }
                        }
                    }
                }
            }
            AFCache.SponsorCreated(found);
            return found;
        }

        /// <summary>
        /// Loads AFNotificationContactTemplates from the PI AF server into the specified list.
        /// </summary>
        /// 
        /// <param name="notificationContactTemplates">The list of notification contact templates to load.</param>
        /// 
        /// <exception cref="ArgumentNullException">One or more of the specified notification contact templates is null.</exception>
        public static void LoadNotificationContactTemplates(IList<AFNotificationContactTemplate> notificationContactTemplates)
        {
            if (notificationContactTemplates == null || notificationContactTemplates.Count == 0)
            {
                return;
            }
            // The first entry decides the system that every other entry is checked against, so it
            // must be non-null and belong to a system.
            AFNotificationContactTemplate firstTemplate = notificationContactTemplates[0];
            if (firstTemplate == null)
            {
                throw new ArgumentNullException("notificationContactTemplates[0]");
            }
            if (firstTemplate.PISystem == null)
            {
                throw new ArgumentException(AFSupport.FormatString(p.Resources.ERR_MUST_ADD_TO_COLLECTION, firstTemplate.FriendlyName()), "notificationContactTemplates");
            }
            PISystem system = firstTemplate.PISystem;
            CheckNullOrDeleted("system", system);
            Dictionary<Guid, AFNotificationContactTemplate> loadDict = new Dictionary<Guid, AFNotificationContactTemplate>(notificationContactTemplates.Count);
            foreach (AFNotificationContactTemplate notificationContactTemplate in notificationContactTemplates)
            {
                // Null entries after the first are skipped.
                if (notificationContactTemplate != null)
                {
                    VerifySystemParameter("notificationContactTemplates", system, notificationContactTemplate);
                    if (!notificationContactTemplate.IsLoaded)
                    {
                        // The dictionary removes duplicate ids, so each unloaded template is
                        // requested once.
                        loadDict[notificationContactTemplate.ID] = notificationContactTemplate;
                    }
                }
            }
            if (loadDict.Count > 0)
            {
                LoadReferencedObjects(system, loadDict.Keys);
            }
        }

        /// <overloads>Load a collection of AFNotificationContactTemplate.</overloads>
        /// <summary>
        /// Loads AFNotificationContactTemplates from the PI AF server.
        /// </summary>
        /// 
        /// <param name="system">The PI AF server from which to load the notification contact templates.</param>
        /// <param name="ids">IDs of all notification contact templates to load</param>
        /// 
        /// <returns>An <see cref="AFNamedCollectionList{T}" />, where T is type <see cref="AFNotificationContactTemplate" />, containing the loaded items. Items that could not be loaded are not returned.</returns>
        /// 
        /// <exception cref="ArgumentException">No ids were given upon which to load items.</exception>
        /// <exception cref="ArgumentNullException"><paramref name="system" /> is null.</exception>
        public static AFNamedCollectionList<AFNotificationContactTemplate> LoadNotificationContactTemplates(PISystem system, Guid[] ids)
        {
            IList<AFNotificationContactTemplate> results = LoadObjects<AFNotificationContactTemplate>(system, AFIdentity.NotificationContactTemplate, ids, null, out AFTime queryTime, out IList<Guid> missingIds);
            // Ids not found by LoadObjects are loaded from the server. Results fill the null slots
            // in results, keeping the requested order.
            if (missingIds != null && missingIds.Count > 0)
            {
                LoadReferencedObjects(system, missingIds, null, null, null, results, false);
            }
            AFCache.SponsorCreated(results);
            return new AFNamedCollectionList<AFNotificationContactTemplate>(AFIdentity.NotificationContactTemplate, AFCollectionType.NoAutoCheckOutUserDefined, results, null);
        }

        #endregion

        #region Public properties

        /// <summary>
        /// Gets or sets the name of the PI AF Database object.
        /// Changing the name changes its path and affects all objects that reference it, and its children.
        /// </summary>
        /// 
        /// <value>The <see cref="String"/>.</value>
        public String Name
        {
            [DebuggerStepThrough]
            get { return MyName; }  // It can contain '\' or other char invalid for standard name ctor
            set { MyName = value; }
        }

        // We need to load the header before returning the name (the object is named in XML)
        // The headerimpl will first to do the initial set of the name, then it will trigger changename which will raise a changing 
        // event. So, we can not load the header first, since that will load the object with the wrong initial name.
        internal override string MyName
        {
            [DebuggerStepThrough]
            get
            {
                LoadHeader(false);
                return base.MyName;
            }
        }

        /// <summary>
        /// Gets or sets a string representing a categorization for output. A contact template can have many categories.
        /// </summary>
        /// 
        /// <value>The <see cref="String"/> representing the category. Semi-colon separated.</value>
        /// <remarks>This property has never been used and is always ignored.</remarks>
        [Browsable(false)]
#pragma warning disable 612, 618
        [Obsolete("This property has never been used and is always ignored.")]
        public string CategoryString
        {
            [DebuggerStepThrough]
            get
            {
                return string.Empty;
            }
            set
            {
            }
        }
#pragma warning restore 612, 618

        /// <summary>
        /// Gets or sets the notification contact template description.
        /// </summary>
        /// 
        /// <value>The <see cref="string"/>.</value>
        public string Description
        {
            [DebuggerStepThrough]
            get
            {
                LoadHeader(true);
                return NonNullString(_description);
            }
            set
            {
                // Setters compare through the getter, which loads the header first, so assigning
                // an unchanged value does not check the object out.
                if (Description != value)
                {
                    ValidateDescription(value);

                    bool raiseEvents = InitEventItems();
                    try
                    {
                        // AutoCheckOut runs before the field is written. If checkout throws, the
                        // field keeps its old value and queued events are still raised.
                        AutoCheckOut(null, false, true, true, true);
                        _description = value;
                    }
                    finally
                    {
                        RaiseEventItems(raiseEvents);
                    }
                }
            }
        }

        /// <summary>
        /// Gets or sets the type of the notification contact.
        /// </summary>
        /// 
        /// <value>The AFNotificationContactType.</value>
        public AFNotificationContactType ContactType
        {
            [DebuggerStepThrough]
            get
            {
                LoadHeader(true);
                return _contactType;
            }
            set
            {
                if (ContactType != value)
                {
                    bool raiseEvents = InitEventItems();
                    try
                    {
                        AutoCheckOut(null, false, true, true, true);
                        _contactType = value;
                    }
                    finally
                    {
                        RaiseEventItems(raiseEvents);
                    }
                }
            }
        }

        /// <summary>
        /// Gets the AFContact.
        /// </summary>
        /// 
        /// <value>
        /// The contact associated with the notification contact template, defined by ID.
        /// </value>
        public AFContact Contact
        {
            [DebuggerStepThrough]
            get
            {
                LoadHeader(true);
                // A cached contact that has since been deleted is dropped. It is looked up again
                // by id, which may return null.
                if (_contact != null && _contact.IsDeleted)
                {
                    _contact = null;
                }
                if (_contact == null && _contactID != Guid.Empty)
                {
                    _contact = AFContact.FindContact(PISystem, _contactID);
                }
                return _contact;
            }
        }

        /// <summary>
        /// Gets a value indicating whether the notification contact template has children notification contact templates.
        /// </summary>
        /// 
        /// <value><c>true</c> if the notification contact template has children notification contact templates; otherwise, <c>false</c>.
        /// </value>
        public bool HasChildren
        {
            [DebuggerStepThrough]
            get
            {
                LoadHeader(true);
                // The count of the loaded child collection is used only when both this object and
                // the collection are loaded. Otherwise the server's HasChildContacts flag answers
                // without forcing a load.
                return IsLoaded && _notificationContactTemplates != null && _notificationContactTemplates.IsLoaded ?
                    NotificationContactTemplates.Count > 0 : _hasChildContacts;
            }
        }

        /// <summary>
        /// Gets or sets a value indicating whether the notification contact template is treated as internal.
        /// </summary>
        /// 
        /// <value><c>true</c> if internal; otherwise, <c>false</c>.</value>
        public bool IsInternal
        {
            [DebuggerStepThrough]
            get
            {
                LoadHeader(true);
                return _isInternal;
            }
            set
            {
                if (IsInternal != value)
                {
                    bool raiseEvents = InitEventItems();
                    try
                    {
                        AutoCheckOut(null, false, true, true, true);
                        _isInternal = value;
                    }
                    finally
                    {
                        RaiseEventItems(raiseEvents);
                    }
                }
            }
        }

        /// <summary>
        /// Gets or sets a value indicating whether the notification is available.
        /// </summary>
        /// 
        /// <value><c>true</c> if the notification is available; otherwise, <c>false</c>.</value>
        public bool Available
        {
            [DebuggerStepThrough]
            get
            {
                LoadHeader(true);
                return _available;
            }
            set
            {
                if (Available != value)
                {
                    bool raiseEvents = InitEventItems();
                    try
                    {
                        AutoCheckOut(null, false, true, true, true);
                        _available = value;
                    }
                    finally
                    {
                        RaiseEventItems(raiseEvents);
                    }
                }
            }
        }

        /// <summary>
        /// Gets or sets the amount of time to wait between notification attempts. This may be affected by rule-specific settings.
        /// </summary>
        /// 
        /// <value>The <see cref="TimeSpan" />.</value>
        /// 
        public TimeSpan RetryInterval
        {
            [DebuggerStepThrough]
            get
            {
                LoadHeader(true);
                return _retryInterval;
            }
            set
            {
                if (RetryInterval != value)
                {
                    bool raiseEvents = InitEventItems();
                    try
                    {
                        AutoCheckOut(null, false, true, true, true);
                        _retryInterval = value;
                    }
                    finally
                    {
                        RaiseEventItems(raiseEvents);
                    }
                }
            }
        }

        /// <summary>
        /// Gets or sets the maximum number of notification retries in the event there is no response from a given source channel.
        /// </summary>
        /// 
        /// <value>The <see cref="Int32" />.</value>
        public int MaximumRetries
        {
            [DebuggerStepThrough]
            get
            {
                LoadHeader(true);
                return _maximumRetries;
            }
            set
            {
                if (MaximumRetries != value)
                {
                    bool raiseEvents = InitEventItems();
                    try
                    {
                        AutoCheckOut(null, false, true, true, true);
                        _maximumRetries = value;
                    }
                    finally
                    {
                        RaiseEventItems(raiseEvents);
                    }
                }
            }
        }

        /// <summary>
        /// Gets or sets a value indicating whether the notification contact template should be notified when the notification instance ends.
        /// </summary>
        /// 
        /// <value><c>true</c> if [notify when instance ended]; otherwise, <c>false</c>.</value>
        public bool NotifyWhenInstanceEnded
        {
            [DebuggerStepThrough]
            get
            {
                LoadHeader(true);
                return _notifyWhenInstanceEnded;
            }
            set
            {
                if (NotifyWhenInstanceEnded != value)
                {
                    bool raiseEvents = InitEventItems();
                    try
                    {
                        AutoCheckOut(null, false, true, true, true);
                        _notifyWhenInstanceEnded = value;
                    }
                    finally
                    {
                        RaiseEventItems(raiseEvents);
                    }
                }
            }
        }

        /// <summary>
        /// Gets or sets the minimum number of acknowledgements required before alert source stops notification attempts.
        /// </summary>
        /// 
        /// <value>The <see cref="Int32" />.</value>
        public int MinimumAcknowledgements
        {
            [DebuggerStepThrough]
            get
            {
                LoadHeader(true);
                return _minAcknowledgements;
            }
            set
            {
                if (MinimumAcknowledgements != value)
                {
                    bool raiseEvents = InitEventItems();
                    try
                    {
                        AutoCheckOut(null, false, true, true, true);
                        _minAcknowledgements = value;
                    }
                    finally
                    {
                        RaiseEventItems(raiseEvents);
                    }
                }
            }
        }

        /// <summary>
        /// Gets or sets the maximum amount of time to wait before going to the next recipient, 
        /// in HH:MM:SS format (e.g., 48:00:00 for 48 hours timeout).
        /// </summary>
        /// 
        /// <value>The <see cref="TimeSpan" />.</value>
        public TimeSpan EscalationTimeout
        {
            [DebuggerStepThrough]
            get
            {
                LoadHeader(true);
                return _escalationTimeout;
            }
            set
            {
                if (EscalationTimeout != value)
                {
                    bool raiseEvents = InitEventItems();
                    try
                    {
                        AutoCheckOut(null, false, true, true, true);
                        _escalationTimeout = value;
                    }
                    finally
                    {
                        RaiseEventItems(raiseEvents);
                    }
                }
            }
        }

        /// <summary>
        /// Warning: You may have to call one of the methods on AFRelationships or AFReferenceOwners to load this collection first.
        /// </summary>
        public AFNotificationContactTemplates NotificationContactTemplates
        {
            get
            {
                Load();
                return _notificationContactTemplates;
            }
        }


        /// <summary>
        /// Returns the Delivery Channel instance.
        /// </summary>
        public AFDeliveryChannel DeliveryChannel
        {
            get
            {
                bool raiseEvents = false;

                // The lock and the loading flag together stop recursion from inside channel
                // creation. A reentrant call skips creation and returns the current field, which
                // can still be null.
                lock (_transactable)
                {
                    if (StartLoadingDeliveryChannel())
                    {
                        try
                        {
                            raiseEvents = InitEventItems();

                            LoadHeader(true);

                            if (_deliveryChannel == null)
                            {
                                if (DeliveryChannelPlugIn != null)
                                {
                                    // A channel is created only when the plug-in can be resolved.
                                    // An id with no matching plug-in falls through to the stub
                                    // branch.
                                    _deliveryChannel = DeliveryChannelPlugIn.CreateDeliveryChannelInstance(this, PlugInConfigString);
                                }
                                else if (_deliveryChannelID != Guid.Empty)
                                {
                                    // This ID is not known on the server. Provide a stub to maintain compatibility.
                                    _deliveryChannel = new AFDeliveryChannelStub(p.Resources.MSG_UNKNOWN, AFSupport.FormatString(p.Resources.ERR_UNKNOWN_PLUGIN, _deliveryChannelID));
                                    _deliveryChannel?.Initialize(this, DeliveryChannelPlugIn, ID, PlugInConfigString);
                                }
                            }
                        }
                        finally
                        {
                            FinishLoadingDeliveryChannel();
                        }
                    }
                }
                // Events are raised after the lock has been released.
                RaiseEventItems(raiseEvents);
                return _deliveryChannel;
            }
        }

        /// <summary>
        /// Contains reference to the AF Plug In.
        /// </summary>
        /// 
        /// <value>
        /// Reference to an <see cref="AFPlugIn" /> PlugInDeliveryChannel object.
        /// </value>
        /// <exception cref="ArgumentException">The supplied plug-in is not of type <see cref="AFIdentity.PlugInDeliveryChannel" />.</exception>
        public AFPlugIn DeliveryChannelPlugIn
        {
            [DebuggerStepThrough]
            get
            {
                bool raiseEvents = false;
                try
                {                  
                    lock (_transactable)
                    {
                        raiseEvents = InitEventItems();
                        LoadHeader(true);

                        // The plug-in is resolved lazily from the stored id and cached. It stays
                        // null when the id is empty or the system is not set.
                        if (_deliveryChannelPlugIn == null)
                        {
                            // Possibly search for the object if the ID is set
                            if (_deliveryChannelID != Guid.Empty && PISystem != null)
                            {
                                _deliveryChannelPlugIn = PISystem.DeliveryChannelPlugIns[_deliveryChannelID];
                            }
                        }
                        return _deliveryChannelPlugIn;
                    }                   
                }
                finally
                {
                    RaiseEventItems(raiseEvents);
                }              
            }
            set
            {
                // The comparison goes through the getter, so the header is loaded and the plug-in
                // resolved before deciding whether anything changed.
                if (DeliveryChannelPlugIn != value)
                {
                    // Only plug-ins with the PlugInDeliveryChannel identity are accepted. Null
                    // clears the channel.
                    if (value != null && value.Identity != AFIdentity.PlugInDeliveryChannel)
                    {
                        throw new ArgumentException(AFSupport.FormatString(p.Resources.ERR_SETTING_DELIVERYCHANNELPLUGIN, FriendlyName(), value));
                    }

                    bool raiseEvents = InitEventItems();
                    try
                    {
                        AutoCheckOut(null, false, true, true, true);

                        // The old channel instance belongs to the previous plug-in. It is marked
                        // deleted and dropped, and the DeliveryChannel getter rebuilds it on next
                        // read.
                        if (_deliveryChannel != null)
                        {
                            _deliveryChannel.IsDeleted = true;
                            _deliveryChannel = null;
                        }

                        _deliveryChannelPlugIn = value;
                        if (_deliveryChannelPlugIn != null)
                        {
                            _deliveryChannelID = _deliveryChannelPlugIn.ID;
                        }
                        else
                        {
                            _deliveryChannelID = Guid.Empty;
                        }

                        // The stored config string belongs to the old plug-in, so it is reset
                        // together with the plug-in.
                        PlugInConfigString = null;
                    }
                    finally
                    {
                        RaiseEventItems(raiseEvents);
                    }
                }
            }
        }


        public String ConfigString
        {
            [DebuggerStepThrough]
            get
            {
                // When no channel has been built and no string is stored, reading this builds the
                // channel and returns its config. Otherwise the stored string is returned. Once a
                // channel exists, its config always wins.
                if (_deliveryChannel == null)
                {
                    if (PlugInConfigString == null && DeliveryChannel != null)
                    {
                        return NonNullString(DeliveryChannel.ConfigString);
                    }
                }
                else
                {
                    if (DeliveryChannel != null)
                    {
                        return NonNullString(DeliveryChannel.ConfigString);
                    }
                    return string.Empty;
                }

                return NonNullString(PlugInConfigString);
            }
            set
            {
                // Setting a config string requires a resolvable delivery channel; without one this
                // throws.
                if (DeliveryChannel == null)
                {
                    throw new InvalidOperationException(AFSupport.FormatString(p.Resources.ERR_DELIVERYCHANNEL_NOT_DEFINE, XML_CONFIGSTRING_COL, FriendlyName()));
                }

                if (DeliveryChannel.ConfigString != value)
                {
                    ValidateConfigString(value);

                    bool raiseEvents = InitEventItems();
                    try
                    {
                        // The value is written to the channel only. The stored string is refreshed
                        // from the server header after the change is saved.
                        DeliveryChannel.ConfigString = value;
                    }
                    finally
                    {
                        RaiseEventItems(raiseEvents);
                    }
                }
            }
        }

        private bool IsDefinedByActiveDirectory
        {
            get { return Contact?.IsDefinedByActiveDirectory ?? false; }
        }


        #endregion

        #region Protected & Internal methods

        override protected void ValidateNameInParentCollection(String newName)
        {
            ValidateName<AFNotificationContactTemplate>(ParentCollection<AFNotificationContactTemplates>(), newName, "name");
        }

        internal override String GetEncodedName(AFEncodeType encodeType, bool inLoad)
        {
            return EscapeInvalidChararacters(base.GetEncodedName(encodeType, inLoad));
        }

        override protected void ChangeItemName(String oldName, String newName, bool force, bool inLoad)
        {
            var col = ParentCollection<AFNotificationContactTemplates>();
            col?.ChangeItemName(this, newName);
        }

        internal override bool AddToCollection(AFCollection parentCollection)
        {
            ExpandAndValidateName<AFNotificationContactTemplate>(parentCollection, Name, !IsDefinedByActiveDirectory);
            return base.AddToCollection(parentCollection);
        }

        internal Guid ContactID
        {
            [DebuggerStepThrough]
            get { return _contactID; }
        }

        // This provides the internal accessor of the Plug-in data, even when this object not is known to the server.
        // This should be internal, because all external accesses should go through the object model.
        internal Guid PlugInID
        {
            [DebuggerStepThrough]
            get { return _deliveryChannelID; }
        }

        // And accessor for the plug-in config string in case it is not known to the PI server.
        internal string PlugInConfigString
        {
            [DebuggerStepThrough]
            get { return _configString; }
            [DebuggerStepThrough]
            set { _configString = value; }
        }

        #endregion

        #region Export

        /// <summary>
        /// Builds the export list.
        /// </summary>
        /// 
        /// <param name="exportInfo">The export information.</param>
        /// <param name="includePeers">if set to <c>true</c> [include peers].</param>
        /// <param name="topLevelOnly">if set to <c>true</c> [top level only].</param>
        /// 
        /// <returns>False to stop building export list.</returns>
        internal override bool ExportBuildList(AFExportInfo exportInfo, bool includePeers, bool topLevelOnly)
        {
            // The recursion list stops cycles between templates that refer to each other. A
            // template already being walked stops the build.
            if (!exportInfo.AddToRecurseList(this))
            {
                return false;
            }

            try
            {
                if (!exportInfo.ExportListContains(this) && (exportInfo.AllReferences || includePeers))
                {
                    // CSV export does not include child templates through this path.
                    // ExportChildren writes them as reference rows.
                    if (!exportInfo.UseCSV)
                        foreach (AFNotificationContactTemplate contactTemplate in NotificationContactTemplates)
                        {
                            contactTemplate.ExportBuildList(exportInfo, true, true);
                        }

                    if (exportInfo.AllReferences && Contact != null)
                    {
                        Contact.ExportBuildList(exportInfo, false, true);
                    }
                }

                return base.ExportBuildList(exportInfo, includePeers, topLevelOnly);
            }
            finally
            {
                // The template is removed from the recursion list even when building the list
                // fails, so it can be visited again by another branch.
                exportInfo.RemoveFromRecurseList(this);
            }
        }

        internal override void ExportCore(AFExportInfo exportInfo)
        {
            base.ExportCore(exportInfo);

            // In CSV, a child reference is one short row: parent name, parent id and the reference
            // identity.
            if (exportInfo.UseCSV && exportInfo.ExportObjectIsReference)
            {
                if (exportInfo.CurrentParent != null)
                {
                    exportInfo.ExportStringValue(CSV_PARENT_COL, exportInfo.CurrentParent.MyName);
                    exportInfo.ExportStringValue(CSV_PARENT_UNIQUEID_COL, XmlConvert.ToString(exportInfo.CurrentParent.ID));
                }
                exportInfo.ExportStringValue(CSV_IDENTITY_COL, pnt.IDENTITY_NOTIFICATION_ENDPOINT_REF_STR);
                exportInfo.ExportFinishCurrentLine(this);
                return;
            }

            // With DefaultValues set, empty and zero fields are written too. This keeps CSV
            // columns in fixed positions.
            bool writeDefaults = exportInfo.DefaultValues;

            if (!String.IsNullOrEmpty(Description) || writeDefaults)
                exportInfo.ExportStringValue(XML_DESCRIPTION_COL, Description);

            exportInfo.ExportStringValue(XML_TYPEOFCONTACT_COL, ContactType.ToString());

            if (exportInfo.UseXML)
                exportInfo.WriteElementBoolean(XML_AVAILABLE_COL, Available);

            // Durations are written as seconds. For example, a 90 second retry interval is written
            // as 90.
            if (RetryInterval.Ticks > 0 || writeDefaults)
                exportInfo.WriteElementDouble(XML_RETRYINTERVAL_COL, RetryInterval.TotalSeconds);

            if (EscalationTimeout.Ticks > 0 || writeDefaults)
                exportInfo.WriteElementDouble(XML_ESCALATIONTIMEOUT_COL, EscalationTimeout.TotalSeconds);

            if (MaximumRetries > 0 || writeDefaults)
                exportInfo.WriteElementInteger(XML_MAXIMUMRETRIES_COL, MaximumRetries);

            if (exportInfo.UseXML && (MinimumAcknowledgements > 0 || writeDefaults))
                exportInfo.WriteElementInteger(XML_MINACKNOWLEDGEMENTS_COL, MinimumAcknowledgements);

            if (exportInfo.UseXML)
                exportInfo.WriteElementBoolean(XML_NOTIFYWHENINSTANCEENDED_COL, NotifyWhenInstanceEnded);

            // We will always export IsInternal, as position dependent CSV file import awkward otherwise
            exportInfo.WriteElementBoolean(XML_ISINTERNAL_COL, IsInternal);

            if (DeliveryChannelPlugIn != null)
            {
                exportInfo.ExportStringValue(XML_DELIVERYCHANNEL_COL, DeliveryChannelPlugIn.Name);
            }
            else if (writeDefaults)
            {
                exportInfo.ExportStringValue(XML_DELIVERYCHANNEL_COL, string.Empty);
            }

            // The stored config string is exported, not the live channel value. This lets a
            // template with an unresolved plug-in keep its config.
            if (!string.IsNullOrEmpty(_configString))
            {
                exportInfo.ExportStringValue(XML_CONFIGSTRING_COL, _configString);
            }
            else if (writeDefaults)
            {
                exportInfo.ExportStringValue(XML_CONFIGSTRING_COL, string.Empty);
            }

            if (Contact != null)
            {
                if (exportInfo.UseXML)
                {
                    Contact.ExportReference(exportInfo);
                }
                else if (exportInfo.UseCSV)
                {
                    exportInfo.ExportStringValue(XML_CONTACT_COL, Contact.Name);
                    exportInfo.ExportStringValue(XML_CONTACTID_COL, Contact.ID.ToString());
                }
            }

            if (exportInfo.UseCSV)
            {
                exportInfo.ExportStringValue(CSV_IDENTITY_COL, pnt.IDENTITY_NOTIFICATION_ENDPOINT_STR);
                // CSV also carries modify and creation dates in server time. Empty dates are left
                // out.
                AFTime modifyDate = AFTransactable.ModifyDate;
                if (!modifyDate.IsEmpty)
                {
                    exportInfo.WriteElementDateTime(CSV_MODIFYDATE_COL, (DateTime)AFTransactable.ModifyDate, PISystem?.ServerTimeZone);
                }
                if (!AFTransactable.CreationDate.IsEmpty)
                {
                    exportInfo.WriteElementDateTime(CSV_CREATIONDATE_COL, (DateTime)AFTransactable.CreationDate, PISystem?.ServerTimeZone);
                }
                exportInfo.ExportFinishCurrentLine(this);
            }
        }


        /// <summary>
        /// Exports the child objects.
        /// </summary>
        /// 
        /// <param name="exportInfo">The export information.</param>
        internal override void ExportChildren(AFExportInfo exportInfo)
        {
            base.ExportChildren(exportInfo);

            if (!exportInfo.NoReferences)
            {
                if (exportInfo.UseXML)
                {
                    foreach (AFNotificationContactTemplate contactTemplate in NotificationContactTemplates)
                    {
                        contactTemplate.ExportReference(exportInfo);
                    }
                }
                else if (exportInfo.UseCSV && !exportInfo.ExportObjectIsReference && exportInfo.IsExportingType(typeof(AFNotificationContactTemplates)))
                {
                    // The reference flag and the current parent are set only while children are
                    // written, then restored, so later rows are exported as full objects.
                    bool tempIsReference = exportInfo.ExportObjectIsReference;
                    exportInfo.CurrentParent = this;
                    exportInfo.ExportObjectIsReference = true;

                    foreach (AFNotificationContactTemplate contactTemplate in NotificationContactTemplates)
                    {
                        contactTemplate.ExportReference(exportInfo);
                    }

                    exportInfo.ExportObjectIsReference = tempIsReference;
                    exportInfo.CurrentParent = null;
                }
            }
        }

        internal override void ExportReference(AFExportInfo exportInfo)
        {
            if (exportInfo.UseXML)
            {
                base.ExportReference(exportInfo);
            }
            else if (exportInfo.UseCSV)
            {
                ExportCore(exportInfo);
            }
        }

        #endregion

        #region Import

        // nodeValues are the values from the object node
        internal override void ImportNodeUpdate(AFImportInfo importInfo, string newName, IDictionary nodeValues)
        {
            try
            {
                // The name is applied first, so later error messages use the new name.
                Name = newName;
                string nodeValue = nodeValues[XML_DESCRIPTION_COL] as string;
                if (nodeValue != null)
                {
                    Description = nodeValue;
                }
                nodeValue = nodeValues[XML_TYPEOFCONTACT_COL] as string;
                if (nodeValue != null)
                {
                    try
                    {
                        ContactType = (AFNotificationContactType)Enum.Parse(typeof(AFNotificationContactType), nodeValue, true);
                    }
                    catch (ArgumentException argumentException)
                    {
                        var exception = new ArgumentException(AFSupport.FormatString(p.Resources.ERR_IMPORT_CONTACTTYPE_ENUM_NOT_RECOGNIZED, nodeValue, FriendlyName()), argumentException);
                        // If the progress handler asks to stop, the rest of the row is not
                        // applied. Otherwise import continues with the contact type unchanged.
                        if (importInfo.RaiseProgressEvent(this, exception, true))
                        {
                            return;
                        }
                    }
                }

                // It is no longer possible to change the contact once it has been set
                // First, check that the contact info is the same or empty (only NEW at first)
                if (importInfo != null)
                {
                    if (importInfo.UseCSV)
                    {
                        Boolean hasProblem = false;
                        String cName = nodeValues[XML_CONTACT_COL] as String;
                        String cID = nodeValues[XML_CONTACTID_COL] as String;

                        // Since ImportNodeUpdate is called (in a loop) on both new and existing items, we need to check that there is actually a change
                        if (!IsNew) // On a new source channel, the common case, skip checking
                        {
                            if (cName != null || cID != null)
                            {
                                if (Contact != null) // If there is no contact, then we have isNew. Do not ask for FriendlyName twice!
                                {
                                    // Name and id are compared ignoring case, and either one alone
                                    // is enough to reject the row.
                                    if ((cName != null && !cName.Equals(Contact.Name, StringComparison.OrdinalIgnoreCase))
                                        || (cID != null && !cID.Equals(Contact.ID.ToString(), StringComparison.OrdinalIgnoreCase)))
                                    {
                                        hasProblem = true;
                                    }
                                }
                                else if (Contact == null)
                                {
                                    if (!String.IsNullOrEmpty(cName) || !String.IsNullOrEmpty(cID))
                                    {
                                        hasProblem = true;
                                    }
                                }

                                if (hasProblem)
                                {
                                    var exception = new InvalidOperationException(AFSupport.FormatString(p.Resources.ERR_IMPORT_CANNOT_CHANGE_CONTACT, Name));
                                    importInfo.RaiseProgressEvent(this, exception, true);
                                    return;
                                }
                            }
                        }
                    }
                    // XML has more settings, and not all are read in CSV mode
                    if (importInfo.UseXML)
                    {
                        nodeValue = nodeValues[XML_AVAILABLE_COL] as string;
                        if (nodeValue != null)
                        {
                            Available = importInfo.ReadBoolean(nodeValue);
                        }
                        nodeValue = nodeValues[XML_MINACKNOWLEDGEMENTS_COL] as string;
                        if (nodeValue != null)
                        {
                            MinimumAcknowledgements = importInfo.ReadInteger(nodeValue);
                        }
                        nodeValue = nodeValues[XML_NOTIFYWHENINSTANCEENDED_COL] as string;
                        if (nodeValue != null)
                        {
                            NotifyWhenInstanceEnded = importInfo.ReadBoolean(nodeValue);
                        }
                    }
                }
                nodeValue = nodeValues[XML_RETRYINTERVAL_COL] as string;
                if (nodeValue != null)
                {
                    // The stored value is seconds. For example, 90 becomes a 90 second TimeSpan.
                    RetryInterval = TimeSpan.FromSeconds(importInfo.ReadDouble(nodeValue));
                }
                nodeValue = nodeValues[XML_ESCALATIONTIMEOUT_COL] as string;
                if (nodeValue != null)
                {
                    EscalationTimeout = TimeSpan.FromSeconds(importInfo.ReadDouble(nodeValue));
                }
                nodeValue = nodeValues[XML_MAXIMUMRETRIES_COL] as string;
                if (nodeValue != null)
                {
                    MaximumRetries = importInfo.ReadInteger(nodeValue);
                }
                nodeValue = nodeValues[XML_ISINTERNAL_COL] as string;
                if (nodeValue != null)
                {
                    IsInternal = importInfo.ReadBoolean(nodeValue);
                }

                // Delivery Channel/Plug-In, can be fraud or missing at import
                nodeValue = nodeValues[XML_DELIVERYCHANNEL_COL] as string;
                if (nodeValue != null)
                {
                    // An empty delivery channel value clears the plug-in. A missing column leaves
                    // it unchanged.
                    if (nodeValue.Length > 0)
                    {
                        AFPlugIn plugin = PISystem.DeliveryChannelPlugIns[nodeValue];
                        if (plugin == null)
                        {
                            var exception = new InvalidOperationException(AFSupport.FormatString(p.Resources.ERR_IMPORT_DELIVERYCHANNEL_NOT_FOUND, nodeValue, FriendlyName()));
                            if (importInfo.RaiseProgressEvent(this, exception, true))
                            {
                                return;
                            }
                        }
                        // When the plug-in is not found and the handler lets import continue, the
                        // plug-in is cleared.
                        DeliveryChannelPlugIn = plugin;
                    }
                    else
                    {
                        DeliveryChannelPlugIn = null;
                    }
                }

                // Config string only valid if there is a plug-in
                if (DeliveryChannelPlugIn != null)
                {
                    nodeValue = nodeValues[XML_CONFIGSTRING_COL] as string;
                    if (nodeValue != null)
                    {
                        ConfigString = nodeValue;
                    }
                }
            }

            catch (Exception ex)
            {
                // Only exceptions that AFImportInfo marks as catchable go to the progress handler;
                // all others are rethrown.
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

        // nodeValues are the values from the object node
        // references are contained within the object (AFUniqueObjectArray<AFObject>)
        internal override AFObject ImportAddReference(AFImportInfo importInfo, AFIdentity identity, string refName, Guid refID, AFReferenceType refType)
        {
            try
            {
                if (identity == AFIdentity.Contact)
                {
                    AFContact refObj = AFContact.FindItem(PISystem, refName, refID, false);
                    // The contact is replaced only when a different contact is found; the same id
                    // causes no checkout.
                    if (refObj != null && refObj.ID != _contactID)
                    {
                        AutoCheckOut(null, false, true, true, true);
                        _contact = refObj;
                        _contactID = refObj.ID;
                    }
                    return refObj;
                }
                else if (identity == AFIdentity.NotificationContactTemplate)
                {
                    var refObj = PISystem.NotificationContactTemplates.FindItemInCollection(refName, refID, false, false);
                    //either find is case sensitive or optimized to use the cached 'FullName'
                    if (refObj != null)
                    {
                        NotificationContactTemplates.Add(refObj);
                    }
                    else
                    {
                        string msg = AFSupport.FormatString(p.Resources.ERR_IMPORT_REFERENCED_ELEMENT_NOT_FOUND, refName, Name);

                        // Unresolved child references are deferred. Index 2 holds the
                        // type-plus-XML_REF key and index 3 the name, which ImportDeferred reads.
                        var change = new AFDeferredChange(new object[] { this, msg, typeof(AFNotificationContactTemplate).Name + XML_REF, refName, refID },
                                importInfo.ReaderCurrentLineNumber, importInfo.ReaderCurrentPosition);
                        importInfo.AddDeferredChange(change);
                    }
                    return refObj;
                }
            }
            catch (Exception exception)
            {
                if (AFImportInfo.IsCatchableException(exception))
                {
                    if (importInfo.RaiseProgressEvent(this, exception, true))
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

        internal override void ImportRemove(AFImportInfo importInfo, AFObject afobject)
        {
            if (afobject.Identity == AFIdentity.NotificationContactTemplate)
            {
                NotificationContactTemplates.Remove(afobject as AFNotificationContactTemplate);
            }
            else
            {
                base.ImportRemove(importInfo, afobject);
            }
        }

        internal override bool ImportDeferred(AFImportInfo importInfo, object[] deferredChanges)
        {
            bool resolved = false;

            string c = deferredChanges[2] as string;
            if (c == typeof(AFNotificationContactTemplate).Name + XML_REF)
            {
                string refName = deferredChanges[3] as string;
                if (!string.IsNullOrEmpty(refName))
                {
                    AFNotificationContactTemplate refObj = PISystem.NotificationContactTemplates.FindItemInCollection(refName, Guid.Empty, true, false);
                    if (refObj != null)
                    {
                        // The child is added only if it is not already in the collection, so a
                        // deferred reference cannot create a duplicate.
                        if (NotificationContactTemplates.FindItemInCollection(refName, Guid.Empty, true, false) == null)
                        {
                            NotificationContactTemplates.Add(refObj);
                        }   //else just ignore
                        // Resolved returns true. Any other case falls through to false and stays
                        // deferred.
                        return true;
                    }
                }
            }
            else
            {
                return base.ImportDeferred(importInfo, deferredChanges);
            }
            return resolved;
        }

        internal override void ImportEnd(AFImportInfo importInfo, IDictionary nodeValues)
        {
            base.ImportEnd(importInfo, nodeValues);
            // Each imported template is checked in at the end of its node, but only if it changed
            // or is checked out.
            if (IsDirty || CheckOutInfo != null)
            {
                try
                {
                    CheckIn();
                }
                catch (Exception exception)
                {
                    if (AFImportInfo.IsCatchableException(exception))
                    {
                        if (importInfo.RaiseProgressEvent(this, exception, true))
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
        }

        #endregion

        #region CSV Methods

        // CSV Methods

        internal static AFCsvColumns GetCsvColumns()
        {
            AFCsvColumns cols = AFObject.GetStandardCsvColumns();

            if (cols != null)
            {
                cols.Add(new AFCsvColumn(false, String.Empty, "Name", p.Resources.CSVCOL_DESC_NOTIFCONTACTTMPL_NAME, typeof(AFNotificationContactTemplate), typeof(String)));
                cols.Add(new AFCsvColumn(false, String.Empty, XML_DESCRIPTION_COL, p.Resources.CSVCOL_DESC_DESCRIPTION, typeof(AFNotificationContactTemplate), typeof(String)));
                cols.Add(new AFCsvColumn(false, String.Empty, XML_CONTACT_COL, p.Resources.CSVCOL_DESC_NOTIFCONTACTTMPL_CONTACT, typeof(AFNotificationContactTemplate), typeof(AFContact)));
                cols.Add(new AFCsvColumn(false, String.Empty, XML_CONTACTID_COL, p.Resources.CSVCOL_DESC_NOTIFCONTACTTMPL_CONTACTID, typeof(AFNotificationContactTemplate), typeof(Guid)));
                cols.Add(new AFCsvColumn(false, String.Empty, XML_TYPEOFCONTACT_COL, p.Resources.CSVCOL_DESC_NOTIFCONTACTTMPL_TYPEOFCONTACT, typeof(AFNotificationContactTemplate), typeof(AFNotificationContactType)));
                cols.Add(new AFCsvColumn(false, String.Empty, XML_RETRYINTERVAL_COL, p.Resources.CSVCOL_DESC_NOTIFCONTACTTMPL_RETRYINTERVAL, typeof(AFNotificationContactTemplate), typeof(double)));
                cols.Add(new AFCsvColumn(false, String.Empty, XML_ESCALATIONTIMEOUT_COL, p.Resources.CSVCOL_DESC_NOTIFCONTACTTMPL_ESCALATIONTIMEOUT, typeof(AFNotificationContactTemplate), typeof(double)));
                cols.Add(new AFCsvColumn(false, String.Empty, XML_MAXIMUMRETRIES_COL, p.Resources.CSVCOL_DESC_NOTIFCONTACTTMPL_MAXIUMRETRIES, typeof(AFNotificationContactTemplate), typeof(int)));
                cols.Add(new AFCsvColumn(false, String.Empty, XML_ISINTERNAL_COL, p.Resources.CSVCOL_DESC_NOTIFCONTACTTMPL_ISINTERNAL, typeof(AFNotificationContactTemplate), typeof(Boolean)));
                cols.Add(new AFCsvColumn(false, String.Empty, XML_DELIVERYCHANNEL_COL, p.Resources.CSVCOL_DESC_NOTIFCONTACTTMPL_DELIVERYCHANNEL, typeof(AFNotificationContactTemplate), typeof(AFPlugIn)));
                cols.Add(new AFCsvColumn(false, String.Empty, XML_CONFIGSTRING_COL, p.Resources.CSVCOL_DESC_NOTIFCONTACTTMPL_CONFIGSTRING, typeof(AFNotificationContactTemplate), typeof(String)));
                cols.Add(new AFCsvColumn(false, String.Empty, CSV_CREATIONDATE_COL, p.Resources.CSVCOL_DESC_CREATIONDATE, typeof(AFNotificationContactTemplate), typeof(AFTime)));
                cols.Add(new AFCsvColumn(false, String.Empty, CSV_MODIFYDATE_COL, p.Resources.CSVCOL_DESC_MODIFYDATE, typeof(AFNotificationContactTemplate), typeof(AFTime)));

                // The type must be set after all columns are added.
                cols.SetType(typeof(AFNotificationContactTemplate));

                var extraTypes = new List<Type>();
                if (extraTypes != null)
                {
                    extraTypes.Add(typeof(AFNotificationContactTemplates));
                    cols.AddExtraTypes(extraTypes);
                }
            }
            return cols;
        }
        #endregion

        #region Obsolete
#pragma warning disable 612, 618
        /// <summary>
        /// Gets or sets the amount of time after which this item is considered to expire (e.g., 200.17:00:00 for 200 days, 17 hours) if a value is not specified.
        /// </summary>
        /// 
        /// <value>The <see cref="TimeSpan" />.</value>
        /// <remarks>This property has never been used and is always ignored.</remarks>
        [Browsable(false)]
        [Obsolete("This property has never been used and is always ignored.")]
        public TimeSpan ExpirationPeriod
        {
            [DebuggerStepThrough]
            get
            {
                return TimeSpan.Zero;
            }
            set
            {} 
        }

        /// <summary>Find AFNotificationContactTemplates by a specified database within PI system.</summary>
        /// 
        /// <param name="database">The database to find.</param>
        /// <param name="sortField">Defines how to sort the resulting AFNotificationContactTemplates.</param>
        /// <param name="sortOrder">Defines the sort order.</param>
        /// <param name="maxCount">The maximum objects to return.</param>
        /// 
        /// <returns>An <see cref="AFNamedCollectionList{T}" />, where T is type <see cref="AFDatabase" />, with the found AFNotificationContactTemplates.</returns>
        /// 
        /// <exception cref="ArgumentNullException"><paramref name="database" /> is null.</exception>
        /// <exception cref="ArgumentOutOfRangeException"><paramref name="maxCount" /> is invalid.</exception>
        /// <exception cref="AFException">An exception occurred while getting the list of AFNotificationContactTemplates.</exception>  
        /// <remarks>This method has been replaced by the 'AFNotificationContactTemplateSearch' class using the database as the 'Root' filter.</remarks>
        [Browsable(false)]
        [Obsolete("This method has been replaced by the 'AFNotificationContactTemplateSearch' class using the database as the 'Root' filter.")]
        public static AFNamedCollectionList<AFNotificationContactTemplate> FindNotificationContactTemplatesByDatabase(AFDatabase database, AFSortField sortField, AFSortOrder sortOrder, int maxCount)
        {
            // maxCount must be at least 1.
            CheckNullOrDeleted("database", database);
            if (maxCount <= 0)
            {
                throw new ArgumentOutOfRangeException("maxCount", maxCount, p.Resources.ERR_MUST_BE_GREATER_THAN_ZERO);
            }
            IdcObjectHeader[] matches;
            using (AFSerialProxy proxy = database.GetProxy(false))
            {
                Boolean wouldBeComplete;
                DateTime inUseTime;
                matches = proxy.GetNotificationContactTemplateList(database, DateTime.MinValue, sortField, sortOrder, maxCount, out wouldBeComplete, out inUseTime);
            }
            return new AFNamedCollectionList<AFNotificationContactTemplate>(AFIdentity.NotificationContactTemplate, AFCollectionType.NoAutoCheckOutUserDefined, database.PISystem, matches);
        }

        /// <summary>Find AFNotificationContactTemplates by a specified contact and its PI System, with an optional sort order.</summary>
        /// 
        /// <param name="target">The contact to find templates.</param>      
        /// <param name="sortField">Defines how to sort the resulting AFNotificationContactTemplates.</param>
        /// <param name="sortOrder">Defines the sort order.</param>
        /// <param name="maxCount">The maximum objects to return.</param>
        /// 
        /// <returns>An <see cref="AFNamedCollectionList{T}" />, where T is type <see cref="AFDatabase" />, with the found AFNotificationContactTemplates.</returns>
        /// 
        /// <exception cref="ArgumentNullException"><paramref name="target" /> is null.</exception>
        /// <exception cref="ArgumentOutOfRangeException"><paramref name="maxCount" /> is invalid.</exception>
        /// <exception cref="AFException">An exception occurred while finding the list of AFNotificationContactTemplates.</exception>  
        /// <remarks>This method has been replaced by the 'AFNotificationContactTemplateSearch' class using the 'Contact' filter.</remarks>
        [Browsable(false)]
        [Obsolete("This method has been replaced by the 'AFNotificationContactTemplateSearch' class using the 'Contact' filter.")]
        public static AFNamedCollectionList<AFNotificationContactTemplate> FindNotificationContactTemplatesByContact(AFContact target, AFSortField sortField, AFSortOrder sortOrder, int maxCount)
        {
            // maxCount must be at least 1.
            CheckNullOrDeleted("target", target);
            if (maxCount <= 0)
            {
                throw new ArgumentOutOfRangeException("maxCount", maxCount, p.Resources.ERR_MUST_BE_GREATER_THAN_ZERO);
            }

            IdcObjectHeader[] matches;
            using (AFSerialProxy proxy = target.GetProxy(false))
            {
                matches = proxy.FindNotificationContactTemplatesByContact(target, sortField, sortOrder, maxCount);
            }
            return new AFNamedCollectionList<AFNotificationContactTemplate>(AFIdentity.NotificationContactTemplate, AFCollectionType.NoAutoCheckOutUserDefined, target, matches);
        }


#pragma warning restore 612, 618
#endregion

        /// <summary>
        /// CompareExchange returns the previous value. A result of 0 means this caller changed the
        /// flag from 0 to 1 and now owns the load. Any other caller gets false.
        /// </summary>
        internal bool StartLoadInProgress()
        {
            return Interlocked.CompareExchange(ref _loadInProgress, 1, 0) == 0;
        }

        internal void FinishLoadInProgress()
        {
            // This releases the load flag unconditionally. Call it only after StartLoadInProgress
            // has returned true.
            Interlocked.Exchange(ref _loadInProgress, 0);
        }

        internal override bool RemoteUpdateData(bool checkOut, bool raiseEvents, bool inLoad, out bool alreadyCheckedOut)
        {
            dcNotificationContactTemplate data;
            using (AFSerialProxy proxy = GetProxy(false))
            {
                // If the server returns no data, the object is treated as deleted. It is marked
                // deleted, removed from the cache, and the method reports a change.
                data = proxy.GetNotificationContactTemplate(ID, GetMyName(), checkOut, out alreadyCheckedOut);
            }
            if (data != null)
            {
                return UpdateData(data, data.Header, raiseEvents, inLoad);
            }
            if (AFETWTrace.IsCacheVerboseEnabled)
            {
                AFETWTrace.Write(pnt.ETW_ATTEMPT_LOAD_DELETED_OBJECT, this);
            }
            IsDeleted = true;
            PISystem.Manager.NotificationContactTemplates.RemoveObject(this);
            AddChangedEvent(AFChangeAction.Delete);
            return true;
        }


        internal override void RemoteAddReferencedObjects(AFProcessChangesList changesList)
        {
            base.RemoteAddReferencedObjects(changesList);
            IEnumerator <AFNotificationContactTemplate> enumerator = NotificationContactTemplates.GetLoadedObjectsEnumerator();
            while (enumerator.MoveNext())
            {
                changesList.AddReferenceIfNew(enumerator.Current);
            }
            // The contact is passed on even when it is null; AddReferenceIfNew receives it as it
            // is.
            changesList.AddReferenceIfNew(Contact);
        }

        internal override void RemoteCheckIn()
        {
            if (IsDeleted)
            {
                dcObjectIdentity objectID = new dcObjectIdentity(this);
                // A deleted item is checked in by identity only; no field data is sent.
                RemoteCheckInNotificationContactTemplate(PISystem, null, new[] { objectID });
                return;
            }
            dcNotificationContactTemplate data = new dcNotificationContactTemplate();
            data.Header = new dcNotificationContactTemplateHeader();
            GetChanges(data, data.Header);
            RemoteCheckInNotificationContactTemplate(PISystem, new[] { data }, null);
        }

        internal static AFNotificationContactTemplate[] RemoteLoadNotificationContactTemplateHeaders(PISystem system, Guid[] ids)
        {
            dcNotificationContactTemplateHeader[] headers;
            using (AFSerialProxy proxy = system.GetProxy(false))
            {
                headers = proxy.GetNotificationContactTemplateHeaders(ids);
            }
            // Entries line up with the returned headers. A null header leaves a null slot, which
            // callers must tolerate.
            var items = new AFNotificationContactTemplate[headers.Length];
            for (int i = 0; i < headers.Length; i++)
            {
                dcNotificationContactTemplateHeader header = headers[i];
                if (header != null)
                {
                    items[i] = AFNotificationContactTemplates.CreateLoadItem(system, null, null, header, AFCollectionType.NoAutoCheckOutUserDefined);
                }
            }
            return items;
        }

        internal static void RemoteApplyChangesNotificationContactTemplate(PISystem system, dcNotificationContactTemplate[] changes, dcObjectIdentity[] deletedIdentities)
        {
            int[] results;
            long[] lastCollUpdates;
            DateTime updateTime;
            using (AFSerialProxy proxy = system.GetProxy(false))
            {
                results = proxy.ApplyChangesNotificationContactTemplate(changes, deletedIdentities, out lastCollUpdates, out updateTime);
            }
            UpdateChangedObjects(system, false, false, changes, deletedIdentities, results, lastCollUpdates, updateTime);
        }

        internal static void RemoteCheckInNotificationContactTemplate(PISystem system, dcNotificationContactTemplate[] changes, dcObjectIdentity[] deletedIdentities)
        {
            int[] results;
            long[] lastCollUpdates;
            DateTime updateTime;
            using (AFSerialProxy proxy = system.GetProxy(false))
            {
                results = proxy.CheckInNotificationContactTemplate(changes, deletedIdentities, out lastCollUpdates, out updateTime);
            }
            UpdateChangedObjects(system, true, false, changes, deletedIdentities, results, lastCollUpdates, updateTime);
        }

        // contained object must override this to add its changes to the list
        internal override void GetChanges(IdcObjectData changes, IdcObjectHeader header, AFCollection parentCollection = null, int idx = 0)
        {
            IdcObjectHeader containerHeader;
            // Inside a reference collection only the ID and order are sent, in a ref header. The
            // full field set goes only with the template's own data.
            if (parentCollection != null && parentCollection.IsRefCollection)
            {
                // this item is contained in a collection and only the ID, and potentially order data is required
                containerHeader = new dcNotificationContactTemplateRef();
            }
            else
            {
                containerHeader = header;
            }

            base.GetChanges(changes, containerHeader, parentCollection, idx);

            // only provide the remaining details such as description, configstring, contact, etc. when the item is contained in a data collection
            if (parentCollection == null || !parentCollection.IsRefCollection)
            {
                dcNotificationContactTemplateHeader ctHeader = (dcNotificationContactTemplateHeader)containerHeader;
                ctHeader.Description = _description;
                ctHeader.ContactID = _contactID;
                ctHeader.NotificationContactType = _contactType;
                ctHeader.Available = _available;
                ctHeader.RetryInterval = _retryInterval.Ticks;
                ctHeader.EscalationTimeout = _escalationTimeout.Ticks;
                ctHeader.MaximumRetries = _maximumRetries;
                ctHeader.NotifyWhenInstanceEnded = _notifyWhenInstanceEnded;
                ctHeader.MinAcknowledgements = _minAcknowledgements;
                ctHeader.DeliveryChannelID = _deliveryChannelID;
                ctHeader.ConfigString = _configString;
                ctHeader.HasChildContacts = _hasChildContacts;
                ctHeader.IsInternal = _isInternal;

                if (!IsDeleted && _notificationContactTemplates != null)
                {
                    dcNotificationContactTemplate ct = (dcNotificationContactTemplate)changes;
                    _notificationContactTemplates.GetChanges(ct, ctHeader);
                    // The child references gathered into the list are copied to the array member
                    // that is sent to the server.
                    ct.NotificationContactTemplates = ct.NotificationContactTemplateList.ToArray();
                }
            }
            else
            {
                // add this contact to the contact list (for collection containment)
                dcNotificationContactTemplate ct = (dcNotificationContactTemplate)changes;
                IdcOrderHeader oh = containerHeader as IdcOrderHeader;
                if (oh != null)
                {
                    // The order is the index in the parent collection.
                    oh.Order = idx;
                }
                ct.NotificationContactTemplateList.Add((dcNotificationContactTemplateRef)containerHeader);
            }
        }

        // overrides must call the base method first
        internal override bool UpdateHeaderImplementation(IdcObjectData data, IdcObjectHeader header)
        {
            // The base implementation must run first; it applies the name, the deleted state and
            // security. Each field below sets changed only when its value differs.
            bool changed = base.UpdateHeaderImplementation(data, header);    // handles name, isdeleted and security

            dcNotificationContactTemplateHeader templateHeader = header as dcNotificationContactTemplateHeader;
            if (templateHeader != null)
            {
                if (!AFSupport.StringCompare(_description, templateHeader.Description, true))
                {
                    SetBool(ref changed);
                    _description = templateHeader.Description;
                }
                // When the contact id changes, the cached contact object is dropped. The Contact
                // getter then looks it up again by the new id.
                if (_contactID != templateHeader.ContactID)
                {
                    SetBool(ref changed);
                    _contact = null;
                    _contactID = templateHeader.ContactID;
                }
                if (_contactType != templateHeader.NotificationContactType)
                {
                    SetBool(ref changed);
                    _contactType = templateHeader.NotificationContactType;
                }
                if (_available != templateHeader.Available)
                {
                    SetBool(ref changed);
                    _available = templateHeader.Available;
                }
                // Durations travel as ticks. For example, 900,000,000 ticks becomes a 90 second
                // TimeSpan.
                TimeSpan newInterval = new TimeSpan(templateHeader.RetryInterval);
                if (_retryInterval != newInterval)
                {
                    SetBool(ref changed);
                    _retryInterval = newInterval;
                }
                newInterval = new TimeSpan(templateHeader.EscalationTimeout);
                if (_escalationTimeout != newInterval)
                {
                    SetBool(ref changed);
                    _escalationTimeout = newInterval;
                }
                if (_maximumRetries != templateHeader.MaximumRetries)
                {
                    SetBool(ref changed);
                    _maximumRetries = templateHeader.MaximumRetries;
                }
                if (_notifyWhenInstanceEnded != templateHeader.NotifyWhenInstanceEnded)
                {
                    SetBool(ref changed);
                    _notifyWhenInstanceEnded = templateHeader.NotifyWhenInstanceEnded;
                }
                if (_minAcknowledgements != templateHeader.MinAcknowledgements)
                {
                    SetBool(ref changed);
                    _minAcknowledgements = templateHeader.MinAcknowledgements;
                }

                // This locks on the same object as the DeliveryChannel and DeliveryChannelPlugIn
                // getters, so the channel, plug-in and config string change together.
                lock (_transactable)
                {
                    // A different delivery channel id makes the current channel instance and
                    // plug-in invalid. They are cleared so the getters rebuild them from the new
                    // id.
                    if (_deliveryChannelID != templateHeader.DeliveryChannelID)
                    {
                        SetBool(ref changed);
                        if (_deliveryChannel != null)
                        {
                            _deliveryChannel.IsDeleted = true;
                            _deliveryChannel = null;
                        }
                        _deliveryChannelPlugIn = null;
                        _deliveryChannelID = templateHeader.DeliveryChannelID;
                    }
                    
                    if (!AFSupport.StringCompare(_configString, templateHeader.ConfigString, true))
                    {
                        SetBool(ref changed);
                        _configString = templateHeader.ConfigString;
                        // The new config string is pushed into an existing channel only inside its
                        // initializing window. FinishInitializing always runs afterwards.
                        if (_deliveryChannel != null && _deliveryChannel.StartInitializing())
                        {
                            try
                            {
                                _deliveryChannel.ConfigString = _configString;
                            }
                            catch
                            {}
                            finally
                            {
                                _deliveryChannel.FinishInitializing();
                            }
                        }
                    }
                }
                if (_isInternal != templateHeader.IsInternal)
                {
                    SetBool(ref changed);
                    _isInternal = templateHeader.IsInternal;
                }
                // This is copied without setting changed, because it only feeds HasChildren until
                // the child collection is loaded.
                _hasChildContacts = templateHeader.HasChildContacts;
            }

            _security.UpdateSecurityInfo(header as IdcSecurityHeader);
            _transactable.UpdateCheckOutInfo(header as IdcCheckOutInfoHeader);

            return changed;
        }


        // after the header is fully updated, the contained items may be updated as well
        // returns true of something changed
        internal override bool UpdateData(IdcObjectData data, IdcObjectHeader header, bool raiseEvents, bool inLoad)
        {
            bool changed = false;
            // Nested or concurrent updates of the same object are skipped. In that case the method
            // reports no change.
            if (AFTransactable.StartUpdateInProgress())
            {
                try
                {
                    changed = base.UpdateData(data, header, raiseEvents, inLoad);         // handle the rest of the base

                    dcNotificationContactTemplate ct = (dcNotificationContactTemplate)data;

                    // update the sub child contacts first, to insert new objects into cache before the parent contact is updated

                    if (ct.NotificationContactTemplates != null && ct.NotificationContactTemplates.Length > 0)
                    {
                        List<Guid> idList = new List<Guid>();
                        for (int i = 0; i < ct.NotificationContactTemplates.Length; i++)
                        {
                            // check if this is already in the cache
                            Guid id = ct.NotificationContactTemplates[i].ID;
                            AFNotificationContactTemplate cachedItem = PISystem.Manager.NotificationContactTemplates.FindObject(AFTime.MaxValue, id, true) as AFNotificationContactTemplate;
                            if (cachedItem == null)
                            {
                                // optimization - not in cache - queue up for a quick load
                                idList.Add(id);
                            }
                        }
                        if (idList.Count > 0)
                        {
                            AFCache.SponsorCreated(RemoteLoadNotificationContactTemplateHeaders(PISystem, idList.ToArray()));
                        }
                    }

                    // The sub-collection may not exist yet for an item created in load mode, and
                    // it must exist before it is loaded.
                    CreateSubCollections();
                    AFCollectionMode sortMode = AFCollection.AddRaiseEventsAndInLoad(AFCollectionMode.Full, raiseEvents, inLoad);
                    if (_notificationContactTemplates.Load(data, ct.NotificationContactTemplates, sortMode))
                    {
                        SetBool(ref changed);
                    }
                }
                finally
                {
                    AFTransactable.FinishUpdateInProgress();
                }
            }
            return changed;
        }

        internal void CreateNotificationContacts(AFNotificationContacts notificationContacts, IdcNotificationObjectData data)
        {
            if (!IsDeleted)
            {
                CreateSubNotificationContacts(true, NotificationContactTemplates, notificationContacts, data);
            }
        }

        private void CreateSubNotificationContacts(bool checkForOverrides, AFNotificationContactTemplates templates, AFNotificationContacts notificationContacts, IdcNotificationObjectData data)
        {
            // find contacts that no longer exist as templates
            if (!StartLoadInProgress())
            {
                return;
            }
            try
            {
                int index = 0;
                if (checkForOverrides)
                {
                    // Existing contacts are matched against templates only when the target
                    // collection already holds contacts. An empty collection is simply filled.
                    checkForOverrides = notificationContacts.Count > 0;
                }
                AFNotificationContacts.AFGuidDictionary templateMap = null;
                if (checkForOverrides)
                {
                    // The map starts with every existing contact. Matched ones are removed in the
                    // loop, so whatever remains at the end has no template any more.
                    templateMap = new AFNotificationContacts.AFGuidDictionary(notificationContacts, true);
                }
                foreach (AFNotificationContactTemplate template in templates)
                {
                    // The templates may be out of date if there has been a change since the update was requested.
                    if (!template.IsDeleted)
                    {
                        // Contacts are matched to templates by template name. A template with no
                        // matching contact gets a new contact, created with an id generated from
                        // the collection and the template.
                        AFNotificationContact matchedContact = checkForOverrides ? notificationContacts[template.Name] : null;
                        if (matchedContact == null)
                        {
                            AFCollectionMode sortMode = AFCollectionMode.InLoad;
                            Guid id = AFGuid.GenerateNotificationContactID(notificationContacts, template);
                            matchedContact = notificationContacts.AddTemplateNotificationContact(template, id, data, sortMode);
                        }
                        else
                        {
                            if (templateMap != null)
                            {
                                templateMap.Remove(matchedContact.ID);
                            }
                            matchedContact.UpdateDataFromTemplate(data);
                            // Only contacts that already existed are recursed into. This keeps
                            // their child contacts in line with the child templates.
                            template.CreateSubNotificationContacts(checkForOverrides, template.NotificationContactTemplates, matchedContact.NotificationContacts, data);
                        }
                        // Contacts are reordered to follow the template order. index counts only
                        // templates that are not deleted, so deleted templates leave no gaps.
                        if (checkForOverrides && notificationContacts.Count > index)
                        {
                            AFNotificationContact child = notificationContacts[index];
                            if (!matchedContact.Equals(child))
                            {
                                notificationContacts.Swap(index, notificationContacts.IndexOf(matchedContact));
                            }
                        }
                        index++;
                    }
                }
                // Contacts whose template no longer exists are removed here, after all templates
                // have been matched.
                if (templateMap != null && templateMap.Count > 0)
                {
                    foreach (AFNotificationContact child in templateMap.Values)
                    {
                        notificationContacts.RemoveTemplateItem(child, true);
                    }
                }
            }
            finally
            {
                FinishLoadInProgress();
            }
        }

        internal static void LoadReferencedObjects(PISystem system, ICollection<Guid> ids, List<AFObject> objList = null,
            Dictionary<Guid, object> idDict = null, HashSet<Guid> idContactList = null, IList<AFNotificationContactTemplate> sortedList = null, bool refreshOnly = false)
        {
            if (ids != null && ids.Count > 0)
            {
                int count = ids.Count;
                // The ids are fetched in pages of at most AFGlobalSettings.CollectionPageSize. For
                // example, 2500 ids with a page size of 1000 are fetched as 1000, 1000 and then
                // 500. On the last pass the array is reallocated to 500 entries, so no stale ids
                // from the previous page get sent.
                Guid[] idsarray = new Guid[Math.Min(count, AFGlobalSettings.CollectionPageSize)];
                IEnumerator<Guid> enumerator = ids.GetEnumerator();
                int sortedIdx = 0;
                do
                {
                    // The buffer shrinks only when fewer ids remain than it holds. Every page
                    // except possibly the last uses the full page size.
                    if (count < idsarray.Length)
                    {
                        idsarray = new Guid[count];
                    }
                    // This stops early if the enumerator runs dry before the expected count, so a
                    // page is never sent with unfilled entries.
                    if (!AFSupport.GetNextIDChunck(enumerator, idsarray))
                    {
                        break;
                    }
                    // The remaining count drives the do/while loop. It must be reduced by exactly
                    // the number of ids sent in this page.
                    count -= idsarray.Length;
                    IdcObjectData[] datarray;
                    using (AFSerialProxy proxy = system.GetProxy(false))
                    {
                        datarray = proxy.GetNotificationContactTemplates(idsarray, false);
                    }
                    if (datarray != null && datarray.Length > 0)
                    {
                        if (!refreshOnly)
                        {
                            if (idDict == null)
                            {
                                idDict = new Dictionary<Guid, object>();
                            }
                            // Every id in this page is registered before any referenced template
                            // is followed. A child that refers back to a template in this page is
                            // then not queued again, which keeps the recursion finite.
                            foreach (var id in idsarray)        // to prevent recursion issues register ids here
                            {
                                idDict[id] = null;
                            }
                            bool localObjList = false;
                            if (objList == null)
                            {
                                localObjList = true;
                                objList = new List<AFObject>();
                            }
                            // This records whether the caller supplied the contact id set; a fresh
                            // set is created when it did not.
                            bool localIdList = idContactList != null;
                            if (!localIdList)
                            {
                                idContactList = new HashSet<Guid>();
                            }
                            HashSet<Guid> idList = new HashSet<Guid>();
                            foreach (dcNotificationContactTemplate obj in datarray)
                            {
                                if (obj != null && obj.Header != null && obj.Header.ID != Guid.Empty)
                                {
                                    dcNotificationContactTemplateHeader header = obj.Header;
                                    // Each referenced contact is looked up in the cache only once
                                    // per load, because its id is stored in idDict. Contacts
                                    // missing from the cache are collected so they can be fetched
                                    // from the server as a batch.
                                    if (header.ContactID != Guid.Empty && !idDict.ContainsKey(header.ContactID))
                                    {
                                        AFContact refObj = system.Manager.Contacts.FindObject(AFTime.MaxValue, header.ContactID, true) as AFContact;
                                        idDict[header.ContactID] = refObj;
                                        if (refObj == null)
                                        {
                                            idContactList.Add(header.ContactID);
                                        }
                                        else if (!refObj.IsDeleted)
                                        {
                                            objList.Add(refObj);
                                        }
                                    }
                                    if (obj.NotificationContactTemplates != null)
                                    {
                                        foreach (var reff in obj.NotificationContactTemplates)
                                        {
                                            Guid refid = reff.ID;
                                            if (refid != Guid.Empty && !idDict.ContainsKey(refid))
                                            {
                                                AFNotificationContactTemplate refObj = system.Manager.NotificationContactTemplates.FindObject(AFTime.MaxValue, refid, true) as AFNotificationContactTemplate;
                                                // Child templates are queued for a server load when
                                                // they are not cached, and also when they are cached
                                                // but not yet loaded. Loaded, non-deleted children
                                                // are only added to objList.
                                                if (refObj == null || !refObj.IsLoaded)
                                                {
                                                    idDict[refid] = null;
                                                    idList.Add(refid);
                                                }
                                                else if (!refObj.IsDeleted)
                                                {
                                                    objList.Add(refObj);
                                                }
                                            }
                                        }
                                    }
                                }
                            }
                            if (idList.Count > 0)
                            {
                                // This recursive call loads the queued child templates with the
                                // same shared dictionaries. Ids already in idDict are never
                                // requested twice.
                                LoadReferencedObjects(system, idList, objList, idDict, idContactList, null, false);
                            }
                            if (!localIdList && idContactList.Count > 0)
                            {
                                AFContact.LoadReferencedObjects(system, idContactList, objList);
                            }
                            // Objects are sponsored in the cache only by the outermost call that
                            // created objList. Recursive calls append to the caller's list
                            // instead.
                            if (localObjList && objList.Count > 0)
                            {
                                AFCache.SponsorCreated(objList);
                            }
                        }
                        // If data[i] != null, then update instance i
                        for (int i = 0; i < idsarray.Length; i++)
                        {
                            // The server may return fewer entries than were requested. Any ids
                            // beyond the returned data are left untouched.
                            if (i >= datarray.Length)
                            {
                                break;
                            }
                            if (sortedList != null)
                            {
                                // sortedIdx moves forward to the next null slot in sortedList.
                                // Loaded items fill the gaps that the earlier cache lookup left,
                                // which keeps the caller's requested order.
                                for (; sortedIdx < sortedList.Count; sortedIdx++)
                                {
                                    if (sortedList[sortedIdx] == null)
                                    {
                                        break;
                                    }
                                }
                            }
                            dcNotificationContactTemplate data = (dcNotificationContactTemplate)datarray[i];
                            // An entry with no data or an empty ID means the server no longer has
                            // this id. Any cached copy is marked deleted, removed from the cache
                            // and given a Delete change event.
                            if ((data?.Header?.ID ?? Guid.Empty) == Guid.Empty)
                            {
                                AFNotificationContactTemplate refObj = system.Manager.NotificationContactTemplates.FindObject(null, idsarray[i], true) as AFNotificationContactTemplate;
                                if (refObj != null && !refObj.IsDeleted)
                                {
                                    if (AFETWTrace.IsCacheVerboseEnabled)
                                    {
                                        AFETWTrace.Write(pnt.ETW_ATTEMPT_LOAD_DELETED_OBJECT, refObj);
                                    }
                                    refObj.IsDeleted = true;
                                    system.Manager.NotificationContactTemplates.RemoveObject(refObj);
                                    refObj.AddChangedEvent(AFChangeAction.Delete);
                                }
                                // The empty slot for a deleted id is removed so later items shift
                                // into place. sortedIdx is not advanced here.
                                if (sortedList != null)
                                {
                                    // need to remove the item so we can add the item back to the collection later
                                    sortedList.RemoveAt(sortedIdx);
                                }
                            }
                            else
                            {
                                AFNotificationContactTemplate refObj = system.Manager.NotificationContactTemplates.FindObject(null, data.Header.ID, true) as AFNotificationContactTemplate;
                                // The condition checks to see if possibly another thread beat us to creating this shell item, if so skip this one
                                if (refObj != null)
                                {
                                    refObj.AFTransactable.Load(data);
                                    if (refreshOnly)
                                    {
                                        // When only refreshing, the refresh hooks run so that
                                        // notification rule subscribers pick up the new data.
                                        refObj.AfterRefresh(true);
                                    }
                                }
                                else
                                {
                                    refObj = Create(system, null, data, data.Header);
                                    // Create can return null. Such an entry is skipped and takes
                                    // no slot in sortedList or objList.
                                    if (refObj == null)
                                    {
                                        if (AFETWTrace.IsCacheVerboseEnabled)
                                        {
                                            AFETWTrace.Write(pnt.ETW_ATTEMPT_LOAD_DELETED_OBJECT, refObj);
                                        }
                                        continue;
                                    }
                                }
                                if (sortedList != null)
                                {
                                    sortedList[sortedIdx++] = refObj;
                                }
                                else if (objList != null)
                                {
                                    objList.Add(refObj);
                                }
                                // A contact that is already cached is linked directly, so the
                                // first read of Contact needs no server call.
                                if (!refreshOnly && refObj._contact == null && refObj.ContactID != Guid.Empty)
                                {
                                    AFContact refObj2 = system.Manager.Contacts.FindObject(null, refObj.ContactID, true) as AFContact;
                                    if (refObj2 != null)
                                    {
                                        refObj._contact = refObj2;
                                    }
                                }
                            }
                        }
                    }
                } while (count > 0);
            }
        }
    }
}
