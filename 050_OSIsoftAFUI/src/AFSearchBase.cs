using OSIsoft.AF.UI.Properties;
using OSIsoft.AF.UI.Search;
using System;
using System.ComponentModel;
using System.Diagnostics;
using System.Runtime.CompilerServices;
using System.Security.Permissions;
using System.Windows.Forms;

namespace OSIsoft.AF.UI
{
	/// <summary>
	///     Search object abstract base
	/// </summary>
	public abstract class AFSearchBase : ICloneable
	{
		#region Attribute Variables

		/// <summary>
		///     Search Result
		/// </summary>
		protected IAFList mSearchResults;
		/// <summary>
		///     PI AF Database
		/// </summary>
		protected AFDatabase mDatabase;
		/// <summary>
		///     Identity of the search results of the object?
		/// </summary>
		protected AFIdentity mSearchContentsIdentity;
		/// <summary>
		///     Criteria for the search
		/// </summary>
		protected AFBaseSearchCriteria mBaseSearchCriteria;
		/// <summary>
		///     Indicates this is special internal use search.
		/// </summary>
		protected bool mSpecialInternalUse;

        private AFBaseSearches mAFBaseSearches;

		private bool mUseNameForText;

		/// <summary>
		///     Qualified identity that lead us to this selection.
		/// </summary>
		protected AFIdentity mQualifiedIdentity;

		/// <summary>
		///     Indicates whether the search has been done.
		/// </summary>
		protected bool mSearchExecuted;

        /// <summary>
        /// Name of the search
        /// </summary>
        protected string mName = string.Empty;

        /// <summary>
        /// Text in the search
        /// </summary>
        protected string mText = string.Empty;
        #endregion

        #region Constructors

        /// <summary>
        ///     Constructor.
        /// </summary>
        public AFSearchBase(AFDatabase database)
        {
            Database = database;
        }

		/// <summary>
		///     Constructor.
		/// </summary>
		public AFSearchBase(AFDatabase database, bool useNameForText)
		{
			Database = database;
			UseNameForText = useNameForText;
		}

		/// <summary>
		///     Constructor. 
		/// </summary>
		/// <param name="baseSearchCriteria">
		///     Criteria used to create a search.
		/// </param>
		public AFSearchBase(AFBaseSearchCriteria baseSearchCriteria)
        {
            BaseSearchCriteria = baseSearchCriteria;
            if (BaseSearchCriteria != null)
            {
                Database = BaseSearchCriteria.Database;
            }
        }

		/// <summary>
		///     Constructor. 
		/// </summary>
		/// <param name="baseSearchCriteria">
		///     Criteria used to create a search.
		/// </param>
		public AFSearchBase(AFBaseSearchCriteria baseSearchCriteria, bool useNameForText)
		{
			BaseSearchCriteria = baseSearchCriteria;
			if (BaseSearchCriteria != null)
			{
				Database = BaseSearchCriteria.Database;
			}
			UseNameForText = useNameForText;
		}

        #endregion

        #region Search Execution

        /// <summary>
        /// If a search criteria is present, the search page will be reset to the first page.
        /// </summary>
        public void ResetSearch()
        {
            if (BaseSearchCriteria != null)
            {
                BaseSearchCriteria.StartingIndex = 0;
                if (BaseSearchCriteria != null)
                {
                    BaseSearchCriteria.ResetSearch();
                }
            }
        }

		/// <summary>
		/// Returns true if we want to init our search result list based on the search.
		/// </summary>
		/// <param name="list">The list to check.</param>
		/// <returns>True if we need to initialize the search result list, false otherwise.</returns>
		protected bool InitialList(IAFList list)
		{
			bool initList = false;

			// Should never be null, but just in case, if null we are initializing for the first time
			if (list == null)
			{
				initList = true;
			}
			else if (list.Count <= 0 && list.Database == null && Database != null)
			{
				// For a searchbase using a collection, we might have only initialized the collection helper and left our list null
				// We test list.Database here instead of this.Database because:
				// Some non-RelatedListHelper AFSearchBase derivatives create an empty list with Database filled in (AFUserSearch
				// and AFAnalysisSearch).  So we check for an empty list with a database in it - in which case we need to initialize
				// the list.
				initList = true;
			}

			return initList;
		}

