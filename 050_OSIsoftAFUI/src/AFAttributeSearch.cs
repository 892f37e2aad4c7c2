using System;
using System.Collections.Generic;
using System.Windows.Forms;
using OSIsoft.AF.Asset;
using OSIsoft.AF.Data;
using OSIsoft.AF.PI;
using OSIsoft.AF.UI.Search;

namespace OSIsoft.AF.UI
{
	/// <summary>
	/// AFAttributeSearch class for searching and having attributes returned.
	/// </summary>
	public class AFAttributeSearch : AFSearchBase
	{
		#region Constructors and Destructors
		/// <summary>
		/// Constructs the AFAttributeSearch
		/// </summary>
		/// <param name="database">Database</param>
		public AFAttributeSearch(AFDatabase database)
			: base(database)
		{
			// The contents identity tells the base class that the results hold attributes.
			SetSearchContentsIdentity(AFIdentity.Attribute);
		}

		/// <summary>
		/// Constructs the AFAttributeSearch
		/// </summary>
		/// <param name="database">Database</param>
		/// <param name="useNameForText">True to use the supplied Name for the text</param>
		public AFAttributeSearch(AFDatabase database, bool useNameForText)
			: base(database, useNameForText)
		{
			SetSearchContentsIdentity(AFIdentity.Attribute);
		}

		/// <summary>
		/// Constructs the AFAttributeSearch
		/// </summary>
		/// <param name="criteria">AFAttributeCriteria</param>
		/// <param name="useNameForText">True to use the supplied Name for the text</param>
		public AFAttributeSearch(AFAttributeCriteria criteria, bool useNameForText)
			: base(criteria, useNameForText)
		{
			// The criteria are stored here as well as in the base class, so the typed properties
			// return the same instance passed in.
			mAFAttributeCriteria = criteria;
			SetSearchContentsIdentity(AFIdentity.Attribute);
		}
		#endregion

		#region Properties
		/// <summary>
		/// Allow persistence of the name,criteria to settings file.
		/// </summary>
		protected override bool AllowPersistence
		{
			get
			{
				// True lets the base class save and load this search's name and criteria.
				return true;
			}
		}

		/// <summary>
		/// Return the search criteria class for the search.
		/// </summary>
		public override AFBaseSearchCriteria BaseSearchCriteria
		{
			get
			{
				return mAFAttributeCriteria;
			}
			set
			{
				// A value of another criteria type, or null, is ignored and the previous criteria
				// are kept.
				AFAttributeCriteria attributeCriteria = value as AFAttributeCriteria;
				if (attributeCriteria != null)
				{
					mAFAttributeCriteria = attributeCriteria;
				}
			}
		}

		/// <summary>
		/// Get the search return AFIdentity. For a regular search this will be the same
		/// as AFSearchIdentity, buf for custom searchs this will be what the custom search
		/// finds.
		/// </summary>
		public override AFIdentity SearchIdentity
		{
			get
			{
				return AFIdentity.AttributeSearch;
			}
		}
		#endregion

		#region Methods
		/// <summary>
		/// Add the object to the search results. This is NOT how to run the search, this
		/// just adds an item to the search results.
		/// </summary>
		/// <param name="afobject">Object to add</param>
		/// <param name="callListChanged">True to call list changed after, false to not
		/// call list changed.</param>
		/// <returns>True if successful, false otherwise</returns>
		public override bool AddToSearchResults(object afobject, bool callListChanged)
		{
			AFAttribute attribute = afobject as AFAttribute;
			// This returns false, and raises no list-changed event, for a null object, a
			// non-attribute, a missing result list, or an attribute already in the results, so
			// duplicates are never added.
			if (attribute != null && SearchResults != null && !SearchResults.Contains(attribute))
			{
				SearchResults.Add(attribute);
				if (callListChanged)
				{
					IssueListChanged(afobject, true);
				}
				return true;
			}
			return false;
		}

