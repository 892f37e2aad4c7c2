using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.Linq;
using System.Diagnostics.CodeAnalysis;
using System.Diagnostics.Contracts;

using OSIsoft.AF.Asset;
using AFSvc = OSIsoft.AF.Service;
using OSIsoft.AF.Support;

using OSIsoft.AF.Analysis;
using OSIsoft.AF.Modeling;
using OSIsoft.AF.EventFrame;
using OSIsoft.AF.Notification;
using OSIsoft.AF.Time;

using OSIsoft.AF.Data;

namespace OSIsoft.AF
{
	/// <summary>
	/// Represent a PI database. 
	/// </summary>	
	public sealed partial class AFDatabase : AFObject, IAFSecurable, IAFNamedObject, IAFObjectDescription, IAFChangedEvent, IComparable<AFDatabase>, IAFObjectContext
	{
		private AFDatabase(AFCollection parentCollection, Guid id, string name, AFTime queryDate, bool inLoad) : base(parentCollection, id)
		{
			this.StorageForName = AFName.Create<AFDatabase>(this, name, inLoad);			

			// The database is its own owning database, so code that reads MyDatabase on any object
			// reaches the same instance here.
			this.MyDatabase = this;
			_queryDate = queryDate;
			_state = StateManager.Add(id);			
			// Backdated by ten seconds, so any age check against this time sees the database as
			// already ten seconds stale and allows a refresh right after construction.
			_lastRemoteRefreshTime = DateTime.UtcNow.AddSeconds(-10 /*wait few seconds to refresh*/);

			_securable = new AFSecurable(this);

			_typeLookup = new AFDeferredTypeLookup(this);
			// Template ids are first looked up in this database's own collection. When that lookup
			// returns null, the search widens to the whole PI system at this database's query
			// date, so a versioned database resolves templates as of that same time.
			_templateLookup = new AFDeferredObjectLookup<AFElementTemplate>(
				(templateId) =>
				{
					AFElementTemplate t = this.ElementTemplates[templateId];
					return t ?? AFElementTemplate.FindElementTemplate(this.PISystem, templateId, this.QueryDate);
				}, 
				(obj) => obj?.Database == this);

			// Reference types resolve by id through the system-level lookup, and the in-load flag
			// is passed through so a lookup made during loading does not start another load.
			_referenceTypeLookup = new AFDeferredObjectLookupWithLoad<AFReferenceType>(
				(refTypeId, lookupInLoad) => AFReferenceType.GetReferenceTypeFromSystemID(this, refTypeId, lookupInLoad),
				(refType) => refType.RawID,
				(obj) => obj?.Database == this
			);
			// Constructing the object and setting its name must not count as a pending change, so
			// the dirty state is cleared last.
			ClearDirty();
		}

		private AFUpdateStamp _lastDatabaseUpdate = new AFUpdateStamp();

		#region Internal setting

		/// <summary>
		/// Gets the identity of the database object.
		/// </summary>
		/// <value>The identity of the storage.</value>
		internal override AFIdentity StorageForIdentity
		{
			get { return AFIdentity.Database; }
		}

		/// <summary>
		/// Gets or sets the name data.
		/// </summary>
		/// <value>The name of the storage.</value>
		internal sealed override AFName StorageForName { get; set; }

		/// <summary>
		/// Gets or sets the is deleted.
		/// </summary>
		/// <value>The is deleted.</value>
		internal override bool StorageForIsDeleted { get; set; }

        /// <summary>
        /// Gets or sets the security data with security right.
        /// </summary>
        /// <value>The current security rights result.</value>
        internal override AFBasicSecurityRights StorageForBasicSecurityRights
        {
            get;
            set;
        }

		internal static AFDatabase Create(AFCollection parentCollection, Guid id, string name, AFTime queryDate, bool inLoad)
		{
			AFDatabase rtn = new AFDatabase(parentCollection, id, name, queryDate, inLoad);
			// If the system's database manager already holds a database with this id, that cached
			// instance is returned and the new one is dropped. With no PI system, the new object
			// is returned unshared.
			AFDatabase cached = rtn.PISystem?.Manager.Databases.AddObjectOrUseExisting(rtn) ?? rtn;
			return cached;
		}

		internal static AFDatabase Create(AFCollection parentCollection, AFSvc.IdcObjectData data, AFSvc.IdcObjectHeader header)
		{
			// A database built from server data represents the latest version, so its query date
			// is AFTime.MaxValue.
			AFDatabase rtn = new AFDatabase(parentCollection, header.UniqueID, header.Name, AFTime.MaxValue/*latest version*/, true);
			// When AddObject returns an existing instance, that instance is returned unchanged and
			// the server header is not applied to it. The header is only applied when the new
			// object is the one kept.
			AFDatabase cached = rtn.PISystem?.Manager.Databases.AddObject(rtn, true, true);
			if (cached != null)
				return cached;

			rtn.UpdateHeader(data, header);
			return rtn;
		}

		#endregion

