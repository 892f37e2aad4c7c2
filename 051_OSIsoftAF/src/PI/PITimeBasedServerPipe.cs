/*
 * Feeds recorded PI point values to an AF data pipe consumer by combining bulk history reads with
 * a live server pipe. Recorded values are read in time windows ahead of the context's query event
 * horizon into a per-point cache, while a wrapped PIServerPipe delivers live events back through
 * this class's own sink methods, where they either update the cache or, if older than it, go
 * straight to the consumer. Each GetEvents scan first decides whether a new window must be read,
 * then drains the inner pipe, then publishes cached values up to the horizon. _srvPointList and
 * _streamRecordList are index-aligned and change together. New signups are only read and published
 * in ProcessAddSignups, and a failed bulk read leaves its unprocessed tail as a pending retrieval
 * that is retried before any new window.
 */
using System;
using System.Collections.Generic;
using OSIsoft.AF.Asset;
using OSIsoft.AF.Data;
using OSIsoft.AF.Diagnostics;
using OSIsoft.AF.Time;

namespace OSIsoft.AF.PI
{
    /// <summary>
    /// Acts as an event source toward the consumer and as an event sink toward the inner
    /// PIServerPipe, which calls PublishEvent and the Report methods below.
    /// </summary>
    internal class PITimeBasedServerPipe : IAFEventSource<PIPoint>, IAFEventSink<PIPoint>, IDisposable
    {
        public PITimeBasedServerPipe(AFDataPipeContext dataPipeContext, PIServer server, bool isSnapshotPipe)
        {
            if (dataPipeContext == null)
            {
                throw new ArgumentNullException("dataPipeContext");
            }

            _dataPipeContext = dataPipeContext;
            _piserver = server;
            // Holds the signed-up points; its index i matches _streamRecordList[i] for as long as
            // both are only changed through QueueAddSignup and RemoveStream.
            _srvPointList = new PIServerPointList(server);
            _streamRecordList = new List<PIStreamRecord>();
            // Bulk reads are paged by tag count, defaultChunkSize points per page; this object is
            // also the lock taken by RetrieveDataFromServer.
            _pageConfig = new PIPagingConfiguration(PIPageType.TagCount, defaultChunkSize);
            _retrievalSpan = defaultRetrievalSpan;
            _isSnapshotPipe = isSnapshotPipe;
        }

        public IEnumerable<PIPoint> Signups
        {
            get { return _srvPointList.PointList; }
        }

        public void SetIsDirectPipe()
        {
            // do nothing
        }

        #region IAFEventSource<PIPoint>

        public bool IsEmpty
        {
            get
            {
                // Only the inner pipe is checked, so values still waiting in the per-point caches
                // do not make the source non-empty.
                return (!_bHasPipe || _pipe.IsEmpty);
            }
        }


        void IAFEventSource<PIPoint>.DumpStreams(object filterKey)
        {
            IList<PIPoint> ptList = _srvPointList.PointList;
            if (ptList.Count == 0)
            {
                return;
            }

            // Relies on the point list and the record list being index-aligned, so each point is
            // reported with its own metadata as a direct stream.
            for (int i = 0; i < ptList.Count; i++)
            {
                _eventSink.ReportStreamInfo(ptList[i], _streamRecordList[i]._metaData, true, "system of record");
            }
        }

        void IAFEventSource<PIPoint>.SetEventSink(IAFEventSink<PIPoint> eventSink)
        {
            // A sink can be set only once; a second call throws.
            if (_eventSink != null)
            {
                throw new InvalidOperationException(OSIsoft.AF.Properties.Resources.ERR_SETEVENTSINK);
            }
            _eventSink = eventSink;
        }

        DataPipeSignupResult IAFEventSource<PIPoint>.QueueAddSignup(PIPoint stream, object streamInfo)
        {
            bool bDuplicate = false;
            // Adds the point to the main list first; the out flag reports whether it was already
            // signed up.
            _srvPointList.Add(stream, out bDuplicate);

            if (bDuplicate)
            {
                throw new ArgumentException(OSIsoft.AF.Properties.Resources.ERR_DuplicatePIPointInPipe);
            }

            if (!_bHasPipe)
            {
                CreateMDAPipe();
            }

            PIStreamRecord record;
            // Only TimeOffsetWithOutsideEvent mode gets the record type that tracks outside
            // events; every other mode uses the plain cache record.
            if (_dataPipeContext.EventHorizonMode == AFEventHorizonMode.TimeOffsetWithOutsideEvent)
            {
                record = new PIStreamRecordWithOutsideEvent(stream, streamInfo);
            }
            else
            {
                record = new PIStreamRecord(stream, streamInfo);
            }

            // The record is appended at the same index the point took in _srvPointList, and the
            // point is queued so ProcessAddSignups can find its record at the tail of the list.
            _streamRecordList.Add(record);
            _pendingAddSignup.Add(stream);

            // The record, not the caller's metadata, is handed to the inner pipe as stream info,
            // so live events come back to PublishEvent carrying the record.
            return _pipe.QueueAddSignup(stream, record);
        }

