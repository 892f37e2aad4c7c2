using System;
using System.Collections.Generic;
using System.Linq;
using OSIsoft.AF.Asset;
using OSIsoft.AF.Diagnostics;
using OSIsoft.AF.PI;
using OSIsoft.AF.Support;
using OSIsoft.AF.Properties;
using SR = OSIsoft.AF.Properties.NonTranslatable;

namespace OSIsoft.AF.Data
{
	/// <summary>
	/// Manages subscriptions to attributes in the data pipe, and calculates results dynamically for attributes that route input data.
	/// </summary>
	/// <remarks>
	/// This is file is ordered rather confusingly. The interesting part is fields and the QueueAddSignup method. The rest is boilerplate.
	/// </remarks>
	internal sealed class AFDataPipeCalculator : IAFEventSource<AFAttribute>, IDisposable, IAFEventSink<AFAttribute>
	{
		private readonly AFDataPipeContext _dataPipeContext;
		private readonly IAFEventSource<AFAttribute> _sourceDataPipe;
		private readonly IAFEventSource<AFAttribute> _directDataStream;
		private readonly AFInputDataToCalculationOutputTransform _calculatorTransform;
		private IAFEventSink<AFAttribute> _eventSink;
		private PISystem _piSystem;
		private int _observedChangeSequenceNumber;
		private int _nextChangeSequenceNumberToProcess;

		private readonly Dictionary<Guid, List<AFAttribute>> _referencedIdsToAttributeList = new Dictionary<Guid, List<AFAttribute>>();
		private readonly Dictionary<AFAttribute, List<AFAttribute>> _attributeToInputList = new Dictionary<AFAttribute, List<AFAttribute>>();

		public AFDataPipeCalculator(AFDataPipeContext dataPipeContext)
		{
			if (dataPipeContext == null)
				throw new ArgumentNullException("dataPipeContext");
			_dataPipeContext = dataPipeContext;
			// The aggregator feeds a splitter: the primary stream delivers attributes read
			// directly, and the alternate stream feeds the calculation transform.
			_sourceDataPipe = new AFDataReferencePipeAggregator(_dataPipeContext);
			AFDataPipeSplitter splitter = new AFDataPipeSplitter(_dataPipeContext, _sourceDataPipe);
			_directDataStream = splitter.PrimaryStream;
			_calculatorTransform = new AFInputDataToCalculationOutputTransform(_dataPipeContext, splitter.AlternateStream);
			// Both sub-pipes report back to this object, which forwards to the sink set through
			// SetEventSink.
			_directDataStream.SetEventSink(this);
			_calculatorTransform.SetEventSink(this);
		}

		#region PI Point Data Core

		/// <summary>
		/// Gets a list of all PI Servers currently used in the data pipe.
		/// </summary>
		public List<PIServer> PIServers
		{
			get
			{
				// Returns an empty list when the source is not an aggregator.
				AFDataReferencePipeAggregator s = _sourceDataPipe as AFDataReferencePipeAggregator;
				return (s == null) ? new List<PIServer>() : s.PIServers;
			}
		}

		#endregion

		#region IDataPipeChangeSource Members

		object IAFEventSource<AFAttribute>.GetTokenForChangingStream(AFAttribute stream)
		{
			// Change tokens are produced by ObserveChanges on this pipe, not through the event
			// source interface.
			throw new NotSupportedException();
		}

		DataPipeUpdateAction IAFEventSource<AFAttribute>.ValidateChangedStream(AFAttribute stream, object streamToken)
		{
			throw new NotSupportedException();
		}

