using OSIsoft.AF.Asset;
using OSIsoft.AF.Data;
using OSIsoft.AF.Data.Measurement;
using OSIsoft.AF.Time;

namespace OSIsoft.AF.PI
{
  /// <summary>
  /// Represents a PI Point object. PIPoint has methods that return methods from the PIDA API.
  /// </summary>
  public sealed partial class PIPoint : IAFNamedObject, System.IComparable, System.IComparable<PIPoint>, System.IEquatable<PIPoint>
  {
    /// <summary>
    /// Resets all dirty flags to false for the attributes specified.
    /// </summary>
    /// <param name="newValues"></param>
    internal void ResetDirtyAttributes(System.Collections.Generic.IDictionary<string, object> newValues)
    {
      // Keys other than tag, pointtype and step are ignored.
      foreach (System.Collections.Generic.KeyValuePair<string, object> newVal in newValues)
      {
        ResetDirtyAttribute(newVal);
      }
    }

    /// <summary>
    /// Resets the dirty flag to false for the attribute specified.
    /// </summary>
    /// <param name="newVal"></param>
    internal void ResetDirtyAttribute(System.Collections.Generic.KeyValuePair<string,object> newVal)
    {
      if ((newVal.Key.Equals("tag", System.StringComparison.OrdinalIgnoreCase)))
      {
        _isNameDirty = false;
        // The pending rename value is dropped together with its flag.
        _dirtyName = null;
      }
      else if ((newVal.Key.Equals("pointtype", System.StringComparison.OrdinalIgnoreCase)))
      {
        _isTypeDirty = false;
      }
      else if ((newVal.Key.Equals("step", System.StringComparison.OrdinalIgnoreCase)))
      {
        _isStepDirty = false;
      }
    }

    #region AFNamedObject Implementation
    #region Attribute Methods

    private System.Collections.Generic.IDictionary<string, object> GetAllAttributesFromServer()
    {
      System.Collections.Generic.IDictionary<string, object> retVal = null;

      AutoConnect();

      try
      {
        // Get the attributes
        retVal = PIMDAHelper.StreamGetAttributes(Stream, PIPointStreamAttributeFactory);
      }
      catch (System.Exception ex)
      {
        PIException.ConvertAndThrowException(Server, ex);
        // ConvertAndThrowException is expected to throw. This rethrow keeps the compiler satisfied
        // and rethrows the original if it does not.
        throw;
      }

      return retVal;
    }

    private System.Collections.Generic.IDictionary<string, object> GetAttributesFromServer(params string[] names)
    {
      System.Collections.Generic.IDictionary<string, object> retVal = null;

      // A null or empty name list returns null without connecting to the server.
      if ((names != null) && (names.Length > 0))
      {
        AutoConnect();

        try
        {
          System.Collections.Generic.IList<OSIsoft.PI.Net.StreamAttributeIdentifier> attrs = Server.GetStreamAttributeIdentifiers(names);

          // Get the attributes
          if (attrs != null)
            retVal = PIMDAHelper.StreamGetAttributes(Stream, attrs, PIPointStreamAttributeFactory);
          else
            retVal = new System.Collections.Generic.Dictionary<string, object>(names.Length, System.StringComparer.OrdinalIgnoreCase);
        }
        catch (System.Exception ex)
        {
          PIException.ConvertAndThrowException(Server, ex);
          throw;
        }
      }

      return retVal;
    }

    private System.Threading.Tasks.Task EnsureStandardAttributesLoadedAsync(System.Threading.CancellationToken cancellationToken)
    {
      // Streams that are already fully resolved skip the round trip.
      if (Stream.IsFullyResolved() == true)
        return System.Threading.Tasks.Task.CompletedTask;
      OSIsoft.PI.Net.StreamList subStreamList = new OSIsoft.PI.Net.StreamList(Stream.Channel);
      subStreamList.Add(Stream);
      System.Collections.Generic.IList<OSIsoft.PI.Net.StreamAttributeIdentifier> attrs = Server.GetStreamAttributeIdentifiers(MasterDictionary.LoadByDefaultAttributes);
      return OSIsoft.AF.PI.PIMDAHelper.GetAttributesStreamsAsync(
          subStreamList,
          attrs,
          PIPointStreamAttributeFactory,
          cancellationToken)
          .ContinueWith(
          (unused) =>
          {
            subStreamList.Dispose();
          }
      );
    }

    #endregion Attribute Methods
    #endregion AFNamedObject Implementation

    #region Conversions
    internal static AFValues AFValueCollectionToAFValues(System.Collections.Generic.IReadOnlyCollection<AFValue> values)
    {
      var retVal = new AFValues(values.Count);

      foreach (var item in values)
      {
        retVal.Add(item);
      }

      return retVal;
    }

