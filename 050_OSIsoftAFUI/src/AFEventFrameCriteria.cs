using System;
using System.Collections.Generic;
using System.Collections;
using System.Linq;
using System.Windows.Forms;
using System.ComponentModel;
using System.Security.Permissions;
using OSIsoft.AF.Asset;
using OSIsoft.AF.Time;
using OSIsoft.AF.UI.PropertyPage;
using OSIsoft.AF.Search;
using OSIsoft.AF.UI.Search;
using OSIsoft.AF.EventFrame;

namespace OSIsoft.AF.UI
{
    /// <summary>
    /// This class stores the advanced search criteria parameters for event frames. This class is a stand-alone object that is used as an argument into
    /// Find methods on classes like AFEventFrame.
    /// </summary>
    public class AFEventFrameCriteria : AFBaseEventFrameCriteria, IElementAttributeParent
    {		
		/// <summary>
		/// A value indicating the query string is a transient root. True if this object is a transient root, false otherwise.  Default is false.
		/// </summary>
		[NonSerialized]
		bool mIsTransientRoot = false;
		/// <summary>
		/// Used if the root value is transient (has not been persisted), this is the description of the object.  Default is null.
		/// </summary>
		[NonSerialized]
		string mTransientRoot = null;

        private string mAnalysisNameFilter = String.Empty;
        /// <summary>
        /// The analysis name filter
        /// </summary>        
		public string AnalysisNameFilter
        {
            get { return mAnalysisNameFilter; }
            // Null is stored as empty, so the value is never null when it is read.
            set { if (value == null) value = String.Empty; mAnalysisNameFilter = value; }
        }

        /// <summary>
        /// The referenced element name filter
        /// </summary>
        protected string mReferencedElementNameFilter = String.Empty;
		/// <summary>
		/// The name filter to use for the secondary referenced element name filter.  This filter is the same as the "element name filter" (which is actually on the parent class).  
        /// When the reference type filter or a category is chosen on UI, the element name filter is switched to work with the filtered objects.  This one is the one the browsable search would alter - 
        /// which means that search edit boxes should alter this value instead of the "element name filter".  (in this way the use could specifiy a template/category in the "element name" box to
        /// further filter the items specified by the query).
		/// </summary>
		public string ReferencedElementNameFilter
		{
			get { return mReferencedElementNameFilter; }
            set { if (value == null) value = String.Empty; mReferencedElementNameFilter = value; }
		}

		/// <summary>
		/// eg: "DefaultEventFrameCriteria"
		/// </summary>
		private const string kEventFrameMainKey = "DefaultEventFrameCriteria";
		/// <summary>
		/// this is set if the search is on a referenced attribute, this references the root object
		/// </summary>
        protected string mRootEventFrameString = String.Empty;

		/// <summary>
		/// Whether to search by attribute
		/// </summary>
		protected bool mSearchByAttributes = false;
		/// <summary>
		/// Whether to search by reference type
		/// </summary>
		protected bool mSearchByReferenceType = false;
		/// <summary>
		/// Whether to search by template
		/// </summary>
		protected bool mSearchByTemplate = false;
		/// <summary>
		/// Whether to search by category
		/// </summary>
		protected bool mSearchByCategory = false;
		/// <summary>
		/// The string describing the minimum duration for weeks/week/w. hours/hour/h. minutes/min/m. days/day/d seconds/seconds/s.
		/// </summary>
		private string mMinimumDurationQueryString = null;
		/// <summary>
		/// The string describing the maximum duration for weeks/week/w. hours/hour/h. minutes/min/m. days/day/d seconds/seconds/s.
		/// </summary>		
		private string mMaximumDurationQueryString = null;
		/// <summary>
		/// The durations to query event frames
		/// </summary>		
		protected AFDurationQuery[] mDurationQueries = null;
		/// <summary>
		/// The string describing the minimum date for Second/Sec, Minute/Minu/Minutes, Hour, Day, Week/Wk, Month/Mon, Year/Yr/year and today(t)1440*365
		/// </summary>
		private string mMinimumCreationDateQueryString = null;
		/// <summary>
		/// The string describing the maximum date for Second/Sec, Minute/Minu/Minutes, Hour, Day, Week/Wk, Month/Mon, Year/Yr/year and today(t)
		/// </summary>
		private string mMaximumCreationDateQueryString = null;
		/// <summary>
		/// The creation dates to query event frames
		/// </summary>
		protected AFDateQuery[] mCreationDateQueries = null;
		/// <summary>
		/// The string describing the minimum date for Second/Sec, Minute/Minu/Minutes, Hour, Day, Week/Wk, Month/Mon, Year/Yr/year and today(t)1440*365
		/// </summary>
		private string mMinimumModifyDateQueryString = null;
		/// <summary>
		/// The string describing the maximum date for Second/Sec, Minute/Minu/Minutes, Hour, Day, Week/Wk, Month/Mon, Year/Yr/year and today(t)1440*365
		/// </summary>
		private string mMaximumModifyDateQueryString = null;
		/// <summary>
		/// The modify dates to query event frames
		/// </summary>
		protected AFDateQuery[] mModifyDateQueries = null;
		/// <summary>
		/// The acknowledgeable state
		/// </summary>	
		protected bool? mCanBeAcknowledged = null;
		/// <summary>
		/// The acknowledgeable state
		/// </summary>
		protected bool? mIsAcknowledged = null;
		/// <summary>
		/// The event frames with annotated properties
		/// </summary>
		protected bool? mIsAnnotated = null;
        /// <summary>
        /// The event frames with a certain severity
        /// </summary>
        protected AFSeverityQuery[] mSeverity = null;
        /// <summary>
        /// This is the starting index associated with the max client page count.
        /// </summary>
        private int mMaximumStartingIndex = 0;
        /// <summary>
        /// Attribute column list referenced in the current criteria. 
        /// This property do not persist through the serialization. 
        /// </summary>
        [NonSerialized]
        private ElementAttributeColumnList mAttributeColumnList = null;
        /// <summary>
        /// This will contain map of Attribute columns
        /// </summary>
        private string mAttributeColumns = null;
        /// <summary>
        /// The last starting index that returned results
        /// </summary>
        private int mLastValidStartingIndex = 0;
        /// <summary>
        /// Whether the current results are paged
        /// </summary>
        private bool mPaging = false;
        /// <summary>
        /// Identifier of this criteria instance
        /// </summary>
        private Guid mThisGuid = Guid.NewGuid();


		/// <summary>
		/// Constructs an instance of <see cref="AFEventFrameCriteria"/>.
		/// </summary>
		public AFEventFrameCriteria()
		{
			Initialize();
		}

		/// <summary>
		/// Constructs an instance of this object given a named database.
		/// </summary>
		public AFEventFrameCriteria(AFDatabase database)
		{
			// this sets the searched upon database
			Database = database;

			// remainder of the memeber data initialization
			Initialize();

		}

