/*
 * Answers permission, ownership, equality and collection-membership questions about AF objects,
 * mostly for a Windows Forms UI. GetOwningObject is the core: it maps an object to its container,
 * by list parent or by AFIdentity, and the ownership walks in QueryDate, GetTransactableObject,
 * GetSecurableObject and the write checks all climb through it. HasWritePermission and
 * HasItemPrivilege call each other, moving one owner up per round, until a securable ancestor, a
 * collection-level security item or a missing owner settles the answer. The delete, data-write and
 * SDDL helpers read or write the AFSecurity of the nearest securable object or of a database or PI
 * System security item.
 */
using System;
using System.IO;
using System.Collections;
using System.Collections.Generic;
using System.Runtime.InteropServices;
using System.Drawing;
using System.Windows.Forms;
using System.Security.Principal;
using System.Xml.Serialization;

using OSIsoft.AF;
using OSIsoft.AF.Analysis;
using OSIsoft.AF.Asset;
using OSIsoft.AF.EventFrame;
using OSIsoft.AF.Modeling;
using OSIsoft.AF.Data;
using OSIsoft.AF.UnitsOfMeasure;

namespace OSIsoft.AF.UI
{
    public static partial class AFHelper
    {
		/// <summary>
		/// Returns true only when parent, given as an event frame or as an event-frame collection,
		/// is the actual parent of childEventFrame and at least one reference type between them has
		/// Composition strength; every other case, including a null child or a root child, returns
		/// false.
		/// </summary>
		public static bool IsCompositionReference(object parent, OSIsoft.AF.EventFrame.AFEventFrame childEventFrame)
        {
            if (childEventFrame != null && childEventFrame.Parent != null)
            {
                OSIsoft.AF.EventFrame.AFEventFrame parentEF = null;

                // A collection stands for the event frame that owns it, so a child selected under
                // a parent's child list is judged against that parent.
                if (parent is OSIsoft.AF.EventFrame.AFEventFrames)
                {
                    parentEF = ((OSIsoft.AF.EventFrame.AFEventFrames)parent).Parent;
                }
                else if (parent is OSIsoft.AF.EventFrame.AFEventFrame)
                {
                    parentEF = parent as OSIsoft.AF.EventFrame.AFEventFrame;
                }

                // IDs are compared rather than object references, so two separately loaded copies
                // of the same parent event frame still match.
                if (parentEF != null && parentEF.ID == childEventFrame.Parent.ID)
                {
                    var refTypes = parentEF.GetReferenceTypes(childEventFrame);

                    // The first reference of Composition strength decides; weaker references are
                    // skipped, and false follows when none is found.
                    foreach (OSIsoft.AF.Asset.AFReferenceType refType in refTypes)
                    {
                        if (refType.Strength == AFReferenceStrength.Composition)
                        {
                            return true;
                        }
                    }
                }
            }

            return false;
        }
		/// <summary>
		/// Reports whether the object is derived from a template, checking each supported kind in
		/// turn; unsupported kinds and null return false.
		/// </summary>
		public static bool IsTemplateBased(AFObject afobject)
        {
            // A notification has no template of its own here, so it borrows the answer from the
            // element its analysis targets; if that target is not an element, the checks below run
            // on the notification itself.
            OSIsoft.AF.Notification.AFNotification notification = afobject as OSIsoft.AF.Notification.AFNotification;
            if (notification != null && notification.Analysis != null)
            {
                OSIsoft.AF.Asset.AFElement element = notification.Analysis.Target as OSIsoft.AF.Asset.AFElement;
                if (element != null)
                {
                    return IsTemplateBased(element);
                }
            }

            // Elements, event frames and other base elements, attributes, ports and analyses each
            // expose their template differently; ports count as template-based through
            // ElementTemplate.
            OSIsoft.AF.Asset.AFBaseElement aFElem = afobject as OSIsoft.AF.Asset.AFBaseElement;
            if (aFElem != null)
            {
                return (aFElem.Template != null);
            }

            OSIsoft.AF.Asset.AFAttribute aFAttr = afobject as OSIsoft.AF.Asset.AFAttribute;
            if (aFAttr != null)
            {
                return (aFAttr.Template != null);
            }

            OSIsoft.AF.Modeling.AFPort aFPort = afobject as OSIsoft.AF.Modeling.AFPort;
            if (aFPort != null)
            {
                return (aFPort.ElementTemplate != null);
            }

            OSIsoft.AF.Analysis.AFAnalysis aFAnalysis = afobject as OSIsoft.AF.Analysis.AFAnalysis;
            if (aFAnalysis != null)
            {
                return (aFAnalysis.Template != null);
            }

            return false;
        }
		/// <summary>
		/// Finds the query date that governs reads of this object by climbing owners until a
		/// database or an IAFVersionable object is reached; AFTime.MaxValue is returned for invalid
		/// input or when the chain ends without one.
		/// </summary>
		public static OSIsoft.AF.Time.AFTime QueryDate(object afobject)
        {
            if (!AFValid(afobject))
            {
                return OSIsoft.AF.Time.AFTime.MaxValue;
            }

            AFDatabase aFDB = afobject as AFDatabase;
            if (aFDB != null)
            {
                return aFDB.QueryDate;
            }

            // Checked after AFDatabase, so a database always answers from its own QueryDate
            // property.
            OSIsoft.AF.Asset.IAFVersionable aFVersion = afobject as OSIsoft.AF.Asset.IAFVersionable;
            if (aFVersion != null)
            {
                return aFVersion.QueryDate;
            }

            // Recursion moves one owner up per call and stops when GetOwningObject returns null,
            // for example above a PISystem, which has no case there.
            afobject = AFHelper.GetOwningObject(afobject);

            if (afobject != null)
            {
                return AFHelper.QueryDate(afobject);
            }

            return OSIsoft.AF.Time.AFTime.MaxValue;
        }
		/// <summary>
		/// Returns the nearest object, starting with afobject itself, that supports check-out
		/// transactions, or null if none is found before the owner chain ends.
		/// </summary>
		public static IAFTransactable GetTransactableObject(object afobject)
        {
            // The owner is cast to AFObject, so an owner that is not an AFObject becomes null and
            // ends the walk through the AFValid check.
            for (object ao = afobject; AFValid(ao); ao = AFHelper.GetOwningObject(ao) as AFObject)
            {
                if (ao is IAFTransactable)
                {
                    return ao as IAFTransactable;
                }
            }
            return null;
        }
		/// <summary>
		/// Same walk as GetTransactableObject but for IAFSecurable: the first object in the owner
		/// chain that carries its own security, or null.
		/// </summary>
		public static IAFSecurable GetSecurableObject(AFObject afobject)
        {
            for (AFObject ao = afobject; AFValid(ao); ao = AFHelper.GetOwningObject(ao) as AFObject)
            {
                if (ao is IAFSecurable)
                {
                    return ao as IAFSecurable;
                }
            }
            return null;
        }
		/// <summary>
		/// Decides whether the delete command may be offered: a securable object uses its own
		/// CanDelete right, otherwise the nearest securable owner's CanWrite right decides, and
		/// true remains when no securable object exists.
		/// </summary>
		public static bool IsSecurityCanDelete(object afobject)
        {
            if (afobject == null)
                return false;

            System.Collections.IList aflist = afobject as System.Collections.IList;
            // A one-item list that IsAFListAndIsDeleted reports as false is replaced by its item,
            // so a single selection in a list is judged as that item; lists of other sizes are
            // checked as the list itself.
            if (aflist != null && IsAFListAndIsDeleted(aflist) == false && aflist.Count == 1)
            {
                afobject = aflist[0];
            }

            if (!AFValid(afobject))
                return false;

            IAFSecurable secObject = afobject as IAFSecurable;
            if (secObject != null)
            {
                return secObject.Security.CanDelete;
            }

            // Deleting a non-securable child counts as modifying its securable container, so write
            // rather than delete rights are read there.
            secObject = GetSecurableObject(afobject as AFObject);
            if (secObject != null)
            {
                return secObject.Security.CanWrite;
            }

            // Reached when no securable object exists anywhere in the chain; deletion is not
            // blocked on security grounds.
            return true;
        }
		/// <summary>
		/// Read-only here means only the inverse of HasWritePermission, with all of that method's
		/// rules, such as check-out state and collection-level security.
		/// </summary>
		public static bool IsSecurityReadOnly(object afobject)
        {
            return !HasWritePermission(afobject);
        }
		/// <summary>
		/// Ports match only when both exist, belong to the same element and Equals agrees; a null
		/// on either side, including both, gives false.
		/// </summary>
		internal static bool PortsEqual(OSIsoft.AF.Modeling.AFPort port1, OSIsoft.AF.Modeling.AFPort port2)
        {
            // port1 or port2 is a new added port, not in collection
            if (port1 == null && port2 != null)
                return false;
            if (port1 != null && port2 == null)
                return false;
            if (port1 == null && port2 == null)
                return false;

            // The element check comes first so equal-looking ports on different elements are kept
            // apart.
            if (port1.Element != port2.Element)
                return false;

            return (port1.Equals(port2));
        }
		/// <summary>
		/// Equality test used for matching UI selections: identical references or Equals, plus a
		/// GUID fallback when one side is a System.Guid.
		/// </summary>
		internal static bool AFObjectsEqual(object obj1, object obj2)
        {
            // Catches same-reference and both-null pairs before the null check below.
            if (obj1 == obj2)
            {
                return true;
            }

            if (obj1 == null || obj2 == null)
            {
                return false;
            }

            // for some AFObjects (such as AFPort), Equals method honors their identities
            if (obj1 is OSIsoft.AF.Modeling.AFPort)
            {
                return PortsEqual(obj1 as OSIsoft.AF.Modeling.AFPort, obj2 as OSIsoft.AF.Modeling.AFPort);
            }

            // Ports are routed away above because their Equals is relied on only after the owning
            // element check in PortsEqual.
            bool b = obj1.Equals(obj2);
            if (!b)
            {
                Type t1 = obj1.GetType();
                Type t2 = obj2.GetType();
                // Lets a stored GUID match the object it identifies, e.g. a Guid key against an
                // element whose GetID yields the same value.
                if (t1 == typeof(System.Guid) || t2 == typeof(System.Guid))
                {
                    System.Guid g1 = AFHelper.GetID(obj1);
                    System.Guid g2 = AFHelper.GetID(obj2);
                    // An empty GUID on either side never counts as a match, so b stays false.
                    if (g1 != System.Guid.Empty && g2 != System.Guid.Empty)
                    {
                        b = (g1.CompareTo(g2) == 0);
                    }
                }
            }

            return b;
        }
		/// <summary>
		/// Any non-null IList counts, not only AF collection types.
		/// </summary>
		internal static bool IsAFCollection(object afobject)
        {
            if (afobject == null)
            {
                return false;
            }

            return (afobject is System.Collections.IList);
        }
		/// <summary>
		/// Element and event frame security items gate reading data, so CanReadData is read for
		/// them and plain CanRead for every other item; a null security object means no access.
		/// </summary>
		private static bool CanRead(AFSecurityItem item, AFSecurity security)
        {
            if (security == null)
            {
                return false;
            }

            bool canRead = false;
            if (item == AFSecurityItem.Element || item == AFSecurityItem.EventFrame)
            {
                canRead = security.CanReadData;
            }
            else
            {
                canRead = security.CanRead;
            }

            return canRead;
        }
		/// <summary>
		/// Mirror of CanRead for writing: CanWriteData for Element and EventFrame items, CanWrite
		/// otherwise, and false for null security.
		/// </summary>
		private static bool CanWrite(AFSecurityItem item, AFSecurity security)
        {
            if (security == null)
            {
                return false;
            }

            bool canWrite = false;
            if (item == AFSecurityItem.Element || item == AFSecurityItem.EventFrame)
            {
                canWrite = security.CanWriteData;
            }
            else
            {
                canWrite = security.CanWrite;
            }

            return canWrite;
        }
		/// <summary>
		/// Decides whether a value may be written to an attribute; the attribute needs an element
		/// and a database, both resolved to a securable object with non-null security, or the
		/// answer is false.
		/// </summary>
		internal static bool CanWriteData(OSIsoft.AF.Asset.AFAttribute attribute)
        {
            if (attribute != null && attribute.Element != null && attribute.Database != null)
            {
                IAFSecurable elementSecurable = AFHelper.GetSecurableObject(attribute.Element);
                IAFSecurable dbSecurable = AFHelper.GetSecurableObject(attribute.Database);
                if (elementSecurable != null && elementSecurable.Security != null && dbSecurable != null && dbSecurable.Security != null)
                {
                    bool securityAllows = false;
                    // Configuration item values are part of the element definition, so they need
                    // the element's write right rather than its write-data right.
                    if (attribute.IsConfigurationItem)
                    {
                        // From PI System version 2.9.5 on only the element's CanWrite is required;
                        // older systems also require CanWrite on the database.
                        if(AFHelper.PISystemVersionIsMinimum(attribute.PISystem,new Version(2, 9 ,5)))
                        {
                            securityAllows = elementSecurable.Security.CanWrite;
                        }
                        else
                        {
                            securityAllows = elementSecurable.Security.CanWrite && dbSecurable.Security.CanWrite;
                        }
                    } 
                    else
                    {
                        securityAllows = elementSecurable.Security.CanWriteData;
                    }

                    // Stays null unless the attribute uses the PI Point data reference, in which
                    // case SupportsSetValue decides whether the point accepts writes.
                    bool? isDataReadOnly = null;
                    // Check whether this is PI Point data reference
                    if (attribute.DataReference != null && attribute.DataReferencePlugIn == AFDataReference.GetPIPointDataReference(attribute.PISystem))
                    {
                        isDataReadOnly = !SupportsSetValue(attribute, false, null);
                    }

                    // Both security and the data reference must allow writing; for other data
                    // references only security counts.
                    if (isDataReadOnly != null)
                    {
                        return securityAllows && !(bool)isDataReadOnly;
                    }

                    return securityAllows;
                }
            }

            return false;
        }
		/// <summary>
		/// Looks up a collection-level security item, first on the object's database and then on
		/// its PI System, and stores the write right in hasPrivilege; returns true when one was
		/// found, false when neither level has security for the item.
		/// </summary>
		internal static bool HasItemPrivilege(object afobject, AFSecurityItem item, ref bool hasPrivilege)
        {
            // Null input returns true without assigning hasPrivilege, so the caller's initial
            // value stands as the answer.
            if (afobject == null)
            {
                return true;
            }

            // A database-level item wins over the PI System level; the system is consulted only
            // when the database is missing or has no security for this item.
            AFDatabase database = AFHelper.GetDatabase(afobject);
            if (database != null)
            {
                AFSecurity dbSecurity = database.GetSecurity(item);
                if (dbSecurity != null)
                {
                    hasPrivilege = CanWrite(item, dbSecurity);
                    return true;
                }
            }

            // Reached only when no database-level security applied.
            PISystem system = AFHelper.GetPISystem(afobject);
            if (system != null)
            {
                AFSecurity systemSecurity = system.GetSecurity(item);
                if (systemSecurity != null)
                {
                    hasPrivilege = CanWrite(item, systemSecurity);
                    return true;
                }
            }

            return false;
        }
		/// <summary>
		/// Resolves write privilege from the object's direct owner; returns true whenever an owner
		/// is found, with hasPrivilege set, and false for null input or an object with no owner.
		/// </summary>
		internal static bool HasItemPrivilege(object afobject, ref bool hasPrivilege)
        {
            if (afobject == null)
            {
                return false;
            }

            // At most one of database and system is non-null, since each comes from a cast of the
            // same owner.
            object owner = AFHelper.GetOwningObject(afobject);
            AFDatabase database = owner as AFDatabase;
            PISystem system = owner as PISystem;

            if (database != null)
            {
                bool isItemSet;
                // GetSecurityItem tells, through isItemSet, whether the object maps to a security
                // item; without one, or without security for it, the owner's general write
                // permission is used instead.
                AFSecurityItem item = AFHelper.GetSecurityItem(afobject, out isItemSet);
                if (isItemSet)
                {
                    AFSecurity dbSecurity = database.GetSecurity(item);
                    if (dbSecurity != null)
                    {
                        hasPrivilege = CanWrite(item, dbSecurity);
                        return true;
                    }
                }

                // Calls back into HasWritePermission, which can call this method again for the
                // database; the walk climbs one owner per round and ends at a securable object or
                // an object without owner.
                hasPrivilege = HasWritePermission(database);
                return true;
            }

            if (system != null)
            {
                bool isItemSet;
                AFSecurityItem item = AFHelper.GetSecurityItem(afobject, out isItemSet);
                if (isItemSet)
                {
                    AFSecurity systemSecurity = system.GetSecurity(item);
                    if (systemSecurity != null)
                    {
                        hasPrivilege = CanWrite(item, systemSecurity);
                        return true;
                    }
                }

                hasPrivilege = HasWritePermission(system);
                return true;
            }

            // Any other owner, such as an element owning an attribute, passes the question one
            // level up through HasWritePermission.
            if (owner != null)
            {
                hasPrivilege = HasWritePermission(owner);
                return true;
            }

            return false;
        }
		/// <summary>
		/// Places goesToLeft so its right margin touches anchor's left margin; e.g. anchor.Left
		/// 200, anchor left margin 3, width 75, right margin 3 gives 200 - 3 - 75 - 3 = 119. Null
		/// controls leave layout unchanged.
		/// </summary>
		internal static void SetToTheLeftOf(System.Windows.Forms.Control anchor, System.Windows.Forms.Control goesToLeft)
        {
            if (anchor == null || goesToLeft == null)
            {
                return;
            }

            goesToLeft.Left = anchor.Left - anchor.Margin.Left - goesToLeft.Width - goesToLeft.Margin.Right;
        }
		/// <summary>
		/// Main write check for the UI; the order matters, since the first rule that applies
		/// returns, and objects that fall through every rule are writable.
		/// </summary>
		internal static bool HasWritePermission(object afobject)
        {
            if (!AFValid(afobject))
            {
                return false;
            }

            // Notification templates are read-only while the PI System reports notifications in
            // migration state, whatever their security says.
            if (afobject is OSIsoft.AF.Notification.AFNotificationTemplate && NotificationsInMigrationState(AFHelper.GetPISystem(afobject)))
            {
                return false;
            }

            // The nearest securable object in the owner chain decides alone, so check-out and item
            // rules below apply only to objects with no securable ancestor.
            IAFSecurable secObject = GetSecurableObject(afobject as AFObject);
            if (secObject != null)
            {
                return secObject.Security.CanWrite;
            }

            // Category and plug-in collections themselves are never editable here.
            if (afobject is AFCategoriesCollection)
            {
                return false;
            }

            if (afobject is AFPlugInsCollection)
            {
                return false;
            }

            // An object checked out by another user is read-only; when CheckOutInfo is null the
            // object is not checked out and this rule does not apply.
            IAFTransactable transObject = GetTransactableObject(afobject as AFObject);
            if (transObject != null && transObject.CheckOutInfo != null && !transObject.CheckOutInfo.IsCheckedOutToMe)
            {
                return false;
            }

            // Falls back to collection-level or owner-level rights; if HasItemPrivilege cannot
            // decide, writing is allowed.
            if (secObject == null)
            {
                bool hasPrivilege = false;
                if (HasItemPrivilege(afobject, ref hasPrivilege))
                {
                    return hasPrivilege;
                }
            }

            return true;
        }
		/// <summary>
		/// Unlike HasWritePermission there is no fallback: without a securable object in the owner
		/// chain, or without its security, data writes are refused.
		/// </summary>
		internal static bool HasWriteDataPermission(object afobject)
        {
            if (!AFValid(afobject))
            {
                return false;
            }

            IAFSecurable secObject = GetSecurableObject(afobject as AFObject);
            return (secObject != null && secObject.Security != null && secObject.Security.CanWriteData);
        }
		/// <summary>
		/// Decides whether the delete command applies to a selection, which may be a single object
		/// or a list; for a list it is enabled when at least one item could be deleted.
		/// </summary>
		public static bool CanDelete(object selection, AFMenu.MenuCommand command, object collectionParent)
        {
            if (!AFValid(selection))
            {
                return false;
            }

            bool canDelete = true;
            IAFSecurable secObject = selection as IAFSecurable;
            if (secObject != null)
            {
                // Removing a link changes only the collection holding it, so the write rights of
                // that collection's parent matter, not the object's delete right; a null parent
                // allows it.
                if (command == AFMenu.MenuCommand.DeleteLink)
                {
                    canDelete = (collectionParent == null || !IsSecurityReadOnly(collectionParent));
                }
                else
                {
                    canDelete = secObject.Security.CanDelete;
                }
            }
            else if (selection is AFObject)
            {
                // A non-securable AFObject is likewise judged by its collection parent.
                canDelete = (collectionParent == null || !IsSecurityReadOnly(collectionParent));
            }
            else if (selection is System.Collections.IList)
            {
                IAFList aflist = selection as IAFList;
                // A list that fails AFValid or is empty keeps the initial true; otherwise each
                // item is checked recursively and the first deletable one ends the loop.
                if (AFValid(aflist) && ((System.Collections.ICollection)aflist).Count > 0)
                {
                    canDelete = false;
                    foreach (object item in (System.Collections.IEnumerable)aflist)
                    {
                        if (item != null && CanDelete(item, command, collectionParent))
                        {
                            canDelete = true;
                            break;
                        }
                    }
                }
            }

            return canDelete;
        }
		/// <summary>
		/// Maps an AF object to its container: a list to its parent, a security mapping wrapper to
		/// its PI System, and otherwise the AFIdentity decides which property holds the owner.
		/// Returns null for invalid input, for AFIdentity values with no case, and for types at the
		/// top of the hierarchy.
		/// </summary>
		public static object GetOwningObject(object afobject)
        {
            if (!AFValid(afobject) || afobject is AFIdentity)
            {
                return null;
            }