    /// <summary>
    /// Converts an AFValue back to a standard AFValues collection.
    /// Uses a list of bare timestamps to reconstruct the full timestamps.
    /// </summary>
    /// <returns></returns>
    internal static AFValues AFValueCollectionToAFValues(System.Collections.Generic.IReadOnlyCollection<AFValue> values, System.Collections.Generic.IReadOnlyList<System.DateTime> times)
    {
      // Each value takes the timestamp at the same position, so both lists must have the same
      // length.
      if (values.Count != times.Count) throw new System.ArgumentException(AFSupport.FormatString(Properties.Resources.ERR_EventCountMismatch, values.Count, times.Count));

      var retVal = new AFValues(values.Count);

      var i = 0;
      foreach (var value in values)
      {
        // Cannot be reached after the count check above. It stops indexing past the times list if
        // the collection grows during enumeration.
        if (i >= times.Count) break;

        // Server timestamps may differ slightly from the requested ones, so each value takes back
        // the exact caller time by position.
        value.Timestamp = times[i];
        retVal.Add(value);
        i++;
      }

      return retVal;
    }
    #endregion

    #region Snapshot

    /// <summary>
    /// Returns the PI Point's snapshot (current value). This method is obsolete.
    /// </summary>
    [System.ComponentModel.Browsable(false)]
    [System.Obsolete("Use PIPoint.CurrentValue().")]
    public AFValue Snapshot()
    {
      return CurrentValue();
    }

    /// <summary>
    /// Returns the PI Point's defined current value.
    /// </summary>
    public AFValue CurrentValue()
    {
      AutoConnect();

      try
      {
        AFValue value = PIMDAHelper.StreamGetCurrentEvent(Stream, GetEventFactory());
        return value;
      }
      catch (System.Exception ex)
      {
        // A no-data error is returned as a NoData value stamped with the current time, not thrown.
        if (PIException.IsNoDataException(ex))
        {
          // PI 3.4.380 returns a no data exception when no data exists and the current value is requested.
          return AFValue.CreateSystemStateValue(AFSystemStateCode.NoData, AFTime.Now);
        }

        PIException.ConvertAndThrowException(Server, ex);
        throw;
      }
    }

    #endregion Snapshot

    #region EndOfStream

    /// <summary>
    /// Returns the PI Point's End of Stream value.
    /// The End of Stream is updated regardless of filters and is not backfilled.
    /// </summary>
    /// <returns></returns>
    public AFValue EndOfStream()
    {
      AutoConnect();

      try
      {
        // Grab the endofstream
        var retVal = PIMDAHelper.StreamGetEndOfStreamEvent(Stream, GetEventFactory());
        return retVal;
      }
      catch (System.Exception ex)
      {
        if (PIException.IsNoDataException(ex))
        {
          // PI 3.4.380 returns a no data exception when no data exists and the end of stream is requested.
          return AFValue.CreateSystemStateValue(AFSystemStateCode.NoData, AFTime.Now);
        }

        PIException.ConvertAndThrowException(Server, ex);
        throw;
      }
    }

    #endregion EndOfStream

    #region RecordedValue(s)

    /// <summary>
    /// Returns the <see cref="AFValue"/> corresponding to a specified time in a PI server.
    /// </summary>
    /// <param name="time">The time you want to retrieve a value at.</param>
    /// <param name="mode">
    /// Controls how the result is returned when the specified timestamp does not correspond to as an archive value:
    /// * Auto - Same as ExtracetOrCurrent
    /// * ExactOrCurrent - Returns an exact match of the timestamp or its current value.
    /// * ExactOrPrevious - Returns an exact match of the timestamp or the previous archive value.
    /// * ExactOrPreviousNoRetry - Same as ExactOrPrevious.
    /// * Exact - Returns an exact match of the timestamp. If PI can't find an exact match then it returns an error.
    /// * AtOrBefore - Same as Exact, but doesn't return an error if it can't find an exact match.
    /// * Interpolated - Interpolates the result based on the PI point's old-style interpolated data setting.
    /// </param>
    public AFValue RecordedValue(AFTime time, AFRetrievalMode mode = AFRetrievalMode.Auto)
    {
      AutoConnect();

      try
      {
        // Grab the event.
        var mappedMode = PIServer.ConvertAFRetrievalMode(mode);
        AFValue retVal = PIMDAHelper.StreamGetEvent(Stream, time, mappedMode, GetEventFactory());

        // Exact and AtOrBefore both go through the same exact-time correction; only Exact turns a
        // miss into no data.
        if (mode == AFRetrievalMode.Exact)
        {
          ProcessAFValueForExactTime(retVal, time, exactOnly: true);
        }
        else if (mode == AFRetrievalMode.AtOrBefore)
        {
          ProcessAFValueForExactTime(retVal, time, exactOnly: false);
        }

        return retVal;
      }
      catch (System.Exception ex)
      {
        if (PIException.IsNoDataException(ex))
        {
          // Documented to return this.  To do otherwise would break applications.
          return AFValue.CreateSystemNoDataFound(null, time);
        }

        PIException.ConvertAndThrowException(Server, ex);
        throw;
      }
    }