		/// <summary>
		/// Remove the object from the search results. This is NOT how to run the search,
		/// this just removes an item to the search results.
		/// </summary>
		/// <param name="afobject">Object to remove</param>
		/// <param name="callListChanged">True to call list changed after, false to not
		/// call list changed.</param>
		/// <returns>True if successful, false otherwise</returns>
		public override bool RemoveFromSearchResults(object afobject, bool callListChanged)
		{
			AFAttribute attribute = afobject as AFAttribute;
			if (attribute != null && SearchResults != null)
			{
				// This reports true and raises the event whenever the object is an attribute, even
				// if it was not in the results.
				SearchResults.Remove(attribute);
				if (callListChanged)
				{
					IssueListChanged(afobject, false);
				}
				return true;
			}
			return false;
		}

		/// <summary>
		/// Add the object to the search results. This is NOT how to run the search, this
		/// just adds an item to the search results.
		/// </summary>
		/// <param name="afobject">Object to add</param>
		/// <returns>True if successful, false otherwise</returns>
		public override bool AddToSearchResults(object afobject)
		{
			return AddToSearchResults(afobject, false);
		}

		/// <summary>
		/// Remove the object from the search results. This is NOT how to run the search, this
		/// just removes an item from the search results.
		/// </summary>
		/// <param name="afobject">Object to remove</param>
		/// <returns>True if successful, false otherwise</returns>
		public override bool RemoveFromSearchResults(object afobject)
		{
			return RemoveFromSearchResults(afobject, false);
		}

		/// <summary>
		/// Create the name of the key to store the persisted data under
		/// </summary>
		/// <returns>The name of the key</returns>
		private string GetPersistName()
		{
			string persistName = Name;
			if (String.IsNullOrEmpty(persistName))
				persistName = kAttributeMainKey;

			// Using the new UserSettings class
			string classKeyName = kAttributeClassKey;
			if (AFBaseSearches != null)
				classKeyName = AFBaseSearches.PersistName;

			// The key is a backslash-separated path of group key and search name. With no Name and
			// no owning group it is "AttributeSearches\Attribute"; with a group whose PersistName
			// is "Mine" and a Name of "Pumps" it is "Mine\Pumps".
			persistName = String.Format("{0}\\{1}", classKeyName, persistName);
			return persistName;
		}

		/// <summary>
		/// Check if any persisted data exists
		/// </summary>
		public override bool PersistedDataExists
		{
			get
			{
				string persistName = GetPersistName();
				if (string.IsNullOrEmpty(persistName))
					return false;

				// Check if the new version of the data exists
				if (AFAttributeCriteria == null)
					AFAttributeCriteria = new AFAttributeCriteria(Database);
				// The null check above goes through the property getter, which creates the
				// criteria when it is missing, so mAFAttributeCriteria is set when it is passed
				// here.
				if (UserSettings.NewVersionPersisted(persistName, mAFAttributeCriteria))
					return true;
				// When no data in the new format is found, this falls back to checking for the sub
				// key used by the older layout.
				return UserSettings.AttributeSubKeyExists(persistName);
			}
		}

		/// <summary>
		/// DO NOT USE - For internal use only. Delete persisted data.
		/// </summary>
		internal override void DeletePersistedData()
		{
			string persistName = GetPersistName();
			// If new persisted version exists, delete it
			if (mAFAttributeCriteria != null && UserSettings.NewVersionPersisted(persistName, mAFAttributeCriteria))
				UserSettings.DeleteClassKey(persistName, mAFAttributeCriteria);
			base.DeletePersistedData();
		}

		/// <summary>
		/// Load the persisted data
		/// </summary>
		public override void LoadPersistedCriteria()
		{
			if (AFAttributeCriteria == null)
				AFAttributeCriteria = new AFAttributeCriteria(Database);

			string persistName = GetPersistName();
			if (String.IsNullOrEmpty(persistName))
				return;

			// Check for new version of the data
			if (UserSettings.NewVersionPersisted(persistName, mAFAttributeCriteria))
			{
				// New method, get it out the new way
				mAFAttributeCriteria.RestoreCriteria(persistName);
			}
		}

