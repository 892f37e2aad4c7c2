/*
 * Builds the add-in's Excel ribbon and moves worksheet data to and from an AF database and a PI
 * server through temporary CSV files. The constructor sets the thread UI culture from Office's UI
 * language before it builds the controls and the time-context list. Select and deselect first
 * check that no cell edit is in progress. Both they and CSV generation check column A for the
 * selection column, which may prompt the user to restore it. GenerateCSVFiles turns the sheet into
 * an AF file and, when points are present, a PI file; PublishOperation imports those files, and
 * RefreshOperation exports back into the results file. Connections, export sources, column lists
 * and file paths sit in fields shared by these steps, so they must be set before an import or
 * export runs.
 */
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.ComponentModel;
using System.Diagnostics;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Threading;
using System.Windows.Forms;
using Microsoft.Office;
using Microsoft.Office.Tools.Ribbon;
using Excel = Microsoft.Office.Interop.Excel;
using Microsoft.VisualBasic;
using OSIsoft.AF;
using OSIsoft.AF.Asset;
using OSIsoft.AF.PI;
using OSIsoft.AF.Search;
using OSIsoft.AF.UI;

namespace PIAFBuilder
{
    public partial class PIAFBuilderRibbon : RibbonBase
    {
        /// <summary>
        /// AF database used for AF imports and handed to the column dialog; PublishOperation calls
        /// ApplyChanges on it only when it is non-null.
        /// </summary>
        private AFDatabase db = null;
        private AFIdentity categoriesIdentity;
        private bool loading = false;
        private bool isCultureSet = false;
        /// <summary>
        /// Export sources read by ExportFromAFOperation (afContext, timeContextObj) and
        /// ExportFromPIOperation (piContext); those methods take only a progress handler, so these
        /// fields must be set before a refresh runs.
        /// </summary>
        private object afContext;
        private object piContext;
        private object timeContextObj;
        /// <summary>
        /// Column descriptions and object types for the current layout; both export methods turn
        /// each non-null column into its ToString text for the header list, and the PI export
        /// copies the types into a List&lt;object&gt;.
        /// </summary>
        private IList<AFCsvColumn> importColHeaderList;
        private IList<Type> importTypeList;
        Collection<int> rowsInError;
        Collection<string> errors;
        /// <summary>
        /// Modes passed unchanged to the SDK's CSV export and import calls.
        /// </summary>
        private PIExportMode exportMode;
        private PIImportMode importMode;
        private PIPointCriteria ptSearchCriteria;
        /// <summary>
        /// Connections used for PI-side (piSvr) and AF-side (ps) column catalogues, imports and
        /// exports; GetImportOptions and VerifySelectedColumn test each one for null before asking
        /// it for CSV columns.
        /// </summary>
        private PIServer piSvr;
        private PISystem ps;
        private PISystems pses;
        private const string kInternalPIPointsKey = "Excel\\PIPointSearchCriteria";
        private const string PIIdentitiesToExcludeName = "PIIdentitiesToExcludeOnExport";
        private const int uppercaseLabelVersion = 15;
        private const string IsPISystemDirectoryName = "IsPISystemDirectoryDatabase";

        /// <summary>
        /// Input CSV paths for the PI and AF sides plus the export target; PublishOperation and
        /// RefreshOperation act on a side only when its input path is non-empty, so an empty path
        /// means that side is skipped.
        /// </summary>
        private string csvAFInputFilePath;
        private string csvPIInputFilePath;
        private string csvResultsFilePath;

        private string lastAFServer;
        private string lastDatabase;
        private string lastOperationText;
        private string lastPIServer;
        private string lastPIServerUsedForTagSearch;
        private string lastSelectedTimeContextText;
        private StringListDialog errDlg;
        /// <summary>
        /// Time the constructor took, measured from entry to after the dropdown items are built.
        /// </summary>
        private TimeSpan duration;

        private IContainer components;
        internal RibbonGroup ConnectionGroup;
        internal RibbonGroup EditPIAFGroup;
        internal RibbonGroup ImportGroup;
        internal RibbonTab PIAFBuilderRibbonTab;
        internal RibbonLabel DatabaseLabel;
        internal RibbonLabel AFServerLabel;
        internal RibbonLabel PIServerLabel;
        internal RibbonGroup ResourcesGroup;
        internal RibbonSeparator separator7;
        internal RibbonSeparator separator10;
        internal RibbonSeparator separator3;
        internal RibbonSeparator separator4;
        internal RibbonSeparator separator5;
        internal RibbonComboBox timeContextCombo;
        internal RibbonCheckBox ShowValuesInRowsCheckBox;
        internal RibbonCheckBox ShowValuesInColumnsCheckBox;
        internal RibbonSeparator separator8;
        internal RibbonSeparator separator2;
        internal RibbonGroup DataGroup;
        internal RibbonSeparator separator1;
        internal RibbonSeparator separator6;
        internal RibbonSeparator separator9;
        internal RibbonSeparator separator11;
        internal RibbonSeparator separator13;
        internal RibbonSeparator separator12;
        internal RibbonSeparator separator14;
        internal RibbonSeparator separator15;