    //ETI 173860 - Workaround for exact retrieval limitation in PI Archive
    internal static void ProcessAFValueForExactTime(AFValue rtnValue, AFTime requestTime, bool exactOnly)
    {
      PITime t = new PITime(requestTime);

      // A returned time that matches the request at PI time precision is snapped back to the exact
      // requested AFTime.
      if (t.Equals(rtnValue.Timestamp))
      {
        //This is to workaround a known PI Archive limitation during Exact retrieval where exact times
        //may include a few nanoseconds so that what was retrieved is not exactly what was requested.
        rtnValue.Timestamp = requestTime;
      }
      else if (exactOnly)
      {
        // In exact mode a miss keeps the value object but marks it as no data at the requested
        // time.
        rtnValue.Measurement = AFMeasurement.VirtualNoData;
        rtnValue.Timestamp = requestTime;
      }
    }

    /// <summary>
    /// Returns the <see cref="AFValues"/> between the two specified times.
    /// </summary>
    /// <param name="timeRange">Identifies a range to retrieve values for.</param>
    /// <param name="boundaryType">
    /// Method used to compute begin value if begin time does not satisfy
    /// the point's compressing deviation limit condition (exception deviation):
    /// Inside: The first value in the results will be the first archive value inside the range.
    /// Outside: Additionally, includes archive value immediately outside the time range.
    /// Interpolated: Begin value will be interpolated even if it was not stored in the archive.
    /// </param>
    /// <param name="filterExpression">Filter evaluated over the returned data.</param>
    /// <param name="includeFilteredValues">If true, includes values that failed the filter criteria.</param>
    /// <param name="maxCount">Maximum number of values to return.</param>
    public AFValues RecordedValues(AFTimeRange timeRange, AFBoundaryType boundaryType, string filterExpression, bool includeFilteredValues, int maxCount = 0)
    {
      if (maxCount < 0 || maxCount > MAX_COUNT) throw new System.ArgumentOutOfRangeException("maxCount");

      // Always want the first value
      bool outsideBoundaryEvents = true;
      bool interpolateBoundaries = false;
      bool useFilterExpression = !string.IsNullOrEmpty(filterExpression);

      if (boundaryType == AFBoundaryType.Inside)
      {
        outsideBoundaryEvents = false;
      }
      else if (boundaryType == AFBoundaryType.Interpolated)
      {
        interpolateBoundaries = true;
      }

      // An outside boundary value uses one slot of the result, so a count of 1 would leave nothing
      // to interpolate from. The count is raised to 2 for that reason.
      if (outsideBoundaryEvents && maxCount == 1)
      {
        // We need to fudge - PI won't return enough to support interpolation as a start boundary at count 1.
        maxCount = 2;
      }

      AutoConnect();

      System.Collections.Generic.IReadOnlyCollection<AFValue> result;
      try
      {
        if (useFilterExpression)
        {
          result = PIMDAHelper.StreamGetFilteredEvents(
                      Stream,
                      timeRange.StartTime,
                      timeRange.EndTime,
                      maxCount == 0 ? MAX_COUNT : maxCount,
                      outsideBoundaryEvents,
                      filterExpression,
                      includeFilteredValues,
                      GetEventFactory()
                      );
        }
        else
        {
          result = PIMDAHelper.StreamGetEvents(
                      Stream,
                      timeRange.StartTime,
                      timeRange.EndTime,
                      maxCount,
                      outsideBoundaryEvents,
                      GetEventFactory()
                      );
        }
      }
      catch (System.Exception ex)
      {
        PIException.ConvertAndThrowException(Server, ex);
        throw;
      }

      AFValues values = AFValueCollectionToAFValues(result);
      values.SetPIPoint(this, false);

      if (interpolateBoundaries == true)
      {
        bool isReversed = timeRange.StartTime > timeRange.EndTime;
        bool needServerInterpolatedValue = false;

        // Check if we received max number of values and end time isn't included
        if ((maxCount > 0) && (maxCount == values.Count))
        {
          if (isReversed == true)
          {
            if (timeRange.EndTime < values[values.Count - 1].Timestamp)
            {
              needServerInterpolatedValue = true;
            }
          }
          else if (timeRange.EndTime > values[values.Count - 1].Timestamp)
          {
            needServerInterpolatedValue = true;
          }
        }

        if (needServerInterpolatedValue == true)
        {
          if (useFilterExpression == true)
          {
            HandleFilterInterpolatedBoundary(values, timeRange.StartTime, filterExpression, includeFilteredValues, !isReversed);
          }
          else
          {
            HandleInterpolatedAtStart(values, timeRange.StartTime, isReversed);
          }
        }
        else
        {
          // Using AF mechanism to interpolate values to include the end points if requested, and are necessary.
          AFTimeRange timeRangeToUse = timeRange;
          // The AF boundary helpers expect ascending order, so the range and values are flipped
          // before the call and flipped back after it.
          if (isReversed == true)
          {
            timeRangeToUse = new AFTimeRange(timeRange.EndTime, timeRange.StartTime);
            values.Reverse();
          }
          if (useFilterExpression == true)
          {
            HandleFilterInterpolatedBoundary(values, timeRangeToUse, filterExpression, includeFilteredValues);
          }
          else
          {
            HandleInterpolatedBoundary(values, timeRangeToUse);
          }

          if (isReversed == true)
          {
            // Going backwards, so reverse values back to expected order.
            values.Reverse();
          }
        }
      }

      return values;
    }

