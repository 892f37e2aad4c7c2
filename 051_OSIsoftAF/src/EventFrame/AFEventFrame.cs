using System;
using System.Collections;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using System.Text;
using OSIsoft.AF;
using OSIsoft.AF.Analysis;
using OSIsoft.AF.Asset;
using OSIsoft.AF.Modeling;
using OSIsoft.AF.Time;
using OSIsoft.AF.Search;
using OSIsoft.AF.Diagnostics;
using OSIsoft.AF.Support;
using OSIsoft.AF.Service;
using OSIsoft.AF.Data;

namespace OSIsoft.AF.EventFrame
{
    /// <summary>
    /// Represents an 'EventFrame' object, similar to a linear reference element object with a start
    /// time and <see cref="OSIsoft.AF.Asset.AFElement"/> context.
    /// </summary>
    /// <remarks>
    /// An event frame is an account of an event that has occurred, usually in terms of time and space. An
    /// event frame is linear referenced by time, and it will usually contain extended properties that
    /// contain data about the event that occurred. An event frame will usually be linked to asset(s) that
    /// were involved in the event. For example, an event frame of a pump failure might be linked to
    /// assets such as the pump itself, or the personnel that fixed the problem. The event frame could also
    /// contain extended properties to record when the failure occurred and how much downtime occurred
    /// because of the failure.
    /// </remarks>
    /// <example>
    /// <para><b>Finding modified event frames in a database:</b><br/>
    /// <code language="cs" source="..\Samples\EventFrames.cs" region="FindModifiedEventFrames" />
    /// </para>
    /// </example>
    /// <seealso cref="AFEventFrames"/>
    [Serializable]
    public class AFEventFrame : AFBaseElement, IAFTimePeriod, IAFTransactable, IAFChangedEvent, IAFSecurable, IComparable<AFEventFrame>, IEquatable<AFEventFrame>
    {
        private bool _isRoot;
        private bool _hasChildEventFrames;
        private bool _hasChildElements;
        private bool _isLocked;
        private bool _areValuesCaptured;
        private bool _canBeAcknowledged;
        private string _acknowledgedBy;
        private object _analysisOrID;
        private AFSeverity _severity;
        private AFTransactable _transactable;
        private AFSecurity _security;
        private AFWeakReferenceWrapper<AFEventFrames> _eventFrames;
        private AFWeakReferenceWrapper<AFElements> _elements;

        internal const string XML_STARTTIME_COL = "StartTime";
        internal const string XML_ENDTIME_COL = "EndTime";
        internal const string XML_ISLOCKED_COL = "IsLocked";
        internal const string XML_AREVALUESCAPTURED_COL = "AreValuesCaptured";
        internal const string XML_SEVERITY_COL = "Severity";
        internal const string XML_CANBEACKNOWLEDGED_COL = "CanBeAcknowledged";
        internal const string XML_ISACKNOWLEDGED_COL = "IsAcknowledged";
        internal const string XML_ACKNOWLEDGEDBY_COL = "AcknowledgedBy";
        internal const string XML_ACKNOWLEDGEDDATE_COL = "AcknowledgedDate";

        private dcElementReference[] _elementReferences;

        /// <summary>
        /// Creates a new event frame with a default name in the specified database.
        /// </summary>
        /// <param name="database">The database that holds the new event frame.</param>
        public AFEventFrame(AFDatabase database)
            : this(database, "*", null, null, false)
        {
        }

        /// <summary>
        /// Creates a new event frame with the specified name in the specified database.
        /// </summary>
        /// <param name="database">The database that holds the new event frame.</param>
        /// <param name="name">The name of the new event frame.</param>
        public AFEventFrame(AFDatabase database, string name)
            : this(database, name, null, null, false)
        {
        }

        /// <summary>
        /// Creates a new event frame with the specified name and template in the specified database.
        /// </summary>
        /// <param name="database">The database that holds the new event frame.</param>
        /// <param name="name">The name of the new event frame.</param>
        /// <param name="template">The template of the new event frame, or null.</param>
        public AFEventFrame(AFDatabase database, string name, AFElementTemplate template)
            : this(database, name, template, null, false)
        {
        }

        /// <summary>
        /// Creates a new event frame with the specified name, template and generating analysis in the specified database.
        /// </summary>
        /// <param name="database">The database that holds the new event frame.</param>
        /// <param name="name">The name of the new event frame.</param>
        /// <param name="template">The template of the new event frame, or null.</param>
        /// <param name="analysis">The analysis that creates the event frame, or null.</param>
        /// <param name="isTemporary">Indicates whether the new event frame is temporary.</param>
        public AFEventFrame(AFDatabase database, string name, AFElementTemplate template, AFAnalysis analysis, bool isTemporary = false)
            : this(database, NewGuid("database", database, AFIdentity.EventFrame), name, template, analysis, isTemporary)
        {
        }

        internal AFEventFrame(AFDatabase database, Guid id, string name, AFElementTemplate template, AFAnalysis analysis = null, bool isTemporary = false)
            : this(AFIdentity.EventFrame, database, Guid.Empty, id, name, template, analysis, isTemporary, false)
        {
            // Template checks run after the chained constructor has already added the frame to the
            // cache, so the frame is removed from it before throwing.
            if (template != null)
            {
                if (template.InstanceType != typeof(AFEventFrame))
                {
                    RemoveCachedObject();
                    throw new ArgumentException(AFSupport.FormatString(Properties.Resources.ERR_INVALID_TEMPLATE_INSTANCETYPE, template.FriendlyName(), typeof(AFEventFrame), template.InstanceType), "template");
                }
                if (template.BaseTemplateOnly)
                {
                    RemoveCachedObject();
                    throw new ArgumentException(AFSupport.FormatString(Properties.Resources.ERR_OBJECT_FROM_BASE_TEMPLATE_ONLY, template.Name, name));
                }
            }
            // Frames created through this path always start as roots.
            _isRoot = true;
        }

        private AFTime _startTime = AFTime.MinValue;
        private AFTime _endTime = AFTime.MaxValue;
        private AFTime _acknowledgedDate = AFTime.MinValue;
        private EventFrameParents _parents = EventFrameParents.None;

        internal override AFIdentity StorageForIdentity
        {
            get { return AFIdentity.EventFrame; }
        }

        internal override bool StorageForIsDeleted { get; set; }
        internal override AFBasicSecurityRights StorageForBasicSecurityRights { get; set; }

        internal AFEventFrame(AFIdentity identity, AFDatabase database, Guid parentID, Guid id, string name,
            AFElementTemplate template, AFAnalysis analysis, bool isTemporary, bool inLoad)
            : base(database, id, AFSupport.TrimString(name), template, inLoad)
        {
            // Only the plain event frame identity requires the EventFrame feature; cases and
            // transfers skip this check.
            if (identity == AFIdentity.EventFrame)
            {
                PISystem.CheckFeatureSupported(database, PISystemFeatures.EventFrame, true);
            }
            _analysisOrID = analysis;
            IsTemporary = isTemporary;

            if (!inLoad)
            {
                try
                {
                    CheckNullOrDeleted("database", database);
                    // Cases may have an analysis on any server; other identities need a server
                    // that supports analysis-generated frames.
                    if (identity != AFIdentity.Case && analysis != null &&
                        !SupportsAnalysisGeneratedEventFrames(this.PISystem))
                    {
                        throw new InvalidOperationException(
                            AFSupport.FormatString(Properties.Resources.ERR_ANALYSIS_GENERATED_NOTSUPPORTED, identity, name));
                    }
                    Initialize(template, null, null, null, false);
                    AddCachedObject(this);
                    Finalize(template, null, null, null, null, false, true);
                }
                catch
                {
                    RemoveCachedObject();
                    throw;
                }

                // With no parent given, the add event names the database as the parent.
                if (parentID == Guid.Empty)
                {
                    parentID = database.ID;
                }
                database.AddSubObjectChangedEvent(AFChangeAction.SubObjectAdd, this.Identity, this.ID, parentID);
            }
        }


        internal AFEventFrame(AFIdentity identity, AFCollection parentCollection, Guid id, string name, AFAnalysis analysis, AFTime queryDate, bool isTemporary, bool inLoad)
            : base(parentCollection, id, name, queryDate, inLoad)
        {
            if (!inLoad && identity != AFIdentity.Case && analysis != null && !SupportsAnalysisGeneratedEventFrames(this.PISystem))
            {
                throw new InvalidOperationException(AFSupport.FormatString(Properties.Resources.ERR_ANALYSIS_GENERATED_NOTSUPPORTED, identity, name));
            }

            _analysisOrID = analysis;
            IsTemporary = isTemporary;
            // Frames built from a parent collection do not keep it as their collection;
            // SetParentCollection sets it only when the header's parent matches.
            MyParentCollection = null;
        }

        internal AFEventFrame(IdcBaseElementHeader header)
            : base(header)
        {
        }

        internal override void Initialize(AFElementTemplate template, IdcBaseElement data, AFVersion version,
            AFBaseElement target, bool inLoad)
        {
            // The transactable is created before the base initialization because later steps,
            // including the lazy collections' locks, rely on it.
            _transactable = new AFTransactable(this, inLoad, data != null);
            if (Identity == AFIdentity.EventFrame)
            {
                // Plain event frames do not use a sandbox; cases and transfers keep the default.
                _transactable.SupportsSandbox = false;
            }
            _security = new AFSecurity(this);

            base.Initialize(template, data, version, target, inLoad);

            // Defaults from the analysis and the template apply only to new plain event frames,
            // not to frames loaded from the server.
            if (!inLoad && Identity == AFIdentity.EventFrame)
            {
                if (Analysis != null)
                {
                    AFElement primaryElement = Analysis.Target as AFElement;
                    if (primaryElement != null)
                    {
                        // inLoad true stops this from checking the frame out or re-expanding its
                        // name during construction.
                        SetPrimaryReferencedElement(primaryElement, inLoad: true);
                    }
                }
                if (template != null)
                {
                    // A template severity of None leaves the frame's severity unchanged.
                    if (template.Severity != AFSeverity.None)
                    {
                        Severity = template.Severity;
                    }
                    _canBeAcknowledged = template.CanBeAcknowledged;
                }
            }

            if (IsTemporary)
            {
                // Temporary frames are kept out of the object cache, and their rights exclude
                // Write, so edits are refused.
                RemoveCachedObject();

                // Temp EF's are really read-only. Adjust security information to readonly.
                // This is because the SecurityProvider by default treat temp objects as if it's creator is the server machine security context.
                this.AFSecurity.UpdateSecurityInfo(AFSecurityRights.Read | AFSecurityRights.Delete | AFSecurityRights.Execute | AFSecurityRights.Admin | AFSecurityRights.ReadData, 0, null, false);
            }
        }

        private void AddCachedObject(AFEventFrame item)
        {
            // Each identity goes into its own manager cache so lookups by type find it; with no
            // PISystem nothing is cached.
            switch (item.Identity)
            {
                case AFIdentity.Case:
                    {
                        PISystem?.Manager.Cases.AddObject(this as AFCase);
                        break;
                    }
                case AFIdentity.Transfer:
                    {
                        PISystem?.Manager.Transfers.AddObject(this as AFTransfer);
                        break;
                    }
                default:
                    {
                        PISystem?.Manager.EventFrames.AddObject(this);
                        break;
                    }
            }
        }

        #region Properties

        /// <summary>
        /// Gets the time at which the event frame became active.
        /// </summary>
        /// <value>
        /// An <see cref="OSIsoft.AF.Time.AFTime"/> value that defines when the event frame became active.
        /// </value>
        public AFTime StartTime
        {
            [System.Diagnostics.DebuggerStepThrough]
            get { return GetStartTime(false); }
        }

        /// <summary>
        /// Gets the time at which the event frame became active.
        /// </summary>
        /// <param name="inLoad">Indicates whether the calling thread is loading the event frame.</param> 
        /// <returns>
        /// An <see cref="OSIsoft.AF.Time.AFTime"/> value that defines when the event frame became active.
        /// </returns>
        internal AFTime GetStartTime(bool inLoad)
        {
            if (!inLoad)
            {
                LoadHeader(true);
            }
            return _startTime;
        }

        /// <summary>
        /// Gets the time at which the event frame finished.
        /// </summary>
        /// <value>
        /// An <see cref="OSIsoft.AF.Time.AFTime"/> value that defines when the event frame finished.
        /// </value>
        public AFTime EndTime
        {
            [System.Diagnostics.DebuggerStepThrough]
            get { return GetEndTime(false); }
        }

        /// <summary>
        /// Gets the time at which the event frame finished.
        /// </summary>
        /// <param name="inLoad">Indicates whether the calling thread is loading the event frame.</param> 
        /// <returns>
        /// An <see cref="OSIsoft.AF.Time.AFTime"/> value that defines when the event frame finished.
        /// </returns>
        internal AFTime GetEndTime(bool inLoad)
        {
            if (!inLoad)
            {
                LoadHeader(true);
            }
            return _endTime;
        }

        /// <summary>
        /// Gets the combined start time and end time of the event frame.
        /// </summary>
        /// <value>
        /// An <see cref="OSIsoft.AF.Time.AFTimeRange"/> value that defines the time when the event frame
        /// was active.
        /// </value>
        public AFTimeRange TimeRange
        {
            [System.Diagnostics.DebuggerStepThrough]
            get { return new AFTimeRange(StartTime, EndTime); }
        }

        /// <summary>
        /// Gets the amount of time that the event frame was active.
        /// </summary>
        /// <value>
        /// An <see cref="OSIsoft.AF.Time.AFTimeSpan"/> value that defines the time period that the event
        /// frame was active.
        /// </value>
        public AFTimeSpan Duration
        {
            [System.Diagnostics.DebuggerStepThrough]
            get { return new AFTimeSpan(EndTime.UtcTime - StartTime.UtcTime); }
        }

        /// <summary>
        /// Sets the time at which the event frame became active.
        /// </summary>
        /// <param name="startTime">
        /// An object that resolves into a time.  This object will be resolved using
        /// <see cref="OSIsoft.AF.Time.AFTime.ResolveTime"/>.
        /// </param> 
        /// <example>
        /// <para><b>Creating a new event frame to track sump pump cycles:</b><br/>
        /// <code language="cs" source="..\Samples\EventFrames.cs" region="CreatePumpCycleEventFrame" />
        /// </para>
        /// </example>
        public virtual void SetStartTime(object startTime)
        {
            AFTime startAFTime = AFTime.ResolveTime(startTime, AFVersion.GetQueryDate(this));
            if (startAFTime != StartTime)
            {
                // Change events are collected and raised once in finally, even if a later step
                // throws.
                bool needRaiseEvents = InitEventItems();
                try
                {
                    // The frame is checked out before the field changes, so a failed check-out
                    // leaves the time unchanged.
                    AutoCheckOut();
                    _startTime = startAFTime;
                    if (InResolveNameMode)
                    {
                        this.ExpandAndValidateName(Template);
                    }
                    // Captured values depend on the time range, so they are captured again;
                    // CaptureValues throws if the end time is still MaxValue.
                    if (AreValuesCaptured)
                    {
                        CaptureValues();
                    }
                }
                finally
                {
                    RaiseEventItems(needRaiseEvents);
                }
            }
        }

        /// <summary>
        /// Sets the time at which the event frame finished.
        /// </summary>
        /// <param name="endTime">
        /// An object that resolves into a time.  The value specified will be resolved using
        /// <see cref="OSIsoft.AF.Time.AFTime.ResolveTime"/>.
        /// </param> 
        /// <example>
        /// <para><b>Creating and finishing a new event frame to track sump pump cycles:</b><br/>
        /// <code language="cs" source="..\Samples\EventFrames.cs" region="StartAndFinishPumpCycle" />
        /// </para>
        /// </example>
        public virtual void SetEndTime(object endTime)
        {
            AFTime endAFTime = AFTime.ResolveTime(endTime, AFVersion.GetQueryDate(this));
            if (endAFTime != EndTime)
            {
                bool needRaiseEvents = InitEventItems();
                try
                {
                    AutoCheckOut();
                    _endTime = endAFTime;
                    if (InResolveNameMode)
                    {
                        this.ExpandAndValidateName(Template);
                    }
                    if (AreValuesCaptured)
                    {
                        // An end time of MaxValue means the frame is in progress, which cannot
                        // hold captured values, so the flag is cleared rather than capturing.
                        if (endAFTime != AFTime.MaxValue)
                        {
                            CaptureValues();
                        }
                        else
                        {
                            _areValuesCaptured = false;
                        }
                    }
                }
                finally
                {
                    RaiseEventItems(needRaiseEvents);
                }
            }
        }

        /// <summary>
        /// Sets both times with one check-out and one event round, so an import never passes
        /// through an invalid intermediate range.
        /// </summary>
        private void SetStartEndTimes(AFTime newStartTime, AFTime newEndTime)
        {
            if (newStartTime != StartTime || newEndTime != EndTime)
            {
                bool needRaiseEvents = InitEventItems();
                try
                {
                    AutoCheckOut();
                    _startTime = newStartTime;
                    _endTime = newEndTime;
                    if (InResolveNameMode)
                    {
                        this.ExpandAndValidateName(Template);
                    }
                    if (AreValuesCaptured)
                    {
                        if (newEndTime != AFTime.MaxValue)
                        {
                            CaptureValues();
                        }
                        else
                        {
                            _areValuesCaptured = false;
                        }
                    }
                }
                finally
                {
                    RaiseEventItems(needRaiseEvents);
                }
            }
        }

        #endregion Properties

        #region Transactable

        /// <summary>
        /// Occurs when the event frame is changed.
        /// </summary>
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

        /// <summary>
        /// Gets the <see cref="OSIsoft.AF.Support.AFTransactable"/> object used to help facilitate the sharing
        /// of objects and the checking in and checking out of objects.
        /// </summary>
        /// <value>
        /// An <see cref="OSIsoft.AF.Support.AFTransactable"/> object.
        /// </value>
        internal override AFTransactable AFTransactable => _transactable;

        bool IAFTransactable.IsSystemDefined => _transactable.IsSystemDefined;

        /// <summary>
        /// Indicates whether the event frame has been added to AF but not yet checked in.
        /// </summary>
        /// <value>
        /// True if the event frame has been added to AF and not yet checked in.
        /// </value>
        public bool IsNew => _transactable.IsNew;

        /// <summary>
        /// Indicates whether the object has uncommitted property changes.
        /// </summary>
        /// <value>True if the object has uncommitted property changes, and false otherwise.</value>
        public bool IsDirty => _transactable.IsDirty;

        AFTime IAFTransactable.CreationDate
        {
            [System.Diagnostics.DebuggerStepThrough]
            get { return _transactable.CreationDate; }
        }

        AFTime IAFTransactable.ModifyDate
        {
            [System.Diagnostics.DebuggerStepThrough]
            get { return _transactable.ModifyDate; }
        }

        int IAFTransactable.RevisionNumber
        {
            [System.Diagnostics.DebuggerStepThrough]
            get { return _transactable.RevisionNumber; }
        }

        /// <summary>
        /// Gets a value describing where and by whom the event frame was checked out.
        /// </summary>
        /// <value> 
        /// An <see cref="OSIsoft.AF.Support.AFCheckOutInfo"/> object, which describes where and by whom the event frame
        /// was checked out.
        /// </value>
        public AFCheckOutInfo CheckOutInfo
        {
            get { return _transactable.CheckOutInfo; }
        }

        /// <summary>
        /// <para>Commits any changes made to an event frame since it was last checked out.</para>
        /// <para>After checking in an event frame, its Transactable.CheckOutInfo object will be null.</para>
        /// <para>
        /// If an event frame was added or deleted since its parent object was last checked out,
        /// the parent object is also checked in.
        /// </para>
        /// </summary>
        /// <example>
        /// <para><b>Checking in new event frames created while processing events:</b><br/>
        /// <code language="cs" source="..\Samples\EventFrames.cs" region="StartAndFinishPumpCycle" />
        /// </para>
        /// </example>
        public void CheckIn()
        {
            _transactable.CheckIn();
        }

        /// <summary>
        /// <para>
        /// Checks out an event frame to your local machine in order to modify its attributes and
        /// schedule properties.
        /// </para>
        /// <para>
        /// Only your local machine will be able to modify such checked out properties until
        /// the event frame is checked back in or out is undone.
        /// </para>
        /// </summary>
        /// <returns>
        /// True if the event frame is checked out to your local machine either due to the
        /// call of this method or by another one.
        /// Returns false if the event frame is already checked out by another machine.
        /// </returns>
        public bool CheckOut()
        {
            return _transactable.CheckOut();
        }

        /// <summary>
        /// Undoes the check out of the event frame (and possibly an enclosing parent). All of the changes made
        /// to the event frame since (and including) the checkout are undone as well.
        /// </summary>
        /// <param name="force">
        /// Indicates whether it is necessary to force perform the operation
        /// if the object is checked out by another user.
        /// </param>
        /// <example>
        /// <para><b>Undo checkout of event frame created while processing events in a plug-in:</b><br/>
        /// <code language="cs" source="..\Samples\EventFrames.cs" region="UndoCheckOutEventFrame" />
        /// </para>
        /// </example>
        public void UndoCheckOut(bool force)
        {
            AFNamedCollectionList<AFEventFrame> parents = Parents;
            _transactable.UndoCheckOut(force, parents);

            // Removing element references may require a refresh; it runs after the undo without
            // undoing further check-outs.
            if (DatabaseRefreshRequired)
            {
                DatabaseRefreshRequired = false;
                Database?.RefreshDatabase(false, false, true);
            }
        }

        /// <summary>
        /// <para>
        /// Applies the changes made to an event frame so that they are available to the
        /// local server, but not to other servers and clients.
        /// </para>
        /// <para>
        /// Event frames are checked out after these changes are applied.
        /// Use the CheckIn method when all of your modifications are complete and can be viewed
        /// by all clients.
        /// </para>
        /// </summary>
        /// <remarks>
        /// ApplyChanges differs from Checkin in that ApplyChanges does not check the event frame into the
        /// server database.  Instead, the event frame is checked out to the local machine.  It is appropriate
        /// to use this method if an application must apply changes to an object, such as a temporary object that may
        /// bee modified multiple times during a single transaction, without having any other modifications
        /// checked into the database.
        /// </remarks>
        public void ApplyChanges()
        {
            _transactable.ApplyChanges();
        }

        /// <summary>
        /// Retrieves the most up-to-date attributes and properties from the server,
        /// overwriting any changes made to this object.
        /// </summary>
        /// <remarks>
        /// Refreshing will also clear the information regarding whether the hierarchy is
        /// complete or if all attributes are loaded (see properties HasHierarchy and
        /// HasAllAttributes).
        /// </remarks>
        public void Refresh()
        {
            _transactable.Refresh(false, false);

            AFAnalysis analysis = GetAnalysis(inLoad: true);
            analysis?.Refresh();
        }

        internal override void AfterUndoCheckOut(bool databaseLevel, bool updateCheckedOutItems, bool force, object context)
        {
            if (databaseLevel && context == null)
            {
                // The current parents are passed along so ReloadParents can reset both the old and
                // new parents' child lists.
                context = InternalGetParents(true);
            }
            base.AfterUndoCheckOut(databaseLevel, updateCheckedOutItems, force, context);
        }

        internal override void AfterRefresh(bool wasUpdated)
        {
            base.AfterRefresh(wasUpdated);

            if (IsTemporary)
            {
                InitializeFromTemplate();
            }

            if (_eventFrames != null)
            {
                AFEventFrames childCollection = EventFrames;
                if (childCollection.IsLoaded)
                {
                    // After refresh, an empty collection with no children on the server is marked
                    // current; otherwise it is reset for reload.
                    if (!_hasChildEventFrames && childCollection.GetCount() == 0)
                    {
                        childCollection.SetLastCollUpdate();
                    }
                    else
                    {
                        childCollection.ResetLastCollUpdate();
                    }
                }
            }

            if (_elements != null)
            {
                AFElements childCollection = ReferencedElements;
                if (childCollection.IsLoaded)
                {
                    if (!_hasChildElements && childCollection.GetCount() == 0)
                    {
                        childCollection.SetLastCollUpdate();
                    }
                    else
                    {
                        childCollection.ResetLastCollUpdate();
                    }
                }
            }
        }

        internal override void ResetLastUpdate()
        {
            base.ResetLastUpdate();

            if (_eventFrames != null)
            {
                AFEventFrames childCollection = EventFrames;
                if (childCollection.IsLoaded)
                {
                    childCollection.ResetLastCollUpdate();
                }
            }

            if (_elements != null)
            {
                AFElements childCollection = ReferencedElements;
                if (childCollection.IsLoaded)
                {
                    childCollection.ResetLastCollUpdate();
                }
            }
        }

        internal bool IsLoaded => _transactable.IsLoaded;

        internal bool NeedsToReload => _transactable.NeedToReload();

        // Host by AFEventFrames
        [System.Diagnostics.DebuggerStepThrough]
        protected override bool LoadHeader(bool checkDeleted)
        {
            if (IsTemporary == false)
            {
                // Temporary frames have no server record, so they never load and report false.
                return _transactable?.LoadHeader(checkDeleted) == true;
            }
            return false;
        }

        // Host by AFEventFrames
        [System.Diagnostics.DebuggerStepThrough]
        protected override bool Load()
        {
            if (IsTemporary == false)
            {
                return _transactable?.Load() == true;
            }
            return false;
        }

        internal override void DeleteNewObject(AFCollectionMode mode)
        {
            AFEventFrames parentColl = this.ParentCollection<AFEventFrames>();
            // A frame with no parent frame is deleted from the database; if removal from the
            // parent collection fails, it is deleted directly without a permission check.
            if ((parentColl == null) || (parentColl.ParentObject == null))
            {
                DeleteItem(null, mode, true, true);
            }
            else if (!parentColl.RemoveItemInternal(this, mode))
            {
                DeleteItem(checkDeletePermission: false);
            }
        }

        internal override void UpdateIdInParentCollection(Guid oldId, Guid newId)
        {
            AFNamedCollectionList<AFEventFrame> parents = InternalGetParents(true);
            if (parents?.Count > 0)
            {
                foreach (AFEventFrame p in parents)
                {
                    p?.EventFrames.ChangeItemId(this, oldId, newId);
                }
            }
        }

        internal override void ReloadParents(bool removeReference, object context)
        {
            UpdateParents(context as AFNamedCollectionList<AFEventFrame>, InternalGetParents(context == null));
        }
        #endregion Transactable

        #region Security

        internal override AFSecurity AFSecurity
        {
            get { return _security; }
        }

        internal override void LoadSecurity()
        {
            LoadHeader(true); //Load only the header is more than enough for security info
        }

        /// <summary>
        /// Gets the <see cref="OSIsoft.AF.AFSecurity"/> object for the event frame
        /// </summary>
        /// <value>
        /// An <see cref="OSIsoft.AF.AFSecurity"/> object for the event frame
        /// </value> 
        public AFSecurity Security
        {
            [System.Diagnostics.DebuggerStepThrough]
            get
            {
                LoadHeader(true); //Lazily load the header only once, used for security.
                return _security;
            }
        }

        /// <summary>
        /// Retrieves the <see cref="OSIsoft.AF.AFSecurity"/> object for this event frame
        /// if a corresponding securable item is queried, null otherwise.
        /// </summary>
        /// <returns>
        /// An <see cref="OSIsoft.AF.AFSecurity"/> object for this event frame
        /// if a corresponding securable item is queried, null otherwise.
        /// </returns>
        [System.Diagnostics.DebuggerStepThrough]
        public AFSecurity GetSecurity(AFSecurityItem securityItem)
        {
            switch (securityItem)
            {
                case AFSecurityItem.Default:
                    return this.Security;
                default:
                    return null;
            }
        }

        #endregion Security

        #region object methods

        /// <summary>
        /// Compare this to an event frame
        /// </summary>
        /// <param name="obj">
        /// The event frame to compare to this; if this == null <b>obj</b> must be non-null
        /// </param>
        /// <returns>
        /// Zero of this == <b>obj</b>; a positive integer if this &gt; <b>obj</b>; otherwise a
        /// negative integer.
        /// </returns>
        public override int CompareTo(object obj)
        {
            if (obj == null)
            {
                return +1; // this > null
            }

            // Frames compare with their subclasses, such as cases and transfers; unrelated types
            // throw.
            if (GetType() != obj.GetType() && !GetType().IsSubclassOf(obj.GetType()) && !obj.GetType().IsSubclassOf(GetType()))
            {
                throw new System.ArgumentException(AFSupport.FormatString(Properties.Resources.ERR_TYPE_MISMATCH, obj.GetType(), GetType()), "obj");
            }

            return CompareTo(obj as AFEventFrame);
        }

