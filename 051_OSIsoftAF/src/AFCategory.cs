/*
 * Represents a named category of one kind (element, attribute, analysis, notification rule,
 * reference type or table) and keeps it in step with the server. Static entry points such as
 * FindCategory, LoadCategories, CheckOutCategories and DeleteCategories fetch dcCategory records
 * through a serial proxy and route them through Create or LoadReferencedObjects into the system's
 * shared category cache. UpdateData and UpdateHeaderImplementation copy server records into the
 * local fields. GetChanges goes the other way: it writes a category's own header, or, when the
 * category sits in an owner's reference collection, a typed reference record on that owner.
 * RemoteCheckIn and RemoteApplyChangesCategory send those records back, and the remaining code
 * builds ';'-delimited category strings for matching and handles XML/CSV export and import.
 */
using OSIsoft.AF.Asset;
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Text;

using OSIsoft.AF.Time;

namespace OSIsoft.AF
{
    /// <summary>
    /// An AFCategory object is a user-defined classification attribute that can be assigned to AFAttribute objects and AFElement objects.
    /// These categories enable a set of tools, such as the AFEventFrame, and locations in user interfaces, such as the AFElement Template window,
    /// to show only those categories associated with the particular tool or interface.
    /// The predefined OSIsoft AF tools look for two default category names (insensitive to case), 'Archive' and 'Reference', in
    /// AFEventFrame and AFElement Templates, respectively. If you use these category names, the predefined tools will automatically find and use those categories.
    /// </summary>
    /// <seealso cref="OSIsoft.AF.AFObject" />
    /// <seealso cref="OSIsoft.AF.IAFTransactable" />
    /// <seealso cref="OSIsoft.AF.IAFChangedEvent" />
    /// <seealso cref="OSIsoft.AF.IAFSecurable" />
    /// <seealso cref="OSIsoft.AF.IAFNamedObject" />
    /// <seealso cref="OSIsoft.AF.IAFObjectDescription" />
    /// <seealso cref="System.IComparable{OSIsoft.AF.AFCategory}" />
    [Serializable]
    public sealed class AFCategory : AFObject, IAFTransactable, IAFChangedEvent, IAFSecurable, IAFNamedObject, IAFObjectDescription, IComparable<AFCategory>
    {
        /// <summary>
        /// Single shared instance behind the None property; it stays null until None is first read.
        /// </summary>
        private static AFCategory _none;

        /// <summary>
        /// Local copy of the description. UpdateHeaderImplementation replaces it when the server
        /// value differs, the Description setter writes it after auto check-out, and GetChanges
        /// sends it in the category header.
        /// </summary>
        private string _description;

        /// <summary>
        /// Kind of this category. It stays AFIdentity.Unknown for categories made by the public
        /// constructors until AddToCollection derives it from the parent collection, and it is
        /// exposed only through StorageForIdentity.
        /// </summary>
        private AFIdentity _identity;

        /// <summary>
        /// Holds check-out state, load state and the Changed event for this category. Every
        /// constructor assigns it, but only after StorageForName, which is why LoadHeader and Load
        /// guard against null.
        /// </summary>
        private readonly OSIsoft.AF.Support.AFTransactable _transactable;
        /// <summary>
        /// Security state that UpdateHeaderImplementation refreshes from each header the server
        /// sends.
        /// </summary>
        private readonly AFSecurity _security;

        /// <summary>
        /// Shared by XML export, CSV column definitions and the import lookup in ImportNodeUpdate,
        /// so all three read and write the same name.
        /// </summary>
        private const string XML_DESCRIPTION_COL = "Description";
        /// <summary>
        /// Used only on the CSV path of ExportCore and in GetCsvColumns.
        /// </summary>
        private const string CSV_CREATIONDATE_COL = "CreationDate";
        private const string CSV_MODIFYDATE_COL = "ModifyDate";

        /// <summary>
        /// Re-reads this category from the server by ID and name, optionally checking it out, and
        /// reports through alreadyCheckedOut whether the server found it already checked out. A
        /// null record means the server no longer has the category, so it is then treated as
        /// deleted locally.
        /// </summary>
        internal override bool RemoteUpdateData(bool checkOut, bool raiseEvents, bool inLoad, out bool alreadyCheckedOut)
        {
            Service.dcCategory data;
            // The proxy is disposed as soon as the record arrives, so applying the data below
            // happens without the proxy held.
            using (Support.AFSerialProxy proxy = GetProxy(false))
            {
                data = proxy.GetCategory(ID, GetMyName(), checkOut, out alreadyCheckedOut);
            }
            if (data != null)
            {
                // A dcCategory carries both the data and the header, so the same record is passed
                // for both arguments.
                return UpdateData(data, data, raiseEvents, inLoad);
            }
            else
            {
                if (Diagnostics.AFETWTrace.IsCacheVerboseEnabled)
                {
                    Diagnostics.AFETWTrace.Write(Properties.NonTranslatable.ETW_ATTEMPT_LOAD_DELETED_OBJECT, this);
                }
                // The category is marked deleted, evicted from the system's category cache and
                // given a queued Delete event. Returning true reports the local state as changed.
                IsDeleted = true;
                this.PISystem.Manager.Categories.RemoveObject(this, true);
                AddChangedEvent(AFChangeAction.Delete);
                return true;
            }
        }

        /// <summary>
        /// A deleted category is sent only as an identity in the deleted list. Otherwise a fresh
        /// dcCategory is filled by GetChanges with no parent collection, which takes the branch
        /// that writes description, database ID and category type into the header.
        /// </summary>
        internal override void RemoteCheckIn()
        {
            if (IsDeleted)
            {
                Service.dcObjectIdentity deletedIdentity = new Service.dcObjectIdentity(this);
                RemoteCheckInCategory(Database, null, new Service.dcObjectIdentity[] { deletedIdentity });
            }
            else
            {
                Service.dcCategory data = new Service.dcCategory();
                GetChanges(data, data);
                RemoteCheckInCategory(Database, new Service.dcCategory[] { data }, null);
            }
        }

        /// <summary>
        /// Same flow as RemoteCheckInCategory, except it calls ApplyChangesCategory and passes
        /// false instead of true as the first flag of UpdateChangedObjects. The server returns one
        /// new revision per object plus minor and major versions, which UpdateChangedObjects
        /// applies to the affected local objects.
        /// </summary>
        internal static void RemoteApplyChangesCategory(AFDatabase database, Service.dcCategory[] changes, Service.dcObjectIdentity[] deletedIdentities)
        {
            long[] minorVersions;
            System.DateTime majorVersion;
            int[] newRevisions;
            using (Support.AFSerialProxy proxy = database.GetProxy(false))
            {
                newRevisions = proxy.ApplyChangesCategory(changes, deletedIdentities,
                    out minorVersions, out majorVersion);
            }
            UpdateChangedObjects(database.PISystem, false, false, changes, deletedIdentities, newRevisions, minorVersions, majorVersion);
        }

        /// <summary>
        /// Sends changed and deleted categories in one proxy call, then hands the returned
        /// revisions and versions to UpdateChangedObjects with its first flag set to true.
        /// </summary>
        internal static void RemoteCheckInCategory(AFDatabase database, Service.dcCategory[] changes, Service.dcObjectIdentity[] deletedIdentities)
        {
            long[] minorVersions;
            System.DateTime majorVersion;
            int[] newRevisions;
            using (Support.AFSerialProxy proxy = database.GetProxy(false))
            {
                newRevisions = proxy.CheckInCategory(changes, deletedIdentities,
                    out minorVersions, out majorVersion);
            }
            UpdateChangedObjects(database.PISystem, true, false, changes, deletedIdentities, newRevisions, minorVersions, majorVersion);
        }

