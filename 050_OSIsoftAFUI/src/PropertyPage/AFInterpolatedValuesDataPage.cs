using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.Drawing;
using System.Text;
using System.Windows.Forms;
using System.Windows.Input;
using System.Data;
using OSIsoft.AF.Asset;
using OSIsoft.AF.UI;
using OSIsoft.AF.UI.Properties;
using AFPerformance;
using OSIsoft.AF.Data;
using OSIsoft.AF.Time;
using OSIsoft.AF.UnitsOfMeasure;

namespace OSIsoft.AF.UI.PropertyPage
{
	/// <summary>
	/// Displays an interpolated data table from a supplied AF attribute.
	/// </summary>
	internal class AFInterpolatedValuesDataPage : AFBaseDataPage
    {

        #region Window/Designer Generated Code

        /// <summary>
        /// Construct a new grid view user control.
        /// </summary>
        public AFInterpolatedValuesDataPage()
        {
            // Controls must exist before the grid, interval list and persistence below can
            // reference them.
            InitializeComponent();
            
            // Associate the DGV object.
            SetDataGridView(afDataGridView);

            // Set the default locations in the query interval combo
            List<string> intervals = new List<string>();
            // The first entries are the default and shorthand texts; the rest are built with
            // FormatTimeSpan so they appear in the user's time-span format.
            intervals.Add(mDefaultInterval);
            intervals.Add("30m");
            intervals.Add("1h");
            intervals.Add(UserSettings.FormatTimeSpan(new TimeSpan(1,0,0,0), false));
            intervals.Add(UserSettings.FormatTimeSpan(new TimeSpan(0,8,0,0), false));
            intervals.Add(UserSettings.FormatTimeSpan(new TimeSpan(0,0,30,0), false));
            intervals.Add(UserSettings.FormatTimeSpan(new TimeSpan(0,0,0,10), false));
            afDurationQueryInterval.ContextMenuItems = intervals;
            afDurationQueryInterval.ShowFindButton = true;

            // Associate the find
            afDurationQueryInterval.UseAsAFTimeSpan = true;


            // These handlers resize the grid when the status strip or refresh button moves or
            // resizes.
            statusStrip.SizeChanged += statusStrip_SizeChanged;
            btnRefresh.LocationChanged += btnRefresh_LocationChanged;



            // Initialize the persistance object
            mPersistObject = new AFDataPagePersist(this);

            // Initialize the combo boxes
            InitializeCombos();

            // Next restore the previous values
            if (mPersistObject != null)
            {
                // Restore runs after the interval control is set up, because it writes the saved
                // interval text into that control.
                mPersistObject.Restore();
            }

            // END of initialization ----
            // Wire up the controls that change the time range
            SetTimeControls(pickerStartTime, pickerEndTime);

            // Set the control to associate with the "Enter" key
            SetAcceptButton(btnRefresh);

            // Wire up the status label
            SetStatusLabel(toolStripStatusLabel);

            // Set the filter controls
            SetFilterControls(txtFilter, chkShowFiltered);
            
            // Set the time range adjust control
            SetTimeRangeAdjustCtrl(afAdjustTimeRange);

            // Wire up the attribute browser.
            SetAttributeTextButtonCtrl(txtAttribute);
            
            // Add the trend display capability
            AddTrendDisplay(afDataGridView);
        }

        /// <summary>
        /// Clean up any resources being used.
        /// </summary>
        /// <param name="disposing">True if the object is being disposed, false if from the destructor.</param>
        protected override void Dispose( bool disposing )
        {
            if( disposing )
            {
                try
                {
                    if (components != null)
                    {
                        components.Dispose();
                    }

                    // Free our images.
                    AFBaseDataPage.imageList = null;
                }
                catch (Exception)
                {
                }
            }
            base.Dispose( disposing );
        }

        #endregion Windows/Designer Generated Code


        #region Constants
        /// <summary>
        /// Interpolated the quality type columns to add for this data page.
        /// </summary>
        protected override QualityColumns DefaultQualityColumns
        {
            get { return kInterpolatedQualityColumns; }
        }
        #endregion Constants

        #region Methods


        /// <summary>
        /// Builds a blank DataTable that is use for initial heading display.
        /// </summary>
        /// <returns>Returns a DataTable that is set up to support value.</returns>
        protected DataTable CreateInterpolatedTable()
        {
            DataTable historyTable = null;

            try
            {
                historyTable = new DataTable("Interpolated");
                // The table uses the current culture so the DateTime and string columns follow the
                // user's locale.
                historyTable.Locale = System.Globalization.CultureInfo.CurrentCulture;

                // Fill in the table definition
                AddQuality(historyTable, DefaultQualityColumns);
                // The timestamp and value columns come after the quality columns set by
                // DefaultQualityColumns.
                AddColumn(historyTable, Resources.TITLE_TimeStamp, typeof(DateTime), true);
                AddColumn(historyTable, Resources.TITLE_Value, typeof(string), true);

            }
            catch (Exception)
            {
                historyTable = null;
            }

            return historyTable;
        }

        /// Add a row on to the table
        private void AddInterpolatedRow(DataTable dataTable, AFValue afvalue)
        {
            // A null table is ignored so callers can pass the result of CreateInterpolatedTable,
            // which is null on failure.
            if (dataTable == null)
            {
                return;
            }

            DataRow row = dataTable.NewRow();

            // The timestamp is stored as a local DateTime in a DateTime column so the grid sorts
            // by time, not by text.
            DateTime localTime = afvalue.Timestamp.LocalTime;
            // Store off local time so sorting is correct.
            row[TimeStampIndex(dataTable)] = localTime;

            

            // Set value
            string strValue = Resources.NODE_Empty;
            object val = afvalue.Value;
            string strVal = val as string;

            // Last values has an override
            if (!ReferenceEquals(val, null) && ReferenceEquals(strVal, null))
            {
                object retVal = GetValueDisplay(afvalue, afvalue.Attribute, UOM);
                // When display digits are turned on and allowed for this value type, the
                // attribute's digit count replaces the earlier conversion.
                if (UserSettings.UseDisplayDigits && AFGridViewBase.AllowDisplayDigits(afvalue.ValueType))
                {
                    retVal = afvalue.DisplayValue(afvalue.Attribute.DisplayDigits, null, true);
                }
                strValue = AFValueTypedCell.GetString(retVal);
            }
            else if (! ReferenceEquals(strVal, null))
            {
                strValue = strVal;
            }

            row[ValueIndex(dataTable)] = strValue;
            
            // Set the quality attributes
            SetQuality(row, DefaultQualityColumns, afvalue);

            // Add it to the table
            dataTable.Rows.Add(row);
        }



