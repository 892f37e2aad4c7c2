/*
 * Client-side cached object for a contact record on the server: it holds a name, description,
 * contact type, a directory-defined flag and a set of string fields, and sends edits back through
 * a check-out and check-in cycle. Static find and load methods consult the system's Contacts cache
 * first, then fetch server records and turn them into objects through Create or CreateLoadItem,
 * which hand new instances to the cache. Each property setter runs the same sequence (compare,
 * reject directory-defined contacts, validate, open an event batch, auto check out, store),
 * GetChanges copies the fields into an outgoing record, and UpdateHeaderImplementation merges
 * incoming ones. Export, import and CSV column code share the column-name constants, and bulk
 * check-out and delete pick between a per-object path and a single server call based on the server
 * compatibility number.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Collections.Specialized;
using System.Diagnostics;
using OSIsoft.AF.Support;
using OSIsoft.AF.Diagnostics;
using OSIsoft.AF.Time;
using OSIsoft.AF.Search;
using OSIsoft.AF.Service;
using OSIsoft.AF.PI;
using OSIsoft.AF.EventFrame;
using OSIsoft.AF.Analysis;
using static OSIsoft.AF.Properties.Resources;
using static OSIsoft.AF.Properties.NonTranslatable;

using System.Linq; // For .ToArray<Guid>()

namespace OSIsoft.AF
{
    /// <summary>Represents an individual who can be alerted to important notifications or an AD user account.</summary>
    [Serializable]
    public sealed class AFContact : AFObject, IAFTransactable, IAFChangedEvent, IAFSecurable, IAFNamedObject, IAFObjectDescription, IComparable<AFContact>
    {
        /// <summary>
        /// Every contact reports the Contact identity, whatever its state; the constructor passes
        /// Identity along with the SubObjectAdd event it raises.
        /// </summary>
        internal override  AFIdentity StorageForIdentity
        {
            get { return AFIdentity.Contact; }
        }

        /// <summary>
        /// Assigned in both constructors through AFName.Create, with a different overload in each;
        /// MyName reads and writes through the base property.
        /// </summary>
        internal sealed override AFName StorageForName { get; set; }

        internal override bool StorageForIsDeleted { get; set; }

        internal override AFBasicSecurityRights StorageForBasicSecurityRights { get; set; }

        /// <summary>
        /// Backing fields hold the values as last set locally or received from the server; null
        /// means unset, and each public getter passes the field through NonNullString instead of
        /// returning it as is.
        /// </summary>
        string _description = null;
        /// <summary>
        /// Has no setter; it changes only when UpdateHeaderImplementation merges a server header.
        /// While it is true, CheckDefinedByActiveDirectory makes every property setter, a changed
        /// name and Delete throw.
        /// </summary>
        bool _fromAD = false;
        /// <summary>
        /// Read-only to callers and changed only by a server header. ExportCore skips it while it
        /// is Normal unless default values are requested, and import treats it as read-only.
        /// </summary>
        AFContactType _contactType = AFContactType.Normal;
        string _department = null;
        string _manager = null;
        string _eMail = null;
        string _businessPhone = null;
        string _homePhone = null;
        string _mobilePhone = null;
        string _ipPhone = null;
        string _faxNumber = null;
        string _pagerNumber = null;
        string _imAddress = null;
        string _postalAddress = null;
        /// <summary>
        /// Copied into outgoing records by GetChanges and refreshed by UpdateHeaderImplementation
        /// like the other string fields; ExportReference also writes it as an attribute when it is
        /// non-empty.
        /// </summary>
        string _canonicalName = null;
        string _preferredLanguage = null;
        /// <summary>
        /// Holds the check-out state, the new and dirty flags, the Changed subscribers and the load
        /// calls; most transaction members of this class are one-line forwards to it.
        /// </summary>
        readonly AFTransactable _transactable;
        /// <summary>
        /// Security descriptor for the contact; UpdateHeaderImplementation refreshes it from each
        /// merged header, so the Security getter loads the header before returning it.
        /// </summary>
        readonly AFSecurity _security;

        /// <summary>
        /// Column names serve as XML and CSV keys in ExportCore, ImportNodeUpdate and GetCsvColumns
        /// and as the field name given to ValidateString, so renaming one changes both the exported
        /// format and the keys import looks for.
        /// </summary>
        private const string XML_CANONICALNAME_COL = "CanonicalName";
        private const string XML_CONTACTTYPE_COL = "ContactType";
        private const string XML_DESCRIPTION_COL = "Description";
        /// <summary>
        /// The only column constant that is internal, so other types in the assembly can read the
        /// FromAD column name.
        /// </summary>
        internal const string XML_FROMAD_COL = "FromAD";
        private const string XML_DEPARTMENT_COL = "Department";
        private const string XML_MANAGER_COL = "Manager";
        private const string XML_EMAIL_COL = "EMail";
        private const string XML_BUSINESSPHONE_COL = "BusinessPhone";
        private const string XML_HOMEPHONE_COL = "HomePhone";
        private const string XML_MOBILEPHONE_COL = "MobilePhone";
        private const string XML_IPPHONE_COL = "IPPhone";
        private const string XML_FAXNUMBER_COL = "FaxNumber";
        private const string XML_PAGERNUMBER_COL = "PagerNumber";
        private const string XML_IMADDRESS_COL = "IMAddress";
        private const string XML_POSTALADDRESS_COL = "PostalAddress";
        private const string XML_PREFERREDLANGUAGE_COL = "PreferredLanguage";
        

        /// <summary>
        /// Initializes a new <see cref="AFContact"/> instance.
        /// </summary>
        /// <param name="system">The AF system associated with this object.</param>
        /// <remarks>A call to <see cref="AFContact.ApplyChanges"/> is needed to save the object)</remarks>
        public AFContact(PISystem system) : this(system, "*")
        {
        }
        /// <summary>
        /// Initializes a new  <see cref="AFContact"/> instance.
        /// </summary>
        /// <param name="system">The AF system associated with this object.</param>
        /// <param name="name">The name of the new object.</param>
        /// <remarks>A call to <see cref="AFContact.ApplyChanges"/> is needed to save the object</remarks>
        public AFContact(PISystem system, string name)
            : this(GetPISystem("system", system),
                   NewGuid("system", system, AFIdentity.Contact),
                   ExpandAndValidateName(AFIdentity.Contact, system, name, "name"), 
                   false)
        {
        }
        /// <summary>
        /// With inLoad true the object is only materialized from server data; with inLoad false,
        /// the path taken by the public constructors, it is checked out, added to the system's
        /// Contacts cache and announced to the system with a SubObjectAdd event, so a new contact
        /// is checked out and IsNew until ApplyChanges or CheckIn saves it.
        /// </summary>
        internal AFContact(PISystem system, Guid id, string name, bool inLoad)
            : base(id)
        {
            // The system is assigned before the name is created and before the transactable and
            // security objects exist.
            PISystem = system;
            StorageForName = AFName.Create(this, name, inLoad);

            // Uses the single-argument AFTransactable constructor, whereas the private constructor
            // for full server records passes two extra true flags.
            _transactable = new AFTransactable(this);
            _security = new AFSecurity(this);

            // Load-time construction skips all three steps below, which leaves registration in the
            // cache to Create.
            if (!inLoad)
            {
                // The order is check out first, then add to the cache, then raise the SubObjectAdd
                // event on the system with the system's ID as the parent.
                CheckOut();
                PISystem.Manager.Contacts.AddObject(this);
                system.AddSubObjectChangedEvent(AFChangeAction.SubObjectAdd, Identity, ID, system.ID);
            }
        }


        /// <summary>
        /// Builds a contact from a server record. A full dcContact goes through the private
        /// constructor and UpdateData (no events, inLoad true); a bare header uses the load
        /// constructor with UniqueID and Name and receives only UpdateHeader. The cache's
        /// AddObjectOrUseExisting then decides which instance is returned, so callers keep the
        /// return value and not the object built here.
        /// </summary>
        internal static AFContact Create(PISystem system, IdcObjectHeader header)
        {
            // Data is null when the header is not a full contact record; only the header path then
            // applies.
            dcContact data = header as dcContact;
            bool isData = (data != null);

            AFContact afObject;
            if (data != null)
                afObject = new AFContact(system, data);
            else
                afObject = new AFContact(system, header.UniqueID, header.Name, true);

            // isData is the same test as data != null above; in the else branch data is null, so
            // UpdateHeader receives a null data argument.
            if (isData)
                afObject.UpdateData(data, header, false, true);
            else
                afObject.UpdateHeader(data, header);

            // The result of this call is what callers get, whether or not it is the afObject built
            // above.
            return system.Manager.Contacts.AddObjectOrUseExisting(afObject);
        }


        /// <summary>
        /// Constructor for full server records: ID and name come from the record, and the
        /// transactable receives two true flags. It does no check-out, cache registration or event
        /// raising; Create does the caching.
        /// </summary>
        private AFContact(PISystem system, dcContact data)
            : base(data.ID)
        {
            // Uses the one-argument AFName.Create overload, unlike the other constructor, which
            // passes this object and the inLoad flag.
            StorageForName = AFName.Create(data.Name);

            PISystem = system;
            _transactable = new AFTransactable(this, true, true);
            _security = new AFSecurity(this);
        }



        /// <summary>
        /// Occurs when the object is changed.
        /// </summary>
        /// <seealso cref="OSIsoft.AF.AFChangedEventArgs"/>
        public event EventHandler<AFChangedEventArgs> Changed
        {
            [DebuggerStepThrough]
            add
            {
                // Subscribers are stored on the transactable, not on this class; the ETW write
                // happens only while event tracing is enabled.
                _transactable.Changed += value;
                if (AFETWTrace.IsEventsEnabled) _transactable.WriteAddChangedEventHandler(value);
            }

            [DebuggerStepThrough]
            remove
            {
                // Removal mirrors add: detach from the transactable, then trace the removal when
                // events are enabled.
                _transactable.Changed -= value;
                if (AFETWTrace.IsEventsEnabled) _transactable.WriteRemoveChangedEventHandler(value);
            }
        }


        /// <summary>
        /// Exposes the shared transactable to the base class and to static helpers such as
        /// CheckOutContacts and DeleteContacts, which call UpdateCheckOutInfoThisThread and
        /// AddChangedEvent on it.
        /// </summary>
        internal override AFTransactable AFTransactable
        {
            get { return _transactable; }
        }
        /// <summary>
        /// Explicit interface members such as this one forward to the transactable and are
        /// reachable only through an IAFTransactable reference.
        /// </summary>
        bool IAFTransactable.IsSystemDefined
        {
            get { return _transactable.IsSystemDefined; }
        }
        /// <summary>
        /// Is the object new (has not been checked in yet)?
        /// </summary>
        public bool IsNew
        {
            get { return _transactable.IsNew; }
        }
        /// <summary>
        /// Is the object dirty (must checked in before changes take effect)?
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
        /// <summary> Gets an  <see cref="AFCheckOutInfo" /> object that contains information
        /// about this object's checkin/checkout status. Returns null if the object is not checked out.
        /// </summary>
        public AFCheckOutInfo CheckOutInfo
        {
            get { return _transactable.CheckOutInfo; }
        }
        /// <summary>Checks in all changes made to an object.
        /// </summary>
        public void CheckIn()
        {
            // Commits pending changes through the transactable; ImportEnd and Delete call it
            // directly, and RemoteCheckIn is the override that sends the data.
            _transactable.CheckIn();
        }
        /// <summary>
        /// Checks out an object.
        /// </summary>
        public bool CheckOut()
        {
            // The bool result from the transactable is passed through unchanged; the internal
            // constructor ignores it when it checks out a new contact.
            return _transactable.CheckOut();
        }
        /// <summary>Undoes the check out. Any changes made after the initial check out
        /// will be lost.
        /// </summary>
        public void UndoCheckOut(bool force)
        {
            // Passes null as the second argument of the transactable's undo, and force as given;
            // DeleteContacts calls it with true.
            _transactable.UndoCheckOut(force, null);
        }
        /// <summary>
        /// When checked out, applies all current changes to an AF object. Only returns
        /// when all application work done for this object.
        /// </summary>
        public void ApplyChanges()
        {
            _transactable.ApplyChanges();
        }
        /// <summary>
        /// Refreshes the object from the server.
        /// </summary>
        public void Refresh()
        {
            // Both refresh flags are false here.
            _transactable.Refresh(false, false);
        }


        /// <summary>
        /// On a full delete with a known system, first asks the notification contact template
        /// manager to delete targets that refer to this contact, then lets the base class delete
        /// the item with the same arguments.
        /// </summary>
        internal override void DeleteItem(AFObject parent, bool raiseParentEvent, bool inLoad, bool fullDelete, bool setDirty)
        {
            if (fullDelete && PISystem != null)
            {
                PISystem.Manager.NotificationContactTemplates.DeleteTargets(this);
            }

            base.DeleteItem(parent, raiseParentEvent, inLoad, fullDelete, setDirty);
        }
        /// <summary>
        /// If the object has not been refreshed within a time window (see <see cref="AFGlobalSettings.FreshnessInterval"/>)
        /// then tell the server to resend the data. If the server's data is newer, then refresh the object.
        /// </summary>
        [DebuggerStepThrough]
        private void LoadHeader(bool checkDeleted)
        {
            // The null-conditional call does nothing if the transactable has not been assigned
            // yet, for example while a constructor is still running.
            _transactable?.LoadHeader(checkDeleted);
        }
        /// <summary>Forces the object to load all the rest of the data.
        /// </summary>
        [DebuggerStepThrough]
        private void Load()
        {
            // Same null guard as LoadHeader; this asks the transactable to load the full data
            // instead of only the header.
            _transactable?.Load();
        }

        /// <summary>Forces the underlying system/server to send the object's data.</summary>
        /// <param name="removeReference">true to remove the object's reference to the parent</param>
        /// <param name="context">Tell context that it needs to send the object's data again</param>
        internal override void ReloadParents(bool removeReference, object context)
        {
        }

        internal override AFSecurity AFSecurity
        {
            get { return _security; }
        }
        /// <summary>
        /// Security info arrives with the header (UpdateHeaderImplementation calls
        /// UpdateSecurityInfo), so loading the header with the deleted check is all this needs.
        /// </summary>
        internal override void LoadSecurity()
        {
            LoadHeader(true);
        }


        /// <summary>Represents an AF security object that contains the security descriptor for the object.</summary>
        /// <remarks>
        /// Security participates in object transactions. That means that a call the <see cref="IAFSecurable.Security">Security</see>
        /// prop get requires a check-out. A set of the secuirty info will be stored upon <see cref="AFElement.ApplyChanges"/> or
        /// <see cref="AFElement.CheckIn"/>. Use  <see cref="AFElement.UndoCheckOut"/> to forget all changes to the object including any
        /// changes set to the Security value until the next CheckIn. 
        /// </remarks>
        public AFSecurity Security
        {
            [DebuggerStepThrough]
            get { LoadHeader(true); return _security; }
        }
        /// <summary>Gets the security descriptor for the specified security item.</summary>
        /// <param name="securityItem">Security item.</param>
        [DebuggerStepThrough]
        public AFSecurity GetSecurity(AFSecurityItem securityItem)
        {
            // Only AFSecurityItem.None is supported; any other item returns null instead of
            // throwing.
            if (securityItem != AFSecurityItem.None)
                return null;

            return Security;
        }


        /// <summary>
        /// A null other sorts first (this instance compares greater). Names are compared ignoring
        /// case in the current culture, so "alice" and "Alice" compare equal and "bob" against
        /// "Alice" gives a positive result.
        /// </summary>
        int IComparable<AFContact>.CompareTo(AFContact other)
        {
            if (other == null)
                return 1;

            // Reading Name on either side goes through MyName, which loads the header of that
            // contact first.
            return string.Compare(Name, other.Name, StringComparison.CurrentCultureIgnoreCase);
        }



        /// <summary>Gets the contact of the current user.</summary>
        /// <param name="system">The system.</param>
        public static AFContact GetCurrentUser(PISystem system)
        {
            // Rejects a null or deleted system before the cached current contact or a proxy is
            // touched.
            CheckNullOrDeleted("system", system);

            // The answer is cached per system in CurrentContact; once that is non-null, later
            // calls return it without a server call.
            if (system.CurrentContact != null)
                return system.CurrentContact;

            AFContact afObject = null;
            dcContact data;
            bool unused;
            using (AFSerialProxy proxy = system.GetProxy(false))
            {
                // Looks the user up by the process's Environment.UserName with an empty ID and no
                // check-out; the out flag about an existing check-out is discarded.
                data = proxy.GetContact(Guid.Empty, Environment.UserName, false, out unused);
            }
            if (data != null)
            {
                // Prefers an instance already in the cache so callers share one object per ID;
                // only when none exists is a new one created and sponsored in AFCache.
                afObject = system.Manager.Contacts.FindObject(system, data.ID, true);
                if (afObject == null)
                {
                    afObject = AFContact.Create(system, data);
                    AFCache.SponsorCreated(afObject);
                }
            }
            // The result is stored even when it is null, in which case the next call queries the
            // server again.
            system.CurrentContact = afObject;

            // A contact that is missing or marked deleted is reported as null.
            return (afObject == null || afObject.IsDeleted) ? null : afObject;
        }

        /// <summary>Check out a given list of contacts.</summary>
        /// <returns>A named collection list of contact objects.</returns>
        /// <param name="system">The system.</param>
        /// <param name="ids">Ids to check out.</param>
        /// <param name="queryDate">See the description of (<see cref="AFTime.ResolveQueryDate">AFTime.ResolveQueryDate</see>)</param>
        /// <exception cref="AFInvalidContactOperationException">If supplied ids or names do not exist</exception>
        public static AFNamedCollectionList<AFContact> CheckOutContacts(PISystem system, IList<Guid> ids, object queryDate = null)
        {
            // Validates the system before the empty-list shortcut, so a null system throws even
            // when ids is empty.
            CheckNullOrDeleted("system", system);

            // Null or empty ids return an empty collection with no server call and no event batch.
            if (ids == null || ids.Count == 0)
                return new AFNamedCollectionList<AFContact>(AFIdentity.Contact, system);

            // Changed events raised during the work are gathered and then raised by
            // RaiseEventItems in the finally block, even when loading or check-out throws; the
            // flag from InitEventItems is handed back there.
            bool eventItemsResetStarted = system.InitEventItems();
            try
            {
                // Below compatibility number 210000000 each contact is loaded and checked out one
                // at a time; otherwise one GetContacts call with the check-out flag set returns
                // all records at once.
                if (system.ServerCompatibilityNumber < 210000000)
                {
                    // LoadContacts drops deleted contacts and may contain a contact twice when a
                    // loaded, cached ID was passed twice.
                    AFNamedCollectionList<AFContact> objList = AFContact.LoadContacts(system, ids.ToArray<Guid>());
                    foreach (AFContact afObject in objList)
                    {
                        afObject.CheckOut();
                        // Runs only when check-out info exists and the check-out does not belong
                        // to this session. With null info the expression becomes null ?? true, so
                        // the negation is false and nothing happens; otherwise the per-thread
                        // check-out info is updated with false.
                        if (!(afObject.CheckOutInfo?.IsCheckedOutThisSession ?? true))
                            afObject.AFTransactable?.UpdateCheckOutInfoThisThread(false);
                    }
                    return objList;
                }
                else
                {
                    dcContact[] dataList;
                    using (AFSerialProxy proxy = system.GetProxy(false))
                    {
                        // The true argument asks the server to check the contacts out while
                        // returning them.
                        dataList = proxy.GetContacts(ids.ToArray<Guid>(), true);
                    }
                    // A null queryDate, the default, is handed to ResolveQueryDate as is; the
                    // resolved time is given to the collection built from the records.
                    AFTime time = AFTime.ResolveQueryDate(queryDate);
                    // Builds a reference collection straight from the returned records (cast to
                    // IdcObjectData[]), then sponsors the whole list in AFCache.
                    AFNamedCollectionList<AFContact> objList = new AFNamedCollectionList<AFContact>(AFIdentity.Contact, AFCollectionType.RefCollection, system, (OSIsoft.AF.Service.IdcObjectData[])dataList, time);
                    AFCache.SponsorCreated(objList);
                    return objList;
                }
            }
            finally
            {
                // Runs on both branches and on exceptions, so events collected before a failure
                // are still raised.
                system.RaiseEventItems(eventItemsResetStarted);
            }
        }

        /// <summary>Delete a given list of contacts.</summary>
        /// <param name="system">The system</param>
        /// <param name="ids">The ids to delete.</param>
        /// <exception cref="AFInvalidContactOperationException">If supplied ids or names do not exist.</exception>
        public static void DeleteContacts(PISystem system, IList<Guid> ids)
        {
            CheckNullOrDeleted("system", system);

            // Null or empty ids return without touching the server; a null or deleted system has
            // already thrown above.
            if (ids == null || ids.Count == 0)
                return;

            bool eventItemsResetStarted = system.InitEventItems();
            try
            {
                // Below compatibility number 210000000 each contact is loaded, deleted locally and
                // then checked in as one batch; otherwise the server deletes all IDs in one call
                // and only the local cache is brought in line.
                if (system.ServerCompatibilityNumber < 210000000)
                {
                    // Collects the deleted objects so system.CheckIn can commit them together
                    // after the loop.
                    System.Collections.Generic.List<IAFTransactable> deleteItems =
                        new System.Collections.Generic.List<IAFTransactable>(ids.Count);
                    AFNamedCollectionList<AFContact> objList = AFContact.LoadContacts(system, ids.ToArray<Guid>());
                    foreach (AFContact afObject in objList)
                    {
                        // A contact with check-out info that is not checked out to the current
                        // user is forcibly undone first; with null info the expression is false
                        // and nothing happens.
                        if (!(afObject.CheckOutInfo?.IsCheckedOutToMe ?? true))
                            afObject.UndoCheckOut(true);
                        // Delete throws for a directory-defined contact or when
                        // CheckDeletePermission fails; that ends the loop and skips the batch
                        // check-in, though the finally still raises collected events.
                        afObject.Delete();
                        deleteItems.Add(afObject);
                    }
                    system.CheckIn(deleteItems);
                }
                else
                {
                    using (AFSerialProxy proxy = system.GetProxy(false))
                    {
                        // One server call deletes every ID; the loop below then only updates
                        // objects already in the cache.
                        proxy.DeleteContacts(ids.ToArray<Guid>());
                    }
                    foreach (Guid id in ids)
                    {
                        // Looks only in the cache; IDs that were never loaded locally have no
                        // object to update and are skipped.
                        AFContact afObject = system.Manager.Contacts.FindObject(id, Guid.Empty, true);
                        // Skips IDs that are not cached (null ?? true) and contacts already marked
                        // deleted.
                        if (!(afObject?.IsDeleted ?? true))
                        {
                            // The Delete changed event is queued before DeleteItem, which is
                            // called with the system as parent, no parent event, inLoad true, a
                            // full delete and setDirty false.
                            afObject.AFTransactable.AddChangedEvent(AFChangeAction.Delete, Guid.Empty);
                            afObject.DeleteItem(system, false, true, true, false);
                        }
                    }
                }
            }
            finally
            {
                system.RaiseEventItems(eventItemsResetStarted);
            }
        }

        /// <summary>Find a contact with a given id.</summary>
        /// <param name="system">The system.</param>
        /// <param name="id">The id.</param>
        public static AFContact FindContact(PISystem system, Guid id)
        {
            CheckNullOrDeleted("system", system);

            // The cache is checked first; the server is asked only when no cached object exists
            // for the ID.
            AFContact afObject = system.Manager.Contacts.FindObject(system, id, true);
            if (afObject == null)
            {
                dcContact data;
                using (AFSerialProxy proxy = system.GetProxy(false))
                {
                    bool unused;
                    // Fetches by ID with a null name and no check-out; the already-checked-out
                    // flag is not used.
                    data = proxy.GetContact(id, null, false, out unused);
                }
                if (data != null)
                {
                    afObject = AFContact.Create(system, data);
                    AFCache.SponsorCreated(afObject);
                }
            }

            // Deleted contacts count as not found, including cached ones that were marked deleted.
            return (afObject == null || afObject.IsDeleted) ? null : afObject;
        }
        /// <summary>Find a contact with a given name.</summary>
        /// <param name="system">The system.</param>
        /// <param name="name">The name.</param>
        /// <exception cref="System.ArgumentNullException">name</exception>
        public static AFContact FindContact(PISystem system, string name)
        {
            CheckNullOrDeleted("system", system);

            // Both null and the empty string throw ArgumentNullException.
            if (String.IsNullOrEmpty(name))
                throw new ArgumentNullException("name");

            dcContact[] idc1;
            using (AFSerialProxy proxy = system.GetProxy(false))
            {
                // Always asks the server, even if a contact with this name is cached: search on
                // the name field, sorted ascending by name, one result at most, directory contacts
                // included, so when several records match the first in ascending name order wins.
                idc1 = proxy.FindContacts(null, name, AFSearchField.Name, AFSortField.Name, AFSortOrder.Ascending, 1, true);
            }
            if (idc1 == null || idc1.Length == 0)
                return null;

            dcContact dataObj = idc1[0];
            // The record's ID is used to reuse a cached instance, so a name lookup and an ID
            // lookup return the same object for the same contact.
            AFContact afObject = system.Manager.Contacts.FindObject(system, dataObj.ID, true);
            if (afObject == null)
            {
                afObject = AFContact.Create(system, dataObj);
                AFCache.SponsorCreated(afObject);
            }

            return (afObject == null || afObject.IsDeleted) ? null : afObject;
        }

        /// <summary>Finds all the roles associated with the contact.</summary>
        /// <param name="system">The system.</param>
        /// <param name="contact">The contact.</param>
        public static AFNamedCollectionList<AFContact> FindRelatedContacts(PISystem system, AFContact contact)
        {
            // Both the system and the contact must be non-null and not deleted before the server
            // is asked.
            CheckNullOrDeleted("system", system);
            CheckNullOrDeleted("contact", contact);

            dcContact[] dataList;
            using (AFSerialProxy proxy = system.GetProxy(false))
            {
                dataList = proxy.FindRelatedContacts(contact);
            }
            // Records are wrapped as a reference collection without sponsoring them in AFCache,
            // unlike LoadContacts and CheckOutContacts.
            return new AFNamedCollectionList<AFContact>(AFIdentity.Contact, AFCollectionType.RefCollection, system, dataList);
        }

        /// <summary>Find contacts with specified conditions</summary>
        /// <param name="system">The system.</param>
        /// <param name="query">Search string or filter.</param>
        /// <param name="field"> Specifies what will be matched by the '<paramref name="query"/>'.</param>
        /// <param name="sortField"> See <see cref="AFSortField"/> </param>
        /// <param name="sortOrder">Controls ascending or descending ordering for '<paramref name="sortField"/>'</param>
        /// <param name="maxCount">The maximum amount of results.</param>
        /// <exception cref="AFInvalidContactOperationException">If no modifer exists to support parameter -maxCount.</exception>
        /// <exception cref="System.ArgumentNullException">query</exception>
        /// <exception cref="System.ArgumentOutOfRangeException">maxCount</exception>
        public static AFNamedCollectionList<AFContact> FindContacts(PISystem system, string query, AFSearchField field, AFSortField sortField, AFSortOrder sortOrder, int maxCount)
        { return FindContacts(system, query, field, sortField, sortOrder, maxCount, true); }

        /// <summary>Find contacts with specified conditions</summary>
        /// <param name="system">The system.</param>
        /// <param name="query">Search string or filter.</param>
        /// <param name="field"> Specifies what will be matched by the '<paramref name="query"/>'.</param>
        /// <param name="sortField"> See <see cref="AFSortField"/> </param>
        /// <param name="sortOrder">Controls ascending or descending ordering for '<paramref name="sortField"/>'</param>
        /// <param name="maxCount">The maximum amount of results.</param>
        /// <param name="includeActiveDirectory">Controls if the search should include contacts from Active Directory.</param>
        /// <exception cref="AFInvalidContactOperationException">If no modifer exists to support parameter -maxCount.</exception>
        /// <exception cref="System.ArgumentNullException">query</exception>
        /// <exception cref="System.ArgumentOutOfRangeException">maxCount</exception>
        public static AFNamedCollectionList<AFContact> FindContacts(PISystem system, string query, AFSearchField field, AFSortField sortField, AFSortOrder sortOrder, int maxCount, bool includeActiveDirectory)
        {
            // Same rules as the shorter overload, which passes true for includeActiveDirectory.
            CheckNullOrDeleted("system", system);

            // Only maxCount is checked locally; for example 0 or -5 throws
            // ArgumentOutOfRangeException. The query is passed to the server unchecked.
            if (maxCount <= 0)
                throw new ArgumentOutOfRangeException("maxCount", maxCount, ERR_MUST_BE_GREATER_THAN_ZERO);

            dcContact[] dataList;
            using (AFSerialProxy proxy = system.GetProxy(false))
            {
                // The null first argument means no database scope; FindContactsByDatabase passes a
                // database here instead.
                dataList = proxy.FindContacts(null, query, field, sortField, sortOrder, maxCount, includeActiveDirectory);
            }
            return new AFNamedCollectionList<AFContact>(AFIdentity.Contact, AFCollectionType.RefCollection, system, dataList);
        }

        /// <summary>Load a given list of contacts.</summary>
        /// <returns>A named collection list of contact objects.</returns>
        /// <param name="system">The system</param>
        /// <param name="ids">Ids to load.</param>
        /// <exception cref="AFInvalidContactOperationException">If supplied ids or names do not exist.</exception>
        public static AFNamedCollectionList<AFContact> LoadContacts(PISystem system, Guid[] ids)
        {
            // A null or deleted system throws before the ID list is looked at.
            CheckNullOrDeleted("system", system);

            // Built up front so the empty-input return and the normal path hand back the same kind
            // of collection; the empty return skips AFCache sponsoring.
            AFNamedCollectionList<AFContact> objList = new AFNamedCollectionList<AFContact>(AFIdentity.Contact, system);
            if (ids == null || ids.Length == 0)
                return objList;

            // Keys of this dictionary are the IDs still to fetch, so an ID listed twice is
            // requested from the server once; the stored values are not read later.
            Dictionary<Guid, AFContact> idsList = new Dictionary<Guid, AFContact>(ids.Length);
            foreach (Guid id in ids)
            {
                AFContact afObject = system.Manager.Contacts.FindObject(system, id, true);
                // Fetches when the contact is not cached (null ?? false, negated to true) or
                // cached but not fully loaded; a loaded, cached contact is added directly unless
                // it is marked deleted.
                if (!(afObject?.AFTransactable?.IsLoaded ?? false))
                    idsList[id] = afObject;
                else if (!afObject.IsDeleted)
                    objList.Add(afObject);
            }

            if (idsList.Count > 0)
            {
                // Fetched contacts are appended after the cached ones through the list argument,
                // so the result order follows the cache hits first and then the server's record
                // order, not the order of ids.
                LoadReferencedObjects(system, idsList.Keys, null, objList);
            }

            // Sponsors the whole list, cached and fetched entries alike, before it is returned.
            AFCache.SponsorCreated(objList);

            return objList;
        }




        /// <summary>
        /// Gets and sets the name of the object. If the object is already checked out, the
        /// name is applied to the object as if <see cref="AFContact.ApplyChanges"/> has been called.
        /// </summary>
        public string Name
        {
            [DebuggerStepThrough]
            get { return MyName; }
            set { MyName = value; }
        }
        internal override string MyName
        {
            // The name getter loads the header without the deleted check, unlike most other
            // getters here.
            [DebuggerStepThrough]
            get { LoadHeader(false); return base.MyName; }
            set 
            {
                // The value goes through AFSupport.TrimString before the comparison, so the
                // comparison and the stored name both use the processed value.
                value = AFSupport.TrimString(value);
                // An unchanged name returns without the directory check, so setting a contact's
                // current name never throws.
                if (this.MyName != value)
                {
                    // Any real rename of a directory-defined contact throws here, before the base
                    // name setter runs.
                    CheckDefinedByActiveDirectory();
                    base.MyName = value;
                }
            }
        }

        /// <summary>
        /// Gets and sets the description of the object. If the object is already checked out, the
        /// description is applied to the object as if <see cref="AFContact.ApplyChanges"/> has been called.
        /// </summary>
        public string Description
        {
          [DebuggerStepThrough]
          get { LoadHeader(true); return NonNullString(_description); }
          set
          {
              // Compares with the getter, which loads the header first; an equal value returns at
              // once, so no check-out happens and no directory error is raised.
              if (Description != value)
              {
                  // The directory check and validation run before the event batch opens, so a
                  // rejected value neither checks the contact out nor raises events.
                  CheckDefinedByActiveDirectory();
                  ValidateDescription(value);
                  bool eventItemsResetStarted = InitEventItems();
                  try
                  {
                      // AutoCheckOut sits inside the try so events gathered while checking out are
                      // raised by the finally even when it throws.
                      AutoCheckOut();
                      _description = value;
                  }
                  finally
                  {
                      RaiseEventItems(eventItemsResetStarted);
                  }
              }
          }
        }

        /// <summary>
        /// Gets the <see cref="AFContactType"/>. 
        /// </summary>
        public AFContactType ContactType
        {
          [DebuggerStepThrough]
          get { LoadHeader(true); return _contactType; }
        }

        /// <summary>
        /// Gets and sets the CanonicalName of the object. If the object is already checked out, the
        /// CanonicalName is applied to the object as if <see cref="AFContact.ApplyChanges"/> has been called.
        /// </summary>
        public string CanonicalName
        {
          [DebuggerStepThrough]
          get { LoadHeader(true); return NonNullString(_canonicalName); }
            set
            {
                // Each field setter below follows this pattern: compare with the current value
                // (which loads the header), reject directory-defined contacts, validate, then
                // check out and store inside an event batch.
                if (CanonicalName != value)
                {
                    CheckDefinedByActiveDirectory();
                    // Canonical name is limited to 100 under its column name; a rejected value
                    // leaves the contact untouched.
                    ValidateString(XML_CANONICALNAME_COL, value, 100, true);
                    bool eventItemsResetStarted = InitEventItems();
                    try
                    {
                        AutoCheckOut();
                        _canonicalName = value;
                    }
                    finally
                    {
                        RaiseEventItems(eventItemsResetStarted);
                    }
                }
            }
        }

        /// <summary>
        /// Gets and sets the Department of the object. If the object is already checked out, the
        /// Department is applied to the object as if <see cref="AFContact.ApplyChanges"/> has been called.
        /// </summary>
        public string Department
        {
          [DebuggerStepThrough]
          get { LoadHeader(true); return NonNullString(_department); }
            set
            {
                if (Department != value)
                {
                    CheckDefinedByActiveDirectory();
                    // Department uses the same limit of 100 as the canonical name.
                    ValidateString(XML_DEPARTMENT_COL, value, 100, true);
                    bool eventItemsResetStarted = InitEventItems();
                    try
                    {
                        AutoCheckOut();
                        _department = value;
                    }
                    finally
                    {
                        RaiseEventItems(eventItemsResetStarted);
                    }
                }
            }
        }

        /// <summary>
        /// Gets and sets the Manager of the object. If the object is already checked out, the
        /// Manager is applied to the object as if <see cref="AFContact.ApplyChanges"/> has been called.
        /// </summary>
        public string Manager
        {
          [DebuggerStepThrough]
          get { LoadHeader(true); return NonNullString(_manager); }
            set
            {
                if (Manager != value)
                {
                    CheckDefinedByActiveDirectory();
                    // Manager is stored as plain text with a limit of 100; no link to another
                    // contact is checked here.
                    ValidateString(XML_MANAGER_COL, value, 100, true);
                    bool eventItemsResetStarted = InitEventItems();
                    try
                    {
                        AutoCheckOut();
                        _manager = value;
                    }
                    finally
                    {
                        RaiseEventItems(eventItemsResetStarted);
                    }
                }
            }
        }
        /// <summary>
        /// Gets and sets the EMail of the object. If the object is already checked out, the
        /// EMail is applied to the object as if <see cref="AFContact.ApplyChanges"/> has been called.
        /// </summary>
        public string EMail
        {
          [DebuggerStepThrough]
          get { LoadHeader(true); return NonNullString(_eMail); }
            set
            {
                if (EMail != value)
                {
                    CheckDefinedByActiveDirectory();
                    // E-mail is checked only against the length limit of 100; no format test
                    // happens in this class.
                    ValidateString(XML_EMAIL_COL, value, 100, true);
                    bool eventItemsResetStarted = InitEventItems();
                    try
                    {
                        AutoCheckOut();
                        _eMail = value;
                    }
                    finally
                    {
                        RaiseEventItems(eventItemsResetStarted);
                    }
                }
            }
        }
        /// <summary>
        /// Gets and sets the BusinessPhone of the object. If the object is already checked out, the
        /// BusinessPhone is applied to the object as if <see cref="AFContact.ApplyChanges"/> has been called.
        /// </summary>
        public string BusinessPhone
        {
          [DebuggerStepThrough]
          get { LoadHeader(true); return NonNullString(_businessPhone); }
            set
            {
                if (BusinessPhone != value)
                {
                    CheckDefinedByActiveDirectory();
                    // Business phone uses the lower limit of 50 shared by all phone, fax and pager
                    // fields.
                    ValidateString(XML_BUSINESSPHONE_COL, value, 50, true);
                    bool eventItemsResetStarted = InitEventItems();
                    try
                    {
                        AutoCheckOut();
                        _businessPhone = value;
                    }
                    finally
                    {
                        RaiseEventItems(eventItemsResetStarted);
                    }
                }
            }
        }
        /// <summary>
        /// Gets and sets the HomePhone of the object. If the object is already checked out, the
        /// HomePhone is applied to the object as if <see cref="AFContact.ApplyChanges"/> has been called.
        /// </summary>
        public string HomePhone
        {
          [DebuggerStepThrough]
          get { LoadHeader(true); return NonNullString(_homePhone); }
            set
            {
                if (HomePhone != value)
                {
                    CheckDefinedByActiveDirectory();
                    // Home phone: limit 50, same final true argument as the other phone fields.
                    ValidateString(XML_HOMEPHONE_COL, value, 50, true);
                    bool eventItemsResetStarted = InitEventItems();
                    try
                    {
                        AutoCheckOut();
                        _homePhone = value;
                    }
                    finally
                    {
                        RaiseEventItems(eventItemsResetStarted);
                    }
                }
            }
        }
        /// <summary>
        /// Gets and sets the MobilePhone of the object. If the object is already checked out, the
        /// MobilePhone is applied to the object as if <see cref="AFContact.ApplyChanges"/> has been called.
        /// </summary>
        public string MobilePhone
        {
          [DebuggerStepThrough]
          get { LoadHeader(true); return NonNullString(_mobilePhone); }
            set
            {
                if (MobilePhone != value)
                {
                    CheckDefinedByActiveDirectory();
                    // Mobile phone: limit 50.
                    ValidateString(XML_MOBILEPHONE_COL, value, 50, true);
                    bool eventItemsResetStarted = InitEventItems();
                    try
                    {
                        AutoCheckOut();
                        _mobilePhone = value;
                    }
                    finally
                    {
                        RaiseEventItems(eventItemsResetStarted);
                    }
                }
            }
        }
        /// <summary>
        /// Gets and sets the IPPhone of the object. If the object is already checked out, the
        /// IPPhone is applied to the object as if <see cref="AFContact.ApplyChanges"/> has been called.
        /// </summary>
        public string IPPhone
        {
          [DebuggerStepThrough]
          get { LoadHeader(true); return NonNullString(_ipPhone); }
            set
            {
                if (IPPhone != value)
                {
                    CheckDefinedByActiveDirectory();
                    // IP phone: limit 50.
                    ValidateString(XML_IPPHONE_COL, value, 50, true);
                    bool eventItemsResetStarted = InitEventItems();
                    try
                    {
                        AutoCheckOut();
                        _ipPhone = value;
                    }
                    finally
                    {
                        RaiseEventItems(eventItemsResetStarted);
                    }
                }
            }
        }
        /// <summary>
        /// Gets and sets the FaxNumber of the object. If the object is already checked out, the
        /// FaxNumber is applied to the object as if <see cref="AFContact.ApplyChanges"/> has been called.
        /// </summary>
        public string FaxNumber
        {
          [DebuggerStepThrough]
          get { LoadHeader(true); return NonNullString(_faxNumber); }
            set
            {
                if (FaxNumber != value)
                {
                    CheckDefinedByActiveDirectory();
                    // Fax number: limit 50.
                    ValidateString(XML_FAXNUMBER_COL, value, 50, true);
                    bool eventItemsResetStarted = InitEventItems();
                    try
                    {
                        AutoCheckOut();
                        _faxNumber = value;
                    }
                    finally
                    {
                        RaiseEventItems(eventItemsResetStarted);
                    }
                }
            }
        }
        /// <summary>
        /// Gets and sets the PagerNumber of the object. If the object is already checked out, the
        /// PagerNumber is applied to the object as if <see cref="AFContact.ApplyChanges"/> has been called.
        /// </summary>
        public string PagerNumber
        {
          [DebuggerStepThrough]
          get { LoadHeader(true); return NonNullString(_pagerNumber); }
            set
            {
                if (PagerNumber != value)
                {
                    CheckDefinedByActiveDirectory();
                    // Pager number: limit 50.
                    ValidateString(XML_PAGERNUMBER_COL, value, 50, true);
                    bool eventItemsResetStarted = InitEventItems();
                    try
                    {
                        AutoCheckOut();
                        _pagerNumber = value;
                    }
                    finally
                    {
                        RaiseEventItems(eventItemsResetStarted);
                    }
                }
            }
        }
        /// <summary>
        /// Gets and sets the IMAddress of the object. If the object is already checked out, the
        /// IMAddress is applied to the object as if <see cref="AFContact.ApplyChanges"/> has been called.
        /// </summary>
        public string IMAddress
        {
          [DebuggerStepThrough]
          get { LoadHeader(true); return NonNullString(_imAddress); }
            set
            {
                if (IMAddress != value)
                {
                    CheckDefinedByActiveDirectory();
                    // IM address goes back to the limit of 100.
                    ValidateString(XML_IMADDRESS_COL, value, 100, true);
                    bool eventItemsResetStarted = InitEventItems();
                    try
                    {
                        AutoCheckOut();
                        _imAddress = value;
                    }
                    finally
                    {
                        RaiseEventItems(eventItemsResetStarted);
                    }
                }
            }
        }
        /// <summary>
        /// Gets and sets the PostalAddress of the object. If the object is already checked out, the
        /// PostalAddress is applied to the object as if <see cref="AFContact.ApplyChanges"/> has been called.
        /// </summary>
        public string PostalAddress
        {
          [DebuggerStepThrough]
          get { LoadHeader(true); return NonNullString(_postalAddress); }
            set
            {
                if (PostalAddress != value)
                {
                    CheckDefinedByActiveDirectory();
                    // Postal address is the only field that passes false as the last
                    // ValidateString argument; its limit is 100.
                    ValidateString(XML_POSTALADDRESS_COL, value, 100, false);
                    bool eventItemsResetStarted = InitEventItems();
                    try
                    {
                        AutoCheckOut();
                        _postalAddress = value;
                    }
                    finally
                    {
                        RaiseEventItems(eventItemsResetStarted);
                    }
                }
            }
        }
        /// <summary>
        /// Gets and sets the PreferredLanguage of the object. If the object is already checked out, the
        /// PreferredLanguage is applied to the object as if <see cref="AFContact.ApplyChanges"/> has been called.
        /// </summary>
        public string PreferredLanguage
        {
          [DebuggerStepThrough]
          get { LoadHeader(true); return NonNullString(_preferredLanguage); }
            set
            {
                if (PreferredLanguage != value)
                {
                    CheckDefinedByActiveDirectory();
                    // Preferred language has the smallest limit, 20.
                    ValidateString(XML_PREFERREDLANGUAGE_COL, value, 20, true);
                    bool eventItemsResetStarted = InitEventItems();
                    try
                    {
                        AutoCheckOut();
                        _preferredLanguage = value;
                    }
                    finally
                    {
                        RaiseEventItems(eventItemsResetStarted);
                    }
                }
            }
        }
        /// <summary>
        /// Gets if the object is defined from Active Directory.
        /// </summary>
        /// <exception cref="AFInvalidContactOperationException">If one of the properties is set and CopyFromAD() is not supported.</exception>
        public bool IsDefinedByActiveDirectory
        {
            // Loads the header without the deleted check so the flag reflects the server before
            // setters and Delete test it.
            get { LoadHeader(false); return _fromAD; }
        }

        /// <summary>
        /// Deletes an AFContact object from the contact repository.
        /// </summary>
        /// <exception cref="AFInvalidContactOperationException">If the object is defined from Active Directory.</exception>
        /// <exception cref="AFInvalidContactOperationException">If the object is protected by the system and cannot be deleted.</exception>
        public void Delete()
        {
            // Deleting an already deleted contact does nothing, without any check or event.
            if (IsDeleted)
                return;

            bool eventItemsResetStarted = InitEventItems();
            try
            {
                // Checks run in order (directory flag, delete permission) before the contact is
                // checked out, so a refused delete leaves no check-out behind.
                CheckDefinedByActiveDirectory();
                CheckDeletePermission();
                AutoCheckOut();
                // Deletes with the system as parent, raising the parent event, not in load, as a
                // full delete and marking the object dirty; the full delete makes this class's
                // DeleteItem also remove template targets.
                DeleteItem(PISystem, true, false, true, true);
                // The deletion is committed at once by CheckIn, not held until a later
                // ApplyChanges.
                CheckIn();
            }
            finally
            {
                RaiseEventItems(eventItemsResetStarted);
            }
        }


        private void CheckDefinedByActiveDirectory()
        {
            // Reading the flag loads the header, so the check uses server data; the message
            // includes the contact's friendly name.
            if (IsDefinedByActiveDirectory)
                throw new InvalidOperationException(AFSupport.FormatString(ERR_DEFINED_BY_AD, FriendlyName()));
        }




        /// <summary>
        /// Resolves one path token against the contacts of the relative object's system. A token
        /// that carries a name or ID yields a single contact; otherwise the first filter picks a
        /// server search and later filters narrow the result locally.
        /// </summary>
        static internal AFObject FindContactsInCollection(ref AFPathToken pathToken, AFObject relativeFrom, bool returnFoundItems, out IList<AFObject> foundItems)
        {
            // Without a relative object or a system there is nothing to search; both the return
            // value and foundItems are null.
            if (relativeFrom == null || relativeFrom.PISystem == null)
            {
                foundItems = null;
                return null;
            }

            PISystem system = relativeFrom.PISystem;
            IList<AFContact> foundCollItems;
            // A name or ID token goes through FindItem, which applies the token's name preference;
            // foundItems is filled only when returnFoundItems is true.
            if (pathToken.IsNameOrID)
            {
                foundItems = null;
                AFContact foundItem = FindItem(system, pathToken.Name, pathToken.ID, pathToken.NameIsPreferred);
                if (returnFoundItems)
                    AFCollection.AddFoundItem(foundItem, ref foundItems);
                return foundItem;
            }

            // Only the first filter drives the server search; all three cases sort by name in the
            // token's sort order and request filter.SearchCount results.
            AFPathFilter filter = pathToken.Filters[0];
            switch (filter.Type)
            {
                case AFPathFilterType.Name:
                    foundCollItems = FindContacts(system, filter.Expression, AFSearchField.Name, AFSortField.Name, pathToken.SortOrder, filter.SearchCount);
                    break;
                case AFPathFilterType.Index:
                    // An index filter sends an empty query, so the server lists contacts by name
                    // and the index is applied to that list afterwards.
                    foundCollItems = FindContacts(system, String.Empty, AFSearchField.Name, AFSortField.Name, pathToken.SortOrder, filter.SearchCount);
                    break;
                case AFPathFilterType.Description:
                    foundCollItems = FindContacts(system, filter.Expression, AFSearchField.Description, AFSortField.Name, pathToken.SortOrder, filter.SearchCount);
                    break;
                default:
                    // Any other first filter type throws NotSupportedException, naming the filter
                    // type and the Contact identity.
                    throw new NotSupportedException(AFSupport.FormatString(ERR_UNSUPPORTED_PATH_FILTER, new object[] { filter.Type, AFIdentity.Contact }));
            }
            // A null search result ends resolution with null, before any index or later filter is
            // applied.
            if (foundCollItems == null)
            {
                foundItems = null;
                return null;
            }

            // The first filter's index is applied to the server result before the remaining
            // filters run.
            if (filter.HasIndex)
                foundCollItems = AFCollection<AFContact>.DefaultFindItemsInCollection(foundCollItems, ref pathToken, filter.Index);

            // Starts at 1 because filter 0 was used for the server search above.
            for (int idx = 1; idx < pathToken.Filters.Count; idx++)
            {
                filter = pathToken.Filters[idx];
                // Description filters are matched locally against each contact's Description;
                // every other filter type goes to the default collection filtering.
                if (filter.Type == AFPathFilterType.Description)
                {
                    foundCollItems = filter.AddFoundItems(foundCollItems, ref pathToken, returnFoundItems,
                                            fi => AFSupport.StringCompare(fi.Description, filter.Expression, true));
                    continue;
                }
                foundCollItems = AFCollection<AFContact>.DefaultFindItemsInCollection(AFIdentity.Contact, foundCollItems, ref pathToken, filter, returnFoundItems);
            }

            // Returns through AddFoundItems, which also sets foundItems according to
            // returnFoundItems.
            return AFCollection<AFContact>.AddFoundItems(foundCollItems, returnFoundItems, out foundItems);
        }

        protected override void ValidateNameInParentCollection(string newName)
        {
            // Contacts have no parent collection here, so the name is validated against a null
            // collection.
            ValidateName<AFContact>(null, newName, "name");
        }

        internal override string GetEncodedName(AFEncodeType encodeType, bool inLoad)
        {
            // The base encoded name has invalid characters escaped before it is returned.
            return EscapeInvalidChararacters(base.GetEncodedName(encodeType, inLoad));
        }

        /// <summary>
        /// A rename needs no collection bookkeeping for contacts, so this override does nothing.
        /// </summary>
        protected override void ChangeItemName(string oldName, string newName, bool force, bool inLoad)
        { }

        internal override bool AddToCollection(AFCollection parentCollection)
        {
            // The current name is expanded and validated against the target collection first;
            // base.AddToCollection runs only after that.
            ExpandAndValidateName<AFContact>(parentCollection, Name, true);
            return base.AddToCollection(parentCollection);
        }



        /// <exception cref="AFInvalidContactOperationException">If no modifer exists to support parameter maxCount.</exception>
        /// <exception cref="System.ArgumentOutOfRangeException">maxCount</exception>
        static internal AFNamedCollectionList<AFContact> FindContactsByDatabase(AFDatabase database, AFSortField sortField, AFSortOrder sortOrder, int maxCount)
        {
            // Scoped to one database instead of the whole system; a null or deleted database
            // throws before the maxCount check.
            CheckNullOrDeleted("database", database);

            if (maxCount <= 0)
                throw new ArgumentOutOfRangeException("maxCount", maxCount, ERR_MUST_BE_GREATER_THAN_ZERO);

            dcContact[] dataList;
            using (AFSerialProxy proxy = database.GetProxy(false))
            {
                // A null query on the name field with directory contacts included; the collection
                // below belongs to the database's system.
                dataList = proxy.FindContacts(database, null, AFSearchField.Name, sortField, sortOrder, maxCount, true);
            }
            return new AFNamedCollectionList<AFContact>(AFIdentity.Contact, AFCollectionType.RefCollection, database.PISystem, dataList);
        }

        /// <summary>
        /// Lookup order depends on preferName: true tries the name, then the ID; false tries the
        /// ID, then the name. For example, with preferName false, an ID of no known contact and
        /// name "Ops", the ID search returns null and the name search decides. An empty ID or empty
        /// name skips that step, and a null system gives null.
        /// </summary>
        static internal AFContact FindItem(PISystem system, string name, Guid id, bool preferName)
        {
            if (system != null)
            {
                if (preferName && !String.IsNullOrEmpty(name))
                {
                    // When the preferred name matches, the ID is never consulted, even if it would
                    // point to another contact.
                    AFContact contact = AFContact.FindContact(system, name);
                    if (contact != null)
                        return contact;
                }

                if (id != Guid.Empty)
                {
                    AFContact contact = AFContact.FindContact(system, id);
                    if (contact != null)
                        return contact;
                }

                if (!preferName && !String.IsNullOrEmpty(name))
                {
                    return AFContact.FindContact(system, name);
                }
            }
            return null;
        }


        internal override void ExportCore(AFExportInfo exportInfo)
        {
            // The CSV column dictionary is used only to name the ID column; the other columns are
            // written under their constant names.
            StringDictionary csvColumnDictionary = null;
            if (exportInfo.UseCSV)
                csvColumnDictionary = CsvColumnDictionary;

            string name = MyName;
            if (exportInfo.UniqueID ||
                String.IsNullOrEmpty(name) ||
                this != null)
            {
                exportInfo.ExportStringValue(AFCsvColumn.GetColumnName(csvColumnDictionary, XML_ID_COL), this.ID.ToString());
            }

            // The name column is written only when the name is non-empty, under the literal key
            // "Name".
            if (!String.IsNullOrEmpty(name))
            {
                exportInfo.ExportStringValue("Name", name);
            }

            // With DefaultValues set every field below is written even when empty; otherwise only
            // non-empty fields. For example, an empty Department with DefaultValues false writes
            // no Department column.
            bool loadingAllProperties = exportInfo.DefaultValues;
            // Each property read here goes through its getter, so the header is loaded and null
            // fields arrive as whatever NonNullString returns.
            if ((!String.IsNullOrEmpty(this.CanonicalName)) || (loadingAllProperties))
            {
                exportInfo.ExportStringValue(XML_CANONICALNAME_COL, this.CanonicalName);
            }

            if ((!String.IsNullOrEmpty(this.Description)) || (loadingAllProperties))
            {
                exportInfo.ExportStringValue(XML_DESCRIPTION_COL, this.Description);
            }

            // FromAD is written on every export as a boolean, whether or not default values are
            // requested.
            exportInfo.WriteElementBoolean(XML_FROMAD_COL, this.IsDefinedByActiveDirectory);

            // The contact type is written as its enum name, and only when it differs from Normal
            // or default values are requested.
            if ((this.ContactType != AFContactType.Normal) || (loadingAllProperties))
            {
                exportInfo.ExportStringValue(XML_CONTACTTYPE_COL, this.ContactType.ToString());
            }

            if ((!String.IsNullOrEmpty(this.Department)) || (loadingAllProperties))
            {
                exportInfo.ExportStringValue(XML_DEPARTMENT_COL, this.Department);
            }

            if ((!String.IsNullOrEmpty(this.Manager)) || (loadingAllProperties))
            {
                exportInfo.ExportStringValue(XML_MANAGER_COL, this.Manager);
            }

            if ((!String.IsNullOrEmpty(this.EMail)) || (loadingAllProperties))
            {
                exportInfo.ExportStringValue(XML_EMAIL_COL, this.EMail);
            }

            if ((!String.IsNullOrEmpty(this.BusinessPhone)) || (loadingAllProperties))
            {
                exportInfo.ExportStringValue(XML_BUSINESSPHONE_COL, this.BusinessPhone);
            }

            if ((!String.IsNullOrEmpty(this.HomePhone)) || (loadingAllProperties))
            {
                exportInfo.ExportStringValue(XML_HOMEPHONE_COL, this.HomePhone);
            }

            if ((!String.IsNullOrEmpty(this.MobilePhone)) || (loadingAllProperties))
            {
                exportInfo.ExportStringValue(XML_MOBILEPHONE_COL, this.MobilePhone);
            }

            if ((!String.IsNullOrEmpty(this.IPPhone)) || (loadingAllProperties))
            {
                exportInfo.ExportStringValue(XML_IPPHONE_COL, this.IPPhone);
            }

            if ((!String.IsNullOrEmpty(this.FaxNumber)) || (loadingAllProperties))
            {
                exportInfo.ExportStringValue(XML_FAXNUMBER_COL, this.FaxNumber);
            }

            if ((!String.IsNullOrEmpty(this.PagerNumber)) || (loadingAllProperties))
            {
                exportInfo.ExportStringValue(XML_PAGERNUMBER_COL, this.PagerNumber);
            }

            if ((!String.IsNullOrEmpty(this.IMAddress)) || (loadingAllProperties))
            {
                exportInfo.ExportStringValue(XML_IMADDRESS_COL, this.IMAddress);
            }

            if ((!String.IsNullOrEmpty(this.PostalAddress)) || (loadingAllProperties))
            {
                exportInfo.ExportStringValue(XML_POSTALADDRESS_COL, this.PostalAddress);
            }

            if ((!String.IsNullOrEmpty(this.PreferredLanguage)) || (loadingAllProperties))
            {
                exportInfo.ExportStringValue(XML_PREFERREDLANGUAGE_COL, this.PreferredLanguage);
            }

            // A CSV row gets an identity column and, when requested, a selected marker "x";
            // ExportFinishCurrentLine then ends the row, so each contact becomes one CSV line.
            if (exportInfo.UseCSV)
            {
                // CSV export needs additional columns.
                exportInfo.ExportStringValue(CSV_IDENTITY_COL, this.Identity.ToString());

                if (exportInfo.IncludeCSVSelected)
                {
                    // Uses the caller's first heading for the marker only when the heading array
                    // and its first entry exist and the heading is a variant of the selected
                    // column; otherwise the standard selected column is used.
                    if ((exportInfo.ExportHeadings != null) &&
                        (exportInfo.ExportHeadings[0] != null) &&
                        AFCsvColumn.StringIsVariantOfSelectedX(exportInfo.ExportHeadings[0]))
                        exportInfo.ExportStringValue(exportInfo.ExportHeadings[0], "x");
                    else
                        exportInfo.ExportStringValue(CSV_SELECTED_COL, "x");
                }

                exportInfo.ExportFinishCurrentLine(this);
            }
        }


        /// <summary>
        /// Writes nothing unless XML is in use. The element name is the runtime type name plus the
        /// XML_REF suffix, with the ID as an attribute, the canonical name as an attribute when
        /// non-empty, and the name as the element value.
        /// </summary>
        internal override void ExportReference(AFExportInfo exportInfo)
        {
            if (exportInfo.UseXML)
            {
                string refElementName = this.GetType().Name + XML_REF;
                exportInfo.ExportStartElement(refElementName);
                exportInfo.WriteAttributeID(this.ID);
                if (!String.IsNullOrEmpty(this.CanonicalName))
                    exportInfo.ExportAttributeString(XML_CANONICALNAME_COL, this.CanonicalName);
                exportInfo.ExportValue(this.MyName);
                exportInfo.ExportEndElement();
            }
        }


        /// <summary>
        /// Applies imported values through the public setters, so each value gets the directory
        /// check, validation and auto check-out. The first exception ends the update for this node:
        /// fields after it are not applied, whether or not the progress handler asks to stop.
        /// </summary>
        internal override void ImportNodeUpdate(AFImportInfo importInfo, string newName, IDictionary nodeValues)
        {
            try
            {
                // The name is applied first, so renaming a directory-defined contact throws here
                // and none of the other fields are imported.
                this.Name = newName;

                // A missing key yields null and leaves the field alone, while an empty string that
                // is present is applied.
                string strValue = nodeValues[XML_DESCRIPTION_COL] as string;
                if (strValue != null)
                    this.Description = strValue;

                // The contact type cannot be set; a differing value is reported to the progress
                // handler as an ArgumentException instead of being thrown, so the import of this
                // node continues.
                strValue = nodeValues[XML_CONTACTTYPE_COL] as string;
                if (strValue != null)
                {
                    if (this.ContactType != null)
                    {
                        if (!(strValue.Equals(this.ContactType.ToString())))
                        {
                            // A differing value is reported unless the contact is new and the
                            // imported value is empty.
                            if (this.IsNew == false || !String.IsNullOrEmpty(strValue))
                            {
                                Exception ex = new ArgumentException(AFSupport.FormatString(ERR_IMPORT_CONTACTTYPE_READONLY, Name));
                                importInfo.RaiseProgressEvent(this, ex, true);
                            }
                        }
                    }
                }

                strValue = nodeValues[XML_CANONICALNAME_COL] as string;
                if (strValue != null)
                    this.CanonicalName = strValue;

                strValue = nodeValues[XML_DEPARTMENT_COL] as string;
                if (strValue != null)
                    this.Department = strValue;

                strValue = nodeValues[XML_MANAGER_COL] as string;
                if (strValue != null)
                    this.Manager = strValue;

                strValue = nodeValues[XML_EMAIL_COL] as string;
                if (strValue != null)
                    this.EMail = strValue;

                strValue = nodeValues[XML_BUSINESSPHONE_COL] as string;
                if (strValue != null)
                    this.BusinessPhone = strValue;

                strValue = nodeValues[XML_HOMEPHONE_COL] as string;
                if (strValue != null)
                    this.HomePhone = strValue;

                strValue = nodeValues[XML_MOBILEPHONE_COL] as string;
                if (strValue != null)
                    this.MobilePhone = strValue;

                strValue = nodeValues[XML_IPPHONE_COL] as string;
                if (strValue != null)
                    this.IPPhone = strValue;

                strValue = nodeValues[XML_FAXNUMBER_COL] as string;
                if (strValue != null)
                    this.FaxNumber = strValue;

                strValue = nodeValues[XML_PAGERNUMBER_COL] as string;
                if (strValue != null)
                    this.PagerNumber = strValue;

                strValue = nodeValues[XML_IMADDRESS_COL] as string;
                if (strValue != null)
                    this.IMAddress = strValue;

                strValue = nodeValues[XML_POSTALADDRESS_COL] as string;
                if (strValue != null)
                    this.PostalAddress = strValue;

                strValue = nodeValues[XML_PREFERREDLANGUAGE_COL] as string;
                if (strValue != null)
                    this.PreferredLanguage = strValue;

                // FromAD is checked last, after the other fields are already set. A parsable value
                // that differs from the server flag throws, and so does an unparsable one unless
                // the contact is new and the value is empty; the throw ends up in the catch below.
                strValue = nodeValues[XML_FROMAD_COL] as string;
                if (strValue != null)
                {
                    bool isfromAD = false;
                    if (AFSupport.BoolTryParse(strValue, out isfromAD))
                    {
                        if (isfromAD != this.IsDefinedByActiveDirectory)
                        {
                            throw new InvalidOperationException(AFSupport.FormatString(ERR_IMPORT_FROMAD_READONLY, Name));                        
                        }
                    }
                    else
                    {
                        if (this.IsNew == false || !String.IsNullOrEmpty(strValue))
                        {
                            throw new InvalidOperationException(AFSupport.FormatString(ERR_IMPORT_FROMAD_READONLY, Name));                                                    
                        }
                    }
                }
            }
            catch (Exception ex)
            {
                // Catchable exceptions go to the progress handler; any other kind is rethrown with
                // its original stack.
                if (AFImportInfo.IsCatchableException(ex))
                {
                    if (importInfo.RaiseProgressEvent(this, ex, true)) return;
                }
                else
                {
                    throw;
                }
            }
        }


        internal override void ImportEnd(AFImportInfo importInfo, IDictionary nodeValues)
        {
            // The base import end runs first; this contact is checked in only afterwards.
            base.ImportEnd(importInfo, nodeValues);

            // Checks in when the contact is dirty or has any check-out info, so a contact that is
            // checked out but unchanged is still checked in.
            if (this.IsDirty || this.CheckOutInfo != null)
            {
                try
                {
                    this.CheckIn();
                }
                catch (Exception ex)
                {
                    // Check-in failures follow the same rule as ImportNodeUpdate: catchable ones
                    // go to the progress handler, others are rethrown.
                    if (AFImportInfo.IsCatchableException(ex))
                    {
                        if (importInfo.RaiseProgressEvent(this, ex, true)) return;
                    }
                    else
                    {
                        throw;
                    }
                }
            }
        }


        /// <summary>
        /// Hides the base static method with new. The standard columns come first, then 16 contact
        /// columns, all typed as String except FromAD, which is Boolean; if the standard set is
        /// null, null is returned without adding anything.
        /// </summary>
        internal static new AFCsvColumns GetCsvColumns()
        {
            AFCsvColumns csvColumns = AFObject.GetStandardCsvColumns(true);
            if (csvColumns != null)
            {
                csvColumns.Add(new AFCsvColumn(false, String.Empty, XML_CANONICALNAME_COL, CSVCOL_DESC_CONTACT_CANONICALNAME, typeof(AFContact), typeof(System.String)));
                csvColumns.Add(new AFCsvColumn(false, String.Empty, XML_CONTACTTYPE_COL, CSVCOL_DESC_CONTACT_CONTACTTYPE, typeof(AFContact), typeof(System.String)));
                csvColumns.Add(new AFCsvColumn(false, String.Empty, XML_DESCRIPTION_COL, CSVCOL_DESC_CONTACT_DESCRIPTION, typeof(AFContact), typeof(System.String)));
                csvColumns.Add(new AFCsvColumn(false, String.Empty, XML_FROMAD_COL, CSVCOL_DESC_CONTACT_FROMAD, typeof(AFContact), typeof(System.Boolean)));
                csvColumns.Add(new AFCsvColumn(false, String.Empty, XML_DEPARTMENT_COL, CSVCOL_DESC_CONTACT_DEPARTMENT, typeof(AFContact), typeof(System.String)));
                csvColumns.Add(new AFCsvColumn(false, String.Empty, XML_MANAGER_COL, CSVCOL_DESC_CONTACT_MANAGER, typeof(AFContact), typeof(System.String)));
                csvColumns.Add(new AFCsvColumn(false, String.Empty, XML_EMAIL_COL, CSVCOL_DESC_CONTACT_EMAIL, typeof(AFContact), typeof(System.String)));
                csvColumns.Add(new AFCsvColumn(false, String.Empty, XML_BUSINESSPHONE_COL, CSVCOL_DESC_CONTACT_BUSINESSPHONE, typeof(AFContact), typeof(System.String)));
                csvColumns.Add(new AFCsvColumn(false, String.Empty, XML_HOMEPHONE_COL, CSVCOL_DESC_CONTACT_HOMEPHONE, typeof(AFContact), typeof(System.String)));
                csvColumns.Add(new AFCsvColumn(false, String.Empty, XML_MOBILEPHONE_COL, CSVCOL_DESC_CONTACT_MOBILEPHONE, typeof(AFContact), typeof(System.String)));
                csvColumns.Add(new AFCsvColumn(false, String.Empty, XML_IPPHONE_COL, CSVCOL_DESC_CONTACT_IPPHONE, typeof(AFContact), typeof(System.String)));
                csvColumns.Add(new AFCsvColumn(false, String.Empty, XML_FAXNUMBER_COL, CSVCOL_DESC_CONTACT_FAXNUMBER, typeof(AFContact), typeof(System.String)));
                csvColumns.Add(new AFCsvColumn(false, String.Empty, XML_PAGERNUMBER_COL, CSVCOL_DESC_CONTACT_PAGERNUMBER, typeof(AFContact), typeof(System.String)));
                csvColumns.Add(new AFCsvColumn(false, String.Empty, XML_IMADDRESS_COL, CSVCOL_DESC_CONTACT_IMADDRESS, typeof(AFContact), typeof(System.String)));
                csvColumns.Add(new AFCsvColumn(false, String.Empty, XML_POSTALADDRESS_COL, CSVCOL_DESC_CONTACT_POSTALADDRESS, typeof(AFContact), typeof(System.String)));
                csvColumns.Add(new AFCsvColumn(false, String.Empty, XML_PREFERREDLANGUAGE_COL, CSVCOL_DESC_CONTACT_PREFERREDLANGUAGE, typeof(AFContact), typeof(System.String)));
                // Marks the finished column set as belonging to AFContact after all columns are
                // added.
                csvColumns.SetType(typeof(AFContact));
            }

            return csvColumns;
        }


        /// <summary>
        /// Fetches this contact by ID and current name, checking out when checkOut is true;
        /// alreadyCheckedOut comes straight from the server call.
        /// </summary>
        internal override bool RemoteUpdateData(bool checkOut, bool raiseEvents, bool inLoad, out bool alreadyCheckedOut)
        {
            dcContact data;
            using (AFSerialProxy proxy = GetProxy(false))
            {
                data = proxy.GetContact(this.ID, GetMyName(), checkOut, out alreadyCheckedOut);
            }
            // The returned record is merged as both data and header through UpdateData with the
            // caller's event and load flags.
            if (data != null)
            {
                return UpdateData(data, data, raiseEvents, inLoad);
            }
            else
            {
                // No record means the server no longer has the contact: it is marked deleted,
                // removed from the cache and a Delete changed event is queued. True is returned
                // because the local state changed.
                if (AFETWTrace.IsCacheVerboseEnabled)
                    AFETWTrace.Write(ETW_ATTEMPT_LOAD_DELETED_OBJECT, this);

                // Mark deleted
                this.IsDeleted = true;
                PISystem.Manager.Contacts.RemoveObject(this, true);
                this.AddChangedEvent(AFChangeAction.Delete);
                return true;
            }
        }


        internal override void RemoteCheckIn()
        {
            // A deleted contact is sent only as an identity in the deleted list; otherwise every
            // field is copied into a new record and sent as the single change.
            if (IsDeleted)
            {
                dcObjectIdentity deletedIdentity = new dcObjectIdentity(this);
                RemoteCheckInContact(this.PISystem, null, new dcObjectIdentity[] { deletedIdentity });
            }
            else
            {
                dcContact data = new dcContact();
                // The same new dcContact is passed as data and header, which GetChanges requires
                // because it casts the header to dcContact.
                GetChanges(data, data);
                RemoteCheckInContact(this.PISystem, new dcContact[] { data }, null);
            }
        }


        /// <summary>
        /// Identical to RemoteCheckInContact except for the server call and the false first flag
        /// given to UpdateChangedObjects; the tokens, counts and as-of time from the server drive
        /// the cache update.
        /// </summary>
        internal static void RemoteApplyChangesContact(PISystem system, dcContact[] changes, dcObjectIdentity[] deletedIdentities)
        {
            int[] tokens;
            long[] counts;
            DateTime asOfTime;
            using (AFSerialProxy proxy = system.GetProxy(false))
            {
                tokens = proxy.ApplyChangesContact(changes, deletedIdentities, out counts, out asOfTime);
            }
            // update cache
            UpdateChangedObjects(system, false, false, changes, deletedIdentities, tokens, counts, asOfTime);
        }
        /// <summary>
        /// Check-in variant: passes true as the first flag to UpdateChangedObjects, unlike
        /// RemoteApplyChangesContact.
        /// </summary>
        internal static void RemoteCheckInContact(PISystem system, dcContact[] changes, dcObjectIdentity[] deletedIdentities)
        {
            int[] tokens;
            long[] counts;
            DateTime asOfTime;
            using (AFSerialProxy proxy = system.GetProxy(false))
            {
                tokens = proxy.CheckInContact(changes, deletedIdentities, out counts, out asOfTime);
            }
            // update cache
            UpdateChangedObjects(system, true, false, changes, deletedIdentities, tokens, counts, asOfTime);
        }




        /// <summary>
        /// Turns one record of a loaded collection into an object. A bare header in a reference
        /// collection is resolved through FindContact by ID; otherwise an existing cached object is
        /// reused and updated if the header is newer, or a new one is created.
        /// </summary>
        internal static AFContact CreateLoadItem(PISystem system, IdcObjectData data, IdcObjectHeader header, AFCollectionType collType)
        {
            if (!(header is dcContact) && collType.IsFlagSet(AFCollectionType.RefCollection))
                return FindContact(system, header.UniqueID);

            // Looks the ID up in the cache with AFTime.MaxValue as the time argument.
            AFContact afObject = system.Manager.Contacts.FindObject(AFTime.MaxValue, header.UniqueID, true);
            if (afObject != null)
            {
                // A cached object is updated only when the incoming header is newer and is
                // returned as is.
                afObject.UpdateHeaderIfNewer(data, header);
                return afObject;
            }
            else
            {
                afObject = AFContact.Create(system, header);
                return afObject;
            }
        }


        /// <summary>
        /// Copies every backing field, including the read-only FromAD flag and contact type, into
        /// the outgoing record as raw values, so null fields stay null instead of passing through
        /// NonNullString. The header must be a dcContact because each assignment dereferences the
        /// cast.
        /// </summary>
        internal override void GetChanges(IdcObjectData changes, IdcObjectHeader header, AFCollection parentCollection = null, int idx = 0)
        {
            // The base fields are filled before the contact-specific ones.
            base.GetChanges(changes, header, parentCollection, idx);

            (header as dcContact).Description = _description;
            (header as dcContact).FromAD = _fromAD;
            (header as dcContact).AFContactType = _contactType;
            (header as dcContact).Department = _department;
            (header as dcContact).Manager = _manager;
            (header as dcContact).EMail = _eMail;
            (header as dcContact).BusinessPhone = _businessPhone;
            (header as dcContact).HomePhone = _homePhone;
            (header as dcContact).MobilePhone = _mobilePhone;
            (header as dcContact).IPPhone = _ipPhone;
            (header as dcContact).FaxNumber = _faxNumber;
            (header as dcContact).PagerNumber = _pagerNumber;
            (header as dcContact).IMAddress = _imAddress;
            (header as dcContact).PostalAddress = _postalAddress;
            (header as dcContact).PreferredLanguage = _preferredLanguage;
            (header as dcContact).CanonicalName = _canonicalName;
        }


        /// <summary>
        /// Merges a server header into the backing fields; each field that differs is overwritten
        /// and flips didUpdate through SetBool. The return value is true when the base merge or any
        /// field changed anything.
        /// </summary>
        internal override bool UpdateHeaderImplementation(IdcObjectData data, IdcObjectHeader header)
        {
            bool didUpdate = base.UpdateHeaderImplementation(data, header);

            // A header that is not a dcContact skips the field merge, but the security and
            // check-out updates below still run with whatever casts succeed.
            dcContact dcHeader = header as dcContact;
            if (dcHeader != null)
            {
                // String fields use AFSupport.StringCompare with true as the third argument; bool
                // and enum fields use plain inequality.
                if (!(AFSupport.StringCompare(_description, dcHeader.Description, true)))
                {
                    SetBool(ref didUpdate);
                    _description = dcHeader.Description;
                }

                if (_fromAD != dcHeader.FromAD)
                {
                    SetBool(ref didUpdate);
                    _fromAD = dcHeader.FromAD;
                }

                if (_contactType != dcHeader.AFContactType)
                {
                    SetBool(ref didUpdate);
                    _contactType = dcHeader.AFContactType;
                }

                if (!(AFSupport.StringCompare(_department, dcHeader.Department, true)))
                {
                    SetBool(ref didUpdate);
                    _department = dcHeader.Department;
                }

                if (!(AFSupport.StringCompare(_manager, dcHeader.Manager, true)))
                {
                    SetBool(ref didUpdate);
                    _manager = dcHeader.Manager;
                }

                if (!(AFSupport.StringCompare(_eMail, dcHeader.EMail, true)))
                {
                    SetBool(ref didUpdate);
                    _eMail = dcHeader.EMail;
                }

                if (!(AFSupport.StringCompare(_businessPhone, dcHeader.BusinessPhone, true)))
                {
                    SetBool(ref didUpdate);
                    _businessPhone = dcHeader.BusinessPhone;
                }

                if (!(AFSupport.StringCompare(_homePhone, dcHeader.HomePhone, true)))
                {
                    SetBool(ref didUpdate);
                    _homePhone = dcHeader.HomePhone;
                }

                if (!(AFSupport.StringCompare(_mobilePhone, dcHeader.MobilePhone, true)))
                {
                    SetBool(ref didUpdate);
                    _mobilePhone = dcHeader.MobilePhone;
                }

                if (!(AFSupport.StringCompare(_ipPhone, dcHeader.IPPhone, true)))
                {
                    SetBool(ref didUpdate);
                    _ipPhone = dcHeader.IPPhone;
                }

                if (!(AFSupport.StringCompare(_faxNumber, dcHeader.FaxNumber, true)))
                {
                    SetBool(ref didUpdate);
                    _faxNumber = dcHeader.FaxNumber;
                }

                if (!(AFSupport.StringCompare(_pagerNumber, dcHeader.PagerNumber, true)))
                {
                    SetBool(ref didUpdate);
                    _pagerNumber = dcHeader.PagerNumber;
                }

                if (!(AFSupport.StringCompare(_imAddress, dcHeader.IMAddress, true)))
                {
                    SetBool(ref didUpdate);
                    _imAddress = dcHeader.IMAddress;
                }

                if (!(AFSupport.StringCompare(_postalAddress, dcHeader.PostalAddress, true)))
                {
                    SetBool(ref didUpdate);
                    _postalAddress = dcHeader.PostalAddress;
                }

                if (!(AFSupport.StringCompare(_preferredLanguage, dcHeader.PreferredLanguage, true)))
                {
                    SetBool(ref didUpdate);
                    _preferredLanguage = dcHeader.PreferredLanguage;
                }

                if (!(AFSupport.StringCompare(_canonicalName, dcHeader.CanonicalName, true)))
                {
                    SetBool(ref didUpdate);
                    _canonicalName = dcHeader.CanonicalName;
                }
            }

            // Runs on every header merge, so security and check-out state follow each merged
            // header.
            _security.UpdateSecurityInfo(header as IdcSecurityHeader);
            _transactable.UpdateCheckOutInfo(header as IdcCheckOutInfoHeader);

            return didUpdate;
        }


        internal override bool UpdateData(IdcObjectData data, IdcObjectHeader header, bool raiseEvents, bool inLoad)
        {

            bool didUpdate = false;
            // When StartUpdateInProgress returns false, no update happens and false is returned.
            if (!AFTransactable.StartUpdateInProgress())
                return false;
            try
            {
                didUpdate = base.UpdateData(data, header, raiseEvents, inLoad);
            }
            finally
            {
                // Finishing in the finally clears the in-progress state even when the base update
                // throws.
                AFTransactable.FinishUpdateInProgress();
            }
            return didUpdate;
        }


        /// <summary>
        /// Fetches contacts in pages of AFGlobalSettings.CollectionPageSize IDs. For example, 250
        /// IDs with a page size of 100 make requests of 100, 100 and 50. Each record updates a
        /// cached object or creates one, and the object is appended to whichever of the two lists
        /// are given; with neither, only the cache is filled.
        /// </summary>
        internal static void LoadReferencedObjects(PISystem system, ICollection<Guid> ids, List<AFObject> objList = null, AFNamedCollectionList<AFContact> list = null)
        {
            if (ids != null && ids.Count > 0)
            {
                int idsLeft = ids.Count;
                // The first buffer is the smaller of the ID count and the page size, so a short
                // list gets an exactly sized array.
                Guid[] findIds = new Guid[Math.Min(idsLeft, AFGlobalSettings.CollectionPageSize)];
                IEnumerator<Guid> idIterator = ids.GetEnumerator();
                do
                {
                    // On the last page the buffer shrinks to the remaining count; in the 250
                    // example, the third pass allocates 50 slots because 50 is less than 100.
                    if (idsLeft < findIds.Length)
                        findIds = new Guid[idsLeft];
                    // A false result from GetNextIDChunck ends paging even when idsLeft is still
                    // above zero.
                    if (!AFSupport.GetNextIDChunck(idIterator, findIds))
                        break;
                    idsLeft -= findIds.Length;
                    dcContact[] dataList;
                    using (AFSerialProxy proxy = system.GetProxy(false))
                    {
                        // The false argument fetches without a check-out, unlike the true passed
                        // by CheckOutContacts.
                        dataList = proxy.GetContacts(findIds, false);
                    }
                    if (dataList != null && dataList.Length > 0)
                    {
                        foreach (dcContact item in dataList)
                        {
                            // Null records and records with an empty ID are skipped and appear in
                            // neither list.
                            if ((item?.ID ?? Guid.Empty) == Guid.Empty)
                                continue;

                            // The cache is searched with a null time argument; an existing object
                            // is updated in place with events off and inLoad true.
                            AFContact afObject = system.Manager.Contacts.FindObject(null, item.ID, true);
                            if (afObject != null)
                            {
                                afObject.UpdateData(item, item, false, true);
                            }
                            else
                            {
                                // New objects go through Create, which registers them in the cache
                                // and may return an instance already there.
                                afObject = AFContact.Create(system, item);
                                if (afObject == null)
                                {
                                    if (AFETWTrace.IsCacheVerboseEnabled)
                                        AFETWTrace.Write(ETW_ATTEMPT_LOAD_DELETED_OBJECT, afObject);
                                    continue;
                                }
                            }

                            // Each object is appended to every list that was supplied, in the
                            // server's record order.
                            if (list != null)
                            {
                                list.Add(afObject);
                            }
                            if (objList != null)
                            {
                                objList.Add(afObject);
                            }
                        }
                    }
                } while (idsLeft > 0);
            }
        }
    }

}
