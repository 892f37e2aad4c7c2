/*
 * Exports the active Excel worksheet's used range to a delimited text file and sets the enabled
 * state and tooltips of the builder ribbon's controls from the current PI server and AF database
 * connection. ProcessWorksheet reads the sheet in pages of rows and learns column positions from
 * the heading row. It then sorts each data row as PI-specific or AF-specific, writing only the
 * kind requested and counting both. The enable methods share the connection fields piSvr, ps and
 * db and the remembered lastPIServer, lastAFServer and lastDatabase names, and they route every
 * Delete button change through EnableDeleteButtonIfPossible. connectOnDemand fills those fields,
 * asking for a database when no PI System is set, then refreshes the labels and AF buttons.
 */
using System;
using System.Collections;
using System.Data;
using System.IO;
using System.Linq;
using System.Diagnostics;
using System.Windows.Forms;
using System.Collections.Generic;
using System.Runtime.CompilerServices;
using Microsoft.Office.Tools.Ribbon;
using Excel = Microsoft.Office.Interop.Excel;
using Microsoft.Office.Tools;
using Microsoft.VisualStudio.Tools.Applications.Runtime;
using OSIsoft.AF;
using OSIsoft.AF.Asset;
using OSIsoft.AF.PI;
using OSIsoft.AF.UI;
using OSIsoft.AF.Notification;
using OSIsoft.AF.Search;
using OSIsoft.AF.UnitsOfMeasure;
using OSIsoft.AF.Data;
using OSIsoft.AF.Time;
using OSIsoft.AF.EventFrame;
namespace PIAFBuilder {
    /// <summary>
    /// The PIAF Builder custom ribbon extension
    /// </summary>
    public partial class PIAFBuilderRibbon : Microsoft.Office.Tools.Ribbon.RibbonBase {
        
