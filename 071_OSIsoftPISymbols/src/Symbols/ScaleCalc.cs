using System;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using OSIsoft.PIDataServices.DataAccess;
using OSIsoft.PISymbols.DataAccess;

namespace OSIsoft.PISymbols.Symbols
{
    ///<summary>
    ///Abstract class for defining scale calculations 
    ///</summary>
    public abstract class ScaleCalc
    {

        double _zoomStartTime;
        double _zoomEndTime;
        bool bTemplateLoaded;
        bool bCalcInZoom;
        bool bFormatChange;
        double _scaleLength;
        ScaleCalc _PrimaryCalc;
        List<ScaleCalc> _SecondaryCalcs;
        ScaleCalc _ScalePositionsController;
        bool _Flip;
        /// <summary>
        /// A calc starts as its own primary with no secondaries, no valid ranges, no zoom and
        /// autoranged limits; secondaries are attached later through SecondaryCalcsAdd.
        /// </summary>
        protected ScaleCalc()
        {
            PrimaryCalc = null;
            DesiredDataRangeValid = false;
            ActualDataRangeValid = false;
            Flip = false;
            InitZoom();
            bFormatChange = false;
            bTemplateLoaded = false;
            Align = ScaleAlignment.AlignValue;
            // Both limits default to autorange, so the scale follows the data until a fixed range
            // is assigned.
            Minimum = Scale.ScaleRange.Autorange;
            Maximum = Scale.ScaleRange.Autorange;
            DataType = XYDataType.YData;
        } 

        /// <summary> 	
        ///     The most recent ShaperResult 
        /// </summary> 
        public ShaperResult ShaperResult
        {
            get;
            private set;
        }

        /// <summary>
        /// The data type this scale calc serves
        /// </summary>
        public XYDataType DataType { get; internal set; }

        /// <summary> 
        ///     True, when the template this was bound with has been loaded and attached to the visual tree.  This is important for 
        ///     scales because DataCompression checks may not work well if triggered before the template is in place.  
        /// </summary>            
        public bool TemplateLoaded
        {
            get => bTemplateLoaded;
            set
            {
                bTemplateLoaded = value;
                // Only the primary forwards the flag, so secondaries attached later get it from
                // SecondaryCalcsAdd instead of from here.
                if (IsPrimaryCalc && _SecondaryCalcs != null)
                {
                    for (int coun = _SecondaryCalcs.Count, i = 0; i < coun; i++)
                        _SecondaryCalcs[i].TemplateLoaded = value;
                }
            }
        }

        /// <summary> 
        ///     Gets or sets whether this scale calc is currently zoomed.
        /// </summary> 

        public bool CalcInZoom
        {
            get => bCalcInZoom;
            set => bCalcInZoom = value;
        }

        /// <summary>
        /// Gets or sets the zoom start time.
        /// </summary>
        /// <value>
        /// The zoom start time.
        /// </value>
        public double ZoomStartTime
        {
            get => _zoomStartTime;
            internal set => _zoomStartTime = value;
        }

        /// <summary>
        /// Gets or sets the zoom end time.
        /// </summary>
        /// <value>
        /// The zoom end time.
        /// </value>
        public double ZoomEndTime
        {
            get => _zoomEndTime;
            internal set => _zoomEndTime = value;
        }


        /// <summary>
        /// Initializes the zoom.
        /// </summary>
        public void InitZoom()
        {
            // -1 marks "no zoom"; IsRangeChangeBlocked compares these values with the data set's
            // start and end times, so a real zoom never matches after this reset.
            ZoomStartTime = -1;
            ZoomEndTime = -1;
            CalcInZoom = false;
        }

        /// <summary>
        /// Clears the zoom.
        /// </summary>
        public void ClearZoom()
        {
            // Read the zoom state before InitZoom clears it; the recalculation runs only if a zoom
            // was actually dropped.
            var doUpdate = CalcInZoom;
            InitZoom();
            if (doUpdate)
            {
                OnUpdateScaleCalc();
            }
        }

        /// <summary>
        /// Clears the zoom for primary and secondary.
        /// </summary>
        public void ClearZoomForPrimaryAndSecondary()
        {
            // Secondaries clear their own zoom one level down only; ClearZoom on a secondary does
            // not recurse further.
            ClearZoom();
            if (_SecondaryCalcs != null)
            {
                for (int coun = _SecondaryCalcs.Count, i = 0; i < coun; i++)
                    _SecondaryCalcs[i].ClearZoom();
            }
        }

        /// <summary>
        /// Clears the zoom.
        /// </summary>
        /// <param name="calc">The calc.</param>
        public static void ClearZoom(ScaleCalc calc)
        {
            if (calc != null)
                calc.ClearZoom();
        }