        int IAFEventSource<PIPoint>.ProcessAddSignups(bool getInitialEvents)
        {
            // Returns zero without touching the inner pipe when no signups are waiting.
            if (_pendingAddSignup == null)
            {
                return 0;
            }
            if (_pendingAddSignup.Count == 0)
            {
                return 0;
            }

            _currentScanEventCount = 0;
            if (!_bHasPipe)
            {
                CreateMDAPipe();
            }

            // Signs the new points up on the inner pipe with false, so initial values come from
            // PublishInitEvents below rather than from the inner pipe.
            _pipe.ProcessAddSignups(false);

            //hanle pending partial retrieved data first
            if (_pendingPartialRetrieval != null)
            {
                // A pending partial read is retried before the new points are read; if it fails
                // again, every waiting new point is reported as a removed stream, the server error
                // is reported, and no data is read this call.
                Exception error = HandlePartialRetrieval();
                if (error != null)
                {
                    List<PIPoint> list = new List<PIPoint>(_pendingAddSignup);
                    _pendingAddSignup.Clear();

                    foreach (PIPoint pt in list)
                    {
                        ReportErrorInternal(pt, error, true);
                    }
                    ReportPIServerError(_piserver, error);
                    return 0;
                }
            }

            AFTime queryTime = _dataPipeContext.GetQueryEventHorizon();
            // The first signup reads from the horizon forward one span; after that, new points are
            // read only up to the end already reached by the existing points, so all caches stay
            // filled to the same time.
            AFTime endTime = _bHasRetrievalEndTime ? _lastRetrievalEndTime : queryTime + _retrievalSpan;

            List<PIStreamRecord> newRecords = new List<PIStreamRecord>(_pendingAddSignup.Count);
            using (PIServerPointList newPointList = new PIServerPointList(_srvPointList.Server))
            {
                // Pending points' records are the last _pendingAddSignup.Count entries of
                // _streamRecordList, because QueueAddSignup appended them in order and
                // RemoveStream takes removed points out of both lists.
                int start = _streamRecordList.Count - _pendingAddSignup.Count;
                bool duplicate = false;
                for (int i = 0; i < _pendingAddSignup.Count; i++)
                {
                    newPointList.Add(_pendingAddSignup[i], out duplicate);
                    newRecords.Add(_streamRecordList[start + i]);
                }
                // Outside-mode records take the horizon as their start so values at or before it
                // are treated as already seen.
                InitStartTimeforOutsideMode(newRecords, queryTime);
                _pendingAddSignup.Clear();

                AFErrors<PIPoint> errs = null;
                // The horizon is still before the data window's end, so only the new points are
                // read, over the range from the horizon to that end.
                if (queryTime < endTime)
                {
                    AFTimeRange range = new AFTimeRange(queryTime, endTime);

                    errs = RetrieveDataFromServer(newPointList, newRecords, range);
                    // Only the very first read sets the window end; later signups reuse it so they
                    // do not move the main stream's window.
                    if (!_bHasRetrievalEndTime)
                    {
                        _lastRetrievalEndTime = endTime;
                        _bHasRetrievalEndTime = true;
                    }

                    int numOfProcessedItems;
                    Exception error = checkServerError(errs, out numOfProcessedItems);
                    if (error != null)
                    {
                        IList<PIPoint> ptList = newPointList.PointList;

                        // Points from the processed count onward were never read, so each gets the
                        // server error unless it already has its own per-point error.
                        for (int i = numOfProcessedItems; i < ptList.Count; i++)
                        {
                            if (!errs.Errors.ContainsKey(ptList[i]))
                            {
                                errs.AddError(ptList[i], error);
                            }
                        }
                    }
                }
                else
                {
                    //use existing data stream
                    endTime = _lastRetrievalEndTime + _retrievalSpan;
                    // The horizon has passed the end of the data already read, so the whole point
                    // list is read forward, using the same window stepping as GetEventsInternal.
                    TimeSpan halfTimeSpan = new TimeSpan(0, 0, 0, 0, (int)_retrievalSpan.TotalMilliseconds / 2);
                    AFTime startTime = endTime - halfTimeSpan;

                    // if gap is bigger than _retrievalSpan, we have to do it in multiple retrievals
                    while (queryTime > startTime)
                    {
                        endTime = endTime + _retrievalSpan;
                        startTime = endTime - halfTimeSpan;
                    }

                    AFTimeRange range = new AFTimeRange(_lastRetrievalEndTime, endTime);

                    // Reads all points, old and new, from the previous end, so the main stream
                    // advances too.
                    errs = RetrieveDataFromServer(_srvPointList, _streamRecordList, range);
                    //events in old data stream need to be discard if they are older than query event horizon
                    DiscardOldEventsForNewSignups(newRecords, queryTime);

                    int numOfProcessedItems;
                    Exception error = checkServerError(errs, out numOfProcessedItems);
                    if (error != null)
                    {
                        GeneratePendingPartialList(_srvPointList, _streamRecordList, range, numOfProcessedItems);

                        //error will be handled on main stream next scan
                        int startIndex = (numOfProcessedItems > start) ? numOfProcessedItems : start;
                        IList<PIPoint> ptList = _srvPointList.PointList;
                        for (int i = startIndex; i < ptList.Count; i++)
                        {
                            if (!errs.Errors.ContainsKey(ptList[i]))
                            {
                                errs.AddError(ptList[i], error);
                            }
                        }
                    }

                    // The half-span start becomes the horizon at which the next window is read.
                    UpdateDataRetrievalStatistics(endTime, startTime);
                }

                if (errs != null && errs.Errors.Count > 0)
                {
                    foreach (var err in errs.Errors)
                    {
                        // Only errors for points in newPointList are handled; index i matches
                        // newRecords, so both are trimmed in step, and ReportErrorInternal also
                        // removes the point from the main lists.
                        int i = newPointList.IndexOf(err.Key);
                        if (i >= 0 && i < newRecords.Count)
                        {
                            newRecords.RemoveAt(i);
                            newPointList.RemoveAt(i);
                            ReportErrorInternal(err.Key, err.Value, true);
                        }
                    }
                }

                // Initial events are published only for new points that were read without error.
                if (getInitialEvents && newRecords.Count > 0)
                {
                    PublishInitEvents(newRecords, newPointList, queryTime);
                }
            }
            // Counts events published during this call, including any live events the inner pipe
            // delivered during ProcessAddSignups.
            return _currentScanEventCount;
        
        }

