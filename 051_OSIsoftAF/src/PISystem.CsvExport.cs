/*
 * Exports AF objects, search results or the rows of an existing CSV source to CSV through an
 * AFCsvWriter. InternalExportCsv is the entry point: it turns a string argument into two CSV
 * readers, lets PrepForExport build the AFExportInfo and report the identity being exported, picks
 * required and default columns, writes one merged heading row, and then either walks the CSV rows
 * or exports objects, paging through element and event frame searches. Before rows are written,
 * the GetReferencedAttributeValues overloads decide from headings and export flags whether
 * referenced attribute values or transposed "|Name" columns are wanted. The
 * GetReferencedDataForExport overloads then gather those attributes into an event frame list and a
 * general list and fetch each with RetrieveReferencedDataToExport. UpdateExportObjectTypes widens
 * the exported types when notification headings need delivery formats or subscribers.
 */
using System;
using System.IO;
using System.Linq;
using System.Collections.Generic;
using System.Globalization;
using System.ComponentModel;
using System.Security.Cryptography;
using Microsoft.VisualBasic.FileIO;
using OSIsoft.AF.Asset;
using OSIsoft.AF.EventFrame;
using OSIsoft.AF.Modeling;
using OSIsoft.AF.Notification;
using OSIsoft.AF.PI;
using OSIsoft.AF.Properties;
using OSIsoft.AF.Support;
using OSIsoft.AF.Time;
using OSIsoft.AF.Data;
using OSIsoft.AF.Search;
using OSIsoft.AF.UnitsOfMeasure;

namespace OSIsoft.AF
{
    public sealed partial class PISystem : AFObject, IAFSecurable, IAFNamedObject, IAFObjectDescription, IAFTimeSource, IAFChangedEvent, IComparable<PISystem>, IEquatable<PISystem>, IDisposable, IAFObjectContext
    {
        #region Internal utility methods

