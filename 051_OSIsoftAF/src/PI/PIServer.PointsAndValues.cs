/*
 * Implements a PI Server's point and value operations: creating, updating and deleting points,
 * writing and range-replacing values, batch-loading annotations, and reading statistics, tuning
 * parameters and license entries, plus naming, event queuing, point-cache access and point-change
 * observers. Most remote calls share one pattern: write paths reject shared read-only mode,
 * AutoConnect opens the channel, a helper runs on Channel, and any exception goes through
 * PIException conversion. Value writers build an Events batch from AFValues, send it with
 * RemoteUpdateValues, and merge conversion errors with RPC errors into one AFErrors that stays
 * null when nothing failed. Lazily created members (buffer, point cache, observer map) are guarded
 * by locks, and capability checks cache their answers derived from ServerVersion.
 */
using OSIsoft.AF;
using OSIsoft.AF.Asset;
using OSIsoft.AF.Data;
using OSIsoft.AF.Diagnostics;
using OSIsoft.AF.Properties;
using OSIsoft.AF.Support;
using OSIsoft.AF.Time;
using OSIsoft.PI.Net;
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.Linq;
using System.Reflection;
using System.Threading;
using System.Threading.Tasks;
using System.Runtime.Serialization;
using System.Runtime.CompilerServices;

namespace OSIsoft.AF.PI
{
	/// <summary>
	/// Object representing a PI Server.
	/// </summary>
	public sealed partial class PIServer : AFObject, IAFNamedObject, IAFTimeSource, IAFChangedEvent, ISerializable, IPIPersist, IComparable<PIServer>, IEquatable<PIServer>, IBulkAnnotationSource
	{
		#region Create/Update/DeletePoints
		/// <summary>
		/// Converts each name's attribute map to stream attributes, sends all convertible
		/// definitions in one call through methodCreateOrUpdate, and wraps each returned stream in
		/// a PIPoint. The delegate lets create and update share this body. With
		/// throwOnPreprocessingError false, a definition that fails conversion is recorded under
		/// its name and left out of the RPC, so the others still go through.
		/// </summary>
		private AFListResults<string, PIPoint> CreateOrUpdatePIPoints(IDictionary<string, IDictionary<string, object>> definitions, CreateOrUpdatePIPointsDelegate<ClientChannel, IDictionary<string, IDictionary<StreamAttributeIdentifier, Object>>, StreamOperationStatus, StreamList> methodCreateOrUpdate, bool throwOnPreprocessingError = true)
		{
			if (definitions == null)
			{ throw new ArgumentNullException("definitions"); }

			VerifyNotInReadOnlyMode("CreateOrUpdatePIPoints");

			AutoConnect(true, false);
			AFListResults<string, PIPoint> results = new AFListResults<string, PIPoint>();
			try
			{
				StreamList streamList;

				// Keys are case-insensitive, so two definitions whose names differ only in case
				// make Add throw ArgumentException, which the catch below converts.
				IDictionary<string, IDictionary<StreamAttributeIdentifier, object>> analyzableDefinitions = new Dictionary<string, IDictionary<StreamAttributeIdentifier, object>>(definitions.Count, StringComparer.OrdinalIgnoreCase);
				StreamOperationStatus status;
				foreach (var definitionKVP in definitions)
				{
					AFErrors<string> preprocessingErrors;
					IDictionary<StreamAttributeIdentifier, object> mdaDefinition = PICommonPointAttributes.ConvertToStreamAttributes(this, definitionKVP.Value, out preprocessingErrors);
					if ((preprocessingErrors != null) && preprocessingErrors.HasErrors)
					{
						List<Exception> exceptions = new List<Exception>();
						foreach (Exception err in preprocessingErrors.Errors.Values)
						{
							exceptions.Add(err);
						}

						// For PIPoint.CreateOrUpdatePIPoints, the error should bubble up as an exception
						if (exceptions.Count > 0)
						{
							// A thrown AggregateException leaves through the outer catch, so it is
							// also passed through PIException conversion.
							if (throwOnPreprocessingError)
							{
								throw new AggregateException(exceptions);
							}
							else
							{
								results.AddError(definitionKVP.Key, new AggregateException(exceptions));
								//We don't want to simply continue here, we actually want to exclude this point from the RPC.
								//this can be done by omitting it from the dictionary argument to the RPC.
								continue;
							}
						}
					}
					analyzableDefinitions.Add(definitionKVP.Key, mdaDefinition);
				}

				// The returned StreamList is disposed once its streams are wrapped; status carries
				// per-stream failures that are copied into results.
				using (streamList = methodCreateOrUpdate(Channel, analyzableDefinitions, out status))
				{
					AFErrors<string>.AddStreamOperationStatusErrors(this, results, status);

					foreach (Stream mdapt in streamList.Values)
					{
						// Each returned stream is matched back to its definition by name with the
						// case-insensitive lookup; a stream with no match still becomes a point,
						// with a null definition.
						if (!analyzableDefinitions.TryGetValue(mdapt.Name, out IDictionary<StreamAttributeIdentifier, object> definition))
							definition = null;
						PIPoint point = new PIPoint(this, mdapt, definition);
						results.AddResult(point);
					}
				}
			}
			catch (Exception ex)
			{
				PIException.ConvertAndThrowException(this, ex);
				throw;
			}
			// Reached only when no exception escaped; the point cache, when enabled, is told about
			// the new points, and results carrying per-point errors are returned rather than
			// thrown.
			ReportNewPoints(results);
			return results;
		}
		#endregion