		/// <summary>
		/// Evaluates the specified changes and determines which are related to data produced by the pipe.
		/// </summary>
		/// <param name="changes">Changes applied to the AF configuration.</param>
		/// <param name="includeAttribute">If present, specifies a predicate that indicates which attributes are of interest.</param>
		/// <returns>Pairs of (change information, attributes in this pipe referencing data in the system with the specified ID).</returns>
		public IEnumerable<KeyValuePair<AFChangeInfo, IEnumerable<AFAttribute>>> GetRelatedAttributes(IEnumerable<AFChangeInfo> changes, System.Predicate<AFAttribute> includeAttribute)
		{
			List<KeyValuePair<AFChangeInfo, IEnumerable<AFAttribute>>> relatedAttributeList = null;
			HashSet<AFAttribute> allRelatedAttributes = new HashSet<AFAttribute>();

			foreach (AFChangeInfo changeInfo in changes)
			{
				if (changeInfo.IsValueUpdate)
					continue;

				List<AFAttribute> attributes;
				if (_referencedIdsToAttributeList.TryGetValue(changeInfo.ID, out attributes))
				{
					// The set is reused for every change; clearing it keeps attributes from one
					// change out of the next, and the set drops an attribute listed twice under
					// the same ID.
					allRelatedAttributes.Clear();
					foreach (AFAttribute attribute in attributes)
					{
						if (includeAttribute == null || includeAttribute(attribute))
						{
							allRelatedAttributes.Add(attribute);
						}
					}

					if (allRelatedAttributes.Count > 0)
					{
						// The set is copied into a fresh array because it is cleared and refilled
						// on the next matching change.
						var relatedAttributes = new AFAttribute[allRelatedAttributes.Count];
						allRelatedAttributes.CopyTo(relatedAttributes);
						LazyCollection.Get(ref relatedAttributeList).Add(new KeyValuePair<AFChangeInfo, IEnumerable<AFAttribute>>(changeInfo, relatedAttributes));
					}
				}
			}

			// Returns an empty sequence rather than null when nothing matched.
			return relatedAttributeList ?? Enumerable.Empty<KeyValuePair<AFChangeInfo, IEnumerable<AFAttribute>>>();
		}

		/// <summary>
		/// Evaluates the specified changes and determines which are related to data produced by the pipe,
		/// and generates a token that can be used to process the changes.
		/// </summary>
		/// <param name="changes">Changes applied to the AF configuration.</param>
		/// <returns>A token capturing the related changes and the affected streams; otherwise <see cref="AFDataPipeUpdateToken.Empty"/>.</returns>
		public AFDataPipeUpdateToken ObserveChanges(IEnumerable<AFChangeInfo> changes)
		{
			List<AFChangeInfo> activeSourceChanges = null;
			HashSet<AFAttribute> activeChangingStreams = null;

			foreach (AFChangeInfo change in changes)
			{
				List<AFAttribute> referencingStreams;
				// Value updates never change routing, so only configuration changes to a tracked
				// element or element template ID are collected.
				if (!change.IsValueUpdate && _referencedIdsToAttributeList.TryGetValue(change.ID, out referencingStreams))
				{
					LazyCollection.Get(ref activeSourceChanges).Add(change);

					foreach (AFAttribute referencingStream in referencingStreams)
						LazyCollection.Get(ref activeChangingStreams).Add(referencingStream);
				}
			}

			// When no change touches a tracked ID, activeSourceChanges is also still null, so
			// returning the shared empty token avoids both allocations.
			if (activeChangingStreams != null)
			{
				List<AttributeUpdateToken> changingItemsWithUpdateTokens = new List<AttributeUpdateToken>(activeChangingStreams.Count);

				foreach (AFAttribute stream in activeChangingStreams)
				{
					object routingToken;
					// Routing is decided by the calculator first; only streams it does not own
					// fall back to the direct stream, the same order used for signup, removal and
					// metadata.
					if (!_calculatorTransform.TryGetTokenForChangingStream(stream, out routingToken))
						routingToken = _directDataStream.GetTokenForChangingStream(stream);
					changingItemsWithUpdateTokens.Add(new AttributeUpdateToken(stream, routingToken));
				}

				// The sequence number is taken before the increment, so the first token is
				// numbered 0, matching the initial value of _nextChangeSequenceNumberToProcess.
				return new AFDataPipeUpdateToken(this, _observedChangeSequenceNumber++, activeSourceChanges.AsReadOnly(), changingItemsWithUpdateTokens);
			}

			return AFDataPipeUpdateToken.Empty;
		}

