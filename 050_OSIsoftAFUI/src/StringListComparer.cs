/*
 * Orders strings by current-culture comparison, optionally ignoring case, and then keeps, reverses
 * or cancels that order according to SortOrder.
 */
using System;
using System.Collections.Generic;
using System.Windows.Forms;

namespace OSIsoft.AF.UI
{
    public class StringListComparer : IComparer<String>
	{
        /// <summary>
        /// Sentinel meaning that neither argument is null; InternalCompare tests for it and never
        /// passes it on.
        /// </summary>
        const int kiInvalidNullResult = Int32.MaxValue; // make sure we never need to check against this from the caller

		private SortOrder mSortOrder;
		/// <summary>
		/// Defaults to false, so the one-argument constructor compares case-sensitively.
		/// </summary>
		private bool mCaseInsensitive;

		internal StringListComparer(SortOrder sortOrder)
		{
			SortOrder = sortOrder;
		}

		internal StringListComparer(SortOrder sortOrder, bool caseInsensitive)
		{
			SortOrder = sortOrder;
			CaseInsensitive = caseInsensitive;
		}

		public bool CaseInsensitive
		{
			get {return mCaseInsensitive;}
			set {mCaseInsensitive = value;}
		}
	
		public int Compare( String strX, String strY )
		{
			return ConvertOrder(InternalCompare(strX, strY));
		}

		private int InternalCompare(string strX, string strY)
		{
			// The same reference, including two nulls, compares equal; otherwise a null sorts
			// before any string, before SortOrder is applied.
			if (object.ReferenceEquals(strX, strY))
				return 0;

			// Test null checks first
			int i = NullResult(strX, strY);
			if (i != kiInvalidNullResult)
				return i;

			int compareResult = 0;
			if (!CaseInsensitive)
				compareResult = String.Compare( strX, strY, StringComparison.CurrentCulture );
			else
				compareResult = String.Compare( strX, strY, StringComparison.CurrentCultureIgnoreCase );

			return compareResult;
		}

        private static int NullResult(Object objX, Object objY)
        {
            if ((objX == null) && (objY == null)) return 0;
			if (objX == null) return -1;
			if (objY == null) return 1;
            return kiInvalidNullResult;
        }

		private int ConvertOrder(int compareResult)
		{
			if (SortOrder == SortOrder.Ascending)
				return compareResult;
			if (SortOrder == SortOrder.Descending)
				return -compareResult;
			// SortOrder.None makes every pair compare equal, so a sort with it imposes no order.
			return 0;
		}

		public SortOrder SortOrder
		{
			get{return mSortOrder;}
			set{mSortOrder = value;}
		}
	}
}
