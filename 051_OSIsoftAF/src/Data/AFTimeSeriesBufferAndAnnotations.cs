/*
 * Holds a time-ordered stream of AFValue events in a growable circular array, and converts
 * annotation lists to and from nested NameTable structures. UpdateOneValue is the main entry
 * point. It compares a new event's timestamp with the newest and oldest held values, then either
 * appends at the tail or, for older events, searches by time and inserts, replaces or deletes
 * while shifting the ring one slot; each path returns the net change in count.
 * FetchAndRemoveValues drains from the oldest end up to a time and ClearCache empties everything.
 * Public buffer members lock the instance, while the private helpers rely on that lock already
 * being held. AFAnnotations wraps a List, and CreateNameTable and CreateAnnotations write each
 * annotation as an ID-keyed entry under one structured root key and read either that form or a
 * flat ID-keyed table.
 */
namespace OSIsoft.AF.Data
{
    /// <summary>
    /// Keeps events in a ring: _minIndex is the slot of the oldest event and _maxIndex the slot of
    /// the newest, both -1 when empty. The slots between them, walking forward with wrap-around,
    /// hold the events in the timestamp order that UpdateOneValue keeps.
    /// </summary>
    internal class AFTimeSeriesBuffer
    {
        /// <summary>
        /// initialCapacity should be at least 1, since an append into a zero-length array has no
        /// slot to write and growth multiplies the length.
        /// </summary>
        public AFTimeSeriesBuffer(int initialCapacity)
        {
            _values = new OSIsoft.AF.Asset.AFValue[initialCapacity];
        }

        /// <summary>
        /// Starts with 16 slots; the ring grows on demand, so this is only a starting size.
        /// </summary>
        public AFTimeSeriesBuffer()
        {
            _values = new OSIsoft.AF.Asset.AFValue[16];
        }

        /// <summary>
        /// Locks the instance so both indices are read together; code already inside the lock uses
        /// CacheEventCountNoLock, which does not lock.
        /// </summary>
        public int CacheEventCount
        {
            get
            {
                lock (this)
                {
                    return CacheEventCountNoLock;
                }
            }
        }

        /// <summary>
        /// Counts events from the two indices without locking. A negative span means the ring
        /// wraps: with 8 slots, _minIndex 6 and _maxIndex 1 give 8 - 5 + 1 = 4 events (slots 6, 7,
        /// 0, 1). A span of 0 is one event unless both indices are -1, the empty state. A full ring
        /// has _minIndex one slot past _maxIndex, which gives span -1 and a count equal to the
        /// array length.
        /// </summary>
        protected int CacheEventCountNoLock
        {
            get
            {
                int span = _maxIndex - _minIndex;
                if (span < 0)
                {
                    return _values.Length + span + 1;
                }
                if (_minIndex == -1)
                {
                    return 0;
                }
                return span + 1;
            }
        }

        /// <summary>
        /// Timestamp of the oldest held event, or AFTime.MaxValue when empty, so any real time
        /// compares as earlier than an empty buffer's start.
        /// </summary>
        public OSIsoft.AF.Time.AFTime cacheStartTime
        {
            get
            {
                lock (this)
                {
                    if (_minIndex == -1)
                    {
                        return OSIsoft.AF.Time.AFTime.MaxValue;
                    }
                    return _values[_minIndex].Timestamp;
                }
            }
        }

        /// <summary>
        /// Maps a data pipe action to an update option: Update gives Replace, Delete gives Remove,
        /// and every other action falls through to the Insert default.
        /// </summary>
        public static AFUpdateOption ConvertEventAction(AFDataPipeAction action)
        {
            AFUpdateOption option = AFUpdateOption.Insert;
            if (action != AFDataPipeAction.Update)
            {
                if (action == AFDataPipeAction.Delete)
                {
                    option = AFUpdateOption.Remove;
                }
            }
            else
            {
                option = AFUpdateOption.Replace;
            }
            return option;
        }

        /// <summary>
        /// Drops all events and returns how many there were; the array shrinks to one slot, and
        /// later appends double it from there (1, 2, 4, ...).
        /// </summary>
        public int ClearCache()
        {
            using (OSIsoft.AF.Diagnostics.AFETWTrace.TraceRegion(OSIsoft.AF.Diagnostics.AFETWTraceLevel.Informational, OSIsoft.AF.Diagnostics.AFETWTraceKeywords.Cache, "TimeSeriesBuffer.ClearCache", System.Array.Empty<object>()))
            {
                lock (this)
                {
                    int count = CacheEventCountNoLock;
                    _minIndex = -1;
                    _maxIndex = -1;
                    _values = new OSIsoft.AF.Asset.AFValue[1];
                    return count;
                }
            }
        }