        object IAFEventSource<PIPoint>.GetTokenForChangingStream(PIPoint stream)
        {
            return ((IAFEventSource<PIPoint>)_pipe).GetTokenForChangingStream(stream);
        }

        DataPipeUpdateAction IAFEventSource<PIPoint>.ValidateChangedStream(PIPoint stream, object streamToken)
        {
            return ((IAFEventSource<PIPoint>)_pipe).ValidateChangedStream(stream, streamToken);
        }

        object IAFEventSource<PIPoint>.QueueRemoveSignup(PIPoint stream, object routingToken)
        {
            // Points not signed up here yield a null token and are not passed to the inner pipe.
            if (_srvPointList.Contains(stream))
            {
                return RemoveStream(stream, routingToken);
            }
            return null;
        }

        void IAFEventSource<PIPoint>.ProcessRemoveSignups()
        {
            if (_bHasPipe)
            {
                _pipe.ProcessRemoveSignups();
                // The inner pipe can dispose itself during removal; the reference is dropped and
                // CreateMDAPipe makes a new one when one is next needed.
                if (_pipe.IsDisposed)
                {
                    _pipe = null;
                    _bHasPipe = false;
                }
            }
        }

        bool IAFEventSource<PIPoint>.TryGetMetadataForStream(PIPoint stream, object routingToken, out object streamInfo)
        {
            streamInfo = null;
            if (_srvPointList.Contains(stream))
            {
                int i = _srvPointList.IndexOf(stream);
                // The point's index in _srvPointList locates its record because both lists are
                // index-aligned.
                if (i >= 0 && i < _streamRecordList.Count)
                {
                    PIStreamRecord record = _streamRecordList[i];
                    streamInfo = record._metaData;
                    return true;
                }
            }
            return false;
        }

        void IAFEventSource<PIPoint>.SetMetadataForStream(PIPoint stream, object routingToken, object streamInfo)
        {
            // Unknown points throw here, whereas TryGetMetadataForStream just returns false.
            if (_srvPointList.Contains(stream))
            {
                int i = _srvPointList.IndexOf(stream);
                if (i >= 0 && i < _streamRecordList.Count)
                {
                    _streamRecordList[i]._metaData = streamInfo;
                }
            }
            else
            {
                throw new InvalidOperationException(AFSupport.FormatString(OSIsoft.AF.Properties.Resources.ERR_STREAM_NOT_FOUND_IN_PIPE_MEHTOD, "SetMetaDataForStream"));
            }
        }


        int IAFEventSource<PIPoint>.GetEvents(out bool hasMoreEvents)
        {
            return GetEventsInternal(out hasMoreEvents);
        }

        void IAFEventSource<PIPoint>.OnOperationChanged()
        {
            // Nothing to do
        }
        #endregion

        #region IAFEventSink<PIPoint>

        void IAFEventSink<PIPoint>.PublishEvent(AFDataPipeEvent ev, object streamInfo)
        {
            if (ev == null)
            {
                return;
            }

            // in ForwardOnly Mode, when receiving an event from PI Data Pipe, we need to ignore it if the timestamp is beyond the readThroughTime
            if (_dataPipeContext.EventHorizonMode == AFEventHorizonMode.ForwardOnly && ev.Value.Timestamp > _lastRetrievalEndTime)
            {
                return;
            }

            // Events whose stream info is not a record created by QueueAddSignup are ignored.
            PIStreamRecord record = streamInfo as PIStreamRecord;
            if (record == null)
            {
                return;
            }

            ev.Value.PIPoint = record._pt;

            // The record either merges the event into its cache for publication in a later
            // PublishData, returning false, or says it must be forwarded now; only forwarded
            // events are counted.
            if (record.ProcessPipeEvent(ev))
            {
                _currentScanEventCount++;
                _eventSink.PublishEvent(ev, record._metaData);
            }
        }

        void IAFEventSink<PIPoint>.ReportStreamInfo(PIPoint stream, object streamInfo, bool isDirect, string relationship)
        {
            // not applicable for this class
        }