        /// <summary>
        /// Processes worksheet and optionally exports to a csv file
        /// </summary>
        /// <returns>true if any rows were found for export</returns>
        private bool ProcessWorksheet(Excel.Worksheet activeWorksheet, bool includeDBInformation, bool selectedColumnPresent, bool processAFRows, string csvPath, IList<string> headers, out int numPISpecificRows, out int numAFSpecificRows) {
            // Identity names that mark a row as PI-side when they appear in its identity cell;
            // they are converted to strings once here and compared case-insensitively for every
            // row.
            string piIdentityType = OSIsoft.AF.AFIdentity.PIIdentity.ToString();
            string piIdentityMappingType = OSIsoft.AF.AFIdentity.PIIdentityMapping.ToString();
            string pIPointType = OSIsoft.AF.AFIdentity.PIPoint.ToString();
            string digitalStateSetKey = PIAFBuilder.Properties.NonTranslatable.LABEL_DigitalStateSet;
            string digitalStateIdentifier = PIAFBuilder.Properties.NonTranslatable.LABEL_DigitalState;
            // Both counters start at zero, so an empty csvPath skips all reading and writing and
            // the method returns false.
            numPISpecificRows = 0;
            numAFSpecificRows = 0;
            
            if (!(string.IsNullOrEmpty(csvPath))) {
                StreamWriter sw = new StreamWriter(csvPath);
                try {
                    if ((sw != null)) {
                        Excel.Range rng = activeWorksheet.UsedRange;
                        if ((rng != null)) {
                            
                            // Resets the text color of the whole used range to black before
                            // export, including rows beyond the counted content rows.
                            rng.Font.Color = System.Drawing.ColorTranslator.ToOle(System.Drawing.Color.Black);

                            int colCount = ThisAddIn.GetUsedColumnCount(activeWorksheet);
                            int rowCount = rng.Rows.Count;
                            int numEmptyColumns = ThisAddIn.NumberOfEmptyColumnsNeeded;
                            int rowContentsCount = 0;
                            // numEmptyColumns is capped at the used column count before it is
                            // passed to GetUsedRowCount; when it ends at zero, rowContentsCount
                            // stays 0, the export loop never runs and the file holds no rows.
                            if (colCount < numEmptyColumns)
                                numEmptyColumns = colCount;
                            if (numEmptyColumns > 0) {
                                rowContentsCount = ThisAddIn.GetUsedRowCount(activeWorksheet, 1, rowCount, numEmptyColumns);
                            }
                            
                            // Error cells are cleared only when there is at least one row below
                            // the heading, covering rows 2 through the last content row of the
                            // Error column.
                            if (rowContentsCount > 1) {
                                // Clear out any previous errors
                                int errorColumnIndex = ThisAddIn.GetColumnIndex(activeWorksheet, PIAFBuilder.Properties.NonTranslatable.COL_HDG_Error);
                                if ((errorColumnIndex > 0)) {
                                    Excel.Range errorRange = activeWorksheet.Range[(object)activeWorksheet.Cells[2, errorColumnIndex], (object)activeWorksheet.Cells[rowContentsCount, errorColumnIndex]];
                                    if ((errorRange != null)) {
                                        errorRange.Clear();
                                    }
                                }
                            }
                            
                            // The field separator follows the current culture's list separator,
                            // for example a comma in en-US and a semicolon in many European
                            // cultures, so the file matches what Excel expects on the same
                            // machine.
                            string columnListSeparator = System.Globalization.CultureInfo.CurrentCulture.TextInfo.ListSeparator;
                            
                            // Process in 'chunks' of rows, ExportRowPageSize at a time
                            int startRowIndex = 1;
                            // The first chunk ends at the page size or at the last content row,
                            // whichever is smaller; with a page size of 1000 and 2500 content
                            // rows, the chunks are rows 1-1000, 1001-2000 and 2001-2500.
                            int endRowIndex = rowContentsCount > ThisAddIn.ExportRowPageSize ? ThisAddIn.ExportRowPageSize : rowContentsCount;
                            // These column positions are set while the heading row is written and
                            // stay 0 when a heading is absent; they persist across chunks, so
                            // later chunks reuse what the first row found.
                            int idColumnIndex = 0;
                            int dbColumnIndex = 0;
                            int parentColumnIndex = 0;
                            int tagColumnIndex = 0;
                            while (startRowIndex <= rowContentsCount) {
                                Excel.Range chunkRange = activeWorksheet.Range[(object)activeWorksheet.Cells[startRowIndex, 1], (object)activeWorksheet.Cells[endRowIndex, colCount]];
                                if ((chunkRange != null)) {
                                    int rowCount2 = chunkRange.Rows.Count;
                                    // Reading Value from a multi-cell range gives a 1-based
                                    // two-dimensional array, hence the indexes from 1; a
                                    // single-cell range gives a scalar, so the cast yields null
                                    // and that chunk is skipped.
                                    System.Array myvalues = chunkRange.Cells.Value[Excel.XlRangeValueDataType.xlRangeValueDefault] as System.Array;
                                    if (((myvalues != null) && (myvalues.Length > 0))) {
                                        string selectionIndicator = PIAFBuilder.Properties.NonTranslatable.LABEL_SelectionIndicator;
                                        for (int i = 1; (i <= rowCount2); i = (i + 1)) {
                                            // True only for row 1 of the first chunk, which is the
                                            // heading row; later chunks start at other rows, so
                                            // they never re-read headings.
                                            bool firstRowOnChunkPage = ((startRowIndex == 1) && (i == 1));
                                            for (int j = 1; (j <= colCount); j = (j + 1)) {
                                                if ((j != 1)) {
                                                    sw.Write(columnListSeparator);
                                                }
                                                bool itemFound = false;
                                                // Blank cells come back as null; they write nothing,
                                                // leaving only the separator so column positions
                                                // stay aligned.
                                                object tmpValue = myvalues.GetValue(i, j);
                                                if (tmpValue != null) {
                                                    string tmpString = tmpValue.ToString();
                                                    if (!(string.IsNullOrEmpty(tmpString))) {
                                                        itemFound = true;
                                                        // When the heading check rewrites tmpString,
                                                        // tmpValue is replaced too so the written heading
                                                        // matches the one added to headers.
                                                        if (firstRowOnChunkPage && (headers != null)) {
                                                            if (ThisAddIn.FixupColumnHeadingTypo(activeWorksheet, j, ref tmpString))
                                                                tmpValue = tmpString;
                                                            headers.Add(tmpString);
                                                        }
                                                        // Check first column to see if we need to skip row due to selection or trying to export PI while exporting AF
                                                        if ((!(firstRowOnChunkPage) && (j == 1))) {
                                                            // A row not marked with the selection indicator is
                                                            // dropped: a lone separator is written and the loop
                                                            // ends, so the file still holds one line for that
                                                            // worksheet row.
                                                            if ((selectedColumnPresent && !(string.Equals(tmpString, selectionIndicator, StringComparison.OrdinalIgnoreCase)))) {
                                                                // Not selected
                                                                sw.Write(columnListSeparator);
                                                                break;
                                                            }
                                                            if ((idColumnIndex > 0)) {
                                                                // Have an id column, determine what we are processing
                                                                string idString = myvalues.GetValue(i, idColumnIndex) as string;
                                                                // When exporting AF rows, a row is PI-side if its
                                                                // identity is one of the PI kinds, or if it is empty
                                                                // and no Parent column exists; such rows are counted
                                                                // as PI and dropped, all others are counted as AF
                                                                // and written.
                                                                if (processAFRows) {
                                                                    if (((string.IsNullOrEmpty(idString) && (parentColumnIndex == 0)) || (string.Equals(idString, pIPointType, StringComparison.OrdinalIgnoreCase) || string.Equals(idString, digitalStateSetKey, StringComparison.OrdinalIgnoreCase) || string.Equals(idString, digitalStateIdentifier, StringComparison.OrdinalIgnoreCase) || string.Equals(idString, piIdentityType, StringComparison.OrdinalIgnoreCase) || string.Equals(idString, piIdentityMappingType, StringComparison.OrdinalIgnoreCase)))) {
                                                                        ++numPISpecificRows;
                                                                        sw.Write(columnListSeparator);
                                                                        break;
                                                                    }
                                                                    ++numAFSpecificRows;
                                                                }
                                                                else {
                                                                    // When exporting PI rows, the test mirrors the AF
                                                                    // branch: a non-empty identity, or a Parent column,
                                                                    // combined with a non-PI identity makes the row
                                                                    // AF-side, counted and dropped. Everything else
                                                                    // falls through and is counted as PI.
                                                                    if ((!(string.IsNullOrEmpty(idString)) || (parentColumnIndex != 0))) {
                                                                        if (!(string.Equals(idString, pIPointType, StringComparison.OrdinalIgnoreCase) || string.Equals(idString, digitalStateSetKey, StringComparison.OrdinalIgnoreCase) || string.Equals(idString, digitalStateIdentifier, StringComparison.OrdinalIgnoreCase) || string.Equals(idString, piIdentityType, StringComparison.OrdinalIgnoreCase) || string.Equals(idString, piIdentityMappingType, StringComparison.OrdinalIgnoreCase))) {
                                                                            ++numAFSpecificRows;
                                                                            sw.Write(columnListSeparator);
                                                                            break;
                                                                        }
                                                                    }
                                                                    ++numPISpecificRows;
                                                                }
                                                            }
                                                            else {
                                                                // Without an identity column, a tag column marks
                                                                // every row PI, dropped only when exporting AF. A
                                                                // Parent column alone marks rows AF but they are
                                                                // written in either mode. With neither, rows count
                                                                // as PI.
                                                                if ((tagColumnIndex > 0)) {
                                                                    ++numPISpecificRows;
                                                                    if (processAFRows) {
                                                                        sw.Write(columnListSeparator);
                                                                        break;
                                                                    }
                                                                }
                                                                else if ((parentColumnIndex > 0)) {
                                                                    ++numAFSpecificRows;
                                                                }
                                                                else {
                                                                    ++numPISpecificRows;
                                                                }
                                                            }
                                                        }
                                                        // Values containing a quote, CR, LF or the separator
                                                        // are wrapped in quotes with inner quotes doubled;
                                                        // for example a"b becomes "a""b".
                                                        if (( ((tmpString.IndexOfAny("\"\n\r".ToCharArray()) > -1) || (tmpString.IndexOf(columnListSeparator, StringComparison.Ordinal) > -1))
                                                                    == true)) {
                                                            sw.Write(string.Concat("\"", tmpString.Replace("\"", "\"\""), "\""));
                                                        }
                                                        else {
                                                            // Unquoted values are written from tmpValue, which
                                                            // holds the corrected heading text when the heading
                                                            // check changed it.
                                                            sw.Write(tmpValue.ToString());
                                                        }
                                                        // While writing the heading row, the Identity, tag
                                                        // and Parent headings fix the column positions used
                                                        // to classify every data row; the Name column is
                                                        // tracked only when database information is
                                                        // requested.
                                                        if ((firstRowOnChunkPage)) {
                                                            if (string.Equals(tmpString, PIAFBuilder.Properties.NonTranslatable.COL_HDG_Identity, StringComparison.OrdinalIgnoreCase)) {
                                                                idColumnIndex = j;
                                                            }
                                                            else if (string.Equals(tmpString, "tag", StringComparison.OrdinalIgnoreCase)) {
                                                                tagColumnIndex = j;
                                                            }
                                                            else if (string.Equals(tmpString, PIAFBuilder.Properties.NonTranslatable.COL_HDG_Parent, StringComparison.OrdinalIgnoreCase)) {
                                                                parentColumnIndex = j;
                                                            }
                                                            if ((includeDBInformation && string.Equals(tmpString, PIAFBuilder.Properties.NonTranslatable.COL_HDG_Name, StringComparison.OrdinalIgnoreCase))) {
                                                                dbColumnIndex = j;
                                                            }
                                                        }
                                                    }
                                                    else {
                                                        // An empty heading still adds an empty entry so each
                                                        // headers index matches its worksheet column.
                                                        if (((firstRowOnChunkPage && (headers != null))
                                                                    == true)) {
                                                            headers.Add(string.Empty);
                                                        }
                                                    }
                                                }
                                                else {
                                                    if (((firstRowOnChunkPage && (headers != null))
                                                                == true)) {
                                                        headers.Add(string.Empty);
                                                    }
                                                }
                                                // Stop with first column if flag is set
                                                if ((!(itemFound) && (j == 1) && !(firstRowOnChunkPage) && selectedColumnPresent)) {
                                                    sw.Write(columnListSeparator);
                                                    break;
                                                }
                                            }
                                            // Each worksheet row ends with a newline here, whether
                                            // it was written in full or dropped after its first
                                            // separator.
                                            sw.WriteLine("");
                                            // Straight after the heading row, an extra line
                                            // records where the data came from, placing values
                                            // under the Parent, Name and Identity columns and
                                            // leaving other columns empty.
                                            if ((includeDBInformation && (startRowIndex == 1) && (i == 1))) {
                                                // Output database and AF Server
                                                string dbName = ((db != null) ? db.Name : lastDatabase);
                                                string serverName = ((db != null) ? db.PISystem.Name : lastAFServer);
                                                for (int j = 1; (j <= colCount); j = (j + 1)) {
                                                    if ((j != 1)) {
                                                        sw.Write(columnListSeparator);
                                                    }
                                                    // Column 1 takes the selection marker when a
                                                    // selection column exists, even if it is also the
                                                    // Parent, Name or Identity column, so the extra line
                                                    // is kept by a selected-rows filter.
                                                    if ((j == 1) & selectedColumnPresent) {
                                                        sw.Write(PIAFBuilder.Properties.NonTranslatable.LABEL_SelectionIndicator);
                                                    }
                                                    else if ((j == parentColumnIndex)) {
                                                        sw.Write(serverName);
                                                    }
                                                    else if ((j == dbColumnIndex)) {
                                                        sw.Write(dbName);
                                                    }
                                                    else if ((j == idColumnIndex)) {
                                                        // Output database identity
                                                        sw.Write(OSIsoft.AF.AFIdentity.Database.ToString());
                                                    }
                                                }
                                                sw.WriteLine("");
                                            }
                                        }
                                    }
                                }
                                // Both ends advance by one page; the end is clamped to the last
                                // content row, and the loop stops once the start passes it.
                                startRowIndex += ThisAddIn.ExportRowPageSize;
                                endRowIndex += ThisAddIn.ExportRowPageSize;
                                if ((endRowIndex > rowContentsCount)) {
                                    endRowIndex = rowContentsCount;
                                }
                            }
                        }
                    }
                }
                finally {
                    // The writer is closed even when reading the worksheet throws; the exception
                    // itself still propagates to the caller.
                    if ((sw != null)) {
                        sw.Close();
                    }
                }
            }
            
            // Return false if nothing found in range
            return ((numAFSpecificRows > 0) || (numPISpecificRows > 0));
        }
        
