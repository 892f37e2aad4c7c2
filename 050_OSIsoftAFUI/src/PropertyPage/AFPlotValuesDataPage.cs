/*
 * Shows an attribute's plot values for a time range in a read-only grid and feeds the same query
 * to a trend display. The base page drives the load through the overrides: CreateTable builds the
 * columns, GetValues runs GetPlotValues, which calls GetThePlotValues, and AddTheRows fills the
 * grid in batches through AddPlotRows and AddPlotRow. GetThePlotValues uses AFData.PlotValues when
 * it can and falls back to the attribute's GetValues. The inputs of the last grid load are kept as
 * the trend tag, so a time-range change in the trend reruns that query with the new range. The
 * number of values is kept between sessions by the nested AFDataPagePersist: it is restored in the
 * constructor and saved when the window handle is destroyed.
 */
using System;
using System.ComponentModel;
using System.Data;
using System.Diagnostics;
using System.Drawing;
using System.Globalization;
using System.Windows.Forms;

using OSIsoft.AF.Asset;
using OSIsoft.AF.Data;
using OSIsoft.AF.Time;
using OSIsoft.AF.UnitsOfMeasure;
using OSIsoft.AF.UI.Properties;

namespace OSIsoft.AF.UI.PropertyPage
{
    internal partial class AFPlotValuesDataPage : AFBaseDataPage
    {
        #region "Construction"
        /// <summary>
        /// The order matters here: InitializeComponent must create the controls before they are
        /// handed to the base page. Restore must also run after it, because InitializePage writes
        /// the restored count into numNumberOfValues.
        /// </summary>
        public AFPlotValuesDataPage() : base()
        {
            InitializeComponent();
            SetDataGridView(afDataGridView);
            statusStrip.SizeChanged += new System.EventHandler(this.statusStrip_SizeChanged);
            btnRefresh.LocationChanged += new System.EventHandler(this.btnRefresh_LocationChanged);

            // Create the Persistence capability
            mPersistObject = new AFDataPagePersist(this);

            InitializeCombos();
            // Restore first loads the default of 640, then any values saved under the page's Name,
            // then pushes the count into the spinner.
            if(mPersistObject != null)
               mPersistObject.Restore();

            SetTimeControls(pickerStartTime, pickerEndTime);
            SetAcceptButton(btnRefresh);

            SetStatusLabel(toolStripStatusLabel);
            SetTimeRangeAdjustCtrl(afAdjustTimeRange);
            SetAttributeTextButtonCtrl(txtAttribute);
            AddTrendDisplay(afDataGridView);
        }

        #region Cleanup
        /// <summary>
        /// The shared static imageList on AFBaseDataPage is set to null here. Exceptions during
        /// cleanup are swallowed so that base.Dispose still runs.
        /// </summary>
        protected override void Dispose(bool disposing)
        {
            if (disposing)
            {
                try
                {
                    if (components != null)
                        components.Dispose();

                    AFBaseDataPage.imageList = null;
                } 
                catch(Exception) {}
            }
            
            base.Dispose(disposing);
        }
        #endregion
        #endregion

        #region "Data"
        /// <summary>
        /// Holds the page values that outlive a session; only the number of values is kept. The
        /// back reference to the page is marked NonSerialized, so serializers that honour that
        /// attribute write only the count.
        /// </summary>
        internal class AFDataPagePersist 
        {
            public AFDataPagePersist(AFPlotValuesDataPage page)                            
            {
                mPage = page;
            }

            /// <summary>
            /// The spinner value is copied into this object before it is written. Any failure is
            /// swallowed, so a failed save just leaves the previous stored value in place.
            /// </summary>
            public void Save() 
            {
                if(mPage == null)
                    return;

                try
                {
                    GatherPageValues();                                         // update our values based on the page
                    UserSettings.SaveClass(mPage.Name, this, null);             // save ourselves to the settings file
                }
                catch(Exception) {}
            }

