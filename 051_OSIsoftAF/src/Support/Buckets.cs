using System;
using System.Collections;
using System.Collections.Generic;
using R = OSIsoft.AF.Properties.Resources;

namespace OSIsoft.AF.Support
{
    /// <summary>
    /// The default struct has a null array, meaning the chains must be rebuilt; new
    /// Buckets&lt;T&gt;() is how callers invalidate them.
    /// </summary>
    internal struct Buckets<T> : IEnumerable<int>
    {
        private int[] _buckets;

        public Buckets(int capacity)
        {
            _buckets = new int[capacity];
        }

        public bool NeedsRebuild => _buckets == null;

        public void Clear()
        {
            if (NeedsRebuild)
                return;
            Array.Clear(_buckets, 0, _buckets.Length);
        }

        /// <summary>
        /// Retrieves the node index stored as the value for a given bucket
        /// </summary>
        /// <param name="hashCode">The bucket ID</param>
        public int GetBucketValue(HashCode<T> hashCode)
        {
            if (NeedsRebuild)
                throw new InvalidOperationException(R.ERR_BucketsNeedRebuild);

            // Value is never negative, so the remainder is a valid bucket index; callers store 0
            // to mean an empty bucket.
            return _buckets[hashCode.Value % _buckets.Length];
        }

        /// <summary>
        /// Sets the value for a given bucket
        /// </summary>
        /// <param name="hashCode">The bucket ID</param>
        /// <param name="index">The new value for the bucket</param>
        public void SetBucketValue(HashCode<T> hashCode, int index)
        {
            // Writes to an invalidated set are silently dropped, which lets callers update links
            // without checking first.
            if (_buckets == null)
                return;

            _buckets[hashCode.Value % _buckets.Length] = index;
        }

        /// <summary>
        /// Throws on an invalidated set because the array is null.
        /// </summary>
        public int Count => _buckets.Length;

        IEnumerator IEnumerable.GetEnumerator()
        {
            return (this as IEnumerable<int>).GetEnumerator();
        }

        IEnumerator<int> IEnumerable<int>.GetEnumerator()
        {
            if (_buckets == null)
                yield break;
            for (int i = 0; i < _buckets.Length; ++i)
                yield return _buckets[i];
        }
    }
}