        /// <summary>
        /// Applies one event and returns the net change in count: 1 when a value is added, -1 when
        /// one is removed, and 0 when nothing changes or a value is overwritten in place.
        /// comparison holds the new timestamp against the newest event. It starts at 1, so on an
        /// empty buffer the insert-type options append and Remove and ReplaceOnly do nothing.
        /// </summary>
        public int UpdateOneValue(OSIsoft.AF.Asset.AFValue newValue, AFUpdateOption updateOption, bool isAppendDiscardEOS)
        {
            lock (this)
            {
                int comparison = 1;
                if (_maxIndex > -1)
                {
                    comparison = newValue.Timestamp.CompareTo(_values[_maxIndex].Timestamp);
                    if (comparison < 0)
                    {
                        // An event older than the oldest held one is not stored, whatever the
                        // option; the method returns 0 before reaching the switch.
                        if (newValue.Timestamp.CompareTo(_values[_minIndex].Timestamp) < 0)
                        {
                            // The one exception applies when isAppendDiscardEOS is set and the
                            // buffer holds exactly one event in slot 0. That event is overwritten
                            // if it is the system-state enumeration value with Value 253; the
                            // count stays the same, so 0 is still returned.
                            if (isAppendDiscardEOS && _minIndex == 0 && _maxIndex == 0)
                            {
                                OSIsoft.AF.Asset.AFValue lastValue = _values[_maxIndex];
                                if (lastValue.ValueType == typeof(OSIsoft.AF.Asset.AFEnumerationValue))
                                {
                                    OSIsoft.AF.Asset.AFEnumerationValue enumValue = lastValue.Value as OSIsoft.AF.Asset.AFEnumerationValue;
                                    if (enumValue != null && enumValue.Value == 253 && OSIsoft.AF.Asset.AFEnumerationSet.IsSystemStateSet(enumValue.EnumerationSet))
                                    {
                                        _values[_maxIndex] = newValue;
                                    }
                                }
                            }
                            return 0;
                        }
                    }
                }
                switch (updateOption)
                {
                    // Insert options allow duplicate timestamps: an equal timestamp appends after
                    // the newest event, and an earlier one is inserted by search without checking
                    // for an exact match.
                    case AFUpdateOption.Insert:
                    case AFUpdateOption.InsertNoCompression:
                        if (comparison >= 0)
                        {
                            return AppendValue(newValue);
                        }
                        return InsertValue(newValue, false);
                    // Remove matches on timestamp only: a newer time finds nothing, an equal time
                    // removes the newest event, and an earlier time searches for an exact match.
                    case AFUpdateOption.Remove:
                        if (comparison > 0)
                        {
                            return 0;
                        }
                        if (comparison == 0)
                        {
                            return RemoveAt(_maxIndex);
                        }
                        return DeleteValue(newValue);
                    // Replace overwrites the newest event on an equal time and appends on a newer
                    // one. Otherwise it replaces an exact match, or inserts when none is found.
                    case AFUpdateOption.Replace:
                        if (comparison > 0)
                        {
                            return AppendValue(newValue);
                        }
                        if (comparison == 0)
                        {
                            _values[_maxIndex] = newValue;
                            return 0;
                        }
                        return ReplaceValue(newValue, false);
                    // ReplaceOnly never adds: a newer time is ignored, and ReplaceValue drops an
                    // earlier time that has no exact match.
                    case AFUpdateOption.ReplaceOnly:
                        if (comparison > 0)
                        {
                            return 0;
                        }
                        if (comparison == 0)
                        {
                            _values[_maxIndex] = newValue;
                            return 0;
                        }
                        return ReplaceValue(newValue, true);
                    // NoReplace works the other way: an equal time keeps the held event, and an
                    // earlier time is inserted only if no event has exactly that timestamp.
                    case AFUpdateOption.NoReplace:
                        if (comparison > 0)
                        {
                            return AppendValue(newValue);
                        }
                        if (comparison == 0)
                        {
                            return 0;
                        }
                        return InsertValue(newValue, true);
                    // Any other option leaves the buffer unchanged.
                    default:
                        return 0;
                }
            }
        }

        /// <summary>
        /// Appends each value at the tail under a single lock without comparing timestamps. The
        /// values must already be in time order and no earlier than the newest held event to keep
        /// the ring ordered. The per-value count changes are not returned.
        /// </summary>
        public void AppendValues(OSIsoft.AF.Asset.AFValues newValues)
        {
            lock (this)
            {
                foreach (OSIsoft.AF.Asset.AFValue value in newValues)
                {
                    AppendValue(value);
                }
            }
        }

