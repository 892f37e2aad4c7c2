/*
 * Buffers batches of cache changes, given either as service change records or as AFChangeInfo
 * sequences. When ProcessChanges runs, it replays the batches in arrival order to every subscribed
 * search. Each search first re-checks its unchanged items, then observes the batches, then
 * completes. Batches that arrive while no search is subscribed are dropped, and removing the last
 * search discards the queue.
 */
using System;
using System.Collections.Generic;
using OSIsoft.AF.Service;

namespace OSIsoft.AF.Search
{
    /// <summary>
    /// Holds every subscribed search and queues change batches until ProcessChanges runs. Two locks
    /// are used: ChangeLock guards the queue and flag, SubscriberLock guards the set, and ChangeLock
    /// is taken inside SubscriberLock only, never the other way round.
    /// </summary>
    internal class SubscribedSearches
    {
        #region Private Fields

        private readonly HashSet<AFSearch> _subscribedSearches = new HashSet<AFSearch>();
        /// <summary>
        /// Null when nothing is queued; ProcessChanges takes the whole queue and leaves null
        /// behind.
        /// </summary>
        private Queue<ChangeList> _changeLists = null;
        /// <summary>
        /// Lets ObserveChanges drop batches while holding ChangeLock alone, without taking
        /// SubscriberLock.
        /// </summary>
        private bool _hasSubscribers = false;

        #endregion

        #region Locks  

        private object ChangeLock
        {
            get
            {
                return this;
            }
        }

        private object SubscriberLock
        {
            get
            {
                return _subscribedSearches;
            }
        }

        #endregion

        #region Public Methods

        /// <summary>
        /// Returns false if the search was already subscribed; the flag is set true either way.
        /// </summary>
        public bool SubscribeSearch(AFSearch search)
        {
            bool result;
            lock (SubscriberLock)
            {
                result = _subscribedSearches.Add(search);
            }

            lock (ChangeLock)
            {
                _hasSubscribers = true;
            }

            return result;
        }

        public bool UnsubscribeSearch(AFSearch search)
        {
            bool result;
            bool hasMore;

            lock (SubscriberLock)
            {
                result = _subscribedSearches.Remove(search);

                hasMore = _subscribedSearches.Count > 0;

                // Written before SubscriberLock is released, so a search subscribed meanwhile
                // cannot have its true overwritten by this false.
                lock (ChangeLock)
                {
                    _hasSubscribers = hasMore;

                    if (!hasMore)
                    {
                        // With no search left, queued batches have no one to go to.
                        _changeLists = null;
                    }
                }
            }

            return result;
        }

        public void ObserveChanges(dcObjectChange[] changeDCs)
        {
            ObserveChanges(new ChangeList(changeDCs));
        }

        public void ObserveChanges(IEnumerable<AFChangeInfo> changeInfos)
        {
            ObserveChanges(new ChangeList(changeInfos));
        }

        /// <summary>
        /// The queue is detached under ChangeLock, so batches arriving during processing start a
        /// new queue for the next call. Taken batches are discarded if no search is subscribed by
        /// the time SubscriberLock is held.
        /// </summary>
        public void ProcessChanges()
        {
            Queue<ChangeList> changeLists;

            lock (ChangeLock)
            {
                if (_changeLists == null || _changeLists.Count == 0)
                {
                    changeLists = null;
                }
                else
                {
                    changeLists = _changeLists;
                    _changeLists = null;
                }
            }

            lock (SubscriberLock)
            {
                if (_subscribedSearches.Count == 0)
                {
                    return;
                }

                foreach (var search in _subscribedSearches)
                {
                    // Time-driven changes are handled before the queued edits are applied.
                    search.ProcessUnchangedItems();
                }

                if (changeLists != null)
                {
                    // change lists are published in FIFO order to maintain original
                    // ordering of cache changes against finished search results
                    while (changeLists.Count > 0)
                    {
                        changeLists.Dequeue().Publish(_subscribedSearches);
                    }
                }

                foreach (var search in _subscribedSearches)
                {
                    // Runs after all batches, so each search tops up its matches once per call.
                    search.OnChangesCompleted();
                }
            }
        }

        #endregion

        #region Private Methods

        private void ObserveChanges(ChangeList changeList)
        {
            lock (ChangeLock)
            {
                if (!_hasSubscribers)
                {
                    return;
                }

                if (_changeLists == null)
                {
                    _changeLists = new Queue<ChangeList>();
                }

                _changeLists.Enqueue(changeList);
            }
        }

        #endregion

        #region Change List

        // used to store a list of changes that will be examined when ProcessChanges is called

        private struct ChangeList
        {
            /// <summary>
            /// Holds either form of batch; Publish tells them apart by a type test.
            /// </summary>
            private object _changeInfoOrDC;

            public ChangeList(IEnumerable<AFChangeInfo> changeInfos)
            {
                // Null is rejected when the batch is built, before it is queued.
                if (changeInfos == null)
                {
                    throw new ArgumentNullException(nameof(changeInfos));
                }

                _changeInfoOrDC = changeInfos;
            }

            public ChangeList(dcObjectChange[] changeDCs)
            {
                if (changeDCs == null)
                {
                    throw new ArgumentNullException(nameof(changeDCs));
                }

                _changeInfoOrDC = changeDCs;
            }

            public void Publish(IEnumerable<AFSearch> searches)
            {
                if (_changeInfoOrDC is IEnumerable<AFChangeInfo>)
                {
                    var changeInfos = (IEnumerable<AFChangeInfo>)_changeInfoOrDC;
                    foreach (var search in searches)
                    {
                        search.Observe(changeInfos);
                    }
                }
                else
                {
                    // Anything that is not a change-info sequence is the array form, the only
                    // other value a constructor stores.
                    var changeDCs = (dcObjectChange[])_changeInfoOrDC;
                    foreach (var search in searches)
                    {
                        search.Observe(changeDCs);
                    }
                }
            }
        }

        #endregion
    }
}
