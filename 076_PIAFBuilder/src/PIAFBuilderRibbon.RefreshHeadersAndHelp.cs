/*
 * Retrieves PI or AF objects into the active worksheet, refreshes selected worksheet rows, and
 * handles the remaining ribbon buttons: headers, settings, errors, about, help and feedback.
 * Import and refresh follow the same path. They fill shared fields: exportMode, the AF or PI
 * context, importColHeaderList, timeContextObj and csvResultsFilePath. They then hand a
 * ProgressDialog an operation delegate that reads those fields. After the dialog closes, they copy
 * its RowsInError and Errors into rowsInError and errors and delete the temporary CSV files. The
 * connection fields piSvr, ps and db gate every operation, and ps_ConnectChanged clears ps and db
 * when the AF system disconnects.
 */
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.Globalization;
using System.Linq;
using System.Reflection;
using System.Threading;
using System.Windows.Forms;
using Microsoft.Office;
using Microsoft.Office.Tools.Ribbon;
using Microsoft.Win32;

using Excel = Microsoft.Office.Interop.Excel;
using AD = OSIsoft.AF.Asset;
using AF = OSIsoft.AF;
using AFA = OSIsoft.AF.Analysis;
using AFEF = OSIsoft.AF.EventFrame;
using AFM = OSIsoft.AF.Modeling;
using AFN = OSIsoft.AF.Notification;
using AFT = OSIsoft.AF.Time;
using AFU = OSIsoft.AF.UI;
using PI = OSIsoft.AF.PI;
using UOM = OSIsoft.AF.UnitsOfMeasure;
using System.IO;

