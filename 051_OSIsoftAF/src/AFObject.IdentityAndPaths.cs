/*
 * Looks up AF objects by GUID and type, builds and resolves object paths, lists the objects a path
 * refers to, forwards change events, changes IDs and checks or generates names. FindObjectByID
 * takes the system, base element, element template and database from an anchor object, then
 * switches on AFIdentity to the lookup that fits. Relative paths from GetPath are rewritten into
 * short forms. The FindObject overloads parse a string or token list into an AFPath and resolve
 * it. GetReferencedObjects lazily yields filter objects and then the objects met while walking
 * path tokens, starting from a relative object.
 */
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.Linq;
using OSIsoft.AF.Analysis;
using OSIsoft.AF.Asset;
using OSIsoft.AF.Collective;
using OSIsoft.AF.Diagnostics;
using OSIsoft.AF.EventFrame;
using OSIsoft.AF.Modeling;
using OSIsoft.AF.Notification;
using OSIsoft.AF.Properties;
using OSIsoft.AF.Service;
using OSIsoft.AF.Time;
using OSIsoft.AF.Support;
using OSIsoft.AF.UnitsOfMeasure;
using PD = OSIsoft.AF.PI.PIServer;

namespace OSIsoft.AF
{
    /// <summary>
    /// Base implementation of an object
    /// </summary>
    public abstract partial class AFObject : IComparable, IComparable<AFObject>, IEquatable<AFObject>, System.Runtime.Serialization.ISerializable, IPIPersist
    {
        /// <summary />
        internal static AFObject FindObjectByID(AFObject afobject, AFIdentity identity, Guid id, Guid versionID, AFTime queryDate, bool fullLoad)
        {
            // An empty GUID or a missing anchor returns null before any lookup, so no case below
            // has to guard against either.
            if ((id == Guid.Empty) || (afobject == null))
                return (null);
            // Any of these three context values may be null; each case picks the one it needs and
            // mostly uses null-conditional access, so a missing context gives null rather than a
            // lookup.
            PISystem system = afobject.PISystem;
            AFBaseElement element = afobject.MyBaseElement;
            AFElementTemplate template = afobject.MyElementTemplate;
            switch (identity) {
                // With an unknown identity the anchor's context decides what is searched, in this
                // order: an element searches its attributes, a template its attribute templates, a
                // system its databases, and with none of these the known systems are searched by
                // ID. For example, an element anchor never reaches the database search.
                case AFIdentity.Unknown:
                    if (element != null)
                        return AFAttribute.FindAttribute (element, id);
                    if (template != null)
                        return AFAttributeTemplate.FindAttributeTemplate (template, id);
                    if (system != null)
                        return system.Databases[id];
                    return new PISystems()[id];
                // System IDs are resolved through the anchor's system provider when there is a
                // system, so a sibling system can be found from any object that belongs to one.
                case AFIdentity.System:
                case AFIdentity.Systems:
                    if (system != null)
                        return system.SystemProvider[id];
                    return new PISystems()[id];
                case AFIdentity.UOMDatabase:
                    // The ID is not compared here; the anchor system's UOM database is returned as
                    // is, or null when there is no system.
                    return (system?.UOMDatabase);
                case AFIdentity.UOM:
                case AFIdentity.UOMs:
                    return system?.UOMDatabase?.UOMs[id];
                case AFIdentity.UOMBaseClass:
                case AFIdentity.UOMBaseClasses:
                    // Base classes are only reachable from a UOMClass anchor; any other anchor
                    // gives null.
                    return (afobject as UOMClass)?.BaseClasses[id];
                case AFIdentity.UOMClass:
                case AFIdentity.UOMClasses:
                    return system?.UOMDatabase?.UOMClasses[id];
                case AFIdentity.UOMGroup:
                case AFIdentity.UOMGroups:
                    return system?.UOMDatabase?.UOMGroups[id];
                case AFIdentity.Databases:
                case AFIdentity.Database:
                    {
                        // Without a system there is nothing to search, so control breaks to the
                        // final null return.
                        if (system == null)
                            break;

                        // The system's local database collection is tried first; the server is
                        // asked only when it misses.
                        AFDatabase db = system.Databases[id];
                        if (db == null)
                        {
                            // Database not loaded locally, try finding it remotely
                            dcDatabase dcDb;
                            // The proxy is disposed as soon as this single GetDatabase call
                            // returns.
                            using (AFSerialProxy proxy = system.GetProxy(false))
                                dcDb = proxy.GetDatabase(id, null);
                            // A remote database is added only when the server returned a header
                            // and the caller is an admin on the system or the header's security
                            // rights allow reading; otherwise db stays null.
                            if (dcDb?.Header != null &&
                                (system.Security.HasAdmin || ((AFSecurityRights)dcDb.Header.Security).CanRead()))
                                db = system.Databases.CreateLoadItem(dcDb, dcDb.Header);
                        }
                        return (db);
                    }
                case AFIdentity.Adjustments:
                case AFIdentity.Adjustment:
                    {
                        // Adjustments belong to either a result or a case; any other anchor breaks
                        // to the final null.
                        AFResult result = afobject as AFResult;
                        if (result != null)
                            return result.Adjustments[id];
                        AFCase acase = afobject as AFCase;
                        if (acase != null)
                            return acase.Adjustments[id];
                        break;
                    }
                case AFIdentity.Analyses:
                case AFIdentity.Analysis:
                    // A full load, or an anchor outside any database, searches the whole system
                    // with the query date; otherwise a header-only lookup runs in the anchor's
                    // database.
                    if (fullLoad || afobject.MyDatabase == null)
                        return AFAnalysis.FindAnalysis(system, id, queryDate);
                    else
                        return AFAnalysis.FindAnalysisHeaderOnly(afobject.MyDatabase, id);
                case AFIdentity.AnalysisRules:
                case AFIdentity.AnalysisRule:
                    {
                        // Analysis rules are searched under an analysis anchor or an analysis
                        // template anchor; any other anchor breaks to null.
                        AFAnalysis analysis = afobject as AFAnalysis;
                        if (analysis != null)
                            return AFAnalysisRule.FindAnalysisRule(analysis, id);
                        AFAnalysisTemplate template2 = afobject as AFAnalysisTemplate;
                        if (template2 != null)
                            return AFAnalysisRule.FindAnalysisRule(template2, id);
                        break;
                    }
                case AFIdentity.AnalysisService:
                    // The system's analysis service is returned only when its ID equals the
                    // requested one; a mismatch or a missing service gives null.
                    if (system?.AnalysisService?.ID == id)
                        return system.AnalysisService;
                    break;
                case AFIdentity.AnalysisTemplates:
                case AFIdentity.AnalysisTemplate:
                    return AFAnalysisTemplate.FindAnalysisTemplate(system, id, queryDate);
                case AFIdentity.Attribute:
                case AFIdentity.AttributeList:
                case AFIdentity.Attributes:
                    // The anchor's base element is passed even when it is null, so the result for
                    // an anchor with no element depends on FindAttribute.
                    return AFAttribute.FindAttribute(element, id);
                case AFIdentity.AttributeTemplates:
                case AFIdentity.AttributeTemplate:
                    // As with attributes, a null template is passed through and
                    // FindAttributeTemplate decides the outcome.
                    return AFAttributeTemplate.FindAttributeTemplate(template, id);
                case AFIdentity.Case:
                    return AFCase.FindCase(system, id, queryDate);
                case AFIdentity.CategoriesAnalysis:
                case AFIdentity.CategoryAnalysis:
                case AFIdentity.CategoriesAttribute:
                case AFIdentity.CategoryAttribute:
                case AFIdentity.CategoriesElement:
                case AFIdentity.CategoryElement:
                case AFIdentity.CategoriesReferenceType:
                case AFIdentity.CategoryReferenceType:
                case AFIdentity.CategoriesTable:
                case AFIdentity.CategoryTable:
                case AFIdentity.CategoriesNotificationRule:
                case AFIdentity.CategoryNotificationRule:
                    // Every category kind goes through one system-wide search keyed only by ID;
                    // the requested category kind does not narrow the search.
                    return AFCategory.FindCategory(system, id);
                case AFIdentity.Collective:
                    // When the ID is not the anchor system's own, the system with that ID is
                    // looked up first. The collective is then returned only if its ID equals the
                    // requested ID. So with an anchor in system A and a request for B, system B is
                    // fetched, and a match needs B's collective to carry ID B.
                    if ((system?.ID ?? Guid.Empty) != id) {
                        if (system != null)
                            system = system.SystemProvider[id];
                        else
                            system = new PISystems()[id];
                    }
                    if (system?.Collective?.ID == id)
                        return system.Collective;
                    break;
                case AFIdentity.CollectiveMember:
                case AFIdentity.CollectiveMembers:
                    {
                        // A collective anchor searches its own members; any other anchor searches
                        // the members of its system's collective.
                        AFCollective afCollective = afobject as AFCollective;
                        if (afCollective != null) {
                            return afCollective.Members[id];
                        }
                        else {
                            return system?.Collective?.Members[id];
                        }
                    }
                case AFIdentity.Connections:
                case AFIdentity.Connection:
                    {
                        // Connections live on a model or a case; a model anchor is checked first,
                        // and any other anchor gives null.
                        AFModel amodel = afobject as AFModel;
                        if (amodel != null)
                            return amodel.Connections[id];
                        AFCase acase = afobject as AFCase;
                        return acase?.Connections[id];
                    }
                case AFIdentity.Contact:
                    return AFContact.FindContact(system, id);
                case AFIdentity.DataReference:
                    {
                        // Only the one data reference attached to an attribute or attribute
                        // template is checked; when the anchor has one whose ID differs, null is
                        // returned at once and no other branch is tried.
                        AFAttribute attr = afobject as AFAttribute;
                        if (attr?.DataReference != null)
                        {
                            if (attr.DataReference.ID != id)
                                return (null);
                            return attr.DataReference;
                        }
                        AFAttributeTemplate temp = afobject as AFAttributeTemplate;
                        if (temp?.DataReference != null)
                        {
                            if (temp.DataReference.ID != id)
                                return (null);
                            return temp.DataReference;
                        }
                    }
                    break;
                case AFIdentity.DeliveryChannel:
                    {
                        // The delivery channel comes from a subscriber, a notification contact or
                        // a contact template anchor, checked in that order; each must match the
                        // requested ID exactly.
                        AFNotificationRuleSubscriber sub = afobject as AFNotificationRuleSubscriber;
                        if (sub != null)
                        {
                            if (sub.DeliveryChannel.ID != id)
                                return (null);
                            return sub.DeliveryChannel;
                        }
                        AFNotificationContact contact = afobject as AFNotificationContact;
                        if (contact?.DeliveryChannel != null)
                        {
                            if (contact.DeliveryChannel.ID != id)
                                return (null);
                            return contact.DeliveryChannel;
                        }
                        AFNotificationContactTemplate temp = afobject as AFNotificationContactTemplate;
                        if (temp?.DeliveryChannel != null)
                        {
                            if (temp.DeliveryChannel.ID != id)
                                return (null);
                            return temp.DeliveryChannel;
                        }
                    }
                    break;
                case AFIdentity.Element:
                case AFIdentity.Elements:
                case AFIdentity.Model:
                    // A non-empty version ID forces the full lookup even when a header-only lookup
                    // would otherwise be used. For example, fullLoad false, versionID set and a
                    // database present still calls FindElement.
                    if (fullLoad || versionID != Guid.Empty || afobject.MyDatabase == null)
                        return AFElement.FindElement(system, id, versionID, queryDate);
                    else
                        return AFElement.FindElementHeaderOnly(system, id, queryDate);
                case AFIdentity.ElementTemplates:
                case AFIdentity.ElementTemplate:
                    return AFElementTemplate.FindElementTemplate(system, id, queryDate);
                case AFIdentity.EnumerationSet:
                case AFIdentity.EnumerationSets:
                    {
                        // A PI server anchor is searched linearly through its state sets by ID;
                        // any other anchor falls back to the system's AF enumeration sets.
                        PD piServer = afobject as PD;
                        if (piServer != null)
                            return System.Linq.Enumerable.FirstOrDefault(piServer.StateSets, set => set.ID == id);
                        return AFEnumerationSet.FindEnumerationSet(system, id);
                    }
                case AFIdentity.EnumerationValue:
                    {
                        AFEnumerationSet enumerationset = afobject as AFEnumerationSet;
                        // Values are only found through an enumeration set anchor's ID indexer;
                        // other anchors give null.
                        return enumerationset?[id];
                    }
                case AFIdentity.EventFrame:
                case AFIdentity.EventFrames:
                    return AFEventFrame.FindEventFrame(system, id, queryDate);
                case AFIdentity.Layers:
                case AFIdentity.Layer:
                    {
                        AFModel amodel = afobject as AFModel;
                        if (amodel != null)
                            return amodel.Layers[id];
                        AFCase acase = afobject as AFCase;
                        return acase?.Layers[id];
                    }
                case AFIdentity.Libraries:
                case AFIdentity.Library:
                    return system?.Libraries[id];
                case AFIdentity.Notifications:
                case AFIdentity.Notification:
                    return AFNotification.FindNotification(system, id, queryDate);
                case AFIdentity.NotificationContacts:
                case AFIdentity.NotificationContact:
                    {
                        // Contacts are only searched under a notification anchor; any other anchor
                        // breaks to null.
                        AFNotification an = afobject as AFNotification;
                        if (an == null)
                            break;
                        return AFNotificationContact.FindNotificationContact(an, id);
                    }
                case AFIdentity.NotificationContactTemplate:
                case AFIdentity.NotificationContactTemplates:
                    return AFNotificationContactTemplate.FindNotificationContactTemplate(system, id);
                case AFIdentity.NotificationContent:
                case AFIdentity.NotificationContents:
                    {
                        AFNotification anot = afobject as AFNotification;
                        return anot?.Contents[id];
                    }
                case AFIdentity.NotificationTemplate:
                    // Notification templates are stored as element templates; the as-cast turns a
                    // found template of another kind into null.
                    return AFElementTemplate.FindElementTemplate(system, id, queryDate) as AFNotificationTemplate;
                case AFIdentity.NotificationRule:
                case AFIdentity.NotificationRules:
                    // The same full or header-only choice as for analyses: a full load or no
                    // database searches the system, otherwise the anchor's database is searched.
                    if (fullLoad || afobject.MyDatabase == null)
                        return AFNotificationRule.FindNotificationRule(system, id, queryDate);
                    else
                        return AFNotificationRule.FindNotificationRuleHeaderOnly(afobject.MyDatabase, id);
                case AFIdentity.NotificationRuleTemplate:
                case AFIdentity.NotificationRuleTemplates:
                    return AFNotificationRuleTemplate.FindNotificationRuleTemplate(system, id, queryDate);
                case AFIdentity.PlugInsAnalysisRule:
                case AFIdentity.PlugInAnalysisRule:
                    return system?.AnalysisRulePlugIns[id];
                case AFIdentity.PlugInsTimeRule:
                case AFIdentity.PlugInTimeRule:
                    return system?.TimeRulePlugIns[id];
                case AFIdentity.PlugInsDataReference:
                case AFIdentity.PlugInDataReference:
                    return system?.DataReferencePlugIns[id];
                case AFIdentity.PlugInsDeliveryChannel:
                case AFIdentity.PlugInDeliveryChannel:
                    return system?.DeliveryChannelPlugIns[id];
                case AFIdentity.Ports:
                case AFIdentity.Port:
                    // An element anchor's ports take precedence; otherwise the anchor's element
                    // template ports are used, or null when there is no template.
                    if (element != null)
                        return element.Ports[id];
                    return template?.Ports[id];
                case AFIdentity.ReferenceTypes:
                case AFIdentity.ReferenceType:
                    return AFReferenceType.FindReferenceType(system, id, queryDate);
                case AFIdentity.Results:
                case AFIdentity.Result:
                    {
                        AFCase acase = afobject as AFCase;
                        return acase?.Results[id];
                    }
                case AFIdentity.SecurityIdentities:
                case AFIdentity.SecurityIdentity:
                    return AFSecurityIdentity.FindSecurityIdentity(system, id);
                case AFIdentity.SecurityMappings:
                case AFIdentity.SecurityMapping:
                    return AFSecurityMapping.FindSecurityMapping(system, id);
                case AFIdentity.Tables:
                case AFIdentity.Table:
                    // Tables, like elements, take the version ID so a specific version can be
                    // requested.
                    return AFTable.FindTable(system, id, versionID, queryDate);
                case AFIdentity.TableConnections:
                case AFIdentity.TableConnection:
                    return AFTableConnection.FindTableConnection(system, id);
                case AFIdentity.TimeRules:
                case AFIdentity.TimeRule:
                    {
                        // Time rules follow the same anchor rules as analysis rules: an analysis
                        // first, then an analysis template, otherwise null.
                        AFAnalysis analysis = afobject as AFAnalysis;
                        if (analysis != null)
                            return AFTimeRule.FindTimeRule(analysis, id);
                        AFAnalysisTemplate template2 = afobject as AFAnalysisTemplate;
                        if (template2 != null)
                            return AFTimeRule.FindTimeRule(template2, id);
                    }
                    break;
                case AFIdentity.Transfer:
                    return AFTransfer.FindTransfer(system, id, queryDate);
            }
            // Reached by every case that breaks and by any identity not listed in the switch.
            return (null);
        }