		internal override AFSecurity AFSecurity
		{
			get => _securable.Security;
		}

		internal override void LoadSecurity()
		{
			Load();
		}

		#region IAFSecurable members

		/// <summary>
		/// Gets the PI database security for this database.
		/// </summary>
		public AFSecurity Security
		{
			get
			{
				return _securable.GetSecurity(AFSecurityItem.Default);
			}
		}

		/// <summary>
		/// Gets or sets PI database security for the default security 
		/// item or for the named security item of this database.
		/// </summary>
		/// <param name="securityItem">The name of the security item.</param>
		/// <returns>Retrieved security for AFDatabase.</returns>
		[DebuggerStepThrough()]
		public AFSecurity GetSecurity(AFSecurityItem securityItem)
		{
			return _securable.GetSecurity(securityItem);
		}
		#endregion

		#region IComparable<AFDatabase> members

		/// <summary>
		/// Compares the current instance with another object of the same type.  
		/// </summary>
		/// <param name="other">An object to compare with this database object. </param>
		/// <returns>
		/// <para>A signed number specifying the relative values of this database and 
		/// <paramref name="other"/>.</para>
		/// <para>Return Value</para>
		/// <para>&lt;0: This database instance ordinal name less than the value of the other parameter.</para>
		/// <para>0: This database instance ordinal name equals the value of the other parameter.</para>
		/// <para>&gt;0: This database instance ordinal name greater than the value of the other parameter </para>
		/// </returns>
		int IComparable<AFDatabase>.CompareTo(AFDatabase other)
		{
			// A null database sorts before every other database.
			if (other == null) return 1;
			// Ordering uses the current culture and ignores case, so "Plant" and "plant" compare
			// equal.
			return string.Compare(this.Name, other.Name, StringComparison.CurrentCultureIgnoreCase);
		}

		#endregion

		#region Properties

		/// <summary>
		/// Gets or sets the name of the database.
		/// </summary>
		public string Name
		{
			[DebuggerStepThrough()]
			get { return MyName; }
			set { MyName = value; }
		}

		/// <summary>
		/// Gets or sets the description of the database.
		/// </summary>
		public string Description
		{
			[DebuggerStepThrough()]
			get { return NonNullString(_description); }
			set
			{
				// The comparison goes through the getter, which maps null to a non-null string, so
				// setting null on an empty description makes no change and raises no event.
				if (this.Description != value)
				{
					// The value is validated before the server call. The server is updated before
					// the local field, so a failed remote call leaves the local description and
					// change events untouched.
					ValidateDescription(value);
					RemoteSetDatabaseDescription(value);
					_description = value;
					AddChangedEvent(AFChangeAction.Change);
				}
			}
		}

		/// <summary>
		/// Gets a value indicating whether this database has pending (unsaved) changes. Read-only.
		/// </summary>
		public bool IsDirty
		{
			[DebuggerStepThrough()]
			get { return _state.IsDirty; }
		}

		/// <summary>
		/// Gets the modification time for the version of the AFDatabase object.
		/// </summary>
		/// <value>An AFTime struct containing the time when the AFDatabase was last modified.</value>
		public AFTime ModifyDate
		{
			[DebuggerStepThrough()]
			get
			{
				// The database is loaded only when it is not loaded and no modify date has been
				// recorded yet; a recorded date is returned without a server call.
				if (!IsLoaded && _lastModifyDate <= DateTime.MinValue)
					Load();
				return _lastModifyDate;
			}
		}

		#region QueryDate

		/// <summary>
		/// Gets the query date of the database. Read-only. 
		/// </summary>
		public AFTime QueryDate
		{
			[DebuggerStepThrough()]
			get { return _queryDate; }
		}

		/// <summary>
		/// Returns a new AFDatabase object that represents the version of this database at the query date.
		/// </summary>
		/// <param name="queryDate">The query date to apply.</param>
		/// <returns>AFDatabase at the designated query date/time.</returns>
		/// <exception cref="NotSupportedException">Thrown if the PI system does not support versioning.</exception>
		public AFDatabase ApplyQueryDate(Object queryDate)
		{
			// Versioning support is checked first, so an unsupported system throws before any
			// lookup for the query date is attempted.
			this.PISystem.CheckFeatureSupported(PISystemFeatures.Versioning, true);
			return this.FindDatabase(queryDate, true);
		}

		#endregion QueryDate

		#region ExtendedProperties

		/// <summary>
		/// Get the extended properties of the database object.
		/// </summary>
		public IDictionary<string, object> ExtendedProperties
		{
			[DebuggerStepThrough()]
			get
			{
				// The object is loaded before the dictionary is created, so the extended
				// properties are built over loaded data.
				Load();
				if (_extendedProperties == null)
				{
					// Double-checked creation under the shared _state lock ensures concurrent
					// callers all get the same dictionary instance.
					lock (_state)
					{
						if (_extendedProperties == null)
							_extendedProperties = new AFExtendedProperties(this);
					}
				}
				return _extendedProperties;
			}
		}

