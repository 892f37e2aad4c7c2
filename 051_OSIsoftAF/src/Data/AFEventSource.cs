using OSIsoft.AF.Asset;
using OSIsoft.AF.Diagnostics;
using OSIsoft.AF.Time;
using OSIsoft.AF.UnitsOfMeasure;
using System;
using System.Collections.Generic;
using System.Linq;

namespace OSIsoft.AF.Data
{
    /// <summary>
    /// Derived class can optionally implement this interface to allow extra time reduction in building the reachable graph via cache in AF Path class
    /// </summary>
    internal interface IAFEventSourceExtendedContext<TSource>
    {
        int GetDataPipeContextCacheHitCount();
    }

    /// <summary>
    /// Internal data pipe engine, still requiring implementation of GetEvents() and connection/disconnection of web request handling to the platform.
    /// </summary>
    public abstract class AFEventSource : IAFEventSourceWithUpdatableContext<AFAttribute>, IAFEventSource<AFAttribute>, IDisposable
    {
        private IAFEventSink<AFAttribute> _eventSink;
        private AFDataPipeContext _dataPipeContext;
        private int _currentScanEventCount; // Counter of events being processed in the current iteration

        private readonly Dictionary<AFAttribute, object> _streamToMetadata = new Dictionary<AFAttribute, object>();
        private readonly List<AFAttribute> _pendingAddSignup = new List<AFAttribute>();
        private readonly List<AFAttribute> _pendingRemoveSignup = new List<AFAttribute>();

        /// <summary>
        /// Default constructor. Can be called from derived class.
        /// </summary>
        protected AFEventSource()
        {
        }

        #region IAFEventSource Interface Implementation

        // Interface implementation is private to class users.

        void IAFEventSource<AFAttribute>.DumpStreams(Object filterKey)
        {
            foreach (var pair in _streamToMetadata)
            {
                // Every stream is reported as direct, and filterKey is not used to narrow the set.
                _eventSink.ReportStreamInfo(pair.Key, pair.Value, true, "system of record");
            }
        }

        void IAFEventSource<AFAttribute>.SetEventSink(IAFEventSink<AFAttribute> eventSink)
        {
            if (_eventSink != null)
                throw new InvalidOperationException(Properties.Resources.ERR_SETEVENTSINK);

            _eventSink = eventSink;
        }

        DataPipeSignupResult IAFEventSource<AFAttribute>.QueueAddSignup(AFAttribute stream, object streamInfo)
        {
            // Dictionary.Add throws ArgumentException for a stream already signed up, so each
            // stream can be queued only once until it is removed.
            _streamToMetadata.Add(stream, streamInfo);
            _pendingAddSignup.Add(stream);

            return DataPipeSignupResult.Success;
        }

        int IAFEventSource<AFAttribute>.ProcessAddSignups(bool getInitialEvents)
        {
            // The list fields are readonly and initialized, so this null check never fires.
            if (_pendingAddSignup == null)
                return 0;

            if (_pendingAddSignup.Count == 0)
                return 0;

            // Reset so the returned count covers only events published by initial-event generation
            // for this batch.
            _currentScanEventCount = 0;

            AddSignups(_pendingAddSignup, getInitialEvents);

            // Cleared after processing, so streams added to the pending list during AddSignups are
            // dropped without being processed.
            _pendingAddSignup.Clear();
            return _currentScanEventCount;
        }

        object IAFEventSource<AFAttribute>.GetTokenForChangingStream(AFAttribute stream)
        {
            return GetUpdateToken(stream);
        }

        /// <summary>
        /// Retrieve config string from the attribute as token.
        /// </summary>
        /// <param name="stream">Attribute being updated</param>
        protected virtual object GetUpdateToken(AFAttribute stream)
        {
            if (null == stream)
            {
                return null;
            }
            return stream.ConfigString;
        }

        DataPipeUpdateAction IAFEventSource<AFAttribute>.ValidateChangedStream(AFAttribute stream, object streamToken)
        {
            if (IsUpdatedSignupChanged(stream, streamToken))
            {
                return DataPipeUpdateAction.Resubscribe;
            }
            return DataPipeUpdateAction.Unchanged;
        }

