using System;
using System.Reflection;
using System.Collections.Generic;
using OSIsoft.AF.Asset;
using OSIsoft.AF.PI;
using OSIsoft.AF.Time;

using OSIsoft.AF.Support;

using RR = OSIsoft.AF.Properties.NonTranslatable;

namespace OSIsoft.AF.Data
{
	/// <summary>
	/// Provides an interface to return current values for an unknown set of subscribed attributes.
	/// Creates a synchronous GetValue for an unknown set of attributes. The set of values is maintained until subscribes are added or removed.
	/// Changes to values of each subscribed attribute are returned through a <see cref="AFDataPipeEventType.ValueModified">AFDataPipeEvent.ValueModified</see> call when querying for updates.
	/// Deleted attributes are returned through a <see cref="AFDataPipeEventType.Removed">AFDataPipeEvent.Removed</see> call when querying for updates.
	/// Attributes whose values could not be retrieved are returned through a <see cref="AFDataPipeEventType.Exception">AFDataPipeEvent.Exception</see> call.
	/// </summary>
	public sealed class AFDataPipe : IDisposable, IAFUnSubscribe
	{
		/// <summary>
		/// Routing argument for every upstream call made from this class. A null filter makes the
		/// aggregator's DumpStreams walk every event source.
		/// </summary>
		internal const object NoRoutingInfo = null;
        
        private readonly AFDataPipeContext _dataPipeContext;
        private readonly AFDataPipeCalculator _upstreamPipe;
        private readonly ListResultsEventSink<AFAttribute> _resultsEventSink;
 
        /// <summary>
        /// BeginOperation returns this, and a using block disposes it. CurrentOperation then goes
        /// back to None, and the upstream pipes are told, even when the operation body throws.
        /// </summary>
        private struct OperationScope : IDisposable
        {
            private readonly AFDataPipe _pipe;

            public OperationScope(AFDataPipe pipe)
            {
                _pipe = pipe;
            }

            void IDisposable.Dispose()
            {
                _pipe.EndOperation();
            }
        }

		/// <summary>
		/// Creates a new instance of AFDataPipe.
		/// </summary>
		public AFDataPipe()
		{
			// The context must exist before the calculator, which takes it in its constructor.
			_dataPipeContext = new AFDataPipeContext();
			// Matches the documented default of EventHorizonMode.
			_dataPipeContext.EventHorizonMode = AFEventHorizonMode.TimeOffset;
			
			_upstreamPipe = new AFDataPipeCalculator(_dataPipeContext);
			_resultsEventSink = new ListResultsEventSink<AFAttribute>(this);
			// Every collector opened later (errors, results or stream info) is opened on this
			// sink, so the calculator must report into it.
			_upstreamPipe.SetEventSink(_resultsEventSink);

            _disposed = false;
		}

		/// <summary>
		/// Begins supplying data pipe events for the specified attributes.
		/// </summary>
		/// <param name="attributes">The list of attributes to signup.</param>
		/// <returns>The set of errors resulting from the call.</returns>
		public AFErrors<AFAttribute> AddSignups(IList<AFAttribute> attributes)
		{
			if(_disposed) throw new ObjectDisposedException(this.GetType().Name);

			if(attributes == null)
				throw new ArgumentNullException(nameof(attributes));

			// Every member that changes or reads the pipe locks this same private calculator
			// instance. Signup changes, event reads and disposal therefore run one at a time.
			lock(_upstreamPipe)
			{
				// The operation scope is opened before the collector, so nested using blocks close
				// the collector first and reset the operation last.
				using(BeginOperation(DataPipeOperation.Add))
				using(_resultsEventSink.NewErrorsCollector())
				{
					_dataPipeContext.LockSignupConfiguration();

					// AddSignups queries the backing server for the current time
					_dataPipeContext.UpdateQueryTime();
					
					foreach(AFAttribute attribute in attributes)
					{
					    // Null entries are skipped without adding an error.
					    if (attribute == null) continue;

						// Reference count rule: a stream with no stored metadata counts as one
						// signup, and a stored int is the count once it reaches two or more.
						// Example: adding the same attribute three times leaves null, then 2, then
						// 3.
						var oldRefCount = _upstreamPipe.TryGetMetadataForStream(attribute, NoRoutingInfo, out object obj);
						if(oldRefCount)
						{
						    var refCount = obj == null ? 1 : (int)obj;
						    refCount += 1;
							_upstreamPipe.SetMetadataForStream(attribute, NoRoutingInfo, refCount);
							// A repeat signup only raises the count. It is not queued again and
							// produces no new data.
							continue;
						}

						// Queue failures are recorded per attribute, so the remaining attributes
						// are still processed.
						if(_upstreamPipe.QueueAddSignup(attribute, NoRoutingInfo).TryGetError(out Exception addError))
						{
						    _resultsEventSink.AddError(attribute, addError);
						}
					}

					// The change in TotalEventsProcessed across ProcessAddSignups is the count
					// handed to the statistics. Work done while queuing above is not counted.
					var errorCountStart = _resultsEventSink.TotalEventsProcessed;

					_upstreamPipe.ProcessAddSignups(false);

					var errorCountEnd = _resultsEventSink.TotalEventsProcessed;

					this._lastDataPipeStatistics = _dataPipeContext.ResetDataPipeStatistics(RR.DataPipeStats_AddSubscriptions, (int)(errorCountEnd - errorCountStart));

					// Errors from queuing and from processing share this one collector.
					return _resultsEventSink.ErrorsOrDefault;
				}
			}
		}

