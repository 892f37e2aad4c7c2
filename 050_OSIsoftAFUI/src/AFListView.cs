namespace OSIsoft.AF.UI
{
	using System;
    using System.Collections;
    using System.Collections.Generic;
    using System.Collections.Specialized;
    using System.ComponentModel;
	using System.Drawing;
	using System.Security.Permissions;
	using System.Windows.Forms;

	using OSIsoft.AF;
	using OSIsoft.AF.Asset;
	using OSIsoft.AF.Analysis;
	using OSIsoft.AF.EventFrame;
	using OSIsoft.AF.PI;
	using OSIsoft.AF.UnitsOfMeasure;

    // ****************************************************************************
    // Class: AFListView
    //
    // Purpose: The AFListView class is a control that displays a collection of any type of AF objects that the application wants. 
    //          It is the control that will be used when we need to display lists of a certain type to a user.
    //*****************************************************************************
	public partial class AFListView : System.Windows.Forms.ListView, IWin32Window, IAFControlSecurity
	{
		#region Properties

        #region Links Buttons

        /// <summary>
        /// Start restore column visibility button timer
        /// </summary>
        private void StartRestoreColumnVisibilityButtonTimer()
        {
            if (mShowColumnVisibilityButtonTimer == null)
            {
                mShowColumnVisibilityButtonTimer = new System.Windows.Forms.Timer();
                mShowColumnVisibilityButtonTimer.Tick += mShowColumnVisibilityButtonTimer_Tick;
                // Each call stops and restarts the timer, so a run of calls inside 200 ms causes
                // only one restore, 200 ms after the last call.
                mShowColumnVisibilityButtonTimer.Interval = 200;
            }

            mShowColumnVisibilityButtonTimer.Stop();
            mShowColumnVisibilityButtonTimer.Start();
        }
        /// <summary>
        /// restore column visibility button timer tick
        /// </summary>
        private void mShowColumnVisibilityButtonTimer_Tick(object sender, EventArgs e)
        {
            // The timer is stopped first so the restore runs once for each start and does not
            // repeat.
            mShowColumnVisibilityButtonTimer.Stop();
            RestoreColumnVisibilityDropDown();
        }

        /// <summary>
        /// Check and refresh link button
        /// </summary>
        protected bool CheckTheLinksButtons
        {
            get
            {
                return mCheckTheLinksButtons;
            }
            set
            {
                mCheckTheLinksButtons = value;
                if (value == true)
                    this.SetPostProcessEvent();
            }
        }

        /// <summary>
        /// Start link buttons timer
        /// </summary>
        private void StartLinksTimer()
        {
            if (mLinksTimer == null)
            {
                mLinksTimer = new System.Windows.Forms.Timer();
                mLinksTimer.Tick += mLinksTimer_Tick;
                mLinksTimer.Interval = kLinksTimeInterval;
            }

            // Stopping and then starting restarts the interval, so link buttons are checked once
            // after calls stop coming.
            mLinksTimer.Stop();
            mLinksTimer.Start();
        }
        /// <summary>
        /// Link buttons timer tick
        /// </summary>
        private void mLinksTimer_Tick(object sender, EventArgs e)
        {
            mLinksTimer.Stop();
            CheckLinkButtons();
        }

        /// <summary>
        /// Get top of link button
        /// </summary>
        private int GetLinkTop()
        {
            int lY = 0;
            // With a header, the top is two font heights, or half the client height if there is no
            // font. With no header it is 0.
            if (HeaderStyle != ColumnHeaderStyle.None)
                lY = (Font != null) ? Font.Height * 2 : ClientSize.Height / 2;

            return lY;
        }

        #endregion

        #endregion

        #region Public

        /// <summary>
        /// Sets the AF search for the list view.
        /// </summary>
        /// <param name="search">The search.</param>
        /// <param name="context">The context.</param>
        /// <param name="path">The path.</param>
        /// <param name="filter">The filter.</param>
        public void SetAFSearchBase(AFSearchBase search, object context, string path, object filter)
        {
            try
            {
                // Transfer and event-frame searches are handed to their own setters, which read
                // Transfers or EventFrames instead of SearchResults. Their own try and finally
                // runs FinishLoad, so this method returns before its own StartLoad.
                if (search is AFTransferSearch)
                {
                    SetAFTransferSearch((AFTransferSearch)search, context, path, filter);
                    return;
                }

                if (search is AFEventFrameSearch)
                {
                    SetAFEventFrameSearch((AFEventFrameSearch)search, context, path, filter);
                    return;
                }

                // StartLoad is matched by FinishLoad in finally, so the load state always ends,
                // even when a search throws or is null.
                StartLoad(context, path, filter);
                AFSearchBase = search;
                
				if (AFSearchBase != null && AFSearchBase.SearchResults != null)
				{
					// The search is run only if it has not been run yet, so setting an existing
					// search again does not run it a second time.
					if(search.SearchExecuted == false)
						search.DoSearch(true, new SearchUpdatedEventArgs(this));

					CollectionParent = AFSearchBase.Database;
					AddObjectEvent(CollectionParent);
					AddEventAFSearch(AFSearchBase);
					// The list then uses the search results collection itself as its collection;
					// mCollection is not given a copy.
					mCollection = AFSearchBase.SearchResults;

					mAFContext = context;
					mAFPath = path;
					mAFFilter = filter;
					if (mCollection != null)
						SetList();
				}

                // Column widths are restored even when the search is null, so the column layout
                // stays the same when the list is empty.
                RestoreColumnWidths();

			    if (AFListPage != null)
                    AFListPage.ListsSetAFCollectionCalled(mCollection);
			}
			finally
			{
				FinishLoad();
			}
		}

        /// <summary>
        /// Sets the AF transfer search for the list view.
        /// </summary>
        /// <param name="transferSearch">The transfer search.</param>
        /// <param name="context">The context.</param>
        /// <param name="path">The path.</param>
        /// <param name="filter">The filter.</param>
        public void SetAFTransferSearch(AFTransferSearch transferSearch, object context, string path, object filter)
        {
            try
            {
                StartLoad(context, path, filter);
                AFTransferSearch = transferSearch;

                if (AFTransferSearch != null && AFTransferSearch.Transfers != null)
                {
                    CollectionParent = AFTransferSearch.Database;
                    AddObjectEvent(CollectionParent);
                    AddEventAFSearch(AFTransferSearch);
                    mCollection = AFTransferSearch.Transfers;

                    mAFContext = context;
                    mAFPath = path;
                    mAFFilter = filter;
                    if (mCollection != null)
                        SetList();
                }

                RestoreColumnWidths();

			    if (AFListPage != null)
                    AFListPage.ListsSetAFCollectionCalled(mCollection);
			}
            finally
            {
                FinishLoad();
            }
        }

        /// <summary>
        /// Sets the AF event frame search for the list view.
        /// </summary>
        /// <param name="eventFrameSearch">The event frame search.</param>
        /// <param name="context">The context.</param>
        /// <param name="path">The path.</param>
        /// <param name="filter">The filter.</param>
        public void SetAFEventFrameSearch(AFEventFrameSearch eventFrameSearch, object context, string path, object filter)
        {
            try
            {
                StartLoad(context, path, filter);
                AFEventFrameSearch = eventFrameSearch;

                if (AFEventFrameSearch != null && AFEventFrameSearch.EventFrames != null)
                {
                    CollectionParent = AFEventFrameSearch.Database;
                    AddObjectEvent(CollectionParent);
                    AddEventAFSearch(AFEventFrameSearch);
                    mCollection = AFEventFrameSearch.EventFrames;
                    
					mAFContext = context;
					mAFPath = path;
					mAFFilter = filter;
                    if (mCollection != null)
                        SetList();
                }

                RestoreColumnWidths();

			    if (AFListPage != null)
                    AFListPage.ListsSetAFCollectionCalled(mCollection);
            }
            finally
            {
                FinishLoad();
            }
        }
		
        public virtual void UpdateList(object newObject)
		{
			SortOrder sortOrder = SortOrder.None;
			ListViewColumnSorter Sorter = ListViewItemSorter as ListViewColumnSorter;

			if (Sorter != null)
				sortOrder = Sorter.Order;

			try
			{
				// Sorting is turned off during the update so each AddItem does not re-sort the
				// whole list; the saved order is put back in finally, so sorting resumes even if
				// an add throws.
				BeginUpdate();
				// Turn off the sorter while the AFListView is modified to prevent change
				// from being sorted.
				if (Sorter != null)
					Sorter.Order = SortOrder.None;

				if (mCollection != null)
				{
					ArrayList lAdd = new ArrayList();

					if (newObject != null)
					{
						// A single new object is added only when it belongs in the current
						// collection, so objects from other collections never show up in this
						// list.
						if (AFHelper.BelongsInCollection(mCollection, AFHelper.GetIdentity(newObject)))
							lAdd.Add(newObject);
					}
					else
					{
						// This table of collection members is filled but never read afterwards;
						// whether a member is shown is tested through FindTag below.
						HybridDictionary lHashCollection = new HybridDictionary();

						for (int i = 0; i < mCollection.Count; i++)
						{
							object lObj = mCollection[i];
							if (lObj != null)
								lHashCollection[lObj] = null;
						}

						for (int i = 0; i < mCollection.Count; i++)
						{
							object lObj = mCollection[i];
							// With no new object given, the objects collected here are members
							// of mCollection that have no list item yet, and each one is passed
							// to AddItem.
							if (lObj != null && FindTag(lObj) == null)
								lAdd.Add(lObj);
						}
					}

					// Make the changes to the ListView.
					for (int i = 0; i < lAdd.Count; i++)
						AddItem(lAdd[i]);
				}
			}
			catch (Exception)
			{}
			finally
			{
				if (Sorter != null)
					Sorter.Order = sortOrder;
				EndUpdate();
			}
		}

		/// <summary>
		/// Refreshes the collection and redraws the control.
		/// </summary>
		public override void Refresh()
		{
			RefreshCollection();
			base.Refresh();
		}

		/// <summary>
		/// To support sort routines within Active Factory this call adds a numeric sort column
		/// into the collection of columns where sorting must be numeric
		/// </summary>
		/// <param name="index"></param>
		public void AddNumericSortColumn(int index)
		{
			this.NumericSortColumns.Add(index);
		}

		private List<int> NumericSortColumns
		{
			get
			{
                return mNumericSortColumns;
			}
			set
			{
				mNumericSortColumns = value;
			}
		}

		/// <summary>
		/// To support sort routines within Active Factory this call adds a tag sort column
		/// into the collection of columns where sorting must be of type PITag and so case
		/// sensitve.
		/// </summary>
		/// <param name="index"></param>
		public void AddTagSortColumn(int index)
		{
			this.TagSortColumns.Add(index);
		}

		private List<int> TagSortColumns
		{
			get
			{
                return mTagSortColumns;
			}
			set
			{
				mTagSortColumns = value;
			}
		}

		/// <summary>
		/// To support sort routines within Active Factory this call adds an alphanumeric sort column
		/// into the collection of columns where sorting must be Alpha Numeric
		/// eg " 10 AAA" " 1 BBB" - then sort on first component must be ok
		/// </summary>
		/// <param name="index"></param>
		public void AddAlphaNumericSortColumns(int index)
		{
			this.AlphaNumericSortColumns.Add(index);
		}

		private List<int> AlphaNumericSortColumns
		{
			get
			{
                return _mAlphaNumericSortColumns;
			}
			set
			{
                _mAlphaNumericSortColumns = value;
			}
		}

		private void ApplyChangesOnList()
		{
			if (mCollection != null)
			{
				foreach (object obj in mCollection)
				{
					if (AFValid(obj))
					{
						if (AFHelper.IsDirty(obj))
						{
							AFOperations.ApplyChanges(obj);
						}
					}
				}
			}
		}
		#endregion 

		#region Virtual

		/// <summary>
		/// Defines the underlying implementation of the AFObject property. This should return the list
		/// of names or objects that should be passed from the AFControlSelector.AFSelection.
		/// </summary>
		[BrowsableAttribute(false)]
		[DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
		[Bindable(false)]
		public virtual object AFObject
		{
			get
			{
				try
				{
					// Collection-wide types are returned whole, not as arrays, so that menu
					// commands act on the collection itself. Errors fall through to returning
					// mCollection.
					AFIdentity lObjectIdentity = AFHelper.GetIdentity(mCollection);
                    
					// Construct the list to return:
					// 1. If a filter is specified, apply the list of filtered items.
					if (FilterItems != null)
					{
						IList lCollectionOftheFiltered = AFHelper.GetNamedCollection(mCollection, AFHelper.GetParent(mCollection as IAFList));
						HybridDictionary lHashItems = new HybridDictionary();
						foreach (ListViewItem lItem in Items)
						{
							if (lItem == null)
								continue;

							object lObj = lItem.Tag;
							// The lookup table skips duplicate or invalid tags, so each object is
							// added to the filtered list only once.
							if (!AFValid(lObj) || lHashItems.Contains(lObj))
								continue;

							lHashItems[lObj] = null;
							lCollectionOftheFiltered.Add(lObj);
						}
						
						// A filtered list with one entry returns that object by itself instead of
						// a list of one.
						if (lCollectionOftheFiltered.Count == 1)
							return lCollectionOftheFiltered[0];
						else if (lCollectionOftheFiltered is ArrayList == true)
							return (lCollectionOftheFiltered as ArrayList).ToArray();
						else
							return lCollectionOftheFiltered;
					}
					// 2. otherwise if it is an AFCase - return the AFCase object.
					else if (AFCaseSearch != null)
						return AFCaseSearch;
					// 3. otherwise, if the object is an AFNamedCollectionList, then return
					// the collection. 
					else if (mCollection is IAFList && lObjectIdentity != AFIdentity.PIPoint && lObjectIdentity != AFIdentity.PIConfig)
					{
						return mCollection;
					}
					// 4. If this tag is PISystems, simply return.
					else if (mCollection is PISystems)
						return mCollection;
					// 5. The pi point tables have special treatement.
					else if (lObjectIdentity == AFIdentity.PIPoint || lObjectIdentity == AFIdentity.PIConfig)
					{
						return mCollection;
					}
                    // 6. if the list contains a Null contact, null role or a null mapping entry, then return the entire collection
                    else if (lObjectIdentity == AFIdentity.Role || lObjectIdentity == AFIdentity.Notification
                            || lObjectIdentity == AFIdentity.SecurityEntry || lObjectIdentity == AFIdentity.Mapping)
                    {
                        return mCollection;
                    }
					// 7. Convert the collection into an array and return that.
					else if (mCollection != null)
						return new ArrayList(mCollection).ToArray();
				}
				catch (Exception)
				{}
				return mCollection;
			}
            set
            {
                if (value != null)
                {
                    // Setting this property only updates the security read-only flag. A null value
                    // leaves the flag as it is.
                    IsSecurityReadOnly = AFHelper.IsSecurityReadOnly(value);
                }
            }
		}

		private List<InstanceAndElementType> InstanceAndElementTypes
		{
			get
			{
				return mInstanceAndElementTypes;
			}
			set
			{
				mInstanceAndElementTypes = value;
			}
		}

		private List<InstanceAndElementType> ElementTypes
		{
			get
			{
				return mElementTypes;
			}
			set
			{
				mElementTypes = value;
			}
		}

		private AFSearchBase AFSearchBase
		{
			get
			{
				return mAFSearchBase;
			}
			set
			{
				mAFSearchBase = value;
			}
		}

        private AFTransferSearch AFTransferSearch
        {
            get
            {
                return AFSearchBase as AFTransferSearch;
            }
            set
            {
                AFSearchBase = value;
            }
        }

        private AFEventFrameSearch AFEventFrameSearch
        {
            get
            {
                return AFSearchBase as AFEventFrameSearch;
            }
            set
            {
                AFSearchBase = value;
            }
        }

        private AFCaseSearch AFCaseSearch
        {
            get
            {
                return AFSearchBase as AFCaseSearch;
            }
            set
            {
                AFSearchBase = value;
            }
        }
		
		private object CollectionParent
		{
			get
			{
				return mCollectionParent;
			}
			set
			{
				mCollectionParent = value;
			}
		}

		private void SaveInitializingState(bool bInitializing)
		{
			// The states form a stack with the newest at index 0, so nested save and restore pairs
			// unwind in order. A restore with no matching save leaves Initializing as it is.
			mInitializingStates.Insert(0, Initializing);
			Initializing = bInitializing;
		}

		private void RestoreInitializingState()
		{
			if (mInitializingStates.Count > 0)
			{
				Initializing = mInitializingStates[0];
				mInitializingStates.RemoveAt(0);
			}
		}

		protected bool Initializing
		{
			get
			{
				return mbInitializing;
			}
			set
			{
				mbInitializing = value;
			}
		}

		private AFSearchBase EventAFSearch
		{
			get
			{
				return mEventAFSearch;
			}
			set
			{
				mEventAFSearch = value;
			}
		}

		private void AddEventAFSearch(AFSearchBase newSearch)
		{
			// Setting the same search again does nothing, so the handler is never attached twice
			// and each update causes only one refresh.
			if (EventAFSearch != newSearch)
			{
				RemoveEventAFSearch();
				
				EventAFSearch = newSearch;

				if (EventAFSearch != null)
				{
					EventAFSearch.SearchUpdated += new AFSearchBase.SearchUpdatedEventHandler(AFSearchBase_SearchUpdated);
				}
			}
		}

		private void RemoveEventAFSearch()
		{
			try
			{
				if (EventAFSearch != null)
				{
					EventAFSearch.SearchUpdated -= new AFSearchBase.SearchUpdatedEventHandler(AFSearchBase_SearchUpdated);
					EventAFSearch = null;
				}
			}
			catch (Exception)
			{}
		}

		private void AFSearchBase_SearchUpdated(object sender, SearchUpdatedEventArgs e)
		{
            // Search updates are ignored while Initializing is set, so a search that is run during
            // setup does not trigger a refresh of a list that is still half built.
            if (Initializing)
                return;
			
			AFSearchBase lDataSearch = sender as AFSearchBase;

			// Updates from any search other than the current one are ignored, because an older
			// subscription could still fire before it is removed.
			if (!Object.Equals(AFSearchBase, lDataSearch))
				return;

			RefreshCollection();
		}

		/// <summary>
		/// Add the list of requests for events
		/// </summary>
		/// <param name="baseSearches">the list of requests</param>
		private void AddBaseSearchesEvent(AFBaseSearches baseSearches)
		{
		    if (baseSearches is null)
		        return;

			try
			{
                // The HashSet records which search lists already have a handler, so adding one
                // again does not attach a second handler.
                if (mAFBaseSearchesEvents != null && mAFBaseSearchesEvents.Contains(baseSearches))
					return;

				if (mAFBaseSearchesEvents == null)
					mAFBaseSearchesEvents = new HashSet<AFBaseSearches>();

				mAFBaseSearchesEvents.Add(baseSearches);

				baseSearches.Updated += new AFBaseSearches.UpdatedEventHandler(baseSearches_Updated);
			}
			catch (Exception)
			{}
		}
		/// <summary>
		/// Remove the list of requests for events
		/// </summary>
		/// <param name="baseSearches">the list of requests</param>
		private void RemoveBaseSearchesEvent(AFBaseSearches baseSearches)
		{
            if (baseSearches is null)
                return;

            try
			{
                if (mAFBaseSearchesEvents == null || !mAFBaseSearchesEvents.Contains(baseSearches))
					return;

				mAFBaseSearchesEvents.Remove(baseSearches);
                
				baseSearches.Updated -= new AFBaseSearches.UpdatedEventHandler(baseSearches_Updated);
			}
			catch (Exception)
			{}
		}
		/// <summary>
		/// Remove all the collection of requests for events
		/// </summary>
		private void RemoveAllBaseSearchesEvents()
		{
            if (mAFBaseSearchesEvents == null || mAFBaseSearchesEvents.Count <= 0)
                return;

            // A copy is taken because RemoveBaseSearchesEvent removes entries from the set, and
            // removing while iterating the set itself would throw.
            List<AFBaseSearches> searches = new List<AFBaseSearches>(mAFBaseSearchesEvents);
            foreach (AFBaseSearches baseSearches in searches)
            {
                if (baseSearches != null)
                    RemoveBaseSearchesEvent(baseSearches);
            }
        }

		/// <summary>
		/// Event to process a request from the list of requests
		/// </summary>
		/// <param name="sender">Sender of this request</param>
		/// <param name="e">Event argument containing the request</param>
		private void baseSearches_Updated(object sender, AFBaseSearches.UpdatedEventArgs e)
		{
			if (e.UpdatedEventType == AFBaseSearches.UpdatedEventType.Removed)
			{
				AFSearchBase search = e.SearchBase;
                if (search is null)
                    return;

				try
				{
					ListViewItem foundItem = FindTag(search);
					if(foundItem == null)
						return;

					// The handlers are detached before the item is removed so that events from the
					// removed search do not update an item that is gone.
					RemoveSearchBaseEvent(search);

					int selectIndex = foundItem.Index;

					RemoveItem(foundItem);

					// After a removal the selection moves to the item that now sits at the same
					// index, or to the new last item if the removed one was last. Example: with 5
					// items, removing index 4 leaves 4 items, and selection goes to index 3. An
					// empty list selects nothing.
					if (selectIndex >= Items.Count)
                        selectIndex = Items.Count - 1;

                    if (selectIndex >= 0 && selectIndex < Items.Count)
                        InitiallySelectedItem = Items[selectIndex].Tag;
				}
				catch (Exception)
				{}
			}
			else if (e.UpdatedEventType == AFBaseSearches.UpdatedEventType.Saved || e.UpdatedEventType == AFBaseSearches.UpdatedEventType.Inserted)
			{
				AFSearchBase baseSearch = e.SearchBase;
                if (baseSearch is null)
                    return;

				// A search that is already shown is not added a second time when it is saved or
				// inserted again.
				if (FindTag(baseSearch) != null)
					return;

				AddAFSearchBase(baseSearch);

				InitiallySelectedItem = baseSearch;
			}
			else if (e.UpdatedEventType == AFBaseSearches.UpdatedEventType.Cleared)
			{
				// Handlers for every search are detached before the items are cleared, so no
				// handler stays attached to a search whose item no longer exists.
				RemoveAllSearchBaseEvents();
                
				Items.Clear();
			}
		}

		/// <summary>
		/// Add a request of events
		/// </summary>
		/// <param name="searchBase">a request</param>
		private void AddSearchBaseEvent(AFSearchBase searchBase)
		{
            if (searchBase is null)
                return;

			try
			{
				if (mAFSearchBaseEvents != null && mAFSearchBaseEvents.Contains(searchBase))
					return;

				if (mAFSearchBaseEvents == null)
					mAFSearchBaseEvents = new HashSet<AFSearchBase>();

				mAFSearchBaseEvents.Add(searchBase);

				searchBase.SearchUpdated += new AFSearchBase.SearchUpdatedEventHandler(searchBase_SearchUpdated);
				searchBase.Changed += new AFSearchBase.ChangedEventHandler(searchBase_Changed);
			}
			catch (Exception)
			{}
		}
		/// <summary>
		/// Remove a request of events
		/// </summary>
		/// <param name="searchBase">a request</param>
		private void RemoveSearchBaseEvent(AFSearchBase searchBase)
		{
			if (searchBase == null)
				return;

			try
			{
				if (mAFSearchBaseEvents == null || !mAFSearchBaseEvents.Contains(searchBase))
					return;

				mAFSearchBaseEvents.Remove(searchBase);

				searchBase.SearchUpdated -= new AFSearchBase.SearchUpdatedEventHandler(searchBase_SearchUpdated);
				searchBase.Changed -= new AFSearchBase.ChangedEventHandler(searchBase_Changed);
			}
			catch (Exception)
			{}
		}
		/// <summary>
		/// Remove all requests of events
		/// </summary>
		private void RemoveAllSearchBaseEvents()
		{
			if (mAFSearchBaseEvents == null)
				return;

			if (mAFSearchBaseEvents.Count <= 0)
				return;

			// A copy is taken because RemoveSearchBaseEvent changes the set while it is being
			// iterated.
			List<AFSearchBase> searches = new List<AFSearchBase>(mAFSearchBaseEvents);
			foreach (AFSearchBase search in searches)
			{
				if (search != null)
					RemoveSearchBaseEvent(search);
			}
		}

		/// <summary>
		/// Event to process a request from the list of requests
		/// </summary>
		/// <param name="sender">Sender of this request</param>
		/// <param name="e">Event argument containing the request</param>
		private void searchBase_Changed(object sender, AFSearchBase.ChangedEventArgs e)
		{
			if (e.ChangedEventType == AFSearchBase.ChangedEventType.PropertyChange || e.ChangedEventType == AFSearchBase.ChangedEventType.Persisted)
			{
				AFSearchBase search = sender as AFSearchBase;
				if (search == null)
					return;

				try
				{
					ListViewItem  foundItem = FindTag(sender);
					if(foundItem != null)
						UpdatAFSearchBase(foundItem, search);
				}
				catch (Exception)
				{}
			}
		}
		/// <summary>
		/// Event to process the update of a request from the list of requests
		/// </summary>
		/// <param name="sender">Sender of this request</param>
		/// <param name="e">Event argument containing the update</param>
		private void searchBase_SearchUpdated(object sender, SearchUpdatedEventArgs e)
		{
			AFSearchBase search = sender as AFSearchBase;
            if (search is null)
                return;

			try
			{
				ListViewItem foundItem = FindTag(sender);

				if (foundItem == null)
					return;

				UpdatAFSearchBase(foundItem, search);
			}
			catch (Exception)
			{}
		}

		/// <summary>
		/// Removes all the events
		/// </summary>
		private void RemoveAllEvents()
		{
			try
			{
				RemoveEventAFSearch();
				RemoveAllSearchBaseEvents();
				RemoveAllBaseSearchesEvents();
				// The keys are copied first because RemoveObjectEvent can remove entries from
				// mEventHandlerObjects while this loop runs.
				ArrayList lHandleKeys = new ArrayList(mEventHandlerObjects.Keys);
				
				for (int i = 0; i < lHandleKeys.Count; i++)
				{
					object lKey = lHandleKeys[i];
					try
					{
						// Each key is removed in its own try block, so one failure does not leave
						// the remaining handlers attached.
						RemoveObjectEvent(lKey, true);
					}
					catch (Exception)
					{}
				}
			}
			catch (Exception)
			{}
		}

		protected override void Dispose(bool disposing)
		{
			if (disposing)
			{
				try
				{
					if (mClosedImage != null)
					{
						mClosedImage.Dispose();
						mClosedImage = null;
					}
				}
				catch (Exception)
				{}

				try
				{
					if (mCapturedImage != null)
					{
						mCapturedImage.Dispose();
						mCapturedImage = null;
					}
				}
				catch (Exception)
				{}

				try
				{
					if (mClosedAndCapturedImage != null)
					{
						mClosedAndCapturedImage.Dispose();
						mClosedAndCapturedImage = null;
					}
				}
				catch (Exception)
				{}

				try
				{
					if (mAnnotatedImage != null)
					{
						mAnnotatedImage.Dispose();
						mAnnotatedImage = null;
					}
				}
				catch (Exception)
				{}

                // dispose link button timer
                try
                {
                    if (mLinksTimer != null)
                    {
                        mLinksTimer.Dispose();
                        mLinksTimer = null;
                    }

                }
                catch (Exception)
                { }

				try
				{
					// The global event-manager handlers are removed here; otherwise the static
					// manager would keep this disposed control reachable and keep calling into it.
					RemoveAllEvents();

                    if (TimerArmed)
						AFOperations.AFControlEventManager.UpdateTimer.Elapsed -= new System.Timers.ElapsedEventHandler(UpdateTimer_Elapsed);

					AFOperations.AFControlEventManager.RefreshEvent -= new AFControlEventManager.RefreshEventHandler(AFControlEventManager_RefreshEvent);
					AFOperations.AFControlEventManager.ImportEvent -= new AFControlEventManager.ImportEventHandler(AFControlEventManager_ImportEvent);

					if (mItalicFont != null)
						mItalicFont.Dispose();
					mItalicFont = null;
					SmallImageList = null;
				}
				catch (Exception)
				{}

				try
				{
                    if (workers != null)
                    {
                        // Lock down the workers while we abort any running jobs.
                        lock (workers)
                        {
                            for (int i = 0; i < workers.Length; i++)
                            {
                                AbortableBackgroundWorker worker = workers[i];
                                if (worker != null)
                                {
                                    if (worker.IsBusy)
                                        worker.Abort();

                                    // This only clears the local variable; the array entry still
                                    // holds its reference to the worker.
                                    worker = null;
                                }
                            }
                        }
                    }
				}
				catch (Exception)
				{}
			}
			
			base.Dispose(disposing);
		}
		#endregion

		#region Private

		private static bool Empty(string str)
		{
			return String.IsNullOrEmpty(str);
		}

		internal void SelectAllItems()
		{
            if (!mInLabelEdit && MultiSelect == true)
            {
                try
                {
                    // When checkboxes follow selection and SelectAllCheckBox is set, select-all
                    // checks every row instead of selecting items.
                    if (SyncCheckedandSelected && SelectAllCheckBox)
                    {
                        ApplyCheckedToAllRows(true);
                    }
                    else
                    {
                        // Using BeginUpdate to improve performance when list has many Items.
                        BeginUpdate();
                        foreach (ListViewItem lItem in Items)
                        {
                            if (lItem != null)
                                lItem.Selected = true;
                        }
                        firstClick = true;
                    }
                }
                catch (Exception)
                { }
                finally 
                {
                    // EndUpdate runs in finally even on the checkbox path, where BeginUpdate was
                    // not called.
                    EndUpdate();
                }
            }
		}

        /// <summary>
        /// Check if the name of the object may not be edited
        /// </summary>
        /// <param name="tag"></param>
        private bool DisallowTheNameEdit(object tag)
        {
            if (tag is PISystem)
                return true;
            if (tag is PIServer)
                return true;
            
            return false;
        }

        /// <summary>
        /// Returns true if the name of the focused object may not be edited
        /// </summary>
        private bool DisallowNameEdit
        {
            get
            {
                if (FocusedItem == null)
                    return true;

                return DisallowTheNameEdit(FocusedItem.Tag);
            }
        }
        
		[SecurityPermission(SecurityAction.LinkDemand, Flags=SecurityPermissionFlag.UnmanagedCode)]
		[SecurityPermissionAttribute(SecurityAction.InheritanceDemand, Flags=SecurityPermissionFlag.UnmanagedCode)]
        protected override bool ProcessCmdKey(ref Message msg, Keys keyData)
        {
			try
			{
				if (!mInLabelEdit)
				{
					// Ctrl+A is handled only when MultiSelect is on; otherwise the key goes on to
					// the menu command mapping below.
					if (keyData == (Keys.Control | Keys.A) && MultiSelect == true)
					{
						SelectAllItems();
						return true;
					}
					else if (keyData == Keys.F2 && FocusedItem != null)
					{
						if (LabelEdit == true && !DisallowNameEdit)
						{
							// A PISystem may be renamed even when the list is read-only or
							// CanRename says no, but DisallowNameEdit above already rejects
							// PISystem tags, so this branch is never reached with one.
							if ((!ReadOnly && AFHelper.CanRename(FocusedItem.Tag)) || FocusedItem.Tag is PISystem)
							{
								FocusedItem.BeginEdit();
								return true;
							}
						}
					}

					// Security read-only counts the same as ReadOnly when a key is mapped to a
					// command, so editing shortcuts resolve differently when either flag is set.
					bool bReadOnly = ReadOnly || IsSecurityReadOnly;
					AFMenu.MenuCommand lCommand = AFMenu.KeyToCommand(keyData, bReadOnly);
					switch (lCommand)
					{
					case AFMenu.MenuCommand.None:
						break;

					default:
						if (lCommand == AFMenu.MenuCommand.Copy || lCommand == AFMenu.MenuCommand.Paste)
						{
							ClipboardEventArgs e = new ClipboardEventArgs(lCommand == AFMenu.MenuCommand.Copy);
							OnClipboardRequested(e);
							// If a ClipboardRequested handler marks the event handled, the
							// built-in copy or paste is skipped.
							if (e.Handled == true)
								return true;
						}

						AFMenu lMenu = ContextMenuStrip as AFMenu;
						if (lMenu != null)
						{
							if (lCommand == AFMenu.MenuCommand.DeleteAll || lCommand == AFMenu.MenuCommand.Delete||
                                lCommand == AFMenu.MenuCommand.DeleteLink)
							{
								// All delete commands are swallowed without doing anything when
								// the parent collection is security read-only.
								if (CollectionParent != null && AFHelper.IsSecurityReadOnly(CollectionParent))
									return true;
							}
							
							// Inside an AFCase context, Delete removes the item from the case
							// instead of deleting the object.
							if (lCommand == AFMenu.MenuCommand.Delete && AFContext is AFCase)
							{
								lCommand = AFMenu.MenuCommand.RemoveFromCase;
							}
                            
							if (lCommand == AFMenu.MenuCommand.Paste)
							{
                                // A transfer list pastes only when the clipboard holds an object
                                // with an export header; every other list uses the general paste.
                                if (mCollection is AFNamedCollectionList<AFTransfer> == false)
                                {
								    PasteFromClipboard();
                                }
                                else
                                {
                                    // See if we're pasting transfers

                                    ClipboardExportHeader lHeader;
								    object lObject = ClipboardHelper.GetClipboardObject(out lHeader);
								    if (lObject != null && lHeader != null)
                                    {
                                        PasteClipboardCopy(lObject);
                                    }
                                }
							}
							else if (lCommand == AFMenu.MenuCommand.Copy)
								ClipboardHelper.SetClipboardFormats(GetClipboardObject(), SelectedGridString(true));
							else
							{
								// Delete with nothing selected is swallowed so the menu never
								// receives an empty target.
								if (lCommand == AFMenu.MenuCommand.Delete && AFSelection == null)
									return true;
								else if (lCommand != AFMenu.MenuCommand.Insert)
								{
									if (AFSelection != null && lCommand != AFMenu.MenuCommand.Insert)
										lMenu.AFObject = AFSelection;
									else
										lMenu.AFObject = AFCollection;

									// Need to special case AFMapping and AFRole - this is the setting of the parent.
									if (AFCollection is AFSecurityIdentities == true || AFCollection is AFSecurityMappings == true)
										lMenu.AFOwner = CollectionParent;
									else if (lCommand == AFMenu.MenuCommand.Delete && lMenu.AFObject is AFDatabase == true)
									{
										AFDatabase lDatabase = lMenu.AFObject as AFDatabase;
										// When a database is deleted, its owner is the PISystem's
										// database collection, which the delete works against.
										if (lDatabase != null && lDatabase.PISystem != null)
											lMenu.AFOwner = lDatabase.PISystem.Databases;
									}

									lMenu.AFContext = AFContext;
									lMenu.AFFilter = AFFilter;
									lMenu.AFPath = AFPath;
									lMenu.PerformClick(this, lCommand);
								}
								else
								{
									if (CollectionParent != null && AFHelper.IsSecurityReadOnly(CollectionParent))
										return true;

									object lInserted = null;
									object lRestore = AFSelection;
									try
									{
										// InsertActive stays true for the whole insert, and
										// finally clears it even when the insert throws.
										InsertActive = true;

										if (AFCollection is UOMs)
										{
											lInserted = NewUOM(AFCollection as System.Collections.IList);
										}
                                        else if (AFTransferSearch != null)
                                        {
                                            lInserted = NewTransfer();
                                        }
                                        else if (AFEventFrameSearch != null)
                                        {
                                            lInserted = NewEventFrame();
                                        }
										else
										{
											lInserted = AFOperations.Insert(this, AFCollection, AFContext, AFPath, false);
										}
									
									}
									catch (Exception)
									{
										throw;
									}
									finally
									{
										// A successful insert selects the new object and starts a
										// rename unless ImmediatelyRename says no; a failed or
										// cancelled insert puts the earlier selection back.
										if (lInserted != null)
										{
											MenuItemSelection = lInserted;
											RenameSelection = ImmediatelyRename(lInserted);
										}
										else if (lRestore != null)
											AFSelection = lRestore;
										
										InsertActive = false;
									}
								}
							}
							// Every command that reaches the menu returns true so the key is
							// treated as handled, including ones the menu ignores.
							return true;
						}
						break;
					}	
				}
			}
			catch (Exception ex)
			{
				// Need to display an error message if this happens
				DrawingHelper.DisplayErrorMessage(this, null, null, ex);
			}

			return base.ProcessCmdKey(ref msg, keyData);
        }

        /// <summary>
        /// Rename immediate after object creation
        /// </summary>
        /// <param name="inObj"></param>
        protected bool ImmediatelyRename(object inObj)
        {
            if (inObj is PISystem || inObj is UOM)
                return false;

            return true;
        }

        /// <summary>
        /// Gets insert active flag
        /// </summary>
		private bool InsertActive
		{
			get
			{
				return mInsertActive;
			}
			set
			{
				mInsertActive = value;
			}
		}

		// This can potentially be very slow based on the size of the control.
		private ListViewItem FindItemFromWithinFindItems(object inObj)
		{
			if (inObj == null)
				return null;

			ListViewItem lReturn = null;
			if (mListViewItemList != null && mListViewItemList.Count > 0)
			{
				// When the lookup table is already filled this is a single hash lookup; only the
				// first call after the table is cleared walks every item, and that walk fills the
				// table so later calls in the same FindItems pass are fast.
				lReturn = mListViewItemList[inObj] as ListViewItem;
			}
			else
			{
				// The loop does not stop at the first match: it keeps going so that every tagged
				// item is entered in the lookup table, which is what makes the next call cheap.
				for (int j = 0; j < Items.Count; j++)
				{
					ListViewItem lItem = Items[j];
					if (lItem != null)
					{
						object lTag = lItem.Tag;
						if (inObj.Equals(lTag))
							lReturn = lItem;

						if (lTag != null)
							mListViewItemList[lTag] = lItem;
					}
				}
			}
			return lReturn;
		}

		/// <summary>
		/// Find the items that correspond to the object inObj.
		/// </summary>
		/// <param name="inObj">An object, e.g. any of the AF types (AFDatabase, PISystem,...), or an array, or IList 
		/// that contains any of the AF types.</param>
		/// <returns>ArrayList containing the List View items.</returns>
		private ArrayList FindItems(object inObj)
		{
			if (inObj == null || AFHelper.IsAFListAndIsDeleted(inObj as System.Collections.IList))
                return null;

			ArrayList lItems = new ArrayList();
			System.Collections.IList lList = inObj as IList;

			// An AFEnumerationSet goes down the single-object path even though it may be a list,
			// so the set itself is matched against one item tag instead of its members being
			// matched one by one.
			if (inObj is AFEnumerationSet || (!AFType.IsArrayType(inObj) && lList == null))
			{
				for (int j = 0; j < Items.Count; j++)
				{
					ListViewItem lItem = Items[j];
					if (inObj.Equals(lItem.Tag))
					{
						lItems.Add(lItem);
						// Only the first item whose tag equals the object is returned; a single
						// object is expected to appear once in the list.
						break;
					}
				}
			}
			else if (lList != null)
			{
				// If the list already holds ListViewItem objects, those are returned as they are
				// instead of being matched against item tags.
				if (AFType.IsListItemType(lList, typeof(ListViewItem)))
					return new ArrayList(lList);

				for (int j = 0; j < Items.Count; j++)
				{
					ListViewItem lItem = Items[j];
					if (lItem != null)
					{
						object lTag = lItem.Tag;
						if (lTag != null)
							if (lList.Contains(lTag))
								lItems.Add(lItem);
					}
				}
			}
			else
			{
				Array lArray = (inObj as Array);
				for (int i = 0; i < lArray.Length; i++)
				{
					ListViewItem item = FindItemFromWithinFindItems(lArray.GetValue(i));
					if (item != null)
						lItems.Add(item);
				}
			}

			// The lookup table is emptied after each FindItems call so it never outlives the items
			// it indexes; a later call rebuilds it from the current Items.
			ClearListViewItemList();
			return lItems;
		}

		private void ClearListViewItemList()
		{
			mListViewItemList.Clear();
		}

		protected virtual string BaseRegistryString
		{
			get
			{
				// The string is built once and cached. Example: RegistryID "Main" on type X gives
				// "Main_X"; an empty RegistryID gives just the type name.
				if (String.IsNullOrEmpty(mBaseRegistryString))
				{
					string lObjectName = GetType().ToString();

					if (!String.IsNullOrEmpty(RegistryID))
						mBaseRegistryString = RegistryID + "_" + lObjectName;
					else
						mBaseRegistryString = lObjectName;
				}
				return mBaseRegistryString;
			}
		}

		internal void RefreshTheCollection()
		{
			RefreshAll = true;
		}

		protected bool RefreshAll
		{
			get
			{
				return mbRefreshAll;
			}
			set
			{
				mbRefreshAll = value;
				// Setting RefreshAll to true also schedules post-processing, and takes a snapshot
				// of the current items for PreviousItems.
				if (value == true)
					this.SetPostProcessEvent();

				if (value == true) // refresh to force  invalidate
				{
					//need to expliclty clear and then clone the ListViewitem becasue currently the collection does not 
					// support a "duplicate" or deep copt function
					PreviousItems.Clear();
					foreach(ListViewItem lItem in Items)
						PreviousItems.Add((ListViewItem)lItem.Clone());
				}

			}
		}

		protected ColumnHeader LastVisibleColumn()
		{
			if (Columns == null || Columns.Count <= 0)
				return null;

			ColumnHeader lColumn = null;
            SearchColumnList lSearchList = GetSearchColumnList();
			// The search runs backward from the last column and stops at the first one that is not
			// hidden. If every column is hidden it returns column 0, not null.
			for (int i = Columns.Count - 1; i >= 0; i--)
			{
				lColumn = Columns[i];
                if (lColumn != null && !IsHidden(lSearchList, lColumn.Name))
					break;
			}

			return lColumn;
		}

		#endregion

    }
}
