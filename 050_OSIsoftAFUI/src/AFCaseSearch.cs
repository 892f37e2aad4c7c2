/*
 * Searches for the AFCase objects of one AFAnalysis and keeps the results in a named list that the
 * base search class works with. The criteria object is created lazily from the current analysis,
 * whether it is first reached through the property, a persistence member or DeletePersistedData.
 * Setting Analysis later also pushes the new value into criteria that already exist. DoSearch runs
 * FindCases sorted by name ascending, stores the list in Cases, records its count on the criteria,
 * then hands off to the base class. Persistence saves and restores criteria under the key chosen
 * by GetPersistName, and failures are swallowed.
 */
using System;
using System.Collections.Generic;
using OSIsoft.AF;
using OSIsoft.AF.Analysis;
using OSIsoft.AF.Search;
using OSIsoft.AF.Data;
using OSIsoft.AF.Asset;
using OSIsoft.AF.EventFrame;
using OSIsoft.AF.Time;

namespace OSIsoft.AF.UI
{
    /// <summary>
    /// A Case Search object holds the criteria of a case search, knows its search name and its AF database,
    /// and contains the resulting cases of a search.
    /// </summary>
    /// <seealso cref="AFSearchBase">OSIsoft.AF.UI.AFSearchBase</seealso>
	public class AFCaseSearch : AFSearchBase
	{
		#region Construction

	    /// <summary>
		///  Construct an AFCaseSearch object.
		/// </summary>
		/// <param name="analysis">An AFAnalysis reference from which to search cases. The AFDatabase
		///   is extracted from this.</param>
	    /// <returns>AFCaseSearch instance.</returns>
		public AFCaseSearch(AFAnalysis analysis) : base(analysis.Database)
		{
            // The criteria object is not built here; it is created on first access from whatever
            // analysis is stored at that moment.
            mAnalysis = analysis;
			SetSearchContentsIdentity(AFIdentity.Case);
		}

        /// <summary>
        ///  Construct an AFCaseSearch object.
        /// </summary>
        /// <param name="analysis">An AFAnalysis reference from which to search cases. The AFDatabase
        ///   is extracted from this.</param>
        /// <param name="useNameForText">Used to indicate whether the search name should be
        ///   created with the text of the search criteria.</param>
        /// <returns>AFCaseSearch instance.</returns>
		public AFCaseSearch(AFAnalysis analysis, bool useNameForText)
            : base(analysis.Database, useNameForText)
		{
            mAnalysis = analysis;
			SetSearchContentsIdentity(AFIdentity.Case);
		}
		#endregion

        /// <summary>
        /// Gets the identity of the object.
        /// </summary>
        public override AFIdentity SearchIdentity
        {
            // This names the search object itself, while the constructors mark its contents as
            // AFIdentity.Case.
            get { return AFIdentity.CaseSearch; }
        }

        /// <summary>
        /// Add to search results, optionally call OnListChanged.
        /// </summary>
        /// <param name="afobject">Object to add.</param>
        /// <param name="callListChanged">True to call OnListChanged method.</param>
        /// <returns>True if afobject has been added.</returns>
        public override bool AddToSearchResults(object afobject, bool callListChanged)
        {
            // Anything that is not an AFCase, including null, is rejected and returns false
            // without touching the list. Duplicates are refused through Contains, so adding the
            // same case twice returns true and then false.
            AFCase theCase = (afobject as AFCase);
            if (theCase != null && SearchResults != null && !SearchResults.Contains(theCase))
            {
                SearchResults.Add(theCase);
                if (callListChanged)
                {
                    // Listeners are notified only when callListChanged is true, and only after the
                    // list already holds the case.
                    IssueListChanged(afobject, true);
                }
                return true;
            }
            return false;
        }

