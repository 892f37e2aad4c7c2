using System;
using System.Collections.Generic;
using System.Linq;
using System.Runtime.CompilerServices;
using System.Threading;
using System.Threading.Tasks;
using OSIsoft.AF.Asset;
using OSIsoft.AF.Data;
using OSIsoft.AF.UnitsOfMeasure;
using OSIsoft.AF.Time;
using OSIsoft.AF.Data.Query;
using OSIsoft.AF.EventFrame;
using OSIsoft.AF.Diagnostics;

namespace OSIsoft.AF.Data
{
	/// <summary>
	/// Provides access to time-series data for a particular attribute. All read methods support asynchronous calls;
	/// simple asynchronous methods are available and the method name is suffixed by "Async".
	/// </summary>
	/// <remarks>
	/// All read methods support asynchronous calls; simple asynchronous methods are available and the method name is suffixed by "Async".
	/// </remarks>
	/// <seealso cref="AFDataMethods"/>
	/// <seealso cref="AFValue"/>
	/// <seealso cref="AFValues"/>
	public class AFData
	{
		#region Data Buffering
		internal static readonly AFSummaryTypes[] ExposedSummaryTypes = AFSummaryTypesHelper.GetIndividualSummaries(AFSummaryTypes.All).ToArray();

		/// <summary>
		/// Gets or sets the default buffering option for the server connections.
		/// </summary>
		public static AFBufferOption BufferOption
		{
			get { return AFGlobalSettings.DataBufferOption; }
			set { AFGlobalSettings.DataBufferOption = value; }
		}

		private static bool _checkSecurityBeforeBuffering = false;
		internal static bool CheckSecurityBeforeBuffering
		{
			get { return _checkSecurityBeforeBuffering; }
			set { _checkSecurityBeforeBuffering = value; }
		}

		#endregion

		#region Constructors

		internal AFData(AFAttribute attribute)
		{
			AFObject.CheckNullOrDeleted("attribute", attribute);

			this.Attribute = attribute;
			_inputProvider = AFDataProvider.Query;
		}

		internal AFData(AFDataCache manager, AFAttribute attribute, AFDataCacheUpdateOption updateOption)
		{
			AFObject.CheckNullOrDeleted("attribute", attribute);

			this.Attribute = attribute;
			_timeseriesCache = new AFTimeSeriesCache(manager, updateOption);
			CacheMode mode;
			// could do this typecast directly but then this code would fail if the options ever changed
			if (updateOption == AFDataCacheUpdateOption.DataPipe)
			{
				mode = CacheMode.DataPipe;
			}
			else if (updateOption == AFDataCacheUpdateOption.Manual)
			{
				mode = CacheMode.Manual;
			}
			else if (updateOption == AFDataCacheUpdateOption.ManualRange)
			{ 
				mode = CacheMode.ManualRange;
			}
			else
			{
				throw new ArgumentException(AFSupport.FormatString(Properties.Resources.ERR_UNKNOWN_UPDATE_OPTION, updateOption));
			}
			_cacheMode = mode;
			_inputProvider = AFDataProvider.Query;
		}

		internal AFData(AFAttribute attribute, AFDataProvider inputProvider)
		{
			AFObject.CheckNullOrDeleted("attribute", attribute);

			this.Attribute = attribute;
			_inputProvider = inputProvider;
		}

		#endregion

		#region Read cache

		/// <summary>
		/// Gets all values that have been cached locally.
		/// </summary>
		/// <remarks>
		/// <b>This method applies to repository items only.</b>
		/// </remarks>
		/// <returns>Cached values in time-increasing order.</returns>
		/// <exception cref="InvalidOperationException">The attribute's value has not been cached.</exception>
		public AFValues GetAllCachedValues()
		{
			if (this.CacheEnabled)
			{
				AFValues values = _timeseriesCache.GetAllCachedEvents();
				values.SetAttribute(this.Attribute, false);
				return values;
			}
			else
			{
				throw new InvalidOperationException(Properties.Resources.ERR_AFDATA_NOTCACHED);
			}
		}

		/// <summary>
		/// Gets the start time of the currently cached interval.
		/// </summary>
		/// <remarks>
		/// <b>This method applies to repository items only.</b>
		/// </remarks>
		/// <exception cref="InvalidOperationException">The attribute's value has not been cached.</exception>
		public AFTime CacheStartTime
		{
			get
			{
				if (this.CacheEnabled)
					return _timeseriesCache.cacheStartTime;
				else
					throw new InvalidOperationException(Properties.Resources.ERR_AFDATA_NOTCACHED);
			}
		}

		/// <summary>
		/// Gets the number of events currently cached.
		/// </summary>
		/// <remarks>
		/// <b>This method applies to repository items only.</b>
		/// </remarks>
		/// <exception cref="InvalidOperationException">The attribute's value has not been cached.</exception>
		public int EventsCached
		{
			get
			{
				if (this.CacheEnabled)
					return _timeseriesCache.CacheEventCount;
				else
					throw new InvalidOperationException(Properties.Resources.ERR_AFDATA_NOTCACHED);
			}
		}

		/// <summary>
		/// Gets whether the attribute's value is cached.
		/// </summary>
		public bool CacheEnabled
		{
			get { return (_cacheMode != CacheMode.NotCached); }
		}
		#endregion

		#region Read operations

		internal void UpdateInputProvider(AFDataProvider inputProvider)
		{
			if (inputProvider == null)
				throw new ArgumentNullException(nameof(inputProvider));
			_inputProvider = inputProvider;
		}

		/// <summary>
		/// Disables caching.
		/// </summary>
		internal int DisableCache()
		{
			_cacheMode = CacheMode.NotCached;
			// The cache is purged even though the mode is already off.
			return _timeseriesCache.ClearCache(); // purge anyway
		}

		/// <summary>
		/// Clear the cached values.
		/// </summary>
		/// <returns>The number of values that were cached.</returns>
		internal int ClearCache()
		{
			return _timeseriesCache.ClearCache();
		}

		internal AFDataCacheUpdateOption CacheUpdateOption
		{
			get
			{
				switch (_cacheMode)
				{
					case CacheMode.DataPipe:
						return AFDataCacheUpdateOption.DataPipe;
					case CacheMode.Manual:
						return AFDataCacheUpdateOption.Manual;
					case CacheMode.ManualRange:
						return AFDataCacheUpdateOption.ManualRange;
					default:
						throw new ArgumentException(AFSupport.FormatString(Properties.Resources.ERR_UNKNOWN_CACHE_MODE, _cacheMode));
				}
			}
		}

		internal bool IsUpdatedByDataPipe
		{
			get { return (_cacheMode == CacheMode.DataPipe); }
		}

		internal bool IsCachePopulatedBySource
		{
			get { return (_cacheMode == CacheMode.Manual); }
		}

		internal void UpdateCache(AFDataPipeEvent newEvent, AFTime minTime, int minEventCount, int maxEventCount)
		{
			if (this.CacheEnabled)
			{
				_timeseriesCache.UpdateData(newEvent, minTime, minEventCount, maxEventCount);
			}
		}

		internal void UpdateCache(AFValue invalue, AFUpdateOption updateOption)
		{
			if (this.CacheEnabled)
			{
				AFValue value = new AFValue(invalue);
				value.Attribute = this.Attribute;
				_timeseriesCache.UpdateData(value, updateOption, false);
			}
		}

		internal void InitializeCache(IList<AFValue> initValues)
		{
			if (this.CacheEnabled)
			{
				_timeseriesCache.InitializeCache(initValues);
			}
		}

		internal void TrimCache(AFTime minTime, int minEventCount, int maxEventCount)
		{
			if (this.CacheEnabled)
			{
				_timeseriesCache.TrimCache(minTime, minEventCount, maxEventCount);
			}
		}

		/// <summary>
		/// Remove all events after (exclusive of) a time from the cache.
		/// </summary>
		/// <param name="trimToTime"> Remove all events after this time.</param>
		internal void TrimCacheToTime(AFTime trimToTime)
		{
			if (this.CacheEnabled)
			{
				_timeseriesCache.TrimCacheToTime(trimToTime);
			}
		}

		internal void TrimCacheToCountFromTime(AFTime minTime, int eventsBeforeMinTime)
		{
			if (this.CacheEnabled)
			{
				_timeseriesCache.TrimCacheToCountFromTime(minTime, eventsBeforeMinTime);
			}
		}

		#region Local cache query

		internal bool TryGetInterpolatedValueFromCache(AFTime requestedTime, out AFValue result)
		{
			if (this.CacheEnabled)
			{
				return _timeseriesCache.TryInterpolateValue(this.Attribute, requestedTime, out result);
			}

			result = null;
			return false;
		}

		internal bool TryGetRecordedValueFromCache(AFTime requestedTime, AFRetrievalMode mode, out AFValue result)
		{
			CheckDataMethodSupport(Attribute, AFDataMethods.RecordedValue);

			if (this.CacheEnabled)
			{
				return _timeseriesCache.TryGetCachedValue(Attribute, requestedTime, mode, out result);
			}
			result = null;
			return false;
		}

		internal bool TryGetRecordedValuesAtTimesFromCache(IList<AFTime> requestedTimes, AFRetrievalMode mode, out AFValues result)
		{
			CheckDataMethodSupport(Attribute, AFDataMethods.RecordedValuesAtTimes);

			if (this.CacheEnabled)
			{
				QueryRangeResult queryResult = _timeseriesCache.TryGetCachedValues(Attribute, requestedTimes, mode, IsCachePopulatedBySource, out result);
				if (queryResult != QueryRangeResult.Miss)
				{
					if (queryResult == QueryRangeResult.Hit)
					{
						result.SetAttribute(Attribute, false);
					}
					else  //Incomplete
					{
						// An incomplete hit means the cache covers only the later part of the
						// times. The first (requested - cached) times are read from the source and
						// the cached values are appended. Example: 10 times with 4 cached means
						// the first 6 are queried.
						List<AFTime> remainderTimes = requestedTimes.Take(requestedTimes.Count - result.Count).ToList();
						AFValues remainingResult = RecordedValuesAtTimesEvaluate<AFValues>(AFDataCaller<AFValues>.Sync, remainderTimes, mode, null, _inputProvider);

						// merge results together
						foreach (AFValue val in result)
							remainingResult.Add(val);
						result = remainingResult;
					}
					return true;
				}
			}
			result = null;
			return false;
		}

		/// <remarks>
		/// The (requestedRange.StartTime .. requestedRange.EndTime) is not normalized here. The search is in the same direction as the request range.
		/// </remarks>
		internal bool TryGetRecordedValuesFromCache(AFTimeRange requestedRange, AFBoundaryType boundaryType, bool includeNoDataMarkersForSummaries, out AFValues result, bool reverseResultForBackwardRequestRange = true)
		{
			if (this.CacheEnabled)
			{
				bool isRequestBackward = false;
				// The cache is searched in ascending order. A backward request is swapped here and
				// the result is reversed before returning.
				if (requestedRange.StartTime > requestedRange.EndTime)
				{
					requestedRange = new AFTimeRange(requestedRange.EndTime, requestedRange.StartTime);
					isRequestBackward = true;
				}

				QueryRangeResult queryResult = _timeseriesCache.TryGetCachedValues(Attribute, requestedRange, boundaryType, includeNoDataMarkersForSummaries, IsCachePopulatedBySource, out result);
				if (queryResult != QueryRangeResult.Miss)
				{
					if (queryResult == QueryRangeResult.Hit)
					{
						result.SetAttribute(Attribute, false);
					}
					else //Incomplete
					{
						// TrimCache doesn't remove the events @ the first cached timestamp. Here we want to remove an cached events that are not older than the first cached timestamp since we don't want to have dup entries.
						// Later we want to add both cache result and new query result. So we need to keep the solid start point (firstCachedValue)

						AFBoundaryType storageBoundaryType = (boundaryType == AFBoundaryType.Inside) ? AFBoundaryType.Inside : AFBoundaryType.Outside;
						// The first cached event is the merge point. Source values must be
						// strictly earlier than it, so that no event is reported twice.
						AFTime firstCacheTimestamp = result[0].Timestamp;
						// The source is queried only up to the earlier of the request end and the
						// first cached time.
						AFTime endTime = (requestedRange.EndTime < firstCacheTimestamp) ? requestedRange.EndTime : firstCacheTimestamp;

						AFValues remainingResult = RecordedValuesInternal<AFValues>(AFDataCaller<AFValues>.Sync, new AFTimeRange(requestedRange.StartTime, endTime), storageBoundaryType, null, null, false, _inputProvider, 0);

						// merge results together
						AFValues allResults = new AFValues(result.Count + remainingResult.Count);
						allResults.SetAttribute(Attribute, false);
						//Using fisrtCacheTimestamp as solid point instead of cacheRange.EndTime since cacheRange.EndTime is not an exact event in cache (could be unfiltered)
						allResults.AddRange(remainingResult.Where(v => v.Timestamp < firstCacheTimestamp));

						if (boundaryType == AFBoundaryType.Inside)
						{
							allResults.AddRange(result.Where(v => v.Timestamp <= requestedRange.EndTime));
						}
						else
						{
							allResults.AddRange(result);
							// Outside keeps at most one event at or after the end. Trailing events
							// are dropped while the next-to-last is already at or past the end.
							// Example: ends at 9, 10, 11 with end 9 leaves the value at 10 and
							// removes 11.
							while (allResults.Count > 1 && allResults[allResults.Count - 2].Timestamp >= requestedRange.EndTime)
							{
								allResults.RemoveAt(allResults.Count - 1); 
							}
						}
						// for interpolated mode, we have to more carefully synthesize boundaries (don't want to just use the leftovers, they could be too far outside)
						if (boundaryType == AFBoundaryType.Interpolated)
						{
							// The leftover boundary events may lie far outside the range, so they
							// are replaced by interpolated values exactly at the start and end.
							if (allResults[0].Timestamp < requestedRange.StartTime)
							{
								allResults[0] = allResults.InterpolatedValue(requestedRange.StartTime, 0);
								allResults[0].Timestamp = requestedRange.StartTime;
							}
							if (allResults[allResults.Count - 1].Timestamp > requestedRange.EndTime)
							{
								allResults[allResults.Count - 1] = allResults.InterpolatedValue(requestedRange.EndTime, 0);
							}
						}
						result = allResults;
					}

					// Reverse the result for backwrad request range, the result will be in order defined by requestRange
					if (isRequestBackward && reverseResultForBackwardRequestRange)
					{
						result.Reverse();
					}

					return true;
				}
			}
			result = null;
			return false;
		}

		internal bool TryGetRecordedValuesByCountFromCache(AFTime startTime, int count, bool forward, AFBoundaryType boundaryType, out AFValues result)
		{
			if (this.CacheEnabled)
			{
				QueryRangeResult queryResult = _timeseriesCache.TryGetCachedValuesByCount(Attribute, startTime, count, forward, boundaryType, IsCachePopulatedBySource, out result);
				if (queryResult != QueryRangeResult.Miss)
				{
					if (queryResult == QueryRangeResult.Hit)
					{
						result.SetAttribute(Attribute, false);
					}
					else // Incomplete
					{
						// TrimCache doesn't remove the events @ the first cached timestamp. Here we want to remove any cached events that are the same or newer than the first cache timestamp since we don't want to have dup entries.
						// Later we want to combine the cached result with the new query result. So we need to keep the first cached timestamp as the merge point
						AFValues finalResult = new AFValues(count);
						finalResult.SetAttribute(Attribute, false);
						AFBoundaryType storageBoundaryType;
						int newCount;
						AFValues remainingResult;
						if (forward)
						{
							storageBoundaryType = (boundaryType == AFBoundaryType.Interpolated) ? AFBoundaryType.Outside : boundaryType;
							// The forward query asks for at least 2 events because interpolating
							// at the start needs a neighbor.
							newCount = Math.Max(2, count);
							remainingResult = RecordedValuesByCountEvaluate<AFValues>(AFDataCaller<AFValues>.Sync, startTime, newCount, forward, storageBoundaryType, null, null, false, _inputProvider);
							AFTime firstCacheTimestamp = result[0].Timestamp;
							finalResult.AddRange(remainingResult.Where(v => v.Timestamp < firstCacheTimestamp));
							for (int i = 0; i < result.Count && finalResult.Count < newCount; i++)
							{
								finalResult.Add(result[i]);
							}
							if (boundaryType == AFBoundaryType.Interpolated)
							{
								finalResult[0] = finalResult.InterpolatedValue(startTime, 0);
							}
						}
						else
						{
							// When the start lies before the last cached event, the source
							// supplies the rest. The branches below decide which side provides the
							// first value, so that it is not duplicated.
							if (startTime < result[result.Count - 1].Timestamp)
							{
								newCount = Math.Max(2, count); // Backward query always returns sc, ec
								remainingResult = RecordedValuesByCountEvaluate<AFValues>(AFDataCaller<AFValues>.Sync, startTime, newCount, forward, AFBoundaryType.Outside, null, null, false, _inputProvider);
								if (remainingResult.Count == 0)
								{
									finalResult.Add(result[0]);
									finalResult.Add(AFValue.CreateSystemNoDataFound(Attribute, startTime));
								}
								else if (result[0].Timestamp < remainingResult[0].Timestamp)
								{
									finalResult.Add(result[0]);
									finalResult.AddRange(remainingResult.Skip(1));
								}
								else if (remainingResult[0].Timestamp < startTime)
								{
									finalResult.Add(result[0]);
									finalResult.AddRange(remainingResult.Take(newCount - 1));
								}
								else
								{
									finalResult.AddRange(remainingResult);
								}
							}
							else
							{
								AFTime startPoint = result[result.Count - 1].Timestamp;
								// The extra 1 covers the event at startPoint, which comes back
								// again from the source. Example: count 10 with 4 cached requests
								// 7.
								int newRequestCount = count - result.Count + 1; // we take extra 1 for interpolated value.
								remainingResult = RecordedValuesByCountEvaluate<AFValues>(AFDataCaller<AFValues>.Sync, startPoint, newRequestCount, forward, AFBoundaryType.Inside, null, null, false, _inputProvider);

								finalResult.AddRange(result);
								for (int i = 0; i < remainingResult.Count && finalResult.Count < count; i++)
								{
									// Only events strictly older than startPoint are added, which
									// avoids repeating the cached event.
									if (remainingResult[i].Timestamp < startPoint)
									{
										finalResult.Add(remainingResult[i]);
									}
								}
							}
							if (boundaryType == AFBoundaryType.Interpolated && finalResult[0].Timestamp > startTime)
							{
								AFValue v = AFValues.ComputeInterpolatedValue(finalResult[1], finalResult[0], startTime, false, this.Attribute.Step);
								finalResult[0] = v;
							}
						}
						// The merging above can overshoot, so the result is trimmed to the
						// requested count.
						while (finalResult.Count > count)
						{
							finalResult.RemoveAt(finalResult.Count - 1);
						}
						result = finalResult;
					}
					return true;
				}
			}
			result = null;
			return false;
		#endregion
		}

		internal AFValue ConvertCacheValue(AFValue cachedValue, UOM desiredUOM, bool copyCachedValues)
		{
			AFValue value;
			if (cachedValue.Attribute == null)
			{
				// no conversion was performed by the caching code, so just set the attribute on it
				value = cachedValue;
				AFValueConverter.UpdateForAttribute(value, Attribute, desiredUOM, true, true);
			}
			else
			{
				// Cached objects are copied when the caller may change them (for example
				// Timestamp), so the cache itself is not altered.
				if (copyCachedValues) // avoid unnecessary allocations
				{
					// Don't use cached objects in the client. Since some properties can be modified (e.g. Timestamp)
					value = new AFValue(cachedValue.Timestamp, cachedValue.Measurement, this.Attribute);
				}
				else
				{
					value = cachedValue;
				}
				// Properties should've been updated w/the correct security, so just change the UOM
				if (desiredUOM != null)
				{
					AFValueConverter.UpdateForAttribute(value, Attribute, desiredUOM, false, true);
				}
				else
				{
					AFValueConverter.UpdateTypeAndUom(value, Attribute.Type, Attribute.TypeQualifier, desiredUOM, null);
				}
			}
			return value;
		}

		internal void ConvertCacheValues(AFValues cachedValues, UOM desiredUOM, bool copyCachedValues)
		{
			for (int i = 0; i < cachedValues.Count; i++)
			{
				cachedValues[i] = ConvertCacheValue(cachedValues[i], desiredUOM, copyCachedValues);
			}
		}
		#endregion