        /// <summary>
        /// Save off the interpolated parameters that were used to get values.
        /// </summary>
        /// <param name="attribute">Attribute used to get interpolated values.</param>
        /// <param name="interval">Interval used to get interpolated values.</param>
        /// <param name="filterText">Filter string used to get interpolated values.</param>
        /// <param name="includeFilteredValues">Filtered values specification used to get interpolated values.</param>
        /// <param name="uom">UOM used to get interpolated values.</param>
        /// <param name="shiftOn">ShiftOn specification used to get interpolated values.</param>
        private void SetLastInterplotedParamters(AFAttribute attribute,
			                                     AFTimeSpan interval, 
			                                     string filterText, 
			                                     bool includeFilteredValues, 
			                                     UOM uom, 
			                                     bool shiftOn)
        {
            mLastInterpolatedParamters = new InterpolatedParameters();
            mLastInterpolatedParamters.mAttribute = attribute;
            mLastInterpolatedParamters.mInterval = interval;
            mLastInterpolatedParamters.mFilterText = filterText;
            mLastInterpolatedParamters.mIncludeFilteredValues = includeFilteredValues;
            mLastInterpolatedParamters.mUOM = uom;
            mLastInterpolatedParamters.mShiftOn = shiftOn;
        }

        /// <summary>
        /// Returns interpolated values display trace update tag.
        /// </summary>
        /// <returns></returns>
        protected override object GetTrendUpdateTag()
        {
            return mLastInterpolatedParamters;
        }

        /// <summary>Handle a trend update request.
        /// </summary>
        /// <param name="e">The time range updated parameters</param>
        protected override void HandleTrendUpdate(AFTrendPage.AFTrendTrace.TimeRangeUpdatedArgs e)
        {
            // Base handling runs first, before any of the early returns below.
            base.HandleTrendUpdate(e);

            if (ReferenceEquals(e, null))
            {
                return;
            }

            if (ReferenceEquals(e.Trace, null))
            {
                return;
            }

            // The tag is the InterpolatedParameters stashed by GetInterpolatedValues, so a trend
            // update reuses the interval, filter, UOM and shift settings of the last load and only
            // the time range changes.
            InterpolatedParameters parameters = e.Trace.TrendUpdateTag as InterpolatedParameters;
            // Traces without that tag, or whose stored attribute is no longer valid, are left
            // untouched.
            if (ReferenceEquals(parameters, null) || !AFValid(parameters.mAttribute))
            {
                return;
            }

            try
            {
                string status = string.Empty;
                // The status is cleared before the query so a failure does not leave an older
                // message on the trace.
                e.Trace.UpdateStatusMessage = status;
                AFValues values = GetTheInterpolatedValues(parameters.mAttribute, e.TimeRange, parameters.mInterval, parameters.mFilterText, parameters.mIncludeFilteredValues, parameters.mUOM, parameters.mShiftOn, out status);
                e.Trace.UpdateStatusMessage = status;
                
                // The trace is only updated, and e.Update only set, when at least one value came
                // back; an empty result keeps the trace as it was.
                if (!ReferenceEquals(values, null) && values.Count > 0)
                {
                    e.Trace.SetAFValues(values);
                    // The new time range is applied after the values so the trace shows the range
                    // those values were read for.
                    e.Trace.SetTimeRange(e.TimeRange);
                    e.Update = true;
                }
            }
            catch (Exception ex)
            {
                // On a background thread we just write this in the status area
                e.Trace.UpdateStatusMessage = ex.Message;
            }
        }


        /// <summary>
        /// Get the interpolated values from the attribute.
        /// </summary>
        private AFValues GetInterpolatedValues(AFAttribute attribute)
        {
            if (!AFValid(attribute))
            {
                return null;
            }

            string statusMessage = string.Empty;
            try
            {
                // Save off the last interpolated parameters so that they are available to the Trend subsystem.
                // (Trend will call us back though a background thread with updated time ranges, and they will need
                // all of the other parameters.)
                SetLastInterplotedParamters(attribute, this.Interval, FilterText, IncludeFilteredValues, this.UOM, this.ShiftOn);

                // Now get the values
                RawAFValues = GetTheInterpolatedValues(attribute, this.TimeRange, this.Interval, FilterText, IncludeFilteredValues, this.UOM, this.ShiftOn, out statusMessage);

                DisplayStatusMethod(statusMessage);
            }
            catch (Exception e)
            {
                DisplayStatusMethod(e.Message);
                // The message is shown in the status area before the exception is passed on to the
                // caller.
                throw e;
            }

            return RawAFValues;
        }   