        /// <summary>
        /// Drains events from the oldest end whose timestamps are at or before minTime and returns
        /// them oldest first. With bOutSide the first event after minTime is also taken, then the
        /// loop stops. For events at t1..t4 and minTime t2 the result is t1, t2, or t1, t2, t3 with
        /// bOutSide.
        /// </summary>
        public OSIsoft.AF.Asset.AFValues FetchAndRemoveValues(OSIsoft.AF.Time.AFTime minTime, bool bOutSide = false)
        {
            using (OSIsoft.AF.Diagnostics.AFETWTraceRegion region = OSIsoft.AF.Diagnostics.AFETWTrace.TraceRegionWithDelayStart(OSIsoft.AF.Diagnostics.AFETWTraceLevel.Detail, OSIsoft.AF.Diagnostics.AFETWTraceKeywords.Data))
            {
                OSIsoft.AF.Diagnostics.AFETWTraceBuffer buffer = region.GetBeginRegionBuffer();
                if (buffer != null)
                {
                    buffer.AppendFormat("TimeSeriesBuffer.FetchAndRemoveValues. MinTime: {0}, outside: {1}", new object[] { minTime, bOutSide });
                    buffer.Flush();
                }
                lock (this)
                {
                    OSIsoft.AF.Asset.AFValues result = new OSIsoft.AF.Asset.AFValues();
                    if (_minIndex == -1)
                    {
                        return result;
                    }
                    // count is taken before the loop so it bounds the drain even though _minIndex
                    // moves on each pass.
                    int count = CacheEventCountNoLock;
                    bool takenOutside = false;
                    for (int i = 0; i < count; i++)
                    {
                        if (_values[_minIndex].Timestamp > minTime)
                        {
                            if (!bOutSide)
                            {
                                break;
                            }
                            takenOutside = true;
                        }
                        result.Add(_values[_minIndex]);
                        // Clearing the slot means the array no longer holds a reference to the
                        // drained value.
                        _values[_minIndex] = null;
                        _minIndex++;
                        // The oldest index wraps to 0 at the array end, mirroring AppendValue's
                        // wrap of the newest index.
                        if (_minIndex == _values.Length)
                        {
                            _minIndex = 0;
                        }
                        if (takenOutside)
                        {
                            break;
                        }
                    }
                    // Taking every event leaves _minIndex one slot past _maxIndex, which would
                    // read as a full ring, so both indices are reset to -1 to mark it empty.
                    if (result.Count == count)
                    {
                        _minIndex = -1;
                        _maxIndex = -1;
                    }
                    // The end trace reports both counts and each returned value;
                    // CacheEventCountNoLock is used because the lock is still held.
                    buffer = region.GetEndRegionBuffer();
                    if (buffer != null)
                    {
                        buffer.AppendLine("Returning {0} values. Leaving {1} values.", new object[] { result.Count.ToString(System.Globalization.CultureInfo.InvariantCulture), CacheEventCountNoLock.ToString(System.Globalization.CultureInfo.InvariantCulture) });
                        for (int n = 0; n < result.Count; n++)
                        {
                            buffer.AppendLine("   {0}: [{1}, {2}]", new object[] { n.ToString(System.Globalization.CultureInfo.InvariantCulture), result[n].Value, result[n].Timestamp.ToString(System.Globalization.CultureInfo.InvariantCulture) });
                        }
                        buffer.Flush();
                    }
                    return result;
                }
            }
        }

        /// <summary>
        /// Searches the occupied part of the ring through AFValues.FindValueByTime and returns an
        /// array slot index, along with the neighbouring values and whether the timestamp matched
        /// exactly; callers must hold the lock.
        /// </summary>
        protected int FindValueByTime(OSIsoft.AF.Time.AFTime requestedTime, out OSIsoft.AF.Asset.AFValue prevVal, out OSIsoft.AF.Asset.AFValue nextVal, out bool bExact)
        {
            return OSIsoft.AF.Asset.AFValues.FindValueByTime(_values, _minIndex, _maxIndex, requestedTime, out prevVal, out nextVal, out bExact);
        }

        /// <summary>
        /// Grows the array and unrolls the ring so the oldest event lands in slot 0. Below 1024
        /// slots the size doubles, and from then on it grows by a quarter (16 to 32, 1024 to 1280).
        /// Both callers invoke it only when the ring is full, which is why _maxIndex becomes the
        /// old length minus one: every old slot held an event.
        /// </summary>
        protected virtual void ExpandStorageOrTrim()
        {
            double growthFactor = _values.Length < 1024 ? 2d : 1.25;
            OSIsoft.AF.Asset.AFValue[] newValues = new OSIsoft.AF.Asset.AFValue[(int)(_values.Length * growthFactor)];
            // A wrapped ring is copied in two pieces: first the tail from _minIndex to the array
            // end, then the head from 0 through _maxIndex.
            if (_maxIndex < _minIndex)
            {
                int tailLength = _values.Length - _minIndex;
                System.Array.Copy(_values, _minIndex, newValues, 0, tailLength);
                System.Array.Copy(_values, 0, newValues, tailLength, _maxIndex + 1);
            }
            else
            {
                System.Array.Copy(_values, _minIndex, newValues, 0, _maxIndex - _minIndex + 1);
            }
            _minIndex = 0;
            _maxIndex = _values.Length - 1;
            _values = newValues;
        }

