/*
 * Tracks this database's pending edits and check-outs and exports the database to XML. The
 * tracking methods pass their work to the shared _state object. When _state reports that a
 * modified-object list changed, they set or clear the database's dirty flag. Load and UpdateData
 * refresh the database from the server and stamp LastDatabaseUpdate. Export runs in two steps:
 * ExportBuildList queues dependencies, and ExportChildren writes child collections in a fixed
 * order so that referenced objects come before the objects that use them. Event frames are fetched
 * in pages, either through AFEventFrameSearch or, on servers below a compatibility number, through
 * repeated start-time-ordered queries.
 */
using System;
using System.Linq;
using System.Xml.Serialization;
using System.Collections;
using System.Collections.Generic;
using System.Collections.Specialized;
using System.Diagnostics;
using OSIsoft.AF;
using OSIsoft.AF.Asset;
using OSIsoft.AF.Notification;
using OSIsoft.AF.Search;
using OSIsoft.AF.Time;
using OSIsoft.AF.Data;
using OSIsoft.AF.Analysis;
using OSIsoft.AF.UnitsOfMeasure;
using OSIsoft.AF.EventFrame;
using OSIsoft.AF.Support;
using OSIsoft.AF.Modeling;
using OSIsoft.AF.Diagnostics;

using System.Runtime.Versioning;
namespace OSIsoft.AF
{
	public sealed partial class AFDatabase : AFObject, IAFSecurable, IAFNamedObject, IAFObjectDescription, IAFChangedEvent, IComparable<AFDatabase>, IAFObjectContext
	{
		#region Collection
		/// <summary>
		/// The name is expanded and validated against the target collection before the base class
		/// adds the database, so the base add sees the final name.
		/// </summary>
		internal override bool AddToCollection(AFCollection parentCollection)
		{
			ExpandAndValidateName<AFDatabase>(parentCollection, this.Name, true);
			return base.AddToCollection (parentCollection);
		}

		/// <summary>
		/// Ignores all of its arguments and only detaches the database from its owning AFDatabases
		/// collection, using the RaiseEvents, InLoad and Delete modes. A database with no parent
		/// collection is left untouched.
		/// </summary>
		internal override void  DeleteItem (AFObject parent, bool raiseParentEvent, bool inLoad, bool fullDelete, bool setDirty)
		{
            AFDatabases con = ParentCollection<AFDatabases>();
            if (con != null)
            {
                con.RemoveItemInternal(this, AFCollectionMode.RaiseEvents | AFCollectionMode.InLoad | AFCollectionMode.Delete);
            }
		}

		/// <summary>
		/// Registers a newly created object with this database. It settles the name, sets the
		/// owning database, registers the object with the PISystem manager and sets its sandbox
		/// support. It then records the object as a modified checked-out object, which may mark the
		/// database dirty, and gives versionable objects a fresh version.
		/// </summary>
		internal void AddNewObject<T>(AFCollection collection, T newObject) where T : AFObject, IAFNamedObject, IAFTransactable
		{
            if (collection == null)
            {
                // Without a collection, the name is validated in the scope of this database using
                // the object's Identity, and is then applied directly with SetMyName.
                newObject.SetMyName(AFObject.ExpandAndValidateName(newObject.Identity, this, newObject.Name, "name"), false, false, false);
            }
            else
            {
                newObject.ExpandAndValidateName<T>(collection, newObject.Name, true);
            }
			
			newObject.MyDatabase = this;

			if (PISystem != null)
			{
				PISystem.Manager.AddObject(newObject, true);
                // Sandbox support is the inverse of the server's NoSandbox feature flag.
                newObject.AFTransactable.SupportsSandbox = !PISystem.Supports(PISystemFeatures.NoSandbox);
			}

			// This must follow the manager registration above, so the object that is tracked as
			// modified is the one the manager now holds.
			AddModifiedCheckedOutObject(newObject);	// remember that user created this object

			// force a version so versionable objects get a new id (sandbox only)
			if (newObject is IAFVersionable)
			{
				newObject.AFVersion.Update(PISystem);
			}
		}

		internal void UpdateModifiedCheckedOutObjectId(AFObject item, Guid oldId)
		{
			_state.UpdateModifiedCheckedOutObjectId(item, oldId);
		}

		internal void UpdateIsExcludedForNewElements(AFAttributeTemplate template)
		{
			_state.UpdateIsExcludedForNewElements(template);
		}