        /// <summary>
        /// Static function to actually retrieve interpolated values.  Used by interpolated traces.
        /// </summary>
        /// <param name="attribute">Attribute to retrieve interpolated values for.</param>
        /// <param name="timeRange">TimeRange used to retrieve interpolated values.</param>
        /// <param name="interval">Interval used to retrieve interpolated values.</param>
        /// <param name="filterText">Filter string used to retrieve interpolated values.</param>
        /// <param name="includeFilteredValues">Filtered values specification used to retrieve interpolated values.</param>
        /// <param name="uom">UOM used to retrieve interpolated values.</param>
        /// <param name="shiftOn">ShiftOn specification used to retrieve interpolated values.</param>
        /// <param name="statusMessage">Status message that is retrieved.</param>
        /// <returns></returns>
        internal static AFValues GetTheInterpolatedValues(AFAttribute attribute, 
                                                          AFTimeRange timeRange,
                                                          AFTimeSpan interval,
                                                          string filterText,
                                                          bool includeFilteredValues,
			                                              UOM uom,
			                                              bool shiftOn,
                                                          out string statusMessage)
        {
            // statusMessage is cleared first so every return path, including the early null ones,
            // leaves it set.
            statusMessage = string.Empty;
            if (!AFValid(attribute))
            {
                return null;
            }

            // The UOM is replaced by one compatible with the attribute before either retrieval
            // path uses it.
            uom = GetCompatibleUOM(attribute, uom);

            // Update the data from the server.
            AFData afData = attribute.Data;

            bool isSupportsGetValues = AFBaseDataPage.SupportsGetValues(attribute);
            bool isSupportsInterpolatedData = AFBaseDataPage.SupportsInterpolatedData(attribute);
            // An attribute that cannot return values at all gets a status message and a null
            // result rather than an exception.
            if (!isSupportsGetValues)
            {
                // The attribute does not support retrieving values at all.
                statusMessage = Resources.MSG_AttributeDoesNotSupportInterpolated;
                return null;
            }

            AFValues values = null;
            try
            {
                // Determine time before call
                Stopwatch sw = new Stopwatch();
                sw.Start();

                string msg = Resources.MSG_ValuesReturned;
                // Interpolation is used only when the attribute supports it, has a data object and
                // shift is off; in every other case the GetValues path runs, since
                // isSupportsGetValues is already known to be true here.
                if (isSupportsInterpolatedData && !ReferenceEquals(afData, null) && !shiftOn)
                {
                    values = afData.InterpolatedValues(timeRange, interval, uom, filterText, includeFilteredValues);
                }
                else if (isSupportsGetValues)
                {
                    int numEvents = 1;
                    AFTimeRange getTimeRange = timeRange;
                    try
                    {
                        // If the interval cannot produce times for this range, or produces none so
                        // that indexing below fails, the catch turns that into the single
                        // invalid-interval error.
                        IList<AFTime> times = interval.GetIntervalTimes(timeRange);
                        numEvents = times.Count;

                        // Determine which direction interval is in and reset timeRange start and end times accordingly
                        bool isIntervalNegative = interval.IsNegative;
                        bool isTimeNegative = timeRange.Span.TotalSeconds < 0;
                        // True when exactly one of the interval and the range runs backwards, i.e.
                        // they point in opposite directions.
                        if ((isIntervalNegative && !isTimeNegative) || (!isIntervalNegative && isTimeNegative))
                        {
                            // Opposite directions: the range is rebuilt from the first interval
                            // time to the original end time.
                            AFTime firstTime = times[0];
                            getTimeRange = new AFTimeRange(firstTime, timeRange.EndTime);
                        }
                        else
                        {
                            // Same direction: the range keeps its start and is cut off at the last
                            // interval time, so no values are requested past the final sample
                            // point.
                            AFTime lastTime = times[numEvents - 1];
                            getTimeRange = new AFTimeRange(timeRange.StartTime, lastTime);
                        }
                    }
                    catch
                    {
                        throw new Exception(Resources.ERR_InvalidInterval);
                    }

                    msg = Resources.MSG_ValuesReturnedUsingGetValues;
                    // The request count is the number of interval times, passed negated; msg
                    // switches so the status line says GetValues was used instead of
                    // interpolation.
                    values = attribute.GetValues(getTimeRange, -numEvents, uom);
                }

                // Determine time after call
                TimeSpan durationElapsedSpan = sw.Elapsed;
                int numValues = (values != null) ? values.Count : 0;
                // The format receives the value count and the elapsed seconds; a null result is
                // reported as 0 values.
                statusMessage = string.Format(msg, numValues, durationElapsedSpan.TotalSeconds);
            }
            catch (Exception e)
            {
                throw e;
            }

            return values;
        }

        /// <summary>
        /// Add a number of events into the historyTable.
        /// </summary>
        private void AddInterpolatedRows(DataTable dataTable, AFValues afvalues)
        {
            // Null or empty value sets add nothing and send no change notification.
            if (dataTable == null || ReferenceEquals(afvalues, null) || afvalues.Count <= 0)
            {
                return;
            }

            MyPerformance perf = new MyPerformance();
            perf.DisplayDebugText = true;

            perf.MarkStart("AddInterpolatedRows");
            int counter = 0;
            try
            {
                // Rows are added in batches; BeginLoadData and EndLoadData bracket each batch so
                // every page is handed over in a consistent state.
                dataTable.BeginLoadData();

                foreach (AFValue value in afvalues)
                {
                    // Cancellation is checked before and after each row so a new request stops the
                    // fill quickly; the finally block still ends the load.
                    if (CancellationPending)
                    {
                        return;
                    }
                    // Null entries are skipped and do not count towards the page size.
                    if (value == null)
                    {
                        continue;
                    }

                    // Do not need to invoke, this is on a background thread
                    AddInterpolatedRow(dataTable, value);

                    ++counter;
                    if (CancellationPending)
                    {
                        return;
                    }

                    // Every PagingCount rows the partial table is handed to the grid with the
                    // paging flag set, then loading resumes with the counter back at zero.
                    if (counter >= PagingCount)
                    {
                        dataTable.EndLoadData();
                        CallGetDataChange(dataTable, true);
                        dataTable.BeginLoadData();

                        counter = 0;
                        perf.MarkEnd();
                        perf.MarkStart("Next iteration");
                    }
                }
            }
            finally
            {
                dataTable.EndLoadData();
            }

            // After cancellation the final, complete-table notification is never sent.
            if (CancellationPending)
            {
                return;
            }

            // Fill in the data from the data table.
            CallGetDataChange(dataTable, false);
        }

