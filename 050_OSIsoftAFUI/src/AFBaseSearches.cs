using System;
using System.Collections.Generic;
using OSIsoft.AF;

namespace OSIsoft.AF.UI
{
    /// <summary>
    /// Abstract list of saved searches that accepts only searches whose kind matches ItemIdentity,
    /// persists their names under PersistName in the user's settings and raises Updated for each
    /// list change made through the typed members. The non-generic IList members forward straight
    /// to the inner list, so they skip the identity check, the owner assignment and the Updated
    /// event.
    /// </summary>
    abstract public class AFBaseSearches : System.Collections.Generic.IList<AFSearchBase>, System.Collections.IList, System.Collections.ICollection
    {
        /// <summary>
        /// Created in the constructor, so it is never null in practice; the null checks elsewhere
        /// only guard against that case, and GetEnumerator and CopyTo recreate an empty list if it
        /// is found null.
        /// </summary>
        private System.Collections.Generic.List<AFSearchBase> mList;
        private string mName;
        private AFDatabase mDatabase;
        private AFIdentity mItemIdentity;
        private AFIdentity mIdentity;
        private const string kDefaultPersistNameFormat = "AFBaseSearches({0})";
        private string mPersistName;
        /// <summary>
        /// Prefix stored ahead of an attribute search's name in the persisted entries, so that
        /// reloading can tell an attribute search from a search of the list's own kind. Changing it
        /// orphans every name saved with the old prefix.
        /// </summary>
        private const string kAttributeSearchQualifier = "$(ATTRIBUTE)$::";

        /// <summary>
        /// Creates a copy of this list of searches.
        /// </summary>
        public abstract AFBaseSearches Clone();

        #region ctors and name/database/searchidentity functions        

        /// <summary>
        /// Constructor using all parameters: name, (search comparision) identity, database.
        /// </summary>   
        public AFBaseSearches(string name, AFIdentity identity, AFIdentity itemIdentity, AFDatabase database)
        {
            // Name is set before ItemIdentity, so ChangeName deletes and rewrites the settings
            // under the default key built from a still-null identity, and the list is still null
            // at that point, which makes PersistSearches throw and swallow the error. Reordering
            // these assignments changes which settings key is cleared on construction.
            Name = name;
            Identity = identity;

            ItemIdentity = itemIdentity;
            Database = database;

            // The list is created last, so any member that the setters above reach must tolerate a
            // null mList.
            mList = new System.Collections.Generic.List<AFSearchBase>();
        }

        // Name

        /// <summary>
        /// Name [must not be empty]
        /// </summary>
        public string Name
        {
            get
            {
                return mName;
            }
            set
            {
                // Every rename, including the one made by the constructor, deletes and rewrites
                // the persisted entries and raises a PropertyChange event.
                ChangeName(value);
            }
        }

        /// <summary>
        /// Method to set the name to the value and update any saved information in the registry 
        /// Throws an ArgumentException if the value is null or empty.  [Property Name] must not be null or empty.
        /// </summary>
        /// <param name="value">The string to set the name to</param>
        private void ChangeName(string value)
        {
            if (string.IsNullOrEmpty(value))
            {
                throw new System.ArgumentException("Name cannot be empty");
            }
            
            // The old entries are removed before the name changes. PersistName does not depend on
            // Name, so the same key is cleared here and then rewritten by PersistSearches.
            UserSettings.DeleteAllKeys(PersistName);

            mName = value;

            //saves all saved searches with this new name
            PersistSearches();

            // PropertyChange carries a null SearchBase, so handlers must not assume the argument
            // is set.
            OnUpdated(new AFBaseSearches.UpdatedEventArgs(UpdatedEventType.PropertyChange, null));
        }

        // PISystem

        /// <summary>
        /// Retrieves the PISystem from the Database [may be null].
        /// </summary>
        public PISystem PISystem
        {
            get
            {
                if (Database == null)
                {
                    return null;
                }

                return Database.PISystem;
            }
        }

        // Database

        /// <summary>
        /// Database [may be null].
        /// </summary>
        public AFDatabase Database
        {
            get
            {
                return mDatabase;
            }
            set
            {
                mDatabase = value;
            }
        }

        // ItemIdentity 

        /// <summary>
        /// Search identity for all searches in the list.  This is distinct from the SearchIdentity and delineates the type of searches in the list.  The SearchIdentity is the type of results the search will return.  If both the ItemIdentity and the SearchIdentity are the same then the ItemIdentity more specifically defines what the search will return.  ItemIdentity cannot be null but it can equal AFIdentity.NoIdentity which will allow any search to be added to the list.
        /// </summary>
        public AFIdentity ItemIdentity
        {
            get
            {
                return mItemIdentity;
            }
            private set
            {
                mItemIdentity = value;
            }
        }

        // (search comparison) Identity

        /// <summary>
        /// (search comparison) Identity [cannot be null]
        /// </summary>
        public AFIdentity Identity
        {
            get
            {
                return mIdentity;
            }
            private set
            {
                mIdentity = value;
            }
        }

        #endregion

        #region Persistance functions

