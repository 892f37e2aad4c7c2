/*
 * Wraps a List of TraceSet behind IList, with a copy constructor that copies each element. Query
 * spec names are built as "index|label", with "|summary" appended for summary queries.
 * SortTraceSetListByIndex later splits the list into one TraceSetList per index read back from
 * those names. Merge pairs incoming trace sets with existing ones by exact name and rebuilds the
 * list's order. Equality compares elements pairwise in order, while the hash is an order-free XOR
 * of element hashes.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;

namespace OSIsoft.PIDataServices.DataAccess
{
    /// <summary>
    /// Represents an enumerable object of TraceSets
    /// </summary>
    [Serializable]
    public class TraceSetList : IList<TraceSet>
    {
        /// <summary>
        /// Suffix that marks a summary query spec name; CreateQuerySpecName appends it and
        /// IsSummaryQuerySpecName tests for it.
        /// </summary>
        private const string summaryEndString = "|summary";
        /// <summary>
        /// A name starting with this prefix is index 0 and is not parsed at all in
        /// SortTraceSetListByIndex.
        /// </summary>
        private const string firstIndexString = "0|";
        /// <summary>
        /// Backing store; Merge replaces it with a newly built list rather than editing it in
        /// place.
        /// </summary>
        private List<TraceSet> _traceSets = new List<TraceSet>();

        public TraceSetList()
        {
        }

        /// <summary>
        /// Each element goes through the TraceSet copy constructor, so the new list shares no
        /// TraceSet objects with source.
        /// </summary>
        public TraceSetList(TraceSetList source)
        {
            if (source == null)
            {
                throw new ArgumentNullException(nameof(source));
            }

            foreach (TraceSet traceSet in source)
            {
                this._traceSets.Add(new TraceSet(traceSet));
            }
        }

        #region IList<TraceSet> Members

        /// <summary>
        /// Only this overload rejects null; Insert and the indexer setter pass items straight to
        /// the backing list.
        /// </summary>
        public void Add(TraceSet item)
        {
            if (item == null)
            {
                throw new ArgumentException(DataAccessLiterals.errEntryNull);
            }
            this._traceSets.Add(item);
        }

        /// <summary>
        /// Adds source's elements by reference, unlike the copy constructor, so both lists then
        /// hold the same TraceSet objects.
        /// </summary>
        public void Add(TraceSetList source)
        {
            if (source == null)
            {
                throw new ArgumentNullException(nameof(source));
            }

            foreach (TraceSet traceSet in source)
            {
                this._traceSets.Add(traceSet);
            }
        }

        /// <summary>
        /// IndexOf, Contains and Remove go through List's default comparer, which calls
        /// TraceSet.Equals, so they match by value rather than by reference.
        /// </summary>
        public int IndexOf(TraceSet item)
        {
            return this._traceSets.IndexOf(item);
        }

        public void Insert(int index, TraceSet item)
        {
            this._traceSets.Insert(index, item);
        }

        public void RemoveAt(int index)
        {
            this._traceSets.RemoveAt(index);
        }

        public TraceSet this[int index]
        {
            get
            {
                return this._traceSets[index];
            }
            set
            {
                this._traceSets[index] = value;
            }
        }

        #endregion

        #region ICollection<TraceSet> Members

        public void Clear()
        {
            this._traceSets.Clear();
        }

        public bool Contains(TraceSet item)
        {
            return this._traceSets.Contains(item);
        }

        public void CopyTo(TraceSet[] array, int arrayIndex)
        {
            this._traceSets.CopyTo(array, arrayIndex);
        }

        public int Count
        {
            get { return this._traceSets.Count; }
        }

        public bool IsReadOnly
        {
            get { return false; }
        }

        public bool Remove(TraceSet item)
        {
            return this._traceSets.Remove(item);
        }

        #endregion

        #region IEnumerable<TraceSet> Members

        public IEnumerator<TraceSet> GetEnumerator()
        {
            return this._traceSets.GetEnumerator();
        }

        #endregion

        #region IEnumerable Members

        IEnumerator IEnumerable.GetEnumerator()
        {
            return this._traceSets.GetEnumerator();
        }

        #endregion

        /// <summary>
        /// An XOR of element hashes ignores order and is 0 for an empty list. Lists equal under ==
        /// hold equal elements, so they still hash alike.
        /// </summary>
        public override int GetHashCode()
        {
            int result = 0;
            foreach (TraceSet traceSet in this)
            {
                result ^= traceSet.GetHashCode();
            }

            return result;
        }

        public override string ToString()
        {
            return string.Empty;
        }

        /// <summary>
        /// Equal when both are null, or when they have the same count and the elements at each
        /// position are Equals.
        /// </summary>
        public static bool operator ==(TraceSetList traceSetList1, TraceSetList traceSetList2)
        {
            if (ReferenceEquals(traceSetList1, null))
            {
                return ReferenceEquals(traceSetList2, null);
            }

            if (ReferenceEquals(traceSetList2, null))
            {
                return false;
            }

            if (traceSetList1.Count != traceSetList2.Count)
            {
                return false;
            }

            for (int j = 0; j < traceSetList1.Count; j++)
            {
                if (!traceSetList1[j].Equals(traceSetList2[j]))
                {
                    return false;
                }
            }

            return true;
        }

        public static bool operator !=(TraceSetList traceSetList1, TraceSetList traceSetList2)
        {
            return !(traceSetList1 == traceSetList2);
        }

        public override bool Equals(object obj)
        {
            if (obj == null)
            {
                return false;
            }

            TraceSetList traceSetList = obj as TraceSetList;
            if (traceSetList == null)
            {
                return false;
            }

            return this == traceSetList;
        }

        #region Static public functions

        /// <summary>
        /// Example: index 3 and label "Flow" give "3|Flow", or "3|Flow|summary" for a summary
        /// query. The index uses the invariant culture so that SortTraceSetListByIndex parses it
        /// back the same way.
        /// </summary>
        public static string CreateQuerySpecName(int index, string label, QueryNameType queryNameType)
        {
            string outquerySpecName = index.ToString(CultureInfo.InvariantCulture) + '|' + label;

            if (queryNameType == QueryNameType.Summary)
            {
                outquerySpecName += summaryEndString;
            }

            return outquerySpecName;
        }

        /// <summary>
        /// Ordinal, case-sensitive suffix test, with null giving false.
        /// </summary>
        public static bool IsSummaryQuerySpecName(string querySpecName)
        {
            if (querySpecName == null)
            {
                return false;
            }
            else
            {
                return querySpecName.EndsWith(summaryEndString, StringComparison.Ordinal);
            }
        }

        #endregion

        /// <summary>
        /// Return separate TraceSetLists for each unique 'index' in the TraceQuerySpec name.  Formatted as 'index|label'.
        /// 'index' must be a valid nonnegative integer
        /// </summary>
        public IEnumerable<TraceSetList> SortTraceSetListByIndex()
        {
            // Being an iterator, the body runs only when enumerated, and again on each
            // enumeration; an empty list yields nothing rather than one empty list.
            if (this.Count > 0)
            {
                // Stays null until the first trace set with a positive index appears; until then
                // every item belongs to index 0 and no split is needed.
                List<TraceSetList> sortedIndexedTraceSetLists = null;
                int lastIndex = 0;
                foreach (TraceSet traceSet in this)
                {
                    // Names that are empty, have no '|', start with '|' or "0|", or have a
                    // non-numeric prefix all fall into index 0.
                    int index = 0;
                    if (!string.IsNullOrEmpty(traceSet.QuerySpecName))
                    {
                        int indexPos = traceSet.QuerySpecName.IndexOf('|');
                        if (indexPos > 0 && !traceSet.QuerySpecName.StartsWith(firstIndexString, StringComparison.Ordinal))
                        {
                            if (int.TryParse(traceSet.QuerySpecName.Substring(0, indexPos), NumberStyles.Integer, CultureInfo.InvariantCulture, out index))
                            {
                                // Negative prefixes such as "-2|x" parse successfully but are
                                // treated as index 0.
                                if (index < 0)
                                {
                                    index = 0;
                                }

                                // On the first positive index, all trace sets before it (lastIndex
                                // of them, each index 0) are gathered into slot 0 in their
                                // original order. If the first item is itself positive, slot 0 is
                                // created empty by the padding below.
                                if (index > 0 && sortedIndexedTraceSetLists == null)
                                {
                                    sortedIndexedTraceSetLists = new List<TraceSetList>();

                                    if (lastIndex > 0)
                                    {
                                        var indexTraceList = new TraceSetList();
                                        for (int j = 0; j < lastIndex; ++j)
                                        {
                                            indexTraceList.Add(this[j]);
                                        }

                                        sortedIndexedTraceSetLists.Add(indexTraceList);
                                    }
                                }
                            }
                        }
                    }

                    // Example: names "0|a", "2|b", "1|c" yield [a], then [c], then [b]. Here "2|b"
                    // back-fills slot 0 with a and pads to three slots.
                    if (sortedIndexedTraceSetLists != null)
                    {
                        // Pads with empty lists up to the needed slot, so indexes 0 and 3 alone
                        // yield empty lists at 1 and 2.
                        while (index >= sortedIndexedTraceSetLists.Count)
                        {
                            sortedIndexedTraceSetLists.Add(new TraceSetList());
                        }

                        sortedIndexedTraceSetLists[index].Add(traceSet);
                    }

                    // Counts the trace sets seen so far, which is the position of the next one;
                    // the back-fill above relies on this.
                    ++lastIndex;
                }

                // With no positive index found, the list itself is yielded, not a copy.
                if (sortedIndexedTraceSetLists == null)
                {
                    yield return this;
                }
                else
                {
                    foreach (var list in sortedIndexedTraceSetLists)
                    {
                        yield return list;
                    }
                }
            }
        }
        /// <summary>
        /// Merges the mergeTraces TraceSetList to this TraceSetList
        /// Note: The TraceSetList mergeTraces is assumed to be disposable after the call to this function.
        /// </summary>
        /// <param name="mergeTraces"></param>
        /// <returns>Returns true if none of the events were trimmed or dropped.</returns>
        public bool Merge(TraceSetList mergeTraces)
        {
            // Starts true, and turns false if any incoming trace set has no name match here or any
            // TraceSet.Merge reports false.
            bool merge = true;
            List<TraceSet> notMergedList = new List<TraceSet>();

            foreach (TraceSet mergeTs in mergeTraces._traceSets)
            {
                // Matching is by exact, case-sensitive name, unlike the case-insensitive name test
                // in TraceSet's ==. If several existing sets share the name, only the first is
                // used.
                TraceSet dts = this._traceSets.FirstOrDefault(x => StringComparer.Ordinal.Equals(x.Name, mergeTs.Name));

                // An unmatched incoming set is adopted as it is, by reference.
                if (dts == null)
                {
                    notMergedList.Add(mergeTs);
                    merge = false;
                }
                else
                {
                    if (!dts.Merge(mergeTs))
                    {
                        merge = false;
                    }

                    // The merged existing set keeps its identity but takes the incoming set's
                    // position in the new order.
                    notMergedList.Add(dts);
                }
            }

            // Existing sets that nothing merged into are appended after them, in their original
            // order. Example: this list holds A, B, C and the incoming list holds C, D; the result
            // is C (merged), D, A, B, and the method returns false because D had no match.
            foreach (TraceSet ts in this._traceSets)
            {
                // Compares by reference because TraceSet equality is by value, and a value match
                // would drop a distinct set that merely equals one already placed.
                if (!notMergedList.Any(x => ReferenceEquals(x, ts)))
                {
                    notMergedList.Add(ts);
                }
            }

            this._traceSets = notMergedList;
            return merge;
        }
    }
}
