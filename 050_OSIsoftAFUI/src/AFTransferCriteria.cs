using System;
using System.Windows.Forms;
using OSIsoft.AF;
using OSIsoft.AF.Asset;
using OSIsoft.AF.UI.PropertyPage;
using OSIsoft.AF.UI.Search;
using OSIsoft.AF.Time;
using PISystem = OSIsoft.AF.PISystem;
using PISystems = OSIsoft.AF.PISystems;

namespace OSIsoft.AF.UI
{ 
	/// <summary>
	/// Summary description for AFTransferCriteria.
	/// </summary>
	public class AFTransferCriteria : AFBaseEventFrameCriteria, IElementAttributeParent
	{
		const string kTransferMainKey = "DefaultTransferCriteria";

		/// <summary>
		/// Not serialized; the column list is rebuilt from mAttributeColumns when needed.
		/// </summary>
		[NonSerialized]
		private ElementAttributeColumnList mAttributeColumnList;
		private string mAttributeColumns;

		#region Construction
		public AFTransferCriteria() : base() 
		{

		}

		public AFTransferCriteria(AFDatabase database) : base() 
		{
			// Setting Database also restores source and destination from any names already stored.
			Database = database;
			Initialize();
		}

		public AFTransferCriteria(AFDatabase database, AFSearchMode searchMode, string startTime, string endTime, string nameFilter, AFElement source, AFElement destination, string templateName, int maximumQueryCount) : base() 
		{
			// Initialize runs first so the explicit start time below overrides its default of
			// "*-365d".
			Initialize();
			SearchUsingTimeRange = true;
			// Database is set before Source and Destination so their setters check the elements
			// against this database.
			Database = database;
			SearchMode = searchMode;
			StartTime = startTime;
			EndTime = endTime;
			NameFilter = nameFilter;
			Source = source;
			Destination = destination;
			TemplateName = templateName;			
			// Written to the field directly, bypassing any property logic.
			mMaximumQueryCount = maximumQueryCount;
		}

		public AFTransferCriteria(AFDatabase database, AFSearchMode searchMode, string startTime, string endTime, string nameFilter,
			string descriptionFilter, AFElement source, AFElement destination, string templateName, int maximumQueryCount) : base()
		{
			Initialize();
			SearchUsingTimeRange = true;
			Database = database;
			SearchMode = searchMode;
			StartTime = startTime;
			EndTime = endTime;
			NameFilter = nameFilter;
			DescriptionFilter = descriptionFilter;
			Source = source;
			Destination = destination;
			TemplateName = templateName;			
			mMaximumQueryCount = maximumQueryCount;
		}

		public AFTransferCriteria(AFDatabase database, string startTime, int maximumQueryCount, bool forward, string nameFilter, AFElement source, AFElement destination, string templateName) : base() 
		{
			Initialize();
			SearchUsingMaxCount = true;
			Database = database;
			AFStartTimeString = startTime;
			mMaximumQueryCount = maximumQueryCount;
			UpdateEventFrameSearchMode(forward);
			NameFilter = nameFilter;
			Source = source;
			Destination = destination;
			TemplateName = templateName;
		}

		public AFTransferCriteria(AFDatabase database, string queryString) : base()
		{
			Initialize();
			Database = database;
			QueryString = queryString;
		}

		public AFTransferCriteria(AFDatabase database, string queryString, AFUITextSearchOption option, AFSearchField field)
		{
			Initialize();
			Database = database;
			QueryString = queryString;
			TextSearchOption = option;
			TextSearchField = field;
		}

		public AFTransferCriteria Clone()
		{
			AFTransferCriteria o = MemberwiseClone() as AFTransferCriteria;
			DeepCopy(o);
			return o;
		}

		#endregion

		#region Overrides

		/// <summary>
		/// Returns the AFIdentity for this criteria.  Used by the AFSearchTreeView to decide if the drag and drop
		/// operation is valid.
		/// </summary>
		public override AFIdentity SearchAFIdentity
		{
			get
			{
				return AFIdentity.EventFrame;
			}

		}

		protected override void DeepCopy(object clone)
		{
			// call base first....
			base.DeepCopy(clone);
			
			// check if the object is correct
			AFTransferCriteria o = clone as AFTransferCriteria;
			if (o != null && !String.IsNullOrEmpty(AttributeColumns))
			{
				// MemberwiseClone shares the column list reference, so the clone gets a list
				// rebuilt from the string form instead.
				o.AttributeColumnList = ElementAttributeColumnList.RestoreElementAttributeColumnList(AttributeColumns);
			}
		}

		#endregion
	
		#region IElementAttributeParent interface