		/// <summary>
		/// this is a convenience contstructor
		/// </summary>
		/// <param name="database">sets the Database property</param>
		/// <param name="searchFullHierarchy">sets the FullHierarchy property</param>
		public AFEventFrameCriteria(AFDatabase database, bool searchFullHierarchy)
		{
			if ((database != null))
			{
				Database = database;
			}

			// This is set before Initialize. Initialize does not touch SearchFullHierarchy, so the
			// value survives.
			SearchFullHierarchy = searchFullHierarchy;

			Initialize();
		}


		/// <summary>
		/// Default Start time for the criteria.
		/// </summary>
		static public string DefaultStartTime
		{
			get { return kStartTime; }
		}

		/// <summary>
		/// Default End time for the criteria.
		/// </summary>
		static public string DefaultEndTime
		{
			get { return kEndTime; }
		}

		/// <summary>
		/// Get AFSearch query string for a given criteria object.
		/// </summary>
		static public string GetQueryString(AFEventFrameCriteria criteria)
		{
			return AFAdvancedSearchCtrl.GetQueryString(criteria);
		}

		/// <summary>
		/// Get AF SearchEventFrameCriteria converted from AFSearch query strings.
		/// </summary>
		static public AFEventFrameCriteria GetEventFrameCriteria(string query)
		{
			return AFAdvancedSearchCtrl.GetEventFrameCriteria(query);
		}
		
		/// <summary>
		/// Constructs an instance of this object given a database, a starttime string, a max count, a forward flag 
		/// and name filter.
		/// </summary>		
		/// <exception cref="System.ArgumentNullException">Must specify a database for the Event Frame search.</exception>
		public AFEventFrameCriteria(AFDatabase database, AFSearchMode searchMode, string startTime, string endTime, string nameFilter, string templateName, int maximumQueryCount)
		{
			// Initialize runs first, so the arguments below take precedence over its defaults.
			Initialize();

			this.SearchUsingTimeRange = true;

			// this sets the searched upon database
			this.Database = database;

			this.SearchMode = searchMode;
			this.StartTime = startTime;
			this.EndTime = endTime;
			this.NameFilter = nameFilter;
			this.TemplateName = templateName;
			mMaximumQueryCount = maximumQueryCount;
		}

        /// <summary>
        /// Constructs an instance of this object given a database, a starttime string, a max count, a forward flag 
        /// and name filter. It also accepts event frame description as a parameter unlike the other constructors.
        /// </summary>		
        /// <exception cref="System.ArgumentNullException">Must specify a database for the Event Frame search.</exception>
        public AFEventFrameCriteria(AFDatabase database, AFSearchMode searchMode, string startTime, string endTime, 
            string nameFilter, string eventFrameDescirption, string templateName, int maximumQueryCount)
        {
            Initialize();

            this.SearchUsingTimeRange = true;

            // this sets the searched upon database
            this.Database = database;

            this.SearchMode = searchMode;
            this.StartTime = startTime;
            this.EndTime = endTime;
            this.NameFilter = nameFilter;
            this.TemplateName = templateName;
            mMaximumQueryCount = maximumQueryCount;
            this.DescriptionFilter = eventFrameDescirption;
        }

		/// <summary>
        /// Constructs an instance of this object given a database, a starttime string, a max count, a forward flag 
        /// and name filter.
		/// </summary>		
		/// <exception cref="System.ArgumentNullException">Must specify a database for the Event Frame search.</exception>
		public AFEventFrameCriteria(AFDatabase database, string startTime, int maximumQueryCount, Boolean forward, string nameFilter, string templateName)
		{
			Initialize();

			this.SearchUsingMaxCount = true;

			// this sets the searched upon database
			this.Database = database;

			this.AFStartTimeString = startTime;
			mMaximumQueryCount = maximumQueryCount;
			// The direction is applied through the event frame search mode.
			UpdateEventFrameSearchMode(forward);
			this.NameFilter = nameFilter;
			this.TemplateName = templateName;
		}

		/// <summary>
		/// Constructs an instance of this object given a named database and a query string.
		/// </summary>
		public AFEventFrameCriteria(AFDatabase database, string queryString)
		{
			Initialize();

			// this sets the searched upon database
			this.Database = database;

			this.QueryString = queryString;
		}

		/// <summary>
		/// Constructor which takes all properties
		/// </summary>
		public AFEventFrameCriteria
			(AFDatabase database, string queryString, AFUITextSearchOption option, AFSearchField field)
		{
			Initialize();

			// this sets the searched upon database
			this.Database = database;

			this.QueryString = queryString;
			this.TextSearchOption = option;
			this.TextSearchField = field;
		}
        
        /// <summary>
		/// This is the search string to the root event frame (if any).  Generally either ROOTID:tagname or ROOTUID:12341234-1234-1234-1234-1234123412341.
		/// </summary>
		public string RootEventFrameString
		{
			get { return mRootEventFrameString; }
			// The value is trimmed and null becomes empty, so the empty checks elsewhere match a
			// whitespace-only root as empty.
			set { if (value == null) value = String.Empty; mRootEventFrameString = value.Trim(); }
		}

		/// <summary>
		/// This is a search alternative to RootEventFrameString, this is the event frame object representing the root event frame (in memory).
		/// </summary>
		public AFEventFrame SearchRoot
		{
			get { return mSearchRoot; }
			set { mSearchRoot = value; }
		}
		/// <summary>
		/// This is a search alternative to RootEventFrameString, this is the event frame object representing the root event frame (in memory).
		/// </summary>
		protected AFEventFrame mSearchRoot = null;

		/// <summary>
		/// This indicates whether the search is a full hierarchy from the root.  
		/// </summary>
		public bool SearchFullHierarchy
		{
			get { return mSearchFullHierarchy; }
			set { mSearchFullHierarchy = value; }
		}
		/// <summary>
		/// This indicates whether the search is a full hierarchy from the root.
		/// </summary>
		protected bool mSearchFullHierarchy = false;

		/// <summary>
		/// Initialize method to set default values.  stated in one place to ensure all constructors are using the same defaults.
		/// </summary>
		protected void Initialize()
		{
			// IMPORTANT, when you add a default it has to be in DeepCopy too!!

			AFStartTimeString = "*-365d";
			// Sorting defaults to name, ascending. This class sets Version to 1.
			SortField = AFSortField.Name;
			SortOrder = AFSortOrder.Ascending;
			Version = 1;
		}

		/// <summary>
		/// Clones a search criteria object
		/// </summary>
		public AFEventFrameCriteria Clone()
		{
			// MemberwiseClone copies every field shallowly, arrays included. DeepCopy then
			// rebuilds only what it knows about, such as the attribute column list.
			AFEventFrameCriteria clone = this.MemberwiseClone() as AFEventFrameCriteria;

			DeepCopy(clone);

			return clone; 
		}
		/// <summary>
		/// This overrides the default TextSearchOption to make the default option "StartsWith".
		/// </summary>
		[DefaultValueAttribute(AFUITextSearchOption.StartsWith)]
		public new AFUITextSearchOption AFUITextSearchOption
		{
			get { return base.TextSearchOption; }
			set { base.TextSearchOption = value; }
		}

