/*
 * A read-only dialog that shows audit detail rows in a grid and lets the user filter them by text.
 * Search-box events only set flags that queue a post-process event; HandlePostProcessEvent later
 * clears the flag and runs CheckSearch, which hides rows that don't match (ApplyFilter and
 * RowMatched) or resets the search, and clearing the search shows every row again. The match mode
 * is read from user settings on load and saved each time it changes. Layout of the label/textbox
 * rows runs in DoGeneralWork, but only once OnLoad has finished. The DataTable given to the
 * constructor is disposed along with the dialog.
 */
using System;
using System.ComponentModel;
using System.Data;
using System.Drawing;
using System.Windows.Forms;
using OSIsoft.AF.UI.Win32;
using OSIsoft.AF.UI.Properties;

namespace OSIsoft.AF.UI.Dialog
{
    /// <summary>
    /// Modal or modeless form; mOnLoadCompleted gates filtering-related refreshes, window-state
    /// saving and layout work until OnLoad has run.
    /// </summary>
    public class AFAuditDetailsDialog : AFFormBase
    {
        /// <summary>
        /// Shared by UserSettings (search option) and the search control's recent-search list, so
        /// both persist under the same key.
        /// </summary>
        protected const string kRegistryKey = "AFAuditDetailDialog"; // Registry Key for this dialog only
        /// <summary>
        /// Value name under kRegistryKey holding the text search option as an int.
        /// </summary>
        private const string kAFTextSearchOption = "AFAuditDetailTextSearchOption";

        /// <summary>
        /// Lets SuspendGridLayout and ResumeGridLayout re-invoke themselves on the UI thread.
        /// </summary>
        private delegate void GridLayoutDelegate();

        /// <summary>
        /// Kept only so it can be disposed with the form; callers must not use the table after the
        /// dialog is disposed.
        /// </summary>
        DataTable _detailsTable = null;

        /// <summary>
        /// The table is stored before InitializeComponent so it is set before any designer-driven
        /// events fire.
        /// </summary>
        public AFAuditDetailsDialog(DataTable dtDetails)
        {
            _detailsTable = dtDetails;

            // Required initializer method for the designer
            InitializeComponent();

            SetDefaultRegistryKey(); // for UserSettings

            // Search box is relabelled as a filter, and its maximum-query-size menu item is hidden
            // because filtering is local to the grid.
            afSimpleSearchInputCtrl1.InternalSearchLabel = Properties.Resources.LABEL_Filter;
            afSimpleSearchInputCtrl1.AddSetMaximumQuerySizeToMenu = false;
            afSimpleSearchInputCtrl1.RecentSearchRegistryLocation = kRegistryKey;
        }

        /// <summary>
        /// Disposes the passed-in table and the designer components only on explicit disposal, then
        /// lets the base class clean up.
        /// </summary>
        protected override void Dispose(bool disposing)
        {
            if (disposing)
            {
                if (_detailsTable != null)
                {
                    _detailsTable.Dispose();
                    _detailsTable = null;
                }

                if (components != null)
                {
                    components.Dispose();
                    components = null;
                }
            }
            base.Dispose(disposing);
        }

        bool mUpdateTheTable = false; // flags that the datatable will be updated (post process event)
        /// <summary>
        /// Setting true queues a post-process event; HandlePostProcessEvent only resets the flag.
        /// </summary>
        internal bool UpdateTheTable
        {
            get { return this.mUpdateTheTable; }
            set
            {
                this.mUpdateTheTable = value;
                if (value)
                {
                    this.SetPostProcessEvent();
                }
            }
        }

        bool mOnLoadCompleted = false;
        /// <summary>
        /// Search preferences are restored before mOnLoadCompleted is set, so handlers gated on
        /// that flag don't react to the restore.
        /// </summary>
        protected override void OnLoad(EventArgs e)
        {
            base.OnLoad(e);

            GetSearchPreferences();

            mOnLoadCompleted = true;
        }