namespace PIAFBuilder
{
    public partial class PIAFBuilderRibbon : RibbonBase
    {
        /// <summary>
        /// Classifies importObject as PI or AF data and connects only the matching side. It then
        /// builds the export flags and the optional shading columns, stores the object as the
        /// operation context and runs ExportFromPIOperation or ExportFromAFOperation inside a
        /// ProgressDialog. The parameter t supplies the object type when importObject alone does
        /// not carry it, for example a bare PIServer.
        /// </summary>
        private void ImportObject(object importObject, Type t = null)
        {
            // PI identities are recognised whether they arrive as a single object, an IList or an
            // array; the mapping and point checks below accept the same three shapes.
            var isImportFromPIIdentityData = importObject is PI.PIIdentity ||
                                             importObject is IList<PI.PIIdentity> ||
                                             importObject is PI.PIIdentity[];
            var isImportFromPIMappings = importObject is PI.PIIdentityMapping ||
                                         importObject is IList<PI.PIIdentityMapping> ||
                                         importObject is PI.PIIdentityMapping[];
            // A PIServer on its own says nothing about what to export, so t decides: with t ==
            // typeof(PIPoint) it counts as point data, with t null it falls to the server branch,
            // and with t == PIStateSets it takes the state-set branch.
            var isImportFromPIWithoutType = importObject is PI.PIServer;
            var isImportFromPIPointData = importObject is PI.PIPoint ||
                                          importObject is IList<PI.PIPoint> ||
                                          importObject is PI.PIPoint[] || (isImportFromPIWithoutType && t == typeof(PI.PIPoint));
            // Any non-PI IList also counts as PI data when t is PIStateSets, so such a list routes
            // to the PI connection and ExportFromPIOperation even though none of the narrower
            // flags is set.
            var isImportFromPIData = isImportFromPIPointData || isImportFromPIWithoutType || isImportFromPIIdentityData || isImportFromPIMappings || (importObject is System.Collections.IList && t == typeof(PI.PIStateSets));

            //Use PI server as the context
            connectOnDemand(isImportFromPIData, !isImportFromPIData);
            // PI imports need only piSvr, while AF imports need both a PI System and a database;
            // if the required connection is missing the method returns without any message.
            if ((isImportFromPIData && piSvr != null) || (!isImportFromPIData && ps != null && db != null))
            {
                // Creates the intermediate results file; an empty path skips the whole operation,
                // otherwise the file is deleted at the end of this block once the dialog has
                // finished.
                csvResultsFilePath = CreateCSVFilePath(true);
                if (!string.IsNullOrEmpty(csvResultsFilePath))
                {
                    AF.AFCsvColumns colHeaders = null;
                    Dictionary<string, AF.AFCsvColumns> classToPointColHeaders = null;
                    // exportMode is reset before flags are OR-ed in, so options from an earlier
                    // import or refresh never carry over into the delegate that reads this field.
                    exportMode = AF.PIExportMode.Default;

                    // With no import options object, exportMode stays Default and colHeaders stays
                    // null, so nothing is shaded.
                    var impSettings = Globals.ThisAddIn.ImportOpts;
                    if (impSettings != null)
                    {
                        //Show parent values
                        if (impSettings.ShowValuesInRows) exportMode |= AF.PIExportMode.ParentValues;

                        //Show child values
                        if (impSettings.ShowValuesInColumns) exportMode |= AF.PIExportMode.ChildValues;

                        if (impSettings.ShowSimplifiedConfigStrings) exportMode |= AF.PIExportMode.SimpleConfigStrings;

                        //append UOMs to values for AF attributes (value column only)
                        if (impSettings.AppendUOMsToValues) exportMode |= AF.PIExportMode.AppendUOM;

                        //show milliseconds in timestamp, if possible
                        if (impSettings.UseMilliseconds) exportMode |= AF.PIExportMode.IncludeMilliseconds;

                        //show PI Server time zone in timestamp, if possible
                        switch (impSettings.TimeZoneOption)
                        {
                            // The time-zone choices are mutually exclusive: Server adds
                            // IncludeTimeZone, UTC adds IncludeUTCTimeZone, and any other option
                            // adds neither flag.
                            case TimeZoneOptions.Server:
                                exportMode |= AF.PIExportMode.IncludeTimeZone;
                                break;

                            case TimeZoneOptions.UTC:
                                exportMode |= AF.PIExportMode.IncludeUTCTimeZone;
                                break;
                        }

                        //Shade non-applicable cells
                        if (impSettings.ShadeNonApplicableCells)
                        {
                            // Column definitions are built only when shading is requested;
                            // otherwise colHeaders and classToPointColHeaders stay null when
                            // passed to the ProgressDialog.
                            if (isImportFromPIData)
                            {
                                //PI
                                if (isImportFromPIPointData)
                                {
                                    // Whether the active worksheet uses the legacy PI tag layout
                                    // changes which point columns GetCsvColumns returns, so it is
                                    // read before any point columns are built.
                                    bool isLegacyTagFormat = ThisAddIn.WorksheetIsLegacyPITagFormat(Globals.ThisAddIn.ActiveWorksheet);

                                    // colHeaders holds the point columns across all classes; the
                                    // dictionary below adds a column set for each individual point
                                    // class.
                                    colHeaders = piSvr.GetCsvColumns(typeof(PI.PIPoint), isLegacyTagFormat);
                                    IList<object> classNames = new List<object>();
                                    // Keys ignore case, so a class name differing from a worksheet
                                    // value only in letter case still finds its columns.
                                    classToPointColHeaders = new Dictionary<string, AF.AFCsvColumns>(StringComparer.OrdinalIgnoreCase);

                                    foreach (PI.PIPointClass existingPIPointClass in piSvr.PointClasses)
                                    {
                                        // Null or unnamed point classes are skipped, since they
                                        // could not serve as a dictionary key.
                                        if (existingPIPointClass != null && !string.IsNullOrEmpty(existingPIPointClass.Name))
                                        {
                                            classNames.Add(existingPIPointClass.Name);
                                            // classNames is reused as a one-element list and
                                            // cleared after each call, so each entry holds only
                                            // its own class's columns; with classes A and B the
                                            // calls receive [A] and then [B], never [A, B].
                                            classToPointColHeaders[existingPIPointClass.Name] = piSvr.GetCsvColumns(typeof(PI.PIPoint), classNames, isLegacyTagFormat);
                                            classNames.Clear();
                                        }
                                    }
                                }
                                else if (isImportFromPIIdentityData)
                                {
                                    // Identity and mapping columns do not depend on the legacy tag
                                    // layout, so false is passed for that flag.
                                    colHeaders = piSvr.GetCsvColumns(typeof(PI.PIIdentity), false);
                                }
                                else if (isImportFromPIMappings)
                                {
                                    colHeaders = piSvr.GetCsvColumns(typeof(PI.PIIdentityMapping), false);
                                }
                                else if (isImportFromPIWithoutType && t == null)
                                {
                                    // Reached for a PIServer with no type, giving the server-level
                                    // column set.
                                    colHeaders = piSvr.GetCsvColumns(typeof(PI.PIServer), false);
                                }
                                else if (isImportFromPIWithoutType && t != null && t == typeof(PI.PIStateSets))
                                {
                                    colHeaders = piSvr.GetCsvColumns(typeof(PI.PIStateSets), false);
                                }
                            }
                            else
                            {
                                //AF
                                colHeaders = ps.GetCsvColumns(typeof(AF.AFObject));
                            }
                        }
                    }

                    // The context is stored in a field for the operation delegate to read; the
                    // other side's context keeps whatever value it already had.
                    if (isImportFromPIData)
                    {
                        piContext = importObject;
                    }
                    else
                    {
                        afContext = importObject;
                    }

                    // importColHeaderList is a field prepared before this method is called, while
                    // colHeaders and the class map are the shading definitions built above.
                    using (ProgressDialog prompt = new ProgressDialog(Globals.ThisAddIn.ActiveWorksheet, importColHeaderList, colHeaders, classToPointColHeaders, true))
                    {
                        if (prompt != null)
                        {
                            bool continueOperation = true;
                            // The combo is enabled only while either the show-values-in-rows or
                            // show-values-in-columns box is checked, so time context is ignored
                            // otherwise.
                            if (timeContextCombo.Enabled)
                            {
                                // The time text is checked only when values will be retrieved:
                                // when attributes are among the import types, or when values are
                                // combined with elements, models, event frames or transfers.
                                if (importTypeList.Contains(typeof(AD.AFAttribute)) ||
                                    (importTypeList.Contains(typeof(AD.AFValue)) && (importTypeList.Contains(typeof(AD.AFElement)) ||
                                                                                     importTypeList.Contains(typeof(AFM.AFModel)) ||
                                                                                     importTypeList.Contains(typeof(AFEF.AFEventFrame)) ||
                                                                                     importTypeList.Contains(typeof(AFEF.AFTransfer)))))
                                {
                                    string timeText = timeContextCombo.Text;
                                    // An empty text or the "now" abbreviation skips parsing, and
                                    // timeContextObj then keeps whatever value it already held.
                                    if (!string.IsNullOrEmpty(timeText) && !string.Equals(timeText, Properties.Resources.LABEL_TimeNowAbbreviation, StringComparison.OrdinalIgnoreCase))
                                    {
                                        timeContextObj = null;
                                        // On a parse failure the user chooses between continuing
                                        // and aborting. Yes sets the combo back to the "now"
                                        // abbreviation and continues with timeContextObj null,
                                        // while No skips the operation entirely.
                                        if (!AF.Time.AFTime.TryParse(timeText, out var tc))
                                        {
                                            continueOperation = (ThisAddIn.ShowMessageBox(String.Format(CultureInfo.CurrentCulture, Properties.Resources.MSG_InvalidTimeContextPrompt, timeText),
                                                                   Properties.Resources.LABEL_InvalidTimeContext,
                                                                   MessageBoxButtons.YesNo,
                                                                   MessageBoxIcon.Question,
                                                                   MessageBoxDefaultButton.Button1) == DialogResult.Yes);
                                            if (continueOperation)
                                            {
                                                timeContextCombo.Text = Properties.Resources.LABEL_TimeNowAbbreviation;
                                            }
                                        }
                                        else
                                        {
                                            timeContextObj = tc;
                                        }
                                    }
                                }
                            }

                            if (continueOperation)
                            {
                                // The AF export is the default and is replaced by the PI export
                                // when the object was classified as PI data.
                                ProgressDialog.DoOperation doOp = new ProgressDialog.DoOperation(ExportFromAFOperation);
                                if (isImportFromPIData)
                                {
                                    doOp = new ProgressDialog.DoOperation(ExportFromPIOperation);
                                }
                                // ShowDialog runs the delegate; RowsInError and Errors are read
                                // only after it returns so the errors button reflects this run.
                                prompt.ShowDialog(null, Properties.Resources.LABEL_Retrieve_Objects, doOp, BuilderOperation.Import);
                                this.rowsInError = prompt.RowsInError;
                                this.errors = prompt.Errors;
                                this.SetErrorsBtnState(Properties.Resources.LABEL_Retrieve_Objects);
                            }
                        }
                    }
                    // Runs even when the time-context prompt was declined; File.Delete does not
                    // throw for a file that does not exist.
                    System.IO.File.Delete(this.csvResultsFilePath);
                }
            }
        }