		/// <summary>
		/// Begin supplying data pipe events for the specified elements.
		/// </summary>
		/// <param name="attributes">The list of attributes to signup.</param>
		/// <returns>The original value for each successfully added signup.</returns>
		/// <remarks>
		/// If the time value for the attributes are in the future, 
		/// then the value is the initial value corresponding to <see cref="AFAttribute.GetValue()"/>.
		/// </remarks>
		public AFListResults<AFAttribute, AFDataPipeEvent> AddSignupsWithInitEvents(IList<AFAttribute> attributes)
		{
			if(_disposed) throw new ObjectDisposedException(this.GetType().Name);

			if(attributes == null)
				throw new ArgumentNullException(nameof(attributes));

			lock(_upstreamPipe)
			{
				var AddEventList = new AFListResults<AFAttribute, AFDataPipeEvent>();

				using(BeginOperation(DataPipeOperation.Add))
				using(_resultsEventSink.NewResultsCollector(AddEventList))
				{
					_dataPipeContext.LockSignupConfiguration();

					// AddSignups queries the backing server for the current time
					_dataPipeContext.UpdateQueryTime();

					AFAttributeList addedAttributes = null;
					foreach(AFAttribute attribute in attributes)
					{
					    if (attribute == null) continue;

						// Same reference count rule as AddSignups: null metadata stands for one
						// signup.
						var oldRefCount = _upstreamPipe.TryGetMetadataForStream(attribute, NoRoutingInfo, out object obj);
						if(oldRefCount)
						{
						    var refCount = obj == null ? 1 : (int)obj;
						    refCount += 1;
							_upstreamPipe.SetMetadataForStream(attribute, NoRoutingInfo, refCount);
							// Only attributes that were already signed up land here. Their count
							// rises but nothing new is queued, so their initial values are read
							// below.
							if(addedAttributes == null) addedAttributes = new AFAttributeList();
							addedAttributes.Add(attribute);
						}
						else
						{
							if(_upstreamPipe.QueueAddSignup(attribute, NoRoutingInfo).TryGetError(out Exception reason))
							{
							    _resultsEventSink.AddError(attribute, reason);
							}
						}
					}

					// With true, ProcessAddSignups also produces initial values for newly queued
					// signups, which arrive through the results collector into AddEventList.
					var errorCountStart = _resultsEventSink.TotalEventsProcessed;

					// If included a subscribe + initial value
					_upstreamPipe.ProcessAddSignups(true);

					var errorCountEnd = _resultsEventSink.TotalEventsProcessed;

					this._lastDataPipeStatistics = _dataPipeContext.ResetDataPipeStatistics(RR.DataPipeStats_AddSubscriptions, (int)(errorCountEnd - errorCountStart));

					if(addedAttributes != null) {
						IList<AFValue> initialValues;
						
						if(_dataPipeContext.IsEndOfStreamPipe)
						{
							AFAttributeList attsWithInputs = null;
							// Aliases addedAttributes until the first attribute whose inputs must
							// be read. From then on it is a separate list that holds only the
							// other attributes.
							AFAttributeList attsToCreatureInitValues = addedAttributes;

							var anyIncludingInputs = false;
							for(var i = 0; i < addedAttributes.Count; i++)
							{
								var attribute = addedAttributes[i];

								AFAttributeList inputAttributes = null;
								AFDataReference attributeDataReference = attribute.DataReference;
								if(attributeDataReference != null)
									inputAttributes = attributeDataReference.GetInputs(NoRoutingInfo);

								if(inputAttributes != null && inputAttributes.Count > 0) {
									// An attribute that has inputs but does not support future
									// data gets its value from GetValue instead of EndOfStream.
									if(!attribute.IsSupportedDataMethod(AFDataMethods.Future)) {
										// If attribute does not support future but has inputs, the endOfStream value will be based on the inputs
										if(attsWithInputs == null) {
											anyIncludingInputs = true;
											attsWithInputs = new AFAttributeList();
											attsToCreatureInitValues = new AFAttributeList();
											// Copies the attributes before index i, none of which
											// needed input reads, because the alias can no longer
											// be used.
											for(var j = 0; j < i; j++) {
												attsToCreatureInitValues.Add(addedAttributes[j]);
											}
										}
										attsWithInputs.Add(attribute);
									} else if(anyIncludingInputs) {
										attsToCreatureInitValues.Add(attribute);
									}
								} else if(anyIncludingInputs) {
									attsToCreatureInitValues.Add(attribute);
								}
							}

							if(anyIncludingInputs) {
								// Result order differs from addedAttributes: values for attributes
								// read with GetValue come first, then the rest. Example: for A, B
								// (with inputs), C the values come back as B, A, C.
								var valuesWithInput = attsWithInputs.GetValue();
								var simpleValues = GetEndOfStreamValuesForList(attsToCreatureInitValues);
								valuesWithInput.AddRange(simpleValues);
								initialValues = valuesWithInput;
							} else {
								initialValues = GetEndOfStreamValuesForList(addedAttributes);
							}
						}
						else
							initialValues = GetInitialValuesForList(addedAttributes, _dataPipeContext);
						
						// Each value becomes an Add event next to those produced by
						// ProcessAddSignups(true).
						foreach(AFValue value in initialValues)
						{
							AFDataPipeEvent dataPipeEvent = new AFDataPipeEvent(AFDataPipeAction.Add, value);
							AddEventList.AddResult(dataPipeEvent);
						}
					}

					return AddEventList;
				}
			}
		}