    /// <summary>
    /// Returns a list of recorded <see cref="AFValues"/> beginning at the specified timestamp.
    /// </summary>
    /// <param name="startTime">The first timestamp to retrieve values at.</param>
    /// <param name="count">The number of values to return. Must be positive.</param>
    /// <param name="forward">True if search is in forward time.</param>
    /// <param name="boundaryType">See RecordedValues for information.</param>
    /// <param name="filterExpression">See RecordedValues for information.</param>
    /// <param name="includeFilteredValues">See RecordedValues for information.</param>
    public AFValues RecordedValuesByCount(AFTime startTime, int count, bool forward, AFBoundaryType boundaryType, string filterExpression, bool includeFilteredValues)
    {
      if (count <= 0 || count > MAX_COUNT) throw new System.ArgumentException(AFSupport.FormatString(Properties.Resources.ERR_INVALID_COUNT, MAX_COUNT), "count");

      // Always want the first and last value
      bool outsideBoundaryEvents = true;
      bool interpolateBoundaries = false;
      // In backward retrieval the start boundary value is interpolated by the server.
      bool useServerBoundaryInterpolation = !forward;
      bool useFilterExpression = !string.IsNullOrEmpty(filterExpression);
      // One extra value is fetched so a boundary value can be handled without shortening the
      // requested count.
      int maxCount = count + 1; // Account for extra boundary value.

      if (boundaryType == AFBoundaryType.Inside)
      {
        outsideBoundaryEvents = false;
      }
      else if (boundaryType == AFBoundaryType.Interpolated)
      {
        interpolateBoundaries = true;
      }

      AutoConnect();

      System.Collections.Generic.IReadOnlyCollection<AFValue> result;
      try
      {
        if (useFilterExpression)
        {
          result = PIMDAHelper.StreamGetFilteredEvents(
                      Stream,
                      startTime,
                      maxCount,
                      !forward,
                      outsideBoundaryEvents,
                      filterExpression,
                      includeFilteredValues,
                      GetEventFactory());
        }
        else
        {
          result = PIMDAHelper.StreamGetEvents(
                      Stream,
                      startTime,
                      maxCount,
                      !forward,
                      outsideBoundaryEvents,
                      GetEventFactory());
        }
      }
      catch (System.Exception ex)
      {
        PIException.ConvertAndThrowException(Server, ex);
        throw;
      }

      AFValues values = AFValueCollectionToAFValues(result);
      values.SetPIPoint(this, false);

      if (interpolateBoundaries == true)
      {
        if (useFilterExpression == true)
        {
          HandleFilterInterpolatedBoundary(values, startTime, filterExpression, includeFilteredValues, forward);
        }
        else
        {
          HandleInterpolatedAtStart(values, startTime, useServerBoundaryInterpolation);
        }
      }

      // The count plus one extra boundary value was requested. Only entries past the requested
      // count are cut from the end, so the start value, possibly interpolated, stays. Example:
      // count 5 with 6 values back removes only index 5.
      if (values.Count > count)
      {
        // We only want to remove extra from end, not the expected end as that is interpolated whenever included.
        int numberToRemove = values.Count - count;
        values.RemoveRange(count, numberToRemove);
      }

      return values;
    }

    /// <summary>
    /// Gets the <see cref="AFValue"/> of a PI point at the specified times using the specified mode.
    /// </summary>
    /// <param name="times">The times to retrieve values at.</param>
    /// <param name="mode">
    /// Controls how the result is returned when the specified timestamp does not correspond to as an archive value:
    /// * Auto - Same as ExtracetOrCurrent
    /// * ExactOrCurrent - Returns an exact match of the timestamp or its current value.
    /// * ExactOrPrevious - Returns an exact match of the timestamp or the previous archive value.
    /// * ExactOrPreviousNoRetry - Same as ExactOrPrevious.
    /// * Exact - Returns an exact match of the timestamp. If PI can't find an exact match then it returns an error.
    /// * AtOrBefore - Same as Exact, but doesn't return an error if it can't find an exact match.
    /// * Interpolated - Interpolates the result based on the PI point's old-style interpolated data setting.
    /// </param>
    public AFValues RecordedValuesAtTimes(System.Collections.Generic.IList<AFTime> times, AFRetrievalMode mode)
    {
      if (times == null) throw new System.ArgumentNullException("times");
      bool ascending;
      if (AFData.IsTimeArrayMonotonic(times, out ascending) == false)
      {
        throw new System.ArgumentException(Properties.Resources.ERR_TIMES_NOT_MONOTONIC, "times");
      }

      // Servers without bulk support fall back to one call per time.
      if (Server.Supports(PIServerFeature.BulkRecordedValuesAtTimes) == false)
      {
        return IterativeRecordedValuesAtTimes(times, mode);
      }

      // Convert the times array into event times.
      var eventTimes = new System.Collections.Generic.List<System.DateTime>();
      foreach (var timestamp in times)
      {
        eventTimes.Add(timestamp);
      }

      var mappedMode = PIServer.ConvertAFRetrievalMode(mode);

      AutoConnect();

      AFValues retVal;

      try
      {
        retVal = AFValueCollectionToAFValues(PIMDAHelper.StreamGetEvents(Stream, eventTimes, mappedMode, GetEventFactory()));

        if (mode == AFRetrievalMode.Exact)
        {
          // The exact-time correction runs on the whole list before ownership is set.
          PIPointList.ProcessAFValuesForExactTime(retVal, times, exactOnly: true);
        }
        else if (mode == AFRetrievalMode.AtOrBefore)
        {
          PIPointList.ProcessAFValuesForExactTime(retVal, times, exactOnly: false);
        }

        retVal.SetPIPoint(this);
      }
      catch (System.Exception ex)
      {
        PIException.ConvertAndThrowException(Server, ex);
        throw;
      }

      return retVal;
    }

