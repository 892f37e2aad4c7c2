using System.Collections.Generic;
using System;
using System.Drawing.Design;
using System.Windows.Forms;
using System.Windows.Forms.Design;
using OSIsoft.AF.Asset;
using OSIsoft.AF;
using Microsoft.Win32;

namespace OSIsoft.AF.UI.PropertyPage
{
	/// <summary>
	/// Handles a collection of <see cref="SearchColumn"/> instances.
	/// </summary>
	public class ElementAttributeColumnList : System.Collections.Generic.IEnumerable<SearchColumn>
	{
		/// <summary>
		/// Simple list of the <see cref="SearchColumn"/> instances.
		/// </summary>
		private Dictionary<string, SearchColumn> mSearchColumns;
		private bool mUseCaseInsensitiveStorage = true;

		/// <summary>
		/// Default constructor.
		/// </summary>
		public ElementAttributeColumnList()
		{
		}

		/// <summary>
		/// Secondary basic constructor
		/// </summary>
		/// <param name="list"></param>
		public ElementAttributeColumnList(List<string> list)
		{
			if (list != null && list.Count > 0)
			{
				foreach (string str in list)
				{
                    // Null or empty names are skipped; duplicates collapse into the first
                    // occurrence through Add.
                    if (String.IsNullOrEmpty(str)) continue;
                    Add(str);
				}
			}
		}

		/// <summary>
		/// constructor
		/// </summary>
		/// <param name="list"></param>
		public ElementAttributeColumnList(ElementAttributeColumnList list)
		{
			if (list != null && list.Count > 0)
			{
				foreach (SearchColumn sc in list)
				{
					// The columns are shared with the source list, not copied, and the storage
					// setting starts at the default, not the source's.
					if (sc == null) continue;
					Add(sc);
				}
			}
		}

        public bool UseCaseInsensitiveStorage
        {
            get {
                return mUseCaseInsensitiveStorage;
            }
            set {
                // The dictionary is rebuilt only on a real change, because the comparer is fixed
                // when a Dictionary is created.
                bool fChanged = (mUseCaseInsensitiveStorage != value);
                mUseCaseInsensitiveStorage = value;
                // Recreating copies every pair into a dictionary with the new comparer. Going from
                // case-sensitive to case-insensitive with both "Flow" and "FLOW" present keeps
                // whichever is copied last under that key.
                if (fChanged) CreateDictionary(true);
            }
        }

		/// <summary>
		/// The number of entries in the sorted list.  Read-only property.
		/// </summary>
		public int Count
		{
			get
			{
				if (mSearchColumns == null) return 0;
				return mSearchColumns.Count;
			}
		}

		private void CreateDictionary() { CreateDictionary(false); }

		/// <summary>
		/// With recreate false and a dictionary already present, this still rebuilds and copies;
		/// callers only reach it while the dictionary is null.
		/// </summary>
		private void CreateDictionary(bool recreate) 
		{
			if (mSearchColumns == null) {
				if (UseCaseInsensitiveStorage)
					mSearchColumns = new Dictionary<string, SearchColumn>(System.StringComparer.CurrentCultureIgnoreCase);
				else
					mSearchColumns = new Dictionary<string, SearchColumn>();
			}
			else {
				// create a new one and copy
				Dictionary<string, SearchColumn> list = null;
                if (UseCaseInsensitiveStorage)
                    list = new Dictionary<string, SearchColumn>(System.StringComparer.CurrentCultureIgnoreCase);
                else
                    list = new Dictionary<string, SearchColumn>();
				foreach (var kvPair in mSearchColumns)
					list[kvPair.Key] = kvPair.Value;
				mSearchColumns = list;
            }
        }

		#region IEnumerable<SearchColumn> Members

		/// <summary>
		/// IEnumerable::GetEnumerator() for the <see cref="SearchColumn"/> list instances.  Used by 'foreach'.
		/// </summary>
		public IEnumerator<SearchColumn> GetEnumerator()
		{
			if (mSearchColumns == null) CreateDictionary();
			var list = mSearchColumns.Values as IEnumerable<SearchColumn>;
			if (list != null) return list.GetEnumerator();
			return null;
		}

		#endregion

		#region IEnumerable Members

		/// <summary>
		/// IEnumerable::GetEnumerator2() for the <see cref="SearchColumn"/> list instances.  Used by 'foreach'.
		/// </summary>
		System.Collections.IEnumerator System.Collections.IEnumerable.GetEnumerator()
		{
			return this.GetEnumerator();
		}

		#endregion