		/// <summary>
		/// The database is marked dirty only when _state returns true for the add. A false return
		/// leaves the dirty flag as it was.
		/// </summary>
		internal void AddModifiedObject(AFObject modifiedObject)
		{
			if (_state.AddModifiedObject(modifiedObject))
				SetDirty(null, true, true);
		}
		internal void AddModifiedCheckedOutObject(AFObject modifiedObject)
		{
			if (_state.AddModifiedCheckedOutObject(modifiedObject))
				SetDirty(null, true, true);
		}
		/// <summary>
		/// Adds new annotation to the list of modified objects
		/// </summary>
		/// <param name="modifiedAnnotation"></param>
		internal void AddModifiedAnnotation(AFAnnotation modifiedAnnotation)
		{
			_state.AddModifiedAnnotation(modifiedAnnotation);
		}

		/// <summary>
		/// Returns the list of annotations (with edits) to the corresponding owner
		/// </summary>
		/// <param name="ownerID"></param>
		/// <returns></returns>
		internal IList<AFAnnotation> FindModifiedAnnotations(Guid ownerID)
		{
			return _state.FindModifiedAnnotations(ownerID);
		}

		/// <summary>
		/// Deletes all modified (in cache) annotations related to the object
		/// </summary>
		/// <param name="ownerID"></param>
		internal void RemoveAllModifiedAnnotations(Guid ownerID)
		{
			_state.RemoveAllModifiedAnnotations(ownerID);
		}

		/// <summary>
		/// Deletes AF annotation from modified list if exists
		/// </summary>
		/// <param name="modifiedAnnotation"></param>
		internal void RemoveModifiedAnnotation(AFAnnotation modifiedAnnotation)
		{
			_state.RemoveModifiedAnnotation(modifiedAnnotation);
		}

		/// <summary>
		/// Returns true if the list of modified annotation contains any affected by 'edit structure' item
		/// </summary>
		internal bool HasModifiedAnnotations(Guid ownerID)
		{
			return _state.HasModifiedAnnotations(ownerID);
		}


		/// <summary>
		/// The dirty flag is cleared only when _state returns true for the removal. Otherwise it
		/// stays set.
		/// </summary>
		internal void RemoveModifiedObject(AFObject modifiedObject)
		{
			if (_state.RemoveModifiedObject(modifiedObject))
				ClearDirty();
		}
		internal void RemoveModifiedCheckedOutObject(AFObject modifiedObject)
		{
			if (_state.RemoveModifiedCheckedOutObject(modifiedObject))
				ClearDirty();
		}
		/// <summary>
		/// Looks up a pending modified object by type and name, passing this database to _state as
		/// the lookup scope.
		/// </summary>
		internal AFObject FindModifiedObject(Type type, string name)
		{
			return _state.FindInModifiedObjectList(this, type, name);
		}
		internal AFObject FindModifiedObject(Type type, AFObject target, string name)
		{
			return _state.FindInModifiedObjectList(this, type, target, name);
		}
		internal AFObject[] FindModifiedObjects(Type type, AFObject target)
		{
			return _state.FindInModifiedObjectList(this, type, target);
		}

		/// <summary>
		/// Returns the parent element recorded in the modified list for the given sub-element. The
		/// strength of that parent link comes back through subRefStrength.
		/// </summary>
		internal AFElement FindParentElementInModifiedList(Guid subElementID, out AFReferenceStrength subRefStrength)
		{
			return _state.FindParentElementInModifiedList(this, subElementID, out subRefStrength);
		}

		internal IList<AFObject> FindDeletedReferencedObjects(AFObject target)
		{
			return _state.FindDeletedReferencedObjects(target);
		}

		internal void AddElementsWithAutoCreatedObjects(AFProcessChangesList changesList, AFObject template)
		{
			_state.AddElementsWithAutoCreatedObjects(changesList, template);
		}

		internal HashSet<Guid> GetElementsWithAutoCreatedObjects(params Type[] types)
		{
			return _state.GetElementsWithAutoCreatedObjects(types, this);
		}

		/// <summary>
		/// On the first check-out seen by this database instance, the PISystem is told to hold the
		/// Databases collection strongly. _everModified makes sure that call happens only once.
		/// </summary>
		internal void AddCheckedOutItem(AFObject item)
		{
			if (!_everModified)
			{
				this.PISystem.SetStrongReferenceCollection(AFIdentity.Databases, true);
				_everModified = true;
			}

			_state.AddCheckedOutItem(item);
		}

		internal void RemoveCheckedOutItem(AFObject item)
		{
			_state.RemoveCheckedOutItem(item);
		}

		internal void ClearClientOnlyCheckOut(AFObject item)
		{
			_state.ClearClientOnlyCheckOut(item);
		}

		internal void LoadCheckOutInfo()
		{
			_state.LoadCheckOutInfo(this);
		}

		internal void UpdateCheckOutInfo(UpdateAction action)
		{
			_state.UpdateCheckOutInfo(this, action);
		}

