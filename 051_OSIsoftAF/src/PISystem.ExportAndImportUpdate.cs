/*
 * Export and import support for the PI System server object, plus a CSV export that is driven by a
 * list of rows. Two recursive collectors walk attribute trees and gather attributes that have data
 * references. A retriever reads those attributes' values into the shared AFExportInfo.
 * InternalExportToCSVUsingCSVList reads rows through an AFImportInfo and finds each row's parent
 * and then its target object. It then calls the target's Export or ExportReference and reports
 * problems as progress events, ending with one completion event. The AFObject overrides list
 * security identities and mappings for export, write the description and root ACLs, export
 * extended properties and delivery formats, and read the description and ACLs back on import.
 */
using System;
using System.Collections.Generic;
using System.Collections;
using System.Diagnostics.CodeAnalysis;

using OSIsoft.AF.Asset;
using OSIsoft.AF.Support;
using OSIsoft.AF.Analysis;
using OSIsoft.AF.Time;
using OSIsoft.AF.Data;
using OSIsoft.AF.Diagnostics;
using OSIsoft.AF.EventFrame;
using OSIsoft.AF.Notification;
using OSIsoft.AF.Search;

namespace OSIsoft.AF
{
    /// <summary>
    /// Contains information about the Asset Framework database server.
    /// </summary>
    public sealed partial class PISystem : AFObject, IAFSecurable, IAFNamedObject, IAFObjectDescription, IAFTimeSource, IAFChangedEvent, IComparable<PISystem>, IEquatable<PISystem>, IDisposable, IAFObjectContext
    {
        #region Internal Methods

        /// <summary>
        /// Utility method used to find whether if attribute has data reference of interest
        /// to exporting ie of interest to gathering recursive data
        /// </summary>
        /// <param name="attrColl">The collection of AFAttributes</param>
        /// <param name="attrList">The collection of AFAttributes having data reference of interest to exporting</param>
        private void CollectChildAttrsHavingReferencedData(AFAttributes attrColl, ref AFAttributeList attrList)
        {
            // A null attribute collection or a null target list makes this a no-op. The list is
            // passed by ref but never reassigned, so results land in the caller's list object.
            if ((attrColl != null) && (attrList != null))
            {
                foreach (AFAttribute attr in attrColl)
                {
                    // The recursion sits inside this check, so a deleted attribute hides its whole
                    // subtree as well as itself.
                    if ((attr != null) && !attr.IsDeleted)
                    {
                        // Any attribute with a plug-in qualifies, whatever its type. The
                        // containment check prevents duplicates when the same list is filled
                        // across several calls or holds earlier results.
                        if ((attr.DataReferencePlugIn != null) && !attrList.ContainsItem(attr, false))
                            attrList.Add(attr);
                        // Children are visited even when the parent has no data reference, so a
                        // referenced child under a plain parent is still found. The recursion
                        // depth equals the depth of the attribute tree.
                        CollectChildAttrsHavingReferencedData(attr.Attributes, ref attrList);
                    }
                }
            }
        }

        /// <summary>
        /// Utility method used to find whether if attribute has an internal data reference except for PE AF archive reference of interest to exporting by which ie of interest to gathering recursive data
        /// PE AF archive reference are not regarded as a type of internal data reference here because these references can be resolved by export/import without the referenced archives imported to another asset structure.
        /// </summary>
        /// <param name="attrColl">The collection of AFAttributes</param>
        /// <param name="attrList">The collection of AFAttributes having internal data reference of interest to exporting</param>
        private void CollectChildAttrsHavingInternalReferencedData(AFAttributes attrColl, ref AFAttributeList attrList)
        {
            // Same walk as the unfiltered collector: null inputs do nothing and attrList is filled
            // in place.
            if ((attrColl != null) && (attrList != null))
            {
                foreach (AFAttribute attr in attrColl)
                {
                    // Deleted attributes and everything beneath them are skipped, because the
                    // recursive call is inside this block.
                    if ((attr != null) && !attr.IsDeleted)
                    {
                        // The duplicate check comes before the plug-in test, so an attribute
                        // already in the list is neither re-tested nor re-added.
                        if ((attr.DataReferencePlugIn != null) && !attrList.ContainsItem(attr, false))
                        {
                            // Only plug-ins that use an internal AF value, or attributes whose
                            // parent has captured values, are collected. An attribute with any
                            // other reference is skipped, but its children are still examined.
                            if (attr.DataReferencePlugIn.UsesInternalAFValue || attr.ParentHasCapturedValues)
                            {
                                attrList.Add(attr);
                            }
                        }
                        // Recursion runs for every live attribute, whether or not it was added, so
                        // qualifying descendants of non-qualifying attributes are still collected.
                        CollectChildAttrsHavingInternalReferencedData(attr.Attributes, ref attrList);
                    }
                }
            }
        }

