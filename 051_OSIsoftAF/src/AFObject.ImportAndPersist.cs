/*
 * Holds the import and persistence plumbing shared by every AF object. During an import, the
 * reader calls the virtual Import* hooks. This base class answers them with no-ops or nulls,
 * except for removing a child from its own collection and, in ImportEnd, applying imported
 * security before it clears the per-object state kept on the AFImportInfo. IdentityFromImportName
 * turns XML or CSV element names into an AFIdentity, and IdentityIsTopLevel classifies that
 * identity. When the server reports changes, UpdateChangedObjects finds each matching checked-out
 * object and hands it to UpdateChangedItem for the chosen mode. DefaultCreateLoadItem sends load
 * data to the factory for its identity, while GetChanges and UpdateHeaderIfNewer move header
 * fields between objects and service data.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Runtime.Serialization;
using OSIsoft.AF.Analysis;
using OSIsoft.AF.Asset;
using OSIsoft.AF.Collective;
using OSIsoft.AF.EventFrame;
using OSIsoft.AF.Modeling;
using OSIsoft.AF.Notification;
using OSIsoft.AF.Support;
using OSIsoft.AF.Time;
using OSIsoft.AF.UnitsOfMeasure;

namespace OSIsoft.AF
{
    /// <summary>
    /// The base class for AF objects that have data stored in PI.
    /// </summary>
    public abstract partial class AFObject : IComparable<AFObject>, IComparable, IEquatable<AFObject>, ISerializable, IPIPersist
    {
        #region Import

        /// <summary>
        /// Base hook for a mapping node met during import. It always returns null, so no mapped
        /// object is produced unless a derived type overrides it.
        /// </summary>
        internal virtual AFObject ImportMapping(Support.AFImportInfo importInfo, string identityName,
            string mappingObjName, string mappedTargetName)
        {
            return null;
        }

        /// <summary>
        /// Base hook for updating this object from an import node's values. It does nothing here,
        /// so types with importable properties must override it.
        /// </summary>
        internal virtual void ImportNodeUpdate(Support.AFImportInfo importInfo, string newName,
            IDictionary nodeValues)
        {
        }

        /// <summary>
        /// Base hook for adding a child by name during import. It returns null, so callers get no
        /// child object unless a derived type overrides it.
        /// </summary>
        internal virtual object ImportNodeAdd(Support.AFImportInfo importInfo, string childName, IDictionary nodeValues)
        {
            return null;
        }

        /// <summary>
        /// Overload that also receives the child's identity and ID from the import data. It returns
        /// null in the base class.
        /// </summary>
        internal virtual AFObject ImportNodeAdd(Support.AFImportInfo importInfo, AFIdentity identity, string childName,
            Guid childID, IDictionary nodeValues)
        {
            return null;
        }

        /// <summary>
        /// Base hook for resolving a reference node by name, ID and reference type. It returns null
        /// here, so no referenced object is found unless overridden.
        /// </summary>
        internal virtual AFObject ImportAddReference(Support.AFImportInfo importInfo, AFIdentity identity,
            string refName, Guid refID, Asset.AFReferenceType refType)
        {
            return null;
        }

        /// <summary>
        /// Overload used once the referenced object is already known. It does nothing in the base
        /// class.
        /// </summary>
        internal virtual void ImportAddReference(Support.AFImportInfo importInfo, AFObject item,
            Asset.AFReferenceType refType)
        {
        }

        /// <summary>
        /// Removes an imported item only when its parent collection belongs to this object and that
        /// collection implements IAFList. In every other case the call quietly does nothing.
        /// </summary>
        internal virtual void ImportRemove(Support.AFImportInfo importInfo, AFObject item)
        {
            var parentCollection = item.MyParentCollection;
            // The ParentObject check keeps an import on one object from removing an item out of
            // another object's collection. An item with no parent collection is skipped.
            if (parentCollection != null && parentCollection.ParentObject == this)
            {
                (parentCollection as IAFList)?.Remove(item);
            }
        }

        /// <summary>
        /// Overload driven by node values alone. It is empty in the base class.
        /// </summary>
        internal virtual void ImportRemove(Support.AFImportInfo importInfo, IDictionary nodeValues)
        {
        }

        /// <summary>
        /// Runs when the import of this object's node ends. It first applies the imported security
        /// from nodeValues, then clears the reference and operation state so the next object starts
        /// fresh.
        /// </summary>
        internal virtual void ImportEnd(Support.AFImportInfo importInfo, IDictionary nodeValues)
        {
            // Databases and PI systems skip security import at this point, but they still reach
            // the reset below.
            if (!(this is AFDatabase) && !(this is PISystem))
            {
                if (this is IAFSecurable securable)
                {
                    // A null AFTransactable counts as not system-defined, so security is still
                    // imported. Only objects known to be system-defined skip it.
                    if (!(AFTransactable?.IsSystemDefined ?? false))
                    {
                        try
                        {
                            securable.Security?.ImportXml(importInfo, nodeValues);
                        }
                        catch (Exception ex)
                        {
                            // A catchable failure is reported through the progress event, with the
                            // object and the exception. When that call returns true, the method
                            // returns at once and skips the reset below. When it returns false,
                            // execution falls through to the reset.
                            if (Support.AFImportInfo.IsCatchableException(ex))
                            {
                                if (importInfo.RaiseProgressEvent(this, ex, true))
                                {
                                    return;
                                }
                            }
                            else
                            {
                                // Any exception that is not catchable is rethrown with `throw;`,
                                // which keeps its original stack trace and ends the import of this
                                // node.
                                throw;
                            }
                        }
                    }
                }
            }

            // reset state for next object
            importInfo.NextReferenceObjName = null;
            // AFIdentity is an enum, so the cleared value is Unknown rather than null.
            importInfo.NextReferenceObjIdentity = AFIdentity.Unknown;
            importInfo.NextOperation = null;
        }

        /// <summary>
        /// Derived objects can add the importInfo.DeferredList.
        /// </summary>
        /// <param name="importInfo"></param>
        /// <param name="deferredChanges"></param>
        /// <returns>True to process deferred changes. Only return true once for a given set of changes.</returns>
        internal virtual bool ImportDeferred(Support.AFImportInfo importInfo, object[] deferredChanges)
        {
            // The base class never asks for deferred changes to be processed.
            return false;
        }

        /// <summary>
        /// Returns true only when importInfo is not null, the object is transactable and it is
        /// checked out to the current user from another thread. In that case the result is whatever
        /// AddObjectToApply reports. Every other case returns false without touching importInfo.
        /// </summary>
        private static bool ImportAddObjectToApply(Support.AFImportInfo importInfo, AFObject obj)
        {
            bool deferred = false;
            if (importInfo != null && obj is IAFTransactable transactable && obj.AFTransactable != null)
            {
                // check to see if this item was (or is being) checked out by me
                
                var checkOutInfo = obj.AFTransactable.CheckOutInfo;
                // An object checked out on this same thread is excluded. The same applies to one
                // not checked out to the current user. Neither is queued for apply.
                if (checkOutInfo != null && checkOutInfo.IsCheckedOutToMe && !checkOutInfo.IsCheckedOutThisThread)
                {
                    deferred = importInfo.AddObjectToApply(transactable);
                }
            }
            return deferred;
        }

        /// <summary>
        /// Moves the import reader forward until it reaches the end of nodeName. Nested elements
        /// with the same name are handled through recursion: each level consumes its own inner
        /// element up to that element's end, so the outer loop does not stop at an inner closing
        /// tag. The method also stops when Read reports that no input is left.
        /// </summary>
        private void ImportXmlSkipNode(Support.AFImportInfo importInfo, string nodeName)
        {
            do
            {
                // Empty elements have no end tag to match, so they go to the else branch and are
                // only checked as a possible end marker.
                if (importInfo.ReaderIsStartElement() && !importInfo.ReaderCurrentNodeIsEmpty)
                {
                    // Start elements with other names are simply read past. Only a nested element
                    // with the same name needs its own recursive level.
                    if (importInfo.ReaderCurrentNodeName == nodeName)
                    {
                        // If the reader is exhausted right after the nested start tag, there is
                        // nothing left to skip.
                        if (!importInfo.Read())
                        {
                            break;
                        }
                        //
                        // skip child nodes
                        //
                        ImportXmlSkipNode(importInfo, nodeName);
                    }
                }
                else
                {
                    // ReaderAtObjectEnd decides when the node being skipped is finished. Once it
                    // is, the loop breaks without reading further, so the caller continues from
                    // the end of the node.
                    if (importInfo.ReaderAtObjectEnd(nodeName))
                    {
                        break;
                    }
                }
            } while (importInfo.Read());
        }

        /// <summary>
        /// Normalizes an import element or column name and returns its AFIdentity, or Unknown if
        /// the name cannot be matched. name must not be null, because StartsWith would throw. The
        /// steps run in order: the "AF" prefix is stripped, then a reference suffix, then
        /// whitespace is trimmed, and finally known suffixes and old names are mapped. Example:
        /// "AFElementCategory" becomes "ElementCategory", then "CategoryElement", which parses to
        /// AFIdentity.CategoryElement.
        /// </summary>
        internal static AFIdentity IdentityFromImportName(string name)
        {
            var identity = AFIdentity.Unknown;

            // remove AF prefix
            if (name.StartsWith("AF", StringComparison.OrdinalIgnoreCase))
            {
                // Prefix matching ignores case, so a name starting with "af" also loses its first
                // two characters.
                name = name.Substring(2);
            }

            //
            // remove "Ref" or for references
            //
            if (name.EndsWith(XML_REF, StringComparison.OrdinalIgnoreCase))
            {
                // Only one suffix is removed. XML_REF is tested first, and CSV_REFERENCE only when
                // XML_REF does not match.
                name = name.Substring(0, name.Length - XML_REF.Length);
            }
            else if (name.EndsWith(CSV_REFERENCE, StringComparison.OrdinalIgnoreCase))
            {
                name = name.Substring(0, name.Length - CSV_REFERENCE.Length);
            }

            // Trimming happens after the suffixes are stripped, so spaces that stood before a
            // removed suffix are dropped too.
            name = name.Trim();

            //
            // switch on the name of the child
            //
            if (name.EndsWith("Category", StringComparison.OrdinalIgnoreCase))
            {
                // The "Category" suffix is moved to the front, and the inner spaces are removed on
                // the next line. Example: "Element Category" becomes "CategoryElement ", and then
                // "CategoryElement".
                name = "Category" + name.Substring(0, name.Length - "Category".Length);
                name = name.Replace(" ", string.Empty);
            }
            else if (name.Equals("CategoryElementTemplate", StringComparison.OrdinalIgnoreCase))
            {
                // "CategoryElementTemplate" does not end with "Category", so it reaches this
                // explicit match instead of the rewrite above.
                return AFIdentity.CategoryElement;
            }
            else if (name.Equals("CategoryAttributeTemplate", StringComparison.OrdinalIgnoreCase))
            {
                return AFIdentity.CategoryAttribute;
            }
            else if (name.EndsWith(CSV_CATEGORIES_COL, StringComparison.OrdinalIgnoreCase))
            {
                // The CSV categories column suffix is moved to the front in the same way, and the
                // rewritten name is then left to Enum.Parse.
                name = CSV_CATEGORIES_COL + name.Substring(0, name.Length - CSV_CATEGORIES_COL.Length);
            }
            else if (name.EndsWith("PlugIn", StringComparison.OrdinalIgnoreCase))
            {
                // Example: "AnalysisRulePlugIn" becomes "PlugInAnalysisRule", which matches
                // AFIdentity.PlugInAnalysisRule.
                name = "PlugIn" + name.Substring(0, name.Length - "PlugIn".Length);
            }
            else if (name.EndsWith("PlugIns", StringComparison.OrdinalIgnoreCase))
            {
                // A name ending in "PlugIns" does not end in "PlugIn", so it reaches this branch
                // and its suffix is moved to the front unchanged.
                name = "PlugIns" + name.Substring(0, name.Length - "PlugIns".Length);
            }
            else if (name.Equals("ElementFromLayer", StringComparison.OrdinalIgnoreCase))
            {
                // Several older element-related names are all read as plain elements.
                return AFIdentity.Element;
            }
            //
            // Import old name.
            //
            else if (name.Equals("ElementFromCase", StringComparison.OrdinalIgnoreCase))
            {
                return AFIdentity.Element;
            }
            else if (name.Equals("ElementAdded", StringComparison.OrdinalIgnoreCase))
            {
                return AFIdentity.Element;
            }
            else if (name.Equals("ElementRemoved", StringComparison.OrdinalIgnoreCase))
            {
                return AFIdentity.Element;
            }
            else if (name.Equals("ConnectionRemoved", StringComparison.OrdinalIgnoreCase))
            {
                return AFIdentity.Connection;
            }
            //
            // Import old <ModelAnalysisRef>
            else if (name.Equals("ModelAnalysis", StringComparison.OrdinalIgnoreCase))
            {
                return AFIdentity.Analysis;
            }
            else if (name.Equals("UOMClassBaseUOM", StringComparison.OrdinalIgnoreCase))
            {
                return AFIdentity.UOMBaseClass;
            }
            else if (name.Equals("ElementTemplateExtendedProperty", StringComparison.OrdinalIgnoreCase))
            {
                // Extended property nodes return Unknown directly rather than going through
                // Enum.Parse, so any enum member with a matching name is never picked.
                return AFIdentity.Unknown;
            }
            else if (name.Equals("ElementExtendedProperty", StringComparison.OrdinalIgnoreCase))
            {
                return AFIdentity.Unknown;
            }
            else if (name.Equals("TemplateExtendedProperty", StringComparison.OrdinalIgnoreCase) ||
                     name.Equals("AnalysisTemplateExtendedProperty", StringComparison.OrdinalIgnoreCase) ||
                     name.Equals("AnalysisExtendedProperty", StringComparison.OrdinalIgnoreCase) ||
                     name.Equals("ExtendedProperty", StringComparison.OrdinalIgnoreCase))
            {
                return AFIdentity.Unknown;
            }
            else if (name.Equals("PISystem", StringComparison.OrdinalIgnoreCase))
            {
                return AFIdentity.System;
            }
            else if (name.Equals("PIServer", StringComparison.OrdinalIgnoreCase))
            {
                return AFIdentity.PIServer;
            }
            else if (name.Equals("PIPoint", StringComparison.OrdinalIgnoreCase))
            {
                return AFIdentity.PIPoint;
            }
            else if (name.Equals("TemplateAnalysisRule", StringComparison.OrdinalIgnoreCase))
            {
                // Import old name.
                return AFIdentity.AnalysisRule;
            }
            else if (name.Equals(Properties.Resources.ENUMExtra_AFIdentity_DigitalStateSet.Replace(" ", string.Empty),
                StringComparison.OrdinalIgnoreCase))
            {
                // The digital state names come from resource strings and are compared after
                // removing their spaces. The match therefore follows the resource text in use.
                return AFIdentity.EnumerationSet;
            }
            else if (name.Equals(Properties.Resources.ENUMExtra_AFIdentity_DigitalState.Replace(" ", string.Empty),
                StringComparison.OrdinalIgnoreCase))
            {
                return AFIdentity.EnumerationValue;
            }
            else if (name.Equals("ElementTemplatePort", StringComparison.OrdinalIgnoreCase))
            {
                return AFIdentity.Port;
            }
            else if (name.Equals("TemplatePort", StringComparison.OrdinalIgnoreCase) ||
                     name.Equals("ElementPort", StringComparison.OrdinalIgnoreCase) ||
                     name.Equals("ModelPort", StringComparison.OrdinalIgnoreCase) ||
                     name.Equals("TransferPort", StringComparison.OrdinalIgnoreCase))
            {
                return AFIdentity.Port;
            }
            else if (name.Equals("CaseTemplate", StringComparison.OrdinalIgnoreCase) ||
                     name.Equals("EventFrameTemplate", StringComparison.OrdinalIgnoreCase) ||
                     name.Equals("ModelTemplate", StringComparison.OrdinalIgnoreCase) ||
                     name.Equals("TransferTemplate", StringComparison.OrdinalIgnoreCase))
            {
                // The older template names for cases, event frames, models and transfers all map
                // to the element template identity.
                return AFIdentity.ElementTemplate;
            }
            else if (name.Equals("NotificationEndpoint", StringComparison.OrdinalIgnoreCase))
            {
                // the new name is <NotificationContactTemplateRef>
                return AFIdentity.NotificationContactTemplate;
            }
            else if (name.Equals("DeliveryFormatProperty", StringComparison.OrdinalIgnoreCase))
            {
                return AFIdentity.DeliveryFormat;
            }
            else if (name.Equals("UOMMapping", StringComparison.OrdinalIgnoreCase))
            {
                return AFIdentity.UOM;
            }

            //
            // return object identity
            //
            try
            {
                // The parse ignores case. Any name it rejects throws, and the catch below leaves
                // the result as Unknown.
                identity = (AFIdentity)Enum.Parse(typeof(AFIdentity), name, true);
            }
            catch
            {
                // ignore names that we don't understand
            }

            return identity;
        }

        /// <summary>
        /// Returns true for the identities listed below and false for all others. For example,
        /// Attribute, Port and UOM are not listed, so they return false.
        /// </summary>
        internal static bool IdentityIsTopLevel(AFIdentity identity)
        {
            switch (identity)
            {
                case AFIdentity.System:

                case AFIdentity.UOMDatabase:
                case AFIdentity.Database:

                case AFIdentity.Analysis:
                case AFIdentity.AnalysisTemplate:

                case AFIdentity.BaseElement:
                case AFIdentity.Case:

                case AFIdentity.CategoryAnalysis:
                case AFIdentity.CategoryAttribute:
                case AFIdentity.CategoryElement:
                case AFIdentity.CategoryReferenceType:
                case AFIdentity.CategoryTable:

                case AFIdentity.Contact:

                case AFIdentity.Element:
                case AFIdentity.ElementTemplate:

                case AFIdentity.EnumerationSet:

                case AFIdentity.Library:

                case AFIdentity.Model:

                case AFIdentity.Notification:
                case AFIdentity.NotificationContactTemplate:

                case AFIdentity.PlugInAnalysisRule:
                case AFIdentity.PlugInTimeRule:
                case AFIdentity.PlugInDataReference:
                case AFIdentity.PlugInDeliveryChannel:

                case AFIdentity.ReferenceType:
                case AFIdentity.Table:

                case AFIdentity.Transfer:

                case AFIdentity.EventFrame:
                case AFIdentity.NotificationTemplate:
                case AFIdentity.TableConnection:

                case AFIdentity.SecurityIdentity:
                case AFIdentity.SecurityMapping:
                case AFIdentity.NotificationRule:
                case AFIdentity.NotificationRuleTemplate:
                case AFIdentity.CategoryNotificationRule:
                    return true;
                default:
                    return false;
            }
        }

        #endregion Import

        #region Interface IAFPersist

        /// <summary>
        /// Base hook for adding referenced objects to a change list. It does nothing here.
        /// </summary>
        internal virtual void RemoteAddReferencedObjects(Support.AFProcessChangesList changesList)
        {
        }

        /// <summary>
        /// Base check-in hook. It does nothing in the base class.
        /// </summary>
        internal virtual void RemoteCheckIn()
        {
        }

        /// <summary>
        /// The base class reports no update. It sets alreadyCheckedOut to false and returns false.
        /// </summary>
        internal virtual bool RemoteUpdateData(bool checkOut, bool raiseEvents, bool inLoad,
            out bool alreadyCheckedOut)
        {
            alreadyCheckedOut = false;
            return false;
        }

        /// <summary>
        /// The base class creates no version and returns null.
        /// </summary>
        internal virtual IAFVersionable RemoteCreateVersion(Guid versionID, AFTime effectiveDate, string comment,
            AFTime newQueryDate)
        {
            return null;
        }

        /// <summary>
        /// Overload for reference-type changes. It passes isReferenceType as true, so each ID is
        /// mapped through the database, and it never refreshes the UOM database. doCheckIn selects
        /// the CheckIn mode; otherwise the mode is ApplyChanges.
        /// </summary>
        internal static void UpdateChangedObjects(PISystem system, AFDatabase database, bool doCheckIn,
            Service.dcReferenceType[] changes, IList<Service.dcObjectIdentity> deletedIdentities,
            int[] dcRights, long[] securityIds, DateTime modifyDate)
        {
            Support.AFProcessChangesList.ProcessMode mode;

            if (doCheckIn)
            {
                mode = Support.AFProcessChangesList.ProcessMode.CheckIn;
            }
            else
            {
                mode = Support.AFProcessChangesList.ProcessMode.ApplyChanges;
            }

            UpdateChangedObjects(system, database, true, mode, false,
                changes, deletedIdentities, dcRights, securityIds, modifyDate);
        }

        /// <summary>
        /// General overload. It passes no database and isReferenceType as false, so IDs are used as
        /// received. refreshUOM is passed through unchanged.
        /// </summary>
        internal static void UpdateChangedObjects(PISystem system, bool doCheckIn, bool refreshUOM,
            IList<Service.IdcObjectData> changes, IList<Service.dcObjectIdentity> deletedIdentities,
            int[] dcRights, long[] securityIds, DateTime modifyDate)
        {
            Support.AFProcessChangesList.ProcessMode mode;

            if (doCheckIn)
            {
                mode = Support.AFProcessChangesList.ProcessMode.CheckIn;
            }
            else
            {
                mode = Support.AFProcessChangesList.ProcessMode.ApplyChanges;
            }

            UpdateChangedObjects(system, null, false, mode, refreshUOM,
                changes, deletedIdentities, dcRights, securityIds, modifyDate);
        }

        /// <summary>
        /// Shared worker. For each changed and deleted identity it looks up the matching object in
        /// the system's checked-out cache and sends it through UpdateChangedItem with the chosen
        /// mode. Objects that are not cached are skipped. Changed objects also get their security
        /// rights refreshed, and the UOM database can be refreshed at the end.
        /// </summary>
        private static void UpdateChangedObjects(PISystem system, AFDatabase database, bool isReferenceType,
            Support.AFProcessChangesList.ProcessMode mode, bool refreshUOM, IList<Service.IdcObjectData> changes,
            IList<Service.dcObjectIdentity> deletedIdentities, int[] dcRights,
            long[] securityIds, DateTime modifyDate)
        {
            if (changes != null)
            {
                for (int i = 0; i < changes.Count; i++)
                {
                    // dcRights and securityIds are read by the same index i, so they must line up
                    // with changes entry by entry.
                    var header = changes[i].Header;
                    // unsanitized
                    var rawID = header.UniqueID;
                    // will be unsanitized for UOMs which are never references.
                    var id = isReferenceType ? AFGuid.SystemReferenceTypeIDToID(database, rawID) : rawID;
                    // Headers that are not version headers are looked up with Guid.Empty as their
                    // version ID.
                    var versionID = header is Service.IdcVersionHeader versionableHeader
                        ? versionableHeader.VersionID
                        : Guid.Empty;

                    var obj = system.Manager.FindCheckedOutObject(header.AFIdentity, id, versionID);
                    if (obj != null)
                    {
                        obj.UpdateChangedItem(mode, modifyDate);

                        // Security is updated only when the object has security and dcRights has
                        // an entry at i. Example: with 3 changes and 2 rights, the third object
                        // keeps its current security. A missing securityIds entry leaves
                        // securityID at 0.
                        if (obj.AFSecurity != null && dcRights != null && dcRights.Length > i)
                        {
                            long securityID = 0;
                            if (securityIds != null && securityIds.Length > i)
                            {
                                securityID = securityIds[i];
                            }

                            // The raw service rights integer is cast directly to AFSecurityRights.
                            obj.AFSecurity.UpdateSecurityInfo((AFSecurityRights)dcRights[i], securityID, null, false,
                                -1);
                        }
                    }
                }
            }

            // Deleted objects get only the mode update. The deleted list carries no rights, so
            // their security is not touched.
            if (deletedIdentities != null)
            {
                foreach (var obj in deletedIdentities)
                {
                    // unsanitized
                    var rawID = obj.ID;
                    var id = isReferenceType ? AFGuid.SystemReferenceTypeIDToID(database, rawID) : rawID;
                    // will be unsanitized for UOMs which are never references.
                    var cachedObj = system.Manager.FindCheckedOutObject(obj.AFIdentity, id, obj.VersionID);
                    if (cachedObj != null)
                    {
                        cachedObj.UpdateChangedItem(mode, modifyDate);
                    }
                }
            }

            // The UOM refresh runs once, after every change and deletion has been handled.
            if (refreshUOM)
            {
                system.UOMDatabase.Refresh();
            }
        }

        /// <summary>
        /// Maps the processing mode to the matching After* callback. Any other mode value falls
        /// through and does nothing.
        /// </summary>
        internal virtual void UpdateChangedItem(Support.AFProcessChangesList.ProcessMode mode, DateTime modifyDate)
        {
            switch (mode)
            {
                case Support.AFProcessChangesList.ProcessMode.CheckIn:
                    AfterCheckIn(true, modifyDate);
                    break;
                case Support.AFProcessChangesList.ProcessMode.ApplyChanges:
                    AfterApplyChanges(modifyDate);
                    break;
                case Support.AFProcessChangesList.ProcessMode.Refresh:
                    AfterRefresh(true);
                    break;
            }
        }

        /// <summary>
        /// Base implementation that acts on this object only. newValue is used only by
        /// SetIsDeleted, and ClearCachedPermissions ignores it.
        /// </summary>
        internal virtual void UpdateObjectAndChildren(UpdateObjectAction action, bool newValue = false)
        {
            switch (action)
            {
                case UpdateObjectAction.SetIsDeleted:
                    StorageForIsDeleted = newValue;
                    break;
                case UpdateObjectAction.ClearCachedPermissions:
                    ClearCachedPermissions(false);
                    break;
            }
        }

        #endregion Interface IAFPersist

        #region Internal Methods

        /// <summary>
        /// Creates or finds the loaded object for a service record by calling the factory for its
        /// identity. A null header, or an identity with no case below, returns null.
        /// </summary>
        internal static AFObject DefaultCreateLoadItem(PISystem system, AFDatabase database, AFIdentity identity,
            AFCollection parentCollection, AFCollectionType collectionType, AFTime queryDate,
            Service.IdcObjectData data, Service.IdcObjectHeader header)
        {
            if (header == null)
            {
                return null;
            }

            switch (identity)
            {
                case AFIdentity.System:
                    // PISystem objects are looked up by UniqueID. The lookup uses the given
                    // system's provider, or the default provider when no system is given.
                    return system != null
                        ? system.SystemProvider[header.UniqueID]
                        : Support.PISystemProvider.Default[header.UniqueID];
                case AFIdentity.UOM:
                    return UOMs.CreateLoadItem(system, parentCollection, data, header, collectionType);
                case AFIdentity.UOMBaseClass:
                    return UOMBaseClasses.CreateLoadItem(parentCollection, data, header, collectionType);
                case AFIdentity.UOMClass:
                    return UOMClasses.CreateLoadItem(system, parentCollection, data, header, collectionType);
                case AFIdentity.UOMGroup:
                    return UOMGroups.CreateLoadItem(system, parentCollection, data, header, collectionType);
                case AFIdentity.Database:
                    return AFDatabases.CreateLoadItem(system, parentCollection, data, header, collectionType);
                case AFIdentity.Adjustment:
                    return AFAdjustments.CreateLoadItem(parentCollection, data, header, collectionType);
                case AFIdentity.Analysis:
                    return AFAnalysis.CreateLoadItem(system, database, parentCollection, data, header, collectionType,
                        queryDate);
                case AFIdentity.AnalysisTemplate:
                    return AFAnalysisTemplates.CreateLoadItem(system, database, parentCollection, data, header,
                        collectionType, queryDate);
                case AFIdentity.Attribute:
                    // Attributes receive their owning element only when the parent collection is
                    // AFAttributes. Any other parent passes null.
                    return AFAttributes.CreateLoadItem(parentCollection, data, header, collectionType, (parentCollection as AFAttributes)?.Element);
                case AFIdentity.AttributeTemplate:
                    return AFAttributeTemplates.CreateLoadItem(parentCollection, data, header, collectionType);
                case AFIdentity.Case:
                    return AFCase.CreateLoadItem(system, database, parentCollection, data, header, collectionType,
                        queryDate);
                case AFIdentity.CategoryAnalysis:
                case AFIdentity.CategoryAttribute:
                case AFIdentity.CategoryElement:
                case AFIdentity.CategoriesElement:
                case AFIdentity.CategoryReferenceType:
                case AFIdentity.CategoryTable:
                case AFIdentity.CategoryNotificationRule:
                    // All category identities share one factory, and it is not given the data
                    // record.
                    return AFCategories.CreateLoadItem(system, database, parentCollection, header, collectionType);
                case AFIdentity.CollectiveMember:
                    return AFCollectiveMembers.CreateLoadItem(parentCollection, data, header, collectionType);
                case AFIdentity.Connection:
                    return AFConnections.CreateLoadItem(parentCollection, data, header, collectionType);
                case AFIdentity.Contact:
                    return AFContact.CreateLoadItem(system, data, header, collectionType);
                case AFIdentity.Element:
                // Models are loaded through the same factory as elements.
                case AFIdentity.Model:
                    return AFElements.CreateLoadItem(system, database, parentCollection, data, header,
                        collectionType, queryDate);
                case AFIdentity.ElementTemplate:
                // Notification templates are loaded through the element template factory.
                case AFIdentity.NotificationTemplate:
                    return AFElementTemplates.CreateLoadItem(system, database, parentCollection, data, header,
                        collectionType, queryDate);
                case AFIdentity.EnumerationSet:
                    return AFEnumerationSets.CreateLoadItem(system, database, parentCollection, data, header,
                        collectionType);
                case AFIdentity.EnumerationValue:
                    return AFEnumerationValues.CreateLoadItem(parentCollection, data, header, collectionType);
                case AFIdentity.EventFrame:
                    return AFEventFrames.CreateLoadItem(system, database, parentCollection, data, header,
                        collectionType, queryDate);
                case AFIdentity.Layer:
                    return AFLayers.CreateLoadItem(parentCollection, data, header, collectionType);
                case AFIdentity.Library:
                    return AFLibraries.CreateLoadItem(system, parentCollection, data, header, collectionType);
                case AFIdentity.Notification:
                    return AFNotification.CreateLoadItem(system, database, parentCollection, data, header,
                        collectionType, queryDate);
                case AFIdentity.NotificationContact:
                    return AFNotificationContacts.CreateLoadItem(parentCollection, data, header, collectionType);
                case AFIdentity.NotificationContactTemplate:
                    return AFNotificationContactTemplates.CreateLoadItem(system, parentCollection, data, header,
                        collectionType);
                case AFIdentity.NotificationContent:
                    return AFNotificationContents.CreateLoadItem(parentCollection, data, header, collectionType);
                case AFIdentity.NotificationRule:
                    return AFNotificationRule.CreateLoadItem(system, database, parentCollection, data, header,
                        collectionType, queryDate);
                case AFIdentity.NotificationRuleTemplate:
                    return AFNotificationRuleTemplates.CreateLoadItem(system, database, parentCollection, data,
                        header, collectionType, queryDate);
                case AFIdentity.PlugInAnalysisRule:
                case AFIdentity.PlugInTimeRule:
                case AFIdentity.PlugInDataReference:
                case AFIdentity.PlugInDeliveryChannel:
                    // The plug-in identity is passed on so the shared factory can tell the four
                    // plug-in kinds apart.
                    return AFPlugIns.CreateLoadItem(identity, parentCollection, data, header, collectionType);
                case AFIdentity.Port:
                    return AFPorts.CreateLoadItem(parentCollection, data, header, collectionType);
                case AFIdentity.ReferenceType:
                    return AFReferenceTypes.CreateLoadItem(system, database, parentCollection, data, header,
                        collectionType, queryDate);
                case AFIdentity.Result:
                    return AFResults.CreateLoadItem(parentCollection, data, header, collectionType);
                case AFIdentity.SecurityIdentity:
                    return AFSecurityIdentities.CreateLoadItem(system, parentCollection, data, header, collectionType);
                case AFIdentity.SecurityMapping:
                    return AFSecurityMappings.CreateLoadItem(system, parentCollection, data, header, collectionType);
                case AFIdentity.Table:
                    return AFTables.CreateLoadItem(system, database, parentCollection, data, header, collectionType,
                        queryDate);
                case AFIdentity.TableConnection:
                    return AFTableConnections.CreateLoadItem(system, database, parentCollection, data, header,
                        collectionType, queryDate);
                case AFIdentity.Transfer:
                    return AFTransfer.CreateLoadItem(system, database, parentCollection, data, header, collectionType,
                        queryDate);
                default:
                    return null;
            }
        }

        /// <summary>
        /// Copies this object's state into an outgoing header: its ID, its revision and
        /// system-defined flag, its ACL when security needs saving, and its name. Each extra field
        /// is written only when the header's runtime type supports it.
        /// </summary>
        internal virtual void GetChanges(Service.IdcObjectData changes, Service.IdcObjectHeader header,
            AFCollection parentCollection = null, int idx = 0)
        {
            header.UniqueID = ID;
            if (AFTransactable != null)
            {
                if ((header as Service.IdcCheckOutInfoHeader) is { } header1)
                {
                    // New objects send -1 as their revision number. Other objects send their
                    // current revision.
                    header1.RevisionNumber =
                        AFTransactable.IsNew ? -1 : AFTransactable.RevisionNumber;
                }

                // Objects that are saved, not deleted and not dirty are loaded first, before their
                // system-defined flag is read below.
                if (!AFTransactable.IsNew && !IsDeleted && !AFTransactable.IsDirty)
                {
                    AFTransactable.Load(false);
                }

                if ((header as Service.IdcTransactableHeader) is { } header2)
                {
                    header2.IsSystemDefined = AFTransactable.IsSystemDefined;
                }
            }

            if (AFSecurity?.SecurityDescriptorNeedsToBeSaved ?? false)
            {
                if ((header as Service.IdcSecurityHeader) is { } releaseHeader)
                {
                    // The ACL is sent only when the security descriptor is marked as needing to be
                    // saved. Otherwise the header's ACL is left as it is.
                    releaseHeader.AccessControlList = AFSecurity.SecurityDesciptorString;
                }
            }

            // A null parentCollection also sets the name. Only objects inside a reference
            // collection skip it.
            if (parentCollection?.IsRefCollection != true)
            {
                header.Name = MyName;
            }
        }

        /// <summary>
        /// Currently this method is called when the data has there RevisionNumber property set -
        /// though it applies equally to objects that are not versionable.
        /// </summary>
        /// <param name="data"></param>
        /// <param name="header"></param>
        /// <returns></returns>
        internal bool UpdateHeaderIfNewer(Service.IdcObjectData data, Service.IdcObjectHeader header)
        {
            // Applies server data to this object only when the local copy has no unsaved edits and
            // its revision is not newer. Example: local revision 5 with server revision 5 updates,
            // but local 6 with server 5 returns false. A header without check-out info always
            // updates if the object is clean. An object with no AFTransactable always updates.
            if (AFTransactable != null)
            {
                // The lock makes the dirty check, the revision comparison and the update run as
                // one step for any code that holds the same SyncObject.
                lock (AFTransactable.SyncObject)
                {
                    // currently IdcVersionHeader inherits from IdcCheckOutInfoHeader
                    // so just use one cast to determine if its versionable.
                    var checkOutInfoHeader = header as Service.IdcCheckOutInfoHeader;

                    // this version of the attribute is dirty (it was checked out for edit), so don't update from server
                    if (!AFTransactable.IsDirty)
                    {
                        // only include in query if server's object is new
                        if (checkOutInfoHeader == null ||
                            AFTransactable.RevisionNumber <= checkOutInfoHeader.RevisionNumber)
                        {
                            return UpdateHeader(data, header);
                        }
                    }
                }
            }
            else
            {
                return UpdateHeader(data, header);
            }

            // Reached only when the object is dirty or its local revision is newer than the
            // server's, so nothing was changed.
            return false;
        }

        #endregion Internal Methods

        #region Nested type: UpdateObjectAction

        /// <summary>
        /// Selects which change UpdateObjectAndChildren applies.
        /// </summary>
        internal enum UpdateObjectAction
        {
            /// <summary>
            /// Writes newValue to the stored deleted flag.
            /// </summary>
            SetIsDeleted,
            /// <summary>
            /// Clears the object's cached permission results.
            /// </summary>
            ClearCachedPermissions
        }

        #endregion Nested type: UpdateObjectAction
    }
}
