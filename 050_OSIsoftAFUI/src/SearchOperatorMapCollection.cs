/*
 * Holds a list of SearchOperatorMap entries, one per enum member when built by
 * GetPopulatedMapCollection. FindSearchOperator first asks the static text map and, only when that
 * has no match, scans a copy of this list ordered by text length. SortByStringLength returns a new
 * collection, except for null or empty input, which it returns unchanged.
 */
using System;
using System.Collections.Generic;
using OSIsoft.AF.Search;
namespace OSIsoft.AF.UI
{
	internal class SearchOperatorMapCollection : List<SearchOperatorMap>
	{
		/// <summary>
		/// Built on first need and never rebuilt, so entries added later are not scanned by
		/// FindSearchOperator.
		/// </summary>
		private SearchOperatorMapCollection mSortedByLengthCollection;

		public SearchOperatorMapCollection()
		{
		}

		/// <summary>
		/// Shallow copy: the new list refers to the same map objects.
		/// </summary>
		public SearchOperatorMapCollection(SearchOperatorMapCollection inCollection)
			: base((IEnumerable<SearchOperatorMap>)inCollection)
		{
		}

		public static SearchOperatorMapCollection GetPopulatedMapCollection(bool sortedLargestToSmallestLength)
		{
			SearchOperatorMapCollection searchOperatorMapCollection = new SearchOperatorMapCollection();
			// Entries follow the order of Enum.GetValues, then are optionally reordered.
			foreach (Enum value in Enum.GetValues(typeof(AFSearchOperator)))
			{
				SearchOperatorMap item = new SearchOperatorMap((AFSearchOperator)value);
				searchOperatorMapCollection.Add(item);
			}
			if (sortedLargestToSmallestLength)
			{
				searchOperatorMapCollection = SortByStringLength(searchOperatorMapCollection, largestToSmallestOrder: true);
			}
			return searchOperatorMapCollection;
		}

		public string FindOperatorString(AFSearchOperator searchOperator)
		{
			// Uses the static map only, whatever this list holds.
			return SearchOperatorMap.GetOperatorString(searchOperator);
		}

		public AFSearchOperator FindSearchOperator(string text)
		{
			if (string.IsNullOrEmpty(text))
			{
				return AFDurationControl.DefaultSearchOperator;
			}
			if (SearchOperatorMap.ContainsSearchOperator(text))
			{
				return SearchOperatorMap.GetSearchOperator(text);
			}
			if (Count <= 0)
			{
				return AFDurationControl.DefaultSearchOperator;
			}
			if (mSortedByLengthCollection == null)
			{
				mSortedByLengthCollection = SortByStringLength(this, largestToSmallestOrder: true);
			}
			foreach (SearchOperatorMap item in mSortedByLengthCollection)
			{
				if (item != null && string.Equals(item.OperatorString, text, StringComparison.OrdinalIgnoreCase))
				{
					return item.SearchOperator;
				}
			}
			return AFDurationControl.DefaultSearchOperator;
		}

		public static SearchOperatorMapCollection SortByStringLength(SearchOperatorMapCollection searchOperatorMapCollection, bool largestToSmallestOrder)
		{
			if (searchOperatorMapCollection == null || searchOperatorMapCollection.Count <= 0)
			{
				return searchOperatorMapCollection;
			}
			SearchOperatorMapCollection sorted = new SearchOperatorMapCollection(searchOperatorMapCollection);
			// Each pass keeps the text of the item first found at i and swaps it with any j whose
			// text length compares the chosen way; in largest-first order, "In" at i and "=" at j
			// are swapped, while "<" at i and ">=" at j are not.
			for (int i = 0; i < sorted.Count; i++)
			{
				SearchOperatorMap searchOperatorMap = sorted[i];
				if (searchOperatorMap == null)
				{
					// A null entry at i is skipped, but entries reached as j are read without a
					// null check.
					continue;
				}
				string operatorString = searchOperatorMap.OperatorString;
				// Empty or null text counts as length zero.
				if (string.IsNullOrEmpty(operatorString))
				{
					operatorString = string.Empty;
				}
				for (int j = 0; j < sorted.Count; j++)
				{
					string otherOperatorString = sorted[j].OperatorString;
					if (string.IsNullOrEmpty(otherOperatorString))
					{
						otherOperatorString = string.Empty;
					}
					if ((largestToSmallestOrder && operatorString.Length > otherOperatorString.Length) || (!largestToSmallestOrder && operatorString.Length < otherOperatorString.Length))
					{
						SearchOperatorMap swapped = sorted[i];
						sorted[i] = sorted[j];
						sorted[j] = swapped;
					}
				}
			}
			return sorted;
		}
	}
}