        /// <summary>
        /// Refreshes the selected rows. It writes them to separate AF and PI input CSV files,
        /// rebuilds the export flags and the column list from the refreshed column names, runs
        /// RefreshOperation in a ProgressDialog and always deletes the temporary files afterwards.
        /// </summary>
        private void RefreshBtn_Click(object sender, RibbonControlEventArgs e)
        {
            // Clearing the cached culture data makes parsing and formatting during the refresh use
            // the current regional settings rather than values cached when the thread started.
            Thread.CurrentThread.CurrentCulture.ClearCachedData();
            Thread.CurrentThread.CurrentUICulture.ClearCachedData();

            Excel.Worksheet s = Globals.ThisAddIn.ActiveWorksheet;
            // Nothing happens without an active worksheet or when WorksheetOperationsAllowed
            // returns false.
            if (s != null && WorksheetOperationsAllowed())
            {
                //Refresh
                try
                {
                    IList<string> refreshedCols = null;
                    // Produces the AF and PI input files and the names of the refreshed columns;
                    // an empty path means no rows of that kind. A false result shows the "no rows
                    // selected" message in the else branch.
                    bool succeeded = this.WriteToCSVFile(BuilderOperation.Refresh, s, true, out this.csvAFInputFilePath, out this.csvPIInputFilePath, out refreshedCols);

                    if (succeeded)
                    {
                        //create the intermediate
                        this.csvResultsFilePath = CreateCSVFilePath(true);
                        if (!string.IsNullOrEmpty(this.csvResultsFilePath))
                        {
                            // The two trailing flags tell InitializeOperation whether PI and AF
                            // input files exist; if it returns false nothing runs, but the finally
                            // block still deletes the files.
                            if (this.InitializeOperation(BuilderOperation.Refresh, false, false, !string.IsNullOrEmpty(this.csvPIInputFilePath), !string.IsNullOrEmpty(this.csvAFInputFilePath)))
                            {
                                bool needsPIColHeaders = !string.IsNullOrEmpty(this.csvPIInputFilePath);
                                bool needsAFColHeaders = !string.IsNullOrEmpty(this.csvAFInputFilePath);
                                // Unlike ImportObject, the contexts here are the input file paths
                                // rather than PI or AF objects.
                                afContext = this.csvAFInputFilePath;
                                piContext = this.csvPIInputFilePath;

                                // importTypeList is emptied or created so it starts empty for this
                                // refresh, with no types left over from an earlier import.
                                if (importTypeList != null)
                                {
                                    importTypeList.Clear();
                                }
                                else
                                {
                                    importTypeList = new List<Type>();
                                }

                                AF.AFCsvColumns colHeaders = null;
                                Dictionary<string, AF.AFCsvColumns> classToPointColHeaders = null;
                                exportMode = AF.PIExportMode.Default;

                                var impSettings = Globals.ThisAddIn.ImportOpts;
                                if (impSettings != null)
                                {
                                    //Show parent values
                                    if (impSettings.ShowValuesInRows) exportMode |= AF.PIExportMode.ParentValues;

                                    //Show child values
                                    if (impSettings.ShowValuesInColumns) exportMode |= AF.PIExportMode.ChildValues;

                                    if (impSettings.ShowSimplifiedConfigStrings) exportMode |= AF.PIExportMode.SimpleConfigStrings;

                                    //append UOMs to values for AF attributes (value column only)
                                    if (impSettings.AppendUOMsToValues) exportMode |= AF.PIExportMode.AppendUOM;

                                    //show milliseconds in timestamp, if possible
                                    if (impSettings.UseMilliseconds) exportMode |= AF.PIExportMode.IncludeMilliseconds;

                                    //show PI Server time zone in timestamp, if possible
                                    switch (impSettings.TimeZoneOption)
                                    {
                                        case TimeZoneOptions.Server:
                                            exportMode |= AF.PIExportMode.IncludeTimeZone;
                                            break;

                                        case TimeZoneOptions.UTC:
                                            exportMode |= AF.PIExportMode.IncludeUTCTimeZone;
                                            break;
                                    }

                                    //Shade non-applicable cells
                                    if (impSettings.ShadeNonApplicableCells)
                                    {
                                        // AF columns are fetched first, and PI columns are then
                                        // appended with AddRange into the same collection, so with
                                        // both kinds of rows colHeaders holds the AF columns
                                        // followed by the PI columns.
                                        if (needsAFColHeaders)
                                        {
                                            colHeaders = ps.GetCsvColumns(typeof(AF.AFObject));
                                        }

                                        if (needsPIColHeaders)
                                        {
                                            bool isLegacyTagFormat = ThisAddIn.WorksheetIsLegacyPITagFormat(Globals.ThisAddIn.ActiveWorksheet);
                                            if (colHeaders == null)
                                            {
                                                // typeof(object) asks the PI server for its general
                                                // column set rather than the set for a single object
                                                // type.
                                                colHeaders = piSvr.GetCsvColumns(typeof(object), isLegacyTagFormat);
                                            }
                                            else
                                            {
                                                colHeaders.AddRange(piSvr.GetCsvColumns(typeof(object), isLegacyTagFormat));
                                            }

                                            // Builds the same one-class-per-entry map as
                                            // ImportObject, reusing classNames as a single-element
                                            // list.
                                            IList<object> classNames = new List<object>();
                                            classToPointColHeaders = new Dictionary<string, AF.AFCsvColumns>(StringComparer.OrdinalIgnoreCase);
                                            foreach (PI.PIPointClass existingPIPointClass in piSvr.PointClasses)
                                            {
                                                if (existingPIPointClass != null && !string.IsNullOrEmpty(existingPIPointClass.Name))
                                                {
                                                    classNames.Add(existingPIPointClass.Name);
                                                    classToPointColHeaders[existingPIPointClass.Name] = piSvr.GetCsvColumns(typeof(PI.PIPoint), classNames, isLegacyTagFormat);
                                                    classNames.Clear();
                                                }
                                            }
                                        }
                                    }
                                }

                                // importColHeaderList is rebuilt from the refreshed column names
                                // so the dialog shows exactly the columns being refreshed.
                                if (importColHeaderList != null)
                                {
                                    importColHeaderList.Clear();
                                }
                                else
                                {
                                    importColHeaderList = new List<AF.AFCsvColumn>();
                                }

                                // When colHeaders is null (no options, or shading off) the list
                                // stays empty, even though columns were refreshed.
                                if (refreshedCols != null && colHeaders != null)
                                {
                                    foreach (string refreshedCol in refreshedCols)
                                    {
                                        // Looks up each refreshed name in the combined collection.
                                        // A name not found, say "Foo", gets a new AFCsvColumn
                                        // named "Foo" typed as AFObject with an object value type,
                                        // so every refreshed column still appears in order.
                                        AF.AFCsvColumn matchingCol = colHeaders[refreshedCol];
                                        if (matchingCol != null)
                                        {
                                            importColHeaderList.Add(matchingCol);
                                        }
                                        else
                                        {
                                            importColHeaderList.Add(new AF.AFCsvColumn(false, null, refreshedCol, null, typeof(AF.AFObject), typeof(object)));
                                        }
                                    }
                                }

                                using (ProgressDialog prompt = new ProgressDialog(Globals.ThisAddIn.ActiveWorksheet, importColHeaderList, colHeaders, classToPointColHeaders, true))
                                {
                                    if (prompt != null)
                                    {
                                        bool continueOperation = true;
                                        // Unlike the import path, no type check applies here: any
                                        // non-empty text other than the "now" abbreviation is
                                        // parsed whenever the combo is enabled.
                                        if (timeContextCombo.Enabled)
                                        {
                                            string t = timeContextCombo.Text;
                                            if (!string.IsNullOrEmpty(t) && !string.Equals(t, Properties.Resources.LABEL_TimeNowAbbreviation, StringComparison.OrdinalIgnoreCase))
                                            {
                                                timeContextObj = null;
                                                if (!AF.Time.AFTime.TryParse(t, out var tc))
                                                {
                                                    continueOperation = (ThisAddIn.ShowMessageBox(String.Format(CultureInfo.CurrentCulture, Properties.Resources.MSG_InvalidTimeContextPrompt, t),
                                                                           Properties.Resources.LABEL_InvalidTimeContext,
                                                                           MessageBoxButtons.YesNo,
                                                                           MessageBoxIcon.Question,
                                                                           MessageBoxDefaultButton.Button1) == DialogResult.Yes);
                                                    if (continueOperation)
                                                    {
                                                        timeContextCombo.Text = Properties.Resources.LABEL_TimeNowAbbreviation;
                                                    }
                                                }
                                                else
                                                {
                                                    timeContextObj = tc;
                                                }
                                            }
                                        }

                                        if (continueOperation)
                                        {
                                            // RefreshOperation is passed as the delegate; error
                                            // state is copied after the dialog closes, as in
                                            // ImportObject.
                                            prompt.ShowDialog(null, Properties.Resources.LABEL_Retrieve_Objects, RefreshOperation, BuilderOperation.Refresh);
                                            this.rowsInError = prompt.RowsInError;
                                            this.errors = prompt.Errors;
                                            this.SetErrorsBtnState(Properties.Resources.LABEL_Retrieve_Objects);
                                        }
                                    }
                                }
                            }
                        }
                    }
                    else
                    {
                        ThisAddIn.ShowMessageBox(Properties.Resources.MSG_NoRowsSelectedForProcessing, Properties.Resources.LABEL_Retrieve_Objects, MessageBoxButtons.OK, MessageBoxIcon.Information, MessageBoxDefaultButton.Button1);
                    }
                }
                finally
                {
                    // The finally block deletes the three temporary files on every exit path and
                    // resets each path to empty so later checks see no file; any exception during
                    // deletion is swallowed.
                    try
                    {
                        if (!string.IsNullOrEmpty(csvPIInputFilePath))
                        {
                            File.Delete(csvPIInputFilePath);
                            csvPIInputFilePath = string.Empty;
                        }
                        if (!string.IsNullOrEmpty(csvAFInputFilePath))
                        {
                            File.Delete(csvAFInputFilePath);
                            csvAFInputFilePath = string.Empty;
                        }
                        if (!string.IsNullOrEmpty(csvResultsFilePath))
                        {
                            File.Delete(csvResultsFilePath);
                            csvResultsFilePath = string.Empty;
                        }
                    }
                    catch (Exception) 
                    { 
                        //ignore exception because cleanup of the temporary CSV files is not critical
                    }
                }
            }
        }