        bool mCallTheItemSelected = false; // flags that the ItemSelected event will be called (post process event)
        /// <summary>
        /// Shows the dialog's help topic only if a base handler hasn't already handled the request.
        /// </summary>
        protected override void OnHelpRequested(HelpEventArgs hevent)
        {
            base.OnHelpRequested(hevent);
            if (hevent.Handled)
            {
                return;
            }

            AFHelp.ShowHelpTopic("AF.chm", "GUID-563B4699-389B-4737-B304-AF2E0416D759.html");

            hevent.Handled = true;
        }

        protected bool CallTheItemSelected
        {
            get { return this.mCallTheItemSelected; }
            set
            {
                this.mCallTheItemSelected = value;
                if (value)
                {
                    this.SetPostProcessEvent();
                }
            }
        }

        /// <summary>
        /// Each time the loaded form becomes visible, a post-process event is queued via
        /// CallTheItemSelected.
        /// </summary>
        protected override void OnVisibleChanged(EventArgs e)
        {
            base.OnVisibleChanged(e);
            if (mOnLoadCompleted && this.Visible)
            {
                // last-minute refreshes go here
                this.CallTheItemSelected = true;
            }
        }

        /// <summary>
        /// Flags are cleared before acting so that a new request raised during CheckSearch queues a
        /// fresh post-process event instead of being lost.
        /// </summary>
        protected override void HandlePostProcessEvent()
        {
            if (this.UpdateTheTable)
            {
                this.UpdateTheTable = false;
            }
            if (this.CheckTheSearch)
            {
                this.CheckTheSearch = false;
                CheckSearch();
            }
            base.HandlePostProcessEvent();
        }

        protected override void ExecutePostProcessEvent()
        {
            base.ExecutePostProcessEvent();
        }

        private void afSimpleSearchInputCtrl1_SearchChanged(object sender, EventArgs e)
        {
            CheckTheSearch = true;
        }

        bool mCheckTheSearch = false;
        /// <summary>
        /// Several search changes arriving before the post-process event runs collapse into one
        /// CheckSearch call.
        /// </summary>
        protected bool CheckTheSearch
        {
            get { return this.mCheckTheSearch; }
            set
            {
                this.mCheckTheSearch = value;
                if (value)
                {
                    this.SetPostProcessEvent();
                }
            }
        }

        /// <summary>
        /// Skipped while Initializing (for example during DoGeneralWork). Non-empty text filters
        /// the grid; empty text resets the search control instead.
        /// </summary>
        private void CheckSearch()
        {
            if (Initializing) { return; }

            string filterText = afSimpleSearchInputCtrl1.Text;
            if (!string.IsNullOrEmpty(filterText))
            {
                ApplyFilter(filterText);
            }
            else
            {
                afSimpleSearchInputCtrl1.ResetSearch();
            }
        }

        /// <summary>
        /// Clearing the search makes every row visible again, except while Initializing.
        /// </summary>
        private void afSimpleSearchInputCtrl1_SearchCleared(object sender, EventArgs e)
        {
            if (Initializing) { return; }

            RestoreRowsVisibility(true);
        }

        /// <summary>
        /// No-op until the grid has a window handle. Called off the UI thread, it re-invokes itself
        /// synchronously on it. Sorting is disabled and drawing suspended so row visibility changes
        /// don't repaint one by one.
        /// </summary>
        private void SuspendGridLayout()
        {
            if (dataGridView1 == null || !dataGridView1.IsHandleCreated) { return; }

            if (this.InvokeRequired)
            {
                GridLayoutDelegate dlgt = new GridLayoutDelegate(SuspendGridLayout);
                this.Invoke(dlgt);
                return;
            }

            dataGridView1.DisableSort = true;
            dataGridView1.SuspendLayout();
            User32.SuspendDrawing(dataGridView1);
        }

