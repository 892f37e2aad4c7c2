/*
 * Shows the replication status of a collective in a read-only grid and lets the user copy or save
 * the rows as comma-separated text. On load, GetKeys restores the errors-only flag and the
 * secondary entry limit. RefreshDetails then refreshes the collective and queries it with those
 * two values. AddStatusDetails binds a new table and fills it with one row each for the snapshot
 * and the primary, then one per secondary. The Refresh button and menu item repeat that path. The
 * context menu's Opening handler records the grid in OpeningDataGridView, which the copy and save
 * handlers read, and Close writes the two settings back.
 */
#region Imports
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Data;
using System.Drawing;
using System.Globalization;
using System.IO;
using System.Text;
using System.Windows.Forms;
using OSIsoft.AF;
using OSIsoft.AF.Collective;
using OSIsoft.AF.UI.Properties;
#endregion
namespace OSIsoft.AF.UI.Collective
{
    /// <summary>
    /// A dialog used to display the collective status details.
    /// </summary>
    public class CollectiveStatusDetailsDialog : AFFormBase
    {
        #region Construction and Destruction

        /// <summary>
        /// Initializes a new instance of the <see cref="CollectiveStatusDetailsDialog"/> class.
        /// </summary>
        public CollectiveStatusDetailsDialog()
        {
            InitializeComponent();
            SetDefaultRegistryKey();
        }

        #endregion

        #region Save/Get Registry Settings
        /// <summary>
        /// These are value names under BaseRegistryString: the last folder a CSV file was saved to,
        /// the secondary entry limit and the errors-only flag.
        /// </summary>
        private const string kCollectiveSavePathRegistryKey = "CollectiveSavePath";
        private const string kMaxCollectiveSecondaryStatusEntriesKey = "MaxCollectiveSecondaryStatusEntries";
        private const string kCollectiveStatusErrorsOnlyKey = "CollectiveStatusErrorsOnly";

        /// <summary>
        /// Exceptions are swallowed here, so a settings failure never stops the Close click from
        /// closing the form.
        /// </summary>
        private void SaveKeys()
        {
            try
            {
                UserSettings.SaveBool(BaseRegistryString, kCollectiveStatusErrorsOnlyKey, chkShowErrorsOnly.Checked);
                UserSettings.SaveInt(BaseRegistryString, kMaxCollectiveSecondaryStatusEntriesKey, MaxCollectiveSecondaryStatusEntries);
            }
            catch (System.Exception) {}
        }

        /// <summary>
        /// Each control's current value is passed as the default, so a missing setting leaves the
        /// control unchanged. The limit goes through MaxCollectiveSecondaryStatusEntries, so a
        /// stored value below -1 is clamped.
        /// </summary>
        private void GetKeys()
        {
            try
            {
                chkShowErrorsOnly.Checked = UserSettings.GetBool(BaseRegistryString, kCollectiveStatusErrorsOnlyKey, chkShowErrorsOnly.Checked);
                MaxCollectiveSecondaryStatusEntries = UserSettings.GetInt(BaseRegistryString, kMaxCollectiveSecondaryStatusEntriesKey, MaxCollectiveSecondaryStatusEntries);
            }
            catch (System.Exception) {}
        }

        #endregion

        #region Overrides

        protected override void AdjustTheControlsForLocalization()
        {
            base.AdjustTheControlsForLocalization();

            // Controls are repositioned only when auto layout is on, and then only if the check
            // box, its label and the numeric box overlap horizontally.
            if (!this.AutoLayoutChildren)
            {
                return;
            }

            try
            {
                this.SuspendLayout();
                Control[] controls = {chkShowErrorsOnly, label1, numMaxCollectiveSecondaryStatusEntries};
                if (DrawingHelper.OverlappingHorizontalControlsExist(controls))
                {
                    DrawingHelper.LayoutControlsHorizontal(controls, -1, true);
                }
            }
            catch (System.Exception)
            {
            }
            finally
            {
                // Layout is resumed in finally, so it comes back on even when the helper throws
                // and the exception is ignored.
                this.ResumeLayout();
            }
        }

