using System;
using System.Collections.Generic;
using OSIsoft.AF.Asset;
using OSIsoft.AF.Time;
using OSIsoft.AF.Search;
using OSIsoft.AF.PI;
using OSIsoft.AF.Diagnostics;

namespace OSIsoft.AF.Data
{
  /// <summary>
  /// Base class for a polling/event-sweeping event source starting from a custom point in time.
  /// </summary>
  public class AFTimeBasedEventSource : IAFEventSourceWithUpdatableContext<AFAttribute>
  {
    internal const int DefaultRecordedValuesMaxEventCount = 100;

    #region Constructors

    public AFTimeBasedEventSource()
    {
      // The setter also derives the buffer refresh span, so assigning the default this way keeps
      // both fields consistent.
      RetrievalSpan = DefaultRetrievalSpan;
    }

    #endregion

    #region IAFEventSource Abstract Implementation

    void IAFEventSource<AFAttribute>.DumpStreams(object filterKey)
    {
      foreach (KeyValuePair<AFAttribute, streamRecord> kp in _streamToMetadata)
      {
        _eventSink.ReportStreamInfo(kp.Key, kp.Value, true, "system of record");
      }
    }

    void IAFEventSource<AFAttribute>.SetEventSink(IAFEventSink<AFAttribute> eventSink)
    {
      // The sink can be set only once, and it must be set before any method that publishes or
      // reports errors.
      if (_eventSink != null)
      {
        throw new InvalidOperationException(AF.Properties.Resources.ERR_SETEVENTSINK);
      }
      _eventSink = eventSink;
    }

    DataPipeSignupResult IAFEventSource<AFAttribute>.QueueAddSignup(AFAttribute stream, object streamInfo)
    {
      // A null attribute returns an error result instead of throwing, so the pipe can report it
      // per signup.
      if (stream == null)
        return DataPipeSignupResult.WithError(new ArgumentNullException(nameof(stream)));

      try
      {
        // add the thing itself
        Exception er = AddSignup(stream);
        if (er != null)
        {
          // A rejection returned by AddSignup leaves no record, so nothing is cached or published
          // for it.
          return DataPipeSignupResult.WithError(er);
        }
      }
      catch (Exception e)
      {
        return DataPipeSignupResult.WithError(e);
      }

      AFData src = stream.Data;
      streamRecord newItem;
      // Outside-event horizon mode uses the specialized record type. All other modes pass whether
      // the pipe is not end-of-stream.
      if (_dataPipeContext.EventHorizonMode != AFEventHorizonMode.TimeOffsetWithOutsideEvent)
      {
        newItem = new streamRecord(src, streamInfo, !(_dataPipeContext.IsEndOfStreamPipe));
      }
      else
      {
        newItem = new streamRecordWithOutsideEvent(src, streamInfo);
      }
      // Dictionary.Add throws on a duplicate attribute. Because AddSignup has already run, a
      // repeated signup raises here instead of returning an error result.
      _streamToMetadata.Add(stream, newItem);
      _pendingAddSignup.Add(newItem);
      return DataPipeSignupResult.Success;
    }

