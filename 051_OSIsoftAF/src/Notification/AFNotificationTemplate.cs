using System;
using System.Collections;
using System.Collections.Generic;
using System.ComponentModel;
using System.Xml;

using OSIsoft.AF.Analysis;
using OSIsoft.AF.Asset;
using OSIsoft.AF.Service;
using OSIsoft.AF.Support;

namespace OSIsoft.AF.Notification
{
    /// <summary>
    ///     Represents the template for defining the properties of a notification,
    ///     similar to the template of an element in an element template, with
    ///     regard to the properties of the notification being generated.
    /// </summary>
    [Serializable]
    public sealed class AFNotificationTemplate : AFElementTemplate, IComparable<AFNotificationTemplate>
    {
        /// <summary>
        /// Possible values for the AutoCreate property of an AFNotification,
        /// determining whether a notification will be automatically created upon
        /// a change to an analysis.
        /// </summary>
        [TypeConverter(typeof(AFEnumConverter))]
        public enum AutoCreateOption : byte
        {
            /// <summary>
            ///     Do not create a notification when an analysis changes.
            /// </summary>
            DoNotCreate = 0,

            /// <summary>
            ///     Create a notification when an analysis changes.
            /// </summary>
            AutoCreate = 1,

            /// <summary>
            ///     Create a notification and start it when an analysis changes.
            /// </summary>
            AutoCreateAndStart = 2,

            /// <summary>
            ///     Prompt the user to create a notification when an analysis changes.
            /// </summary>
            Prompt = 3
        }

        private AutoCreateOption _autoCreate;
        private Guid _analysisTemplateID;
        private AFPriority _priority;
        private TimeSpan _resendInterval;
        private TimeSpan _expirationPeriod;
        private TimeSpan _nonrepetitionInterval;
        /// <summary>
        /// Duplicate notifications are suppressed by default; export omits this value unless it is
        /// false.
        /// </summary>
        private bool _changeOnly = true;
        private byte _fallingBehindOption;
        private int _minAcknowledgements;
        private AFAnalysisTemplate _analysisTemplate;
        private AFNotificationContacts _notificationContacts;
        private AFNotificationContents _contents;

        private const string XML_AUTOCREATE_COL = "AutoCreate";
        private const string XML_PRIORITY_COL = "Priority";
        private const string XML_RESENDINTERVAL_COL = "ResendInterval";
        private const string XML_EXPIRATIONPERIOD_COL = "ExpirationPeriod";
        /// <summary>
        /// The XML tag keeps this spelling; changing it would stop existing export files from
        /// importing this value.
        /// </summary>
        private const string XML_NONREPETITIONINTERVAL_COL = "NonrepititionInterval";
        private const string XML_CHANGEONLY_COL = "ChangeOnly";
        private const string XML_FALLINGBEHINDOPTION_COL = "FallingBehindOption";
        private const string XML_MINACKNOWLEDGEMENTS_COL = "MinAcknowledgements";

        /// <summary>
        ///     Initialize an instance of the <see cref="AFNotificationTemplate"/> class with
        ///     a descriptive name of "*"
        /// </summary>
        public AFNotificationTemplate()
            : this("*")
        {}

        /// <summary>
        ///     Initialize an instance of the <see cref="AFNotificationTemplate"/> class with
        ///     the assigned name.
        /// </summary>
        /// <param name="name">The template name.</param>
        public AFNotificationTemplate(string name)
            : this(AFGuid.NewGuid(AFIdentity.NotificationTemplate, null), name)
        {}


        /// <summary>
        ///     Initializes a new instance of <see cref="AFNotificationTemplate" />
        ///     with a specific globally unique identifier and name.
        /// </summary>
        /// <param name="id">
        ///     The globally unique identifier for the object being created.
        /// </param>
        /// <param name="name">
        ///     The name of the template.
        /// </param>
        internal AFNotificationTemplate(Guid id, string name)
            : base(AFIdentity.NotificationTemplate, id, name)
        {
            // Elements made from notification templates may add their own attributes beyond those
            // the template defines.
            AllowElementToExtend = true;
        }

        /// <summary>
        ///     Initializes a new instance of <see cref="AFNotificationTemplate" />
        ///     that is a child of a collection and belongs to a particular parent.
        /// </summary>
        /// <param name="parentCollection">
        ///     The collection that will be the parent of this new notification.
        /// </param>
        /// <param name="id">
        ///     The globally unique identifier for the object being created.
        /// </param>
        /// <param name="name">
        ///     The name of the new notification.
        /// </param>
        /// <param name="inLoad">
        /// <see langword="true" /> if the object is being loaded from an external source.
        /// (Not user generated.)
        /// </param>
        internal AFNotificationTemplate(AFCollection parentCollection, Guid id, string name, bool inLoad)
            : base(AFIdentity.NotificationTemplate, parentCollection, id, name, inLoad)
        {}

        /// <summary>
        ///     Initializes a new instance of the <see cref="AFNotificationTemplate" /> class.
        /// </summary>
        /// <param name="system">
        ///     The <see cref="PISystem" /> from which the object is to be fetched.
        /// </param>
        /// <param name="header">
        ///     A partially filled object header that is to be minimally validated before being associated with the returned object.
        /// </param>
        /// <param name="queryDate">
        ///     The effective sourceDate for the object returned in the list.  You may specify a specific sourceDate is time (for example, a time of an archive snapshot event), a time string
        ///     such as <see cref="AFQueryDate.Recorded" /> or an <see cref="TimeContext" />.  If <c>null</c>, time is set to the Asset Framework server's DateTime.Now() method.
        /// </param>
        /// <param name="fullLoad">
        ///     If <c>true</c>, then perform a full load of the notification template during construction.
        /// </param>
        internal AFNotificationTemplate(PISystem system, dcElementTemplateHeader header, OSIsoft.AF.Time.AFTime queryDate, bool fullLoad)
            : base(AFIdentity.NotificationTemplate, system, header, queryDate, fullLoad)
        {}

        /// <summary>
        /// Create dictionaries for the collections.
        /// </summary>
        protected override void CreateSubCollections()
        {
            base.CreateSubCollections();

            // Sub-collections are created only once; a repeated call keeps existing collections
            // and their items.
            if (_notificationContacts == null)
                _notificationContacts = new AFNotificationContacts(AFCollectionType.SubCollection, this);

            if (_contents == null)
                _contents = new AFNotificationContents(AFCollectionType.SubCollection, this);
        }

        /// <summary>
        /// Called by UndoCheckOut to update the state of the analysis template if the analysis
        /// template is also checked out.
        /// </summary>
        /// <param name="wasUpdated">
        ///     <c>true</c> if the state of the checkout has actually changed; <c>false</c> if not.
        /// </param>
        internal override void AfterRefresh(bool wasUpdated)
        {
            base.AfterRefresh(wasUpdated);

            // A refresh may have reset the cache, so the analysis template is looked up without a
            // server call before it is refreshed too.
            if (_analysisTemplate == null)
                _analysisTemplate = GetAnalysisTemplate(false, true);
            if (_analysisTemplate != null)
                _analysisTemplate.Refresh();
        }

        /// <summary>
        ///     Called after CheckIn subroutine.
        /// </summary>
        /// <param name="updateCheckedOutItems">
        ///     <c>true</c> if the CheckOutInfo member variables of this object should be updated; <c>false</c> if not.
        /// </param>
        /// <param name="modifyDate">
        ///     The timestamp of the checkin.
        /// </param>
        internal override void AfterCheckIn(bool updateCheckedOutItems, DateTime modifyDate)
        {
            base.AfterCheckIn(updateCheckedOutItems, modifyDate);
            // A checked-in deletion of the analysis template drops the cached reference so later
            // lookups go by ID.
            if (_analysisTemplate != null && _analysisTemplate.IsDeleted)
                _analysisTemplate = null;
        }