		/// <summary>
		/// Reference type to query event frames
		/// </summary>
		public AFReferenceType ReferenceType
		{
			get { return mReferenceType; }
			set { mReferenceType = value; }
		}

		/// <summary>
		/// The string describing the minimum duration for weeks/week/w. hours/hour/h. minutes/min/m. days/day/d seconds/seconds/s.
		/// </summary>
		/// <returns>The minimum duration string</returns>
		public string MinimumDurationQueryString
		{
			get { return mMinimumDurationQueryString; }
			set { mMinimumDurationQueryString = value; }
		}

		/// <summary>
		/// The string describing the maximum duration for weeks/week/w. hours/hour/h. minutes/min/m. days/day/d seconds/seconds/s.
		/// </summary>
		/// <returns>The maximum duration string</returns>
		public string MaximumDurationQueryString
		{
			get { return mMaximumDurationQueryString; }
			set { mMaximumDurationQueryString = value; }
		}

		/// <summary>
		/// The duration criterion used to query event frames
		/// </summary>
		/// <returns>the duration queries</returns>		
		public AFDurationQuery[] DurationQueries
		{
			get { return mDurationQueries; }
			set { mDurationQueries = value; }
		}

		/// <summary>
		/// The string describing the minimum date for Second/Sec, Minute/Minu/Minutes, Hour, Day, Week/Wk, Month/Mon, Year/Yr/year and today(t)
		/// </summary>
		/// <returns>The minimum date string</returns>
		public string MinimumCreationDateQueryString
		{
			get { return mMinimumCreationDateQueryString; }
			set { mMinimumCreationDateQueryString = value; }
		}

		/// <summary>
		/// The string describing the maximum date for Second/Sec, Minute/Minu/Minutes, Hour, Day, Week/Wk, Month/Mon, Year/Yr/year and today(t)
		/// </summary>
		/// <returns>The maximum date string</returns>
		public string MaximumCreationDateQueryString
		{
			get { return mMaximumCreationDateQueryString; }
			set { mMaximumCreationDateQueryString = value; }
		}

		/// <summary>
		/// The creation dates criterion used to query event frames
		/// </summary>
		/// <returns>the creation date queries</returns>		
		public AFDateQuery[] CreationDateQueries
		{
			get { return mCreationDateQueries; }
			set { mCreationDateQueries = value; }
		}

		/// <summary>
		/// The string describing the minimum date for Second/Sec, Minute, Hour, Day, Week, Month, Year(year, yr) and today(t)
		/// </summary>
		/// <returns>the minimum date string</returns>		
		public string MinimumModifyDateQueryString
		{
			get { return mMinimumModifyDateQueryString; }
			set { mMinimumModifyDateQueryString = value; }
		}

		/// <summary>
		/// The string describing the maximum date for Second/Sec, Minute, Hour, Day, Week, Month, Year, Year/year/yr
		/// </summary>
		/// <returns>The maximum date string</returns>		
		public string MaximumModifyDateQueryString
		{
			get { return mMaximumModifyDateQueryString; }
			set { mMaximumModifyDateQueryString = value; }
		}

		/// <summary>
		/// The modify dates crterion used to query event frames
		/// </summary>
		/// <returns>The modify date queries</returns>
		public AFDateQuery[] ModifyDateQueries
		{
			get { return mModifyDateQueries; }
			set { mModifyDateQueries = value; }
		}

        /// <summary>
        /// Is there a persisted criteria of a given name.
        /// </summary>
        /// <param name="name">Name of the criteria</param>
        /// <returns>Whether there is a criteria with a given name has been persisted</returns>
        public override bool PersistedDataExists(string name)
		{
			// A null or empty name falls back to the default key.
			if (String.IsNullOrEmpty(name))
				name = kEventFrameMainKey;

			// ensure that we have the most recent version ...
			if (UserSettings.NewVersionPersisted(name, this))
				return true;

			return UserSettings.EventFrameCriteriaExists(name);

		}

        /// <summary>
        /// Saves current criteria in the database so it is available for recall later
        /// </summary>
        public override void SaveCriteria(string name)
		{
			// The query string is captured before saving, so the saved settings include it.
			SaveQuery();

			if (String.IsNullOrEmpty(name))
				name = kEventFrameMainKey;

			// ensure that the object is cleared out for the desired name
			UserSettings.DeleteEventFrameCriteria(name);

			// restore the object
			UserSettings.SaveClass(name, this, Database);
		}

		internal void SaveQuery()
		{
			// A failure while building the query string is ignored. LastAdvancedSearchQuery then
			// keeps its previous value.
			try
			{
				LastAdvancedSearchQuery = AFAdvancedSearchCtrl.GetQueryString(this);
			}
			catch(Exception)
			{}
		}
        
        /// <summary>
        /// Restore criteria object from the database.
        /// </summary>
        public override void RestoreCriteria(string name)
		{
			if (String.IsNullOrEmpty(name))
				name = kEventFrameMainKey;

			string oldVersionFieldName = GetVersionFieldName();

			// The newer format is restored directly, and it is saved again whenever
			// UpgradeCriteria changes it. Anything else loads through the older settings path.
			if (UserSettings.NewVersionPersisted(name, this))
			{
				UserSettings.RestoreClass(name, this.GetType(), this, true, Database);
				if (UpgradeCriteria())
					SaveCriteria(name);
			}
			else
				UserSettings.GetEventFrameCriteria(name, this);
		}

        /// <summary>
        /// Clear all the SearchByFlags.
        /// </summary>
        private void ClearSearchByFlags()
        {
            // the search options are often switching back and forth between the two
            // this insures they never overlap

            mSearchByAttributes = false;
            mSearchByReferenceType = false;
            mSearchByTemplate = false;
            mSearchByCategory = false;
        }

        /// <summary>
        /// Whether to search by Reference Type filter
        /// </summary>
		public bool SearchByReferenceType
		{
			get { return mSearchByReferenceType; }
			// Setting true clears the other three SearchBy flags first, so these search modes stay
			// mutually exclusive. Setting false clears only this flag.
			set { if (value) this.ClearSearchByFlags();  mSearchByReferenceType = value; }
		}

        /// <summary>
        /// Whether the event frame has been acknowledged by the user.
        /// </summary>
        /// <returns>Whether current event frame is acknowledgeable</returns>
        public bool? CanBeAcknowledged
        {
            get { return mCanBeAcknowledged; }
            set { mCanBeAcknowledged = value; }
        }

        /// <summary>
        /// Indicates the event Frame has been acknowledged by the user.
        /// </summary>
        /// <returns>Whether current event frame is acknowledged</returns>
        public bool? IsAcknowledged
        {
            get { return mIsAcknowledged; }
            set { mIsAcknowledged = value; }
        }

        /// <summary>
        /// Indicates that the event frame has been annoated by the user.
        /// </summary>
        /// <returns>Whether current event frame is annotated</returns>
        public bool? IsAnnotated
        {
            get { return mIsAnnotated; }
            set { mIsAnnotated = value; }
        }

        /// <summary>
        /// Indicates the severity levels to query event frames
        /// </summary>
        /// <returns>severity queries</returns>
        public AFSeverityQuery[] Severity
        {
            get { return mSeverity; }
            set { mSeverity = value; }
        }