        /// <summary>
        /// Retrieves the default database key that this database uses to persist itself
        /// </summary>
        internal static string DefaultPersistName(AFIdentity identity)
        {
            // The identity is formatted with its ToString, so an EventFrame list gives a key such
            // as "AFBaseSearches(EventFrame)" when that is how the enum value prints.
            return string.Format(kDefaultPersistNameFormat, identity);
        }

        /// <summary>
        /// Optional, override name to use to persist saved searches under (defaults to "AFBaseSearches(search identity)" ex: "AFBaseSearches(Event Frame)").
        /// </summary>
        public string PersistName
        {
            get
            {
                // An empty override counts as unset, so assigning string.Empty falls back to the
                // default key rather than storing under an empty name.
                if (string.IsNullOrEmpty(mPersistName))
                {
                    return AFBaseSearches.DefaultPersistName(ItemIdentity);
                }
                else
                {
                    return mPersistName;
                }          
            }
            set
            {
                mPersistName = value;
            }
        }

        /// <summary>
        /// Writes the saved searches to the registry
        /// </summary>
        public void PersistSearches()
        {
            List<string> searchNames = new List<string>();

            try
            {
                // Only searches that have persisted data and a non-empty name are written; a
                // search without saved criteria is not recorded and will not come back on reload.
                foreach (AFSearchBase searchBase in this)
                {
                    if (searchBase == null || !searchBase.PersistedDataExists)
                    {
                        continue;
                    }

                    string searchName = searchBase.Name;
                    if (string.IsNullOrEmpty(searchName))
                    {
                        continue;
                    }

                    // An attribute search named "Pumps" is stored as "$(ATTRIBUTE)$::Pumps";
                    // LoadPersistedSearches strips the same prefix to rebuild the right search
                    // type.
                    if (searchBase is AFAttributeSearch)
                    {
                        // This search is an attribute search, so we need an extra qualifier when storing the search name.
                        searchName = AFBaseSearches.kAttributeSearchQualifier + searchName;
                    }
                    searchNames.Add(searchName);
                }

                // When no search qualifies, the key is deleted rather than saved as an empty list,
                // so a later load reads nothing instead of an empty entry.
                if (searchNames.Count > 0)
                {
                    UserSettings.SaveEntries(PersistName, searchNames, true);
                }
                else
                {
                    UserSettings.DeleteAllKeys(PersistName, true);
                }
            }
            catch (Exception)
            {
            }
        }

        /// <summary>
        /// Retrieves the saved searches from the registry
        /// </summary>
        public void LoadPersistedSearches(AFDatabase database)
        {
            // Names come back in stored order and each one is turned into a fresh search object
            // bound to the database passed here, not to the Database property.
            List<string> searchNames = UserSettings.GetRegistryEntries(PersistName, true);

            if (searchNames != null && searchNames.Count > 0)
            {
                foreach (string searchName in searchNames)
                {
                    if (string.IsNullOrEmpty(searchName))
                    {
                        continue;
                    }

                    string newName = searchName;

                    // The comparison is ordinal, so only the exact, case-sensitive prefix written
                    // by PersistSearches marks an attribute search.
                    bool isAttributeSearch = newName.StartsWith(kAttributeSearchQualifier, StringComparison.Ordinal);
                    if (isAttributeSearch)
                    {
                        newName = newName.Substring(kAttributeSearchQualifier.Length);
                    }

                    AFSearchBase searchBase= null;

                    // Look at the type of search, and create the correct new search base.
                    if (this.ItemIdentity == AFIdentity.EventFrame)
                    {
                        if (!isAttributeSearch)
                        {
                            searchBase = new AFEventFrameSearch(database, true);
                        }
                        else
                        {
                            searchBase = new AFAttributeSearch(database, true);
                            // QualifiedIdentity is set so that the identity check in Add accepts
                            // the attribute search for this list; without it the Add below would
                            // silently refuse the search.
                            searchBase.QualifiedIdentity = AFIdentity.EventFrame;
                        }
                    }
                    else if (this.ItemIdentity == AFIdentity.Transfer)
                    {
                        if (!isAttributeSearch)
                        {
                            searchBase = new AFTransferSearch(database, true);
                        }
                        else
                        {
                            searchBase = new AFAttributeSearch(database, true);
                            searchBase.QualifiedIdentity = AFIdentity.Transfer;
                        }
                    }
                    else if (this.ItemIdentity == AFIdentity.Element)
                    {
                        if (!isAttributeSearch)
                        {
                            searchBase = new AFElementSearch(database, true);
                        }
                        else
                        {
                            searchBase = new AFAttributeSearch(database, true);
                            searchBase.QualifiedIdentity = AFIdentity.Element;
                        }
                    }
                    else if (this.ItemIdentity == AFIdentity.PIPoint || this.ItemIdentity == AFIdentity.RTPIPointQueryPlugIn)
                    {
                        // PI point lists never use the attribute prefix, so a prefixed name still
                        // becomes a PIPointSearch, named without the prefix.
                        searchBase = new PIPointSearch(database, true);
                    }

                    if (searchBase == null)
                    {
                        continue;
                    }

                    // Set the correct name for the search we are going to add to the list.
                    searchBase.Name = newName;

                    // Only load the new search base in the list if it doesn't exist already.
                    if (!this.Contains(searchBase))
                    {
                        // Add may still reject the search on identity. The criteria are loaded
                        // only after a successful Add, since PersistedDataExists is read
                        // afterwards either way.
                        this.Add(searchBase);

                        if (searchBase.PersistedDataExists)
                        {
                            searchBase.LoadPersistedCriteria();
                        }
                    }
                }
            }
        }