        /// <summary>
        /// The loading flag keeps ribbon initialisation from writing checkbox states back into the
        /// import options. The combo's enabled state is updated either way.
        /// </summary>
        private void ShowValuesInRowsCheckBox_Click(object sender, RibbonControlEventArgs e)
        {
            if (!this.loading  && Globals.ThisAddIn.ImportOpts != null)
            {
                Globals.ThisAddIn.ImportOpts.ShowValuesInRows = this.ShowValuesInRowsCheckBox.Checked;
            }
            // Time context only matters when values are shown, so the combo is enabled if either
            // values checkbox is checked.
            this.timeContextCombo.Enabled = this.ShowValuesInRowsCheckBox.Checked || this.ShowValuesInColumnsCheckBox.Checked;
        }

        private void ShowValuesInColumnsCheckBox_Click(object sender, RibbonControlEventArgs e)
        {
            if (!this.loading && Globals.ThisAddIn.ImportOpts != null)
            {
                Globals.ThisAddIn.ImportOpts.ShowValuesInColumns = this.ShowValuesInColumnsCheckBox.Checked;
            }
            this.timeContextCombo.Enabled = this.ShowValuesInRowsCheckBox.Checked || this.ShowValuesInColumnsCheckBox.Checked;
        }
        
        /// <summary>
        /// Keeps the time-context text consistent and persisted. The special "select date/time"
        /// entry opens a picker, a dropdown label is replaced by the abbreviated form of its tag,
        /// and the final text is stored in the import options unless the ribbon is loading.
        /// </summary>
        private void timeContextCombo_TextChanged(object sender, RibbonControlEventArgs e)
        {
            if (string.Equals(this.timeContextCombo.Text, Properties.Resources.LABEL_SelectDateTime, StringComparison.OrdinalIgnoreCase))
            {
                // The previous text is restored before the picker opens, so cancelling the dialog
                // leaves the last chosen value in place instead of the "select" label.
                this.timeContextCombo.Text = this.lastSelectedTimeContextText;
                using (AFU.DateTimeDialog dlg = new AFU.DateTimeDialog())
                {
                    if (dlg != null)
                    {
                        dlg.UseAFTime = true;
                        if (dlg.ShowDialog() == DialogResult.OK)
                        {
                            this.timeContextCombo.Text = dlg.DateTimeString;
                        }
                    }
                }
            }
            else
            {
                string t = this.timeContextCombo.Text;
                // Only items with a Tag are matched, case-insensitively on their label; the first
                // match replaces the text with the abbreviation that AFTime.GetAbbreviatedName
                // gives for the tag string.
                foreach (RibbonDropDownItem current in this.timeContextCombo.Items)
                {
                    if (current != null && current.Tag != null && string.Equals(t, current.Label, StringComparison.OrdinalIgnoreCase))
                    {
                        this.timeContextCombo.Text = OSIsoft.AF.Time.AFTime.GetAbbreviatedName(current.Tag as string, CultureInfo.CurrentCulture);
                        break;
                    }
                }
                // Remembered so that a later cancelled date picker can restore this value.
                this.lastSelectedTimeContextText = this.timeContextCombo.Text;
            }
            // Both branches end here, so a picked date or a typed value is stored in the import
            // options once loading has finished.
            if (!this.loading && Globals.ThisAddIn.ImportOpts != null)
            {
                Globals.ThisAddIn.ImportOpts.ImportDataTimeContext = this.timeContextCombo.Text;
            }
        }

