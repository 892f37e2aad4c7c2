using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;

using OSIsoft.AF.Service;

namespace OSIsoft.AF.Support
{
    /// <summary>
    /// Represents a PathHeader collection of PathHeader items that can be individually accessed by key.
    /// </summary>
    internal class AFKeyedPathHeaderCollection : KeyedCollection<string, IdcPathHeader>
    {
        #region Construction

        /// <summary>
        /// Keys compare case-insensitively, matching the path dictionary in the bulk loader; the
        /// lookup dictionary is built once ten items are held.
        /// </summary>
        internal AFKeyedPathHeaderCollection() :
            base(StringComparer.OrdinalIgnoreCase, 10)
        { }

        internal AFKeyedPathHeaderCollection(
            IEnumerable<IdcPathHeader> items) : this()
        {
            // The first header for a key wins and later duplicates are skipped, since the base Add
            // would throw on a repeated key.
            foreach (IdcPathHeader item in items)
            {
                string key = GetKeyForItem(item);
                if (!Contains(key))
                {
                    Add(item);
                }
            }
        }
        #endregion

        #region Methods

        /// <summary>
        /// Unlike the constructor this does not skip duplicates, so a repeated path throws.
        /// </summary>
        public void AddRange(IEnumerable<IdcPathHeader> items)
        {
            if (items != null)
            {
                foreach (IdcPathHeader item in items)
                {
                    Add(item);
                }
            }
        }

        /// <summary>
        /// Gets the value associated with the specified key as efficiently as possible. If the key is not found, a null reference is returned.
        /// </summary>
        /// <param name="key">The key of the value to get.</param>
        /// <param name="value">When the method returns, contains the value associated with the specified key.</param>
        /// <returns>Returns true if the key is found; otherwise, false.</returns>
        public bool TryGetValue(string key, out IdcPathHeader value)
        {
            // Below the threshold of ten items the base has no dictionary, so lookup falls back to
            // a linear search.
            if (Dictionary != null)
            {
                return Dictionary.TryGetValue(key, out value);
            }

            if (Contains(key))
            {
                value = this[key];
                return true;
            }

            value = null;
            return false;
        }
        #endregion

        #region Base Class Overrides

        protected override string GetKeyForItem(IdcPathHeader item)
        {
            // Null headers map to an empty key, so only one of them can be held.
            if (item == null)
            {
                return string.Empty;
            }
            return item.Path;
        }
        #endregion

    }
}
