/*
 * Exports the contents of a PI server to CSV: PI points, state sets (enumeration sets), PI
 * identities and identity mappings. InternalExportCsv first normalizes its input. A null input
 * becomes this server. A non-empty string is read as CSV, either as text or as a file path, into
 * AFCsvReader instances. It then calls PrepForExport, which checks the export mode flags, fills an
 * AFExportInfo and its per-type export lists, and reports an AFIdentity that selects the column
 * set. The caller's headings and the required headings are merged into one ordered header. Records
 * are then written either row by row from the CSV input or from the built lists, and a completion
 * progress event may be raised.
 */
using Microsoft.VisualBasic.FileIO;
using OSIsoft.AF.Properties;
using OSIsoft.AF.Support;
using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Runtime.Serialization;

namespace OSIsoft.AF.PI
{
    #region PIServer Class > AFObject Class > ... > MarshalByRefObject
    public sealed partial class PIServer : AFObject, IAFNamedObject, OSIsoft.AF.Time.IAFTimeSource, IAFChangedEvent, ISerializable, IPIPersist, IComparable<PIServer>, IEquatable<PIServer>, OSIsoft.AF.Data.IBulkAnnotationSource
    {
        #region Export Private Methods

        /// <summary>
        /// Prepare to export from the server level of the object model
        /// </summary>
        private void PrepForExport(object exportObject, IList<Object> objContexts, ref PIExportMode exportMode, bool useXML, Object writer, EventHandler<AFProgressEventArgs> eventHandler, CultureInfo culture, out OSIsoft.AF.Support.AFExportInfo exportInfo, out AFIdentity itemIdentity, out string itemIdentityString, out string exportedTypeString)
        {
            // A null export object means the whole server is exported, so the server branch below
            // handles it.
            if (null == exportObject)
                exportObject = this;

            // These defaults remain when the export object is an AFCsvReader, because it matches
            // none of the type branches; the identity then stays Unknown.
            itemIdentity = AFIdentity.Unknown;
            itemIdentityString = null;
            exportedTypeString = null;

            // build export state
            exportInfo = new OSIsoft.AF.Support.AFExportInfo(exportMode, useXML, writer, eventHandler, AF.Time.AFTime.MinValue, AF.Time.AFTime.MaxValue);

            if (null != exportInfo)
            {
                // set culture
                if (null != culture)
                    exportInfo.Culture = culture;

                // The mode flags are checked before any list is built, so an invalid combination
                // throws without reading server objects. IncludeCSVSelected requires UseCSV,
                // AllReferences and NoReferences exclude each other, and ChangesOnly is rejected
                // outright.
                if (exportInfo.IncludeCSVSelected && !exportInfo.UseCSV)
                    throw new ArgumentException(Resources.ERR_MUST_SET_USECSV_WITH_INCLUDECSVSELECTED, "exportMode");
                if (exportInfo.AllReferences && exportInfo.NoReferences)
                    throw new ArgumentException(Resources.ERR_CANNOT_SET_ALLREFERENCES_AND_NOREFERENCES, "exportMode");
                if (exportInfo.ChangesOnly)
                    throw new NotImplementedException(Resources.ERR_EXPORT_CHANGE_NOT_IMPLEMENTED);

                // Reports the runtime type name of the input. After string input has been replaced
                // by its reader, this is the reader's type name rather than String.
                exportedTypeString = exportObject.GetType().Name;

                // check for export server object
                if (exportObject is PIServer)
                {
                    // For a server export the export object is the server itself, and its own
                    // Identity drives the column choice in InternalExportCsv.
                    AFObject server = (exportObject) as AFObject;
                    exportInfo.ExportObject = server;
                    itemIdentity = server.Identity;
                    itemIdentityString = itemIdentity.ToString();

                    // set the list of object contexts to be processed
                    if (null == objContexts || objContexts.Contains(typeof(PIPoint)))
                    {
                        // A null objContexts selects every category below; otherwise a category is
                        // built only when its type is listed. The "*" mask asks FindPIPoints for
                        // every point on this server.
                        IEnumerable<PIPoint> PIPoints = PIPoint.FindPIPoints(this, "*");

                        if (null != PIPoints)
                        {
                            // build the list
                            PIPoint.ExportBuildList(exportInfo, PIPoints);
                        }
                    }
                    // State sets are included when either the set type or the value type is
                    // listed, so asking for values alone still exports whole sets.
                    if (null == objContexts || objContexts.Contains(typeof(OSIsoft.AF.Asset.AFEnumerationSet)) || objContexts.Contains(typeof(OSIsoft.AF.Asset.AFEnumerationValue)))
                    {
                        // Each state set is added as an AFEnumerationSet to the export list, which
                        // the final loop of InternalExportCsv writes by type name.
                        PIStateSets plist = this.StateSets;

                        foreach (OSIsoft.AF.Asset.AFEnumerationSet enumSet in plist)
                        {
                            exportInfo.AddToExportList(enumSet);
                        }
                    }
                    if (null == objContexts || objContexts.Contains(typeof(PIIdentity)))
                    {
                        PIIdentity.ExportBuildList(exportInfo, Identities);
                    }
                    if (null == objContexts || objContexts.Contains(typeof(PIIdentityMapping)))
                    {
                        PIIdentityMapping.ExportBuildList(exportInfo, IdentityMappings);
                    }
                }
                else if (exportObject is PIPoint)
                {
                    // For single objects and lists the export object stays this server, while the
                    // identity names the kind of item being exported so that the matching columns
                    // are chosen later.
                    exportInfo.ExportObject = this;
                    itemIdentity = AFIdentity.PIPoint;
                    itemIdentityString = itemIdentity.ToString();
                    (exportObject as PIPoint).ExportBuildList(exportInfo);
                }
                else if (exportObject is IList<PIPoint>)
                {
                    // This branch is tested before the IEnumerable branches, and the single-point
                    // test comes first, so a list of points takes the list path.
                    IList<PIPoint> PIPointList = exportObject as IList<PIPoint>;
                    exportInfo.ExportObject = this;
                    itemIdentity = AFIdentity.PIPoint;
                    itemIdentityString = itemIdentity.ToString();
                    PIPoint.ExportBuildList(exportInfo, PIPointList);
                }
                else if (exportObject is OSIsoft.AF.Asset.AFEnumerationSet)
                {
                    exportInfo.ExportObject = this;
                    itemIdentity = AFIdentity.EnumerationSet;
                    itemIdentityString = itemIdentity.ToString();
                    exportInfo.AddToExportList(exportObject as OSIsoft.AF.Asset.AFEnumerationSet);
                }
                else if (exportObject is IEnumerable<OSIsoft.AF.Asset.AFEnumerationSet>)
                {
                    // The sets are enumerated here once, and each set is added separately to the
                    // export list.
                    IEnumerable<OSIsoft.AF.Asset.AFEnumerationSet> sets = exportObject as IEnumerable<OSIsoft.AF.Asset.AFEnumerationSet>;
                    exportInfo.ExportObject = this;
                    itemIdentity = AFIdentity.EnumerationSet;
                    itemIdentityString = itemIdentity.ToString();

                    foreach (OSIsoft.AF.Asset.AFEnumerationSet set in sets)
                    {
                        exportInfo.AddToExportList(set);
                    }
                }
                else if (exportObject is PIIdentity)
                {
                    // A single identity builds its own export entry, while the list branch below
                    // goes through the static builder.
                    exportInfo.ExportObject = this;
                    itemIdentity = AFIdentity.PIIdentity;
                    itemIdentityString = itemIdentity.ToString();
                    (exportObject as PIIdentity).ExportBuildList(exportInfo);
                }
                else if (exportObject is IEnumerable<PIIdentity>)
                {
                    // Any sequence of identities is accepted here, not only IList, and goes
                    // through the same static builder that the server branch uses.
                    IEnumerable<PIIdentity> piidentityList = exportObject as IEnumerable<PIIdentity>;
                    exportInfo.ExportObject = this;
                    itemIdentity = AFIdentity.PIIdentity;
                    itemIdentityString = itemIdentity.ToString();
                    PIIdentity.ExportBuildList(exportInfo, piidentityList);
                }
                else if (exportObject is PIIdentityMapping)
                {
                    // Identity mappings follow the same pattern as identities: a single mapping
                    // builds its own entry, and a sequence uses the static builder.
                    exportInfo.ExportObject = this;
                    itemIdentity = AFIdentity.PIIdentityMapping;
                    itemIdentityString = itemIdentity.ToString();
                    (exportObject as PIIdentityMapping).ExportBuildList(exportInfo);
                }
                else if (exportObject is IEnumerable<PIIdentityMapping>)
                {
                    IEnumerable<PIIdentityMapping> piidentitymappingList = exportObject as IEnumerable<PIIdentityMapping>;
                    exportInfo.ExportObject = this;
                    itemIdentity = AFIdentity.PIIdentityMapping;
                    itemIdentityString = itemIdentity.ToString();
                    PIIdentityMapping.ExportBuildList(exportInfo, piidentitymappingList);
                }
                else if (null == exportObject || !(exportInfo.UseCSV && exportObject is AFCsvReader))
                {
                    // Reached only for unrecognized types. An AFCsvReader passes only when UseCSV
                    // is set, and null cannot arrive here because it was replaced by this server
                    // above.
                    throw new ArgumentException(Resources.ERR_EXPORTOBJECT_NOT_RECOGNIZED, "exportObject");
                }
            }
         }