        /// <summary>
        /// Searches the list and returns the (or null) first search with the name.
        /// </summary>
        /// <param name="name">Name to find among searches.</param>
        /// <param name="includeText">Whether or not to include text as well as searches names (defaults to false).</param>
        /// <returns>First matching AFSearchBase or null.</returns>
        public AFSearchBase Find(string name, bool includeText)
        {
            // Null is treated as empty, so Find(null) returns the first search whose name, or text
            // when included, is empty.
            if (name == null)
            {
                name = string.Empty;
            }            

            foreach (AFSearchBase searchBase in this)
            {
                if (searchBase == null)
                {
                    continue;
                }
                // Names are compared ignoring case in the current culture, so "pump" and "PUMP"
                // match and the first match in list order wins.
                if (string.Equals(name, searchBase.Name, StringComparison.CurrentCultureIgnoreCase))
                {
                    return searchBase;
                }
                // Text is compared only when it differs from the name, so that a search whose text
                // mirrors its name is not matched a second time.
                if (includeText                 // Include the searches' text in the find?
                    && !searchBase.UseNameForText   // The search's text is not the same as the search's name.
                    && string.Equals(name, searchBase.Text, StringComparison.CurrentCultureIgnoreCase))
                {
                    return searchBase;
                }
            } // loop over all searches
            return null;
        }

        /// <summary>
        /// Finds the numberic value at the end of the text.  That is, if the text is "This is number 1234" then "1234" is returned.  If the text is simply "1234" then "1234" is returned.  If the text is "helloworld1234" then "" is returned.
        /// </summary>
        /// <param name="text">[may be null or empty]</param>
        /// <returns>If not empty, the last characters of the string are numeric digits (such as 1234).</returns>
        private string FindNumericValueAtEnd(string text)
        {
            if (string.IsNullOrEmpty(text))
            {
                return string.Empty;
            }

            // Trailing whitespace is ignored before digits are collected: "Search 12 " gives "12".
            string tempText = text.Trim();
            if (string.IsNullOrEmpty(tempText))
            {
                return string.Empty;
            }

            System.Text.StringBuilder sb = new System.Text.StringBuilder();
            for (int i = tempText.Length - 1; i >= 0; i--)
            {
                char oneChar = tempText[i];
                // char.IsNumber also accepts non-ASCII digits and numeric symbols, so the result
                // may not parse with int.TryParse; callers must allow for that.
                if (!char.IsNumber(oneChar))
                {
                    break;
                }
                sb.Insert(0, oneChar);
            }
            return sb.ToString();
        }

        /// <summary>
        /// Removes the numberic value at the end of the text.  That is, if the text is "This is number 1234" then "This is number " is returned.  If the text is simply "1234" then "" is returned.  If the text is "helloworld1234" then "helloworld" is returned.
        /// </summary>
        /// <param name="text">[may be null or empty]</param>
        /// <returns>Text without any numeric digits (such as 1234) at the end of the string.</returns>
        internal string StripNumericValueAtEnd(string text)
        {
            if (string.IsNullOrEmpty(text))
            {
                return string.Empty;
            }

            string numericText = FindNumericValueAtEnd(text);

            if (string.IsNullOrEmpty(numericText))
            {
                return text;
            }
            else
            {
                // The digit count is measured on the trimmed text but removed from the untrimmed
                // text, so trailing spaces in the input shift the cut: "Search 12 " loses "2 "
                // instead of "12".
                return text.Substring(0, text.Length - numericText.Length);
            }
        }

        /// <summary>
        /// Counts the number of spaces before the required period and value (such as Properties.Resources.FMT_SearchName).
        /// </summary>
        /// <param name="format">Format to look at.  [may be null or empty]</param>
        private int CountSpacesBeforeNumericField(string format)
        {
            if (string.IsNullOrEmpty(format))
            {
                return 0;
            }

            // Only the spaces directly before the last "{1}" placeholder are counted; "{0} {1}"
            // gives 1, and a format without "{1}" gives 0.
            int index = format.LastIndexOf("{1}");
            if (index >= 0)
            {
                int count = 0;
                for (int i = index - 1; i >= 0; i--)
                {
                    if (format[i] != ' ')
                    {
                        break;
                    }
                    count = count + 1;
                }
                return count;
            }
            return 0;
        }

        /// <summary>
        /// Removes the specified number of spaces, from the end of the text.
        /// </summary>
        /// <param name="text">String to look at.  [may be null or empty]</param>
        /// <param name="count">Max number of spaces to remove.</param>
        /// <returns>updated text</returns>
        private string RemoveTrailingSpaces(string text, int count)
        {
            if (string.IsNullOrEmpty(text))
            {
                return text;
            }

            if (count <= 0)
            {
                return text;
            }

            int updatedLength = text.Length;

            // Remove all trailing spaces from the text (up to the max count)
            for (int i = text.Length - 1; i >= 0; i--)
            {
                if (text[i] != ' ')
                {
                    break;
                }

                // It's a space -- save the length to be used later
                updatedLength = i;

                // Update the count
                count = count - 1;

                if (count <= 0)
                {
                    break;
                }
            }

            // updatedLength only moves past spaces, so the text is cut only when at least one
            // trailing space was found.
            if (updatedLength < text.Length)
            {
                text = text.Substring(0, updatedLength);
            }

            return text;
        }