        /// <summary>
        ///     Called after UndoCheckOut subroutine.
        /// </summary>
        /// <param name="databaseLevel">
        ///     <c>true</c> cancel the database level checkout; <c>false</c> will
        ///     undo the checkout of only this object.
        /// </param>
        /// <param name="updateCheckedOutItems">
        ///     <c>true</c> if the CheckOutInfo member variables of checked out objects should be updated; <c>false</c> if not.
        /// </param>
        /// <param name="force">
        ///     If <c>true</c> bypass the undo checkout in progress flag to prevent a recursive UndoCheckOut.
        /// </param>
        /// <param name="context">
        ///     A user defined arbitrary object that is for use in the undo operation.
        /// </param>
        internal override void AfterUndoCheckOut(bool databaseLevel, bool updateCheckedOutItems, bool force, object context)
        {
            base.AfterUndoCheckOut(databaseLevel, updateCheckedOutItems, force, context);

            // Undoing this check-out also undoes the analysis template's check-out, which is only
            // done when it is checked out.
            if (_analysisTemplate == null)
                _analysisTemplate = GetAnalysisTemplate(false, true);

            if ((_analysisTemplate != null) && (_analysisTemplate.CheckOutInfo != null))
            {
                _analysisTemplate.UndoCheckOut(force);
            }
        }

        /// <summary>
        ///     Compares two notification templates based the object names.
        /// </summary>
        /// <param name="other">
        ///     The other notification template
        /// </param>
        int IComparable<AFNotificationTemplate>.CompareTo(AFNotificationTemplate other)
        {
            // Ordering is by object name through the inherited comparison.
            return CompareTo(other);
        }


        /// <summary>
        /// Finds the notification  template with the specified ID.
        /// </summary>
        /// <param name="system">
        ///     The <see cref="PISystem" /> from which the object is to be fetched.
        /// </param>
        /// <param name="id">
        ///     The ID of the object to retrieve.
        /// </param>
        /// <returns>
        ///     The specified object, or <c>null</c> if it does not exist.
        /// </returns>
        /// <exception cref="System.ArgumentNullException">
        ///     <paramref name="system" /> is <c>null</c>.
        /// </exception>
        public static AFNotificationTemplate FindNotificationTemplate(PISystem system, Guid id)
        {
            // With no date given, the latest version of the template is returned.
            return FindNotificationTemplate(system, id, OSIsoft.AF.Time.AFTime.MaxValue);
        }

        /// <summary>
        /// Finds the notification  template with the specified ID.
        /// </summary>
        /// <param name="system">
        ///     The <see cref="PISystem" /> from which the object is to be fetched.
        /// </param>
        /// <param name="id">
        ///     The ID of the object to retrieve.
        /// </param>
        /// <param name="queryDate">
        ///     The effective query date for the object returned.  You may specify a specific query date is time (for example, a time of an archive snapshot event), a time string
        ///     such as <see cref="AFQueryDate.Recorded" /> or an <see cref="TimeContext" />.  Note this returns the element template version with the latest
        ///     timestamp that is less than or equal to the specified query date.
        /// </param>
        /// <returns>
        ///     The specified object, or <c>null</c> if it does not exist.
        /// </returns>
        /// <exception cref="System.ArgumentNullException">
        ///     <paramref name="system" /> is <c>null</c>.
        /// </exception>
        public static AFNotificationTemplate FindNotificationTemplate(PISystem system, Guid id, object queryDate)
        {
            // Returns null both when no template has the ID and when the ID belongs to an element
            // template that is not a notification template.
            return FindElementTemplate(system, id, queryDate) as AFNotificationTemplate;
        }

        /// <summary>
        /// Indicates when to automatically create notifications.
        /// </summary>
        public AutoCreateOption AutoCreate
        {
            [System.Diagnostics.DebuggerStepThrough]
            get { LoadHeader(true); return _autoCreate; }
            set
            {
                // Setters compare against the loaded value and do nothing when unchanged, so no
                // check-out or event is raised for a redundant assignment.
                if (AutoCreate != value)
                {
                    bool raiseEvents = InitEventItems();
                    try
                    {
                        // The template is checked out before the field is written; events are
                        // raised in the finally block even when the check-out throws.
                        AutoCheckOut(null, false, true, true, true);
                        _autoCreate = value;
                    }
                    finally
                    {
                        RaiseEventItems(raiseEvents);
                    }
                }
            }
        }

        /// <summary>
        ///     The <see cref="AFAnalysisTemplate" /> associated with this notification template.
        /// </summary>
        public AFAnalysisTemplate AnalysisTemplate
        {
            [System.Diagnostics.DebuggerStepThrough]
            get { return GetAnalysisTemplate(false, false); }
            set
            {
                // The getter loads the current link, so assigning the same template is a no-op and
                // does no check-out.
                if (AnalysisTemplate != value)
                {
                    // The analysis template must belong to this template's database.
                    VerifyDatabaseParameter<AFAnalysisTemplate>("AnalysisTemplate", Database, value, false);
                    bool raiseEvents = InitEventItems();
                    try
                    {
                        // An analysis template can be owned by only one notification template;
                        // assigning one already owned by this template is a no-op, owned by
                        // another throws.
                        if (value != null && value.NotificationTemplate != null)
                        {
                            if (Equals(value.NotificationTemplate))
                                return;
                            throw new InvalidOperationException(AFSupport.FormatString(Properties.Resources.ERR_ALREADY_ASSIGNED, value.FriendlyName(true, false), value.NotificationTemplate.FriendlyName(true, false)));
                        }

                        // Both sides are checked out before any field changes so that a check-out
                        // failure leaves the link unchanged.
                        AutoCheckOut(null, false, true, true, true);
                        if (value != null)
                        {
                            value.AutoCheckOut(null, false, false, true, true);
                            // A new template with no database yet joins the analysis template's
                            // database so both are saved together.
                            if (IsNew && Database == null && value.Database != null)
                                value.Database.AddNewObject<AFElementTemplate>(value.Database.ElementTemplates, this);
                        }

                        // The previously linked analysis template is removed from its database; it
                        // cannot exist without its owning notification template.
                        if (_analysisTemplate != null && _analysisTemplate.Database != null)
                            _analysisTemplate.Database.AnalysisTemplates.Remove(_analysisTemplate);

                        if (value == null)
                        {
                            // Clearing the link only resets the ID; the cached field keeps the old
                            // object.
                            _analysisTemplateID = Guid.Empty;
                            return;
                        }

                        _analysisTemplateID = value.ID;
                        // The back-reference, target flag, dirty state and security are set before
                        // caching so the analysis template is consistent with its new owner.
                        value.NotificationTemplate = this;
                        if (value.Target != null)
                            value.Target.HasNotifications = true;
                        value.SetDirty(null, true, true);
                        // The analysis template takes this template's security so access rules
                        // match between the pair.
                        value.AFSecurity.CopySecurity(this.AFSecurity);
                        _analysisTemplate = value;
                    }
                    finally
                    {
                        RaiseEventItems(raiseEvents);
                    }
                }
            }
        }

        /// <summary>
        ///     The <see cref="AFElementTemplate" /> that this notification generates notifications for.
        /// </summary>
        public AFElementTemplate Target
        {
            [System.Diagnostics.DebuggerStepThrough]
            get
            {
                if (AnalysisTemplate != null)
                    return AnalysisTemplate.Target;

                return null;
            }
        }