        /// <summary>
        /// Internally used method that handles CSV export.
        /// </summary>
        /// <param name="exportObject">The object to export.</param>
        /// <param name="writer">The output CSV file.</param>
        /// <param name="objTypes">The types to export.</param>
        /// <param name="columnHeaders">Headings for the export file.</param>
        /// <param name="exportMode">The modes for this export.</param>
        /// <param name="culture">The culture to use.</param>
        /// <param name="startTime">The start time.</param>
        /// <param name="endTime">The end time.</param>
        /// <param name="eventHandler">The event handler.</param>
        private void InternalExportCsv(Object exportObject, AFCsvWriter writer, IList<Type> objTypes, IList<String> columnHeaders, PIExportMode exportMode, CultureInfo culture, Object startTime, object endTime, EventHandler<AFProgressEventArgs> eventHandler)
        {
            // ... exportObject = null is used for the PISystem Export method ...
            if (exportObject == null)
            {
                // A null exportObject makes this PISystem the export root, so the rest of the
                // method handles it like any other object passed in.
                exportObject = this;
            }

            // parse source file if a filename used ...
            String fileName = null;
            // These locals are filled by PrepForExport through out parameters. Their starting
            // values only reach output on the early return below, where the completion event
            // carries AFIdentity.Unknown and an empty span guid.
            AFIdentity fileIdentity = AFIdentity.Unknown;
            String fileHeadings = null;
            AFDatabase fileDatabase = null;
            AFExportInfo exportInfo = null;
            AFImportInfo importInfo = null;
            // Wraps a second reader over the same CSV source. It is used only by the preload pass
            // and is closed before the main row export.
            AFImportInfo importInfoReferenced = null;
            Guid exportSpanGuid = Guid.Empty;
            Guid notificationSpanGuid = Guid.Empty; // for notification rule cache
            // The mode for descendants starts at DefaultValues and takes only the flags copied
            // below, so a flag of exportMode not in that list is not passed on. It is later passed
            // by ref to PrepForExport, which may change it.
            PIExportMode exportModeForDecendents = PIExportMode.DefaultValues;

            // set child export mode ...
            exportModeForDecendents = exportModeForDecendents | (exportMode & PIExportMode.SimplifiedConfigStrings);
            exportModeForDecendents = exportModeForDecendents | (exportMode & PIExportMode.AppendUnitsOfMeasure);
            exportModeForDecendents = exportModeForDecendents | (exportMode & PIExportMode.ReferencedAttributeValues);
            exportModeForDecendents = exportModeForDecendents | (exportMode & PIExportMode.ReferencedTransposedValues);
            exportModeForDecendents = exportModeForDecendents | (exportMode & PIExportMode.UseMilliseconds);
            exportModeForDecendents = exportModeForDecendents | (exportMode & PIExportMode.UseServerTimeZone);
            exportModeForDecendents = exportModeForDecendents | (exportMode & PIExportMode.UseUtcTime);

            // parse source file ...
            AFCsvReader objReader = null;
            bool exportingFromCSVFile = false;
            // Only a string argument starts CSV-source handling. Any other object goes straight to
            // PrepForExport as passed.
            if (exportObject is String)
            {
                var fileLocation = exportObject as String;

                // An empty or null string skips parsing and stays as exportObject, so
                // PrepForExport receives the string itself.
                if (!String.IsNullOrEmpty(fileLocation))
                {
                    // we're exporting to CSV format from a CSV file ...
                    TextFieldParser parser = null;
                    TextFieldParser parserReferenced = null;
                    // Set before any parsing, so the CSV-source branch further down is taken even
                    // if AFCsvReader.Create returns null.
                    exportingFromCSVFile = true;
                    // Text with line breaks, or text that does not name an existing file, is parsed
                    // as CSV content. Otherwise the text is opened as a file path.
                    if (fileLocation.Contains("\n") || !File.Exists(fileLocation))
                    {
                        // string was passed in ...
                        parser = new TextFieldParser((TextReader)new StringReader(fileLocation));
                        // Two independent parsers are built over the same text because each
                        // TextFieldParser only reads forward: one serves the preload pass and the
                        // other the row export.
                        parserReferenced = new TextFieldParser((TextReader)new StringReader(fileLocation));
                    }
                    else
                    {
                        // file location was passed in ...
                        parser = new TextFieldParser(fileLocation);
                        // The file is opened twice, once per parser, for the same forward-only
                        // reason as the string case.
                        parserReferenced = new TextFieldParser(fileLocation);
                    }

                    if (parser != null)
                    {
                        // importInfo object for exporting
                        objReader = AFCsvReader.Create(parser, culture);
                        if (objReader != null)
                        {
                            // use the column headers ...
                            columnHeaders = objReader.Headings;

                            // VerifyRequiredColumns runs only when the source has a heading row; a
                            // source without one is handled just below.
                            if (objReader.Headings != null)
                            {
                                // check for Simplified CSV header ...
                                VerifyRequiredColumns(objReader.Headings);
                            }

                            // ... use the new AFCsvReader object as our object being exported ...
                            exportObject = objReader;

                            // uses same parameters as AFDatabase.CheckIn() ...
                            importInfo = new AFImportInfo(PIImportMode.AutoCheckIn, false, null, objReader, eventHandler);
                            // A source with no heading row has nothing to export. With a handler
                            // attached, a Complete event is raised and the method returns before
                            // anything is written. Without a handler the method carries on with
                            // the reader.
                            if (objReader.Headings == null && importInfo != null && importInfo.HasEventHandler)
                            {
                                // no data to export, but we need to indicate the operation is complete ...
                                importInfo.RaiseProgressEvent(this, new AFProgressEventArgs(AFProgressStatus.Complete, fileIdentity, exportSpanGuid, Resources.MSG_ACTION_COMPLETE));
                                return;
                            }
                        }
                    }

                    if (parserReferenced != null)
                    {
                        // The second reader gets its own AFImportInfo with the same check-in
                        // arguments, so the preload pass can read it to the end without moving the
                        // main reader.
                        AFCsvReader objReaderReferenced = AFCsvReader.Create(parserReferenced, culture);
                        if (objReaderReferenced != null)
                        {
                            importInfoReferenced = new AFImportInfo(PIImportMode.AutoCheckIn, false, null, objReaderReferenced, eventHandler);
                        }
                    }
                }
            }

            // determine our "parent" for exporting purposes ...
            PrepForExport(exportObject, ref exportModeForDecendents, false, writer, startTime, endTime, eventHandler, objTypes, culture, out exportInfo, out fileIdentity, out fileHeadings, out fileName, out fileDatabase, out exportSpanGuid, out notificationSpanGuid);
            // ... now see if object requires any fancy handling ...

            // ... these are used to force column headings if they were not passed in ...
            AFCsvColumns exportColumns = null;
            // requiredColumns holds headings that must appear in the output. exportColumns holds
            // the default heading set of the exported type and is filled only when the caller
            // supplied no headings.
            AFCsvColumns requiredColumns = null;

            // In CSV-source mode the identity switch is skipped. Each source row names its own
            // object type in the identity column, so no single type's default columns apply.
            if (exportingFromCSVFile)
            {
                // determine required CSV columns ...
                requiredColumns = AFObject.GetRequiredCsvColumns(true);

                // set line number override if in effect ...
                exportInfo.AutoIncrementLineNumbers = false;
                exportInfo.LineNumber = 1;
            }
            else
            {
                // determine export headings if required ...
                switch (fileIdentity)
                {
                    case AFIdentity.Attribute:
                    case AFIdentity.AttributeList:
                    case AFIdentity.Attributes:
                        requiredColumns = AFObject.GetRequiredCsvColumns(true);
                        if (columnHeaders == null)
                        {
                            // Attribute, attribute list and attributes identities all use the
                            // attribute column set.
                            exportColumns = Asset.AFAttribute.GetCsvColumns();
                        }
                        break;
                    case AFIdentity.AttributeTemplate:
                    case AFIdentity.AttributeTemplates:
                        requiredColumns = AFObject.GetRequiredCsvColumns(true);
                        if (columnHeaders == null)
                        {
                            exportColumns = Asset.AFAttributeTemplate.GetCsvColumns();
                        }
                        break;
                    case AFIdentity.CategoryAnalysis:
                    case AFIdentity.CategoriesAnalysis:
                    case AFIdentity.CategoryAttribute:
                    case AFIdentity.CategoriesAttribute:
                    case AFIdentity.CategoryElement:
                    case AFIdentity.CategoriesElement:
                    case AFIdentity.CategoryReferenceType:
                    case AFIdentity.CategoriesReferenceType:
                    case AFIdentity.CategoryTable:
                    case AFIdentity.CategoriesTable:
                    case AFIdentity.CategoriesNotificationRule:
                    case AFIdentity.CategoryNotificationRule:
                        // All category kinds, from analysis to notification rule categories, share
                        // one AFCategory column set.
                        requiredColumns = AFObject.GetRequiredCsvColumns(true);
                        if (columnHeaders == null)
                        {
                            exportColumns = AFCategory.GetCsvColumns();
                        }
                        break;
                    case AFIdentity.Contact:
                        requiredColumns = AFObject.GetRequiredCsvColumns(true);
                        if (columnHeaders == null)
                        {
                            exportColumns = AFContact.GetCsvColumns();
                        }
                        break;
                    case AFIdentity.Element:
                    case AFIdentity.Elements:
                    case AFIdentity.ElementTemplate:
                    case AFIdentity.ElementTemplates:
                        requiredColumns = AFObject.GetRequiredCsvColumns(true);
                        if (columnHeaders == null)
                        {
                            // Element and element template columns receive objTypes, the types
                            // requested for export, so the column set is built from the child
                            // types being exported. Templates and elements use different column
                            // builders.
                            if (fileIdentity == AFIdentity.ElementTemplates || fileIdentity == AFIdentity.ElementTemplate)
                            {
                                exportColumns = Asset.AFElementTemplate.GetCsvColumns(objTypes);
                            }
                            else
                            {
                                exportColumns = OSIsoft.AF.Asset.AFElement.GetCsvColumns(objTypes);
                            }
                        }
                        break;
                    case AFIdentity.EnumerationSet:
                    case AFIdentity.EnumerationSets:
                        requiredColumns = AFObject.GetRequiredCsvColumns(true);
                        if (columnHeaders == null)
                        {
                            // Enumeration sets get their columns with null and false arguments,
                            // and enumeration values with false.
                            exportColumns = AFEnumerationSet.GetCsvColumns(null, false);
                        }
                        break;
                    case AFIdentity.EnumerationValue:
                        requiredColumns = AFObject.GetRequiredCsvColumns(true);
                        if (columnHeaders == null)
                        {
                            exportColumns = AFEnumerationValue.GetCsvColumns(false);
                        }
                        break;
                    case AFIdentity.EventFrame:
                    case AFIdentity.EventFrames:
                        requiredColumns = AFObject.GetRequiredCsvColumns(true);
                        if (columnHeaders == null)
                        {
                            // Event frames, models and transfers build their columns with a null
                            // argument.
                            exportColumns = AFEventFrame.GetCsvColumns(null);
                        }
                        break;
                    case AFIdentity.NotificationRuleTemplate:
                        requiredColumns = AFObject.GetRequiredCsvColumns(true);
                        if (columnHeaders == null)
                        {
                            exportColumns = AFNotificationRuleTemplate.GetCsvColumns();
                        }
                        break;
                    case AFIdentity.NotificationContactTemplate:
                        requiredColumns = AFObject.GetRequiredCsvColumns(true);
                        if (columnHeaders == null)
                        {
                            exportColumns = AFNotificationContactTemplate.GetCsvColumns();
                        }
                        break;
                    case AFIdentity.Model:
                        requiredColumns = AFObject.GetRequiredCsvColumns(true);
                        if (columnHeaders == null)
                        {
                            exportColumns = AFModel.GetCsvColumns(null);
                        }
                        break;
                    case AFIdentity.Port:
                    case AFIdentity.Ports:
                        requiredColumns = AFObject.GetRequiredCsvColumns(true);
                        if (columnHeaders == null)
                        {
                            exportColumns = AFPort.GetCsvColumns();
                        }
                        break;
                    case AFIdentity.ReferenceType:
                    case AFIdentity.ReferenceTypes:
                        requiredColumns = AFObject.GetRequiredCsvColumns(true);
                        if (columnHeaders == null)
                        {
                            exportColumns = Asset.AFReferenceType.GetCsvColumns();
                        }
                        break;
                    case AFIdentity.SecurityIdentity:
                    case AFIdentity.SecurityIdentities:
                        // Security identities and mappings are the only identities that pass false
                        // to GetRequiredCsvColumns.
                        requiredColumns = AFObject.GetRequiredCsvColumns(false);
                        if (columnHeaders == null)
                        {
                            exportColumns = AFSecurityIdentity.GetCsvColumns(null);
                        }
                        break;
                    case AFIdentity.SecurityMapping:
                    case AFIdentity.SecurityMappings:
                        requiredColumns = AFObject.GetRequiredCsvColumns(false);
                        if (columnHeaders == null)
                        {
                            exportColumns = AFSecurityMapping.GetCsvColumns();
                        }
                        break;
                    case AFIdentity.Transfer:
                        requiredColumns = AFObject.GetRequiredCsvColumns(true);
                        if (columnHeaders == null)
                        {
                            exportColumns = AFTransfer.GetCsvColumns(null);
                        }
                        break;
                    case AFIdentity.UOMDatabase:
                        requiredColumns = AFObject.GetRequiredCsvColumns(true);
                        if (columnHeaders == null)
                        {
                            // The unit-of-measure cases pass this PISystem's UOMDatabase property
                            // to the column builders.
                            exportColumns = UOMDatabase.GetCsvColumns(UOMDatabase, null);
                        }
                        break;
                    case AFIdentity.UOMClass:
                    case AFIdentity.UOMClasses:
                        requiredColumns = AFObject.GetRequiredCsvColumns(true);
                        if (columnHeaders == null)
                        {
                            exportColumns = UOMClass.GetCsvColumns(UOMDatabase, null);
                        }
                        break;
                    case AFIdentity.UOM:
                    case AFIdentity.UOMs:
                        requiredColumns = AFObject.GetRequiredCsvColumns(true);
                        if (columnHeaders == null)
                        {
                            exportColumns = UOM.GetCsvColumns(UOMDatabase);
                        }
                        break;
                    default:
                        // Any identity not listed, including Unknown, throws ArgumentException
                        // naming the identity before any heading is written.
                        throw new ArgumentException(AFSupport.FormatString(Resources.ERR_CSV_EXPORT_OF_OBJECT_TYPE_NOT_SUPPORTED, AFEnumConverter.ConvertToString(fileIdentity)));
                }
            }

            // If GetRequiredCsvColumns returned null, nothing is written and no completion event
            // is raised.
            if (requiredColumns != null)
            {
                bool importStarted = false;
                // Entries are removed from this list as they are placed in the output, so whatever
                // is left at the end gets appended after the caller's columns.
                IList<String> required = requiredColumns.Headers;
                if (required != null)
                {
                    // build ordered set of headings to use ...
                    List<String> useHeadings = new List<String>();
                    if (useHeadings != null)
                    {
                        // With no caller headings, the default column set of the identity stands
                        // in for them.
                        if (columnHeaders == null && exportColumns != null)
                        {
                            columnHeaders = exportColumns.Headers;
                        }

                        // build new set of headings ...
                        if (columnHeaders == null)
                        {
                            // add all required columns in the order they were defined in the table ...
                            useHeadings.AddRange(required);
                            required.Clear();
                        }
                        else if (required.Count > 0)
                        {
                            // Only one branch of this if/else-if chain runs. When reading from a
                            // CSV source that has none of the four selected-column spellings, all
                            // four are struck from required, so the output does not add a selected
                            // column the source lacks.
                            if (exportingFromCSVFile && !columnHeaders.Contains(CSV_SELECTED_COL) && !columnHeaders.Contains(CSV_SELECTED_COL_WITHSPACE) && !columnHeaders.Contains(CSV_SELECTED_COL_SHORT) && !columnHeaders.Contains(CSV_SELECTED_COL_SHORT_WITHSPACE))
                            {
                                // remove only if column heading does not exist ...
                                required.Remove(CSV_SELECTED_COL);
                                required.Remove(CSV_SELECTED_COL_WITHSPACE);
                                required.Remove(CSV_SELECTED_COL_SHORT);
                                required.Remove(CSV_SELECTED_COL_SHORT_WITHSPACE);
                            }

                            else if (exportingFromCSVFile && !columnHeaders.Contains(CSV_PARENT_COL))
                            {
                                required.Remove(CSV_PARENT_COL);
                            }
                            else
                            {
                                // handles leading values such as 'ElementPath' or 'EventFramePath' ...
                                String leadingKey = required[0];
                                if (!String.IsNullOrEmpty(leadingKey))
                                {
                                    // If the caller's first heading is a selected-column variant,
                                    // its spelling is kept as the leading column. Otherwise the
                                    // required leading key takes first place. Either way the key
                                    // leaves required so it is not appended again.
                                    if (AFCsvColumn.StringIsVariantOfSelectedX(columnHeaders[0]))
                                        // we have an XZY header variation that should be honored
                                        useHeadings.Add(columnHeaders[0]);
                                    else
                                        // simply using ElementPath or EventFramePath
                                        useHeadings.Add(leadingKey);
                                    required.Remove(leadingKey);
                                }
                            }

                            // Caller headings are copied in order with duplicates dropped. Null or
                            // empty headings become empty strings and are kept even when repeated,
                            // so blank columns keep their positions. Each copied heading that is
                            // also required is struck from required.
                            foreach (String name in columnHeaders)
                            {
                                if (string.IsNullOrEmpty(name))
                                {
                                    useHeadings.Add(string.Empty);
                                }
                                else if (!useHeadings.Contains(name))
                                {
                                    useHeadings.Add(name);
                                    if (required.Contains(name))
                                    {
                                        required.Remove(name);
                                    }
                                }
                            }

                            // indicate all required columns that were not used in their defined order ...
                            if (required.Count > 0)
                            {
                                // Required columns the caller left out follow the caller's
                                // columns. Example: required [A,B,C] with A as leading key and
                                // headers [X,B,"",B] give [A,X,B,""], leaving [C], so the final
                                // row is [A,X,B,"",C].
                                useHeadings.AddRange(required);
                                required.Clear();
                            }
                        }

                        // finally include any missing columns ...
                        foreach (Object obj in useHeadings)
                        {
                            // Null entries are skipped. Empty strings are written as blank
                            // headings.
                            if (obj != null)
                            {
                                exportInfo.ExportAddHeading(obj.ToString());
                            }
                        }
                    }

                    // The heading row is closed before any object or source row is exported.
                    exportInfo.ExportFinishHeader(false);
                    // CSV-source path. The preload pass reads the second reader to its end, so it
                    // must finish before the first reader drives the row export.
                    if (exportingFromCSVFile && importInfo != null)
                    {
                        if (importInfoReferenced != null)
                        {
                            GetReferencedAttributeValues(fileDatabase, importInfoReferenced, exportInfo);
                            // Closing the second reader right after the preload releases its
                            // parser before the main pass starts.
                            importInfoReferenced.CloseReader();
                            importInfoReferenced = null;
                        }
                        // When InternalExportToCSVUsingCSVList returns true, the generic
                        // completion event at the end of this method is not raised.
                        importStarted = InternalExportToCSVUsingCSVList(fileDatabase, importInfo, exportInfo);
                        importInfo.CloseReader();
                    }
                    else
                    {
                        // Object path. Referenced values are preloaded from the headings and types
                        // known now, and only afterwards are delivery format or subscriber types
                        // added. Those added types therefore do not affect the preload checks.
                        GetReferencedAttributeValues(exportInfo);
                        UpdateExportObjectTypes(exportInfo);
                        // Four exclusive routes follow: a database's elements, a prebuilt
                        // ExportList grouped by collection, a paged element or event frame search,
                        // or a single AFObject.
                        if (exportInfo.IsDatabaseElementsExport)
                        {
                            // exporting database with elements ...
                            fileDatabase.ExportChildElements(exportInfo);
                        }
                        else if (exportInfo.ExportList != null)
                        {
                            // Null entries and deleted objects in the grouped list are skipped.
                            foreach (AFCollectionList<AFObject> objList in exportInfo.ExportList.Values)
                            {
                                if (objList != null)
                                {
                                    foreach (AFObject obj in objList)
                                    {
                                        if (obj != null && !obj.IsDeleted)
                                        {
                                            obj.Export(exportInfo);
                                        }
                                    }
                                }
                            }
                        }
                        else if (exportObject is AFElementSearch)
                        {
                            AFElementSearch exportSearchObject = exportObject as AFElementSearch;

                            // The page count is the ceiling of total over page size. For example,
                            // 2501 items with a page size of 1000 give 3 pages read at offsets 0,
                            // 1000 and 2000. A total of 0 reads no page.
                            int totalItemCount = exportSearchObject.GetTotalCount();
                            int pageLimit = AFGlobalSettings.CollectionPageSize;
                            int pageCount = Convert.ToInt32(Math.Ceiling((double)totalItemCount / pageLimit));
                            AFNamedCollectionList<OSIsoft.AF.Asset.AFElement> tempExportList = new AFNamedCollectionList<OSIsoft.AF.Asset.AFElement>();

                            // Loop through all the pages
                            for (Int32 pageNum = 0; pageNum < pageCount; pageNum++)
                            {
                                // Take caps each page at pageLimit items whatever FindObjects
                                // yields.
                                IEnumerable<AFElement> items = exportSearchObject.FindObjects(pageNum * pageLimit, false, pageLimit).Take<AFElement>(pageLimit);
                                tempExportList.AddRange(items);

                                // append each attribute from the temp list to the export list - if enough space clear temp list
                                if (exportInfo.AddToExportList(tempExportList))
                                {
                                    GetReferencedAttributeValues(exportInfo);
                                }

                                foreach (AFObject obj in tempExportList)
                                {
                                    if (obj != null && !obj.IsDeleted)
                                    {
                                        obj.Export(exportInfo);
                                    }
                                }
                                // clear the tempExport list each time
                                tempExportList.Clear();
                                // Clearing ExportList after each page keeps the next page's
                                // preload from visiting earlier pages again.
                                exportInfo.ExportList = null;
                            }
                        }
                        else if (exportObject is AFEventFrameSearch)
                        {
                            // Same paging scheme as the element search, applied to event frames.
                            AFEventFrameSearch exportSearchObject = exportObject as AFEventFrameSearch;
                            int totalItemCount = exportSearchObject.GetTotalCount();
                            int pageLimit = AFGlobalSettings.CollectionPageSize;
                            int pageCount = Convert.ToInt32(Math.Ceiling((double)totalItemCount / pageLimit));
                            AFNamedCollectionList<AFEventFrame> tempExportList = new AFNamedCollectionList<AFEventFrame>();

                            // Loop through all the pages
                            for (Int32 pageNum = 0; pageNum < pageCount; pageNum++)
                            {
                                // Each page starts at pageNum * pageLimit; for example, the third
                                // page of size 1000 starts at 2000.
                                IEnumerable<AFEventFrame> items = exportSearchObject.FindObjects(pageNum * pageLimit, false, pageLimit).Take<AFEventFrame>(pageLimit);
                                tempExportList.AddRange(items);

                                // append each attribute from the temp list to the export list - if enough space clear temp list
                                if (exportInfo.AddToExportList(tempExportList))
                                {
                                    GetReferencedAttributeValues(exportInfo);
                                }

                                foreach (AFObject obj in tempExportList)
                                {
                                    if (obj != null && !obj.IsDeleted)
                                    {
                                        obj.Export(exportInfo);
                                    }
                                }
                                // clear the tempExport list each time
                                tempExportList.Clear();
                                exportInfo.ExportList = null;
                            }
                        }
                        else
                        {
                            // just export the object ..;
                            AFObject obj = exportObject as AFObject;
                            if (obj != null)
                            {
                                obj.Export(exportInfo);
                            }
                        }
                    }
                }

                // Every route except a CSV pass that reported importStarted ends with one Complete
                // event when a handler is attached.
                if (exportInfo.HasEventHandler && !importStarted)
                {
                    // no data to export, but we need to indicate the operation is complete ...
                    AFProgressEventArgs e = new AFProgressEventArgs(AFProgressStatus.Complete, fileIdentity, exportSpanGuid, Resources.MSG_ACTION_COMPLETE);
                    exportInfo.RaiseProgressEvent(this, e);
                }
            }
        }