        /// <summary>
        /// Utility method used to retrieve data associated to a list of AFAttributes having
        /// referenced data. Returns the referenced data regardless of data reference type.
        /// </summary>
        /// <param name="exportInfo">Export info</param>
        /// <param name="attrList">A list of AFAttributes having internal referenced data</param>
        /// <param name="useTimeContext">If retrieving data based on start time or not</param>
        /// <param name="addNewEntries">If the to selected items to the referenced data collection</param>
        private void RetrieveReferencedDataToExport(AFExportInfo exportInfo, AFAttributeList attrList, bool useTimeContext, bool addNewEntries)
        {
            // Null export info, a null list or an empty list returns at once, with no progress
            // event and no change to exportInfo.
            if (exportInfo != null && attrList != null && attrList.Count > 0)
            {
                try
                {
                    AFProgressEventArgs e1 = new AFProgressEventArgs(AFProgressStatus.InProgress, AFIdentity.Attribute, System.Guid.Empty, Properties.Resources.MSG_CSVEXPORT_RETRIEVING_REFERENCED_VALUES);
                    if (e1 != null)
                    {
                        // The progress notice goes out before the bulk value read, so listeners
                        // see activity while the read runs.
                        exportInfo.RaiseProgressEvent(this, e1);
                    }

                    AFValues attrValues = null;
                    // Only the time-context path can read at a specific time. AFTime.MaxValue as
                    // StartTime counts as no start time and falls back to the parameterless read,
                    // as does useTimeContext being false.
                    if (useTimeContext)
                    {
                        if (exportInfo.StartTime < AFTime.MaxValue)
                            attrValues = attrList.GetValue(exportInfo.StartTime);
                        else
                            attrValues = attrList.GetValue();
                    }
                    else
                        attrValues = attrList.GetValue();

                    // A null result leaves ExportValueAttributes and AttributeValues as they were.
                    if (attrValues != null)
                    {
                        // In append mode both collections are extended in the same step. When
                        // either is still null, the caller's own object is stored, so later
                        // AddRange calls on exportInfo will grow that same attrList or value
                        // collection.
                        if (addNewEntries)
                        {
                            // handle AFAttributes without data and export ones having data
                            if (exportInfo.ExportValueAttributes != null)
                                exportInfo.ExportValueAttributes.AddRange(attrList);
                            else
                                exportInfo.ExportValueAttributes = attrList;

                            if (exportInfo.AttributeValues != null)
                                exportInfo.AttributeValues.AddRange(attrValues);
                            else
                                exportInfo.AttributeValues = attrValues;
                        }
                        else
                        {
                            // Replace mode drops any attributes and values gathered earlier and
                            // stores these list objects directly.
                            exportInfo.ExportValueAttributes = attrList;
                            exportInfo.AttributeValues = attrValues;
                        }
                    }
                }
                catch (Exception ex)
                {
                    // Any failure while reading or storing values is swallowed. It is reported
                    // only as an InProgress message carrying the exception text, so the export
                    // goes on without these values.
                    AFProgressEventArgs e2 = new AFProgressEventArgs(AFProgressStatus.InProgress, AFIdentity.Attribute, System.Guid.Empty, AFSupport.FormatString(Properties.Resources.MSG_CSVEXPORT_REFERENCED_VALUES_FAILED, ex.Message));
                    if (e2 != null)
                    {
                        exportInfo.RaiseProgressEvent(this, e2);
                    }
                }
            }
        }

