using System;
using System.Collections.Generic;
using System.Linq;

namespace OSIsoft.AF.Data
{
  /// <summary>
  /// Different event sink can be used with a single event source.  
  /// E.g. an event sink for transfering the result list and one sink for directing the data flow to observers.
  /// An event sink handles operations of creating result list and directing data flow.  The reporting of 
  /// errors are also embedded in here.
  /// </summary>
  /// <typeparam name="TSource">Type of source</typeparam>
  class AFEventSink<TSource> : IAFEventSink<TSource>, IDisposable
  {
    /// <summary>
    /// Set by LockCollector and cleared only by UnlockCollector from Dispose, so only one collector
    /// can be open on a sink until the returned object is disposed.
    /// </summary>
    protected bool _isCollectionInProgress;
    protected bool _hasObserver;

    /// <summary>
    /// Custom-created error container.  Exists when one is passed in.
    /// Otherwise, use an embedded one in this class.
    /// </summary>
    protected AFErrors<TSource> _errorsContainer;
    private Action<TSource, object, bool, string> _reportStreamInfoAction;

    /// <summary>
    /// The first observer is held outside the list so the common single-observer case needs no
    /// list; when both are set, list observers are called before this one.
    /// </summary>
    private IObserver<AFDataPipeEvent> _firstObserver;
    private Unsubscriber _firstUnsubscriber;
    private IAFUnSubscribe _parent;

    /// <summary>
    /// True only while the list holds at least one observer besides the first; every removal
    /// recomputes it from the list count.
    /// </summary>
    protected bool _hasMultipleObservers;
    private List<IObserver<AFDataPipeEvent>> _ObserverList;
    private List<Unsubscriber> _UnsubscriberList;

    /// <summary>
    /// Counts every event handed to the sink, including those dropped because no observer is
    /// attached.
    /// </summary>
    private long _totalEventsProcessed;

    /// <summary>
    /// Contruct an event sink for a specific event source in an AF data pipe.  This is the typical use case as a reusable
    /// event sink.
    /// </summary>
    public AFEventSink(IAFUnSubscribe observable)
    {
      _parent = observable;
    }

    /// <summary>
    /// Whether there is any observer attached
    /// </summary>
    public bool HasObserver
    {
      get { return _hasObserver; }
    }

    /// <summary>
    /// Container for holding errors of different type - also used as results container if one is provided by the consumer when calling AFEventSource.Find.
    /// </summary>
    public AFErrors<TSource> ErrorsOrDefault
    {
      get { return _errorsContainer; }
    }

    /// <summary>
    /// Gets total number of events processed by event source. The number need not match the events observed by observer as event source may withhold events.
    /// This number takes into account the events that are filtered out due to mismatched timestamp criterion.
    /// This number provides diagnostic information and can be used to gauge the performance of event source with different notification modes.
    /// </summary>
    public long TotalEventsProcessed
    {
      get { return _totalEventsProcessed; }
    }

    /// <summary>
    /// Flag a derived event sink can set to mark that events should not be published to the observer list.
    /// </summary>
    public bool SuppressObserver
    {
      get; set;
    }

    ///
    // Errors and streams that goes to consumer.
    ///

    public void AddError(TSource streamWithError, Exception ex)
    {
      Errors.AddError(streamWithError, ex);
    }

    /// <summary>
    /// Clear TotalEventProcessed counter to start new measurement
    /// </summary>
    public void ClearEventsProcessed()
    {
      this._totalEventsProcessed = 0;
    }

    /// <summary>
    /// Subscribe the stream removal (bad stream) events through the callback. A disposable object will be returned.
    /// </summary>
    /// <param name="reportStreamInfoAction">User handler to receive stream info reporting events</param>
    /// <returns>Disposable object</returns>
    public IDisposable NewStreamInfoCollector(Action<TSource, object, bool, string> reportStreamInfoAction)
    {
      // Throws if another collector is still active, so the callback is replaced only after the
      // previous collector was disposed.
      LockCollector();
      _reportStreamInfoAction = reportStreamInfoAction;
      return this;
    }

    /// <summary>
    /// Construct error collector.  An internal AFErrors object is created to hold errors.
    /// </summary>
    /// <returns>Disposable object</returns>
    public IDisposable NewErrorsCollector()
    {
      // No container is created here; the Errors property creates one lazily on the first reported
      // error.
      LockCollector();
      return this;
    }

    /// <summary>
    /// Construct error collector with a custom AFErrors holding object.  This is normally done inside a subclass.
    /// </summary>
    /// <param name="errorsContainer">Custom error container</param>
    /// <returns>Disposable object</returns>
    public IDisposable NewErrorsCollector(AFErrors<TSource> errorsContainer)
    {
      // Locks the collector before storing the container, so a second attach while one is active
      // throws and leaves the current container in place.
      AttachErrorContainer(errorsContainer);
      return this;
    }