        /// <summary />
        internal static AFCsvColumns GetStandardCsvColumns(bool includeParentCol = true)
        {
            // Starts from the required columns, with the parent column only when asked for, and
            // appends the errors, new-name and unique-ID columns after them. A null required set
            // is returned as null with nothing added.
            AFCsvColumns columns = GetRequiredCsvColumns(includeParentCol);
            if (columns != null)
            {
                columns.Add(new AFCsvColumn(false, string.Empty, CSV_ERRORS_COL, Resources.CSVCOL_DESC_ERRORS, typeof(Exception), typeof(string)));
                columns.Add(new AFCsvColumn(false, string.Empty, CSV_NEW_NAME_COL, Resources.CSVCOL_DESC_NEWNAME, typeof(AFObject), typeof(string)));
                columns.Add(new AFCsvColumn(false, string.Empty, CSV_UNIQUEID_COL, Resources.CSVCOL_DESC_UNIQUEID, typeof(AFObject), typeof(Guid)));
            }
            return columns;
        }

        /// <summary />
        internal bool InitEventItems()
        {
            // With no owning system there is no event queue, so false is returned; otherwise the
            // system's queue does the work.
            if (this.PISystem == null)
                return false;
            return this.PISystem.EventQueue.InitEventItems();
        }

        /// <summary />
        internal void RaiseEventItems(bool raiseEvents)
        {
            // Does nothing for an object with no system; otherwise the raiseEvents flag is passed
            // on to the system's event queue.
            if (this.PISystem != null)
                this.PISystem.EventQueue.RaiseEventItems(raiseEvents);
        }