    int IAFEventSource<AFAttribute>.ProcessAddSignups(bool getInitialEvents)
    {
      if (_pendingAddSignup == null)
      {
        return 0;
      }
      if (_pendingAddSignup.Count == 0)
      {
        return 0;
      }
      // Timing records are per scan. They are cleared here and at the start of GetEvents, then
      // reported to the context as sub-items at the end.
      _topTimeConsumers.Clear();
      _currentScanEventCount = 0;

      AFTime currentQueryHorizon = _dataPipeContext.GetQueryEventHorizon();
      AFTime eosRetrievalTime;
      // The first batch of signups sets the shared retrieval end. Later signups fill their caches
      // only up to that same end, so every stream stays on one window boundary.
      if (_bHasRetrievalEndTime)
      {
        eosRetrievalTime = _lastRetrievalEndTime;
      }
      else if (_dataPipeContext.IsEndOfStreamPipe)
      {
        // No window exists yet in end-of-stream mode, so the first end is one retrieval span past
        // the pipe's query time.
        eosRetrievalTime = _dataPipeContext.GetQueryTime() + _retrievalSpan;
      }
      else
      {
        eosRetrievalTime = currentQueryHorizon;
      }
      foreach (streamRecord item in _pendingAddSignup)
      {
        // The initial event is computed even when getInitialEvents is false. Only publishing is
        // skipped, so any state GetInitialEvent sets up on the record is always prepared.
        AFValue initialEvent = item.GetInitialEvent(currentQueryHorizon);
        if (getInitialEvents)
        {
          AFDataPipeEvent e = new AFDataPipeEvent(AFDataPipeAction.Add, initialEvent);
          e.PreviousEventAction = AFDataPipePreviousEventAction.PreviousEventArchived;
          _currentScanEventCount += 1;
          _eventSink.PublishEvent(e, item._metaData);
        }
      }
      // End-of-stream pipes do not prefill the cache here; their values come through GetEvents
      // instead.
      if (!_dataPipeContext.IsEndOfStreamPipe)
      {
        GetListDataForCache(_pendingAddSignup, eosRetrievalTime);
      }
      if (!_bHasRetrievalEndTime)
      {
        _lastRetrievalEndTime = eosRetrievalTime;
        _bHasRetrievalEndTime = true;
      }
      // Records are cleared only after caching, so they stay in _streamToMetadata while the
      // pending list is emptied.
      _pendingAddSignup.Clear();

      foreach (var record in _topTimeConsumers)
        _dataPipeContext.AddUpdateTimerSubItem(record.Attribute.GetPath(), record.ElapsedTime, record.EventCount);

      return _currentScanEventCount;
    }

    protected virtual object GetUpdateToken(AFAttribute stream)
    {
      if (stream == null) return null;
      return stream.ConfigString;
    }
    object IAFEventSource<AFAttribute>.GetTokenForChangingStream(AFAttribute stream)
    {
      return GetUpdateToken(stream);
    }

    protected virtual bool IsUpdatedSignupChanged(AFAttribute stream, object streamUpdateToken)
    {
      if (stream == null) return false;
      // A changed config string means the attribute's data reference differs, which triggers a
      // resubscribe. The token is the config string captured by GetUpdateToken.
      return !string.Equals((string)streamUpdateToken, stream.ConfigString);
    }
    DataPipeUpdateAction IAFEventSource<AFAttribute>.ValidateChangedStream(AFAttribute stream, object streamToken)
    {
      if (this.IsUpdatedSignupChanged(stream, streamToken))
        return DataPipeUpdateAction.Resubscribe;

      return DataPipeUpdateAction.Unchanged;
    }

    object IAFEventSource<AFAttribute>.QueueRemoveSignup(AFAttribute stream, object routingToken)
    {
      try
      {
        RemoveSignup(stream);
      }
      catch (Exception ex)
      {
        if (AFETWTrace.IsErrorEnabled)
          AFETWTrace.WriteError(ex);
      }

      // remove it from our subscription list
      return RemoveRecord(stream);
    }

    private object RemoveRecord(AFAttribute stream)
    {
      streamRecord previousRecord;
      // A stream that is unknown returns null metadata instead of throwing.
      if (_streamToMetadata.TryGetValue(stream, out previousRecord))
      {
        _streamToMetadata.Remove(stream);
        // The cache is cleared on removal so buffered values for a dropped stream are not
        // published later.
        previousRecord._dataCache.ClearCache();
        return previousRecord._metaData;
      }
      return null;
    }

    void IAFEventSource<AFAttribute>.ProcessRemoveSignups()
    {
    }

    bool IAFEventSource<AFAttribute>.TryGetMetadataForStream(AFAttribute stream, object routingToken, out object streamInfo)
    {
      streamRecord previousRecord;
      var found = _streamToMetadata.TryGetValue(stream, out previousRecord);
      streamInfo = found ? previousRecord._metaData : null;
      return found;
    }

    void IAFEventSource<AFAttribute>.SetMetadataForStream(AFAttribute stream, object routingToken, object streamInfo)
    {
      streamRecord previousRecord;
      if (_streamToMetadata.TryGetValue(stream, out previousRecord))
      {
        previousRecord._metaData = streamInfo;
      }
    }