		/// <summary>
		/// Gets the attribute this current object works with.
		/// </summary>
		/// <value>The <see cref="AFAttribute"/> object.</value>
		public AFAttribute Attribute
		{
			get;
			private set;
		}

		/// <summary>
		/// Replace the data reference provider.
		/// </summary>
		/// <param name="inputDataProvider">The provider which serves the data requests.</param>
		/// <returns>AFData instance that connected to the new input provider. This change doesn't affect the AFData instance it was called on. 
		/// Underlying cache is shared between both instances.</returns>
		/// <remarks>
		/// In order to hornor AFData unit converstion and security filtering, AFData maintains a layer of cache. 
		/// The cache is shared among all the AFData instances refer to same attribute.	
		/// Underlying cache is shared between both instances.
		/// </remarks>
		public AFData CreateWithInputDataProvider(IAFDataProvider inputDataProvider)
		{
			AFCachedDataProvider cachedDataProvider = new AFCachedDataProvider(inputDataProvider);
			return new AFData(this.Attribute, cachedDataProvider);
		}

		#region Retrieve data

		/// <summary>
		/// Gets the last value on or before the max end time of the data reference.
		/// </summary>
		/// <remarks>
		/// <para>
		/// The time range of the attribute and the end time of the data reference are applied when data is retrieved.
		/// This may affect whether data is returned or not, and the timestamp of the returned values.
        /// </para>
		/// <para>
		/// If allowed by the data reference, this is equivalent to calling <see cref="AFData.RecordedValue"/>(<see cref="AFTime.MaxValue"/>, <see cref="AFRetrievalMode.AtOrBefore"/>).
		/// </para>
		/// </remarks>
		/// <param name="desiredUOM">The units of measure in which to report the attribute's value. If null, the value will be in the attribute's default unit of measure.</param>
		/// <returns>A <see cref="AFValue"/> object.</returns>
		public AFValue EndOfStream(UOM desiredUOM)
		{
			if (Attribute.IsSupportedDataMethod(AFDataMethods.RecordedValue))
			{
				return RecordedValue(AFTime.MaxValue, AFRetrievalMode.AtOrBefore, desiredUOM);
			}
			else
			{
				return Attribute.GetValue(desiredUOM);
			}
		}

		/// <summary>
		/// Gets the value of an attribute at a specified moment.
		/// </summary>
		/// <remarks>
		/// The time range of the attribute and the end time of the data reference are applied when data is retrieved.
		/// This may affect whether data is returned or not, and the timestamp of the returned values.
		/// </remarks>
		/// <param name="time">The time of the desired data sample.</param>
		/// <param name="mode">Retrieval type</param>
		/// <param name="desiredUOM">The unit of measure in which to report the attribute's value. If null, the value will be in the attribute's default unit of measure.</param>
		/// <returns>An AFValue object containing the value of the attribute at the given time in the units of measure specified in the function call. If the <see cref="AFRetrievalMode"/> does not find a value, a no data found error value is returned.</returns>
		/// <exception cref="System.NotSupportedException">If the desired method is not supported by the data reference.</exception>
		public AFValue RecordedValue(AFTime time, AFRetrievalMode mode, UOM desiredUOM)
		{
			return RecordedValueWithVersionAndCacheCheck<AFValue>(AFDataCaller<AFValue>.Sync,
																  time,
																  mode,
																  desiredUOM
																  );
		}

		private T RecordedValueWithVersionAndCacheCheck<T>(AFDataCaller<AFValue, T> caller,
														   AFTime time,
														   AFRetrievalMode mode,
														   UOM desiredUOM
														   )
		{
			// Retain the original time, because the RecordedValue may modify it when crossing versions
			var origTime = time;
			if (!this.CacheEnabled && CanCrossVersionBoundaries())
			{
				AFAttribute qdAttribute = null;
				if (!this.Attribute.CheckQueryDate(time, out qdAttribute))
				{
					qdAttribute = this.Attribute;
				}

				AFValue result = null;
				if (qdAttribute != null)
				{
					result = qdAttribute.Data.RecordedValueInternal<AFValue>(AFDataCaller<AFValue>.Sync, time, mode, desiredUOM);
					result = RecordedValueResultCrossVersionInterpolation(qdAttribute, result, origTime, mode, desiredUOM);
				}

				if (result == null)
				{
					result = AFValue.CreateSystemStateValue(this.Attribute, AFSystemStateCode.NoData, origTime);
				}
				return caller.Wrap(result);
			}

			AFValue cachedValue;
			if (this.CacheEnabled && TryGetRecordedValueFromCache(time, mode, out cachedValue))
			{
				cachedValue = ConvertCacheValue(cachedValue, desiredUOM, false);
				return caller.Wrap(cachedValue);
			}
			else
			{
				return RecordedValueInternal(caller, time, mode, desiredUOM);
			}
		}

		private AFValue RecordedValueResultCrossVersionInterpolation(AFAttribute qdAttribute, AFValue value, AFTime originalRequestTime, AFRetrievalMode mode, UOM desiredUOM)
		{
			AFValue result = value;
			AFVersion currVersion = ((IAFVersionable)qdAttribute.Element).Version;
			if (result == null ||
				(result.IsNoDataState && (mode == AFRetrievalMode.After || mode == AFRetrievalMode.AtOrAfter)) ||
				result.Timestamp < currVersion.EffectiveDate ||
				result.Timestamp > qdAttribute.EffectiveEndTime)
			{
				// For a recorded value request that crosses Version boundaries, the requested time could
				// match the Version number's effective date or effective end time, yet not be found in the
				// version's range. The result may be empty (No Data) for that range. We want to conform to
				// a more natural interpolation. This function also handles the issue of using the >= and <= AFRetrievalMode.
				result = null;
				switch (mode)
				{
					case AFRetrievalMode.AtOrAfter:
					case AFRetrievalMode.After:
					{
						if (!qdAttribute.IsSupportedDataMethod(AFDataMethods.InterpolatedValue)) // mimic the AFComputed interpolation
						{
							result = qdAttribute.Data.RecordedValueInternal<AFValue>(AFDataCaller<AFValue>.Sync, qdAttribute.EffectiveEndTime, AFRetrievalMode.Auto, desiredUOM);
						}
						else
						{
							result = qdAttribute.Data.InterpolatedValue(qdAttribute.EffectiveEndTime, desiredUOM);
						}
					}
					break;
					case AFRetrievalMode.AtOrBefore:
					case AFRetrievalMode.Before:
					{
						if (!qdAttribute.IsSupportedDataMethod(AFDataMethods.InterpolatedValue)) // mimic the AFComputed interpolation
						{
							result = qdAttribute.Data.RecordedValueInternal<AFValue>(AFDataCaller<AFValue>.Sync, currVersion.EffectiveDate, AFRetrievalMode.Auto, desiredUOM);
						}
						else
						{
							result = qdAttribute.Data.InterpolatedValue(currVersion.EffectiveDate, desiredUOM);
						}
					}
					break;
				}
			}
			if (result == null)
			{
				result = AFValue.CreateSystemStateValue(this.Attribute, AFSystemStateCode.NoData, originalRequestTime);
			}
			return result;
		}

		private T RecordedValueInternal<T>(AFDataCaller<AFValue, T> caller, AFTime time, AFRetrievalMode mode, UOM desiredUOM)
		{
			// Don't check security for configuration items
			try
			{
				CheckReadDataPermission();
			}
			catch (Exception error)
			{
				return caller.Wrap(new AFValue(Attribute, error, time, null, AFValueStatus.Bad));
			}
			if (mode == AFRetrievalMode.Auto)	// If auto, this is constant value!
			{
				return caller.Wrap(AutoValueInternal(time, desiredUOM));
			}

			CheckDataMethodSupport(Attribute, AFDataMethods.RecordedValue | caller.RequiredDataMethods);
			AFDataReference dataReference = Attribute.DataReference;
			try
			{
				if (dataReference == null)
				{
					return caller.Wrap(Attribute.GetInternalAFValue(time, mode, desiredUOM));
				}
			}
			catch (Exception error)
			{
				return caller.Wrap(new AFValue(Attribute, error, time, null, AFValueStatus.Bad));
			}
			var reference = new RecordedValueQuery(time, mode);
			return caller.ExecuteQuery(reference, Attribute, dataReference, _inputProvider, desiredUOM);
		}

		private AFValue AutoValueInternal(AFTime time, UOM desiredUOM)
		{
			return Attribute.GetValue(time, desiredUOM, _inputProvider);
		}

		/// <summary>
		/// Recorded attribute data values taken from a start time to an end time.
		/// </summary>
		/// <remarks>
		/// The time range of the attribute and the end time of the data reference are applied when data is retrieved.
		/// This may affect whether data is returned or not, and the timestamp of the returned values.
        /// 
        /// If the data reference supports data filters and a filter expression is specified, data values that meet the interpolation criteria defined by the <see cref="AFBoundaryType"/>
        /// are passed to the filter expression. The resulting set of events are returned.
        /// </remarks>
		/// <param name="timeRange">The time range in which the desired data samples lie.</param>
		/// <param name="boundaryType"> Retrieval Mode (Inside, Interpolated, Outside) for boundaries of the time range.</param>
		/// <param name="desiredUOM">The unit of measure in which to report the attribute's value. If null, the value will be in the attribute's default unit of measure.</param>
		/// <param name="filterExpression">AF Search filter to apply against the data. null and string.Empty values indicate no filtering.</param>
		/// <param name="includeFilteredValues">If including filtered values, these values have <c>IsGood</c> set to false and <c>IsFiltered</c> set to true.</param>
		/// <param name="maxCount">Specifies the maximum number of values that are returned from the data source. 0 means no limit.</param>
		/// <returns>A <see cref="AFValues"/> object.</returns>
		/// <exception cref="System.NotSupportedException">If the desired method is not supported by the data reference.</exception>
		/// <exception cref="System.NotSupportedException">For data reference plug-ins: If the desired filter is not supported by the data reference.</exception>
		/// <exception cref="System.ArgumentOutOfRangeException">For <paramref name="maxCount"/>: Must be non-negative and the value is out of range for <c>AFBoundaryType.Interpolated</c> or <c>AFBoundaryType.Outside</c>.</exception>
		public AFValues RecordedValues(AFTimeRange timeRange, AFBoundaryType boundaryType, UOM desiredUOM, string filterExpression, bool includeFilteredValues, int maxCount = 0)
		{
			return RecordedValuesInternalWithCacheCheck<AFValues>(AFDataCaller<AFValues>.Sync, 
																  timeRange, 
																  boundaryType, 
																  desiredUOM, 
																  filterExpression, 
																  includeFilteredValues,
                                                                  _inputProvider,
																  maxCount,
                                                                  isPublicCall: true);
		}

		internal T RecordedValuesInternalWithCacheCheck<T>(AFDataCaller<AFValues, T> caller, 
														   AFTimeRange timeRange,
														   AFBoundaryType boundaryType,
														   UOM desiredUOM,
														   string filterExpression,
														   bool includeFilteredValues,
                                                           AFDataProvider inputProvider,
                                                           int maxCount,
                                                           bool isPublicCall
														   )
		{
			// Counts above MAX_COUNT are clamped, not rejected.
			if (maxCount > MAX_COUNT)
				maxCount = MAX_COUNT;
			// Outside and Interpolated need both boundary values, so a limit of 1 cannot be met.
			if (maxCount < 0 || (maxCount == 1 && (boundaryType == AFBoundaryType.Outside || boundaryType == AFBoundaryType.Interpolated)))
				throw new ArgumentOutOfRangeException("maxCount");
			if (!this.CacheEnabled && CanCrossVersionBoundaries())
			{
				if (this.Attribute != null) // previous version available.
				{
					return RecordedValuesInternal(caller, timeRange, boundaryType, desiredUOM, filterExpression, includeFilteredValues, inputProvider, maxCount);
				}
				return caller.Wrap(null);
			}
			else
			{
				AFValues cachedValues;
				// Filters are never applied by the cache, so any filter goes to the source.
				if (this.CacheEnabled && string.IsNullOrEmpty(filterExpression)) // can't handle filters in cache (yet!)
				{
					if (TryGetRecordedValuesFromCache(timeRange, boundaryType, !isPublicCall, out cachedValues, true))
					{
						cachedValues.TrimToMaxCount(maxCount, true);
						ConvertCacheValues(cachedValues, desiredUOM, true);
						return caller.Wrap(cachedValues);
					}
				}
			}
			return RecordedValuesInternal(caller, timeRange, boundaryType, desiredUOM, filterExpression, includeFilteredValues, inputProvider, maxCount);
		}

		internal T RecordedValuesInternal<T>(AFDataCaller<AFValues, T> caller,
											 AFTimeRange timeRange,
											 AFBoundaryType boundaryType,
											 UOM desiredUOM,
											 string filterExpression,
											 bool includeFilteredValues,
                                             AFDataProvider inputProvider,
											 int maxCount = 0)
		{
			if (IsRequestPartitionCheckRequired(timeRange))
			{
				// A maxCount of 0 means no limit, which partitioning expresses as int.MaxValue.
				AFValues result = PartitionedRecordedValues(timeRange, boundaryType, desiredUOM, filterExpression, includeFilteredValues, inputProvider, (maxCount == 0 ? int.MaxValue : maxCount), false);
				return caller.Wrap(result);
			}
			else
			{
				return RecordedValuesEvaluate(caller, timeRange, boundaryType, desiredUOM, filterExpression, includeFilteredValues, inputProvider, maxCount);
			}
		}

		private T RecordedValuesEvaluate<T>(AFDataCaller<AFValues, T> caller,
											AFTimeRange timeRange,
											AFBoundaryType boundaryType,
											UOM desiredUOM,
											string filterExpression,
											bool includeFilteredValues,
                                            AFDataProvider inputProvider,
		                                    int maxCount = 0)
		{
			// Don't check security for configuration items
			try
			{
				CheckReadDataPermission();
			}
			catch (Exception error)
			{
				return caller.Wrap(PackageValueInList(new AFValue(Attribute, error, timeRange.StartTime, null, AFValueStatus.Bad)));
			}
			CheckDataMethodSupport(Attribute, AFDataMethods.RecordedValues | caller.RequiredDataMethods);
			filterExpression = ValidateFilterExpression(Attribute, filterExpression);
			AFDataReference dataReference = Attribute.DataReference;
			try
			{
				if (dataReference == null)
				{
					return caller.Wrap(Attribute.GetInternalAFValuesRecorded(timeRange, boundaryType, desiredUOM));
				}
			}
			catch (Exception error)
			{
				return caller.Wrap(PackageValueInList(new AFValue(Attribute, error, timeRange.StartTime, null, AFValueStatus.Bad)));
			}
			var reference = new RecordedValuesQuery(timeRange, boundaryType, filterExpression, includeFilteredValues, maxCount);
			return caller.ExecuteQuery(reference, Attribute, inputProvider, desiredUOM);
		}

		/// <summary>
		/// Gets recorded data samples with the indicated start time and count
		/// </summary>
		/// <remarks>
		/// Results are returned starting at <paramref name="startTime"/> and ordered chronologically when <paramref name="forward"/> is <c>true</c>, and reverse chronologically when <paramref name="forward"/> is false.
		/// The time range of the attribute and the end time of the data reference are applied when data is retrieved.
		/// This may affect whether data is returned or not, the number of returned values, and the timestamp of returned values.
		/// </remarks>
		/// <param name="startTime">The time at which to start retrieving values.</param>
		/// <param name="count"> The total number of AFValue objects to retrieve.</param>
		/// <param name="forward">Indicates if forward or backward query.</param>
		/// <param name="boundaryType">Retrieval Mode (Inside, Interpolated, Outside) for boundaries of the time range. The result returned from <see cref="AFData.RecordedValuesByCount"/> using <c>AFBoundaryType.Outside</c> could include 1 value outside <paramref name="count"/>.</param>
		/// <param name="desiredUOM">The unit of measure in which to report the attribute's value. If null, the value will be in the attribute's default unit of measure.</param>
		/// <param name="filterExpression">AF Search filter to apply against the data. null and string.Empty values mean the data will not be filtered.</param>
		/// <param name="includeFilteredValues">If including filtered values, these values have <c>IsGood</c> set to false and <c>IsFiltered</c> set to true.</param>
		/// <returns>A <see cref="AFValues"/> object.</returns>
		/// <exception cref="System.NotSupportedException">If the desired method is not supported by the data reference.</exception>
		/// <exception cref="System.NotSupportedException">Data Reference Plug-In: If the desired filter is not supported by the data reference.</exception>
		/// <exception cref="System.ArgumentException">Count must be positive.</exception>
		public AFValues RecordedValuesByCount(AFTime startTime, int count, bool forward, AFBoundaryType boundaryType, UOM desiredUOM, string filterExpression, bool includeFilteredValues)
		{
			return RecordedValuesByCountInternal<AFValues>(AFDataCaller<AFValues>.Sync,
															startTime,
															count,
															forward,
															boundaryType,
															desiredUOM,
															filterExpression,
															includeFilteredValues,
                                                            _inputProvider);
		}

		internal T RecordedValuesByCountInternal<T>(AFDataCaller<AFValues, T> caller,
													AFTime startTime,
													int count,
													bool forward,
													AFBoundaryType boundaryType,
													UOM desiredUOM,
													string filterExpression,
													bool includeFilteredValues,
                                                    AFDataProvider inputProvider)
		{
			if (count > MAX_COUNT)
				count = MAX_COUNT;
			if (count <= 0)
				throw new ArgumentException(AFSupport.FormatString(Properties.Resources.ERR_INVALID_COUNT, MAX_COUNT), "count");


			AFValues cachedValues;
			if (this.CacheEnabled && string.IsNullOrEmpty(filterExpression)) // can't handle filters in cache (yet!)
			{
				if (TryGetRecordedValuesByCountFromCache(startTime, count, forward, boundaryType, out cachedValues))
				{
					ConvertCacheValues(cachedValues, desiredUOM, true);
					return caller.Wrap(cachedValues);
				}
			}

			// The open-ended range is used only to decide whether the request crosses version
			// boundaries.
			var timeRange = forward ?
								new AFTimeRange(startTime, AFTime.MaxValue) :
								new AFTimeRange(startTime, AFTime.MinValue);

			if (IsRequestPartitionCheckRequired(timeRange))
			{
				AFValues result = PartitionedRecordedValues(timeRange,
															boundaryType,
															desiredUOM,
															filterExpression,
															includeFilteredValues,
                                                            inputProvider,
															count,
															true,
															forward);
				return caller.Wrap(result);
			}
			else
			{
				return RecordedValuesByCountEvaluate(caller, startTime, count, forward, boundaryType, desiredUOM, filterExpression, includeFilteredValues, inputProvider);
			}
		}

		private T RecordedValuesByCountEvaluate<T>(AFDataCaller<AFValues, T> caller, 
												   AFTime startTime, 
												   int count, 
												   bool forward, 
												   AFBoundaryType boundaryType, 
												   UOM desiredUOM, 
												   string filterExpression, 
												   bool includeFilteredValues,
                                                   AFDataProvider inputProvider)
		{
			if (count <= 0 || count > MAX_COUNT)
				throw new ArgumentException(AFSupport.FormatString(Properties.Resources.ERR_INVALID_COUNT, MAX_COUNT), "count");

			try
			{
				CheckReadDataPermission();
			}
			catch (Exception error)
			{
				return caller.Wrap(PackageValueInList(new AFValue(Attribute, error, startTime, null, AFValueStatus.Bad)));
			}
			CheckDataMethodSupport(Attribute, AFDataMethods.RecordedValuesByCount | caller.RequiredDataMethods);
			filterExpression = ValidateFilterExpression(Attribute, filterExpression);

			if (Attribute.DataReference == null)
			{
				AFValues result = Attribute.GetInternalAFValuesRecordedByCount(startTime, count, forward, boundaryType, desiredUOM);
				return caller.Wrap(result);
			}

			var reference = new RecordedValuesByCountQuery(startTime, count, forward, boundaryType, filterExpression, includeFilteredValues);
			return caller.ExecuteQuery(reference, Attribute, inputProvider, desiredUOM);
		}
		
