using System;
using System.Collections;
using System.Collections.Generic;
using System.ComponentModel;
using System.Data;
using System.Diagnostics;
using System.Drawing;
using System.Text;
using System.Windows.Forms;
using OSIsoft.AF;
using OSIsoft.AF.Asset;
using OSIsoft.AF.Data;
using OSIsoft.AF.EventFrame;
using OSIsoft.AF.PI;
using OSIsoft.AF.Time;
using OSIsoft.AF.UI.Properties;
using OSIsoft.AF.UI.PropertyPage;
using OSIsoft.AF.UI.Search;
using OSIsoft.AF.UnitsOfMeasure;

namespace OSIsoft.AF.UI
{
    /// <summary>
    /// Base of the time-series data pages (recorded, interpolated, plot, summary and data pipe values of
    /// an attribute). A page names its controls (time pickers, filter, status label, grid, refresh and
    /// plot buttons) and supplies the table (<see cref="CreateTable"/>), the values
    /// (<see cref="GetValues"/>) and the rows (<see cref="AddTheRows"/>); the base reads the values on a
    /// background worker, hands the filled table to the grid page by page, shows the status, copies
    /// rows, and plots the values in the trend.
    /// </summary>
    public class AFBaseDataPage : AFPropertyPage
    {
        /// <summary>The quality columns a data table may show in front of its values.</summary>
        [Flags]
        public enum QualityColumns
        {
            None = 0,
            Quality = 1,
            Questionable = 2,
            Substituted = 4,
            Annotated = 8,
            All = Quality | Questionable | Substituted | Annotated,
        }

        /// <summary>How the recorded values page reads the archive.</summary>
        public enum RecordedRetrievalType
        {
            TimeRange,
            BackwardFromStartTime,
            ForwardFromStartTime,
            SingleTime,
        }

        protected const int kDefaultNumberOfValues = 1000;
        private const int kDefaultPagingCount = 500;
        private const string kDefaultColumnKey = "DefaultColumn";

        /// <summary>The images of the data pages' buttons, shared by all pages.</summary>
        protected internal static ImageList imageList;

        protected string mDefaultInterval = "1h";
        protected AFBoundaryType mDefaultBoundaryType = AFBoundaryType.Inside;
        protected RecordedRetrievalType mDefaultRecordedRetrievalType = RecordedRetrievalType.TimeRange;
        protected bool mOnLoadCompleted;
        protected ContextMenuStrip mContextMenuStrip;
        protected ToolStripMenuItem mToolStripCopy;
        protected ToolStripMenuItem mToolStripCopyTimeStamp;
        protected ToolStripMenuItem mToolStripRefresh;
        protected ToolStripMenuItem mToolStripPlot;

        private AFDataGridView mDataGridView;
        private AFDateTimePickerCtrl mStartTimePicker;
        private AFDateTimePickerCtrl mEndTimePicker;
        private AFTextBoxCtrl mFilterText;
        private AFCheckBox mShowFilteredCheck;
        private ToolStripStatusLabel mStatusLabel;
        private AFTextButtonCtrl mAttributeText;
        private AFTimeRangeAdjustCtrl mTimeRangeAdjust;
        private Button mAcceptButton;
        private Button mPlotButton;
        private BackgroundWorker mWorker;
        private DataTable mBuildDataTable;
        private string mDefaultStartTime = "*-1d";
        private string mDefaultEndTime = "*";
        private bool mBuildAgain;

        public AFBaseDataPage()
        {
            PagingCount = kDefaultPagingCount;
            DoSecurityCheck = false;
        }

        protected override void Dispose(bool disposing)
        {
            if (disposing)
            {
                CancelWorker();
                if (mContextMenuStrip != null)
                    mContextMenuStrip.Dispose();
            }
            base.Dispose(disposing);
        }

        #region the shown attribute