		#region DeletePIPoint(s)
		/// <summary>
		/// Deletes the PI point from the PI Server
		/// </summary>
		/// <exception cref="PIException">
		/// <paramref name="pointName"/> does not exist on the server.
		/// </exception>
		public void DeletePIPoint(string pointName)
		{
			VerifyNotInReadOnlyMode("DeletePIPoint");

			AutoConnect(true, false);
			try
			{
				// One remote call by name; a point that does not exist surfaces as the converted
				// exception.
				PIMDAHelper.StreamDeleteStream(Channel, pointName);
			}
			catch (Exception ex)
			{
				PIException.ConvertAndThrowException(this, ex);
				throw;
			}
		}

		/// <summary>
		/// Deletes the PI points from the PI Server.
		/// </summary>
		public AFErrors<string> DeletePIPoints(IEnumerable<string> pointNames)
		{
			VerifyNotInReadOnlyMode("DeletePIPoints");

			AutoConnect(true, false);
			AFErrors<string> errors = null;
			try
			{
				// Only a Partial status with warnings creates an error collection; in every other
				// non-throwing case the method returns null.
				StreamOperationStatus status = PIMDAHelper.DeleteStreams(Channel, pointNames);
				if ((status.Type == PIStatusType.Partial) && (status.Warnings.Count > 0))
				{
					if (errors == null)
						errors = new AFErrors<string>();
					AFErrors<string>.AddStreamOperationStatusErrors(this, errors, status);
				}
			}
			catch (Exception ex)
			{
				PIException.ConvertAndThrowException(this, ex);
				throw;
			}
			return errors;
		}
		#endregion

		#region GetPointAttributeNames
		/// <summary>
		/// Get a list of all point attributes supported by the PI server
		/// </summary>
		public ICollection<string> GetPointAttributeNames()
		{
			// LoadPointAttributes fills _pointAttributeNames; callers get a read-only wrapper, so
			// they cannot change the stored list.
			LoadPointAttributes();
			return _pointAttributeNames.AsReadOnly();
		}
		#endregion

		#region UpdateValues, UpdateValuesAsync
		/// <summary>
		/// Update or insert the values to the PI Server.
		/// </summary>
		public AFErrors<AFValue> UpdateValues(IList<AFValue> values, AFUpdateOption option)
		{
			// Uses the process-wide default buffer option from AFData.
			return UpdateValues(values, option, AFData.BufferOption);
		}

		/// <summary>
		/// Update or insert the values to the PI Server.
		/// </summary>
		public AFErrors<AFValue> UpdateValues(IList<AFValue> values, AFUpdateOption option, AFBufferOption bufferOption)
		{
			// A null or empty list returns null before the read-only check or any connection.
			if ((values == null) || (values.Count <= 0))
				return null;

			AFErrors<AFValue> errors = null;
			try
			{
				VerifyNotInReadOnlyMode("UpdateValues");

				Events mdaEvents;
				IList<AFValue> resultsForCount;
				// Conversion can already add errors for values it cannot convert; resultsForCount
				// holds the values that made it into mdaEvents and is passed with them to the RPC.
				using (mdaEvents = ConvertAFValuesToMDAEvents(values, option, ref errors, out resultsForCount, bufferOption))
				{
					AFErrors<AFValue> rpcError = RemoteUpdateValues(resultsForCount, mdaEvents, option, bufferOption);
					// Conversion and RPC errors are merged; errors stays null only when both are
					// null.
					if (errors != null)
						errors.Add(rpcError);
					else
						errors = rpcError;
				}
			}
			catch (Exception ex)
			{
				// Every failure, the read-only check included since it sits inside the try, is
				// reported through the returned errors for the values rather than thrown.
				ex = PIException.ConvertToException(this, ex);
				errors = LazyCollection.Get(ref errors);
				errors.AddPIServerErrorMissing(this, ex, values);
			}
			return errors;
		}