		#endregion ExtendedProperties

		#region Sub collections

		/// <summary>
		/// Gets the analysis templates collection contained in the database.
		/// </summary>
		/// <exception cref="ArgumentException">Thrown if the <see cref="QueryDate"/> 
		/// is not zero when the PI system does not support versioning.</exception>
		public AFAnalysisTemplates AnalysisTemplates
		{
			get
			{
				// This collection is held through a weak reference and can be reclaimed when
				// unused; a later call then builds a fresh collection. The second check under the
				// lock stops two threads from each creating one.
				AFAnalysisTemplates rtn = AFWeakReference<AFAnalysisTemplates>.GetTarget(_analysisTemplates, true);
				if (rtn == null)
				{
					lock (_state)
					{
						rtn = AFWeakReference<AFAnalysisTemplates>.GetTarget(_analysisTemplates, false);
						if (rtn == null)
						{
							// Analysis templates are the only sub-collection here created with
							// AllowDuplicateNames, so two templates in it can share a name.
							rtn = new AFAnalysisTemplates(AFCollectionType.AllowDuplicateNames | AFCollectionType.ServerCollection | AFCollectionType.AutoAddObjectManager, this);
							_analysisTemplates = new AFWeakReference<AFAnalysisTemplates>(rtn, true);
						}
					}
				}
				return rtn;
			}
		}

		/// <summary>
		/// Gets the AFTables that belong to this database.
		/// </summary>
		/// <exception cref="ArgumentException">Thrown if the query date of the element is not zero when the PI system does not support versioning.</exception>
		public AFTables Tables
		{
			get
			{
				AFTables rtn = AFWeakReference<AFTables>.GetTarget(_tables, true);
				if (rtn == null)
				{
					lock (_state)
					{
						rtn = AFWeakReference<AFTables>.GetTarget(_tables, false);
						if (rtn == null)
						{
							rtn = new AFTables(AFCollectionType.AutoAddObjectManagerServerCollection, this);
							_tables = new AFWeakReference<AFTables>(rtn, true);
						}
					}
				}
				return rtn;
			}
		}

		/// <summary>
		/// Gets the AFTableConnections that belong to this database.
		/// </summary>
		/// <exception cref="ArgumentException">Thrown if the query date of the element is not zero when the PI system does not support versioning.</exception>
		public AFTableConnections TableConnections
		{
			get
			{
				AFTableConnections rtn = AFWeakReference<AFTableConnections>.GetTarget(_tableConnections, true);
				if (rtn == null)
				{
					lock (_state)
					{
						rtn = AFWeakReference<AFTableConnections>.GetTarget(_tableConnections, false);
						if (rtn == null)
						{
							rtn = new AFTableConnections(AFCollectionType.AutoAddObjectManagerServerCollection, this);
							_tableConnections = new AFWeakReference<AFTableConnections>(rtn, true);
						}
					}
				}
				return rtn;
			}
		}

		/// <summary>
		/// Gets the collection of AFElementTemplate objects that belong to this database.
		/// </summary>
		public AFElementTemplates ElementTemplates
		{
			get
			{
				AFElementTemplates rtn = AFWeakReference<AFElementTemplates>.GetTarget(_elementTemplates, true);
				if (rtn == null)
				{
					lock (_state)
					{
						rtn = AFWeakReference<AFElementTemplates>.GetTarget(_elementTemplates, false);
						if (rtn == null)
						{
							rtn = new AFElementTemplates(AFCollectionType.AutoAddObjectManagerServerCollection, this);
							_elementTemplates = new AFWeakReference<AFElementTemplates>(rtn, true);
						}
					}
				}
				return rtn;
			}
		}

		/// <summary>
		/// Gets the collection of AFElement objects that belong to this database.
		/// </summary>
		public AFElements Elements
		{
			get
			{
				// Elements and the category and reference-type collections below are held
				// strongly. Once created they live as long as this database, unlike the weakly
				// held collections.
				if (_elements == null)
				{
					lock (_state)
					{
						if (_elements == null)
							_elements = new AFElements(AFCollectionType.ServerCollection | AFCollectionType.AutoAddObjectManager | AFCollectionType.PagedCollection, this);
					}
				}
				return _elements;
			}
		}

		/// <summary>
		/// Gets the collection of AFReferenceType objects that belong to this database.
		/// </summary>
		public AFReferenceTypes ReferenceTypes
		{
			get
			{
				if (_referenceTypes == null)
				{
					lock (_state)
					{
						if (_referenceTypes == null)
							_referenceTypes = new AFReferenceTypes(AFCollectionType.AutoAddObjectManagerServerCollection, this);
					}
				}
				return _referenceTypes;
			}
		}