		/// <summary>
		/// Processes the changes captured by the specified token, resubscribing any streams whose configuration changed.
		/// </summary>
		/// <param name="updateToken">The token returned from ObserveChanges that captures the dependencies on those changes.</param>
		/// <returns>Any errors encountered when trying to process updates.</returns>
		public AFDataPipeUpdateResult ProcessUpdates(AFDataPipeUpdateToken updateToken)
		{
			// Tokens must be processed by the pipe that issued them and in the exact order
			// ObserveChanges numbered them; a token from another pipe or one skipped or replayed
			// throws, and the expected number only advances after the check passes.
			if (this == updateToken.Owner && updateToken.SequenceNumber == _nextChangeSequenceNumberToProcess)
				_nextChangeSequenceNumberToProcess++;
			else
				throw new InvalidOperationException(Properties.Resources.ERR_CANNOT_PROCESS_DATA_PIPE_CHANGES_OUT_OF_ORDER);

			List<AttributeUpdateToken> unsubscribedStreams = null;

			foreach (AttributeUpdateToken updateInfo in updateToken.ChangingItemsWithUpdateTokens)
			{
				// process any configuration change
				DataPipeUpdateAction unsubscribeAction;
				if (updateInfo.IsAttributeConfigurationChanged)
				{
					unsubscribeAction = DataPipeUpdateAction.Resubscribe;
				}
				else if (!_calculatorTransform.TryValidateChangedStream(updateInfo.Stream, updateInfo.StreamData, out unsubscribeAction))
				{
					unsubscribeAction = _directDataStream.ValidateChangedStream(updateInfo.Stream, updateInfo.StreamData);
				}

				if (unsubscribeAction != DataPipeUpdateAction.Unchanged)
				{
					switch (unsubscribeAction)
					{
						case DataPipeUpdateAction.Resubscribe:
							LazyCollection.Get(ref unsubscribedStreams).Add(updateInfo);
							break;
					}
				}
			}

			AFDataPipeUpdateResult results = new AFDataPipeUpdateResult();
			List<KeyValuePair<AFAttribute, object>> tokensForResubscribe = null;

			if (unsubscribedStreams != null)
			{
				tokensForResubscribe = new List<KeyValuePair<AFAttribute, object>>(unsubscribedStreams.Count);
				foreach (AttributeUpdateToken unsubscribedStream in unsubscribedStreams)
				{
					// remove signup for old config
					object oldRouteToken = QueueRemoveSignup(unsubscribedStream.Stream, unsubscribedStream.StreamData);
					// The token returned by the removal is kept with the stream and handed back as
					// the stream info for the new signup and for the result entry.
					tokensForResubscribe.Add(new KeyValuePair<AFAttribute, object>(unsubscribedStream.Stream, oldRouteToken));
				}
			}

			// All removals are committed before any resubscribe is queued, so an attribute whose
			// configuration changed is torn down under its old route before it is signed up again
			// under the new one.
			ProcessRemoveSignups();

			if (tokensForResubscribe != null)
			{
				foreach (KeyValuePair<AFAttribute, object> lastRouteToken in tokensForResubscribe)
				{
					// Each resubscribed stream yields exactly one result entry: removed with its
					// error, updated with the inputs it subscribed for an output that cannot be
					// cached, or updated with no inputs.
					DataPipeSignupResult signupResult = QueueAddSignup(lastRouteToken.Key, lastRouteToken.Value);
					Exception signupError;
					List<AFAttribute> inputItems;
					if (signupResult.TryGetError(out signupError))
					{
						results.AddRemovedItem(lastRouteToken.Key, signupError, lastRouteToken.Value);
					}
					else if (signupResult.TryGetSubscribedInputsForNotCachableOutput(out inputItems))
					{
						results.AddUpdatedItem(lastRouteToken.Key, inputItems, lastRouteToken.Value);
					}
					else
					{
						results.AddUpdatedItem(lastRouteToken.Key, null, lastRouteToken.Value);
					}
				}
			}

			return results;
		}

