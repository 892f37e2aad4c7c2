/*
 * Hosts a trend page in a dialog with start and end time pickers, a time-range adjust bar, and
 * buttons to refresh, pick visible traces, and find PI points or attributes to add. Picker text is
 * persisted by the nested AFTrendDialogTimePersist: the first Restore seeds defaults and overlays
 * saved user settings, and each successful refresh saves the current text back. AddTrace,
 * AddTraces and both PlotAttribute overloads hand traces to the page and then call
 * UpdateTimeRangeAdjust so the adjust bar matches the picker text. In the trace drop-down, check
 * changes hide traces at once, and closing it passes the unchecked names to ClearTraces. A
 * non-modal dialog hides instead of closing, and layout in DoGeneralWork waits until OnLoad has
 * finished.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text;
using System.Windows.Forms;
using System.ComponentModel;
using System.Drawing;

using OSIsoft.AF;
using OSIsoft.AF.UI;
using OSIsoft.AF.Data;
using OSIsoft.AF.Time;
using OSIsoft.AF.Asset;
using OSIsoft.AF.PI;
using OSIsoft.AF.Search;
using OSIsoft.AF.UI.PropertyPage;
using OSIsoft.AF.UI.Trend;
using OSIsoft.AF.Modeling;

using OSIsoft.AF.UI.Properties;

namespace OSIsoft.AF.UI.Dialog
{
	internal class AFTrendDialog : AFFormBase, ITrendHost
	{
        /// <summary>
        /// Relative AF time strings. The constructor puts them in the pickers, and the persistence
        /// defaults reuse them. They are parsed into times only when TimeRange or
        /// UpdateTimeRangeAdjust reads the picker text.
        /// </summary>
        protected const string kDefaultStartTime = "*-1h";
        protected const string kDefaultEndTime = "*";
        #region persisting property information
        /// <summary>
        /// Carries picker text between the dialog and user settings under kBaseDataPageKey. Restore
        /// loads from settings once, guarded by mDataRestored, and on every call pushes the held
        /// values into the pickers. Save copies the pickers back and writes them.
        /// </summary>
        internal class AFTrendDialogTimePersist
        {
            string mStartTime;
            string mEndTime;

            const string kBaseDataPageKey = "TrendDialog";
            /// <summary>
            /// Set only after RestoreClass returns. If it throws, the flag stays false,
            /// InitializePage is skipped for that call, and the next Restore tries loading again.
            /// </summary>
            bool mDataRestored = false;

            public AFTrendDialogTimePersist()
            { }

            public string StartTime
            {
                get { return mStartTime; }
                set { mStartTime = value; }
            }

            public string EndTime
            {
                get { return mEndTime; }
                set { mEndTime = value; }
            }

            /// <summary>
            /// A null page does nothing. Any exception from gathering or writing is swallowed, so a
            /// failed save leaves the stored settings as they were without telling the user.
            /// </summary>
            public void Save(AFTrendDialog page)
            {
                if (page == null)
                    return;
                try
                {
                    GatherPageValues(page);
                    UserSettings.SaveClass(AFTrendDialogTimePersist.kBaseDataPageKey, this, null);
                }
                catch (Exception)
                { }

            }
            public bool DataRestored
            {
                get { return mDataRestored; }
                set { mDataRestored = value; }
            }
            /// <summary>
            /// On the first call, defaults are written into this instance and the settings restore
            /// then writes into the same instance. On later calls it only pushes the values already
            /// held here into the pickers, so repeated calls are cheap.
            /// </summary>
            public void Restore(AFTrendDialog page)
            {
                if (page == null)
                    return;
                try
                {
                    if (mDataRestored == false)
                    {
                        InitializeDefaultValues(page);
                        UserSettings.RestoreClass(AFTrendDialogTimePersist.kBaseDataPageKey, this.GetType(), this, true, null);
                        mDataRestored = true;
                    }
                    InitializePage(page);
                }
                catch (Exception)
                { }

            }
            /// <summary>
            /// Returns the pickers to the defaults without touching stored settings or
            /// mDataRestored. The next Save will write the defaults out.
            /// </summary>
            public void ResetPage(AFTrendDialog page)
            {
                InitializeDefaultValues(page);
                InitializePage(page);
            }

            void InitializeDefaultValues(AFTrendDialog page)
            {
                if (page == null)
                    return;
                mStartTime = AFTrendDialog.kDefaultStartTime;
                // Same text as kDefaultEndTime.
                mEndTime = "*";
            }
            void GatherPageValues(AFTrendDialog page)
            {
                if (page == null)
                    return;
                // SaveTime in this class returns true, so this guard never stops the copy here.
                if (page.SaveTime() == false)
                    return;
                if (page.pickerStartTime != null)
                {
                    mStartTime = page.pickerStartTime.Text;
                }
                if (page.pickerEndTime != null)
                {
                    mEndTime = page.pickerEndTime.Text;
                }
            }
            /// <summary>
            /// The picker writes sit between SaveInitializingState and RestoreInitializingState.
            /// The finally block restores that state and resyncs the adjust bar even if a write
            /// throws.
            /// </summary>
            void InitializePage(AFTrendDialog page)
            {
                if (page == null)
                    return;
                try
                {
                    page.SaveInitializingState(true);
                    if (page.pickerStartTime != null)
                    {
                        page.pickerStartTime.Text = mStartTime;
                    }
                    if (page.pickerEndTime != null)
                    {
                        page.pickerEndTime.Text = mEndTime;
                    }
                }
                catch (Exception)
                {}
                finally
                {
                    page.UpdateTimeRangeAdjust();
                    page.RestoreInitializingState();
                }
            }
        }
        /// <summary>
        /// Created on first use by the PersistObject property; no other code assigns it.
        /// </summary>
        AFTrendDialogTimePersist mPersistObject;
        #endregion

        #region member variables
        /// <summary>
        /// Created once by CreateCheckedListDropDown in the constructor, and unhooked and disposed
        /// in Dispose. It stays null if creation failed, which is why every user checks it for
        /// null.
        /// </summary>
        CheckedListDropDown mCheckedListDropDown;
        AFDatabase mCurrentDatabase;
        /// <summary>
        /// Set as the last step of OnLoad. Until then DoGeneralWork re-arms itself instead of
        /// laying out, and OnSizeChanged does not save the window state.
        /// </summary>
        bool mOnLoadCompleted = false;
        /// <summary>
        /// Backing store for TrendCriteria. SaveCriteria saves nothing while this is still null.
        /// </summary>
        AFTrendPage.TrendCriteria mTrendCriteria;
        bool mShowDescription;
        bool mShowServerName;
        bool mShowValue;
        bool mShowValueName;
        bool mShowUOM;
        bool mIsSingleScale;
        bool mShowTraceLines;
        string mTrendTitle;
        bool mShowTrendTitle;
        /// <summary>
        /// Cleared when the Traces button opens the list and set by every item-check event. It lets
        /// DropDownClosed skip work when nothing was toggled.
        /// </summary>
        bool mItemCheckChanged = false;
        /// <summary>
        /// Built and restored from the "TREND:FIND_TAG" key on the first Find Tag click. It is kept
        /// for the life of the dialog and saved again after each search that returns points.
        /// </summary>
        PIPointCriteria mPIPointCriteria = null;
        /// <summary>
        /// Cached by GetAFExplorerCurrentDatabase once the first open form is found to implement
        /// ITrendHost.
        /// </summary>
        ITrendHost mTrendHost = null;
        #endregion

        #region designer controls
        private System.ComponentModel.IContainer components;
        private OSIsoft.AF.UI.PropertyPage.AFTrendPage afTrendPage;
        private AFButton btnClose;
        private AFLabel labelEndTimeOrEvent;
        private AFTimeRangeAdjustCtrl afAdjustTimeRange;
        private AFLabel labelStartTime;
        private AFDateTimePickerCtrl pickerStartTime;
        private AFDateTimePickerCtrl pickerEndTime;
        private AFButton btnRefresh;
        private AFButton btnTraces;
        private System.Windows.Forms.ToolTip toolTip;
        private AFButton btnFindTag;
        private AFButton btnFindAttribute;
        #endregion

        #region constructors
        /// <summary>
        /// Seeds the pickers with the defaults. OnLoad, TimeRange or PlotAttribute later replace
        /// them with persisted text on the first Restore. Registers the page callbacks for drag and
        /// drop, menu option changes, zoom and revert.
        /// </summary>
        public AFTrendDialog()
        {
            InitializeComponent();
            btnRefresh.ImageList = AFImageList.ImageListSmallButton;
            btnRefresh.ImageIndex = (int)AFImageList.SmallButtonIndex.Refresh;
            pickerStartTime.Text = kDefaultStartTime;
            pickerEndTime.Text = kDefaultEndTime;

            afTrendPage.AllowDrop = true;
            afTrendPage.SetDragOperation(DragOperation);
            afTrendPage.SetMenuOptionChanged(MenuOptionChanged);
            afTrendPage.TrendZoomChanged += new EventHandler<TrendZoomEventArgs>(afTrendPage_TrendZoomChanged);
            afTrendPage.RevertMenuSelected += new EventHandler<EventArgs>(afTrendPage_RevertMenuSelected);

            SetDefaultRegistryKey();
            this.CreateCheckedListDropDown();
        }
        /// <summary>
        /// Returns early if the drop-down already exists, so it is never created twice. A
        /// construction failure is swallowed and leaves the field null.
        /// </summary>
        private void CreateCheckedListDropDown()
        {
            if (mCheckedListDropDown != null)
                return;
            try
            {
                mCheckedListDropDown = new CheckedListDropDown();
                mCheckedListDropDown.DropDownClosed += new EventHandler<EventArgs>(mCheckedListDropDown_DropDownClosed);
                mCheckedListDropDown.ItemCheck += new EventHandler<ItemCheckEventArgs>(mCheckedListDropDown_ItemCheck);
            }
            catch (Exception)
            {}
        }
       
        /// <summary>
        /// The drop-down handlers are removed before the drop-down is disposed, and the field is
        /// nulled so later null checks see it as gone. Failures here are swallowed so that
        /// base.Dispose still runs.
        /// </summary>
        protected override void Dispose(bool disposing)
        {
            if (disposing)
            {
                if (components != null)
                    components.Dispose();
                try
                {
                    if (mCheckedListDropDown != null)
                    {
                        mCheckedListDropDown.ItemCheck -= new EventHandler<ItemCheckEventArgs>(mCheckedListDropDown_ItemCheck);
                        mCheckedListDropDown.DropDownClosed -= new EventHandler<EventArgs>(mCheckedListDropDown_DropDownClosed);
                        mCheckedListDropDown.Dispose();
                        mCheckedListDropDown = null;
                    }
                }
                catch (Exception)
                { }
            }
            base.Dispose(disposing);
        }

        /// <summary>
        /// Handlers reached by the base call get the first chance. The help topic opens only when
        /// none of them marked the event handled, and it is then marked handled so it does not
        /// bubble further.
        /// </summary>
        protected override void OnHelpRequested(HelpEventArgs hevent)
        {
            base.OnHelpRequested(hevent);
            if (hevent.Handled)
                return;
            const string HelpFile = "AF.chm";

            AFHelp.ShowHelpTopic(HelpFile, "GUID-6D68D8F6-E543-47D1-9E43-555881D35CE1.html");

            hevent.Handled = true;
        }
        #endregion

        #region properties
        [DefaultValue(null)]
        [DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
        [Bindable(false)]
        [Browsable(false)]
		public AFDatabase CurrentDatabase
		{
			get	{ return mCurrentDatabase; }

			set	{ mCurrentDatabase = value; }
		}
        #endregion

        #region AFTrendPage events
        /// <summary>
        /// Reverting re-queries every trace over the picker range. Because this goes through
        /// RefreshTraces, it also saves the picker text.
        /// </summary>
        private void afTrendPage_RevertMenuSelected(object sender, EventArgs e)
        {
            RefreshTraces();
        }
        /// <summary>
        /// Keeps the adjust bar in step with a zoom on the chart. The pickers and saved settings
        /// are left unchanged.
        /// </summary>
        private void afTrendPage_TrendZoomChanged(object sender, TrendZoomEventArgs e)
        {
            AFTimeRange range = new AFTimeRange( e.StartTime, e.EndTime);
            afAdjustTimeRange.AFTimeRange = range;
        }
        /// <summary>
        /// Any menu option change on the page is persisted at once through SaveCriteria.
        /// </summary>
        private void MenuOptionChanged(EventArgs e)
        {
             this.SaveCriteria();
        }
        #endregion

        #region drag and drop
        /// <summary>
        /// The page calls this for each drag event. ValidDrag is evaluated first in the condition,
        /// so ValidDropObject is set even on drag-over, giving drop feedback; swapping the operands
        /// would skip it. Items are added only on the actual drop, and only when the clipboard
        /// header carries at least one path. They go through the same AddToTrend command used by
        /// Find Tag and Find Attribute.
        /// </summary>
        private void DragOperation(AFTrend.DragDropInfo info)
        {
            if (info == null || info.Data == null)
                return;
            if (this.ValidDrag(info)==true && info.DragType == AFTrend.DragDropInfo.DragTypeEnum.Drop)
            {
                try
                {
                    ClipboardExportHeader clipboardHorizHeader;
                    object clipboardItems = ClipboardHelper.GetClipboardContents(info.Data, out clipboardHorizHeader);

                    if (clipboardHorizHeader != null && clipboardHorizHeader.Paths != null &&
                        clipboardHorizHeader.Paths.Count > 0)
                    {
                        //perform the default when command based drop
                        AFOperations.PerformCommand(this, AFMenu.MenuCommand.AddToTrend, clipboardItems);
                    }
                }
                catch (Exception ex)
                {
                    this.DisplayErrorMessage(ex);
                }
            }
        }
		/// <summary>
		/// Marks the drop valid only for PI point or attribute identities, and returns the same
		/// value it stores on the event.
		/// </summary>
		private Boolean ValidDrag(AFTrend.DragDropInfo e)
		{
            AFElementType ait = AFElementType.Any;
            AFIdentity id = AFIdentity.Invalid;
            id = ClipboardHelper.GetClipboardAFIdentity(e.Data, out ait);

            if (id == AFIdentity.PIPoint || id == AFIdentity.Attribute)
                e.ValidDropObject = true;
            else
                e.ValidDropObject = false;

            return e.ValidDropObject;
        }
        #endregion

        #region functions
        /// <summary>
        /// Lazily creates the single persistence object, so callers never get null.
        /// </summary>
        internal AFTrendDialogTimePersist PersistObject
        {
            get
            {
                if (mPersistObject == null)
                    mPersistObject = new AFTrendDialogTimePersist();
                return mPersistObject;
            }
        }
        #endregion

        #region overrides
        /// <summary>
        /// The drop-down is only hidden here, not closed, so its contents survive while the dialog
        /// is hidden.
        /// </summary>
        protected override void OnVisibleChanged(EventArgs e)
        {
            base.OnVisibleChanged(e);
            if (!this.Visible && mCheckedListDropDown != null)
                mCheckedListDropDown.Hide();    //just hide don't close since we may want to show it again later
        }
        /// <summary>
        /// A move of a non-modal dialog sets SaveTheState. Modal instances do not set it.
        /// </summary>
        protected override void OnLocationChanged(EventArgs e)
        {
            base.OnLocationChanged(e);
            if (this.Modal == false)
                SaveTheState = true;
        }

        /// <summary>
        /// For a non-modal dialog, closing is cancelled and the form is hidden instead, so the same
        /// instance and its traces can be shown again. A modal dialog closes normally.
        /// </summary>
        protected override void OnClosing(CancelEventArgs e)
        {
            base.OnClosing (e);
            if (this.Modal == false)
            {
                 this.Hide();	//hide the window
                e.Cancel = true;
                return;		//ignore
            }
        }
        /// <summary>
        /// Saving goes through the TrendCriteria getter rather than the field. The getter first
        /// copies the current display flags from the page, so the saved criteria match what is on
        /// screen. Errors are swallowed.
        /// </summary>
        private void SaveCriteria()
        {
            if(mTrendCriteria!=null)
            {
                try
                {
                    TrendCriteria.SaveCriteria(null);
                }
                catch (Exception)
                { }
            }

        }

        /// <summary>
        /// A non-modal dialog positions itself manually from the restored location. The picker
        /// restore runs here only if TimeRange or PlotAttribute has not already done it.
        /// mOnLoadCompleted is set last, so deferred layout waits until the pickers and adjust bar
        /// are ready.
        /// </summary>
        protected override void OnLoad(EventArgs e)
        {
            if (this.Modal == false)
            {
                this.RestoreLocation = true;
                this.StartPosition = FormStartPosition.Manual;
            }
            if (this.PersistObject.DataRestored == false)
                this.PersistObject.Restore( this );

            base.OnLoad(e);
            UpdateTimeRangeAdjust();
            mOnLoadCompleted = true;
		}
        #endregion

        #region Properties

        /// <summary>
        /// Adds a trace to the trend.
        /// Exception occurs when the time range of the trace is empty or zero.
        /// </summary>
        /// <param name="trace"></param>
		public void AddTrace( AFTrendPage.AFTrendTrace trace, Boolean displayThisTraceOnly )
        {
            // Returns silently when trending is unsupported or the trace is null. An empty or
            // zero-span range throws to the caller because the check sits outside the try.
            // Failures inside the page are caught and shown to the user instead.
            if (AFOperations.SupportsTrend == false)
                return;
            if (trace == null)
                return;
            if (object.Equals(AFTimeRange.Empty, trace.TimeRange))
                throw new ArgumentOutOfRangeException("trace", "Range for start and end times is invalid.");
            if (trace.TimeRange.Span == TimeSpan.Zero)
                throw new ArgumentOutOfRangeException("trace", "Range for start and end times is zero.");

            try
            {
                this.Cursor = Cursors.WaitCursor;
                this.afTrendPage.AddTrace(trace, displayThisTraceOnly);
                UpdateTimeRangeAdjust();
            }
            catch (Exception ex)
            {
                this.DisplayErrorMessage(ex);
            }
            finally
            {
                this.Cursor = Cursors.Default;
            }
        }
        /// <summary>
        /// Removes all traces from the trend.
        /// </summary>
		public void ClearTraces()
        {
            // Does nothing when trending is unsupported. Page errors are shown in a message and
            // the cursor is always reset.
            if (AFOperations.SupportsTrend == false)
                return;

            try
            {
                this.Cursor = Cursors.WaitCursor;
                this.afTrendPage.ClearTraces();
            }
            catch (Exception ex)
            {
                this.DisplayErrorMessage(ex);
            }
            finally
            {
                this.Cursor = Cursors.Default;
            }
        }
        /// <summary>
        /// Plot an a list of attributes which have pre-calculated trace data.
        /// </summary>
        /// <param name="traces"></param>
		public void AddTraces( List<AFTrendPage.AFTrendTrace> traces, Boolean displayTheseTracesOnly )
        {
             // Unlike AddTrace, this does no time-range checks on the traces. A null list is
             // ignored.
             if (AFOperations.SupportsTrend == false)
                return;
           if (traces == null)
                return;
            try
            {
                this.Cursor = Cursors.WaitCursor;
                this.afTrendPage.AddTraces(traces, displayTheseTracesOnly);
                UpdateTimeRangeAdjust();
            }
            catch (Exception ex)
            {
                this.DisplayErrorMessage(ex);
            }
            finally
            {
                this.Cursor = Cursors.Default;
            }
        }
        /// <summary>
        /// Plot attribute by itself. 
        /// uses the time range defined by the time picker controls.
        /// Shows UI Errors if any errors occur.
        /// </summary>
        /// <param name="attribute"></param>
        public void PlotAttribute( AFAttribute attribute, Boolean displayThisTraceOnly )
        {
            // The range comes from the picker text through TimeRange, which may trigger the first
            // persisted restore. A parse error there is caught and shown like a page error. The
            // page's client width is passed along, and the trace returned through ref is not used
            // here.
            AFTrendPage.AFTrendTrace trace = null;
            try
            {
                this.Cursor = Cursors.WaitCursor;
                this.afTrendPage.PlotTheAttribute(attribute, this.TimeRange, this.afTrendPage.ClientSize.Width, ref trace);
                UpdateTimeRangeAdjust();
            }
            catch (Exception ex)
            {
                this.DisplayErrorMessage(ex);
            }
            finally
            {
                this.Cursor = Cursors.Default;
            }
        }
        /// <summary>
        /// returns the number of traces stored in the trend
        /// </summary>
        /// <value></value>
        internal Int32 TraceCount
        {
            get
            {
                return this.afTrendPage.TraceCount;
            }
        }
        /// <summary>
        /// Plot attribute by itself. 
        /// Shows UI Errors if any errors occur.
        /// </summary>
        /// <param name="attribute"></param>
        /// <param name="timeRange"></param>
        public void PlotAttribute(AFAttribute attribute, Boolean displayThisTraceOnly, AFTimeRange timeRange)
        {
            // An end of AFTime.MaxValue is plotted up to now, but the end picker then shows
            // kDefaultEndTime instead of a fixed timestamp. Restore is called before the pickers
            // are written, so the persisted text cannot overwrite the new range afterward.
            // Example: start 08:00 and end MaxValue plot 08:00 to now; the start picker shows
            // 08:00 with milliseconds and the end picker shows the default end text.
            AFTrendPage.AFTrendTrace trace = null;
            try
            {
                Boolean isMax = timeRange.EndTime == AFTime.MaxValue; //little work around so showing * in the picker
                if (isMax)
                    timeRange.EndTime = AFTime.Now;
                this.Cursor = Cursors.WaitCursor;
                this.afTrendPage.PlotTheAttribute(attribute, timeRange, this.afTrendPage.ClientSize.Width, ref trace);
               
                PersistObject.Restore(this);
                this.pickerStartTime.DateTime = timeRange.StartTime;
                this.pickerStartTime.Text = AFHelper.GetTimeStringWithMilliseconds(timeRange.StartTime, true);
                this.pickerEndTime.DateTime = timeRange.EndTime;
                this.pickerEndTime.Text = isMax ? kDefaultEndTime : AFHelper.GetTimeStringWithMilliseconds(timeRange.EndTime, true); 
                //UI
                UpdateTimeRangeAdjust();
            }
            catch (Exception ex)
            {
                this.DisplayErrorMessage(ex);
            }
            finally
            {
                this.Cursor = Cursors.Default;
            }
        }
        #endregion
        #region ITrender implmentation
        /// <summary>
        /// Implements ITrendHost, so GetAFExplorerCurrentDatabase in another dialog can pick up
        /// this dialog's database.
        /// </summary>
        public AFDatabase GetCurrentDatabase()
        {
            return CurrentDatabase;
        }
        #endregion
        /// <summary>
        /// Each get creates the criteria if needed and then refreshes every flag and the title from
        /// the page. A returned object therefore reflects the page at the time of the call. A set
        /// pushes a non-null value into the page, while a null value only clears the field.
        /// </summary>
        [DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
        [Bindable(false)]
        [Browsable(false)]
        public AFTrendPage.TrendCriteria TrendCriteria
        {
            get
            {
                if (mTrendCriteria == null)
                    mTrendCriteria = new AFTrendPage.TrendCriteria();
                mTrendCriteria.ShowDescription = this.ShowDescription;
                mTrendCriteria.ShowServerName = this.ShowServerName;
                mTrendCriteria.ShowValue = this.ShowValue;
                mTrendCriteria.ShowValueName = this.ShowValueName;
                mTrendCriteria.ShowUOM = this.ShowUOM;
                //the next two are mutually exclusive so order is important here
                mTrendCriteria.ShowTraceLines = this.ShowTraceLines;
                mTrendCriteria.ShowTrendTitle = this.ShowTrendTitle;
                mTrendCriteria.TrendTitle = this.TrendTitle;
                mTrendCriteria.IsSingleScale = this.IsSingleScale;
                return mTrendCriteria;
            }
            set
            {
                mTrendCriteria = value;
                if (mTrendCriteria != null)
                {
                    this.ShowDescription = mTrendCriteria.ShowDescription;
                    this.ShowServerName = mTrendCriteria.ShowServerName;
                    this.ShowValue = mTrendCriteria.ShowValue;
                    this.ShowValueName = mTrendCriteria.ShowValueName;
                    this.ShowUOM = mTrendCriteria.ShowUOM;
                    this.IsSingleScale = mTrendCriteria.IsSingleScale;
                    //the next two are mutually exclusive so order is important here
                    this.ShowTraceLines = mTrendCriteria.ShowTraceLines;
                    this.ShowTrendTitle = mTrendCriteria.ShowTrendTitle;
                    this.TrendTitle = mTrendCriteria.TrendTitle;
                }
            }
        }

        /// <summary>
        /// This and the following display properties read from the page and write both the field
        /// and the page. The page, not the field, is the value a later get returns.
        /// </summary>
        [DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
        [Bindable(false)]
        [Browsable(false)]
        public bool ShowDescription
        {
            get { return afTrendPage.ShowDescription; }
            set
            {
                mShowDescription = value;
                afTrendPage.ShowDescription = value;
            }
        }
        [DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
        [Bindable(false)]
        [Browsable(false)]
        public bool ShowServerName
        {
            get { return afTrendPage.ShowServerName; }
            set
            {
                mShowServerName = value;
                afTrendPage.ShowServerName = value;
            }
        }
        [DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
        [Bindable(false)]
        [Browsable(false)]
        public bool ShowValue
        {
            get { return afTrendPage.ShowValue; }
            set
            {
                mShowValue = value;
                afTrendPage.ShowValue = value;
            }
        }
        [DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
        [Bindable(false)]
        [Browsable(false)]
        public bool ShowValueName
        {
            get { return afTrendPage.ShowValueName; }
            set
            {
                mShowValueName = value;
                afTrendPage.ShowValueName = value;
            }
        }
        [DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
        [Bindable(false)]
        [Browsable(false)]
        public bool ShowUOM
        {
            get { return afTrendPage.ShowUOM; }
            set
            {
                mShowUOM = value;
                afTrendPage.ShowUOM = value;
            }
        }
        [DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
        [Bindable(false)]
        [Browsable(false)]
        public bool IsSingleScale
        {
            get { return afTrendPage.IsSingleScale; }
            set
            {
                mIsSingleScale = value;
                afTrendPage.IsSingleScale = value;
            }
        }
        [DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
        [Bindable(false)]
        [Browsable(false)]
        public bool ShowTraceLines
        {
            get { return afTrendPage.ShowTraceLines; }
            set
            {
                mShowTraceLines = value;
                afTrendPage.ShowTraceLines = value;
            }
        }
        [DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
        [Bindable(false)]
        [Browsable(false)]
        public string TrendTitle
        {
            get { return afTrendPage.TrendTitle; }
            set
            {
                mTrendTitle = value;
                afTrendPage.TrendTitle = value;
            }
        }
        [DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
        [Bindable(false)]
        [Browsable(false)]
        public bool ShowTrendTitle
        {
            get { return afTrendPage.ShowTrendTitle; }
            set
            {
                mShowTrendTitle = value;
                afTrendPage.ShowTrendTitle = value;
            }
        }
        #region overrides
        /// <summary>
        /// btnClose is also the CancelButton with DialogResult.Cancel, so a modal dialog closes
        /// through that result. Only a non-modal dialog is hidden here.
        /// </summary>
        private void btnClose_Click(object sender, EventArgs e)
        {
            if (Modal == false) //When not modal, hide the window (e.g. Form.Hide) instead of closing the form (e.g. Form.Close)
                this.Hide();
        }
        /// <summary>
        /// A layout pass is requested only once the window handle exists. A non-modal dialog saves
        /// its window state on resize only after OnLoad has completed.
        /// </summary>
        protected override void OnSizeChanged(EventArgs e)
        {
            base.OnSizeChanged(e);
            GeneralWorkRequired = IsHandleCreated;
            if (mOnLoadCompleted == true)
            {
                if (Modal == false)
                    SaveTheWindowState();
            }
        }
        /// <summary>
        /// Before load completes, it re-arms GeneralWorkRequired and returns so layout runs later.
        /// The time row is fitted into the width from the start label up to the refresh button,
        /// clamped between 0 and the client width. Example: btnRefresh.Left 500 with margins 3 and
        /// 3 gives 494; a client width of 400 gives 400 instead. If the row still overlaps, it is
        /// laid out from the right. Exceptions are swallowed and the finally block restores state.
        /// </summary>
        protected override void DoGeneralWork()
        {
            base.DoGeneralWork();

            if (IsHandleCreated == false)
                return;
            if (AutoLayoutChildren == false)
                return;
            if (mOnLoadCompleted == false)
            {
                GeneralWorkRequired = true;
                return;
            }
            try
            {
                Cursor = Cursors.WaitCursor;
                SaveInitializingState(true);
                SuspendLayout();

                Control[] controls;

                {
                    Int32 left = this.labelStartTime.Left;
                    Int32 clientWidth = this.ClientSize.Width;
                    Int32 buttonRight = (this.btnRefresh.Left - this.btnRefresh.Margin.Left - this.pickerEndTime.Margin.Right);
                    Int32 startWidth = Math.Min(clientWidth, Math.Max(0, buttonRight));
                    controls = new Control[] { this.labelStartTime, this.pickerStartTime, this.labelEndTimeOrEvent, this.pickerEndTime };
                    DrawingHelper.LayoutFixedControlsHorizontally(controls, -1, false, startWidth);
                    if (DrawingHelper.OverlappingHorizontalControlsExist(controls) == true)
                        DrawingHelper.LayoutFromHorizontalRight(controls);
                }
                {
                    controls = new Control[] 
                    {    
                        this.labelStartTime, this.pickerStartTime, this.labelEndTimeOrEvent, this.pickerEndTime, this.btnRefresh, this.afAdjustTimeRange,
                    };
                    // All time-row controls, including the refresh button and adjust bar, are
                    // centred vertically on the start picker.
                    DrawingHelper.CenterInVertical(controls, this.pickerStartTime);
                }
                // Chains the bottom buttons leftwards from Close, each relative to the one just
                // placed, so the order of these calls matters.
                AlignToLeft(btnTraces, btnClose);
                AlignToLeft(btnFindTag, btnTraces);
                AlignToLeft(btnFindAttribute, btnFindTag);
            }
            catch (Exception )
            {
            }
            finally
            {
                RestoreInitializingState();
                ResumeLayout();
                Cursor = Cursors.Default;
            }
        }

        /// <summary>
        /// Moves toAlign left only when it would come within the two margins of toLeft, and never
        /// moves it right. Example: toLeft.Left 300, gap 6, width 80 and Right 298 gives 304 &gt;
        /// 300, so Left becomes 300 - 80 - 6 = 214. With Right 290 it gives 296, and the control
        /// stays put.
        /// </summary>
        static void AlignToLeft(Control toAlign, Control toLeft)
        {
            Int32 gap = toAlign.Margin.Right + toLeft.Margin.Left;
            if (((toAlign.Right + gap) > toLeft.Left))
                toAlign.Left = (toLeft.Left - toAlign.Width - gap);
        }
        /// <summary>
        /// Once localized text has resized the controls, a new layout pass is requested.
        /// </summary>
        protected override void AdjustTheControlsForLocalizationComplete()
        {
            base.AdjustTheControlsForLocalizationComplete();
            GeneralWorkRequired = true;
        }
        #endregion
        /// <summary>
        /// The first read triggers the persisted restore, so the pickers hold saved text before it
        /// is parsed. The range is rebuilt from the picker text on every read. Parse errors go to
        /// the caller.
        /// </summary>
        protected AFTimeRange TimeRange
        {
            get
            {
                if (this.PersistObject.DataRestored == false)
                    this.PersistObject.Restore(this);
                AFTimeRange timeRange = new AFTimeRange(pickerStartTime.Text, pickerEndTime.Text, null);
                return timeRange;
            }
        }
        private void btnRefresh_Click(object sender, EventArgs e)
        {
            RefreshTraces();
        }

        /// <summary>
        /// The picker text is saved only after the page refresh succeeds, so a failed query does
        /// not persist a bad range. Errors are shown and the cursor is reset.
        /// </summary>
        private void RefreshTraces()
        {
            if (this.afTrendPage != null)
            {
                try
                {
                    this.Cursor = Cursors.WaitCursor;
                    afTrendPage.RefreshTraces(this.TimeRange);
                    PersistObject.Save(this);
                    UpdateTimeRangeAdjust();
                }
                catch (Exception ex)
                {
                    DisplayErrorMessage(ex);
                }
                finally
                {
                    this.Cursor = Cursors.Default;
                }
            }
        }
        /// <summary>
        /// Uses the drop-down's current list when the given list is null or empty. It leaves out
        /// the All entry, matched ignoring case, and blank names. The result is the list of trace
        /// names to hide or clear.
        /// </summary>
        private List<String> GetUnchecked(CheckedListDropDown.CheckedEntries checkedList)
        {
            List<String> uncheckedNames = new List<String>();
            if (checkedList == null || checkedList.Count <= 0)
                checkedList = mCheckedListDropDown.GetCheckedList();

            foreach (CheckedListDropDown.CheckedEntry item in checkedList)
            {
                if (item.Checked == false)
                {
                    if (string.Equals(item.DisplayString, Resources.LABEL_AllEntry,  StringComparison.CurrentCultureIgnoreCase) == false)
                        if (string.IsNullOrEmpty(item.DisplayString) == false)
                            uncheckedNames.Add(item.DisplayString);
                }
            }
            return uncheckedNames;
        }

        /// <summary>
        /// The flag is set before the guards, so any check event counts as a change. Toggling All
        /// sets every other entry to the new state. Toggling a single entry unchecks All and sets
        /// that entry. The list is written back and unchecked traces are hidden at once. Example:
        /// with All, A and B checked, unchecking B leaves All and B unchecked and hides B.
        /// </summary>
        private void mCheckedListDropDown_ItemCheck(object sender, ItemCheckEventArgs e)
        {
            this.ItemCheckChanged = true;   //this'll be reset to false just before the drop down list opens
            if (mCheckedListDropDown == null || afTrendPage == null || e.Index < 0)
                return;
            try
            {
                CheckedListDropDown.CheckedEntries checkedList = mCheckedListDropDown.GetCheckedList();
                if (checkedList == null || checkedList.Count <= 0 || e.Index >= checkedList.Count)
                    return;
                CheckedListDropDown.CheckedEntry entry = checkedList[e.Index];
                if (entry == null)
                    return;
                if (string.Equals(entry.DisplayString, Resources.LABEL_AllEntry, StringComparison.CurrentCultureIgnoreCase) == true)
                {
                    for (int index = 0; index < checkedList.Count; index++)
                    {
                        CheckedListDropDown.CheckedEntry tmpEntry = checkedList[index];
                        if (tmpEntry != null && object.Equals(entry, tmpEntry) == false)
                            tmpEntry.Checked = e.NewValue == CheckState.Checked;
                    }
                }
                else
                {
                    int allEntryIndex = checkedList.FindIndex(Resources.LABEL_AllEntry);
                    if (allEntryIndex >= 0)
                    {
                        CheckedListDropDown.CheckedEntry tmpEntry = checkedList[allEntryIndex];
                        if (tmpEntry != null && tmpEntry.Checked == true)
                            tmpEntry.Checked = false;
                    }
                    entry.Checked = e.NewValue == CheckState.Checked;
                }
                mCheckedListDropDown.UpdateCheckedList(checkedList);
                List<String> uncheckedNames = GetUnchecked(checkedList);
                afTrendPage.HideTraces(uncheckedNames);
            }
            catch (Exception)
            {
            }
        }
        /// <summary>
        /// Does nothing unless an item was toggled since the list opened. If Escape closed the
        /// list, ClearTraces gets null instead of the unchecked names. Otherwise the list is read
        /// again and the unchecked names are passed on.
        /// </summary>
        private void mCheckedListDropDown_DropDownClosed(object sender, EventArgs e)
        {
            if (ItemCheckChanged == false)
                return;
            if( mCheckedListDropDown == null || afTrendPage == null)
                return;
            try
            {
                List<string> uncheckedNames = null;
                if (mCheckedListDropDown.EscapeWasPressed == false)
                    uncheckedNames = this.GetUnchecked(null);
                afTrendPage.ClearTraces(uncheckedNames);
            }
            catch (Exception)
            { }
        }
        private bool ItemCheckChanged
        {
            get { return mItemCheckChanged; }
            set { mItemCheckChanged = value; }
        }
        /// <summary>
        /// Rebuilds the list from the page's current trace names on each click, with All first and
        /// every entry checked, and skips empty names. The drop-down is shown over the button's
        /// rectangle converted to screen coordinates.
        /// </summary>
        private void btnTraces_Click(object sender, EventArgs e)
        {
            if (afTrendPage != null)
            {
                try
                {
                    this.ItemCheckChanged = false;
                    this.Cursor = Cursors.WaitCursor;
                    if (mCheckedListDropDown != null)
                    {
                        StringList traceNames = afTrendPage.GetTraceNames();
                        CheckedListDropDown.CheckedEntries entries = new CheckedListDropDown.CheckedEntries();
                        entries.Add(new CheckedListDropDown.CheckedEntry(OSIsoft.AF.UI.Properties.Resources.LABEL_AllEntry, true));
                        foreach (String traceName in traceNames)
                        {
                            if (string.IsNullOrEmpty(traceName) == false)
                                entries.Add(new CheckedListDropDown.CheckedEntry(traceName, true));
                        }
                        mCheckedListDropDown.SetCheckedList(entries);
                        Rectangle r = this.RectangleToScreen(new Rectangle(this.btnTraces.Left, this.btnTraces.Top, this.btnTraces.Width, this.btnTraces.Height));
                        mCheckedListDropDown.Show(this, r);
                    }
                }
                catch (Exception ex)
                {
                    this.DisplayErrorMessage(ex);
                }
                finally
                {
                    this.Cursor = Cursors.Default;
                }
            }
        }
        /// <summary>
        /// Re-queries the traces over the adjust bar's range only. The pickers and saved settings
        /// keep their previous text, so a later Refresh returns to the picker range.
        /// </summary>
        private void afAdjustTimeRange_IntervalChanged(object sender, AFTimeRangeAdjustCtrl.IntervalChangedEventArgs e)
        {
            if (afTrendPage != null)
            {
                try
                {
                    afTrendPage.RefreshTraces(e.AFTimeRange);
                }
                catch (Exception ex)
                {
                    DisplayErrorMessage(ex);
                }
            }
        }
        /// <summary>
        /// Parses the picker text into the adjust bar. A parse failure is swallowed and leaves the
        /// bar showing its previous range.
        /// </summary>
        private void UpdateTimeRangeAdjust()
        {
            if (this.pickerStartTime == null || this.pickerEndTime == null)
                return;
            try
            {
                if (this.afAdjustTimeRange != null)
                    this.afAdjustTimeRange.AFTimeRange = new AFTimeRange(this.pickerStartTime.Text, this.pickerEndTime.Text, null);
            }
            catch (Exception)
            {}
        }

        /// <summary>
        /// called from the trend user persistence object. 
        /// since we don&apos;t use the controls when we slide on the time bar. 
        /// </summary>
        /// <returns></returns>
        bool SaveTime()
        {
            // Returns true unconditionally, so GatherPageValues copies the picker text on every
            // Save.
            return true;
        }
        #region find tag
        /// <summary>
        /// The search criteria are saved only when at least one point was chosen. The chosen points
        /// are added through the AddToTrend command, the same path a drop takes.
        /// </summary>
        private void btnFindTag_Click(object sender, System.EventArgs e)
        {
            try
            {
                if(mPIPointCriteria==null)
                {
                    mPIPointCriteria = new PIPointCriteria();
                    mPIPointCriteria.RestoreCriteria("TREND:FIND_TAG");
                }
                List<OSIsoft.AF.PI.PIPoint> pipoints = AFOperations.FindPIPoints(this, null, true, false, false, mPIPointCriteria, null, null);
                if (pipoints != null && pipoints.Count > 0)
                {
                    mPIPointCriteria.SaveCriteria("TREND:FIND_TAG");
                    AFOperations.PerformCommand(this, AFMenu.MenuCommand.AddToTrend, pipoints);
                }
            }
            catch (Exception ex)
            {
                this.DisplayErrorMessage(ex);
            }
        }
        #endregion
        #region find element

        /// <summary>
        /// called from the find attribute command when we don&apos;t have our own current database
        /// </summary>
        /// <returns></returns>
        private AFDatabase GetAFExplorerCurrentDatabase()
        {
            // Returns the cached host's database when a host is already known. Otherwise it tries
            // the first open form, and caches that form only when it implements ITrendHost. Any
            // exception gives null.
            AFDatabase database = null;
            try
            {
                if (mTrendHost != null)
                    return mTrendHost.GetCurrentDatabase();

                FormCollection formCollection = System.Windows.Forms.Application.OpenForms;
                if (formCollection != null && formCollection.Count > 0)
                {
                    mTrendHost = formCollection[0] as ITrendHost;
                    if (mTrendHost != null)
                        database = mTrendHost.GetCurrentDatabase();
                }
            }
            catch (Exception)
            {
                //intentionally left blank
            }
            return database;
        }

        /// <summary>
        /// Uses this dialog's database first and falls back to the host lookup. On OK with results,
        /// CurrentDatabase adopts the first attribute's database, so the next search starts there.
        /// The attributes are then added to the trend.
        /// </summary>
        private void btnFindAttribute_Click(object sender, EventArgs e)
        {
            try
            {
                AFNamedCollectionList<AFAttribute> attributes;
                AFDatabase database = this.CurrentDatabase; //if we're associated to an af explorer dialog, then this is our only chance to get an af database
                if (database == null)
                    database = GetAFExplorerCurrentDatabase();

                if (AFOperations.FindAttributes(this, database, out attributes, true, true, true, true, "TREND:FIND_ATTRIBUTE", true) == DialogResult.OK && attributes != null && attributes.Count > 0)
                {
                    if (attributes != null && attributes.Count > 0 && attributes[0] != null)
                        CurrentDatabase = attributes[0].Database;
                    AFOperations.PerformCommand(this, AFMenu.MenuCommand.AddToTrend, attributes);
                }
            }
            catch (Exception ex)
            {
                this.DisplayErrorMessage(ex);
            }
        }
        #endregion

        #region designer
        /// <summary>
        /// Designer setup. Refresh is the AcceptButton, so Enter re-queries the traces. Close is
        /// the CancelButton, so Escape closes a modal dialog and hides a non-modal one. Both
        /// pickers use EnablePreventFocusChange validation.
        /// </summary>
        private void InitializeComponent()
        {
            this.components = new System.ComponentModel.Container();
            System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(AFTrendDialog));
            this.afTrendPage = new OSIsoft.AF.UI.PropertyPage.AFTrendPage();
            this.btnClose = new AFButton();
            this.labelEndTimeOrEvent = new AFLabel();
            this.afAdjustTimeRange = new AFTimeRangeAdjustCtrl();
            this.labelStartTime = new AFLabel();
            this.pickerStartTime = new AFDateTimePickerCtrl();
            this.pickerEndTime = new AFDateTimePickerCtrl();
            this.btnRefresh = new AFButton();
            this.btnTraces = new AFButton();
            this.toolTip = new System.Windows.Forms.ToolTip(this.components);
            this.btnFindTag = new AFButton();
            this.btnFindAttribute = new AFButton();
            this.SuspendLayout();
            // 
            // afTrendPage
            // 
            resources.ApplyResources(this.afTrendPage, "afTrendPage");
            this.afTrendPage.HelpContext = 0L;
            this.afTrendPage.Name = "afTrendPage";
            // 
            // btnClose
            // 
            resources.ApplyResources(this.btnClose, "btnClose");
            this.btnClose.DialogResult = System.Windows.Forms.DialogResult.Cancel;
            this.btnClose.Name = "btnClose";
            this.btnClose.UseVisualStyleBackColor = true;
            this.btnClose.Click += new System.EventHandler(this.btnClose_Click);
            // 
            // labelEndTimeOrEvent
            // 
            resources.ApplyResources(this.labelEndTimeOrEvent, "labelEndTimeOrEvent");
            this.labelEndTimeOrEvent.BackColor = System.Drawing.Color.Transparent;
            this.labelEndTimeOrEvent.Name = "labelEndTimeOrEvent";
            // 
            // afAdjustTimeRange
            // 
            resources.ApplyResources(this.afAdjustTimeRange, "afAdjustTimeRange");
            this.afAdjustTimeRange.Name = "afAdjustTimeRange";
            this.afAdjustTimeRange.IntervalChanged += new AFTimeRangeAdjustCtrl.IntervalChangedHandler(this.afAdjustTimeRange_IntervalChanged);
            // 
            // labelStartTime
            // 
            resources.ApplyResources(this.labelStartTime, "labelStartTime");
            this.labelStartTime.BackColor = System.Drawing.Color.Transparent;
            this.labelStartTime.Name = "labelStartTime";
            // 
            // pickerStartTime
            // 
            this.pickerStartTime.AutoValidate = System.Windows.Forms.AutoValidate.EnablePreventFocusChange;
            this.pickerStartTime.ImageIndex = 1;
            resources.ApplyResources(this.pickerStartTime, "pickerStartTime");
            this.pickerStartTime.Name = "pickerStartTime";
            this.pickerStartTime.ShowTimesHelpContext = true;
            // 
            // pickerEndTime
            // 
            this.pickerEndTime.AutoValidate = System.Windows.Forms.AutoValidate.EnablePreventFocusChange;
            this.pickerEndTime.ImageIndex = 1;
            resources.ApplyResources(this.pickerEndTime, "pickerEndTime");
            this.pickerEndTime.Name = "pickerEndTime";
            this.pickerEndTime.ShowTimesHelpContext = true;
            // 
            // btnRefresh
            // 
            resources.ApplyResources(this.btnRefresh, "btnRefresh");
            this.btnRefresh.Name = "btnRefresh";
            this.toolTip.SetToolTip(this.btnRefresh, resources.GetString("btnRefresh.ToolTip"));
            this.btnRefresh.UseVisualStyleBackColor = true;
            this.btnRefresh.Click += new System.EventHandler(this.btnRefresh_Click);
            // 
            // btnTraces
            // 
            resources.ApplyResources(this.btnTraces, "btnTraces");
            this.btnTraces.DialogResult = System.Windows.Forms.DialogResult.None;
            this.btnTraces.Name = "btnTraces";
            this.btnTraces.UseVisualStyleBackColor = true;
            this.btnTraces.Click += new System.EventHandler(this.btnTraces_Click);
            // 
            // btnFindTag
            // 
            resources.ApplyResources(this.btnFindTag, "btnFindTag");
            this.btnFindTag.DialogResult = System.Windows.Forms.DialogResult.None;
            this.btnFindTag.Name = "btnFindTag";
            this.btnFindTag.UseVisualStyleBackColor = true;
            this.btnFindTag.Click += new System.EventHandler(this.btnFindTag_Click);
            // 
            // btnFindAttribute
            // 
            resources.ApplyResources(this.btnFindAttribute, "btnFindAttribute");
            this.btnFindAttribute.DialogResult = System.Windows.Forms.DialogResult.None;
            this.btnFindAttribute.Name = "btnFindAttribute";
            this.btnFindAttribute.UseVisualStyleBackColor = true;
            this.btnFindAttribute.Click += new System.EventHandler(this.btnFindAttribute_Click);
            // 
            // AFTrendDialog
            // 
            this.AcceptButton = this.btnRefresh;
            resources.ApplyResources(this, "$this");
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.CancelButton = this.btnClose;
            this.Controls.Add(this.btnFindAttribute);
            this.Controls.Add(this.btnFindTag);
            this.Controls.Add(this.btnTraces);
            this.Controls.Add(this.btnRefresh);
            this.Controls.Add(this.labelEndTimeOrEvent);
            this.Controls.Add(this.afAdjustTimeRange);
            this.Controls.Add(this.labelStartTime);
            this.Controls.Add(this.pickerStartTime);
            this.Controls.Add(this.pickerEndTime);
            this.Controls.Add(this.btnClose);
            this.Controls.Add(this.afTrendPage);
            this.Name = "AFTrendDialog";
            this.RestoreLocation = true;
            this.ResumeLayout(false);
            this.PerformLayout();
        }
        #endregion
    }
}
