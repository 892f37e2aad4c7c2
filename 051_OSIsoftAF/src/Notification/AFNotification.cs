using OSIsoft.AF.Analysis;
using OSIsoft.AF.Asset;
using OSIsoft.AF.Diagnostics;
using OSIsoft.AF.Time;
using OSIsoft.AF.Search;
using System;
using System.Collections;
using System.Collections.Generic;
using System.ComponentModel;
using System.Linq;
using OSIsoft.AF.Support;
using Dc = OSIsoft.AF.Service;
using OSIsoft.AF.Service;

namespace OSIsoft.AF.Notification
{
	/// <summary>
	/// This class represents an AFNotification connection in the database
	/// </summary>
	[Serializable]
	public sealed class AFNotification : AFBaseElement, IAFTransactable, IAFChangedEvent, IAFSecurable, IComparable<AFNotification>, IAFTrace
	{
		private Guid _analysisID;
		private Guid _targetID;
		private AFIdentity _targetType;
		private AFPriority? _priority;
		private bool _updateStatus;
		private string _errorMessage;
		private TimeSpan? _resendInterval;
		private TimeSpan? _expirationPeriod;
		private TimeSpan? _nonrepetitionInterval;
		private bool? _changeOnly;
		private byte? _fallingBehindOption;
		private int? _minAcknowledgements;
		private Guid _primaryContactID;

		private AFTransactable _transactable;
		private AFSecurity _security;

		private AFAnalysis _analysis;
		private object _target;

		private AFStatus _status = AFStatus.Disabled;

		private AFNotificationContacts _notificationContacts;
		private AFNotificationContents _contents;

		private const string XML_PRIORITY_COL = "Priority";
		private const string XML_STATUS_COL = "Status";
		private const string XML_RESENDINTERVAL_COL = "ResendInterval";
		private const string XML_ERRORMESSAGE_COL = "ErrorMessage";
		private const string XML_EXPIRATIONPERIOD_COL = "ExpirationPeriod";
		private const string XML_NONREPETITIONINTERVAL_COL = "NonrepititionInterval";
		private const string XML_CHANGEONLY_COL = "ChangeOnly";
		private const string XML_FALLINGBEHINDOPTION_COL = "FallingBehindOption";
		private const string XML_MINACKNOWLEDGEMENTS_COL = "MinAcknowledgements";
		private const string XML_ANALYSIS_COL = "Analysis";

		/// <summary />
		internal override AFIdentity StorageForIdentity => AFIdentity.Notification;

		internal override bool StorageForIsDeleted { get; set; }

		internal override AFBasicSecurityRights StorageForBasicSecurityRights { get; set; }

		/// <summary>
		/// Creates a new instance of the AFNotification object. Creating an AFNotification will not persist the AFNotification to the AFDatabase automatically. To persist this AFNotification you should either use the <see cref="CheckIn" /> method
		/// or add it to another persisted object.
		/// </summary>
		[Browsable(false)]
		[Obsolete("This constructor has been replaced by 'AFNotification(AFDatabase)'.")]
		public AFNotification() : this("*")
		{
		}

		/// <summary>
		/// Creates a new instance of the AFNotification object. Creating an AFNotification will not persist the AFNotification to the AFDatabase automatically. To persist this AFNotification you should either use the <see cref="CheckIn" /> method
		/// or add it to another persisted object.
		/// </summary>
		/// <param name="name">The name</param>
		[Browsable(false)]
		[Obsolete("This constructor has been replaced by 'AFNotification(AFDatabase,string)'.")]
		public AFNotification(string name) : this(name, (AFNotificationTemplate)null, null) { }

		/// <summary>
		/// Creates a new instance of the AFNotification object. Creating an AFNotification will not persist the AFNotification to the AFDatabase automatically.
		/// To persist this AFNotification you should either use the <see cref="CheckIn" /> method or add it to another persisted object.
		/// </summary>
		/// <param name="name">The name. If null or empty, a unique name based on the template will be generated.</param>
		/// <param name="template">The template (optional)</param>
		[Browsable(false)]
		[Obsolete("This constructor has been replaced by 'AFNotification(string,AFNotificationTemplate,AFBaseElement)'.")]
		public AFNotification(string name, AFElementTemplate template)
			: this(name, template as AFNotificationTemplate, null)
		{
			// The template is checked only after the chained constructor has already cached the
			// object, so the object is removed from the cache before throwing.
			if (template != null && (template.InstanceType != typeof(AFNotification)))
			{
				RemoveCachedObject();
				throw new ArgumentException(OSIsoft.AF.Properties.Resources.ERR_INVALID_TEMPLATE_INSTANCETYPE.FormatString(template.FriendlyName(), typeof(AFNotification), template.InstanceType), nameof(template));
			}
		}

		/// <summary>
		/// Creates a new instance of the AFNotification object. Creating an AFNotification will not persist the AFNotification to the AFDatabase automatically.
		/// To persist this AFNotification you should either use the <see cref="CheckIn" /> method or add it to another persisted object.
		/// </summary>
		/// <param name="name">The name. If null or empty, a unique name based on the target and template will be generated.</param>
		/// <param name="template">The template (optional)</param>
		/// <param name="target">The target element (optional)</param>
		[Browsable(false)]
		[Obsolete("This constructor has been replaced by 'AFNotification(AFDatabase,string,AFNotificationTemplate,AFBaseElement)'.")]
		public AFNotification(string name, AFNotificationTemplate template, AFBaseElement target)
			: this((AFDatabase)null, NewGuid(template, AFIdentity.Notification), name, template, target, false)
		{
		}

		/// <summary>
		/// Creates a new instance of the AFNotification object. Creating an AFNotification will not persist the AFNotification to the AFDatabase automatically. To persist this AFNotification you should either use the <see cref="CheckIn" /> method
		/// or add it to another persisted object.
		/// </summary>
		/// <param name="database">The database</param>
		/// <remarks>Available in version 3.4.0</remarks>
		public AFNotification(AFDatabase database) : this(database, "*") { }

		/// <summary>
		/// Initializes a new instance of the AFNotification class.
		/// </summary>
		/// <param name="database">The database</param>
		/// <param name="name">The name</param>
		/// <remarks>Available in version 3.4.0</remarks>
		public AFNotification(AFDatabase database, string name) : this(database, name, null, null) { }

		/// <summary>
		/// Initializes a new instance of the AFNotification class.
		/// </summary>
		/// <param name="database">The database</param>
		/// <param name="name">The name. If null or empty, a unique name based on the target and template will be generated.</param>
		/// <param name="template">The template (optional)</param>
		/// <param name="target">The target element (optional)</param>
		/// <remarks>Available in version 3.4.0</remarks>
		public AFNotification(AFDatabase database, string name, AFNotificationTemplate template, AFBaseElement target)
			: this(GetAFDatabase("database", database), NewGuid(database, AFIdentity.Notification), name, template, target, false)
		{
		}

		/// <summary>
		/// The loading path only builds the object. Creating a new object sets up the transactable
		/// and security, registers the notification in the system cache, builds sub-collections,
		/// and raises SubObjectAdd on the database.
		/// </summary>
		internal AFNotification(AFDatabase database, Guid id, string name, AFElementTemplate template, AFBaseElement target, bool inLoad)
			: base(database, id, name.TrimString(), template, inLoad)
		{
			if (!inLoad)
			{
				try
				{
					Initialize(template, null, null, target, false);
					PISystem?.Manager.Notifications.AddObject(this, true);

					Finalize(template, null, null, null, target, false, true);
				}
				catch
				{
					RemoveCachedObject();
					throw;
				}

				database?.AddSubObjectChangedEvent(AFChangeAction.SubObjectAdd, this.Identity, this.ID, (target != null) ? target.ID : database.ID);
			}
		}

		internal AFNotification(AFCollection parentCollection, Guid id, string name, bool inLoad)
			: base(parentCollection, id, name, AFTime.MaxValue, inLoad)
		{
		}

		internal AFNotification(IdcBaseElementHeader header)
			: base(header)
		{
		}

		internal override void Initialize(AFElementTemplate template, IdcBaseElement data, AFVersion version, AFBaseElement target, bool inLoad)
		{
			// The transactable is created before base initialization because later calls go
			// through it. When data is passed, the object is treated as existing on the server.
			_transactable = new AFTransactable(this, inLoad, data != null);
			_security = new AFSecurity(this);

			base.Initialize(template, data, version, target, inLoad);
		}

		internal override void Finalize(AFElementTemplate template, AFObject parent, IdcBaseElement data, AFVersion version, AFBaseElement target, bool inLoad, bool expandName)
		{
			base.Finalize(template, parent, data, version, target, inLoad, expandName);

			CreateSubCollections();
		}

		private void CreateSubCollections()
		{
			if (_notificationContacts == null)
			{
				_notificationContacts = new AFNotificationContacts(AFCollectionType.SubCollection, this);
			}
			if (_contents == null)
			{
				_contents = new AFNotificationContents(AFCollectionType.SubCollection, this);
			}
		}

		/// <summary />
		public event EventHandler<AFChangedEventArgs> Changed
		{
			[System.Diagnostics.DebuggerStepThrough]
			add
			{
				_transactable.Changed += value;

				if (AFETWTrace.IsEventsEnabled)
				{
					_transactable.WriteAddChangedEventHandler(value);
				}
			}
			[System.Diagnostics.DebuggerStepThrough]
			remove
			{
				_transactable.Changed -= value;

				if (AFETWTrace.IsEventsEnabled)
				{
					_transactable.WriteRemoveChangedEventHandler(value);
				}
			}
		}

		internal override AFTransactable AFTransactable => _transactable;

		#region IAFTransactable Members
		bool IAFTransactable.IsSystemDefined => _transactable.IsSystemDefined;

		/// <summary>
		/// Flag indicating whether the notification is new (has not been saved to the server yet)
		/// </summary>
		public bool IsNew => _transactable.IsNew;

		/// <summary>
		/// Flag indicating whether the notification has unsaved changes. Will be true when the object IsNew.
		/// </summary>
		public bool IsDirty => _transactable.IsDirty;

		AFTime IAFTransactable.CreationDate => _transactable.CreationDate;

		AFTime IAFTransactable.ModifyDate => _transactable.ModifyDate;

		int IAFTransactable.RevisionNumber => _transactable.RevisionNumber;

		/// <summary>
		/// Check-Out info for the object, if it is checked out.  Returns null if the object is not checked out.
		/// </summary>
		public AFCheckOutInfo CheckOutInfo => _transactable.CheckOutInfo;

		/// <summary>
		/// Checks in the object and persists the changes to the PI AF Server. 
		/// Only the user that has checked out the object can Check-In.
		/// </summary>
		[System.Diagnostics.DebuggerStepThrough]
		public void CheckIn()
		{
			_transactable.CheckIn();
		}

		/// <summary>
		/// Checks out the object and persists the checked out status to the PI AF Server.
		/// </summary>
		/// <returns>false if the object is already checked out by another user. Throws an exception if another error occurs.</returns>
		[System.Diagnostics.DebuggerStepThrough]
		public bool CheckOut()
		{
			return _transactable.CheckOut();
		}

		/// <summary>
		/// Undoes the check-out of the object.
		/// </summary>
		/// <param name="force">if used, may have an effect on the object and its children.</param>
		[System.Diagnostics.DebuggerStepThrough]
		public void UndoCheckOut(bool force)
		{
			_transactable.UndoCheckOut(force, null);
		}

		/// <summary>
		/// Applies the changes made to the notification and persists them to the PI AF Server in a single transaction.
		/// </summary>
		/// <exception cref="OSIsoft.AF.AFException">
		/// Error accessing server
		/// </exception>
		[System.Diagnostics.DebuggerStepThrough]
		public void ApplyChanges()
		{
			_transactable.ApplyChanges();
		}

		/// <summary>
		/// Refreshes the notification, replacing any changes you have made with the server's version.
		/// </summary>
		///  <exception cref="OSIsoft.AF.AFException">
		/// Error accessing server
		/// </exception>
		[System.Diagnostics.DebuggerStepThrough]
		public void Refresh()
		{
			_transactable.Refresh(false, false);
		}

		internal override void AfterCheckIn(bool updateCheckedOutItems, DateTime modifyDate)
		{
			base.AfterCheckIn(updateCheckedOutItems, modifyDate);

			// The pending status push is cleared after check-in, undo or refresh, since the server
			// state is now authoritative.
			_updateStatus = false;

			if (_analysis != null && _analysis.IsDeleted)
			{
				_analysis = null;
			}
		}
		
		internal override void AfterUndoCheckOut(bool databaseLevel, bool updateCheckedOutItems, bool force, object context)
		{
			base.AfterUndoCheckOut(databaseLevel, updateCheckedOutItems, force, context);

			_updateStatus = false;

			// The analysis is resolved from the cache if needed, so that undoing the checkout also
			// undoes the analysis checkout it was paired with.
			if (_analysis == null)
			{
				_analysis = GetAnalysis(false, true);
			}
			if (_analysis?.CheckOutInfo != null)
			{
				_analysis.UndoCheckOut(force);
			}
		}
		
		internal override void AfterRefresh(bool wasUpdated)
		{
			base.AfterRefresh(wasUpdated);

			_updateStatus = false;

			if (_analysis == null)
			{
				_analysis = GetAnalysis(false, true);
			}
			if (_analysis != null)
			{
				_analysis.Refresh();
			}
		}

		/// <summary>
		/// Flag indicating whether the object is loaded on the client
		/// </summary>
		internal bool IsLoaded => _transactable?.IsLoaded ?? false;

		#endregion

		/// <summary>
		/// A new, unsaved notification is removed from the database's global collection only if
		/// that collection is already loaded. Otherwise the base removal is used, so the whole
		/// collection is never loaded just for this.
		/// </summary>
		internal override void DeleteNewObject(AFCollectionMode mode)
		{
			// Remove from global collection; this avoids needing to load the entire collection.
			if (Database != null && Database.IsNotificationsLoaded)
			{
				DeleteNewObject(Database.Notifications, mode); 
			}
			else
			{
				base.DeleteNewObject(mode);
			}
		}
		
		#region Load/Transactable Wrappers

		[System.Diagnostics.DebuggerStepThrough]
		protected override bool LoadHeader(bool checkDeleted)
		{
			return _transactable?.LoadHeader(checkDeleted) ?? false;
		}

		[System.Diagnostics.DebuggerStepThrough]
		protected override bool Load()
		{
			return _transactable?.Load() ?? false;
		}

		internal override void ReloadParents(bool removeReference, object context)
		{
			ReloadParents(Database);
		}

		/// <summary>
		/// Marks the loaded database collection as stale so the next access reloads it.
		/// </summary>
		internal static void ReloadParents(AFDatabase database)
		{
			if (database?.IsNotificationsLoaded == true)
			{
				database.Notifications.ResetLastCollUpdate();
			}
		}
		#endregion

		#region Security

		internal override AFSecurity AFSecurity => _security;

		internal override void LoadSecurity()
		{
			LoadHeader(true);
		}

		/// <summary>
		/// Gets the security settings for the AFNotification.
		/// </summary>
		/// <remarks>Security settings are automatically loaded from the server</remarks>
		public AFSecurity Security
		{
			[System.Diagnostics.DebuggerStepThrough]
			get
			{
				LoadHeader(true);
				return _security;
			}
		}

		/// <summary>
		/// Gets the security settings for the AFNotification.
		/// </summary>
		/// <param name="securityItem">The secuity item</param>
		/// <returns>The security settings</returns>
		/// <remarks>Security settings are automatically loaded from the server</remarks>
		[System.Diagnostics.DebuggerStepThrough]
		public AFSecurity GetSecurity(AFSecurityItem securityItem)
		{
			// Only object-level security is held here, so any other security item returns null.
			if (securityItem != AFSecurityItem.Object)
			{
				return null;
			}
			return Security;
		}

		#endregion


		#region IComparable<AFNotification> Members