        /// <summary>
        /// Compares this to another time.
        /// </summary>
        /// <param name="obj">
        /// The event frame to compare to this; if this == null <b>obj</b> must be non-null
        /// </param>
        /// <returns>
        /// Zero of this == <b>obj</b>; a positive integer if this &gt; <b>obj</b>; otherwise a
        /// negative integer.
        /// </returns>
        public int CompareTo(AFEventFrame obj)
        {
            if ((object)obj == null)
            {
                return +1; // this > null
            }

            // Order is start time, then end time, then name ignoring case in the current culture.
            // Equals goes by object identity, so two frames can compare as 0 yet not be equal.
            int result = StartTime.CompareTo(obj.StartTime);
            if (result == 0)
            {
                result = EndTime.CompareTo(obj.EndTime);
            }
            if (result == 0)
            {
                result = string.Compare(this.Name, obj.Name, StringComparison.CurrentCultureIgnoreCase);
            }
            return result;
        }

        /// <summary>
        /// Equals operator
        /// </summary>
        [System.Diagnostics.DebuggerStepThrough]
        public static bool operator ==(AFEventFrame lhs, AFEventFrame rhs)
        {
            if ((object)lhs == null)
            {
                // this is AFEventFrame is null
                return ((object)rhs == null);
            }

            return lhs.Equals(rhs);
        }

        /// <summary>
        /// Not-equals operator
        /// </summary>
        [System.Diagnostics.DebuggerStepThrough]
        public static bool operator !=(AFEventFrame lhs, AFEventFrame rhs)
        {
            if ((object)lhs == null)
            {
                // this is AFEventFrame is null
                return ((object)rhs != null);
            }

            return !lhs.Equals(rhs);
        }

        /// <summary>
        /// Less-than operator
        /// </summary>
        [System.Diagnostics.DebuggerStepThrough]
        public static bool operator <(AFEventFrame lhs, AFEventFrame rhs)
        {
            if ((object)lhs == null)
            {
                // this is AFEventFrame is null
                // null cannot be less than anything
                // anything else is always greater than null
                return ((object)rhs != null);
            }

            return lhs.CompareTo(rhs) < 0;
        }

        /// <summary>
        /// Less-than or equals operator
        /// </summary>
        [System.Diagnostics.DebuggerStepThrough]
        public static bool operator <=(AFEventFrame lhs, AFEventFrame rhs)
        {
            // A null left side is less than or equal to anything, including a non-null frame.
            if ((object)lhs == null)
            {
                // this is AFEventFrame is null, both are equal, therefore less-than or equals is true
                return true;
            }

            return lhs.CompareTo(rhs) <= 0;
        }

        /// <summary>
        /// Greater-than operator
        /// </summary>
        [System.Diagnostics.DebuggerStepThrough]
        public static bool operator >(AFEventFrame lhs, AFEventFrame rhs)
        {
            if ((object)lhs == null)
            {
                // this is AFEventFrame is null
                // null cannot be greater than anything
                return false;
            }

            return lhs.CompareTo(rhs) > 0;
        }

        /// <summary>
        /// Greater-than or equals operator
        /// </summary>
        [System.Diagnostics.DebuggerStepThrough]
        public static bool operator >=(AFEventFrame lhs, AFEventFrame rhs)
        {
            if ((object)lhs == null)
            {
                // null is only greater than or equal to null
                return ((object)rhs == null);
            }

            return lhs.CompareTo(rhs) >= 0;
        }

        /// <summary>
        /// Compares this to another event frame.
        /// </summary>
        /// <param name="obj">The event frame to compare to this</param>
        /// <returns>true if event frames are equal; false otherwise</returns>
        public bool Equals(AFEventFrame obj)
        {
            return base.Equals((AFObject)obj);
        }

        /// <summary>
        /// Compares this to another event frame.
        /// </summary>
        /// <param name="obj">The event frame to compare to this</param>
        /// <returns>true if event frames are equal; false otherwise</returns>
        public override bool Equals(object obj)
        {
            return Equals(obj as AFEventFrame);
        }

        [System.Diagnostics.DebuggerStepThrough]
        public override int GetHashCode()
        {
            return base.GetHashCode();
        }

        #endregion object methods

        #region Static methods

        /// <summary>
        /// Gets event frames from the server and checks them out.
        /// The GetEventFrames method can be used to get event frames by ID alone.
        /// </summary>
        /// <param name="system">The <see cref="OSIsoft.AF.PISystem"/> of the event frames that you want to retrieve.</param>
        /// <param name="ids">The IDs of the event frames that you want to retrieve.</param>
        /// <param name="queryDate">
        /// <para>
        /// An object that represents the query date for the returned event frames.  The value specified will be
        /// resolved using <see cref="OSIsoft.AF.Time.AFTime.ResolveQueryDate"/> which recognizes object of type
        /// <see cref="OSIsoft.AF.Time.AFTime"/>, DateTime, Int32, or String.  If this parameter is omitted or
        /// specified as null, the PI Server UTC time will be used.
        /// </para>
        /// <para>
        /// The query date is used by the server to apply version information stored in event frame attributes and
        /// extended properties.  It is also used to validate that all found event frames are active for the time
        /// specified.  In the case the query date is not specified, the current server time (UTC) is used which
        /// may result in event frames being returned that are current but not active.
        /// </para>
        /// </param>
        public static AFNamedCollectionList<AFEventFrame> CheckOutEventFrames(
            PISystem system,
            IList<Guid> ids,
            object queryDate = null)
        {
            CheckNullOrDeleted("system", system);
            if (ids == null || ids.Count == 0)
            {
                return new AFNamedCollectionList<AFEventFrame>(AFIdentity.EventFrame, system);
            }

            bool needRaiseEvents = system.InitEventItems();
            try
            {
                // Older servers cannot check out a list of frames in one call, so each frame is
                // found and checked out separately.
                if (system.ServerCompatibilityNumber < 210000000)
                {
                    AFNamedCollectionList<AFEventFrame> eventFrameObjCollection = FindEventFrames(system, ids.ToArray(), queryDate);
                    foreach (AFEventFrame ef in eventFrameObjCollection)
                    {
                        ef.CheckOut();
                        // Workaround for accepting users checking out their own version.
                        if (!(ef.CheckOutInfo?.IsCheckedOutThisSession ?? true))
                        {
                            ef.AFTransactable?.UpdateCheckOutInfoThisThread(false);
                        }
                    }
                    return eventFrameObjCollection;
                }
                else
                {
                    OSIsoft.AF.Service.dcEventFrame[] eventFrameDataList;
                    using (AFSerialProxy proxy = system.GetProxy())
                    {
                        eventFrameDataList = proxy.GetEventFrames(ids.ToArray(), checkOut: true);
                    }

                    // Newer servers return full frame data with the check-out in one call.
                    AFTime loadTime = AFTime.ResolveQueryDate(queryDate);
                    AFNamedCollectionList<AFEventFrame> eventFrameObjCollection = new AFNamedCollectionList<AFEventFrame>(
                        AFIdentity.EventFrame, AFCollectionType.NoAutoCheckOutUserDefined, system, eventFrameDataList, loadTime);
                    AFCache.SponsorCreated(eventFrameObjCollection);
                    return eventFrameObjCollection;
                }
            }
            finally
            {
                system.RaiseEventItems(needRaiseEvents);
            }
        }

        /// <summary>
        /// Deletes the specificed event frames from the database.
        /// </summary>
        /// <param name="system"><see cref="OSIsoft.AF.PISystem"/> used for connection to event frame</param>
        /// <param name="ids">the <see cref="System.Guid"/> identifies the event frames that you want to delete.</param>
        public static void DeleteEventFrames(
            PISystem system,
            IList<Guid> ids)
        {
            CheckNullOrDeleted("system", system);
            if (ids == null || ids.Count == 0)
            {
                return;
            }

            bool needRaiseEvents = system.InitEventItems();
            try
            {
                if (system.ServerCompatibilityNumber < 210000000)
                {
                    AFNamedCollectionList<AFEventFrame> items = FindEventFrames(system, ids.ToArray(), queryDate: null);
                    List<IAFTransactable> checkedInList = new List<IAFTransactable>(items.Count);
                    foreach (AFEventFrame item in items)
                    {
                        // On older servers a frame checked out by someone else has its check-out
                        // undone by force before the delete, then all frames are checked in
                        // together.
                        if (!(item.CheckOutInfo?.IsCheckedOutToMe ?? true))
                        {
                            item.UndoCheckOut(force: true);
                        }
                        item.Delete();
                        checkedInList.Add(item);
                    }
                    system.CheckIn(checkedInList);
                }
                else
                {
                    using (AFSerialProxy proxy = system.GetProxy())
                    {
                        proxy.DeleteEventFrames(ids.ToArray());
                    }
                    foreach (Guid id in ids)
                    {
                        AFEventFrame item = system.Manager.EventFrames.FindObject(id, Guid.Empty);
                        // The server has already deleted the frames, so the local copies are
                        // removed without a permission check and with a Delete change queued
                        // against the parent or the database.
                        if (item?.IsDeleted == false)
                        {
                            // To remove the references from Database - clean up
                            AFObject parentObject = (AFObject)item.GetParent(true) ?? item.Database;
                            item.AFTransactable.AddChangedEvent(AFChangeAction.Delete, item.ParentID);
                            item.DeleteItem(parentObject, raiseParentEvent: true, inLoad: false, fullDelete: true, setDirty: false);
                        }
                    }
                }
            }
            finally
            {
                system.RaiseEventItems(needRaiseEvents);
            }
        }

        /// <summary>
        /// Uses the specified unique ID to retrieve an event frame.
        /// </summary>
        /// <param name="system"><see cref="OSIsoft.AF.PISystem"/> used for connection to event frame</param>
        /// <param name="id">the <see cref="System.Guid"/> used to identify the event frame</param>
        /// <returns> the <see cref="OSIsoft.AF.EventFrame.AFEventFrame"/> object with the specified ID, or
        /// <b>null</b> if no event frame is found.</returns>
        public static AFEventFrame FindEventFrame(PISystem system, Guid id)
        {
            return FindEventFrame(system, id, AFTime.MaxValue);
        }

        /// <summary>
        /// Uses the specified unique ID to retrieve an event frame.
        /// </summary>
        /// <param name="system">PISystem on which the event frame is located</param>
        /// <param name="id">the <see cref="System.Guid"/> used to identify the event frame</param>
        /// <param name="queryDate">
        /// An object that represents the version date of the returned element. The value specified will be
        /// resolved using <see cref="OSIsoft.AF.Time.AFTime.ResolveQueryDate"/> which recognizes object of type
        /// <see cref="OSIsoft.AF.Time.AFTime"/>, DateTime, Int32, or String. If this parameter is omitted or
        /// specified as null, the PI Server UTC time will be used.
        /// </param>
        /// <returns> the <see cref="OSIsoft.AF.EventFrame.AFEventFrame"/> object with the specified ID, or
        /// <b>null</b> if no event frame is found.</returns>
        public static AFEventFrame FindEventFrame(PISystem system, Guid id, object queryDate)
        {
            CheckNullOrDeleted("system", system);
            AFTime afQueryDate = AFTime.ResolveQueryDate(queryDate);

            // The manager cache is searched first; the server is asked only on a miss.
            AFEventFrame eventFrame = system.Manager.EventFrames.FindObject(afQueryDate, id, true);

            if (eventFrame == null)
            {
                dcEventFrame eventFrameData;
                using (AFSerialProxy proxy = system.GetProxy())
                {
                    bool alreadyCheckedOut;
                    eventFrameData = proxy.GetEventFrame(id, null, false, out alreadyCheckedOut);
                }
                if (eventFrameData != null)
                {
                    eventFrame = Create<AFEventFrame>(system, null, null, eventFrameData, eventFrameData.Header,
                        afQueryDate, null, true, true);
                }
            }

            // A found object of a different identity, such as a case or transfer with this ID,
            // yields null, as does a deleted one.
            if (eventFrame == null || eventFrame.IsDeleted || eventFrame.Identity != AFIdentity.EventFrame)
            {
                return null;
            }

            return eventFrame;
        }

        /// <summary>
        /// Locates the event frames with the specified IDs in the PISystem.
        /// </summary>
        /// <param name="system"><see cref="OSIsoft.AF.PISystem"/> object containing the event frames to find.</param>
        /// <param name="ids">
        /// An Array of GUIDs of the event frames to find
        /// </param>
        /// <param name="queryDate">
        /// An object representing the query date for all returned event frames. The value specified will be resolved
        /// using <see cref="OSIsoft.AF.Time.AFTime.ResolveQueryDate"/> which recognizes objects of type
        /// <see cref="OSIsoft.AF.Time.AFTime"/>, DateTime, Int32, or String. If this parameter is omitted or
        /// specified as null, the PI Server UTC time will be used. The query date is used by the server to apply
        /// version information stored in attributes and extended properties. It is also used to validate that all
        /// found event frames are active for the time specified. The current server time (UTC) should be used otherwise
        /// event frames may be returned that are current but not active.
        /// </param>
        public static AFNamedCollectionList<AFEventFrame> FindEventFrames(
            PISystem system,
            Guid[] ids,
            object queryDate = null)
        {
            CheckNullOrDeleted("system", system);

            // Older servers have no header-by-ID call, so the full load path is used instead.
            if (system.ServerCompatibilityNumber < 2900000)
            {
                return LoadEventFrames(system, ids, queryDate);
            }

            AFNamedCollectionList<AFEventFrame> eventFrameObjCollection = new AFNamedCollectionList<AFEventFrame>(
                AFIdentity.EventFrame, system);

            if (ids == null || ids.Length == 0)
            {
                return eventFrameObjCollection;
            }

            AFTime afQueryDate = AFTime.ResolveQueryDate(queryDate);

            // Separate ids between those pulled from cache and those needing fetch
            HashSet<Guid> fetchFromServerIDs = null;
            // Cached deleted frames are skipped and not fetched again; only IDs missing from the
            // cache go to the server.
            foreach (Guid id in ids)
            {
                AFEventFrame eventFrame = system.Manager.EventFrames.FindObject(afQueryDate, id, true);
                if (eventFrame == null)
                {
                    LazyCollection.Get(ref fetchFromServerIDs).Add(id);
                }
                else if (!eventFrame.IsDeleted)
                {
                    eventFrameObjCollection.Add(eventFrame);
                }
            }

            // If there are ids to fetch, call the server for those ids
            if (!LazyCollection.IsNullOrEmpty(fetchFromServerIDs))
            {
                Guid[] array = fetchFromServerIDs.ToArray();
                dcEventFrameHeader[] eventFrameHeaderList;
                using (AFSerialProxy proxy = system.GetProxy())
                {
                    eventFrameHeaderList = proxy.GetEventFrameHeaders(array);
                }

                // If there returned data, check if any cache object.
                // Create new ones if needed
                if (eventFrameHeaderList != null)
                {
                    foreach (dcEventFrameHeader item in eventFrameHeaderList)
                    {
                        // Rows without an ID and IDs that were not requested or already handled
                        // are skipped, so duplicates in the server reply do not add a frame twice.
                        if ((item?.ID ?? Guid.Empty) == Guid.Empty) continue;

                        // Remove for final result
                        if (!fetchFromServerIDs.Remove(item.ID)) continue;

                        AFEventFrame eventFrame = system.Manager.EventFrames.FindObject(afQueryDate, item.ID, true);
                        if (eventFrame == null)
                        {
                            eventFrame = Create<AFEventFrame>(
                                system, null, null, null, item, afQueryDate, null, true, true);
                        }

                        if (eventFrame.IsDeleted == false)
                        {
                            eventFrameObjCollection.Add(eventFrame);
                        }
                    }
                }
            }

            AFCache.SponsorCreated(eventFrameObjCollection);
            return eventFrameObjCollection;

        }

        /// <summary>
        /// Locates all event frames in the specified database with extended properties
        /// having the specified string values.
        /// </summary>
        /// <param name="database">
        /// The <see cref="AFDatabase"/> containing the event frames to find.
        /// </param>
        /// <param name="propertyName">
        /// The name of the extended property to compare.
        /// </param>
        /// <param name="values">
        /// An <see cref="System.Collections.Generic.IEnumerable{String}"/> of values to search for.
        /// </param>
        /// <param name="maxCount">
        /// The maximum number of event frames to find per value criteria.
        /// </param>
        /// <returns>
        /// All event frames in the specified database with extended properties having the
        /// specified string values.  Each returned pair identifies the element and its extended property
        /// value along with the modified event frame.
        /// </returns>
        public static IList<KeyValuePair<string, AFEventFrame>> FindEventFramesByExtendedProperty(AFDatabase database, string propertyName, IEnumerable<string> values, int maxCount)
        {
            CheckNullOrDeleted("database", database);
            if (string.IsNullOrEmpty(propertyName))
            {
                throw new ArgumentNullException("propertyName");
            }

            if (values == null)
            {
                throw new ArgumentNullException("values");
            }

            if (maxCount <= 0)
            {
                throw new ArgumentOutOfRangeException("maxCount", maxCount, Properties.Resources.ERR_MUST_BE_GREATER_THAN_ZERO);
            }

            List<KeyValuePair<string, AFEventFrame>> kvps;
            List<string> l = new List<string>(values);
            // An empty value list returns an empty list without a server call.
            if (l.Count <= 0)
            {
                kvps = new List<KeyValuePair<string, AFEventFrame>>();
                return kvps;
            }

            dcEventFrameStringKeyHeader[] headers;
            using (AFSerialProxy proxy = database.GetProxy())
            {
                headers = proxy.GetEventFrameHeadersByExtendedPropertyStrings(database.ID, propertyName, l.ToArray(), maxCount);
            }

            kvps = new List<KeyValuePair<string, AFEventFrame>>(headers.Length);
            // Each returned pair keeps the matched value as its key, so one frame can appear once
            // for each value it matched.
            if (headers != null && headers.Length > 0)
            {
                foreach (dcEventFrameStringKeyHeader h in headers)
                {
                    // Don't store in database cache, stored in manager cache
                    AFEventFrame eventFrame = AFEventFrames.CreateLoadItem(
                        database.PISystem, database, null, null, h, AFCollectionType.NoAutoCheckOutUserDefined, database.QueryDate);
                    kvps.Add(new KeyValuePair<string, AFEventFrame>(h.Key, eventFrame));
                }
            }

            return kvps;
        }

        /// <summary>
        /// Locates all event frames in the specified database with extended properties
        /// having the specified Guid values.
        /// </summary>
        /// <param name="database">
        /// The <see cref="AFDatabase"/> containing the event frames to find.
        /// </param>
        /// <param name="propertyName">
        /// The name of the extended property to compare.
        /// </param>
        /// <param name="values">
        /// An <see cref="System.Collections.Generic.IEnumerable{Guid}"/> of values to search for.
        /// </param>
        /// <param name="maxCount">
        /// The maximum number of event frames to find per value criteria.
        /// </param>
        /// <returns>
        /// All event frames in the specified database with extended properties having the
        /// specified Guid values.  Each returned pair identifies the element and its extended property
        /// value along with the modified event frame.
        /// </returns>
        public static IList<KeyValuePair<Guid, AFEventFrame>> FindEventFramesByExtendedProperty(AFDatabase database, string propertyName, IEnumerable<Guid> values, int maxCount)
        {
            CheckNullOrDeleted("database", database);
            if (string.IsNullOrEmpty(propertyName))
            {
                throw new ArgumentNullException("propertyName");
            }
            if (values == null)
            {
                throw new ArgumentNullException("values");
            }
            if (maxCount <= 0)
            {
                throw new ArgumentOutOfRangeException("maxCount", maxCount, Properties.Resources.ERR_MUST_BE_GREATER_THAN_ZERO);
            }

            List<KeyValuePair<Guid, AFEventFrame>> kvps;
            List<Guid> l = new List<Guid>(values);
            if (l.Count <= 0)
            {
                kvps = new List<KeyValuePair<Guid, AFEventFrame>>();
                return kvps;
            }

            dcEventFrameGuidKeyHeader[] headers;
            using (AFSerialProxy proxy = database.GetProxy())
            {
                headers = proxy.GetEventFrameHeadersByExtendedPropertyGuids(database.ID, propertyName, l.ToArray(), maxCount);
            }

            kvps = new List<KeyValuePair<Guid, AFEventFrame>>(headers.Length);
            if (headers != null && headers.Length > 0)
            {
                foreach (dcEventFrameGuidKeyHeader h in headers)
                {
                    // Don't store in database cache, stored in manager cache
                    AFEventFrame eventFrame = AFEventFrames.CreateLoadItem(
                        database.PISystem, database, null, null, h, AFCollectionType.NoAutoCheckOutUserDefined, database.QueryDate);
                    kvps.Add(new KeyValuePair<Guid, AFEventFrame>(h.Key, eventFrame));
                }
            }

            return kvps;
        }

        /// <summary>
        /// Locates all event frames by a relative path collection from the specified path
        /// </summary>
        /// <param name="paths">
        /// An enumerable list of paths used to locate event frames.
        /// </param>
        /// <param name="relativeFrom">
        /// The relative path object used to resolve relative paths.
        /// </param>
        /// <returns>
        /// An <see cref="AFKeyedResults"/> containing All event frames matching the given paths.
        /// </returns>
        public static AFKeyedResults<string, AFEventFrame> FindEventFramesByPath(
            IEnumerable<string> paths, AFObject relativeFrom)
        {
            return AFPath.FindObjectsByPaths<AFEventFrame>(paths, relativeFrom);
        }

        /// <summary>
        /// Locates all event frames by a relative path collection from the specified path
        /// </summary>
        /// <param name="paths">
        /// An enumerable list of paths used to locate event frames.
        /// </param>
        /// <param name="relativeFrom">
        /// The relative path object used to resolve relative paths.
        /// </param>
        /// <param name="errors">
        /// Dictionary containing errors that occurred during locate with associated paths.
        /// </param>
        /// <returns>
        /// An <see cref="AFNamedCollectionList"/> containing All event frames matching the given paths.
        /// </returns>
        public static AFNamedCollectionList<AFEventFrame> FindEventFramesByPath(
            IEnumerable<string> paths, AFObject relativeFrom, out IDictionary<string, string> errors)
        {
            var keyedResults = AFPath.FindObjectsByPaths<AFEventFrame>(paths, relativeFrom);
            if (!keyedResults.HasErrors)
            {
                errors = null;
            }
            else
            {
                errors = new Dictionary<string, string>(keyedResults.Errors.Count);
                if (keyedResults.Errors != null)
                {
                    foreach (KeyValuePair<string, Exception> kvp in keyedResults.Errors)
                    {
                        if (kvp.Value != null)
                        {
                            errors.Add(kvp.Key, kvp.Value.Message);
                        }
                    }
                }
            }
            return new AFNamedCollectionList<AFEventFrame>(AFIdentity.EventFrame, AFCollectionType.NoAutoCheckOutUserDefined, keyedResults);
        }

        /// <summary>
        /// Retrieves data about all features that this event frame supports.
        /// </summary>
        /// <param name="eventFrames">
        /// An IList containing the event frames whose data is to be loaded into memory.
        /// </param>
        public static void LoadEventFrames(IList<AFEventFrame> eventFrames)
        {
            IList<Guid> refIdList;
            PISystem system;
            AFTime queryDate;
            refIdList = LoadObjects(eventFrames, "eventFrames", out system, out queryDate);

            // IList is not null
            if (refIdList.Count > 0)
            {
                LoadReferencedObjects(system, refIdList, queryDate);
            }
        }

        /// <summary>
        /// Loads the event frames with the specified IDs into memory.
        /// </summary>
        /// <param name="system">The <see cref="OSIsoft.AF.PISystem"/> holding the event frames.</param>
        /// <param name="ids">The IDs of the event frames to load.</param>
        /// <param name="queryDate">
        /// An object representing the query date for the returned event frames, resolved using
        /// <see cref="OSIsoft.AF.Time.AFTime.ResolveQueryDate"/>.
        /// </param>
        /// <returns>The loaded event frames.</returns>
        public static AFNamedCollectionList<AFEventFrame> LoadEventFrames(PISystem system, Guid[] ids, object queryDate)
        {
            AFTime loadDate;
            IList<Guid> idsToLoad;
            IList<AFEventFrame> eventFrames = LoadObjects<AFEventFrame>(system, AFIdentity.EventFrame, ids, queryDate, out loadDate, out idsToLoad);
            if (idsToLoad != null && idsToLoad.Count > 0)
            {
                LoadReferencedObjects(system, idsToLoad, loadDate, null, eventFrames, false);
            }
            return new AFNamedCollectionList<AFEventFrame>(AFIdentity.EventFrame, AFCollectionType.NoAutoCheckOutUserDefined, eventFrames, null);
        }

        /// <summary>
        /// Locates all event frames to the specified depth from those event frames in the specified collection.
        /// </summary>
        /// <param name="eventFrames">
        /// The collection of event frames used to start the search.
        /// </param>
        /// <param name="fullLoad">
        /// Indicates whether the event frames should be loaded in memory.
        /// </param>
        /// <param name="depth">
        /// The depth to recurse in the collection.
        /// </param>
        /// <param name="maxCount">
        /// The maximum number of items to recurse to.
        /// </param>
        /// <returns>
        /// All event frames from the specified element collection to the limits specified.
        /// </returns>
        public static AFNamedCollectionList<AFEventFrame> LoadEventFramesToDepth(IList<AFEventFrame> eventFrames, bool fullLoad, int depth, int maxCount)
        {
            // The argument is ignored; child frames are always loaded fully.
            fullLoad = true;

            if (fullLoad)
            {
                LoadEventFrames(eventFrames);
            }

            AFNamedCollectionList<AFEventFrame> efCollection = new AFNamedCollectionList<AFEventFrame>(AFIdentity.EventFrame);

            if (eventFrames == null || eventFrames.Count == 0)
            {
                return efCollection;
            }

            int i = 0;
            int count = 0;

            // Each pass goes one level deeper. It stops at the depth, at maxCount results in
            // total, or when a level adds nothing new, which also stops cycles.
            for (IList<AFEventFrame> loadCollection = eventFrames;
                i < depth && count < maxCount && loadCollection.Count > 0; i++)
            {
                AFNamedCollectionList<AFEventFrame> refList = LoadEventFrameReferences(loadCollection);

                // Note: in order to loop through the collection the last recursed list must
                // be kept.  This code uses this last list if at all possible to save
                // memory.
                loadCollection = new List<AFEventFrame>(refList.Count);

                foreach (AFEventFrame efRef in refList)
                {
                    // Must compare the names since duplicates map to the same element.
                    if (!efCollection.Contains(efRef))
                    {
                        efCollection.Add(efRef);
                        loadCollection.Add(efRef);
                        count++;

                        // maxCount caps the total across all levels; the rest of the current level
                        // is dropped.
                        if (count >= maxCount)
                        {
                            break;
                        }
                    }
                }

                if (fullLoad)
                {
                    LoadEventFrames(loadCollection);
                }
            }

            return efCollection;
        }