    /// <summary>
    /// Process the list of events that are ready since last call, or start up the task process of
    /// retrieving and ready the next event, etc.
    /// </summary>
    /// <param name="hasMoreEvents">Indicates whether this source has more events ready. If true,
    /// the caller need not wait to call it again.</param>
    /// <returns>The number of pending events available from this source.</returns>
    int IAFEventSource<AFAttribute>.GetEvents(out bool hasMoreEvents)
    {
      // With no signups, the scan does no retrieval and reports no timing.
      if (_streamToMetadata.Count == 0)
      {
        hasMoreEvents = false;
        return 0;
      }

      _topTimeConsumers.Clear();
      _currentScanEventCount = 0;

      if (_dataPipeContext.IsEndOfStreamPipe)
      {
        // This is reset on every scan. PublishEOSForAllItems or PublishEOSDataForOneItem sets it
        // again when a stream holds back values beyond its per-call limit.
        _bHasMoreEOSEvents = false;

        // getting last N events for all
        AFTime bufferRefreshTime = _dataPipeContext.GetQueryTime() + _bufferRefreshSpan;
        if (NeedDataRetrieval(bufferRefreshTime))
        { // create the next range
          // In end-of-stream mode the window is measured from the query time, not from the event
          // horizon. Example: a query time of 10:00 with the default span gives a refresh time of
          // 10:01 and an end of 10:03.
          _lastRetrievalEndTime = bufferRefreshTime + _retrievalSpan;
          GetEOSDataFromSource(_lastRetrievalEndTime);
        }
      }
      else
      {
        AFTime bufferRefreshTime = _dataPipeContext.GetQueryEventHorizon() + _bufferRefreshSpan;
        if (NeedDataRetrieval(bufferRefreshTime))
        { // create the next range
          AFTime nextEndTime = bufferRefreshTime + _retrievalSpan;
          // Start one tick past the previous end so a value stamped exactly at the old end time is
          // not fetched twice.
          AFTime startTime = _lastRetrievalEndTime + TimeSpan.FromTicks(1);
          AFTimeRange range = new AFTimeRange(startTime, nextEndTime);
          GetDataFromSource(range);
          // The end time moves forward only after the fetch returns. If GetDataFromSource throws,
          // the same range is requested again on the next call.
          _lastRetrievalEndTime = nextEndTime;
        }
        // publish the *stale events* we already have cache

        AFTime currentQueryHorizon = _dataPipeContext.GetQueryEventHorizon();
        foreach(var kp in _streamToMetadata)
        {
          // Only values at or before the current event horizon are taken from the cache. Later
          // values stay buffered for a future scan.
          AFValues values = kp.Value.FetchDataFromCache(currentQueryHorizon);
          if (values.Count > 0)
          {
            var startTime = _dataPipeContext.UpdateElapsedTime;
            // Elapsed time is measured around publishing, so a stream's cost includes the sink's
            // work for its events.
            PublishResultsForOneStream(values, kp.Value);
            // for count greater than 0, add cost information
            var deltaUpdateTime = _dataPipeContext.UpdateElapsedTime - startTime;
            _topTimeConsumers.AppendRecord(kp.Key, deltaUpdateTime, values.Count);
          }
        }
      }

      foreach (var record in _topTimeConsumers)
        _dataPipeContext.AddUpdateTimerSubItem(record.Attribute.GetPath(), record.ElapsedTime, record.EventCount);

      // In end-of-stream mode this keeps the flag set above, so callers learn when a stream still
      // holds back values beyond its per-call limit. Other modes always report false.
      hasMoreEvents = _dataPipeContext.IsEndOfStreamPipe && _bHasMoreEOSEvents;

      return _currentScanEventCount;
    }

    void IAFEventSource<AFAttribute>.OnOperationChanged()
    {
    }

    #endregion
    #region Protected Members

    /// <summary>
    /// Enumerates the attribute signups that this source currently serves.
    /// </summary>
    protected IEnumerable<AFAttribute> Signups
    {
      get
      {
        return _streamToMetadata.Keys;
      }
    }