		/// <summary>
		/// Persist the criteria to user settings
		/// </summary>
		public override void PersistCriteria()
		{
			// Searches run on behalf of the master search object are never written to settings.
			if (SpecialInternalUse)
				return;
			if (AFAttributeCriteria != null)
			{
				// The older data is deleted before the new format is saved, so the same key never
				// holds both layouts.
				string persistName = GetPersistName();
				// Delete the old style persisted data
				UserSettings.DeleteAttributeCriteria(persistName);
				// Save the new style
				mAFAttributeCriteria.SaveCriteria(persistName);
				// The base class persists only after this class has saved its criteria.
				base.PersistCriteria();
			}
		}
		#endregion
		
		#region Find Attributes Implementation
		/// <summary>
		/// Attribute Criteria class which holds all of the find
		/// criteria for attribute search.
		/// </summary>
		public AFAttributeCriteria AFAttributeCriteria
		{
			get 
			{
				// The criteria are created lazily for the current Database, so this getter never
				// returns null.
				if (mAFAttributeCriteria == null)
					mAFAttributeCriteria = new AFAttributeCriteria(Database);
				return mAFAttributeCriteria; 
			}
			set { mAFAttributeCriteria = value; }
		}

		/// <summary>
		/// AFAttribute results as an AFNamedCollectionList.
		/// </summary>
		public AFNamedCollectionList<AFAttribute> Attributes
		{
			get 
			{
				// The field initializer builds a list without a database; when InitialList reports
				// the initial list, it is replaced with one bound to Database.
				if (InitialList(mAttributes))
					mAttributes = new AFNamedCollectionList<AFAttribute>(Database);
				return mAttributes; 
			}
			set 
			{
				// Null is never stored; it becomes an empty list bound to Database.
				if (value == null)
					mAttributes = new AFNamedCollectionList<AFAttribute>(Database);
				else
					mAttributes = value; 
			}
		}

		/// <summary>
		/// Returns mAttributes
		/// </summary>
		public override IAFList SearchResults
		{
			get { return Attributes; }
			set 
			{ 
				// A list of any other type becomes null through the cast, and the Attributes
				// setter replaces null with an empty list. Assigning an incompatible list
				// therefore clears the results instead of throwing.
				Attributes = value as AFNamedCollectionList<AFAttribute > ; 
			}
		}

		/// <summary>
		/// Common method called for SpecialInternalUse routines (called by master search object.)
		/// </summary>
		internal override void DoSpecialInternalUseAction()
		{
			// The base action runs before the deleted objects are stripped out.
			base.DoSpecialInternalUseAction();
			RemoveDeletedObjects();		// Strip out deleted objects
		}

		/// <summary>
		/// Common method to find the attributes based on the criteria via the search workflow.
		/// Fires the SearchUpdated event.
		/// </summary>
		public override void DoSearch(bool bInvokeSearchUpdated, SearchUpdatedEventArgs e = null)
		{
			// Searches driven by the master search object make no server call. They only prune
			// deleted objects, and because base.DoSearch is skipped, SearchUpdated is not fired.
			if (SpecialInternalUse)
			{
				DoSpecialInternalUseAction();
				return;
			}

			// Find the Attributes
			Attributes = new AFNamedCollectionList<AFAttribute>(FindAttributes() ?? new AFAttributeList());

			// Set the total found
			if (mAttributes != null && AFAttributeCriteria != null)
				AFAttributeCriteria.TotalCount = mAttributes.Count;

			// The base call comes last, so SearchUpdated handlers see the new results and the
			// updated TotalCount.
			base.DoSearch(bInvokeSearchUpdated, e);
		}

		/// <summary>
		/// DO NOT USE. Find the attributes with a call to the server.
		/// </summary>
		/// <returns>AFAttributeList</returns>
		public AFAttributeList FindAttributes()
		{
			return AFAttributeCriteria.FindAttributes(AFAttributeCriteria);
		}

		/// <summary>
		/// Sort the search results (Attribute results)
		/// </summary>
		public override void SortSearchResults()
		{
			// Paged collections are left in their existing order.
			if (Attributes != null && !AFHelper.PagedCollection(Attributes))
			{
				Attributes.Sort();
			}
		}
		#endregion