        /// <summary>
        /// Whether to search by template
        /// </summary>
		public bool SearchByTemplate
		{
			get { return mSearchByTemplate; }
			set { if (value) this.ClearSearchByFlags(); mSearchByTemplate = value; }
		}

        /// <summary>
        /// Whether to search by category
        /// </summary>        
		public bool SearchByCategory
		{
			get { return mSearchByCategory; }
			set { if (value) this.ClearSearchByFlags(); mSearchByCategory = value; }
		}

        /// <summary>
        /// Whether to search by attribute
        /// </summary>
		public bool SearchByAttributes
		{
			get { return mSearchByAttributes; }
			set { if (value) this.ClearSearchByFlags(); mSearchByAttributes = value; }
		}

		/// <summary>
		/// Gets a value indicating whether we are searching in time range or specified range by calling a common function. 
		/// The search string has a higher precedence.
		/// </summary>
		/// <returns>True if search is using time range; false otherwise.</returns>
		private bool GetSearchUsingTimeRange()
		{
			bool rangeSearch = mSearchUsingTimeRange;
			// When the event frame search type is in use, it decides between a time range and a
			// starting time, and the stored flag is ignored.
			if (UseEventFrameSearchType)
			{
				rangeSearch = AFBaseEventFrameCriteria.GetSearchUsingTimeRange(this.SearchType);
			}

			return rangeSearch;
		}

		/// <summary>
		/// Executes Find Object search that is decided by parameter setting and populates the FoundObjects.
		/// </summary>
		/// <param name="startIndex">The start index.</param>
		/// <returns></returns>
		internal AF.IAFList Find(int startIndex)
		{
			AF.IAFList objects = null;

			// indicating find events to searcher class
			if (startIndex >= 0 && !this.DatabaseDependentObjectFailed())
			{
				this.StartingIndex = startIndex;

				// Determine what function to execute as per the parameter setting

				if (SearchByAttributes)
				{
					// search using filter on the attribute
					objects = FindEventFramesByAttribute();
				}
				else if (SearchByCategory)
				{
					objects = FindEventFramesByCategory();
				}
				else if (SearchByTemplate)
				{
					objects = FindEventFramesByTemplate();
				}
				else if (SearchByReferenceType)
				{
					objects = FindEventFramesByReferenceType();
				}
				else if (!QuickSearchUsed)
				{
					objects = Find();
				}
				else
				{
					objects = QuickSearch();
				}
			}			

			return objects;
		}

        /// <summary>
        /// To reset client page reset strings.
        /// </summary>
        internal override void ResetSearch()
        {
            base.ResetSearch();

            // This only acts when paging has moved beyond the first page. It always ends with the
            // starting index at 0, the total at one page and the high-water mark cleared, so the
            // adjustments made before that last assignment have no lasting effect on
            // mMaximumStartingIndex.
            if (mMaximumStartingIndex > 0)
            {
                if (MaximumQueryCount > 0)
                {
                    mMaximumStartingIndex -= MaximumQueryCount;

                    // make sure we have the starting index of the previous page
                    int offSet = mMaximumStartingIndex % MaximumQueryCount;
                    if (offSet > 0)
                        mMaximumStartingIndex -= offSet;
                }
                StartingIndex = 0;
                // Math.Max keeps the total from going negative when MaximumQueryCount is zero or
                // negative.
                TotalCount = Math.Max(0, MaximumQueryCount);
                mMaximumStartingIndex = 0;
            }
        }

        /// <summary>
        /// Deeply Copies the object.
        /// </summary>
        /// <param name="clone">Search criteria object such as AFEventFrameCriteria or AFAnalysisCriteria.</param>
        protected override void DeepCopy(object clone)
		{
            base.DeepCopy(clone);

            AFEventFrameCriteria efClone = clone as AFEventFrameCriteria;

            // The column list is rebuilt from its string form, so the clone gets its own list
            // instead of sharing one. With no stored string, the clone keeps the reference that
            // was copied.
            if (efClone != null && !String.IsNullOrEmpty(this.AttributeColumns))
            {
                // Create a copy AttributeColumnList base on string data
                efClone.AttributeColumnList = AttributeColumns != null ? ElementAttributeColumnList.RestoreElementAttributeColumnList(AttributeColumns) : null;
            }

		}

        /// <summary>
        /// Attribute column list referenced in the current criteria
        /// </summary>
        public ElementAttributeColumnList AttributeColumnList
        {
            get { return mAttributeColumnList; }
            set { mAttributeColumnList = value; }
        }

        /// <summary>
        /// Get attribute column list
        /// </summary>
        public ElementAttributeColumnList GetAttributeColumnList()
        {
            // if empty string, no need to convert return emplty list
            if (String.IsNullOrEmpty(this.AttributeColumns))
            {
                return new ElementAttributeColumnList();
            }

            // if mainlist no null, is already restored and valid.
            if (this.AttributeColumnList != null && this.AttributeColumnList.Count > 0)
            {
                return this.AttributeColumnList;
            }

            // not loaded yet.
            return ElementAttributeColumnList.RestoreElementAttributeColumnList(this.AttributeColumns);
        }

        /// <summary>
        /// Attribute column list referenced in the current criteria
        /// </summary>
        public string AttributeColumns
        {
            get { return mAttributeColumns; }
            set { mAttributeColumns = value; }
        }

        /// <summary>
        /// this is a helper method to allow the control to be able to get the correct startingIndex given a 
        /// status bar "page row" based on a current starting index.
        /// </summary>
        /// <remarks>
        /// if there is nothing to do (ie no next, previous or last request processed), the method returns null
        /// that indicates that the search should be considered "invalid".
        /// </remarks>
        public override IAFList UpdatePage(IWin32Window window, string activeLink, out int startingIndex)
        {
            // This turns the clicked pager link into a row index, worked out from the current
            // StartingIndex, the page size and the known TotalCount. A negative result means there
            // is nothing to do, and the method then returns null.
            startingIndex = AFGridViewPageRow.GetStartingIndex(window, activeLink
                , StartingIndex, MaximumQueryCount, TotalCount, ForceShowOfNext
                , true);

            if (startingIndex >= 0)
            {
				AF.IAFList foundObjects;

				AFGridViewPageRow.LinkCommand lastCommand = AFGridViewPageRow.GetLinkCommand(activeLink);
				// Only Next snaps forward to a page boundary. With a page size of 50, a starting
				// index of 120 has an offset of 20 and moves to 150.
				if (lastCommand == AFGridViewPageRow.LinkCommand.Next && MaximumQueryCount > 0)
				{
					// make sure we have the starting index of the page
					// This will make the earch always return the starting index of the next page, even though we may only want MaximumQueryCount - 1 records
					int offSet = startingIndex % MaximumQueryCount;
					if (offSet > 0)
						startingIndex += (MaximumQueryCount - offSet);
				}

                foundObjects = this.Find(startingIndex);

                // A later page came back empty, so the request ran past the end. This falls back
                // to the start of the previous whole page.
                if (startingIndex > 0 && foundObjects != null && foundObjects.Count <= 0)
                {
					// For example, a starting index of 150 with a page size of 50 gives 150/50*50
					// - 50 = 100. Math.Max keeps the first page at 0. This division assumes
					// MaximumQueryCount is not zero; the check above only guarded the Next snap.
					int prevStartingIndex = Math.Max(0, (((startingIndex / MaximumQueryCount) * MaximumQueryCount) - MaximumQueryCount));
					mMaximumStartingIndex = prevStartingIndex;
					if (MaximumQueryCount < TotalCount)
					{
						// search beyond the end of search ... set searching to "last page"
						if (mMaximumStartingIndex > 0)
							startingIndex = mMaximumStartingIndex;
						else
						{
							startingIndex = Math.Max(0, ((startingIndex / MaximumQueryCount) * MaximumQueryCount) - MaximumQueryCount);
						}
						this.StartingIndex = startingIndex;
						// The total is set to cover exactly the fallback page, so the pager shows
						// it as the last page.
						this.TotalCount = startingIndex + MaximumQueryCount;
					}
					else
						startingIndex = 0;
                }

				// mMaximumStartingIndex records the furthest page reached. ResetSearch reads it to
				// decide whether paging state needs clearing.
				if (startingIndex > mMaximumStartingIndex)
					mMaximumStartingIndex = startingIndex;

				if (foundObjects != null && foundObjects.Count > 0)
					mLastValidStartingIndex = startingIndex;

				return foundObjects;
			}
            return null;
        }