    /// <summary>
    /// Gets the event horizon mode the pipe is running in.
    /// <seealso cref="AFEventHorizonMode"/>
    /// </summary>
    protected AFEventHorizonMode EventHorizonMode
    {
      get
      {
        return _dataPipeContext.EventHorizonMode;
      }
    }

    /// <summary>
    /// Gets the event horizon's time offset from the pipe clock.
    /// </summary>
    protected TimeSpan EventHorizonOffset
    {
      get
      {
        return _dataPipeContext.EffectiveEventHorizonOffset;
      }
    }

    /// <summary>
    /// Returns the current query time for the pipe.
    /// </summary>
    protected AFTime CurrentQueryTime
    {
      get
      {
        return _dataPipeContext.GetQueryTime();
      }
    }

    /// <summary>
    /// Returns the output event horizon time for the pipe.
    /// </summary>
    protected AFTime CurrentQueryEventHorizon
    {
      get
      {
        return _dataPipeContext.GetQueryEventHorizon();
      }
    }

    /// <summary>
    /// Gets or sets the retrieval span for this event source.
    /// </summary>
    protected TimeSpan RetrievalSpan
    {
      get
      {
        return _retrievalSpan;
      }
      set
      {
        _retrievalSpan = value;
        // Refresh half-span is half the retrieval span, so a new window is fetched once the pipe
        // is within half a span of the last end time. With the default 2 minutes this gives 60000
        // ms. The int cast limits the span to about 24.8 days of milliseconds.
        _bufferRefreshSpan = new TimeSpan(0, 0, 0, 0, (int)_retrievalSpan.TotalMilliseconds / 2);
      }
    }

    /// <summary>
    /// Reports an error to the sink.
    /// </summary>
    /// <param name="stream">The signup to which the error pertains.</param>
    /// <param name="ex">The error that occurred.</param>
    /// <param name="isStreamRemoved">Whether the error was severe enough to warrant shutting down the producer
    /// object for the given signup.</param>
    protected void ReportError(AFAttribute stream, Exception ex, bool isStreamRemoved)
    {
      object streamInfo = null;
      streamRecord record;
      // An error for an attribute that is not signed up is always reported as removed, because
      // there is nothing left to keep.
      if (!_streamToMetadata.TryGetValue(stream, out record))
      {
        // specific stream signup may not exist
        isStreamRemoved = true;
      }
      else
      {
        streamInfo = record._metaData;
        if (isStreamRemoved)
        {
          // for fatal stream errors, remove the signup
          _streamToMetadata.Remove(stream);
          // A fatal error drops the stream immediately, so later scans skip it without waiting for
          // the sink to call QueueRemoveSignup.
          record._dataCache.ClearCache();
        }
      }
      _eventSink.ReportError(stream, streamInfo, ex, isStreamRemoved);
    }

    /// <summary>
    /// Reports an error to the sink, with additional connection info. This causes the system
    /// to deal with all signups attached to the given PISystem.
    /// </summary>
    /// <param name="system">The PISystem to which the error pertains.</param>
    /// <param name="ex">The error that occurred.</param>
    protected void ReportPISystemError(PISystem system, Exception ex)
    {
      _eventSink.ReportPISystemError(system, ex);
    }

    /// <summary>
    /// Reports an error to the sink, with additional connection info. This causes the system
    /// to deal with all signups attached to the given PIServer.
    /// </summary>
    /// <param name="server">The PIServer to which the error pertains.</param>
    /// <param name="ex">The error that occurred.</param>
    protected void ReportPIServerError(PIServer server, Exception ex)
    {
      _eventSink.ReportPIServerError(server, ex);
    }

    /// <summary>
    /// Publishes the provided data to the sink's local cache.
    /// </summary>
    /// <param name="stream">The signup to which the data pertains.</param>
    /// <param name="values">The data to publish.</param>
    protected void PublishToCache(AFAttribute stream, AFValues values)
    {
      // note: this will not be throttled, nor is there a mechanism to pause or stop this action.
      // it should only be used during initialization or prior to the first call to GetEvents.
      streamRecord record;
      if (_streamToMetadata.TryGetValue(stream, out record))
      {
        record.PublishToCache(values);
      }
    }