        protected override void OnLoad(EventArgs e)
        {
            base.OnLoad(e);

            // The settings must be loaded before the first refresh, because RefreshDetails reads
            // the check box and the limit when it builds its query.
            GetKeys();

            RefreshDetails(Collective);
        }

        protected override void OnHelpRequested(HelpEventArgs hevent)
        {
            base.OnHelpRequested(hevent);
            if (hevent.Handled)
            {
                return;
            }
            OSIsoft.AF.UI.AFHelp.ShowHelpTopic("AF.chm", "GUID-8CE2545D-E797-4015-9D93-C3C472E10ECE.html");
            hevent.Handled = true;
        }

        #endregion

        #region Properties

        /// <summary>
        /// This must be set before the dialog loads. Loading, refreshing and saving all read it,
        /// and each of them returns early or does nothing when it is null.
        /// </summary>
        [
        DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden),
        Bindable(false),
        Browsable(false)
        ]
        public OSIsoft.AF.Collective.AFCollective Collective { get; set; }
        #endregion

        #region Populate Table Structure

        /// <summary>
        /// Builds an empty table named after collective.PISystem.Name with seven read-only columns,
        /// whose names are resource strings. AddCollectiveStatusRow addresses cells by those same
        /// strings, so the two methods must stay in step. Returns null for a null collective, or
        /// when any step throws.
        /// </summary>
        protected DataTable CreateCollectiveStatusDataTable(OSIsoft.AF.Collective.AFCollective collective)
        {
            DataTable datatable = null;
            if (collective != null)
            {
                try
                {
                    datatable = new DataTable(collective.PISystem.Name);
                    datatable.Locale = CultureInfo.CurrentCulture;
                    DataColumn column;

                    column = new DataColumn();
                    column.ColumnName = OSIsoft.AF.UI.Properties.Resources.TITLE_Name;
                    column.DataType = typeof(string);
                    column.ReadOnly = true;
                    column.Unique = false;
                    datatable.Columns.Add(column);

                    column = new DataColumn();
                    column.ColumnName = OSIsoft.AF.UI.Properties.Resources.TITLE_TimeStamp;
                    // Timestamp is typed as DateTime and the delivered-command count as int, so
                    // the row assignments must supply values that convert to those types.
                    column.DataType = typeof(System.DateTime);
                    column.ReadOnly = true;
                    column.Unique = false;
                    datatable.Columns.Add(column);

                    column = new DataColumn();
                    column.ColumnName = OSIsoft.AF.UI.Properties.Resources.TITLE_ReplicationStatus;
                    column.DataType = typeof(string);
                    column.ReadOnly = true;
                    column.Unique = false;
                    datatable.Columns.Add(column);

                    column = new DataColumn();
                    column.ColumnName = OSIsoft.AF.UI.Properties.Resources.TITLE_NumberDeliveredCommands;
                    column.DataType = typeof(int);
                    column.ReadOnly = true;
                    column.Unique = false;
                    datatable.Columns.Add(column);

                    column = new DataColumn();
                    column.ColumnName = OSIsoft.AF.UI.Properties.Resources.TITLE_Comment;
                    column.DataType = typeof(string);
                    column.ReadOnly = true;
                    column.Unique = false;
                    datatable.Columns.Add(column);

                    column = new DataColumn();
                    column.ColumnName = OSIsoft.AF.UI.Properties.Resources.TITLE_ErrorCode;
                    column.DataType = typeof(string);
                    column.ReadOnly = true;
                    column.Unique = false;
                    datatable.Columns.Add(column);

                    column = new DataColumn();
                    column.ColumnName = OSIsoft.AF.UI.Properties.Resources.TITLE_ErrorMessage;
                    column.DataType = typeof(string);
                    column.ReadOnly = true;
                    column.Unique = false;
                    datatable.Columns.Add(column);
                }
                catch (System.Exception)
                {
                    datatable = null;
                }
            }

            return datatable;
        }