		private bool ValidDictionary
		{
			get
			{
				// A dictionary that exists but is empty counts as invalid, so lookups, removals
				// and reads on an empty list short-circuit.
				return ((mSearchColumns != null) && (mSearchColumns.Count > 0));
			}
		}

		/// <summary>
		/// Clone this list object.
		/// </summary>
		/// <returns></returns>
		public ElementAttributeColumnList Clone()
		{
			ElementAttributeColumnList tempList = new ElementAttributeColumnList();
            // The flag is set before any column is added so the clone's dictionary is created once
            // with the right comparer.
            tempList.UseCaseInsensitiveStorage = this.UseCaseInsensitiveStorage;
			if (!this.ValidDictionary) return tempList;
			foreach (var kvPair in mSearchColumns)
				tempList.Add(kvPair.Value);
			return tempList;
		}

		/// <summary>
		/// Add a new column to this list.
		/// </summary>
		/// <param name="inSearchColumn">
		/// <see cref="SearchColumn"/> instance to add to this list.
		/// </param>
		public void Add(SearchColumn inSearchColumn)
		{
			if (inSearchColumn == null) return;
            if (String.IsNullOrEmpty(inSearchColumn.Name)) return;

			if (mSearchColumns == null) CreateDictionary();
			// Add never overwrites; an existing column with an equal name wins, and the call
			// returns silently.
			if (Contains(inSearchColumn.Name)) return; // already exists

			// add the new search column
            string key = inSearchColumn.Name;
            mSearchColumns[key] = inSearchColumn;
		}

		/// <summary>
		/// Update an existing column in this list (by inSeachColumn.Name).
		/// Add a new SearchColumn if the entry does not already exist.
		/// No copying of information (e.g. tags).
		/// </summary>
		/// <param name="inSearchColumn">
		/// <see cref="SearchColumn"/> instance to update in this list.
		/// </param>
		public void Update(SearchColumn inSearchColumn)
		{
			if (inSearchColumn == null) return;
			if (mSearchColumns == null) CreateDictionary();
            // Unlike Add, no check for an empty name; the name is used as the key exactly as
            // given.
            string key = inSearchColumn.Name;
            mSearchColumns[key] = inSearchColumn;
		}

		/// <summary>
		/// Update an existing column in this list (by inSeachColumn.Name).
		/// Add a new SearchColumn if the entry does not already exist.
		/// </summary>
		/// <param name="inSearchColumn">
		/// <see cref="SearchColumn"/> instance to update in this list.
		/// </param>
		public void Update(SearchColumn inSearchColumn, bool keepFormerName, bool preserverTagInformation)
		{
			if (inSearchColumn == null) return;

			if (mSearchColumns == null) CreateDictionary();

			InternalUpdate(inSearchColumn, keepFormerName, preserverTagInformation);
		}
        private void InternalUpdate(SearchColumn inSearchColumn, bool keepFormerName, bool preserverTagInformation)
        {
            string key = inSearchColumn.Name;
            // keepFormerName only matters when a column with an equal key is already stored. With
            // case-insensitive storage, "Temp" arriving over "TEMP" is stored as "TEMP", and the
            // incoming instance is renamed to match.
            if (Contains(key) && keepFormerName)
            {
                var sc = mSearchColumns[key];
                {
                    if (keepFormerName)
                    {
                        key = sc.Name;
                        // The incoming instance itself is renamed, so the caller's object changes
                        // as a side effect.
                        inSearchColumn.Name = key;
                    }
                    // The tag is copied only inside this branch, so preserverTagInformation has no
                    // effect unless keepFormerName is also true and the name already exists.
                    if (preserverTagInformation) inSearchColumn.Tag = sc.Tag;
                }
            }
            // Replaces the stored instance or adds a new one; the key is either the incoming name
            // or the stored spelling kept above.
            mSearchColumns[key] = inSearchColumn;
        }

		/// <summary>
		/// Update (overwrite) this list with a new list.
		/// Add a new SearchColumn if the entry does not already exist.
		/// </summary>
		/// <param name="list">
		/// A <see cref="ElementAttributeColumnList"/> containing columns to add (and update) to this list.
		/// </param>
		public void Update(ElementAttributeColumnList list, bool keepFormerName, bool preserverTagInformation)
		{
			if (list == null || list.Count <= 0) return;

			if (mSearchColumns == null) CreateDictionary();

			foreach (SearchColumn sc in list)
			{
				if (sc == null) continue;
				InternalUpdate(sc, keepFormerName, preserverTagInformation);
			}
		}