		/// <summary>
		/// Returns a lookup of all IDs to a collection of attributes that need to be notified;
		/// such as, because a given reference ID has been added to, changed, or removed from AF.
		/// </summary>
		/// <returns>
		/// A lookup of all IDs to a collection of attributes that need to be notified;
		/// such as, because a given reference ID has been added to, changed, or removed from AF.
		/// </returns>
		public IDictionary<Guid, IEnumerable<AFAttribute>> DumpReferenceLookup()
		{
			// Each list is copied to an array so callers cannot change the live lookup.
			return _referencedIdsToAttributeList.ToDictionary(kv => kv.Key, kv => ((IEnumerable<AFAttribute>)kv.Value.ToArray()));
		}

		public void DumpStreams(object filterKey)
		{
			_sourceDataPipe.DumpStreams(filterKey);
			// Calculation streams are dumped only when no filter key is given.
			if (filterKey == null)
				_calculatorTransform.DumpStreams();
		}

		#endregion

		#region IEventSource Members

		/// <summary>
		/// Caches the event sink in <see cref="AFDataPipeCalculator._eventSink"/>.
		/// </summary>
		/// <param name="eventSink">The new event sink.</param>
		public void SetEventSink(IAFEventSink<AFAttribute> eventSink)
		{
			// The sink can be set only once; a second call throws.
			if (_eventSink != null)
				throw new InvalidOperationException(Properties.Resources.ERR_SETEVENTSINK);
			_eventSink = eventSink;
		}

		#endregion

		#region Signup

		/// <summary>
		/// Validates the specified stream and adds it into the appropriate data sub-pipe.
		/// </summary>
		/// <param name="stream">The stream to add.</param>
		/// <param name="streamInfo">An data token to store with the stream.</param>
		/// <returns>The result of the signup request.</returns>
		public DataPipeSignupResult QueueAddSignup(AFAttribute stream, object streamInfo)
		{
			if (stream == null)
				throw new ArgumentNullException("stream");

			// A deleted attribute, or one whose template is deleted, is rejected with an error
			// result instead of an exception.
			if (stream.IsDeleted || stream.Template != null && stream.Template.IsDeleted)
			{
				return DataPipeSignupResult.WithError(new InvalidOperationException(AFSupport.FormatString(Resources.ERR_OBJECT_DELETED, stream.Name)));
			}

			Exception exception = AFDataPipe.ValidateNewSignUp(stream);
			if (exception != null)
			{
				return DataPipeSignupResult.WithError(exception);
			}

			// Only the first signed-up stream sets the PI System; later streams never replace it.
			_piSystem = _piSystem ?? stream.PISystem;

			DataPipeSignupResult signupResult;
			// A stream goes to the calculator when it accepts it; otherwise it goes to the direct
			// stream.
			if (!_calculatorTransform.TryQueueAddSignup(stream, streamInfo, out signupResult))
				signupResult = _directDataStream.QueueAddSignup(stream, streamInfo);

			// References are recorded even when the signup result carries an error, so later
			// configuration changes to the element or template can still reach this stream.
			AddStreamReferences(stream, signupResult);
			return signupResult;
		}

		private void AddStreamReferences(AFAttribute stream, DataPipeSignupResult result)
		{
			List<AFAttribute> referencedInputs;
			if (result.TryGetReferencedItems(out referencedInputs))
			{
				foreach (AFAttribute referencedInput in referencedInputs)
					AddAttributeMapping(stream, referencedInput);
				// The input list is stored so removal can undo exactly the mappings added here.
				_attributeToInputList[stream] = referencedInputs;
			}

			// The stream is always mapped to its own element and element template in addition to
			// any inputs, so changes to its own owner also trigger an update.
			AddAttributeMapping(stream, stream);
		}