		/// <summary>
		/// Gets a series of recorded attribute data values at the requested times.
		/// </summary>
		/// <remarks>
		/// The time range of the attribute and the end time of the data reference are applied when data is retrieved.
		/// This may affect whether data is returned or not, and the timestamp of the returned values.
		/// </remarks>
		/// <param name="times">The desired times to retrieve data from.</param>
		/// <param name="mode">Retrieval type</param>
		/// <param name="desiredUOM">The unit of measure in which to report the attribute's value. If null, the value will be in the attribute's default unit of measure.</param>
		/// <returns>A <see cref="AFValues"/> object.</returns>
		/// <exception cref="System.NotSupportedException">If the desired method is not supported by the data reference.</exception>
		/// <exception cref="System.ArgumentNullException"><p>For times:</p><p>Null is not allowed.</p></exception>
		/// <exception cref="System.ArgumentException"><p>For times:</p><p>Monotonic ordering is required for this retrieval.</p></exception>
		public AFValues RecordedValuesAtTimes(IList<AFTime> times, AFRetrievalMode mode, UOM desiredUOM)
		{
			return RecordedValuesAtTimesInternal(AFDataCaller<AFValues>.Sync, times, mode, desiredUOM, _inputProvider);
		}

		internal T RecordedValuesAtTimesInternal<T>(AFDataCaller<AFValues, T> caller,
												 IList<AFTime> times,
												 AFRetrievalMode mode,
												 UOM desiredUOM,
                                                 AFDataProvider inputProvider)
		{
			if (times == null)
				throw new ArgumentNullException("times");
			bool isForward;
			if (!IsTimeArrayMonotonic(times, out isForward))
			{
				throw new ArgumentException(Properties.Resources.ERR_TIMES_NOT_MONOTONIC, "times");
			}
			// An empty list is checked after the monotonic test and returns an empty result
			// without querying.
			if (times.Count == 0)
			{
				AFValues emptyValues = new AFValues();
				emptyValues.SetAttribute(this.Attribute, false);
				return caller.Wrap(emptyValues);
			}

			AFValues cachedValues = null;
			if (this.CacheEnabled && TryGetRecordedValuesAtTimesFromCache(times, mode, out cachedValues))
			{
				if (AFETWTrace.IsEnabled(AFETWTraceLevel.Informational))
				{
					AFETWTrace.Write(@"RecordedValuesAtTimes from Cache");
				}
				ConvertCacheValues(cachedValues, desiredUOM, true);
				return caller.Wrap(cachedValues);
			}

			if (CanCrossVersionBoundaries())
			{
				AFValues partitionedValuesAtTimes = PartitionedRecordedValuesAtTimes(times, mode, desiredUOM, inputProvider);
				return caller.Wrap(partitionedValuesAtTimes);
			}
			else
			{
				return RecordedValuesAtTimesEvaluate(caller, times, mode, desiredUOM, inputProvider);
			}
		}

		private T RecordedValuesAtTimesEvaluate<T>(AFDataCaller<AFValues, T> caller,
												   IList<AFTime> times,
												   AFRetrievalMode mode,
												   UOM desiredUOM,
		                                           AFDataProvider inputProvider)
		{
			try
			{
				CheckReadDataPermission();
			}
			catch (Exception error)
			{
				return caller.Wrap(PackageValueInList(new AFValue(Attribute, error, times[0], null, AFValueStatus.Bad)));
			}
			CheckDataMethodSupport(Attribute, AFDataMethods.RecordedValuesAtTimes | caller.RequiredDataMethods);
			AFDataReference dataReference = Attribute.DataReference;
			try
			{
				if (dataReference == null)
				{
					return caller.Wrap(Attribute.GetInternalAFValuesAtTimes(times, mode, desiredUOM));
				}
			}
			catch (Exception error)
			{
				return caller.Wrap(PackageValueInList(new AFValue(Attribute, error, times[0], null, AFValueStatus.Bad)));
			}
			var reference = new RecordedValuesAtTimesQuery(times, mode);
			return caller.ExecuteQuery(reference, Attribute, dataReference, inputProvider, desiredUOM);
		}

		/// <summary>
		/// Gets the interpolated value of an attribute at a specified moment.
		/// </summary>
		/// <remarks>
		/// The time range of the attribute and the end time of the data reference are applied when data is retrieved.
		/// This may affect whether data is returned or not, and the timestamp of the returned values.
		/// </remarks>
		/// <param name="time">The time of the desired data sample.</param>
		/// <param name="desiredUOM">The unit of measure in which to report the attribute's value. If null, the value will be in the attribute's default unit of measure.</param>
		/// <returns>An AFValue object containing the value of the attribute at the given time in the units of measure specified in the function call.</returns>
		/// <exception cref="System.NotSupportedException">If the desired method is not supported by the data reference.</exception>
		public AFValue InterpolatedValue(AFTime time, UOM desiredUOM)
		{
			return InterpolatedValueWithVersionAndCacheCheck<AFValue>(AFDataCaller<AFValue>.Sync, time, desiredUOM);
		}

		private T InterpolatedValueWithVersionAndCacheCheck<T>(AFDataCaller<AFValue, T> caller, AFTime time, UOM desiredUOM)
		{
			if (!this.CacheEnabled)
			{
				AFAttribute qdAttribute;
				if (this.Attribute.CheckQueryDate(time, out qdAttribute))
				{
					if (qdAttribute == null)
					{
						return caller.Wrap(new AFValue(this.Attribute, AFSystemStateCode.NoData, time));
					}
					else
					{
						return caller.Wrap(qdAttribute.Data.InterpolatedValue(time, desiredUOM));
					}
				}

				// Don't check security for configuration items
				try
				{
					CheckReadDataPermission();
				}
				catch (Exception error)
				{
					return caller.Wrap(new AFValue(Attribute, error, time, null, AFValueStatus.Bad));
				}

				CheckDataMethodSupport(Attribute, AFDataMethods.InterpolatedValue | caller.RequiredDataMethods);
			}
			else
			{
				// try to get from cache
				AFValue cachedValue;
				if (TryGetInterpolatedValueFromCache(time, out cachedValue))
				{
					return caller.Wrap(ConvertCacheValue(cachedValue, desiredUOM, false));
				}
			}
			AFDataReference dataReference = Attribute.DataReference;
			try
			{
				if (dataReference == null)
				{
					return caller.Wrap(Attribute.GetInternalAFValueInterpolated(time, desiredUOM));
				}
			}
			catch (Exception error)
			{
				return caller.Wrap(new AFValue(Attribute, error, time, null, AFValueStatus.Bad));
			}
			var reference = new InterpolatedValueQuery(time);
			return caller.ExecuteQuery(reference, Attribute, dataReference, _inputProvider, desiredUOM);
		}

		/// <summary>
		/// Gets evenly-spaced, interpolated attribute data samples over a time range.
		/// </summary>
		/// <remarks>
		/// The time range of the attribute and the end time of the data reference are applied when data is retrieved.
		/// This may affect whether data is returned or not, and the timestamp of the returned values.
        /// 
        /// If the data reference supports data filters and a filter expression is specified, the interpolated values are passed to the filter expression.
        /// The resulting set of events is returned.
		/// </remarks>
		/// <param name="timeRange">The time range in which the desired data samples lie.</param>
		/// <param name="interval">The interval between samples.</param>
		/// <param name="desiredUOM">The unit of measure in which to report the attribute's value. If null, the value will be in the attribute's default unit of measure.</param>
		/// <param name="filterExpression">AF Search filter to apply against the data. null and string.Empty values mean the data will not be filtered.</param>
		/// <param name="includeFilteredValues">If including filtered values, these values have <c>IsGood</c> set to <c>false</c> and <c>IsFiltered</c> set to <c>true</c>.</param>
		/// <returns><see cref="AFValues"/> with interpolated values at times determined by interval.</returns>
		/// <exception cref="System.NotSupportedException">If the desired method is not supported by the data reference.</exception>
		/// <exception cref="System.NotSupportedException">For data reference plug-ins: If the desired filter is not supported by the data reference.</exception>
		public AFValues InterpolatedValues(AFTimeRange timeRange, AFTimeSpan interval, UOM desiredUOM, string filterExpression, bool includeFilteredValues)
		{
			return InterpolatedValuesInternal(AFDataCaller<AFValues>.Sync, 
											  timeRange, 
											  interval, 
											  desiredUOM, 
											  filterExpression, 
											  includeFilteredValues, 
                                              _inputProvider);
		}

		internal T InterpolatedValuesInternal<T>(AFDataCaller<AFValues, T> caller,
												 AFTimeRange timeRange,
												 AFTimeSpan interval,
												 UOM desiredUOM,
												 string filterExpression,
												 bool includeFilteredValues,
                                                 AFDataProvider inputProvider)
		{
			AFValues cachedValues = null;
			// Outside boundaries make sure events exist on both sides, so every interval timestamp
			// can be interpolated from the cache.
			if (this.CacheEnabled && string.IsNullOrEmpty(filterExpression) && TryGetRecordedValuesFromCache(timeRange, AFBoundaryType.Outside, true, out cachedValues))
			{
				if (AFETWTraceProvider.IsEnabled(AFETWTraceLevel.Informational, AFETWTraceKeywords.Cache | AFETWTraceKeywords.Data))
					AFETWTrace.Write(@"InterpolatedValues from Cache");

				// Any error during cache interpolation falls back to a source query.
				try
				{
					bool isReversedRange = timeRange.StartTime > timeRange.EndTime;
					if (isReversedRange)
					{
						cachedValues.Reverse();
					}
					IList<AFTime> requestTimeStamps = IntervalDefinitionsToTimestamps(interval.GetEvenTimeIntervalDefinitions(timeRange));
					AFValues allValues = cachedValues.InterpolatedValuesAtTimes(requestTimeStamps);
					AFValueConverter.UpdateForAttribute(allValues, this.Attribute, desiredUOM, true);
					if (isReversedRange)
					{
						allValues.Reverse();
					}

					return caller.Wrap(allValues);
				}
				catch (Exception error)
				{
					if (AFETWTraceProvider.IsEnabled(AFETWTraceLevel.Warning, AFETWTraceKeywords.Cache | AFETWTraceKeywords.Data))
						AFETWTrace.WriteWarning(@"InterpolatedValues from Cache: {0}", error.Message);
				}
			}
			return InterpolatedValuesEvaluate(caller, timeRange, interval, desiredUOM, filterExpression, includeFilteredValues, inputProvider);
		}

		private T InterpolatedValuesEvaluate<T>(AFDataCaller<AFValues, T> caller,
												AFTimeRange timeRange,
												AFTimeSpan interval,
												UOM desiredUOM,
												string filterExpression,
												bool includeFilteredValues,
                                                AFDataProvider inputProvider)
		{
			try
			{
				CheckReadDataPermission();
			}
			catch (Exception error)
			{
				return caller.Wrap(PackageValueInList(new AFValue(Attribute, error, timeRange.StartTime, null, AFValueStatus.Bad)));
			}
			CheckDataMethodSupport(Attribute, AFDataMethods.InterpolatedValues | caller.RequiredDataMethods);
			filterExpression = ValidateFilterExpression(Attribute, filterExpression);
			var reference = InterpolatedValuesQuery.Create(timeRange, interval, filterExpression, includeFilteredValues);
			return caller.ExecuteQuery(reference, Attribute, inputProvider, desiredUOM);
		}

		/// <summary>
		/// Gets evenly-spaced, interpolated attribute data samples over a time range by defining the number of values to return.
		/// </summary>
		/// <param name="timeRange">The time range in which the desired data samples lie.</param>
		/// <param name="numValues">The number of values desired (returned values = numValues). numValues must be greater than 1.</param>
		/// <param name="desiredUOM">The unit of measure in which to report the attribute's value. If null, the value will be in the attribute's default unit of measure.</param>
		/// <param name="filterExpression">AF Search filter to apply against the data. null and string.Empty values mean the data will not be filtered.</param>
		/// <param name="includeFilteredValues">If including filtered values, these values have <c>IsGood</c> set to false and <c>IsFiltered</c> set to true.</param>
		/// <returns><see cref="AFValues"/> with <paramref name="numValues"/> interpolated values.</returns>
		private AFValues InterpolatedValuesByCountForReflection(AFTimeRange timeRange, 
															    int numValues, 
															    UOM desiredUOM, 
															    string filterExpression, 
															    bool includeFilteredValues)
		{
			return InterpolatedValuesByCount(AFDataCaller<AFValues>.Sync, 
											 timeRange, 
											 numValues, 
											 desiredUOM, 
											 filterExpression, 
											 includeFilteredValues, 
											 AFDataProvider.Query);
		}

		internal T InterpolatedValuesByCount<T>(AFDataCaller<AFValues, T> caller,
												AFTimeRange timeRange,
												int numValues,
												UOM desiredUOM,
												string filterExpression,
												bool includeFilteredValues,
												AFDataProvider inputProvider)
		{
			if (numValues <= 1)
				throw new ArgumentOutOfRangeException("numValues");

			if (IsRequestPartitionCheckRequired(timeRange))
			{
				return caller.Wrap(PartitionedInterpolatedValuesAtTimes(GenerateEvenTimestamps(timeRange,
																								numValues - 1),
																		desiredUOM,
																		filterExpression,
																		includeFilteredValues,
																		inputProvider));
			}
			else
			{
				return InterpolatedValuesByCountEvaluate(caller, 
														 timeRange, 
														 numValues, 
														 desiredUOM, 
														 filterExpression, 
														 includeFilteredValues, 
														 inputProvider);
			}
		}

		private T InterpolatedValuesByCountEvaluate<T>(AFDataCaller<AFValues, T> caller,
													   AFTimeRange timeRange,
													   int numValues,
													   UOM desiredUOM,
													   string filterExpression,
													   bool includeFilteredValues,
													   AFDataProvider inputProvider)
		{
			filterExpression = ValidateFilterExpression(Attribute, filterExpression);

			AFDataReference dataRef;
			try
			{
				CheckReadDataPermission();
				dataRef = Attribute.DataReference;
				if (dataRef == null)
				{
					IList<AFTime> times = GenerateEvenTimestamps(timeRange, numValues - 1);
					return caller.Wrap(Attribute.GetInternalAFValuesAtTimes(times, desiredUOM));
				}
			}
			catch (Exception error)
			{
				return caller.Wrap(PackageValueInList(new AFValue(Attribute, error, timeRange.StartTime, null, AFValueStatus.Bad)));
			}
			var reference = new InterpolatedValuesByCountQuery(timeRange, numValues, filterExpression, includeFilteredValues);
			return caller.ExecuteQuery(reference, Attribute, inputProvider, desiredUOM);
		}

		/// <summary>
		/// Gets attribute data samples at the specified timestamps by linearly interpolating between stored attribute data samples .
		/// </summary>
		/// <remarks>
		/// The time range of the attribute and the end time of the data reference are applied when data is retrieved.
		/// This may affect whether data is returned or not, and the timestamp of the returned values.
        /// 
        /// If the data reference supports data filters and a filter expression is specified, the interpolated values are passed to the filter.
        /// The resulting set of values is returned.
		/// </remarks>
		/// <param name="times">The desired times to retrieve data from.</param>
		/// <param name="desiredUOM">The unit of measure in which to report the attribute's value. If null, the value will be in the attribute's default unit of measure.</param>
		/// <param name="filterExpression">AF Search filter to apply against the data. null and string.Empty values mean the data will not be filtered.</param>
		/// <param name="includeFilteredValues">If including filtered values, these values have <c>IsGood</c> set to <c>false</c> and <c>IsFiltered</c> set to <c>true</c>.</param>
		/// <returns><see cref="AFValues"/> with interpolated values at the given times, in the given units of measure.</returns>
		/// <exception cref="System.NotSupportedException">If the desired method is not supported by the data reference.</exception>
		/// <exception cref="System.NotSupportedException">For data reference plug-ins: If the desired filter is not supported by the data reference.</exception>
		/// <exception cref="System.ArgumentNullException"><p>For times:</p><p>Null is not allowed.</p></exception>
		/// <exception cref="System.ArgumentException"><p>For times:</p><p>Monotonic ordering is required for this retrieval.</p></exception>
		public AFValues InterpolatedValuesAtTimes(IList<AFTime> times, 
												  UOM desiredUOM, 
												  string filterExpression, 
												  bool includeFilteredValues)
		{
			return InterpolatedValuesAtTimesInternal<AFValues>(AFDataCaller<AFValues>.Sync,
																times, 
																desiredUOM, 
																filterExpression, 
																includeFilteredValues, 
																_inputProvider);
		}

		internal T InterpolatedValuesAtTimesInternal<T>(AFDataCaller<AFValues, T> caller,
														IList<AFTime> times,
														UOM desiredUOM,
														string filterExpression,
														bool includeFilteredValues,
                                                        AFDataProvider inputProvider)
		{
			if (times == null)
				throw new ArgumentNullException("times");
			bool isForward;
			if (!IsTimeArrayMonotonic(times, out isForward))
			{
				throw new ArgumentException(Properties.Resources.ERR_TIMES_NOT_MONOTONIC, "times");
			}

			AFValues cachedValues = null;
			// False keeps the cached values ascending. The times are reversed instead, and the
			// result is reversed to the caller's order.
			if (this.CacheEnabled && string.IsNullOrEmpty(filterExpression) && TryGetRecordedValuesFromCache(new AFTimeRange(times[0], times[times.Count - 1]), AFBoundaryType.Outside, true, out cachedValues, false))
			{
				if (AFETWTraceProvider.IsEnabled(AFETWTraceLevel.Informational, AFETWTraceKeywords.Cache | AFETWTraceKeywords.Data))
					AFETWTrace.Write(@"InterpolatedValuesAtTimes from Cache");

				// compute interpolated values and update the UOMs
				try
				{
					if (!isForward) // Request time is backward order
					{
						times = new List<AFTime>(times);
						((List<AFTime>)times).Reverse();
					}
					AFValues allValues = cachedValues.InterpolatedValuesAtTimes(times);
					ConvertCacheValues(allValues, desiredUOM, true);

					if (!isForward)
					{
						allValues.Reverse();
					}
					return caller.Wrap(allValues);
				}
				catch (Exception error)
				{
					if (AFETWTraceProvider.IsEnabled(AFETWTraceLevel.Warning, AFETWTraceKeywords.Cache | AFETWTraceKeywords.Data))
						AFETWTrace.WriteWarning(@"InterpolatedValuesAtTimes from Cache: {0}", error.Message);
				}

			}

			if (IsRequestPartitionCheckRequired(new AFTimeRange(times[0], times[times.Count - 1])))
			{
				return caller.Wrap(PartitionedInterpolatedValuesAtTimes(times,
																		desiredUOM,
																		filterExpression,
																		includeFilteredValues,
																		inputProvider));
			}
			else
			{
				return InterpolatedValuesAtTimesEvaluate(caller,
														 times,
														 desiredUOM,
														 filterExpression,
														 includeFilteredValues,
                                                         inputProvider);
			}
		}

		private T InterpolatedValuesAtTimesEvaluate<T>(AFDataCaller<AFValues, T> caller,
													   IList<AFTime> times,
													   UOM desiredUOM,
													   string filterExpression,
													   bool includeFilteredValues,
                                                       AFDataProvider inputProvider)
		{
			try
			{
				CheckReadDataPermission();
			}
			catch (Exception error)
			{
				return caller.Wrap(PackageValueInList(new AFValue(Attribute, error, times[0], null, AFValueStatus.Bad)));
			}
			CheckDataMethodSupport(Attribute, AFDataMethods.InterpolatedValuesAtTimes | caller.RequiredDataMethods);
			filterExpression = ValidateFilterExpression(Attribute, filterExpression);
			AFDataReference dataRef;
			try
			{
				dataRef = Attribute.DataReference;
				if (dataRef == null)
				{
					return caller.Wrap(Attribute.GetInternalAFValuesAtTimes(times, desiredUOM));
				}
			}
			catch (Exception error)
			{
				return caller.Wrap(PackageValueInList(new AFValue(Attribute, error, times[0], null, AFValueStatus.Bad)));
			}
			var reference = new InterpolatedValuesAtTimesQuery(times, filterExpression, includeFilteredValues);
			return caller.ExecuteQuery(reference, Attribute, inputProvider, desiredUOM);
		}

		/// <summary>
		/// Gets sampled values to use for plotting or charting.
		/// </summary>
		/// <remarks>
		/// The time range of the attribute and the end time of the data reference are applied when data is retrieved.
		/// This may affect whether data is returned or not, and the timestamp of the returned values.
		/// </remarks>
		/// <param name="timeRange">The time range in which the desired data samples lie.</param>
		/// <param name="intervals">The number of intervals to compute data over.</param>
		/// <param name="desiredUOM">The unit of measure in which to report the attribute's value. If null, the value will be in the attribute's default unit of measure.</param>
		/// <returns><see cref="AFValues"/>.</returns>
		/// <exception cref="T:System.ArgumentOutOfRangeException">Must be positive.</exception>
		/// <exception cref="System.NotSupportedException">If the desired method is not supported by the data reference.</exception>
		public AFValues PlotValues(AFTimeRange timeRange, 
								   int intervals, 
								   UOM desiredUOM)
		{
			return PlotValuesInternal(AFDataCaller<AFValues>.Sync, 
									 timeRange, 
									 intervals,
									 desiredUOM,
									 _inputProvider);
		}