        // AF items
        private void HeadersBtn_Click(object sender, RibbonControlEventArgs e)
        {
            // Passes no identity wrapper, unlike the buttons below, each of which names a specific
            // object kind.
            this.DisplayHeaders(null, true);
        }

        private void CaseTemplateHeadersBtn_Click(object sender, RibbonControlEventArgs e)
        {
            // Each button pairs an AFIdentity with an object type. Templates share the
            // ElementTemplate identity, so the type (case, element, event frame, model, transfer)
            // tells them apart. The second argument is true for AF items and false for PI items.
            this.DisplayHeaders(new IdentityWrapper(AF.AFIdentity.ElementTemplate, typeof(AFA.AFCase)), true);
        }

        private void AnalysisCategoryHeadersBtn_Click(object sender, RibbonControlEventArgs e)
        {
            this.DisplayHeaders(new IdentityWrapper(AF.AFIdentity.CategoryAnalysis, typeof(AF.AFCategory)), true);
        }

        private void AttributeCategoryHeadersBtn_Click(object sender, RibbonControlEventArgs e)
        {
            this.DisplayHeaders(new IdentityWrapper(AF.AFIdentity.CategoryAttribute, typeof(AF.AFCategory)), true);
        }

        private void ElementCategoryHeadersBtn_Click(object sender, RibbonControlEventArgs e)
        {
            this.DisplayHeaders(new IdentityWrapper(AF.AFIdentity.CategoryElement, typeof(AF.AFCategory)), true);
        }