        /// <summary>
        /// Maps the server's category type to the singular identity, for example
        /// dcCategoryType.CategoryTable to AFIdentity.CategoryTable. The default label shares its
        /// body with CategoryElement, so any unlisted type becomes an element category.
        /// </summary>
        internal static AFIdentity Type2Identity(Service.dcCategoryType categoryType)
        {
            switch (categoryType)
            {
                case Service.dcCategoryType.CategoryAttribute:
                    return AFIdentity.CategoryAttribute;

                case Service.dcCategoryType.CategoryNotificationRule:
                    return AFIdentity.CategoryNotificationRule;

                case Service.dcCategoryType.CategoryReferenceType:
                    return AFIdentity.CategoryReferenceType;

                case Service.dcCategoryType.CategoryTable:
                    return AFIdentity.CategoryTable;

                case Service.dcCategoryType.CategoryAnalysis:
                    return AFIdentity.CategoryAnalysis;

                default:
                case Service.dcCategoryType.CategoryElement:
                    return AFIdentity.CategoryElement;
            }
        }

        /// <summary>
        /// Accepts both the singular item identities and the plural collection identities, so a
        /// collection's identity and a category's identity map to the same server type. Anything
        /// else, including Unknown, maps to CategoryElement.
        /// </summary>
        internal static Service.dcCategoryType Identity2Type(AFIdentity identity)
        {
            switch (identity)
            {
                case AFIdentity.CategoryAnalysis:
                case AFIdentity.CategoriesAnalysis:
                    return Service.dcCategoryType.CategoryAnalysis;

                case AFIdentity.CategoryAttribute:
                case AFIdentity.CategoriesAttribute:
                    return Service.dcCategoryType.CategoryAttribute;

                case AFIdentity.CategoryNotificationRule:
                case AFIdentity.CategoriesNotificationRule:
                    return Service.dcCategoryType.CategoryNotificationRule;

                case AFIdentity.CategoryReferenceType:
                case AFIdentity.CategoriesReferenceType:
                    return Service.dcCategoryType.CategoryReferenceType;

                case AFIdentity.CategoryTable:
                case AFIdentity.CategoriesTable:
                    return Service.dcCategoryType.CategoryTable;

                default:
                    return Service.dcCategoryType.CategoryElement;

            }
        }

        /// <summary>
        /// Recomputed on each read, so a category whose identity is still Unknown reports
        /// CategoryElement.
        /// </summary>
        private Service.dcCategoryType TypeOfCategory => Identity2Type(Identity);

        /// <summary>
        /// Works in two modes. When the parent is a reference collection, the category is assigned
        /// to some owner: a reference record of the right type is built, filled by the base class
        /// and appended to the owner's lists in changes or header. Otherwise the category's own
        /// header receives its description, database and type.
        /// </summary>
        internal override void GetChanges(Service.IdcObjectData changes, Service.IdcObjectHeader header, AFCollection parentCollection = null, int idx = 0)
        {
            Service.IdcObjectHeader dhead = header;

            // The first switch only chooses the reference record type. The default label is
            // written before some case labels, but C# matches cases regardless of their position,
            // so default applies only to identities not listed.
            if (parentCollection != null && parentCollection.IsRefCollection)
            {
                switch (Identity)
                {
                    case AFIdentity.CategoryAttribute:
                        // An attribute header needs a dcAttributeCategory record. Anything else
                        // here is treated as an attribute template and gets a
                        // dcAttributeTemplateCategory record.
                        if (header is Service.dcAttribute)
                        {
                            dhead = new Service.dcAttributeCategory();
                        }
                        else
                        {   // dcAttributeTemplate
                            dhead = new Service.dcAttributeTemplateCategory();
                        }
                        break;

                    default:
                        // A collection of allowed child categories yields a port category record
                        // for a port header and a generic reference otherwise. A collection of
                        // allowed parents always yields a generic reference.
                        if (parentCollection.AllowedChild)
                        {
                            if (header is Service.dcPort)
                            {
                                dhead = new Service.dcPortCategory();
                            }
                            else
                            {
                                dhead = new Service.dcGenericReference();
                            }
                        }
                        else if (parentCollection.AllowedParent)
                        {
                            dhead = new Service.dcGenericReference();
                        }
                        else if (!IsFromTemplate(parentCollection as AFCategories))
                        {
                        //header will actually be dcElementTemplate, but child class dcPoint is dcElement 
                        //so it will cause problem if we force cast. 
                            dhead = new Service.dcCategoryReference();
                        }
                        else
                        {
                            // A category that IsFromTemplate reports as supplied by the owner's
                            // template is skipped entirely. Returning before base.GetChanges means
                            // no record is filled or added for it.
                            return;
                        }
                        break;

                    case AFIdentity.CategoryReferenceType:
                        dhead = new Service.dcGenericReference();
                        break;

                    case AFIdentity.CategoryAnalysis:
                    case AFIdentity.CategoryNotificationRule:
                    case AFIdentity.CategoryTable:
                        dhead = new Service.dcCategoryReference();
                        break;
                }
            }
            // The base class fills dhead, which is either the new reference record or the caller's
            // header when no reference collection is involved.
            base.GetChanges(changes, dhead, parentCollection, idx);
            // The second switch attaches the filled record to the owner. Most branches also add
            // this category to CategoriesStringList, from which BuildCategoryString later builds
            // the ';'-delimited string.
            if (parentCollection != null && parentCollection.IsRefCollection)
            {
                switch (Identity)
                {
                    case AFIdentity.CategoryAnalysis:
                        // The changes object is either an analysis or an analysis template. Both
                        // expose the same two lists, and the template is used when the first cast
                        // fails.
                        Service.dcAnalysis typedChanges_CA = changes as Service.dcAnalysis;
                        Service.dcCategoryReference catRef_CA = dhead as Service.dcCategoryReference;
                        if (typedChanges_CA != null)
                        {
                            // Only add if the changes in an instance of dcAnalysis.
                            typedChanges_CA.CategoriesAnalysisList.Add(catRef_CA);
                            typedChanges_CA.CategoriesStringList.Add(this);
                        }
                        else
                        {
                            Service.dcAnalysisTemplate analysisTemplateChanges_CA = changes as Service.dcAnalysisTemplate;
                            analysisTemplateChanges_CA.CategoriesAnalysisList.Add(catRef_CA);
                            analysisTemplateChanges_CA.CategoriesStringList.Add(this);
                        }
                        break;

                    case AFIdentity.CategoryAttribute:
                        // The attribute branch uses header rather than changes, which matches the
                        // record type chosen above. It adds only to AttributeCategoryList, not to
                        // a category string list.
                        Service.dcAttribute typedHeader_CA = header as Service.dcAttribute;
                        if (typedHeader_CA != null)
                        {
                            Service.dcAttributeCategory category_CA = dhead as Service.dcAttributeCategory;
                            typedHeader_CA.AttributeCategoryList.Add(category_CA);
                        }
                        else
                        {
                            Service.dcAttributeTemplate header_CA = header as Service.dcAttributeTemplate;
                            Service.dcAttributeTemplateCategory category_TCA = dhead as Service.dcAttributeTemplateCategory;
                            header_CA.AttributeCategoryList.Add(category_TCA);
                        }
                        break;

                    default:
                    case AFIdentity.CategoryElement:
                        // Under an allowed-child collection, a record is added only when the
                        // header is a port, in which case it goes to the port's allowed element
                        // categories. Any other header adds nothing.
                        if (parentCollection.AllowedChild)
                        {
                            Service.dcPort port = header as Service.dcPort;
                            if (port != null)
                            {
                                Service.dcPortCategory typedChanges_CE = dhead as Service.dcPortCategory;
                                port.AllowedElementCategoryList.Add(typedChanges_CE);
                            }
                        }
                        else
                        {
                            // Outside allowed-child collections, the owner is either an
                            // element-like object or an element template, and each has its own
                            // list name for the reference.
                            Service.IdcBaseElement typedChanges_CE = changes as Service.IdcBaseElement;
                            Service.dcCategoryReference catRef_CE = dhead as Service.dcCategoryReference;
                            if (typedChanges_CE != null)
                            {
                                typedChanges_CE.CategoriesElementList.Add(catRef_CE);
                                typedChanges_CE.CategoriesStringList.Add(this);
                            }
                            else
                            {
                                Service.dcElementTemplate elementTemplateChanges_CE = changes as Service.dcElementTemplate;
                                elementTemplateChanges_CE.CategoriesElemenTemplatetList.Add(catRef_CE);
                                elementTemplateChanges_CE.CategoriesStringList.Add(this);
                            }
                        }
                        break;

                    case AFIdentity.CategoryReferenceType:
                        // Reference-type categories are always attached to a dcReferenceType
                        // owner, with no template alternative.
                        Service.dcReferenceType typedHeader_CR = changes as Service.dcReferenceType;
                        typedHeader_CR.CategoriesReferenceTypeList.Add(dhead as Service.dcGenericReference);
                        typedHeader_CR.CategoriesStringList.Add(this);
                        break;

                    case AFIdentity.CategoryTable:
                        // Table categories are always attached to a dcTable owner.
                        Service.dcTable typedHeader_CT = changes as Service.dcTable;
                        Service.dcCategoryReference catRef_CT = dhead as Service.dcCategoryReference;

                        typedHeader_CT.CategoriesTableList.Add(catRef_CT);
                        typedHeader_CT.CategoriesStringList.Add(this);
                        break;

                    case AFIdentity.CategoryNotificationRule:
                        // The notification rule owner is either a rule or a rule template, chosen
                        // by the same cast fallback used for analyses.
                        Service.dcNotificationRule typedChanges_CNR = changes as Service.dcNotificationRule;
                        Service.dcCategoryReference catRef_CNR = dhead as Service.dcCategoryReference;
                        if (typedChanges_CNR != null)
                        {
                            typedChanges_CNR.CategoriesNotificationRuleList.Add(catRef_CNR);
                            typedChanges_CNR.CategoriesStringList.Add(this);
                        }
                        else
                        {
                            Service.dcNotificationRuleTemplate typedTemplateChanges_CNR = changes as Service.dcNotificationRuleTemplate;
                            typedTemplateChanges_CNR.CategoriesNotificationRuleList.Add(catRef_CNR);
                            typedTemplateChanges_CNR.CategoriesStringList.Add(this);
                        }
                        break;
                }
            }
            else
            {
                (header as Service.IdcCategoryHeader).Description = _description;
                (header as Service.IdcCategoryHeader).DatabaseID = Database.ID;
                (header as Service.IdcCategoryHeader).TypeOfCategory = TypeOfCategory;
            }
        }

