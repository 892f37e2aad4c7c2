/*
 * Holds state for one database key: a modified-object list that tracks pending object changes,
 * annotations and check-out information, plus cached maps from element template ID to the
 * reference types allowed for parents and for children. Most members pass straight through to that
 * list; check-out queries first call LoadCheckOutInfo, which asks the server through the database
 * proxy only while the list reports that check-out info is not loaded. The reference-type maps are
 * built on first request and set to null by RefreshParentChildReferenceTypes, so the next request
 * rebuilds them from the database's current reference types and element templates. Locks are taken
 * on the instance itself.
 */
using System;
using System.Collections.Generic;
using System.Diagnostics;
using OSIsoft.AF.Asset;
using OSIsoft.AF.Data;
using OSIsoft.AF.Search;
using OSIsoft.AF.Time;
using OSIsoft.AF.Support;

namespace OSIsoft.AF.Support
{
	[DebuggerDisplay("AFDatabaseStateItem[{Key}]")]
	internal class AFDatabaseStateItem
	{
		/// <summary>
		/// Every operation goes through this single list; only the check-out and reference-type
		/// paths here take the instance lock.
		/// </summary>
		private AFModifiedObjectList _modifiedObjectList = new AFModifiedObjectList();
		/// <summary>
		/// Keyed by element template ID, with Guid.Empty holding the types that have no allowed
		/// template; null means the map has not been built, and once built each list is read-only.
		/// </summary>
		private Dictionary<Guid, AFNamedCollectionList<AFReferenceType>> _parentReferenceTypesForElementTemplate;
		private Dictionary<Guid, AFNamedCollectionList<AFReferenceType>> _childReferenceTypesForElementTemplate;

		/// <summary>
		/// A shared instance whose key is Guid.Empty.
		/// </summary>
		public static readonly AFDatabaseStateItem Empty = new AFDatabaseStateItem(Guid.Empty);

		public AFDatabaseStateItem(Guid key)
		{
			Key = key;
		}

		public Guid Key { get; private set; }

		internal bool IsDirty
		{
			[DebuggerStepThrough]
			get { return _modifiedObjectList.IsDirty; }
		}

		public bool IsDisconnected { get; set; }

		// This method must be called under a lock of the containing list.

		internal AFObject FindInModifiedObjectList(AFDatabase database, Type type, string name)
		{
			return _modifiedObjectList.Find(database, type, name);
		}

		internal AFObject FindInModifiedObjectList(
			AFDatabase database,
			Type type,
			AFObject target,
			string name)
		{
			return _modifiedObjectList.Find(database, type, target, name);
		}

		internal AFObject[] FindInModifiedObjectList(AFDatabase database, Type type, AFObject target)
		{
			return _modifiedObjectList.Find(database, type, target);
		}

		internal AFElement FindParentElementInModifiedList(
			AFDatabase database,
			Guid subElementID,
			out AFReferenceStrength subRefStrength)
		{
			return _modifiedObjectList.FindParentElement(database, subElementID, out subRefStrength);
		}

		internal IList<AFObject> FindDeletedReferencedObjects(AFObject target)
		{
			return _modifiedObjectList.FindDeletedReferencedObjects(target);
		}

		internal void AddElementsWithAutoCreatedObjects(
			AFProcessChangesList changesList,
			AFObject template)
		{
			_modifiedObjectList.AddElementsWithAutoCreatedObjects(changesList, template);
		}

		internal HashSet<Guid> GetElementsWithAutoCreatedObjects(
			IEnumerable<Type> types,
			AFDatabase database)
		{
			return _modifiedObjectList.GetElementsWithAutoCreatedObjects(types, database);
		}

		internal AFObject[] GetModifiedObjectArray(bool clearList = false)
		{
			return _modifiedObjectList.ToArray(clearList);
		}

		internal void UpdateModifiedCheckedOutObjectId(AFObject item, Guid oldId)
		{
			_modifiedObjectList.UpdateModifiedCheckedOutObjectId(item, oldId);
		}

		internal void UpdateIsExcludedForNewElements(AFAttributeTemplate template)
		{
			_modifiedObjectList.UpdateIsExcludedForNewElements(template);
		}

		internal bool AddModifiedObject(AFObject modifiedObject)
		{
			return _modifiedObjectList.Add(modifiedObject);
		}

		internal bool RemoveModifiedObject(AFObject modifiedObject)
		{
			return _modifiedObjectList.Remove(modifiedObject);
		}

		internal bool HasItemsCheckedOut(AFDatabase database)
		{
			// LoadCheckOutInfo locks the same instance again, which is allowed because Monitor
			// locks are reentrant for the thread that holds them.
			lock (this)
			{
				LoadCheckOutInfo(database);

				return _modifiedObjectList.HasItemsCheckedOut;
			}
		}