        /// <summary>
        /// Exports objects named by CSV rows. Each row read from importInfo gives an object type, a
        /// parent path and an optional name or unique ID. The method resolves the object against
        /// database and writes it through exportInfo, as a reference or as a full object. Errors on
        /// a row are raised through importInfo, and a true result from the handler stops the loop.
        /// The method returns true only when the finally block raised the completion event on
        /// exportInfo.
        /// </summary>
        [SuppressMessage("Microsoft.Maintainability", "CA1502: AvoidExcessiveComplexity", Justification = "This complexity is needed to maintain backward compatibility with the 2.7.1 comma-separated value format.")]
        private bool InternalExportToCSVUsingCSVList(AFDatabase database, AFImportInfo importInfo, AFExportInfo exportInfo)
        {
            // Set only in the finally block, after the completion event has been raised.
            bool impCanceled = false;
            try
            {
                // Each pass handles one row and ends with ReaderSkip. The loop ends when Read
                // returns false, when a handler cancels, or when an exception escapes the row.
                while (importInfo.Read())
                {
                    // Holds the handler's answer for this row. It is checked only after
                    // ReaderSkip, so the current row is always consumed before the loop stops.
                    bool canceled = false;

                    // object_type
                    string idString = importInfo.ReaderGetAttribute(CSV_IDENTITY_COL);
                    // A row with an empty object type cell gets a no-object-type error, when a
                    // handler is attached, and is skipped.
                    if (!String.IsNullOrEmpty(idString))
                    {
                        // AFIdentity.None means the type string is not a known import name. Such
                        // rows go on only when the string ends in ExtendedProperty.
                        AFIdentity id = AFObject.IdentityFromImportName(idString);

                        // ExtendedProperty is not a valid identity string, catch it before looking up the identity
                        if (id != AFIdentity.None || (id == AFIdentity.None && idString.EndsWith("ExtendedProperty", StringComparison.OrdinalIgnoreCase)))
                        {
                            // Receives whether the parent column exists at all, which differs from
                            // the column being present but empty.
                            bool parentExists = false;

                            // required headings
                            string parentPath = importInfo.ReaderGetAttribute(CSV_PARENT_COL, out parentExists);

                            // Security identity and security mapping rows (singular or plural)
                            // need no parent column. Any other type without one gets a
                            // required-heading error and is skipped. Without a handler, the skip
                            // is silent.
                            if (!parentExists && id != AFIdentity.SecurityIdentities && id != AFIdentity.SecurityIdentity && id != AFIdentity.SecurityMappings && id != AFIdentity.SecurityMapping)
                            {
                                if (importInfo.HasEventHandler)
                                    canceled = importInfo.RaiseProgressEvent(this, new ArgumentException(AFSupport.FormatString(Properties.Resources.ERR_REQUIRED_HEADING_NOT_FOUND, CSV_PARENT_COL)),
                                        importInfo.ReaderCurrentLineNumber - 1, (int)importInfo.ReaderCurrentPosition, true);
                            }
                            else
                            {
                                // Only one of these path rewrites applies to a row. A
                                // template-type row with an empty path that is an analysis
                                // template keeps its path unchanged. Other template-type rows,
                                // apart from element templates and attribute-template types, get
                                // the template folder inserted through FMT_TEMPLATE_PATH.
                                if (id != AFIdentity.ElementTemplate &&
                                    !idString.Contains(Properties.NonTranslatable.ATTRIBUTE_TEMPLATE_TYPE) &&
                                    idString.Contains(Properties.NonTranslatable.TEMPLATE_STR))
                                {
                                    // This is a situation where we will automatically fix the path by appending \\ElementTemplates\\ or \\AttributeTemplates\\
                                    // as appropriate. For example, we need to fix "\\Asset\Template1" to "Asset\\ElementTemplates\\Template1", but we need to
                                    // leave "Asset\Element1\Attr\AttributeTemplates\ChildTemplate1" untouched.

                                    if (id == AFIdentity.AnalysisRule || (id == AFIdentity.None && idString.Equals(Properties.NonTranslatable.ANALYSIS_TEMPLATE_EXTENDED_PROPERTY, StringComparison.OrdinalIgnoreCase)))
                                    {
                                        // AnalysisRule and AnalysisRule's extended property's path are relative to the Analysis owner's path same as AFElementTemplate and AFNotificationContactTemplate
                                        parentPath = AFAnalysis.AdjustImportPathForAnalysis(AFIdentity.ElementTemplate, parentPath);
                                    }
                                    else if (id != AFIdentity.AnalysisTemplate || (id == AFIdentity.AnalysisTemplate && !String.IsNullOrEmpty(parentPath)))
                                    {
                                        // AFElementTemplate and AFNotificationContactTemplate need this path fixed since the element and notification contact template import code expects it in native OM form
                                        parentPath = AFSupport.FormatString(Properties.NonTranslatable.FMT_TEMPLATE_PATH, parentPath, "");
                                    }
                                }
                                else if (id == AFIdentity.AnalysisRule || (id == AFIdentity.None && idString.Equals(Properties.NonTranslatable.ANALYSIS_EXTENDED_PROPERTY, StringComparison.OrdinalIgnoreCase)))
                                {
                                    // AnalysisRule and AnalysisRule's extended property's path are relative to the Analysis owner's path same as AFElementTemplate and AFNotificationContactTemplate
                                    parentPath = AFAnalysis.AdjustImportPathForAnalysis(AFIdentity.Element, parentPath);
                                }
                                else if (id == AFIdentity.CategoryAttribute && idString.Contains(Properties.NonTranslatable.ATTRIBUTE_TEMPLATE_TYPE))
                                {
                                    // This is a situation where we will move TemplateName to be the parent portion of the attribute template path if possible
                                    // For example, we need to fix "ElementTemplate1" ("\\AttributeTemplates" attaches implicitly in another function call)
                                    // to "Asset\Element1\Attr\ElementTemplate1" 

                                    int index = parentPath.IndexOf('|');
                                    // Requires at least one character before the pipe. A path with
                                    // no pipe, or one that starts with a pipe, is left unchanged.
                                    if (index > 0)
                                    {
                                        // For a path such as "T1|A1", ts becomes "T1" and os
                                        // becomes "|A1", with the pipe kept at the front of os.
                                        string ts = parentPath.Substring(0, index); // "TemplateName"
                                        string os = parentPath.Substring(index); // "|objects...."
                                        parentPath = AFSupport.FormatString(Properties.NonTranslatable.FMT_TEMPLATE_PATH, ts, os); // "TemplateName\\|objects..."
                                    }
                                }

                                // OK, try and find the parent
                                bool parentCatAttrHasTemplateType = false;
                                // Stays Guid.Empty when the parent unique ID column is missing or
                                // unreadable, because the exception from the read is discarded.
                                System.Guid parentId = System.Guid.Empty;

                                try
                                {
                                    parentId = importInfo.ReaderGetAttributeAsGuid(CSV_PARENT_UNIQUEID_COL);
                                }
                                catch
                                {
                                }

                                // These two values are later used as the name and ID of the object
                                // searched for under parentObj, not of the parent itself. They
                                // also fill the error messages.
                                string parentUniqueId = importInfo.ReaderGetAttribute(CSV_UNIQUEID_COL);
                                string parentName = importInfo.ReaderGetAttribute("Name"); // ID and Name are optional, so pass these along
                                // The row goes on only when a parent object is returned and the
                                // out flag is set. Otherwise the parent-not-found branch reports
                                // the row.
                                AFObject parentObj = FindImportParent(database, parentPath, parentId, id, parentName, idString, out parentCatAttrHasTemplateType);
                                if (parentObj != null && parentCatAttrHasTemplateType)
                                {
                                    // The object needs either a name or a unique ID. With neither,
                                    // a no-name-or-ID error is raised.
                                    if (!String.IsNullOrEmpty(parentName) || !String.IsNullOrEmpty(parentUniqueId))
                                    {
                                        AFObject importObj = null;
                                        Guid importId = System.Guid.Empty;
                                        // A malformed unique ID string is treated as no ID
                                        // (Guid.Empty) instead of aborting the row.
                                        if (!String.IsNullOrEmpty(parentUniqueId))
                                        {
                                            try
                                            {
                                                importId = new Guid(parentUniqueId);
                                            }
                                            catch
                                            {
                                                importId = System.Guid.Empty;
                                            }
                                        }
                                        // None indicates that the supplied identity does not exactly match our import name.
                                        // We also make sure that the column is really for extended property (might be interval
                                        // override)
                                        if (id == AFIdentity.None && idString.EndsWith("ExtendedProperty", StringComparison.OrdinalIgnoreCase))
                                            importObj = parentObj.FindChildExtendedProperty(parentName, importId, false);
                                        else if (id == AFIdentity.AnalysisRule)
                                        {
                                            // AnalysisRule's parent is either Element or ElementTemplate according to its name, full path or unique ID and they should be resolved accordingly
                                            string[] arNames = (parentName ?? String.Empty).Split('\\');
                                            // Split always returns at least one element, so the
                                            // last segment is always available. For example, a
                                            // name "R1\Sub" gives "Sub", and a name with no
                                            // backslash gives the whole name. The parent is cast
                                            // to AFAnalysisRule and may be null when the parent is
                                            // an element or template.
                                            if (arNames != null && arNames.Length > 0)
                                            {
                                                importObj = AFAnalysisRule.FindImportAnalysisRule(parentObj as AFAnalysisRule, arNames[arNames.Length - 1], importId);
                                            }
                                        }
                                        else if (parentObj is AFDeliveryFormat && String.Equals(idString, "DeliveryFormatProperty"))
                                        {
                                            // DeliveryFormatProperty which has the DeliveryFormat as its parent, export that in whole.
                                            // However, DeliveryFormat import/export doesn't use the IImportExport interface, and cannot use the normal import/export
                                            importObj = parentObj;
                                        }
                                        else
                                        {
                                            // even with CSV import, we need to tell it where we are to avoid circular alias export
                                            IDictionary idict = null;
                                            // For element and event frame reference rows, the
                                            // referenced object is searched from the database and
                                            // not under parentObj. idict is always null here.
                                            if (database != null && (idString.Equals(Properties.NonTranslatable.CSV_ELEMENT_REFERENCE, StringComparison.OrdinalIgnoreCase) || idString.Equals(Properties.NonTranslatable.CSV_EVENTFRAME_REFERENCE, StringComparison.OrdinalIgnoreCase)))
                                                            importObj = database.FindChildObject(id, parentName, importId, false, true, idict);
                                            else
                                            {
                                                // contacts need to be told if they were defined in AD or not so it knows where to look
                                                IDictionary searchFlags = null;
                                                // Only contact rows read the FromAD column. When
                                                // that column is absent, searchFlags stays null and
                                                // the lookup gets no flags.
                                                if (id == AFIdentity.Contact)
                                                {
                                                    String fromAD = importInfo.ReaderGetAttribute("FromAD");
                                                    if (fromAD != null)
                                                    {
                                                        searchFlags = new Dictionary<string, string>();
                                                        searchFlags["FromAD"] = fromAD;
                                                    }
                                                }

                                                importObj = parentObj.FindChildObject(id, parentName, importId, false, true, searchFlags);
                                            }
                                        }

                                        // A lookup that finds nothing, or finds a deleted object,
                                        // falls to the not-found report below.
                                        if (importObj != null && !importObj.IsDeleted)
                                        {
                                            string currentExportPath = String.Empty;

                                            exportInfo.LineNumber = importInfo.ReaderCurrentLineNumber - 1; // subtract 1 for our header row
                                            // Rows whose type ends with the reference suffix are
                                            // exported as references. The flag on exportInfo tells
                                            // the export path that this row's object is a
                                            // reference.
                                            if (idString.EndsWith(CSV_REFERENCE, StringComparison.OrdinalIgnoreCase))
                                            {
                                                // reference type treatment
                                                bool doNormal = true;
                                                exportInfo.ExportObjectIsReference = true;
                                                // Reference-type handling applies only when the
                                                // input has a ReferenceType heading or the parent is
                                                // a contact template. In every other case the plain
                                                // ExportReference call below is used.
                                                if (exportInfo.ContainsExportHeading("ReferenceType") || parentObj is AFNotificationContactTemplate)
                                                {
                                                    AFNamedCollectionList<AFReferenceType> refTypeList = null;
                                                    AFElement different_parent = parentObj as AFElement;
                                                    AFElement originalReference = importObj as AFElement;
                                                    // For an element under an element, the first
                                                    // reference type between the two is used, and the
                                                    // current reference type and parent are set on
                                                    // exportInfo before the call. If no reference type
                                                    // exists, doNormal stays true.
                                                    if (different_parent != null && originalReference != null)
                                                    {
                                                        refTypeList = different_parent.GetReferenceTypes(originalReference);
                                                        if (refTypeList != null && refTypeList.Count > 0)
                                                        {
                                                            exportInfo.CurrentReferenceType = refTypeList[0];
                                                            exportInfo.CurrentParent = different_parent;
                                                            originalReference.ExportReference(exportInfo, refTypeList[0]);
                                                            doNormal = false;
                                                        }
                                                    }
                                                    else
                                                    {
                                                        // Reached when the parent is not an element or the
                                                        // object is not an element. Event frame pairs are
                                                        // checked first, then an element under an event
                                                        // frame, then a contact template parent.
                                                        AFEventFrame event_parent = parentObj as AFEventFrame;
                                                        AFEventFrame refEventFrame = importObj as AFEventFrame;
                                                        if (event_parent != null && refEventFrame != null)
                                                        {
                                                            // Same rule as for elements: the first reference
                                                            // type linking the two event frames is used, and the
                                                            // plain export runs when there is none.
                                                            refTypeList = event_parent.GetReferenceTypes(refEventFrame);
                                                            if (refTypeList != null && refTypeList.Count > 0)
                                                            {
                                                                exportInfo.CurrentReferenceType = refTypeList[0];
                                                                exportInfo.CurrentParent = event_parent;
                                                                refEventFrame.ExportReference(exportInfo, refTypeList[0]);
                                                                doNormal = false;
                                                            }
                                                        }
                                                        else if (event_parent != null && originalReference != null)
                                                        {
                                                            // An element referenced from an event frame is
                                                            // exported with no reference type. CurrentParent is
                                                            // cleared afterwards so it does not carry into later
                                                            // rows.
                                                            exportInfo.CurrentReferenceType = null;
                                                            exportInfo.CurrentParent = event_parent;
                                                            originalReference.ExportReference(exportInfo, null);
                                                            exportInfo.CurrentParent = null;
                                                            doNormal = false;
                                                        }
                                                        else if (parentObj as AFNotificationContactTemplate != null)
                                                        {
                                                            // The contact template is exposed as CurrentParent
                                                            // only for this call and then cleared.
                                                            exportInfo.CurrentParent = parentObj;
                                                            importObj.ExportReference(exportInfo);
                                                            exportInfo.CurrentParent = null;
                                                            doNormal = false;
                                                        }
                                                    }
                                                }
                                                // True when no special branch handled the row,
                                                // including when no reference type was found between
                                                // the two objects.
                                                if (doNormal)
                                                    importObj.ExportReference(exportInfo);
                                            }
                                            else if ((importObj is AFDeliveryFormat) && String.Equals(idString, "DeliveryFormatProperty", StringComparison.OrdinalIgnoreCase))
                                            {
                                                // The row's Name column is the delivery format
                                                // property key. A missing key is reported as not
                                                // found, with the name and path in the message.
                                                if ((importObj as AFDeliveryFormat).Properties.ContainsKey(parentName))
                                                    (importObj as AFDeliveryFormat).ExportProperty(exportInfo, parentName);
                                                else // Name of DeliveryFormatProperty would be its key name and used to identify it at export/import time.
                                                {
                                                    canceled = importInfo.RaiseProgressEvent(this, new ArgumentException(AFSupport.FormatString(Properties.Resources.ERR_IMPORT_OBJECT_NOT_FOUND, parentName, parentPath)),
                                                                                             importInfo.ReaderCurrentLineNumber - 1, (int)importInfo.ReaderCurrentPosition, true);
                                                }
                                            }
                                            else
                                            {
                                                // The flag is reset for ordinary objects, so an
                                                // earlier reference row does not leave it set for
                                                // this one.
                                                exportInfo.ExportObjectIsReference = false;
                                                importObj.Export(exportInfo);
                                            }
                                        }
                                        else if (importInfo != null && importInfo.HasEventHandler)
                                        {
                                            // The error message falls back to the unique ID text
                                            // when the row has no name.
                                            string name = parentName;
                                            if (String.IsNullOrEmpty(name))
                                                name = parentUniqueId;

                                            canceled = importInfo.RaiseProgressEvent(this, new ArgumentException(AFSupport.FormatString(Properties.Resources.ERR_IMPORT_OBJECT_NOT_FOUND, name, parentPath)),
                                                                                     importInfo.ReaderCurrentLineNumber - 1, (int)importInfo.ReaderCurrentPosition, true);
                                        }
                                    }
                                    else if (importInfo != null && importInfo.HasEventHandler)
                                    {
                                        // The parent was found but the row supplies neither a name
                                        // nor a unique ID.
                                        canceled = importInfo.RaiseProgressEvent(this, new ArgumentException(Properties.Resources.ERR_EXPORT_NO_NAME_OR_ID_SPECIFIED),
                                                                                 importInfo.ReaderCurrentLineNumber - 1, (int)importInfo.ReaderCurrentPosition, true);
                                    }
                                }
                                else if (importInfo != null && importInfo.HasEventHandler)
                                {
                                    // Parent lookup failed. Analysis rule rows report either the
                                    // missing name/ID or the path extended by the parent rule path
                                    // taken from the rule's name. Other types report only when
                                    // parentPath is non-empty, so an empty path produces no error.
                                    string parentPathString = String.Empty;
                                    if (id == AFIdentity.AnalysisRule)
                                    {
                                        if (String.IsNullOrEmpty(parentName) && String.IsNullOrEmpty(parentUniqueId))
                                        {
                                            parentPathString = Properties.Resources.ERR_EXPORT_NO_NAME_OR_ID_SPECIFIED;
                                        }
                                        else
                                        {
                                            parentPathString = AFSupport.FormatString(Properties.Resources.ERR_IMPORT_PARENT_NOT_FOUND, parentPath + "\\" + AFAnalysisRule.GetParentRulePath(parentName));
                                        }
                                        canceled = importInfo.RaiseProgressEvent(this, new ArgumentException(parentPathString), importInfo.ReaderCurrentLineNumber - 1, (int)importInfo.ReaderCurrentPosition, true);
                                    }
                                    else if (!String.IsNullOrEmpty(parentPath))
                                    {
                                        canceled = importInfo.RaiseProgressEvent(this, new ArgumentException(AFSupport.FormatString(Properties.Resources.ERR_IMPORT_PARENT_NOT_FOUND, parentPath)),
                                                                                 importInfo.ReaderCurrentLineNumber - 1, (int)importInfo.ReaderCurrentPosition, true);
                                    }
                                }
                            }
                        }
                        else if (importInfo != null && importInfo.HasEventHandler)
                            canceled = importInfo.RaiseProgressEvent(this, new ArgumentException(AFSupport.FormatString(Properties.Resources.ERR_CSV_EXPORT_OF_OBJECT_TYPE_NOT_SUPPORTED, idString)),
                                                                     importInfo.ReaderCurrentLineNumber - 1, (int)importInfo.ReaderCurrentPosition, true);
                    }
                    else if (importInfo != null && importInfo.HasEventHandler)
                        canceled = importInfo.RaiseProgressEvent(this, new ArgumentException(Properties.Resources.ERR_EXPORT_NO_OBJECT_TYPE_SPECIFIED),
                                                                 importInfo.ReaderCurrentLineNumber - 1, (int)importInfo.ReaderCurrentPosition, true);

                    // Runs after every row that does not throw, whatever its outcome, so a bad row
                    // never stalls the reader.
                    importInfo.ReaderSkip();

                    // A true return from a progress handler stops processing after the current
                    // row. Rows that were already exported stay written.
                    if (canceled)
                        break;
                }
            }
            catch (OperationCanceledException ex)
            {
                // An OperationCanceledException that carries an inner exception is rethrown. A
                // plain cancellation ends the loop quietly, and the finally block still reports
                // completion.
                if (ex.InnerException != null)
                    throw;

                // canceled already, just let the finally clause cleanup
            }
            catch (Exception ex)
            {
                // Any other exception is reported through importInfo and ends the loop, so the
                // remaining rows are not processed.
                importInfo.RaiseProgressEvent(this, ex, true);
            }
            finally
            {
                // The completion event goes to exportInfo's handler, and its status is based on
                // importInfo's counters. Errors take priority over cancellation, so a run that
                // logged one error and was then canceled reports CompleteWithErrors.
                if (importInfo != null && exportInfo.HasEventHandler)
                {
                    AFProgressStatus status = AFProgressStatus.InProgress;
                    string msg = String.Empty;
                    if (importInfo.ErrorCount > 0)
                    {
                        msg = Properties.Resources.MSG_ACTION_COMPLETE_WITH_ERRORS;
                        status = AFProgressStatus.CompleteWithErrors;
                    }
                    else if (importInfo.Canceled)
                    {
                        msg = Properties.Resources.MSG_ACTION_CANCELED;
                        status = AFProgressStatus.Canceled;
                    }
                    else
                    {
                        msg = Properties.Resources.MSG_ACTION_COMPLETE;
                        status = AFProgressStatus.Complete;
                    }
                    // The event is tagged with this PI System's identity and ID, not with any
                    // row's object.
                    AFProgressEventArgs args = new AFProgressEventArgs(status, this.Identity, this.ID, msg);
                    exportInfo.RaiseProgressEvent(this, args);
                    impCanceled = true;
                }
            }
            return impCanceled;
        }
        #endregion