		internal T PlotValuesInternal<T>(AFDataCaller<AFValues, T> caller,
										 AFTimeRange timeRange,
										 int intervals,
										 UOM desiredUOM,
                                         AFDataProvider inputProvider)
		{
			if (intervals <= 0)
				throw new ArgumentOutOfRangeException("intervals");

			AFValues cachedValues = null;
		
			if (this.CacheEnabled && TryGetRecordedValuesFromCache(timeRange, AFBoundaryType.Outside, true, out cachedValues, false))
			{
				if (AFETWTrace.IsEnabled(AFETWTraceLevel.Informational))
				{
					AFETWTrace.Write(@"PlotValues from Cache");
				}
				// compute interpolated values and update the UOMs
				try
				{
					AFValues allValues = cachedValues.PlotValues(timeRange, intervals);
					AFValueConverter.UpdateForAttribute(allValues, this.Attribute, desiredUOM, true);

					ScrunchWithPlotValues(timeRange, intervals, ref allValues);

					return caller.Wrap(allValues);
				}
				catch (Exception error)
				{
					if (AFETWTrace.IsEnabled(AFETWTraceLevel.Informational))
					{
						AFETWTrace.WriteWarning(@"PlotValues from Cache: {0}", error.Message);
					}
				}
			}

			if (IsRequestPartitionCheckRequired(timeRange))
			{
				AFValues partitionedResults = PartitionedPlotValues(timeRange, intervals, desiredUOM, inputProvider);
				return caller.Wrap(partitionedResults);
			}
			else
			{
				return PlotValuesEvaluate(caller, timeRange, intervals, desiredUOM, inputProvider, scruntchResult: true);
			}
		}

		private T PlotValuesEvaluate<T>(AFDataCaller<AFValues, T> caller,
										AFTimeRange timeRange,
										int intervals,
										UOM desiredUOM,
										AFDataProvider inputProvider,
										bool scruntchResult)
		{
			PlotValuesQuery query = new PlotValuesQuery(timeRange, intervals, scruntchResult);
			try
			{
				CheckReadDataPermission();
			}
			catch (Exception error)
			{
				return caller.Wrap(PackageValueInList(new AFValue(Attribute, error, query.ErrorTimeStamp, null, AFValueStatus.Bad)));
			}
			CheckDataMethodSupport(Attribute, AFDataMethods.PlotValues | caller.RequiredDataMethods);

			AFDataReference dataRef;
			try
			{
				dataRef = Attribute.DataReference;
				if (dataRef == null)
				{
					AFValues values = Attribute.GetInternalAFValuesRecorded(timeRange, AFBoundaryType.Interpolated, desiredUOM);
					ScrunchWithPlotValues(timeRange, intervals, ref values);
					return caller.Wrap(values);
				}
			}
			catch (Exception error)
			{
				return caller.Wrap(PackageValueInList(new AFValue(Attribute, error, query.ErrorTimeStamp, null, AFValueStatus.Bad)));
			}
			return caller.ExecuteQuery(query, Attribute, inputProvider, desiredUOM);
		}
		
		internal static void ScrunchWithPlotValues(AFTimeRange timeRange, 
												   int intervals, 
												   ref AFValues valuesToScrunch)
		{
			// Don't over scrunch since we could hit a server limit which will generate an exception.
			// We must try to get at least intervals * 2 events for any plot based algorithm.
			if ((intervals > 0 && intervals < 357913941) && valuesToScrunch != null && valuesToScrunch.Count > (intervals * 6))
			{
				valuesToScrunch = valuesToScrunch.PlotValues(timeRange, intervals);
			}
		}

		/// <summary>
		/// Gets a series of summary data values over a specific time range.
		/// </summary>
		/// <remarks>
		/// The time range of the attribute and the end time of the data reference are applied when data is retrieved.
		/// </remarks>
		/// <param name="timeRange">Range to summarize.</param>
		/// <param name="summaryType">One or more summary types.</param>
		/// <param name="calcBasis">Calculation basis.</param>
		/// <param name="timeType">Time stamp type.</param>
		/// <returns>A dictionary of each requested summary mapped to the resulting value.</returns>
		public IDictionary<AFSummaryTypes, AFValue> Summary(AFTimeRange timeRange, AFSummaryTypes summaryType, AFCalculationBasis calcBasis, AFTimestampCalculation timeType)
		{
			return SummaryInternal(AFDataCaller<IDictionary<AFSummaryTypes, AFValue>>.Sync, 
								   timeRange,
								   summaryType,
								   calcBasis,
								   timeType,
								   _inputProvider);
		}

		internal T SummaryInternal<T>(AFDataCaller<IDictionary<AFSummaryTypes, AFValue>, T> caller,
									  AFTimeRange timeRange,
									  AFSummaryTypes summaryType,
									  AFCalculationBasis calcBasis,
									  AFTimestampCalculation timeType,
                                      AFDataProvider inputProvider)
		{
			if (summaryType == AFSummaryTypes.None)
				throw new ArgumentOutOfRangeException("summaryType");

			// When caching is on, the cache path is used, and version partitioning only applies
			// without it.
			if (!CacheEnabled && IsRequestPartitionCheckRequired(timeRange))
			{
				IDictionary<AFSummaryTypes, AFValue> rawValues = PartitionedRecordedValues(timeRange,
																						   AFBoundaryType.Outside,
																						   null,
																						   null,
																						   false,
                                                                                           inputProvider).RawSummary(timeRange, 
																						               summaryType, 
																						               calcBasis, 
																						               timeType);
				foreach (KeyValuePair<AFSummaryTypes, AFValue> pair in rawValues)
				{
					pair.Value.Attribute = this.Attribute;
				}
				ConvertSummaryValues(rawValues, calcBasis, this.Attribute);
				return caller.Wrap(rawValues);
			}
			else
			{
				if (this.CacheEnabled)
				{
					CheckDataMethodSupport(Attribute, AFDataMethods.Summary);
					Type attributeType = this.Attribute.Type;
					CheckSummaryTypeAgainstAttributeType(summaryType, attributeType);

					AFValues cachedValues;
					// Time-weighted bases need the interpolated boundary values to weight the
					// first and last intervals.
					AFBoundaryType cacheBoundaryType = AFBoundaryType.Inside;
					// we need outside timestamps to calculate the TOTAL correctly w/ interpolated boundaries
					switch (calcBasis)
					{
						case AFCalculationBasis.TimeWeighted:
						case AFCalculationBasis.TimeWeightedContinuous:
						case AFCalculationBasis.TimeWeightedDiscrete:
							cacheBoundaryType = AFBoundaryType.Interpolated;
							break;
					}

					if (TryGetRecordedValuesFromCache(timeRange, cacheBoundaryType, true, out cachedValues, true))
					{
						try
						{
							IDictionary<AFSummaryTypes, AFValue> rawValues = cachedValues.RawSummary(timeRange, summaryType, calcBasis, timeType);
							foreach (KeyValuePair<AFSummaryTypes, AFValue> pair in rawValues)
							{
								pair.Value.Attribute = this.Attribute;
							}
							ConvertSummaryValues(rawValues, calcBasis, this.Attribute, true);
							return caller.Wrap(rawValues);
						}
						catch // rely on server query *if* there is a server query
						{
						}
					}
				}
			}

			return SummaryEvaluate(caller, timeRange, summaryType, calcBasis, timeType, inputProvider);
		}

		private T SummaryEvaluate<T>(AFDataCaller<IDictionary<AFSummaryTypes, AFValue>, T> caller,
									 AFTimeRange timeRange,
									 AFSummaryTypes summaryType,
									 AFCalculationBasis calcBasis,
									 AFTimestampCalculation timeType,
                                     AFDataProvider inputProvider)
		{
			CheckDataMethodSupport(Attribute, AFDataMethods.Summary | caller.RequiredDataMethods);
			if (Attribute.IsExcluded)
				return caller.Wrap(BuildSummaryExcludedValues(summaryType, timeRange));

			try
			{
				CheckReadDataPermission();
			}
			catch (Exception error)
			{
				return caller.Wrap(BuildSummaryExceptionValues(error, summaryType, timeRange));
			}
			AFDataReference dataReference = Attribute.DataReference;
			try
			{
				if (dataReference == null)
				{
					Type attributeType = this.Attribute.Type;
                    CheckSummaryTypeAgainstAttributeType(summaryType, attributeType);

					IDictionary<AFSummaryTypes, AFValue> values = (this.RecordedValuesInternal(AFDataCaller<AFValues>.Sync, timeRange, AFBoundaryType.Outside, null, null, false, _inputProvider)).RawSummary(timeRange, 
																													summaryType, 
																													calcBasis, 
																													timeType);
					UpdateSummaryResults(Attribute, timeRange, summaryType, calcBasis, ref values);
					return caller.Wrap(values);
				}
			}
			catch (Exception error)
			{
				return caller.Wrap(BuildSummaryExceptionValues(error, summaryType, timeRange));
			}
			var reference = new SummaryQuery(timeRange, summaryType, calcBasis, timeType);
			return caller.ExecuteQuery(reference, Attribute, dataReference, inputProvider, null);
		}

		internal static IDictionary<AFSummaryTypes, AFValue> UnpackSummaryFromSummaries(IDictionary<AFSummaryTypes, AFValues> summariesResult)
		{
			if (summariesResult == null)
				return null;

			var dict = summariesResult as ClientSideSummary<AFValues>;
			Dictionary<AFSummaryTypes, AFValue> nonCollectionDict;
			if (dict != null)
			{
				nonCollectionDict = new ClientSideSummary<AFValue>()
				{
					IsAttributeUomConverted = dict.IsAttributeUomConverted,
				};
			}
			else
			{
				nonCollectionDict = new Dictionary<AFSummaryTypes, AFValue>();
			}
			
			foreach (KeyValuePair<AFSummaryTypes, AFValues> pair in summariesResult)
			{
				// Summaries with no values are left out of the result.
				if (pair.Value.Count > 0)
				{
					nonCollectionDict.Add(pair.Key, pair.Value[0]);
				}
			}
			return nonCollectionDict;
		}

		internal static void UpdateSummaryResults(AFAttribute attribute, AFTimeRange timeRange, AFSummaryTypes summaryType, AFCalculationBasis calcBasis, ref IDictionary<AFSummaryTypes, AFValue> results)
		{
			if (results == null)
			{
				results = BuildSummaryNoDataValues(attribute, summaryType, timeRange);
			}

			foreach (KeyValuePair<AFSummaryTypes, AFValue> pair in results)
			{
				pair.Value.Attribute = attribute;
			}
			ConvertSummaryValues(results, calcBasis, attribute);
		}

		/// <summary>
		/// Gets a group of summary values for evenly spaced time ranges.
		/// </summary>
		/// <remarks>
		/// The time range of the attribute and the end time of the data reference are applied when data is retrieved.
		/// </remarks>
		/// <param name="timeRange">The range to summarize.</param>
		/// <param name="summaryDuration">Duration of each summary interval.</param>
		/// <param name="summaryType">One or more summaries.</param>
		/// <param name="calcBasis">Calculation basis.</param>
		/// <param name="timeType">Time stamp type.</param>
		/// <returns>
		/// A dictionary of each requested summary as a key, with each entry mapped to the resulting summarized value.
		/// </returns>
		public IDictionary<AFSummaryTypes, AFValues> Summaries(AFTimeRange timeRange, AFTimeSpan summaryDuration, AFSummaryTypes summaryType, AFCalculationBasis calcBasis, AFTimestampCalculation timeType)
		{
			return SummariesInternal(AFDataCaller<IDictionary<AFSummaryTypes, AFValues>>.Sync,
										timeRange,
										summaryDuration,
										summaryType,
										calcBasis,
										timeType,
                                        _inputProvider);
		}

		internal T SummariesInternal<T>(AFDataCaller<IDictionary<AFSummaryTypes, AFValues>, T> caller,
										AFTimeRange timeRange,
										AFTimeSpan summaryDuration,
										AFSummaryTypes summaryType,
										AFCalculationBasis calcBasis,
										AFTimestampCalculation timeType,
                                        AFDataProvider inputProvider)
		{
			if (summaryType == AFSummaryTypes.None)
				throw new ArgumentOutOfRangeException("summaryType");

			if (!CacheEnabled && IsRequestPartitionCheckRequired(timeRange))
			{
				IDictionary<AFSummaryTypes, AFValues> rawValues = PartitionedRecordedValues(timeRange,
																							AFBoundaryType.Outside,
																							null,
																							null,
																							false,
                                                                                            inputProvider).RawSummaries(timeRange, 
																						                     summaryDuration, 
																						                     summaryType, 
																						                     calcBasis, 
																						                     timeType);
				foreach (KeyValuePair<AFSummaryTypes, AFValues> pair in rawValues)
				{
					pair.Value.SetAttribute(Attribute, true);
				}
				ConvertSummaryValues(rawValues, calcBasis, this.Attribute);
				return caller.Wrap(rawValues);
			}
			else
			{
				if (this.CacheEnabled)
				{
					CheckDataMethodSupport(Attribute, AFDataMethods.Summaries);
					Type attributeType = this.Attribute.Type;
					CheckSummaryTypeAgainstAttributeType(summaryType, attributeType);

					AFValues cachedValues;
					AFBoundaryType cacheBoundaryType = AFBoundaryType.Inside;
					// we need outside timestamps to calculate the TOTAL correctly w/ interpolated boundaries
					switch (calcBasis)
					{
						case AFCalculationBasis.TimeWeighted:
						case AFCalculationBasis.TimeWeightedContinuous:
						case AFCalculationBasis.TimeWeightedDiscrete:
							cacheBoundaryType = AFBoundaryType.Interpolated;
							break;
					}

					if (TryGetRecordedValuesFromCache(timeRange, cacheBoundaryType, true, out cachedValues, true))
					{
						try
						{
							IDictionary<AFSummaryTypes, AFValues> rawValues = cachedValues.RawSummaries(timeRange, summaryDuration, summaryType, calcBasis, timeType);
							foreach (KeyValuePair<AFSummaryTypes, AFValues> pair in rawValues)
							{
								pair.Value.SetAttribute(Attribute, true);
							}
							ConvertSummaryValues(rawValues, calcBasis, this.Attribute, true);
							return caller.Wrap(rawValues);
						}
						catch // rely on server query *if* there is a server query
						{
						}
					}
				}
			}

			return SummariesEvaluate(caller, timeRange, summaryDuration, summaryType, calcBasis, timeType, inputProvider);
		}

		private T SummariesEvaluate<T>(AFDataCaller<IDictionary<AFSummaryTypes, AFValues>, T> caller,
									   AFTimeRange timeRange,
									   AFTimeSpan summaryDuration,
									   AFSummaryTypes summaryType,
									   AFCalculationBasis calcBasis,
									   AFTimestampCalculation timeType,
                                       AFDataProvider inputProvider)
		{
			try
			{
				CheckReadDataPermission();
			}
			catch (Exception error)
			{
				return caller.Wrap(BuildSummaryExceptionValuesCollections(error, summaryType, timeRange));
			}
			CheckDataMethodSupport(Attribute, AFDataMethods.Summaries | caller.RequiredDataMethods);
			AFDataReference dataReference = Attribute.DataReference;
			try
			{
				if (dataReference == null)
				{
					Type attributeType = this.Attribute.Type;
                    CheckSummaryTypeAgainstAttributeType(summaryType, attributeType);

					ClientSideSummary<AFValues> values = (this.RecordedValuesInternal(AFDataCaller<AFValues>.Sync, timeRange, AFBoundaryType.Outside, null, null, false, _inputProvider)).RawSummaries(timeRange, 
																												   summaryDuration, 
																												   summaryType, 
																												   calcBasis, 
																												   timeType);
					foreach (KeyValuePair<AFSummaryTypes, AFValues> pair in values)
					{
						pair.Value.SetAttribute(Attribute, true);
					}
					ConvertSummaryValues((IDictionary<AFSummaryTypes, AFValues>)values, calcBasis, this.Attribute);
					return caller.Wrap(values);
				}
			}
			catch (Exception error)
			{
				return caller.Wrap(BuildSummaryExceptionValuesCollections(error, summaryType, timeRange));
			}
			var reference = new SummariesQuery(timeRange, summaryDuration, summaryType, calcBasis, timeType);
			return caller.ExecuteQuery(reference, Attribute, dataReference, inputProvider, null);
		}


		/// <summary>
		/// Gets a group of filtered summaries for evenly spaced time ranges.
		/// </summary>
		/// <remarks>
		/// <p>The time range of the attribute and the end time of the data reference are applied when data is retrieved.</p>
		/// </remarks>
		/// <param name="timeRange">The range to be summarized.</param>
		/// <param name="summaryDuration">The duration of each summary interval.</param>
		/// <param name="filterExpression">AF Search filter to apply against the data.</param>
		/// <param name="summaryType">The combined set of one or more summaries. (e.g. Average | Maximum)</param>
		/// <param name="calcBasis">The desired calculation basis for summary evaluation.</param>
		/// <param name="sampleType">The type of samples desired over the query period.</param>
		/// <param name="sampleInterval">The desired interval between samples used in computing the filtered summaries.</param>
		/// <param name="timeType">The desired timestamp calculation for the returned summaries.</param>
		/// <returns>A dictionary of each requested summary mapped to the resulting filtered summaries <see cref="AFValues"/>.</returns>
		public IDictionary<AFSummaryTypes, AFValues> FilteredSummaries(AFTimeRange timeRange, AFTimeSpan summaryDuration, string filterExpression, AFSummaryTypes summaryType, AFCalculationBasis calcBasis, AFSampleType sampleType, AFTimeSpan sampleInterval, AFTimestampCalculation timeType)
		{
			var reference = new FilteredSummariesQuery(timeRange, 
													   summaryDuration, 
													   filterExpression,
													   summaryType, 
													   calcBasis, 
													   sampleType, 
													   sampleInterval, 
													   timeType);
			return FilteredSummaries(AFDataCaller<IDictionary<AFSummaryTypes, AFValues>>.Sync, reference);
		}

		internal T FilteredSummaries<T>(AFDataCaller<IDictionary<AFSummaryTypes, AFValues>, T> caller, FilteredSummariesQuery query)
		{
			if (IsRequestPartitionCheckRequired(query.TimeRangeToPartition))
			{
				IDictionary<AFSummaryTypes, AFValues> partitionedResults = PartitionedFilteredSummaries(query);
				return caller.Wrap(partitionedResults);
			}
			else
			{
				return FilteredSummariesInternal(caller, query);
			}
		}

		private T FilteredSummariesInternal<T>(AFDataCaller<IDictionary<AFSummaryTypes, AFValues>, T> caller, FilteredSummariesQuery query)
		{
			try
			{
				CheckReadDataPermission();
			}
			catch (Exception error)
			{
				return caller.Wrap(query.PackageError(Attribute, error));
			}
			CheckDataMethodSupport(Attribute, AFDataMethods.FilteredSummaries | caller.RequiredDataMethods);
			AFDataReference dataRef = Attribute.DataReference;
			if (dataRef == null)
			{
				return caller.Wrap(null);
			}
			return caller.ExecuteQuery(query, Attribute, dataRef, _inputProvider, null);
		}
		#endregion

		#region Write operations
		/// <summary>
		/// Write a value to the data reference and buffer operations.
		/// </summary>
		/// <param name="value">The value to be written.</param>
		/// <param name="option">The value used to specify how update should occur. See <see cref="AFUpdateOption"/>.</param>
		/// <exception cref="System.InvalidOperationException">If the data reference prohibits writing data.</exception>
		public void UpdateValue(AFValue value, AFUpdateOption option)
		{
			UpdateValue(value, option, BufferOption);
		}