            /// <summary>
            /// Defaults are set before reading the settings, so a missing or unreadable entry still
            /// leaves the page with 640 values.
            /// </summary>
            public void Restore() 
            {
                if(mPage == null)
                    return;

                try
                {
                    InitializeDefaultValues();
                    UserSettings.RestoreClass(mPage.Name, this.GetType(), this, true, null);  // restore ourselves from the settings file if we find it
                    InitializePage();                                           // update the page with what we got from the file or the defaults if not found
                }
                catch(Exception) {}
            }

            /// <summary>
            /// Only the object and the page are reset; nothing is written to the settings until the
            /// next Save.
            /// </summary>
            public void ResetPage() 
            {
                InitializeDefaultValues();                     // update our values to the defaults
                InitializePage();                              // update the page with our default values
            }

            private void InitializeDefaultValues() 
            {
                if(mPage == null)
                    return;

                // This literal is separate from kDefaultNumberOfValues, which the designer and
                // GetThePlotValues use, so changing one does not change the other.
                mNumberOfValues = 640;
            }

            private void GatherPageValues() 
            {
                if(mPage == null)
                    return;

                mNumberOfValues = mPage.numNumberOfValues.IntValue;
            }

            private void InitializePage() 
            {
                if(mPage == null)
                    return;

                try
                {
                    // The page is marked as initializing while the spinner is set, so page logic
                    // that checks this state sees a setup change rather than a user edit. The
                    // finally block restores the state even if SetValue throws.
                    mPage.SaveInitializingState(true);
                    mPage.numNumberOfValues.SetValue(mNumberOfValues);                  
                }
                catch(Exception) {}
                finally {mPage.RestoreInitializingState();}
            }

            [NonSerialized]
            private AFPlotValuesDataPage mPage;         // reference to page for which we maintain our persisted values
            private int mNumberOfValues;
        }
        private AFDataPagePersist mPersistObject;

        /// <summary>
        /// A snapshot of the query inputs from the last grid load. It is attached to a trend trace
        /// as its tag, so HandleTrendUpdate can repeat the same query with only the time range
        /// changed.
        /// </summary>
        internal class PlotParameters
        {
            public AFAttribute mAttribute;
            public int mNumberOfValues;
            public UOM mUOM;
            public bool mShiftOn;
        }
        /// <summary>
        /// Stays null until the first GetPlotValues call, so GetTrendUpdateTag returns null before
        /// any load.
        /// </summary>
        private PlotParameters mLastPlotParamters;

        protected override QualityColumns DefaultQualityColumns { get {return kPlotQualityColumns;}}
        private const QualityColumns kPlotQualityColumns = QualityColumns.All;
        #endregion

        #region "Plot Helpers"
        /// <summary>
        /// The columns go quality first, then timestamp, then value. The value column is a string
        /// because values of any type are stored as display text. Any failure returns null instead
        /// of a partial table.
        /// </summary>
        protected DataTable CreatePlotTable()
        {
            DataTable dataTable = null;

            try
            {
                dataTable = new DataTable("Plot");                
                dataTable.Locale = CultureInfo.CurrentCulture;

                // add columns
                AddQuality(dataTable, DefaultQualityColumns);
                AddColumn(dataTable, Resources.TITLE_TimeStamp, typeof(DateTime), readOnly:true, defaultColumn:false);
                AddColumn(dataTable, Resources.TITLE_Value, typeof(string), readOnly:true, defaultColumn:false);
            }
            catch(Exception)       
            {
                dataTable = null;
            }

            return(dataTable);
        }

