/*
 * Bridges a pipe of PI point events to a pipe of AF attribute events. Attribute signups are
 * queued, resolved to PI points in one bulk lookup when processed, and registered with an upstream
 * PI server pipe. Several attributes on one point share a single upstream signup whose stream info
 * holds all their metadata entries. Events coming back from upstream are fanned out per attribute,
 * converted for type and unit of measure, stamped with the attribute, and forwarded to the one
 * downstream sink. When suspended signups are enabled, attributes whose point name is not found
 * stay registered as suspended and are retried in GetEvents, after a retry interval or sooner when
 * a point change reports one of the missing names.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;
using OSIsoft.AF.Asset;
using OSIsoft.AF.Data;
using OSIsoft.AF.Time;
using OSIsoft.AF.Support;
using OSIsoft.AF.PI;

namespace OSIsoft.AF.PI
{
    /// <summary>
    /// Serves as the sink of a PI point pipe and as the event source of an AF attribute pipe. The
    /// interface members are implemented explicitly, so callers reach them only through the
    /// interface types.
    /// </summary>
    class PIPipeToAFPipeTransformer : IAFEventSink<PIPoint>, IAFEventSource<AFAttribute>, IDisposable, IObserver<ServerPointChanges>
    {
        /// <summary>
        /// Requires a non-null context. A plug-in whose data source lacks bulk point lookup is
        /// rejected here, because ProcessAddSignups and GetEvents resolve attributes only through
        /// BulkGetPIPoints.
        /// </summary>
        internal PIPipeToAFPipeTransformer(AFDataPipeContext dataPipeContext, AFPlugIn piPlugIn)
        {
            if (dataPipeContext == null) throw new ArgumentNullException("dataPipeContext");

            _dataPipeContext = dataPipeContext;

            // This instance is passed to the aggregator and is also set as its event sink, so
            // events and errors the aggregator reports arrive at the IAFEventSink<PIPoint> members
            // below.
            _upstreamPipe = new PIServerPipeAggregator(_dataPipeContext, this); // bind upstream pipe
            _upstreamPipe.SetEventSink(this);

            _signupTable = new Dictionary<AFAttribute, TransformerMetadata>();

            // Starting the retry clock here makes the first timed retry of suspended signups in
            // GetEvents wait a full interval, unless a point change asks for one sooner.
            if (dataPipeContext.IsSuspendedSignupEnabled)
                _lastNameRetry = AFTime.Now;

            _pendingSignupList = null;

            _dataReferenceSource = piPlugIn.DataSource;

            if (!_dataReferenceSource.IsBulkGetPIPointsSupported)
                throw new InvalidOperationException(Properties.Resources.ERR_GETPIPOINTS_METHOD_MISSING);
        }

        public List<PIServer> PIServers
        {
            get { return ((PIServerPipeAggregator)_upstreamPipe).PIServers; }
        }

        #region IAFEventSink<PIPoint> Interface Methods

        /// <summary>
        /// Routes an upstream event to the attribute signups attached to its point. streamInfo is
        /// either one TransformerMetadata or a List of them when several attributes share the
        /// point. While GetEvents is reestablishing suspended signups, every incoming event is
        /// rewrapped as a signup-established event that keeps its action and value, and the action
        /// defaults to Refresh when data is null. Each delivered event adds one to the current scan
        /// count.
        /// </summary>
        void IAFEventSink<PIPoint>.PublishEvent(AFDataPipeEvent data, object streamInfo)
        {
            // signupEstablishment events shouldn't get passed down unless we're deliberately reestablishing a suspended signup
            if (_isEstablishingSuspendedSignups)
            {
                AFDataPipeAction action = data?.Action ?? AFDataPipeAction.Refresh;
                AFValue value = data?.Value;

                data = new AFDataPipeSignupEstablishedEvent(action, value);
            }

            List<TransformerMetadata> metadataList;
            if ((metadataList = streamInfo as List<TransformerMetadata>) != null)
            {
                // Conversion writes into the event's value, so when there is more than one signup
                // each attribute gets its own clone. With exactly one signup the original event is
                // passed on. For example, three attributes on one point yield three clones, each
                // stamped with its own attribute and unit.
                bool doNotCloneData = metadataList.Count == 1;

                // Send the event to multiple signups.
                for (int i = 0; i < metadataList.Count; i++)
                {
                    TransformerMetadata singleInfo = metadataList[i];

                    AFDataPipeEvent eventToPublish;
                    if (doNotCloneData)
                        eventToPublish = data;
                    else
                        eventToPublish = data?.Clone();

                    TransformData(eventToPublish, singleInfo);
                    _currentScanEventCount++;
                    _eventSink.PublishEvent(eventToPublish, singleInfo.ChildMetadata);
                }
            }
            else
            {
                TransformerMetadata singleInfo = (TransformerMetadata)streamInfo;

                TransformData(data, singleInfo);
                _currentScanEventCount++;
                _eventSink.PublishEvent(data, singleInfo.ChildMetadata);
            }
        }

        /// <summary>
        /// Reports upstream stream info once per attached attribute, with the attribute as the
        /// stream. The incoming relationship text is replaced by one that names the PI point.
        /// </summary>
        void IAFEventSink<PIPoint>.ReportStreamInfo(PIPoint stream, object streamInfo, bool isDirect, String relationship)
        {
            var newRelationship = ">mapping to PIPoint :" + stream.Name;

            List<TransformerMetadata> metadataList;
            if ((metadataList = streamInfo as List<TransformerMetadata>) != null)
            {
                for (int i = 0; i < metadataList.Count; i++)
                {
                    TransformerMetadata singleInfo = metadataList[i];
                    _eventSink.ReportStreamInfo(singleInfo.OutputStream, singleInfo.ChildMetadata, isDirect, newRelationship);
                }
            }
            else
            {
                TransformerMetadata singleInfo = (TransformerMetadata)streamInfo;
                _eventSink.ReportStreamInfo(singleInfo.OutputStream, singleInfo.ChildMetadata, isDirect, newRelationship);
            }
        }

        /// <summary>
        /// Fans an upstream error out to each attached attribute. When the upstream stream was
        /// removed, each affected attribute is dropped from the signup table before the error is
        /// forwarded, so later lookups, token requests and removals treat it as unknown.
        /// </summary>
        void IAFEventSink<PIPoint>.ReportError(PIPoint errorSource, object streamInfo, Exception ex, bool isStreamRemoved)
        {
            List<TransformerMetadata> metadataList;
            if ((metadataList = streamInfo as List<TransformerMetadata>) != null)
            {
                for (int i = 0; i < metadataList.Count; i++)
                {
                    TransformerMetadata singleInfo = metadataList[i];

                    if (isStreamRemoved)
                    {   // remove signup 
                        _signupTable.Remove(singleInfo.OutputStream);
                    }

                    _eventSink.ReportError(singleInfo.OutputStream, singleInfo.ChildMetadata, ex, isStreamRemoved);
                }
            }
            else
            {
                TransformerMetadata singleInfo = (TransformerMetadata)streamInfo;

                if (isStreamRemoved)
                {   // remove signup 
                    _signupTable.Remove(singleInfo.OutputStream);
                }

                _eventSink.ReportError(singleInfo.OutputStream, singleInfo.ChildMetadata, ex, isStreamRemoved);
            }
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

        #region IAFEventSource<AFAttribute> Interface Methods

        /// <summary>
        /// Suspended attributes have no upstream signup, so the upstream dump cannot show them.
        /// They are added here, and only for an unfiltered dump.
        /// </summary>
        void IAFEventSource<AFAttribute>.DumpStreams(Object filterKey)
        {
            // Give Diagnosing object the dump from upstream
            _upstreamPipe.DumpStreams(filterKey);

            // AFPipe only: if an AFPipe is being diagnosed, include suspended signups as well
            if (filterKey == null && _suspendedAttributes != null)
                foreach (AFAttribute stream in _suspendedAttributes)
                {
                    TransformerMetadata streamData = _signupTable[stream];
                    _eventSink.ReportStreamInfo
                    (
                        stream,
                        streamData.ChildMetadata,
                        true, // use true to force what client thinks is a direct signup--PIServerPipeAggregator has already taken care of showing indirect ones
                        "suspended signup"
                    );
                }
        }

        /// <summary>
        /// The sink can be set only once; a second call throws, even when it passes the same sink.
        /// </summary>
        void IAFEventSource<AFAttribute>.SetEventSink(IAFEventSink<AFAttribute> eventSink)
        {
            if (_eventSink != null)
                throw new InvalidOperationException(Properties.Resources.ERR_SETEVENTSINK);

            _eventSink = eventSink;
        }

        /// <summary>
        /// Only records and queues the attribute; point lookup and upstream signup wait for
        /// ProcessAddSignups. Dictionary.Add throws for an attribute already in the signup table,
        /// so an attribute cannot be queued twice without being removed first.
        /// </summary>
        DataPipeSignupResult IAFEventSource<AFAttribute>.QueueAddSignup(AFAttribute stream, object childMetadata)
        {
            if (stream == null)
                throw new ArgumentNullException("stream");

            var newMetaData = new TransformerMetadata(stream, childMetadata);
            _signupTable.Add(stream, newMetaData);

            if (_pendingSignupList == null)
                _pendingSignupList = new List<AFAttribute>();

            _pendingSignupList.Add(stream);
            return DataPipeSignupResult.Success;
        }

        /// <summary>
        /// Signs one attribute up on a resolved PI point, and returns setup failures from
        /// UpdatePIPoint as an error result rather than throwing them. If the point already has an
        /// upstream signup, the metadata is appended to that signup's stream info and no second
        /// upstream signup is queued. This is why SignupAttributes collects such attributes so that
        /// their initial values are read here.
        /// </summary>
        DataPipeSignupResult QueueAddPIPointSignup(PIPoint inputStream, TransformerMetadata newMetaData)
        {
            var initializeResult = newMetaData.UpdatePIPoint(inputStream);
            if (initializeResult != null)
                return DataPipeSignupResult.WithError(initializeResult);

            object existingSignupInfo;
            if (_upstreamPipe.TryGetMetadataForStream(inputStream, null, out existingSignupInfo))
            {
                // the stream is already signed up.
                if (OneOrMany.AppendAndUpdate<TransformerMetadata>(ref existingSignupInfo, newMetaData))
                    _upstreamPipe.SetMetadataForStream(inputStream, null, existingSignupInfo);

                return DataPipeSignupResult.Success;
            }
            else
                return _upstreamPipe.QueueAddSignup(inputStream, newMetaData);
        }

        /// <summary>
        /// Records the attribute's config string and its current input: the subscribed PIPoint, the
        /// suspended point name or, when neither is set, the attribute's PIPoint property.
        /// ValidateChangedStream and QueueRemoveSignup read this token later. Returns null for a
        /// null attribute and throws for an attribute not in the signup table.
        /// </summary>
        object IAFEventSource<AFAttribute>.GetTokenForChangingStream(AFAttribute stream)
        {
            if (stream == null)
                return null;

            TransformerMetadata metadata;
            if (_signupTable.TryGetValue(stream, out metadata))
            {
                return new UpdateToken()
                {
                    ConfigString = stream.ConfigString,
                    PIPointOrSuspendedPointName = GetInputStream(stream, metadata)
                };
            }
            else
                throw new InvalidOperationException(AFSupport.FormatString(Properties.Resources.ERR_STREAM_NOT_FOUND_IN_PIPE_MEHTOD, "GetTokenForChangingStream"));
        }

        /// <summary>
        /// Compares the attribute's current state with a token from GetTokenForChangingStream. Asks
        /// for a resubscribe when either the config string or the input has changed.
        /// </summary>
        DataPipeUpdateAction IAFEventSource<AFAttribute>.ValidateChangedStream(AFAttribute stream, object streamToken)
        {
            if (stream == null)
                return DataPipeUpdateAction.Unchanged;

            UpdateToken recordedState = (UpdateToken)streamToken;

            TransformerMetadata metadata;
            if (_signupTable.TryGetValue(stream, out metadata))
            {
                object pipoint = GetInputStream(stream, metadata);
                // The input is compared with == on two object operands, which compares references.
                // The same PIPoint instance passes, while a different instance or a different
                // string object counts as a change.
                if (recordedState.PIPointOrSuspendedPointName == pipoint &&
                    string.Equals(stream.ConfigString, recordedState.ConfigString))
                {
                    return DataPipeUpdateAction.Unchanged;
                }
                else
                {
                    return DataPipeUpdateAction.Resubscribe;
                }
            }
            else
                throw new InvalidOperationException(AFSupport.FormatString(Properties.Resources.ERR_STREAM_NOT_FOUND_IN_PIPE_MEHTOD, "ValidateChangedStream"));
        }

        /// <summary>
        /// Signs up a batch of attributes from lookup results whose indices match the attribute
        /// list. Each entry is a PIPoint, an Exception, or something else that becomes a generic
        /// error. Outputs the signups that need an initial value read here and the attributes that
        /// failed, leaving each list null when it is empty. Finally it asks the upstream pipe to
        /// process the signups queued here.
        /// </summary>
        void SignupAttributes(IList<AFAttribute> attributesToSignup, object[] pipoints, bool getInitialEvents,
            out List<KeyValuePair<PIPoint, TransformerMetadata>> existingSignupsNeedInitEvent,
            out List<Tuple<AFAttribute, TransformerMetadata, Exception>> pendingErrorList)
        {
            existingSignupsNeedInitEvent = null;

            if (getInitialEvents) // only calculate signups under these conditions
            {
                // This pass runs before any signup in the batch is queued, so only points that
                // already had an upstream signup before this call count as existing. Two new
                // attributes on a point with no upstream signup yet are both left out here,
                // because neither is found upstream at this stage.
                for (int i = 0; i < attributesToSignup.Count; i++)
                {
                    PIPoint pipoint = pipoints[i] as PIPoint;
                    object dummyOut;

                    // if there's an existing signup being reconfigured, it needs to be sent an init event
                    if (pipoint != null && pipoint.IsLoadedForDataAccess && _upstreamPipe.TryGetMetadataForStream(pipoint, null, out dummyOut))
                    {
                        AFAttribute stream = attributesToSignup[i];
                        TransformerMetadata newMetaData;
                        if (_signupTable.TryGetValue(stream, out newMetaData))
                        {
                            if (existingSignupsNeedInitEvent == null)
                                existingSignupsNeedInitEvent = new List<KeyValuePair<PIPoint, TransformerMetadata>>();
                            KeyValuePair<PIPoint, TransformerMetadata> pipointAndMetadata = new KeyValuePair<PIPoint, TransformerMetadata>(pipoint, newMetaData);
                            existingSignupsNeedInitEvent.Add(pipointAndMetadata);
                        }
                    }
                }
            }

            pendingErrorList = null;

            // Second pass: queue each attribute on its resolved point and gather the errors.
            for (int i = 0; i < attributesToSignup.Count; i++)
            {
                AFAttribute stream = attributesToSignup[i];

                TransformerMetadata newMetaData = null;
                Exception err = null;

                if (_signupTable.TryGetValue(stream, out newMetaData))
                {
                    PIPoint pipoint = pipoints[i] as PIPoint;
                    // A lookup entry that is not a PIPoint becomes the error itself when it is an
                    // Exception.
                    if (pipoint == null)
                    {
                        err = pipoints[i] as Exception;
                        if (err == null)
                            err = new InvalidOperationException(Properties.Resources.ERR_UNKNOWN_ERROR_FROM_GETPIPOINTS);
                    }
                    else if (
                        // calling QueueAddPIPointSignup, which might create a suspended or normal signup
                        QueueAddPIPointSignup(pipoint, newMetaData)
                            // if there's an error...
                            .TryGetError(out err) &&
                        // ...and it was pointed to use an existing signup's PIPoint (not the AFAttribute on this call)
                        // ...then don't... we'll handle it with the new suspended pointname.
                        existingSignupsNeedInitEvent != null)
                    {
                        // so remove the record of the stream needing an init event
                        int index = -1;
                        // An attribute whose signup failed must not also get an initial value, so
                        // it is taken out of the init list. The list is reset to null once it is
                        // empty, so callers only need to test for null.
                        for (int j = 0; j < existingSignupsNeedInitEvent.Count; j++)
                        {
                            if (stream.Equals(existingSignupsNeedInitEvent[j].Value.OutputStream))
                            {
                                // found 
                                index = j;
                                break;
                            }
                        }
                        if (index >= 0)
                        {
                            existingSignupsNeedInitEvent.RemoveAt(index);
                            if (existingSignupsNeedInitEvent.Count == 0)
                                existingSignupsNeedInitEvent = null;
                        }
                    }
                }
                else
                {
                    err = new InvalidOperationException(AFSupport.FormatString(Properties.Resources.ERR_STREAM_NOT_FOUND_IN_PIPE_TABLE, "Signup Table"));
                }

                if (err != null)
                {
                    if (pendingErrorList == null)
                        pendingErrorList = new List<Tuple<AFAttribute, TransformerMetadata, Exception>>();

                    pendingErrorList.Add(new Tuple<AFAttribute, TransformerMetadata, Exception>(stream, newMetaData, err));
                }
            }

            // Commits the upstream signups queued above, even when every attribute in the batch
            // failed.
            _upstreamPipe.ProcessAddSignups(getInitialEvents);
        }

        /// <summary>
        /// Resolves all queued attributes in one bulk lookup, signs them up, reports failures to
        /// the sink, and publishes initial values for attributes that joined existing upstream
        /// signups. Returns the number of events published during the call, and any events that
        /// reach PublishEvent during the call also add to it. Returns 0 without doing any work when
        /// nothing is queued.
        /// </summary>
        int IAFEventSource<AFAttribute>.ProcessAddSignups(bool getInitialEvents)
        {
            if (_pendingSignupList == null)
                return 0;

            _currentScanEventCount = 0;

            // kick off lookup
            object[] pipoints = _dataReferenceSource.BulkGetPIPoints(_pendingSignupList); 
            List<KeyValuePair<PIPoint, TransformerMetadata>> existingSignupsNeedInitEvent;
            List<Tuple<AFAttribute, TransformerMetadata, Exception>> pendingErrorList;

            SignupAttributes(_pendingSignupList, pipoints, getInitialEvents,
                    out existingSignupsNeedInitEvent,
                    out pendingErrorList);

            // finished with pending queue
            _pendingSignupList = null;

            // process upstream errors resulting from ProcessAddSignups
            Dictionary<Guid, HashSet<string>> newCollectionOfMissingNames = null;
            // Each failure either suspends the attribute or removes it, and the removal flag
            // passed to the sink says which.
            if (pendingErrorList != null)
            {
                foreach (var error in pendingErrorList)
                {
                    AFAttribute stream = error.Item1;
                    TransformerMetadata newMetaData = error.Item2;
                    Exception err = error.Item3;

                    string pointName = null;
                    Guid serverId = default(Guid);
                    // A missing point is recognized only as a KeyNotFoundException whose Data
                    // holds a Guid under ServerId. The point name is then read from PointName.
                    if (err is KeyNotFoundException)
                    {
                        object serverIdObject = err.Data["ServerId"];
                        if (serverIdObject is Guid)
                        {
                            serverId = (Guid)serverIdObject;
                            pointName = err.Data["PointName"] as string;
                        }
                    }

                    // if the upstream signup error indicates a non-existent PIPoint...
                    bool removeSignup;
                    // A suspended attribute stays in the signup table. Its point name is recorded
                    // in its metadata and in the per-server missing-name table, and the error
                    // passed on is a suspended-signup exception that wraps the original. Without a
                    // point name, or with suspension disabled, the attribute is dropped from the
                    // table and reported as removed.
                    if (pointName != null && _dataPipeContext.IsSuspendedSignupEnabled)
                    {
                        // don't remove signup, as it might have a retry logic

                        newMetaData.UpdateSuspendedPointName(pointName);

                        // The missing-name table is cloned once per batch, edited privately and
                        // assigned at the end. OnNext reads the field once, so it never sees a
                        // dictionary while names are being added to it.
                        if (newCollectionOfMissingNames == null)
                            newCollectionOfMissingNames = CloneSuspendedSignupCollection(_missingPointNamesByServer);

                        AddMissingPointName(newCollectionOfMissingNames, serverId, pointName);

                        // add to the suspended list
                        LazyCollection.Get(ref _suspendedAttributes).Add(stream);

                        // create a suspended error
                        err = new AFDataPipeSignupSuspendedException(Properties.Resources.ERR_SuspendedSignup, err);
                        removeSignup = false;
                    }
                    else
                    {
                        _signupTable.Remove(stream);
                        removeSignup = true;
                    }

                    _eventSink.ReportError(stream, newMetaData != null ? newMetaData.ChildMetadata : null, err, removeSignup);
                }
                if (newCollectionOfMissingNames != null)
                    _missingPointNamesByServer = newCollectionOfMissingNames; // publish the new collection
            }

            // Attributes that joined an existing upstream signup get their initial value read
            // here, because no new upstream signup was queued for them.
            if (getInitialEvents && existingSignupsNeedInitEvent != null)
            {
                AFListResults<PIPoint, AFValue> values = GetInitialValues(existingSignupsNeedInitEvent);

                // values is indexed like existingSignupsNeedInitEvent. Failed reads are skipped,
                // so those signups get no initial event.
                for (int i = 0; i < existingSignupsNeedInitEvent.Count; i++)
                {
                    var val = values[i];
                    if (!val.IsValueException)
                    {
                        var newMetadata = existingSignupsNeedInitEvent[i].Value;

                        AFDataPipeEvent data = new AFDataPipeEvent(AFDataPipeAction.Add, val);

                        TransformData(data, newMetadata);
                        _currentScanEventCount++;
                        _eventSink.PublishEvent(data, newMetadata.ChildMetadata);
                    }
                }
            }

            return _currentScanEventCount;
        }

        /// <summary>
        /// Detaches an attribute from the input it uses and returns the child metadata stored with
        /// it. With an update token, the input recorded in the token is used, so an attribute whose
        /// configuration changed is still removed from the point it was signed up on. Throws for an
        /// attribute not in the signup table.
        /// </summary>
        object IAFEventSource<AFAttribute>.QueueRemoveSignup(AFAttribute stream, object routingToken)
        {
            TransformerMetadata removeMetaData;
            if (_signupTable.TryGetValue(stream, out removeMetaData))
            {
                object inputStream = GetInputStream(stream, removeMetaData, (UpdateToken)routingToken);

                object childMetadata;

                PIPoint pipoint;
                // There are three kinds of input. A PIPoint has an upstream signup to detach from,
                // a string marks a suspended signup with nothing upstream, and anything else has
                // only local metadata.
                if ((pipoint = inputStream as PIPoint) != null)
                {
                    childMetadata = QueueRemovePIPointSignup(pipoint, stream).ChildMetadata;
                }
                else if (inputStream is string)
                {
                    _suspendedAttributes?.Remove(stream);
                    childMetadata = removeMetaData.ChildMetadata;
                }
                else // a mapped signup
                {
                    childMetadata = removeMetaData.ChildMetadata;
                }

                _signupTable.Remove(stream);
                return childMetadata;
            }
            else
                throw new InvalidOperationException(AFSupport.FormatString(Properties.Resources.ERR_STREAM_NOT_FOUND_IN_PIPE_MEHTOD, "QueueRemoveSignup"));
        }

        /// <summary>
        /// Finds this attribute's entry in the point's upstream stream info, matching the attribute
        /// by reference, and removes it. If no entries remain, the upstream signup is queued for
        /// removal; otherwise the reduced stream info is written back. Throws when the point has no
        /// upstream signup or the attribute is not among its entries.
        /// </summary>
        TransformerMetadata QueueRemovePIPointSignup(PIPoint inputStream, AFAttribute stream)
        {
            object existingSignupInfo;
            if (_upstreamPipe.TryGetMetadataForStream(inputStream, null, out existingSignupInfo))
            {
                var metadataCollection = OneOrMany.AsIndexable<TransformerMetadata>(existingSignupInfo);
                for (int i = 0; i < metadataCollection.Count; i++)
                {
                    TransformerMetadata metadata = metadataCollection[i];

                    if (object.ReferenceEquals(metadata.OutputStream, stream))
                    {
                        // found
                        if (OneOrMany.RemoveAtIndexAndUpdate<TransformerMetadata>(ref existingSignupInfo, i))
                        {
                            // The upstream pipe is changed only when the removal helper returns
                            // true.
                            if (OneOrMany.IsEmpty(existingSignupInfo))
                                _upstreamPipe.QueueRemoveSignup(inputStream, null);
                            else
                                _upstreamPipe.SetMetadataForStream(inputStream, null, existingSignupInfo);
                        }

                        return metadata;
                    }
                }
            }

            throw new InvalidOperationException(AFSupport.FormatString(Properties.Resources.ERR_STREAM_NOT_FOUND_IN_PIPE_TABLE, "Upstream Pipe"));
        }

        void IAFEventSource<AFAttribute>.ProcessRemoveSignups()
        {
            _upstreamPipe.ProcessRemoveSignups();
        }

        /// <summary>
        /// Returns the child metadata set by the downstream pipe rather than the internal
        /// TransformerMetadata. The routing token is not used.
        /// </summary>
        bool IAFEventSource<AFAttribute>.TryGetMetadataForStream(AFAttribute stream, object routingToken, out object metadata)
        {
            TransformerMetadata internalMetaData;
            if (_signupTable.TryGetValue(stream, out internalMetaData))
            {
                metadata = internalMetaData.ChildMetadata;
                return true;
            }
            else
            {
                metadata = null;
                return false;
            }
        }

        /// <summary>
        /// Replaces only the child metadata; the conversion flags and the subscribed input stay as
        /// they are.
        /// </summary>
        void IAFEventSource<AFAttribute>.SetMetadataForStream(AFAttribute stream, object routingToken, object streamInfo)
        {
            TransformerMetadata internalMetaData;
            if (_signupTable.TryGetValue(stream, out internalMetaData))
            {
                internalMetaData.ChildMetadata = streamInfo;
            }
            else
                throw new InvalidOperationException(AFSupport.FormatString(Properties.Resources.ERR_STREAM_NOT_FOUND_IN_PIPE_MEHTOD, "SetMetadataForStream"));
        }

        /// <summary>
        /// Pulls one scan of events from upstream and, when a retry is due, retries suspended
        /// signups. The name lookup runs on a pool thread while the upstream scan runs, and its
        /// result is awaited afterwards. Returns the number of events published during the call.
        /// </summary>
        int IAFEventSource<AFAttribute>.GetEvents(out bool hasMoreEvents)
        {
            List<AFAttribute> suspendedSignupsToRetry = null;
            Task<object[]> namesTask = null;

            // retry suspended signups (decorrelating their update time with an interval)
            if (!LazyCollection.IsNullOrEmpty(_suspendedAttributes))
            {
                // A retry is due once the interval has passed since the last one, or when OnNext
                // has flagged a newly seen missing name. With the ten-minute interval, a scan four
                // minutes after the last retry skips it unless flagged, while a scan at eleven
                // minutes retries.
                if (AFTime.Now - _lastNameRetry >= _suspendedSignupRetryInterval || _retrySuspendedSignupsOnNextScan)
                {
                    _lastNameRetry = AFTime.Now;
                    _retrySuspendedSignupsOnNextScan = false;

                    // The background lookup gets its own snapshot, so later changes to the
                    // suspended set neither alter the list it reads nor shift the indices of its
                    // results.
                    suspendedSignupsToRetry = new List<AFAttribute>(_suspendedAttributes);

                    // run off main thread
                    namesTask = Task.Run(() => _dataReferenceSource.BulkGetPIPoints(suspendedSignupsToRetry));
                }
            }

            _currentScanEventCount = 0;
            _upstreamPipe.GetEvents(out hasMoreEvents);

            if (namesTask != null)
            {
                // Blocks until the lookup has finished.
                object[] names = namesTask.Result;
                if (names != null)
                {
                    // if any of the names resolved to a PIPoint, we got new names
                    if (names.Any(p => p is PIPoint))
                    {
                        // Nothing changes unless at least one retried name now resolves to a
                        // point. Otherwise the suspended set and the missing-name table stay as
                        // they are until the next retry.
                        try
                        {
                            // While this flag is set, PublishEvent turns every event it receives
                            // into a signup-established event. The finally block clears the flag
                            // even if signup throws.
                            _isEstablishingSuspendedSignups = true;

                            // set all of the resolved names
                            List<KeyValuePair<PIPoint, TransformerMetadata>> existingSignupsNeedInitEvent;
                            List<Tuple<AFAttribute, TransformerMetadata, Exception>> pendingErrorList;

                            // All retried attributes go through signup again. Those that now
                            // resolve are queued upstream, and the rest come back as errors.
                            SignupAttributes(suspendedSignupsToRetry, names, true,
                                out existingSignupsNeedInitEvent, out pendingErrorList);

                            // attributes joining an existing upstream signup get their initial event here
                            if (existingSignupsNeedInitEvent != null)
                            {
                                // These values are published through this instance's own
                                // PublishEvent, so they are rewrapped as signup-established events
                                // like any other event that arrives while the flag is set.
                                AFListResults<PIPoint, AFValue> values = GetInitialValues(existingSignupsNeedInitEvent);
                                for (int i = 0; i < existingSignupsNeedInitEvent.Count; i++)
                                {
                                    if (!values[i].IsValueException)
                                        ((IAFEventSink<PIPoint>)this).PublishEvent(new AFDataPipeEvent(AFDataPipeAction.Add, values[i]), existingSignupsNeedInitEvent[i].Value);
                                }
                            }

                            // update our suspended signup tracking to limit to those that are still unresolvable (sign-up inserted new points have been removed)
                            HashSet<AFAttribute> newSuspendedAttributes = null;
                            Dictionary<Guid, HashSet<string>> newCollectionOfMissingNames = null;

                            // Unlike in ProcessAddSignups, failures here are not reported to the
                            // sink. Every failed attribute stays suspended, and only those with a
                            // readable point name go into the rebuilt missing-name table.
                            if (pendingErrorList != null)
                            {
                                foreach (var error in pendingErrorList)
                                {
                                    AFAttribute stream = error.Item1;
                                    TransformerMetadata newMetaData = error.Item2;
                                    Exception err = error.Item3;

                                    string pointName = null;
                                    Guid serverId = default(Guid);
                                    if (err is KeyNotFoundException)
                                    {
                                        object serverIdObject = err.Data["ServerId"];
                                        if (serverIdObject is Guid)
                                        {
                                            serverId = (Guid)serverIdObject;
                                            pointName = err.Data["PointName"] as string;
                                        }
                                    }

                                    if (pointName == null)
                                    {
                                        pointName = String.Empty;
                                    }
                                    else
                                    {
                                        if (newCollectionOfMissingNames == null)
                                            newCollectionOfMissingNames = CloneSuspendedSignupCollection(null);

                                        AddMissingPointName(newCollectionOfMissingNames, serverId, pointName);
                                    }

                                    newMetaData.UpdateSuspendedPointName(pointName);
                                    LazyCollection.Get(ref newSuspendedAttributes).Add(stream);
                                }
                            }
                            // Both fields are replaced rather than edited, so attributes that
                            // resolved leave the suspended set. Each field becomes null when no
                            // failure, or no failure with a name, remains.
                            _suspendedAttributes = newSuspendedAttributes;
                            _missingPointNamesByServer = newCollectionOfMissingNames;
                        }
                        finally
                        {
                            _isEstablishingSuspendedSignups = false;
                        }
                    }
                }
            }

            return _currentScanEventCount;
        }

        /// <summary>
        /// Reads one initial value per signup in list order, so result i belongs to signup i.
        /// End-of-stream pipes take each point's last value; all other pipes read relative to the
        /// query event horizon.
        /// </summary>
        AFListResults<PIPoint, AFValue> GetInitialValues(List<KeyValuePair<PIPoint, TransformerMetadata>> signups)
        {
            PIPointList pts = new PIPointList();
            foreach (KeyValuePair<PIPoint, TransformerMetadata> signupAndPIPoint in signups)
                pts.Add(signupAndPIPoint.Key);

            AFListResults<PIPoint, AFValue> values;
            if (_dataPipeContext.IsEndOfStreamPipe)
            {
                values = pts.EndOfStream();
            }
            else if (_dataPipeContext.EventHorizonMode == AFEventHorizonMode.TimeOffsetWithOutsideEvent)
            {
                var eventHorizon = _dataPipeContext.GetQueryEventHorizon();

                // In this mode the recorded value at or after the horizon is preferred. The value
                // at or before the horizon is used when the later read has no data or holds an
                // exception. For example, with events at 5 and 12 and a horizon of 10, the value
                // at 12 is used.
                AFListResults<PIPoint, AFValue> atBefore = pts.RecordedValue(eventHorizon, AFRetrievalMode.AtOrBefore);
                AFListResults<PIPoint, AFValue> atAfter = pts.RecordedValue(eventHorizon, AFRetrievalMode.AtOrAfter);

                values = new AFListResults<PIPoint, AFValue>(pts.Count);
                for (int i = 0; i < pts.Count; i++)
                {
                    AFValue value = atAfter[i];
                    if (value.IsNoDataState || value.ValueType == typeof(System.Exception))
                    {
                        values.AddResult(atBefore[i]);
                    }
                    else
                    {
                        values.AddResult(value);
                    }
                }
            }
            else // Standard Event Horizon
            {
                // In standard mode, the last recorded value at or before the horizon is used.
                var eventHorizon = _dataPipeContext.GetQueryEventHorizon();
                values = pts.RecordedValue(eventHorizon, AFRetrievalMode.AtOrBefore);
            }

            return values;
        }

        void IAFEventSource<AFAttribute>.OnOperationChanged()
        {
            _upstreamPipe.OnOperationChanged();
        }


        #endregion

        #region IDisposable Interface Methods

        void IDisposable.Dispose()
        {
            _upstreamPipe.Dispose();
        }

        #endregion

        #region IObserver<ServerPointChanges> Interface Methods

        /// <summary>
        /// Handles point changes on one server. If any changed point's new name is among that
        /// server's missing names, the next GetEvents retries suspended signups without waiting for
        /// the interval. Names are matched with the set's comparer, PIServer.PointNameComparer.
        /// </summary>
        void IObserver<ServerPointChanges>.OnNext(ServerPointChanges serverPointChanges)
        {
            if (serverPointChanges == null)
                throw new ArgumentNullException("serverPointChanges");

            // The table is read once into a local, because writers replace the field with a new
            // dictionary rather than edit it.
            var localRef = _missingPointNamesByServer;
            if (localRef == null)
                return; // no missing point names to look for changes for

            HashSet<String> missingPointNames;
            if (localRef.TryGetValue(serverPointChanges.Server.ID, out missingPointNames))
            {
                if (serverPointChanges.PointChanges.Any(
                    pci => !String.IsNullOrEmpty(pci.NewName) && missingPointNames.Contains(pci.NewName)))
                {
                    _retrySuspendedSignupsOnNextScan = true;
                }
            }
        }

        void IObserver<ServerPointChanges>.OnError(Exception error)
        {
        }

        void IObserver<ServerPointChanges>.OnCompleted()
        {
        }

        #endregion

        #region Internal Static Methods

        /// <summary>
        /// Maps a PI point type to the .NET type its values carry. UpdatePIPoint compares the
        /// attribute's type with this result to decide whether values need type conversion.
        /// </summary>
        internal static Type GetTypeFromPointType(PIPointType pointType)
        {
            switch (pointType)
            {
                case PIPointType.Blob:
                    return typeof(System.Byte[]);

                case PIPointType.Digital:
                    return typeof(AFEnumerationValue);

                // Float16 and Float32 points both map to float.
                case PIPointType.Float16:
                case PIPointType.Float32:
                    return typeof(float);

                case PIPointType.Float64:
                    return typeof(double);

                case PIPointType.Int16:
                    return typeof(short);

                case PIPointType.Int32:
                    return typeof(int);

                case PIPointType.String:
                    return typeof(String);

                case PIPointType.Timestamp:
                    return typeof(DateTime);

                default: // we don't return object because the callers wants to verify a fully resolved type
                    return null;
            }
        }

        #endregion

        #region Private Static Methods

        /// <summary>
        /// The shortest wait between timed retries of suspended signups in GetEvents.
        /// </summary>
        static readonly TimeSpan _suspendedSignupRetryInterval = TimeSpan.FromMinutes(10);

        /// <summary>
        /// The metadata's subscribed point or suspended name is preferred. When metadata is null or
        /// holds neither, the attribute's own PIPoint property is used.
        /// </summary>
        static object GetInputStream(AFAttribute outputStream, TransformerMetadata metadata)
        {
            return metadata?.SubscribedPIPointOrSuspendedPointName ?? outputStream.PIPoint; // use explicit naming rather than Name to be consistent with ValidateChangedStream
        }

        /// <summary>
        /// A non-null token takes precedence over the current metadata, so removal follows the
        /// input that was recorded before a change.
        /// </summary>
        static object GetInputStream(AFAttribute outputStream, TransformerMetadata metadata, UpdateToken routingToken)
        {
            if (routingToken != null)
                return routingToken.PIPointOrSuspendedPointName;

            return GetInputStream(outputStream, metadata);
        }

        /// <summary>
        /// Converts a PI value in place into an attribute value. Good values are converted when the
        /// metadata calls for unit or type conversion, then the unit is stamped and the attribute
        /// is set. An exception raised during this is stored as the value instead of being thrown,
        /// and the attribute is still set. An update event's specific updated value gets the same
        /// treatment.
        /// </summary>
        static void TransformData(AFDataPipeEvent data, TransformerMetadata metaData)
        {
            AFValue result = data.Value;

            AFAttribute element = metaData.OutputStream;

            try
            {
                // Only good values are converted. A bad value keeps its raw content but still
                // receives the unit and the attribute.
                if (metaData.bNeedUOMConversion || metaData.bNeedTypeConversion)
                {
                    if (result.IsGood)
                    {
                        element.ConvertValueFromPI(result, metaData.bNeedUOMConversion);
                    }
                }

                // The unit stamped is the attribute's default unit when it has one, and otherwise
                // the data reference's unit.
                if (metaData.bHasDefaultUom)
                {
                    if (metaData.bUseDefaultUom)
                        result.UOM = element.DefaultUOM;
                    else
                        result.UOM = element.DataReference.UOM;
                }
            }

            catch (Exception e)
            {
                result.Value = e;
            }

            result.Attribute = element;

            // for update events, update also the specific updated value
            if (data.SpecificUpdatedValue != null)
            {
                result = data.SpecificUpdatedValue;

                try
                {
                    if (metaData.bNeedUOMConversion || metaData.bNeedTypeConversion)
                    {
                        if (result.IsGood)
                        {
                            element.ConvertValueFromPI(result, metaData.bNeedUOMConversion);
                        }
                    }

                    if (metaData.bHasDefaultUom)
                    {
                        if (metaData.bUseDefaultUom)
                            result.UOM = element.DefaultUOM;
                        else
                            result.UOM = element.DataReference.UOM;
                    }
                }

                catch (Exception e)
                {
                    result.Value = e;
                }

                result.Attribute = element;
            }
        }

        /// <summary>
        /// Deep-copies the missing-name table, giving each server a new set with the same comparer,
        /// so the copy can be edited while the published one is being read. A null source yields an
        /// empty table.
        /// </summary>
        static Dictionary<Guid, HashSet<String>> CloneSuspendedSignupCollection(Dictionary<Guid, HashSet<String>> copyFrom)
        {
            if (copyFrom == null)
                return new Dictionary<Guid, HashSet<string>>();

            Dictionary<Guid, HashSet<string>> newCollection = new Dictionary<Guid, HashSet<string>>(copyFrom.Count);
            foreach (var kvp in copyFrom)
            {
                HashSet<String> newPointNames = new HashSet<string>(kvp.Value.Comparer);
                foreach (String pointName in kvp.Value)
                    newPointNames.Add(pointName);

                newCollection[kvp.Key] = newPointNames;
            }

            return newCollection;
        }

        /// <summary>
        /// Adds a name under a server and creates that server's set with PIServer.PointNameComparer
        /// on first use. The set ignores a duplicate name.
        /// </summary>
        static void AddMissingPointName(Dictionary<Guid, HashSet<String>> addToCollection, Guid serverId, String pointName)
        {
            HashSet<string> missingNamesOnServer;
            if (!addToCollection.TryGetValue(serverId, out missingNamesOnServer))
            {
                missingNamesOnServer = new HashSet<string>(PIServer.PointNameComparer);
                addToCollection[serverId] = missingNamesOnServer;
            }
            missingNamesOnServer.Add(pointName);
        }

        #endregion

        #region Internal Classes/Structs

        /// <summary>
        /// Per-attribute signup state: the attribute, its resolved input, the downstream child
        /// metadata and the flags that drive TransformData. A list of these forms the upstream
        /// stream info when several attributes share a point.
        /// </summary>
        class TransformerMetadata : IEquatable<TransformerMetadata>
        {
            public AFAttribute OutputStream;
            /// <summary>
            /// Holds the PIPoint after a successful signup, or the missing point name as a string
            /// while the signup is suspended. QueueRemoveSignup branches on which of the two it
            /// holds.
            /// </summary>
            public Object SubscribedPIPointOrSuspendedPointName;
            public Object ChildMetadata;

            public bool bNeedUOMConversion;
            public bool bHasDefaultUom;
            public bool bUseDefaultUom;

            public bool bNeedTypeConversion;

            /// <summary>
            /// The unit flags follow from the attribute's default unit and its data reference's
            /// unit. Unit conversion is needed only when both are set and differ, and a unit is
            /// stamped when either is set. For example, a data-reference unit alone sets only
            /// bHasDefaultUom, so that unit is stamped without conversion. UpdatePIPoint decides
            /// type conversion later.
            /// </summary>
            public TransformerMetadata(AFAttribute stream, Object childMetadata)
            {
                OutputStream = stream;
                ChildMetadata = childMetadata;

                bUseDefaultUom = (stream.DefaultUOM != null);

                if (bUseDefaultUom || stream.DataReference.UOM != null)
                {
                    bHasDefaultUom = true;
                    if (bUseDefaultUom && stream.DataReference.UOM != null)
                        bNeedUOMConversion = (stream.DefaultUOM != stream.DataReference.UOM);
                    else
                        bNeedUOMConversion = false;
                }
                else
                {
                    bHasDefaultUom = false;
                    bNeedUOMConversion = false;
                }

                bNeedTypeConversion = false;
            }

            /// <summary>
            /// Records a resolved point and decides whether type conversion is needed. Any
            /// exception raised is returned rather than thrown, so QueueAddPIPointSignup can report
            /// it as a signup error, and on failure the subscribed input is left unchanged.
            /// </summary>
            public Exception UpdatePIPoint(PIPoint pt)
            {
                try
                {
                    if (OutputStream.Type == typeof(System.Object)) // we need to handle Object specially because you can't have a TypeQualifier when doing type == typeof(System.Object).
                    {
                        bNeedTypeConversion = false;
                    }
                    else
                    {
                        Type typeFromPointType = GetTypeFromPointType(pt.PointType);
                        bool noTypeQualifier = (OutputStream.TypeQualifier == null);

                        // Conversion is skipped only when the attribute's type equals the point's
                        // mapped type and the attribute has no type qualifier. For example, a
                        // Float32 point maps to float, so a double attribute needs conversion
                        // while a float attribute without a qualifier does not.
                        bNeedTypeConversion =
                            !((OutputStream.Type == typeFromPointType) &
                                noTypeQualifier  // For regular attributes, this tests is the TypeQualifier is null or String.Empty
                              );
                    }

                    SubscribedPIPointOrSuspendedPointName = pt;
                }
                catch (NullReferenceException nre)
                {
                    return nre;
                }
                catch (Exception e)
                {
                    return e;
                }

                return null;
            }

            /// <summary>
            /// Storing a string here marks the signup as suspended for GetInputStream and
            /// QueueRemoveSignup. The conversion flags are left as they were.
            /// </summary>
            public void UpdateSuspendedPointName(String failedPointName)
            {
                // We do not know if this suspended point name refers to an attribute that needs data conversion.  We may or may not find this
                // information out by looking at the upstream metadatas.
                SubscribedPIPointOrSuspendedPointName = failedPointName;
            }

            #region IEquatable<TransformerMetadata> Members

            /// <summary>
            /// Equality ignores the subscribed input. Two entries match when they have the same
            /// attribute instance, the same flags and equal child metadata.
            /// </summary>
            public bool Equals(TransformerMetadata other)
            {
                if (other == null)
                    return false;

                return object.ReferenceEquals(OutputStream, other.OutputStream) &&
                    bNeedUOMConversion == other.bNeedUOMConversion &&
                    bHasDefaultUom == other.bHasDefaultUom &&
                    bUseDefaultUom == other.bUseDefaultUom &&
                    bNeedTypeConversion == other.bNeedTypeConversion &&
                    object.Equals(ChildMetadata, other.ChildMetadata);
            }

            #endregion
        }

        /// <summary>
        /// Snapshot made by GetTokenForChangingStream and read back by ValidateChangedStream and
        /// QueueRemoveSignup.
        /// </summary>
        class UpdateToken
        {
            public string ConfigString;
            public object PIPointOrSuspendedPointName;
        }

        #endregion

        readonly AFDataPipeContext _dataPipeContext;

        // user callback target (normally a buffer than de-couples the call-stack)
        IAFEventSink<AFAttribute> _eventSink;

        /// <summary>
        /// The aggregator created in the constructor. It holds the PI point signups and is disposed
        /// together with this instance.
        /// </summary>
        readonly IAFEventSource<PIPoint> _upstreamPipe;
        /// <summary>
        /// Every queued or signed-up attribute, suspended ones included, keyed by the attribute.
        /// </summary>
        Dictionary<AFAttribute, TransformerMetadata> _signupTable;
        /// <summary>
        /// The point names of suspended signups per PI server ID, which OnNext matches against
        /// point changes. The shown code replaces this dictionary whole and never edits it after
        /// assignment.
        /// </summary>
        Dictionary<Guid, HashSet<String>> _missingPointNamesByServer;
        /// <summary>
        /// Attributes whose point could not be resolved; null until the first suspension.
        /// </summary>
        HashSet<AFAttribute> _suspendedAttributes;
        /// <summary>
        /// Set by OnNext and cleared when GetEvents starts a retry.
        /// </summary>
        bool _retrySuspendedSignupsOnNextScan;
        bool _isEstablishingSuspendedSignups;
        AFTime _lastNameRetry;
        /// <summary>
        /// Attributes queued by QueueAddSignup and not yet processed; null when nothing is queued.
        /// </summary>
        List<AFAttribute> _pendingSignupList;
        DataReferenceSource _dataReferenceSource;
        /// <summary>
        /// Events published since the current ProcessAddSignups or GetEvents call began.
        /// </summary>
        int _currentScanEventCount;
    }
}