        /// <summary>
        /// The trace name.
        /// </summary>
        protected override string TraceIdentity
        {
            get
            {
                return Resources.TRACE_InterpolatedValues;
            }
        }

        /// <summary>
        /// Create the dest data table.
        /// </summary>
        protected override DataTable CreateTable()
        {
            return CreateInterpolatedTable();
        }

        /// <summary>
        /// Get values for a certain AFAttribute.
        /// </summary>
        protected override object GetValues(AFAttribute attribute)
        {
            return GetInterpolatedValues(attribute);
        }

        /// <summary>
        /// Add rows into dataTable.
        /// </summary>
        protected override void AddTheRows(DataTable dataTable, object values)
        {
            AFValues afValues = values as AFValues;
            if (afValues != null)
            {
                AddInterpolatedRows(dataTable, afValues);
            }
        }
        #endregion Methods

        #region Properties
        /// <summary>
        /// Obtain the FilterText based upon the current Filter text value.
        /// </summary>
        protected override string FilterText
        {
            get
            {
                return txtFilter.Text;
            }
        }

        /// <summary>
        /// Obtain the current time range from the interface.
        /// </summary>
        protected override AFTimeRange TimeRange
        {
            get
            {
                AFTimeRange timeRange = new AFTimeRange(this.StartTime, this.EndTime);
                return timeRange;
            }
        }

        /// <summary>
        /// Obtain the interval.
        /// </summary>
        protected override AFTimeSpan Interval
        {
            get
            {
                return GetInterval();
            }
        }

        private delegate AFTimeSpan GetIntervalDelegate();

        private AFTimeSpan GetInterval()
        {
            // Interval can be read from a background thread during loading and trend updates, so
            // the read is marshalled onto the UI thread that owns the control.
            if (InvokeRequired)
            {
                GetIntervalDelegate delg = new GetIntervalDelegate(GetInterval);
                return (AFTimeSpan)Invoke(delg);
            }

            Debug.Assert(afDurationQueryInterval != null);

            return afDurationQueryInterval.AFTimeSpan;
        }

        /// <summary>
        /// Return the value of the Include Filtered values flag.
        /// </summary>
        protected override bool IncludeFilteredValues
        {
            get
            {
                return chkShowFiltered.Checked;
            }
        }

        #endregion Properties

        #region Utility Methods
        /// <summary>
        /// Called once the scroll has ended and we can update the display if needed.
        /// </summary>
        protected override void ScrollEnded()
        {
            // Only the displayed cells are measured, so sizing cost depends on the visible rows
            // rather than the whole table.
            AutoSizeTheColumn(afDataGridView, Resources.TITLE_TimeStamp, DataGridViewAutoSizeColumnMode.DisplayedCells);
        }

        protected override void TableLoaded()
        {
            base.TableLoaded();
            if (ReferenceEquals(afDataGridView, null))
            {
                return;
            }
            try
            {
                // Quality widths, timestamp sizing and sort mode are applied once the table is
                // loaded, when the columns exist.
                this.SetQualityWidths(afDataGridView, DefaultQualityColumns);

                ScrollEnded();

                // See if the fill of the other columns is needed.
                SetAutoSizeColumn(afDataGridView, Resources.TITLE_Value, DataGridViewAutoSizeColumnMode.Fill);
                SetAutoSizeColumn(afDataGridView, Resources.TITLE_Value, DataGridViewAutoSizeColumnMode.None);

                // Set the sort-ability.
                SetSortMode(afDataGridView, DefaultQualityColumns, DataGridViewColumnSortMode.Programmatic);
            }
            catch (Exception)
            {
            }
        }
        /// <summary>
        /// Initialize the various interface combo boxes.
        /// </summary>
        protected void InitializeCombos()
        {

        }

        /// <summary>
        /// Fills in the attribute and time range fields
        /// </summary>
        protected override void FillInFields()
        {
            try
            {
                // Turn on initializing code.
                SaveInitializingState(true);

                // With no attribute the fields are cleared and left read-only; the finally block
                // still restores the initializing state.
                if (AFAttribute == null)
                {
                    ClearFields();
                    return;
                }

                txtAttribute.Text = this.AFAttribute.Name;

                // If this is hte first time we have diaplyed the attribute then we need
                // to display the columns properly and re-fill the grid.
                if (! InitialDisplayCompleted)
                {
                    DisplayDataColumns();
                    BuildDataGridView();

                    // This flag indicates that the user has named a different attribute and we have taken
                    // the step of changing the display to match with the new parameters.
                    InitialDisplayCompleted = true;
                }

                // Set the field states.
                ResetFieldStates();

            }
            catch (Exception)
            {
            }
            finally
            {
                this.RestoreInitializingState();
            }
        }

        /// <summary>
        /// Initialize/Adjust the width of the data grid view to the overall user control.
        /// </summary>
        private void AdjustDataGridViewSize()
        {

            try
            {
                this.SaveInitializingState(true);

                // Set the heights
                this.afDataGridView.Height = Math.Max(0, (this.statusStrip.Top - this.statusStrip.Margin.Top) - this.afDataGridView.Top - this.afDataGridView.Margin.Bottom);

                // Adjust the width of the datagridview.
                DrawingHelper.AdjustWidth(this.afDataGridView, this.btnRefresh);
            }
            catch (Exception)
            {
            }
            finally
            {
                this.RestoreInitializingState();
            }
        }
        /// <summary>
        /// Called when the size of the status strip has changed and need to adjust the DataGridXML size.
        /// </summary>

        private void statusStrip_SizeChanged(object sender, EventArgs e)
        {
            this.AdjustDataGridViewSize();
        }

        /// <summary>
        /// Called any time the location of the refresh button has changed and we need to adjust our
        /// sizing based upon the button widths.
        /// </summary>
        private void btnRefresh_LocationChanged(object sender, EventArgs e)
        {
            // Layout is skipped until the handle exists, because the designer moves the button
            // before the page is shown.
            if (!IsHandleCreated)
            {
                return;
            }
            this.AdjustDataGridViewSize();
        }

