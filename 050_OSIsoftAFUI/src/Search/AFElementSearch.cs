using System;
using System.Globalization;
using System.Windows.Forms;
using OSIsoft.AF;
using OSIsoft.AF.Asset;
using OSIsoft.AF.UI.Properties;
using OSIsoft.AF.UI.PropertyPage;
using OSIsoft.AF.UI.Search;

namespace OSIsoft.AF.UI
{
	/// <summary>
	///  Contains the AFElement Search criteria. This object is whats in a single folder of the Element tab:
	///  This class is what contains the name, saved search criteria and search results
	/// </summary>
	public class AFElementSearch : AFSearchBase, IElementAttributeParent
	{
		/// <summary>
		/// These keys are used when the search belongs to no searches collection or has no name.
		/// See GetPersistName.
		/// </summary>
		private const string kElementClassKey = "ElementSearches";
		private const string kElementMainKey = "Element";

		public AFElementSearch(AFDatabase database) : base(database)
		{
			SetSearchContentsIdentity(AFIdentity.Element); // we want pwa/pse to show that this search contains ELements only for submitting a search in the plug in's they look for this identity
		}

		public AFElementSearch(AFDatabase database, bool useNameForText) : base(database, useNameForText)
		{
			SetSearchContentsIdentity(AFIdentity.Element); // we want pwa/pse to show that this search contains ELements only for submitting a search in the plug in's they look for this identity
		}

		protected override bool AllowPersistence => true;

		#region Data Members
		protected AFElementCriteria mAFElementCriteria;
		protected AFNamedCollectionList<AFElement> mElements = new AFNamedCollectionList<AFElement>();
		#endregion

		#region Overridden / Abstract Functions

		public override AFBaseSearchCriteria BaseSearchCriteria
		{
			get
			{
				return mAFElementCriteria;
			}
			set
			{
                // A value that is not an AFElementCriteria, including null, is ignored and the
                // current criteria are kept.
                AFElementCriteria criteria = value as AFElementCriteria;
                if (criteria != null)
                {
                    mAFElementCriteria = criteria;
                }
			}
		}

		public override AFIdentity SearchIdentity
		{
			get
			{
				return AFIdentity.ElementSearch;
			}
		}

        /// <summary>
        /// Get/Set the attribute columns
        /// Is for UsingElementList dialog and ListTableCtrl
        /// </summary>
        public ElementAttributeColumnList AttributeColumnList
        {
            get
            {
                // The AFElementCriteria getter creates criteria on first read, so this reads from
                // fresh criteria when none were set.
                return this.AFElementCriteria?.AttributeColumnList;
            }

            set
            {
                if (this.AFElementCriteria != null)
                {
                    this.AFElementCriteria.AttributeColumnList = value;
                }
            }
        }

        /// <summary>
        /// Gets PathAttributeList.
        /// </summary>
        /// <returns></returns>
        public ElementAttributeColumnList GetAttributeColumnList()
        {
            return this.AFElementCriteria?.GetAttributeColumnList() ?? new ElementAttributeColumnList();
        }

        /// <summary>
        /// Gets/sets the string form of AttributeColumns
        /// </summary>
        public string AttributeColumns
        {
            get {
                return this.AFElementCriteria?.AttributeColumns;
            }

            set
            {
                if (this.AFElementCriteria != null)
                {
                    this.AFElementCriteria.AttributeColumns = value;
                }
            }
        }

		#endregion

		#region Abstract Functions

		/// <summary>
		///  Adds the object to the search results for this element search
		/// </summary>
		public override bool AddToSearchResults(object afobject, bool callListChanged)
		{
			AFElement element = afobject as AFElement;
			if (element != null)	// is it a element?
			{
				if (SearchResults != null)
				{
					// Duplicates are not added. The method returns true only when the element was
					// actually added.
					if (!SearchResults.Contains(element))	// dont add it if its already there
					{
						SearchResults.Add(element);
						if (callListChanged)
							IssueListChanged(afobject, true);
						return true;
					}
				}
			}
			// ignore objects that we dont contain
			return false;
		}

		/// <summary>
		///  Removes the object from the search results for this element search
		/// </summary>
		public override bool RemoveFromSearchResults(object afobject, bool callListChanged)
		{
			AFElement element = afobject as AFElement;
			if (element != null)	// is it a element?
			{
				if (SearchResults != null)
				{
					// Returns true whenever results exist, whether or not the element was in them.
					SearchResults.Remove(element);
					if (callListChanged)
						IssueListChanged(afobject, false);	// 7/23/2008 - false was the right thing to do since the object that changed was an element not the search
					return true;
				}
			}
			// ignore objects that we dont contain
			return false;
		}

		public override bool AddToSearchResults(object afobject)
		{
			return AddToSearchResults(afobject, false);
		}

		public override bool RemoveFromSearchResults(object afobject)
		{
			return RemoveFromSearchResults(afobject, false);
		}

		#endregion

		#region Persist (Store)
		private string GetPersistName()
		{
			string name = Name;
			if (string.IsNullOrEmpty(name))
			{
				name = kElementMainKey;
			}

			string searchsPersistName = kElementClassKey;
			if (this.AFBaseSearches != null)
			{
				searchsPersistName = this.AFBaseSearches.PersistName;
			}

			// With no searches collection and an empty Name this gives "ElementSearches\Element".
			// A search named "Pumps" in a collection whose PersistName is "Tanks" gives
			// "Tanks\Pumps".
			name = string.Format(CultureInfo.InvariantCulture, "{0}\\{1}", searchsPersistName, name);
			return name;
		}