        /// <summary>
        /// Compare string from config string.
        /// </summary>
        /// <param name="stream">Attribute with possible change</param>
        /// <param name="streamUpdateToken">String before the possible change</param>
        protected virtual bool IsUpdatedSignupChanged(AFAttribute stream, object streamUpdateToken)
        {
            if (null == stream)
            {
                return false;
            }
            // Equal config strings, including both null, mean no resubscribe; the token must be
            // the string from GetUpdateToken or the cast throws.
            return !String.Equals((string)streamUpdateToken, stream.ConfigString);
        }

        /// <summary>
        /// Return whatever is needed to proceed with stream update
        /// </summary>
        /// <param name="stream">Stream in reachable subsystem during processing, if it is still valid. If stream has been removed, it will be null here.</param>
        /// <param name="routingToken">Whatever token was passed back for the subscribed stream in getTokenForSubscription</param>
        object IAFEventSource<AFAttribute>.QueueRemoveSignup(AFAttribute stream, object routingToken)
        {
            return QueueRemoveSignup(stream);
        }

        private object QueueRemoveSignup(AFAttribute stream)
        {
            object metaData;
            if (_streamToMetadata.TryGetValue(stream, out metaData))
            {
                // Metadata is removed at queue time, so events published for the stream before
                // ProcessRemoveSignups runs are dropped by PublishEvent.
                _pendingRemoveSignup.Add(stream);
                _streamToMetadata.Remove(stream);
                return metaData;
            }
            // A null return means the stream was not signed up or was already queued for removal.
            return null;
        }

        void IAFEventSource<AFAttribute>.ProcessRemoveSignups()
        {
            if (_pendingRemoveSignup == null)
                return;

            if (_pendingRemoveSignup.Count == 0)
                return;

            RemoveSignups(_pendingRemoveSignup);

            _pendingRemoveSignup.Clear();
        }

        bool IAFEventSource<AFAttribute>.TryGetMetadataForStream(AFAttribute stream, object routingToken, out object streamInfo)
        {
            // routingToken is ignored; lookup is by stream alone.
            return _streamToMetadata.TryGetValue(stream, out streamInfo);
        }

        void IAFEventSource<AFAttribute>.SetMetadataForStream(AFAttribute stream, object routingToken, object streamInfo)
        {
            // We don't complain if the object went away.
            _streamToMetadata[stream] = streamInfo;
        }

        int IAFEventSource<AFAttribute>.GetEvents(out bool hasMoreEvents)
        {
            // Reset before the scan so the result counts only events published during this
            // GetEvents call.
            _currentScanEventCount = 0;
            hasMoreEvents = GetEvents();
            return _currentScanEventCount;
        }

        void IAFEventSourceWithUpdatableContext<AFAttribute>.SetDataPipeContext(AFDataPipeContext dataPipeContext)
        {
            if (dataPipeContext == null)
                throw new ArgumentNullException("dataPipeContext");
            // The context can be set only once; the properties below read it without a null check,
            // so they throw before it is set.
            if (_dataPipeContext != null)
                throw new InvalidOperationException(Properties.Resources.ERR_DataPipeSourceContextAlreadySet);
            _dataPipeContext = dataPipeContext;
        }

        void IAFEventSource<AFAttribute>.OnOperationChanged()
        {
            // No operation, default implementation
        }
        #endregion

        #region Internal smarts

        ///
        // Helper
        ///

        /// <summary>
        /// Current internal stream collection - accessible providing implementation for derived class
        /// </summary>
        protected IEnumerable<AFAttribute> Signups
        {
            get { return _streamToMetadata.Keys; }
        }

        protected AFEventHorizonMode EventHorizonMode
        {
            get { return _dataPipeContext.EventHorizonMode; }
        }

        protected TimeSpan EventHorizonOffset
        {
            get { return _dataPipeContext.EffectiveEventHorizonOffset; }
        }


        protected AFTime CurrentQueryTime
        {
            get { return _dataPipeContext.GetQueryTime(); }
        }

        protected AFTime CurrentQueryEventHorizon
        {
            get
            {
                return _dataPipeContext.GetQueryEventHorizon();
            }
        }