		/// <summary>
		/// Track the element ID and TemplateId for an attribute. This way, when a change to the element or template comes in,
		/// we can notify this pipe so that it can update any inputs that depend on the element or template.
		/// </summary>
		private void AddAttributeMapping(AFAttribute stream, AFAttribute referencedInput)
		{
			if (referencedInput.Element != null)
				AddMapping(_referencedIdsToAttributeList, referencedInput.Element.ID, stream);

			if (referencedInput.Template != null && referencedInput.Template.ElementTemplate != null)
				AddMapping(_referencedIdsToAttributeList, referencedInput.Template.ElementTemplate.ID, stream);
		}

		/// <summary>
		/// Track the element ID and TemplateId for an attribute. This way, when a change to the element or template comes in,
		/// we can notify this pipe so that it can update any inputs that depend on the element or template.
		/// </summary>
		private void RemoveAttributeMapping(AFAttribute stream, AFAttribute referencedInput)
		{
			if (referencedInput.Element != null)
				RemoveMapping(_referencedIdsToAttributeList, referencedInput.Element.ID, stream);

			if (referencedInput.Template != null && referencedInput.Template.ElementTemplate != null)
				RemoveMapping(_referencedIdsToAttributeList, referencedInput.Template.ElementTemplate.ID, stream);
		}

		/// <summary>
		/// Lists allow duplicates, so one stream may appear several times under the same ID when it
		/// and its inputs share an element or template; each add is matched by one remove.
		/// </summary>
		private static void AddMapping<TKey, TItem>(Dictionary<TKey, List<TItem>> map, TKey key, TItem item)
		{
			List<TItem> items;
			if (!map.TryGetValue(key, out items))
			{
				items = new List<TItem>(4);
				map[key] = items;
			}
			items.Add(item);
		}
		private static void RemoveMapping<TKey, TItem>(Dictionary<TKey, List<TItem>> map, TKey key, TItem item)
		{
			List<TItem> items;
			// Removes a single occurrence and drops the key once its list is empty, so the lookup
			// holds no empty lists.
			if (map.TryGetValue(key, out items) && items.Remove(item) && items.Count == 0)
				map.Remove(key);
		}

		/// <summary>
		/// Adds data streams to the syncronous adapters and readies the pipe for data retrieval.
		/// </summary>
		/// <remarks>
		/// Before a pipe is useable any sub pipes with queued signups must be activated.
		/// Synchronous pipes become useable immediately uppon error free added signup.
		/// Asynchronous pipes become usable after this method is exectuted.
		/// This method should be called any time add signups are queued.
		/// </remarks>
		/// <returns>Always <c>-1</c>; event counts are reported through the update timers.</returns>
		public int ProcessAddSignups(bool getInitialEvents)
		{
			// Note:
			//   AF configuration changes that require resubscribing to a stream are processed in:
			//     ProcessUpdates
			//

			using (AFDataPipeContext.UpdateTimer updateTimer = _dataPipeContext.DefineUpdateTimer(SR.DataPipeStats_DirectSource))
				updateTimer.EventCount = _sourceDataPipe.ProcessAddSignups(getInitialEvents);

			using (AFDataPipeContext.UpdateTimer updateTimer = _dataPipeContext.DefineUpdateTimer(SR.DataPipeStats_Calculations))
				updateTimer.EventCount = _calculatorTransform.ProcessAddSignups(getInitialEvents);

			// Calculations can queue removals of their synchronous input sub-pipes while adding
			// signups; those are committed on the source pipe here and the flag reset so they are
			// not committed twice.
			if (_calculatorTransform.HasQueuedRemoveSignups)
			{
				_sourceDataPipe.ProcessRemoveSignups();
				_calculatorTransform.HasQueuedRemoveSignups = false;
			}

			// Event counts are recorded on the update timers above instead of being returned.
			return -1;
		}