    /// <summary>
    /// Detach all observers from the pipe
    /// </summary>
    public void RemoveAllObservers()
    {
      // With no observer there is nothing to detach, and the first-observer fields below would be
      // null.
      if (!_hasObserver) return;

      if (_hasMultipleObservers)
      {
        int ii = 0;
        for (; ii < _ObserverList.Count; ++ii)
        {
          // Each list observer is detached before OnCompleted, so it is no longer registered when
          // its completion handler runs.
          _UnsubscriberList[ii].Detach();
          _ObserverList[ii].OnCompleted();
        }

        _UnsubscriberList = null;
        _ObserverList = null;
        _hasMultipleObservers = false;
      }

      // The first observer is completed last, after the list has been dropped.
      _firstUnsubscriber.Detach();
      _firstObserver.OnCompleted();

      _firstObserver = null;
      _firstUnsubscriber = null;
      _hasObserver = false;

      return;
    }

    ///
    // Implementing IObservable interface for consumer, i.e. data pipe.
    ///

    public IDisposable Subscribe(IObserver<AFDataPipeEvent> observer)
    {
      Unsubscriber result;
      if (_hasObserver)
      {
        // Subscribing the same observer instance twice returns its existing unsubscriber rather
        // than adding a duplicate that would get each event twice.
        result = FindObserver(observer, false);  // Attempting to find an existing match.
        if (result != null)
        {
          return result;
        }
      }

      result = new Unsubscriber(_parent, observer);
      // A slot left empty by an earlier removal is filled before the list is used again.
      if (_firstObserver == null)
      {
        _firstObserver = observer;
        _firstUnsubscriber = result;
        _hasObserver = true;
      }
      else        // A list of observer is needed.
      {
        if (_ObserverList == null)
        {
          _ObserverList = new List<IObserver<AFDataPipeEvent>>();
          _UnsubscriberList = new List<Unsubscriber>();
        }
        _UnsubscriberList.Add(result);
        _ObserverList.Add(observer);
        // Set on every append, since a list emptied by removals can be reused while this flag is
        // false.
        _hasMultipleObservers = true;
      }
      return result;
    }

    public void Unsubscribe(IObserver<AFDataPipeEvent> observer)
    {
      // Removal is silent when the observer is not found.
      if (!_hasObserver) return;

      FindObserver(observer, true);
      return;
    }

    ///
    // Internal things that could be overridden by subclasses
    ///

    /// <summary>
    /// Publish event to derived event sink for post processing.  Otherwise, push event to the observer.
    /// </summary>
    /// <param name="dataEvent">Event to publish.</param>
    /// <param name="streamInfo">Meta info about where to send the event to.</param>
    protected virtual void PublishEventInternal(AFDataPipeEvent dataEvent, Object streamInfo)
    {
      if (!_hasObserver) return;

      if (_hasMultipleObservers)
      {
        // List observers each get a clone; the original event goes to the first observer alone, so
        // no two observers share one instance.
        foreach (var observer in _ObserverList)
        {
          // Event processing in not idempotent, i.e. each event can only
          // be processed once. So make sure we clone the events as needed.
          // We cannot simply create a clone always because we don't know
          // whether there is more than one observer.
          var clone = dataEvent.Clone();
          observer.OnNext(clone);
        }
      }

      // Reached in both single and multiple cases; the first observer always gets the original
      // event.
      _firstObserver.OnNext(dataEvent);
    }

    /// <summary>
    /// Report error to derived event sink for post processing.  Otherwise, add to custom error container to deliver to consumer.
    /// </summary>
    /// <param name="streamWithError">Stream object with error</param>
    /// <param name="streamInfo">Meta info about stream</param>
    /// <param name="ex">Exception object with details</param>
    protected virtual void ReportErrorInternal(TSource streamWithError, Object streamInfo, Exception ex)
    {
      Errors.AddError(streamWithError, ex);
    }

    /// <summary>
    /// Derived event source needs to override this method to respond to stream removal event for additional processing
    /// </summary>
    /// <param name="streamWithError">Stream to remove</param>
    /// <param name="streamInfo">Meta info about the stream</param>
    protected virtual void HandleStreamRemoval(TSource streamWithError, object streamInfo)
    {
    }

    /// <summary>
    /// Derived event source needs to override this method to remove reference to any embedded/custom container.  Container should be deleted by consumer.
    /// </summary>
    protected virtual void ClearResultContainer()
    {
    }

    ///
    // Internal helpers
    ///

    /// <summary>
    /// Attach user-defined error container.  Often done internally in a sub-class.
    /// </summary>
    /// <param name="errContainer">Result container that was created outside this object</param>
    protected void AttachErrorContainer(AFErrors<TSource> errContainer)
    {
      // Makes attaching a custom container count as opening a collector, so it is released by
      // Dispose like the other collectors.
      LockCollector();  // Throw if some collector is still active.
      _errorsContainer = errContainer;
    }

    // Internal helper : 
    protected AFErrors<TSource> Errors
    {
      get
      {
        // Created lazily so reporting an error never fails for lack of a container, even with no
        // collector open.
        if (_errorsContainer == null)
        {
          // Also need to construct an error container if one doesn't exist.
          _errorsContainer = new AFErrors<TSource>();
        }
        return _errorsContainer;
      }
    }