		/// <summary>
		/// A null list falls back to the per-database refresh. Otherwise only the entries whose
		/// DatabaseID equals this database's ID are passed on, together with the PISystem.
		/// </summary>
		internal void UpdateCheckOutInfo(IList<OSIsoft.AF.Service.dcCheckOutInfo> allDbInfo)
		{
			if (allDbInfo == null)
				_state.UpdateCheckOutInfo(this, UpdateAction.None);
			else
				_state.UpdateCheckOutInfo(PISystem, allDbInfo.Where(i => i.DatabaseID == ID), UpdateAction.None);
		}

		internal AFUpdateStamp LastDatabaseUpdate { get { return _lastDatabaseUpdate; } }

		/// <summary>
		/// Refreshes database data. It re-reads the database from the server when asked to, or when
		/// the update stamp has been reset. It then stamps LastDatabaseUpdate, and finally
		/// refreshes check-out info, undoing check-outs when undoCheckOut is set.
		/// </summary>
		private void UpdateData(bool regetDatabase, bool undoCheckOut, bool updateCheckOutInfo = true)
		{
			// only go retrieve the database object if LastDatabaseUpdate is reset or force update indicated (re get)
			if (regetDatabase || LastDatabaseUpdate.IsReset)
			{
				bool hasExtProps;
				// The third argument is true only while the database is not yet loaded. When
				// called from Load it is false, because Load sets _isLoaded first.
				RemoteUpdateData(false, true, !IsLoaded, out hasExtProps);
			}

			if (AFETWTrace.IsCacheDetailEnabled)
			{
				LastDatabaseUpdate.WriteSet(this, "LastDatabaseUpdate");
			}
			// The stamp is set after any remote read, so a failed read leaves it unchanged. Trace
			// output is written before the set.
			LastDatabaseUpdate.Set();

			if (updateCheckOutInfo)
			{
				UpdateCheckOutInfo(undoCheckOut ? UpdateAction.UndoCheckOut : UpdateAction.None);
			}
		}

		bool IsLoaded
		{
			[DebuggerStepThrough]
			get { return _isLoaded; }
		}

		/// <summary>
		/// Loads only when the database is not loaded yet or when CheckLastUpdate reports it stale,
		/// and only if StartLoadInProgress grants the load.
		/// </summary>
		private void Load()
		{
			if (!IsLoaded || CheckLastUpdate(LastDatabaseUpdate))
			{
				if (StartLoadInProgress())
				{
					try
					{
						// _isLoaded is set before UpdateData runs and is not reset if UpdateData
						// throws. The finally block still ends the load-in-progress state in that
						// case.
						_isLoaded = true;
						UpdateData(true, false);
					}
					finally
					{
						FinishLoadInProgress();
					}
				}
			}
		}

		internal void SetLastModifyDate(DateTime modifyDate)
		{
			// DateTime.MinValue and DateTime.MaxValue are treated as no date, so the previous
			// _lastModifyDate is kept.
			if (modifyDate != DateTime.MinValue && modifyDate != DateTime.MaxValue)
			{
				_lastModifyDate = modifyDate;
			}
		}
		#endregion
		#region Export

		/// <summary>
		/// Will add object to export list.  Builds full dependencies and queries for children objects.
		/// </summary>
		internal override bool ExportBuildList(AFExportInfo exportInfo, bool includePeers, bool topLevelOnly)
		{
			// If the base call declines to add the database, nothing else is queued. With
			// AllReferences, the UOM database, delivery formats, this database's contacts and
			// notification contact templates are queued as top-level references without peers.
			// Security identities are also queued when security is exported.
			if (base.ExportBuildList(exportInfo, includePeers, topLevelOnly))
			{
				if (exportInfo.AllReferences)
				{
					PISystem.UOMDatabase.ExportBuildList(exportInfo, false, true);

					foreach (AFDeliveryFormat format in PISystem.DeliveryFormats)
					{
						format.ExportBuildList(exportInfo, false, true);
					}

					// int.MaxValue is passed as the count, so every contact of this database is
					// queued, sorted by name.
					var contacts = AFContact.FindContactsByDatabase(this, AFSortField.Name, AFSortOrder.Ascending, int.MaxValue);
					foreach (var c in contacts)
					{
						c.ExportBuildList(exportInfo, false, true);
					}

					// The search filters on Root equal to this database's ID in braced "B" form.
					// The using block disposes the search after its results are queued.
					using (var ntSearch = new AFNotificationContactTemplateSearch(PISystem, String.Empty, new[] { new AFSearchFilterToken(AFSearchFilter.Root, this.ID.ToString("B"), AFSearchOperator.Equal) }))
					{
						var templates = ntSearch.FindObjects(0, false, 0);
						foreach (var ct in templates)
						{
							ct.ExportBuildList(exportInfo, false, true);
						}
					}
					// even though this is a reference to the database, always export identities
					if (exportInfo.Security)
					{
						foreach (AFSecurityIdentity id in PISystem.SecurityIdentities)
						{
							// Identities are queued with peers included and not top-level only,
							// unlike the other references above.
							id.ExportBuildList(exportInfo, true, false);
						}
					}
				}
				return true;
			}
			return false;
		}

