using System;
using System.Collections;
using System.Collections.ObjectModel;
using System.Collections.Generic;
using System.ComponentModel;
using System.Drawing;
using System.Linq;
using System.Text;
using System.Threading;
using System.Windows.Forms;
using System.Globalization;
using System.Reflection;

using Excel = Microsoft.Office.Interop.Excel;
using OSIsoft.AF;
using OSIsoft.AF.Time;
using OSIsoft.AF.UI;
using OSIsoft.AF.UnitsOfMeasure;

namespace PIAFBuilder
{
    public class ProgressDialog : AFFormBase
    {
        #region Private declarations...

        /// <summary>
        /// Comma that every R1C1 range list is built with, and the character SplitCellRanges splits
        /// on; when Excel's own separator differs, converted A1 addresses get this comma swapped
        /// for addressSeparator.
        /// </summary>
        private const string defaultAddressSeparator = ",";

        /// <summary>
        /// Full column catalogue passed to the constructor, or null. When present, an empty cell in
        /// a data row is checked against the subset of these columns that belongs to the row's
        /// identity, to decide whether the cell gets shaded.
        /// </summary>
        private AFCsvColumns availableColumns;
        /// <summary>
        /// bCancel is raised by the Cancel button and bFinished by Finished once the worker ends;
        /// OnClosing and btnCancel_Click read both. bProcessedUpFrontClearOperation makes the
        /// ClearWorksheet clearing happen once per dialog. bResizeColumns records that a cell or
        /// error text was written, so the completion branch autofits.
        /// </summary>
        private bool bCancel, bFinished, bProcessedUpFrontClearOperation, bResizeColumns;
        /// <summary>
        /// bSelectedColumnPresent tells whether the first header cell looks like the selection
        /// column, which keeps column 1 in text format. bAddressSeparatorIsDefault is true when
        /// Excel's separator equals the comma, which turns every separator rewrite into a no-op.
        /// </summary>
        private bool bSelectedColumnPresent, bAddressSeparatorIsDefault;
        private BuilderOperation builderOperation;
        private List<ColumnOptions> colOptions;
        /// <summary>
        /// Maps a line number to the position of the last error reported on that line; a second
        /// error on the same line replaces the first. Exposed through ErrorLocations.
        /// </summary>
        private Dictionary<int, int> errorCells;
        /// <summary>
        /// Cache of the columns found for each identity, so FindCsvColumnsByIdentity runs once per
        /// identity. It is created only when availableColumns is non-null, and shading needs both.
        /// </summary>
        private Dictionary<AFIdentity, AFCsvColumns> columnsByIdentity;
        private ProgressDialog.DoOperation operationMethod;
        private ExportSettings exportOpts;
        /// <summary>
        /// Column sets keyed by sub-identifier, consulted only for NotificationRuleSubscriber rows
        /// whose Tag carries a sub-identifier.
        /// </summary>
        private IDictionary<String, AFCsvColumns> availableColumnsBySubIdentifier;
        /// <summary>
        /// Copy of the constructor's colInfo. Header texts are matched against it, and for data
        /// rows the entry at the same position as an empty cell decides shading.
        /// </summary>
        private IList<AFCsvColumn> columnList;
        private ImportSettings importOpts;
        /// <summary>
        /// Worksheet column of the error heading. It is looked up on the first error event that has
        /// a position, and then kept. Null means the lookup has not happened yet, and a negative
        /// result disables error text buffering.
        /// </summary>
        private int? errorColumn;
        /// <summary>
        /// lastColumn and lastRow are the widest and lowest extents written so far, and the final
        /// cleanup and sizing use them. previousRowCount is how many existing rows appended lines
        /// are pushed below. objectTypeColumn is the zero-based index of the identity heading, or
        /// -1 until one is seen.
        /// </summary>
        private int langID, lastColumn, lastRow, objectTypeColumn, previousOperationsCompleted, previousRowCount;
        /// <summary>
        /// Height of the header row, captured once; the sizing pass keeps no row taller than
        /// kRowHeightMultiplier times this value.
        /// </summary>
        private double headerRowHeight;
        /// <summary>
        /// Separator Excel places between the areas of a multi-area address in the workbook's
        /// language, detected in the constructor.
        /// </summary>
        private String addressSeparator;
        /// <summary>
        /// Disposed with the form if it was created and is not yet disposed.
        /// </summary>
        private StringListDialog errDlg;
        private Thread thread;
        private Excel.Worksheet currentWorksheet;
        /// <summary>
        /// Created on the first error when an error column exists; it collects error texts and
        /// writes them into that column in blocks of rows.
        /// </summary>
        private WorksheetErrorBuffer worksheetErrors;

        // Declarations to get errors to propagate back out of the app
        private bool mIgnoreFutureErrors = false;
        /// <summary>
        /// Errors the user chose to continue past, paired index by index with mRowNumbers. Both
        /// stay null until the first such error, and the cancel branch of ProgressEventHandler
        /// checks mErrors for null before recording.
        /// </summary>
        private Collection<String> mErrors;
        private Collection<int> mRowNumbers;

        /// <summary>
        /// Serves both as a length threshold for a cell's text and as the width given to such
        /// columns, in Excel's ColumnWidth units, which count characters of the standard font.
        /// </summary>
        private const double kMaxAdjustedColWidth = 80;
        /// <summary>
        /// Multiplier on headerRowHeight that gives the tallest a row may stay after autofit. For
        /// example, a 15-point header row caps the other rows at 150 points.
        /// </summary>
        private const double kRowHeightMultiplier = 10;
        /// <summary>
        /// Number of areas per address string when a range list Excel will not convert in one piece
        /// must be split.
        /// </summary>
        private const int maximumRangeCount = 10;
        /// <summary>
        /// Number format that makes Excel keep a cell's value as text. The same character is also
        /// one of the leading characters that get a quote put in front of them.
        /// </summary>
        private const String kTextFormat = "@";
        /// <summary>
        /// Empty number format assigned to cells that are taken back out of the text format.
        /// </summary>
        private const String kDefaultFormat = "";
        /// <summary>
        /// Culture identifier used for formatting worker error messages and by the reflection
        /// helpers.
        /// </summary>
        private const int kEngLangID = 0x409;

        /// <summary>
        /// Owns timer1, so disposing components also releases the timer.
        /// </summary>
        private System.ComponentModel.IContainer components;
        private System.Windows.Forms.TextBox txtOperationsCompleted;
        private System.Windows.Forms.Label label1;
        private System.Windows.Forms.TextBox txtLog;
        private System.Windows.Forms.Button btnCancel;
        private System.Windows.Forms.Timer timer1;

        #endregion

        #region Constructors

        /// <summary>
        /// Initializes a new instance of the ProgressDialog class.
        /// </summary>
        /// <param name="currentWorksheet">The current worksheet.</param>
        /// <param name="colInfo">The column information.</param>
        /// <param name="showContinueMessage">true to show continue message.</param>
        public ProgressDialog(Excel.Worksheet currentWorksheet, System.Collections.Generic.IList<AFCsvColumn> colInfo, bool showContinueMessage) : this(currentWorksheet, colInfo, null, (IDictionary<String, AFCsvColumns>)null, showContinueMessage)
        {
        }

        /// <summary>
        /// Initializes a new instance of the ProgressDialog class.
        /// </summary>
        /// <param name="currentWorksheet">The current worksheet.</param>
        /// <param name="colInfo">The column information.</param>
        /// <param name="csvColumns">The csv columns.</param>
        /// <param name="showContinueMessage">true to show continue message.</param>
        public ProgressDialog(Excel.Worksheet currentWorksheet, System.Collections.Generic.IList<AFCsvColumn> colInfo, AFCsvColumns csvColumns, bool showContinueMessage) : this(currentWorksheet, colInfo, csvColumns, (IDictionary<String, AFCsvColumns>)null, showContinueMessage)
        {
        }

        /// <summary>
        /// Initializes a new instance of the ProgressDialog class.
        /// </summary>
        /// <param name="currentWorksheet">The current worksheet.</param>
        /// <param name="colInfo">The column information.</param>
        /// <param name="columnsBySubIdentifier">The columns by sub-identifier.</param>
        /// <param name="showContinueMessage">true to show continue message.</param>
        public ProgressDialog(Excel.Worksheet currentWorksheet, System.Collections.Generic.IList<AFCsvColumn> colInfo, IDictionary<String, AFCsvColumns> columnsBySubIdentifier, bool showContinueMessage) : this(currentWorksheet, colInfo, null, columnsBySubIdentifier, showContinueMessage)
        {
        }

        /// <summary>
        /// Initializes a new instance of the ProgressDialog class.
        /// </summary>
        /// <param name="currentWorksheet">The current worksheet.</param>
        /// <param name="colInfo">The column information.</param>
        /// <param name="csvColumns">The csv columns.</param>
        /// <param name="columnsBySubIdentifier">The columns by sub-identifier.</param>
        /// <param name="showContinueMessage">true to show continue message.</param>
        public ProgressDialog(Excel.Worksheet currentWorksheet, System.Collections.Generic.IList<AFCsvColumn> colInfo, AFCsvColumns csvColumns, IDictionary<String, AFCsvColumns> columnsBySubIdentifier, bool showContinueMessage)
        {
            // Every public overload funnels into this constructor. colInfo, csvColumns and
            // columnsBySubIdentifier may each be null, and each null turns off the feature that
            // depends on it.
            bSelectedColumnPresent = true;
            bAddressSeparatorIsDefault = true;
            langID = kEngLangID;
            objectTypeColumn = -1;
            // The comma default set here is replaced below, first by the culture's list separator
            // and then, if Excel answers, by the separator Excel actually uses.
            addressSeparator = defaultAddressSeparator;

            // Controls and the timer must exist before anything else touches them.
            InitializeComponent();

            SetDefaultRegistryKey();

            // Create the allocated data...
            this.currentWorksheet = currentWorksheet;
            if (colInfo != null)
            {
                // Copies the caller's list, so later changes to the caller's list do not affect
                // header matching.
                columnList = new List<AFCsvColumn>(colInfo);
            }
            availableColumns = csvColumns;
            if (availableColumns != null)
            {
                // The identity cache is created only alongside a column catalogue; its presence is
                // part of the useAvailableColumns test in ProgressEventHandler.
                this.columnsByIdentity = new Dictionary<AFIdentity, AFCsvColumns>();
            }
            this.availableColumnsBySubIdentifier = columnsBySubIdentifier;

            // Decides whether error events ask the user whether to continue; without it, errors
            // are only recorded and colored.
            ShowContinueMessageOnError = showContinueMessage;

            // Fallback if the Excel probe below fails or no worksheet is given.
            addressSeparator = System.Globalization.CultureInfo.CurrentCulture.TextInfo.ListSeparator;
            try
            {
                if (currentWorksheet != null)
                {
                    Excel.Application application = currentWorksheet.Application;
                    if (application != null)
                    {
                        // Excel joins the areas of a multi-area range with its local separator in
                        // AddressLocal, so the union of A1 and A3 reveals that separator.
                        String addr = application.Union(currentWorksheet.Range["A1", Type.Missing], currentWorksheet.Range["A3", Type.Missing],
                                                                             Type.Missing, Type.Missing, Type.Missing, Type.Missing,
                                                                             Type.Missing, Type.Missing, Type.Missing, Type.Missing,
                                                                             Type.Missing, Type.Missing, Type.Missing, Type.Missing,
                                                                             Type.Missing, Type.Missing, Type.Missing, Type.Missing,
                                                                             Type.Missing, Type.Missing, Type.Missing, Type.Missing,
                                                                             Type.Missing, Type.Missing, Type.Missing, Type.Missing,
                                                                             Type.Missing, Type.Missing, Type.Missing,
                                                                    Type.Missing).get_AddressLocal(Type.Missing, Type.Missing, Excel.XlReferenceStyle.xlA1, Type.Missing, Type.Missing);
                        addr = addr.Replace("$", String.Empty);
                        // The separator is the character just before "A3". For example,
                        // "$A$1;$A$3" becomes "A1;A3", IndexOf("A3") is 3, and the character at
                        // index 2 is ";".
                        addressSeparator = addr.Substring((addr.IndexOf("A3", StringComparison.OrdinalIgnoreCase) - 1), 1);
                    }
                }
            }
            catch (Exception)
            {
                // Ignore failures.
            }

            // When this is true, the separator replacement in FormatCells and ShadeCells replaces
            // a comma with a comma and changes nothing.
            bAddressSeparatorIsDefault = String.Equals(defaultAddressSeparator, addressSeparator, StringComparison.OrdinalIgnoreCase);
        }

