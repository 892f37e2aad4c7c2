/*
 * Wraps an event frame search for the AF UI. It holds an AFEventFrameCriteria, created on first
 * use, runs it to fill a list of event frames, and saves or restores it under a settings key built
 * by GetPersistName. DoSearch zeroes the total count and replaces the results through
 * FindEventFrames, which may first swap in criteria parsed from the last advanced search query,
 * then hands control to the base class. The load, delete and exists checks each try the newer
 * settings format before the older event frame subkey. Results can also be added or removed one
 * frame at a time, with an optional list-changed notification.
 */
using OSIsoft.AF.EventFrame;
using OSIsoft.AF.UI.PropertyPage;
using OSIsoft.AF.UI.Search;
using System;
using System.Collections.Generic;

namespace OSIsoft.AF.UI
{
    /// <summary>
    /// This is the interface that AF SDK will call when event frame search is displayed.  This provides
    /// capabilites to create the search query, populate the list, etc.
    /// </summary>
    public class AFEventFrameSearch : AFSearchBase, IElementAttributeParent
    {
        #region Construction and local data
        /// <summary>
        /// Constructor
        /// </summary>
        /// <param name="database">The database to use for the event frame search criteria</param>
        public AFEventFrameSearch(AFDatabase database)
            : base(database)
        {
            // Both constructors mark the search contents as event frames after the base
            // constructor has run.
            this.SetSearchContentsIdentity(AFIdentity.EventFrame);
        }

        /// <summary>
        /// Constructor
        /// </summary>
        /// <param name="database">The database to use for the event frame search criteria</param>
        /// <param name="useNameForText">Used to mean the user entered event frame name is to be matched against a parsed query</param>
        public AFEventFrameSearch(AFDatabase database, bool useNameForText)
            : base(database, useNameForText)
        {
            this.SetSearchContentsIdentity(AFIdentity.EventFrame);
        }

        #endregion

        #region IObjectStore (Persistence) and related methods
        private const string kEventFrameClassKey = "EventFrameSearches";
        private const string kEventFrameMainKey = "EventFrame";

        /// <summary>
        /// Always true, so this search reports that its criteria may be persisted.
        /// </summary>
        protected override bool AllowPersistence
        {
            get { return true; }
        }

        #endregion

        #region Search Criteria
        protected AFEventFrameCriteria mAFEventFrameCriteria;
        /// <summary>
        /// Gets/sets the AFEventFrameCriteria object used for this search:
        /// </summary>
        public override OSIsoft.AF.UI.Search.AFBaseSearchCriteria BaseSearchCriteria
        {
            get { return mAFEventFrameCriteria; }
            // Values that are not AFEventFrameCriteria, including null, are ignored and the
            // current criteria stays in place.
            set
            {
                var baseEventFrameCriteria = value as OSIsoft.AF.UI.AFEventFrameCriteria;
                if (baseEventFrameCriteria != null)
                {
                    mAFEventFrameCriteria = baseEventFrameCriteria;
                }
            }
        }

        public override AFIdentity SearchIdentity => AFIdentity.EventFrameSearch;

        public ElementAttributeColumnList AttributeColumnList
        {
            get 
            { 
                // Reading AFEventFrameCriteria creates criteria when none exists, so the column
                // list is read from that criteria.
                if (AFEventFrameCriteria != null)
                {
                    return AFEventFrameCriteria.AttributeColumnList;
                }
                return null;
            }
            set
            {
                if (AFEventFrameCriteria != null)
                {
                    AFEventFrameCriteria.AttributeColumnList = value;
                }
            }
        }

        public ElementAttributeColumnList GetAttributeColumnList()
        {
            if (AFEventFrameCriteria != null)
            {
                return AFEventFrameCriteria.GetAttributeColumnList();
            }
            // Returns an empty list rather than null, unlike the AttributeColumnList getter.
            return new ElementAttributeColumnList();
        }

        public string AttributeColumns
        {
            get 
            { 
                if (AFEventFrameCriteria != null)
                {
                    return AFEventFrameCriteria.AttributeColumns;
                }
                return null;
            }
            set
            {
                if (AFEventFrameCriteria != null)
                {
                    AFEventFrameCriteria.AttributeColumns = value;
                }
            }
        }