    internal AFValues IterativeRecordedValuesAtTimes(System.Collections.Generic.IList<AFTime> times, AFRetrievalMode mode)
    {
      AFValue[] resultArray = null;

      if (Server.SupportsParallelRPC() == true)
      {
        resultArray = new AFValue[times.Count];
        var taskList = new System.Collections.Generic.List<System.Threading.Tasks.Task>(times.Count);

        // Make parallel calls to PI to read events.
        for (int i = 0; i < times.Count; i++)
        {
          // Each task writes only its own slot, so the shared array needs no locking. Failures are
          // wrapped by the retry wrapper and do not escape as task faults.
          taskList.Add(Server.TaskFactoryForPIDataAccess.StartNew(PIServer.RetryWrapperParams<AFValue>.RetryWrapper, new PIServer.RetryWrapperParamsForPointByTime<AFValue>
          {
            ResultIndex = i,
            ResultArray = resultArray,
            Action = (index) =>
            {
              resultArray[index] = RecordedValue(times[index], mode);
            },
            Point = this,
            RequestTimes = times
          }));
        }

        System.Threading.Tasks.Task.WaitAll(taskList.ToArray());
      }
      else
      {
        resultArray = new AFValue[times.Count];
        for (int i = 0; i < times.Count; i++)
        {
          try
          {
            var result = RecordedValue(times[i], mode);
            resultArray[i] = result;
          }
          catch (System.Exception ex)
          {
            // A failure at one time is stored as an exception value in its slot, so the other
            // times are still read.
            resultArray[i] = PIServer.RetryWrapperParamsForPointByTime<AFValue>.WrapExceptionStatic(ex, new PIServer.RetryWrapperParamsForPointByTime<AFValue>
            {
              Point = this,
              ResultIndex = i,
              RequestTimes = times
            });
          }
        }
      }

      // If the first read generates an exception because of bad collective, we need to throw it.
      if (resultArray[0] != null && resultArray[0].IsGood == false && resultArray[0].IsValueException == true)
      {
        var exceptionValue = resultArray[0].Value as System.Exception;
        if (exceptionValue != null)
          throw exceptionValue;
      }

      // Convert values into collection.
      var returnValues = new AFValues();
      foreach (var result in resultArray)
      {
        returnValues.Add(result);
      }

      return returnValues;
    }
    #endregion RecordedValue(s)

    #region PlotValues
    /// <summary>
    /// Returns the plot values (recorded time, minimum value, first value, maximum value, last value) between the specified times.
    /// </summary>
    /// <param name="timeRange">Identifies the time range to retrieve values for.</param>
    /// <param name="intervals">Used to pass the pixel bandwidth for display (number of time periods that the interval will be divided into).</param>
    public AFValues PlotValues(AFTimeRange timeRange, int intervals)
    {
      // Zero or negative pixel counts are rejected before connecting.
      if (intervals <= 0) throw new System.ArgumentOutOfRangeException("intervals");

      AutoConnect();

      try
      {
        // Ugly backwards stuff.
        System.DateTime startTime = timeRange.StartTime;
        System.DateTime endTime = timeRange.EndTime;
        bool isReversed = false;
        // The server reads plot values in ascending order only, so a backward range is swapped and
        // the result reversed afterwards.
        if (startTime > endTime)
        {
          endTime = timeRange.StartTime;
          startTime = timeRange.EndTime;
          isReversed = true;
        }

        AFValues result = AFValueCollectionToAFValues(PIMDAHelper.StreamGetPlotEvents(Stream, startTime, endTime, intervals, GetEventFactory()));

        if (isReversed)
        {
          result.Reverse();
        }

        result.SetPIPoint(this, false);

        return result;
      }
      catch (System.Exception ex)
      {
        PIException.ConvertAndThrowException(Server, ex);
        throw;
      }
    }
    #endregion PlotValues

    #region InterpolatedValue(s)

    /// <summary>
    /// Gets a single interpolated value at a specified time.
    /// </summary>
    /// <param name="time">An <see cref="AFTime"/> object that represents the time at which to calculate the value.</param>
    public AFValue InterpolatedValue(AFTime time)
    {
      if (time == null) throw new System.ArgumentNullException("time");

      AutoConnect();

      try
      {
        AFValue retVal = PIMDAHelper.StreamGetEvent(Stream, time, OSIsoft.PI.Net.ArchiveMode.Interpolated, GetEventFactory());
        // The request time replaces the server's timestamp, removing any sub-tick difference.
        retVal.Timestamp = time;
        return retVal;
      }
      catch (System.Exception ex)
      {
        if (PIException.IsNoDataException(ex))
        {
          return AFValue.CreateSystemStateValue(AFSystemStateCode.NoData, time);
        }

        PIException.ConvertAndThrowException(Server, ex);
        throw;
      }
    }