        /// <summary>
        /// Gets the names of the contacts for this notification.
        /// </summary>
        public AFNotificationContacts NotificationContacts
        {
            [System.Diagnostics.DebuggerStepThrough]
            get { return GetNotificationContacts(false); }
        }

        /// <summary>
        /// Gets or sets the priority of the notification.
        /// </summary>
        public AFPriority Priority
        {
            get { LoadHeader(true); return _priority; }
            set
            {
                if (Priority != value)
                {
                    bool raiseEvents = InitEventItems();
                    try
                    {
                        AutoCheckOut(null, false, true, true, true);
                        _priority = value;
                    }
                    finally
                    {
                        RaiseEventItems(raiseEvents);
                    }
                }
            }
        }

        /// <summary>
        /// When a notification will be auto escalated to a higher priority after
        /// the re-send interval elapses.  If set to zero, no escalation is configured.
        /// </summary>
        public TimeSpan ResendInterval
        {
            [System.Diagnostics.DebuggerStepThrough]
            get { LoadHeader(true); return _resendInterval; }
            set
            {
                if (ResendInterval != value)
                {
                    bool raiseEvents = InitEventItems();
                    try
                    {
                        AutoCheckOut(null, false, true, true, true);
                        _resendInterval = value;
                    }
                    finally
                    {
                        RaiseEventItems(raiseEvents);
                    }
                }
            }
        }

        /// <summary>
        /// How long the notification should last before it expires.</summary>
        public TimeSpan ExpirationPeriod
        {
            [System.Diagnostics.DebuggerStepThrough]
            get { LoadHeader(true); return _expirationPeriod; }
            set
            {
                if (ExpirationPeriod != value)
                {
                    bool raiseEvents = InitEventItems();
                    try
                    {
                        AutoCheckOut(null, false, true, true, true);
                        _expirationPeriod = value;
                    }
                    finally
                    {
                        RaiseEventItems(raiseEvents);
                    }
                }
            }
        }

        /// <summary>
        /// When a notification will disallow repetition of a notification
        /// after the same interval elapses.  If set to zero, the repetitive
        /// notification will never elapse.
        /// </summary>
        public TimeSpan NonrepetitionInterval
        {
            [System.Diagnostics.DebuggerStepThrough]
            get { LoadHeader(true); return _nonrepetitionInterval; }
            set
            {
                if (NonrepetitionInterval != value)
                {
                    bool raiseEvents = InitEventItems();
                    try
                    {
                        AutoCheckOut(null, false, true, true, true);
                        _nonrepetitionInterval = value;
                    }
                    finally
                    {
                        RaiseEventItems(raiseEvents);
                    }
                }
            }
        }

        /// <summary>
        /// Indicate whether to suppress duplicate notifications.
        /// </summary>
        public bool ChangeOnly
        {
            [System.Diagnostics.DebuggerStepThrough]
            get { LoadHeader(true); return _changeOnly; }
            set
            {
                if (ChangeOnly != value)
                {
                    bool raiseEvents = InitEventItems();
                    try
                    {
                        AutoCheckOut(null, false, true, true, true);
                        _changeOnly = value;
                    }
                    finally
                    {
                        RaiseEventItems(raiseEvents);
                    }
                }
            }
        }

        /// <summary>
        /// Indicates whether a notification will be considered final when
        /// the analysis being monitored falls behind.
        /// </summary>
        public byte FallingBehindOption
        {
            [System.Diagnostics.DebuggerStepThrough]
            get { LoadHeader(true); return _fallingBehindOption; }
            set
            {
                if (FallingBehindOption != value)
                {
                    bool raiseEvents = InitEventItems();
                    try
                    {
                        AutoCheckOut(null, false, true, true, true);
                        _fallingBehindOption = value;
                    }
                    finally
                    {
                        RaiseEventItems(raiseEvents);
                    }
                }
            }
        }


        /// <summary>
        /// The minimum number of people who must manually acknowledge a
        /// notification before the notification counts as completed.
        /// </summary>
        public int MinimumAcknowledgements
        {
            [System.Diagnostics.DebuggerStepThrough]
            get { LoadHeader(true); return _minAcknowledgements; }
            set
            {
                if (MinimumAcknowledgements != value)
                {
                    bool raiseEvents = InitEventItems();
                    try
                    {
                        AutoCheckOut(null, false, true, true, true);
                        _minAcknowledgements = value;
                    }
                    finally
                    {
                        RaiseEventItems(raiseEvents);
                    }
                }
            }
        }

        /// <summary>
        ///     Gets the names of the template notification contents.
        /// </summary>
        public AFNotificationContents Contents
        {
            [System.Diagnostics.DebuggerStepThrough]
            get { Load(); return _contents; }
        }

        /// <summary>
        ///     Gets the analysis template if it has been loaded.
        /// </summary>
        /// <param name="returnDeleted">
        ///     When set to <c>true</c> will return an deleted analysis template if it exists; if
        ///     <c>false</c> a deleted analysis template will not be returned.
        /// </param>
        /// <param name="inLoad">
        ///     <c>true</c> If we are in a load operation; <c>false</c> if not.
        /// </param>
        internal AFAnalysisTemplate GetAnalysisTemplate(bool returnDeleted, bool inLoad)
        {
            // Returns the cached analysis template, or resolves it by ID when none is cached.
            // Outside a load the header is loaded first so the ID is current.
            AFAnalysisTemplate analysisTemplate = _analysisTemplate;

            if (!inLoad)
            {
                LoadHeader(true);
                if (analysisTemplate != null && analysisTemplate.IsDeleted)
                {
                    // A cached template that is deleted is returned only when deleted templates
                    // are wanted; otherwise the lookup below may replace it with the object found
                    // by ID.
                    if (returnDeleted)
                        return analysisTemplate;
                    analysisTemplate = null;
                }
            }
            if (analysisTemplate == null && _analysisTemplateID != Guid.Empty)
            {
                // During a load the template is found in the manager's already loaded objects so
                // no server call is made while loading; otherwise a full find is done at this
                // object's query date.
                _analysisTemplate = inLoad ? PISystem.Manager.AnalysisTemplates.FindObject(AFVersion.GetQueryDate(this), _analysisTemplateID, true) : AFAnalysisTemplate.FindAnalysisTemplate(PISystem, _analysisTemplateID, AFVersion.GetQueryDate(this));
                analysisTemplate = _analysisTemplate;
            }

            // Deleted templates are filtered out a second time because the lookup by ID can also
            // return one.
            if (!returnDeleted && analysisTemplate != null && analysisTemplate.IsDeleted)
                analysisTemplate = null;

            return analysisTemplate;
        }

        /// <summary>
        ///     Gets the contacts for this notification.
        /// </summary>
        /// <param name="inLoad">
        ///     <c>true</c> If we are in a load operation; <c>false</c> if not.
        /// </param>
        internal AFNotificationContacts GetNotificationContacts(bool inLoad)
        {
            if (!inLoad)
                Load();

            return _notificationContacts;
        }

        /// <summary>
        /// Get notification contact template object by its ID.
        /// </summary>
        /// <param name="contactID">
        ///     The <see cref="Guid" /> identifier of the object to retrieve.
        /// </param>
        /// <returns>
        ///     The notification contact template with the specified ID; or <c>null</c> if it doesn't exist.
        /// </returns>
        public AFNotificationContact FindContact(Guid contactID)
        {
            AFNotificationContacts contacts = NotificationContacts;

            foreach (AFNotificationContact contact in contacts)
            {
                // Each top-level contact searches its own sub-contacts, so nested contacts are
                // found as well.
                var findContact = contact.FindContact(contactID);
                if (findContact != null)
                {
                    // A deleted match ends the search and returns null, without looking in later
                    // contacts.
                    if (findContact.IsDeleted)
                        return null;
                    return findContact;
                }
            }

            return null;
        }

