/*
 * Static AF SDK helpers for a UI layer. They classify arbitrary objects (elements, ports, lists,
 * transactables, annotation owners) with is/as casts and answer state questions such as checked
 * out, dirty, deleted, new or default. Most of them return false, null or an empty string for
 * input they don't handle rather than throwing. GetStatusText combines IsDeleted, GetVersion,
 * IsDirty and the identity lookups into one status line. The PISystems and PIServers properties
 * create their collections on first access and cache them in static fields. FindPIServer,
 * GetPIServers, DefaultPIServer and the default checks all read through that cache, so the server
 * list is the one built from the default PI System seen at that first access.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.ComponentModel;
using System.Diagnostics.CodeAnalysis;
using System.Globalization;
using System.Linq;
using System.Reflection;
using System.Text;

using OSIsoft.AF;
using OSIsoft.AF.Data;
using OSIsoft.AF.Analysis;
using OSIsoft.AF.PI;
using OSIsoft.AF.Asset;
using OSIsoft.AF.EventFrame;
using OSIsoft.AF.Modeling;
using OSIsoft.AF.Search;
using OSIsoft.AF.Time;
using OSIsoft.AF.UnitsOfMeasure;

namespace OSIsoft.AF.UI
{
    /// <summary>
    /// Static helpers related to AF SDK.
    /// </summary>
    public static partial class AFHelper
    {
        /// <summary>
        /// Checks whether the system is connected.
        /// </summary>
        internal static bool Connected(AFObject afobject)
        {
            // PIServer is tested before PISystem, and each goes to its own overload. Any other
            // AFObject, including null, gives false.
            PIServer piServer = afobject as PIServer;
            if (piServer != null) {
                return Connected(piServer);
            }
            PISystem piSystem = afobject as PISystem;
            if (piSystem != null) {
                return Connected(piSystem);
            }
            return false;
        }

        /// <summary>
        /// Gets the machine name of the PI System.
        /// </summary>
        public static string GetMachineName(PISystem system)
        {
            // Returns the host exactly as stored in ConnectionInfo, with no DNS lookup. An invalid
            // system, missing connection info or a blank host all give an empty string.
            string machineName = String.Empty;
            if (AFValid(system) && system.ConnectionInfo != null && !String.IsNullOrEmpty(system.ConnectionInfo.Host)) {
                machineName = system.ConnectionInfo.Host;
            }
            return machineName;
        }

        /// <summary>
        /// Returns the Fully Qualified Domain Name of the PI System.
        /// If the machine name cannot be resolved by DNS an empty string
        /// is returned.
        /// </summary>
        internal static string GetFQDN(PISystem system)
        {
            string hostName = String.Empty;
            if (AFValid(system) && system.ConnectionInfo != null && !String.IsNullOrEmpty(system.ConnectionInfo.Host)) {
                hostName = system.ConnectionInfo.Host;
                // Dns.GetHostEntry does a blocking lookup and returns the resolved host name, so a
                // short name may come back fully qualified. Any exception is swallowed, and the
                // result is then an empty string, not the unresolved host.
                try {
                    hostName = System.Net.Dns.GetHostEntry(hostName).HostName;
                }
                catch {
                    hostName = String.Empty;
                }
            }
            return hostName;
        }

        /// <summary>
        /// Gets the UOMDatabase from any AF object
        /// </summary>
        public static UOMDatabase GetUOMDatabase(object afobject)
        {
            // The object is resolved to a PISystem through GetPISystem, and null comes back when
            // that system fails AFValid.
            PISystem system = GetPISystem(afobject);
            if (AFValid(system)) {
                return system.UOMDatabase;
            }
            return null;
        }

        /// <summary>
        /// Gets the element for the object
        /// </summary>
        internal static AFElement GetElement(object afobject)
        {
            if (afobject == null) {
                return null;
            }

            // Collections and members map to their owning element: the Parent of AFElements, the
            // Element of attributes and ports, and the Model of layers. Each is cast with as, so
            // an owner that isn't an AFElement gives null, as does any other input type.
            if (afobject is AFElement) {
                return afobject as AFElement;
            }
            if (afobject is AFElements) {
                return (afobject as AFElements).Parent as AFElement;
            }
            if (afobject is AFAttribute) {
                return (afobject as AFAttribute).Element as AFElement;
            }
            if (afobject is AFAttributes) {
                return (afobject as AFAttributes).Element as AFElement;
            }
            if (afobject is AFPort) {
                return (afobject as AFPort).Element as AFElement;
            }
            if (afobject is AFPorts) {
                return (afobject as AFPorts).Element as AFElement;
            }
            if (afobject is AFLayer) {
                return (afobject as AFLayer).Model as AFElement;
            }
            if (afobject is AFLayers) {
                return (afobject as AFLayers).Model as AFElement;
            }
            return null;
        }
        /// <summary>
        /// Determines whether or not the object is a new transactable object
        /// </summary>
        public static bool IsNew(IAFTransactable transactable)
        {
            if (transactable == null) {
                return false;
            }

            // A transactable counts as new when its IsNew flag is set or when its RevisionNumber
            // is still 0. For example, an object with IsNew false but revision 0 is still reported
            // new; null is never new.
            if (transactable.IsNew) {
                return true;
            }

            if (transactable.RevisionNumber == 0) {
                return true;
            }

            return false;
        }

        /// <summary>
        /// Determines whether or not the object is deleted
        /// </summary>
        public static bool IsDeleted(object afobject)
        {
            // Objects count as deleted when they are AFObjects with IsDeleted set, or AF lists
            // whose own IsDeleted is true. Anything else, including null, is not deleted.
            AFObject afo = afobject as AFObject;
            if (afo != null) {
                if (afo.IsDeleted) {
                    return true;
                }
            }

            if (IsAFListAndIsDeleted(afobject as System.Collections.IList)) {
                return true;
            }

            return false;
        }
        /// <summary>
        /// Checks if the list is an AF list and returns if it's deleted
        /// </summary>
        internal static bool IsAFListAndIsDeleted(System.Collections.IList list)
        {
            // Lists that aren't IAFList, and null, give false.
            IAFList afList = list as IAFList;
            if (afList != null) {
                return afList.IsDeleted;
            }

            return false;
        }

        /// <summary>
        /// Static method that compares two objects
        /// </summary>
        public static bool Equal(object obj1, object obj2)
        {
            // object.Equals decides first. Only when it succeeds are two ports further required to
            // share an Element, so ports that compare equal but sit on different elements end up
            // unequal. Pairs that aren't both ports keep the object.Equals result.
            bool retval = object.Equals(obj1, obj2);
            if (retval == false) {
                return retval;
            }

            AFPort port1 = obj1 as AFPort;
            AFPort port2 = obj2 as AFPort;
            if (port1 != null && port2 != null) {
                retval = object.Equals(port1.Element, port2.Element);
            }
            return retval;
        }
        /// <summary>
        /// Get the checkout time
        /// </summary>
        public static AFTime GetCheckOutTime(object afobject)
        {
            // AFTime.MaxValue is the "not checked out" value. Invalid objects, non-transactables
            // and transactables without CheckOutInfo all get it, so they compare later than any
            // real check-out time.
            AFTime retTime = AFTime.MaxValue;
            if (!AFValid(afobject)) {
                return retTime;
            }

            IAFTransactable transactable = afobject as IAFTransactable;
            if (transactable != null) {
                if (transactable.CheckOutInfo != null) {
                    retTime = transactable.CheckOutInfo.CheckOutTime;
                }
            }
            return retTime;
        }

        /// <summary>
        /// Checkout an object.
        /// </summary>
        public static bool CheckOut(object afobject)
        {
            // Invalid or non-transactable objects give false without any call to CheckOut.
            // Otherwise the result is whatever IAFTransactable.CheckOut returns.
            if (!AFValid(afobject)) {
                return false;
            }

            bool retVal = false;

            IAFTransactable transactable = afobject as IAFTransactable;
            if (transactable != null) {
                retVal = transactable.CheckOut();
            }
            return retVal;
        }

        #region Transactable
        /// <summary>
        /// Returns whether or not the object is dirty.
        /// </summary>
        public static bool IsDirty(object afobject)
        {
            // Any exception thrown during these checks is swallowed, and the object is then
            // reported as not dirty.
            try {
                if (!AFValid(afobject)) {
                    return false;
                }

                // Order matters here. A transactable answers with its own flag, then an AFDatabase
                // uses its own flag, and only an IAFList falls through to the database scan below.
                IAFTransactable transactable = afobject as IAFTransactable;
                if (transactable != null) {
                    return transactable.IsDirty;
                }

                AFDatabase db = afobject as AFDatabase;
                if (db != null) {
                    return db.IsDirty;
                }

                IAFList iAfList = afobject as IAFList;
                if (!AFValid(iAfList)) {
                    return false;
                }

                // Lists have no dirty flag of their own. So, only when the list's database has
                // items checked out to the current user, its checked-out items are scanned. The
                // list counts as dirty when any dirty or new item has the same identity as the
                // list's ItemIdentity. The match is by identity alone: a list of elements is
                // reported dirty when any such modified element is found, whether or not that
                // element is in this list.
                db = GetDatabase(afobject);
                if (db != null && db.HasItemsCheckedOutToMe) {

                    AFIdentity collIdentity = iAfList.ItemIdentity;
                    IList<IAFTransactable> transactables = db.FindCheckedOutItems(true);

                    // A null or empty result leaves nothing to match, so the list is not dirty.
                    if (transactables == null || transactables.Count <= 0) {
                        return false;
                    }

                    foreach (IAFTransactable transactable2 in transactables) {
                        if (transactable2 == null) { continue; }

                        if (transactable2.IsDirty || transactable2.IsNew) {

                            AFIdentity identity = GetIdentity(transactable2);
                            if (collIdentity == identity) {
                                return true;
                            }
                        }
                    }
                }
            }
            catch { }
            return false;
        }

        /// <summary>
        /// Returns whether or not the object is checked out.
        /// </summary>
        public static bool IsCheckedOut(object afobject)
        {
            if (!AFValid(afobject)) {
                return false;
            }

            // Unlike the ToMe and AnotherUser checks, this one has no GetTransactableObject
            // fallback, so only objects that implement IAFTransactable themselves can report true.
            // Any non-null CheckOutInfo counts, whoever holds it.
            IAFTransactable transactable = afobject as IAFTransactable;
            if (transactable != null) {
                return transactable.CheckOutInfo != null;
            }
            return false;
        }

        /// <summary>
        /// Returns whether or not the object is checked out to me.
        /// </summary>
        public static bool IsCheckedOutToMe(object afobject)
        {
            if (!AFValid(afobject)) {
                return false;
            }

            // Objects that aren't transactable themselves are mapped through
            // GetTransactableObject. The result is true only when CheckOutInfo exists and
            // IsCheckedOutToMe is set.
            IAFTransactable transactable = afobject as IAFTransactable;
            if (transactable == null) {
                transactable = GetTransactableObject(afobject);
            }

            if (transactable != null) {
                return (transactable.CheckOutInfo != null && transactable.CheckOutInfo.IsCheckedOutToMe);
            }
            return false;
        }

        /// <summary>
        /// Returns whether or not the object is checked out to another user
        /// </summary>
        public static bool IsCheckedOutToAnotherUser(object afobject)
        {
            if (!AFValid(afobject)) {
                return false;
            }

            IAFTransactable transactable = afobject as IAFTransactable;
            if (transactable == null) {
                transactable = GetTransactableObject(afobject);
            }

            if (transactable != null) {
                // This mirrors IsCheckedOutToMe: true only when a CheckOutInfo exists and belongs
                // to another user. An object that nobody has checked out gives false here and in
                // IsCheckedOutToMe alike.
                return (transactable.CheckOutInfo != null && !transactable.CheckOutInfo.IsCheckedOutToMe);
            }
            return false;
        }

        /// <summary>
        /// Returns whether or not the object can be checked out
        /// </summary>

        public static bool CanCheckOut(object afobject)
        {
            if (!AFValid(afobject)) {
                return false;
            }

            IAFTransactable transactable = afobject as IAFTransactable;
            if (transactable == null) {
                transactable = GetTransactableObject(afobject);
            }

            if (transactable != null) {
                // Check-out is allowed when nobody holds the object or the current user already
                // does. When no transactable can be found at all the result is true, while an
                // invalid object gives false.
                return (transactable.CheckOutInfo == null || transactable.CheckOutInfo.IsCheckedOutToMe);
            }
            return true;
        }

        /// <summary>
        /// Returns whether or not the object is versionable
        /// </summary>
        public static bool IsVersionable(object afobject)
        {
            if (!AFValid(afobject)) {
                return false;
            }

            // A valid object is versionable exactly when it implements IAFVersionable. GetVersion
            // uses the same test and gives null otherwise.
            return afobject is IAFVersionable;
        }

        /// <summary>
        /// Gets the version of the transactable object
        /// </summary>
        public static AFVersion GetVersion(object afobject)
        {
            AFVersion retVersion = null;
            if (!AFValid(afobject)) {
                return retVersion;
            }

            IAFVersionable transactable = afobject as IAFVersionable;
            if (transactable != null) {
                retVersion = transactable.Version;
            }
            return retVersion;
        }

        /// <summary>
        /// Gets the PortType of the object as a string
        /// </summary>
        public static string GetPortTypeString(AFPort port)
        {
            // A null port gives empty text; otherwise the port's Type is formatted by the
            // AFPortType overload below.
            if (port == null)
            {
                return string.Empty;
            }
            return GetPortTypeString(port.Type);
        }

        /// <summary>
        /// Gets the enum type of the object as a string
        /// </summary>
        public static string GetEnumTypeString(object enumValue)
        {
            // Enum values go through the TypeConverter that TypeDescriptor finds for their type,
            // so the text is whatever that converter produces. Values that aren't enums fall back
            // to ToString.
            Type enumType = enumValue.GetType();
            if (enumType.IsEnum)
            {
                TypeConverter converter = TypeDescriptor.GetConverter(enumType);
                if (converter != null)
                {
                    return converter.ConvertToString(enumValue);
                }
            }

            return enumValue.ToString();
        }

        /// <summary>
        /// Gets the PortType of the object as a string
        /// </summary>
        public static string GetPortTypeString(AFPortType type)
        {
            // The AFPortType converter is looked up on every call, and its ConvertToString result
            // is returned unchanged.
            return TypeDescriptor.GetConverter(typeof(AFPortType)).ConvertToString(type);
        }

        /// <summary>
        /// Gets the AFObject status text. 
        /// </summary>
        public static string GetStatusText(object afobject)
        {
            // Same as the two-argument overload with no filter, so template collections are
            // counted in full.
            return GetStatusText(afobject, null);
        }

        /// <summary>
        /// Gets the AFObject status text.
        /// </summary>
        public static string GetStatusText(object afobject, object affilter)
        {
            // The text is built in stages: first a count-and-identity part or a name, then
            // type-specific details, check-out or modify info, owner, version and a dirty marker.
            // Null or deleted objects give empty text. Any exception is swallowed, and whatever
            // was appended up to that point is returned.
            var sb = new StringBuilder();
            try
            {
                if (afobject == null || IsDeleted(afobject))
                {
                    return string.Empty;
                }

                // A template type that wraps a collection is replaced by that collection, so it is
                // counted like any other collection. A template type without a collection is kept
                // as is.
                if (afobject is AFTemplateType)
                {
                    //// AFTemplateType can be a collection of templates or just one template
                    AFTemplateType templateType = afobject as AFTemplateType;
                    if (templateType != null && templateType.Collection != null)
                    {
                        afobject = templateType.Collection;
                    }
                }

                var coll = afobject as System.Collections.ICollection;
                string identityString = string.Empty;

                // Enumeration sets are collections, but they are left out here so they show their
                // name instead of an item count.
                if (coll != null && !(afobject is AFEnumerationSet))
                {
                    AFIdentity afIdentity = AFIdentity.None;
                    int count = 0;
                    // With a Type filter, only templates whose InstanceType equals that type are
                    // counted. The singular identity is used only for exactly one match. For
                    // example, 3 templates of which 2 match give "2 " plus the plural text, and
                    // zero matches also take the plural form.
                    if ((afobject is AFElementTemplates) && affilter != null && affilter is Type)
                    {
                        foreach (AFElementTemplate item in coll)
                        {
                            if (item != null && Type.Equals(affilter as Type, item.InstanceType))
                            {
                                count++;
                            }
                        }

                        if (1 == count)
                        {
                            afIdentity = GetTemplateTypeIdentity(affilter as Type);
                        }
                        else
                        {
                            afIdentity = GetPluralTemplateTypeIdentity(affilter as Type);
                        }
                        if (AFIdentity.None != afIdentity)
                        {
                            identityString = GetIdentityString(afIdentity);
                        }
                    }
                    else if ((afobject is AFNamedCollectionList<AFElementTemplate>) && affilter != null && affilter is AFElementTemplateFilterCriteria)
                    {
                        // This counts the same way as the branch above, except that the instance
                        // type comes from the filter criteria.
                        AFElementTemplateFilterCriteria filter = affilter as AFElementTemplateFilterCriteria;
                        if (filter != null)
                        {
                            foreach (AFElementTemplate item in coll)
                            {
                                if (item != null && item.InstanceType == filter.InstanceType)
                                {
                                    count++;
                                }
                            }

                            if (1 == count)
                            {
                                afIdentity = GetTemplateTypeIdentity(filter.InstanceType);
                            }
                            else
                            {
                                afIdentity = GetPluralTemplateTypeIdentity(filter.InstanceType);
                            }

                            if (AFIdentity.None != afIdentity)
                            {
                                identityString = GetIdentityString(afIdentity);
                            }
                        }
                    }
                    else
                    {
                        // Unfiltered collections use their full Count, and the identity is taken
                        // from the collection itself.
                        count = coll.Count;

                        afIdentity = GetIdentity(afobject);
                        // A generic named list has no item type in its identity, so the identity
                        // comes from its items through GetListIdentity. It is made plural unless
                        // there is exactly one item, so 4 attributes give "4 " plus the plural
                        // attribute text.
                        if (AFIdentity.NamedCollectionList == afIdentity)
                        {
                            ////This is a list of an types, so we must get the item (object) from the list
                            afIdentity = GetListIdentity(afobject as System.Collections.IList);
                            if (AFIdentity.None != afIdentity)
                            {
                                if (1 != count)
                                {
                                    afIdentity = GetPluralIdentity(afIdentity);
                                    if (AFIdentity.None != afIdentity)
                                    {
                                        identityString = GetIdentityString(afIdentity);
                                    }
                                }
                                else
                                {
                                    identityString = GetIdentityString(afIdentity);
                                }
                            }
                        }
                        else
                        {
                            if (AFIdentity.None != afIdentity)
                            {
                                identityString = GetIdentityString(afIdentity);
                            }

                            // For other collections holding exactly one item, that item's identity
                            // text replaces the collection's. For example, an AFElements holding
                            // one element gives "1 " plus the element identity text.
                            if (1 == count)
                            {
                                ////only 1 item so display the type of the item
                                var enumerator = coll.GetEnumerator();
                                enumerator.MoveNext();
                                afIdentity = GetIdentity(enumerator.Current);
                                if (AFIdentity.None != afIdentity)
                                {
                                    identityString = GetIdentityString(afIdentity);
                                }
                            }
                        }
                    }

                    // Whenever no branch resolved an identity, the generic objects text is used,
                    // so the count never appears alone.
                    if (AFIdentity.None == afIdentity)
                    {
                        identityString = OSIsoft.AF.UI.Properties.Resources.MSG_Objects;
                    }

                    // The count comes first, then the identity text, separated by one space.
                    sb.AppendFormat("{0} {1}", count, identityString);
                }
                else if (afobject is AFPort)
                {
                    AFPort port = afobject as AFPort;

                    // Port text combines the port name, its type and an owner name. The owner is
                    // the element if set, otherwise the element template, and the name stays empty
                    // when the port has neither.
                    string portType = GetPortTypeString(port);
                    string parentName = string.Empty;

                    if (port.Element != null)
                    {
                        parentName = port.Element.Name;
                    }
                    else if (port.ElementTemplate != null)
                    {
                        parentName = port.ElementTemplate.Name;
                    }

                    identityString = string.Format(CultureInfo.CurrentCulture, Properties.Resources.FMT_PortStatusText, 
                                                   port.Name, portType, parentName);
                    sb.Append(identityString);
                }
                else
                {
                    // Any other object is shown by the name GetName returns.
                    identityString = GetName(afobject);
                    sb.Append(identityString);
                }

                AFObject afo = afobject as AFObject;
                // Only AFObjects that pass AFValid get the details below; for anything else the
                // text stops at the count or name.
                if (!AFValid(afo))
                {
                    return sb.ToString();
                }

                //// Object specific text
                if (afobject is UOMDatabase)
                {
                    // A UOM database adds its PI System name plus its class and unit counts.
                    UOMDatabase uomDatabase = afobject as UOMDatabase;
                    sb.AppendFormat(OSIsoft.AF.UI.Properties.Resources.MSG_StatusUOMDatabase, uomDatabase.PISystem.Name, uomDatabase.UOMClasses.Count, uomDatabase.UOMs.Count);
                }

                if (afobject is AFDatabase)
                {
                    AFDatabase database = afobject as AFDatabase;
                    // An empty ModifyDate means there is no modification time to show, so nothing
                    // is appended.
                    if (!database.ModifyDate.IsEmpty)
                    {
                        sb.AppendFormat(OSIsoft.AF.UI.Properties.Resources.MSG_Modified, database.ModifyDate.LocalTime);
                    }
                }

                IAFTransactable transactable = afobject as IAFTransactable;
                // UOMClasses are not transactable, so their check-out state is read from their
                // owning Database.
                if (transactable == null && afobject is UOMClasses)
                {
                    transactable = (afobject as UOMClasses).Database;
                }

                if (transactable != null)
                {
                    // Check-out details take the place of the modify time. A checked-out object
                    // shows the user, the local check-out time and the machine; only when it isn't
                    // checked out is the modify date shown.
                    AFCheckOutInfo coi = transactable.CheckOutInfo;
                    if (coi != null)
                    {
                        sb.AppendFormat(OSIsoft.AF.UI.Properties.Resources.MSG_CheckedOutTo, coi.UserName, coi.CheckOutTime.LocalTime, coi.MachineName);
                    }
                    else if (!transactable.ModifyDate.IsEmpty)
                    {
                        sb.AppendFormat(OSIsoft.AF.UI.Properties.Resources.MSG_Modified, transactable.ModifyDate.LocalTime);
                    }
                }

                //// Version
                AFVersion v = AFHelper.GetVersion(afobject);
                IAFSecurable securable = afo as IAFSecurable;
                string owner = string.Empty;
                // The owner is read only while the PI System is connected and the object is
                // securable. Otherwise it stays empty and no owner text is added.
                if (afo != null && afo.PISystem.ConnectionInfo.IsConnected && securable != null)
                {
                    owner = securable.Security.OwnerName;
                }

                // Where the owner appears depends on versioning. With a version, the owner comes
                // just before the version text; without one, it is appended last, after the dirty
                // marker.
                if (v != null)
                {
                    if (!string.IsNullOrEmpty(owner))
                    {
                        sb.AppendFormat(OSIsoft.AF.UI.Properties.Resources.MSG_Owner, owner);
                    }
                    sb.AppendFormat(OSIsoft.AF.UI.Properties.Resources.MSG_Version, v.ToString());
                }

                // IsDirty swallows its own errors, so a failure there only leaves out the dirty
                // marker.
                if (IsDirty(afobject))
                {
                    sb.Append(OSIsoft.AF.UI.Properties.Resources.MSG_Dirty);
                }

                if (v == null && !string.IsNullOrEmpty(owner))
                {
                    sb.AppendFormat(OSIsoft.AF.UI.Properties.Resources.MSG_Owner, owner);
                }
            }
            catch
            { }

            return sb.ToString();
        }
        #endregion

        #region EventFrame
        /// <summary>
        /// Check if user has permission to acknowledge an event
        /// </summary>
        internal static bool HasAcknowledgePermission(AFEventFrame eventFrame)
        {
            // Acknowledging needs only the annotate right on the event frame; a null frame gives
            // false.
            if (eventFrame == null) { return false; }
                return eventFrame.Security.CanAnnotate;
        }

        /// <summary>
        /// Check if user has permission to Edit the message
        /// </summary>
        internal static bool CanModifyAnnotation(AFAnnotation afAnn)
        {
            if (afAnn == null)
                return false;           // no such annotation to modify
            // Owner types are tried in this order: event frame, element, model, analysis case,
            // transfer. For the first one that matches, the user needs the annotate right and
            // either admin rights or a current user name equal to the annotation's Creator,
            // compared case-insensitively, so "ABC" and "abc" match. An owner of any other type
            // denies the edit.
            AFEventFrame eventFrame = (afAnn.Owner as AFEventFrame);
            if (eventFrame != null)
            {
                return eventFrame.Security.CanAnnotate && (eventFrame.Security.HasAdmin ||
                    String.Compare(eventFrame.PISystem.CurrentUserName, afAnn.Creator, true) == 0);
            }

            AFElement element = (afAnn.Owner as AFElement);
            if (element != null)
            {
                return element.Security.CanAnnotate && (element.Security.HasAdmin ||
                    String.Compare(element.PISystem.CurrentUserName, afAnn.Creator, true) == 0);
            }

            AFModel model = (afAnn.Owner as AFModel);
            if (model != null)
            {
                return model.Security.CanAnnotate && (model.Security.HasAdmin ||
                    String.Compare(model.PISystem.CurrentUserName, afAnn.Creator, true) == 0);
            }

            AFCase analysisCase = (afAnn.Owner as AFCase);
            if (analysisCase != null)
                return analysisCase.Security.CanAnnotate && (analysisCase.Security.HasAdmin ||
                    String.Compare(analysisCase.PISystem.CurrentUserName, afAnn.Creator, true) == 0);

            AFTransfer transfer = (afAnn.Owner as AFTransfer);
            if (transfer != null)
                return transfer.Security.CanAnnotate && (transfer.Security.HasAdmin ||
                    String.Compare(transfer.PISystem.CurrentUserName, afAnn.Creator, true) == 0);
            
            return false;
        }

        /// <summary>
        /// Check if user has permission to delete the message
        /// </summary>
        internal static bool CanDeleteAnnotation(AFAnnotation afAnn)
        {
            if (afAnn == null)
                return false;           //no such annotation to delete
            // Deleting uses the same rule as editing: the annotate right plus either admin rights
            // or authorship, checked for the same five owner types. A null annotation or any other
            // owner type gives false.
            AFEventFrame eventFrame = (afAnn.Owner as AFEventFrame);
            if (eventFrame != null)
            {
                return eventFrame.Security.CanAnnotate && (eventFrame.Security.HasAdmin ||
                    String.Compare(eventFrame.PISystem.CurrentUserName, afAnn.Creator, true) == 0);
            }

            AFElement element = (afAnn.Owner as AFElement);
            if (element != null)
            {
                return element.Security.CanAnnotate && (element.Security.HasAdmin ||
                    String.Compare(element.PISystem.CurrentUserName, afAnn.Creator, true) == 0);
            }

            AFModel model = (afAnn.Owner as AFModel);
            if (model != null)
            {
                return model.Security.CanAnnotate && (model.Security.HasAdmin ||
                    String.Compare(model.PISystem.CurrentUserName, afAnn.Creator, true) == 0);
            }

            AFCase analysisCase = (afAnn.Owner as AFCase);
            if (analysisCase != null)
                return analysisCase.Security.CanAnnotate && (analysisCase.Security.HasAdmin ||
                    String.Compare(analysisCase.PISystem.CurrentUserName, afAnn.Creator, true) == 0);

            AFTransfer transfer = (afAnn.Owner as AFTransfer);
            if (transfer != null)
                return transfer.Security.CanAnnotate && (transfer.Security.HasAdmin ||
                    String.Compare(transfer.PISystem.CurrentUserName, afAnn.Creator, true) == 0);

            return false;
        }

        /// <summary>
        /// Check if user has permission to create the message
        /// </summary>
        internal static bool CanCreateAnnotation(object afobject)
        {
            // Creating needs only the annotate right on the target object, since there is no
            // creator to compare yet. Any other object type, including null, gives false.
            AFEventFrame eventFrame = (afobject as AFEventFrame);
            if (eventFrame != null)
            {
                return eventFrame.Security.CanAnnotate;
            }

            AFElement element = (afobject as AFElement);
            if (element != null)
            {
                return element.Security.CanAnnotate;
            }

            AFCase analysisCase = (afobject as AFCase);
            if (analysisCase != null)
                return analysisCase.Security.CanAnnotate;

            AFModel model = (afobject as AFModel);
            if (model != null)
            {
                return model.Security.CanAnnotate;
            }

            AFTransfer transfer = (afobject as AFTransfer);
            if (transfer != null)
                return transfer.Security.CanAnnotate;
 
            return false;
        }

        #endregion EventFrame

        #region PISystem
        /// <summary>
        /// Gets the collection of PISystem's installed on the local machine
        /// </summary>
        public static PISystems PISystems
        {
            get
            {
                // The collection is created on first access and stored in a static field, and
                // later reads return that same instance.
                if (AFHelper.mPISystems == null)
                {
                    AFHelper.mPISystems = new PISystems();
                }

                return AFHelper.mPISystems;
            }
        }

        /// <summary>
        /// Gets the collection of PIServers installed on the local machine
        /// </summary>
        public static PIServers PIServers
        {
            get
            {
                if (AFHelper.mPIServers == null)
                {
                    // The server list is built from the default PI System of the cached PISystems.
                    // This getter builds it only while the field is null, so it is never rebuilt
                    // here if the default changes later.
                    AFHelper.mPIServers = PIServers.GetPIServers(PISystems.DefaultPISystem);
                }
                return AFHelper.mPIServers;
            }
        }

        /// <summary>
        /// Gets a list of PIServers installed on the local machine
        /// </summary>
        internal static StringList PIServersList
        {
            get
            {
                // A new StringList of server names is built on every access, skipping null
                // entries, and it is empty when there are no servers.
                PIServers piServers = AFHelper.PIServers;

                StringList list = new StringList();
                if (piServers != null)
                {
                    foreach (PIServer piServer in piServers)
                    {
                        if (piServer != null)
                        {
                            list.Add(piServer.Name);
                        }
                    }
                }
                return list;
            }
        }

        /// <summary>
        /// Gets the default PIServer installed on the local machine
        /// </summary>
        public static PIServer DefaultPIServer
        {
            get
            {
				// Gives null rather than throwing when the cached collection is null.
				PIServers pis = AFHelper.PIServers;
                if (pis != null)
                {
                    return pis.DefaultPIServer;
                }
                return null;
            }
        }

        /// <summary>
        /// Gets a collection of PIServers based on a list of names
        /// </summary>
        internal static List<PIServer> GetPIServers(List<string> serverNames)
        {
            // Null or empty input, or an empty server collection, gives null rather than an empty
            // list, so callers must check for null.
            if (serverNames == null || serverNames.Count <= 0)
            {
                return null;
            }

            PIServers pis = AFHelper.PIServers;
            if (pis == null || pis.Count <= 0)
            {
                return null;
            }

            // The HashSet removes duplicates, so the names ["S1", "S1", ""] resolve to at most one
            // server. Blank names are skipped, and names that the indexer returns null for are
            // dropped. The returned order follows HashSet enumeration, which isn't guaranteed to
            // match the input order.
            HashSet<PIServer> servers = new HashSet<PIServer>();
            foreach (string serverName in serverNames)
            {
                if (String.IsNullOrEmpty(serverName))
                {
                    continue;
                }

                PIServer tmpServer = pis[serverName];
                if (tmpServer != null && !servers.Contains(tmpServer))
                {
                    servers.Add(tmpServer);
                }
            }

            return servers.ToList();
        }

        /// <summary>
        /// Locates a PIServer by name
        /// </summary>
        public static PIServer FindPIServer(string name)
        {
            PIServer server = null;
            if (!String.IsNullOrEmpty(name))
            {
                // Contains is checked before indexing, so an unknown name gives null, and a blank
                // name skips the lookup entirely. FindPISystem below follows the same pattern.
                PIServers servers = AFHelper.PIServers;
                if (servers.Contains(name))
                {
                    server = servers[name];
                }
            }
            return server;
        }

        /// <summary>
        /// Gets the PIServer object of the given object, if it is a member of one.
        /// </summary>
        public static PIServer GetPIServer(object afobject)
        {
            if (afobject == null)
            {
                return null;
            }

            // Collective members and collectives return their PIServer, and a PIServer returns
            // itself.
            PICollectiveMember member = afobject as PICollectiveMember;
            if (member != null)
            {
                return member.PIServer;
            }

            PICollective collective = afobject as PICollective;
            if (collective != null)
            {
                return collective.PIServer;
            }

            PIServer server = afobject as PIServer;
            if (server != null)
            {
                return server;
            }

            // To support Mapping Templates which are not in the SDK
            PropertyInfo pInfo = afobject.GetType().GetProperty("PIServer");
            // For any other type, the value of a public property named PIServer is returned only
            // when it is a PIServer. A different value type, or no such property, gives null.
            if (pInfo != null)
            {
                return pInfo.GetValue(afobject, null) as PIServer;
            }

            return null;
        }

        /// <summary>
        /// Locates a PISystem by name
        /// </summary>
        public static PISystem FindPISystem(string name)
        {
            PISystem system = null;
            if (!String.IsNullOrEmpty(name))
            {
                PISystems systems = AFHelper.PISystems;
                if (systems.Contains(name))
                {
                    system = systems[name];
                }
            }
            return system;
        }

        /// <summary>
        /// Locates a database by name
        /// </summary>
        public static AFDatabase FindAFDatabase(PISystem system, string name)
        {
            AFDatabase database = null;
            // An invalid system or a blank name gives null without touching Databases.
            if (AFValid(system) && !String.IsNullOrEmpty(name))
            {
                database = system.Databases[name];
            }
            return database;
        }

        /// <summary>
        /// Determines whether or not the PISystem is the default
        /// </summary>
        public static bool IsDefaultPISystem(PISystem system)
        {
            // The system is compared with the DefaultPISystem of the cached PISystems collection.
            if (AFValid(system) && system.Equals(AFHelper.PISystems.DefaultPISystem))
            {
                return true;
            }
            return false;
        }
        #endregion

        internal static PISystem DefaultPISystem
        {
            get
            {
                // Same value as PISystems.DefaultPISystem, but guarded so a null collection gives
                // null.
                PISystems pss = AFHelper.PISystems;
                if (pss != null)
                {
                    return pss.DefaultPISystem;
                }
                return null;
            }
        }

        #region PIServer
        /// <summary>
        /// Determines whether or not the PIServer is the default
        /// </summary>
        public static bool IsDefaultPIServer(PIServer server)
        {
            // The server is compared with the DefaultPIServer of the cached PIServers collection.
            if (AFValid(server) && server.Equals(AFHelper.PIServers.DefaultPIServer))
            {
                return true;
            }

            return false;
        }

        /// <summary>
        /// Determines whether the object is the default
        /// </summary>
        internal static bool IsDefaultCommon(AFObject afobject)
        {
            // True when the object is the default PIServer or the default PISystem; every other
            // object, or one that fails AFValid, gives false.
            PIServer server = afobject as PIServer;
            if (AFValid(server))
            {
                if (server.Equals(AFHelper.PIServers.DefaultPIServer))
                {
                    return true;
                }
            }

            PISystem system = afobject as PISystem;
            if (AFValid(system))
            {
                if (system.Equals(AFHelper.PISystems.DefaultPISystem))
                {
                    return true;
                }
            }
            return false;
        }

        #endregion

        #region AFDatabase
        /// <summary>
        /// Determines whether or not the AFDatabase is the default
        /// </summary>
        public static bool IsDefaultDatabase(AFDatabase database)
        {
            // Each database is compared with the default database of its own PI System, and
            // IsConfigurationDatabase likewise with that system's configuration database.
            if (AFValid(database) && database.Equals(database.PISystem.Databases.DefaultDatabase))
            {
                return true;
            }
            return false;
        }

        /// <summary>
        /// Determines whether or not the AFDatabase is the configuration database for AF
        /// </summary>
        public static bool IsConfigurationDatabase(AFDatabase database)
        {
            if (AFValid(database) && database.Equals(database.PISystem.Databases.ConfigurationDatabase))
            {
                return true;
            }
            return false;
        }

        internal static bool IsPISystemDirectoryDatabase(AFDatabase database)
        {
            // A directory database is recognised by its name containing both "System" and
            // "Directory", matched case-sensitively, plus an extended property under sPISDGUIDKey.
            // A name with a lowercase "directory" does not qualify.
            return AFValid(database) && 
                   database.Name.Contains("System") && 
                   database.Name.Contains("Directory") && 
                   database.ExtendedProperties.Count > 0 &&
                   database.ExtendedProperties.ContainsKey(sPISDGUIDKey);
        }
        #endregion

        #region AFAttribute
        /// <summary>
        /// Determines whether or not AFAttributeTemplate is the default
        /// </summary>
        public static bool IsDefaultAttributeTemplate(AFAttributeTemplate attributeTemplate)
        {
            // The template is compared through Equals with its element template's
            // DefaultAttribute.
            if ((AFValid(attributeTemplate)) && attributeTemplate.Equals(attributeTemplate.ElementTemplate.DefaultAttribute))
            {
                return true;
            }
            return false;
        }

        /// <summary>
        /// Determines whether or not AFAttribute is the default
        /// </summary>
        public static bool IsDefaultAttribute(AFAttribute attribute)
        {
            // The attribute must belong to an element and be that element's DefaultAttribute,
            // compared with ==.
            if (AFValid(attribute) && (attribute.Element != null) && (attribute.Element.DefaultAttribute == attribute))
            {
                return true;
            }
            return false;
        }
        #endregion

        #region AFPort
        /// <summary>
        /// Determines whether or not AFPort is one of the element or element template's defaults
        /// </summary>
        public static bool IsDefaultPort(AFPort port)
        {
            if (!AFValid(port))
            {
                return false;
            }

            // A port on an element is judged against the element's defaults, which take precedence
            // over any template. A port with neither an element nor a template is not a default.
            if (port.Element != null)
            {
                return IsElementDefaultPort(port);
            }
            else if (port.ElementTemplate != null)
            {
                return IsTemplateDefaultPort(port);
            }
            return false;
        }

        /// <summary>
        /// Determines whether or not the port is the Element Template's default port.
        /// </summary>
        public static bool IsTemplateDefaultPort(AFPort port)
        {
            if (!AFValid(port))
            {
                return false;
            }

            bool rv = false;
            if (port.ElementTemplate != null)
            {
                // Each port type has its own default slot, and a port is a default only for the
                // slot that matches its Type. Any other Type value leaves the result false.
                switch (port.Type)
                {
                    case AFPortType.Input:
                        rv = object.Equals(port.ElementTemplate.DefaultInputPort, port);
                        break;
                    case AFPortType.Output:
                        rv = object.Equals(port.ElementTemplate.DefaultOutputPort, port);
                        break;
                    case AFPortType.Undirected:
                        rv = object.Equals(port.ElementTemplate.DefaultUndirectedPort, port);
                        break;
                }
            }

            return rv;
        }

        /// <summary>
        /// Determines whether or not the port is the Element's default port.
        /// </summary>
        public static bool IsElementDefaultPort(AFPort port)
        {
            if (!AFValid(port))
            {
                return false;
            }

            bool rv = false;
            if (port.Element != null)
            {
                // Same slot-by-type comparison as the template version, made against the element's
                // default input, output and undirected ports.
                switch (port.Type)
                {
                    case AFPortType.Input:
                        rv = object.Equals(port.Element.DefaultInputPort, port);
                        break;
                    case AFPortType.Output:
                        rv = object.Equals(port.Element.DefaultOutputPort, port);
                        break;
                    case AFPortType.Undirected:
                        rv = object.Equals(port.Element.DefaultUndirectedPort, port);
                        break;
                }
            }

            return rv;
        }
        #endregion

        #region Composition
        /// <summary>
        /// Determines whether the child element is a composition of the element
        /// </summary>
        public static bool IsCompositionReference(object parent, AFElement childElement)
        {
            //// We do not support multiple composition on the same element
            if (childElement != null && childElement.Parent != null)
            {
                // The parent may be passed as the element itself or as its AFElements collection.
                // The child must be a direct child, matched by ID, and the relation counts as
                // composition when any reference type between the two has Composition strength.
                AFElement parentElement = null;
                if (parent is AFElements)
                {
                    parentElement = (parent as AFElements).Parent as AFElement;
                }
                else if (parent is AFElement)
                {
                    parentElement = parent as AFElement;
                }

                if (parentElement != null && parentElement.ID == childElement.Parent.ID)
                {
                    foreach (AFReferenceType referenceType in parentElement.GetReferenceTypes(childElement))
                    {
                        if (referenceType.Strength == AFReferenceStrength.Composition)
                        {
                            return true;
                        }
                    }
                }
            }

            return false;
        }
        #endregion
    }
}