        void IAFEventSink<PIPoint>.ReportError(PIPoint errorSource, object streamInfo, Exception ex, bool isStreamRemoved)
        {
            // Errors coming from the inner pipe go through the same removal logic as this class's
            // own errors.
            ReportErrorInternal(errorSource, ex, isStreamRemoved);
        }

        void IAFEventSink<PIPoint>.ReportPISystemError(PISystem errorSource, Exception ex)
        {
            _eventSink.ReportPISystemError(errorSource, ex);
        }

        void IAFEventSink<PIPoint>.ReportPIServerError(PIServer errorSource, Exception ex)
        {
            _eventSink.ReportPIServerError(errorSource, ex);
        }
        #endregion

        #region IDisposable
        /// <summary>
        /// Dispose all of the wrapped objects
        /// </summary>
        public void Dispose()
        {
            // Disposing twice is a no-op; the finalizer is suppressed after the first call.
            if (!_disposed)
            {
                Dispose(true);
                GC.SuppressFinalize(this);
                _disposed = true;
            }
        }

        /// <param name="disposing">True code is being called from
        /// Dispose, false if called from Finalize.
        /// </param>
        private void Dispose(bool disposing)
        {
            if (!_disposed)
            {
                try
                {
                    // Managed objects are released only on an explicit Dispose; failures there are
                    // traced, not thrown, and the object still ends up marked disposed.
                    if (disposing)
                    {
                        try
                        {
                            if (_bHasPipe)
                            {
                                _pipe.Dispose();
                            }

                            // Dispose PIServerPointList object
                            _srvPointList.Dispose();
                        }
                        catch (Exception ex)
                        {
                            if (AFETWTrace.IsErrorEnabled)
                            {
                                AFETWTrace.WriteError(ex);
                            }
                        }

                    }
                }
                finally
                {
                    _disposed = true;
                }
            }
        }

        /// <summary>
        /// Runs only when Dispose was never called, and then releases nothing managed.
        /// </summary>
        ~PITimeBasedServerPipe()
        {
            Dispose(false);
            _disposed = true;
        }
        #endregion

        #region Protected Methods

        protected void ReportErrorInternal(PIPoint stream, Exception ex, bool isStreamRemoved)
        {
            object streamInfo = null;
            // A known point is removed only when the caller asks, and its metadata goes with the
            // report; an unknown point is always reported as removed with null metadata.
            if (_srvPointList.Contains(stream))
            {
                if (isStreamRemoved)
                {
                    streamInfo = RemoveStream(stream, (object)null);
                }
            }
            else
            {
                isStreamRemoved = true;
            }

            _eventSink.ReportError(stream, streamInfo, ex, isStreamRemoved);
        }

        protected void ReportPIServerError(PIServer server, Exception ex)
        {
            _eventSink.ReportPIServerError(server, ex);
        }

        #endregion

        #region Private Methods

        private void CreateMDAPipe()
        {
            // The inner pipe is a time-series pipe on the same server, with this object as its
            // sink so its events pass through PublishEvent.
            _pipe = new PIServerPipe(AFDataPipeType.TimeSeries, _piserver, null);
            _pipe.SetEventSink(this);
            _bHasPipe = true;
        }

        // return stream meta data
        private object RemoveStream(PIPoint stream, object routingToken)
        {
            // Removes the point, its record and its pending entries together so the index
            // alignment of every list is kept, then queues removal on the inner pipe, creating one
            // first if it was released, and returns the record's metadata.
            int i = _srvPointList.IndexOf(stream);
            if (i >= 0 && i < _streamRecordList.Count)
            {
                PIStreamRecord record = _streamRecordList[i];
                _streamRecordList.RemoveAt(i);
                _srvPointList.RemoveAt(i);
                // The cache is dropped, so the removed record must not be used for reading or
                // publishing afterwards.
                record.DisposeCache();

                RemoveStreamInPendingRetrieval(stream);
                if (_pendingAddSignup.Count > 0)
                {
                    _pendingAddSignup.Remove(stream);
                }
                if (!_bHasPipe)
                {
                    CreateMDAPipe();
                }
                _pipe.QueueRemoveSignup(stream, routingToken);
                return record._metaData;
            }
            return null;
        }

        private void RemoveStreamInPendingRetrieval(PIPoint stream)
        {
            if (_pendingPartialRetrieval == null)
            {
                return;
            }
            // The pending partial read keeps its own aligned point and record lists; when its last
            // point is removed, the whole pending read is discarded.
            int i = _pendingPartialRetrieval.Item1.IndexOf(stream);
            if (i >= 0 && i < _pendingPartialRetrieval.Item2.Count)
            {
                _pendingPartialRetrieval.Item2.RemoveAt(i);
                _pendingPartialRetrieval.Item1.RemoveAt(i);
                if (_pendingPartialRetrieval.Item2.Count == 0)
                {
                    _pendingPartialRetrieval.Item1.Dispose();
                    _pendingPartialRetrieval = null;
                }
            }
        }