        /// <summary>
        ///     Get the <see cref="AFNotificationContent" /> associated with an <see cref="AFAttributeTemplate" />
        /// </summary>
        /// <param name="attributeTemplateID"> The ID of the <see cref="AFAttributeTemplate" />.</param>
        /// <returns>
        ///     The notification content associated with the matching attribute template; or <c>null</c> if it doesn't exist.
        /// </returns>
        internal AFNotificationContent GetContent(Guid attributeTemplateID)
        {
            foreach (AFNotificationContent content in Contents)
            {
                // Contents with no attribute template are skipped; the first match in collection
                // order is returned.
                if (content.AttributeTemplate != null)
                {
                    if (content.AttributeTemplate.ID == attributeTemplateID)
                        return content;
                }
            }

            return null;
        }

        /// <summary>
        ///     Called by the client to initialize a template from an instance.
        /// </summary>
        /// <remarks>
        ///     Initializes the template from the parameters in the instance.  Used when creating the template.
        /// </remarks>
        internal IDictionary<Guid, Guid> InitializeFromNotification(AFNotification notification)
        {
            // Returns null for a null notification. Otherwise returns a map filled by the contact
            // copy, linking the notification's contacts to the new template contacts.
            if (notification == null)
                return null;

            AFAnalysis analysis = notification.Analysis;
            if (analysis != null)
            {
                bool newTemplateCreated;
                // The analysis template is named from the analysis with a "*" suffix, which lets
                // the collection make the name unique.
                AnalysisTemplate = analysis.CreateAnalysisTemplateInternal(
                    analysis.Name + "*", out newTemplateCreated, true);

                // Update AnalysisRules for existing objects only
                if (!newTemplateCreated)
                    analysis.RefreshTemplateRules(true);
            }

            // Each setter checks the template out and raises change events, so copying values this
            // way marks the template dirty like a user edit.
            Priority = notification.Priority;
            ResendInterval = notification.ResendInterval;
            ExpirationPeriod = notification.ExpirationPeriod;
            NonrepetitionInterval = notification.NonrepetitionInterval;
            ChangeOnly = notification.ChangeOnly;
            FallingBehindOption = notification.FallingBehindOption;
            MinimumAcknowledgements = notification.MinimumAcknowledgements;
    
            var parentMap = new Dictionary<Guid, Guid>();
            notification.CopyContactsToTemplate(false, notification.NotificationContacts, null, NotificationContacts, parentMap);

            return parentMap;
        }

        #region Overridden Operations

        /// <summary>
        ///     Protected subroutine called after the Rename operation. This is a protected virtual function that can be overridden in
        ///     subclasses but the derived versions of this operation should call the base class function to do the base class update of data.
        /// </summary>
        /// <param name="oldName">
        ///     The old name for of the object.
        /// </param>
        /// <param name="newName">
        ///     The new name for the object.
        /// </param>
        /// <param name="force">
        ///     This argument should always be false.
        /// </param>
        /// <param name="inLoad">
        ///     Used internally. <c>true</c> if we are loading an object as part of a Load call; <c>false</c> if not.
        /// </param>
        /// <seealso cref="AFObject.Rename(string)" />
        /// <seealso cref="AFTransactable.Store" />
        protected override void ChangeItemName(string oldName, string newName, bool force, bool inLoad)
        {
            base.ChangeItemName(oldName, newName, force, inLoad);
            
            // The linked analysis template is told of the rename so names it derives from this
            // template stay in step; the in-load lookup avoids fetching from the server during a
            // rename.
            AFAnalysisTemplate analysisTemplate = GetAnalysisTemplate(false, true);
            if (analysisTemplate != null)
                analysisTemplate.UpdateName(oldName, newName);
        }

        /// <summary>
        /// Part of adding an <see cref="OSIsoft.AF.Asset.AFElementTemplate" />.  The  element template is
        /// added to the parent collection and the indexes are updated.  If the analysis template
        /// is also new, it will be added to the database's collection.
        /// </summary>
        /// <param name="parentCollection">
        ///     The parent collection for this object.
        /// </param>
        internal override bool AddToCollection(AFCollection parentCollection)
        {
            bool updated = base.AddToCollection(parentCollection);
            // An analysis template attached before this template joined a database is added to
            // that database now, once this template has one.
            if (_analysisTemplate != null && _analysisTemplate.Database == null && Database != null)
                Database.AddNewObject(Database.AnalysisTemplates, _analysisTemplate);

            return updated;
        }

        /// <summary>
        ///     Deletes the current object while preserving some internal state as needed for undelete and other operations.
        /// </summary>
        /// <param name="parent">
        ///     The parent object of this object.
        /// </param>
        /// <param name="raiseParentEvent">
        ///     if set to <c>true</c> [raise parent event].
        /// </param>
        /// <param name="inLoad">
        ///     Used internally. <c>true</c> if we are loading an object as part of a Load call; <c>false</c> if not.
        /// </param>
        /// <param name="fullDelete">
        ///     if set to <c>true</c> [full delete].
        /// </param>
        /// <param name="setDirty">
        ///     if set to <c>true</c> [set dirty].
        /// </param>
        internal override void DeleteItem(AFObject parent, bool raiseParentEvent, bool inLoad, bool fullDelete, bool setDirty)
        {
            // Only a user-initiated full delete takes the analysis template with it; loads and
            // partial deletes leave it in place.
            if (!inLoad & fullDelete)
            {
                // A new template is not yet on the server, so its analysis template is resolved
                // without a server lookup.
                AFAnalysisTemplate analysisTemplate = GetAnalysisTemplate(false, IsNew);
                if (analysisTemplate != null && analysisTemplate.Database != null)
                    analysisTemplate.Database.AnalysisTemplates.Remove(analysisTemplate);
            }

            base.DeleteItem(parent, raiseParentEvent, inLoad, fullDelete, setDirty);
        }

        private void CheckNewNotificationsAllowed()
        {
            // Throws when the NotificationRule feature check returns true for this object, so no
            // new notifications are built from this template on such a system.
            if (PISystem.CheckFeatureSupported(this, PISystemFeatures.NotificationRule, false))
                throw new NotSupportedException(AFSupport.FormatString(Properties.Resources.ERR_FEATURE_OBJECT_DISABLED, "AFNotificationTemplate", PISystemFeatures.NotificationRule));
        }

        /// <summary>
        ///     Add the referenced objects that need to be exported. This does the work of going through and building up the reference list.
        /// </summary>
        /// <param name="exportInfo">
        ///     The export information object that controls the export and tracks the necessary reference lists.
        /// </param>
        /// <param name="includePeers">
        ///     if set to <c>true</c> then this object should include peer objects in the export...eg include attribute templates for element templates.
        /// </param>
        /// <param name="topLevelOnly">
        ///     if set to <c>true</c> [top level only].
        /// </param>
        /// <returns>
        ///     returns <c>true</c> if export should continue; otherwise <c>false</c>.
        /// </returns>
        internal override bool ExportBuildList(AFExportInfo exportInfo, bool includePeers, bool topLevelOnly)
        {
            if (base.ExportBuildList(exportInfo, includePeers, topLevelOnly))
            {
                if (exportInfo.AllReferences)
                {
                    // With all references requested, contacts and the analysis template's
                    // references are also queued for export.
                    foreach (AFNotificationContact contactTemplate in NotificationContacts)
                    {
                        if (contactTemplate != null)
                            contactTemplate.ExportBuildList(exportInfo, false, true);
                    }

                    if (AnalysisTemplate != null)
                        AnalysisTemplate.ExportBuildListReferences(exportInfo);
                }
                return true;
            }
            return false;
        }