        /// <summary>
        /// Reverses SuspendGridLayout: drawing is resumed before layout so the final ResumeLayout
        /// paints the grid once.
        /// </summary>
        private void ResumeGridLayout()
        {
            if (dataGridView1 == null || !dataGridView1.IsHandleCreated) { return; }

            if (this.InvokeRequired)
            {
                GridLayoutDelegate dlgt = new GridLayoutDelegate(ResumeGridLayout);
                this.Invoke(dlgt);
                return;
            }
            dataGridView1.DisableSort = false;

            User32.ResumeDrawing(dataGridView1);

            dataGridView1.ResumeLayout();
        }

        /// <summary>
        /// Hides every row with no cell matching the filter under the current search option.
        /// Example with Contains and filter "temp": a row with a cell "Temperature" stays visible;
        /// a row whose cells are "Pressure" and "12" is hidden.
        /// </summary>
        private void ApplyFilter(string filter)
        {
            if (string.IsNullOrEmpty(filter)) { return; }
            if (dataGridView1.RowCount <= 0) { return; }

            // Get the SearchOption
            AFUITextSearchOption textSearchOption = this.afSimpleSearchInputCtrl1.AFUITextSearchOption;

            // Begin Performance Catcher
            dataGridView1.CurrentCell = null;
            // Turning off the new-row placeholder keeps it out of the row loop.
            dataGridView1.AllowUserToAddRows = false;
            try
            {
                SuspendGridLayout();
                Cursor = Cursors.WaitCursor;

                // Check the datagrid rows for 'filterText'
                // if it's found, make it visible, else make it invisible
                foreach (DataGridViewRow row in dataGridView1.Rows)
                {
                    // Note: safety check should not be needed.. but with Scroll Virtual Mode on, it causes a crash sometimes
                    if (row == null || row.Cells == null || row.Cells.Count <= 0) { continue; } 

                    // Starts false, so a row with only null or empty cells is hidden.
                    bool isParentRowMatched = false;

                    try
                    {
                        foreach (DataGridViewCell cell in row.Cells)
                        {
                            if (cell == null || cell.Value == null) { continue; }

                            string value = cell.Value.ToString();
                            if (RowMatched(filter, value, textSearchOption))
                            {
                                isParentRowMatched = true;
                                break; // no need to check the other cells of this row
                            }
                        } // for each DataGridViewCell in Rows
                        // If a cell throws before this line, the row keeps its previous visibility
                        // because the inner catch skips the assignment.
                        row.Visible = isParentRowMatched;
                    }
                    catch (Exception) { } // ignore this broken row
                } // for each DataGridViewRow in Rows
            }
            catch (Exception err)
            {
                // A failure outside a single row is shown to the user; the finally block still
                // restores drawing and the cursor.
                DisplayErrorMessage(null, string.Format(Properties.Resources.AUDITTRAIL_FILTER_ERROR, err.Message));
            }
            finally
            {
                // Always reset
                ResumeGridLayout();
                Cursor = Cursors.Default;
            } // End performance catcher
        }

        /// <summary>
        /// Compares case-insensitively using the current culture. Example with filter "ab" and
        /// value "xAB": EndsWith and Contains match, StartsWith and ExactMatch don't. An empty
        /// filter or value, or an unknown option, returns false.
        /// </summary>
        private bool RowMatched(string filter, string value, AFUITextSearchOption option)
        {
            bool foundMatch = false;

            if (string.IsNullOrEmpty(filter)) { return false; }
            if (string.IsNullOrEmpty(value)) { return false; }

            switch (option)
            {
                case AFUITextSearchOption.EndsWith:
                    foundMatch = value.EndsWith(filter, StringComparison.CurrentCultureIgnoreCase);
                    break;

                case AFUITextSearchOption.ExactMatch:
                    foundMatch = string.Equals(value, filter, StringComparison.CurrentCultureIgnoreCase);
                    break;

                case AFUITextSearchOption.StartsWith:
                    foundMatch = value.StartsWith(filter, StringComparison.CurrentCultureIgnoreCase);
                    break;

                case AFUITextSearchOption.Contains:
                    foundMatch = (value.IndexOf(filter, 0, StringComparison.CurrentCultureIgnoreCase) >= 0);
                    break;

                default:
                    break;
            }

            return foundMatch;
        }

