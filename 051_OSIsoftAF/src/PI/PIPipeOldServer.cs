/*
 * Runs a snapshot data pipe against a PI server through the older stream interface. QueueAddSignup
 * stores each point's record in the shared lookup table and parks its stream in a pending list.
 * ProcessAddSignups then sends that batch to the server and can read each stream's latest value
 * through PIPipePointListEventFactory, which calls back into PublishInitialEvent. The per-point
 * last event time stored there lets SendEvent publish later events as Add or Update.
 */
using System;
using System.Collections.Generic;
using OSIsoft.AF.Asset;
using OSIsoft.AF.Data;
using OSIsoft.AF.Diagnostics;
using OSIsoft.PI.Net;

namespace OSIsoft.AF.PI
{
    internal class PIPipeOldServer : PIServerPipe
    {
        public PIPipeOldServer(PIServer server, IObserver<ServerPointChanges> downstreamPointChangeObserver) : base(AFDataPipeType.Snapshot, server, downstreamPointChangeObserver)
        {

        }

        /// <summary>
        /// This only queues the point, and it returns Success on this path; nothing reaches the
        /// server until ProcessAddSignups runs.
        /// </summary>
        public override DataPipeSignupResult QueueAddSignup(PIPoint source, object sourceInfo)
        {
            ptRecordEx ptrec = new ptRecordEx();
            ptrec._pt = source;
            ptrec._metaData = sourceInfo;

            // PublishInitialEvent looks records up by stream ID in this same table.
            _piPointLookupTable.Add(source.ID, ptrec);

            if (_pendingAddStreamList == null)
            {
                _pendingAddStreamList = new List<Stream>();
            }
            _pendingAddStreamList.Add(source.Stream);
            return DataPipeSignupResult.Success;
        }

        public override int ProcessAddSignups(bool getInitialEvents)
        {
            if (_pendingAddStreamList == null)
            {
                return 0;
            }
            if (_pendingAddStreamList.Count == 0)
            {
                return 0;
            }

            // The list is detached first, so signups queued during the server calls start a new
            // batch instead of joining this one.
            List<Stream> newStreams = _pendingAddStreamList;
            _pendingAddStreamList = null;
            int initialEventCount = 0;

            try
            {
                _server.AutoConnect(true, false);

                OperationStatus<Stream> retStatus;
                lock (_pipeLock)
                {
                    retStatus = _pipe.Add(newStreams);
                }
                // With a Warning status, each item's Position indexes into newStreams, so an item
                // that failed is charged to its own stream.
                if (retStatus.Type == PIStatusType.Warning)
                {
                    foreach (var op in retStatus.Warnings)
                    {
                        if (op.Status.Code != PIStatus.Success)
                        {
                            Exception pie = PIServer.ConvertPIStatusToException(_server, op.Status);

                            int index = op.Position;
                            // A position outside the batch, such as -1 or newStreams.Count, cannot
                            // be mapped to a stream and is only traced.
                            if ((index >= 0) && (index < newStreams.Count))
                            {
                                ReportError(newStreams[index].ID, pie, true);
                            }
                            else
                            {
                                using (var etwRegion = AFETWTrace.TraceRegionWithDelayStart(AFETWTraceLevel.Error, AFETWTraceKeywords.Data))
                                {
                                    if (etwRegion.IsTraced)
                                    {
                                        etwRegion.Write("PI error index {0} invalid for input values", op.Position);
                                    }
                                }
                            }
                        }
                    }
                }

                // Get the initial event.
                if (getInitialEvents)
                {
                    using (var streamList = new StreamList(_server.Channel, newStreams))
                    {
                        var eventFactory = new PIPipePointListEventFactory(this);

                        // The factory publishes each value and yields null when the stream has no
                        // record or publishing failed, so only published events are counted.
                        foreach (AFValue initialEvent in PIMDAHelper.StreamListGetEndOfStreamEvent(streamList, eventFactory))
                        {
                            if (initialEvent != null)
                            {
                                initialEventCount++;
                            }
                        }
                    }
                }
            }
            catch (System.Exception err)
            {
                System.Exception ex = PIException.ConvertToException(_server, err, null, null);

                // Assume that it is a server error, nothing to worry about.
                for (int i = 0; i < newStreams.Count; i++)
                {
                    ReportError(newStreams[i].ID, ex, true);
                }
                _eventSink.ReportPIServerError(_server, ex);
            }

            return initialEventCount;
        }


        /// <summary>
        /// If the last in-order time is 100 ticks, an event at 90 goes out as Update and 100 is
        /// kept. An event at 100 or 120 goes out as Add unless it is substituted, and it becomes
        /// the new last time.
        /// </summary>
        protected override AFDataPipeEvent SendEvent(DateTime timestamp, int streamID, EventUpdateType updateType, ptRecord ptrec, AFValue afval)
        {
            ptRecordEx ptrecEx = (ptRecordEx)ptrec;

            long utcTicks = timestamp.Ticks;
            bool eventOutOfOrder = (utcTicks < ptrecEx._lastEventTime);

            AFDataPipeAction updateFlag = AFDataPipeAction.Add;
            if (afval.Substituted ||
                eventOutOfOrder)
            {
                updateFlag = AFDataPipeAction.Update;
            }

            AFDataPipeEvent e = new AFDataPipeEvent(updateFlag, afval);

            object metadata = ptrecEx._metaData;

            _eventSink.PublishEvent(e, metadata);

            // If event out of order, don't change the last event time
            if (!eventOutOfOrder)
            {
                ptrecEx._lastEventTime = utcTicks;
            }

            return e;
        }

        /// <summary>
        /// Sets the point's baseline time so SendEvent can spot later out-of-order events. Returns
        /// false when the stream has no record or an exception is thrown.
        /// </summary>
        public override bool PublishInitialEvent(int streamID, AFValue afval)
        {
            try
            {
                PI.PIServerPipe.ptRecord ptrec;
                if (_piPointLookupTable.TryGetValue(streamID, out ptrec))
                {
                    ptRecordEx ptrecEx = (ptRecordEx)ptrec;

                    AFDataPipeEvent e = new AFDataPipeEvent(AFDataPipeAction.Add, afval);

                    ptrecEx._lastEventTime = afval.Timestamp.UtcTime.Ticks;

                    object metadata = null;
                    // On a PI pipe the point rides on the value and null metadata is sent;
                    // otherwise the stored signup metadata goes with the event.
                    if (_bIsPIPipe)
                    {
                        afval.PIPoint = ptrec._pt;
                    }
                    else
                    {
                        metadata = ptrecEx._metaData;
                    }
                    _eventSink.PublishEvent(e, metadata);
                    return true;
                }
            }
            catch (Exception ex)
            {
                if (AFETWTrace.IsErrorEnabled)
                {
                    AFETWTrace.WriteError(ex);
                }
            }
            return false;
        }

        protected class ptRecordEx : ptRecord
        {
            public ptRecordEx() : base() { }
            /// <summary>
            /// Ticks of the newest in-order event. It starts at 0, so a first event is treated as
            /// in order.
            /// </summary>
            public long _lastEventTime;
        }
    }
}