        /// <summary>
        /// Stop supplying data pipe events for the specified attributes.
        /// </summary>
        /// <param name="attributes">The list of attributes to remove.</param>
        /// <returns>The set of errors resulting from the call.</returns>
        public AFErrors<AFAttribute> RemoveSignups(IList<AFAttribute> attributes)
		{
			if(_disposed) throw new ObjectDisposedException(this.GetType().Name);

			if(attributes == null)
				throw new ArgumentNullException(nameof(attributes));

			lock(_upstreamPipe)
			{
				using(BeginOperation(DataPipeOperation.Remove))
				using(_resultsEventSink.NewErrorsCollector())
				{
					foreach(AFAttribute attribute in attributes)
					{
						// Mirrors the add count. Null metadata means this is the last signup, so
						// the stream is queued for removal. Otherwise the count drops, and a count
						// of 1 is stored back as null. Example: 3 becomes 2, then 2 becomes null,
						// then the stream is removed.
						if(_upstreamPipe.TryGetMetadataForStream(attribute, NoRoutingInfo, out object obj))
						{
						    if (obj == null)
						    {
						        try
						        {
						            _upstreamPipe.QueueRemoveSignup(attribute, NoRoutingInfo);
						        }
						        catch (Exception ex)
						        {
						            // A removal failure is recorded for this attribute only, and
						            // the loop continues.
						            _resultsEventSink.AddError(attribute, ex);
						        }

						        continue;
						    }

						    var refCount = (int) obj;
						    refCount -= 1;
						    if (refCount == 1)
						        _upstreamPipe.SetMetadataForStream(attribute, NoRoutingInfo, null);
						    else
						        _upstreamPipe.SetMetadataForStream(attribute, NoRoutingInfo, refCount);
						}
						else
						{
						    // Removing an attribute that is not signed up is reported as an error,
						    // not ignored.
						    _resultsEventSink.AddError(attribute, new InvalidOperationException(AFSupport.FormatString(Properties.Resources.ERR_OBJECT_NOTFOUND, AFIdentity.Attribute, attribute.Name)));
						}
					}

					var errorCountStart = _resultsEventSink.TotalEventsProcessed;

					_upstreamPipe.ProcessRemoveSignups();

					var errorCountEnd = _resultsEventSink.TotalEventsProcessed;

					this._lastDataPipeStatistics = _dataPipeContext.ResetDataPipeStatistics(RR.DataPipeStats_RemoveSubscriptions, (int)(errorCountEnd - errorCountStart));

					return _resultsEventSink.ErrorsOrDefault;
				}
			}
		}

