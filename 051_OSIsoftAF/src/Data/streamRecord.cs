using OSIsoft.AF.Asset;
using OSIsoft.AF.Time;
using System;

namespace OSIsoft.AF.Data
{
    //
    // Stream record subclass retrieved - boundaryType Inside, Cache range until filter exceeded in the case of outside event.
    //
    class streamRecord
    {
        public AFData _afData;					// AFData reference
        /// <summary>
        /// Inclusive timestamp of the newest value fetched; the next read starts one tick later.
        /// </summary>
        public AFTime _lastEndTime;              // Track the end of the cache so new data can be retrieved beyond this point.
        public object _metaData;
        public AFTimeSeriesBuffer _dataCache;	// Cache buffer

        /// <summary>
        /// With bEnableCache false, the cache is null and every cache method throws.
        /// </summary>
        public streamRecord(AFData key, object metaData, bool bEnableCache)
        {
            _afData = key;
            _metaData = metaData;

            if (bEnableCache)
            {
                _dataCache = new AFTimeSeriesBuffer();
            }
        }

        public AFAttribute Attribute
        {
            get { return _afData.Attribute; }
        }

        /// <summary>
        /// Populate the values in the cache.  Return the number of entries obtained.
        /// </summary>
        /// <param name="retrievalEndTime"></param>
        /// <returns></returns>
        // Standard populateCache method
        public virtual int PopulateCacheWithSourceData(AFTime retrievalEndTime)
        {
            // Nothing is read when the requested end is not past the last fetched time, which
            // keeps the range start below its end.
            if (retrievalEndTime <= _lastEndTime)
            {
                return 0;
            }

            // Starting one tick past the last end skips a value already cached at exactly that
            // time; for example, a last end of 10:00:00 starts the next range at 10:00:00 plus 100
            // ns.
            AFTimeRange timeRange = new AFTimeRange(_lastEndTime + TimeSpan.FromTicks(1), retrievalEndTime);
            AFValues values = _afData.RecordedValues(timeRange, AFBoundaryType.Inside, null, null, false, 0);

            if (values.Count > 0)
            {
                // A single data reference object could be server to many subscribers.  When that happens, there is a possibility
                // that there is only a few new events but we retrieved more than necessary.  In this case, we would be over-retrieving the events
                // and the boundarytype of inside ensures there won't be missing events despite multiple streams are signed up to the same attribute/timerange
                // in a series of combining web updates.

                // This corner case should happen very rarely and has no performance impact with a push model.
                if (values[0].Timestamp <= _lastEndTime)
                {
                    values.RemoveAt(0);
                    if (values.Count == 0)
                    {
                        return 0;
                    }
                }


                // Update the last update time for the next value update.
                AFTime lastTimestamp = values[values.Count - 1].Timestamp;   // New ending timestamp from retrieved events.
                if (lastTimestamp > _lastEndTime)
                {
                    _lastEndTime = lastTimestamp;
                }

                // Now to cache the retrieved events
                _dataCache.AppendValues(values);
            }

            return values.Count;
        }

        // Return the values up to the indicated timestamp and remove the cached values.
        //
        // Note : There is so far no definite requirement on the minimum size of chunk to extract.
        //        extract a chunk even if it is only a single reading within the cache timespan.

        public virtual AFValues FetchDataFromCache(AFTime minTime)
        {
            return _dataCache.FetchAndRemoveValues(minTime, false);
        }

        // Method to push data into the buffer.  Used for inputs that aren't processed at query processor level.
        public void PublishToCache(AFValues values)
        {
            _dataCache.AppendValues(values);
        }

        // This method retrieves initial value from before the specified startTime.
        public virtual AFValue GetInitialEvent(AFTime startTime)
        {
            // Using the AtOrBefore boundary, in a hypothetical situation that
            // an attribute only has one events after the start time, the same
            // value will be requested twice.  Once to fulfill the initial request
            // and once to service regular request.

            AFValue value = _afData.RecordedValue(startTime, AFRetrievalMode.AtOrBefore, null);
            if (value == null)
            {
                // With no prior value, the read position starts at the start time, or at the
                // current time when the start time is MaxValue so later ranges stay bounded.
                _lastEndTime = startTime == AFTime.MaxValue ? AFTime.Now : startTime;
            }
            else
            {
                // One tick past the initial value, so the next range begins two ticks after it and
                // the initial value is not fetched again.
                _lastEndTime = value.Timestamp + TimeSpan.FromTicks(1);
            }

            return value;
        }