        /// <summary>
        /// Determines whether this instance is range change blocked.
        /// </summary>
        /// <returns></returns>
        public bool IsRangeChangeBlocked()
        {
            // Returns true while data is still arriving into a non-empty set, or while the zoom
            // window still equals the data set's time span; any other zoomed state is treated as
            // stale and cleared as a side effect.
            var retVal = false;
            if (EventDataSet != null)
            {
                if (EventDataSet.Count > 0 && EventDataSet.DataPending)
                {
                    retVal = true;
                }
                else if (CalcInZoom)
                {
                    // Exact double equality: the zoom holds only while the data set keeps the very
                    // start and end times captured in SetZoomTimeRange.
                    if (EventDataSet.StartTime == _zoomStartTime && EventDataSet.EndTime == _zoomEndTime)
                    {
                        retVal = true;
                    }
                    else
                        ClearZoom();
                }
            }
            return retVal;
        }

        /// <summary>
        ///     Handler for doScalePosition handling 
        /// </summary>
        public delegate double ScalePositionHandler(double value);

        /// <summary>
        ///     GetScalePositionFunction: Provides a function to get a scale position from a value. 
        /// </summary>
        public abstract ScalePositionHandler GetScalePositionFunction();

        /// <summary>
        /// Delegate for GetScaleValue handling.
        /// </summary>
        public delegate double GetScaledValueHandler(IEventData data);

        /// <summary>
        /// GetScaledValueFunction: Provides a function for getting a data value from an event.  Supports discrete or continuous, with normal or
        /// abnormal timestamp handling, etc.
        /// </summary>
        public abstract GetScaledValueHandler GetScaledValueFunction();

        /// <summary>
        /// Gets the scale position for a given event.
        /// </summary>
        public double GetScalePosition(IEventData data)
        {
            // The event goes through the subclass's value extractor first, so discrete or
            // continuous handling is decided there and not here.
            var value = GetScaledValueFunction()(data);
            return GetScalePosition(value);
        }


        /// <summary>
        /// Handler for OnScaleCalcChanged event
        /// </summary>
        public delegate void OnScaleCalcChangedEventHandler();

        /// <summary>
        /// Called when [scale calc changed].
        /// </summary>
        public event OnScaleCalcChangedEventHandler OnScaleCalcChanged;
        /// <summary>
        /// Raises the scale calc changed.
        /// </summary>
        protected void RaiseScaleCalcChanged()
        {
            if (OnScaleCalcChanged != null)
            {
                OnScaleCalcChanged();
            }
        }
        /// <summary>
        /// Occurs when [on updating changed].
        /// </summary>
        public event EventHandler OnUpdatingChanged;

        /// <summary>
        /// Raises the updating changed.
        /// </summary>
        protected void RaiseUpdatingChanged()
        {
            // only relevant for the top-leve ScaleCalc object...
            //
            if (IsPrimaryCalc)
            {
                if (OnUpdatingChanged != null)
                {
                    // A new EventArgs is raised with the primary as sender; secondaries never
                    // raise this event.
                    OnUpdatingChanged(this, new EventArgs());
                }
            }
        }
        /// <summary>
        /// Updates the scale calc.
        /// </summary> <param name="result">The shaper result.</param>
        public virtual void UpdateScaleCalc(ShaperResult result, double scaleLength)
        {
            // The result is stored before validation, so a rejected or null result still replaces
            // the previous ShaperResult.
            ShaperResult = result;
            if (ShaperResult == null)
                return;
            // Y calcs need an event set; X calcs need an XY result carrying an X set. Otherwise
            // the method returns before touching the scale length or recalculating.
            if (DataType == XYDataType.YData)
            {
                if (ShaperResult.EventDataSet == null) return;
            }
            else if (DataType == XYDataType.XType)
            {
                var xydss = ShaperResult as ShaperResultXY;
                if (xydss == null)
                    return;
                if (xydss.EventDataSetX == null)
                    return;
            }
            ScaleLength = scaleLength;
            // Forces the next scale position assignment and actual range set to notify even when
            // the values look unchanged, since a new data set may format labels differently.
            bFormatChange = true; // for a new data set.
            OnUpdateScaleCalc();

        }

        /// <summary>
        /// Called when the scale calc needs to be recalculated.
        /// </summary>
        protected abstract void OnUpdateScaleCalc();


        public abstract bool IsTime
        {
            get;
        }
        /// <summary>
        /// Gets the start pending area.
        /// </summary>
        /// <param name="min">The min.</param>
        /// <param name="max">The max.</param>
        /// <returns></returns>
        public abstract bool GetStartPendingArea(out double min, out double max);
        /// <summary>
        /// Gets the end pending area.
        /// </summary>
        /// <param name="min">The min.</param>
        /// <param name="max">The max.</param>
        /// <returns></returns>
        public abstract bool GetEndPendingArea(out double min, out double max);