		#region Protected Variables
		/// <summary>
		/// Persistnames
		/// </summary>
		private const string kAttributeClassKey = "AttributeSearches";
		/// <summary>
		/// These defaults are used when the search has no Name or no owning group.
		/// </summary>
		private const string kAttributeMainKey = "Attribute";
		/// <summary>
		/// The AFAttributeCriteria for the search
		/// </summary>
		protected AFAttributeCriteria mAFAttributeCriteria;
		/// <summary>
		/// The AFAttributes (results)
		/// </summary>
		protected AFNamedCollectionList<AFAttribute> mAttributes = new AFNamedCollectionList<AFAttribute>();
		#endregion

	}

	/// <summary>
	/// PIPointSearch class for searching and having AFPoints returned.
	/// </summary>
	public class PIPointSearch : AFSearchBase
	{
		#region Constructors and Destructors
		/// <summary>
		/// Constructs the PIPointSearch
		/// </summary>
		/// <param name="database">Database</param>
		public PIPointSearch(AFDatabase database)
			: base(database)
		{
			// The contents identity marks the results as points.
			SetSearchContentsIdentity(AFIdentity.PIPoint);
		}

		/// <summary>
		/// Constructs the PIPointSearch
		/// </summary>
		/// <param name="database">Database</param>
		/// <param name="useNameForText">True to use the supplied Name for the text</param>
		public PIPointSearch(AFDatabase database, bool useNameForText)
			: base(database, useNameForText)
		{
			SetSearchContentsIdentity(AFIdentity.PIPoint);
		}

		/// <summary>
		/// Constructs the PIPointSearch
		/// </summary>
		/// <param name="criteria">PIPointCriteria</param>
		/// <param name="useNameForText">True to use the supplied Name for the text</param>
		public PIPointSearch(PIPointCriteria criteria, bool useNameForText)
			: base(criteria, useNameForText)
		{
			// The criteria are stored here so PIPointCriteria returns the same instance passed in.
			mPIPointCriteria = criteria;
			SetSearchContentsIdentity(AFIdentity.PIPoint);
		}
		#endregion

		#region Properties
		/// <summary>
		/// No longer allowed to persist PIPointSearches.
		/// </summary>
		protected override bool AllowPersistence
		{
			get
			{
				// False keeps the base class from persisting point searches.
				return false;
			}
		}

		/// <summary>
		/// Return the search criteria class for the search.
		/// </summary>
		public override AFBaseSearchCriteria BaseSearchCriteria
		{
			get
			{
				return mPIPointCriteria;
			}
			set
			{
				// A value that is not PIPointCriteria, or null, leaves the current criteria
				// unchanged.
				PIPointCriteria pipointCriteria = value as PIPointCriteria;
				if (pipointCriteria != null)
				{
					mPIPointCriteria = pipointCriteria;
				}
			}
		}

		/// <summary>
		/// Get the search return AFIdentity. For a regular search this will be the same
		/// as AFSearchIdentity, buf for custom searchs this will be what the custom search
		/// finds.
		/// </summary>
		public override AFIdentity SearchIdentity
		{
			get
			{
				return AFIdentity.PIPointSearch;
			}
		}
		#endregion

		#region Methods
		/// <summary>
		/// Not Implemented.
		/// </summary>
		/// <param name="afobject">Object to add</param>
		/// <param name="callListChanged">True to call list changed after, false to not
		/// call list changed.</param>
		/// <returns>False</returns>
		public override bool AddToSearchResults(object afobject, bool callListChanged)
		{
			// Items cannot be added or removed one at a time for point searches; both overloads
			// always return false.
			return false;
		}

		/// <summary>
		/// Not Implemented.
		/// </summary>
		/// <param name="afobject">Object to remove</param>
		/// <param name="callListChanged">True to call list changed after, false to not
		/// call list changed.</param>
		/// <returns>False</returns>
		public override bool RemoveFromSearchResults(object afobject, bool callListChanged)
		{
			return false;
		}