        protected void PublishEvent(AFAttribute stream, AFDataPipeEvent dataEvent)
        {
            if (stream == null)
                throw new ArgumentNullException("stream");
            if (dataEvent == null)
                throw new ArgumentNullException("dataEvent");

            // Validate stream exists in this data pipe.
            object metaData;
            // Events for streams no longer signed up are dropped silently and not counted.
            if (_streamToMetadata.TryGetValue(stream, out metaData))
            {
                // If the attribute is data reference pointing to custom time series data, the Units of Measure has to be set.
                // This is normally handled in AFValue when retrieving single value or multiple values for one attribute.  For our case, the attribute's UOM
                // is not handy to use so it needs to be set here.
                AFValueConverter.UpdateForAttribute(dataEvent.Value, stream, (UOM)null, true, true);

                // Counted only after the stream check, so the returned scan count matches what
                // reached the sink.
                _currentScanEventCount++;
                _eventSink.PublishEvent(dataEvent, metaData);
            }
        }

        protected void ReportError(AFAttribute stream, Exception ex, bool isStreamRemoved)
        {
            object metaData = null;
            // An unknown stream is always reported as removed, with null metadata, so the sink
            // does not treat it as still active.
            if (!_streamToMetadata.TryGetValue(stream, out metaData))
            {
                metaData = null;
                isStreamRemoved = true;
            }
            else if (isStreamRemoved)
            {
                // Removed here so later events for this stream are dropped by PublishEvent.
                _streamToMetadata.Remove(stream);
            }
            _eventSink.ReportError(stream, metaData, ex, isStreamRemoved);
        }

        protected void ReportPISystemError(PISystem system, Exception ex)
        {
            _eventSink.ReportPISystemError(system, ex);
        }

        protected void ReportPIServerError(PI.PIServer server, Exception ex)
        {
            _eventSink.ReportPIServerError(server, ex);
        }

        protected void GenerateInitialEvents(IList<AFAttribute> streams)
        {
            try
            {
                AFAttributeList attrList = new AFAttributeList(streams);
                AFValues values = attrList.GetValue();

                foreach (AFValue val in values)
                {
                    AFAttribute attr = val.Attribute;
                    // Values without an attribute cannot be routed to a stream and are skipped.
                    if (null != attr)
                    {
                        AFDataPipeEvent dataEvent = new AFDataPipeEvent(AFDataPipeAction.Add, val);
                        PublishEvent(attr, dataEvent);
                    }
                }
            }
            catch (Exception ex)
            {
                // A failure of the initial-value read is only traced; signup still succeeds and
                // normal updates continue.
                if (AFETWTrace.IsErrorEnabled) { AFETWTrace.WriteError(ex); }
                // No further retry. Continue and let the normal updates in.
            }
        }

        #endregion IAFEventSource<AFAttribute> derived class implementation -- things that bridge between the DataPipe and this object below

        /// <summary>
        /// Add streams to internal stream collection - to be implemented by derived class when subclassing.
        /// </summary>
        /// <param name="streams">Streams to add</param>
        /// <param name="getInitialEvents">Obtain the latest before start time if set.</param>
        protected virtual void AddSignups(IList<AFAttribute> streams, bool getInitialEvents)
        {
            // The base only produces initial values; derived classes that override this must call
            // it to keep that behavior.
            if (getInitialEvents) { GenerateInitialEvents(streams); }
        }

        /// <summary>
        /// Remove streams from internal stream collection - to be implemented by derived class when subclassing.
        /// </summary>
        /// <param name="streams">Streams to remove</param>
        protected virtual void RemoveSignups(IList<AFAttribute> streams) { }

        /// <summary>
        /// Query for data for all streams subscribed since last query and populate data to EventSink.
        /// This is not an easy contract.  Please read the implementation carefully.
        /// </summary>
        /// <returns>False : No more events in the source.  True : There are more events and will be retrieved in the next scan.</returns>
        protected abstract bool GetEvents();

        #region IDisposable implementation

        private bool _disposed = false;

        public void Dispose()
        {
            if (!_disposed)
            {
                Dispose(true);
                GC.SuppressFinalize(this);
                _disposed = true;
            }
        }

        ~AFEventSource()
        {
            Dispose(false);
            // Only the unmanaged part of cleanup runs here; Dispose(bool) implementations must not
            // touch managed objects when disposing is false.
            _disposed = true;
        }

        /// <summary>
        /// Cleanup in the derived class.
        /// </summary>
        /// <param name="disposing">Set to true if called from within Dispose instead of finalizer.</param>
        protected abstract void Dispose(bool disposing);

        #endregion
    }
}