        #endregion

        #region Methods

        /// <summary>
        /// Runs when ShowDialog displays the form, so the worker starts only after the ShowDialog
        /// overload has stored operationMethod and builderOperation.
        /// </summary>
        private void ProgressDialog_Load(object sender, EventArgs e)
        {
            // Begin the addition work on a separate thread
            previousOperationsCompleted = 0;
            // The counter base is reset here so a reused dialog starts counting from zero.
            var start = new ParameterizedThreadStart(OperationThreadStart);
            thread = new Thread(start);
            // Provide a meaningful value for the thread name -------------------------------------------------------------
            thread.Name = this.Text;
            // A background thread does not keep the process alive if the host shuts down while the
            // operation runs.
            thread.IsBackground = true;
            // A new thread does not take on the cultures set on the UI thread, so clones of both
            // are passed in and adopted in OperationThreadStart. Text the operation formats then
            // uses the same cultures as the UI.
            CultureInfo[] cultures = new CultureInfo[] { Thread.CurrentThread.CurrentCulture.Clone() as CultureInfo, Thread.CurrentThread.CurrentUICulture.Clone() as CultureInfo };
            thread.Start(cultures);
        }

        /// <summary>
        /// Entry point for callers. It stores the title, the operation and its kind, and falls back
        /// to the add-in's export and import settings when none were set. Automatic calculation is
        /// disabled for the whole modal run and restored in finally, even if ShowDialog throws. The
        /// result stays Cancel unless the form sets another.
        /// </summary>
        internal DialogResult ShowDialog(IWin32Window window, String title, ProgressDialog.DoOperation opMethod, BuilderOperation builderOp)
        {
            this.Text = title;
            operationMethod = opMethod;
            builderOperation = builderOp;
            if (this.exportOpts == null)
            {
                this.exportOpts = Globals.ThisAddIn.ExportOpts;
            }
            if (this.importOpts == null)
            {
                this.importOpts = Globals.ThisAddIn.ImportOpts;
            }
            DialogResult dialogResult = DialogResult.Cancel;

            try
            {
                this.SetTheWaitCursor(true);

                Globals.ThisAddIn.DisableAutoCalculations();

                // Blocks until the form closes; the Load handler starts the worker during this
                // call.
                dialogResult = ShowDialog(window);
            }
            finally
            {
                Globals.ThisAddIn.RestoreCalculationMode();

                this.SetTheWaitCursor(false);
            }

            return dialogResult;
        }

        /// <summary>
        /// Applies the base form's SetWaitCursor to the form and to both text boxes, so the cursor
        /// is consistent over all of them.
        /// </summary>
        private void SetTheWaitCursor(Boolean bSetTheWaitCursor)
        {
            SetWaitCursor(this, bSetTheWaitCursor);
            SetWaitCursor(txtLog, bSetTheWaitCursor);
            SetWaitCursor(txtOperationsCompleted, bSetTheWaitCursor);
        }

        /// <summary>
        /// Body of the worker thread. It adopts the passed cultures, resets the per-run row state,
        /// and runs the operation with ProgressEventHandler as its callback. Any exception is
        /// logged to the text box instead of ending the thread silently, and Finished always runs
        /// so the Close button becomes usable.
        /// </summary>
        private void OperationThreadStart(object parm)
        {
            try
            {
                // A cancel pressed before the thread got going skips the operation entirely;
                // finally still calls Finished.
                if (bCancel)
                {
                    return;
                }

                if (parm != null)
                {
                    CultureInfo[] cultures = parm as CultureInfo[];
                    // The argument must be a CultureInfo array of at least two items, as built in
                    // ProgressDialog_Load; anything else leaves the thread's cultures unchanged.
                    if ((cultures != null) && (cultures.Length >= 2))
                    {
                        if (cultures[0] != null)
                        {
                            Thread.CurrentThread.CurrentCulture = cultures[0];
                        }
                        if (cultures[1] != null)
                        {
                            Thread.CurrentThread.CurrentUICulture = cultures[1];
                        }
                    }
                }

                bSelectedColumnPresent = true;
                // Row bookkeeping starts fresh for each run, so append offsets and extents from an
                // earlier run do not leak in.
                lastColumn = lastRow = previousRowCount = 0;

                if (operationMethod != null)
                {
                    operationMethod(this.ProgressEventHandler);
                }
            }
            catch (OperationCanceledException ex)
            {
                // A cancellation exception thrown by the operation is logged with its own message
                // rather than as an error.
                this.AddText(ex.Message);
            }
            catch (Exception ex)
            {
                 // The error text is formatted with the langID culture rather than with the
                 // cultures adopted above.
                 CultureInfo CI = CultureInfo.GetCultureInfo(langID);
                this.AddText(String.Format(CI, PIAFBuilder.Properties.Resources.MSG_Error, ex.Message));
            }
            finally
            {
                this.Finished();
            }
        }

        /// <summary>
        /// Closing is refused while the Cancel button is disabled or the worker has not finished,
        /// so the form cannot go away while the worker still invokes onto it. Only after Finished
        /// has run does the base handler decide.
        /// </summary>
        protected override void OnClosing(CancelEventArgs e)
        {
            if (!btnCancel.Enabled)
            {
                if (e != null)
                {
                    e.Cancel = true;
                }
            }
            else if (this.bFinished)
            {
                base.OnClosing(e);
            }
            else if (e != null)
            {
                e.Cancel = true;
            }
        }

        /// <summary>
        /// The designer gives the button DialogResult.Cancel, which would close the form. While
        /// work runs, the result is reset to None so the form stays open and only bCancel is
        /// raised; the next non-error progress event then answers with arg.Cancel. After finishing,
        /// the result is OK for a normal end and Cancel if the user had cancelled.
        /// </summary>
        private void btnCancel_Click(object sender, EventArgs e)
        {
            if (this.bFinished && this.bCancel)
            {
                this.DialogResult = DialogResult.Cancel;
            }
            else if (this.bFinished && (!this.bCancel))
            {
                this.DialogResult = DialogResult.OK;
            }
            else
            {
                this.DialogResult = DialogResult.None;
                this.AddText(PIAFBuilder.Properties.Resources.MSG_Cancelling);
                this.bCancel = true;
            }
        }

        /// <summary>
        /// Errors the user continued past, or null if none were recorded.
        /// </summary>
        public Collection<String> Errors
        {
            get { return mErrors; }
        }

        /// <summary>
        /// Line numbers matching Errors item for item, or null.
        /// </summary>
        public Collection<int> RowsInError
        {
            get { return mRowNumbers; }
        }

        /// <summary>
        /// Empty text is skipped for both collections together, which keeps Errors and RowsInError
        /// the same length.
        /// </summary>
        private void AddError(String text, int row)
        {
            if (String.IsNullOrEmpty(text)) { return; }

            if (mErrors == null) { mErrors = new Collection<String>(); }
            mErrors.Add(text);

            if (mRowNumbers == null) { mRowNumbers = new Collection<int>(); }
            mRowNumbers.Add(row);
        }

        /// <summary>
        /// Gets or sets the value indicating whether to show continue message on error.
        /// </summary>
        public bool ShowContinueMessageOnError
        {
            // Set in the constructor from showContinueMessage; read only in the error branch of
            // ProgressEventHandler.
            get;
            set;
        }

