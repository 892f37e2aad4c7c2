/*
 * Holds the settings that analyses for an element template are built from: name, description,
 * group order, output time, links to case, notification and target templates, time-rule and
 * analysis-rule plug-in settings, categories and extended properties. Template and plug-in links
 * are stored as a Guid until first use, then swapped in place for the resolved object, and rule
 * instances are created lazily under a lock on the transactable. Server data enters through
 * Create, UpdateData and UpdateHeaderImplementation and leaves through GetChanges and the
 * RemoteCheckIn helpers. Setters check the object out first and wrap each change in
 * InitEventItems/RaiseEventItems so change events are raised once. Static helpers find, check out,
 * delete and batch-load templates, and import/export code maps the same properties to XML and CSV.
 */
using System;
using System.Collections.Generic;
using System.Collections.Specialized;
using System.Diagnostics;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Xml;
using OSIsoft.AF;
using OSIsoft.AF.Diagnostics;
using OSIsoft.AF.Asset;
using OSIsoft.AF.Notification;
using OSIsoft.AF.Properties;
using OSIsoft.AF.Support;
using OSIsoft.AF.Time;
using OSIsoft.AF.Service;

namespace OSIsoft.AF.Analysis
{
	/// <summary>
	/// The AFAnalysisTemplate object contains the information needed to create an analysis for an AFElementTemplate.
	/// </summary>
    [Serializable]
	public sealed class AFAnalysisTemplate : AFObject, IAFTransactable, IAFChangedEvent, IAFSecurable, IAFNamedObject, IAFObjectDescription, IAFCategories, IComparable<AFAnalysisTemplate>
	{
        /// <summary>
        /// Lazily built object returned by None; its ID is replaced by the server's none ID after
        /// construction.
        /// </summary>
        private static AFAnalysisTemplate _none;

        /// <summary>
        /// Raw description from the server or a setter; the Description getter turns null into an
        /// empty string.
        /// </summary>
        private string _description;
        /// <summary>
        /// Semicolon-delimited category names from the header, used by CategoriesString until the
        /// full data is loaded, and rebuilt by GetChanges before each check-in.
        /// </summary>
        private string _categoriesString;
        /// <summary>
        /// Holds either a Guid, as read from a server header, or the resolved AFElementTemplate;
        /// GetCaseTemplate replaces the Guid with the object once it is found, and CaseTemplateID
        /// reads the ID from either form.
        /// </summary>
        private object _caseTemplateOrID;
        /// <summary>
        /// Same Guid-or-object form as the case template link; resolved by GetNotificationTemplate
        /// and read without resolving by NotificationTemplateID and HasNotificationTemplate.
        /// </summary>
        private object _notificationTemplateOrID;
        /// <summary>
        /// Same Guid-or-object form for the target element template; GetTarget resolves it,
        /// SetReferencedObjects swaps a Guid for a cached template after a batch load, and
        /// SetTarget stores the object directly.
        /// </summary>
        private object _targetOrID;
        /// <summary>
        /// Holds null, a Guid or an AFPlugIn; the TimeRulePlugIn getter swaps a Guid for the
        /// plug-in found in the system's time-rule plug-ins and falls back to the Guid when a
        /// cached plug-in has been deleted.
        /// </summary>
        private object _timeRulePlugInOrID;
        /// <summary>
        /// Configuration text handed to the time-rule plug-in when its instance is created; pushed
        /// into an existing instance only by UpdateTimeRuleInfo.
        /// </summary>
        private string _timeRuleConfigString;
        private bool _timeRuleMergeDuplicatedItems;
        /// <summary>
        /// Serialized form of the time rule's extra data, sent to the server as is;
        /// TimeRuleAdditionalInfo deserializes it into the field below on first read.
        /// </summary>
        private byte[] _timeRuleRawAdditionalInfo;
        /// <summary>
        /// Same null/Guid/AFPlugIn form as the time-rule plug-in field, resolved by
        /// AnalysisRulePlugIn against the system's analysis-rule plug-ins.
        /// </summary>
        private object _analysisRulePlugInOrID;
        private string _analysisRuleConfigString;
        private string _analysisRuleVariableMapping;
        /// <summary>
        /// Header flag for child analysis rules; AnalysisRuleHasChildren overwrites it from the
        /// live rule instance whenever one exists.
        /// </summary>
        private bool _analysisRuleHasChildren;
        /// <summary>
        /// Execution order of analyses built from this template; the GroupID setter rejects
        /// negatives, so valid values run from 0 to 32767.
        /// </summary>
        private Int16 _groupID;
        private string _outputTime;
        /// <summary>
        /// Created in every constructor; besides tracking check-out and dirty state it is the
        /// object locked while plug-ins, rule instances and extended properties are created.
        /// </summary>
        private readonly AFTransactable _transactable;
        private readonly AFSecurity _security;
        /// <summary>
        /// Created on first read of TimeRule; set to null, with the old instance flagged deleted,
        /// whenever the time-rule plug-in changes so the next read builds a fresh one.
        /// </summary>
        private AFTimeRule _timeRule;
        /// <summary>
        /// Deserialized cache of the raw additional info; cleared whenever the raw bytes change so
        /// it is rebuilt from them.
        /// </summary>
        private object _timeRuleAdditionalInfo;
        /// <summary>
        /// Created on first read of AnalysisRule and discarded the same way as the time rule when
        /// the analysis-rule plug-in changes.
        /// </summary>
        private AFAnalysisRule _analysisRule;
        private AFCategories _categories;
        /// <summary>
        /// Stays null until extended properties are read, imported or received from the server, so
        /// checks against null mean none have been created yet.
        /// </summary>
        private AFExtendedProperties _extendedProperties;

        /// <summary>
        /// Reentrancy guard shared by the TimeRule and AnalysisRule getters; while one rule is
        /// being created the other getter will not start creating its own and returns its current
        /// value, which may be null.
        /// </summary>
        private bool _isLoadingPlugIn;

        private const string XML_DESCRIPTION_COL = "Description";
        /// <summary>
        /// Column name used for the description in CSV export, CSV import and the CSV column list.
        /// </summary>
        internal const string CSV_DESCRIPTION_COL = "Description";

        /// <summary>
        /// Fixed identity that the AFObject base uses for this type, also passed to AFGuid when new
        /// IDs are generated.
        /// </summary>
        internal override AFIdentity StorageForIdentity
        {
            get { return AFIdentity.AnalysisTemplate; }
        }

        /// <summary>
        /// Backing store for the name that the AFObject base reads and writes; every constructor
        /// sets it before anything else.
        /// </summary>
        internal sealed override AFName StorageForName
        {
            get;
            set;
        }

        internal override bool StorageForIsDeleted
        {
            get;
            set;
        }

        internal override AFBasicSecurityRights StorageForBasicSecurityRights
        {
            get;
            set;
        }

        /// <summary>
        /// Constructs a new AFAnalysisTemplate
        /// </summary>
        public AFAnalysisTemplate()
            : this("*")
		{
		}
		
		/// <summary>
		/// Constructs a new AFAnalysisTemplate
		/// </summary>
		/// <param name="name">The name of the AFAnalysisTemplate</param>
		public AFAnalysisTemplate(string name)
            : this(AFGuid.NewGuid(AFIdentity.AnalysisTemplate, null), name, false)
		{
		}

        /// <summary>
        /// Defaults to true for new templates; header data overwrites it only when the server's
        /// compatibility number is at least 2800000.
        /// </summary>
        private bool _createEnabled = true;

		/// <summary>
		/// Used by the public constructors and by Create when only an untyped header is available;
		/// outside a load it checks the new template out at once so it can be edited, and it always
		/// creates the categories collection.
		/// </summary>
		private AFAnalysisTemplate(Guid id, string name, bool inLoad) 
            : base(id)
		{
			// The name is stored before the transactable is built, as the other constructors also
			// do.
			StorageForName = AFName.Create(this, name, inLoad);
			_transactable = new AFTransactable(this);
			_security = new AFSecurity(this);

			// Loaded objects come from the server already persisted, so only objects created by
			// callers are checked out here.
			if (!inLoad)
			{
				this.CheckOut();
			}
            CreateSubCollections();
		}

		/// <summary>
		/// Builds a template inside a parent collection and registers it with the system's cache;
		/// callers must use the returned object, which may be an instance already cached under the
		/// same key.
		/// </summary>
		internal static AFAnalysisTemplate Create(AFCollection parentCollection, Guid id, string name, bool inLoad)
		{
			AFAnalysisTemplate result = new AFAnalysisTemplate(parentCollection, id, name, inLoad);
            // When the template has no PISystem yet there is no cache to register with, so the new
            // object is returned unregistered.
            return result.PISystem?.Manager.AnalysisTemplates.AddObjectOrUseExisting(result) ?? result;
		}

        /// <summary>
        /// Unlike the constructor above, categories are only created here outside a load; loaded
        /// objects get them later from UpdateData, which calls CreateSubCollections.
        /// </summary>
        private AFAnalysisTemplate(AFCollection parentCollection, Guid id, string name, bool inLoad) 
            : base(parentCollection, id)
		{
			StorageForName = AFName.Create(this, name, inLoad);
			// The extra arguments mark the transactable as being loaded when inLoad is true; no
			// full load is claimed.
			_transactable = new AFTransactable(this, inLoad, false);
			_security = new AFSecurity(this);

            // A template being loaded is neither checked out nor given sub-collections here.
            if (!inLoad)
			{
				CheckOut();
                CreateSubCollections();
			}
        }

        /// <summary>
        /// Turns server data into a cached template: a dcAnalysisTemplate gives a full load,
        /// anything else only a header update. The result is always passed through the cache, so an
        /// already-cached instance for the same key wins over the one built here.
        /// </summary>
        internal static AFAnalysisTemplate Create(PISystem system, AFDatabase database, AFCollection parentCollection, IdcObjectData data, IdcObjectHeader header, AFTime queryDate)
        {			
            dcAnalysisTemplate newData = data as dcAnalysisTemplate;
            dcAnalysisTemplateHeader typedHeader = header as dcAnalysisTemplateHeader;
            // A full load is chosen only when the data object is a dcAnalysisTemplate; a null or
            // other data type makes this a header-only load.
            bool fullLoad = newData != null;

            AFAnalysisTemplate result = null;
            try
            {
                // An untyped header carries no database ID, so the simpler constructor is used in
                // load mode and the database is filled in from the argument below.
                if (typedHeader == null)
                {
                    result = new AFAnalysisTemplate(header.UniqueID, header.Name, true);
                }
                else
                {
                    result = new AFAnalysisTemplate(system, typedHeader, queryDate, fullLoad);
                }
            }
            catch (System.Security.SecurityException)
            {
                // A caller without a database gets null instead of the security exception;
                // FindAnalysisTemplate and LoadReferencedObjects pass a null database and treat a
                // null result as not found.
                if (database == null)
                {
                    return null;
                }
                throw;
            }

			// The typed-header constructor already sets the database from the header, so the
			// argument is used only as a fallback.
			if (result.Database == null)
			{
				result.MyDatabase = database;
			}

            if (result.PISystem == null)
            {
                result.PISystem = system;
            }

            if (parentCollection != null)
            {
                result.MyParentCollection = parentCollection;
            }

            // Events are not raised and the object is treated as in load, so applying server data
            // does not mark the template dirty.
            if (fullLoad)
            {
                result.UpdateData(data, header, false, true);
            }
            else
            {
                result.UpdateHeader(data, header);
            }

            // AddObjectOrUseExisting may return a different instance than result; that instance is
            // the one every caller sees.
            return system.Manager.AnalysisTemplates.AddObjectOrUseExisting(result);
        }

        /// <summary>
        /// Builds a template from a typed header: the ID, name and database come from the header at
        /// queryDate, no check-out happens, and the categories collection is left to UpdateData.
        /// </summary>
        private AFAnalysisTemplate(PISystem system, dcAnalysisTemplateHeader header, AFTime queryDate, bool fullLoad) 
            : base(header.ID)
        {
            StorageForName = AFName.Create(header.Name);
            // The database version chosen depends on queryDate, so templates read as of a past
            // time bind to that database version.
            SetMyDatabase(system, header.DatabaseID, queryDate);
			
            _transactable = new AFTransactable(this, true, fullLoad);
            _security = new AFSecurity(this);
        }

        /// <summary>
        /// Safe to call more than once; an existing categories collection is kept.
        /// </summary>
        private void CreateSubCollections()
        {
            if (_categories == null)
            {
                _categories = new AFCategories(AFCollectionType.RefSubCollection, this);
            }
        }

        /// <summary>
        /// Renames the template only when its current name matches oldNotificationName, checking it
        /// out first so the rename is recorded as an edit.
        /// </summary>
        internal void UpdateName(string oldNotificationName, string newNotificationName)
        {
            if (AFSupport.StringCompare(oldNotificationName, Name, true))
            {
                AutoCheckOut(null, false, true, true, true);

                SetMyName(newNotificationName, false, false, true);
            }
        }

        /// <summary>
        /// Returns false when a rule is already being created, which makes the calling getter skip
        /// creation and return whatever instance it already holds.
        /// </summary>
        private bool StartLoadingPlugIn()
        {
            if (_isLoadingPlugIn)
            {
                return false;
            }

            _isLoadingPlugIn = true;
            return true;
        }

        /// <summary>
        /// Always called from a finally block so a throwing plug-in does not leave the guard set
        /// and block later creation.
        /// </summary>
        private void FinishLoadingPlugIn()
        {
            _isLoadingPlugIn = false;
        }

        #region IAFTransactable Members

        /// <summary>
        /// Occurs when the AFAnalysisTemplate changes.  Change includes state changes and property changes.
        /// </summary>
        public event EventHandler<AFChangedEventArgs> Changed
        {
            [DebuggerStepThrough]
            add
            {
                // Handlers live on the transactable, so every change it reports reaches
                // subscribers of this event.
                _transactable.Changed += value; 

                // Tracing of handler registration happens only when ETW events are on, so it costs
                // nothing otherwise.
                if (AFETWTrace.IsEventsEnabled)
                {
                    _transactable.WriteAddChangedEventHandler(value);
                }
            }

            [DebuggerStepThrough]
            remove
            {
                _transactable.Changed -= value; 

                if (AFETWTrace.IsEventsEnabled)
                {
                    _transactable.WriteRemoveChangedEventHandler(value);
                }
            }
        }

        internal override AFTransactable AFTransactable
        {
            get { return _transactable; }
        }

        bool IAFTransactable.IsSystemDefined
        {
            get { return _transactable.IsSystemDefined; }
        }

        /// <summary>
        /// Indicates whether the AFAnalysisTemplate is a new template and has not been checked in to the AF Server.
        /// </summary>
		public bool IsNew
		{
			get { return _transactable.IsNew; }
		}

        /// <summary>
        /// Indicates whether the AFAnalysisTemplate has been modified since the last time it was checked in to the AF Server.
        /// </summary>
		public bool IsDirty
		{
			get { return _transactable.IsDirty; }
		}

		AFTime IAFTransactable.CreationDate
		{
			get { return _transactable.CreationDate; }
		}

		AFTime IAFTransactable.ModifyDate
		{
			get { return _transactable.ModifyDate; }
		}

		int IAFTransactable.RevisionNumber
		{
			get { return _transactable.RevisionNumber; }
		}

        /// <summary>
        /// Gets Check Out Information.  A null return value indicates the AFAnalysisTemplate is currently not checked out.
        /// </summary>
        public AFCheckOutInfo CheckOutInfo
        {
            get { return _transactable.CheckOutInfo; }
        }

        /// <summary>
        /// Check in all objects that are checked out by the session.
        /// </summary>
        public void CheckIn()
		{
			_transactable.CheckIn();
		}

		/// <summary>
		/// Checks out the AFAnalysisTemplate.
		/// </summary>
		/// <remarks>
		/// The return value will be true when the AFAnalysisTemplate is successfully checked out, 
		/// otherwise CheckOutInfo will contain an error if the check out is unsuccessful.
		/// </remarks>
		public bool CheckOut()
		{
			return _transactable.CheckOut();
		}

		/// <summary>
		/// Undo check out the AFAnalysisTemplate.
		/// </summary>
		/// <param name="force">
		/// Forces the undo check out of an AFAnalysisTemplate that is checked out to another user or session.
		/// </param>
		public void UndoCheckOut(bool force)
		{
			// The current target, read without a header load, is passed as context;
			// AfterUndoCheckOut compares it with the target restored by the undo.
			_transactable.UndoCheckOut(force, GetTarget(true));
		}

		/// <summary>
		/// Applies all changes including any unapplied changes that are currently checked out.
		/// </summary>
	    public void ApplyChanges()
		{
			_transactable.ApplyChanges();
		}

		/// <summary>
		/// Refreshes the latest version of the AFAnalysisTemplate from the AF Server.
		/// </summary>
	    public void Refresh()
		{
			// Both flags are passed as false to the transactable's refresh; AfterRefresh runs
			// afterwards and refreshes dependent analyses when data changed.
			_transactable.Refresh(false, false);
		}

        /// <summary>
        /// Returns false rather than throwing when the transactable is missing.
        /// </summary>
        internal bool IsLoaded
        {
            get { return _transactable != null && _transactable.IsLoaded; }
        }

        /// <summary>
        /// After the base bookkeeping, asks the system to refresh analyses built from this
        /// template, but only for a template that existed on the server and had unsaved changes.
        /// </summary>
        internal override void UpdateChangedItem(AFProcessChangesList.ProcessMode mode, DateTime modifyDate)
        {
            // Captured before the base call so the decision uses the state the template had when
            // processing started.
            bool isModified = this.IsDirty && !this.IsNew;

            base.UpdateChangedItem(mode, modifyDate);

            if (this.PISystem != null && isModified)
            {
				this.PISystem.Manager.Analyses.RefreshAnalyses(this);
            }
        }

        /// <summary>
        /// Undoes the check-out of the linked notification template as well, moves the template
        /// between target element templates if the undo changed its target, then refreshes
        /// dependent analyses.
        /// </summary>
        internal override void AfterUndoCheckOut(bool databaseLevel, bool updateCheckedOutItems, bool force, object context)
        {
            base.AfterUndoCheckOut(databaseLevel, updateCheckedOutItems, force, context);

            // Only a notification template that still has check-out info is undone, passing along
            // the same force flag.
            AFNotificationTemplate notificationTemplate = GetNotificationTemplate(true);
            if (notificationTemplate != null && notificationTemplate.CheckOutInfo != null)
            {
                notificationTemplate.UndoCheckOut(force);
            }

            // The context is the target captured before the undo; a template that is now deleted
            // counts as having no target, so it is only removed from the old one.
            AFElementTemplate oldTarget = context as AFElementTemplate;
            AFElementTemplate newTarget = IsDeleted ? null : GetTarget(false);
            // Reference comparison; when the target did not change nothing is moved.
            if (oldTarget != newTarget)
            {
                if (oldTarget != null && !oldTarget.IsDeleted)
                {
                    oldTarget.RemoveAnalysisTemplate(this, null, true);
                }
                if (newTarget != null && !newTarget.IsDeleted)
                {
                    newTarget.AddAnalysisTemplate(this, true);
                }
            }

			// Dependent analyses are refreshed from the restored template, and the system's
			// refresh batch is closed even if that refresh throws.
			if (this.PISystem != null)
			{
				try
				{
					this.PISystem.Manager.Analyses.RefreshAnalyses(this);
				}
				finally
				{
					// A database-level undo passes false here, leaving the batch open for the
					// caller to finish.
					this.PISystem.Manager.FinishRefreshTransactableItems(!databaseLevel, null);
				}
			}
        }