		/// <summary>
		/// Not Implemented.
		/// </summary>
		/// <param name="afobject">Object to add</param>
		/// <returns>False</returns>
		public override bool AddToSearchResults(object afobject)
		{
			return AddToSearchResults(afobject, false);
		}

		/// <summary>
		/// Not Implemented.
		/// </summary>
		/// <param name="afobject">Object to remove</param>
		/// <returns>False</returns>
		public override bool RemoveFromSearchResults(object afobject)
		{
			return RemoveFromSearchResults(afobject, false);
		}

		/// <summary>
		/// Create the name of the key to store the persisted data under
		/// </summary>
		/// <returns>The name of the key</returns>
		private string GetPersistName()
		{
			string persistName = Name;
			if (String.IsNullOrEmpty(persistName))
				persistName = kPIPointMainKey;

			// Using the new UserSettings class
			string classKeyName = kPIPointClassKey;
			if (AFBaseSearches != null)
				classKeyName = AFBaseSearches.PersistName;

			// The same layout as the attribute search. With no Name and no owning group the key is
			// "PIPointSearches\PIPoint".
			persistName = String.Format("{0}\\{1}", classKeyName, persistName);
			return persistName;
		}

		/// <summary>
		/// Check if any persisted data exists
		/// </summary>
		public override bool PersistedDataExists
		{
			get
			{
				string persistName = GetPersistName();
				if (string.IsNullOrEmpty(persistName))
					return false;

				// Check if the new version of the data exists
				if (PIPointCriteria == null)
					PIPointCriteria = new PIPointCriteria(Database);
				// As in the attribute search, the getter above ensures mPIPointCriteria is set
				// before it is passed here.
				if (UserSettings.NewVersionPersisted(persistName, mPIPointCriteria))
					return true;
				return UserSettings.AttributeSubKeyExists(persistName);
			}
		}

		/// <summary>
		/// DO NOT USE - For internal use only. Delete persisted data.
		/// </summary>
		internal override void DeletePersistedData()
		{
			string persistName = GetPersistName();
			// If new persisted version exists, delete it
			if (mPIPointCriteria != null && UserSettings.NewVersionPersisted(persistName, mPIPointCriteria))
				UserSettings.DeleteClassKey(persistName, mPIPointCriteria);
			base.DeletePersistedData();
		}

		/// <summary>
		/// Load the persisted data
		/// </summary>
		public override void LoadPersistedCriteria()
		{
			if (PIPointCriteria == null)
				PIPointCriteria = new PIPointCriteria(Database);

			string persistName = GetPersistName();
			if (String.IsNullOrEmpty(persistName))
				return;

			// Check for new version of the data
			if (UserSettings.NewVersionPersisted(persistName, mPIPointCriteria))
			{
				// New method, get it out the new way
				mPIPointCriteria.RestoreCriteria(persistName);
			}
		}

		/// <summary>
		/// Persist the criteria to user settings
		/// </summary>
		public override void PersistCriteria()
		{
			if (SpecialInternalUse)
				return;
			if (PIPointCriteria != null)
			{
				string persistName = GetPersistName();
				// Delete the old style persisted data
				UserSettings.DeleteAttributeCriteria(persistName);
				// Save the new style
				mPIPointCriteria.SaveCriteria(persistName);
				base.PersistCriteria();
			}
		}
		#endregion
		
		#region Find PIPoints Implementation
		/// <summary>
		/// PIPoint Criteria class which holds all of the find
		/// criteria for PIPoint search.
		/// </summary>
		public PIPointCriteria PIPointCriteria
		{
			get 
			{
				// Lazily created, so this getter never returns null.
				if (mPIPointCriteria == null)
					mPIPointCriteria = new PIPointCriteria(Database);
				return mPIPointCriteria; 
			}
			set { mPIPointCriteria = value; }
		}

		/// <summary>
		/// PIPoint results as a list.
		/// </summary>
		public List<PIPoint> PIPoints
		{
			get { return mPIPoints; }
			set
			{
				// Null is never stored; it becomes an empty list.
				if (value == null)
					mPIPoints = new List<PIPoint>();
				else
					mPIPoints = value;
			}
		}