        /// <summary>
        /// Locates all event frames referenced by this event frame.
        /// </summary>
        /// <param name="eventFrames">
        /// An AFEventFrameList containing the event frames to search for references.
        /// </param>
        /// <returns>
        /// All event frames referenced by this event frame.
        /// </returns>
        private static AFNamedCollectionList<AFEventFrame> LoadEventFrameReferences(IList<AFEventFrame> eventFrames)
        {
            if (eventFrames == null || eventFrames.Count == 0)
            {
                return new AFNamedCollectionList<AFEventFrame>(AFIdentity.EventFrame);
            }

            // The system and query date of the first frame are used for all, and every other frame
            // must share that system.
            AFEventFrame firstEventFrame = eventFrames[0];
            if (firstEventFrame == null)
            {
                throw new ArgumentNullException("eventFrames[0]");
            }

            if (firstEventFrame.Database == null)
            {
                throw new ArgumentException(
                    AFSupport.FormatString(Properties.Resources.ERR_MUST_ADD_TO_COLLECTION, firstEventFrame.FriendlyName()), "eventFrames");
            }

            PISystem system = firstEventFrame.PISystem;
            CheckNullOrDeleted("system", system);

            AFTime queryDate = AFVersion.GetQueryDate(firstEventFrame);

            Dictionary<Guid, AFEventFrame> needToLoadEfs = new Dictionary<Guid, AFEventFrame>(eventFrames.Count, AFGuidEqualityComparer.Instance);
            AFNamedCollectionList<AFEventFrame> currentEventFrames = new AFNamedCollectionList<AFEventFrame>(AFIdentity.EventFrame);

            foreach (AFEventFrame ef in eventFrames)
            {
                if ((ef != null) && (!ef.IsDeleted))
                {
                    VerifySystemParameter("eventFrames", system, ef);
                    // Frames whose children are already loaded are served locally; only the rest
                    // go to the server.
                    if (ef.EventFrames.IsLoaded)
                    {
                        currentEventFrames.AddRange(ef.EventFrames);
                    }
                    else
                    {
                        needToLoadEfs[ef.ElementID] = ef;
                    }
                }
            }

            AFNamedCollectionList<AFEventFrame> loadedEfs;
            if (needToLoadEfs.Count <= 0)
            {
                loadedEfs = new AFNamedCollectionList<AFEventFrame>(AFIdentity.EventFrame);
            }
            else
            {
                Guid[] needToLoadIds = new Guid[needToLoadEfs.Count];

                needToLoadEfs.Keys.CopyTo(needToLoadIds, 0);

                dcReferenceInformation[] recResult;
                dcEventFrameHeader[] efResult;

                using (AFSerialProxy proxy = system.GetProxy())
                {
                    efResult = proxy.LoadEventFrameReferences(needToLoadIds, queryDate, out recResult);
                }

                // If the server returns nothing for either array, no loaded frames are returned
                // and children come only from the already loaded ones.
                if (efResult == null || recResult == null || efResult.Length == 0 || recResult.Length == 0)
                {
                    loadedEfs = new AFNamedCollectionList<AFEventFrame>(AFIdentity.EventFrame);
                }
                else
                {
                    loadedEfs = new AFNamedCollectionList<AFEventFrame>(AFIdentity.EventFrame, AFCollectionType.NoAutoCheckOutUserDefined, system, efResult, queryDate);

                    // Create a dictonary of elements to refs to make it easier to search for
                    // references below.
                    Dictionary<Guid, dcTypedElementReference[]> refMap = new Dictionary<Guid, dcTypedElementReference[]>(recResult.Length, AFGuidEqualityComparer.Instance);
                    foreach (dcReferenceInformation rec in recResult)
                    {
                        // Reference rows are keyed by version ID and looked up below by the
                        // frame's ElementID, so the two must match.
                        refMap[rec.VersionID] = rec.ElementReferences;
                    }

                    // With caching turned off, child collections are pinned in memory so they are
                    // not dropped and fetched again.
                    bool keepInMemory = AFCache.CacheTime <= 0;

                    // Associate the returned elements with their collections.
                    foreach (AFEventFrame ef in needToLoadEfs.Values)
                    {
                        dcTypedElementReference[] refElemList;
                        if (!ef.EventFrames.IsLoaded && refMap.TryGetValue(ef.ElementID, out refElemList))
                        {
                            ef.EventFrames.LoadReferences(refElemList);
                        }

                        //Check if KeepInMemory property
                        if (keepInMemory)
                        {
                            ef.EventFrames.KeepInMemory = true;
                        }
                    }
                }
            }

            // Add any non-returned matches back into the returned list.
            foreach (AFEventFrame ef in currentEventFrames)
            {
                if (!loadedEfs.Contains(ef))
                {
                    loadedEfs.Add(ef);
                }
            }

            return loadedEfs;
        }

        /// <summary>
        /// Acknowledges all of the provided event frames.
        /// This will set the acknowledged by and acknowledged to dates.  This will not
        /// guarantee that multiple threads will be handled by the same user.
        /// </summary>
        /// <param name="eventFrames">The event frames to acknowledge</param>
        /// <returns>Returns any errors that occurred during the operation</returns>
        public static AFErrors<AFEventFrame> Acknowledge(IList<AFEventFrame> eventFrames)
        {
            // A null or empty list throws rather than returning no errors.
            if (eventFrames == null || eventFrames.Count == 0)
            {
                throw new ArgumentNullException("eventFrames");
            }

            PISystem system = null;
            AFErrors<AFEventFrame> errors = null;
            Dictionary<PISystem, List<AFEventFrame>> sysEventFrames = new Dictionary<PISystem, List<AFEventFrame>>();
            Dictionary<Guid, bool> needRaiseEvents = new Dictionary<Guid, bool>(); //< Used to only raise events once per PISystem
            
            // New frames share one local time; frames already on the server get the server's time
            // and user.
            AFTime acknowledgeDate = AFTime.Now;
            foreach (AFEventFrame eventFrame in eventFrames)
            {
                try
                {
                    CheckNullOrDeleted("eventFrames", eventFrame);

                    if (eventFrame.PISystem == null)
                    {
                        throw new InvalidOperationException(Properties.Resources.ERR_AFSYSTEM_NOT_DEFINED);
                    }

                    // Check if processing for current Event Frame system
                    if (system == null || system != eventFrame.PISystem)
                    {
                        system = eventFrame.PISystem;
                        if (!sysEventFrames.ContainsKey(system))
                        {
                            system.CheckFeatureSupported(PISystemFeatures.EventFrameAcknowledgement, true);

                            sysEventFrames.Add(system, new List<AFEventFrame>());
                            needRaiseEvents.Add(system.ID, system.EventQueue.InitEventItems());
                        }
                    }

                    if (!eventFrame.CanBeAcknowledged)
                    {
                        throw new InvalidOperationException(
                            AFSupport.FormatString(Properties.Resources.ERR_EVENTFRAME_CANBEACKNOWLEDGED_DISABLED, eventFrame.FriendlyName()));
                    }
                    eventFrame.CheckAnnotatePermission(throwOnError: true);

                    if (!eventFrame.IsAcknowledged)
                    {
                        // New frames are acknowledged locally since the server has no record yet;
                        // the values are saved with the check-in.
                        if (eventFrame.IsNew)
                        {
                            // Don't need to contact server, use the info from PISystem object
                            eventFrame._acknowledgedBy = eventFrame.PISystem.CurrentUserName;
                            eventFrame._acknowledgedDate = acknowledgeDate;
                        }
                        else
                        {
                            sysEventFrames[system].Add(eventFrame);
                        }

                        eventFrame.AddChangedEvent();
                    }

                }
                catch (Exception ex)
                {
                    if (errors == null)
                    {
                        errors = new AFErrors<AFEventFrame>();
                    }
                    // A failure for one frame is recorded and the rest continue; null is returned
                    // when nothing failed.
                    errors.AddError(eventFrame, ex);
                }
            }

            foreach (KeyValuePair<PISystem, List<AFEventFrame>> pair in sysEventFrames)
            {
                if (pair.Value.Count > 0)
                {
                    // One server call per system; a failed call marks every frame of that system
                    // as failed.
                    ProxyAcknowledge(pair.Key, pair.Value, ref errors);
                }
                // Raises event from server object
                pair.Key.EventQueue.RaiseEventItems(needRaiseEvents[pair.Key.ID]);
            }

            return errors;
        }

        /// <summary>
        /// Call the proxys to acknowledge event frames from indicated system.
        /// </summary>
        /// <param name="system"><see cref="PISystem"/> of event frames to acknowledge</param>
        /// <param name="sysEventFrames">event frames to acknowledge</param>
        /// <param name="errors">AFErrors to accumulate. Is null at first</param>
        private static void ProxyAcknowledge(PISystem system, List<AFEventFrame> sysEventFrames, ref AFErrors<AFEventFrame> errors)
        {
            AFTime acknowledgeDate = AFTime.MinValue;
            string acknowledgedBy = string.Empty;
            bool error = false;
            try
            {
                using (AFSerialProxy proxy = system.GetProxy())
                {
                    proxy.SetAcknowledgements(sysEventFrames, out acknowledgedBy, out acknowledgeDate);
                }
            }
            catch (Exception ex)
            {
                error = true;

                if (errors == null)
                {
                    errors = new AFErrors<AFEventFrame>();
                }
                // Register error for all indicated Event Frames
                foreach (var eventFrame in sysEventFrames)
                {
                    errors.AddError(eventFrame, ex);
                }
            }

            // If no error, set acknowledge of indicated Event Frames
            if (!error)
            {
                foreach (AFEventFrame eventFrame in sysEventFrames)
                {
                    eventFrame._acknowledgedBy = acknowledgedBy;
                    eventFrame._acknowledgedDate = acknowledgeDate;
                }
            }
        }

        /// <summary>
        /// Searches a database for event frames matching a query string in the specified field.
        /// </summary>
        /// <param name="database">The database to search.</param>
        /// <param name="searchRoot">The event frame to start the search from, or null to search from the database root.</param>
        /// <param name="query">The query string to match.</param>
        /// <param name="field">The field to apply the query to.</param>
        /// <param name="searchFullHierarchy">Indicates whether the full hierarchy below the root is searched.</param>
        /// <param name="sortField">The field used to sort the results.</param>
        /// <param name="sortOrder">The order used to sort the results.</param>
        /// <param name="startIndex">The index of the first result to return.</param>
        /// <param name="maxCount">The maximum number of event frames to return.</param>
        /// <returns>The matching event frames.</returns>
        public static AFNamedCollectionList<AFEventFrame> FindEventFrames(AFDatabase database, AFEventFrame searchRoot, string query, AFSearchField field, bool searchFullHierarchy, AFSortField sortField, AFSortOrder sortOrder, int startIndex, int maxCount)
        {
            CheckNullOrDeleted("database", database);
            if (maxCount <= 0)
            {
                throw new ArgumentOutOfRangeException("maxCount", maxCount, Properties.Resources.ERR_MUST_BE_GREATER_THAN_ZERO);
            }
            VerifyDatabaseParameter("searchRoot", database, searchRoot);

            dcEventFrameHeader[] headers;
            using (AFSerialProxy proxy = database.GetProxy())
            {
                headers = proxy.FindEventFrames(database, searchRoot, query, field, searchFullHierarchy, startIndex, sortField, sortOrder, maxCount);
            }
            return new AFNamedCollectionList<AFEventFrame>(AFIdentity.EventFrame, AFCollectionType.NoAutoCheckOutUserDefined, database, headers);
        }

        /// <summary>
        /// Searches a database for event frames within a time range.
        /// </summary>
        [System.ComponentModel.Browsable(false)]
        [Obsolete("This method has been replaced by the 'AFEventFrameSearch' class using the 'Root', 'Start', 'End', 'Name', 'ElementName', 'Category', 'Template', and 'Duration' filters.")]
        public static AFNamedCollectionList<AFEventFrame> FindEventFrames(AFDatabase database, AFEventFrame searchRoot, AFSearchMode searchMode, object startTime, object endTime, string nameFilter, string referencedElementNameFilter, AFCategory elemCategory, AFElementTemplate elemTemplate, AFDurationQuery[] durationQuery, bool searchFullHierarchy, AFSortField sortField, AFSortOrder sortOrder, int startIndex, int maxCount)
        {
            return FindEventFrames(database, searchRoot, searchMode, startTime, endTime, nameFilter, referencedElementNameFilter, elemCategory, elemTemplate, null, durationQuery, searchFullHierarchy, sortField, sortOrder, startIndex, maxCount);
        }

        /// <summary>
        /// Searches a database for event frames within a time range.
        /// </summary>
        [System.ComponentModel.Browsable(false)]
        [Obsolete("This method has been replaced by the 'AFEventFrameSearch' class using the 'Root', 'Start', 'End', 'Name', 'ElementName', 'Category', 'Template', 'ElementReferenceTemplate', and 'Duration' filters.")]
        public static AFNamedCollectionList<AFEventFrame> FindEventFrames(AFDatabase database, AFEventFrame searchRoot, AFSearchMode searchMode, object startTime, object endTime, string nameFilter, string referencedElementNameFilter, AFCategory eventFrameCategory, AFElementTemplate eventFrameTemplate, AFElementTemplate referencedElementTemplate, AFDurationQuery[] durationQuery, bool searchFullHierarchy, AFSortField sortField, AFSortOrder sortOrder, int startIndex, int maxCount)
        {
            CheckNullOrDeleted("database", database);
            CheckSearchMode(database.PISystem, searchMode);
            if (maxCount <= 0)
            {
                throw new ArgumentOutOfRangeException("maxCount", maxCount, Properties.Resources.ERR_MUST_BE_GREATER_THAN_ZERO);
            }
            VerifyDatabaseParameter("searchRoot", database, searchRoot);
            VerifyDatabaseParameter("eventFrameCategory", database, eventFrameCategory);
            VerifyDatabaseParameter("eventFrameTemplate", database, eventFrameTemplate);
            VerifyDatabaseParameter("referencedElementTemplate", database, referencedElementTemplate);

            AFTime startAFTime = AFTime.ResolveTime(startTime, database.QueryDate);
            AFTime endAFTime = AFTime.ResolveTime(endTime, database.QueryDate);
            if (startAFTime > endAFTime)
            {
                throw new ArgumentException(AFSupport.FormatString(Properties.Resources.ERR_INVALID_ENDTIME, endTime, startTime), "endTime");
            }
            if (referencedElementTemplate != null && database.PISystem.ServerCompatibilityNumber < 2600000)
            {
                throw new NotSupportedException(Properties.Resources.ERR_REFTEMPLATE_FILTER_NOT_SUPPORTED);
            }

            dcEventFrameHeader[] headers;
            using (AFSerialProxy proxy = database.GetProxy())
            {
                headers = proxy.FindEventFramesByTime(database, searchRoot, searchFullHierarchy, searchMode, startAFTime.UtcTime, endAFTime.UtcTime,
                    nameFilter, referencedElementNameFilter,
                    eventFrameCategory != null ? eventFrameCategory.ID : Guid.Empty,
                    eventFrameTemplate != null ? eventFrameTemplate.ID : Guid.Empty,
                    referencedElementTemplate != null ? referencedElementTemplate.ID : Guid.Empty,
                    durationQuery, startIndex, sortField, sortOrder, maxCount);
            }
            return new AFNamedCollectionList<AFEventFrame>(AFIdentity.EventFrame, AFCollectionType.NoAutoCheckOutUserDefined, database, headers);
        }

        /// <summary>
        /// Searches a database for event frames relative to a start time.
        /// </summary>
        [System.ComponentModel.Browsable(false)]
        [Obsolete("This method has been replaced by the 'AFEventFrameSearch' class using the 'Root', 'Start', 'Name', 'ElementName', 'Category', 'Template', and 'ElementReferenceTemplate' filters.")]
        public static AFNamedCollectionList<AFEventFrame> FindEventFrames(AFDatabase database, AFEventFrame searchRoot, object startTime, int startIndex, int maxCount, AFEventFrameSearchMode searchMode, string nameFilter, string referencedElementNameFilter, AFCategory elemCategory, AFElementTemplate elemTemplate, bool searchFullHierarchy)
        {
            return FindEventFrames(database, searchRoot, startTime, startIndex, maxCount, searchMode, nameFilter, referencedElementNameFilter, elemCategory, elemTemplate, null, searchFullHierarchy);
        }

        /// <summary>
        /// Searches a database for event frames relative to a start time.
        /// </summary>
        [System.ComponentModel.Browsable(false)]
        [Obsolete("This method has been replaced by the 'AFEventFrameSearch' class using the 'Root', 'Start', 'Name', 'ElementName', 'Category', 'Template', and 'ElementReferenceTemplate' filters.")]
        public static AFNamedCollectionList<AFEventFrame> FindEventFrames(AFDatabase database, AFEventFrame searchRoot, object startTime, int startIndex, int maxCount, AFEventFrameSearchMode searchMode, string nameFilter, string referencedElementNameFilter, AFCategory eventFrameCategory, AFElementTemplate eventFrameTemplate, AFElementTemplate referencedElementTemplate, bool searchFullHierarchy)
        {
            CheckNullOrDeleted("database", database);
            if (maxCount <= 0)
            {
                throw new ArgumentOutOfRangeException("maxCount", maxCount, Properties.Resources.ERR_MUST_BE_GREATER_THAN_ZERO);
            }
            VerifyDatabaseParameter("searchRoot", database, searchRoot);
            VerifyDatabaseParameter("eventFrameCategory", database, eventFrameCategory);
            VerifyDatabaseParameter("eventFrameTemplate", database, eventFrameTemplate);
            VerifyDatabaseParameter("referencedElementTemplate", database, referencedElementTemplate);
            if (referencedElementTemplate != null && database.PISystem.ServerCompatibilityNumber < 2600000)
            {
                throw new NotSupportedException(Properties.Resources.ERR_REFTEMPLATE_FILTER_NOT_SUPPORTED);
            }

            AFTime startAFTime, endAFTime;
            AFSortField sortField;
            AFSortOrder sortOrder;
            AFSearchMode afsearchMode;
            ResolveSearchMode(database.PISystem, startTime, searchMode, database.QueryDate, out startAFTime, out endAFTime, out sortField, out sortOrder, out afsearchMode);

            dcEventFrameHeader[] headers;
            using (AFSerialProxy proxy = database.GetProxy())
            {
                headers = proxy.FindEventFramesByTime(database, searchRoot, searchFullHierarchy, afsearchMode, startAFTime.UtcTime, endAFTime.UtcTime,
                    nameFilter, referencedElementNameFilter,
                    eventFrameCategory != null ? eventFrameCategory.ID : Guid.Empty,
                    eventFrameTemplate != null ? eventFrameTemplate.ID : Guid.Empty,
                    referencedElementTemplate != null ? referencedElementTemplate.ID : Guid.Empty,
                    null, startIndex, sortField, sortOrder, maxCount);
            }
            return new AFNamedCollectionList<AFEventFrame>(AFIdentity.EventFrame, AFCollectionType.NoAutoCheckOutUserDefined, database, headers);
        }

        /// <summary>
        /// Searches for event frames created by the specified analysis within a time range.
        /// </summary>
        [System.ComponentModel.Browsable(false)]
        [Obsolete("This method has been replaced by the 'AFEventFrameSearch' class using the 'Analysis', 'Start', and 'End' filters.")]
        public static AFNamedCollectionList<AFEventFrame> FindEventFramesByAnalysis(AFAnalysis analysis, AFSearchMode searchMode, object startTime, object endTime, AFSortField sortField, AFSortOrder sortOrder, int startIndex, int maxCount)
        {
            CheckNullOrDeleted("analysis", analysis);
            CheckSearchMode(analysis.PISystem, searchMode);
            if (maxCount <= 0)
            {
                throw new ArgumentOutOfRangeException("maxCount", maxCount, Properties.Resources.ERR_MUST_BE_GREATER_THAN_ZERO);
            }

            AFTime startAFTime = AFTime.ResolveTime(startTime, AFVersion.GetQueryDate(analysis));
            AFTime endAFTime = AFTime.ResolveTime(endTime, AFVersion.GetQueryDate(analysis));
            if (startAFTime > endAFTime)
            {
                throw new ArgumentException(AFSupport.FormatString(Properties.Resources.ERR_INVALID_ENDTIME, endTime, startTime), "endTime");
            }

            dcEventFrameHeader[] headers;
            using (AFSerialProxy proxy = analysis.GetProxy())
            {
                headers = proxy.FindEventFramesByTime(analysis.Database, analysis, false, searchMode, startAFTime.UtcTime, endAFTime.UtcTime,
                    null, null, Guid.Empty, Guid.Empty, Guid.Empty, null, startIndex, sortField, sortOrder, maxCount);
            }
            return new AFNamedCollectionList<AFEventFrame>(AFIdentity.EventFrame, AFCollectionType.NoAutoCheckOutUserDefined, analysis, headers);
        }

        /// <summary>
        /// Searches for event frames created by the specified analysis relative to a start time.
        /// </summary>
        [System.ComponentModel.Browsable(false)]
        [Obsolete("This method has been replaced by the 'AFEventFrameSearch' class using the 'Analysis', 'Start', 'Name', 'ElementName', 'Category', and 'Template' filters.")]
        public static AFNamedCollectionList<AFEventFrame> FindEventFramesByAnalysis(AFAnalysis analysis, object startTime, int startIndex, int maxCount, AFEventFrameSearchMode searchMode, string nameFilter, string referencedElementNameFilter, AFCategory elemCategory, AFElementTemplate elemTemplate, bool searchFullHierarchy)
        {
            CheckNullOrDeleted("analysis", analysis);
            if (maxCount <= 0)
            {
                throw new ArgumentOutOfRangeException("maxCount", maxCount, Properties.Resources.ERR_MUST_BE_GREATER_THAN_ZERO);
            }
            VerifyDatabaseParameter("elemCategory", analysis.Database, elemCategory);
            VerifyDatabaseParameter("elemTemplate", analysis.Database, elemTemplate);

            AFTime startAFTime, endAFTime;
            AFSortField sortField;
            AFSortOrder sortOrder;
            AFSearchMode afsearchMode;
            ResolveSearchMode(analysis.PISystem, startTime, searchMode, AFVersion.GetQueryDate(analysis), out startAFTime, out endAFTime, out sortField, out sortOrder, out afsearchMode);

            dcEventFrameHeader[] headers;
            using (AFSerialProxy proxy = analysis.GetProxy())
            {
                headers = proxy.FindEventFramesByTime(analysis.Database, analysis, searchFullHierarchy, afsearchMode, startAFTime.UtcTime, endAFTime.UtcTime,
                    nameFilter, referencedElementNameFilter,
                    elemCategory != null ? elemCategory.ID : Guid.Empty,
                    elemTemplate != null ? elemTemplate.ID : Guid.Empty,
                    Guid.Empty, null, startIndex, sortField, sortOrder, maxCount);
            }
            return new AFNamedCollectionList<AFEventFrame>(AFIdentity.EventFrame, AFCollectionType.NoAutoCheckOutUserDefined, analysis, headers);
        }

        /// <summary>
        /// Finds the child event frames of the search root that are related to it by the specified reference type.
        /// </summary>
        [System.ComponentModel.Browsable(false)]
        [Obsolete("This method has been replaced by the 'AFEventFrameSearch' class using the 'Root' and 'ReferenceType' filters.")]
        public static AFNamedCollectionList<AFEventFrame> FindEventFramesByReferenceType(AFEventFrame searchRoot, AFReferenceType refType)
        {
            CheckNullOrDeleted("searchRoot", searchRoot);
            CheckNullOrDeleted("refType", refType);
            VerifyDatabaseParameter("refType", searchRoot.Database, refType);

            AFNamedCollectionList<AFEventFrame> results = new AFNamedCollectionList<AFEventFrame>(AFIdentity.EventFrame);
            foreach (AFEventFrame ef in searchRoot.EventFrames)
            {
                if (results.Contains(ef))
                {
                    continue;
                }

                if (ef.ParentID == searchRoot.ID && refType.Equals((AFObject)ef.GetParentReferenceType(false)))
                {
                    results.Add(ef);
                }

                if (ef.Parent2ID == searchRoot.ID && refType.Equals((AFObject)ef.GetParent2ReferenceType(false)))
                {
                    results.Add(ef);
                }
            }
            return results;
        }

        /// <summary>
        /// Searches for event frames by attribute values within a time range.
        /// </summary>
        [System.ComponentModel.Browsable(false)]
        [Obsolete("This method has been replaced by the 'AFEventFrameSearch' class using the 'Root', 'Start', 'End', 'Name', 'ElementName', 'Duration' and attribute value filters.")]
        public static AFNamedCollectionList<AFEventFrame> FindEventFramesByAttribute(AFEventFrame searchRoot, AFSearchMode searchMode, object startTime, object endTime, string nameFilter, string referencedElementNameFilter, AFDurationQuery[] durationQuery, AFAttributeValueQuery[] valueQuery, bool searchFullHierarchy, AFSortField sortField, AFSortOrder sortOrder, int startIndex, int maxCount)
        {
            if (maxCount <= 0)
            {
                throw new ArgumentOutOfRangeException("maxCount", maxCount, Properties.Resources.ERR_MUST_BE_GREATER_THAN_ZERO);
            }
            AFDatabase database = AFAttributeValueQuery.Validate(valueQuery);
            CheckNullOrDeleted("database", database);
            VerifyDatabaseParameter("searchRoot", database, searchRoot);

            AFTime startAFTime = AFTime.ResolveTime(startTime, database.QueryDate);
            AFTime endAFTime = AFTime.ResolveTime(endTime, database.QueryDate);
            if (startAFTime > endAFTime)
            {
                throw new ArgumentException(AFSupport.FormatString(Properties.Resources.ERR_INVALID_ENDTIME, endTime, startTime), "endTime");
            }
            return FindEventFramesByAttributeImpl(database, searchRoot, searchMode, startAFTime, endAFTime, nameFilter, referencedElementNameFilter, durationQuery, valueQuery, searchFullHierarchy, sortField, sortOrder, startIndex, maxCount);
        }

        /// <summary>
        /// Searches for event frames by attribute values relative to a start time.
        /// </summary>
        [System.ComponentModel.Browsable(false)]
        [Obsolete("This method has been replaced by the 'AFEventFrameSearch' class using the 'Root', 'Start', 'Name', 'ElementName', 'Duration' and attribute value filters.")]
        public static AFNamedCollectionList<AFEventFrame> FindEventFramesByAttribute(AFEventFrame searchRoot, object startTime, int startIndex, int maxCount, AFEventFrameSearchMode searchMode, string nameFilter, string referencedElementNameFilter, AFDurationQuery[] durationQuery, AFAttributeValueQuery[] valueQuery, bool searchFullHierarchy)
        {
            if (maxCount <= 0)
            {
                throw new ArgumentOutOfRangeException("maxCount", maxCount, Properties.Resources.ERR_MUST_BE_GREATER_THAN_ZERO);
            }
            AFDatabase database = AFAttributeValueQuery.Validate(valueQuery);
            CheckNullOrDeleted("database", database);
            VerifyDatabaseParameter("searchRoot", database, searchRoot);

            AFTime startAFTime, endAFTime;
            AFSortField sortField;
            AFSortOrder sortOrder;
            AFSearchMode afsearchMode;
            ResolveSearchMode(database.PISystem, startTime, searchMode, database.QueryDate, out startAFTime, out endAFTime, out sortField, out sortOrder, out afsearchMode);
            return FindEventFramesByAttributeImpl(database, searchRoot, afsearchMode, startAFTime, endAFTime, nameFilter, referencedElementNameFilter, durationQuery, valueQuery, searchFullHierarchy, sortField, sortOrder, startIndex, maxCount);
        }

        private static AFNamedCollectionList<AFEventFrame> FindEventFramesByAttributeImpl(AFDatabase database, AFEventFrame searchRoot, AFSearchMode searchMode, AFTime startTime, AFTime endTime, string nameFilter, string referencedElementNameFilter, AFDurationQuery[] durationQuery, AFAttributeValueQuery[] valueQuery, bool searchFullHierarchy, AFSortField sortField, AFSortOrder sortOrder, int startIndex, int maxCount)
        {
            List<AFAttributeValueQuery> clientEvaluatedQueries;
            dcEventFrameHeader[] headers;
            using (AFSerialProxy proxy = database.GetProxy())
            {
                headers = proxy.FindEventFramesByAttributeValue(database, searchRoot, searchMode, startTime.UtcTime, endTime.UtcTime, nameFilter, referencedElementNameFilter, searchFullHierarchy, durationQuery, valueQuery, startIndex, sortField, sortOrder, maxCount, out clientEvaluatedQueries);
            }

            AFObject collectionParent = searchRoot;
            if (searchRoot == null)
            {
                collectionParent = database;
            }

            AFNamedCollectionList<AFEventFrame> results = new AFNamedCollectionList<AFEventFrame>(AFIdentity.EventFrame, AFCollectionType.NoAutoCheckOutUserDefined, collectionParent, headers);
            IList<AFAttributeValueQuery> evaluatedQueries = clientEvaluatedQueries;
            AFEventFrameSearch.ClientRemoveInvalidEvaluatedResults(in database, in evaluatedQueries, ref results);
            return results;
        }


        #endregion Static Methods

        #region properties

        /// <summary>
        /// Sets or gets a value indicating whether or not the eventFrame persists even if it has no references.
        /// </summary>
        /// <value>
        /// <b>true</b> if the eventFrame is temporary; <b>false</b> otherwise.
        /// </value>
        public bool IsTemporary { get; protected set; }

        /// <summary>
        /// Gets whether the event frame is locked from modifications or unlocked.
        /// </summary>
        /// <value>
        /// <b>true</b> If the event frame is locked; <b>false</b> if the event frame is unlocked.
        /// </value>
        public bool IsLocked
        {
            [System.Diagnostics.DebuggerStepThrough]
            get
            {
                LoadHeader(true);
                return _isLocked;
            }
        }

        /// <summary>
        /// Gets whether the event frame has captured values for the attributes.
        /// </summary>
        /// <value>
        /// <b>false</b> If the event frame is not in progress.
        /// <b>true</b> if event frame is in progress or has captured values.
        /// </value>
        public bool AreValuesCaptured
        {
            [System.Diagnostics.DebuggerStepThrough]
            get
            {
                LoadHeader(true);
                return _areValuesCaptured;
            }
        }