        /// <summary>
        /// Refreshes dependent analyses only when the refresh actually changed data, then closes
        /// the system's refresh batch in a finally block.
        /// </summary>
        internal override void AfterRefresh(bool wasUpdated)
        {
            base.AfterRefresh(wasUpdated);
            if (wasUpdated && this.PISystem != null)
            {
				try
				{
					this.PISystem.Manager.Analyses.RefreshAnalyses(this);
				}
				finally
				{
					this.PISystem.Manager.FinishRefreshTransactableItems(true, null);
				}
            }
        }

        /// <summary>
        /// Removes a never-saved template from its parent analysis template collection.
        /// </summary>
        internal override void DeleteNewObject(AFCollectionMode mode)
	    {
			this.DeleteNewObject(this.ParentCollection<AFAnalysisTemplates>(), mode);
	    }

	    [DebuggerStepThrough]
		private void LoadHeader(bool checkDeleted)
		{
			if (_transactable != null)
			{
				_transactable.LoadHeader(checkDeleted);
			}
		}

		[DebuggerStepThrough]
		private void Load()
		{
			if (_transactable != null)
			{
				_transactable.Load();
			}
		}

        /// <summary>
        /// Marks the database's analysis template collection and the target's collection as stale
        /// so both are re-queried on next use.
        /// </summary>
        internal override void ReloadParents(bool removeReference, object context)
        {
            if (this.Database != null)
            {
                this.Database.AnalysisTemplates.ResetLastCollUpdate();
            }
            // The target is read without a header load, so a stale or unresolved link is not
            // refreshed from the server first.
            ReloadParents(this.GetTarget(true));
        }

        internal static void ReloadParents(AFElementTemplate target)
        {
            // A target whose analysis template collection was never loaded has nothing stale, so
            // it is left alone rather than forced to load.
            if (target != null && target.IsAnalysisTemplatesLoaded)
            {
                target.AnalysisTemplates.ResetLastCollUpdate();
            }
        }

        /// <summary>
        /// When the server supports notification templates and one is linked, that notification
        /// template is the composition parent; otherwise the base rule applies.
        /// </summary>
        internal override AFObject FindCompositionParent(bool checkedOutOnly)
        {
            if (this.PISystem != null && this.PISystem.Supports(PISystemFeatures.NotificationTemplate))
            {
                AFNotificationTemplate notificationTemplate = GetNotificationTemplate(true);
                if (notificationTemplate != null)
                {
                    return notificationTemplate;
                }
            }

            return base.FindCompositionParent(checkedOutOnly);
        }
        #endregion

        #region AFSecurable Members
        #region AFSecurable Protected Members

        /// <summary>
        /// Internal access that skips the header load performed by the public Security property.
        /// </summary>
        internal override AFSecurity AFSecurity
        {
            get
            {
                return _security;
            }
        }

        /// <summary>
        /// Security data arrives with the header, so a header load is all that is needed.
        /// </summary>
        internal override void LoadSecurity()
        {
            LoadHeader(true);
        }        
        #endregion
        #region AFSecurable Public Members
        /// <summary>
        /// Returns the AFSecurity object, which contains the inheritance and access control entry (ACE) data.
        /// </summary>
        public AFSecurity Security
        {
            [DebuggerStepThrough]
            get
            {
                // The header is loaded first so security read through this property reflects the
                // server copy.
                LoadHeader(true);

                return _security;
            }
        }

        /// <summary>
        /// Returns the AFSecurity object for the specified security item.
        /// </summary>
        /// <param name="securityItem">The security item whose security is requested.</param>
        /// <returns>The AFSecurity object for the default item, otherwise null.</returns>
        [DebuggerStepThrough]
        public AFSecurity GetSecurity(AFSecurityItem securityItem)
        {
            // Only the default security item exists for an analysis template; every other item
            // returns null.
            if (securityItem != AFSecurityItem.Default)
            {
                return null;
            }

            return Security;
        }
        #endregion
        #endregion

        /// <summary>
        /// Implementation of IComparable for sorting.
        /// </summary>
        /// <param name="other">Object to compare to this instance.</param>
        /// <returns>This method returns an integer that indicates the relationship between the current instance and the value parameter.  A return value greater than zero means greater.</returns>
        int IComparable<AFAnalysisTemplate>.CompareTo(AFAnalysisTemplate other)
        {
            // A null other sorts before this template, so this one compares as greater.
            if (other == null)
            {
                return 1;
            }

            // Current-culture, case-insensitive order: "pump" and "Pump" compare as 0.
            return string.Compare(Name, other.Name, StringComparison.CurrentCultureIgnoreCase);
        }

        /// <summary>
        /// Provides access to the singleton none analysis template object.
        /// </summary>
        public static AFAnalysisTemplate None
        {
            get
            {
                // Built on first access through the public constructor, which gives the object a
                // new ID before it is overwritten below.
                if (_none == null)  // Note that the use of double check locking pattern, common with handling singletons, is not necessary in this case.
                {
                    _none = new AFAnalysisTemplate("None");
                    // Replacing the generated ID makes None carry the server's shared none
                    // identifier.
                    _none.ID = dcServerCommon.NoneID;
                }

                return _none;
            }
        }

        #region Public Containment methods
        /// <summary>
        /// Checks out a set of analysis templates.
        /// </summary>
        /// <param name="system">The PISystem to check out the specified templates from.</param>
        /// <param name="ids">The list of GUIDs for the analysis templates to be checked out.</param>
        /// <param name="queryDate">The date on which the analysis templates should or have been checked out. If the parameter is not set, the default value is AFTime.MaxValue.</param>
        /// <returns>AFAnalysisTemplates The checked out analysis template list.</returns>
        public static AFNamedCollectionList<AFAnalysisTemplate> CheckOutAnalysisTemplates(PISystem system, IList<Guid> ids, object queryDate = null)        
        {
            // Throws for a null or deleted system before any ID check.
            CheckNullOrDeleted("system", system);

            // An empty or null list returns an empty collection and makes no server call.
            if (ids == null || ids.Count == 0)
            {
                return new AFNamedCollectionList<AFAnalysisTemplate>(AFIdentity.AnalysisTemplate, system);
            }

            // True when this call started the event batch; RaiseEventItems in the finally block
            // then raises the queued events once.
            bool raised = system.InitEventItems();
            try
            {
                // Servers below this compatibility number have no combined fetch-and-check-out
                // call, so templates are found first and checked out one by one.
                if (system.ServerCompatibilityNumber < 210000000)
                {
                    AFNamedCollectionList<AFAnalysisTemplate> result = FindAnalysisTemplates(system, ids.ToArray(), queryDate);
                    foreach (AFAnalysisTemplate template in result)
                    {
                        template.CheckOut();

                        // When the check-out info shows the template is not checked out in this
                        // session, the per-thread check-out info is updated with false.
                        if (template.CheckOutInfo != null && template.CheckOutInfo.IsCheckedOutThisSession == false)
                        {
                            if (template.AFTransactable != null)
                            {
                                template.AFTransactable.UpdateCheckOutInfoThisThread(false);
                            }
						}
                    }

                    return result;
                }
                else
                {
                    dcAnalysisTemplate[] newData;
                    using (AFSerialProxy proxy = system.GetProxy())
                    {
                        newData = proxy.GetAnalysisTemplates(ids.ToArray(), true); // The second parameter indicates that a check out should be done as well as retrieving the data.
                    }

                    // Resolves the optional query date the same way as the find methods before the
                    // returned data is wrapped.
                    AFTime dateTime = AFTime.ResolveQueryDate(queryDate);
                    // The returned collection is built directly from the checked-out data and is
                    // not auto-checked-out again.
                    AFNamedCollectionList<AFAnalysisTemplate> result = new AFNamedCollectionList<AFAnalysisTemplate>(AFIdentity.AnalysisTemplate, AFCollectionType.NoAutoCheckOutUserDefined, system, newData, dateTime);
                    // Registers the new objects with the cache so they are kept while in use.
                    AFCache.SponsorCreated(result);
                    return result;
                }
			}
			finally
            {
                system.RaiseEventItems(raised);
            }
        }

        /// <summary>
        /// Deletes a set of analysis templates on the server
        /// </summary>
        /// <param name="system">The PISystem to delete the analysis templates from.</param>
        /// <param name="ids">The list of GUIDs for the analysis templates to be deleted.</param>
        public static void DeleteAnalysisTemplates(PISystem system, IList<Guid> ids)
        {
            // Throws for a null or deleted system; an empty ID list returns without a server call.
            CheckNullOrDeleted("system", system);

            if (ids == null || ids.Count == 0)
            {
                return;
            }

            bool raised = system.InitEventItems();
            try
            {
                // Below this compatibility number deletion goes through normal check-in: each
                // template is removed from its database and the whole set is checked in together.
                if (system.ServerCompatibilityNumber < 210000000)
                {
                    AFNamedCollectionList<AFAnalysisTemplate> analysisTemplates = FindAnalysisTemplates(system, ids.ToArray(), null);
                    List<IAFTransactable> transactables = new List<IAFTransactable>(analysisTemplates.Count);

                    foreach (AFAnalysisTemplate analysisTemplate in analysisTemplates)
                    {
                        // A template checked out to someone else has its check-out force-undone so
                        // this session can take it and delete it.
                        if (analysisTemplate.CheckOutInfo != null && analysisTemplate.CheckOutInfo.IsCheckedOutToMe == false)
                        {
                            analysisTemplate.UndoCheckOut(true);
                        }

                        // Removing from the database collection is what marks the template for
                        // deletion before the batched check-in.
                        if (analysisTemplate.Database != null)
                        {
                            analysisTemplate.Database.AnalysisTemplates.Remove(analysisTemplate);
                        }

                        transactables.Add(analysisTemplate);
                    }

                    // One check-in sends all removals; templates not found by the find call are
                    // skipped.
                    system.CheckIn(transactables);
                }
                else
                {
                    // Newer servers delete all IDs in one call; the per-ID results are not read
                    // afterwards.
                    long[] updateResults;
                    using (AFSerialProxy proxy = system.GetProxy())
                    {
                        proxy.DeleteAnalysisTemplates(ids.ToArray(), out updateResults);
                    }

                    // Cached copies are then updated to match: each live one raises a Delete event
                    // naming its target's ID, or Guid.Empty when it has none, and is deleted
                    // locally.
                    foreach (Guid analysisTemplateId in ids)
                    {
                        AFAnalysisTemplate analysisTemplate = system.Manager.AnalysisTemplates.FindObject(analysisTemplateId, Guid.Empty, true);
                        if (analysisTemplate != null && !analysisTemplate.IsDeleted)
                        {
                            AFObject parent = analysisTemplate.GetTarget(true);
                            analysisTemplate.AFTransactable.AddChangedEvent(AFChangeAction.Delete, (parent == null) ? Guid.Empty : parent.ID);

                            if (parent == null)
                            {
                                parent = analysisTemplate.Database;
                            }
                            // inLoad is true, so DeleteItem does not call RemoveAnalysisTemplate
                            // on the target, and fullDelete is true, so analyses built from a
                            // template without a notification template are deleted too.
                            analysisTemplate.DeleteItem(parent, false, true, true, false);
                        }
                    }
                }
            }
            finally
            {
                system.RaiseEventItems(raised);
            }
        }

        /// <summary>
        /// Finds the analysis template on the server
        /// </summary>
        /// <param name="system">The PISystem to find the analysis template.</param>
        /// <param name="id">Unique Identifier of analysis template on AF Server.</param>
        /// <returns>Analysis template.</returns>
        public static AFAnalysisTemplate FindAnalysisTemplate(PISystem system, Guid id)
	    {
            // Passing AFTime.MaxValue asks for the most recent version.
            return FindAnalysisTemplate(system, id, (object)AFTime.MaxValue);
		}

        /// <summary>
        /// Finds the analysis template for the specified date.
        /// </summary>
        /// <param name="system">The system.</param>
        /// <param name="id">The unique identifier (GUID).</param>
        /// <param name="queryDate">The time (as of) that the analysis template is needed. If null is passed in, the DefaultTime's QueryDate value is used. If <see cref="MaxValue"/> is used, the most recent object is returned.</param>
        /// <returns>
        /// Analysis template.
        /// </returns>
        /// <exception cref="PIException">Thrown when passed in date is invalid.</exception>
        public static AFAnalysisTemplate FindAnalysisTemplate(PISystem system, Guid id, object queryDate)
        {
            // Throws for a null or deleted system before any lookup.
            CheckNullOrDeleted("system", system);

			AFTime dateTime = AFTime.ResolveQueryDate(queryDate);
            // The cache is checked first; the server is queried only on a miss.
            AFAnalysisTemplate analysisTemplate = system.Manager.AnalysisTemplates.FindObject(dateTime, id, true);
			if (analysisTemplate == null)
			{
				dcAnalysisTemplate newData;
				using (AFSerialProxy proxy = system.GetProxy())
				{
					bool alreadyCheckedOut;
				    // A plain read with no check-out; the already-checked-out flag is not used
				    // here.
				    newData = proxy.GetAnalysisTemplate(id, null, false, out alreadyCheckedOut);
				}

				if (newData != null)
				{
                    // A null database is passed, so a security exception while building the object
                    // turns into a null result instead of being thrown.
                    analysisTemplate = Create(system, null, null, newData, newData.Header, dateTime);
					AFCache.SponsorCreated(analysisTemplate);
				}
			}

            // A cached template marked deleted is reported as not found.
            if (analysisTemplate != null && !analysisTemplate.IsDeleted)
            {
                return analysisTemplate;
            }

            return null;
		}

        /// <summary>
        /// Finds analysis templates on the server
        /// </summary>
        /// <param name="system">The PISystem to find the analysis templates.</param>
        /// <param name="ids">Unique Identifiers of the analysis template to find on AF Server.</param>
        /// <param name="queryDate">The date on which the analysis template should or have been found. If the parameter is not set, the default value is AFTime.MaxValue.</param>
        /// <returns>Named collection of Analysis templates.</returns>
        public static AFNamedCollectionList<AFAnalysisTemplate> FindAnalysisTemplates(PISystem system, Guid[] ids, object queryDate = null)
		{
            // Throws for a null or deleted system; an empty or null ID array returns an empty
            // collection without a server call.
            CheckNullOrDeleted("system", system);

            AFNamedCollectionList<AFAnalysisTemplate> analysisTemplates = new AFNamedCollectionList<AFAnalysisTemplate>(AFIdentity.AnalysisTemplate, system);
            if (ids == null || ids.Length == 0)
            {
                return analysisTemplates;
            }

			// The resolved query date is used for every cache lookup below.
			AFTime dateTime = AFTime.ResolveQueryDate(queryDate);

			// Check for cached data and track the IDs for ones not found in cache
            HashSet<Guid> idLookup = null;
			// Cached live templates are added in input order; cached deleted ones are left out;
			// the rest are gathered for one server call.
			foreach (Guid id in ids)
			{
                AFAnalysisTemplate cachedAnalysisTemplate = system.Manager.AnalysisTemplates.FindObject(dateTime, id, true);
                if (cachedAnalysisTemplate == null)
                {
                    // The set is created on first use, so it stays null when every ID was cached;
                    // duplicate uncached IDs are requested once.
                    LazyCollection.Get(ref idLookup).Add(id);
                    continue;
                }
                if (!cachedAnalysisTemplate.IsDeleted)
                {
				    analysisTemplates.Add(cachedAnalysisTemplate);
                }
			}

			// Put any templates not loaded from cache from the database
            if (LazyCollection.IsNullOrEmpty(idLookup) == false)
            {
                // Only headers are fetched, so templates created from them are header-only until
                // loaded.
                Guid[] idList = idLookup.ToArray();

                dcAnalysisTemplateHeader[] newData;
                using (AFSerialProxy proxy = system.GetProxy())
                {
                    newData = proxy.GetAnalysisTemplateHeaders(idList);
                }

                // remove items with no data from the idList list so we don't create objects for them later
                // data can be null with Devv1
				if (newData != null)
				{
					foreach (dcAnalysisTemplateHeader newDatum in newData)
					{
						// Entries with an empty ID are skipped, and removing from the set ensures
						// each requested ID yields at most one template even if it comes back
						// twice.
						if ((newDatum == null ? Guid.Empty : newDatum.ID) != Guid.Empty && idLookup.Remove(newDatum.ID))
						{
                            // The cache is checked again because the template may have been
                            // created since the first pass.
                            AFAnalysisTemplate newTemplate = system.Manager.AnalysisTemplates.FindObject(dateTime, newDatum.ID, true);
                            if (newTemplate == null)
							{
                                // Passing null data makes Create perform a header-only update.
                                newTemplate = Create(system, null, null, null, newDatum, dateTime);
							}
							if (newTemplate != null && !newTemplate.IsDeleted)
							{
                                analysisTemplates.Add(newTemplate);
                            }
						}
					}
				}
            }

            // Every template in the result, cached or new, is registered as in use.
            AFCache.SponsorCreated(analysisTemplates);
            return analysisTemplates;
		}
            
		/// <summary>
        /// Loads a collection of analysis template objects.
		/// </summary>
        /// <param name="analysisTemplates">The IList&lt;AFAnalysisTemplate&gt; to load.</param>
        public static void LoadAnalysisTemplates(IList<AFAnalysisTemplate> analysisTemplates)
		{
            // A null or empty list returns without doing anything.
            if (analysisTemplates == null || analysisTemplates.Count == 0)
            {
                return;
            }

			// The first template fixes the system and query date for the whole list, so it must be
			// non-null and already in a database; later null entries are simply skipped.
			AFAnalysisTemplate firstTemplate = analysisTemplates[0];
			if (firstTemplate == null)
			{
                throw new ArgumentNullException("analysisTemplates[0]");
			}

			if (firstTemplate.Database == null)
			{
                throw new ArgumentException(AFSupport.FormatString(Resources.ERR_MUST_ADD_TO_COLLECTION, firstTemplate.FriendlyName(true, false)), "analysisTemplates");
			}

			PISystem system = firstTemplate.PISystem;
			CheckNullOrDeleted("system", system);

			// Every template is loaded as of the first template's version date.
			AFTime queryDate = AFVersion.GetQueryDate(firstTemplate);
            // Keyed by ID, so a template listed twice is requested once.
            Dictionary<Guid, AFAnalysisTemplate> analysisTemplateLookup = new Dictionary<Guid, AFAnalysisTemplate>(analysisTemplates.Count);
            foreach (AFAnalysisTemplate analysisTemplate in analysisTemplates)
            {
                if (analysisTemplate != null)
                {
                    VerifySystemParameter("analysisTemplates", system, analysisTemplate, true);
                    // Each non-null template must belong to the first template's system; only ones
                    // not yet fully loaded are requested.
                    if (analysisTemplate.IsLoaded == false)
                    {
                        analysisTemplateLookup[analysisTemplate.ID] = analysisTemplate;
                    }
                }
            }

            // LoadReferencedObjects finds the cached instances by ID and reloads them in place, so
            // the caller's objects become loaded.
            if (analysisTemplateLookup.Count > 0)
            {
                LoadReferencedObjects(system, analysisTemplateLookup.Keys, queryDate);
            }
		}