        public PIAFBuilderRibbon()
            :
            base(Globals.Factory.GetRibbonFactory())
        {
            Stopwatch s = new Stopwatch();
            s.Start();
            // Office reports its UI language as an LCID; turning it into a CultureInfo and making
            // it the thread UI culture before InitializeComponent makes resource lookups for the
            // ribbon labels follow Office's language rather than the thread's default.
            if ((Globals.ThisAddIn != null) && (!isCultureSet))
            {
                CultureInfo q = CultureInfo.GetCultureInfo(Globals.ThisAddIn.Application.LanguageSettings[Microsoft.Office.Core.MsoAppLanguageID.msoLanguageIDUI]);
                if (q != null)
                {
                    Thread.CurrentThread.CurrentUICulture = q;
                    isCultureSet = true;
                }
            }
            // Controls must exist before the time items are added; InitializeTimeDropdownItems
            // adds nothing if timeContextCombo is null.
            InitializeComponent();
            InitializeTimeDropdownItems();
            duration = s.Elapsed;
        }
        /// <summary>
        /// Fills the time-context combo in this order: yesterday midnight, today midnight, now, and
        /// a custom date/time entry. The three fixed entries carry a time abbreviation in Tag,
        /// while the custom entry's Tag is null, which sets it apart from the others. Each item is
        /// added only if the factory returned one.
        /// </summary>
        private void InitializeTimeDropdownItems()
        {
            if (this.timeContextCombo != null)
            {
                RibbonDropDownItem itemYesterday = this.Factory.CreateRibbonDropDownItem();
                if (itemYesterday != null)
                {
                    itemYesterday.Label = PIAFBuilder.Properties.Resources.LABEL_ValuesAtYesterdayMidnight;
                    itemYesterday.Tag = PIAFBuilder.Properties.Resources.LABEL_TimeYesterdayAbbreviation;
                    timeContextCombo.Items.Add(itemYesterday);
                }
                RibbonDropDownItem itemToday = this.Factory.CreateRibbonDropDownItem();
                if (itemToday != null)
                {
                    itemToday.Label = PIAFBuilder.Properties.Resources.LABEL_ValuesAtTodayMidnight;
                    itemToday.Tag = PIAFBuilder.Properties.Resources.LABEL_TimeTodayAbbreviation;
                    timeContextCombo.Items.Add(itemToday);
                }
                RibbonDropDownItem itemNow = this.Factory.CreateRibbonDropDownItem();
                if (itemNow != null)
                {
                    itemNow.Label = PIAFBuilder.Properties.Resources.LABEL_ValuesAtCurrentTime;
                    itemNow.Tag = PIAFBuilder.Properties.Resources.LABEL_TimeNowAbbreviation;
                    timeContextCombo.Items.Add(itemNow);
                }
                RibbonDropDownItem itemCustom = this.Factory.CreateRibbonDropDownItem();
                if (itemCustom != null)
                {
                    itemCustom.Label = PIAFBuilder.Properties.Resources.LABEL_SelectDateTime;
                    itemCustom.Tag = null;
                    timeContextCombo.Items.Add(itemCustom);
                }
            }
        }

        /// <summary>
        /// Returns a unique path ending in .csv that is built from a fresh temp name, so a temp
        /// name X.tmp gives X.tmp.csv. GetTempFileName creates an empty file at X.tmp. With
        /// createFile true, that file is moved to the .csv name, so the returned path exists and is
        /// empty. Otherwise the .tmp file is deleted and nothing exists at the returned path. Any
        /// leftover file at the .csv name is deleted first, because File.Move fails if the target
        /// exists.
        /// </summary>
        private static string CreateCSVFilePath(bool createFile)
        {
            string filepath = Microsoft.VisualBasic.FileIO.FileSystem.GetTempFileName();
            string newFilePath = filepath + ".csv";
            if (File.Exists(newFilePath)) File.Delete(newFilePath);
            if (createFile)
            {
                File.Move(filepath, newFilePath);
            }
            else
            {
                if (File.Exists(filepath)) File.Delete(filepath);
            }
            return newFilePath;
        }

        //actually, these two are the same. Cutting just puts a dashed box around the area
        private static bool CutOrCopyInProgress()
        {
            // True when Excel has a source range marked for paste in either mode.
            Excel.XlCutCopyMode c = Globals.ThisAddIn.Application.CutCopyMode;
            return (c == Microsoft.Office.Interop.Excel.XlCutCopyMode.xlCopy) || (c == Microsoft.Office.Interop.Excel.XlCutCopyMode.xlCut);
        }

        /// <summary>
        /// Detects a cell edit in progress or a modal Excel dialog by probing. Excel rejects a
        /// change to Application.Interactive in those states, so an exception means busy. When the
        /// change succeeds, Interactive is set back to true so the user keeps control.
        /// </summary>
        private static bool IsEditing()
        {
            // When Excel is already non-interactive, the probe is skipped and the method returns
            // false, leaving Interactive as it was.
            if (!Globals.ThisAddIn.Application.Interactive)
            {
                return false;
            }

            try
            {
                // Attempt to set the status to false
                Globals.ThisAddIn.Application.Interactive = false;
            }
            catch
            {                
                // If there was an error, either we are in a cell edit or an interactive dialog box is displayed.
                return true;
            }

            // Its not editing just because we said it should not be.
            Globals.ThisAddIn.Application.Interactive = true;
            return false;
        }