        /// <summary>
        /// Finds a non-duplicate name in the list of searches, based on the first characters of the text, and the SearchText from each of the searches.  This method ignores spaces before the end of the text.  That is, if the beginning text is "Any Event Frame " then "Any Event Frame" will be used instead.
        /// </summary>
        /// <param name="beginningText">Beginning text [may be null or empty]</param>
        /// <param name="appendSearchString">If true, the name format that includes the search text is used.</param>
        /// <returns>Non-duplicate name, or String.Empty if the beginningText is null or empty.</returns>
        public string FindNonDuplicateName(string beginningText, bool appendSearchString)
        {
            if (string.IsNullOrEmpty(beginningText))
            {
                return string.Empty;
            }

            // Numbering starts at 1 and ends one above the largest trailing number seen: with
            // texts "Search 1" and "Search 4" under the same beginning text the result uses 5.
            int maxValue = 1;

            // Go through searchbases looking at note and find the max counter so as to avoid duplicate names.
            foreach (AFSearchBase searchBase in this)
            {
                if (searchBase == null)
                {
                    continue;
                }

                // Only searches whose Text starts with beginningText (culture-sensitive,
                // case-sensitive) count toward the numbering, so the Text property must not be
                // null for any search in the list.
                if (!searchBase.Text.StartsWith(beginningText, StringComparison.CurrentCulture))
                {
                    continue;
                }

                string numberValue = FindNumericValueAtEnd(searchBase.Text);
                if (string.IsNullOrEmpty(numberValue))
                {
                    continue;
                }

                int tempValue = maxValue;
                // Digit runs that overflow int or contain non-ASCII numerals fail TryParse and are
                // skipped.
                bool isInt = int.TryParse(numberValue, out tempValue);

                // The check uses >= so that a value equal to the current next candidate still
                // moves the candidate past it.
                if (isInt && tempValue >= maxValue)
                {
                    maxValue = tempValue + 1;
                }
            } // loop over all saved searches

            // Create the text
            string searchText = null;
            if (appendSearchString)
            {
                // The translatable format is taken when appendSearchString is set; the other
                // format is shared across languages. Both expect {0} for the beginning text and
                // {1} for the number.
                searchText = Properties.Resources.FMT_SearchName;
            }
            else
            {
                searchText = Properties.NonTranslatable.FMT_SearchNameWithoutSearch;
            }

            // Calculate the number of spaces just before the numeric value
            int numberOfSpaces = CountSpacesBeforeNumericField(searchText);

            // Compensate, and remove just enough spaces.
            if (numberOfSpaces > 0)
            {
                // Trailing spaces on the beginning text are trimmed only by as many as the format
                // adds before the number, so "Any Event Frame " with the format "{0} {1}" does not
                // produce a double space.
                beginningText = RemoveTrailingSpaces(beginningText, numberOfSpaces);
            }

            // Create and return the number name.
            string textName = string.Format(searchText, beginningText, maxValue);
            return textName;
        }

        #endregion

        /// <summary>
        /// The number of AFSearchBases in the list.
        /// </summary>
        public int Count
        {
            get
            {
                if (mList == null)
                {
                    return 0;
                }

                return mList.Count;
            }
        }

        /// <summary>
        /// Sorts the elements in the entire System.Collections.Generic.List<AFSearchBase>
        /// using the default comparer. 
        /// </summary>
        public void Sort()
        {
            // Sorting an empty list is skipped; the overload taking a range still passes index and
            // count straight to List.Sort, which throws when the range falls outside a non-empty
            // list.
            if (mList == null || mList.Count <= 0)
            {
                return;
            }

            // Sorting changes the order without raising Updated, so listeners that mirror the
            // order must refresh on their own.
            mList.Sort();
        }

        /// <summary>
        /// Sorts the elements in the entire System.Collections.Generic.List`1 using
        /// the specified System.Collections.Generic.IComparer<AFSearchBase>.
        /// </summary>
        ///
        /// <param name="comparer">
        /// The System.Collections.Generic.IComparer<AFSearchBase> implementation to use
        /// when comparing elements, or null to use the default comparer System.Collections.Generic.Comparer<AFSearchBase>.Default.
        /// </param>
        public void Sort(System.Collections.Generic.IComparer<AFSearchBase> comparer)
        {
            if (mList == null || mList.Count <= 0)
            {
                return;
            }

            mList.Sort(comparer);
        }

        /// <summary>
        /// Sorts the elements in the entire System.Collections.Generic.List`1 using
        /// the specified System.Comparison<AFSearchBase>.
        /// </summary>
        ///
        /// <param name="comparison">
        /// The System.Comparison<AFSearchBase> to use when comparing elements.
        /// </param>
        public void Sort(System.Comparison<AFSearchBase> comparison)
        {
            if (mList == null || mList.Count <= 0)
            {
                return;
            }

            mList.Sort(comparison);
        }