		/// <summary>
		/// Update or insert the values to the PI Server.
		/// </summary>
		public async Task<AFErrors<AFValue>> UpdateValuesAsync(IList<AFValue> values, AFUpdateOption option, CancellationToken cancellationToken = default(CancellationToken))
		{
			// ConfigureAwait(false) resumes without the caller's synchronization context.
			return await UpdateValuesAsync(values, option, AFData.BufferOption, cancellationToken).ConfigureAwait(false);
		}

		/// <summary>
		/// Update or insert the values to the PI Server.
		/// </summary>
		public async Task<AFErrors<AFValue>> UpdateValuesAsync(IList<AFValue> values, AFUpdateOption option, AFBufferOption bufferOption, CancellationToken cancellationToken = default(CancellationToken))
		{
			if (values == null || values.Count <= 0)
				return null;

			AFErrors<AFValue> errors = null;
			try
			{
				VerifyNotInReadOnlyMode("UpdateValuesAsync");

				Events mdaEvents;
				IList<AFValue> resultsForCount;
				using (mdaEvents = ConvertAFValuesToMDAEvents(values, option, ref errors, out resultsForCount, bufferOption))
				{
					AFErrors<AFValue> rpcError = await RemoteUpdateValuesAsync(resultsForCount, mdaEvents, option, bufferOption, cancellationToken).ConfigureAwait(false);
					if (errors != null)
					{
						errors.Add(rpcError);
					}
					else
					{
						errors = rpcError;
					}
				}
			}
			catch (OperationCanceledException)
			{
				// Cancellation is rethrown to the caller, unlike other failures, which become
				// entries in the returned errors.
				throw;
			}
			catch (Exception ex)
			{
				ex = PIException.ConvertToException(this, ex);
				errors = LazyCollection.Get(ref errors);
				errors.AddPIServerErrorMissing(this, ex, values);
			}
			return errors;
		}

		#endregion

		#region ReplaceValues

		/// <summary>
		/// Resets the values in PI by deleting the values in the provided time range and then writing new values.
		/// </summary>
		public AFErrors<AFValue> ReplaceValues(AFTimeRange timeRange, IList<AFValues> values)
		{
			return ReplaceValues(timeRange, values, AFData.BufferOption);
		}

		/// <summary>
		/// Resets the values in PI by deleting the values in the provided time range and then writing new values.
		/// </summary>
		public AFErrors<AFValue> ReplaceValues(AFTimeRange timeRange, IList<AFValues> values, AFBufferOption bufferOption)
		{
			// The argument trace is only built when ETW tracing is enabled at Informational level
			// for the Data keyword.
			if (AFETWTraceProvider.IsEnabled(AFETWTraceLevel.Informational, AFETWTraceKeywords.Data))
				AFETWTrace.Write(AFETWTrace.Append(AFETWTrace.Append(AFETWTrace.Append("PIServer.ReplaceValues", timeRange), values), bufferOption));

			if (values == null || values.Count <= 0)
				return null;

			//this is the relevant common code since it is very specific about unsupported remote pi data archives.  We don't want to call
			//the check or possibly get confusingly large number of errors on the pipoint.UpdateValues()
			CheckPIServerFeature(PIServerFeature.DeleteRange);

			// CheckPIServerFeature sits outside the try, so a server without DeleteRange throws
			// NotSupportedException instead of returning errors.
			AFErrors<AFValue> errors = null;
			try
			{
				VerifyNotInReadOnlyMode("ReplaceValues");

				Events mdaEvents;
				IList<AFValue> resultsForCount;
				using (mdaEvents = ConvertAFValuesToMDAEventsForRangeReplace(timeRange, values, ref errors, out resultsForCount, bufferOption))
				{

					// All-or-nothing: if any value failed conversion, nothing is sent; the other
					// values get an aborted-replace ArgumentException and the errors return at
					// once.
					if (errors != null)
					{
						errors.AddErrorsMissing(values.SelectMany(v => v), new ArgumentException(Resources.ERR_Aborted_Invalid_Values_ReplaceValues));
						return errors;
					}

					// No AFUpdateOption is passed; the events built for timeRange are sent as they
					// are.
					errors = RemoteUpdateValues(resultsForCount, mdaEvents, null, bufferOption);
				}
			}
			catch (Exception ex)
			{
				ex = PIException.ConvertToException(this, ex);
				errors = LazyCollection.Get(ref errors);
				// The nested AFValues lists are flattened so the server error can be attached to
				// individual values.
				errors.AddPIServerErrorMissing(this, ex, values.SelectMany(v => v).ToList());
			}
			return errors;
		}

		#endregion ReplaceValues

		#region GetAnnotations

