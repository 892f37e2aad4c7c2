/*
 * Wraps a sequence of summary dictionaries whose entries hold AFValues collections, and exposes
 * each item as a dictionary holding one AFValue per summary type. The enumerator passes MoveNext,
 * Reset and Dispose straight to the underlying enumerator. It converts each item only when Current
 * is read, through ConvertValue.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using OSIsoft.AF.Data;
using OSIsoft.AF.Asset;
using System.Collections;

namespace OSIsoft.AF.PI
{
    /// <summary>
    /// Enumerable collection of summaries.
    /// </summary>
    internal class PISummaryEnumerable : IEnumerable<IDictionary<OSIsoft.AF.Data.AFSummaryTypes, AFValue>>
    {
        /// <summary>
        /// The underlying summaries enumerable.
        /// </summary>
        IEnumerable<IDictionary<OSIsoft.AF.Data.AFSummaryTypes, AFValues>> _summariesEnumerable;

        /// <summary>
        /// Constructor.
        /// </summary>
        internal PISummaryEnumerable(IEnumerable<IDictionary<OSIsoft.AF.Data.AFSummaryTypes, AFValues>> summariesEnumerable)
        {
            this._summariesEnumerable = summariesEnumerable;
        }

        /// <summary>
        /// Get the enumerator.
        /// </summary>
        public IEnumerator<IDictionary<OSIsoft.AF.Data.AFSummaryTypes, AFValue>> GetEnumerator()
        {
            // Gets a new underlying enumerator on each call, so each enumeration of this wrapper
            // starts the source over.
            return new PISummaryEnumerator(this._summariesEnumerable.GetEnumerator());
        }

        /// <summary>
        /// Get the non-generic enumerator.
        /// </summary>
        System.Collections.IEnumerator System.Collections.IEnumerable.GetEnumerator()
        {
            return GetEnumerator();
        }
        
        /// <summary>
        /// PI Enumeration object
        /// </summary>
        internal class PISummaryEnumerator : IEnumerator<IDictionary<OSIsoft.AF.Data.AFSummaryTypes, AFValue>>
        {
            IEnumerator<IDictionary<OSIsoft.AF.Data.AFSummaryTypes, AFValues>> _summariesEnumerator;

            internal PISummaryEnumerator(IEnumerator<IDictionary<OSIsoft.AF.Data.AFSummaryTypes, AFValues>> summariesEnumerator)
            {
                this._summariesEnumerator = summariesEnumerator;
            }

            internal static IDictionary<OSIsoft.AF.Data.AFSummaryTypes, AFValue> ConvertValue(IDictionary<OSIsoft.AF.Data.AFSummaryTypes, AFValues> summaryResults)
            {
                // A null source item becomes a null dictionary rather than an empty one.
                if(null == summaryResults) return null;

                IDictionary<OSIsoft.AF.Data.AFSummaryTypes, AFValue> result
                    = new Dictionary<OSIsoft.AF.Data.AFSummaryTypes, AFValue>();

                foreach (KeyValuePair<OSIsoft.AF.Data.AFSummaryTypes, AFValues> summaryResult in summaryResults)
                {
                    // Summary types whose collection is null or empty are left out, so the result
                    // may have fewer keys than the input. Only the first value of each collection
                    // is kept.
                    if (null != summaryResult.Value && summaryResult.Value.Count > 0)
                    {
                        // Copies the collection's PIPoint onto the chosen value, changing that
                        // AFValue object in place.
                        summaryResult.Value[0].PIPoint = summaryResult.Value.PIPoint;
                        result.Add(summaryResult.Key, summaryResult.Value[0]);
                    }
                }

                return result;
            }

            #region IEnumerator<AFValues> Members

            public IDictionary<OSIsoft.AF.Data.AFSummaryTypes, AFValue> Current
            {
                get
                {
                    // Each read builds a new dictionary, so two reads of Current for the same item
                    // return different dictionaries holding the same AFValue objects.
                    return ConvertValue(this._summariesEnumerator.Current);
                }
            }

            #endregion

            #region IDisposable Members

            public void Dispose()
            {
                this._summariesEnumerator.Dispose();
            }

            #endregion

            #region IEnumerator Members

            object System.Collections.IEnumerator.Current
            {
                get 
                {
                    return ConvertValue(this._summariesEnumerator.Current);
                }
            }

            public bool MoveNext()
            {
                return this._summariesEnumerator.MoveNext();
            }

            public void Reset()
            {
                // Reset works only if the underlying enumerator supports it; any failure comes
                // from that enumerator.
                this._summariesEnumerator.Reset();
            }

            #endregion
        }
    }
}