		/// <summary>
		/// Compares by name, ignoring case and using the current culture. A null notification sorts
		/// first.
		/// </summary>
		int IComparable<AFNotification>.CompareTo(AFNotification other)
		{
			if (other == null)
			{
				return 1;
			}
			return String.Compare(Name, other.Name, StringComparison.CurrentCultureIgnoreCase);
		}

		#endregion

		#region IAFTrace Members

		/// <summary />
		public void TraceEvent(AFTraceSwitchLevel level, string message)
		{
			AFTrace.TraceEvent(this, level, message);
		}

		/// <summary />
		public void TraceEvent(AFTraceSwitchLevel level, string format, params object[] args)
		{
			AFTrace.TraceEvent(this, level, format, args);
		}

		/// <summary />
		public void TraceEvent(AFTraceSwitchLevel level, string message, int durationInMilliseconds)
		{
			AFTrace.TraceEvent(this, level, message, durationInMilliseconds);
		}

		/// <summary />
		public void TraceError(string format, params object[] args)
		{
			TraceEvent(AFTraceSwitchLevel.Error, format, args);
		}

		/// <summary />
		public void TraceWarning(string format, params object[] args)
		{
			TraceEvent(AFTraceSwitchLevel.Warning, format, args);
		}

		/// <summary />
		public void TraceInformation(string format, params object[] args)
		{
			TraceEvent(AFTraceSwitchLevel.Information, format, args);
		}

		/// <summary />
		public void TraceSummary(string format, params object[] args)
		{
			TraceEvent(AFTraceSwitchLevel.Summary, format, args);
		}

		/// <summary />
		public void TraceDetail(string format, params object[] args)
		{
			TraceEvent(AFTraceSwitchLevel.Detail, format, args);
		}

		/// <summary />
		public void TraceData(string format, params object[] args)
		{
			TraceEvent(AFTraceSwitchLevel.Data, format, args);
		}

		/// <summary />
		public bool IsTraced(AFTraceSwitchLevel level)
		{
			return AFTrace.IsTraced(level, this);
		}

		#endregion

		#region Static Methods to find notifications
		/// <summary>
		/// Returns the AFNotification object by server and ID
		/// </summary>
		/// <param name="system">server</param>
		/// <param name="id">The ID</param>
		/// <returns>AFNotification object</returns>
		public static AFNotification FindNotification(PISystem system, Guid id)
		{
			return FindNotification(system, id, AFTime.MaxValue);
		}

		/// <summary>
		/// Returns the AFNotification object by server and ID
		/// </summary>
		/// <param name="system">server</param>
		/// <param name="id">The ID</param>
		/// <param name="queryDate">The query date</param>
		/// <returns>AFNotification object</returns>
		public static AFNotification FindNotification(PISystem system, Guid id, object queryDate)
		{
			AFObject.CheckNullOrDeleted("system", system);

			AFTime qt = AFTime.ResolveQueryDate(queryDate);
			// The cache is checked first. On a miss, the full notification is fetched without
			// checkout, and deleted results are returned as null.
			AFNotification notification = system.Manager.Notifications.FindObject(qt, id, true);
			if (notification == null)
			{
				dcNotification data;
				using (AFSerialProxy proxy = system.GetProxy(false))
				{
					bool alreadyCheckedOut;
					data = proxy.GetNotification(id, null, false, out alreadyCheckedOut);
				}
				if (data != null)
				{
					notification = Create<AFNotification>(system, null, null, data, data.Header, qt, null);
					AFCache.SponsorCreated(notification);
				}
			}
			return (notification != null && !notification.IsDeleted) ? notification : null;
		}

		/// <summary>
		/// Searches for notifications based on certain conditions. This function can be used
		/// to do searches on text-field like Name and Description
		/// </summary>
		/// <param name="database">AF database</param>
		/// <param name="query">Text to search for</param>
		/// <param name="field">Scope for searching the text <see cref="AFSearchField"/></param>
		/// <param name="sortField">AFNotification field to sort on </param>
		/// <param name="sortOrder">Sort order</param>
		/// <param name="maxCount">Max number of records to retrieve </param>
		/// <returns>notification collection</returns>
		public static AFNamedCollectionList<AFNotification> FindNotifications(AFDatabase database, string query, AFSearchField field,
			AFSortField sortField, AFSortOrder sortOrder, int maxCount)
		{
			// Total count is not requested, which saves the server from computing it. The out
			// value is discarded.
			return FindNotificationsImpl(database, query, field, sortField, sortOrder, 0, maxCount, false, out _);
		}

		/// <summary>
		/// Searches for notifications based on certain conditions. This function can be used
		/// to do searches on text-field like Name and Description
		/// </summary>
		/// <param name="database">AF database</param>
		/// <param name="query">Text to search for</param>
		/// <param name="field">Scope for searching the text <see cref="AFSearchField"/></param>
		/// <param name="sortField">AFNotification field to sort on; not used when query text is given </param>
		/// <param name="sortOrder">Sort order</param>
		/// <param name="startIndex">Starting index</param>
		/// <param name="maxCount">Max number of records to retrieve </param>
		/// <param name="totalCount">Total number of records (can be higher than maxCount)</param>
		/// <returns>notification collection</returns>
		public static AFNamedCollectionList<AFNotification> FindNotifications(AFDatabase database, string query, AFSearchField field,
			AFSortField sortField, AFSortOrder sortOrder, int startIndex, int maxCount, out int totalCount)
		{
			return FindNotificationsImpl(database, query, field, sortField, sortOrder, startIndex, maxCount, true, out totalCount);
		}

		static AFNamedCollectionList<AFNotification> FindNotificationsImpl(AFDatabase database, string query,
			AFSearchField field, AFSortField sortField, AFSortOrder sortOrder, int startIndex, int maxCount, bool returnTotalCount, out int totalCount)
		{
			AFObject.CheckNullOrDeleted("database", database);
			// maxCount must be positive. A value of 0 or less throws rather than returning an
			// empty list.
			if (maxCount <= 0)
			{
				throw new ArgumentOutOfRangeException("maxCount", maxCount, OSIsoft.AF.Properties.Resources.ERR_MUST_BE_GREATER_THAN_ZERO);
			}

			Dc.dcNotificationHeader[] headers;
			using (AFSerialProxy proxy = database.GetProxy(false))
			{
				headers = proxy.FindNotifications(database, query, field, startIndex, sortField, sortOrder, maxCount, returnTotalCount, out totalCount);
			}
			return new AFNamedCollectionList<AFNotification>(AFIdentity.Notification, AFCollectionType.Invalid, database, headers);
		}

		/// <summary>
		/// Finds notifications in the specified AFDatabase.
		/// </summary>
		/// <param name="database">The database to search</param>
		/// <param name="nameFilter">The name filter (optional)</param>
		/// <param name="elemCategory">The element category (optional)</param>
		/// <param name="elemTemplate">The element template (optional)</param>
		/// <param name="sortField">The sort field</param>
		/// <param name="sortOrder">The sort order</param>
		/// <param name="maxCount">The maximum count</param>
		/// <returns>A list of notifications matching the query</returns>
		public static AFNamedCollectionList<AFNotification> FindNotifications(AFDatabase database, string nameFilter, AFCategory elemCategory, AFElementTemplate elemTemplate,
			AFSortField sortField, AFSortOrder sortOrder, int maxCount)
		{
			AFObject.CheckNullOrDeleted("database", database);
			if (maxCount <= 0)
			{
				throw new ArgumentOutOfRangeException("maxCount", maxCount, OSIsoft.AF.Properties.Resources.ERR_MUST_BE_GREATER_THAN_ZERO);
			}

			AFObject.VerifyDatabaseParameter("elemCategory", database, elemCategory);
			AFObject.VerifyDatabaseParameter("elemTemplate", database, elemTemplate);
			// Element templates are loaded ahead of time, presumably so that templates referenced
			// by the returned headers resolve from the cache.
			database.ElementTemplates.LoadIfNeeded();

			Dc.dcNotificationHeader[] headers;
			using (AFSerialProxy proxy = database.GetProxy(false))
			{
				headers = proxy.AdvancedFindNotifications(database, nameFilter, (elemCategory != null) ? elemCategory.ID : Guid.Empty, (elemTemplate != null) ? elemTemplate.ID : Guid.Empty, sortField, sortOrder, maxCount);
			}
			return new AFNamedCollectionList<AFNotification>(AFIdentity.Notification, AFCollectionType.Invalid, database, headers);
		}

		/// <summary>
		/// Finds notifications in the specified AFDatabase.
		/// </summary>
		/// <param name="database">The database to search</param>
		/// <param name="nameFilter">The name filter (optional)</param>
		/// <param name="descriptionFilter">The description filter (optional)</param>
		/// <param name="elemCategory">The element category (optional)</param>
		/// <param name="elemTemplate">The element template (optional)</param>
		/// <param name="target">The target element for the notification (optional)</param>
		/// <param name="contact">The target contact for the notification (optional)</param>
		/// <param name="status">An analysis status to filter by (optional)</param>
		/// <param name="sortField">The sort field</param>
		/// <param name="sortOrder">The sort order</param>
		/// <param name="maxCount">The maximum count</param>
		/// <returns>A list of notifications matching the query</returns>
		public static AFNamedCollectionList<AFNotification> FindNotifications(AFDatabase database, string nameFilter, string descriptionFilter, AFCategory elemCategory, AFElementTemplate elemTemplate, AFElement target, AFContact contact,
			AFStatus status, AFSortField sortField, AFSortOrder sortOrder, int maxCount)
		{
			return FindNotifications(database, nameFilter, descriptionFilter, elemCategory, elemTemplate, target, contact, status, sortField, sortOrder, 0, maxCount);
		}

		/// <summary>
		/// Finds notifications in the specified AFDatabase.
		/// </summary>
		/// <param name="database">The database to search</param>
		/// <param name="nameFilter">The name filter (optional)</param>
		/// <param name="descriptionFilter">The description filter (optional)</param>
		/// <param name="elemCategory">The element category (optional)</param>
		/// <param name="elemTemplate">The element template (optional)</param>
		/// <param name="target">The target element for the notification (optional)</param>
		/// <param name="contact">The target contact for the notification (optional)</param>
		/// <param name="status">An analysis status to filter by (optional)</param>
		/// <param name="sortField">The sort field</param>
		/// <param name="sortOrder">The sort order</param>
		/// <param name="startIndex">The starting index</param>
		/// <param name="maxCount">The maximum count</param>
		/// <returns>A list of notifications matching the query</returns>
		public static AFNamedCollectionList<AFNotification> FindNotifications(AFDatabase database, string nameFilter, string descriptionFilter, AFCategory elemCategory, AFElementTemplate elemTemplate, AFElement target, AFContact contact,
			AFStatus status, AFSortField sortField, AFSortOrder sortOrder, int startIndex, int maxCount)
		{
			AFObject.CheckNullOrDeleted("database", database);
			if (maxCount <= 0)
			{
				throw new ArgumentOutOfRangeException("maxCount", maxCount, OSIsoft.AF.Properties.Resources.ERR_MUST_BE_GREATER_THAN_ZERO);
			}

			AFObject.VerifyDatabaseParameter("elemCategory", database, elemCategory);
			AFObject.VerifyDatabaseParameter("elemTemplate", database, elemTemplate);
			AFObject.VerifyDatabaseParameter("target", database, target);
			AFObject.VerifySystemParameter("contact", database.PISystem, contact);

			database.ElementTemplates.LoadIfNeeded();

			Dc.dcNotificationHeader[] headers;
			using (AFSerialProxy proxy = database.GetProxy(false))
			{
				headers = proxy.AdvancedFindNotifications2(database, nameFilter, descriptionFilter, (target != null) ? target.ID : Guid.Empty,
					(contact != null) ? contact.ID : Guid.Empty, (elemCategory != null) ? elemCategory.ID : Guid.Empty, (elemTemplate != null) ? elemTemplate.ID : Guid.Empty, status, startIndex, sortField, sortOrder, maxCount);
			}
			return new AFNamedCollectionList<AFNotification>(AFIdentity.Notification, AFCollectionType.Invalid, database, headers);
		}

		/// <summary>
		/// Finds notifications with the specified IDs
		/// </summary>
		/// <param name="system">An AFSystem containing the notifications</param>
		/// <param name="ids">List of AFNotification IDs</param>
		/// <param name="queryDate">The query date</param>
		/// <returns>A list of AF notifications</returns>
		public static AFNamedCollectionList<AFNotification> FindNotifications(PISystem system, Guid[] ids, object queryDate = null)
		{
			AFObject.CheckNullOrDeleted("system", system);

			AFNamedCollectionList<AFNotification> notifications = new AFNamedCollectionList<AFNotification>(AFIdentity.Notification, system);
			if (ids == null || ids.Length == 0)
			{
				return notifications;
			}

			AFTime qt = AFTime.ResolveQueryDate(queryDate);
			// IDs not found in the cache are collected into a set, so duplicates are requested
			// only once and missing IDs are fetched in one call.
			HashSet<Guid> idsToLoad = null;
			foreach (Guid id in ids)
			{
				AFNotification notification = system.Manager.Notifications.FindObject(qt, id, true);
				if (notification == null)
				{
					LazyCollection.Get(ref idsToLoad).Add(id);
				}
				else if (!notification.IsDeleted)
				{
					notifications.Add(notification);
				}
			}

			if (!LazyCollection.IsNullOrEmpty(idsToLoad))
			{
				Guid[] loadIds = idsToLoad.ToArray();
				Dc.dcNotificationHeader[] data;
				using (AFSerialProxy proxy = system.GetProxy(false))
				{
					data = proxy.GetNotificationHeaders(loadIds);
				}
				if (data != null)
				{
					foreach (Dc.dcNotificationHeader header in data)
					{
						// Remove also ensures that each header is added only once, even when the
						// server repeats an ID. IDs that are not returned are silently left out.
						if (header != null && header.ID != Guid.Empty && idsToLoad.Remove(header.ID))
						{
							AFNotification notification = system.Manager.Notifications.FindObject(qt, header.ID, true);
							if (notification == null)
							{
								notification = Create<AFNotification>(system, null, null, null, header, qt);
							}
							notifications.Add(notification);
						}
					}
				}
			}

			AFCache.SponsorCreated(notifications);
			return notifications;
		}

		/// <summary>
		/// Finds notifications for the specified AFElement
		/// </summary>
		/// <param name="target">element owning the notifications</param>
		/// <param name="sortField">Parameter used to sort notifications</param>
		/// <param name="sortOrder">Order in which to sort</param>
		/// <param name="maxCount">Max number of notifications retrieved </param>
		/// <returns>A list of AF notifications</returns>
		/// <remarks>Notifications can be obtained either from the database <seealso cref="AFDatabase.Notifications"/>
		/// or from the element hosting the notification <seealso cref="AFElement.GetNotifications"/>. However being
		/// part of the database's collections does not mean the element has the notification available.</remarks>
		public static AFNamedCollectionList<AFNotification> FindNotificationsByElement(AFElement target, AFSortField sortField, AFSortOrder sortOrder, int maxCount)
		{
			AFObject.CheckNullOrDeleted("target", target);
			if (maxCount <= 0)
			{
				throw new ArgumentOutOfRangeException("maxCount", maxCount, OSIsoft.AF.Properties.Resources.ERR_MUST_BE_GREATER_THAN_ZERO);
			}

			if (target.Database != null)
			{
				target.Database.ElementTemplates.LoadIfNeeded();
			}

			Dc.dcNotificationHeader[] headers;
			using (AFSerialProxy proxy = target.GetProxy(false))
			{
				headers = proxy.FindNotificationsByElement(target, sortField, sortOrder, maxCount);
			}
			return new AFNamedCollectionList<AFNotification>(AFIdentity.Notification, AFCollectionType.Invalid, target, headers);
		}