        /// <summary>
        /// Creates a fresh empty table and binds it to the grid, replacing any earlier result. It
        /// then auto-sizes each column by its position. Returns the bound table for
        /// AddStatusDetails to fill, or null when the collective is null or anything fails.
        /// </summary>
        private System.Data.DataTable AddStatusTable(OSIsoft.AF.Collective.AFCollective collective)
        {
            DataTable datatable = null;
            try
            {
                if (collective != null)
                {
                    datatable = CreateCollectiveStatusDataTable(collective);
                    if (dataCollectiveStatusDetails.DataSource != datatable)
                    {
                        dataCollectiveStatusDetails.DataSource = datatable;
                    }

                    // The counter follows the enumeration order of Columns, so each column is
                    // resized by its own index.
                    UInt32 index = 0;
                    foreach (DataGridViewColumn column in dataCollectiveStatusDetails.Columns)
                    {
                        dataCollectiveStatusDetails.AutoResizeColumn((int)index);
                        ++index;
                    }
                }
            }
            catch (System.Exception)
            {}

            return datatable;
        }

        #endregion       

        #region RefreshDetails

        /// <summary>
        /// The max number of Collective secondary status entries that can be reported.
        /// A negative value implies there is no limit to the number of Secondary status entries.
        /// </summary>
        protected int MaxCollectiveSecondaryStatusEntries
        {
            get
            {
                // The control stores a decimal, and the property converts it to an int for the
                // query and the settings.
                int value = Convert.ToInt32(numMaxCollectiveSecondaryStatusEntries.Value);
                return value;
            }
            set
            {
                // Anything below -1 becomes -1, the single negative value stored. For example, -5
                // is written to the control as -1.
                if (value < -1)
                {
                    value = -1;
                }
                numMaxCollectiveSecondaryStatusEntries.Value = Convert.ToDecimal(value);
            }
        }

        /// <summary>
        /// RefreshDetails
        /// Refreshes the collective and reloads its status details.
        /// </summary>
        /// <param name="collective">[in] the collective being reported.</param>
        private void RefreshDetails(OSIsoft.AF.Collective.AFCollective collective)
        {
            // An invalid collective leaves whatever the grid already shows.
            if (!AFValid(collective))
            {
                return;
            }

            try
            {
                Cursor = Cursors.WaitCursor;
                // The collective is refreshed first, then queried with the check box and the limit
                // as they stand at this moment.
                collective.Refresh();
                OSIsoft.AF.Collective.AFCollectiveStatus status = collective.GetStatusDetails(chkShowErrorsOnly.Checked, MaxCollectiveSecondaryStatusEntries);
                // A null status also leaves the previous table in place.
                if (status != null)
                {
                    AddStatusDetails(status);
                }
            }
            catch (System.Exception exception)
            {
                DisplayErrorMessage(exception);
            }
            finally
            {
                // The cursor is restored in finally, so it resets after both success and a
                // reported error.
                Cursor = Cursors.Default;
            }
        }

        /// <summary>
        /// Joins a row's cell values in column order. The first value is appended as is, and each
        /// later one goes through FMT_CaseLogCommaSeparator. Null cell values become empty strings.
        /// A null row, or a row with no cells, gives an empty string.
        /// </summary>
        private string GetCommaSeparatedCells(DataGridViewRow row)
        {
            if (row == null || row.Cells == null || row.Cells.Count <= 0)
            {
                return String.Empty;
            }

            System.Text.StringBuilder builder = new System.Text.StringBuilder();
            foreach (DataGridViewCell cell in row.Cells)
            {
                string stringvalue = String.Empty;
                if (cell.Value != null)
                {
                    stringvalue = cell.Value.ToString();
                }

                if (builder.Length > 0)
                {
                    builder.AppendFormat(NonTranslatable.FMT_CaseLogCommaSeparator, stringvalue);
                }
                else
                {
                    builder.Append(stringvalue);
                }
            }

            return builder.ToString();
        }

        /// <summary>
        /// Writes one line per row. When getAllTheRows is false and rows are selected, only those
        /// rows are written, in SelectedRows order; otherwise every grid row is written. The result
        /// is empty text when the grid is not bound to a DataTable or the table has no rows. Copy
        /// passes false and save passes true.
        /// </summary>
        private string GetCommaSeparatedRows(DataGridView dataGridView, bool getAllTheRows)
        {
            if (dataGridView == null)
            {
                return String.Empty;
            }

            System.Text.StringBuilder builder = new System.Text.StringBuilder();

            DataTable dt = dataGridView.DataSource as DataTable;
            if (dt != null && dt.Rows.Count > 0)
            {
                if (getAllTheRows == false && dataGridView.SelectedRows.Count > 0)
                {
                    foreach (DataGridViewRow selectedRow in dataGridView.SelectedRows)
                    {
                        builder.Append(GetCommaSeparatedCells(selectedRow));
                        builder.AppendLine();
                    }
                }
                else
                {
                    foreach (DataGridViewRow row in dataGridView.Rows)
                    {
                        builder.Append(GetCommaSeparatedCells(row));
                        builder.AppendLine();
                    }
                }
            }

            return builder.ToString();
        }