        /// <summary>
        /// Combines the base change flag with a description comparison, and sets the flag through
        /// SetBool only when AFSupport.StringCompare reports a difference. Security and check-out
        /// info are refreshed from every header, even one that is not a category header; the cast
        /// then passes null.
        /// </summary>
        internal override bool UpdateHeaderImplementation(Service.IdcObjectData data, Service.IdcObjectHeader header)
        {
            bool changed = base.UpdateHeaderImplementation(data, header);

            Service.IdcCategoryHeader typedHeader = header as Service.IdcCategoryHeader;
            if (typedHeader != null)
            {
                if (!AFSupport.StringCompare(_description, typedHeader.Description, true))
                {
                    AFObject.SetBool(ref changed);
                    _description = typedHeader.Description;
                }
            }
            _security.UpdateSecurityInfo(header as Service.IdcSecurityHeader);
            _transactable.UpdateCheckOutInfo(header as Service.IdcCheckOutInfoHeader);
            return changed;
        }

        /// <summary>
        /// Runs the base update only when StartUpdateInProgress succeeds, and returns false without
        /// changes otherwise. The finally block pairs each successful start with
        /// FinishUpdateInProgress even if the base update throws.
        /// </summary>
        internal override bool UpdateData(Service.IdcObjectData data, Service.IdcObjectHeader header, bool raiseEvents, bool inLoad)
        {
            bool changed = false;
            if (AFTransactable.StartUpdateInProgress())
            {
                try
                {
                    changed = base.UpdateData(data, header, raiseEvents, inLoad);
                }
                finally
                {
                    AFTransactable.FinishUpdateInProgress();
                }
            }
            return changed;
        }

        /// <summary>
        /// Loads categories by ID in pages of AFGlobalSettings.CollectionPageSize. Each returned
        /// record is matched by position to the ID requested in the same slot, then either marks a
        /// cached category deleted or reloads or creates one. Loaded categories are appended to
        /// list when one is given.
        /// </summary>
        internal static void LoadReferencedObjects(PISystem system, ICollection<Guid> ids, AFNamedCollectionList<AFCategory> list = null)
        {
            if (ids != null && ids.Count > 0)
            {
                int needed = ids.Count;
                // The first chunk holds min(count, page size) IDs. For example, 250 IDs with a
                // page size of 100 gives chunks of 100, 100 and then 50.
                Guid[] idChunk = new Guid[Math.Min(needed, AFGlobalSettings.CollectionPageSize)];
                IEnumerator<Guid> idsEnum = ids.GetEnumerator();

                // get objects and fill in data from chunks of the collection
                do
                {
                    // reset size of chunk if needed
                    if (needed < idChunk.Length)
                    {
                        // Only the last, partial chunk is reallocated, so GetNextIDChunck is asked
                        // for exactly the IDs still needed. In the example, needed drops to 50,
                        // which is below the array length of 100.
                        idChunk = new Guid[needed];
                    }

                    // fill chunk from enumerator, exit while if nothing copied
                    if (!AFSupport.GetNextIDChunck(idsEnum, idChunk))
                    {
                        break;
                    }

                    // check the ids we need and decrease number needed by size
                    needed -= idChunk.Length;

                    // get the data and cache it in the proper order originally from enumerator
                    Service.dcCategory[] cats;
                    using (Support.AFSerialProxy proxy = system.GetProxy(false))
                    {
                        cats = proxy.GetCategories(idChunk, false);
                    }
                    if (cats != null && cats.Length > 0)
                    {
                        // Records are matched by index to idChunk. If the server returns fewer
                        // records than IDs, the trailing IDs are skipped without being marked
                        // deleted.
                        for (int i = 0; i < idChunk.Length; i++)
                        {
                            // exit when we run out of data to load
                            if (i >= cats.Length)
                            {
                                break;
                            }

                            Service.dcCategory cat = cats[i];
                            // A null record or one with an empty ID means the server has no such
                            // category. A cached copy that is not yet deleted is marked deleted,
                            // evicted and given a Delete event.
                            if ((cat?.ID ?? Guid.Empty) == Guid.Empty)
                            {
                                AFCategory delCat = system.Manager.Categories.FindObject(null, idChunk[i], true);
                                if (delCat != null && !delCat.IsDeleted)
                                {
                                    if (Diagnostics.AFETWTrace.IsCacheVerboseEnabled)
                                    {
                                        Diagnostics.AFETWTrace.Write(Properties.NonTranslatable.ETW_ATTEMPT_LOAD_DELETED_OBJECT, delCat);
                                    }
                                    delCat.IsDeleted = true;
                                    system.Manager.Categories.RemoveObject(delCat, true);
                                    delCat.AddChangedEvent(AFChangeAction.Delete);
                                }
                            }
                            else
                            {
                                // An already cached instance is reloaded in place from the record,
                                // so existing references to it stay valid. Only IDs absent from
                                // the cache go through Create.
                                AFIdentity identity = Type2Identity(cat.CategoryType);
                                AFCategory newCat = system.Manager.Categories.FindObject(null, cat.ID, true);
                                if (newCat != null)
                                {
                                    newCat.AFTransactable.Load(cat);
                                }
                                else
                                {
                                    newCat = Create(system, null, identity, list, cat);
                                    if (newCat == null)
                                    {
                                        if (Diagnostics.AFETWTrace.IsCacheVerboseEnabled)
                                        {
                                            Diagnostics.AFETWTrace.Write(Properties.NonTranslatable.ETW_ATTEMPT_LOAD_DELETED_OBJECT, newCat);
                                        }
                                        // When Create yields nothing, that ID is skipped and
                                        // nothing is added to list.
                                        continue;
                                    }
                                }
                                if (list != null)
                                {
                                    list.Add(newCat);
                                }
                            }
                        }
                    }
                }
                while (needed > 0);
            }
        }