		/// <summary>
		/// Write a value to the data reference using or not the update buffer.
		/// If the data reference does not support buffering, the value is written immediately.
		/// </summary>
		/// <param name="value">The value to be written.</param>
		/// <param name="option">The value used to specify how update should occur. See <see cref="AFUpdateOption"/>.</param>
		/// <param name="bufferOption">Buffering option for this call.</param>
		/// <exception cref="System.InvalidOperationException">If the data reference prohibits writing data.</exception>
		public void UpdateValue(AFValue value, AFUpdateOption option, AFBufferOption bufferOption)
		{
			if (value == null)
				throw new ArgumentNullException("value");

			CheckWriteDataPermission();
			Attribute.CheckWriteDataAllowed(value, false);

			// method could be filter or write
			if (bufferOption == AFBufferOption.DoNotBuffer || bufferOption == AFBufferOption.BufferIfPossible)
			{
				CheckDataMethodSupport(Attribute, AFDataMethods.UpdateValue);
			}
			else // bufferOption == AFBufferOption.Buffer only
			{
				CheckDataMethodSupport(Attribute, AFDataMethods.UpdateValue | AFDataMethods.Buffering);
			}
			AFDataReference dataRef = Attribute.DataReference;
			if (dataRef == null)
			{
				if (option == AFUpdateOption.Remove)
				{
					// Remove on an attribute with no data reference is done by storing DBNull.
					value.Value = DBNull.Value;
				}

				Attribute.SetValueInternal(null, value, true, true);
			}
			else
			{
				// we should always perform the conversion, otherwise the serialization may fail 
				value = Attribute.ConvertValueForSetValue(value);
				// A data reference without buffering support is called through the overload that
				// takes no buffer option.
				if ((Attribute.SupportedDataMethods & AFDataMethods.Buffering) == 0)
				{
					dataRef.UpdateValue(value, option);
				}
				else
				{
					dataRef.UpdateValue(value, option, bufferOption);
				}

				// Attribute may be an event frame attribute which gets the Start or
				// End Time snapshot value. These do not get updated by a setValue.
				Attribute.SetInternalAFValueIfCaptured(value, true);
			}
		}

		/// <summary>
		/// Writes the specified values through the data reference.
		/// </summary>
		/// <param name="values">The values to be written.</param>
		/// <param name="option">The value used to specify how update should occur. See <see cref="AFUpdateOption"/>.</param>
		/// <returns>
		/// The errors that occurred while writing, if any.
		/// </returns>
		/// <exception cref="T:System.InvalidOperationException">The underlying data reference is null.</exception>
		/// <exception cref="T:System.ArgumentNullException">The underlying data <paramref name="values"/> is null.</exception>
		/// <exception cref="T:System.ArgumentException">The underlying data <paramref name="values"/> is empty.</exception>
		public AFErrors<AFValue> UpdateValues(AFValues values, AFUpdateOption option)
		{
			return UpdateValues(values, option, BufferOption);
		}

		/// <summary>
		/// Writes the specified values through the data reference using the update buffer.
		/// </summary>
		/// <param name="values">The values to be written.</param>
		/// <param name="option">Represents Insert, Replace, or Remove options.</param>
		/// <param name="bufferOption">Buffering option for this call.</param>
		/// <returns>
		/// The errors that occurred while writing, if any.
		/// </returns>
		/// <exception cref="T:System.InvalidOperationException">The underlying data reference is null.</exception>
		/// <exception cref="T:System.ArgumentNullException">The underlying data <paramref name="values"/> is null.</exception>
		/// <exception cref="T:System.ArgumentException">The underlying data <paramref name="values"/> is empty.</exception>
		public AFErrors<AFValue> UpdateValues(AFValues values, AFUpdateOption option, AFBufferOption bufferOption)
		{
			if (values == null)
				throw new ArgumentNullException("values");
			if (values.Count <= 0)
				throw new ArgumentException(Properties.Resources.ERR_MUST_BE_GREATER_THAN_ZERO, "values");

			AFDataReference dataRef = this.Attribute.DataReference;
			if (dataRef == null)
			{
				throw new InvalidOperationException(AFSupport.FormatString(Properties.Resources.ERR_DATAREFERENCE_NOT_CONFIGURED, this.Attribute.FriendlyName())).SetNotRetryable(false);
			}

			// method could be filter or write
			if (bufferOption == AFBufferOption.DoNotBuffer || bufferOption == AFBufferOption.BufferIfPossible)
			{
				CheckDataMethodSupport(Attribute, AFDataMethods.UpdateValues);
			}
			else // bufferOption == AFBufferOption.Buffer only
			{
				CheckDataMethodSupport(Attribute, AFDataMethods.UpdateValues | AFDataMethods.Buffering);
			}
			
			AFErrors<AFValue> errors = null;
			try
			{
				CheckWriteDataPermission();

				// The attribute's snapshot is updated only for event frame elements.
				AFEventFrame ef = Attribute.Element as AFEventFrame; // defines if the attribute should also be updated
				AFValue capturedValue = GetCapturedValueWithinInputValuesAndConvertInputValues(values, ef, out errors);
				// If any value fails validation, nothing is written. Every value that does not
				// already have an error gets the aborted error.
				if (errors != null)
				{
					errors.AddErrorsMissing(values, new ArgumentException(Properties.Resources.ERR_Aborted_Invalid_Values_UpdateValues));
					return errors;
				}

				if ((Attribute.SupportedDataMethods & AFDataMethods.Buffering) == 0)
				{
					errors = dataRef.UpdateValues(values, option);
				}
				else
				{
					errors = dataRef.UpdateValues(values, option, bufferOption);
				}

				SetCapturedValueWithinInputValues(values, errors, ef, capturedValue);
			}
			catch (Exception error)
			{
				// A failure in the write marks every input value with that error.
				errors = new AFErrors<AFValue>();
				foreach (AFValue value in values)
				{
					errors.AddError(value, error);
				}
			}
			return errors;
		}

		/// <summary>
		/// Replaces values in a specified time range with new values. If the data reference does not support buffering operations, the value is written immediately.
		/// </summary>
		/// <param name="timeRange">A time range for which to replace values.</param>
		/// <param name="values">A new values to replace with.</param>
		/// <returns>
		/// The errors that occurred while writing, if any.
		/// </returns>
		/// <exception cref="System.InvalidOperationException">The underlying data reference is null.</exception>
		/// <exception cref="T:System.ArgumentNullException">The underlying data <paramref name="values"/> is null.</exception>
		public AFErrors<AFValue> ReplaceValues(AFTimeRange timeRange, AFValues values)
		{
			return ReplaceValues(timeRange, values, BufferOption);
		}

		/// <summary>
		/// Replaces values in a specified time range with new values. If the data reference does not support buffering operations, the value is written immediately.
		/// </summary>
		/// <param name="timeRange">A time range for which to replace values.</param>
		/// <param name="values">A new values to replace with</param>
		/// <param name="bufferOption">Buffering option for this call.</param>
		/// <returns>
		/// The errors that occurred while writing, if any.
		/// </returns>
		/// <exception cref="System.InvalidOperationException">The underlying data reference is null.</exception>
		/// <exception cref="T:System.ArgumentNullException">The underlying data <paramref name="values"/> is null.</exception>
		public AFErrors<AFValue> ReplaceValues(AFTimeRange timeRange, AFValues values, AFBufferOption bufferOption)
		{
			if (AFETWTraceProvider.IsEnabled(AFETWTraceLevel.Informational, AFETWTraceKeywords.Data))
				AFETWTrace.Write(AFETWTrace.Append(AFETWTrace.Append(AFETWTrace.Append("AFData.ReplaceValues", timeRange, null), values, null), bufferOption, null));

			if (values == null)
				throw new ArgumentNullException("values");

			AFDataReference dataRef = this.Attribute.DataReference;
			if (dataRef == null)
			{
				throw new InvalidOperationException(AFSupport.FormatString(Properties.Resources.ERR_DATAREFERENCE_NOT_CONFIGURED, this.Attribute.FriendlyName())).SetNotRetryable(false);
			}

			// method could be filter or write
			if (bufferOption == AFBufferOption.DoNotBuffer || bufferOption == AFBufferOption.BufferIfPossible)
			{
				CheckDataMethodSupport(Attribute, AFDataMethods.ReplaceRange);
			}
			else // bufferOption == AFBufferOption.Buffer only
			{
				CheckDataMethodSupport(Attribute, AFDataMethods.Buffering | AFDataMethods.ReplaceRange);
			}

			AFErrors<AFValue> errors = null;
			try
			{
				CheckWriteDataPermission();

				AFEventFrame ef = Attribute.Element as AFEventFrame; // defines if the attribute should also be updated
				AFValue capturedValue = GetCapturedValueWithinInputValuesAndConvertInputValues(values, ef, out errors);
				if (errors != null)
				{
					errors.AddErrorsMissing(values, new ArgumentException(Properties.Resources.ERR_Aborted_Invalid_Values_ReplaceValues));
					return errors;
				}

				if ((Attribute.SupportedDataMethods & AFDataMethods.Buffering) == 0)
				{
					errors = dataRef.ReplaceValues(timeRange, values);
				}
				else
				{
					errors = dataRef.ReplaceValues(timeRange, values, bufferOption);
				}
				SetCapturedValueWithinInputValues(values, errors, ef, capturedValue);
			}
			catch (Exception error)
			{
				errors = new AFErrors<AFValue>();
				if (values != null)
				{
					foreach (AFValue value in values)
					{
						errors.AddError(value, error);
					}
				}
			}
			return errors;
		}

		// For event frames, we need to get the captured value but not write it if there are errors
		private AFValue GetCapturedValueWithinInputValuesAndConvertInputValues(AFValues values, AFEventFrame ef, out AFErrors<AFValue> errors)
		{
			errors = null;
			bool isEventFrame = ef != null;
			AFValue capturedValue = null;
			if (values != null)
			{
				for (int index = 0; index < values.Count; index++)
				{
					try
					{
						AFValue value = values[index];
						Attribute.CheckWriteDataAllowed(value, false);
						value = Attribute.ConvertValueForSetValue(value);
						if (isEventFrame && Attribute.NeedToUpdateCapturedValue(ef, value))
						{
							capturedValue = value;
						}
						values[index] = value;
					}
					catch (Exception ex)
					{
						if (errors == null)
							errors = new AFErrors<AFValue>();
						errors.AddError(values[index], ex);
					}
				}
			}
			return capturedValue;
		}

		private void SetCapturedValueWithinInputValues(AFValues values, AFErrors<AFValue> errors, AFEventFrame ef, AFValue capturedValue)
		{
			// Handle ef here if the capturedValue had an error
			if (errors != null && capturedValue != null && errors.Errors.ContainsKey(capturedValue))
			{
				capturedValue = null;
				if (values != null)
				{
					for (int index = 0; index < values.Count; index++)
					{
						AFValue value = values[index];
						if (Attribute.NeedToUpdateCapturedValue(ef, value) && !errors.Errors.ContainsKey(value))
						{
							capturedValue = value;
						}
					}
				}
			}
			if (capturedValue != null)
			{
				Attribute.SetInternalAFValue(capturedValue, true, false);
			}
			else
			{
				// With no captured value, only a change event is raised so the snapshot refreshes.
				Attribute.AddValueChangedEvent(); // To update snapshot when updating multiple values
			}
		}

		/// <summary>
		/// Asynchronous method for: UpdateValues.
		/// </summary>
		/// <returns>
		/// A task that represents an asynchronous operation.
		/// </returns>
		public Task<AFErrors<AFValue>> UpdateValuesAsync(AFValues values, AFUpdateOption option, CancellationToken cancellationToken = default(CancellationToken))
		{
			return UpdateValuesAsync(values, option, BufferOption, cancellationToken);
		}

		/// <summary>
		/// Asynchronous method for: UpdateValues.
		/// </summary>
		/// <returns>
		/// A task that represents an asynchronous operation.
		/// </returns>
		public async Task<AFErrors<AFValue>> UpdateValuesAsync(AFValues values, AFUpdateOption option, AFBufferOption bufferOption, CancellationToken cancellationToken = default(CancellationToken))
		{
			if (values == null)
				throw new ArgumentNullException("values");
			if (values.Count <= 0)
				throw new ArgumentException(Properties.Resources.ERR_MUST_BE_GREATER_THAN_ZERO, "values");

			AFDataReference dataRef = this.Attribute.DataReference;
			if (dataRef == null)
			{
				throw new InvalidOperationException(AFSupport.FormatString(Properties.Resources.ERR_DATAREFERENCE_NOT_CONFIGURED, this.Attribute.FriendlyName())).SetNotRetryable(false);
			}

			// method could be filter or write
			if (bufferOption == AFBufferOption.DoNotBuffer || bufferOption == AFBufferOption.BufferIfPossible)
			{
				CheckDataMethodSupport(Attribute, AFDataMethods.UpdateValues | AFDataMethods.Asynchronous);
			}
			else // bufferOption == AFBufferOption.Buffer only
			{
				CheckDataMethodSupport(Attribute, AFDataMethods.UpdateValues | AFDataMethods.Buffering | AFDataMethods.Asynchronous);
			}
			AFErrors<AFValue> errors = null;
			try
			{
				CheckWriteDataPermission();
				AFEventFrame ef = Attribute.Element as AFEventFrame; // defines if the attribute should also be updated
				AFValue capturedValue = GetCapturedValueWithinInputValuesAndConvertInputValues(values, ef, out errors);
				if (errors != null)
				{
					errors.AddErrorsMissing(values, new ArgumentException(Properties.Resources.ERR_Aborted_Invalid_Values_UpdateValues));
					return errors;
				}

				if ((Attribute.SupportedDataMethods & AFDataMethods.Buffering) == 0)
				{
					errors = await dataRef.UpdateValuesAsync(values, option, cancellationToken).ConfigureAwait(false);
				}
				else
				{
					errors = await dataRef.UpdateValuesAsync(values, option, bufferOption, cancellationToken).ConfigureAwait(false);
				}
				SetCapturedValueWithinInputValues(values, errors, ef, capturedValue);
			}
			catch (OperationCanceledException)
			{
				// Cancellation is passed on to the caller and not turned into per-value errors.
				throw;
			}
			catch (Exception error)
			{
				errors = new AFErrors<AFValue>();
				foreach (AFValue value in values)
				{
					errors.AddError(value, error);
				}
			}
			return errors;
		}
		/// <summary>
		/// Asynchronous method for: ReplaceValues.
		/// </summary>
		/// <returns>
		/// A task that represents an asynchronous operation.
		/// </returns>
		public Task<AFErrors<AFValue>> ReplaceValuesAsync(AFTimeRange timeRange, AFValues values, CancellationToken cancellationToken = default(CancellationToken))
		{
			return ReplaceValuesAsync(timeRange, values, BufferOption, cancellationToken);
		}

		/// <summary>
		/// Asynchronous method for: ReplaceValues.
		/// </summary>
		/// <returns>
		/// A task that represents an asynchronous operation.
		/// </returns>
		public async Task<AFErrors<AFValue>> ReplaceValuesAsync(AFTimeRange timeRange, AFValues values, AFBufferOption bufferOption, CancellationToken cancellationToken = default(CancellationToken))
		{
			if (AFETWTraceProvider.IsEnabled(AFETWTraceLevel.Informational, AFETWTraceKeywords.Data))
				AFETWTrace.Write(AFETWTrace.Append(AFETWTrace.Append(AFETWTrace.Append("AFData.ReplaceValuesAsync", timeRange, null), values, null), bufferOption, null));
			if (values == null)
				throw new ArgumentNullException("values");

			AFDataReference dataRef = this.Attribute.DataReference;
			if (dataRef == null)
			{
				throw new InvalidOperationException(AFSupport.FormatString(Properties.Resources.ERR_DATAREFERENCE_NOT_CONFIGURED, this.Attribute.FriendlyName())).SetNotRetryable(false);
			}

			// method could be filter or write
			if (bufferOption == AFBufferOption.DoNotBuffer || bufferOption == AFBufferOption.BufferIfPossible)
			{
				CheckDataMethodSupport(Attribute, AFDataMethods.Asynchronous | AFDataMethods.ReplaceRange);
			}
			else // bufferOption == AFBufferOption.Buffer only
			{
				CheckDataMethodSupport(Attribute, AFDataMethods.Buffering | AFDataMethods.Asynchronous | AFDataMethods.ReplaceRange);
			}
			
			AFErrors<AFValue> errors = null;
			try
			{
				CheckWriteDataPermission();
				AFEventFrame ef = Attribute.Element as AFEventFrame; // defines if the attribute should also be updated
				AFValue capturedValue = GetCapturedValueWithinInputValuesAndConvertInputValues(values, ef, out errors);
				if (errors != null)
				{
					errors.AddErrorsMissing(values, new ArgumentException(Properties.Resources.ERR_Aborted_Invalid_Values_ReplaceValues));
					return errors;
				}

				if ((Attribute.SupportedDataMethods & AFDataMethods.Buffering) == 0)
				{
					errors = await dataRef.ReplaceValuesAsync(timeRange, values, cancellationToken).ConfigureAwait(false);
				}
				else
				{
					errors = await dataRef.ReplaceValuesAsync(timeRange, values, bufferOption, cancellationToken).ConfigureAwait(false);
				}
				SetCapturedValueWithinInputValues(values, errors, ef, capturedValue);
			}
			catch (OperationCanceledException)
			{
				throw;
			}
			catch (Exception error)
			{
				errors = new AFErrors<AFValue>();
				if (values != null)
				{
					foreach (AFValue value in values)
					{
						errors.AddError(value, error);
					}
				}
			}
			return errors;
		}
		#endregion

		#region Read operations (async)
		#region Unary retrieval functions
		/// <summary>
		/// Asynchronous method for: EndOfStream.
		/// </summary>
		/// <returns>
		/// A task that represents an asynchronous operation.
		/// </returns>
		public Task<AFValue> EndOfStreamAsync(UOM desiredUOM, CancellationToken cancellationToken = default(CancellationToken))
		{
			return RecordedValueAsync(AFTime.MaxValue, AFRetrievalMode.AtOrBefore, desiredUOM, cancellationToken);
		}

		/// <summary>
		/// Asynchronous method for: RecordedValue.
		/// </summary>
		/// <returns>
		/// A task that represents an asynchronous operation.
		/// </returns>
		public Task<AFValue> RecordedValueAsync(AFTime time, AFRetrievalMode mode, UOM desiredUOM, CancellationToken cancellationToken = default(CancellationToken))
		{
			return RecordedValueWithVersionAndCacheCheck(AFDataCaller<AFValue>.CreateAsync(cancellationToken), 
														 time, 
														 mode, 
														 desiredUOM
														 );
		}

		/// <summary>
		/// Asynchronous method for: InterpolatedValue.
		/// </summary>
		/// <returns>
		/// A task that represents an asynchronous operation.
		/// </returns>
		public Task<AFValue> InterpolatedValueAsync(AFTime time, UOM desiredUOM, CancellationToken cancellationToken = default(CancellationToken))
		{
			return InterpolatedValueWithVersionAndCacheCheck(AFDataCaller<AFValue>.CreateAsync(cancellationToken), time, desiredUOM);
		}
		#endregion

		#region Value[s] retrieval functions
		/// <summary>
		/// Asynchronous method for: InterpolatedValues.
		/// </summary>
		/// <returns>
		/// A task that represents an asynchronous operation.
		/// </returns>
		public Task<AFValues> InterpolatedValuesAsync(AFTimeRange timeRange, AFTimeSpan interval, UOM desiredUOM, string filterExpression, bool includeFilteredValues, CancellationToken cancellationToken = default(CancellationToken))
		{
			return InterpolatedValuesInternal(AFDataCaller<AFValues>.CreateAsync(cancellationToken),
												timeRange,
												interval,
												desiredUOM,
												filterExpression,
												includeFilteredValues,
                                                _inputProvider);
		}

		/// <summary>
		/// Asynchronous method for: InterpolatedValuesAtTimes.
		/// </summary>
		/// <returns>
		/// A task that represents an asynchronous operation.
		/// </returns>
		public Task<AFValues> InterpolatedValuesAtTimesAsync(IList<AFTime> times, UOM desiredUOM, string filterExpression, bool includeFilteredValues, CancellationToken cancellationToken = default(CancellationToken))
		{
			return InterpolatedValuesAtTimesInternal(AFDataCaller<AFValues>.CreateAsync(cancellationToken),
													  times,
													  desiredUOM,
													  filterExpression,
													  includeFilteredValues,
                                                      _inputProvider);
		}