        /// <summary>
        ///     Export the data to an AFExportInformation object.
        /// </summary>
        /// <param name="exportInfo">
        ///     An AFExportInformation object that represents the export parameters.
        /// </param>
        internal override void ExportCore(AFExportInfo exportInfo)
        {
            base.ExportCore(exportInfo);

            bool defaults = exportInfo.DefaultValues;

            // Write our own values
            exportInfo.ExportStringValue(XML_AUTOCREATE_COL, AutoCreate.ToString());
            if (Priority != AFPriority.None || defaults)
                exportInfo.ExportStringValue(XML_PRIORITY_COL, Priority.ToString());
            if (ResendInterval.Ticks > 0 || defaults)
                exportInfo.WriteElementDouble(XML_RESENDINTERVAL_COL, ResendInterval.TotalSeconds);
            if (ExpirationPeriod.Ticks > 0 || defaults)
                exportInfo.WriteElementDouble(XML_EXPIRATIONPERIOD_COL, ExpirationPeriod.TotalSeconds);
            if (NonrepetitionInterval.Ticks > 0 || defaults)
                exportInfo.WriteElementDouble(XML_NONREPETITIONINTERVAL_COL, NonrepetitionInterval.TotalSeconds);
            // ChangeOnly defaults to true, so it is written only when false unless defaults are
            // requested.
            if (ChangeOnly == false || defaults)
                exportInfo.WriteElementBoolean(XML_CHANGEONLY_COL, ChangeOnly);
            if (FallingBehindOption != 0 || defaults)
                exportInfo.WriteElementInteger(XML_FALLINGBEHINDOPTION_COL, FallingBehindOption);
            if (MinimumAcknowledgements != 0 || defaults)
                exportInfo.WriteElementInteger(XML_MINACKNOWLEDGEMENTS_COL, MinimumAcknowledgements);
        }

        /// <summary>
        ///     Exports the children.
        /// </summary>
        /// <param name="exportInfo">
        ///     The AFExportInfo object describing the export parameters.
        /// </param>
        internal override void ExportChildren(AFExportInfo exportInfo)
        {
            // The analysis template is written before the base children so that on import it
            // exists when this template's other children are added.
            if (!exportInfo.NoReferences && AnalysisTemplate != null)
                AnalysisTemplate.Export(exportInfo);

            base.ExportChildren(exportInfo);

            if (!exportInfo.NoReferences)
            {
                // Contacts and contents are exported in sorted order so repeated exports of the
                // same data produce the same XML.
                foreach (AFNotificationContact contactTemplate in NotificationContacts.CopyToSortedArray())
                {
                    if (contactTemplate != null)
                        contactTemplate.Export(exportInfo);
                }
                foreach (AFNotificationContent content in Contents.CopyToSortedArray())
                {
                    if (content != null)
                        content.Export(exportInfo);
                }
            }
        }

        /// <summary>
        ///     Reads the XML data from XmlNode structures.
        /// </summary>
        /// <param name="importInfo">
        ///     The import information.
        /// </param>
        /// <param name="newName">
        ///     The new (possibly unique) name of the object.
        /// </param>
        /// <param name="nodeValues">
        ///     Dictionary of already located XmlNodes for the values associated with this object, indexed by the name
        ///     of the XML tag.
        /// </param>
        internal override void ImportNodeUpdate(AFImportInfo importInfo, string newName, IDictionary nodeValues)
        {
            try
            {
                base.ImportNodeUpdate(importInfo, newName, nodeValues);

                string mainString = nodeValues[XML_AUTOCREATE_COL] as string;
                if (mainString != null)
                {
                    try
                    {
                        // Enum names are matched case-insensitively; an unrecognized name is
                        // reported through the progress event and, if the handler asks to stop,
                        // the rest of this object's values are not imported.
                        var autoCreate = (AutoCreateOption) Enum.Parse(typeof (AutoCreateOption), mainString, true);
                        AutoCreate = autoCreate;
                    }
                    catch (ArgumentException ex)
                    {
                        Exception e = new ArgumentException(AFSupport.FormatString(Properties.Resources.ERR_IMPORT_AUTOCREATE_ENUM_NOT_RECOGNIZED, mainString, this.FriendlyName(true, false)), ex);
                        if (importInfo.RaiseProgressEvent(this, e, true))
                            return;
                    }
                }

                mainString = nodeValues[XML_PRIORITY_COL] as string;
                if (mainString != null)
                {
                    try
                    {
                        var priority = (AFPriority) Enum.Parse(typeof (AFPriority), mainString, true);
                        Priority = priority;
                    }
                    catch (ArgumentException ex)
                    {
                        Exception e = new ArgumentException(AFSupport.FormatString(Properties.Resources.ERR_IMPORT_PRIORITY_ENUM_NOT_RECOGNIZED, mainString, this.FriendlyName(true, false)), ex);
                        if (importInfo.RaiseProgressEvent(this, e, true))
                            return;
                    }
                }

                // Intervals are stored in XML as seconds; for example "3600" becomes a one-hour
                // TimeSpan.
                mainString = nodeValues[XML_RESENDINTERVAL_COL] as string;
                if (mainString != null)
                    ResendInterval = TimeSpan.FromSeconds(importInfo.ReadDouble(mainString));

                mainString = nodeValues[XML_EXPIRATIONPERIOD_COL] as string;
                if (mainString != null)
                    ExpirationPeriod = TimeSpan.FromSeconds(importInfo.ReadDouble(mainString));

                mainString = nodeValues[XML_NONREPETITIONINTERVAL_COL] as string;
                if (mainString != null)
                    NonrepetitionInterval = TimeSpan.FromSeconds(importInfo.ReadDouble(mainString));

                mainString = nodeValues[XML_CHANGEONLY_COL] as string;
                if (mainString != null)
                    ChangeOnly = importInfo.ReadBoolean(mainString);

                mainString = nodeValues[XML_FALLINGBEHINDOPTION_COL] as string;
                if (mainString != null)
                    FallingBehindOption = importInfo.ReadByte(mainString);

                mainString = nodeValues[XML_MINACKNOWLEDGEMENTS_COL] as string;
                if (mainString != null)
                    MinimumAcknowledgements = importInfo.ReadInteger(mainString);
            }
            catch (Exception e)
            {
                // Only exceptions the import treats as catchable are reported and possibly
                // swallowed; anything else is rethrown.
                if (AFImportInfo.IsCatchableException(e))
                {
                    if (importInfo.RaiseProgressEvent(this, e, true))
                        return;
                }
                else
                    throw;
            }
        }

