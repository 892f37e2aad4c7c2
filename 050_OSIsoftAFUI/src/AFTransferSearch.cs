using System;
using System.Collections.Generic;
using OSIsoft.AF;
using OSIsoft.AF.Asset;
using OSIsoft.AF.UI.Search;
using OSIsoft.AF.EventFrame;
using OSIsoft.AF.UI.PropertyPage;

namespace OSIsoft.AF.UI
{
	/// <summary>
	/// Helper class to enable searching the transfers in the server.
	/// </summary>
	public class AFTransferSearch : AFSearchBase, IElementAttributeParent
	{
		/// <summary>
		/// AFTransferSearch constructor.
		/// </summary>
		/// <param name="database">An AFDataBase object associated with this search.</param>
		public AFTransferSearch(AFDatabase database) : base(database)
		{
			// Marks the searched contents as transfers. The other constructor does the same.
			SetSearchContentsIdentity(AFIdentity.Transfer);
		}

		/// <summary>
		/// AFTransferSearch constructor.
		/// </summary>
		/// <param name="database">An AFDataBase object associated with this search.</param>
		/// <param name="useNameForText">when set to true, the name will also be used as the text.</param>
		public AFTransferSearch(AFDatabase database, bool useNameForText) : base(database, useNameForText)
		{
			SetSearchContentsIdentity(AFIdentity.Transfer);
		}

		/// <summary>
		/// Determines if this search can be added to the AFSearchDatabase.
		/// </summary>
		protected override bool AllowPersistence
		{
			get { return true; }
		}

		/// <summary>
		/// Returns the AF Identity of the transfer search.
		/// </summary>
		public override AFIdentity SearchIdentity
		{
			get { return AFIdentity.TransferSearch; }
		}

		/// <summary>
		/// Gets or sets the AFTransferCriteria. 
		/// </summary>
		/// <value>If the value is set to null, the AFTransferCriteria will remain unchanged.</value>
		public override AFBaseSearchCriteria BaseSearchCriteria
		{
			get { return mAFTransferCriteria; }
			set
			{
				// A null or a criteria object of another type is ignored and the current criteria
				// are kept.
				AFTransferCriteria baseSearchCriteria = value as AFTransferCriteria;
				if (baseSearchCriteria != null)
				{
					mAFTransferCriteria = baseSearchCriteria;
				}
			}
		}

		/// <summary>
		/// Gets or sets the list of element attributes that will be used for this search. 
		/// </summary>
		public ElementAttributeColumnList AttributeColumnList
		{
			get
			{
				return AFTransferCriteria != null ? AFTransferCriteria.AttributeColumnList : null;
			}
			set
			{
				if (AFTransferCriteria != null)
				{
					AFTransferCriteria.AttributeColumnList = value;
				}
			}
		}

		/// <summary>
		/// Gets a copy of the list of element attributes that will be used for own list. 
		/// </summary>
		public ElementAttributeColumnList GetAttributeColumnList()
		{
			 // Returns an empty list rather than null when there are no criteria.
			 return AFTransferCriteria != null ? AFTransferCriteria.GetAttributeColumnList() : new ElementAttributeColumnList();
		}

		/// <summary>
		/// Gets or sets the list of element attributes separated by a character. 
		/// </summary>
		public string AttributeColumns
		{
			get
			{
				return AFTransferCriteria != null ? AFTransferCriteria.AttributeColumns : null;
			}
			set
			{
				if (AFTransferCriteria != null)
				{
					AFTransferCriteria.AttributeColumns = value;
				}
			}
		}

		/// <summary>
		/// This method is used by PIIS (putting it in the list) to store what search data we find.
		/// Add the passed afobject to the current search's results.
		/// </summary>
		/// <param name="afobject">The search result to retain.</param>
		/// <param name="callListChanged">if true ListChanged server event should be called.</param>
		/// <returns>Returns true if the result retained.</returns>
		public override bool AddToSearchResults(object afobject, bool callListChanged)
		{
			AFTransfer transfer = afobject as AFTransfer;
			// Non-transfers and transfers already in the results are rejected, so the results
			// never hold duplicates.
			if (transfer != null && SearchResults != null && !SearchResults.Contains(transfer))
			{
				SearchResults.Add(transfer);                                    // add the transfer to our results
				if (callListChanged)
				{
					IssueListChanged(afobject, true);
				}
				return true;
			}
			return false;
		}