        #region Build Export List

        /// <summary>
        /// Adds security identities and mappings only when the base accepted this object, security
        /// is being exported as XML with references enabled, and the server supports security
        /// identities. Each kind is added only when that type is among those being exported.
        /// </summary>
        internal override bool ExportBuildList(AFExportInfo exportInfo, bool includePeers, bool topLevelOnly)
        {
            if (base.ExportBuildList(exportInfo, includePeers, topLevelOnly))
            {
                if (exportInfo.Security && exportInfo.UseXML && !exportInfo.NoReferences && Supports(PISystemFeatures.SecurityIdentity))
                {
                    // filter the bulk list by the list type we're exporting peers for, otherwise we're getting them all (which causes security problems when exporting to files -- 109678)
                    if (exportInfo.IsExportingType(typeof(AFSecurityIdentity)))
                    {
                        foreach (AFSecurityIdentity obj in SecurityIdentities)
                        {
                            exportInfo.AddToExportList(obj);
                        }
                    }

                    if (exportInfo.IsExportingType(typeof(AFSecurityMapping)))
                    {
                        foreach (AFSecurityMapping obj in SecurityMappings)
                        {
                            exportInfo.AddToExportList(obj);
                        }
                    }
                }
                // True means the base added this object. The security peers may or may not have
                // been added.
                return true;
            }
            return false;
        }
        #endregion