        /// <summary>
        /// Private member holding AF categories identity
        /// </summary>
        private OSIsoft.AF.AFIdentity CategoriesIdentity {
            // The identity is computed lazily and cached; 0 means not yet computed, so while db is
            // null it stays 0 and is retried on the next read.
            get {
                if (((categoriesIdentity == 0) 
                            && (db != null))) {
                    AFCategoriesCollection categories = new AFCategoriesCollection(db);
                    if ((categories != null)) {
                        categoriesIdentity = OSIsoft.AF.UI.AFHelper.GetIdentity(categories);
                    }
                }
                
                return categoriesIdentity;
            }
        }
        
        /// <summary>
        /// Displays selection dialog for selecting which object types to view headers for
        /// </summary>
        private void DisplayHeaders(IdentityWrapper identity, bool connectToPISystem = true) {
            // The operation counts PI items as available only when a PI server name has been
            // remembered.
            bool itemsAvailableInPISystem = !(string.IsNullOrEmpty(lastPIServer));
            
            // InitializeOperation decides whether header generation may go ahead; when it returns
            // false no dialog is shown.
            if (!(InitializeOperation(BuilderOperation.GenerateHeaders, true, itemsAvailableInPISystem, connectToPISystem))) {
                return ;
            }
            
            // For a worksheet in the legacy PI tag format, the dialog gets a fixed list holding
            // only the PI Point type and the passed identity is ignored.
            if (ThisAddIn.WorksheetIsLegacyPITagFormat(Globals.ThisAddIn.ActiveWorksheet)) {
                
                // N.B. This is currently here to maintain previous drop down identity behavior for PI Point operations
                List<IdentityWrapper> testTypes = new List<IdentityWrapper>();
                testTypes.Add(new IdentityWrapper(OSIsoft.AF.AFIdentity.PIPoint, typeof(OSIsoft.AF.PI.PIPoint)));
                
                using (ColumnSelectionDlg dlg = new ColumnSelectionDlg(piSvr, db, testTypes, CategoriesIdentity, null, null, false, false, null)) {
                    dlg.ShowDialog();
                }
            }
            else {
                // Other worksheets give the dialog no fixed type list and pass the requested
                // identity through instead.
                using (ColumnSelectionDlg dlg = new ColumnSelectionDlg(piSvr, db, null, CategoriesIdentity, null, null, false, true, identity)) {
                    dlg.ShowDialog();
                }
            }
        }
        
