using System;
using System.Collections;
using System.Collections.Generic;

namespace OSIsoft.PI.Collections
{
    /// <summary>
    /// Provides a set extension methods for the System.Collections.Generic.IList and System.Collections.Generic.IReadOnlyList interfaces.
    /// </summary>
    public static class ListExtensions
    {
        /// <summary>
        /// Gets a subrange of elements in a collection that implements the System.Collections.Generic.IList interface.
        /// </summary>
        /// <typeparam name="T">The type of source elements.</typeparam>
        /// <param name="source">The source sequence.</param>
        /// <param name="startIndex">The zero-based index of the first element in the subrange.</param>
        /// <param name="count">The number of elements in the subrange.</param>
        /// <returns>An IEnumerable <T> that contains the elements from the specified subrange of source.</returns>
        public static IEnumerable<T> GetRange<T>(this IList<T> source, int startIndex, int count)
        {
            if (source == null)
                throw new ArgumentNullException("source");
            if (startIndex < 0)
                throw new ArgumentOutOfRangeException("startIndex");
            if (count <= 0)
                throw new ArgumentOutOfRangeException("count");
            // Example: with Count 10, startIndex 8 and count 3, only 2 elements remain, so this
            // throws. This check also rejects a startIndex beyond Count.
            if (source.Count - startIndex < count)
                throw new ArgumentOutOfRangeException("source");

            return GetBlock(source, startIndex, count);
        }

        /// <summary>
        /// Gets a subrange of elements in a collection that implements the System.Collections.Generic.IReadOnlyList interface.
        /// </summary>
        /// <typeparam name="T">The type of source elements.</typeparam>
        /// <param name="source">The source sequence.</param>
        /// <param name="startIndex">The zero-based index of the first element in the subrange.</param>
        /// <param name="count">The number of elements in the subrange.</param>
        /// <returns>An IEnumerable <T> that contains the elements from the specified subrange of source.</returns>
        public static IEnumerable<T> GetRange<T>(this IReadOnlyList<T> source, int startIndex, int count)
        {
            if (source == null)
                throw new ArgumentNullException("source");
            if (startIndex < 0)
                throw new ArgumentOutOfRangeException("startIndex");
            if (count <= 0)
                throw new ArgumentOutOfRangeException("count");
            if (source.Count - startIndex < count)
                throw new ArgumentOutOfRangeException("source");

            return GetBlock(source, startIndex, count);
        }

        /// <summary>
        /// Clamps to Count so that Partition's last chunk can be shorter. For example, Count 10,
        /// start 8 and maxCount 5 yields indexes 8 and 9. The list is read lazily, so changes made
        /// before enumeration are visible.
        /// </summary>
        private static IEnumerable<T> GetBlock<T>(this IList<T> source, int startIndex, int maxCount)
        {
            var endIndex = startIndex + maxCount;
            if (endIndex > source.Count)
                endIndex = source.Count;
            for (var i = startIndex; i < endIndex; i++)
                yield return source[i];
        }

        private static IEnumerable<T> GetBlock<T>(this IReadOnlyList<T> source, int startIndex, int maxCount)
        {
            var endIndex = startIndex + maxCount;
            if (endIndex > source.Count)
                endIndex = source.Count;
            for (var i = startIndex; i < endIndex; i++)
                yield return source[i];
        }

        #region IEnumerable
        /// <summary>
        /// Every chunk reads the one shared enumerator, so the chunks must be consumed in order. A
        /// chunk that is skipped is consumed by the next one instead.
        /// </summary>
        private static IEnumerable<T> GetBlock<T>(this PartitionEnumerable<T> source, int maxCount)
        {
            var count = 0;
            foreach (var item in source)
            {
                count++;
                yield return item;
                // The count is checked after the yield, so the break does not pull an extra item
                // from the source.
                if (count == maxCount)
                    break;
            }
        }

        /// <summary>
        /// This enumerator wraps the source and can look one item ahead. IsEnded may advance the
        /// source and stash that item, and Current hands it back once.
        /// </summary>
        private sealed class PartitionEnumerator<T> : IEnumerator<T>
        {
            private readonly IEnumerator<T> _source;
            private T _current;
            private bool _hasCurrent;
            private bool _moreItem = true;

            public PartitionEnumerator(IEnumerator<T> source)
            {
                _source = source;
            }

            /// <summary>
            /// This does nothing, because the source is owned and disposed by PartitionEnumerable.
            /// Otherwise a chunk's foreach would close the shared source.
            /// </summary>
            public void Dispose() { }