        #endregion Utility Methods

        #region Event Overrides

        /// <summary>
        /// Called when the font has changed for this control.
        /// </summary>
        /// <param name="e">Arguments for the font changed.</param>
        protected override void OnFontChanged(EventArgs e)
        {
            base.OnFontChanged(e);
            try
            {
                statusStrip.Font = this.Font;
            }
            catch (Exception)
            {
            }
        }

        /// <summary>
        /// Called when the window is being destroyed.
        /// </summary>
        protected override void OnHandleDestroyed(EventArgs e)
        {
            // Save the time fields.
            if (mPersistObject != null)
            {
                // The filter, interval and checkbox are saved when the window handle goes away,
                // under the page's Name, and read back by Restore in the constructor.
                mPersistObject.Save();
            }

            base.OnHandleDestroyed(e);
        }
        #endregion

        #region Event Overrides --- Added for CR 164343 - Keyboard accelerated controls to change trend time. 

        /// <summary>
        /// Called when the control is loading at runtime
        /// </summary>
        protected override void OnLoad(EventArgs e)
        {
            base.OnLoad(e);
            SetPlotButton(btnPlot);
        }
        #endregion Event Overrides --- Added for CR 164343 - Keyboard accelerated controls to change trend time. 

        #region Event Overrides



        /// <summary>
        /// Called with the size has changed for this control.
        /// </summary>
        /// <param name="e">Arguments for the size changed.</param>
        protected override void OnSizeChanged(EventArgs e)
        {
            base.OnSizeChanged(e);

            // Perform general work
            GeneralWorkRequired = IsHandleCreated;
        }

        /// <summary>
        /// Called when the refresh button text/width might have been changed.
        /// </summary>
        protected override void RefreshButtonTextChanged()
        {
            base.RefreshButtonTextChanged();

            try
            {
                Control[] lowerControls = new Control[] { btnReset, btnRefresh };

                // If the reset/refresh controls have overlap, then relayout those controls starting from the right.
                if (DrawingHelper.OverlappingHorizontalControlsExist(lowerControls))
                {
                    DrawingHelper.LayoutFromHorizontalRight(lowerControls);
                }  
            }
            catch (Exception)
            {
            }
        }

        /// <summary>
        /// Perform grunt work that is required after the form has been built and
        /// the main window is resized or localized.
        /// </summary>
        protected override void DoGeneralWork()
        {
            // Perform the base processing first.
            base.DoGeneralWork();

            if (!IsHandleCreated)
            {
                return;
            }

            if (! AutoLayoutChildren)
            {
                return;
            }

            // Before load completes the work is deferred by leaving GeneralWorkRequired set, so it
            // runs again later.
            if (!mOnLoadCompleted)
            {
                this.GeneralWorkRequired = true;
                return;
            }

            // The controls we are interested in to do layout.
            Control[] controls = null;
			
            try
            {
                // We are going to be restoring controls.
                SaveInitializingState(true);

                this.SuspendLayout();

                AdjustDataGridViewSize();

                // These set of controls are layed out in a row.
                controls = new Control[] { labelStartTime, pickerStartTime, labelEndTime, pickerEndTime, btnReset, btnRefresh };

                // Set the space available in the window to lay out the controls fillowing the possibility of the async trend buttons being on the right.
                SetVisibility(controls, false);

                Control[] topControls = new Control[] { labelStartTime, pickerStartTime, labelEndTime, pickerEndTime };
                int fixedStart = this.labelStartTime.Left;
                int fixedEnd = this.ClientSize.Width;

                // The right edge for the time row stops before the time-range adjust control,
                // clamped to between zero and the client width.
                int fixedEndAdjust = (this.afAdjustTimeRange.Left - this.afAdjustTimeRange.Margin.Left) - this.pickerEndTime.Margin.Right;
                int fixedUseForMaxRight = Math.Min(fixedEnd, Math.Max(0, fixedEndAdjust));

                    DrawingHelper.LayoutFixedControlsHorizontally(topControls, -1, false, fixedUseForMaxRight);

                // Now account for the buttons which move around at the same time that other controls move.
                RefreshButtonTextChanged();

                // Align the filter control to the right of the check button.
                fixedStart = (this.chkShowFiltered.Left - this.chkShowFiltered.Margin.Left)-this.txtFilter.Margin.Right;
                // The filter box is only narrowed when it would reach the checkbox, and never
                // below the minimum control width.
                if (this.txtFilter.Right > fixedStart)
                {
                    this.txtFilter.Width = Math.Max(fixedStart - this.txtFilter.Left, DrawingHelper.MinimumControlWidth);
                }

                // Align the left of the controls that are in one column.
                // Align the attribute/time pickers to the same column
                AlignLefts(new Control[] { txtAttribute, pickerStartTime, afDurationQueryInterval, txtFilter });

                // Set the width between the two columns.
                AdjustWidth(pickerStartTime, labelEndTime);
                AdjustWidth(txtFilter, chkShowFiltered);

                // Adjust the width of the end-time picker if it is wider than the start time - but don't allow it to overlap the
                // asnc trend bot (time range adjust control.)
                if (pickerEndTime.Width > pickerStartTime.Width)
                {
                    pickerEndTime.Width = pickerStartTime.Width;
                    if (pickerEndTime.Right > this.afAdjustTimeRange.Left)
                    {
                        // Adjust the start time picker so tha they end at the same place.
                        AdjustWidth(pickerEndTime, this.afAdjustTimeRange);
                    }
                }
            }
            catch (Exception)
            {
            }
            finally
            {
                if (controls != null)
                {
                    // Now display the controls
                    AFBaseDataPage.SetVisibility(controls, true);
                }

                this.RestoreInitializingState();
                this.ResumeLayout();
            }
        }