        private int GetEventsInternal(out bool hasMoreEvents)
        {
            // With no signups there is nothing to read or publish, and the inner pipe is not
            // polled.
            if (_streamRecordList.Count == 0)
            {
                hasMoreEvents = false;
                return 0;
            }
            _currentScanEventCount = 0;

            // query event horizon
            AFTime queryTime = _dataPipeContext.GetQueryEventHorizon();

            if (!_bHasPipe)
            {
                CreateMDAPipe();
            }


            // check if we need to go to data server to retrieve new data
            if (NeedDataRetrieval(queryTime))
            {
                // Each window reaches one span past the previous end and is read again when the
                // horizon passes its midpoint. With the two-minute default and previous end T, the
                // first guess ends at T+2m with next read at T+1m; a horizon of T+3.5m steps the
                // end to T+4m, then T+6m, stopping with next read at T+5m, so the range read is T
                // to T+6m.
                AFTime endTime = _lastRetrievalEndTime + _retrievalSpan;
                TimeSpan halfTimeSpan = new TimeSpan(0, 0, 0, 0, (int)_retrievalSpan.TotalMilliseconds / 2);
                AFTime startTime = endTime - halfTimeSpan;

                // if gap is bigger than _retrievalSpan, we have to do it in multiple retrievals
                while (queryTime > startTime)
                {
                    endTime = endTime + _retrievalSpan;
                    startTime = endTime - halfTimeSpan;
                }

                AFTimeRange range = new AFTimeRange(_lastRetrievalEndTime, endTime);

                // A server failure keeps the unread tail as a pending partial read; the window end
                // still moves forward for the points already read.
                AFErrors<PIPoint> errs = RetrieveDataFromServer(_srvPointList, _streamRecordList, range);
                int numOfProcessedItems;
                Exception error = checkServerError(errs, out numOfProcessedItems);
                if (error != null)
                {
                    GeneratePendingPartialList(_srvPointList, _streamRecordList, range, numOfProcessedItems);
                }

                UpdateDataRetrievalStatistics(endTime, startTime);
            }

            // get events from pipe and check MDA data
            _pipe.GetEvents(out hasMoreEvents);
            PublishData(_streamRecordList, queryTime);

            return _currentScanEventCount;
        }

        private void UpdateDataRetrievalStatistics(AFTime endTime, AFTime nextTime)
        {
            // nextTime is the horizon at which NeedDataRetrieval next asks for a window read;
            // endTime is where that read will start.
            _nextDataRetrievalTime = nextTime;
            _lastRetrievalEndTime = endTime;
            _numGetEventsPerDataScan = 0;
        }

        // return true if we need to go to the data server to fetch new data
        private bool NeedDataRetrieval(AFTime geteventTime)
        {
            // always handle pending retrieval with high priority
            if (_pendingPartialRetrieval != null)
            {
                // only handle pending retrieval if it has been 30s since the last pending retrieval attempt
                TimeSpan gap = AFTime.Now - _lastPendingRetrievalAttempt;
                // A pending retry runs at most once every 30 seconds, and while it is pending or
                // failing no new window is read; after a successful retry the normal horizon check
                // below runs.
                if (gap.TotalSeconds > 30)
                {
                    Exception result = HandlePartialRetrieval();
                    if (result != null)
                    {
                        return false;
                    }
                }
                else
                {
                    return false;
                }
            }

            _numGetEventsPerDataScan++;
            // A read is due once the horizon reaches the midpoint of the last window.
            if (geteventTime >= _nextDataRetrievalTime)
            {
                return true;
            }

            return false;
        }

        // return Exception on error, else null
        private Exception HandlePartialRetrieval()
        {
            // Retries the stored range for the stored unread points, appending into the same
            // record objects as the main list.
            var errs = RetrieveDataFromServer(_pendingPartialRetrieval.Item1, _pendingPartialRetrieval.Item2, _pendingPartialRetrieval.Item3);
            int numOfProcessedItems;
            Exception error = checkServerError(errs, out numOfProcessedItems);

            if (error == null)
            {
                _pendingPartialRetrieval.Item1.Dispose();
                _pendingPartialRetrieval = null;
                return null;
            }

            // On partial progress the pending list shrinks to the still-unread tail; with no
            // progress only the attempt time is reset, which delays the next retry.
            if (numOfProcessedItems > 0)
            {
                GeneratePendingPartialList(_pendingPartialRetrieval.Item1, _pendingPartialRetrieval.Item2, _pendingPartialRetrieval.Item3, numOfProcessedItems);
            }
            else
            {
                this._lastPendingRetrievalAttempt = AFTime.Now;
            }

            return error;
        }

        private Exception checkServerError(AFErrors<PIPoint> errs, out int numOfItemsProcessed)
        {
            // The count stays -1 when there is no server-level error.
            numOfItemsProcessed = -1;
            if (errs == null) { return null; }
            if (errs.PIServerErrors.Count == 0) { return null; }
            Exception ex;
            BulkOperationCancelException realCancelException = null;
            // Looks only at the server error for this pipe's server; per-point errors are not
            // reported here. The inner exception returned is the real cause recorded by
            // RetrieveDataFromServer.
            if (errs.PIServerErrors.TryGetValue(_piserver, out ex))
            {
                realCancelException = ex as BulkOperationCancelException;
            }

            numOfItemsProcessed = realCancelException.NumberOfItemsProcessed;
            return realCancelException.InnerException;
        }

