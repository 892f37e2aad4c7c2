/*
 * Imports PI points, enumeration sets and values, and PI identities and identity mappings from a
 * CSV source into this PI server, choosing the handling for each row from its identity column.
 * ImportCsv wraps the parser in an AFCsvReader and an AFImportInfo, checks the mode flags, builds
 * type information for the writable attributes of every point class, then reads row by row.
 * Enumeration rows are written at once through ImportProcessNode, and CheckInPrevParent commits
 * the previous set whenever the target set changes. Point rows are gathered into batches that are
 * sent to ImportAddOrModifyPoints or ImportDeletePIPoints every numBulkPoints rows and once more
 * after the last row, with ResolvePiPointTypes turning each field into a typed value.
 * HandleImportException and resolveColumnNumber turn exceptions into progress events that point at
 * a line and column.
 */
using Microsoft.VisualBasic.FileIO;
using OSIsoft.AF.Asset;
using OSIsoft.AF.Data;
using OSIsoft.AF.Support;
using OSIsoft.AF.Time;
using OSIsoft.PI.Net;
using System;
using System.Collections;
using System.Collections.Generic;
using System.Collections.Specialized;
using System.ComponentModel;
using System.DirectoryServices.AccountManagement;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Net.NetworkInformation;
using System.Net.Sockets;
using System.Reflection;
using System.Runtime.Serialization;
using System.Security.AccessControl;
using System.Security.Principal;
using System.Timers;