        public SymbolEventDataSet EventDataSet
        {
            get
            {
                if (ShaperResult == null)
                    return null;
                else if (DataType == XYDataType.YData)
                    return ShaperResult.EventDataSet;
                else
                {
                    // An X calc reads the X set of an XY result; any other case falls back to the
                    // Y set.
                    if (ShaperResult is ShaperResultXY shrx && DataType == XYDataType.XType)
                        return shrx.EventDataSetX;
                    return ShaperResult.EventDataSet;
                }
            }
        }

        /// <summary> 
        ///     Defines whether or not this scale is pinned or not. This evaluates to false when we have a pinned display, or a scale that is bound to a
        ///     a pinned display.  Then we do not want the scale to respond to data or display state changes. 
        /// </summary> 
        internal bool IsUpdating
        {
            get
            {
                // False for any display pinned through the shaper's parent, so a pinned scale
                // stops following live data even while its data set still updates.
                if (ShaperResult == null)
                    return false;
                if (EventDataSet == null)
                    return false;
                if (!EventDataSet.IsUpdating)
                    return false;
                // Shouldn't be null if updating.
                //
                if (ShaperResult.Parent != null && ShaperResult.Parent.IsPinned())
                    return false;
                return EventDataSet.IsUpdating;
            }
        }


        public double ActualDataMinimum { get; private set; }

        public double ActualDataMaximum { get; private set; }

        public bool ActualDataRangeValid { get; private set; }

        /// <summary>
        /// Sets the desired data range.
        /// </summary>
        /// <param name="min">The min.</param>
        /// <param name="max">The max.</param>
        public void SetDesiredDataRange(double min, double max)
        {
            DesiredDataMinimum = min;

            DesiredDataMaximum = max;

            DesiredDataRangeValid = true;

            // Only a standalone primary with no secondary list, or a subclass marked secondary,
            // applies the range directly; a primary with secondaries waits for
            // SetSingleScaleActualDataRange to reconcile all of them.
            if ((_SecondaryCalcs == null) || IsSecondary)
                if (IsPrimaryCalc)
                    SetActualDataRange(min, max);
        }

        /// <summary>
        /// Gets a value indicating whether this instance is secondary.
        /// </summary>
        /// <value>
        /// <c>true</c> if this instance is secondary; otherwise, <c>false</c>.
        /// </value>
        protected virtual bool IsSecondary { get { return false; } }
        /// <summary>
        /// Sets the desired data range all calcs.
        /// </summary>
        /// <param name="min">The min.</param>
        /// <param name="max">The max.</param>
        public void SetDesiredDataRangeAllCalcs(double min, double max)
        {

            // Unlike SetDesiredDataRange this never sets the actual range on this calc; each
            // secondary decides for itself, and a secondary has no secondary list, so it applies
            // its range when it is primary.
            DesiredDataMinimum = min;

            DesiredDataMaximum = max;

            DesiredDataRangeValid = true;

            if (_SecondaryCalcs != null)
            {
                for (int coun = _SecondaryCalcs.Count, i = 0; i < coun; i++)
                    _SecondaryCalcs[i].SetDesiredDataRange(min, max);
            }

        }

        /// <summary>
        /// Sets the zoom time range.
        /// </summary>
        /// <param name="startTime">The start time.</param>
        /// <param name="endTime">The end time.</param>
        public virtual void SetZoomTimeRange(double startTime, double endTime)
        {
            // Only the zoom window is recorded here; no recalculation is triggered.
            _zoomStartTime = startTime;
            _zoomEndTime = endTime;
            CalcInZoom = true;
        }

        /// <summary>
        /// Sets the zoom time range all calcs.
        /// </summary>
        /// <param name="startTime">The start time.</param>
        /// <param name="endTime">The end time.</param>
        public virtual void SetZoomTimeRangeAllCalcs(double startTime, double endTime)
        {
            _zoomStartTime = startTime;
            _zoomEndTime = endTime;
            CalcInZoom = true;

            if (_SecondaryCalcs != null)
            {
                for (int coun = _SecondaryCalcs.Count, i = 0; i < coun; i++)
                    _SecondaryCalcs[i].SetZoomTimeRange(startTime, endTime);
            }
        }

        /// <summary>
        /// Sets the zoom time range all calcs.
        /// </summary>
        public virtual void SetZoomTimeRangeAllCalcs()
        {
            if (EventDataSet != null)
            {
                _zoomStartTime = EventDataSet.StartTime;
                _zoomEndTime = EventDataSet.EndTime;
            }
            else
            {
                // With no data set the window is 0..0, which IsRangeChangeBlocked will treat as
                // stale once a data set appears with other times.
                _zoomStartTime = 0;
                _zoomEndTime = 0;
            }
            CalcInZoom = true;

            if (_SecondaryCalcs != null)
            {
                for (int coun = _SecondaryCalcs.Count, i = 0; i < coun; i++)
                    _SecondaryCalcs[i].SetZoomTimeRange();
            }
        }

