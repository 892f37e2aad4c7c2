/*
 * Imports one reference entry from an XML or CSV import stream into the current object, which may
 * remove, add or update the referenced child. It first reads the entry's identity, ID attribute
 * and, for some identities, its reference type. It then takes the entry's value, either a GUID
 * string or a CSV path, from the CSV row's "Name" column or from the XML element's text. Next it
 * looks up an existing child by the name taken from that value. Depending on the pending operation
 * and the import flags, it then removes that child, creates a new reference, or adjusts an
 * existing one. Progress messages and imported counts are reported through importInfo as it goes.
 */
using System;
using System.Runtime.Serialization;

namespace OSIsoft.AF
{
    /// <summary>
    /// The industrial data model uses a consistent set of classes to represent all the elements, assets, measurements, 
    /// and other types of industrial objects that it tracks. The AFObject class is the parent class for all industrial 
    /// data objects, including attributes, category lists, units, security identities, and asset databases. 
    /// These objects contain common members, such as name, description, ID, path, and version.
    /// </summary>
    public abstract partial class AFObject : IComparable<AFObject>, IComparable, IEquatable<AFObject>, ISerializable, IPIPersist
    {
        /// <summary>
        /// Parse XML entry and add referenced object.
        /// </summary>
        internal AFObject ImportReference(Support.AFImportInfo importInfo, string identityName, System.Collections.IDictionary nodeValues, bool isNew)
        {
            //
            // Get object to import
            //
            AFIdentity identity = IdentityFromImportName(identityName);
            // The ID attribute is read here, before Read() below moves the reader on to the
            // element's content.
            System.Guid objGuid = importInfo.ReaderGetAttributeAsGuid(XML_ID_COL);

            string referenceTypeStr = null;
            // Only element, model and event-frame entries take a ReferenceType attribute; for
            // every other identity referenceTypeStr stays null, so no reference type is resolved
            // when adding.
            if (identity == AFIdentity.Element || identity == AFIdentity.Model || identity == AFIdentity.EventFrame)
            {
                referenceTypeStr = importInfo.ReaderGetAttribute("ReferenceType");
            }

            string guidOrPath = null;
            // A CSV row carries the value in its "Name" column. Otherwise the value is the XML
            // element's text. If Read() returns false, guidOrPath stays null and the empty check
            // below ends the import of this entry.
            if (importInfo.UseCSV && nodeValues != null)
            {
                guidOrPath = nodeValues["Name"] as string;
            }
            else
            {
                // convert from XML
                if (importInfo.Read())
                {
                    importInfo.ReaderMoveToContent();
                    guidOrPath = importInfo.ReadString();
                }
            }

            // handle removed references
            if (identityName.EndsWith(XML_REMOVED_REF, StringComparison.OrdinalIgnoreCase))
            {
                // Removed-reference entries are handled before the empty-value check, so they are
                // forwarded even without a value. Only an AFCase acts on them; for any other
                // object the entry is dropped and null is returned.
                AF.Analysis.AFCase afCase;
                if ((afCase = this as AF.Analysis.AFCase) != null)
                {
                    afCase.ImportXmlRemoveReference(importInfo, identityName, objGuid, guidOrPath);
                }
                return null;
            }

            // An entry with no value references nothing, so nothing is looked up or created.
            if (string.IsNullOrEmpty(guidOrPath))
            {
                return null;
            }

            // Note that when the format is CSV, the data behind guid is actually the absolute path.
            AFObject childObj = null;
            AFProgressEventArgs progressArgs = null;


            // Extract the name of the object based on value of guidOrPath.
            // If guidOrPath is a path then the name is everything after the last backslash (\).
            // If guidOrPath is a guid string then the name is equal to guidOrPath.
            int index = guidOrPath.LastIndexOf('\\');
            // Example: for "\\Srv\\Db\\Plant\\Pump1" the last backslash is found and name becomes
            // "Pump1". A GUID string contains no backslash, so the whole string is used as the
            // name. A value ending in a backslash yields an empty name.
            string name;
            if (index >= 0)
            {
                name = guidOrPath.Substring(index + 1);
            }
            else
            {
                name = guidOrPath;
            }

            // The lookup is skipped only for a new element or model entry whose parent is a
            // database or element with a paging Elements collection. In that case childObj stays
            // null and the entry goes straight to the add path.
            if (!isNew || (((identity != AFIdentity.Element) && (identity != AFIdentity.Model))
                || (((this as AFDatabase) == null || !(this as AFDatabase).Elements.IsPaging) && ((this as AF.Asset.AFElement) == null || !(this as AF.Asset.AFElement).Elements.IsPaging))))
            {
                // Locate the child to be added
                childObj = FindChildObject(identity, name, objGuid, false, false);
            }

            // check if we are requested to delete the current child
            if (!String.IsNullOrEmpty(importInfo.NextOperation) && (string.Equals(XML_OPERATION_REMOVE, importInfo.NextOperation, StringComparison.OrdinalIgnoreCase) || string.Equals(XML_OPERATION_DELETE, importInfo.NextOperation, StringComparison.OrdinalIgnoreCase)))
            {
                // This is the remove/delete path, taken when the preceding entry set NextOperation
                // to remove or delete.
                try
                {
                    // NextOperation is cleared first, so the pending operation applies to this
                    // entry only, even if the removal below throws.
                    importInfo.NextOperation = null; // clear operation
                    if (childObj != null)
                    {
                        // With AllowUpdate the child is removed. Without it, removal happens only
                        // for a CSV delete operation. In any other case the found child is left in
                        // place, but the method still returns null.
                        if (importInfo.AllowUpdate)
                        {
                            if (importInfo.UseCSV && importInfo.HasEventHandler)
                            {
                                progressArgs = new AFProgressEventArgs(AFProgressStatus.InProgress, identity, objGuid, AFSupport.FormatString(Properties.Resources.MSG_IMPORT_REMOVING, identityName, guidOrPath));
                                importInfo.RaiseProgressEvent(this, progressArgs);
                            }
                            this.ImportRemove(importInfo, childObj);
                            importInfo.IncrementImportedCounts(false, identity);
                        }
                        else if (importInfo.DeleteOperation && importInfo.UseCSV)
                        {
                            if (importInfo.UseCSV && importInfo.HasEventHandler)
                            {
                                progressArgs = new AFProgressEventArgs(AFProgressStatus.InProgress, identity, objGuid, AFSupport.FormatString(Properties.Resources.MSG_IMPORT_REMOVING, identityName, guidOrPath));
                                importInfo.RaiseProgressEvent(this, progressArgs);
                            }
                            this.ImportRemove(importInfo, childObj);
                            importInfo.IncrementImportedCounts(false, identity);
                        }
                    }
                    else
                    {
                        // No matching child means there is nothing to remove; a CSV import with a
                        // handler only reports that the entry was skipped.
                        if (importInfo.UseCSV && importInfo.HasEventHandler)
                        {
                            progressArgs = new AFProgressEventArgs(AFProgressStatus.InProgress, identity, objGuid, AFSupport.FormatString(Properties.Resources.MSG_IMPORT_REMOVE_SKIPPING, identityName, guidOrPath));
                            importInfo.RaiseProgressEvent(this, progressArgs);
                        }
                    }
                }
                catch (Exception ex)
                {
                    // Catchable exceptions are reported as progress errors and the entry yields
                    // null whatever the handler returns. Any other exception is rethrown to the
                    // caller.
                    if (Support.AFImportInfo.IsCatchableException(ex))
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
                return null;
            }


            // A child that was not found is created only when AllowUpdate or AllowCreate is set.
            // Otherwise childObj stays null and null is returned.
            if (childObj == null)
            {
                // Add the child
                if (importInfo.AllowUpdate || importInfo.AllowCreate)
                {
                    AF.Asset.AFReferenceType referenceType = null;
                    // A named reference type missing from the database is reported as an error,
                    // but the import continues and ImportAddReference receives a null
                    // referenceType.
                    if (!string.IsNullOrEmpty(referenceTypeStr) && this.MyDatabase != null)
                    {
                        referenceType = MyDatabase.ReferenceTypes[referenceTypeStr];
                        if (referenceType == null)
                        {
                            Exception ex = new ArgumentException(AFSupport.FormatString(Properties.Resources.ERR_IMPORT_REFERENCETYPE_NOT_FOUND, referenceTypeStr, guidOrPath, FriendlyName(true, false)));
                            importInfo.RaiseProgressEvent(this, ex, true);
                        }
                    }

                    if (importInfo.UseCSV && importInfo.HasEventHandler)
                    {
                        progressArgs = new AFProgressEventArgs(AFProgressStatus.InProgress, identity, objGuid, AFSupport.FormatString(Properties.Resources.MSG_PROCESSING_LONG, identityName, guidOrPath));
                        importInfo.RaiseProgressEvent(this, progressArgs);
                    }

                    childObj = ImportAddReference(importInfo, identity, guidOrPath, objGuid, referenceType);
                    // Counts are incremented only when a reference was actually added.
                    if (childObj != null)
                    {
                        importInfo.IncrementImportedCounts(false, identity);
                    }
                }
            }
            else if (importInfo.UseCSV)
            {
                // Change the referenceType if it's in the database and the type attribute is specified
                AF.Asset.AFElement addElement = childObj as AF.Asset.AFElement;
                // For a CSV entry whose child already exists, an element parent compares the
                // reference types currently linking it to the child with the one named in the
                // entry. An existing child in an XML import takes no action here.
                if (this as AF.Asset.AFElement != null)
                {
                    if (addElement != null)
                    {
                        progressArgs = null;
                        AFNamedCollection<AF.Asset.AFReferenceType> rTypes = (this as AF.Asset.AFElement).GetReferenceTypes(addElement);

                        // Example: rTypes holds "TypeA" and the entry names "TypeB". "TypeB" is
                        // looked up in the database; if found, the link is switched to it and
                        // counted. If not found, an error is raised, progressArgs stays null, and
                        // neither a count nor a progress message is produced.
                        if (rTypes != null && !string.IsNullOrEmpty(referenceTypeStr) && !rTypes.Contains(referenceTypeStr))
                        {
                            Asset.AFReferenceType refType = (this as AF.Asset.AFElement).Database.ReferenceTypes[referenceTypeStr];
                            if (refType != null)
                            {
                                (this as AF.Asset.AFElement).ChangeReferenceType(refType, addElement);
                                progressArgs = new AFProgressEventArgs(AFProgressStatus.InProgress, identity, objGuid, AFSupport.FormatString(Properties.Resources.MSG_PROCESSING_LONG, identityName, guidOrPath));
                                importInfo.IncrementImportedCounts(false, identity);
                            }
                            else
                            {
                                importInfo.RaiseProgressEvent(this, new ArgumentException(AFSupport.FormatString(Properties.Resources.ERR_REFERENCE_PROCESSING_REFERENCE_TYPE_NOT_FOUND, (this as Asset.AFElement).Name, addElement.Name, referenceTypeStr)), true);
                            }
                        }
                        else
                        {
                            // Reached when no type is named, the named type is already in use, or
                            // rTypes is null. The entry is counted as processed without any
                            // change.
                            progressArgs = new AFProgressEventArgs(AFProgressStatus.InProgress, identity, objGuid, AFSupport.FormatString(Properties.Resources.MSG_PROCESSING_LONG, identityName, guidOrPath));
                            importInfo.IncrementImportedCounts(false, identity);
                        }
                        if (progressArgs != null)
                        {
                            importInfo.RaiseProgressEvent(this, progressArgs);
                        }
                    }
                }
                else if (this as AF.EventFrame.AFEventFrame != null)
                {
                    // An event-frame parent follows the same reference-type check as the element
                    // branch above, using the event frame's own reference types.
                    AF.EventFrame.AFEventFrame addEvent = childObj as AF.EventFrame.AFEventFrame;
                    if (addEvent != null)
                    {
                        progressArgs = null;
                        AFNamedCollection<AF.Asset.AFReferenceType> rTypes = (this as AF.EventFrame.AFEventFrame).GetReferenceTypes(addEvent);

                        if (rTypes != null && !string.IsNullOrEmpty(referenceTypeStr) && !rTypes.Contains(referenceTypeStr))
                        {
                            Asset.AFReferenceType refType = (this as AF.EventFrame.AFEventFrame).Database.ReferenceTypes[referenceTypeStr];
                            if (refType != null)
                            {
                                (this as AF.EventFrame.AFEventFrame).ChangeReferenceType(refType, addEvent);
                                progressArgs = new AFProgressEventArgs(AFProgressStatus.InProgress, identity, objGuid, AFSupport.FormatString(Properties.Resources.MSG_PROCESSING_LONG, identityName, guidOrPath));
                                importInfo.IncrementImportedCounts(false, identity);
                            }
                            else
                            {
                                importInfo.RaiseProgressEvent(this, new ArgumentException(AFSupport.FormatString(Properties.Resources.ERR_REFERENCE_PROCESSING_REFERENCE_TYPE_NOT_FOUND, (this as EventFrame.AFEventFrame).Name, addEvent.Name, referenceTypeStr)), true);
                            }
                        }
                        else
                        {
                            progressArgs = new AFProgressEventArgs(AFProgressStatus.InProgress, identity, objGuid, AFSupport.FormatString(Properties.Resources.MSG_PROCESSING_LONG, identityName, guidOrPath));
                            importInfo.IncrementImportedCounts(false, identity);
                        }
                        if (progressArgs != null)
                        {
                            importInfo.RaiseProgressEvent(this, progressArgs);
                        }
                    }
                }
                else if (this as AF.Notification.AFNotificationContactTemplate != null)
                {
                    AF.Notification.AFNotificationContactTemplate resolvedReference = childObj as AF.Notification.AFNotificationContactTemplate;
                    AF.Notification.AFNotificationContactTemplate currentTemplate = this as AF.Notification.AFNotificationContactTemplate;

                    // When the contate template hasn't "NotificationContactTemplate" defined, 
                    //  we add the resolved reference.
                    bool foundNotificationContactTemplate = false;
                    // Matching is by Name using string.Equals without a comparer, which is ordinal
                    // and case-sensitive. The first match ends the scan.
                    foreach (AF.Notification.AFNotificationContactTemplate notificationContactTemplate in currentTemplate.NotificationContactTemplates)
                    {
                        // Check the name is the same
                        if (string.Equals(notificationContactTemplate.Name, resolvedReference.Name))
                        {
                            foundNotificationContactTemplate = true;
                            break;
                        }
                    }

                    // If this contact template (that contains the child contact template) doesn't contains the resolved reference, add it.
                    if (!foundNotificationContactTemplate)
                    {
                        // The resolved template is added only when no template of the same name is
                        // already listed, so repeated imports of one entry do not add duplicates.
                        currentTemplate.NotificationContactTemplates.AddItem(resolvedReference, AFCollectionMode.None);
                    }

                    // Report the status to the UI
                    progressArgs = new AFProgressEventArgs(AFProgressStatus.InProgress, identity, objGuid, AFSupport.FormatString(Properties.Resources.MSG_PROCESSING_LONG, identityName, guidOrPath));
                    // This branch always counts the entry and reports progress, whether or not a
                    // template was added.
                    importInfo.IncrementImportedCounts(false, identity);
                    importInfo.RaiseProgressEvent(this, progressArgs);
                }


            }

            // Layers are applied only for CSV rows where a model parent references an element
            // child. This includes both a newly added and an already existing child.
            if (importInfo.UseCSV && nodeValues != null && childObj != null && this is AF.Modeling.AFModel && childObj is AF.Asset.AFElement)
            {
                string layers = nodeValues["Layers"] as string;
                // A missing "Layers" column leaves the child's layers untouched.
                if (layers != null)
                {
                    // add the layer(s)
                    (this as AF.Modeling.AFModel).ImportUpdateLayers(importInfo, (childObj as AF.Asset.AFElement), layers);
                }
            }

            // The result is the found or newly added child, or null when nothing was located or
            // created.
            return childObj;
        }
    }
}