        #region Export and ImportNodeUpdate

        /// <summary>
        /// Writes this PI System's own data: base content first, then the description, then the
        /// root ACLs in a fixed order. ImportNodeUpdate reads the same security items back from the
        /// node values.
        /// </summary>
        internal override void ExportCore(AFExportInfo exportInfo)
        {
            // assume exportInfo is not null since we verified that earlier

            base.ExportCore(exportInfo);

            bool ex_define = exportInfo.DefaultValues;
            // The non-short-circuit | evaluates both operands, which has no side effect here. The
            // description is written when it is non-empty, or always (even empty) when default
            // values are requested.
            if (!String.IsNullOrEmpty(Description) | ex_define)
                exportInfo.ExportStringValue("Description", this.Description);

            // No ACL is written unless security export is enabled.
            if (exportInfo.Security)
            {
                { // export the PI System ACL
                    // The main Security object is exported without a null check. Each GetSecurity
                    // result is checked, and a null item is simply skipped.
                    this.Security.Export(exportInfo);
                }

                { // export the PI System Contact ACL
                    AFSecurity secy = GetSecurity(AFSecurityItem.Contact);
                    if (secy != null)
                        secy.Export(exportInfo);
                }

                // if supported, export the PI System Security Identity and Security Mapping ACLs
                if (Supports(PISystemFeatures.SecurityIdentity))
                {
                    // The identity and mapping ACLs follow the same server-feature check used when
                    // building the export list.
                    AFSecurity secyId = this.GetSecurity(AFSecurityItem.SecurityIdentity);
                    if (secyId != null)
                        secyId.Export(exportInfo);

                    AFSecurity secyMap = this.GetSecurity(AFSecurityItem.SecurityMapping);
                    if (secyMap != null)
                        secyMap.Export(exportInfo);
                }

                // export the database root security
                {
                    AFSecurity secyDb = GetSecurity(AFSecurityItem.Database);
                    if (secyDb != null)
                        secyDb.Export(exportInfo);
                }
                // export the contact template root security
                {
                    AFSecurity secyCon = GetSecurity(AFSecurityItem.NotificationContactTemplate);
                    if (secyCon != null)
                        secyCon.Export(exportInfo);
                }

                // Root ACLs for analyses through transfers are written only when the server
                // compatibility number is at least 2600000. Below that, only the items above are
                // exported.
                Int32 servVersion = this.ServerCompatibilityNumber;
                // Export root security items of versions 2.6.0 above
                if (servVersion >= 2600000)
                {
                    // Export the analysis root security
                    AFSecurity secyAnal = this.GetSecurity(AFSecurityItem.Analysis);
                    if (secyAnal != null)
                        secyAnal.Export(exportInfo);

                    // Export the analysis template root security
                    AFSecurity secyAnalTmpl = this.GetSecurity(AFSecurityItem.AnalysisTemplate);
                    if (secyAnalTmpl != null)
                        secyAnalTmpl.Export(exportInfo);

                    // Export the category root security
                    AFSecurity secyCat = this.GetSecurity(AFSecurityItem.Category);
                    if (secyCat != null)
                        secyCat.Export(exportInfo);

                    // Export the element root security
                    AFSecurity secyElem = this.GetSecurity(AFSecurityItem.Element);
                    if (secyElem != null)
                        secyElem.Export(exportInfo);

                    // Export the element template root security
                    AFSecurity secyElemTmpl = this.GetSecurity(AFSecurityItem.ElementTemplate);
                    if (secyElemTmpl != null)
                        secyElemTmpl.Export(exportInfo);

                    // Export the enumeration root security
                    AFSecurity secyEnum = this.GetSecurity(AFSecurityItem.EnumerationSet);
                    if (secyEnum != null)
                        secyEnum.Export(exportInfo);

                    // Export the event frames root security
                    AFSecurity secyEventFrames = this.GetSecurity(AFSecurityItem.EventFrame);
                    if (secyEventFrames != null)
                        secyEventFrames.Export(exportInfo);

                    // Export the notification root security
                    AFSecurity secyNot = this.GetSecurity(AFSecurityItem.Notification);
                    if (secyNot != null)
                        secyNot.Export(exportInfo);

                    // Export the notification rule root security
                    AFSecurity secyResType = this.GetSecurity(AFSecurityItem.NotificationRule);
                    if (secyResType != null)
                        secyResType.Export(exportInfo);

                    // Export the notification trigger template root security
                    AFSecurity secyTrgTmpl = this.GetSecurity(AFSecurityItem.NotificationRuleTemplate);
                    if (secyTrgTmpl != null)
                        secyTrgTmpl.Export(exportInfo);

                    // Export the reference type root security
                    AFSecurity secyRefType = this.GetSecurity(AFSecurityItem.ReferenceType);
                    if (secyRefType != null)
                        secyRefType.Export(exportInfo);

                    // Export the table root security
                    AFSecurity secyTable = this.GetSecurity(AFSecurityItem.Table);
                    if (secyTable != null)
                        secyTable.Export(exportInfo);

                    // Export the tableconnection root security
                    AFSecurity secyTableConn = this.GetSecurity(AFSecurityItem.TableConnection);
                    if (secyTableConn != null)
                        secyTableConn.Export(exportInfo);

                    // Export the transfer security
                    AFSecurity secyTransfer = this.GetSecurity(AFSecurityItem.Transfer);
                    if (secyTransfer != null)
                        secyTransfer.Export(exportInfo);
                }
            }
        }

