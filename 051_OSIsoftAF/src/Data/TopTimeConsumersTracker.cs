/*
 * Keeps a fixed-size list of the attribute evaluations that took longest, ordered from longest to
 * shortest elapsed time. Record inserts an entry in its sorted place and drops the shortest once
 * the array is full. AppendRecord adds time and events to an entry already listed, without moving
 * it. Empty slots are default structs with a null attribute and always follow the filled ones, so
 * enumeration stops at the first of them and Clear empties the list by resetting every slot.
 */
using System;
using System.Collections.Generic;
using OSIsoft.AF.Asset;

namespace OSIsoft.AF.Data
{
    #region TopTimeConsumersTracker

    internal class TopTimeConsumersTracker : IEnumerable<TopTimeConsumersTracker.EvaluationTiming>
    {
        #region Constants

        /// <summary>
        /// Record reads the last slot, so the capacity passed to the constructor must be at least
        /// one.
        /// </summary>
        public const int DefaultNumTopTimeConsumers = 4; // must be > 0

        #endregion Constants

        #region Private Members

        /// <summary>
        /// Filled slots run contiguously from index 0, sorted by descending elapsed time as long as
        /// only Record adds to them.
        /// </summary>
        private readonly EvaluationTiming[] _topTimeConsumers;

        #endregion Private Members

        #region Constructor

        public TopTimeConsumersTracker(int numberTopTimeConsumers = DefaultNumTopTimeConsumers)
        {
            _topTimeConsumers = new EvaluationTiming[numberTopTimeConsumers];
        }

        #endregion Constructor

        #region Public Methods
        
        public void Clear()
        {
            Array.Clear(_topTimeConsumers, 0, _topTimeConsumers.Length);
        }

        public IEnumerator<EvaluationTiming> GetEnumerator()
        {
            for (int i = 0; i < _topTimeConsumers.Length; i++)
            {
                if (_topTimeConsumers[i].Attribute == null) // no more evaluation time stored
                    break;
                yield return _topTimeConsumers[i];
            }
        }

        /// <summary>
        /// Returns early if the array is full and its last entry took strictly longer. Otherwise it
        /// walks from the end toward the front, moving each empty or not-longer entry back one
        /// slot, and writes the new entry into the freed slot. Example with capacity 4 holding 10,
        /// 8, 5 and one empty slot: recording 7 moves 5 to the end, stops at 8 and stores 7 at
        /// index 2, giving 10, 8, 7, 5. A new entry is placed before existing entries with an equal
        /// time.
        /// </summary>
        public void Record(AFAttribute attribute, TimeSpan elapsedTime, int eventCount)
        {
            int last = _topTimeConsumers.Length - 1;
            // skip if the array is full and the last element has a higher evaluation time than we are trying to store in the array
            if (_topTimeConsumers[last].Attribute != null && _topTimeConsumers[last].ElapsedTime > elapsedTime)
                return;
            for (int i = last - 1; i >= 0; i--)
            {
                // check if the array has not been filled yet and has an empty spot or if the current spot holds a lower evaluation time
                if (_topTimeConsumers[i].Attribute != null && _topTimeConsumers[i].ElapsedTime > elapsedTime)
                    break;
                // When i + 1 is the last index, this overwrites and so discards the shortest
                // entry.
                _topTimeConsumers[i + 1] = _topTimeConsumers[i];
                last = i;
            }

            _topTimeConsumers[last] = new EvaluationTiming(attribute, elapsedTime, eventCount);
        }

        /// <summary>
        /// Adds to the first entry with a matching attribute. Nothing is stored when the attribute
        /// is not listed, and nothing is re-sorted, so the descending order can stop holding after
        /// this call.
        /// </summary>
        public void AppendRecord(AFAttribute attribute, TimeSpan elapsedTime, int eventCount)
        {
            for (int i = 0; i < _topTimeConsumers.Length; i++)
            {
                // found an empty entry -> stop searching
                if (_topTimeConsumers[i].Attribute == null)
                    break;
                if (_topTimeConsumers[i].Attribute == attribute)
                {
                    // Indexing the array changes the stored struct in place; copying the element
                    // to a local first would change only the copy.
                    _topTimeConsumers[i].EventCount += eventCount;
                    _topTimeConsumers[i].ElapsedTime += elapsedTime;
                    break;
                }
            }
        }

        #endregion Public Methods

        #region IEnumerable

        System.Collections.IEnumerator System.Collections.IEnumerable.GetEnumerator()
        {
            return GetEnumerator();
        }

        #endregion

        #region Public structs

        /// <summary>
        /// A mutable struct so AppendRecord can add into array slots in place. Its default value,
        /// with a null attribute, is what marks a slot as empty.
        /// </summary>
        public struct EvaluationTiming
        {
            public int EventCount;
            public TimeSpan ElapsedTime;
            public AFAttribute Attribute;

            public EvaluationTiming(AFAttribute attribute, TimeSpan elapsedTime, int eventCount)
            {
                Attribute = attribute;
                ElapsedTime = elapsedTime;
                EventCount = eventCount;
            }
        }

        #endregion
    }

    #endregion TopTimeConsumersTracker
}