		#endregion

		#region ICloneable Members

		/// <summary>
		///     See <see cref="ICloneable"/>
		/// </summary>
		object ICloneable.Clone()
		{
			return Clone();
		}

		/// <summary>
		/// Indicates whether this is for special internal use.
		/// Special internal use invokes DoSpecialInternalUseAction and completely skips the rest of the search.
		/// </summary>
		internal virtual bool SpecialInternalUse
		{
			get
			{
				return mSpecialInternalUse;
			}

			set
			{
				mSpecialInternalUse = value;
			}
		}

		internal static bool IsSpecialInternalUse(object inObj)
		{
			return IsSpecialInternalUse(inObj as AFSearchBase);
		}

		internal static bool IsSpecialInternalUse(AFSearchBase searchBase)
		{
			bool specialInternalUse = false;

			if (searchBase != null)
			{
				specialInternalUse = searchBase.SpecialInternalUse;
			}

			return specialInternalUse;
		}

		/// <summary>
		/// Does whatever special action needed internally by this search object.
		/// </summary>
		internal virtual void DoSpecialInternalUseAction()
		{
			// do nothing in base - derivatives can do something
		}

		/// <summary>
		/// Remove any objects in the list that are deleted (by someone else)
		/// </summary>
		protected virtual void RemoveDeletedObjects()
		{
			// just remove any deleted objects from the search results
			if (SearchResults != null && SearchResults.Count > 0)
			{
				// we know any object we delete here will not cause the list to re-sort as we only do this on sort by index lists and the newest
				// objects always show up at the end of the list

				// build List by going backwards through the list and then delete them, because if we delete them while going forwards we will mess up our indexes
				System.Collections.Generic.List<int> deletedIndexList = new System.Collections.Generic.List<int>();
				for (int x = SearchResults.Count - 1; x >= 0; x--)
				{
					if (AFHelper.IsDeleted(SearchResults[x]))
					{
						deletedIndexList.Add(x);
					}
				}

				if (deletedIndexList != null && deletedIndexList.Count > 0)
				{
					if (deletedIndexList.Count == SearchResults.Count)
					{
						// deleted everything
						SearchResults.Clear();
					}
					else
					{
						// go through the index list and delete from this list at those indexes
						foreach (int deletedIndex in deletedIndexList)
						{
							if (deletedIndex >= 0 && deletedIndex < SearchResults.Count)
							{
								SearchResults.RemoveAt(deletedIndex);
							}
						}
					}
				}
			}
		}

		#endregion

		#region Parent Collection

		/// <summary>
		///     Get/Set Parent Collection link
		/// </summary>
		internal AFBaseSearches AFBaseSearches
        {
            get
            {
                return mAFBaseSearches;
            }
            set
            {
                mAFBaseSearches = value;
            }
        }

        #endregion

        #region Paging

        /// <summary>
        ///     UpdatePage
        /// </summary>
        public IAFList UpdatePage(IWin32Window window, string activeLink, out int startingIndex)
        {
            startingIndex = 0;
            IAFList results = null;

            if (BaseSearchCriteria == null)
            {
                return results;
            }

            results = BaseSearchCriteria.UpdatePage(window, activeLink, out startingIndex);

            return results;
        }

		/// <summary>
		///     Get/Set ForceShowOfNext
		/// </summary>
		public virtual bool ForceShowOfNext
		{
			get
			{
				return BaseSearchCriteria != null ? BaseSearchCriteria.ForceShowOfNext : false;
			}
		}

		/// <summary>
		///     Is page active?
		/// </summary>
		public bool Paged()
        {
            if(BaseSearchCriteria == null || SpecialInternalUse)
            {
                return false;
            }
            return BaseSearchCriteria.Paged();
        }

        #endregion

        #region Misc Functions

        /// <summary>
        ///     Text to be displayed for user.
        /// </summary>
        public override string ToString()
        {
            if (!string.IsNullOrEmpty(Text))
			    return Text;

            return base.ToString();
        }