		/// <summary>
		/// Get annotations for a collection of <see cref="AFValue"/> with <see cref="PIPoint"/>
		/// </summary>
		/// <param name="values">A collection of <see cref="AFValue"/>.</param>
		/// <returns>The annotations, one per value.</returns>
		public AFListResults<AFValue, object> GetAnnotations(IList<AFValue> values)
		{
			// Null and empty both throw ArgumentNullException, unlike UpdateValues, which returns
			// null for them.
			if (values == null || values.Count <= 0)
				throw new ArgumentNullException(nameof(values));

			// results keeps one entry per input value in input order, so later code can write
			// fetched annotations by position.
			var results = new AFListResults<AFValue, object>(values.Count);
			var valuesSent = new List<AFValue>();
			// resultIndexes[i], valuesSent[i] and events[i] describe the same value and grow
			// together. For three values where only index 1 needs fetching: events=[e1],
			// resultIndexes=[1], results=[a0, null, a2].
			var resultIndexes = new List<int>();
			var events = new List<OSIsoft.PI.Net.Event>();
			for (int i = 0; i < values.Count; i++)
			{
				OSIsoft.PI.Net.Event annotationEvent;
				var value = values[i];

				try
				{
					// Returns either an annotation already available, stored as the result
					// directly, or an Event that must be fetched from the server.
					var valueOrEvent = PIPoint.GetAnnotationLoadedOrEvent(value, value.PIPoint as PIPoint, this);

					if ((annotationEvent = valueOrEvent as OSIsoft.PI.Net.Event) != null)
					{
						valuesSent.Add(value);
						resultIndexes.Add(i);
						events.Add(annotationEvent);
						// A null placeholder keeps the position that the fetched annotation fills
						// later.
						results.AddResult(null);
						continue;
					}
					results.AddResult(valueOrEvent);
				}
				catch (Exception ex)
				{
					results.AddError(value, ex);
					// A null result is still added so positions stay aligned with the input list.
					results.AddResult(null);
				}
			}

			if (events.Count > 0)
			{
				try
				{
					AutoConnect(true, false);
					var eventAnnotations = PIMDAHelper.EventsGetAnnotation(Channel, events);
					// Results are paired with events by index, so a count mismatch marks every
					// sent value with one error instead of pairing them.
					if (eventAnnotations.Count != events.Count)
					{
						var ex = new InvalidOperationException(AFSupport.FormatString(Properties.Resources.ERR_PIAnnotations_EventCountMismatch, events.Count, eventAnnotations.Count));
						results.AddErrors(valuesSent, ex);
					}
					else
					{
						for (int i = 0; i < resultIndexes.Count; i++)
						{
							var value = valuesSent[i];
							var eventAnnotation = eventAnnotations[i];

							// Each returned item is either an Exception for that event or an
							// annotation payload.
							var ex = eventAnnotation as Exception;
							if (ex != null)
							{
								var exception = PIException.ConvertToException(this, ex);
								results.AddError(value, exception);
							}
							else
							{
								// NameTable payloads are turned into an AFAnnotations object; any
								// other payload is stored as returned.
								var nameTable = eventAnnotation as NameTable;
								if (nameTable != null)
									eventAnnotation = AFAnnotations.CreateAnnotations(this, nameTable);

								// update the proper position in the results
								results.Results[resultIndexes[i]] = eventAnnotation;

								// update any Handle shared with a Handle loading on another thread
								(value.AdditionalInfo as PIPoint.PIAnnotationHandle)?.UpdateLoadedAnnotation(eventAnnotation);

								// replace AFValue.AdditionalInfo with the PIAnnotations object
								value.AdditionalInfo = eventAnnotation;
							}
						}
					}
				}
				catch (Exception ex)
				{
					// A failure of the whole batch call is recorded only against the values that
					// were sent; values resolved locally keep their results.
					ex = PIException.ConvertToException(this, ex);
					results.AddPIServerError(this, ex, valuesSent);
				}
			}

			return results;
		}

		#endregion GetAnnotations

		#region Buffering

		/// <summary>
		/// Gets the status of the buffering queue.
		/// </summary>
		public PIBufferStatus GetBufferStatus()
		{
			// Reading PIBuffer creates the buffer on first use.
			return PIBuffer.GetStatus(this);
		}

		/// <summary>
		/// Double-checked creation: a candidate PIBuffer is built outside the lock and only the
		/// first one to reach the lock is stored, so all callers share one instance and a losing
		/// candidate is dropped. Event items gathered during creation are raised in finally, after
		/// SyncObject is released.
		/// </summary>
		internal PIBuffer PIBuffer
		{
			get
			{
				// This is a lazily created object. The PIServer connection will be created when the first buffer item is sent.
				var evtRaised = EventQueue.InitEventItems();
				try
				{
					if (_piBuffer == null)
					{
						var newPiBuffer = new PIBuffer(this);

						lock (SyncObject)
						{
							if (_piBuffer == null)
							{
								_piBuffer = newPiBuffer;
							}
						}
					}
					return _piBuffer;
				}
				finally
				{
					EventQueue.RaiseEventItems(evtRaised);
				}
			}
		}