        /// <summary>
        /// Called by the operation for each progress event. From the worker it re-invokes itself on
        /// the UI thread and blocks until that call returns, so all worksheet and control work
        /// happens on the UI thread. Values it sets on arg, such as Cancel and CancelNext, are in
        /// place when the operation resumes. Events fall into three paths: ConfirmContinue prompts,
        /// row data to write, and error or completion status.
        /// </summary>
        public void ProgressEventHandler(object sender, AFProgressEventArgs arg)
        {
            if (this.InvokeRequired)
            {
                // We're inside the progress thread so use Invoke to return control to the 
                // main Windows thread.
                ProgressEventHandlerCallback progressEventHandlerCallback =
                    new ProgressEventHandlerCallback(this.ProgressEventHandler);
                // Control.Invoke also carries an exception thrown by the UI-side call, such as the
                // row-limit check, back to this worker call.
                this.Invoke(progressEventHandlerCallback, new object[] { sender, arg });
            }
            else
            {
                // Events that arrive after the form is disposed are dropped.
                if (!(IsDisposed))
                {
                    Excel.Range rngCurrentRow = null;

                    if (arg != null)
                    {
                        if (arg.Status == AFProgressStatus.ConfirmContinue)
                        {
                            // Once the user has chosen to ignore further errors, confirmations are
                            // answered yes without asking.
                            if (mIgnoreFutureErrors)
                            {
                                arg.Cancel = false;
                                arg.CancelNext = false;
                                return;
                            }

                            // An optional string array in Tag supplies the message box caption in
                            // element 0 and a message to log on refusal in element 1. Extra
                            // elements are ignored and missing ones stay empty.
                            String[] tags = { String.Empty, String.Empty };
                            object thisTag = arg.Tag;
                            String[] tagArg = thisTag as String[];
                            if (tagArg != null)
                            {
                                int i = 0;
                                int I = tags.Length;

                                foreach (String thisString in tagArg)
                                {
                                    if (i >= I) { break; }
                                    tags[i] = tagArg[i];
                                    i++;
                                }
                            }
                            // Button2 (No) is the default, so pressing Enter declines and cancels
                            // the operation.
                            if (ThisAddIn.ShowMessageBox(arg.ToString(), tags[0], MessageBoxButtons.YesNo,
                                                         MessageBoxIcon.Warning, MessageBoxDefaultButton.Button2) == DialogResult.Yes)
                            {
                                arg.Cancel = false;
                                arg.CancelNext = false;
                            }
                            else
                            {
                                if (!String.IsNullOrEmpty(tags[1]))
                                {
                                    this.AddText(tags[1]);
                                }
                                arg.Cancel = true;
                            }
                        }
                        else
                        {
                            // For non-confirm events the counter and log always update, whatever
                            // else the event carries.
                            OperationsCompleted(arg.OperationsCompleted);

                            String strMessage = arg.ToString();
                            if (!String.IsNullOrEmpty(strMessage))
                            {
                                this.AddText(strMessage);
                            }

                            // A row to write arrives as an object array in Tag: element 0 holds
                            // the cell texts, element 1 one TypeCode per cell, optional element 2
                            // zero-based columns to color red, and optional element 3 a
                            // sub-identifier. Without a worksheet, or with wrong element types,
                            // nothing is written.
                            if ((arg.Tag != null) && (arg.Tag is object[]) && (currentWorksheet != null))
                            {
                                object[] progressProcessParameters = arg.Tag as object[];
                                if (progressProcessParameters.Length >= 2)
                                {
                                    String[] theData = progressProcessParameters[0] as String[];
                                    TypeCode[] columnDataTypes = progressProcessParameters[1] as TypeCode[];
                                    if ((theData != null) && (columnDataTypes != null))
                                    {
                                        int[] errorColumns = null;
                                        if (progressProcessParameters.Length >= 3)
                                        {
                                            errorColumns = progressProcessParameters[2] as int[];
                                        }

                                        String subIdentifier = null;
                                        if (progressProcessParameters.Length >= 4)
                                        {
                                            subIdentifier = progressProcessParameters[3] as String;
                                        }

                                        // Per-cell types are used only when both arrays have the
                                        // same length. Otherwise every cell is treated as Object,
                                        // and values are written as raw text.
                                        bool bHasTypeInfo = theData.Length == columnDataTypes.Length;

                                        int thisRowNum = (arg.CurrentLineNumber <= 1) ? arg.CurrentLineNumber : arg.CurrentLineNumber + previousRowCount;
                                        if (thisRowNum > 0)
                                        {
                                            AFCsvColumns fieldsInRow = null;
                                            AFIdentity identity = arg.Identity;
                                            bool isValueReference = false;
                                            // Shading by column applies only to data rows, and
                                            // only when a catalogue and its identity cache exist.
                                            bool useAvailableColumns = (thisRowNum > 1) && (availableColumns != null) && (columnsByIdentity != null);
                                            if (useAvailableColumns)
                                            {
                                                // A subscriber row with a sub-identifier takes its
                                                // column set from the sub-identifier map instead of
                                                // the identity cache.
                                                if ((identity == AFIdentity.NotificationRuleSubscriber)
                                                    && (!String.IsNullOrEmpty(subIdentifier))
                                                    && (availableColumnsBySubIdentifier != null))
                                                {
                                                    availableColumnsBySubIdentifier.TryGetValue(subIdentifier, out fieldsInRow);
                                                    if (fieldsInRow != null)
                                                    {
                                                        // Exception-typed columns are added so an empty
                                                        // exception cell counts as belonging to the row and
                                                        // stays unshaded.
                                                        fieldsInRow.AddRange(availableColumns.FindCsvColumnsByType(typeof(Exception)));
                                                    }
                                                }

                                                if (fieldsInRow == null)
                                                {
                                                    // The first row of each identity looks up and caches
                                                    // its columns; later rows of that identity reuse the
                                                    // cached set.
                                                    if (!(columnsByIdentity.ContainsKey(identity)))
                                                    {
                                                        fieldsInRow = availableColumns.FindCsvColumnsByIdentity(identity);
                                                        if (fieldsInRow != null)
                                                        {
                                                            // Explicitly add the exception column in, if the item doesn't contain an
                                                            // explicit definition of its exception definitions..
                                                            fieldsInRow.AddRange(availableColumns.FindCsvColumnsByType(typeof(Exception)));

                                                            // AFConfig rows also count the unit conversion
                                                            // column, typed as a UOM-to-UOM dictionary, as their
                                                            // own.
                                                            if (identity == AFIdentity.AFConfig)
                                                            {
                                                                // Explicitly add the unit conversion column in...
                                                                fieldsInRow.AddRange(availableColumns.FindCsvColumnsByType(typeof(Dictionary<UOM, UOM>)));
                                                            }

                                                            columnsByIdentity[identity] = fieldsInRow;
                                                        }
                                                    }
                                                    else
                                                    {
                                                        fieldsInRow = columnsByIdentity[identity];
                                                        if (fieldsInRow != null)
                                                        {
                                                            // Explicitly add the exception column in, if the item doesn't contain an
                                                            // explicit definition of its exception definitions..
                                                            fieldsInRow.AddRange(availableColumns.FindCsvColumnsByType(typeof(Exception)));
                                                        }
                                                    }
                                                }

                                                // When the identity cell ends with the value
                                                // reference suffix, the row follows the value
                                                // reference shading rules below, where nearly every
                                                // empty cell is shaded.
                                                if ((thisRowNum > 1) && (objectTypeColumn > -1) && (objectTypeColumn < theData.Length))
                                                {
                                                    if (theData[objectTypeColumn].EndsWith(Properties.NonTranslatable.COL_ValueReferenceSuffix, StringComparison.OrdinalIgnoreCase))
                                                    {
                                                        isValueReference = true;
                                                    }
                                                }
                                            }

                                            // Rows beyond the add-in's row limit abort the write;
                                            // the exception reaches the worker through Invoke.
                                            if (thisRowNum > ThisAddIn.MaxRow)
                                                throw new ArgumentOutOfRangeException(String.Format(System.Globalization.CultureInfo.CurrentCulture, PIAFBuilder.Properties.Resources.MSG_ErrorInvalidRowNumber, thisRowNum,
                                                                                                    /* StartRow: */ 1, ThisAddIn.MaxRow));

                                            // When the header arrives in append mode, the sheet's
                                            // used rows are counted from row 1 and the header is
                                            // not counted, giving previousRowCount. For example, a
                                            // sheet with a header and 10 data rows gives 11 minus
                                            // 1, which is 10, and lastRow becomes 11. A negative
                                            // count is clamped to 0.
                                            if (thisRowNum == 1)
                                            {
                                                bool? bWorksheetAppend = importOpts?.AppendToWorksheetCurrentOperation;
                                                if ((bWorksheetAppend == true) && (builderOperation == BuilderOperation.Import))
                                                {
                                                    Excel.Range usedRange = currentWorksheet.UsedRange;
                                                    if (usedRange != null)
                                                    {
                                                        // If the list doesn't start in row 1, we won't be execute 
                                                        // the code in this if statement because the row number will
                                                        // be one greater than the number of rows in the used range,
                                                        // so we will be starting from 1
                                                        var usedRows = usedRange.Rows;
                                                        var usedRowCount = usedRows.Count;
                                                        this.previousRowCount = ThisAddIn.GetUsedRowCount(this.currentWorksheet, /* startRow: */ 1, usedRowCount, ThisAddIn.NumberOfEmptyColumnsNeeded) - 1;
                                                        if (this.previousRowCount < 0)
                                                        {
                                                            this.previousRowCount = 0;
                                                        }

                                                        this.lastRow = this.previousRowCount + 1;
                                                    }
                                                }
                                            }

                                            // The whole-sheet clear runs once, on the first row
                                            // event of an import, whether or not the option is
                                            // set; the flag stops it from repeating on later rows.
                                            if ((this.builderOperation == BuilderOperation.Import) && (!this.bProcessedUpFrontClearOperation))
                                            {
                                                if ((this.importOpts != null) && OverwriteOptionIsSet(this.importOpts, WorksheetOverwriteOptions.ClearWorksheet))
                                                {
                                                    Excel.Range usedRange = currentWorksheet.UsedRange;
                                                    if (usedRange != null)
                                                    {
                                                        // Offset moves the used range down by startRow rows,
                                                        // so in append mode the existing header and data
                                                        // rows survive. For example, previousRowCount 10
                                                        // gives an offset of 11, which clears from row 12
                                                        // down.
                                                        int startRow = (this.previousRowCount <= 0) ? 0 : this.previousRowCount + 1;
                                                        Excel.Range newUsedRange = usedRange.Offset[startRow, 0];
                                                        if (newUsedRange != null)
                                                        {
                                                            newUsedRange.Interior.Pattern = Excel.XlPattern.xlPatternNone;
                                                            newUsedRange.Clear();
                                                        }
                                                    }
                                                }
                                                this.bProcessedUpFrontClearOperation = true;
                                            }

                                            // The row range covers the data cells, plus
                                            // ColumnsToClear extra cells for imports without
                                            // options or with the empty-boundary option, capped at
                                            // MaxCol. For example, if ColumnsToClear were 3, a
                                            // 12-cell row would span 15 columns, and the extra
                                            // cells would be written empty.
                                            int columnsNeeded = theData.Length;
                                            if (builderOperation == BuilderOperation.Import)
                                            {
                                                if ((importOpts == null) || ((importOpts != null) && OverwriteOptionIsSet(importOpts, WorksheetOverwriteOptions.OverwriteAddEmptyCellBoundary)))
                                                {
                                                    columnsNeeded += ThisAddIn.ColumnsToClear;
                                                }
                                            }
                                            if (columnsNeeded > ThisAddIn.MaxCol)
                                            {
                                                columnsNeeded = ThisAddIn.MaxCol;
                                            }
                                            if (columnsNeeded > lastColumn)
                                            {
                                                lastColumn = columnsNeeded;
                                            }
                                            // The range spans the full width just computed, and a
                                            // missing range aborts the write with a message naming
                                            // the requested cells.
                                            rngCurrentRow = ThisAddIn.GetCellRange(currentWorksheet, thisRowNum, 1, thisRowNum, columnsNeeded);
                                            if (rngCurrentRow == null)
                                                throw new InvalidOperationException(String.Format(System.Globalization.CultureInfo.CurrentCulture, PIAFBuilder.Properties.Resources.MSG_ErrorRetrievingCellRange,
                                                                                                  thisRowNum, /* Column 1 */ 1, thisRowNum, columnsNeeded));

                                            if (thisRowNum > lastRow)
                                                lastRow = thisRowNum;

                                            if (rngCurrentRow != null)
                                            {
                                                // Without the ClearWorksheet option, each row's
                                                // range is cleared here instead, removing old
                                                // values, formats and shading before the new row is
                                                // written.
                                                if ((importOpts == null) || ((importOpts != null) && (!OverwriteOptionIsSet(importOpts, WorksheetOverwriteOptions.ClearWorksheet))))
                                                {
                                                    rngCurrentRow.Clear();
                                                    Excel.Interior rngInterior = rngCurrentRow.Interior;
                                                    if (rngInterior != null)
                                                    {
                                                        rngInterior.Pattern = Excel.XlPattern.xlPatternNone;
                                                    }
                                                }

                                                // Header row only: the row is bold, column options
                                                // are rebuilt, the selection column is detected, and
                                                // the header height is recorded.
                                                if (thisRowNum == 1)
                                                {
                                                    Excel.Font theFont = rngCurrentRow.Font;
                                                    if (theFont != null) { theFont.Bold = true; }

                                                    if (colOptions != null) { colOptions.Clear(); }
                                                    else { colOptions = new List<ColumnOptions>(); }

                                                    // Check if the 'selected' column is present in the data...
                                                    if (theData.Length > 0)
                                                    {
                                                        // Only the first header cell is tested; an empty
                                                        // first cell means there is no selection column.
                                                        String checkField = theData[0];
                                                        if (!String.IsNullOrEmpty(checkField))
                                                        {
                                                            bSelectedColumnPresent = ThisAddIn.StringIsVariantOfSelectedX(checkField);
                                                        }
                                                        else
                                                        {
                                                            bSelectedColumnPresent = false;
                                                        }
                                                    }

                                                    // The height is taken only once, so later header
                                                    // rows in the same dialog do not change the cap.
                                                    if (this.headerRowHeight <= 0)
                                                    {
                                                        this.headerRowHeight = rngCurrentRow.RowHeight;
                                                    }
                                                }

                                                // Set the default format for the entire row to text, this isn't quite
                                                // enough. The following lines needs to be executed as well.
                                                // This allows us to assume that the vast majority of the cells in the
                                                // row will be set to a string format, we then process the columns with an
                                                // explicit column type and force those ranges to be set appropriately.
                                                rngCurrentRow.NumberFormatLocal = kTextFormat;
                                                // The whole row was just set to text. The cells
                                                // collected in this list are switched to the default
                                                // format afterwards by FormatCells, and DateTime
                                                // cells in millisecond mode are put back to text.
                                                StringBuilder stringFormatCellRanges = new StringBuilder();
                                                ArrayList dateTimeFormatCellNumbers = new ArrayList();
                                                // Qualifying columns are encoded as runs in R1C1
                                                // form relative to the row. A new run is appended on
                                                // each gap, and the previous run is closed only if
                                                // it grew past one column or the separator is not a
                                                // comma. For example, with a comma separator,
                                                // columns 2, 3, 4 and 7 give "R1C2:R1C4,R1C7:R1C7"
                                                // once the final close is appended.
                                                bool needToFixStringCellFormatRange = false;
                                                bool needToInsertStringCellFormatRange = false;
                                                bool needToInsertShadeRange = false;
                                                int startRangeColumnNum = 0;

                                                StringBuilder shadedColumnNumbers = new StringBuilder();
                                                bool needToFixShadedCellRange = false;
                                                bool needToInsertShadedRange = false;
                                                int startShadeRangeColumnNum = 0;

                                                // With millisecond output, DateTime cells are kept
                                                // as text so Excel does not reformat the millisecond
                                                // digits.
                                                bool useMillisecondsForDates = false;
                                                if ((importOpts != null) && importOpts.UseMilliseconds)
                                                {
                                                    useMillisecondsForDates = true;
                                                }
                                                for (int columnCount = 1; columnCount <= theData.Length; columnCount++)
                                                {
                                                    // Handle the first row differently than a 'normal' row
                                                    if ((thisRowNum == 1) && (colOptions != null))
                                                    {
                                                        // Each header cell is matched case-insensitively
                                                        // against the column names; the first match decides
                                                        // the column's format and type.
                                                        bool foundColumn = false;
                                                        bool useDefaultFormat = true;
                                                        String testHeader = theData[columnCount - 1];
                                                        if (!String.IsNullOrEmpty(testHeader))
                                                        {
                                                            foreach (AFCsvColumn theColumn in this.columnList)
                                                            {
                                                                if (theColumn != null)
                                                                {
                                                                    if (String.Equals(testHeader, theColumn.ToString(), StringComparison.OrdinalIgnoreCase))
                                                                    {
                                                                        foundColumn = true;
                                                                        var columnType = theColumn.DataType;
                                                                        // Non-primitive types such as string, and char, stay
                                                                        // text, except object, AFTime and bool. Other
                                                                        // primitives get the default format, unless it is
                                                                        // column 1 and a selection column is present. For
                                                                        // example, a string column stays text while a double
                                                                        // column becomes general.
                                                                        if (((!(columnType.IsPrimitive)) || (columnType == typeof(char)))
                                                                            && (!(columnType == typeof(object))) && (!(columnType == typeof(AFTime))) && (!(columnType == typeof(bool))))
                                                                        {
                                                                            useDefaultFormat = false;
                                                                        }
                                                                        else if ((columnCount == 1) && bSelectedColumnPresent)
                                                                        {
                                                                            useDefaultFormat = false;
                                                                        }
                                                                        else
                                                                        {
                                                                            useDefaultFormat = true;
                                                                        }

                                                                        // For array columns, the type code is the element
                                                                        // type's, so a double array column counts as Double.
                                                                        var typeCode = columnType.IsArray ?
                                                                                    Type.GetTypeCode(columnType.GetElementType()) :
                                                                                    Type.GetTypeCode(columnType);
                                                                        colOptions.Add(new ColumnOptions(useDefaultFormat, false, typeCode));

                                                                        break;
                                                                    }
                                                                }
                                                            }

                                                            // Get Object Type column number...
                                                            if ((objectTypeColumn == -1) && String.Equals(testHeader, Properties.NonTranslatable.COL_HDG_Identity, StringComparison.OrdinalIgnoreCase))
                                                            {
                                                                // The first header equal to the identity heading
                                                                // fixes objectTypeColumn for the whole dialog; later
                                                                // matches are ignored.
                                                                objectTypeColumn = columnCount - 1;
                                                            }
                                                        }
                                                        if (!foundColumn)
                                                        {
                                                            // Headers not in the column list default to the
                                                            // String type code with the default format.
                                                            // Attribute and extended property value headers
                                                            // become Object, so each data row's own TypeCode
                                                            // decides their format.
                                                            TypeCode typeCode = TypeCode.String;
                                                            if ((ThisAddIn.HeaderIsTransposedAttribute(testHeader))
                                                                || String.Equals(testHeader, Properties.NonTranslatable.COL_HDG_AttributeValue, StringComparison.OrdinalIgnoreCase)
                                                                || String.Equals(testHeader, Properties.NonTranslatable.COL_HDG_AttributeDefaultValue, StringComparison.OrdinalIgnoreCase)
                                                                || String.Equals(testHeader, Properties.NonTranslatable.COL_HDG_ExtendedPropertyValue, StringComparison.OrdinalIgnoreCase))
                                                            {
                                                                // We can't jettison the formatting used by the builderOperation... Attribute Values are 
                                                                // too variable across multiple types, it is easier (and less problematic?) to
                                                                // set these columns as generic objects,
                                                                typeCode = TypeCode.Object;
                                                            }
                                                            colOptions.Add(new ColumnOptions(useDefaultFormat, false, typeCode));
                                                        }
                                                    }

                                                    // Missing options, such as a row wider than its
                                                    // header, leave thisColOption null, and that column
                                                    // is neither reformatted nor flagged as wide.
                                                    ColumnOptions thisColOption = null;
                                                    if ((colOptions != null) && (columnCount > 0) && (columnCount <= colOptions.Count))
                                                    {
                                                        thisColOption = colOptions[columnCount - 1];
                                                    }

                                                    // Without matching type info, every cell counts as
                                                    // Object, which leaves Object columns in text
                                                    // format.
                                                    TypeCode columnTypeCode = bHasTypeInfo ? columnDataTypes[columnCount - 1] : TypeCode.Object;
                                                    if (thisRowNum != 1)
                                                    {
                                                        if (useMillisecondsForDates && (columnTypeCode == TypeCode.DateTime))
                                                        {
                                                            dateTimeFormatCellNumbers.Add(columnCount);
                                                        }
                                                        if ((thisColOption != null) && (thisColOption.UseDefaultFormat))
                                                        {
                                                            // A default-format column qualifies when its header
                                                            // type is not Object, or when it is Object and this
                                                            // row's cell type is known and is not String, Int64
                                                            // or UInt64. Those three types stay text.
                                                            if (((thisColOption.ColumnTypeCode != TypeCode.Object) ||
                                                                (
                                                                    (bHasTypeInfo)
                                                                    && (thisColOption.ColumnTypeCode == TypeCode.Object)
                                                                    && (columnTypeCode != TypeCode.String)
                                                                    && (columnTypeCode != TypeCode.Int64)
                                                                    && (columnTypeCode != TypeCode.UInt64)
                                                                )))
                                                            {
                                                                // The first qualifying column opens a run. Later
                                                                // ones either extend the current run (adjacent) or
                                                                // close it and open a new one (gap);
                                                                // startRangeColumnNum always ends on the latest
                                                                // column.
                                                                if (!needToInsertStringCellFormatRange)
                                                                {
                                                                    needToInsertStringCellFormatRange = true;
                                                                    startRangeColumnNum = columnCount;
                                                                    stringFormatCellRanges.AppendFormat(CultureInfo.CurrentCulture, "R1C{0}", columnCount);
                                                                }
                                                                else
                                                                {
                                                                    if (columnCount > (startRangeColumnNum + 1))
                                                                    {
                                                                        if (needToFixStringCellFormatRange)
                                                                        {
                                                                            stringFormatCellRanges.AppendFormat(CultureInfo.CurrentCulture, ":R1C{0},R1C{1}", startRangeColumnNum, columnCount);
                                                                            needToFixStringCellFormatRange = false;
                                                                        }
                                                                        else
                                                                        {
                                                                            stringFormatCellRanges.AppendFormat(CultureInfo.CurrentCulture, ",R1C{0}", columnCount);
                                                                        }
                                                                        // With a non-comma separator, this flag stays true
                                                                        // after any gap, so the next gap closes its run
                                                                        // explicitly and FormatCells later swaps commas for
                                                                        // the local separator.
                                                                        needToFixStringCellFormatRange = !(bAddressSeparatorIsDefault);
                                                                    }
                                                                    else
                                                                    {
                                                                        needToFixStringCellFormatRange = true;
                                                                    }

                                                                    startRangeColumnNum = columnCount;
                                                                }
                                                            }
                                                        }
                                                    }

                                                    String thisCell = theData[columnCount - 1];
                                                    if (!String.IsNullOrEmpty(thisCell))
                                                    {
                                                        // Any non-empty cell means the column sizes may have
                                                        // changed, so the final pass will autofit.
                                                        bResizeColumns = true;
                                                        // A value longer than kMaxAdjustedColWidth marks its
                                                        // column for a fixed minimum width instead of
                                                        // autofit.
                                                        if ((thisColOption != null) && (theData[columnCount - 1].Length > kMaxAdjustedColWidth))
                                                        {
                                                            thisColOption.UseDefaultMaxWidth = true;
                                                        }
                                                        // String cells starting with "=", a quote, "@" or
                                                        // two backslashes get a leading quote, so Excel
                                                        // stores them as literal text. The change is written
                                                        // back into theData, which outputData is copied from
                                                        // below.
                                                        if (columnTypeCode == TypeCode.String)
                                                        {
                                                            // Older versions of the sheet didn't handle leading tick marks (') or equal signs (=) 
                                                            // in CSV files.  They'd get stripped.  To handle this we need to add a tick mark back before the cell 
                                                            // contents.  Otherwise, Excel will still interpret the contents oddly.
                                                            if (thisCell.StartsWith("=", StringComparison.OrdinalIgnoreCase)
                                                                || thisCell.StartsWith("'", StringComparison.OrdinalIgnoreCase)
                                                                || thisCell.StartsWith(kTextFormat, StringComparison.OrdinalIgnoreCase)
                                                                || thisCell.StartsWith(@"\\", StringComparison.OrdinalIgnoreCase))
                                                            {
                                                                StringBuilder tempCell = new StringBuilder();
                                                                tempCell.Append("'");
                                                                tempCell.Append(thisCell);
                                                                thisCell = tempCell.ToString();
                                                                theData[columnCount - 1] = thisCell;
                                                            }
                                                        }
                                                    }
                                                    else if ((useAvailableColumns) && (fieldsInRow != null))
                                                    {
                                                        // The column is taken from columnList by the cell's
                                                        // position, so shading assumes the data columns are
                                                        // in columnList order.
                                                        AFCsvColumn fieldColumn = null;
                                                        if (columnCount <= columnList.Count)
                                                        {
                                                            fieldColumn = columnList[columnCount - 1];
                                                        }

                                                        if (fieldColumn != null)
                                                        {
                                                            // Shading is the default. Outside value reference
                                                            // rows, transposed attribute columns stay unshaded
                                                            // for the listed identities, and columns belonging
                                                            // to the row stay unshaded; for refreshes, an
                                                            // unnamed column also stays unshaded. Value
                                                            // reference rows shade every empty cell except in
                                                            // the error column.
                                                            bool shadeCell = true;
                                                            if (!isValueReference)
                                                            {
                                                                if (ThisAddIn.HeaderIsTransposedAttribute(fieldColumn.Name))
                                                                {
                                                                    switch (identity)
                                                                    {
                                                                        case AFIdentity.Category:
                                                                        case AFIdentity.NotificationRule:
                                                                        case AFIdentity.NotificationRuleSubscriber:
                                                                        case AFIdentity.CategoryTable:
                                                                        case AFIdentity.Table:
                                                                            shadeCell = false;
                                                                            break;
                                                                    }
                                                                }
                                                                else if (fieldsInRow.Contains(fieldColumn))
                                                                {
                                                                    shadeCell = false;
                                                                }
                                                                else if (this.builderOperation == BuilderOperation.Refresh)
                                                                {
                                                                    if (String.IsNullOrEmpty(fieldColumn.Name))
                                                                    {
                                                                        shadeCell = false;
                                                                    }
                                                                }
                                                            }
                                                            else if (fieldColumn.Name.Equals(Properties.NonTranslatable.COL_HDG_Error, StringComparison.OrdinalIgnoreCase))
                                                            {
                                                                // Never shade any error columns...
                                                                shadeCell = false;
                                                            }

                                                            // Shaded columns use the same run encoding as the
                                                            // format list above, with their own start column and
                                                            // flags.
                                                            if (shadeCell)
                                                            {
                                                                if (!needToInsertShadeRange)
                                                                {
                                                                    needToInsertShadeRange = true;
                                                                    startShadeRangeColumnNum = columnCount;
                                                                    shadedColumnNumbers.AppendFormat(CultureInfo.CurrentCulture, "R1C{0}", columnCount);
                                                                }
                                                                else
                                                                {
                                                                    if (columnCount > (startShadeRangeColumnNum + 1))
                                                                    {
                                                                        if (needToFixShadedCellRange)
                                                                        {
                                                                            shadedColumnNumbers.AppendFormat(CultureInfo.CurrentCulture, ":R1C{0},R1C{1}", startShadeRangeColumnNum, columnCount);
                                                                            needToFixShadedCellRange = false;
                                                                        }
                                                                        else
                                                                        {
                                                                            shadedColumnNumbers.AppendFormat(CultureInfo.CurrentCulture, ",R1C{0}", columnCount);
                                                                        }
                                                                        needToFixShadedCellRange = !(bAddressSeparatorIsDefault);
                                                                    }
                                                                    else
                                                                    {
                                                                        needToFixShadedCellRange = true;
                                                                    }

                                                                    startShadeRangeColumnNum = columnCount;
                                                                }
                                                            }
                                                        }
                                                    }
                                                }

                                                if (stringFormatCellRanges != null)
                                                {
                                                    if (needToInsertStringCellFormatRange)
                                                    {
                                                        // Closes the open run with its last column; for
                                                        // example, a run opened at column 7 gets ":R1C7".
                                                        // With no qualifying column the string stays empty,
                                                        // and FormatCells still sets DateTime cells to text.
                                                        stringFormatCellRanges.AppendFormat(CultureInfo.CurrentCulture, ":R1C{0}", startRangeColumnNum);
                                                    }
                                                    this.FormatCells(ref rngCurrentRow, stringFormatCellRanges.ToString(), needToFixStringCellFormatRange, dateTimeFormatCellNumbers);
                                                }

                                                if (shadedColumnNumbers != null)
                                                {
                                                    if (needToInsertShadeRange)
                                                    {
                                                        // Same closing step for the shading runs; an empty
                                                        // string makes ShadeCells do nothing.
                                                        shadedColumnNumbers.AppendFormat(CultureInfo.CurrentCulture, ":R1C{0}", startShadeRangeColumnNum);
                                                    }
                                                    this.ShadeCells(ref rngCurrentRow, shadedColumnNumbers.ToString(), needToFixShadedCellRange);
                                                }

                                                // Set the output range to be exactly the # of needed columns, don't overrun
                                                // to the right.  If less data is present than the range extends, leave the 
                                                // remaining range set to an empty string.
                                                int columnCountInRange = rngCurrentRow.Columns.Count;
                                                // Values are written only up to the shorter of the
                                                // range and the data. The output array spans the
                                                // whole range, so cells beyond the data are written
                                                // as empty.
                                                int columnsToPopulate = (columnCountInRange >= theData.Length) ? theData.Length : columnCountInRange;
                                                object[] outputData = new object[columnCountInRange];
                                                for (int colNum = 0; colNum < columnsToPopulate; colNum++)
                                                {
                                                    // The header row isn't homogenous, we need to leave the columns as 'text'
                                                    if ((thisRowNum == 1) || (!bHasTypeInfo))
                                                    {
                                                        // Header cells and untyped rows are written as the
                                                        // original strings, which the row's text format
                                                        // keeps as text.
                                                        outputData[colNum] = theData[colNum];
                                                    }
                                                    else
                                                    {
                                                        // Convert the value to the best type we can, it doesn't always output the properly culture'd value
                                                        // when defaulted to a string type.
                                                        try
                                                        {
                                                            // Double, Single, Int16 and Int32 cells are parsed
                                                            // with CurrentCulture so Excel receives numbers
                                                            // instead of locale-dependent text. Any parse
                                                            // failure falls back to the original string, and
                                                            // other types are written as text.
                                                            if (columnDataTypes[colNum] == TypeCode.Double)
                                                            {
                                                                outputData[colNum] = Convert.ToDouble(theData[colNum], System.Globalization.CultureInfo.CurrentCulture);
                                                            }
                                                            else if (columnDataTypes[colNum] == TypeCode.Single)
                                                            {
                                                                outputData[colNum] = Convert.ToSingle(theData[colNum], System.Globalization.CultureInfo.CurrentCulture);
                                                            }
                                                            else if (columnDataTypes[colNum] == TypeCode.Int16)
                                                            {
                                                                outputData[colNum] = Convert.ToInt16(theData[colNum], System.Globalization.CultureInfo.CurrentCulture);
                                                            }
                                                            else if (columnDataTypes[colNum] == TypeCode.Int32)
                                                            {
                                                                outputData[colNum] = Convert.ToInt32(theData[colNum], System.Globalization.CultureInfo.CurrentCulture);
                                                            }
                                                            else
                                                            {
                                                                outputData[colNum] = theData[colNum];
                                                            }
                                                        }
                                                        catch (Exception)
                                                        {
                                                            // We couldn't convert the value to the requested type... just defer to Excel to decide
                                                            // what to do on this one...
                                                            outputData[colNum] = theData[colNum];
                                                        }
                                                    }
                                                }
                                                // The whole row goes to Excel in one Value2
                                                // assignment rather than one call per cell.
                                                rngCurrentRow.Value2 = outputData;

                                                if ((errorColumns != null) && (errorColumns.Length > 0))
                                                {
                                                    foreach (int errorColumnNumber in errorColumns)
                                                    {
                                                        if (errorColumnNumber >= 0)
                                                        {
                                                            // The error column numbers in Tag are zero-based,
                                                            // while Cells counts from 1 within the row; for
                                                            // example, 0 colors the first cell red.
                                                            int errorCellOffset = errorColumnNumber + 1;
                                                            Excel.Range rngErrorCell = rngCurrentRow.Cells[1, errorCellOffset] as Excel.Range;
                                                            if (rngErrorCell != null)
                                                            {
                                                                rngErrorCell.Font.Color = System.Drawing.ColorTranslator.ToOle(Color.Red);
                                                            }
                                                        }
                                                    }
                                                }
                                            }
                                        }
                                    }
                                }
                            }

                            // Error events are handled even when they also carried row data: the
                            // location is recorded, the text is buffered into the error column,
                            // and the row is colored red.
                            if (arg.Status == AFProgressStatus.ErrorOccurred)
                            {
                                if (errorCells == null)
                                {
                                    errorCells = new Dictionary<int, int>();
                                }
                                // Only errors with both a line and a position are recorded; the
                                // map is created on the first error regardless.
                                if (((arg.CurrentLineNumber > 0) && (arg.CurrentPosition > 0)) && (errorCells != null))
                                {
                                    errorCells[arg.CurrentLineNumber] = arg.CurrentPosition;
                                }

                                if ((currentWorksheet != null) && ((arg.CurrentLineNumber > 0) && (arg.CurrentPosition > 0)))
                                {
                                    // The error heading column is looked up once per dialog; a
                                    // miss stays stored, so later errors skip the buffer.
                                    if (!(errorColumn.HasValue))
                                    {
                                        errorColumn = 0;
                                        errorColumn = ThisAddIn.GetColumnIndex(currentWorksheet, Properties.NonTranslatable.COL_HDG_Error);
                                    }
                                    if (errorColumn >= 0)
                                    {
                                        if (worksheetErrors == null)
                                        {
                                            worksheetErrors = new WorksheetErrorBuffer(currentWorksheet, (int)errorColumn);
                                        }
                                        int textStart = strMessage.IndexOf('\n');
                                        String errText = (textStart >= 0) ? strMessage.Substring(textStart += 1) : strMessage;
                                        // The raw line number is used here, without the append
                                        // offset applied to thisRowNum.
                                        worksheetErrors.AddError(errText, arg.CurrentLineNumber);
                                        bResizeColumns = true;
                                    }
                                    // The single cell at the error's line and position is fetched,
                                    // but the whole row turns red.
                                    rngCurrentRow = ThisAddIn.GetCellRange(currentWorksheet,
                                                                          arg.CurrentLineNumber, arg.CurrentPosition,
                                                                          arg.CurrentLineNumber, arg.CurrentPosition);
                                    if (rngCurrentRow != null)
                                    {
                                        rngCurrentRow.EntireRow.Font.Color = System.Drawing.ColorTranslator.ToOle(Color.Red);
                                    }
                                }

                                if (this.ShowContinueMessageOnError)
                                {
                                    // Errors that allow continuing are either passed silently once
                                    // the user chose to ignore more, or shown to the user through
                                    // the base form's continue prompt, which may also set
                                    // mIgnoreFutureErrors. Continuing records the error in Errors
                                    // and RowsInError.
                                    if (arg.CanContinue)
                                    {
                                        if (mIgnoreFutureErrors)
                                        {
                                            arg.Cancel = false;
                                            arg.CancelNext = false;
                                            AddError(strMessage, arg.CurrentLineNumber);
                                        }
                                        else if (base.ContinueErrorMessage(strMessage, ref mIgnoreFutureErrors))
                                        {
                                            arg.Cancel = false;
                                            arg.CancelNext = false;
                                            AddError(strMessage, arg.CurrentLineNumber);
                                        }
                                        else
                                        {
                                            // Declining cancels the operation. The error is
                                            // recorded only if earlier errors were recorded, so a
                                            // first error that ends the run leaves Errors null.
                                            arg.Cancel = true;

                                            // Following handles the special case where this would otherwise have gone
                                            // through the typical premature exit mechanism. If we don't specially handle
                                            // this case we'll exit without ever logging these errors...
                                            if (mErrors != null)
                                            {
                                                AddError(strMessage, arg.CurrentLineNumber);
                                            }
                                        }
                                    }
                                }
                            }
                            else if (((this.bCancel) || (arg.Status == AFProgressStatus.Done))
                                    || ((arg.Status == AFProgressStatus.Cancelled) || (arg.Status == AFProgressStatus.Error)))
                            {
                                // Completion branch for Done, Cancelled or Error, or any non-error
                                // event once the user cancelled; it needs a worksheet. Screen
                                // updating is switched off for the cleanup and restored in
                                // finally.
                                if (currentWorksheet != null)
                                {
                                    bool bAppScreenUpdatingState = this.currentWorksheet.Application.ScreenUpdating;
                                    this.currentWorksheet.Application.ScreenUpdating = false;

                                    try
                                    {
                                        // After a normal end of an import without the
                                        // ClearWorksheet option, the cells beside and below the
                                        // written block, up to lastRow and lastColumn, are cleared
                                        // by the add-in.
                                        if (!(this.bCancel))
                                        {
                                            if ((builderOperation == BuilderOperation.Import) && ((importOpts == null) || ((importOpts != null) && (!OverwriteOptionIsSet(importOpts, WorksheetOverwriteOptions.ClearWorksheet)))))
                                            {
                                                // We are here because: (a) we completed the import successfully or, (b) we aborted the import operation (with the partial data remaining in the
                                                // worksheet) and the user opted to continue the import operation.
                                                //
                                                // In either case we need to ensure a) there is a minimum overwrite boundary in effect below/beside the pasted data, and b) we clean up any residual
                                                // formatting that may have been in effect in the pasted ranges (as per SE feedback).
                                                ThisAddIn.ClearAppropriateCells(currentWorksheet, lastRow, lastColumn, importOpts);
                                            }
                                        }
                                        else
                                        {
                                            // A pending user cancel is passed back to the
                                            // operation through this event.
                                            arg.Cancel = true;
                                        }

                                        if (worksheetErrors != null)
                                        {
                                            // Buffered error texts still held are written before
                                            // the sizing, so the sizing can see them.
                                            worksheetErrors.DisplayErrors();
                                        }

                                        // Sizing happens only when something was written and, with
                                        // import options, only if AutoExpandColumns is on; the
                                        // flag is reset afterwards.
                                        if (bResizeColumns)
                                        {
                                            if ((importOpts == null) || ((importOpts != null) && importOpts.AutoExpandColumns))
                                            {
                                                bool usedErrorColumn = false;
                                                Excel.Range rngThisRow = null;
                                                // Normally the written block from row 1 is sized. If
                                                // nothing was written but an error column exists,
                                                // that whole column is used instead, and with no
                                                // column options it gets the fixed width.
                                                if ((lastRow >= 1) && (lastColumn >= 1))
                                                {
                                                    rngThisRow = ThisAddIn.GetCellRange(currentWorksheet, 1, 1, lastRow, lastColumn);
                                                }
                                                else if ((errorColumn.HasValue) && (errorColumn.Value > 0))
                                                {
                                                    rngThisRow = currentWorksheet.UsedRange.Columns[errorColumn.Value, Type.Missing].EntireColumn as Excel.Range;
                                                    usedErrorColumn = true;
                                                }
                                                if (rngThisRow != null)
                                                {
                                                    if (colOptions != null)
                                                    {
                                                        // Columns holding a value longer than
                                                        // kMaxAdjustedColWidth are collected here as 1-based
                                                        // column numbers.
                                                        List<int> manCols = new List<int>();
                                                        if (manCols != null)
                                                        {
                                                            for (int noWidth = 0; noWidth < colOptions.Count; noWidth++)
                                                            {
                                                                ColumnOptions thisOpt = colOptions[noWidth];
                                                                if ((thisOpt != null) && (thisOpt.UseDefaultMaxWidth))
                                                                {
                                                                    manCols.Add(noWidth + 1);
                                                                }
                                                            }
                                                            if (manCols.Count == 0)
                                                            {
                                                                rngThisRow.Cells.EntireColumn.AutoFit();
                                                            }
                                                            else
                                                            {
                                                                // Below we need to make sure each column to be potentially fitted to exists in the worksheet.  Since we may need
                                                                // to misappropriate the last column in the worksheet's used cell range for housing and fitting error comments, we
                                                                // need to use the 'lastColumn' value rather than the contents of manCols. Why?  Because the last column may be
                                                                // specifically flagged to be sized manually, but because we borrowed that column as well as the addition of the error
                                                                // comment column to its width - we need to override the auto-fit here...
                                                                //
                                                                // Earlier versions of this code were flawed by looping through 'manCols' - and would exit the outer loop through a call to
                                                                // Break. The effect of which would be range exceptions when attempting to manipulate non-existent columns in the worksheet.
                                                                for (int colNum = 1; colNum <= lastColumn; colNum++)
                                                                {
                                                                    // Every column up to lastColumn is visited. Flagged
                                                                    // columns are widened to at least
                                                                    // kMaxAdjustedColWidth and never narrowed, while the
                                                                    // others are autofitted.
                                                                    Excel.Range rngSingleCol = rngThisRow.Columns[colNum, Type.Missing].EntireColumn as Excel.Range;
                                                                    if (rngSingleCol != null)
                                                                    {
                                                                        if (manCols.Contains(colNum))
                                                                        {
                                                                            if (Convert.ToDouble(rngSingleCol.ColumnWidth) < kMaxAdjustedColWidth)
                                                                            {
                                                                                rngSingleCol.ColumnWidth = kMaxAdjustedColWidth;
                                                                            }
                                                                        }
                                                                        else
                                                                        {
                                                                            rngSingleCol.AutoFit();
                                                                        }
                                                                    }
                                                                }
                                                            }
                                                        }
                                                        else
                                                        {
                                                            rngThisRow.Cells.EntireColumn.AutoFit();
                                                        }
                                                    }
                                                    else if (usedErrorColumn)
                                                    {
                                                        rngThisRow.ColumnWidth = kMaxAdjustedColWidth;
                                                    }
                                                    else
                                                    {
                                                        rngThisRow.Cells.EntireColumn.AutoFit();
                                                    }
                                                    // Rows are autofitted and centered after the
                                                    // columns, because row heights depend on the final
                                                    // column widths.
                                                    rngThisRow.Cells.EntireRow.AutoFit();
                                                    rngThisRow.Cells.EntireRow.VerticalAlignment = Excel.XlVAlign.xlVAlignCenter;

                                                    // When the block is taller than header height times
                                                    // row count, each row over headerRowHeight times
                                                    // kRowHeightMultiplier is cut back to that height.
                                                    if (headerRowHeight > 0)
                                                    {
                                                        // If we didn't really need more room there probably something more troublesome afoot.  Least
                                                        // we'd like to do is ensure existing content really IS visible...
                                                        if ((rngThisRow.Height > (headerRowHeight * rngThisRow.Rows.Count)) == true)
                                                        {
                                                            double maxHeight = headerRowHeight * kRowHeightMultiplier;
                                                            for (int checkRow = 1; checkRow <= rngThisRow.Rows.Count; ++checkRow)
                                                            {
                                                                Excel.Range rngEntireRow = rngThisRow.Rows[checkRow, Type.Missing].EntireRow as Excel.Range;
                                                                if ((rngEntireRow != null) && ((rngEntireRow.RowHeight > maxHeight) == true))
                                                                {
                                                                    rngEntireRow.RowHeight = maxHeight;
                                                                }
                                                            }

                                                        }
                                                    }
                                                }
                                            }

                                            bResizeColumns = false;
                                        }
                                    }
                                    finally
                                    {
                                        currentWorksheet.Application.ScreenUpdating = bAppScreenUpdatingState;
                                        // The counter base becomes this event's total, so counts
                                        // from any later events are added on top in
                                        // OperationsCompleted.
                                        previousOperationsCompleted = arg.OperationsCompleted;
                                    }
                                }
                            }
                        }
                    }
                }
            }
        }

