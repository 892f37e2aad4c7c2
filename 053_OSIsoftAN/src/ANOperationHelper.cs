/*
 * Extension helpers for sequences, timing and retries. ChunkBy copies a sequence into new lists of
 * a fixed size, while PartitionBy hands out read-only windows over an existing list without
 * copying it. ForBulk groups items by a selected key and wraps each group in a BulkCallGrouping.
 * InvokeWithRetry reruns an action while its exception counts as retryable. The nested
 * PartitionedList is the window type behind PartitionBy; it reads the wrapped list directly, so
 * later changes to that list show through every window.
 */
using OSIsoft.AF;
using System;
using System.Collections;
using System.Collections.Generic;
using System.Diagnostics;
using System.Linq;

namespace OSIsoft.AN
{
    internal static class ANOperationHelper
    {
        public static TimeSpan GetElapsedAndRestart(this Stopwatch stopwatch)
        {
            // Elapsed must be read before Restart, which zeroes it; each call returns the time
            // since the previous restart, giving lap times.
            var time = stopwatch.Elapsed;
            stopwatch.Restart();
            return time;
        }

        public static IEnumerable<IList<T>> ChunkBy<T>(this IEnumerable<T> items, int chunkSize)
        {
            // Because this is an iterator method, the check runs only when enumeration begins, not
            // when ChunkBy is called.
            if (chunkSize <= 0)
            {
                throw new ArgumentException("chunk size must be positive", "chunkSize");
            }

            List<T> chunk = null;
            foreach (var item in items)
            {
                if (chunk == null)
                {
                    chunk = new List<T>(chunkSize);
                }

                chunk.Add(item);

                // Dropping the reference after yielding means the caller keeps each chunk and the
                // next item starts a fresh list; 5 items with size 2 yield chunks of 2, 2 and 1,
                // and empty input yields nothing.
                if (chunk.Count >= chunkSize)
                {
                    yield return chunk;
                    chunk = null;
                }
            }

            if (chunk != null)
            {
                yield return chunk;
            }
        }

        public static IEnumerable<IReadOnlyList<T>> PartitionBy<T>(this IReadOnlyList<T> items, int chunkSize)
        {
            if (chunkSize <= 0)
            {
                throw new ArgumentException("chunk size must be positive", "chunkSize");
            }

            int offset = 0;
            // The strict comparison leaves the last chunk, full or partial, to the final yield:
            // count 5 with size 2 gives offsets 0 and 2 here, then offset 4 with count 1. An empty
            // list still yields one empty window.
            while (offset + chunkSize < items.Count)
            {
                yield return new PartitionedList<T>(items, offset, chunkSize);
                offset += chunkSize;
            }

            yield return new PartitionedList<T>(items, offset, items.Count - offset);
        }

        public static IEnumerable<BulkCallGrouping<TBulkOperations, TBulkable>> ForBulk<TBulkOperations, TBulkable>(
            this IEnumerable<TBulkable> bulkableItems, Func<TBulkable, TBulkOperations> bulkOperationsSelector)
        {
            // GroupBy reads the whole input on first enumeration and keeps groups in order of each
            // key's first appearance.
            return bulkableItems.GroupBy(bulkOperationsSelector).Select((g) =>
            {
                return new BulkCallGrouping<TBulkOperations, TBulkable>(g);
            });
        }

        /// <summary>
        /// Returns the maximum element per a key selector.  Returns the default value for the type, null for reference types,
        /// if there are no elements.
        /// </summary>
        public static TSource MaxElementOrDefault<TSource, TKey>(
            this IEnumerable<TSource> source, Func<TSource, TKey> selector)
        {
            // The source is enumerated up to three times (Any, First, foreach), so a lazily
            // computed sequence is recomputed. Because the comparison is strictly greater, ties
            // keep the earliest element.
            if (source.Any() == false)
            {
                return default(TSource);
            }

            var keyComparer = Comparer<TKey>.Default;
            var maxElement = source.First();
            var maxKey = selector(maxElement);

            foreach (var element in source)
            {
                var key = selector(element);
                if (keyComparer.Compare(key, maxKey) > 0)
                {
                    maxKey = key;
                    maxElement = element;
                }
            }

            return maxElement;
        }

        /// <summary>
        /// Retries an action incase the exception is retryable.
        /// </summary>
        /// <returns>True if the action ran successfully or false if a retryable exception occurred through the given count.</returns>
        public static bool InvokeWithRetry(Action action, int retryCount)
        {
            int count = 0;

            do
            {
                try
                {
                    // Counting before the call means retryCount caps total attempts: 3 allows
                    // three tries, and 0 or less still gives one because the loop tests at the
                    // bottom.
                    count++;
                    action.Invoke();
                    return true;
                }
                catch (Exception e)
                {
                    if (e.IsRetryable() == true)
                    {
                        // In a do-while, continue jumps to the loop condition, so attempts stop
                        // once count reaches retryCount.
                        continue;
                    }
                    else
                    {
                        // A non-retryable exception is swallowed and reported only as false.
                        return false;
                    }
                }

            } while (count < retryCount);

            return false;
        }

        /// <summary>
        /// Executes an actiion on each element of an IEnumerable    
        /// 
        /// Declared her because the CLR Core team (rightly) does not believe that
        /// for each is idiomatic usage of IEnumerable, so they refused to add
        /// it to IEnumerable themselves even though it would simplify our code
        /// and add readability. 
        /// 
        /// This comment thread describes why they push FP as constants: https://github.com/dotnet/corefx/issues/8336#issuecomment-213458087
        /// </summary>
        public static void ForEach<T>(this IEnumerable<T> enumeration, Action<T> action)
        {
            foreach (T item in enumeration)
            {
                action(item);
            }
        }

        public static bool AddRange<T>(this HashSet<T> set, IEnumerable<T> items)
        {
            bool modified = false;
            foreach (var item in items)
            {
                // The non-short-circuit |= makes sure every item is added; the result is true if
                // at least one item was new.
                modified |= set.Add(item);
            }

            return modified;
        }

        /// <summary>
        /// Offsets and count are not checked here; PartitionBy supplies ones that fit inside the
        /// wrapped list.
        /// </summary>
        private class PartitionedList<T> : IReadOnlyList<T>
        {
            private readonly IReadOnlyList<T> _listToWrap;
            private readonly int _offset;
            private readonly int _count;

            public PartitionedList(IReadOnlyList<T> listToWrap, int offset, int count)
            {
                _listToWrap = listToWrap;
                _offset = offset;
                _count = count;
            }

            public int Count => _count;

            public T this[int index] => _listToWrap[this.ToEffectiveIndex(index)];

            public IEnumerator<T> GetEnumerator()
            {
                var bound = (_offset + _count);
                // Enumeration indexes the wrapped list directly, skipping the per-index check in
                // ToEffectiveIndex.
                for (int i = _offset; i < bound; i++)
                {
                    yield return _listToWrap[i];
                }
            }

            IEnumerator IEnumerable.GetEnumerator()
            {
                return this.GetEnumerator();
            }

            private int ToEffectiveIndex(int index)
            {
                // Checking against the window's own count keeps an index from reaching elements of
                // neighbouring windows.
                if (index < 0 || index >= _count)
                {
                    throw new IndexOutOfRangeException();
                }

                return index + _offset;
            }
        }
    }
}