		internal override void ExportCore(AFExportInfo exportInfo)
		{
			// The base fields come first. The description follows and is skipped when empty unless
			// DefaultValues is on.
			base.ExportCore(exportInfo);

			bool export = exportInfo.DefaultValues;

			if (!String.IsNullOrEmpty(Description) || export)
			{
				exportInfo.ExportStringValue(XML_DESCRIPTION_COL, Description);
			}

			// Writes the database's own security, then the security for each item type that
			// GetSecurity returns. Null entries are skipped.
			if (exportInfo.Security)
			{
				Security.Export(exportInfo);

				AFSecurity sec;

				sec = GetSecurity(AFSecurityItem.Analysis);
				if (sec != null) sec.Export(exportInfo);

				sec = GetSecurity(AFSecurityItem.AnalysisTemplate);
				if (sec != null) sec.Export(exportInfo);

				sec = GetSecurity(AFSecurityItem.Category);
				if (sec != null) sec.Export(exportInfo);

				sec = GetSecurity(AFSecurityItem.Element);
				if (sec != null) sec.Export(exportInfo);

				sec = GetSecurity(AFSecurityItem.ElementTemplate);
				if (sec != null) sec.Export(exportInfo);

				sec = GetSecurity(AFSecurityItem.EnumerationSet);
				if (sec != null) sec.Export(exportInfo);

				sec = GetSecurity(AFSecurityItem.EventFrame);
				if (sec != null) sec.Export(exportInfo);

				sec = GetSecurity(AFSecurityItem.Notification);
				if (sec != null) sec.Export(exportInfo);

				sec = GetSecurity(AFSecurityItem.NotificationRule);
				if (sec != null) sec.Export(exportInfo);

				sec = GetSecurity(AFSecurityItem.NotificationRuleTemplate);
				if (sec != null) sec.Export(exportInfo);

				sec = GetSecurity(AFSecurityItem.ReferenceType);
				if (sec != null) sec.Export(exportInfo);

				sec = GetSecurity(AFSecurityItem.Table);
				if (sec != null) sec.Export(exportInfo);

				// Table connection security is written only when the server compatibility number
				// is at least 2600000.
				if (PISystem.ServerCompatibilityNumber >= 2600000)
				{
					sec = GetSecurity(AFSecurityItem.TableConnection);
					if (sec != null) sec.Export(exportInfo);
				}

				sec = GetSecurity(AFSecurityItem.Transfer);
				if (sec != null) sec.Export(exportInfo);
			}

		}

