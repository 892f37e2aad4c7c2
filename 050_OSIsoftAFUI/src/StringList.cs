/*
 * A list of strings that remembers whether it was last sorted ascending or descending, so
 * BinarySearchNumerically can skip re-sorting, and that persists its entries under a user-settings
 * key. Add, Insert and the indexer setter clear that remembered order. These members hide the
 * List<string> ones, so calls made through a List<string> or interface reference reach the base
 * methods and do not clear it.
 */
using System;
using System.Collections;
using System.Collections.Specialized;
using System.Collections.Generic;
using System.Windows.Forms;

namespace OSIsoft.AF.UI
{
    public class StringList : List<System.String>
    {
        #region Constructors

        public StringList() : base()
		{
		}

		public StringList(IEnumerable<System.String> list) : base(list)
        {
        }
        #endregion

        #region Cloning

        /// <summary>
        /// Returns a copy with null entries dropped; for example, ["a", null, "b"] gives ["a",
        /// "b"].
        /// </summary>
        public StringList Clone()
        {
            StringList list = new StringList();
            if (Count <= 0)
                return list;
            for (int i = 0; i < this.Count; i++)
            {
                String str = this[i];
                if (str == null)
                {
                    continue;
                }
                list.Add(str);
            }
            return list;
        }
        #endregion

        #region StringDictionary methods

        /// <summary>
        /// Builds a lookup of the non-null entries with null values. StringDictionary keys are
        /// case-insensitive, so "A" and "a" collapse into one key.
        /// </summary>
        public StringDictionary GetStringDictionary()
        {
            StringDictionary dict = new StringDictionary();

            if (Count <= 0)
                return dict;

            for (int i=0; i<Count; i++)
            {
                String str = this[i];
                if (str != null)
                    dict[str] = null;
            }
            return dict;
        }
        #endregion

        #region List overrides

        public void Add(string inString)
        {
            mSortOrder = SortOrder.None;
            base.Add(inString);
        }

        public void Insert(int index, string inString)
        {
            mSortOrder = SortOrder.None;
            base.Insert(index, inString);
        }

        public string this[int index]
        {
            get
            {
                // Out-of-range reads return null instead of throwing, and out-of-range writes are
                // ignored.
                if (index < 0 || index >= Count)
                    return null;
                return (string)base[index];
            }
            set
            {
                if (index >= 0 && index < Count)
                {
                    mSortOrder = SortOrder.None;
                    base[index] = value;
                }
            }
        }
        #endregion

        #region Numeric methods

    	protected SortOrder mSortOrder = SortOrder.None;

		/// <summary>
		/// Sorts with StringListComparer, which compares as culture-sensitive text rather than by
		/// numeric value: ascending ["9", "10"] becomes ["10", "9"].
		/// </summary>
		public void SortNumerically(SortOrder sortOrder)
		{
			StringListComparer sortable = new StringListComparer(sortOrder);
			Sort(sortable);
			mSortOrder = sortOrder;
		}

		public int BinarySearchNumerically(string inString, SortOrder sortOrder)
		{
			// Relies on mSortOrder still describing the list. The result follows
			// List.BinarySearch, where a negative value is the bitwise complement of the insertion
			// point.
			if (mSortOrder != sortOrder)
				SortNumerically(sortOrder);

			StringListComparer sortable = new StringListComparer(sortOrder);
            return BinarySearch(inString, sortable);
		}

        public bool Contains(string item, StringComparison stringComparison)
        {
            // Matches with the caller's comparison; for example, OrdinalIgnoreCase finds "abc" for
            // "ABC". A null item or an empty list returns false.
            if (item == null || Count <= 0)
                return false;

            List<string> list = this.FindAll((string s) => String.Equals(s, item, stringComparison) );

            return list != null && list.Count > 0;
        }
        #endregion

        #region Persistence

        private const string kPersistedEntriesKey = "StringListEntries";

        internal static void SaveEntries(string key, StringList list)
        {
            SaveEntries(key, list, false);
        }

        internal static void SaveEntries(string key, StringList list, bool allowEmptyListSave)
        {
            if (String.IsNullOrEmpty(key))
                return;

            string newKey = UserSettings.CombineKeys(key, kPersistedEntriesKey);

			// A null or empty list is written as an explicit empty-list marker only when
			// allowEmptyListSave is set; otherwise it goes to UserSettings.SaveEntries like any
			// other list.
			if ((list == null || list.Count <= 0) && allowEmptyListSave)
			{
				UserSettings.CreateEmptyListEntry(newKey, true);
			}
			else
			{
				UserSettings.SaveEntries(newKey, list, true);
			}
        }


        internal static StringList GetEntries(string key, StringList defaultList)
        {
			StringList entries = defaultList;
            
            string newKey = UserSettings.CombineKeys(key, kPersistedEntriesKey);

            bool bFoundSavedEntries = false;
            List<string> listOfEntries = UserSettings.GetRegistryEntries(newKey,  true,  ref bFoundSavedEntries);
    		
			// defaultList is returned as is, not copied, both when nothing was saved and when the
			// stored entries come back null.
			if (!bFoundSavedEntries)
				return defaultList;

			if (listOfEntries != null)
				entries = new StringList(listOfEntries);

			return entries;
        }

		internal static bool EmptyListExists(string key)
		{
			if (String.IsNullOrEmpty(key))
				return false;

			return UserSettings.EmptyListExists(UserSettings.CombineKeys(key, kPersistedEntriesKey), true);
		}
        #endregion
    }
}