        /// <summary>
        /// This is a special method that queries quickly without paging support, it sets the member variable QuickSearchUsed which
        /// indicates a special state has been set.
        /// </summary>
        public override IAFList QuickSearch()
        {
            IAFList rc = null;
            try
            {
                rc = Find();

            }
            finally
            {
                // This runs after Find's own finally clears the flag, so after a quick search the
                // flag always ends up true, even when Find failed.
                QuickSearchUsed = true;
            }
            return rc;
        }

        /// <summary>
        /// Is the current set of data returned by Find inherently paged?
        /// </summary>
        public override bool Paged()
        {
            // eventframes never uses aggregation style queries, always assumes that each query
            // returns a single page.

            // update on 04/10 ... if count is less than max count assume it's not paged ... this helps
            // in the case where we "clear" the search result (which acts as paged).
            return mPaging || base.Paged() || TotalCount >= MaximumQueryCount;
        }

        /// <summary>
        /// When last valid result in the paged scroll happens to be end of  the file, some controls allow
        /// you to create a "next" link, even if that next page turns out to be invalid ...
        /// </summary>
        public override bool ForceShowOfNext
        {
            get { return true; }
        }

        /// <summary>
        /// Estimates a running total for paging, because the event frame search does not report a
        /// true total. Returns 0 for a null list, a negative starting index or a negative page
        /// size. It only widens the total it already holds, and never narrows it.
        /// </summary>
        private int CalculateTotalCount(AF.IAFList list, int startingIndex, int queryCount)
        {
			int total = 0;
			
			// A search from the first row resets the paging flag before the early-exit checks, so
			// a failed first search never leaves it set.
			if (startingIndex == 0)
				mPaging = false;

			if (list == null || startingIndex < 0 || queryCount < 0)
				return total;

            // We will assume that a full complement of page items just *means* there are more total
            // event frames even though we don't know how many...
            if (startingIndex == 0)
                mPaging = (list.Count >= queryCount);

            // here's the deal - we return actual found page count ... if that
            // is less than the search count - it'll return "true total".  We set page true based
            // on the search count ... always.  if the search count was exactly equal to the number of items
            // on the actual last page, next page will show, but return a count less than the page count
            // used for the "next" search.
            int addition = (list.Count > 0) ? startingIndex + list.Count : 0;

            // treat this as ever expanding, what this means is that in cases where it matters to expand the "total count"
            // we'll do it.
            total = Math.Max(TotalCount, addition);

            // return it
            return total;
        }

        private AFSearchMode GetSearchMode()
		{
			AFSearchMode searchMode = SearchMode;

			if (UseEventFrameSearchType)
			{
				// The in-progress state goes in along with the search type, so the same search
				// type can produce a different search mode.
				searchMode = AFBaseEventFrameCriteria.GetSearchMode(this.SearchType, this.InProgress);
			}

			return searchMode;
		}

		private AFEventFrameSearchMode GetEventFrameSearchMode()
		{
			AFEventFrameSearchMode eventFrameSearchMode = EventFrameSearchMode;

			if (UseEventFrameSearchType)
			{
				eventFrameSearchMode = AFBaseEventFrameCriteria.GetEventFrameSearchMode(this.SearchType, this.InProgress);
			}

			return eventFrameSearchMode;
		}

        /// <summary>
        /// Build an AFEventFrameCriteriaSearch object to pass to the query methods.
        /// </summary>
        /// <returns>AFEventFrameSearch</returns>
        internal OSIsoft.AF.Search.AFEventFrameSearch EventFrameSearchObject
		{
			get
			{
				// Get Query String
				OSIsoft.AF.Search.AFEventFrameSearch eventFrameSearch = null;

				string queryString = AFAdvancedSearchCtrl.RemoveEscapeQuotes(this.LastFullSearchString);
                queryString = AFCommandAction.StripActionMarkers(queryString);

				// Top-level event frames are restricted only when there is no referenced element
				// filter, no analysis filter and no attribute value query. Any of those filters
				// must be able to match child event frames too.
				if (string.IsNullOrEmpty(ReferencedElementNameFilter) && string.IsNullOrEmpty(AnalysisNameFilter) && mAttributeValueQueries == null)
				{
					// A separator is added only when the query already has text, so an empty query
					// does not begin with a separator.
					var connector = String.IsNullOrEmpty(queryString) ? "" : AFCommandAction.CommandsSeparator.ToString();
					queryString = AFSearchFilter.AllDescendants + AFCommandAction.CommandActionSeparator + false.ToString() + connector + queryString;
				}

				// Get camparsion criteria
				IList<AFSearchTokenBase> criteria = AFSearch.ParseQueryString(queryString);

				// Update UI Option Name Filter
                if (!string.IsNullOrEmpty(UIOptionNameFilter) && ApplyTextOptionToNameFilter)
				{
					// When a text option applies to the name, every Name token is rewritten with
					// that option (StartsWith, for example). Other tokens are left as they were.
					for (int i = 0; i < criteria.Count; i++)
					{
						if (criteria[i].Filter == AFSearchFilter.Name)
						{
							criteria[i] = new AFSearchFilterToken(AFSearchFilter.Name, SearchOptions.ApplySearchOption(((AFSearchFilterToken)criteria[i]).Value, TextSearchOption));
						}
					}
				}

				// Construct Event Frame Search Object
				if (GetSearchUsingTimeRange())
				{
					AFTime st = new AFTime(StartTime);
                    AFTime ed = new AFTime(EndTime);

					eventFrameSearch = new OSIsoft.AF.Search.AFEventFrameSearch(Database, UIOptionNameFilter, GetSearchMode(), st, ed, criteria);
				}
				else
				{
					// Duration queries turn the event frame search mode into a start/end window
					// plus an AFSearchMode, because the windowed constructor has no
					// AFEventFrameSearchMode parameter.
					AFDurationQuery[] durationQueries = ValidateQueries(DurationQueries);
					if (durationQueries != null && durationQueries.Length > 0)
					{
						// if any queries together with the in progress event frames mode set, translate according to the rule
						AFTime startAFTime = this.AFStartTime;
						// This is only the initial value. ResolveSearchMode always overwrites the
						// window.
						AFTime endAFTime = AFTime.MaxValue;
						AFSearchMode asdSearchMode = AFSearchMode.None;

						AFEventFrameSearchMode mode = GetEventFrameSearchMode();
						// startAFTime is passed in and written back out. ResolveSearchMode reads
						// its input before it assigns the outputs.
						ResolveSearchMode(Database.PISystem, startAFTime, mode, Database.QueryDate, out startAFTime, out endAFTime, out asdSearchMode);

                        eventFrameSearch = new OSIsoft.AF.Search.AFEventFrameSearch(Database, UIOptionNameFilter, asdSearchMode, startAFTime, endAFTime, criteria);
					}
					else
					{
                        eventFrameSearch = new OSIsoft.AF.Search.AFEventFrameSearch(Database, UIOptionNameFilter, GetEventFrameSearchMode(), AFStartTime, criteria);
					}
				}

				return eventFrameSearch;
			}
		}