		internal override void ExportChildren(AFExportInfo exportInfo)
		{
			// DatabaseExport is set and the caller's ExportList is swapped for null, so objects
			// queued during this export are collected separately. The finally block restores both,
			// including on the early NoReferences return or an exception.
			exportInfo.DatabaseExport = true;

			ListDictionary current = exportInfo.ExportList;
			exportInfo.ExportList = null;

			try
			{
				base.ExportChildren(exportInfo);

				// Extended properties are written in sorted order, and only when IDictionary is
				// among the exported types.
				if (ExtendedProperties != null && exportInfo.IsExportingType(typeof(IDictionary)))
				{
					foreach (AFExtendedProperty prop in _extendedProperties.CopyToSortedArray())
					{
						prop.Export(exportInfo);
					}
				}

				// With NoReferences only the base children and extended properties are written. No
				// collections follow.
				if (exportInfo.NoReferences) return;

				// All category collections are written before any objects that might use them.
				if (exportInfo.IsExportingType(typeof(AFCategory)))
				{
					// export categories first so they don't need to be written out seperately
					foreach (AFCategory cat in AnalysisCategories)
					{
						cat.Export(exportInfo);
					}

					foreach (AFCategory cat in AttributeCategories)
					{
						cat.Export(exportInfo);
					}

					foreach (AFCategory cat in ElementCategories)
					{
						cat.Export(exportInfo);
					}

					foreach (AFCategory cat in ReferenceTypeCategories)
					{
						cat.Export(exportInfo);
					}

					foreach (AFCategory cat in TableCategories)
					{
						cat.Export(exportInfo);
					}

					foreach (AFCategory cat in NotificationRuleCategories)
					{
						cat.Export(exportInfo);
					}
				}

				// Table connections are loaded and exported chunk by chunk. Each chunk's array
				// slot is set to null before its items are written, so chunks already handled are
				// no longer held by the array.
				if (PISystem.Supports(PISystemFeatures.TableConnection) && TableConnections.Count > 0 && exportInfo.IsExportingType(typeof(AFTableConnection)))
				{
					IList<AFTableConnection>[] connections = TableConnections.Chunkify(100);
					for (int i = 0; i < connections.Length; i++)
					{
						IList<AFTableConnection> someConnections = connections[i];
						connections[i] = null;
						AFTableConnection.LoadTableConnections(someConnections);
						foreach (AFTableConnection c in someConnections)
						{
							c.Export(exportInfo);
						}
					}
				}

				if (Tables.Count > 0 && exportInfo.IsExportingType(typeof(AFTable)))
				{
					IList<AFTable>[] tables = Tables.Chunkify(100);
					for (int i = 0; i < tables.Length; i++)
					{
						IList<AFTable> someTables = tables[i];
						tables[i] = null;
						AFTable.LoadTables(someTables);
						foreach (AFTable t in someTables)
						{
							t.Export(exportInfo);
						}
					}
				}

				if (EnumerationSets.Count > 0 && exportInfo.IsExportingType(typeof(AFEnumerationSet)))
				{
					IList<AFEnumerationSet>[] sets = EnumerationSets.Chunkify(100);
					for (int i = 0; i < sets.Length; i++)
					{
						IList<AFEnumerationSet> someSets = sets[i];
						sets[i] = null;
						AFEnumerationSet.LoadEnumerationSets(someSets);
						foreach (AFEnumerationSet set in someSets)
						{
							// System state enumeration sets are never exported.
							if (!AFEnumerationSet.IsSystemStateSet(set))
							{
								set.Export(exportInfo);
							}
						}
					}
				}

				// Element templates are only preloaded here, chunk by chunk. Unlike the chunks
				// above, this array keeps its chunks, and GC.KeepAlive at the end holds them until
				// all children are written.
				IList<AFElementTemplate>[] templates = null;
				if (ElementTemplates.Count > 0)
				{
					if (exportInfo.IsExportingType(typeof(AFElementTemplate)) || exportInfo.IsExportingType(typeof(AFNotificationTemplate)))
					{
					// only load templates all in one query, to reload the security access need to refetch the rows
						templates = ElementTemplates.Chunkify(100);
						for (int i = 0; i < templates.Length; i++)
						{
							AFElementTemplate.LoadElementTemplates(templates[i]);
						}
					}
				}

				// Reference types are preloaded the same way and kept alive until the end.
				IList<AFReferenceType>[] types = null;
				if (ReferenceTypes.Count > 0)
				{
					types = ReferenceTypes.Chunkify(100);
					for (int i = 0; i < types.Length; i++)
					{
						AFReferenceType.LoadReferenceTypes(types[i]);
					}
				}

				// Non-notification element templates are queued first. Notification templates go
				// through a second pass, and only if at least one exists and that type is
				// exported. Both passes call ExportBuildList rather than Export.
				bool notification = false;
				foreach (AFElementTemplate et in ElementTemplates)
				{
					if (et is AFNotificationTemplate)
					{
						notification = true;
					}
					else if (exportInfo.IsExportingType(typeof(AFElementTemplate)))
					{
						et.ExportBuildList(exportInfo, true, true);
					}
				}
				if (notification && exportInfo.IsExportingType(typeof(AFNotificationTemplate)))
				{
					foreach (AFElementTemplate et in ElementTemplates)
					{
						if (et is AFNotificationTemplate)
						{
							et.ExportBuildList(exportInfo, true, true);
						}
					}
				}

				// Reference types are written after the templates. System reference types are
				// skipped unless DefaultValues is on.
				if (exportInfo.IsExportingType(typeof(AFReferenceType)))
				{
					foreach (AFReferenceType rt in ReferenceTypes)
					{
						// export reference types last because checks for elements with ref types
						if (exportInfo.DefaultValues || !AFReferenceType.IsSystemReferenceType(rt))
						{
							rt.Export(exportInfo);
						}
					}
				}

				if (exportInfo.IsExportingType(typeof(AFAnalysisTemplate)))
				{
					ExportChildAnalysisTemplates(exportInfo);
				}

				// export unknown objects queued for export
				if (exportInfo.ExportList != null)
				{
					// Only AFElementTemplate instances from the queued lists are written here.
					// Null lists and null entries are skipped.
					foreach (AFCollectionList<AFObject> items in exportInfo.ExportList.Values)
					{
						if (items == null) continue;
						foreach (AFObject i in items)
						{
							if (i != null && i is AFElementTemplate)
							{
								i.Export(exportInfo);
							}
						}
					}
				}

				// Library exports stop before instance objects: elements, event frames, transfers,
				// analyses and notifications.
				if (!exportInfo.Library)
				{
					if (exportInfo.IsExportingType(typeof(Asset.AFElement)))
					{
						ExportChildElements(exportInfo);
					}

					if (exportInfo.IsExportingType(typeof(AFEventFrame)))
					{
						ExportChildEventFrames(exportInfo);
					}

					if (exportInfo.IsExportingType(typeof(AFTransfer)))
					{
						ExportChildTransfers(exportInfo);
					}

					if (exportInfo.IsExportingType(typeof(AFAnalysis)))
					{
						ExportChildAnalyses(exportInfo);
					}

					if (exportInfo.IsExportingType(typeof(AFNotification)))
					{
						// export notification last, check for attribute notifications without elements
						ExportChildNotifications(exportInfo);
					}
				}

				// Keeps the preloaded template and reference-type chunks reachable until every
				// child above has been exported.
				GC.KeepAlive(templates);
				GC.KeepAlive(types);
			}
			finally
			{
				exportInfo.ExportList = current;
				exportInfo.DatabaseExport = false;
			}
		}