        /// <summary>
        ///     Use the specified values from the <see cref="XmlNode"/> object store to add a child object to this AFObject
        /// </summary>
        /// <param name="importInfo">
        ///     The import information.
        /// </param>
        /// <param name="identity">
        ///     The <see cref="AFIdentity"/> of the object being imported.
        /// </param>
        /// <param name="childName">
        ///     Name of the child.
        /// </param>
        /// <param name="childID">
        ///     The child unique identifier.
        /// </param>
        /// <param name="nodeValues">
        ///     Dictionary of already located XmlNodes for the values associated with this object, indexed by the name
        ///     of the XML tag.
        /// </param>
        /// <returns>
        ///     The newly created child object.
        /// </returns>
        internal override AFObject ImportNodeAdd(AFImportInfo importInfo, AFIdentity identity, string childName, Guid childID, IDictionary nodeValues)
        {
            // An empty child ID from the XML gets a fresh ID generated for this identity.
            if (childID == Guid.Empty)
                childID = NewGuid(this, identity);

            switch (identity)
            {
                case AFIdentity.AnalysisTemplate:
                    AFAnalysisTemplate analysisTemplate;
                    // With unique names the "*" suffix asks the collection to generate a unique
                    // name from the given base.
                    if (importInfo.GenerateUniqueNames)
                        analysisTemplate = Database.AnalysisTemplates.AddInternal(childID,
                                                                                  childName + "*");
                    else
                        analysisTemplate = Database.AnalysisTemplates.AddInternal(childID, childName);

                    if (analysisTemplate != null)
                    {
                        // The link is made before the analysis template's own values are imported
                        // so that its import sees the owning notification template.
                        AnalysisTemplate = analysisTemplate;
                        analysisTemplate.ImportNodeUpdate(importInfo, analysisTemplate.Name, nodeValues);
                    }
                    
                    // Returns the field rather than the local so the caller gets what the setter
                    // actually stored; if AddInternal returned null this is whatever template was
                    // linked before.
                    return _analysisTemplate;

                 case AFIdentity.NotificationContact:
                    AFNotificationContactTemplate template = null;
                    // A contact naming a contact template must resolve that template on this
                    // PISystem; if it does not, the contact is skipped and the import reports it
                    // without adding anything.
                    string templateName = nodeValues[XML_TEMPLATE_COL] as string;
                    if (!String.IsNullOrEmpty(templateName))
                    {
                        template = PISystem.NotificationContactTemplates[templateName];
                        if (template == null)
                        {
                            var ex2 = new ArgumentException(AFSupport.FormatString(Properties.Resources.ERR_IMPORT_NOTIFICATION_CONTACT_TEMPLATE_NOT_FOUND_CANNOT_ADD, templateName, childName, FriendlyName(true, false)));
                            importInfo.RaiseProgressEvent(this, ex2, true);
                            return null;
                        }
                    }

                    AFNotificationContact child;
                    if (template != null)
                        child = NotificationContacts.Add(template);
                    else
                        child = NotificationContacts.AddInternal(null, childID, childName);

                    if (child != null)
                        child.ImportNodeUpdate(importInfo, childName, nodeValues);

                    return child;

                case AFIdentity.NotificationContent:
                    AFNotificationContent content = Contents.AddInternal(childID, childName);
                    if (content != null)
                        content.ImportNodeUpdate(importInfo, content.Name, nodeValues);

                    return content;

                default:
                    return base.ImportNodeAdd(importInfo, identity, childName, childID, nodeValues);
            }
        }

        /// <summary>
        ///     ImportRemove - removes the specified child object from the parent.
        /// </summary>
        /// <param name="importInfo">
        ///     The import information.
        /// </param>
        /// <param name="afobject">
        ///     The object to be removed.
        /// </param>
        internal override void ImportRemove(AFImportInfo importInfo, AFObject afobject)
        {
            switch (afobject.Identity)
            {
                case AFIdentity.AnalysisTemplate:
                    AnalysisTemplate = null;
                    break;

                case AFIdentity.NotificationContact:
                    GetNotificationContacts(false).Remove(afobject as AFNotificationContact);
                    break;

                case AFIdentity.NotificationContent:
                    Contents.Remove(afobject as AFNotificationContent);
                    break;

                default:
                    base.ImportRemove(importInfo, afobject);
                    break;
            }
        }

        /// <summary>
        ///     Implementation of the UpdateData function for a remote object...regenerates it's internal data from
        ///     the server.
        /// </summary>
        /// <param name="checkOut">
        ///     <c>true</c> if true, the object should be checked out; if <c>false</c> the checkout state of the object does not change.
        /// </param>
        /// <param name="raiseEvents">
        ///     <c>true</c> if the operation should raise events corresponding to the operation.
        /// </param>
        /// <param name="inLoad">
        ///     <c>true</c> If we are in a load operation; <c>false</c> if not.
        /// </param>
        /// <param name="alreadyCheckedOut">
        ///     <c>true</c> when the object has already been checked out; <c>false</c> if not.
        /// </param>
        /// <returns>
        ///     true if the data has been updated from the remote system; otherwise false
        /// </returns>
        internal override bool RemoteUpdateData(bool checkOut, bool raiseEvents, bool inLoad, out bool alreadyCheckedOut)
        {
            bool updated = base.RemoteUpdateData(checkOut, raiseEvents, inLoad, out alreadyCheckedOut);

            // Checking out a notification template also checks out its analysis template, since
            // edits to one are stored together with the other.
            if (checkOut)
            {
                AFAnalysisTemplate analysisTemplate = GetAnalysisTemplate(false, true);
                if (analysisTemplate != null)
                    analysisTemplate.AFTransactable.CheckOut();
            }

            return updated;
        }

        /// <summary>
        ///     Used internally to get all the AFNotifications associated with an AFAnalysis.
        ///     Adds the analysis template to the change list as well as all of the 
        ///     attribute templates that are children of the analysis template.
        /// </summary>
        /// <param name="changesList">
        ///     The changes list to be processed.
        /// </param>
        internal override void RemoteAddReferencedObjects(AFProcessChangesList changesList)
        {
            if (PISystem == null)
                return;

            if (!IsDeleted)
            {
                base.RemoteAddReferencedObjects(changesList);
                
                foreach (AFNotificationContact contact in NotificationContacts)
                {
                    if (contact != null)
                        contact.RemoteAddReferencedObjects(changesList);
                }
            }

            // The analysis template is added even when this object is deleted, and even if it is
            // itself deleted, so the change list carries the deletion of the pair together.
            changesList.AddReference(GetAnalysisTemplate(true, true), true);
        }

        /// <summary>
        ///     Checks in an object and makes it as no longer checked out. Will also check in all objects that are part of the checkout listings.
        ///     This function is used for applying updates from the server or undo/undelete, etc. It is not used directly by the client.
        /// </summary>
        internal override void RemoteCheckIn()
        {
            // Analysis template changes are applied before the base check-in so the linked
            // template is settled, and removed if this template was deleted, before this object is
            // marked checked in.
            ApplyAnalysisTemplateChanges();
            base.RemoteCheckIn();
        }

        private void ApplyAnalysisTemplateChanges()
        {
            // Deleted analysis templates are requested here so a template already removed on the
            // server still gets its changes applied.
            AFAnalysisTemplate analysisTemplate = GetAnalysisTemplate(true, true);
            if (analysisTemplate != null)
            {
                // If this template was deleted but its analysis template was not, the analysis
                // template is removed so it does not outlive its owner.
                if (IsDeleted && !analysisTemplate.IsDeleted)
                    Database.AnalysisTemplates.Remove(analysisTemplate);
                
                analysisTemplate.ApplyChanges();
            }
        }

        /// <summary>
        /// Overidden UpdateObjectandChildren
        /// </summary>
        /// <param name="action">
        ///     The <see cref="UpdateObjectAction"/> associated with this update function.
        /// </param>
        /// <param name="newValue">
        ///     If <c>true</c> all child objects are created from the current item on the server; if <c>false</c> 
        ///     Do not create missing child objects.
        /// </param>
        internal override void UpdateObjectAndChildren(UpdateObjectAction action, bool newValue = false)
        {
            base.UpdateObjectAndChildren(action, newValue);

            if (_notificationContacts != null)
                _notificationContacts.UpdateObjectAndChildren(action, newValue);

            if (_contents != null)
                _contents.UpdateObjectAndChildren(action, newValue);
        }
        #endregion

