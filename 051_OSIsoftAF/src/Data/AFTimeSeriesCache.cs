/*
 * Keeps a per-attribute cache of time-ordered AF values in a ring buffer inherited from
 * AFTimeSeriesBuffer, and answers value queries from it instead of the data source where it can.
 * Writers fill, update and trim the ring under lock(this), and report each added or removed event
 * to the parent AFDataCache as a count change. Readers first load the attribute's step flag,
 * future-data support and end-boundary behavior once. They then query the ring under the same lock
 * and report a Hit, PartialHit or Miss. For requests past the last cached event, the end-boundary
 * behavior and the parent's event horizon decide whether to miss, extrapolate or emit NoData
 * markers.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using OSIsoft.AF;
using OSIsoft.AF.Asset;
using OSIsoft.AF.PI;
using OSIsoft.AF.Data;
using OSIsoft.AF.Time;

namespace OSIsoft.AF.Data
{
	internal class AFTimeSeriesCache : AFTimeSeriesBuffer
	{
		/// <summary>
		/// Null until LoadRetrievalProperties runs; the Step property throws on a null value, so
		/// every query path must load properties before using Step.
		/// </summary>
		private bool? _step;
		private bool _supportsFuture;
		/// <summary>
		/// Starts from the update option given to the constructor, and LoadRetrievalProperties may
		/// replace it once with what the attribute's data reference reports.
		/// </summary>
		private EndBoundaryBehavior _endBoundaryBehavior;
		private AFDataCache _parentManager;

		const string ExtrapolationBehaviorPropertyName = "ExtrapolationBehavior";
		static readonly string DoNotExtrapolateString = EndBoundaryBehavior.DoNotExtrapolate.ToString();
		static readonly string ExtrapolateToNowString = EndBoundaryBehavior.ExtrapolateToNow.ToString();
		/// <summary>
		/// Offset that places synthetic NoData markers one second after the last cached event or
		/// after now, so the marker is strictly later than real data.
		/// </summary>
		static readonly TimeSpan NoDataIncrementForNoExtrapolation = TimeSpan.FromSeconds(1);

		#region 建構函式

		/// <summary>
		/// Manual update maps to ExtrapolateToNow, ManualRange to CacheMiss (never answer past the
		/// last event), and any other option defers the choice to the data reference until
		/// properties are loaded.
		/// </summary>
		public AFTimeSeriesCache(AFDataCache manager, AFDataCacheUpdateOption updateOption)
			: base(manager.InitialCacheEventsPerAttribute)
		{
			_parentManager = manager;

			if (updateOption == AFDataCacheUpdateOption.Manual)
				_endBoundaryBehavior = EndBoundaryBehavior.ExtrapolateToNow;
			else if (updateOption == AFDataCacheUpdateOption.ManualRange)
				_endBoundaryBehavior = EndBoundaryBehavior.CacheMiss;
			else
				_endBoundaryBehavior = EndBoundaryBehavior.ReadFromDataReference;
		}

		#endregion

		#region 更新資料快取方法

		/// <summary>
		/// An empty list returns without change. An empty ring (_minIndex of -1) is filled by a
		/// straight copy, growing the array only when the list is longer, so the ring starts
		/// unwrapped at index 0. A non-empty ring instead merges each value through UpdateOneValue
		/// as an insert. The parent's count is changed after the lock is released.
		/// </summary>
		public void InitializeCache(IList<AFValue> cachedValues)
		{
			int significantChanges = 0;
			lock (this)
			{
				if (cachedValues.Count < 1)
					return;

				if (_minIndex == -1)
				{
					int newCount = cachedValues.Count;
					if (newCount > _values.Length)
						_values = new AFValue[newCount];

					for (int i = 0; i < newCount; i++)
						_values[i] = cachedValues[i];

					_maxIndex = newCount - 1;
					_minIndex = 0;
					significantChanges += newCount;
				}
				else
				{
					foreach (AFValue val in cachedValues)
					{
						significantChanges += UpdateOneValue(val, AFUpdateOption.Insert, false);
					}
				}
			}

			if (significantChanges != 0)
				IncrementCacheCount(significantChanges);
		}

		/// <summary>
		/// A Refresh with a range-delete event drops every event up to its end time, and any other
		/// Refresh calls TrimCache with AFTime.MaxValue and counts of 1. For other actions,
		/// trimming to the configured limits runs first, except on Delete. The event is then
		/// applied, flagged when the pipe reports that the previous event was discarded.
		/// </summary>
		public void UpdateData(AFDataPipeEvent newEvent, AFTime minTime, int minEventCount, int maxEventCount)
		{
      if (newEvent.Action == AFDataPipeAction.Refresh)
      {
        AFDataPipeRangeDeletedEvent deleteEvent = newEvent as AFDataPipeRangeDeletedEvent;
        if (deleteEvent != null)
        {
          // The range delete event attempts to tell you everything you should now not have - so work back from that
          TrimCacheToTime(deleteEvent.EndTime);
        }
        else
        {
          // No range delete event - so nuke everything
          TrimCache(AFTime.MaxValue, 1, 1);
        }
      }
      else
      {
        if (newEvent.Action != AFDataPipeAction.Delete)
          TrimCache(minTime, minEventCount, maxEventCount);

        AFUpdateOption updateOption = AFTimeSeriesBuffer.ConvertEventAction(newEvent.Action);
        UpdateData(newEvent.Value, updateOption, newEvent.PreviousEventAction == AFDataPipePreviousEventAction.PreviousEventDiscarded);
      }
		}

		/// <summary>
		/// The count returned by UpdateOneValue may be positive, negative or zero, and only a
		/// nonzero change is forwarded to the parent.
		/// </summary>
		public void UpdateData(AFValue newValue, AFUpdateOption updateOption, bool isAppendDiscardEOS)
		{
			int significantChanges = UpdateOneValue(newValue, updateOption, isAppendDiscardEOS);

			if (significantChanges != 0)
				IncrementCacheCount(significantChanges);
		}

		/// <summary>
		/// Nothing happens when the ring is empty or holds no more than minEventCount events.
		/// Otherwise the scan stops at the first slot whose time is at or after minTime, once at
		/// least CacheEventCount minus maxEventCount events have gone.
		/// </summary>
		public void TrimCache(AFTime minTime, int minEventCount, int maxEventCount)
		{
			int significantChanges = 0;

			lock (this)
			{
				if (_minIndex == -1)
					return;

				if (CacheEventCountNoLock <= minEventCount)
					return;

				int eventsToTrim = CacheEventCountNoLock - maxEventCount;
				if (eventsToTrim < 0)
					eventsToTrim = 0;

				int newStartIndex = _minIndex;
				// Removal lags one slot behind the scan: the first pass only advances, so the
				// event just before the stopping slot is kept. Example: times 1,2,3,4 with minTime
				// 2.5 and no count to trim removes 1 only and keeps 2,3,4. The loop also ends
				// while one event remains.
				while (_minIndex != _maxIndex)
				{
					if (_values[newStartIndex].Timestamp >= minTime && -significantChanges >= eventsToTrim)
						break;

					if (_minIndex != newStartIndex)
						significantChanges += TrimMinEvent();

					newStartIndex++;
					if (newStartIndex == _values.Length)
						newStartIndex = 0;
				}
			}

			if (significantChanges != 0)
				IncrementCacheCount(significantChanges);
		}

		/// <summary>
		/// Removes events from the oldest end while their time is at or before trimToTime, and can
		/// empty the ring completely.
		/// </summary>
		public void TrimCacheToTime(AFTime trimToTime)
		{
			int significantChanges = 0;

			lock (this)
			{
				while (_minIndex != -1 && _values[_minIndex].Timestamp <= trimToTime)
				{
					significantChanges += TrimMinEvent();
				}
			}

			if (significantChanges != 0)
				IncrementCacheCount(significantChanges);
		}

		/// <summary>
		/// Keeps eventsBeforeMinTime events older than minTime. A value of 0 is handled as 1 plus a
		/// final trim when an event falls exactly on minTime, leaving that event first.
		/// </summary>
		public void TrimCacheToCountFromTime(AFTime minTime, int eventsBeforeMinTime)
		{
			int significantChanges = 0;

			bool isTrimLast = false;
			if (eventsBeforeMinTime == 0)
			{
				isTrimLast = true;
				eventsBeforeMinTime = 1;
			}

			lock (this)
			{
				if (CacheEventCountNoLock <= eventsBeforeMinTime)
					return;

				// Probes the slot eventsBeforeMinTime past the oldest event, wrapping around the
				// array, and drops the oldest event while that slot is still earlier than minTime.
				// Example: times 1..5, one event to keep, minTime 3.5: slots with times 2 and 3
				// are probed and trimmed past, leaving 3,4,5.
				int newStartIndex = _minIndex + eventsBeforeMinTime;
				if (newStartIndex >= _values.Length)
					newStartIndex -= _values.Length;

				int comparison = minTime.CompareTo(_values[newStartIndex].Timestamp);
				while (newStartIndex != _maxIndex && comparison > 0)
				{
					significantChanges += TrimMinEvent();

					newStartIndex++;
					if (newStartIndex == _values.Length)
						newStartIndex = 0;

					comparison = minTime.CompareTo(_values[newStartIndex].Timestamp);
				}

				// A positive comparison here means the scan stopped at _maxIndex with everything
				// earlier than minTime, so one more event goes.
				if (comparison > 0 || (comparison == 0 && isTrimLast))
					significantChanges += TrimMinEvent();
			}

			if (significantChanges != 0)
				IncrementCacheCount(significantChanges);
		}

		// This function assumes that the _minIndex != -1, it is the responsibility of the caller to ensure this
		private int TrimMinEvent()
		{
			_values[_minIndex] = null;
			if (_minIndex == _maxIndex)
			{
				_minIndex = _maxIndex = -1;
			}
			else
			{
				_minIndex++;
				if (_minIndex == _values.Length)
					_minIndex = 0;
			}

			return -1;
		}

		#endregion

		#region 取得快取中的資料方法

		/// <summary>
		/// Property loading happens outside the lock, and hit or miss statistics are reported after
		/// it is released.
		/// </summary>
		public bool TryInterpolateValue(AFAttribute attribute, AFTime requestedTime, out AFValue value)
		{
			LoadRetrievalProperties(attribute);

			bool hit;
			lock (this)
			{
				hit = TryInterpolateValueInternal(requestedTime, out value);
			}

			IncrementHitCount(hit);
			return hit;
		}

		public bool TryGetCachedValue(AFAttribute attribute, AFTime requestedTime, AFRetrievalMode mode, out AFValue value)
		{
			LoadRetrievalProperties(attribute);

			bool hit;
			lock (this)
			{
				hit = TryGetCachedValueInternal(requestedTime, mode, out value);
			}

			IncrementHitCount(hit);
			return hit;
		}

		/// <summary>
		/// Copies events from oldest to newest, following wrap-around; the loop stops at _maxIndex,
		/// so the newest event is added after it.
		/// </summary>
		public AFValues GetAllCachedEvents()
		{
			AFValues values;

			lock (this)
			{
				if (_minIndex == -1)
					return new AFValues();

				values = new AFValues(CacheEventCountNoLock);

				int newStartIndex = _minIndex;
				while (newStartIndex != _maxIndex)
				{
					values.Add(_values[newStartIndex]);

					newStartIndex++;
					if (newStartIndex == _values.Length)
						newStartIndex = 0;
				}
				values.Add(_values[_maxIndex]);
			}

			return values;
		}

		/// <summary>
		/// Only a full Hit counts as a cache hit; a PartialHit is reported to the parent as a miss.
		/// </summary>
		public QueryRangeResult TryGetCachedValues(AFAttribute attribute, AFTimeRange requestedRange, AFBoundaryType boundaryType, bool includeNoDataMarkersForSummaries, bool acceptPartialResult, out AFValues values)
		{
			LoadRetrievalProperties(attribute);

			QueryRangeResult result;
			lock (this)
			{
				result = TryGetCachedValuesInternal(requestedRange, boundaryType, includeNoDataMarkersForSummaries, acceptPartialResult, out values);
			}

			IncrementHitCount(result == QueryRangeResult.Hit);
			return result;
		}

		public QueryRangeResult TryGetCachedValues(AFAttribute attribute, IList<AFTime> times, AFRetrievalMode mode, bool acceptPartialResult, out AFValues values)
		{
			LoadRetrievalProperties(attribute);

			QueryRangeResult result;
			lock (this)
			{
				result = TryGetCachedValuesInternal(times, mode, acceptPartialResult, out values);
			}

			IncrementHitCount(result == QueryRangeResult.Hit);
			return result;
		}

		/// <summary>
		/// Forward counts read events after startTime and backward counts read events before it,
		/// each with its own boundary rules.
		/// </summary>
		public QueryRangeResult TryGetCachedValuesByCount(AFAttribute attribute, AFTime startTime, int count, bool forward, AFBoundaryType boundaryType, bool acceptPartialResult, out AFValues values)
		{
			LoadRetrievalProperties(attribute);

			QueryRangeResult result;
			lock (this)
			{
				if (forward)
					result = TryGetCachedValuesByCountInternalForward(startTime, count, boundaryType, acceptPartialResult, out values);
				else
					result = TryGetCachedValuesByCountInternalBackward(startTime, count, boundaryType, acceptPartialResult, out values);
			}

			IncrementHitCount(result == QueryRangeResult.Hit);
			return result;
		}

		// 注意：必須在呼叫 TryInterpolateValueInternal 之前快取內鎖定
		private bool TryInterpolateValueInternal(AFTime requestedTime, out AFValue value)
		{
			// A negative bracketing index from FindValueByTime is treated as a miss.
			if (_minIndex == -1)
			{
				value = null;
				return false;
			}

			bool exact;
			AFValue priorValue, nextValue;
			int bracketingIndex = FindValueByTime(requestedTime, out priorValue, out nextValue, out exact);

			if (bracketingIndex < 0)
			{
				value = null;
				return false;
			}

			// Verify that the request is within the cached range
			// This verification needs to be done before the filtering occurs below
			// or else we potentially won't receive the correct result
			bool canSupportRequest, shouldExtrapolate;
			// A non-exact bracket at _maxIndex means the requested time is after the newest cached
			// event. The request can then be served only if the boundary behavior is not CacheMiss
			// and, for attributes with future data, the parent's event horizon covers it.
			if (!exact && bracketingIndex == _maxIndex)
			{
				canSupportRequest = false;
				shouldExtrapolate = false;

				if (_endBoundaryBehavior != EndBoundaryBehavior.CacheMiss)
				{
					if (_supportsFuture)
					{
						switch (_parentManager.EventHorizonMode)
						{
							case AFEventHorizonMode.TimeOffsetWithOutsideEvent:
								canSupportRequest = _parentManager.DataEventHorizon >= priorValue.Timestamp;
								break;
							case AFEventHorizonMode.TimeOffset:
								// In TimeOffset mode, only step attributes are served up to the
								// horizon, since the last value can be held flat but not
								// interpolated without a later point.
								canSupportRequest = Step && requestedTime <= _parentManager.DataEventHorizon;
								break;
							case AFEventHorizonMode.EndOfStream:
							default:
								canSupportRequest = true;
								break;
						}
					}
					else
						canSupportRequest = true; // we need to extrapolate based on the last value in the cache - so the request is okay
				}

				// DoNotExtrapolate answers with a NoData value, and ExtrapolateToNow does so only
				// for times after now. Every other case interpolates from the bracketing values.
				if (_endBoundaryBehavior == EndBoundaryBehavior.DoNotExtrapolate)
					shouldExtrapolate = true;
				else if (_endBoundaryBehavior == EndBoundaryBehavior.ExtrapolateToNow)
					shouldExtrapolate = requestedTime > AFTime.Now;
				else
					shouldExtrapolate = false;
			}
			else
			{
				canSupportRequest = true;
				shouldExtrapolate = false;
			}

			// Now the check case where not enough data is in the cache
			if (!canSupportRequest)
			{
				value = null;
				return false;
			}

			if (shouldExtrapolate)
				value = AFValue.CreateSystemNoDataFound(null, requestedTime);
			else
				value = AFValues.ComputeInterpolatedValue(priorValue, nextValue, requestedTime, exact, Step);
			return true;
		}

		// 注意：必須在呼叫 TryGetCachedValueInternal 之前快取內鎖定
		private bool TryGetCachedValueInternal(AFTime requestedTime, AFRetrievalMode mode, out AFValue value)
		{
			// Interpolated retrieval on a non-step attribute goes through the interpolation path;
			// step attributes and other modes read recorded values.
			if (Step == false && mode == AFRetrievalMode.Interpolated)
				return TryInterpolateValueInternal(requestedTime, out value);

			if (_minIndex == -1)
			{
				value = null;
				return false;
			}

			// Auto is searched as AtOrBefore, but only Auto may produce a NoData value past the
			// end of the cache.
			bool isAuto = mode == AFRetrievalMode.Auto;

			if (isAuto)
				mode = AFRetrievalMode.AtOrBefore;

			bool exact;
			AFValue priorValue, nextValue;
			int bracketingIndex = FindValueByTime(requestedTime, out priorValue, out nextValue, out exact);

			if (bracketingIndex < 0)
			{
				value = null;
				return false;
			}

			// Verify that the request is within the cached range
			// This verification needs to be done before the filtering occurs below
			// or else we potentially won't receive the correct result
			bool doesCacheHaveResult, shouldExtrapolate;
			// An exact match answers any mode except After, and any bracket before _maxIndex has a
			// later event to use, so only the After-the-newest-event case needs the horizon check.
			if ((exact && mode != AFRetrievalMode.After) || bracketingIndex != _maxIndex)
			{
				doesCacheHaveResult = true;
				shouldExtrapolate = false;
			}
			else
			{
				doesCacheHaveResult = false;
				if (_endBoundaryBehavior != EndBoundaryBehavior.CacheMiss)
				{
					if (_supportsFuture)
					{
						switch (_parentManager.EventHorizonMode)
						{
							case AFEventHorizonMode.TimeOffsetWithOutsideEvent:
								doesCacheHaveResult = _parentManager.DataEventHorizon >= priorValue.Timestamp;
								break;
							case AFEventHorizonMode.TimeOffset:
								// With a time-offset horizon, forward-looking modes cannot be
								// answered past the last event, because no later event is cached.
								doesCacheHaveResult =
								  mode != AFRetrievalMode.After &&
								  mode != AFRetrievalMode.AtOrAfter &&
								  requestedTime <= _parentManager.DataEventHorizon;
								break;
							case AFEventHorizonMode.EndOfStream:
							default:
								doesCacheHaveResult = true;
								break;
						}
					}
					else
						doesCacheHaveResult = true; // we need to extrapolate based on the last value in the cache - so the request is okay
				}

				if (isAuto)
				{
					if (_endBoundaryBehavior == EndBoundaryBehavior.DoNotExtrapolate)
						shouldExtrapolate = true;
					else if (_endBoundaryBehavior == EndBoundaryBehavior.ExtrapolateToNow)
						shouldExtrapolate = requestedTime > AFTime.Now;
					else
						shouldExtrapolate = false;
				}
				else
					shouldExtrapolate = false;
			}

			if (doesCacheHaveResult == false)
			{
				value = null;
				return false;
			}

			if (shouldExtrapolate)
			{
				value = AFValue.CreateSystemNoDataFound(null, requestedTime);
				return true;
			}
			else
				return AFValues.ComputeRecordedValue(_values, bracketingIndex, _minIndex, requestedTime, mode, priorValue, nextValue, out value, exact, Step);
		}

		// 注意：必須在呼叫 TryGetCachedValuesInternal 之前快取內鎖定
		private QueryRangeResult TryGetCachedValuesInternal(IList<AFTime> times, AFRetrievalMode mode, bool acceptPartialResult, out AFValues values)
		{
			AFValue lastValue;
			// The last time is tried first so a miss there fails before any list is built. When
			// partial results are accepted, times that miss are skipped, so the result can hold
			// fewer values than times.
			if (TryGetCachedValueInternal(times[times.Count - 1], mode, out lastValue) == false)
			{
				values = null;
				return QueryRangeResult.Miss;
			}

			if (times.Count == 1)
			{
				values = new AFValues(1) { lastValue };
				return QueryRangeResult.Hit;
			}

			QueryRangeResult result = QueryRangeResult.Hit;
			AFValues arrayValues = new AFValues(times.Count);

			for (int i = 0; i < times.Count - 1; i++)
			{
				AFValue arrayValue;
				if (TryGetCachedValueInternal(times[i], mode, out arrayValue))
					arrayValues.Add(arrayValue);
				else if (acceptPartialResult)
					result = QueryRangeResult.PartialHit;
				else
				{
					values = null;
					return QueryRangeResult.Miss;
				}
			}

			arrayValues.Add(lastValue);
			values = arrayValues;
			return result;
		}

		// 注意：必須在呼叫 TryGetCachedValuesInternal 之前快取內鎖定
		private QueryRangeResult TryGetCachedValuesInternal(AFTimeRange requestedRange, AFBoundaryType boundaryType, bool includeNoDataMarkersForSummaries, bool acceptPartialResult, out AFValues values)
		{
			if (_minIndex == -1)               // 無快取值
			{
				values = null;
				return QueryRangeResult.Miss;
			}

			QueryRangeResult result = QueryRangeResult.Hit;

			// 確保快取從請求的要求開始時間開始
			if (_values[_minIndex].Timestamp > requestedRange.StartTime)
			{
				// 如果接受部分命中，將部分結果構造命中，否則缺失
				if (acceptPartialResult)
				{
					if (_values[_minIndex].Timestamp > requestedRange.EndTime)      // 快取表位於要求的暑期之後
						requestedRange = new AFTimeRange(_values[_minIndex].Timestamp, _values[_minIndex].Timestamp);  // 返回快取的開始的切除範圍
					else
						requestedRange = new AFTimeRange(_values[_minIndex].Timestamp, requestedRange.EndTime);        // 從快取的開始返回截斷範圍到結束時間

					result = QueryRangeResult.PartialHit;
				}
				else
				{
					values = null;
					return QueryRangeResult.Miss;
				}
			}

			// 評估結束邊界行為
			AFTime now = AFTime.Now;
			AFTime lastCachedTime = _values[_maxIndex].Timestamp;
			AFTime? noDataStopPoint = null;
			bool extrapolateToNow = false;

			bool doesCacheHaveResult;
			// A range ending after the newest event needs the boundary behavior and event horizon
			// to allow it, just as for single values.
			if (requestedRange.EndTime <= lastCachedTime)
				doesCacheHaveResult = true;        // 快取表包含請求的要求資料
			else
			{
				// 快取表不包含請求的要求資料
				if (_endBoundaryBehavior == EndBoundaryBehavior.CacheMiss)
					doesCacheHaveResult = false;
				else
				{
					if (_supportsFuture)
					{
						switch (_parentManager.EventHorizonMode)
						{
							case AFEventHorizonMode.TimeOffsetWithOutsideEvent:
								doesCacheHaveResult = _parentManager.DataEventHorizon >= lastCachedTime;
								break;
							case AFEventHorizonMode.TimeOffset:
								// With a time-offset horizon, only a range wholly after the last
								// event, inside the horizon and not asking for Outside bounds is
								// served, and only for step attributes that extrapolate.
								if (requestedRange.StartTime > lastCachedTime && requestedRange.EndTime <= _parentManager.DataEventHorizon && boundaryType != AFBoundaryType.Outside)
									doesCacheHaveResult = Step && (_endBoundaryBehavior != EndBoundaryBehavior.DoNotExtrapolate);
								else
									doesCacheHaveResult = false;
								break;
							case AFEventHorizonMode.EndOfStream:
							default:
								doesCacheHaveResult = true;
								break;
						}
					}
					else
						doesCacheHaveResult = true; // we need to extrapolate based on the last value in the cache - so the request is okay

					// 確保 No Data 停止點不是在快取內，以防止分析力方面的問題稍後
					if (doesCacheHaveResult)
					{
						// DoNotExtrapolate ends the data with a NoData marker one second after the
						// last event when summaries want markers, or at the range end otherwise.
						// ExtrapolateToNow places it one second after now, or after the last event
						// when now is earlier or future data is supported.
						if (_endBoundaryBehavior == EndBoundaryBehavior.DoNotExtrapolate)
						{
							if (boundaryType != AFBoundaryType.Inside)
								noDataStopPoint = includeNoDataMarkersForSummaries ? (lastCachedTime + NoDataIncrementForNoExtrapolation) : requestedRange.EndTime;
						}
						else if (_endBoundaryBehavior == EndBoundaryBehavior.ExtrapolateToNow)
						{
							extrapolateToNow = true;
							if (boundaryType != AFBoundaryType.Inside)
								noDataStopPoint = (now > lastCachedTime && !_supportsFuture ? now : lastCachedTime) + NoDataIncrementForNoExtrapolation;
						}
						else
							extrapolateToNow = true;
					}
				}
			}

			if (!doesCacheHaveResult)
			{
				values = null;
				return QueryRangeResult.Miss;
			}

			// 確保請求的開始時間在快取的範圍內
			if (requestedRange.StartTime >= lastCachedTime)
			{
				// 是開始在快取的末端中
				AFValues arrayValues = new AFValues(3);

				// We need this code to handle a couple of cases:
				// If we're doing a count of multiple values starting at a certain start time then we
				// need to handle the trimming operations differently further down in the code.
				if (requestedRange.StartTime == lastCachedTime)
					arrayValues.Add(_values[_maxIndex]);            // 使用快取中的最後一個值，就像快取資料一樣
				else if (extrapolateToNow)
				{
					// Otherwise, if we need to extrapolate to now
					if (boundaryType == AFBoundaryType.Outside)
						arrayValues.Add(_values[_maxIndex]);    // We use that for Outside boundary type
					else if (boundaryType == AFBoundaryType.Interpolated)          // and we need to trim the last event to the start time
					{
						if (!noDataStopPoint.HasValue || noDataStopPoint.Value > requestedRange.StartTime)
							arrayValues.Add(_values[_maxIndex].CloneWithoutStatusInfoForInterpolatedValue(requestedRange.StartTime));
					}
				}

				if (noDataStopPoint.HasValue)
				{
					if (boundaryType == AFBoundaryType.Outside ||
						(boundaryType == AFBoundaryType.Interpolated && noDataStopPoint.Value <= requestedRange.EndTime))
						arrayValues.Add(AFValue.CreateSystemNoDataFound(null, noDataStopPoint.Value));
				}

				// Non-Inside bounds always end with a value at the range end, cloned from whatever
				// came last.
				if (boundaryType != AFBoundaryType.Inside && arrayValues[arrayValues.Count - 1].Timestamp < requestedRange.EndTime)
					arrayValues.Add(arrayValues[arrayValues.Count - 1].CloneWithoutStatusInfoForInterpolatedValue(requestedRange.EndTime));

				values = arrayValues;
				return result;
			}
			else
			{
				// 建立數組值
				AFValues arrayValues = new AFValues(CacheEventCountNoLock + 2);

				// 尋找最終結果將從起作用快取值
				int curIx = _minIndex;
				// Walks the ring in adjacent pairs (curIx, nextIx) with wrap-around; the first
				// pair whose later event is after the start brackets the start boundary.
				int nextIx = curIx + 1;
				if (nextIx == _values.Length)
					nextIx = 0;

				while (true)
				{
					// Found the beginning of the range if the next timestamp is greater than the requested start time
					if (_values[nextIx].Timestamp > requestedRange.StartTime)
					{
						// 如果沒有開始事件尚未被包括在結果集中，包括現在
						if (arrayValues.Count == 0)
						{
							// The start boundary depends on the bound type: Outside takes the
							// prior event, Inside only an event exactly at the start, and
							// Interpolated holds the prior value for step attributes or
							// interpolates between the pair.
							if (boundaryType == AFBoundaryType.Outside)
								arrayValues.Add(_values[curIx]);                       // 隨時開始可以包括在外面
							else if (boundaryType == AFBoundaryType.Inside)
							{
								if (_values[curIx].Timestamp == requestedRange.StartTime)
									arrayValues.Add(_values[curIx]);                     // 如果一個事件恰好發生在所需的時間，只需將其添加到內部
							}
							else if (Step == true || _values[curIx].Timestamp == requestedRange.StartTime)
								arrayValues.Add(_values[curIx].CloneWithoutStatusInfoForInterpolatedValue(requestedRange.StartTime));
							else
								arrayValues.Add(AFValues.ComputeInterpolatedValue(_values[curIx], _values[nextIx], requestedRange.StartTime));

							// 如果所有的事件都在請求的確切時間戳中，則停止
							if (arrayValues.Count > 0 && arrayValues[0].Timestamp >= requestedRange.EndTime)
							{
								values = arrayValues;
								return result;
							}
						}

						// 如果下一個事件的時間戳大於要求的結束時間，那麼已經到達範圍的結束
						if (_values[nextIx].Timestamp >= requestedRange.EndTime)
						{
							if (boundaryType == AFBoundaryType.Outside)
								arrayValues.Add(_values[nextIx]);                      // 隨時開始可以包括在外面
							else if (boundaryType == AFBoundaryType.Inside)
							{
								if (_values[nextIx].Timestamp == requestedRange.EndTime)
									arrayValues.Add(_values[nextIx]);                    // 如果一個事件恰好發生在所需的結束時間，只需將其添加到內部
							}
							else if (_values[nextIx].Timestamp == requestedRange.EndTime)
								arrayValues.Add(_values[nextIx].CloneWithoutStatusInfoForInterpolatedValue(requestedRange.EndTime));
							else if (Step == true)
								arrayValues.Add(_values[curIx].CloneWithoutStatusInfoForInterpolatedValue(requestedRange.EndTime));
							else
								arrayValues.Add(AFValues.ComputeInterpolatedValue(_values[curIx], _values[nextIx], requestedRange.EndTime));

							values = arrayValues;
							return result;
						}

						// 未找到範圍結束; 複製當前事件並查找下一個事件
						arrayValues.Add(_values[nextIx]);
					}

					if (nextIx == _maxIndex)
						break;
					else
					{
						curIx = nextIx;
						nextIx++;
						if (nextIx == _values.Length)
							nextIx = 0;
					}
				}

				// Reaching _maxIndex without closing the range means the range runs past the
				// cache, which the end-boundary checks above allowed; the tail then gets any
				// NoData marker and an end-time value.
				if (arrayValues.Count == 0)
					arrayValues.Add(_values[curIx]);

				if (noDataStopPoint.HasValue)
				{
					if (boundaryType == AFBoundaryType.Outside ||
						(boundaryType == AFBoundaryType.Interpolated && noDataStopPoint.Value <= requestedRange.EndTime))
						arrayValues.Add(AFValue.CreateSystemNoDataFound(null, noDataStopPoint.Value));
				}

				if (boundaryType != AFBoundaryType.Inside && arrayValues[arrayValues.Count - 1].Timestamp < requestedRange.EndTime)
					arrayValues.Add(arrayValues[arrayValues.Count - 1].CloneWithoutStatusInfoForInterpolatedValue(requestedRange.EndTime));

				values = arrayValues;
				return result;
			}
		}

		// 注意：必須在呼叫 TryGetCachedValuesInternalForward 之前快取內鎖定
		private QueryRangeResult TryGetCachedValuesByCountInternalForward(AFTime startTime, int count, AFBoundaryType boundaryType, bool acceptPartialResult, out AFValues values)
		{
			if (_minIndex == -1)    // 無快取值
			{
				values = null;
				return QueryRangeResult.Miss;
			}

			QueryRangeResult result = QueryRangeResult.Hit;
			// When partial results are accepted, a start before the cache moves to the first
			// cached event, and one fewer value is requested for non-Inside bounds.
			if (acceptPartialResult && startTime < _values[_minIndex].Timestamp)
			{
				if (boundaryType != AFBoundaryType.Inside)
					count--;
				startTime = _values[_minIndex].Timestamp;
				result = QueryRangeResult.PartialHit;
			}

			bool exact;
			AFValue priorValue, nextValue;
			int bracketingIndex = FindValueByTime(startTime, out priorValue, out nextValue, out exact);

			if (bracketingIndex < 0)
			{
				values = null;
				return QueryRangeResult.Miss;
			}

			AFTime now = AFTime.Now;
			// Extrapolation past the newest event is possible unless the behavior is CacheMiss.
			// Attributes with future data also need an end-of-stream horizon, or an outside-event
			// horizon at or past the newest event.
			bool supportsExtrapolation = _endBoundaryBehavior != EndBoundaryBehavior.CacheMiss &&
				(!_supportsFuture || _parentManager.EventHorizonMode == AFEventHorizonMode.EndOfStream || (_parentManager.EventHorizonMode == AFEventHorizonMode.TimeOffsetWithOutsideEvent && _parentManager.DataEventHorizon >= _values[_maxIndex].Timestamp));

			// 驗證請求是否在快取範圍內
			// 必須在下面的過濾發生之前進行此驗證，否則我們可能不會收到正確的結果
			if (!exact && bracketingIndex == _maxIndex && !supportsExtrapolation)
			{
				values = null;
				return QueryRangeResult.Miss;
			}

			// 設置結果集中計數公式的修飾值
			int ignoreForCount = boundaryType != AFBoundaryType.Inside || exact ? 1 : 0;

			// Counts the events after the bracket with wrap-around. Example: array length 8,
			// _minIndex 6, _maxIndex 2, bracket 7 gives 2 - 7 + 8 = 3 events (slots 0, 1, 2).
			int cachedCount = _maxIndex - bracketingIndex;
			if (cachedCount < 0)
				cachedCount += _values.Length;

			if (!supportsExtrapolation && (count - ignoreForCount) > cachedCount)
			{
				values = null;
				return QueryRangeResult.Miss;
			}

			// A start after both the newest event and now, with ExtrapolateToNow, returns only a
			// NoData marker: at now plus one second for Outside, at the start time for
			// Interpolated, and nothing for Inside.
			if (bracketingIndex == _maxIndex && !exact && _endBoundaryBehavior == EndBoundaryBehavior.ExtrapolateToNow && now < startTime)
			{
				values = new AFValues(1);
				if (boundaryType == AFBoundaryType.Outside)
					values.Add(AFValue.CreateSystemNoDataFound(null, now + NoDataIncrementForNoExtrapolation));
				else if (boundaryType == AFBoundaryType.Interpolated)
					values.Add(AFValue.CreateSystemNoDataFound(null, startTime));

				return result;
			}

			AFValues arrayValues = new AFValues(count);

			// 如果沒有請求的開始時間的事件，則添加開始事件內插
			if (ignoreForCount == 1)
			{
				AFValue value;
				// Outside bounds take the prior event at its own time, while other bounds place
				// the start value at startTime, interpolating only for non-step data with a later,
				// non-exact neighbour.
				if (boundaryType == AFBoundaryType.Outside)
					value = priorValue.CloneWithoutStatusInfoForInterpolatedValue(priorValue.Timestamp);
				else if (Step == true || nextValue == null || exact)
					value = priorValue.CloneWithoutStatusInfoForInterpolatedValue(startTime);
				else
					value = AFValues.ComputeInterpolatedValue(priorValue, nextValue, startTime);

				arrayValues.Add(value);
			}

			// 在此影響我們的計算，如果開始事件在最後快取事件之後比所請求的更多的事件
			// 沒有理由進一步搜索快取
			if (arrayValues.Count == count)
			{
				values = arrayValues;
				return result;
			}

			if (bracketingIndex != _maxIndex)
			{
				int curIx = bracketingIndex;
				do
				{
					curIx++;
					if (curIx == _values.Length)
						curIx = 0;

					arrayValues.Add(_values[curIx]);
					if (arrayValues.Count == count)
					{
						values = arrayValues;
						return result;
					}
				} while (curIx != _maxIndex);
			}

			// Running out of cached events ends non-Inside results with a NoData marker one second
			// after now or after the last returned time, whichever applies.
			AFTime lastTime = (arrayValues.Count > 0) ? arrayValues[arrayValues.Count - 1].Timestamp : startTime;

			if (boundaryType != AFBoundaryType.Inside)
			{
				if (_endBoundaryBehavior == EndBoundaryBehavior.ExtrapolateToNow && now > lastTime)
					arrayValues.Add(AFValue.CreateSystemNoDataFound(null, now + NoDataIncrementForNoExtrapolation));
				else
					arrayValues.Add(AFValue.CreateSystemNoDataFound(null, lastTime + NoDataIncrementForNoExtrapolation));
			}

			values = arrayValues;
			return result;
		}

		// 注意：必須在呼叫 TryGetCachedValuesInternalBackward 之前快取內鎖定
		private QueryRangeResult TryGetCachedValuesByCountInternalBackward(AFTime startTime, int count, AFBoundaryType boundaryType, bool acceptPartialResult, out AFValues values)
		{
			if (_minIndex == -1)    // 無快取值
			{
				values = null;
				return QueryRangeResult.Miss;
			}

			bool exact;
			AFValue priorValue, nextValue;
			int bracketingIndex = FindValueByTime(startTime, out priorValue, out nextValue, out exact);

			if (bracketingIndex < 0)
			{
				// When nothing brackets the start, a partial result returns just the oldest cached
				// event for non-Inside bounds; otherwise the query misses.
				if (acceptPartialResult && boundaryType != AFBoundaryType.Inside)
				{
					// 僅返回最早的事件，如果我們沒有請求有效
					values = new AFValues(1);
					values.Add(_values[_minIndex]);
					return QueryRangeResult.PartialHit;
				}
				else
				{
					// 僅向後請求數據是不允許的
					values = null;
					return QueryRangeResult.Miss;
				}
			}

			AFTime now = AFTime.Now;
			bool supportsExtrapolation = _endBoundaryBehavior != EndBoundaryBehavior.CacheMiss &&
				(!_supportsFuture || _parentManager.EventHorizonMode == AFEventHorizonMode.EndOfStream || (_parentManager.EventHorizonMode == AFEventHorizonMode.TimeOffsetWithOutsideEvent && _parentManager.DataEventHorizon >= _values[_maxIndex].Timestamp));

			// 驗證請求是否在快取範圍內
			// 必須在下面的過濾發生之前進行此驗證，否則我們可能不會收到正確的結果
			if (!exact && bracketingIndex == _maxIndex && !supportsExtrapolation)
			{
				values = null;
				return QueryRangeResult.Miss;
			}

			// 設置結果集中計數公式的修飾值
			int ignoreForCount;
			// ignoreForCount is 0 for Inside bounds or an exact match, 2 when the start is past
			// the newest event and beyond now plus one second under ExtrapolateToNow (two NoData
			// markers), and 1 otherwise (one start value).
			if (boundaryType == AFBoundaryType.Inside || exact)
			{
				ignoreForCount = 0;
			}
			else if (bracketingIndex == _maxIndex && _endBoundaryBehavior == EndBoundaryBehavior.ExtrapolateToNow && (now + NoDataIncrementForNoExtrapolation) < startTime)
			{
				ignoreForCount = 2;
			}
			else
			{
				ignoreForCount = 1;
			}

			// Counts events from the oldest through the bracket with wrap-around. Example: array
			// length 8, _minIndex 6, bracket 1 gives 1 - 6 + 1 + 8 = 4 events (slots 6, 7, 0, 1).
			int cachedCount = bracketingIndex - _minIndex + 1;
			if (cachedCount < 0)
				cachedCount += _values.Length;

			QueryRangeResult result = QueryRangeResult.Hit;
			// Too few events shrinks the count to what is cached when partial results are
			// accepted, or misses otherwise. A start beyond the newest event that cannot be
			// extrapolated and needs a synthetic start value skips this check.
			if ((count - ignoreForCount) > cachedCount)
			{
				if (supportsExtrapolation || (bracketingIndex != _maxIndex) || ignoreForCount == 0)
				{
					if (acceptPartialResult)
					{
						count = cachedCount + ignoreForCount;
						result = QueryRangeResult.PartialHit;
					}
					else
					{
						values = null;
						return QueryRangeResult.Miss;
					}
				}
			}

			AFValues arrayValues = new AFValues(count);

			// 如果有必要，事件短缺，追加 NoData
			if (ignoreForCount == 2)
			{
				// The first marker sits at the start time and the second one second after the
				// later of now and the newest event.
				arrayValues.Add(AFValue.CreateSystemNoDataFound(null, startTime));
				if (count > 1)
				{
					AFTime stopTime = _values[_maxIndex].Timestamp;
					if (now > stopTime)
						stopTime = now;

					arrayValues.Add(AFValue.CreateSystemNoDataFound(null, stopTime + NoDataIncrementForNoExtrapolation));
				}
			}
			else if (ignoreForCount == 1)
			{
				// 如果沒有請求的開始時間的事件，則添加開始事件內插
				if (boundaryType == AFBoundaryType.Outside)
				{
					// Without a later cached event, the start value becomes a NoData marker, or
					// for non-Outside bounds a held copy of the prior value when extrapolation
					// allows it.
					if (nextValue == null)
					{
						if (_endBoundaryBehavior == EndBoundaryBehavior.ExtrapolateToNow && startTime < now)
							nextValue = AFValue.CreateSystemNoDataFound(null, now + NoDataIncrementForNoExtrapolation);
						else
							nextValue = AFValue.CreateSystemNoDataFound(null, startTime);
					}
				}
				else
				{
					if (nextValue == null)
					{
						if (_endBoundaryBehavior == EndBoundaryBehavior.DoNotExtrapolate ||
							(_endBoundaryBehavior == EndBoundaryBehavior.ExtrapolateToNow && startTime >= now))
							nextValue = AFValue.CreateSystemNoDataFound(null, startTime);
						else
							nextValue = priorValue.CloneWithoutStatusInfoForInterpolatedValue(startTime);
					}
					else if (Step == true)
						nextValue = priorValue.CloneWithoutStatusInfoForInterpolatedValue(startTime);
					else
						nextValue = AFValues.ComputeInterpolatedValue(priorValue, nextValue, startTime);
				}

				arrayValues.Add(nextValue);
			}

			// 在此影響我們的計算，如果開始事件在最後快取事件之後比所請求的更多的事件
			// 沒有理由進一步搜索快取
			if (arrayValues.Count == count)
			{
				values = arrayValues;
				return result;
			}

			// With no start value added, an exact match is returned as a clone at its own time;
			// otherwise the bracketing event itself follows the start value.
			if (arrayValues.Count == 0 && exact)
				arrayValues.Add(_values[bracketingIndex].CloneWithoutStatusInfoForInterpolatedValue(_values[bracketingIndex].Timestamp));
			else
				arrayValues.Add(_values[bracketingIndex]);

			if (arrayValues.Count == count)
			{
				values = arrayValues;
				return result;
			}

			int curIx = bracketingIndex;
			// Walks backward with wrap-around to the oldest event; if the count is still not
			// reached there, the whole query misses.
			do
			{
				curIx--;
				if (curIx == -1)
					curIx = _values.Length - 1;

				arrayValues.Add(_values[curIx]);
				if (arrayValues.Count == count)
				{
					values = arrayValues;
					return result;
				}
			} while (curIx != _minIndex);

			values = null;
			return QueryRangeResult.Miss;
		}

		#endregion

		#region 其他方法

		private void IncrementHitCount(bool isHit)
		{
			if (isHit)
				_parentManager.IncrementCacheHitCount();
			else
				_parentManager.IncrementMissHitCount();
		}

		private void IncrementCacheCount(int changeCnt)
		{
			_parentManager.IncrementCacheCount(changeCnt);
		}


		/// <summary>
		/// An array already at or above the cap minus one is trimmed down to that many events
		/// instead of grown. Otherwise the array doubles, capped at the parent's maximum, and the
		/// ring is copied unwrapped to start at 0.
		/// </summary>
		protected override void ExpandStorageOrTrim()
		{
			int newMaxLength = _parentManager.MaxCacheEventsPerAttribute - 1;
			if (_values.Length > newMaxLength)
			{      // Buffer超出最大限制，減少資料數個
				TrimCache(AFTime.MinValue, 1, newMaxLength);
			}
			else
			{                                                     // 長度等於 MaxCacheEventsPerAttribute 表示空間不足，進行擴建
				newMaxLength = _values.Length * 2;

				if (newMaxLength > _parentManager.MaxCacheEventsPerAttribute)
					newMaxLength = _parentManager.MaxCacheEventsPerAttribute;
				AFValue[] newValues = new AFValue[newMaxLength];
				// A wrapped ring is copied in two pieces. Example: length 8, _minIndex 5,
				// _maxIndex 4 copies slots 5..7 to 0..2 and slots 0..4 to 3..7.
				if (_maxIndex < _minIndex)
				{
					int frontCount = _values.Length - _minIndex;
					System.Array.Copy(_values, _minIndex, newValues, 0, frontCount);
					System.Array.Copy(_values, 0, newValues, frontCount, _maxIndex + 1);
				}
				else
					System.Array.Copy(_values, _minIndex, newValues, 0, _maxIndex - _minIndex + 1);
				_minIndex = 0;
				// Setting _maxIndex to the old length minus one relies on the ring having been
				// full when it is expanded.
				_maxIndex = _values.Length - 1;

				_values = newValues;
			}
		}

		private bool Step { get { return _step.Value; } }

		/// <summary>
		/// Attribute properties are read outside the lock, and any failure falls back to no future
		/// data and non-step. The results are stored under the lock only if still unset, so the
		/// first caller's values are kept.
		/// </summary>
		private void LoadRetrievalProperties(AFAttribute attribute)
		{
			// Avoid thread lock overhead if already initialized
			if (_step.HasValue == true)
				return;    // Already initialized properties

			if (attribute == null)
				throw new ArgumentNullException("attribute");

			// Fill in _supportsFuture, _step and _endBoundaryBehavior
			bool supportsFuture, step;
			try
			{
				// not supported by data reference plug-ins other then PI System plug-in
				supportsFuture = attribute.IsSupportedDataMethod(AFDataMethods.Future);
				step = attribute.Step;
			}
			catch
			{
				// Ignore exceptions for security and other network related issues
				supportsFuture = false;
				step = false;
			}

			// 確定結束邊界行為
			EndBoundaryBehavior endBoundaryBehavior = _endBoundaryBehavior;
			bool initialExtrapolateToNow = endBoundaryBehavior == EndBoundaryBehavior.ExtrapolateToNow;

			// A public string property named ExtrapolationBehavior on the data reference is
			// matched against the enum names; anything else, or any failure, leaves Extrapolate.
			if ((endBoundaryBehavior == EndBoundaryBehavior.ReadFromDataReference) || initialExtrapolateToNow)
			{
				endBoundaryBehavior = EndBoundaryBehavior.Extrapolate;
				try
				{
					AFDataReference dataReference = attribute.DataReference;
					if (dataReference != null)
					{
						System.Reflection.PropertyInfo pi = dataReference.GetType().GetProperty(ExtrapolationBehaviorPropertyName, System.Reflection.BindingFlags.Public | System.Reflection.BindingFlags.Instance);
						if (pi != null)
						{
							string behavior = pi.GetValue(dataReference, null) as string;
							if (behavior != null)
							{
								if (behavior == DoNotExtrapolateString)
									endBoundaryBehavior = EndBoundaryBehavior.DoNotExtrapolate;
								else if (behavior == ExtrapolateToNowString)
									endBoundaryBehavior = EndBoundaryBehavior.ExtrapolateToNow;
							}
						}
					}
				}
				catch
				{ }
			}

			// A cache created for manual updates keeps ExtrapolateToNow even when the data
			// reference asks for DoNotExtrapolate.
			if (initialExtrapolateToNow && endBoundaryBehavior == EndBoundaryBehavior.DoNotExtrapolate)
				endBoundaryBehavior = EndBoundaryBehavior.ExtrapolateToNow;

			lock (this)
			{
				if (_step.HasValue == false)
				{
					_step = step;
					_supportsFuture = supportsFuture;
					_endBoundaryBehavior = endBoundaryBehavior;
				}
			}
		}

		#endregion
	}
}