        /// <summary>
        /// Loads analysis templates in the AF Server object model
        /// </summary>
        /// <param name="system">The PISystem of the analysis templates to load.</param>
        /// <param name="ids">The Unique Identifiers of the analysis templates to load.</param>
        /// <param name="queryDate">The date for which the analysis templates should or have been loaded. If the parameter is not set, the default value is AFTime.MaxValue.</param>
        /// <returns>Named collection of loaded Analysis templates.</returns>
        public static AFNamedCollectionList<AFAnalysisTemplate> LoadAnalysisTemplates(PISystem system, Guid[] ids, object queryDate)
        {
            AFTime loadQueryDate;
            IList<Guid> newChildIds;
            // LoadObjects returns the templates plus the IDs that still need full data, and
            // reports the query date it resolved.
            IList<AFAnalysisTemplate> loadedObjects = LoadObjects<AFAnalysisTemplate>(system, AFIdentity.AnalysisTemplate, ids, queryDate, out loadQueryDate, out newChildIds);

            // The missing templates are fetched and written into loadedObjects in place, which is
            // passed as the caller-owned list.
            if (newChildIds != null && newChildIds.Count > 0)
            {
                LoadReferencedObjects(system, newChildIds, loadQueryDate, null, null, null, loadedObjects);
            }
            AFCache.SponsorCreated(loadedObjects);
            // The result is not auto-checked-out, so edits through it need explicit check-out.
            return new AFNamedCollectionList<AFAnalysisTemplate>(AFIdentity.AnalysisTemplate, AFCollectionType.NoAutoCheckOutUserDefined, loadedObjects, null);
        }
        #endregion

        #region Public Object Properties

        /// <summary>
        /// Gets or sets the name of the AFAnalysisTemplate
        /// </summary>
        public string Name
		{
			[DebuggerStepThrough]
			get
			{
				return this.MyName;
			}
			set
			{
				this.MyName = value;
			}
		}

        /// <summary>
        /// Internal object name.
        /// </summary>
        internal override string MyName
        {
            [DebuggerStepThrough]
            get
            {
                // The header load runs without the deleted check, so reading the name of a deleted
                // template does not fail.
                LoadHeader(false);
                return base.MyName;
            }
            set
            {
                // Trimmed before the comparison: setting "  Pump " on a template named "Pump"
                // changes nothing.
                value = AFSupport.TrimString(value);
                if (MyName != value)
                {
                    bool raised = InitEventItems();
                    try
                    {
                        string oldName = this.MyName;
                        base.MyName = value;

                        // Only a template with a system and a target whose BaseTemplate is set
                        // goes further; other renames only change the stored name.
                        if (this.PISystem != null)
                        {
                            if (Target != null && Target.BaseTemplate != null)
                            {
                                // Templates targeting the base template are looked up under both
                                // the old and the new name, and the system updates auto-created
                                // analyses on elements of the target to match the rename.
                                AFNamedCollectionList<AFAnalysisTemplate> namedCollection =
                                    Target.BaseTemplate.FindTargetedTemplatesByName<AFAnalysisTemplate>(new string[]
                                        {oldName, MyName});
                                this.PISystem.Manager.UpdateAutoCreatedObjectsForElements(typeof(AFAnalysis), namedCollection[oldName], namedCollection[MyName], Target, null, false);
                            }
                        }
                    }
                    finally
                    {
                        RaiseEventItems(raised);
                    }
                }
            }
        }

        /// <summary>
        /// Gets or sets the description of the AFAnalysisTemplate
        /// </summary>
        public string Description
		{
			[DebuggerStepThrough]
			get { LoadHeader(true); return NonNullString(_description); }
			set
			{
				// Compared against the getter, which loads the header first, so the check uses the
				// server copy.
				if (this.Description != value)
				{
					// Validation runs before check-out, so a rejected value leaves the template
					// untouched.
					ValidateDescription(value);

                    bool raised = InitEventItems();
                    try
                    {
                        // Checked out inside the event batch so the check-out and the change raise
                        // their events together.
                        AutoCheckOut(null, false, true, true, true);
                        _description = value;
                    }
                    finally
                    {
                        RaiseEventItems(raised);
					}
				}
			}
		}

		/// <summary>
		/// Gets the AFDatabase which the AFAnalysisTemplate is a member of.
		/// </summary>
		public AFDatabase Database // Required as standard object
		{
			[DebuggerStepThrough]
			get
			{
				return this.MyDatabase;
			}
		}

		/// <summary>
		/// Indicates whether the AFAnalysisTemplate has an associated AFNotificationTemplate.
		/// </summary>
		public bool HasNotificationTemplate
		{
			// Checks only the stored ID after a header load, so it does not resolve or load the
			// notification template.
			get { return GetHasNotificationTemplate(false); }
		}

		/// <summary>
		/// Gets and sets the AFNotificationTemplate
		/// </summary>
		public AFNotificationTemplate NotificationTemplate
		{
			[DebuggerStepThrough]
			get
			{
			    return GetNotificationTemplate(false);
			}
			internal set
			{
				// The setter stores the object without a check-out or an event batch.
				_notificationTemplateOrID = value;

				// A new template not yet in a database joins the notification template's database.
				if (value != null && IsNew && Database == null && value.Database != null)
				{
					value.Database.AddNewObject(value.Database.AnalysisTemplates, this);
				}
			}
		}

		/// <summary>
		/// Gets or sets the Case AFElementTemplate
		/// </summary>
		public AFElementTemplate CaseTemplate
		{
			[DebuggerStepThrough]
			get
			{
				return GetCaseTemplate(false);
			}
			set
			{
				// The getter resolves the current case template, so a stale Guid link may cause a
				// server lookup before the comparison.
				if (this.CaseTemplate != value)
				{
					// The new case template must belong to this template's database; null is
					// allowed and clears the link.
					AFObject.VerifyDatabaseParameter("CaseTemplate", this.Database, value, false);

					// Only templates whose instance type is AFCase qualify; an element template of
					// another instance type is rejected before any check-out.
					if (value != null && value.InstanceType != typeof(AFCase))
					{
						throw new ArgumentException(AFSupport.FormatString(Resources.ERR_INVALID_TEMPLATE_INSTANCETYPE, value.FriendlyName(true, false), typeof(AFCase), value.InstanceType), "CaseTemplate");
					}

                    bool raised = InitEventItems();
                    try
                    {
					AutoCheckOut(null, false, true, true, true);

					// The early return still runs the finally block, so the change event is raised
					// for a cleared link too.
					if (value == null)
					{
						_caseTemplateOrID = null;
						return;
					}

					// A new template with no database yet joins the case template's database.
					if (IsNew && this.Database == null && value.Database != null)
					{
						value.Database.AddNewObject(value.Database.AnalysisTemplates, this);
					}

					_caseTemplateOrID = value; 
				}
				finally
				{
					RaiseEventItems(raised);
                }
			}
		}
		}

		/// <summary>
		/// Gets or sets the optional integer index / order of the analyses.
		/// Lower IDs are calculated before higher IDs.
		/// </summary>
		/// <value>
		/// The Group identifier that is used to organize and sort the analyses execution.
		/// </value>
		public Int16 GroupID
		{
			get
			{
				LoadHeader(true);
                return _groupID;
			}
			set
			{
                // Negative values are rejected before the header load or any check-out.
                if (value < 0)
                {
                    throw new ArgumentOutOfRangeException("value", value, Resources.ERR_MUST_BE_GREATER_THAN_EQUAL_ZERO);
                }

				// Compared against the getter, which loads the header first.
				if (this.GroupID != value)
				{
                    bool raised = InitEventItems();
                    try
					{
					AutoCheckOut(null, false, true, true, true);
					_groupID = value;
                    }
                    finally
                    {
                        RaiseEventItems(raised);
					}
				}
			}
		}

		/// <summary>
		/// Gets or sets the output time variable.
		/// </summary>
		/// <value>
		/// The output time variable.
		/// </value>
		public string OutputTime
		{
			get
			{
				LoadHeader(true);

                return NonNullString(_outputTime);
			}
			set
			{
				if (this.OutputTime != value)
				{
                    bool raised = InitEventItems();
                    try
                    {
					AutoCheckOut(null, false, true, true, true);
					_outputTime = value;
				}
				finally
				{
					RaiseEventItems(raised);
                }
			}
		}
		}

		/// <summary>
		/// Gets the AFTimeRule based on the AFPlugIn. If a suitable AFPlugIn is not found, this AFTimeRule will be null.
		/// </summary>
		public AFTimeRule TimeRule
		{
			get
			{
                // Makes sure the plug-in ID and config string are present before the instance is
                // built.
                LoadPlugInInfo(true);
				AFTimeRule timeRule = _timeRule;

                // Load timerule outside of the lock because it may make a server call.
				if (timeRule == null)
                {
                    // Stays false when another thread already built the rule or a rule is already
                    // being built, so no event batch is raised for this call.
                    bool raised = false;

					// Locks the transactable; the second null check under the lock keeps two
					// threads from both creating an instance.
					lock (this.AFTransactable)
					{
						// the second check is neccessary since we release and re-obtain the lock. Another thread might have loaded the TimeRule
						if (_timeRule == null && StartLoadingPlugIn())
						{
                            raised = InitEventItems();
                            try
                            {
                            // The plug-in getter locks the same object again, which is allowed
                            // because C# locks are reentrant on the same thread.
                            AFPlugIn plugIn = TimeRulePlugIn;
                            if (plugIn != null)
                            {
                                _timeRule = plugIn.CreateTimeRuleInstance(this, TimeRuleConfigString);
                            }
                            else
                            {
                                // A stored plug-in ID that no longer resolves yields a stub rule
                                // carrying an error that names that ID, so callers still get an
                                // object.
                                if (IsTimeRuleDefined)
                                {
                                        _timeRule = new AFTimeRuleStub(Resources.MSG_UNKNOWN, AFSupport.FormatString(Resources.ERR_UNKNOWN_PLUGIN, TimeRulePlugInID));
                                        if (_timeRule != null)
                                        {
                                            _timeRule.Initialize(this, null, plugIn, TimeRuleConfigString);
                                        }
                                    }
                                }
                            }
                            finally
                            {
                                FinishLoadingPlugIn();
                            }
						}

						// Read under the lock so the value matches what was just built or found.
						timeRule = _timeRule;
					}

                    // Events are raised only after the lock is released.
                    RaiseEventItems(raised);
				}

				return timeRule;
			}
		}

		/// <summary>
		/// Gets or sets the AFPlugIn used to initialize the AFTimeRule.
		/// </summary>
		public AFPlugIn TimeRulePlugIn
		{
			get
			{
                // Plug-in info must be present before the Guid-or-object field is examined.
                LoadPlugInInfo(true);
				AFPlugIn plugIn = _timeRulePlugInOrID as AFPlugIn;

                // Possibly load plugin outside of the lock because it may make a server call.
                if (plugIn == null)
                {
                    bool raised = false;

                    try
                    {
					// Under the lock the field is read again because another thread may have
					// resolved or replaced it.
					lock (this.AFTransactable)
					{
                            raised = InitEventItems();
                            plugIn = _timeRulePlugInOrID as AFPlugIn;
                            if (plugIn != null)
						{                            
                                // A plug-in that is still live is returned as is.
                                if (plugIn.IsDeleted == false)
                                {
							return plugIn;
						}

						    // has been deleted, check for cached plugin entries with the same ID.  There could be more than one because of database versioning.
						    _timeRulePlugInOrID = plugIn.ID;
						    _timeRule = null;
						    plugIn = null;
					        }

						// A Guid is looked up in the system's time-rule plug-ins and, when found,
						// the field is replaced by the plug-in object; an empty Guid or no system
						// gives null.
						if (_timeRulePlugInOrID is Guid)
						{
                            Guid id = (Guid)_timeRulePlugInOrID;
                            if (id != Guid.Empty && this.PISystem != null)
							{
                                plugIn = this.PISystem.TimeRulePlugIns[id];
                                if (plugIn != null)
                                {
                                    _timeRulePlugInOrID = plugIn;
                                }
                            }
                        }
                        // Returning from inside the lock still runs the finally block that raises
                        // any queued events.
                        return plugIn;
					}
					}
					finally
                    {
                        RaiseEventItems(raised);
                }
                }

                // Reached only when the first read already found a plug-in object, which is
                // returned without a check for deletion.
                return plugIn;
			}
			set
			{
				// Reads through the getter, which may resolve a stored Guid before the comparison.
				if (this.TimeRulePlugIn != value)
				{
					// Only plug-ins with the time-rule identity are accepted; null clears the time
					// rule.
					if (value != null && value.Identity != AFIdentity.PlugInTimeRule)
					{
						throw new ArgumentException(AFSupport.FormatString(Resources.ERR_SETTING_TIMERULEPLUGIN, FriendlyName(true, false), value));
					}

                    bool raised = InitEventItems();
                    try
                    {
					AutoCheckOut(null, false, true, true, true);

					// The old instance is flagged deleted and dropped so the next TimeRule read
					// builds one from the new plug-in.
					if (_timeRule != null)
					{
							_timeRule.IsDeleted = true;
						_timeRule = null;
					}

					_timeRulePlugInOrID = value;
					// A template without a system adopts the plug-in's system, which later plug-in
					// lookups need.
					if (value != null && this.PISystem == null && value.PISystem != null)
					{
						this.PISystem = value.PISystem;
					}
					TimeRuleConfigString = null; // set this after we update the value in _timeRulePlugInOrId 'cause the setter will validate the config string against the new plug-in if possible
				    }
				    finally
					{
                        RaiseEventItems(raised);
                }
			}
		}
		}

		/// <summary>
		/// Gets the AFAnalysisRule based on the AnalysisRulePlugIn. If a suitable AFPlugIn is not found, this AFAnalysisRule will be null.
		/// </summary>
		public AFAnalysisRule AnalysisRule
		{
			get
			{
                // Same lazy, lock-guarded creation as TimeRule, using the analysis-rule plug-in
                // and config string.
                LoadPlugInInfo(true);
				AFAnalysisRule analysisRule = _analysisRule;

                // Load analysisrule outside of the lock because it may make a server call.
				if (analysisRule == null)
                {
                    bool raised = false;

                    // Locks the same transactable object that AFTransactable returns, so this and
                    // the time-rule code exclude each other.
                    lock (_transactable)
					{
						// the second check is neccessary since we release and re-obtain the lock. Another thread might have loaded the AnalysisRule
						if (_analysisRule == null && StartLoadingPlugIn())
						{
                            raised = InitEventItems();
                            try
                            {
                            AFPlugIn plugIn = AnalysisRulePlugIn;

                            if (plugIn != null)
                            {
                                // Created for the template itself: no analysis is passed and the
                                // template's ID is used as the rule's ID.
                                _analysisRule = plugIn.CreateAnalysisRuleInstance(null, this, null, ID, AnalysisRuleConfigString);
                            }
                            else
                            {
                                if (IsAnalysisRuleDefined)
                                {
                                        // As for the time rule, an unresolved stored plug-in ID
                                        // yields a stub that carries an error naming that ID.
                                        _analysisRule = new AFAnalysisRuleStub(Resources.MSG_UNKNOWN, AFSupport.FormatString(Resources.ERR_UNKNOWN_PLUGIN, AnalysisRulePlugInID));
                                        if (_analysisRule != null)
                                        {
                                            _analysisRule.Initialize(null, this, null, plugIn, null, ID, AnalysisRuleConfigString);
                                        }
                                }
                            }
                            }
                            finally
                            {
                                FinishLoadingPlugIn();
                            }
						}

						analysisRule = _analysisRule;
					}

                    RaiseEventItems(raised);
				}

				return analysisRule;
			}
		}

		/// <summary>
		/// Gets or sets the AFPlugIn used to initialize the AFAnalysisRule.
		/// </summary>
		public AFPlugIn AnalysisRulePlugIn
		{
			get
			{
                // Resolution mirrors TimeRulePlugIn but looks in the system's analysis-rule
                // plug-ins.
                LoadPlugInInfo(true);
				AFPlugIn plugIn = _analysisRulePlugInOrID as AFPlugIn;

                // Possibly load plugin outside of the lock because it may make a server call.
                if (plugIn == null)
                {
                    bool raised = false;

                    try
                    {
					// Under the lock the field is re-read; a deleted plug-in reverts to its Guid
					// and drops the rule instance before the lookup.
					lock (this.AFTransactable)
					{
                            raised = InitEventItems();
                            plugIn = _analysisRulePlugInOrID as AFPlugIn;
                            if (plugIn != null)
						{                            
                                if (plugIn.IsDeleted == false)
                                {
							return plugIn;
						}

						    // has been deleted, check for cached plugin entries with the same ID.  There could be more than one because of database versioning.
						    _analysisRulePlugInOrID = plugIn.ID;
						    _analysisRule = null;
						    plugIn = null;
					        }

						// A non-empty Guid with a system is resolved and, when found, cached in
						// the field as the plug-in object.
						if (_analysisRulePlugInOrID is Guid)
						{
                            Guid id = (Guid)_analysisRulePlugInOrID;
                            if (id != Guid.Empty && this.PISystem != null)
							{
                                plugIn = this.PISystem.AnalysisRulePlugIns[id];
                                if (plugIn != null)
                                {
                                    _analysisRulePlugInOrID = plugIn;
                                }
                            }
                        }
                        return plugIn;
					}
                    }
                    finally
                    {
                        RaiseEventItems(raised);
                }
                }

                return plugIn;
			}
			set
			{
				if (this.AnalysisRulePlugIn != value)
				{
					// Only plug-ins with the analysis-rule identity are accepted; null removes the
					// analysis rule.
					if (value != null && value.Identity != AFIdentity.PlugInAnalysisRule)
					{
						throw new ArgumentException(AFSupport.FormatString(Resources.ERR_SETTING_ANALYSISRULEPLUGIN, FriendlyName(true, false), value));
					}

                    bool raised = InitEventItems();
                    try
                    {
					AutoCheckOut(null, false, true, true, true);

					// Dropping the instance makes the next AnalysisRule read build one from the
					// new plug-in.
					if (_analysisRule != null)
					{
							_analysisRule.IsDeleted = true;
						_analysisRule = null;
					}

					_analysisRulePlugInOrID = value;
					if (value != null && this.PISystem == null && value.PISystem != null)
					{
						this.PISystem = value.PISystem;
					}
					AnalysisRuleConfigString = null; // set this after we update the value in _analysisRulePlugInOrId 'cause the setter will validate the config string against the new plug-in if possible
				}
				finally
				{
					RaiseEventItems(raised);
				}
			}
		}
		}

		/// <summary>
		/// Indicates whether the AFAnalysisTemplate has an associated AFElementTemplate, which is typically set for a default analysis.
		/// </summary>
		public bool HasTarget
		{
			get
			{
				// Checks only the stored target ID after a header load, without resolving the
				// element template.
				LoadHeader(true);
				return TargetID != Guid.Empty;
			}
		}