        /// <summary>
        /// Sorts the elements in the entire System.Collections.Generic.List`1 using
        /// the specified comparer.
        /// </summary>
        ///
        /// <param name="index">
        /// The zero-based starting index of the range to sort.
        /// </param>
        ///
        /// <param name="count">
        /// The length of the range to sort.
        /// </param>
        ///
        /// <param name="comparer">
        /// The System.Collections.Generic.IComparer<AFSearchBase> implementation to use
        /// when comparing elements, or null to use the default comparer System.Collections.Generic.Comparer<AFSearchBase>.Default.
        /// </param>
        public void Sort(int index, int count, System.Collections.Generic.IComparer<AFSearchBase> comparer)
        {
            if (mList == null || mList.Count <= 0)
            {
                return;
            }

            mList.Sort(index, count, comparer);
        }
            
        /// <summary>
        /// Returns a System.Collections.Generic.IEnumerator<AFSearchBase> that iterates
        /// through the collection.
        /// </summary>
        /// <seealso cref="AFSearchBase"/>
        /// <returns>
        /// A System.Collections.Generic.IEnumerator<AFSearchBase> that iterates through
        /// the collection.
        /// </returns>
        public System.Collections.Generic.IEnumerator<AFSearchBase> GetEnumerator()
        {
            if (mList == null)
            {
                mList = new System.Collections.Generic.List<AFSearchBase>();
            }
            return mList.GetEnumerator();
        }

        /// <summary>
        /// Returns a System.Collections.IEnumerator that iterates through a collection.
        /// </summary>
        /// <seealso cref="AFSearchBase"/>
        /// <returns>
        /// A System.Collections.IEnumerator that iterates through the collection.
        /// </returns>
        System.Collections.IEnumerator System.Collections.IEnumerable.GetEnumerator()
        {
            if (mList == null)
            {
                mList = new System.Collections.Generic.List<AFSearchBase>();
            }
            return mList.GetEnumerator();
        }

        /// <summary>
        /// Searches for the specified AFSearchBase in the list and returns the zero-based index of the
        /// first occurrence within the entire list.
        /// searchBase may be null!
        /// </summary>
        public int IndexOf(AFSearchBase searchBase)
        {
            // A null search always gives -1, even though the inner list could hold null through
            // the non-generic IList members.
            if (mList == null || mList.Count <= 0 || searchBase == null)
            {
                return -1;
            }

            return mList.IndexOf(searchBase);
        }

        /// <summary>
        /// Removes the AFSearchBase at the specified index of the List.
        /// If the index is out of bounds it is ignored.
        /// </summary>
        public void RemoveAt(int index)
        {
            if (mList == null || mList.Count <= 0)
            {
                return;
            }

            // An index out of range is ignored rather than thrown, unlike List<T>.RemoveAt.
            if (index < 0 || index >= mList.Count)
            {
                return;
            }

            AFSearchBase oldSearchBase = mList[index];

            mList.RemoveAt(index);

            // The Removed event carries the search that was taken out, read before removal.
            OnUpdated(new AFBaseSearches.UpdatedEventArgs(UpdatedEventType.Removed, oldSearchBase));
        }

        /// <summary>
        /// Removes the first occurrence of the specified AFSearchBase from the list.
        /// Returns true if the AFSearchBase is removed.  Otherwise it returns false.
        /// Null is a valid value for searchBase.
        /// </summary>
        public bool Remove(AFSearchBase searchBase)
        {
            if (mList == null || mList.Count <= 0)
            {
                return false;
            }

            if (searchBase == null)
            {
                return false;
            }

            // Updated is raised only when something was actually removed.
            var removedItem = mList.Remove(searchBase);

            if (removedItem)
            {
                OnUpdated(new AFBaseSearches.UpdatedEventArgs(UpdatedEventType.Removed, searchBase));
            }

            return removedItem;
        }

        /// <summary>
        /// Boolean always returning false as this list has no "protection" for being read only.
        /// </summary>
        public bool IsReadOnly 
        {
            get
            {
                return false;
            }
        }

        /// <summary>
        /// Copies the entire List to a compatible one-dimensional array, starting at the specified index of the target array.
        /// This can be a null value!
        /// </summary>
        public void CopyTo(AFSearchBase[] array, int arrayIndex)
        {
            if (mList == null)
            {
                mList = new System.Collections.Generic.List<AFSearchBase>();
            }
            // List.CopyTo throws on a null array or when there is too little room past arrayIndex.
            mList.CopyTo(array, arrayIndex);
        }

        /// <summary>
        /// Copies the entire List to a compatible one-dimensional array. The one-dimensional Array that is the destination of the elements copied from List. This null value!
        /// </summary>
        public void CopyTo(AFSearchBase[] array)
        {
            if (mList == null)
            {
                mList = new System.Collections.Generic.List<AFSearchBase>();
            }
            mList.CopyTo(array);
        }

        /// <summary>
        /// Determines whether an element is in the List.
        /// </summary>
        public bool Contains(AFSearchBase searchBase)
        {
            if (mList == null || mList.Count <= 0)
            {
                return false;
            }

            if (searchBase == null)
            {
                return false;
            }

            // This uses the equality of AFSearchBase, which LoadPersistedSearches relies on for
            // its duplicate test.
            return mList.Contains(searchBase);
        }