        /// <summary>
        /// Gatekeeper for actions that change the sheet. While a cell is being edited it shows a
        /// warning and returns false. Otherwise it cancels any pending cut or copy mode and returns
        /// true.
        /// </summary>
        private static bool WorksheetOperationsAllowed()
        {
            bool ret = true;
            if (IsEditing())
            {
                ThisAddIn.ShowMessageBox(
                                        PIAFBuilder.Properties.Resources.MSG_No_Operations_Allowed,
                                        PIAFBuilder.Properties.Resources.LABEL_Cell_Being_Edited,
                                        MessageBoxButtons.OK,
                                        MessageBoxIcon.Exclamation,
                                        MessageBoxDefaultButton.Button1);
                ret = false;
            }
            else
            {
                Globals.ThisAddIn.Application.CutCopyMode = 0; //clears the clipboard
            }
            return ret;
        }

        /// <summary>
        /// "Select" All Rows fills up all non-empty column A cells in the worksheet with "Selected" text
        /// </summary>
        private void internalSelectAllRows(bool select, bool force)
        {
            Excel.Worksheet activeWorksheet = Globals.ThisAddIn.ActiveWorksheet;
            if (activeWorksheet != null)
            {
                if (WorksheetOperationsAllowed())
                {
                    bool restart = false;
                    BuilderOperation op = select ? BuilderOperation.SelectAllRows : BuilderOperation.DeselectAllRows;
                    // With force set, the selection-column check is skipped; VerifySelectedColumn
                    // calls this with force true after restoring the header, so the sheet is not
                    // checked and prompted a second time.
                    bool verified = force ? true : VerifySelectedColumn(op, activeWorksheet, out restart);
                    if (verified)
                    {
                        string textToWrite = PIAFBuilder.Properties.NonTranslatable.LABEL_SelectionIndicator;
                        Excel.Range range = activeWorksheet.UsedRange;
                        if (range != null)
                        {
                            // Row 1 holds headers, so writing starts at row 2. The end row comes
                            // from GetUsedRowCount on column 1, bounded by the used range's row
                            // count. For example, if it returns 10, rows 2 to 10 of column A (nine
                            // cells) are filled or cleared as one range; if it returns 1 or less,
                            // nothing changes.
                            int maxRow = range.Rows.Count; //Max Rows on current worksheet
                            int cols_A_Rng = ThisAddIn.GetUsedRowCount(activeWorksheet, 1, maxRow, ThisAddIn.NumberOfEmptyColumnsNeeded);
                            int r = 2;
                            if (r <= cols_A_Rng)
                            {
                                Excel.Range currentRowCol0 = ThisAddIn.GetCellRange(activeWorksheet, r, 1, cols_A_Rng, 1);
                                if (currentRowCol0 != null)
                                {
                                    // Select writes the indicator text into every cell of the
                                    // block in one call; deselect uses Clear, which removes both
                                    // values and formatting from those cells.
                                    if (select)
                                    {
                                        currentRowCol0.set_Value(Type.Missing, textToWrite);
                                    }
                                    else
                                    {
                                        currentRowCol0.Clear();
                                    }
                                }
                            }
                        }
                    }
                }
            }
        }

        /// <summary>
        /// Decides whether an import may go ahead. When the options ask for it and the sheet has
        /// any non-empty cell, it asks the user whether to overwrite or append. It returns false
        /// only when that prompt is cancelled. Yes sets overwrite for this operation and No sets
        /// append; with RememberSelection checked, the choice becomes the saved default and the
        /// prompt is turned off for later imports. An empty sheet or disabled prompting leaves the
        /// current-operation flags untouched and returns true.
        /// </summary>
        private static bool VerifyKeepContents()
        {
            bool keepContents = true;
            Excel.Range range = Globals.ThisAddIn.ActiveWorksheet.UsedRange;
            if (range != null)
            {
                bool hasValue = false;
                bool checkDeleteSettings = false;
                ImportSettings impOpts = Globals.ThisAddIn.ImportOpts;
                if ((impOpts != null) && impOpts.PromptForOverwriteOrAppend)
                {
                    // CountA counts non-empty cells across the whole used range, so a single value
                    // anywhere is enough to trigger the prompt.
                    if (Globals.ThisAddIn.Application.WorksheetFunction.CountA(range) != 0)
                    {
                        hasValue = true;
                    }
                    if (hasValue)
                    {
                        OverwriteOrAppendPromptDlg prop = new OverwriteOrAppendPromptDlg();
                        try
                        {
                            DialogResult result = prop.ShowDialog();
                            if (result == DialogResult.Cancel)
                            {
                                //Canceled
                                keepContents = false;
                            }
                            else
                            {
                                bool act = false;
                                if (result == DialogResult.Yes)
                                {
                                    impOpts.AppendToWorksheetCurrentOperation = false;
                                    impOpts.OverwriteWorksheetCurrentOperation = true;
                                    act = true;
                                }
                                else if (result == DialogResult.No)
                                {
                                    impOpts.AppendToWorksheetCurrentOperation = true;
                                    impOpts.OverwriteWorksheetCurrentOperation = false;
                                    act = true;
                                }
                                // act is true only for Yes or No, so any other non-cancel result
                                // changes no options and saves nothing.
                                if (act && prop.RememberSelection)
                                {
                                    impOpts.AppendToWorksheet = impOpts.AppendToWorksheetCurrentOperation;
                                    impOpts.PromptForOverwriteOrAppend = false;
                                    impOpts.Save();
                                }
                            }
                        }
                        finally
                        {
                            if (prop != null) prop.Dispose();
                        }
                    }
                    else
                    {
                        //Since there's no value, remove the On Import prompt value. (row that says 'Overwrite or Append')
                        checkDeleteSettings = true;
                    }
                }
                else if ((impOpts != null) && checkDeleteSettings)
                {
                    impOpts.AppendToWorksheetCurrentOperation = impOpts.AppendToWorksheet;
                    impOpts.OverwriteWorksheetCurrentOperation = !impOpts.AppendToWorksheet;
                    impOpts.Save();
                }
            }
            return keepContents;
        }