            object owner = null;
            // Any exception thrown while resolving the owner is swallowed, and owner is returned
            // as it stood at that moment.
            try
            {
                // Lists answer through Parent; if that is null the identity switch below still
                // runs on the list.
                if (afobject is IAFList)
                {
                    owner = ((IAFList)afobject).Parent;
                }
                else if (afobject is AFSecurityMappingWrapper)
                {
                    owner = ((AFSecurityMappingWrapper)afobject).PISystem;
                }

                // Skipped when a list parent or wrapper system was already found.
                if (owner == null)
                {
                    AFIdentity identity = AFHelper.GetIdentity(afobject);
                    switch (identity)
                    {
                        case AFIdentity.None:
                            break;
                        case AFIdentity.Adjustment:
                            owner = ((OSIsoft.AF.Analysis.AFAdjustment)afobject).Case;
                            break;
                        case AFIdentity.Analysis:
                            owner = ((OSIsoft.AF.Analysis.AFAnalysis)afobject).Database;
                            break;
                        // Preference order: parent rule, then the analysis, then the analysis
                        // template.
                        case AFIdentity.AnalysisRule:
                            {
                                OSIsoft.AF.Analysis.AFAnalysisRule rule = (OSIsoft.AF.Analysis.AFAnalysisRule)afobject;
                                if (rule != null)
                                {
                                    if (rule.Parent != null)
                                        owner = rule.Parent;
                                    else if (rule.Analysis != null)
                                        owner = rule.Analysis;
                                    else if (rule.AnalysisTemplate != null)
                                        owner = rule.AnalysisTemplate;
                                }
                            }
                            break;
                        // Models share the element path: a child element is owned by its parent
                        // element, a top-level element by its database.
                        case AFIdentity.Element:
                        case AFIdentity.Model:
                            {
                                OSIsoft.AF.Asset.AFElement element = afobject as OSIsoft.AF.Asset.AFElement;
                                if (element.Parent != null)
                                    owner = element.Parent;
                                else
                                    owner = element.Database;
                            }
                            break;
                        // Root event frames go to the database even if Parent is set, so only
                        // nested frames climb to their parent frame.
                        case AFIdentity.EventFrame:
                            {
                                OSIsoft.AF.EventFrame.AFEventFrame eventFrame = afobject as OSIsoft.AF.EventFrame.AFEventFrame;
                                if (eventFrame.Parent != null && !eventFrame.IsRoot)
                                    owner = eventFrame.Parent;
                                else
                                    owner = eventFrame.Database;
                            }
                            break;
                        // Child attributes climb to their parent attribute, top-level attributes
                        // to their element; attribute templates follow the same pattern with the
                        // element template.
                        case AFIdentity.Attribute:
                            {
                                OSIsoft.AF.Asset.AFAttribute attribute = afobject as OSIsoft.AF.Asset.AFAttribute;
                                if (attribute.Parent != null)
                                    owner = attribute.Parent;
                                else
                                    owner = attribute.Element;
                            }
                            break;
                        case AFIdentity.AttributeTemplate:
                            {
                                OSIsoft.AF.Asset.AFAttributeTemplate attributeTemplate = afobject as OSIsoft.AF.Asset.AFAttributeTemplate;
                                if (attributeTemplate.Parent != null)
                                    owner = attributeTemplate.Parent;
                                else
                                    owner = attributeTemplate.ElementTemplate;
                            }
                            break;
                        case AFIdentity.Case:
                            owner = ((OSIsoft.AF.Analysis.AFCase)afobject).Analysis;
                            break;
                        // All category kinds live in the database, whatever they categorize.
                        case AFIdentity.CategoryAnalysis:
                        case AFIdentity.CategoryAttribute:
                        case AFIdentity.CategoryElement:
                        case AFIdentity.NotificationCategory:
                        case AFIdentity.CategoryReferenceType:
                        case AFIdentity.CategoryNotificationRule:
                            owner = ((AFCategory)afobject).Database;
                            break;
                        case AFIdentity.Collective:
                            owner = ((OSIsoft.AF.Collective.AFCollective)afobject).PISystem;
                            break;
                        case AFIdentity.CollectiveMember:
                            owner = ((OSIsoft.AF.Collective.AFCollectiveMember)afobject).Collective;
                            break;
                        case AFIdentity.Connection:
                            owner = ((OSIsoft.AF.Modeling.AFConnection)afobject).Model;
                            break;
                        case AFIdentity.Database:
                            owner = ((AFDatabase)afobject).PISystem;
                            break;
                        case AFIdentity.ElementTemplate:
                            owner = ((OSIsoft.AF.Asset.AFElementTemplate)afobject).Database;
                            break;
                        case AFIdentity.EnumerationSet:
                            owner = ((OSIsoft.AF.Asset.AFEnumerationSet)afobject).Database;
                            break;
                        case AFIdentity.EnumerationValue:
                            owner = ((OSIsoft.AF.Asset.AFEnumerationValue)afobject).EnumerationSet;
                            break;
                        case AFIdentity.Layer:
                            owner = ((OSIsoft.AF.Modeling.AFLayer)afobject).Model;
                            break;
                        case AFIdentity.Library:
                            owner = ((AFLibrary)afobject).PISystem;
                            break;
                        case AFIdentity.Notification:
                        case AFIdentity.NotificationRule:
                            owner = ((OSIsoft.AF.Notification.AFNotification)afobject).Database;
                            break;
                        case AFIdentity.NotificationContact:
                        case AFIdentity.NotificationRuleSubscriber:
                            owner = ((OSIsoft.AF.Notification.AFNotificationContact)afobject).Database;
                            break;
                        case AFIdentity.NotificationContactTemplate:
                            owner = ((OSIsoft.AF.Notification.AFNotificationContactTemplate)afobject).PISystem;
                            break;
                        case AFIdentity.NotificationContent:
                        case AFIdentity.NotificationRuleContent:
                            owner = ((OSIsoft.AF.Notification.AFNotificationContent)afobject).Database;
                            break;
                        case AFIdentity.NotificationTemplate:
                        case AFIdentity.NotificationRuleTemplate:
                            owner = ((OSIsoft.AF.Notification.AFNotificationTemplate)afobject).Database;
                            break;
                        case AFIdentity.PlugInAnalysisRule:
                        case AFIdentity.PlugInDataReference:
                        case AFIdentity.PlugInDeliveryChannel:
                        case AFIdentity.PlugInTimeRule:
                            owner = ((AFPlugIn)afobject).PISystem;
                            break;
                        // A port belongs to either an element or an element template; with
                        // neither, owner stays null.
                        case AFIdentity.Port:
                            {
                                OSIsoft.AF.Modeling.AFPort port = afobject as OSIsoft.AF.Modeling.AFPort;
                                if (port.Element != null)
                                    owner = port.Element;
                                else if (port.ElementTemplate != null)
                                    owner = port.ElementTemplate;
                            }
                            break;
                        case AFIdentity.ReferenceType:
                            owner = ((OSIsoft.AF.Asset.AFReferenceType)afobject).Database;
                            break;
                        case AFIdentity.Result:
                            owner = ((OSIsoft.AF.Analysis.AFResult)afobject).Case;
                            break;
                        case AFIdentity.SecurityIdentity:
                            owner = ((AFSecurityIdentity)afobject).PISystem;
                            break;
                        case AFIdentity.SecurityMapping:
                            owner = ((AFSecurityMapping)afobject).PISystem;
                            break;
                        case AFIdentity.Table:
                            owner = ((OSIsoft.AF.Asset.AFTable)afobject).Database;
                            break;
                        case AFIdentity.TableConnection:
                            owner = ((OSIsoft.AF.Asset.AFTableConnection)afobject).Database;
                            break;
                        // Time rules belong to an analysis or, failing that, to an analysis
                        // template.
                        case AFIdentity.TimeRule:
                            {
                                OSIsoft.AF.Time.AFTimeRule timeRule = (OSIsoft.AF.Time.AFTimeRule)afobject;
                                if (timeRule != null)
                                {
                                    if (timeRule.Analysis != null)
                                        owner = timeRule.Analysis;
                                    else if (timeRule.AnalysisTemplate != null)
                                        owner = timeRule.AnalysisTemplate;
                                }
                            }
                            break;
                        case AFIdentity.Transfer:
                            owner = ((OSIsoft.AF.EventFrame.AFTransfer)afobject).Database;
                            break;
                        case AFIdentity.ElementSearches:
                        case AFIdentity.EventFrameSearches:
                        case AFIdentity.TransferSearches:
                        case AFIdentity.NotificationRuleSearches:
                            {
                                AFBaseSearches searches = afobject as AFBaseSearches;
                                if (searches != null)
                                    owner = searches.Database;
                            }
                            break;
                        case AFIdentity.AttributeSearch:
                        case AFIdentity.AnalysisSearch:
                        case AFIdentity.ElementSearch:
                        case AFIdentity.EventFrameSearch:
                        case AFIdentity.TransferSearch:
                        case AFIdentity.AnalysisTemplateSearch:
                        case AFIdentity.NotificationRuleSearch:
                            owner = ((AFSearchBase)afobject).Database;
                            break;
                        case AFIdentity.UOM:
                            owner = ((OSIsoft.AF.UnitsOfMeasure.UOM)afobject).Class;
                            break;
                        case AFIdentity.UOMs:
                            {
                                OSIsoft.AF.UnitsOfMeasure.UOMs uoms = afobject as OSIsoft.AF.UnitsOfMeasure.UOMs;
                                if (uoms.Class != null)
                                    owner = uoms.Class;
                                else
                                    owner = uoms.Database;
                            }
                            break;
                        case AFIdentity.UOMBaseClass:
                            owner = ((OSIsoft.AF.UnitsOfMeasure.UOMBaseClass)afobject).Class;
                            break;
                        case AFIdentity.UOMClass:
                            owner = ((OSIsoft.AF.UnitsOfMeasure.UOMClass)afobject).Database;
                            break;
                        case AFIdentity.UOMGroup:
                            owner = ((OSIsoft.AF.UnitsOfMeasure.UOMGroup)afobject).Database;
                            break;
                        // Identities without a case, such as PISystem, end the owner chain that
                        // callers walk.
                        default:
                            owner = null;
                            break;
                    }
                }
            }
            catch (Exception)
            {
            }