        /// <summary>
        /// Writes after the newest event, wrapping to slot 0 at the array end. If that next slot
        /// belongs to the oldest event, the ring is full: it is grown first, and the value goes
        /// into the slot right after the unrolled contents. Always returns 1.
        /// </summary>
        private int AppendValue(OSIsoft.AF.Asset.AFValue newValue)
        {
            using (OSIsoft.AF.Diagnostics.AFETWTraceRegion region = OSIsoft.AF.Diagnostics.AFETWTrace.TraceRegionWithDelayStart(OSIsoft.AF.Diagnostics.AFETWTraceLevel.Detail, OSIsoft.AF.Diagnostics.AFETWTraceKeywords.Data))
            {
                OSIsoft.AF.Diagnostics.AFETWTraceBuffer buffer = region.GetBeginRegionBuffer();
                if (buffer != null)
                {
                    buffer.AppendFormat("TimeSeriesBuffer.AppendValue: [{0}, {1}]", new object[] { newValue.Value, newValue.Timestamp });
                    buffer.Flush();
                }
                int nextIndex = _maxIndex + 1;
                if (nextIndex == _values.Length)
                {
                    nextIndex = 0;
                }
                if (nextIndex == _minIndex)
                {
                    ExpandStorageOrTrim();
                    // After growth _maxIndex is the old length minus one, so the increment places
                    // the value in the first new slot.
                    _maxIndex++;
                    if (_maxIndex == _values.Length)
                    {
                        _maxIndex = 0;
                    }
                    _values[_maxIndex] = newValue;
                    return 1;
                }
                _values[nextIndex] = newValue;
                _maxIndex = nextIndex;
                // The first event into an empty ring lands in slot 0 (_maxIndex -1 plus 1), so
                // _minIndex starts there too.
                if (_minIndex == -1)
                {
                    _minIndex = 0;
                }
                return 1;
            }
        }

        /// <summary>
        /// Inserts by time search. With bInsertOnly, an event already at exactly that timestamp
        /// blocks the insert and 0 is returned. Otherwise the value goes after the slot the search
        /// returned, even next to an equal timestamp.
        /// </summary>
        private int InsertValue(OSIsoft.AF.Asset.AFValue newValue, bool bInsertOnly = false)
        {
            using (OSIsoft.AF.Diagnostics.AFETWTraceRegion region = OSIsoft.AF.Diagnostics.AFETWTrace.TraceRegionWithDelayStart(OSIsoft.AF.Diagnostics.AFETWTraceLevel.Detail, OSIsoft.AF.Diagnostics.AFETWTraceKeywords.Data))
            {
                OSIsoft.AF.Diagnostics.AFETWTraceBuffer buffer = region.GetBeginRegionBuffer();
                if (buffer != null)
                {
                    buffer.AppendFormat("TimeSeriesBuffer.InsertValue: [{0}, {1}]", new object[] { newValue.Value, newValue.Timestamp });
                    buffer.Flush();
                }
                OSIsoft.AF.Time.AFTime timestamp = newValue.Timestamp;
                OSIsoft.AF.Asset.AFValue prevVal, nextVal;
                bool exact;
                int index = FindValueByTime(timestamp, out prevVal, out nextVal, out exact);
                if (bInsertOnly && exact)
                {
                    return 0;
                }
                return InsertAfter(index, newValue);
            }
        }

        /// <summary>
        /// Overwrites the event found at exactly the new timestamp and returns 0. When none
        /// matches, bReplaceOnly drops the value and returns 0; otherwise the value is inserted
        /// after the searched slot, returning 1.
        /// </summary>
        private int ReplaceValue(OSIsoft.AF.Asset.AFValue newValue, bool bReplaceOnly = false)
        {
            using (OSIsoft.AF.Diagnostics.AFETWTraceRegion region = OSIsoft.AF.Diagnostics.AFETWTrace.TraceRegionWithDelayStart(OSIsoft.AF.Diagnostics.AFETWTraceLevel.Detail, OSIsoft.AF.Diagnostics.AFETWTraceKeywords.Data))
            {
                OSIsoft.AF.Diagnostics.AFETWTraceBuffer buffer = region.GetBeginRegionBuffer();
                if (buffer != null)
                {
                    buffer.AppendFormat("TimeSeriesBuffer.ReplaceValue: [{0}, {1}]", new object[] { newValue.Value, newValue.Timestamp });
                }
                OSIsoft.AF.Time.AFTime timestamp = newValue.Timestamp;
                OSIsoft.AF.Asset.AFValue prevVal, nextVal;
                bool exact;
                int index = FindValueByTime(timestamp, out prevVal, out nextVal, out exact);
                if (exact)
                {
                    _values[index] = newValue;
                    if (buffer != null)
                    {
                        buffer.AppendFormat("found replacement: [{0}, {1}]", new object[] { _values[index].Value, _values[index].Timestamp });
                        buffer.Flush();
                    }
                    return 0;
                }
                if (bReplaceOnly)
                {
                    if (buffer != null)
                    {
                        buffer.AppendFormat("no value to replace", System.Array.Empty<object>());
                        buffer.Flush();
                    }
                    return 0;
                }
                if (buffer != null)
                {
                    buffer.AppendFormat("insert after", System.Array.Empty<object>());
                    buffer.Flush();
                }
                return InsertAfter(index, newValue);
            }
        }