        /// <summary>
        /// Tests for equality with one option, not a flag bit. A null settings object compares null
        /// to the option, which is false.
        /// </summary>
        private static bool OverwriteOptionIsSet(ImportSettings importOptions, WorksheetOverwriteOptions overwriteOpt)
        {
            return (importOptions?.OverwriteOption == overwriteOpt);
        }

        /// <summary>
        /// Switches the listed cells of the row from text to the default format, then sets each
        /// listed DateTime cell back to text. The R1C1 list is converted to an A1 address relative
        /// to the row range. If Excel returns a negative int instead of a string, the list is split
        /// into groups and each group is converted and applied on its own, skipping any group that
        /// fails.
        /// </summary>
        private void FormatCells(ref Excel.Range theRow, String cellRangeStr, bool needToFixCellFormatRange, ArrayList dateTimeCells)
        {
            if ((theRow != null) && (!String.IsNullOrEmpty(cellRangeStr)))
            {
                // R1 addresses the first row of theRow and xlRelative yields addresses such as
                // "B1". Range.Range resolves those against the row range's top-left cell, so "B1"
                // hits column 2 of the current worksheet row.
                object cellAddress = ((Excel._Application)Globals.ThisAddIn.Application).ConvertFormula(cellRangeStr, Excel.XlReferenceStyle.xlR1C1, Excel.XlReferenceStyle.xlA1, Excel.XlReferenceType.xlRelative, Type.Missing);

                if ((cellAddress is int) && ((int)cellAddress < 0))
                {
                    // Worksheet has an addressing scheme in effect that can only support a maximum number of ranges per range entry.  This means
                    // we need to break down the address we have back into multiple parts that we can address individually...  Annoying...
                    List<String> cellRanges = SplitCellRanges(cellRangeStr, maximumRangeCount);
                    if (cellRanges != null)
                    {
                        foreach (String thisRange in cellRanges)
                        {
                            try
                            {
                                cellAddress = ((Excel._Application)Globals.ThisAddIn.Application).ConvertFormula(thisRange, Excel.XlReferenceStyle.xlR1C1, Excel.XlReferenceStyle.xlA1, Excel.XlReferenceType.xlRelative, Type.Missing);
                                if (cellAddress != null)
                                {
                                    Excel.Range rngFormattedCells = theRow.Cells.get_Range(cellAddress, Type.Missing);
                                    if (rngFormattedCells != null)
                                    {
                                        rngFormattedCells.NumberFormatLocal = kDefaultFormat;
                                    }
                                }
                            }
                            catch (Exception)
                            {
                                // Iignore exceptions, moving on to the next...
                            }
                        }
                    }
                }
                else
                {
                    // Only in the single-string path are commas in the converted address swapped
                    // for Excel's local separator; the split path joins its groups with that
                    // separator already.
                    if (needToFixCellFormatRange)
                    {
                        String strAddress = cellAddress as string;
                        if (!String.IsNullOrEmpty(strAddress))
                        {
                            cellAddress = strAddress.Replace(defaultAddressSeparator, addressSeparator);
                        }
                    }
                    if (cellAddress != null)
                    {
                        try
                        {
                            Excel.Range rngFormattedCells = theRow.Cells.get_Range(cellAddress, Type.Missing);
                            if (rngFormattedCells != null)
                            {
                                rngFormattedCells.NumberFormatLocal = kDefaultFormat;
                            }
                        }
                        catch (Exception)
                        {
                            // Iignore exceptions, moving on to the next...
                        }
                    }
                }
                if (dateTimeCells != null)
                {
                    // Column numbers here are 1-based within the row, as collected in the column
                    // loop.
                    foreach (int thisInt in dateTimeCells)
                    {
                        Excel.Range rngcol = theRow.Cells[1, thisInt];
                        rngcol.NumberFormat = kTextFormat;
                    }
                }
            }
        }