        /// <summary>
        /// Sets the zoom time range.
        /// </summary>
        public virtual void SetZoomTimeRange()
        {
            if (EventDataSet != null)
            {
                _zoomStartTime = EventDataSet.StartTime;
                _zoomEndTime = EventDataSet.EndTime;
            }
            else
            {
                _zoomStartTime = 0;
                _zoomEndTime = 0;
            }
            CalcInZoom = true;
        }
        /// <summary>
        ///     Base function for child classes. Determines the combined desired data range of this calc and its secondary calcs.
        /// </summary>
        /// <returns></returns>
        protected virtual void GetSingleScaleDesiredDataRange(out double min, out double max, out bool valid,
            string masterDatasource)
        {
            // Starts from an inverted range (MaxValue, MinValue) so the first valid contributor
            // replaces both ends; if nothing is valid, the caller receives the inverted pair with
            // valid false.
            valid = false;
            min = double.MaxValue;
            max = double.MinValue;
            foreach (var sc in SecondaryCalcs)
            {
                // An empty master datasource means every series counts; otherwise only series
                // whose datasource id matches, ignoring case, take part.
                if (string.IsNullOrEmpty(masterDatasource) ||
                    string.Compare(sc.ShaperResult?.DatasourceId, masterDatasource, StringComparison.OrdinalIgnoreCase) ==
                    0)
                {
                    if (sc.DesiredDataRangeValid)
                    {
                        valid = true;
                        {
                            min = Math.Min(min, sc.DesiredDataMinimum);
                            max = Math.Max(max, sc.DesiredDataMaximum);
                        }
                    }
                }
            }
            // The primary calc is the only scale calc that knows its master, secondary defers to primary for that role. 
            if (!valid || (DesiredDataRangeValid && (string.IsNullOrEmpty(masterDatasource) ||
                                                     string.Compare(ShaperResult.DatasourceId, masterDatasource,
                                                         StringComparison.OrdinalIgnoreCase) == 0)))
            {
                valid = DesiredDataRangeValid;
                min = Math.Min(min, DesiredDataMinimum);
                max = Math.Max(max, DesiredDataMaximum);
            }
        }

        #region - Data properties
        public bool DesiredDataRangeValid { get; protected set; }

        /// <summary>
        /// Gets the desired data minimum.
        /// </summary>
        /// <value>
        /// The desired data minimum.
        /// </value>
        public double DesiredDataMinimum { get; private set; }

        /// <summary>
        /// Gets the desired data maximum.
        /// </summary>
        /// <value>
        /// The desired data maximum.
        /// </value>
        public double DesiredDataMaximum { get; private set; }

        /// <summary>
        /// Gets or sets the align.
        /// </summary>
        /// <value>
        /// The align.
        /// </value>
        public ScaleAlignment Align { get; set; }
        /// <summary>
        /// Sets the actual data range.
        /// </summary>
        /// <param name="min">The min.</param>
        /// <param name="max">The max.</param>
        private void SetActualDataRange(double min, double max)
        {
            // A change is detected by exact comparison; the first call after construction always
            // counts as a change because the range was not yet valid.
            var doUpdate = (ActualDataMinimum != min) || (ActualDataMaximum != max) || !ActualDataRangeValid;
            ActualDataMinimum = min;
            ActualDataMaximum = max;
            ActualDataRangeValid = true;
            // bFormatChange forces the recalculation for a new data set even when min and max are
            // unchanged.
            if (doUpdate || bFormatChange)
                // scale position spacing needs possible update when scale positions changed.  Call this method to make sure that happens ...
                OnActualDataRangeChange();
        }

        /// <summary>
        /// Called when the actual data range or the scale length changes.
        /// </summary>
        protected abstract void OnActualDataRangeChange();

        /// <summary>
        /// Gets the master datasource.
        /// </summary>
        /// <value>
        /// The master datasource.
        /// </value>
        public string MasterDatasource { get; set; }

        /// <summary>
        /// Builds the error log details.
        /// </summary>
        /// <returns></returns>
        public Dictionary<string, object> BuildErrorLogDetails()
        {
            // Only the parent's display id, display name and symbol name are collected; an empty
            // dictionary is returned when there is no parent.
            Dictionary<string, object> logDetails = new Dictionary<string, object>();
            if (ShaperResult?.Parent != null)
            {
                logDetails.Add("DisplayId", ShaperResult.Parent.Display.UniqueID);
                logDetails.Add("DisplayName", ShaperResult.Parent.Display.Name);
                logDetails.Add("SymbolName", ShaperResult.Parent.SymbolName);
            }
            return logDetails;
        }