        /// <summary>
        /// Display settings dialog for import and export operations as appropriate
        /// </summary>
        private void DisplaySettings(BuilderOperation operation) {
            using (SettingsDialog dlg = new SettingsDialog()) {
                dlg.OptionType = operation;
                // Options change only when the dialog is accepted; on cancel the current import
                // and export settings stay as they were.
                if ((dlg.ShowDialog() == System.Windows.Forms.DialogResult.OK)) {
                    Globals.ThisAddIn.ImportOpts = dlg.ImportOpts;
                    ExportSettings exportOpts = dlg.ExportOpts;
                    Globals.ThisAddIn.ExportOpts = exportOpts;
                    if ((exportOpts != null)) {
                        // The Delete button is re-evaluated against the new deletion setting, but
                        // only when export options were returned.
                        EnableDeleteButtonIfPossible(true, exportOpts.EnableDeletion);
                    }
                }
            }
        }
        
        /// <summary>
        /// Disables/Enables all AF specific buttons
        /// </summary>
        private void EnableAllAFButtons(bool enable) {
            // Without export options, deletion counts as allowed and the Delete button depends
            // only on enable and write access.
            SelectAllBtn.Enabled = enable;
            DeselectAllBtn.Enabled = enable;
            ResetToTemplateBtn.Enabled = enable;
            ExportSettings exportOpts = Globals.ThisAddIn.ExportOpts;
            if ((exportOpts != null)) {
                EnableDeleteButtonIfPossible(enable, exportOpts.EnableDeletion);
            }
            else {
                EnableDeleteButtonIfPossible(enable, true);
            }
            PublishBtn.Enabled = enable;
            PublishBtn.SuperTip = (enable ? PIAFBuilder.Properties.Resources.SUPERTIP_Publish : PIAFBuilder.Properties.Resources.SUPERTIP_NoWritePrivileges);
            EditPIAFGroup.DialogLauncher.Enabled = enable;
            ImportSecurityMenu.Enabled = enable;
            ImportLibraryMenu.Enabled = enable;
            ImportElementsMenu.Enabled = enable;
            ImportAnalysesMenu.Enabled = enable;
            ImportEventFramesMenu.Enabled = enable;
            RefreshBtn.Enabled = enable;
            ShowValuesInRowsCheckBox.Enabled = enable;
            ShowValuesInColumnsCheckBox.Enabled = enable;
			
			// The time context list is usable only while AF buttons are enabled and values are
			// shown in rows or in columns.
			if (enable && (ShowValuesInRowsCheckBox.Checked || ShowValuesInColumnsCheckBox.Checked)) {
                timeContextCombo.Enabled = true;
			}
            else {
                timeContextCombo.Enabled = false;
            }
            ImportGroup.DialogLauncher.Enabled = enable;
            HeadersBtn.Enabled = enable;
            SettingsBtn.Enabled = enable;
            // Security and event-frame controls follow the connected PI System's features rather
            // than enable, and stay as they were when no PI System is set.
            if ((ps != null)) {
                bool aFSecurity = ps.Supports(PISystemFeatures.SecurityIdentities);
                assetServerSecurityMenu.Enabled = aFSecurity;
                assetServerSecurityMenu.SuperTip = (aFSecurity ? PIAFBuilder.Properties.Resources.SUPERTIP_AFSecurityMenu : PIAFBuilder.Properties.Resources.MSG_AFSecurity_Objects_Not_Supported);
                bool eventFramesEnabled = ps.Supports(PISystemFeatures.EventFrames);
                ImportEventFrameTemplatesBtn.Enabled = eventFramesEnabled;
                ImportEventFrameTemplatesBtn.SuperTip = (eventFramesEnabled ? PIAFBuilder.Properties.Resources.SUPERTIP_ImportEventFrameTemplates : PIAFBuilder.Properties.Resources.MSG_EventFrames_Not_Supported);
                FindEventFramesBtn.Enabled = eventFramesEnabled;
                FindEventFramesBtn.SuperTip = (eventFramesEnabled ? PIAFBuilder.Properties.Resources.SUPERTIP_FindEventFrames : PIAFBuilder.Properties.Resources.MSG_EventFrames_Not_Supported);
                FindEventFrameAttributesBtn.Enabled = eventFramesEnabled;
                FindEventFrameAttributesBtn.SuperTip = (eventFramesEnabled ? PIAFBuilder.Properties.Resources.SUPERTIP_FindEventFrameAttributes : PIAFBuilder.Properties.Resources.MSG_EventFrames_Not_Supported);
                PersistedEventFrameSearchesBtn.Enabled = eventFramesEnabled;
                PersistedEventFrameSearchesBtn.SuperTip = (eventFramesEnabled ? PIAFBuilder.Properties.Resources.SUPERTIP_PersistedEventFrameSearches : PIAFBuilder.Properties.Resources.MSG_EventFrames_Not_Supported);
            }
            // Publish is set again from write capability, replacing the value from enable above: a
            // PI server object or remembered PI server name, or write access to the connected
            // database, is enough.
            bool couldWrite = ((piSvr != null) 
                        || !(string.IsNullOrEmpty(lastPIServer)));
            if ((db != null)) {
                couldWrite = (couldWrite || db.Security.CanWrite);
            }
            PublishBtn.Enabled = couldWrite;
            PublishBtn.SuperTip = (couldWrite ? PIAFBuilder.Properties.Resources.SUPERTIP_Publish : PIAFBuilder.Properties.Resources.SUPERTIP_NoWritePrivileges);
        }
        
