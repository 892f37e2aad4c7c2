/*
 * Keeps the current match set of one search and sends Add, Remove and Update events to its
 * observers, each of which sees at most its own maximum number of Adds. The constructor reads the
 * search tokens once. Relative-time Start or End filters mean items can enter or leave the results
 * with no edit, and sort tokens build the comparer that orders changed objects. Subscribe raises
 * the shared maximum and fetches the extra results. ObserveChangedEventFrame classifies edited
 * objects, ProcessUnchangedItems handles time-driven changes, and OnChangesCompleted tops the set
 * back up to the maximum. The match set, subscriber list and maximum are guarded by lock(this),
 * which PublishEvents also holds while calling observers.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using OSIsoft.AF.Support;
using OSIsoft.AF.Time;

namespace OSIsoft.AF.Search
{
    internal sealed class MatchesAndSubscribers<T> where T : AFObject
    {
        #region Private Fields

        /// <summary>
        /// A Start or End token whose value contains any of these characters, for example "*-1d",
        /// is treated as relative time.
        /// </summary>
        private static readonly char[] RelativeTimeCharacters = new[] { '*', 'y', 't' };

        private readonly IAFSearch<T> _search;
        /// <summary>
        /// Loads the objects of type T for a PI system and an array of ids;
        /// ObserveChangedEventFrame uses it to fetch changed objects.
        /// </summary>
        private readonly Func<PISystem, Guid[], IList<T>> _getByIds;
        private readonly IComparer<T> _comparer;
        /// <summary>
        /// One entry per Subscribe call, in subscription order; the same observer can be added more
        /// than once.
        /// </summary>
        private readonly List<SubscriberState> _subscribers = new List<SubscriberState>();
        /// <summary>
        /// Largest MaxCount of any subscriber and the number of search results held; raised in
        /// Subscribe and recomputed in Unsubscribe.
        /// </summary>
        private int _maxCount;
        /// <summary>
        /// Stays null until ReinitializeMatches first runs with a positive count.
        /// </summary>
        private HashSet<T> _matches;

        #endregion

        #region Constructor

        public MatchesAndSubscribers(IAFSearch<T> search, Func<PISystem, Guid[], IList<T>> getByIds)
        {
            _search = search;
            _getByIds = getByIds;

            AFSortField? sortField = null;
            AFSortOrder? sortOrder = null;
            bool canAddWithoutEdit = false;
            bool canRemoveWithoutEdit = false;

            // For sort tokens the last one that parses wins; a value that fails to parse leaves
            // any earlier setting.
            foreach (var token in search.Tokens)
            {
                if (token.Filter == AFSearchFilter.Start || token.Filter == AFSearchFilter.End)
                {
                    if (token.Value.IndexOfAny(RelativeTimeCharacters) >= 0)
                    {
                        // As now moves forward, a relative bound other than greater-than can start
                        // admitting new items, and one other than less-than can start dropping old
                        // ones. So Start:<"*" sets only the add flag, Start:>"*-1d" sets only the
                        // remove flag, and Equal sets both.
                        if (token.Operator != AFSearchOperator.GreaterThan && token.Operator != AFSearchOperator.GreaterThanOrEqual)
                        {
                            canAddWithoutEdit = true;
                        }

                        if (token.Operator != AFSearchOperator.LessThan && token.Operator != AFSearchOperator.LessThanOrEqual)
                        {
                            canRemoveWithoutEdit = true;
                        }
                    }
                }
                else if (token.Filter == AFSearchFilter.SortField)
                {
                    AFSortField temp;
                    // Enum.TryParse is case-sensitive here, so a value whose case doesn't match an
                    // enum name is ignored.
                    if (token.Value != null && Enum.TryParse(token.Value, out temp))
                    {
                        sortField = temp;
                    }
                }
                else if (token.Filter == AFSearchFilter.SortOrder)
                {
                    AFSortOrder temp;
                    if (token.Value != null && Enum.TryParse(token.Value, out temp))
                    {
                        sortOrder = temp;
                    }
                }
            }

            // With no sort field the comparer orders by start time; with no sort order it is
            // ascending.
            _comparer = new SearchComparer(sortField, sortOrder);
            CanAddWithoutEdit = canAddWithoutEdit;
            CanRemoveWithoutEdit = canRemoveWithoutEdit;
        }

        #endregion

        #region Public Methods

        /// <summary>
        /// Reports CanAddWithoutEdit, the case in which ProcessUnchangedItems rebuilds the whole
        /// match set from a fresh search.
        /// </summary>
        public bool SkipProcessingChangeItems
        {
            get
            {
                return CanAddWithoutEdit;
            }
        }

        private bool CanAddWithoutEdit { get;  }

        private bool CanRemoveWithoutEdit { get;  }

        /// <summary>
        /// Returns a copy taken under the lock, so callers such as ProcessUnchangedItems can call
        /// IsMatch on each item without holding it.
        /// </summary>
        public IEnumerable<T> GetCurrentMatches()
        {
            var result = new List<T>();

            lock (this)
            {
                foreach (var match in _matches)
                {
                    result.Add(match);
                }
            }

            return result;
        }

        /// <summary>
        /// Fetches up to matchCount results starting at startIndex and merges them into the set.
        /// With removeMatchesNotFound a new set is built and whatever remains in the old one is
        /// reported removed. Example: old {A,B}, found {B,C} gives set {B,C}, Remove A, Add C.
        /// Without it, found items are added to the existing set and only the new ones are
        /// reported.
        /// </summary>
        private void ReinitializeMatches(int startIndex, int matchCount, bool removeMatchesNotFound, bool publish)
        {
            // A zero count, for example from Subscribe when the maximum did not rise, leaves
            // _matches untouched, possibly still null.
            if (matchCount <= 0)
            {
                return;
            }

            IEnumerable<T> foundItems = _search.FindObjects(startIndex, false, 0).Take(matchCount);
            IEnumerable<T> missingItems;
            IEnumerable<T> addItems;

            lock (this)
            {
                // if old matches aren't to be removed, start result with previous matches
                var result = removeMatchesNotFound || _matches == null ? new HashSet<T>() : _matches;
                List<T> addedItems = null;

                foreach (var item in foundItems)
                {
                    bool added;
                    if (removeMatchesNotFound)
                    {
                        result.Add(item);
                        // remove old matches not found during reinitialize
                        added = _matches == null || !_matches.Remove(item);
                    }
                    else
                    {
                        added = result.Add(item);
                    }

                    if (added)
                    {
                        // addedItems stays null when nothing new is found, and the null check
                        // before publishing relies on that.
                        LazyCollection.Get(ref addedItems).Add(item);
                    }
                }

                // After the loop the old set holds only the items that were not found again, so it
                // becomes the removal list.
                missingItems = removeMatchesNotFound ? _matches : null;
                addItems = addedItems;
                _matches = result;
            }

            // Removals are published before additions so each subscriber's Add count drops first
            // and frees room under its MaxCount.
            if (publish)
            {
                if (missingItems != null)
                {
                    PublishEvents(missingItems.Select((item) => new AFSearchUpdateEvent<T>(_search, item, AFSearchUpdateType.Remove)));
                }

                if (addItems != null)
                {
                    PublishEvents(addItems.Select((item) => new AFSearchUpdateEvent<T>(_search, item, AFSearchUpdateType.Add)));
                }
            }
        }

        /// <summary>
        /// Loads the changed objects by id, sorts them with the search comparer, and classifies
        /// each one. A match not yet held gives Add, a match already held gives Update, and a held
        /// item that no longer matches gives Remove. Ids that load no object, and non-matching
        /// items not held, produce nothing.
        /// </summary>
        public void ObserveChangedEventFrame(List<Guid> idsToEvaluate)
        {
            if (!LazyCollection.IsNullOrEmpty(idsToEvaluate))
            {
                // assemble list of search updates for observer based upon whether new item is a match or not
                List<AFSearchUpdateEvent<T>> updates = null;
                foreach (var changedObject in _getByIds(_search.PISystem, idsToEvaluate.ToArray()).OrderBy((i) => (i), _comparer))
                {
                    AFSearchUpdateType? updateType = null;

                    if (_search.IsMatch(changedObject))
                    {
                        // AddMatch returns false when the item is already held, which makes this
                        // an Update. This path does not check _maxCount; each subscriber still
                        // caps its own Adds in SubscriberState.OnNext.
                        if (AddMatch(changedObject))
                        {
                            updateType = AFSearchUpdateType.Add;
                        }
                        else
                        {
                            updateType = AFSearchUpdateType.Update;
                        }
                    }
                    else if (RemoveMatch(changedObject))
                    {
                        updateType = AFSearchUpdateType.Remove;
                    }

                    if (updateType != null)
                    {
                        LazyCollection.Get(ref updates).Add(new AFSearchUpdateEvent<T>(_search, changedObject, updateType.Value));
                    }
                }

                // All updates from one batch are delivered together, in comparer order.
                if (!LazyCollection.IsNullOrEmpty(updates))
                {
                    PublishEvents(updates);
                }
            }
        }

        public void ProcessUnchangedItems()
        {
            if (CanAddWithoutEdit)
            {
                // in this case, items can be added with no edits, so just re-initialize matches from scratch
                ReinitializeMatches(0, _maxCount, true, true);
                return;
            }

            // Without relative time nothing stops matching unless it is edited, so there is
            // nothing to re-check here.
            if (!CanRemoveWithoutEdit)
            {
                return;
            }

            List<T> unchangedRemoves = null;
            // Works on a snapshot, so IsMatch runs outside the lock.
            foreach (var match in GetCurrentMatches())
            {
                if (!_search.IsMatch(match))
                {
                    LazyCollection.Get(ref unchangedRemoves).Add(match);
                }
            }

            if (!LazyCollection.IsNullOrEmpty(unchangedRemoves))
            {
                List<AFSearchUpdateEvent<T>> removeUpdates = new List<AFSearchUpdateEvent<T>>();
                foreach (var unchangedRemove in unchangedRemoves)
                {
                    // RemoveMatch can return false if the item left the set after the snapshot,
                    // and then no second Remove is sent.
                    if (RemoveMatch(unchangedRemove))
                    {
                        removeUpdates.Add(new AFSearchUpdateEvent<T>(_search, unchangedRemove, AFSearchUpdateType.Remove));
                    }
                }

                PublishEvents(removeUpdates);
            }
        }

        /// <summary>
        /// Fills the set back up to _maxCount by fetching the results after the ones already held.
        /// Example: max 100 and 95 held fetches 5 starting at index 95, and a count of 100 or more
        /// makes the remainder zero or negative, so nothing is fetched. Duplicates among the
        /// fetched items are ignored by the set and not reported.
        /// </summary>
        public void OnChangesCompleted()
        {
            int startIndex;
            int remainder;

            lock (this)
            {
                startIndex = _matches.Count;
                remainder = _maxCount;
            }

            ReinitializeMatches(startIndex, remainder - startIndex, false, true);
        }

        /// <summary>
        /// Returns whether the set changed; AddMatch and RemoveMatch are the single-item updates
        /// used outside ReinitializeMatches.
        /// </summary>
        private bool AddMatch(T item)
        {
            lock (this)
            {
                return _matches.Add(item);
            }
        }

        private bool RemoveMatch(T item)
        {
            lock (this)
            {
                return _matches.Remove(item);
            }
        }

        /// <summary>
        /// The lock is held for the whole delivery, so the subscriber list cannot change mid-loop,
        /// and events from different threads reach every observer in the same order. Lazy Select
        /// sequences passed in are evaluated inside the lock.
        /// </summary>
        private void PublishEvents(IEnumerable<AFSearchUpdateEvent<T>> events)
        {
            lock (this)
            {
                foreach (var evt in events)
                {
                    foreach (var subscriber in _subscribers)
                    {
                        subscriber.OnNext(evt);
                    }
                }
            }
        }

        /// <summary>
        /// Set true by Subscribe and recomputed from the list count by Unsubscribe.
        /// </summary>
        public bool HasSubscribers { get; private set; }

        /// <summary>
        /// Registers the observer, raises the shared maximum if its count is larger, and can first
        /// replay existing matches to this observer alone. It then fetches the results between the
        /// old and new maximum. Example: max 50 and a new count of 80 replays up to 80 held
        /// matches, then fetches 30 results from index 50. Those Adds go to all subscribers only
        /// when observeExistingMatches is true; otherwise they are stored silently.
        /// </summary>
        public IDisposable Subscribe(IObserver<AFSearchUpdateEvent<T>> observer, bool observeExistingMatches, int maxCount)
        {
            int oldMaxCount = 0;
            int newMaxCount = 0;

            lock (this)
            {
                var subscriberState = new SubscriberState(observer, maxCount);
                _subscribers.Add(subscriberState);

                HasSubscribers = true;

                if (maxCount > _maxCount)
                {
                    oldMaxCount = _maxCount;
                    newMaxCount = maxCount;

                    _maxCount = maxCount;
                }

                if (observeExistingMatches && _matches != null && _matches.Count > 0)
                {
                    // The replay takes the first snapshotCount items in the set's enumeration
                    // order, which follows no sort.
                    var snapshotCount = Math.Min(maxCount, _matches.Count);
                    var itemsToPublish = new T[snapshotCount];
                    _matches.CopyTo(itemsToPublish, 0, snapshotCount);
                    foreach (var item in itemsToPublish)
                    {
                        subscriberState.OnNext(new AFSearchUpdateEvent<T>(_search, item, AFSearchUpdateType.Add));
                    }
                }
            }

            // When the maximum did not rise both counts are 0, so this fetches nothing.
            ReinitializeMatches(oldMaxCount, newMaxCount - oldMaxCount, false, observeExistingMatches);

            return new Unsubscriber(this, observer);
        }

        /// <summary>
        /// One pass finds the first entry for the observer and the largest MaxCount among all other
        /// entries, which becomes the new maximum, or 0 when none remain. A lower maximum does not
        /// shrink the match set.
        /// </summary>
        public void Unsubscribe(IObserver<AFSearchUpdateEvent<T>> observer)
        {
            lock (this)
            {
                int index = -1;
                int maximumMaxCount = 0;
                // find subscriber index and compute maximum of remaining search counts
                for (int i = 0; i < _subscribers.Count; i++)
                {
                    // == on interface references compares identity, and only the first matching
                    // entry is removed.
                    if (index == -1 && observer == _subscribers[i].Observer)
                    {
                        index = i;
                    }
                    else if (_subscribers[i].MaxCount > maximumMaxCount)
                    {
                        maximumMaxCount = _subscribers[i].MaxCount;
                    }
                }

                // subscriber index never found (shouldn't happen)
                if (index == -1)
                {
                    return;
                }

                _subscribers.RemoveAt(index);
                HasSubscribers = _subscribers.Count > 0;
                _maxCount = maximumMaxCount;
            }
        }

        /// <summary>
        /// Completes every observer and empties the list under the lock, so events published
        /// afterwards reach no one.
        /// </summary>
        public void Close()
        {
            lock (this)
            {
                foreach (var subscriber in _subscribers)
                {
                    subscriber.OnCompleted();
                }

                _subscribers.Clear();
            }
        }

        #endregion

        #region Subscriber

        /// <summary>
        /// Per-observer filter that limits how many Adds the observer sees to its own MaxCount.
        /// </summary>
        private class SubscriberState
        {
            private readonly IObserver<AFSearchUpdateEvent<T>> _observer;
            /// <summary>
            /// Number of Add events delivered minus Remove events seen.
            /// </summary>
            private int _currentMatches;

            public SubscriberState(IObserver<AFSearchUpdateEvent<T>> observer, int maxCount)
            {
                _observer = observer;
                MaxCount = maxCount;
            }

            public int MaxCount { get; }

            public IObserver<AFSearchUpdateEvent<T>> Observer
            {
                get
                {
                    return _observer;
                }
            }

            public void OnNext(AFSearchUpdateEvent<T> update)
            {
                bool okToPublish;

                switch (update.Action)
                {
                    case AFSearchUpdateType.Add:
                        // Example with MaxCount 2: Adds A and B are delivered and C is dropped;
                        // after Remove A the count is 1, so the next Add is delivered.
                        okToPublish = _currentMatches < MaxCount;
                        if (okToPublish)
                            _currentMatches++;
                        break;
                    case AFSearchUpdateType.Remove:
                        // Removes always pass through and free one slot.
                        okToPublish = true;
                        _currentMatches--;
                        break;
                    default:
                        okToPublish = true;
                        break;
                }

                if (okToPublish)
                {
                    _observer.OnNext(update);
                }
            }

            public void OnCompleted()
            {
                _observer.OnCompleted();
            }
        }

        #endregion

        #region Disposer

        /// <summary>
        /// Handle returned by Subscribe; Dispose removes the observer's subscription.
        /// </summary>
        private sealed class Unsubscriber : IDisposable
        {
            private readonly MatchesAndSubscribers<T> _searchSubscribers;
            private readonly IObserver<AFSearchUpdateEvent<T>> _observer;
            
            public Unsubscriber(MatchesAndSubscribers<T> searchSubscribers, IObserver<AFSearchUpdateEvent<T>> observer)
            {
                _searchSubscribers = searchSubscribers;
                _observer = observer;
            }

            public void Dispose()
            {
                _searchSubscribers.Unsubscribe(_observer);
            }
        }

        #endregion
        
        #region Comparer

        /// <summary>
        /// Compares by the chosen sort field, breaks ties by ID so that no two distinct objects
        /// compare equal, and negates the result for descending order.
        /// </summary>
        private sealed class SearchComparer : IComparer<T>
        {
            private readonly Func<T, T, int> _comparer;
            private readonly int _adjustment;

            public SearchComparer(AFSortField? sortField, AFSortOrder? sortOrder)
            {
                _adjustment = ((sortOrder.HasValue && sortOrder.Value == AFSortOrder.Descending) ? -1 : 1);

                if (sortField != null)
                {
                    switch (sortField.Value)
                    {
                        case AFSortField.Name:
                            _comparer = CompareName;
                            break;
                        case AFSortField.StartTime:
                            _comparer = CompareStartTime;
                            break;
                        case AFSortField.EndTime:
                            _comparer = CompareEndTime;
                            break;
                        case AFSortField.ID:
                        // ID and any sort field not listed above compare by ID.
                        default:
                            _comparer = CompareID;
                            break;
                    }
                }
                else
                {
                    _comparer = CompareStartTime;
                }
            }

            private static int CompareName(T x, T y)
            {
                // Objects without a name compare as null, which the ordinal comparer places before
                // any string.
                return StringComparer.Ordinal.Compare((x as IAFNamedObject)?.Name, (y as IAFNamedObject)?.Name);
            }

            private static int CompareStartTime(T x, T y)
            {
                var tpx = x as IAFTimePeriod;
                var tpy = y as IAFTimePeriod;

                // If x is not a time period this returns 0, leaving the order to the ID tie-break.
                if (tpx == null)
                {
                    return 0;
                }

                return tpx.StartTime.CompareTo(tpy?.StartTime);
            }

            private static int CompareEndTime(T x, T y)
            {
                var tpx = x as IAFTimePeriod;
                var tpy = y as IAFTimePeriod;

                if (tpx == null)
                {
                    return 0;
                }

                return tpx.EndTime.CompareTo(tpy?.EndTime);
            }

            private static int CompareID(T x, T y)
            {
                return x.ID.CompareTo(y.ID);
            }

            /// <summary>
            /// Example: two items with the same start time are ordered by ID, and for descending
            /// order both comparisons are flipped by the -1 factor.
            /// </summary>
            int IComparer<T>.Compare(T x, T y)
            {
                var result = _comparer(x, y);

                // insure a predictable comparison result
                if (result == 0)
                {
                    result = CompareID(x, y);
                }

                return _adjustment * result;
            }
        }

        #endregion
    }
}