		/// <summary>
		/// Gets or sets the AFElementTemplate associated with the Target AF element.
		/// </summary>
		public AFElementTemplate Target
		{
			[DebuggerStepThrough]
			get
			{
				return GetTarget(false);
			}
			set
			{
				// The current target is resolved first so it can be compared and later removed
				// from.
				AFElementTemplate origTarget = this.Target;
				// Object.Equals handles null on either side, so setting null on a template with no
				// target does nothing.
				if (!Object.Equals(origTarget, value))
				{
					// The new target must belong to this template's database; null is accepted and
					// clears it.
					VerifyDatabaseParameter("Target", this.Database, value, false);

                    bool raised = InitEventItems();
                    try
                    {
					AutoCheckOut(null, false, true, true, true);
					// The original target is passed so SetTarget can remove this template from its
					// collection.
					SetTarget(value, origTarget, true);
				}
				finally
				{
					RaiseEventItems(raised);
                }
			}
		}
		}

        /// <summary>
        /// Gets the extended properties associated to an Analysis Template
        /// </summary>
        public IDictionary<string, Object> ExtendedProperties
		{			
			[DebuggerStepThrough]
			get
			{
                // A full load is needed because extended properties come with the full data, not
                // the header.
                Load();

				if (_extendedProperties == null)
				{
                    lock (_transactable)
                    {
                        // Checked again under the lock so two threads reading at once create only
                        // one collection.
                        if (_extendedProperties == null)
                        {
                            _extendedProperties = new AFExtendedProperties(this);
                        }
                    }
				}

                return _extendedProperties;
			}
		}
		#endregion

		#region Public Containment Properties

        /// <summary>
        /// The CategoriesString is a semicolon (;) delimited string 
        /// of all the category names applied to this AFAnalysisTemplate.
        /// This property is set when category instances are added.
        /// </summary>
        public string CategoriesString
        {
            get
            {
                // Only the header is loaded, so this does not force a full load.
                LoadHeader(true);

                // Before a full load the header's string is returned; afterwards the string is
                // rebuilt from Categories so it includes unsaved edits, for example categories A
                // and B give "A;B".
                if (AFTransactable.IsLoaded == false)
                {
                    return NonNullString(_categoriesString);
                }
                else
                {
                    return AFCategory.BuildCategoryString(Categories);
                }
            }
        }

        /// <summary>
        /// Gets the AFCategories collection, which represents the collection of AFCategory objects 
        /// applied to the owning AFAnalysisTemplate.
        /// </summary>
        public AFCategories Categories
        {
            [DebuggerStepThrough]
            get
            {
                // Categories arrive with the full data, so a full load runs before the collection
                // is returned.
                Load();
                return _categories;
            }
        }

        /// <summary>
        /// Bool indicating if analysis created automatically from this template can be calculated or concurrency issues will prevent them being calculated.
        /// </summary>
        public bool CreateEnabled
        {
            get
            {
                LoadHeader(true);
                return _createEnabled;
            }
            set
            {
                // Compared with the field directly, without the header load the getter does.
                if (_createEnabled != value)
                {
                    // Servers below this compatibility number reject the setting; a template with
                    // no system skips the check.
                    if (this.PISystem != null && this.PISystem.ServerCompatibilityNumber < 2800000)
                    {
                        throw new NotSupportedException(AFSupport.FormatString(Resources.ERR_ANALYSISTEMPLATE_CREATEENABLED_NOTSUPPORTED, this.PISystem));
                    }

                    bool raised = InitEventItems();
                    try
                    {
                        AutoCheckOut(null, false, true, true, true);
                        _createEnabled = value;

                        if (this.PISystem != null)
                        {
                            // Analyses built from this template are updated to follow the new
                            // flag.
                            this.PISystem.Manager.UpdateEnabledAnalyses(this);
                        }
                    }
                    finally
                {
					RaiseEventItems(raised);
				}
			}
		}
        }

        /// <summary>
        /// Reads the ID from either form of the link without resolving it; an object that is not an
        /// AFElementTemplate gives Guid.Empty.
        /// </summary>
        private Guid NotificationTemplateID
        {
            get
            {
                object templateOrID = _notificationTemplateOrID;
                if (templateOrID is Guid)
                {
                    return (Guid)templateOrID;
                }

                AFElementTemplate template = templateOrID as AFElementTemplate;
                return (template != null ? template.ID : Guid.Empty);
            }
            // Guid.Empty clears the link; a different ID replaces any resolved object with the
            // bare Guid, which is resolved again on next use, and an equal ID leaves a resolved
            // object in place.
            set
            {
                if (value == Guid.Empty)
                {
                    _notificationTemplateOrID = null;
                }
                else if (NotificationTemplateID != value)
                {
                    _notificationTemplateOrID = value;
                }
            }
        }

		#endregion

        #region Internal Containment methods

        /// <summary>
        /// Resolves an analysis's template link stored as a Guid or object, writing the resolved
        /// template back through templateOrID so later calls skip the lookup. A template that
        /// cannot be found marks the owning analysis deleted and throws, unless inLoad is set.
        /// </summary>
        internal static AFAnalysisTemplate GetTemplate(AFAnalysis owner, ref object templateOrID, bool inLoad)
        {
            // A missing owner or an empty link gives null.
            if (owner == null || templateOrID == null)
                return null;

            AFDatabase database = owner.MyDatabase;

            AFAnalysisTemplate tmpl = templateOrID as AFAnalysisTemplate;
            // A cached template that was deleted is replaced by a live one with the same ID from
            // the owner's database when one exists.
            if (!inLoad && tmpl != null && tmpl.IsDeleted)
            {
                if (database != null)
                {
                    tmpl = database.AnalysisTemplates[tmpl.ID];
                    if (tmpl != null)
                    {
                        templateOrID = tmpl;
                        return tmpl;
                    }
                }

                // An owner with a notification is neither marked deleted nor failed; the method
                // then returns what tmpl holds, which is null when the database lookup ran and the
                // deleted template when the owner has no database.
                if (!owner.HasNotification)
                {
                    owner.IsDeleted = true;
                    throw new InvalidOperationException(AFSupport.FormatString(Resources.ERR_OBJECT_DELETED, owner.MyName));
                }
            }

            if (tmpl != null)
                return tmpl;

            // A Guid link is looked up in the owner's database first, then on the server at the
            // owner's version date.
            if (templateOrID is Guid)
            {
                Guid id = (Guid)templateOrID;
                if (id != Guid.Empty)
                {
                    if (database != null)
                    {
                        tmpl = database.AnalysisTemplates[id];
                    }
                    
                    // The server is asked only when the owner's database did not have the template
                    // and the owner has a system.
                    if (tmpl == null && owner.PISystem != null)
                    {
						AFTime dateTime = AFVersion.GetQueryDate(owner);
                        tmpl = AFAnalysisTemplate.FindAnalysisTemplate(owner.PISystem, id, dateTime);
                    }

                    if (tmpl != null)
                    {
                        templateOrID = tmpl;
                        return tmpl;
                    }

					// The owner is marked deleted even during a load, where the exception is not
					// thrown.
					owner.IsDeleted = true;
					if (!inLoad)
                    {
                        throw new InvalidOperationException(AFSupport.FormatString(Resources.ERR_OBJECT_DELETED, owner.MyName));
                    }
                }
            }

            return null;
        }

        /// <summary>
        /// Outside a load the header is loaded first; inside a load the stored ID is read as is.
        /// </summary>
        internal bool GetHasNotificationTemplate(bool inLoad)
        {
            if (!inLoad)
            {
                LoadHeader(true);
            }

            return NotificationTemplateID != Guid.Empty;
        }

        internal AFNotificationTemplate GetNotificationTemplate(bool inLoad)
        {
            if (!inLoad)
            {
                LoadHeader(true);
            }
            // Resolved by AFElementTemplate's own GetTemplate; a resolved template that is not an
            // AFNotificationTemplate comes back as null.
            return AFElementTemplate.GetTemplate(this, ref _notificationTemplateOrID, inLoad) as AFNotificationTemplate;
        }

        /// <summary>
        /// Reads the case template ID without resolving it; same set rules as the notification
        /// template ID.
        /// </summary>
        private Guid CaseTemplateID
        {
            get
            {
                object templateOrID = _caseTemplateOrID;
                if (templateOrID is Guid)
                {
                    return (Guid)templateOrID;
                }

                AFElementTemplate template = templateOrID as AFElementTemplate;
                return (template != null ? template.ID : Guid.Empty);
            }
            set
            {
                if (value == Guid.Empty)
                {
                    _caseTemplateOrID = null;
                }
                else if (CaseTemplateID != value)
                {
                    _caseTemplateOrID = value;
                }
            }
        }

        /// <summary>
        /// Outside a load the header is loaded first so the stored link is current; resolution may
        /// write the found template back into the field.
        /// </summary>
        internal AFElementTemplate GetCaseTemplate(bool inLoad)
        {
            if (!inLoad)
            {
                LoadHeader(true);
            }
            return AFElementTemplate.GetTemplate(this, ref _caseTemplateOrID, inLoad);
        }
        #endregion

        #region Internal Support Methods
        /// <summary>
        /// Method called to validate a new name before a rename operation occurs.
        /// </summary>
        /// <param name="newName">The new name of the AF object.</param>
        /// <exception cref="System.ArgumentException">Thrown when the new name can't be validated in the collection.</exception>
        protected override void ValidateNameInParentCollection(string newName)
        {
            // Checks the new name against the other templates in the parent collection before a
            // rename.
            ValidateName<AFAnalysisTemplate>(this.ParentCollection<AFAnalysisTemplates>(), newName, "name");
        }

        /// <summary>
        /// Implementation called when the name is changed in the collection.
        /// </summary>
        /// <param name="oldName">The old name.</param>
        /// <param name="newName">The new name.</param>
        /// <param name="force">true when the operation should be forced, false otherwise.</param>
        /// <param name="inLoad">true when the completion of the object creation is delayed for subsequent loading.</param>
        protected override void ChangeItemName(string oldName, string newName, bool force, bool inLoad)
        {
            // Re-keys this template in its parent collection under the new name; a template
            // without a parent collection needs nothing.
            AFAnalysisTemplates coll = this.ParentCollection<AFAnalysisTemplates>();
            if (coll != null)
            {
                coll.ChangeItemName(this, newName);
            }
        }
        #endregion

        #region Internal Collection Support

        internal override bool AddToCollection(AFCollection parentCollection)
        {
            // The name is run through ExpandAndValidateName for the target collection before the
            // base add.
            ExpandAndValidateName<AFAnalysisTemplate>(parentCollection, this.Name, true);
            return base.AddToCollection(parentCollection);
        }

		/// <summary>
		/// Deletes analyses built from the template on a full delete, detaches it from its target
		/// outside a load, then lets the base remove it.
		/// </summary>
		internal override void DeleteItem(AFObject parent, bool raiseParentEvent, bool inLoad, bool fullDelete, bool setDirty)
		{
            // A template with a notification template keeps its analyses here.
            if (fullDelete && !GetHasNotificationTemplate(true) && this.PISystem != null)
            {
                this.PISystem.Manager.Analyses.DeleteAnalyses(this);
            }

			// During a load the target is left alone, as server-driven deletes in
			// DeleteAnalysisTemplates rely on.
			if (!inLoad)
			{
				AFElementTemplate target = GetTarget(true);
				if (target != null)
				{
                    target.RemoveAnalysisTemplate(this, null, false);
				}
			}

			base.DeleteItem(parent, raiseParentEvent, inLoad, fullDelete, setDirty);
		}

        /// <summary>
        /// Makes plug-in IDs and config strings available: servers that keep them in the header
        /// need only a header load, others need the full data.
        /// </summary>
        internal void LoadPlugInInfo(bool checkDeleted = true)
        {
            // Old version of PISystem.
            if (!AFAnalysis.SupportsPlugInsInHeader(this.PISystem))
            {
                // The full load carries the dcTimeRule and dcAnalysisRule entries that UpdateData
                // moves into the header for these servers.
                if (_transactable != null)
                {
                    _transactable.Load(checkDeleted);
                }
            }
            else
            {
                LoadHeader(checkDeleted);
            }
        }

        #region Time Rule Support

		/// <summary>
		/// True whenever a non-empty plug-in ID is stored, even if that plug-in cannot be found.
		/// </summary>
		private bool IsTimeRuleDefined
		{
			[DebuggerStepThrough]
			get
			{
                return TimeRulePlugInID != Guid.Empty;
			}
        }

        /// <summary>
        /// Reads the ID from the Guid or the resolved plug-in; null or any other type gives
        /// Guid.Empty.
        /// </summary>
        internal Guid TimeRulePlugInID
        {
            get
            {
                object plugInOrID = _timeRulePlugInOrID;
                if (plugInOrID != null)
                {
                    if (plugInOrID is Guid)
                    {
                        return (Guid)plugInOrID;
                    }
                    
					AFPlugIn plugin = plugInOrID as AFPlugIn;
					if (plugin != null)
					{
						return plugin.ID;
					}
				}

                return Guid.Empty;
            }
            // Guid.Empty clears the field; an equal ID keeps a resolved plug-in object, and a
            // different one stores the bare Guid.
            set
            {
                if (value == Guid.Empty)
                {
                    _timeRulePlugInOrID = null;
                }
                else if (TimeRulePlugInID != value)
                {
                    _timeRulePlugInOrID = value;
                }
            }
        }

        /// <summary>
        /// Stored as is with no validation here; the plug-in checks it when the rule instance is
        /// created.
        /// </summary>
        internal string TimeRuleConfigString
        {
            [DebuggerStepThrough]
            get
            {
                return _timeRuleConfigString;
            }
            set
            {
				_timeRuleConfigString = value;
            }
        }

        internal bool TimeRuleMergeDuplicatedItems
        {
            [DebuggerStepThrough]
            get
            {
                return _timeRuleMergeDuplicatedItems;
            }
            set { _timeRuleMergeDuplicatedItems = value; }
        }

        internal byte[] TimeRuleRawAdditionalInfo
        {
            [DebuggerStepThrough]
            get
            {
                return _timeRuleRawAdditionalInfo;
            }
        }

        /// <summary>
        /// Extra time-rule data kept in two forms: raw bytes sent to the server and an object built
        /// from them on first read.
        /// </summary>
        internal object TimeRuleAdditionalInfo
        {
            get
            {
                // Deserialization needs the system's provider, so it happens only when raw bytes
                // exist and nothing has been built yet.
                if (_timeRuleAdditionalInfo == null && _timeRuleRawAdditionalInfo != null)
                {
                    _timeRuleAdditionalInfo = AFSerialize.BinaryValueDeserialize(_timeRuleRawAdditionalInfo, this.PISystem.SystemProvider);
                }
                return _timeRuleAdditionalInfo;
            }
            set
            {
                // Null clears both forms, so GetChanges sends no extra data.
                if (value == null)
                {
                    _timeRuleRawAdditionalInfo = null;
                    _timeRuleAdditionalInfo = null;
                    return;
                }

                // This code tries to serialize the new value into the raw state 
                // immediately. At this time, the localization can still convert
                // embedded strings into values that are independent of the 
                // localization. If the value can not be serialized (AFUserException)
                // we simply keep on going.
                if (AFSerialize.IsValueSerializable(value))
                {
                    // A serializable value is turned into bytes right away, so what is sent
                    // matches the value at the time it was set.
                    _timeRuleRawAdditionalInfo = AFSerialize.BinaryValueSerialize(value);
                }
                else
                {
                    // A value that cannot be serialized is kept only in memory; GetChanges then
                    // sends null raw data for it.
                    _timeRuleRawAdditionalInfo = null;
                }
                _timeRuleAdditionalInfo = value;
            }
        }
        #endregion

        #region Analysis Rule Support

		private bool IsAnalysisRuleDefined
		{
			[DebuggerStepThrough]
			get
			{
                return AnalysisRulePlugInID != Guid.Empty;
			}
		}

        internal Guid AnalysisRulePlugInID
        {
            get
            {
                object plugInOrID = _analysisRulePlugInOrID;
                if (plugInOrID != null)
                {
                    if (plugInOrID is Guid)
                    {
                        return (Guid)plugInOrID;
                    }

                    AFPlugIn plugin = plugInOrID as AFPlugIn;
                    if (plugin != null)
                    {
                        return plugin.ID;
                    }
                }

                return Guid.Empty;
            }
            set
            {
                if (value == Guid.Empty)
                {
                    _analysisRulePlugInOrID = null;
                }
                else if (AnalysisRulePlugInID != value)
                {
                    _analysisRulePlugInOrID = value;
                }
            }
        }

        internal string AnalysisRuleConfigString
        {
            [DebuggerStepThrough]
            get
            {
                return _analysisRuleConfigString;
            }
            set
            {
                _analysisRuleConfigString = value;
            }
        }

        internal string AnalysisRuleVariableMapping
        {
            [DebuggerStepThrough]
            get
            {
                return _analysisRuleVariableMapping;
            }
            set { _analysisRuleVariableMapping = value; }
        }

        /// <summary>
        /// Prefers the live rule instance and caches its answer in the field, so the header flag is
        /// used only while no instance exists.
        /// </summary>
        internal bool AnalysisRuleHasChildren
        {
            get
            {
                AFAnalysisRule analysisRule = _analysisRule;
                if (analysisRule != null)
                {
                    _analysisRuleHasChildren = analysisRule.HasChildren;
                }
                return _analysisRuleHasChildren;
            }
        }

        /// <summary>
        /// Reads or writes the stored flag without consulting the rule instance; used when applying
        /// header data.
        /// </summary>
        internal bool RawAnalysisRuleHasChildren
        {
            get { return _analysisRuleHasChildren; }
            set { _analysisRuleHasChildren = value; }
        }
        #endregion
        #region ExtendedProperty Support

        /// <summary>
        /// Loads the full data, then returns null when no extended properties exist or none has
        /// this ID.
        /// </summary>
        internal AFExtendedProperty FindExtendedPropertyByID(Guid id)
        {
            Load();
            var ep = _extendedProperties;
            return ep != null ? ep[id] : null;
        }

        internal AFExtendedProperty FindExtendedPropertyByName(string name)
        {
            Load();
            var ep = _extendedProperties;
            return ep != null ? ep[name] : null;
        }
        #endregion
        #region Specific methods for Import and Export

        /// <summary>
        /// Maps property keys to CSV column names; built once on first use and shared by export and
        /// import.
        /// </summary>
        private static StringDictionary _csvColNameDictionary;

        private static StringDictionary CsvColumnDictionary
        {
            get
            {
                // Built without a lock; concurrent first calls may each build a dictionary before
                // one is kept.
                if (_csvColNameDictionary == null)
                {
                    _csvColNameDictionary = new StringDictionary();
                    _csvColNameDictionary["Description"] = "Description";
                    _csvColNameDictionary["OutputTime"] = "AnalysisOutputTime";
                    _csvColNameDictionary["GroupID"] = "AnalysisGroupID";
                    // The following strings are used by multiple objects
                    _csvColNameDictionary["AnalysisRule"] = "AnalysisRule";
                    _csvColNameDictionary["ConfigString"] = "AnalysisRuleConfigString";
                    _csvColNameDictionary["VariableMapping"] = "AnalysisRuleVariableMapping";
                    _csvColNameDictionary["TimeRule"] = "TimeRule";
                    // The following strings are used by multiple objects
                    _csvColNameDictionary["ConfigString"] = "TimeRuleConfigString";
                }
                return _csvColNameDictionary;
            }
        }
            