        /// <summary>
        /// The value cell takes one of three forms. A non-null, non-string value is formatted
        /// through GetValueDisplay in the page UOM, or through the attribute's display digits when
        /// that setting is on and the type allows it. A string value is stored as it is. A null
        /// value gets the NODE_Empty text.
        /// </summary>
        private void AddPlotRow(DataTable dataTable, AFValue afvalue)
        {
            if(dataTable == null)
                return;

            DataRow dataRow = dataTable.NewRow();

            // Timestamps are shown in local time, not UTC.
            dataRow[TimeStampIndex(dataTable)] = afvalue.Timestamp.LocalTime;

            string stringValue = Resources.NODE_Empty;
            object valueObject = afvalue.Value;
            string valueString = valueObject as string;
            if(valueObject != null && valueString == null)
            {
                // get our value
                object value = AFPropertyPage.GetValueDisplay(afvalue, afvalue.Attribute, UOM);

                // force a call to display our digits if allowed
                if(UserSettings.UseDisplayDigits && AllowDisplayDigits(afvalue.ValueType))
                    value = afvalue.DisplayValue(afvalue.Attribute.DisplayDigits);

                dataRow[ValueIndex(dataTable)] =  AFValueTypedCell.GetString(value);
            }
            else if(valueString != null)
            {
                dataRow[ValueIndex(dataTable)] =  valueString;
            }
            else
            {
                dataRow[ValueIndex(dataTable)] =  stringValue;
            }

            // Quality cells are filled from the same AFValue before the row is added, so sorting
            // by quality sees complete rows.
            SetQuality(dataRow, DefaultQualityColumns, afvalue);
 
            dataTable.Rows.Add(dataRow);         // add our row to the row list
        }

        /// <summary>
        /// A new object is built on every call. A tag already attached to an earlier trace
        /// therefore keeps its own values instead of seeing later settings.
        /// </summary>
        private void SetLastPlotParamters(AFAttribute attribute, int numberOfValues, UOM uom, bool shiftOn)
        {
            mLastPlotParamters = new PlotParameters();
            mLastPlotParamters.mAttribute = attribute;
            mLastPlotParamters.mNumberOfValues = numberOfValues;
            mLastPlotParamters.mUOM = uom;
            mLastPlotParamters.mShiftOn = shiftOn;             
        }

        protected override object GetTrendUpdateTag()
        {
            return(mLastPlotParamters);
        }

        /// <summary>
        /// Reruns the stored query with the event's new time range. The trace values and range are
        /// replaced, and Update is set, only when at least one value comes back; otherwise the
        /// trace keeps its old data and only the status message changes. Exceptions become the
        /// status message instead of propagating.
        /// </summary>
        protected override void HandleTrendUpdate(AFTrendPage.AFTrendTrace.TimeRangeUpdatedArgs e)
        {
            base.HandleTrendUpdate(e);

            if(e == null || e.Trace == null) return;

            PlotParameters values = e.Trace.TrendUpdateTag as PlotParameters;

            // Tags that are not PlotParameters, including the null tag from a page that never
            // loaded, are ignored.
            if(values == null || !AFValid(values.mAttribute)) return;       // nothing to update without a valid attribute

            // get & update the values
            AFValues afValues;
            try
            {
                string statusMessage = string.Empty;
                e.Trace.UpdateStatusMessage = statusMessage;
                afValues = GetThePlotValues(values.mAttribute, e.TimeRange, values.mUOM, values.mNumberOfValues, values.mShiftOn, out statusMessage);
                e.Trace.UpdateStatusMessage = statusMessage;

                if(afValues != null && afValues.Count > 0)
                {
                    e.Trace.SetAFValues(afValues);
                    e.Trace.SetTimeRange(e.TimeRange);
                    e.Update = true;
                }
            }
            catch(Exception ex)
            {
                e.Trace.UpdateStatusMessage = ex.Message;
            }
        }

        /// <summary>
        /// Parameters are recorded before the query, so the trend tag reflects this request even if
        /// the query fails. The result is stored in RawAFValues as well as returned.
        /// </summary>
        private AFValues GetPlotValues(AFAttribute attribute)
        {
            if(!AFValid(attribute))
                return(null);

            string statusMessage = string.Empty;

            try
            {
                int numberOfValues = numNumberOfValues.IntValue;
                SetLastPlotParamters(attribute, numberOfValues, UOM, ShiftOn);
                RawAFValues = GetThePlotValues(attribute, TimeRange, UOM, numNumberOfValues.IntValue, ShiftOn, out statusMessage);
                DisplayStatusMethod(statusMessage);
            }
            catch(Exception ex)
            {
                // The error is shown in the status label before it is rethrown to the base page's
                // load logic.
                DisplayStatusMethod(ex.Message);
                throw ex;
            }

            return(RawAFValues);
        }