		public override bool PersistedDataExists
		{
			get
			{
				string persistName = GetPersistName();
				if (string.IsNullOrEmpty(persistName)) return false;

				// Criteria are created here so the existence check has an object to compare
				// against.
				if (AFElementCriteria == null)
					this.AFElementCriteria = new AFElementCriteria(Database);
				return UserSettings.NewVersionPersisted(persistName, mAFElementCriteria);
			}
		}

		internal override void DeletePersistedData()
		{
			string persistName = GetPersistName();
			// The criteria key is deleted only when settings exist for it. Base data is deleted
			// either way.
			if ((mAFElementCriteria != null) && (UserSettings.NewVersionPersisted(persistName, mAFElementCriteria)))
			{
				UserSettings.DeleteClassKey(persistName, mAFElementCriteria);
			}

			base.DeletePersistedData();
		}

		public override void LoadPersistedCriteria()
		{
			if (AFElementCriteria == null)
				this.mAFElementCriteria = new AFElementCriteria(Database);
			string persistName = GetPersistName();
			// When nothing was persisted, the criteria keep their defaults.
			if (UserSettings.NewVersionPersisted(persistName, mAFElementCriteria))
			{
				this.AFElementCriteria.RestoreCriteria(persistName);
			}
		}

		public override void PersistCriteria()
		{
			// Special internal-use searches are never saved.
			if (this.SpecialInternalUse)
				return;
			// add the normal attribute search criteria
			if (this.AFElementCriteria != null)
			{
				string persistName = GetPersistName();
				this.AFElementCriteria.SaveCriteria(persistName);
				// Base persistence runs only after the criteria have been saved.
				base.PersistCriteria();
			}
		}

		#endregion

		#region Public Data Members

		public AFElementCriteria AFElementCriteria
		{
			get
			{
				if (this.mAFElementCriteria == null)
				{
					this.mAFElementCriteria = new AFElementCriteria(this.Database);
				}
				return this.mAFElementCriteria;
			}
			set
			{
				this.mAFElementCriteria = value;
			}
		}

		public AFNamedCollectionList<AFElement> Elements
		{
			get
			{
				if (InitialList(mElements))
					mElements = new AFNamedCollectionList<AFElement>(Database);
				return this.mElements;
			}
			set
			{
				// Null is stored as an empty list bound to Database, so Elements never returns
				// null.
				if (value == null)
					this.mElements = new AFNamedCollectionList<AFElement>(Database);
				else
					this.mElements = value;
			}
		}

		public override IAFList SearchResults
		{
			get
			{
				return this.Elements;
			}
			set
			{
				// Copies only AFElement entries into a new list and skips other types. Null leaves
				// the list empty.
				this.Elements = new AFNamedCollectionList<AFElement>(Database);

				if (value != null)
				{
					for (int i = 0; i < value.Count; ++i)
					{
						AFElement element = value[i] as AFElement;
						if (element != null)
							this.Elements.Add(element);
					}
				}
				// else clear
			}
		}
		#endregion

		#region Internal Special Use "DoMinimalSearch"

		internal override void DoSpecialInternalUseAction()
		{
			base.DoSpecialInternalUseAction();

			// Deleted objects are removed after the base special action has run.
			RemoveDeletedObjects();
		}
		#endregion

		public override void DoSearch(bool bInvokeSearchUpdated, SearchUpdatedEventArgs e)
		{
			if (this.SpecialInternalUse)
			{
				this.DoSpecialInternalUseAction();
			}
			else
			{
				// before the search set the total count to zero so we don't double the count every search
				this.AFElementCriteria.TotalCount = 0;
				this.Elements = FindElements();
				// When the search did not set a total, the number of elements found is used. For
				// example, 12 elements found gives TotalCount 12.
				if (this.mElements != null && this.AFElementCriteria != null && this.AFElementCriteria.TotalCount == 0)
				{
					this.AFElementCriteria.TotalCount = this.mElements.Count;
				}
				base.DoSearch(bInvokeSearchUpdated, e);
			}	
		}

		public AFNamedCollectionList<AFElement> FindElements()
		{
			AFElementCriteria elementCriteria = this.AFElementCriteria;

			// A stored advanced query that parses replaces this search's criteria, so later saves
			// persist the parsed criteria. When it does not parse, the current criteria are used.
			if (!String.IsNullOrEmpty(elementCriteria.LastAdvancedSearchQuery))
			{
				AFElementCriteria parsedCriteria = AFAdvancedSearchCtrl.GetElementCriteria(elementCriteria.LastAdvancedSearchQuery, elementCriteria.Database);
				if (parsedCriteria != null)
				{
					this.mAFElementCriteria = parsedCriteria;
					elementCriteria = parsedCriteria;
				}
			}

			return AFElementCriteriaCtrl.FindElements(elementCriteria);
		}

		public override void SortSearchResults()
		{
			if (Elements != null)
			{
				Elements.Sort();
			}
		}
	}
}