        /// <summary>
        ///     SetSingleScaleActualDataRange is called as a way to reconcile the min max range of scales that are
        ///     servicing either multi shapers or Multi-X Axis shapers. 
        /// </summary>
        /// <param name="masterDatasource"></param>
        private void SetSingleScaleActualDataRangeAlignValue(string masterDatasource)
        {
            MasterDatasource = masterDatasource;
            double min, max;
            bool valid;
            GetSingleScaleDesiredDataRange(out min, out max, out valid, masterDatasource);
            // SetActualDataRange marks the range valid, so validity is overwritten afterwards with
            // the reconciled value.
            SetActualDataRange(min, max);
            ActualDataRangeValid = valid;
            // Every secondary receives the same min and max, so all series share one value axis.
            foreach (var sc in SecondaryCalcs)
            {
                // All states are shared by the scales at or below level for render and other purposes.                             
                sc.SetActualDataRange(min, max);
                sc.ActualDataRangeValid = valid;
            }

        }

        /// <summary>
        /// End alignment shares the widest span instead of shared bounds: each calc keeps its own
        /// desired maximum and extends downward. For example, spans 10 and 40 with this calc's
        /// maximum at 100 give 60..100.
        /// </summary>
        private void SetSingleScaleActualDataRangeAlignEnd(string masterDatasource)
        {
            // MinValue means "no span yet". If nothing is valid the later subtraction gives a huge
            // range, but validity is then false.
            double range = double.MinValue;
            MasterDatasource = masterDatasource;
            bool valid = false;
            foreach (var sc in SecondaryCalcs)
            {
                if (string.IsNullOrEmpty(masterDatasource) ||
                    string.Compare(sc.ShaperResult?.DatasourceId, masterDatasource, StringComparison.OrdinalIgnoreCase) ==
                    0)
                {
                    if (sc.DesiredDataRangeValid)
                    {
                        valid = true;
                        range = Math.Max(range, sc.DesiredDataMaximum - sc.DesiredDataMinimum);
                    }
                }
            }
            // The primary calc is the only scale calc that knows its master, secondary defers to primary for that role. 
            if (DesiredDataRangeValid || !valid)
            {
                valid = DesiredDataRangeValid;
                range = Math.Max(range, DesiredDataMaximum - DesiredDataMinimum);
            }

            SetActualDataRange(DesiredDataMaximum - range, DesiredDataMaximum);
            ActualDataRangeValid = valid;
            foreach (var sc in SecondaryCalcs)
            {
                // All states are shared by the scales at or below level for render and other purposes.                             
                sc.SetActualDataRange(sc.DesiredDataMaximum - range, sc.DesiredDataMaximum);
                sc.ActualDataRangeValid = valid;
            }

        }


        /// <summary>
        ///     Called when scales update and need to establish same ranges for all Y axii.  Distributed in this way
        ///     so that unusual alignment cases can be handled by services like Thumbnails that aren't vertical.. 
        /// </summary>
        public void SetSingleScaleActualDataRange(string masterDatasource)
        {
            // Only the primary reconciles; on a secondary this is a no-op. Alignments other than
            // AlignEnd and AlignValue leave the ranges untouched.
            if (IsPrimaryCalc)
            {
                switch (Align)
                {
                    case ScaleAlignment.AlignEnd:
                        // end aligned scales handled by this call. 
                        SetSingleScaleActualDataRangeAlignEnd(masterDatasource);
                        break;
                    case ScaleAlignment.AlignValue:
                        // Scale of zero is the zero line, all other scales are scaled by their 
                        // min and max values. 
                        SetSingleScaleActualDataRangeAlignValue(masterDatasource);
                        break;
                }
            }
        }
        #endregion

        #region - Position properties
        /// <summary>
        /// Gets or sets the length of the scale.
        /// </summary>
        /// <value>
        /// The length of the scale.
        /// </value>
        public double ScaleLength
        {
            // A secondary always reports the primary's length, so the value set on a secondary is
            // stored but never read back while it has a primary.
            get => _PrimaryCalc != null ? _PrimaryCalc.ScaleLength : _scaleLength;
            set
            {
                // The spacing is recalculated only on a real change and only once a valid range
                // exists to lay out.
                var doCalc = _scaleLength != value;
                _scaleLength = value;
                if (doCalc && ActualDataRangeValid)
                    // get scale position spacing recalculated.
                    OnActualDataRangeChange();

            }
        }
        #endregion

        /// <summary>
        /// Gets or sets the current time.
        /// </summary>
        /// <value>
        /// The current time.
        /// </value>
        public double CurrentTime { get; set; }

        #region Scale Position Handling - duties for rendering positions of scales on symbols.

        private List<ScalePosition> _ScalePositions = new List<ScalePosition>();

        /// <summary>
        /// Handler for ScalePositionsChanged event
        /// </summary>
        public delegate void ScalePositionsChangedHandler();