    /// <summary>
    /// Returns interpolated values for the specified time range and interval.
    /// </summary>
    /// <param name="timeRange">Identifies a range to retrieve values for.</param>
    /// <param name="interval">Identifies the size of the interval to use.</param>
    /// <param name="filterExpression">Filter evaluated over the returned data.</param>
    /// <param name="includeFilteredValues">If true, includes values that failed the filter criteria.</param>
    public AFValues InterpolatedValues(AFTimeRange timeRange, AFTimeSpan interval, string filterExpression, bool includeFilteredValues)
    {
      bool isReversed = timeRange.StartTime > timeRange.EndTime;

      AFValues retVal = null;

      // Calendar math for January 1, 1984 gives a problem with timespans of exactly 1 month.
      System.Collections.Generic.IList<AFTimeIntervalDefinition> intervalDefns = interval.GetEvenTimeIntervalDefinitions(timeRange);

      // One definition means even spacing, handled as a count query. The count is intervals plus
      // one so both ends are included: 24 one-hour intervals give 25 values. Several definitions
      // come from uneven spans such as months and are expanded into explicit timestamps.
      if (intervalDefns.Count == 1)
      {
        // Create Evenly Spaced Interpolated Values
        retVal = InterpolatedValuesByCount(intervalDefns[0].Range, intervalDefns[0].NumberOfIntervals + 1, filterExpression, includeFilteredValues);
      }
      else if (intervalDefns.Count > 1)
      {
        // Create non-evenly spaced interpolated values (monthly, year adjustment)
        System.Collections.Generic.IList<AFTime> timestamps = AFData.IntervalDefinitionsToTimestamps(intervalDefns);

        retVal = InterpolatedValuesAtTimes(timestamps, filterExpression, includeFilteredValues);
      }

      // When intervalDefns is empty, retVal is still null at this point.
      if (isReversed == true)
      {
        // Going backwards, so reverse values back to expected order.
        retVal.Reverse();
      }

      return retVal;
    }

    /// <summary>
    /// Returns interpolated values for the specified time range and number of values.
    /// </summary>
    /// <param name="timeRange">Identifies a range to retrieve values for.</param>
    /// <param name="numberOfValues">The number of interpolated values that should be returned between the start and end times, evenly dispersed. To get the boundary values, specify a value > 2. </param>
    /// <param name="filterExpression">Filter evaluated over the returned data.</param>
    /// <param name="includeFilteredValues">If true, includes values that failed the filter criteria.</param>
    public AFValues InterpolatedValuesByCount(AFTimeRange timeRange, int numberOfValues, string filterExpression, bool includeFilteredValues)
    {
      if (numberOfValues <= 0) throw new System.ArgumentOutOfRangeException("numberOfValues");

      System.Collections.Generic.IReadOnlyCollection<AFValue> result;

      // Sub-second spacing is generated locally and read as explicit times instead of as a server
      // count query.
      if (IsSubSecondInterpolatedQuery(timeRange, numberOfValues) == true)
      {
        System.Collections.Generic.IList<OSIsoft.AF.Time.AFTime> generatedTimes = OSIsoft.AF.Time.AFTime.GenerateEvenTimestamps(timeRange, numberOfValues);
        return InterpolatedValuesAtTimes(generatedTimes, filterExpression, includeFilteredValues);
      }

      AutoConnect();
      try
      {
        if (string.IsNullOrEmpty(filterExpression))
        {
          result = PIMDAHelper.StreamGetInterpolatedEvents(Stream, timeRange.StartTime, timeRange.EndTime, numberOfValues, GetEventFactory());
        }
        else
        {
          result = PIMDAHelper.StreamGetFilteredInterpolatedEvents(Stream, timeRange.StartTime, timeRange.EndTime, numberOfValues, filterExpression, includeFilteredValues, GetEventFactory());
        }
      }
      catch (System.Exception ex)
      {
        PIException.ConvertAndThrowException(Server, ex);
        throw;
      }

      AFValues retVal = AFValueCollectionToAFValues(result);
      retVal.SetPIPoint(this, false);
      return retVal;
    }