        /// <summary>
        /// This function is called when the "localization" of the strings has been completed
        /// to allow re-sizing of the controls.  In addition much of the constructor is required
        /// for the lauguage aligning to take place.
        /// </summary>
        protected override void AdjustTheControlsForLocalizationComplete()
        {
            base.AdjustTheControlsForLocalizationComplete();

            // We want to perform a general work during the adjust controls.
            this.GeneralWorkRequired = true;
        }
        #endregion Event Overrides

        #region Methods




        /// <summary>
        /// The default set of field state conditions.
        /// <remarks>
        /// This is called only after the attribute has been set.
        /// </remarks>
        /// </summary>
        protected void ResetFieldStates()
        {
            // Filter controls are also locked when the attribute does not support filtering; time
            // and interval controls follow only the read-only and security state.
            bool readOnly = this.ReadOnly || this.IsSecurityReadOnly;
            bool isSupported = SupportsFilter(AFAttribute);

            this.chkShowFiltered.ReadOnly = readOnly || !isSupported;
            this.txtFilter.ReadOnly = readOnly || !isSupported;
            this.pickerStartTime.ReadOnly = readOnly;
            this.pickerEndTime.ReadOnly = readOnly;
            this.afDurationQueryInterval.ReadOnly = readOnly;

        }

        /// <summary>
        /// Clear out the fields in this window.
        /// </summary>
        protected override void ClearFields()
        {
            txtAttribute.Text = string.Empty;

            // Set the time range and filter fields to read only.
            this.chkShowFiltered.ReadOnly = true;
            this.txtFilter.ReadOnly = true;
            this.pickerStartTime.ReadOnly = true;
            this.pickerEndTime.ReadOnly = true;
            this.afDurationQueryInterval.ReadOnly = true;
        }

        #endregion


        #region Event Handlers

        /// <summary>
        /// Called when the text of the queryInterval has changed.
        /// </summary>
        /// <param name="sender">The queryInterval text that caused the call.</param>
        /// <param name="e">Arguments associated with the action.</param>
        private void cmbQueryType_SelectionChangeCommitted(object sender, EventArgs e)
        {
            // Ignore these messages during initialization.
            if (!mOnLoadCompleted)
            {
                return;
            }
            ResetFieldStates();
        }


        /// <summary>
        /// Called when the end time option has changed.
        /// </summary>
        /// <param name="sender">The radio end time button that was pressed.</param>
        /// <param name="e">Argument information.</param>
        private void radioEndTime_CheckedChanged(object sender, EventArgs e)
        {
            // Ignore these messages during initialization.
            if (!mOnLoadCompleted)
            {
                return;
            }
            ResetFieldStates();

        }

        /// <summary>
        /// Called when the event count option has changed.
        /// </summary>
        /// <param name="sender">The radio button for event count.</param>
        /// <param name="e">Argument information.</param>
        private void radioEventCount_CheckedChanged(object sender, EventArgs e)
        {
            // Ignore these messages during initialization.
            if (!mOnLoadCompleted)
            {
                return;
            }
            ResetFieldStates();
        }

        /// <summary>
        /// Called when the refresh button is pressed on the data page.
        /// </summary>
        /// <param name="sender">The refresh button that was pressed.</param>
        /// <param name="e">The arguments for the invocation.</param>
        private void btnRefresh_Click(object sender, EventArgs e)
        {
            this.BuildDataGridView();
        }

        /// <summary>
        /// A refresh was issued from the context menu.
        /// </summary>
        private void toolStripRefresh_Click(object sender, EventArgs e)
        {
            this.BuildDataGridView();
        }

        /// <summary>
        /// Called when the reset button has been pressed.
        /// </summary>
        /// <param name="sender">The reset button that was pressed.</param>
        /// <param name="e">Event arguments associated with the pressing of this button.</param>
        private void btnReset_Click(object sender, EventArgs e)
        {
            // Restore off of our default.
            if (mPersistObject != null)
            {
                // The persisted defaults are written into the controls first, then the base reset
                // runs.
                mPersistObject.ResetPage();
            }

            // Set all of the values back to their defaults.
            ResetPressed();
        }
        /// <summary>
        /// Components
        /// </summary>
        private System.ComponentModel.IContainer components;

        /// <summary>
        /// The grid view of the data results.
        /// </summary>
        private AFDataGridView afDataGridView;