        private void NotificationRuleCategoryHeadersBtn_Click(object sender, RibbonControlEventArgs e)
        {
            this.DisplayHeaders(new IdentityWrapper(AF.AFIdentity.CategoryNotificationRule, typeof(AF.AFCategory)), true);
        }

        private void ReferenceTypeCategoryHeadersBtn_Click(object sender, RibbonControlEventArgs e)
        {
            this.DisplayHeaders(new IdentityWrapper(AF.AFIdentity.CategoryReferenceType, typeof(AF.AFCategory)), true);
        }

        private void TableCategoryHeadersBtn_Click(object sender, RibbonControlEventArgs e)
        {
            this.DisplayHeaders(new IdentityWrapper(AF.AFIdentity.CategoryTable, typeof(AF.AFCategory)), true);
        }

        private void ContactHeadersBtn_Click(object sender, RibbonControlEventArgs e)
        {
            this.DisplayHeaders(new IdentityWrapper(AF.AFIdentity.Contact, typeof(AF.AFContact)), true);
        }

        private void DigitalStateHeadersBtn_Click(object sender, RibbonControlEventArgs e)
        {
            // Digital states reuse the EnumerationSet identity but with PIStateSets and false,
            // which separates them from the AF enumeration set button below.
            this.DisplayHeaders(new IdentityWrapper(AF.AFIdentity.EnumerationSet, typeof(PI.PIStateSets)), false);
        }

        private void ElementHeadersBtn_Click(object sender, RibbonControlEventArgs e)
        {
            this.DisplayHeaders(new IdentityWrapper(AF.AFIdentity.Element, typeof(AD.AFElement)), true);
        }

        private void ElementTemplateHeadersBtn_Click(object sender, RibbonControlEventArgs e)
        {
            this.DisplayHeaders(new IdentityWrapper(AF.AFIdentity.ElementTemplate, typeof(AD.AFElement)), true);
        }

