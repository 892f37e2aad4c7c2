/*
 * Tracks signed-up AF attributes grouped by their element, polls the server for changed elements,
 * and publishes Update events when the re-read attribute values differ from the last ones
 * published. QueueAddSignup records each attribute with a converted snapshot of its value, and
 * ProcessAddSignups publishes Add events for that pending batch. GetEvents then finds updated
 * elements through change cookies (one system-wide cookie, or one per database), re-reads all
 * signed-up values of those elements in one request, and handles attributes reverting to their
 * template. Template-backed attributes whose value follows the template are also kept in template
 * maps, so that a new element-template revision triggers a re-read. Once the first attribute fixes
 * the PI system, attributes from another system are rejected until every element has been removed.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using OSIsoft.AF;
using OSIsoft.AF.Asset;
using OSIsoft.AF.Data;
using OSIsoft.AF.Service;
using OSIsoft.AF.Support;
using OSIsoft.AF.Time;
using OSIsoft.AF.UnitsOfMeasure;

namespace OSIsoft.AF.Data
{
    /// <summary>
    /// Event Source Support object for AF "static" attributes.
    /// </summary>
    internal class AFStaticAttributesEventSource : IAFEventSource<AFAttribute>
          , global::System.IDisposable
    {
        // General
        private readonly AFDataPipeContext _dataPipeContext;
        /// <summary>
        /// Set once through SetEventSink. DumpStreams, ProcessAddSignups and every event-producing
        /// path publish to it without a null check, so it must be set before they run.
        /// </summary>
        private IAFEventSink<AFAttribute> _eventSink;
        /// <summary>
        /// A poll batch with exactly this many changes sets hasMoreEvents, because more changes may
        /// remain beyond the returned cookie.
        /// </summary>
        private const int EventsPerScan = 50000; //max number of events to fetch in a single scan
        /// <summary>
        /// Keyed by stream.Element.ID, and FindChanges looks up change IDs here. Each record holds
        /// every signed-up attribute of that element.
        /// </summary>
        private Dictionary<Guid, ElementRecord> _elementToAttributes;
        /// <summary>
        /// Per-database change cookies with reference counts. Used only when the PI system lacks
        /// system-wide FindChangedItems.
        /// </summary>
        private Dictionary<AFDatabase, ChangeItemSourceInfo> _databases;

        private bool _disposed;
        /// <summary>
        /// Becomes true only when a non-null PISystem was recorded. While it is false, the next
        /// signup adopts its own system.
        /// </summary>
        private bool _isPISystemSet;
        /// <summary>
        /// Fixed when the system is adopted. It decides whether AddChangeItemSource,
        /// PollChangeItemSources and QueueRemoveSignup use _piSystemInfo or _databases.
        /// </summary>
        private bool _piSystemSupportsSystemWideFindChangedItems;
        private PISystem _pisystem;
        /// <summary>
        /// The single cookie for system-wide polling. It is created with the first element record
        /// and cleared when no element remains.
        /// </summary>
        private ChangeItemSourceInfo _piSystemInfo;
        // Pending add list during QueueAddSignup
        private List<AttributeRecord> _pendingInitAttributes;
        /// <summary>
        /// For each element template, holds the LastUpdate revision last seen and the attribute
        /// template IDs being watched. Created lazily by AddItemToTemplateMonitor.
        /// </summary>
        private Dictionary<AFElementTemplate, ElementTemplateRevisionAndMonitoredAttributeTemplates>
          _elementTemplateToAttributeTemplates;
        /// <summary>
        /// Maps an attribute template ID to the records currently flagged IsSameAsTemplate. An
        /// entry is removed as soon as its list empties, so any stored list is non-empty.
        /// </summary>
        private Dictionary<Guid, List<AttributeRecord>> _attTemplateToAttributes;

        /// <summary>
        /// Constructor for AFStaticAttributesEventSource.
        /// </summary>
        public AFStaticAttributesEventSource(AFDataPipeContext dataPipeContext)
        {
            if (dataPipeContext == null)
            {
                throw new ArgumentNullException(nameof(dataPipeContext));
            }

            // The pending list and both template maps start as null and are created on first use.
            _dataPipeContext = dataPipeContext;
            _elementToAttributes = new Dictionary<Guid, ElementRecord>();
            _databases = new Dictionary<AFDatabase, ChangeItemSourceInfo>();
            _isPISystemSet = false;
        }

        #region IAFEventSource Interface support

        /// <summary>
        /// Reports each signed-up attribute, element by element, to the sink together with its
        /// metadata and a fixed description text.
        /// </summary>
        void IAFEventSource<AFAttribute>.DumpStreams(Object filterKey)
        {
            int ndumpped = 0;
            foreach (var aRec in _elementToAttributes.Values)
            {
                foreach (var pair in aRec.AttributeList)
                {
                    _eventSink.ReportStreamInfo(pair.Att, pair.MetaData, true, "system of record");
                    ndumpped++;
                }
            }
        }

        /// <summary>
        /// The sink can be set only once. A second call throws, even if it passes the same sink.
        /// </summary>
        void IAFEventSource<AFAttribute>.SetEventSink(IAFEventSink<AFAttribute> eventSink)
        {
            if (_eventSink != null)
            {
                throw new InvalidOperationException(OSIsoft.AF.Properties.Resources.ERR_SETEVENTSINK);
            }

            _eventSink = eventSink;
        }

        /// <summary>
        /// Problems are returned inside a DataPipeSignupResult rather than thrown. A successful
        /// call stores the record and queues it for ProcessAddSignups.
        /// </summary>
        DataPipeSignupResult IAFEventSource<AFAttribute>.QueueAddSignup(AFAttribute stream, object streamInfo)
        {
            if (null == stream)
            {
                return DataPipeSignupResult.WithError(new ArgumentNullException(nameof(stream)));
            }

            // Verify that stream should belong to this AFStaticAttributesEventSource
            if (null == stream.Element)
            {
                // Changes are detected by polling changed elements, so an attribute without an
                // element cannot be tracked here.
                return DataPipeSignupResult.WithError(new NotSupportedException(OSIsoft.AF.Properties.Resources.ERR_INVALID_TYPE_FOR_EVENTSOURCE));
            }
            var pisystem = stream.PISystem;
            // The first accepted attribute fixes the PI system, and later attributes must compare
            // equal to it.
            if (_isPISystemSet)
            {
                if (!_pisystem.Equals(pisystem))
                {
                    return DataPipeSignupResult.WithError(new NotSupportedException(OSIsoft.AF.Properties.Resources.ERR_ATTRIBUTES_MUST_BE_FROM_SAME_SERVER));
                }
            }
            else
            {
                _pisystem = pisystem;
                _isPISystemSet = (_pisystem != null);
                _piSystemSupportsSystemWideFindChangedItems =
                  PISystem.SupportsSystemWideFindChangedItems(_pisystem);
            }

            Guid id = stream.Element.ID;
            // Only the first attribute of an element creates the element record and takes one
            // reference on a change source. Later attributes of the same element share both.
            if (!_elementToAttributes.TryGetValue(id, out var elemRec))
            {
                elemRec = new ElementRecord(stream.Element);
                _elementToAttributes.Add(id, elemRec);
                AddChangeItemSource(stream);
            }

            var attrRec = new AttributeRecord(stream, streamInfo);
            // This converted snapshot is both the value of the initial Add event and the baseline
            // that later reads are compared against.
            attrRec.LastValue = SafeConvertValue(stream.GetInternalAFValue(), stream);
            elemRec.AddAttRecord(attrRec);

            // If this is template attribute that match what's on the server, start monitor changes to the template
            if (stream.IsSameAsTemplate)
            {
                // Only attributes whose value currently follows their template join the template
                // monitor. Overridden ones are watched through their element's changes.
                AddItemToTemplateMonitor(attrRec);
            }

            if (null == _pendingInitAttributes)
            {
                _pendingInitAttributes = new List<AttributeRecord>();
            }

            // Held until ProcessAddSignups decides whether to publish Add events for it.
            _pendingInitAttributes.Add(attrRec);

            // Doesn't matter what the routing token is - GC will
            // fire off all the events!
            return DataPipeSignupResult.Success;
        }

        /// <summary>
        /// Commits the signups
        /// </summary>
        /// <returns>
        /// Returns the number of events written.
        /// </returns>
        int IAFEventSource<AFAttribute>.ProcessAddSignups(bool getInitialEvents)
        {
            // Publishes one Add event per pending record from its cached LastValue and returns how
            // many were published.
            int nevent = 0;

            // Produce AddSignup events for each signup if requested events
            if (getInitialEvents && _pendingInitAttributes != null)
            {
                foreach (var pair in _pendingInitAttributes)
                {
                    var value = new AFValue(pair.LastValue);
                    var ctrlEvent = new AFDataPipeEvent(AFDataPipeAction.Add, value);
                    _eventSink.PublishEvent(ctrlEvent, pair.MetaData);
                    nevent++;
                }
            }

            // The list is cleared even when getInitialEvents is false, so those signups never
            // produce Add events later.
            _pendingInitAttributes = null;

            return nevent;
        }

        /// <summary>
        /// Returns no token. ValidateChangedStream reports Unchanged unconditionally, so nothing is
        /// re-signed through this path.
        /// </summary>
        object IAFEventSource<AFAttribute>.GetTokenForChangingStream(AFAttribute stream)
        {
            return null;  // More efficient stream comparison!
        }

        DataPipeUpdateAction IAFEventSource<AFAttribute>.ValidateChangedStream(AFAttribute stream, object streamToken)
        {
            return DataPipeUpdateAction.Unchanged;
        }

        /// <summary>
        /// Removes the record at once and returns its metadata. It returns null when the element or
        /// the attribute is not tracked.
        /// </summary>
        object IAFEventSource<AFAttribute>.QueueRemoveSignup(AFAttribute stream, object routingToken)
        {
            if (null == stream)
            {
                throw new ArgumentNullException(nameof(stream));
            }

            object metadata = null;

            Guid id = stream.Element.ID;
            if (_elementToAttributes.TryGetValue(id, out var elemRec))
            {
                var attRec = elemRec.TryRemoveAttRecord(stream);
                if (attRec != null)
                {
                    metadata = attRec.MetaData;

                    // Remove from monitor if needed
                    if (attRec.IsSameAsTemplate)
                    {
                        // Records flagged IsSameAsTemplate are in the template maps and must leave
                        // them along with the signup.
                        RemoveItemFromTemplateMonitor(attRec);
                    }

                    // When the element's last attribute goes, its record is dropped. In
                    // per-database mode the database's count also falls, and its cookie is
                    // discarded at zero. In system-wide mode the shared cookie stays until no
                    // element remains.
                    if (elemRec.IsEmpty)
                    {
                        if (_elementToAttributes.Remove(id))
                        {
                            if (!_piSystemSupportsSystemWideFindChangedItems)
                            {
                                AFDatabase db = stream.Database;
                                if (_databases.TryGetValue(db, out var info))
                                {
                                    info.RefCount--;
                                    if (info.RefCount <= 0)
                                    {
                                        _databases.Remove(db);
                                    }
                                }
                            }
                        }
                        // With nothing tracked, the system binding is cleared. A later signup may
                        // then come from any PI system, and it starts a fresh system-wide cookie.
                        if (_elementToAttributes.Count == 0)
                        {
                            _pisystem = null;
                            _isPISystemSet = false;
                            _piSystemInfo = null;
                        }
                    }
                    // A signup removed before ProcessAddSignups therefore gets no Add event.
                    if (_pendingInitAttributes != null)
                    {
                        _pendingInitAttributes.Remove(attRec);
                    }
                }
            }

            // Don't hand out any routing tokens!
            return metadata;
        }


        void IAFEventSource<AFAttribute>.ProcessRemoveSignups()
        {
            // Do nothing...we defered removing the stream from our internal data
            // structures so that we'd retain it when we called GC to produce the
            // remove change events
        }

        /// <summary>
        /// Unlike SetMetadataForStream, this returns false instead of throwing for element-less or
        /// unknown attributes.
        /// </summary>
        bool IAFEventSource<AFAttribute>.TryGetMetadataForStream(AFAttribute stream, object routingToken, out object streamInfo)
        {
            if (null == stream)
            {
                throw new ArgumentNullException(nameof(stream));
            }

            streamInfo = null;

            // don't track elementless attributes -- no change event is possible
            if (null == stream.Element)
            {
                return false;
            }

            Guid id = stream.Element.ID;
            if (_elementToAttributes.TryGetValue(id, out var elemRec)
              && elemRec.TryGetAttRecord(stream, out var attRec))
            {
                streamInfo = attRec.MetaData;
                return true;
            }
            return false;
        }

        /// <summary>
        /// Requires an attribute that is already signed up. Otherwise it throws with the method
        /// name in the message.
        /// </summary>
        void IAFEventSource<AFAttribute>.SetMetadataForStream(AFAttribute stream, object routingToken, object streamInfo)
        {
            if (null == stream)
            {
                throw new ArgumentNullException(nameof(stream));
            }

            // Attributes without elements cannot be signed up for
            if (null == stream.Element)
            {
                throw new InvalidOperationException(AFSupport.FormatString(OSIsoft.AF.Properties.Resources.ERR_STREAM_NOT_FOUND_IN_PIPE_MEHTOD, "SetMetadataForStream"));
            }

            Guid id = stream.Element.ID;
            if (_elementToAttributes.TryGetValue(id, out var elemRec)
              && elemRec.TryGetAttRecord(stream, out var attRec))
            {
                attRec.MetaData = streamInfo;
            }
            else
            {
                throw new InvalidOperationException(AFSupport.FormatString(OSIsoft.AF.Properties.Resources.ERR_STREAM_NOT_FOUND_IN_PIPE_MEHTOD, "SetMetadataForStream"));
            }
        }

        /// <summary>
        /// Produce GC events
        /// </summary>
        /// <returns>
        ///  The number of events generated.
        /// </returns>
        ///
        int IAFEventSource<AFAttribute>.GetEvents(out bool hasMoreEvents)
        {
            return GetEventsInternal(out hasMoreEvents);
        }

        void IAFEventSource<AFAttribute>.OnOperationChanged()
        {
            // Do nothing
        }

        #endregion

        #region Standard Dispose Support

        /// <summary>
        /// Public Dispose
        /// </summary>
        public void Dispose()
        {
            // The flag makes repeated Dispose calls do nothing. Dispose(bool) only drops the
            // element map.
            if (!_disposed)
            {
                Dispose(true);
                GC.SuppressFinalize(this);
                _disposed = true;
            }
        }

        /// <summary>
        /// Application controlled dispose
        /// </summary>
        /// <param name="disposing"></param>
        private void Dispose(bool disposing)
        {
            // Only managed references are held, so both the Dispose path and the finalizer path do
            // the same thing.
            _elementToAttributes = null;
        }


        /// <summary>
        /// Dispose in case we were abandoned
        /// </summary>
        ~AFStaticAttributesEventSource()
        {
            Dispose(false);
            _disposed = true;
        }

        #endregion

        /// <summary>
        /// Takes one reference on the change source of the stream's element, creating the source on
        /// first use. A new cookie starts at the server time minus a fixed AFTimeSpan, so the first
        /// poll also returns changes stamped just before the signup.
        /// </summary>
        private void AddChangeItemSource(AFAttribute stream)
        {
            ChangeItemSourceInfo info;
            if (_piSystemSupportsSystemWideFindChangedItems)
            {
                if (_piSystemInfo == null)
                {
                    info = new ChangeItemSourceInfo();
                    var serverTime = _pisystem.ServerTime;
                    // A ServerTime at or below AFTime.MinValue is treated as unknown.
                    if (serverTime <= AFTime.MinValue)
                        serverTime = AFTime.Now;   // Happens when we're disconnected, fall back to localtime
                    info.Cookie = serverTime - new AFTimeSpan(0, 0, 0, 0, 0, 1, 0);
                    _piSystemInfo = info;
                }
                else
                {
                    info = _piSystemInfo;
                }
            }
            else
            {
                AFDatabase db = stream.Database;
                if (!_databases.TryGetValue(db, out info))
                {
                    info = new ChangeItemSourceInfo();
                    var serverTime = db.PISystem.ServerTime;
                    if (serverTime <= AFTime.MinValue)
                        serverTime = AFTime.Now;   // Happens when we're disconnected, fall back to localtime
                    info.Cookie = serverTime - new AFTimeSpan(0, 0, 0, 0, 0, 1, 0);
                    _databases.Add(db, info);
                }
            }
            // RefCount counts element records using this source. It is raised once per new element
            // record and lowered by QueueRemoveSignup.
            info.RefCount++;
        }

        /// <summary>
        /// Lazily yields one batch of changed elements per source. Each FindChangedItems call
        /// writes the next cookie straight into the stored info through its out argument, so a
        /// cookie advances only when its batch is enumerated. In system-wide mode with no cookie
        /// yet, nothing is yielded.
        /// </summary>
        private IEnumerable<IList<AFChangeInfo>> PollChangeItemSources(int maxItems)
        {
            if (_piSystemSupportsSystemWideFindChangedItems)
            {
                if (_piSystemInfo == null)
                    yield break;
                // Does not fetch templates
                object cookie = _piSystemInfo.Cookie;
                // The out argument overwrites _piSystemInfo.Cookie, so the next poll starts after
                // this batch.
                IList<AFChangeInfo> changedElements = _pisystem.FindChangedItems
                  (AFIdentity.Element, false, true, maxItems, cookie, out _piSystemInfo.Cookie);
                yield return changedElements;
            }
            else
            {
                foreach (KeyValuePair<AFDatabase, ChangeItemSourceInfo> pair in _databases)
                {
                    object cookie = pair.Value.Cookie;
                    // Each database's cookie is replaced in its own info object. The dictionary
                    // itself is not modified during enumeration.
                    IList<AFChangeInfo> changedElements = pair.Key.FindChangedItems(
                      AFIdentity.Element, false, maxItems, cookie, out pair.Value.Cookie);
                    yield return changedElements;
                }
            }
        }

        /// <summary>
        /// Runs the three steps in a fixed order: value changes of updated elements, reverts to
        /// template values, then element-template revisions. The template step runs even when no
        /// element changed.
        /// </summary>
        private int GetEventsInternal(out bool hasMoreEvents)
        {
            hasMoreEvents = false;

            Dictionary<Guid, Tuple<ElementRecord, AFTime>> records = FindChanges(ref hasMoreEvents);

            int nEventsProduced = 0;
            // First pass, process all the value changes
            if (records != null && records.Count > 0)
            {
                // Building the request also clears HasOverridenValue on every affected record, and
                // ProduceEventsFromData sets it again for each value the server returns.
                // CheckForRevertToTemplate depends on that flag, so these calls must stay in this
                // order.
                var avr = CreateValueRequest(records.Values.Select(t => t.Item1));

                AFSerialProxy proxy;
                dcValue[] data;
                // One proxy call fetches the values of all changed elements. The proxy is disposed
                // before the results are processed.
                using (proxy = _pisystem.GetProxy(false))
                {
                    data = proxy.GetValues(avr);
                }
                nEventsProduced += ProduceEventsFromData(records, data);
                nEventsProduced += CheckForRevertToTemplate(records);
            }
            // Second pass, use the new template value for those whose overrides have been removed.
            nEventsProduced += ProcessAttTemplateChange();

            return nEventsProduced;
        }

        /// <summary>
        /// Keeps only Updated changes for tracked elements and keys them by BaseElementID. If an
        /// element appears twice, the later entry in scan order replaces the earlier one, along
        /// with its ChangeTime. Returns null when nothing matched.
        /// </summary>
        private Dictionary<Guid, Tuple<ElementRecord, AFTime>> FindChanges(ref bool hasMoreEvents)
        {
            Dictionary<Guid, Tuple<ElementRecord, AFTime>> baseIdToRecordAndUpdateTime = null;
            foreach (IList<AFChangeInfo> changedElements in PollChangeItemSources(EventsPerScan))
            {
                // For example, a batch of 50000 sets hasMoreEvents, while 49999 leaves it as it
                // was.
                if (changedElements.Count == EventsPerScan)
                    hasMoreEvents = true;

                foreach (AFChangeInfo info in changedElements)
                {
                    if (info.Action == AFChangeInfoAction.Updated &&
                      _elementToAttributes.TryGetValue(info.ID, out ElementRecord aRec))
                    {
                        // This BaseElementID key is what ProduceEventsFromData later matches
                        // against each returned dcValue.VersionID.
                        LazyCollection.Get(ref baseIdToRecordAndUpdateTime)[aRec.BaseElementID] =
                          Tuple.Create(aRec, info.ChangeTime);
                    }
                }
            }
            return baseIdToRecordAndUpdateTime;
        }

        /// <summary>
        /// Queues one value read per signed-up attribute of each changed element, against that
        /// element.
        /// </summary>
        private static AFValue.AFQueuedGetValues CreateValueRequest(IEnumerable<ElementRecord> elementRecords)
        {
            AFValue.AFQueuedGetValues queue = new AFValue.AFQueuedGetValues();
            foreach (ElementRecord element in elementRecords)
            {
                var attributeRecords = element.AttributeList;
                var baseElement = element.Element;
                foreach (var attRec in attributeRecords)
                {
                    attRec.HasOverridenValue = false;
                    // For a template-backed attribute this is the template ID, otherwise the
                    // attribute's own ID. The server's AttributeID is matched back through the
                    // same property.
                    Guid baseAttID = attRec.AttributeValueID;
                    queue.AddValue(baseElement, baseAttID);
                }
            }
            return queue;
        }

        /// <summary>
        /// Works in two passes. The first collects every file-typed value and fetches the files in
        /// one proxy call. The second maps each value back to its record through VersionID and
        /// AttributeID, then publishes it if it differs from LastValue.
        /// </summary>
        private int ProduceEventsFromData(
            Dictionary<Guid, Tuple<ElementRecord, AFTime>> baseIdToRecordAndUpdateTime,
            dcValue[] data)
        {
            // With no data nothing is published, and every HasOverridenValue flag stays cleared.
            if (data == null)
            {
                return 0;
            }
            // if the data contains any file values, fetch their files
            List<Guid> fileIDs = null;
            foreach (dcValue value in data)
            {
                if (value != null && value.ActualValueType == dcActualType.File)
                {
                    LazyCollection.Get(ref fileIDs).Add(value.ValueGuid);
                }
            }

            dcAFFileData fileData = null;
            // The file request is made only when at least one returned value is file-typed.
            if (!LazyCollection.IsNullOrEmpty(fileIDs))
            {
                fileData = new dcAFFileData();
                using (var proxy = _pisystem.GetProxy(false))
                {
                    fileData.Files = proxy.GetFiles(fileIDs.ToArray(), false);
                }
            }

            int nEvents = 0;
            foreach (dcValue value in data)
            {
                // Values whose element or attribute is no longer tracked are skipped.
                if (value != null && baseIdToRecordAndUpdateTime.TryGetValue(value.VersionID, out var result)
                    && result.Item1.TryGetAttRecord(value.AttributeID, out var attRec))
                {
                    var attribute = attRec.Att;
                    // The value is built at the pipe's query time in the attribute's default UOM,
                    // then converted the same way as every other snapshot.
                    AFValue currentAFValue = AFValue.GetAFValueFromDCValue(attribute.Element,
                      _dataPipeContext.GetQueryTime(), attribute.DefaultUOM, fileData, value);
                    currentAFValue = SafeConvertValue(currentAFValue, attribute);
                    AFDataPipeAction action = AFDataPipeAction.Update;
                    // Equal values publish nothing, but the record is still marked as served
                    // below. The event carries the element's change time from FindChanges.
                    if (!currentAFValue.Equals(attRec.LastValue, true))
                    {
                        AFDataPipeEvent ctrlEvent = new AFDataPipeEventWithChangeTime(
                          action, currentAFValue, result.Item2);
                        nEvents++;
                        _eventSink.PublishEvent(ctrlEvent, attRec.MetaData);
                        attRec.LastValue = currentAFValue;
                        // The attribute's own cached value is updated to match what was published.
                        attribute.UpdateInternalAFValue(currentAFValue, true);
                    }

                    // In case this is a template and the last value comes from the template,
                    // stop monitoring the change of this item.
                    if (attRec.IsSameAsTemplate)
                    {
                        // The server returned a value of its own for this attribute, so it no
                        // longer follows the template and leaves the template monitor.
                        RemoveItemFromTemplateMonitor(attRec);
                    }
                    // Marks the record as served in this scan, so CheckForRevertToTemplate skips
                    // it.
                    attRec.HasOverridenValue = true;
                }
            }
            return nEvents;
        }

        /// <summary>
        /// For each changed element, a template-backed attribute that was overridden but got no
        /// server value in this scan is taken to have lost its override. Its value is re-read and
        /// published with the element's change time, and the record rejoins the template monitor.
        /// </summary>
        private int CheckForRevertToTemplate(Dictionary<Guid, Tuple<ElementRecord, AFTime>> baseIdToRecordAndUpdateTime)
        {
            int nEvents = 0;
            foreach (Tuple<ElementRecord, AFTime> processed in baseIdToRecordAndUpdateTime.Values)
            {
                var elementRec = processed.Item1;
                foreach (var attRec in elementRec.AttributeList)
                {
                    // When no new value come in, but the attribute is template, and its value doesn't come from template,
                    // that means the value is overridden, and the value set is removed. In this case, we need to get the
                    // new value of the attribute from template.
                    if (attRec.Att.Template != null
                        && !attRec.IsSameAsTemplate
                        && !attRec.HasOverridenValue)
                    {
                        // Force update att record's value
                        attRec.Att.UpdateInternalAFValue(null, true);
                        AFValue v = attRec.Att.GetInternalAFValue();
                        // If the re-read yields null, no event is published, but the record still
                        // rejoins the template monitor.
                        if (v != null)
                        {
                            v = SafeConvertValue(v, attRec.Att);

                            AFDataPipeEvent ctrlEvent = new AFDataPipeEventWithChangeTime(
                              AFDataPipeAction.Update, v, processed.Item2);
                            nEvents++;
                            _eventSink.PublishEvent(ctrlEvent, attRec.MetaData);
                            attRec.LastValue = v;
                        }
                        AddItemToTemplateMonitor(attRec);
                    }
                }
            }
            return nEvents;
        }

        /// <summary>
        /// Passes null through unchanged. On a conversion failure it returns a Bad-status value
        /// that carries the exception at the original timestamp, so one failing attribute does not
        /// abort the caller's loop.
        /// </summary>
        private static AFValue SafeConvertValue(AFValue value, AFAttribute attribute)
        {
            if (value == null)
            {
                return value;
            }

            try
            {
                // The conversion is applied to the passed value, and that same object is returned
                // on success.
                AFValueConverter.UpdateForAttribute(value, attribute, null, true, true);
            }
            catch (Exception ex)
            {
                return new AFValue(attribute, ex, value.Timestamp, null, AFValueStatus.Bad);
            }
            return value;
        }

        /// <summary>
        /// Requires an attribute whose element has a template and which has an attribute template.
        /// The element template's baseline revision is taken only on first registration, so only
        /// later template edits trigger re-reads.
        /// </summary>
        private void AddItemToTemplateMonitor(AttributeRecord item)
        {
            var att = item.Att;
            AFElementTemplate elemTemplate = att.Element.Template;
            Guid tempId = att.Template.ID;
            // Monitor template change to update the template values when the template changes in tight sync mode.
            if (!LazyCollection.Get(ref _elementTemplateToAttributeTemplates).TryGetValue
                    (elemTemplate, out ElementTemplateRevisionAndMonitoredAttributeTemplates info))
            {
                info = new ElementTemplateRevisionAndMonitoredAttributeTemplates { Revision = elemTemplate.LastUpdate.Current };
                _elementTemplateToAttributeTemplates[elemTemplate] = info;
            }
            // Keeps each attribute template ID at most once per element template.
            if (!info.MonitoredAttributeTemplates.Contains(tempId))
            {
                info.MonitoredAttributeTemplates.Add(tempId);
            }

            if (_attTemplateToAttributes == null)
            {
                _attTemplateToAttributes = new Dictionary<Guid, List<AttributeRecord>>();
            }

            if (!LazyCollection.Get(ref _attTemplateToAttributes).TryGetValue(tempId, out var list))
            {
                list = new List<AttributeRecord>();
                _attTemplateToAttributes.Add(tempId, list);
            }

            // The flag is set here and cleared only in RemoveItemFromTemplateMonitor, which keeps
            // the record's membership and its flag in step.
            item.IsSameAsTemplate = true;
            list.Add(item);
        }

        /// <summary>
        /// The flag is cleared first. When the template's list empties, the template ID leaves both
        /// maps, and the element template entry goes once it watches nothing.
        /// </summary>
        private void RemoveItemFromTemplateMonitor(AttributeRecord item)
        {
            item.IsSameAsTemplate = false;
            Guid tempId = item.Att.Template.ID;

            // Callers reach this only for records flagged by AddItemToTemplateMonitor, so the map
            // already exists.
            if (_attTemplateToAttributes.TryGetValue(tempId, out var list))
            {
                list.Remove(item);
                if (list.Count == 0)
                {
                    _attTemplateToAttributes.Remove(tempId);
                    if (item.Att.Template.ElementTemplate != null)
                    {
                        if (_elementTemplateToAttributeTemplates
                              .TryGetValue(item.Att.Template.ElementTemplate, out ElementTemplateRevisionAndMonitoredAttributeTemplates tempRec))
                        {
                            tempRec.MonitoredAttributeTemplates.Remove(item.Att.Template.ID);
                            if (tempRec.MonitoredAttributeTemplates.Count == 0)
                            {
                                _elementTemplateToAttributeTemplates.Remove(item.Att.Template.ElementTemplate);
                            }
                        }
                    }
                }
            }
        }

        /// <summary>
        /// Collects the attribute template IDs under every element template whose revision rose,
        /// and advances the baseline. For example, a stored 5 against a current 7 stores 7 and
        /// checks its templates, while the next scan at 7 skips it. Events here carry no change
        /// time.
        /// </summary>
        private int ProcessAttTemplateChange()
        {
            List<Guid> tempIds = null;
            if (LazyCollection.IsNullOrEmpty(_elementTemplateToAttributeTemplates))
            {
                return 0;  // nothing to monitor
            }
            foreach (KeyValuePair<AFElementTemplate, ElementTemplateRevisionAndMonitoredAttributeTemplates> pair in _elementTemplateToAttributeTemplates)
            {
                // Only element templates whose revision went past the stored baseline are looked
                // at. The baseline is then moved forward to that revision.
                if (pair.Key.LastUpdate.Current > pair.Value.Revision)
                {
                    pair.Value.Revision = pair.Key.LastUpdate.Current;
                    LazyCollection.Get(ref tempIds).AddRange(pair.Value.MonitoredAttributeTemplates);
                }
            }

            if (LazyCollection.IsNullOrEmpty(tempIds))
            {
                return 0;
            }

            int nEventsProduced = 0;
            foreach (Guid tempId in tempIds)
            {
                List<AttributeRecord> list = null;

                if (_attTemplateToAttributes.TryGetValue(tempId, out list))
                {
                    // The first record serves as a sample for the whole template. If its re-read
                    // value equals its LastValue, no record of that template is re-published. The
                    // list is never empty, because emptied lists are removed.
                    AFValue newValue = SafeConvertValue(list[0].Att.GetInternalAFValue(), list[0].Att);
                    if (newValue != null && !newValue.Equals(list[0].LastValue, true))
                    {
                        // Every record is re-read and converted on its own, because attributes on
                        // different elements may yield different values.
                        foreach (AttributeRecord item in list)
                        {
                            newValue = item.Att.GetInternalAFValue();
                            newValue = SafeConvertValue(newValue, item.Att);
                            AFDataPipeEvent ctrlEvent = new AFDataPipeEvent(AFDataPipeAction.Update, newValue);
                            nEventsProduced++;
                            _eventSink.PublishEvent(ctrlEvent, item.MetaData);
                            item.LastValue = newValue;
                        }
                    }
                }
            }
            return nEventsProduced;
        }

        #region Private Classes

        /// <summary>
        /// Cookie is an opaque position that FindChangedItems reads and replaces. RefCount is the
        /// number of tracked element records using this source.
        /// </summary>
        private class ChangeItemSourceInfo
        {
            public object Cookie;
            public int RefCount;
        }

        /// <summary>
        /// Equality is by attribute reference. This is what List.Remove uses in the pending list
        /// and in the template lists.
        /// </summary>
        private class AttributeRecord : IEquatable<AttributeRecord>
        {
            public AFAttribute Att;
            public AFValue LastValue;
            public object MetaData;

            // Can only be true when Att is a template attribute.
            public bool IsSameAsTemplate;
            /// <summary>
            /// Cleared for each record of a changed element when the value request is built. Set
            /// when the server returns a value for the record in the same scan.
            /// </summary>
            public bool HasOverridenValue;

            public AttributeRecord(AFAttribute att, object metadata)
            {
                Att = att;
                MetaData = metadata;
                IsSameAsTemplate = false;
            }

            /// <summary>
            /// The ID sent in the value request and matched against the returned
            /// dcValue.AttributeID.
            /// </summary>
            public Guid AttributeValueID
            {
                get
                {
                    if (Att.Template != null)
                    {
                        return Att.Template.ID;
                    }
                    return Att.ID;
                }
            }

            public bool Equals(AttributeRecord target)
            {
                if (target == null)
                {
                    return false;
                }
                return Att == target.Att;
            }
        }

        /// <summary>
        /// Holds the signed-up attributes of one element. All lookups are linear scans of a list.
        /// </summary>
        private class ElementRecord
        {
            private List<AttributeRecord> _attributelist;
            private AFBaseElement _element;

            public ElementRecord(AFBaseElement element)
            {
                _element = element;
                _attributelist = new List<AttributeRecord>();
            }

            public ICollection<AttributeRecord> AttributeList
            {
                get
                {
                    return _attributelist;
                }
            }

            public AFBaseElement Element
            {
                get
                {
                    return _element;
                }
            }

            /// <summary>
            /// The ID used as the key for changed elements and matched against the VersionID of
            /// returned values.
            /// </summary>
            public Guid BaseElementID
            {
                get
                {
                    return _element.ElementID;
                }
            }

            public bool IsEmpty
            {
                get
                {
                    return _attributelist.Count == 0;
                }
            }

            public void AddAttRecord(AttributeRecord record)
            {
                _attributelist.Add(record);
            }

            /// <summary>
            /// Returns the first record whose AttributeValueID equals the key.
            /// </summary>
            public bool TryGetAttRecord(Guid key, out AttributeRecord record)
            {
                record = null;
                foreach (AttributeRecord rec in _attributelist)
                {
                    if (key == rec.AttributeValueID)
                    {
                        record = rec;
                        return true;
                    }
                }
                return false;
            }

            public bool TryGetAttRecord(AFAttribute att, out AttributeRecord record)
            {

                record = null;
                foreach (AttributeRecord rec in _attributelist)
                {
                    if (att.Equals(rec.Att))
                    {
                        record = rec;
                        return true;
                    }
                }
                return false;
            }

            /// <summary>
            /// Removes and returns the first record whose attribute equals att. Returns null when
            /// there is none.
            /// </summary>
            public AttributeRecord TryRemoveAttRecord(AFAttribute att)
            {
                AttributeRecord found = null;
                for (int ii = 0; ii < _attributelist.Count; ii++)
                {
                    found = _attributelist[ii];
                    if (att.Equals(found.Att))
                    {
                        _attributelist.RemoveAt(ii);
                        return found;
                    }
                }
                return null;
            }

        }

        /// <summary>
        /// Revision is the element template's LastUpdate.Current, as seen at registration or at the
        /// last processed change. The ID list stays free of duplicates because of the Contains
        /// check in AddItemToTemplateMonitor.
        /// </summary>
        private class ElementTemplateRevisionAndMonitoredAttributeTemplates
        {
            public ulong Revision { get; set; }
            public List<Guid> MonitoredAttributeTemplates { get; } = new List<Guid>();

        }
        #endregion
    }
}