		/// <summary>
		/// Gets the collection of categories that apply to reference types in this database.
		/// </summary>
		public AFCategories ReferenceTypeCategories
		{
			get
			{
				if (_referenceTypeCategories == null)
				{
					lock (_state)
					{
						if (_referenceTypeCategories == null)
							_referenceTypeCategories = new AFCategories(AFIdentity.CategoriesReferenceType, AFCollectionType.AutoAddObjectManagerServerCollection, this);
					}
				}
				return _referenceTypeCategories;
			}
		}

		/// <summary>
		/// Gets the collection of categories that apply to tables in this database.
		/// </summary>
		public AFCategories TableCategories
		{
			get
			{
				if (_tableCategories == null)
				{
					lock (_state)
					{
						if (_tableCategories == null)
							_tableCategories = new AFCategories(AFIdentity.CategoriesTable, AFCollectionType.AutoAddObjectManagerServerCollection, this);
					}
				}
				return _tableCategories;
			}
		}

		/// <summary>
		/// Gets the collection of categories that apply to elements in this database.
		/// </summary>
		public AFCategories ElementCategories
		{
			get
			{
				if (_elementCategories == null)
				{
					lock (_state)
					{
						if (_elementCategories == null)
							_elementCategories = new AFCategories(AFIdentity.CategoriesElement, AFCollectionType.AutoAddObjectManagerServerCollection, this);
					}
				}
				return _elementCategories;
			}
		}

		/// <summary>
		/// Gets the collection of categories that apply to attributes in this database.
		/// </summary>
		public AFCategories AttributeCategories
		{
			get
			{
				if (_attributeCategories == null)
				{
					lock (_state)
					{
						if (_attributeCategories == null)
							_attributeCategories = new AFCategories(AFIdentity.CategoriesAttribute, AFCollectionType.AutoAddObjectManagerServerCollection, this);
					}
				}
				return _attributeCategories;
			}
		}

		/// <summary>
		/// Gets the collection of categories that apply to analyses in this database.
		/// </summary>
		public AFCategories AnalysisCategories
		{
			get
			{
				if (_analysisCategories == null)
				{
					lock (_state)
					{
						if (_analysisCategories == null)
							_analysisCategories = new AFCategories(AFIdentity.CategoriesAnalysis, AFCollectionType.AutoAddObjectManagerServerCollection, this);
					}
				}
				return _analysisCategories;
			}
		}

		/// <summary>
		/// Gets the collection of categories that apply to notification rules in this database.
		/// </summary>
		public AFCategories NotificationRuleCategories
		{
			get
			{
				if (_notificationCategories == null)
				{
					lock (_state)
					{
						if (_notificationCategories == null)
							_notificationCategories = new AFCategories(AFIdentity.CategoriesNotificationRule, AFCollectionType.AutoAddObjectManagerServerCollection, this);
					}
				}
				return _notificationCategories;
			}
		}

		/// <summary>
		/// Gets the collection of enumeration sets in the database.
		/// </summary>
		public AFEnumerationSets EnumerationSets
		{
			get
			{
				AFEnumerationSets rtn = AFWeakReference<AFEnumerationSets>.GetTarget(_enumerationSets, true);
				if (rtn == null)
				{
					lock (_state)
					{
						rtn = AFWeakReference<AFEnumerationSets>.GetTarget(_enumerationSets, false);
						if (rtn == null)
						{
							rtn = new AFEnumerationSets(AFCollectionType.AutoAddObjectManagerServerCollection, this);
							_enumerationSets = new AFWeakReference<AFEnumerationSets>(rtn, true);
						}
					}
				}
				return rtn;
			}
		}
		#endregion Sub collections
		
		#endregion Properties

		#region DefaultPIServer

		/// <summary>
		/// Gets or sets the default PI Server name for the database 
		/// </summary>
		public string DefaultPIServerName
		{
			get
			{
				// The extended properties must be loaded before the default server name can be
				// read from them, because the field stays null until then.
				if (_extendedProperties == null) GetExtendedProperties(true);
				return OSIsoft.AF.PISystem.GetDefaultPIServerName(this.PISystem, _extendedProperties);
			}
			set
			{
				// The setter passes GetExtendedProperties as a delegate rather than its result, so
				// the properties are fetched only when the setter needs them.
				OSIsoft.AF.PISystem.SetDefaultPIServerName(this.PISystem, GetExtendedProperties, value);
			}
		}
		#endregion DefaultPIServer

		#region Save

		#region ApplyChanges

		/// <summary>
		/// Applies the objects previously checked out to this database. 
		/// The objects are checked out to the user calling this method.
		/// </summary>
		public void ApplyChanges()
		{
			this.ApplyChanges(AFCheckedOutMode.ObjectsCheckedOutToMe);
		}