        /// <summary>
        ///     Clone Me!
        /// </summary>
        public AFSearchBase Clone()
        {
            return MemberwiseClone() as AFSearchBase;
        }
		#endregion


		#region Properties

		/// <summary>
		///     Pi System of the database
		/// </summary>
		public PISystem PISystem
        {
            get
            {
				return Database != null ? Database.PISystem : null;
            }
        }

        /// <summary>
        ///     List of search results
        /// </summary>
        public virtual IAFList SearchResults
        {
            get
            {
                return mSearchResults;
            }
            set
            {
                mSearchResults = value;
            }
        }

		/// <summary>
		///  Indicates whether this search uses its Text as its Name (default false).
		/// </summary>
		public bool UseNameForText
		{
			get
			{
				return mUseNameForText;
			}
			set
			{
				mUseNameForText = value;
			}
		}

        /// <summary>
        ///     Get/Set the Text for the search
        /// </summary>
        [Localizable(true)]
        public string Text
        {
            get
            {
                return UseNameForText ? Name : mText;
            }
            set
            {
                if (UseNameForText)
                {
                    Name = value;
                }
                else
                {
                    mText = value ?? string.Empty;
                    OnChanged(new ChangedEventArgs(ChangedEventType.PropertyChange));
                }
            }
        }


        /// <summary>
        ///     PI AF Database
        /// </summary>
        public virtual AFDatabase Database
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

        /// <summary>
        ///     Identity of the search results of the object?
        /// </summary>
        public AFIdentity SearchContentsIdentity
        {
            get
            {
                if (mSearchContentsIdentity == 0 && SearchResults != null)
                {
                    return SearchResults.ItemIdentity;
                }
                return mSearchContentsIdentity;
            }
        }

        /// <summary>
        /// Get/Set the qualified identity from name that lead us to this selection.
        /// </summary>
        public AFIdentity QualifiedIdentity
        { 
            get
            {
                return mQualifiedIdentity;
            }
            set
            {
                mQualifiedIdentity = value;
            }
        }

        /// <summary>
        /// Gets the type of search criteria (which derives from AFBaseSearchCriteria) for 
        /// this AFSearchBase.  Is overridden by derives from AFSearchBase that override 
        /// SearchCriteria. 
        /// </summary>
        public abstract AFIdentity SearchIdentity { get; }

        #endregion
        #region Search Results

        #region Events

        /// <summary>
		///     Event Handler for when the search results list has changed.
		/// </summary>
		[Category("AF"), Description("Event Handler for when the search results list has changed.")]
        public event ListChangedEventHandler ListChanged;

        /// <summary>
        ///     ListChanged Delegate
        /// </summary>
        public delegate void ListChangedEventHandler(object sender, ListChangedEventArgs e);

        /// <summary>
        ///     OnListChanged calls delegates for the ListChanged Event.
        /// </summary>
        protected virtual void OnListChanged(ListChangedEventArgs e)
        {
			try
			{
				ListChanged?.Invoke(this, e);
			}
			catch (Exception)
			{
#if DEBUG
				// Set break point to stop at events
				Debug.WriteLine("Error: exception in OnListChanged.");
#endif
			}
		}

		/// <summary>
		/// Issues the ListChanged event.
		/// </summary>
		/// <param name="listObject">The item that changed.</param>
        /// <param name="added">Was the item added or removed?</param>
        public void IssueListChanged(object listObject, bool added)
        {
            OnListChanged(new ListChangedEventArgs(listObject, added));
        }


        #region SearchUpdated (Event Results Changed)

        /// <summary>
        ///     Event Handler for search updated event (a search has modified the search results).
        /// </summary>
        [Category("AF"), Description("Event Handler for search updated event (a search has modified the search results).")]
        public event SearchUpdatedEventHandler SearchUpdated;

        /// <summary>
        ///     SearchUpdated Delegate
        /// </summary>
        public delegate void SearchUpdatedEventHandler(object sender, SearchUpdatedEventArgs e);