        /// <summary>
        /// Backing store read by the base class. Identity has no setter here; it changes only
        /// through _identity, in AddToCollection and None.
        /// </summary>
        internal override AFIdentity StorageForIdentity
        {
            get { return _identity; }
        }

        internal sealed override AFName StorageForName { get; set; }

        internal override bool StorageForIsDeleted { get; set; }

        internal override AFBasicSecurityRights StorageForBasicSecurityRights { get; set; }

        #region Constructors / Factory methods

        /// <summary>
        /// Initializes a temporary instance of the <see cref="AFCategory"/> class.
        /// </summary>
        public AFCategory() : this("*") { }

        /// <summary>
        /// Initializes a temporary instance of the <see cref="AFCategory"/> class.
        /// </summary>
        /// <param name="name">The name.</param>
        public AFCategory(string name) : this(AFIdentity.Unknown, Support.AFGuid.NewGuid(AFIdentity.Unknown, null), name, false) { }

        /// <summary>
        /// Used by the public constructors and by Create for header-only data. The name is created
        /// before the transactable, and a category built outside a load is checked out at once. For
        /// example, new AFCategory("Pump") gets identity Unknown, a new ID and an immediate
        /// CheckOut.
        /// </summary>
        private AFCategory(AFIdentity identity, Guid id, string name, bool inLoad) : base(id)
        {
            StorageForName = AFName.Create(this, name, inLoad);
            _identity = identity;
            _transactable = new Support.AFTransactable(this);
            _security = new AFSecurity(this);
            if (!inLoad)
            {
                CheckOut();
            }
        }

        /// <summary>
        /// Builds a category inside a parent collection, then offers it to the system's category
        /// cache. If the cache hands back an object, that object is returned and the new one is
        /// dropped. Otherwise the new category is checked out when not loading. With no PISystem,
        /// the null-conditional skips the cache step.
        /// </summary>
        internal static AFCategory Create(AFIdentity identity, AFCollection parentCollection, Guid id, string name, bool inLoad)
        {
            AFCategory newObject = new AFCategory(identity, parentCollection, id, name, inLoad);
            AFCategory serverObject = newObject.PISystem?.Manager.Categories.AddObject(newObject, true, true);
            if (serverObject != null)
            {
                return serverObject;
            }
            if (!inLoad)
            {
                newObject.CheckOut();
            }
            return newObject;
        }

        /// <summary>
        /// Unlike the other private constructor, this one never checks out. The Create that calls
        /// it decides that after the cache step.
        /// </summary>
        private AFCategory(AFIdentity identity, AFCollection parentCollection, Guid id, string name, bool inLoad)
            : base(parentCollection, id)
        {
            StorageForName = AFName.Create(this, name, inLoad);
            _identity = identity;
            _transactable = new Support.AFTransactable(this, inLoad, true);
            _security = new AFSecurity(this);
        }

        /// <summary>
        /// Builds a category from a server record. A full dcCategory goes through the data
        /// constructor and UpdateData, with events off and in-load mode; a bare header uses the
        /// header-only constructor and UpdateHeader. The caller's database and parent collection
        /// are applied only where the constructor left them unset. The result comes from
        /// AddObjectOrUseExisting, so callers must use it rather than newObject.
        /// </summary>
        internal static AFCategory Create(PISystem system, AFDatabase database, AFIdentity identity, AFCollection parentCollection, Service.IdcObjectHeader header)
        {
            Service.dcCategory cat = header as Service.dcCategory;
            bool isData = cat != null;
            AFCategory newObject;
            if (cat != null)
            {
                newObject = new AFCategory(identity, system, cat);
            }
            else
            {
                newObject = new AFCategory(identity, header.UniqueID, header.Name, true);
            }
            if (newObject.MyDatabase == null)
            {
                newObject.MyDatabase = database;
            }
            if (parentCollection != null)
            {
                newObject.MyParentCollection = parentCollection;
            }
            if (isData)
            {
                newObject.UpdateData(cat, header, false, true);
            }
            else
            {
                newObject.UpdateHeader(cat, header);
            }
            return system.Manager.Categories.AddObjectOrUseExisting(newObject);
        }

        /// <summary>
        /// The database is resolved from the record's DatabaseID through system.Databases. The
        /// transactable is created in load mode, so no check-out happens here.
        /// </summary>
        private AFCategory(AFIdentity identity, PISystem system, Service.dcCategory data)
            : base(data.ID)
        {
            StorageForName = AFName.Create(data.Name);
            MyDatabase = system.Databases[data.DatabaseID];
            _identity = identity;
            _transactable = new Support.AFTransactable(this, true, true);
            _security = new AFSecurity(this);
        }

        /// <summary>
        /// Sets the description directly, without check-out, validation or change events.
        /// </summary>
        internal void Initialize(string description)
        {
            _description = description;
        }
        #endregion

        #region IAFChangedEvent members

        /// <summary>
        /// Occurs when the PI AF SDK has changed an AF object.
        /// </summary>
        public event EventHandler<AFChangedEventArgs> Changed
        {
            [System.Diagnostics.DebuggerStepThrough]
            add
            {
                // Handlers are stored on the transactable, which raises Changed. Adding and
                // removing are traced only when event tracing is enabled.
                _transactable.Changed += value;
                if (Diagnostics.AFETWTrace.IsEventsEnabled)
                {
                    _transactable.WriteAddChangedEventHandler(value);
                }
            }
            [System.Diagnostics.DebuggerStepThrough]
            remove
            {
                _transactable.Changed -= value;
                if (Diagnostics.AFETWTrace.IsEventsEnabled)
                {
                    _transactable.WriteRemoveChangedEventHandler(value);
                }
            }
        }

        #endregion IAFChangedEvent members

        #region IAFTransactable members

        /// <summary>
        /// Exposes the same transactable instance that every IAFTransactable member below forwards
        /// to.
        /// </summary>
        internal override Support.AFTransactable AFTransactable { get { return _transactable; } }

        ///<summary>
        ///This provides a way for determining if a category is 'user defined' or is a system category
        ///as in 'Archive' and 'Reference'.  These categories will not be deletable.
        ///</summary>
        bool IAFTransactable.IsSystemDefined
        {
            get { return _transactable.IsSystemDefined; }
        }

        /// <summary>
        /// Determines whether an object is new and pending changes. Any checked out object will also report started.
        /// </summary>
        public bool IsNew { get { return _transactable.IsNew; } }


        /// <summary>
        /// Determines whether an object is dirty or pending changes. Any checked out object will also report dirty.
        /// </summary>
        public bool IsDirty { get { return _transactable.IsDirty; } }


        /// <summary>
        /// Gets the creation time of the object.
        /// </summary>
        AFTime IAFTransactable.CreationDate { get { return _transactable.CreationDate; } }


        /// <summary>
        /// Gets the latest checkin, applychanges, or create time of the object.
        /// </summary>
        AFTime IAFTransactable.ModifyDate { get { return _transactable.ModifyDate; } }


        /// <summary>
        /// Gets a value indicating what the current revision number of the object is.
        /// Does not guarantee that this object is in sync with the server revision number.
        /// This number is project-wide and not specific to this object.
        /// </summary>
        int IAFTransactable.RevisionNumber
        {
            get { return _transactable.RevisionNumber; }
        }


        /// <summary>
        /// Gets the checkout information for this object or null if not checked out.
        /// </summary>
        public AFCheckOutInfo CheckOutInfo { get { return _transactable.CheckOutInfo; } }


        /// <summary>
        /// Checks changed data into server and allows others to modify this object. All local checked out changed are sent to the server.
        /// </summary>
        public void CheckIn() { _transactable.CheckIn(); }

