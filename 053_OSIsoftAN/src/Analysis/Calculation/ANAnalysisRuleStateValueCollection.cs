/*
 * Presents a subset of the slots in a shared ANStateData as a fixed-length list: position i maps
 * to slot _inputIndices[i], so with indices {4, 7}, this[1] reads and writes slot 7.
 * ANAnalysisRuleStateBuilder makes one collection over the input indices and one over the output
 * indices for each rule state, and both write into the same state data. Only Count, the indexer
 * and enumeration work; every search or resize member throws NotSupportedException.
 */
using System;
using System.Collections;
using System.Collections.Generic;

namespace OSIsoft.AN.Analysis.Calculation
{
    internal sealed class ANAnalysisRuleStateValueCollection : IList<Object>
    {
        readonly ANStateData _stateData;
        /// <summary>
        /// Holds slot positions within _stateData for inputs or outputs, depending on what the
        /// caller passes in.
        /// </summary>
        readonly int[] _inputIndices;

        public ANAnalysisRuleStateValueCollection(ANStateData stateData, int[] inputIndices)
        {
            _stateData = stateData;
            _inputIndices = inputIndices;
        }

        public int Count
        {
            get { return _inputIndices.Length; }
        }

        /// <summary>
        /// Reports true even though the indexer setter writes values through to the state data.
        /// </summary>
        public bool IsReadOnly
        {
            get { return true; }
        }

        public Object this[int index]
        {
            get { return _stateData.GetValue(_inputIndices[index]); }
            set { _stateData.SetValue(_inputIndices[index], value); }
        }

        public int IndexOf(Object item)
        {
            throw new NotSupportedException();
        }

        public void Insert(int index, Object item)
        {
            throw new NotSupportedException();
        }

        public void RemoveAt(int index)
        {
            throw new NotSupportedException();
        }

        public void Add(Object item)
        {
            throw new NotSupportedException();
        }

        public void Clear()
        {
            throw new NotSupportedException();
        }

        public bool Contains(Object item)
        {
            throw new NotSupportedException();
        }

        public void CopyTo(Object[] array, int arrayIndex)
        {
            throw new NotSupportedException();
        }

        public bool Remove(Object item)
        {
            throw new NotSupportedException();
        }

        /// <summary>
        /// Enumerates through the indexer, so each item is read from the state data when it is
        /// reached, not taken as a snapshot.
        /// </summary>
        public IEnumerator<Object> GetEnumerator()
        {
            for (int i = 0; i < this.Count; ++i)
            {
                yield return this[i];
            }
        }

        IEnumerator IEnumerable.GetEnumerator()
        {
            return GetEnumerator();
        }
    }
}