        /// <summary>
        /// Enables/Disables NotificationRuleCategory button
        /// </summary>
        /// <param name="enable">null value makes the action version specific</param>
        private void EnableNotificationRuleCategories(bool? enable) {
            // A connected PI System decides by its notification-rule support and enable is
            // ignored; without one, enable applies, and null leaves the button enabled.
            bool nrs = true;
            if ((ps != null)) {
                nrs = ps.Supports(PISystemFeatures.NotificationRules);
            }
            else {
                if (enable.HasValue) {
                    nrs = enable.Value;
                }
            }
            ImportNotificationRuleCategoriesBtn.Enabled = nrs;
            ImportNotificationRuleCategoriesBtn.SuperTip = (nrs ? PIAFBuilder.Properties.Resources.SUPERTIP_ImportNotificationRuleCategories : PIAFBuilder.Properties.Resources.MSG_NotificationRulesNotSupported);
        }
        
        /// <summary>
        /// Disables/Enables all PI specific buttons
        /// </summary>
        private void EnableAllPIButtons(bool enable) {
            // Only the PI import menus and data server security menu change here; shared buttons
            // are handled by EnableAllCommonButtons.
            ImportPIPointsMenu.Enabled = enable;
            ImportDigitalStatesMenu.Enabled = enable;
            dataServerSecurityMenu.Enabled = enable;
        }
        