		/// <summary>
		/// Asynchronous method for: RecordedValues.
		/// </summary>
		/// <returns>
		/// A task that represents an asynchronous operation.
		/// </returns>
		public Task<AFValues> RecordedValuesAsync(AFTimeRange timeRange, AFBoundaryType boundaryType, UOM desiredUOM, string filterExpression, bool includeFilteredValues, int maxCount = 0, CancellationToken cancellationToken = default(CancellationToken))
		{
			return RecordedValuesInternalWithCacheCheck(AFDataCaller<AFValues>.CreateAsync(cancellationToken),
														timeRange,
														boundaryType,
														desiredUOM,
														filterExpression,
														includeFilteredValues,
                                                        _inputProvider,
														maxCount,
                                                        isPublicCall: true);
		}

		/// <summary>
		/// Asynchronous method for: RecordedValuesByCount.
		/// </summary>
		/// <returns>
		/// A task that represents an asynchronous operation.
		/// </returns>
		public Task<AFValues> RecordedValuesByCountAsync(AFTime startTime, int count, bool forward, AFBoundaryType boundaryType, UOM desiredUOM, string filterExpression, bool includeFilteredValues, CancellationToken cancellationToken = default(CancellationToken))
		{
			return RecordedValuesByCountInternal(AFDataCaller<AFValues>.CreateAsync(cancellationToken),
													startTime, 
													count, 
													forward, 
													boundaryType, 
													desiredUOM, 
													filterExpression, 
													includeFilteredValues,
                                                    _inputProvider);
		}

		/// <summary>
		/// Asynchronous method for: RecordedValuesAtTimes.
		/// </summary>
		/// <returns>
		/// A task that represents an asynchronous operation.
		/// </returns>
		public Task<AFValues> RecordedValuesAtTimesAsync(IList<AFTime> times, AFRetrievalMode mode, UOM desiredUOM, CancellationToken cancellationToken = default(CancellationToken))
		{
			return RecordedValuesAtTimesInternal(AFDataCaller<AFValues>.CreateAsync(cancellationToken),
													times, 
													mode, 
													desiredUOM,
                                                     _inputProvider);
		}
		#endregion

		#region Computed Data
		/// <summary>
		/// Asynchronous method for: PlotValues.
		/// </summary>
		/// <returns>
		/// A task that represents an asynchronous operation.
		/// </returns>
		public Task<AFValues> PlotValuesAsync(AFTimeRange timeRange, int intervals, UOM desiredUOM, CancellationToken cancellationToken = default(CancellationToken))
		{
			return PlotValuesInternal(AFDataCaller<AFValues>.CreateAsync(cancellationToken),
										timeRange,
										intervals,
										desiredUOM,
                                        _inputProvider);
		}

		/// <summary>
		/// Asynchronous method for: Summary.
		/// </summary>
		/// <returns>
		/// A task that represents an asynchronous operation.
		/// </returns>
		public Task<IDictionary<AFSummaryTypes, AFValue>> SummaryAsync(AFTimeRange timeRange, AFSummaryTypes summaryType, AFCalculationBasis calculationBasis, AFTimestampCalculation timeType, CancellationToken cancellationToken = default(CancellationToken))
		{
			return SummaryInternal(AFDataCaller<IDictionary<AFSummaryTypes, AFValue>>.CreateAsync(cancellationToken),
									timeRange, 
									summaryType, 
									calculationBasis,
									timeType,
                                    _inputProvider);
		}

		/// <summary>
		/// Asynchronous method for: Summaries.
		/// </summary>
		/// <returns>
		/// A task that represents an asynchronous operation.
		/// </returns>
		public Task<IDictionary<AFSummaryTypes, AFValues>> SummariesAsync(AFTimeRange timeRange, AFTimeSpan summaryDuration, AFSummaryTypes summaryType, AFCalculationBasis calculationBasis, AFTimestampCalculation timeType, CancellationToken cancellationToken = default(CancellationToken))
		{
			return SummariesInternal(AFDataCaller<IDictionary<AFSummaryTypes, AFValues>>.CreateAsync(cancellationToken),
										timeRange, 
										summaryDuration, 
										summaryType, 
										calculationBasis, 
										timeType,
                                        _inputProvider);
		}

		/// <summary>
		/// Asynchronous method for: FilteredSummaries.
		/// </summary>
		/// <returns>
		/// A task that represents an asynchronous operation.
		/// </returns>
		public Task<IDictionary<AFSummaryTypes, AFValues>> FilteredSummariesAsync(AFTimeRange timeRange, AFTimeSpan summaryDuration,  string filterExpression, AFSummaryTypes summaryType, AFCalculationBasis calculationBasis, AFSampleType sampleType, AFTimeSpan sampleInterval, AFTimestampCalculation timeType, CancellationToken cancellationToken = default(CancellationToken))
		{
			var reference = new FilteredSummariesQuery(timeRange, 
													   summaryDuration, 
													   filterExpression,
													   summaryType, 
													   calculationBasis, 
													   sampleType, 
													   sampleInterval, 
													   timeType);
			return FilteredSummaries(AFDataCaller<IDictionary<AFSummaryTypes, AFValues>>.CreateAsync(cancellationToken), reference);
		}
		#endregion
		#endregion

		#region Range Handling

		#region Range helpers
		internal bool CanCrossVersionBoundaries()
		{
			// The result is computed once per instance and reused on later calls.
			if (!_canCrossMultipleBoundariesChecked)
			{
				_canCrossMultipleBoundaries = CanCrossVersionBoundaries(this.Attribute);
				_canCrossMultipleBoundariesChecked = true;
			}
			return _canCrossMultipleBoundaries;
		}

		private static bool CanCrossVersionBoundaries(AFAttribute attribute)
		{
			IAFVersionable v = attribute.Element as IAFVersionable;
			// Crossing is possible only for a versionable element that is not pinned to a query
			// date, and that has several versions or a bounded start.
			return (v != null &&
						 (AFVersion.GetQueryDate(attribute.Element) >= AFTime.MaxValue) &&
						 (v.Version.HasMultipleVersions || v.Version.EffectiveDate > AFTime.MinValue));
		}

		internal bool IsRequestPartitionCheckRequired(AFTimeRange range)
		{
			return (CanCrossVersionBoundaries() && !IsWithinEffectiveRange(this.Attribute, range));
		}

		internal static bool IsRequestPartitionCheckRequired(AFAttribute attribute, AFTimeRange range)
		{
			if (attribute == null)
			{
				throw new ArgumentNullException("attribute");
			}
			return (CanCrossVersionBoundaries(attribute) && !IsWithinEffectiveRange(attribute, range));
		}

		private static bool IsWithinEffectiveRange(AFAttribute attribute, AFTimeRange range)
		{
			// The range is normalized. The end time is exclusive of the effective end.
			if (range.StartTime > range.EndTime)
			{
				range = new AFTimeRange(range.EndTime, range.StartTime);
			}
			return range.StartTime >= ((IAFVersionable)attribute.Element).Version.EffectiveDate 
				&& range.EndTime < attribute.EffectiveEndTime;
		}
		#endregion

		#region RecordedValues Range Handling
		#region Private Helpers

		private class RequestRange : ICloneable
		{
			public AFTime StartTime { get; set; }
			public AFTime EndTime { get; set; }
			public bool IsUsed { get; set; }
			public bool IsGap { get; set; }
			public bool IsBoundaryRange { get; set; }
			public AFAttribute Attribute { get; set; }
			public List<AFTime> InterpolatedTimestamps { get; set; } // valid values (to be included)
			public int Intervals { get; set; } // valid only for PlotValues call
			public AFTime EffectiveDate { get; set; }
			public AFTime IneffctiveDate { get; set; }

			public object Clone()
			{
				return this.MemberwiseClone();
			}

			public void SetEffectiveRange()
			{
				EffectiveDate = StartTime;
				IneffctiveDate = EndTime;
			}
		}

		private void AddRecordedGapValues(RequestRange request, AFValues results, AFBoundaryType boundaryType, bool reverse, bool isFirst, int maxCount)
		{
			// Add in the gap value first
			if (request.IsGap)
			{
				if (!request.IsBoundaryRange) // Interior Gap Value
				{
					if (!reverse)
					{
						// An interior gap contributes no-data markers at both of its ends, in
						// request order, each one respecting maxCount.
						if (results.Count < maxCount)
							results.Add(AFValue.CreateSystemStateValue(this.Attribute, AFSystemStateCode.NoData, request.StartTime));	// See DevSup #165966
						if (results.Count < maxCount)
							results.Add(AFValue.CreateSystemStateValue(this.Attribute, AFSystemStateCode.NoData, request.EndTime));
					}
					else
					{
						if (results.Count < maxCount)
							results.Add(AFValue.CreateSystemStateValue(this.Attribute, AFSystemStateCode.NoData, request.EndTime));
						if (results.Count < maxCount)
							results.Add(AFValue.CreateSystemStateValue(this.Attribute, AFSystemStateCode.NoData, request.StartTime));
					}
				}
				else if (request.IsBoundaryRange && isFirst)
				{
					// A leading boundary gap gives one marker. Inside puts it at the range end,
					// Interpolated at the range start, and Outside at the version edge, with the
					// roles swapped when reversed.
					if (results.Count < maxCount)
					{
						switch (boundaryType)
						{
							case AFBoundaryType.Inside:
								if (!reverse)
								{
									results.Add(AFValue.CreateSystemStateValue(this.Attribute, AFSystemStateCode.NoData, request.EndTime));
								}
								else
								{
									results.Add(AFValue.CreateSystemStateValue(this.Attribute, AFSystemStateCode.NoData, request.StartTime));
								}
								break;
							case AFBoundaryType.Interpolated:
								if (!reverse)
								{
									results.Add(AFValue.CreateSystemStateValue(this.Attribute, AFSystemStateCode.NoData, request.StartTime));
								}
								else
								{
									results.Add(AFValue.CreateSystemStateValue(this.Attribute, AFSystemStateCode.NoData, request.EndTime));
								}
								break;
							case AFBoundaryType.Outside:
								if (!reverse)
								{
									results.Add(AFValue.CreateSystemStateValue(this.Attribute, AFSystemStateCode.NoData, request.EffectiveDate));
								}
								else
								{
									results.Add(AFValue.CreateSystemStateValue(this.Attribute, AFSystemStateCode.NoData, request.IneffctiveDate));
								}
								break;
						}
					}
				}
				else if (request.IsBoundaryRange && !isFirst && results.Count < maxCount)
				{
					switch (boundaryType)
					{
						case AFBoundaryType.Inside:
							if (!reverse)
							{
								results.Add(AFValue.CreateSystemStateValue(this.Attribute, AFSystemStateCode.NoData, request.StartTime));
							}
							else
							{
								results.Add(AFValue.CreateSystemStateValue(this.Attribute, AFSystemStateCode.NoData, request.EndTime));
							}
							break;
						case AFBoundaryType.Interpolated:
							if (!reverse)
							{
								results.Add(AFValue.CreateSystemStateValue(this.Attribute, AFSystemStateCode.NoData, request.EndTime));
							}
							else
							{
								results.Add(AFValue.CreateSystemStateValue(this.Attribute, AFSystemStateCode.NoData, request.StartTime));
							}
							break;
						case AFBoundaryType.Outside:
							if (!reverse)
							{
								results.Add(AFValue.CreateSystemStateValue(this.Attribute, AFSystemStateCode.NoData, request.IneffctiveDate));
							}
							else
							{
								results.Add(AFValue.CreateSystemStateValue(this.Attribute, AFSystemStateCode.NoData, request.EffectiveDate));
							}
							break;
					}
				}
			}
		}
		#endregion


		// Creates a set of request ranges based on any version numbers that the attribute contains.
		// If the attribute contains PlotValues, the Intervals field will be correctly assigned
		// based upon the percentage each range is from the overall time (used to ensure representative
		// plotting at the edges.)

		#region RecordedValues & Partition Helpers
		internal AFValues PartitionedRecordedValues(AFTimeRange timeRange, 
													AFBoundaryType boundaryType, 
													UOM desiredUOM, 
													string filterExpression, 
													bool includeFilteredValues,
                                                    AFDataProvider inputProvider,
													int maxCount = int.MaxValue,
													bool isByCount = false,
													bool forward = true)
		{
			// Partitioning works on an ascending range. The direction is remembered and applied
			// again to the request order and the results.
			bool isReverse = timeRange.StartTime > timeRange.EndTime;
			if (isReverse) // normalize the time range.
				timeRange = new AFTimeRange(timeRange.EndTime, timeRange.StartTime);

			List<RequestRange> requestList = this.PartitionRequestsAcrossAttributeVersions(new[] { timeRange.StartTime, timeRange.EndTime }, AFDataMethods.RecordedValues);
			AFValue lastValue = null;
			AFValues results = new AFValues();
			if (isReverse)
				requestList.Reverse();

			if (requestList.Count > 0)
			{
				bool isFirstArchiveRequest = true;
				// With a single range, the range is both first and last, so it is treated as the
				// final boundary range and not as the leading one.
				if (requestList.Count == 1)
					isFirstArchiveRequest = false;
				foreach (RequestRange request in requestList)
				{
					AFValues recordedValues = null;
					bool notSupportedFilter = !request.IsGap && !(request.Attribute.IsSupportedDataMethod(AFDataMethods.Filters)) && !string.IsNullOrEmpty(filterExpression);
					if (request.IsGap)
						AddRecordedGapValues(request, results, boundaryType, isReverse, isFirstArchiveRequest, maxCount);
					else if (notSupportedFilter)
					{
						NotSupportedException nse = new NotSupportedException(AFSupport.FormatString(Properties.Resources.ERR_FILTERS_NOT_SUPPORTED, request.Attribute.FriendlyName()));
						if (!isReverse)
						{
							if (results.Count < maxCount)
								results.Add(new AFValue(request.Attribute, nse, request.StartTime));
							if (results.Count < maxCount)
								results.Add(new AFValue(request.Attribute, nse, request.EndTime));
						}
						else
						{
							if (results.Count < maxCount)
								results.Add(new AFValue(request.Attribute, nse, request.EndTime));
							if (results.Count < maxCount)
								results.Add(new AFValue(request.Attribute, nse, request.StartTime));
						}
					}
					else if (request.Attribute != null)
					{
						AFTimeRange rangeToUse = (!isReverse) ? 
												 			new AFTimeRange(request.StartTime, request.EndTime) : 
												 			new AFTimeRange(request.EndTime, request.StartTime);
						// This is the number of values still allowed before the overall maxCount
						// is reached. A value of 0 keeps the "no limit" meaning.
						int newMaxCount = (maxCount == 0) ? 0 : maxCount - results.Count;
						// Outside boundaries, and the trailing boundary range, can return an extra
						// value that is dropped after trimming. A limit of 1 is raised to 2
						// because a count of 1 is rejected for those boundary types.
						bool addExtraValue = ((boundaryType == AFBoundaryType.Outside || (request.IsBoundaryRange && !isFirstArchiveRequest))
											  && newMaxCount == 1);
						if (addExtraValue)
							newMaxCount++;
						if (boundaryType == AFBoundaryType.Interpolated)
						{
							// For Interpolated boundary type, the interpolated value @ the rangeToUse.End Time is needed.
							// So we need to adjust the request boundary for the last range for requesting a value closer to the end.
							if (request.IsBoundaryRange && !isFirstArchiveRequest && isByCount) // only for boundary ranges same as interior ranges do not need this.
								recordedValues = request.Attribute.Data.RecordedValuesByCountEvaluate(AFDataCaller<AFValues>.Sync, rangeToUse.StartTime, maxCount - results.Count, forward, AFBoundaryType.Interpolated, desiredUOM, filterExpression, includeFilteredValues, inputProvider);
							else
								recordedValues = request.Attribute.Data.RecordedValuesEvaluate(AFDataCaller<AFValues>.Sync, rangeToUse, AFBoundaryType.Interpolated, desiredUOM, filterExpression, includeFilteredValues, inputProvider, newMaxCount);
						}
						else if (!request.IsBoundaryRange) // interior versions just build up a range
						{
							recordedValues = request.Attribute.Data.RecordedValuesEvaluate(AFDataCaller<AFValues>.Sync, rangeToUse, AFBoundaryType.Interpolated, desiredUOM, filterExpression, includeFilteredValues, inputProvider, newMaxCount);
						}
						else // Boundary Request Values w/ indeterminate versions
						{
							if (!isFirstArchiveRequest && isByCount)
							{
								// determine what is the actual dataset boundary: is it interpolated, inside, outside etc.

								AFBoundaryType dataSetBoundary = AFBoundaryType.Outside; // will be used for boundary ranges which are interior in a multi-region context (hence use outside)
								if (requestList.Count == 1 && !isReverse)
								{
									if (rangeToUse.StartTime != request.EffectiveDate)
										dataSetBoundary = boundaryType;
								}
								if (dataSetBoundary == AFBoundaryType.Outside && boundaryType == AFBoundaryType.Inside)
								{
									addExtraValue = true;
								}
								int newCount = maxCount - results.Count + (addExtraValue ? 1 : 0);
								if (newCount == 1)
									newCount++; // ensure backward works
								recordedValues = request.Attribute.Data.RecordedValuesByCountEvaluate(AFDataCaller<AFValues>.Sync, rangeToUse.StartTime, newCount, forward, dataSetBoundary, desiredUOM, filterExpression, includeFilteredValues, inputProvider);
							}
							else
							{
								AFBoundaryType boundaryForQuery = AFBoundaryType.Outside;
								int newCountForRequest = newMaxCount;
								if (!forward && isByCount && boundaryType == AFBoundaryType.Inside)
								{
									newCountForRequest = (newMaxCount == 0) ? newMaxCount : newMaxCount + 1;
								}
								recordedValues = request.Attribute.Data.RecordedValuesEvaluate(AFDataCaller<AFValues>.Sync, rangeToUse, boundaryForQuery, desiredUOM, filterExpression, includeFilteredValues, inputProvider, newCountForRequest);
							}
							if (recordedValues.Count > 0)
							{
								if (isReverse)
								{
									bool doReverse = true;

									// A zero-span range gives no direction, so the values are
									// reversed only when they are not already in ascending order.
									if (rangeToUse.Span == TimeSpan.Zero)
									{
										List<AFTime> timestamps = new List<AFTime>(recordedValues.Select(r => r.Timestamp));
										bool isForwardArray;
										doReverse = !(IsTimeArrayMonotonic(timestamps, out isForwardArray) && isForwardArray);
									}
									if (doReverse)
									{
										// Values are reversed into ascending order before
										// trimming, and the range is rebuilt ascending to match,
										// because the trim helpers assume forward order.
										recordedValues.Reverse(); // important here to reverse before trim so the trim orders correctly
										rangeToUse = new AFTimeRange(request.StartTime, request.EndTime);
									}
								}

								if (requestList.Count == 1)
								{
									if (recordedValues[0].Timestamp < request.EffectiveDate || recordedValues[0].IsNoDataState)
									{
										if (boundaryType == AFBoundaryType.Inside && request.StartTime != request.EffectiveDate)
										{
											TrimEventsAtEndPoints(rangeToUse, EndPointProcessMode.StartTime, true, recordedValues);
										}
										else
										{
											PartitionedResultTrimAndInterpolateAtStart(recordedValues, request.EffectiveDate, rangeToUse, EndPointProcessMode.StartTime);
										}
									}
								}
								else if (requestList.Count > 1)
								{									
									// The leading range of a forward request, or the trailing
									// range of a reverse request, ends at a version boundary. Its
									// end is trimmed and interpolated there. The other boundary
									// range is handled at its start.
									if ((isFirstArchiveRequest && !isReverse) || (!isFirstArchiveRequest && isReverse))
									{
										EndPointProcessMode epm = (boundaryType == AFBoundaryType.Inside) ? EndPointProcessMode.Both : EndPointProcessMode.EndTime;
										PartitionedResultTrimAndInterpolateAtEnd(recordedValues, request.EndTime, rangeToUse, epm);
									}
									else
									{
										EndPointProcessMode epm = (boundaryType == AFBoundaryType.Inside) ? EndPointProcessMode.Both : EndPointProcessMode.StartTime;
										PartitionedResultTrimAndInterpolateAtStart(recordedValues, request.StartTime, rangeToUse, epm);
									}
								}
								if (isReverse)
								{
									recordedValues.Reverse();
								}
								// This removes the extra value that was requested to satisfy the
								// count rules of the data reference.
								if (addExtraValue)
									recordedValues.RemoveAt(recordedValues.Count - 1);
							}
						}

						if (recordedValues != null && recordedValues.Count > 0)
						{
							IEnumerator<AFValue> valuesEnumerator = recordedValues.GetEnumerator();
							bool isFirstValue = true;

							while (valuesEnumerator.MoveNext() && (results.Count < maxCount))
							{	// dupe test: if includeFiltered, the ranges could return the same value twice (it's the filtered value)...
								// With filtered values included, neighboring ranges can both
								// report the same filtered marker. The second one is skipped.
								if (isFirstValue && includeFilteredValues)
								{
									if (lastValue != null && lastValue.IsFilteredState && valuesEnumerator.Current.IsFilteredState)
									{
										bool atEndOfSet = !valuesEnumerator.MoveNext();
										if (atEndOfSet)
											break;
									}
								}
								isFirstValue = false;
								lastValue = valuesEnumerator.Current;
								results.Add(valuesEnumerator.Current);
							}
						}
					}
					else
					{
						throw new InvalidOperationException();
					}
					// Once maxCount is reached the remaining ranges are not queried.
					if (results.Count >= maxCount)
						break;
					isFirstArchiveRequest = false;
				}
			}
			else
			{
				// With no ranges at all, the result is no-data markers at both ends, limited by
				// maxCount.
				results.Add(AFValue.CreateSystemNoDataFound(this.Attribute, timeRange.StartTime));
				if (results.Count < maxCount)
					results.Add(AFValue.CreateSystemNoDataFound(this.Attribute, timeRange.EndTime));
			}
			results.SetAttribute(Attribute, true);
			return results;
		}