        /// <summary>
        /// Checks out data to a local cache and allows full data modifications by this thread.
        /// Local cache is available from all outside threads, but others can modify and checkout data and will be seen when checkin occurs,
        /// resulting in possible data merge issues in AFChangedEventArgs.  Security still applies to checkout.
        /// </summary>
        public bool CheckOut() { return _transactable.CheckOut(); }

        /// <summary>
        /// Undoes the checkout of this object and discards its local changes.
        /// </summary>
        /// <param name="force">Whether the undo of the checkout is forced.</param>
        public void UndoCheckOut(bool force)
        {
            // Passes null as the transactable's second argument.
            _transactable.UndoCheckOut(force, null);
        }


        /// <summary>
        /// Applies changes to the server without checkin (requires checkout)
        /// -or-
        /// Causes all asynchronous methods to have their data populated.
        /// </summary>
        public new void ApplyChanges() { _transactable.ApplyChanges(); }

        /// <summary>
        /// Reloads data from the server, from cache if possible.  If IsDirty is true and checked out to this thread, no data is changed.
        /// </summary>
        public void Refresh() { _transactable.Refresh(false, false); }

        #endregion IAFTransactable members

        internal override void DeleteNewObject(AFCollectionMode mode)
        {
            // Deletes through the parent AFCategories collection, which may be null for a category
            // not yet placed in one.
            DeleteNewObject(ParentCollection<AFCategories>(), mode);
        }

        [System.Diagnostics.DebuggerStepThrough]
        private new void LoadHeader(bool checkDeleted)
        {
            _transactable?.LoadHeader(checkDeleted);
        }

        [System.Diagnostics.DebuggerStepThrough]
        private new void Load()
        {
            _transactable?.Load();
        }

        /// <summary>
        /// Resets the last-update marker on the one database collection that matches this
        /// category's type, for example TableCategories for a table category. A category without a
        /// database changes nothing.
        /// </summary>
        internal override void ReloadParents(bool removeReference, object context)
        {
            if (Database != null)
            {
                switch (TypeOfCategory)
                {
                    case Service.dcCategoryType.CategoryElement:
                        Database.ElementCategories.ResetLastCollUpdate();
                        break;
                    case Service.dcCategoryType.CategoryAttribute:
                        Database.AttributeCategories.ResetLastCollUpdate();
                        break;
                    case Service.dcCategoryType.CategoryNotificationRule:
                        Database.NotificationRuleCategories.ResetLastCollUpdate();
                        break;
                    case Service.dcCategoryType.CategoryReferenceType:
                        Database.ReferenceTypeCategories.ResetLastCollUpdate();
                        break;
                    case Service.dcCategoryType.CategoryAnalysis:
                        Database.AnalysisCategories.ResetLastCollUpdate();
                        break;
                    case Service.dcCategoryType.CategoryTable:
                        Database.TableCategories.ResetLastCollUpdate();
                        break;
                    default:
                        return;
                }
            }
        }

        #region IAFSecurable

        internal override AFSecurity AFSecurity { get { return _security; } }

        /// <summary>
        /// Security arrives in the header, since UpdateHeaderImplementation refreshes _security
        /// from it, so loading the header with the deleted check is what loads security.
        /// </summary>
        internal override void LoadSecurity()
        {
            LoadHeader(true);
        }

        /// <summary>Gets the security information for this object.</summary>
        /// <remarks>
        /// This only indicates what the security is for this object. It does not indicate
        /// that an identity is security contact.  To determine if an identity may
        /// access an object, use <see cref="AFSecurity.IsAllowed" />.
        /// <para>To view security information, <see cref="Security.AFSecurityRights.Read" /> is needed.</para>
        /// </remarks>
        public AFSecurity Security
        {
            [System.Diagnostics.DebuggerStepThrough]
            get
            {
                // The header is loaded first so the returned security object reflects the server's
                // data.
                LoadHeader(true);
                return _security;
            }
        }

        /// <summary>
        /// Gets the security info.
        /// </summary>
        /// <param name="securityItem">The security item this object's Security object applies to.</param>
        /// <returns>The security information.
        /// Returns null if the security item is defined.</returns>
        [System.Diagnostics.DebuggerStepThrough]
        public AFSecurity GetSecurity(AFSecurityItem securityItem)
        {
            // Only AFSecurityItem.None maps to this category's own security. Every other item
            // returns null.
            if (securityItem == AFSecurityItem.None)
            {
                return Security;
            }
            else
            {
                return null;
            }
        }

        #endregion IAFSecurable members

        #region IComparable<AFCategory> Members

        /// <summary>
        /// A null other sorts first. Names are compared in the current culture, ignoring case, so
        /// "pump" and "Pump" compare as 0.
        /// </summary>
        int IComparable<AFCategory>.CompareTo(AFCategory other)
        {
            if (other == null) { return 1; }
            return string.Compare(Name, other.Name, StringComparison.CurrentCultureIgnoreCase);
        }

        #endregion IComparable<AFCategory> Members

        #region private methods

        /// <summary>
        /// Builds the category string.
        /// </summary>
        /// <param name="typedChanges">The typed changes.</param>
        /// <returns></returns>
        internal static string BuildCategoryString(Service.IdcBaseElement typedChanges)
        {
            // Returns an empty string when there are no changes or the owner reports no category
            // string. Otherwise it joins the names collected in CategoriesStringList.
            if (typedChanges == null || !typedChanges.HasCategoriesString)
            {
                return string.Empty;
            }
            return BuildCategoryString(typedChanges.CategoriesStringList);
        }

        /// <summary>
        /// Drops deleted categories, sorts the remaining names with the default string comparer and
        /// ends each with ';'. For example, Pump, Archive and a deleted Old give "Archive;Pump;".
        /// An empty or null list gives an empty string.
        /// </summary>
        internal static string BuildCategoryString(IList<AFCategory> list)
        {
            if (list == null || list.Count == 0)
            {
                return string.Empty;
            }
            List<string> catList = new List<string>(list.Count);
            foreach (AFCategory cat in list)
            {
                if (!cat.IsDeleted)
                {
                    catList.Add(cat.Name);
                }
            }
            catList.Sort();
            StringBuilder catValue = new StringBuilder();
            for (int i = 0; i < catList.Count; i++)
            {
                catValue.Append(catList[i]);
                catValue.Append(';');
            }
            return catValue.ToString();
        }

        /// <summary>
        /// Wraps a name in delimiters, so "Pump" becomes ";Pump;". IsMatch then finds only whole
        /// entries.
        /// </summary>
        internal static string GetCategoryMatchName(string categoryName)
        {
            return ";" + categoryName + ";";
        }

        /// <summary>
        /// A leading ';' is added to categoriesString because built strings have no delimiter
        /// before their first entry. For example, "Archive;Pump;" becomes ";Archive;Pump;", which
        /// contains ";pump;" when case is ignored, while ";Pum;" is not found. Pass false when
        /// categoryName is already wrapped.
        /// </summary>
        internal static bool IsMatch(string categoryName, string categoriesString, bool addMatchDelimiters = true)
        {
            if (addMatchDelimiters)
            {
                categoryName = GetCategoryMatchName(categoryName);
            }
            return (";" + categoriesString).IndexOf(categoryName, StringComparison.OrdinalIgnoreCase) >= 0;
        }

        #endregion Private methods

        #region static methods

        /// <summary>
        /// Depends on the declared order of AFIdentity: every value from CategoryAnalysis through
        /// CategoriesTable counts. The two notification rule identities are tested separately
        /// because they lie outside that range.
        /// </summary>
        internal static bool IsCategoryIdentity(AFIdentity identity)
        {
            return ((identity >= AFIdentity.CategoryAnalysis && identity <= AFIdentity.CategoriesTable) ||
                    identity == AFIdentity.CategoryNotificationRule || identity == AFIdentity.CategoriesNotificationRule);
        }
        #endregion