        private void GeneratePendingPartialList(PIServerPointList srvPointList, List<PIStreamRecord> streamRecordList, AFTimeRange timeRange, int startingIndex)
        {
            IList<PIPoint> ptList = srvPointList.PointList;

            // generate new list
            PIServerPointList pendingPointList = new PIServerPointList(srvPointList.Server);
            // Copies points from startingIndex onward with their record references, so the pending
            // read fills the same caches as the main list.
            List<PIStreamRecord> recordList = new List<PIStreamRecord>(ptList.Count - startingIndex);
            bool dup;
            for (int i = startingIndex; i < ptList.Count; i++)
            {
                pendingPointList.Add(ptList[i], out dup);
                recordList.Add(streamRecordList[i]);
            }

            // assign to _pendingPartialRetrieval
            if (recordList.Count > 0)
            {
                // A newer partial list replaces the old one, whose point list is disposed first.
                if (_pendingPartialRetrieval != null)
                {
                    _pendingPartialRetrieval.Item1.Dispose();
                }

                _pendingPartialRetrieval = Tuple.Create(pendingPointList, recordList, timeRange);
                _lastPendingRetrievalAttempt = AFTime.Now;
            }
        }

        private AFErrors<PIPoint> RetrieveDataFromServer(PIServerPointList srvPointList, List<PIStreamRecord> streamRecordList, AFTimeRange timeRange)
        {
            lock (_pageConfig)
            {
                AFErrors<PIPoint> errs = null;
                int numOfProcessedItems = 0;
                BulkOperationCancelException exCancel = null;

                try
                {
                    // Outside mode also asks for the values just beyond each range end; other
                    // modes read strictly inside the range.
                    AFBoundaryType boundaryType =
                        (_dataPipeContext.EventHorizonMode == AFEventHorizonMode.TimeOffsetWithOutsideEvent) ? AFBoundaryType.Outside : AFBoundaryType.Inside;

                    // The loop consumes one AFValues per point and uses the count of those seen as
                    // the index into streamRecordList, so values must arrive in point-list order.
                    var enumerator = srvPointList.RecordedValues(timeRange, boundaryType, null, false, _pageConfig, 0);
                    foreach (AFValues values in enumerator)
                    {
                        bool isBadPoint = false;
                        // A lone bad value holding an exception marks that point as failed: its
                        // error is recorded, nothing is cached, and it still counts as processed.
                        if (values.Count == 1 && !values[0].IsGood && values[0].IsValueException)
                        {
                            if (errs == null)
                            {
                                errs = new AFErrors<PIPoint>();
                            }

                            errs.AddError(values.PIPoint, values[0].Value as Exception);
                            isBadPoint = true;
                        }

                        if (!isBadPoint)
                        {
                            PIStreamRecord record = streamRecordList[numOfProcessedItems];
                            // In ForwardOnly mode values at or before the range start were already
                            // delivered as the end of the previous window, so they are trimmed.
                            if (_dataPipeContext.EventHorizonMode == AFEventHorizonMode.ForwardOnly)
                            {
                                while (values.Count > 0)
                                {
                                    if (values[0].Timestamp <= timeRange.StartTime)
                                    {
                                        values.RemoveAt(0);
                                    }
                                    else
                                    {
                                        break;
                                    }
                                }
                            }
                            record.PublishToCache(values);
                        }

                        numOfProcessedItems++;
                    }
                }
                catch (OperationCanceledException)
                {
                    // A cancelled page read takes its cause from the paging configuration; either
                    // way the exception records how many points were processed before the failure.
                    exCancel = new BulkOperationCancelException(numOfProcessedItems, _pageConfig.Error);
                }
                catch (Exception e)
                {
                    exCancel = new BulkOperationCancelException(numOfProcessedItems, e);
                }

                if (exCancel != null)
                {
                    if (errs == null)
                    {
                        errs = new AFErrors<PIPoint>();
                    }

                    // The failure is recorded as a server error against the whole list; callers
                    // use the processed count to know which points still need reading.
                    errs.AddPIServerError(srvPointList.Server, exCancel, (ICollection<PIPoint>)srvPointList.PointList);
                }

                return errs;
            }
        }

        private void PublishInitEvents(List<PIStreamRecord> streamRecordList, PIServerPointList srvPointList, AFTime requestedTime)
        {
            // retrieve init events from srvPointList
            IReadOnlyList<AFValue> values;
            try
            {
                IDictionary<int, Exception> dummy;
                // Reads one recorded value per point at the requested time; on failure the
                // exception is turned into values, and the loop relies on one value per point in
                // list order.
                values = srvPointList.GetRecordedValue(requestedTime, (OSIsoft.PI.Net.ArchiveMode)(-1), out dummy);
            }
            catch (Exception e)
            {
                values = srvPointList.ConvertServerException(requestedTime, e);
            }

            // Publish events in the initial batch
            IList<PIPoint> ptList = srvPointList.PointList;
            for (int i = 0; i < ptList.Count; i++)
            {
                AFValue val = values[i];
                val.PIPoint = ptList[i];
                AFDataPipeEvent ev = new AFDataPipeEvent(AFDataPipeAction.Add, val);
                // Initial values are sent as Add events marked as already archived.
                ev.PreviousEventAction = AFDataPipePreviousEventAction.PreviousEventArchived;
                _currentScanEventCount++;
                _eventSink.PublishEvent(ev, streamRecordList[i]._metaData);
            }
        }