            private bool MoveNextInternal()
            {
                _moreItem = _source.MoveNext();
                return _moreItem;
            }

            public bool MoveNext()
            {
                // A stashed look-ahead item counts as a successful move without advancing the
                // source.
                if (_hasCurrent)
                    return true;
                return MoveNextInternal();
            }

            public bool IsEnded
            {
                get
                {
                    // already ended
                    if (!_moreItem)
                        return true;
                    // already move next
                    if (_hasCurrent)
                        return false;

                    // Peeking advances the source, so the item must be stored here, or the next
                    // chunk would lose it.
                    if (MoveNextInternal())
                    {
                        _current = _source.Current;
                        _hasCurrent = true;
                        return false;
                    }
                    return true;
                }
            }

            /// <summary>
            /// Reset does nothing because the underlying source is forward-only.
            /// </summary>
            public void Reset() { }

            public T Current
            {
                get
                {
                    // Reading Current returns the stashed item once and clears the stash. Reading
                    // it twice gives the source's current item the second time, which is the same
                    // item.
                    if (_hasCurrent)
                    {
                        var temp = _current;
                        _current = default(T);
                        _hasCurrent = false;
                        return temp;
                    }
                    return _source.Current;
                }
            }

            object IEnumerator.Current
            {
                get
                {
                    if (_hasCurrent)
                    {
                        var temp = _current;
                        _current = default(T);
                        _hasCurrent = false;
                        return temp;
                    }
                    return _source.Current;
                }
            }
        }

        private sealed class PartitionEnumerable<T> : IEnumerable<T>, IDisposable
        {
            private readonly PartitionEnumerator<T> _enumerator;
            private readonly IEnumerator<T> _sourceEnumerator;

            public PartitionEnumerable(IEnumerable<T> enumerable)
            {
                _sourceEnumerator = enumerable.GetEnumerator();
                _enumerator = new PartitionEnumerator<T>(_sourceEnumerator);
            }

            public bool IsEnded
            {
                get { return _enumerator.IsEnded; }
            }

            /// <summary>
            /// This always returns the same enumerator instance, which is what lets successive
            /// chunks continue where the previous one stopped.
            /// </summary>
            public IEnumerator<T> GetEnumerator()
            {
                return _enumerator;
            }

            IEnumerator IEnumerable.GetEnumerator()
            {
                return GetEnumerator();
            }

            public void Dispose()
            {
                _sourceEnumerator.Dispose();
                _enumerator.Dispose();
            }
        }
        #endregion

        /// <summary>
        /// Partitions the specified source.
        /// </summary>
        /// <typeparam name="T">The type of the t.</typeparam>
        /// <param name="source">The source.</param>
        /// <param name="chunkSize">Size of each chunk.</param>
        public static IEnumerable<IEnumerable<T>> Partition<T>(this IEnumerable<T> source, int chunkSize)
        {
            if (source == null)
                throw new ArgumentNullException("source");

            if (chunkSize <= 0)
                throw new ArgumentOutOfRangeException("chunkSize");

            if (source is IList<T>)
            {
                var list = source as IList<T>;
                // An empty list yields no chunks. Without this check, the do loop would yield one
                // empty chunk.
                if (list.Count == 0)
                    yield break;

                var startIndex = 0;
                do
                {
                    // Example: Count 7 and chunkSize 3 gives chunks at 0, 3 and 6, with sizes 3, 3
                    // and 1.
                    yield return list.GetBlock(startIndex, chunkSize);
                    // This can overflow for a huge chunkSize near int.MaxValue, making startIndex
                    // negative.
                    startIndex += chunkSize;
                } while (startIndex < list.Count);
            }
            else if (source is IReadOnlyList<T>)
            {
                var list = source as IReadOnlyList<T>;
                if (list.Count == 0)
                    yield break;

                var startIndex = 0;
                do
                {
                    yield return list.GetBlock(startIndex, chunkSize);
                    startIndex += chunkSize;
                } while (startIndex < list.Count);
            }
            else
            {
                // The source enumerator is disposed only when the outer enumeration completes or
                // is disposed. Each chunk is read in full before it is yielded.
                using (var spliting = new PartitionEnumerable<T>(source))
                {
                    // IsEnded peeks one item ahead, so an empty source yields no chunks and no
                    // empty chunk is produced at the end.
                    while (!spliting.IsEnded)
                        yield return new List<T>(spliting.GetBlock(chunkSize));
                }
            }
        }
    }
}