        /// <summary>
        /// Gets a value indicating whether this event frame has child event frames.
        /// </summary>
        /// <value>
        /// <b>true</b> If the event frame has child event frames; <b>false</b> otherwise.
        /// </value>
        public bool HasChildEventFrames
        {
            [System.Diagnostics.DebuggerStepThrough]
            get
            {
                LoadHeader(true);
                return _hasChildEventFrames;
            }
        }

        /// <summary>
        /// Gets a value indicating whether this event frame has children.
        /// </summary>
        /// <value>
        /// <b>true</b> If the event frame has child elements; <b>false</b> otherwise.
        /// </value>
        public bool HasChildElements
        {
            get
            {
                LoadHeader(true);

                // If we're loaded and don't need to reload then we simply check if our reference collection
                // has any items.  This is because data could be loaded without the header and then
                // not be updated with header information (it is a special case after refresh, check in, etc.)
                if (IsLoaded && !NeedsToReload)
                {
                    // The header flag may be stale after a load without a header (after refresh or
                    // check-in), so the loaded reference array is used when it exists; an empty
                    // array means no children.
                    Load();
                    if (_elementReferences != null)
                    {
                        return _elementReferences.Length != 0;
                    }
                }

                return _hasChildElements;
            }
        }

        /// <summary>
        /// Gets or sets a value indicating whether the event frame is a root event frame.
        /// </summary>
        /// <remarks>
        /// A root event frame is an event frame that does not have a parent event frame.
        /// </remarks>
        /// <value>
        /// <b>true</b> if this event frame is a root event frame; <b>false</b> otherwise.
        /// </value>
        public bool IsRoot
        {
            [System.Diagnostics.DebuggerStepThrough]
            get { return GetIsRoot(false); }
            set
            {
                if (IsRoot != value)
                {
                    bool needRaiseEvents = InitEventItems();
                    try
                    {
                        // Only plain event frames may change IsRoot; cases are never root and
                        // transfers are always root, as GetIsRoot shows.
                        switch (Identity)
                        {
                            case AFIdentity.EventFrame:
                                break;
                            default:
                                throw new InvalidOperationException(
                                    AFSupport.FormatString(Properties.Resources.ERR_EVENTFRAME_SET_ISROOT_NOT_SUPPORTED, FriendlyName()));
                        }
                        AutoCheckOut();

                        _isRoot = value;

                        if (Database != null)
                        {
                            AFChangeAction activity = _isRoot ? AFChangeAction.SubObjectAdd : AFChangeAction.SubObjectRemove;
                            Database.AddSubObjectChangedEvent(activity, this.Identity, this.ID, Database.ID);
                            // Clearing IsRoot on a frame with no parent in either slot leaves it
                            // unreachable, so it is deleted; the delete checks permission and
                            // checks the frame out.
                            if (!_isRoot && GetParent(false) == null && GetParent2(false) == null)
                            {
                                // Removed from collection of root event frames and does not have a parent.
                                DeleteItem(true);
                            }
                        }
                    }
                    finally
                    {
                        RaiseEventItems(needRaiseEvents);
                    }
                }
            }
        }

        /// <summary>
        /// Gets the parent event frame.
        /// </summary>
        /// <remarks>
        /// Only the event frame will have a reference to its parent, the reverse reference is not supported.
        /// </remarks>
        /// <value>
        /// An <see cref="OSIsoft.AF.AFNamedCollection"/> containing the parent event frame or empty if no
        /// parent exists.
        /// </value>
        public AFEventFrame Parent
        {
            [System.Diagnostics.DebuggerStepThrough]
            get
            {
                // Case and transfer identities report no parent, and a root frame never reports
                // one even if a parent slot is filled.
                if (!CheckEventFrameChildrenSupported(false) || GetIsRoot(false))
                {
                    return null;
                }

                AFReferenceType refType = GetParentReferenceType(false);
                // A parent linked through a weak reference is not returned as the Parent, although
                // it still appears in Parents.
                if (refType != null && refType.Strength == AFReferenceStrength.Weak)
                {
                    // Weak ref objects cannot have parents
                    return null;
                }
                return GetParent(false);
            }
        }

        /// <summary>
        /// Gets the list of parent event frames.
        /// </summary>
        /// <remarks>
        /// Only the event frame will have a reference to its parent.  The reverse reference is
        /// not supported by this property.
        /// </remarks>
        /// <value>
        /// An <see cref="OSIsoft.AF.AFNamedCollectionList"/> containing zero or more event frames.
        /// </value>
        public AFNamedCollectionList<AFEventFrame> Parents
        {
            [System.Diagnostics.DebuggerStepThrough]
            get { return InternalGetParents(false); }
        }

        /// <summary>
        /// Gets or sets the element primarily referenced by this event frame.
        /// </summary>
        /// <value>
        /// The primary <see cref="OSIsoft.AF.Asset.AFElement"/> or null if none exists.
        /// </value>
        public AFElement PrimaryReferencedElement
        {
            get
            {
                if (!CheckReferencedElementsSupported(false))
                {
                    return null;
                }

                LoadHeader(true);

                // A deleted cached element is discarded and looked up again by ID, which returns
                // null if the element is gone.
                if (MyPrimaryReferencedElement != null && MyPrimaryReferencedElement.IsDeleted)
                {
                    MyPrimaryReferencedElement = null;
                }
                // The element is fetched through FindElement, which may contact the server, only
                // when the ID is set and nothing is cached.
                if (MyPrimaryReferencedElement == null && this.PrimaryReferencedElementID != Guid.Empty)
                {
                    MyPrimaryReferencedElement = AFElement.FindElement(this.PISystem, this.PrimaryReferencedElementID);
                }

                return MyPrimaryReferencedElement;
            }

            set
            {
                CheckReferencedElementsSupported(true);

                // The comparison calls the getter, which loads the header, so an unchanged value
                // returns before any check-out.
                if (PrimaryReferencedElement != value)
                {
                    bool needRaiseEvents = InitEventItems();
                    try
                    {
                        AutoCheckOut();
                        SetPrimaryReferencedElement(value);
                    }
                    finally
                    {
                        RaiseEventItems(needRaiseEvents);
                    }
                }
            }
        }

        private void SetPrimaryReferencedElement(AFElement value, bool inLoad = false)
        {
            PrimaryReferencedElementID = (value != null) ? value.ID : Guid.Empty;
            MyPrimaryReferencedElement = value;

            // Name patterns are re-expanded only outside of loading, since the name may depend on
            // the referenced element.
            if (!inLoad && this.InResolveNameMode)
            {
                this.ExpandAndValidateName(Template);
            }

            // Add to referenced elems collection, unless it is already there
            if (value != null && !ReferencedElements.Contains(value))
            {
                if (inLoad)
                {
                    ReferencedElements.AddItem(value, AFCollectionMode.InLoad, null);
                    AddElementReference(value, inLoad);
                }
                else
                {
                    ReferencedElements.Add(value);
                }
            }

        }

        /// <summary>
        /// Gets or Sets the analysis that created the event frame.
        /// </summary>
        /// <remarks>
        /// Usually, an event frame is only created by an analysis if the analysis' mode is Event.
        /// It is also possible that other types of analyses are used to create event frames.  If
        /// <see cref="OSIsoft.AF.EventFrame.AFEventFrames.Create(string, OSIsoft.AF.Asset.AFElementTemplate,
        /// OSIsoft.AF.Analysis.AFAnalysis, Type, DateTime, string, string, AFSeverity, OSIsoft.AF.Asset.AFReferenceType, bool, object, Guid)"/> or
        /// <see cref="OSIsoft.AF.EventFrame.AFEventFrames.CreateAsync(string, OSIsoft.AF.Asset.AFElementTemplate,
        /// OSIsoft.AF.Analysis.AFAnalysis, Type, DateTime, string, string, AFSeverity, OSIsoft.AF.Asset.AFReferenceType, bool, object, Guid)"/> is used
        /// to create an event frame, the AFAnalysis parameter is not validated so care must be taken when using
        /// this method to create event frames.
        /// </remarks>
        /// <value>
        /// An <see cref="OSIsoft.AF.Analysis.AFAnalysis"/> or null if no analysis created the event frame.
        /// </value>
        public AFAnalysis Analysis
        {
            [System.Diagnostics.DebuggerStepThrough]
            get { return GetAnalysis(false); }
            set
            {
                // The analysis can be set only once, only on a new frame, and never on a case; any
                // later attempt throws even if the value is the same.
                if (!IsNew || Identity == AFIdentity.Case || _analysisOrID != null)
                {
                    throw new InvalidOperationException(
                        AFSupport.FormatString(Properties.Resources.ERR_CANNOT_MODIFY_ANALYSIS_PROPERTY, FriendlyName()));
                }

                _analysisOrID = value;

                if (value != null)
                {
                    AFElement primaryElement = value.Target as AFElement;
                    if (primaryElement != null)
                    {
                        SetPrimaryReferencedElement(primaryElement);
                    }
                }

                // If the AnalysisID is set to anything.  Newly created event frame with AnalysisID can never be temporary.  Make them full power object
                if (IsTemporary)
                {
                    // IsTemporary must be cleared before AddCachedObject, because the temporary
                    // path in Initialize removes the frame from the cache.
                    IsTemporary = false;

                    Database?.AddModifiedCheckedOutObject(this);
                    AddCachedObject(this);

                    // Now that object is not temporary, the security is not readonly anymore. Reapply absolute security descriptor but avoid refresh.
                    // The object being newly created, should be safe.
                    this.Security.ClearSecurityInfo(false);
                }
            }
        }

        /// <summary>
        /// Gets an AFEventFrames collection containing the child event frames for this event frame.
        /// </summary>
        /// <value>
        /// An <see cref="OSIsoft.AF.EventFrame.AFEventFrames"/> object of the child event frames for this event
        /// frame.  An empty collection is returned for the event and case identities as they do not support child
        /// event frames.
        /// </value>
        public AFEventFrames EventFrames
        {
            get
            {
                // A double-checked lazy creation under the transactable lock, so two threads never
                // build two child collections. The collection is held through a weak reference
                // wrapper and rebuilt if it is collected.
                AFEventFrames childColl = AFWeakReferenceWrapper<AFEventFrames>.GetTarget(_eventFrames, false);
                if (childColl == null)
                {
                    lock (_transactable)
                    {
                        childColl = AFWeakReferenceWrapper<AFEventFrames>.GetTarget(_eventFrames, false);
                        if (childColl == null)
                        {
                            AFCollectionType flags = AFCollectionType.NoAutoCheckOut | AFCollectionType.SubCollection;
                            // Only plain event frames add child frames to the object manager's
                            // server collection; cases and transfers get an empty local
                            // collection.
                            if (CheckEventFrameChildrenSupported(false))
                            {
                                flags |= AFCollectionType.AutoAddObjectManagerServerCollection;
                            }
                            childColl = new AFEventFrames(flags, this);
                            if (_eventFrames == null)
                            {
                                _eventFrames = new AFWeakReferenceWrapper<AFEventFrames>(childColl);
                            }
                            else
                            {
                                _eventFrames.SetTarget(childColl);
                            }
                            // If the header says there are no children, the new collection is
                            // marked loaded so no server round trip happens for an empty list.
                            if (!_hasChildEventFrames)
                            {
                                childColl.IsLoaded = true;
                            }
                        }
                    }
                }
                return childColl;
            }
        }

        /// <summary>
        /// Gets or sets the severity level of this event frame.
        /// </summary>
        public AFSeverity Severity
        {
            get
            {
                LoadHeader(true);
                return _severity;
            }
            set
            {
                if (_severity != value)
                {
                    PISystem.CheckFeatureSupported(this.Database, PISystemFeatures.EventFrameAcknowledgement, true);

                    bool needRaiseEvents = InitEventItems();
                    try
                    {
                        AutoCheckOut();
                        _severity = value;
                    }
                    finally
                    {
                        RaiseEventItems(needRaiseEvents);
                    }
                }
            }
        }

        /// <summary>
        /// Gets or sets a value indicating if this event frame can be acknowledged.
        /// </summary>
        public bool CanBeAcknowledged
        {
            get
            {
                LoadHeader(true);
                return _canBeAcknowledged;
            }

            set
            {
                if (CanBeAcknowledged != value)
                {
                    PISystem.CheckFeatureSupported(this.Database, PISystemFeatures.EventFrameAcknowledgement, true);

                    bool needRaiseEvents = InitEventItems();
                    try
                    {
                        AutoCheckOut();
                        _canBeAcknowledged = value;
                    }
                    finally
                    {
                        RaiseEventItems(needRaiseEvents);
                    }
                }
            }
        }

        /// <summary>
        /// Gets a value indicating if this event frame has been acknowledged.
        /// </summary>
        public bool IsAcknowledged
        {
            get
            {
                LoadHeader(true);

                return !string.IsNullOrEmpty(_acknowledgedBy);
            }
        }

        /// <summary>
        /// Gets a value indicating the user that acknowledged the event frame.
        /// The members of the local administrators group and event frame creator can
        /// view this property.
        /// </summary>
        public string AcknowledgedBy
        {
            get
            {
                LoadHeader(true);
                return NonNullString(_acknowledgedBy);
            }
        }

        /// <summary>
        /// Gets a value indicating the date that the event frame was acknowledged.
        /// This date is based on the PI Server.
        /// </summary>
        public AFTime AcknowledgedDate
        {
            get
            {
                LoadHeader(true);
                return _acknowledgedDate;
            }
        }

        /// <summary>
        /// Retrieves the collection of those AFElements referenced by this event frame.
        /// </summary>
        /// <remarks>
        /// Elements can be added to this collection with the AFElements.Add expression
        /// (e.g., EventFrameObj.ReferencedElements.Add(SomeElement)).
        /// </remarks>
        /// <value>
        /// An <see cref="OSIsoft.AF.Asset.AFElements"/> object of all of the referenced elements.
        /// </value>
        /// <seealso cref="OSIsoft.AF.Asset.AFElements"/>
        public AFElements ReferencedElements
        {
            get
            {
                AFElements childColl = AFWeakReferenceWrapper<AFElements>.GetTarget(_elements, false);
                if (childColl == null)
                {
                    lock (_transactable)
                    {
                        childColl = AFWeakReferenceWrapper<AFElements>.GetTarget(_elements, false);
                        if (childColl == null)
                        {
                            AFCollectionType flags;
                            // Cases and transfers get a plain sub-collection with no server
                            // backing, so their referenced elements never load from the server.
                            if (CheckReferencedElementsSupported(false))
                            {
                                flags = AFCollectionType.ServerCollection | AFCollectionType.SubCollection | AFCollectionType.RefCollection | AFCollectionType.AutoAddObjectManager;
                            }
                            else
                            {
                                flags = AFCollectionType.SubCollection;
                            }
                            childColl = new AFElements(flags, this);
                            if (_elements == null)
                            {
                                _elements = new AFWeakReferenceWrapper<AFElements>(childColl);
                            }
                            else
                            {
                                _elements.SetTarget(childColl);
                            }
                            // No element references according to the header means the collection
                            // starts loaded and empty.
                            if (!_hasChildElements)
                            {
                                childColl.IsLoaded = true;
                            }
                        }
                    }
                }
                return childColl;
            }
        }

        /// <summary>
        /// Changes the reference type of a previously defined child event frame of this event frame.
        /// </summary>
        /// <param name="newRefType">
        /// An <see cref="OSIsoft.AF.Asset.AFReferenceType"/> object reference containing the new reference type
        /// to relate the event frames.
        /// </param>
        /// <param name="child">
        /// An <see cref="AFEventFrame"/> that references this event frame as its parent.
        /// </param>
        public void ChangeReferenceType(AFReferenceType newRefType, AFEventFrame child)
        {
            // ChangeReferenceType of the event frame
            CheckNullOrDeleted("newRefType", newRefType);
            CheckNullOrDeleted("child", child);

            VerifyDatabaseParameter("newRefType", Database, newRefType);
            VerifyDatabaseParameter("child", Database, child);

            newRefType.CheckReferenceType(child.Name, "newRefType", this.Identity, this, child.Template, true);

            bool needRaiseEvents = InitEventItems();
            try
            {
                child.AutoCheckOut();
                child.ChangeParent(this, newRefType);
            }
            finally
            {
                RaiseEventItems(needRaiseEvents);
            }
        }

        /// <summary>
        /// Deletes the event frame.
        /// </summary>
        public void Delete()
        {
            LoadHeader(false);
            if (IsDeleted)
            {
                return;
            }

            bool needRaiseEvents = InitEventItems();
            try
            {
                DeleteItem(true);
            }
            finally
            {
                RaiseEventItems(needRaiseEvents);
            }
        }

        /// <summary>
        /// Locks this event frame from modification and deletion.
        /// </summary>
        public void Lock()
        {
            if (!IsLocked)
            {
                bool needRaiseEvents = InitEventItems();
                try
                {
                    // Temporary frames lock without permission check or check-out.
                    if (!IsTemporary)
                    {
                        CheckLockEventFramePermission();
                        AutoCheckOut();
                    }

                    _isLocked = true;

                    // Cached permissions are cleared because lock state changes what may be edited
                    // or annotated.
                    ClearCachedPermissions(true);
                }
                finally
                {
                    RaiseEventItems(needRaiseEvents);
                }
            }
        }

        /// <summary>
        /// Unlocks this event frame allowing for modification or deletion of this element.
        /// </summary>
        public void Unlock()
        {
            if (IsLocked)
            {
                bool needRaiseEvents = InitEventItems();
                try
                {
                    // A new or temporary frame unlocks locally only; otherwise the unlock is a
                    // direct server call on the primary, not a checked-in change.
                    if (!IsNew && !IsTemporary)
                    {
                        CheckLockEventFramePermission();

                        // Force the server connection to the primary to prevent locking while someone else is
                        // in the mist of creating a transfer.
                        this.PISystem.SwitchToPrimary();
                        using (AFSerialProxy proxy = this.PISystem.GetProxy())
                        {
                            proxy.Unlock(this);
                        }
                    }

                    _isLocked = false;
                    ClearCachedPermissions(true);
                    // This is how clients know event frame has been unlocked.
                    AddChangedEvent(AFChangeAction.Refresh);
                }
                finally
                {
                    RaiseEventItems(needRaiseEvents);
                }
            }
        }

        /// <summary>
        /// Acknowledges this event frame.
        /// </summary>
        public void Acknowledge(string acknowledgedBy = "", AFTime? acknowledgeDate = null)
        {
            if (!IsAcknowledged)
            {
                CheckCanBeAcknowledged();
                bool needRaiseEvents = InitEventItems();
                try
                {
                    if (this.PISystem == null)
                    {
                        throw new InvalidOperationException(Properties.Resources.ERR_AFSYSTEM_NOT_DEFINED);
                    }

                    // Only a new frame may take a caller-given user and date; for a frame on the
                    // server either one throws, and the server sets both.
                    if (IsNew)
                    {
                        _acknowledgedBy = String.IsNullOrEmpty(acknowledgedBy) ? this.PISystem.CurrentUserName : acknowledgedBy;
                        _acknowledgedDate = acknowledgeDate.HasValue ? acknowledgeDate.Value : AFTime.Now;
                    }
                    else
                    {
                        if (!String.IsNullOrEmpty(acknowledgedBy))
                        {
                            throw new InvalidOperationException(
                                AFSupport.FormatString(Properties.Resources.ERR_CANNOT_SET_PROPERTY_NOT_NEW, XML_ACKNOWLEDGEDBY_COL, FriendlyName()));
                        }

                        if (acknowledgeDate.HasValue)
                        {
                            throw new InvalidOperationException(
                                AFSupport.FormatString(Properties.Resources.ERR_CANNOT_SET_PROPERTY_NOT_NEW, XML_ACKNOWLEDGEDDATE_COL, FriendlyName()));
                        }

                        AFTime afdate;
                        string user = string.Empty;
                        // The primary server is used so the acknowledgement is recorded where
                        // edits are made.
                        using (AFSerialProxy proxy = GetPrimaryProxyForEditOperation("Acknowledge"))
                        {
                            proxy.SetAcknowledgement(this, out user, out afdate);
                        }

                        _acknowledgedBy = user;
                        _acknowledgedDate = afdate;
                    }

                    AddChangedEvent();
                }
                finally
                {
                    RaiseEventItems(needRaiseEvents);
                }
            }
        }

        /// <summary>
        /// Indicates to AF that the attribute values should be captured for this
        /// event frame.
        /// </summary>
        /// <remarks>
        /// This method uses <see cref="OSIsoft.AF.Asset.AFAttribute.GetValue(OSIsoft.AF.Time.AFTime, out OSIsoft.AF.Time.AFTime,
        /// OSIsoft.AF.Asset.AFRetrievalMode)"/>
        /// and replaces the calculated value with the raw value for all child attributes (To prevent
        /// interpolated values being returned.).  If the attribute
        /// is configured for forced physical storage the event end time is ignored (<see cref="OSIsoft.AF.Asset.AFAttribute.IsForcedPhysicalStorage"/>).
        /// If a child AFAttribute returns null for the GetValue, a corresponding null value is internally
        /// stored to represent no value available.
        /// </remarks>
        public void CaptureValues()
        {
            CaptureValues(AFDataProvider.Query);
        }

        /// <summary>
        /// Capture values for this event frame.
        /// </summary>
        /// <param name="dataProvider">
        /// The data provider to use for retrieving the unfiltered data.
        /// </param>
        /// <seealso cref="AFEventFrame.CaptureValues"/>
        public void CaptureValues(IAFDataProvider dataProvider)
        {
            CaptureValues(new AFCachedDataProvider(dataProvider));
        }

        private void CaptureValues(AFDataProvider dataProvider)
        {
            if (this.PISystem != null)
            {
                this.PISystem.CheckFeatureSupported(PISystemFeatures.EFAttributeValueCapture, true);
            }

            // Capturing needs a finished frame; an end time of MaxValue throws.
            if (EndTime == AFTime.MaxValue)
            {
                throw new InvalidOperationException(
                    AFSupport.FormatString(Properties.Resources.ERR_EVENTFRAME_ENDTIME_NOT_SET, FriendlyName()));
            }
            bool needRaiseEvents = InitEventItems();
            try
            {
                if (!IsTemporary)
                {
                    AutoCheckOut();
                }
                AFAttributeList attrList;
                attrList = new AFAttributeList();
                AddChildAttributes(attrList, this.Attributes);
                // The flag stays false while values are written, so it is true only after every
                // value has been stored.
                _areValuesCaptured = false;
                foreach (AFValue value in attrList.GetValue(dataProvider))
                {
                    // Values without an attribute are skipped.
                    if (value.Attribute != null)
                    {
                        value.Attribute.UpdateInternalAFValue(value, true);
                    }
                }
                _areValuesCaptured = true;
            }
            finally
            {
                RaiseEventItems(needRaiseEvents);
            }
        }

        private void AddChildAttributes(AFAttributeList attrList, AFAttributes attributes)
        {
            foreach (AFAttribute attr in attributes)
            {
                // Attributes whose data reference already keeps its value internally are not
                // queried, but their children are still walked.
                if (attr.DataReferencePlugIn == null || !attr.DataReferencePlugIn.UsesInternalAFValue)
                {
                    attrList.Add(attr);
                }
                if (attr.HasChildren)
                {
                    AddChildAttributes(attrList, attr.Attributes);
                }
            }
        }

        /// <summary>
        /// Gets parents of this event frame, matching onto a reference type.
        /// </summary>
        /// <param name="refType">
        /// The <see cref="OSIsoft.AF.Asset.AFReferenceType"/> to match against parents.
        /// </param> 
        /// <returns>
        ///  an <see cref="AFNamedCollectionList"/> of all the parents.
        /// </returns>
        /// <seealso cref="OSIsoft.AF.Asset.AFReferenceType"/> 
        /// <example>
        /// <para><b>Finding parent event frames of specficied reference type:</b><br/>
        /// <code language="cs" source="..\Samples\EventFrames.cs" region="GetParentsMatchingReferenceType" />
        /// </para>
        /// </example>
        public AFNamedCollectionList<AFEventFrame> GetParents(AFReferenceType refType)
        {
            CheckNullOrDeleted("refType", refType);
            VerifyDatabaseParameter("refType", Database, refType);

            AFNamedCollectionList<AFEventFrame> parents =
                new AFNamedCollectionList<AFEventFrame>(AFIdentity.EventFrame, this);

            if (refType.Equals(GetParentReferenceType(false)))
            {
                AFEventFrame parent = GetParent(false);
                if (parent != null)
                {
                    parents.AddItem(parent, AFCollectionMode.InLoad);
                }
            }

            if (refType.Equals(GetParent2ReferenceType(false)))
            {
                AFEventFrame parent2 = GetParent2(false);
                if (parent2 != null)
                {
                    parents.AddItem(parent2, AFCollectionMode.InLoad);
                }
            }

            return parents;
        }

        /// <summary>
        /// Gets parents of this event frame, matching onto a category.
        /// </summary>
        /// <param name="refCategory">
        /// The <see cref="OSIsoft.AF.AFCategory"/> to match against parents.
        /// </param> 
        /// <returns>
        ///  an <see cref="AFNamedCollectionList"/> of all the parents.
        /// </returns>
        /// <seealso cref="OSIsoft.AF.AFCategory"/> 
        public AFNamedCollectionList<AFEventFrame> GetParents(AFCategory refCategory)
        {
            CheckNullOrDeleted("refCategory", refCategory);
            VerifyDatabaseParameter("refCategory", Database, refCategory);

            AFNamedCollectionList<AFEventFrame> parents =
                new AFNamedCollectionList<AFEventFrame>(AFIdentity.EventFrame, this);

            AFEventFrame parent = GetParent(false);
            if (parent != null)
            {
                if (parent.Categories.Contains(refCategory))
                {
                    parents.AddItem(parent, AFCollectionMode.InLoad);
                }
            }

            parent = GetParent2(false);
            if (parent != null)
            {
                if (parent.Categories.Contains(refCategory))
                {
                    parents.AddItem(parent, AFCollectionMode.InLoad);
                }
            }

            return parents;
        }

        /// <summary>
        /// Retrieves all of the reference types used by the child event frames.
        /// </summary>
        public AFNamedCollectionList<AFReferenceType> GetReferenceTypes()
        {
            AFNamedCollectionList<AFReferenceType> refTypes =
                new AFNamedCollectionList<AFReferenceType>(AFIdentity.ReferenceType, this);

            foreach (AFEventFrame ef in EventFrames)
            {
                if (ef.ParentID == ID)
                {
                    AFReferenceType parentType = ef.GetParentReferenceType(false);
                    if (parentType != null && !refTypes.Contains(parentType.ID))
                    {
                        refTypes.Add(parentType);
                    }
                }

                if (ef.Parent2ID == ID)
                {
                    AFReferenceType parentType = ef.GetParent2ReferenceType(false);
                    if (parentType != null && !refTypes.Contains(parentType.ID))
                    {
                        refTypes.Add(parentType);
                    }
                }
            }
            return refTypes;
        }

        /// <summary>
        /// Retrieves all of the reference types used by a specific child event frame.
        /// </summary>
        /// <param name="relatedEventFrame">The child event frame</param>
        /// <returns>A collection of event frame types</returns>
        public AFNamedCollectionList<AFReferenceType> GetReferenceTypes(AFEventFrame relatedEventFrame)
        {
            CheckNullOrDeleted("relatedEventFrame", relatedEventFrame);
            VerifyDatabaseParameter("relatedEventFrame", Database, relatedEventFrame);

            AFNamedCollectionList<AFReferenceType> refTypes =
                new AFNamedCollectionList<AFReferenceType>(AFIdentity.ReferenceType, this);

            foreach (AFEventFrame ef in EventFrames)
            {
                if (relatedEventFrame.Equals(ef))
                {
                    if (ef.ParentID == ID)
                    {
                        AFReferenceType parentType = ef.GetParentReferenceType(false);
                        if (parentType != null && !refTypes.Contains(parentType.ID))
                        {
                            refTypes.Add(parentType);
                        }
                    }

                    if (ef.Parent2ID == ID)
                    {
                        AFReferenceType parentType = ef.GetParent2ReferenceType(false);
                        if (parentType != null && !refTypes.Contains(parentType.ID))
                        {
                            refTypes.Add(parentType);
                        }
                    }
                }
            }
            return refTypes;
        }

        /// <summary>
        /// Calculates the paths to an event frame from all its roots, which are other event frames that have no parents.  Also contains the path
        /// to its primary database.
        /// </summary>
        /// <param name="relativePath">A relative path used to qualify the search using the paths generated.</param>
        /// <returns>An array containing the paths to this event frame.</returns>
        public string[] GetPaths(string relativePath = null)
        {
            IList<string> paths;

            if (!GetPathsInternal(relativePath, new AFEventFrame[] { this }).TryGetValue(this.ID, out paths))
            {
                paths = new List<string>();
            }
            return paths.ToArray();
        }