		#endregion Buffering

		#region GetPointCount
		/// <summary>
		/// Gets quick approximate (server-side maintained) count of total points on the server.
		/// </summary>
		public long GetPointCount()
		{
			// The count is read under the key "Point Count" from the snapshot statistics;
			// Convert.ToInt64 turns null into 0 and parses a string using the current culture.
			var tag = GetSnapshotStatistics();
			object o = null;
			if (tag != null)
			{
				o = tag["Point Count"];
			}
			return Convert.ToInt64(o, System.Globalization.CultureInfo.CurrentCulture);
		}
		#endregion

		#region Statistics - non-public

		/// <summary>
		/// Gets Archive statistics
		/// </summary>
		internal IDictionary<string, Object> GetArchiveStatistics()
		{
			AutoConnect(true, false);
			// Case-insensitive keys; a statistic name repeated in the list makes Add throw, and
			// that exception is converted like any RPC failure.
			IDictionary<string, Object> statistics = new Dictionary<string, Object>(StringComparer.OrdinalIgnoreCase);

			try
			{

				IEnumerable<PIStatistic<ArchiveStatistic>> list = ArchiveStatistics.Get(this.Channel);

				foreach (var stat in list)
				{
					statistics.Add(stat.Name, stat.Value);
				}

			}
			catch (Exception ex)
			{
				PIException.ConvertAndThrowException(this, ex);
				throw;
			}
			return statistics;
		}

		/// <summary>
		/// Same pattern as GetArchiveStatistics for the snapshot statistics; GetPointCount reads
		/// its value from this map.
		/// </summary>
		internal IDictionary<string, Object> GetSnapshotStatistics()
		{
			AutoConnect(true, false);
			IDictionary<string, Object> statistics = new Dictionary<string, Object>(StringComparer.OrdinalIgnoreCase);

			try
			{
				var list = SnapshotStatistics.Get(this.Channel);

				foreach (var stat in list)
				{
					statistics.Add(stat.Name, stat.Value);
				}
			}
			catch (Exception ex)
			{
				PIException.ConvertAndThrowException(this, ex);
				throw;
			}

			return statistics;
		}

		/// <summary>
		/// PISubsystem is cast directly to the network layer's Subsystem, so the two enums must
		/// share numeric values; the call is given the channel's operation timeout.
		/// </summary>
		internal bool IsSubsystemAvailable(PISubsystem subsystem)
		{
			AutoConnect(true, false);

			try
			{
				var v = new Server(this.Channel);
				return v.Block((Subsystem)subsystem, this.Channel.OperationTimeout);
			}
			catch (Exception ex)
			{
				PIException.ConvertAndThrowException(this, ex);
				throw;
			}
		}

		/// <summary>
		/// get the server tuning parameters
		/// </summary>
		internal IDictionary<string, string> GetTuningParameters()
		{
			AutoConnect(true, false);
			IDictionary<string, string> tuningParameters = new Dictionary<string, string>(StringComparer.OrdinalIgnoreCase);

			try
			{
				var data = PITuningParameter.Get(this.Channel);
				{
					foreach (var item in data)
					{
						// Indexer assignment rather than Add, so a repeated name keeps its last
						// value instead of throwing.
						tuningParameters[item.Name] = item.Value;
					}
				}

			}
			catch (Exception ex)
			{
				PIException.ConvertAndThrowException(this, ex);
				throw;
			}
			return tuningParameters;
		}

		/// <summary>
		/// Flattens license entries into one map: each public instance property of each entry
		/// becomes a key prefixed by the entry's key, so entry key K and property P give "K.P". The
		/// property list is read by reflection once for all entries.
		/// </summary>
		internal IDictionary<string, Object> GetLicenseEntry()
		{
			AutoConnect(true, false);
			var result = new Dictionary<string, object>(StringComparer.OrdinalIgnoreCase);

			try
			{
				var licenseEntries = PILicense.GetEntries(this.Channel);
				var licenseProperties = typeof(PILicenseEntry).GetProperties(System.Reflection.BindingFlags.Public | System.Reflection.BindingFlags.Instance);
				foreach (var kvp in licenseEntries)
				{
					ProcessPILicenseObjectResult(kvp.Value, licenseProperties, result, kvp.Key);
				}

			}
			catch (Exception ex)
			{
				PIException.ConvertAndThrowException(this, ex);
				throw;
			}

			return result;
		}