		/// <summary>
		/// Finds notifications for the specified AFContact
		/// </summary>
		/// <param name="target">contact</param>
		/// <param name="sortField">Parameter used to sort notifications</param>
		/// <param name="sortOrder">Order in which to sort</param>
		/// <param name="maxCount">Max number of notifications retrieved </param>
		/// <returns>A list of AF notifications</returns>
		public static AFNamedCollectionList<AFNotification> FindNotificationsByContact(AFContact target, AFSortField sortField, AFSortOrder sortOrder, int maxCount)
		{
			AFObject.CheckNullOrDeleted("target", target);
			if (maxCount <= 0)
			{
				throw new ArgumentOutOfRangeException("maxCount", maxCount, OSIsoft.AF.Properties.Resources.ERR_MUST_BE_GREATER_THAN_ZERO);
			}

			Dc.dcNotificationHeader[] headers;
			using (AFSerialProxy proxy = target.GetProxy(false))
			{
				headers = proxy.FindNotificationsByContact(target, sortField, sortOrder, maxCount);
			}
			return new AFNamedCollectionList<AFNotification>(AFIdentity.Notification, AFCollectionType.Invalid, target, headers);
		}

		/// <summary>
		/// Finds notifications for the specified AFNotificationContactTemplate
		/// </summary>
		/// <param name="target">notification contact template</param>
		/// <param name="sortField">Parameter used to sort notifications</param>
		/// <param name="sortOrder">Order in which to sort</param>
		/// <param name="maxCount">Max number of notifications retrieved </param>
		/// <returns>A list of AF notifications</returns>
		public static AFNamedCollectionList<AFNotification> FindNotificationsByContactTemplate(AFNotificationContactTemplate target, AFSortField sortField, AFSortOrder sortOrder, int maxCount)
		{
			AFObject.CheckNullOrDeleted("target", target);
			if (maxCount <= 0)
			{
				throw new ArgumentOutOfRangeException("maxCount", maxCount, OSIsoft.AF.Properties.Resources.ERR_MUST_BE_GREATER_THAN_ZERO);
			}

			Dc.dcNotificationHeader[] headers;
			using (AFSerialProxy proxy = target.GetProxy(false))
			{
				headers = proxy.FindNotificationsByContact(target, sortField, sortOrder, maxCount);
			}
			return new AFNamedCollectionList<AFNotification>(AFIdentity.Notification, AFCollectionType.Invalid, target, headers);
		}

		/// <summary>
		/// Loads all the specified notifications
		/// </summary>
		/// <param name="notifications">The notifications to load</param>
		/// <param name="loadAnalyses">Determines whether to load analyses for notifications</param>
		public static void LoadNotifications(IList<AFNotification> notifications, bool loadAnalyses)
		{
			if (notifications == null || notifications.Count == 0)
			{
				return;
			}

			// The first entry decides the PISystem and the query date for the whole list. It must
			// be non-null and in a database, and every other entry must belong to the same system.
			AFNotification notification0 = notifications[0];
			if (notification0 == null)
			{
				throw new ArgumentNullException("notifications[0]");
			}
			if (notification0.Database == null)
			{
				throw new ArgumentException(OSIsoft.AF.Properties.Resources.ERR_MUST_ADD_TO_COLLECTION.FormatString(notification0.FriendlyName()), nameof(notifications));
			}
			PISystem system = notification0.PISystem;
			AFObject.CheckNullOrDeleted("system", system);
			AFTime default_time = AFVersion.GetQueryDate(notification0);

			// Make a list of IDs to load
			Dictionary<Guid, AFNotification> idList = new Dictionary<Guid, AFNotification>(notifications.Count);
			foreach (AFNotification notification in notifications)
			{
				if (notification != null)
				{
					AFObject.VerifySystemParameter("notifications", system, notification);

					if (!notification.IsLoaded)
					{
						idList[notification.ID] = notification;
					}
				}
			}

			if (idList.Count > 0)
			{
				LoadReferencedObjects(system, idList.Keys, default_time, loadAnalyses, null, null, false);
			}
		}

		/// <summary>
		/// Loads the notifications with the specified IDs
		/// </summary>
		/// <param name="system">An AFSystem containing the notifications</param>
		/// <param name="ids">List of AFNotification IDs</param>
		/// <param name="queryDate">Query date</param>
		/// <returns>A list of AF notifications</returns>
		public static AFNamedCollectionList<AFNotification> LoadNotifications(PISystem system, Guid[] ids, object queryDate)
		{
			AFObject.CheckNullOrDeleted("system", system);

			AFNamedCollectionList<AFNotification> notifications = new AFNamedCollectionList<AFNotification>(AFIdentity.Notification, system);
			if (ids == null || ids.Length == 0)
			{
				return notifications;
			}

			Dictionary<Guid, AFNotification> idsToLoad = new Dictionary<Guid, AFNotification>(ids.Length);
			AFTime default_time = AFTime.ResolveQueryDate(queryDate);
			foreach (Guid id in ids)
			{
				AFNotification notification = system.Manager.Notifications.FindObject(default_time, id, true);
				// Cached but unloaded notifications are reloaded here. Loaded ones are added
				// directly unless deleted.
				if (notification?.IsLoaded != true)
				{
					idsToLoad[id] = notification;
				}
				else if (!notification.IsDeleted)
				{
					notifications.Add(notification);
				}
			}

			if (idsToLoad.Count > 0)
			{
				LoadReferencedObjects(system, idsToLoad.Keys, default_time, true, null, notifications, false);
			}

			AFCache.SponsorCreated(notifications);
			return notifications;
		}

		/// <summary>
		/// Returns the AFNotification targets of the notifications
		/// </summary>
		/// <param name="notifications">The notifications whose targets are loaded</param>
		/// <param name="fullLoad">True -- this method loads all the target attributes
		/// @False -- only the headers are retrieved. </param>
		/// <returns>The target of the AF notifications (AFElement)</returns>
		public static IList<object> LoadTargets(IList<AFNotification> notifications, bool fullLoad)
		{
			if (notifications == null || notifications.Count == 0)
			{
				return new List<object>();
			}

			AFNotification notification0 = notifications[0];
			if (notification0 == null)
			{
				throw new ArgumentNullException("notifications[0]");
			}
			if (notification0.Database == null)
			{
				throw new ArgumentException(OSIsoft.AF.Properties.Resources.ERR_MUST_ADD_TO_COLLECTION.FormatString(notification0.FriendlyName()), nameof(notifications));
			}
			PISystem system = notification0.PISystem;
			AFObject.CheckNullOrDeleted("system", system);
			AFTime default_time = AFVersion.GetQueryDate(notification0);

			List<object> targets = new List<object>(notifications.Count);
			// Make a list of IDs to load
			Dictionary<Guid, DBNull> idList = new Dictionary<Guid, DBNull>(notifications.Count);

			foreach (AFNotification notification in notifications)
			{
				if (notification != null && !notification.IsDeleted)
				{
					AFObject.VerifySystemParameter("notifications", system, notification);

					// Element and model targets are loaded in bulk. Any other target type is
					// loaded one at a time.
					AFIdentity targetType = notification._targetType;
					if (targetType == AFIdentity.Element || targetType == AFIdentity.Model)
					{
						idList[notification._targetID] = DBNull.Value;
					}
					else
					{
						targets.Add(notification.LoadTarget(fullLoad, true));
					}
				}
			}

			if (idList.Count > 0)
			{
				AFNamedCollectionList<AFElement> elems = null;
				if (fullLoad)
				{
					Guid[] ids = new Guid[idList.Count];
					idList.Keys.CopyTo(ids, 0);
					elems = AFElement.LoadElements(system, ids, default_time);
					foreach (AFElement el in elems)
					{
						targets.Add(el);
					}
				}
				else
				{
					Guid[] ids = new Guid[idList.Count];
					idList.Keys.CopyTo(ids, 0);
					var el = AFElement.RemoteLoadElementHeaders(system, ids, default_time);
					targets.AddRange(el);
					elems = new AFNamedCollectionList<AFElement>(AFIdentity.Element);
					foreach (var e in el)
					{
						elems.Add(e);
					}
				}

				// The parents of element targets are loaded in bulk, up to 25 levels, before each
				// notification resolves its target from the now-warm cache.
				AFElement.LoadParents(elems, 25, false);

				foreach (AFNotification notification in notifications)
				{
					if (notification != null && !notification.IsDeleted)
					{
						notification.LoadTarget(fullLoad, true);
					}
				}
			}


			AFCache.SponsorCreated(targets);
			return targets;
		}
		#endregion


		#region Static Status methods

		/// <summary>
		/// Gets the status individually for each of the notifications
		/// </summary>
		/// <param name="notifications">notifications list whose status is being initialized</param>
		public static void GetStatus(IList<AFNotification> notifications)
		{
			// Refreshes cached status for many notifications in one call. New and deleted
			// notifications are skipped, because the server has no status for them.
			if (notifications == null || notifications.Count == 0)
			{
				return;
			}

			AFNotification notification0 = notifications[0];
			if (notification0 == null)
			{
				throw new ArgumentNullException("notifications[0]");
			}
			if (notification0.Database == null)
			{
				throw new ArgumentException(OSIsoft.AF.Properties.Resources.ERR_MUST_ADD_TO_COLLECTION.FormatString(notification0.FriendlyName()), nameof(notifications));
			}
			PISystem system = notification0.PISystem;
			AFObject.CheckNullOrDeleted("system", system);

			bool inEvent = system.EventQueue.InitEventItems();
			try
			{
				List<Guid> ids = new List<Guid>(notifications.Count);
				foreach (AFNotification notification in notifications)
				{
					if (notification != null)
					{
						AFObject.VerifySystemParameter("notifications", system, notification);

						if (!notification.IsNew && !notification.IsDeleted)
						{
							ids.Add(notification.ID);
						}
					}
				}

				byte[] statuses;
				using (AFSerialProxy proxy = notification0.GetProxy(false))
				{
					statuses = proxy.GetStatuses(AFIdentity.Notification, ids.ToArray());
				}

				if (statuses != null)
				{
					// Statuses come back in the same order as the IDs that were sent, so the same
					// filter is reapplied while walking the list. A short reply stops the update
					// early, though events are still raised in the finally block.
					int si = 0;
					foreach (AFNotification notification in notifications)
					{
						if (notification != null && !notification.IsNew && !notification.IsDeleted)
						{
							if (si >= statuses.Length)
							{
								return;
							}

							AFStatus status = (AFStatus)statuses[si++];
							if (notification._status != status)
							{
								notification._status = status;
								notification.AddValueChangedEvent();
							}
						}
					}
				}
			}
			finally
			{
				system.EventQueue.RaiseEventItems(inEvent);
			}
		}

		/// <summary>
		/// Sets the status (enabled, disabled, paused) for a collection of notifications.
		/// Some analysis records may have been mapped with the same notification and hence their statuses would change accordingly.
		/// </summary>
		/// <param name="notifications">notifications list whose status is being set</param>
		/// <param name="status">Status of the notifications defined in the list <see cref="AFStatus"/></param>
		/// <param name="errorMessage">Error message (128 character limit)</param>
		public static void SetStatus(IList<AFNotification> notifications, AFStatus status, string errorMessage)
		{
			// Applies one status to many notifications with the fewest server calls, batching them
			// per PISystem. The event queue for each system is opened and raised around its own
			// batch.
			if (notifications == null || notifications.Count == 0)
			{
				return;
			}
			bool hasErrorMessage = errorMessage != null;
			if (hasErrorMessage && (errorMessage.Length > 128))
			{
				errorMessage = errorMessage.Substring(0, 128);
			}

			PISystem system = null;
			bool inEvent = false;

			try
			{
				List<dcObjectIdentity> ids = new List<dcObjectIdentity>(notifications.Count);
				foreach (AFNotification notification in notifications)
				{
					if (notification != null && notification.PISystem != null)
					{
						AFObject.CheckNullOrDeleted("notifications", notification);

						if (system == null)
						{
							system = notification.PISystem;
							inEvent = system.EventQueue.InitEventItems();
						}
						else if (system != notification.PISystem)
						{
							if (ids.Count > 0)
							{
								using (AFSerialProxy proxy = system.GetProxy(false))
								{
									proxy.SetStatuses(ids.ToArray(), status, errorMessage);
								}
								ids.Clear();
							}
							system.EventQueue.RaiseEventItems(inEvent);

							system = notification.PISystem;
							inEvent = system.EventQueue.InitEventItems();
						}

						// Only notifications whose status or message actually change are sent. New
						// ones are changed only locally.
						if (notification._status != status || (hasErrorMessage && AFObject.NonNullString(notification._errorMessage) != errorMessage))
						{
							// add reference
							if (!notification.IsNew)
							{
								notification.CheckWritePermission();
								ids.Add(new dcObjectIdentity(notification));
							}
							notification.AddValueChangedEvent();
						}
					}
				}

				if (system != null && ids.Count > 0)
				{
					using (AFSerialProxy proxy = system.GetProxy(false))
					{
						proxy.SetStatuses(ids.ToArray(), status, errorMessage);
					}
				}

				// Local status is set on every non-null notification after the server calls
				// succeed, including unchanged and new ones. If a server call throws, no local
				// state is changed.
				foreach (AFNotification notification in notifications)
				{
					if (notification != null)
					{
						notification._status = status;
						if (hasErrorMessage)
						{
							notification._errorMessage = errorMessage;
						}
					}
				}
			}
			finally
			{
				if (system != null)
				{
					system.EventQueue.RaiseEventItems(inEvent);
				}
			}
		}
		#endregion

		#region Properties

		/// <summary>
		/// Analysis of the notification
		/// </summary>
		public AFAnalysis Analysis
		{
			[System.Diagnostics.DebuggerStepThrough]
			get
			{
				return GetAnalysis();
			}
			// Assigning an analysis moves ownership. The previous analysis is deleted, the target
			// is reset, and the new analysis is bound to this notification and given a copy of
			// this notification's security. An analysis already owned by another notification is
			// rejected.
			set
			{
				if (Analysis != value)
				{
					VerifyDatabaseParameter(XML_ANALYSIS_COL, Database, value);

					bool inEvent = this.InitEventItems();
					try
					{
						if (value != null && value.Notification != null)
						{
							// Re-assigning an analysis that already belongs to this notification
							// does nothing, rather than deleting and rebinding it.
							if (Equals(value.Notification))
							{
								return;
							}

							throw new InvalidOperationException(OSIsoft.AF.Properties.Resources.ERR_ALREADY_ASSIGNED.FormatString(value.FriendlyName(), value.Notification.FriendlyName()));
						}

						AutoCheckOut(false);
						if (value != null)
						{
							value.AutoCheckOut(false, false);

							// A new notification with no database is added to the analysis's
							// database first. Binding the analysis before that would cause the
							// notification element to be loaded.
							if (IsNew && Database == null && value.Database != null)
							{
								// Must be added to the database before the analysis to avoid loading notification element.
								value.Database.AddNewObject(null, this);
							}
						}
						if (_analysis != null)
						{
							_analysis.Delete();
						}

						// The target is cleared whenever the analysis changes. The target is not
						// derived here from the new analysis.
						SetTarget(null, Guid.Empty, AFIdentity.Unknown);

						if (value == null)
						{
							_analysisID = Guid.Empty;
						}
						else
						{
							_analysisID = value.ID;
							value.Notification = this;
							if (value.Target is AFElement element)
							{
								element.HasNotifications = true;
							}
							value.SetDirty(null, true, true);

							// Sync security with notification
							value.AFSecurity.CopySecurity(AFSecurity);
							_analysis = value;
						}
					}
					finally
					{
						this.RaiseEventItems(inEvent);
					}
				}
			}
		}

		/// <summary>
		/// The target of the notification (AFElement)
		/// </summary>
		public object Target
		{
			[System.Diagnostics.DebuggerStepThrough]
			get
			{
				return GetTarget(false);
			}
		}