        /// <summary />
        internal void AddChangedEvent(bool setDirty)
        {
            // An object with its own transactable, or a database or system, records a plain Change
            // on itself. Any other object reports a SubObjectChange carrying its identity, its ID
            // and the ID of its parent collection's owner, with Guid.Empty when it has no parent
            // collection or owner. setDirty is only forwarded on that second path.
            if (AFTransactable != null || this is AFDatabase || this is PISystem)
            {
                AddChangedEvent(AFChangeAction.Change);
                return;
            }

            Guid parentId = (MyParentCollection != null && MyParentCollection.ParentObject != null) ? MyParentCollection.ParentObject.ID : Guid.Empty;
            AddSubObjectChangedEvent(AFChangeAction.SubObjectChange, this.Identity, this.ID, parentId, setDirty);
        }

        /// <summary />
        internal virtual void AddChangedEvent(AFChangeAction action)
        {
            // The base version records the event only when the object has its own transactable;
            // otherwise it is dropped.
            if (AFTransactable != null)
                AFTransactable.AddChangedEvent(action);
        }

        /// <summary />
        internal virtual void AddSubObjectChangedEvent(AFChangeAction action, AFIdentity identity, Guid id, Guid parentID, bool setDirty = false)
        {
            // The event is handed to the nearest transacted ancestor's transactable; when none is
            // found it is dropped.
            AFObject parent = FindTransactedParentObject(false);
            if (parent != null)
                parent.AFTransactable.AddSubObjectChangedEvent(action, identity, id, parentID, setDirty);
        }