        /// <summary>
        /// Clear the list of all AFSearchBases.  Any AFDatabaseSearches in the list will not be affected.
        /// </summary>
        public void Clear()
        {
            if (mList == null || mList.Count <= 0)
            {
                return;
            }

            // Only the list is emptied; the removed searches keep their AFBaseSearches
            // back-reference to this list, and no event is raised when the list was already empty.
            mList.Clear();

            OnUpdated(new AFBaseSearches.UpdatedEventArgs(UpdatedEventType.Cleared, null));
        }

        /// <summary>
        /// Adds a new AFSearchBase onto the end of the list.  But, only if the searchBase is not null, and its
        /// search comparison Identity value matches this list's Identity value.
        /// </summary>
        public void Add(AFSearchBase searchBase)
        {
            if (searchBase == null)
            {
                return;
            }

            // Add(searchBase) always raises the Add event; pass false to the overload to add in
            // bulk without notifying listeners.
            Add(searchBase, true);
        }

        /// <summary>
        /// Adds a new AFSearchBase onto the end of the list.  But, only if the searchBase is not null, and its
        /// search comparison Identity value matches this list's Identity value.
        /// </summary>
        public void Add(AFSearchBase searchBase, bool callUpdate)
        {
            if (searchBase == null)
            {
                return;
            }

            // A search of the wrong kind is dropped silently, so callers cannot tell a rejected
            // Add from an accepted one except by Count.
            if (!MatchesCollectionIdentity(searchBase))
            {
                return;
            }
                
            // For extra safety, set the searchBase's AFBaseSearches value to this collection.
            // This allows searchBases and AFBaseSearches to call each other about various events.
            searchBase.AFBaseSearches = this;

            int presentCount = Count;

            mList.Add(searchBase);

            if (!callUpdate)
            {
                return;
            }

            // The event is raised only if Count actually grew.
            if (Count <= presentCount)
            {
                return;
            }

            OnUpdated(new AFBaseSearches.UpdatedEventArgs(UpdatedEventType.Add, searchBase));
        }

        /// <summary>
        /// Inserts an AFSearchBase into the List at the specified index.  But, only if the searchBase is not null, and its
        /// search comparison Identity value matches this list's Identity value.
        /// </summary>
        public void Insert(int index, AFSearchBase searchBase)
        {
            if (searchBase == null)
            {
                return;
            }

            Insert(index, searchBase, true);
        }

        /// <summary>
        /// Inserts an AFSearchBase into the List at the specified index.  But, only if the searchBase is not null, and its
        /// search comparison Identity value matches this list's Identity value.
        /// </summary>
        public void Insert(int index, AFSearchBase searchBase, bool callUpdate)
        {
            if (searchBase == null)
            {
                return;
            }

            if (!MatchesCollectionIdentity(searchBase))
            {
                return;
            }
                
            // For extra safety, set the searchBase's AFBaseSearches value to this collection.
            // This allows searchBases and AFBaseSearches to call each other about various events.
            searchBase.AFBaseSearches = this;

            int presentCount = Count;

            // List.Insert throws when index is outside 0..Count, and this check does not catch it.
            mList.Insert(index, searchBase);

            if (!callUpdate)
            {
                return;
            }

            if (Count <= presentCount)
            {
                return;
            }

            OnUpdated(new AFBaseSearches.UpdatedEventArgs(UpdatedEventType.Inserted, searchBase));
        }

        /// <summary>
        /// Gets or sets an AFSearchBase at the specified index.
        /// If the value or index to replace is invalid, simply ignore setting the value.
        /// </summary>
        /// <param name="index">Index to replace.</param>
        /// <returns>AFSearchBase at the index; null if the index is out of bounds.</returns>
        public AFSearchBase this[int index]
        {
            get
            {
                // A bad index returns null instead of throwing.
                if (index < 0 || index >= mList.Count)
                {
                    return null;
                }

                return mList[index];
            }
            set
            {
                if (value == null)
                {
                    return;
                }
                    
                // The setter checks SearchIdentity directly rather than calling
                // MatchesCollectionIdentity, so a search accepted by Add can be refused here. It
                // also neither sets the back-reference nor acts on an index out of range.
                if (AFIdentity.NoIdentity != ItemIdentity 
                    && ItemIdentity != value.SearchIdentity)
                {
                    return;
                }
                    
                if (index >= 0 && index < mList.Count)
                {
                    AFSearchBase oldSearchBase = mList[index];
                    if (value == oldSearchBase) // Don't replace with the same object
                    {
                        return;
                    }

                    mList[index] = value;

                    // The Replaced event carries the old search, not the new one.
                    OnUpdated(new AFBaseSearches.UpdatedEventArgs(UpdatedEventType.Replaced, oldSearchBase));
                }
            }
        }

        /// <summary>
        /// The non-generic members act on the inner list directly: no identity check, no
        /// back-reference and no Updated event, and any value that is not an AFSearchBase throws.
        /// </summary>
        int System.Collections.IList.Add(object value)
        {
            return ((System.Collections.IList)mList).Add(value);
        }