        /// <summary>
        /// Gets values for the specified attributes based on event frame name or ID.
        /// </summary>
        /// <param name="system">The <see cref="OSIsoft.AF.PISystem">AF PI system</see> to connect to.</param>
        /// <param name="objectIds">An list containing AFEventFrameValueQueryID objects that contain the IDs of the event frames.
        /// and your queries.</param>
        /// <param name="queryDate">
        /// An object that represents the query date for the returned element.  The value specified will be resolved using
        /// <see cref="OSIsoft.AF.Time.AFTime.ResolveQueryDate"/> which recognizes objects of type
        /// <see cref="OSIsoft.AF.Time.AFTime"/>, DateTime, Int32, or String.  If this parameter is omitted or
        /// specified as null, the PI Server UTC time will be used.
        /// </param>
        /// <param name="useSandbox">Set to true to use the current user sandbox.  The current user is based
        /// on the <b>userIdentity</b> parameter or the current user if <b>userIdentity</b> is omitted.</param>
        /// <param name="userIdentity">Set to the specific user in order to use the sandbox for the specified
        /// user. Providing this parameter does not allow impersonation, only changes the sandbox being used
        /// based on the user specified.</param>
        public static IList<AFValue> GetAttributeValues(PISystem system, IList<AFAttributeValueQueryID> objectIds, object queryDate = null, bool useSandbox = false, System.Security.Principal.WindowsIdentity userIdentity = null)
        {
            return GetAttributeValuesInternal<AFEventFrame>(system, objectIds, queryDate, useSandbox, userIdentity);
        }
        #endregion properties

        #region Internal methods

        private void AddChangedEvent()
        {
            //Adds only a change event. The Database can check whether subobjects are involved or not.
            AddChangedEvent(AFChangeAction.Change);
        }

        internal virtual Guid ParentID
        {
            [System.Diagnostics.DebuggerStepThrough]
            get { return _parents.Parent1Id; }
        }

        private Guid Parent2ID
        {
            get { return _parents.Parent2Id; }
        }

        private Guid ParentReferenceTypeID
        {
            get { return _parents.Parent1RefTypeId; }
        }

        private Guid Parent2ReferenceTypeID
        {
            get { return _parents.Parent2RefTypeId; }
        }

        private Guid PrimaryReferencedElementID { get; set; }

        private AFElement MyPrimaryReferencedElement { get; set; }

        internal Guid AnalysisID
        {
            get
            {
                object analysisOrID = _analysisOrID;
                // _analysisOrID holds either the loaded AFAnalysis or only its Guid until the
                // analysis is resolved; both forms give the same ID here.
                if (analysisOrID is Guid id)
                {
                    return id;
                }
                return (analysisOrID as AFAnalysis)?.ID ?? Guid.Empty;
            }
            set
            {
                // An empty Guid clears the field to null rather than storing Guid.Empty, so the
                // Guid form always names a real ID.
                if (value == Guid.Empty)
                {
                    _analysisOrID = null;
                    return;
                }
                // The Guid is stored only when the ID differs, so an already resolved AFAnalysis
                // with the same ID is not replaced by its bare ID.
                if (AnalysisID != value)
                {
                    _analysisOrID = value;
                }
            }
        }

        internal AFAnalysis GetAnalysis(bool inLoad)
        {
            if (!inLoad)
            {
                LoadHeader(true);
            }

            AFAnalysis analysis = _analysisOrID as AFAnalysis;
            // A deleted analysis is replaced by its ID so the lookup below can find a current
            // version; with inLoad true the deleted object is returned as is.
            if (!inLoad && analysis != null && analysis.IsDeleted)
            {
                _analysisOrID = analysis.ID;
                analysis = null;
            }

            if (analysis == null && _analysisOrID is Guid analysisID && analysisID != Guid.Empty)
            {
                analysis = AFAnalysis.FindAnalysis(this.PISystem, analysisID, AFVersion.GetQueryDate(this));
                // A found analysis is cached. After a failed lookup the ID is kept, so later calls
                // search again.
                if (analysis != null)
                    _analysisOrID = analysis;
            }
            return analysis;
        }

        internal void CheckMaxParents(AFEventFrame newParent)
        {
            if (newParent == null)
            {
                return;
            }

            if (!_parents.CanAddParent(newParent.ID))
            {
                throw new InvalidOperationException(
                    AFSupport.FormatString(Properties.Resources.ERR_MAX_EVENTFRAME_PARENTS, FriendlyName(), newParent.FriendlyName()));
            }
        }

        internal bool GetIsRoot(bool inLoad)
        {
            // Cases are never root and transfers are always root, whatever the stored flag says,
            // and in those cases the header is not loaded.
            switch (Identity)
            {
                case AFIdentity.Case:
                    return false;

                case AFIdentity.Transfer:
                    return true;
            }

            if (!inLoad)
            {
                LoadHeader(false);
            }
            return _isRoot;
        }

        internal override void SetParentCollection(IdcBaseElementHeader header, AFCollection parentCollection)
        {
            var efheader = header as dcEventFrameHeader;
            if (parentCollection != null &&
                efheader != null &&
                parentCollection.ParentObject != null &&
                parentCollection.ParentObject.ID == efheader.ParentID)
            {
                MyParentCollection = parentCollection;
            }
        }

        internal void RemoveParent(Guid removeParentID)
        {
            // Removing parent 1 keeps parent 2 only when parent 2 is a different frame and its
            // reference type is strong, or this frame is a root. In every other case both slots
            // are cleared. Parent 2 is then moved up into slot 1 by RemoveParent1.
            if (removeParentID == this.ParentID)
            {
                EventFrameParents newParents = EventFrameParents.None;
                if (_parents.HasParent2 && removeParentID != Parent2ID)
                {
                    AFReferenceType refType = GetParent2ReferenceType(true);
                    // A null reference type for parent 2 leaves newParents empty, so both parents
                    // are dropped.
                    if (refType != null)
                    {
                        if (refType.Strength != AFReferenceStrength.Weak || _isRoot)
                        {
                            newParents = _parents.RemoveParent1();
                        }
                    }
                }
                _parents = newParents;
            }

            // This check runs after the block above, which may already have changed Parent2ID.
            // When both slots held the same ID, parent 2 is also removed here.
            if (removeParentID == this.Parent2ID)
            {
                _parents = _parents.RemoveParent2();
            }

            // The cached parent collection no longer matches the parent slots, so it is cleared
            // after any removal attempt.
            MyParentCollection = null;
        }

        internal void SetParent(AFEventFrame newParent, AFReferenceType newParentRefType)
        {
            if (newParent == null)
            {
                return;
            }

            bool isParent2Strong = false;
            // A strong new parent pushes out a weak parent 1. If slot 2 is empty and parent 1 is a
            // different frame, slot 2 is cleared; otherwise parent 1 is removed and parent 2, if
            // any, moves into slot 1.
            if (newParentRefType != null && newParentRefType.Strength != AFReferenceStrength.Weak && ParentID != Guid.Empty)
            {
                AFReferenceType refType = GetParentReferenceType(true);

                if (refType != null && refType.Strength == AFReferenceStrength.Weak)
                {
                    // Parent1 is weak, and new parent is strong, need to remove parent1
                    isParent2Strong = true;
                    if (Parent2ID == Guid.Empty && ParentID != newParent.ID)
                    {
                        _parents = _parents.RemoveParent2();
                    }
                    else
                    {
                        _parents = _parents.RemoveParent1();
                    }
                }
            }

            // Setting a parent that already holds a slot does nothing here; only ChangeParent
            // alters an existing slot's reference type.
            if (ParentID != newParent.ID && Parent2ID != newParent.ID)
            {
                // This is not a reset operation
                AFDeferredObjectWithLoad<AFReferenceType> deferredRefType = Database?.DeferredReferenceTypeLookup[newParentRefType] ?? AFDatabase.DynamicReferenceTypeLookup[newParentRefType];
                // The new parent goes into slot 1 when that slot is empty or a weak parent 1 was
                // just removed; otherwise it replaces slot 2. At most two parents are ever held.
                if (!_parents.HasParent1 || isParent2Strong)
                {
                    _parents = _parents.InsertParent1(newParent, deferredRefType);
                    // Security is copied only for a new frame with a strong parent and no security
                    // descriptor of its own, so explicitly set security and checked-in frames are
                    // never overwritten.
                    if (newParentRefType.Strength == AFReferenceStrength.Strong &&
                        this.IsNew &&
                        string.IsNullOrEmpty(this.AFSecurity.SecurityDesciptorString))
                    {
                        // A new strong child without its own security takes on the security of its parent.
                        this.AFSecurity.CopySecurity(newParent.AFSecurity);
                    }
                }
                else
                {
                    _parents = _parents.ReplaceParent2(newParent, newParent.ID, deferredRefType);
                }
                MyParentCollection = null;
            }
        }

        internal void ChangeParent(AFEventFrame parent, AFReferenceType newParentRefType)
        {
            if (parent == null)
            {
                return;
            }

            var deferrRefType = Database?.DeferredReferenceTypeLookup[newParentRefType] ?? AFDatabase.DynamicReferenceTypeLookup[newParentRefType];
            // Making the existing parent 1 weak goes through PromoteParent2 rather than an
            // in-place replacement; a strong type simply replaces slot 1.
            if (ParentID == parent.ID)
            {
                if (newParentRefType.Strength == AFReferenceStrength.Weak)
                {
                    _parents = _parents.PromoteParent2(parent, deferrRefType);
                }
                else
                {
                    _parents = _parents.ReplaceParent1(parent, parent.ID, deferrRefType);
                }
            }
            else if (Parent2ID == parent.ID)
            {
                _parents = _parents.ReplaceParent2(parent, parent.ID, deferrRefType);
            }
        }

        internal AFEventFrame GetParent(bool inLoad)
        {
            if (!inLoad)
            {
                LoadHeader(false);
            }
            return _parents.GetParent1(Database);
        }

        private AFEventFrame GetParent2(bool inLoad)
        {
            if (!inLoad)
            {
                LoadHeader(false);
            }
            return _parents.GetParent2(Database);
        }

        internal AFReferenceType GetParentReferenceType(bool inLoad)
        {
            if (!inLoad)
            {
                LoadHeader(false);
            }
            return _parents.GetParent1RefType(Database, inLoad);
        }

        private AFReferenceType GetParent2ReferenceType(bool inLoad)
        {
            if (!inLoad)
            {
                LoadHeader(false);
            }
            return _parents.GetParent2RefType(Database, inLoad);
        }

        private AFNamedCollectionList<AFEventFrame> InternalGetParents(bool inLoad)
        {
            // Only the event frame identity supports child frames, so cases and transfers return
            // null rather than an empty list; callers must handle null.
            if (!CheckEventFrameChildrenSupported(false))
            {
                return null;
            }

            AFNamedCollectionList<AFEventFrame> parents =
                new AFNamedCollectionList<AFEventFrame>(AFIdentity.EventFrame, this);

            AFEventFrame parent = GetParent(inLoad);
            if (parent != null)
            {
                parents.AddItem(parent, AFCollectionMode.InLoad);
            }

            // Parent 2 is always read without loading the header; a header load needed by inLoad
            // false has already happened in GetParent above.
            parent = GetParent2(inLoad: true);
            if (parent != null)
            {
                parents.AddItem(parent, AFCollectionMode.InLoad);
            }

            return parents;
        }

        private static void UpdateParents(AFNamedCollectionList<AFEventFrame> origParents, AFNamedCollectionList<AFEventFrame> currentParents)
        {
            //Remove parents that Id's are the same
            if (origParents != null && currentParents != null)
            {
                // Parents present both before and after are dropped, so only added or removed
                // parents have their child list reset.
                List<Guid> ids = new List<Guid>();
                foreach (AFEventFrame origParent in origParents)
                {
                    if (currentParents.Contains(origParent))
                    {
                        ids.Add(origParent.ID);
                    }
                }
                foreach (Guid id in ids)
                {
                    origParents.Remove(id);
                    currentParents.Remove(id);
                }
            }

            //Reset last update of event frame collections for the remaining parents
            if (origParents != null && origParents.Count > 0)
            {
                foreach (AFEventFrame parent in origParents)
                {
                    parent?.EventFrames.ResetLastCollUpdate();
                }
            }

            if (currentParents != null && currentParents.Count > 0)
            {
                foreach (AFEventFrame parent in currentParents)
                {
                    parent?.EventFrames.ResetLastCollUpdate();
                }
            }
        }

        /// <summary>
        /// Locked or temporary frames cannot be annotated.
        /// </summary>
        internal override bool CanAnnotate => _isLocked == false && IsTemporary == false;

        internal static void ImportDeferLocking(AFImportInfo importInfo, AFEventFrame ef, IDictionary nodeValues)
        {
            // Locking on XML import is deferred to the end, since a locked frame would refuse the
            // later changes of the same import.
            if (importInfo != null && importInfo.UseXML &&
                !ef.IsLocked)
            {
                string importValue = nodeValues[XML_ISLOCKED_COL] as string;
                if (importValue != null)
                {
                    bool value = importInfo.ReadBoolean(importValue);
                    if (value)
                    {
                        // Defer locking an event frame.
                        AFDeferredChange deferredChange =
                            new AFDeferredChange(new object[] { ef, XML_ISLOCKED_COL, value }, importInfo.ReaderCurrentLineNumber, importInfo.ReaderCurrentPosition);
                        importInfo.AddFinalDeferredChange(deferredChange);
                    }
                }
            }
        }

        /// <summary>
        /// Resolves search mode into correct parameters for search operation
        /// </summary>
        internal static void ResolveSearchMode(PISystem system, object startTime, AFEventFrameSearchMode searchMode,
            AFTime queryDate, out AFTime startAFTime, out AFTime endAFTime, out AFSortField sortField, out AFSortOrder sortOrder, out AFSearchMode afsearchMode)
        {
            switch (searchMode)
            {
                case AFEventFrameSearchMode.BackwardFromStartTime:
                    startAFTime = AFTime.MinValue;
                    endAFTime = AFTime.ResolveTime(startTime, queryDate);
                    sortField = AFSortField.StartTime;
                    sortOrder = AFSortOrder.Descending;
                    afsearchMode = AFSearchMode.StartInclusive;
                    break;
                case AFEventFrameSearchMode.ForwardFromStartTime:
                    startAFTime = AFTime.ResolveTime(startTime, queryDate);
                    endAFTime = AFTime.MaxValue;
                    sortField = AFSortField.StartTime;
                    sortOrder = AFSortOrder.Ascending;
                    afsearchMode = AFSearchMode.StartInclusive;
                    break;
                case AFEventFrameSearchMode.BackwardFromEndTime:
                    CheckEndTimeSearchSupported(system);
                    startAFTime = AFTime.MinValue;
                    endAFTime = AFTime.ResolveTime(startTime, queryDate);
                    sortField = AFSortField.EndTime;
                    sortOrder = AFSortOrder.Descending;
                    afsearchMode = AFSearchMode.EndInclusive;
                    break;
                case AFEventFrameSearchMode.ForwardFromEndTime:
                    CheckEndTimeSearchSupported(system);
                    startAFTime = AFTime.ResolveTime(startTime, queryDate);
                    endAFTime = AFTime.MaxValue;
                    sortField = AFSortField.EndTime;
                    sortOrder = AFSortOrder.Ascending;
                    afsearchMode = AFSearchMode.EndInclusive;
                    break;
                case AFEventFrameSearchMode.BackwardInProgress:
                    CheckInProgressSearchSupported(system);
                    startAFTime = AFTime.MinValue;
                    endAFTime = AFTime.ResolveTime(startTime, queryDate);
                    sortField = AFSortField.StartTime;
                    sortOrder = AFSortOrder.Descending;
                    afsearchMode = AFSearchMode.InProgress;
                    break;
                case AFEventFrameSearchMode.ForwardInProgress:
                    CheckInProgressSearchSupported(system);
                    startAFTime = AFTime.ResolveTime(startTime, queryDate);
                    endAFTime = AFTime.MaxValue;
                    sortField = AFSortField.StartTime;
                    sortOrder = AFSortOrder.Ascending;
                    afsearchMode = AFSearchMode.InProgress;
                    break;
                default:
                    startAFTime = AFTime.MinValue;
                    endAFTime = AFTime.ResolveTime(startTime, queryDate);
                    sortField = AFSortField.StartTime;
                    sortOrder = AFSortOrder.Descending;
                    afsearchMode = AFSearchMode.StartInclusive;
                    break;
            }
        }

        private enum RelativePathMatch
        {
            None = 0,
            NoMatch,
            System,
            Database
        }

        private static RelativePathMatch AdjustRelativePath(ref string relativePath, out PISystem system, out AFDatabase database)
        {
            system = null;
            database = null;
            relativePath = AFSupport.TrimString(relativePath);

            // A trailing backslash is removed before matching, so a path ending in a delimiter
            // matches the same as one without it.
            if (!string.IsNullOrEmpty(relativePath) && relativePath.EndsWith("\\", StringComparison.OrdinalIgnoreCase))
            {
                // workaround for non-AF object paths, no object command delimiter now. ex. EventFrames[Name], Attributes[Attrs[SubAttribute]]
                relativePath = relativePath.TrimEnd(new char[] { '\\' });
            }
            if (string.IsNullOrEmpty(relativePath))
            {
                return RelativePathMatch.None;
            }

            // Only absolute paths starting with two backslashes select a system; any other
            // non-empty path gives no paths at all.
            if (!relativePath.StartsWith(@"\\", StringComparison.OrdinalIgnoreCase))
            {
                return RelativePathMatch.NoMatch;
            }

            // The path is split on backslashes, so the first two parts are empty and the system
            // name is part 2. For an input like \\Sys\Db\X, the text after the database name and
            // its backslash is kept, giving X.
            string[] parts = relativePath.Split('\\');
            if (parts.Length < 3)
            {
                return RelativePathMatch.NoMatch;
            }

            system = new PISystems()[parts[2]];
            if (system == null)
            {
                return RelativePathMatch.NoMatch;
            }

            // Index starts at zero
            int startIndex = parts[2].Length + 2;
            if (parts.Length < 4)
            {
                relativePath = relativePath.Substring(startIndex);
                return RelativePathMatch.System;
            }

            database = system.Databases[parts[3]];
            if (database == null)
            {
                return RelativePathMatch.NoMatch;
            }

            startIndex = startIndex + parts[3].Length + 1;
            // The extra step skips the backslash after the database name when more parts follow.
            if (parts.Length > 4)
            {
                startIndex++;
            }
            relativePath = relativePath.Substring(startIndex);
            return RelativePathMatch.Database;
        }

        private static IDictionary<Guid, IList<string>> GetPathsInternal(string relativePath, IList<AFEventFrame> children, bool returnSinglePath = false)
        {
            IDictionary<Guid, IList<string>> result = new Dictionary<Guid, IList<string>>();
            // An empty input list returns an empty map without parsing the path.
            if (children.Count == 0)
            {
                return result;
            }

            PISystem system;
            AFDatabase database;
            RelativePathMatch match = AdjustRelativePath(ref relativePath, out system, out database);
            if (match == RelativePathMatch.NoMatch)
            {
                return result;
            }

            if (match == RelativePathMatch.None)
            {
                foreach (AFEventFrame child in children)
                {
                    if (child != null && child.PISystem != null)
                    {
                        // With a single path requested and no relative path, the frame's own path
                        // is used and the parents are not walked.
                        if (returnSinglePath && string.IsNullOrEmpty(relativePath))
                        {
                            result[child.ID] = new string[] { child.GetPath() };
                        }
                        else
                        {
                            result[child.ID] = child.GetPathsInClient(match, relativePath);
                        }
                    }
                }
            }
            else
            {
                foreach (AFEventFrame child in children)
                {
                    if (child != null && system.Equals(child.PISystem))
                    {
                        // With a database-qualified relative path, frames from other databases are
                        // left out.
                        if (database == null || database.Equals((AFObject)child.Database))
                        {
                            IList<string> paths = child.GetPathsInClient(match, relativePath);
                            if (paths != null && paths.Count > 0)
                            {
                                result[child.ID] = paths;
                            }
                        }
                    }
                }
            }
            return result;
        }

        private IList<string> GetPathsInClient(RelativePathMatch matchRelativePath, string relativePath)
        {
            Dictionary<Guid, AFEventFrame> alreadySeen = new Dictionary<Guid, AFEventFrame>();
            alreadySeen.Add(ID, this);
            IList<string> paths = GetPathsInClient(matchRelativePath, alreadySeen);
            if (matchRelativePath == RelativePathMatch.None || string.IsNullOrEmpty(relativePath))
            {
                return paths.ToArray();
            }

            // Strip the relative path prefix from the matching paths
            relativePath += "\\";
            int prefixLength = relativePath.Length;
            List<string> relativePaths = new List<string>();
            foreach (string path in paths)
            {
                if (path.StartsWith(relativePath, StringComparison.OrdinalIgnoreCase))
                {
                    relativePaths.Add(path.Substring(prefixLength));
                }
            }
            return relativePaths;
        }

        private IList<string> GetPathsInClient(RelativePathMatch matchRelativePath, Dictionary<Guid, AFEventFrame> alreadySeen)
        {
            List<string> paths = new List<string>();
            // A root frame gets one path through its database; parent frames add more paths below.
            if (IsRoot)
            {
                switch (matchRelativePath)
                {
                    case RelativePathMatch.System:
                        paths.Add(Database.GetPath(AFEncodeType.ShortName, this.PISystem) + "\\EventFrames[" + Name + "]");
                        break;
                    case RelativePathMatch.Database:
                        paths.Add("EventFrames[" + Name + "]");
                        break;
                    default:
                        paths.Add(Database.GetPath() + "\\EventFrames[" + Name + "]");
                        break;
                }
            }

            int pageSize = AFGlobalSettings.CollectionPageSize;
            AFNamedCollectionList<AFEventFrame> parentsToVisit = new AFNamedCollectionList<AFEventFrame>(AFIdentity.EventFrame);
            // The loop ends after one pass unless a frame has at least CollectionPageSize parents,
            // and a frame holds at most two parents.
            while (true)
            {
                AFNamedCollectionList<AFEventFrame> parents = InternalGetParents(false);
                if (parents == null || parents.Count <= 0)
                {
                    break;
                }

                foreach (AFEventFrame parent in parents)
                {
                    // alreadySeen stops cycles among parents; each parent is visited once per walk
                    // from this frame.
                    if (!alreadySeen.ContainsKey(parent.ID))
                    {
                        alreadySeen.Add(parent.ID, parent);
                        parentsToVisit.Add(parent);
                    }
                }

                if (parents.Count < pageSize)
                {
                    break;
                }
            }

            foreach (AFEventFrame parent in parentsToVisit)
            {
                foreach (string parentPath in parent.GetPathsInClient(matchRelativePath, alreadySeen))
                {
                    paths.Add(parentPath + "\\" + Name);
                }
            }

            // The frame is removed from alreadySeen on return, so a frame reachable through two
            // parents yields a path for each.
            alreadySeen.Remove(ID);
            return paths;
        }

        /// <summary>
        /// A new, non-root frame is left out of a collection only when its parent 1 is that
        /// collection's owner or it has no parent.
        /// </summary>
        internal override bool CheckIfAddedToCollection(Guid parentId)
        {
            //If event frame does not have a parent or is a root Id must always be added to collection
            return !this.IsNew || GetIsRoot(true) || (this.ParentID != Guid.Empty && this.ParentID != parentId);
        }

        private static AFEventFrame FindEventFrameInCollection(ref AFPathToken pathToken, AFObject relativeFrom)
        {
            if (relativeFrom == null || relativeFrom.MyDatabase == null)
            {
                return null;
            }
            AFDatabase database = relativeFrom.MyDatabase;

            // A name with a backslash is split; the first part is searched and the rest is looked
            // up among that frame's children.
            int index = pathToken.Name?.IndexOf('\\') ?? 0;
            string nameOnly = index > 0 ? pathToken.Name.Substring(0, index) : pathToken.Name;

            if (pathToken.ID != Guid.Empty)
            {
                // An ID is tried first unless the name is preferred, and a frame from another
                // database is ignored.
                if (!pathToken.NameIsPreferred || string.IsNullOrEmpty(nameOnly))
                {
                    AFEventFrame ef = FindEventFrame(relativeFrom.PISystem, pathToken.ID, AFVersion.GetQueryDate(relativeFrom));
                    if (ef != null && (AFObject)ef.Database == (AFObject)database)
                    {
                        return ef;
                    }
                }
            }

            // The ID failed or we don't have one, use the nameOnly to look up the object.
            if (!string.IsNullOrEmpty(nameOnly))
            {
                AFEventFrame item;
                // Uses AFEventFrameSearch for performance
                using (AFEventFrameSearch eventFrameSearch =
                    new AFEventFrameSearch(database, string.Empty, new AFSearchTokenBase[]
                    {
                        new AFSearchFilterToken(AFSearchFilter.Name, nameOnly, AFSearchOperator.Equal),
                        new AFSearchFilterToken(AFSearchFilter.Sandbox, bool.TrueString, AFSearchOperator.Equal),
                        new AFSearchFilterToken(AFSearchFilter.SortField, AFSortField.StartTime.ToString(), AFSearchOperator.Equal),
                        new AFSearchFilterToken(AFSearchFilter.SortOrder, AFSortOrder.Ascending.ToString(), AFSearchOperator.Equal),
                        new AFSearchFilterToken(AFSearchFilter.AllDescendants, bool.FalseString, AFSearchOperator.Equal)
                    }))
                {
                    // Only the earliest frame by start time with the name is taken.
                    item = eventFrameSearch.FindObjects(pageSize: 1).FirstOrDefault();
                }

                if (item == null)
                {
                    // If not matched in real search, attempt check out objects and apply name to the newly created objects.
                    item = database.FindModifiedObject(typeof(AFEventFrame), pathToken.Name) as AFEventFrame;
                }
                else if (index > 0)
                {
                    // got searched eventframe, the remainder of path might indicate sub event frame
                    item = item.EventFrames[pathToken.Name.Substring(index + 1)];
                }
                return item;
            }
            return null;
        }

        internal static AFObject FindEventFramesInCollection(ref AFPathToken pathToken, AFObject relativeFrom, bool returnFoundItems, out IList<AFObject> foundItems)
        {
            if (relativeFrom == null || relativeFrom.MyDatabase == null)
            {
                foundItems = null;
                return null;
            }
            AFDatabase database = relativeFrom.MyDatabase;

            if (pathToken.IsNameOrID)
            {
                foundItems = null;
                AFEventFrame item = FindEventFrameInCollection(ref pathToken, relativeFrom);
                if (returnFoundItems)
                {
                    AFCollection.AddFoundItem(item, ref foundItems);
                }
                return item;
            }

            // The first filter runs on the server; the rest filter the results locally.
            AFPathFilter firstFilter = pathToken.Filters[0];
            List<AFSearchTokenBase> searchTokens = new List<AFSearchTokenBase>(4)
            {
                new AFSearchFilterToken(AFSearchFilter.Sandbox, bool.TrueString, AFSearchOperator.Equal),
                new AFSearchFilterToken(AFSearchFilter.SortField, AFSortField.StartTime.ToString(), AFSearchOperator.Equal),
                new AFSearchFilterToken(AFSearchFilter.SortOrder, pathToken.SortOrder.ToString(), AFSearchOperator.Equal),
                new AFSearchFilterToken(AFSearchFilter.AllDescendants, bool.FalseString, AFSearchOperator.Equal)
            };

            switch (firstFilter.Type)
            {
                case AFPathFilterType.Name:
                    searchTokens.Add(new AFSearchFilterToken(AFSearchFilter.Name, firstFilter.Expression, AFSearchOperator.Equal));
                    break;
                case AFPathFilterType.Description:
                    searchTokens.Add(new AFSearchFilterToken(AFSearchFilter.Description, firstFilter.Expression, AFSearchOperator.Equal));
                    break;
                case AFPathFilterType.Category:
                    // An unknown category or template means nothing matches, so null is returned
                    // without a search.
                    AFCategory cat = database.ElementCategories[firstFilter.Expression];
                    if (cat == null)
                    {
                        foundItems = null;
                        return null;
                    }
                    // filtering through the indexed column 
                    searchTokens.Add(new AFSearchFilterToken(AFSearchFilter.Category, cat.Name, AFSearchOperator.Equal));
                    break;
                case AFPathFilterType.Template:
                    AFElementTemplate template = database.ElementTemplates[firstFilter.Expression];
                    if (template == null)
                    {
                        foundItems = null;
                        return null;
                    }
                    // filtering through the indexed column
                    searchTokens.Add(new AFSearchFilterToken(AFSearchFilter.Template, template.GetPath(database), AFSearchOperator.Equal));
                    break;
                case AFPathFilterType.Index:
                    break;
                default:
                    throw new NotSupportedException(
                        AFSupport.FormatString(Properties.Resources.ERR_UNSUPPORTED_PATH_FILTER, firstFilter.Type, AFIdentity.EventFrame));
            }

            IList<AFEventFrame> items;
            // Uses AFEventFrameSearch for performance and add more conditions
            using (AFEventFrameSearch eventFrameSearch = new AFEventFrameSearch(
                database, string.Empty, searchTokens))
            {
                // The search result is cached for ten minutes so repeated path lookups reuse it.
                eventFrameSearch.CacheTimeout = TimeSpan.FromMinutes(10);

                items = new List<AFEventFrame>();
                // At most SearchCount frames are fetched, which is enough to satisfy an index
                // filter.
                foreach (AFEventFrame item in
                    eventFrameSearch.FindObjects(pageSize: Math.Min(firstFilter.SearchCount, AFGlobalSettings.CollectionPageSize)))
                {
                    items.Add(item);
                    // Go for enough to fit index or whatever path specified
                    if (items.Count >= firstFilter.SearchCount)
                    {
                        break;
                    }
                }
            }
            if (items == null)
            {
                foundItems = null;
                return null;
            }

            // assume we have the enough items to satisfy the index, now we use client side to qualify filter
            if (firstFilter.HasIndex)
            {
                items = AFCollection<AFEventFrame>.DefaultFindItemsInCollection(items, ref pathToken, firstFilter.Index);
            }

            for (int i = 1; i < pathToken.Filters.Count; i++)
            {
                firstFilter = pathToken.Filters[i];
                items = FindEventFramesInCollection(database, items, ref pathToken, firstFilter, returnFoundItems);
            }

            return AFCollection<AFEventFrame>.AddFoundItems(items, returnFoundItems, out foundItems);
        }