		/// <summary>
		/// Applies the objects previously checked out to this database. 
		/// If mode is <see cref="AFCheckedOutMode.ObjectsCheckedOutToMe"/>,
		/// objects that have been checked out to other users will not be applied.
		/// If mode is ForceIgnoreCheckedOut, objects that have been checked out to other 
		/// users will be applied, and other check out information for the objects will be ignored.
		/// </summary>
		/// <param name="mode">Specifies which checked out objects will be applied.</param>
		/// <exception cref="System.ArgumentException">Thrown if the mode is ForceIncludeMyCheckedOut.</exception>
		public void ApplyChanges(AFCheckedOutMode mode)
		{
			// ForceIncludeMyCheckedOut is not valid when applying changes and is rejected before
			// any server work.
			if (mode == AFCheckedOutMode.ForceIncludeMyCheckedOut)
				throw new System.ArgumentException(AFSupport.FormatString(Properties.Resources.ERR_INVALID_MODE_FOR_APPLYCHANGES, new object[] { mode }), "mode");

			// Change events are collected during the apply and raised in the finally block, so
			// listeners are notified even when the apply throws part way through.
			var raiseEvents = InitEventItems();
			try
			{
				// The apply targets the primary server, and check-out information is loaded from
				// it before changes are processed.
				this.PISystem.SwitchToPrimary();
				LoadCheckOutInfo();

				var processed = ProcessDatabaseChanges(AFProcessChangesList.ProcessMode.ApplyChanges, mode);

				// The dirty state is cleared and check-out information updated only after
				// processing succeeds. An exception leaves the database marked dirty.
				ClearDirty();
				UpdateCheckOutInfo(AFDatabase.UpdateAction.ApplyChanges);

				// The database is refreshed from the server only when something was processed, so
				// an apply with nothing to do makes no refresh call.
				if (processed)
				{
					RefreshDatabase(false/*loadFromSDConfig*/, true/*forceRefresh*/, true/*includeLoaded*/);
				}
			}
			finally
			{
				RaiseEventItems(raiseEvents);
			}
		}

		#endregion

		#region CheckIn

		/// <summary>
		/// Checks in all the objects checked out by this user.
		/// </summary>
		public void CheckIn()
		{
			this.CheckIn(AFCheckedOutMode.ObjectsCheckedOutToMe);
		}

		#endregion

		#region Save helpers

		/// <summary>
		/// Sends element changes and deletes in batches of at most maxChangedItems each, pairing
		/// one change batch with one delete batch per call. For example, 2500 changes and 300
		/// deletes with a maximum of 1000 give three calls: 1000 and 300, then 1000 and null, then
		/// 500 and null. maxChangedItems must be at least 1, or the counts never fall.
		/// </summary>
		private void SaveElements(bool doCheckIn, int maxChangedItems, List<AFObject> appliedList, List<AFSvc.dcElement> changeList, List<AFSvc.dcObjectIdentity> deleteList)
		{
			// Returns without any server call when both lists are null. Empty lists pass this
			// check but make no call, because the loop never runs.
			if (changeList == null && deleteList == null)
				return;

			int changeIndex = 0;
			int deleteIndex = 0;
			int changesLeft = changeList?.Count ?? 0;
			int deletesLeft = deleteList?.Count ?? 0;
			while (changesLeft > 0 || deletesLeft > 0)
			{
				AFSvc.dcElement[] changes = null;
				AFSvc.dcObjectIdentity[] deletes = null;
				if (changesLeft > 0)
				{
					int size = Math.Min(changesLeft, maxChangedItems);
					changes = new AFSvc.dcElement[size];
					changeList.CopyTo(changeIndex, changes, 0, size);
					changeIndex += size;
					changesLeft -= size;
				}
				if (deletesLeft > 0)
				{
					int size = Math.Min(deletesLeft, maxChangedItems);
					deletes = new AFSvc.dcObjectIdentity[size];
					deleteList.CopyTo(deleteIndex, deletes, 0, size);
					deleteIndex += size;
					deletesLeft -= size;
				}

				if (doCheckIn)
				{
					AFElement.RemoteCheckInElement(this, changes, deletes);
					// On check-in, the applied list is updated per batch, so objects from batches
					// already sent stay recorded if a later batch fails.
					OSIsoft.AF.PISystem.UpdateAppliedList(this, false, appliedList, changes, deletes);
				}
				else
				{
					AFElement.RemoteApplyChangesElement(this, changes, deletes);
				}
			}
		}

		/// <summary>
		/// Sends all element template changes and deletes in a single call, without batching.
		/// </summary>
		private void SaveElementTemplates(bool doCheckIn, HashSet<Guid> processedItems, List<AFObject> appliedList, HashSet<Guid> elementsWithAutoCreatedAnalysesList, ref List<AFSvc.dcElementTemplate> changeList, ref List<AFSvc.dcObjectIdentity> deleteList)
		{
			if (changeList == null && deleteList == null)
				return;

			AFSvc.dcElementTemplate[] changes = changeList?.ToArray();
			AFSvc.dcObjectIdentity[] deletes = deleteList?.ToArray();
			if (doCheckIn)
			{
				Guid[] autoCreatedIds = null;
				// The ids of elements with auto-created analyses are copied into an array for the
				// check-in call. Without that set, null is passed.
				if (elementsWithAutoCreatedAnalysesList != null)
				{
					autoCreatedIds = new Guid[elementsWithAutoCreatedAnalysesList.Count];
					elementsWithAutoCreatedAnalysesList.CopyTo(autoCreatedIds);
				}
				AFElementTemplate.RemoteCheckInElementTemplate(this, processedItems, changes, deletes, autoCreatedIds);
				OSIsoft.AF.PISystem.UpdateAppliedList(this, false, appliedList, changes, deletes);
			}
			else
			{
				AFElementTemplate.RemoteApplyChangesElementTemplate(this, true, changes, deletes);
			}
			// The caller's lists are set to null after sending, so a later pass in the same save
			// sees nothing left and skips this type.
			changeList = null;
			deleteList = null;
		}