        [System.Diagnostics.DebuggerStepThrough]
        bool System.Collections.IList.Contains(object value)
        {
            return ((System.Collections.IList)mList).Contains(value);
        }

        [System.Diagnostics.DebuggerStepThrough]
        int System.Collections.IList.IndexOf(object value)
        {
            return ((System.Collections.IList)mList).IndexOf(value);
        }

        void System.Collections.IList.Insert(int index, object value)
        {
            ((System.Collections.IList)mList).Insert(index, value);
        }

        bool System.Collections.IList.IsFixedSize
        {
            [System.Diagnostics.DebuggerStepThrough]
            get
            {
                    return ((System.Collections.IList)mList).IsFixedSize;
            }
        }

        bool System.Collections.IList.IsReadOnly
        {
            [System.Diagnostics.DebuggerStepThrough]
            get
            {
                return ((System.Collections.IList)mList).IsReadOnly;
            }
        }

        void System.Collections.IList.Remove(object value)
        {
            ((System.Collections.IList)mList).Remove(value);
        }

        object System.Collections.IList.this[int index]
        {
            [System.Diagnostics.DebuggerStepThrough]
            get
            {
                return ((System.Collections.IList)mList)[index];
            }
            [System.Diagnostics.DebuggerStepThrough]
            set
            {
                ((System.Collections.IList)mList)[index] = value;
            }
        }

        void System.Collections.ICollection.CopyTo(System.Array array, int index)
        {
            ((System.Collections.ICollection)mList).CopyTo(array, index);
        }

        bool System.Collections.ICollection.IsSynchronized
        {
            [System.Diagnostics.DebuggerStepThrough]
            get
            {
                return ((System.Collections.ICollection)mList).IsSynchronized;
            }
        }

        object System.Collections.ICollection.SyncRoot
        {
            [System.Diagnostics.DebuggerStepThrough]
            get
            {
                return ((System.Collections.ICollection)mList).SyncRoot;
            }
        }

        #region Find methods

        /// <summary>
        /// Finds the first AFSearchBase in this list that has a matching name.
        /// This method compares names which must match exactly.
        /// </summary>
        /// <param name="name">Search name to find (should not be null).</param>
        public AFSearchBase Find(string name)
        {
            return Find(name, false);
        }

        #endregion

        #region Helper Methods [copied from AFObject::IdentityString property]

        /// <summary>
        /// Builds a message naming both the incoming identity and the list's identity.
        /// </summary>
        private string GetMismatch(AFIdentity searchIdentity)
        {
            System.Text.StringBuilder sb = new System.Text.StringBuilder();            
            sb.AppendFormat("Incoming identity '{0}' doesn't match the list's identity '{1}'.", AFHelper.GetIdentityString(searchIdentity), AFHelper.GetIdentityString(ItemIdentity));
            return sb.ToString();
        }

        private bool IsEventFrame(AFSearchBase searchBase)
        {
            if (searchBase == null)
            {
                return false;
            }
                
            if (searchBase.SearchContentsIdentity == AFIdentity.EventFrame)
            {
                return true;
            }

            // An attribute search counts as event frame when it is qualified as one or when its
            // criteria carry event frame criteria; the other identity helpers follow the same
            // pattern for their kinds.
            if (searchBase.SearchContentsIdentity == AFIdentity.Attribute)
            {
                AFAttributeSearch attributeSearch = searchBase as AFAttributeSearch;
                if (attributeSearch == null)
                {
                    return false;
                }

                if (attributeSearch.QualifiedIdentity == AFIdentity.EventFrame)
                {
                    return true;
                }

                AFAttributeCriteria attributeCriteria = attributeSearch.AFAttributeCriteria;

                return (attributeCriteria != null && attributeCriteria.EventFrameCriteria != null);

            }
                
            if (searchBase is AFEventFrameSearch)
            {
                return true;
            }

            return false;
        }

        private bool IsTransfer(AFSearchBase searchBase)
        {
            if (searchBase == null)
            {
                return false;
            }
                
            if (searchBase.SearchContentsIdentity == AFIdentity.Transfer)
            {
                return true;
            }

            if (searchBase.SearchContentsIdentity == AFIdentity.Attribute)
            {
                AFAttributeSearch attributeSearch = searchBase as AFAttributeSearch;
                if (attributeSearch == null)
                {
                    return false;
                }

                if (attributeSearch.QualifiedIdentity == AFIdentity.Transfer)
                {
                    return true;
                }

                AFAttributeCriteria attributeCriteria = attributeSearch.AFAttributeCriteria;

                return (attributeCriteria != null && attributeCriteria.TransferCriteria != null);

            }

            if (searchBase is AFTransferSearch)
            {
                return true;
            }

            return false;
        }

        private bool IsCase(AFSearchBase searchBase)
        {
            if (searchBase == null)
            {
                return false;
            }
                
            if (searchBase.SearchContentsIdentity == AFIdentity.Case)
            {
                return true;
            }

            if (searchBase is AFCaseSearch)
            {
                return true;
            }

            return false;
        }

        private bool IsPIPoint(AFSearchBase searchBase)
        {
            if (searchBase == null)
            {
                return false;
            }

            if (searchBase.SearchContentsIdentity == AFIdentity.PIPoint)
            {
                return true;
            }

            if (searchBase.SearchContentsIdentity == AFIdentity.RTPIPointQueryPlugIn)
            {
                return true;
            }

            if (searchBase is PIPointSearch)
            {
                return true;
            }

            return false;
        }