        private static IList<AFEventFrame> FindEventFramesInCollection(AFDatabase database, IList<AFEventFrame> items, ref AFPathToken pathToken, AFPathFilter filter, bool returnFoundItems)
        {
            switch (filter.Type)
            {
                case AFPathFilterType.Description:
                    return filter.AddFoundItems<AFEventFrame>(items, ref pathToken, returnFoundItems, fi => AFSupport.StringCompare(fi.Description, filter.Expression, true));

                case AFPathFilterType.Template:
                    if (string.IsNullOrEmpty(filter.Expression))
                    {
                        // An empty template filter matches frames with no template.
                        return filter.AddFoundItems<AFEventFrame>(items, ref pathToken, returnFoundItems, fi => fi.Template == null);
                    }

                    AFElementTemplate template = database.ElementTemplates[filter.Expression];
                    if (template != null)
                    {
                        // The event frame template needs to be derived from the filter template
                        return filter.AddFoundItems<AFEventFrame>(items, ref pathToken, returnFoundItems, fi => fi.Template?.IsTypeOf(template) ?? false);
                    }
                    return ArrayHelper<AFEventFrame>.Empty;

                case AFPathFilterType.Category:
                    if (string.IsNullOrEmpty(filter.Expression))
                    {
                        return filter.AddFoundItems<AFEventFrame>(items, ref pathToken, returnFoundItems, fi => string.IsNullOrEmpty(fi.CategoriesString));
                    }

                    AFCategory cat = database.ElementCategories[filter.Expression];
                    if (cat != null)
                    {
                        string catName = AFCategory.GetCategoryMatchName(cat.Name);
                        return filter.AddFoundItems<AFEventFrame>(items, ref pathToken, returnFoundItems, fi => AFCategory.IsMatch(catName, fi.CategoriesString));
                    }
                    return ArrayHelper<AFEventFrame>.Empty;

                default:
                    return AFCollection<AFEventFrame>.DefaultFindItemsInCollection(AFIdentity.EventFrame, items, ref pathToken, filter, returnFoundItems);
            }
        }

        internal static AFEventFrame FindEventFrameInDatabase(AFDatabase database, string path, Guid childID, bool preferName)
        {
            AFEventFrame found = null;
            int index = path.IndexOf('\\');
            string name = index > 0 ? path.Substring(0, index) : path;

            // A leading EventFrames[Name] token is reduced to Name before lookup.
            if (name.StartsWith("EventFrames[", StringComparison.OrdinalIgnoreCase) && name.EndsWith("]", StringComparison.Ordinal))
            {
                name = name.Substring("EventFrames[".Length);
                name = name.Substring(0, name.Length - 1);
            }

            if (preferName)
            {
                found = database.FindChildObject(AFIdentity.EventFrame, name, childID, preferName, false, null) as AFEventFrame;
                // The part after the first backslash is resolved from the found frame; a trailing
                // backslash alone is ignored.
                if (found != null && index > 0 && index < path.Length - 1)
                {
                    found = AFObject.FindObject(path.Substring(index + 1), found) as AFEventFrame;
                }
            }

            // A found frame from another database does not count.
            if (found == null && childID != Guid.Empty)
            {
                found = FindEventFrame(database.PISystem, childID);
                if (found != null && found.Database.ID != database.ID)
                {
                    found = null;
                }
            }

            if (found == null && !preferName && !string.IsNullOrEmpty(path))
            {
                found = database.FindChildObject(AFIdentity.EventFrame, name, childID, preferName, false, null) as AFEventFrame;
                if (found != null && index > 0 && index < path.Length - 1)
                {
                    found = AFObject.FindObject(path.Substring(index + 1), found) as AFEventFrame;
                }
            }

            return found;
        }

        /// <summary>
        /// Validates that the specified name can be used for this event frame given its current parent.
        /// </summary>
        /// <param name="newName">The name being checked.</param>
        /// <seealso cref="OSIsoft.AF.AFObject.Name"/>
        protected override void ValidateNameInParentCollection(string newName)
        {
            // Names are checked with no parent collection, so they need not be unique among
            // siblings.
            base.ValidateName<AFEventFrame>(null, newName, "name");
        }

        /// <summary>
        /// Protected method to change the name of an item
        /// </summary>
        /// <param name="oldName">
        /// The name to change, may need to be put back if there are conflicts with other names.
        /// </param>
        /// <param name="newName">
        /// The new name to use.
        /// </param>
        /// <param name="force">
        /// Indicates whether the operation should be forced should the object be checked out by another user.
        /// </param>
        /// <param name="inLoad">
        /// Indicates whether the data is in the process of being loaded from the server.
        /// </param>
        [System.Diagnostics.DebuggerStepThrough]
        protected override void ChangeItemName(string oldName, string newName, bool force, bool inLoad)
        {
        }

        internal override bool IsStrongReferenceCollection(AFIdentity identity)
        {
            // Locking on the transactable matches the lazy getters, so converting a reference
            // never races with collection creation.
            lock (_transactable)
            {
                switch (identity)
                {
                    case AFIdentity.Element:
                    case AFIdentity.Elements:
                        // A collection that has not been created yet is reported as weak.
                        return _elements == null ? false : _elements.IsStrongReference;

                    case AFIdentity.EventFrame:
                    case AFIdentity.EventFrames:
                        return _eventFrames == null ? false : _eventFrames.IsStrongReference;

                    default:
                        return base.IsStrongReferenceCollection(identity);
                }
            }
        }

        internal override void SetStrongReferenceCollection(AFIdentity identity, bool value)
        {
            lock (_transactable)
            {
                switch (identity)
                {
                    case AFIdentity.Element:
                    case AFIdentity.Elements:
                        if (_elements != null)
                        {
                            if (value)
                            {
                                _elements.ConvertToStrongReference();
                            }
                            else
                            {
                                _elements.ConvertToWeakReference(true);
                            }
                        }
                        break;

                    case AFIdentity.EventFrame:
                    case AFIdentity.EventFrames:
                        if (_eventFrames != null)
                        {
                            if (value)
                            {
                                _eventFrames.ConvertToStrongReference();
                            }
                            else
                            {
                                _eventFrames.ConvertToWeakReference(true);
                            }
                        }
                        break;

                    default:
                        base.SetStrongReferenceCollection(identity, value);
                        break;
                }
            }
        }

        /// <summary>
        /// Deletes the specified event frame.
        /// </summary>
        /// <param name="checkDeletePermission">Check permissions only when delete by user.</param>
        protected virtual void DeleteItem(bool checkDeletePermission)
        {
            if (IsTemporary == false && checkDeletePermission)
            {
                CheckDeletePermission();
                AutoCheckOut();
            }

            // For a new frame that is not temporary, ApplyChanges runs before the delete so any
            // default template attribute is saved first, and a second ApplyChanges after the
            // delete clears only the dirty state. The flag is fixed before the delete because
            // IsNew may change afterwards.
            bool isDirty = IsTemporary == false && this.IsNew &&
                     this.Identity == AFIdentity.EventFrame;

            if (isDirty)
            {
                //This will trigger the default attribute to save the default template attribute if exists when the user performs a delete on unchecked in event frame
                this.ApplyChanges();
            }

            // The parent is read without loading the header, because the frame may already be
            // mid-delete.
            AFEventFrame parent = this.GetParent(true);   //It was an event frame parent
            if (parent != null)
            {
                parent.EventFrames.Remove(this);
                DeleteItem(parent, true, false, true, isDirty);
            }
            else //Root event frame or a Case frame or a Transfer frame, parent info should be removed
            {
                DeleteItem(Database, true, false, true, isDirty);
                if (Database != null)
                {
                    // The root change event carries the old parent 1 ID, or an empty Guid when
                    // there is none, so the database can update the right collection.
                    AFEventFrame oldParent1 = _parents.GetParent1(Database);
                    Database.AddSubObjectChangedEvent(AFChangeAction.SubObjectRemove, this.Identity, this.ID, oldParent1?.ID ?? Guid.Empty);
                }
            }

            if (isDirty)
            {
                // This is to clear the IsDirty of the event frame only, since we performed a ApplyChanges above to save default template attribute
                this.AFTransactable.ApplyChanges();
            }
        }

        internal bool CheckEventFrameChildrenSupported(bool generateError)
        {
            if (this.Identity == AFIdentity.EventFrame)
            {
                return true;
            }

            if (generateError)
            {
                throw new InvalidOperationException(
                    AFSupport.FormatString(Properties.Resources.ERR_EVENTFRAME_CHILDREN_NOT_SUPPORTED, FriendlyName()));
            }
            return false;
        }

        internal bool CheckReferencedElementsSupported(bool generateError)
        {
            if (this.Identity == AFIdentity.EventFrame)
            {
                return true;
            }

            if (generateError)
            {
                throw new InvalidOperationException(
                    AFSupport.FormatString(Properties.Resources.ERR_REFERENCEDELEMENTS_NOT_SUPPORTED, FriendlyName()));
            }
            return false;
        }

        #endregion Internal methods

        #region CSV columns

        internal static AFCsvColumns GetBaseCsvColumns(AFIdentity elementIdentity)
        {
            AFCsvColumns columns = AFBaseElement.GetCsvColumns(elementIdentity);
            if (columns == null)
            {
                columns = new AFCsvColumns();
            }

            // Base columns come first; severity, acknowledgement and date columns apply to plain
            // event frames only.
            columns.Add(new AFCsvColumn(false, string.Empty, XML_ISLOCKED_COL, Properties.Resources.CSVCOL_DESC_IS_LOCKED, typeof(AFEventFrame), typeof(bool)));
            columns.Add(new AFCsvColumn(false, string.Empty, XML_AREVALUESCAPTURED_COL, Properties.Resources.CSVCOL_DESC_AREVALUESCAPTURED, typeof(AFEventFrame), typeof(bool)));
            columns.Add(new AFCsvColumn(false, string.Empty, XML_STARTTIME_COL, Properties.Resources.CSVCOL_DESC_START_TIME, typeof(AFEventFrame), typeof(AFTime)));
            columns.Add(new AFCsvColumn(false, string.Empty, XML_ENDTIME_COL, Properties.Resources.CSVCOL_DESC_END_TIME, typeof(AFEventFrame), typeof(AFTime)));
            if (elementIdentity == AFIdentity.EventFrame)
            {
                columns.Add(new AFCsvColumn(false, string.Empty, XML_SEVERITY_COL, Properties.Resources.CSVCOL_DESC_SEVERITY, typeof(AFEventFrame), typeof(AFSeverity)));
                columns.Add(new AFCsvColumn(false, string.Empty, XML_CANBEACKNOWLEDGED_COL, Properties.Resources.CSVCOL_DESC_CANBEACKNOWLEDGED, typeof(AFEventFrame), typeof(bool)));
                columns.Add(new AFCsvColumn(false, string.Empty, XML_ISACKNOWLEDGED_COL, Properties.Resources.CSVCOL_DESC_ISACKNOWLEDGED, typeof(AFEventFrame), typeof(bool)));
                columns.Add(new AFCsvColumn(false, string.Empty, XML_ACKNOWLEDGEDBY_COL, Properties.Resources.CSVCOL_DESC_ACKNOWLEDGEDBY, typeof(AFEventFrame), typeof(string)));
                columns.Add(new AFCsvColumn(false, string.Empty, XML_ACKNOWLEDGEDDATE_COL, Properties.Resources.CSVCOL_DESC_ACKNOWLEDGEDDATE, typeof(AFEventFrame), typeof(AFTime)));
                columns.Add(new AFCsvColumn(false, string.Empty, CSV_CREATIONDATE_COL, Properties.Resources.CSVCOL_DESC_CREATIONDATE, typeof(AFEventFrame), typeof(AFTime)));
                columns.Add(new AFCsvColumn(false, string.Empty, CSV_MODIFYDATE_COL, Properties.Resources.CSVCOL_DESC_MODIFYDATE, typeof(AFEventFrame), typeof(AFTime)));
            }
            return columns;
        }

        internal static AFCsvColumns GetCsvColumns(IList<Type> childObjTypes)
        {
            AFCsvColumns columns = GetBaseCsvColumns(AFIdentity.EventFrame);
            if (columns == null)
            {
                columns = new AFCsvColumns();
            }

            AFCsvColumns securityColumns = OSIsoft.AF.AFSecurity.GetOptionalCsvColumns();
            if (securityColumns != null)
            {
                columns.AddRange(securityColumns);
            }
            columns.SetType(typeof(AFEventFrame));
            AFBaseElement.GetChildCsvColumns(ref columns, AFIdentity.EventFrame, childObjTypes);

            List<Type> extraTypes = new List<Type>();
            extraTypes.Add(typeof(AFEventFrames));
            extraTypes.Add(typeof(AFReferenceTypes));
            extraTypes.Add(typeof(AFElements));
            columns.AddExtraTypes(extraTypes);
            return columns;
        }

        #endregion CSV columns

        #region Export

        internal override bool ExportBuildList(AFExportInfo exportInfo, bool includePeers, bool topLevelOnly)
        {
            if (IsDeleted)
            {
                return false;
            }
            // A frame already on the recursion list stops here, which ends cycles among frames.
            if (!exportInfo.AddToRecurseList(this))
            {
                return false;
            }

            try
            {
                if (!base.ExportBuildList(exportInfo, includePeers, topLevelOnly))
                {
                    return false;
                }

                Load();
                if (exportInfo.AllReferences && !exportInfo.DatabaseExport)
                {
                    AFReferenceType refType = AFReferenceType.GetReferenceTypeFromSystemID(Database, ParentReferenceTypeID, false);
                    if (refType != null)
                    {
                        refType.ExportBuildList(exportInfo, false, true);
                    }
                    refType = AFReferenceType.GetReferenceTypeFromSystemID(Database, Parent2ReferenceTypeID, false);
                    if (refType != null)
                    {
                        refType.ExportBuildList(exportInfo, false, true);
                    }

                    if (HasChildEventFrames)
                    {
                        // Children are loaded 100 at a time, and each chunk is cleared after use
                        // so it can be collected.
                        IList<AFEventFrame>[] chunks = EventFrames.Chunkify(100);
                        for (int i = 0; i < chunks.Length; i++)
                        {
                            IList<AFEventFrame> chunk = chunks[i];
                            chunks[i] = null;
                            LoadEventFrames(chunk);
                            foreach (AFEventFrame child in chunk)
                            {
                                if (child != null)
                                {
                                    child.ExportBuildList(exportInfo, false, true);
                                }
                            }
                        }
                    }

                    if (HasChildElements)
                    {
                        IList<AFElement>[] chunks = ReferencedElements.Chunkify(100);
                        for (int i = 0; i < chunks.Length; i++)
                        {
                            IList<AFElement> chunk = chunks[i];
                            chunks[i] = null;
                            AFElement.LoadElements(chunk);
                            foreach (AFElement element in chunk)
                            {
                                if (element != null)
                                {
                                    element.ExportBuildListFromTopMostElement(exportInfo);
                                }
                            }
                        }
                    }
                }
                return true;
            }
            finally
            {
                exportInfo.RemoveFromRecurseList(this);
            }
        }

        internal override void ExportStart(AFExportInfo exportInfo)
        {
            Load();
            exportInfo.ExportStartElement(GetType().Name);
            if (exportInfo.CurrentReferenceType != null)
            {
                exportInfo.ExportAttributeString("ReferenceType", exportInfo.CurrentReferenceType.Name);
            }
            exportInfo.CurrentReferenceType = null;
        }

        internal override void ExportCore(AFExportInfo exportInfo)
        {
            base.ExportCore(exportInfo);
            InternalExportCore(exportInfo, null);
        }

        internal override void ExportEnd(AFExportInfo exportInfo)
        {
            base.ExportEnd(exportInfo);
            if (exportInfo.Flat && !exportInfo.NoReferences && exportInfo.ExportObject != (AFObject)this && CheckEventFrameChildrenSupported(false))
            {
                ExportChildEventFrames(exportInfo, true);
            }
        }

        private void InternalExportCore(AFExportInfo exportInfo, AFReferenceType refType)
        {
            if (exportInfo.UseXML || (exportInfo.UseCSV && refType == null))
            {
                bool writeDefaults = exportInfo.DefaultValues;
                if (writeDefaults || IsLocked)
                {
                    exportInfo.WriteElementBoolean(XML_ISLOCKED_COL, IsLocked);
                }
                if (writeDefaults || AreValuesCaptured)
                {
                    exportInfo.WriteElementBoolean(XML_AREVALUESCAPTURED_COL, AreValuesCaptured);
                }
                // CSV always writes the start time so its column is filled; XML writes it only
                // when set or when defaults are requested.
                if (!StartTime.IsEmpty || (writeDefaults && exportInfo.UseXML) || exportInfo.UseCSV)
                {
                    exportInfo.WriteElementDateTime(XML_STARTTIME_COL, (DateTime)StartTime, this.PISystem?.ServerTimeZone);
                }
                // An in-progress end time of MaxValue is left out unless XML defaults are
                // requested.
                if (EndTime < AFTime.MaxValue || (writeDefaults && exportInfo.UseXML))
                {
                    exportInfo.WriteElementDateTime(XML_ENDTIME_COL, (DateTime)EndTime, this.PISystem?.ServerTimeZone);
                }

                if (Identity == AFIdentity.EventFrame)
                {
                    // Severity is written only when it differs from the template's, or from None
                    // without a template. CSV writes number and name together.
                    if (writeDefaults ||
                        (Template == null && Severity != AFSeverity.None) ||
                        (Template != null && Severity != Template.Severity))
                    {
                        if (exportInfo.UseCSV)
                        {
                            exportInfo.ExportStringValue(XML_SEVERITY_COL, InvariantCultureFormat("{0}-{1}", (int)Severity, Severity));
                        }
                        else
                        {
                            exportInfo.WriteElementInteger(XML_SEVERITY_COL, (int)Severity);
                        }
                    }
                    // CanBeAcknowledged is always written, while the acknowledgement fields appear
                    // only once acknowledged.
                    exportInfo.WriteElementBoolean(XML_CANBEACKNOWLEDGED_COL, CanBeAcknowledged);
                    if (writeDefaults || IsAcknowledged)
                    {
                        exportInfo.WriteElementBoolean(XML_ISACKNOWLEDGED_COL, IsAcknowledged);
                    }
                    if (IsAcknowledged)
                    {
                        exportInfo.ExportStringValue(XML_ACKNOWLEDGEDBY_COL, AcknowledgedBy);
                        exportInfo.WriteElementDateTime(XML_ACKNOWLEDGEDDATE_COL, (DateTime)AcknowledgedDate, this.PISystem?.ServerTimeZone);
                    }
                }
            }

            // CSV rows for references carry the parent from the export context; a normal row uses
            // its own parent 1 and its reference type.
            if (exportInfo.UseCSV && Identity == AFIdentity.EventFrame)
            {
                StringBuilder identityText = new StringBuilder(Identity.ToString());
                if (refType != null)
                {
                    identityText.Append(" ");
                    identityText.Append(CSV_REFERENCE);
                    if (exportInfo.CurrentParent != null)
                    {
                        exportInfo.ExportStringValue(CSV_PARENT_COL, exportInfo.CurrentParent.GetPath(Database));
                        exportInfo.ExportStringValue(CSV_PARENT_UNIQUEID_COL, System.Xml.XmlConvert.ToString(exportInfo.CurrentParent.ID));
                    }
                    exportInfo.ExportedCount++;
                }
                else
                {
                    AFEventFrame parent = Parent;
                    // A root frame writes no parent columns even if a parent slot is filled.
                    if (parent != null && !IsRoot)
                    {
                        exportInfo.ExportStringValue(CSV_PARENT_COL, parent.GetPath(Database));
                        exportInfo.ExportStringValue(CSV_PARENT_UNIQUEID_COL, System.Xml.XmlConvert.ToString(parent.ID));
                        AFReferenceType parentRefType = _parents.GetParent1RefType(Database, true);
                        if (parentRefType != null)
                        {
                            exportInfo.ExportStringValue("ReferenceType", parentRefType.Name);
                        }
                    }
                }
                exportInfo.ExportStringValue(CSV_IDENTITY_COL, identityText.ToString());

                AFTime creationDate = AFTransactable.CreationDate;
                if (!creationDate.IsEmpty)
                {
                    exportInfo.WriteElementDateTime(CSV_CREATIONDATE_COL, (DateTime)creationDate, this.PISystem?.ServerTimeZone);
                }
                AFTime modifyDate = AFTransactable.ModifyDate;
                if (!modifyDate.IsEmpty)
                {
                    exportInfo.WriteElementDateTime(CSV_MODIFYDATE_COL, (DateTime)modifyDate, this.PISystem?.ServerTimeZone);
                }

                AFElement primaryElement = PrimaryReferencedElement;
                if (primaryElement != null)
                {
                    exportInfo.ExportStringValue(CSV_PRIMARYREFERENCEDELEMENT_COL, primaryElement.PrimaryPathFromDatabase);
                }
                exportInfo.ExportFinishCurrentLine(this);
            }
        }

        internal override void ExportChildren(AFExportInfo exportInfo)
        {
            base.ExportChildren(exportInfo);

            if (!exportInfo.NoReferences && CheckEventFrameChildrenSupported(false))
            {
                // The current parent is restored after the child export so sibling output keeps
                // the right parent.
                AFObject oldParent = exportInfo.CurrentParent;
                exportInfo.CurrentParent = this;
                ExportChildEventFrames(exportInfo, false);
                exportInfo.CurrentParent = oldParent;
            }

            bool exportingElements = exportInfo.IsExportingType(typeof(AFElements));
            if (!exportInfo.NoReferences && exportingElements && CheckReferencedElementsSupported(false))
            {
                if (PrimaryReferencedElement != null)
                {
                    exportInfo.CurrentParent = this;
                    PrimaryReferencedElement.ExportReference(exportInfo, null);
                }
                foreach (AFElement element in ReferencedElements.CopyToSortedArray())
                {
                    // The primary element is exported first and not repeated in the loop.
                    if ((AFObject)element != (AFObject)PrimaryReferencedElement)
                    {
                        exportInfo.CurrentParent = this;
                        element.ExportReference(exportInfo, null);
                    }
                }
            }
        }

        internal void ExportChildEventFrames(AFExportInfo exportInfo, bool flatExportAfterNormalExport)
        {
            bool exportingRefTypes = exportInfo.IsExportingType(typeof(AFReferenceTypes));
            bool exportingEventFrames = exportInfo.IsExportingType(typeof(AFEventFrames));
            AFEventFrames childFrames = EventFrames;

            if (childFrames.Count > 0 && (exportingEventFrames || exportingRefTypes))
            {
                IList<AFEventFrame>[] chunks = childFrames.Chunkify(100);
                for (int i = 0; i < chunks.Length; i++)
                {
                    IList<AFEventFrame> chunk = chunks[i];
                    chunks[i] = null;
                    LoadEventFrames(chunk);
                    foreach (AFEventFrame child in chunk)
                    {
                        // Owned children (parent 1 is this frame and not a root) are exported in
                        // full in the first pass; all others go out as references in the second
                        // pass.
                        if (exportInfo.UseCSV && exportInfo.ExportListContains(child))
                        {
                            continue;
                        }
                        if (child == null || child.IsRoot || child.Parent != this)
                        {
                            continue;
                        }

                        AFReferenceType childRefType = ChildReferenceType(child);
                        exportInfo.CurrentReferenceType = childRefType;
                        // A child already on the recursion stack is written as a reference, so a
                        // cycle does not recurse forever.
                        if (exportInfo.RecurseListContains(child) && exportingRefTypes)
                        {
                            if (!flatExportAfterNormalExport)
                            {
                                child.ExportReference(exportInfo, childRefType);
                            }
                        }
                        else if (exportingEventFrames)
                        {
                            if (!exportInfo.Flat || flatExportAfterNormalExport || exportInfo.ExportObject == (AFObject)this)
                            {
                                child.Export(exportInfo);
                            }
                        }
                    }
                }
            }

            // Export the references to the children that are not owned by this event frame
            if (childFrames.Count > 0 && !flatExportAfterNormalExport && exportingRefTypes)
            {
                IList<AFEventFrame>[] chunks = childFrames.Chunkify(100);
                for (int i = 0; i < chunks.Length; i++)
                {
                    IList<AFEventFrame> chunk = chunks[i];
                    chunks[i] = null;
                    LoadEventFrames(chunk);
                    foreach (AFEventFrame child in chunk)
                    {
                        if (child != null && (child.IsRoot || child.Parent != this))
                        {
                            AFReferenceType childRefType = ChildReferenceType(child);
                            exportInfo.CurrentReferenceType = childRefType;
                            child.ExportReference(exportInfo, childRefType);
                        }
                    }
                }
            }
        }

        internal override void ExportReference(AFExportInfo exportInfo, AFReferenceType refType)
        {
            if (exportInfo.UseXML)
            {
                exportInfo.ExportStartElement(GetType().Name + XML_REF);
                if (refType != null)
                {
                    exportInfo.ExportAttributeString("ReferenceType", refType.Name);
                }
                if (exportInfo.UniqueID)
                {
                    exportInfo.WriteAttributeID(ID);
                }

                AFEventFrame exportRoot = exportInfo.ExportObject as AFEventFrame;
                string path;
                if (exportRoot != null)
                {
                    // Inside a frame export the path is relative to the export root; otherwise it
                    // is from the database, prefixed with .\ unless the whole database is
                    // exported.
                    path = PrimaryPathFromEventFrame(exportRoot, true);
                }
                else
                {
                    path = FullPathName(AFEncodeType.ShortName, Database, false, false);
                    if (!exportInfo.DatabaseExport)
                    {
                        path = ".\\" + path;
                    }
                }
                exportInfo.ExportValue(path);
                exportInfo.ExportEndElement();
            }
            else if (exportInfo.UseCSV)
            {
                bool wasReference = exportInfo.ExportObjectIsReference;
                exportInfo.ExportObjectIsReference = true;
                base.ExportReference(exportInfo, refType);
                InternalExportCore(exportInfo, refType);
                exportInfo.ExportObjectIsReference = wasReference;
            }
            exportInfo.CurrentReferenceType = null;
        }

        internal string PrimaryPathFromDatabase
        {
            get
            {
                if (IsRoot)
                {
                    return Name;
                }

                StringBuilder path = new StringBuilder(Name);
                List<AFEventFrame> visited = new List<AFEventFrame>();
                // The walk stops at a root, at a repeat, or on returning to this frame, so parent
                // cycles end.
                for (AFEventFrame parent = Parent; parent != null && parent != this && !visited.Contains(parent); parent = parent.Parent)
                {
                    visited.Add(parent);
                    path.Insert(0, parent.Name + "\\");
                }
                return path.ToString();
            }
        }