        /// <summary>
        /// Gets the import options.
        /// </summary>
        /// IMPORTANT: In case of errors, make sure to assign importTypes, importColumnHeaders and selectedIdentity (null).
        private bool GetImportOptions
            (AFIdentity identity,
            Type typeQual,
            bool allowTypeSelection,
            IAFList selectedTemplates,
            Object selectedObjects,
            out IList<Type> importTypes,
            out IList<AFCsvColumn> importColumnHeaders,
            out IdentityWrapper selectedIdentity)
        {
            // Works out the column layout and object types for an import. All three outputs start
            // null and are set only on a true return, so after any failure, including a cancelled
            // overwrite/append prompt, callers see nulls.
            bool retVal = false;
            selectedIdentity = null;
            importTypes = null;
            importColumnHeaders = null;
            if (VerifyKeepContents())
            {
                List<IdentityWrapper> allowedIdentities = new List<IdentityWrapper>();
                if (allowedIdentities != null)
                {
                    // The requested identity and type qualifier form the only allowed identity. It
                    // is offered to the dialog and, on the header path, returned as the selected
                    // identity.
                    IdentityWrapper seed = new IdentityWrapper(identity, typeQual);
                    if (seed != null)
                    {
                        allowedIdentities.Add(seed);
                        bool promptColsOnSelectOverwrite = true;
                        ImportSettings impOpts = Globals.ThisAddIn.ImportOpts;
                        if (impOpts != null)
                        {
                            promptColsOnSelectOverwrite = impOpts.PromptForColumnsWhenOverwriting;
                        }

                        int numCols = ThisAddIn.GetUsedColumnCount(Globals.ThisAddIn.ActiveWorksheet);
                        // The column dialog is shown when the user asked to pick columns on
                        // overwrite and overwrite was chosen for this operation, or when the sheet
                        // has no used columns. Otherwise the layout is rebuilt from the headers
                        // already in row 1, so appending to a sheet with 12 header columns skips
                        // the dialog and reuses those 12 headers.
                        if ((promptColsOnSelectOverwrite && (impOpts?.OverwriteWorksheetCurrentOperation == true)) || (numCols <= 0))
                        {
                            ColumnSelectionDlg dlg = new ColumnSelectionDlg(
                                piSvr, //might be null
                                this.db, // might be null if all we know is piServer
                                allowedIdentities,
                                CategoriesIdentity,
                                selectedTemplates,
                                selectedObjects,
                                true, //retrieveHeaders
                                allowTypeSelection,
                                null); //selectedIdentity
                            if (dlg != null)
                            {
                                try
                                {
                                    // Outputs come from the dialog only on OK; any other result
                                    // leaves them null and returns false.
                                    if (dlg.ShowDialog() == DialogResult.OK)
                                    {
                                        // Internally we need to know the type for each column for importing.
                                        importTypes = dlg.GetImportTypes(null);

                                        // We also need the columns for the import
                                        importColumnHeaders = dlg.GetImportColumnInfo(null);
                                        selectedIdentity = dlg.GetSelectedIdentity();
                                        retVal = true;
                                    }
                                }
                                finally
                                {
                                    if (dlg != null) dlg.Dispose();
                                }
                            }
                        }
                        else
                        {
                            ////NOTE: does not work for transform back into template or import a type transition
                            if (seed.BaseIdentity == AFIdentity.Template) typeQual = typeof(AFElementTemplate);
                            AFCsvColumns csvCols = null;
                            // PI points, attributes, values and state-set categories take their
                            // column catalogue from the PI server, honouring the sheet's legacy
                            // tag layout, when a PI server is connected. Otherwise, and for every
                            // other identity, the AF system supplies it. If neither source is
                            // available, csvCols stays null and the method returns false.
                            if (((seed.Identity == AFIdentity.PIPoint) || (seed.Identity == AFIdentity.Attribute) ||
                                (seed.Identity == AFIdentity.Value) || 
                                ((seed.Identity == AFIdentity.Category) && (seed.TypeQualifier == typeof(PIStateSets)))) &&
                                (piSvr != null))
                            {
                                csvCols = piSvr.GetCsvColumns(typeQual, ThisAddIn.WorksheetIsLegacyPITagFormat(Globals.ThisAddIn.ActiveWorksheet));
                            }
                            else
                            {
                                if (ps != null)
                                {
                                    csvCols = ps.GetCsvColumns(typeQual);
                                }
                            }
                            if (csvCols != null)
                            {
                                List<string> readHeaders = new List<string>();
                                if (readHeaders != null)
                                {
                                    // Reads row 1 across the used columns. Each header becomes one
                                    // AFCsvColumn in the same order, so column positions in the
                                    // sheet and in the import stay aligned.
                                    ThisAddIn.GetCellValues(Globals.ThisAddIn.ActiveWorksheet, 1, numCols, readHeaders);
                                    AFCsvColumns AFCsvHeaders = new AFCsvColumns();
                                    if (AFCsvHeaders != null)
                                    {
                                        foreach (string header in readHeaders)
                                        {
                                            if (!string.IsNullOrEmpty(header))
                                            {
                                                // A header the catalogue knows is used as it is. An
                                                // unknown header that names a transposed attribute
                                                // becomes an AFValue column, and any other unknown
                                                // header becomes a column of typeQual; both keep the
                                                // header text.
                                                AFCsvColumn headerCol = csvCols[header];
                                                if (headerCol != null)
                                                {
                                                    AFCsvHeaders.Add(headerCol);
                                                }
                                                else
                                                {
                                                    //handle transposed column case for AFValue attributes, which aren't necessarily present in the csvHeader columns available
                                                    if (ThisAddIn.HeaderIsTransposedAttribute(header))
                                                    {
                                                        AFCsvHeaders.Add(new AFCsvColumn(false, string.Empty, header, string.Empty, typeof(AFValue), typeof(object)));
                                                    }
                                                    else
                                                    {
                                                        AFCsvHeaders.Add(new AFCsvColumn(false, string.Empty, header, string.Empty, typeQual, typeof(object)));
                                                    }
                                                }
                                            }
                                            else //empty column
                                            {
                                                // A blank header still gets a placeholder column;
                                                // without it, every later column would shift left by
                                                // one position.
                                                AFCsvHeaders.Add(new AFCsvColumn(false, string.Empty, string.Empty, string.Empty, typeQual, typeof(object)));
                                            }
                                        }
                                        
                                        ///add extraTypes per the registry settings:
                                        IList<Type> AFExtraTypes = csvCols.ExtraTypes;
                                        if (AFExtraTypes != null)
                                        {
                                            // Column settings are stored under one registry key
                                            // per identity, named from the seed's ToString. Each
                                            // child key describes one column. The child named by
                                            // the required-columns entry is skipped, and the rest
                                            // are matched to extra types by their object-type
                                            // value, compared without regard to case.
                                            string settingsRegKey = PIAFBuilder.Properties.NonTranslatable.LABEL_ExcelColumnHeadersRegKey + @"\" + seed.ToString();
                                            List<string> sortedChildRegKeys = ColumnSelectionDlg.GetSortedChildRegKeys(settingsRegKey, false);
                                            if ((sortedChildRegKeys != null) && (sortedChildRegKeys.Count > 0))
                                            {
                                                string requiredEntry = UserSettings.GetRegistryString(settingsRegKey,
                                                    PIAFBuilder.Properties.NonTranslatable.LABEL_RequiredColumnsIndexRegValue,
                                                    String.Empty);
                                                // An extra type is kept if its matching child key is
                                                // checked (a missing value counts as checked) and
                                                // dropped if unchecked. A type with no matching key
                                                // is kept. For example, extra types A and B with
                                                // only A's key present and unchecked yield just B.
                                                // Because of the break, only the first matching key
                                                // counts.
                                                foreach (Type t in AFExtraTypes)
                                                {
                                                    bool foundType = false;
                                                    foreach (string mrApple in sortedChildRegKeys)
                                                    {
                                                        if (!string.IsNullOrEmpty(mrApple))
                                                        {
                                                            if (!string.Equals(mrApple, requiredEntry, StringComparison.OrdinalIgnoreCase))
                                                            {
                                                                string mrAppleKey = settingsRegKey + @"\" + mrApple;
                                                                string isType = UserSettings.GetRegistryString(mrAppleKey,
                                                                    PIAFBuilder.Properties.NonTranslatable.LABEL_ExcelColumnHeaderAFObjectTypeRegValue,
                                                                    String.Empty);
                                                                if (string.Equals(t.Name, isType, StringComparison.OrdinalIgnoreCase))
                                                                {
                                                                    int isChecked = UserSettings.GetInt(mrAppleKey,
                                                                        PIAFBuilder.Properties.NonTranslatable.LABEL_ExcelColumnHeaderCheckStateRegValue,
                                                                        (int)CheckState.Checked);
                                                                    if (isChecked == (int)CheckState.Checked)
                                                                    {
                                                                        AFCsvHeaders.ExtraTypes.Add(t);
                                                                    }
                                                                    foundType = true;
                                                                    break;
                                                                }
                                                            }
                                                        }
                                                    }
                                                    if (!foundType)
                                                    {
                                                        AFCsvHeaders.ExtraTypes.Add(t);
                                                    }
                                                }
                                            }
                                            else //all checked as default:
                                            {
                                                // With no stored child keys, every extra type from
                                                // the catalogue is included.
                                                AFCsvHeaders.ExtraTypes.Clear();
                                                foreach (Type t in AFExtraTypes)
                                                {
                                                    AFCsvHeaders.ExtraTypes.Add(t);
                                                }
                                            }
                                        }


                                        // Success needs at least one column; the built header list
                                        // and its types become the import layout, with the single
                                        // seed as the selected identity.
                                        if (AFCsvHeaders.Count > 0)
                                        {
                                            importColumnHeaders = AFCsvHeaders;
                                            importTypes = AFCsvHeaders.Types;
                                            selectedIdentity = allowedIdentities[0];
                                            retVal = true;
                                        }
                                    }
                                }
                            }
                        }
                    }
                }
            }
            return retVal;
        }