        /// <summary>
        /// Removes the event at exactly the given timestamp and returns -1, or returns 0 when no
        /// timestamp matches; only the timestamp of delValue is used.
        /// </summary>
        private int DeleteValue(OSIsoft.AF.Asset.AFValue delValue)
        {
            using (OSIsoft.AF.Diagnostics.AFETWTraceRegion region = OSIsoft.AF.Diagnostics.AFETWTrace.TraceRegionWithDelayStart(OSIsoft.AF.Diagnostics.AFETWTraceLevel.Detail, OSIsoft.AF.Diagnostics.AFETWTraceKeywords.Data))
            {
                OSIsoft.AF.Diagnostics.AFETWTraceBuffer buffer = region.GetBeginRegionBuffer();
                if (buffer != null)
                {
                    buffer.AppendFormat("TimeSeriesBuffer.DeleteValue: [{0}, {1}]", new object[] { delValue.Value, delValue.Timestamp });
                    buffer.Flush();
                }
                OSIsoft.AF.Time.AFTime timestamp = delValue.Timestamp;
                OSIsoft.AF.Asset.AFValue prevVal, nextVal;
                bool exact;
                int index = FindValueByTime(timestamp, out prevVal, out nextVal, out exact);
                if (exact)
                {
                    RemoveAt(index);
                    return -1;
                }
                return 0;
            }
        }

        /// <summary>
        /// Opens a slot right after index by moving each later event one slot towards the tail,
        /// newest first, then stores the value there and returns 1. shiftCount is the number of
        /// events after index, counted with wrap: with 8 slots, _maxIndex 1 and index 6 it is 1 - 6
        /// + 8 = 3 (slots 7, 0, 1).
        /// </summary>
        private int InsertAfter(int index, OSIsoft.AF.Asset.AFValue newValue)
        {
            using (OSIsoft.AF.Diagnostics.AFETWTraceRegion region = OSIsoft.AF.Diagnostics.AFETWTrace.TraceRegionWithDelayStart(OSIsoft.AF.Diagnostics.AFETWTraceLevel.Detail, OSIsoft.AF.Diagnostics.AFETWTraceKeywords.Data))
            {
                OSIsoft.AF.Diagnostics.AFETWTraceBuffer buffer = region.GetBeginRegionBuffer();
                if (buffer != null)
                {
                    buffer.AppendFormat("TimeSeriesBuffer.InsertAfter: [{0}, {1}]", new object[] { newValue.Value, newValue.Timestamp });
                    buffer.Flush();
                }
                int shiftCount = _maxIndex - index;
                if (shiftCount < 0)
                {
                    shiftCount += _values.Length;
                }
                // Grow before shifting so the move has a free slot past the newest event.
                // shiftCount stays valid because growth keeps the events in order and only
                // renumbers their slots, and index is not used after this point.
                if (CacheEventCountNoLock == _values.Length)
                {
                    ExpandStorageOrTrim();
                }
                int source = _maxIndex;
                int target = source + 1;
                if (target == _values.Length)
                {
                    target = 0;
                }
                _maxIndex = target;
                // Tracing the example above: the moves go 1 to 2, 0 to 1 and 7 to 0, and the value
                // lands in slot 7, right after slot 6. The source index wraps from 0 back to the
                // array end.
                for (int i = 0; i < shiftCount; i++)
                {
                    _values[target] = _values[source];
                    target = source;
                    source--;
                    if (source < 0)
                    {
                        source = _values.Length - 1;
                    }
                }
                _values[target] = newValue;
                return 1;
            }
        }

        /// <summary>
        /// Closes the gap at index by moving each later event one slot towards it, oldest first,
        /// then clears the old newest slot and steps _maxIndex back with wrap. Removing the only
        /// event resets both indices to -1. Always returns -1.
        /// </summary>
        private int RemoveAt(int index)
        {
            using (OSIsoft.AF.Diagnostics.AFETWTraceRegion region = OSIsoft.AF.Diagnostics.AFETWTrace.TraceRegionWithDelayStart(OSIsoft.AF.Diagnostics.AFETWTraceLevel.Detail, OSIsoft.AF.Diagnostics.AFETWTraceKeywords.Data))
            {
                OSIsoft.AF.Diagnostics.AFETWTraceBuffer buffer = region.GetBeginRegionBuffer();
                if (buffer != null)
                {
                    buffer.AppendFormat("TimeSeriesBuffer.RemoveAt: {0}. [{1}, {2}]", new object[] { index, _values[index].Value, _values[index].Timestamp });
                    buffer.Flush();
                }
                int shiftCount = _maxIndex - index;
                if (shiftCount < 0)
                {
                    shiftCount += _values.Length;
                }
                int target = index;
                int source = target + 1;
                if (source == _values.Length)
                {
                    source = 0;
                }
                for (int i = 0; i < shiftCount; i++)
                {
                    _values[target] = _values[source];
                    target = source;
                    source++;
                    if (source == _values.Length)
                    {
                        source = 0;
                    }
                }
                // The vacated slot is cleared before _maxIndex moves back, while it still names
                // that slot.
                _values[_maxIndex] = null;
                if (_maxIndex == _minIndex)
                {
                    _minIndex = -1;
                    _maxIndex = -1;
                }
                else
                {
                    _maxIndex--;
                    if (_maxIndex < 0)
                    {
                        _maxIndex = _values.Length - 1;
                    }
                }
                return -1;
            }
        }

        protected OSIsoft.AF.Asset.AFValue[] _values;
        protected int _minIndex = -1;
        protected int _maxIndex = -1;
    }
}