        /// <summary>
        /// Gets the ID of the object.
        /// </summary>
        public Guid ID
        {
            // The getter returns the stored GUID directly; SetID is the member that also re-keys
            // collections and caches.
            [DebuggerStepThrough]
            get { return (_id); }
            internal set { _id = value; }
        }

        /// <summary />
        internal void SetID(Guid newId)
        {
            // The identities listed here keep their ID: the method returns before anything is
            // changed.
            switch (this.Identity)
            {
                case AFIdentity.Database:
                case AFIdentity.Collective:
                case AFIdentity.CollectiveMember:
                case AFIdentity.PICollective:
                case AFIdentity.PICollectiveMember:
                case AFIdentity.PIServer:
                case AFIdentity.PIPoint:
                case AFIdentity.PIIdentity:
                case AFIdentity.PIIdentityMapping:
                case AFIdentity.PlugInAnalysisRule:
                case AFIdentity.PlugInsAnalysisRule:
                case AFIdentity.PlugInTimeRule:
                case AFIdentity.PlugInsTimeRule:
                case AFIdentity.PlugInDataReference:
                case AFIdentity.PlugInsDataReference:
                case AFIdentity.PlugInDeliveryChannel:
                case AFIdentity.PlugInsDeliveryChannel:
                case AFIdentity.System:
                case AFIdentity.UOMDatabase:
                    return;
                case AFIdentity.ReferenceType:
                    // System reference types also keep their ID; any other reference type updates
                    // RawID as well, then falls through to the common re-keying below.
                    if (AFReferenceType.IsSystemReferenceType(this))
                        return;
                    ((AFReferenceType)this).RawID = newId;
                    break;
            }

            // The old ID is kept so the parent collection, the manager and the checkout cache can
            // move their entries from the old key to the new one.
            Guid oldId = _id;
            _id = newId;
            this.UpdateIdInParentCollection(oldId, newId);

            if (this.PISystem != null) {
                // Only transacted objects and databases are re-keyed in the manager and the
                // checkout cache. The database-level cache is used when the object is inside a
                // database, the system-level cache otherwise.
                if (AFTransactable != null || this.Identity == AFIdentity.Database) {    // Update manager
                    this.PISystem.Manager.UpdateId(this.Identity, oldId, newId);
                    
                    // Update checkout cache
                    if (MyDatabase != null)
                        MyDatabase.UpdateModifiedCheckedOutObjectId(this, oldId);
                    else
                        this.PISystem.UpdateModifiedCheckedOutObjectId(this, oldId);

                    // Tracing needs the cache channel on; the full table dump runs only when
                    // detailed cache tracing is also on.
                    if (AFETWTrace.IsCacheEnabled)
                    {
                        AFETWTrace.Write(NonTranslatable.ETW_OM_UPDATEID, this.Identity, MyName, oldId, newId);
                        if (AFETWTrace.IsCacheDetailEnabled)
                            this.PISystem.Manager.DumpAllTables(true);
                    }
                }
            }
        }