        /// <summary>
        /// ... internally used method that handles preloading referenced attribute values for the entire batch ...
        /// </summary>
        /// <param name="database"></param>
        /// <param name="importInfo"></param>
        /// <param name="exportInfo"></param>
        private void GetReferencedAttributeValues(AFDatabase database, AFImportInfo importInfo, AFExportInfo exportInfo)
        {
            // CSV-source variant. It checks headings and exportInfo flags, then hands the rows to
            // GetReferencedDataForExport, which reads importInfo's reader through to the end.
            if (importInfo != null && exportInfo != null)
            {
                if (exportInfo.UseCSV)
                {
                    bool getInternalReferencedAttrValues = false;      // <= external
                    bool getAllReferencedAttrValues = false;           // <= all, but not necessarily external
                    bool getTransposedAttrValues = false;              // <= what it says
                    IList<String> headers = exportInfo.ExportHeadings;
                    List<String> attrNames = new List<String>();

                    // Transposed headings, those starting with "|", supply the attribute names.
                    // The transposed preload is wanted only when at least one such name is found.
                    if (exportInfo.ReferencedTransposedValues)
                    {
                        if (attrNames != null)
                        {
                            CollectTransposedAttributeNames(headers, ref attrNames);

                            getTransposedAttrValues = (attrNames.Count > 0);
                        }
                    }

                    if (headers != null)
                    {
                        // An "AttributeValue" heading, matched without regard to case, enables the
                        // full preload only when the ReferencedAttributeValues flag is set. The
                        // loop stops at the first match.
                        foreach (String header in headers)
                        {
                            if (!String.IsNullOrEmpty(header))
                            {
                                if (header.Equals("AttributeValue", StringComparison.OrdinalIgnoreCase))
                                {
                                    getAllReferencedAttrValues = exportInfo.ReferencedAttributeValues;
                                    break;
                                }
                            }
                        }
                    }

                    // cannot use 'else' here since we need to evaluate all sections
                    getInternalReferencedAttrValues = getTransposedAttrValues || getAllReferencedAttrValues;
                    // The internal flag is true whenever either of the others is. Example: an
                    // AttributeValue heading with ReferencedAttributeValues set and no "|"
                    // headings gives transposed false, all true and internal true, so the preload
                    // runs.
                    if (getTransposedAttrValues || getAllReferencedAttrValues || getInternalReferencedAttrValues)
                    {
                        GetReferencedDataForExport(database, importInfo, exportInfo, getTransposedAttrValues, getAllReferencedAttrValues, getInternalReferencedAttrValues, attrNames);
                    }
                }
            }
        }