        /// <summary>
        ///     Used as a helper for FormatScaleValue
        /// </summary>
        public abstract string FormatScaleValue(ScalePosition info);

        /// <summary>
        ///     Formats a number for display on the scale using the current culture.
        /// </summary>
        public virtual string FormatScaleValue(double number)
        {
            return number.ToString(CultureInfo.CurrentCulture);
        }

        /// <summary>
        ///     Called when new scale positions calculated.
        /// </summary>
        public event ScalePositionsChangedHandler ScalePositionsChangedEventHandler;

        public List<ScalePosition> ScalePositions
        {
            get => _ScalePositions;
            protected set
            {
                // The old list is kept only to compare against the new one; listeners are notified
                // on a content change or a pending format change.
                var scalePosList = _ScalePositions;
                _ScalePositions = value;
                if (ScalePositionsChangedEventHandler != null)
                {
                    // having an empty function for time scales can make this heavy handed. Let's filter 
                    // for change after attempting to make sure we are initialized by checking handler.
                    if (!ScalePosition.ListsEqual(_ScalePositions, scalePosList) || bFormatChange)
                    {
                        ScalePositionsChangedEventHandler.Invoke();
                        bFormatChange = false;
                    }
                }
            }
        }

        public abstract double GetScalePosition(double dataValue);

        /// <summary>
        /// Gets the data value from scale position.
        /// </summary>
        /// <param name="scalePosition">The scale position.</param>
        /// <returns></returns>
        public abstract double GetDataValueFromScalePosition(double scalePosition);
        /// <summary>
        /// Gets the rounded data value from scale position.
        /// </summary>
        /// <param name="scalePosition">The scale position.</param>
        /// <returns></returns>
        public virtual double GetRoundedDataValueFromScalePosition(double scalePosition)
        {
            return GetDataValueFromScalePosition(scalePosition);
        }

        #endregion

        #region - Master / Secondary ScaleCalc related...
        /// <summary>
        ///     PrimaryCalc gets and sets the master scale calc for this symbol display.  Multi-shaper rendering require a single scale to manage
        ///     all data rendering shared aspects (range reconciliation, scale zooms, pans, etc.) so this object is nulled when this one is primary
        ///     to ensure we don't have reference leaks or stale data in the multiple scale objects on the display. 
        /// </summary>
        public ScaleCalc PrimaryCalc
        {
            get => _PrimaryCalc;

            // Detaches from the old primary before switching, so a calc never sits in two
            // primaries' lists.
            private set
            {
                // always remove our scale from the set 'belonging' to another --
                // this function is the only place where _PrimaryCalc is allowed to be changed, so this
                // is the only place sets in other symbols can get changed.
                //
                if (_PrimaryCalc != null)
                _PrimaryCalc.SecondaryCalcs.Remove(this);

                _PrimaryCalc = value;

                // if our new value has been set to someone else (not null) we should clear
                // our own set of sub-calculations due to multiple shapers (a.k.a.
                //
                if (_PrimaryCalc != null)
                {
                    SecondaryCalcsClear();
                    _SecondaryCalcs = null;
                }

            }
        }

        /// <summary>
        /// Gets or sets a value indicating whether this instance is primary calc.
        /// </summary>
        /// <value>
        /// <c>true</c> if this instance is primary calc; otherwise, <c>false</c>.
        /// </value>
        public bool IsPrimaryCalc
        {
            get => PrimaryCalc == null;
            // Only false is acted on, and it sets PrimaryCalc to null, which makes the calc
            // primary; assigning true does nothing.
            set
            {
                if (!value)
                    PrimaryCalc = null;
            }
        }

        /// <summary>
        /// Gets the secondary calcs.
        /// </summary>
        /// <value>
        /// The secondary calcs.
        /// </value>
        protected List<ScaleCalc> SecondaryCalcs
        {
            get
            {
                // Created lazily, so reading this property never yields null and loops over it are
                // safe even on an unattached calc.
                if (_SecondaryCalcs == null)
                    _SecondaryCalcs = new List<ScaleCalc>();
                return _SecondaryCalcs;
            }
        }