        private void PublishData(List<PIStreamRecord> streamRecordList, AFTime fetchTime)
        {
            // fetch events from cache
            foreach (PIStreamRecord record in streamRecordList)
            {
                AFValues values = record.FetchDataFromCache(fetchTime);
                // A snapshot pipe sends cached values as Update events; a time-series pipe sends
                // them as archived Add events.
                if (_isSnapshotPipe)
                {
                    // snapshot mode: set action to updated
                    // previous event is archived if value.count > 1. It doesn't apply to snapshot mode, since there is only 1 event at that time
                    foreach (AFValue val in values)
                    {
                        AFDataPipeEvent ev = new AFDataPipeEvent(AFDataPipeAction.Update, val);
                        _currentScanEventCount++;
                        _eventSink.PublishEvent(ev, record._metaData);
                    }
                }
                else
                {
                    foreach (AFValue val in values)
                    {
                        AFDataPipeEvent ev = new AFDataPipeEvent(AFDataPipeAction.Add, val);
                        ev.PreviousEventAction = AFDataPipePreviousEventAction.PreviousEventArchived;
                        _currentScanEventCount++;
                        _eventSink.PublishEvent(ev, record._metaData);
                    }
                }
            }
        }

        private void InitStartTimeforOutsideMode(List<PIStreamRecord> recordList, AFTime startTime)
        {
            // Only outside-mode records track a start time; other modes skip this.
            if (_dataPipeContext.EventHorizonMode != AFEventHorizonMode.TimeOffsetWithOutsideEvent)
            {
                return;
            }
            foreach (PIStreamRecord record in recordList)
            {
                PIStreamRecordWithOutsideEvent specapter = record as PIStreamRecordWithOutsideEvent;
                if (specapter != null)
                {
                    specapter.InitStartTime(startTime);
                }
            }
        }    

        // discard old events for new signups
        private static void DiscardOldEventsForNewSignups(List<PIStreamRecord> recordList, AFTime startTime)
        {
            foreach (PIStreamRecord record in recordList)
            {
                // The fetched values are discarded, which empties each cache up to startTime.
                record.FetchDataFromCache(startTime);
            }
        }
        #endregion

        /// <summary>
        /// Holds a point, the consumer's metadata and a time-series buffer of values read from the
        /// server but not yet published.
        /// </summary>
        private class PIStreamRecord
        {
            public PIPoint _pt;
            public object _metaData;

            protected AFTimeSeriesBuffer _dataCache;

            public PIStreamRecord(PIPoint pt, object metaData)
            {
                _pt = pt;
                _metaData = metaData;

                _dataCache = new AFTimeSeriesBuffer();
            }

            public virtual void PublishToCache(AFValues vals)
            {
                _dataCache.AppendValues(vals);
            }

            public virtual AFValues FetchDataFromCache(AFTime minTime)
            {
                return _dataCache.FetchAndRemoveValues(minTime, false);
            }

            /// <summary>
            /// Live events older than the cache start are backfill and are forwarded directly; any
            /// other event replaces the cached value at its time, or removes it for a Delete, and
            /// is published later from the cache.
            /// </summary>
            public virtual bool ProcessPipeEvent(AFDataPipeEvent ev)
            {
                /* if data is older than cacheStartTime, it is a backfill event, publish it directly */
                if (ev.Value.Timestamp < _dataCache.cacheStartTime)
                {
                    return true;
                }

                AFUpdateOption updateOption = (ev.Action == AFDataPipeAction.Delete) ? AFUpdateOption.Remove : AFUpdateOption.Replace;
                _dataCache.UpdateOneValue(ev.Value, updateOption, false);
                return false;
            }

            public void DisposeCache()
            {
                // After this, any cache call on the record fails, so it must only run on records
                // already removed from every list.
                _dataCache = null;
            }
        }

        /// <summary>
        /// Record for TimeOffsetWithOutsideEvent mode that keeps at most one event beyond the data
        /// read so far, called the outside event.
        /// </summary>
        private class PIStreamRecordWithOutsideEvent : PIStreamRecord
        {
            AFTime _lastOutsideTimeFromSource; // outside event time from AFDataProvider request
            AFTime _lastReturnedOutsideTime; // outside event time returned to client app as bad quality event
            /// <summary>
            /// True while the cache holds a value past the last read source time that can serve as
            /// the outside event.
            /// </summary>
            bool _hasOutsideEvent;

            public PIStreamRecordWithOutsideEvent(PIPoint pt, object metaData) :
                base(pt, metaData)
            {
                _lastOutsideTimeFromSource = AFTime.MinValue;
                _lastReturnedOutsideTime = AFTime.MinValue;
                _hasOutsideEvent = false;
            }

            public void InitStartTime(AFTime startTime)
            {
                _lastOutsideTimeFromSource = startTime;
                _lastReturnedOutsideTime = startTime;
            }