		/// <summary>
		/// Gets or sets the list of attribute columns.
		/// </summary>
		public ElementAttributeColumnList AttributeColumnList
		{
			get { return mAttributeColumnList; }
			set { mAttributeColumnList = value; }
		}

		/// <summary>
		/// Gets the current attribute column list or the default one if AttribuetColumnList is null.
		/// </summary>
		/// <returns> The current attribute column list or the default one if AttribuetColumnList is null. </returns>
		public ElementAttributeColumnList GetAttributeColumnList()
		{
			// The string form is authoritative: with no column string an empty list is returned
			// even if AttributeColumnList holds entries.
			if (String.IsNullOrEmpty(AttributeColumns))
				return new ElementAttributeColumnList();
			if (AttributeColumnList != null && AttributeColumnList.Count > 0)
				return AttributeColumnList;
			// Rebuilt from the string on each call when the cached list is null or empty; the
			// result is not stored back.
			return ElementAttributeColumnList.RestoreElementAttributeColumnList(AttributeColumns);
		}

		/// <summary>
		/// Gets or sets the string that contains the list of attribute columns.
		/// </summary>
		public string AttributeColumns
		{
			get { return mAttributeColumns; }
			set { mAttributeColumns = value; }
		}

		#endregion

		#region AFBaseSearchCriteria Overrides

		/// <summary>
		/// Do not use this method
		/// </summary>
		/// <param name="window">Do not use</param>
		/// <param name="activeLink">Do not use</param>
		/// <param name="startingIndex">Do not use</param>
		/// <returns></returns>
		public override IAFList UpdatePage(IWin32Window window,
                                         string activeLink,
                                         out int startingIndex)
		{
			// No page is produced; returns null with a zero starting index.
			startingIndex = 0;
			return null;
		}

		/// <summary>
		/// Returns a list of results that is determined as a result of a quick search
		/// </summary>
		/// <returns>The list of search results as a result of a quick search</returns>
		public override IAFList QuickSearch()
		{
			return null;
		}
        
		/// <summary>
		/// Returns a list of results that is determined as a result of a Find
		/// </summary>
		/// <returns>The list of search results as a result of a Find</returns>
		public override IAFList Find()
		{
			return null;
		}

		#endregion

		#region Initialize
		protected void Initialize()
		{
			AFStartTimeString = "*-365d";
		}

		#endregion

		#region Properties

		/// <summary>
		/// Gets or sets the AFDatabase
		/// </summary>
		public override AFDatabase Database
		{
			get
			{
				return base.Database;
			}
			set
			{
				base.Database = value;
				// Runs after the base setter so the stored names are looked up in the new
				// database; a name missing there leaves the element null, which
				// DatabaseDependentObjectFailed then reports.
				RestoreSourceAndDestination();
			}
		}

		/// <summary>
		/// The Source element for the transfer
		/// </summary>
		public AFElement Source
		{
			get { return mSource; }
			set 
			{
				AFElement tempSource = null;
				if (value != null)
				{
					// An element from a different database is dropped and the source becomes null;
					// with no database set, any element is accepted.
					if ((Database == null) || Database.Equals(value.Database))
					{
						tempSource = value;
					}
				}

				mSource = tempSource;
				// Record the name of the restored source (or null)
				if ((Database == null) && (mSource == null))
				{// No restriction of sources, so clear the name
					// The outer condition already requires Database to be null, so this branch
					// never runs and RestoredSourceName is left unchanged when both are null.
					if (Database != null)
					{//There WAS a restriction of Elements in a database, so Save the empty name
						RestoredSourceName = String.Empty;
					}
				}
				else
				{// There was no DB restriction OR there was a source added above, so
					//   save the name (as computed)
					RestoredSourceName = (mSource != null) ? mSource.Name : String.Empty;
				}
			}
		}

		/// <summary>
		/// The destination property for the transfer.
		/// </summary>
		public AFElement Destination
		{
			get { return mDestination; }
			set 
			{
				AFElement tempDest = null;
				if (value != null)
				{
					// An element from a different database is dropped and the destination becomes
					// null; with no database set, any element is accepted.
					if ((Database == null) || Database.Equals(value.Database))
					{
						tempDest = value;
					}
				}

				mDestination = tempDest;
				// Record the name of the restored destination (or null)
				if ((Database == null) && (mDestination == null))
				{// No restriction of destinations, so clear the name
					// The outer condition already requires Database to be null, so this branch
					// never runs and RestoredDestinationName is left unchanged when both are null.
					if (Database != null)
					{//There WAS a restriction of Elements in a database, so Save the empty name
						RestoredDestinationName = String.Empty;
					}
				}
				else
				{// There was no DB restriction OR there was a destination added above, so
					//   save the name (as computed)
					RestoredDestinationName = (mDestination != null) ? mDestination.Name : String.Empty;
				}
			}
		}