		/// <summary>
		/// Always returns null; the PIPoint results are held in PIPoints.
		/// </summary>
		public override IAFList SearchResults
		{
			// Results live only in PIPoints. Code that works through IAFList sees no results here,
			// and assignments through this property are ignored.
			get { return null; }
			set { }
		}

		/// <summary>
		/// Common method called for SpecialInternalUse routines (called by master search object.)
		/// </summary>
		internal override void DoSpecialInternalUseAction()
		{
			base.DoSpecialInternalUseAction();
			RemoveDeletedObjects();		// Strip out deleted objects
		}

		/// <summary>
		/// Common method to find the PIPoints based on the criteria via the search workflow.
		/// Fires the SearchUpdated event.
		/// </summary>
		public override void DoSearch(bool bInvokeSearchUpdated, SearchUpdatedEventArgs e = null)
		{
			if (SpecialInternalUse)
			{
				DoSpecialInternalUseAction();
				return;
			}

			// Find the PIPoints
			PIPoints = FindPIPoints();

			// Set the total found
			if (mPIPoints != null && PIPointCriteria != null)
			{
				// The results are copied into a new list so that later changes to mPIPoints, such
				// as Sort, do not alter the list held by the criteria.
				PIPointCriteria.TotalPIPointsFound = new List<PIPoint>(mPIPoints);
				PIPointCriteria.TotalCount = mPIPoints.Count;
			}
			// The base call comes after the results and totals are set, so handlers see them.
			base.DoSearch(bInvokeSearchUpdated, e);
		}

		/// <summary>
		/// DO NOT USE. Not implemented; always returns null.
		/// </summary>
		/// <returns>Null.</returns>
		public List<PIPoint> FindPIPoints()
		{
			return null;
		}

		/// <summary>
		/// Sort the search results (PIPoint results)
		/// </summary>
		public override void SortSearchResults()
		{
			// Paged collections are left unsorted.
			if (PIPoints != null && !AFHelper.PagedCollection(PIPoints))
			{
				PIPoints.Sort();
			}
		}
		#endregion

		#region ProtectedVariables
		/// <summary>
		/// Persistnames
		/// </summary>
		private const string kPIPointClassKey = "PIPointSearches";
		/// <summary>
		/// These defaults are used when the search has no Name or no owning group.
		/// </summary>
		private const string kPIPointMainKey = "PIPoint";
		/// <summary>
		/// The PIPointCriteria for the search
		/// </summary>
		protected PIPointCriteria mPIPointCriteria;
		/// <summary>
		/// The AFPoints (results)
		/// </summary>
		protected List<PIPoint> mPIPoints = new List<PIPoint>();
		#endregion
	}

	/// <summary>
	/// class to search on PIPoints
	/// </summary>
	public class PIPointSearches : AFBaseSearches
	{
		#region Constructors and Destructors
		/// <summary>
		/// Constructs a PIPointSearches
		/// </summary>
		/// <param name="name">Name</param>
		/// <param name="database">Database</param>
		public PIPointSearches(string name, AFDatabase database)
			: base(name, AFIdentity.PIPointSearches, AFIdentity.PIPoint, database)
		{
		}
		#endregion

		/// <summary>
		/// Clone the current PIPointSearches
		/// </summary>
		/// <returns>Clone of current PIPointSearches</returns>
		public override AFBaseSearches Clone()
		{
			// The clone keeps the same name and database.
			AFBaseSearches cloneSearch = new PIPointSearches(Name, Database);
			// An empty group yields an empty clone.
			if (this.Count <= 0)
				return cloneSearch;
			for (int i = 0; i < this.Count; i++)
			{
				AFSearchBase search = this[i];
				if (search != null)
				{
					// Null entries are skipped, and the existing search objects are passed as they
					// are rather than new ones.
					cloneSearch.Add(search);
				}
			}
			return cloneSearch;
		}
	}
}