        /// <summary>
        ///     OnSearchUpdated calls delegates for SearchUpdated Event
        /// </summary>
        protected virtual void OnSearchUpdated(SearchUpdatedEventArgs e)
        {
            try
            {
                SearchUpdated?.Invoke(this, e);
            }
            catch (Exception)
            {
#if DEBUG
                // Set break point to stop at events
                Debug.WriteLine("Error: exception in OnSearchUpdated.");
#endif
            }
		}
		#endregion

		#region ChangedEventArgs (Properties, Child Added, etc...)

		/// <summary>
		///     Event Handler for changed event (a property changed).
		/// </summary>
		[Category("AF"), Description("Event Handler for changed event (a property changed).")]
        public event ChangedEventHandler Changed;

		/// <summary>
		///     ChangedEventType
		/// </summary>
		public enum ChangedEventType
		{
			/// <summary>
			///     Undetermined change
			/// </summary>
			Unknown = 0,

			/// <summary>
			///     We changed a property
			/// </summary>
			PropertyChange,

			/// <summary>
			///     We deleted the element
			/// </summary>
			Delete,

			/// <summary>
			///     We persisted something
			/// </summary>
			Persisted,

			/// <summary>
			///     We added a child element
			/// </summary>
			ChildAdded
        }

        /// <summary>
        ///     ChangedEventHandler Delegate
        /// </summary>
        public delegate void ChangedEventHandler(object sender, ChangedEventArgs e);

        /// <summary>
        /// OnChanged event invocation
        /// </summary>
        protected virtual void OnChanged(ChangedEventArgs e)
        {
			try
			{
				Changed?.Invoke(this, e);
			}
			catch (Exception)
			{
#if DEBUG
				// Set break point to stop at events
				Debug.WriteLine("Error: exception in OnChanged.");
#endif
			}
		}

        /// <summary>
        /// Issues the change event - specifically the ChildAdded event.
        /// </summary>
        public void IssueChildAdded(object child)
        {
            OnChanged(new ChangedEventArgs(child));
        }

        /// <summary>
        /// Changed event args.
        /// </summary>
        public class ChangedEventArgs : EventArgs
        {
            private ChangedEventType mChangedEventType = ChangedEventType.PropertyChange;
            private object mAddedChild;

            /// <summary>
            /// Constructor.
            /// </summary>
            public ChangedEventArgs(ChangedEventType changedEventType)
            {
                ChangedEventType = changedEventType;
            }

            /// <summary>
            /// Constructor.
            /// </summary>
            public ChangedEventArgs(object addedChild)
            {
                ChangedEventType = ChangedEventType.ChildAdded;
                AddedChild = addedChild;
            }

            /// <summary>
            /// Indicates the type of changed event.
            /// </summary>
            public ChangedEventType ChangedEventType
            {
                get
                {
                    return mChangedEventType;
                }
                set
                {
                    mChangedEventType = value;
                }
            }

            /// <summary>
            /// When ChangedEventType is ChildAdded, this indicates which child was added.
            /// </summary>
            public object AddedChild
            {
                get
                {
                    return mAddedChild;
                }
                set
                {
                    mAddedChild = value;
                }
            }
        }
		#endregion

		#region ListChangedEventArgs

		/// <summary>
		/// Event handler for when the list has changed.
		/// </summary>
		public class ListChangedEventArgs : EventArgs
        {
            private bool mAdded;
            private object mListObject;

            /// <summary>
            /// Constructor
            /// </summary>
            public ListChangedEventArgs(object listObject, bool added)
            {
                mListObject = listObject;
                mAdded = added;
            }

            /// <summary>
            ///  True if we we added, False if removed from list.
            /// </summary>
            public bool Added
            {
                get
                {
                    return mAdded;
                }
            }

            /// <summary>
            /// The object that was added or removed from the list.
            /// </summary>
            public object ListObject
            {
                get
                {
                    return mListObject;
                }
            }
        }
        #endregion

        /// <summary>
        /// Adds an object to the search results if it should be added.
        /// </summary>
        /// <param name="afObject">The object to possibly add to the search.</param>
        /// <returns>True if the object was added, false if not.</returns>
        public abstract bool AddToSearchResults(object afobject);