        internal string PrimaryPathFromEventFrame(AFEventFrame rootEventFrame, bool includeRelativeIndicator)
        {
            if (includeRelativeIndicator && this == rootEventFrame)
            {
                return ".";
            }
            if (IsRoot)
            {
                return Name;
            }

            StringBuilder path = new StringBuilder(Name);
            AFEventFrame parent = Parent;
            List<AFEventFrame> visited = new List<AFEventFrame>();
            // Reaching the root frame prefixes .\ when asked; if never reached, the path runs to
            // the top parent.
            while (parent != null && parent != this && !visited.Contains(parent))
            {
                if (parent == rootEventFrame)
                {
                    if (includeRelativeIndicator)
                    {
                        path.Insert(0, ".\\");
                    }
                    break;
                }

                visited.Add(parent);
                path.Insert(0, parent.Name + "\\");
                parent = parent.Parent;
            }
            return path.ToString();
        }

        #endregion Export

        #region Import

        internal override void ImportNodeUpdate(AFImportInfo importInfo, string newName, IDictionary nodeValues)
        {
            try
            {
                // Locked frames are skipped with a progress message instead of an error.
                if (IsLocked)
                {
                    AFProgressEventArgs skipArgs = new AFProgressEventArgs(AFProgressStatus.InProgress, Identity, ID,
                        AFSupport.FormatString(Properties.Resources.MSG_IMPORT_SKIPPING_UPDATE_BECAUSE_LOCKED, IdentityString, Name));
                    importInfo.RaiseProgressEvent((object)this, skipArgs);
                    return;
                }

                bool timesUpdated = false;
                string value = nodeValues[XML_AREVALUESCAPTURED_COL] as string;
                if (value != null)
                {
                    bool areValuesCaptured = importInfo.ReadBoolean(value);
                    if (_areValuesCaptured != areValuesCaptured)
                    {
                        // Turning capture on needs the end time set first, so times are imported
                        // before the flag and not imported again below.
                        if (areValuesCaptured)
                        {
                            ImportUpdateStartEndTimes(importInfo, nodeValues);
                            timesUpdated = true;
                        }
                        AutoCheckOut();
                        _areValuesCaptured = areValuesCaptured;
                    }
                }

                base.ImportNodeUpdate(importInfo, newName, nodeValues);

                if (!timesUpdated)
                {
                    ImportUpdateStartEndTimes(importInfo, nodeValues);
                }

                if (Identity == AFIdentity.EventFrame && this.PISystem.Supports(PISystemFeatures.EventFrameAcknowledgement))
                {
                    value = nodeValues[XML_SEVERITY_COL] as string;
                    if (!string.IsNullOrEmpty(value))
                    {
                        try
                        {
                            AFSeverity severity;
                            // A value starting with a digit is read from its first digit only, as
                            // CSV export writes number-name; for example 3-Major gives 3.
                            if (char.IsDigit(value[0]))
                            {
                                severity = (AFSeverity)int.Parse(value.Substring(0, 1), CultureInfo.InvariantCulture);
                            }
                            else
                            {
                                severity = (AFSeverity)Enum.Parse(typeof(AFSeverity), value, true);
                            }

                            if (severity != Severity)
                            {
                                AutoCheckOut();
                                _severity = severity;
                            }
                        }
                        catch (ArgumentException ex)
                        {
                            Exception severityError = new ArgumentException(
                                AFSupport.FormatString(Properties.Resources.ERR_IMPORT_SEVERITY_ENUM_NOT_RECOGNIZED, value, FriendlyName()), ex);
                            // A true return from the progress event stops this frame's update.
                            if (importInfo.RaiseProgressEvent(this, severityError, true))
                            {
                                return;
                            }
                        }
                    }

                    value = nodeValues[XML_CANBEACKNOWLEDGED_COL] as string;
                    if (!string.IsNullOrEmpty(value))
                    {
                        bool canBeAcknowledged = importInfo.ReadBoolean(value);
                        if (_canBeAcknowledged != canBeAcknowledged)
                        {
                            AutoCheckOut();
                            _canBeAcknowledged = canBeAcknowledged;
                        }
                    }

                    // Acknowledgement user and date are imported only into new frames from XML,
                    // never on paste, since existing frames are acknowledged by the server.
                    if (IsNew && importInfo.UseXML && !importInfo.PasteOperation)
                    {
                        value = nodeValues[XML_ACKNOWLEDGEDBY_COL] as string;
                        if (_acknowledgedBy != value)
                        {
                            AutoCheckOut();
                            _acknowledgedBy = value;
                        }

                        value = nodeValues[XML_ACKNOWLEDGEDDATE_COL] as string;
                        if (!string.IsNullOrEmpty(value))
                        {
                            AFTime acknowledgedDate = importInfo.ReadDateTime(value);
                            if (acknowledgedDate != _acknowledgedDate)
                            {
                                AutoCheckOut();
                                _acknowledgedDate = acknowledgedDate;
                            }
                        }
                    }

                    // CSV can only trigger a fresh acknowledgement, which takes the server's user
                    // and date.
                    if (importInfo.UseCSV && CanBeAcknowledged && !IsAcknowledged)
                    {
                        value = nodeValues[XML_ISACKNOWLEDGED_COL] as string;
                        if (!string.IsNullOrEmpty(value) && importInfo.ReadBoolean(value))
                        {
                            this.Acknowledge(string.Empty, null);
                        }
                    }
                }

                if (importInfo.UseCSV)
                {
                    string newParentPath = nodeValues[CSV_NEW_PARENT_COL] as string;
                    if (!string.IsNullOrEmpty(newParentPath))
                    {
                        bool parentNotFound = false;
                        IList<AFPathToken> pathTokens = AFPathToken.ParsePath(newParentPath, Database, false, AFIdentity.EventFrame);
                        if (pathTokens != null)
                        {
                            AFEventFrame newParent = AFObject.FindObject(pathTokens, Database) as AFEventFrame;
                            if (newParent != null)
                            {
                                // The frame is added under the new parent first, then parent 1 is
                                // reset to the old parent with Parent-Child before removing it
                                // from the old parent's collection.
                                newParent.EventFrames.Add(this);
                                AFEventFrame oldParent = Parent;
                                AFReferenceType parentChild = Database.ReferenceTypes["Parent-Child"];
                                SetParent(oldParent, parentChild);
                                oldParent?.EventFrames.Remove(this);
                            }
                            else
                            {
                                parentNotFound = true;
                            }
                        }
                        else
                        {
                            parentNotFound = true;
                        }

                        if (parentNotFound)
                        {
                            Exception parentError = new ArgumentException(AFSupport.FormatString(Properties.Resources.ERR_CANNOT_FIND_PARENT, newParentPath));
                            importInfo.RaiseProgressEvent(this, parentError, true);
                        }
                    }

                    AFEventFrame parent = Parent;
                    if (parent != null)
                    {
                        string refTypeName = nodeValues["ReferenceType"] as string;
                        if (!string.IsNullOrEmpty(refTypeName))
                        {
                            AFNamedCollection<AFReferenceType> currentRefTypes = parent.GetReferenceTypes(this);
                            if (currentRefTypes != null && !currentRefTypes.Contains(refTypeName))
                            {
                                AFReferenceType newRefType = parent.Database.ReferenceTypes[refTypeName];
                                if (newRefType == null)
                                {
                                    importInfo.RaiseProgressEvent(this, new ArgumentException(
                                        AFSupport.FormatString(Properties.Resources.ERR_REFERENCE_PROCESSING_REFERENCE_TYPE_NOT_FOUND, parent.Name, Name, refTypeName)), true);
                                }
                                else
                                {
                                    AFProgressEventArgs progressArgs = new AFProgressEventArgs(AFProgressStatus.InProgress, Parent.Identity, Parent.ID,
                                        AFSupport.FormatString(Properties.Resources.MSG_PROCESSING_LONG, Parent.IdentityString, Parent.Name));
                                    parent.ChangeReferenceType(newRefType, this);
                                    importInfo.RaiseProgressEvent((object)this, progressArgs);
                                    importInfo.IncrementImportedCounts(false, Identity);
                                }
                            }
                        }
                    }

                    if (CheckReferencedElementsSupported(false))
                    {
                        value = nodeValues[CSV_PRIMARYREFERENCEDELEMENT_COL] as string;
                        if (!string.IsNullOrEmpty(value))
                        {
                            AFElement primaryElement = Database.Elements[value];
                            if (primaryElement != null)
                            {
                                PrimaryReferencedElement = primaryElement;
                            }
                            else
                            {
                                Exception elementError = new ArgumentException(
                                    AFSupport.FormatString(Properties.Resources.ERR_IMPORT_PRIMARY_REFERENCED_ELEMENT_NOT_FOUND, value, Name));
                                importInfo.RaiseProgressEvent(this, elementError, true);
                            }
                        }
                    }
                }
            }
            catch (Exception ex)
            {
                // Exceptions that are not catchable are rethrown; others become progress errors so
                // the import continues.
                if (!AFImportInfo.IsCatchableException(ex))
                {
                    throw;
                }
                importInfo.RaiseProgressEvent(this, ex, true);
            }
        }

        internal override AFObject ImportAddReference(AFImportInfo importInfo, AFIdentity identity, string refName, Guid refID, AFReferenceType refType)
        {
            try
            {
                switch (identity)
                {
                    case AFIdentity.Element:
                    case AFIdentity.Model:
                        AFElement element = Database.Elements[refName];
                        if (element != null)
                        {
                            ReferencedElements.Add(element, refType);
                        }
                        else
                        {
                            Exception elementError = new ArgumentException(
                                AFSupport.FormatString(Properties.Resources.ERR_IMPORT_REFERENCED_ELEMENT_NOT_FOUND, refName, Name));
                            importInfo.RaiseProgressEvent(this, elementError, true);
                        }
                        return element;

                    case AFIdentity.EventFrame:
                        AFEventFrame eventFrame = FindImportedReferencedEventFrame(importInfo, refName, refID);
                        if (eventFrame != null)
                        {
                            // A new referenced frame is checked in or applied first so the
                            // reference points at a stored frame.
                            if (eventFrame.IsNew)
                            {
                                if (importInfo.AutoCheckIn)
                                {
                                    Database.CheckIn(AFCheckedOutMode.ObjectsCheckedOutThisThread);
                                }
                                else
                                {
                                    Database.ApplyChanges(AFCheckedOutMode.ObjectsCheckedOutThisThread);
                                }
                            }
                            EventFrames.Add(eventFrame, refType);
                        }
                        else
                        {
                            // The referenced event frame may be imported later, try again at the end
                            string message = AFSupport.FormatString(Properties.Resources.ERR_IMPORT_REFERENCED_EVENTFRAME_NOT_FOUND, refName, Name);
                            AFDeferredChange deferredChange = new AFDeferredChange(
                                new object[] { this, message, typeof(AFEventFrame).Name + XML_REF, refName, refID, refType },
                                importInfo.ReaderCurrentLineNumber, importInfo.ReaderCurrentPosition);
                            importInfo.AddDeferredChange(deferredChange);
                        }
                        return eventFrame;
                }
            }
            catch (Exception ex)
            {
                if (!AFImportInfo.IsCatchableException(ex))
                {
                    throw;
                }
                if (importInfo.RaiseProgressEvent(this, ex, true))
                {
                    return null;
                }
            }
            return base.ImportAddReference(importInfo, identity, refName, refID, refType);
        }

        internal override AFObject ImportNodeAdd(AFImportInfo importInfo, AFIdentity identity, string childName, Guid childID, IDictionary nodeValues)
        {
            // A missing ID gets a new one before the child is added.
            if (childID == Guid.Empty)
            {
                childID = NewGuid(this, identity);
            }

            if (identity != AFIdentity.EventFrame)
            {
                return base.ImportNodeAdd(importInfo, identity, childName, childID, nodeValues);
            }

            // A child name with a backslash is added under the named child frame instead of here.
            int index = childName.LastIndexOf('\\');
            if (index > 0)
            {
                AFEventFrame parent = EventFrames[childName.Substring(0, index)];
                if (parent != null)
                {
                    return parent.ImportNodeAdd(importInfo, identity, childName.Substring(index + 1), childID, nodeValues) as AFEventFrame;
                }

                Exception parentError = new InvalidOperationException(
                    AFSupport.FormatString(Properties.Resources.ERR_IMPORT_EVENTFRAME_NOT_FOUND, childName.Substring(0, index), FriendlyName()));
                importInfo.RaiseProgressEvent(this, parentError, true);
                return null;
            }

            AFReferenceType refType = null;
            string refTypeName = importInfo.NextReferenceObjName;
            // The pending reference type is consumed here, so it applies to this child only.
            importInfo.NextReferenceObjName = null;
            importInfo.NextReferenceObjIdentity = AFIdentity.Unknown;
            if (!string.IsNullOrEmpty(refTypeName))
            {
                refType = Database.ReferenceTypes[refTypeName];
                if (refType == null)
                {
                    Exception refTypeError = new ArgumentException(
                        AFSupport.FormatString(Properties.Resources.ERR_IMPORT_REFERENCETYPE_NOT_FOUND, refTypeName, childName, FriendlyName()));
                    importInfo.RaiseProgressEvent(this, refTypeError, true);
                    return null;
                }
            }

            AFElementTemplate template = null;
            string templateName = nodeValues[XML_TEMPLATE_COL] as string;
            if (!string.IsNullOrEmpty(templateName))
            {
                template = Database.ElementTemplates[templateName];
                if (template == null)
                {
                    Exception templateError = new ArgumentException(
                        AFSupport.FormatString(Properties.Resources.ERR_IMPORT_TEMPLATE_NOT_FOUND_IN_ADD, templateName, childName, FriendlyName()));
                    importInfo.RaiseProgressEvent(this, templateError, true);
                    return null;
                }
            }

            AFEventFrame child = EventFrames.AddInternal(childID, childName, template, refType, null);
            if (child != null)
            {
                child.ImportNodeUpdate(importInfo, child.Name, nodeValues);
                ImportDeferLocking(importInfo, child, nodeValues);
            }
            return child;
        }

        internal override void ImportRemove(AFImportInfo importInfo, AFObject afobject)
        {
            switch (afobject.Identity)
            {
                case AFIdentity.Element:
                case AFIdentity.Model:
                    ReferencedElements.Remove(afobject as AFElement);
                    break;
                case AFIdentity.EventFrame:
                    EventFrames.Remove(afobject as AFEventFrame);
                    break;
                default:
                    base.ImportRemove(importInfo, afobject);
                    break;
            }
        }

        internal override bool ImportDeferred(AFImportInfo importInfo, object[] deferredChanges)
        {
            string changeType = deferredChanges[2] as string;
            string eventFrameRef = typeof(AFEventFrame).Name + XML_REF;
            // Deferred lock changes use three entries; deferred references use six, with name, ID
            // and reference type at positions 3 to 5.
            if (importInfo.UseXML || changeType == eventFrameRef)
            {
                if (deferredChanges.Length == 3)
                {
                    if (string.Equals(deferredChanges[1] as string, XML_ISLOCKED_COL, StringComparison.OrdinalIgnoreCase) && deferredChanges[2] is bool)
                    {
                        if ((bool)deferredChanges[2])
                        {
                            Lock();
                        }
                        return true;
                    }
                }
                else if (changeType == eventFrameRef)
                {
                    string refName = deferredChanges[3] as string;
                    Guid refID = (Guid)deferredChanges[4];
                    AFReferenceType refType = deferredChanges[5] as AFReferenceType;
                    AFEventFrame eventFrame = FindImportedReferencedEventFrame(importInfo, refName, refID);
                    if (eventFrame == null)
                    {
                        // False keeps the reference deferred when its target is still missing.
                        return false;
                    }

                    if (eventFrame.IsNew)
                    {
                        if (importInfo.AutoCheckIn)
                        {
                            Database.CheckIn(AFCheckedOutMode.ObjectsCheckedOutThisThread);
                        }
                        else
                        {
                            Database.ApplyChanges(AFCheckedOutMode.ObjectsCheckedOutThisThread);
                        }
                    }
                    EventFrames.Add(eventFrame, refType);
                    return true;
                }
                return base.ImportDeferred(importInfo, deferredChanges);
            }

            if (importInfo.UseCSV)
            {
                string columnName = deferredChanges[1] as string;
                if (string.Equals(columnName, XML_DEFAULTATTRIBUTE_COL, StringComparison.OrdinalIgnoreCase))
                {
                    string attributeName = deferredChanges[2] as string;
                    if (!string.IsNullOrEmpty(attributeName))
                    {
                        AFAttribute attribute = Attributes[attributeName];
                        if (attribute != null && !attribute.IsDeleted)
                        {
                            DefaultAttribute = attribute;
                            return true;
                        }
                        return false;
                    }
                }
                else if (CheckPortsSupported(false))
                {
                    string portName = deferredChanges[2] as string;
                    if (!string.IsNullOrEmpty(portName))
                    {
                        AFPort port = Ports[portName];
                        if (port != null && !port.IsDeleted)
                        {
                            if (string.Equals(columnName, XML_DEFAULTINPUTPORT_COL, StringComparison.OrdinalIgnoreCase))
                            {
                                DefaultInputPort = port;
                                return true;
                            }
                            if (string.Equals(columnName, XML_DEFAULTOUTPUTPORT_COL, StringComparison.OrdinalIgnoreCase))
                            {
                                DefaultOutputPort = port;
                                return true;
                            }
                            if (string.Equals(columnName, XML_DEFAULTUNDIRECTEDPORT_COL, StringComparison.OrdinalIgnoreCase))
                            {
                                DefaultUndirectedPort = port;
                                return true;
                            }
                        }
                    }
                    return false;
                }
            }
            return base.ImportDeferred(importInfo, deferredChanges);
        }

        private void ImportUpdateStartEndTimes(AFImportInfo importInfo, IDictionary nodeValues)
        {
            if (importInfo == null || nodeValues == null)
            {
                return;
            }

            string startValue = nodeValues[XML_STARTTIME_COL] as string;
            string endValue = nodeValues[XML_ENDTIME_COL] as string;
            if (startValue != null && endValue != null)
            {
                AFTime newStartTime = importInfo.ReadDateTime(startValue);
                AFTime newEndTime = importInfo.ReadDateTime(endValue);
                // An empty end time in CSV means in progress, stored as MaxValue.
                if (importInfo.UseCSV && newEndTime.IsEmpty)
                {
                    newEndTime = AFTime.MaxValue;
                }
                SetStartEndTimes(newStartTime, newEndTime);
            }
            else if (startValue != null)
            {
                AFTime newStartTime = importInfo.ReadDateTime(startValue);
                if (StartTime != newStartTime)
                {
                    SetStartTime(newStartTime);
                }
            }
            else if (endValue != null)
            {
                AFTime newEndTime = importInfo.ReadDateTime(endValue);
                if (importInfo.UseCSV && newEndTime.IsEmpty)
                {
                    newEndTime = AFTime.MaxValue;
                }
                if (EndTime != newEndTime)
                {
                    SetEndTime(newEndTime);
                }
            }
        }

        private AFEventFrame FindImportedReferencedEventFrame(AFImportInfo importInfo, string refName, Guid childID)
        {
            AFEventFrame found = null;
            AFEventFrame importRoot = importInfo.ImportObject as AFEventFrame;
            bool searchByID = false;

            // .\ is relative to the exported object; for collection exports the prefix is dropped,
            // otherwise the object name replaces the dot.
            if (refName.StartsWith(".\\", StringComparison.OrdinalIgnoreCase))
            {
                if (importInfo.ExportedObjectName.Equals(AFIdentity.EventFrames.ToString(), StringComparison.OrdinalIgnoreCase) ||
                    importInfo.ExportedObjectName.Equals(AFIdentity.NamedCollectionList.ToString(), StringComparison.OrdinalIgnoreCase))
                {
                    refName = refName.Substring(2);
                }
                else
                {
                    refName = importInfo.ExportedObjectName + refName.Substring(1);
                }

                if (importRoot != null)
                {
                    found = AFObject.FindObject(refName, importRoot) as AFEventFrame;
                    if (found == null && childID != Guid.Empty)
                    {
                        searchByID = true;
                    }
                }
                else
                {
                    found = FindEventFrameInDatabase(Database, refName, childID, true);
                }
            }
            else if (refName.Equals(".", StringComparison.Ordinal))
            {
                refName = importInfo.ExportedObjectName;
                if (importRoot != null)
                {
                    found = AFObject.FindObject(refName, importRoot) as AFEventFrame;
                    if (found == null && childID != Guid.Empty)
                    {
                        searchByID = true;
                    }
                }
                else
                {
                    found = FindEventFrameInDatabase(Database, refName, childID, true);
                }
            }
            else
            {
                found = FindEventFrameInDatabase(Database, refName, childID, true);
            }

            // If the name lookup under the import root fails, the ID is tried, limited to this
            // database.
            if (searchByID)
            {
                found = FindEventFrame(this.PISystem, childID);
                if (found != null && found.Database.ID != Database.ID)
                {
                    found = null;
                }
            }
            return found;
        }

        #endregion Import

        #region Check permission/support

        [System.Diagnostics.DebuggerStepThrough]
        internal static bool SupportsAnalysisGeneratedEventFrames(PISystem system)
        {
            // Analysis-generated frames need at least this server compatibility number.
            return system.ServerCompatibilityNumber >= 2600000;
        }

        [System.Diagnostics.DebuggerStepThrough]
        private void CheckLockEventFramePermission()
        {
            if (this.PISystem != null && this.PISystem.ServerCompatibilityNumber < 2600000)
            {
                throw new NotSupportedException(AFSupport.FormatString(
                    Properties.Resources.ERR_EVENTFRAME_LOCK_NOT_SUPPORTED,
                    this.PISystem.Name));
            }
            CheckAdminPermission();
        }

        [System.Diagnostics.DebuggerStepThrough]
        private void CheckCanBeAcknowledged()
        {
            PISystem.CheckFeatureSupported(this.Database, PISystemFeatures.EventFrameAcknowledgement, true);

            if (!this.CanBeAcknowledged)
            {
                throw new InvalidOperationException(
                    AFSupport.FormatString(Properties.Resources.ERR_EVENTFRAME_CANBEACKNOWLEDGED_DISABLED, FriendlyName()));
            }
            this.CheckAnnotatePermission(true);
        }

        private static void CheckEndTimeSearchSupported(PISystem system)
        {
            if (system != null)
            {
                system.CheckFeatureSupported(PISystemFeatures.EndTimeSearch, true);
            }
        }

        private static void CheckInProgressSearchSupported(PISystem system)
        {
            if (system != null)
            {
                system.CheckFeatureSupported(PISystemFeatures.InProgressSearch, true);
            }
        }

        private bool IsAttributeValueCaptureEnabled
        {
            get { return this.PISystem == null || this.PISystem.Supports(PISystemFeatures.EFAttributeValueCapture); }
        }

        #endregion

        #region Private helpers

        private AFReferenceType ChildReferenceType(AFEventFrame child)
        {
            AFReferenceType type = null;
            if (child.ParentID == ID)
            {
                type = child.GetParentReferenceType(true);
            }
            else if (child.Parent2ID == ID)
            {
                type = child.GetParent2ReferenceType(true);
            }
            return type;
        }

        internal void AddElementReference(AFElement subElement, bool inLoad)
        {
            bool needRaiseEvents = InitEventItems();
            try
            {
                if (!inLoad)
                {
                    // The contents are marked dirty only if the frame was not already dirty.
                    AutoCheckOut(setDirty: !this.IsDirty);

                    // The element collection becomes a strong reference while references change,
                    // so it is not collected before check-in.
                    _elements?.ConvertToStrongReference();
                }

                dcElementReference newRef = new dcElementReference();
                newRef.RowID = AFGuid.NewReferenceGuid(subElement);
                newRef.ID = subElement.ID;

                // The first element referenced becomes the primary element if none is set.
                if (this.PrimaryReferencedElementID == Guid.Empty)
                {
                    // this is primary referenced element if not already set
                    this.PrimaryReferencedElementID = subElement.ID;
                }

                if (_elementReferences == null)
                {
                    _elementReferences = new dcElementReference[1];
                    _elementReferences[0] = newRef;
                }
                else
                {
                    // The array grows by one on each add, so n adds copy O(n squared) entries in
                    // total.
                    int oldCount = _elementReferences.Length;
                    dcElementReference[] tmp = new dcElementReference[oldCount + 1];
                    _elementReferences.CopyTo(tmp, 0);
                    _elementReferences = tmp;
                    _elementReferences[oldCount] = newRef;
                }
                _hasChildElements = true;
            }
            finally
            {
                RaiseEventItems(needRaiseEvents);
            }
        }

        internal void RemoveElementReference(Guid id, bool inLoad)
        {
            if (_elementReferences != null)
            {
                bool needRaiseEvents = InitEventItems();
                try
                {
                    if (!inLoad)
                    {
                        AutoCheckOut(setDirty: !this.IsDirty);

                        _elements?.ConvertToStrongReference();
                    }

                    List<dcElementReference> newRefs = new List<dcElementReference>();
                    foreach (dcElementReference reference in _elementReferences)
                    {
                        if (reference.ID != id)
                        {
                            newRefs.Add(reference);
                        }
                        else
                        {
                            // Removing an element reference flags the database for a refresh,
                            // which UndoCheckOut then performs.
                            this.DatabaseRefreshRequired = true;
                        }
                    }
                    if (newRefs.Count > 0)
                    {
                        _elementReferences = newRefs.ToArray();
                    }
                    else
                    {
                        // An empty list is stored as null together with a cleared flag, so
                        // HasChildElements reports false.
                        _elementReferences = null;
                        _hasChildElements = false;
                    }

                    // Removing the primary element clears both its ID and cached object; no other
                    // reference is promoted.
                    if (this.PrimaryReferencedElementID == id)
                    {
                        this.PrimaryReferencedElementID = Guid.Empty;
                        this.MyPrimaryReferencedElement = null;
                    }
                }
                finally
                {
                    RaiseEventItems(needRaiseEvents);
                }
            }
        }

        internal bool AddEventFrameReference(AFEventFrame subEventFrame)
        {
            bool needRaiseEvents = InitEventItems();
            try
            {
                dcEventFrameHeader newRef = new dcEventFrameHeader();
                newRef.ID = subEventFrame.ID;
                newRef.Name = subEventFrame.Name;
                newRef.Description = subEventFrame.Description;

                if (subEventFrame.Security != null)
                {
                    subEventFrame.Security.SetSecurityInfo(newRef);
                }
                if (subEventFrame.Database != null)
                {
                    newRef.DatabaseID = subEventFrame.Database.ID;
                }
                if (subEventFrame.CheckOutInfo != null)
                {
                    newRef.CheckOutTime = (DateTime)subEventFrame.CheckOutInfo.CheckOutTime;
                    newRef.CheckOutUserName = subEventFrame.CheckOutInfo.UserName;
                    newRef.CheckOutMachineName = subEventFrame.CheckOutInfo.MachineName;
                    newRef.IsCheckedOutToMe = subEventFrame.CheckOutInfo.IsCheckedOutToMe;
                }
                if (subEventFrame.AFTransactable != null)
                {
                    newRef.RevisionNumber = subEventFrame.AFTransactable.RevisionNumber;
                    newRef.ModifiedDate = (DateTime)subEventFrame.AFTransactable.ModifyDate;
                }
                newRef.StartTime = (DateTime)subEventFrame.StartTime;
                newRef.EndTime = (DateTime)subEventFrame.EndTime;

                if (subEventFrame.DefaultAttribute != null)
                {
                    newRef.DefaultAttributeID = subEventFrame.DefaultAttribute.ID;
                }
                newRef.HasChildEventFrames = subEventFrame.HasChildEventFrames;
                newRef.HasChildElements = subEventFrame.HasChildElements;
                newRef.IsRoot = subEventFrame.IsRoot;
                newRef.ParentID = subEventFrame.ParentID;
                newRef.ParentReferenceTypeID = subEventFrame.ParentReferenceTypeID;
                newRef.Parent2ID = subEventFrame.Parent2ID;
                newRef.Parent2ReferenceTypeID = subEventFrame.Parent2ReferenceTypeID;

                if (subEventFrame.Template != null)
                {
                    newRef.PrimaryTemplateID = subEventFrame.Template.ID;
                }

                newRef.CategoriesString = subEventFrame.CategoriesString;
                newRef.PrimaryReferencedElement = subEventFrame.PrimaryReferencedElementID;

                // The return value reports whether this frame had no element references before the
                // child was added.
                bool returnValue = !this._hasChildElements;
                // Adding a child frame always marks this frame as having children, so its
                // EventFrames collection will load from the server.
                _hasChildEventFrames = true;

                return returnValue;
            }
            finally
            {
                RaiseEventItems(needRaiseEvents);
            }
        }