        internal static AFCsvColumns GetCsvColumns()
        {
            // Starts from the standard column set; a null result is replaced by an empty one so
            // the columns below are still added.
            AFCsvColumns result = GetStandardCsvColumns(true);
            if (result == null)
            {
                result = new AFCsvColumns();
            }

            if (result != null)
            {
                // The description, categories and output-time columns are grouped under
                // "Analysis".
                result.Add(new AFCsvColumn(false, "Analysis", CSV_DESCRIPTION_COL, Resources.CSVCOL_DESC_DESCRIPTION, typeof(AFAnalysisTemplate), typeof(string)));
                result.Add(new AFCsvColumn(false, "Analysis", CSV_CATEGORIES_COL, Resources.CSVCOL_DESC_CATEGORIES, typeof(AFAnalysisTemplate), typeof(AFCategories)));
                result.Add(new AFCsvColumn(false, "Analysis", "AnalysisOutputTime", Resources.CSVCOL_DESC_ANALYSIS_OUTPUTTIME, typeof(AFAnalysisTemplate), typeof(string)));
                // Analysis-rule and time-rule columns are appended so one CSV row can describe
                // both rules.
                result.AddRange(AFAnalysisRule.GetCsvColumns());
                result.AddRange(AFTimeRule.GetCsvColumns());

                // Tags the whole column set with this type.
                result.SetType(typeof(AFAnalysisTemplate));
            }

            return result;
        }

     

        internal override bool ExportBuildList(AFExportInfo exportInfo, bool includePeers, bool topLevelOnly)
        {
            // Deleted templates are never exported.
            if (IsDeleted)
            {
                return false;
            }

            // In a top-level pass a template with a target is not added itself; it is expected to
            // be exported with its element template, and only its references are gathered.
            if (topLevelOnly && HasTarget)    // Note that we have checked IsDeleted, but HasTarget may have an issue with an automatically deleted parent... which should not be an issue for an export
            {                
                // Returns true the first time only; a template already in the list falls through
                // to return false.
                if (!exportInfo.ExportListContains(this))
                {
                    if (exportInfo.AllReferences)
                    {
                        ExportBuildListReferences(exportInfo);
                    }
                    return true;
                }
            }
            else if (base.ExportBuildList(exportInfo, includePeers, topLevelOnly))
            {
                if (exportInfo.AllReferences)
                {
                    ExportBuildListReferences(exportInfo);
                }
                return true;
            }
            return false;
        }

        internal void ExportBuildListReferences(AFExportInfo exportInfo)
        {
            if (exportInfo.AllReferences)
            {
                // Categories are added on their own only outside a database export.
                if (!exportInfo.DatabaseExport)
                {
                    foreach (AFCategory category in Categories)
                    {
                        category.ExportBuildList(exportInfo, false, true);
                    }
                }
                // The case template and target are added as top-level entries so they can be
                // re-created on import before this template refers to them.
                if (CaseTemplate != null)
                {
                    CaseTemplate.ExportBuildList(exportInfo, false, true);
                }
                if (Target != null)
                {
                    Target.ExportBuildList(exportInfo, false, true);
				}
			}
		}

        internal override void ExportCore(AFExportInfo exportInfo)
        {
            // The base writes the common fields first; the lines below add this type's fields.
            base.ExportCore(exportInfo);

            bool exportDefaults = exportInfo.DefaultValues;
            StringDictionary csvColNameDictionary = null;
            // The CSV column map is used only for CSV; with XML a null map is passed to
            // GetColumnName.
            if (exportInfo.UseCSV)
            {
                csvColNameDictionary = CsvColumnDictionary;
            }

            if (exportInfo.UseCSV)
            {
                // CSV rows carry the target's short path and ID as the parent, plus identity and
                // categories, because CSV has no nesting.
                AFObject parent = this.Target;
                if (parent != null)
                {
                    exportInfo.ExportStringValue(CSV_PARENT_COL, parent.GetPath(AFEncodeType.ShortName, parent.MyDatabase));
                    exportInfo.ExportStringValue(CSV_PARENT_UNIQUEID_COL, XmlConvert.ToString(parent.ID));
                }
                exportInfo.ExportStringValue(CSV_IDENTITY_COL, this.Identity.ToString());
                AFCategories categories = this.Categories;
                if (categories != null)
                {
                    exportInfo.ExportStringValue(CSV_CATEGORIES_COL, AFCategory.BuildCategoryString(categories));
                }
            }

            // Empty values are skipped unless defaults are being exported.
            if (!string.IsNullOrEmpty(this.Description) || exportDefaults)
            {
                exportInfo.ExportStringValue(CSV_DESCRIPTION_COL, this.Description);
            }
            if (!string.IsNullOrEmpty(this.OutputTime) || exportDefaults)
            {
                exportInfo.ExportStringValue(AFCsvColumn.GetColumnName(csvColNameDictionary, "OutputTime"), this.OutputTime);
            }

            // In the CSV format these elements come in suite of interdependent values.
            // That are not XML attributes.
            if (exportInfo.UseXML)
            {
                // GroupID, case template and target are written as plain values only for XML; the
                // CSV row takes the target as its parent instead.
                if (this._groupID != 0 || exportDefaults)
                {
                    exportInfo.ExportStringValue("GroupID", this._groupID.ToString(exportInfo.Culture));
                }
                // Templates are written by name, so import resolves them by name in the database,
                // deferring when not yet present.
                if (this.CaseTemplate != null)
                {
                    exportInfo.ExportStringValue("CaseTemplate", this.CaseTemplate.Name);
                }
                else if (exportDefaults)
                {
                    exportInfo.ExportStringValue("CaseTemplate", string.Empty);
                }
                if (this.Target != null)
                {
                    exportInfo.ExportStringValue("Target", this.Target.Name);
                }
                else if (exportDefaults)
                {
                    exportInfo.ExportStringValue("Target", string.Empty);
                }
            }
            // Only the non-default value false is written unless defaults are requested.
            if (!this.CreateEnabled || exportDefaults)
            {
                exportInfo.WriteElementBoolean("CreateEnabled", this.CreateEnabled);
            }

        }

        internal override void ExportChildren(AFExportInfo exportInfo)
        {
            base.ExportChildren(exportInfo);

            // XML writes extended properties and category references in sorted order, then the
            // rule elements.
            if (exportInfo.UseXML)
            {
                if (_extendedProperties != null)
                {
                    foreach (AFExtendedProperty property in _extendedProperties.CopyToSortedArray())
                    {
                        property.Export(exportInfo);
                    }
                }

                foreach (AFCategory category in this.Categories.CopyToSortedArray())
                {
                    category.ExportReference(exportInfo);
                }

                // Rules are written only when the export allows references.
                if (exportInfo.NoReferences == false)
                {
                    if (IsAnalysisRuleDefined)
                    {
                        this.AnalysisRule.Export(exportInfo);
                    }

                    // A time rule whose plug-in cannot be resolved is not written.
                    if (IsTimeRuleDefined && this.TimeRulePlugIn != null)
                    {
                        // The element is named after the type, "AFTimeRule", and holds the plug-in
                        // reference and optional config string.
                        string timeRuleElementName = typeof(AFTimeRule).Name;
                        exportInfo.ExportStartElement(timeRuleElementName);
                        this.TimeRulePlugIn.ExportReference(exportInfo);
                        if (!string.IsNullOrEmpty(this.TimeRuleConfigString) || exportInfo.DefaultValues == true)
                        {
                            exportInfo.ExportStringValue("ConfigString", InternalExportTimeRuleConfigString(exportInfo));
                        }
                        exportInfo.ExportEndElement();
                    }
                }
            }
            else if (exportInfo.UseCSV)
            {
                // In CSV the rule names and strings are extra columns on the same row; an empty
                // name is not written.
                string analysisRuleName = String.Empty;
                if (this.IsAnalysisRuleDefined)
                {
                    analysisRuleName = this.AnalysisRulePlugIn?.Name;
                }
                if (!string.IsNullOrEmpty(analysisRuleName))
                {
                    exportInfo.ExportStringValue("AnalysisRule", analysisRuleName);
                }
                if (!string.IsNullOrEmpty(this.AnalysisRuleConfigString))
                {
                    exportInfo.ExportStringValue("AnalysisRuleConfigString", InternalExportAnalysisRuleConfigString(exportInfo));
                }
                if (!string.IsNullOrEmpty(this.AnalysisRuleVariableMapping))
                {
                    exportInfo.ExportStringValue("AnalysisRuleVariableMapping", InternalExportVariableMapping(exportInfo));
                }
                string timeRuleName = String.Empty;
                if (this.IsTimeRuleDefined)
                {
                    timeRuleName = this.TimeRulePlugIn?.Name;
                }
                if (!string.IsNullOrEmpty(timeRuleName))
                {
                    exportInfo.ExportStringValue("TimeRule", timeRuleName);
                }
                if (!string.IsNullOrEmpty(this.TimeRuleConfigString) || exportInfo.DefaultValues == true)
                {
                    exportInfo.ExportStringValue("TimeRuleConfigString", InternalExportTimeRuleConfigString(exportInfo));
                }

                // Closes this template's row; extended properties and child rules exported after
                // it become rows of their own.
                exportInfo.ExportFinishCurrentLine(this);


                // Extended properties go into CSV only when dictionary types are part of the
                // export.
                if (_extendedProperties != null && exportInfo.IsExportingType(typeof(System.Collections.IDictionary)))
                {
                    foreach (AFExtendedProperty property in _extendedProperties.CopyToSortedArray())
                    {
                        property.Export(exportInfo);
                    }
                }

                // Show the child analyses if headers are in place for them
                if (exportInfo.IsExportingType(typeof(AFAnalysisTemplate)) && this.AnalysisRuleHasChildren)
                {
                   // Child rules are written only when at least one analysis-rule column is in the
                   // export headings.
                   if (exportInfo.ContainsExportHeading("AnalysisRule") ||
                        exportInfo.ContainsExportHeading("AnalysisRuleConfigString") ||
                        exportInfo.ContainsExportHeading("AnalysisRuleVariableMapping"))
                    {
                        AFObject savedParent = exportInfo.CurrentParent;
                        try
                        {
                            // Child rules are written with this template as their parent, and the
                            // old parent is restored in the finally block even when an export
                            // throws.
                            exportInfo.CurrentParent = this;

                            foreach (AFAnalysisRule analysisRule in this.AnalysisRule.AnalysisRules)
                            {
                                analysisRule.Export(exportInfo);
                            }
                        }
                        finally
                        {
                            exportInfo.CurrentParent = savedParent;
                        }
                   }
                }
            }
        }

        private string InternalExportVariableMapping(AFExportInfo exportInfo)
        {
            string variableMapping;
            // The simplified form comes from the rule instance and is null when none exists;
            // otherwise the stored mapping is used; null always becomes an empty string.
            if (exportInfo.SimplifiedConfigStrings == true)
            {
                variableMapping = this.AnalysisRule?.SimplifiedVariableMapping;
            }
            else
            {
                variableMapping = this.AnalysisRuleVariableMapping;
            }

            return variableMapping ?? string.Empty;
        }
            
        /// <summary>
        /// Same choice as the variable mapping, for the analysis-rule config string.
        /// </summary>
        private string InternalExportAnalysisRuleConfigString(AFExportInfo exportInfo)
        {
            string configString;
            if (exportInfo.SimplifiedConfigStrings == true)
            {
                configString = this.AnalysisRule?.SimplifiedConfigString;
			}
			else
			{
                configString = this.AnalysisRuleConfigString;
			}

            return configString ?? string.Empty;
        }

        private string InternalExportTimeRuleConfigString(AFExportInfo exportInfo)
        {
            string configString;
            // Simplified strings come from the rule instance; CSV with defaults takes the
            // instance's own config string; any other export uses the stored string.
            if (exportInfo.SimplifiedConfigStrings == true)
            {
                configString = this.TimeRule?.SimplifiedConfigString;
            }
            else if(exportInfo.UseCSV && exportInfo.DefaultValues)
            {
                configString = this.TimeRule?.ConfigString;
            }
            else
            {
                configString = this.TimeRuleConfigString;
			}

            return configString ?? string.Empty;
		}

        /// <summary>
        /// Applies one imported node: name, description, group, output time, target and
        /// CreateEnabled, then the case template for XML or the rule plug-ins, strings and
        /// categories for CSV. Names that cannot yet be resolved become deferred changes retried by
        /// ImportDeferred.
        /// </summary>
        internal override void ImportNodeUpdate(AFImportInfo importInfo, string newName, System.Collections.IDictionary nodeValues)
        {
            try
            {
                // The name is set first, so a failure later in the node still leaves the rename in
                // place.
                this.Name = newName;
                StringDictionary csvColNameDictionary = null;
                if (importInfo.UseCSV)
                {
                    csvColNameDictionary = CsvColumnDictionary;
                }
                // A description column that is absent gives null and leaves the description
                // unchanged; an empty string clears it.
                string valueString = nodeValues[AFCsvColumn.GetColumnName(csvColNameDictionary, CSV_DESCRIPTION_COL)] as string;
                if (valueString != null)
                {
                    this.Description = valueString;
                }
                valueString = nodeValues[AFCsvColumn.GetColumnName(csvColNameDictionary, "GroupID")] as string;
                if (!string.IsNullOrEmpty(valueString))
                {
                    // Parsed with the invariant culture: "12" gives 12, while "40000" overflows
                    // Int16 and throws, and a negative number is rejected by the GroupID setter.
                    this.GroupID = Convert.ToInt16(valueString, CultureInfo.InvariantCulture);
                }
                valueString = nodeValues[AFCsvColumn.GetColumnName(csvColNameDictionary, "OutputTime")] as string;
                if (valueString != null)
                {
                    this.OutputTime = valueString;
                }

                // The importer may already have resolved the target to an object, which is used
                // directly.
                if (nodeValues["Target"] is AFElementTemplate)
                {
                    this.Target = nodeValues["Target"] as AFElementTemplate;
                }
                else if (importInfo.UseXML)
                {
                    valueString = nodeValues["Target"] as string;

                    if (valueString != null)
                    {
                        // Resolved by name; an empty name finds nothing and clears the target.
                        this.Target = this.Database.ElementTemplates[valueString];
                        if (this.Target == null && !string.IsNullOrEmpty(valueString))
                        {
                            string progressMessage = AFSupport.FormatString(Resources.ERR_IMPORT_TEMPLATE_NOT_FOUND, valueString, this.FriendlyName(true, false));
                            // The deferred entry holds this template, a message, the kind and the
                            // name; ImportDeferred reads the kind and name from the last two
                            // slots.
                            AFDeferredChange change = new AFDeferredChange(new object[] { this, progressMessage, "Target", valueString }, importInfo.ReaderCurrentLineNumber, importInfo.ReaderCurrentPosition);
                            importInfo.AddDeferredChange(change);
                        }
                    }
                }

                // Read the same way for XML and CSV.
                valueString = nodeValues["CreateEnabled"] as string;
                if (valueString != null)
                {
                    this.CreateEnabled = importInfo.ReadBoolean(valueString);
                }

                if (importInfo.UseXML)
                {
                    valueString = nodeValues["CaseTemplate"] as string;
                    if (!string.IsNullOrEmpty(valueString))
                    {
                        // An empty name is skipped here, so XML import never clears an existing
                        // case template.
                        this.CaseTemplate = this.Database.ElementTemplates[valueString];
                        if (this.CaseTemplate == null && !string.IsNullOrEmpty(valueString))
                        {
                            string progressMessage = AFSupport.FormatString(Resources.ERR_IMPORT_TEMPLATE_NOT_FOUND, valueString, this.FriendlyName(true, false));
                            AFDeferredChange change = new AFDeferredChange(new object[] { this, progressMessage, "CaseTemplate", valueString }, importInfo.ReaderCurrentLineNumber, importInfo.ReaderCurrentPosition);
                            importInfo.AddDeferredChange(change);
                        }
                    }
                }
                else if (importInfo.UseCSV)
                {
                    valueString = nodeValues["AnalysisRule"] as string; // Old form
                    if (valueString != null)
                    {
                        // Use the string provided.
                        AFPlugIn plugIn = this.PISystem.AnalysisRulePlugIns[valueString];
                        // A non-empty unknown plug-in name stops the rest of the node after
                        // reporting progress; an empty name finds nothing and clears the analysis
                        // rule.
                        if (plugIn == null && valueString.Length > 0)
                        {
                            // couldn't find the plugin
                            Exception exception = new InvalidOperationException(AFSupport.FormatString(Resources.ERR_IMPORT_ANALYSISRULE_NOT_FOUND, valueString, this.FriendlyName(true, false)));
                            importInfo.RaiseProgressEvent(this, exception, true);
                            return;
                        }
                        else
                        {
                            // Pending changes are applied before switching to a plug-in whose
                            // CompatibilityVersion is 2 or lower, because that switch changes the
                            // config strings.
                            if (plugIn != null && plugIn.CompatibilityVersion <= 2)
                            {
                                this.ApplyChanges(); // Fix for PI-72813 - Apply changes if it the old plugin type because the configstrings are going to changing.
                            }
                            this.AnalysisRulePlugIn = plugIn;
                        }
                    }

                    // Kept across the config string and variable mapping so both go to the same
                    // rule instance.
                    AFAnalysisRule analysisRule = null;
                    valueString = nodeValues["AnalysisRuleConfigString"] as string;
                    if (valueString != null)
                    {
                        analysisRule = this.AnalysisRule;
                        if (analysisRule != null)
                        {
                            // With validation enabled the simplified form is parsed by the rule;
                            // otherwise the string is stored raw.
                            if (this.PISystem.ConfigStringValidationEnabled == true)
                            {
                                analysisRule.SimplifiedConfigString = valueString;
                            }
                            else
                            {
                                analysisRule.ConfigString = valueString;
                            }
                        }
                    }
                    valueString = nodeValues["AnalysisRuleVariableMapping"] as string;
                    if (valueString != null)
                    {
                        if (analysisRule == null)
                        {
                            // The rule instance is fetched here only when no config string was
                            // imported.
                            analysisRule = this.AnalysisRule;
                        }
                        if (analysisRule != null)
                        {
                            if (this.PISystem.ConfigStringValidationEnabled == true)
                            {
                                analysisRule.SimplifiedVariableMapping = valueString;
                            }
                            else
                            {
                                analysisRule.VariableMapping = valueString;
                            }
                        }
                    }

                    // Only set the string if it's not null.
                    valueString = nodeValues["TimeRule"] as string;
                    if (valueString != null)
                    {
                        // As for the analysis rule, an unknown non-empty name stops the node and
                        // an empty one clears the time rule.
                        AFPlugIn plugIn = this.PISystem.TimeRulePlugIns[valueString];
                        if (plugIn == null && valueString.Length > 0)
                        {
                            // couldn't find the plugin
                            Exception exception = new InvalidOperationException(AFSupport.FormatString(Resources.ERR_IMPORT_TIMERULE_NOT_FOUND, valueString, this.FriendlyName(true, false)));
                            importInfo.RaiseProgressEvent(this, exception, true);
                            return;
                        }
                        this.TimeRulePlugIn = plugIn;
                    }

                    valueString = nodeValues["TimeRuleConfigString"] as string;
                    if (valueString != null)
                    {
                        // Set after the plug-in so the string goes to the new rule instance.
                        AFTimeRule timeRule = this.TimeRule;
                        if (timeRule != null)
                        {
                            if (this.PISystem.ConfigStringValidationEnabled == true)
                            {
                                timeRule.SimplifiedConfigString = valueString;
                            }
                            else
                            {
                                timeRule.ConfigString = valueString;
                            }
                        }
                    }

                    // Categories are imported from the delimited CSV string.
                    valueString = nodeValues[CSV_CATEGORIES_COL] as string;
                    if (valueString != null)
                    {
                        this.Categories.ImportCategories(importInfo, valueString);
                    }
                }
            }
            catch (Exception exception)
            {
                // Catchable exceptions are reported as progress, and the method ends whatever the
                // handler returns; all other exceptions are rethrown.
                if (AFImportInfo.IsCatchableException(exception))
                {
                    if (importInfo.RaiseProgressEvent(this, exception, true))
                    {
                        return;
                    }
                }
                else
                {
                    throw;
                }
            }
        }