namespace OSIsoft.AF.Data
{
    /// <summary>
    /// An ordered list of AFAnnotation objects that forwards the generic and non-generic list
    /// interfaces to an inner List, plus the conversion between annotations and their NameTable
    /// form.
    /// </summary>
    [System.Diagnostics.DebuggerDisplay("AFAnnotations Count = {Count}")]
    public sealed class AFAnnotations : System.Collections.Generic.IList<AFAnnotation>, System.Collections.Generic.ICollection<AFAnnotation>, System.Collections.Generic.IEnumerable<AFAnnotation>, System.Collections.IEnumerable, System.Collections.IList, System.Collections.ICollection
    {
        public AFAnnotations()
        {
        }

        public int IndexOf(AFAnnotation item)
        {
            return _items.IndexOf(item);
        }

        public void Insert(int index, AFAnnotation item)
        {
            _items.Insert(index, item);
        }

        public void RemoveAt(int index)
        {
            _items.RemoveAt(index);
        }

        public AFAnnotation this[int index]
        {
            get { return _items[index]; }
            set { _items[index] = value; }
        }

        /// <summary>
        /// Creates the annotation from name and value, appends it, and returns it so the caller can
        /// set further properties.
        /// </summary>
        public AFAnnotation Add(string name = null, object value = null)
        {
            AFAnnotation annotation = new AFAnnotation(name, value);
            AddInternal(annotation);
            return annotation;
        }

        /// <summary>
        /// Appends an existing annotation; CreateAnnotations uses this because the generic
        /// interface Add is blocked.
        /// </summary>
        internal void AddInternal(AFAnnotation item)
        {
            _items.Add(item);
        }

        /// <summary>
        /// Adding an existing annotation through ICollection&lt;AFAnnotation&gt; always throws
        /// NotSupportedException. Use Add(name, value), which builds the annotation itself; Insert
        /// and the indexer setter still accept existing items.
        /// </summary>
        void System.Collections.Generic.ICollection<AFAnnotation>.Add(AFAnnotation item)
        {
            throw new System.NotSupportedException();
        }

        public void Clear()
        {
            _items.Clear();
        }

        public bool Contains(AFAnnotation item)
        {
            return _items.Contains(item);
        }

        public void CopyTo(AFAnnotation[] array, int index)
        {
            _items.CopyTo(array, index);
        }

        public int Count
        {
            get { return _items.Count; }
        }

        /// <summary>
        /// Forwards to List&lt;T&gt;, which reports false.
        /// </summary>
        bool System.Collections.Generic.ICollection<AFAnnotation>.IsReadOnly
        {
            get { return ((System.Collections.Generic.ICollection<AFAnnotation>)_items).IsReadOnly; }
        }

        public bool Remove(AFAnnotation item)
        {
            return _items.Remove(item);
        }

        public System.Collections.Generic.IEnumerator<AFAnnotation> GetEnumerator()
        {
            return _items.GetEnumerator();
        }

        System.Collections.IEnumerator System.Collections.IEnumerable.GetEnumerator()
        {
            return ((System.Collections.IEnumerable)_items).GetEnumerator();
        }

        /// <summary>
        /// The non-generic Add passes straight to the list, which rejects values that are not
        /// AFAnnotation and returns the new index.
        /// </summary>
        int System.Collections.IList.Add(object value)
        {
            return ((System.Collections.IList)_items).Add(value);
        }

        bool System.Collections.IList.Contains(object value)
        {
            return ((System.Collections.IList)_items).Contains(value);
        }

        int System.Collections.IList.IndexOf(object value)
        {
            return ((System.Collections.IList)_items).IndexOf(value);
        }

        void System.Collections.IList.Insert(int index, object value)
        {
            ((System.Collections.IList)_items).Insert(index, value);
        }

        bool System.Collections.IList.IsFixedSize
        {
            get { return ((System.Collections.IList)_items).IsFixedSize; }
        }

        bool System.Collections.IList.IsReadOnly
        {
            get { return ((System.Collections.IList)_items).IsReadOnly; }
        }

        void System.Collections.IList.Remove(object value)
        {
            ((System.Collections.IList)_items).Remove(value);
        }

        void System.Collections.IList.RemoveAt(int index)
        {
            ((System.Collections.IList)_items).RemoveAt(index);
        }

        object System.Collections.IList.this[int index]
        {
            get { return ((System.Collections.IList)_items)[index]; }
            set { ((System.Collections.IList)_items)[index] = value; }
        }

        void System.Collections.ICollection.CopyTo(System.Array array, int index)
        {
            ((System.Collections.ICollection)_items).CopyTo(array, index);
        }

        /// <summary>
        /// IsSynchronized and SyncRoot come from the inner list; no member of this class locks.
        /// </summary>
        bool System.Collections.ICollection.IsSynchronized
        {
            get { return ((System.Collections.ICollection)_items).IsSynchronized; }
        }

        object System.Collections.ICollection.SyncRoot
        {
            get { return ((System.Collections.ICollection)_items).SyncRoot; }
        }