		/// <summary>
		/// Writes elements in three passes. First come non-model root elements, in batches of 100,
		/// each loaded before export. Then come root models. Last, when reference types are
		/// exported and child elements exist, references to the child elements are written. Each
		/// root is written as a reference instead of in full if it is already in the recurse list.
		/// CurrentReferenceType is cleared before and after every root.
		/// </summary>
		internal void ExportChildElements(AFExportInfo exportInfo)
		{
			// see if reference types will be exported too
			bool hasRefs = exportInfo.IsExportingType(typeof(AFReferenceTypes));

			// act smart about exporting child elements
			bool includesRoots = false;
			bool includesChildren = false;
		
			List<Asset.AFElement> rootList = new List<AFElement>(100);

			foreach (Asset.AFElement el in Elements)
			{
				// A null entry matches none of these branches and is skipped.
				if (el is AFModel && ((AFModel)el).Parent == null)
				{
					includesRoots = true;
				}
				else if (el != null && el.Parent != null)
				{
					includesChildren = true;
				}
				else if (el != null)
				{
					rootList.Add(el);
				}

				// A full batch is loaded and exported inside the loop. For example, 250 plain
				// roots give batches of 100 and 100 here, and the remaining 50 are flushed after
				// the loop.
				if (rootList.Count >= 100)
				{
					AFElement.LoadElements(rootList);
					foreach (AFElement root in rootList)
					{
						exportInfo.CurrentReferenceType = null;
						if (exportInfo.RecurseListContains(root))
						{
							// export as referenced
							root.ExportReference(exportInfo, null);
						}
						else
						{
							root.Export(exportInfo);
						}
						exportInfo.CurrentReferenceType = null;
					}
					rootList.Clear();
				}
			}
			if (rootList.Count > 0)
			{
				AFElement.LoadElements(rootList);
				foreach (AFElement root in rootList)
				{
					exportInfo.CurrentReferenceType = null;
					if (exportInfo.RecurseListContains(root))
					{
						// export as referenced
						root.ExportReference(exportInfo, null);
					}
					else
					{
						root.Export(exportInfo);
					}
					exportInfo.CurrentReferenceType = null;
				}
				rootList.Clear();
			}

			// export all root models second so there are not any dependency issues
			if (includesRoots)
			{
				// This pass picks out the root models only, batched by 100 like the first pass.
				// rootList is empty at its start because of the clear above.
				foreach (Asset.AFElement el in Elements)
				{
					if (el != null && el.Parent == null && el is AFModel)
					{
						rootList.Add(el);
					}
					if (rootList.Count >= 100)
					{
						AFElement.LoadElements(rootList);
						foreach (AFElement root in rootList)
						{
							exportInfo.CurrentReferenceType = null;
							if (exportInfo.RecurseListContains(root))
							{
								// export as referenced (should already be in list)
								root.ExportReference(exportInfo, null);
							}
							else
							{
								root.Export(exportInfo);
							}
							exportInfo.CurrentReferenceType = null;
						}
						rootList.Clear();
					}
				}
			}
			// Flushes the last partial batch of root models. If includesRoots is false, rootList
			// is already empty and this does nothing.
			if (rootList.Count > 0)
			{
				AFElement.LoadElements(rootList);
				foreach (AFElement root in rootList)
				{
					exportInfo.CurrentReferenceType = null;
					if (exportInfo.RecurseListContains(root))
					{
						// export as referenced (should already be in list)
						root.ExportReference(exportInfo, null);
					}
					else
					{
						root.Export(exportInfo);
					}
					exportInfo.CurrentReferenceType = null;
				}
				rootList.Clear();
			}

			// export references to elements for child elements
			if (hasRefs && includesChildren)
			{
				foreach (Asset.AFElement el in Elements)
				{
					// Only elements with a parent get a reference here. CurrentParent is set to
					// this database before each one.
					if (el != null && el.Parent != null)
					{
						exportInfo.CurrentReferenceType = null;

						// need to set the passed database so the element name is exported
						exportInfo.CurrentParent = this;

						el.ExportReference(exportInfo, null);
					}
				}
			}
		}