        /// <summary>
        ///     This function is NOT to be used lightly. It may seem pretty heavy handed as it is filled with reference 
        ///     changes and holding 'older' references as the reference order is switched on multiple parents.  This
        ///     call should be replacing the currently existing primary with the existing index and its associated data binding...
        /// </summary>
        /// <returns></returns>
        public ScaleCalc ReorderPrimaryCalculation()
        {
            // Promotes the secondary whose datasource id equals MasterDatasource exactly
            // (case-sensitive here, unlike the range code). The promoted calc inherits the
            // remaining secondaries and this calc, and takes over MasterDatasource. Returns null
            // when no such secondary exists, so callers keep the current primary.
            if (SecondaryCalcs.Count > 0
                && !string.IsNullOrEmpty(MasterDatasource))
            {
                // first element with the primary ...
                ScaleCalc secondaryCalcMaster =
                    SecondaryCalcs.FirstOrDefault(
                        secondaryCalc =>
                            secondaryCalc.ShaperResult != null
                            && secondaryCalc.ShaperResult.DatasourceId == MasterDatasource);
                if (secondaryCalcMaster != null) // ? not found in this scale calc ...implies next parent up level.
                {
                    SecondaryCalcs.Remove(secondaryCalcMaster);
                    // remove all other dependents ...
                    var otherDependents = SecondaryCalcs.ToList();
                    // The dependents are copied before clearing, because clearing also resets each
                    // one's primary link.
                    SecondaryCalcsClear();
                    // Need to avoid the PrimaryCalc == null reference loss ...
                    secondaryCalcMaster.PrimaryCalc = null;
                    foreach (var dependent in otherDependents)
                    {
                        // If cycles occur in ADD, they are AO's so its okay ...
                        secondaryCalcMaster.SecondaryCalcsAdd(dependent);
                    }
                    // about to detach the master scale calc, it can't be the master.
                    secondaryCalcMaster.MasterDatasource = MasterDatasource;
                    MasterDatasource = string.Empty;
                    secondaryCalcMaster.SecondaryCalcsAdd(this);
                    return secondaryCalcMaster;
                }
            }
            return null;
        }

        /// <summary>
        /// Secondaries the calcs clear.
        /// </summary>
        public void SecondaryCalcsClear()
        {
            // Writes the field directly to skip the PrimaryCalc setter, which would remove each
            // calc from this list while it is being enumerated.
            if (_SecondaryCalcs != null)
            {
                // Need to avoid losing all of the references, so the reorder
                // will work based on type...
                foreach (var calc in _SecondaryCalcs)
                    calc._PrimaryCalc = null;
                _SecondaryCalcs.Clear();
            }
        }


        /// <summary>
        /// Secondaries the calcs add.
        /// </summary>
        /// <param name="calc">The calc.</param>
        /// <returns></returns>
        public virtual bool SecondaryCalcsAdd(ScaleCalc calc)
        {
            if (calc != null)
                if (!SecondaryCalcs.Contains(calc) || (calc.PrimaryCalc != this))
                {
                    calc.PrimaryCalc = this;
                    if (CalcInZoom)
                        ClearZoom();
                    calc.TemplateLoaded = bTemplateLoaded;
                    SecondaryCalcs.Add(calc);
                    return true;
                }
            return false;
        }

        /// <summary>
        /// Gets or sets the scale positions controller.
        /// </summary>
        /// <value>
        /// The scale positions controller.
        /// </value>
        public ScaleCalc ScalePositionsController
        {
            get => _ScalePositionsController;

            set
            {
                // Unsubscribes from the old controller before switching, so only one controller
                // drives this calc's positions.
                if (_ScalePositionsController != null)
                    _ScalePositionsController.ScalePositionsChangedEventHandler -= ControllerScaleCalc_ScalePositionsChanged;
                _ScalePositionsController = value;
                if (_ScalePositionsController != null)
                {
                    _ScalePositionsController.ScalePositionsChangedEventHandler += ControllerScaleCalc_ScalePositionsChanged;
                    CalculateScalePositions();
                }
            }
        }
        /// <summary>
        /// Controllers the scale calc scale positions changed.
        /// </summary>
        private void ControllerScaleCalc_ScalePositionsChanged()
        {
            CalculateScalePositions();
        }
        /// <summary>
        /// Calculates the scale positions.
        /// </summary>
        /// <returns></returns>
        internal virtual bool CalculateScalePositions()
        {
            // A controlled calc copies the controller's tick layout and recomputes only the values
            // at each position for its own range. It returns false so the caller skips its own
            // position calculation; otherwise only a primary should compute.
            if (ScalePositionsController != null)
            {
                MinorInterval = ScalePositionsController.MinorInterval;
                ScalePositions = CopyScalePositionList(ScalePositionsController.ScalePositions, this);
                return false;
            }

            return IsPrimaryCalc;
        }