		internal override bool ImportDeferred(AFImportInfo importInfo, object[] deferredChange)
		{
			// Reads the kind and name stored by ImportNodeUpdate.
			string deferredType = deferredChange[2] as string;
			string deferredValue = deferredChange[3] as string;

            // Retries the lookup now that more templates may exist; an empty name clears the
            // target and counts as success.
            if (deferredType == "Target")
            {
                this.Target = Database.ElementTemplates[deferredValue];
                // Still missing with a non-empty name returns false.
                if (this.Target == null && !String.IsNullOrEmpty(deferredValue))
				{
					return false;
				}
            }
            else if (deferredType == "CaseTemplate")
            {
                this.CaseTemplate = Database.ElementTemplates[deferredValue];
                if (this.CaseTemplate == null && !String.IsNullOrEmpty(deferredValue))
                {
                    return false;
                }
            }
		    else
		    {
			    // Any other kind is not handled and reports false.
			    return false;
			}
			return true;
		}
		
        /// <summary>
        /// Creates the child for an imported node: rule nodes pick their plug-in by name and import
        /// into a fresh rule instance, category nodes become references, and unknown nodes become
        /// extended properties.
        /// </summary>
        internal override AFObject ImportNodeAdd(AFImportInfo importInfo, AFIdentity identity, string childName, Guid childID, System.Collections.IDictionary nodeValues)
		{
            // A child without an ID is given a new one for this identity.
            if (childID == Guid.Empty)
            {
                childID = NewGuid(this, identity);
            }
            switch (identity)
            {
                case AFIdentity.AnalysisRule:
                    {
                        // The plug-in name is stored under the AFPlugIn type name key.
                        string plugInName = nodeValues[typeof(AFPlugIn).Name] as string;
                        if (!string.IsNullOrEmpty(plugInName))
                        {
                            AFPlugIn plugin = this.PISystem.AnalysisRulePlugIns[plugInName];
                            if (plugin == null)
                            {
                                Exception exception = new ArgumentException(AFSupport.FormatString(Resources.ERR_IMPORT_ANALYSISRULE_NOT_FOUND, plugInName, this.FriendlyName(true, false)));
                                importInfo.RaiseProgressEvent(this, exception, true);
                                return null;
                            }
                            // Setting the plug-in drops any old instance, so the next read builds
                            // a fresh one before the node's values are applied.
                            this.AnalysisRulePlugIn = plugin;
                            AFAnalysisRule result = this.AnalysisRule;
                            if (result != null)
                            {
                                result.ImportNodeUpdate(importInfo, result.Name, nodeValues);
                            }
                            return this.AnalysisRule;
                        }
                        // Without a plug-in name no rule is created and null is returned.
                        break;
                    }
                case AFIdentity.TimeRule:
                    {
                        string plugInName = nodeValues[typeof(AFPlugIn).Name] as string;
                        if (!string.IsNullOrEmpty(plugInName))
                        {
                            AFPlugIn plugin = this.PISystem.TimeRulePlugIns[plugInName];
                            if (plugin == null)
                            {
                                Exception exception = new ArgumentException(AFSupport.FormatString(Resources.ERR_IMPORT_TIMERULE_NOT_FOUND, plugInName, this.FriendlyName(true, false)));
                                importInfo.RaiseProgressEvent(this, exception, true);
                                return null;
                            }
                            this.TimeRulePlugIn = plugin;
                            AFTimeRule result = this.TimeRule;
                            if (result != null)
                            {
                                result.ImportNodeUpdate(importInfo, result.Name, nodeValues);
                            }
                            return this.TimeRule;
                        }
                        break;
                    }
                case AFIdentity.CategoryAnalysis:
                    return ImportAddReference(importInfo, identity, childName, childID, null);
                // Nodes of unknown identity are taken as extended properties, creating the
                // collection after a full load if needed.
                case AFIdentity.Unknown:
                    {
                        Load();
                        if (_extendedProperties == null)
                        {
                            _extendedProperties = new AFExtendedProperties(this);
                        }
                        // The extended property is added with the imported ID and name, then given
                        // the node's values.
                        AFExtendedProperty extendedProperty = _extendedProperties.AddInternal(childID, childName, null, true);
                        if (extendedProperty != null)
                        {
                            extendedProperty.ImportNodeUpdate(importInfo, extendedProperty.Name, nodeValues);
                        }
                        return extendedProperty;
                    }
            }
            return null;
        }

		internal override AFObject ImportAddReference(AFImportInfo importInfo, AFIdentity identity, string refName, Guid refID, AFReferenceType refType)
		{
            try
            {
                switch (identity)
                {
                    case AFIdentity.CategoryAnalysis:
                        {
                            // Looked up by name and ID in the database's analysis categories; a
                            // missing one is created only when the import allows creation and a
                            // name is given.
                            AFCategory category = this.MyDatabase.AnalysisCategories.FindItemInCollection(refName, refID, false, false);
                            if (category == null && importInfo.AllowCreate && importInfo.CreateCategories && !string.IsNullOrEmpty(refName))
                            {
                                category = this.MyDatabase.AnalysisCategories.AddInternal(refID, refName);
                            }
                            if (category != null)
                            {
                                this.Categories.Add(category);
                            }
                            return category;
                        }
                    case AFIdentity.ElementTemplate:
                        {
                            // A found element template becomes the target after a check-out; this
                            // stores the link directly without adding the template to the target's
                            // collection as SetTarget does.
                            AFElementTemplate result = Database.ElementTemplates.FindItemInCollection(refName, refID, false, false);
                            if (result != null)
                            {
                                if (result != Target)
						{
							AutoCheckOut(null, false, true, true, true);
									_targetOrID = result;
                                }
                            }
                            else
                            {
                                Exception exception = new ArgumentException(AFSupport.FormatString(Resources.ERR_IMPORT_TEMPLATE_NOT_FOUND, refName, this.FriendlyName(true, false)));
                                // A missing element template is reported as progress and null is
                                // returned.
                                importInfo.RaiseProgressEvent(this, exception, false);
                            }
                            return result;
                        }
                }
		}
            catch (Exception exception)
            {
                if (AFImportInfo.IsCatchableException(exception))
                {
                    if (importInfo.RaiseProgressEvent(this, exception, true))
                    {
                        return null;
                    }
                }
                else
                {
                    throw;
                }
            }
            return null;
        }

		internal override void ImportRemove(AFImportInfo importInfo, AFObject afobject)
		{
            // Maps a removed child to clearing the matching link: category, target, analysis-rule
            // plug-in or time-rule plug-in; other kinds go to the base.
            switch (afobject.Identity)
            {
                case AFIdentity.CategoryAnalysis:
                    this.Categories.Remove(afobject as AFCategory);
                    break;
                case AFIdentity.ElementTemplate:
                    this.Target = null;
                    break;
                case AFIdentity.AnalysisRule:
                    this.AnalysisRulePlugIn = null;
                    break;
                case AFIdentity.TimeRule:
                    this.TimeRulePlugIn = null;
                    break;
                default:
                    base.ImportRemove(importInfo, afobject);
                    break;
            }
        }
        #endregion
        #endregion

		#region Static Containment methods

		/// <summary>
		/// Finds a list of analysis templates on the server based on search criteria.
		/// </summary>
		/// <param name="database">The current AF Database.</param>
		/// <param name="query">
		/// A string used to match analysis template names and descriptions.
		/// Note that partial name or description strings will be matched and that all wildcard strings are not supported.
		/// To search for templates that are categorized use the "categoryname: [category name]" or one of standard query overloads.
		/// </param>
		/// <param name="field">The optional field that will be searched. Default is that all fields will be searched if this parameter is not listed.</param>
		/// <param name="sortField">The field that will be used to sort results. Default is the Name field.</param>
		/// <param name="sortOrder">The optional setting for which order the results will be sorted.</param>
		/// <param name="maxCount">The maximum number of results that will be returned.</param>
		/// <returns>An AFAnalysisTemplateCollection that matches the specified search criteria.</returns>
		public static AFNamedCollectionList<AFAnalysisTemplate> FindAnalysisTemplates(AFDatabase database, string query, AFSearchField field, AFSortField sortField, AFSortOrder sortOrder, int maxCount)
		{
            // Throws for a null or deleted database before checking maxCount.
            AFObject.CheckNullOrDeleted("database", database);

			// maxCount must be at least 1.
			if (maxCount <= 0)
			{
				throw new ArgumentOutOfRangeException("maxCount", maxCount, Resources.ERR_MUST_BE_GREATER_THAN_ZERO);
			}

            dcAnalysisTemplateHeader[] results;
            using (AFSerialProxy proxy = database.GetProxy())
            {
                // The server does the search, sorting and limiting; only headers come back.
                results = proxy.FindAnalysisTemplates(database, query, field, sortField, sortOrder, maxCount);
            }
            // Templates in the result are built from headers and are not auto-checked-out.
            return new AFNamedCollectionList<AFAnalysisTemplate>(AFIdentity.AnalysisTemplate, AFCollectionType.NoAutoCheckOutUserDefined, database, results);
		}
		#endregion

		#region Private Support methods (continued)

		/// <summary>
		/// Loads full data for many templates in pages, updating cached objects or creating new
		/// ones, and gathers their target element templates so those can be loaded in one pass.
		/// With refreshOnly set, objects are only reloaded and AfterRefresh is called, with no
		/// reference tracking.
		/// </summary>
		internal static void LoadReferencedObjects(PISystem system, ICollection<Guid> ids, AFTime queryDate, List<AFObject> objList = null, HashSet<Guid> idLookup = null, HashSet<Guid> idElementTemplateList = null, IList<AFAnalysisTemplate> loadedList = null, bool refreshOnly = false)
		{
            // A null or empty ID collection does nothing.
            if (ids != null && ids.Count > 0)
			{
                // Load may be using a pre-constructed collection, which is why Count us used.
                int idRemaining = ids.Count;
                // Pages are at most CollectionPageSize long: 250 IDs with a page size of 100 are
                // sent as 100, 100 and then 50.
                Guid[] idList = new Guid[Math.Min(idRemaining, AFGlobalSettings.CollectionPageSize)];

                IEnumerator<Guid> idEnum = ids.GetEnumerator();
                // True when the caller passed a list; its entries are then filled in place at
                // loadedCounter instead of appended.
                bool createdLoaded = loadedList != null;
                // True when this call owns the element template ID set, so it also loads those
                // templates at the end; a set passed in is left for the caller to load.
                bool createdTemplate = idElementTemplateList == null;

                int loadedCounter = 0;

                // Refresh only refreshes objects, and doesn't set referenced objects, etc.
                if (!refreshOnly)
                {
                    // Outside refresh mode every tracking list is created when the caller gave
                    // none.
                    if (!createdLoaded)
                    {
                        loadedList = new List<AFAnalysisTemplate>(ids.Count);
                    }
                    if (idLookup == null)
                    {
                        idLookup = new HashSet<Guid>();
                    }
                    if (createdTemplate)
                    {
                        idElementTemplateList = new HashSet<Guid>();
                    }
                    if (objList == null)
                    {
                        objList = new List<AFObject>();
                    }
                }

                do
                {
                    // Check if this is last block to request
                    if (idRemaining < idList.Length)
                    {
                        // The last, shorter page gets an array of exactly the remaining size so no
                        // empty slots are sent.
                        idList = new Guid[idRemaining];
                    }

                    // Load next block
                    if (!AFSupport.GetNextIDChunck(idEnum, idList))
                    {
                        // Stops when the enumerator has no more IDs.
                        break;
                    }
                    idRemaining -= idList.Length;

                    dcAnalysisTemplate[] newDatas;
                    using (AFSerialProxy proxy = system.GetProxy())
                    {
                        // Fetched without a check-out.
                        newDatas = proxy.GetAnalysisTemplates(idList, false);
                    }

                    // A page with no data returned is skipped entirely.
                    if (newDatas != null && newDatas.Length > 0)
                    {
                        AFDatabase database = null;
                        for (int i = 0; i < idList.Length; ++i)
                        {
                            // The loop stops when the server returned fewer items than were
                            // requested.
                            if (i >= newDatas.Length)
                            {
                                break;
                            }

                            // With a caller-owned list, entries already filled are walked first to
                            // collect their references, stopping at the first null slot, which
                            // this result then fills.
                            if (createdLoaded)
                            {
                                while (loadedCounter < loadedList.Count)
                                {
                                    AFAnalysisTemplate analysisTemplate = loadedList[loadedCounter];
                                    if (analysisTemplate == null)
							{
                                        break;
                                    }
                                    analysisTemplate.GetReferencedObjects(system, idLookup, idElementTemplateList, objList, queryDate);
                                    ++loadedCounter;
                            }
                        }

                            var newData = newDatas[i];
                            // A result with no header ID means the server has no template for this
                            // ID.
                            if ((newData?.Header?.ID ?? Guid.Empty) == Guid.Empty)
                        {
                                // A live cached copy is marked deleted, removed from the cache and
                                // announced with a Delete event.
                                AFAnalysisTemplate analysisTemplate = system.Manager.AnalysisTemplates.FindObject(queryDate, idList[i], true);
                                if (analysisTemplate != null && !analysisTemplate.IsDeleted)
                            {
                                if (AFETWTrace.IsCacheVerboseEnabled)
                                {
                                        AFETWTrace.Write(NonTranslatable.ETW_ATTEMPT_LOAD_DELETED_OBJECT, analysisTemplate);
                                }
                                    analysisTemplate.IsDeleted = true;
                                    system.Manager.AnalysisTemplates.RemoveObject(analysisTemplate, true);
                                    analysisTemplate.AddChangedEvent(AFChangeAction.Delete);
                                }
                                    // The placeholder slot for the missing template is dropped so
                                    // later results stay aligned.
                                    if (createdLoaded)
                            {
                                        loadedList.RemoveAt(loadedCounter);
                            }
                            }
                                else
							{
                                // Don't check the database every time, as there may be many templates for different databases. Check once per database-switch.
                                    if (refreshOnly == false && (database == null || database.ID != newData.Header.DatabaseID))
                                    {
                                        // The database is looked up only when it differs from the
                                        // previous result's database, and for a past query date
                                        // the matching database version is used.
                                        database = system.Databases[newData.Header.DatabaseID];
                                        if (database != null && queryDate < AFTime.MaxValue)
                                    {
                                            database = database.FindDatabase(queryDate, false);
                                        }

                                        if (database != null)
                                        {
                                            // Analysis categories of that database are loaded so
                                            // category references in the new data can be resolved.
                                            database.AnalysisCategories.LoadIfNeeded();
                                        }
                                    }

                                    AFAnalysisTemplate analysisTemplate = system.Manager.AnalysisTemplates.FindObject(queryDate, newData.Header.ID, true);
                                    if (analysisTemplate != null)
                                    {
                                    // An already-cached template is reloaded in place, so existing
                                    // references to it see the new data.
                                    analysisTemplate.AFTransactable.Load(newData);

                                        if (refreshOnly)
                                        {
                                            analysisTemplate.AfterRefresh(true);
                                        }
                                }
                                else
                                {
                                    // Create the object.
                                    analysisTemplate = Create(system, null, null, newData, newData.Header, queryDate);

                                    // Create returns null when a security exception occurs, since
                                    // no database is passed; such templates are skipped.
                                    if (analysisTemplate == null)
                                    {
                                        if (AFETWTrace.IsCacheVerboseEnabled)
                                        {
                                                AFETWTrace.Write(NonTranslatable.ETW_ATTEMPT_LOAD_DELETED_OBJECT, analysisTemplate);
                                        }
                                        continue;
                                    }
                                }

                                // If we are refreshing the data, don't need to get referenced objects
                                    if (refreshOnly == false)
                                {
                                        // Outside refresh mode each template is stored in the
                                        // loaded list and its target is queued for loading.
                                        if (createdLoaded)
                                    {
                                            loadedList[loadedCounter++] = analysisTemplate;
                                        }
                                        else
                                        {
                                            loadedList.Add(analysisTemplate);
                                        }
                                        analysisTemplate.GetReferencedObjects(system, idLookup, idElementTemplateList, objList, queryDate);
                                }

                                   // Every loaded template is also collected so it gets
                                   // SetReferencedObjects after the element templates load.
                                   objList?.Add(analysisTemplate);
                            }
                        }
                    }
                }
                while (idRemaining > 0);

                if (!refreshOnly)
                {
                    // Finish the load of the AF Template for this Notification
                    if (createdTemplate && idElementTemplateList.Count > 0)
						{
                        // Loads the queued element templates in one call, then every collected
                        // object swaps its Guid links for the now-cached objects; when no element
                        // templates were queued, this step is skipped.
                        AFElementTemplate.LoadReferencedObjects(system, idElementTemplateList, queryDate, objList, null, false);

                        // Backpropagate the AF Template Objects into AF Analysis Templates and AF Notification
                        foreach (var obj in objList)
                        {
                            // Runs for every collected object, including the loaded element
                            // templates themselves.
                            obj.SetReferencedObjects(system, queryDate);
                        }
                    }
                }
            }
        }

        /// <summary>
        /// Queues this template's target for batch loading: each target ID is examined once per
        /// idLookup, an uncached or unloaded one is queued, and a loaded live one is collected for
        /// the later SetReferencedObjects pass.
        /// </summary>
        private void GetReferencedObjects(PISystem system, HashSet<Guid> idLookup, HashSet<Guid> idElementTemplateList, List<AFObject> objList, AFTime queryDate)
        {
            // Load the linked AF Element Template if it has been set (e.g. not GUID.empty) and 
            // is not in the Lookup Table
            if (TargetID != Guid.Empty && !idLookup.Contains(TargetID))
            {
                // The lookup is by ID at the batch's query date.
                AFElementTemplate elemTemplate = system.Manager.ElementTemplates.FindObject(queryDate, TargetID, true);
                idLookup.Add(TargetID);

                // Add to the Load List if the Element Template is not Loaded in Cache
                if (elemTemplate?.IsLoaded != true)
                    {
                        // A null result, meaning not in the cache, also lands here.
                        idElementTemplateList.Add(TargetID);
                    }
                    else
                    {
                    // Add the Loaded AF Element Template to the Load List if it is not deleted
                    if (elemTemplate?.IsDeleted == false)
                        {
                            // Loaded but deleted element templates are neither queued nor
                            // collected.
                            objList?.Add(elemTemplate);
                    }
                }
            }
        }