		#endregion

		#region Unsubscribe

		/// <summary>
		/// Removes a stream from the data pipe.
		/// </summary>
		/// <param name="stream">The stream to remove.</param>
		/// <param name="routingToken">The pipe specific stream information provided when the stream was added.</param>
		/// <returns>A sub-pipe specific token that should be used when commiting the unsubscribe queue.</returns>
		public object QueueRemoveSignup(AFAttribute stream, object routingToken)
		{
			object subroutingToken;
			if (!_calculatorTransform.TryQueueRemoveSignup(stream, routingToken, out subroutingToken))
				subroutingToken = _directDataStream.QueueRemoveSignup(stream, routingToken);

			// References are removed after the sub-pipe removal is queued, using the input list
			// stored at signup.
			RemoveStreamReferences(stream);

			return subroutingToken;
		}

		private void RemoveStreamReferences(AFAttribute stream)
		{
			List<AFAttribute> inputs;
			if (_attributeToInputList.TryGetValue(stream, out inputs))
			{
				foreach (AFAttribute input in inputs)
					RemoveAttributeMapping(stream, input);

				// The input list is forgotten together with its mappings so a later signup starts
				// fresh.
				_attributeToInputList.Remove(stream);
			}

			// Mirrors the self mapping added at signup.
			RemoveAttributeMapping(stream, stream);
		}

		/// <summary>
		/// Processes the queued remove signups and stops value retrieval for any streams not referenced elsewhere.
		/// </summary>
		public void ProcessRemoveSignups()
		{
			using (_dataPipeContext.DefineUpdateTimer(SR.DataPipeStats_DirectSource))
				_sourceDataPipe.ProcessRemoveSignups();
		}

		#endregion

		#region Misc

		/// <summary>
		/// Returns the metadata associated with the specified stream.
		/// </summary>
		/// <param name="stream">The stream you are trying to identify additional metadata with.</param>
		/// <param name="routingToken">The pipe specific stream information provided when the stream was added.</param>
		/// <param name="streamInfo">The additional stream information token stored in the pipe.</param>
		/// <returns><c>True</c> if the stream is found; otherwise <c>False</c></returns>
		public bool TryGetMetadataForStream(AFAttribute stream, object routingToken, out object streamInfo)
		{
			return _calculatorTransform.TryGetMetadataForStream(stream, routingToken, out streamInfo)
				|| _directDataStream.TryGetMetadataForStream(stream, routingToken, out streamInfo);
		}

		/// <summary>
		/// Updates the metadata for the specified stream.
		/// </summary>
		/// <param name="stream">The stream you are trying to update additional metadata for.</param>
		/// <param name="routingToken">The pipe specific stream information provided when the stream was added.</param>
		/// <param name="streamInfo">The new stream information token 'this' pipe  will use.</param>
		public void SetMetadataForStream(AFAttribute stream, object routingToken, object streamInfo)
		{
			if (!_calculatorTransform.TrySetMetadataForStream(stream, routingToken, streamInfo))
				_directDataStream.SetMetadataForStream(stream, routingToken, streamInfo);
		}

		#endregion

		#region Update