        #region Use of AFEventFrameCriteria for Search
        /// <summary>
        /// Used to determine if afobject should be dynamically added to Search, below
        /// </summary>
        /// <param name="afobject"></param>
        /// <param name="callListChanged"></param>
        /// <returns>Returns whether or not the event frame was added</returns>
        public override bool AddToSearchResults(object afobject, bool callListChanged)
        {
            var eventFrame = afobject as OSIsoft.AF.EventFrame.AFEventFrame;
            // Only non-temporary event frames are added, and a frame already in the results is not
            // added again; the non-generic IList Contains and Add are used on the results.
            if (eventFrame != null && !eventFrame.IsTemporary && SearchResults != null && !((System.Collections.IList)SearchResults).Contains(eventFrame))
            {
                ((System.Collections.IList)SearchResults).Add(eventFrame);
                if (callListChanged)
                {
                    // The notification passes the original object and true to mark an addition.
                    IssueListChanged(afobject, true);
                }

                return true;
            }

            return false;
        }

        public override bool RemoveFromSearchResults(object afobject, bool callListChanged)
        {
            var eventFrame = afobject as OSIsoft.AF.EventFrame.AFEventFrame;
            // Membership is not checked, so this returns true for any event frame when results
            // exist, even if the frame was not in the list.
            if (eventFrame != null && SearchResults != null)
            {
                ((System.Collections.IList)SearchResults).Remove(eventFrame);
                if (callListChanged)
                {
                    IssueListChanged(afobject, false);
                }

                return true;
            }

            return false;
        }
        /// <summary>
        /// The single-argument overloads never raise a list-changed notification.
        /// </summary>
        public override bool AddToSearchResults(object afobject)
        {
            return AddToSearchResults(afobject, false);
        }
        public override bool RemoveFromSearchResults(object afobject)
        {
            return RemoveFromSearchResults(afobject, false);
        }

        /// <summary>
        /// Builds a key of the form group\name, where name falls back to "EventFrame" for an
        /// unnamed search and group is the owning searches' PersistName, or "EventFrameSearches"
        /// without an owner; an unnamed search with no owner gives "EventFrameSearches\EventFrame".
        /// </summary>
        private string GetPersistName()
        {
            string name = Name;
            if (string.IsNullOrEmpty(name))
            {
                name = AFEventFrameSearch.kEventFrameMainKey;
            }
            string sGroup = AFEventFrameSearch.kEventFrameClassKey;
            if (AFBaseSearches != null)
            {
                sGroup = AFBaseSearches.PersistName;
            }

            name = string.Format(@"{0}\{1}", sGroup, name);
            return name;
        }

        public override bool PersistedDataExists
        {
            get
            {
                string name = GetPersistName();

                if (string.IsNullOrEmpty(name))
                {
                    return false;
                }

                // Criteria must exist before the check, because NewVersionPersisted takes the
                // criteria object.
                if (AFEventFrameCriteria == null)
                {
                    AFEventFrameCriteria = new AFEventFrameCriteria(Database, true);
                }

                // The newer format is checked first; the older event frame subkey is only the
                // fallback.
                if (OSIsoft.AF.UI.UserSettings.NewVersionPersisted(name, mAFEventFrameCriteria))
                {
                    return true;
                }

                return OSIsoft.AF.UI.UserSettings.EventFrameSubKeyExists(name);
            }
        }

        internal override void DeletePersistedData()
        {
            string name = GetPersistName();

            // Deletes the newer-format key when present, otherwise the older criteria entry if one
            // exists, then lets the base class remove its own data.
            if (mAFEventFrameCriteria != null && OSIsoft.AF.UI.UserSettings.NewVersionPersisted(name, mAFEventFrameCriteria))
            {
                OSIsoft.AF.UI.UserSettings.DeleteClassKey(name, mAFEventFrameCriteria);
            }
            else if (OSIsoft.AF.UI.UserSettings.EventFrameCriteriaExists(name))
            {
                OSIsoft.AF.UI.UserSettings.DeleteEventFrameCriteria(name);
            }

            base.DeletePersistedData();
        }

        public override void LoadPersistedCriteria()
        {
            // Ensures there is a criteria object for the restore calls below to fill.
            if (AFEventFrameCriteria == null)
            {
                AFEventFrameCriteria = new AFEventFrameCriteria(Database, true);
            }

            string name = GetPersistName();

            if (string.IsNullOrEmpty(name))
            {
                return;
            }

            if (OSIsoft.AF.UI.UserSettings.NewVersionPersisted(name, mAFEventFrameCriteria))
            {
                mAFEventFrameCriteria.RestoreCriteria(name);
            }
            else
            {
                if(OSIsoft.AF.UI.UserSettings.EventFrameSubKeyExists(name))
                {
                    // The older format fills the criteria by reference, so the field may end up
                    // holding a different object.
                    OSIsoft.AF.UI.UserSettings.GetEventFrameCriteria(name, ref mAFEventFrameCriteria);
                }
            }
        }