		/// <summary>
		/// A null or empty prefix leaves keys as bare property names; a later write to the same key
		/// overwrites the earlier one.
		/// </summary>
		private static void ProcessPILicenseObjectResult(object instance, PropertyInfo[] propertyInfos, IDictionary<string, object> result, string prefix = null)
		{
			if (!String.IsNullOrEmpty(prefix))
				prefix += '.';

			foreach (var propertyInfo in propertyInfos)
			{
				var key = prefix + propertyInfo.Name;
				var value = propertyInfo.GetValue(instance, null);
				result[key] = value;
			}
		}

		#endregion

		#region GetClientRpcMetrics

		/// <summary>
		/// Get client-side RPC metrics
		/// </summary>
		public AFRpcMetric[] GetClientRpcMetrics()
		{
			AutoConnect(true, false);
			// Each recorded operation is turned into one AFRpcMetric by
			// OperationStatisticsFactory.
			return _channel.GetOperationStatistics(OperationStatisticsFactory).ToArray();
		}

		/// <summary>
		/// Folds the three outcome buckets into one metric by summing counts and elapsed
		/// milliseconds; the last argument is always 0. For example 5 successes taking 100 ms, 1
		/// warning taking 20 ms and 2 failures taking 30 ms give count 8 and 150 ms.
		/// </summary>
		private AFRpcMetric OperationStatisticsFactory(OperationContext operation, OperationMetric success, OperationMetric warning, OperationMetric failure)
		{
			return new AFRpcMetric(
				operation.Key,
				success.Count + warning.Count + failure.Count,
				success.Elapsed.TotalMilliseconds + warning.Elapsed.TotalMilliseconds + failure.Elapsed.TotalMilliseconds,
				0);
		}

		#endregion GetClientRpcMetrics

		#region Boilderplate code

		#region Naming

		/// <summary>
		/// A server not held in a PIServers collection skips name validation.
		/// </summary>
		protected override void ValidateNameInParentCollection(string newName)
		{
			if (ParentPIServersCollection != null)
			{
				ParentPIServersCollection.ValidateName(newName);
			}
		}

		/// <summary>
		/// Renaming only updates the parent collection's lookup; with no parent nothing happens
		/// here.
		/// </summary>
		protected override void ChangeItemName(string oldName, string newName, bool force, bool inLoad)
		{
			if (ParentPIServersCollection != null)
				ParentPIServersCollection.ChangeItemName(this, oldName, newName);
		}

		/// <summary>
		/// FriendlyName goes to the base class and a path relative to this server is "."; otherwise
		/// a server named S gives \\S for ShortName and \\PIServers[S] for other encodings.
		/// </summary>
		internal override String FullPathName(AFEncodeType encodeType, AFObject relativeTo, bool inLoad, bool checkInverseRelativity, Stack<AFObject> recurseList)
		{
			if (encodeType == AFEncodeType.FriendlyName)
				return base.FullPathName(encodeType, relativeTo, inLoad, checkInverseRelativity, recurseList);

			if (relativeTo == this)
				return ".";

			string encodedName = EncodeName(encodeType, inLoad);

			if (encodeType == AFEncodeType.ShortName)
				return AFSupport.FormatString("{0}{1}", "\\\\", encodedName);
			else
				return InvariantCultureFormat("{0}{1}]", "\\\\PIServers[", encodedName);
		}
		#endregion

		#region Events

		internal AFEventQueue EventQueue { get; private set; }
		internal bool EventsEnabled
		{
			[DebuggerStepThrough]get { return EventQueue.EventsEnabled; }
			[DebuggerStepThrough]set { EventQueue.EventsEnabled = value; }
		}

		#region Connect changed

		public event EventHandler ConnectChanged;

		#endregion

		#region Changed

		/// <summary>
		/// Backing field for Changed; the accessors add ETW tracing when event tracing is on, and
		/// the Add methods below check it to skip queuing when nobody listens.
		/// </summary>
		private event EventHandler<AFChangedEventArgs> _changed;
		public event EventHandler<AFChangedEventArgs> Changed
		{
			[DebuggerStepThrough]
			add
			{
				_changed += value;
				if (AFETWTrace.IsEventsEnabled)
					AFETWTrace.WriteAddEventHandler(NonTranslatable.ETW_CHANGED_EVENT, this, _changed, value);
			}
			[DebuggerStepThrough]
			remove
			{
				_changed -= value;
				if (AFETWTrace.IsEventsEnabled)
					AFETWTrace.WriteRemoveEventHandler(NonTranslatable.ETW_CHANGED_EVENT, this, _changed, value);
			}
		}

		#endregion

		#region Adding/Raising events