		/// <summary>
		/// Priority of the notification <see cref="AFPriority"/>
		/// </summary>
		public AFPriority Priority
		{
			get
			{
				LoadHeader(true);
				// Properties backed by nullable fields fall back to the template when not
				// overridden, and to a default when there is no template.
				if (!_priority.HasValue && NotificationTemplate != null)
				{
					return NotificationTemplate.Priority;
				}
				return _priority ?? default;
			}
			set
			{
				if (Priority != value)
				{
					bool inEvent = this.InitEventItems();
					try
					{
						AutoCheckOut(false);
						// Setting a value equal to the template's value stores null, which keeps
						// the property inheriting rather than turning it into an override.
						if (NotificationTemplate != null && NotificationTemplate.Priority == value)
						{
							_priority = null;
						}
						else
						{
							_priority = value;
						}
					}
					finally
					{
						this.RaiseEventItems(inEvent);
					}
				}
			}
		}

		/// <summary>
		/// Status of the notification (Enabled, Disabled, Paused) <see cref="AFStatus"/>
		/// </summary>
		/// <remarks>Consider using the static 'SetStatus' method to set the status on multiple objects at once. Consider using the static 'GetStatus' method to update the status of multiple objects at once.</remarks>
		public AFStatus Status
		{
			[System.Diagnostics.DebuggerStepThrough]
			get
			{
				LoadHeader(true);
				return _status;
			}
			set
			{
				if (Status != value)
				{
					// On servers that support notification rules, status is written to the server
					// at once through SetStatus instead of waiting for check-in.
					if (PISystem.Supports(PISystemFeatures.NotificationRule))
					{
						SetStatus(value, ErrorMessage);
						return;
					}

					bool inEvent = this.InitEventItems();
					try
					{
						AutoCheckOut(false);
						_status = value;
						// _updateStatus tells the next check-in to send the status. It is cleared
						// again after check-in, undo-checkout and refresh.
						_updateStatus = true;
					}
					finally
					{
						this.RaiseEventItems(inEvent);
					}
				}
			}
		}

		/// <summary>
		/// Error message - returns the error message in the notification against the target, set to null if no error
		/// </summary>
		public string ErrorMessage
		{
			[System.Diagnostics.DebuggerStepThrough]
			get
			{
				LoadHeader(true);
				return NonNullString(_errorMessage);
			}
			set
			{
				if (ErrorMessage != value)
				{
					if (PISystem.Supports(PISystemFeatures.NotificationRule))
					{
						SetStatus(Status, value);
						return;
					}

					bool inEvent = this.InitEventItems();
					try
					{
						AutoCheckOut(false);

						// Error messages are cut to 128 characters, the same limit used by both
						// SetStatus overloads.
						if (value != null && value.Length > 128)
						{
							_errorMessage = value.Substring(0, 128);
						}
						else
						{
							_errorMessage = value;
						}
						_updateStatus = true;
					}
					finally
					{
						this.RaiseEventItems(inEvent);
					}
				}
			}
		}

		/// <summary>
		/// Updates the Status from the server
		/// </summary>
		/// <returns>Either 'Disabled', 'Enabled' or 'Paused'</returns>
		/// <remarks> Consider using the static 'SetStatus' method to set the status on multiple objects at once. Consider using the static 'GetStatus' method to update the status of multiple objects at once.</remarks>
		public AFStatus GetStatus()
		{
			if (IsNew || IsDeleted)
			{
				return Status;
			}

			AFStatus status;
			using (AFSerialProxy proxy = GetProxy(true))
			{
				status = proxy.GetStatus(this);
			}
			if (Status != status)
			{
				bool inEvent = this.InitEventItems();
				try
				{
					_status = status;
					AddValueChangedEvent();
				}
				finally
				{
					this.RaiseEventItems(inEvent);
				}
			}
			return status;
		}

		/// <summary>
		/// Sets the status in the server on the notification (enabled, disabled or paused)
		/// This function when invoked on a new notification, does not save the changes to the Server
		/// but saves the changes to the client locally.  When this object is persisted to server,
		/// the changes will be saved to the server </summary>
		/// <param name="status">Status of the notification <see cref="AFStatus"/></param>
		/// <param name="errorMessage">Error message (128 character limit)</param>
		/// <remarks> Consider using the static 'SetStatus' method to set the status on multiple objects at once. Consider using the static 'GetStatus' method to update the status of multiple objects at once.</remarks>
		public void SetStatus(AFStatus status, string errorMessage)
		{
			// A null errorMessage means "leave the current message as is", not "clear it". Only a
			// non-null value is compared and stored.
			if (Status != status || (errorMessage != null && ErrorMessage != errorMessage))
			{
				bool inEvent = this.InitEventItems();
				try
				{
					if (errorMessage != null && errorMessage.Length > 128)
					{
						errorMessage = errorMessage.Substring(0, 128);
					}

					// A new object only updates local state. Its status reaches the server later,
					// when the notification is checked in.
					if (!IsNew)
					{
						CheckWritePermission();
						using (AFSerialProxy proxy = GetPrimaryProxyForEditOperation("SetStatus"))
						{
							proxy.SetStatus(this, status, errorMessage);
						}
					}

					_status = status;
					if (errorMessage != null)
					{
						_errorMessage = errorMessage;
					}

					AddValueChangedEvent();
				}
				finally
				{
					this.RaiseEventItems(inEvent);
				}
			}
		}
		#endregion

		#region Optional Properties

		/// <summary>
		/// Resend interval
		/// How frequently the message is to be resent after the initial notification, if the same
		/// condition persists
		/// </summary>
		public TimeSpan ResendInterval
		{
			get
			{
				LoadHeader(true);
				if (!_resendInterval.HasValue)
				{
					if (NotificationTemplate != null)
					{
						return NotificationTemplate.ResendInterval;
					}
					return default;
				}
				return _resendInterval ?? default;
			}
			set
			{
				if (ResendInterval != value)
				{
					bool inEvent = this.InitEventItems();
					try
					{
						AutoCheckOut(false);
						if (NotificationTemplate != null && NotificationTemplate.ResendInterval == value)
						{
							_resendInterval = null;
						}
						else
						{
							_resendInterval = value;
						}
					}
					finally
					{
						this.RaiseEventItems(inEvent);
					}
				}
			}
		}

		/// <summary>
		/// Expiration Period
		/// Time duration after which the notification will be deactivated/expired
		/// </summary>
		public TimeSpan ExpirationPeriod
		{
			[System.Diagnostics.DebuggerStepThrough]
			get
			{
				LoadHeader(true);
				if (!_expirationPeriod.HasValue)
				{
					if (NotificationTemplate != null)
					{
						return NotificationTemplate.ExpirationPeriod;
					}
					return default;
				}
				return _expirationPeriod ?? default;
			}
			set
			{
				if (ExpirationPeriod != value)
				{
					bool inEvent = this.InitEventItems();
					try
					{
						AutoCheckOut(false);
						if (NotificationTemplate != null && NotificationTemplate.ExpirationPeriod == value)
						{
							_expirationPeriod = null;
						}
						else
						{
							_expirationPeriod = value;
						}
					}
					finally
					{
						this.RaiseEventItems(inEvent);
					}
				}
			}
		}

		/// <summary>
		/// Nonrepetition interval
		/// Time interval for no-repetitive notifications
		/// </summary>
		public TimeSpan NonrepetitionInterval
		{
			get
			{
				LoadHeader(true);
				if (!_nonrepetitionInterval.HasValue)
				{
					if (NotificationTemplate != null)
					{
						return NotificationTemplate.NonrepetitionInterval;
					}
					return default;
				}
				return _nonrepetitionInterval ?? default;
			}
			set
			{
				if (NonrepetitionInterval != value)
				{
					bool inEvent = this.InitEventItems();
					try
					{
						AutoCheckOut(false);
						if (NotificationTemplate != null && NotificationTemplate.NonrepetitionInterval == value)
						{
							_nonrepetitionInterval = null;
						}
						else
						{
							_nonrepetitionInterval = value;
						}
					}
					finally
					{
						this.RaiseEventItems(inEvent);
					}
				}
			}
		}

		/// <summary>
		/// When set to true, the notification will only generate an event if the analysis matches the status of the analysis the change event isn't generated again.
		/// Valid values are true or false. Set to false to send repeated messages until the status of the analysis returns to normal or expires.
		/// </summary>
		public bool ChangeOnly
		{
			get
			{
				LoadHeader(true);
				if (!_changeOnly.HasValue && NotificationTemplate != null)
				{
					return NotificationTemplate.ChangeOnly;
				}
				// Without an override or a template, ChangeOnly defaults to true, matching the
				// default sent in GetChanges.
				return _changeOnly ?? true;
			}
			set
			{
				if (ChangeOnly != value)
				{
					bool inEvent = this.InitEventItems();
					try
					{
						AutoCheckOut(false);
						if (NotificationTemplate != null && NotificationTemplate.ChangeOnly == value)
						{
							_changeOnly = null;
						}
						else
						{
							_changeOnly = value;
						}
					}
					finally
					{
						this.RaiseEventItems(inEvent);
					}
				}
			}
		}

		/// <summary>
		/// Option to take when the notification falls behind. Can be set to one of these options: 0 (No Cache), 1 (Cache All), > 1 (Maximum events to cache).
		/// </summary>
		public byte FallingBehindOption
		{
			get
			{
				LoadHeader(true);
				if (!_fallingBehindOption.HasValue && NotificationTemplate != null)
				{
					return NotificationTemplate.FallingBehindOption;
				}
				return _fallingBehindOption ?? default;
			}
			set
			{
				if (FallingBehindOption != value)
				{
					// 255 is the wire marker for "inherit from template", so only 0..254 are valid
					// settings.
					if (value == 255)
					{
						throw new ArgumentOutOfRangeException(XML_FALLINGBEHINDOPTION_COL, value, OSIsoft.AF.Properties.Resources.ERR_OUTOFRANGE.FormatString((byte)0, 254));
					}

					bool inEvent = this.InitEventItems();
					try
					{
						AutoCheckOut(false);
						if (NotificationTemplate != null && NotificationTemplate.FallingBehindOption == value)
						{
							_fallingBehindOption = null;
						}
						else
						{
							_fallingBehindOption = value;
						}
					}
					finally
					{
						this.RaiseEventItems(inEvent);
					}
				}
			}
		}

		/// <summary>
		/// The count at which acknowledgements start being required. The notification will be acknowledged when this count is reached.
		/// </summary>
		public int MinimumAcknowledgements
		{
			get
			{
				LoadHeader(true);
				if (!_minAcknowledgements.HasValue && NotificationTemplate != null)
				{
					return NotificationTemplate.MinimumAcknowledgements;
				}
				return _minAcknowledgements ?? default;
			}
			set
			{
				if (MinimumAcknowledgements != value)
				{
					if (value < 0)
					{
						throw new ArgumentOutOfRangeException("MinimumAcknowledgements", value, OSIsoft.AF.Properties.Resources.ERR_GREATER_THAN_EQUAL_ZERO);
					}

					bool inEvent = this.InitEventItems();
					try
					{
						AutoCheckOut(false);
						if (NotificationTemplate != null && NotificationTemplate.MinimumAcknowledgements == value)
						{
							_minAcknowledgements = null;
						}
						else
						{
							_minAcknowledgements = value;
						}
					}
					finally
					{
						this.RaiseEventItems(inEvent);
					}
				}
			}
		}

		/// <summary>
		/// Collection of NotificationContacts associated with the notification
		/// </summary>
		public AFNotificationContacts NotificationContacts
		{
			[System.Diagnostics.DebuggerStepThrough]
			get
			{
				Load();
				return _notificationContacts;
			}
		}

		/// <summary>
		/// Collection of NotificationContents for constructing individual messages
		/// </summary>
		public AFNotificationContents Contents
		{
			[System.Diagnostics.DebuggerStepThrough]
			get
			{
				Load();
				return _contents;
			}
		}

		#endregion

		/// <summary>
		/// Removes the notification, deleted objects need to have
		/// a 'Save' method invoked, in order for the removal to be persisted into
		/// the PI AF Server </summary>
		public void Delete()
		{
			// Removing through a loaded database collection handles deletion there. Otherwise the
			// object is deleted through its target element or database.
			if (Database != null && Database.IsNotificationsLoaded && Database.Notifications.Remove(this))
			{
				return;
			}

			LoadHeader(false);

			if (IsDeleted)
			{
				return;
			}

			bool inEvent = this.InitEventItems();
			try
			{
				CheckDeletePermission();

				AutoCheckOut(false);

				// The parent passed to DeleteItem is the target when that target is an AFObject,
				// and the database otherwise.
				AFObject parent = Target as AFObject;
				if (parent == null)
				{
					parent = this.Database;
				}
				DeleteItem(parent, true, false, true, false);
			}
			finally
			{
				this.RaiseEventItems(inEvent);
			}
		}

		/// <summary>
		/// Find a contact
		/// </summary>
		public AFNotificationContact FindContact(Guid contactID)
		{
			foreach (AFNotificationContact contact in NotificationContacts)
			{
				AFNotificationContact result = contact.FindContact(contactID);
				if (result != null)
				{
					return !result.IsDeleted ? result : null;
				}
			}
			return null;
		}

        #region Deprecated
        /// <summary />
        [Browsable(false)]
		[Obsolete("Replace with the NotificationContacts collection.")]
		public AFNotificationContact NotificationContact
		{
			get
			{
				if (IsPrimaryContactIDSet)
				{
					AFNotificationContact contact = NotificationContacts[PrimaryContactID];
					if (contact != null)
					{
						return contact;
					}
				}
				return new AFNotificationContact(PrimaryContactID, NotificationContacts);
			}
		}

		/// <summary>
		/// Notification contact name
		/// </summary>
		[Browsable(false)]
		[Obsolete("Replace with the NotificationContacts.Add method.")]
		public void SetNotificationContact(string name)
		{
			if (String.IsNullOrEmpty(name))
			{
				throw new ArgumentNullException(nameof(name));
			}
			SetNotificationContact((AFContact)null, name);
		}

		/// <summary>
		/// Notification contact name
		/// </summary>
		[Browsable(false)]
		[Obsolete("Replace with the NotificationContacts.Add method.")]
		public void SetNotificationContact(AFContact contact, string name)
		{
			bool inEvent = this.InitEventItems();
			try
			{
				if (IsPrimaryContactIDSet)
				{
					NotificationContacts.Remove(PrimaryContactID);
				}
				AFNotificationContact newContact = NotificationContacts.Add(contact, name);
				PrimaryContactID = newContact.ID;
			}
			finally
			{
				this.RaiseEventItems(inEvent);
			}
		}

		/// <summary>
		/// Set the notification contact name using the notification template
		/// </summary>
		[Browsable(false)]
		[Obsolete("Replace with the NotificationContacts.Add method.")]
		public void SetNotificationContact(AFNotificationContactTemplate template)
		{
			bool inEvent = this.InitEventItems();
			try
			{
				if (template != null)
				{
					if (IsPrimaryContactIDSet)
					{
						NotificationContacts.Remove(PrimaryContactID);
					}
					AFNotificationContact newContact = NotificationContacts.Add(template);
					PrimaryContactID = newContact.ID;
				}
			}
			finally
			{
				this.RaiseEventItems(inEvent);
			}
		}
		#endregion

		#region AddValueChangedEvent
		private void AddValueChangedEvent()
		{
			if (AFTransactable != null)
			{
				AFTransactable.AddSubObjectChangedEvent(AFChangeAction.SubObjectValueChange, Identity, ID, Guid.Empty, false);
			}
		}
		#endregion

		#region Template

		/// <summary>
		/// Initialize any objects in AFElementTemplate
		/// </summary>
		/// <param name="newTemplate">The template</param>
		/// <param name="contactIdMap">A map of old ids to new ids</param>
		protected override void InitializeCreatedElementTemplate(AFElementTemplate newTemplate, IDictionary<Guid, Guid> contactIdMap)
		{
			if (newTemplate is AFNotificationTemplate notifTemplate)
			{
				contactIdMap = notifTemplate.InitializeFromNotification(this);
			}
			base.InitializeCreatedElementTemplate(newTemplate, contactIdMap);
		}