        /// <summary>
        /// A static method so that trend updates can query without page state. An invalid attribute
        /// returns null, and a non-positive count becomes kDefaultNumberOfValues. The UOM is
        /// swapped for one that is compatible with the attribute. An attribute that cannot return
        /// values gets a status message and a null result.
        /// </summary>
        internal static AFValues GetThePlotValues(AFAttribute attribute, AFTimeRange timeRange, UOM uom, int numberOfValues, bool shiftOn, out string statusMessage)
        {
            statusMessage = string.Empty;

            if(!AFValid(attribute))
                return(null);

            uom = GetCompatibleUOM(attribute, uom);

            if(numberOfValues <= 0)
                numberOfValues = kDefaultNumberOfValues;

            AFData afData = attribute.Data;
            bool canAttributeGetValues = SupportsGetValues(attribute);
            bool supportsPlot = SupportsPlotValues(attribute);

            if(!canAttributeGetValues)
            {
                statusMessage = Resources.MSG_AttributeDoesNotSupportPlot;
                return(null);
            }

            // get our data
            AFValues afValues = null;
            try
            {
                 var stopWatch = new Stopwatch();
                 stopWatch.Start();

                string returned = Resources.MSG_ValuesReturned;
                bool gotTheValues = false;
                // The inner if belongs to the outer one. PlotValues is used only when the
                // attribute supports it, has a data object and is not shifted; every shifted query
                // goes to GetValues.
                if(supportsPlot && afData != null)                                 // try to call to the data object if it exists
                    if(!shiftOn)                                                   // don't allow it when querying the shifted values  
                    {
                        afValues = afData.PlotValues(timeRange, numberOfValues, uom);
                        gotTheValues = true;
                    }

                // The fallback also switches the status text, so the message tells which call
                // produced the values.
                if(!gotTheValues && canAttributeGetValues)
                {  
                    afValues = attribute.GetValues(timeRange, numberOfValues, uom);
                    returned = Resources.MSG_ValuesReturnedUsingGetValues;
                }

                TimeSpan stop = stopWatch.Elapsed;
                int afValuesCount = (afValues != null ? afValues.Count : 0);
                // Argument 0 is the value count and argument 1 is the elapsed seconds. For
                // example, 500 values in 0.25 s give the arguments 500 and 0.25.
                statusMessage =  string.Format(returned, afValuesCount, stop.TotalSeconds);
            }
            catch(Exception ex)
            {
                throw ex;
            }

            return(afValues);
        }

        /// <summary>
        /// Rows are loaded in batches of PagingCount. With PagingCount 100 and 250 values, partial
        /// notifications go out after rows 100 and 200, then a final one covers all 250 rows,
        /// because the table keeps growing. Null values are skipped and not counted. A pending
        /// cancellation returns without the final notification.
        /// </summary>
        private void AddPlotRows(DataTable dataTable, AFValues afvalues)
        {
            if(dataTable == null || afvalues == null || afvalues.Count <= 0)
                return;

            int numberOfRows = 0;                       // nothing added yet

            try
            {
                // BeginLoadData turns off DataTable notifications, index upkeep and constraints
                // until EndLoadData, so each batch is added without per-row overhead.
                dataTable.BeginLoadData();

                foreach (AFValue afvalue in afvalues)
                {
                    if(CancellationPending)
                        return;

                    if(afvalue == null)                 // skip if issue
                        continue;

                    AddPlotRow(dataTable, afvalue);
                    if(CancellationPending)
                        return;

                    numberOfRows +=1;                   // one more row added
                    if(numberOfRows >= PagingCount)     // check if paging is required
                    {
                        // The load is ended before the partial notification so the consumer sees
                        // an up-to-date table. It is then reopened for the next batch.
                        dataTable.EndLoadData();
                        CallGetDataChange(dataTable, true);
                        dataTable.BeginLoadData();
                        numberOfRows = 0;
                    }
                }
            }
            finally
            {
                // The finally block ends the load even on the early returns for cancellation, so
                // the table is never left in load mode.
                dataTable.EndLoadData();
            }

            if(CancellationPending)
                return;

            // False marks this as the last notification for the load.
            CallGetDataChange(dataTable, false);
        }
        #endregion