        /// <summary>
        /// Makes all hidden rows visible again, using the same suspend/resume and error handling as
        /// ApplyFilter.
        /// </summary>
        private void RestoreRowsVisibility(bool searchResetByUser)
        {
            this.dataGridView1.CurrentCell = null;
            this.dataGridView1.AllowUserToAddRows = false;

            if (this.dataGridView1 == null || dataGridView1.RowCount <= 0) { return; }

            // Put back the values
            try
            {
                SuspendGridLayout();
                Cursor = Cursors.WaitCursor;

                foreach (DataGridViewRow row in this.dataGridView1.Rows)
                {
                    if (row == null) { continue; }

                    if (!row.Visible)
                    {
                        row.Visible = true;
                    }
                }
            }
            catch (Exception err)
            {
                DisplayErrorMessage(null, string.Format(Properties.Resources.AUDITTRAIL_FILTER_ERROR, err.Message));
            }
            finally
            {
                ResumeGridLayout();
                Cursor = Cursors.Default;
            }
        }

        /// <summary>
        /// Re-runs the filter with the new mode through the post-process queue and persists the
        /// mode immediately.
        /// </summary>
        private void afSimpleSearchInputCtrl1_AFTextSearchOptionChanged(object sender, EventArgs e)
        {
            CheckTheSearch = true;
            SaveSearchPreferences();
        }

        /// <summary>
        /// Uses StartsWith when nothing is saved; any settings error is ignored and the control
        /// keeps its current option.
        /// </summary>
        protected void GetSearchPreferences()
        {
            try
            {
                AFUITextSearchOption defaultRadio = AFUITextSearchOption.StartsWith;
                this.afSimpleSearchInputCtrl1.AFUITextSearchOption = (AFUITextSearchOption)UserSettings.GetInt(kRegistryKey, kAFTextSearchOption, (int)defaultRadio);
            }
            catch (Exception) { /*ignore*/ }
        }

        /// <summary>
        /// Errors while saving are ignored so a settings failure never blocks the dialog.
        /// </summary>
        protected void SaveSearchPreferences()
        {
            try
            {
                UserSettings.SaveInt(kRegistryKey, kAFTextSearchOption, (int)this.afSimpleSearchInputCtrl1.AFUITextSearchOption);
            }
            catch (Exception) { /*ignore*/ }
        }

        /// <summary>
        /// Requests layout work once a handle exists; window state is saved only for a modeless
        /// dialog that has finished loading.
        /// </summary>
        protected override void OnSizeChanged(EventArgs e)
        {
            base.OnSizeChanged(e);
            GeneralWorkRequired = this.IsHandleCreated;

            if (mOnLoadCompleted && !this.Modal)
            {
                SaveTheWindowState(); // so that we can restore it later if needed
            }
        }