        /// <summary>
        /// Builds annotations from a NameTable, or returns null for a null table. Tables written by
        /// CreateNameTable hold a single key equal to ANN_KEY_STRUCTURED whose value is the
        /// ID-keyed table. When that nested table is present it is read; otherwise the given table
        /// itself is treated as ID-keyed.
        /// </summary>
        internal static AFAnnotations CreateAnnotations(AFObject owner, OSIsoft.PI.Net.NameTable nameTable)
        {
            if (nameTable == null)
            {
                return null;
            }
            OSIsoft.PI.Net.NameTable annotationTable = null;
            if (nameTable.Count == 1 && AFSupport.StringCompare(nameTable.Keys[0], ANN_KEY_STRUCTURED, true))
            {
                // The as cast yields null when the single value is not a NameTable, which sends
                // the code to the fallback below.
                annotationTable = ((System.Collections.Generic.IList<object>)nameTable.Values)[0] as OSIsoft.PI.Net.NameTable;
            }
            if (annotationTable == null)
            {
                annotationTable = nameTable;
            }
            AFAnnotations annotations = new AFAnnotations();
            foreach (System.Collections.Generic.KeyValuePair<string, object> entry in annotationTable)
            {
                System.Guid id;
                // A key that is not a GUID leaves id as Guid.Empty, and CreateAnnonation then
                // keeps the annotation's own ID instead of assigning one.
                System.Guid.TryParse(entry.Key, out id);
                AFAnnotation annotation = CreateAnnonation(owner, id, entry.Value as OSIsoft.PI.Net.NameTable);
                if (annotation != null)
                {
                    annotations.AddInternal(annotation);
                }
            }
            return annotations;
        }

        /// <summary>
        /// Fills a new annotation from one entry table, setting each property only when its key is
        /// present with the expected type, so absent fields keep the annotation's defaults. A
        /// negative ANN_KEY_ISFILE turns the value into an AFFile built from the entry's ID,
        /// description, name and file bytes. Otherwise the stored value is converted by
        /// ConvertToAnnotationValue.
        /// </summary>
        private static AFAnnotation CreateAnnonation(AFObject owner, System.Guid id, OSIsoft.PI.Net.NameTable annonationTable)
        {
            System.DateTime date;
            AFAnnotation annotation = new AFAnnotation();
            if (id != System.Guid.Empty)
            {
                annotation.ID = id;
            }
            string text;
            if (annonationTable.TryGetValue<string>(ANN_KEY_NAME, out text))
            {
                annotation.Name = text;
            }
            if (annonationTable.TryGetValue<string>(ANN_KEY_DESCRIPTION, out text))
            {
                annotation.Description = text;
            }
            if (annonationTable.TryGetValue<string>(ANN_KEY_CREATOR, out text))
            {
                annotation.Creator = text;
            }
            // Dates are read as DateTime and cast to AFTime; CreateNameTable writes them from
            // UtcTime.
            if (annonationTable.TryGetValue<System.DateTime>(ANN_KEY_CREATION_DATE, out date))
            {
                annotation.CreationDate = (OSIsoft.AF.Time.AFTime)date;
            }
            if (annonationTable.TryGetValue<string>(ANN_KEY_MODIFIER, out text))
            {
                annotation.Modifier = text;
            }
            if (annonationTable.TryGetValue<System.DateTime>(ANN_KEY_MODIFY_DATE, out date))
            {
                annotation.ModifyDate = (OSIsoft.AF.Time.AFTime)date;
            }
            short isFile = 0;
            annonationTable.TryGetValue<short>(ANN_KEY_ISFILE, out isFile);
            // CreateNameTable writes -1 for files and 0 otherwise, so only a negative value marks
            // a file.
            if (isFile < 0)
            {
                OSIsoft.AF.Service.dcFile file = new OSIsoft.AF.Service.dcFile();
                file.ID = annotation.ID;
                file.Description = annotation.Description;
                if (annonationTable.TryGetValue<string>(ANN_KEY_VALUE, out text))
                {
                    file.Name = text;
                }
                byte[] fileData;
                if (annonationTable.TryGetValue<byte[]>(ANN_KEY_FILE_DATA, out fileData))
                {
                    // FileSize is taken from the byte array length; without ANN_KEY_FILE_DATA the
                    // file gets a name but neither size nor data here.
                    file.FileSize = fileData.Length;
                    file.FileData = fileData;
                }
                annotation.Value = new OSIsoft.AF.Asset.AFFile(owner, file);
            }
            else
            {
                object value;
                if (annonationTable.TryGetValue(ANN_KEY_VALUE, out value))
                {
                    annotation.Value = ConvertToAnnotationValue(value);
                }
            }
            return annotation;
        }

        /// <summary>
        /// Reverses AddAnnotationValue: a NameTable carrying an ANN_KEY_IPIPERSIST string is
        /// restored through AFGlobalRestorer. If restoring throws (logged when error tracing is on)
        /// or yields null, the persisted string itself becomes the value. Anything else is returned
        /// unchanged.
        /// </summary>
        private static object ConvertToAnnotationValue(object value)
        {
            OSIsoft.PI.Net.NameTable table = value as OSIsoft.PI.Net.NameTable;
            string persisted;
            if (table != null && table.TryGetValue<string>(ANN_KEY_IPIPERSIST, out persisted))
            {
                try
                {
                    object restored = AFGlobalRestorer.RestoreObject(persisted, null);
                    if (restored != null)
                    {
                        return restored;
                    }
                }
                catch (System.Exception ex)
                {
                    if (OSIsoft.AF.Diagnostics.AFETWTrace.IsErrorEnabled)
                    {
                        OSIsoft.AF.Diagnostics.AFETWTrace.WriteError(ex);
                    }
                }
                return persisted;
            }
            return value;
        }