        /// <summary>
        /// Sends the prepared CSV files to the servers, the PI file before the AF file, and skips
        /// whichever path is empty. The AF import runs with ShowExcludedAttributes switched on, so
        /// excluded attributes are visible to it. The database is then committed with ApplyChanges,
        /// and the global flag is put back to its earlier value.
        /// </summary>
        private void PublishOperation(EventHandler<AFProgressEventArgs> handler)
        {
            if (!string.IsNullOrEmpty(csvPIInputFilePath))
            {
                this.piSvr.ImportCsv(this.importMode, CultureInfo.CurrentCulture, csvPIInputFilePath, handler);
            }
            if (!string.IsNullOrEmpty(csvAFInputFilePath))
            {
                bool flag = AFGlobalSettings.ShowExcludedAttributes;
                AFGlobalSettings.ShowExcludedAttributes = true;
                this.ps.ImportCsv(db, this.importMode, CultureInfo.CurrentCulture, csvAFInputFilePath, handler);
                if (db != null) db.ApplyChanges();
                AFGlobalSettings.ShowExcludedAttributes = flag;
            }
        }
        /// <summary>
        /// Re-exports current data into the results file, PI first and then AF. Each side runs only
        /// when its input path is non-empty, so the paths only choose which sides the sheet used.
        /// ShowExcludedAttributes is held on across both exports and restored afterwards.
        /// </summary>
        private void RefreshOperation(EventHandler<AFProgressEventArgs> handler)
        {
            bool flag = AFGlobalSettings.ShowExcludedAttributes;
            AFGlobalSettings.ShowExcludedAttributes = true;
            if (!string.IsNullOrEmpty(csvPIInputFilePath))
            {
                ExportFromPIOperation(handler);
            }
            if (!string.IsNullOrEmpty(this.csvAFInputFilePath))
            {
                ExportFromAFOperation(handler);
            }
            AFGlobalSettings.ShowExcludedAttributes = flag;
        }
        /// <summary>
        /// Exports from afContext into csvResultsFilePath, using the stored types and the header
        /// names taken from each non-null column's ToString, and passes timeContextObj through to
        /// the export call.
        /// </summary>
        private void ExportFromAFOperation(EventHandler<AFProgressEventArgs> handler)
        {
            IList<string> colHeaders = new List<string>();
            if (this.importColHeaderList != null)
            {
                foreach (AFCsvColumn h in this.importColHeaderList)
                {
                    if (h != null)
                    {
                        colHeaders.Add(h.ToString());
                    }
                }
            }

            // Saving and restoring the flag here keeps this method correct when it is called
            // alone. Inside RefreshOperation the flag is already on, so it is put back to on, and
            // RefreshOperation then restores the original value.
            bool flag = AFGlobalSettings.ShowExcludedAttributes;
            AFGlobalSettings.ShowExcludedAttributes = true;
            this.ps.ExportCsv(
                this.afContext, //AFDatabase, AFElement, AFAttribute or PITable      
                this.importTypeList, // importTypeList - element types, attribute types, categories, tables, etc.
                colHeaders, //headers
                this.exportMode,
                CultureInfo.CurrentCulture,
                this.csvResultsFilePath, //outFileLocation
                timeContextObj,
                null,
                handler);
            AFGlobalSettings.ShowExcludedAttributes = flag;

            //for next export tho, if we don't clear this, subsequent Export All (e.g.) would use this timestamp/attribtues to also export
            this.timeContextObj = null;
        }
        /// <summary>
        /// Exports from piContext into csvResultsFilePath. The SDK call takes the types as objects,
        /// so the stored Type list is copied into a List&lt;object&gt;; a null list stays null
        /// rather than becoming an empty one.
        /// </summary>
        private void ExportFromPIOperation(EventHandler<AFProgressEventArgs> handler)
        {
            IList<string> colHeaders = new List<string>();
            if (this.importColHeaderList != null)
            {
                foreach (AFCsvColumn h in this.importColHeaderList)
                {
                    if (h != null)
                        colHeaders.Add(h.ToString());
                }
            }
            List<object> typesList = (this.importTypeList == null) ? null : new List<object>();
            if (typesList != null)
            {
                typesList.AddRange(this.importTypeList);
            }
            this.piSvr.ExportCsv(
                this.piContext, //PIDataServer, PIPoint or array of points
                typesList, //typesList   - PI Points, PI states, etc.
                colHeaders,  //headers
                this.exportMode,
                CultureInfo.CurrentCulture,
                this.csvResultsFilePath,
                handler);
        }