		/// <summary>
		/// Returns the related attributes (complements GetSignups()). 
		/// </summary>
		/// <param name="changes">Changes</param>
		/// <returns>KeyValuePairs containing the AFChangeInfo and its list (possibly empty) of related Attributes.</returns>
		public IEnumerable <KeyValuePair<AFChangeInfo, IEnumerable<AFAttribute>>> GetRelatedAttributes(IEnumerable<AFChangeInfo> changes) {
			lock(_upstreamPipe) {
				return _upstreamPipe.GetRelatedAttributes(changes, null);
			}  
		}
		
		internal IDictionary<Guid, IEnumerable<AFAttribute>> ReflectedGetReferencedItemToAttributes()
		{
			lock(_upstreamPipe) {
				return _upstreamPipe.DumpReferenceLookup();
			}
		}
        
		/// <summary>
		/// In the context of a subscription using an observer pattern (<see cref="Subscribe"/> and from <see cref="AFChangeInfo.RequestUpdates"/>),
		/// requests the process for observing the pending changes yields a token that can then be passed with a call to
		/// <see cref="ProcessAppliedChanges"/> to apply the changes. 
		/// </summary>
		/// <param name="pendingChanges">Non-empty list of the changes that are yet to be applied.</param>
		/// <returns>Token (possibly empty) for calling <see cref="ProcessAppliedChanges"/>. Additional outcomes may be signalled asynchronously through an observer (e.g., exceptions, values that arose from refreshes, removals due to other changes in the element's attribute set).</returns>
		public AFDataPipeUpdateToken ObservePendingChanges(IEnumerable<AFChangeInfo> pendingChanges)
		{
			lock(_upstreamPipe) {

				return _upstreamPipe.ObserveChanges(pendingChanges);
			}
		}

		/// <summary>
		/// In the context of a subscription using an observer pattern (<see cref="Subscribe"/> and from <see cref="AFChangeInfo.RequestUpdates"/>),
		/// continues a previously requested process for applying pending changes to a specified set of attributes.
		/// Additional events may be signalled asynchonously through an observer, for such states as removed, no permission, exceptions, etc.
		/// </summary>
		/// <param name="dataPipeChangeToken">Token resulting from a call to <see cref="ObservePendingChanges"/>.</param>
		/// <returns>Results related to each attribute whose change computation was applied successfully to the pipeline. 
		/// If the token is empty of handling needed, null is returned.
		/// This does not imply a list of those attributes whose values are final, since further state-changing
		/// events may still be signalled asynchonously through an observer, for such states as removed, no permission, exceptions, etc.
		/// </returns>
		public AFKeyedResults<AFAttribute, AFDataPipeUpdateAction> ProcessAppliedChanges(AFDataPipeUpdateToken dataPipeChangeToken)
		{
			if(dataPipeChangeToken == null)
				throw new ArgumentNullException(nameof(dataPipeChangeToken));
			// An empty token returns null without taking the lock or opening an operation.
			if(dataPipeChangeToken.IsEmpty)
				return null;

			lock(_upstreamPipe)
			{
				var keyResults = new AFKeyedResults<AFAttribute, AFDataPipeUpdateAction>();
				using(BeginOperation(DataPipeOperation.Update))
				using(_resultsEventSink.NewErrorsCollector(keyResults))
				{
					var result = _upstreamPipe.ProcessUpdates(dataPipeChangeToken);
					foreach(AFDataPipeUpdateResult.UpdatedItem updated in result.UpdatedItems)
					{
						keyResults.AddResult(updated.Stream, AFDataPipeUpdateAction.Updated);
					}
					// A removed item is reported twice under the same key: once as a Removed
					// result and once as an error.
					foreach(AFDataPipeUpdateResult.RemovedItem removed in result.RemovedItemsWithErrors)
					{
						keyResults.AddResult(removed.Stream, AFDataPipeUpdateAction.Removed);
						keyResults.AddError(removed.Stream, removed.Error);
					}

					_upstreamPipe.ProcessAddSignups(false); // It is possible that signups were added without data (e.g., an attribute with TimeRule's set as TimeRules.TryDirectAccess that initally failed).
				}

				return keyResults;
			}
		}

