/*
 * Holds the filters for an attribute search and runs it through the AF SDK by handing off to
 * whichever nested criteria is set, checked in the order element, event frame, then transfer. Find
 * and QuickSearch both run FindAttributes against Database and then record in QuickSearchUsed
 * which one ran. UpdatePage reads that flag to repeat the same kind of query for another page. The
 * private Get helpers build each filter from the active nested criteria. When that criteria
 * belongs to the same database they read its already-resolved objects, and otherwise they look the
 * object up by name. Saving and restoring go through UserSettings, keyed by a name that defaults
 * to ToString().
 */
using System;
using System.Windows.Forms;

using OSIsoft.AF;
using OSIsoft.AF.PI;
using OSIsoft.AF.Asset;
using OSIsoft.AF.Data;
using OSIsoft.AF.Time;
using OSIsoft.AF.EventFrame;
using OSIsoft.AF.Analysis;
using OSIsoft.AF.UI.Search;


namespace OSIsoft.AF.UI
{
	public class AFAttributeCriteria : AFBaseSearchCriteria
	{
		#region Protected Members

		/// <summary>
		/// Explicit override for the attribute category; while it is null, the AttributeCategory
		/// getter resolves Category by name against Database instead.
		/// </summary>
		protected AFCategory				mAttributeCategory = null;
		protected Type						mAttributeValueType = null;
		/// <summary>
		/// Only one nested criteria drives a search: FindAttributes and every Get helper check
		/// element first, then event frame, then transfer, and ignore the rest.
		/// </summary>
		protected AFElementCriteria			mElementCriteria = null;
		protected AFEventFrameCriteria		mEventFrameCriteria = null;
        protected AFTransferCriteria 		mTransferCriteria = null;
        /// <summary>
        /// Passed unchanged to the AF attribute search as the value-type filter; until it is set,
        /// it holds default(TypeCode), which is TypeCode.Empty.
        /// </summary>
        protected TypeCode                  mTypeCode;

		#endregion

		#region Constructors

		public AFAttributeCriteria ()
		{
		}

		public AFAttributeCriteria(AFDatabase database):base(database)
		{
			Database = database;
		}

		public AFAttributeCriteria Clone ()
		{
			// MemberwiseClone gives a shallow copy whose nested criteria fields point at the same
			// objects as this instance; DeepCopy is then run against the clone before it is
			// returned.
			AFAttributeCriteria		criteria = MemberwiseClone() as AFAttributeCriteria;

			this.DeepCopy(criteria);

			return criteria;
		}

		#endregion
		#region Public Properties

		public override AFIdentity SearchAFIdentity
		{
            // Identifies this criteria to the shared search UI as one that returns attributes.
            get {return AFIdentity.Attribute;}
		}

        public TypeCode TypeCode
        {
            set{mTypeCode = value;}
            get{return mTypeCode;}
        }

		public AFElementCriteria ElementCriteria
		{
			get
			{
				return(mElementCriteria);
			}
			set
			{
				mElementCriteria = value;
			}
		}

		public AFEventFrameCriteria EventFrameCriteria
		{
			get
			{
				return(mEventFrameCriteria);
			}
			set
			{
				mEventFrameCriteria = value;
			}
		}

		public AFTransferCriteria TransferCriteria
		{
			get
			{
				return(mTransferCriteria);
			}
			set
			{
				mTransferCriteria = value;
			}
		}

		//Update the page for viewing
		public override IAFList UpdatePage(System.Windows.Forms.IWin32Window window, string activeLink, out int startingIndex)
		{
			IAFList					data = null;

			// GetStartingIndex works out the first row of the requested page from the clicked
			// link, the current StartingIndex, the page size and the total count. A negative
			// result means no page change, so the method returns null and StartingIndex is left
			// untouched.
			startingIndex = AFGridViewPageRow.GetStartingIndex(
                                window, 
                                activeLink, 
                                StartingIndex,
                                MaximumQueryCount, 
                                TotalCount, 
                                ForceShowOfNext);

			//This info can be used to refetch the data if needed
			if (startingIndex >= 0)
			{
				StartingIndex = startingIndex;

				// QuickSearchUsed was set by whichever of Find or QuickSearch ran last, so a page
				// change repeats that kind of search.
				if (QuickSearchUsed == false)
				{
			        data = Find();
			    }
			    else
			    {
			        data = QuickSearch();
			    }
			}
			return(data);
		}
        
		#endregion
		#region Private Properties