		internal void AddConnectFailed(PIConnectionException ex, bool allowAutoPrompt)
		{
			// Connect-failed events are queued on the parent collection, not this server, and only
			// when that collection has them enabled.
			if (EventsEnabled && ParentPIServersCollection != null && ParentPIServersCollection.IsConnectFailedEventsEnabled)
			{
				var connectFailedArgs = new PIConnectFailedEventArgs(this, ex, allowAutoPrompt);
				EventQueue.AddEvent(ParentPIServersCollection, connectFailedArgs);
			}
		}

		internal void AddConnectChanged()
		{
			// Nothing is queued when events are disabled or no ConnectChanged handler is attached.
			if (!EventsEnabled) return;

			EventHandler connectionChanged = ConnectChanged;
			if (connectionChanged != null)
			{
				EventQueue.AddEvent(this, null);
			}
		}

		internal override void AddChangedEvent(AFChangeAction action)
		{
			if (!EventsEnabled) return;
			if (_changed != null)
			{
				AFChangedEventArgs changedEventArgs = new AFChangedEventArgs(action);
				EventQueue.AddEvent(this, changedEventArgs);
			}
		}

		internal override void AddSubObjectChangedEvent(AFChangeAction action, AFIdentity identity, Guid id, Guid parentID, bool setDirty = false)
		{
			if (!EventsEnabled) return;
			if (_changed == null) return;
			// A parent ID equal to this server's own ID is sent as Guid.Empty.
			if (parentID == this.ID) parentID = Guid.Empty;
			AFChangedEventArgs changedEventArgs = new AFChangedEventArgs(action, identity, id, parentID);
			EventQueue.AddEvent(this, changedEventArgs);
		}

		internal void RaiseConnectChanged(AFETWTraceBuffer buffer)
		{
			// The delegate is copied to a local before the null check, so a handler removed on
			// another thread between check and call cannot cause a null invocation.
			EventHandler connectChanged = ConnectChanged;
			if (connectChanged != null)
			{
				if (buffer != null)
					AFETWTrace.WriteEvents(buffer, NonTranslatable.ETW_CONNECTCHANGED_EVENT, connectChanged.GetInvocationList());
				connectChanged(this, EventArgs.Empty);
			}
		}

		internal void RaiseChanged(AFETWTraceBuffer buffer, AFChangedEventArgs e)
		{
			EventHandler<AFChangedEventArgs> changed = _changed;
			if (changed != null)
			{
				if (buffer != null)
					AFETWTrace.WriteEvents(buffer, NonTranslatable.ETW_CHANGED_EVENT, changed.GetInvocationList());
				changed(this, e);
			}
		}

		#endregion

		#endregion

		#region Point Cache Access / Observable

		internal PointCache PointCache { get { return GetPointCacheIfEnabled(); } }

		internal void ReportNewPoint(PIPoint piPoint)
		{
			var points = GetPointCacheIfEnabled();
			// The null-conditional call makes reporting a no-op when caching is disabled or the
			// cache is still being built.
			points?.ObserveNewPoint(piPoint);
		}
		internal void ReportNewPoints(IList<PIPoint> piPoints)
		{
			var points = GetPointCacheIfEnabled();
			points?.ObserveNewPoints(piPoints);
		}

		/// <summary>
		/// Lock is reentrant for its owning thread, so _isPointCacheInitializing makes a nested
		/// call made during PointCache construction return null instead of building a second cache;
		/// other threads wait on the lock.
		/// </summary>
		private PointCache GetPointCacheIfEnabled()
		{
			// points cache is lazy created only when caching is enabled to save load time.
			if (_pointCache == null && OSIsoft.AF.PI.PointCache.IsEnabled)
			{
				lock (SyncObject)
				{
					if (_isPointCacheInitializing)
						return null;

					try
					{
						_isPointCacheInitializing = true;
						if (_pointCache == null)
						{
							_pointCache = new PointCache(this);
						}
					}
					finally
					{
						_isPointCacheInitializing = false;
					}
				}
			}
			return _pointCache;
		}

		#region Observable

		/// <summary>
		/// Holds _pointChangesObserverLock while calling OnNext and sets _isPointChangesInProgress,
		/// so an observer that subscribes or unsubscribes from inside its callback gets
		/// InvalidOperationException instead of changing the map mid-loop. Observers whose weak
		/// target was collected are skipped, not removed.
		/// </summary>
		internal void OnPointChanges(IList<PIPointChangeInfo> changes)
		{
			lock (_pointChangesObserverLock)
			{
				try
				{
					_isPointChangesInProgress = true;

					if (_pointChangesObservers != null)
					{
						foreach (var kvp in _pointChangesObservers)
						{
							if (kvp.Value.TryGetTarget(out IObserver<ServerPointChanges> changesObserver) && changesObserver != null)
							{
								changesObserver.OnNext(new ServerPointChanges(this, changes));
							}
						}
					}
				}
				finally
				{
					_isPointChangesInProgress = false;
				}
			}
		}