		/// <summary>
		/// Copies contacts that are not defined by the template into the template, recursing into
		/// child contacts. contactIdMap records each old-to-new contact ID so that contents can
		/// later be relinked.
		/// </summary>
		internal void CopyContactsToTemplate(bool update, AFNotificationContacts contactDefinitions, AFNotificationContact templateParentContact, AFNotificationContacts templateContacts, Dictionary<Guid, Guid> contactIdMap)
		{
			if (update && templateParentContact == null)
			{   //If the parent contact does not exist, do not create children contacts.
				return;
			}

			List<AFNotificationContact> contactOverrides = new List<AFNotificationContact>();
			foreach (AFNotificationContact item in contactDefinitions)
			{
				if (item.IsDefinedByNotificationTemplate == false)
				{
					AFNotificationContact templateContact;

					// In update mode, only contacts that already exist under the template parent
					// are updated. Contacts with no match are skipped, and updated originals are
					// marked deleted.
					if (update)
					{
						templateContact = templateParentContact.FindContact(item.Template.ID);

						if (templateContact == null)
						{
							continue;
						}
					}
					else
					{
						if (item.Template != null)
						{
							templateContact = templateContacts.Add(item.Template);
						}
						else
						{
							templateContact = templateContacts.Add(item.Contact, item.Name);
							templateContact.Description = item.Description;
							templateContact.ContactType = item.ContactType;
							templateContact.Available = item.Available;
						}
					}

					contactIdMap.Add(item.ID, templateContact.ID);

					templateContact.RetryInterval = item.RetryInterval;
					templateContact.MaximumRetries = item.MaximumRetries;
					templateContact.NotifyWhenInstanceEnded = item.NotifyWhenInstanceEnded;
					templateContact.MinimumAcknowledgements = item.MinimumAcknowledgements;
					templateContact.EscalationTimeout = item.EscalationTimeout;

					if (item.DeliveryChannelPlugIn != null)
					{
						templateContact.DeliveryChannelPlugIn = item.DeliveryChannelPlugIn;
						templateContact.ConfigString = item.ConfigString;
					}

					// Build subcontacts if
					// 1) this is a new contact
					// 2) the overriding contact is a template derived contact, in which case subcontacts 
					//    need to be copied under the parent contact object.
					if (!update && item.Template == null)
					{
						//If the parent contact is not a template contact, continue to build the child contacts.
						CopyContactsToTemplate(false, item.NotificationContacts, templateContact, templateContact.NotificationContacts, contactIdMap);
					}
					else
					{
						CopyContactsToTemplate(true, item.NotificationContacts, templateContact, templateContact.NotificationContacts, contactIdMap);
					}

					if (!update)
					{
						contactOverrides.Add(item);
					}
					else
					{
						item.IsDeleted = true;
					}
				}
			}
			// New-mode originals are removed only after the loop, because removing them while
			// enumerating contactDefinitions would break the iteration.
			foreach (AFNotificationContact deleteditem in contactOverrides)
			{
				contactDefinitions.Remove(deleteditem);
			}
		}

		internal void CopyContentToTemplate(AFAttribute attr, AFAttributeTemplate newAttrTmpl, IDictionary<Guid, Guid> contactIdMap)
		{
			if (attr == null || newAttrTmpl == null)
			{
				return;
			}

			if (!(newAttrTmpl.ElementTemplate is AFNotificationTemplate notifTemplate))
			{
				return;
			}

			AFNotificationContent notifAttr = FindContent(attr);
			if (notifAttr != null && !notifAttr.IsDefinedByTemplate)
			{
				AFNotificationContent notifTmpl = notifTemplate.Contents.Add(notifAttr, true);
				notifTmpl.Initialize(newAttrTmpl);

				foreach (AFNotificationContact contact in notifAttr.NotificationContacts)
				{
					// contactIdMap must already hold every contact on this content. A missing key
					// throws KeyNotFoundException.
					AFNotificationContact tmplContact = notifTemplate.FindContact(contactIdMap[contact.ID]);
					if (tmplContact != null)
					{
						notifTmpl.NotificationContacts.Add(tmplContact);
					}
				}
			}
		}

		private AFNotificationContent FindContent(AFAttribute attr)
		{
			if (attr == null)
			{
				return null;
			}
			foreach (AFNotificationContent notifAttr in Contents)
			{
				if (attr.Equals(notifAttr.Attribute))
				{
					return notifAttr;
				}
			}
			return null;
		}
		#endregion

		internal override bool CanAnnotate => false;

		#region Collection Query Methods

		#region Common Collection Query Methods

		/// <summary>
		/// Resolves a single notification for a path token. Under an element it searches only that
		/// element's notifications. Otherwise it tries the preferred name first, then the ID, then
		/// the name, checking both server search and locally modified objects.
		/// </summary>
		private static AFNotification FindNotificationInCollection(ref AFPathToken pathToken, AFObject relativeFrom, bool handlePathInName)
		{
			if (relativeFrom == null || relativeFrom.MyDatabase == null)
			{
				return null;
			}

			AFDatabase database = relativeFrom.MyDatabase;

			if (relativeFrom is AFElement element)
			{
				AFNotification foundNotification = AFCollection<AFNotification>.FindItemInCollection(element.GetNotifications(AFSortField.Name, AFSortOrder.Ascending, int.MaxValue), ref pathToken, relativeFrom, handlePathInName);
				if (foundNotification == null)
				{
					if (pathToken.ID != Guid.Empty)
					{
						foundNotification = FindNotification(element.PISystem, pathToken.ID, element.QueryDate);
						if (foundNotification != null)
						{
							// A notification found by ID belongs under this element only if it is
							// in the same database and targets this element.
							if (foundNotification.Database != database || !element.Equals(foundNotification.Target))
							{
								foundNotification = null; //notification is not underneath element
							}
						}
					}
					if (foundNotification == null)
					{
						foundNotification = database.FindModifiedObject(typeof(AFNotification), pathToken.Name) as AFNotification;
						if ((foundNotification != null) && (element != foundNotification.Target))
						{
							foundNotification = null; //notification is not underneath element
						}
					}
				}
				return foundNotification;
			}

			// A name search with a count of 1 returns only the first match in name order, so
			// duplicate names resolve to the first one alphabetically.
			if (pathToken.NameIsPreferred && !String.IsNullOrEmpty(pathToken.Name))
			{   //Search for Item By preferred name
				AFNamedCollectionList<AFNotification> results = FindNotifications(database, pathToken.Name, AFSearchField.Name, AFSortField.Name, AFSortOrder.Ascending, 1);
				if (results.Count > 0)
				{
					return results[0];
				}

				//Search cached objects
				if (database.FindModifiedObject(typeof(AFNotification), pathToken.Name) is AFNotification foundNotification)
				{
					return foundNotification;
				}
			}

			if (pathToken.ID != Guid.Empty)
			{   //Search for Item By ID
				AFNotification foundNotification = FindNotification(relativeFrom.PISystem, pathToken.ID, AFVersion.GetQueryDate(relativeFrom));
				if (foundNotification != null && foundNotification.Database == database)
				{
					return foundNotification;
				}
			}

			if (!pathToken.NameIsPreferred && !String.IsNullOrEmpty(pathToken.Name))
			{   //Search for Item By non-preferred name
				AFNamedCollectionList<AFNotification> results = FindNotifications(database, pathToken.Name, AFSearchField.Name, AFSortField.Name, AFSortOrder.Ascending, 1);
				if (results.Count > 0)
				{
					return results[0];
				}

				//Search cached objects
				if (database.FindModifiedObject(typeof(AFNotification), pathToken.Name) is AFNotification foundNotification)
				{
					return foundNotification;
				}
			}

			return null;
		}

		/// <summary>
		/// Applies path filters. For an element, every filter runs on the element's list in memory.
		/// Otherwise the first filter becomes a server query and the later filters are applied in
		/// memory.
		/// </summary>
		internal static AFObject FindNotificationsInCollection(ref AFPathToken pathToken, AFObject relativeFrom, bool handlePathInName, bool returnFoundItems, out IList<AFObject> foundItems)
		{
			if (relativeFrom == null || relativeFrom.MyDatabase == null)
			{
				foundItems = null;
				return null;
			}

			if (pathToken.IsNameOrID)
			{
				foundItems = null;
				AFNotification notification = FindNotificationInCollection(ref pathToken, relativeFrom, handlePathInName);
				if(returnFoundItems)
				{
					AFCollection.AddFoundItem(notification, ref foundItems);
				}
				return notification;
			}

			AFDatabase database = relativeFrom.MyDatabase;

			if (relativeFrom is AFElement element)
			{
				IList<AFNotification> items = element.GetNotifications(AFSortField.Name, AFSortOrder.Ascending, int.MaxValue);
				for (int i = 0; i < pathToken.Filters.Count; i++)
				{
					AFPathFilter filter = pathToken.Filters[i];
					items = FindNotificationsInCollection(database, items, ref pathToken, filter, returnFoundItems);
				}
				return AFCollection<AFNotification>.AddFoundItems(items, returnFoundItems, out foundItems);
			}

			{
				// The first filter decides the server query. Category or template names that
				// cannot be resolved end the search with no results rather than an error.
				AFPathFilter filter = pathToken.Filters[0];
				IList<AFNotification> items;
				switch (filter.Type)
				{
					case AFPathFilterType.Name:
						items = FindNotifications(database, filter.Expression, AFSearchField.Name, AFSortField.Name, pathToken.SortOrder, filter.SearchCount);
						break;

					case AFPathFilterType.Index:
						//filter.Expression is null
						items = FindNotifications(database, string.Empty, AFSearchField.Name, AFSortField.Name, pathToken.SortOrder, filter.SearchCount);
						break;

					case AFPathFilterType.Description:
						items = FindNotifications(database, filter.Expression, AFSearchField.Description, AFSortField.Name, pathToken.SortOrder, filter.SearchCount);
						break;

					case AFPathFilterType.Category:
						AFCategory cat = database.ElementCategories[filter.Expression];
						if (cat == null)
						{
							foundItems = null;
							return null;
						}
						items = FindNotifications(database, cat.Name, AFSearchField.Categories, AFSortField.Name, pathToken.SortOrder, filter.SearchCount);
						break;

					case AFPathFilterType.Template:
						AFElementTemplate elemTemplate = database.ElementTemplates[filter.Expression];
						if (elemTemplate == null)
						{
							foundItems = null;
							return null;
						}
						items = FindNotifications(database, elemTemplate.Name, AFSearchField.Template, AFSortField.Name, pathToken.SortOrder, filter.SearchCount);
						break;

					default:
						throw new NotSupportedException(OSIsoft.AF.Properties.Resources.ERR_UNSUPPORTED_PATH_FILTER.FormatString(filter.Type, AFIdentity.Notification));
				}
				if (items == null)
				{
					foundItems = null;
					return null;
				}

				// An index can appear only on this first filter when it is also the last one, so
				// the index is applied before the remaining in-memory filters.
				if (filter.HasIndex)
				{	//This be the last filter (only the last filter can have an index in AF 1.3)
					items = AFCollection<AFNotification>.DefaultFindItemsInCollection(items, ref pathToken, filter.Index);
				}

				for (int i = 1; i < pathToken.Filters.Count; i++)
				{
					filter = pathToken.Filters[i];
					items = FindNotificationsInCollection(database, items, ref pathToken, filter, returnFoundItems);
				}
				return AFCollection<AFNotification>.AddFoundItems(items, returnFoundItems, out foundItems);
			}
		}

		private static IList<AFNotification> FindNotificationsInCollection(AFDatabase database, IList<AFNotification> items, ref AFPathToken pathToken, AFPathFilter filter, bool returnFoundItems)
		{
			switch (filter.Type)
			{
				case AFPathFilterType.Description:
					return filter.AddFoundItems(items, ref pathToken, returnFoundItems, i =>
						i.Description.StringCompare(filter.Expression, true)
					);

				// An empty template expression matches notifications that have no template, while
				// a named template matches by type through IsTypeOf.
				case AFPathFilterType.Template:
					if (string.IsNullOrEmpty(filter.Expression))
					{
						return filter.AddFoundItems(items, ref pathToken, returnFoundItems, i =>
							(i.Template == null)
						);
					}
					else
					{
						AFElementTemplate elemTemplate = database?.ElementTemplates[filter.Expression];
						if (elemTemplate != null)
						{
							return filter.AddFoundItems(items, ref pathToken, returnFoundItems, i =>
								i.Template?.IsTypeOf(elemTemplate) ?? false
							);
						}
					}
					return new List<AFNotification>();

				case AFPathFilterType.Category:
					if (string.IsNullOrEmpty(filter.Expression))
					{
						return filter.AddFoundItems(items, ref pathToken, returnFoundItems, i =>
							string.IsNullOrEmpty(i.CategoriesString)
						);
					}
					else
					{
						AFCategory category = database?.ElementCategories[filter.Expression];
						if (category != null)
						{
							string catName = AFCategory.GetCategoryMatchName(category.Name);
							return filter.AddFoundItems(items, ref pathToken, returnFoundItems, i =>
								AFCategory.IsMatch(catName, i.CategoriesString)
							);
						}
					}
					return new List<AFNotification>();

				default:
					return AFCollection<AFNotification>.DefaultFindItemsInCollection(AFIdentity.Notification, items, ref pathToken, filter, returnFoundItems);
			}
		}
		#endregion
		#endregion

		#region Helper Methods

		/// <summary>
		/// An empty primary contact ID falls back to the notification's own ID.
		/// IsPrimaryContactIDSet treats that fallback as unset.
		/// </summary>
		private Guid PrimaryContactID
		{
			get
			{
				if (_primaryContactID == Guid.Empty)
				{
					_primaryContactID = ID;
				}
				return _primaryContactID;
			}
			set
			{
				_primaryContactID = value;
			}
		}

		private bool IsPrimaryContactIDSet => _primaryContactID != Guid.Empty && _primaryContactID != ID;

		internal bool IsPrimaryContact(Guid contactID)
		{
			return _primaryContactID == contactID;
		}

		private AFNotificationTemplate NotificationTemplate => Template as AFNotificationTemplate;

		internal AFNotificationContent GetContent(Guid attributeID)
		{
			foreach (AFNotificationContent attr in Contents)
			{
				if (attr.Attribute != null && attr.Attribute.ID == attributeID)
				{
					return attr;
				}
			}
			return null;
		}
		#endregion

		#region Basic Changes

		/// <summary>
		/// Validate name didn't change while object was being accessed. Throw an
		/// exception.
		/// </summary>
		protected override void ValidateNameInParentCollection(string newName)
		{
			ValidateName<AFNotification>((AFCollection)null, newName, "name");
		}

		/// <summary>
		/// Change the name of the notification and its analysis
		/// </summary>
		/// <param name="oldName">current name of the notification</param>
		/// <param name="newName">new name for the notification</param>
		/// <param name="force">Forces rename on the notification</param>
		/// <param name="inLoad">Optimizations can be made if in Load</param>
		protected override void ChangeItemName(string oldName, string newName, bool force, bool inLoad)
		{
			if (Database != null && Database.IsNotificationsLoaded)
			{
				Database.Notifications.ChangeItemName(this, newName);
			}

			// The bound analysis is renamed together with the notification.
			AFAnalysis analysis = GetAnalysis(false, true, true);
			analysis?.UpdateName(oldName, newName);
		}
		#endregion

		#region Object Deletion

		/// <summary>
		/// Add this object to the specified collection
		/// </summary>
		internal override bool AddToCollection(AFCollection parentCollection)
		{
			if (parentCollection is AFCollection<AFNotification>)
			{
				// Names are expanded and checked for uniqueness against the collection type the
				// notification is being added to.
				ExpandAndValidateName<AFNotification>(parentCollection, this.Name, true);
			}
			else if (parentCollection is AFCollection<AFBaseElement>)
			{
				ExpandAndValidateName<AFBaseElement>(parentCollection, this.Name, true);
			}

			return base.AddToCollection(parentCollection);
		}