    protected void PopulateCacheWithSourceData(AFAttribute stream, AFTimeRange range)
    {
      streamRecord record;
      if (_streamToMetadata.TryGetValue(stream, out record))
      {
        var startTime = _dataPipeContext.UpdateElapsedTime;
        var events = record.PopulateCacheWithSourceData(range.EndTime);

        var deltaUpdateTime = _dataPipeContext.UpdateElapsedTime - startTime;
        _topTimeConsumers.Record(stream, deltaUpdateTime, events);
      }
    }

    protected void PublishEOSDataForOneItem(AFAttribute stream)
    {
      streamRecord item;
      if (_streamToMetadata.TryGetValue(stream, out item))
      {
        bool hasMoreValues;
        var startTime = _dataPipeContext.UpdateElapsedTime;
        AFValues eosValues = item.GetEOSValues(out hasMoreValues);
        if (eosValues.Count > 0)
        {
          PublishResultsForOneStream(eosValues, item);
          // for count greater than 0, add cost information
          var deltaUpdateTime = _dataPipeContext.UpdateElapsedTime - startTime;
          _topTimeConsumers.Record(stream, deltaUpdateTime, eosValues.Count);
          if (hasMoreValues)
          {
            // this situation occurs when we got more than MaxEventCount from one stream and need
            // to limit the time spent on each stream. will do another loop at the call back level.
            _bHasMoreEOSEvents = true;
          }
        }
      }
    }

    /// <summary>
    /// Indicates whether the given time now requires a new retrieval from the source,
    /// by default when the current query time is past the low water mark of last retrieval.
    /// </summary>
    /// <param name="bufferRefreshTime">The current query time of the data pipe.</param>
    /// <returns>Whether new retrieval should be scheduled.</returns>
    protected virtual bool NeedDataRetrieval(AFTime bufferRefreshTime)
    {
      // Retrieval starts once the refresh point reaches or passes the end of the last window.
      // Before any retrieval this end is the default AFTime.
      return (bufferRefreshTime >= _lastRetrievalEndTime);
    }

    /// <summary>
    /// Called when new source data should be retrieved, by default when the query time is past
    /// the low water mark.
    /// </summary>
    /// <param name="range">The new time range of the retrieval window.</param>
    protected virtual void GetDataFromSource(AFTimeRange range)
    {
      GetListDataForCache(_streamToMetadata.Values, range.EndTime);
    }

    /// <summary>
    /// Called when the new refresh time has passed, to query the source for new data for EOS.
    /// </summary>
    /// <param name="nextRefreshTime">The next refresh time.</param>
    protected virtual void GetEOSDataFromSource(AFTime nextRefreshTime)
    {
      PublishEOSForAllItems(_streamToMetadata.Values);
    }

    /// <summary>
    /// Called on MT context to determine how an attribute will be processed.
    /// </summary>
    /// <param name="attribute">Attribute to process.</param>
    /// <returns>An exception, null if the attribute is accepted.</returns>
    protected virtual Exception AddSignup(AFAttribute attribute)
    {
      // Verify this attribute supports recorded values.
      try
      {
        // Throws when the attribute cannot supply recorded values; that exception becomes the
        // signup's error result.
        AFData.CheckDataMethodSupport(attribute, AFDataMethods.RecordedValues);
        return null;
      }
      catch (Exception ex)
      {
        return ex;
      }
    }

    /// <summary>
    /// Called on MT context to remove an attribute from a list of attributes that we will process.
    /// </summary>
    /// <param name="attribute">Attribute to remove</param>
    protected virtual void RemoveSignup(AFAttribute attribute)
    {
    }

    #endregion

    #region IAFEventSourceWithUpdatableContext Implementation