        /// <summary>
        /// Use the parameter setting to perform the Ev
        /// </summary>
        /// <returns>EventFrames collection list that matches the search criteria</returns>
        public override IAFList Find()
        {
			AFNamedCollectionList<AFEventFrame> foundList = null;

			try
			{
				if ((this.DatabaseDependentObjectFailed()))
					return foundList;

				// FindObjects gets MaximumQueryCount as its page size. Take caps the list again
				// below, so the page never holds more than one page of rows.
				IEnumerable<AFEventFrame> efs = EventFrameSearchObject?.FindObjects(StartingIndex, false, MaximumQueryCount);

                // Convert to collection list and set total count
                if (efs != null)
                {
                    foundList = new AFNamedCollectionList<AFEventFrame>(Database);

                    foundList?.AddRange(efs.Take(MaximumQueryCount));

                    TotalCount = CalculateTotalCount(foundList, StartingIndex, MaximumQueryCount);
                }
			}
			catch (Exception e)
			{
				// Errors are reported through Status instead of being thrown. In that case the
				// caller receives null, or a list that was only partly built.
				Status = e.Message;
			}
			finally
			{
				// indicate that the last search mode was not "quick search"
				QuickSearchUsed = false;
			}
            	
            return foundList;
        }
		/// <summary>
		/// This function resolves the combination of AFTime, AFSearchMode and AFEventFrameSearchMode into an equivalent
		/// AFTime, AFSearchMode pair only.  This is useful because AFSearch has been adopted for event frames also - we wanted
		/// to keep the fall through case backwardsly compatible.
		/// </summary>
		/// <param name="startTime">Input supplied by the user</param>
		/// <param name="searchMode">Input supplied by the user</param>
		/// <param name="queryDate">Input supplied by the user</param>
		/// <param name="startAFTime">Resolved start AFTime</param>
		/// <param name="endAFTime">Resolved end AFTime</param>
		/// <param name="afsearchMode">Resolved AFSearchMode</param>
		internal static void ResolveSearchMode(PISystem system, AFTime startTime, AFEventFrameSearchMode searchMode, AFTime queryDate, out AFTime startAFTime, out AFTime endAFTime, out AFSearchMode afsearchMode)
		{
			// Each event frame mode maps to a window that is open on one side. Backward modes get
			// [MinValue, startTime] and forward modes get [startTime, MaxValue]. The search mode
			// chosen for each case stands as the mapping shows; for instance, ForwardFromStartTime
			// maps to BackwardFromStartTime.
			switch (searchMode)
			{
				case AFEventFrameSearchMode.BackwardFromStartTime:
                    {
                        startAFTime = AFTime.MinValue;
                        endAFTime = startTime;
                        afsearchMode = AFSearchMode.BackwardFromStartTime;
                    }
                    return;

				case AFEventFrameSearchMode.ForwardFromStartTime:
					{
                        startAFTime = startTime;
                        endAFTime = AFTime.MaxValue;
                        afsearchMode = AFSearchMode.BackwardFromStartTime;
					}
					return;

				case AFEventFrameSearchMode.BackwardFromEndTime:
					{
                        startAFTime = AFTime.MinValue;
                        endAFTime = startTime;
                        afsearchMode = AFSearchMode.ForwardFromStartTime;
					}
					return;

				case AFEventFrameSearchMode.ForwardFromEndTime:
					{
                        startAFTime = startTime;
                        endAFTime = AFTime.MaxValue;
                        afsearchMode = AFSearchMode.ForwardFromStartTime;
					}
					return;

				case AFEventFrameSearchMode.BackwardInProgress:
					{
                        startAFTime = AFTime.MinValue;
                        endAFTime = startTime;
                        afsearchMode = AFSearchMode.Overlapped;
					}
					return;

				case AFEventFrameSearchMode.ForwardInProgress:
					{
                        startAFTime = startTime;
                        endAFTime = AFTime.MaxValue;
                        afsearchMode = AFSearchMode.Overlapped;
					}

					return;
			}
            // Any mode not listed (including AFEventFrameSearchMode.None) gets the same window as
            // BackwardFromStartTime.
            startAFTime = AFTime.MinValue;
            endAFTime = startTime;
            afsearchMode = AFSearchMode.BackwardFromStartTime;
		}

		/// <summary>
		/// This flag is used to invalidate search root processing in the property page.  
		/// It is needed because the root search object might not exist at the time the root is
		/// specified - having this flag indicates that the search root must be refreshed at actual 
		/// search time, or more specifically, when the application sets the Database object.
		/// </summary>
		public bool IsTransientRoot
		{
			get { return mIsTransientRoot; }
			set { mIsTransientRoot = value; }
		}

		/// <summary>
		/// This stores the transient root object, if any, though it could also store the non-transient object (when IsTransientRoot is false).
		/// </summary>
		public string TransientRoot
		{
			get { return mTransientRoot; }
			set { mTransientRoot = value; }
		}

		/// <summary>
		/// Contains the attribute value queries in string format.
		/// </summary>
		public string ValueQueryString
		{
			get { return mValueQueryString; }
			internal set { mValueQueryString = value; }
		}


		private string mValueQueryString = null;

		/// <summary>
		/// Contains the attribute value queries
		/// </summary>
		public AFAttributeValueQuery[] AttributeValueQueries
		{
			get { return mAttributeValueQueries; }
			set { mAttributeValueQueries = value; }
		}

		private AFAttributeValueQuery[] mAttributeValueQueries = null;