        /// <summary>
        /// Gets the unique ID of the object as a string
        /// </summary>
        public virtual string UniqueID
        {
            // The string form of the stored GUID; it is virtual, so derived types may return
            // something else.
            [DebuggerStepThrough]
            get { return (_id.ToString()); }
        }

        /// <summary>
        /// Returns the PISystem object where this object is from
        /// </summary>
        public PISystem PISystem
        {
            // The system comes from the object context and is null while the object has no
            // context.
            [DebuggerStepThrough]
            get { return (ObjectContext?.PISystem); }
            protected set
            {
                // When a system is set as its own system, it becomes its own context directly
                // instead of going through UpdateObjectContext.
                if (ReferenceEquals(this, value))
                {
                    ObjectContext = value;
                    return;
                }
                // Setting the same system again is a no-op. A different system rebuilds the
                // context while keeping the current database and parent collection.
                if (ObjectContext?.PISystem != value)
                {
                    AFDatabase oldDb = this.MyDatabase;
                    this.UpdateObjectContext(value, oldDb, this.MyParentCollection);
                }
            }
        }

        /// <summary>
        /// Gets or sets the deleted status of the object
        /// </summary>
        public bool IsDeleted
        {
            [DebuggerStepThrough]
            get { return this.StorageForIsDeleted; }
            internal set
            {
                // Changes only when the value differs, and the new value is applied to the object
                // and its children together.
                if (this.StorageForIsDeleted != value)
                {
                    this.UpdateObjectAndChildren(UpdateObjectAction.SetIsDeleted, value);
                }
            }
        }

        /// <summary>
        /// Gets the type of the object
        /// </summary>
        public AFIdentity Identity
        {
            [DebuggerStepThrough]
            get { return (this.StorageForIdentity); }
        }

        #region Path

        /// <summary>
        /// Returns the file path of the object relative to PISystem
        /// </summary>
        /// <returns>object's path</returns>
        public string GetPath()
        {
            // Name encoding with no relative object gives a path scoped to the PI System.
            return (this.GetPath(AFEncodeType.Name, null));
        }

        /// <summary>
        /// Returns the file path of the object relative to a given object
        /// </summary>
        /// <param name="relativeTo">Reference object</param>
        /// <returns>object's path</returns>
        /// <remarks>Result will be PI System scoped path if <paramref name="relativeTo"/> is <b>null</b></remarks>
        public string GetPath(AFObject relativeTo)
        {
            return (this.GetPath(AFEncodeType.Name, relativeTo));
        }