		/// <summary>
		/// Update (overwrite) this list with a new list.
		/// Do NOT add the entry if it does not currently exist.
		/// </summary>
		/// <param name="list">
		/// A <see cref="ElementAttributeColumnList"/> containing columns to add (and update) to this list.
		/// </param>
		public void UpdateOnly(ElementAttributeColumnList list, bool keepFormerName)
		{
			if (list == null || list.Count <= 0) return;

			if (mSearchColumns == null) CreateDictionary();

			foreach (SearchColumn sc in list)
			{
				if (sc == null) continue;

				string key = sc.Name;
				if (Contains(key))
				{
					if (keepFormerName)
					{
						// Under case-insensitive storage the stored name can differ in case from
						// sc.Name; reusing it keeps the key's original spelling.
						key = mSearchColumns[key].Name;
						sc.Name = key;
					}
					// Entries whose names are not already present are skipped, so this never grows
					// the list.
					mSearchColumns[key] = sc;
				}
			}
		}

		/// <summary>
		/// Join this list with a new list if the entry does not already exist.
		/// </summary>
		/// <param name="list">
		/// A list containing strings (names) to add and join with
		/// this list.
		/// </param>
		public void JoinMissing(List<string> list)
		{
			if (list == null || list.Count <= 0) return;

			foreach (string str in list)
			{
                if (String.IsNullOrEmpty(str)) continue;
                if (Contains(str)) continue;
				Add(str);
			}
		}

		/// <summary>
		/// Join this list with a new list if the entry does not already exist.
		/// </summary>
		/// <param name="list">
		/// A <see cref="ElementAttributeColumnList"/> containing columns to add and join with
		/// this list.
		/// </param>
		public void JoinMissing(ElementAttributeColumnList list)
		{
			if (list == null || list.Count <= 0) return;

			foreach (SearchColumn sc in list)
			{
                if (sc == null) continue;
				if (Contains(sc.Name)) continue; // already exists
				Add(sc);
			}
		}

		/// <summary>
		/// Add a new column to this list by name.
		/// </summary>
		public void Add(string name)
		{
			if (String.IsNullOrEmpty(name)) return;
			if (Contains(name)) return; // already exists
            // Columns created from a bare name get the fixed flags false and true from this
            // constructor call.
            var sc = new SearchColumn(name, false, true);
            this.Add(sc);
		}

		/// <summary>
		/// Gets the column data given the name
		/// </summary>
		/// <param name="name">Column name to receive information</param>
		/// <returns>Column instance info (SearchColumn) if name matches column in list, otherwise null</returns>
		public SearchColumn Find(string name)
		{
            // The indexer is only reached after Contains, so a missing name returns null instead
            // of throwing.
            if (String.IsNullOrEmpty(name) || (!this.ValidDictionary)) return null;
            if (Contains(name)) return mSearchColumns[name];
            return null;
		}

		/// <summary>
		/// Determines if a column already exist in the list. Passing in a null column or list will always return a false.
		/// </summary>
        /// <param name="searchColumn">SearchColumn instance to check if it exists</param>
		/// <returns>True if it already exists, False if it does not</returns>
		public bool Contains(SearchColumn searchColumn)
		{
            if ((searchColumn == null) || (!this.ValidDictionary)) return false;
            return Contains(searchColumn.Name);
		}

		/// <summary>
		/// Determines if a column already exist in the list by name. Passing in an empty/null name or list will always return a false.
		/// </summary>
        /// <param name="name">Name to check if a column by this name exists</param>
		/// <returns>True if it already exists, False if it does not</returns>
		public bool Contains(string name)
        {
            if ((string.IsNullOrEmpty(name)) || (!this.ValidDictionary)) return false;
            return mSearchColumns.ContainsKey(name);
		}

        /// <summary>
        /// Remove a column already exist in the list by SearchColumn instance. Passing in a null SearchColumn instance will always return a false.
        /// </summary>
        /// <param name="searchColumn">SearchColumn instance to remove if it exists</param>
        /// <returns>True if it already exists (and removed), False if it does not</returns>
        public bool Remove(SearchColumn searchColumn)
        {
            if ((!this.ValidDictionary) || (searchColumn == null)) return false;
            return Remove(searchColumn.Name);
        }

		/// <summary>
		/// Remove a column already exist in the list by name. Passing in an empty/null name or list will always return a false.
		/// </summary>
        /// <param name="name">Name of a column to remove if it exists</param>
		/// <returns>True if it already exists (and removed), False if it does not</returns>
		public bool Remove(string name)
		{
            if ((!this.ValidDictionary) || (string.IsNullOrEmpty(name))) return false;
            // The ContainsKey check makes a missing name return false; Dictionary.Remove would
            // also just return false.
            return (mSearchColumns.ContainsKey(name) && mSearchColumns.Remove(name));
		}