        /// <summary>
        /// Same conversion and splitting path as FormatCells, but instead of a number format it
        /// gives the listed cells a 50% gray pattern.
        /// </summary>
        private void ShadeCells(ref Excel.Range theRow, String cellRangeStr, bool needToFixCellShadeRange)
        {
            if ((theRow != null) && (!String.IsNullOrEmpty(cellRangeStr)))
            {
                object cellAddress = ((Excel._Application)Globals.ThisAddIn.Application).ConvertFormula(cellRangeStr, Excel.XlReferenceStyle.xlR1C1, Excel.XlReferenceStyle.xlA1, Excel.XlReferenceType.xlRelative, Type.Missing);

                if ((cellAddress is int) && ((int)cellAddress < 0))
                {
                    // Worksheet has an addressing scheme in effect that can only support a maximum number of ranges per range entry.  This means
                    // we need to break down the address we have back into multiple parts that we can address individually...  Annoying...
                    List<String> cellRanges = SplitCellRanges(cellRangeStr, maximumRangeCount);
                    if (cellRanges != null)
                    {
                        foreach (String thisRange in cellRanges)
                        {
                            try
                            {
                                cellAddress = ((Excel._Application)Globals.ThisAddIn.Application).ConvertFormula(thisRange, Excel.XlReferenceStyle.xlR1C1, Excel.XlReferenceStyle.xlA1, Excel.XlReferenceType.xlRelative, Type.Missing);
                                if (cellAddress != null)
                                {
                                    Excel.Range rngFormattedCells = theRow.Cells.get_Range(cellAddress, Type.Missing);
                                    if (rngFormattedCells != null)
                                    {
                                        Excel.Interior rngInterior = rngFormattedCells.Interior;
                                        if (rngInterior != null)
                                        {
                                            rngInterior.Pattern = Excel.XlPattern.xlPatternGray50;
                                        }
                                    }
                                }
                            }
                            catch (Exception)
                            {
                                // Iignore exceptions, moving on to the next...
                            }
                        }
                    }
                }
                else
                {
                    if (needToFixCellShadeRange)
                    {
                        String strAddress = cellAddress as string;
                        if (!String.IsNullOrEmpty(strAddress))
                        {
                            cellAddress = strAddress.Replace(defaultAddressSeparator, addressSeparator);
                        }
                    }
                    if (cellAddress != null)
                    {
                        try
                        {
                            Excel.Range rngFormattedCells = theRow.Cells.get_Range(cellAddress, Type.Missing);
                            if (rngFormattedCells != null)
                            {
                                Excel.Interior rngInterior = rngFormattedCells.Interior;
                                if (rngInterior != null)
                                {
                                    rngInterior.Pattern = Excel.XlPattern.xlPatternGray50;
                                }
                            }
                        }
                        catch (Exception)
                        {
                            // Iignore exceptions, moving on to the next...
                        }
                    }
                }
            }
        }