        /// <summary>
        /// Returns the file path of the object relative to a given object
        /// </summary>
        /// <returns>object's path</returns>
        /// <param name="encodeType">Indicates the type of encoding to use in the path.</param>
        /// <param name="relativeTo">Reference object</param>
        /// <remarks>File path is return with name substitution if <paramref name="relativeTo"/> is <b>null</b>.
        /// While percent substitution is done on all object with disallowed chars in the path.
        /// All object paths returned are scoped with the ObjectType such as Element:[..], Analysis:[..]</remarks>
        public string GetPath(AFEncodeType encodeType, AFObject relativeTo)
        {
            // The full path is built first; the rewrites below only apply when a relative object
            // is given and the encoding is not FriendlyName. The branches form one else-if chain,
            // so only the first matching rule applies.
            string path = this.FullPathName(encodeType, relativeTo, false, true);

            if (relativeTo != null && encodeType != AFEncodeType.FriendlyName)
            {
                // Check for Element path and Attribute
                AFAttribute attr = this as AFAttribute;
                // An attribute directly on the relative element drops its element prefix. For
                // example, "Element[.]|Level" has its first '|' at index 10, which leaves
                // "|Level".
                if (attr != null && path.StartsWith("Element[.]|", StringComparison.OrdinalIgnoreCase))
                    path = path.Substring(path.IndexOf('|'));
                else if (encodeType != AFEncodeType.LongName && attr != null && path.StartsWith(@"Element[.]\", StringComparison.OrdinalIgnoreCase)) //#9072
                    path = "." + path.Substring(path.IndexOf('\\'));

                // Check for Element from ElementTemplate 
                else if (this is AFAttributeTemplate && path.StartsWith("ElementTemplate[.]|", StringComparison.OrdinalIgnoreCase))
                    path = path.Substring(path.IndexOf("|", StringComparison.OrdinalIgnoreCase));

                // Check for Pi System object from Database
                else if (this is AFDatabase && path.Length == 0)
                    path = @"\.";

                //#58105, Element and ElementTemplate path has leading Element[.]\ for contact or below object paths, in this case prefix with "." instead of []
                else if (this is AFNotificationContact || this is AFNotificationContent || this is AFDeliveryChannel)
                {
                    // Only the part from the first backslash is kept after the added dot, so
                    // "ElementTemplate[.]\X" becomes ".\X".
                    if (path.StartsWith(@"Element[.]\", StringComparison.OrdinalIgnoreCase) || path.StartsWith(@"ElementTemplate[.]\", StringComparison.OrdinalIgnoreCase))
                        path = "." + path.Substring(path.IndexOf('\\'));
                }
            }

            return path;
        }

        /// <summary>
        /// Finds an AF object by path (relative to PISystem)
        /// </summary>
        /// <param name="path">Path of the object looking for. Should include type information such as Element:[...]</param>
        /// <returns>The object found</returns>
        /// <remarks>The supplied path must include the type information such as Element:[...] or Attribute: [...]</remarks>
        /// <exception cref="System.FormatException">thrown if <paramref name="path"/> is not valid.</exception>
        public static AFObject FindObject(string path)
        {
            // With no relative object the path is resolved from its own type prefix.
            return FindObject(path, null);
        }

        /// <summary>
        /// Finds an AF object by path
        /// </summary>
        /// <param name="path">Path of the object looking for</param>
        /// <param name="relativeFrom">Optional object to indicate where to start searching</param>
        /// <returns>The object found</returns>
        /// <remarks>If <paramref name="relativeFrom"/> is <b>null</b> or not an &quot;objectType&quot;, it will search the object according to the paht prefix</remarks>
        /// <exception cref="System.FormatException">thrown if <paramref name="path"/> is not valid.</exception>
        public static AFObject FindObject(string path, AFObject relativeFrom)
        {
            // Passes no query date and no parent, and uses the global setting for excluded
            // objects.
            return FindObject(path, relativeFrom, null, null);
        }

        /// <summary>
        /// Finds an AF object by path
        /// </summary>
        /// <param name="pathTokens">Path of the object looking for</param>
        /// <param name="relativeFrom">Optional object to indicate where to start searching</param>
        /// <returns>The object found</returns>
        /// <remarks>If <paramref name="relativeFrom"/> is <b>null</b> or not an &quot;objectType&quot;, it will search the object according to the paht prefix</remarks>
        /// <exception cref="System.FormatException">thrown if <paramref name="pathTokens"/> is not valid.</exception>
        public static AFObject FindObject(IList<AFPathToken> pathTokens, AFObject relativeFrom = null)
        {
            // A null token list throws; a relative object must not be deleted. The tokens are
            // wrapped in an AFPath directly, with no query date, and resolved with no parent.
            if (pathTokens == null)
                throw new ArgumentNullException(nameof(pathTokens));
            if (relativeFrom != null)
                CheckNullOrDeleted(nameof(relativeFrom), relativeFrom);

            return AFPath.FindObject(new AFPath(pathTokens, relativeFrom, null, false, false), null, AFExcludedOption.UseGlobalSetting);
        }

        /// <summary />
        internal static AFObject FindObject(string path, AFObject relativeFrom, AFExcludedOption excludedOption)
        {
            // Same as the public overload but with the caller's excluded-object option.
            return FindObject(path, relativeFrom, null, null, excludedOption);
        }

        /// <summary />
        internal static AFObject FindObject(string path, AFObject relativeFrom, AFTime? queryDate, AFObject parent = null, AFExcludedOption excludedOption = AFExcludedOption.UseGlobalSetting)
        {
            // A null path throws at once. A relative object must not be deleted, and parsing
            // happens before resolution, so a malformed path fails in Parse.
            if (path == null)
                throw new ArgumentNullException(nameof(path));
            if (relativeFrom != null)
                CheckNullOrDeleted(nameof(relativeFrom), relativeFrom);

            // The parsed path is resolved under the optional parent with the given excluded-object
            // option; Attribute is passed as the identity argument to Parse.
            return AFPath.FindObject(AFPath.Parse(path, relativeFrom, queryDate, false, false, AFIdentity.Attribute), parent, excludedOption);
        }

        /// <summary />
        internal static IEnumerable<AFObject> GetReferencedObjects(string path, AFObject relativeFrom)
        {
            // Only a null path throws. A null parse result or an ArgumentException while parsing
            // becomes an empty token list, so a malformed path yields no objects instead of an
            // error.
            if (path == null)
                throw new ArgumentNullException(nameof(path));

            IList<AFPathToken> tokens;
            try
            {
                tokens = AFPathToken.ParsePath(path, relativeFrom, false, AFIdentity.Attribute) ?? ArrayHelper<AFPathToken>.EmptyList;
            }
            catch (ArgumentException)
            {
                tokens = ArrayHelper<AFPathToken>.EmptyList;
            }
            // Excluded objects are included, and Distinct drops repeats, such as one category
            // named by two filters. Enumeration is deferred, so the path walk runs while the
            // caller iterates.
            return GetReferencedObjectsImpl(tokens, relativeFrom, AFExcludedOption.FindExcluded).Distinct();
        }

        /// <summary>
        /// Turns the filters on attribute and element tokens into the objects they name in the
        /// given database. Attribute tokens map category filters to attribute categories and UOM
        /// filters to the system's UOMs. Element tokens map template and category filters. A name
        /// that is not found yields nothing, and other filter types and token kinds are ignored.
        /// </summary>
        private static IEnumerable<AFObject> GetFilterObjects(IEnumerable<AFPathToken> tokens, AFDatabase db)
        {
            foreach (var token in tokens)
            {
                switch (token.Identity)
                {
                    case AFIdentity.Attributes:
                        foreach (var filter in token.Filters)
                        {
                            switch (filter.Type)
                            {
                                case AFPathFilterType.Category:
                                    var cat = db.AttributeCategories[filter.Expression];
                                    if (cat != null) yield return cat;
                                    break;
                                case AFPathFilterType.UOM:
                                    var uom = db.PISystem.UOMDatabase.UOMs[filter.Expression];
                                    if (uom != null) yield return uom;
                                    break;
                            }
                        }
                        break;

                    case AFIdentity.Elements:
                        foreach (var filter in token.Filters)
                        {
                            switch (filter.Type)
                            {
                                case AFPathFilterType.Template:
                                    var template = db.ElementTemplates[filter.Expression];
                                    if (template != null) yield return template;
                                    break;
                                case AFPathFilterType.Category:
                                    var cat = db.ElementCategories[filter.Expression];
                                    if (cat != null) yield return cat;
                                    break;
                            }
                        }
                        break;
                }
            }
        }

        private static IEnumerable<AFObject> GetReferencedObjectsImpl(IEnumerable<AFPathToken> tokens, AFObject relativeFrom, AFExcludedOption excludedOption = AFExcludedOption.UseGlobalSetting)
        {
            // Without a relative object there is nothing to walk, so the sequence is empty.
            if (relativeFrom == null)
                yield break;

            AFDatabase db = relativeFrom.MyDatabase;

            // Filter objects come first, then the objects met along the path; both sequences are
            // produced lazily.
            foreach (var dbobj in GetFilterObjects(tokens, db))
                yield return dbobj;

            foreach (var obj in GetPathObjects(tokens, relativeFrom, excludedOption))
                yield return obj;
        }

        private static IEnumerable<AFObject> GetPathObjects(IEnumerable<AFPathToken> tokens, AFObject relativeFrom, AFExcludedOption excludedOption = AFExcludedOption.UseGlobalSetting)
        {
            // Walks the tokens in order, and each resolved object becomes the starting point for
            // the next token. The walk ends when the tokens run out or a step resolves nothing,
            // because relativeFrom then becomes null.
            Queue<AFPathToken> queue = new Queue<AFPathToken>(tokens);

            while (queue.Count > 0 && relativeFrom != null)
            {
                AFDatabase db = relativeFrom.MyDatabase;
                AFPathToken token = queue.Dequeue();
                AFObject next = null;

                switch (token.Identity)
                {
                    case AFIdentity.Databases:
                        // A database token named "." means the current object's own database; any
                        // other name is resolved as a path from the current object.
                        next = token.Name == "." ? db : FindObject(token.Name, relativeFrom);
                        break;

                    case AFIdentity.Attributes:
                        // An attribute token without a name resolves nothing, which ends the walk.
                        if (token.Name != null)
                            next = FindObject(token.Name, relativeFrom, excludedOption);
                        break;

                    case AFIdentity.Element:
                        next = FindObject(token.Name, relativeFrom);
                        break;

                    case AFIdentity.BaseElements:
                    case AFIdentity.Elements:
                        // A named element token resolves one element. Without a name, every child
                        // element is yielded and the rest of the walk runs under each child. The
                        // recursion receives this same queue object. Because next stays null in
                        // that branch, the outer loop then ends.
                        if (token.Name != null)
                            next = FindObject(token.Name, relativeFrom);
                        else
                        {
                            foreach (var element in GetElements(relativeFrom))
                            {
                                yield return element;
                                foreach (var obj in GetPathObjects(queue, element, excludedOption))
                                    yield return obj;
                            }
                        }
                        break;
                }

                // don't descent into attributes #36881
                if (next != null && !(next is AFAttribute))
                    yield return next;
                
                relativeFrom = next;
                next = null;
            }
        }

        private static IEnumerable<AFElement> GetElements(AFObject afObject)
        {
            // Gives the child elements of an element or the top-level elements of a database; any
            // other object gives an empty sequence.
            AFElement baseElement = afObject as AFElement;
            if (baseElement != null)
                return baseElement.Elements;

            AFDatabase db = afObject as AFDatabase;
            if (db != null)
                return db.Elements;

            return Enumerable.Empty<AFElement>();
        }

        #endregion

        /// <summary>
        /// Finds a list of AF objects by a path pattern (relative to PISystem).
        /// </summary>
        /// <param name="path">Path pattern of the objects looking for</param>
        /// <returns>A list of AF objects matching the path pattern.</returns>
        /// <remarks>The supplied path pattern must include the type information such as Element:[...] or Attribute: [...].
        /// Path pattern may contain wild char "*".</remarks>
        /// <exception cref="System.FormatException">thrown if <paramref name="path"/> is not valid.</exception>
        public static IList<AFObject> FindObjects(string path)
        {
            // Delegates to the overload that takes a relative object, passing null so the path is
            // scoped to the PI System.
            return FindObjects(path, null);
        }

        #region Object Name Validation

        /// <summary>
        /// Validates the name and name substitution map correctness
        /// </summary>
        /// <param name="name">Object name</param>
        /// <param name="errMsg">Return error message with details information why the name is invalid.</param>
        /// <returns>True if validation passes, false otherwise.</returns>
        /// <remarks>No error message if validation passes, an error message is return otherwise.</remarks>
        [DebuggerStepThrough]
        public static bool ValidateName(string name, out string errMsg)
        {
            // Checks against the default set of blocked characters, which is not tied to an
            // identity.
            return ValidateName(name, AFNameSubstitution.DefaultBlockedChars, out errMsg);
        }

        /// <summary>
        /// Validates the name and name substitution map correctness
        /// </summary>
        /// <param name="identity">AFIdentity for the <paramref name="name"/> to validate.</param>
        /// <param name="name">Object name</param>
        /// <param name="errMsg">Return error message with details information why the name is invalid.</param>
        /// <returns>True if validation passes, false otherwise.</returns>
        /// <remarks>No error message if validation passes, an error message is return otherwise.</remarks>
        [DebuggerStepThrough]
        public static bool ValidateName(AFIdentity identity, string name, out string errMsg)
        {
            // The blocked characters depend on the identity, so a name can pass for one object
            // type and fail for another.
            return ValidateName(name, AFNameSubstitution.GetBlockedCharacters(identity), out errMsg);
        }

        /// <summary>
        /// A AF server object method to ensure the no-double-byte name is unique within a collection.
        /// </summary>
        /// <param name="name">name to test against.</param>
        /// <param name="items">IList of existing AF objects to test against</param>
        /// <returns>a name, if needed with an added prefix, postfix or both to a name to makes it unique.</returns>
        /// <exception cref="System.ArgumentNullException">thrown if <paramref name="name"/> is null, empty string or space char.</exception>
        /// <exception cref="System.ArgumentNullException">thrown if <paramref name="items"/> is null.</exception>
        /// <remarks>
        /// Remove leading space and throws if it left with empty string.
        /// If there is wildchar '*' pattern match name to items, and generate a new name using it. If any duplicate names already exist in the collection, 
        /// a number will be appended to the end of them made the name unique, for example, Collection "myElement", "myElement1" and "myElement2" exist, 
        /// GenerateUniqueName("myElement*", items) will return "myElement3". Otherwise, if name is unique in the collection, 
        /// GenerateUniqueName(name, items) will return the same name as the input.
        /// </remarks>
        public static string GenerateUniqueName(string name, IAFList items)
        {
            // The name is trimmed first, so a name of only spaces becomes empty and throws below.
            name = AFSupport.TrimString(name);   // Always trim name

            if (string.IsNullOrEmpty(name))
                throw new ArgumentNullException(nameof(name));

            // A trailing '*' asks for a numbered unique name and is removed before generating. For
            // example, "myElement*" becomes "myElement", while "*" alone becomes empty and throws.
            if (name.EndsWith("*", StringComparison.CurrentCultureIgnoreCase))
            {
                name = name.Substring(0, name.Length - 1);

                if (string.IsNullOrEmpty(name))
                    throw new ArgumentNullException(nameof(name));
            }

            // Uniqueness is checked only against the items passed in.
            return AFCollection.GenerateClientUniqueName(name, items);
        }

        #endregion
    }
}