        /// <summary>
        /// Code to generate the designer components.
        /// </summary>
        private void InitializeComponent()
        {
            this.components = new System.ComponentModel.Container();
            System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(AFInterpolatedValuesDataPage));
            this.afDataGridView = new OSIsoft.AF.UI.AFDataGridView();
            this.labelAttribute = new OSIsoft.AF.UI.AFLabel();
            this.txtAttribute = new OSIsoft.AF.UI.AFTextButtonCtrl();
            this.labelStartTime = new OSIsoft.AF.UI.AFLabel();
            this.pickerStartTime = new OSIsoft.AF.UI.AFDateTimePickerCtrl();
            this.pickerEndTime = new OSIsoft.AF.UI.AFDateTimePickerCtrl();
            this.labelFilter = new OSIsoft.AF.UI.AFLabel();
            this.txtFilter = new OSIsoft.AF.UI.AFTextBoxCtrl();
            this.labelInterval = new OSIsoft.AF.UI.AFLabel();
            this.afDurationQueryInterval = new OSIsoft.AF.UI.AFDurationQueryCtrl();
            this.btnRefresh = new OSIsoft.AF.UI.AFButton();
            this.statusStrip = new System.Windows.Forms.StatusStrip();
            this.toolStripStatusLabel = new System.Windows.Forms.ToolStripStatusLabel();
            this.labelEndTime = new OSIsoft.AF.UI.AFLabel();
            this.btnReset = new OSIsoft.AF.UI.AFButton();
            this.chkShowFiltered = new OSIsoft.AF.UI.AFCheckBox();
            this.btnPlot = new OSIsoft.AF.UI.AFButton();
            this.afAdjustTimeRange = new OSIsoft.AF.UI.AFTimeRangeAdjustCtrl();
            ((System.ComponentModel.ISupportInitialize)(this.afDataGridView)).BeginInit();
            this.statusStrip.SuspendLayout();
            this.SuspendLayout();
            // 
            // afDataGridView
            // 
            this.afDataGridView.AllowUserToAddRows = false;
            this.afDataGridView.AllowUserToDeleteRows = false;
            this.afDataGridView.AllowUserToResizeRows = false;
            resources.ApplyResources(this.afDataGridView, "afDataGridView");
            this.afDataGridView.ColumnHeadersHeightSizeMode = System.Windows.Forms.DataGridViewColumnHeadersHeightSizeMode.AutoSize;
            this.afDataGridView.Name = "afDataGridView";
            this.afDataGridView.ReadOnly = true;
            this.afDataGridView.RowHeadersWidthSizeMode = System.Windows.Forms.DataGridViewRowHeadersWidthSizeMode.DisableResizing;
            this.afDataGridView.SelectionMode = System.Windows.Forms.DataGridViewSelectionMode.FullRowSelect;
            // 
            // labelAttribute
            // 
            resources.ApplyResources(this.labelAttribute, "labelAttribute");
            this.labelAttribute.BackColor = System.Drawing.Color.Transparent;
            this.labelAttribute.Name = "labelAttribute";
            // 
            // txtAttribute
            // 
            resources.ApplyResources(this.txtAttribute, "txtAttribute");
            this.txtAttribute.AutoValidate = System.Windows.Forms.AutoValidate.EnablePreventFocusChange;
            this.txtAttribute.Name = "txtAttribute";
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
            // labelFilter
            // 
            resources.ApplyResources(this.labelFilter, "labelFilter");
            this.labelFilter.BackColor = System.Drawing.Color.Transparent;
            this.labelFilter.Name = "labelFilter";
            // 
            // txtFilter
            // 
            resources.ApplyResources(this.txtFilter, "txtFilter");
            this.txtFilter.Name = "txtFilter";
            // 
            // labelInterval
            // 
            resources.ApplyResources(this.labelInterval, "labelInterval");
            this.labelInterval.BackColor = System.Drawing.Color.Transparent;
            this.labelInterval.Name = "labelInterval";
            // 
            // afDurationQueryInterval
            // 
            resources.ApplyResources(this.afDurationQueryInterval, "afDurationQueryInterval");
            this.afDurationQueryInterval.AutoValidate = System.Windows.Forms.AutoValidate.EnablePreventFocusChange;
            this.afDurationQueryInterval.Name = "afDurationQueryInterval";
            this.afDurationQueryInterval.ShowFindButton = true;
            // 
            // btnRefresh
            // 
            resources.ApplyResources(this.btnRefresh, "btnRefresh");
            this.btnRefresh.Name = "btnRefresh";
            this.btnRefresh.UseVisualStyleBackColor = true;
            this.btnRefresh.Click += new System.EventHandler(this.btnRefresh_Click);
            // 
            // statusStrip
            // 
            this.statusStrip.Items.AddRange(new System.Windows.Forms.ToolStripItem[] {
            this.toolStripStatusLabel});
            this.statusStrip.LayoutStyle = System.Windows.Forms.ToolStripLayoutStyle.Flow;
            resources.ApplyResources(this.statusStrip, "statusStrip");
            this.statusStrip.Name = "statusStrip";
            this.statusStrip.SizingGrip = false;
            // 
            // toolStripStatusLabel
            // 
            this.toolStripStatusLabel.Name = "toolStripStatusLabel";
            resources.ApplyResources(this.toolStripStatusLabel, "toolStripStatusLabel");
            this.toolStripStatusLabel.Spring = true;
            // 
            // labelEndTime
            // 
            resources.ApplyResources(this.labelEndTime, "labelEndTime");
            this.labelEndTime.BackColor = System.Drawing.Color.Transparent;
            this.labelEndTime.Name = "labelEndTime";
            // 
            // btnReset
            // 
            resources.ApplyResources(this.btnReset, "btnReset");
            this.btnReset.Name = "btnReset";
            this.btnReset.UseVisualStyleBackColor = true;
            this.btnReset.Click += new System.EventHandler(this.btnReset_Click);
            // 
            // chkShowFiltered
            // 
            resources.ApplyResources(this.chkShowFiltered, "chkShowFiltered");
            this.chkShowFiltered.Name = "chkShowFiltered";
            this.chkShowFiltered.UseVisualStyleBackColor = true;
            // 
            // btnPlot
            // 
            resources.ApplyResources(this.btnPlot, "btnPlot");
            this.btnPlot.Name = "btnPlot";
            this.btnPlot.UseVisualStyleBackColor = true;
            // 
            // afAdjustTimeRange
            // 
            resources.ApplyResources(this.afAdjustTimeRange, "afAdjustTimeRange");
            this.afAdjustTimeRange.Name = "afAdjustTimeRange";
            // 
            // AFInterpolatedValuesDataPage
            // 
            resources.ApplyResources(this, "$this");
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.BackColor = System.Drawing.Color.Transparent;
            this.Controls.Add(this.afAdjustTimeRange);
            this.Controls.Add(this.btnPlot);
            this.Controls.Add(this.chkShowFiltered);
            this.Controls.Add(this.btnReset);
            this.Controls.Add(this.labelEndTime);
            this.Controls.Add(this.statusStrip);
            this.Controls.Add(this.btnRefresh);
            this.Controls.Add(this.afDurationQueryInterval);
            this.Controls.Add(this.labelInterval);
            this.Controls.Add(this.labelFilter);
            this.Controls.Add(this.txtFilter);
            this.Controls.Add(this.pickerEndTime);
            this.Controls.Add(this.pickerStartTime);
            this.Controls.Add(this.labelStartTime);
            this.Controls.Add(this.txtAttribute);
            this.Controls.Add(this.labelAttribute);
            this.Controls.Add(this.afDataGridView);
            this.Name = "AFInterpolatedValuesDataPage";
            ((System.ComponentModel.ISupportInitialize)(this.afDataGridView)).EndInit();
            this.statusStrip.ResumeLayout(false);
            this.statusStrip.PerformLayout();
            this.ResumeLayout(false);
            this.PerformLayout();

        }
        #endregion