    /// <summary>
    /// Returns interpolated values at the specified times.
    /// </summary>
    /// <param name="times">Specifies the times for which to calculate an interpolated value. These times must be in chronological order.</param>
    /// <param name="filterExpression">Filter evaluated over the returned data.</param>
    /// <param name="includeFilteredValues">If true, includes values that failed the filter criteria.</param>
    public AFValues InterpolatedValuesAtTimes(System.Collections.Generic.IList<AFTime> times, string filterExpression, bool includeFilteredValues)
    {
      if (times == null) throw new System.ArgumentNullException("times");
      bool ascending;
      if (AFData.IsTimeArrayMonotonic(times, out ascending) == false)
      {
        throw new System.ArgumentException(Properties.Resources.ERR_TIMES_NOT_MONOTONIC, "times");
      }

      // Convert the times array into event times.
      var eventTimes = new System.Collections.Generic.List<System.DateTime>();
      foreach (var timestamp in times)
      {
        eventTimes.Add(timestamp);
      }

      System.Collections.Generic.IReadOnlyCollection<AFValue> tmpResult;
      AFValues retVal;

      AutoConnect();
      try
      {
        if (string.IsNullOrEmpty(filterExpression))
        {
          tmpResult = PIMDAHelper.StreamGetEvents(Stream, eventTimes, GetEventFactory());
          retVal = AFValueCollectionToAFValues(tmpResult, eventTimes);
        }
        else
        {
          tmpResult = PIMDAHelper.StreamGetFilteredEvents(Stream, eventTimes, filterExpression, includeFilteredValues, GetEventFactory());
          // Filtered results may drop times, so positional matching would misalign. Each value is
          // matched forward to the next request time that is equal at PI precision.
          if (tmpResult.Count < eventTimes.Count) // Only the segmented case is an issue; filtered results do not return all times.
          {
            int count = tmpResult.Count;
            int timeIdx = 0;
            retVal = new AFValues(count);

            foreach (var value in tmpResult)
            {
              while (timeIdx < times.Count && times[timeIdx].EqualsPITime(value.Timestamp) == false)
              {
                timeIdx++;
              }

              // A value with no matching time is kept with its server timestamp. The search index
              // still moves past the end.
              if (timeIdx >= times.Count)
              {
                // Unexpected result (has filter been performed by multiple sources?).
                retVal.Add(value);
              }
              else
              {
                value.Timestamp = times[timeIdx];
                retVal.Add(value);
              }

              // Moves past the matched time so the next value cannot reuse it; this relies on both
              // sequences being in the same order.
              timeIdx++;
            }
          }
          else
          {
            retVal = AFValueCollectionToAFValues(tmpResult, eventTimes);
          }
        }

        retVal.SetPIPoint(this, false);
      }
      catch (System.Exception ex)
      {
        PIException.ConvertAndThrowException(Server, ex);
        throw;
      }

      return retVal;
    }

    #endregion InterpolatedValue(s)

    #region Summary(s)

    /// <summary>
    /// Returns the specified summary for the specified time range.
    /// </summary>
    /// <param name="timeRange">Identifies the time range to compute the summary over.</param>
    /// <param name="summaryType">Type of Summary desired.</param>
    /// <param name="calcBasis">Representation used for weighting.</param>
    /// <param name="timeType">The type of timestamp to return.</param>
    public System.Collections.Generic.IDictionary<AFSummaryTypes, AFValue> Summary(AFTimeRange timeRange, AFSummaryTypes summaryType, AFCalculationBasis calcBasis, AFTimestampCalculation timeType)
    {
      if (summaryType == AFSummaryTypes.None)
      {
        throw new System.ArgumentOutOfRangeException("summaryType");
      }

      // A single summary is a Summaries call whose one interval spans the whole range.
      AFTimeSpan timeSpan = new AFTimeSpan(timeRange.Span);

      System.Collections.Generic.IDictionary<AFSummaryTypes, AFValues> results = Summaries(timeRange, timeSpan, summaryType, calcBasis, timeType);

      if (results != null)
      {
        var retVal = new System.Collections.Generic.Dictionary<AFSummaryTypes, AFValue>();
        foreach (System.Collections.Generic.KeyValuePair<AFSummaryTypes, AFValues> pair in results)
        {
          // Summary types with no result are left out of the dictionary instead of mapping to
          // null.
          if (pair.Value.Count > 0)
          {
            retVal.Add(pair.Key, pair.Value[0]);
          }
        }

        return retVal;
      }

      return null;
    }

    /// <summary>
    /// Returns the summary values of the PI point over equal time periods.
    /// </summary>
    /// <param name="timeRange">Time range over which to compute the summaries.</param>
    /// <param name="summaryDuration">Identifies the size of the time intervals.</param>
    /// <param name="summaryType">Type of summary desired.</param>
    /// <param name="calcBasis">Archive representation used for weighting.</param>
    public System.Collections.Generic.IDictionary<AFSummaryTypes, AFValues> Summaries(AFTimeRange timeRange, AFTimeSpan summaryDuration, AFSummaryTypes summaryType, AFCalculationBasis calcBasis, AFTimestampCalculation timeType)
    {
      if (summaryType == AFSummaryTypes.None)
      {
        throw new System.ArgumentOutOfRangeException("summaryType");
      }

      bool isReversed = timeRange.StartTime > timeRange.EndTime;

      // Calendar math for January 1, 1984 gives a problem with timespans of exactaly 1 month.
      System.Collections.Generic.IList<AFTimeIntervalDefinition> intervalDefinitions = summaryDuration.GetEvenTimeIntervalDefinitions(timeRange);

      return SummariesDR(intervalDefinitions, isReversed, summaryType, calcBasis, timeType, null);
    }