		/// <summary>
		/// Returns information about updates to values of subscribed attributes.
		/// </summary>
		/// <returns>Collection of the updated results.</returns>
		/// <remarks>1) A synchronous use case for updating received values.
		/// <para/>2) Query the backing servers for updated information as the server time moved forward.
		/// <para/>3) Adds the values to be returned at current time or snapshot time.
		/// If no values were updated no AFDataPipeEvent will be in the results.</remarks>
		public AFListResults<AFAttribute, AFDataPipeEvent> GetUpdateEvents()
		{
            // Discards the more-events flag. Callers that need to know whether to call again
            // should use the overload.
            return GetUpdateEvents(out _);
		}

		/// <summary>
		/// Returns information about updates to values of subscribed attributes. Provides information if there are more events pending in the pipe.
		/// </summary>
		/// <returns>Collection of the updated results.</returns>
		/// <remarks>2) Query the backing servers for updated information as the server time moved forward.
		/// <para/>3) Adds the values to be returned at current time or snapshot time.
		/// If no values were updated no AFDataPipeEvent will be in the results.
		/// </remarks>
		public AFListResults<AFAttribute, AFDataPipeEvent> GetUpdateEvents(out bool hasMoreEvents)
		{
			hasMoreEvents = false;
			if(_disposed) throw new ObjectDisposedException(this.GetType().Name);

			lock(_upstreamPipe)
			{
				// Pull mode and observer mode exclude each other. Once an observer is subscribed
				// this method refuses to run, and GetObserverEvents checks the opposite.
				if(_resultsEventSink.HasObserver) throw new InvalidOperationException(Properties.Resources.ERR_Has_IObserver);

				var results = new AFListResults<AFAttribute, AFDataPipeEvent>();
				using(BeginOperation(DataPipeOperation.GetData))
				using(_resultsEventSink.NewResultsCollector(results))
				{
					// GetSignups queries the backing server for the current time
					_dataPipeContext.UpdateQueryTime();

					// GetEvents pushes each event into the results collector. hasMoreEvents
					// reports whether more events remain for a later call.
					_upstreamPipe.GetEvents(out hasMoreEvents);
						
					// Statistics here count returned results. The observer path counts the change
					// in TotalEventsProcessed instead.
					this._lastDataPipeStatistics = _dataPipeContext.ResetDataPipeStatistics(RR.DataPipeStats_GetEvents, results.Count);

					return results;
				}
			}
		}

		/// <summary>
		/// Creates a subscription to the observer AFDataPipeEvent.
		/// This method adds an observer to return results.
		/// The observer is both subscribed and unsubscribed with the AFDataPipe.
		/// Data processing will occur when calls are made to AddSignups and GetObserverEvents.
		/// The following observer events are returned for each subscribed attribute:
		/// ValueModified: all events that have occured for the attribute.
		/// Removed: if an attribute has been deleted from AF.
		/// Error: attributes whose values could not be retrieved.
		/// </summary>
		/// <param name="observer">The subscription to use for the observer.</param>
		/// <returns>An object that can be disposed to unsubscribe the underlying observer.</returns>
		public IDisposable Subscribe(IObserver<AFDataPipeEvent> observer)
		{
			if(_disposed) throw new ObjectDisposedException(this.GetType().Name);

			lock(_upstreamPipe)
			{
				// The sink was created with this pipe, which implements IAFUnSubscribe. Disposing
				// the returned object is documented to unsubscribe the observer.
				return _resultsEventSink.Subscribe(observer);
			}
		}