        /// <summary>
        /// Skips a detail that has neither a member ID nor a name. A non-empty label makes the name
        /// cell FMT_DetailName formatted with the name and that label, which is how the snapshot
        /// and primary rows are tagged. Secondary rows pass null and show the bare name. The
        /// timestamp is shown in local time, and the replication status is converted to text by
        /// AFValueTypedCell.GetString.
        /// </summary>
        private void AddCollectiveStatusRow(DataTable dataTable, OSIsoft.AF.Collective.AFCollectiveStatusDetail details, string detail)
        {
            if (dataTable == null || details == null)
            {
                return;
            }

            if (details.MemberID == Guid.Empty && String.IsNullOrEmpty(details.Name))
            {
                return;
            }

            if (detail == null)
            {
                detail = String.Empty;
            }

            DataRow row = dataTable.NewRow();
            if (!String.IsNullOrEmpty(detail))
            {
                row[OSIsoft.AF.UI.Properties.Resources.TITLE_Name] = String.Format(CultureInfo.CurrentCulture, NonTranslatable.FMT_DetailName, details.Name, detail);
            }
            else
            {
                row[OSIsoft.AF.UI.Properties.Resources.TITLE_Name] = details.Name;
            }
            row[OSIsoft.AF.UI.Properties.Resources.TITLE_TimeStamp] = details.Timestamp.LocalTime;
            row[OSIsoft.AF.UI.Properties.Resources.TITLE_ReplicationStatus] = AFValueTypedCell.GetString(details.ReplicationStatus);
            row[OSIsoft.AF.UI.Properties.Resources.TITLE_NumberDeliveredCommands] = details.NumberDeliveredCommands;
            row[OSIsoft.AF.UI.Properties.Resources.TITLE_Comment] = details.Comment;
            row[OSIsoft.AF.UI.Properties.Resources.TITLE_ErrorCode] = details.ErrorCode;
            row[OSIsoft.AF.UI.Properties.Resources.TITLE_ErrorMessage] = details.ErrorMessage;

            dataTable.Rows.Add(row);
        }

        /// <summary>
        /// Does nothing when there is no collective, or when the snapshot, primary and secondary
        /// parts are all null. Otherwise rows go in as snapshot, then primary, then the secondaries
        /// in array order, and any exception is swallowed.
        /// </summary>
        private void AddStatusDetails(AFCollectiveStatus status)
        {
            if (this.Collective == null || status == null)
            {
                return;
            }

            AFCollectiveStatusDetail[] secondaryStatusDetails = status.Secondary;
            AFCollectiveStatusDetail snapshotInfo = status.Snapshot;
            AFCollectiveStatusDetail primaryinfo = status.Primary;

            if (snapshotInfo == null && primaryinfo == null && secondaryStatusDetails == null)
            {
                return;
            }

            try
            {
                DataTable table = this.AddStatusTable(Collective);
                if (table != null)
                {
                    if (snapshotInfo != null)
                    {
                        AddCollectiveStatusRow(table, snapshotInfo, OSIsoft.AF.UI.Properties.Resources.TITLE_SnapShot);
                    }
                    if (primaryinfo != null)
                    {
                        AddCollectiveStatusRow(table, primaryinfo, OSIsoft.AF.UI.Properties.Resources.TITLE_Primary);
                    }
                    if (secondaryStatusDetails != null)
                    {
                        foreach (AFCollectiveStatusDetail detail in secondaryStatusDetails)
                        {
                            AddCollectiveStatusRow(table, detail, null);
                        }
                    }

                    this.dataCollectiveStatusDetails.DataSource = table;

                    // Size all columns to minimum size needed.
                    int i;
                    // No index equals -1, so every column is auto-sized after the rows are added.
                    int maxColumnsToProcess = -1;
                    for (i = 0; i < this.dataCollectiveStatusDetails.Columns.Count; ++i)
                    {
                        var dataColumn = this.dataCollectiveStatusDetails.Columns[i];
                        if (i != maxColumnsToProcess)
                        {
                            this.dataCollectiveStatusDetails.AutoResizeColumn(i);
                        }
                    }
                }
            }
            catch (System.Exception)
            {}
        }
        #endregion