        internal override void SetReferencedObjects(PISystem system, AFTime queryDate)
        {
            // Only a Guid link is replaced, and only when the cache now holds that element
            // template; otherwise the Guid stays for later resolution.
            if (_targetOrID is Guid)
            {
                Guid guid = (Guid)_targetOrID;
                if (guid != Guid.Empty)
                {
                    AFElementTemplate templ = system.Manager.ElementTemplates.FindObject(queryDate, guid, true);
                    if (templ != null)
                    {
                        _targetOrID = templ;
                    }
                }
            }
        }

        #endregion

        internal Guid TargetID
        {
            get
            {
                object targetOrID = _targetOrID;
                if (targetOrID is Guid)
                {
                    return (Guid)targetOrID;
                }

                AFElementTemplate target = targetOrID as AFElementTemplate;
                return (target != null ? target.ID : Guid.Empty);
            }
            // Guid.Empty clears the target link; an equal ID keeps a resolved object, and a
            // different ID stores the bare Guid.
            set
            {
                if (value == Guid.Empty)
                {
                    _targetOrID = null;
                }
                else if (this.TargetID != value)
                {
                    _targetOrID = value;
                }
            }
        }

        internal AFElementTemplate GetTarget(bool inLoad)
        {
            if (!inLoad)
            {
                LoadHeader(true);
            }

            // Resolution may write the found element template back into the field.
            return AFElementTemplate.GetTemplate(this, ref _targetOrID, inLoad);
        }

        /// <summary>
        /// Links this template to a new target and updates both targets' collections; with
        /// addToAnalyses set, a template of the same name already on the new target makes the call
        /// throw before anything changes.
        /// </summary>
        internal void SetTarget(AFElementTemplate newTarget, AFElementTemplate origTarget = null, bool addToAnalyses = true)
        {
            if (newTarget != null)
            {
                if (addToAnalyses)
                {
                    // A target that is new in the sandbox has its analysis templates loaded first
                    // so the duplicate-name check sees them.
                    if (newTarget.AFTransactable.IsNewInSandbox && !newTarget.IsAnalysisTemplatesLoaded)
                    {
                        newTarget.LoadAnalysisTemplates();
                    }
                    if (newTarget.IsAnalysisTemplatesLoaded && newTarget.AnalysisTemplates.Contains(this.Name))
                    {
                        throw new InvalidOperationException(AFSupport.FormatString(Resources.ERR_ALREADY_EXISTS, this));
                    }
                }

                _targetOrID = newTarget; // This may cause this template to get added to the target.AnalysisTemplates collection.
                // addToAnalyses is passed on to the target's AddAnalysisTemplate.
                newTarget.AddAnalysisTemplate(this, addToAnalyses);
                // When a notification template is linked and the server lacks notification-rule
                // support, the target is flagged as having notifications.
                if (GetHasNotificationTemplate(true) && !PISystem.CheckFeatureSupported(this, PISystemFeatures.NotificationRule, false))
                {
                    // If the server doesn't support NotificationRules, we need to explicitly set this flag so
                    // notification rules can be properly loaded.
                    newTarget.HasNotifications = true; 
                }
                // A new template not yet in a database joins the target's database.
                if (IsNew && Database == null && newTarget.Database != null)
                {
                    newTarget.Database.AddNewObject(newTarget.Database.AnalysisTemplates, this);
                }
            }
            else
            {
                _targetOrID = null;
            }

            if (origTarget != null)
            {
                // The old target is told about the new one when this template is removed from it.
                origTarget.RemoveAnalysisTemplate(this, newTarget, true);
            }
        }

        internal override bool RemoteUpdateData(bool checkOut, bool raiseEvents, bool inLoad, out bool alreadyCheckedOut)
        {
            dcAnalysisTemplate newData;
            using (AFSerialProxy proxy = GetProxy())
            {
                // The server is asked by ID and name, optionally checking the template out;
                // alreadyCheckedOut tells whether it was checked out before this call.
                newData = proxy.GetAnalysisTemplate(ID, GetMyName(), checkOut, out alreadyCheckedOut);
            }

            if (newData != null)
            {
                // A fresh check-out also refreshes the check-out info of the linked notification
                // template.
                if (checkOut && alreadyCheckedOut == false)
                {
                    UpdateCheckOutInfo(newData.Header);
                }
                bool changed = UpdateData(newData, newData.Header, raiseEvents, inLoad);
                // A check-out of this template also checks out its notification template.
                if (checkOut)
                {
                    AFNotificationTemplate notificationTemplate = GetNotificationTemplate(inLoad);
                    if (notificationTemplate != null)
                    {
                        notificationTemplate.AFTransactable.CheckOut();
                    }
                }
                return changed;
            }

            // Item doesn't exist
            if (AFETWTrace.IsCacheVerboseEnabled)
            {
                AFETWTrace.Write(NonTranslatable.ETW_ATTEMPT_LOAD_DELETED_OBJECT, this);
            }
            // No data means the template no longer exists: it is marked deleted, removed from the
            // cache, announced with a Delete event, and the method reports a change.
            IsDeleted = true;
            this.PISystem.Manager.AnalysisTemplates.RemoveObject(this, true);
            AddChangedEvent(AFChangeAction.Delete);
            return true;
        }

		internal override void RemoteAddReferencedObjects(AFProcessChangesList changesList)
		{
            base.RemoteAddReferencedObjects(changesList);

			// On check-in, elements with analyses auto-created from this template are added to the
			// change list.
			if (this.Database != null && changesList.Mode == AFProcessChangesList.ProcessMode.CheckIn)
			{
				// Add the elements with auto-created analyses
                this.Database.AddElementsWithAutoCreatedObjects(changesList, this);
			}

            AFElementTemplate tmpl = GetCaseTemplate(true); // This will always make a server request if the CaseTemplateID is set, but callers to this method will check the IsDirty flag before calling
            // A new case template is saved along with this template so the link refers to a server
            // object.
            changesList.AddReferenceIfNew(tmpl);

            // Only categories already loaded are visited, so this does not force the collection to
            // load.
            IEnumerator<AFCategory> categoryEnumerator = Categories.GetLoadedObjectsEnumerator();
            while (categoryEnumerator.MoveNext())
            {
                changesList.AddReferenceIfNew(categoryEnumerator.Current);
            }

            // A new target element template is saved along with this template too.
            AFElementTemplate parent = GetTarget(true);
            changesList.AddReferenceIfNew(parent);
        }

        internal override void RemoteCheckIn()
        {
            // A deleted template is sent only as an identity in the deletion list.
            if (IsDeleted)
            {
                dcObjectIdentity identity = new dcObjectIdentity(this);
                RemoteCheckInAnalysisTemplate(Database, null, null, new dcObjectIdentity[] { identity }, null);
            }
            else
            {
                // Otherwise the full set of changes is built by GetChanges and sent as a single
                // template.
                dcAnalysisTemplate changes = new dcAnalysisTemplate();
                changes.Header = new dcAnalysisTemplateHeader();

                GetChanges(changes, changes.Header);

                RemoteCheckInAnalysisTemplate(this.Database, null, new dcAnalysisTemplate[] { changes }, null, null);
            }
        }

        internal static void RemoteApplyChangesAnalysisTemplate(AFDatabase database, bool databaseCheckIn, dcAnalysisTemplate[] changes, dcObjectIdentity[] deletedIdentities)
		{
            int[] updateResults;
            long[] execIDArray;
            DateTime modifyDate;
            using (AFSerialProxy proxy = database.GetProxy())
            {
                // The server applies the changes without a check-in and returns per-item results.
                updateResults = proxy.ApplyChangesAnalysisTemplate(changes, deletedIdentities, out execIDArray, out modifyDate);
            }
            // Cached objects are updated from the results, and the refresh batch is closed in a
            // finally block; a database check-in passes false to leave it open.
            PISystem system = database.PISystem;
			try
			{
				// Update the cached data or results would not be reflected unless the transactable object was purged from the cache
                UpdateChangedObjects(system, false, false, changes, deletedIdentities, updateResults, execIDArray, modifyDate);
			}
			finally
			{
				system.Manager.FinishRefreshTransactableItems(!databaseCheckIn, null);
			}
		}

        internal static void RemoteCheckInAnalysisTemplate(AFDatabase database, HashSet<Guid> processedItems, dcAnalysisTemplate[] changes, dcObjectIdentity[] deletedIdentities, Guid[] elementsWithAutoCreatedAnalyses)
        {
            int[] updateResults;
            long[] execIDArray;
            DateTime modifyDate;
            using (AFSerialProxy proxy = database.GetProxy())
            {
                // Also passes the IDs of elements whose auto-created analyses must be updated with
                // the check-in.
                updateResults = proxy.CheckInAnalysisTemplate(changes, deletedIdentities, elementsWithAutoCreatedAnalyses, out execIDArray, out modifyDate);
            }
            PISystem system = database.PISystem;
            try
            {
                // Update the cached data or results would not be reflected unless the transactable object was purged from the cache
                UpdateChangedObjects(system, true, false, changes, deletedIdentities, updateResults, execIDArray, modifyDate);
            }
            finally
            {
                // The refresh batch is always closed here, with the set of items already
                // processed.
                system.Manager.FinishRefreshTransactableItems(true, processedItems);
            }
        }

        private void UpdateCheckOutInfo(dcAnalysisTemplateHeader header)
        {
            // Applies only when the header links a notification template and this template is
            // checked out to the current user.
            if (header != null && header.NotificationTemplateID != Guid.Empty)
            {
                if (header.IsCheckedOutToMe == true)
                {
                    dcElementTemplate notificationTemplateData;
                    using (AFSerialProxy proxy = GetProxy())
                    {
                        bool alreadyCheckedOut;
                        // The notification template's data is read without a check-out.
                        notificationTemplateData = proxy.GetElementTemplate(header.NotificationTemplateID, string.Empty, false, out alreadyCheckedOut);
                    }

                    if (notificationTemplateData != null)
                    {
                        AFNotificationTemplate notificationTemplate = this.PISystem.Manager.ElementTemplates.FindObject(AFTime.MaxValue, notificationTemplateData.Header.ID, true) as AFNotificationTemplate;
                        // Only a cached notification template with no unsaved changes is updated,
                        // so local edits are not overwritten.
                        if (notificationTemplate != null && !notificationTemplate.IsDirty) // If the notification is dirty, don't replace the check out info, etc.
                        {
                            // Update the NotificationTemplate info
                            notificationTemplate.UpdateData(notificationTemplateData, notificationTemplateData.Header, true, true);
                            if (notificationTemplate.AFTransactable != null)
                            {
                                notificationTemplate.AFTransactable.UpdateCheckOutInfoThisThread(true);
                            }
                            // A CheckOut event tells listeners that the notification template is
                            // now checked out here.
                            notificationTemplate.AddChangedEvent(AFChangeAction.CheckOut);
                        }
                    }
                }
            }
        }

        #region Generic Class Internal Support Routines
        internal override void UpdateObjectAndChildren(UpdateObjectAction action, bool newValue = false)
		{
			base.UpdateObjectAndChildren(action, newValue);

			// Passes the action on to each rule instance and to the extended properties, but only
			// those already created.
			if (_timeRule != null)
			{
				_timeRule.UpdateObjectAndChildren(action, newValue);
			}

			if (_analysisRule != null)
			{
				_analysisRule.UpdateObjectAndChildren(action, newValue);
			}

			if (_extendedProperties != null)
			{
				_extendedProperties.UpdateObjectAndChildren(action, newValue);
			}
		}

        /// <summary>
        /// Fills the server objects for a save: header fields come from the stored state, links to
        /// deleted templates are sent as Guid.Empty, and outside a delete the categories, rules and
        /// extended properties are added too.
        /// </summary>
        internal override void GetChanges(IdcObjectData changes, IdcObjectHeader header, AFCollection parentCollection = null, int idx = 0)
		{
			base.GetChanges(changes, header, parentCollection, idx);
            
            dcAnalysisTemplateHeader typedHeader = (dcAnalysisTemplateHeader)header;
            // The database must be set here.
            typedHeader.DatabaseID = this.Database.ID;
            typedHeader.Description = _description;
            AFNotificationTemplate notificationTemplate = GetNotificationTemplate(true);
            // A linked template that is deleted is sent as no link.
            typedHeader.NotificationTemplateID = (notificationTemplate != null && !notificationTemplate.IsDeleted) ? notificationTemplate.ID : Guid.Empty;
            AFElementTemplate caseTemplate = GetCaseTemplate(true);
            typedHeader.CaseTemplateID = (caseTemplate != null && !caseTemplate.IsDeleted) ? caseTemplate.ID : Guid.Empty;
            AFElementTemplate target = GetTarget(true);
            typedHeader.TargetID = (target != null && !target.IsDeleted) ? target.ID : Guid.Empty;
			typedHeader.GroupID = _groupID;
            // This is overwritten below with a freshly built string unless the template is
            // deleted.
            typedHeader.CategoriesString = _categoriesString;
            typedHeader.TimeRulePlugInID = this.TimeRulePlugInID; 
            typedHeader.TimeRuleConfigString = this.TimeRuleConfigString; 
            typedHeader.TimeRuleMergeDuplicateItems = this.TimeRuleMergeDuplicatedItems; 
            typedHeader.TimeRuleAdditionalInfo = this.TimeRuleRawAdditionalInfo; 
            typedHeader.AnalysisRulePlugInID = this.AnalysisRulePlugInID; 
            typedHeader.AnalysisRuleConfigString = _analysisRuleConfigString; 
            typedHeader.AnalysisRuleVariableMapping = _analysisRuleVariableMapping;
            // Reads the live rule instance when one exists, which also refreshes the stored flag.
            typedHeader.HasChildAnalysisRules = AnalysisRuleHasChildren;
            typedHeader.OutputTime = _outputTime;
            typedHeader.CreateEnabled = _createEnabled;

            if (!this.IsDeleted)
            {
                dcAnalysisTemplate typedChanges = changes as dcAnalysisTemplate;
                // Categories add themselves to the changes' category lists, which are turned into
                // arrays further down.
                _categories.GetChanges(typedChanges, header);

                // This info goes in the dcAnalysisRule object now
                if (!AFAnalysis.SupportsPlugInsInHeader(this.PISystem))
                {
                    // For servers that keep plug-in info outside the header, the time rule is sent
                    // as a dcTimeRule whose ID is the template's ID.
                    if (TimeRulePlugInID != Guid.Empty)
                    {
                        dcTimeRule newTimeRule = new dcTimeRule();
                        newTimeRule.ID = ID;
                        newTimeRule.PlugInID = TimeRulePlugInID;
                        newTimeRule.ConfigString = TimeRuleConfigString;
                        newTimeRule.MergeDuplicateItems = TimeRuleMergeDuplicatedItems;
                        newTimeRule.AdditionalInfo = TimeRuleRawAdditionalInfo;

                        typedChanges.TimeRules = new dcTimeRule[1];
                        typedChanges.TimeRules[0] = newTimeRule;
                    }

                    // The analysis rule is sent the same way, with the template's ID as the rule
                    // ID.
                    if (AnalysisRulePlugInID != Guid.Empty)
                    {
                        dcAnalysisRule newRule = new dcAnalysisRule();
                        newRule.ID = ID;
                        newRule.PlugInID = AnalysisRulePlugInID;
                        newRule.ConfigString = AnalysisRuleConfigString;
                        newRule.VariableMapping = AnalysisRuleVariableMapping;

                        typedChanges.AnalysisRuleList.Add(newRule);
                    }
                }

                // Child rules are added from the live rule instance, which the AnalysisRule getter
                // builds if needed.
                if (AnalysisRuleHasChildren)
                {
                    if (AnalysisRule != null)
                    {
                        AnalysisRule.AnalysisRules.GetChanges(typedChanges, typedHeader);
                    }
                }

                if (_extendedProperties != null)
                {
                    _extendedProperties.GetChanges(changes, header);
                }

                // Convert the lists to arrays for the service
                typedChanges.CategoriesAnalysis = typedChanges.CategoriesAnalysisList.ToArray();
                // The service takes arrays, so the lists filled above are converted here.
                typedChanges.ExtendedProperties = typedChanges.ExtendedPropertyList.ToArray();


                // update the new category string before we check in
                _categoriesString = AFCategory.BuildCategoryString(typedChanges.CategoriesStringList);
                // The rebuilt string is kept locally as well so the header and this object agree
                // after check-in.
                typedHeader.CategoriesString = _categoriesString;

                // The rule array is set only when rules were added.
                if (typedChanges.HasAnalysisRules)
				{
                    typedChanges.AnalysisRules = typedChanges.AnalysisRuleList.ToArray();
				}
			}
		}

		/// <summary>
		/// Applies a server header: each field that differs is copied and counted as a change,
		/// plug-in info is taken only when the server keeps it in the header, and security and
		/// check-out info are always updated.
		/// </summary>
		internal override bool UpdateHeaderImplementation(IdcObjectData data, IdcObjectHeader header)
		{
			bool changed = base.UpdateHeaderImplementation(data, header);
            
            dcAnalysisTemplateHeader typedHeader = header as dcAnalysisTemplateHeader;
            if (typedHeader != null)
			{
                // Strings are compared with AFSupport.StringCompare using the same flag everywhere
                // in this method.
                if (!AFSupport.StringCompare(_description, typedHeader.Description, true))
				{
					AFObject.SetBool(ref changed);
                    _description = typedHeader.Description;
				}
                if (NotificationTemplateID != typedHeader.NotificationTemplateID)
				{
					AFObject.SetBool(ref changed);
                    // The setter stores the bare Guid, dropping any resolved object, so the next
                    // read resolves it again.
                    NotificationTemplateID = typedHeader.NotificationTemplateID;
				}
                if(CaseTemplateID != typedHeader.CaseTemplateID)
                {
                    AFObject.SetBool(ref changed);
                    CaseTemplateID = typedHeader.CaseTemplateID;
                }
				if (TargetID != typedHeader.TargetID)
				{
					AFObject.SetBool(ref changed);
                    TargetID = typedHeader.TargetID;
				}
                if (_groupID != typedHeader.GroupID)
				{
					AFObject.SetBool(ref changed);
                    _groupID = typedHeader.GroupID;
				}
                if (!AFSupport.StringCompare(_categoriesString, typedHeader.CategoriesString, true))
                {
                    AFObject.SetBool(ref changed);
                    _categoriesString = typedHeader.CategoriesString;
				}
                if (!AFSupport.StringCompare(_outputTime, typedHeader.OutputTime, true))
                {
                    AFObject.SetBool(ref changed);
                    _outputTime = typedHeader.OutputTime;
                }

				// Older servers send plug-in info in the full data; UpdateData handles it for
				// them.
				if (AFAnalysis.SupportsPlugInsInHeader(this.PISystem))
				{
                    if (UpdatePlugInInfo(typedHeader))
				{
					AFObject.SetBool(ref changed);
				}
				}

                // CreateEnabled is taken from the header only from compatibility number 2800000
                // on; older headers leave the local value.
                if (this.PISystem.ServerCompatibilityNumber >= 2800000 && _createEnabled != typedHeader.CreateEnabled)
                {
                    AFObject.SetBool(ref changed);
                    _createEnabled = typedHeader.CreateEnabled;
                }
            }

            // Security and check-out info are updated even when no field changed.
            _security.UpdateSecurityInfo(header as IdcSecurityHeader);
            _transactable.UpdateCheckOutInfo(header as IdcCheckOutInfoHeader);

			return changed;
		}