            // Null here is what stops the loops and recursion in QueryDate, GetTransactableObject,
            // GetSecurableObject and HasItemPrivilege.
            return owner;
        }
		/// <summary>
		/// Chooses a NumericStringComparer typed to the list's item type, keyed on the list's own
		/// AFIdentity; lists of other kinds get null, and an invalid list also returns null.
		/// </summary>
		public static System.Collections.IComparer GetNumericStringComparer(IAFList list)
        {
            if (!AFValid(list))
            {
                return null;
            }

            System.Collections.IComparer comparer = null;
            switch (list.Identity)
            {
                case AFIdentity.Adjustments:
                    comparer = new NumericStringComparer<OSIsoft.AF.Analysis.AFAdjustment>();
                    break;
                case AFIdentity.Analyses:
                    comparer = new NumericStringComparer<OSIsoft.AF.Analysis.AFAnalysis>();
                    break;
                case AFIdentity.AnalysisRules:
                    comparer = new NumericStringComparer<OSIsoft.AF.Analysis.AFAnalysisRule>();
                    break;
                case AFIdentity.AnalysisTemplates:
                    comparer = new NumericStringComparer<OSIsoft.AF.Analysis.AFAnalysisTemplate>();
                    break;
                case AFIdentity.ElementList:
                case AFIdentity.Elements:
                    comparer = new NumericStringComparer<OSIsoft.AF.Asset.AFElement>();
                    break;
                case AFIdentity.AttributeTemplates:
                    comparer = new NumericStringComparer<OSIsoft.AF.Asset.AFAttributeTemplate>();
                    break;
                case AFIdentity.Attributes:
                case AFIdentity.AttributeList:
                    comparer = new NumericStringComparer<OSIsoft.AF.Asset.AFAttribute>();
                    break;
                case AFIdentity.CategoriesAnalysis:
                case AFIdentity.CategoriesAttribute:
                case AFIdentity.CategoriesElement:
                case AFIdentity.NotificationCategories:
                case AFIdentity.CategoriesReferenceType:
                case AFIdentity.CategoriesTable:
                case AFIdentity.CategoriesNotificationRule:
                    comparer = new NumericStringComparer<AFCategory>();
                    break;
                case AFIdentity.Databases:
                    comparer = new NumericStringComparer<AFDatabase>();
                    break;
                case AFIdentity.ElementTemplates:
                    comparer = new NumericStringComparer<OSIsoft.AF.Asset.AFElementTemplate>();
                    break;
                case AFIdentity.EnumerationSets:
                    comparer = new NumericStringComparer<OSIsoft.AF.Asset.AFEnumerationSet>();
                    break;
                case AFIdentity.Layers:
                    comparer = new NumericStringComparer<OSIsoft.AF.Modeling.AFLayer>();
                    break;
                case AFIdentity.Libraries:
                    comparer = new NumericStringComparer<AFLibrary>();
                    break;
                case AFIdentity.NotificationContacts:
                case AFIdentity.NotificationRuleSubscribers:
                    comparer = new NumericStringComparer<OSIsoft.AF.Notification.AFNotificationContact>();
                    break;
                case AFIdentity.Notifications:
                case AFIdentity.NotificationRules:
                    comparer = new NumericStringComparer<OSIsoft.AF.Notification.AFNotification>();
                    break;
                case AFIdentity.PIServers:
                    comparer = new NumericStringComparer<OSIsoft.AF.PI.PIServer>();
                    break;
                case AFIdentity.PlugInsDataReference:
                case AFIdentity.PlugInsDeliveryChannel:
                case AFIdentity.PlugInsTimeRule:
                    comparer = new NumericStringComparer<AFPlugIn>();
                    break;
                case AFIdentity.Ports:
                    comparer = new NumericStringComparer<OSIsoft.AF.Modeling.AFPort>();
                    break;
                case AFIdentity.ReferenceTypes:
                    comparer = new NumericStringComparer<OSIsoft.AF.Asset.AFReferenceType>();
                    break;
                case AFIdentity.Results:
                    comparer = new NumericStringComparer<OSIsoft.AF.Analysis.AFResult>();
                    break;
                case AFIdentity.SecurityIdentities:
                    comparer = new NumericStringComparer<AFSecurityIdentity>();
                    break;
                case AFIdentity.SecurityMappings:
                    comparer = new NumericStringComparer<AFSecurityMapping>();
                    break;
                case AFIdentity.Systems:
                    comparer = new NumericStringComparer<PISystem>();
                    break;
                case AFIdentity.Tables:
                    comparer = new NumericStringComparer<OSIsoft.AF.Asset.AFTable>();
                    break;
                case AFIdentity.TableConnections:
                    comparer = new NumericStringComparer<OSIsoft.AF.Asset.AFTableConnection>();
                    break;
                case AFIdentity.TimeRules:
                    comparer = new NumericStringComparer<OSIsoft.AF.Time.AFTimeRule>();
                    break;
                case AFIdentity.UOMBaseClasses:
                    comparer = new NumericStringComparer<OSIsoft.AF.UnitsOfMeasure.UOMBaseClass>();
                    break;
                case AFIdentity.UOMClasses:
                    comparer = new NumericStringComparer<OSIsoft.AF.UnitsOfMeasure.UOMClass>();
                    break;
                case AFIdentity.UOMs:
                    comparer = new NumericStringComparer<OSIsoft.AF.UnitsOfMeasure.UOM>();
                    break;
                case AFIdentity.UOMGroups:
                    comparer = new NumericStringComparer<OSIsoft.AF.UnitsOfMeasure.UOMGroup>();
                    break;
                // Lists without a matching list identity are still sortable when their items are
                // contacts.
                case AFIdentity.None:
                default:
                    if (list.ItemIdentity == AFIdentity.Contact)
                    {
                        comparer = new NumericStringComparer<AFContact>();
                    }
                    break;
            }

            return comparer;
        }
		/// <summary>
		/// Tells whether an object of the given identity may be placed in the collection; AF lists
		/// are judged by item identity and then list kind, and the non-list containers at the end
		/// each accept one kind of item.
		/// </summary>
		public static bool BelongsInCollection(object inCollection, AFIdentity identity)
        {
            bool belongs = false;
            IAFList aflist = inCollection as IAFList;
            if (AFValid(aflist))
            {
                AFIdentity itemIdentity = aflist.ItemIdentity;
                belongs = (itemIdentity == identity);
                // Server lists accept both PI Data Archive servers and PI Systems, though their
                // item identity names only one kind.
                if (!belongs && itemIdentity == AFIdentity.ServerList)
                {
                    if (identity == AFIdentity.PIServer || identity == AFIdentity.System)
                    {
                        belongs = true;
                    }
                }

                if (belongs)
                {
                    return belongs;
                }

                // These list kinds are handed, with their own Identity in place of the collection,
                // to BelongsInCollection and that result is returned, so the type checks below do
                // not run for them.
                AFIdentity listIdentity = aflist.Identity;
                switch (listIdentity)
                {
                    case AFIdentity.ElementList:
                    case AFIdentity.CategoriesAnalysis:
                    case AFIdentity.CategoriesAttribute:
                    case AFIdentity.CategoriesElement:
                    case AFIdentity.NotificationCategories:
                    case AFIdentity.CategoriesReferenceType:
                    case AFIdentity.Elements:
                    case AFIdentity.CategoriesNotificationRule:
                        return BelongsInCollection(listIdentity, identity);
                }

                // Category and plug-in collections hold several identities of one base type, so
                // every variant is accepted; element collections also accept models.
                if (aflist is AFNamedCollectionList<AFCategory>)
                {
                    belongs = (identity == AFIdentity.CategoryAnalysis
                        || identity == AFIdentity.CategoryAttribute
                        || identity == AFIdentity.CategoryElement
                        || identity == AFIdentity.CategoryNotificationRule
                        || identity == AFIdentity.NotificationCategory
                        || identity == AFIdentity.CategoryReferenceType);
                }
                else if (aflist is AFNamedCollection<AFPlugIn>)
                {
                    belongs = (identity == AFIdentity.PlugInAnalysisRule
                        || identity == AFIdentity.PlugInDeliveryChannel
                        || identity == AFIdentity.PlugInTimeRule
                        || identity == AFIdentity.PlugInDataReference);
                }
                else if (aflist is AFNamedCollection<OSIsoft.AF.Asset.AFElement>)
                {
                    belongs = (identity == AFIdentity.Element || identity == AFIdentity.Model);
                }

                return belongs;
            }

            // Non-list containers: PISystems, enumeration sets, search results and search
            // collections; anything else returns false.
            if (inCollection is PISystems)
            {
                belongs = (identity == AFIdentity.System);
            }
            else if (inCollection is OSIsoft.AF.Asset.AFEnumerationSet)
            {
                belongs = (identity == AFIdentity.EnumerationValue);
            }
            else if (inCollection is AFSearchResult)
            {
                belongs = (identity == ((AFSearchResult)inCollection).SearchContentsIdentity);
            }
            else if (inCollection is AFBaseSearches)
            {
                // A search collection accepts only the saved-search identity that matches the kind
                // of item it searches; other item identities leave belongs false.
                switch ((inCollection as AFBaseSearches).ItemIdentity)
                {
                    case AFIdentity.Attribute:
                        belongs = (identity == AFIdentity.AttributeSearch);
                        break;
                    case AFIdentity.Element:
                        belongs = (identity == AFIdentity.ElementSearch);
                        break;
                    case AFIdentity.EventFrame:
                        belongs = (identity == AFIdentity.EventFrameSearch);
                        break;
                    case AFIdentity.Transfer:
                        belongs = (identity == AFIdentity.TransferSearch);
                        break;
                    case AFIdentity.NotificationRuleItem:
                        belongs = (identity == AFIdentity.NotificationRuleSearch);
                        break;
                }
            }

            return belongs;
        }
		/// <summary>
		/// Applies an SDDL string either to the object's own security or to one of its security
		/// items; null securable or null sddl does nothing.
		/// </summary>
		public static void SetSDDL(IAFSecurable securable, string sddl, bool bItemSet, AFSecurityItem item, bool bApplyToChildren)
        {
            if (securable == null || sddl == null)
            {
                return;
            }

            // Without a selected item the object's own Security gets the descriptor, with
            // bApplyToChildren passed through.
            if (!bItemSet)
            {
                securable.Security.SetAccessControl(sddl, bApplyToChildren);
                return;
            }

            // When the object has no security for the requested item, nothing is changed.
            AFSecurity itemSecurity = securable.GetSecurity(item);
            if (itemSecurity != null)
            {
                itemSecurity.SetAccessControl(sddl, bApplyToChildren);
            }
        }
	}
}
