using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Diagnostics;

using OSIsoft.AF.Asset;
using OSIsoft.AF.Search;


namespace OSIsoft.AF.Support
{
    /// <summary>
    /// Holds the queued objects of one database, or of the system when the database is null.
    /// </summary>
    [DebuggerDisplay("{ToString()}")]
    internal class AFProcessChangesListItem
    {
        #region Construction
        private AFProcessChangesList ChangesList
        {
            get;
            set;
        }

        public AFDatabase Database
        {
            get;
            private set;
        }

        /// <summary>
        /// Keyed by object ID, so each object is held at most once.
        /// </summary>
        public AFOrderedDictionary ItemList
        {
            get;
            private set;
        }

        /// <summary>
        /// Track elements w/ templates to know "elements with modified attributes" in SetRemoteItemTemplateDirty so that the client can explicitly call AppendOrUpdate for UpdateChangedItem/GetAllDirtyItemsToProcess.
        /// This is to get around potential Object.AutoExcludedReferencedObjects issue.
        /// </summary>
        public HashSet<Guid> ElementsWithAutoCreatedObjects
        {
            get;
            private set;
        }

        public AFProcessChangesListItem(AFProcessChangesList changesList, AFDatabase database)
        {
            ChangesList = changesList;
            Database = database;

            ItemList = new AFOrderedDictionary();

            if (Database != null)
            {
                // Check-out info is loaded up front because AddReference checks it for each object
                // it queues.
                Database.LoadCheckOutInfo();
            }
        }

        #endregion

        #region AFProcessChangesList Methods

        public int Count
        {
            get
            {
                return ItemList.Count;
            }
        }

        public bool Add(AFObject item, bool addReferencedObjects, bool force)
        {
            bool changed = false;
            if (!ItemList.Contains(item))
            {
                changed = true;
                // New objects go to the front, so objects queued later, including those added
                // below as referenced objects, sit ahead of the ones that pulled them in.
                ItemList.Insert(0, item);

                if (addReferencedObjects)
                {
                    if (force || !(item.IsDeleted)) // Object will return immediately if IsDeleted is true.
                    {
                        // This may re-enter the owning list and add more objects, possibly to
                        // other databases.
                        item.RemoteAddReferencedObjects(ChangesList);
                    }
                }
            }
            return changed;
        }

        /// <summary>
        /// Manually Add <see cref="OSIsoft.AF.Asset.AFElement"/> will allow For AppendReferencedObjects, to AppendOrUpdate the objects (e.g. Attribute Templates...etc.) referenced by the elements.
        /// </summary>
        /// <param name="item">Element with templates to be added.</param>
        /// <returns></returns>
        public bool AddElementWithAutoCreatedObjects(AFElement item)
        {
            // Created lazily, so it stays null for databases that hold no such elements.
            if (ElementsWithAutoCreatedObjects == null)
            {
                ElementsWithAutoCreatedObjects = new HashSet<Guid>();
            }
            return ElementsWithAutoCreatedObjects.Add(item.ID);
        }

        public bool Remove(AFObject item)
        {
            return ItemList.Contains(item) && ItemList.Remove(item);
        }

        /// <summary>
        /// internal class returned by AFProcessChangesList
        /// </summary>
        internal class AFOrderedDictionary : KeyedCollection<Guid, AFObject>
        {
            /// <summary>
            /// A null comparer uses the default Guid equality; the lookup dictionary is built once
            /// ten items are held.
            /// </summary>
            internal AFOrderedDictionary() : base(null, 10) { }

            /// <summary>
            /// Gets the value associated with the specified key as efficiently as possible. If the key is not found, a null reference is returned.
            /// </summary>
            /// <param name="key">The key of the value to get.</param>
            /// <param name="value">When the method returns, contains the value associated with the specified key.</param>
            /// <returns>Returns true if the key is found; otherwise, false.</returns>
            public bool TryGetValue(Guid key, out AFObject value)
            {
                if (Dictionary != null)
                {
                    return Dictionary.TryGetValue(key, out value);
                }
                else if (Contains(key))
                {
                    value = this[key];
                    return true;
                }
                else
                {
                    value = null;
                    return false;
                }
            }

            protected override Guid GetKeyForItem(AFObject item)
            {
                return item.ID;
            }
        }
        #endregion

        public override string ToString()
        {
            return AFSupport.FormatString("AFProcessChangesList: Count={0}", Count);
        }
    }
}