        internal override bool RemoteUpdateData(bool checkOut, bool raiseEvents, bool inLoad, out bool alreadyCheckedOut)
        {
            // Query object info from server
            dcEventFrame dcEventFrame;
            using (AFSerialProxy proxy = this.GetProxy())
            {
                dcEventFrame = proxy.GetEventFrame(this.ID, this.GetMyName(), checkOut, out alreadyCheckedOut);
            }

            if (dcEventFrame != null)
            {
                // Update all fields with server info
                return UpdateData(dcEventFrame, dcEventFrame.Header, raiseEvents, inLoad);
            }

            // Create from query failed.  No object on server.
            if (AFETWTrace.IsCacheVerboseEnabled)
            {
                AFETWTrace.Write(Properties.NonTranslatable.ETW_ATTEMPT_LOAD_DELETED_OBJECT, this);
            }
            // A frame the server no longer has is marked deleted locally, removed from the cache,
            // and a Delete change plus a removal from the parent or database are queued. Returns
            // true because the local state changed.
            IsDeleted = true;
            this.PISystem.Manager.EventFrames.RemoveObject(this, true);
            //Track that this has been deleted
            this.AddChangedEvent(AFChangeAction.Delete);

            if (Database != null)
            {
                AFEventFrame parent = _parents.GetParent1(Database);
                Database.AddSubObjectChangedEvent(AFChangeAction.SubObjectRemove, this.Identity, this.ID, parent != null ? parent.ID : Guid.Empty);
            }
            return true;
        }

        internal override void RemoteAddReferencedObjects(AFProcessChangesList changesList)
        {
            if (this.PISystem == null)
            {
                return;
            }
            base.RemoteAddReferencedObjects(changesList);

            AFReferenceType reference;
            AFTime queryDate = AFVersion.GetQueryDate(this);

            // Add all of the elements which have references
            changesList.AddReferenceIfNew(this.Analysis);

            if (_elementReferences != null && _elementReferences.Length > 0)
            {
                List<dcElementReference> alrList = new List<dcElementReference>();
                foreach (dcElementReference elemRef in _elementReferences)
                {
                    bool needToAdd = false;
                    AFElement elem = this.PISystem.Manager.Elements.FindObject(queryDate, elemRef.ID, true);
                    changesList.AddReferenceIfNew(elem);

                    // A referenced element found in the cache but deleted is dropped from the
                    // reference list; elements not in the cache are kept.
                    if (elem != null && elem.IsDeleted)
                    {
                        needToAdd = true;
                    }

                    if (!needToAdd)
                    {
                        alrList.Add(elemRef);
                    }
                }
                _elementReferences = alrList.ToArray();
            }

            changesList.AddReferenceIfNew(GetParentReferenceType(true));
            changesList.AddReferenceIfNew(GetParent2ReferenceType(true));

            // Check loaded sub event frames
            if (_eventFrames != null && EventFrames.IsLoaded)
            {
                IEnumerator<AFEventFrame> enumerator = EventFrames.GetLoadedObjectsEnumerator();
                while (enumerator.MoveNext())
                {
                    AFEventFrame eventFrame = enumerator.Current;
                    if (eventFrame != null)
                    {
                        reference = ChildReferenceType(eventFrame);
                        changesList.AddReferenceIfNew(reference);
                        changesList.AddReferenceIfNew(eventFrame);
                    }
                }
            }
        }

        internal override void RemoteCheckIn()
        {
            // Temporary frames are never stored on the server.
            if (this.IsTemporary)
            {
                throw new InvalidOperationException(
    AFSupport.FormatString(Properties.Resources.ERR_CANNOT_CHECKIN_TEMPOBJECT, FriendlyName()));
            }

            // A deleted frame is sent only as an identity in the deleted list; no data is sent.
            if (IsDeleted)
            {
                // Deleted root level, delete directly from Database
                dcObjectIdentity changes = new dcObjectIdentity(this);
                RemoteCheckInEventFrame(Database, null, new dcObjectIdentity[] { changes });
                return;
            }

            dcEventFrame changes2 = new dcEventFrame();
            changes2.Header = new dcEventFrameHeader();

            GetChanges(changes2, changes2.Header);

            RemoteCheckInEventFrame(Database, new dcEventFrame[] { changes2 }, null);
        }

        internal static IList<AFObject> RemoteApplyChangesEventFrame(AFDatabase database, dcEventFrame[] changes, dcObjectIdentity[] deletedIdentities)
        {
            dcObjectIdentity[] newCheckedOutObjects;
            IList<AFObject> list;
            int[] newLockObjectIndexes;
            long[] newRevLong;
            DateTime modifyDate;       // Output variable to use in updating changed Revs
            using (AFSerialProxy proxy = database.GetProxy())
            {
                newLockObjectIndexes = proxy.ApplyChangesEventFrame(changes, deletedIdentities, out newCheckedOutObjects, out newRevLong, out modifyDate);
            }

            list = UpdateCheckedInObjects(database.PISystem, AFVersion.GetQueryDate(database), newCheckedOutObjects, modifyDate);
            AFObject.UpdateChangedObjects(database.PISystem, false, false, changes, deletedIdentities, newLockObjectIndexes, newRevLong, modifyDate);
            return list;
        }

        internal static void RemoteCheckInEventFrame(AFDatabase database, dcEventFrame[] changes, dcObjectIdentity[] deletedIdentities)
        {
            bool lockingEnabled;
            int[] newLockObjectIndexes;
            long[] newRevisions;
            DateTime modifyDate;       // Output variable to use in updating changed Revs
            using (AFSerialProxy proxy = database.GetProxy())
            {
                newLockObjectIndexes = proxy.CheckInEventFrame(changes, deletedIdentities, out lockingEnabled, out newRevisions, out modifyDate);
            }

            AFObject.UpdateChangedObjects(database.PISystem, true, lockingEnabled, changes, deletedIdentities, newLockObjectIndexes, newRevisions, modifyDate);
        }

        internal static IList<AFObject> UpdateCheckedInObjects(PISystem system, AFTime queryDate, dcObjectIdentity[] checkedInObjects, DateTime modifyDate)
        {
            if (AFETWTrace.IsServerEnabled)
            {
                AFETWTraceBuffer buff = new AFETWTraceBuffer();
                buff.Indent();
                object[] array = checkedInObjects;
                AFETWTrace.AddObjectArray(buff, array, Properties.NonTranslatable.ETW_CHECKEDIN_OBJECTS);
                buff.Flush();
            }

            IList<AFObject> returnList = null;
            if (checkedInObjects != null && checkedInObjects.Length != 0)
            {
                foreach (dcObjectIdentity id in checkedInObjects)
                {
                    AFObject obj = system.Manager.FindObject(queryDate, AFSerialize.DCTopObjectToAFIdentity((int)id.Type), id.ID);
                    if (obj != null)
                    {
                        obj.AfterCheckIn(true, modifyDate);

                        if (returnList == null)
                        {
                            returnList = new List<AFObject>();
                        }

                        returnList.Add(obj);
                    }
                }
            }
            return returnList;
        }

        internal static void UpdateCheckedOutObjects(PISystem system, AFTime queryDate, Guid id, dcObjectIdentity[] checkedOutObjects)
        {
            if (AFETWTrace.IsServerEnabled)
            {
                AFETWTraceBuffer buff = new AFETWTraceBuffer();
                buff.Indent();
                object[] array = checkedOutObjects;
                AFETWTrace.AddObjectArray(buff, array, Properties.NonTranslatable.ETW_CHECKEDOUT_OBJECTS);
                buff.Flush();
            }

            if (checkedOutObjects != null && checkedOutObjects.Length != 0)
            {
                List<Guid> eventFrameIDs = new List<Guid>(checkedOutObjects.Length);

                foreach (dcObjectIdentity ident in checkedOutObjects)
                {
                    // Found out that notification is a threaded call.  Item may already be refreshed without notification.
                    // All kinds of event frames use the event frame table, whose type is 9.
                    if (ident.ID != id && ident.Type == 9)
                    {
                        eventFrameIDs.Add(ident.ID);
                    }
                }

                if (eventFrameIDs.Count == 0)
                {
                    return;
                }

                dcEventFrame[] eventFrameData;
                using (AFSerialProxy proxy = system.GetProxy())
                {
                    eventFrameData = proxy.GetEventFrames(eventFrameIDs.ToArray(), false);
                }

                if (eventFrameData != null)
                {
                    foreach (dcEventFrame eventFrame in eventFrameData)
                    {
                        if (eventFrame != null)
                        {
                            AFEventFrame eventFrameObj = system.Manager.EventFrames.FindObject(queryDate, eventFrame.Header.ID);
                            // A locally modified frame is not overwritten with server data.
                            if (eventFrameObj != null && eventFrameObj.IsDirty == false)
                            {
                                eventFrameObj.UpdateData(eventFrame, eventFrame.Header, true, true);
                                eventFrameObj.AddChangedEvent(AFChangeAction.CheckOut);
                            }
                        }
                    }
                }
            }
        }

        internal override void GetChanges(IdcObjectData changes, IdcObjectHeader header, AFCollection parentCollection = null, int idx = 0)
        {
            base.GetChanges(changes, header, parentCollection, idx);

            // Additional fields to add to lists
            if (parentCollection == null || !parentCollection.IsRefCollection)
            {
                ((header as IdcEventFrameHeader)).HasChildEventFrames = _hasChildEventFrames;
                ((header as IdcEventFrameHeader)).HasChildElements = _hasChildElements;
                ((header as IdcEventFrameHeader)).IsLocked = _isLocked;
                ((header as IdcEventFrameHeader)).AreValuesCaptured = _areValuesCaptured;
                ((header as IdcEventFrameHeader)).StartTime = _startTime.UtcTime;
                ((header as IdcEventFrameHeader)).EndTime = _endTime.UtcTime;
                ((header as IdcEventFrameHeader)).AnalysisID = AnalysisID;

                if (header is dcEventFrameHeader headerInfo)
                {
                    headerInfo.IsRoot = _isRoot;
                    headerInfo.ParentID = ParentID;
                    headerInfo.Parent2ID = Parent2ID;
                    headerInfo.ParentReferenceTypeID = ParentReferenceTypeID;
                    headerInfo.Parent2ReferenceTypeID = Parent2ReferenceTypeID;
                    headerInfo.PrimaryReferencedElement = PrimaryReferencedElementID;
                    headerInfo.AFSeverity = _severity;
                    headerInfo.AcknowledgedBy = _acknowledgedBy;
                    headerInfo.AcknowledgedDate = _acknowledgedDate.UtcTime;
                    headerInfo.CanBeAcknowledged = _canBeAcknowledged;
                }

                if (!IsDeleted && changes is dcEventFrame efdataObj)
                {
                    efdataObj.ReferencedElements = _elementReferences;
                }
            }
        }

        internal override bool UpdateHeader(IdcObjectData data, IdcObjectHeader header)
        {
            int oldRevisionNumber = AFTransactable.RevisionNumber;
            bool hasParentsOld = _hasChildEventFrames;
            bool hasElemsOld = _hasChildElements;

            // The child flags are read before the base update because UpdateHeaderImplementation
            // overwrites them; comparing old and new shows whether children were added or removed
            // on the server.
            bool anyChange = base.UpdateHeader(data, header);

            if (_eventFrames != null)
            {
                AFEventFrames childCollection = EventFrames;
                if (childCollection.IsLoaded)
                {
                    // If the data was loaded, detect if child objects have been
                    // added or deleted and update the state of the collection
                    if (hasParentsOld != _hasChildEventFrames)
                    {
                        // The flag went from set to clear and nothing is loaded, so the empty
                        // collection is marked current instead of being reloaded.
                        if (!_hasChildEventFrames && childCollection.GetCount() == 0)
                        {
                            childCollection.SetLastCollUpdate();
                        }
                        else
                        {
                            childCollection.ResetLastCollUpdate();
                        }
                    }
                    else
                    {
                        // No field changed and the revision did not move forward, so the loaded
                        // collection is still accurate and only its timestamp is renewed. A
                        // collection already flagged for reload is left flagged.
                        if (!anyChange && oldRevisionNumber >= AFTransactable.RevisionNumber && !childCollection.LastCollUpdate.IsReload)
                        {
                            // Then just update the time of the collection - information is up to date.
                            childCollection.SetLastCollUpdate();
                        }
                    }
                }
            }

            if (_elements != null)
            {
                AFElements childCollection = ReferencedElements;
                if (childCollection.IsLoaded)
                {
                    // If the data was loaded, detect if child objects have been
                    // added or deleted and update the state of the collection.
                    // Need to detect LastChange effects.
                    if (hasElemsOld != _hasChildElements)
                    {
                        // Done this way so that we don't need to force a refresh for child.
                        if (!_hasChildElements && childCollection.GetCount() == 0)
                        {
                            childCollection.SetLastCollUpdate();
                        }
                        else
                        {
                            childCollection.ResetLastCollUpdate();
                        }
                    }
                    else
                    {
                        if (!anyChange && oldRevisionNumber >= AFTransactable.RevisionNumber && !childCollection.LastCollUpdate.IsReload)
                        {
                            // Then just update the time of the collection - information is up to date.
                            childCollection.SetLastCollUpdate();
                        }
                    }
                }
            }
            return anyChange;
        }


        internal override bool UpdateHeaderImplementation(IdcObjectData data, IdcObjectHeader header)
        {
            // Keep track of if data has change for the object.
            bool changed = base.UpdateHeaderImplementation(data, header);

            if (header is IdcEventFrameHeader newData)
            {
                // The child flags are taken from the header without marking a change; UpdateHeader
                // compares them with the values it saved beforehand to decide whether the loaded
                // child collections must be reset.
                _hasChildEventFrames = newData.HasChildEventFrames;
                _hasChildElements = newData.HasChildElements;

                if (_isLocked != newData.IsLocked)
                {
                    SetBool(ref changed);
                    _isLocked = newData.IsLocked;
                }

                // When the connected server cannot capture attribute values, a captured flag
                // coming from the server is forced to false before the comparison below, so the
                // local flag never reports captured values the server cannot hold.
                if (newData.AreValuesCaptured && !this.IsAttributeValueCaptureEnabled)
                {
                    newData.AreValuesCaptured = false;
                }

                if (_areValuesCaptured != newData.AreValuesCaptured)
                {
                    SetBool(ref changed);
                    _areValuesCaptured = newData.AreValuesCaptured;
                }

                if (AnalysisID != newData.AnalysisID)
                {
                    SetBool(ref changed);
                    AnalysisID = newData.AnalysisID;
                }

                AFTime afdate = (AFTime)newData.StartTime;
                // Server times are compared with a tolerance of 0.003 rather than exactly, so a
                // value that went through the wire and came back a few milliseconds off is not
                // counted as a change and does not raise a change event.
                if (!_startTime.Equals(afdate, 0.003))
                {
                    SetBool(ref changed);
                    _startTime = afdate;
                }

                afdate = (AFTime)newData.EndTime;
                if (!_endTime.Equals(afdate, 0.003))
                {
                    SetBool(ref changed);
                    _endTime = afdate;
                }

                dcEventFrameHeader dcEventFrame = header as dcEventFrameHeader;
                if (dcEventFrame != null)
                {
                    // Set up parents.
                    if (_isRoot != dcEventFrame.IsRoot)
                    {
                        SetBool(ref changed);
                        _isRoot = dcEventFrame.IsRoot;
                    }

                    if ((ParentID != dcEventFrame.ParentID) ||
                        (ParentReferenceTypeID != dcEventFrame.ParentReferenceTypeID))
                    {
                        SetBool(ref changed);
                        // Parent slot 1 is rebuilt from the header's ID and a deferred reference
                        // type, so the reference type object is only resolved when it is first
                        // read.
                        _parents = _parents.WithParent1(
                            dcEventFrame.ParentID,
                            this.Database.DeferredReferenceTypeLookup[dcEventFrame.ParentReferenceTypeID]);
                    }

                    if ((Parent2ID != dcEventFrame.Parent2ID) ||
                        (Parent2ReferenceTypeID != dcEventFrame.Parent2ReferenceTypeID))
                    {
                        SetBool(ref changed);
                        _parents = _parents.WithParent2(
                            dcEventFrame.Parent2ID,
                            this.Database.DeferredReferenceTypeLookup[dcEventFrame.Parent2ReferenceTypeID]);
                    }

                    if (PrimaryReferencedElementID != dcEventFrame.PrimaryReferencedElement)
                    {
                        SetBool(ref changed);
                        PrimaryReferencedElementID = dcEventFrame.PrimaryReferencedElement;
                        // The cached element is dropped whenever the ID changes, so the
                        // PrimaryReferencedElement getter looks it up again by the new ID.
                        MyPrimaryReferencedElement = null;
                    }

                    if (_severity != dcEventFrame.AFSeverity)
                    {
                        SetBool(ref changed);
                        _severity = dcEventFrame.AFSeverity;
                    }

                    if (this._canBeAcknowledged != dcEventFrame.CanBeAcknowledged)
                    {
                        SetBool(ref changed);
                        _canBeAcknowledged = dcEventFrame.CanBeAcknowledged;
                    }

                    if (!AFSupport.StringCompare(_acknowledgedBy, dcEventFrame.AcknowledgedBy, true))
                    {
                        SetBool(ref changed);
                        _acknowledgedBy = dcEventFrame.AcknowledgedBy;
                    }

                    afdate = (AFTime)dcEventFrame.AcknowledgedDate;
                    if (!_acknowledgedDate.Equals(afdate, 0.003))
                    {
                        SetBool(ref changed);
                        _acknowledgedDate = afdate;
                    }
                }
            }

            // Security and check-out info are applied whether or not any event frame field
            // changed, and they never set the changed flag.
            _security.UpdateSecurityInfo(header as IdcSecurityHeader);
            _transactable.UpdateCheckOutInfo(header as IdcCheckOutInfoHeader);

            return changed;
        }

        internal override bool UpdateData(IdcObjectData data, IdcObjectHeader header, bool raiseEvents, bool inLoad)
        {
            int oldRevNumber = AFTransactable.RevisionNumber;
            bool changed = base.UpdateData(data, header, raiseEvents, inLoad);

            if (data is dcEventFrame)
            {
                dcEventFrame dcEvents = data as dcEventFrame;
                _elementReferences = dcEvents.ReferencedElements;

                // Child collections are reset only when the server revision moved forward;
                // reloading data at the same revision keeps the loaded children.
                if (oldRevNumber < AFTransactable.RevisionNumber)
                {
                    if (_hasChildEventFrames && _eventFrames != null)
                    {
                        AFEventFrames childCollection = EventFrames;
                        // A collection that is already reset is skipped, so repeated updates do
                        // not reset it again.
                        if (childCollection.IsLoaded && !childCollection.LastCollUpdate.IsReset)
                        {
                            childCollection.ResetLastCollUpdate();
                        }
                    }

                    if (_hasChildElements && _elements != null)
                    {
                        AFElements childCollection = ReferencedElements;
                        if (childCollection.IsLoaded && !childCollection.LastCollUpdate.IsReset)
                        {
                            childCollection.ResetLastCollUpdate();
                        }
                    }
                }
            }
            return changed;
        }

        internal override IdcBaseElement CreateDataObject()
        {
            return new dcEventFrame();
        }

        internal static void LoadReferencedObjects(PISystem system, ICollection<Guid> ids, AFTime queryDate, List<AFObject> objList = null, IList<AFEventFrame> loadedList = null, bool refreshOnly = false)
        {
            if (ids == null || ids.Count <= 0)
            {
                return;
            }

            HashSet<Guid> idAnalysisList = new HashSet<Guid>();
            HashSet<Guid> idElementList = new HashSet<Guid>();
            HashSet<Guid> idLookup = null;

            bool hasLoadCollection = loadedList != null;
            int curLoadPos = 0;

            int remainingCount = ids.Count;
            // IDs are sent to the server in pages of at most CollectionPageSize. For example, 2500
            // IDs with a page size of 1000 go as 1000, 1000 and then a smaller array of 500.
            Guid[] idArray = new Guid[Math.Min(remainingCount, AFGlobalSettings.CollectionPageSize)];

            IEnumerator<Guid> enumerator = ids.GetEnumerator();
            
            if (!refreshOnly)
            {
                if (hasLoadCollection == false)
                {
                    loadedList = new List<AFEventFrame>(ids.Count);
                }

                if (objList == null)
                {
                    objList = new List<AFObject>();
                }

                idLookup = new HashSet<Guid>();
            }

            do
            {
                // The last page gets a smaller array so no stale IDs from the previous page are
                // sent.
                if (remainingCount < idArray.Length)
                {
                    idArray = new Guid[remainingCount];
                }

                // GetNextIDChunk will fill idArray on return.
                if (!AFSupport.GetNextIDChunck(enumerator, idArray))
                {
                    break;
                }

                // The count drops by the page size before the call, so the loop ends even when the
                // server returns fewer rows than requested.
                remainingCount -= idArray.Length;

                Guid lastAnalysisID = Guid.Empty;

                dcEventFrame[] dataArray;
                using (AFSerialProxy proxy = system.GetProxy())
                {
                    dataArray = proxy.GetEventFrames(idArray, false);
                }

                if (dataArray != null && dataArray.Length > 0)
                {
                    if (!refreshOnly)
                    {
                        AFElement.LoadReferencedTemplates(system, dataArray, queryDate, objList);
                    }

                    // Server rows are matched to requested IDs by position, and processing stops
                    // at the shorter of the two arrays.
                    for (int dataIndex = 0; dataIndex < idArray.Length && dataIndex < dataArray.Length; ++dataIndex)
                    {
                        if (hasLoadCollection)
                        {
                            // With a caller list, entries before the first null slot were already
                            // loaded; their references are collected once, and curLoadPos is left
                            // at the first slot to fill.
                            for (; curLoadPos < loadedList.Count; curLoadPos++)
                            {
                                AFEventFrame loadedEventFrame = loadedList[curLoadPos];
                                if (loadedEventFrame == null)
                                {
                                    break;
                                }
                                loadedEventFrame.GetReferencedObjects(system, ref lastAnalysisID,
                                    idLookup, idElementList, idAnalysisList, objList, queryDate);
                            }
                        }

                        var data = dataArray[dataIndex];

                        // A row without an ID means the server no longer has that frame, so any
                        // cached copy is marked deleted, removed from the manager and a Delete
                        // change is queued.
                        if ((data?.Header?.ID ?? Guid.Empty) == Guid.Empty)
                        {
                            AFEventFrame item = system.Manager.EventFrames.FindObject(queryDate, idArray[dataIndex], true);
                            if (item != null && item.IsDeleted == false)
                            {
                                if (AFETWTrace.IsCacheVerboseEnabled)
                                {
                                    AFETWTrace.Write(Properties.NonTranslatable.ETW_ATTEMPT_LOAD_DELETED_OBJECT, item);
                                }
                                item.IsDeleted = true;
                                system.Manager.EventFrames.RemoveObject(item, true);
                                // This object was deleted from the server.  So need to track that this has been deleted.
                                item.AddChangedEvent(AFChangeAction.Delete);
                            }
                            if (hasLoadCollection)
                            {
                                // The caller's list shrinks by one for each deleted frame, so the
                                // positions of later entries shift down by one.
                                loadedList.RemoveAt(curLoadPos);
                            }
                        }
                        else
                        {
                            AFEventFrame eventFrame = system.Manager.EventFrames.FindObject(queryDate, data.Header.ID, true);

                            if (eventFrame != null)
                            {
                                eventFrame.AFTransactable.Load(data);

                                // In the refresh case, all of these reference objects would have to
                                // have been loaded, and we only care about reloading the template
                                // related objects and the primary object.
                                if (refreshOnly)
                                {
                                    // When only refreshing, the existing object is reloaded and
                                    // AfterRefresh resets its child collections; no references are
                                    // collected.
                                    eventFrame.AfterRefresh(true);
                                }
                            }
                            else
                            {
                                eventFrame = Create<AFEventFrame>(system, null, null, data, data.Header,
                                    queryDate, null, true, true);
                                if (eventFrame == null)
                                {
                                    if (AFETWTrace.IsCacheVerboseEnabled)
                                    {
                                        AFETWTrace.Write(Properties.NonTranslatable.ETW_ATTEMPT_LOAD_DELETED_OBJECT, eventFrame);
                                    }
                                    continue; // It is already deleted
                                }
                            }

                            if (!refreshOnly)
                            {
                                if (hasLoadCollection)
                                {
                                    // The loaded frame fills the next empty slot of the caller's
                                    // list, so the list keeps the caller's order.
                                    loadedList[curLoadPos++] = eventFrame;
                                }
                                else
                                {
                                    loadedList.Add(eventFrame);
                                }
                                eventFrame.GetReferencedObjects(system, ref lastAnalysisID, idLookup,
                                    idElementList, idAnalysisList, objList, queryDate);
                            }

                            objList?.Add(eventFrame);
                        }
                    }
                }
            } while (remainingCount > 0);

            if (!refreshOnly)
            {
                // Analyses load before elements because they add their target elements to
                // idElementList.
                if (idAnalysisList.Count > 0)
                {
                    AFAnalysis.LoadReferencedObjects(system, idAnalysisList, queryDate, objList,
                        idLookup, idElementList, null, false);
                }
                if (idElementList.Count > 0)
                {
                    AFElement.LoadReferencedObjects(system, idElementList, queryDate, objList, null, false);
                }

                // Links between objects are set only after every batch has loaded, so each
                // reference can be found in the manager.
                foreach (AFObject loadedObj in objList)
                {
                    loadedObj.SetReferencedObjects(system, queryDate);
                }
            }

        }

        internal override void SetReferencedObjects(PISystem system, AFTime queryDate)
        {
            // Set the collection elements with the referenced elements
            ReferencedElements.LoadReferences(_elementReferences);

            if (this.PrimaryReferencedElementID != Guid.Empty)
            {
                MyPrimaryReferencedElement = ReferencedElements[this.PrimaryReferencedElementID];
            }

            // Do this last in case event frame created by analysis - we want to use the one that
            // went into the collection.
            if (_analysisOrID is Guid id)
            {
                if (id != Guid.Empty)
                {
                    AFAnalysis analysis = system.Manager.Analyses.FindObject(queryDate, id);
                    if (analysis != null)
                    {
                        _analysisOrID = analysis;
                    }
                }
            }
        }

        private void GetReferencedObjects(PISystem system, ref Guid lastAnalysisID, HashSet<Guid> idLookup,
            HashSet<Guid> idElementList, HashSet<Guid> idAnalysisList, List<AFObject> objList, AFTime queryDate)
        {
            // Add analysis, which is for event frames that were created from analysis
            Guid currentAnalysisID = (_analysisOrID is Guid id) ? id : Guid.Empty;
            // lastAnalysisID skips the set lookup when consecutive frames share an analysis, which
            // is the usual case for frames generated by one analysis.
            if (currentAnalysisID != Guid.Empty && currentAnalysisID != lastAnalysisID)
            {
                lastAnalysisID = (Guid)this._analysisOrID;
                if (!idAnalysisList.Contains(lastAnalysisID))
                {
                    AFAnalysis analysis = system.Manager.Analyses.FindObject(queryDate, lastAnalysisID, true);
                    idLookup.Add(lastAnalysisID);
                    // An analysis that is missing or not loaded is queued for batch loading; a
                    // loaded one goes straight into objList, and a loaded but deleted one goes
                    // nowhere.
                    if (analysis == null || analysis.IsLoaded == false)
                    {
                        idAnalysisList.Add(lastAnalysisID);
                    }
                    else if (!analysis.IsDeleted)
                    {
                        objList.Add(analysis);
                    }
                    // Target of analysis should always be element/model
                    if (analysis != null && !analysis.IsDeleted && analysis.TargetID != Guid.Empty &&
                        (analysis.TargetType == AFIdentity.Element || analysis.TargetType == AFIdentity.Model) &&
                        !idLookup.Contains(analysis.TargetID))
                    {
                        AFElement element = system.Manager.Elements.FindObject(queryDate, analysis.TargetID, true);
                        idLookup.Add(analysis.TargetID);
                        if (!(element?.IsLoaded == true))
                        {
                            idElementList.Add(analysis.TargetID);
                        }
                        else
                        {
                            objList.Add(element);
                        }
                    }
                }
            }

            if (this._elementReferences != null && this._elementReferences.Length > 0)
            {
                foreach (dcElementReference elementRef in this._elementReferences)
                {
                    // Load the element determining if the element has been loaded
                    // or is in cache.  Skip anything that has been deleted.
                    idElementList.Add(elementRef.ID);
                }
            }
        }

        #endregion Private helpers
    }
}