		void ExportChildEventFrames(AFExportInfo exportInfo)
		{
			// A start time at or beyond AFTime.MaxValue means no event frames are exported at all.
			if (exportInfo.StartTime >= AFTime.MaxValue)
			{
				return;
			}

			if (PISystem.Supports(PISystemFeatures.EventFrame))
			{
				// Each template whose instance type is AFEventFrame is exported in its own pass. A
				// final pass with a null template covers roots that no such template claims.
				foreach (AFElementTemplate template in ElementTemplates)
				{
					if (template.InstanceType == typeof(AFEventFrame))
					{
						ExportChildEventFramesForTemplate(exportInfo, template);
					}
				}
				// we should export all roots which are not associated with a event frame element template as long as the referential integrity requirement holds.
				ExportChildEventFramesForTemplate(exportInfo, null);
			}
		}

		void ExportChildEventFramesForTemplate(AFExportInfo exportInfo, AFElementTemplate template)
		{
			// Servers with a compatibility number of at least 2800000 use AFEventFrameSearch
			// paging. Older servers use start-time-ordered queries.
			if (this.PISystem.ServerCompatibilityNumber >= 2800000)
			{
				ExportChildEventFramesForTemplateWithEventFrameSearch(exportInfo, template);
			}
			else
			{
				ExportChildEventFramesForTemplateWithoutEventFrameSearch(exportInfo, template);
			}
		}

		void ExportChildEventFramesForTemplateWithEventFrameSearch(AFExportInfo exportInfo, AFElementTemplate template)
		{
			int pageSize = 10000;
			int skipCount = 0;
			bool shouldContinue = true;

			// The tokens select frames by template name, or by the Template filter when the
			// template is null. AllDescendants is false.
			List<AFSearchTokenBase> queryTokens = new List<AFSearchTokenBase>(3);
			if (template == null)
			{
				queryTokens.Add((AFSearchTokenBase)new AFSearchFilterToken(AFSearchFilter.Template, string.Empty, AFSearchOperator.Equal));
			}
			else
			{
				queryTokens.Add((AFSearchTokenBase)new AFSearchFilterToken(AFSearchFilter.TemplateName, template.Name, AFSearchOperator.Equal));
			}
			queryTokens.Add((AFSearchTokenBase)new AFSearchFilterToken(AFSearchFilter.AllDescendants, "false", AFSearchOperator.Equal));


			using (var search = new AFEventFrameSearch(this, "Export Event Frames", AFSearchMode.Overlapped, exportInfo.StartTime, exportInfo.EndTime, queryTokens))
			{
				search.CacheTimeout = TimeSpan.FromMinutes(10);

				// Pages of 10000 are read at skipCount, and paging continues only after a full
				// page. For example, 25000 matches give pages of 10000, 10000 and 5000, and the
				// short page stops the loop. 20000 matches need a third, empty page to stop.
				while (shouldContinue)
				{
					var eventFrameRowEnumerable = search.FindObjects(skipCount, false, pageSize);
					var eventFrameRows = new List<AFEventFrame>(pageSize);

					var i = 0;
					foreach (var row in eventFrameRowEnumerable)
					{
						eventFrameRows.Add(row);
						i++;
						if (i >= pageSize)
						{
							break;
						}
					}

					shouldContinue = (eventFrameRows.Count > 0) && !(eventFrameRows.Count < pageSize);
					skipCount += eventFrameRows.Count;

					if (eventFrameRows.Count > 0)
					{
						// The template filter is applied while chunking, with no skip. Only root
						// frames of each loaded chunk are exported.
						IList<AFEventFrame>[] result = ChunkifyEventFramesWithTemplateFilter(100, 0, eventFrameRows, template);
						eventFrameRows.Clear();
						eventFrameRows = null; // helps GC

						for (int i2 = 0; i2 < result.Length; i2++)
						{
							IList<AFEventFrame> someEventFrames = result[i2];
							result[i2] = null;

							if (someEventFrames.Count > 0)
							{
								AFEventFrame.LoadEventFrames(someEventFrames);

								foreach (AFEventFrame ef in someEventFrames)
								{
									if (ef.IsRoot)
									{
										ef.Export(exportInfo);
									}
								}
							}
						}
					}
				}
			}
		}

