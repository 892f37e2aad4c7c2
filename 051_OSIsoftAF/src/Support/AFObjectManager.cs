namespace OSIsoft.AF.Support
{
	using OSIsoft.AF;
	using OSIsoft.AF.Asset;
	using OSIsoft.AF.Diagnostics;
	using OSIsoft.AF.EventFrame;
	using OSIsoft.AF.Service;
	using OSIsoft.AF.Time;
	using System;
	using System.Collections;
	using System.Collections.Generic;
	using System.Diagnostics;
	using System.Runtime.InteropServices;
	using System.Text;

	/// <summary>
	/// Caches AF objects of one type, keeping a default table and one table per query date.
	/// </summary>
	internal class AFObjectManager<T> : IAFObjectManager
		where T : AFObject
	{
		#region Construction

		internal AFObjectManager(AFObjectManager manager)
		{
			this.Manager = manager;
		}

		#endregion

		#region Sync Methods

		void IAFObjectManager.UpdateId(Guid oldId, Guid newId)
		{
			lock (this.SyncObject)
			{
				foreach (WeakObjectLookup defaultTable in this.GetDefaultOrVersionedTables())
				{
					// The removed item is added again under its new ID's hash. Without this step,
					// lookups by newId would search the wrong bucket and miss the object.
					if (defaultTable.TryRemove(oldId, newId, out T item))
						defaultTable.Add(item);
				}
			}
		}

		/// <summary>
		/// Returns an AF Object corresponding to the given ID.
		/// </summary>
		/// <param name="id">The ID of the object to return.</param>
		/// <param name="versionID">The version ID of the object to return.</param>
		/// <remarks>
		/// This method does not return a new object if an existing object cannot be found.
		/// </remarks>
		/// <returns></returns>
		AFObject IAFObjectManager.FindAFObject(Guid id, Guid versionID)
		{
			return this.FindObject(id, versionID, doCleanUp: false);
		}

		/// <summary>
		/// Looks up the object from using the supplied context object.
		/// </summary>
		/// <param name="contextObject">Can be null; if provided, it is used to determine how to look up the requested object.</param>
		/// <param name="id">The ID of the object to return.</param>
		/// <returns>The object that was found or null.</returns>
		AFObject IAFObjectManager.FindAFObject(AFObject contextObject, Guid id)
		{
			return this.FindObject(contextObject, id, doCleanUp: false);
		}

		AFObject IAFObjectManager.FindAFObject(AFTime queryDate, Guid id)
		{
			return this.FindObject(queryDate, id, doCleanUp: false);
		}

		/// <summary>
		/// Retrieve all AFObjects from all tables that match the given ID.
		/// </summary>
		/// <param name="list">A list to put the results in.</param>
		/// <param name="id">The ID to look for.</param>
		/// <returns>True if any AFObjects were found that match the given ID.</returns>
		bool IAFObjectManager.FindObjects(List<AFObject> list, Guid id)
		{
			bool retVal = false;
			lock (this.SyncObject)
			{
				foreach (WeakObjectLookup table in this.GetDefaultOrVersionedTables())
				{
					if (table.TryGetValue(id, out T item))
					{
						list.Add(item);
						retVal = true;
					}
				}
			}
			return retVal;
		}

		/// <summary>
		/// Returns an AF Object corresponding to the given ID, which is guaranteed to be CheckedOut or is a SandBox.
		/// </summary>
		/// <param name="id">The ID of the object to return.</param>
		/// <param name="versionID">The version ID of the object to return.</param>
		/// <returns>The found object, or null, if it was not found or is not CheckedOut or is not a SandBox.</returns>
		AFObject IAFObjectManager.FindCheckedOutAFObject(Guid id, Guid versionID)
		{
			return this.FindCheckedOutObject(id, versionID, doCleanUp: false);
		}

		void IAFObjectManager.RemoveAFObject(AFObject item)
		{
			this.RemoveObject(item as T, doCleanUp: false);
		}

		void IAFObjectManager.RemoveAFObject(AFObject item, AFTime startTime, AFTime endTime, bool raiseVersionChangeEvent)
		{
			this.RemoveObject(item as T, startTime, endTime, raiseVersionChangeEvent, doCleanUp: false);
		}

		void IAFObjectManager.UpdateCheckOutInfo(AFObject item)
		{
			this.UpdateCheckOutInfo(item as T);
		}

		void IAFObjectManager.AddRefreshObjectItem(List<AFObjectManager.AFRefreshObjectItem> refreshList, dcObjectChange dcItem)
		{
			lock (this.SyncObject)
			{
				_defaultTable.TryGetValue(dcItem.ID, out T object1);
				// There is always one entry for the default table and one per dated table, even
				// when that table does not hold the object.
				refreshList.Add(new AFObjectManager.AFRefreshObjectItem(dcItem, AFTime.MaxValue, object1));
				if (_tableList != null)
				{
					foreach (KeyValuePair<string, WeakObjectLookup> kvp in _tableList)
					{
						AFTime queryDate = AFObjectManager.QueryDateFromKey(kvp.Key);
						kvp.Value.TryGetValue(dcItem.ID, out T object2);
						refreshList.Add(new AFObjectManager.AFRefreshObjectItem(dcItem, queryDate, object2)); // note may be null
					}
				}
			}
		}

		#endregion

		#region IAFObjectManager Members

		/// <summary>
		/// Retrieves the AFObjectManager that this cache belongs to.
		/// </summary>
		public AFObjectManager Manager { get; }

		public PISystem PISystem
		{
			get { return this.Manager.PISystem; }
		}

		/// <summary>
		/// Clears the cached security information of the objects in all tables.
		/// </summary>
		public void ClearSecurity(AFDatabase database = null, AFSecurityItem securityItem = AFSecurityItem.Default, bool clearDependentObjects = true)
		{
			lock (this.SyncObject)
			{
				List<KeyValuePair<T, AFSecurity>> toBeCleared = new List<KeyValuePair<T, AFSecurity>>();
				foreach (WeakObjectLookup table in this.GetDefaultOrVersionedTables())
				{
					// Clearing is done after the enumeration, because ClearSecurityInfo and the
					// changed events may touch the cache while the table is being iterated.
					foreach (T item in table)
					{
						// Only AFObjects on the database need to be cleared
						if (!item.IsDeleted && item.AFSecurity != null)
						{
							if (database == null || database.Equals(item.MyDatabase)) // MyDatabase resolves links
							{
								AFSecurity security;
								if (securityItem == AFSecurityItem.Default)
									security = item.AFSecurity;
								else
									security = (item as IAFSecurable)?.GetSecurity(securityItem);

								// Security with unsaved descriptor edits is skipped, so pending
								// changes are not thrown away.
								if (security?.SecurityDescriptorNeedsToBeSaved == false)
								{
									toBeCleared.Add(new KeyValuePair<T, AFSecurity>(item, security));
								}
							}
						}
					}
					// decoupled clearing from enumerator
					foreach (KeyValuePair<T, AFSecurity> item in toBeCleared)
					{
						item.Value.ClearSecurityInfo(clearSelf: false, clearDescriptor: true, clearDependentObjects: clearDependentObjects);
						item.Key.AddChangedEvent(AFChangeAction.Refresh);
					}
					toBeCleared.Clear();
				}
			}
		}

		void IAFObjectManager.Clear()
		{
			lock (this.SyncObject)
			{
				_defaultTable.Clear();
				// Dropping the dictionary discards all dated tables. They are recreated on the
				// next dated add.
				_tableList = null;

				if (AFETWTrace.IsCacheEnabled)
					AFETWTrace.Write(Properties.NonTranslatable.ETW_OM_CLEARED);
			}
		}

		void IAFObjectManager.CleanUp(bool removeDeleted, bool removeDatabaseObjects, AFDatabase database)
		{
			lock (this.SyncObject)
			{
				_defaultTable.CleanUp(null, removeDeleted, removeDatabaseObjects, database);

				if (_tableList != null)
				{
					List<string> tablesToRemove = new List<string>();
					foreach (KeyValuePair<string, WeakObjectLookup> kvp in _tableList)
					{
						if (kvp.Value != null && kvp.Value.CleanUp(kvp.Key, removeDeleted, removeDatabaseObjects, database))
							tablesToRemove.Add(kvp.Key);
					}

					foreach (string s in tablesToRemove)
					{
						_tableList.Remove(s);
					}
				}
			}
		}

		void IAFObjectManager.DumpAllTables(AFETWTraceBuffer buffer, bool checkTable)
		{
			lock (this.SyncObject)
			{
				try
				{
					foreach (WeakObjectLookup table in this.GetDefaultOrVersionedTables())
					{
						// Empty tables are listed only when detail tracing is on.
						if (table.CapacityInUse > 0 || AFETWTrace.IsCacheDetailEnabled)
						{
							AFTime queryDate = AFObjectManager.QueryDateFromKey(table.Key);
							string queryMessage = (queryDate == AFTime.MaxValue) ? "Default" : string.Format("QD={0}", queryDate);
							buffer.AppendLine(Properties.NonTranslatable.ETW_OM_DUMP_TABLE,
												typeof(T).Name,
												queryMessage,
												table.CapacityInUse);

							buffer.Indent();
							foreach (T item in table)
							{
								this.AddObjectToTrace(buffer, queryDate, item.ID, item);
							}
							buffer.Unindent();
						}
					}
				}
				catch (Exception ex)
				{
					buffer.AppendError(ex);
				}

				if (checkTable)
					this.CheckAllTables();
			}
		}   //DumpAllTables

		#endregion Interface

		#region Private Properties

		public T AddObjectOrUseExisting(T item)
		{
			T retVal = this.AddObject(item, returnExistingObject: true, doCleanUp: true);
			// AddObject returns null both for a fresh insert and for a deleted duplicate. In both
			// cases the caller keeps its own item.
			return (retVal == null) ? item : retVal;
		}

		public T AddObject(T item, bool returnExistingObject = true, bool doCleanUp = true)
		{
			if (item == null)
				return null;

			if (doCleanUp)
				this.Manager.CleanUp(removeDeleted: false, removeDatabaseObjects: false, database: null);

			T retVal;
			lock (this.SyncObject)
			{
				// True means the object belongs in the default table. Otherwise it goes into a
				// per-date table keyed by CreateKey(queryContextDate), and that table is created
				// the first time it is needed.
				if (AFObjectManager.DetermineContext(item, out AFTime queryContextDate))
				{   // Put it in the default table
					retVal = _defaultTable.AddIfNotExist(item, returnExistingObject);
				}
				else
				{   // lazilly create the table
					if (_tableList == null)
						_tableList = new Dictionary<string, WeakObjectLookup>(StringComparer.OrdinalIgnoreCase);

					string queryKey = AFObjectManager.CreateKey(queryContextDate);
					if (!_tableList.TryGetValue(queryKey, out WeakObjectLookup addTable))
					{
						addTable = new WeakObjectLookup(queryKey);
						_tableList.Add(queryKey, addTable);
					}

					retVal = addTable.AddIfNotExist(item, returnExistingObject);
				}
			}
			return retVal;
		}

		/// <summary>
		/// The recommended method to obtain an existing object from the cache based on context.
		/// </summary>
		/// <param name="contextObject">(AFObject) can be null, default when null.</param>
		public T FindObject(AFObject contextObject, Guid id, bool doCleanUp = true)
		{
			if (doCleanUp)
				this.Manager.CleanUp(removeDeleted: false, removeDatabaseObjects: false, database: null);

			lock (this.SyncObject)
			{
				if (AFObjectManager.DetermineContext(contextObject, out AFTime queryContextDate))
					return this.FindObjectInDefaultTable(id, Guid.Empty);
				else
					return this.FindObjectInContextTable(queryContextDate, id);
			}
		}

		public T FindObject(AFTime queryDate, Guid id, bool doCleanUp = true)
		{
			if (doCleanUp)
				this.Manager.CleanUp(removeDeleted: false, removeDatabaseObjects: false, database: null);

			lock (this.SyncObject)
			{
				// MaxValue or later means the default table, matching how the default table stands
				// for query date MaxValue.
				if (queryDate >= AFTime.MaxValue)
					return this.FindObjectInDefaultTable(id, Guid.Empty);
				else
					return this.FindObjectInContextTable(queryDate, id);
			}
		}

		/// <summary>
		/// Gets an object from the AFObjectManager.
		/// </summary>
		/// <param name="id">The GUID of the object.</param>
		/// <param name="versionID">The unique identifier of a specific version of the object to retrieve.</param>
		/// <param name="doCleanUp">Force cleanup.</param>
		/// <remarks>This method finds any version of an object.</remarks>
		/// <returns>A reference to the object or null if the object could not be found.</returns>
		public T FindObject(Guid id, Guid versionID, bool doCleanUp = true)
		{
			return this.FindObject(id, versionID, doCleanUp, out int matchStrength);
		}

		/// <summary>
		/// Gets an object from the AFObjectManager that is currently CheckedOut ot to me or is a sandbox object.
		/// </summary>
		/// <param name="id">The GUID of the object.</param>
		/// <param name="versionID">The unique identifier of a specific version of the object to retrieve.</param>
		/// <param name="doCleanUp">Force cleanup.</param>
		/// <remarks>This method finds any version of an object.</remarks>
		/// <returns>A reference to the object or null if the object could not be found or is not CheckedOut or is not a SandBox.</returns>
		public T FindCheckedOutObject(Guid id, Guid versionID, bool doCleanUp = true)
		{
			T retVal = this.FindObject(id, versionID, doCleanUp, out int matchStrength);
			return (matchStrength > 0) ? retVal : null;
		}

		/// <summary>
		/// Returns a list of all new, not deleted AFObjects in the given database.
		/// </summary>
		/// <param name="database">The database to search on.</param>
		/// <param name="doCleanUp">Force cleanup.</param>
		/// <returns>A list of objects.</returns>
		internal IList<T> FindNewObjects(AFDatabase database, bool doCleanUp = true)
		{
			if (doCleanUp)
				this.Manager.CleanUp(removeDeleted: false, removeDatabaseObjects: false, database: null);

			List<T> retval = new List<T>();
			lock (this.SyncObject)
			{
				foreach (T item in this.GetDefaultOrVersionedValues())
				{
					if (!item.IsDeleted && item.AFTransactable.IsNew && database.Equals(item.MyDatabase))
						retval.Add(item);
				}
			}
			return retval;
		}

		/// <summary>
		/// Returns a list of all new in the sandbox, not deleted AFObjects in the given database.
		/// </summary>
		/// <param name="database">The database to search on.</param>
		/// <param name="doCleanUp">Force cleanup.</param>
		/// <returns>A list of objects.</returns>
		public IList<T> FindNewInSandboxObjects(AFDatabase database, bool doCleanUp = true)
		{
			if (doCleanUp)
				this.Manager.CleanUp(removeDeleted: false, removeDatabaseObjects: false, database: null);

			List<T> retval = new List<T>();
			lock (this.SyncObject)
			{
				foreach (T item in this.GetDefaultOrVersionedValues())
				{
					if (!item.IsDeleted && item.AFTransactable.IsNewInSandbox && database.Equals(item.MyDatabase))
						retval.Add(item);
				}
			}
			return retval;
		}

		/// <summary>
		/// Updates the cache to indicate that the object will now be different
		/// based on the Date Updated.
		/// </summary>
		/// <param name="item">The new query context item.</param>
		/// <param name="oldQueryDate">The date it was originally added with context QueryContext.</param>
		public void UpdateQueryDate(T item, AFTime oldQueryDate)
		{
			if (item?.AFVersion == null)
				return;

			lock (this.SyncObject)
			{
				string oldQueryKey;
				WeakObjectLookup oldTable;
				if (oldQueryDate >= AFTime.MaxValue)
				{
					oldQueryKey = null;
					oldTable = _defaultTable;
				}
				else
				{
					oldQueryKey = AFObjectManager.CreateKey(oldQueryDate);
					if (_tableList == null || !_tableList.TryGetValue(oldQueryKey, out oldTable))
						return;
				}

				// The update is skipped when the table holds a different version of the object. It
				// is also skipped when it already holds an owner dated exactly oldQueryDate.
				if ((oldTable.TryGetValue(item.ID, out T oldItem)) && (oldItem.AFVersion != null))
				{
					if (oldItem.AFVersion.VersionID != item.AFVersion.VersionID)
						return;

					if (oldItem.AFVersion.QueryDate == oldQueryDate)
						return;
				}

				if (AFETWTrace.IsCacheEnabled)
					AFObjectManager<T>.WriteCreatedFromObject(oldQueryKey, oldTable, item);

				// A new owner at oldQueryDate replaces the item in the old table. The item itself
				// now belongs under its new query date.
				if (AFVersion.CreateNewOwner(item, oldQueryDate) is T newItem)
				{
					// put the new foster object in the table replacing the item with date oldQueryDate
					oldTable.Add(newItem);

					if (AFETWTrace.IsCacheEnabled)
						AFObjectManager<T>.WriteReplacedObject(oldQueryKey, oldTable, oldItem, newItem);
				}
			}
		}
		#endregion

		#region Internal and Protected Methods

		/// <summary>
		/// Updates the check out information of the cached versions of the item.
		/// </summary>
		/// <param name="item">The item whose check out information changed.</param>
		private void UpdateCheckOutInfo(T item)
		{
			if (item?.AFTransactable != null)
			{
				AFTime effectiveDate, obsoleteDate;
				// When checked out, the version's effective window bounds which per-date tables
				// can share the transactable. Otherwise every table is visited.
				if ((item.AFTransactable.GetCheckOutInfo(true) != null) && (item.AFVersion != null))
				{
					// need to visit all items stored with this AFVersionID as they all referenced the same transactable
					effectiveDate = item.AFVersion.EffectiveDate;
					obsoleteDate = item.AFVersion.ObsoleteDate;
				}
				else
				{
					// need to visit all tables, since we don't know where else this may exist
					effectiveDate = AFTime.MinValue;
					obsoleteDate = AFTime.MaxValue;
				}

				lock (this.SyncObject)
				{
					if (AFETWTrace.IsCacheEnabled)
						AFETWTrace.Write(Properties.NonTranslatable.ETW_OM_START_UPDATE_CHECKOUTINFO, effectiveDate, obsoleteDate, AFETWTrace.Format(item));

					// need to visit each table and determine if the effective window contains the key
					foreach (WeakObjectLookup table in this.GetDefaultOrVersionedTables())
					{
						AFTime tableQueryDate = AFObjectManager.QueryDateFromKey(table.Key);
						if (effectiveDate <= tableQueryDate && tableQueryDate <= obsoleteDate)
							AFObjectManager<T>.UpdateCheckOutInfoInTable(table.Key, table, item);
					}

					if (AFETWTrace.IsCacheEnabled)
						AFETWTrace.Write(Properties.NonTranslatable.ETW_OM_END_UPDATE_CHECKOUTINFO, effectiveDate, obsoleteDate, AFETWTrace.Format(item));
				}
			}
		}   //UpdateCheckOutInfo

		/// <summary>
		/// Update all versions of the item in the cache.
		/// </summary>
		/// <param name="item">The object that changed.</param>
		/// <param name="startTime">The starting effective date of the changed object.</param>
		/// <param name="endTime">The ending effective date of the changed object.</param>
		/// <param name="doCleanUp">Force cleanup.</param>
		public void UpdateVersionableObject(T item, AFTime startTime, AFTime endTime, bool force = false, bool doCleanUp = true)
		{
			if (item?.MyDatabase != null)
			{
				if (doCleanUp)
					this.Manager.CleanUp(removeDeleted: false, removeDatabaseObjects: false, database: null);

				List<AFDatabase> databaseRefreshList = new List<AFDatabase>();

				lock (this.SyncObject)
				{
					if (AFETWTrace.IsCacheEnabled)
						AFETWTrace.Write(Properties.NonTranslatable.ETW_OM_START_UPDATE_VERSIONABLE, force ? Properties.NonTranslatable.ETW_FORCE : " ", startTime, endTime, AFETWTrace.Format(item));

					// need to visit each table and determine if the effective window contains the key
					foreach (WeakObjectLookup table in this.GetDefaultOrVersionedTables())
					{
						AFTime tableQueryDate = AFObjectManager.QueryDateFromKey(table.Key);
						if (startTime <= tableQueryDate && tableQueryDate <= endTime)
						{
							AFObjectManager<T>.UpdateVersionableObjectInTable(table.Key, table, item, tableQueryDate, force, databaseRefreshList);
						}
					}

					if (AFETWTrace.IsCacheEnabled)
						AFETWTrace.Write(Properties.NonTranslatable.ETW_OM_END_UPDATE_VERSIONABLE, force ? Properties.NonTranslatable.ETW_FORCE : " ", startTime, endTime, AFETWTrace.Format(item));
				}

				// now refresh baddatabases that may have references to changed elements
				foreach (AFDatabase db in databaseRefreshList)
				{
					db.RefreshDatabase(false, true, true);
				}
			}

		}   // UpdateVersionableObject

		internal void ClearSecurityElements(AFElementTemplate template)
		{
			lock (this.SyncObject)
			{
				foreach (T item in this.GetDefaultOrVersionedValues())
				{
					AFBaseElement baseElement = item as AFBaseElement;
					if (!baseElement.IsDeleted && (AFObject)baseElement.Database == (AFObject)template.Database && baseElement.IsTypeOf(template, true))
					{
						baseElement.AFSecurity.ClearSecurityInfo(clearSelf: false, clearDescriptor: true, clearDependentObjects: true);
						baseElement.AddChangedEvent(AFChangeAction.Refresh);
					}
				}
			}
		}

		internal void RefreshElements(AFElementTemplate template)
		{
			// Copy all possible elements on this template in this database
			// because TransactableSync may cause changes to the IEnumerator
			List<AFBaseElement> AFEntryList = new List<AFBaseElement>();
			lock (this.SyncObject)
			{
				foreach (T item in this.GetDefaultOrVersionedValues())
				{
					AFBaseElement baseElement = item as AFBaseElement;
					if (!baseElement.IsDeleted && (AFObject)baseElement.Database == (AFObject)template.Database)
						AFEntryList.Add(baseElement);
				}
			}

			// These refreshes and events run outside the lock, on the copied list.
			foreach (AFBaseElement parent in AFEntryList)
			{
				if (parent.IsTypeOf(template, true))
				{
					AFEventFrame pEventFrame = parent as AFEventFrame;
					if (pEventFrame?.IsTemporary == true)
					{
						pEventFrame.Refresh();
					}
					else
					{
						this.Manager.AddRefreshTransactableItem(parent);
					}
					parent.AddChangedEvent(AFChangeAction.Refresh);
				}
			}
		}

		/// <summary>
		/// Removes the AFObject from the cache if it is currently in the cache.
		/// </summary>
		/// <param name="item">The object to remove</param>
		/// <param name="doCleanUp">Force cleanup.</param>
		public void RemoveObject(T item, bool doCleanUp = true)
		{
			if (item != null)
			{
				if (doCleanUp)
					this.Manager.CleanUp(removeDeleted: false, removeDatabaseObjects: false, database: null);

				lock (this.SyncObject)
				{
					if (AFObjectManager.DetermineContext(item, out AFTime contextQueryDate))
					{
						_defaultTable.Remove(item.ID);
						if (AFETWTrace.IsCacheEnabled)
							AFObjectManager<T>.WriteRemovedObject(null, _defaultTable, item);
					}
					else if (_tableList != null)
					{
						string queryKey = AFObjectManager.CreateKey(contextQueryDate);
						if (_tableList.TryGetValue(queryKey, out WeakObjectLookup removeTable))
						{
							removeTable.Remove(item.ID);
							if (AFETWTrace.IsCacheEnabled)
								AFObjectManager<T>.WriteRemovedObject(queryKey, removeTable, item);
						}
					}
				}
			}
		}   // RemoveObject

		/// <summary>
		/// Removes the AFObject from the cache if deleted is true.
		/// </summary>
		internal void RemoveDeletedObjects()
		{
			lock (this.SyncObject)
			{
				List<Guid> guidDeleteList = new List<Guid>();
				foreach (WeakObjectLookup table in this.GetDefaultOrVersionedTables())
				{
					// IDs are gathered while enumerating and removed afterwards. Removal frees
					// nodes but does not compact the array, so the enumerator stays valid.
					foreach (T item in table)
					{
						if ((item != null) && item.IsDeleted)
						{
							guidDeleteList.Add(item.ID);
							if (AFETWTrace.IsCacheEnabled)
								AFObjectManager<T>.WriteRemovedObject(table.Key, table, item);
						}

						foreach (Guid idForDeletion in guidDeleteList)
						{
							table.Remove(idForDeletion);
						}
					}
					guidDeleteList.Clear();
				}
			}
		}

		/// <summary>
		/// Removes the AFObject from all versions of the cache if it is currently in the cache.
		/// </summary>
		/// <param name="item">The object to remove</param>
		public void RemoveObjectAll(T item)
		{
			this.RemoveObject(item, startTime: AFTime.MinValue, endTime: AFTime.MaxValue, raiseVersionChangeEvent: false);
		}

		/// <summary>
		/// Removes the AFObject from the cache tables whose query date lies between the given times.
		/// </summary>
		/// <param name="item">The object to remove</param>
		/// <param name="startTime">The earliest query date of the tables to remove from.</param>
		/// <param name="endTime">The latest query date of the tables to remove from.</param>
		/// <param name="doCleanUp">Force cleanup</param>
		public void RemoveObject(T item, AFTime startTime, AFTime endTime, bool raiseVersionChangeEvent, bool doCleanUp = true)
		{
			if (item != null)
			{
				if (doCleanUp)
					this.Manager.CleanUp(removeDeleted: false, removeDatabaseObjects: false, database: null);

				lock (this.SyncObject)
				{
					// The default table stands for the query date MaxValue, so it is only included
					// when the range reaches MaxValue.
					if ((endTime >= AFTime.MaxValue) && (_defaultTable.TryRemove(item.ID, out T removed)))
					{
						// Events fire and parents reload only for the first removal. Copies that
						// are already deleted are just dropped from the table.
						if (!removed.IsDeleted)
						{
							removed.IsDeleted = true;
							removed.ReloadParents(true, null);

							if (removed.AFTransactable != null)
							{
								if (raiseVersionChangeEvent)
									removed.AFTransactable.AddChangedEvent(AFChangeAction.VersionChange);
								removed.AFTransactable.AddChangedEvent(AFChangeAction.Delete);
							}
						}
						if (AFETWTrace.IsCacheEnabled)
							AFObjectManager<T>.WriteRemovedObject(null, _defaultTable, item);
					}

					if (_tableList != null)
					{
						foreach (KeyValuePair<string, WeakObjectLookup> kvp in _tableList)
						{
							AFTime queryDate = AFObjectManager.QueryDateFromKey(kvp.Key);
							if (startTime <= queryDate && queryDate <= endTime)
							{
								WeakObjectLookup table = kvp.Value;
								if (table.TryRemove(item.ID, out removed))
								{
									if (!removed.IsDeleted)
									{
										removed.IsDeleted = true;
										removed.ReloadParents(true, null);

										if (removed.AFTransactable != null)
										{
											if (raiseVersionChangeEvent)
												removed.AFTransactable.AddChangedEvent(AFChangeAction.VersionChange);
											removed.AFTransactable.AddChangedEvent(AFChangeAction.Delete);
										}
									}
									if (AFETWTrace.IsCacheEnabled)
										AFObjectManager<T>.WriteRemovedObject(kvp.Key, kvp.Value, item);
								}
							}
						}
					}
				}
			}
		}   // RemoveObject

		#endregion

		#region Internals

		/// <summary>
		/// The default table doubles as the lock for every table in this manager. It is never
		/// reassigned, and Clear empties it in place.
		/// </summary>
		internal object SyncObject { get { return _defaultTable; } }

		#endregion Internals

		#region Private Members

		private Dictionary<string, WeakObjectLookup> _tableList;
		private const int MaxMatchStrength = 3;
		private WeakObjectLookup _defaultTable = new WeakObjectLookup();

		#endregion

		#region Private Types

		/// <summary>
		/// Table of weak references to cached AFObjects, looked up by ID.
		///
		/// Node 0 is never used for an object; its NextById heads the list of freed nodes.
		/// The default table has no key and stands for QueryDate = AFTime.MaxValue.
		///
		/// Adding and removing items requires external locking.
		/// </summary>
		private sealed class WeakObjectLookup : IEnumerable<T>
		{
			private const int DefaultCollectionSize = 16;

			#region Structs

			[DebuggerDisplay("{Handle.Target} [{NextById}]")]
			private struct Node
			{
				/// <summary>
				/// The hashcode for the Id.
				/// </summary>
				public HashCode<Guid> IdHash;

				/// <summary>
				/// The index of the next entry using the same hashed Id.
				/// </summary>
				public int NextById;

				/// <summary>
				/// The value stored in the node.
				/// </summary>
				public GCHandle Handle;
			}

			#endregion

			#region Construction

			public WeakObjectLookup(string key = null, int initialSize = DefaultCollectionSize)
			{
				if (initialSize <= 0)
					initialSize = WeakObjectLookup.DefaultCollectionSize;

				this.Key = key;

				_idBuckets = new Buckets<Guid>(DictionaryHelper.GetNumBuckets(initialSize));
				_nodes = new Node[initialSize];
			}
			#endregion

			#region Properties

			public string Key { get; }

			public int CapacityInUse { get { return this.HighWaterMark; } }

			#endregion

			#region IEnumerable Implementation

			/// <summary>
			/// Iterates over a snapshot of the array reference and skips collected or freed slots.
			/// An Expand that happens during enumeration replaces _nodes but does not disturb this
			/// loop.
			/// </summary>
			public IEnumerator<T> GetEnumerator()
			{
				Node[] nodes = _nodes;
				int endBound = this.HighWaterMark + 1;
				for (int i = 0; i < endBound; i++)
				{
					if (nodes[i].Handle.IsAllocated && nodes[i].Handle.Target is T item)
					{
						yield return item;
					}
				}
			}

			IEnumerator IEnumerable.GetEnumerator()
			{
				return this.GetEnumerator();
			}

			#endregion

			public void Clear()
			{
				_idBuckets.Clear();

				// Slot 0 never has a handle, so the loop starts at 1. Handles must be freed
				// explicitly, because clearing the array alone would leak GCHandles.
				for (int i = 1; i <= this.HighWaterMark; i++)
				{
					if (_nodes[i].Handle.IsAllocated)
						_nodes[i].Handle.Free();
				}

				Array.Clear(_nodes, 0, _nodes.Length);

				this.HighWaterMark = 0;
			}

			/// <summary>
			/// Removes the object with the given ID from the table.
			/// </summary>
			/// <param name="itemId">The ID of the item to remove</param>
			/// <returns>
			/// True if found and removed, false otherwise.
			/// </returns>
			public bool Remove(Guid itemId)
			{
				return this.TryRemove(itemId, out T removedValue);
			}

			public bool TryRemove(Guid itemId, out T removedValue)
			{
				HashCode<Guid> idHash = WeakObjectLookup.GetIdHash(itemId);
				if (!this.TryGetNode(itemId, idHash, out int referencingNode, out int nodeIndex, out removedValue))
					return false;

				this.FreeNode(nodeIndex, referencingNode);
				return true;
			}

			/// <summary>
			/// Searches by newId, but along the chain of oldId's hash. This finds an object whose
			/// ID has already changed to newId while it is still filed under the old hash. The
			/// caller re-adds it so that it is filed under the new hash.
			/// </summary>
			public bool TryRemove(Guid oldId, Guid newId, out T removedValue)
			{
				HashCode<Guid> oldIdHash = WeakObjectLookup.GetIdHash(oldId);
				if (!this.TryGetNode(newId, oldIdHash, out int referencingNode, out int nodeIndex, out removedValue))
					return false;

				this.FreeNode(nodeIndex, referencingNode);
				return true;
			}

			public T AddIfNotExist(T item, bool returnExistingObject)
			{
				if (this.TryGetValue(item.ID, out T existingItem))
				{
					// In some cases we don't want to return existing objects if they are deleted. Examples include Find methods.
					if (returnExistingObject && (existingItem?.IsDeleted == false))
						return existingItem;

					// We don't put deleted objects in the cache.
					return null;
				}

				this.Add(item);
				if (AFETWTrace.IsCacheEnabled)
					AFObjectManager<T>.WriteAddedObject(null, this, item);
				return null;
			}

			public void Add(T item)
			{
				HashCode<Guid> idHash = WeakObjectLookup.GetIdHash(item.ID);
				// If the ID is already present, only the weak handle is swapped. The chain
				// position and the hash stay as they are, so there is never a duplicate node for
				// one ID.
				if (this.TryGetNode(item.ID, idHash, out int referencingNode, out int nodeIndex, out T existingItem))
				{
					if (!object.ReferenceEquals(existingItem, item))
					{
						_nodes[nodeIndex].Handle.Free();
						_nodes[nodeIndex].Handle = GCHandle.Alloc(item, GCHandleType.Weak);
					}
					return;
				}

				int freeIndex;
				// New nodes are appended above the high-water mark while there is room. Freed
				// slots are reused only once the array is full, and only after that does the table
				// grow.
				if (this.HighWaterMark == _nodes.Length - 1)
				{
					if (!this.TryGetFreedIndex(out freeIndex))
					{
						this.Expand();
						freeIndex = this.HighWaterMark + 1;
					}
				}
				else
					freeIndex = this.HighWaterMark + 1;

				this.WriteNodeAt(freeIndex, item, idHash);
			}


			public bool TryGetValue(Guid key, out T value)
			{
				HashCode<Guid> dummy;
				return this.TryGetValue(key, out dummy, out value);
			}

			/// <summary>
			/// Items whose handles are freed here are still in their hash chains.
			/// CleanUpUnallocated then compacts the table and rebuilds the buckets, which drops
			/// them.
			/// </summary>
			public bool CleanUp(string versionKey, bool removeDeleted, bool removeDatabaseObjects, AFDatabase database)
			{
				if (removeDatabaseObjects || removeDeleted)
				{
					for (int i = 1; i <= this.HighWaterMark; i++)
					{
						if (_nodes[i].Handle.IsAllocated)
						{
							T item = _nodes[i].Handle.Target as T;

							// A collected target (null) is always removed. Database-related
							// removal applies only to objects whose MyDatabase matches database,
							// as AFObjectManager.AreSame decides.
							if (item == null || (removeDatabaseObjects && AFObjectManager.AreSame(item.MyDatabase, database)) ||
													(removeDeleted && item.IsDeleted && AFObjectManager.AreSame(item.MyDatabase, database)))
							{
								_nodes[i].Handle.Free();
								if (AFETWTrace.IsCacheEnabled)
									AFObjectManager<T>.WriteCleanupObject(versionKey, this.CapacityInUse, item);
							}
						}
					}
				}

				return this.CleanUpUnallocated();
			}

			private bool CleanUpUnallocated()
			{
				int maxIndex;
				// The free list in node 0 is reset after compaction because every freed slot now
				// lies above the high-water mark. When nothing moved, the chains and the free list
				// stay valid as they are.
				if (WeakObjectLookup.TryCompressNodes(_nodes, _nodes, out maxIndex))
				{
					_idBuckets.Clear();
					WeakObjectLookup.RebuildBuckets(_nodes, maxIndex + 1, _idBuckets);
					_nodes[0].NextById = 0;
				}
				this.HighWaterMark = maxIndex;

				// True means the table holds no live objects. CleanUp in the manager then drops
				// the whole per-date table.
				return (maxIndex == 0);
			}

			/// <summary>
			/// Used only for debugging purpose to ensure the tables are always consistent
			/// </summary>
			/// <returns></returns>
			private string ValidateDataStructure()
			{
				StringBuilder sb = new StringBuilder();
				int maxFilled = 0;
				int countFilled = 0;
				HashSet<int> emptyNodes = new HashSet<int>(); // empty at or less than maxIndex
				HashSet<int> emptyReferences = new HashSet<int>(); // index values of empty nodes that MUST be in EmptyNodes
				HashSet<int> filled = new HashSet<int>(); // index valeus of all filled nodes
				Stack<int> insertStack = new Stack<int>(); // free list of links to look up for pointers

				emptyNodes.Add(0);
				emptyReferences.Add(_nodes[0].NextById);

				for (int i = 1; i < _nodes.Length; i++)
				{
					if (_nodes[i].Handle.IsAllocated)
					{
						++countFilled;
						maxFilled = i;

						filled.Add(i);

						if (_nodes[i].NextById != 0)
							insertStack.Push(_nodes[i].NextById);
					}
					else
					{
						emptyNodes.Add(i);
						emptyReferences.Add(_nodes[i].NextById);
					}
				}

				if (maxFilled > this.HighWaterMark)
					sb.AppendLine("High water mark not set correctly");

				// Every slot above the high-water mark must be unallocated.
				for (int i = this.HighWaterMark + 1; i < _nodes.Length; i++)
				{
					if (!emptyNodes.Remove(i))
						sb.AppendLine("data after high water mark was not empty");
				}

				// validate idBucket covers all filled nodes only            
				foreach (int i in _idBuckets)
				{
					if (i != 0 && !filled.Remove(i))
						sb.AppendLine("ID pointing to node that is null or invalid or pointed to from somewhere else");
				}

				// validate filled by iterating over link stack
				foreach (int i in insertStack)
				{
					if (!filled.Remove(i))
						sb.AppendLine("ID link pointing to node that is null or invalid or pointed to from somewhere else");
				}

				if (filled.Count > 0)
					sb.AppendLine("At least 1 node is not accessible by ID");

				// validate empty now
				if (emptyReferences.Count != emptyNodes.Count)
					sb.AppendLine("There should be exactly 1 reference for each empty node below the high water mark");

				foreach (int i in emptyReferences)
				{
					if (!emptyNodes.Remove(i))
						sb.AppendLine("Every empty reference should be to an empty node");
				}

				string sbstring = sb.ToString();
				if (sb.Length > 0)
				{
					AFETWTrace.WriteError(sbstring);
				}

				return sbstring;
			}

			private static HashCode<Guid> GetIdHash(Guid id)
			{
				return new HashCode<Guid>(AFGuidEqualityComparer.Instance.GetHashCode(id));
			}

			/// <summary>
			/// Expand is only reached when every slot up to the end is used and the free list is
			/// empty. Compaction still runs first, so dead weak references get dropped while the
			/// contents are copied.
			/// </summary>
			private void Expand()
			{
				// Double the size of its table and copy to new table, generating a new ht.
				int newSize = _nodes.Length * 2;

				Node[] newNodes = new Node[newSize];
				// newSize - 1 usable nodes, since slot 0 never holds an object.
				Buckets<Guid> newIdBuckets = new Buckets<Guid>(DictionaryHelper.GetNumBuckets(newSize - 1));

				int maxIndex;
				WeakObjectLookup.TryCompressNodes(_nodes, newNodes, out maxIndex);
				WeakObjectLookup.RebuildBuckets(newNodes, maxIndex + 1, newIdBuckets);

				_nodes = newNodes;
				_idBuckets = newIdBuckets;
				this.HighWaterMark = maxIndex;
			}

			/// <summary>
			/// Moves the nodes that are still alive down toward index 1, keeping their order, and
			/// frees handles whose target has been collected. For example, with slots 1 to 5 where
			/// 2 and 3 are dead, slots 4 and 5 move to 2 and 3 and highestUsedIndex is 3. The
			/// NextById links are left stale, so the caller must rebuild the buckets whenever nodes
			/// have moved.
			/// </summary>
			private static bool TryCompressNodes(Node[] originalNodes, Node[] targetNodes, out int highestUsedIndex)
			{
				bool changesMade = false;
				int length = 1;        // start after null value slot
				int segmentStart = -1; // no segment started yet

				// coalesce the valid sections of the node array
				for (int i = 1; i < originalNodes.Length; i++)
				{
					bool shouldShrink;
					if (originalNodes[i].Handle.IsAllocated)
					{
						if ((originalNodes[i].Handle.Target == null))
						{
							originalNodes[i].Handle.Free();
							shouldShrink = true;
						}
						else
							shouldShrink = false;
					}
					else
						shouldShrink = true;

					if (shouldShrink)
					{
						// if the target is unallocated, we need to migrate all previous nodes up to the target array
						if (segmentStart > 0)
						{
							int segmentLength = i - segmentStart;
							// A copy is needed only when the run has to shift, or when the target
							// is a different array, as it is during Expand.
							if ((length != segmentStart) || (originalNodes != targetNodes))
							{
								Array.Copy(originalNodes, segmentStart, targetNodes, length, segmentLength);
								changesMade = true;
							}

							length += segmentLength;
							segmentStart = -1;
						}
					}
					else
					{
						// if the node is allocated, mark the start of these contiguous nodes
						if (segmentStart == -1)
							segmentStart = i;
					}
				}

				// Handle the last segment if it occured at the end
				if (segmentStart > 0)
				{
					int segmentLength = originalNodes.Length - segmentStart;
					if ((length != segmentStart) || (originalNodes != targetNodes))
					{
						Array.Copy(originalNodes, segmentStart, targetNodes, length, segmentLength);
						changesMade = true;
					}
					length += segmentLength;
				}

				// mark everything beyond length in the node array empty
				if (originalNodes == targetNodes && length != originalNodes.Length)
				{
					Array.Clear(targetNodes, length, originalNodes.Length - length);
					changesMade = true;
				}

				// highestUsedIndex = 1 less than length
				highestUsedIndex = length - 1;

				return changesMade;
			}

			private static void RebuildBuckets(Node[] nodes, int upperNodeBound, Buckets<Guid> idBuckets)
			{
				// don't rebuild the empty node
				for (int i = 1; i < upperNodeBound; i++)
				{
					nodes[i].NextById = idBuckets.GetBucketValue(nodes[i].IdHash);
					idBuckets.SetBucketValue(nodes[i].IdHash, i);
				}


			}

			/// <summary>
			/// Gets maximum of used indexes for iteration
			/// </summary>
			private int HighWaterMark
			{
				get { return _highWaterMark; }
				set { _highWaterMark = value; }
			}

			/// <summary>
			/// Pops the head of the freed-node list. Index 0 ends the list, which is why node 0
			/// never holds an object.
			/// </summary>
			private bool TryGetFreedIndex(out int index)
			{
				index = _nodes[0].NextById;
				if (index == 0)
					return false;

				_nodes[0].NextById = _nodes[index].NextById;
				return true;
			}

			private void FreeIndex(int index)
			{
				_nodes[index].NextById = _nodes[0].NextById;
				_nodes[0].NextById = index;
			}

			/// <summary>
			/// Walks the hash chain for idhash and also returns the node that links to the match (0
			/// when the match is the bucket head), so FreeNode can unlink it. Only entries whose
			/// handle target is still alive and whose ID equals key count as a match.
			/// </summary>
			private bool TryGetNode(Guid key, HashCode<Guid> idhash, out int referencingNode, out int nodeIndex, out T value)
			{
				nodeIndex = _idBuckets.GetBucketValue(idhash);
				int queuedCount = 0;

				referencingNode = 0;
				while (nodeIndex != 0)
				{
					if (_nodes[nodeIndex].IdHash.Value == idhash.Value)
					{
						// The target method provides the strong reference
						if ((_nodes[nodeIndex].Handle.Target is T item) && (key.Equals(item.ID)))
						{
							value = item;
							return true;
						}
					}

					referencingNode = nodeIndex;
					nodeIndex = _nodes[nodeIndex].NextById;
					++queuedCount;
					// A chain longer than the node array can only mean a cycle in the links. The
					// table is compacted and rebuilt before throwing, so the next lookup sees
					// consistent chains.
					if (queuedCount > _nodes.Length)
					{
						this.CleanUpUnallocated();
						throw new InvalidOperationException(OSIsoft.AF.Properties.Resources.ERR_CollectionInconsistent_LookupTerminated);
					}
				}

				value = default(T);
				return false;
			}

			private bool TryGetValue(Guid key, out HashCode<Guid> idHash, out T value)
			{
				idHash = WeakObjectLookup.GetIdHash(key);
				int nodeIndex = _idBuckets.GetBucketValue(idHash);
				int queuedCount = 0;
				while (nodeIndex != 0)
				{
					if (_nodes[nodeIndex].IdHash.Value == idHash.Value)
					{
						// The target method provides the strong reference
						value = _nodes[nodeIndex].Handle.Target as T;
						if (value != null && key.Equals(value.ID))
							return true;
					}

					nodeIndex = _nodes[nodeIndex].NextById;
					++queuedCount;
					if (queuedCount > _nodes.Length)
					{
						this.CleanUpUnallocated();
						throw new InvalidOperationException(OSIsoft.AF.Properties.Resources.ERR_CollectionInconsistent_LookupTerminated);
					}
				}

				value = default(T);
				return false;
			}

			/// <summary>
			/// Inserts at the head of the bucket's chain. The high-water mark only grows here, so
			/// enumeration covers reused and appended slots alike.
			/// </summary>
			private void WriteNodeAt(int nodeIndex, T newValue, HashCode<Guid> idHash)
			{
				int current = _idBuckets.GetBucketValue(idHash);
				_nodes[nodeIndex].IdHash = idHash;
				_nodes[nodeIndex].NextById = current;
				_nodes[nodeIndex].Handle = GCHandle.Alloc(newValue, GCHandleType.Weak);

				_idBuckets.SetBucketValue(idHash, nodeIndex);

				if (this.HighWaterMark < nodeIndex)
					this.HighWaterMark = nodeIndex;
			}

			/// <summary>
			/// Unlinks the node from its hash chain, or from the bucket head when
			/// referencingNodeById is 0, then pushes its index onto the free list headed by node 0.
			/// </summary>
			private void FreeNode(int nodeIndex, int referencingNodeById)
			{
				if (referencingNodeById != 0)
				{
					_nodes[referencingNodeById].NextById = _nodes[nodeIndex].NextById;
				}
				else
				{
					_idBuckets.SetBucketValue(_nodes[nodeIndex].IdHash, _nodes[nodeIndex].NextById);
				}

				_nodes[nodeIndex].Handle.Free();
				this.FreeIndex(nodeIndex);
			}
			#region Private Members

			private int _highWaterMark;
			private Buckets<Guid> _idBuckets; // assume internal eventual collisions
			private Node[] _nodes;      // the actual node array

			#endregion
		}

		#endregion

		#region Private Methods

		/// <summary>
		/// The ranking is: -1 for no object or no transactable, 0 when there is no check-out, 1
		/// when checked out to someone else, 2 when checked out to the current user, and 3 when
		/// also dirty. FindCheckedOutObject accepts only values above 0.
		/// </summary>
		private static int CheckMatchStrength(T afObject)
		{
			if (afObject?.AFTransactable != null)
			{
				AFCheckOutInfo coInfo = afObject.AFTransactable.GetCheckOutInfo(true);
				if (coInfo != null)
				{
					if (coInfo.IsCheckedOutToMe)
					{
						if (afObject.AFTransactable.IsDirty)
						{
							return MaxMatchStrength;
						}
						return 2;
					}
					return 1;
				}
				return 0;
			}
			return -1;
		}

		protected IEnumerable<T> GetDefaultOrVersionedValues()
		{
			foreach (WeakObjectLookup table in this.GetDefaultOrVersionedTables())
			{
				foreach (T item in table)
				{
					yield return item;
				}
			}
		}

		private IEnumerable<WeakObjectLookup> GetDefaultOrVersionedTables()
		{
			yield return _defaultTable;
			if (_tableList != null)
			{
				foreach (WeakObjectLookup table in _tableList.Values)
				{
					yield return table;
				}
			}
			yield break;
		}

		/// <summary>
		/// Searches every table for the ID and keeps the copy with the strongest match. A copy
		/// whose version does not match is scored as null (-1). The search stops early once a dirty
		/// copy checked out to the current user is found.
		/// </summary>
		private T FindObject(Guid id, Guid versionID, bool doCleanUp, out int matchStrength)
		{
			if (doCleanUp)
				this.Manager.CleanUp(removeDeleted: false, removeDatabaseObjects: false, database: null);

			lock (this.SyncObject)
			{
				T value = default(T);
				// Starts at int.MinValue so the first table hit always wins, even at -1.
				matchStrength = int.MinValue;
				foreach (WeakObjectLookup table in this.GetDefaultOrVersionedTables())
				{
					if (table.TryGetValue(id, out T item))
					{
						if (!AFObjectManager.CheckVersion(versionID, item))
						{
							item = default(T);
						}

						int itemStrength = AFObjectManager<T>.CheckMatchStrength(item);
						if (itemStrength > matchStrength)
						{
							matchStrength = itemStrength;
							value = item;
						}
						if (matchStrength >= MaxMatchStrength)
							break;
					}
				}
				return value;
			}
		}

		private T FindObjectInDefaultTable(Guid id, Guid versionID)
		{
			if (_defaultTable.TryGetValue(id, out T item) && AFObjectManager.CheckVersion(versionID, item))
				return item;
			else
				return null;
		}

		private T FindObjectInContextTable(AFTime queryDate, Guid id)
		{
			if (_tableList == null)
				return null;

			string queryKey = AFObjectManager.CreateKey(queryDate);
			if (!_tableList.TryGetValue(queryKey, out WeakObjectLookup table))
				return null;

			T item;
			if (table.TryGetValue(id, out item))
				return item;

			return null;
		}

		/// <summary>
		/// Copies item's check-out state onto the cached copy in this table. A copy of another
		/// version only takes it when it is checked out to the current user, and then as a fake
		/// copy of the info. If it is checked out to anyone else, that copy is left alone.
		/// </summary>
		private static void UpdateCheckOutInfoInTable(string key, WeakObjectLookup table, T item)
		{
			if (!table.TryGetValue(item.ID, out T tableItem))
				tableItem = default(T);

			if (tableItem?.AFTransactable != null)
			{
				AFCheckOutInfo coInfo = item.AFTransactable.GetCheckOutInfo(true);

				if (coInfo != null && (tableItem.AFVersion != null) && (item.AFVersion != null) && (tableItem.AFVersion.VersionID != item.AFVersion.VersionID))
				{
					if (!coInfo.IsCheckedOutToMe)
						return;

					coInfo = new AFCheckOutInfo(coInfo, clearCheckedOutToMe: true);
				}

				// Note the comparison uses the Equality method to ensure sameness
				if (!object.Equals(tableItem.AFTransactable.GetCheckOutInfo(true), coInfo))
				{
					if (AFETWTrace.IsCacheEnabled)
						AFObjectManager<T>.WriteUpdateCheckOutInfo(key, table, tableItem, coInfo);

					tableItem.AFTransactable.SetCheckOutInfo(coInfo);
					// A null check-out means it was checked in or undone, so the copy's dirty flag
					// is cleared to match.
					if (coInfo == null)
						tableItem.AFTransactable.ClearDirty(false);
				}
			}
		}   //UpdateCheckOutInfoInTable

		/// <summary>
		/// Puts a copy of item into this table, owned at the table's query date. Unless force is
		/// set, the update is skipped when this table already holds the same version at this date.
		/// With force, the copy it replaces is marked deleted.
		/// </summary>
		private static void UpdateVersionableObjectInTable(string key, WeakObjectLookup table, T item, AFTime queryDate, bool force, List<AFDatabase> databaseRefreshList)
		{
			if (item?.AFVersion == null)
				return;

			if (!table.TryGetValue(item.ID, out T existingItem))
				existingItem = default(T);

			T newItem = item;

			if (!force)
			{
				if (existingItem?.AFVersion != null &&
					existingItem.AFVersion.VersionID == newItem.AFVersion.VersionID &&
					existingItem.AFVersion.QueryDate == queryDate)
				{
					return;
				}
			}

			if (newItem.AFVersion.QueryDate != queryDate)
			{
				if (AFETWTrace.IsCacheEnabled)
					AFObjectManager<T>.WriteCreatedFromObject(key, table, item);

				newItem = AFVersion.CreateNewOwner(item, queryDate) as T;
			}

			var typedNewItem = newItem as T;
			if (typedNewItem != null && (!object.ReferenceEquals(typedNewItem, existingItem)))
			{
				// Fix Ups
				table.Add(typedNewItem);
				typedNewItem.ReloadParents(false, null);

				if (force && (existingItem != null))
					existingItem.IsDeleted = true;

				if (AFETWTrace.IsCacheEnabled)
					AFObjectManager<T>.WriteReplacedObject(key, table, existingItem, typedNewItem);
			}

			// keep track of all the databases that we are invalidating in the case that we're not updating all versions
			if (!AFObjectManager.DetermineIfStillValid(existingItem, item, queryDate))
				databaseRefreshList.Add(existingItem.MyDatabase);
		}   //UpdateVersionableObjectInTable

		#region Tracing


		private static void WriteUpdateCheckOutInfo(string tableKey, WeakObjectLookup table, T item, AFCheckOutInfo info)
		{
			if (item != null)
			{
				AFETWTraceBuffer buffer = new AFETWTraceBuffer();
				AFObjectManager<T>.AddObjectToTrace(buffer, "UPDATED CHECKOUTINFO", tableKey, table, item);
				buffer.AppendLine(AFSupport.FormatString("==> WITH {0}", AFETWTrace.Format(info)));
				buffer.Flush();
			}

		}   //WriteUpdateCheckOutInfo

		private static void WriteCreatedFromObject(string tableKey, WeakObjectLookup table, T item)
		{
			if (item != null)
			{
				AFETWTraceBuffer buffer = new AFETWTraceBuffer();
				AFObjectManager<T>.AddObjectToTrace(buffer, "CREATED FROM", tableKey, table, item);
				buffer.Flush();
			}
		}   //WriteCreatedFromObject

		private static void WriteAddedObject(string tableKey, WeakObjectLookup table, T item)
		{
			if (item != null)
			{
				AFETWTraceBuffer buffer = new AFETWTraceBuffer();
				AFObjectManager<T>.AddObjectToTrace(buffer, "ADDED", tableKey, table, item);
				buffer.Flush();
			}
		}   //WriteAddedObject

		private static void WriteReplacedObject(string tableKey, WeakObjectLookup table, T oldItem, T newItem)
		{
			AFETWTraceBuffer buffer = new AFETWTraceBuffer();
			if (oldItem != null)
			{
				AFObjectManager<T>.AddObjectToTrace(buffer, "REPLACED", tableKey, table, oldItem);
				AFObjectManager<T>.AddObjectToTrace(buffer, "WITH", tableKey, table, newItem);
			}
			else
				AFObjectManager<T>.AddObjectToTrace(buffer, "ADDED", tableKey, table, newItem);
			buffer.Flush();
		}   //WriteReplacedObject

		private static void WriteRemovedObject(string tableKey, WeakObjectLookup table, T item)
		{
			if (item != null)
			{
				AFETWTraceBuffer buffer = new AFETWTraceBuffer();
				AFObjectManager<T>.AddObjectToTrace(buffer, "DELETED", tableKey, table, item);
				buffer.Flush();
			}
		}   //WriteRemovedObject

		private static void WriteCleanupObject(string tableKey, int tableCount, T item)
		{
			if (item != null)
			{
				AFETWTraceBuffer buffer = new AFETWTraceBuffer();
				AFObjectManager<T>.AddObjectToTrace(buffer, "CLEANUP", tableKey, tableCount, item);
				buffer.Flush();
			}
		}   //WriteCleanupObject

		private static void AddObjectToTrace(AFETWTraceBuffer buffer, string title, string tableKey, WeakObjectLookup table, T item)
		{
			AFObjectManager<T>.AddObjectToTrace(buffer, title, tableKey, table.CapacityInUse, item);
		}   //AddObjectToTrace

		private static void AddObjectToTrace(AFETWTraceBuffer buffer, string title, string tableKey, int tableCount, T item)
		{
			if (item != null)
			{
				AFTime tableDate = AFObjectManager.QueryDateFromKey(tableKey);
				buffer.AppendLine(Properties.NonTranslatable.ETW_OM_OBJECT_MSG, title, tableKey ?? "DefaultTable", tableDate, tableCount, AFETWTrace.Format(item));
			}
		}   //AddObjectToTrace

		private void AddObjectToTrace(AFETWTraceBuffer buffer, AFTime tableQueryDate, Guid key, T item)
		{
			if (item != null)
			{
				if (!this.Manager.CheckQueryDate(tableQueryDate, item, raiseError: true))
					buffer.Append(Properties.NonTranslatable.ETW_OM_OBJECT_PREFIX);
				buffer.AppendLine(AFETWTrace.Format(item));
			}
			else if (key != Guid.Empty)
				buffer.AppendLine(Properties.NonTranslatable.ETW_OM_OBJECT_DELETED, key);
		}   //AddObjectToTrace

		private void CheckAllTables()
		{
			foreach (T item in _defaultTable)
			{
				this.Manager.CheckQueryDate(AFTime.MaxValue, item, raiseError: false);
			}

			if (_tableList != null)
			{
				foreach (KeyValuePair<string, WeakObjectLookup> kvp in _tableList)
				{
					AFTime tableQueryDate = AFObjectManager.QueryDateFromKey(kvp.Key);
					if (kvp.Value != null)
					{
						foreach (T item in kvp.Value)
						{
							this.Manager.CheckQueryDate(tableQueryDate, item, raiseError: false);
						}
					}
				}
			}
		}

		#endregion
		#endregion

	}
}