		/// <summary>
		/// Same locking and in-progress guard as OnPointChanges, delivering the exception to each
		/// live observer.
		/// </summary>
		internal void OnPointChangesError(Exception exception)
		{
			lock (_pointChangesObserverLock)
			{
				try
				{
					_isPointChangesInProgress = true;

					if (_pointChangesObservers != null)
					{
						foreach (var kvp in _pointChangesObservers)
						{
							if (kvp.Value.TryGetTarget(out IObserver<ServerPointChanges> changesObserver) && changesObserver != null)
							{
								changesObserver.OnError(exception);
							}
						}
					}
				}
				finally
				{
					_isPointChangesInProgress = false;
				}
			}
		}

		/// <summary>
		/// Observers are held through WeakReference, so subscribing does not keep an observer
		/// alive; the returned Unsubscriber is the map key for this subscription.
		/// </summary>
		internal IDisposable Subscribe(IObserver<ServerPointChanges> changesObserver)
		{
			if (changesObserver == null)
				throw new ArgumentNullException(nameof(changesObserver));

			Unsubscriber unsubscriber = new Unsubscriber(this);

			lock (_pointChangesObserverLock)
			{
				if (_isPointChangesInProgress)
					throw new InvalidOperationException(Resources.ERR_SubscriptionsCannotBeModifiedWhileChangesAreProcessed);

				// Creates the observer map on first subscription.
				LazyCollection.Get(ref _pointChangesObservers);
				_pointChangesObservers[unsubscriber] = new System.WeakReference<IObserver<ServerPointChanges>>(changesObserver);
			}
			return unsubscriber;
		}

		private void Unsubscribe(Unsubscriber unsubscriber)
		{
			lock (_pointChangesObserverLock)
			{
				if (_isPointChangesInProgress)
					throw new InvalidOperationException(Resources.ERR_SubscriptionsCannotBeModifiedWhileChangesAreProcessed);

				_pointChangesObservers.Remove(unsubscriber);
			}
		}

		#endregion Observable

		#endregion

		/// <summary>
		/// A shared server provider is read-only: write paths call this first and get
		/// InvalidOperationException naming the operation.
		/// </summary>
		internal void VerifyNotInReadOnlyMode(string operationName)
		{
			if (ServerProvider.IsShared)
				throw new InvalidOperationException(AFSupport.FormatString(Resources.ERR_OperationNotPermittedInSharedMode, operationName));
		}

		internal static Guid ConvertToServerID(string key)
		{
			Guid id;
			PIServer.TryConvertToServerID(key, out id);
			return id;
		}

		/// <summary>
		/// Both flags are computed together from ServerVersion on the first call of either kind and
		/// reused afterwards; new Version throws if ServerVersion is not a parsable version string.
		/// </summary>
		internal bool SupportsBulkRPC(bool isSummariesCall = false)
		{
			if (!isSummariesCall && _supportsBulkRPC.HasValue)
				return _supportsBulkRPC.Value;
			if (isSummariesCall && _supportsBulkRPCSummaries.HasValue)
				return _supportsBulkRPCSummaries.Value;

			Version ver = new Version(this.ServerVersion);
			_supportsBulkRPC = ver >= MIN_BULK_RPC_VERSION;
			_supportsBulkRPCSummaries = ver >= MIN_BULK_RPC_VERSION_SUMMARIES;

			return isSummariesCall ? _supportsBulkRPCSummaries.Value : _supportsBulkRPC.Value;
		}

		/// <summary>
		/// Cached after the first comparison of ServerVersion against MIN_PARALLEL_RPC.
		/// </summary>
		internal bool SupportsParallelRPC()
		{
			if (_supportsParallelRPC.HasValue)
				return _supportsParallelRPC.Value;

			_supportsParallelRPC = new Version(this.ServerVersion) >= MIN_PARALLEL_RPC;
			return _supportsParallelRPC.Value;
		}

		/// <summary>
		/// Cached after the first comparison of ServerVersion against MIN_FUTURE_VERSION.
		/// </summary>
		internal bool SupportsFuture()
		{
			if (_supportsFuture.HasValue)
				return _supportsFuture.Value;

			_supportsFuture = new Version(this.ServerVersion) >= MIN_FUTURE_VERSION;
			return _supportsFuture.Value;
		}

		/// <summary>
		/// Turns an unsupported feature into NotSupportedException naming the feature and the
		/// server.
		/// </summary>
		internal void CheckPIServerFeature(PIServerFeature feature)
		{
			if (!Supports(feature))
			{
				throw new NotSupportedException(AFSupport.FormatString(Resources.ERR_PIServerFeature_NOT_SUPPORTED, feature, FriendlyName(true, false)));
			}
		}

		internal string ConnectionKey { get; private set; }

		#endregion
	}
}