namespace OSIsoft.AF.PI
{
    /// <summary>
    /// Represents a PI Server.
    /// </summary>
    public sealed partial class PIServer : AFObject, IAFNamedObject, IAFTimeSource, IAFChangedEvent, ISerializable, IPIPersist, IComparable<PIServer>, IEquatable<PIServer>, IBulkAnnotationSource
    {
        #region Internal Methods
        /// <summary>
        /// Returns the count of enumeration sets and values processed; point and identity rows
        /// never add to it. A null parser or a null reader returns 0 without raising any progress
        /// event.
        /// </summary>
        private int ImportCsv(PIImportMode importMode, CultureInfo culture, TextFieldParser txtParser, EventHandler<AFProgressEventArgs> handler)
        {
            int numObjectsCreatedChanged = 0;

            if (txtParser != null)
            {
                // The reader takes the culture so that the CSV text is read with it; a null result
                // skips the whole import.
                OSIsoft.AF.Support.AFCsvReader importReader = AFCsvReader.Create(txtParser, culture);
                if (importReader != null)
                {
                    AFImportInfo importInfo = new AFImportInfo(importMode, false, null, importReader, handler);
                    if (importInfo != null)
                    {
                        //  track the SDK release number that is saving this information
                        Assembly SDKVersionAssembly = System.Reflection.Assembly.GetExecutingAssembly();
                        AssemblyFileVersionAttribute SDKVersionAttribute = (AssemblyFileVersionAttribute)System.Attribute.GetCustomAttribute(SDKVersionAssembly, typeof(AssemblyFileVersionAttribute));
                        string SDKVersion = string.Empty;
                        if (SDKVersionAttribute != null)
                        {
                            // the AssemblyFileVersion is used to save the version number
                            SDKVersion = SDKVersionAttribute.Version.ToString();
                        }
                        else // no information supplied so default to the assembly version number
                        {
                            // Fallback when the assembly carries no AssemblyFileVersionAttribute;
                            // the assembly version always has numeric parts, so it always parses
                            // below.
                            SDKVersion = SDKVersionAssembly.GetName().Version.ToString();
                        }
                        // Version requires two to four numeric parts; a file version string
                        // outside that form throws here, before the try block, so no completion
                        // event is raised.
                        importInfo.SoftwareVersion = new Version(SDKVersion);

                        // With a null culture, importInfo keeps whatever culture it already has,
                        // and ResolvePiPointTypes falls back to the current culture only if that
                        // is also null.
                        if (culture != null)
                        {
                            importInfo.Culture = culture;
                        }

                        // The flag returned here goes back to RaiseEventItems in the finally
                        // block, so queued change events are released even when the import throws.
                        bool initialized = EventQueue.InitEventItems();
                        try
                        {
                            // Exactly one of CSV and XML must be set. These ArgumentExceptions are
                            // caught by the general catch below and reported through
                            // RaiseProgressEvent, not thrown to the caller.
                            if (importInfo.UseCSV && importInfo.UseXML)
                                throw new ArgumentException(Properties.Resources.ERR_CANNOT_SET_USEXML_AND_USECSV_MODES, "importMode");
                            // With neither format flag set, the mode gives no way to read the
                            // input, so the import stops before any row is read.
                            if (!importInfo.UseCSV && !importInfo.UseXML)
                                throw new ArgumentException(Properties.Resources.ERR_MUST_SPECIFY_IMPORT_EXPORT_FORMAT, "importMode");
                            
                            // A delete run may not also create or update, because rows in delete
                            // mode are only collected by name and never resolved into attribute
                            // values.
                            if (importInfo.DeleteOperation)
                            {
                                if (importInfo.AllowCreate)
                                    throw new ArgumentException(Properties.Resources.ERR_CANNOT_SET_DELETEOPERATION_AND_ALLOWCREATE, "importMode");
                                if (importInfo.AllowUpdate)
                                    throw new ArgumentException(Properties.Resources.ERR_CANNOT_SET_DELETEOPERATION_AND_ALLOWUPDATE, "importMode");
                            }

                            // Null or empty headings skip all row handling; only the finally block
                            // runs and reports completion.
                            string[] headings = importInfo.ReaderGetHeadings();

                            if (headings != null && headings.GetLength(0) > 0)
                            {
                                IList<string> importCols = new List<string>(headings);
                                if (importCols != null)
                                {
                                    // Required headings are checked once, before the first row is
                                    // read.
                                    VerifyRequiredColumns(importCols);

                                    // These defaults are overwritten just below by
                                    // case-insensitive lookups in the heading list.
                                    bool hasDescriptionCol = true;
                                    bool hasIdentityCol = true;
                                    bool hasNewNameCol = true;
                                    bool hasNewTagCol = true;

                                    // Rows are treated as PI points when the file has no identity
                                    // column, since every row then gets this identity.
                                    string defaultIdentity = AFIdentity.PIPoint.ToString();
                                    // "Name" wins over "tag" when both headings exist; with
                                    // neither, "Name" stays and each point name reads as null.
                                    string objectNameCol = "Name";

                                    // Each flag gates a column remapping in the per-field loop
                                    // below, so a heading that is missing never triggers its
                                    // rename.
                                    hasDescriptionCol = importCols.Contains("Description", StringComparer.OrdinalIgnoreCase);
                                    hasIdentityCol = importCols.Contains(CSV_IDENTITY_COL, StringComparer.OrdinalIgnoreCase);
                                    hasNewNameCol = importCols.Contains(CSV_NEW_NAME_COL, StringComparer.OrdinalIgnoreCase);
                                    hasNewTagCol = importCols.Contains("newtag", StringComparer.OrdinalIgnoreCase);

                                    if (importCols.Contains("Name", StringComparer.OrdinalIgnoreCase))
                                        objectNameCol = "Name";
                                    else if (importCols.Contains("tag", StringComparer.OrdinalIgnoreCase))
                                        objectNameCol = "tag";

                                    // Maps point class name to a map of writable attribute name to
                                    // type info; both levels ignore case, so "Classic" and
                                    // "classic" find the same entry.
                                    Dictionary<string, IDictionary<string, AttrTypeInfo>> dictAttrsForPointClasses = new Dictionary<string, IDictionary<string, AttrTypeInfo>>(StringComparer.OrdinalIgnoreCase);

                                    // query for attributes for each of the PointClasses so that we can pre-load type information for each attr
                                    if (!importInfo.DeleteOperation)
                                    {
                                        // Skipped for deletes, which need no attribute types; the
                                        // map then stays empty and is only passed to
                                        // ImportAddOrModifyPoints, which is never called in delete
                                        // mode.
                                        foreach (PIPointClass pointClass in this.PointClasses)
                                        {
                                            // The values returned for each class are used only for
                                            // their runtime types, which decide how CSV text is
                                            // parsed.
                                            IDictionary<string, object> ptAttrs = pointClass.GetAttributes();

                                            if (ptAttrs != null)
                                            {
                                                IDictionary<string, AttrTypeInfo> attrTypeInfo = new Dictionary<string, AttrTypeInfo>(StringComparer.OrdinalIgnoreCase);

                                                foreach (KeyValuePair<string, object> attrInfo in ptAttrs)
                                                {
                                                    string attrInfoName = attrInfo.Key;

                                                    // Read-only attributes get no entry, so
                                                    // ResolvePiPointTypes neither reads nor stores a
                                                    // column that names one.
                                                    if (!PICommonPointAttributes.AttributeIsReadOnly(attrInfoName))
                                                    {
                                                        // Only the first value seen for a name sets its
                                                        // type; the map ignores case, so later keys that
                                                        // differ only in case are skipped.
                                                        if (attrTypeInfo.ContainsKey(attrInfoName) == false)
                                                        {
                                                            AttrTypeInfo info = new AttrTypeInfo();
                                                            // The type code comes from the runtime type of the
                                                            // class's value, e.g. a Single value yields
                                                            // TypeCode.Single and makes the field parse as
                                                            // float.
                                                            info.tc = Type.GetTypeCode(ptAttrs[attrInfoName].GetType());
                                                            // Empty cells are dropped for every non-string
                                                            // attribute but kept as "" for strings, so an empty
                                                            // cell can clear a string attribute but never zero a
                                                            // number.
                                                            info.ignoreEmptyValue = (info.tc != TypeCode.String);
                                                            attrTypeInfo[attrInfoName] = info;
                                                        }
                                                    }
                                                }

                                                //  force the newtag mapping
                                                if (attrTypeInfo.ContainsKey("newtag") == false)
                                                {
                                                    // newtag is added to every class as a string that
                                                    // ignores empties, so rename columns resolve
                                                    // whatever the class lists, and a blank cell renames
                                                    // nothing.
                                                    AttrTypeInfo info = new AttrTypeInfo();
                                                    info.tc = TypeCode.String;
                                                    info.ignoreEmptyValue = true;
                                                    attrTypeInfo["newtag"] = info;
                                                }

                                                // Later lookups by the row's ptclassname column go
                                                // through this key.
                                                dictAttrsForPointClasses[pointClass.Name] = attrTypeInfo;
                                            }
                                        }
                                    }

                                    // Set by progress handlers or batch calls; once true, the
                                    // final flush after the loop is skipped.
                                    bool cancelImport = false;

                                    // dictionary containing information to be passed to the point being updated
                                    IDictionary<string, IDictionary<string, object>> dictNodeInfo = new Dictionary<string, IDictionary<string, object>>(StringComparer.OrdinalIgnoreCase);

                                    // used to track the current row for a point
                                    IDictionary<string, int> dictPtRowMapping = new Dictionary<string, int>();
                                    // Names queued in the current batch, used to spot a point that
                                    // appears twice; it is cleared at each flush, so repeats
                                    // across batches are not seen.
                                    List<string> listPtNames = new List<string>();
                                    // Each entry has the form \\ServerName\PointName, built from
                                    // this server's Name and the trimmed point name.
                                    List<string> listPtWebIDs = new List<string>();
                                    // Union of attribute names set by any point in the batch;
                                    // converted to an array for each ResolvePiPointTypes call and
                                    // each batch call.
                                    List<string> listPtLoadedAttrs = new List<string>();

                                    // The enumeration set whose changes are still open;
                                    // CheckInPrevParent commits it when rows move to another set
                                    // or to another identity.
                                    IAFTransactable previousParent = null;
                                    string previousParentIdentity = string.Empty;

                                    //  keep track of points where the ptclassname will not be recognized
                                    List<UnresolvedPiPoint> unresolvedPoints = new List<UnresolvedPiPoint>();

                                    // Counts point rows since the start and is never reset, so the
                                    // modulo test fires after every numBulkPoints rows, e.g. rows
                                    // 500 and 1000 if it were 500.
                                    int numPointsToBeProcessed = 0;

                                    // Each Read call moves to the next row or field; the inner
                                    // do-while loops use it to walk the fields of one row until
                                    // ReaderAtObjectEnd is true.
                                    while (importInfo.Read())
                                    {
                                        // When set, the rest of the current row is skipped with
                                        // ReaderSkip at the bottom of the loop.
                                        bool schemaLoaded = false;
                                        bool stopImport = false;

                                        string identity = string.Empty;
                                        // A row with an empty identity cell goes to the error
                                        // branch below, even if the file has no other fault.
                                        if (hasIdentityCol)
                                            identity = importInfo.ReaderGetAttribute(CSV_IDENTITY_COL);
                                        else
                                            identity = defaultIdentity;

                                        if (!string.IsNullOrEmpty(identity))
                                        {
                                            // The import name of the identity text picks the case
                                            // below; names that match no handled case fall to
                                            // default.
                                            AFIdentity lineIdentity = AFObject.IdentityFromImportName(identity);

                                            switch (lineIdentity)
                                            {
                                                case AFIdentity.EnumerationSet:
                                                case AFIdentity.EnumerationValue:
                                                    {
                                                        // Keys ignore case, so a heading such as "PARENT"
                                                        // still matches CSV_PARENT_COL below.
                                                        ListDictionary nodeValues = new ListDictionary(StringComparer.OrdinalIgnoreCase);

                                                        if (nodeValues != null)
                                                        {
                                                            // Reads every field of the row into nodeValues,
                                                            // keyed by heading; a repeated heading keeps the
                                                            // last value.
                                                            do
                                                            {
                                                                nodeValues[importInfo.ReaderCurrentNodeName] = importInfo.ReadString();
                                                            }
                                                            while (!importInfo.ReaderAtObjectEnd(null) && importInfo.Read());


                                                            // Marks the next node operation as a delete so
                                                            // ImportProcessNode removes the object instead of
                                                            // creating it.
                                                            if (importInfo.DeleteOperation)
                                                                importInfo.NextOperation = XML_OPERATION_DELETE;

                                                            // Sets are imported directly under the server; the
                                                            // block below replaces this parent only for value
                                                            // rows.
                                                            AFObject asImportParent = this;

                                                            // current row in the import file is for an Enumeration Value
                                                            //   locate the process Parent (EnumerationSet) within which to create the value
                                                            if (lineIdentity == AFIdentity.EnumerationValue)
                                                            {
                                                                //   - first check for an explicit Parent attribute
                                                                string parentGuid = importInfo.ReaderGetAttribute(CSV_UNIQUEID_COL);
                                                                // Value rows without a Parent column get no parent
                                                                // and are reported as not found unless deleting.
                                                                if (nodeValues.Contains(CSV_PARENT_COL))
                                                                {
                                                                    // Kept outside the loop, so the error message below
                                                                    // names the parent that failed; it may be empty.
                                                                    previousParentIdentity = nodeValues[CSV_PARENT_COL].ToString();

                                                                    // - second if Parent is empty check for a unid from an exported row
                                                                    if (string.IsNullOrEmpty(previousParentIdentity) && !string.IsNullOrEmpty(parentGuid))
                                                                    {
                                                                        // With an empty Parent cell, scans every state set
                                                                        // for a value whose ID text equals the row's
                                                                        // UniqueID cell and adopts that set.
                                                                        foreach (AFEnumerationSet set in StateSets)
                                                                        {
                                                                            foreach (AFEnumerationValue value in set)
                                                                            {
                                                                                // Compares Guid.ToString() text, which is lowercase
                                                                                // with hyphens, against the raw cell with ordinal
                                                                                // equality, so the cell must have that exact form.
                                                                                if (value.ID.ToString() == parentGuid)
                                                                                {
                                                                                    previousParentIdentity = set.Name;
                                                                                    break;
                                                                                }
                                                                            }
                                                                            // Leaves the outer loop once a match is found, since
                                                                            // the inner break only ends the scan of one set.
                                                                            if (!string.IsNullOrEmpty(previousParentIdentity))
                                                                            {
                                                                                break;
                                                                            }
                                                                        }
                                                                    }

                                                                    // An empty name leaves no parent and leads to the
                                                                    // not-found branch.
                                                                    if (!string.IsNullOrEmpty(previousParentIdentity))
                                                                        asImportParent = StateSets[previousParentIdentity];
                                                                    else
                                                                        asImportParent = null;
                                                                }
                                                                else
                                                                    asImportParent = null;
                                                            }

                                                            // A null parent means the value cannot be placed; in
                                                            // delete mode that row is passed over without an
                                                            // error.
                                                            if (asImportParent != null)
                                                            {
                                                                bool schemaOnly;

                                                                // create the EnumerationSet/Value and set all attrbutes
                                                                AFObject obj = asImportParent.ImportProcessNode(importInfo, nodeValues, true, -1, false, true, out schemaOnly);

                                                                // delete operation for the EnumerationSet itself does not cascade to child values
                                                                if (importInfo.DeleteOperation && obj == null && asImportParent.Identity == AFIdentity.EnumerationSet)
                                                                    obj = asImportParent;

                                                                // Only a row that yielded an object is checked in
                                                                // and counted.
                                                                if (obj != null)
                                                                {
                                                                    // A set row makes that set the open parent; a value
                                                                    // row makes its owning set the open parent.
                                                                    AFEnumerationSet objAsSet = obj as AFEnumerationSet;

                                                                    if (objAsSet != null)
                                                                    {
                                                                        // The first enumeration object only starts tracking,
                                                                        // so CheckInPrevParent then sees the same object and
                                                                        // commits nothing.
                                                                        if (null == previousParent)
                                                                            previousParent = objAsSet;

                                                                        // When this set differs from the one still open, the
                                                                        // open one is committed before work continues in the
                                                                        // new one.
                                                                        CheckInPrevParent(importInfo, ref previousParent, objAsSet);
                                                                    }
                                                                    else
                                                                    {
                                                                        // A value row commits the set it belongs to only
                                                                        // when it moves to a different set, so consecutive
                                                                        // values of one set share one check-in.
                                                                        AFEnumerationValue objAsValue = obj as AFEnumerationValue;

                                                                        // Value rows that reach here before any set row make
                                                                        // the value's own set the open parent.
                                                                        if (null == previousParent)
                                                                            previousParent = objAsValue.EnumerationSet;
                                                                        if (objAsValue != null)
                                                                            CheckInPrevParent(importInfo, ref previousParent, objAsValue.EnumerationSet);
                                                                    }

                                                                    // Lets the object finish its import with all fields
                                                                    // of the row.
                                                                    obj.ImportEnd(importInfo, nodeValues);

                                                                    // successfully read and processed an Enumeration row
                                                                    numObjectsCreatedChanged++;
                                                                }
                                                            }
                                                            else
                                                            {
                                                                // Delete rows whose parent is missing are passed
                                                                // over without an error.
                                                                if (!importInfo.DeleteOperation)
                                                                {
                                                                    // Reported as an error that names the parent text,
                                                                    // which is empty when neither a Parent name nor a
                                                                    // matching UniqueID was found.
                                                                    importInfo.RaiseProgressEvent(this, new ArgumentException(AFSupport.FormatString(Properties.Resources.ERR_IMPORT_PARENT_NOT_FOUND, previousParentIdentity)), true);
                                                                }
                                                            }
                                                        }

                                                        break;
                                                    }
                                                // Point rows are not written one by one; they are
                                                // gathered into dictNodeInfo and sent in batches.
                                                case AFIdentity.PIPoint:
                                                    {
                                                        // some enumeration value exists but read all the following PIPoint rows
                                                        CheckInPrevParent(importInfo, ref previousParent, null);

                                                        // Marks this server as the object being imported
                                                        // while point rows are read.
                                                        importInfo.ImportObject = this;

                                                        // Null when the name column is missing; trimming
                                                        // makes " P1 " and "P1" the same point.
                                                        string ptName = importInfo.ReaderGetAttribute(objectNameCol)?.Trim();

                                                        // Matches ignore case, so "p1" repeats "P1" within
                                                        // the current batch.
                                                        bool objectNameExists = listPtNames.Contains(ptName, StringComparer.OrdinalIgnoreCase);

                                                        // Only the first row for a name records its line
                                                        // number and path; later rows for it are caught by
                                                        // the duplicate check.
                                                        if (!string.IsNullOrEmpty(ptName) && !objectNameExists)
                                                        {
                                                            listPtNames.Add(ptName);
                                                            // The line number recorded here lets the batch calls
                                                            // attach errors to the source row.
                                                            dictPtRowMapping[ptName] = importInfo.ReaderCurrentLineNumber;
                                                            listPtWebIDs.Add(@"\\" + Name + @"\" + ptName);
                                                        }

                                                        // Create and update path; the else branch below
                                                        // handles deletes.
                                                        if (!importInfo.DeleteOperation)
                                                        {
                                                            //  user wants to update existing PIPoints; however we have encountered a non-existent point that
                                                            //   does not match the user's CreationMode setting that the user has indicated to do a Create/Update
                                                            if (objectNameExists && importInfo.AllowCreate && !importInfo.AllowUpdate)
                                                            {
                                                                // With creation allowed but updates not, a repeat of
                                                                // a name already queued in this batch would be an
                                                                // update, so it is reported as an error.
                                                                string msg = AFSupport.FormatString(Properties.Resources.ERR_IMPORT_CANNOT_UPDATE, AFIdentity.PIPoint, ptName);
                                                                try
                                                                {
                                                                    // Returns true when the handler asks to cancel the
                                                                    // import.
                                                                    cancelImport = importInfo.RaiseProgressEvent(this, new ArgumentException(msg), importInfo.ReaderCurrentLineNumber, importInfo.ReaderCurrentPosition, true);
                                                                }
                                                                catch (OperationCanceledException oce)
                                                                {
                                                                    // A cancel carrying an inner exception is rethrown;
                                                                    // a bare cancel means only stop.
                                                                    if (oce.InnerException != null)
                                                                        throw;
                                                                    cancelImport = true;
                                                                }

                                                                if (cancelImport)
                                                                {
                                                                    // Before stopping, points already queued are still
                                                                    // written, and the batch result replaces
                                                                    // cancelImport.
                                                                    if (numPointsToBeProcessed > 0)
                                                                        cancelImport = ImportAddOrModifyPoints(importInfo, identity, dictNodeInfo, dictPtRowMapping, listPtWebIDs, listPtLoadedAttrs.ToArray(), unresolvedPoints, dictAttrsForPointClasses);

                                                                    if (dictNodeInfo != null)
                                                                        dictNodeInfo.Clear();
                                                                    if (dictPtRowMapping != null)
                                                                        dictPtRowMapping.Clear();
                                                                    if (listPtNames != null)
                                                                        listPtNames.Clear();
                                                                    if (listPtWebIDs != null)
                                                                        listPtWebIDs.Clear();
                                                                    if (unresolvedPoints != null)
                                                                        unresolvedPoints.Clear();
                                                                    if (listPtLoadedAttrs != null)
                                                                        listPtLoadedAttrs.Clear();
                                                                    // stopImport ends the row loop after the switch;
                                                                    // cancelImport then also skips the final flush,
                                                                    // because the batch was just written or cleared.
                                                                    stopImport = true;
                                                                    break;
                                                                }
                                                                
                                                                // Not cancelling skips only this repeated row; its
                                                                // fields are passed over and the next row is read.
                                                                schemaLoaded = true;
                                                            }

                                                            if (schemaLoaded)
                                                            {
                                                                break;
                                                            }

                                                            // Picks whose attribute types are used to convert
                                                            // this row's fields.
                                                            string ptClassName = importInfo.ReaderGetAttribute(@"ptclassname");

                                                            //  check for a valid ptclassname
                                                            //  if not found, use the default ptclassname, but also track it as an unresolved point
                                                            if (string.IsNullOrEmpty(ptClassName) || !dictAttrsForPointClasses.ContainsKey(ptClassName))
                                                            {
                                                                // A missing or unknown class falls back to the
                                                                // default class, whose entry must exist in the map
                                                                // or the lookup below throws KeyNotFoundException;
                                                                // the point is marked unresolved.
                                                                ptClassName = Properties.NonTranslatable.NAME_DEFAULT_POINT_CLASS;
                                                                unresolvedPoints.Add(new UnresolvedPiPoint(ptName));
                                                            }

                                                            IDictionary<string, AttrTypeInfo> ptClassAttrTypeInfo = dictAttrsForPointClasses[ptClassName];
                                                            // Holds this point's typed values keyed by attribute
                                                            // name, ignoring case.
                                                            Dictionary<string, object> dictAttrs = new Dictionary<string, object>(StringComparer.OrdinalIgnoreCase);

                                                            do
                                                            {
                                                                // Each pass handles one field of the row; the flags
                                                                // only affect the current field.
                                                                bool addMapping = false;
                                                                bool unresolvedAttribute = false;
                                                                string nodeName = importInfo.ReaderCurrentNodeName;

                                                                // ignore a scenario where we read the ObjectName/Identity/SrcPtId columns again from the readerObject
                                                                if (!string.IsNullOrEmpty(nodeName) &&
                                                                    !string.Equals(nodeName, objectNameCol, StringComparison.OrdinalIgnoreCase) &&
                                                                    !string.Equals(nodeName, CSV_IDENTITY_COL, StringComparison.OrdinalIgnoreCase) &&
                                                                    !string.Equals(nodeName, "srcptid", StringComparison.OrdinalIgnoreCase))
                                                                {
                                                                    // The checks below may rename this field before it
                                                                    // is stored.
                                                                    addMapping = false;

                                                                    // we could have a scenario where the 'Name' column is 'Name'; however the datatagname column is 'newtag'
                                                                    if (hasNewNameCol && string.Equals(nodeName, CSV_NEW_NAME_COL, StringComparison.OrdinalIgnoreCase))
                                                                    {
                                                                        // A NewName column is stored under newtag, the name
                                                                        // the rename attribute has in the class maps, and
                                                                        // always ignores empty cells.
                                                                        nodeName = "newtag";
                                                                        addMapping = true;
                                                                        unresolvedAttribute = true;
                                                                    }
                                                                    // the 'Name' column is 'Name'; the datatagname column is 'newtag'
                                                                    else if (hasNewTagCol && string.Equals(nodeName, "newtag", StringComparison.OrdinalIgnoreCase))
                                                                    {
                                                                        // A newtag column is kept under its own name and
                                                                        // handled the same way as NewName.
                                                                        addMapping = true;
                                                                        unresolvedAttribute = true;
                                                                    }
                                                                    else if (hasDescriptionCol && string.Equals(nodeName, "Description", StringComparison.OrdinalIgnoreCase))
                                                                    {
                                                                        // Description is stored under the descriptor
                                                                        // attribute.
                                                                        addMapping = false;
                                                                        nodeName = @"descriptor";
                                                                    }

                                                                    // Unresolved points keep their fields as raw text
                                                                    // instead of typed values.
                                                                    UnresolvedPiPoint unresolvedPt = unresolvedPoints.FirstOrDefault<UnresolvedPiPoint>(point => point.piPointName.Equals(ptName, StringComparison.OrdinalIgnoreCase));
                                                                    bool isUnresolved = (unresolvedPt != null);
                                                                    
                                                                    if (isUnresolved)
                                                                    {
                                                                        // Raw text is stored because the default class's
                                                                        // types may not match the row's real class.
                                                                        string value = importInfo.ReadString();
                                                                        if (addMapping)
                                                                        {
                                                                            // Only a whitespace-only rename is reduced to "";
                                                                            // e.g. "   " becomes "" while " P2 " is kept as it
                                                                            // is.
                                                                            string trimmedVal = value.Trim();
                                                                            if (string.IsNullOrEmpty(trimmedVal))
                                                                                value = trimmedVal;
                                                                        }
                                                                        // The continue goes to the loop condition of the
                                                                        // do-while, so the next field is still read.
                                                                        unresolvedPt.Columns.Add(new UnresolvedColumn(nodeName, value, unresolvedAttribute));
                                                                        continue;
                                                                    }
                                                                }
                                                                // Fields skipped by the checks above, such as the
                                                                // name or identity columns, still reach this call
                                                                // and are stored only if the class lists them as
                                                                // writable attributes.
                                                                string[] attrsToLoad = listPtLoadedAttrs.ToArray();
                                                                // Fields whose name the class doesn't list are not
                                                                // read here, and their text is passed over by the
                                                                // next Read.
                                                                ResolvePiPointTypes(ptClassAttrTypeInfo, ref attrsToLoad, dictAttrs, nodeName: nodeName, ignoreEmptyValue: unresolvedAttribute, importInfo: importInfo, isNewTagCol: addMapping);
                                                                // The call may have replaced the array, so the batch
                                                                // list is rebuilt from it.
                                                                listPtLoadedAttrs = attrsToLoad.ToList();
                                                            }
                                                            while (!importInfo.ReaderAtObjectEnd(null) && importInfo.Read());

                                                            // When updates are allowed, a later row for the same
                                                            // name replaces the earlier values, while the row
                                                            // mapping keeps the first line.
                                                            dictNodeInfo[ptName] = dictAttrs;

                                                            // bulk point creation/update
                                                            numPointsToBeProcessed++;
                                                            // Full batches are written during the loop, so
                                                            // memory holds at most numBulkPoints pending points.
                                                            if (numPointsToBeProcessed > 0 && (numPointsToBeProcessed % numBulkPoints) == 0)
                                                            {
                                                                // Writes the batch in one call; all batch state,
                                                                // including unresolved points and attribute names,
                                                                // is cleared so the next batch starts empty.
                                                                cancelImport = ImportAddOrModifyPoints(importInfo, identity, dictNodeInfo, dictPtRowMapping, listPtWebIDs, listPtLoadedAttrs.ToArray(), unresolvedPoints, dictAttrsForPointClasses);
                                                                dictNodeInfo.Clear();
                                                                dictPtRowMapping.Clear();
                                                                listPtNames.Clear();
                                                                listPtWebIDs.Clear();
                                                                unresolvedPoints.Clear();
                                                                listPtLoadedAttrs.Clear();

                                                                // Stopping after a write means the points in this
                                                                // batch are already written, and the final flush is
                                                                // skipped.
                                                                if (cancelImport)
                                                                    stopImport = true;
                                                            }
                                                        }
                                                        else
                                                        {
                                                            // increment the number of points processed to make bulk calls
                                                            numPointsToBeProcessed++;

                                                            // bulk point deletion
                                                            if (numPointsToBeProcessed > 0 && (numPointsToBeProcessed % numBulkPoints) == 0)
                                                            {
                                                                // Deletes the batch by name, using the row mapping
                                                                // for error lines.
                                                                cancelImport = ImportDeletePIPoints(importInfo, identity, listPtNames, dictPtRowMapping);
                                                                listPtNames.Clear();
                                                                listPtWebIDs.Clear();
                                                                unresolvedPoints.Clear();

                                                                // A cancel here ends the switch at once and, through
                                                                // stopImport, the row loop.
                                                                if (cancelImport)
                                                                {
                                                                    stopImport = true;
                                                                    break;
                                                                }
                                                            }

                                                            // Delete rows need only their name, so the remaining
                                                            // fields are skipped.
                                                            schemaLoaded = true;
                                                        }

                                                        break;
                                                    }
                                                // Identity and identity mapping rows are handled one
                                                // at a time, without batching.
                                                case AFIdentity.PIIdentity:
                                                case AFIdentity.PIIdentityMapping:
                                                    {
                                                        // some enumeration value exists but read all the following lines
                                                        CheckInPrevParent(importInfo, ref previousParent, null);

                                                        // Gathers every field of the row by heading,
                                                        // ignoring case.
                                                        Dictionary<string, string> dictNodeValues = new Dictionary<string, string>(StringComparer.OrdinalIgnoreCase);
                                                        do
                                                        {
                                                            dictNodeValues[importInfo.ReaderCurrentNodeName] = importInfo.ReadString();
                                                        }
                                                        while (!importInfo.ReaderAtObjectEnd(null) && importInfo.Read());

                                                        // "Name" is the column that names the identity and
                                                        // CSV_NEW_NAME_COL the column for a rename.
                                                        ImportPIIdentityOrMapping(importInfo, "Name", CSV_NEW_NAME_COL, dictNodeValues, lineIdentity);

                                                        break;
                                                    }
                                                // Rows with an identity that has no case here are
                                                // skipped whole.
                                                default:
                                                    schemaLoaded = true;
                                                    break;
                                            }

                                            // Leaves the row loop after a cancel from the point
                                            // handling.
                                            if (stopImport)
                                                break;
                                        }
                                        else
                                        {
                                            // bad row, does not have the field required for identification
                                            //  in this case it actually will lack required fields for PIPoints
                                            string msg = importInfo.ReaderGetAttribute("Name");
                                            // A row with an empty identity counts as a failed
                                            // object of unknown type.
                                            importInfo.IncrementImportedCounts(false, AFIdentity.Unknown);

                                            // Shows progress using the row's Name cell, which may
                                            // be null.
                                            AFProgressEventArgs e = new AFProgressEventArgs(AFProgressStatus.InProgress, AFIdentity.Unknown, Guid.Empty, AFSupport.FormatString(Properties.Resources.MSG_PROCESSING_SHORT, msg));
                                            importInfo.RaiseProgressEvent(this, e);
                                            // The handler may stop the import by setting
                                            // CancelNext.
                                            if (e.CancelNext)
                                                break;

                                            // Then reports the missing identity heading as an
                                            // error for this row; a true result stops the import.
                                            Exception ex = new InvalidOperationException(AFSupport.FormatString(Properties.Resources.ERR_REQUIRED_HEADING_NOT_FOUND, CSV_IDENTITY_COL));
                                            if (importInfo.RaiseProgressEvent(this, ex, importInfo.ReaderCurrentLineNumber, importInfo.ReaderCurrentPosition, true))
                                                break;

                                            schemaLoaded = true;
                                        }

                                        // Passes over the unread fields of a skipped row so the
                                        // next Read begins on a new row.
                                        if (schemaLoaded)
                                        {
                                            importInfo.ReaderSkip();
                                            schemaLoaded = false;
                                        }
                                    }

                                    // Commits the last enumeration set still open after the last
                                    // row.
                                    CheckInPrevParent(importInfo, ref previousParent, null);

                                    // The remaining partial batch is sent only if nothing asked to
                                    // cancel.
                                    if (!cancelImport)
                                    {
                                        if (!importInfo.DeleteOperation && (dictNodeInfo.Count > 0))
                                        {
                                            // The final batch uses the default point identity, not
                                            // the identity text of the last row.
                                            cancelImport = ImportAddOrModifyPoints(importInfo, defaultIdentity, dictNodeInfo, dictPtRowMapping, listPtWebIDs, listPtLoadedAttrs.ToArray(), unresolvedPoints, dictAttrsForPointClasses);
                                            dictNodeInfo.Clear();
                                            dictPtRowMapping.Clear();
                                            listPtNames.Clear();
                                            listPtWebIDs.Clear();
                                            listPtLoadedAttrs.Clear();
                                        }
                                        else if (importInfo.DeleteOperation && listPtWebIDs.Count > 0)
                                        {
                                            // Deletes the names left over after the last full
                                            // batch.
                                            cancelImport = ImportDeletePIPoints(importInfo, defaultIdentity, listPtNames, dictPtRowMapping);
                                            listPtNames.Clear();
                                            dictPtRowMapping.Clear();
                                        }
                                    }
                                }
                            }
                        }
                        catch (OperationCanceledException oce)
                        {
                            // A cancel with an inner exception is rethrown after the finally
                            // block; a bare cancel ends the import quietly.
                            if (oce.InnerException != null)
                                throw;
                        }
                        catch (Exception e)
                        {
                            // Any other exception, including the mode checks above, becomes an
                            // error event instead of reaching the caller.
                            importInfo.RaiseProgressEvent(this, e, true);
                        }
                        finally
                        {
                            // The reader is closed on every exit path once the import has begun.
                            importInfo.CloseReader();

                            // Errors take priority over a cancel, and a cancel over a clean
                            // finish, when choosing the final status.
                            if (importInfo.HasEventHandler)
                            {
                                string msg = string.Empty;

                                if (importInfo.ErrorCount > 0)
                                {
                                    if (importInfo.DeleteOperation)
                                        msg = Properties.Resources.MSG_IMPORT_DELETE_COMPLETE_WITH_ERRORS;
                                    else
                                        msg = Properties.Resources.MSG_ACTION_COMPLETE_WITH_ERRORS;
                                    // The final events use this server's identity and ID rather
                                    // than any imported object.
                                    AFProgressEventArgs e = new AFProgressEventArgs(AFProgressStatus.CompleteWithErrors, Identity, ID, msg);
                                    importInfo.RaiseProgressEvent(this, e);
                                }
                                else if (importInfo.Canceled)
                                {
                                    if (importInfo.DeleteOperation)
                                        msg = Properties.Resources.MSG_IMPORT_DELETE_CANCELED;
                                    else
                                        msg = Properties.Resources.MSG_ACTION_CANCELED;
                                    AFProgressEventArgs e = new AFProgressEventArgs(AFProgressStatus.Canceled, Identity, ID, msg);
                                    importInfo.RaiseProgressEvent(this, e);
                                }
                                else
                                {
                                    if (importInfo.DeleteOperation)
                                        msg = Properties.Resources.MSG_IMPORT_DELETE_COMPLETE;
                                    else
                                        msg = Properties.Resources.MSG_ACTION_COMPLETE;
                                    AFProgressEventArgs e = new AFProgressEventArgs(AFProgressStatus.Complete, Identity, ID, msg);
                                    importInfo.RaiseProgressEvent(this, e);
                                }
                            }

                            // Releases the events queued since InitEventItems, paired with the
                            // flag it returned.
                            EventQueue.RaiseEventItems(initialized);
                        }
                    }
                }
            }
            // On any exception caught above, this is still the count reached before it.
            return numObjectsCreatedChanged;
        }

        
        /// <summary>
        /// Converts one field into a typed value in values and adds its name to
        /// attributeNamesToLoad; the text comes from the reader, or from column when one is given.
        /// Names missing from validAttrs change nothing and read nothing.
        /// </summary>
        private static void ResolvePiPointTypes(
            IDictionary<string, AttrTypeInfo> validAttrs,
            ref string[] attributeNamesToLoad,
            Dictionary<string, object> values,
            string nodeName = "",
            bool ignoreEmptyValue = false,
            AFImportInfo importInfo = null,
            UnresolvedColumn column = null,
            bool isNewTagCol = false)
        {
            // A captured column replaces the node name and empty rule given by the caller.
            if (column != null)
            {
                nodeName = column.nodeName;
                ignoreEmptyValue = column.ignoreEmptyValue;
            }

            // A null map or an unknown name leaves values and the name array untouched.
            if (validAttrs != null && validAttrs.ContainsKey(nodeName))
            {
                List<string> attrNames = attributeNamesToLoad.ToList();

                AttrTypeInfo info = validAttrs[nodeName];

                // A caller's true cannot be lowered, while false takes the attribute's own rule
                // from its type.
                if (ignoreEmptyValue == false)
                    ignoreEmptyValue = info.ignoreEmptyValue;

                // Only string attributes passed with false reach the else branch, since every
                // other type and newtag always ignore empties.
                if (ignoreEmptyValue)
                {
                    // With no column, importInfo must be non-null because the value is read from
                    // it.
                    string val = (column != null) ? column.nodeValue : importInfo.ReadString();

                    // Empty cells are neither stored nor added to the name list.
                    if (string.IsNullOrEmpty(val) == false)
                    {
                        // For example "1,234.5" under en-US becomes 1234.5f, while "abc" fails to
                        // parse and is kept as text.
                        if (info.tc == TypeCode.Single)
                        {
                            float floatVal;

                            // Unparsable numbers are stored as text. Parsing uses the import
                            // culture, falling back to the current culture when none is known.
                            if (float.TryParse(val, NumberStyles.Float | NumberStyles.AllowThousands, importInfo?.Culture ?? CultureInfo.CurrentCulture, out floatVal))
                            {
                                values[nodeName] = floatVal;
                            }
                            else
                            {
                                values[nodeName] = val;
                            }
                        }
                        else if (info.tc == TypeCode.Double)
                        {
                            double doubleVal;

                            // Same rule as Single, parsed as double.
                            if (double.TryParse(val, NumberStyles.Float | NumberStyles.AllowThousands, importInfo?.Culture ?? CultureInfo.CurrentCulture, out doubleVal))
                            {
                                values[nodeName] = doubleVal;
                            }
                            else
                            {
                                values[nodeName] = val;
                            }
                        }
                        else if (isNewTagCol)
                        {
                            // Whitespace-only renames are dropped and others are trimmed, e.g. "
                            // P2 " becomes "P2".
                            if (string.IsNullOrWhiteSpace(val) == false)
                                values[nodeName] = val.Trim();
                        }
                        else
                            values[nodeName] = val;

                        // Keeps each attribute name only once in the list, however many fields set
                        // it.
                        if (!attrNames.Contains(nodeName))
                        {
                            attrNames.Add(nodeName);
                        }
                    }
                }
                else
                {
                    // Stored as raw text even when empty, so an empty cell writes "" to a string
                    // attribute.
                    values[nodeName] = (column != null) ? column.nodeValue : importInfo.ReadString();

                    if (!attrNames.Contains(nodeName))
                    {
                        attrNames.Add(nodeName);
                    }
                }

                // The caller gets a new array whenever the name was found in the map.
                attributeNamesToLoad = attrNames.ToArray();
            }
        }
        
        /// <summary>
        /// Commits previousParent when work moves to a different object, then makes parent the open
        /// one; the same object, or two nulls, does nothing.
        /// </summary>
        private void CheckInPrevParent(AFImportInfo importInfo, ref IAFTransactable previousParent, IAFTransactable parent)
        {
            bool freeTransaction = false;
            try
            {
                // check the value in now
                if (previousParent != parent)
                {
                    // A full check-in is done only with AutoCheckIn or in delete mode; otherwise
                    // the changes are only applied and the object stays checked out.
                    if (importInfo.AutoCheckIn || importInfo.DeleteOperation)
                    {
                        freeTransaction = true;
                        // freeTransaction is set first so a failed check-in can be undone below.
                        previousParent.CheckIn();
                    }
                    else
                    {
                        // Applies the changes without a check-in, leaving them open for a later
                        // one.
                        previousParent.ApplyChanges();
                    }

                    // Reached only after a good commit, so on failure previousParent still holds
                    // the old object.
                    previousParent = parent;
                }
            }
            catch (Exception ex)
            {
                // Exceptions that pass this test are reported as progress errors.
                if (AFImportInfo.IsCatchableException(ex))
                {
                    // Only a failed check-in releases the checkout; a failed apply leaves the
                    // object as it was.
                    if (freeTransaction)
                        previousParent.UndoCheckOut(false);
                    importInfo.RaiseProgressEvent(this, ex, true);
                }
            }
        }

        /// <summary>
        /// Creates a new child object while importing.
        /// </summary>
        /// <remarks>
        /// Enumeration sets are added to the <c>StateSets</c> collection; all other
        /// identities are handled by the base class.
        /// </remarks>
        /// <returns>
        /// Returns the created child object.
        /// </returns>
        /// <param name="importInfo">
        /// Information about the object being imported.
        /// </param>
        /// <param name="identity">
        /// Identity of the object being imported.
        /// </param>
        /// <param name="childName">
        /// Name of the object being imported.
        /// </param>
        /// <param name="childID">
        /// ID of the object being imported.
        /// </param>
        /// <param name="nodeValues">
        /// Dictionary of values read from the import file.
        /// </param>
        internal override AFObject ImportNodeAdd(AFImportInfo importInfo, AFIdentity identity, string childName, Guid childID, IDictionary nodeValues)
        {
            // handling enumeration sets for PI points
            if (identity == AFIdentity.EnumerationSet)
            {
                return this.StateSets.Add(childName);
            }

            // fall back implementation
            return base.ImportNodeAdd(importInfo, identity, childName, childID, nodeValues);
        }
        /// <summary>
        /// Reports one exception as a progress event, or each inner exception of an
        /// AggregateException, and returns true when the handler asks to cancel; null input returns
        /// false.
        /// </summary>
        private static bool HandleImportException(AFImportInfo importInfo, object sender, int lineNumber, Exception ex)
        {
            bool cancelImport = false;
            if (importInfo != null && ex != null)
            {
                // Headings let an argument error point at the column it names.
                string[] headings = importInfo.ReaderGetHeadings();

                AggregateException ae = ex as AggregateException;
                // An aggregate with no inner exceptions is reported as itself in the else branch.
                if (ae != null && ae.InnerExceptions != null && ae.InnerExceptions.Count > 0)
                {
                    foreach (Exception innerEx in ae.InnerExceptions)
                    {
                        if (innerEx != null)
                        {
                            // Each inner exception gets its own column, or the reader's position
                            // when none matches.
                            int column = resolveColumnNumber(importInfo.ReaderCurrentPosition, headings, innerEx);
                            cancelImport = importInfo.RaiseProgressEvent(sender, innerEx, lineNumber, column, true);
                            // Stops at the first inner exception whose report cancels, and the
                            // rest are not reported.
                            if (cancelImport == true)
                                break;
                        }
                    }
                }
                else
                {
                    // Single exceptions are reported against the column their argument names, if
                    // any.
                    int column = resolveColumnNumber(importInfo.ReaderCurrentPosition, headings, ex);
                    cancelImport = importInfo.RaiseProgressEvent(sender, ex, lineNumber, column, true);
                }
            }
            return cancelImport;
        }
        /// <summary>
        /// Finds the 1-based column whose heading equals an ArgumentException's ParamName, ignoring
        /// case, e.g. headings {"Name","Span","Zero"} with ParamName "zero" give 3; otherwise the
        /// given default is returned.
        /// </summary>
        private static int resolveColumnNumber(int defaultColumnNumber, string[] headings, Exception ex)
        {
            // The default applies to non-argument exceptions, null headings and names with no
            // match.
            int resolvedColumn = defaultColumnNumber;

            if (ex != null)
            {
                ArgumentException ax = ex as ArgumentException;
                if(ax != null && headings != null)
                {
                    // The first match wins when two headings differ only in case.
                    for (int i = 0 ; i < headings.Length ; ++i)
                    {
                        if (string.Equals(ax.ParamName, headings[i], StringComparison.OrdinalIgnoreCase))
                        {
                            resolvedColumn = i+1; //column # is 1-based
                            break;
                        }
                    }
                }
            }

            // The result is passed to RaiseProgressEvent as the column of the error.
            return resolvedColumn;
        }
        #endregion
    }
}