		/// <summary>
		/// Returns null when there is no element criteria, when its root string is empty, or when
		/// the lookup throws, since any exception is swallowed.
		/// </summary>
		private global::OSIsoft.AF.Asset.AFElement GetElementRoot(AFDatabase database)
		{
			AFElement					root = null;

			if (ElementCriteria == null)
			{
				return (root = null);
			}

			string				rootElementStr = ElementCriteria.RootElementString;

			if (String.IsNullOrEmpty(rootElementStr) == false)
			{
				try
				{
					string			fullName = null;

					if (database != null)
					{
						string			dbName = database.GetPath() ;

                        // A string starting with a double backslash, such as \\Server\Db\Plant, is
                        // taken as a full path and resolved without the database. A string like
                        // Plant\Unit1 is resolved relative to the database. With a null database
                        // the relative lookup is always used.
                        if (rootElementStr.StartsWith(@"\\", StringComparison.CurrentCulture) == true)
						{
							fullName = rootElementStr;
						}
					}

					if (fullName != null)
					{
                        root = (AFObject.FindObject(fullName) as AFElement);
					}
					else
					{
                        root = (AFObject.FindObject(rootElementStr, database) as AFElement);
					}
				}
				catch(Exception)
				{
				}
			}

			return(root);
		}

		private global::OSIsoft.AF.EventFrame.AFEventFrame GetEventFrameRoot(AFDatabase database)
		{
			// Returns null without an event frame criteria; otherwise it returns whatever the
			// event frame criteria reports as its root.
			if (EventFrameCriteria == null)
			{
				return(null);
			}

			return(EventFrameCriteria.GetRootEventFrame());
		}

		/// <summary>
		/// The active nested criteria supplies the category. If it is bound to this same database,
		/// its resolved ElementCategory object is used. Otherwise its Category name is looked up in
		/// this database's ElementCategories, and an empty name yields null. All three branches
		/// read from ElementCategories.
		/// </summary>
		private AFCategory GetElementCategory(AFDatabase database)
		{
			if (database == null)
			{
				return(null);
			}

			AFCategory	category = null;

			//Get whether user selected anything

			if (ElementCriteria != null)
			{
				if (database.Equals(ElementCriteria.Database) == true)
				{
					category = ElementCriteria.ElementCategory;
				}
				else
				{
					if (String.IsNullOrEmpty(ElementCriteria.Category) == false)
					{
						category = database.ElementCategories[ElementCriteria.Category];
					}
				}
			}
			else if (EventFrameCriteria != null)
			{
				if (database.Equals(EventFrameCriteria.Database) == true)
				{
					category = EventFrameCriteria.ElementCategory;
				}
				else
				{
					if (String.IsNullOrEmpty(EventFrameCriteria.Category) == false)
					{
						category = database.ElementCategories[EventFrameCriteria.Category];
					}
				}
			}
			else if (TransferCriteria != null)
			{
				if (database.Equals(TransferCriteria.Database) == true)
				{
					category = TransferCriteria.ElementCategory;
				}
				else
				{
					if (String.IsNullOrEmpty(TransferCriteria.Category) == false)
					{
						category = database.ElementCategories[TransferCriteria.Category];
					}
				}
			}

			return(category);
		}

		/// <summary>
		/// Resolves this criteria's own Category name in the database's AttributeCategories;
		/// returns null for a null database or an empty name.
		/// </summary>
		private AFCategory GetAttributeCategory(AFDatabase database)
		{
			if (database == null)
			{
				return(null);
			}

			//Get whether user selected anything
            if (database == null || String.IsNullOrEmpty(this.Category))
			{
				return(null);
			}

            //Get the correct attribute category from the correct database
            return(database.AttributeCategories[this.Category]);
		}

		/// <summary>
		/// Returns DescriptionFilter as is, or null when it is empty or no database is given, so
		/// the search receives null rather than an empty string.
		/// </summary>
		private string GetAttributeDescription(AFDatabase database)
		{
			if (database == null)
			{
				return (null);
			}

			//Get whether user selected anything
			if (database == null || String.IsNullOrEmpty(DescriptionFilter))
			{
				return(null);
			}

            //Get the correct attribute description from the correct database
            return(this.DescriptionFilter);
		}

		/// <summary>
		/// Unlike the category and template helpers, there is no by-name fallback here. A nested
		/// criteria bound to a different database contributes no description, so the result is
		/// null.
		/// </summary>
		private string GetElementDescription(AFDatabase database)
		{
			if (database == null)
			{
				return (null);
			}

			string						description = null;

			//Get whether user selected anything

			if (ElementCriteria != null)
			{
				if (database.Equals(ElementCriteria.Database) == true)
				{
					description = ElementCriteria.DescriptionFilter;
				}
			}
			else if (EventFrameCriteria != null)
			{
				if (database.Equals(EventFrameCriteria.Database) == true)
				{
					description = EventFrameCriteria.DescriptionFilter;
				}
			}
			else if (TransferCriteria != null)
			{
				if (database.Equals(TransferCriteria.Database) == true)
				{
					description = TransferCriteria.DescriptionFilter;
				}
			}

			return(description);
		}