        /// <summary>
        /// ... internally used method that handles preloading referenced attribute values for the entire batch ...
        /// </summary>
        /// <param name="exportInfo"></param>
        private void GetReferencedAttributeValues(AFExportInfo exportInfo)
        {
            // Object-export variant. Unlike the CSV variant it also checks the exported types, and
            // it collects no names itself; the matching GetReferencedDataForExport overload does
            // that.
            if (exportInfo != null && exportInfo.UseCSV)
            {
                bool transposedValuesNeeded = false;
                bool referencedValuesNeeded = false;
                bool getReferencedInternally = false;

                IList<String> headers = exportInfo.ExportHeadings;

                // update output headers to accommodate additional types that were not supplied ...
                if (exportInfo.ReferencedTransposedValues)
                {
                    // Transposed values need AFValue among the exported types, plus an element,
                    // model, event frame or transfer type, plus at least one "|" heading.
                    if (exportInfo.IsExportingType(typeof(AFValue)))
                    {
                        // files/objects to use ...
                        if (exportInfo.IsExportingType(typeof(OSIsoft.AF.Asset.AFElement)) || exportInfo.IsExportingType(typeof(AFModel)) || exportInfo.IsExportingType(typeof(AFEventFrame)) || exportInfo.IsExportingType(typeof(AFTransfer)))
                        {
                            if (headers != null)
                            {
                                foreach (String header in headers)
                                {
                                    // The prefix test is ordinal and case-sensitive, the same test
                                    // CollectTransposedAttributeNames uses, so both agree on which
                                    // headings are transposed.
                                    if (!String.IsNullOrEmpty(header) && header.StartsWith("|", StringComparison.Ordinal))
                                    {
                                        transposedValuesNeeded = true;
                                        break;
                                    }
                                }
                            }
                        }
                    }
                }

                if (exportInfo.ReferencedAttributeValues)
                {
                    // Referenced attribute values need AFAttribute among the exported types and an
                    // AttributeValue heading, matched without regard to case.
                    if (exportInfo.IsExportingType(typeof(AFAttribute)))
                    {
                        if (headers != null)
                        {
                            foreach (String header in headers)
                            {
                                if (!String.IsNullOrEmpty(header))
                                {
                                    if (header.Equals("AttributeValue", StringComparison.OrdinalIgnoreCase))
                                    {
                                        referencedValuesNeeded = true;
                                        break;
                                    }
                                }
                            }
                        }
                    }
                }

                // cannot use 'else' here since we need to evaluate all sections
                getReferencedInternally = transposedValuesNeeded || referencedValuesNeeded;
                // Internal collection is on whenever either kind of value is needed, and all three
                // flags go to the collecting overload.
                if (transposedValuesNeeded || referencedValuesNeeded || getReferencedInternally)
                {
                    GetReferencedDataForExport(exportInfo, transposedValuesNeeded, referencedValuesNeeded, getReferencedInternally);
                }
            }
        }