        #region dataGridView Events
        /// <summary>
        /// dataGridView_KeyUp
        /// Responses to key releases on the dataGridView control.
        /// Currently handles ctrl-C key combination for copying to clipboard.
        /// </summary>
        private void dataGridView_KeyUp(object sender, KeyEventArgs e)
        {
            // Any key combination that AFMenu maps to Copy puts comma-separated text on the
            // clipboard: the selected rows, or all rows when none are selected. An empty result
            // makes Clipboard.SetText throw, and that exception is reported through
            // DisplayErrorMessage.
            DataGridView dataGridView = sender as DataGridView;
            if (dataGridView == null)
            {
                return;
            }

            try
            {
                if (AFMenu.KeyToCommand(e.KeyData, false) == AFMenu.MenuCommand.Copy)
                {
                    Clipboard.SetText(GetCommaSeparatedRows(dataGridView, false));
                }                
            }
            catch (System.Exception exception)
            {
                DisplayErrorMessage(exception);
            }

        }
        #endregion

        #region Events

        private void btnRefresh_Click(object sender, EventArgs e)
        {
            RefreshDetails(Collective);
        }

        #region Context Menu Strip
        
        #region Copy to Clipboard
        private void copyToolStripMenuItem_Click(object sender, EventArgs e)
        {
            // OpeningDataGridView is set only by the menu's Opening handler, so it stays null
            // until the menu has been opened over a grid.
            if (OpeningDataGridView == null)
            {
                return;
            }

            try
            {
                Clipboard.SetText(GetCommaSeparatedRows(OpeningDataGridView, false));
            }
            catch (System.Exception exception)
            {
                DisplayErrorMessage(exception);
            }
        }
        #endregion

        #region Save to file
        /// <summary>
        /// Raised when the Save to File menu item is clicked.
        /// </summary>
        /// <param name="sender">The sender.</param>
        /// <param name="e">The <see cref="System.EventArgs"/> instance containing the event data.</param>
        private void saveToFileToolStripMenuItem_Click(object sender, EventArgs e)
        {
            // A collective is required here because its PISystem.Name supplies the default file
            // name.
            if (Collective == null || OpeningDataGridView == null)
            {
                return;
            }

            DataTable dt = OpeningDataGridView.DataSource as DataTable;
            if (dt != null)
            {
                SaveFileDialog saveFileDlg = null;
                try
                {
                    saveFileDlg = new SaveFileDialog();
                    saveFileDlg.Filter = OSIsoft.AF.UI.Properties.Resources.FMT_CSVAndAllFilesFilter;
                    saveFileDlg.DefaultExt = OSIsoft.AF.UI.Properties.Resources.FMT_CSVExtension;
                    saveFileDlg.FileName = Collective.PISystem.Name;

                    // The last save folder is offered again only if it still exists.
                    string dirName = UserSettings.GetRegistryString(BaseRegistryString, kCollectiveSavePathRegistryKey, String.Empty);
                    if (!String.IsNullOrEmpty(dirName) && Directory.Exists(dirName))
                    {
                        saveFileDlg.InitialDirectory = dirName;
                    }

                    if (saveFileDlg.ShowDialog(this) == DialogResult.OK)
                    {
                        string fileName = saveFileDlg.FileName;

                        // Cache the directory name.
                        dirName = Path.GetDirectoryName(fileName);
                        // The folder is remembered only when it exists, so a later save never
                        // starts in a missing directory.
                        if (Directory.Exists(dirName))
                        {
                            UserSettings.SaveRegistryString(BaseRegistryString, kCollectiveSavePathRegistryKey, dirName);
                        }

                        // Any existing file of that name is removed before writing.
                        if (File.Exists(fileName))
                        {
                            File.Delete(fileName);
                        }

                        using (StreamWriter streamWriter = new StreamWriter(fileName))
                        {
                            // Saving always writes every row, whatever is selected.
                            string text = GetCommaSeparatedRows(OpeningDataGridView, true);
                            streamWriter.Write(text);
                        }
                    }

                }
                catch (System.Exception exception)
                {
                    DisplayErrorMessage(exception);
                }
                finally
                {
                    if (saveFileDlg != null)
                    {
                        // The file dialog is disposed in finally, whether the user saved,
                        // cancelled or the write failed.
                        saveFileDlg.Dispose();
                        saveFileDlg = null;
                    }
                }
            }
        }
        /// <summary>
        /// Returns the data grid view control that initiated the context menu.
        /// </summary>
        protected DataGridView OpeningDataGridView { get; set; }