		/// <summary>
		/// Queries frames sorted by start time ascending. The first query is Overlapped; later
		/// queries are StartInclusive from the last start time seen. Frames at the end of a batch
		/// that share that start time come back again in the next query, so their count is carried
		/// as skipCount and the query limit grows by that count.
		/// </summary>
		void ExportChildEventFramesForTemplateWithoutEventFrameSearch(AFExportInfo exportInfo, AFElementTemplate template)
		{
			int retrieveSize = 10000;
			int skipCount = 0;
			bool shouldContinue = true;
			
			AFTime timeSpan = exportInfo.StartTime;
			AFSearchMode searchMode = AFSearchMode.Overlapped;

			int skipCountWithSameStartTime = 0;

			while (shouldContinue)
			{
				var searchResult = AFEventFrame
									.FindEventFrames(this, null, searchMode, timeSpan, exportInfo.EndTime,
										null, null, null, template, null, // null duration, false sortasc, sortby starttime,
										false, AFSortField.StartTime, AFSortOrder.Ascending, /*startindex*/0, retrieveSize + skipCount);

				// A result that fills retrieveSize plus skipCount means more frames may remain.
				shouldContinue = (searchResult.Count >= retrieveSize + skipCount);
				searchMode = AFSearchMode.StartInclusive;

				if (shouldContinue)
				{
					timeSpan = searchResult[searchResult.Count - 1].StartTime;

					// Counts the trailing frames that share the last start time. For example, if
					// the last 3 of 10000 frames share time T, the next query starts at T with a
					// limit of 10003, and those first 3 are skipped while chunking.
					skipCountWithSameStartTime = 1;
					for (int i = searchResult.Count - 2; i >= 0; i--)
					{
						if (searchResult[i].StartTime != timeSpan)
							break;
						skipCountWithSameStartTime++;
					}
				}

				if (searchResult.Count > 0)
				{
					IList<AFEventFrame>[] result = ChunkifyEventFramesWithTemplateFilter(100, skipCount, searchResult, template);
					searchResult.Clear();
					searchResult = null; // helps GC

					for (int i = 0; i < result.Length; i++)
					{
						IList<AFEventFrame> someEventFrames = result[i];
						result[i] = null;

						if (someEventFrames.Count > 0)
						{
							AFEventFrame.LoadEventFrames(someEventFrames);

							foreach (AFEventFrame ef in someEventFrames)
							{
								if (ef.IsRoot)
								{
									ef.Export(exportInfo);
								}
							}
						}
					}

					// If at least retrieveSize frames share one start time, skipping cannot move
					// forward. The start is advanced by 4 ms, the skip is reset, and a HasError
					// progress event is raised when a handler is attached.
					if (skipCountWithSameStartTime >= retrieveSize)
					{
						timeSpan = new AFTime(timeSpan.UtcTime.AddMilliseconds(4));
						skipCountWithSameStartTime = 0;

						// raise event so user knows that an issue has occured with the export
						if (exportInfo.HasEventHandler)
						{
							AFProgressEventArgs eventArgs = new AFProgressEventArgs(
								AFProgressStatus.HasError,
								AFIdentity.EventFrame,
								this.ID,
								AFSupport.FormatString(Properties.Resources.ERR_SIZE_OF_COLLECTION_TOO_LARGE, retrieveSize));

							exportInfo.RaiseProgressEvent(this, eventArgs);
						}
					}
					
					skipCount = skipCountWithSameStartTime;
				}
			}
		}

		/// <summary>
		/// Splits eventFrames into lists of up to chunkSize items, ignoring the first skip items.
		/// With a template, only frames using that template are kept. With no template, only root
		/// frames with no template, or with a template whose instance type is not AFEventFrame, are
		/// kept. Returns null for an empty input.
		/// </summary>
		static IList<AFEventFrame>[] ChunkifyEventFramesWithTemplateFilter(int chunkSize, int skip, IList<AFEventFrame> eventFrames, AFElementTemplate template)
		{
			int length = eventFrames.Count;
			if (length <= 0)
				return null;

			// Sizes the array for every item after skip. For example, 250 items, skip 0 and chunk
			// 100 give 1 + 249/100 = 3 groups. Filtering can leave later lists empty, which
			// callers check.
			int groups = 1 + (length - (skip + 1)) / chunkSize;
			IList<AFEventFrame>[] frames = new IList<AFEventFrame>[groups];

			for (int i = 0; i < groups; i++)
			{
				frames[i] = new List<AFEventFrame>(chunkSize);
			}

			int index = 0;
			int count = 0;
			int total = 0;

			foreach (AFEventFrame efp in eventFrames)
			{
				if (total >= skip)
				{
					if (template != null && efp.Template == template)
					{
						frames[index].Add(efp);

						// count wraps at chunkSize. Each time a chunk fills, index moves to the
						// next list, so index stays within the groups allocated for the items
						// after skip.
						count = (count + 1) % chunkSize;
						if (count == 0)
							index++;
					}
					else if (template == null && efp.IsRoot && (efp.Template == null || efp.Template.InstanceType != typeof(AFEventFrame)))
					{
						frames[index].Add(efp);

						count = (count + 1) % chunkSize;
						if (count == 0)
							index++;
					}
				}
				total++;
			}

			return frames;
		}
		#endregion
	}
}