		/// <summary>
		/// This resolves the stored root description into an event frame once a database is
		/// available. IsTransientRoot is always cleared in finally, so the lookup runs only once,
		/// even after a failure or an empty root.
		/// </summary>
		internal void UpdateRootWithTransient()
		{
			if (!IsTransientRoot)
				return;

			try
			{
				if (String.IsNullOrEmpty(TransientRoot) || !AFHelper.AFValid(Database))
				{
					SearchRoot = null;
					return;
				}

				try
				{
                    SearchRoot = AFObject.FindObject(TransientRoot, Database) as AFEventFrame;
				}
				catch (Exception)
				{
					SearchRoot = null;
				}
			}
			finally
			{
				IsTransientRoot = false;
			}
		}

        /// <summary>
        /// Obtain the AFEventFRame object for the root event frame.  This does NOT parse the root (it assumes the 
        /// root controls have already parsed the root), this method attempts to fetch the EventFrame object.
        /// </summary>
        public AFEventFrame GetRootEventFrame()
        {
            AFEventFrame ef = null;

            // objects stored NOT as transients (they are persisted objects) are easy
            if (!IsTransientRoot)
            {
                ef = this.SearchRoot;
                // if the system changed, then fetch by path
                if (ef != null && !object.Equals(ef.Database, Database))
                {
                    if (Database != null)
                    {
                        string path = ef.GetPath(ef.Database);
                        if (!String.IsNullOrEmpty(path))
                            ef = AFObject.FindObject(path, Database) as AFEventFrame;
                        else
                            return null;
                    }
                    else
                        return null;
                }

                // return the value if we have it
                return ef;
            }

            if (String.IsNullOrEmpty(TransientRoot))
                return null;

            // Lookup failures on the transient root are swallowed, and the result is then null.
            try
            {
                ef = AFObject.FindObject(TransientRoot, Database) as AFEventFrame;
            }
            catch (Exception)
            {
                // ignore
            }

            return ef;
        }

        /// <summary>
        /// Find Event Frames using AFReferenceType property values.
        /// </summary>
        /// <returns>EventFrames that match the search criteria with reference type filter by calling static AFEventFrame.FindEventFrames method</returns>
        public AF.IAFList FindEventFramesByReferenceType()
		{
			// reference type should be either a path or has already been decayed into a path through the UI controls that set it.
			AFEventFrame ef = GetRootEventFrame();

			// A reference type search needs both a reference type and a root. Without either it
			// returns null rather than an empty list.
			if ((ReferenceType == null) || (ef == null))
				return null;

			AFDatabase db = ef.Database;
			if (db == null)
			{
				return null;
			}

			AF.IAFList foundList = null;

			try
			{
				if ((this.DatabaseDependentObjectFailed()))
					return foundList;

                List<AFSearchTokenBase> tokens = new List<AFSearchTokenBase>{
                    new AFSearchFilterToken(AFSearchFilter.Root, ef.GetPath(db)),
                    new AFSearchFilterToken(AFSearchFilter.ReferenceType, ReferenceType.GetPath(db)),
                    new AFSearchFilterToken(AFSearchFilter.AllDescendants, false.ToString()),
                };

				// The search uses MaxValue as its start and no page size. The loop below stops at
				// MaximumQueryCount instead, so a page size of zero or less still stops after one
				// row.
				using ( OSIsoft.AF.Search.AFEventFrameSearch ss = new OSIsoft.AF.Search.AFEventFrameSearch(db, string.Empty, AFEventFrameSearchMode.BackwardFromStartTime, AFTime.MaxValue, tokens))
				{
					// cache for faster response time
                    ss.CacheTimeout = TimeSpan.FromMinutes(5);

					// The results list is owned by the root event frame that the search runs from.
					foundList = new AFCollectionList<AFEventFrame>(ef);

					foreach (AFEventFrame f in ss.FindObjects(StartingIndex, false, 0))
					{
						foundList.Add(f);
						if (foundList.Count >= MaximumQueryCount)
							break;
					}
				}

				// The total is estimated from the rows on this page, because the search itself
				// reports no total.
				TotalCount = CalculateTotalCount(foundList, StartingIndex, MaximumQueryCount);
			}
			finally
			{
				// indicate that the last search mode was not "quick search"
				QuickSearchUsed = false;
			}

			return foundList;
		}

		/// <summary>
		/// Find Event Frames using Template property values.
		/// </summary>
		/// <returns>EventFrames that match the search criteria with template filter by calling the static AFEventFrame.FindEventFrames</returns>
        public AF.IAFList FindEventFramesByTemplate()
        {
            // The template's own database takes precedence over Database, so a template from
            // another database is searched where it lives.
            AFDatabase db = ElementTemplate == null ? Database : ElementTemplate.Database;

            if (db == null)
                return null;

            AF.IAFList foundList = null;

            try
            {
                if ((this.DatabaseDependentObjectFailed()))
                    return foundList;

                if (ElementTemplate != null)
                {
                    // Templates whose instance type is not AFEventFrame return an empty list with
                    // a total of zero rather than null.
                    if (ElementTemplate.InstanceType == typeof(AFEventFrame))
                    {
                        int totalSearchCount = 0;
                        AF.IAFList untypedInstances = ElementTemplate.FindInstantiatedElements(false, SortField, SortOrder, StartingIndex, MaximumQueryCount, out totalSearchCount);

                        if (untypedInstances != null)
                        {
                            if (untypedInstances is AFNamedCollectionList<AFEventFrame>)
                            {
                                foundList = untypedInstances;
                            }
                            else
                            {
                                foundList = new AFNamedCollectionList<AFEventFrame>();

                                // Instances that are not event frames are dropped, so the page can
                                // be shorter than MaximumQueryCount.
                                foreach (AFBaseElement be in untypedInstances)
                                {
                                    AFEventFrame ef = be as AFEventFrame;
                                    if (ef != null)
                                        foundList.Add(ef);
                                }
                            }
                        }
                        else
                        {
                            foundList = new AFNamedCollectionList<AFEventFrame>();
                            TotalCount = 0;

                            return foundList;
                        }
                    }
                    else
                    {
                        foundList = new AFNamedCollectionList<AFEventFrame>();
                        TotalCount = 0;
                        return foundList;
                    }
                }
                else
                {
                    foundList = AFEventFrame.FindEventFrames(db, GetRootEventFrame(), null, AFSearchField.ElementTemplate, SearchFullHierarchy, AFSortField.Name, AFSortOrder.Ascending, StartingIndex, MaximumQueryCount);
                }

                TotalCount = CalculateTotalCount(foundList, StartingIndex, MaximumQueryCount);
            }
            finally
            {
                // indicate that the last search mode was not "quick search"
                QuickSearchUsed = false;
            }

            return foundList;
        }