		internal bool HasItemsCheckedOutToMe(AFDatabase database)
		{
			lock (this)
			{
				LoadCheckOutInfo(database);

				return _modifiedObjectList.HasItemsCheckedOutToMe;
			}
		}

		internal IList<OSIsoft.AF.Service.dcCheckOutInfo> GetCheckOutInfoList()
		{
			return _modifiedObjectList.GetCheckOutInfoList();
		}

		internal IList<OSIsoft.AF.Service.dcCheckOutInfo> FindCheckedOutItemsInfo(
			AFDatabase database, 
			AFCheckedOutMode mode)
		{
			lock (this)
			{
				LoadCheckOutInfo(database);

				return _modifiedObjectList.FindCheckedOutItemsInfo(mode);
			}
		}

		// This method must be called under a lock of the containing list.

		internal void LoadCheckOutInfo(AFDatabase database)
		{
			// Whatever InitEventItems returns is handed to RaiseEventItems in the finally block,
			// so that pairing happens even when loading throws.
			bool itemsInvalid = false;

			try
			{
				lock (this)
				{
					itemsInvalid = database.InitEventItems();

					// The server round trip happens only while the list reports check-out info as
					// not loaded; later calls just read the cached state.
					if (!_modifiedObjectList.IsCheckOutInfoLoaded)
					{
						UpdateCheckOutInfo(database);
					}
				}
			}
			finally
			{
				database.RaiseEventItems(itemsInvalid);
			}
		}

		// The action parameter here applies to all objects in info.

		internal void UpdateCheckOutInfo(AFDatabase database, AFDatabase.UpdateAction action = AFDatabase.UpdateAction.None)
		{
			bool valid = false;

			try
			{
				valid = database.InitEventItems();

				OSIsoft.AF.Service.dcCheckOutInfo[] info;

				// The proxy is disposed as soon as the info is fetched, before the result is
				// applied to the list.
				using (AFSerialProxy serialProxy = database.GetProxy(false))
				{
					info =
						serialProxy.GetCheckOutInfo(
							database,
							false,
							true);
				}

				// The overload below takes the instance lock, so the list is changed under lock
				// even though the server call here is not.
				UpdateCheckOutInfo(database.PISystem, info, action);
			}
			finally
			{
				database.RaiseEventItems(valid);
			}
		}

		// The action parameter here applies to all objects in info.

		internal void UpdateCheckOutInfo(
			PISystem system,
			IEnumerable<OSIsoft.AF.Service.dcCheckOutInfo> info,
			AFDatabase.UpdateAction action = AFDatabase.UpdateAction.None)
		{
			lock (this)
			{
				_modifiedObjectList.UpdateCheckOutInfo(system, action, info);
			}
		}

		internal bool AddModifiedCheckedOutObject(AFObject modifiedObject)
		{
			// A null object returns false before any lock or server call.
			if (modifiedObject == null)
				return false;

			lock (this)
			{
				// Check-out info is loaded through the object's own database, not through a
				// database passed in by the caller.
				LoadCheckOutInfo(modifiedObject.MyDatabase);

				return _modifiedObjectList.AddModifiedCheckedOutObject(modifiedObject);
			}
		}

		internal void AddCheckedOutItem(AFObject item)
		{
			if (item == null)
				return;

			lock (this)
			{
				LoadCheckOutInfo(item.MyDatabase);
				_modifiedObjectList.AddCheckedOutItem(item);
			}
		}

		internal void AddModifiedAnnotation(AFAnnotation modifiedAnnotation)
		{
			_modifiedObjectList.AddModifiedAnnotation(modifiedAnnotation);
		}

		internal IList<AFAnnotation> FindModifiedAnnotations(Guid ownerID)
		{
			return _modifiedObjectList.FindModifiedAnnotations(ownerID);
		}

		internal void RemoveAllModifiedAnnotations(Guid ownerID)
		{
			_modifiedObjectList.RemoveAllModifiedAnnotations(ownerID);
		}

		internal void RemoveModifiedAnnotation(AFAnnotation modifiedAnnotation)
		{
			_modifiedObjectList.RemoveModifiedAnnotation(modifiedAnnotation);
		}

		internal bool HasModifiedAnnotations(Guid ownerID)
		{
			return _modifiedObjectList.HasModifiedAnnotations(ownerID);
		}

		internal bool RemoveModifiedCheckedOutObject(AFObject modifiedObject)
		{
			if (modifiedObject == null)
				return false;

			// Unlike the add path, removal takes no lock and does not load check-out info first.
			return _modifiedObjectList.RemoveModifiedCheckedOutObject(modifiedObject);
		}