        private bool IsElement(AFSearchBase searchBase)
        {
            if (searchBase == null)
            {
                return false;
            }
                
            // Configuration items are accepted as elements, both directly and as the qualified
            // identity of an attribute search.
            if (searchBase.SearchContentsIdentity == AFIdentity.Element || searchBase.SearchContentsIdentity == AFIdentity.ConfigurationItem)
            {
                return true;
            }

            if (searchBase.SearchContentsIdentity == AFIdentity.Attribute)
            {
                AFAttributeSearch attributeSearch = searchBase as AFAttributeSearch;
                if (attributeSearch == null)
                {
                    return false;
                }

                if (attributeSearch.QualifiedIdentity == AFIdentity.Element || attributeSearch.QualifiedIdentity == AFIdentity.ConfigurationItem)
                {
                    return true;
                }

                AFAttributeCriteria attributeCriteria = attributeSearch.AFAttributeCriteria;

                return (attributeCriteria != null && attributeCriteria.ElementCriteria != null);

            }

            return false;
        }

        /// <summary>
        /// Decides whether a search may join the list. NoIdentity accepts everything; otherwise an
        /// exact match of SearchContentsIdentity wins, then the per-kind helper for the list's
        /// identity, and any other list identity rejects the search.
        /// </summary>
        private bool MatchesCollectionIdentity(AFSearchBase searchBase)
        {
            if (searchBase == null)
            {
                return false;
            }
                
            if (AFIdentity.NoIdentity == ItemIdentity)
            {
                return true;
            }
                
            // A search whose SearchContentsIdentity is NoIdentity never matches here and must pass
            // one of the kind helpers below.
            if (AFIdentity.NoIdentity != searchBase.SearchContentsIdentity 
                && searchBase.SearchContentsIdentity == ItemIdentity)
            {
                return true;
            }

            switch (ItemIdentity)
            {
                case AFIdentity.EventFrame:
                    return IsEventFrame(searchBase); 
                        
                case AFIdentity.Transfer:
                    return IsTransfer(searchBase); 

                case AFIdentity.Element:
                    return IsElement(searchBase); 

                case AFIdentity.Case:
                    return IsCase(searchBase);
            case AFIdentity.PIPoint:
            case AFIdentity.RTPIPointQueryPlugIn:
                return IsPIPoint(searchBase);

            default:
                    return false;
            } // switch
        }

        #endregion

        #region Event Handlers

        /// <summary>
        /// Event Updated.
        /// </summary>
        [System.ComponentModel.Description("Event Handler for changed event (a property changed).")]
        [System.ComponentModel.Category("AF")]
        public event UpdatedEventHandler Updated;

        /// <summary>
        /// Method called when the Updated event needs to be fired.
        /// </summary>
        /// <param name="e">The event to fire.</param>
        protected virtual void OnUpdated(AFBaseSearches.UpdatedEventArgs e)
        {
            // Exceptions thrown by handlers are swallowed, so one failing subscriber hides the
            // error and stops later subscribers in the same invocation list from running.
            try
            {
                if (Updated != null)
                {
                    Updated(this, e);
                }
            }
            catch(Exception)
            {
            }
        }

        /// <summary>
        /// Type of updated event.
        /// </summary>
        public enum UpdatedEventType
        {
            /// <summary>
            /// The explicit values allow these numbers to be stored or compared; reordering the
            /// members without keeping the numbers changes their meaning.
            /// </summary>
            Add = 0,
            /// <summary>
            /// A search was saved into the collection; the same notice as <see cref="Add"/>
            /// (the list views show the saved search as a new row).
            /// </summary>
            Saved = Add,
            Cleared = 1,
            Inserted = 2,
            PropertyChange = 3,
            Removed = 4,
            Replaced = 5,
        }

        /// <summary>
        /// UpdatedEvent arg.
        /// </summary>
        public class UpdatedEventArgs : EventArgs
        {
            private AFBaseSearches.UpdatedEventType mChangedEventType;
            private AFSearchBase mSearchBase;

            /// <summary>
            /// Constructor.
            /// </summary>
            /// <param name="updatedEventType">Type of event.</param>
            /// <param name="searchBase">AFSearchBase which triggered the event.</param>
            public UpdatedEventArgs(AFBaseSearches.UpdatedEventType updatedEventType, AFSearchBase searchBase)
            {
                mChangedEventType = updatedEventType;
                mSearchBase = searchBase;
            }

            /// <summary>
            /// Type of event.
            /// </summary>
            public UpdatedEventType UpdatedEventType
            {
                get
                {
                    return mChangedEventType;
                }
            }

            /// <summary>
            /// AFSearchBase which triggered the event.
            /// </summary>
            public AFSearchBase SearchBase
            {
                get
                {
                    return mSearchBase;
                }
            }
        }

        /// <summary>
        /// Delegate method for the <seealso cref="AFBaseSearches.Updated"/> event.
        /// </summary>
        public delegate void UpdatedEventHandler(object sender, AFBaseSearches.UpdatedEventArgs e);

        #endregion
    }
}