		/// <summary>
		/// Find Event Frames using element category property values.
		/// </summary>
		/// <returns>EventFrames that match the search criteria with category filter by calling the static AFEventFrame.FindEventFrames method</returns>
        public AF.IAFList FindEventFramesByCategory()
        {
            AFEventFrame ef = GetRootEventFrame();
            // The database comes from the root first, then from Database, then from the category.
            AFDatabase db = ef == null ? Database : ef.Database;

            if (db == null)
                db = (ElementCategory == null) ? Database : ElementCategory.Database;

            if (db == null)
                return null;

            AF.IAFList foundList = null;

            try
            {
                if ((this.DatabaseDependentObjectFailed()))
                    return foundList;

                List<AFSearchTokenBase> tokens = new List<AFSearchTokenBase>(4);

                if (ef != null)
                {
                    tokens.Add(new AFSearchFilterToken(AFSearchFilter.Root, ef.GetPath(db)));
                }
                // When ElementCategory is null, the token is built with a null path.
                tokens.Add(new AFSearchFilterToken(AFSearchFilter.ElementCategory, ElementCategory?.GetPath(db)));
                tokens.Add(new AFSearchFilterToken(AFSearchFilter.AllDescendants, (SearchFullHierarchy && ef != null).ToString()));
                // The search is limited to top-level event frames unless the full hierarchy is
                // searched under an actual root.
                if (!SearchFullHierarchy || ef == null)
                {
                    tokens.Add(new AFSearchFilterToken(AFSearchFilter.AllDescendants, false.ToString()));
                }
                using (OSIsoft.AF.Search.AFEventFrameSearch ss = new OSIsoft.AF.Search.AFEventFrameSearch(db, string.Empty, AFEventFrameSearchMode.BackwardFromStartTime, AFTime.MaxValue, tokens))
                {
                    // cache for faster response time
                    ss.CacheTimeout = TimeSpan.FromMinutes(5);

                    // The list is owned by the root when there is one, otherwise by the database.
                    foundList = new AFCollectionList<AFEventFrame>(ef == null ? (AFObject)db : ef);

                    foreach (AFEventFrame f in ss.FindObjects(StartingIndex, false, 0))
                    {
                        foundList.Add(f);
                        if (foundList.Count >= MaximumQueryCount)
                            break;
                    }
                }

                TotalCount = CalculateTotalCount(foundList, StartingIndex, MaximumQueryCount);
            }
            finally
            {
                // indicate that the last search mode was not "quick search"
                QuickSearchUsed = false;
            }
            return foundList;
        }

        /// <summary>
        /// Find elements using AFAttribute property values.
        /// </summary>
        /// <returns>Elements that match the search criteria that is filtered by attribute by calling the static AFElement.FindElements method</returns>
		public AF.IAFList FindEventFramesByAttribute()
		{
			// quick check to see if there's something to query on
			if (AttributeValueQueries == null || AttributeValueQueries.Length == 0)
				return null;

			AFNamedCollectionList<AFEventFrame> foundList = null;
			try
			{
                List<AFAttributeValueQuery> queries = new List<AFAttributeValueQuery>();
                mAttributeValueQueries = this.AttributeValueQueries;

				if (mAttributeValueQueries != null && mAttributeValueQueries.Length > 0)
				{
					string valueError = null;
					AFAttributeValueQuery searchValue;
                    searchValue = default(AFAttributeValueQuery);

                    // only perform a query if there are valid queries ... otherwise, there will be no results
                    if (!AFSearchOperationCtrl.ValidQueries(mAttributeValueQueries, ref valueError, out queries, out searchValue))
						return null;

                    if (queries.Count > 0)
                    {
                        OSIsoft.AF.Search.AFEventFrameSearch ss = null;

                        // The value queries are only validated here. The search itself runs on the
                        // last full query string, which is expected to contain them already.
                        string queryString = AFAdvancedSearchCtrl.RemoveEscapeQuotes(this.LastFullSearchString);
                        queryString = AFCommandAction.StripActionMarkers(queryString);

                        if (GetSearchUsingTimeRange())
                        {
                            AFTime st = new AFTime(StartTime);
                            AFTime ed = new AFTime(EndTime);

                            ss = new OSIsoft.AF.Search.AFEventFrameSearch(Database, UIOptionNameFilter, GetSearchMode(), st, ed, queryString);
                        }else
                            ss = new OSIsoft.AF.Search.AFEventFrameSearch(Database, UIOptionNameFilter, GetEventFrameSearchMode(), AFStartTime, queryString);

                        IEnumerable<AFEventFrame> efs = ss?.FindObjects(StartingIndex, false, MaximumQueryCount);

                        // Convert to collection list and set total count
                        if (efs != null)
                        {
                            foundList = new AFNamedCollectionList<AFEventFrame>(Database);

                            foundList?.AddRange(efs.Take(MaximumQueryCount));

                            TotalCount = CalculateTotalCount(foundList, StartingIndex, MaximumQueryCount);
                        }
                    }
                }
			}
			catch (Exception e)
			{
				Status = e.Message;
			}
			finally
			{
				// indicate that the last search mode was not "quick search"
				QuickSearchUsed = false;
			}

			return foundList;
		}
        
		///<summary>
		/// Determines whether a duration query is valid; every query is treated as valid.
		///</summary>
		static internal bool ValidQuery(AFDurationQuery query)
		{		
			return true;
		}


		///<summary>
		/// This method takes an inbound AFDurationQuery[] and sees which of the queries are valid
		/// and returns a collection of valid duration queries. If none of the queries are valid
		/// null is returned.
		///</summary>
		static internal AFDurationQuery[] ValidateQueries(AFDurationQuery[] queries)
		{
			List<AFDurationQuery> durations = new List<AFDurationQuery>();
			if (queries != null && queries.Length > 0)
			{
				foreach (AFDurationQuery d in queries)
				{
					if (AFEventFrameCriteria.ValidQuery(d))
						durations.Add(d);
				}
			}

			// An empty or null input, or one where every query is rejected, gives null rather than
			// an empty array. Callers test for null or zero length.
			if (durations == null || durations.Count <= 0)
				return null;

			return durations.ToArray();
		}

        #region IElementAttributeParent Members

        protected override bool DatabaseDependentObjectFailed()
        {
            bool rc = base.DatabaseDependentObjectFailed();
            if (rc)
                return rc;

            // A root string that cannot be found, or that belongs to another database, fails the
            // whole search and writes a message to Status.
            if (!String.IsNullOrEmpty(RootEventFrameString)) 
			{
                AFEventFrame efRoot = AFObject.FindObject(RootEventFrameString, Database) as AFEventFrame;
                if (efRoot == null || !object.Equals(Database, efRoot.Database))
				{
					Status = string.Format(Properties.Resources.ERR_RootIsNotValidForDatabase
						, RootEventFrameString, (Database != null ? Database.Name : Properties.Resources.TYPE_Null));
					return true;
				}
			}
			if(!String.IsNullOrEmpty(ValueQueryString))
			{
				// The attribute value check runs only when a value query string exists but no
				// parsed queries do.
				if (AttributeValueQueries == null || AttributeValueQueries.Length == 0)
				{
				  if (!AFSearchOperationCtrl.ValidAttributeValueQueries(this.AttributeValueQueries))
					{
						Status = string.Format(Properties.Resources.ERR_AttributeValueQueriesNotValidForDatabase
							, (Database != null ? Database.Name : Properties.Resources.TYPE_Null));
						return true;
					}
				}
			}
			return false;
        }

        #endregion
    }
}