		/// <summary>
		/// Same choice as for the category: the resolved ElementTemplate object is used when the
		/// databases match; otherwise the stored template name is used as a key into this
		/// database's ElementTemplates.
		/// </summary>
		private AFElementTemplate GetElementTemplate(AFDatabase database)
		{
			if (database == null)
			{
				return(null);
			}

			AFElementTemplate			template = null;

			//Get whether user selected anything

			if (ElementCriteria != null)
			{
				if (database.Equals(ElementCriteria.Database) == true)
				{
					template = ElementCriteria.ElementTemplate;
				}
				else
				{
					template = database.ElementTemplates[ElementCriteria.Template];
				}
			}
			else if (EventFrameCriteria != null)
			{
				if (database.Equals(EventFrameCriteria.Database) == true)
				{
					template = EventFrameCriteria.ElementTemplate;
				}
				else
				{
					template = database.ElementTemplates[EventFrameCriteria.TemplateName];
				}
			}
			else if (TransferCriteria != null)
			{
				if (database.Equals(TransferCriteria.Database) == true)
				{
					template = TransferCriteria.ElementTemplate;
				}
				else
				{
					template = database.ElementTemplates[TransferCriteria.TemplateName];
				}
			}

			return(template);
		}
		#endregion
		#region Static / Public Methods

        /// <summary>
        /// Static entry point that returns an empty list, never null, when the criteria or its
        /// database is missing; otherwise it searches the criteria's own Database.
        /// </summary>
        public static AFAttributeList FindAttributes(global::OSIsoft.AF.UI.AFAttributeCriteria criteria)
        {
            AFAttributeList results = new AFAttributeList();

            //Check that criteria is not null
            if (criteria == null || criteria.Database == null)
            {
                return results;
            }

            results = criteria.FindAttributes(criteria.Database);

            return results;
        }

		/// <summary>
		/// Returns an empty list when no nested criteria is set.
		/// </summary>
		protected AFAttributeList FindAttributes(AFDatabase database)
		{
            AFAttributeList results = new AFAttributeList();
			//Check that criteria is not null
			if (database == null)
			{
				return results;
			}

			//Branch to the appopriate query
			if (this.ElementCriteria != null)
			{
				results = this.FindElementAttributes(database);
			}
			else if (this.EventFrameCriteria != null)
			{
				results = this.FindEventFrameAttributes(database);
			}
			else if (this.TransferCriteria != null)
			{
                results = this.FindTransferAttributes(database);
			}

			return results;
		}

		/// <summary>
		/// Resolves every filter against the given database, then runs one AF element-attribute
		/// query. Results are sorted by name in ascending order and capped at MaximumQueryCount.
		/// </summary>
		protected AFAttributeList FindElementAttributes(AFDatabase database)
		{
			//Check that critiera is not null
			if (database == null || this.ElementCriteria == null)
			{
				return new AFAttributeList();
			}

			AFElement					root = this.GetElementRoot(database);
			AFCategory					category = this.GetElementCategory(database);
			AFElementTemplate			template = this.GetElementTemplate(database);
			AFCategory					attrCategory = this.GetAttributeCategory(database);
			string						elemDescription = this.GetElementDescription(database);
			string						attrDescription = this.GetAttributeDescription(database);
            TypeCode                    typeCode = this.TypeCode;
            int                         maxCount = this.MaximumQueryCount;

            // This object's UIOptionNameFilter and the nested element criteria's
            // UIOptionNameFilter are both passed to the query, each in the argument slot shown
            // below.
            string                      elementNameFilter = this.UIOptionNameFilter;
            string                      attributeNameFilter = this.ElementCriteria.UIOptionNameFilter;

            return AFAttribute.FindElementAttributes(
                                            database, 
											root, 
                                            attributeNameFilter, 
											elemDescription, 
											category, 
											template,
                                            this.ElementCriteria.ElementType,
											elementNameFilter, 
											attrDescription, 
											attrCategory, 
											typeCode, 
											this.ElementCriteria.SearchFullHierarchy, 
                                            AFSortField.Name,
                                            AFSortOrder.Ascending,
                                            maxCount);
		}