        /// <summary>
        /// Disables/Enables all common buttons
        /// </summary>
        private void EnableAllCommonButtons(bool enable) {
            // Covers the buttons shared by PI and AF work; unlike EnableAllAFButtons, Publish here
            // follows enable directly.
            SelectAllBtn.Enabled = enable;
            DeselectAllBtn.Enabled = enable;
            ExportSettings exportOpts = Globals.ThisAddIn.ExportOpts;
            if ((exportOpts != null)) {
                EnableDeleteButtonIfPossible(enable, exportOpts.EnableDeletion);
            }
            else {
                EnableDeleteButtonIfPossible(enable, true);
            }
            PublishBtn.Enabled = enable;
            EditPIAFGroup.DialogLauncher.Enabled = enable;
            RefreshBtn.Enabled = enable;
            ImportGroup.DialogLauncher.Enabled = enable;
            HeadersBtn.Enabled = enable;
            SettingsBtn.Enabled = enable;
        }
        
        /// <summary>
        /// Disables/Enables Delete button based on current settings and current write permission
        /// </summary>
        private void EnableDeleteButtonIfPossible(bool enableIfPossible, bool deleteAllowed) {
            // With a database connected, write access must be present before deleteAllowed is even
            // considered; with no database, deleteAllowed alone decides. For example, a read-only
            // database gives a disabled button with the no-write tooltip.
            if (enableIfPossible) {
                bool couldDelete = true;
                if ((db != null)) {
                    couldDelete = db.Security.CanWrite;
                }
                if (couldDelete) {
                    DeleteBtn.Enabled = deleteAllowed;
                    DeleteBtn.SuperTip = (deleteAllowed ? PIAFBuilder.Properties.Resources.SUPERTIP_Delete : PIAFBuilder.Properties.Resources.SUPERTIP_DeleteNotEnabled);
                }
                else {
                    DeleteBtn.Enabled = false;
                    DeleteBtn.SuperTip = PIAFBuilder.Properties.Resources.SUPERTIP_NoWritePrivileges;
                }
            }
            else {
                // When disabling, enableIfPossible is false, so the button is turned off and its
                // tooltip reset to the normal Delete text.
                DeleteBtn.Enabled = enableIfPossible;
                DeleteBtn.SuperTip = PIAFBuilder.Properties.Resources.SUPERTIP_Delete;
            }
        }
        