        /// <summary>
        /// Returns a predefined category used by events frames and templates that have no assigned category.
        /// For all operation, this category is treated as non-existent. For example, typically setting a category
        /// to None is same as setting it to a null (Nothing) reference. However, HasCategory(None) still returns true.
        /// </summary>
        public static AFCategory None
        {
            get
            {
                // Built once on first read. The name constructor checks the instance out like any
                // new category, and then its identity is forced to CategoryElement and its ID to
                // dcServerCommon.NoneID.
                if (_none == null)
                {
                    _none = new AFCategory("None");
                    _none._identity = AFIdentity.CategoryElement;
                    _none.ID = Service.dcServerCommon.NoneID;
                }
                return _none;
            }
        }

        /// <summary>
        /// Checks out categories whether they exist or not in the cache.
        /// </summary>
        /// <param name="system">system to use for lookup and check out</param>
        /// <param name="ids">An array of Category IDs to create and check out.</param>
        /// <param name="queryDate">Date for result set, pass a null reference to always get the latest</param>
        /// <returns>A new collection of checked out categories.</returns>
        public static AFNamedCollectionList<AFCategory> CheckOutCategories(PISystem system, IList<Guid> ids, object queryDate = null)
        {
            // A null or deleted system fails before anything else, and an empty ID list returns an
            // empty element-category list. The flag returned by InitEventItems is handed to
            // RaiseEventItems in the finally block, so the event batch is closed even when loading
            // throws.
            AFObject.CheckNullOrDeleted(nameof(system), system);
            if (ids == null || ids.Count == 0)
            {
                return new AFNamedCollectionList<AFCategory>(AFIdentity.CategoryElement, system);
            }

            bool raiseEvents = system.InitEventItems();
            try
            {
                // Below this compatibility number, each category is loaded and then checked out
                // one at a time. When a category has check-out info that does not report
                // IsCheckedOutThisSession, UpdateCheckOutInfoThisThread(false) is also applied to
                // it.
                if (system.ServerCompatibilityNumber < 210000000)
                {
                    var cats = LoadCategories(system, ids.ToArray());
                    foreach (AFCategory category in cats)
                    {
                        category.CheckOut();
                        if (!category.CheckOutInfo?.IsCheckedOutThisSession ?? false)
                        {
                            category.AFTransactable?.UpdateCheckOutInfoThisThread(false);
                        }
                    }

                    return cats;
                }

                Service.dcCategory[] data;
                using (Support.AFSerialProxy proxy = system.GetProxy(false))
                {
                    // Otherwise the server returns all records in one call, passing true where
                    // LoadReferencedObjects passes false. The list is built from them at the time
                    // resolved from queryDate and registered with the cache as a sponsor.
                    data = proxy.GetCategories(ids.ToArray(), true);
                }
                AFTime time = AFTime.ResolveQueryDate(queryDate);
                AFNamedCollectionList<AFCategory> result = new AFNamedCollectionList<AFCategory>(AFIdentity.CategoryElement, AFCollectionType.CategoriesGeneric, system, (OSIsoft.AF.Service.IdcObjectData[])data, time);
                Diagnostics.AFCache.SponsorCreated(result);
                return result;
            }
            finally
            {
                system.RaiseEventItems(raiseEvents);
            }
        }

        /// <summary>
        /// Deletes a list of categories.
        /// </summary>
        /// <param name="system">The system containing the db and categories</param>
        /// <param name="ids">the id list to delete</param>
        public static void DeleteCategories(PISystem system, IList<Guid> ids)
        {
            // A null or deleted system fails before anything else; a null or empty ID list does
            // nothing.
            AFObject.CheckNullOrDeleted(nameof(system), system);
            if (ids == null || ids.Count == 0)
            {
                return;
            }

            bool raiseEvents = system.InitEventItems();
            try
            {
                // Below the same compatibility number, each category is loaded, its owning
                // AFCategories collection is found, it is removed from that collection and then
                // all are checked in together. Categories for which no collection can be found are
                // skipped.
                if (system.ServerCompatibilityNumber < 210000000)
                {
                    AFNamedCollectionList<AFCategory> list = LoadCategories(system, ids.ToArray());
                    List<IAFTransactable> checkInList = new List<IAFTransactable>(list.Count);
                    foreach (var cat in list)
                    {
                        // locate the correct category container, override can conflict
                        AFCategories categories = cat.ParentCollection<AFCategories>();
                        // When no parent collection is set, the database collection matching the
                        // category's identity is used instead. An identity not listed leaves
                        // categories null.
                        if (categories == null)
                        {
                            switch (cat.Identity)
                            {
                                case AFIdentity.CategoryAnalysis:
                                    categories = cat.Database?.AnalysisCategories;
                                    break;
                                case AFIdentity.CategoryAttribute:
                                    categories = cat.Database?.AttributeCategories;
                                    break;
                                case AFIdentity.CategoryElement:
                                    categories = cat.Database?.ElementCategories;
                                    break;
                                case AFIdentity.CategoryNotificationRule:
                                    categories = cat.Database?.NotificationRuleCategories;
                                    break;
                                case AFIdentity.CategoryReferenceType:
                                    categories = cat.Database?.ReferenceTypeCategories;
                                    break;
                                case AFIdentity.CategoryTable:
                                    categories = cat.Database?.TableCategories;
                                    break;
                            }
                        }
                        if (categories != null)
                        {
                            // A category whose check-out info exists but is not checked out to
                            // this caller has its check-out force-undone before removal.
                            // Categories with no check-out info skip this step.
                            if (!cat.CheckOutInfo?.IsCheckedOutToMe ?? false)
                            {
                                cat.UndoCheckOut(true);
                            }
                            categories.Remove(cat);
                            checkInList.Add(cat);
                        }
                    }

                    // mark each for deletion
                    system.CheckIn(checkInList);
                    return;
                }

                // Otherwise one server call deletes all IDs. Afterwards, each category still
                // cached and not already deleted gets a Delete event and is removed locally
                // through DeleteItem.
                using (Support.AFSerialProxy proxy = system.GetProxy(false))
                {
                    proxy.DeleteCategories(ids.ToArray());
                }

                foreach (Guid id in ids)
                {
                    AFCategory cat = system.Manager.Categories.FindObject(id, Guid.Empty, true);
                    if (!cat?.IsDeleted ?? false)
                    {
                        cat.AFTransactable.AddChangedEvent(AFChangeAction.Delete, Guid.Empty);
                        cat.DeleteItem(cat.Database, false, true, true, false);
                    }
                }
            }
            finally
            {
                system.RaiseEventItems(raiseEvents);
            }
        }

        /// <summary>
        /// Finds the category object with the specified identifier.
        /// </summary>
        /// <param name="system">The system object to find the category object from.</param>
        /// <param name="id">The unique ID of the category object.</param>
        public static AFCategory FindCategory(PISystem system, Guid id)
        {
            // Looks in the system's category cache first and asks the server only on a miss. A
            // category that is missing on the server, or found but marked deleted, yields null.
            AFObject.CheckNullOrDeleted(nameof(system), system);
            AFCategory category = system.Manager.Categories.FindObject(system, id, true);
            if (category == null)
            {
                Service.dcCategory data;
                using (Support.AFSerialProxy proxy = system.GetProxy(false))
                {
                    bool alreadyCheckedOut;
                    data = proxy.GetCategory(id, null, false, out alreadyCheckedOut);
                }
                if (data != null)
                {
                    // The server type decides the identity, so a category fetched here gets its
                    // kind without any parent collection.
                    AFIdentity identity = Type2Identity(data.CategoryType);
                    category = Create(system, null, identity, null, data);
                    Diagnostics.AFCache.SponsorCreated(category);
                }
            }
            if (category?.IsDeleted ?? true)
            {
                return null;
            }
            return category;
        }