		/// <summary>
		/// Sends all enumeration set changes and deletes in one call and then nulls the caller's
		/// lists, as with element templates.
		/// </summary>
		private void SaveEnumerationSets(bool doCheckIn, List<AFObject> appliedList, ref List<AFSvc.dcEnumerationSet> changeList, ref List<AFSvc.dcObjectIdentity> deleteList)
		{
			if (changeList == null && deleteList == null)
				return;

			AFSvc.dcEnumerationSet[] changes = changeList?.ToArray();
			AFSvc.dcObjectIdentity[] deletes = deleteList?.ToArray();
			if (doCheckIn)
			{
				AFEnumerationSet.RemoteCheckInEnumerationSet(this, changes, deletes);
				OSIsoft.AF.PISystem.UpdateAppliedList(this, false, appliedList, changes, deletes);
			}
			else
			{
				AFEnumerationSet.RemoteApplyChangesEnumerationSet(this, changes, deletes);
			}
			changeList = null;
			deleteList = null;
		}

		/// <summary>
		/// Batches like SaveElements, but on check-in the applied list is updated once after all
		/// batches, using the complete change and delete lists.
		/// </summary>
		private void SaveEventFrames(bool doCheckIn, int maxChangedItems, List<AFObject> appliedList, List<AFSvc.dcEventFrame> changeList, List<AFSvc.dcObjectIdentity> deleteList)
		{
			if (changeList == null && deleteList == null)
				return;

			int changeIndex = 0;
			int deleteIndex = 0;
			int changesLeft = changeList?.Count ?? 0;
			int deletesLeft = deleteList?.Count ?? 0;
			while (changesLeft > 0 || deletesLeft > 0)
			{
				AFSvc.dcEventFrame[] changes = null;
				AFSvc.dcObjectIdentity[] deletes = null;
				if (changesLeft > 0)
				{
					int size = Math.Min(changesLeft, maxChangedItems);
					changes = new AFSvc.dcEventFrame[size];
					changeList.CopyTo(changeIndex, changes, 0, size);
					changeIndex += size;
					changesLeft -= size;
				}
				if (deletesLeft > 0)
				{
					int size = Math.Min(deletesLeft, maxChangedItems);
					deletes = new AFSvc.dcObjectIdentity[size];
					deleteList.CopyTo(deleteIndex, deletes, 0, size);
					deleteIndex += size;
					deletesLeft -= size;
				}

				if (doCheckIn)
				{
					AFEventFrame.RemoteCheckInEventFrame(this, changes, deletes);
				}
				else
				{
					// When applying without check-in, event frames the server reports as skipped
					// are removed from the applied list, so they are not treated as applied.
					IList<AFObject> skipped = AFEventFrame.RemoteApplyChangesEventFrame(this, changes, deletes);
					if (appliedList != null && skipped != null)
					{
						foreach (AFObject obj in skipped)
							appliedList.Remove(obj);
					}
				}
			}

			if (doCheckIn)
			{
				AFSvc.dcEventFrame[] allChanges = changeList?.ToArray();
				OSIsoft.AF.PISystem.UpdateAppliedList(this, false, appliedList, allChanges, deleteList);
			}
		}

		/// <summary>
		/// Does nothing for a null or empty list.
		/// </summary>
		private static void SaveAnnotations(List<AFAnnotation> annotatedObjects)
		{
			if (annotatedObjects?.Count > 0)
				AFAnnotation.Save(annotatedObjects);
		}