        private void EnumerationSetHeadersBtn_Click(object sender, RibbonControlEventArgs e)
        {
            // Same identity as the digital state button, but with the AF enumeration set type and
            // true.
            this.DisplayHeaders(new IdentityWrapper(AF.AFIdentity.EnumerationSet, typeof(AD.AFEnumerationSet)), true);
        }

        private void EventFrameHeadersBtn_Click(object sender, RibbonControlEventArgs e)
        {
            this.DisplayHeaders(new IdentityWrapper(AF.AFIdentity.EventFrame, typeof(AFEF.AFEventFrame)), true);
        }

        private void EventFrameTemplateHeadersBtn_Click(object sender, RibbonControlEventArgs e)
        {
            this.DisplayHeaders(new IdentityWrapper(AF.AFIdentity.ElementTemplate, typeof(AFEF.AFEventFrame)), true);
        }

        private void ModelHeadersBtn_Click(object sender, RibbonControlEventArgs e)
        {
            this.DisplayHeaders(new IdentityWrapper(AF.AFIdentity.Model, typeof(AFM.AFModel)), true);
        }

        private void ModelTemplateHeadersBtn_Click(object sender, RibbonControlEventArgs e)
        {
            this.DisplayHeaders(new IdentityWrapper(AF.AFIdentity.ElementTemplate, typeof(AFM.AFModel)), true);
        }

        private void NotificationEndpointHeadersBtn_Click(object sender, RibbonControlEventArgs e)
        {
            this.DisplayHeaders(new IdentityWrapper(AF.AFIdentity.NotificationContactTemplate, typeof(AFN.AFNotificationContactTemplate)), true);
        }

        // PI items
        private void PIIdentityHeadersBtn_Click(object sender, RibbonControlEventArgs e)
        {
            // The PI buttons (identities, mappings, points) pass false as the second argument,
            // like the digital state button.
            this.DisplayHeaders(new IdentityWrapper(AF.AFIdentity.PIIdentity, typeof(PI.PIIdentity)), false);
        }

        private void PIIdentityMappingHeadersBtn_Click(object sender, RibbonControlEventArgs e)
        {
            this.DisplayHeaders(new IdentityWrapper(AF.AFIdentity.PIIdentityMapping, typeof(PI.PIIdentityMapping)), false);
        }

        private void PIPointHeadersBtn_Click(object sender, RibbonControlEventArgs e)
        {
            this.DisplayHeaders(new IdentityWrapper(AF.AFIdentity.PIPoint, typeof(PI.PIPoint)), false);
        }
        
        private void ReferenceTypeHeadersBtn_Click(object sender, RibbonControlEventArgs e)
        {
            this.DisplayHeaders(new IdentityWrapper(AF.AFIdentity.ReferenceType, typeof(AD.AFReferenceType)), true);
        }

        private void SecurityIdentityHeadersBtn_Click(object sender, RibbonControlEventArgs e)
        {
            this.DisplayHeaders(new IdentityWrapper(AF.AFIdentity.SecurityIdentity, typeof(AF.AFSecurityIdentity)), true);
        }

        private void SecurityMappingHeadersBtn_Click(object sender, RibbonControlEventArgs e)
        {
            this.DisplayHeaders(new IdentityWrapper(AF.AFIdentity.SecurityMapping, typeof(AF.AFSecurityMapping)), true);
        }

        private void TransferHeadersBtn_Click(object sender, RibbonControlEventArgs e)
        {
            this.DisplayHeaders(new IdentityWrapper(AF.AFIdentity.Transfer, typeof(AFEF.AFTransfer)), true);
        }

        private void TransferTemplateHeadersBtn_Click(object sender, RibbonControlEventArgs e)
        {
            this.DisplayHeaders(new IdentityWrapper(AF.AFIdentity.ElementTemplate, typeof(AFEF.AFTransfer)), true);
        }

        private void UOMDatabaseHeadersBtn_Click(object sender, RibbonControlEventArgs e)
        {
            this.DisplayHeaders(new IdentityWrapper(AF.AFIdentity.UOMDatabase, typeof(UOM.UOMDatabase)), true);
        }

        private void UOMClassHeadersBtn_Click(object sender, RibbonControlEventArgs e)
        {
            this.DisplayHeaders(new IdentityWrapper(AF.AFIdentity.UOMClass, typeof(UOM.UOMClass)), true);
        }

        private void SettingsBtn_Click(object sender, RibbonControlEventArgs e)
        {
            // BuilderOperation.None opens the settings without tying them to a particular
            // operation.
            this.DisplaySettings(BuilderOperation.None);
        }