        #region "Base class overrides"
        protected override string TraceIdentity
        {
            get { return(Resources.TRACE_PlotValues); }
        }

        protected override DataTable CreateTable()
        {
            return(CreatePlotTable());
        }

        protected override object GetValues(AFAttribute attribute)
        {
            return(GetPlotValues(attribute));
        }

        /// <summary>
        /// Anything other than AFValues, such as the null returned for an invalid attribute, adds
        /// no rows.
        /// </summary>
        protected override void AddTheRows(DataTable dataTable, object values)
        {
            AFValues afValues = values as AFValues;

            if(afValues != null)
                AddPlotRows(dataTable, afValues);
        }

        /// <summary>
        /// The range is built from the current start and end times on each read, so it tracks the
        /// pickers.
        /// </summary>
        protected override AFTimeRange TimeRange { get {return(new AFTimeRange(StartTime, EndTime));}}
        #endregion

        #region "Grid Display Events and Methods"
        /// <summary>
        /// Sizes the timestamp column to the rows on screen only, so it has to run again whenever
        /// scrolling brings other rows into view.
        /// </summary>
        protected override void ScrollEnded()
        {
            AutoSizeTheColumn(afDataGridView, Resources.TITLE_TimeStamp, DataGridViewAutoSizeColumnMode.DisplayedCells);
        }

        /// <summary>
        /// The value column is set to Fill and then to None. It takes the width left over at load
        /// time and then stops following later grid resizes.
        /// </summary>
        protected override void TableLoaded()
        {
            base.TableLoaded();

            // do some cleanup for our grid
            if(afDataGridView == null)
                return;                             // control may not exist yet, so just skip it

            try
            {
                SetQualityWidths(afDataGridView, DefaultQualityColumns);
                ScrollEnded();                      // do our scroll end processing initially

                // fill in the last column
                SetAutoSizeColumn(afDataGridView, Resources.TITLE_Value, DataGridViewAutoSizeColumnMode.Fill);
                SetAutoSizeColumn(afDataGridView, Resources.TITLE_Value, DataGridViewAutoSizeColumnMode.None);

                // allow sorting
                SetSortMode(afDataGridView, DefaultQualityColumns, DataGridViewColumnSortMode.Programmatic);
            }
            catch(Exception) {}
        }
        #endregion

        #region Setup UI
        protected void InitializeCombos()
        {
        }

        /// <summary>
        /// With no attribute, the fields are cleared and locked. The columns are set up and the
        /// grid is built only on the first call with an attribute; later calls just update the name
        /// and field states. The finally block restores the initializing state even on the early
        /// returns.
        /// </summary>
        protected override void FillInFields()
        {             
            try
            {
                SaveInitializingState(true);

                if(AFAttribute == null)
                {
                    ClearFields();
                    return;
                }

                txtAttribute.Text = AFAttribute.Name;

                if(!InitialDisplayCompleted)                // not easy to link to constructor, so check for first work here
                {  
                    DisplayDataColumns();                   // do this after the field exists, since we are going to change it
                    BuildDataGridView();
                    InitialDisplayCompleted = true;
                }

                ResetFieldStates();

                return;
            }
            catch(Exception) {return;}
            finally
            {
                RestoreInitializingState();
            }
        }

        #region "General UI"