        /// <summary>
        /// Raised when the Context Menu Strip is opening.
        /// </summary>
        /// <param name="sender">The sender.</param>
        /// <param name="e">The <see cref="System.ComponentModel.CancelEventArgs"/> instance containing the event data.</param>
        private void contextMenuCopyLog_Opening(object sender, CancelEventArgs e)
        {
            // Records the grid the menu opened over, then enables every item only when that grid
            // is bound to a DataTable with at least one row. That rule covers Refresh too, so
            // Refresh is disabled in the menu while the grid is empty.
            ContextMenuStrip contextMenuStrip = sender as ContextMenuStrip;
            if (contextMenuStrip == null || contextMenuStrip.SourceControl == null)
            {
                return;
            }

            OpeningDataGridView = contextMenuStrip.SourceControl as DataGridView;
            if (OpeningDataGridView == null)
            {
                return;
            }

            // Enable or disable all menu items
            DataTable dt = OpeningDataGridView.DataSource as DataTable;
            bool enableItem = true;
            if (dt == null)
            {
                enableItem = false;
            }
            else if (dt.Rows.Count <= 0)
            {
                enableItem = false;
            }
            // The cast assumes every item is a ToolStripMenuItem, which holds for the three items
            // added in InitializeComponent.
            foreach (ToolStripMenuItem item in contextMenuCopyLog.Items)
            {
                if (item != null)
                {
                    item.Enabled = enableItem;
                }
            }
        }
        #endregion

        #region Buttons
        private void btnClose_Click(object sender, EventArgs e)
        {
            // Only the click saves the settings; the button's DialogResult closes the form. Escape
            // reaches this handler because the button is the CancelButton, but closing from the
            // title bar skips it. CausesValidation is false, so a failing numeric box cannot block
            // the click.
            SaveKeys();
        }
        #endregion

        #region Menu Commands
        private void refreshToolStripMenuItem_Click(object sender, EventArgs e)
        {
            RefreshDetails(Collective);
        }
        #endregion

        #endregion
        #endregion

        #region System Generated Code
        #region Dispose

        /// <summary>
        /// Clean up any resources being used.
        /// </summary>
        protected override void Dispose(bool disposing)
        {
            if (disposing)
            {
                // The context menu was created with components as its container, so it is disposed
                // here as well.
                if (components != null)
                {
                    components.Dispose();
                }
            }
            base.Dispose(disposing);
        }

        #endregion

        #region Windows Form Designer generated code
        private IContainer components;