		/// <summary>
		/// Called before this object is deleted. This allows the object to check
		/// if deleting it is allowed and do pre-delete actions.
		/// </summary>
		/// <remarks>DeleteItem removes the item from the parent collection, without actually
		/// deleting the item from the server. Save call needs to be invoked on the
		/// parent element after this method is invoked, this would send a command to the server
		/// to remove the item. DeleteItem is not recursive but looking at setDirty value would
		/// be important if an implementation of this method were to recursively remove
		/// items.</remarks>
		internal override void DeleteItem(AFObject parent, bool raiseParentEvent, bool inLoad, bool fullDelete, bool setDirty)
		{
			// Deleting the notification outright also deletes its analysis. Loads and partial
			// deletes leave the analysis untouched.
			if (!inLoad & fullDelete)
			{
				AFAnalysis analysis = GetAnalysis(false, this.IsNew, false);
				if (analysis != null && analysis.Database != null)
				{
					analysis.AutoCheckOut(false);
					analysis.DeleteItem(this, raiseParentEvent, inLoad, fullDelete, setDirty);
				}
			}
			base.DeleteItem(parent, raiseParentEvent, inLoad, fullDelete, setDirty);
		}
		#endregion

		#region Export/Import

		private void CheckNewNotificationsAllowed()
		{
			// Creating notifications is rejected on systems where the notification rule feature is
			// supported, so that feature's objects are used in their place.
			if (PISystem.CheckFeatureSupported(this, PISystemFeatures.NotificationRule, false))
			{
				throw new NotSupportedException(OSIsoft.AF.Properties.Resources.ERR_FEATURE_OBJECT_DISABLED.FormatString(nameof(AFNotification) , PISystemFeatures.NotificationRule));
			}
		}

		internal override bool ExportBuildList(AFExportInfo exportInfo, bool includePeers, bool topLevelOnly)
		{
			if (base.ExportBuildList(exportInfo, includePeers, topLevelOnly))
			{
				if (exportInfo.AllReferences)
				{
					foreach (AFNotificationContact contact in NotificationContacts)
					{
						//Export references for all root contacts. Inner contacts might not be accessible since references are resolved through their context.
						contact?.ExportBuildList(exportInfo, false, true);
					}
					if (Analysis != null)
					{
						Analysis.ExportBuildListReferences(exportInfo);
					}
				}
				return true;
			}
			return false;
		}

		internal override void ExportCore(AFExportInfo exportInfo)
		{
			base.ExportCore(exportInfo);

			bool defaultFormat = exportInfo.DefaultValues;

			if (Target != null || defaultFormat)
			{
				exportInfo.ExportStartElement("Target");
				if (Target is AFElement element)
				{
					element.ExportReference(exportInfo);
				}
				else if (Target is AFObject obj)
				{
					obj.ExportReference(exportInfo);
				}
				exportInfo.ExportEndElement();
			}
			// Zero or empty values are omitted from the export unless default values are
			// requested. On import, an absent node leaves the property unchanged.
			if ((byte)Priority != 0 || defaultFormat)
			{
				exportInfo.ExportStringValue(XML_PRIORITY_COL, Priority.ToString());
			}
			if (Status != AFStatus.None || defaultFormat)
			{
				exportInfo.ExportStringValue(XML_STATUS_COL, Status.ToString());
			}
			if (ResendInterval.Ticks > 0 || defaultFormat)
			{
				exportInfo.WriteElementDouble(XML_RESENDINTERVAL_COL, ResendInterval.TotalSeconds);
			}
			if (!String.IsNullOrEmpty(ErrorMessage) || defaultFormat)
			{
				exportInfo.ExportStringValue(XML_ERRORMESSAGE_COL, ErrorMessage);
			}
			if (ExpirationPeriod.Ticks > 0 || defaultFormat)
			{
				exportInfo.WriteElementDouble(XML_EXPIRATIONPERIOD_COL, ExpirationPeriod.TotalSeconds);
			}
			if (NonrepetitionInterval.Ticks > 0 || defaultFormat)
			{
				exportInfo.WriteElementDouble(XML_NONREPETITIONINTERVAL_COL, NonrepetitionInterval.TotalSeconds);
			}
			// ChangeOnly is exported only when it is overridden locally. Its inherited or
			// defaulted true value is not written unless default values are requested.
			if (_changeOnly != null || defaultFormat)
			{
				exportInfo.WriteElementBoolean(XML_CHANGEONLY_COL, ChangeOnly);
			}
			if (FallingBehindOption != 0 || defaultFormat)
			{
				exportInfo.WriteElementInteger(XML_FALLINGBEHINDOPTION_COL, FallingBehindOption);
			}
			if (MinimumAcknowledgements != 0 || defaultFormat)
			{
				exportInfo.WriteElementInteger(XML_MINACKNOWLEDGEMENTS_COL, MinimumAcknowledgements);
			}
		}

		internal override void ExportChildren(AFExportInfo exportInfo)
		{
			// The analysis is exported before the other children, so it exists on import before
			// anything refers to it.
			if (!exportInfo.NoReferences)
			{
				// Export the Analysis before the other children
				if (this.Analysis != null)
				{
					this.Analysis.Export(exportInfo);
				}
			}
			base.ExportChildren(exportInfo);

			if (!exportInfo.NoReferences)
			{
				foreach (AFNotificationContact contact in NotificationContacts.CopyToSortedArray())
				{
					contact?.Export(exportInfo);
				}

				foreach (AFNotificationContent content in this.Contents.CopyToSortedArray())
				{
					if (content != null && (exportInfo.DefaultValues || !content.IsSameAsTemplate))
					{
						content.Export(exportInfo);
					}
				}
			}
		}

		internal override void ImportNodeUpdate(AFImportInfo importInfo, string newName, IDictionary nodeValues)
		{
			try
			{
				base.ImportNodeUpdate(importInfo, newName, nodeValues);

				ReloadParents(false, null);

				string attr = nodeValues[XML_PRIORITY_COL] as string;
				if (attr != null)
				{
					try
					{
						AFPriority priorityVal = (AFPriority)Enum.Parse(typeof(AFPriority), attr, true);
						Priority = priorityVal;
					}
					catch (ArgumentException ex)
					{
						Exception importEx = new ArgumentException(OSIsoft.AF.Properties.Resources.ERR_IMPORT_PRIORITY_ENUM_NOT_RECOGNIZED.FormatString(attr, this.FriendlyName()), ex);
						if (importInfo.RaiseProgressEvent(this, importEx, true))
						{
							return; // skip object
						}
					}
				}

				// Update status when using csv import or when disabling new analyses/notifications is not requested;
				// new objects imported from xml are disabled when it is requested.
				if (importInfo.UseCSV || !importInfo.DisableNewAnalysesAndNotifications)
				{
					attr = nodeValues[XML_STATUS_COL] as string;
					if (attr != null)
					{
						try
						{
							AFStatus statusVal = (AFStatus)Enum.Parse(typeof(AFStatus), attr, true);
							Status = statusVal;
						}
						catch (ArgumentException ex)
						{
							Exception importEx = new ArgumentException(OSIsoft.AF.Properties.Resources.ERR_IMPORT_STATUS_ENUM_NOT_RECOGNIZED.FormatString(attr, this.FriendlyName()), ex);
							if (importInfo.RaiseProgressEvent(this, importEx, true))
							{
								return; //skip object
							}
						}
					}
				}
				else if (importInfo.UseXML && importInfo.DisableNewAnalysesAndNotifications && IsNew)
				{
					Status = AFStatus.Disabled;
				}


				attr = nodeValues[XML_RESENDINTERVAL_COL] as string;
				if (attr != null)
				{
					ResendInterval = TimeSpan.FromSeconds(importInfo.ReadDouble(attr));
				}

				attr = nodeValues[XML_ERRORMESSAGE_COL] as string;
				if (attr != null)
				{
					ErrorMessage = attr;
				}

				attr = nodeValues[XML_EXPIRATIONPERIOD_COL] as string;
				if (attr != null)
				{
					ExpirationPeriod = TimeSpan.FromSeconds(importInfo.ReadDouble(attr));
				}

				attr = nodeValues[XML_NONREPETITIONINTERVAL_COL] as string;
				if (attr != null)
				{
					NonrepetitionInterval = TimeSpan.FromSeconds(importInfo.ReadDouble(attr));
				}

				attr = nodeValues[XML_CHANGEONLY_COL] as string;
				if (attr != null)
				{
					ChangeOnly = importInfo.ReadBoolean(attr);
				}

				attr = nodeValues[XML_FALLINGBEHINDOPTION_COL] as string;
				if (attr != null)
				{
					FallingBehindOption = importInfo.ReadByte(attr);
				}

				attr = nodeValues[XML_MINACKNOWLEDGEMENTS_COL] as string;
				if (attr != null)
				{
					MinimumAcknowledgements = importInfo.ReadInteger(attr);
				}

				attr = nodeValues[XML_ANALYSIS_COL] as string;
				if (attr != null)
				{
					if (attr.Length > 0)
					{
						AFAnalysis newValue = null;
						// A value containing a backslash is treated as a path. A plain name is
						// searched in the database, and it is used only if exactly one analysis
						// matches. Two matches count as not found.
						if (attr.IndexOf('\\') >= 0)
						{
							newValue = FindObject(attr, Database) as AFAnalysis;
						}
						else
						{
							IList<AFAnalysis> results;
							using (AFAnalysisSearch search = new AFAnalysisSearch(Database, string.Empty, new AFSearchTokenBase[] {
								new AFSearchFilterToken(AFSearchFilter.Name, attr, AFSearchOperator.Equal),
								new AFSearchFilterToken(AFSearchFilter.Sandbox, bool.TrueString, AFSearchOperator.Equal),
								new AFSearchFilterToken(AFSearchFilter.SortField, AFSortField.Name.ToString(), AFSearchOperator.Equal),
								new AFSearchFilterToken(AFSearchFilter.SortOrder, AFSortOrder.Ascending.ToString(), AFSearchOperator.Equal)
							}))
							{
								// At most two results are fetched, which is enough to tell a
								// unique match from an ambiguous one.
								results = search.FindObjects(0, false, 2).Take(2).ToList();
							}
							if (results.Count == 1)
							{
								newValue = results[0];
							}
						}
						// When RaiseProgressEvent does not skip the object, a missing analysis
						// still assigns null, which unbinds any current analysis.
						if (newValue == null)
						{
							Exception ex = new ArgumentException(OSIsoft.AF.Properties.Resources.ERR_IMPORT_ANALYSIS_NOT_FOUND.FormatString(attr, this.FriendlyName()));
							if (importInfo.RaiseProgressEvent(this, ex, true))
							{
								return; // skip object
							}
						}

						Analysis = newValue;
					}
					else
					{
						Analysis = null;
					}
				}
			}
			catch (Exception ex)
			{
				if (AFImportInfo.IsCatchableException(ex))
				{
					if (importInfo.RaiseProgressEvent(this, ex, true))
					{
						return; //skip object
					}
				}
				else
				{
					throw;
				}
			}
		}

		internal override AFObject ImportNodeAdd(AFImportInfo importInfo, AFIdentity identity, string childName, Guid childID, IDictionary nodeValues)
		{
			if (childID == Guid.Empty)
			{
				childID = NewGuid(this, identity);
			}

			switch (identity)
			{
				case AFIdentity.NotificationContact:
					AFNotificationContactTemplate template = null;

					string templateId = nodeValues[XML_TEMPLATE_COL] as string;
					if (templateId != null && templateId.Length > 0)
					{
						template = this.PISystem.NotificationContactTemplates[templateId];
						if (template == null)
						{
							var ex = new ArgumentException(OSIsoft.AF.Properties.Resources.ERR_IMPORT_NOTIFICATION_CONTACT_TEMPLATE_NOT_FOUND_CANNOT_ADD.FormatString(templateId, childName, FriendlyName(true)));
							importInfo.RaiseProgressEvent(this, ex, true);
							return null;
						}
					}

#pragma warning disable CS0612
					AFNotificationContact contact;
					string typeString = nodeValues["ContactType"] as string;
					// Handle group contacts from versions before 2.1.0.3300, which were applied to notifications without templates.
					if (importInfo.SoftwareVersion < new Version(2, 1, 0, 3300) && template == null && !string.IsNullOrEmpty(typeString) && String.Equals(typeString, AFNotificationContactType.Group.ToString(), StringComparison.OrdinalIgnoreCase))
					{
						contact = NotificationContact;
					}
					else if (template != null)
					{
						contact = NotificationContacts.Add(template);
					}
					else
#pragma warning restore CS0612
					{
						contact = NotificationContacts.AddInternal(null, childID, childName);
					}

					if (contact != null)
					{
						contact.ImportNodeUpdate(importInfo, childName, nodeValues);
					}

					return contact;

				case AFIdentity.NotificationContent:
					AFNotificationContent content = Contents.AddInternal(childID, childName);
					if (content != null)
					{
						content.ImportNodeUpdate(importInfo, content.Name, nodeValues);
					}
					return content;

				case AFIdentity.Analysis:
					AFAnalysisTemplate analTemplate = null;

					string templateName = nodeValues[XML_TEMPLATE_COL] as string;
					if (templateName != null && templateName.Length > 0)
					{
						analTemplate = Database.AnalysisTemplates[templateName];
						if (analTemplate == null)
						{
							Exception ex = new InvalidOperationException(OSIsoft.AF.Properties.Resources.ERR_IMPORT_INVALID_ANALYSIS_TEMPLATE.FormatString(templateName, childName, FriendlyName(true)));
							importInfo.RaiseProgressEvent(this, ex, true);
							return null;
						}
					}

					// Files using the AF1 schema, or those marked AFModelAnalysis, create a model
					// analysis. All other files create a plain analysis.
					if (string.Equals(nodeValues[XML_IDENTITY_COL] as string, nameof(AFModelAnalysis), StringComparison.Ordinal) || importInfo.IsAF1Schema)
					{
						AFAnalysis analysis = new AFModelAnalysis(Database, childID, ExpandAndValidateName(AFIdentity.Analysis, Database, childName), analTemplate);
						Analysis = analysis;
						if (analysis != null)
						{
							analysis.ImportNodeUpdate(importInfo, analysis.Name, nodeValues);
						}
						return analysis;
					}
					else
					{
						AFAnalysis analysis = new AFAnalysis(Database, childID, ExpandAndValidateName(AFIdentity.Analysis, Database, childName), analTemplate, false);
						Analysis = analysis;
						if (analysis != null)
						{
							analysis.ImportNodeUpdate(importInfo, analysis.Name, nodeValues);
						}
						return analysis;
					}

				default:
					return base.ImportNodeAdd(importInfo, identity, childName, childID, nodeValues);
			}
		}

		internal override AFObject ImportAddReference(AFImportInfo importInfo, AFIdentity identity, string refName, Guid refID, AFReferenceType refType)
		{
			try
			{
				if (identity == AFIdentity.Analysis)
				{
					AFAnalysis analysis = Database.FindChildObject(AFIdentity.Analysis, refName, refID, true, false, null) as AFAnalysis;
					if (analysis != null)
					{
						// A reference resolved by ID or name is bound directly to the fields,
						// bypassing the Analysis setter. This avoids deleting the previous
						// analysis and copying security.
						if (analysis != Analysis)
						{
							AutoCheckOut(false);
							_analysis = analysis;
							_analysisID = analysis.ID;
						}
					}
					else
					{
						Exception ex = new ArgumentException(OSIsoft.AF.Properties.Resources.ERR_IMPORT_ANALYSIS_NOT_FOUND.FormatString(refName, FriendlyName(true)));
						importInfo.RaiseProgressEvent(this, ex, false);
					}

					return analysis;
				}
			}
			catch (Exception ex)
			{
				if (AFImportInfo.IsCatchableException(ex))
				{
					if (importInfo.RaiseProgressEvent(this, ex, true))
					{
						return null; //abort
					}
				}
				else
				{
					throw;
				}
			}
			return base.ImportAddReference(importInfo, identity, refName, refID, refType);
		}

