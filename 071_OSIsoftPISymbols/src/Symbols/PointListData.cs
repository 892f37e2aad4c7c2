namespace OSIsoft.PISymbols.Symbols {
    using System;
    using System.Collections.Generic;
    using System.Windows;

    using OSIsoft.PIDataServices.DataAccess;
    using OSIsoft.PISymbols.DataAccess;

    /// <summary>Class PointListData.</summary>
    /// <typeparam name="TEventData">The type of the t event data.</typeparam>
    internal class PointListData<TEventData> where TEventData : EventData, new() {
        // Tracing support
        /// <summary>The _suppress error markers</summary>
        private bool _suppressErrorMarkers;

        /// <summary>The _trace</summary>
        private ITrace _trace;

        #region Enums

        /// <summary>Enum IncludePrevPoint</summary>
        private enum IncludePrevPoint {
            /// <summary>The previous point</summary>
            Include,

            /// <summary>The exclude previous point</summary>
            Exclude
        }
        #endregion

        #region Member Diclarations

        /// <summary>The current index</summary>
        private int _indexCurrentSegment = -1;

        /// <summary>The _b new set of points</summary>
        private bool _bNewSetOfPoints;

        /// <summary>The _collected line segments</summary>
        public List<List<Point>> _collectedLineSegments;

        /// <summary>The _error points</summary>
        public List<Point> _errorPoints;

        /// <summary>The _prev point</summary>
        private Point _prevPoint = new Point(0, 0);

        /// <summary>The _prev out</summary>
        private bool _prevOut;

        /// <summary>The _prev good</summary>
        private bool _prevGood;

        /// <summary>The _shown data values</summary>
        public List<KeyValuePair<PairData<TEventData>, Point>> _shownDataValues;

        /// <summary>The _data points</summary>
        public List<Point> _dataPoints;

        /// <summary>The _color blind points</summary>
        public List<Point> _colorBlindPoints;

        /// <summary>The _bounds</summary>
        private Rect _bounds;

        /// <summary>The _b initialized</summary>
        private bool _bInitialized;

        /// <summary>The _first event data</summary>
        private bool _firstEventData = true;

        /// <summary>The _start time</summary>
        private double _startTime;

        /// <summary>The _end time</summary>
        private double _endTime;

        /// <summary>The trace configuration</summary>
        private TraceConfig _traceConfig;

        #endregion

        #region Properties
        /// <summary>Gets or sets a value indicating whether this instance is x y result.</summary>
        /// <value>
        ///   <c>true</c> if this instance is x y result; otherwise, <c>false</c>.</value>
        internal bool IsXYResult { get; private set; }

        /// <summary>Gets or sets the identifier.</summary>
        /// <value>The identifier.</value>
        public string Id { get; set; }

        /// <summary>Gets or sets the index of the style.</summary>
        /// <value>The index of the style.</value>
        public int StyleIndex { get; set; }

        #endregion

        #region Constructor

        /// <summary>Initializes a new instance of the 'PointListData'.</summary>
        /// <param name="trace">The trace.</param>
        public PointListData(ITrace trace) {
            _trace = trace;
            // Each instance owns these output lists; Clear empties them in place rather than
            // replacing them, so callers holding the same list references see the reset.
            _collectedLineSegments = new List<List<Point>>();
            _errorPoints = new List<Point>();
            _dataPoints = new List<Point>();
            _colorBlindPoints = new List<Point>();
            _shownDataValues = new List<KeyValuePair<PairData<TEventData>, Point>>();
            // -1 means no open segment, so point adds are ignored until Initialize calls
            // AddSegment.
            _indexCurrentSegment = -1;
        }
        #endregion

        #region Public Methods

        /// <summary>Gets a value indicating whether this instance is initialized.</summary>
        /// <value>
        ///   <c>true</c> if this instance is initialized; otherwise, <c>false</c>.</value>
        public bool IsInitialized {
            get { return _bInitialized; }
        }


        /// <summary>Gets a value indicating whether [show data markers].</summary>
        /// <value>
        ///   <c>true</c> if [show data markers]; otherwise, <c>false</c>.</value>
        public bool ShowDataMarkers {
            get {
                return _traceConfig.ShowDataMarkers;
            }
        }

        /// <summary>Gets a value indicating whether [show trace line].</summary>
        /// <value>
        ///   <c>true</c> if [show trace line]; otherwise, <c>false</c>.</value>
        public bool ShowTraceLine {
            get {
                return _traceConfig.ShowTraceLine;
            }
        }

        /// <summary>Initializes the specified bounds.</summary>
        /// <param name="bounds">The bounds.</param>
        /// <param name="isXY">if set to <c>true</c> [is x y].</param>
        /// <param name="startTime">The start time.</param>
        /// <param name="endTime">The end time.</param>
        /// <param name="config">The configuration.</param>
        public void Initialize(Rect bounds, bool isXY, double startTime, double endTime, TraceConfig config) {
            _traceConfig = config;
            // Clear runs before the new bounds are stored because it resets _bounds to an empty
            // rect and drops IsXYResult; reversing the order would wipe the values set below.
            Clear();
            _bounds = bounds;
            _startTime = startTime;
            _endTime = endTime;
            IsXYResult = isXY;
            if (_traceConfig.XScaleIsTime) {
                double sLeft;
                double sRight;
                if (_traceConfig.XScaleFlip) {
                    sRight = _trace.XScalePosition(startTime);
                    sLeft = _trace.XScalePosition(endTime);
                }
                else {
                    sLeft = _trace.XScalePosition(startTime);
                    sRight = _trace.XScalePosition(endTime);
                }
                // When the time axis spans only part of the plot, the clipping rect shrinks to the
                // pixel span of startTime..endTime. Flip swaps which end maps to the left or top
                // edge. A reversed span (sLeft > sRight) leaves the bounds unchanged.
                if (sLeft != _bounds.Left || sRight != _bounds.Right) {
                    if (sLeft <= sRight) {
                        Rect tmpR = new Rect(new Point(sLeft, _bounds.Top), new Point(sRight, _bounds.Bottom));
                        _bounds.Intersect(tmpR);
                    }
                }
            }

            if (_traceConfig.YScaleIsTime) {
                double sTop;
                double sBottom;
                if (_traceConfig.YScaleFlip) {
                    sBottom = _trace.YScalePosition(startTime);
                    sTop = _trace.YScalePosition(endTime);
                }
                else {
                    sTop = _trace.YScalePosition(startTime);
                    sBottom = _trace.YScalePosition(endTime);
                }
                if (sTop != _bounds.Top || sBottom != _bounds.Bottom) {
                    if (sTop <= sBottom) {
                        Rect tmpR = new Rect(new Point(_bounds.Left, sTop), new Point(_bounds.Right, sBottom));
                        _bounds.Intersect(tmpR);
                    }
                }
            }

            // Initialize always opens one empty segment, so a trace with no drawable points still
            // has a list at index 0; BuildLineSegmentsFromEventDataSet removes it if it stays
            // empty.
            AddSegment();
            _bInitialized = true;
        }

        /// <summary>Clears this instance.</summary>
        public void Clear() {
            IsXYResult = false;
            _bInitialized = false;
            _bounds = new Rect(0, 0, 0, 0);
            _collectedLineSegments.Clear();
            _errorPoints.Clear();
            _dataPoints.Clear();
            _colorBlindPoints.Clear();
            _shownDataValues.Clear();
            _indexCurrentSegment = -1;
            Id = string.Empty;
            _bNewSetOfPoints = false;
            _prevPoint = new Point(0, 0);
            _prevOut = false;
            _prevGood = false;
            _firstEventData = true;
        }

        /// <summary>Adds the segment.</summary>
        private void AddSegment() {
            _collectedLineSegments.Add(new List<Point>());
            _indexCurrentSegment = _collectedLineSegments.Count - 1;
        }

        /// <summary>Gets the current seg points count.</summary>
        /// <returns>System.Int32.</returns>
        private int GetCurrentSegPointsCount() {
            if (_indexCurrentSegment > -1) {
                return _collectedLineSegments[_indexCurrentSegment].Count;
            }
            return 0;
        }

        /// <summary>Adds the current seg points.</summary>
        /// <param name="point">The point.</param>
        private void AddCurrentSegPoints(Point point) {
            if (_indexCurrentSegment > -1) {
                _collectedLineSegments[_indexCurrentSegment].Add(point);
            }
        }

        /// <summary>Adds the error marker.</summary>
        /// <param name="pt">The pt.</param>
        private void AddErrorMarker(Point pt) {
            if (_suppressErrorMarkers == false) {
                _errorPoints.Add(pt);
                if (_dataPoints.Count > 0) {
                    // A spot that becomes an error marker is removed from the data markers only
                    // when it was the most recent data point, so the same spot is not drawn twice.
                    if (_dataPoints[_dataPoints.Count - 1] == pt) {
                        _dataPoints.RemoveAt(_dataPoints.Count - 1);
                    }
                }
            }
        }

        /// <summary>Adds to line segments.</summary>
        /// <param name="data">The data.</param>
        /// <param name="dataIsGood">if set to <c>true</c> [data is good].</param>
        /// <param name="manufacturedPoint">if set to <c>true</c> [manufactured point].</param>
        public void AddToLineSegments(TEventData data, bool dataIsGood, bool manufacturedPoint) {
            if (!IsInitialized) {
                return;
            }

            // A logarithmic axis cannot show zero or negative values, so such a point is treated
            // as bad and breaks the line, whichever axis is logarithmic.
            if (_traceConfig.XScaleLogarithmic || _traceConfig.YScaleLogarithmic) {
                if (data.Value <= 0) {
                    dataIsGood = false;
                }
            }
            // A break only opens a new segment once good data arrives, so runs of bad points never
            // leave empty segments between lines.
            if (_bNewSetOfPoints) {
                if (data.IsGood) {
                    AddSegment();
                    _bNewSetOfPoints = false;
                }
            }

            Point pt;
            if (!dataIsGood) {
                // A bad value after a good one is marked at the last good position, which is where
                // the line stops; consecutive bad values add no further markers.
                if (_prevGood) {
                    pt = _prevPoint;
                    if (_bounds.Contains(pt)) {
                        AddErrorMarker(pt);
                    }
                }
                else {
                    pt = new Point(0, 0);
                }
                // A new segment is requested only when the current one already holds points, so
                // the next good point starts a fresh polyline instead of joining across the gap.
                _bNewSetOfPoints = GetCurrentSegPointsCount() > 0;
                _prevGood = false;
            }
            else {
                var x = _trace.XScaledValue(data);
                var y = _trace.YScaledValue(data);
                pt = new Point(_trace.XScalePosition(x), _trace.YScalePosition(y));
                if (_bounds.Contains(pt)) {
                    Point previousPoint;
                    bool addPt = true;
                    // Coming back inside from outside, the boundary crossing is added first so the
                    // line runs from the edge to this point rather than from a point off the plot.
                    if (!_firstEventData && _prevOut && _prevGood) {
                        AddPointIntersect(_prevPoint, pt, out previousPoint, IncludePrevPoint.Include);
                        // When the crossing falls exactly on this point, no data marker is added
                        // for it.
                        if (previousPoint == pt) {
                            addPt = false;
                        }
                    }
                    else if (_prevGood == false) {
                        // The first good point after bad data or at the start gets an error
                        // marker, except where CheckAddErrorPoint decides it only lies on the time
                        // edge; an error marker and a data marker are never both added here.
                        addPt = CheckAddErrorPoint(pt, data) == false;
                    }

                    if (_traceConfig.ShowDataMarkers) {
                        // Manufactured points (step corners, extensions to a new time, regression
                        // ends) are part of the line but never get a data marker.
                        if (addPt && !manufacturedPoint) {
                            _dataPoints.Add(pt);
                        }
                    }
                    AddCurrentSegPoints(pt);

                    _prevOut = false;
                }
                else {
                    // Points outside the bounds are never stored; only their crossings with the
                    // edges are.
                    AddOutsisePoint(pt);
                }
                _prevGood = true;
            }
            _prevPoint = pt;
            _firstEventData = false;
        }

        /// <summary>Adds to line segments.</summary>
        /// <param name="data">The data.</param>
        public void AddToLineSegments(PairData<TEventData> data) {
            if (!IsInitialized) {
                return;
            }
            bool xDataIsGood = data.First.IsGood;
            bool yDataIsGood = data.Second.IsGood;

            if (data.First.IsGood && _traceConfig.XScaleLogarithmic) {
                if (data.First.Value <= 0) {
                    xDataIsGood = false;
                }
            }
            if (data.Second.IsGood && _traceConfig.YScaleLogarithmic) {
                if (data.Second.Value <= 0) {
                    yDataIsGood = false;
                }
            }
            if (_bNewSetOfPoints) {
                if (xDataIsGood && yDataIsGood) {
                    AddSegment();
                    _bNewSetOfPoints = false;
                }
            }

            Point pt;
            if (!xDataIsGood || !yDataIsGood) {
                // A pair with one bad side is placed using the actual data minimum for the bad
                // coordinate, so its marker still lands on the plot.
                double x = _traceConfig.XScaleActualDataMinimum;
                double y = _traceConfig.YScaleActualDataMinimum;

                if (xDataIsGood) {
                    x = _trace.XScaledValue(data.First);
                }

                if (yDataIsGood) {
                    y = _trace.YScaledValue(data.Second);
                }

                pt = new Point(_trace.XScalePosition(x), _trace.YScalePosition(y));

                // Bad pairs are recorded in _shownDataValues only when their marker position falls
                // inside the bounds.
                if (_bounds.Contains(pt)) {
                    AddErrorMarker(pt);
                    _shownDataValues.Add(new KeyValuePair<PairData<TEventData>, Point>(data, pt));
                }
                _bNewSetOfPoints = GetCurrentSegPointsCount() > 0;
                _prevGood = false;
            }
            else {
                var x = _trace.XScaledValue(data.First);
                var y = _trace.YScaledValue(data.Second);

                pt = new Point(_trace.XScalePosition(x), _trace.YScalePosition(y));
                if (_bounds.Contains(pt)) {
                    // Unlike the single-value overload, the entry crossing is added only when the
                    // trace line is shown.
                    if (!_firstEventData && _prevOut && _prevGood) {
                        if (_traceConfig.ShowTraceLine) {
                            Point tempPrev;
                            AddPointIntersect(_prevPoint, pt, out tempPrev, IncludePrevPoint.Include);
                        }
                    }

                    AddCurrentSegPoints(pt);

                    if (_traceConfig.ShowDataMarkers) {
                        _dataPoints.Add(pt);
                        _shownDataValues.Add(new KeyValuePair<PairData<TEventData>, Point>(data, pt));
                    }
                    _prevOut = false;
                }
                else {
                    AddOutsisePoint(pt);
                }
                _prevGood = true;
            }
            _prevPoint = pt;
            _firstEventData = false;
        }

        /// <summary>Adds the outsise point.</summary>
        /// <param name="pt">The pt.</param>
        /// <remarks>Used AddPointIntersect instead of this method since there already are the calculations to find the point of intersection. I left this method
        /// take all the point calculations for initiallizing the cross points.</remarks>
        private void AddOutsisePoint(Point pt) {
            Point _previous;
            if (!_firstEventData) {
                if (_traceConfig.ShowTraceLine) {
                    // An outside point may still have a line that passes through the plot. The
                    // first call clips the segment at the edge nearest the previous point; if that
                    // crossing is strictly between the two points, the second call clips from
                    // there toward pt to find the exit edge. Exclude keeps a marker off a crossing
                    // that coincides with its start.
                    if (AddPointIntersect(_prevPoint, pt, out _previous, IncludePrevPoint.Include)) {
                        if (_previous != _prevPoint && _previous != pt) {

                            Point tmpPrev;
                            AddPointIntersect(_previous, pt, out tmpPrev, IncludePrevPoint.Exclude);
                        }
                    }
                }
            }
            _prevOut = true;
            // Any point outside ends the current polyline, so the next visible point starts a new
            // segment.
            _bNewSetOfPoints = GetCurrentSegPointsCount() > 0;
        }

        /// <summary>Adds the point intersect.</summary>
        /// <param name="prevPoint">The previous point.</param>
        /// <param name="pt">The pt.</param>
        /// <param name="intersect">The intersect.</param>
        /// <param name="includePrevPoint">The include previous point.</param>
        /// <returns><c>true</c> if XXXX, <c>false</c> otherwise.</returns>
        private bool AddPointIntersect(Point prevPoint, Point pt, out Point intersect, IncludePrevPoint includePrevPoint) {
            intersect = new Point(0, 0);
            //scenario of going from in the boundary to out of the boundary.

            bool intersectYBoundary;
            bool intersectXBoundary;
            // Only a line from a good previous point is clipped; after bad data no line joins the
            // two points, so nothing is added.
            if (_prevGood && GetIntersectPoint(_trace, _traceConfig.YScaleLogarithmic, prevPoint, pt, _bounds, out intersect, out intersectXBoundary, out intersectYBoundary)) {
                var suppressMarker = (prevPoint == intersect);
                // An error marker goes on a crossing only when the line leaves through a value
                // edge, not through the time edge; on an XY plot every edge counts. Leaving
                // through the time edge is normal, not a range error.
                if (_traceConfig.XScaleIsTime && intersectYBoundary ||
                    _traceConfig.YScaleIsTime && intersectXBoundary ||
                    IsXYResult && (intersectXBoundary || intersectYBoundary)) {
                    // With Exclude, a crossing equal to prevPoint gets no marker, because it was
                    // already handled by the first pass.
                    if (includePrevPoint == IncludePrevPoint.Include || suppressMarker == false) {
                        AddErrorMarker(intersect);
                    }
                }

                var suppressMarker2 = (pt == intersect);
                // A crossing equal to either endpoint is not added, since that point is already
                // in, or about to be added to, the segment.
                if (!suppressMarker && !suppressMarker2) {
                    AddCurrentSegPoints(intersect);
                    return true;
                }
            }
            return false;
        }

        /// <summary>The check addd error point</summary>
        /// <param name="pt">The point.</param>
        /// <param name="data">The data.</param>
        /// <returns><c>true</c> if XXXX, <c>false</c> otherwise.</returns>
        private bool CheckAddErrorPoint(Point pt, TEventData data) {
            var ret = true;
            // Only the very first event gets the boundary checks; any later good point after bad
            // data is always marked.
            if (_firstEventData) {
                //the point is on one of our boundaries
                bool xOnBoundary = (pt.X == _bounds.Left || pt.X == _bounds.Right);
                bool yOnBoundary = (pt.Y == _bounds.Top || pt.Y == _bounds.Bottom);

                if (xOnBoundary) {
                    if (IsXYResult) {
                        ret = true;
                    }
                    else {
                        // On a time-based X axis a first point sitting on the left or right edge
                        // is just the start of the time range, so it is not marked; the same
                        // applies to the top and bottom edges for a time-based Y axis.
                        ret = (_traceConfig.XScaleIsTime == false && yOnBoundary == false);
                    }
                }
                else if (yOnBoundary) {
                    if (IsXYResult) {
                        ret = true;
                    }
                    else {
                        ret = (_traceConfig.YScaleIsTime == false && xOnBoundary == false);
                    }
                }

                if (ret) {
                    if ((_traceConfig.XScaleIsTime || _traceConfig.YScaleIsTime)) {
                        //the trace point is in the bounds, we need to know if it is at the start boundary given to us
                        if (data.Time <= _startTime || data.Time >= _endTime) {
                            ret = false;
                        }
                    }
                }
            }
            if (ret) {
                AddErrorMarker(pt);
            }
            return ret;
        }

        /// <summary>The build regresssion line</summary>
        /// <param name="Slope">The slope.</param>
        /// <param name="Offset">The offset.</param>
        /// <param name="isXY">if set to <c>true</c> [is x y].</param>
        public void BuildRegressionLine(double Slope, double Offset, bool isXY) {
            // Disable showing error markers...
            _suppressErrorMarkers = true;

            // Disable showin data markers...
            bool bDataMarkers = _traceConfig.ShowDataMarkers;
            // Markers are turned off on the shared config while the two line ends are added, then
            // set back after; _suppressErrorMarkers is set but not reset here.
            _traceConfig.ShowDataMarkers = false;
            IsXYResult = isXY;
            double time1 = 0;
            double time2 = 0;
            double data1 = 0;
            double data2 = 0;
            if (isXY) {
                // The line is evaluated at the two edges of the bounds, so it spans the whole
                // plot. Example: slope 2, offset 1, edges at values 0 and 10 give ends at 1 and
                // 21.
                time1 = _trace.GetDataValueFromXScalePosition(_bounds.Left);
                time2 = _trace.GetDataValueFromXScalePosition(_bounds.Right);
                data1 = Slope * time1 + Offset;
                data2 = Slope * time2 + Offset;

                var event0 = new PairData<TEventData>(_trace.GetNewEventData(time1) as TEventData, _trace.GetNewEventData(data1) as TEventData);
                var event1 = new PairData<TEventData>(_trace.GetNewEventData(time2) as TEventData, _trace.GetNewEventData(data2) as TEventData);

                AddToLineSegments(event0);
                AddToLineSegments(event1);
            }
            else {
                //one of these will have to be attached to data
                if (_traceConfig.XScaleIsTime) {
                    time1 = _trace.GetDataValueFromXScalePosition(_bounds.Left);
                    time2 = _trace.GetDataValueFromXScalePosition(_bounds.Right);
                } 
                else {
                    time1 = _trace.GetDataValueFromYScalePosition(_bounds.Top);
                    time2 = _trace.GetDataValueFromYScalePosition(_bounds.Bottom);
                }
                data1 = Slope * time1 + Offset;
                data2 = Slope * time2 + Offset;
                var event0 = new TEventData {
                    Value = data1,
                    StringValue = "",
                    Time = time1,
                    IsGood = true
                };
                AddToLineSegments(event0, true, true);

                var event1 = new TEventData() {
                    Value = data2,
                    StringValue = "",
                    Time = time2,
                    IsGood = true
                };
                AddToLineSegments(event1, true, true);
            }

            // Restore data markers
            _traceConfig.ShowDataMarkers = bDataMarkers;
        }
        /// <summary>Determines the x-coordinate.</summary>
        /// <param name="_trace">The trace.</param>
        /// <param name="yScaleLogarithmic">if set to <c>true</c> [y scale logarithmic].</param>
        /// <param name="current">The current.</param>
        /// <param name="next">The next.</param>
        /// <param name="intersectY">The intersect y.</param>
        /// <returns>System.Double.</returns>
        public static double DetermineXCoordinate(ITrace _trace, bool yScaleLogarithmic, Point current, Point next, double intersectY) {
            double ret;
            // Linear interpolation along the segment for the given Y. Example: current (0,10),
            // next (10,30), intersectY 20 gives x 5. Equal Y values would divide by zero, so
            // next.X is returned instead.
            if (next.Y - current.Y != 0) {
                // On a logarithmic Y axis the interpolation is done in data values, since pixel
                // distance is not proportional to value there.
                if (yScaleLogarithmic) {
                    next.Y = _trace.GetDataValueFromYScalePosition(next.Y);
                    current.Y = _trace.GetDataValueFromYScalePosition(current.Y);
                    intersectY = _trace.GetDataValueFromYScalePosition(intersectY);
                }

                // Example on the pixel scale: (20 - 10) / (30 - 10) of the X distance 10 gives an
                // offset of 5.
                double xoffs = (next.X - current.X) * (intersectY - current.Y) / (next.Y - current.Y);
                ret = current.X + xoffs;
            }
            else {
                ret = next.X;
            }
            return ret;
        }

        /// <summary>Determines the y-coordinate.</summary>
        /// <param name="_trace">The trace.</param>
        /// <param name="yScaleLogarithmic">if set to <c>true</c> [y scale logarithmic].</param>
        /// <param name="current">The current.</param>
        /// <param name="next">The next.</param>
        /// <param name="intersectX">The intersect x.</param>
        /// <returns>System.Double.</returns>
        public static double DetermineYCoordinate(ITrace _trace, bool yScaleLogarithmic, Point current, Point next, double intersectX) {
            double ret;
            // A vertical segment (equal X) returns next.Y instead of dividing by zero.
            if (next.X - current.X != 0) {

                if (yScaleLogarithmic) {
                    next.Y = _trace.GetDataValueFromYScalePosition(next.Y);
                    current.Y = _trace.GetDataValueFromYScalePosition(current.Y);
                }

                // Example: current (0,10), next (10,30), intersectX 5 gives 10 + 20 * 5 / 10 = 20.
                double yoffs = (next.Y - current.Y) * (intersectX - current.X) / (next.X - current.X);
                ret = current.Y + yoffs;

                // The interpolated value is mapped back to a screen position on a logarithmic
                // axis, so callers always get pixels.
                if (yScaleLogarithmic) {
                    ret = _trace.YScalePosition(ret);
                }
            }
            else {
                ret = next.Y;
            }
            return ret;
        }

        /// <summary>Gets the intersect point.</summary>
        /// <param name="_trace">The trace.</param>
        /// <param name="yScaleLogarithmic">if set to <c>true</c> [y scale logarithmic].</param>
        /// <param name="previousPoint">The previous point.</param>
        /// <param name="pt">The pt.</param>
        /// <param name="bounds">The bounds.</param>
        /// <param name="intersect">The intersect.</param>
        /// <param name="intersectXBoundary">if set to <c>true</c> [intersect x boundary].</param>
        /// <param name="intersectYBoundary">if set to <c>true</c> [intersect y boundary].</param>
        /// <returns><c>true</c> if XXXX, <c>false</c> otherwise.</returns>
        public static bool GetIntersectPoint(ITrace _trace, bool yScaleLogarithmic, Point previousPoint, Point pt, Rect bounds, out Point intersect, out bool intersectXBoundary, out bool intersectYBoundary) {
            intersectXBoundary = false;
            intersectYBoundary = false;
            intersect = new Point();
            // Records whether the previous point lay within the left..right range; used below to
            // prefer a Y crossing.
            bool prevXInLeftBoundary = (previousPoint.X >= bounds.Left && previousPoint.X <= bounds.Right);
            //Check for out of X boundaries
            bool xEnteredBoundary = (previousPoint.X < bounds.Left && pt.X >= bounds.Left) || (pt.X < bounds.Left && previousPoint.X >= bounds.Left);

            // Left and right edge tests come first. When the segment runs left to right, a
            // left-edge crossing wins over a right-edge crossing; otherwise the right edge is
            // tried first.
            if (previousPoint.X < pt.X && xEnteredBoundary) {
                intersect.X = bounds.Left;
                intersect.Y = DetermineYCoordinate(_trace, yScaleLogarithmic, previousPoint, pt, intersect.X);
                intersectXBoundary = true;
            }
            else if ((pt.X > bounds.Right && previousPoint.X <= bounds.Right) || (previousPoint.X > bounds.Right && pt.X <= bounds.Right)) {
                intersect.X = bounds.Right;
                intersect.Y = DetermineYCoordinate(_trace, yScaleLogarithmic, previousPoint, pt, intersect.X);
                intersectXBoundary = true;
            }
            else if (xEnteredBoundary) {
                intersect.X = bounds.Left;
                intersect.Y = DetermineYCoordinate(_trace, yScaleLogarithmic, previousPoint, pt, intersect.X);
                intersectXBoundary = true;
            }
            else {
                // With no X crossing, intersect starts as the previous point, and the method
                // returns false unless a Y crossing is found.
                intersect.X = previousPoint.X;
                intersect.Y = previousPoint.Y;
            }

            //Crossing this one last if Y crossing will overwrite X crossing, the last thing we want to do is have a draw (horiz)
            // line from the Y axis if we are X crossing
            bool prevYOutOfBoundary = (previousPoint.Y < bounds.Top || previousPoint.Y > bounds.Bottom);
            // The Y crossing replaces the X result when no X crossing was found, when the X
            // crossing lies above or below the plot, or when the previous point was already
            // horizontally inside but above or below; this keeps a horizontal line from being
            // drawn from the side.
            if ((intersectXBoundary == false ||
                (intersect.Y < bounds.Top || intersect.Y > bounds.Bottom)) ||
                (prevXInLeftBoundary && prevYOutOfBoundary)) {
                intersectXBoundary = false;
                // Else check for out of Y bounds
                bool yEnteredBoundary = (pt.Y < bounds.Top && previousPoint.Y >= bounds.Top) || (previousPoint.Y < bounds.Top && pt.Y >= bounds.Top);
                // Top edge is tried first for a downward segment, otherwise the bottom edge first,
                // mirroring the X order above.
                if (previousPoint.Y <= pt.Y && yEnteredBoundary) {
                    intersect.X = DetermineXCoordinate(_trace, yScaleLogarithmic, previousPoint, pt, bounds.Top);
                    // A Y crossing only counts when its X falls between the left and right edges.
                    intersectYBoundary = (intersect.X >= bounds.Left && intersect.X <= bounds.Right);
                    intersect.Y = bounds.Top;
                }
                else if (pt.Y > bounds.Bottom && previousPoint.Y <= bounds.Bottom || previousPoint.Y > bounds.Bottom && pt.Y <= bounds.Bottom) {
                    intersect.X = DetermineXCoordinate(_trace, yScaleLogarithmic, previousPoint, pt, bounds.Bottom);
                    intersectYBoundary = (intersect.X >= bounds.Left && intersect.X <= bounds.Right);
                    intersect.Y = bounds.Bottom;
                }
                else if (yEnteredBoundary) {
                    intersect.X = DetermineXCoordinate(_trace, yScaleLogarithmic, previousPoint, pt, bounds.Top);
                    intersectYBoundary = (intersect.X >= bounds.Left && intersect.X <= bounds.Right);
                    intersect.Y = bounds.Top;
                }
            }
            // False means the segment does not cross any edge of the bounds, and intersect holds
            // no crossing.
            return intersectXBoundary || intersectYBoundary;
        }

        /// <summary>Builds the line segments from event data set.</summary>
        /// <param name="trace">The trace.</param>
        /// <param name="eventDataSet">The event data set.</param>
        public void BuildLineSegmentsFromEventDataSet(ITrace trace, EventDataSetBase<TEventData> eventDataSet) {
            TEventData prevEvent = default(TEventData);
            int endCount = eventDataSet.Count;
            bool isStepped = eventDataSet.Stepped;
            for (int i = 0; i < endCount; ++i) {
                TEventData eventData = eventDataSet[i];
                // For stepped data each value holds until the next event, so a copy of the
                // previous value at the new time is added first, drawing the horizontal run before
                // the vertical step.
                if (isStepped) {
                    if (prevEvent != null) {
                        if (eventData.IsGood) {
                            // A repeated value with the same attributes adds nothing to a stepped
                            // line and is skipped; it does not replace prevEvent, so the step
                            // still starts at the first of the run.
                            if (prevEvent.Value == eventData.Value && // The two are redundant since they're in the same range, so pass on the second:
                                prevEvent.Attributes == eventData.Attributes)
                                continue;

                            // Events at the same time need no corner point.
                            if (prevEvent.Time != eventData.Time) {
                                var fcEvent = trace.GetEventDataCopyWithNewTime(prevEvent, eventData.Time) as TEventData;
                                AddToLineSegments(fcEvent, eventData.IsGood, true);
                            }
                        }
                    }
                }

                if (eventData.IsGood) {
                    AddToLineSegments(eventData, eventData.IsGood, false);
                    prevEvent = eventData;
                }
                else {
                    // Before a bad event, the last good value is carried to the bad event's time
                    // so the line reaches it, then the bad event breaks the line. prevEvent is
                    // cleared so the next good event starts fresh; a bad event with no good value
                    // before it is not added at all.
                    if (prevEvent != null) {
                        var prevIsGood = trace.GetEventDataCopyWithNewTime(prevEvent, eventData.Time) as TEventData;
                        AddToLineSegments(prevIsGood, true, true);
                        AddToLineSegments(eventData, eventData.IsGood, false);
                        prevEvent = default(TEventData);
                    }
                }
            }

            if (prevEvent != null) {
                // The last good value is extended to the data set's current time when it ends
                // earlier, so the line reaches the present.
                if (prevEvent.Time < eventDataSet.CurrentTime) {
                    var postEvent = trace.GetEventDataCopyWithNewTime(prevEvent, eventDataSet.CurrentTime) as TEventData;
                    AddToLineSegments(postEvent, true, true);
                }
            }
            // A trailing segment opened but never filled is dropped so drawing code sees no empty
            // polyline; at most one is removed.
            if (_collectedLineSegments.Count > 0) {
                if (_collectedLineSegments[_collectedLineSegments.Count - 1].Count == 0) {
                    _collectedLineSegments.RemoveAt(_collectedLineSegments.Count - 1);
                }
            }
        }

        #endregion
    }
}