        /// <summary>
        ///     Gets all the changes that have happened on this object. 
        /// </summary>
        /// <param name="changes">
        ///     Collection of changes for all the objects on the server.
        /// </param>
        /// <param name="header">
        ///     The header to be updated.
        /// </param>
        /// <param name="parentCollection">
        ///     The parent collection.
        /// </param>
        /// <param name="idx">
        ///     The index of the item.
        /// </param>
        internal override void GetChanges(IdcObjectData changes, IdcObjectHeader header, AFCollection parentCollection = null, int idx = 0)
        {
            base.GetChanges(changes, header, parentCollection, idx);

            // Only return the data if the class was originally created and changed.
            if (parentCollection == null || parentCollection.IsRefCollection == false)
            {
                var hdr = header as dcElementTemplateHeader;
                hdr.AutoCreateNotification = _autoCreate;
                hdr.AnalysisTemplateID = _analysisTemplateID;
                hdr.AFPriority = _priority;
                // Intervals travel to the server as ticks; for example 90 seconds is sent as
                // 900,000,000 ticks.
                hdr.ResendInterval = _resendInterval.Ticks;
                hdr.ExpirationPeriod = _expirationPeriod.Ticks;
                hdr.NonrepititionInterval = _nonrepetitionInterval.Ticks;
                hdr.ChangeOnly = _changeOnly;
                hdr.FallingBehindOption = _fallingBehindOption;
                hdr.MinAcknowledgements = _minAcknowledgements;

                // Deleted templates send only their header; contacts and contents are not
                // serialized.
                if (!IsDeleted)
                {
                    var dcET = changes as dcElementTemplate;
                    if (_notificationContacts != null)
                        _notificationContacts.GetChanges(dcET, hdr);

                    if (_contents != null)
                        _contents.GetChanges(dcET, hdr);

                    // The arrays are built from the lists filled by the two GetChanges calls
                    // above, so this must run after both.
                    dcET.NotificationContacts = dcET.NotificationContactList.ToArray();
                    dcET.NotificationContents = dcET.NotificationContentList.ToArray();
                }
            }
        }

        /// <summary>
        ///     Updates the header when a transaction is committed by the server.
        /// </summary>
        /// <param name="data">
        ///     An AF Server data structure that contains information about changes made to data on the server.
        /// </param>
        /// <param name="header">
        ///     The header to be updated.
        /// </param>
        /// <returns>
        ///     <c>true</c> if the update would change the object (i.e. a notify change should be raised); <c>false</c> otherwise.
        /// </returns>
        internal override bool UpdateHeaderImplementation(IdcObjectData data, IdcObjectHeader header)
        {
            bool change = base.UpdateHeaderImplementation(data, header);
            var hdr = header as dcElementTemplateHeader;
            if (hdr != null)
            {
                if (_autoCreate != hdr.AutoCreateNotification)
                {
                    SetBool(ref change);
                    _autoCreate = hdr.AutoCreateNotification;
                }
                if (_analysisTemplateID != hdr.AnalysisTemplateID)
                {
                    SetBool(ref change);
                    // A changed analysis template ID drops the cached object so the next
                    // GetAnalysisTemplate call resolves the new ID instead of returning the stale
                    // template.
                    _analysisTemplate = null;
                    _analysisTemplateID = hdr.AnalysisTemplateID;
                }
                if (_priority != hdr.AFPriority)
                {
                    SetBool(ref change);
                    _priority = (AFPriority) hdr.AFPriority;
                }

                var span = new TimeSpan(hdr.ResendInterval);
                if (_resendInterval != span)
                {
                    SetBool(ref change);
                    _resendInterval = span;
                }

                span = new TimeSpan(hdr.ExpirationPeriod);
                if (_expirationPeriod != span)
                {
                    SetBool(ref change);
                    _expirationPeriod = span;
                }

                span = new TimeSpan(hdr.NonrepititionInterval);
                if (_nonrepetitionInterval != span)
                {
                    SetBool(ref change);
                    _nonrepetitionInterval = span;
                }

                if (_changeOnly != hdr.ChangeOnly)
                {
                    SetBool(ref change);
                    _changeOnly = hdr.ChangeOnly;
                }
                if (_fallingBehindOption != hdr.FallingBehindOption)
                {
                    SetBool(ref change);
                    _fallingBehindOption = hdr.FallingBehindOption;
                }
                if (_minAcknowledgements != hdr.MinAcknowledgements)
                {
                    SetBool(ref change);
                    _minAcknowledgements = hdr.MinAcknowledgements;
                }
            }

            return change;
        }

        /// <summary>
        ///     Updates the passed in data by taking the data that has been updated on the server.
        /// </summary>
        /// <param name="data">
        ///     An <see cref="IdcObjectData"/> structure that contains information about changes made to data on the server.
        /// </param>
        /// <param name="header">
        ///     The template's header.
        /// </param>
        /// <param name="raiseEvents">
        ///     if set to <c>true</c> [raise events].
        /// </param>
        /// <param name="inLoad">
        ///     if set to <c>true</c> [in load].
        /// </param>
        /// <returns>
        ///     returns <c>true</c> if successful; otherwise <c>false</c>
        /// </returns>
        internal override bool UpdateData(IdcObjectData data, IdcObjectHeader header, bool raiseEvents, bool inLoad)
        {
            bool change = false;
            // Re-entrant updates are skipped: if an update is already in progress nothing is
            // reloaded and false is returned.
            if (AFTransactable.StartUpdateInProgress())
            {
                try
                {
                    var dcET = data as dcElementTemplate;
                    change = base.UpdateData(data, header, raiseEvents, inLoad);
                    // Sub-collections must exist before Load is called on them; on first load from
                    // a header they may still be null.
                    CreateSubCollections();
                    AFCollectionMode co = AFCollection.AddRaiseEventsAndInLoad(AFCollectionMode.Full | AFCollectionMode.NotDefinedByTemplate, raiseEvents, inLoad);
                    // Contacts are reloaded from the server payload before contents; both use the
                    // same collection mode so raise-events and in-load flags stay consistent
                    // across the two sub-collections.
                    if (_notificationContacts.Load(data, dcET.NotificationContacts, dcET.NotificationContactDict, Guid.Empty, co))
                         SetBool(ref change);
                     
                    if (_contents.Load(data, dcET.NotificationContents, co))
                        SetBool(ref change);
                }
                finally
                {
                    AFTransactable.FinishUpdateInProgress();
                }
            }

            return change;
        }

