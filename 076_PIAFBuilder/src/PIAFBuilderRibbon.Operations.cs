/*
 * Lets ribbon commands choose a PI System and AF database and check access before they move
 * objects between the active worksheet and a PI server or AF database. InternalSelectDB works out
 * which system and database to preselect, shows the selection dialog, and stores the choice in the
 * shared ps, db, lastAFServer and lastDatabase fields and in the registry, where the Load handler
 * reads it back at startup. InitializeOperation is the gate that most commands pass first: it
 * checks that the sheet is writable, connects, refreshes, and checks permissions. If the chosen
 * database has been deleted, it can call InternalSelectDB again. Delete and Publish write the
 * selected rows to temporary PI and AF CSV files, set the importMode field, and run
 * PublishOperation inside a ProgressDialog. They then copy its row errors back and delete the
 * temporary files in a finally block. The import and find handlers pass InitializeOperation, then
 * GetImportOptions, then ImportObject.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Data;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Threading;
using System.Windows.Forms;
using Excel = Microsoft.Office.Interop.Excel;
using Microsoft.Office.Tools.Ribbon;
using OSIsoft.AF;
using OSIsoft.AF.Asset;
using OSIsoft.AF.Data;
using OSIsoft.AF.Time;
using OSIsoft.AF.UI;
using OSIsoft.AF.UI.Search;
using OSIsoft.AF.PI;
using PIAFBuilder.Properties;

namespace PIAFBuilder
{
    public partial class PIAFBuilderRibbon
    {
        /// <summary>
        /// Resolves a PI System and a database to preselect, then shows the database selection
        /// dialog. Fields change only when the user picks a database; if the dialog returns null,
        /// ps, db and the stored names stay as they were.
        /// </summary>
        private void InternalSelectDB()
        {
            bool badAFServer = false; // If the name of the Server in lastAFServer is not found, or it's not specified then use the Default PI System specified in PI SMT

            // Starting from the current db means that, when ps is already set, the dialog opens on
            // the database in use.
            AFDatabase origdb = db;
            PISystem system = ps;

            if (system == null)
            {
                // The PISystems collection is created the first time it is needed and kept in pses
                // for later calls.
                if (pses == null)
                {
                    pses = new OSIsoft.AF.PISystems();
                }

                if (pses != null)
                {
                    // With no PI Systems defined there is nothing to select from, so the user is
                    // asked whether to define one first.
                    if (pses.Count == 0)
                    {
                        // Ask user if they want to define a new configuration database...
                        DialogResult result = DrawingHelper.ShowQuestionMessage(null, Resources.LABEL_NoAFServersDefined, null, Resources.PROMPT_DefineAFServer);
                        if (result == DialogResult.Yes)
                        {
                            // Show the NewPISystem Dialog - nulls in there so that the Help button and HelpProvider will not activate...
                            system = AFOperations.NewPISystem(null, pses, string.Empty, true);
                        }

                        // If the user declined, or the new-system dialog left the collection
                        // empty, there is no system to offer, so the method returns without
                        // showing the selection dialog.
                        if (pses.Count == 0)
                        {
                            return;
                        }
                    }

                    // When lastAFServer is empty, system stays null, or holds the system just
                    // created above, and the selection dialog makes no connection attempt first.
                    if (!string.IsNullOrEmpty(lastAFServer))
                    {
                        // The name indexer returns null for an unknown server, so a stale registry
                        // value falls back to the default PI System, and badAFServer records the
                        // switch.
                        system = pses[lastAFServer];
                        if (system == null)
                        {
                            system = pses.DefaultPISystem;

                            //UI05CR00556701: 'Connect to the default PI-AF server' was not checked as there were no PI-AF servers defined - added this line
                            badAFServer = true;
                        }

                        if (system != null)
                        {
                            // Connects only when the system is not already connected. A failed
                            // connect clears system, so the dialog opens with no preselected
                            // system instead of failing here.
                            if (!(system.ConnectionInfo != null && system.ConnectionInfo.IsConnected))
                            {
                                try
                                {
                                    system.Connect();
                                }
                                catch (Exception)
                                {
                                    system = null;
                                }
                            }
                        }
                    }
                }

                // In this branch the current db is dropped, so the database to preselect is worked
                // out again from the stored names below.
                origdb = null;
            }

            // After a fallback to the default system, lastDatabase belongs to another server, so
            // that system's default database is preselected instead. Otherwise the database is
            // looked up by its stored name, which can also yield null.
            if (system != null && origdb == null)
            {
                if (badAFServer)
                {
                    // Default the Database to the Default AFDatabase of the PI System
                    origdb = system.Databases.DefaultDatabase;
                }
                else if (!string.IsNullOrEmpty(lastDatabase))
                {
                    origdb = system.Databases[lastDatabase];
                }
            }

            // Returns the chosen database, or null when the user cancels; the last two arguments
            // give the help file and topic for the dialog's Help button.
            AFDatabase tempdb = AFOperations.SelectDatabase(null, system, origdb, AFHelp.FindHelpFile("PIAFBuilderUserGuide.chm"), "GUID-D7064829-1B05-4B22-8FC2-26B89C35C6F7.html");

            if (tempdb != null)
            {
                // The PI System is taken from the chosen database, not from the system passed in,
                // since the user may switch servers inside the dialog.
                ps = tempdb.PISystem;
                lastAFServer = ps.Name;
                // NOTE: Handles the case where the Server is switched...
                // If the Configuration DB becomes unavailable, clean-up...
                ps.ConnectChanged += new EventHandler(ps_ConnectChanged);
                db = tempdb;
                lastDatabase = db.Name;
                UpdateConnectionText();

                EnableAllAFButtons(true);
                EnableAllCommonButtons(true);

                // Both names are saved so that PIAFBuilderRibbon_Load can restore them in the next
                // session.
                UserSettings.SaveRegistryString(NonTranslatable.LABEL_ExcelRegKey, NonTranslatable.LABEL_AFServerRegValue, lastAFServer);
                UserSettings.SaveRegistryString(NonTranslatable.LABEL_ExcelRegKey, NonTranslatable.LABEL_DatabaseRegValue, lastDatabase);
            }
        }

        /// <summary>
        /// Returns true only when the operation may go ahead. The flags choose which checks run:
        /// the culture cache refresh, the worksheet protection check, the PI server check and the
        /// PI System/database check. For example, a Publish whose selection has only PI rows passes
        /// connectToPIServer true and connectToPISystem false, so only piSvr is checked and
        /// refreshed.
        /// </summary>
        private bool InitializeOperation(BuilderOperation op, bool refreshCulture, bool checkWorksheetOperationsAllowed, bool connectToPIServer, bool connectToPISystem)
        {
            bool initOK = true;

            if (refreshCulture)
            {
                // Clearing the cached culture data lets number and date formats changed in Windows
                // take effect without restarting Excel.
                Thread.CurrentThread.CurrentCulture.ClearCachedData();
                Thread.CurrentThread.CurrentUICulture.ClearCachedData();
            }

            // Prevent export or import when the active sheet is a protected sheet
            // or contains any protected range.
            if (checkWorksheetOperationsAllowed)
            {
                initOK = WorksheetOperationsAllowed();
            }

            if (initOK)
            {
                // Runs with the same two flags before the checks below, which then read piSvr, ps
                // and db.
                this.connectOnDemand(connectToPIServer, connectToPISystem);

                if (connectToPIServer)
                {
                    if (piSvr != null)
                    {
                        piSvr.Refresh();
                    }
                    else
                    {
                        // GenerateHeaders is the one operation that may continue when a PI server
                        // was requested but piSvr is null.
                        if (op != BuilderOperation.GenerateHeaders)
                        {
                            initOK = false;
                        }
                    }
                }

                if (initOK)
                {
                    if (connectToPISystem)
                    {
                        if (ps != null && db != null)
                        {
                            // Refreshing both objects makes IsDeleted and the Security rights
                            // below reflect the server's current state and not cached values.
                            ps.Refresh();
                            db.Refresh();
                            if (!db.IsDeleted)
                            {
                                // The configuration database needs admin rights for any operation
                                // that asks for the PI System, whatever the operation is.
                                if (db == ps.Databases.ConfigurationDatabase && !db.Security.HasAdmin)
                                {
                                    ThisAddIn.ShowMessageBox(Resources.MSG_NoAdminPrivileges, Resources.LABEL_Import_Error, MessageBoxButtons.OK, MessageBoxIcon.Warning, MessageBoxDefaultButton.Button1);
                                    initOK = false;
                                }
                                else
                                {
                                    // Write rights are needed only for Delete and Publish; Browse,
                                    // Find and Import get past this check with read access.
                                    if ((op == BuilderOperation.Delete || op == BuilderOperation.Publish) && !db.Security.CanWrite)
                                    {
                                        string caption = (op == BuilderOperation.Delete) ? Resources.LABEL_Delete_Error : Resources.LABEL_Publish_Error;
                                        // When missing rights would be granted by running
                                        // elevated, the message tells the user to run as
                                        // administrator instead of reporting missing write rights.
                                        if (AFHelper.CurrentUserWouldBeAnAdminButIsNotBecauseOfUAC(ps))
                                        {
                                            ThisAddIn.ShowMessageBox(Resources.MSG_RunAsAdministrator, caption, MessageBoxButtons.OK, MessageBoxIcon.Warning, MessageBoxDefaultButton.Button1);
                                        }
                                        else
                                        {
                                            ThisAddIn.ShowMessageBox(Resources.MSG_NoWritePrivileges, caption, MessageBoxButtons.OK, MessageBoxIcon.Warning, MessageBoxDefaultButton.Button1);
                                        }

                                        initOK = false;
                                    }
                                }
                            }
                            else
                            {
                                // The database no longer exists, so both fields are cleared. This
                                // also makes InternalSelectDB take its ps == null path and resolve
                                // the system again from lastAFServer.
                                ps = null;
                                db = null;

                                string title;
                                // Picks the caption for the deleted-database prompt; Import and
                                // Refresh share the retrieve caption, and any other operation gets
                                // the generic error caption.
                                switch (op)
                                {
                                    case BuilderOperation.Browse:
                                        title = Resources.LABEL_Browse_Error;
                                        break;
                                    case BuilderOperation.Delete:
                                        title = Resources.LABEL_Delete_Error;
                                        break;
                                    case BuilderOperation.Publish:
                                        title = Resources.LABEL_Publish_Error;
                                        break;
                                    case BuilderOperation.Find:
                                        title = Resources.LABEL_Find_Error;
                                        break;
                                    case BuilderOperation.Import:
                                    case BuilderOperation.Refresh:
                                        title = Resources.LABEL_Retrieve_Error;
                                        break;
                                    default:
                                        title = Resources.LABEL_Error;
                                        break;
                                }

                                // The operation fails unless the user agrees to choose another
                                // database and ends up with both ps and db set.
                                initOK = false;
                                DialogResult result = ThisAddIn.ShowMessageBox(Resources.MSG_DB_Deleted, title, MessageBoxButtons.YesNo, MessageBoxIcon.Question, MessageBoxDefaultButton.Button1);
                                if (result == DialogResult.Yes)
                                {
                                    InternalSelectDB();
                                    if (ps != null && db != null)
                                    {
                                        initOK = true;
                                    }
                                }
                            }
                        }
                        else
                        {
                            // A PI System was requested but none is selected; the operation is
                            // refused here without a message.
                            initOK = false;
                        }
                    }
                }
            }

            return initOK;
        }

        /// <summary>
        /// Overload that always runs the worksheet protection check; the import and find handlers
        /// use it, while Delete and Publish check the sheet themselves and call the longer form.
        /// </summary>
        private bool InitializeOperation(BuilderOperation op, bool refreshCulture, bool connectToPIServer, bool connectToPISystem)
        {
            return InitializeOperation(op, refreshCulture, true, connectToPIServer, connectToPISystem);
        }

        /// <summary>
        /// Returns null when svr is null or has no identities collection; otherwise it returns a
        /// new list. Through reflection, it looks for a static non-public property on the server's
        /// type, named by PIIdentitiesToExcludeName. If that property yields a
        /// Dictionary&lt;string, long&gt;, any identity whose ID appears among the dictionary's
        /// values is left out. For example, with values {7, 9}, identities with IDs 7 and 9 are
        /// dropped and the rest are kept in their original order.
        /// </summary>
        private static List<PIIdentity> GetValidPIIdentities(PIServer svr)
        {
            List<PIIdentity> idList = null;

            if (svr != null)
            {
                // Attempt to retrieve an exclusion list
                Dictionary<string, long> access = null;
                // GetProperty returns null when the property does not exist, so the method then
                // simply returns every identity.
                PropertyInfo info = svr.GetType().GetProperty(PIIdentitiesToExcludeName, BindingFlags.Static | BindingFlags.NonPublic | BindingFlags.GetProperty);
                if (info != null)
                {
                    access = info.GetValue(svr, null) as Dictionary<string, long>;
                }

                PIIdentities idAll = svr.Identities;
                if (idAll != null)
                {
                    idList = new List<PIIdentity>();
                    if (access != null)
                    {
                        foreach (PIIdentity idx in idAll)
                        {
                            if (idx != null)
                            {
                                // Matching is done against the dictionary's values, not its keys,
                                // so each identity costs a scan of the dictionary.
                                if (!access.ContainsValue(idx.ID))
                                {
                                    idList.Add(idx);
                                }
                            }
                        }
                    }
                    else
                    {
                        // Without an exclusion list, the identities are copied as they are; null
                        // entries are skipped only in the filtered path above.
                        idList = idAll.ToList<PIIdentity>();
                    }
                }
            }

            return idList;
        }

        /// <summary>
        /// Enables the errors button only when the last operation left at least one error, and
        /// stores the operation's caption in lastOperationText.
        /// </summary>
        private void SetErrorsBtnState(string operationText)
        {
            ErrorsBtn.Enabled = (errors != null && errors.Count > 0);
            lastOperationText = operationText;
        }

        /// <summary>
        /// Sets Excel's UI language as the thread UI culture, restores the last PI server, AF
        /// server and database names and the import options, and enables the button groups from
        /// what was found. The finally block resets loading even if a step throws.
        /// </summary>
        private void PIAFBuilderRibbon_Load(object sender, RibbonUIEventArgs e)
        {
            try
            {
                loading = true;

                if (!DesignMode)
                {
                    if (Globals.ThisAddIn != null)
                    {
                        if (!isCultureSet)
                        {
                            // Excel reports its UI language as a language ID, which GetCultureInfo
                            // turns into a culture. isCultureSet makes sure this happens only on
                            // the first load.
                            CultureInfo ci = CultureInfo.GetCultureInfo(Globals.ThisAddIn.Application.LanguageSettings[Microsoft.Office.Core.MsoAppLanguageID.msoLanguageIDUI]);
                            if (ci != null)
                            {
                                Thread.CurrentThread.CurrentUICulture = ci;
                                isCultureSet = true;
                            }
                        }

                        // Use an uppercase tab label on Excel 2013 only.
                        try
                        {
                            string ver = Globals.ThisAddIn.Application.Version;
                            if (!string.IsNullOrEmpty(ver))
                            {
                                // Takes the first two characters of the version string: "15.0"
                                // gives "15", which is parsed as 15 and compared with
                                // uppercaseLabelVersion. A one-digit major version such as "9.0"
                                // gives "9.", which fails to parse and is absorbed by the empty
                                // catch.
                                string majorVer = ver.Substring(0, 2);
                                if (!string.IsNullOrEmpty(majorVer) && Convert.ToInt16(majorVer, System.Globalization.CultureInfo.InvariantCulture) == uppercaseLabelVersion)
                                {
                                    PIAFBuilderRibbonTab.Label = PIAFBuilderRibbonTab.Label.ToUpper(CultureInfo.CurrentCulture);
                                }
                            }
                        }
                        catch
                        {
                        }
                    }

                    lastPIServer = UserSettings.GetRegistryString(NonTranslatable.LABEL_ExcelRegKey, NonTranslatable.LABEL_PIServerRegValue, string.Empty);
                    bool hasPIServerOrDefined = true;
                    // An empty stored PI server name disables the PI buttons below.
                    if (string.IsNullOrEmpty(lastPIServer))
                    {
                        hasPIServerOrDefined = false;
                    }

                    lastAFServer = UserSettings.GetRegistryString(NonTranslatable.LABEL_ExcelRegKey, NonTranslatable.LABEL_AFServerRegValue, string.Empty);
                    bool hasDBOrDefined = true;
                    // Without an AF server, any stored database name is meaningless, so it is
                    // cleared and the AF buttons are disabled.
                    if (string.IsNullOrEmpty(lastAFServer))
                    {
                        hasDBOrDefined = false;
                        lastDatabase = string.Empty;
                    }
                    else
                    {
                        lastDatabase = UserSettings.GetRegistryString(NonTranslatable.LABEL_ExcelRegKey, NonTranslatable.LABEL_DatabaseRegValue, string.Empty);
                    }

                    UpdateConnectionText();

                    if (Globals.ThisAddIn != null)
                    {
                        ImportSettings opts = Globals.ThisAddIn.ImportOpts;
                        if (opts != null)
                        {
                            ShowValuesInRowsCheckBox.Checked = opts.ShowValuesInRows;
                            ShowValuesInColumnsCheckBox.Checked = opts.ShowValuesInColumns;
                            timeContextCombo.Text = opts.ImportDataTimeContext;
                        }
                    }

                    this.EnableAllAFButtons(hasDBOrDefined);
                    this.EnableAllPIButtons(hasPIServerOrDefined);
                    // The common buttons need only one of the two sides to be configured.
                    this.EnableAllCommonButtons(hasDBOrDefined || hasPIServerOrDefined);
                    this.ptSearchCriteria = new PIPointCriteria();
                    // The search criteria are restored under the same key that
                    // FindPIPointsBtn_Click saves them to after each search.
                    this.ptSearchCriteria.RestoreCriteria(kInternalPIPointsKey);
                }
            }
            finally
            {
                loading = false;
            }
        }

        /// <summary>
        /// Automatic calculation is turned off around marking every row, and finally restores the
        /// previous mode even if the selection throws.
        /// </summary>
        private void SelectAllBtn_Click(object sender, RibbonControlEventArgs e)
        {
            try
            {
                Globals.ThisAddIn.DisableAutoCalculations();
                internalSelectAllRows(true, false);
            }
            finally
            {
                Globals.ThisAddIn.RestoreCalculationMode();
            }
        }

        /// <summary>
        /// The same pattern as SelectAllBtn_Click, with false to clear the marks on every row.
        /// </summary>
        private void DeselectAllBtn_Click(object sender, RibbonControlEventArgs e)
        {
            try
            {
                Globals.ThisAddIn.DisableAutoCalculations();
                internalSelectAllRows(false, false);
            }
            finally
            {
                Globals.ThisAddIn.RestoreCalculationMode();
            }
        }

        /// <summary>
        /// Builds the union of the used ranges of up to five recognised columns, intersects it with
        /// the current selection, and overwrites the cells in that intersection with the reset
        /// command text. A warning is shown when no recognised column exists, no cells are
        /// selected, or the selection misses every recognised column.
        /// </summary>
        private void ResetToTemplateBtn_Click(object sender, RibbonControlEventArgs e)
        {
            Excel.Worksheet sheet = Globals.ThisAddIn.ActiveWorksheet;
            if (sheet != null)
            {
                // We can only mutate the cell contents if this is a writeable worksheet.
                if (WorksheetOperationsAllowed())
                {
                    Excel.Range resetRange = null;

                    // Matches not Contains
                    Excel.Range range = ThisAddIn.FindUsedColumnRange(sheet, NonTranslatable.COL_HDG_AttributeDataReference, StringSearchType.Matches);
                    if (range != null)
                    {
                        resetRange = range;
                    }

                    // Matches not Contains
                    Excel.Range range2 = ThisAddIn.FindUsedColumnRange(sheet, NonTranslatable.COL_HDG_AttributeValue, StringSearchType.Matches);
                    if (range2 != null)
                    {
                        if (resetRange == null)
                        {
                            resetRange = range2;
                        }
                        else
                        {
                            // Union joins ranges that need not be next to each other, so the
                            // columns may be anywhere on the sheet.
                            resetRange = sheet.Application.Union(resetRange, range2);
                        }
                    }

                    // StartsWith not Contains
                    Excel.Range range3 = ThisAddIn.FindUsedColumnRange(sheet, NonTranslatable.COL_HDG_PIPointList.Substring(0, 2), StringSearchType.StartsWith);
                    if (range3 != null)
                    {
                        if (resetRange == null)
                        {
                            resetRange = range3;
                        }
                        else
                        {
                            resetRange = sheet.Application.Union(resetRange, range3);
                        }
                    }

                    // Matches not Contains
                    Excel.Range range4 = ThisAddIn.FindUsedColumnRange(sheet, NonTranslatable.COL_HDG_TimeRule, StringSearchType.Matches);
                    if (range4 != null)
                    {
                        if (resetRange == null)
                        {
                            resetRange = range4;
                        }
                        else
                        {
                            resetRange = sheet.Application.Union(resetRange, range4);
                        }
                    }

                    // Matches not Contains
                    Excel.Range range5 = ThisAddIn.FindUsedColumnRange(sheet, NonTranslatable.COL_HDG_ResetRule, StringSearchType.Matches);
                    if (range5 != null)
                    {
                        if (resetRange == null)
                        {
                            resetRange = range5;
                        }
                        else
                        {
                            resetRange = sheet.Application.Union(resetRange, range5);
                        }
                    }

                    if (resetRange != null)
                    {
                        // The cast gives null when the selection is not a cell range, for example
                        // a selected chart, which leads to the no-cells message.
                        Excel.Range selectFor = sheet.Application.Selection as Excel.Range;
                        if (selectFor != null)
                        {
                            // Intersect gives null when the selection and the resettable columns
                            // do not overlap.
                            Excel.Range intResetRange = sheet.Application.Intersect(selectFor, resetRange);
                            if (intResetRange != null)
                            {
                                try
                                {
                                    // WI 154117: While greatly improved, ResetToTemplate can be slow -- so it's best to turn off
                                    // screenupdates, eventing, and calculations before doing the reset...
                                    Globals.ThisAddIn.DisableAutoCalculations();
                                    intResetRange.Clear();
                                    // Setting Value2 on a multi-cell range writes the same command
                                    // text into every cell of the intersection.
                                    intResetRange.Value2 = NonTranslatable.TEXT_ResetToTemplateCommand;
                                }
                                finally
                                {
                                    Globals.ThisAddIn.RestoreCalculationMode();
                                }
                            }
                            else
                            {
                                ThisAddIn.ShowMessageBox(Resources.MSG_NoSelectedCellsInResettableColumns, Resources.LABEL_ResetToTemplate, MessageBoxButtons.OK, MessageBoxIcon.Warning, MessageBoxDefaultButton.Button1);
                                return;
                            }
                        }
                        else
                        {
                            ThisAddIn.ShowMessageBox(Resources.MSG_NoCellsAreSelected, Resources.LABEL_ResetToTemplate, MessageBoxButtons.OK, MessageBoxIcon.Warning, MessageBoxDefaultButton.Button1);
                            return;
                        }
                    }
                    else
                    {
                        ThisAddIn.ShowMessageBox(Resources.MSG_NoValidColumnsForResetToTemplate, Resources.LABEL_ResetToTemplate, MessageBoxButtons.OK, MessageBoxIcon.Warning, MessageBoxDefaultButton.Button1);
                    }
                }
            }
        }

        /// <summary>
        /// Writes the selected rows to temporary CSV files, asks for confirmation, checks
        /// connections and rights, then runs PublishOperation in delete mode under a progress
        /// dialog. An empty PI or AF file path tells InitializeOperation not to check that side.
        /// The culture cache is cleared here, so InitializeOperation is told not to refresh it, and
        /// the sheet check is done here too, so it is skipped there.
        /// </summary>
        private void DeleteBtn_Click(object sender, RibbonControlEventArgs e)
        {
            Thread.CurrentThread.CurrentCulture.ClearCachedData();
            Thread.CurrentThread.CurrentUICulture.ClearCachedData();

            Excel.Worksheet sheet = Globals.ThisAddIn.ActiveWorksheet;
            if (sheet != null)
            {
                // Initialize...
                // We can only mutate the cell contents if this is a writeable worksheet.
                if (WorksheetOperationsAllowed())
                {
                    try
                    {
                        IList<string> usedColumns;
                        // match is false when no rows are selected for processing. The two file
                        // paths are written straight into the fields that the finally block cleans
                        // up.
                        bool match = WriteToCSVFile(BuilderOperation.Delete, sheet, false, out this.csvAFInputFilePath, out this.csvPIInputFilePath, out usedColumns);
                        if (match)
                        {
                            DialogResult res = ThisAddIn.ShowMessageBox(Resources.PROMPT_Delete_Objects, Resources.LABEL_Delete_Objects,
                                                MessageBoxButtons.YesNo, MessageBoxIcon.Question, MessageBoxDefaultButton.Button1);
                            if (res == DialogResult.Yes)
                            {
                                if (InitializeOperation(BuilderOperation.Delete, false, false, !string.IsNullOrEmpty(csvPIInputFilePath), !string.IsNullOrEmpty(csvAFInputFilePath)))
                                {
                                    // The importMode field is set before the progress dialog runs
                                    // PublishOperation, which receives BuilderOperation.Delete as
                                    // its operation.
                                    importMode = OSIsoft.AF.PIImportMode.ElementTemplateAttribute | OSIsoft.AF.PIImportMode.Delete;

                                    using (ProgressDialog launcher = new ProgressDialog(Globals.ThisAddIn.ActiveWorksheet, null, true))
                                    {
                                        if (launcher != null)
                                        {
                                            launcher.ShowDialog(null, Resources.LABEL_Delete_Objects, this.PublishOperation, BuilderOperation.Delete);

                                            // The dialog's row errors and error list are copied
                                            // into the ribbon's fields, and the errors button is
                                            // enabled only if errors exist.
                                            rowsInError = launcher.RowsInError;
                                            errors = launcher.Errors;
                                            SetErrorsBtnState(Resources.LABEL_Delete_Objects);
                                        }
                                    }
                                }
                            }
                        }
                        else
                        {
                            ThisAddIn.ShowMessageBox(Resources.MSG_NoRowsSelectedForProcessing, Resources.LABEL_Delete_Objects, MessageBoxButtons.OK, MessageBoxIcon.Information, MessageBoxDefaultButton.Button1);
                        }
                    }
                    finally
                    {
                        // Temporary files are deleted whether the user declined, the checks failed
                        // or the operation threw, and each path is reset to empty. Exceptions from
                        // the deletes are swallowed so that cleanup never replaces an earlier
                        // error.
                        try
                        {
                            if (!string.IsNullOrEmpty(this.csvPIInputFilePath))
                            {
                                File.Delete(this.csvPIInputFilePath);
                                this.csvPIInputFilePath = string.Empty;
                            }

                            if (!string.IsNullOrEmpty(this.csvAFInputFilePath))
                            {
                                File.Delete(this.csvAFInputFilePath);
                                this.csvAFInputFilePath = string.Empty;
                            }
                        }
                        catch (Exception)
                        {
                        }
                    }
                }
            }
        }

        /// <summary>
        /// Publishes the selected rows in the same way as DeleteBtn_Click, but first shows the
        /// options dialog. Its choices build the import mode: ElementTemplateAttribute, plus
        /// EditMode, plus one flag for each ticked option. For example, ticking PI point creation
        /// and unique-ID preservation gives ElementTemplateAttribute | EditMode |
        /// CreateOrUpdatePIPoints | PreserveUniqueID.
        /// </summary>
        private void PublishBtn_Click(object sender, RibbonControlEventArgs e)
        {
            Thread.CurrentThread.CurrentCulture.ClearCachedData();
            Thread.CurrentThread.CurrentUICulture.ClearCachedData();

            Excel.Worksheet sheet = Globals.ThisAddIn.ActiveWorksheet;
            if (sheet != null)
            {
                // Initialize...
                //   We can only mutate the cell contents if this is a writeable worksheet.
                if (WorksheetOperationsAllowed())
                {
                    try
                    {
                        IList<string> usedColumns;
                        bool match = WriteToCSVFile(BuilderOperation.Publish, sheet, false, out this.csvAFInputFilePath, out this.csvPIInputFilePath, out usedColumns);
                        if (match)
                        {
                            // Note that parent is null in order to prevent the pop-up dialog and its associated parent from displaying
                            // a Blueprint icon and accompanying taskbar entry...
                            using (EditAFOptionsDialog pubOptsDialog = new EditAFOptionsDialog(string.IsNullOrEmpty(this.csvAFInputFilePath) && !string.IsNullOrEmpty(this.csvPIInputFilePath)))
                            {
                                if (pubOptsDialog != null)
                                {
                                    if (pubOptsDialog.ShowDialog() == DialogResult.OK)
                                    {
                                        ExportSettings opts = pubOptsDialog.ExportOpts;
                                        // The chosen options are stored on the add-in as soon as
                                        // OK is pressed, even if the connection and permission
                                        // checks below later fail.
                                        Globals.ThisAddIn.ExportOpts = opts; // Push settings into the settings...
                                        importMode = OSIsoft.AF.PIImportMode.ElementTemplateAttribute;
                                        // If the dialog returns null options, nothing is
                                        // published, although importMode has already been set.
                                        if (opts != null)
                                        {
                                            importMode = importMode | opts.EditMode;

                                            if (opts.CreateOrUpdatePIPoints)
                                            {
                                                importMode = importMode | OSIsoft.AF.PIImportMode.CreateOrUpdatePIPoints;
                                            }

                                            if (opts.AutomaticallyCreateCategories)
                                            {
                                                importMode = importMode | OSIsoft.AF.PIImportMode.AutoCreateCategories;
                                            }

                                            if (opts.PreserveUniqueIDs)
                                            {
                                                importMode = importMode | OSIsoft.AF.PIImportMode.PreserveUniqueID;
                                            }

                                            if (InitializeOperation(BuilderOperation.Publish, false, false, !string.IsNullOrEmpty(csvPIInputFilePath), !string.IsNullOrEmpty(csvAFInputFilePath)))
                                            {
                                                // Unlike Delete, Publish passes importColHeaderList
                                                // to the progress dialog.
                                                using (ProgressDialog launcher = new ProgressDialog(Globals.ThisAddIn.ActiveWorksheet, importColHeaderList, true))
                                                {
                                                    if (launcher != null)
                                                    {
                                                        launcher.ShowDialog(null, Resources.LABEL_Publish_Objects, this.PublishOperation, BuilderOperation.Publish);

                                                        rowsInError = launcher.RowsInError;
                                                        errors = launcher.Errors;
                                                        SetErrorsBtnState(Resources.LABEL_Publish_Objects);
                                                    }
                                                }
                                            }
                                        }
                                    }
                                }
                            }
                        }
                        else
                        {
                            ThisAddIn.ShowMessageBox(Resources.MSG_NoRowsSelectedForProcessing, Resources.LABEL_Publish_Objects, MessageBoxButtons.OK, MessageBoxIcon.Information, MessageBoxDefaultButton.Button1);
                        }
                    }
                    finally
                    {
                        try
                        {
                            if (!string.IsNullOrEmpty(this.csvPIInputFilePath))
                            {
                                File.Delete(this.csvPIInputFilePath);
                                this.csvPIInputFilePath = string.Empty;
                            }

                            if (!string.IsNullOrEmpty(this.csvAFInputFilePath))
                            {
                                File.Delete(this.csvAFInputFilePath);
                                this.csvAFInputFilePath = string.Empty;
                            }
                        }
                        catch (Exception)
                        {
                        }
                    }
                }
            }
        }

        private void EditPIAFGroup_DialogLauncherClick(object sender, RibbonControlEventArgs e)
        {
            // Opens the shared settings display in PI/AF settings mode.
            DisplaySettings(BuilderOperation.EditPIAFSettings);
        }

        private void ImportAllPIPointsBtn_Click(object sender, RibbonControlEventArgs e)
        {
            // Needs only the PI server and a writable sheet. GetImportOptions fills the
            // importTypeList and importColHeaderList fields, and the import runs only when both
            // are set.
            if (InitializeOperation(BuilderOperation.Import, true, true, false))
            {
                IdentityWrapper pixidentity;
                if (GetImportOptions(AFIdentity.PIPoint, typeof(PIPoint), false, null, null, out importTypeList, out importColHeaderList, out pixidentity))
                {
                    if (importTypeList != null && importColHeaderList != null)
                    {
                        // Setup to import...
                        ImportObject(piSvr, typeof(PIPoint));
                    }
                }
            }
        }

        private void FindPIPointsBtn_Click(object sender, RibbonControlEventArgs e)
        {
            if (InitializeOperation(BuilderOperation.Find, true, true, false) && ptSearchCriteria != null)
            {
                // The cached search results are reset only when the PI server changed since the
                // last search. Names are compared ignoring case, so "SrvA" followed by "srva"
                // keeps the cached points.
                bool refreshCriteria = !string.Equals(lastPIServerUsedForTagSearch, lastPIServer, StringComparison.OrdinalIgnoreCase);
                if (refreshCriteria)
                {
                    ptSearchCriteria.PIPoints = null;
                    ptSearchCriteria.TotalPIPointsFound = null;
                }

                // The criteria are passed by ref, so whatever the user edits in the dialog is
                // saved below; null or an empty list means nothing is imported.
                List<PIPoint> points = AFOperations.FindPIPoints(null, lastPIServer, true, false, true, ref ptSearchCriteria, AFHelp.FindHelpFile("PIAFBuilderUserGuide.chm"), "GUID-2F9A2D43-AC8C-4934-8465-2C5B2F2E5A96.html", true, false, refreshCriteria, false);
                if (points != null)
                {
                    if (points.Count > 0)
                    {
                        IdentityWrapper pixidentity;
                        if (GetImportOptions(AFIdentity.PIPoint, typeof(PIPoint), false, null, points, out importTypeList, out importColHeaderList, out pixidentity))
                        {
                            if (importTypeList != null && importColHeaderList != null)
                            {
                                // Setup to import...
                                ImportObject(points, null);
                            }
                        }
                    }
                }

                // Used to help determine when to reset the points.
                lastPIServerUsedForTagSearch = lastPIServer;

                ptSearchCriteria.SaveCriteria(kInternalPIPointsKey);
            }
        }

        /// <summary>
        /// Follows the same sequence as ImportAllPIPointsBtn_Click, but for digital state sets,
        /// using the enumeration set identity and the PIStateSets type.
        /// </summary>
        private void ImportAllDigitalStatesBtn_Click(object sender, RibbonControlEventArgs e)
        {
            if (InitializeOperation(BuilderOperation.Import, true, true, false))
            {
                IdentityWrapper pixidentity;
                if (GetImportOptions(AFIdentity.EnumerationSet, typeof(PIStateSets), false,null, null, out importTypeList, out importColHeaderList, out pixidentity))
                {
                    if (importTypeList != null && importColHeaderList != null)
                    {
                        // Setup to import...
                        ImportObject(piSvr, typeof(PIStateSets));
                    }
                }
            }
        }

    }
}