        /// <summary>The attribute whose values the page shows (a PI point is shown through an attribute of its own).</summary>
        [Browsable(false), DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
        public AFAttribute AFAttribute
        {
            get
            {
                AFAttribute attribute = AFObject as AFAttribute;
                if (attribute == null && AFObject is PIPoint)
                    attribute = GetAttribute((PIPoint)AFObject);
                return attribute;
            }
        }

        public override object AFObject
        {
            get { return base.AFObject; }
            set
            {
                if (!object.Equals(value, base.AFObject))
                    InitialDisplayCompleted = false;
                base.AFObject = value;
            }
        }

        /// <summary>An attribute that reads the PI point (for the data pages and the trend of a point).</summary>
        internal static AFAttribute GetAttribute(PIPoint point)
        {
            if (point == null)
                return null;
            string server = (point.Server != null) ? point.Server.Name : string.Empty;
            return new AFAttribute((AFDatabase)null, point, @"\\" + server + @"\" + point.Name);
        }

        /// <summary>The unit the values are shown in: the attribute's display unit, else its own.</summary>
        [Browsable(false), DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
        protected UOM UOM
        {
            get
            {
                AFAttribute attribute = AFAttribute;
                if (attribute == null)
                    return null;
                return AFOperations.UseSourceUOMInAttributeDisplay ? attribute.DefaultUOM : (attribute.DisplayUOM ?? attribute.DefaultUOM);
            }
        }

        /// <summary>The unit if it can be converted from the attribute's unit, else the attribute's own.</summary>
        protected static UOM GetCompatibleUOM(AFAttribute attribute, UOM uom)
        {
            if (attribute == null || uom == null)
                return uom;
            UOM defaultUOM = attribute.DefaultUOM;
            if (defaultUOM == null || defaultUOM.Class == null || uom.Class == null)
                return null;
            return defaultUOM.Class == uom.Class ? uom : defaultUOM;
        }

        /// <summary>Whether the grid was already set up for the shown attribute.</summary>
        protected bool InitialDisplayCompleted { get; set; }

        /// <summary>The values last read, as the page got them (for the trend).</summary>
        protected AFValues RawAFValues { get; set; }

        #endregion

        #region what the data reference supports

        private static bool Supports(AFAttribute attribute, AFDataMethods method)
        {
            return attribute != null && (attribute.SupportedDataMethods & method) != 0;
        }

        internal static bool SupportsGetValues(AFAttribute attribute)
        {
            if (attribute == null)
                return false;
            AFDataReference dataReference = attribute.DataReference;
            return dataReference == null || (dataReference.SupportedMethods & AFDataReferenceMethod.GetValues) != 0;
        }

        internal static bool SupportsInterpolatedData(AFAttribute attribute)
        {
            return Supports(attribute, AFDataMethods.InterpolatedValues);
        }

        internal static bool SupportsRecordedValue(AFAttribute attribute)
        {
            return Supports(attribute, AFDataMethods.RecordedValue);
        }

        internal static bool SupportsRecordedValues(AFAttribute attribute)
        {
            return Supports(attribute, AFDataMethods.RecordedValues);
        }

        internal static bool SupportsRecordedValuesByCount(AFAttribute attribute)
        {
            return Supports(attribute, AFDataMethods.RecordedValuesByCount);
        }

        internal static bool SupportsPlotValues(AFAttribute attribute)
        {
            return Supports(attribute, AFDataMethods.PlotValues);
        }

        internal static bool SupportsSummary(AFAttribute attribute)
        {
            return Supports(attribute, AFDataMethods.Summaries) || Supports(attribute, AFDataMethods.Summary);
        }

        internal static bool SupportsFilter(AFAttribute attribute)
        {
            return Supports(attribute, AFDataMethods.Filters);
        }

        #endregion

        #region what the derived page supplies

        /// <summary>The empty table with the page's columns.</summary>
        protected virtual DataTable CreateTable()
        {
            return new DataTable();
        }

        /// <summary>Reads the values of the attribute (on the background worker).</summary>
        protected virtual object GetValues(AFAttribute attribute)
        {
            return null;
        }

        /// <summary>Adds the values to the table (on the background worker), handing it on with <see cref="CallGetDataChange"/>.</summary>
        protected virtual void AddTheRows(DataTable dataTable, object values)
        {
        }

        /// <summary>The quality columns the page shows.</summary>
        protected virtual QualityColumns DefaultQualityColumns
        {
            get { return QualityColumns.None; }
        }

        /// <summary>The time range asked for.</summary>
        protected virtual AFTimeRange TimeRange
        {
            get { return new AFTimeRange(StartTime, EndTime); }
        }

        protected virtual AFTimeSpan Interval
        {
            get { return AFTimeSpan.Parse(mDefaultInterval); }
        }

        protected virtual AFBoundaryType BoundaryType
        {
            get { return mDefaultBoundaryType; }
        }

        protected virtual RecordedRetrievalType RetrievalType
        {
            get { return mDefaultRecordedRetrievalType; }
        }

        protected virtual string FilterText
        {
            get { return (mFilterText != null) ? mFilterText.Text : string.Empty; }
        }

        protected virtual bool IncludeFilteredValues
        {
            get { return mShowFilteredCheck != null && mShowFilteredCheck.Checked; }
        }

        /// <summary>The name of the trace of the values in the trend.</summary>
        protected virtual string TraceIdentity
        {
            get { return (AFAttribute != null) ? AFAttribute.Name : string.Empty; }
        }

        /// <summary>The trend shows the values as steps.</summary>
        protected virtual bool ForceStep
        {
            get { return false; }
        }

        /// <summary>The trend takes its time range from the values rather than from the page's time range.</summary>
        protected virtual bool DetermineRangeFromValues
        {
            get { return false; }
        }

        /// <summary>What the page needs to read the values again for another time range of the trend.</summary>
        protected virtual object GetTrendUpdateTag()
        {
            return null;
        }

        /// <summary>The trend asks for the values of another time range (on a background thread).</summary>
        protected virtual void HandleTrendUpdate(AFTrendPage.AFTrendTrace.TimeRangeUpdatedArgs e)
        {
        }

        /// <summary>The grid was scrolled; the page may size its columns to the shown cells.</summary>
        protected virtual void ScrollEnded()
        {
        }

        /// <summary>The table was handed to the grid in full.</summary>
        protected virtual void TableLoaded()
        {
            HideDefaultColumns();
        }

        /// <summary>The text (and width) of the refresh button may have changed.</summary>
        protected virtual void RefreshButtonTextChanged()
        {
        }

        #endregion

        #region controls named by the page

        protected void SetDataGridView(AFDataGridView dataGridView)
        {
            mDataGridView = dataGridView;
            if (dataGridView == null)
                return;
            dataGridView.AutoGenerateColumns = true;
            dataGridView.Scroll += new ScrollEventHandler(dataGridView_Scroll);
            dataGridView.ColumnHeaderMouseClick += new DataGridViewCellMouseEventHandler(dataGridView_ColumnHeaderMouseClick);
            dataGridView.DataBindingComplete += delegate { TableLoaded(); };
        }

        protected void SetTimeControls(AFDateTimePickerCtrl startTime, AFDateTimePickerCtrl endTime)
        {
            mStartTimePicker = startTime;
            mEndTimePicker = endTime;
            foreach (AFDateTimePickerCtrl picker in new AFDateTimePickerCtrl[] { startTime, endTime })
            {
                if (picker == null)
                    continue;
                picker.UseAFTime = true;
                if (string.IsNullOrEmpty(picker.Text))
                    picker.Text = (picker == startTime) ? mDefaultStartTime : mDefaultEndTime;
            }
        }

        protected void SetFilterControls(AFTextBoxCtrl filterText, AFCheckBox showFiltered)
        {
            mFilterText = filterText;
            mShowFilteredCheck = showFiltered;
        }

        protected void SetStatusLabel(ToolStripStatusLabel statusLabel)
        {
            mStatusLabel = statusLabel;
            if (statusLabel != null)
                statusLabel.Text = string.Empty;
        }

        /// <summary>The button the Enter key presses (refresh).</summary>
        protected void SetAcceptButton(Button button)
        {
            mAcceptButton = button;
            if (button != null)
                button.TextChanged += delegate { RefreshButtonTextChanged(); };
        }

        /// <summary>The box that names the attribute; its button finds another attribute to show.</summary>
        protected void SetAttributeTextButtonCtrl(AFTextButtonCtrl attributeText)
        {
            mAttributeText = attributeText;
            if (attributeText == null)
                return;
            attributeText.ReadOnly = true;
            attributeText.DialogButtonClick += new DialogButtonClickEventHandler(attributeText_DialogButtonClick);
        }

        protected void SetTimeRangeAdjustCtrl(AFTimeRangeAdjustCtrl timeRangeAdjust)
        {
            mTimeRangeAdjust = timeRangeAdjust;
            if (timeRangeAdjust == null)
                return;
            timeRangeAdjust.AdjustButtonClick += delegate (object sender, AFTimeRangeAdjustCtrl.AdjustClickEventArgs e)
            {
                try { timeRangeAdjust.AFTimeRange = TimeRange; }
                catch (Exception ex) { e.Cancel = true; DisplayStatusMethod(ex.Message); }
            };
            timeRangeAdjust.IntervalChanged += delegate (object sender, AFTimeRangeAdjustCtrl.IntervalChangedEventArgs e)
            {
                if (mStartTimePicker != null)
                    mStartTimePicker.DateTime = e.AFTimeRange.StartTime.LocalTime;
                if (mEndTimePicker != null)
                    mEndTimePicker.DateTime = e.AFTimeRange.EndTime.LocalTime;
                BuildDataGridView();
            };
        }

        protected void SetPlotButton(Button plotButton)
        {
            mPlotButton = plotButton;
            if (plotButton == null)
                return;
            plotButton.Visible = AFOperations.SupportsTrend;
            plotButton.Click += delegate { PlotTheValues(); };
        }

        /// <summary>The grid's context menu: copy, copy the time stamps, refresh and (with a trend) plot.</summary>
        protected void AddTrendDisplay(AFDataGridView dataGridView)
        {
            if (dataGridView == null)
                return;
            mContextMenuStrip = new ContextMenuStrip();
            mToolStripCopy = new ToolStripMenuItem(Resources.MENU_Copy, null, delegate { CopyRows(false); });
            mToolStripCopyTimeStamp = new ToolStripMenuItem(Resources.TITLE_TimeStamp, null, delegate { CopyRows(true); });
            mToolStripRefresh = new ToolStripMenuItem(Resources.MENU_Refresh, null, delegate { BuildDataGridView(); });
            mToolStripPlot = new ToolStripMenuItem(Resources.MENU_Trend, null, delegate { PlotTheValues(); });
            mContextMenuStrip.Items.AddRange(new ToolStripItem[] { mToolStripCopy, mToolStripCopyTimeStamp, new ToolStripSeparator(), mToolStripRefresh, mToolStripPlot });
            mContextMenuStrip.Opening += new CancelEventHandler(mContextMenuStrip_Opening);
            dataGridView.ContextMenuStrip = mContextMenuStrip;
        }

        protected virtual void mContextMenuStrip_Opening(object sender, CancelEventArgs e)
        {
            bool hasRows = mDataGridView != null && mDataGridView.Rows.Count > 0;
            mToolStripCopy.Enabled = hasRows;
            mToolStripCopyTimeStamp.Visible = true;
            mToolStripCopyTimeStamp.Enabled = hasRows && TimeStampIndex(CurrentTable) >= 0;
            mToolStripRefresh.Enabled = AFAttribute != null;
            mToolStripPlot.Visible = AFOperations.SupportsTrend;
            mToolStripPlot.Enabled = RawAFValues != null && RawAFValues.Count > 0;
        }

        private DataTable CurrentTable
        {
            get { return (mDataGridView != null) ? mDataGridView.DataSource as DataTable : null; }
        }

        /// <summary>Copies the selected rows (or only their time stamps) as tab separated text.</summary>
        private void CopyRows(bool timeStampOnly)
        {
            if (mDataGridView == null)
                return;
            DataTable table = CurrentTable;
            int timeIndex = TimeStampIndex(table);
            StringBuilder text = new StringBuilder();
            List<DataGridViewRow> rows = new List<DataGridViewRow>();
            foreach (DataGridViewRow row in mDataGridView.SelectedRows)
                rows.Add(row);
            if (rows.Count == 0)
                foreach (DataGridViewRow row in mDataGridView.Rows)
                    rows.Add(row);
            rows.Sort((a, b) => a.Index.CompareTo(b.Index));
            foreach (DataGridViewRow row in rows)
            {
                if (timeStampOnly)
                {
                    if (timeIndex >= 0)
                        text.AppendLine(Convert.ToString(row.Cells[timeIndex].FormattedValue));
                    continue;
                }
                List<string> cells = new List<string>();
                foreach (DataGridViewCell cell in row.Cells)
                    if (cell.Visible)
                        cells.Add(Convert.ToString(cell.FormattedValue));
                text.AppendLine(string.Join("\t", cells.ToArray()));
            }
            if (text.Length > 0)
                Clipboard.SetText(text.ToString());
        }

        private void attributeText_DialogButtonClick(object sender, DialogClickEventArgs e)
        {
            if (e.Override)
                return;
            e.Override = true;
            AFAttribute current = AFAttribute;
            AFDatabase database = (current != null) ? current.Database : null;
            AFAttribute attribute = mAttributeText.FindAttribute(database);
            if (attribute != null && !object.Equals(attribute, current))
            {
                InitialDisplayCompleted = false;
                AFSetObject(attribute, AFContext, AFPath, AFFilter);
            }
        }

        protected override bool ProcessDialogKey(Keys keyData)
        {
            if (keyData == Keys.Enter && mAcceptButton != null && mAcceptButton.Enabled && mAcceptButton.Visible)
            {
                mAcceptButton.PerformClick();
                return true;
            }
            return base.ProcessDialogKey(keyData);
        }

        protected override void OnLoad(EventArgs e)
        {
            base.OnLoad(e);
            mOnLoadCompleted = true;
            if (GeneralWorkRequired)
                DoGeneralWork();
        }

        #endregion

        #region time range

        /// <summary>The start of the time range; relative times are taken from now.</summary>
        protected AFTime StartTime
        {
            get { return ReadTime(mStartTimePicker, mDefaultStartTime); }
        }

        /// <summary>The end of the time range; relative times are taken from now.</summary>
        protected AFTime EndTime
        {
            get { return ReadTime(mEndTimePicker, mDefaultEndTime); }
        }

        private delegate AFTime ReadTimeDelegate(AFDateTimePickerCtrl picker, string defaultText);

        private AFTime ReadTime(AFDateTimePickerCtrl picker, string defaultText)
        {
            if (picker != null && picker.InvokeRequired)
                return (AFTime)picker.Invoke(new ReadTimeDelegate(ReadTime), picker, defaultText);
            string text = (picker != null) ? picker.Text : null;
            if (string.IsNullOrEmpty(text) || text.Trim().Length == 0)
                text = defaultText;
            return AFTime.Parse(text);
        }

        /// <summary>Puts the time fields back to their defaults and reads the values again.</summary>
        protected virtual void ResetPressed()
        {
            if (mStartTimePicker != null)
                mStartTimePicker.Text = mDefaultStartTime;
            if (mEndTimePicker != null)
                mEndTimePicker.Text = mDefaultEndTime;
            if (mFilterText != null)
                mFilterText.Text = string.Empty;
            if (mShowFilteredCheck != null)
                mShowFilteredCheck.Checked = false;
            BuildDataGridView();
        }

        #endregion

        #region reading the values

        /// <summary>The number of rows after which a partly filled table is handed to the grid.</summary>
        protected int PagingCount { get; set; }

        /// <summary>Whether the reading in progress was asked to stop (a new read was started).</summary>
        protected bool CancellationPending
        {
            get { return mWorker != null && mWorker.CancellationPending; }
        }

        /// <summary>The table being filled.</summary>
        protected DataTable BuildDataTable
        {
            get
            {
                if (mBuildDataTable == null)
                    mBuildDataTable = CreateTable();
                return mBuildDataTable;
            }
        }

        /// <summary>Shows the columns of the page's table, without rows.</summary>
        protected void DisplayDataColumns()
        {
            if (mDataGridView == null)
                return;
            DataTable table = CreateTable();
            if (table != null)
                mDataGridView.DataSource = table;
        }

        /// <summary>Reads the values of the attribute again and shows them (on a background worker).</summary>
        protected void BuildDataGridView()
        {
            AFAttribute attribute = AFAttribute;
            if (attribute == null || mDataGridView == null)
                return;
            if (mWorker != null && mWorker.IsBusy)
            {
                // The running read is stopped; the new one starts when it has ended.
                mBuildAgain = true;
                mWorker.CancelAsync();
                return;
            }

            DisplayStatusMethod(Resources.TITLE_Searching);
            mBuildDataTable = CreateTable();
            mWorker = new BackgroundWorker();
            mWorker.WorkerSupportsCancellation = true;
            DataTable table = mBuildDataTable;
            mWorker.DoWork += delegate (object sender, DoWorkEventArgs e)
            {
                object values = GetValues(attribute);
                if (!CancellationPending)
                    AddTheRows(table, values);
                e.Cancel = CancellationPending;
            };
            mWorker.RunWorkerCompleted += delegate (object sender, RunWorkerCompletedEventArgs e)
            {
                if (e.Error != null)
                    DisplayStatusMethod(e.Error.Message);
                if (mBuildAgain && !IsDisposed)
                {
                    mBuildAgain = false;
                    BuildDataGridView();
                }
            };
            mWorker.RunWorkerAsync();
        }

        private void CancelWorker()
        {
            if (mWorker != null && mWorker.IsBusy)
                mWorker.CancelAsync();
        }

        private delegate void GetDataChangeDelegate(DataTable dataTable, bool paging);

        /// <summary>Hands the table to the grid (from any thread): a copy, so the worker may go on filling it.</summary>
        protected void CallGetDataChange(DataTable dataTable, bool paging)
        {
            if (dataTable == null || mDataGridView == null || IsDisposed)
                return;
            DataTable copy = dataTable.Copy();
            if (InvokeRequired)
            {
                BeginInvoke(new GetDataChangeDelegate(GetDataChange), copy, paging);
                return;
            }
            GetDataChange(copy, paging);
        }

        private void GetDataChange(DataTable dataTable, bool paging)
        {
            if (mDataGridView == null || mDataGridView.IsDisposed)
                return;
            int firstRow = mDataGridView.FirstDisplayedScrollingRowIndex;
            mDataGridView.DataSource = dataTable;
            if (paging && firstRow > 0 && firstRow < mDataGridView.RowCount)
                mDataGridView.FirstDisplayedScrollingRowIndex = firstRow;
            if (!paging)
                TableLoaded();
        }

        private delegate void DisplayStatusDelegate(string status);

        /// <summary>Shows the status (from any thread).</summary>
        protected void DisplayStatusMethod(string status)
        {
            if (mStatusLabel == null || IsDisposed)
                return;
            if (InvokeRequired)
            {
                BeginInvoke(new DisplayStatusDelegate(DisplayStatusMethod), status);
                return;
            }
            mStatusLabel.Text = status ?? string.Empty;
        }

        private void dataGridView_Scroll(object sender, ScrollEventArgs e)
        {
            if (e.Type == ScrollEventType.EndScroll || e.Type == ScrollEventType.ThumbPosition)
                ScrollEnded();
        }

        private void dataGridView_ColumnHeaderMouseClick(object sender, DataGridViewCellMouseEventArgs e)
        {
            DataGridViewColumn column = mDataGridView.Columns[e.ColumnIndex];
            if (column.SortMode != DataGridViewColumnSortMode.Programmatic)
                return;
            ListSortDirection direction = (mDataGridView.SortedColumn == column && mDataGridView.SortOrder == SortOrder.Ascending)
                ? ListSortDirection.Descending : ListSortDirection.Ascending;
            mDataGridView.Sort(column, direction);
            column.HeaderCell.SortGlyphDirection = (direction == ListSortDirection.Ascending) ? SortOrder.Ascending : SortOrder.Descending;
        }

        #endregion

        #region the table

        /// <summary>Adds a column; default columns (the quality flags) may be hidden by the page.</summary>
        protected static DataColumn AddColumn(DataTable dataTable, string name, Type type, bool readOnly, bool defaultColumn = true)
        {
            DataColumn column = dataTable.Columns.Add(name, type);
            column.ReadOnly = readOnly;
            column.ExtendedProperties[kDefaultColumnKey] = defaultColumn;
            return column;
        }

        /// <summary>Adds the quality columns asked for.</summary>
        protected static void AddQuality(DataTable dataTable, QualityColumns columns)
        {
            foreach (KeyValuePair<QualityColumns, string> quality in QualityTitles)
                if ((columns & quality.Key) != 0)
                    AddColumn(dataTable, quality.Value, typeof(bool), true, true);
        }

        private static IEnumerable<KeyValuePair<QualityColumns, string>> QualityTitles
        {
            get
            {
                yield return new KeyValuePair<QualityColumns, string>(QualityColumns.Quality, Resources.TITLE_Quality);
                yield return new KeyValuePair<QualityColumns, string>(QualityColumns.Questionable, Resources.TITLE_Questionable);
                yield return new KeyValuePair<QualityColumns, string>(QualityColumns.Substituted, Resources.TITLE_Substituted);
                yield return new KeyValuePair<QualityColumns, string>(QualityColumns.Annotated, Resources.TITLE_Annotated);
            }
        }

        /// <summary>Sets the quality flags of the value in the row.</summary>
        protected void SetQuality(DataRow row, QualityColumns columns, AFValue afvalue)
        {
            if (row == null || afvalue == null)
                return;
            DataTable table = row.Table;
            if ((columns & QualityColumns.Quality) != 0 && table.Columns.Contains(Resources.TITLE_Quality))
                row[Resources.TITLE_Quality] = afvalue.IsGood;
            if ((columns & QualityColumns.Questionable) != 0 && table.Columns.Contains(Resources.TITLE_Questionable))
                row[Resources.TITLE_Questionable] = afvalue.Questionable;
            if ((columns & QualityColumns.Substituted) != 0 && table.Columns.Contains(Resources.TITLE_Substituted))
                row[Resources.TITLE_Substituted] = afvalue.Substituted;
            if ((columns & QualityColumns.Annotated) != 0 && table.Columns.Contains(Resources.TITLE_Annotated))
                row[Resources.TITLE_Annotated] = afvalue.Annotated;
        }

        /// <summary>The quality columns are as wide as their headings.</summary>
        protected void SetQualityWidths(DataGridView dataGridView, QualityColumns columns)
        {
            foreach (KeyValuePair<QualityColumns, string> quality in QualityTitles)
            {
                if ((columns & quality.Key) == 0 || !dataGridView.Columns.Contains(quality.Value))
                    continue;
                dataGridView.Columns[quality.Value].AutoSizeMode = DataGridViewAutoSizeColumnMode.ColumnHeader;
            }
        }

        protected void SetSortMode(DataGridView dataGridView, QualityColumns columns, DataGridViewColumnSortMode sortMode)
        {
            foreach (DataGridViewColumn column in dataGridView.Columns)
                column.SortMode = sortMode;
        }

        protected void SetAutoSizeColumn(DataGridView dataGridView, string columnName, DataGridViewAutoSizeColumnMode mode)
        {
            if (dataGridView != null && dataGridView.Columns.Contains(columnName))
                dataGridView.Columns[columnName].AutoSizeMode = mode;
        }

        protected void AutoSizeTheColumn(DataGridView dataGridView, string columnName, DataGridViewAutoSizeColumnMode mode)
        {
            if (dataGridView == null || !dataGridView.Columns.Contains(columnName))
                return;
            if (mode == DataGridViewAutoSizeColumnMode.None || mode == DataGridViewAutoSizeColumnMode.NotSet || mode == DataGridViewAutoSizeColumnMode.Fill)
                return;
            dataGridView.AutoResizeColumn(dataGridView.Columns[columnName].Index, mode);
        }

        private void HideDefaultColumns()
        {
            if (mDataGridView == null)
                return;
            DataTable table = CurrentTable;
            if (table == null)
                return;
            foreach (DataColumn column in table.Columns)
            {
                if (!mDataGridView.Columns.Contains(column.ColumnName))
                    continue;
                bool isQuality = false;
                foreach (KeyValuePair<QualityColumns, string> quality in QualityTitles)
                    isQuality |= quality.Value == column.ColumnName;
                // Quality columns the page does not ask for stay out of sight.
                if (isQuality)
                {
                    QualityColumns flag = QualityColumns.None;
                    foreach (KeyValuePair<QualityColumns, string> quality in QualityTitles)
                        if (quality.Value == column.ColumnName)
                            flag = quality.Key;
                    mDataGridView.Columns[column.ColumnName].Visible = (DefaultQualityColumns & flag) != 0;
                }
            }
        }

        protected int TimeStampIndex(DataTable dataTable)
        {
            return (dataTable != null) ? dataTable.Columns.IndexOf(Resources.TITLE_TimeStamp) : -1;
        }

        protected int ValueIndex(DataTable dataTable)
        {
            return (dataTable != null) ? dataTable.Columns.IndexOf(Resources.TITLE_Value) : -1;
        }

        protected int UpdateTimeIndex(DataTable dataTable)
        {
            return (dataTable != null) ? dataTable.Columns.IndexOf(Resources.TITLE_UpdateTime) : -1;
        }

        /// <summary>Fills the combo box with the values of the enumeration, shown by their localized names.</summary>
        protected static void InitializeCombo(AFComboBox comboBox, Type enumType)
        {
            if (comboBox == null || enumType == null || !enumType.IsEnum)
                return;
            comboBox.Format -= EnumCombo_Format;
            comboBox.Format += EnumCombo_Format;
            comboBox.FormattingEnabled = true;
            comboBox.Items.Clear();
            foreach (object value in Enum.GetValues(enumType))
                comboBox.Items.Add(value);
        }

        private static void EnumCombo_Format(object sender, ListControlConvertEventArgs e)
        {
            if (e.ListItem is Enum)
                e.Value = AFHelper.GetEnumTypeString(e.ListItem);
        }

        /// <summary>Whether the value type is shown with the attribute's display digits.</summary>
        protected static bool AllowDisplayDigits(Type valueType)
        {
            return AFGridViewBase.AllowDisplayDigits(valueType);
        }

        #endregion

        #region layout

        internal static void SetVisibility(Control[] controls, bool visible)
        {
            if (controls == null)
                return;
            foreach (Control control in controls)
                if (control != null)
                    control.Visible = visible;
        }

        protected static void AlignLefts(params Control[] controls)
        {
            DrawingHelper.AlignLefts(controls);
        }

        protected static void AdjustWidth(Control toAdjust, Control alignTo)
        {
            DrawingHelper.AdjustWidth(toAdjust, alignTo);
        }

        #endregion

        #region trend

        /// <summary>The trend window of the explorer (a window that can plot attributes), if one is open.</summary>
        internal static ITrendHost FindPSETrendHost()
        {
            try
            {
                foreach (Form form in Application.OpenForms)
                {
                    ITrendHost host = form as ITrendHost;
                    if (host != null)
                        return host;
                }
            }
            catch (InvalidOperationException)
            {
            }
            return null;
        }

        /// <summary>Whether attributes can be plotted: the trend is installed or a trend window is open.</summary>
        internal static bool PSETrendHostAvailable()
        {
            return AFOperations.SupportsTrend || FindPSETrendHost() != null;
        }

        /// <summary>Plots the values read last in the trend dialog; the trend reads other time ranges through <see cref="HandleTrendUpdate"/>.</summary>
        protected void PlotTheValues()
        {
            AFAttribute attribute = AFAttribute;
            AFValues values = RawAFValues;
            if (attribute == null || values == null || !AFOperations.SupportsTrend)
                return;
            try
            {
                AFTimeRange range = TimeRange;
                if (DetermineRangeFromValues && values.Count > 0)
                {
                    AFTime first = values[0].Timestamp;
                    AFTime last = values[values.Count - 1].Timestamp;
                    range = (first <= last) ? new AFTimeRange(first, last) : new AFTimeRange(last, first);
                }
                AFTrendPage.AFTrendTrace trace = new AFTrendPage.AFTrendTrace(attribute, values, range, TraceIdentity);
                trace.ForceStep = ForceStep;
                trace.TrendUpdateTag = GetTrendUpdateTag();
                trace.TimeRangeUpdated += delegate (object sender, AFTrendPage.AFTrendTrace.TimeRangeUpdatedArgs e) { HandleTrendUpdate(e); };
                AFTrendPage.TrendCriteria criteria = null;
                AFOperations.ShowTrendDialog(this, trace, false, true, ref criteria);
            }
            catch (Exception ex)
            {
                DisplayStatusMethod(ex.Message);
            }
        }

        #endregion

        #region images of the value grids

        /// <summary>A grid cell (or column header) shown as an image of the grid images rather than as text.</summary>
        public class AFValueImage
        {
            public AFValueImage(int imageIndex, string text)
            {
                ImageIndex = imageIndex;
                Text = text;
            }

            /// <summary>Index of the image among the grid images.</summary>
            public int ImageIndex { get; private set; }

            /// <summary>The text the image stands for (its tool tip and copied text).</summary>
            public string Text { get; private set; }

            public override string ToString()
            {
                return Text ?? string.Empty;
            }
        }

        private static readonly Dictionary<string, AFValueImage> mValueImages = new Dictionary<string, AFValueImage>(StringComparer.CurrentCultureIgnoreCase);

        /// <summary>The image a header text is shown as, or null for text shown as text.</summary>
        internal static AFValueImage GetValueImage(string text)
        {
            AFValueImage image;
            return (text != null && mValueImages.TryGetValue(text, out image)) ? image : null;
        }

        /// <summary>An image of the grid images (the strip the grids draw their tree and sort marks from), or null.</summary>
        internal static Image GetGridImage(int index)
        {
            if (imageList == null)
                imageList = AFGridViewBase.GetGridImageList();
            if (index < 0 || index >= imageList.Images.Count)
                return null;
            return imageList.Images[index];
        }

        #endregion
    }
}