		/// <summary>
		/// UpdateElementAttributes for element search columns
		/// </summary>
		/// <param name="newElementAttributes">New element attribute list</param>
		/// <param name="oldElementAttributes">Previous element attribute list</param>
		/// <returns>True if changed, False if not</returns>
		public bool UpdateElementAttributeList(ElementAttributeColumnList newElementAttributes, ElementAttributeColumnList oldElementAttributes)
		{
            // are there any attributes to update?
            if ((newElementAttributes == null || newElementAttributes.Count <= 0) &&
                (oldElementAttributes == null || oldElementAttributes.Count <= 0)) return false;

			// add any new attributes and remove any old ones
			bool fChanged = false;

            // check the old ones and remove if not in the new list
            if (oldElementAttributes != null)
            {
                foreach (SearchColumn sc in oldElementAttributes)
				{
                    if (sc == null) continue;
                    // A column still named in the new list is not removed, even if this list holds
                    // a different instance under that name.
                    if (newElementAttributes != null && newElementAttributes.Contains(sc.Name)) continue;
                    // doesn't already exist in the new list
                    fChanged = Remove(sc) || fChanged;
                }
            }

			// add any new ones
            if (newElementAttributes != null)
            {
                foreach (SearchColumn sc in newElementAttributes)
				{
                    if (sc == null) continue;
                    if (Contains(sc.Name)) continue; // already exists
					Add(sc);
					// Any add counts as a change; Add may still skip a column with an empty name,
					// and that is reported as a change too.
					fChanged = true;
				}
			}

			// return status, if we changed the list or not
            return fChanged;
		}

		/// <summary>
		/// Get a list of names for the SearchColumn definitions.
		/// </summary>
		/// <returns>
		/// A list of names
		/// </returns>
		public List<string> GetNames()
		{
			return GetNames(false);
		}

		/// <summary>
		/// Get a list of names for the SearchColumn definitions.
		/// </summary>
		/// <param name="nonTemplatedEntriesOnly">
		/// A <see cref="System.Boolean"/> to indicate if we search for the non template only columns or all.
		/// </param>
		/// <returns>
		/// A list of names
		/// </returns>
		public List<string> GetNames(bool nonTemplatedEntriesOnly, bool includeAttributeOnly)
		{
			List<string> names = null;
			// Returns null, not an empty list, when there are no columns, so callers must check
			// for null.
			if (!this.ValidDictionary) return names;

			names = new List<string>();
			foreach (var kvPair in mSearchColumns)
			{
				if (kvPair.Value == null) continue;
                // Both filters narrow the result: with both true, only columns that are
                // non-templated and have IncludeAttribute set are returned.
                if (nonTemplatedEntriesOnly && !kvPair.Value.IsNonTemplated) continue;
                if (includeAttributeOnly && (!kvPair.Value.IncludeAttribute)) continue;

                names.Add(kvPair.Value.Name);
            }
			return names;
		}

		/// <summary>
		/// Get a list of names for the SearchColumn definitions.
		/// </summary>
		/// <param name="nonTemplatedEntriesOnly">
		/// A <see cref="System.Boolean"/> to indicate if we search for the non template only columns or all.
		/// </param>
		/// <returns>
		/// A list of names
		/// </returns>
		public List<string> GetNames(bool nonTemplatedEntriesOnly)
		{
			return GetNames(nonTemplatedEntriesOnly, false);
		}

		#region Registry

		/// <summary>
		/// Get a list of the registry entries for the SearchColumn definitions.
		/// </summary>
		/// <param name="excludeNonTemplatedEntries"></param>
		/// <param name="onlyChecked"></param>
		/// <returns>A list of registry entries</returns>
		private List<string> GetRegistryEntries(bool excludeNonTemplatedEntries, bool onlyChecked)
		{
			List<string> entries = new List<string>();
			if (!this.ValidDictionary) return entries;
			var entriesCollections = mSearchColumns.Values;
			if (entriesCollections != null)
			{
				foreach (var entry in entriesCollections)
				{
					if (entry == null) continue;
					// The flag excludes non-templated columns, the reverse of the
					// nonTemplatedEntriesOnly filter in GetNames.
					if (excludeNonTemplatedEntries && (entry.IsNonTemplated)) continue;
					if (onlyChecked && (!entry.Checked)) continue;
					// Each column becomes one entry through SearchColumn.GetRegistryKey; the order
					// follows dictionary enumeration.
					entries.Add(SearchColumn.GetRegistryKey(entry));
				}
			}
			return entries;
		}