        /// <summary>
        /// Internally used method to determine additional objects that were added to export headings that might need objects added ...
        /// </summary>
        /// <param name="exportInfo"></param>
        private static void UpdateExportObjectTypes(AFExportInfo exportInfo)
        {
            // Applies only when notification rule templates or rules are exported. It adds a type
            // to ObjectTypesToExport only when it is not already exported and one of its headings
            // is present.
            if (exportInfo != null && exportInfo.UseCSV)
            {
                if (exportInfo.IsExportingType(typeof(AFNotificationRuleTemplate)) || exportInfo.IsExportingType(typeof(AFNotificationRule)))
                {
                    // Either delivery format heading brings in AFDeliveryFormat.
                    if (!exportInfo.IsExportingType(typeof(AFDeliveryFormat)))
                    {
                        // ... if we need to import something, but it wasn't requested, check for non-CSVList targets first (CSVList objects need to match the import file) ...
                        if (exportInfo.ContainsExportHeading("DeliveryFormatDeliveryChannel") || exportInfo.ContainsExportHeading("DeliveryFormatPropertyValue"))
                        {
                            exportInfo.ObjectTypesToExport.Add(typeof(AFDeliveryFormat));
                        }
                    }
                    // Any subscriber heading, including Description and the template column,
                    // brings in AFNotificationRuleSubscriber.
                    if (!exportInfo.IsExportingType(typeof(AFNotificationRuleSubscriber)))
                    {
                        // ... if we need to import something, but it wasn't requested, check for non-CSVList targets first (CSVList objects need to match the import file) ...
                        if (exportInfo.ContainsExportHeading("Description") || exportInfo.ContainsExportHeading(XML_TEMPLATE_COL) || exportInfo.ContainsExportHeading("SubscriberRetryInterval") || exportInfo.ContainsExportHeading("SubscriberEscalationTimeout") || exportInfo.ContainsExportHeading("SubscriberMaximumRetries") || exportInfo.ContainsExportHeading("SubscriberNotifyOption") || exportInfo.ContainsExportHeading("SubscriberConfigString") || exportInfo.ContainsExportHeading("SubscriberDeliveryFormat"))
                        {
                            exportInfo.ObjectTypesToExport.Add(typeof(AFNotificationRuleSubscriber));
                        }
                    }
                }
            }
        }

