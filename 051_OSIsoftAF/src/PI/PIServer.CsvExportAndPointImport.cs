/*
 * Handles CSV work for a PI server: export driven by a list of objects read from an import source,
 * building CSV column sets, CSV export to a string or a file, and the bulk point create, update
 * and delete steps of an import. In export-by-list, each row read from importInfo names an object
 * by type plus name or ID; the object is looked up on this server and written through exportInfo,
 * and a failed lookup is reported through importInfo progress events, which can cancel the run. In
 * import, ImportAddOrModifyPoints splits the parsed point attributes into existing points to
 * update and new ones to create, sends each group to the server in one bulk call and passes the
 * results to ProcessBulkResults. ImportDeletePIPoints deletes by name and reports per point in the
 * same way. importInfo is the shared state: reader position, line numbers, permissions, counts,
 * the event handler and the cancel flag all come from it.
 */
namespace OSIsoft.AF.PI
{
    using System;
    using OSIsoft.AF;
    using OSIsoft.AF.Asset;
    using OSIsoft.AF.Data;
    using OSIsoft.AF.Time;
    using OSIsoft.AF.Search;
    using OSIsoft.AF.Support;
    using OSIsoft.AF.Diagnostics;
    using System.Text;
    using System.Globalization;
    using System.IO;
    using System.Collections;
    using System.Collections.Generic;
    using System.Diagnostics;
    using System.Security.Principal;
    using System.Runtime.Serialization;
    using System.Data;
    using OSIsoft.AF.EventFrame;
    using System.Linq;