		/// <summary>
		/// Calls OnNext for each subscribed observer to AFDataPipeEvent
		/// with behaviors identical to those of <see cref="GetUpdateEvents()"/>
		/// and returns any captured errors.
		/// </summary>
		/// <returns>An AFErrors collection of all captured errors.</returns>
		public AFErrors<AFAttribute> GetObserverEvents()
		{
            return GetObserverEvents(out _);
		}

		/// <summary>
		/// Calls OnNext for each subscribed observer to AFDataPipeEvent
		/// with behaviors identical to those of <see cref="GetUpdateEvents(out Boolean)"/>
		/// and returns any captured errors.
		/// </summary>
		/// <param name="hasMoreEvents">Are there more events to be retrieved from the data pipe.</param>
		/// <returns>An AFErrors collection of all captured errors.</returns>
		public AFErrors<AFAttribute> GetObserverEvents(out bool hasMoreEvents)
		{
			hasMoreEvents = false;
			if(_disposed) throw new ObjectDisposedException(this.GetType().Name);

			lock(_upstreamPipe)
			{
				if(!_resultsEventSink.HasObserver)
					throw new InvalidOperationException(Properties.Resources.ERR_NO_IObserver);

				using(BeginOperation(DataPipeOperation.GetData))
				using(_resultsEventSink.NewErrorsCollector())
				{
					// GetSignups queries the backing server for the current time
					_dataPipeContext.UpdateQueryTime();
						
					var errorCountStart = _resultsEventSink.TotalEventsProcessed;

					_upstreamPipe.GetEvents(out hasMoreEvents);

					var errorCountEnd = _resultsEventSink.TotalEventsProcessed;

					this._lastDataPipeStatistics = _dataPipeContext.ResetDataPipeStatistics(RR.DataPipeStats_GetEvents, (int)(errorCountEnd - errorCountStart));

					return _resultsEventSink.ErrorsOrDefault;
				}
			}
		}

		/// <summary>
		/// Gets the list of subscribed attributes that were directly added by the caller of this AFDataPipe.
		/// </summary>
		public IList<AFAttribute> GetSignups()
		{
			if(_disposed) throw new ObjectDisposedException(this.GetType().Name);

			lock(_upstreamPipe)
			{
			    var results = new List<AFAttribute>();
				// The callback runs once per stream while DumpStreams walks the pipes. Streams
				// that are not direct are left out.
				using (_resultsEventSink.NewStreamInfoCollector((stream, streamInfo, isDirect, relationship) => {
				    if (isDirect) {
				        results.Add(stream);
				    }
				})) {
					_upstreamPipe.DumpStreams(NoRoutingInfo);
				}
				return results;
			  }
		}
		
		/// <summary>
		/// Gets the list of subscribed attributes that for a specific PIServer.
		/// </summary>
		public IList<AFAttribute> GetSignupsByPIServer(PIServer server)
		{
			if(_disposed) throw new ObjectDisposedException(this.GetType().Name);
			if(server == null) throw new ArgumentNullException(nameof(server));

			lock(_upstreamPipe)
			{
                var results = new List<AFAttribute>();
                // Related attributes go through a set so each appears once. They are appended
                // after all direct signups.
                var relatedItems = new HashSet<AFAttribute>();
				using (_resultsEventSink.NewStreamInfoCollector((stream, streamInfo, isDirect, relationship) => {
				    if (isDirect) {
				        results.Add(stream);
				    }
				    else {
					    if (streamInfo is AFAttribute attribute) {
						    relatedItems.Add(attribute);	
					    }
				    }
				})) {
					// A PIServer filter is not an AFPlugIn, so the aggregator passes it to every
					// event source to apply.
					_upstreamPipe.DumpStreams(server);
				}
				foreach(var att in relatedItems)
				{
					results.Add(att);
				}
				return results;
			  }
		}