        /// <summary>
        /// Loads the categories with the specified IDs.
        /// </summary>
        /// <param name="system">The system to load from.</param>
        /// <param name="ids">The array fo IDs to load.</param>
        public static AFNamedCollectionList<AFCategory> LoadCategories(PISystem system, Guid[] ids)
        {
            // Splits the requested IDs into categories already cached and loaded, which are added
            // directly unless deleted, and IDs that need loading. The dictionary keys collapse
            // duplicate IDs, so each ID is fetched at most once. Loaded results are appended after
            // the cached ones.
            AFObject.CheckNullOrDeleted(nameof(system), system);
            AFNamedCollectionList<AFCategory> results = new AFNamedCollectionList<AFCategory>(system);
            if (ids == null || ids.Length == 0)
            {
                return results;
            }
            Dictionary<Guid, AFCategory> categoriesToLoad = new Dictionary<Guid, AFCategory>(ids.Length);
            foreach (Guid id in ids)
            {
                AFCategory category = system.Manager.Categories.FindObject(system, id, true);
                if (category?.AFTransactable?.IsLoaded != true)
                {
                    categoriesToLoad[id] = category;
                }
                else if (!category.IsDeleted)
                {
                    results.Add(category);
                }
            }

            if (categoriesToLoad.Count > 0)
            {
                LoadReferencedObjects(system, categoriesToLoad.Keys, results);
            }
            Diagnostics.AFCache.SponsorCreated(results);
            return results;
        }

        /// <summary>
        /// Gets the name of the current object.
        /// </summary>
        public string Name
        {
            // Reads go through MyName, which loads the header first. Writes go to the base MyName
            // setter.
            [System.Diagnostics.DebuggerStepThrough]
            get { return MyName; }
            set
            {
                MyName = value;
            }
        }

        internal override string MyName
        {
            // Loads the header without the deleted check before returning the base name.
            [System.Diagnostics.DebuggerStepThrough]
            get { LoadHeader(false); return base.MyName; }
        }