		/// <summary>
		/// This method is used by PIIS (putting it in the list) to store what search data we find.
		/// Remove the passed afobject from the current search's results.
		/// </summary>
		/// <param name="afobject">The search result to retain.</param>
		/// <param name="callListChanged">if true ListChanged server event should be called.</param>
		/// <returns>Returns true if successful.</returns>
		public override bool RemoveFromSearchResults(object afobject, bool callListChanged)
		{
			AFTransfer transfer = afobject as AFTransfer;
			if (transfer != null && SearchResults != null)
			{                        // Can happen when just closing the app and products
				// Returns true whenever afobject is a transfer and the results exist, whether or
				// not it was present.
				SearchResults.Remove(transfer);                                  // remove the transfer from our results
				if (callListChanged)
				{
					IssueListChanged(afobject, false);
				}
				return true;                                                     // so we know it worked
			}
			return false;
		}

		/// <summary>
		/// This method is used by PIIS (putting it in the list) to store what search data we find.
		/// Persist the passed afobject to the current search's results.
		/// </summary>
		/// <param name="afobject">The search result to retain.</param>
		/// <returns>Returns true if the result retained.</returns>
		public override bool AddToSearchResults(object afobject)
		{
			return AddToSearchResults(afobject, false);
		}

		/// <summary>
		/// This method is used by PIIS (putting it in the list) to store what search data we find.
		/// Persist the passed afobject to the current search's results.
		/// </summary>
		/// <param name="afobject">The search result to delete.</param>
		/// <returns>Returns true if the result deleted.</returns>
		public override bool RemoveFromSearchResults(object afobject)
		{
			return RemoveFromSearchResults(afobject, false);
		}
		#region Persistence

		/// <summary>
		/// This returns the name under which the transfer search is persisted.
		/// </summary>
		/// <returns>Returns the persist name.</returns>
		private string GetPersistName()
		{
			string persistName = Name;
			if (string.IsNullOrEmpty(persistName))								// don't allow blank names
			{
				persistName = kTransferMainKey;
			}

			string mainKey = kTransferClassKey;									// if no AFTransferSearches, assume default
			if (AFBaseSearches != null)
			{
				mainKey = AFBaseSearches.PersistName;							// get the sub key "Transfers"
			}
			// For example, Name "Pumps" under a collection persisted as "Transfers" gives
			// "Transfers\Pumps". An empty Name with no collection gives
			// "TransferSearches\Transfer".
			persistName = string.Format("{0}\\{1}", mainKey, persistName);		// merge them together
			return persistName;
		}

		/// <summary>
		/// Determines if persisted search exists for this search.
		/// </summary>
		public override bool PersistedDataExists
		{
			get
			{
				string persistName = GetPersistName();
				if (string.IsNullOrEmpty(persistName))
				{
					return false;
				}
				if (AFTransferCriteria == null)
				{
					AFTransferCriteria = new AFTransferCriteria(Database);
				}
				// The newer persisted format is checked first, then the older registry subkey.
				if (UserSettings.NewVersionPersisted(persistName, mAFTransferCriteria))
				{
					return true;
				}				
				return UserSettings.TransferSubKeyExists(persistName);				
			}
		}

		/// <summary>
		/// This function will delete all persisted data of the search object
		/// </summary>
		internal override void DeletePersistedData()
		{
			string persistName = GetPersistName();
			// Only one format is deleted: the newer one if present, otherwise the older criteria.
			if (mAFTransferCriteria != null && UserSettings.NewVersionPersisted(persistName,mAFTransferCriteria))
			{
				UserSettings.DeleteClassKey(persistName, mAFTransferCriteria);
			}
			else if (UserSettings.TransferCriteriaExists(persistName))
			{
				UserSettings.DeleteTransferCriteria(persistName);
			}
			base.DeletePersistedData();
		}

		/// <summary>
		/// This method is used by PIIS (putting it in the list) to load search data persisted.
		/// </summary>
		public override void LoadPersistedCriteria()
		{
			if (AFTransferCriteria == null)
			{
				AFTransferCriteria = new AFTransferCriteria(Database);
			}
			string persistName = GetPersistName();

			// The newer format takes precedence. If neither format exists, the criteria are left
			// as they are.
			if (UserSettings.NewVersionPersisted(persistName, mAFTransferCriteria))
			{
				AFTransferCriteria.RestoreCriteria(persistName);
			}
			else if (UserSettings.TransferSubKeyExists(persistName)) 
			{
				// Passed by ref so the stored criteria may replace the current object.
				UserSettings.GetTransferCriteria(persistName, ref mAFTransferCriteria);
			}
		}