		internal void RemoveCheckedOutItem(AFObject item)
		{
			_modifiedObjectList.RemoveCheckedOutItem(item);
		}

		internal void ClearClientOnlyCheckOut(AFObject item)
		{
			_modifiedObjectList.ClearClientOnlyCheckOut(item);
		}

		internal AFNamedCollectionList<AFReferenceType> ParentReferenceTypes(
			AFDatabase database,
			Guid templateID)
		{
			if (database != null)
			{
				lock (this)
				{
					LoadReferenceTypesForElementTemplates(database);

					AFNamedCollectionList<AFReferenceType> refTypes;
					// Looks up the template's own entry first and falls back to the Guid.Empty
					// entry; the list returned is the cached read-only instance.
					if (_parentReferenceTypesForElementTemplate.TryGetValue(templateID, out refTypes))
						return refTypes;
					if (_parentReferenceTypesForElementTemplate.TryGetValue(Guid.Empty, out refTypes))
						return refTypes;
				}
			}

			// A null database, or a map with neither entry, yields a new empty list each call that
			// is never stored.
			return new AFNamedCollectionList<AFReferenceType>(AFIdentity.ReferenceType);
		}

		internal AFNamedCollectionList<AFReferenceType> ChildReferenceTypes(
			AFDatabase database,
			Guid templateID)
		{
			if (database != null)
			{
				lock (this)
				{
					LoadReferenceTypesForElementTemplates(database);

					AFNamedCollectionList<AFReferenceType> refTypes;
					if (_childReferenceTypesForElementTemplate.TryGetValue(templateID, out refTypes))
						return refTypes;
					if (_childReferenceTypesForElementTemplate.TryGetValue(Guid.Empty, out refTypes))
						return refTypes;
				}
			}

			return new AFNamedCollectionList<AFReferenceType>(AFIdentity.ReferenceType);
		}

		internal void RefreshParentChildReferenceTypes(bool inLoad)
		{
			// Refresh will happen when load finishes if load finishes after a element template is created or deleted
			if (!inLoad)
			{
				lock (this)
				{
					_parentReferenceTypesForElementTemplate = null;
					_childReferenceTypesForElementTemplate = null;
				}
			}
		}

		private void LoadReferenceTypesForElementTemplates(AFDatabase database)
		{
			// The null test runs before the lock, and inside the lock both maps are replaced with
			// new dictionaries and filled from scratch.
			if (_parentReferenceTypesForElementTemplate == null ||
				_childReferenceTypesForElementTemplate == null)
			{
				lock (this)
				{
					_parentReferenceTypesForElementTemplate =
						new Dictionary<Guid, AFNamedCollectionList<AFReferenceType>>();
					_childReferenceTypesForElementTemplate =
						new Dictionary<Guid, AFNamedCollectionList<AFReferenceType>>();

					// BaseTemplate dependent reference types will include all reference builder reference types, so there is no need to add any reference builder types explicitly
					foreach (AFReferenceType refType in database.ReferenceTypes)
					{
						// A type is filed in the parent map under its allowed child template and
						// in the child map under its allowed parent template; a type whose
						// AllowedChildElementTemplate is T is returned by ParentReferenceTypes
						// with T's ID.
						AddParentReferenceType(refType.AllowedChildElementTemplate, refType);
						AddChildReferenceType(refType.AllowedParentElementTemplate, refType);
					}

					// Records each template handled so it is processed once even when several
					// templates share a base; DBNull serves only as a placeholder value.
					Dictionary<Guid, DBNull> processedTemplates =
						new Dictionary<Guid, DBNull>(database.ElementTemplates.Count);
					foreach (AFElementTemplate elemTemplate in database.ElementTemplates)
					{
						AddBaseTemplateReferenceTypes(elemTemplate, processedTemplates);
					}

					// Add all the empty template ID types to all of the other lists
					FinishAddingReferenceTypes(_parentReferenceTypesForElementTemplate);
					FinishAddingReferenceTypes(_childReferenceTypesForElementTemplate);
				}
			}
		}

		private void AddParentReferenceType(AFElementTemplate template, AFReferenceType refType)
		{
			if (_parentReferenceTypesForElementTemplate != null &&
				refType != null)
			{
				// A null template files the type under Guid.Empty.
				Guid templateID = (template != null) ? template.ID : Guid.Empty;

				AFNamedCollectionList<AFReferenceType> refTypes;
				if (!_parentReferenceTypesForElementTemplate.TryGetValue(templateID, out refTypes))
				{
					refTypes = new AFNamedCollectionList<AFReferenceType>(AFIdentity.ReferenceType);
					_parentReferenceTypesForElementTemplate.Add(templateID, refTypes);
				}

				refTypes.Add(refType);
			}
		}