        /// <summary>
        /// Turns the sheet into CSV files for an operation. VerifySelectedColumn runs first, may
        /// prompt the user and restore the selection column, and decides whether to continue. Files
        /// are generated only when it says to continue, and whether a selection column is present
        /// is passed on. Callers get empty paths and null headers whenever nothing is generated.
        /// </summary>
        private bool WriteToCSVFile(BuilderOperation op, Excel.Worksheet activeWorksheet, bool includeDBInformation, out string csvAFFilePath, out string csvPIFilePath, out IList<string> headers)
        {
            bool retVal = false;
            csvAFFilePath = string.Empty;
            csvPIFilePath = string.Empty;
            headers = null;
            if (activeWorksheet != null)
            {
                bool restart = false;
                bool selectedColumnPresent = VerifySelectedColumn(op, activeWorksheet, out restart);
                if (restart)
                {
                    retVal = GenerateCSVFiles(activeWorksheet, includeDBInformation, selectedColumnPresent, out csvAFFilePath, out csvPIFilePath, out headers);
                }
            }
            return retVal;
        }

        /// <summary>
        /// Returns whether column A is, or has been made, the selection column, and sets
        /// continueOperation to whether the caller should go on. By cell A1: a Selected variant
        /// gives true/true. A transposed attribute header or a known CSV column header gives
        /// false/true, so the sheet is used without a selection column. An unknown header or an
        /// empty sheet leads to the repair steps. With neither an AF nor a PI connection, an
        /// unknown header goes straight to the final branch.
        /// </summary>
        private bool VerifySelectedColumn(BuilderOperation op, Microsoft.Office.Interop.Excel.Worksheet activeWorksheet, out bool continueOperation)
        {
            bool retVal = false;
            continueOperation = true;
            List<string> valueA_Rng = new List<string>();
            if (valueA_Rng != null)
            {
                bool addFirstCol = false;
                string selectedHeader = PIAFBuilder.Properties.NonTranslatable.COL_HDG_Selected;
                // From here on, the caller stops unless a branch below explicitly allows it to go
                // on.
                continueOperation = false;
                ThisAddIn.GetCellValues(activeWorksheet, 1, 1, valueA_Rng);
                // An empty sheet yields no value for A1 and goes straight to the repair step.
                if (valueA_Rng.Count > 0)
                {
                    string selectedColumnA = valueA_Rng[0];
                    if (selectedColumnA != null && ThisAddIn.StringIsVariantOfSelectedX(selectedColumnA))
                    {
                        retVal = true;
                        continueOperation = true;
                    }
                    else if ((ps != null) || (piSvr != null))
                    {
                        if (ThisAddIn.HeaderIsTransposedAttribute(selectedColumnA))
                        {
                            retVal = false;
                            continueOperation = true;
                        }
                        else
                        {
                            AFCsvColumns csvCols = null;
                            // Legacy PI tag sheets are checked against PI point columns and use a
                            // different header text when the selection column is restored.
                            if (ThisAddIn.WorksheetIsLegacyPITagFormat(activeWorksheet))
                            {
                                if (piSvr != null)
                                {
                                    csvCols = piSvr.GetCsvColumns(typeof(PIPoint), true);
                                }
                                selectedHeader = PIAFBuilder.Properties.NonTranslatable.COL_HDG_Select;
                            }
                            else
                            {
                                if (ps != null)
                                {
                                    csvCols = ps.GetCsvColumns(typeof(AFObject));
                                }
                            }
                            // If no catalogue could be loaded, addFirstCol stays false, so only
                            // the select/deselect prompt at the end can let the operation go on.
                            if ((csvCols != null) && (csvCols.Count > 0))
                            {
                                if (csvCols.Contains(selectedColumnA))
                                {
                                    retVal = false;
                                    continueOperation = true;
                                }
                                else
                                {
                                    addFirstCol = true;
                                }
                            }
                        }
                    }
                }
                else
                {
                    addFirstCol = true;
                }
                if (addFirstCol)
                {
                    int currRows = 0;
                    // AreThereSelectedRows also reports the row count. If rows are already marked,
                    // only the header is rewritten and the result is true/true. If rows exist but
                    // none are marked, the user is asked. With no rows at all, the result is
                    // false/true, so the operation goes on without a selection column.
                    if (ThisAddIn.AreThereSelectedRows(activeWorksheet, out currRows))
                    {
                        ThisAddIn.RestoreSelectedColumnHeader(activeWorksheet, selectedHeader);
                        retVal = true;
                        continueOperation = true;
                    }
                    else if (currRows > 0)
                    {
                        string s = string.Empty;
                        // Chooses the prompt text that names the operation, with a generic text
                        // for any other operation.
                        switch (op)
                        {
                            case BuilderOperation.Delete:
                                s = PIAFBuilder.Properties.Resources.PROMPT_RestoreDeleteSelectedColumn;
                                break;
                            case BuilderOperation.DeselectAllRows:
                                s = PIAFBuilder.Properties.Resources.PROMPT_RestoreSelectedColumnDeselectAll;
                                break;
                            case BuilderOperation.Publish:
                                s = PIAFBuilder.Properties.Resources.PROMPT_RestoreExportSelectedColumn;
                                break;
                            case BuilderOperation.Refresh:
                                s = PIAFBuilder.Properties.Resources.PROMPT_RestoreRefreshSelectedColumn;
                                break;
                            case BuilderOperation.SelectAllRows:
                                s = PIAFBuilder.Properties.Resources.PROMPT_RestoreSelectedColumnSelectAll;
                                break;
                            default:
                                s = PIAFBuilder.Properties.Resources.PROMPT_RestoreSelectedColumn;
                                break;
                        }
                        if (ThisAddIn.ShowMessageBox(s,
                                                    PIAFBuilder.Properties.Resources.LABEL_SelectedColumnNotRecognized,
                                                    MessageBoxButtons.YesNo,
                                                    MessageBoxIcon.Question,
                                                    MessageBoxDefaultButton.Button1
                                                    ) == DialogResult.Yes)
                        {
                            ThisAddIn.RestoreSelectedColumnHeader(activeWorksheet, selectedHeader);
                            // Select all and deselect all fill or clear the column themselves once
                            // verified, so only other operations mark every row here, with force
                            // set so the sheet is not checked again. Answering No leaves the
                            // result at false/false.
                            switch (op)
                            {
                                case BuilderOperation.SelectAllRows:
                                    break;
                                case BuilderOperation.DeselectAllRows:
                                    break;
                                default:
                                    internalSelectAllRows(true, true);
                                    break;
                            }
                            retVal = true;
                            continueOperation = true;
                        }
                    }
                    else
                    {
                        continueOperation = true;
                    }
                }
                else
                {
                    // Reached when column A was taken as a data column or no catalogue was
                    // available. Only select all and deselect all offer to restore the selection
                    // column here, through RestoreSelectedColumn; other operations keep the
                    // earlier result.
                    if (!retVal)
                    {
                        if ((op == BuilderOperation.DeselectAllRows) || (op == BuilderOperation.SelectAllRows))
                        {
                            if (ThisAddIn.ShowMessageBox((op == BuilderOperation.DeselectAllRows) ?
                                                        PIAFBuilder.Properties.Resources.PROMPT_RestoreSelectedColumnDeselectAll :
                                                        PIAFBuilder.Properties.Resources.PROMPT_RestoreSelectedColumnSelectAll,
                                                        PIAFBuilder.Properties.Resources.LABEL_SelectedColumnNotRecognized,
                                                        MessageBoxButtons.YesNo,
                                                        MessageBoxIcon.Question,
                                                        MessageBoxDefaultButton.Button1
                                                        ) == DialogResult.Yes)
                            {
                                ThisAddIn.RestoreSelectedColumn(activeWorksheet, selectedHeader);
                                retVal = true;
                                continueOperation = true;
                            }
                        }
                    }
                }
            }
            return retVal;
        }