        /// <summary>
        /// Implement the export to object or file logic
        /// </summary>
        private void InternalExportCsv(object exportObject, AFCsvWriter writer, IList<object> objContexts, IList<string> columnHeaders, PIExportMode exportMode, CultureInfo culture, EventHandler<AFProgressEventArgs> eventHandler)
        {
            // Same default as in PrepForExport: no export object means the whole server.
            if (null == exportObject)
                exportObject = this;

            string exportedTypeString = null;

            // This stays Unknown until PrepForExport sets it, so the early-return progress event
            // below reports Unknown.
            AFIdentity itemIdentity = AFIdentity.Unknown;
            string itemIdentityString = null;

            OSIsoft.AF.Support.AFExportInfo exportInfo = null;
            // Both objects wrap readers over the same CSV source. exportCSVSelectedReader drives
            // the row-by-row export, while importReader is closed before records are written.
            OSIsoft.AF.Support.AFImportInfo exportCSVSelectedReader = null, importReader = null;

            // An empty lock id is passed in every progress event raised here.
            Guid aflock = Guid.Empty;

            // always include default values
            exportMode |= PIExportMode.DefaultValues;

            // check for csv exportObject string input
            AFCsvReader reader = null;
            // When set, this flag moves both the header choice and the record writing onto the
            // CSV-driven path.
            bool isExportObjectCSVString = false;
            {
                // Only non-empty strings are treated as CSV input; any other object goes to
                // PrepForExport unchanged.
                string csvImportString = exportObject as string;
                if (!string.IsNullOrEmpty(csvImportString))
                {
                    // Two parsers are opened over the same source, so each reader keeps its own
                    // read position.
                    TextFieldParser importTFP = null;
                    TextFieldParser csvselectedforlistTFP = null;
                    isExportObjectCSVString = true;

                    // A string holding a line break, or one that names no existing file, is treated
                    // as CSV text and read from memory; any other non-empty string is opened as a
                    // file path.
                    if (csvImportString.Contains("\n") || !File.Exists(csvImportString))
                    {
                        // Each parser gets its own StringReader over the same text, so both start
                        // at the first line.
                        importTFP = new TextFieldParser(new StringReader(csvImportString));                                                
                        csvselectedforlistTFP = new TextFieldParser(new StringReader(csvImportString));                        
                    }
                    else
                    {
                        // A single-line string that names an existing file is opened as that file.
                        importTFP = new TextFieldParser(csvImportString);
                        // Both parsers open the named file independently.
                        csvselectedforlistTFP = new TextFieldParser(csvImportString);
                    }

                    if (null != importTFP)
                    {
                        // The culture is passed through to the reader for parsing values.
                        reader = AF.Support.AFCsvReader.Create(importTFP, culture);

                        if (null != reader)
                        {
                            // The heading row of the CSV replaces any column headers the caller
                            // passed in.
                            columnHeaders = reader.Headings;
                            if (null != columnHeaders)
                            {
                                // verify that the CSV Columns contains OBJECTTYPE and not DONOTEXPORT since that is the minimum required
                                VerifyRequiredColumns(columnHeaders);
                            }

                            // The reader replaces the string, so PrepForExport accepts it through
                            // its AFCsvReader rule and leaves the identity Unknown.
                            exportObject = reader;

                            // The import info wraps the reader in AutoCheckIn mode, with no writer
                            // and the caller's progress handler.
                            exportCSVSelectedReader = new OSIsoft.AF.Support.AFImportInfo(
                                PIImportMode.AutoCheckIn, false, null, reader, eventHandler);

                            // If CSV header line has no records then there is nothing to export, 
                            // return here
                            if (columnHeaders == null &&
                                exportCSVSelectedReader != null && exportCSVSelectedReader.HasEventHandler)
                            {
                                // show the complete progress status
                                exportCSVSelectedReader.RaiseProgressEvent(this, new AFProgressEventArgs(AFProgressStatus.Complete, itemIdentity, aflock, Resources.MSG_ACTION_COMPLETE));

                                // This early return happens only when there are no headings and a
                                // handler is attached. Without a handler, the method continues.
                                return;
                            }
                        }
                    }

                    if (null != csvselectedforlistTFP)
                    {
                        // A second reader over the same data, created with the same culture.
                        AF.Support.AFCsvReader readerForCSVSelectedPIPoints = AF.Support.AFCsvReader.Create(csvselectedforlistTFP, culture);
                        
                        if (null != readerForCSVSelectedPIPoints)
                        {
                            // This import info is built only to be closed later; records are read
                            // through exportCSVSelectedReader.
                            importReader = new OSIsoft.AF.Support.AFImportInfo(
                                PIImportMode.AutoCheckIn, false, null, 
                                readerForCSVSelectedPIPoints, eventHandler);
                        }
                    }
                }
            }

            // build the export information and list to use
            PrepForExport(exportObject, objContexts, ref exportMode, false, writer, eventHandler, culture,
                out exportInfo, out itemIdentity, out itemIdentityString, out exportedTypeString);

            // set the known Object types to export
            if (objContexts == null)
            {
                // With no contexts, only enumeration set and enumeration value types go to the
                // final type loop. Points, identities and mappings are written from their own
                // lists whatever this holds.
                exportInfo.ObjectTypesToExport = new Type[] {
                    typeof(OSIsoft.AF.Asset.AFEnumerationSet),
                    typeof(OSIsoft.AF.Asset.AFEnumerationValue)
                };
            }
            else
            {
                // Entries in objContexts that are not Type instances are skipped without error.
                List<Type> objectTypes = new List<Type>();
                foreach (Object add in objContexts)
                {
                    Type aType = add as Type;
                    if (null != aType)
                        objectTypes.Add(aType);
                }

                // The filtered type list tells the final loop which entries of the export list to
                // write.
                exportInfo.ObjectTypesToExport = objectTypes;
            }

            // ptCSVColumns are the default columns used when no headings were given. reqCSVColumns
            // must appear in every header. legacyreqCSVColumns replace the required set for
            // headers that use 'tag'.
            AFCsvColumns ptCSVColumns = null, reqCSVColumns = null, legacyreqCSVColumns = null;


            // build the CSV Header
            if (isExportObjectCSVString)
            {
                // The CSV path always uses point columns and skips the switch below, which would
                // otherwise throw on the Unknown identity. Line numbers start at 1, and automatic
                // incrementing is turned off.
                reqCSVColumns = PIPoint.GetRequiredCsvColumns();
                legacyreqCSVColumns = PIPoint.GetLegacyRequiredCsvColumns();
                exportInfo.AutoIncrementLineNumbers = false;
                exportInfo.LineNumber = 1;
            }
            else
            {                
                // build the primary list of CSV columns                
                switch (itemIdentity)
                {
                    case AFIdentity.EnumerationSet:
                        // Enumeration sets use the general AFObject required columns; the default
                        // set columns are built only when no headings were given.
                        reqCSVColumns = AFObject.GetRequiredCsvColumns(true);
                        if (null == columnHeaders)
                        {
                            ptCSVColumns = AF.Asset.AFEnumerationSet.GetCsvColumns(null, true);
                        }
                        break;
                    case AFIdentity.PIPoint:
                        // Points have both a current and a legacy required set. Default columns
                        // are the point columns plus the point class columns for the requested
                        // contexts.
                        reqCSVColumns = PIPoint.GetRequiredCsvColumns();
                        legacyreqCSVColumns = PIPoint.GetLegacyRequiredCsvColumns();
                        if (null == columnHeaders)
                        {
                            ptCSVColumns = PIPoint.GetCsvColumns(false);
                            if(ptCSVColumns != null)
                                ptCSVColumns.AddRange(GetPtClassCsvColumns(objContexts, false));

                        }
                        break;
                    case AFIdentity.PIIdentity:
                        // Identities use their own required columns, and default columns are built
                        // only without caller headings.
                        reqCSVColumns = PIIdentity.GetRequiredCsvColumns();
                        if (null == columnHeaders)
                        {
                            ptCSVColumns = PIIdentity.GetCsvColumns(null);
                        }
                        break;
                    case AFIdentity.PIIdentityMapping:
                        // Identity mappings follow the same pattern as identities.
                        reqCSVColumns = PIIdentityMapping.GetRequiredCsvColumns();
                        if (null == columnHeaders)
                        {
                            ptCSVColumns = PIIdentityMapping.GetCsvColumns();
                        }
                        break;
                    case AFIdentity.PIServer:
                        // A whole-server export uses the point required columns. Its defaults join
                        // the column sets in this order: points, point classes, enumeration sets,
                        // identities, then mappings.
                        reqCSVColumns = PIPoint.GetRequiredCsvColumns();
                        legacyreqCSVColumns = PIPoint.GetLegacyRequiredCsvColumns();
                        if (null == columnHeaders)
                        {
                          ptCSVColumns = PIPoint.GetCsvColumns(false);
                        if(ptCSVColumns != null)
                          ptCSVColumns.AddRange(GetPtClassCsvColumns(objContexts, false));

                          if (null != ptCSVColumns)
                          {
                              ptCSVColumns.AddRange(AF.Asset.AFEnumerationSet.GetCsvColumns(null, true));
                              ptCSVColumns.AddRange(PIIdentity.GetCsvColumns(null));                                  
                              ptCSVColumns.AddRange(PIIdentityMapping.GetCsvColumns());
                          }                         
                        }
                        break;
                    default:
                        // Any other identity, including Unknown outside the CSV path, cannot be
                        // exported to CSV.
                        throw new ArgumentException(AFSupport.FormatString(Resources.ERR_CSV_EXPORT_OF_OBJECT_TYPE_NOT_SUPPORTED, AFEnumConverter.ConvertToString(itemIdentity)));
                }
            }

            // Without required columns nothing is written, and no completion event is raised.
            if (reqCSVColumns != null)
            {
                // Set only by the CSV-driven export. When true, it suppresses the completion event
                // at the end.
                bool isPIPointsExported = false;

                // These are the required headings that must end up in the final header. Matched
                // entries are removed from this list as the merge proceeds.
                IList<string> exportHeadings = reqCSVColumns.Headers;
                if (null != exportHeadings)
                {
                    // NOTE: We need to create this list here because if we don't and instead just call
                    //       exportHeadings.AddRange(columnHeaders) we will destroy the headings list 
                    //       required to tell PIPoint.Export which attributes to export.
                    List<string> listORdeder = new List<string>();
                    // listORdeder collects the final column order that is written as the header.
                    if (listORdeder != null)
                    {
                        // When the caller gave no headings, the default columns chosen above stand
                        // in for them.
                        if (null == columnHeaders && null != ptCSVColumns)
                        {
                            columnHeaders = ptCSVColumns.Headers;
                        }

                        if (null == columnHeaders)
                        {
                            // With no headings at all, the header is just the required columns in
                            // their own order.
                            listORdeder.AddRange(exportHeadings);
                            exportHeadings.Clear();
                        }
                        else
                        {
                            // headers with 'tag' but without 'Name' use the legacy required columns
                            if (columnHeaders.Contains("tag", StringComparer.OrdinalIgnoreCase) && !columnHeaders.Contains("Name", StringComparer.OrdinalIgnoreCase))
                            {  
                                // A header that names 'tag' but not 'Name', compared
                                // case-insensitively, is treated as legacy point input.
                                exportHeadings = legacyreqCSVColumns.Headers;
                            }
                            // The merge runs only when there are required headings to place.
                            if (exportHeadings.Count > 0)
                            {
                                // handle the CSVSelected column logic
                                if (isExportObjectCSVString && !columnHeaders.Contains(CSV_SELECTED_COL, StringComparer.OrdinalIgnoreCase)
                                    && !columnHeaders.Contains(CSV_SELECTED_COL_WITHSPACE, StringComparer.OrdinalIgnoreCase)
                                       && !columnHeaders.Contains(CSV_SELECTED_COL_SHORT, StringComparer.OrdinalIgnoreCase)
                                       && !columnHeaders.Contains(CSV_SELECTED_COL_SHORT_WITHSPACE, StringComparer.OrdinalIgnoreCase))
                                {
                                    // remove this column if no object selected column is not required or not specified                                    
                                    exportHeadings.Remove(CSV_SELECTED_COL);
                                    // On CSV input whose header has none of the Selected column
                                    // variants, every variant is dropped from the required set, so
                                    // no Selected column is added.
                                    exportHeadings.Remove(CSV_SELECTED_COL_WITHSPACE);
                                    exportHeadings.Remove(CSV_SELECTED_COL_SHORT);
                                    exportHeadings.Remove(CSV_SELECTED_COL_SHORT_WITHSPACE);
                                }
                                else
                                {
                                    // need to add it into ExportHeadings                                    
                                    string firstHeader = exportHeadings[0];
                                    if (!string.IsNullOrEmpty(firstHeader))
                                    {
                                        if (AFCsvColumn.StringIsVariantOfSelectedX(columnHeaders[0]))
                                            listORdeder.Add(columnHeaders[0]);              // keep the original header when a variant is specified
                                        else
                                            listORdeder.Add(firstHeader);
                                        exportHeadings.Remove(firstHeader);
                                    }
                                }

                                // Caller headings follow in their own order and duplicates are
                                // skipped. Empty headings become blank columns, which keeps column
                                // positions aligned.
                                foreach (string columnHeader in columnHeaders)
                                {
                                    if (string.IsNullOrEmpty(columnHeader))
                                    {
                                        listORdeder.Add(string.Empty);
                                    }
                                    else
                                    {
                                        if (!listORdeder.Contains(columnHeader))
                                        {
                                            listORdeder.Add(columnHeader);
                                            if (exportHeadings.Contains(columnHeader))
                                            {
                                                // Removing a matched required heading prevents it
                                                // from being added again at the end. For example,
                                                // with required ["Name","Type"] and caller
                                                // ["Type","Zero"] on non-CSV input, where "Type" is
                                                // not a Selected variant, the header becomes
                                                // ["Name","Type","Zero"].
                                                exportHeadings.Remove(columnHeader);
                                            }
                                        }
                                    }
                                }

                                if (exportHeadings.Count > 0)
                                {
                                    // Required headings the caller did not list are appended at
                                    // the end, so every required column appears.
                                    listORdeder.AddRange(exportHeadings);
                                    exportHeadings.Clear();
                                }
                            }
                        }

                        // add the specified or hardcoded CSV column headings
                        foreach (object val in listORdeder)
                        {
                            // Null entries are skipped, and the others are written by their string
                            // form.
                            if (null != val)
                            {
                                string valstr = val.ToString();

                                // when exporting PIPoints, 'Description' must be mapped to 'descriptor' for the PIPoint attribute map to work
                                if ((itemIdentity == AFIdentity.PIServer && exportInfo.PIPointExportList != null) || itemIdentity == AFIdentity.PIPoint)
                                {
                                    if (valstr.Equals("Description", StringComparison.OrdinalIgnoreCase))
                                    {
                                        exportInfo.ExportAddMappedHeading(valstr, "descriptor");
                                        continue;
                                    }
                                }
                                exportInfo.ExportAddHeading(valstr);  
                            }
                        }

                        // finish the CSV header line
                        exportInfo.ExportFinishHeader(false);

                        // now write the records in the appropriate CSV formats based upon the attributes specified

                        if (isExportObjectCSVString && exportCSVSelectedReader != null)
                        {
                            // The second reader is not used for writing, so it is closed before
                            // the CSV-driven export starts.
                            if (null != importReader)
                            {
                                importReader.CloseReader();
                                importReader = null;
                            }

                            // Records are produced by walking the CSV rows; the return value
                            // decides whether the completion event is raised below.
                            isPIPointsExported = InternalExportToCSVUsingCSVList(exportCSVSelectedReader, exportInfo);


                            // The driving reader is closed once the row-by-row export returns.
                            exportCSVSelectedReader.CloseReader();
                        }
                        else
                        {
                            // now handle export of PIPointExportList
                            PIPointList pplist = exportInfo.PIPointExportList;
                            if (null != pplist)
                            {
                                // Points are exported in chunks of 200, so attributes are loaded
                                // and unloaded one chunk at a time.
                                PIPointList[] chunks = pplist.Chunkify(200);     // page the export to limit memory use
                                if (null != chunks)
                                {
                                    foreach (PIPointList pplmini in chunks)
                                    {
                                        if (null != pplmini)
                                        {
                                            bool dispose = false;
                                            // More headings than required means the caller asked
                                            // for extra attributes. Only the mapped headings are
                                            // loaded; for example, 5 headings against 3 required
                                            // triggers a load.
                                            if (exportInfo.ExportHeadings.Length > reqCSVColumns.Count)
                                            {
                                                // loading specific attributes list, is faster than loading all, do this if any attributes were specified to be exported
                                                try
                                                {
                                                   // dispose becomes true only if loading succeeds, so
                                                   // attributes are unloaded only after a successful
                                                   // load. After a failure, points are exported without
                                                   // preloading.
                                                   pplmini.LoadAttributes(exportInfo.MappedExportHeadings);
                                                   dispose = true;
                                                }
                                                catch (Exception)
                                                {
                                                    // ignore any attributes loading errors
                                                }
                                            }

                                            foreach (PIPoint pp in pplmini)
                                            {
                                                // Null entries in a chunk are skipped.
                                                if (pp != null)
                                                    pp.Export(exportInfo);
                                            }
                                            if (dispose)
                                                pplmini.UnloadAttributes(exportInfo.MappedExportHeadings);
                                        }
                                    }
                                }
                            }

                            // skip the PIIdentities that are excluded from export
                            List<PIIdentity> iList = exportInfo.PIIdentityExportList;
                            // Identities whose ID appears among the values of
                            // PIIdentitiesToExcludeOnExport are left out of the export, and each
                            // one is traced when informational tracing is enabled.
                            if (null != iList)
                            {
                                    Dictionary<string, long> dictionary = PIIdentitiesToExcludeOnExport;
                                    if (null != dictionary)
                                    {
                                        foreach (PIIdentity pid in iList)
                                        {
                                            // The match is made on ID against the dictionary's
                                            // values, not its keys.
                                            if (dictionary.ContainsValue(pid.ID))
                                            {
                                                if (OSIsoft.AF.Diagnostics.AFETWTraceProvider.IsEnabled(OSIsoft.AF.Diagnostics.AFETWTraceLevel.Informational, OSIsoft.AF.Diagnostics.AFETWTraceKeywords.Data))
                                                    OSIsoft.AF.Diagnostics.AFETWTrace.Write(OSIsoft.AF.Diagnostics.AFETWTrace.Append(OSIsoft.AF.Diagnostics.AFETWTrace.Append("PIServer.InternalExportCsv ignore a PIIdentity", pid.Name, "Name"), pid.ID, "ID"));
                                                continue;
                                            }
                                            else
                                                pid.Export(exportInfo);
                                        }
                                    }
                            }

                            // Identity mappings are written in list order with no exclusion step.
                            List<PIIdentityMapping> mappingList = exportInfo.PIIdentityMappingExportList;
                            if (null != mappingList)
                            {                                
                                foreach (PIIdentityMapping pidmap in mappingList)
                                {
                                    pidmap.Export(exportInfo);
                                }
                            }

                            // now write the Enumeration Sets, if requested
                            if (null != exportInfo.ObjectTypesToExport && null != exportInfo.ExportList && exportInfo.ObjectTypesToExport.Count > 0)
                            {
                                // Only types named in ObjectTypesToExport that also have an entry
                                // in the export list, keyed by type name, are written.
                                foreach (Type objType in exportInfo.ObjectTypesToExport)
                                {
                                    if (exportInfo.ExportList.Contains(objType.Name))
                                    {
                                        // An entry that is not an AFCollectionList of AFObject
                                        // gives null and is skipped.
                                        AFCollectionList<AFObject> values = exportInfo.ExportList[objType.Name] as AFCollectionList<AFObject>;
                                        if (null != values)
                                        {
                                            foreach (AFObject afobj in values)
                                            {
                                                afobj.Export(exportInfo);
                                            }
                                        }
                                    }
                                }
                            }
                        }
                    }
                }

                // The completion event is raised only when a handler is attached and the
                // CSV-driven export did not report points exported.
                if (exportInfo.HasEventHandler && !isPIPointsExported)
                {
                    // done
                    AFProgressEventArgs progress = new AFProgressEventArgs(AFProgressStatus.Complete, itemIdentity, aflock, Resources.MSG_ACTION_COMPLETE);
                    exportInfo.RaiseProgressEvent(this, progress);
                }
            }
        }
        #endregion
    }
    #endregion
}