		/// <summary>
		/// This method is used by PIIS (putting it in the list) to persist the current search valies.
		/// </summary>
		public override void PersistCriteria()
		{
			// Searches in special internal use are never persisted.
			if (SpecialInternalUse)                                                 // eat special
			{
				return;
			}
			if (AFTransferCriteria != null)
			{
				string persistName = GetPersistName();
				// Clears any older-format entry first, so only the newer format remains under this
				// name.
				UserSettings.DeleteTransferCriteria(persistName);
				AFTransferCriteria.SaveCriteria(persistName);
				base.PersistCriteria();
			}
		}

		#endregion Persistence

		#region Properties

		/// <summary>
		/// Gets or sets the search criteria.
		/// </summary>
		/// <value>The search criteria.</value>
		public AFTransferCriteria AFTransferCriteria
		{
			get
			{
				if (mAFTransferCriteria == null)
				{
					// Created on first access, so this getter never returns null.
					mAFTransferCriteria = new AFTransferCriteria(Database);
				}
				return mAFTransferCriteria;
			}
			set { mAFTransferCriteria = value; }
		}

		/// <summary>
		/// Gets or sets the search results.
		/// </summary>
		/// <value>The search results.</value>
		public AFNamedCollectionList<AFTransfer> Transfers
		{
			get
			{
				if (InitialList(mTransfers))
				{
					mTransfers = new AFNamedCollectionList<AFTransfer>(Database);
				}
				return mTransfers;
			}
			set
			{
				// A null assignment becomes an empty list bound to Database, so the setter never
				// stores null.
				if (value == null)
				{
					mTransfers = new AFNamedCollectionList<AFTransfer>(Database);
				}
				else
				{
					mTransfers = value;
				}
			}
		}

		/// <summary>
		/// This property returns the list of transfer search results.
		/// </summary>
		/// <value>Returns an IAFList that contains the transfer result objects.</value>
		public override IAFList SearchResults
		{
			get { return Transfers; }
			set
			{
				// Only AFTransfer items are copied; other items are dropped. Null yields an empty
				// list.
				Transfers = new AFNamedCollectionList<AFTransfer>(Database);
				if (value != null)
				{
					for (int i = 0; i < value.Count; i++)
					{
						AFTransfer transfer = value[i] as AFTransfer;
						if (transfer != null)
						{
							Transfers.Add(transfer);
						}
					}
				}
			}
		}
		#endregion Properties

		#region Helpers

		internal override void DoSpecialInternalUseAction()
		{
			base.DoSpecialInternalUseAction();
			RemoveDeletedObjects();
		}

		/// <summary>
		/// Does the search listed based off the AFTransferCriteria information.
		/// </summary>
		/// <param name="bInvokeSearchUpdated">
		///   if set to true call SearchUpdated event.
		/// </param>
		/// <param name="e">SearchUpdated event</param>
		public override void DoSearch(bool bInvokeSearchUpdated, SearchUpdatedEventArgs e)
		{
			// In special internal use, no server search runs; deleted objects are only removed
			// from the current results.
			if (SpecialInternalUse)                                                 // read life saver
			{
				DoSpecialInternalUseAction();
				return;
			}

			// Reset before the find, so a count left from an earlier search is not reused.
			AFTransferCriteria.TotalCount = 0;
			Transfers = FindTransfers();
			if (mTransfers != null && AFTransferCriteria != null && AFTransferCriteria.TotalCount == 0)
				{
				// If the find did not report a total, the result count is used. For example, 12
				// transfers found with TotalCount 0 gives 12.
				AFTransferCriteria.TotalCount = mTransfers.Count;
				}
			base.DoSearch(bInvokeSearchUpdated, e);
		}


		/// <summary>
		/// Finds the transfers.
		/// </summary>
		/// <returns>A collection of transfers.</returns>
		public AFNamedCollectionList<AFTransfer> FindTransfers()
		{
			return AFTransferSearchCriteria.FindTransfers(AFTransferCriteria);
		}

		/// <summary>
		/// Sort our AF transfer results collection (AFTransfers).
		/// </summary>
		public override void SortSearchResults()
		{
			if (Transfers != null)
			{
				Transfers.Sort();
			}
		}

		#endregion Helpers
		#region Data members
		private const string kTransferClassKey = @"TransferSearches";			// registry Subkey name for settings of Transfers
		private const string kTransferMainKey = @"Transfer";					// registry Main name for settings of Transfers
		#endregion Data members

		#region Data members
		/// <summary>The AF transfer search criteria that defines a searchable transfer.</summary>
		protected AFTransferCriteria mAFTransferCriteria;

		/// <summary>Collection of the search results.</summary>
		protected AFNamedCollectionList<AFTransfer> mTransfers =
			new AFNamedCollectionList<AFTransfer>();
		#endregion Data members
	}
}