		/// <summary>
		/// Batches model changes and deletes like SaveElements, updating the applied list after
		/// each check-in batch.
		/// </summary>
		private void SaveModels(bool doCheckIn, int maxChangedItems, List<AFObject> appliedList, List<AFSvc.dcModel> changeList, List<AFSvc.dcObjectIdentity> deleteList)
		{
			if (changeList == null && deleteList == null)
				return;

			int changeIndex = 0;
			int deleteIndex = 0;
			int changesLeft = changeList?.Count ?? 0;
			int deletesLeft = deleteList?.Count ?? 0;
			while (changesLeft > 0 || deletesLeft > 0)
			{
				AFSvc.dcModel[] changes = null;
				AFSvc.dcObjectIdentity[] deletes = null;
				if (changesLeft > 0)
				{
					int size = Math.Min(changesLeft, maxChangedItems);
					changes = new AFSvc.dcModel[size];
					changeList.CopyTo(changeIndex, changes, 0, size);
					changeIndex += size;
					changesLeft -= size;
				}
				if (deletesLeft > 0)
				{
					int size = Math.Min(deletesLeft, maxChangedItems);
					deletes = new AFSvc.dcObjectIdentity[size];
					deleteList.CopyTo(deleteIndex, deletes, 0, size);
					deleteIndex += size;
					deletesLeft -= size;
				}

				if (doCheckIn)
				{
					AFModel.RemoteCheckInModel(this, changes, deletes);
					OSIsoft.AF.PISystem.UpdateAppliedList(this, false, appliedList, changes, deletes);
				}
				else
				{
					AFModel.RemoteApplyChangesModel(this, changes, deletes);
				}
			}
		}

		/// <summary>
		/// Batches notification changes and deletes like SaveElements.
		/// </summary>
		private void SaveNotifications(bool doCheckIn, int maxChangedItems, List<AFObject> appliedList, List<AFSvc.dcNotification> changeList, List<AFSvc.dcObjectIdentity> deleteList)
		{
			if (changeList == null && deleteList == null)
				return;

			int changeIndex = 0;
			int deleteIndex = 0;
			int changesLeft = changeList?.Count ?? 0;
			int deletesLeft = deleteList?.Count ?? 0;
			while (changesLeft > 0 || deletesLeft > 0)
			{
				AFSvc.dcNotification[] changes = null;
				AFSvc.dcObjectIdentity[] deletes = null;
				if (changesLeft > 0)
				{
					int size = Math.Min(changesLeft, maxChangedItems);
					changes = new AFSvc.dcNotification[size];
					changeList.CopyTo(changeIndex, changes, 0, size);
					changeIndex += size;
					changesLeft -= size;
				}
				if (deletesLeft > 0)
				{
					int size = Math.Min(deletesLeft, maxChangedItems);
					deletes = new AFSvc.dcObjectIdentity[size];
					deleteList.CopyTo(deleteIndex, deletes, 0, size);
					deleteIndex += size;
					deletesLeft -= size;
				}

				if (doCheckIn)
				{
					AFNotification.RemoteCheckInNotification(this, changes, deletes);
					OSIsoft.AF.PISystem.UpdateAppliedList(this, false, appliedList, changes, deletes);
				}
				else
				{
					AFNotification.RemoteApplyChangesNotification(this, changes, deletes);
				}
			}
		}

		/// <summary>
		/// Batches like SaveElements. A single remote call serves both check-in and apply, with the
		/// mode passed as doCheckIn.
		/// </summary>
		private void SaveNotificationRules(bool doCheckIn, int maxChangedItems, List<AFObject> appliedList, List<AFSvc.dcNotificationRule> changeList, List<AFSvc.dcObjectIdentity> deleteList)
		{
			if (changeList == null && deleteList == null)
				return;

			int changeIndex = 0;
			int deleteIndex = 0;
			int changesLeft = changeList?.Count ?? 0;
			int deletesLeft = deleteList?.Count ?? 0;
			while (changesLeft > 0 || deletesLeft > 0)
			{
				AFSvc.dcNotificationRule[] changes = null;
				AFSvc.dcObjectIdentity[] deletes = null;
				if (changesLeft > 0)
				{
					int size = Math.Min(changesLeft, maxChangedItems);
					changes = new AFSvc.dcNotificationRule[size];
					changeList.CopyTo(changeIndex, changes, 0, size);
					changeIndex += size;
					changesLeft -= size;
				}
				if (deletesLeft > 0)
				{
					int size = Math.Min(deletesLeft, maxChangedItems);
					deletes = new AFSvc.dcObjectIdentity[size];
					deleteList.CopyTo(deleteIndex, deletes, 0, size);
					deleteIndex += size;
					deletesLeft -= size;
				}

				AFNotificationRule.RemoteSaveNotificationRule(doCheckIn, this, changes, deletes);
				// Only check-in records the batch in the applied list.
				if (doCheckIn)
					OSIsoft.AF.PISystem.UpdateAppliedList(this, false, appliedList, changes, deletes);
			}
		}

		/// <summary>
		/// Sends every notification rule template in one call and then nulls the caller's lists.
		/// The ids of elements with auto-created objects are passed as an array, or null when the
		/// set is null.
		/// </summary>
		private void SaveNotificationRuleTemplates(bool doCheckIn, HashSet<Guid> processedItems, List<AFObject> appliedList, ref List<AFSvc.dcNotificationRuleTemplate> changeList, ref List<AFSvc.dcObjectIdentity> deleteList, HashSet<Guid> elementsWithAutoCreatedObjects)
		{
			if (changeList == null && deleteList == null)
				return;

			AFSvc.dcNotificationRuleTemplate[] changes = changeList?.ToArray();
			AFSvc.dcObjectIdentity[] deletes = deleteList?.ToArray();
			AFNotificationRuleTemplate.RemoteSaveNotificationRuleTemplate(doCheckIn, this, processedItems, changes, deletes, elementsWithAutoCreatedObjects?.ToArray());
			if (doCheckIn)
				OSIsoft.AF.PISystem.UpdateAppliedList(this, false, appliedList, changes, deletes);
			changeList = null;
			deleteList = null;
		}