            public override void PublishToCache(AFValues vals)
            {
                //remove expired events
                while (vals.Count > 0)
                {
                    if (vals[0].Timestamp <= _lastOutsideTimeFromSource)
                    {
                        vals.RemoveAt(0);
                    }
                    else
                    {
                        break;
                    }
                }
                if (vals.Count == 0)
                {
                    return;
                }

                // The newest value read becomes the last source time even if it is stripped below.
                _lastOutsideTimeFromSource = vals[vals.Count - 1].Timestamp;

                // strip off continuous nodatas
                if (vals[vals.Count - 1].IsNoDataState)
                {
                    _hasOutsideEvent = false;
                    vals.RemoveAt(vals.Count - 1);
                    while (vals.Count > 0)
                    {
                        if (!vals[vals.Count - 1].IsNoDataState)
                        {
                            break;
                        }
                        else
                        {
                            vals.RemoveAt(vals.Count - 1);
                        }
                    }

                    if (vals.Count == 0)
                    {
                        return;
                    }
                }
                else
                {
                    _hasOutsideEvent = true;
                }

                _dataCache.AppendValues(vals);
            }

            public override AFValues FetchDataFromCache(AFTime minTime)
            {
                // it is a new event if its timestamp is later than _lastReturnedOutsideTime
                bool newRange = (minTime > _lastReturnedOutsideTime);
                AFValues vals = _dataCache.FetchAndRemoveValues(minTime, newRange);
                int cnt = vals.Count;
                if (cnt > 0)
                {
                    // A returned value later than the horizon is the outside event, and its time
                    // is remembered so the next fetch can tell whether the range is new.
                    if (vals[cnt - 1].Timestamp > minTime)
                    {
                        _lastReturnedOutsideTime = vals[cnt - 1].Timestamp;
                    }
                }
                return vals;
            }

            public override bool ProcessPipeEvent(AFDataPipeEvent ev)
            {
                AFTime eventTime = ev.Value.Timestamp;

                // A live event past the last source time becomes the outside event only if none is
                // held yet, moving the last source time to it; otherwise it is ignored.
                if (eventTime > _lastOutsideTimeFromSource)
                {
                    if (_hasOutsideEvent)
                    {
                        return false;
                    }
                    _hasOutsideEvent = true;
                    _lastOutsideTimeFromSource = eventTime;
                }
                else if (eventTime < _dataCache.cacheStartTime)
                {
                    return true;
                }

                // Remaining events update or remove the cached value and are published later from
                // the cache.
                AFUpdateOption updateOption = (ev.Action == AFDataPipeAction.Delete) ? AFUpdateOption.Remove : AFUpdateOption.Replace;
                _dataCache.UpdateOneValue(ev.Value, updateOption, false);
                return false;
            }
        }

        #region private members
        /// <summary>
        /// Page size for bulk reads, counted in points.
        /// </summary>
        private static int defaultChunkSize = 1000;
        /// <summary>
        /// Two-minute window length for each bulk read.
        /// </summary>
        private static TimeSpan defaultRetrievalSpan = new TimeSpan(0, 0, 2, 0, 0);

        private readonly AFDataPipeContext _dataPipeContext;
        private readonly PIServer _piserver;

        private readonly PIServerPointList _srvPointList;
        private readonly bool _isSnapshotPipe;
        private IAFEventSink<PIPoint> _eventSink = null;
        private bool _disposed;

        private PIPagingConfiguration _pageConfig;
        private bool _bHasPipe;
        private PIServerPipe _pipe;
        private List<PIStreamRecord> _streamRecordList;

        private bool _bHasRetrievalEndTime;
        /// <summary>
        /// Start of the next window read; values up to here are already in the caches.
        /// </summary>
        private AFTime _lastRetrievalEndTime;  // retrieve data up to this time from last retrieval
        private TimeSpan _retrievalSpan;
        /// <summary>
        /// Midpoint of the last window read; a horizon at or past it triggers the next read.
        /// </summary>
        private AFTime _nextDataRetrievalTime;    // need to retrieval data from server when it is querying an eventhorzion after this time
        /// <summary>
        /// Points signed up since the last ProcessAddSignups; their records are the tail of
        /// _streamRecordList.
        /// </summary>
        private readonly List<PIPoint> _pendingAddSignup = new List<PIPoint>();
        private int _numGetEventsPerDataScan;
        /// <summary>
        /// Unread points from a failed bulk read, their index-aligned records and the range still
        /// to read.
        /// </summary>
        private Tuple<PIServerPointList, List<PIStreamRecord>, AFTimeRange> _pendingPartialRetrieval;
        private AFTime _lastPendingRetrievalAttempt;  // the last pending retrieval attempt time
        /// <summary>
        /// Events published during the current scan; reset at the start of GetEvents and
        /// ProcessAddSignups and returned by both.
        /// </summary>
        private int _currentScanEventCount;
        #endregion
    }

    /// <summary>
    /// Carries the number of points a bulk read finished before failing, with the real cause as the
    /// inner exception.
    /// </summary>
    [Serializable]
    internal class BulkOperationCancelException : Exception
    {
        public BulkOperationCancelException(int itemsProcessed, Exception innerException)
            : base("", innerException)
        {
            this.NumberOfItemsProcessed = itemsProcessed;
        }

        public int NumberOfItemsProcessed
        {
            get;
            private set;
        }

        /// <summary>
        /// Serialization constructor required for the Serializable exception pattern.
        /// </summary>
        protected BulkOperationCancelException(System.Runtime.Serialization.SerializationInfo info, System.Runtime.Serialization.StreamingContext context)
            : base(info, context)
        { }
    }
}