		// Requirements: requestResults is in correct time order. Processing is always done on the "last" request appended to the result array.
		private static void PartitionedResultTrimAndInterpolateAtEnd(AFValues requestResults, AFTime interpolateTime, AFTimeRange currentRange, EndPointProcessMode processEndPoint)
		{
			// Interpolated value might be outside the currentRange!
			AFValue interpolatedValue = requestResults.InterpolatedValue(interpolateTime, 0);
			// The interpolation is taken before trimming because it may need events that the trim
			// removes. It is added only if no event already sits exactly at the interpolation
			// time.
			TrimEventsAtEndPoints(currentRange, processEndPoint, true, requestResults);
			if (interpolatedValue != null)
			{
				if (requestResults.Count > 0)
				{
					if (!requestResults[requestResults.Count - 1].Timestamp.Equals(interpolateTime))
					{
						requestResults.Add(interpolatedValue);
					}
				}
				else if (requestResults.Count == 0)
				{
					requestResults.Add(interpolatedValue);
				}
			}
		}


		private static void PartitionedResultTrimAndInterpolateAtStart(AFValues requestResults, AFTime interpolateTime, AFTimeRange currentRange, EndPointProcessMode processEndPoint)
		{
			// Interpolated value might be outside the currentRange!
			AFValue interpolatedValue = requestResults.InterpolatedValue(interpolateTime, 0);
			// This is the same as the end variant, except the interpolated value is inserted at
			// the front.
			TrimEventsAtEndPoints(currentRange, processEndPoint, true, requestResults);
			if (interpolatedValue != null)
			{
				if (requestResults.Count > 0)
				{
					if (!requestResults[0].Timestamp.Equals(interpolateTime))
					{
						requestResults.Insert(0, interpolatedValue);
					}
				}
				else if (requestResults.Count == 0)
				{
					requestResults.Add(interpolatedValue);
				}
			}
		}
		#endregion

		#region FilteredSummaries & Partition Helpers
		// Partition version of FilteredSummaries
		private IDictionary<AFSummaryTypes, AFValues> PartitionedFilteredSummaries(FilteredSummariesQuery query)
		{
			AFTimeRange rangeToQuery = query.TimeRangeToPartition;
		
			bool isReverse = rangeToQuery.StartTime > rangeToQuery.EndTime;
			if (isReverse) // normalize range.
				rangeToQuery = new AFTimeRange(rangeToQuery.EndTime, rangeToQuery.StartTime);

			List<RequestRange> requestList = this.PartitionRequestsAcrossAttributeVersions(new[] { rangeToQuery.StartTime, rangeToQuery.EndTime },
																							AFDataMethods.FilteredSummaries,
																							summaryDuration: query.SummaryDuration);

			Dictionary<AFSummaryTypes, AFValues> resultsCollection = new Dictionary<AFSummaryTypes, AFValues>();
			AFSummaryTypesHelper helper = query.SummaryHelper;
			foreach (AFSummaryTypes summaryType in helper.OutputSummaryTypes)
			{
				resultsCollection.Add(summaryType, new AFValues());
			}

			if (requestList.Count > 0)
			{
				foreach (RequestRange request in requestList)
				{
					IDictionary<AFSummaryTypes, AFValues> partialSummaryResults = null;
					if (request.IsGap)
					{
						foreach (KeyValuePair<AFSummaryTypes, AFValues> valueSet in resultsCollection)
						{
							if (query.TimeType != AFTimestampCalculation.MostRecentTime)
							{
								// Some summaries like variance or range may, with one valid sample, have an invalid result at rangeToQuery.EndTime -
								// so we pick the first timestamp. Some summaries like StateCount or Value may, with one valid sample, have an invalid result at rangeToQuery.StartTime -
								// so we pick the last timestamp.
								valueSet.Value.Add(AFValue.CreateSystemStateValue(request.Attribute, AFSystemStateCode.NoData, request.StartTime));
							}
							else
							{
								valueSet.Value.Add(AFValue.CreateSystemStateValue(request.Attribute, AFSystemStateCode.NoData, request.EndTime));
							}
						}
						continue;
					}
					else if (request.Attribute != null)
					{
						AFTimeRange requestRange = new AFTimeRange(request.StartTime, request.EndTime);
						partialSummaryResults = request.Attribute.Data.FilteredSummariesInternal(AFDataCaller<IDictionary<AFSummaryTypes, AFValues>>.Sync, query.WithTimeRange(requestRange));
					}
					else
					{
						throw new InvalidOperationException();
					}

					// Append the returned values to the results set.
					foreach (KeyValuePair<AFSummaryTypes, AFValues> pair in partialSummaryResults)
					{
						if (resultsCollection.ContainsKey(pair.Key))
						{
							resultsCollection[pair.Key].AddRange(pair.Value);
						}
					}
				}
			}
			else
			{
				foreach (KeyValuePair<AFSummaryTypes, AFValues> pair in resultsCollection)
				{
					if (query.TimeType != AFTimestampCalculation.MostRecentTime)
					{
						// Some summaries like variance or range may, with one valid sample, have an invalid result at EndTime -
						// so we pick the first timestamp.
						// Some summaries like StateCount or Value may, with one valid sample, have an invalid result at StartTime -
						// so we pick the last timestamp.
						pair.Value.Add(AFValue.CreateSystemStateValue(Attribute, AFSystemStateCode.NoData, rangeToQuery.StartTime));
					}
					else
					{
						pair.Value.Add(AFValue.CreateSystemStateValue(Attribute, AFSystemStateCode.NoData, rangeToQuery.EndTime));
					}
				}
			}

			foreach (KeyValuePair<AFSummaryTypes, AFValues> pair in resultsCollection)
			{
				if (isReverse)
				{
					pair.Value.Reverse();
				}
				pair.Value.SetAttribute(Attribute, true);
			}
			return resultsCollection;
		}
		#endregion
		#region PlotValues & Helpers
		internal AFValues PartitionedPlotValues(AFTimeRange timeRange, 
												int intervals, 
												UOM desiredUOM, 
												AFDataProvider inputProvider)
		{
			List<RequestRange> requestList = this.PartitionRequestsAcrossAttributeVersions(new[] { timeRange.StartTime, timeRange.EndTime },
																							AFDataMethods.PlotValues,
																							intervals);
			AFValues result = new AFValues();
			if (requestList.Count > 0)
			{
				foreach (RequestRange request in requestList)
				{
					AFValues recordedValues = null;
					if (request.IsGap)
					{
						result.Add(AFValue.CreateSystemStateValue(request.Attribute, AFSystemStateCode.NoData, request.StartTime));
						result.Add(AFValue.CreateSystemStateValue(request.Attribute, AFSystemStateCode.NoData, request.EndTime));
					}
					else if (request.Attribute != null)
					{
						recordedValues = request.Attribute.Data.PlotValuesEvaluate(AFDataCaller<AFValues>.Sync, 
																				   new AFTimeRange(request.StartTime, request.EndTime), 
																				   request.Intervals, 
																				   desiredUOM,
																				   inputProvider, 
																				   false);
					}
					else
					{
						throw new InvalidOperationException();
					}

					if (recordedValues != null && recordedValues.Count > 0)
					{
						result.AddRange(recordedValues);
					}
				}
			}
			else
			{
				result.Add(AFValue.CreateSystemStateValue(this.Attribute, AFSystemStateCode.NoData, timeRange.StartTime));
				result.Add(AFValue.CreateSystemStateValue(this.Attribute, AFSystemStateCode.NoData, timeRange.EndTime));
			}
			ScrunchWithPlotValues(timeRange, 
								  intervals, 
								  ref result);
			result.SetAttribute(Attribute, true);
			return result;
		}
		#endregion

		#region InterpolatedValuesAtTimes & PartitionedRecordedValuesAtTimes & Helpers
		private AFValues PartitionedInterpolatedValuesAtTimes(IList<AFTime> times, 
															  UOM desiredUOM, 
															  string filterExpression, 
															  bool includeFilteredValues,
                                                              AFDataProvider inputProvider)
		{
			// Partitioning needs ascending times. Reverse input is copied, reversed, and the
			// result is reversed back at the end.
			bool isReverse = times[0] > times[times.Count - 1];
			IList<AFTime> monotonicTimes = null;
			if (isReverse)
			{
				monotonicTimes = new List<AFTime>(times);
				((List<AFTime>)monotonicTimes).Reverse();
			}
			else
			{
				monotonicTimes = times;
			}
			List<RequestRange> finalList = this.PartitionRequestsAcrossAttributeVersions(monotonicTimes, AFDataMethods.InterpolatedValues);
			AFValues result = new AFValues();
			if (finalList.Count > 0)
			{
				foreach (RequestRange request in finalList)
				{
					AFValues interpolatedValues = null;
					bool notSupportedFilter = !request.IsGap && !(request.Attribute.IsSupportedDataMethod(AFDataMethods.Filters)) && !string.IsNullOrEmpty(filterExpression);
					if (request.IsGap)
					{
                        interpolatedValues = new AFValues();
						foreach (AFTime time in request.InterpolatedTimestamps)
						{
                            interpolatedValues.Add(AFValue.CreateSystemStateValue(request.Attribute, AFSystemStateCode.NoData, time));
						}
					}
					else if (notSupportedFilter)
					{
						interpolatedValues = new AFValues();
						NotSupportedException nse = new NotSupportedException(AFSupport.FormatString(Properties.Resources.ERR_FILTERS_NOT_SUPPORTED, request.Attribute.FriendlyName()));
						foreach (AFTime time in request.InterpolatedTimestamps)
						{
							interpolatedValues.Add(new AFValue(request.Attribute, nse, time));
						}
					}
					else if (request.Attribute != null)
					{
						interpolatedValues = request.Attribute.Data.InterpolatedValuesAtTimesEvaluate(AFDataCaller<AFValues>.Sync, 
																									  request.InterpolatedTimestamps, 
																									  desiredUOM, 
																									  filterExpression, 
																									  includeFilteredValues, 
                                                                                                      inputProvider);
					}
					else
					{
						throw new InvalidOperationException();
					}

					if (interpolatedValues != null && interpolatedValues.Count > 0)
					{
						result.AddRange(interpolatedValues);
					}
				}
				if (isReverse)
				{
					result.Reverse();
				}
			}
			else
			{
				foreach (AFTime time in times)
				{
					result.Add(AFValue.CreateSystemStateValue(this.Attribute, AFSystemStateCode.NoData, time));
				}
			}
			result.SetAttribute(Attribute, true);

			return result;
		}

		internal AFValues PartitionedRecordedValuesAtTimes(IList<AFTime> times, 
														   AFRetrievalMode mode, 
														   UOM desiredUOM, 
														   AFDataProvider inputProvider)
		{
			bool isReverse = times[0] > times[times.Count-1];
			IList<AFTime> monotonicTimes = null;
			if (isReverse)
			{
				monotonicTimes = new List<AFTime>(times);
				((List<AFTime>)monotonicTimes).Reverse();
			}
			else
			{
				monotonicTimes = times;
			}

			List<RequestRange> finalList = this.PartitionRequestsAcrossAttributeVersions(monotonicTimes, AFDataMethods.RecordedValuesAtTimes);
			AFValues result = new AFValues();
			if (finalList.Count > 0)
			{
				foreach (RequestRange request in finalList)
				{
					AFValues recordedValues = null;
					if (request.IsGap)
					{
                        recordedValues = new AFValues();
						foreach (AFTime time in request.InterpolatedTimestamps)
						{
                            recordedValues.Add(AFValue.CreateSystemStateValue(request.Attribute, AFSystemStateCode.NoData, time));
						}
					}
					else if (request.Attribute != null)
					{
						recordedValues = request.Attribute.Data.RecordedValuesAtTimesEvaluate(AFDataCaller<AFValues>.Sync, 
																							  request.InterpolatedTimestamps, 
																							  mode, 
																							  desiredUOM, 
                                                                                              inputProvider);
						// Results are paired with the requested times by index, so the fix-up is
						// skipped unless the counts match.
						if (recordedValues != null && recordedValues.Count > 0 && recordedValues.Count == request.InterpolatedTimestamps.Count)
                        {	
							// Exact timestamps drive effective time boundaries; they don't supply the kind of operational results
							// a caller might expect so we have to fix that up here.
                            for (int i = 0; i < recordedValues.Count; i++)
                            {
                                AFValue value = recordedValues[i];
                                AFTime time = request.InterpolatedTimestamps[i];
								recordedValues[i] = RecordedValueResultCrossVersionInterpolation(request.Attribute, value, time, mode, desiredUOM);
							}
								
                        }
					}
					else
					{
						throw new InvalidOperationException();
					}

					if (recordedValues != null && recordedValues.Count > 0)
					{
						result.AddRange(recordedValues);
					}
				}
				if (isReverse)
				{
					result.Reverse();
				}
			}
			else
			{
				foreach (AFTime time in times)
				{
					result.Add(AFValue.CreateSystemStateValue(this.Attribute, AFSystemStateCode.NoData, time));
				}
			}
			result.SetAttribute(Attribute, true);
			
			return result;
		}

		#endregion

		#region Request normalization

