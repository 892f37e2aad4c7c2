/*
 * Holds an object name in a small value type, carries the system, database and parent collection
 * an object belongs to, and provides a list of AF objects that reports its changes to an owning
 * object. AFName either keeps a name as given or first passes it through AFObject.ValidateNewName,
 * and a default instance reads back as an empty string. Every AFList mutation runs in the same
 * order: reject the call if the list is read-only, reject null or deleted items, let the owner
 * prepare events and check itself out, change the inner list, then raise events in a finally
 * block. Load mode and unload skip the read-only check and the owner step, so bulk loading can
 * fill a list that callers cannot change.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Diagnostics;
using System.Linq;
using System.Xml.Serialization;
using OSIsoft.AF.Support;
using OSIsoft.AF.Diagnostics;
using OSIsoft.AF.Asset;

namespace OSIsoft.AF
{
    /// <summary>
    /// A default(AFName) has a null _name, which Name reports as an empty string.
    /// </summary>
    internal struct AFName
    {
        readonly string _name;

        /// <summary>
        /// Constructs an AFName that has name validation
        /// </summary>
        /// <param name="obj">AF Object that's being created with this name</param>
        /// <param name="name">AF Object's name</param>
        /// <returns>New AFName</returns>
        public static AFName CreateWithValidation<T>(T obj, string name) where T : AFObject, IAFNamedObject
        {
            // The stored name is whatever ValidateNewName returns, so it may differ from the name
            // passed in.
            return new AFName(AFObject.ValidateNewName(obj, name));
        }

        /// <summary>
        /// Constructs an AFName that takes in a parameter for skipping name validation
        /// </summary>
        public static AFName Create<T>(T obj, string name, bool skipNameValidation) where T : 
        AFObject, IAFNamedObject
        {
            // When validation is skipped, the name is stored exactly as given, with no trimming or
            // checking.
            if (skipNameValidation)
            {
                return new AFName(name);
            }
            else
            {
                return new AFName(AFObject.ValidateNewName(obj, name));
            }
        }

        /// <summary>
        /// Constructs an AFName that has no name validation. Useful for Cloning
        /// </summary>
        /// <returns>New AFName</returns>
        public static AFName Create(string name)
        {
            return new AFName(name);
        }

        AFName(string name)
        {
            _name = name;
        }

        public static AFName Empty { get; } = new AFName(string.Empty);

        /// <summary>
        /// Holds the one-character name "*". The security-mapping code in this document also
        /// appends this character to generated names before expanding them.
        /// </summary>
        public static AFName GenerateUniqueName { get; } = new AFName("*");

        public string Name
        {
            get
            {
                // The null fallback covers default-constructed instances, whose constructor never
                // ran.
                return _name ?? string.Empty;
            }
        }
    }

    internal sealed class AFObjectContext : IAFObjectContext
    {
        /// <summary>
        /// Gets the PI PISystem containing the database.
        /// </summary>
        public PISystem PISystem { get; }

        /// <summary>
        /// Gets the AF database containing the object.
        /// </summary>
        public AFDatabase Database { get; }

        /// <summary>
        /// Gets the AF parent collection containing the object.
        /// </summary>
        public AFCollection ParentCollection { get; }

        public AFObjectContext(PISystem piSystem, AFDatabase database, AFCollection parentCollection)
        {
            PISystem = piSystem;
            Database = database;
            ParentCollection = parentCollection;
        }
    }

    internal sealed class AFDatabaseObjectContext : IAFObjectContext
    {
        /// <summary>
        /// Gets the PI PISystem containing the database.
        /// </summary>
        public PISystem PISystem { get; }

        /// <summary>
        /// Gets the AF database containing the object.
        /// </summary>
        public AFDatabase Database { get; }

        /// <summary>
        /// Gets the AF parent collection containing the object.
        /// </summary>
        public AFCollection ParentCollection { get; }

        /// <summary>
        /// The system is read from the database through a null-conditional access, so a null
        /// database gives a null PISystem instead of throwing.
        /// </summary>
        public AFDatabaseObjectContext(AFDatabase database, AFCollection parentCollection)
        {
            PISystem = database?.PISystem;
            Database = database;
            ParentCollection = parentCollection;
        }
    }

    /// <summary>
    /// Represents a quick list object. 
    /// Internal use for AF Objects.
    /// </summary>
    [DebuggerDisplay("Count = {Count}")]
    /// <exclude />
    /// <excludeSdk />
    internal class AFList<T> : IList<T> where T : AFObject
    {
        #region Non-Public Members

        /// <summary>
        /// Every IList member forwards to this list, so its order and duplicates are kept exactly
        /// as added.
        /// </summary>
        private List<T> _innerList = new List<T>();

        internal AFList()
        {
        }

        /// <summary>
        /// Owner is set only here. A list built with the parameterless constructor has no owner, so
        /// its changes raise no events and check nothing out.
        /// </summary>
        internal AFList(AFObject owner)
        {
            AFObject.CheckNullOrDeleted("owner", owner);
            Owner = owner;
        }

        /// <summary>
        /// Gets the owner of this collection.
        /// </summary>
        public AFObject Owner
        {
            get;
            private set;
        }

        #endregion

        #region IList<T> Members

        /// <inheritdoc/>
        public T this[int index]
        {
            get { return _innerList[index]; }
            set
            {
                CheckReadOnly();
                AFObject.CheckNullOrDeleted("value", value);

                // If the slot already compares equal to the new value, nothing happens: no
                // checkout and no events.
                if (_innerList[index] != value)
                {
                    bool raiseEventItems = false;
                    try
                    {
                        // The owner step runs before the change. If it throws, the list is
                        // unchanged and the finally block still runs with the flag false.
                        raiseEventItems = InitEventsAndCheckOut();

                        _innerList[index] = value;
                    }
                    finally
                    {
                        //Raise Event
                        RaiseEventItems(raiseEventItems);
                    }
                }
            }
        }

        /// <inheritdoc/>
        public void Add(T item)
        {
            AddItem(item, AFCollectionMode.None);
        }

        internal void AddItem(T item, AFCollectionMode mode)
        {
            // In load mode a read-only list still accepts the item, but the null-or-deleted check
            // below still applies. For example, AddItem(x, load mode) succeeds on a list whose
            // IsReadOnly is true.
            if (!AFCollection.IsInLoadMode((int)mode))
                CheckReadOnly();

            AFObject.CheckNullOrDeleted("item", item);

            bool raiseEventItems = false;
            try
            {
                // The cast to object makes this a reference null check that ignores any equality
                // operator AFObject defines. Load mode also skips the owner step, so loading
                // neither checks the owner out nor raises events.
                if ((object)Owner != null && !AFCollection.IsInLoadMode((int)mode))
                    raiseEventItems = InitEventsAndCheckOut();

                _innerList.Add(item);
            }
            finally
            {
                //Raise Event
                RaiseEventItems(raiseEventItems);
            }
        }

        /// <inheritdoc/>
        public void Clear()
        {
            ClearItems(false);
        }

        /// <summary>
        /// During unload, the read-only check and the owner step are both skipped. An empty list
        /// returns early in every case, so clearing it never checks out the owner or raises events.
        /// </summary>
        internal void ClearItems(bool inUnload)
        {
            if (!inUnload)
                CheckReadOnly();

            if (_innerList.Count > 0)
            {
                bool raiseEventItems = false;
                try
                {
                    if (!inUnload)
                        raiseEventItems = InitEventsAndCheckOut();

                    _innerList.Clear();
                }
                finally
                {
                    //Raise Event
                    RaiseEventItems(raiseEventItems);
                }
            }
        }

        /// <inheritdoc/>
        public bool Contains(T item)
        {
            return _innerList.Contains(item);
        }

        /// <inheritdoc/>
        public void CopyTo(T[] array, int arrayIndex)
        {
            _innerList.CopyTo(array, arrayIndex);
        }

        /// <inheritdoc/>
        public IEnumerator<T> GetEnumerator()
        {
            return _innerList.GetEnumerator();
        }

        /// <inheritdoc/>
        public int IndexOf(T item)
        {
            return _innerList.IndexOf(item);
        }

        /// <inheritdoc/>
        public void Insert(int index, T item)
        {
            InsertItem(index, item, AFCollectionMode.None);
        }

        internal void InsertItem(int index, T item, AFCollectionMode mode)
        {
            if (!AFCollection.IsInLoadMode((int)mode))
                CheckReadOnly();

            AFObject.CheckNullOrDeleted("item", item);

            bool raiseEventItems = false;
            try
            {
                if ((object)Owner != null && !AFCollection.IsInLoadMode((int)mode))
                    raiseEventItems = InitEventsAndCheckOut();

                _innerList.Insert(index, item);
            }
            finally
            {
                //Raise Event
                RaiseEventItems(raiseEventItems);
            }
        }

        /// <inheritdoc/>
        public bool Remove(T item)
        {
            // Remove checks out the owner even when the item is not in the list. In that case it
            // returns false, and events are still raised with whatever flag InitEventItems gave.
            CheckReadOnly();

            bool raiseEventItems = false;

            try
            {
                raiseEventItems = InitEventsAndCheckOut();

                return _innerList.Remove(item);
            }
            finally
            {
                //Raise Event
                RaiseEventItems(raiseEventItems);
            }
        }

        /// <inheritdoc/>
        public void RemoveAt(int index)
        {
            CheckReadOnly();

            bool raiseEventItems = false;

            try
            {
                raiseEventItems = InitEventsAndCheckOut();

                _innerList.RemoveAt(index);
            }
            finally
            {
                //Raise Event
                RaiseEventItems(raiseEventItems);
            }
        }

        /// <inheritdoc/>
        public int Count
        {
            get { return _innerList.Count; }
        }

        /// <inheritdoc/>
        public bool IsReadOnly
        {
            // The default is false. Only code inside the assembly can lock the list.
            get;
            internal set;
        }

        #endregion

        #region IEnumerable Members

        /// <inheritdoc/>
        IEnumerator IEnumerable.GetEnumerator()
        {
            return GetEnumerator();
        }

        #endregion

        /// <summary>
        /// Returns the owner's event flag, which callers must pass to RaiseEventItems once the
        /// change is done so the prepared events get raised.
        /// </summary>
        internal bool InitEventsAndCheckOut()
        {
            bool raiseEventItems = false;
            if ((object)Owner != null)
            {
                raiseEventItems = Owner.InitEventItems();
                // The result of AutoCheckOut is discarded; only its effect on the owner matters
                // here.
                var _ = Owner.AutoCheckOut(null, false, true, true, true);
            }

            return raiseEventItems;
        }

        internal void RaiseEventItems(bool raiseEventItems)
        {
            // With no owner, this does nothing.
            Owner?.RaiseEventItems(raiseEventItems);
        }

        internal void CheckReadOnly()
        {
            if (IsReadOnly)
                throw (new InvalidOperationException(Properties.Resources.ERR_COLLECTION_READONLY));
        }

        /// <inheritdoc/>
        public void Sort()
        {
            CheckReadOnly();
            // Sorting reorders the items without the owner step or events. The default comparer
            // needs T to be comparable, or List.Sort throws InvalidOperationException.
            _innerList.Sort();
        }

        /// <inheritdoc/>
        public void Sort(IComparer comparer)
        {
            CheckReadOnly();
            // A comparer that does not implement IComparer<T> becomes null here, and List.Sort
            // then falls back to the default comparer.
            _innerList.Sort(comparer as IComparer<T>);
        }

        /// <inheritdoc/>
        public void Sort(int index, int count, IComparer comparer)
        {
            CheckReadOnly();
            // Only the range from index to index plus count minus one is reordered. The same
            // comparer fallback as the overload above applies.
            _innerList.Sort(index, count, comparer as IComparer<T>);
        }
    }
}