    /// <summary>
    /// Returns the summary values of the PI point over the specified time intervals.
    /// </summary>
    /// <param name="intervalDefinitions">Defines the time range and the number of subintervals, which determines the number of summary intervals returned.</param>
    /// <param name="reverseTime">Indicate the time direction to follow.</param>
    /// <param name="summaryType">Type of summary desired.</param>
    /// <param name="calcBasis">Representation used for weighting.</param>
    public System.Collections.Generic.IDictionary<AFSummaryTypes, AFValues> Summaries(System.Collections.Generic.IList<AFTimeIntervalDefinition> intervalDefinitions, bool reverseTime, AFSummaryTypes summaryType, AFCalculationBasis calcBasis, AFTimestampCalculation timeType)
    {
      if (summaryType == AFSummaryTypes.None)
      {
        throw new System.ArgumentOutOfRangeException("summaryType");
      }
      return SummariesDR(intervalDefinitions, reverseTime, summaryType, calcBasis, timeType, null);
    }

    internal System.Collections.Generic.IDictionary<AFSummaryTypes, AFValues> SummariesDR(System.Collections.Generic.IList<AFTimeIntervalDefinition> intervalDefinitions, bool reverseTime, AFSummaryTypes summaryType, AFCalculationBasis calcBasis, AFTimestampCalculation timeType, AFAttribute attribute)
    {
      // An empty list is rejected with the same null-argument exception as a null list.
      if ((intervalDefinitions == null) || (intervalDefinitions.Count == 0))
      {
        throw new System.ArgumentNullException("intervalDefinitions");
      }

      System.Collections.Generic.List<System.DateTime> intervalStartTimes;
      System.Collections.Generic.List<int> intervals;
      System.Collections.Generic.List<AFTime> times;
      PIServer.IntervalDefinitionsToSummaryArrays(intervalDefinitions, out intervalStartTimes, out intervals, out times);

      var summaryFly = new AFSummaryTypesHelper(summaryType);
      // This cast relies on the AF and PI Net calculation basis enums sharing integer values.
      OSIsoft.PI.Net.CalculationBasis piCalcBasis = (OSIsoft.PI.Net.CalculationBasis)((int)calcBasis);

      // Use AF basis mapping to PI Net basis mapping.
      // AF basis is in reverse order to PI Net basis. When requesting an event weighted calculation against
      // a reverse time order range, explicitly use the PI Net basis for reverse event weighted.
      // This avoids extra calculations later to create event weighted summaries in reverse order by
      // going forward and then reversing all values.
      if (reverseTime == true && calcBasis == AFCalculationBasis.EventWeighted && times.Count > 2)
      {
        piCalcBasis = OSIsoft.PI.Net.CalculationBasis.ReverseEventWeighted;
      }

      AutoConnect();

      System.Collections.Generic.IEnumerable<PISummaryResultWrapper> result;
      try
      {
        result = PIMDAHelper.StreamGetSummary(
                  Stream,
                  intervalStartTimes,
                  intervals,
                  false,
                  summaryFly.PISummariesType,
                  piCalcBasis,
                  GetSummaryResultFactory());
      }
      catch (System.Exception ex)
      {
        var netException = ex as OSIsoft.PI.Net.PIException;
        // A bad time range status from the server surfaces as an ArgumentException naming
        // intervalDefinitions, not as a converted server exception.
        if ((netException != null) && (netException.StatusCode == (int)OSIsoft.PI.Net.PIStatusCode.PI_BadTimeRange))
        {
          throw new System.ArgumentException(Properties.Resources.ERR_TIME_INTERVALS_INVALID, "intervalDefinitions");
        }

        PIException.ConvertAndThrowException(Server, ex);
        throw;
      }

      //Preserve whether time was automatically selected
      bool blnAutoTime = timeType == AFTimestampCalculation.Auto;

      // Adjust timestamps
      if (timeType == AFTimestampCalculation.MostRecentTime)
      {
        // MostRecentTime stamps each interval with its end, so the first boundary time is dropped;
        // other modes stamp with the start, so the last boundary is dropped. With three boundaries
        // 0h, 1h, 2h, this leaves 1h and 2h, or 0h and 1h, giving one timestamp per summary
        // interval.
        times.RemoveAt(0);
      }
      else
      {
        times.RemoveAt(times.Count - 1);
      }

      System.Collections.Generic.IDictionary<AFSummaryTypes, AFValues> retVal = PIServer.ConvertSummaryResults(result, summaryFly, times, blnAutoTime);
      foreach (System.Collections.Generic.KeyValuePair<AFSummaryTypes, AFValues> pair in retVal)
      {
        // Summaries come back in forward order, so each collection is reversed in place when time
        // runs backwards.
        if (reverseTime)
        {
          pair.Value.Reverse();
        }

        // An attribute, when given, takes the place of the point as the owner of the returned
        // values.
        if (attribute != null)
        {
          pair.Value.Attribute = attribute;
        }
        else
        {
          pair.Value.PIPoint = this;
        }
      }

      return retVal;
    }
    #endregion Summary(s)
  }
}