        /// <summary>
        /// ... internally used method that handles preloading referenced attribute values for the entire batch ...
        /// </summary>
        /// <param name="database"></param>
        /// <param name="importInfo"></param>
        /// <param name="exportInfo"></param>
        /// <param name="getTransposedAttrValues"></param>
        /// <param name="getAllReferencedAttrValues"></param>
        /// <param name="getInternalReferencedAttrValues"></param>
        /// <param name="attrNames"></param>
        private void GetReferencedDataForExport(AFDatabase database, AFImportInfo importInfo, AFExportInfo exportInfo, bool getTransposedAttrValues, bool getAllReferencedAttrValues, bool getInternalReferencedAttrValues, List<String> attrNames)
        {
            // Scans every remaining row of importInfo's reader. Element, event frame, model and
            // transfer rows contribute their named transposed attributes. Attribute rows
            // contribute the attribute itself when its data reference plugin qualifies. The reader
            // ends up at the end of its data.
            if (database != null && importInfo != null && exportInfo != null)
            {
                if (exportInfo.UseCSV)
                {
                    try
                    {
                        if (getTransposedAttrValues || getAllReferencedAttrValues || getInternalReferencedAttrValues)
                        {
                            // Event frame attributes are kept apart from the rest because the two
                            // lists are fetched with different flag pairs at the end.
                            AFAttributeList attrList = new AFAttributeList();        // standard attributes
                            AFAttributeList eventFrameAttrList = new AFAttributeList(); // event frame attributes

                            if (attrList != null && eventFrameAttrList != null)
                            {
                                while (importInfo.Read())
                                {
                                    // Rows with no identity value are not inspected, but
                                    // ReaderSkip still moves past them.
                                    String identityName = importInfo.ReaderGetAttribute(CSV_IDENTITY_COL);
                                    if (!String.IsNullOrEmpty(identityName))
                                    {
                                        bool getAttrsInEventFrame = false;
                                        bool getAttr = false;

                                        // determine object type if possible ...
                                        AFIdentity identity = AFObject.IdentityFromImportName(identityName);

                                        // object needs to be AFElement/AFModel/AFEventFrame/AFTransfer ...
                                        if (getTransposedAttrValues && attrNames != null && attrNames.Count > 0)
                                        {
                                            // getAttrsInEventFrame is set for all four of these
                                            // identities, not only event frames, and only when at
                                            // least one transposed name exists.
                                            switch (identity)
                                            {
                                                case AFIdentity.Element:
                                                case AFIdentity.EventFrame:
                                                case AFIdentity.Model:
                                                case AFIdentity.Transfer:
                                                    getAttrsInEventFrame = true;
                                                    break;
                                                default:
                                                    break;
                                            }
                                        }

                                        // Attribute rows are picked up when either the full or the
                                        // internal preload is wanted.
                                        if (identity == AFIdentity.Attribute)
                                        {
                                            // we're at an AFAttribute level ...
                                            if (getAllReferencedAttrValues || getInternalReferencedAttrValues)
                                            {
                                                getAttr = true;
                                            }
                                        }

                                        // come back and do this later ...
                                        if (getAttrsInEventFrame || getAttr)
                                        {
                                            // ... check for virtual header columns since parent object full name may be not be described with full path
                                            bool hasParentHeaders = false;
                                            // The child name and parent column identify the row's
                                            // object under its parent when no full path is given.
                                            String childName = importInfo.ReaderGetAttribute("Name");
                                            String parentName = importInfo.ReaderGetAttribute(CSV_PARENT_COL);

                                            // get the guid value in a safe manner ...
                                            Guid objGuid = Guid.Empty;
                                            // A parent unique id that cannot be read as a Guid
                                            // leaves Guid.Empty instead of ending the pass.
                                            try
                                            {
                                                objGuid = importInfo.ReaderGetAttributeAsGuid(CSV_PARENT_UNIQUEID_COL);
                                            }
                                            catch
                                            {
                                            }

                                            AFObject parentObject = FindImportParent(database, parentName, objGuid, identity, childName, identityName, out hasParentHeaders);
                                            // The row is used only when a parent is found and
                                            // FindImportParent reports the parent headings
                                            // present.
                                            if (parentObject != null && hasParentHeaders)
                                            {
                                                String objUniqueID = importInfo.ReaderGetAttribute(CSV_UNIQUEID_COL);
                                                // A row needs a name or a unique id to locate its
                                                // object.
                                                if (!String.IsNullOrEmpty(childName) || !String.IsNullOrEmpty(objUniqueID))
                                                {
                                                    // we have an existing object we're handling ...
                                                    AFObject childObj = null;

                                                    Guid childUniqueID = Guid.Empty;
                                                    if (!String.IsNullOrEmpty(objUniqueID))
                                                    {
                                                        // A malformed unique id leaves Guid.Empty, and the
                                                        // lookup runs with the name alone.
                                                        try
                                                        {
                                                            childUniqueID = new Guid(objUniqueID);
                                                        }
                                                        catch
                                                        {
                                                            childUniqueID = Guid.Empty;
                                                        }
                                                    }

                                                    // child atttribute or element ...
                                                    childObj = parentObject.FindChildObject(identity, childName, childUniqueID, true, true, null);
                                                    if (childObj != null && !childObj.IsDeleted)
                                                    {
                                                        // For element-like rows only the "|Name" attributes
                                                        // are gathered, since the full and internal flags
                                                        // are passed as false. Event frames feed
                                                        // eventFrameAttrList, everything else attrList.
                                                        if (getAttrsInEventFrame)
                                                        {
                                                            // check for event frame ...
                                                            AFBaseElement parentBaseElement = childObj as AFBaseElement;
                                                            if (parentBaseElement != null)
                                                            {
                                                                if (parentBaseElement is AFEventFrame)
                                                                {
                                                                    // handle at event frame level ...
                                                                    CollectAttributesHavingReferencedData(exportInfo, parentBaseElement, getTransposedAttrValues, false, false, attrNames, ref eventFrameAttrList);
                                                                }
                                                                else
                                                                {
                                                                    // ... handle at element/model level ...
                                                                    CollectAttributesHavingReferencedData(exportInfo, parentBaseElement, getTransposedAttrValues, false, false, attrNames, ref attrList);
                                                                }
                                                            }
                                                        }
                                                        else if (getAttr)
                                                        {
                                                            // check parent ...
                                                            AFAttribute childAttr = childObj as AFAttribute;
                                                            // Only attributes with a data reference plugin
                                                            // qualify. With the full flag every such attribute
                                                            // is taken. Otherwise an attribute needs a parent
                                                            // with captured values, or a plugin that uses an
                                                            // internal AFValue.
                                                            bool hasDataRef = (childAttr is AFAttribute && childAttr.DataReferencePlugIn != null);
                                                            if (childAttr != null && hasDataRef)
                                                            {
                                                                // check any child attribute that is attached to a data reference plugin ...
                                                                if (getAllReferencedAttrValues || (getInternalReferencedAttrValues && (childAttr.ParentHasCapturedValues || (hasDataRef && childAttr.DataReferencePlugIn.UsesInternalAFValue))))
                                                                {
                                                                    // The owner's type chooses the list, and Contains
                                                                    // keeps an attribute from being listed twice when
                                                                    // several rows name it.
                                                                    if (childAttr.Element is AFEventFrame)
                                                                    {
                                                                        // check for event frame ..
                                                                        if (!eventFrameAttrList.Contains(childAttr))
                                                                        {
                                                                            eventFrameAttrList.Add(childAttr);
                                                                        }
                                                                    }
                                                                    else if (!attrList.Contains(childAttr))
                                                                    {
                                                                        attrList.Add(childAttr);
                                                                    }
                                                                }
                                                            }
                                                        }
                                                    }
                                                }
                                            }
                                        }
                                    }
                                    // ReaderSkip moves to the next row whether or not the current
                                    // one was used.
                                    importInfo.ReaderSkip();
                                }

                                // get updated values for the collected attributes ...
                                RetrieveReferencedDataToExport(exportInfo, attrList, true, false);
                                RetrieveReferencedDataToExport(exportInfo, eventFrameAttrList, false, true);
                            }
                        }
                    }
                    catch (Exception ex)
                    {
                        // Any failure in the scan or fetch becomes an InProgress progress event
                        // carrying the message. Nothing is rethrown, so the caller goes on to the
                        // row export without the preloaded values.
                        AFProgressEventArgs eventArgs = new AFProgressEventArgs(AFProgressStatus.InProgress, AFIdentity.Attribute, Guid.Empty, AFSupport.FormatString(Resources.MSG_CSVEXPORT_REFERENCED_VALUES_FAILED, ex.Message));
                        if (eventArgs != null)
                        {
                            exportInfo.RaiseProgressEvent(this, eventArgs);
                        }
                    }
                }
            }
        }