        /// <summary>
        /// Opens a modeless list of the last operation's errors and failing rows. Any previous
        /// error dialog is disposed first, so at most one is held in errDlg at a time.
        /// </summary>
        private void ErrorsBtn_Click(object sender, RibbonControlEventArgs e)
        {
            if (this.errDlg != null)
            {
                if (!this.errDlg.IsDisposed)
                {
                    this.errDlg.Dispose();
                }
                this.errDlg = null;
            }
            // Built from the errors and rowsInError copied from the last ProgressDialog; the title
            // uses lastOperationText.
            this.errDlg = new StringListDialog(this.errors, this.rowsInError);
            if (this.errDlg != null)
            {
                this.errDlg.CurrentWorksheet = Globals.ThisAddIn.ActiveWorksheet;
                this.errDlg.Text = String.Format(CultureInfo.CurrentCulture, Properties.Resources.FMT_OperationErrors, this.lastOperationText);
                // Show rather than ShowDialog, so the user can keep working in the worksheet while
                // the list stays open.
                errDlg.Show();
            }
        }

        /// <summary>
        /// Shows the about box with the last recorded duration. For example, TotalMilliseconds
        /// 1234.5 is formatted in the current culture, then a space and the milliseconds label are
        /// appended.
        /// </summary>
        private void AboutButton_Click(object sender, RibbonControlEventArgs e)
        {
            Globals.ThisAddIn.Application.Cursor = Excel.XlMousePointer.xlWait;
            using (AboutBox dlg = new AboutBox(duration.TotalMilliseconds.ToString(CultureInfo.CurrentCulture) + PIAFBuilder.Properties.NonTranslatable.TEXT_Space + Properties.Resources.LABEL_Milliseconds))
            {
                if (dlg != null)
                {
                    dlg.ShowDialog();
                }
            }
            // The wait cursor is reset only after the dialog closes.
            Globals.ThisAddIn.Application.Cursor = Excel.XlMousePointer.xlDefault;
            return;
        }

        private void HelpButton_Click(object sender, RibbonControlEventArgs e)
        {
            // Looks up the user guide file by name and opens its table of contents.
            AFU.AFHelp.ShowHelpToc(OSIsoft.AF.UI.AFHelp.FindHelpFile("PIAFBuilderUserGuide.chm"));
        }

        /// <summary>
        /// Opens the feedback page through Process.Start. The three exception types caught here go
        /// to the same handler, and any other exception propagates.
        /// </summary>
        private void FeedbackButton_Click(object sender, RibbonControlEventArgs e)
        {
            try
            {
                //open the UserVoice link
                Process.Start(Properties.NonTranslatable.URL_PIBuilderUserVoice);
            }
            catch (System.ComponentModel.Win32Exception ex)
            {
                Handle_FeedbackButton_Click_Error(ex);
            }
            catch (ObjectDisposedException ex)
            {
                Handle_FeedbackButton_Click_Error(ex);
            }
            catch (InvalidOperationException ex)
            {
                Handle_FeedbackButton_Click_Error(ex);
            }
        }

        /// <summary>
        /// Reports a failed feedback launch. It shows the connection-error message, sets piSvr to
        /// null, unwraps a TargetInvocationException one level if it has an inner exception, then
        /// shows that exception's message after the access-error resource text.
        /// </summary>
        private void Handle_FeedbackButton_Click_Error(Exception ex)
        {
            ThisAddIn.ShowMessageBox(String.Format(CultureInfo.CurrentCulture, Properties.Resources.MSG_PIServerConnectionError, ex.Message),
                Properties.Resources.LABEL_PIServerConnectionError,
                MessageBoxButtons.OK,
                MessageBoxIcon.Exclamation,
                MessageBoxDefaultButton.Button1);

            // With piSvr null, PI checks such as the one in ImportObject see no server until piSvr
            // is set again.
            this.piSvr = null;

            if ((ex is TargetInvocationException) && ex.InnerException != null)
            {
                ex = ex.InnerException;
            }
            ThisAddIn.ShowMessageBox(Properties.Resources.ERR_UserVoiceAccess + ex.Message,
                Properties.Resources.LABEL_Error,
                MessageBoxButtons.OK,
                MessageBoxIcon.Exclamation,
                MessageBoxDefaultButton.Button1);
        }

        /// <summary>
        /// Reacts only when the sender is the current PI System and that system is no longer
        /// connected; it then clears ps and db together. Events from another PI System, or from ps
        /// while it is still connected, change nothing.
        /// </summary>
        private void ps_ConnectChanged(object sender, EventArgs e)
        {
            if (this.ps != null)
            {
                AF.PISystem disconnectedPS = sender as AF.PISystem;
                if (disconnectedPS != null && this.ps.Equals(disconnectedPS))
                {
                    if (!this.ps.ConnectionInfo.IsConnected)
                    {
                        this.ps = null;
                        this.db = null;
                    }
                }
            }
            else
            {
                //ps == null, no PI system reference
                this.db = null;
            }
        }

        /// <summary>
        /// Shows the wait cursor while InternalSelectDB runs; the finally block restores the
        /// default cursor even if selection throws.
        /// </summary>
        private void SelectAFServerOrDatabase()
        {
            Globals.ThisAddIn.Application.Cursor = Excel.XlMousePointer.xlWait;
            try
            {
                InternalSelectDB();
            }
            finally
            {
                Globals.ThisAddIn.Application.Cursor = Excel.XlMousePointer.xlDefault;
            }
        }
    }
}