		/// <summary>
		/// Returns the list of PI Data Archive (PIServer class) for which there is a data pipe 
		/// defined to retrieve data.
		/// </summary>
		public IList<PIServer> PIServers
		{
			get 
			{
				if(_disposed) throw new ObjectDisposedException(this.GetType().Name);

				lock(_upstreamPipe)
				{
					var pipe = _upstreamPipe;
					return pipe == null ? new List<PIServer>() : pipe.PIServers; 
				}
			}
		}

		/// <summary>
		/// Gets or sets the event horizon that will be used in generating the initial value when subscribing with AddSignupsWithInitEvents.
		/// Defaults to System.TimeSpan.Zero.
		/// </summary>
		public TimeSpan EventHorizonOffset
		{
			get { return _dataPipeContext.EventHorizonOffset; }
			set
			{
				lock(_upstreamPipe)
				{
					_dataPipeContext.EventHorizonOffset = value;
				}
			}
		}

		/// <summary>
		/// Gets or sets the event horizon mode that will be used in generating the initial value when subscribing with AddSignupsWithInitEvents.
		/// Defaults to <see cref="AFEventHorizonMode.TimeOffset"/>.
		/// </summary>
		public AFEventHorizonMode EventHorizonMode
		{
			get { return _dataPipeContext.EventHorizonMode; }
			set
			{
				lock(_upstreamPipe)
				{
					_dataPipeContext.EventHorizonMode = value;
				}
			}
		}

		/// <summary>
		/// Gets or sets whether data pipe connection will be made when a COMException indicates unavailable PI connection or security information. Default to False.
		/// </summary>
		public Boolean IsSuspendedSignupEnabled
		{
			get { return _dataPipeContext.IsSuspendedSignupEnabled; }
			set
			{
				lock(_upstreamPipe)
				{
					_dataPipeContext.IsSuspendedSignupEnabled = value;
				}
			}
		}

		/// <summary>
		/// Get statistics of the last operation using the data pipe
		/// </summary>
		public AFDataPipeStatistics DataPipeStatistics => this._lastDataPipeStatistics;

		/// <summary>
		/// Validate the attribute used to create a new signup commer.
		/// </summary>
		/// <param name="attribute">Attribute being subscribed to.</param>
		/// <returns>Error if created, null otherwise.</returns>
		internal static Exception ValidateNewSignUp(AFAttribute attribute)
		{
			// Any exception from the checks is returned rather than thrown, so callers can record
			// it against the attribute and carry on.
			try
			{
				attribute.CheckReadDataPermission();

				if(attribute.DataReference != null)
				{
					// DR supports datapipe.
					AFData.CheckDataMethodSupport(attribute, AFDataMethods.DataPipe);
				}
				else
				{
					// Only static attributes can be without a DR.
					var element = attribute.Element as AFElement;
					// Without a data reference the attribute must belong to an AFElement;
					// otherwise a NotSupportedException is returned.
					if(element == null) return new NotSupportedException(OSIsoft.AF.Properties.Resources.ERR_INVALID_TYPE_FOR_DATAPIPE);
				}
			}
			catch (Exception ex)
			{
				return ex;
			}

			return null;
		}

		/// <summary>
		/// Shared by all pipes, so every access goes through _drReflectedLock.
		/// </summary>
		private static Dictionary<AFPlugIn, MethodInfo> _drReflectedMethod = new Dictionary<AFPlugIn, MethodInfo>();
        private static Object _drReflectedLock = new Object();
		
		internal static MethodInfo GetDRCreatePipeMethod(AFPlugIn key) {
			MethodInfo drMethod = null;

			lock (_drReflectedLock) {
				if (!_drReflectedMethod.TryGetValue(key, out drMethod)) {
					// A null result is cached too. A plug-in type without a public static
					// CreateDataPipe is reflected on only once, and every later lookup returns
					// null.
					drMethod = key.GetPlugInType().GetMethod("CreateDataPipe", BindingFlags.Static | BindingFlags.Public);
					_drReflectedMethod.Add(key, drMethod);
				}
			}
			return drMethod;
		}