    private void LockCollector()
    {
      // Allow only one collector to be active at a time.
      if (_isCollectionInProgress)
      {
        throw new InvalidOperationException(Properties.Resources.ERR_EVENTSINK_INUSE);
      }
      _isCollectionInProgress = true;
    }

    private void UnlockCollector()
    {
      // The container reference is dropped, not cleared; the consumer that received it keeps the
      // errors gathered so far.
      _errorsContainer = null;
      _reportStreamInfoAction = null;
      _isCollectionInProgress = false;
    }

    //
    // Find a match of observer, usually when calling subscription or detaching itself.
    // Return the observer unsubscriber pair.  If no match is found, a null is returned.
    //
    private Unsubscriber FindObserver(IObserver<AFDataPipeEvent> observer, bool bRemove)
    {
      if (!_hasObserver) return null;

      Unsubscriber found = null;
      // compare reference
      if (observer == _firstObserver)
      {
        found = _firstUnsubscriber;
        if (bRemove)
        {
          if (_hasMultipleObservers)
          {
            // When the first observer is removed, the oldest list entry is promoted so the first
            // slot stays filled while any observer remains.
            _firstUnsubscriber = _UnsubscriberList[0];
            _firstObserver = _ObserverList[0];
            _ObserverList.RemoveAt(0);
            _UnsubscriberList.RemoveAt(0);
            // Promotion shrinks the list, so the multiple flag must be recomputed; an empty list
            // leaves a single first observer.
            _hasMultipleObservers = (_ObserverList.Count > 0);
          }
          else
          {
            _firstObserver = null;
            _firstUnsubscriber = null;
            _hasObserver = false;
          }
        }
        return found;
      }

      if (_hasMultipleObservers)
      {
        // IndexOf uses default equality, unlike the reference check on the first slot.
        int ii = _ObserverList.IndexOf(observer);
        if (ii > -1)
        {
          found = _UnsubscriberList[ii];
          if (bRemove)
          {
            _ObserverList.RemoveAt(ii);
            _UnsubscriberList.RemoveAt(ii);
            _hasMultipleObservers = (_ObserverList.Count > 0);
          }
        }
      }
      return found;
    }

    ///
    // Functions behind IAFEventSink interface
    ///

    /// <summary>
    /// Sink method to publish an event from event source to sink
    /// </summary>
    /// <param name="dataEvent"></param>
    /// <param name="streamInfo"></param>
    void IAFEventSink<TSource>.PublishEvent(AFDataPipeEvent dataEvent, object streamInfo)
    {
      _totalEventsProcessed++;
      PublishEventInternal(dataEvent, streamInfo);
    }

    /// <summary>
    /// Sink method to hold cached stream info entries in case of use in stream collection to be sent to consumers.
    /// </summary>
    /// <param name="stream"></param>
    /// <param name="streamInfo"></param>
    /// <param name="isDirect"></param>
    /// <param name="relationship"></param>
    void IAFEventSink<TSource>.ReportStreamInfo(TSource stream, Object streamInfo, bool isDirect, string relationship)
    {
      // Throws NullReferenceException if no stream info collector is active, since the action is
      // null by default and after Dispose.
      _reportStreamInfoAction.Invoke(stream, streamInfo, isDirect, relationship);
    }

    /// <summary>
    /// Sink method to retain the error to be merged later and sent to consumers. Also perform stream removal and bookkeeping, if needed.
    /// </summary>
    /// <param name="streamWithError">Stream with error</param>
    /// <param name="streamInfo">Meta info of the stream</param>
    /// <param name="ex">Exception object with details about the error</param>
    /// <param name="isStreamRemoved">Whether the stream has been removed from the event source</param>
    void IAFEventSink<TSource>.ReportError(TSource streamWithError, Object streamInfo, Exception ex, bool isStreamRemoved)
    {
      if (isStreamRemoved)
      {
        // Removal handling runs before the error is recorded, so a derived sink can update its
        // state before the error reaches the container.
        HandleStreamRemoval(streamWithError, streamInfo);
      }
      ReportErrorInternal(streamWithError, streamInfo, ex);  // Derived class process the error
    }

    /// <summary>
    /// Sink method to retain the PISystem error in errors container.
    /// </summary>
    /// <param name="errorSource">Stream with error</param>
    /// <param name="ex">Exception object with details about the error</param>
    void IAFEventSink<TSource>.ReportPISystemError(PISystem errorSource, Exception ex)
    {
      Errors.AddPISystemError(errorSource, ex);
    }

    /// <summary>
    /// Sink method to retain the PIServer error in errors container.
    /// </summary>
    /// <param name="errorSource">Stream with error</param>
    /// <param name="ex">Exception object with details about the error</param>
    void IAFEventSink<TSource>.ReportPIServerError(PI.PIServer errorSource, Exception ex)
    {
      Errors.AddPIServerError(errorSource, ex);
    }

    ///
    // Implement IDisposable to be called after event source is done with it.
    ///

    public void Dispose()
    {
      // Derived containers are released first; UnlockCollector then drops the error container and
      // allows a new collector.
      ClearResultContainer();
      UnlockCollector();      // Ready for reuse.
    }
  }
}