        /// <summary>
        /// Splits the comma-separated list, dropping empty entries, and rejoins it in groups of
        /// chunkSize using addressSeparator. For example, "R1C2:R1C4,R1C7,R1C9:R1C9" with chunk
        /// size 2 and ";" gives "R1C2:R1C4;R1C7" and "R1C9:R1C9". It returns null for an empty list
        /// or a chunk size of zero or less.
        /// </summary>
        private List<String> SplitCellRanges(String cellRangeStr, int chunkSize)
        {
            List<String> results = null;
            if ((!String.IsNullOrEmpty(cellRangeStr)) && (chunkSize > 0))
            {
                String[] cells = cellRangeStr.Split(new String[] { defaultAddressSeparator }, StringSplitOptions.RemoveEmptyEntries);
                if (cells != null)
                {
                    results = new List<string>();
                    StringBuilder sb = new StringBuilder();
                    bool appendedValue = false;

                    for (int i = 0; i < cells.Count(); ++i)
                    {
                        if (appendedValue) { sb.Append(addressSeparator); }
                        sb.Append(cells[i]);

                        if (((i + 1) % chunkSize) == 0)
                        {
                            results.Add(sb.ToString());
                            sb.Clear();
                            appendedValue = false;
                        }
                        else
                        {
                            appendedValue = true;
                        }
                    }
                    string lastChunk = sb.ToString();
                    if (!(String.IsNullOrEmpty(lastChunk))) { results.Add(lastChunk); }
                }
            }
            return results;
        }