        /// <summary>
        /// Updates the displayed buttons with lastest connection information
        /// </summary>
        private void UpdateConnectionText() {
            // Each menu shows its remembered name, or the None label when the name is null or
            // empty.
            string tmpStr = (string.IsNullOrEmpty(lastPIServer) ? PIAFBuilder.Properties.Resources.LABEL_None : lastPIServer);
            PIServerMenu.Label = tmpStr;
            tmpStr = (string.IsNullOrEmpty(lastAFServer) ? PIAFBuilder.Properties.Resources.LABEL_None : lastAFServer);
            // Doubling each ampersand makes a server or database name show a literal ampersand
            // rather than being read as an accelerator marker.
            AFServerMenu.Label = tmpStr.Replace("&", "&&");
            tmpStr = (string.IsNullOrEmpty(lastDatabase) ? PIAFBuilder.Properties.Resources.LABEL_None : lastDatabase);
            AFDBMenu.Label = tmpStr.Replace("&", "&&");
        }
        
        /// <summary>
        /// Connects to PI Server and/or AF Database on demand as needed at time of operation
        /// </summary>
        private void connectOnDemand(bool connectToPIServer, bool connectToPISystem) {
            // Connect to PI Server if desired and not already connected
            if (connectToPIServer) {
                // A new connection is needed when there is no server object, its name differs from
                // the remembered one, or it has no connection info or is not connected.
                bool requiresConnection = false;
                if (((piSvr == null) 
                            || !(piSvr.Name.Equals(lastPIServer, System.StringComparison.OrdinalIgnoreCase)))) {
                    // Dropping a server object with a different name forces a fresh lookup by the
                    // remembered name below.
                    piSvr = null;
                    requiresConnection = true;
                }
                else {
                    PIConnectionInfo info;
                    info = piSvr.ConnectionInfo;
                    if ((info == null)) {
                        requiresConnection = true;
                    }
                    else if (((info != null) 
                                && !(info.IsConnected))) {
                        requiresConnection = true;
                    }
                }
                if (requiresConnection) {
                    if ((piSvr == null)) {
                        PIServers piSvrs;
                        piSvrs = new PIServers();
                        // The server is looked up by the remembered name in the known PI servers
                        // collection; when no match is returned, piSvr stays null and no
                        // connection is tried.
                        piSvr = piSvrs[lastPIServer];
                    }
                    if ((piSvr != null)) {
                        try {
                            piSvr.Connect(true, null);
                        }
                        catch (Exception ex) {
                            // A failed connection is reported with its message in a warning box
                            // and piSvr is cleared, so the next call tries again.
                            ThisAddIn.ShowMessageBox(string.Format(System.Globalization.CultureInfo.CurrentCulture, PIAFBuilder.Properties.Resources.MSG_PIServerConnectionError, ex.Message), PIAFBuilder.Properties.Resources.LABEL_PIServerConnectionError, System.Windows.Forms.MessageBoxButtons.OK, System.Windows.Forms.MessageBoxIcon.Warning, System.Windows.Forms.MessageBoxDefaultButton.Button1);
                            piSvr = null;
                        }
                        if ((piSvr != null)) {
                            // A successful PI server connection enables the AF button set, which
                            // in turn recomputes Publish from the new connection.
                            EnableAllAFButtons(true);
                        }
                    }
                }
            }
            
            // Connect to PI System if desired and not already connected
            if ((connectToPISystem && (ps == null))) {
                // The PI System path runs only while no PI System is set; the systems list is
                // created once and refreshed on later calls.
                if ((pses == null)) {
                    pses = new PISystems();
                }
                else {
                    pses.Refresh();
                }
                
                if ((pses != null)) {
                    // The dialog starts from the remembered server and database; cancelling, or
                    // returning no database, leaves ps null so the next call asks again.
                    using (ConnectDatabaseDialog dlg = new ConnectDatabaseDialog(lastAFServer, lastDatabase)) {
                        if ((dlg.ShowDialog() == System.Windows.Forms.DialogResult.OK)) {
                            db = dlg.Database;
                            if ((db != null)) {
                                ps = db.PISystem;
                                // Connection changes on the chosen PI System are now reported to
                                // ps_ConnectChanged; because this runs only when ps was null, each
                                // new PI System gets one subscription here.
                                ps.ConnectChanged += new EventHandler(ps_ConnectChanged);
                                lastAFServer = ps.Name;
                                lastDatabase = db.Name;
                                UpdateConnectionText();
                                EnableAllAFButtons(true);
                                // The chosen AF server and database names are saved to the
                                // registry.
                                UserSettings.SaveRegistryString(PIAFBuilder.Properties.NonTranslatable.LABEL_ExcelRegKey, PIAFBuilder.Properties.NonTranslatable.LABEL_AFServerRegValue, lastAFServer);
                                UserSettings.SaveRegistryString(PIAFBuilder.Properties.NonTranslatable.LABEL_ExcelRegKey, PIAFBuilder.Properties.NonTranslatable.LABEL_DatabaseRegValue, lastDatabase);
                            }
                        }
                    }
                }
            }
        }
    }
}