        /// <summary>
        /// Remove from search results, optionally call OnListChanged.
        /// </summary>
        /// <param name="afobject">Object to remove.</param>
        /// <param name="callListChanged">True to call OnListChanged method.</param>
        /// <returns>True if afobject has been removed.</returns>
        public override bool RemoveFromSearchResults(object afobject, bool callListChanged)
        {
            AFCase theCase = (afobject as AFCase);
            if (theCase != null && SearchResults != null)
            {
                // The outcome of Remove is not inspected, so true is returned for any AFCase while
                // a result list exists, whether or not that case was in it.
                SearchResults.Remove(theCase);
                if (callListChanged)
                {
                    IssueListChanged(afobject, false);
                }
                return true;
            }
            return false;
        }

        /// <summary>
        /// Add to search results.
        /// </summary>
        /// <param name="afobject">Object to add.</param>
        /// <returns>True if afobject has been added.</returns>
        public override bool AddToSearchResults(object afobject)
        {
            // The overloads without the flag never raise a list-changed notification.
            return AddToSearchResults(afobject, false);
        }

        /// <summary>
        /// Remove from search results.
        /// </summary>
        /// <param name="afobject">Object to remove.</param>
        /// <returns>True if afobject has been removed.</returns>
        public override bool RemoveFromSearchResults(object afobject)
        {
            return RemoveFromSearchResults(afobject, false);
        }


        /// <summary>
		/// Make a copy of this object.
		/// </summary>
		public AFCaseSearch Clone()
		{
            // MemberwiseClone is shallow, so the copy shares the same criteria, analysis and case
            // list references with this instance; changes made through one are seen by the other.
            return (MemberwiseClone() as AFCaseSearch);
        }

        /// <summary>
        /// Indicates whether to use <see cref="Analysis"/> name for the search name and for storing/loading criteria for persistence.
        /// If set to false <see cref="Name"/> is used.
        /// </summary>
        /// <value>This defaults to false</value>
        public bool UseAnalysisNameAsSearchName
        {
            get { return mUseAnalysisNameAsSearchName; }
            set { mUseAnalysisNameAsSearchName = value; }
        }

        /// <summary>
        /// An AFAnalysis reference from which to search cases. Setting this property will also set the associated criteria Analysis.
        /// </summary>
        /// <value>The parent analysis object.</value>
        public AFAnalysis Analysis
        {
            get
            {
                return mAnalysis;
            }
            set
            {
                // The field is set even when no criteria exist yet; criteria created later are
                // built from mAnalysis, so they pick up the new value then.
                mAnalysis = value;
                if (mAFCaseCriteria != null)
                {
                    if (value != null)
                    {
                        mAFCaseCriteria.Analysis = value;
                    }
                    else
                    {
                        mAFCaseCriteria.Analysis = null;
                    }
                }
            }
        }

        /// <summary>
        /// Gets the name to store in the user settings when persisting data.  Returns either the Analysis name or the Name depending upon UseAnalysisNameAsSearchName.
        /// </summary>  
        private string GetPersistName()
        {
            string persistName = Name;
            // Name is kept when the flag is off or no analysis is attached; for example, the flag
            // set to true with Analysis null still gives Name.
            if (UseAnalysisNameAsSearchName && Analysis != null)
            {
                persistName = Analysis.Name;
            }
            return persistName;
        }

        /// <summary>
        /// Deletes persisted user data for this AFCaseSearch
        /// </summary>
        internal override void DeletePersistedData()
        {
            string persistName = GetPersistName();

            // Criteria are needed to ask whether anything is persisted, so one is built from the
            // current analysis if absent.
            if (mAFCaseCriteria == null)
            {
                mAFCaseCriteria = new AFCaseCriteria(this.Analysis);
            }

            if (mAFCaseCriteria.PersistedDataExists(persistName))
            {
                // The stored entry is removed only when the criteria report that it exists; the
                // base cleanup runs in either case.
                UserSettings.DeleteCaseCriteria(persistName);
            }

            base.DeletePersistedData();
        }