        /// <summary>
        /// ... internally used method that handles preloading referenced attribute values for the entire batch ...
        /// </summary>
        /// <param name="exportInfo"></param>
        /// <param name="getTransposedAttrValues"></param>
        /// <param name="getAllReferencedAttrValues"></param>
        /// <param name="getInternalReferencedAttrValues"></param>
        private void GetReferencedDataForExport(AFExportInfo exportInfo, bool getTransposedAttrValues, bool getAllReferencedAttrValues, bool getInternalReferencedAttrValues)
        {
            // Object-export variant. It builds the transposed names from the headings, gathers
            // attributes from the database's elements or from ExportList, and fetches both lists.
            if (exportInfo != null)
            {
                AFAttributeList attrList = new AFAttributeList();        // standard attributes
                AFAttributeList eventFrameAttrList = new AFAttributeList(); // event frame attributes

                if (attrList != null && eventFrameAttrList != null)
                {
                    IList<String> headers = exportInfo.ExportHeadings;
                    List<String> attrNames = new List<String>();

                    if (getTransposedAttrValues)
                    {
                        if (headers != null && attrNames != null)
                        {
                            CollectTransposedAttributeNames(headers, ref attrNames);
                        }
                    }

                    // In the database route, top-level elements and their subtrees all feed
                    // attrList.
                    if (exportInfo.IsDatabaseElementsExport)
                    {
                        // export database version ...
                        AFDatabase database = exportInfo.ExportObject as AFDatabase;
                        if (database != null && !database.IsDeleted)
                        {
                            foreach (AFElement element in database.Elements)
                            {
                                CollectAttributesHavingReferencedData(exportInfo, element, getTransposedAttrValues, getAllReferencedAttrValues, getInternalReferencedAttrValues, attrNames, ref attrList);
                            }
                        }
                    }
                    else if (exportInfo.ExportList != null)
                    {
                        foreach (AFCollectionList<AFObject> objList in exportInfo.ExportList.Values)
                        {
                            if (objList != null)
                            {
                                foreach (AFObject obj in objList)
                                {
                                    if (obj != null && !obj.IsDeleted)
                                    {
                                        // Base elements go through the recursive collector, and
                                        // event frames get their own list.
                                        AFBaseElement parentBaseElement = obj as AFBaseElement;
                                        if (parentBaseElement != null)
                                        {
                                            // export request ...
                                            if (parentBaseElement is AFEventFrame)
                                            {
                                                // handle at event frame level ...
                                                CollectAttributesHavingReferencedData(exportInfo, parentBaseElement, getTransposedAttrValues, getAllReferencedAttrValues, getInternalReferencedAttrValues, attrNames, ref eventFrameAttrList);
                                            }
                                            else
                                            {
                                                CollectAttributesHavingReferencedData(exportInfo, parentBaseElement, getTransposedAttrValues, getAllReferencedAttrValues, getInternalReferencedAttrValues, attrNames, ref attrList);
                                            }
                                        }
                                        else
                                        {
                                            // export every child attribute as part of this object ..
                                            AFAttribute attrObj = obj as AFAttribute;
                                            // A plain attribute with a data reference is added
                                            // with its child attributes, whatever the three flags
                                            // say. ContainsItem stops an attribute from being
                                            // added twice and its children from being revisited.
                                            if (attrObj != null && !attrObj.IsDeleted && attrObj.DataReference != null)
                                            {
                                                if (attrObj.Element is AFEventFrame)
                                                {
                                                    // check for event frame ..
                                                    if (!eventFrameAttrList.ContainsItem(attrObj, false))
                                                    {
                                                        eventFrameAttrList.Add(attrObj);
                                                        // handle attributes of attributes ...
                                                        CollectChildAttrsHavingReferencedData(attrObj.Attributes, ref eventFrameAttrList);
                                                    }
                                                }
                                                else if (!attrList.ContainsItem(attrObj, false))
                                                {
                                                    attrList.Add(attrObj);
                                                    // handle attributes of attributes ...
                                                    CollectChildAttrsHavingReferencedData(attrObj.Attributes, ref attrList);
                                                }

                                            }
                                        }
                                    }
                                }
                            }
                        }
                    }

                    // get updated values for the collected attributes ...
                    RetrieveReferencedDataToExport(exportInfo, attrList, true, false);
                    // The event frame list is fetched second with the flag pair swapped. Both
                    // fetches run even when a list is empty.
                    RetrieveReferencedDataToExport(exportInfo, eventFrameAttrList, false, true);
                }
            }
        }