		/// <summary>
		/// Get a list of the registry entries for the non-templated SearchColumn definitions.
		/// </summary>
		/// <returns>A list of registry entries</returns>
		private List<string> GetNonTemplatedRegistryEntries()
		{
			List<string> entries = new List<string>();
			if (!this.ValidDictionary) return entries;
			var entriesCollections = mSearchColumns.Values;
			if (entriesCollections != null)
			{
				foreach (var entry in entriesCollections)
				{
					if (entry == null) continue;
                    if (!entry.IsNonTemplated) continue;
                    entries.Add(SearchColumn.GetRegistryKey(entry));
				}
			}
			return entries;
		}

        /// <summary>
        /// Save the entries for the existing elementattribute columns
        /// </summary>
        /// <param name="key">RegistryKey</param>
        /// <param name="subKey">Sub Key to write</param>
        internal void SaveEntries(string key, string subKey, bool excludeNonTemplatedEntries, bool onlyChecked)
        {
            // An empty key skips the save entirely; subKey is passed through unchecked.
            if (String.IsNullOrEmpty(key)) return;
            List<string> entries = this.GetRegistryEntries(excludeNonTemplatedEntries, onlyChecked);
            SearchColumn.SaveEntries(key, subKey, entries);
        }

        /// <summary>
        /// Save non-templated entries for the existing elementattribute columns
        /// </summary>
        /// <param name="key">RegistryKey</param>
        /// <param name="subKey">Sub Key to write</param>
        internal void SaveNonTemplateEntries(string key, string subKey)
        {
            if (String.IsNullOrEmpty(key)) return;
            List<string> entries = this.GetNonTemplatedRegistryEntries();
            SearchColumn.SaveEntries(key, subKey, entries);
        }

        /// <summary>
        /// Restore the elementattribute columns from the saved entries
        /// </summary>
        /// <param name="key">RegistryKey</param>
        /// <param name="subKey">Sub Key to read</param>
        internal void RestoreEntries(string key, string subKey)
        {
            if (String.IsNullOrEmpty(key)) return;
            // The current entries, all of them whether checked or templated, are passed in with
            // the key and sub key; a null result leaves the existing columns untouched.
            List<string> entries = SearchColumn.RetrieveEntries(key, subKey, this.GetRegistryEntries(false, false));
            if (entries == null) return;

            // build the new list
            mSearchColumns = new Dictionary<string, SearchColumn>();
            foreach (string str in entries)
            {
                var sc = SearchColumn.RestoreRegistryKey(str);
                if (sc == null) continue;
                Add(sc);
            }
        }

        /// <summary>
        /// Create a persist string from the columns in a ElementAttributeColumnList
        /// </summary>
        /// <param name="list">ElementAttributeColumnList to convert</param>
        /// <returns>A string instance that has the persisted information from the list</returns>
        public static string PersistString(ElementAttributeColumnList list)
        {
            // A null or empty list gives String.Empty, which RestoreElementAttributeColumnList
            // maps back to null.
            if (list == null || list.Count <= 0) return String.Empty;
            StringList sl = new StringList();
            foreach (SearchColumn sc in list)
            {
                if (sc == null) continue;
                string pStr = SearchColumn.PersistString(sc);
                // Columns that give no persist text are dropped, so a round trip can return fewer
                // columns.
                if (String.IsNullOrEmpty(pStr)) continue;
                sl.Add(pStr);
            }
            return AFHelper.DelimitedString(sl);
        }

        /// <summary>
        /// Restore a element attribute column list from a persisted string.
        /// </summary>
        /// <param name="persistString">a string with persisted information over all the columns in a list</param>
        /// <returns>A valid ElementAttributeColumnList instance, otherwise a null</returns>
        public static ElementAttributeColumnList RestoreElementAttributeColumnList(string persistString)
        {
            // Returns null, not an empty list, for any input that yields no columns, so callers
            // must check for null.
            if (String.IsNullOrEmpty(persistString)) return null;
            StringList sl = AFHelper.GetStringList(persistString);
            if (sl == null || sl.Count <= 0) return null;
            // The new list uses the default case-insensitive storage, whatever setting the
            // persisted list had.
            ElementAttributeColumnList list = new ElementAttributeColumnList();
            foreach (string str in sl)
            {
                if (String.IsNullOrEmpty(str)) continue;
                // Entries that fail to restore are skipped, not treated as an error for the whole
                // string.
                SearchColumn sc = SearchColumn.RestoreSearchColumn(str);
                if (sc == null) continue;
                list.Add(sc);
            }
            // list is never null here; the Count check turns an all-invalid input into null.
            if (list == null || list.Count <= 0) return null;
            return list;
        }

		#endregion
	}
}