        /// <summary>
        /// Writes the sheet in up to two ProcessWorksheet passes. The first writes to the AF path,
        /// collects headers, passes includeDBInformation through, and reports the number of rows
        /// written and a point index. The second runs only when the point index is positive; it
        /// writes to the PI path with includeDBInformation false and no header list. The second
        /// pass's result replaces the first's as the return value.
        /// </summary>
        private bool GenerateCSVFiles(Microsoft.Office.Interop.Excel.Worksheet activeWorksheet, bool includeDBInformation, bool selectedColumnPresent, out string csvAFFilePath, out string csvPIFilePath, out IList<string> headers)
        {
            bool retVal = false;
            csvAFFilePath = string.Empty;
            csvPIFilePath = string.Empty;
            headers = new List<string>();
            if ((activeWorksheet != null) && (headers != null))
            {
                int pointIndex = 0;
                int numberRows = 0;
                // CreateCSVFilePath(false) returns a name with no file behind it, ready for
                // ProcessWorksheet to fill.
                csvAFFilePath = CreateCSVFilePath(false);
                retVal = ProcessWorksheet(activeWorksheet, includeDBInformation, selectedColumnPresent, true, csvAFFilePath, headers, out pointIndex, out numberRows);
                if (retVal)
                {
                    // For example, a sheet holding only PI points gives numberRows 0 and a
                    // positive pointIndex, so the AF path is dropped to empty and only the PI file
                    // is made.
                    if (numberRows < 1)
                    {
                        //leaving the file here will cause "no selected rows found" when we actually don't even have pointsonly
                        File.Delete(csvAFFilePath);
                        csvAFFilePath = string.Empty;
                    }
                    if (pointIndex > 0)
                    {
                        csvPIFilePath = CreateCSVFilePath(false);
                        retVal = ProcessWorksheet(activeWorksheet, false, selectedColumnPresent, false, csvPIFilePath, null, out pointIndex, out numberRows);
                    }
                }
            }
            return retVal;
        }
    }
}