    public sealed partial class PIServer : AFObject, IAFNamedObject, IAFTimeSource, IAFChangedEvent, System.Runtime.Serialization.ISerializable, IPIPersist, System.IComparable<OSIsoft.AF.PI.PIServer>, System.IEquatable<OSIsoft.AF.PI.PIServer>, IBulkAnnotationSource
    {
        /// <summary>
        /// Reads importInfo row by row; each row's identity column picks the kind of object (point,
        /// digital state set, digital state, identity or identity mapping). The matching server
        /// object is exported into exportInfo, and a row that cannot be matched raises an error
        /// progress event. It returns isCancelling, which is set only in the finally block, after
        /// the completion event has been raised through exportInfo.
        /// </summary>
        private bool InternalExportToCSVUsingCSVList(AFImportInfo importInfo, AFExportInfo exportInfo)
        {
            bool isCancelling = false;
            try 
            {
                // Make sure we're not accidentally exporting this as a reference
                exportInfo.ExportObjectIsReference = false;

                // Stays true until the first point row, so the Description-to-descriptor heading
                // mapping is added at most once per run.
                bool fAddedHeading = true;
                while (importInfo.Read())
                {
                    // Reset for each row; it holds what the row's progress event returned, and a
                    // true value ends the loop only after ReaderSkip has run for that row.
                    bool fCanceled = false;
                    bool warnPrefix = false;
                    // Find the Identity
              		string typeOf = importInfo.ReaderGetAttribute(CSV_IDENTITY_COL, out warnPrefix);
                    // Trace: with warnPrefix false the identity becomes PIServer, which matches
                    // none of the branches below, so the row ends in the unsupported-type report.
                    // With warnPrefix true and an empty type, the row gets the no-object-type
                    // report instead.
                    if (!String.IsNullOrEmpty(typeOf) || !warnPrefix)
                    {
                        AFIdentity identity = warnPrefix ? AFObject.IdentityFromImportName(typeOf) : AFIdentity.PIServer;
                        if (identity == AFIdentity.PIPoint)
                        {
                            if (fAddedHeading)
                            {
                                // The out flag from reading the Description column decides whether
                                // the mapped heading is added; the value itself is ignored here.
                                bool bMapIt = false;
                                importInfo.ReaderGetAttribute("Description", out bMapIt);
                                if (bMapIt == true)
                                    exportInfo.ExportAddMappedHeading("Description", "descriptor");
                                fAddedHeading = false;
                            }

                            // For points, we need to load the underlying PIPoint object
                            PIPoint point = null;
                            
                            // The point name comes from the Name column, or from the tag column
                            // when Name is empty.
                            string sName = importInfo.ReaderGetAttribute("Name");
                            if (string.IsNullOrEmpty(sName))
                                sName = importInfo.ReaderGetAttribute("tag");
                            string sID = importInfo.ReaderGetAttribute("pointid");
                            try
                            {
                                // A name made only of whitespace skips the name lookup and leaves
                                // the ID column to decide; a real name is trimmed first, so "
                                // sinusoid " looks up "sinusoid".
                                if (!string.IsNullOrWhiteSpace(sName))
                                {
                                    sName = sName.Trim();
                                    // Look for the point by name
                                    point = PI.PIPoint.FindPIPoint(this, sName);
                                }
                                // The ID is tried only when there was no usable name or the name
                                // lookup returned null, so a valid name takes precedence over a
                                // conflicting ID.
                                if (point == null && !string.IsNullOrWhiteSpace(sID))
                                {
                                    int pointId = -1;
                                    // Parsing uses the invariant culture; text that is not an
                                    // integer, such as "12a", becomes -1, and -1 is still passed
                                    // to the lookup.
                                    try { pointId = Convert.ToInt32(sID, System.Globalization.CultureInfo.InvariantCulture); }
                                    catch { pointId = -1; }
                                    point = PIPoint.FindPIPoint(this, pointId);
                                }
                            }
                            catch (Exception ex)
                            {
                                // A PIException from either lookup is swallowed, so the point
                                // stays null and the row is reported as not found; any other
                                // exception leaves the loop through the outer catch.
                                if (!(ex is PIException))
                                    throw;
                            }
                            if (point != null)
                            {
                                // Export the PIPoint using the support information
                                exportInfo.LineNumber = importInfo.ReaderCurrentLineNumber;
                                // LineNumber is set just before Export so the exported row can be
                                // tied back to the input row that asked for it.
                                point.Export(exportInfo);
                            }
                            else if (importInfo != null && importInfo.HasEventHandler)
                            {
                                // The not-found message names the point by name, or by ID when no
                                // name was given, and uses this server's path as the container.
                                if (!String.IsNullOrEmpty(sName) || !String.IsNullOrEmpty(sID))
                                {
                                    string logName = sName;
                                    if (String.IsNullOrEmpty(logName))
                                        logName = sID;
                                    fCanceled = importInfo.RaiseProgressEvent(this, new ArgumentException(AFSupport.FormatString(Properties.Resources.ERR_IMPORT_OBJECT_NOT_FOUND, logName, GetPath())), importInfo.ReaderCurrentLineNumber, importInfo.ReaderCurrentPosition, true);
                                }
                                else
                                {
                                    //No name or ID specified
                                    fCanceled = importInfo.RaiseProgressEvent(this, new ArgumentException(Properties.Resources.ERR_EXPORT_NO_NAME_OR_ID_SPECIFIED), importInfo.ReaderCurrentLineNumber, importInfo.ReaderCurrentPosition, true);
                                }
                            }
                        }
                        else if (identity == AFIdentity.EnumerationSet) 
                        {
                            // Only rows whose type text equals the digital state set resource text
                            // with its spaces removed are handled; any other enumeration-set row
                            // produces no output and no progress event.
                            if (typeOf == Properties.Resources.ENUMExtra_AFIdentity_DigitalStateSet.Replace(" ", string.Empty))
                            {
                                string sUniqueID = importInfo.ReaderGetAttribute(CSV_UNIQUEID_COL);
                                // A unique ID that is not GUID text makes the Guid constructor
                                // throw, which reaches the general catch below, is reported once
                                // and ends the whole loop.
                                Guid uniqueID = string.IsNullOrEmpty(sUniqueID) ? Guid.Empty : new Guid(sUniqueID);
                                string name = importInfo.ReaderGetAttribute("Name");
                                string parent = importInfo.ReaderGetAttribute(CSV_PARENT_COL);
                                // A set that is found but marked deleted is treated the same as
                                // one that is not found.
                                AFObject child = FindChildObject(identity, name, uniqueID, false, true, null);
                                if (child != null && !child.IsDeleted)
                                {
                                    exportInfo.LineNumber = importInfo.ReaderCurrentLineNumber;
                                    child.Export(exportInfo);
                                }
                                else if (importInfo != null && importInfo.HasEventHandler)
                                {
                                    string logName = name;
                                    if (String.IsNullOrEmpty(name))
                                        logName = sUniqueID;
                                    // For state sets the parent column, not the server path, is
                                    // shown as the container in the not-found message.
                                    fCanceled = importInfo.RaiseProgressEvent(this, new ArgumentException(AFSupport.FormatString(Properties.Resources.ERR_IMPORT_OBJECT_NOT_FOUND, logName, parent)), importInfo.ReaderCurrentLineNumber, importInfo.ReaderCurrentPosition, true);
                                }
                            }
                        }
                        else if (identity == AFIdentity.EnumerationValue) 
                        {
                            if (typeOf == Properties.Resources.ENUMExtra_AFIdentity_DigitalState.Replace(" ", string.Empty))
                            {
                                string name = importInfo.ReaderGetAttribute("Name");
                                string parent = importInfo.ReaderGetAttribute(CSV_PARENT_COL);
                                // q holds the column named after the EnumerationValue identity,
                                // read as the state's numeric value further down.
                                string q = importInfo.ReaderGetAttribute(AFIdentity.EnumerationValue.ToString());
                                string sValueID = importInfo.ReaderGetAttribute(CSV_UNIQUEID_COL);
                                Guid valueID = string.IsNullOrEmpty(sValueID) ? Guid.Empty : new Guid(sValueID);
                                // We dont have access to parent set, so find it
                                if (string.IsNullOrEmpty(parent) && !string.IsNullOrEmpty(sValueID))
                                {
                                    foreach (AFEnumerationSet enumSet in StateSets)
                                    {
                                        foreach (AFEnumerationValue enumValue in enumSet)
                                        {
                                            if (enumValue.ID.ToString() == sValueID)
                                            {
                                                parent = enumSet.Name;
                                                break;
                                            }
                                        }
                                        // The break in the inner loop only leaves that set; this
                                        // check stops the outer scan once a parent has been found.
                                        if (!string.IsNullOrEmpty(parent))
                                            break;
                                    }
                                }
                                // The lookup uses the parent set name, not the state name, and the
                                // result is treated as the containing set.
                                AFObject child = FindChildObject(identity, parent, valueID, false, true, null);
                                if (child != null && !child.IsDeleted)
                                {
                                    AFEnumerationSet state = child as AFEnumerationSet;
                                    AFEnumerationValue stateValue = null;

                                    if (state != null)
                                    {
                                        // Order of precedence inside the set: unique ID, then
                                        // numeric value parsed with importInfo.Culture, then name.
                                        // A value such as "x" makes int.Parse throw, and that ends
                                        // the loop through the general catch.
                                        if (!string.IsNullOrEmpty(sValueID)) 
                                            stateValue = state[new Guid(sValueID)];
                                        else if (!string.IsNullOrEmpty(q)) 
                                            stateValue = state[int.Parse(q, importInfo.Culture)];
                                        else if (!string.IsNullOrEmpty(name)) 
                                            stateValue = state[name];
                                    }
                                    // LineNumber is set even when no state is found, in which case
                                    // nothing is exported for this row.
                                    exportInfo.LineNumber = importInfo.ReaderCurrentLineNumber;
                                    if (stateValue != null)
                                    {
                                        stateValue.Export(exportInfo);
                                    }
                                    else if (importInfo != null && importInfo.HasEventHandler)
                                    {
                                        string logName = name;
                                        if (String.IsNullOrEmpty(name))
                                            logName = sValueID;
                                        fCanceled = importInfo.RaiseProgressEvent(this, new ArgumentException(AFSupport.FormatString(Properties.Resources.ERR_IMPORT_OBJECT_NOT_FOUND, logName, parent)), importInfo.ReaderCurrentLineNumber, importInfo.ReaderCurrentPosition, true);
                                    }
                                }
                                else if (importInfo != null && importInfo.HasEventHandler)
                                {
                                    // Reached when the containing set cannot be found or is
                                    // deleted; only the parent name is reported, not the state.
                                    fCanceled = importInfo.RaiseProgressEvent(this, new ArgumentException(AFSupport.FormatString(Properties.Resources.ERR_IMPORT_PARENT_NOT_FOUND, parent)), importInfo.ReaderCurrentLineNumber, importInfo.ReaderCurrentPosition, true);
                                }
                            }
                        }
                        else if (identity == AFIdentity.PIIdentity)
                        {
                            PIIdentity identity1 = null;
                            string iden1Name = importInfo.ReaderGetAttribute("Name");
                            string iden1ID = importInfo.ReaderGetAttribute(CSV_UNIQUEID_COL);
                            try
                            {
                                if (!string.IsNullOrEmpty(iden1Name))
                                {
                                    // Identities are looked up first by name and then, through the
                                    // same indexer, by the unique-ID text, so an ID column is only
                                    // used when the name is empty or not found.
                                    identity1 = Identities[iden1Name];
                                }
                                if (identity1 == null && !string.IsNullOrEmpty(iden1ID))
                                {
                                    identity1 = Identities[iden1ID];
                                }
                            }
                            catch (Exception ex)
                            {
                                // As with points, a PIException during lookup only turns the row
                                // into a not-found report.
                                if (!(ex is PIException))
                                    throw;
                            }
                            if (identity1 != null)
                            {
                                // Export the PIIdentity using the support information
                                exportInfo.LineNumber = importInfo.ReaderCurrentLineNumber;
                                identity1.Export(exportInfo);
                            }
                            else if (importInfo != null && importInfo.HasEventHandler)
                            {
                                if (!String.IsNullOrEmpty(iden1Name) || !String.IsNullOrEmpty(iden1ID))
                                {
                                    string logName = iden1Name;
                                    if (String.IsNullOrEmpty(logName))
                                        logName = iden1ID;
                                    fCanceled = importInfo.RaiseProgressEvent(this, new ArgumentException(AFSupport.FormatString(Properties.Resources.ERR_IMPORT_OBJECT_NOT_FOUND, logName, GetPath())), importInfo.ReaderCurrentLineNumber, importInfo.ReaderCurrentPosition, true);
                                }
                                else
                                {
                                    //No name or ID specified
                                    fCanceled = importInfo.RaiseProgressEvent(this, new ArgumentException(Properties.Resources.ERR_EXPORT_NO_NAME_OR_ID_SPECIFIED), importInfo.ReaderCurrentLineNumber, importInfo.ReaderCurrentPosition, true);
                                }
                            }
                        }
                        else if (identity == AFIdentity.PIIdentityMapping)
                        {
                            PIIdentityMapping identityMapping1 = null;
                            string iden1Name = importInfo.ReaderGetAttribute("Name");
                            string iden1ID = importInfo.ReaderGetAttribute(CSV_UNIQUEID_COL);
                            try
                            {
                                if (!string.IsNullOrEmpty(iden1Name))
                                {
                                    // Identity mappings follow the same name-then-ID lookup and
                                    // the same error handling as identities above.
                                    identityMapping1 = IdentityMappings[iden1Name];
                                }
                                if (identityMapping1 == null && !string.IsNullOrEmpty(iden1ID))
                                {
                                    identityMapping1 = IdentityMappings[iden1ID];
                                }
                            }
                            catch (Exception ex)
                            {
                                if (!(ex is PIException))
                                    throw;
                            }
                            if (identityMapping1 != null)
                            {
                                // Export the PIIdentityMapping using the support information
                                exportInfo.LineNumber = importInfo.ReaderCurrentLineNumber;
                                identityMapping1.Export(exportInfo);
                            }
                            else if (importInfo != null && importInfo.HasEventHandler)
                            {
                                if (!String.IsNullOrEmpty(iden1Name) || !String.IsNullOrEmpty(iden1ID))
                                {
                                    string logName = iden1Name;
                                    if (String.IsNullOrEmpty(logName))
                                        logName = iden1ID;
                                    fCanceled = importInfo.RaiseProgressEvent(this, new ArgumentException(AFSupport.FormatString(Properties.Resources.ERR_IMPORT_OBJECT_NOT_FOUND, logName, GetPath())), importInfo.ReaderCurrentLineNumber, importInfo.ReaderCurrentPosition, true);
                                }
                                else
                                {
                                    //No name or ID specified
                                    fCanceled = importInfo.RaiseProgressEvent(this, new ArgumentException(Properties.Resources.ERR_EXPORT_NO_NAME_OR_ID_SPECIFIED), importInfo.ReaderCurrentLineNumber, importInfo.ReaderCurrentPosition, true);
                                }
                            }
                        }
                        else if (importInfo != null && importInfo.HasEventHandler)
                        {
                            // Any identity not handled above, including PIServer from a row
                            // without a prefixed type, is reported with the raw type text.
                            fCanceled = importInfo.RaiseProgressEvent(this, new ArgumentException(AFSupport.FormatString(Properties.Resources.ERR_CSV_EXPORT_OF_OBJECT_TYPE_NOT_SUPPORTED, typeOf)), importInfo.ReaderCurrentLineNumber, importInfo.ReaderCurrentPosition, true);
                        }                    
                    }
					else if (importInfo != null && importInfo.HasEventHandler)
					{
						fCanceled = importInfo.RaiseProgressEvent(this, new ArgumentException(Properties.Resources.ERR_EXPORT_NO_OBJECT_TYPE_SPECIFIED), importInfo.ReaderCurrentLineNumber, importInfo.ReaderCurrentPosition, true);
					}
                    // Advances past the current row on every path, including rows that were
                    // reported or skipped without a report, before cancellation is checked.
                    importInfo.ReaderSkip();
                    
                    // If we are cancelling, break out of the loop without throwing the exception
                    if (fCanceled)
                        break;
                }   // end while(importInfo.Read())
            }
            catch (System.OperationCanceledException e)
            {
                // This is thrown by the current operation to cancel
                if (e.InnerException != null)
                    throw;
            }
            catch (System.Exception e)
            {
                // Any other exception is reported once as an error; because it was thrown inside
                // the while loop, the remaining rows are not read, but the finally block still
                // runs.
                importInfo.RaiseProgressEvent(this, e, true);
            }
            finally
            {
                // Errors take precedence over cancellation when choosing the final status: with
                // ErrorCount 2 and Canceled set, the status is CompleteWithErrors.
                if (importInfo != null && exportInfo.HasEventHandler)
                {
                    AFProgressStatus status = AFProgressStatus.InProgress;
                    string message = string.Empty;
                    if (importInfo.ErrorCount > 0)
                    {
                        message = Properties.Resources.MSG_ACTION_COMPLETE_WITH_ERRORS;
                        status = AFProgressStatus.CompleteWithErrors;
                    }
                    else if (importInfo.Canceled)
                    {
                        message = Properties.Resources.MSG_ACTION_CANCELED;
                        status = AFProgressStatus.Canceled;
                    }
                    else
                    {
                        message = Properties.Resources.MSG_ACTION_COMPLETE;
                        status = AFProgressStatus.Complete;
                    }
                    // The completion event carries this server's identity and ID, not those of any
                    // exported object.
                    AFProgressEventArgs progress = new AFProgressEventArgs(status, Identity, ID, message);
                    exportInfo.RaiseProgressEvent(this, progress);
                    isCancelling = true;
                }
            }
            return isCancelling;
        }
        /// <summary>
        /// Same as the overload below with no context objects, so point-class columns are built
        /// without contexts.
        /// </summary>
        public AFCsvColumns GetCsvColumns(Type objType, bool useLegacyColumns)
        {
            return GetCsvColumns(objType, null, useLegacyColumns);
        }
        /// <summary>
        /// Builds the column set for one object kind; passing typeof(object) selects all four
        /// groups. The groups are added in a fixed order: point, point-class, state-set, identity,
        /// identity-mapping.
        /// </summary>
        public AFCsvColumns GetCsvColumns(Type objType, IList<object> objContexts, bool useLegacyColumns)
        {
            AFCsvColumns columns = new AFCsvColumns();
            columns.SetType(objType);
            bool any = objType == typeof(System.Object);
            if (any || objType == typeof(PIPoint))
            {
                columns.AddRange(PIPoint.GetCsvColumns(useLegacyColumns));
                // Point-class columns depend on objContexts, so the same type can give different
                // column lists for different contexts.
                columns.AddRange(GetPtClassCsvColumns(objContexts, useLegacyColumns));
            }
            if (any || objType == typeof(PIStateSets))
            {
                columns.AddRange(AFEnumerationSet.GetCsvColumns(null, true));
            }
            if (any || objType == typeof(PIIdentity))
            {
                columns.AddRange(PIIdentity.GetCsvColumns(null));
            }
            if (any || objType == typeof(PIIdentityMapping))
            {
                columns.AddRange(PIIdentityMapping.GetCsvColumns());
            }


            // A type that matches none of the checks returns a column set with only its type set
            // and no columns.
            return columns;
        }