        /// <summary>
        /// ... internally used method that handles preloading referenced attribute values for the entire batch ...
        /// </summary>
        /// <param name="headers"></param>
        /// <param name="attrNames"></param>
        private static void CollectTransposedAttributeNames(IList<String> headers, ref List<String> attrNames)
        {
            // Strips the leading "|" and keeps each name once, matched with case. Example:
            // headings ["Name","|Temp","|Temp","|Flow"] add ["Temp","Flow"]. A bare "|" yields an
            // empty name, which the collector skips. A heading like "|Pump|Speed" passes
            // "Pump|Speed" to FindAttribute as it stands.
            if (headers != null && attrNames != null)
            {
                // preLen is 1, the length of the "|" prefix removed from each transposed heading.
                int preLen = "|".Length;

                foreach (String header in headers)
                {
                    if (!String.IsNullOrEmpty(header) && header.StartsWith("|", StringComparison.Ordinal))
                    {
                        String transposedAttrName = header.Substring(preLen);
                        if (!attrNames.Contains(transposedAttrName))
                            attrNames.Add(transposedAttrName);
                    }
                }
            }
        }

        /// <summary>
        /// ... visit all attributes and their attributes, and elements, and their attributes, and so on ...
        /// ... assumes attrList is not null ...
        /// </summary>
        /// <param name="exportInfo"></param>
        /// <param name="baseElement"></param>
        /// <param name="getTransposedAttrValues"></param>
        /// <param name="getAllReferencedAttrValues"></param>
        /// <param name="getInternalReferencedAttrValues"></param>
        /// <param name="attrNames"></param>
        /// <param name="attrList"></param>
        private void CollectAttributesHavingReferencedData(AFExportInfo exportInfo, AFBaseElement baseElement, bool getTransposedAttrValues, bool getAllReferencedAttrValues, bool getInternalReferencedAttrValues, List<String> attrNames, ref AFAttributeList attrList)
        {
            // Recursive collector. A deleted element is skipped along with its whole subtree.
            // Transposed names come first, then child attributes, then child elements or event
            // frames when their collection type is being exported.
            if (exportInfo != null && baseElement != null && !baseElement.IsDeleted)
            {
                if (getTransposedAttrValues)
                {
                    if (attrNames != null)
                    {
                        foreach (String attrName in attrNames)
                        {
                            if (!String.IsNullOrEmpty(attrName))
                            {
                                // Each name is resolved relative to baseElement, so the same
                                // "|Name" heading picks a different attribute on each element
                                // visited.
                                AFAttribute attr = AFAttribute.FindAttribute(attrName, baseElement);
                                // Only live attributes with a data reference are added, and never
                                // twice.
                                if ((attr != null) && !attr.IsDeleted && attr.DataReference != null && !attrList.ContainsItem(attr, false))
                                {
                                    attrList.Add(attr);
                                }
                            }
                        }
                    }
                }

                // The full and internal collections are exclusive here: when both flags are true,
                // only the full collection runs.
                if (getAllReferencedAttrValues)
                {
                    // handle attributes of attributes ...
                    CollectChildAttrsHavingReferencedData(baseElement.Attributes, ref attrList);
                }
                else if (getInternalReferencedAttrValues)
                {
                    // handle attributes of attributes ...
                    CollectChildAttrsHavingInternalReferencedData(baseElement.Attributes, ref attrList);
                }

                AFElement parentElement = baseElement as AFElement;
                // Child elements are visited only when AFElements is among the exported types.
                // Otherwise only the given element's own attributes are collected.
                if (parentElement != null && parentElement.Elements != null && exportInfo.IsExportingType(typeof(AFElements)))
                {
                    foreach (AFElement element in parentElement.Elements)
                    {
                        CollectAttributesHavingReferencedData(exportInfo, element, getTransposedAttrValues, getAllReferencedAttrValues, getInternalReferencedAttrValues, attrNames, ref attrList);
                    }
                }

                // Child event frames are visited only when AFEventFrames is exported, and they add
                // to the same list as their parent, which in the ExportList route is
                // eventFrameAttrList.
                AFEventFrame parentEventFrame = baseElement as AFEventFrame;
                if (parentEventFrame != null && parentEventFrame.EventFrames != null && exportInfo.IsExportingType(typeof(AFEventFrames)))
                {

                    foreach (AFEventFrame childEventFrame in parentEventFrame.EventFrames)
                    {
                        CollectAttributesHavingReferencedData(exportInfo, childEventFrame, getTransposedAttrValues, getAllReferencedAttrValues, getInternalReferencedAttrValues, attrNames, ref attrList);
                    }
                }
            }
        }
        #endregion
    }
}