		/// <summary>
		/// Sends all reference types in one call and then nulls the caller's lists. Unlike the
		/// other types, the applied list update passes true as its second argument.
		/// </summary>
		private void SaveReferenceTypes(bool doCheckIn, List<AFObject> appliedList, ref List<AFSvc.dcReferenceType> changeList, ref List<AFSvc.dcObjectIdentity> deleteList)
		{
			if (changeList == null && deleteList == null)
				return;

			AFSvc.dcReferenceType[] changes = changeList?.ToArray();
			AFSvc.dcObjectIdentity[] deletes = deleteList?.ToArray();
			if (doCheckIn)
			{
				AFReferenceType.RemoteCheckInReferenceType(this, changes, deletes);
				OSIsoft.AF.PISystem.UpdateAppliedList(this, true, appliedList, changes, deletes);
			}
			else
			{
				AFReferenceType.RemoteApplyChangesReferenceType(this, changes, deletes);
			}
			changeList = null;
			deleteList = null;
		}

		/// <summary>
		/// Sends all tables in one call and then nulls the caller's lists.
		/// </summary>
		private void SaveTables(bool doCheckIn, List<AFObject> appliedList, ref List<AFSvc.dcTable> changeList, ref List<AFSvc.dcObjectIdentity> deleteList)
		{
			if (changeList == null && deleteList == null)
				return;

			AFSvc.dcTable[] changes = changeList?.ToArray();
			AFSvc.dcObjectIdentity[] deletes = deleteList?.ToArray();
			if (doCheckIn)
			{
				AFTable.RemoteCheckInTable(this, changes, deletes);
				OSIsoft.AF.PISystem.UpdateAppliedList(this, false, appliedList, changes, deletes);
			}
			else
			{
				AFTable.RemoteApplyChangesTable(this, changes, deletes);
			}
			changeList = null;
			deleteList = null;
		}

		/// <summary>
		/// Sends all table connections in one call and then nulls the caller's lists.
		/// </summary>
		private void SaveTableConnections(bool doCheckIn, List<AFObject> appliedList, ref List<AFSvc.dcTableConnection> changeList, ref List<AFSvc.dcObjectIdentity> deleteList)
		{
			if (changeList == null && deleteList == null)
				return;

			AFSvc.dcTableConnection[] changes = changeList?.ToArray();
			AFSvc.dcObjectIdentity[] deletes = deleteList?.ToArray();
			if (doCheckIn)
			{
				AFTableConnection.RemoteCheckInTableConnection(this, changes, deletes);
				OSIsoft.AF.PISystem.UpdateAppliedList(this, false, appliedList, changes, deletes);
			}
			else
			{
				AFTableConnection.RemoteApplyChangesTableConnection(this, changes, deletes);
			}
			changeList = null;
			deleteList = null;
		}

		/// <summary>
		/// Batches transfer changes and deletes like SaveElements, updating the applied list after
		/// each check-in batch.
		/// </summary>
		private void SaveTransfers(bool doCheckIn, int maxChangedItems, List<AFObject> appliedList, List<AFSvc.dcTransfer> changeList, List<AFSvc.dcObjectIdentity> deleteList)
		{
			if (changeList == null && deleteList == null)
				return;

			int changeIndex = 0;
			int deleteIndex = 0;
			int changesLeft = changeList?.Count ?? 0;
			int deletesLeft = deleteList?.Count ?? 0;
			while (changesLeft > 0 || deletesLeft > 0)
			{
				AFSvc.dcTransfer[] changes = null;
				AFSvc.dcObjectIdentity[] deletes = null;
				if (changesLeft > 0)
				{
					int size = Math.Min(changesLeft, maxChangedItems);
					changes = new AFSvc.dcTransfer[size];
					changeList.CopyTo(changeIndex, changes, 0, size);
					changeIndex += size;
					changesLeft -= size;
				}
				if (deletesLeft > 0)
				{
					int size = Math.Min(deletesLeft, maxChangedItems);
					deletes = new AFSvc.dcObjectIdentity[size];
					deleteList.CopyTo(deleteIndex, deletes, 0, size);
					deleteIndex += size;
					deletesLeft -= size;
				}

				if (doCheckIn)
				{
					AFTransfer.RemoteCheckInTransfer(this, changes, deletes);
					OSIsoft.AF.PISystem.UpdateAppliedList(this, false, appliedList, changes, deletes);
				}
				else
				{
					AFTransfer.RemoteApplyChangesTransfer(this, changes, deletes);
				}
			}
		}

		#endregion

		#endregion
    }
}