        /// <summary>
        /// Adds an object to the search results if it should be added.
        /// </summary>
        /// <param name="afObject">The object to possibly add to the search.</param>
        /// <param name="callListChanged">Whether to call ListChanged - so that classes that 
        /// derive from AFSearchBase can do extra work after the object is added to the search.
        /// Callers can set this to false if they repeatedly call AddToSearchResults and would 
        /// rather do the ListChanged event at the end, so performance is better.</param>
        /// <returns>True if the object was added, false if not.</returns>
        public abstract bool AddToSearchResults(object afobject, bool callListChanged);

        /// <summary>
        /// Removes an object from the search results if it is in the search results.
        /// </summary>
        /// <param name="afObject">The object to possibly remove from the search.</param>
        /// <returns>True if the object was removed, false if not.</returns>
        public abstract bool RemoveFromSearchResults(object afobject);

        /// <summary>
        /// Removes an object from the search results if it is in the search results.
        /// </summary>
        /// <param name="afObject">The object to possibly remove from the search.</param>
        /// <param name="callListChanged">Whether to call ListChanged - so that classes that 
        /// derive from AFSearchBase can do extra work after the object is added to the search.
        /// Callers can set this to false if they repeatedly call RemoveFromSearchResults and would 
        /// rather do the ListChanged event at the end, so performance is better.</param>
        /// <returns>True if the object was removed, false if not.</returns>
        public abstract bool RemoveFromSearchResults(object afobject, bool callListChanged);

        #endregion
        #region SearchNameText

        /// <summary>
        ///     Name of the search
        /// </summary>
        public virtual string Name
        {
            get
            {
                return mName;
            }
            set
            {
                ChangeName(value, false);
            }
        }

        /// <summary>
        /// Used internally by Name setter and also by Rename
        /// </summary>
        /// <param name="value"></param>
        private void ChangeName(string value, bool persistData)
        {
            bool bPersisted = PersistedDataExists;

            if (!string.Equals(mName, value, StringComparison.CurrentCulture) && bPersisted)
            {
                DeletePersistedData();
            }

            mName = value ?? string.Empty;

            if (AllowPersistence && (persistData || bPersisted))
            {
                PersistCriteria();
            }

            OnChanged(new ChangedEventArgs(ChangedEventType.PropertyChange));
        }

        /// <summary>
        /// Renames this - currently we use this instead of the Name setter
        /// because both Name and Text must be set and we don't want to
        /// save them twice.
        /// </summary>
        /// <param name="name"></param>
        public void Rename(string name)
        {
            if (!UseNameForText)
            {
                Text = name;
            }

            ChangeName(name, true);
        }

        /// <summary>
        /// Gets whether or not the specified name is valid for this SearchBase
        /// object to be renamed to.
        /// </summary>
        public bool ValidName(string name)
        {
            if (string.IsNullOrEmpty(name))
                return false;

            // if same name, it is okay
            if (string.Equals(name, Name, StringComparison.CurrentCultureIgnoreCase))
            {
                return true;
            }

            if (this.AFBaseSearches != null)
            {
                // Make sure this name isn't already being used
                return (this.AFBaseSearches.Find(name, true) == null);
            }
            else
            {
                // These two names need to be invalid even if not part of any collection, 
                // just so behavior is consistent.
                if (string.Equals(UI.Properties.Resources.TITLE_NewlyAddedEventFrames, name, StringComparison.CurrentCultureIgnoreCase))
                {
                    return false;
                }

                if (string.Equals(UI.Properties.Resources.TITLE_NewlyAddedTransfers, name, StringComparison.CurrentCultureIgnoreCase))
                {
                    return false;
                }
            }

            return true;
        }

        #endregion
        #region SearchPersistence

        #region Delete

        /// <summary>
        ///     Removes this search from the holding collection
        /// </summary>
        internal virtual void Delete()
        {
            DeletePersistedData();

            if (this.AFBaseSearches != null)
            {
                this.AFBaseSearches.Remove(this);
                this.AFBaseSearches.PersistSearches();
            }

            OnChanged(new ChangedEventArgs(ChangedEventType.Delete));
        }