        // To know if we can remove it.
        public AFValues GetEOSValues(out bool bMore)
        {
            // Now go to the data source and retrieve them
            bMore = false;
            // Open-ended read to drain all remaining values up to MaxValue.
            AFTime timeStart = _lastEndTime + TimeSpan.FromTicks(1);
            AFTimeRange filter = new AFTimeRange(timeStart, AFTime.MaxValue);
            AFValues values = _afData.RecordedValues(filter, AFBoundaryType.Inside, null, null, false, 0);

            if (values.Count > 0)
            {
                _lastEndTime = values[values.Count - 1].Timestamp;
            }
            return values;
        }

    }

    //
    // Streamcache class - Boundary type "Outside" requires caching the "filterEvaluated" event for use with the next query caching process.
    //
    class streamRecordWithOutsideEvent : streamRecord
    {
        /// <summary>
        /// Timestamp of the last value handed out, compared in FetchDataFromCache to decide whether
        /// boundary values are excluded.
        /// </summary>
        public AFTime _lastReturnedTime;     // Track return timestamp to avoid a rare double-return on caching boundary after a similar return during publish by normal return process.

        public streamRecordWithOutsideEvent(AFData key, object metaData)
            : base(key, metaData, true)
        {
        }

        // Initial event with outside boundarytype.
        public override AFValue GetInitialEvent(AFTime startTime)
        {
            AFValue result = base.GetInitialEvent(startTime);

            //In case of an stream with outside boundary, it will return the previous value of initial time as well
            _lastReturnedTime = _lastEndTime;
            return result;
        }

        // Standard populateCache method - extra snippets on the bottom to retrieve boundary
        public override int PopulateCacheWithSourceData(AFTime retrievalEndTime)
        {
            AFValues values;
            var newStartTime = _lastEndTime + TimeSpan.FromTicks(1);
            if (retrievalEndTime <= _lastEndTime)
            {
                // retrieval time won't have benefit on the time range's end of this query, but can still found data near the beginning of this time range.
                // Request with count instead
                if (_dataCache.CacheEventCount > 1)      // We need one more bounding event beyond _lastCacheEndTime.
                {
                    return 0;   // A plenty values already exist in the cache for comparison.
                }

                // Tops the cache up to a total of 15 values; for example, 1 cached value asks for
                // 14 more and an empty cache asks for 15.
                int numberOfEvents = 16 - _dataCache.CacheEventCount - 1;

                // Note that the start time is a bit ambiguous.  It may return an Outside event because that time was previously returned but is still within the new limit.
                values = _afData.RecordedValuesByCount(newStartTime, numberOfEvents, true, AFBoundaryType.Inside, null, null, false);
            }
            else
            {
                // Check if data already existed in cache.  Otherwise, the first event will be double counted.
                AFTimeRange timeRange = new AFTimeRange(newStartTime, retrievalEndTime);
                // Retrieve outside so that the first or last event is covered.
                values = _afData.RecordedValues(timeRange, AFBoundaryType.Outside, null, null, false, 0);
            }

            if (values.Count > 0)
            {
                // This corner case should happen very rarely and has no performance impact with a push model.
                {
                    // Loop count bounds the number of removals; leading values at or before the
                    // last end are dropped, since an Outside read can return several of them.
                    for (int ii = values.Count; ii > 0; ii--)
                    {
                        if (values[0].Timestamp <= _lastEndTime)
                        {
                            values.RemoveAt(0);
                            if (values.Count == 0)
                            {
                                return 0;
                            }
                            else continue;
                        }
                        break;
                    }
                }

                // An Outside read past the newest data ends with a placeholder rather than a
                // recorded value, which must not be cached or move the last end.
                if (values[values.Count - 1].IsVirtualNoDataValue)
                {
                    values.RemoveAt(values.Count - 1);
                    if (values.Count == 0)
                    {
                        return 0;
                    }
                }

                // Update the last update time for the next value update.
                AFTime lastTimestamp = values[values.Count - 1].Timestamp;   // New ending timestamp from retrieved events.
                if (lastTimestamp > _lastEndTime)
                {
                    _lastEndTime = lastTimestamp;
                }

                // Now to cache the retrieved events
                _dataCache.AppendValues(values);
            }

            return values.Count;
        }

        // Override method to handle return outside event - do not return outside events but returning them after appending values
        public override AFValues FetchDataFromCache(AFTime minTime)
        {
            // Once minTime passes the last returned time, boundary values are excluded so the
            // value returned at that boundary is not returned a second time.
            bool bExcludeBoundaries = minTime > _lastReturnedTime;
            AFValues values = _dataCache.FetchAndRemoveValues(minTime, bExcludeBoundaries);

            // Record last return time
            var count = values.Count;
            if (count > 0)
            {
                _lastReturnedTime = values[count - 1].Timestamp;
            }

            return values;
        }
    }
}