        public string ExportCsv(object exportObject, IList<object> objContexts, IList<string> columnHeaders, System.Globalization.CultureInfo culture)
        {
            // Uses PIExportMode.DefaultValues as the export mode.
            return ExportCsv(exportObject, objContexts, columnHeaders, PIExportMode.DefaultValues, culture);
        }

        public string ExportCsv(object exportObject, IList<object> objContexts, IList<string> columnHeaders, PIExportMode exportMode, System.Globalization.CultureInfo culture)
        {
            // The builder starts with room for 10240 characters and grows as needed; the culture
            // given controls how the writer formats values.
            StringWriter file = new StringWriter(new StringBuilder(10240), culture);
            using (OSIsoft.AF.Support.AFCsvWriter writer = OSIsoft.AF.Support.AFCsvWriter.Create(file, culture))
            {
                InternalExportCsv(exportObject, writer, objContexts, columnHeaders, exportMode, culture, null);
            }
            // The text is read only after the using block has disposed the CSV writer.
            return file.ToString();
        }

        public void ExportCsv(object exportObject, IList<object> objContexts, IList<String> columnHeaders, System.Globalization.CultureInfo culture, string file, EventHandler<AFProgressEventArgs> eventHandler)
        {
            // Uses PIExportMode.DefaultValues as the export mode, then writes to the named file.
            ExportCsv(exportObject, objContexts, columnHeaders, PIExportMode.DefaultValues, culture, file, eventHandler);
        }