        /// <summary>
        /// Before OnLoad completes this re-flags itself and returns, so the row layout runs later
        /// with final control sizes.
        /// </summary>
        protected override void DoGeneralWork()
        {
            base.DoGeneralWork();

            if (!IsHandleCreated) { return; }
            if (!AutoLayoutChildren) { return; }

            if (!mOnLoadCompleted) // we only want this when we are not in OnLoad
            {
                this.GeneralWorkRequired = true;
                return;
            }

            try
            {
                Cursor = Cursors.WaitCursor;
                // Initializing is held true during layout so the search handlers ignore any events
                // the resizing raises.
                SaveInitializingState(true); // save the state and set Initializing to true

                SuspendLayout();

                // Top Row
                Control[] controlsWidthAnchor = new Control[] { lblPath, txtPath };
                int anchorClientX = lblPath.Left;
                // Width limit is the smaller of the client width and the text box's right edge,
                // floored at 0. Example: client width 400 and txtPath.Right 520 give 400; a right
                // edge of -5 gives 0.
                int anchorClientWidth = Math.Min(this.ClientRectangle.Width, Math.Max(0, txtPath.Right));

                DrawingHelper.LayoutFixedControlsHorizontally(controlsWidthAnchor, -1, false, anchorClientWidth);
                // If the fixed layout leaves the label and text box overlapping, they are laid out
                // again from the right.
                if (DrawingHelper.OverlappingHorizontalControlsExist(controlsWidthAnchor))
                {
                    DrawingHelper.LayoutFromHorizontalRight(controlsWidthAnchor);
                }

                // 2nd row
                controlsWidthAnchor = new Control[] { lblObjectType, txtName };
                anchorClientX = lblObjectType.Left;
                anchorClientWidth = Math.Min(this.ClientRectangle.Width, Math.Max(0, txtName.Right));

                DrawingHelper.LayoutFixedControlsHorizontally(controlsWidthAnchor, -1, false, anchorClientWidth);
                if (DrawingHelper.OverlappingHorizontalControlsExist(controlsWidthAnchor))
                {
                    DrawingHelper.LayoutFromHorizontalRight(controlsWidthAnchor);
                }

                // 3rd row
                controlsWidthAnchor = new Control[] { lblDate, txtDate };
                anchorClientX = lblDate.Left;
                anchorClientWidth = Math.Min(this.ClientRectangle.Width, Math.Max(0, txtDate.Right));

                DrawingHelper.LayoutFixedControlsHorizontally(controlsWidthAnchor, -1, false, anchorClientWidth);
                if (DrawingHelper.OverlappingHorizontalControlsExist(controlsWidthAnchor))
                {
                    DrawingHelper.LayoutFromHorizontalRight(controlsWidthAnchor);
                }


            }
            catch (Exception) { /* ignore */ }
            finally
            {
                // Initializing is restored before ResumeLayout, so search handlers respond again
                // by the time layout resumes.
                RestoreInitializingState();
                ResumeLayout();
                Cursor = Cursors.Default;
            }
        }

        /// <summary>
        /// Localization can change control text sizes, so the row layout is requested again.
        /// </summary>
        protected override void AdjustTheControlsForLocalizationComplete()
        {
            base.AdjustTheControlsForLocalizationComplete();
            GeneralWorkRequired = true;
        }

        #region Windows Form Designer generated code

        /// <summary>
        /// Holds designer components; disposed in Dispose.
        /// </summary>
        private IContainer components = null;
        internal AFDataGridView dataGridView1;
        private AFButton btnClose;
        private AFLabel lblDate;
        private AFLabel lblObjectType;
        internal AFTextBoxCtrl txtName;
        internal AFTextBoxCtrl txtDate;
        private AFSimpleSearchInputCtrl afSimpleSearchInputCtrl1;
        private AFLabel lblPath;
        internal AFTextBoxCtrl txtPath;