        internal void CreateContacts(bool removeExtraItems, List<AFElementTemplate> tmplList, List<AFNotificationContact> removeList, AFNotificationContacts contacts, IdcBaseElement data)
        {
            if (tmplList == null)
                tmplList = new List<AFElementTemplate>();

            // Templates already visited are collected so the walk up the base-template chain stops
            // at a cycle and each level is processed once.
            tmplList.Add(this);
            
            bool itemsExist = contacts.Count > 0;

            // When extra items are to be removed, every existing contact starts on the remove list
            // and is taken off as a template definition claims it; whatever remains is removed at
            // the end.
            if (itemsExist && removeList == null && removeExtraItems)
                removeList = new List<AFNotificationContact>(contacts);

            AFNotificationContact contactItem;
            foreach (AFNotificationContact contact in NotificationContacts)
            {
                AFNotificationTemplate tmpl = null;
                // Existing contacts are matched to definitions by name.
                contactItem = itemsExist ? contacts[contact.Name] as AFNotificationContact : null;
                if (contactItem != null)
                {
                    tmpl = contactItem.NotificationTemplate;
                    // A same-named contact that came from no template, or from a template outside
                    // this chain, is replaced by one built from this definition.
                    if (tmpl == null || !tmplList.Contains(tmpl))
                    {
                        contacts.RemoveTemplateItem(contactItem, AFCollectionMode.Full | AFCollectionMode.NotDefinedByTemplate | AFCollectionMode.Delete);
                        if (removeList != null)
                            removeList.Remove(contactItem);

                        contactItem = null;
                        tmpl = null;
                    }
                }

                if (contactItem == null)
                {
                    var subContact = contacts.AddFromTemplate(contact, data);
                    if (contact.NotificationContacts.Count > 0)
                        CreateSubContacts(contact.NotificationContacts, subContact.NotificationContacts, data);
                }
                else if (this.Equals(tmpl))
                {
                    if (removeList != null)
                        removeList.Remove(contactItem);
                    
                    if (data != null)
                        contactItem.UpdateDataFromTemplate(data);

                    UpdateSubContacts(contact.NotificationContacts, contactItem.NotificationContacts, data);
                }
            }

            var basetmpl = BaseTemplate as AFNotificationTemplate;
            // Base templates add their definitions after this one, so on a name clash the most
            // derived template's contact wins; only the top-level call removes extra items.
            if (basetmpl != null && !tmplList.Contains(BaseTemplate))
                basetmpl.CreateContacts(false, tmplList, removeList, contacts, data);
            
            if (removeExtraItems && removeList != null)
            {
                foreach (AFNotificationContact id in removeList)
                {
                    // Only items defined by a template are removed; contacts the user added
                    // directly are kept.
                    if (id.IsDefinedByTemplate)
                        contacts.RemoveTemplateItem(id, AFCollectionMode.Full | AFCollectionMode.Delete);
                }
            }
        }

        private void CreateSubContacts(AFNotificationContacts contactDefinitions, AFNotificationContacts contacts, IdcBaseElement data)
        {
            if (contactDefinitions.Count > 0)
            {
                foreach (AFNotificationContact definition in contactDefinitions)
                {
                    var contact = contacts.AddFromTemplate(definition, data);
                    if (definition.NotificationContacts.Count > 0)
                        CreateSubContacts(definition.NotificationContacts, contact.NotificationContacts, data);
                }
            }
        }

        private void UpdateSubContacts(AFNotificationContacts contactDefinitions, AFNotificationContacts contacts, IdcBaseElement data)
        {
            // Reference collections hold shared contacts, so they are linked and unlinked by
            // reference instead of being owned and deleted.
            AFCollectionMode mode = AFCollectionMode.InLoad | AFCollectionMode.Loaded | (contacts.IsRefCollection ? AFCollectionMode.Reference : (AFCollectionMode.Full | AFCollectionMode.NotDefinedByTemplate));
            // Every existing contact starts in this dictionary and is taken out as a definition
            // claims it; those left over are removed below.
            var dict = new AFCollection<AFNotificationContact>.AFGuidDictionary(contacts, true);
            foreach (AFNotificationContact definition in contactDefinitions)
            {
                AFNotificationContact contact = contacts.GetItemTyped(definition.Name, true, false, false);
               
                if (contact != null)
                {
                    // A contact that is deleted or built from a different definition is replaced
                    // rather than updated.
                    if (contact.IsDeleted || !definition.Equals(contact.ContactDefinition))
                    {
                        contacts.RemoveTemplateItem(contact, mode);
                        dict.Remove(contact.ID);
                        contact = null;
                    }
                }

                if (contact == null)
                {
                    if (contacts.IsRefCollection)
                    {

                        // In a reference collection the contact is found on the notification; if
                        // none exists for this definition nothing is added.
                        AFNotificationContact currentContact = AFNotificationContact.FindNotificationContact(contacts.Notification, definition);
                        if (null != currentContact)
                        {
                            contacts.AddItemInternal(currentContact, mode);
                        }

                    }
                    else
                    {
                        var newContact = contacts.AddFromTemplate(definition, data);

                        CreateSubContacts(definition.NotificationContacts, newContact.NotificationContacts, data);
                    }
                }
                else
                {
                    if (contacts.IsRefCollection == false)
                    {
                        if (data != null)
                            contact.UpdateDataFromTemplate(data);

                        UpdateSubContacts(definition.NotificationContacts, contact.NotificationContacts, data);
                    }

                    dict.Remove(contact.ID);
                }
            }

            if (dict.Count > 0)
            {
                foreach (AFNotificationContact contact in dict.Values)
                    contacts.RemoveTemplateItem(contact, mode);
            }
        }

        internal void CreateContents(bool removeExtraItems, List<AFElementTemplate> tmplList, List<AFNotificationContent> removeList, AFNotificationContents contents, IdcBaseElement data)
        {
            if (tmplList == null)
                tmplList = new List<AFElementTemplate>();
            
            tmplList.Add(this);

            bool itemsExist = contents.Count > 0;

            if (itemsExist && removeList == null && removeExtraItems)
                removeList = new List<AFNotificationContent>(contents);

            foreach (AFNotificationContent content in Contents)
            {
                AFNotificationTemplate tmpl = null;
                AFNotificationContent item = null;

                if (itemsExist == true)
                {
                    // Existing contents are matched by name first, then by the ID generated from
                    // the notification ID and the template content ID, so a renamed template
                    // content still finds its item and takes the new name.
                    item = contents[content.Name] as AFNotificationContent;

                    if (item == null)
                    {

                        Guid id = AFGuid.GenerateNotificationContentID(contents.Notification.ID, content.ID);
                        item = contents[id];

                        if (item != null)
                        {

                            item.SetMyName(content.Name, false, false, true);
                        }

                    }
                    else
                    {
                        // An item whose template content was deleted is marked deleted and then
                        // removed, so it is rebuilt from the current definition.
                        if (item.TemplateContent != null && item.TemplateContent.IsDeleted)
                            item.IsDeleted = true;

                        if (item.IsDeleted)
                        {
                            contents.RemoveTemplateItem(item, true);
                            if (removeList != null)
                                removeList.Remove(item);

                            item = null;
                        }
                    }
                }

                if (item != null)
                {
                    tmpl = item.NotificationTemplate;

                    // As with contacts, an item from no template or from a template outside the
                    // chain is replaced.
                    if (tmpl == null || !tmplList.Contains(tmpl))
                    {
                        contents.RemoveTemplateItem(item, true);
                        if (removeList != null)
                            removeList.Remove(item);

                        item = null;
                        tmpl = null;
                    }
                }

                if (item == null)
                {
                    contents.Add(content, true);
                }
                else if (this.Equals(tmpl))
                {
                    if (removeList != null)
                        removeList.Remove(item);

                    // Only sub-contacts are synchronized for existing contents; no server data is
                    // passed, so their data is not refreshed from it.
                    UpdateSubContacts(content.NotificationContacts, item.NotificationContacts, null);
                }
            }

            var basetmpl = BaseTemplate as AFNotificationTemplate;
            // Base templates contribute after this one and never remove extras; only the top-level
            // call prunes the remove list.
            if (basetmpl != null && !tmplList.Contains(BaseTemplate))
                basetmpl.CreateContents(false, tmplList, removeList, contents, data);

            if (removeExtraItems && removeList != null)
            {
                foreach (AFNotificationContent id in removeList)
                {
                    if (id.IsDefinedByTemplate)
                        contents.RemoveTemplateItem(id, true);
                }
            }
        }
    }
}