        public override void PersistCriteria()
        {
            // Searches flagged SpecialInternalUse never write their criteria.
            if (SpecialInternalUse == true)
            {
                return;
            }
            if (AFEventFrameCriteria != null)
            {
                string name = GetPersistName();
                // The older-format entry under the same key is deleted before saving, so old and
                // new data do not sit under one key.
                OSIsoft.AF.UI.UserSettings.DeleteEventFrameCriteria(name);
                mAFEventFrameCriteria.SaveCriteria(name);
                base.PersistCriteria();
            }
        }
        #endregion
        #endregion

        #region Search AFObject
        /// <summary>
        /// The getter never returns null: on first read it creates criteria for Database with true.
        /// Setting null is allowed and the next read replaces it with fresh criteria.
        /// </summary>
        public AFEventFrameCriteria AFEventFrameCriteria
        {
            get
            {
                if (this.mAFEventFrameCriteria == null)
                {
                    this.mAFEventFrameCriteria = new AFEventFrameCriteria(Database, true);
                }
                return this.mAFEventFrameCriteria;
            }
            set
            {
                this.mAFEventFrameCriteria = value;
            }
        }
        protected AFNamedCollectionList<AFEventFrame> mEventFrames = new AFNamedCollectionList<AFEventFrame>();

        public AFNamedCollectionList<AFEventFrame> EventFrames
        {
            get
            {
                // When InitialList reports the list as the initial one, it is replaced by a new
                // list bound to Database.
                if (InitialList(mEventFrames))
                {
                    mEventFrames = new AFNamedCollectionList<AFEventFrame>(Database);
                }
                return mEventFrames;
            }
            set
            {
                // Null becomes an empty list bound to Database, so EventFrames does not hold null
                // after a set.
                if (value == null)
                    mEventFrames = new AFNamedCollectionList<AFEventFrame>(Database);
                else
                    mEventFrames = value;
            }
        }

        /// <summary>
        /// Gets or sets the search results as <see cref="IAFList"/>.
        /// </summary>
        public override IAFList SearchResults
        {
            get
            {
                return EventFrames;
            }
            set
            {
                // A value of any other list type becomes null here, which the EventFrames setter
                // turns into an empty list.
                EventFrames = value as AFNamedCollectionList<AFEventFrame>;
            }
        }

        internal override void DoSpecialInternalUseAction()
        {
            base.DoSpecialInternalUseAction();
            // After the base action, RemoveDeletedObjects runs on the existing results instead of
            // a new query.
            RemoveDeletedObjects();
        }

        public override void DoSearch(bool bInvokeSearchUpdated, SearchUpdatedEventArgs e)
        {
            if (SpecialInternalUse == true)
            {
                DoSpecialInternalUseAction();
                return;
            }

            // TotalCount is zeroed so the check below can tell whether FindEventFrames set it; if
            // it is still 0, the number of returned frames is used, so a search returning 25
            // frames without setting it ends with TotalCount 25.
            AFEventFrameCriteria.TotalCount = 0;
            this.EventFrames = FindEventFrames();

            // If AFEventFrameSearchCriteria.TotalCount was not set, do it here:
            if (this.mEventFrames != null && this.AFEventFrameCriteria != null && this.AFEventFrameCriteria.TotalCount == 0)
            {
                this.AFEventFrameCriteria.TotalCount = this.mEventFrames.Count;
            }

            base.DoSearch(bInvokeSearchUpdated, e);
        }

        public AFNamedCollectionList<AFEventFrame> FindEventFrames()
        {
            var searchCriteria = AFEventFrameCriteria;

            // A stored advanced query is parsed into new criteria that replace the field, so later
            // reads and persistence use the parsed criteria; if parsing returns null, the current
            // criteria is used.
            if (!String.IsNullOrEmpty(searchCriteria.LastAdvancedSearchQuery))
            {
                var advCriteria = AFAdvancedSearchCtrl.GetEventFrameCriteria(searchCriteria.LastAdvancedSearchQuery, searchCriteria.Database);
                if (advCriteria != null)
                {
                    this.mAFEventFrameCriteria = advCriteria;
                    searchCriteria = advCriteria;
                }
            }
            return OSIsoft.AF.UI.AFEventFrameSearchCriteria.FindEventFrames(searchCriteria);
        }
        #endregion

        public override void SortSearchResults()
        {
            // Sorting is skipped for collections that AFHelper.PagedCollection reports as paged.
            if (EventFrames != null && !AFHelper.PagedCollection(EventFrames))
            {
            	EventFrames.Sort();
            }
        }
    }
}