		private void AddChildReferenceType(AFElementTemplate template, AFReferenceType refType)
		{
			if (_childReferenceTypesForElementTemplate != null &&
				refType != null)
			{
				Guid templateID = (template != null) ? template.ID : Guid.Empty;

				AFNamedCollectionList<AFReferenceType> refTypes;
				if (!_childReferenceTypesForElementTemplate.TryGetValue(templateID, out refTypes))
				{
					refTypes = new AFNamedCollectionList<AFReferenceType>(AFIdentity.ReferenceType);
					_childReferenceTypesForElementTemplate.Add(templateID, refTypes);
				}

				refTypes.Add(refType);
			}
		}

		private void AddBaseTemplateReferenceTypes(
			AFElementTemplate template,
			Dictionary<Guid, DBNull> processedTemplates)
		{
			// The base is handled first, so its list already holds its own base's types: for C
			// based on B based on A, B receives A's types before C copies B's.
			if (template != null && template.BaseTemplate != null &&
				!processedTemplates.ContainsKey(template.ID))
			{
				processedTemplates.Add(template.ID, DBNull.Value);
				AddBaseTemplateReferenceTypes(template.BaseTemplate, processedTemplates);

				AFNamedCollectionList<AFReferenceType> templateRefTypes;
				if (_parentReferenceTypesForElementTemplate != null &&
					_parentReferenceTypesForElementTemplate.TryGetValue(template.BaseTemplate.ID, out templateRefTypes))
				{
					AFNamedCollectionList<AFReferenceType> refTypes;
					if (!_parentReferenceTypesForElementTemplate.TryGetValue(template.ID, out refTypes))
					{
						refTypes = new AFNamedCollectionList<AFReferenceType>(AFIdentity.ReferenceType);
						_parentReferenceTypesForElementTemplate.Add(template.ID, refTypes);
					}

					foreach (AFReferenceType refType in templateRefTypes)
					{
						// Copying stops at the first base type already in the derived template's
						// list, and the base types after it are not added.
						if (refTypes.Contains(refType))
							break;
						else
							refTypes.Add(refType);
					}
				}

				AFNamedCollectionList<AFReferenceType> templateRefTypes2;
				if (_childReferenceTypesForElementTemplate != null &&
					_childReferenceTypesForElementTemplate.TryGetValue(template.BaseTemplate.ID, out templateRefTypes2))
				{
					AFNamedCollectionList<AFReferenceType> refTypes;
					if (!_childReferenceTypesForElementTemplate.TryGetValue(template.ID, out refTypes))
					{
						refTypes = new AFNamedCollectionList<AFReferenceType>(AFIdentity.ReferenceType);
						_childReferenceTypesForElementTemplate.Add(template.ID, refTypes);
					}

					// Same copying for the child map, with the same stop at the first type already
					// present.
					foreach (AFReferenceType refType in templateRefTypes2)
					{
						if (refTypes.Contains(refType))
							break;
						else
							refTypes.Add(refType);
					}
				}
			}
		}

		/// <summary>
		/// When there is no Guid.Empty entry, nothing is merged and the lists stay writable;
		/// otherwise the Guid.Empty types are appended to every other list and then every list,
		/// including the Guid.Empty one, is made read-only.
		/// </summary>
		private static void FinishAddingReferenceTypes(
			Dictionary<Guid, AFNamedCollectionList<AFReferenceType>> referenceTypesForElementTemplate)
		{
			AFNamedCollectionList<AFReferenceType> emptyTemplateRefTypes;
			if (referenceTypesForElementTemplate != null &&
				referenceTypesForElementTemplate.TryGetValue(Guid.Empty, out emptyTemplateRefTypes))
			{
				foreach (KeyValuePair<Guid, AFNamedCollectionList<AFReferenceType>> kvp in referenceTypesForElementTemplate)
				{
					if (emptyTemplateRefTypes != null && kvp.Key != Guid.Empty)
					{
						foreach (AFReferenceType refType in emptyTemplateRefTypes)
						{
							kvp.Value.Add(refType);
						}
					}
					
					kvp.Value.IsReadOnly = true;
				}
			}
		}

		public override string ToString()
		{
			// Gives the same text as the DebuggerDisplay attribute, such as
			// "AFDatabaseStateItem[{key}]".
			return AFSupport.FormatString("AFDatabaseStateItem[{0}]", this.Key);
		}
	}
}