        /// <summary>
        /// Loads persisted criteria.
        /// </summary>
        public override void LoadPersistedCriteria()
        {
            // Any failure while creating or restoring criteria is swallowed, and callers get no
            // signal that loading failed.
            try
            {
                if (mAFCaseCriteria == null)
                {
                    mAFCaseCriteria = new AFCaseCriteria(this.Analysis);
                }
                string persistName = GetPersistName();
                mAFCaseCriteria.RestoreCriteria(persistName);
            }
            catch (Exception)
            {
                // ignored
            }
        }

        /// <summary>
        /// Determine if the persisted case search criteria exist for this analysis
        /// </summary>
        public override bool PersistedDataExists
        {
            get
            {
                string persistName = GetPersistName();
                // Reading this property can create the criteria object as a side effect.
                if (mAFCaseCriteria == null)
                {
                    mAFCaseCriteria = new AFCaseCriteria(this.Analysis);
                }
                return mAFCaseCriteria.PersistedDataExists(persistName);
            }
        }

        /// <summary>
        /// Persists the search criteria.
        /// </summary>      
        public override void PersistCriteria()
        {
            // Searches flagged SpecialInternalUse never write criteria and also skip the base
            // persistence.
            if (SpecialInternalUse)
            {
                return;
            }
            // Reading the property here creates the criteria if they are absent, so the save below
            // works with a non-null field.
            if (this.AFCaseCriteria != null)
            {
                try
                {
                    string persistName = GetPersistName();
                    if (mAFCaseCriteria != null)
                    {
                        // Save errors are swallowed, and base.PersistCriteria still runs after a
                        // failed save.
                        mAFCaseCriteria.SaveCriteria(persistName);
                    }
                }
                catch (Exception)
                {
                    // ignored
                }

                base.PersistCriteria();
            }
        }

        /// <summary>
        /// Determines whether persisted criteria exist for a specified analysis.
        /// </summary>
        /// <param name="analysis">The analysis to find persisted data for.</param>
        /// <returns>True if data is persisted</returns>
        public bool CriteriaPersisted(AFAnalysis analysis)
        {
            if (analysis == null)
            {
                return false;
            }

            try
            {
                // The lookup uses analysis.Name directly rather than GetPersistName, so criteria
                // saved under the search Name are not found here. Any exception yields false.
                return UserSettings.CaseCriteriaExists(analysis.Name);
            }
            catch (Exception)
            {
                // ignored
            }
            return false;
        }
        	/// <summary>
		/// Gets a reference to the set of search criteria.
		/// </summary>
		/// <remarks>Criteria can be set using the returned object.</remarks>
		public AFCaseCriteria AFCaseCriteria
		{
			get
			{
                if (mAFCaseCriteria == null)
                {
                    // Built from mAnalysis as it is at first access; later changes go through the
                    // Analysis setter.
                    mAFCaseCriteria = new AFCaseCriteria(mAnalysis);
                }
                return mAFCaseCriteria;
			}
            set
            {
                // Null may be assigned; the next get then builds fresh criteria from mAnalysis.
                mAFCaseCriteria = value;
            }
		}      

		/// <summary>
		/// Gets a reference to the set of search results - a list of AFCase objects.
		/// Only available after a search is executed.
		/// </summary>
        public AFNamedCollectionList<AFCase> Cases
		{
			get
			{
                // When InitialList reports the current list, it is replaced by a new list tied to
                // this Database before being returned.
                if (InitialList(mCases))
                {
                    mCases = new AFNamedCollectionList<AFCase>(this.Database);
                }
				return mCases;
			}
            set
            {
                // This setter never stores null: a null value becomes a new empty list bound to
                // Database.
                if (value == null)
                {
                    mCases = new AFNamedCollectionList<AFCase>(this.Database);
                }
                else
                {
                    mCases = value;
                }
            }
		}