        /// <summary>
        ///     Deletes the persisted data for us.
        /// </summary>
        internal virtual void DeletePersistedData()
        {
        }

        #endregion

        /// <summary>
        ///     Does all the work to load the criteria from the persisted data.
        /// </summary>
        public virtual void LoadPersistedCriteria()
        {
        }


        /// <summary>
        ///     Is Search Persisted?
        /// </summary>
        public virtual bool PersistedDataExists
        {
            get
            {
                return false;
            }
        }

        /// <summary>
        /// Should this even allow persistence?
        /// </summary>
        protected virtual bool AllowPersistence
        {
            get
            {
                // in base class we don't allow persistence, derivatives set this to true as needed
                return false;
            }
        }

        #endregion

        /// <summary>
        ///     Gets/Sets the bottom level of the search
        /// </summary>
        public virtual AFBaseSearchCriteria BaseSearchCriteria
        {
            get
            {
                return mBaseSearchCriteria;
            }
            set
            {
                mBaseSearchCriteria = value;
            }
        }

        /// <summary>
        ///     Persist all search criteria.
        /// </summary>
        public virtual void PersistCriteria()
        {
            if (this.AFBaseSearches != null)
            {
                this.AFBaseSearches.PersistSearches();
            }

            OnChanged(new ChangedEventArgs(ChangedEventType.Persisted));
        }
		#endregion
		#region Main Search Execution

		/// <summary>
		///     Begins the 'search' process.
		/// </summary>
		/// <param name="bInvokeSearchUpdated">
		///     Should we invoke the search updated event when done?
		///     (defaults to true).  Some searches may not need it 
		///     if we are only doing this search as a pre-step.
		/// </param>
		/// <param name="e">
		///     Event Args for SearchUpdated Event.
		///     If passed as null, a new SearchUpdatedEventArgs will be created
		///     with null parameter.
		/// </param>
		public virtual void DoSearch(bool bInvokeSearchUpdated, SearchUpdatedEventArgs e = null)
        {
			if (SpecialInternalUse)
			{
				DoSpecialInternalUseAction();
				return;
			}

			if (e == null)
			{
				e = new SearchUpdatedEventArgs(null);
			}

			mSearchExecuted = true;

            if (bInvokeSearchUpdated)
            {
                InvokeSearchUpdated(e);
            }
        }

        /// <summary>
        /// Invokes the SearchUpdated event.
        /// </summary>
        /// <param name="e">
        ///     Event Args for SearchUpdated Event.
        ///     If passed as null, a new SearchUpdatedEventArgs will be created
        ///     with null parameter.
        /// </param>
        public void InvokeSearchUpdated(SearchUpdatedEventArgs e)
        {
            if (e == null)
            {
                e = new SearchUpdatedEventArgs(null);
            }
            OnSearchUpdated(e);
        }

        /// <summary>
        ///     Sort search results according to specs.
        /// </summary>
        public virtual void SortSearchResults()
        {
        }

		/// <summary>
		/// Tells if the search has been done.
		/// </summary>
		public bool SearchExecuted
		{
			get
			{
					return mSearchExecuted;
			}
		}
		#endregion

		#region Internal

		/// <summary>
		/// Sets the search contents identity for special cases where derivatives of AFSearchBae
		/// are used and you want to force the identity this way instead of going through the
		/// search results list explicitly.
		/// </summary>
		protected void SetSearchContentsIdentity(AFIdentity identity)
		{
			mSearchContentsIdentity = identity;
		}

		/// <summary>
		/// Sets the search results.  Intended for use in derivatives for special cases.
		/// </summary>
		///  <param name="list">The list to make the search results.</param>
		///  <param name="setSearchExecuted">Whether to set to search to have been executed - false if you don't want that.  If search was already executed then this is ignored (true stays true).</param>
		public virtual void SetSearchResults(IAFList list, bool setSearchExecuted)
		{
			this.SearchResults = list;

			if (setSearchExecuted)
			{
				mSearchExecuted = true;
			}
		}
		#endregion
	}
}