        /// <summary>
        /// The grid is read-only with fill-width columns, and the close button doubles as
        /// CancelButton so Escape closes the dialog. The three search-box events are wired here to
        /// the filter handlers.
        /// </summary>
        private void InitializeComponent()
        {
            ComponentResourceManager resources = new ComponentResourceManager(typeof(AFAuditDetailsDialog));
            this.dataGridView1 = new AFDataGridView();
            this.btnClose = new AFButton();
            this.lblDate = new AFLabel();
            this.lblObjectType = new AFLabel();
            this.txtName = new AFTextBoxCtrl();
            this.txtDate = new AFTextBoxCtrl();
            this.afSimpleSearchInputCtrl1 = new AFSimpleSearchInputCtrl();
            this.lblPath = new AFLabel();
            this.txtPath = new AFTextBoxCtrl();
            ((ISupportInitialize)(this.dataGridView1)).BeginInit();
            this.SuspendLayout();
            // 
            // dataGridView1
            // 
            this.dataGridView1.AllowUserToDeleteRows = false;
            resources.ApplyResources(this.dataGridView1, "dataGridView1");
            this.dataGridView1.AutoSizeColumnsMode = DataGridViewAutoSizeColumnsMode.Fill;
            this.dataGridView1.ColumnHeadersHeightSizeMode = DataGridViewColumnHeadersHeightSizeMode.AutoSize;
            this.dataGridView1.Name = "dataGridView1";
            this.dataGridView1.ReadOnly = true;
            this.dataGridView1.TabStop = false;
            // 
            // btnClose
            // 
            resources.ApplyResources(this.btnClose, "btnClose");
            this.btnClose.DialogResult = DialogResult.Cancel;
            this.btnClose.Name = "btnClose";
            this.btnClose.UseVisualStyleBackColor = true;
            // 
            // lblDate
            // 
            resources.ApplyResources(this.lblDate, "lblDate");
            this.lblDate.BackColor = Color.Transparent;
            this.lblDate.Name = "lblDate";
            // 
            // lblObjectType
            // 
            resources.ApplyResources(this.lblObjectType, "lblObjectType");
            this.lblObjectType.BackColor = Color.Transparent;
            this.lblObjectType.Name = "lblObjectType";
            // 
            // txtName
            // 
            resources.ApplyResources(this.txtName, "txtName");
            this.txtName.BackColor = SystemColors.Control;
            this.txtName.Name = "txtName";
            this.txtName.ReadOnly = true;
            // 
            // txtDate
            // 
            resources.ApplyResources(this.txtDate, "txtDate");
            this.txtDate.BackColor = SystemColors.Control;
            this.txtDate.Name = "txtDate";
            this.txtDate.ReadOnly = true;
            // 
            // afSimpleSearchInputCtrl1
            // 
            resources.ApplyResources(this.afSimpleSearchInputCtrl1, "afSimpleSearchInputCtrl1");
            this.afSimpleSearchInputCtrl1.Name = "afSimpleSearchInputCtrl1";
            this.afSimpleSearchInputCtrl1.Opened = false;
            this.afSimpleSearchInputCtrl1.SearchCleared += new AFSimpleSearchInputCtrl.SearchClearedEventHandler(this.afSimpleSearchInputCtrl1_SearchCleared);
            this.afSimpleSearchInputCtrl1.SearchChanged += new AFSimpleSearchInputCtrl.SearchChangedEventHandler(this.afSimpleSearchInputCtrl1_SearchChanged);
            this.afSimpleSearchInputCtrl1.AFTextSearchOptionChanged += new AFSimpleSearchInputCtrl.AFTextSearchOptionChangedEventHandler(this.afSimpleSearchInputCtrl1_AFTextSearchOptionChanged);
            // 
            // lblPath
            // 
            resources.ApplyResources(this.lblPath, "lblPath");
            this.lblPath.BackColor = Color.Transparent;
            this.lblPath.Name = "lblPath";
            // 
            // txtPath
            // 
            resources.ApplyResources(this.txtPath, "txtPath");
            this.txtPath.BackColor = SystemColors.Control;
            this.txtPath.Name = "txtPath";
            this.txtPath.ReadOnly = true;
            // 
            // AFAuditDetailsDialog
            // 
            resources.ApplyResources(this, "$this");
            this.AutoScaleMode = AutoScaleMode.Font;
            this.CancelButton = this.btnClose;
            this.Controls.Add(this.lblPath);
            this.Controls.Add(this.txtPath);
            this.Controls.Add(this.afSimpleSearchInputCtrl1);
            this.Controls.Add(this.lblObjectType);
            this.Controls.Add(this.lblDate);
            this.Controls.Add(this.txtName);
            this.Controls.Add(this.txtDate);
            this.Controls.Add(this.btnClose);
            this.Controls.Add(this.dataGridView1);
            this.MaximizeBox = false;
            this.MinimizeBox = false;
            this.Name = "AFAuditDetailsDialog";
            this.ShowIcon = false;
            ((ISupportInitialize)(this.dataGridView1)).EndInit();
            this.ResumeLayout(false);
            this.PerformLayout();
        }

        #endregion
    }
}