		/// <summary>
		/// Same filter collection as the element path, but the root comes straight from
		/// EventFrameCriteria.GetRootEventFrame(). The time range, search mode, duration queries
		/// and referenced-element filter come from the event frame criteria.
		/// </summary>
		protected AFAttributeList FindEventFrameAttributes(AFDatabase database)
		{
			//Check that critiera is not null
			if (database == null || this.EventFrameCriteria == null)
			{
				return new AFAttributeList();
			}

			AFCategory					category = this.GetElementCategory(database);
			AFElementTemplate			template = this.GetElementTemplate(database);
			AFCategory					attrCategory = this.GetAttributeCategory(database);
			string						elemDescription = this.GetElementDescription(database);
			string						attrDescription = this.GetAttributeDescription(database);
            TypeCode                    typeCode = this.TypeCode;
            int                         maxCount = this.MaximumQueryCount;

            string                      elementNameFilter = this.UIOptionNameFilter;
            string                      attributeNameFilter = this.EventFrameCriteria.UIOptionNameFilter;

			return AFAttribute.FindEventFrameAttributes(
												database,
												this.EventFrameCriteria.SearchMode,
												this.EventFrameCriteria.StartTime,
												this.EventFrameCriteria.EndTime,
                                                this.EventFrameCriteria.GetRootEventFrame(),
                                                attributeNameFilter,
												elemDescription,
												this.EventFrameCriteria.ReferencedElementNameFilter,
												category,
												template,
                                                this.EventFrameCriteria.DurationQueries,
                                                elementNameFilter,
												attrDescription,
												attrCategory,
												typeCode,
												true,
                                                AFSortField.Name,
                                                AFSortOrder.Ascending,
                                                0, 
                                                maxCount);
		}

		/// <summary>
		/// Transfer variant: search mode, time range, source and destination come from
		/// TransferCriteria. Results are sorted by name in ascending order and capped at
		/// MaximumQueryCount.
		/// </summary>
		protected AFAttributeList FindTransferAttributes(AFDatabase database)
		{
			//Check that critiera is not null
			if (database == null || this.TransferCriteria == null)
			{
				return new AFAttributeList();
			}

			AFCategory					category = this.GetElementCategory(database);
			AFElementTemplate			template = this.GetElementTemplate(database);
			AFCategory					attrCategory = this.GetAttributeCategory(database);
			string						elemDescription = this.GetElementDescription(database);
			string						attrDescription = this.GetAttributeDescription(database);
            TypeCode                    typeCode = this.TypeCode;
            int                         maxCount = this.MaximumQueryCount;

            string                      elementNameFilter = this.UIOptionNameFilter;
            string                      attributeNameFilter = this.TransferCriteria.UIOptionNameFilter;

			return AFAttribute.FindTransferAttributes(
					database,
					this.TransferCriteria.SearchMode,
					this.TransferCriteria.StartTime,
					this.TransferCriteria.EndTime,
                    attributeNameFilter,
					elemDescription,
					this.TransferCriteria.Source,
					this.TransferCriteria.Destination,
					category, 
					template,
					elementNameFilter,
					attrDescription,
					attrCategory, 
					typeCode,
                    AFSortField.Name,
                    AFSortOrder.Ascending,
                    maxCount);
		}
		#endregion
		#region AFBaseSearchCriteria Overrides

		public override IAFList QuickSearch()
		{
			IAFList data = null;
			try
			{
                data = this.FindAttributes(Database);
			}
			finally
			{
				// Set in finally, so the flag records a quick search even when the query throws.
				// UpdatePage then pages with the same method.
				QuickSearchUsed = true;
			}
			return(data);
		}

		public override IAFList Find()
		{
			IAFList data = null;
			try
			{
                data = this.FindAttributes(Database);
			}
			finally
			{
				// Find runs the same query as QuickSearch; the two differ only in the flag value
				// they leave behind for UpdatePage.
				QuickSearchUsed = false;
			}
			return(data);
		}
        public AFCategory AttributeCategory
        {
            get{
                // An explicitly assigned category wins. Otherwise the getter resolves the category
                // fresh from Database on every read, so it returns null while Database is null or
                // Category is empty.
                if (mAttributeCategory != null)
                    return mAttributeCategory;
                return GetAttributeCategory(Database);
            }
            set { mAttributeCategory = value; }
        }

		#endregion
		#region Persistance Methods

        public override bool PersistedDataExists(string name)
        {
            // An empty name falls back to ToString(), the same default key that SaveCriteria and
            // RestoreCriteria use.
            if (String.IsNullOrEmpty(name) == true)
            {
                name = this.ToString();
            }

            //Check verion
            if (UserSettings.NewVersionPersisted(name, this) == true)
            {
                //Check if data exists from a newer version
                return true;
            }

            return false;
        }

		public override void SaveCriteria(string name)
		{
            if (String.IsNullOrEmpty(name) == true)
            {
                name = this.ToString();
            }
            // Stores this object under the name, passing Database along with it.
            UserSettings.SaveClass(name, this, Database);
		}

		public override void RestoreCriteria(string name)
		{
            if (String.IsNullOrEmpty(name) == true)
            {
                name = this.ToString();
            }
            // Restores into this existing instance under the same default key that SaveCriteria
            // uses.
            UserSettings.RestoreClass(name, this.GetType(), this, true, Database);
		}

		#endregion
	}
}
