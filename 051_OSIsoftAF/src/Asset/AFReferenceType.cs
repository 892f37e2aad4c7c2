using System;
using System.Diagnostics;
using System.Diagnostics.CodeAnalysis;
using System.Collections;
using System.Collections.Generic;
using System.ComponentModel;
using System.Collections.ObjectModel;

using OSIsoft.AF;
using OSIsoft.AF.Support;
using OSIsoft.AF.Service;
using OSIsoft.AF.Properties;
using OSIsoft.AF.Time;
using OSIsoft.AF.Diagnostics;
using OSIsoft.AF.EventFrame;
using OSIsoft.AF.UnitsOfMeasure;

using System.Linq;

namespace OSIsoft.AF.Asset
{
	/// <summary>
	/// Represents a named element reference type on the server.
	/// Reference types are used to validate and perform automatic checkouts on
	/// element references (AFReference) objects.
	/// </summary>
	[Serializable]
	public sealed class AFReferenceType : AFObject, IAFTransactable, IAFChangedEvent, IAFSecurable, IAFNamedObject, IAFCategories,
		IComparable<AFReferenceType>
	{
		#region Internal

		internal const string XML_CHILDNAME_COL = "ChildName";
		internal const string XML_PARENTNAME_COL = "ParentName";
		private const string XML_DESCRIPTION_COL = "Description";
		const string XML_STRENGTH_COL = "Strength";
		const string XML_ALLOWEDPARENTELEMENTTEMPLATE_COL = "AllowedParentElementTemplate";
		const string XML_ALLOWEDCHILDELEMENTTEMPLATE_COL = "AllowedChildElementTemplate";
		const string CSV_CREATIONDATE_COL = "CreationDate";
		const string CSV_MODIFYDATE_COL = "ModifyDate";

		internal const string CSV_OBJECT_TYPE = "ReferenceType";

		#endregion Internal

		readonly AFTransactable _transactable;
		readonly AFSecurity _security;

		string _parentName;
		string _childName;
		AFReferenceStrength _strength;
		string _categoriesString;
		object _allowedParentElementTemplateOrID;
		object _allowedChildElementTemplateOrID;

		AFCategories _categories;

		// Note: the following support functions are used to facilitate references to
		// system reference types that may be consumed without causing a load
		internal override bool RemoteUpdateData(bool checkOut, bool raiseEvents, bool inLoad, out bool alreadyCheckedOut)
		{
			dcReferenceType dcRefType;

			using (AFSerialProxy proxy = GetProxy(false))
				dcRefType = proxy.GetReferenceType(RawID, GetMyName(), checkOut, out alreadyCheckedOut);

			// A null reply means the object was deleted on the server; it is marked deleted,
			// removed from the cache and a Delete change event is queued.
			if (dcRefType != null)
				return UpdateData(dcRefType, dcRefType.Header, raiseEvents, inLoad);

			if (AFETWTrace.IsCacheVerboseEnabled)
				AFETWTrace.Write(NonTranslatable.ETW_ATTEMPT_LOAD_DELETED_OBJECT, this);

			IsDeleted = true;
			PISystem.Manager.ReferenceTypes.RemoveObject(this, true);
			AddChangedEvent(AFChangeAction.Delete);
			return true;
		}

		internal override void RemoteAddReferencedObjects(AFProcessChangesList changesList)
		{
			base.RemoteAddReferencedObjects(changesList);

			// Only categories that are already loaded are added, so that collecting references
			// does not force a category load.
			IEnumerator<AFCategory> catEnum = Categories.GetLoadedObjectsEnumerator();
			while (catEnum.MoveNext())
				changesList.AddReferenceIfNew(catEnum.Current);

			changesList.AddReferenceIfNew(AllowedParentElementTemplate);
			changesList.AddReferenceIfNew(AllowedChildElementTemplate);
		}

		internal override void RemoteCheckIn()
		{
			// A deleted object is checked in by identity alone, while a live object sends its full
			// set of changes.
			if (IsDeleted)
			{
				dcObjectIdentity objIdentity = new dcObjectIdentity(this);
				RemoteCheckInReferenceType(Database, null, new dcObjectIdentity[] { objIdentity });
			}
			else
			{
				dcReferenceType dcRefType = new dcReferenceType();
				dcRefType.Header = new dcReferenceTypeHeader();
				GetChanges(dcRefType, dcRefType.Header);
				RemoteCheckInReferenceType(Database, new dcReferenceType[] { dcRefType }, null);
			}
		}

		internal static void RemoteApplyChangesReferenceType(AFDatabase database, dcReferenceType[] changes,
			dcObjectIdentity[] deletedIdentities)
		{
			long[] serverVersionIDs;
			DateTime serverEditTime;
			int[] flags;

			using (AFSerialProxy proxy = database.GetProxy(false))
				flags = proxy.ApplyChangesReferenceType(changes, deletedIdentities,
					out serverVersionIDs, out serverEditTime);

			UpdateChangedObjects(database.PISystem, database, false, changes,
				deletedIdentities, flags, serverVersionIDs, serverEditTime);
		}

		internal static void RemoteCheckInReferenceType(AFDatabase database, dcReferenceType[] changes,
			dcObjectIdentity[] deletedIdentities)
		{
			long[] serverVersionIDs;
			DateTime serverEditTime;
			int[] flags;

			using (AFSerialProxy proxy = database.GetProxy(false))
				flags = proxy.CheckInReferenceType(changes, deletedIdentities,
					out serverVersionIDs, out serverEditTime);

			UpdateChangedObjects(database.PISystem, database, true, changes,
				deletedIdentities, flags, serverVersionIDs, serverEditTime);
		}

		internal override void GetChanges(IdcObjectData changes, IdcObjectHeader header,
			AFCollection parentCollection = null, int idx = 0)
		{
			IdcObjectHeader hdr;

			// Use a temp dcReferenceTypeHeader object and discard if this is a ReferenceType collection.
			if (parentCollection != null && parentCollection.IsRefCollection)
				hdr = new dcReferenceTypeHeader();
			else
				hdr = header;

			base.GetChanges(changes, hdr, parentCollection, idx);

			// Don't include reference type header when checking in ReferenceTypes from other objects
			// except the database.
			if (parentCollection == null || !parentCollection.IsRefCollection)
			{
				dcReferenceTypeHeader refHeader = hdr as dcReferenceTypeHeader;
				refHeader.ID = RawID;
				refHeader.DatabaseID = Database.ID;
				refHeader.ParentName = _parentName;
				refHeader.ChildName = _childName;
				refHeader.ReferenceStrength = _strength;
				// A template that has been deleted locally is sent as Guid.Empty, which clears the
				// restriction on the server.
				AFElementTemplate elementTemplate = AFElementTemplate.GetTemplate(this, 
					ref _allowedParentElementTemplateOrID, true);
				refHeader.AllowedParentElementTemplateID = 
					(elementTemplate == null || elementTemplate.IsDeleted) ? Guid.Empty : elementTemplate.ID;
				elementTemplate = AFElementTemplate.GetTemplate(this, ref _allowedChildElementTemplateOrID, true);
				refHeader.AllowedChildElementTemplateID = 
					(elementTemplate == null || elementTemplate.IsDeleted) ? Guid.Empty : elementTemplate.ID;

				// Client sends categories only for reference types when categories are loaded and it is not being deleted
				if (!IsDeleted)
				{
					_categories.GetChanges(changes, header);

					dcReferenceType dcRefType = changes as dcReferenceType;
					dcRefType.CategoriesReferenceType = dcRefType.CategoriesReferenceTypeList.ToArray();

					// The cached category string is rebuilt from what is being sent, so
					// CategoriesString stays consistent after a check-in.
					_categoriesString = AFCategory.BuildCategoryString(dcRefType.CategoriesStringList);
					refHeader.CategoriesString = _categoriesString;
				}
			}
		}
		internal override bool UpdateHeader(IdcObjectData data, IdcObjectHeader header)
		{
			RawID = header.UniqueID;

			// The server's raw ID is kept in RawID, while the header is switched to the
			// database-specific ID before the base class applies it.
			header.UniqueID = AFGuid.SystemReferenceTypeIDToID(Database, RawID);

			bool bChanged = base.UpdateHeader(data, header);

			// The three well-known reference types are marked system-defined after the header has
			// been applied.
			if (IsSystemID(RawID) && AFTransactable != null)
				AFTransactable.IsSystemDefined = true;

			return bChanged;
		}

		internal override bool UpdateHeaderImplementation(IdcObjectData data, IdcObjectHeader header)
		{
			bool bChanged = base.UpdateHeaderImplementation(data, header);

			dcReferenceTypeHeader refHeader = header as dcReferenceTypeHeader;
			if (refHeader != null)
			{
				// Names and the category string are compared case-insensitively, so a change only
				// in case does not count as a change.
				if (!AFSupport.StringCompare(_parentName, refHeader.ParentName, true))
				{
					SetBool(ref bChanged);
					_parentName = refHeader.ParentName;
				}

				if (!AFSupport.StringCompare(_childName, refHeader.ChildName, true))
				{
					SetBool(ref bChanged);
					_childName = refHeader.ChildName;
				}

				if (_strength != refHeader.ReferenceStrength)
				{
					SetBool(ref bChanged);
					_strength = refHeader.ReferenceStrength;
				}

				if (AllowedParentElementTemplateID != refHeader.AllowedParentElementTemplateID)
				{
					SetBool(ref bChanged);
					AllowedParentElementTemplateID = refHeader.AllowedParentElementTemplateID;
				}

				if (AllowedChildElementTemplateID != refHeader.AllowedChildElementTemplateID)
				{
					SetBool(ref bChanged);
					AllowedChildElementTemplateID = refHeader.AllowedChildElementTemplateID;
				}

				if (!AFSupport.StringCompare(_categoriesString, refHeader.CategoriesString, true))
				{
					SetBool(ref bChanged);
					_categoriesString = refHeader.CategoriesString;
				}
			}

			_security.UpdateSecurityInfo(header as IdcSecurityHeader);
			_transactable.UpdateCheckOutInfo(header as IdcCheckOutInfoHeader);

			return bChanged;
		}

		internal override bool UpdateData(IdcObjectData data, IdcObjectHeader header, bool raiseEvents, bool inLoad)
		{
			bool bChanged = false;

			// StartUpdateInProgress guards against re-entrant updates; if an update is already in
			// progress, this call changes nothing and returns false.
			if (_transactable.StartUpdateInProgress())
			{
				try
				{
					dcReferenceType dcRefType = data as dcReferenceType;
					bChanged = base.UpdateData(data, header, raiseEvents, inLoad);

					// In those instances when this object is the result of an update to the enclosing
					// database, we need to create some members that may not have been loaded beforehand.
					CreateSubCollections();

					AFCollectionMode fullMode = AFCollection.AddRaiseEventsAndInLoad(
						AFCollectionMode.Full, raiseEvents, inLoad);

					// Categories
					if (_categories.Load(data, dcRefType.CategoriesReferenceType, fullMode))
						SetBool(ref bChanged);
				}
				finally
				{
					_transactable.FinishUpdateInProgress();
				}
			}

			return bChanged;
		}

		// This is a performance hack, so call it with care
		internal static void LoadReferencedObjects(PISystem system, ICollection<Guid> ids, AFTime queryDate,
			AFNamedCollectionList<AFReferenceType> list = null, bool refreshOnly = false)
		{
			if (ids == null || ids.Count <= 0)
				return;

			// Worked example: with 250 IDs and a page size of 100, the chunks are 100, 100 and
			// then a resized array of 50; idsLeftCnt reaches 0 and the loop ends.
			int idsLeftCnt = ids.Count;

			Guid[] chunkIDs = new Guid[Math.Min(idsLeftCnt, AFGlobalSettings.CollectionPageSize)];
			Guid[] chunkSysIDs = new Guid[chunkIDs.Length];

			var idEnum = ids.GetEnumerator();

			do
			{
				// The last chunk gets smaller arrays so GetNextIDChunck fills it exactly and no
				// stale or empty slots are sent to the server.
				if (idsLeftCnt < chunkIDs.Length)
				{
					chunkIDs = new Guid[idsLeftCnt];
					chunkSysIDs = new Guid[chunkIDs.Length];
				}

				if (!AFSupport.GetNextIDChunck(idEnum, chunkIDs))
					break;

				// The server is queried with system-form IDs, but the cache lookup below uses the
				// database-specific IDs in chunkIDs.
				for (int idx = 0; idx < chunkIDs.Length; ++idx)
					chunkSysIDs[idx] = AFGuid.IDToSystemReferenceTypeID(chunkIDs[idx]);

				idsLeftCnt -= chunkIDs.Length;

				dcReferenceType[] dcRefTypes;

				using (AFSerialProxy proxy = system.GetProxy())
					dcRefTypes = proxy.GetReferenceTypes(chunkSysIDs, false);

				if (dcRefTypes != null && dcRefTypes.Length > 0)
				{
					AFDatabase currentDB = null;

					for (int i = 0; i < chunkIDs.Length; ++i)
					{
						// The server may return fewer entries than were requested; results are
						// matched to requests by position, so anything past the reply's length is
						// skipped.
						if (i >= dcRefTypes.Length)
							break;

						dcReferenceType dcRefType = dcRefTypes[i];
						AFReferenceType refType = system.Manager.ReferenceTypes.FindObject(queryDate, chunkIDs[i], true);

						// A missing entry or an empty header ID means the server no longer has
						// this reference type, so any cached copy is marked deleted and dropped
						// from the cache.
						if ((dcRefType?.Header?.ID ?? Guid.Empty) == Guid.Empty)
						{
							// Did not find requested reference type - it must have been deleted remotely
							if (refType != null && !refType.IsDeleted)
							{
								if (AFETWTrace.IsCacheVerboseEnabled)
									AFETWTrace.Write(NonTranslatable.ETW_ATTEMPT_LOAD_DELETED_OBJECT, refType);

								refType.IsDeleted = true;
								system.Manager.ReferenceTypes.RemoveObject(refType, true);
								refType.AddChangedEvent(AFChangeAction.Delete);
							}
						}
						else
						{
							if (!refreshOnly)
							{
								if (dcRefType?.Header == null)
									continue;

								// First, retrieve the database housing these reference types
								if (currentDB == null || currentDB.ID != dcRefType.Header.DatabaseID)
								{
									if (dcRefType.Header.DatabaseID != Guid.Empty)
										currentDB = system.Databases[dcRefType.Header.DatabaseID];
									else
										currentDB = ResolveDatabaseForSystemID(system, chunkIDs[i]);

									if (currentDB != null && queryDate < AFTime.MaxValue)
										currentDB = currentDB.FindDatabase(queryDate, false);

									if (currentDB != null)
									{
										// Element templates and categories are loaded first so
										// that Create can resolve the allowed templates and
										// categories that the data refers to.
										currentDB.ElementTemplates.LoadIfNeeded();
										currentDB.ReferenceTypeCategories.LoadIfNeeded();
									}
								}
							}

							if (refType != null)
							{
								refType.AFTransactable.Load(dcRefType);

								// During a refresh an existing object is reloaded in place and
								// never created; new objects are created only in a normal load.
								if (refreshOnly)
									refType.AfterRefresh(true);
							}
							else
							{
								// Create returns null when the reference type cannot be tied to a
								// database; such entries are skipped and are not added to the
								// list.
								refType = Create(currentDB, null, dcRefType, dcRefType.Header);
								if (refType == null)
								{
									// Problem occurred with database reference
									if (AFETWTrace.IsCacheVerboseEnabled)
										AFETWTrace.Write(NonTranslatable.ETW_ATTEMPT_LOAD_DELETED_OBJECT, refType);
									continue;
								}
							}

							if (list != null)
								list.Add(refType);
						}
					}
				}

			} while (idsLeftCnt > 0);
		}

		internal static bool IsSystemID(Guid id)
		{
			return (id == dcServerCommon.ReferenceTypeParentChildID || 
				id == dcServerCommon.ReferenceTypeCompositionID ||
				id == dcServerCommon.ReferenceTypeWeakID);
		}

		private static AFDatabase ResolveDatabaseForSystemID(PISystem system, Guid id)
		{
			if (system != null)
			{
				foreach (var database in system.Databases)
				{
					if (AFGuid.IsSystemReferenceTypeID(database.ID, id))
						return database;
				}
			}

			return null;
		}

		// WARNING: the following functions are critical for the proper operation of reference types.
		// Making changes to any of these functions should be done with extreme caution.

		// Finding a reference type
		internal static AFReferenceType GetReferenceType(AFDatabase database, Guid id, bool inLoad = false)
		{
			if (id == Guid.Empty || database == null)
				return null;

			// The database's own collection is tried first; only a miss falls back to the system
			// cache and then a server lookup.
			AFReferenceType referenceType = database.ReferenceTypes.GetItemTyped(id, false, true, inLoad);
			if (referenceType != null)
				return referenceType;

			// Database refTypes were not already loaded, or refType is not in database collection
			return FindReferenceType(database.PISystem, id, AFVersion.GetQueryDate(database));
		}

		internal static AFReferenceType GetReferenceType(AFDatabase database, dcTypedElementReference dcElemRef)
		{
			if (dcElemRef == null || dcElemRef.ReferenceTypeID == Guid.Empty || database == null)
				return null;

			return GetReferenceTypeFromSystemID(database, dcElemRef.ReferenceTypeID);
		}

		internal static AFReferenceType GetReferenceTypeFromSystemID(AFDatabase database, 
			Guid systemRefTypeID, bool inLoad = false)
		{
			if (systemRefTypeID == Guid.Empty || database == null)
				return null;

			Guid id = AFGuid.SystemReferenceTypeIDToID(database, systemRefTypeID);
			return GetReferenceType(database, id, inLoad);
		}

		internal static AFReferenceStrength GetReferenceStrength(AFDatabase database,
			dcTypedElementReference dcElemRef, bool inLoad = false)
		{
			if (dcElemRef != null && database != null && database.PISystem != null)
				return GetReferenceStrength(database, dcElemRef.ReferenceTypeID, inLoad);

			// With no database, system or element reference, the strength defaults to Strong.
			return AFReferenceStrength.Strong;
		}

		internal static AFReferenceStrength GetReferenceStrength(AFDatabase database,
			Guid rawRefTypeID, bool inLoad = false)
		{
			AFReferenceType referenceType = GetReferenceTypeFromSystemID(database, rawRefTypeID, inLoad);
			if (referenceType != null)
				return referenceType.Strength;

			// A reference type that cannot be found is treated as Strong, so failed lookups behave
			// like the default parent-child reference.
			return AFReferenceStrength.Strong;
		}

		internal static bool IsCompositionReference(AFDatabase database,
			dcTypedElementReference dcElemRef, bool inLoad = false)
		{
			return GetReferenceStrength(database, dcElemRef, inLoad) == AFReferenceStrength.Composition;
		}

		internal static bool IsCompositionReference(AFDatabase database, Guid rawRefTypeID)
		{
			return GetReferenceStrength(database, rawRefTypeID) == AFReferenceStrength.Composition;
		}

		internal override AFIdentity StorageForIdentity { get { return AFIdentity.ReferenceType; } }

		internal sealed override AFName StorageForName { get; set; }
		internal override bool StorageForIsDeleted { get; set; }
		internal override AFBasicSecurityRights StorageForBasicSecurityRights { get; set; }

		/// <summary>
		/// Initializes a new instance
		/// </summary>
		public AFReferenceType() : this(AFGuid.NewGuid(AFIdentity.ReferenceType), "*", false) 
		{ }
		/// <summary>
		/// Initializes a new instance of the AFReferenceType class with the specified values
		/// </summary>
		/// <param name="name">Name of the reference type</param>
		/// <param name="childName">Name of child element that is part of this reference</param>
		/// <param name="parentName">Name of parent element that is part of this reference</param>
		public AFReferenceType(string name, string childName, string parentName) : this(AFGuid.NewGuid(AFIdentity.ReferenceType), name, false)
		{
			// If a name check fails, the half-built object is removed from the cache before the
			// exception is rethrown, so no invalid instance stays reachable.
			try
			{
				childName = AFSupport.TrimString(childName);
				parentName = AFSupport.TrimString(parentName);

				if (String.IsNullOrEmpty(childName))
					throw new ArgumentNullException("newName");
				if (String.IsNullOrEmpty(parentName))
					throw new ArgumentNullException("parentName");

				// validate the new names
				string msg;
				if (!ValidateName(childName, out msg))
					throw new ArgumentException(msg, "newName");
				if (!ValidateName(parentName, out msg))
					throw new ArgumentException(msg, "parentName");

				_childName = childName;
				_parentName = parentName;
			}
			catch
			{
				RemoveCachedObject();
				throw;
			}
		}

		internal static AFReferenceType Create(PISystem system, Guid id, string name)
		{
			// Factory methods enable "abstraction" for these internal objects that can be created in numerous contexts.
			AFReferenceType refType = new AFReferenceType(id, name, true);

			// The system is known, but the database is not yet known:
			return system.Manager.ReferenceTypes.AddObjectOrUseExisting(refType);
		}

		/// <summary>
		/// Objects created outside a load are checked out at once, so their first property change
		/// needs no extra server call.
		/// </summary>
		private AFReferenceType(Guid id, string name, bool inLoad) 
			: base(id)
		{
			StorageForName = AFName.Create<AFReferenceType>(this, name, inLoad);
			_transactable = new AFTransactable(this);
			_security = new AFSecurity(this);

			InitializeUniqueID();

			if (!inLoad)
				CheckOut();

			CreateSubCollections();
		}

		internal static AFReferenceType Create(AFCollection parentCollection, Guid id, string name, 
			string childName, string parentName)
		{
			// Factory methods enable "abstraction" for these internal objects that can be created in numerous contexts.
			AFReferenceType refType = new AFReferenceType(parentCollection, id, name, childName, parentName);

			return refType.PISystem?.Manager.ReferenceTypes.AddObjectOrUseExisting(refType) ?? refType;
		}
		private AFReferenceType(AFCollection parentCollection, Guid id, string name,
			string childName, string parentName) : this(parentCollection, id, name, false)
		{
			_childName = childName;
			_parentName = parentName;
		}

		internal static AFReferenceType Create(AFCollection parentCollection, Guid id, string name)
		{
			// Factory methods enable "abstraction" for these internal objects that can be created in numerous contexts.
			AFReferenceType refType = new AFReferenceType(parentCollection, id, name, true);

			return refType.PISystem?.Manager.ReferenceTypes.AddObjectOrUseExisting(refType) ?? refType;
		}

		private AFReferenceType(AFCollection parentCollection, Guid id, string name, bool inLoad) 
			: base(parentCollection, id)
		{
			StorageForName = AFName.Create<AFReferenceType>(this, name, inLoad);
			InitializeUniqueID();
			_transactable = new AFTransactable(this, inLoad, false);
			_security = new AFSecurity(this);

			// A new object is checked out, given its category collection and registered in the
			// system cache; a loaded object gets these later, through UpdateData.
			if (!inLoad)
			{
				CheckOut();
				CreateSubCollections();
				PISystem.Manager.ReferenceTypes.AddObject(this, true, true);
			}
		}

		internal static AFReferenceType Create(AFDatabase database, AFCollection parentCollection, 
			IdcObjectData data, IdcObjectHeader header)
		{
			dcReferenceType dcRefType = data as dcReferenceType;
			dcReferenceTypeHeader dcRefTypeHeader = header as dcReferenceTypeHeader;

			// Factory methods enable "abstraction" for these internal objects that can be created in numerous contexts.
			bool fullLoad = (dcRefType != null);
			AFReferenceType refType = 
				(dcRefTypeHeader == null) ?
				new AFReferenceType(header.UniqueID, header.Name, true) :
				new AFReferenceType(database, dcRefTypeHeader, fullLoad);

			if (refType.MyDatabase == null)
				refType.MyDatabase = database;

			if (parentCollection != null)
				refType.MyParentCollection = parentCollection;

			refType.UpdateHeader(data, header);

			// If the cache already holds this ID, the existing instance is returned and the new
			// one is thrown away, so each ID has only one live instance.
			AFReferenceType existingType = refType.PISystem?.Manager.ReferenceTypes.AddObject(refType, true, true);
			if (existingType != null)
				return existingType;

			// Now that we have a proper MyDatabase, perform full update from data
			if (fullLoad)
				refType.UpdateData(data, header, false, true);

			return refType;
		}

		private AFReferenceType(AFDatabase database, dcReferenceTypeHeader header, bool fullLoad)
			: base(header.ID)
		{
			StorageForName = AFName.Create(header.Name);									
			MyDatabase = database;
			InitializeUniqueID();
			_transactable = new AFTransactable(this, true, fullLoad);
			_security = new AFSecurity(this);
		}

		/// <summary>
		/// A new object keeps its generated ID as RawID, while a loaded object takes ID from the
		/// server's RawID.
		/// </summary>
		private void InitializeUniqueID()
		{
			if (RawID == Guid.Empty)
			{
				// This is a newly created empty reference type
				RawID = ID;
			}
			else
			{
				ID = RawID;
			}

			// Cache away any system types that are encountered
			bool isParentChild = (ID == dcServerCommon.ReferenceTypeParentChildID);
			bool isComposition = (ID == dcServerCommon.ReferenceTypeCompositionID);
			bool isWeak = (ID == dcServerCommon.ReferenceTypeWeakID);
			// The three system reference types share fixed IDs across databases, so they are
			// mapped to a per-database ID and cached on the database for quick access.
			if (isParentChild || isComposition || isWeak)
			{
				ID = AFGuid.SystemReferenceTypeIDToID(Database, ID);
				// Cache away appropriately
				if (isParentChild)
					Database.ParentChildReferenceType = this;
				else if (isComposition)
					Database.CompositionReferenceType = this;
				else if (isWeak)
					Database.WeakReferenceType = this;
			}
		}

		// To be called for full update
		private void CreateSubCollections()
		{
			if (_categories == null)
				_categories = new AFCategories(AFCollectionType.RefSubCollection, this);
		}

		#region AFObject Overrides

		/// <summary>
		/// Handle changed event on the server
		/// </summary>
		public event EventHandler<AFChangedEventArgs> Changed
		{
			[DebuggerStepThrough]
			add
			{
				_transactable.Changed += value;

				if (AFETWTrace.IsEventsEnabled)
					_transactable.WriteAddChangedEventHandler(value);
			}
			[DebuggerStepThrough]
			remove
			{
				_transactable.Changed -= value;

				if (AFETWTrace.IsEventsEnabled)
					_transactable.WriteRemoveChangedEventHandler(value);
			}
		}

		internal override AFTransactable AFTransactable
		{
			get
			{
				return _transactable;
			}
		}

		bool IAFTransactable.IsSystemDefined
		{
			get
			{
				return _transactable.IsSystemDefined;
			}
		}

		/// <summary>
		/// Returns whether this reference type is new (has never been checked in).
		/// </summary>
		public bool IsNew
		{
			get
			{
				return _transactable.IsNew;
			}
		}

		/// <summary>
		/// Whether the reference type has changes that are not checked in.
		/// </summary>
		public bool IsDirty
		{
			get
			{
				return _transactable.IsDirty;
			}
		}
		AFTime IAFTransactable.CreationDate
		{
			get
			{
				return _transactable.CreationDate;
			}
		}
		AFTime IAFTransactable.ModifyDate
		{
			get
			{
				return _transactable.ModifyDate;
			}
		}

		int IAFTransactable.RevisionNumber
		{
			get
			{
				return _transactable.RevisionNumber;
			}
		}
		/// <summary>
		/// The check out information.
		/// </summary>
		public AFCheckOutInfo CheckOutInfo
		{
			get
			{
				return _transactable.CheckOutInfo;
			}
		}

		/// <summary>
		/// Checks-in this reference type and all other checked-in Analysis Framework Objects.
		/// </summary>
		public void CheckIn()
		{
			_transactable.CheckIn();
		}

		/// <summary>
		/// Checks out this reference type if not currently checked out.
		/// </summary>
		/// <returns>
		/// <c>true</c> if a new checkout was created, <c>false</c> otherwise.
		/// </returns>
		public bool CheckOut()
		{
			return _transactable.CheckOut();
		}

		public void UndoCheckOut(bool force)
		{
			_transactable.UndoCheckOut(force, null);
		}

		/// <summary>
		/// Checks in just this ReferenceType and does not check in any other object.
		/// </summary>
		public void ApplyChanges()
		{
			_transactable.ApplyChanges();
		}

		/// <summary>
		/// Reloads all local object information for this reference type from the server.
		/// </summary>
		public new void Refresh()
		{
			_transactable.Refresh(false, false);
		}

		internal bool IsLoaded
		{
			get
			{
				return _transactable?.IsLoaded ?? false;
			}
		}

		internal override void AfterUndoCheckOut(bool databaseLevel, bool updateCheckedOutItems, bool force, object context)
		{
			base.AfterUndoCheckOut(databaseLevel, updateCheckedOutItems, force, context);

			if (Database != null)
				Database.RefreshParentChildReferenceTypes();
		}

		internal override void DeleteNewObject(AFCollectionMode mode)
		{
			var refTypes = ParentCollection<AFReferenceTypes>();
			DeleteNewObject(refTypes, mode);
		}

		[DebuggerStepThrough]
		private void LoadHeader(bool checkDeleted)
		{
			_transactable?.LoadHeader(checkDeleted);
		}

		[DebuggerStepThrough]
		private void Load()
		{
			_transactable?.Load();
		}

		internal override void ReloadParents(bool removeReference, object context)
		{
			// Members of reference types collection cannot have parents
			Database?.ReferenceTypes.ResetLastCollUpdate();
		}

		#endregion AFObject Overrides

		#region AFSecurityeable Overrides

		/// <summary>
		/// Returns the AFSecurity object.
		/// </summary>
		internal override AFSecurity AFSecurity
		{
			get { return _security; }
		}

		internal override void LoadSecurity()
		{
			LoadHeader(true);
		}

		/// <summary>
		/// Gets the reference type's security information.
		/// </summary>
		public AFSecurity Security
		{
			[DebuggerStepThrough]
			get
			{
				LoadHeader(true);
				return _security;
			}
		}

		/// <summary>
		/// Returns the security instance for the requested item.
		/// </summary>
		/// <param name="securityItem">Security object to return information about.</param>
		/// <returns>sSecurity instance for the requested item. Null if invalid securityItem is specified.</returns>
		[DebuggerStepThrough]
		public AFSecurity GetSecurity(AFSecurityItem securityItem)
		{
			if (securityItem != AFSecurityItem.Self)
				return null;

			return Security;
		}

		#endregion AFSecurityeable Overrides

		int IComparable<AFReferenceType>.CompareTo(AFReferenceType other)
		{
			if (other == null)
				return 1;
			return String.Compare(Name, other.Name, StringComparison.CurrentCultureIgnoreCase);
		}

		/// <summary>
		/// Checkout reference types with matching IDs.
		/// </summary>
		/// <param name="system">System which contains these objects.</param>
		/// <param name="ids">The IDs of the reference types to check out.</param>
		/// <param name="queryDate">The query date.</param>
		/// <returns>The checked out objects, if they exist.</returns>
		public static AFNamedCollectionList<AFReferenceType> CheckOutReferenceTypes(
			PISystem system, IList<Guid> ids, object queryDate = null)
		{
			AFObject.CheckNullOrDeleted("system", system);

			if (ids == null || ids.Count == 0)
				return new AFNamedCollectionList<AFReferenceType>(AFIdentity.ReferenceType, system);

			var isEventEnabled = system.InitEventItems();
			try
			{
				// For server before 2.1, just fall back to a loop of CheckOut
				if (system.ServerCompatibilityNumber < 210000000)
				{
					var referenceTypes = FindReferenceTypes(system, ids.ToArray(), queryDate);
					foreach (var referenceType in referenceTypes)
					{
						referenceType.CheckOut();
						// The local checkout state is corrected when the checkout belongs to
						// another session.
						if (referenceType.CheckOutInfo?.IsCheckedOutThisSession == false)
							referenceType.AFTransactable?.UpdateCheckOutInfoThisThread(false);
					}
					return referenceTypes;
				}

				dcReferenceType[] dcReferenceTypes;
				using (var proxy = system.GetProxy())
					dcReferenceTypes = proxy.GetReferenceTypes(ids.ToArray(), true);

				var qdate = AFTime.ResolveQueryDate(queryDate);

				var checkedOutTypes = new AFNamedCollectionList<AFReferenceType>(AFIdentity.ReferenceType, AFCollectionType.Query, 
					system, dcReferenceTypes, qdate);
				AFCache.SponsorCreated(checkedOutTypes);
				return checkedOutTypes;
			}
			finally
			{
				system.RaiseEventItems(isEventEnabled);
			}
		}

		/// <summary>
		/// Deletes the reference types with the specified IDs.
		/// </summary>
		/// <param name="system">System which contains these objects.</param>
		/// <param name="ids">A collection of GUIDs, each identifies a reference type to delete.</param>
		public static void DeleteReferenceTypes(PISystem system, IList<Guid> ids)
		{
			AFObject.CheckNullOrDeleted("system", system);

			if (ids == null || ids.Count == 0)
				return;

			var isEventEnabled = system.InitEventItems();
			try
			{
				// For server before 2.1, just fall back to a loop of CheckOut
				if (system.ServerCompatibilityNumber < 210000000)
				{
					var referenceTypes = FindReferenceTypes(system, ids.ToArray(), queryDate: null);
					var transactables = new List<IAFTransactable>(referenceTypes.Count);
					foreach (var referenceType in referenceTypes)
					{
						if (referenceType.CheckOutInfo?.IsCheckedOutToMe == false)
							referenceType.UndoCheckOut(true);
						referenceType.Database?.ReferenceTypes.Remove(referenceType);
						transactables.Add(referenceType);
					}
					system.CheckIn(transactables);
					return;
				}

				using (var proxy = system.GetProxy())
					proxy.DeleteReferenceTypes(ids.ToArray());

				// After the server delete, each cached instance that is not already deleted raises
				// a Delete event and is removed locally; IDs not in the cache are skipped.
				foreach (var id in ids)
				{
					var referenceType = system.Manager.ReferenceTypes.FindObject(id, Guid.Empty, true);
					if (referenceType?.IsDeleted == false)
					{
						referenceType.AFTransactable.AddChangedEvent(AFChangeAction.Delete, Guid.Empty);
						referenceType.DeleteItem(referenceType.Database, false, true, true, false);
					}
				}
			}
			finally
			{
				system.RaiseEventItems(isEventEnabled);
			}
		}

		/// <summary>
		/// Returns the single reference type with the given AFGuid.
		/// </summary>
		/// <param name="system">System which contains the reference type</param>
		/// <param name="id">AFGuid of reference type</param>
		/// <returns>Reference type if found; null otherwise.</returns>
		public static AFReferenceType FindReferenceType(PISystem system, Guid id)
		{
			return FindReferenceType(system, id, AFTime.MaxValue);
		}

		/// <summary>
		/// Returns the single reference type with the given AFGuid.
		/// </summary>
		/// <param name="system">System which contains the reference type.</param>
		/// <param name="id">AFGuid of the reference type.</param>
		/// <param name="queryDate">The search time of the AFReferenceType.</param>
		/// <returns>Reference if found, null otherwise.</returns>
		public static AFReferenceType FindReferenceType(PISystem system, Guid id, object queryDate)
		{
			AFObject.CheckNullOrDeleted("system", system);

			// First, attempt lookup in system cache.
			AFTime qDate = AFTime.ResolveQueryDate(queryDate);
			AFReferenceType referenceType = system.Manager.ReferenceTypes.FindObject(qDate, id, true);

			if (referenceType == null)
			{
				// Complete fallback lookup mechanism is to go to server and create with known identifiers
				dcReferenceType dcRefType;
				using (AFSerialProxy proxy = system.GetProxy())
				{
					bool alreadyCheckedOut;
					dcRefType = proxy.GetReferenceType(AFGuid.IDToSystemReferenceTypeID(id), null,
						false, out alreadyCheckedOut);
				}
				if (dcRefType != null)
				{
					AFDatabase db;
					// As in LoadReferencedObjects, a system type without a database ID is matched
					// to its database through its system ID.
					if (dcRefType.Header.DatabaseID != Guid.Empty)
						db = system.Databases[dcRefType.Header.DatabaseID];
					else
						db = ResolveDatabaseForSystemID(system, id);

					// For AFTime.MaxValue the current database is used as is, with no further
					// server call for a historical version.
					if (db != null && qDate < AFTime.MaxValue)
						db = db.FindDatabase(qDate, false);

					referenceType = Create(db, null, dcRefType, dcRefType.Header);
					AFCache.SponsorCreated(referenceType);
				}
			}

			// A deleted object is reported as not found, both from the cache and from the server.
			if (referenceType == null || referenceType.IsDeleted == true)
				return null;

			return referenceType;
		}

		/// <summary>
		/// Finds the reference types with the given AFGuids.
		/// </summary>
		/// <param name="system">System which contains system</param>
		/// <param name="ids">AFGuids of reference types to retrieve</param>
		/// <param name="queryDate">The query date.</param>
		/// <returns>AFReferenceTypes collection with requested reference types</returns>
		[SuppressMessage("Microsoft.Design", "CA1025:ReplaceRepetitiveArgumentsWithParamsArray", MessageId = "1#")] // Can't use a params array - parameter is ambiguous with queryDate
		public static AFNamedCollectionList<AFReferenceType> FindReferenceTypes(PISystem system, Guid[] ids, 
			object queryDate = null)
		{
			AFObject.CheckNullOrDeleted("system", system);

			var referenceTypes = new AFNamedCollectionList<AFReferenceType>(AFIdentity.ReferenceType, system);
			if (ids == null || ids.Length == 0)
				return referenceTypes;

			AFTime qDate = AFTime.ResolveQueryDate(queryDate);

			// Cache FindObject results, queuing up IDs not found locally (making sure dups are not added)
			HashSet<Guid> remainingIDs = null;
			foreach (var id in ids)
			{
				AFReferenceType refType = system.Manager.ReferenceTypes.FindObject(qDate, id, true);
				if (refType == null)
					LazyCollection.Get(ref remainingIDs).Add(AFGuid.IDToSystemReferenceTypeID(id));
				else
				{
					if (!refType.IsDeleted)
						referenceTypes.Add(refType);
				}
			}

			// For any reference types we still haven't found, we know these are not in our cache currently
			// So, pull these directly
			if (!LazyCollection.IsNullOrEmpty(remainingIDs))
			{
				var unknownIDs = remainingIDs.ToArray();
				dcReferenceTypeHeader[] remainingHeaders;
				using (AFSerialProxy proxy = system.GetProxy())
					remainingHeaders = proxy.GetReferenceTypeHeaders(unknownIDs);
				if (remainingHeaders != null)
				{
					// Database used for classifying reference types (in case of database rename)
					// Use any specific database within batch first; otherwise fall back to default
					Guid currentDBID = system.DefaultDatabase?.ID ?? Guid.Empty;
					foreach (dcReferenceTypeHeader header in remainingHeaders)
					{
						if ((header?.DatabaseID ?? Guid.Empty) != Guid.Empty)
						{
							currentDBID = header.DatabaseID;
							break;
						}
					}

					AFDatabase currentDB = null;
					foreach (dcReferenceTypeHeader header in remainingHeaders)
					{
						if ((header?.ID ?? Guid.Empty) == Guid.Empty)
							continue;

						// Ensure the cache contains a validated header - this is important when there
						// exist simultaneous FindObject calls going on across multiple threads
						if (!remainingIDs.Remove(header.ID))
							continue;

						AFReferenceType refType = system.Manager.ReferenceTypes.FindObject(qDate, header.ID, true);
						if (refType == null)
						{
							// Create the new reference type handling database being new
							Guid newDBID = (header.DatabaseID != Guid.Empty) ? header.DatabaseID : currentDBID;
							if (!newDBID.Equals(currentDB?.ID ?? Guid.Empty))
							{
								currentDB = system.Databases[newDBID];
								if (qDate < AFTime.MaxValue && currentDB != null) // don't go to server again for AFTime.MaxValue
									currentDB = currentDB.FindDatabase(qDate, false);
							}
							// The header ID is changed to the database-specific form before
							// Create, so the cached object is keyed like the other lookups.
							header.ID = AFGuid.SystemReferenceTypeIDToID(currentDB, header.ID);
							refType = Create(currentDB, null, null, header);
						}

						if (!refType.IsDeleted)
							referenceTypes.Add(refType);
					}
				}
			}
			AFCache.SponsorCreated(referenceTypes);
			return referenceTypes;
		}


		/// <summary>
		/// Loads objects that have already been retrieved as a big chunk from the server.
		/// </summary>
		/// <param name="referenceTypes">Collection of reference types to be loaded.</param>
		[SuppressMessage("Microsoft.Usage", "CA1806:DoNotIgnoreMethodResults")] // Disables warning, since we don't care about any return value here
		public static void LoadReferenceTypes(IList<AFReferenceType> referenceTypes)
		{
			if (referenceTypes == null || referenceTypes.Count == 0)
				return;

			// The first item sets the system and query date for the whole batch; every other item
			// is checked against that system.
			AFReferenceType refType = referenceTypes[0];
			if (refType == null)
				throw new ArgumentNullException("referenceTypes[0]");

			if (refType.Database == null)
			{
				throw new ArgumentException(AFSupport.FormatString(
					Properties.Resources.ERR_MUST_ADD_TO_COLLECTION, refType.FriendlyName()), 
					"referenceTypes");
			}

			PISystem system = refType.PISystem;
			AFObject.CheckNullOrDeleted("system", system);
			AFTime queryDate = AFVersion.GetQueryDate(refType);

			// Dictionary is used to avoid redundant IDs
			var unknownIds = new Dictionary<Guid, AFReferenceType>(referenceTypes.Count);
			foreach (AFReferenceType item in referenceTypes)
			{
				if (item == null)
					continue;

				AFObject.VerifySystemParameter("referenceTypes", system, item, true);
				if (!item.IsLoaded)
					unknownIds[item.ID] = item;
			}

			if (unknownIds.Count > 0)
				LoadReferencedObjects(system, unknownIds.Keys, queryDate);
		}

		/// <summary>
		/// Loads the reference types.
		/// </summary>
		/// <param name="system">PISytem which contains these reference types.</param>
		/// <param name="ids">Identifiers.</param>
		/// <returns>Loaded reference type.</returns>
		public static AFNamedCollectionList<AFReferenceType> LoadReferenceTypes(PISystem system, Guid[] ids)
		{
			return LoadReferenceTypes(system, ids, AFTime.MaxValue);
		}

		/// <summary>
		/// Loads the reference types.
		/// </summary>
		/// <param name="system">PISytem which contains these reference types.</param>
		/// <param name="ids">Reference type IDs.</param>
		/// <param name="queryDate">The query date.</param>
		/// <returns>Loaded reference types.</returns>
		public static AFNamedCollectionList<AFReferenceType> LoadReferenceTypes(PISystem system,
			Guid[] ids, object queryDate)
		{
			AFObject.CheckNullOrDeleted("system", system);

			var referenceTypes = new AFNamedCollectionList<AFReferenceType>(AFIdentity.ReferenceType, system);
			if (ids == null || ids.Length == 0)
				return referenceTypes;

			// Tighten up the IDs down to just those that are unloaded, and sponsor the found objects
			var unknownIDs = new Dictionary<Guid, AFReferenceType>(ids.Length);
			AFTime qDate = AFTime.ResolveQueryDate(queryDate);
			foreach (var id in ids)
			{
				var referenceType = system.Manager.ReferenceTypes.FindObject(qDate, id, true);
				// Objects that are already loaded are returned straight away; unloaded or uncached
				// IDs are fetched in bulk and added to the same list.
				if (referenceType?.IsLoaded == true)
				{
					if (!referenceType.IsDeleted)
						referenceTypes.Add(referenceType);
				}
				else
					unknownIDs[id] = referenceType; // will be updated as needed
			}

			// Perform optimal load from the server for any unknown IDs
			if (unknownIDs.Count > 0)
				LoadReferencedObjects(system, unknownIDs.Keys, qDate, referenceTypes);
			AFCache.SponsorCreated(referenceTypes);
			return referenceTypes;
		}

		#region Properties

		/// <summary>
		/// Name
		/// </summary>
		public string Name
		{
			[DebuggerStepThrough]
			get
			{
				return MyName;
			}
			set
			{
				MyName = value;
			}
		}

		internal override string MyName
		{
			[DebuggerStepThrough]
			get
			{
				LoadHeader(false);
				return base.MyName;
			}
		}

		/// <summary>
		/// Returns the name of the child element referenced in the reference.
		/// </summary>
		public string ChildName
		{
			[DebuggerStepThrough]
			get
			{
				LoadHeader(true);
				return AFObject.NonNullString(_childName);
			}
			set
			{
				value = AFSupport.TrimString(value);

				if (String.IsNullOrEmpty(value))
					throw new ArgumentNullException(XML_CHILDNAME_COL);

				if (ChildName != value)
				{
					string msg;
					if (!ValidateName(value, out msg))
						throw new ArgumentException(msg, value);

					bool isEventEnabled = InitEventItems();
					try
					{
						AutoCheckOut();
						_childName = value;
					}
					finally
					{
						RaiseEventItems(isEventEnabled);
					}
				}
			}
		}

		/// <summary>
		/// Returns the name of the parent element referenced in the reference.
		/// </summary>
		public string ParentName
		{
			[DebuggerStepThrough]
			get
			{
				LoadHeader(true);
				return AFObject.NonNullString(_parentName);
			}
			set
			{
				value = AFSupport.TrimString(value);

				if (String.IsNullOrEmpty(value))
					throw new ArgumentNullException(XML_PARENTNAME_COL);

				if (ParentName != value)
				{
					string msg;
					if (!ValidateName(value, out msg))
						throw new ArgumentException(msg, value);

					bool isEventEnabled = InitEventItems();
					try
					{
						AutoCheckOut();
						_parentName = value;
					}
					finally
					{
						RaiseEventItems(isEventEnabled);
					}
				}
			}
		}

		/// <summary>
		/// Returns the database in which this reference type exists.
		/// </summary>
		public AFDatabase Database
		{
			[DebuggerStepThrough]
			get
			{
				return MyDatabase;
			}
		}

		/// <summary>
		/// Gets or sets the strength of the reference, and how the reference is considered when
		/// deleting an object.
		/// </summary>
		public AFReferenceStrength Strength
		{
			get
			{
				LoadHeader(true);
				return _strength;
			}
			set
			{
				if (Strength != value)
				{
					bool isEventEnabled = InitEventItems();
					try
					{
						AutoCheckOut();
						_strength = value;
					}
					finally
					{
						RaiseEventItems(isEventEnabled);
					}
				}
			}
		}

		/// <summary>
		/// Gets or sets the restriction on the parent element template, if any has been set.
		/// </summary>
		public AFElementTemplate AllowedParentElementTemplate
		{
			[DebuggerStepThrough]
			get
			{
				LoadHeader(true);
				return AFElementTemplate.GetTemplate(this, ref _allowedParentElementTemplateOrID);
			}
			set
			{
				if (AllowedParentElementTemplate != value)
				{
					// A new reference type that is in no database is added to the template's
					// database first, since a template restriction needs a database.
					if (value != null && IsNew && Database == null && value.Database != null)
					{
						// Associate with reference if necessary
						value.Database.AddNewObject(value.Database.ReferenceTypes, this);
					}

					if (Database == null)
					{
						throw new ArgumentException(AFSupport.FormatString(
							Properties.Resources.ERR_MUST_ADD_TO_COLLECTION, FriendlyName()),
							XML_ALLOWEDPARENTELEMENTTEMPLATE_COL);
					}

					// Checks that the template belongs to this object's database; null is allowed
					// and clears the restriction.
					VerifyDatabaseParameter(XML_ALLOWEDPARENTELEMENTTEMPLATE_COL, Database, value, true);

					bool isEventEnabled = InitEventItems();
					try
					{
						AutoCheckOut();

						if (value == null)
							_allowedParentElementTemplateOrID = null;
						else
							_allowedParentElementTemplateOrID = value;

						// The database's cached parent-child reference types are refreshed because
						// their allowed templates may have changed.
						Database.RefreshParentChildReferenceTypes();
					}
					finally
					{
						RaiseEventItems(isEventEnabled);
					}
				}
			}
		}

		/// <summary>
		/// Gets or sets the restriction on the child element template, if any has been set.
		/// </summary>
		public AFElementTemplate AllowedChildElementTemplate
		{
			[DebuggerStepThrough]
			get
			{
				LoadHeader(true);
				return AFElementTemplate.GetTemplate(this, ref _allowedChildElementTemplateOrID);
			}
			set
			{
				if (AllowedChildElementTemplate != value)
				{
					if (value != null && IsNew && Database == null && value.Database != null)
					{
						// Associate with reference if necessary
						value.Database.AddNewObject(value.Database.ReferenceTypes, this);
					}

					if (Database == null)
					{
						throw new ArgumentException(AFSupport.FormatString(
							Properties.Resources.ERR_MUST_ADD_TO_COLLECTION, FriendlyName()),
							XML_ALLOWEDCHILDELEMENTTEMPLATE_COL);
					}

					VerifyDatabaseParameter(XML_ALLOWEDCHILDELEMENTTEMPLATE_COL, Database, value, true);

					bool isEventEnabled = InitEventItems();
					try
					{
						AutoCheckOut();

						if (value == null)
							_allowedChildElementTemplateOrID = null;
						else
							_allowedChildElementTemplateOrID = value;
						Database.RefreshParentChildReferenceTypes();
					}
					finally
					{
						RaiseEventItems(isEventEnabled);
					}
				}
			}
		}

		/// <summary>
		/// Returns a string of Category names separated by the "|" character.
		/// </summary>
		public string CategoriesString
		{
			get
			{
				LoadHeader(true);
				// After a shallow or partial load, the cached server string is returned so that
				// categories are not loaded.
				if (!AFTransactable.IsLoaded) // e.g., if loaded via shallow load or partially loaded during creation
					return NonNullString(_categoriesString);
				return AFCategory.BuildCategoryString(Categories);
			}
		}

		/// <summary>
		/// The Categories for this reference type.
		/// </summary>
		public AFCategories Categories
		{
			[DebuggerStepThrough]
			get
			{
				Load();
				return _categories;
			}
		}

		internal Guid RawID { get; set; }

		/// <summary>
		/// Determines whether the AFObject parameter represents one of the standard system reference types.
		/// </summary>
		/// <param name="afObject">AFObject to evaluate.</param>
		/// <returns>
		/// <c>true</c> if represents one of the standard system reference types; otherwise <c>false</c>.
		/// </returns>
		internal static bool IsSystemReferenceType(AFObject afObject)
		{
			AFReferenceType referenceType = afObject as AFReferenceType;
			return referenceType != null && IsSystemID(referenceType.RawID);
		}

		private Guid AllowedParentElementTemplateID
		{
			get
			{
				object mat = _allowedParentElementTemplateOrID;
				// The backing field holds either a template ID that has not been resolved yet or
				// the resolved template; both give the same ID.
				if (mat is Guid)
					return (Guid)mat;
				return (mat as AFElementTemplate)?.ID ?? Guid.Empty;
			}
			set
			{
				// Guid.Empty clears the restriction; storing a raw ID leaves resolution to the
				// getter on first access.
				if (value == Guid.Empty)
				{
					_allowedParentElementTemplateOrID = null;
					return;
				}

				if (AllowedParentElementTemplateID != value)
					_allowedParentElementTemplateOrID = value;
			}
		}

		private Guid AllowedChildElementTemplateID
		{
			get
			{
				object mat = _allowedChildElementTemplateOrID;
				if (mat is Guid)
					return (Guid)mat;
				return (mat as AFElementTemplate)?.ID ?? Guid.Empty;
			}
			set
			{
				if (value == Guid.Empty)
				{
					_allowedChildElementTemplateOrID = null;
					return;
				}

				if (AllowedChildElementTemplateID != value)
					_allowedChildElementTemplateOrID = value;
			}
		}

		#endregion Properties

		#region NameValidation Functions

		/// <summary>
		/// Validate the name of this reference type.
		/// </summary>
		protected override void ValidateNameInParentCollection(string newName)
		{
			var refTypes = ParentCollection<AFReferenceTypes>();
			ValidateName<AFReferenceType>(refTypes, newName, "name");
		}

		/// <summary>
		/// Change the name of the item.
		/// This function is intended for internal use only.
		/// </summary>
		protected override void ChangeItemName(string oldName, string newName, bool force, bool inLoad)
		{
			// do not validate the new name... this is called internally from an update
			var refTypes = ParentCollection<AFReferenceTypes>();
			refTypes?.ChangeItemName(this, newName);
		}

		internal override bool AddToCollection(AFCollection parentCollection)
		{
			// Validate name only if necessary
			ExpandAndValidateName<AFReferenceType>(parentCollection, Name, true);

			return base.AddToCollection(parentCollection);
		}

		#endregion NameValidation Functions

		#region Helper Functions

		internal void CheckReferenceType(string objName, string paramName, AFIdentity identity,
			AFObject parent, AFElementTemplate childTemplate, bool allowWeakReference)
		{
			// Plural identities are mapped to their singular form for error messages only.
			var objID = (identity == AFIdentity.Elements) ? AFIdentity.Element :
						 (identity == AFIdentity.EventFrames) ? AFIdentity.EventFrame : identity;

			if (!allowWeakReference && this.Strength == AFReferenceStrength.Weak)
			{
				throw new ArgumentException(AFSupport.FormatString(
					Properties.Resources.ERR_CANNOT_ADD_WITH_WEAKREF, objName, this, objID), paramName);
			}

			// Objects added directly under a database need a Strong reference; Weak and
			// Composition are rejected there.
			if (parent is AFDatabase && this.Strength != AFReferenceStrength.Strong)
			{
				throw new ArgumentException(AFSupport.FormatString(
					Properties.Resources.ERR_MUST_ADD_WITH_STRONGREF, objName, this, objID), paramName);
			}

			// Event frames cannot take a Composition reference.
			if (parent is AFEventFrame && this.Strength == AFReferenceStrength.Composition)
			{
				throw new ArgumentException(AFSupport.FormatString(
					Properties.Resources.ERR_CANNOT_ADD_WITH_COMPOSITIONREF, objName, this, objID), paramName);
			}

			AFBaseElement baseElement = parent as AFBaseElement;
			if (baseElement != null && AllowedParentElementTemplate != null)
			{
				AFElementTemplate et = baseElement?.Template;
				// A parent with no template fails whenever a parent template restriction is set;
				// derived templates pass through IsTypeOf.
				if (!(et?.IsTypeOf(AllowedParentElementTemplate) == true))
				{
					throw new ArgumentException(AFSupport.FormatString(
						Properties.Resources.ERR_REFERENCE_TO_PARENT_NOT_ALLOWED, objName, baseElement, 
						FriendlyName(), identity, AllowedParentElementTemplate.FriendlyName()), paramName);
				}
			}

			if (AllowedChildElementTemplate != null)
			{
				// A null child template fails whenever a child restriction is set and is reported
				// as unknown.
				if (!(childTemplate?.IsTypeOf(AllowedChildElementTemplate) == true))
				{
					throw new ArgumentException(AFSupport.FormatString(
						Properties.Resources.ERR_REFERENCE_TO_CHILD_NOT_ALLOWED, objName, 
						childTemplate?.Name ?? Properties.Resources.MSG_UNKNOWN, FriendlyName(),
						identity, AllowedChildElementTemplate.FriendlyName()), paramName);
				}
			}
		}

		#endregion Helper Functions

		#region Export Functions

		internal override bool ExportBuildList(AFExportInfo exportInfo, bool includePeers, bool topLevelOnly)
		{
			if (base.ExportBuildList(exportInfo, includePeers, topLevelOnly))
			{
				// Referenced categories and templates are exported with the object only for
				// reference exports that do not cover a whole database, since a database export
				// already includes them.
				if (exportInfo.AllReferences && !exportInfo.DatabaseExport)
				{
					foreach (AFCategory category in Categories)
						category.ExportBuildList(exportInfo, false, true);

					if (AllowedParentElementTemplate != null)
						AllowedParentElementTemplate.ExportBuildList(exportInfo, false, true);

					if (AllowedChildElementTemplate != null)
						AllowedChildElementTemplate.ExportBuildList(exportInfo, false, true);
				}

				return true;
			}
			return false;
		}

		internal override void ExportCore(AFExportInfo exportInfo)
		{
			base.ExportCore(exportInfo);

			// Note: an empty string indicates no child name
			bool defaultValues = exportInfo.DefaultValues;
			// Empty names are written only when default values are requested.
			if (!String.IsNullOrEmpty(ChildName) || defaultValues)
				exportInfo.ExportStringValue(XML_CHILDNAME_COL, ChildName);

			if (!String.IsNullOrEmpty(ParentName) || defaultValues)
				exportInfo.ExportStringValue(XML_PARENTNAME_COL, ParentName);

			exportInfo.ExportStringValue(XML_STRENGTH_COL, Strength.ToString());

			if (AllowedParentElementTemplate != null)
				exportInfo.ExportStringValue(XML_ALLOWEDPARENTELEMENTTEMPLATE_COL, AllowedParentElementTemplate.Name);
			else if (defaultValues)
				exportInfo.ExportStringValue(XML_ALLOWEDPARENTELEMENTTEMPLATE_COL, String.Empty);

			if (AllowedChildElementTemplate != null)
				exportInfo.ExportStringValue(XML_ALLOWEDCHILDELEMENTTEMPLATE_COL, AllowedChildElementTemplate.Name);
			else if (defaultValues)
				exportInfo.ExportStringValue(XML_ALLOWEDCHILDELEMENTTEMPLATE_COL, String.Empty);

			if (exportInfo.UseCSV)
			{
				// Note: we want to export the *identity*, which is really based on whether or not the reference type
				// is system or inherent - not custom
				exportInfo.ExportStringValue(CSV_IDENTITY_COL, Identity.ToString());
				exportInfo.ExportStringValue(CSV_CATEGORIES_COL, CategoriesString);

				AFTime date = AFTransactable.ModifyDate;
				if (!date.IsEmpty)
				{
					exportInfo.WriteElementDateTime(CSV_MODIFYDATE_COL,
						  (DateTime)date,
						  PISystem?.ServerTimeZone);
				}

				date = AFTransactable.CreationDate;
				if (!date.IsEmpty)
				{
					exportInfo.WriteElementDateTime(CSV_CREATIONDATE_COL,
						  (DateTime)date,
						  PISystem?.ServerTimeZone);
				}
				exportInfo.ExportFinishCurrentLine(this);
			}
		}

		internal override void ExportChildren(AFExportInfo exportInfo)
		{
			if (exportInfo.UseXML)
			{
				base.ExportChildren(exportInfo);

				// make a copy of the categories - required for export of multi-threaded objects
				AFCategory[] categories = Categories.CopyToSortedArray();
				foreach (AFCategory category in categories)
					category.ExportReference(exportInfo);
			}
		}

		#endregion Export Functions

		#region Import Functions

		internal override void ImportNodeUpdate(AFImportInfo importInfo, string newName, IDictionary nodeValues)
		{
			try
			{
				// The name is applied first so that later error messages and deferred changes
				// refer to the imported name.
				Name = newName;

				string val = nodeValues[XML_CHILDNAME_COL] as string;
				if (val != null)
					ChildName = val;

				val = nodeValues[XML_PARENTNAME_COL] as string;
				if (val != null)
					ParentName = val;

				val = nodeValues[XML_STRENGTH_COL] as string;
				if (val != null)
				{
					try
					{
						// Strength is parsed case-insensitively; an unknown value is reported
						// through the progress event, which can stop the rest of this node.
						Strength = (AFReferenceStrength)Enum.Parse(typeof(AFReferenceStrength), val, true);
					}
					catch (ArgumentException argEx)
					{
						Exception ex = new ArgumentException(AFSupport.FormatString(
							Properties.Resources.ERR_IMPORT_STRENGTH_ENUM_NOT_RECOGNIZED,
							val, FriendlyName()), argEx);
						if (importInfo.RaiseProgressEvent(this, ex, true))
							return;
					}
				}

				val = nodeValues[XML_ALLOWEDPARENTELEMENTTEMPLATE_COL] as string;
				if (val != null)
				{
					// An empty value clears the restriction; a template that is not found yet is
					// deferred in XML, since it may be defined later in the file, but is reported
					// at once for CSV.
					AllowedParentElementTemplate = Database.ElementTemplates[val];
					if (AllowedParentElementTemplate == null && !String.IsNullOrEmpty(val))
					{
						string desc = AFSupport.FormatString(Properties.Resources.ERR_IMPORT_ALLOWED_PARENT_ELEMENT_TEMPLATE_NOT_FOUND,
							val, Name);
						if (importInfo.UseCSV)
						{
							Exception ex = new ArgumentException(desc);
							if (importInfo.RaiseProgressEvent(this, ex, true))
								return;
						}
						else
						{
							AFDeferredChange deferredChange =
								new AFDeferredChange(new object[] { this, desc, XML_ALLOWEDPARENTELEMENTTEMPLATE_COL, val },
								importInfo.ReaderCurrentLineNumber, importInfo.ReaderCurrentPosition);
							importInfo.AddDeferredChange(deferredChange);
						}
					}
				}

				val = nodeValues[XML_ALLOWEDCHILDELEMENTTEMPLATE_COL] as string;
				if (val != null)
				{
					AllowedChildElementTemplate = Database.ElementTemplates[val];
					if (AllowedChildElementTemplate == null && !String.IsNullOrEmpty(val))
					{
						string desc = AFSupport.FormatString(Properties.Resources.ERR_IMPORT_ALLOWED_CHILD_ELEMENT_TEMPLATE_NOT_FOUND,
							val, Name);
						if (importInfo.UseCSV)
						{
							Exception ex = new ArgumentException(desc);
							if (importInfo.RaiseProgressEvent(this, ex, true))
								return;
						}
						else
						{
							AFDeferredChange deferredChange =
								new AFDeferredChange(new object[] { this, desc, XML_ALLOWEDCHILDELEMENTTEMPLATE_COL, val },
								importInfo.ReaderCurrentLineNumber, importInfo.ReaderCurrentPosition);
							importInfo.AddDeferredChange(deferredChange);
						}
					}
				}

				if (importInfo.UseCSV)
				{
					val = nodeValues[CSV_CATEGORIES_COL] as string;
					if (val != null)
						Categories.ImportCategories(importInfo, val);
				}
			}
			catch (Exception ex)
			{
				if (AFImportInfo.IsCatchableException(ex))
				{
					if (importInfo.RaiseProgressEvent(this, ex, true))
						return;
				}
				else
					throw;
			}
		}

		internal override bool ImportDeferred(AFImportInfo importInfo, object[] deferredChange)
		{
			string name = deferredChange[2] as string;
			string defValue = deferredChange[3] as string;

			if (name == XML_ALLOWEDPARENTELEMENTTEMPLATE_COL)
			{
				AllowedParentElementTemplate = Database.ElementTemplates[defValue];
				// Returns false while the named template is still missing, so the deferred change
				// has not been applied.
				if (AllowedParentElementTemplate == null && !String.IsNullOrEmpty(defValue))
					return false;
				else
					return true;
			}
			else if (name == XML_ALLOWEDCHILDELEMENTTEMPLATE_COL)
			{
				AllowedChildElementTemplate = Database.ElementTemplates[defValue];
				if (AllowedChildElementTemplate == null && !String.IsNullOrEmpty(defValue))
					return false;
				else
					return true;
			}

			return false;
		}
		internal override AFObject ImportNodeAdd(AFImportInfo importInfo,
			AFIdentity identity, string childName, Guid childID, IDictionary nodeValues)
		{
			// In the case where we don't have an ID, generate one, as we need one for the reference type.
			if (childID == Guid.Empty)
				childID = NewGuid(this, identity);

			if (identity == AFIdentity.CategoryReferenceType)
				return ImportAddReference(importInfo, identity, childName, childID, null);
			else
				return null;
		}

		internal override AFObject ImportAddReference(AFImportInfo importInfo,
			AFIdentity identity, string refName, Guid refID, AFReferenceType refType)
		{
			try
			{
				if (identity == AFIdentity.CategoryReferenceType)
				{
					AFCategory category = MyDatabase.ReferenceTypeCategories.FindItemInCollection(refName, refID, false, false);
					// A missing category is created only if the import allows creating objects and
					// categories and the name is not empty.
					if (category == null && importInfo.AllowCreate && importInfo.CreateCategories && !String.IsNullOrEmpty(refName))
						category = MyDatabase.ReferenceTypeCategories.AddInternal(refID, refName);

					if (category != null)
						Categories.Add(category);

					return category;
				}
			}
			catch (Exception ex)
			{
				if (AFImportInfo.IsCatchableException(ex))
				{
					if (importInfo.RaiseProgressEvent(this, ex, true))
						return null;
				}
				else
					throw;
			}
			return null;
		}

		internal override void ImportRemove(AFImportInfo importInfo, AFObject afobject)
		{
			switch (afobject.Identity)
			{
				case AFIdentity.CategoryReferenceType:
					Categories.Remove(afobject as AFCategory);
					break;
				default:
					base.ImportRemove(importInfo, afobject);
					break;
			}
		}

		#endregion Import Functions

		#region CSV-Related Functions

		/// <summary>
		/// Gets the CSV columns for this object.
		/// </summary>
		internal static AFCsvColumns GetCsvColumns()
		{
			AFCsvColumns colInfo = GetStandardCsvColumns(true);

			if (colInfo == null)
				colInfo = new AFCsvColumns();

			// colInfo is never null at this point; the standard columns come first, followed by
			// the reference type's columns and then the security columns.
			if (colInfo != null)
			{
				colInfo.Add(new AFCsvColumn(false, null, XML_CHILDNAME_COL, Properties.Resources.CSVCOL_DESC_REFTYPE_CHILDNAME,
				  typeof(AFReferenceType), typeof(string)));
				colInfo.Add(new AFCsvColumn(false, null, XML_PARENTNAME_COL, Properties.Resources.CSVCOL_DESC_REFTYPE_PARENTNAME,
				  typeof(AFReferenceType), typeof(string)));
				colInfo.Add(new AFCsvColumn(false, null, XML_STRENGTH_COL, Properties.Resources.CSVCOL_DESC_REFTYPE_STRENGTH,
				  typeof(AFReferenceType), typeof(AFReferenceStrength)));
				colInfo.Add(new AFCsvColumn(false, null, XML_ALLOWEDPARENTELEMENTTEMPLATE_COL, Properties.Resources.CSVCOL_DESC_REFTYPE_ALLOWEDPARENTELEMENTTEMPLATE,
				  typeof(AFReferenceType), typeof(AFElementTemplate)));
				colInfo.Add(new AFCsvColumn(false, null, XML_ALLOWEDCHILDELEMENTTEMPLATE_COL, Properties.Resources.CSVCOL_DESC_REFTYPE_ALLOWEDCHILDELEMENTTEMPLATE,
				  typeof(AFReferenceType), typeof(AFElementTemplate)));
				colInfo.Add(new AFCsvColumn(false, null, CSV_CATEGORIES_COL, Properties.Resources.CSVCOL_DESC_CATEGORIES,
				  typeof(AFReferenceType), typeof(AFCategories)));
				colInfo.Add(new AFCsvColumn(false, null, CSV_CREATIONDATE_COL, Properties.Resources.CSVCOL_DESC_CREATIONDATE,
				  typeof(AFReferenceType), typeof(AFTime)));
				colInfo.Add(new AFCsvColumn(false, null, CSV_MODIFYDATE_COL, Properties.Resources.CSVCOL_DESC_MODIFYDATE,
				  typeof(AFReferenceType), typeof(AFTime)));

				AFCsvColumns optionalColumns = AF.AFSecurity.GetOptionalCsvColumns();
				if (optionalColumns != null)
					colInfo.AddRange(optionalColumns);

				colInfo.SetType(typeof(AFReferenceType));
			}

			return colInfo;
		}
		#endregion //CSV-Related Functions
	}
}