        private Button btnClose;
        /// <summary>
        /// Required method for Designer support - do not modify
        /// the contents of this method with the code editor.
        /// </summary>
        private void InitializeComponent()
        {
            this.components = new System.ComponentModel.Container();
            System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(CollectiveStatusDetailsDialog));
            this.contextMenuCopyLog = new System.Windows.Forms.ContextMenuStrip(this.components);
            this.copyToolStripMenuItem = new System.Windows.Forms.ToolStripMenuItem();
            this.saveToFileToolStripMenuItem = new System.Windows.Forms.ToolStripMenuItem();
            this.refreshToolStripMenuItem = new System.Windows.Forms.ToolStripMenuItem();
            this.btnClose = new System.Windows.Forms.Button();
            this.chkShowErrorsOnly = new System.Windows.Forms.CheckBox();
            this.label1 = new System.Windows.Forms.Label();
            this.btnRefresh = new System.Windows.Forms.Button();
            this.numMaxCollectiveSecondaryStatusEntries = new OSIsoft.AF.UI.AFNumericUpDown();
            this.label3 = new System.Windows.Forms.Label();
            this.dataCollectiveStatusDetails = new System.Windows.Forms.DataGridView();
            this.contextMenuCopyLog.SuspendLayout();
            ((System.ComponentModel.ISupportInitialize)(this.numMaxCollectiveSecondaryStatusEntries)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.dataCollectiveStatusDetails)).BeginInit();
            this.SuspendLayout();
            // 
            // contextMenuCopyLog
            // 
            this.contextMenuCopyLog.Items.AddRange(new System.Windows.Forms.ToolStripItem[] {
            this.copyToolStripMenuItem,
            this.saveToFileToolStripMenuItem,
            this.refreshToolStripMenuItem});
            this.contextMenuCopyLog.Name = "contextMenuCopyLog";
            resources.ApplyResources(this.contextMenuCopyLog, "contextMenuCopyLog");
            this.contextMenuCopyLog.Opening += new System.ComponentModel.CancelEventHandler(this.contextMenuCopyLog_Opening);
            // 
            // copyToolStripMenuItem
            // 
            this.copyToolStripMenuItem.Name = "copyToolStripMenuItem";
            resources.ApplyResources(this.copyToolStripMenuItem, "copyToolStripMenuItem");
            this.copyToolStripMenuItem.Click += new System.EventHandler(this.copyToolStripMenuItem_Click);
            // 
            // saveToFileToolStripMenuItem
            // 
            this.saveToFileToolStripMenuItem.Name = "saveToFileToolStripMenuItem";
            resources.ApplyResources(this.saveToFileToolStripMenuItem, "saveToFileToolStripMenuItem");
            this.saveToFileToolStripMenuItem.Click += new System.EventHandler(this.saveToFileToolStripMenuItem_Click);
            // 
            // refreshToolStripMenuItem
            // 
            this.refreshToolStripMenuItem.Name = "refreshToolStripMenuItem";
            resources.ApplyResources(this.refreshToolStripMenuItem, "refreshToolStripMenuItem");
            this.refreshToolStripMenuItem.Click += new System.EventHandler(this.refreshToolStripMenuItem_Click);
            // 
            // btnClose
            // 
            resources.ApplyResources(this.btnClose, "btnClose");
            this.btnClose.CausesValidation = false;
            this.btnClose.DialogResult = System.Windows.Forms.DialogResult.OK;
            this.btnClose.Name = "btnClose";
            this.btnClose.UseVisualStyleBackColor = true;
            this.btnClose.Click += new System.EventHandler(this.btnClose_Click);
            // 
            // chkShowErrorsOnly
            // 
            resources.ApplyResources(this.chkShowErrorsOnly, "chkShowErrorsOnly");
            this.chkShowErrorsOnly.BackColor = System.Drawing.Color.Transparent;
            this.chkShowErrorsOnly.Name = "chkShowErrorsOnly";
            this.chkShowErrorsOnly.UseVisualStyleBackColor = false;
            // 
            // label1
            // 
            resources.ApplyResources(this.label1, "label1");
            this.label1.BackColor = System.Drawing.Color.Transparent;
            this.label1.Name = "label1";
            // 
            // btnRefresh
            // 
            resources.ApplyResources(this.btnRefresh, "btnRefresh");
            this.btnRefresh.Name = "btnRefresh";
            this.btnRefresh.UseVisualStyleBackColor = true;
            this.btnRefresh.Click += new System.EventHandler(this.btnRefresh_Click);
            // 
            // numMaxCollectiveSecondaryStatusEntries
            // 
            this.numMaxCollectiveSecondaryStatusEntries.AutoValidate = System.Windows.Forms.AutoValidate.EnablePreventFocusChange;
            resources.ApplyResources(this.numMaxCollectiveSecondaryStatusEntries, "numMaxCollectiveSecondaryStatusEntries");
            this.numMaxCollectiveSecondaryStatusEntries.Minimum = new decimal(new int[] {
            1,
            0,
            0,
            -2147483648});
            this.numMaxCollectiveSecondaryStatusEntries.Name = "numMaxCollectiveSecondaryStatusEntries";
            this.numMaxCollectiveSecondaryStatusEntries.ShowMinimumText = true;
            this.numMaxCollectiveSecondaryStatusEntries.Value = new decimal(new int[] {
            1,
            0,
            0,
            -2147483648});
            // 
            // label3
            // 
            resources.ApplyResources(this.label3, "label3");
            this.label3.Name = "label3";
            // 
            // dataCollectiveStatusDetails
            // 
            this.dataCollectiveStatusDetails.AllowUserToAddRows = false;
            this.dataCollectiveStatusDetails.AllowUserToDeleteRows = false;
            this.dataCollectiveStatusDetails.AllowUserToResizeRows = false;
            resources.ApplyResources(this.dataCollectiveStatusDetails, "dataCollectiveStatusDetails");
            this.dataCollectiveStatusDetails.ClipboardCopyMode = System.Windows.Forms.DataGridViewClipboardCopyMode.EnableWithoutHeaderText;
            this.dataCollectiveStatusDetails.ColumnHeadersHeightSizeMode = System.Windows.Forms.DataGridViewColumnHeadersHeightSizeMode.AutoSize;
            this.dataCollectiveStatusDetails.ContextMenuStrip = this.contextMenuCopyLog;
            this.dataCollectiveStatusDetails.Name = "dataCollectiveStatusDetails";
            this.dataCollectiveStatusDetails.ReadOnly = true;
            this.dataCollectiveStatusDetails.RowHeadersWidthSizeMode = System.Windows.Forms.DataGridViewRowHeadersWidthSizeMode.DisableResizing;
            this.dataCollectiveStatusDetails.SelectionMode = System.Windows.Forms.DataGridViewSelectionMode.FullRowSelect;
            this.dataCollectiveStatusDetails.ShowCellErrors = false;
            this.dataCollectiveStatusDetails.ShowEditingIcon = false;
            this.dataCollectiveStatusDetails.ShowRowErrors = false;
            this.dataCollectiveStatusDetails.KeyUp += new System.Windows.Forms.KeyEventHandler(this.dataGridView_KeyUp);
            // 
            // CollectiveStatusDetailsDialog
            // 
            this.AcceptButton = this.btnClose;
            resources.ApplyResources(this, "$this");
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.CancelButton = this.btnClose;
            this.Controls.Add(this.label3);
            this.Controls.Add(this.numMaxCollectiveSecondaryStatusEntries);
            this.Controls.Add(this.btnRefresh);
            this.Controls.Add(this.label1);
            this.Controls.Add(this.dataCollectiveStatusDetails);
            this.Controls.Add(this.btnClose);
            this.Controls.Add(this.chkShowErrorsOnly);
            this.MaximizeBox = false;
            this.MinimizeBox = false;
            this.Name = "CollectiveStatusDetailsDialog";
            this.ShowIcon = false;
            this.contextMenuCopyLog.ResumeLayout(false);
            ((System.ComponentModel.ISupportInitialize)(this.numMaxCollectiveSecondaryStatusEntries)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.dataCollectiveStatusDetails)).EndInit();
            this.ResumeLayout(false);
            this.PerformLayout();

        }
        #endregion
        private CheckBox chkShowErrorsOnly;
        private Label label1;
        private Button btnRefresh;
        /// <summary>
        /// The value is read and written through MaxCollectiveSecondaryStatusEntries, which keeps
        /// it at -1 or above. The control also takes part in the overlap layout.
        /// </summary>
        private AFNumericUpDown numMaxCollectiveSecondaryStatusEntries;
        private ContextMenuStrip contextMenuCopyLog;
        private ToolStripMenuItem copyToolStripMenuItem;
        private ToolStripMenuItem saveToFileToolStripMenuItem;
        private Label label3;
        /// <summary>
        /// This is the only grid. InitializeComponent wires its context menu and KeyUp handler, and
        /// AddStatusTable rebinds it on each refresh.
        /// </summary>
        private DataGridView dataCollectiveStatusDetails;
        private ToolStripMenuItem refreshToolStripMenuItem;
        #endregion
    }
}