		internal override bool UpdateData(IdcObjectData data, IdcObjectHeader header, bool raiseEvents, bool inLoad)
		{
			bool changed = false;
			// When an update is already in progress the data is ignored and false is returned.
			if (AFTransactable.StartUpdateInProgress())
			{
				try
				{
                    changed = base.UpdateData(data, header, raiseEvents, inLoad);

                    // The full data must be a dcAnalysisTemplate; any other type fails the cast.
                    dcAnalysisTemplate typedData = (dcAnalysisTemplate)data;

					// Adapt the analysis plug-in info in the dcAnalysisRule
                    if (!AFAnalysis.SupportsPlugInsInHeader(this.PISystem))
				{
                        // Time Rule
                        if (typedData.TimeRules != null && typedData.TimeRules.Length > 0)
                        {
                            // For servers without plug-in info in the header, the top-level time
                            // rule, the one with no parent, is copied into the header.
                            foreach (dcTimeRule timeRule in typedData.TimeRules)
                            {
                                if (timeRule.ParentID == Guid.Empty)
                                {
                                    typedData.Header.TimeRulePlugInID = timeRule.PlugInID; 
                                    typedData.Header.TimeRuleConfigString = timeRule.ConfigString; 
                                    typedData.Header.TimeRuleMergeDuplicateItems = timeRule.MergeDuplicateItems; 
                                    typedData.Header.TimeRuleAdditionalInfo = timeRule.AdditionalInfo; 
                                    break;
                                }
                            }
                        }

                        // AnalysisRules
                        if (typedData.AnalysisRules != null && typedData.AnalysisRules.Length > 0)
                        {
                            // The first rule without a parent is the top-level one; its values
                            // move into the header.
                            Guid realAnalysisRuleId = Guid.Empty;
                            foreach (dcAnalysisRule analysisRule in typedData.AnalysisRules)
                            {
                                if (analysisRule.ParentID == Guid.Empty)
                                {
                                    realAnalysisRuleId = analysisRule.ID;
                                    typedData.Header.AnalysisRulePlugInID = analysisRule.PlugInID; 
                                    typedData.Header.AnalysisRuleConfigString = analysisRule.ConfigString; 
                                    typedData.Header.AnalysisRuleVariableMapping = analysisRule.VariableMapping;
                                    // More than one rule means children exist: three rules give
                                    // one top-level rule with two descendants.
                                    typedData.Header.HasChildAnalysisRules = typedData.AnalysisRules.Length > 1;
                                    break;
                                }
                            }

                            // fixup the real top-level analysis rule to the create from the analysis template since there is no analysis in this case
                            if (realAnalysisRuleId != this.ID)
                            {
                                // Children point at the top-level rule's own ID; they are
                                // re-parented to the template's ID to match the Load call below,
                                // so top-level ID R with template ID T turns ParentID R into T.
                                foreach (dcAnalysisRule analysisRule in typedData.AnalysisRules)
                                {
                                    if (analysisRule.ParentID == realAnalysisRuleId)
                                    {
                                        analysisRule.ParentID = this.ID;
                                    }
                                }
                            }
                        }

                        // During a load plug-in changes are applied but not reported.
                        if (UpdatePlugInInfo(typedData.Header, !inLoad))
					{
						AFObject.SetBool(ref changed);
					}
                    }

                    // Ensures the categories collection exists, since loaded templates may not
                    // have one yet.
                    CreateSubCollections();

                    // Collection loads below raise events and treat the data as loaded according
                    // to the caller's flags.
                    AFCollectionMode mode = AFCollection.AddRaiseEventsAndInLoad(AFCollectionMode.Full, raiseEvents, inLoad);

                    // Any change in the categories counts as a change of the template.
                    if (_categories.Load(data, typedData.CategoriesAnalysis, mode))
                    {
                        AFObject.SetBool(ref changed);
                    }

                    if (_extendedProperties != null || (typedData.ExtendedProperties?.Length ?? 0) > 0)
                    {
                        // Create AttributeTrait ExtendedProperty handler if needed
                        if (_extendedProperties == null)
						{
                            // The extended properties collection is created only when data brings
                            // some or one already exists.
                            _extendedProperties = new AFExtendedProperties(this);
                        }

                        if (_extendedProperties.Load(data, typedData.ExtendedProperties, mode))
                        {
                            AFObject.SetBool(ref changed);
						}
					}

                    if (typedData.AnalysisRules != null && typedData.AnalysisRules.Length > 0)
                    {
                        // The AnalysisRule getter may build the rule instance here so its child
                        // rules can be loaded, with this template's ID as their parent.
                        if (AnalysisRule != null && AnalysisRule.AnalysisRules.Load(data, typedData.AnalysisRules, typedData.AnalysisRuleDict, this.ID, mode))
                        {
                            AFObject.SetBool(ref changed);
                        }
                    }
                    else
                    {
                        // With no rules in the data, existing child rules are all removed.
                        if (_analysisRule != null && _analysisRule.HasChildren)
                        {
                            _analysisRule.AnalysisRules.RemoveAll(true);
                            AFObject.SetBool(ref changed);
                        }
                    }
				}
				finally
				{
					// Always ends the update, even when loading throws.
					AFTransactable.FinishUpdateInProgress();
				}
            }
			return changed;
		}

        private bool UpdatePlugInInfo(dcAnalysisTemplateHeader typedHeader, bool checkWasChanged = true)
        {
            // Locked so a getter building a rule instance on another thread does not see
            // half-updated plug-in state.
            lock (_transactable)
            {
                bool changed = false;

                // Both updates always run; when checkWasChanged is false the values are applied
                // but false is returned.
                if (UpdateTimeRuleInfo(typedHeader))
                {
                    if (checkWasChanged)
                    {
                        AFObject.SetBool(ref changed);
                    }
                }

                if (UpdateAnalysisRuleInfo(typedHeader))
                {
                    if (checkWasChanged)
                    {
                        AFObject.SetBool(ref changed);
                    }
                }

                return changed;
            }
        }

        private bool UpdateTimeRuleInfo(dcAnalysisTemplateHeader typedHeader)
        {
            // Check if the headers have changed
            bool changed = false;
            // A changed plug-in ID drops the current instance first, so the next TimeRule read
            // builds one for the new plug-in.
            if (TimeRulePlugInID != typedHeader.TimeRulePlugInID)
            {
                AFObject.SetBool(ref changed);

                if (_timeRule != null)
                {
                    _timeRule.IsDeleted = true;
                    _timeRule = null;
                }

                TimeRulePlugInID = typedHeader.TimeRulePlugInID; // Needs to be set after _timeRule is reset because it will update _timeRule if the id changes
            }
            // Byte arrays are compared by content; a change clears the deserialized cache so it is
            // rebuilt from the new bytes.
            if (!AFSupport.ArrayCompare(_timeRuleRawAdditionalInfo, typedHeader.TimeRuleAdditionalInfo))
            {
                AFObject.SetBool(ref changed);
                _timeRuleAdditionalInfo = null;
                _timeRuleRawAdditionalInfo = typedHeader.TimeRuleAdditionalInfo;
            }
            if (_timeRuleMergeDuplicatedItems != typedHeader.TimeRuleMergeDuplicateItems)
            {
                AFObject.SetBool(ref changed);
                _timeRuleMergeDuplicatedItems = typedHeader.TimeRuleMergeDuplicateItems;
            }

            // Config strings that differ are stored, and an existing instance gets the new string;
            // otherwise it is picked up when the instance is built.
            if (!AFSupport.StringCompare(_timeRuleConfigString, typedHeader.TimeRuleConfigString, true))
            {
                AFObject.SetBool(ref changed);

                if (_timeRuleConfigString != typedHeader.TimeRuleConfigString) // needs to be done after _timeRule is reset because it validates the new value against the TimeRulePlugIn
                {
                    _timeRuleConfigString = typedHeader.TimeRuleConfigString;
                    if (_timeRule != null)
                    {
                        // only send down the config string if the plugin has been created. If it hasn't we will just pick up the new
                        // config string when we create it
                        if (_timeRule.StartInitializing())
                        {
					// Errors from the instance are ignored; an invalid string will fail when the
					// rule is next built or used.
					try
					{
                                _timeRule.ConfigString = _timeRuleConfigString;
                            }
                            catch 
                            {
                                // don't do anything with the exception because we just want this TimeRule instance to init the config string
                                // on next load and if the configstring is invalid it will throw when the rule is created on next load
                            }
                            finally
                        {
                                // Always paired with a successful StartInitializing, even when
                                // setting the string throws.
                                _timeRule.FinishInitializing();
                    }
                        }
                    }
                }
            }

            return changed;
        }

        private bool UpdateAnalysisRuleInfo(dcAnalysisTemplateHeader typedHeader)
        {
            // Check if the header info has changed
            bool changed = false;
            // Same order as for the time rule: the instance is dropped before the new plug-in ID
            // is stored.
            if (AnalysisRulePlugInID != typedHeader.AnalysisRulePlugInID)
            {
                AFObject.SetBool(ref changed);

                if (_analysisRule != null)
                {
                    _analysisRule.IsDeleted = true;
                    _analysisRule = null;
                }

                AnalysisRulePlugInID = typedHeader.AnalysisRulePlugInID; // Needs to be set after _analysisRule is reset becausee it will update _analysisRule
            }
            // Only the stored mapping is updated; a live rule instance is not given the new
            // mapping here.
            if (!AFSupport.StringCompare(_analysisRuleVariableMapping, typedHeader.AnalysisRuleVariableMapping, true))
            {
                AFObject.SetBool(ref changed);
                _analysisRuleVariableMapping = typedHeader.AnalysisRuleVariableMapping;
            }
            // The raw flag is compared, so a live instance's own child state does not hide a
            // header change.
            if (RawAnalysisRuleHasChildren != typedHeader.HasChildAnalysisRules)
            {
                AFObject.SetBool(ref changed);
                RawAnalysisRuleHasChildren = typedHeader.HasChildAnalysisRules;
            }

            if (!AFSupport.StringCompare(_analysisRuleConfigString, typedHeader.AnalysisRuleConfigString, true))
            {
                AFObject.SetBool(ref changed);

                if (_analysisRuleConfigString != typedHeader.AnalysisRuleConfigString) // needs to be done after AnalysisRule is reset because it validates the new value against the AnalysisRulePlugIn
                {
                    _analysisRuleConfigString = typedHeader.AnalysisRuleConfigString;
                    // An existing instance receives the new string inside
                    // StartInitializing/FinishInitializing, with errors ignored as for the time
                    // rule.
                    if (_analysisRule != null)
                    {
                        // only send down the config string if the plugin has been created. If it hasn't we will just pick up the new
                        // config string when we create it
                        if (_analysisRule.StartInitializing())
                        {
					try
					{
                                _analysisRule.ConfigString = _analysisRuleConfigString;
                            }
                            catch  
                            {
                                // the new configstring is corrupt, eat the exception because we just want to update the data
						    // will be thrown at execution time if the configstring is still erroneous.
                            }
                            finally
                        {
                                _analysisRule.FinishInitializing();
						}
                    }
                }
            }
            }

            return changed;
        }

        /// <summary>
        /// Copies this template's categories into the given collection, skipping names it already
        /// holds; an empty collection takes all of them.
        /// </summary>
        internal void CreateCategories(AFCategories categories)
        {
            bool hasLocal = categories.Count > 0;

            foreach (AFCategory category in Categories)
                {
                if (!hasLocal || !categories.Contains(category.Name))
                    {
                    categories.Add(category, true);
                }
            }
        }

        /// <summary>
        /// Brings an analysis's child rules in line with this template's child rules: missing ones
        /// are added, matching ones are updated and recursed into, and local ones with no template
        /// counterpart are removed.
        /// </summary>
        internal void CreateAnalysisRules(AFAnalysisRule analysisRule, dcAnalysis data)
        {
            // Nothing happens when the template has no child rules or either rule is missing.
            if (!this.AnalysisRuleHasChildren || analysisRule == null || this.AnalysisRule == null)
                return;

            // Create a lookup table to make matching more managable
            AFAnalysisRules localAnalysisRules = analysisRule.AnalysisRules;
            // With no local rules there is nothing to match or remove, so no lookup table is
            // built.
            bool hasLocal = localAnalysisRules.Count > 0;
            AFCollection<AFAnalysisRule>.AFGuidDictionary dictionary = null;

            if (hasLocal)
            {
                dictionary = new AFCollection<AFAnalysisRule>.AFGuidDictionary(localAnalysisRules, true);
            }

            // IDs of generated rules derive from the owning analysis's ID, or from the template's
            // ID when the collection has no analysis.
            Guid analysisID = localAnalysisRules.Analysis != null ? localAnalysisRules.Analysis.ID : this.ID;

            // Attempt to add all the nested items from the template list that are not in the analysisRule list
            foreach (AFAnalysisRule templateAnalysisRule in AnalysisRule.AnalysisRules)                                               
            {
                // The expected local ID is generated from the analysis ID and the template rule
                // ID.
                Guid templateAnalysisRuleID = AFGuid.GenerateAnalysisRuleID(analysisID, templateAnalysisRule.ID);
                AFAnalysisRule localAnalysisRule = null;

                if (hasLocal)
                {
                    localAnalysisRule = localAnalysisRules[templateAnalysisRuleID];
                    if (localAnalysisRule == null)
                    {
                        // A local rule stored under the raw template rule ID is also accepted, and
                        // that ID is kept for it.
                        localAnalysisRule = localAnalysisRules[templateAnalysisRule.ID];
                        if (localAnalysisRule != null)
                        {
                            templateAnalysisRuleID = templateAnalysisRule.ID;
                        }
                    }
                }

                AFAnalysisRule instance;
                if (localAnalysisRule == null)
                {
                    // Missing rules are added under the generated ID and get their whole child
                    // tree created.
                    instance = localAnalysisRules.Add(templateAnalysisRuleID, templateAnalysisRule);

                    if (templateAnalysisRule.HasChildren) // Create children
                    {
                        CreateSubAnalysisRules(analysisID, templateAnalysisRule.AnalysisRules, instance.AnalysisRules);
                    }
                }
                else
                {
                    // Existing rules are reconfigured only when analysis data is given.
                    if (data != null) // Reconfigure existing instance
                    {
                        localAnalysisRule.UpdateConfig(templateAnalysisRule, data);
                    }

                    // Children are synchronized when either side has any, so extra local children
                    // are removed too.
                    if (templateAnalysisRule.HasChildren || localAnalysisRule.HasChildren)
                    {
                        UpdateSubAnalysisRules(analysisID, templateAnalysisRule.AnalysisRules, localAnalysisRule.AnalysisRules, data);
                    }

                    // The lookup table exists here because a local rule could only be found when
                    // local rules existed.
                    dictionary.Remove(localAnalysisRule.ID);
                }
            }

            // Check remaining list and remove any objects that have been left marked for deletion
            if (dictionary?.Count > 0)
            {
                // Whatever is left in the table had no template counterpart and is removed.
                foreach (AFAnalysisRule oldLocalAnalysisRule in dictionary.Values)
                {
                    localAnalysisRules.RemoveTemplateItem(oldLocalAnalysisRule, true);
                }
                }
            }

        /// <summary>
        /// Recursively adds copies of template rules; every level's IDs are generated from the same
        /// parentID passed down, not from the new parent rule's ID.
        /// </summary>
        private void CreateSubAnalysisRules(Guid parentID, AFAnalysisRules templates, AFAnalysisRules analysisRules)
        {
            foreach (AFAnalysisRule templateAnalysisRule in templates)
                    {
                // The local ID combines parentID with the template rule's ID.
                Guid templateAnalysisRuleID = AFGuid.GenerateAnalysisRuleID(parentID, templateAnalysisRule.ID);
                AFAnalysisRule localAnalysisRule = analysisRules.Add(templateAnalysisRuleID, templateAnalysisRule);

                if (templateAnalysisRule.HasChildren) // Create children
                {
                    CreateSubAnalysisRules(parentID, templateAnalysisRule.AnalysisRules, localAnalysisRule.AnalysisRules);
                }
            }
        }

        /// <summary>
        /// Recursive form of the matching in CreateAnalysisRules for one nested level, always
        /// building a lookup table of existing local rules.
        /// </summary>
        private void UpdateSubAnalysisRules(Guid parentID, AFAnalysisRules templates, AFAnalysisRules analysisRules, dcAnalysis data)
        {
            // Create a lookup table to make matching more manageable
            AFCollection<AFAnalysisRule>.AFGuidDictionary dictionary = new AFCollection<AFAnalysisRule>.AFGuidDictionary(analysisRules, true);

            // Attempt to add all the nested items from the template list that are not in the analysisRule list
            foreach (AFAnalysisRule templateAnalysisRule in templates)
                    {
                // Matched first by generated ID, then by the raw template rule ID, which is kept
                // when it matches.
                Guid templateAnalysisRuleID = AFGuid.GenerateAnalysisRuleID(parentID, templateAnalysisRule.ID);
                AFAnalysisRule localAnalysisRule = analysisRules[templateAnalysisRuleID];

                if (localAnalysisRule == null)
                {
                    localAnalysisRule = analysisRules[templateAnalysisRule.ID];
                    if (localAnalysisRule != null)
                    {
                        templateAnalysisRuleID = templateAnalysisRule.ID;
                    }
                }

                AFAnalysisRule instance;
                if (localAnalysisRule == null)
                    {
                    // Missing rules are added with their full child tree.
                    instance = analysisRules.Add(templateAnalysisRuleID, templateAnalysisRule);

                    if (templateAnalysisRule.HasChildren) // Create children
                    {
                        // Nested children of analysis rules always use the analysis rule id AS its parents id so no need to consider the analysis itself
                        CreateSubAnalysisRules(parentID, templateAnalysisRule.AnalysisRules, instance.AnalysisRules);
                    }
                }
                else
                {
                    // Existing rules are reconfigured only when analysis data is given.
                    if (data != null) // Reconfigure existing instance
                    {
                        localAnalysisRule.UpdateConfig(templateAnalysisRule, data);
                    }

                    if (templateAnalysisRule.HasChildren || localAnalysisRule.HasChildren)
                    {
                        // Nested children of analysis rules always use the analysis rule id AS its parents id so no need to consider the analysis itself
                        UpdateSubAnalysisRules(parentID, templateAnalysisRule.AnalysisRules, localAnalysisRule.AnalysisRules, data);
                    }

                    // Matched rules leave the table so only unmatched ones remain for removal.
                    dictionary.Remove(localAnalysisRule.ID);
                }
            }

            // Check remaining list and remove any objects that have been left marked for deletion
            if (dictionary.Count > 0)
                {
                // Local rules with no template counterpart at this level are removed.
                foreach (AFAnalysisRule oldLocalAnalysisRule in dictionary.Values)
                    {
                    analysisRules.RemoveTemplateItem(oldLocalAnalysisRule, true);
                }
            }
		}
		#endregion
	}
}