        /// <summary>
        /// Children are exported for XML, or for CSV when references are allowed. Sorted copies
        /// give a stable output order, and a null collection is skipped.
        /// </summary>
        internal override void ExportChildren(AFExportInfo exportInfo)
        {
            if (exportInfo.UseXML || (exportInfo.UseCSV && !exportInfo.NoReferences))
            {
                if (_extendedProperties != null)
                {
                    // Iterates a sorted copy, so the collection is not enumerated directly while
                    // exports run.
                    foreach (AFExtendedProperty obj in _extendedProperties.CopyToSortedArray())
                        obj.Export(exportInfo);
                }
                if (_deliveryFormats != null)
                {
                    // The null check is on the backing field, but iteration goes through the
                    // DeliveryFormats property.
                    foreach (AFDeliveryFormat obj in DeliveryFormats.CopyToSortedArray())
                    {
                        // Delivery formats defined by a delivery channel are skipped, as are null
                        // entries. Only formats owned directly by the system are exported.
                        if ((obj == null) || obj.IsDefinedByDeliveryChannel)
                            continue;
                        obj.Export(exportInfo);
                    }
                }
            }
        }

        /// <summary>
        /// Applies an imported PI System node: the description, then each root ACL, in the same
        /// order ExportCore writes them. Every ACL reader gets the full nodeValues dictionary and
        /// picks out its own entries.
        /// </summary>
        internal override void ImportNodeUpdate(AFImportInfo importInfo, string newName, IDictionary nodeValues)
        {
            try
            {
                // The description is replaced only when the lookup gives a string. A missing or
                // non-string value leaves the current description as it is.
                string tempDesc = nodeValues["Description"] as string;
                if (tempDesc != null)
                {
                    this.Description = tempDesc;
                }                

                // The main ACL is imported unconditionally. The items that follow are skipped when
                // GetSecurity returns null.
                this.Security.ImportXml(importInfo, nodeValues);

                {
                    AFSecurity secy = GetSecurity(AFSecurityItem.Contact);
                    if (secy != null)
                        secy.ImportXml(importInfo, nodeValues);
                }

                // Identity and mapping ACLs are read only when the server supports security
                // identities, the same condition used on export.
                if (Supports(PISystemFeatures.SecurityIdentity))
                {
                    AFSecurity secyId = this.GetSecurity(AFSecurityItem.SecurityIdentity);
                    if (secyId != null)
                        secyId.ImportXml(importInfo, nodeValues);

                    AFSecurity secyMap = this.GetSecurity(AFSecurityItem.SecurityMapping);
                    if (secyMap != null)
                        secyMap.ImportXml(importInfo, nodeValues);
                }

                {
                    AFSecurity secy = GetSecurity(AFSecurityItem.Database);
                    if (secy != null)
                        secy.ImportXml(importInfo, nodeValues);
                }

                {
                    AFSecurity secy = GetSecurity(AFSecurityItem.NotificationContactTemplate);
                    if (secy != null)
                        secy.ImportXml(importInfo, nodeValues);
                }

                // Each root item below is checked separately against the same compatibility
                // threshold used on export, so older servers import none of them.
                Int32 servVersion = this.ServerCompatibilityNumber;
                if (servVersion >= 2600000)
                {
                    AFSecurity secy = GetSecurity(AFSecurityItem.Analysis);
                    if (secy != null)
                        secy.ImportXml(importInfo, nodeValues);
                }
                if (servVersion >= 2600000)
                {
                    AFSecurity secy = GetSecurity(AFSecurityItem.AnalysisTemplate);
                    if (secy != null)
                        secy.ImportXml(importInfo, nodeValues);
                }
                if (servVersion >= 2600000)
                {
                    AFSecurity secy = GetSecurity(AFSecurityItem.Category);
                    if (secy != null)
                        secy.ImportXml(importInfo, nodeValues);
                }
                if (servVersion >= 2600000)
                {
                    AFSecurity secy = GetSecurity(AFSecurityItem.Element);
                    if (secy != null)
                        secy.ImportXml(importInfo, nodeValues);
                }
                if (servVersion >= 2600000)
                {
                    AFSecurity secy = GetSecurity(AFSecurityItem.ElementTemplate);
                    if (secy != null)
                        secy.ImportXml(importInfo, nodeValues);
                }
                if (servVersion >= 2600000)
                {
                    AFSecurity secy = GetSecurity(AFSecurityItem.EnumerationSet);
                    if (secy != null)
                        secy.ImportXml(importInfo, nodeValues);
                }
                if (servVersion >= 2600000)
                {
                    AFSecurity secy = GetSecurity(AFSecurityItem.EventFrame);
                    if (secy != null)
                        secy.ImportXml(importInfo, nodeValues);
                }
                if (servVersion >= 2600000)
                {
                    AFSecurity secy = GetSecurity(AFSecurityItem.Notification);
                    if (secy != null)
                        secy.ImportXml(importInfo, nodeValues);
                }
                if (servVersion >= 2600000)
                {
                    AFSecurity secy = GetSecurity(AFSecurityItem.NotificationRule);
                    if (secy != null)
                        secy.ImportXml(importInfo, nodeValues);
                }
                if (servVersion >= 2600000)
                {
                    AFSecurity secy = GetSecurity(AFSecurityItem.NotificationRuleTemplate);
                    if (secy != null)
                        secy.ImportXml(importInfo, nodeValues);
                }
                if (servVersion >= 2600000)
                {
                    AFSecurity secy = GetSecurity(AFSecurityItem.ReferenceType);
                    if (secy != null)
                        secy.ImportXml(importInfo, nodeValues);
                }
                if (servVersion >= 2600000)
                {
                    AFSecurity secy = GetSecurity(AFSecurityItem.Table);
                    if (secy != null)
                        secy.ImportXml(importInfo, nodeValues);
                }
                if (servVersion >= 2600000)
                {
                    AFSecurity secy = GetSecurity(AFSecurityItem.TableConnection);
                    if (secy != null)
                        secy.ImportXml(importInfo, nodeValues);
                }
                if (servVersion >= 2600000)
                {
                    AFSecurity secy = GetSecurity(AFSecurityItem.Transfer);
                    if (secy != null)
                        secy.ImportXml(importInfo, nodeValues);
                }
            }
            catch (Exception ex)
            {
                // All steps share one try block, so the first failure skips every ACL after it. A
                // catchable exception is reported, and the method ends whether or not the handler
                // cancels. Any other exception propagates.
                if (AFImportInfo.IsCatchableException(ex))
                {
                    if (importInfo.RaiseProgressEvent(this, ex, true))
                        return;
                }
                else
                    throw;
            }
        }
        #endregion
    }
}