        /// <summary>
        /// Gets the full description of the object.
        /// </summary>
        public string Description
        {
            // Loads the header with the deleted check and never returns null.
            [System.Diagnostics.DebuggerStepThrough]
            get { LoadHeader(true); return NonNullString(_description); }
            set
            {
                // The comparison reads Description, which loads the header, so an unchanged value
                // causes no check-out or events. A new value is validated first. Auto check-out
                // and the assignment run inside one event bracket, and RaiseEventItems runs even
                // if the check-out throws.
                if (this.Description != value)
                {
                    ValidateDescription(value);
                    bool raiseEvents = InitEventItems();
                    try
                    {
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
        /// Get the owning database.
        /// </summary>
        public AFDatabase Database
        {
            [System.Diagnostics.DebuggerStepThrough]
            get { return MyDatabase; }
        }

        protected override void ValidateNameInParentCollection(string newName)
        {
            // Name uniqueness is checked against the parent AFCategories collection, which may be
            // null for an unplaced category.
            ValidateName<AFCategory>(ParentCollection<AFCategories>(), newName, "name");
        }

        protected override void ChangeItemName(string oldName, string newName, bool force, bool inLoad)
        {
            // Only the parent collection's entry is renamed. With no parent collection nothing
            // happens here.
            AFCategories collection = ParentCollection<AFCategories>();
            if (collection != null)
            {
                collection.ChangeItemName(this, newName);
            }
        }

        /// <summary>
        /// A category with Unknown identity takes its kind from the collection's identity, plural
        /// to singular, and anything else becomes CategoryElement. A category that already has a
        /// kind is checked against the collection and throws ArgumentException on a mismatch. For
        /// example, a table category added to an attribute-categories collection throws.
        /// </summary>
        internal override bool AddToCollection(AFCollection parentCollection)
        {
            if (Identity == AFIdentity.Unknown)
            {
                switch (parentCollection.Identity)
                {
                    case AFIdentity.CategoriesAnalysis:
                        _identity = AFIdentity.CategoryAnalysis;
                        break;
                    case AFIdentity.CategoriesAttribute:
                        _identity = AFIdentity.CategoryAttribute;
                        break;
                    case AFIdentity.CategoriesReferenceType:
                        _identity = AFIdentity.CategoryReferenceType;
                        break;
                    case AFIdentity.CategoriesTable:
                        _identity = AFIdentity.CategoryTable;
                        break;
                    case AFIdentity.CategoriesNotificationRule:
                        _identity = AFIdentity.CategoryNotificationRule;
                        break;
                    default:
                        _identity = AFIdentity.CategoryElement;
                        break;
                }
            }
            else if (parentCollection.ItemIdentity != AFIdentity.Unknown)
            {
                AFIdentity identity = parentCollection.Identity;
                if (parentCollection.IsUserDefined)
                {
                    identity = parentCollection.ItemIdentity;
                }
                switch (identity)
                {
                    case AFIdentity.CategoryAttribute:
                    case AFIdentity.CategoriesAttribute:
                        if (Identity == AFIdentity.CategoryAttribute)
                        {
                            break;
                        }
                        throw new ArgumentException(AFSupport.FormatString(Properties.Resources.ERR_INVALID_CATEGORY_TYPE, FriendlyName(true, false), parentCollection.Identity), Name);
                    case AFIdentity.CategoryElement:
                    case AFIdentity.CategoriesElement:
                        if (Identity == AFIdentity.CategoryElement)
                        {
                            break;
                        }
                        throw new ArgumentException(AFSupport.FormatString(Properties.Resources.ERR_INVALID_CATEGORY_TYPE, FriendlyName(true, false), parentCollection.Identity), Name);
                    case AFIdentity.CategoryNotificationRule:
                    case AFIdentity.CategoriesNotificationRule:
                        if (Identity == AFIdentity.CategoryNotificationRule)
                        {
                            break;
                        }
                        throw new ArgumentException(AFSupport.FormatString(Properties.Resources.ERR_INVALID_CATEGORY_TYPE, FriendlyName(true, false), parentCollection.Identity), Name);
                    case AFIdentity.CategoryReferenceType:
                    case AFIdentity.CategoriesReferenceType:
                        if (Identity == AFIdentity.CategoryReferenceType)
                        {
                            break;
                        }
                        throw new ArgumentException(AFSupport.FormatString(Properties.Resources.ERR_INVALID_CATEGORY_TYPE, FriendlyName(true, false), parentCollection.Identity), Name);
                    case AFIdentity.CategoryTable:
                    case AFIdentity.CategoriesTable:
                        if (Identity == AFIdentity.CategoryTable)
                        {
                            break;
                        }
                        throw new ArgumentException(AFSupport.FormatString(Properties.Resources.ERR_INVALID_CATEGORY_TYPE, FriendlyName(true, false), parentCollection.Identity), Name);
                    case AFIdentity.CategoryAnalysis:
                    case AFIdentity.CategoriesAnalysis:
                        if (Identity == AFIdentity.CategoryAnalysis)
                        {
                            break;
                        }
                        throw new ArgumentException(AFSupport.FormatString(Properties.Resources.ERR_INVALID_CATEGORY_TYPE, FriendlyName(true, false), parentCollection.Identity), Name);
                }
            }
            // The name is expanded and validated against the collection before the base class adds
            // the category.
            ExpandAndValidateName<AFCategory>(parentCollection, Name, true);
            return base.AddToCollection(parentCollection);
        }

        /// <summary>
        /// Reports whether this category comes from the owner's template, which GetChanges uses to
        /// skip it. Only non-user-defined reference collections are considered, and the switch is
        /// on this category's own Identity. Analyses and notification rules count when their owner
        /// has any template; attributes count when their template's categories contain this one.
        /// </summary>
        internal bool IsFromTemplate(AFCategories parentCollection)
        {
            if (parentCollection != null && !parentCollection.IsUserDefined && parentCollection.IsRefCollection)
            {
                switch (Identity)
                {
                    case AFIdentity.CategoryAttribute:
                        // category-in-attribute case is excluded by caller
                        break;
                    case AFIdentity.CategoriesElement:
                        break;
                    case AFIdentity.CategoryReferenceType:
                        break;
                    case AFIdentity.CategoriesReferenceType:
                        break;
                    case AFIdentity.CategoriesAnalysis:
                        Analysis.AFAnalysis analysis = parentCollection.ParentObject as Analysis.AFAnalysis;
                        if (analysis != null)
                        {
                            return analysis.Template != null;
                        }
                        break;
                    case AFIdentity.CategoriesNotificationRule:
                        Notification.AFNotificationRule rule = parentCollection.ParentObject as Notification.AFNotificationRule;
                        if (rule != null)
                        {
                            return rule.Template != null;
                        }
                        break;
                    case AFIdentity.CategoryElement:
                        // For an element owner, the template chain is walked through BaseTemplate
                        // and succeeds on the first template whose categories contain this
                        // category.
                        AFBaseElement element = parentCollection.ParentObject as AFBaseElement;
                        if (element != null)
                        {
                            AFElementTemplate template = element.Template;
                            int numLoops = 0;
                            while (template != null)
                            {
                                if (template.Categories.Contains(this))
                                {
                                    return true;
                                }
                                template = template.BaseTemplate;
                                // The walk stops when the chain returns to the starting template
                                // or after 1000 steps. For example, a chain A→B→A stops when it
                                // reaches A again.
                                if (template == element.Template || numLoops >= 1000) { break; } // assume recursion from data issue, exit loop now
                                numLoops++;
                            }
                        }
                        else
                        {
                            Modeling.AFPort port = parentCollection.ParentObject as Modeling.AFPort;
                            // A port owner that has both an element template and an element counts
                            // as template-supplied.
                            if (port != null && port.ElementTemplate != null && port.Element != null) // indicated point attribute parent case
                            {
                                return true;
                            }
                        }
                        break;
                    case AFIdentity.CategoriesAttribute:
                        AFAttribute attr = parentCollection.ParentObject as AFAttribute;
                        if (attr != null && attr.Template != null)
                        {
                            return attr.Template.Categories.Contains(this);
                        }
                        break;
                }
            }
            return false;
        }

        #region Export/InportCSV

        [System.ComponentModel.Browsable(false)]
        internal static AFCsvColumns GetCsvColumns()
        {
            // Starts from the standard columns, then adds description, creation date and modify
            // date, then any optional security columns. Every column is then set to the AFCategory
            // type. A null standard set is returned unchanged.
            AFCsvColumns cols = GetStandardCsvColumns(true);
            if (cols != null)
            {
                cols.Add(new AFCsvColumn(false, string.Empty, XML_DESCRIPTION_COL, Properties.Resources.CSVCOL_DESC_DESCRIPTION, typeof(AFCategory), typeof(string)));
                cols.Add(new AFCsvColumn(false, string.Empty, CSV_CREATIONDATE_COL, Properties.Resources.CSVCOL_DESC_CREATIONDATE, typeof(AFCategory), typeof(AFTime)));
                cols.Add(new AFCsvColumn(false, string.Empty, CSV_MODIFYDATE_COL, Properties.Resources.CSVCOL_DESC_MODIFYDATE, typeof(AFCategory), typeof(AFTime)));
                AFCsvColumns secCols = AFSecurity.GetOptionalCsvColumns();
                if (secCols != null)
                {
                    cols.AddRange(secCols);
                }
                cols.SetType(typeof(AFCategory));
            }
            return cols;
        }

        internal override void ExportReference(Support.AFExportInfo exportInfo)
        {
            // Writes references only for XML output. The element name is the kind-specific name
            // plus XML_REF, and identities not listed fall back to the runtime type name.
            if (exportInfo.UseXML)
            {
                string name;

                switch (Identity)
                {
                    case AFIdentity.CategoryAnalysis:
                        name = "AFAnalysisCategory";
                        break;
                    case AFIdentity.CategoryAttribute:
                        name = "AFAttributeCategory";
                        break;
                    case AFIdentity.CategoryElement:
                        name = "AFElementCategory";
                        break;
                    case AFIdentity.CategoryNotificationRule:
                        name = "AFNotificationRuleCategory";
                        break;
                    case AFIdentity.CategoryReferenceType:
                        name = "AFReferenceTypeCategory";
                        break;
                    case AFIdentity.CategoryTable:
                        name = "AFTableCategory";
                        break;
                    default:
                        name = GetType().Name;
                        break;
                }
                // With UniqueID set, the reference is a full element carrying the ID attribute and
                // the name as its value. Otherwise it is a single string element holding only the
                // name.
                if (exportInfo.UniqueID)
                {
                    exportInfo.ExportStartElement(name + XML_REF);
                    exportInfo.WriteAttributeID(ID);
                    exportInfo.ExportValue(Name);
                    exportInfo.ExportEndElement();
                }
                else
                {
                    exportInfo.ExportStringValue(name + XML_REF, Name);
                }
            }
        }

        /// <summary>
        /// Uses the same kind-to-name mapping as ExportReference, without XML_REF, to open the
        /// category's element.
        /// </summary>
        internal override void ExportStart(Support.AFExportInfo exportInfo)
        {
            string name = null;
            switch (Identity)
            {
                case AFIdentity.CategoryAnalysis:
                    name = "AFAnalysisCategory";
                    break;


                case AFIdentity.CategoryAttribute:
                    name = "AFAttributeCategory";
                    break;


                case AFIdentity.CategoryElement:
                    name = "AFElementCategory";
                    break;


                case AFIdentity.CategoryNotificationRule:
                    name = "AFNotificationRuleCategory";
                    break;


                case AFIdentity.CategoryReferenceType:
                    name = "AFReferenceTypeCategory";
                    break;


                case AFIdentity.CategoryTable:
                    name = "AFTableCategory";
                    break;


                default:
                    name = GetType().Name;
                    break;
            }
            exportInfo.ExportStartElement(name);
        }

        internal override void ExportCore(Support.AFExportInfo exportInfo)
        {
            base.ExportCore(exportInfo);
            // The description is written when non-empty, or always when DefaultValues is set.
            if (!string.IsNullOrEmpty(Description) || exportInfo.DefaultValues)
            {
                exportInfo.ExportStringValue(XML_DESCRIPTION_COL, Description);
            }
            // CSV rows also carry the identity and, when non-empty, the modify and creation dates
            // converted with the server's time zone. The row is closed by ExportFinishCurrentLine.
            if (exportInfo.UseCSV)
            {
                exportInfo.ExportStringValue(CSV_IDENTITY_COL, Identity.ToString());
                AFTime time = AFTransactable.ModifyDate;
                if (!time.IsEmpty)
                {
                    exportInfo.WriteElementDateTime(CSV_MODIFYDATE_COL, (DateTime)AFTransactable.ModifyDate, PISystem?.ServerTimeZone);
                }
                time = AFTransactable.CreationDate;
                if (!time.IsEmpty)
                {
                    exportInfo.WriteElementDateTime(CSV_CREATIONDATE_COL, (DateTime)AFTransactable.CreationDate, PISystem?.ServerTimeZone);
                }
                exportInfo.ExportFinishCurrentLine(this);
            }
        }

        /// <summary>
        /// Applies an imported name and, when present, a description. Catchable exceptions are
        /// reported through RaiseProgressEvent and are not rethrown, while any other exception
        /// propagates.
        /// </summary>
        internal override void ImportNodeUpdate(Support.AFImportInfo importInfo, string newName, IDictionary nodeValues)
        {
            try
            {
                // important to set them all within a single update block so as to limit to a single event
                Name = newName;
                // The description is set only when the node value is a string, so a missing key
                // leaves the current description unchanged.
                if (nodeValues[XML_DESCRIPTION_COL] is string s)
                {
                    Description = s;
                }
            }
            catch (Exception ex)
            {
                if (Support.AFImportInfo.IsCatchableException(ex))
                {
                    if (importInfo.RaiseProgressEvent(this, ex, true))
                    {
                        return;
                    }
                }
                else throw;
            }
        }
        #endregion
    }
}