		/// <summary>
		/// Checks if persisted data exists.
		/// </summary>
		/// <param name="name"></param>
		/// <returns>True if persisted data exists.</returns>
		public override bool PersistedDataExists(string name)
		{
			// A null or empty name falls back to the shared default key, so unnamed callers all
			// share one saved entry.
			if (String.IsNullOrEmpty(name))
			{
				name = kTransferMainKey;
			}

			// Check in the "new format" first.
			if (UserSettings.NewVersionPersisted(name, this))
			{
				return true;
			}
			else
                return UserSettings.TransferCriteriaExists(name);
		}

		/// <summary>
		/// Saves the current settings to the UserSettings object.
		/// </summary>
		/// <param name="name"></param>
		public override void SaveCriteria(string name)
		{
			if (String.IsNullOrEmpty(name))
			{
				name = kTransferMainKey;
			}

			// Now save the current stuff.
			UserSettings.DeleteTransferCriteria(name);
			UserSettings.SaveClass(name, this, Database);

		}

		/// <summary>
		/// Restores the settings from the Database
		/// </summary>
		public override void RestoreCriteria(string name)
		{
			if (String.IsNullOrEmpty(name))
			{
				name = kTransferMainKey;
			}

			// Check if the version is defined
			string fieldVersion = GetVersionFieldName();

			// Check in the "new format" first.
			if (UserSettings.NewVersionPersisted(name, this))
			{
				UserSettings.RestoreClass(name, GetType(), this, true, Database);
			}
				// If it doesn't exist then check if the current version/table is defined.
			else
            {
                UserSettings.GetTransferCriteria(name, this);
			}
		}

		/// <summary>
		/// Internal method for restoring the Source and Destination from names to AFObjects
		/// </summary>
		internal void RestoreSourceAndDestination()
		{   
			if (Database != null)
			{   
				// Try to restore a renamed/removed source based on persisted name
				try
				{
					if (!String.IsNullOrEmpty(RestoredSourceName))
					{// We have a name to restore (so we're not clearing things out manually)
						// Assigning through the Source setter rewrites RestoredSourceName, so a
						// failed lookup that yields null would record an empty name; an exception
						// instead leaves the stored name intact for the failure check.
						Source = Database.Elements[RestoredSourceName];
					}
					else
					{// We've explicitly been passed a null name, so we missed this in the restore
						Source = null;
					}
				}
				catch (Exception)
				{
					// nothing critical that we can do here?
				}

				// Try to restore a renamed/removed destination based on persisted name
				try
				{
					if (!String.IsNullOrEmpty(RestoredDestinationName))
					{// We have a name to restore (so we're not clearing things out manually)
						// Assigning through the Destination setter rewrites
						// RestoredDestinationName in the same way as the source lookup above.
						Destination = Database.Elements[RestoredDestinationName];
					}
					else
					{// We've explicitly been passed a null name, so we missed this in the restore
						Destination = null;
					}
				}
				catch (Exception)
				{
					// nothing critical that we can do here?
				}
			}
		}
		/// <summary>
		/// The name of the restored Source element (without touching the unique AFObject Source)
		/// </summary>
		internal string RestoredSourceName
		{
			get { return mRestoredSourceName; }
			set { mRestoredSourceName = value; }
		}

		/// <summary>
		/// The name of the restored Destination element (without touching the unique AFObject Destination)
		/// </summary>
		internal string RestoredDestinationName
		{
			get { return mRestoredDestinationName; }
			set { mRestoredDestinationName = value; }
		}

		/// <summary>
		/// Returns whether or not the Database-Dependent Object validation failed
		/// </summary>
		internal bool TheDatabaseDependentObjectFailed
		{
			get { return DatabaseDependentObjectFailed(); }
		}

		/// <summary>
		/// Overrode this method to include source and destination element
		/// </summary>
		protected override bool DatabaseDependentObjectFailed()
		{
			if (base.DatabaseDependentObjectFailed())
				return true;
			else if (!String.IsNullOrEmpty(RestoredSourceName) && (Source == null))
			{
				Status = String.Format(Properties.Resources.ERR_SourceIsNotValidForDatabase, RestoredSourceName, (Database != null) ? Database.Name : Properties.Resources.TYPE_Null);
				return true;
			}
			else if (!String.IsNullOrEmpty(RestoredDestinationName) && (Destination == null))
			{
				Status = String.Format(Properties.Resources.ERR_DestinationIsNotValidForDatabase, RestoredDestinationName, (Database != null) ? Database.Name : Properties.Resources.TYPE_Null);
				return true;
			}
			else
				return false;
		}
		#endregion
	}
}