        public void ExportCsv(object exportObject, IList<object> objContexts, IList<String> columnHeaders, PIExportMode exportMode, System.Globalization.CultureInfo culture, string file, EventHandler<AFProgressEventArgs> eventHandler)
        {
            // A null or empty file name is rejected before any writer is created, so no file is
            // touched.
            if (string.IsNullOrEmpty(file)) throw new ArgumentNullException("file");
            using (OSIsoft.AF.Support.AFCsvWriter writer = OSIsoft.AF.Support.AFCsvWriter.Create(file, culture))
            {
                InternalExportCsv(exportObject, writer, objContexts, columnHeaders, exportMode, culture, eventHandler);
            }
        }

        /// <summary>
        /// ptAttrs maps each point name to its attribute values and is changed here: existing
        /// points are removed from it so that whatever is left is created. upoints hold columns
        /// that can only be resolved once a point's class is known. Returns true when a progress
        /// event or a bulk result asks to cancel.
        /// </summary>
        private bool ImportAddOrModifyPoints(AFImportInfo importInfo, string typeName, IDictionary<string, IDictionary<string, object>> ptAttrs, IDictionary<string, int> ptLineNumbers, IList<string> ptPaths, string[] attrNameArray, List<UnresolvedPiPoint> upoints, Dictionary<string, IDictionary<string, AttrTypeInfo>> ptClassAttrs)
        {
            bool isCancelling = false;
            // One lookup for all paths; the results are the points that already exist and are
            // candidates for update.
            AFKeyedResults<string, PIPoint> ptAdd_Mod_Res = PIPoint.FindPIPointsByPath(ptPaths);
            if (ptAdd_Mod_Res.Count > 0) // Points need to be updated
            {
                // We finish up the standard columns to be imported and get the points
                // that exist and are to be updated with attributes

                bool unloadAttrs = false;
                // The existing points are gathered into one list so attributes can be loaded and
                // unloaded for all of them together.
                PIPointList ptList = new PIPointList(ptAdd_Mod_Res.Results.Values);
                // need attrClass
                if (upoints.Count > 0)
                {
                    // The class name is loaded only when some columns still depend on it, because
                    // PointClass is read for each unresolved point below.
                    ptList.LoadAttributes(new string[] { "tag", "ptclassname" });
                }
                // Resolve Attributes that only belongs to a specific PiPointClass
                foreach (var upoint in upoints)
                {
                    Dictionary<string, object> localptAttrs_map = new Dictionary<string, object>();
                    // Matching is by name, ignoring case; an unresolved point that does not exist
                    // yet is skipped here and resolved later against the default class.
                    PIPoint pim = ptList.FirstOrDefault(pt => pt.Name.Equals(upoint.piPointName, StringComparison.OrdinalIgnoreCase));
                    if (pim != null)
                    {
                        string ptclassName = pim.PointClass.Name;
                        string ptName = pim.Name;
                        foreach (var col in upoint.Columns)
                        {
                            // Columns are resolved against the attributes of the point's own
                            // class; a class missing from ptClassAttrs makes the dictionary
                            // indexer throw. attrNameArray is passed by ref and may be replaced
                            // with a longer list.
                            ResolvePiPointTypes(ptClassAttrs[ptclassName], ref attrNameArray, localptAttrs_map, string.Empty, false, null, col, false);
                            // The point's attributes become the resolved map, replacing whatever
                            // ptAttrs held for it.
                            ptAttrs[ptName] = localptAttrs_map;
                        }
                    }
                }
                // attrNameArray now includes any names added while resolving, so the load covers
                // the class-specific attributes too.
                if (attrNameArray.Length > 0) // we load the attributes if any
                {
                    ptList.LoadAttributes(attrNameArray);
                    unloadAttrs = true;
                }
                // Names in the update set are compared ignoring case.
                IDictionary<string, IDictionary<string, object>> ptUpd = new Dictionary<string, IDictionary<string, object>>(StringComparer.OrdinalIgnoreCase);
                // Check which ones we can modify
                foreach (PIPoint point in ptList)
                {

                    string ptName = point.Name;
                    // When updates are not allowed, each existing point is counted, reported as
                    // being processed and then reported as an error. It is also removed from
                    // ptAttrs so that it is not created again below. Without an event handler this
                    // branch is skipped and the point is neither updated nor created.
                    if (importInfo.HasEventHandler && !importInfo.AllowUpdate)
                    {
                        // We raise the event saying we are processing
                        importInfo.IncrementImportedCounts(false, AFIdentity.PIPoint);
                        // The progress event is raised and CancelNext checked before the
                        // cannot-update error, so a handler can stop the import before the error
                        // is reported.
                        AFProgressEventArgs args = new AFProgressEventArgs(AFProgressStatus.InProgress, AFIdentity.PIPoint, System.Guid.Empty, AFSupport.FormatString(Properties.Resources.MSG_PROCESSING_LONG, typeName, ptName));
                        importInfo.RaiseProgressEvent(this, args);
                        isCancelling = args.CancelNext;
                        if (isCancelling == true)
                            break;
                        // Raise exception saying we cant modify
                        Exception ex = new System.InvalidOperationException(AFSupport.FormatString(Properties.Resources.ERR_IMPORT_CANNOT_UPDATE, typeName, ptName));
                        // The error uses the line number recorded for this point name; a name
                        // missing from ptLineNumbers makes the indexer throw.
                        isCancelling = importInfo.RaiseProgressEvent(this, ex, ptLineNumbers[ptName], importInfo.ReaderCurrentPosition, true);
                        if (isCancelling == true)
                            break;
                        ptAttrs.Remove(ptName);
                    }
                    else
                    {
                        // Only with AllowUpdate are the attributes copied into the update set, but
                        // the point is removed from ptAttrs either way, so an existing point is
                        // never sent to creation.
                        if (importInfo.AllowUpdate)
                            ptUpd[ptName] = ptAttrs[ptName];
                        ptAttrs.Remove(ptName);
                        if (isCancelling)
                        {
                            break;
                        }
                    }
                }
                // Now we update all the points in one hit
                if (!isCancelling && ptUpd.Count > 0)
                {
                    // All permitted updates go to the server in one call; per-point success and
                    // failure are then reported by ProcessBulkResults.
                    AFListResults<string, PIPoint> updRes = UpdatePIPoints(ptUpd);
                    isCancelling = ProcessBulkResults(importInfo, typeName, updRes, ptUpd, ptLineNumbers );
                }
                // Unloads exactly the names loaded earlier, so loaded attributes do not outlive
                // the import.
                if (unloadAttrs == true)
                {
                    ptList.UnloadAttributes(attrNameArray);
                }
            }
            // Then we create the points that we did not find before
            if (!isCancelling && ptAttrs.Count > 0)
            {
                // With an event handler and no create permission, every remaining new point is
                // counted, reported as processing and then reported as a cannot-create error;
                // nothing is created.
                if (importInfo.HasEventHandler && !importInfo.AllowCreate)
                {
                    foreach (string key in ptAttrs.Keys)
                    {
                        // We raise the event saying we are processing
                        importInfo.IncrementImportedCounts(false, AFIdentity.PIPoint);
                        AFProgressEventArgs args = new AFProgressEventArgs(AFProgressStatus.InProgress, AFIdentity.PIPoint, System.Guid.Empty, AFSupport.FormatString(Properties.Resources.MSG_PROCESSING_LONG, typeName, key));
                        importInfo.RaiseProgressEvent(this, args);
                        isCancelling = args.CancelNext;
                        if (isCancelling == true)
                            break;
                        // Raise exception saying we cant create
                        Exception ex = new System.InvalidOperationException(AFSupport.FormatString(Properties.Resources.ERR_IMPORT_CANNOT_CREATE, typeName, key));
                        isCancelling = importInfo.RaiseProgressEvent(this, ex, ptLineNumbers[key], importInfo.ReaderCurrentPosition, true);
                        if (isCancelling == true)
                            break;
                    }
                }
                // Without AllowCreate and without an event handler, the remaining points are
                // dropped silently.
                if (!isCancelling && importInfo.AllowCreate)
                {
                    // Resolve the columns of the new points against the default point class
                    foreach (var upoint in upoints)
                    {
                        // Unresolved points that already exist were handled in the update phase
                        // and are not created.
                        if (ptAdd_Mod_Res.Results.Values.Any(p => p.Name.Equals(upoint.piPointName, StringComparison.OrdinalIgnoreCase)))
                            continue;
                        Dictionary<string, object> localptAttrs_map = new Dictionary<string, object>();
                        // The ptclassname column is left out, and the other columns are resolved
                        // against the default point class attributes.
                        foreach (var col in upoint.Columns.Where(u=>!u.nodeName.Equals("ptclassname", StringComparison.OrdinalIgnoreCase ) ) )
                        {
                            ResolvePiPointTypes(ptClassAttrs[Properties.NonTranslatable.NAME_DEFAULT_POINT_CLASS], ref attrNameArray, localptAttrs_map, string.Empty, false, null, col, false);

                        }
                        // The attributes for each unresolved point are replaced with its resolved
                        // map. This also adds any unresolved point that does not already exist and
                        // was not already a key in ptAttrs.
                        ptAttrs[upoint.piPointName] = localptAttrs_map;
                    }
                    // ptAttrs now holds only points that did not exist, plus any resolved
                    // unresolved points, and all of them are created in one call.
                    AFListResults<string, PIPoint> addRes = CreatePIPoints(ptAttrs);
                    isCancelling = ProcessBulkResults( importInfo, typeName, addRes, ptAttrs, ptLineNumbers );
                }
            }
            return isCancelling;
        }
        /// <summary>
        /// Reports the outcome of a bulk create or update. Each name in ptAttrs is counted once and
        /// reported as processed or as failed, with the failure tied to its input line. Returns
        /// true when a handler asks to cancel. Without an event handler nothing is reported or
        /// counted.
        /// </summary>
        private bool ProcessBulkResults(AFImportInfo importInfo, string typeName, AFListResults<string, PIPoint> res, IDictionary<string, IDictionary<string, object>> ptAttrs, IDictionary<string, int> ptLineNumbers)
        {
            bool isCancelling = false;
            // With any of these arguments null, nothing is reported and no cancellation is
            // signalled.
            if (importInfo == null || ptAttrs == null || ptLineNumbers == null)
                return isCancelling;
            // Process the Errors
            if (res != null && res.HasErrors && importInfo.HasEventHandler)
            {
                // Collect the errors
                IDictionary<PIServer, Exception> serverErrors = res.PIServerErrors;
                // Server-level errors are reported first; if any of them cancels, no per-point
                // reporting is done.
                if (serverErrors != null)
                {
                    foreach (Exception ex in serverErrors.Values)
                    {
                        if (ex == null)
                            continue;
                        // Report the error, cancel if needed
                        isCancelling = importInfo.RaiseProgressEvent(this, ex, true);
                        if (isCancelling == true)
                            break;
                    }
                }
                if (!isCancelling)
                {
                    IDictionary<string, Exception> errors = res.Errors;
                    if (errors != null)
                    {
                        // The loop walks the submitted names rather than the results, so a point
                        // appears once whether it succeeded or failed.
                        foreach (string ptName in ptAttrs.Keys)
                        {
                            // We raise the event saying we are processing
                            importInfo.IncrementImportedCounts(false, AFIdentity.PIPoint);
                            // A name with no entry in the error map is reported as successfully
                            // processed.
                            if (!errors.ContainsKey(ptName))
                            {
                                // Report the success
                                AFProgressEventArgs argsOK = new AFProgressEventArgs(AFProgressStatus.InProgress, AFIdentity.PIPoint, System.Guid.Empty, AFSupport.FormatString(Properties.Resources.MSG_PROCESSING_LONG, typeName, ptName));
                                importInfo.RaiseProgressEvent(this, argsOK);
                                isCancelling = argsOK.CancelNext;
                                if (isCancelling == false)
                                    continue;
                                else
                                    break;
                            }

                            // We have an error, report it
                            AFProgressEventArgs argsError = new AFProgressEventArgs(AFProgressStatus.InProgress, AFIdentity.PIPoint, System.Guid.Empty, AFSupport.FormatString(Properties.Resources.MSG_PROCESSING_LONG, typeName, ptName));
                            importInfo.RaiseProgressEvent(this, argsError);
                            isCancelling = argsError.CancelNext;
                            if (isCancelling == true)
                                break;
                            // Report the exception
                            isCancelling = HandleImportException(importInfo, this, ptLineNumbers[ptName], errors[ptName]);
                            if (isCancelling == true)
                                break;
                        }
                    }
                }
            }
            else if (importInfo.HasEventHandler)
            {
                // Path with no errors, or a null result: one combined message, one line per point.
                // fSecond keeps a line break from coming before the first entry, so two points
                // give two entries with one break between them.
                bool fSecond = true;
                StringBuilder sb = new StringBuilder();
                foreach (string ptName in ptAttrs.Keys)
                {
                    importInfo.IncrementImportedCounts(false, AFIdentity.PIPoint);
                    if (!fSecond)
                        sb.AppendLine();
                    else
                        fSecond = false;
                    sb.AppendFormat(System.Globalization.CultureInfo.CurrentCulture, Properties.Resources.MSG_PROCESSING_LONG, typeName, ptName);
                }
                AFProgressEventArgs args = new AFProgressEventArgs(AFProgressStatus.InProgress, AFIdentity.PIPoint, System.Guid.Empty, sb.ToString());
                importInfo.RaiseProgressEvent(this, args);
                // The single combined event decides cancellation for the whole batch.
                isCancelling = args.CancelNext;
            }
            return isCancelling;
        }