        /// <summary>
        /// Calls a public instance method by name through reflection, passing the kEngLangID
        /// culture to InvokeMember.
        /// </summary>
        private static object CallMethodInternational(object target, String name, params object[] args)
        {
            return target.GetType().InvokeMember(name, BindingFlags.Public | BindingFlags.Instance | BindingFlags.InvokeMethod, null, target, args, new CultureInfo(kEngLangID));
        }

        /// <summary>
        /// Sets a public instance property by name through reflection with the kEngLangID culture.
        /// </summary>
        private static object SetPropertyInternational(object target, String name, params object[] args)
        {
            return target.GetType().InvokeMember(name, BindingFlags.Public | BindingFlags.Instance | BindingFlags.SetProperty, null, target, args, new CultureInfo(kEngLangID));
        }

        /// <summary>
        /// Reads a public instance property by name through reflection with the kEngLangID culture.
        /// </summary>
        private static object GetPropertyInternational(object target, String name, params object[] args)
        {
            return target.GetType().InvokeMember(name, BindingFlags.Public | BindingFlags.Instance | BindingFlags.GetProperty, null, target, args, new CultureInfo(kEngLangID));
        }

        /// <summary>
        /// Shows the completed count, marshalling to the UI thread if needed. The shown value is
        /// the event's count plus previousOperationsCompleted, and display failures are ignored.
        /// </summary>
        private void OperationsCompleted(int operations)
        {
            if (txtOperationsCompleted.InvokeRequired)
            {
                OperationsCompletedCallback callback =
                    new OperationsCompletedCallback(this.OperationsCompleted);
                this.Invoke(callback, new object[] { operations });
            }
            else
            {
                try
                {
                    operations += this.previousOperationsCompleted;
                    txtOperationsCompleted.Text = operations.ToString(System.Globalization.CultureInfo.CurrentCulture);
                }
                catch (Exception)
                { }
            }
        }

        #endregion

        #region Properties

        /// <summary>
        /// Gets the error cell locations.
        /// </summary>
        internal Dictionary<int, int> ErrorLocations
        {
            // Map from error line number to position, or null if no error event arrived.
            get { return errorCells; }
        }

        #endregion

        #region Callback Delegates

        private delegate void AddTextCallback(String text);
        /// <summary>
        /// Shape of an operation: it receives ProgressEventHandler and runs on the worker thread,
        /// reporting through that handler.
        /// </summary>
        public delegate void DoOperation(EventHandler<AFProgressEventArgs> handler);
        private delegate void FinishedCallback();
        private delegate void OperationsCompletedCallback(int operations);
        private delegate void ProgressEventHandlerCallback(object sender, AFProgressEventArgs arg);
        #endregion

        #region Helper functions

        /// <summary>
        /// Queues a log line on the UI thread, marshalling there first, and starts the timer that
        /// flushes the queue. Text queued after the log box is disposed is dropped.
        /// </summary>
        internal void AddText(String text)
        {
            if (this.txtLog.InvokeRequired)
            {
                // We're inside the progress thread so use Invoke to return control to the 
                // main Windows thread.
                AddTextCallback uiMethod = new AddTextCallback(this.AddText);
                this.Invoke(uiMethod, new object[] { text });
            }
            else
            {
                if (!(this.txtLog.IsDisposed))
                {
                    // Pumps pending window messages so the dialog stays responsive while the
                    // worker keeps invoking.
                    Application.DoEvents();
                    mTextAdditions.Add(text);
                    timer1.Start();
                }
            }
        }
        #endregion

        /// <summary>
        /// Queue filled by AddText and drained by timer1_Tick. Both run on the UI thread, because
        /// AddText marshals there and a Windows Forms timer ticks there, so the list needs no lock.
        /// </summary>
        List<string> mTextAdditions = new List<string>();
        /// <summary>
        /// Scratch builder for joining queued lines, cleared after each tick.
        /// </summary>
        StringBuilder progressSB = new StringBuilder();

        /// <summary>
        /// Appends every queued line in one update, joined by CRLF, with a separator first only
        /// when the box already has text. Appending keeps the existing text, while an empty box is
        /// assigned directly.
        /// </summary>
        private void timer1_Tick(object sender, EventArgs e)
        {
            try
            {
                txtLog.SuspendLayout();
                if (mTextAdditions != null)
                {
                    foreach (string val in mTextAdditions)
                    {
                        if (progressSB.Length > 0 || txtLog.TextLength > 0) { progressSB.Append("\r\n"); }
                        progressSB.Append(val);
                    }

                    if (txtLog.TextLength > 0)
                    {
                        txtLog.AppendText(progressSB.ToString());
                    }
                    else
                    {
                        txtLog.Text = progressSB.ToString();
                    }

                    // When the log reaches MaxLength, roughly the oldest fifth is dropped, up to
                    // the next line feed. For example, at 10,000 characters the cut starts at
                    // 2,000 and removes through the first line feed found there; with no line feed
                    // nothing is removed.
                    int curlen = txtLog.TextLength;
                    if (curlen >= txtLog.MaxLength)
                    {
                        int cut = curlen * 2 / 10;
                        cut = txtLog.Text.IndexOf('\n', cut);
                        if (cut > 0)
                        {
                            txtLog.Text = txtLog.Text.Substring(cut + 1);
                        }
                    }
                }
            }
            finally
            {
                // The queue and builder are emptied even when the update throws, so failed lines
                // are not appended twice.
                if (mTextAdditions != null)
                {
                    mTextAdditions.Clear();
                }
                progressSB.Clear();
                txtLog.ResumeLayout();
            }
        }

        /// <summary>
        /// Called by the worker when it ends, and marshalled to the UI thread. It turns the Cancel
        /// button into an enabled Close button and sets bFinished, after which OnClosing and
        /// btnCancel_Click let the form close.
        /// </summary>
        private void Finished()
        {
            if (btnCancel.InvokeRequired)
            {
                // We're inside the progress thread so use Invoke to return control to the 
                // main Windows thread.
                FinishedCallback uiMethod =
                    new FinishedCallback(this.Finished);
                this.Invoke(uiMethod);
            }
            else
            {
                btnCancel.Enabled = true;
                btnCancel.Text = PIAFBuilder.Properties.Resources.LABEL_CloseButton;
                this.bFinished = true;
                this.SetTheWaitCursor(false);
            }
        }