		internal override void ImportAddReference(AFImportInfo importInfo, AFObject afobject, AFReferenceType refType)
		{
			AFAnalysis analysis = afobject as AFAnalysis;

			if (importInfo != null && afobject != null)
			{
				try
				{
					if (analysis != null)
					{
						if (analysis != Analysis)
						{
							Analysis = analysis;
						}
					}
				}
				catch (Exception ex)
				{
					if (AFImportInfo.IsCatchableException(ex))
					{
						if (importInfo.RaiseProgressEvent(this, ex, true))
						{
							return; //skip reference
						}
					}
					else
					{
						throw;
					}
				}
			}
			base.ImportAddReference(importInfo, afobject, refType);
		}

		internal override void ImportRemove(AFImportInfo importInfo, AFObject afobject)
		{
			switch (afobject.Identity)
			{
				case AFIdentity.Analysis:
					Analysis = null;
					break;

				case AFIdentity.NotificationContact:
					NotificationContacts.Remove(afobject as AFNotificationContact);
					break;

				case AFIdentity.NotificationContent:
					Contents.Remove(afobject as AFNotificationContent);
					break;

				default:
					base.ImportRemove(importInfo, afobject);
					break;
			}
		}
		#endregion

		/// <summary>
		/// Resolves the analysis lazily from _analysisID. In load mode only the cache is consulted
		/// and the header is not reloaded. Outside load mode the server is queried through
		/// FindAnalysis. Deleted analyses are returned only when returnDeleted is true.
		/// </summary>
		internal AFAnalysis GetAnalysis(bool returnDeleted = false, bool inLoad = false, bool checkDeleted = true)
		{
			AFAnalysis analysis = _analysis;
			if (!inLoad)
			{
				LoadHeader(checkDeleted);
				if ((analysis != null) && analysis.IsDeleted)
				{
					if (returnDeleted)
					{
						return analysis;
					}
					analysis = null;
				}
			}
			if ((analysis == null) && (_analysisID != Guid.Empty))
			{
				// The resolved analysis is cached in _analysis even when it turns out to be
				// deleted, so later calls do not query again.
				_analysis = inLoad ? PISystem.Manager.Analyses.FindObject(AFVersion.GetQueryDate(this), _analysisID, true) : AFAnalysis.FindAnalysis(PISystem, _analysisID, AFVersion.GetQueryDate(this));
				analysis = _analysis;
			}
			if (!returnDeleted && (analysis != null) && analysis.IsDeleted)
			{
				analysis = null;
			}
			return analysis;
		}

		internal object GetTarget(bool inLoad)
		{
			if (!inLoad)
			{
				LoadHeader(true);
			}
			LoadTarget(true, inLoad);
			return _target;
		}

		/// <summary>
		/// Changing the target always marks the notification dirty, so the new target ID and type
		/// are sent on the next check-in.
		/// </summary>
		internal void SetTarget(object newTarget, Guid newTargetId, AFIdentity newTargetType)
		{
			_target = newTarget;
			_targetID = newTargetId;
			_targetType = newTargetType;
			SetDirty(null, true, true);
		}

		/// <summary>
		/// The cached target is discarded if it was deleted or was loaded at a different query date
		/// than this notification, so a stale version is never handed out.
		/// </summary>
		private object LoadTarget(bool fullLoad, bool inLoad)
		{
			if (!inLoad)
			{
				AFObject target = _target as AFObject;
				// GetQueryDate is called with a possibly null target. A null target compared to
				// this notification's date decides whether _target is cleared.
				if ((target != null && target.IsDeleted) || AFVersion.GetQueryDate(target) != AFVersion.GetQueryDate(this))
				{
					_target = null;
				}
			}

			if (_target != null)
			{
				return _target;
			}

			if (_targetID != Guid.Empty)
			{
				AFTime qt = AFVersion.GetQueryDate(this);
				_target = FindObjectByID(this, _targetType, _targetID, Guid.Empty, qt, fullLoad);
			}

			return _target;
		}

		/// <summary>
		/// Fetches this notification, checking it out if asked. A null reply means the server no
		/// longer has it, so the object is marked deleted, evicted from the cache, and a Delete
		/// change is raised. It returns true in that case because the state changed.
		/// </summary>
		internal override bool RemoteUpdateData(bool checkOut, bool raiseEvents, bool inLoad, out bool alreadyCheckedOut)
		{
			dcNotification data;
			using (AFSerialProxy proxy = GetProxy(false))
			{
				data = proxy.GetNotification(ID, GetMyName(), checkOut, out alreadyCheckedOut);
			}
			if (data != null)
			{
				if (checkOut && !alreadyCheckedOut)
				{
					UpdateCheckOutInfo(PISystem, data.Header);
				}

				bool changed = UpdateData(data, data.Header, raiseEvents, inLoad);

				// The notification and its analysis are checked out together, so that edits to the
				// analysis can be checked in with the notification.
				if (checkOut)
				{
					var analysis = GetAnalysis(false, inLoad);
					analysis?.AFTransactable.CheckOut();
				}

				return changed;
			}
			if (AFETWTrace.IsCacheVerboseEnabled)
			{
				AFETWTrace.Write(OSIsoft.AF.Properties.NonTranslatable.ETW_ATTEMPT_LOAD_DELETED_OBJECT, this);
			}
			IsDeleted = true;
			// Remove from local cache collection
			PISystem.Manager.Notifications.RemoveObject(this, true);
			AddChangedEvent(AFChangeAction.Delete);
			return true;
		}

		internal override void RemoteAddReferencedObjects(AFProcessChangesList changesList)
		{
			if (PISystem == null)
			{
				return;
			}

			if (!IsDeleted)
			{
				base.RemoteAddReferencedObjects(changesList);
				foreach (AFNotificationContact contact in NotificationContacts)
				{
					contact?.RemoteAddReferencedObjects(changesList);
				}
			}

			changesList.AddReference(GetAnalysis(true, true), true);
		}

		/// <summary>
		/// Analysis changes are applied first so that a deleted notification takes its analysis
		/// with it. A deleted notification sends only its identity, while a live one sends its full
		/// header and children.
		/// </summary>
		internal override void RemoteCheckIn()
		{
			ApplyAnalysisChanges();

			if (IsDeleted)
			{
				dcObjectIdentity objId = new dcObjectIdentity(this);
				RemoteCheckInNotification(Database, null, new[] { objId });
				return;
			}

			dcNotification data = new dcNotification();
			data.Header = new dcNotificationHeader();

			GetChanges(data, data.Header);           // GetChanges on the object itself
			RemoteCheckInNotification(Database, new[] { data }, null);
		}

		private void ApplyAnalysisChanges()
		{
			AFAnalysis analysis = GetAnalysis(true, true);
			if (analysis != null)
			{   //Ensure that analysis is deleted as well
				// Deleting the notification cascades to its analysis. Otherwise the analysis would
				// be left behind without an owner on the server.
				if (IsDeleted && !analysis.IsDeleted)
				{
					analysis.Delete();
				}

				// Ensure that analysis has absolutely all recursive changes applied
				analysis.ApplyChanges();
			}
		}

		internal static void RemoteApplyChangesNotification(AFDatabase database, dcNotification[] changes, dcObjectIdentity[] deletedIdentities)
		{
			int[] indexes;
			long[] versions;
			DateTime zeroTime;
			using (AFSerialProxy proxy = database.GetProxy(false))
			{
				indexes = proxy.ApplyChangesNotification(changes, deletedIdentities, out versions, out zeroTime);
			}
			UpdateChangedObjects(database.PISystem, false, false, changes, deletedIdentities, indexes, versions, zeroTime);
		}

		internal static void RemoteCheckInNotification(AFDatabase database, dcNotification[] changes, dcObjectIdentity[] deletedIdentities)
		{
			bool alreadyCheckedOut;
			int[] indexes;
			long[] versions;
			DateTime zeroTime;
			using (AFSerialProxy proxy = database.GetProxy(false))
			{
				indexes = proxy.CheckInNotification(changes, deletedIdentities, out alreadyCheckedOut, out versions, out zeroTime);
			}

			UpdateChangedObjects(database.PISystem, true, alreadyCheckedOut, changes, deletedIdentities, indexes, versions, zeroTime);
		}

		private static void UpdateCheckOutInfo(PISystem system, dcNotificationHeader header)
		{
			// Only when the header reports a checkout by the current user is the analysis
			// re-fetched, and then only if it has no local edits. This keeps its checkout state in
			// step without overwriting unsaved changes.
			if (header != null && header.AnalysisID != Guid.Empty && header.IsCheckedOutToMe)
			{
				dcAnalysis analysisData;
				using (AFSerialProxy proxy = system.GetProxy(false))
				{
					bool alreadyCheckedOut;
					analysisData = proxy.GetAnalysis(header.AnalysisID, String.Empty, false, out alreadyCheckedOut);
				}

				if (analysisData != null)
				{
					AFAnalysis analysis = system.Manager.Analyses.FindObject(AFTime.MaxValue, analysisData.Header.ID, true);
					if (analysis != null && !analysis.IsDirty)
					{
						analysis.UpdateData(analysisData, analysisData.Header, true, true);
						analysis.AFTransactable?.UpdateCheckOutInfoThisThread(true);
						analysis.AddChangedEvent(AFChangeAction.CheckOut);
					}
				}
			}
		}

		internal override IdcBaseElement CreateDataObject()
		{
			return new dcNotification();
		}

		internal override void UpdateObjectAndChildren(UpdateObjectAction action, bool newValue = false)
		{
			base.UpdateObjectAndChildren(action, newValue);

			if (_notificationContacts != null)
			{
				_notificationContacts.UpdateObjectAndChildren(action, newValue);
			}
			if (_contents != null)
			{
				_contents.UpdateObjectAndChildren(action, newValue);
			}
		}

		internal override void GetChanges(IdcObjectData changes, IdcObjectHeader header, AFCollection parentCollection = null, int idx = 0)
		{
			base.GetChanges(changes, header, parentCollection, idx);

			dcNotificationHeader changesHeader = (dcNotificationHeader)header;
			// Unset priority travels to the server as 255, and UpdateHeaderImplementation reads
			// 255 back as "inherit from template". The server-side value of 255 can therefore
			// never be a real priority.
			changesHeader.SchemaVersion = 1;   // This version's import API supports all child collections, and global templates
			changesHeader.AnalysisID = _analysisID;
			changesHeader.TargetID = _targetID;
			changesHeader.TargetTypeIdentity = _targetType;
			if (_priority.HasValue)
			{
				changesHeader.AFPriority = _priority.Value;
			}
			else
			{
				changesHeader.Priority = 255;
			}
			changesHeader.UpdateStatus = _updateStatus;
			changesHeader.AFStatus = _status;
			changesHeader.ErrorMessage = _errorMessage;
			if (_resendInterval.HasValue)
			{
				changesHeader.ResendInterval = _resendInterval.Value.Ticks;
			}
			else
			{
				// -1 ticks is the wire marker for "not overridden". UpdateHeaderImplementation
				// maps -1 back to null, so the value falls back to the template's interval.
				changesHeader.ResendInterval = -1;
			}
			if (_expirationPeriod.HasValue)
			{
				changesHeader.ExpirationPeriod = _expirationPeriod.Value.Ticks;
			}
			else
			{
				changesHeader.ExpirationPeriod = -1;
			}
			if (_nonrepetitionInterval.HasValue)
			{
				changesHeader.NonrepititionInterval = _nonrepetitionInterval.Value.Ticks;
			}
			else
			{
				changesHeader.NonrepititionInterval = -1;
			}
			// ChangeOnly is sent twice. The plain bool defaults to true, while the tri-state field
			// keeps "not overridden" (None) apart from an explicit true or false.
			changesHeader.ChangeOnly = _changeOnly ?? true;
			if (_changeOnly == null)
			{
				changesHeader.ChangeOnlyOverridableValue = dcOverridableBool.None;
			}
			else if (_changeOnly.Value)
			{
				changesHeader.ChangeOnlyOverridableValue = dcOverridableBool.True;
			}
			else
			{
				changesHeader.ChangeOnlyOverridableValue = dcOverridableBool.False;
			}
			if (_fallingBehindOption.HasValue)
			{
				changesHeader.FallingBehindOption = _fallingBehindOption.Value;
			}
			else
			{
				// 255 means "inherit from template" on the wire. This is why the
				// FallingBehindOption setter rejects 255 as a real value and limits it to 0..254.
				changesHeader.FallingBehindOption = 255;
			}
			if (_minAcknowledgements.HasValue)
			{
				changesHeader.MinAcknowledgements = _minAcknowledgements.Value;
			}
			else
			{
				// -1 marks an unset MinAcknowledgements. The setter rejects negative values, so -1
				// cannot clash with a real count.
				changesHeader.MinAcknowledgements = -1;
			}

			if (!IsDeleted)
			{
				dcNotification changesData = (dcNotification)changes;
				_notificationContacts?.GetChanges(changesData, changesHeader);
				_contents?.GetChanges(changesData, changesHeader);

				// Synchronize from forward-compatible fields to versioned fields
				changesData.NotificationContacts = changesData.NotificationContactList.ToArray();
				changesData.NotificationContents = changesData.NotificationContentList.ToArray();
			}
		}