        /// <summary>
        /// Writes the annotations as a root table with one ANN_KEY_STRUCTURED entry, which holds
        /// one entry table per annotation keyed by its ID string; this is the nested form
        /// CreateAnnotations looks for first. Returns null for null input, and a root with an empty
        /// nested table for an empty collection.
        /// </summary>
        internal static OSIsoft.PI.Net.NameTable CreateNameTable(AFAnnotations annotations)
        {
            if (annotations == null)
            {
                return null;
            }
            OSIsoft.PI.Net.NameTable rootTable = new OSIsoft.PI.Net.NameTable();
            OSIsoft.PI.Net.NameTable annotationsTable = new OSIsoft.PI.Net.NameTable();
            foreach (AFAnnotation annotation in annotations)
            {
                OSIsoft.PI.Net.NameTable entry = new OSIsoft.PI.Net.NameTable();
                entry.AddField(ANN_KEY_NAME, annotation.Name);
                // A missing description is stored as an empty string; the other text fields are
                // written as they are.
                entry.AddField(ANN_KEY_DESCRIPTION, annotation.Description ?? string.Empty);
                entry.AddField(ANN_KEY_CREATOR, annotation.Creator);
                entry.AddField(ANN_KEY_CREATION_DATE, annotation.CreationDate.UtcTime);
                entry.AddField(ANN_KEY_MODIFIER, annotation.Modifier);
                entry.AddField(ANN_KEY_MODIFY_DATE, annotation.ModifyDate.UtcTime);
                // The type field is always written as "string", whatever the value is.
                entry.AddField(ANN_KEY_TYPE, "string");
                OSIsoft.AF.Asset.AFFile file = annotation.Value as OSIsoft.AF.Asset.AFFile;
                if (file != null)
                {
                    // Files are flagged -1 and stored as their name under ANN_KEY_VALUE plus their
                    // bytes under ANN_KEY_FILE_DATA, which CreateAnnonation reads back into an
                    // AFFile.
                    entry.AddField(ANN_KEY_ISFILE, (short)(-1));
                    entry.AddField(ANN_KEY_VALUE, file.Name);
                    entry.AddField(ANN_KEY_FILE_DATA, file.ToByteArray());
                }
                else
                {
                    entry.AddField(ANN_KEY_ISFILE, (short)0);
                    AddAnnotationValue(entry, annotation.Value);
                }
                // The ID string becomes the key that CreateAnnotations parses back with
                // Guid.TryParse.
                annotationsTable.AddField(annotation.ID.ToString(), entry);
            }
            rootTable.AddField(ANN_KEY_STRUCTURED, annotationsTable);
            return rootTable;
        }

        /// <summary>
        /// Values implementing IPIPersist are stored as a nested table holding their Persist()
        /// output under ANN_KEY_IPIPERSIST, so ConvertToAnnotationValue can tell them apart from
        /// plain values and restore them. Any other value is stored as it is.
        /// </summary>
        private static void AddAnnotationValue(OSIsoft.PI.Net.NameTable ownerTable, object value)
        {
            IPIPersist persist = value as IPIPersist;
            if (persist != null)
            {
                OSIsoft.PI.Net.NameTable persistTable = new OSIsoft.PI.Net.NameTable();
                persistTable.AddField(ANN_KEY_IPIPERSIST, persist.Persist());
                ownerTable.AddField(ANN_KEY_VALUE, persistTable);
                return;
            }
            ownerTable.AddField(ANN_KEY_VALUE, value);
        }

        /// <summary>
        /// Field keys shared by the writer and the reader; changing one stops tables written with
        /// the old key from being read back.
        /// </summary>
        private const string ANN_KEY_STRUCTURED = "ALBL";
        private const string ANN_KEY_NAME = "Ne";
        private const string ANN_KEY_DESCRIPTION = "Dsc";
        private const string ANN_KEY_CREATOR = "Cr";
        private const string ANN_KEY_CREATION_DATE = "CrD";
        private const string ANN_KEY_MODIFIER = "Mfr";
        private const string ANN_KEY_MODIFY_DATE = "MD";
        private const string ANN_KEY_TYPE = "AT";
        private const string ANN_KEY_VALUE = "AV";
        private const string ANN_KEY_ISFILE = "AIF";
        private const string ANN_KEY_FILE_DATA = "AFD";
        private const string ANN_KEY_PROPERTIES = "Pr";
        private const string ANN_KEY_PROPERTY_VALUE = "PV";
        private const string ANN_KEY_IPIPERSIST = "IPIP";
        /// <summary>
        /// Backing list for every collection member; it is never replaced.
        /// </summary>
        private System.Collections.Generic.List<AFAnnotation> _items = new System.Collections.Generic.List<AFAnnotation>();
    }
}