        /// <summary>
        /// Gets or sets a value indicating whether [invert scale].
        /// </summary>
        /// <value>
        /// <c>true</c> if [invert scale]; otherwise, <c>false</c>.
        /// </value>
        internal bool Flip { get => _PrimaryCalc != null ? _PrimaryCalc.Flip : _Flip; private set => _Flip = value; }
        /// <summary>
        /// Sets the flip.
        /// </summary>
        /// <param name="invertScale">if set to <c>true</c> [invert scale].</param>
        /// <param name="orientation">The orientation.</param>
        /// <exception cref="System.ArgumentOutOfRangeException">orientation</exception>
        public void SetFlip(bool invertScale, ScaleOrientation orientation)
        {
            // Vertical axes use the opposite flip because screen y grows downward; InvertScale
            // keeps the value as requested.
            switch (orientation)
            {
                case ScaleOrientation.Horizontal:
                case ScaleOrientation.Radial:
                    Flip = invertScale;
                    break;
                case ScaleOrientation.Vertical:
                    Flip = !invertScale;
                    break;
                default:
                    throw new ArgumentOutOfRangeException(nameof(orientation));
            }
            InvertScale = invertScale;
            RaiseScaleCalcChanged();
        }
        /// <summary>
        /// Gets or sets a value indicating whether [invert scale].
        /// </summary>
        /// <value>
        /// <c>true</c> if [invert scale]; otherwise, <c>false</c>.
        /// </value>
        public bool InvertScale { get; private set; }

        /// <summary>
        /// Gets or sets the maximum.
        /// </summary>
        /// <value>
        /// The maximum.
        /// </value>
        public Scale.ScaleRange Maximum { get; set; }
        #endregion

        #region - Limits...
        /// <summary>
        /// Determines whether the specified limit is valid double.
        /// </summary>
        /// <param name="limit">The limit.</param>
        /// <returns></returns>
        internal static bool IsValidDouble(double limit)
        {
            return (!double.IsInfinity(limit) && (!double.IsNaN(limit)));
        }

        // don't need to subscribe to new events since (at this point) neither max absolute
        // nor min absolute can be changed after
        // they are set
        /// <summary>
        /// Determines whether [is inside minimum maximum] [the specified limit].
        /// </summary>
        /// <param name="limit">The limit.</param>
        /// <returns></returns>
        protected static bool IsInsideMinMax(double limit)
        {
            // MinValue and MaxValue are used elsewhere as "no value" markers, so they are rejected
            // as limits.
            return ((limit != double.MinValue) && (limit != double.MaxValue));
        }
        /// <summary>
        /// Determines whether the specified limit is valid minimum maximum.
        /// </summary>
        /// <param name="limit">The limit.</param>
        /// <returns></returns>
        protected virtual bool IsValidMinMax(double limit)
        {
            return (IsValidDouble(limit) && IsInsideMinMax(limit));
        }


        private double _maxAbsolute;
        /// <summary>
        /// Gets or sets the maximum absolute.
        /// </summary>
        /// <value>
        /// The maximum absolute.
        /// </value>
        /// <exception cref="System.ArgumentException">MaxAbsolute</exception>
        public double MaxAbsolute
        {
            get => _maxAbsolute;
            set
            {
                // Infinite, NaN or the MinValue/MaxValue markers throw ArgumentException instead
                // of being stored.
                if (IsValidMinMax(value)) _maxAbsolute = value;
                else throw new ArgumentException("MaxAbsolute", value.ToString(CultureInfo.CurrentCulture));
            }
        }


        /// <summary>
        /// Gets or sets the minimum.
        /// </summary>
        /// <value>
        /// The minimum.
        /// </value>
        public Scale.ScaleRange Minimum { get; set; }


        private double _minAbsolute;
        /// <summary>
        /// Gets or sets the minimum absolute.
        /// </summary>
        /// <value>
        /// The minimum absolute.
        /// </value>
        /// <exception cref="System.ArgumentException">MinAbsolute</exception>
        public double MinAbsolute
        {
            get => _minAbsolute;
            set
            {
                if (IsValidMinMax(value)) _minAbsolute = value;
                else throw new ArgumentException("MinAbsolute", value.ToString(CultureInfo.CurrentCulture));
            }
        }

        /// <summary>
        /// Gets the minor interval.
        /// </summary>
        /// <value>
        /// The minor interval.
        /// </value>
        public double MinorInterval { get; protected set; }

        #endregion

        /// <summary>
        /// Copies the scale position list and all base elements to a new list.
        /// </summary>
        /// <param name="source">The source.</param>
        /// <returns></returns>
        public static List<ScalePosition> CopyScalePositionList(List<ScalePosition> source, ScaleCalc calc)
        {
            // A null source gives null, not an empty list.
            if (source == null) return null;

            List<ScalePosition> returnList = new List<ScalePosition>();
            for (int i = 0; i < source.Count; i++)
            {
                ScalePosition sp = source[i];
                var sp2 = new ScalePosition();
                sp2.Position = sp.Position;
                sp2.RelativeValue = sp.RelativeValue;
                sp2.Major = sp.Major;
                sp2.Visible = sp.Visible;

                // Only visible positions get a value from this calc's scale; hidden ones keep the
                // default ScaleValue.
                if (calc != null && sp2.Visible)
                {
                    sp2.ScaleValue = calc.GetDataValueFromScalePosition(sp.Position);
                }
                returnList.Add(sp2);

            }
            return returnList;
        }
    }
}