        /// <summary>
        /// The grid is stretched down to the status strip. For example, with the strip top at 400,
        /// its top margin 3, the grid top at 100 and its bottom margin 3, the height is 400 - 3 -
        /// 100 - 3 = 294, floored at 0. The width is then matched to the Refresh button.
        /// </summary>
        private void AdjustDataGridViewSize()
        {
            try
            {
                SaveInitializingState(true);

                // adjust the data grid view height
                afDataGridView.Height = Math.Max(0, (statusStrip.Top - statusStrip.Margin.Top) - afDataGridView.Top - afDataGridView.Margin.Bottom);

                // make the DataGridView the same width as the Refresh button
                DrawingHelper.AdjustWidth(afDataGridView, btnRefresh);
            }
            catch(Exception) {return;}
            finally
            {
                RestoreInitializingState();
            }
        }

        private void statusStrip_SizeChanged(object sender, System.EventArgs e)
        {
            // handle a resizing by repositioning everything again
            AdjustDataGridViewSize();
        }

        /// <summary>
        /// Moves made before the window handle exists are ignored; the grid is sized again when
        /// layout runs later.
        /// </summary>
        private void btnRefresh_LocationChanged(object sender, EventArgs e)
        {
            if(!IsHandleCreated)
                return;

           AdjustDataGridViewSize();
        }

        protected override void OnFontChanged(EventArgs e)
        {
            base.OnFontChanged(e);

            try
            {
                // status bar may not pick up font changes for its items, so have to manually do it
                statusStrip.Font = Font;
            }
            catch(Exception) {}
        }

        /// <summary>
        /// Values are saved before the base call, while the page's controls can still be read.
        /// </summary>
        protected override void OnHandleDestroyed(EventArgs e)
        {
            if(mPersistObject != null)
                mPersistObject.Save();                      // save our persisted values if our window is being destroyed

            base.OnHandleDestroyed(e);
        }

        protected override void OnLoad(EventArgs e)
        {
            base.OnLoad(e);

            // The Plot button is handed to the base page only once the page has loaded.
            SetPlotButton(btnPlot);
        }

        protected override void OnSizeChanged(EventArgs e)
        {
            base.OnSizeChanged(e);

            // This is an assignment, not an OR, so a resize before the handle exists sets the flag
            // to false.
            GeneralWorkRequired = IsHandleCreated;        // trigger due to a basic change on the layout
        }

        /// <summary>
        /// The buttons are laid out again from the right only when their text has made them
        /// overlap.
        /// </summary>
        protected override void RefreshButtonTextChanged()
        {
            base.RefreshButtonTextChanged();

            // make sure the refresh and reset buttons remain on the screen and are visible
            try
            {
                var allButtons = new Control[]{btnReset, btnRefresh};
                if(DrawingHelper.OverlappingHorizontalControlsExist(allButtons))     // if they exist
                    DrawingHelper.LayoutFromHorizontalRight(allButtons);
            }
            catch(Exception) {}
        }