		internal static IList<AFValue> GetInitialValuesForList(AFAttributeList attlist, AFDataPipeContext dataPipeContext)
		{
			if(dataPipeContext.IsEndOfStreamPipe)
				return attlist.Data.EndOfStream();

			// For each attribute, this picks the later of the value at the horizon and the first
			// recorded value at or after the horizon. Example: a horizon value at 10:00 and a
			// recorded event at 10:05 give the 10:05 event. A recorded event at or before 10:00, a
			// missing value, a no-data state or an error value keeps the horizon value.
			if(dataPipeContext.EventHorizonMode == AFEventHorizonMode.TimeOffsetWithOutsideEvent)
			{
				AFTime queryTime = dataPipeContext.GetQueryEventHorizon();
				AFValues insideValue;
				if(dataPipeContext.IsEventHorizonOffset)
					insideValue = attlist.GetValue(queryTime);
				else
					insideValue = attlist.GetValue();

				// Get the recorded value at or after the query time (so it is consistent across the list)
				IList<AFValue> outsideValue = attlist.Data.RecordedValue(queryTime, AFRetrievalMode.AtOrAfter);
				List<AFValue> combinedValues = new List<AFValue>(attlist.Count);
				// Relies on outsideValue and insideValue each holding one entry per attribute, in
				// the order of attlist.
				for(var i = 0; i < attlist.Count; i++)
				{
					AFValue outside = outsideValue[i];
					if(outside == null || outside.IsNoDataState || outside.ValueType == typeof(Exception) ||
						outside.Timestamp <= insideValue[i].Timestamp )
						combinedValues.Add(insideValue[i]);
					else
						combinedValues.Add(outside);
				}

				return combinedValues;
			}

			if(dataPipeContext.IsEventHorizonOffset)
			{
				AFTime queryTime = dataPipeContext.GetQueryEventHorizon();
				return attlist.GetValue(queryTime);
			}
			return attlist.GetValue();
		}


		private static IList<AFValue> GetEndOfStreamValuesForList(AFAttributeList attlist)
		{
			return attlist.Data.EndOfStream();
		}

		#region Implementation Details

		private AFDataPipe.OperationScope BeginOperation(DataPipeOperation operation)
		{
			// Upstream pipes are notified of every change, including the reset to None at the end.
			_dataPipeContext.CurrentOperation = operation;
			_upstreamPipe.OnOperationChanged();
			return new AFDataPipe.OperationScope(this);
		}

		private void EndOperation()
		{
			_dataPipeContext.CurrentOperation = DataPipeOperation.None;
			_upstreamPipe.OnOperationChanged();
		}
		#endregion

		#region IDisposible Members

        private Boolean _disposed;
		private AFDataPipeStatistics _lastDataPipeStatistics = AFDataPipeStatistics.Empty;
		
		/// <summary>
		/// Releases all the resources used by this instance. 
		/// An application should call Dispose whenever the resources allocated to this instance between later calls to <see cref="AddSignups"/>, <see cref="AddSignupsWithInitEvents"/>.
		/// <para>After calling Dispose, the GC is directed not to call a Finalize destructor on this instance.</para>
		/// </summary>
		public void Dispose()
		{
            // Already disposed: returns without taking the lock.
            if(_disposed) return;
			
			lock(_upstreamPipe)
			{
				Dispose(true);
			}
			GC.SuppressFinalize(this);
		}

		/// <summary>
		/// Destructor is provided, some data pipe (e.g. PI point) has sufficient amount of instance data which should be disposed.
		/// </summary>
		~AFDataPipe()
		{
			// The finalizer passes false, so only the flag is set. The calculator and sink are not
			// touched, since they may already have been finalized.
			Dispose(false);
		}

		private void Dispose(bool disposing)
		{
			if (!this._disposed)
			{
				try
				{
					if (disposing)
					{
						// The calculator is disposed before observers are dropped and the sink is
						// disposed.
						_upstreamPipe.Dispose();
						_resultsEventSink.RemoveAllObservers();
						_resultsEventSink.Dispose();
					}
				}
				finally
				{
					// Set in finally, so the instance counts as disposed even if releasing a
					// member throws. Public members then raise ObjectDisposedException.
					this._disposed = true;
				}
			}
		}

		void IAFUnSubscribe.Unsubscribe(IObserver<AFDataPipeEvent> observer)
		{
			// After disposal the sink has already dropped every observer, so there is nothing left
			// to unsubscribe.
			if(this._disposed) return;
			
			lock(_upstreamPipe) 
			{
				_resultsEventSink.Unsubscribe(observer);
			}
		}

		#endregion
	}
}