        /// <summary>
        /// Opens the user guide topic for this dialog and marks the request handled, so the help
        /// request goes no further.
        /// </summary>
        protected override void OnHelpRequested(HelpEventArgs hevent)
        {
            AFHelp.ShowHelpTopic(AFHelp.FindHelpFile("PIAFBuilderUserGuide.chm"), "GUID-90AFB126-CC4C-48E3-A922-3EF3673C0FF9.html");

            if (hevent != null)
            {
                hevent.Handled = true;
            }
        }

        /// <summary>
        /// Every resize sets the base form's AdjustControlsForLocalization flag.
        /// </summary>
        protected override void OnSizeChanged(EventArgs e)
        {
            base.OnSizeChanged(e);
            this.AdjustControlsForLocalization = true;
        }

        /// <summary>
        /// After the base adjustment, the log box is shortened when its bottom plus margin reaches
        /// the button's top minus margin. For example, with a button top of 300, margins of 3 and a
        /// log top of 40, the height becomes 300 - 6 - 40 = 254. Layout errors are ignored.
        /// </summary>
        protected override void AdjustTheControlsForLocalization()
        {
            base.AdjustTheControlsForLocalization();

            // For some reason the button label overlaps the text contents of logging text area... We'll move the text area
            // up in this event to try and compensate...
            try
            {
                int textboxBottom = (txtLog.Bottom + txtLog.Margin.Bottom);
                if ((btnCancel.Top - btnCancel.Margin.Top) <= textboxBottom)
                {
                    int newTop = txtLog.Margin.Bottom + btnCancel.Margin.Top;
                    txtLog.Height = (btnCancel.Top - newTop) - txtLog.Top;
                }
            }
            catch (Exception)
            {
                // Ignore any exceptions
            }
        }

        /// <summary>
        /// Disposes the designer components, including the timer, and any open error list dialog
        /// before the base form.
        /// </summary>
        protected override void Dispose(bool disposing)
        {
            if (disposing && (components != null))
            {
                components.Dispose();

                if ((errDlg != null) && (!(errDlg.IsDisposed)))
                {
                    errDlg.Dispose();
                    errDlg = null;
                }
            }
            base.Dispose(disposing);
        }

        /// <summary>
        /// Designer layout. Control texts and positions come from the form's resources. The timer
        /// flushes the log every 75 ms once started, and the Cancel button also answers Esc through
        /// CancelButton.
        /// </summary>
        private void InitializeComponent()
        {
            this.components = new System.ComponentModel.Container();
            System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(ProgressDialog));
            this.txtOperationsCompleted = new System.Windows.Forms.TextBox();
            this.label1 = new System.Windows.Forms.Label();
            this.txtLog = new System.Windows.Forms.TextBox();
            this.btnCancel = new System.Windows.Forms.Button();
            this.timer1 = new System.Windows.Forms.Timer(this.components);
            this.SuspendLayout();
            // 
            // txtOperationsCompleted
            // 
            resources.ApplyResources(this.txtOperationsCompleted, "txtOperationsCompleted");
            this.txtOperationsCompleted.Name = "txtOperationsCompleted";
            this.txtOperationsCompleted.ReadOnly = true;
            // 
            // label1
            // 
            resources.ApplyResources(this.label1, "label1");
            this.label1.Name = "label1";
            // 
            // txtLog
            // 
            resources.ApplyResources(this.txtLog, "txtLog");
            this.txtLog.BackColor = System.Drawing.SystemColors.Window;
            this.txtLog.Name = "txtLog";
            this.txtLog.ReadOnly = true;
            // 
            // btnCancel
            // 
            resources.ApplyResources(this.btnCancel, "btnCancel");
            this.btnCancel.CausesValidation = false;
            this.btnCancel.DialogResult = System.Windows.Forms.DialogResult.Cancel;
            this.btnCancel.Name = "btnCancel";
            this.btnCancel.UseVisualStyleBackColor = true;
            this.btnCancel.Click += new System.EventHandler(this.btnCancel_Click);
            // 
            // timer1
            // 
            this.timer1.Interval = 75;
            this.timer1.Tick += new System.EventHandler(this.timer1_Tick);
            // 
            // ProgressDialog
            // 
            resources.ApplyResources(this, "$this");
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.CancelButton = this.btnCancel;
            this.Controls.Add(this.txtOperationsCompleted);
            this.Controls.Add(this.label1);
            this.Controls.Add(this.txtLog);
            this.Controls.Add(this.btnCancel);
            this.MaximizeBox = false;
            this.MinimizeBox = false;
            this.Name = "ProgressDialog";
            this.RestoreLocation = true;
            this.Load += new System.EventHandler(this.ProgressDialog_Load);
            this.ResumeLayout(false);
            this.PerformLayout();
        }

        #region Private helper class used by the file exporter

        /// <summary>
        /// Per-column settings taken from the header row: whether data cells leave the text format,
        /// whether a long value asks for a fixed minimum width, and the column's type code. The
        /// parameterless constructor gives a text-typed, default-format, auto-width column.
        /// </summary>
        class ColumnOptions
        {
            #region Constructors
            public ColumnOptions()
            {
                this.UseDefaultFormat = true;
                this.UseDefaultMaxWidth = false;
                this.ColumnTypeCode = TypeCode.String;
            }

            public ColumnOptions(bool useDefaultFmt, bool useDfltMaxWidth, TypeCode colTypeCode)
            {
                this.UseDefaultFormat = useDefaultFmt;
                this.UseDefaultMaxWidth = useDfltMaxWidth;
                this.ColumnTypeCode = colTypeCode;
            }
            #endregion

            #region Public interface
            /// <summary>
            /// True when data cells of this column are taken out of text format, subject to the
            /// type checks in the column loop.
            /// </summary>
            public bool UseDefaultFormat
            {
                get;
                set;
            }

            /// <summary>
            /// Set during data rows when a value is longer than kMaxAdjustedColWidth; read by the
            /// final sizing pass.
            /// </summary>
            public bool UseDefaultMaxWidth
            {
                get;
                set;
            }

            /// <summary>
            /// Type code from the matched column, or String or Object for unmatched headers; Object
            /// defers the format to each row's TypeCode.
            /// </summary>
            public TypeCode ColumnTypeCode
            {
                get;
                set;
            }
            #endregion
        }
        #endregion

        #region Private helper class used to buffer errors when in IMPORT MODE

        /// <summary>
        /// Collects error texts for a window of consecutive rows and writes them into the error
        /// column with one range assignment, instead of one write per error. A window starts at the
        /// first buffered row and spans BufSize rows. An error past the window flushes it and
        /// starts a new one, and the completion branch flushes the rest.
        /// </summary>
        private class WorksheetErrorBuffer
        {
            #region Private declarations
            /// <summary>
            /// Row 1 holds headers, so errors for it or above it are ignored.
            /// </summary>
            private const int firstNonHeaderRowNum = 2;
            /// <summary>
            /// Default window height in rows.
            /// </summary>
            private const int defaultNumRows = 1000;
            private bool HasErrors { get; set; }
            private Excel.Worksheet currentWorksheet;
            private int BufSize { get; set; }
            private int FirstRowNum { get; set; }
            private int ErrorColumnNum { get; set; }
            private object[][] buffer;
            #endregion

            #region Constructor
            /// <summary>
            /// A row count outside 1 to MaxRow leaves BufSize at 0 and ErrorColumnNum at 0, so
            /// DisplayErrors never writes. An error column outside 1 to MaxCol becomes -1, which
            /// has the same effect.
            /// </summary>
            public WorksheetErrorBuffer(Excel.Worksheet theWorksheet, int errorColumnNumber, int numRows = defaultNumRows)
            {
                currentWorksheet = theWorksheet;
                if ((numRows > 0) && (numRows <= ThisAddIn.MaxRow))
                {
                    BufSize = numRows;
                    ErrorColumnNum = ((errorColumnNumber > 0) && (errorColumnNumber <= ThisAddIn.MaxCol)) ? errorColumnNumber : -1;
                    FirstRowNum = -1;
                    HasErrors = false;
                }
            }
            #endregion

            #region Public interface
            /// <summary>
            /// The first error opens a window at its row. Later errors inside the window fill their
            /// slot, and a later one past it flushes the window and opens a new one. For example,
            /// with BufSize 1000 and a first error at row 5, an error at row 1010 is 1005 rows in
            /// and starts a new window.
            /// </summary>
            public void AddError(String errText, int rowNum)
            {
                // Data rows can't be in the header row, nor can we add to errors beyond maximum row capacity
                if ((rowNum >= firstNonHeaderRowNum) && (rowNum <= ThisAddIn.MaxRow))
                {
                    // If we haven't yet initialized the value buffer, do it now, starting at the current row number.
                    if (this.buffer == null)
                    {
                        InitializeBuffer(errText, rowNum);
                        return;
                    }

                    // Overran the current buffer, spec the error buffer out and init a new one...
                    if ((rowNum - this.FirstRowNum) >= BufSize)
                    {
                        DisplayErrors();
                        InitializeBuffer(errText, rowNum);
                        return;
                    }

                    // Each row owns one slot, at offset row minus FirstRowNum; a second error on
                    // the same row overwrites the first.
                    buffer[rowNum - this.FirstRowNum][0] = errText;
                    this.HasErrors = true;
                }
            }

            /// <summary>
            /// Writes the window into the error column from FirstRowNum down BufSize rows, with
            /// empty slots written as null. The buffer is released only after a successful range
            /// fetch, so a failed fetch keeps the errors for a later call.
            /// </summary>
            public void DisplayErrors()
            {
                if ((this.HasErrors) && (ErrorColumnNum > 0) && (currentWorksheet != null) && (buffer != null))
                {
                    Excel.Range targetRange = ThisAddIn.GetCellRange(currentWorksheet, this.FirstRowNum, this.ErrorColumnNum,
                                                                                        BufSize + this.FirstRowNum - 1, this.ErrorColumnNum);
                    if (targetRange != null)
                    {
                        targetRange.Value2 = this.buffer;
                        this.buffer = null;
                        this.HasErrors = false;
                    }
                }
            }
            #endregion

            #region Helper methods
            /// <summary>
            /// Starts a window at the given row with a buffer of BufSize single-cell rows holding
            /// the text in its first slot. Empty text or a row outside the data rows leaves the
            /// buffer unset.
            /// </summary>
            private void InitializeBuffer(String errText, int firstRowNum)
            {
                if ((!(String.IsNullOrEmpty(errText))) && (firstRowNum >= firstNonHeaderRowNum) && (firstRowNum <= ThisAddIn.MaxRow))
                {
                    this.FirstRowNum = firstRowNum;
                    if (((firstRowNum - firstNonHeaderRowNum) + this.BufSize) > ThisAddIn.MaxRow)
                    {
                        // When this condition holds, the window is cut so it ends exactly at
                        // MaxRow. The reduced BufSize also stays in effect for later windows.
                        this.BufSize = ThisAddIn.MaxRow - firstRowNum + 1;
                    }
                    buffer = new object[BufSize][];
                    for (int i = 0; i < BufSize; ++i)
                    {
                        buffer[i] = new object[1];
                    }
                    buffer[0][0] = errText;
                    this.HasErrors = true;
                }
            }
            #endregion
        }

        #endregion
    }
}