        /// <summary>
        /// Layout runs only once a handle exists, auto-layout is on and OnLoad has completed.
        /// Before load completes, the flag is set again so the work is done later. The controls
        /// being moved are hidden during layout and shown again in the finally block.
        /// </summary>
        protected override void DoGeneralWork()
        {
            base.DoGeneralWork();

            if(!IsHandleCreated)        // make sure we shouldn't be allowed to display this yet
                return;

            if(!(AutoLayoutChildren))
                return;

            if(!mOnLoadCompleted)
            {
                GeneralWorkRequired = true; // do this later
                return;
            }

            Control[] allControls = null;
            try
            {
                SaveInitializingState(true);
                SuspendLayout();
                AdjustDataGridViewSize();
           
                // try to hide so it looks smoother
                allControls = new Control[]{labelStartTime, pickerStartTime, labelEndTime, pickerEndTime, 
                                            btnReset, btnRefresh};

                SetVisibility(allControls, false);

                // fixed horizontal size & position for this collection
                var fieldControls = new Control[] {labelStartTime, pickerStartTime, labelEndTime, pickerEndTime};

                int hClientSize = ClientSize.Width;
                // This is the room left of the time-range adjust control. For example, with a
                // client width of 600, the control's left edge at 450 and margins of 3 and 3, it
                // is 444, and min(600, 444) gives 444 as the limit.
                int adjustTimeRangeLeft = afAdjustTimeRange.Left - afAdjustTimeRange.Margin.Left - pickerEndTime.Margin.Right;
                int hSizeMax = Math.Min(hClientSize, Math.Max(0, adjustTimeRangeLeft));

                DrawingHelper.LayoutFixedControlsHorizontally(fieldControls, -1, false, hSizeMax);

                // make buttons fit based on their text size
                RefreshButtonTextChanged();

                // make the following controls all line up along the same left
                AlignLefts(txtAttribute, pickerStartTime, numNumberOfValues);

                // make sure the timestamp show the entire string
                AdjustWidth(pickerStartTime, labelEndTime);

                // keep the end time picker no wider than the start time picker and clear of the time range adjust control
                if(pickerEndTime.Width > pickerStartTime.Width)
                {
                    // The end picker is clamped to the start picker's width, then narrowed further
                    // only if it would still run into the adjust control.
                    pickerEndTime.Width = pickerStartTime.Width;

                    if(pickerEndTime.Right > afAdjustTimeRange.Left)
                        AdjustWidth(pickerEndTime, afAdjustTimeRange);
                }

                return;
            }
            catch(Exception) 
            {
                return;
            }
            finally
            {
                if(allControls != null)
                    SetVisibility(allControls, true);

                RestoreInitializingState();
                ResumeLayout();
            }
        }

        protected override void AdjustTheControlsForLocalizationComplete()
        {
            base.AdjustTheControlsForLocalizationComplete();
            // Localized text can change control sizes, so the layout is redone.
            GeneralWorkRequired = true;
        }
        #endregion
      
        #region "Setup/UI"
        /// <summary>
        /// The time pickers and the count spinner are locked when the page is read-only or security
        /// makes it read-only.
        /// </summary>
        protected void ResetFieldStates()
        {
            bool textReadOnly = ReadOnly || IsSecurityReadOnly;

            SupportsFilter(AFAttribute);

            pickerStartTime.ReadOnly = textReadOnly;
            pickerEndTime.ReadOnly = textReadOnly;
            numNumberOfValues.ReadOnly = textReadOnly;
        }

        /// <summary>
        /// With no attribute, the inputs are locked whatever the read-only settings are.
        /// </summary>
        protected override void ClearFields()
        {
            txtAttribute.Text = string.Empty;
            pickerStartTime.ReadOnly = true;
            pickerEndTime.ReadOnly = true;
            numNumberOfValues.ReadOnly = true;
        }
        #endregion

        #region "Callbacks"
        private void cmbQueryType_SelectionChangeCommitted(object sender, EventArgs e)
        {
            if(!mOnLoadCompleted)
                return;

            ResetFieldStates();
        }

        private void radioEndTime_CheckedChanged(object sender, EventArgs e)
        {
            if(!mOnLoadCompleted)
                return;

            ResetFieldStates();
        }

        private void radioEventCount_CheckedChanged(object sender, EventArgs e)
        {
            if(!mOnLoadCompleted)
                return;

            ResetFieldStates();
        }

        private void btnRefresh_Click(object sender, System.EventArgs e)
        {
            BuildDataGridView();
        }

        private void toolStripRefresh_Click(object sender, System.EventArgs e)
        {
            BuildDataGridView();
        }

        /// <summary>
        /// The persisted count and the spinner go back to the default before the base reset runs.
        /// </summary>
        private void btnReset_Click(object sender, System.EventArgs e)
        {
            if(mPersistObject != null)
                mPersistObject.ResetPage();

            ResetPressed();
        }
        #endregion
        #endregion       
    }
}