		/// <summary>
		/// Gets a reference of IAFList to the set of search results.
		/// Only available after a search is executed.
		/// </summary>
		public override IAFList SearchResults
		{
            get { return Cases; }
            // A value of any other list type becomes null through the as cast, which the Cases
            // setter turns into an empty list, discarding the previous results.
            set { Cases = value as AFNamedCollectionList<AFCase>; }
        }
        internal override void DoSpecialInternalUseAction()
        {
            // The base action runs first, then deleted cases are pruned from the current results;
            // no new query is issued.
            base.DoSpecialInternalUseAction();
            // Remove deleted case results
            RemoveDeletedObjects();
        }

        /// <summary>
        /// Performs the search and sets Cases to be the result.
        /// If bInvokeSearchUpdated is true fires off events <see cref="OnSearchUpdated"/>
        /// followed by <see cref="SearchUpdated"/> if the posting of the search results has been modified.
        /// <see cref="OnSearchUpdated"/> is called before the event <see cref="SearchUpdated"/>.
        /// </summary>
        /// <param name="bInvokeSearchUpdated">
        /// Boolean value indicating whether to update the gui. True to update.
        /// </param>
        /// <param name="e">
        /// A <see cref="SearchUpdatedEventArgs">SearchUpdatedEventArgs</see> instance containing the event data.
        /// </param>
        public override void DoSearch(bool bInvokeSearchUpdated, SearchUpdatedEventArgs e)
        {
            // In this mode the query is not rerun and base.DoSearch is not called, so this path
            // raises none of the search-updated notifications.
            if (SpecialInternalUse)
            {
                DoSpecialInternalUseAction();
                return;
            }
            // The result is assigned through the Cases setter, so a null result becomes an empty
            // list.
            Cases = FindCases();

            // The count is stored before base.DoSearch runs, so anything the base class triggers
            // already sees the new total.
            if (mCases!= null && this.AFCaseCriteria != null)
            {
                this.AFCaseCriteria.TotalCount = mCases.Count;
            }   
            base.DoSearch(bInvokeSearchUpdated, e);
        }

        /// <summary>
        /// Executes AFCaseSearchCriteria's FindCases method with the passed in sort field and sort order.
        /// </summary>
        /// <param name="sortField">The field to sort on.</param>
        /// <param name="sortOrder">The direction to sort.</param>
        /// <returns>Returns an AFNamedCollectionList of AFCase objects.</returns>
        public AFNamedCollectionList<AFCase> FindCases(AFSortField sortField, AFSortOrder sortOrder)
        {
            // Going through the AFCaseCriteria property ensures criteria exist before the query
            // runs.
            return AFCaseSearchCriteria.FindCases(this.AFCaseCriteria, sortField, sortOrder);
        }

        /// <summary>
        /// Executes AFCaseSearchCriteria's FindCases method with the default sort field and sort order.
        /// </summary>
        /// <returns>Returns an AFNamedCollectionList of AFCase objects.</returns>       
        public AFNamedCollectionList<AFCase> FindCases()
        {
            // Name ascending is the ordering DoSearch relies on.
            return AFCaseSearchCriteria.FindCases(this.AFCaseCriteria, AFSortField.Name, AFSortOrder.Ascending);
        }

        /// <summary>
        /// Sorts the search results in-place.
        /// </summary>
        public override void SortSearchResults()
        {
            if (Cases != null)
            {
                Cases.Sort();
            }
        }      
        
        #region Member variables

        /// <summary>
        /// Null until first needed; see the AFCaseCriteria property.
        /// </summary>
        protected AFCaseCriteria mAFCaseCriteria;
        protected AFAnalysis mAnalysis;
        protected bool mUseAnalysisNameAsSearchName;
	    /// <summary>
	    /// Starts without a database; the Cases getter replaces it with a database-bound list when
	    /// InitialList says so.
	    /// </summary>
	    protected AFNamedCollectionList<AFCase> mCases = new AFNamedCollectionList<AFCase>();
        
        #endregion
 
    }
}