		/// <summary>
		/// Build the dataset of request ranges to be processed. This routine is used when the attribute is versioned.
		/// </summary>
		/// <param name="times">The time stamps to be queried by this object</param>
		/// <param name="method">Used to determine how the request ranges are trimmed and filled.</param>
		/// <param name="intervals">Used for the PlotValues interval calculations.</param>
		/// <param name="summaryDuration">Used for the FilteredSummaries call.</param>
		/// <returns>The list of request ranges.</returns>
		List<RequestRange> PartitionRequestsAcrossAttributeVersions(IList<AFTime> times, AFDataMethods method, int intervals = 0, AFTimeSpan? summaryDuration = null)
		{
			List<RequestRange> requestList = new List<RequestRange>();
			IAFVersionable hasVersions = this.Attribute.Element as IAFVersionable;
			if (hasVersions != null)
			{
				bool needsRangeCacheCheck = false;
				// The flag is read under the lock because another thread may be building the range
				// cache. When a cached list already exists, each entry is cloned so the trimming
				// below cannot change the cached copies. Cloning is shallow, but cached entries
				// are stored before any InterpolatedTimestamps list is attached, so every clone
				// builds its own list.
				lock (this) { needsRangeCacheCheck = !_needsRangeCacheCheck; }
				if (needsRangeCacheCheck) // Check cached list to improve performance
				{
					foreach (RequestRange cacheEntry in _rangeCache)
					{
						requestList.Add((RequestRange)cacheEntry.Clone());
					}
				}
				else
				{
					List<AFVersion> versions = new List<AFVersion>();
					for (AFVersion currVersion = hasVersions.Version.LatestVersion(); currVersion != null; currVersion = currVersion.PreviousVersion())
					{
						versions.Add(currVersion);
					}
					// Versions are collected from latest to earliest. Reversing the list puts them
					// oldest first, and the loops below depend on the ranges being in ascending
					// time order.
					versions.Reverse();

					// A single version that covers all time becomes one range, so the data
					// reference can answer one large query instead of many small ones.
					if (versions.Count == 1 && versions[0].EffectiveDate <= AFTime.MinValue
											&& versions[0].ObsoleteDate >= AFTime.MaxValue)
					{
						// The common version case - just use the same one for the full time range. This allows plugins to
						// reduce query times by making one large query across what might be large durations of time.
						RequestRange creq = new RequestRange();
						creq.StartTime = versions[0].EffectiveDate;
						creq.EndTime = versions[0].ObsoleteDate;
						creq.Attribute = this.Attribute;
						creq.IsGap = false;
						creq.IsUsed = true; // this value will indicate whether to include in final set.
						creq.InterpolatedTimestamps = null;
						creq.SetEffectiveRange();
						requestList.Add(creq);
					}
					else if (versions.Count > 0)
					{
						for (int i = 0; i < versions.Count; i++)
						{
							AFVersion version = versions[i];

							// The element is viewed as of this version's effective date. If the
							// attribute does not exist in that version, the range becomes a gap
							// with no attribute.
							AFBaseElement thisPiece = hasVersions.ApplyQueryDate(versions[i].EffectiveDate) as AFBaseElement;

							RequestRange newRequest = new RequestRange();
							newRequest.StartTime = version.EffectiveDate;
							newRequest.Attribute = (thisPiece != null) ? AFAttribute.FindAttribute(thisPiece, this.Attribute.ID) : null;
							newRequest.IsGap = newRequest.Attribute == null;
							newRequest.IsUsed = true; // this value will indicate whether to include in final set.
							newRequest.IsBoundaryRange = false;
							newRequest.InterpolatedTimestamps = null;

							// Add gap for versions that do not begin at AFTime.EarliestTime.
							if (i == 0 && version.EffectiveDate > AFTime.MinValue)
							{
								RequestRange gapreq = new RequestRange();
								gapreq.StartTime = AFTime.MinValue;
								gapreq.EndTime = version.EffectiveDate;
								gapreq.IsGap = true;
								gapreq.IsUsed = true; // this value will indicate whether to include in final set.
								gapreq.IsBoundaryRange = false;
								gapreq.Attribute = null;
								gapreq.SetEffectiveRange();
								requestList.Add(gapreq);
							}

							// Add end times if necessary.
							if (i != versions.Count - 1)
							{
								AFVersion nextVersion = versions[i + 1];
								// A version ends at its obsolete date or at the next version's
								// effective date, whichever comes first. Any time between the two
								// is filled by a gap range below.
								newRequest.EndTime = (version.ObsoleteDate < nextVersion.EffectiveDate) ? version.ObsoleteDate : 
																											   nextVersion.EffectiveDate;
								// Two gaps in a row are joined into one range, so callers never
								// see adjacent gap ranges.
								if (newRequest.IsGap && requestList.Count > 0 && requestList[requestList.Count - 1].IsGap)
								{
									// Append to previous request and continue.
									if (version.ObsoleteDate < nextVersion.EffectiveDate)
									{
										requestList[requestList.Count - 1].EndTime = nextVersion.EffectiveDate;
									}
									else
									{
										requestList[requestList.Count - 1].EndTime = newRequest.EndTime;
									}
									requestList[requestList.Count - 1].SetEffectiveRange();
								}
								else
								{
									newRequest.SetEffectiveRange();
									requestList.Add(newRequest);

									// Handle the gap: if the next version goes beyond the end of the current version.
									// The gap stops at the obsolete date of the current version.
									if (version.ObsoleteDate < nextVersion.EffectiveDate)
									{
										RequestRange gapreq = new RequestRange();
										gapreq.StartTime = newRequest.EndTime;
										gapreq.EndTime = nextVersion.EffectiveDate;
										gapreq.IsGap = true;
										gapreq.IsUsed = true; // this value will indicate whether to include in final set.
										gapreq.IsBoundaryRange = false;
										gapreq.Attribute = null;
										gapreq.SetEffectiveRange();
										requestList.Add(gapreq);
									}
								}
							}
							else
							{
								if (newRequest.IsGap && requestList.Count > 0 && requestList[requestList.Count - 1].IsGap)
								{
									// Append to previous request and continue.
									requestList[requestList.Count - 1].EndTime = version.ObsoleteDate;
									requestList[requestList.Count - 1].SetEffectiveRange();
								}
								else
								{
									newRequest.EndTime = version.ObsoleteDate;
									newRequest.SetEffectiveRange();
									requestList.Add(newRequest);
								}
							}
						}
					}

					// Update the request range cache.
					lock (this)
					{
						// Only the first thread to finish stores its list. Later threads keep
						// their own result and leave the cached one as it is, so one version
						// layout is used from then on.
						if (_needsRangeCacheCheck)
						{
							_rangeCache = new List<RequestRange>();
							foreach (RequestRange r in requestList)
							{
								_rangeCache.Add((RequestRange)r.Clone());
							}
							_needsRangeCacheCheck = false;
						}
					}
				}

				if (requestList.Count > 0)
				{
					if (method == AFDataMethods.RecordedValues ||
						method == AFDataMethods.RecordedValuesByCount ||
						method == AFDataMethods.PlotValues ||
						method == AFDataMethods.FilteredSummaries)
					{
						AFTime start = times[0];
						AFTime end = times[times.Count - 1];

						// time and end are in time sorted order.
						for (int i = 0; i < requestList.Count; i++)
						{
							// This pass walks forward to the range that contains the request
							// start. Ranges that end at or before the start are marked unused, and
							// the matching range is clipped to the start and flagged as a
							// boundary.
							if (start >= requestList[i].EndTime)
							{
								requestList[i].IsUsed = false;
							}
							else if (start >= requestList[i].StartTime && start < requestList[i].EndTime)
							{
								requestList[i].StartTime = start;
								requestList[i].IsBoundaryRange = true;
								// Setting i to Count ends the loop once the start range is found.
								i = requestList.Count;
							}
							else
							{
								// Reaching this branch means the start falls before the first
								// range. The ranges begin at the earliest time, so this only
								// happens if the list is inconsistent.
								throw new InvalidOperationException();
							}
						}
						for (int i = requestList.Count - 1; i >= 0; i--)
						{
							// This pass walks backward to the range that contains the request end.
							// Ranges that start after the end are marked unused, and the matching
							// range is clipped to the end.
							if (end < requestList[i].StartTime)
							{
								requestList[i].IsUsed = false;
							}
							else if (end >= requestList[i].StartTime && end <= requestList[i].EndTime)
							{
								requestList[i].EndTime = end;
								requestList[i].IsBoundaryRange = true;
								// Setting i to -1 ends the loop once the end range is found.
								i = -1;
							}
							else
							{
								throw new InvalidOperationException();
							}
						}
					}
					else
					{
						int timePos = 0;
						int requestPos = 0;
						foreach (RequestRange request in requestList)
						{
							request.IsUsed = false;
						}
						// Each timestamp is assigned to the range with StartTime <= t < EndTime.
						// The last range also accepts t == EndTime, so a request ending exactly at
						// the final obsolete date is not dropped. The times must be ascending.
						while (timePos < times.Count && requestPos < requestList.Count)
						{
							AFTime compTime = times[timePos];
							RequestRange req = requestList[requestPos];
							if (compTime >= req.EndTime && requestPos != requestList.Count - 1)
							{
								requestPos++;
							}
							else if ((compTime >= req.StartTime && compTime < req.EndTime) || (compTime == req.EndTime && requestPos == requestList.Count - 1))
							{
								req.IsUsed = true;
								if (req.InterpolatedTimestamps == null) req.InterpolatedTimestamps = new List<AFTime>();
								req.InterpolatedTimestamps.Add(compTime);
								timePos++;
							}
						}
					}
					// Remove unused requests (optimization).
					requestList.RemoveAll(match => match.IsUsed == false);

					// Additional time level check for PlotValues.
					if (method == AFDataMethods.PlotValues && requestList.Count > 0)
					{
						long sum = 0;
						// Plot intervals are split in proportion to each range's share of the
						// total span, rounding up, and the last range takes the remainder.
						// Example: a 10 h span split 3.33 h and 6.67 h with 100 intervals gives
						// ceil(33.3) = 34 and 100 - 34 = 66.
						double total = ((DateTime)requestList[requestList.Count-1].EndTime).Subtract((DateTime)requestList[0].StartTime).TotalMilliseconds;
						for (int i = 0; i < requestList.Count; i++)
						{
							long newIntervals = 0;
							if (i != requestList.Count - 1)
							{
								newIntervals = (long)System.Math.Ceiling((((DateTime)requestList[i].EndTime).Subtract((DateTime)requestList[i].StartTime)).TotalMilliseconds / total * intervals);
								sum += newIntervals;
							}
							else
							{
								newIntervals = intervals - sum;
								// Rounding up can use up every interval before the last range, so
								// the last range is given at least one.
								if (newIntervals <= 0) newIntervals = 1;
							}
							requestList[i].Intervals = (int)newIntervals;
						}
					}
					// Additional time level check for FilteredSummaries.
					// For each partition (but the last), we need to extend the boundary make sure all summarization time ranges are complete in the result.
					// Also the extend time range must be aligned.
					else if (method == AFDataMethods.FilteredSummaries && requestList.Count > 0)
					{
						if (summaryDuration != null)
						{
							// The summary intervals are aligned to the whole request. Each range
							// except the last is extended to the end of any interval it cuts, and
							// the next range starts where that interval ends, so no summary
							// interval is split across two versions.
							var intervalTimestamps = summaryDuration.Value.GetEvenTimeIntervalDefinitions(new AFTimeRange(times[0], times[times.Count - 1]));
							var intervalRequestRange = IntervalDefinitionsToTimeRanges(intervalTimestamps);
							var iterator = intervalRequestRange.GetEnumerator();
							bool lastRangeIsValid = iterator.MoveNext();
							int requestIdx = 0;
							while (requestIdx < requestList.Count - 1 && lastRangeIsValid)
							{
								while (iterator.Current.StartTime < requestList[requestIdx].EndTime)
								{
									if (requestList[requestIdx].EndTime < iterator.Current.EndTime) // current request range must include the time range. Thus we extend it.
									{
										requestList[requestIdx].EndTime = iterator.Current.EndTime;
										requestList[requestIdx + 1].StartTime = iterator.Current.EndTime; // the following request ranges needs to start @ the new 'current end time'
									}
									lastRangeIsValid = iterator.MoveNext();
									if (!lastRangeIsValid)
										break;
								}
								requestIdx++;
							}
						}
						else
						{
							throw new InvalidOperationException();
						}
					}
				}
				else
				{
					throw new InvalidOperationException();
				}
			}
			else
			{
				throw new InvalidOperationException();
			}
			return requestList;
		}
		#endregion
		#endregion
		#endregion

		#region AFData Helpers
		internal IDictionary<AFSummaryTypes, AFValues> BuildSummaryExceptionValuesCollections(Exception err, AFSummaryTypes summaryType, AFTimeRange timeRange)
		{
			return AFSummaryTypesHelper.PackageErrorValues(summaryType, new AFValue(this.Attribute, err, timeRange.StartTime, null, AFValueStatus.Bad));
		}

		private IDictionary<AFSummaryTypes, AFValue> BuildSummaryExceptionValues(Exception err, AFSummaryTypes summaryType, AFTimeRange timeRange)
		{
			return AFSummaryTypesHelper.PackageErrorValue(summaryType, new AFValue(this.Attribute, err, timeRange.StartTime, null, AFValueStatus.Bad));
		}

		private static IDictionary<AFSummaryTypes, AFValue> BuildSummaryNoDataValues(AFAttribute attribute, AFSummaryTypes summaryType, AFTimeRange timeRange)
		{
            IDictionary<AFSummaryTypes, AFValue> values = new Dictionary<AFSummaryTypes, AFValue>();
            AFValue nodataAttributeValue = new AFValue(attribute, AFSystemStateCode.NoData, timeRange.StartTime);
			foreach (AFSummaryTypes t in ExposedSummaryTypes)
			{
				if ((summaryType & t) != 0)
				{
                    values.Add(new KeyValuePair<AFSummaryTypes, AFValue>(t, nodataAttributeValue));
				}
			}
			return values;
		}
	
		private IDictionary<AFSummaryTypes, AFValue> BuildSummaryExcludedValues(AFSummaryTypes summaryType, AFTimeRange timeRange)
		{
			IDictionary<AFSummaryTypes, AFValue> values = new Dictionary<AFSummaryTypes, AFValue>();
            AFValue excludedValue = this.Attribute.GetExcludedValue(timeRange.StartTime);
			foreach (AFSummaryTypes t in ExposedSummaryTypes)
			{
				if ((summaryType & t) != 0)
				{
					values.Add(new KeyValuePair<AFSummaryTypes, AFValue>(t, excludedValue));
				}
			}
			return values;
		}

		private static string ValidateFilterExpression(AFAttribute attribute, string filterExpression)
		{
			bool emptyFilterExpression = string.IsNullOrEmpty(filterExpression);
			if (!attribute.IsSupportedDataMethod(AFDataMethods.Filters)
				&& !emptyFilterExpression)
			{
				throw new NotSupportedException(AFSupport.FormatString(Properties.Resources.ERR_FILTERS_NOT_SUPPORTED, attribute.FriendlyName()));
			}
			if (emptyFilterExpression)
			{
				return String.Empty;
			}
			else
			{
				return filterExpression;
			}
		}

		internal static void CheckAndReplaceExactTimes(AFValues afvalues, IList<AFTime> exactTimes)
		{
			if (afvalues.Count != exactTimes.Count)
			{
				// We don't have a reasonable way to verify them, so we'll just trust the PI DataProvider.
				return;
			}
			for (int i = 0; i < afvalues.Count; i++)
			{
				if (afvalues[i] != null)
				{
					if (AFTime.CompareWithPIPrecision(exactTimes[i], afvalues[i].Timestamp) != 0)
					{
						afvalues[i] = AFValue.CreateSystemNoDataFound(afvalues[i].Attribute, exactTimes[i]);
					}
					else // update the time to microseconds
					{
						afvalues[i].Timestamp = exactTimes[i];
					}
				}
			}
		}

		internal static void ConvertSummaryValues(IDictionary<AFSummaryTypes, AFValues> summaryResults, AFCalculationBasis calcBasis, AFAttribute attribute, bool valuesAlreadyConvertedForAttribute = false)
		{
			AFSummaryValueConverter converter = new AFSummaryValueConverter(attribute, calcBasis, valuesAlreadyConvertedForAttribute, null);
			foreach (KeyValuePair<AFSummaryTypes, AFValues> pair in summaryResults)
			{
				IMeasurementConverter converterForSummary = converter.GetMeasurementConverter(pair.Key);
				foreach (AFValue value in pair.Value)
				{
					if (value != null && value.IsGood)
					{
						value.Measurement = converterForSummary.Convert(value.Measurement);
					}
				}
			}
		}

		internal static void ConvertSummaryValues(IDictionary<AFSummaryTypes, AFValue> summaryResults, 
												  AFCalculationBasis calcBasis, 
												  AFAttribute attribute, 
												  bool valuesAlreadyConvertedForAttribute = false)
		{
			AFSummaryValueConverter converter = new AFSummaryValueConverter(attribute, calcBasis, valuesAlreadyConvertedForAttribute, null);
			foreach (KeyValuePair<AFSummaryTypes, AFValue> pair in summaryResults)
			{
				IMeasurementConverter converterForSummary = converter.GetMeasurementConverter(pair.Key);
				AFValue value = pair.Value;
				if (value != null && value.IsGood)
				{
					value.Measurement = converterForSummary.Convert(value.Measurement);
				}
			}
		}

		// this function does *not* sort results
		internal static IList<AFTime> GenerateEvenTimestamps(AFTimeRange range, int numberOfIntervals)
		{
			// One interval yields just the start and end. More intervals add evenly spaced points,
			// truncated to ticks. Example: 0..10 ticks with 4 intervals gives 0, 2, 5, 7, 10.
			if (numberOfIntervals < 1)
			{
				throw new ArgumentOutOfRangeException("numberOfIntervals");
			}
			List<AFTime> timestamps = new List<AFTime>(numberOfIntervals + 1);
			if (numberOfIntervals == 1)
			{
				// start and end times are sufficient for this case:
				timestamps.Add(range.StartTime);
				timestamps.Add(range.EndTime);
			}
			else
			{
				double rangeLength = range.Span.Ticks;
				AFTime startTimestamp = range.StartTime;
				timestamps.Add(startTimestamp);
				for (int i = 1; i < numberOfIntervals; i++)
				{
					AFTime newTimestamp = (AFTime)startTimestamp.UtcTime.AddTicks((long)(i * (rangeLength / numberOfIntervals)));
					timestamps.Add(newTimestamp);
				}
				timestamps.Add(range.EndTime);
			}
			return timestamps;
		}

		internal static List<AFTime> IntervalDefinitionsToTimestamps(IList<AFTimeIntervalDefinition> intervalDefinitions)
		{
			List<AFTime> timestamps = new List<AFTime>();

			foreach (AFTimeIntervalDefinition def in intervalDefinitions)
			{
				double rangeLength = def.Range.Span.Ticks;
				AFTime startTimestamp = def.Range.StartTime;
				timestamps.Add(startTimestamp);
				for (long i = 1; i < def.NumberOfIntervals; i++)
				{
					AFTime newTimestamp = (AFTime)startTimestamp.UtcTime.AddTicks((long)(i * (rangeLength / def.NumberOfIntervals)));
					timestamps.Add(newTimestamp);
				}
			}
			// Each definition adds its own start and inner points. The overall end is added once
			// at the end.
			timestamps.Add(intervalDefinitions[intervalDefinitions.Count - 1].Range.EndTime);

			return timestamps; 
		}

		internal static IList<AFTimeRange> IntervalDefinitionsToTimeRanges(IList<AFTimeIntervalDefinition> intervalDefinitions)
		{
			var timestamps = IntervalDefinitionsToTimestamps(intervalDefinitions);
			List<AFTimeRange> ranges = new List<AFTimeRange>();

			for (int index = 0; index < timestamps.Count - 1; index++)
			{
				ranges.Add(new AFTimeRange(timestamps[index], timestamps[index + 1]));
			}

			return ranges;
		}

		internal static bool IsTimeArrayMonotonic(IList<AFTime> inputTimes, out bool isForward)
		{
			int count = inputTimes.Count;
			bool isMonotonic = true;
			isForward = true;
			if (count > 1)
			{
                // The direction comes from the two endpoints. Two or fewer times always count as
                // monotonic, and equal neighbors are allowed.
                isForward = inputTimes[0] < inputTimes[count - 1];
			}

			if (count > 2)
			{
				for (int i = 1; i < count; i++)
				{
					if (isForward)
					{
						if (inputTimes[i] < inputTimes[i - 1])
						{
							isMonotonic = false;
							break;
						}
					}
					else
					{
						if (inputTimes[i] > inputTimes[i - 1])
						{
							isMonotonic = false;
							break;
						}
					}
				}
			}
			return isMonotonic;
		}

		internal static AFValues PackageValueInList(AFValue value)
		{
			AFValues values = new AFValues(1) { value };
			values.SetAttribute(value.Attribute, false);
			return values;
		}
		#endregion

		#region AF Security Utilities
		private void CheckReadDataPermission()
		{
			// Permission is checked once per instance and then remembered. Configuration items are
			// never checked.
			if (!this.Attribute.IsConfigurationItem && this._needsReadCheck)
			{
				Attribute.CheckReadDataPermission();
				this._needsReadCheck = false;
			}
		}

		private void CheckWriteDataPermission()
		{
			// The write permission check is also done once per instance.
			if (this._needsWriteCheck)
			{
				Attribute.CheckWriteDataPermission();
				this._needsWriteCheck = false;
			}
		}

        internal static void CheckWriteDataAllowed(AFAttribute attribute, AFValue newValue)
		{
			attribute.CheckWriteDataAllowed(newValue, true);
		}

		internal static void CheckDataMethodSupport(AFAttribute attribute, AFDataMethods methodFlag)
		{
			bool outOfDate;
			if (!attribute.IsSupportedDataMethod(methodFlag, out outOfDate))
			{
				throw attribute.CreateDataMethodNotSupportedError(methodFlag);
			}
		}

		internal enum EndPointProcessMode
		{
			Both,
			StartTime,
			EndTime,
		}

		private static void TrimEventsAtEndPoints(AFTimeRange endpoints, EndPointProcessMode mode, bool bInside, AFValues values, bool reverse = false)
		{
			if (mode == EndPointProcessMode.Both || mode == EndPointProcessMode.StartTime)
			{
				// Clip the beginning of the values as needed
				if (bInside)
				{
					if (!reverse)
					{
						// remove values that are less than startTime
						while (values.Count > 0 && values[0].Timestamp < endpoints.StartTime)
						{
							values.RemoveAt(0);
						}
					}
					else
					{
						// remove values that are greater than startTime
						while (values.Count > 0 && values[0].Timestamp > endpoints.StartTime)
						{
							values.RemoveAt(0);
						}
					}
				}
				else
				{
					int firstLessThanStartTime = 0;
					bool stillWorking = true;
					while (firstLessThanStartTime < values.Count && stillWorking)
					{
						if ((!reverse && values[firstLessThanStartTime].Timestamp < endpoints.StartTime) ||
							(reverse && values[firstLessThanStartTime].Timestamp > endpoints.StartTime))
						{
							++firstLessThanStartTime;
						}
						else
						{
							--firstLessThanStartTime;
							stillWorking = false;
						}
					}
					if (!stillWorking)
					{
						if (firstLessThanStartTime > 0)
						{
							values.RemoveRange(firstLessThanStartTime, firstLessThanStartTime + 1);
						}
					}
					else // entire range was outside the start time
					{
						values.Clear();
						return;
					}
				}
			}

			if (mode == EndPointProcessMode.Both || mode == EndPointProcessMode.EndTime)
			{
				// Clip the end of the values as needed
				if (bInside)
				{
					if (!reverse)
					{
						// remove values that are > endTime
						while (values.Count > 0 && values[values.Count - 1].Timestamp > endpoints.EndTime)
						{
							values.RemoveAt(values.Count - 1);
						}
					}
					else
					{
						// remove values that are < endTime
						while (values.Count > 0)
						{
							if (values[values.Count - 1].Timestamp < endpoints.EndTime)
							{
								values.RemoveAt(values.Count - 1);
							}
							else
							{
								return;
							}
						}
					}
				}
				else
				{
					int lastGtEndTime = values.Count - 1;
					bool stillWorking = true;
					// search backward on list to find last item bigger than EndTime.
					while (lastGtEndTime >= 0 && stillWorking)
					{
						if ((!reverse && values[lastGtEndTime].Timestamp > endpoints.EndTime) ||
							(reverse && values[lastGtEndTime].Timestamp < endpoints.EndTime))
						{
							--lastGtEndTime;
						}
						else
						{
							++lastGtEndTime;
							stillWorking = false;
						}
					}
					if (!stillWorking)
					{
						if (lastGtEndTime != values.Count - 1)
						{
							values.RemoveRange(lastGtEndTime, values.Count - lastGtEndTime);
							return;
						}
					}
					else // entire range was outside the end time
					{
						values.Clear();
						return;
					}
				}
			}
		}

        // Not checking if attributeType != null because all values must have Types/Enumerations.
		internal static void CheckSummaryTypeAgainstAttributeType(AFSummaryTypes summaryType, Type attributeType)
		{
			// Summaries outside AllForNonNumeric need a numeric or object-typed attribute.
			if (((summaryType & ~(AFSummaryTypes.AllForNonNumeric)) != 0) && !AFSupport.IsNumeric(attributeType) && attributeType != typeof(object))
			{
				throw new InvalidOperationException(Properties.Resources.ERR_SUMMARY_NotNumeric);
			}
		}
		#endregion

		#region Fields

		private bool _needsReadCheck = true;
		private bool _needsWriteCheck = true;

		private bool _canCrossMultipleBoundaries;
		private bool _canCrossMultipleBoundariesChecked;

		// Performance cache so server version changes can't result in concurrency exceptions in a single call.
		private bool _needsRangeCacheCheck = true;
		private List<RequestRange> _rangeCache;

		/// <summary>
		/// This is the upper limit on counts. Larger requests are clamped to it.
		/// </summary>
		internal const int MAX_COUNT = 1000000000;

		// Cache settings
		private CacheMode _cacheMode;
		private readonly AFTimeSeriesCache _timeseriesCache;
		// Constants

		private const double DayBasisInSeconds = 3600 * 24;

		#endregion

		#region Nested members

		private enum CacheMode : byte
		{
			NotCached = 0,
			DataPipe = 1,
			Manual = 2,
			ManualRange = 3
		}

		AFDataProvider _inputProvider;
		#endregion
	}
}