    void IAFEventSourceWithUpdatableContext<AFAttribute>.SetDataPipeContext(AFDataPipeContext dataPipeContext)
    {
      if (dataPipeContext == null)
      {
        throw new ArgumentNullException(nameof(dataPipeContext));
      }
      // It is important that we only set the context ONCE because it may be used in callbacks from the
      // producer thread to make use of data stream-specific information that is associated with
      // each data pipe based on a path.
      if (_dataPipeContext != null)
      {
        throw new InvalidOperationException(AF.Properties.Resources.ERR_DataPipeSourceContextAlreadySet);
      }
      _dataPipeContext = dataPipeContext;
    }

    #endregion

    #region IDisposable Members

    /// <summary>
    /// Standard dispose
    /// <seealso cref="IDisposable" />
    /// </summary>
    public void Dispose()
    {
      // Guards against repeated Dispose calls. The finalizer path skips this check and calls
      // Dispose(false) directly.
      if (!_disposed)
      {
        Dispose(true);
        GC.SuppressFinalize(this);
        _disposed = true;
      }
    }

    /// <summary>
    /// Releases the signups held by this event source.
    /// <seealso cref="IDisposable" />
    /// </summary>
    protected virtual void Dispose(bool disposing)
    {
      // The dictionary is cleared for both disposing and finalizing calls. Record caches are not
      // cleared here.
      _streamToMetadata.Clear();
    }

    /// <summary>
    /// If the compiler encounters a destructor in a class , it converts it into an override of System.Object.Finalize.
    /// <seealso cref="IDisposable" />
    /// </summary>
    ~AFTimeBasedEventSource()
    {
      Dispose(false);
      _disposed = true;
    }

    #endregion

    #region private methods
    private void PublishResultsForOneStream(AFValues results, streamRecord item)
    {
      foreach (AFValue value in results)
      {
        AFDataPipeEvent e = new AFDataPipeEvent(AFDataPipeAction.Add, value);
        e.PreviousEventAction = AFDataPipePreviousEventAction.PreviousEventArchived;
        _currentScanEventCount += 1;
        _eventSink.PublishEvent(e, item._metaData);
      }
    }
    private void GetListDataForCache(ICollection<streamRecord> items, AFTime endTime)
    {
      foreach (streamRecord item in items)
      {
        var startTime = _dataPipeContext.UpdateElapsedTime;
        var events = item.PopulateCacheWithSourceData(endTime);
        var deltaUpdateTime = _dataPipeContext.UpdateElapsedTime - startTime;
        _topTimeConsumers.Record(item.Attribute, deltaUpdateTime, events);
      }
    }
    private void PublishEOSForAllItems(ICollection<streamRecord> items)
    {
      foreach (streamRecord item in items)
      {
        bool hasMoreValues;
        var startTime = _dataPipeContext.UpdateElapsedTime;
        AFValues eosValues = item.GetEOSValues(out hasMoreValues);
        if (eosValues.Count > 0)
        {
          PublishResultsForOneStream(eosValues, item);
          // for count greater than 0, add cost information
          var deltaUpdateTime = _dataPipeContext.UpdateElapsedTime - startTime;
          _topTimeConsumers.Record(item.Attribute, deltaUpdateTime, eosValues.Count);
          if (hasMoreValues)
          {
            // this situation occurs when we got more than MaxEventCount from one stream and need
            // to limit the time spent on each stream. will do another loop at the call back level.
            _bHasMoreEOSEvents = true;
          }
        }
      }
    }
    #endregion

    #region Private data members
    private readonly Dictionary<AFAttribute, streamRecord> _streamToMetadata = new Dictionary<AFAttribute, streamRecord>();
    private readonly List<streamRecord> _pendingAddSignup = new List<streamRecord>();
    private readonly TopTimeConsumersTracker _topTimeConsumers = new TopTimeConsumersTracker(4);

    private static readonly TimeSpan DefaultRetrievalSpan = new TimeSpan(0, 0, 2, 0, 0);

    private IAFEventSink<AFAttribute> _eventSink;
    private AFDataPipeContext _dataPipeContext;

    private bool _disposed;
    private bool _bHasMoreEOSEvents;
    private bool _bHasRetrievalEndTime;
    private AFTime _lastRetrievalEndTime;
    private TimeSpan _retrievalSpan;
    private TimeSpan _bufferRefreshSpan;

    private Int32 _currentScanEventCount = 0;
    #endregion
  }
}