        /// <summary>
        /// Deletes the named points in one call and reports each outcome through importInfo, in the
        /// same way ProcessBulkResults reports create and update. Returns true when a handler asks
        /// to cancel.
        /// </summary>
        private bool ImportDeletePIPoints(AFImportInfo importInfo, string typeName, IList<string> ptNames, IDictionary<string, int> ptLineNumbers)
        {
            bool isCancelling = false;
            // NextOperation is set to delete before the server call, so anything raised during or
            // after the delete is tied to that operation.
            importInfo.NextOperation = XML_OPERATION_DELETE;
            // One bulk delete for every name; the per-name failures come back in res.Errors.
            AFErrors<string> res = DeletePIPoints(ptNames);
            // Process the Errors
            if (res != null && res.HasErrors && importInfo.HasEventHandler)
            {
                // Collect the errors
                IDictionary<PIServer, Exception> serverErrors = res.PIServerErrors;
                if (serverErrors != null)
                {
                    foreach (Exception ex in serverErrors.Values)
                    {
                        if (ex == null)
                            continue;
                        // Report the error, cancel if needed
                        isCancelling = importInfo.RaiseProgressEvent(this, ex, true);
                        if (isCancelling == true)
                            break;
                    }
                }
                if (!isCancelling)
                {
                    IDictionary<string, Exception> errors = res.Errors;
                    if (errors != null)
                    {
                        // Every requested name is counted once, whether its delete succeeded, was
                        // skipped or failed.
                        foreach (string ptName in ptNames)
                        {
                            // We raise the event saying we are processing
                            importInfo.IncrementImportedCounts(false, AFIdentity.PIPoint);
                            // A name with no error entry is reported as deleted.
                            if (!errors.ContainsKey(ptName))
                            {
                                // Report the success
                                AFProgressEventArgs argsOK = new AFProgressEventArgs(AFProgressStatus.InProgress, AFIdentity.PIPoint, System.Guid.Empty, AFSupport.FormatString(Properties.Resources.MSG_IMPORT_DELETING, typeName, ptName));
                                importInfo.RaiseProgressEvent(this, argsOK);
                                isCancelling = argsOK.CancelNext;
                                if (isCancelling == false)
                                    continue;
                                else
                                    break;
                            }
                            // Filled by the existence check below and then used as the source of
                            // the error report.
                            PIPoint pt;
                            // is point still there?
                            if (!PIPoint.TryFindPIPoint(this, ptName, out pt))
                            {
                                // Report  that point no longer exists
                                AFProgressEventArgs argsNA = new AFProgressEventArgs(AFProgressStatus.InProgress, AFIdentity.PIPoint, System.Guid.Empty, AFSupport.FormatString(Properties.Resources.MSG_IMPORT_DELETE_SKIPPING_NOT_FOUND, typeName, ptName));
                                importInfo.RaiseProgressEvent(this, argsNA);
                                isCancelling = argsNA.CancelNext;
                                if (isCancelling == false)
                                    continue;
                                else
                                    break;
                            }
                            // We have an error, report it
                            AFProgressEventArgs argsError = new AFProgressEventArgs(AFProgressStatus.InProgress, AFIdentity.PIPoint, System.Guid.Empty, AFSupport.FormatString(Properties.Resources.MSG_IMPORT_DELETING, typeName, ptName));
                            importInfo.RaiseProgressEvent(this, argsError);
                            isCancelling = argsError.CancelNext;
                            if (isCancelling == true)
                                break;
                            // Report the exception
                            isCancelling = HandleImportException(importInfo, pt, ptLineNumbers[ptName], errors[ptName]);
                            if (isCancelling == true)
                                break;
                        }
                    }
                }
            }
            else if (importInfo.HasEventHandler)
            {
                // Same single combined message as in ProcessBulkResults, built from the delete
                // message for each name.
                bool fSecond = true;
                StringBuilder sb = new StringBuilder();
                foreach (string ptName in ptNames)
                {
                    importInfo.IncrementImportedCounts(false, AFIdentity.PIPoint);
                    if (!fSecond)
                        sb.AppendLine();
                    else
                        fSecond = false;
                    sb.AppendFormat(System.Globalization.CultureInfo.CurrentCulture, Properties.Resources.MSG_IMPORT_DELETING, typeName, ptName);
                }
                AFProgressEventArgs args = new AFProgressEventArgs(AFProgressStatus.InProgress, AFIdentity.PIPoint, System.Guid.Empty, sb.ToString());
                importInfo.RaiseProgressEvent(this, args);
                // The combined event's CancelNext becomes the return value.
                isCancelling = args.CancelNext;
            }
            return isCancelling;
        }

    }
}