		/// <summary>
		/// Iteratively processes the calculations in the data pipe and pulls data from any configured data sources to output to the event sink.
		/// </summary>
		/// <param name="hasMoreEvents"><c>True</c> if data is waiting for output to the data pipe; otherwise <c>False</c>.</param>
		/// <returns>The number of events retrieved; otherwise <c>-1</c> for models that defer event counting to the event sinks.</returns>
		public int GetEvents(out bool hasMoreEvents)
		{
			// The calculator's time is set before any source events are pulled so this pass
			// evaluates against one query time.
			_calculatorTransform.CurrentTime = _dataPipeContext.GetQueryTime();

			using (AFDataPipeContext.UpdateTimer updateTimer = _dataPipeContext.DefineUpdateTimer(SR.DataPipeStats_DirectSource))
			{
				int eventCount = _sourceDataPipe.GetEvents(out hasMoreEvents);
				updateTimer.EventCount = eventCount;
			}

			using (AFDataPipeContext.UpdateTimer updateTimer = _dataPipeContext.DefineUpdateTimer(SR.DataPipeStats_Calculations))
			{
				// Remove calculation for sources which no longer have a subscription;
				// Will still have calculation values queued.
				int eventCount = _calculatorTransform.FlushCalculationBuffer();
				updateTimer.EventCount = eventCount;
				// if this was a calculation with inputs that were synchronous basic attributes
				// that sub-pipe will be queued to be removed at the end of the calculation.  We
				// will want to remove the subscription from that attribute at this time to stop it's local cache
				// from being updated.
				if (_calculatorTransform.HasQueuedRemoveSignups)
				{
					// Committing here stops the removed input attributes' local caches from being
					// updated further.
					_sourceDataPipe.ProcessRemoveSignups();
					_calculatorTransform.HasQueuedRemoveSignups = false;
				}
			}

			// Count processed events is not calculatable
			return -1;
		}

		/// <summary>
		/// Used to notify subpipes that certain events have happened to them or their parents. If you override this method
		/// you must call this method even if your decendent does not want to receive the event notification.
		/// </summary>
		public void OnOperationChanged()
		{
			_sourceDataPipe.OnOperationChanged();
		}

		#endregion

		#region IEventSink Members

		/// <summary>
		/// Simple Event sink method that relays a collection of events to the data pipe.
		/// </summary>
		void IAFEventSink<AFAttribute>.PublishEvent(AFDataPipeEvent dataEvent, object streamInfo)
		{
			// Events from both the direct stream and the calculator are relayed unchanged, since
			// both were given this object as their sink.
			_eventSink.PublishEvent(dataEvent, streamInfo);
		}

		/// <summary>
		/// Simple event sink method that reports additional stream metadata to the event sink.
		/// </summary>
		void IAFEventSink<AFAttribute>.ReportStreamInfo(AFAttribute stream, object streamInfo, bool isDirect, string relationship)
		{
			_eventSink.ReportStreamInfo(stream, streamInfo, isDirect, relationship);
		}

		/// <summary>
		/// Simple event sink method that reports errors that occured while setting up the streaming query.
		/// </summary>
		void IAFEventSink<AFAttribute>.ReportError(AFAttribute streamWithError, object streamInfo, Exception ex, bool isStreamRemoved)
		{
			if (isStreamRemoved)
			{
				// remove stream references if this is being removed
				RemoveStreamReferences(streamWithError);
			}
			_eventSink.ReportError(streamWithError, streamInfo, ex, isStreamRemoved);
		}

		/// <summary>
		/// Simple event sink method that reports PISystem level errors that occured while setting up the streaming query.
		/// </summary>
		void IAFEventSink<AFAttribute>.ReportPISystemError(PISystem errorSource, Exception ex)
		{
			_eventSink.ReportPISystemError(errorSource, ex);
		}

		/// <summary>
		/// Simple event sink method that reports PIServer level errors that occured while setting up the streaming query.
		/// </summary>
		void IAFEventSink<AFAttribute>.ReportPIServerError(PIServer errorSource, Exception ex)
		{
			_eventSink.ReportPIServerError(errorSource, ex);
		}

		#endregion

		#region IDispose Members

		public void Dispose()
		{
			using (_dataPipeContext.TraceRegion(out AFETWTraceBuffer trace))
			{
				if (trace != null)
				{
					trace.AppendFormat("Disposing");
					trace.Flush();
				}

				// Only the source pipe is disposed here.
				_sourceDataPipe.Dispose();
			}
		}

		#endregion
	}
}
