/*
 * Bridges a PI server's data-update context to an AF event-source contract: callers queue point
 * signups and removals, apply them in batches, then poll for events that are published to a single
 * event sink. Signed-up points live in a lookup table keyed by point ID, which holds each point
 * and the caller's metadata. Every factory callback and error report first resolves the stream ID
 * through that table, so events for IDs not in it are dropped. Calls on the update context are
 * serialized by one lock. Data-loss notifications are kept under a separate lock and reported
 * after the next read. The sink must be set before events are read, and ProcessRemoveSignups
 * disposes the object once the table has become empty.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using OSIsoft.AF.Asset;
using OSIsoft.AF.Data;
using OSIsoft.AF.Diagnostics;
using OSIsoft.AF.Time;
using OSIsoft.PI.Net;

namespace OSIsoft.AF.PI
{
    /// <summary>
    /// Map from the PIServer event mechanism to the IAFEventSource interface
    /// </summary>
    internal class PIServerPipe : IAFEventSource<PIPoint>, IDisposable, IEventFactory<AFDataPipeEvent>
    {
        /// <summary>
        /// Token returned for every stream by GetTokenForChangingStream; being null, it carries no
        /// routing information.
        /// </summary>
        internal const Object ImmutableRoute = null;

        /// <summary>
        /// Upper bound on the batch size GetEvents passes to a read, whatever the signup count.
        /// </summary>
        protected const int maxEventCountPerCall = 1000000;
        /// <summary>
        /// Lower bound on that batch size, so pipes with few points still read in sizable batches.
        /// </summary>
        protected const int minEventCountPerCall = 50000;
        /// <summary>
        /// Per-point allowance: GetEvents starts from the signup count times this value before
        /// clamping.
        /// </summary>
        protected const int defNumEventsPerPoint = 2;

        #region Local structures
        /// <summary>
        /// Entry of the lookup table: the signed-up point and the opaque metadata the caller
        /// attached at signup, which goes back out with events and errors.
        /// </summary>
        protected class ptRecord
        {
            public PIPoint _pt;
            public object _metaData;
        }
        #endregion

        /// <summary>
        /// Server whose channel backs the update context; it is auto-connected before each read,
        /// add and remove.
        /// </summary>
        internal readonly PIServer _server;
        /// <summary>
        /// Builds the AFValue for each raw event; the IEventFactory callbacks then pass that value
        /// to SendEvent for pipe-specific handling.
        /// </summary>
        protected readonly EventFactoryWithoutPostProcessing _serverEventFactory;
        /// <summary>
        /// Null when no downstream observer was given; disposed together with the pipe.
        /// </summary>
        readonly IDisposable _unsubscriberForPointChanges;

        /// <summary>
        /// Keyed by PI point ID, which is also the stream ID the factory callbacks receive; holds
        /// only points still signed up.
        /// </summary>
        protected Dictionary<int, ptRecord> _piPointLookupTable;
        protected IAFEventSink<PIPoint> _eventSink;

        /// <summary>
        /// Update context created in the constructor; every call on it here is made under
        /// _pipeLock.
        /// </summary>
        protected DataUpdateContext<AFDataPipeEvent> _pipe;
        protected List<OSIsoft.PI.Net.Stream> _pendingAddStreamList; //  Held until start of next event fetch
        /// <summary>
        /// A stream still pending add never lands here; QueueRemoveSignup just drops it from the
        /// add list.
        /// </summary>
        protected List<OSIsoft.PI.Net.Stream> _pendingRemoveStreamList; // Held until start of next event fetch

        /// <summary>
        /// Guards the update context, and the disposed flag as set during disposal, so reads, adds,
        /// peeks and disposal don't overlap.
        /// </summary>
        protected readonly object _pipeLock = new object();
        /// <summary>
        /// Set by SetIsDirectPipe; when true, events carry the PIPoint on their value, otherwise
        /// the signup metadata travels with each published event.
        /// </summary>
        protected bool _bIsPIPipe;
        /// <summary>
        /// Selects the filtered time-series context and the previous-time event handling in
        /// SendEvent.
        /// </summary>
        protected bool _bIsTimeSeriesPipe;
        protected bool _disposed;

        /// <summary>
        /// Fallback start of the loss window when the update context reports no last successful
        /// retrieval time.
        /// </summary>
        AFTime _initTime;

        /// <summary>
        /// Guards _lastDataLossException, which DataLossEventHandler writes and GetEventsInternal
        /// takes and clears.
        /// </summary>
        readonly object _dataLossLock = new object();
        /// <summary>
        /// Pending data-loss report not yet sent to the sink; successive losses are merged into one
        /// window.
        /// </summary>
        AFDataLossException _lastDataLossException;

        /// <summary>
        /// Per stream ID, the value from a PreviousTimeUpdate event, held until the matching
        /// PreviousTimeReplace arrives; created lazily.
        /// </summary>
        Dictionary<int, AFValue> _replaceSpecificOldEvents;

        /// <summary>
        /// Creates the update context for the requested pipe type and hooks its data-loss event; an
        /// unsupported pipe type throws ArgumentException from ConvertPipeTypeToContextType.
        /// </summary>
        internal PIServerPipe(AFDataPipeType pipeType, PIServer server, IObserver<ServerPointChanges> downstreamPointChangeObserver)
        {
            _server = server;
            _serverEventFactory = _server.EventFactoryWithoutPostProcessing;

            if (downstreamPointChangeObserver != null)
            {
                _unsubscriberForPointChanges = _server.Subscribe(downstreamPointChangeObserver);
            }

            _piPointLookupTable = new Dictionary<int, ptRecord>();

            // Computed for every type so an invalid pipe type fails here; the time-series branch
            // below uses a filter overload instead of this value.
            DataUpdateContextType type = ConvertPipeTypeToContextType(pipeType);
            _bIsTimeSeriesPipe = pipeType == AFDataPipeType.TimeSeries;

            if (_bIsTimeSeriesPipe)
            {
                // The context receives this object as its event factory; the explicit
                // IEventFactory methods at the end build AF pipe events from raw stream events.
                _pipe = UpdateProvider.GetDataUpdateContext(server.Channel, TimeSeriesUpdateFilter.All, this);
            }
            else
            {
                _pipe = UpdateProvider.GetDataUpdateContext(server.Channel, type, this);
            }

            // Losses reported by the context are accumulated by DataLossEventHandler and surfaced
            // after the next read.
            _pipe.LostData += DataLossEventHandler;
            // Earliest time from which the pipe could have lost data.
            _initTime = OSIsoft.AF.Time.AFTime.Now;
        }

        /// <summary>
        /// Reports every signup to the sink under the same server-name prefix; the filter key is
        /// not used.
        /// </summary>
        public virtual void DumpStreams(object filterKey)
        {
            string prefix = ">PIServer: " + _server.Name;
            foreach (var rec in _piPointLookupTable.Values)
            {
                _eventSink.ReportStreamInfo(rec._pt, rec._metaData, true, prefix);
            }
        }

        /// <summary>
        /// Looks up by point ID only; the routing token is not consulted. A point that is not
        /// signed up gives false and null metadata.
        /// </summary>
        public virtual bool TryGetMetadataForStream(PIPoint stream, object routingToken, out object metadata)
        {
            metadata = null;
            ptRecord rec;
            if (_piPointLookupTable.TryGetValue(stream.ID, out rec))
            {
                metadata = rec._metaData;
                return true;
            }
            return false;
        }

        /// <summary>
        /// Replaces the stored metadata of a signed-up point; a point not in the table throws
        /// InvalidOperationException rather than being added.
        /// </summary>
        public virtual void SetMetadataForStream(PIPoint stream, object routingToken, object metadata)
        {
            ptRecord rec;
            if (_piPointLookupTable.TryGetValue(stream.ID, out rec))
            {
                rec._metaData = metadata;
            }
            else
            {
                throw new InvalidOperationException(
                    AFSupport.FormatString(Properties.Resources.ERR_STREAM_NOT_FOUND_IN_PIPE_MEHTOD, "SetMetaDataForStream"));
            }
        }

        /// <summary>
        /// The sink can be set only once; a second call throws even when it passes the same sink.
        /// </summary>
        public virtual void SetEventSink(IAFEventSink<PIPoint> eventSink)
        {
            if (_eventSink != null)
            {
                throw new InvalidOperationException(Properties.Resources.ERR_SETEVENTSINK);
            }
            _eventSink = eventSink;
        }

        /// <summary>
        /// Records the signup in the table at once but only queues the stream; the server sees it
        /// when ProcessAddSignups runs. Signing up the same point ID twice throws from
        /// Dictionary.Add.
        /// </summary>
        public virtual DataPipeSignupResult QueueAddSignup(PIPoint source, Object sourceInfo)
        {
            ptRecord rec = new ptRecord();
            rec._pt = source;
            rec._metaData = sourceInfo;
            _piPointLookupTable.Add(source.ID, rec);
            if (_pendingAddStreamList == null)
            {
                _pendingAddStreamList = new List<Stream>();
            }
            _pendingAddStreamList.Add(source.Stream);
            return DataPipeSignupResult.Success;
        }

        /// <summary>
        /// Sends all queued streams to the update context in one call and returns how many initial
        /// events were found: 0 when nothing was queued, when initial events were not requested, or
        /// when the batch failed.
        /// </summary>
        public virtual int ProcessAddSignups(bool getInitialEvents)
        {
            if ((_pendingAddStreamList == null) || (_pendingAddStreamList.Count == 0))
            {
                return 0;
            }
            // Detaches the queue before talking to the server, so signups queued afterwards form
            // the next batch and a failed batch is not resubmitted.
            List<Stream> addedStreamList = _pendingAddStreamList;
            _pendingAddStreamList = null;

            int eventCount = 0;
            try
            {
                _server.AutoConnect(true, false);
                OperationStatus<Stream> status;
                IEnumerable<AFDataPipeEvent> retrievedEvents = null;
                lock (_pipeLock)
                {
                    // Only time-series contexts return initial events from Add; other pipe types
                    // fetch them separately below.
                    if (getInitialEvents && _bIsTimeSeriesPipe)
                    {
                        status = _pipe.Add(addedStreamList, out retrievedEvents);
                    }
                    else
                    {
                        status = _pipe.Add(addedStreamList);
                    }
                }
                // A warning status carries per-stream results whose Position indexes into
                // addedStreamList, so each failing stream is reported and dropped from the lookup
                // table while the others stay signed up.
                if (status.Type == PIStatusType.Warning)
                {
                    foreach (OperationResult<Stream> warn in status.Warnings)
                    {
                        if (warn.Status.Code != 0)
                        {
                            Exception ex = PIServer.ConvertPIStatusToException(_server, warn.Status);
                            // A position outside the batch can't be matched to a stream, so it is
                            // only traced.
                            if (warn.Position >= 0 && warn.Position < addedStreamList.Count)
                            {
                                ReportError(addedStreamList[warn.Position].ID, ex, true);
                            }
                            else
                            {
                                using (AFETWTraceRegion reg = AFETWTrace.TraceRegionWithDelayStart(AFETWTraceLevel.Error, AFETWTraceKeywords.Data))
                                {
                                    if (reg.IsTraced)
                                    {
                                        reg.Write("PI error index {0} invalid for input values", warn.Position);
                                    }
                                }
                            }
                        }
                    }
                }
                if (getInitialEvents)
                {
                    // A snapshot or archive pipe asked for initial events takes this branch and
                    // reads the end-of-stream value of each added stream.
                    if (retrievedEvents == null)
                    {
                        using (StreamList streamList = new StreamList(_server.Channel, addedStreamList))
                        {
                            //Use a special factory to map from Stream to PIPoint
                            PIPipePointListEventFactory pointListFactory = new PIPipePointListEventFactory(this);
                            IReadOnlyList<AFValue> avlist = PIMDAHelper.StreamListGetEndOfStreamEvent(streamList, pointListFactory);
                            // Null entries are skipped in the count: three streams yielding two
                            // values give 2.
                            foreach (AFValue afval in avlist)
                            {
                                if (afval != null)
                                {
                                    eventCount++;
                                }
                            }
                        }
                    }
                    else
                    {
                        // The events are only counted here; nothing is published in this loop.
                        foreach (AFDataPipeEvent ev in retrievedEvents)
                        {
                            eventCount++;
                        }
                    }
                }
            }
            catch (Exception error)
            {
                // Any failure in the batch fails all of its streams: each is reported with
                // removal, so the lookup table drops them, then the server-level error goes to the
                // sink.
                Exception ex = PIException.ConvertToException(_server, error, null, null);
                for (int n = 0; n < addedStreamList.Count; n++)
                {
                    ReportError(addedStreamList[n].ID, ex, true);
                }
                _eventSink.ReportPIServerError(_server, ex);
            }
            return eventCount;
        }

        object IAFEventSource<PIPoint>.GetTokenForChangingStream(PIPoint stream)
        {
            return ImmutableRoute;
        }

        DataPipeUpdateAction IAFEventSource<PIPoint>.ValidateChangedStream(PIPoint stream, Object streamToken)
        {
            // Since we do not allow redirection of data from one pipe to another, we can ignore stream updates.
            return DataPipeUpdateAction.Unchanged;
        }

        /// <summary>
        /// Returns the stored metadata of the removed point, or null when it was not signed up; the
        /// second argument is ignored.
        /// </summary>
        public virtual object QueueRemoveSignup(PIPoint sourcePt, object unused)
        {
            ptRecord rec;
            object rv = null;
            if (_piPointLookupTable.TryGetValue(sourcePt.ID, out rec))
            {
                _piPointLookupTable.Remove(sourcePt.ID);
                rv = rec._metaData;

                bool bRemoveFromServerList = true;
                // A stream that never reached the server only has to leave the pending add list,
                // so no server-side remove is queued for it.
                if ((_pendingAddStreamList != null) && _pendingAddStreamList.Remove(sourcePt.Stream))
                {
                    bRemoveFromServerList = false;
                    // Resetting to null keeps ProcessAddSignups' early return for an empty queue.
                    if (_pendingAddStreamList.Count == 0)
                    {
                        _pendingAddStreamList = null;
                    }
                }
                if (bRemoveFromServerList)
                {
                    if (_pendingRemoveStreamList == null)
                    {
                        _pendingRemoveStreamList = new List<Stream>();
                    }
                    _pendingRemoveStreamList.Add(sourcePt.Stream);
                }
            }
            return rv;
        }

        /// <summary>
        /// Applies the queued removals. Failures are only traced, and because the queue is cleared
        /// only after success, the next call sends it again.
        /// </summary>
        public virtual void ProcessRemoveSignups()
        {
            if ((_pendingRemoveStreamList == null) || (_pendingRemoveStreamList.Count == 0))
            {
                return;
            }
            try
            {
                _server.AutoConnect(true, false);

                // When the pipe is empty, delete it.
                if (IsEmpty)
                {
                    Dispose();
                }
                else
                {
                    // Remove the items from the update context.
                    lock (_pipeLock)
                    {
                        _pipe.Remove(_pendingRemoveStreamList);
                    }
                }
                _pendingRemoveStreamList = null;
            }
            catch (Exception error)
            {
                if (AFETWTrace.IsErrorEnabled)
                {
                    AFETWTrace.WriteError(error);
                }
            }
        }

        /// <summary>
        /// Sizes the read batch from the signup count, then clamps it: 10 points give 20, raised to
        /// 50000; 30000 points give 60000, kept; 600000 points give 1200000, cut to 1000000.
        /// </summary>
        public virtual int GetEvents(out bool hasMoreEvents)
        {
            int maxCount = _piPointLookupTable.Count * defNumEventsPerPoint;
            // No signups means nothing to read, so the server is not contacted.
            if (maxCount == 0)
            {
                hasMoreEvents = false;
                return 0;
            }
            if (maxCount > maxEventCountPerCall)
            {
                maxCount = maxEventCountPerCall;
            }
            else if (maxCount < minEventCountPerCall)
            {
                maxCount = minEventCountPerCall;
            }

            return GetEventsInternal(maxCount, out hasMoreEvents);
        }

        /// <summary>
        /// The pipe takes no action when the operation changes.
        /// </summary>
        public void OnOperationChanged()
        {
        }

        #region Private Methods
        internal bool IsDisposed
        {
            get { return _disposed; }
        }

        #endregion

        /// <summary>
        /// Counts the lookup table only, so streams queued for removal but not yet processed don't
        /// keep the pipe non-empty.
        /// </summary>
        public virtual bool IsEmpty { get { return _piPointLookupTable.Count == 0; } }

        /// <summary>
        /// Failures are written to the trace handle only; the caller never sees them.
        /// </summary>
        public virtual void KeepConsumerAlive(AFETWTraceRegion traceHandle)
        {
            try
            {
                lock (_pipeLock)
                {
                    // Skips the peek once disposal has released the context; Dispose sets the flag
                    // under this same lock.
                    if (_disposed)
                    {
                        return;
                    }
                    // Call Peek to tickle the connection to the PI Server. If there is no activity
                    // for a while, the consumer will be dropped and the perception is
                    // that the application is hung.
                    //
                    _pipe.Peek(1, 0);
                }
                //
                if (traceHandle.IsTraced)
                {
                    traceHandle.Write("Keep Alive of PI Server {0}", _server.Name);
                }
            }
            catch (Exception error)
            {
                if (traceHandle.IsTraced)
                {
                    traceHandle.Write("Failed Keep Alive of PI Server {0}: {1}", _server.Name, error.Message);
                }
            }
        }

        /// <summary>
        /// Turns one raw event into a pipe event, publishes it and returns it, or returns null when
        /// the event is held or dropped. Time-series pipes use the previous-time mapping; other
        /// pipes use ConvertUpdateType.
        /// </summary>
        protected virtual AFDataPipeEvent SendEvent(System.DateTime timestamp, int streamID, EventUpdateType updateType, ptRecord ptrec, AFValue afval)
        {
            AFDataPipeEvent ev;
            if (_bIsTimeSeriesPipe)
            {
                ev = ConvertTimeSeriesEvents(updateType, afval);
                // Null here means a PreviousTimeUpdate or PreviousTimeReplace, which pair up
                // across calls.
                if (ev == null)
                {
                    AFValue specificOldData = null;
                    // Example: a PreviousTimeUpdate value for stream 7 is stored and nothing is
                    // published; a later PreviousTimeReplace on stream 7 publishes an Update whose
                    // SpecificUpdatedValue is that stored value, and the entry is removed.
                    if (updateType == EventUpdateType.PreviousTimeUpdate)
                    {
                        //This is an event so it may get swapped with an event of archive result "Insert" or "Update": remember this.
                        if (_replaceSpecificOldEvents == null)
                        {
                            _replaceSpecificOldEvents = new Dictionary<int, AFValue>();
                        }
                        _replaceSpecificOldEvents[streamID] = afval;
                        return null;
                    }
                    // A replace with no stored update still publishes an Update, just without
                    // SpecificUpdatedValue.
                    if (updateType == EventUpdateType.PreviousTimeReplace)
                    {
                        ev = new AFDataPipeEvent(AFDataPipeAction.Update, afval);

                        if (_replaceSpecificOldEvents != null && _replaceSpecificOldEvents.TryGetValue(streamID, out specificOldData))
                        {
                            if (_bIsPIPipe)
                            {
                                specificOldData.PIPoint = ptrec._pt;
                            }
                            ev.SpecificUpdatedValue = specificOldData;
                            _replaceSpecificOldEvents.Remove(streamID);
                        }
                    }
                    else
                    {
                        // Any other null result is dropped without publishing.
                        return null;
                    }
                }
            }
            else
            {
                ev = new AFDataPipeEvent(ConvertUpdateType(updateType), afval);
            }
            object metaData = null;

            // If the pipe is of type PIPoint then the full data object is assigned to
            // the data pipe event rather than just the PI Point id.
            if (_bIsPIPipe)
            {
                //Post-process the notification event to fill in the extra PIPoint info
                afval.PIPoint = ptrec._pt;
            }
            else
            {
                // Non-direct pipes pass the caller's signup metadata along with the event.
                metaData = ptrec._metaData;
            }

            _eventSink.PublishEvent(ev, metaData);
            return ev;
        }

        /// <summary>
        /// Publishes one Add event for a signed-up stream; returns false when the ID is unknown or
        /// publishing throws, and such errors are only traced.
        /// </summary>
        public virtual bool PublishInitialEvent(int streamID, AFValue afval)
        {
            try
            {
                ptRecord rec;
                if (_piPointLookupTable.TryGetValue(streamID, out rec))
                {
                    var ev = new AFDataPipeEvent(AFDataPipeAction.Add, afval);
                    object metaData = null;

                    // If the pipe is of type PIPoint then the full data object is assigned to
                    // the data pipe event rather than just the PI Point id.
                    if (_bIsPIPipe)
                    {
                        afval.PIPoint = rec._pt;
                    }
                    else
                    {
                        metaData = rec._metaData;
                    }
                    _eventSink.PublishEvent(ev, metaData);
                    return true;
                }
            }
            catch (Exception error)
            {
                if (AFETWTrace.IsErrorEnabled)
                {
                    AFETWTrace.WriteError(error);
                }
            }
            return false;
        }

        /// <summary>
        /// Switches the pipe to direct mode for all later events; nothing here switches it back.
        /// </summary>
        public virtual void SetIsDirectPipe()
        {
            _bIsPIPipe = true;
        }

        /// <summary>
        /// Same read as GetEvents, but with a caller-chosen batch size and no clamping; the count
        /// comes back through the out parameter and the more-events flag is returned.
        /// </summary>
        public bool GetEventsByCount(int maxCount, out int eventCount)
        {
            bool hasMoreEvents = false;
            eventCount = GetEventsInternal(maxCount, out hasMoreEvents);
            return hasMoreEvents;
        }

        /// <summary>
        /// Copies the points into a new list, so later signup changes don't alter the returned
        /// list.
        /// </summary>
        public virtual IList<PIPoint> ListSignups()
        {
            List<PIPoint> ret = new List<PIPoint>(_piPointLookupTable.Count);
            foreach (var rec in _piPointLookupTable.Values)
            {
                ret.Add(rec._pt);
            }
            return ret;
        }

        /// <summary>
        /// Includes signups still waiting for ProcessAddSignups.
        /// </summary>
        public int SignupCount
        {
            get
            {
                return _piPointLookupTable.Count;
            }
        }
        #region Perivate helpers
        /// <summary>
        /// IDs not in the table are ignored, so a stream that was already reported and removed gets
        /// no second report.
        /// </summary>
        protected void ReportError(int ID, Exception ex, bool bRemove)
        {
            ptRecord rec;
            if (_piPointLookupTable.TryGetValue(ID, out rec))
            {
                if (bRemove)
                {
                    _piPointLookupTable.Remove(ID);
                }
                _eventSink.ReportError(rec._pt, rec._metaData, ex, bRemove);
            }
        }

        /// <summary>
        /// Reads up to maxCount events under the pipe lock, reports any pending data loss, and sets
        /// hasMoreEvents when the batch came back full. Connection or read failures go to the sink
        /// and yield 0 with no more events.
        /// </summary>
        protected virtual int GetEventsInternal(int maxCount, out bool hasMoreEvents)
        {
            // The sink receives every event and error, so reading without one fails at once.
            if (_eventSink == null)
            {
                throw new InvalidOperationException(Properties.Resources.ERR_NO_EVENTSINK);
            }
            try
            {
                _server.AutoConnect(true, false);
                // Since data can be added to the pipe by multiple threads (see ProcessAddSignups()), access
                // needs to be synchronized.
                IReadOnlyCollection<AFDataPipeEvent> peList;
                lock (_pipeLock)
                {
                    peList = _pipe.Read(maxCount);
                }
                int eventCount = peList.Count;
                // A failure while enumerating the batch is reported as data loss from the minimum
                // time up to now; the count already taken is kept, so the call still returns
                // normally.
                try
                {
                    foreach (AFDataPipeEvent ev in peList)
                    {
                    }
                }
                catch (Exception ex)
                {
                    // For consistency in error messages, we convert all errors into PIExceptions with common behaviors
                    System.Exception err = PIException.ConvertToException(_server, ex, null, null);
                    AFDataLossException ex2 = new AFDataLossException(AFTime.MinValue, AFTime.Now, false, err.Message, err);
                    _eventSink.ReportPIServerError(_server, ex2);
                }

                //Now that events have been handled let's handle any holes in the data
                AFDataLossException dataLossException = null;
                // Taking and clearing under the lock means a loss recorded at the same moment
                // appears in this report or the next, never in both.
                lock (_dataLossLock)
                {
                    dataLossException = _lastDataLossException;
                    _lastDataLossException = null;
                }
                if (dataLossException != null)
                {
                    _eventSink.ReportPIServerError(_server, dataLossException);
                }

                // A full batch means more may remain: with maxCount 50000, reading 50000 events
                // sets the flag and 49999 clears it.
                hasMoreEvents = (eventCount == maxCount);
                return eventCount;
            }
            catch (Exception error)
            {
                // For consistency in error messages, we convert all errors into PIExceptions with common behaviors
                System.Exception ex = PIException.ConvertToException(_server, error, null, null);
                _eventSink.ReportPIServerError(_server, ex);
            }

            // Clean up the cached replaced events
            if (_replaceSpecificOldEvents != null)
            {
                _replaceSpecificOldEvents = null;
            }
            hasMoreEvents = false;
            return 0;
        }

        /// <summary>
        /// Records a window of lost data that runs from the last successful retrieval, shifted into
        /// server time, to the current server time; if the server time can't be read, local UTC is
        /// used.
        /// </summary>
        private void DataLossEventHandler(object sender, LostUpdateDataEventArgs e)
        {
            // If we cannot establish the last successfully retrievable time, assume that we lost data since we instantiated the LP.
            AFTime lastSuccessfulTime = _initTime;
            AFTime currentTime = AFTime.MinValue;
            try
            {
                currentTime = _server.ServerTime;
            }
            catch (Exception error)
            {
                if (AFETWTrace.IsErrorEnabled)
                {
                    AFETWTrace.WriteError(error);
                }
            }
            if (currentTime == AFTime.MinValue)
            {
                currentTime = (AFTime)DateTime.UtcNow;
            }
            // The lag is measured on the local clock and taken off the server time: a last
            // retrieval 40 seconds ago with server time T gives a start of T minus 40 seconds.
            if (e.LastSuccessfulDataRetrievalTime != DateTime.MinValue)
            {
                TimeSpan tsLagtime = DateTime.UtcNow - e.LastSuccessfulDataRetrievalTime;
                lastSuccessfulTime = currentTime - tsLagtime;
            }

            // -30250: the server's circular update buffer overflowed and data was lost
            bool exceededCircularBufferLimit = ((int)e.Reason == -30250);
            string strReason = e.Reason.ToString();
            // A loss not yet reported widens the pending window: the earlier start time is kept,
            // while the end, buffer flag and reason come from the newest notification.
            lock (_dataLossLock)
            {
                if (_lastDataLossException == null)
                {
                    _lastDataLossException = new AFDataLossException(lastSuccessfulTime, currentTime, exceededCircularBufferLimit, strReason);
                }
                else
                {
                    _lastDataLossException = new AFDataLossException(_lastDataLossException.DataLossStartTime, currentTime, exceededCircularBufferLimit, strReason);
                }
            }
        }

        #region IDisposable Members

        /// <summary>
        /// Repeated calls do nothing once the object is disposed.
        /// </summary>
        public void Dispose()
        {
            if (!_disposed)
            {
                Dispose(true);
                GC.SuppressFinalize(this);
            }
        }

        /// <summary>
        /// The finalizer path only sets the disposed flag; the context and subscription are
        /// released only through Dispose().
        /// </summary>
        ~PIServerPipe()
        {
            Dispose(false);
        }


        /// <summary>
        /// The flag is set in finally, so even a failed release marks the object disposed and later
        /// calls return at once.
        /// </summary>
        protected virtual void Dispose(bool disposing)
        {
            if (_disposed)
            {
                return;
            }
            try
            {
                if (disposing)
                {
                    try
                    {
                        lock (_pipeLock)
                        {
                            _pipe.Dispose();
                            // Set inside the lock so KeepConsumerAlive, which checks the flag
                            // under the same lock, never peeks a disposed context.
                            _disposed = true;
                        }
                        _unsubscriberForPointChanges?.Dispose();
                    }
                    catch (Exception error)
                    {
                        if (AFETWTrace.IsErrorEnabled)
                        {
                            AFETWTrace.WriteError(error);
                        }
                    }
                }
            }
            finally
            {
                _disposed = true;
            }
        }
        #endregion
        #endregion
        #region Static Helpers

        /// <summary>
        /// Only Archive, Snapshot and TimeSeries are accepted; any other pipe type throws
        /// ArgumentException.
        /// </summary>
        private static DataUpdateContextType ConvertPipeTypeToContextType(AFDataPipeType pipeType)
        {
            DataUpdateContextType t;
            switch (pipeType)
            {
                case AFDataPipeType.Archive:
                    t = DataUpdateContextType.Archive;
                    break;
                case AFDataPipeType.Snapshot:
                    t = DataUpdateContextType.Snapshot;
                    break;
                case AFDataPipeType.TimeSeries:
                    t = DataUpdateContextType.TimeSeries;
                    break;
                default:
                    throw new ArgumentException(Properties.Resources.ERR_InvalidPipeType, "pipeType");
            }
            return t;
        }

        /// <summary>
        /// Maps update kinds for non-time-series pipes: Replace and NoDataEvent become Add, Delete
        /// becomes Delete, and Update, Autoarchive and every other kind become Update.
        /// </summary>
        protected static AFDataPipeAction ConvertUpdateType(EventUpdateType UpdateType)
        {
            AFDataPipeAction action;
            switch (UpdateType)
            {
                case EventUpdateType.Replace:
                case EventUpdateType.NoDataEvent:
                    action = AFDataPipeAction.Add;
                    break;
                case EventUpdateType.Update:
                    action = AFDataPipeAction.Update;
                    break;
                case EventUpdateType.Delete:
                    action = AFDataPipeAction.Delete;
                    break;
                case EventUpdateType.Autoarchive:
                default:
                    action = AFDataPipeAction.Update;
                    break;
            }
            return action;
        }

        /// <summary>
        /// Maps update kinds for time-series pipes. PreviousTimeUpdate and PreviousTimeReplace
        /// return null so that SendEvent can pair them, and kinds not listed become Refresh.
        /// </summary>
        private static AFDataPipeEvent ConvertTimeSeriesEvents(EventUpdateType UpdateType, AFValue val)
        {
            AFDataPipeAction action;
            AFDataPipePreviousEventAction prevAction = AFDataPipePreviousEventAction.None;
            AFDataPipeEvent afData = null;
            switch (UpdateType)
            {
                // Insert and rollover both add the new event; they differ only in what is reported
                // about the previous one.
                case EventUpdateType.PreviousTimeInsert:
                    action = AFDataPipeAction.Add;
                    prevAction = AFDataPipePreviousEventAction.PreviousEventDiscarded;
                    break;
                case EventUpdateType.PreviousTimeRollover:
                    prevAction = AFDataPipePreviousEventAction.PreviousEventArchived;
                    action = AFDataPipeAction.Add;
                    break;
                case EventUpdateType.PreviousTimeUpdate:
                case EventUpdateType.PreviousTimeReplace:
                    return null;
                case EventUpdateType.PreviousTimeDelete:
                    action = AFDataPipeAction.Delete;
                    break;
                case EventUpdateType.AutoTimeStampArchive:
                    action = AFDataPipeAction.Insert;
                    break;
                case EventUpdateType.AutoTimeStampUpdate:
                    action = AFDataPipeAction.Update;
                    break;
                case EventUpdateType.AutoTimeStampRange:
                    action = AFDataPipeAction.Refresh;
                    // A DateTime value becomes a range-deleted event built from that DateTime and
                    // the value's timestamp; other value types fall back to a plain Refresh event.
                    if (val.ValueTypeCode == TypeCode.DateTime)
                    {
                        afData = new AFDataPipeRangeDeletedEvent(action, val, (AFTime)(DateTime)val.Value, val.Timestamp);
                    }
                    break;
                default:
                    action = AFDataPipeAction.Refresh;
                    break;
            }

            if (afData == null)
            {
                afData = new AFDataPipeEvent(action, val);
            }

            afData.PreviousEventAction = prevAction;
            return afData;
        }
        #endregion


        #region IEventFactory<AFDataPipeEvent> Members

        /// <summary>
        /// Each callback below follows one pattern: drop events for IDs not in the lookup table,
        /// build the value with the server factory, then publish it through SendEvent and return
        /// its result.
        /// </summary>
        AFDataPipeEvent IEventFactory<AFDataPipeEvent>.CreateBlobEvent(DateTime timestamp, EventState state, byte[] value, int streamID, OSIsoft.PI.Net.Event e, EventUpdateType updateType)
        {
            ptRecord rec;
            if (_piPointLookupTable.TryGetValue(streamID, out rec))
            {
                var val = _serverEventFactory.CreateBlobEvent(timestamp, state, value, streamID, e, updateType);
                return SendEvent(timestamp, streamID, updateType, rec, val);
            }
            return null;
        }

        AFDataPipeEvent IEventFactory<AFDataPipeEvent>.CreateDigitalEvent(DateTime timestamp, EventState state, EventState value, int streamID, OSIsoft.PI.Net.Event e, EventUpdateType updateType)
        {
            ptRecord rec;
            if (_piPointLookupTable.TryGetValue(streamID, out rec))
            {
                var val = _serverEventFactory.CreateDigitalEvent(timestamp, state, value, streamID, e, updateType);
                return SendEvent(timestamp, streamID, updateType, rec, val);
            }
            return null;
        }

        AFDataPipeEvent IEventFactory<AFDataPipeEvent>.CreateErrorEvent(DateTime timestamp, EventState state, object value, int streamID, OSIsoft.PI.Net.Event e, EventUpdateType updateType)
        {
            ptRecord rec;
            if (_piPointLookupTable.TryGetValue(streamID, out rec))
            {
                var val = _serverEventFactory.CreateErrorEvent(timestamp, state, value, streamID, e, updateType);
                return SendEvent(timestamp, streamID, updateType, rec, val);
            }
            return null;
        }

        AFDataPipeEvent IEventFactory<AFDataPipeEvent>.CreateFloat32Event(DateTime timestamp, EventState state, float value, int streamID, OSIsoft.PI.Net.Event e, EventUpdateType updateType)
        {
            ptRecord rec;
            if (_piPointLookupTable.TryGetValue(streamID, out rec))
            {
                var val = _serverEventFactory.CreateFloat32Event(timestamp, state, value, streamID, e, updateType);
                return SendEvent(timestamp, streamID, updateType, rec, val);
            }
            return null;
        }

        AFDataPipeEvent IEventFactory<AFDataPipeEvent>.CreateFloat64Event(DateTime timestamp, EventState state, double value, int streamID, OSIsoft.PI.Net.Event e, EventUpdateType updateType)
        {
            ptRecord rec;
            if (_piPointLookupTable.TryGetValue(streamID, out rec))
            {
                var val = _serverEventFactory.CreateFloat64Event(timestamp, state, value, streamID, e, updateType);
                return SendEvent(timestamp, streamID, updateType, rec, val);
            }
            return null;
        }

        AFDataPipeEvent IEventFactory<AFDataPipeEvent>.CreateInt16Event(DateTime timestamp, EventState state, short value, int streamID, OSIsoft.PI.Net.Event e, EventUpdateType updateType)
        {
            ptRecord rec;
            if (_piPointLookupTable.TryGetValue(streamID, out rec))
            {
                var val = _serverEventFactory.CreateInt16Event(timestamp, state, value, streamID, e, updateType);
                return SendEvent(timestamp, streamID, updateType, rec, val);
            }
            return null;
        }

        AFDataPipeEvent IEventFactory<AFDataPipeEvent>.CreateInt32Event(DateTime timestamp, EventState state, int value, int streamID, OSIsoft.PI.Net.Event e, EventUpdateType updateType)
        {
            ptRecord rec;
            if (_piPointLookupTable.TryGetValue(streamID, out rec))
            {
                var val = _serverEventFactory.CreateInt32Event(timestamp, state, value, streamID, e, updateType);
                return SendEvent(timestamp, streamID, updateType, rec, val);
            }
            return null;
        }

        AFDataPipeEvent IEventFactory<AFDataPipeEvent>.CreateStringEvent(DateTime timestamp, EventState state, string value, int streamID, OSIsoft.PI.Net.Event e, EventUpdateType updateType)
        {
            ptRecord rec;
            if (_piPointLookupTable.TryGetValue(streamID, out rec))
            {
                var val = _serverEventFactory.CreateStringEvent(timestamp, state, value, streamID, e, updateType);
                return SendEvent(timestamp, streamID, updateType, rec, val);
            }
            return null;
        }

        AFDataPipeEvent IEventFactory<AFDataPipeEvent>.CreateTimestampEvent(DateTime timestamp, EventState state, DateTime value, int streamID, OSIsoft.PI.Net.Event e, EventUpdateType updateType)
        {
            ptRecord rec;
            if (_piPointLookupTable.TryGetValue(streamID, out rec))
            {
                var val = _serverEventFactory.CreateTimestampEvent(timestamp, state, value, streamID, e, updateType);
                return SendEvent(timestamp, streamID, updateType, rec, val);
            }
            return null;
        }

        AFDataPipeEvent IEventFactory<AFDataPipeEvent>.CreateRangeDeleteEvent(DateTime startTime, DateTime endTime, int streamID)
        {
            ptRecord rec;
            if (_piPointLookupTable.TryGetValue(streamID, out rec))
            {
                var val = _serverEventFactory.CreateRangeDeleteEvent(startTime, endTime, streamID);
                // Range deletes arrive without an update kind, so they are passed as
                // AutoTimeStampRange, which a time-series pipe maps to Refresh.
                return SendEvent(endTime, streamID, EventUpdateType.AutoTimeStampRange, rec, val);
            }
            return null;
        }

        #endregion

    }
}