        #region Interpolated Data class for Trend
        /// <summary>
        /// This private class is used to save off a set of interpolated parameters -- it is exported
        /// to the AFTrendPage class within Trend display.  This class will never be seen in public 
        /// documentation.
        /// </summary>
        internal class InterpolatedParameters
        {
            public AFAttribute mAttribute;
            public AFTimeSpan mInterval;
            public string mFilterText;
            public bool mIncludeFilteredValues;
            public UOM mUOM;
            public bool mShiftOn;
        }
        #endregion

        #region Persisted Fields

        internal class AFDataPagePersist
        {
            /// <summary>
            /// Construst object.
            /// </summary>
            /// <param name="page"></param>
            public AFDataPagePersist(AFInterpolatedValuesDataPage page)
            {
                mPage = page;
            }

            /// <summary>
            /// Save off the interpolated page.
            /// </summary>
            public void Save()
            {
                if (mPage == null)
                {
                    return;
                }

                try
                {
                    GatherPageValues();
                    UserSettings.SaveClass(mPage.Name, this);
                }
                catch (Exception)
                {
                }
            }

            /// <summary>
            /// Restore the interpolated page.
            /// </summary>
            public void Restore()
            {
                if (mPage == null)
                {
                    return;
                }

                try
                {
                    // Defaults are set first so any field missing from the saved settings keeps
                    // its default value.
                    InitializeDefaultValues();
                    UserSettings.RestoreClass(mPage.Name, GetType(), this, true);
                    // The restored values are pushed into the controls inside an initializing
                    // state so the changes are not treated as user edits.
                    InitializePage();
                }
                catch (Exception)
                {
                }
            }

            /// <summary>
            /// Reset the interpolated page.
            /// </summary>
            public void ResetPage()
            {
                // Add back in the default values
                InitializeDefaultValues();

                // Reset the page to these defaults.
                InitializePage();
            }

            /// <summary>
            /// Initialize the default values for a reset of the interpolated page.
            /// </summary>
            private void InitializeDefaultValues()
            {
                if (mPage == null)
                {
                    return;
                }

                mTextFilter = string.Empty;
                // Reset and missing saved settings fall back to a five minute interval, an empty
                // filter and filtered values hidden.
                mDurationQueryInterval = "5m";
                mShowFiltered = false;
            }

            /// <summary>
            /// Get the page values.
            /// </summary>
            private void GatherPageValues()
            {
                if (mPage == null)
                {
                    return;
                }

                // Gather off the values.
                mTextFilter = mPage.txtFilter.Text;
                mDurationQueryInterval = mPage.afDurationQueryInterval.Text;
                mShowFiltered = mPage.chkShowFiltered.Checked;
            }

            /// <summary>
            /// Set the page values.
            /// </summary>
            private void InitializePage()
            {
                if (mPage == null)
                {
                    return;
                }

                try
                {
                    mPage.SaveInitializingState(true);
                    mPage.txtFilter.Text = mTextFilter;
                    mPage.afDurationQueryInterval.InitializeObject(mDurationQueryInterval);
                    mPage.chkShowFiltered.Checked = mShowFiltered;

                }
                catch (Exception)
                {
                }
                finally
                {
                    mPage.RestoreInitializingState();
                }
            }

            /// <summary>
            /// Member variables use to restore the definition of the page.
            /// </summary>
            [NonSerialized]
            AFInterpolatedValuesDataPage mPage;
            string mTextFilter;
            string mDurationQueryInterval;
            bool mShowFiltered;
        }
        #endregion

        #region Member Variable Declarations
        /// <summary>
        /// Object used to save and restore the page settings.
        /// </summary>
        private AFDataPagePersist mPersistObject;

        /// <summary>
        /// Ensure that the interpolated columns have the proper property setting.
        /// </summary>
        const QualityColumns kInterpolatedQualityColumns = QualityColumns.Quality | QualityColumns.Questionable;

        /// <summary>
        /// Stashed parameters used to get the last set of interpolated values.  This is used by the Trend subsystem.
        /// </summary>
        InterpolatedParameters mLastInterpolatedParamters;


        /// <summary>
        /// Member variable for the label for the attribute.
        /// </summary>
        private AFLabel labelAttribute;

        /// <summary>
        /// Member variable for the attribute text box.
        /// </summary>
        private AFTextButtonCtrl txtAttribute;
        private AFLabel labelStartTime;
        private AFDateTimePickerCtrl pickerStartTime;
        private AFDateTimePickerCtrl pickerEndTime;

        /// <summary>
        /// Member variable for the label for the filter text.
        /// </summary>
        private AFLabel labelFilter;

        /// <summary>
        /// Member variable for the filter input text.
        /// </summary>
        private AFTextBoxCtrl txtFilter;

        /// <summary>
        /// Member variable for the interval label.
        /// </summary>
        private AFLabel labelInterval;

        /// <summary>
        /// Member variable for teh combo box query interval.
        /// </summary>
        private AFDurationQueryCtrl afDurationQueryInterval;

        private AFButton btnRefresh;
        private System.Windows.Forms.StatusStrip statusStrip;
        private System.Windows.Forms.ToolStripStatusLabel toolStripStatusLabel;
        private AFLabel labelEndTime;
        private AFButton btnReset;

        /// <summary>
        /// Member variable for the show filtered values check box.
        /// </summary>
        private AFCheckBox chkShowFiltered;
        private AFButton btnPlot;
        private AFTimeRangeAdjustCtrl afAdjustTimeRange;
        #endregion Member Variable Declarations
    }
}