		internal override bool UpdateHeaderImplementation(IdcObjectData data, IdcObjectHeader header)
		{
			bool changed = base.UpdateHeaderImplementation(data, header);

			dcNotificationHeader notifHeader = header as dcNotificationHeader;
			if (notifHeader != null)
			{
				bool exists = NotificationTemplate != null;
				if (IsDeleted)
				{
					_analysis = null;
					return true;
				}

				if (_analysisID != notifHeader.AnalysisID)
				{
					SetBool(ref changed);
					_analysis = null;
					_analysisID = notifHeader.AnalysisID;
				}

				if (_targetID != notifHeader.TargetID)
				{
					SetBool(ref changed);
					_target = null;
					_targetID = notifHeader.TargetID;
				}

				if (_targetType != notifHeader.TargetTypeIdentity)
				{
					SetBool(ref changed);
					_target = null;
					_targetType = notifHeader.TargetTypeIdentity;
				}

				// When the server says "inherit", the local override is cleared. The change is
				// flagged only if a template exists to inherit from, because without one the
				// visible value reads as default either way.
				if (notifHeader.Priority == 255)
				{
					if (exists && _priority.HasValue)
					{
						SetBool(ref changed);
					}
					_priority = null;
				}
				else
				{
					if (_priority != notifHeader.AFPriority)
					{
						SetBool(ref changed);
						_priority = notifHeader.AFPriority;
					}
				}

				if (_status != notifHeader.AFStatus)
				{
					SetBool(ref changed);
					_status = notifHeader.AFStatus;
				}

				if (!_errorMessage.StringCompare(notifHeader.ErrorMessage, true))
				{
					SetBool(ref changed);
					_errorMessage = notifHeader.ErrorMessage;
				}

				if (notifHeader.ResendInterval == -1)
				{
					if (exists && _resendInterval.HasValue)
					{
						SetBool(ref changed);
					}
					_resendInterval = null;
				}
				else
				{
					TimeSpan timeSpan = new TimeSpan(notifHeader.ResendInterval);
					if (_resendInterval != timeSpan)
					{
						SetBool(ref changed);
						_resendInterval = timeSpan;
					}
				}

				if (notifHeader.ExpirationPeriod == -1)
				{
					if (exists && _expirationPeriod.HasValue)
					{
						SetBool(ref changed);
					}
					_expirationPeriod = null;
				}
				else
				{
					TimeSpan timeSpan = new TimeSpan(notifHeader.ExpirationPeriod);
					if (_expirationPeriod != timeSpan)
					{
						SetBool(ref changed);
						_expirationPeriod = timeSpan;
					}
				}

				if (notifHeader.NonrepititionInterval == -1)
				{
					if (exists && _nonrepetitionInterval.HasValue)
					{
						SetBool(ref changed);
					}
					_nonrepetitionInterval = null;
				}
				else
				{
					TimeSpan timeSpan = new TimeSpan(notifHeader.NonrepititionInterval);
					if (_nonrepetitionInterval != timeSpan)
					{
						SetBool(ref changed);
						_nonrepetitionInterval = timeSpan;
					}
				}

				// needUpdate is true when the local tri-state ChangeOnly disagrees with the
				// server's None/True/False. For example, local null against server True gives
				// needUpdate = true.
				bool needUpdate;
				if (_changeOnly == null)
				{
					needUpdate = notifHeader.ChangeOnlyOverridableValue != dcOverridableBool.None;
				}
				else
				{
					needUpdate = _changeOnly.Value && notifHeader.ChangeOnlyOverridableValue != dcOverridableBool.True ||
						!_changeOnly.Value && notifHeader.ChangeOnlyOverridableValue != dcOverridableBool.False;
				}

				if (needUpdate)
				{
					// The server says "inherit" and a template exists, so the override is dropped.
					// When there is no template, the else branch also sets null but always flags a
					// change.
					if (exists && notifHeader.ChangeOnlyOverridableValue == dcOverridableBool.None)
					{
						if (_changeOnly.HasValue)
						{
							SetBool(ref changed);
							_changeOnly = null;
						}
					}
					else
					{
						SetBool(ref changed);
						if (notifHeader.ChangeOnlyOverridableValue == dcOverridableBool.None)
						{
							_changeOnly = null;
						}
						else if (notifHeader.ChangeOnlyOverridableValue == dcOverridableBool.True)
						{
							_changeOnly = true;
						}
						else
						{
							_changeOnly = false;
						}
					}
				}

				if (notifHeader.FallingBehindOption == 255)
				{
					if (exists && _fallingBehindOption.HasValue)
					{
						SetBool(ref changed);
					}
					_fallingBehindOption = null;
				}
				else if (_fallingBehindOption != notifHeader.FallingBehindOption)
				{
					SetBool(ref changed);
					_fallingBehindOption = notifHeader.FallingBehindOption;
				}

				// Schema version 0 headers carry no usable MinAcknowledgements. For those,
				// UpdateData takes the value from the legacy group contact instead.
				if (notifHeader.SchemaVersion != 0)
				{
					if (notifHeader.MinAcknowledgements == -1)
					{
						if (exists && _minAcknowledgements.HasValue)
						{
							SetBool(ref changed);
						}
						_minAcknowledgements = null;
					}
					else if (_minAcknowledgements != notifHeader.MinAcknowledgements)
					{
						SetBool(ref changed);
						_minAcknowledgements = notifHeader.MinAcknowledgements;
					}
                }
			}

			_security.UpdateSecurityInfo(header as IdcSecurityHeader);
			_transactable.UpdateCheckOutInfo(header as IdcCheckOutInfoHeader);

			return changed;
		}

		internal override bool UpdateData(IdcObjectData data, IdcObjectHeader header, bool raiseEvents, bool inLoad)
		{
			bool changed = false;
			// StartUpdateInProgress guards against re-entry. If an update is already running, this
			// call changes nothing and returns false.
			if (AFTransactable.StartUpdateInProgress())
			{
				try
				{
					dcNotification notifdata = data as dcNotification;
					dcNotificationHeader notifHeader = header as dcNotificationHeader;
					// For schema version 0, the legacy layout has a single root Group contact.
					// That contact becomes the primary contact, its acknowledgement count moves to
					// the notification, and its direct children are lifted to root level by
					// clearing their ParentID. The group itself is dropped from the list.
					if (notifHeader != null && notifHeader.SchemaVersion == 0)
					{
#pragma warning disable CS0612 // Legacy import support
						// Create temporary list of all contacts except the group contact
						dcNotificationContact groupContact = null;
						if (notifdata.NotificationContacts != null)
						{
							foreach (dcNotificationContact ctct in notifdata.NotificationContacts)
							{
								if (ctct.ParentID == Guid.Empty && ctct.NotificationContactType == AFNotificationContactType.Group)
								{
									groupContact = ctct;
									break;
								}
							}
						}

						if (groupContact != null)
						{
							// Update NotificationContact/MinimumAcknowledgements to match data from group contact.
							PrimaryContactID = groupContact.ID;
							int acks = groupContact.MinAcknowledgements;
							if (acks == -1)
							{
								if (_minAcknowledgements.HasValue)
								{
									SetBool(ref changed);
								}
								_minAcknowledgements = null;
							}
							else if (_minAcknowledgements.GetValueOrDefault() != acks)
							{
								SetBool(ref changed);
								_minAcknowledgements = acks;
							}

							// Capacity is Length - 1 because the group contact is excluded. Root
							// contacts other than the group are dropped as well, since only
							// entries with a non-empty ParentID are kept.
							List<dcNotificationContact> list = new List<dcNotificationContact>(notifdata.NotificationContacts.Length - 1);
							foreach (dcNotificationContact ctct in notifdata.NotificationContacts)
							{
								if (ctct.ParentID != Guid.Empty)
								{
									if (ctct.ParentID == groupContact.ID)
									{
										ctct.ParentID = Guid.Empty;
									}
									list.Add(ctct);
								}
							}
							notifdata.NotificationContacts = list.ToArray();
                        }
#pragma warning restore CS0612
					}

					changed = base.UpdateData(data, header, raiseEvents, inLoad);

					// Header wasn't passed along to children, so do load here
					if (!IsDeleted)
					{
						CreateSubCollections();

						// When a template is present, only contacts and contents not defined by
						// the template are loaded from the data, so template-defined children are
						// not duplicated.
						AFCollectionMode mode = AFCollection.AddRaiseEventsAndInLoad(AFCollectionMode.Full, raiseEvents, inLoad);
						if (Template != null)
						{
							mode |= AFCollectionMode.NotDefinedByTemplate;
						}

						if (_notificationContacts.Load(data, notifdata.NotificationContacts, notifdata.NotificationContactDict, Guid.Empty, mode))
						{
							SetBool(ref changed);
						}
						if (_contents.Load(data, notifdata.NotificationContents, mode))
						{
							SetBool(ref changed);
						}
					}
				}
				finally
				{
					AFTransactable.FinishUpdateInProgress();
				}
			}
			return changed;
		}

		/// <summary>
		/// Builds an analysis from the template only when none is bound yet, after checking that
		/// the target matches the analysis template's target type. Contacts and contents are then
		/// copied from the template. The result is always false.
		/// </summary>
		internal bool InitializeFromTemplate(AFNotificationTemplate template, AFBaseElement target, IdcBaseElement data)
		{
			bool changed = false;
			if (template != null)
			{
				CreateSubCollections();

				if (_analysisID == Guid.Empty)
				{
					AFAnalysisTemplate anTmpl = template.AnalysisTemplate;
					if (anTmpl != null)
					{
						if ((target != null) && (anTmpl.Target != null) && !(target.IsTypeOf(anTmpl.Target)))
						{
							throw new ArgumentException(OSIsoft.AF.Properties.Resources.ERR_INVALID_ANALYSIS_TARGET.FormatString(target.FriendlyName(), anTmpl.Target.FriendlyName(), FriendlyName(true)));
						}
						_analysis = new AFAnalysis(Database, Name, anTmpl);
						_analysis.Notification = this;
						_analysis.Target = target;
						_analysisID = _analysis.ID;
					}
				}
				template.CreateContacts(true, null, null, NotificationContacts, data);
				template.CreateContents(true, null, null, Contents, data);
			}
			return changed;
		}

		internal bool IsContentsLoaded => (_contents != null && _contents.IsLoaded);

		/// <summary>
		/// Reference collections with non-notification headers resolve by ID. Otherwise, a cached
		/// object has its header refreshed if newer, and a missing one is created from the data.
		/// </summary>
		internal static AFNotification CreateLoadItem(PISystem system, AFDatabase database, AFCollection parentCollection, IdcObjectData data, IdcObjectHeader header, AFCollectionType collType, AFTime queryDate)
		{
			if (!(header is dcNotificationHeader) && collType.IsFlagSet(AFCollectionType.RefCollection))
			{
				return FindNotification(system, header.UniqueID, queryDate);
			}

			AFNotification notification = system.Manager.Notifications.FindObject(queryDate, header.UniqueID, true);
			if (notification != null)
			{
				notification.UpdateHeaderIfNewer(data, header);
				return notification;
			}

			notification = Create<AFNotification>(system, database, parentCollection, data, header, queryDate);
			return notification;
		}

		internal static void LoadReferencedObjects(PISystem system, ICollection<Guid> ids, AFTime queryDate, bool loadAnalyses = true, List<AFObject> objList = null, AFNamedCollectionList<AFNotification> list = null, bool refreshOnly = false)
		{
			if (ids == null || ids.Count <= 0)
			{
				return;
			}

			// IDs are requested in pages of at most AFGlobalSettings.CollectionPageSize. For
			// example, 2500 IDs with a page size of 1000 give buffers of 1000, 1000 and then 500,
			// because the buffer is reallocated down to the remainder.
			int remaining = ids.Count;
			Guid[] idBuffer = new Guid[Math.Min(remaining, AFGlobalSettings.CollectionPageSize)];
			IEnumerator<Guid> idEnumerator = ids.GetEnumerator();

			do
			{
				if (remaining < idBuffer.Length)
				{
					idBuffer = new Guid[remaining];
				}

				// If the enumerator runs out early, for example because the collection is shorter
				// than its Count, the loop stops instead of sending a partly filled buffer.
				if (!AFSupport.GetNextIDChunck(idEnumerator, idBuffer))
				{
					break;
				}

				remaining -= idBuffer.Length;

				dcNotification[] data;
				using (AFSerialProxy proxy = system.GetProxy(false))
				{
					data = proxy.GetNotifications(idBuffer);
				}

				if (data != null && data.Length > 0)
				{
					// refreshOnly skips resolving dependencies, namely templates, analyses,
					// targets and contact templates, and only reloads the notifications
					// themselves.
					if (!refreshOnly)
					{
						bool createdList = false;
						if (objList == null)
						{
							createdList = true;
							objList = new List<AFObject>();
						}

						AFElement.LoadReferencedTemplates(system, data, queryDate, objList);

						HashSet<Guid> analysisIds = loadAnalyses ? new HashSet<Guid>() : null;
						HashSet<Guid> elemIds = loadAnalyses ? new HashSet<Guid>() : null;
						HashSet<Guid> contactIds = new HashSet<Guid>();
						// idsMap is shared across analyses, elements and contact templates in one
						// page. Each ID is looked up at most once, which relies on GUIDs not
						// colliding across these types.
						HashSet<Guid> idsMap = new HashSet<Guid>();

						// Make list of IDs to load
						foreach (dcNotification dataItem in data)
						{
							if (dataItem == null || dataItem.Header == null || dataItem.Header.ID == Guid.Empty)
							{
								continue;
							}

							dcNotificationHeader header = dataItem.Header;

							if (loadAnalyses)
							{
								Guid analysisId = header.AnalysisID;
								if (analysisId != Guid.Empty && !idsMap.Contains(analysisId))
								{
									AFAnalysis analysis = system.Manager.Analyses.FindObject(queryDate, analysisId, true);
									idsMap.Add(analysisId);
									if (analysis == null || analysis.IsLoaded == false)
									{
										analysisIds.Add(analysisId);
									}
									else if (!analysis.IsDeleted)
									{
										objList.Add(analysis);
									}

									// Element targets are queued only for analyses already in the
									// cache. Targets of analyses that are not yet cached are
									// collected through elemIds during
									// AFAnalysis.LoadReferencedObjects.
									if (analysis != null && !analysis.IsDeleted && analysis.TargetID != Guid.Empty)
									{
										if (analysis.TargetType == AFIdentity.Element || analysis.TargetType == AFIdentity.Model)
										{
											if (!idsMap.Contains(analysis.TargetID))
											{
												AFElement element = system.Manager.Elements.FindObject(queryDate, analysis.TargetID, true);
												idsMap.Add(analysis.TargetID);
												if (element == null || element.IsLoaded == false)
												{
													elemIds.Add(analysis.TargetID);
												}
												else if (!element.IsDeleted)
												{
													objList.Add(element);
												}
											}
										}
									}
								}
							}

							if (dataItem.NotificationContacts != null)
							{
								foreach (dcNotificationContact contactDataItem in dataItem.NotificationContacts)
								{
									Guid contactId = contactDataItem.TemplateID;
									if (contactId != Guid.Empty && !idsMap.Contains(contactId))
									{
										AFNotificationContactTemplate contact = system.Manager.NotificationContactTemplates.FindObject(queryDate, contactId, true);
										// A contact template ID goes into idsMap only when it
										// still has to be loaded. As a result, a cached template
										// can be added to objList more than once in the same page.
										if (contact == null || contact.IsLoaded == false)
										{
											idsMap.Add(contactId);
											contactIds.Add(contactId);
										}
										else if (!contact.IsDeleted)
										{
											objList.Add(contact);
										}
									}
								}
							}
						}
						if (loadAnalyses)
						{
							if (analysisIds.Count > 0)
							{
								AFAnalysis.LoadReferencedObjects(system, analysisIds, queryDate, objList, idsMap, elemIds, refreshOnly: false);
							}
							if (elemIds.Count > 0)
							{
								AFElement.LoadReferencedObjects(system, elemIds, queryDate, objList, refreshOnly: false);
							}
						}
						if (contactIds.Count > 0)
						{
							AFNotificationContactTemplate.LoadReferencedObjects(system, contactIds, objList, refreshOnly: false);
						}
						if (createdList && objList.Count > 0)
						{
							AFCache.SponsorCreated(objList);
						}
					}

					// Results are matched to requests by position. A slot with an empty header
					// means the server returned nothing for that ID, so the cached copy, if any,
					// is marked deleted and evicted.
					for (int x = 0; x < idBuffer.Length; x++)
					{
						if (x >= data.Length)
						{	// References were not returned.
							break;
						}

						dcNotification dataItem = data[x];
						if ((dataItem?.Header?.ID ?? Guid.Empty) == Guid.Empty)
						{	// No data was returned for this item and its header is empty.
							AFNotification notification = system.Manager.Notifications.FindObject(queryDate, idBuffer[x], true);
							if (notification != null && !notification.IsDeleted)
							{
								if (AFETWTrace.IsCacheVerboseEnabled)
								{
									AFETWTrace.Write(OSIsoft.AF.Properties.NonTranslatable.ETW_ATTEMPT_LOAD_DELETED_OBJECT, notification);
								}

								notification.IsDeleted = true;
								// Remove from local cache collection
								system.Manager.Notifications.RemoveObject(notification, true);
								notification.AddChangedEvent(AFChangeAction.Delete);
							}
							continue;
						}

						AFNotification newNotification = system.Manager.Notifications.FindObject(queryDate, dataItem.Header.ID, true);
						if (newNotification != null)
						{
							// Notify transactable data has been updated
							newNotification.AFTransactable.Load(dataItem);
							if (refreshOnly)
							{
								newNotification.AfterRefresh(true);
							}
						}
						else
						{
							// Create the object from the data
							newNotification = Create<AFNotification>(system, null, null, dataItem, dataItem.Header, queryDate);
							if (newNotification == null)
							{
								if (AFETWTrace.IsCacheVerboseEnabled)
								{
									AFETWTrace.Write(OSIsoft.AF.Properties.NonTranslatable.ETW_ATTEMPT_LOAD_DELETED_OBJECT, newNotification);
								}
								continue;
							}
						}

						// Append to collection if needed
						if (list != null)
						{
							list.Add(newNotification);
						}
						else if (objList != null)
						{
							objList.Add(newNotification);
						}
					}
				}
			}
			while (remaining > 0);
		}
	}
}
