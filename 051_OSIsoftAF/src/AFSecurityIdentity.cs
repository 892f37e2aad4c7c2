using System;
using System.Collections;
using System.Collections.Generic;
using System.ComponentModel;
using System.Diagnostics;
using System.Diagnostics.CodeAnalysis;
using System.Linq;
using System.Security.Permissions;
using OSIsoft.AF.Diagnostics;
using OSIsoft.AF.Properties;
using OSIsoft.AF.Service;
using OSIsoft.AF.Support;
using OSIsoft.AF.Time;

namespace OSIsoft.AF
{
    /// <summary>
    /// Defines an identity in the AF security model.
    /// </summary>
    /// 
    /// <remarks>
    /// Identities and Mappings are components of the PI AF Security model.
    /// For more information, please see: [PI AF Security](xref:PISecurity.Concepts).
    /// 
    /// Identities live in a collection `AFSecurityIdentities` that can be accessed via PISystem.SecurityIdentities
    /// 
    /// </remarks>
    /// 
    /// <example>
    /// The following code illustrates how to create an AFSecurityIdentity.
    /// <code source="../../../../PI-SquareOne/02-DataModel/CS/OSIsoft.AF.PISystem/ExamplesPISystem/CreateSecurityIdentity.cs" region="SecurityIdentity" language="cs" />
    /// <code source="../../../../PI-SquareOne/02-DataModel/VBNET/OSIsoft.AF.PISystem/ExamplesPISystem/CreateSecurityIdentity.vb" region="SecurityIdentity" language="vbnet" />
    /// </example>
    [Serializable()]
    public sealed class AFSecurityIdentity : AFObject, IAFTransactable, IAFChangedEvent, IAFSecurable, IAFNamedObject, IAFObjectDescription, IComparable<AFSecurityIdentity>
    {
        #region Private Members

        /// <summary>
        /// Specifies the Description column in the exported XML.
        /// </summary>
        internal const string XML_DESCRIPTION_COL = @"Description"; // do not localize
        /// <summary>
        /// Specifies the IsEnabled column in the exported XML.
        /// </summary>
        internal const string XML_ISENABLED_COL = @"IsEnabled"; // do not localize
        private string _description;     // identity description
        private bool _enabled = true;       // is the identity enabled

        private readonly AFTransactable _transactable;    // base for check-out, check-in implementation
        private readonly AFSecurity _security;

        /// <summary>
        /// Specifies the start of a SecurityIdentity CSV file line.
        /// </summary>
        private const string CSV_OBJECT_TYPE = @"SecurityIdentity"; // do not localize
        /// <summary>
        /// Specifies the ModifyDate column in the exported CSV.
        /// </summary>
        private const string CSV_MODIFYDATE_COL = @"ModifyDate";

        /// <summary>
        /// True for the three built-in identities, matched by ID against the server's fixed IDs for
        /// Admin, Engineer and World.
        /// </summary>
        internal static bool IsBuiltIn(AFSecurityIdentity identity)
        {
            return identity.ID == dcServerCommon.SecurityIdentityAdminID
                || identity.ID == dcServerCommon.SecurityIdentityEngineerID
                || identity.ID == dcServerCommon.SecurityIdentityWorldID;
        }

        // --- server calls ----------------------------------

        internal sealed override bool RemoteUpdateData(
            bool checkOut,
            bool raiseEvents,
            bool inLoad,
            out bool alreadyCheckedOut)
        {
            dcSecurityIdentity data;
            using (AFSerialProxy proxy = GetProxy())
            {
                data = proxy.GetSecurityIdentity(this.ID, GetMyName(), checkOut, out alreadyCheckedOut);
            }

            // A null reply means the identity no longer exists on the server. The object is marked
            // deleted, dropped from the cache and a Delete event is queued, and true is still
            // returned because local state changed.
            if (data != null)
            {
                return UpdateData(data, data, raiseEvents, inLoad);
            }

            // This is fine.  It just means that someone came in through a different client and deleted this element.
            //
            if (AFETWTrace.IsCacheVerboseEnabled)
            {
                AFETWTrace.Write(NonTranslatable.ETW_ATTEMPT_LOAD_DELETED_OBJECT, this);
            }
            IsDeleted = true;
            // The deleted flag is set before removal so that anything reacting to the removal or
            // to the event sees the object as deleted.
            this.PISystem.Manager.SecurityIdentities.RemoveObject(this, true);
            AddChangedEvent(AFChangeAction.Delete);
            return true;
        }

        internal sealed override void RemoteCheckIn()
        {
            if (IsDeleted)
            {
                // A deleted identity is checked in by identity alone, in the delete array. A live
                // one sends its full header in the change array. Only one of the two arrays is
                // ever non-null per call.
                dcObjectIdentity change = new dcObjectIdentity(this);

                RemoteCheckInSecurityIdentity(this.PISystem, null, new dcObjectIdentity[] { change });
            }
            else
            {
                dcSecurityIdentity change = new dcSecurityIdentity();
                // The same dcSecurityIdentity is passed as both data and header, so GetChanges
                // fills the description and enabled flag on the object that is sent.
                GetChanges(change, change);

                RemoteCheckInSecurityIdentity(this.PISystem, new dcSecurityIdentity[] { change }, null);
            }
        }

        [SuppressMessage("Microsoft.Security", "CA2116:AptcaMethodsShouldOnlyCallAptcaMethods")]
        internal static void RemoteApplyChangesSecurityIdentity(
            PISystem system,
            dcSecurityIdentity[] changes,
            dcObjectIdentity[] deletedIdentities)
        {
            int[] errors;
            long[] rollbackTokens;
            DateTime dataTime;

            using (AFSerialProxy proxy = system.GetProxy())
            {
                // Errors, rollback tokens and data time line up with the change and delete arrays.
                // UpdateChangedObjects depends on that alignment to apply results per object.
                errors = proxy.ApplyChangesSecurityIdentity(
                    changes,
                    deletedIdentities,
                    out rollbackTokens,
                    out dataTime
                    );
            }

            // NOTE:  NO REMOTE CALLS after ApplyChanges
            UpdateChangedObjects(
                system,
                false,
                false,
                changes,
                deletedIdentities,
                errors,
                rollbackTokens,
                dataTime
                );
        }

        [SuppressMessage("Microsoft.Security", "CA2116:AptcaMethodsShouldOnlyCallAptcaMethods")]
        internal static void RemoteCheckInSecurityIdentity(
            PISystem system,
            dcSecurityIdentity[] changes,
            dcObjectIdentity[] deletedIdentities)
        {
            int[] errors;
            long[] rollbackTokens;
            DateTime dataTime;

            using (AFSerialProxy proxy = system.GetProxy())
            {
                // Same shape as ApplyChanges, but the first flag passed to UpdateChangedObjects is
                // true to mark this as a check-in.
                errors = proxy.CheckInSecurityIdentity(
                    changes,
                    deletedIdentities,
                    out rollbackTokens,
                    out dataTime
                    );
            }

            // NOTE:  NO REMOTE CALLS after CheckIn
            UpdateChangedObjects(
                system,
                true,
                false,
                changes,
                deletedIdentities,
                errors,
                rollbackTokens,
                dataTime
                );
        }

        // --- track changes ---------------------------------

        internal override void GetChanges(IdcObjectData changes, IdcObjectHeader header, AFCollection parentCollection = null, int idx = 0)
        {
            // The base fills the common header fields first. The cast assumes the header is a
            // dcSecurityIdentity, because a different header type would throw here.
            base.GetChanges(changes, header, parentCollection, idx);

            (header as dcSecurityIdentity).Description = _description;
            (header as dcSecurityIdentity).Enabled = _enabled;
        }

        // --- update/refresh ---------------------------------

        internal sealed override bool UpdateHeaderImplementation(IdcObjectData data, IdcObjectHeader header)
        {
            // result becomes true if any field differs from the header, so callers know whether to
            // raise change events.
            bool result = base.UpdateHeaderImplementation(data, header);

            dcSecurityIdentity identityHeader = header as dcSecurityIdentity;

            if (identityHeader != null)
            {
                // The description is compared with the case-insensitive flag set, so a case-only
                // change to the description is not picked up from the server.
                if (!AFSupport.StringCompare(_description, identityHeader.Description, true))
                {
                    SetBool(ref result);
                    _description = identityHeader.Description;
                }

                if (_enabled != identityHeader.Enabled)
                {
                    SetBool(ref result);
                    _enabled = identityHeader.Enabled;
                }
            }

            // Security and check-out info are updated even when the header is not a
            // dcSecurityIdentity. Each receives null if the header lacks that interface.
            _security.UpdateSecurityInfo(header as IdcSecurityHeader);
            _transactable.UpdateCheckOutInfo(header as IdcCheckOutInfoHeader);

            return result;
        }

        internal sealed override bool UpdateData(
            IdcObjectData data,
            IdcObjectHeader header,
            bool raiseEvents,
            bool inLoad
            )
        {
            // If another update is already in progress on this thread, the update is skipped and
            // false is returned, meaning no change.
            bool result = false;

            // Can not call UpdateData on a server call back thread as that will deadlock in almost any situation
            // due to the fact that the call was made from within a balance query on the server and we already own
            // an internal lock in the object cache.
            // 
            if (AFTransactable.StartUpdateInProgress())
            {
                try
                {
                    result = base.UpdateData(data, header, raiseEvents, inLoad);
                }
                finally
                {
                    // This must run even if the base update throws, or later updates on this
                    // thread would be skipped.
                    AFTransactable.FinishUpdateInProgress();
                }
            }

            return result;
        }

        internal static void LoadReferencedObjects(
            PISystem system,
            ICollection<Guid> ids,
            AFNamedCollectionList<AFSecurityIdentity> list = null)
        {
            // Null or empty ids load nothing, and the list is left unchanged.
            if (ids != null && ids.Count > 0)
            {
                int total = ids.Count;

                // NOTE:  MUST return dcSecurityIdentity[] even if only one item requested.

                Guid[] idsToLoad = new Guid[Math.Min(total, AFGlobalSettings.CollectionPageSize)];
                // Ids are sent in pages of at most CollectionPageSize. For example, 2500 ids with
                // a page size of 1000 go out as 1000, 1000, then a 500-slot array for the last
                // page.
                IEnumerator<Guid> idEnum = ids.GetEnumerator();

                do
                {
                    // resize if necessary
                    if (total < idsToLoad.Length)
                    {
                        // The last page is shrunk so the request carries no empty trailing slots.
                        idsToLoad = new Guid[total];
                    }

                    // Stops if the enumerator runs out before the expected count, for example if
                    // the collection changed while being read.
                    if (!AFSupport.GetNextIDChunck(idEnum, idsToLoad))
                    {
                        break;
                    }

                    total -= idsToLoad.Length;

                    dcSecurityIdentity[] dataAry;

                    using (AFSerialProxy proxy = system.GetProxy())
                    {
                        dataAry = proxy.GetSecurityIdentities(idsToLoad, false);
                    }

                    if (dataAry != null)
                    {
                        foreach (dcSecurityIdentity data in dataAry)
                        {
                            // Null entries and entries with an empty ID are skipped. They stand
                            // for ids the server did not return.
                            if ((data?.ID ?? Guid.Empty) != Guid.Empty)
                            {
                                // Cached objects are refreshed in place so existing references
                                // stay valid. Only uncached ones are created.
                                AFSecurityIdentity identity = system.Manager.SecurityIdentities.FindObject(null, data.ID, true);

                                if (identity != null)
                                {
                                    identity.UpdateData(data, data, false, true);
                                }
                                else
                                {
                                    identity = AFSecurityIdentity.Create(system, null, data);

                                    // If we did not create a new identity then it means CICO happened between the
                                    // call to get data from server and the Create.  In the unlikely event that 
                                    // this happens we will just ignore the item because it was deleted.
                                    //
                                    if (identity == null)
                                    {
                                        if (AFETWTrace.IsCacheVerboseEnabled)
                                        {
                                            AFETWTrace.Write(NonTranslatable.ETW_ATTEMPT_LOAD_DELETED_OBJECT, identity);
                                        }
                                        continue;
                                    }
                                }

                                // The list is optional. Without it this method only warms the
                                // cache.
                                if (list != null)
                                {
                                    list.Add(identity);
                                }
                            }
                        }
                    }
                }
                while (total > 0);
            }
        }

        // --- internal helper properties & methods ---

        // Storages for the CICOInterchangeMachinery:
        // These shadow fields are used by the ChangeInterchange and AFTransactable.CheckOut/In machinery to make backup/restore easier
        internal override AFIdentity StorageForIdentity
        {
            // The object type tag is fixed for every security identity.
            get { return AFIdentity.SecurityIdentity; }
        }

        internal sealed override AFName StorageForName { get; set; }

        internal sealed override bool StorageForIsDeleted { get; set; }

        internal sealed override AFBasicSecurityRights StorageForBasicSecurityRights { get; set; }

        #endregion

        #region Constructors

        internal static AFSecurityIdentity Create(
            AFCollection parentCollection,
            Guid id,
            string name,
            bool skipNameValidation,
            bool inLoad)
        {
            //Ensure we are connected to PI 2010 or later
            parentCollection.CheckFeatureSupported(PISystemFeatures.SecurityIdentity);

            AFSecurityIdentity me = new AFSecurityIdentity(parentCollection, id, name, skipNameValidation, inLoad);

            if (me.PISystem != null)
            {
                // If an identity with the same ID is already cached, that instance is returned and
                // the new one is discarded.
                return me.PISystem.Manager.SecurityIdentities.AddObjectOrUseExisting(me) ?? me;
            }

            return me;        // may or may not be currently in the cache
        }

        private AFSecurityIdentity(AFCollection parentCollection, Guid id, string name, bool skipNameValidation, bool inLoad)
            : base(parentCollection, id)
        {
            // The name is set before the transactable is built, because a new identity's check-out
            // relies on it.
            StorageForName = AFName.Create(this, name, skipNameValidation);

            _transactable = new AFTransactable(this, inLoad, false);
            _security = new AFSecurity(this);

            // A new identity that is not being loaded is checked out right away. Any name conflict
            // surfaces from CheckOut rather than from the constructor.
            if (!inLoad)
            {
                // This is a crappy hack, but to be compliant with the old API we can't throw an exception
                // in the constructor, so return and checkout will do it if the name doesn't match
                //
                CheckOut();
            }
        }

        internal static AFSecurityIdentity Create(PISystem system, AFCollection parentCollection, IdcObjectHeader header)
        {
            // Ensure we are connected to PI 2010 or later
            system.CheckFeatureSupported(PISystemFeatures.SecurityIdentity);

            dcSecurityIdentity dataOrig;
            AFSecurityIdentity me;

            // Headers that carry full identity data get a full data update. A bare header gets
            // only its name and ID.
            dataOrig = header as dcSecurityIdentity;

            if (dataOrig != null)
            {
                me = new AFSecurityIdentity(system, dataOrig);
            }
            else
            {
                // Passing true as inLoad skips the automatic check-out for an object built from
                // server data.
                me = new AFSecurityIdentity(system, header.UniqueID, header.Name, true);
            }

            if (parentCollection != null)
            {
                me.MyParentCollection = parentCollection;
            }

            if (dataOrig != null)
            {
                me.UpdateData(dataOrig, header, false, true);
            }
            else
            {
                me.UpdateHeader(dataOrig, header);
            }

            // May return an instance that was already cached instead of me.
            return (system.Manager.SecurityIdentities.AddObjectOrUseExisting(me));
        }

        private AFSecurityIdentity(PISystem system, dcSecurityIdentity data)
            : base(data.ID)
        {
            StorageForName = AFName.Create(data.Name);
            this.PISystem = system;

            // Built in load mode, so no check-out is triggered while the identity is materialized
            // from server data.
            _transactable = new AFTransactable(this, true, true);
            _security = new AFSecurity(this);
        }

        private AFSecurityIdentity(PISystem system, Guid id, string name, bool inLoad)
            : base(id)
        {
            // Name validation is skipped only when loading.
            StorageForName = AFName.Create<AFSecurityIdentity>(this, name, inLoad);
            this.PISystem = system;

            _transactable = new AFTransactable(this);
            _security = new AFSecurity(this);

            if (!inLoad)
            {
                // This is a crappy hack, but to be compliant with the old API we can't throw an exception
                // in the constructor, so return and checkout will do it if the name doesn't match
                //
                CheckOut();
            }
        }

        #endregion

        #region IAFTransable

        /// <summary>
        /// Gets raised when changes are made to the object.
        /// </summary>
        ///
        /// <remarks>
        /// The argument will be an instance of <see cref="AFChangedEventArgs"/> and can be
        /// AFSecurityIdentityChangedEventArgs or AFSecurityMappingChangedEventArgs depending on what type
        /// changed in the collection.
        /// </remarks>
        [SuppressMessage("Microsoft.Security", "CA2119:SealMethodsThatSatisfyPrivateInterfaces")]
        public event EventHandler<AFChangedEventArgs> Changed
        {
            [DebuggerStepThrough]
            add
            {
                // Handlers are stored on the transactable, which raises the events for this
                // object.
                _transactable.Changed += value;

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

        internal sealed override AFTransactable AFTransactable
        {
            get { return _transactable; }
        }

        bool IAFTransactable.IsSystemDefined
        {
            get { return _transactable.IsSystemDefined; }
        }

        /// <summary>
        /// Gets a value indicating whether the object is new and not yet checked-in.
        /// </summary>
        /// 
        /// <remarks>
        /// Most AF objects can be in 2 states: checked-out (dirty) and checked-in. A new object that has not yet been
        /// checked-in is considered checked-out.
        /// 
        /// Because updates are coalesced on the server when an object is initially checked-in,
        /// one cannot always tell from the normal value fetchers whether an object is new.
        /// If an object is unchanged after the first check-in then the first value fetchers will 
        /// return default values even though those values may have originally been set by the user.
        /// For example, a new AFAttribute was created with a type of float32 (which is the 
        /// default for an attribute).  If the .Type property were accessed it would return 
        /// a value of float32 (default value) whether the attribute had been explicitly assigned
        /// a type or not.  So to distinguish between attributes that were auto-created vs. 
        /// explicitly specified with a default value, we need to use this property before
        /// accessing any of the default value properties.
        /// </remarks>
        public bool IsNew
        {
            get { return _transactable.IsNew; }
        }

        /// <summary>
        /// Gets a value indicating whether the object is dirty and has not been checked-in.
        /// </summary>
        /// 
        /// <remarks>
        /// Most AF objects can be in two states: checked-out (dirty) and checked-in. A new
        /// object that has not been checked-in is considered checked-out.
        /// </remarks>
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
        /// Gets whether a check-out occurred when accessing the server.
        /// This check-out information does not indicate session check-out because there
        /// may be other threads in the application on which a check-out occurred.
        /// Check-out information is only valid at the time a value fetcher is accessed,
        /// thus if you fetch multiple values from this property the request may be sent
        /// multiple times.
        /// </summary>
        public AFCheckOutInfo CheckOutInfo
        {
            get { return _transactable.CheckOutInfo; }
        }

        /// <summary>
        /// Checks in changes to the object on the PI Asset Framework Server.
        /// </summary>
        /// 
        /// <exception cref="System.InvalidOperationException">Thrown if the object is not checked-out to the current session.</exception>
        /// <exception cref="System.NullReferenceException">Thrown if the object does not have an associated <see cref="PISystem"/></exception>
        /// 
        /// <remarks>
        /// Most AF objects can be in two states: checked-out (dirty) and checked-in. Changes can be 
        /// made to the object in memory before being pushed back to the server. Once pushed back to the server, 
        /// however, the changes will be lost. This method must be called in order for the changes on all objects
        /// that were modified by the client to be persisted on the server.
        /// </remarks>
        public void CheckIn()
        {
            _transactable.CheckIn();
        }

        /// <summary>
        /// Checks out the object from the PI Asset Framework Server.
        /// </summary>
        /// 
        /// <exception cref="System.InvalidOperationException">
        /// Thrown if  there is an existing CheckOut to a different session by another user.
        /// </exception>
        /// <exception cref="System.NullReferenceException">Thrown if the object does not have an associated <see cref="PISystem"/></exception>
        /// 
        /// <remarks>
        /// Most AF objects can be in two states: checked-out (dirty) and checked-in.
        /// CheckOut must be called in order to make and persist changes to the object in
        /// the Asset Framework Server. If the object is not yet checked out to the current session, this
        /// method will mark the object as checked out.
        /// </remarks>
        /// 
        /// <returns>
        /// True if a server check-out was performed, otherwise False (e.g. the object is new or already checked-out)
        /// </returns>
        public bool CheckOut()
        {
            return _transactable.CheckOut();
        }

        /// <summary>
        /// Reject any outstanding unsaved changes and revert back to previous state of 
        /// the object.
        /// </summary>
        /// 
        /// <param name="force">
        /// A boolean value indicating whether to force the operation.
        /// If <paramref name="force"/> is true, the operation will force the removal of any outstanding check-out, even if
        /// it was initiated by another user.
        /// </param>
        /// 
        /// <exception cref="System.InvalidOperationException">Thrown if the object is not checked-out.</exception>
        /// <exception cref="System.UnauthorizedAccessException">
        /// Thrown if <paramref name="force"/> is false and the object is currently checked-out by another user.<br />
        /// -or-<br />
        /// Thrown if OverrideUndoCheckOut permission is required but the user does not have it.
        /// </exception>
        /// <exception cref="System.NullReferenceException">Thrown if the object does not have an associated <see cref="PISystem"/></exception>
        /// 
        /// <remarks>
        /// Most AF objects can be in two states: checked-out (dirty) and checked-in.
        /// Once in a checked-out state all changes are pending until checked-out to the
        /// the PI Asset Framework Server.
        /// If you choose to undo the checked-out changes use this method to reject all changes
        /// and revert the object to its original state on the server.
        /// </remarks>
        public void UndoCheckOut(bool force)
        {
            _transactable.UndoCheckOut(force, null);
        }

        /// <summary>
        /// Applies the effects of any outstanding client transactions to this object.
        /// This method is useful in a client transactional pattern.
        /// </summary>
        /// 
        /// <remarks>
        /// AF Objects and Collections operate in a transactional manner. However, when
        /// operating in a transactional pattern, where changes are made before being persisted 
        /// to the PI Asset Framework Server (or to the CheckedOut Cache in ClientMode.Transactional), you will need to ApplyChanges to have the newly made 
        /// changes immediately reflected in the object. In such situations, call this method to 
        /// calculate the effect of the outstanding transactions on the object. 
        /// This method will not send the transactions to the server, nor will it persist the changes to an external storing mechanism.
        /// </remarks>
        public void ApplyChanges()
        {
            _transactable.ApplyChanges();
        }

        /// <summary>
        /// Refreshes the local object with the values on the PI Asset Framework Server.
        /// Checks with the server to get the most current version of the object.
        /// </summary>
        public void Refresh()
        {
            _transactable.Refresh(false, false);
        }

        internal bool IsLoaded
        {
            get { return _transactable.IsLoaded; }
        }

        internal sealed override void DeleteNewObject(AFCollectionMode mode)
        {
            DeleteNewObject<AFSecurityIdentity>(ParentCollection<AFSecurityIdentities>(), mode);
        }

        [DebuggerStepThrough]
        private void LoadHeader(bool checkDeleted)
        {
            // The transactable is null while the constructor is still running, so loads are
            // skipped during construction.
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
        /// The base is not called, so the object stays registered. Only the collection's
        /// last-update stamp is reset to force a reload.
        /// </summary>
        internal sealed override void ReloadParents(bool removeReference, object context)
        {
            // NOTE: do not call base class because we don't want to remove
            // this from the object registry because its parent cache is removed

            if (this.PISystem != null)
            {
                this.PISystem.SecurityIdentities.ResetLastCollUpdate();
            }
        }

        // IAFSecurable
        internal sealed override AFSecurity AFSecurity
        {
            get { return _security; }
        }

        internal override void LoadSecurity()
        {
            // LoadHeader(true) may force a server call, so load the security information only
            LoadHeader(true);
        }

        /// <summary>
        /// Gets the <see cref="AFSecurity"/> object for the current object.
        /// </summary>
        /// 
        /// <remarks>
        /// The <see cref="AFSecurity"/> object contains information about the object's ownership and access rights.
        /// </remarks>
        /// 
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
        /// Returns the <see cref="AFSecurity"/> object for the current AF Object, given a
        /// specified security item.
        /// </summary>
        /// 
        /// <param name="securityItem">
        /// Specifies the PI AF Security item to return.
        /// </param>
        /// 
        /// <remarks>
        /// For AF Security Identities, only <see cref="AFSecurityItem.Object"/> is valid.
        /// </remarks>
        /// 
        [DebuggerStepThrough]
        public AFSecurity GetSecurity(AFSecurityItem securityItem)
        {
            switch (securityItem)
            {
                // Only Object is valid for identities. Every other item returns null.
                case (AFSecurityItem.Object):
                    return Security;
                default:
                    return null;
            }
        }

        #endregion IAFSecurable

        #region ICompare

        int IComparable<AFSecurityIdentity>.CompareTo(AFSecurityIdentity other)
        {
            // Null sorts before any identity.
            if (other == null)
            {
                return 1;
            }

            // Orders by name using current-culture rules, ignoring case.
            return String.Compare(this.Name, other.Name, StringComparison.CurrentCultureIgnoreCase);
        }

        #endregion

        #region Static Methods

        /// <summary>
        /// Returns a list of <see cref="AFSecurityIdentity"/>s, given a list of identity IDs.
        /// </summary>
        /// 
        /// <param name="system">The PI AF database to check out security identities from.</param>
        /// <param name="ids">The list of identity IDs to check out.</param>
        /// <param name="queryDate">
        /// A date that all query timeslice operations will defer to if the query time 
        /// was not specified in an individual operation.
        /// </param>
        /// 
        /// <returns>
        /// A list of checked-out SecurityIdentity objects.
        /// </returns>
        /// 
        /// <exception cref="System.ArgumentNullException">Thrown if the system parameter is null</exception>
        /// <exception cref="UnableToSetSecurityException">Thrown if the user does not have the permission to check-out all the identities</exception>
        public static AFNamedCollectionList<AFSecurityIdentity> CheckOutSecurityIdentities(
            PISystem system,
            IList<Guid> ids,
            object queryDate = null)
        {
            AFObject.CheckNullOrDeleted(nameof(system), system);

            // Null or empty ids return an empty list without contacting the server.
            if (ids == null || ids.Count == 0)
            {
                return new AFNamedCollectionList<AFSecurityIdentity>(AFIdentity.SecurityIdentity, system);
            }

            bool eventItemsAdded = system.InitEventItems();

            try
            {
                // Servers below this compatibility number lack a bulk check-out call, so each
                // identity is loaded and checked out one by one.
                if (system.ServerCompatibilityNumber < 210000000)
                {
                    AFNamedCollectionList<AFSecurityIdentity> list = LoadSecurityIdentities(system, ids.ToArray());

                    foreach (AFSecurityIdentity identity in list)
                    {
                        identity.CheckOut();

                        // If the identity is checked out by another session, the check-out info
                        // cached for this thread is cleared so it is not taken as ours. Missing
                        // info is treated as ours.
                        if (!(identity.CheckOutInfo?.IsCheckedOutThisSession ?? true))
                        {
                            identity.AFTransactable?.UpdateCheckOutInfoThisThread(false);
                        }
                    }

                    return list;
                }

                // make the call
                dcSecurityIdentity[] identities;

                using (AFSerialProxy proxy = system.GetProxy())
                {
                    // true asks the server to check out every identity in the same call.
                    identities = proxy.GetSecurityIdentities(ids.ToArray(), true);
                }

                AFTime actualQueryDate = AFTime.ResolveQueryDate(queryDate);

                // create collection
                AFNamedCollectionList<AFSecurityIdentity> results = new AFNamedCollectionList<AFSecurityIdentity>(
                    AFIdentity.SecurityIdentity,
                    AFCollectionType.NoAutoCheckOutUserDefined,
                    system,
                    (OSIsoft.AF.Service.IdcObjectData[])identities,
                    actualQueryDate);

                // Results are registered with the cache before being returned.
                AFCache.SponsorCreated(results);

                return results;
            }
            finally
            {
                // Queued change events are raised even on failure, but only if this call started
                // the batch.
                system.RaiseEventItems(eventItemsAdded);
            }
        }

        /// <summary>
        /// Deletes <see cref="AFSecurityIdentity"/>s by its identity IDs.
        /// </summary>
        /// 
        /// <param name="system">The PI AF database to delete security identities from.</param>
        /// <param name="ids">The list of identity IDs to delete.</param>
        /// 
        /// <exception cref="System.ArgumentNullException">Thrown if the system parameter is null</exception>
        /// <exception cref="UnableToSetSecurityException">Thrown if the user does not have the permission to delete all the identities</exception>
        public static void DeleteSecurityIdentities(PISystem system, IList<Guid> ids)
        {
            AFObject.CheckNullOrDeleted(nameof(system), system);

            // Null or empty ids are a no-op.
            if ((ids == null) || (ids.Count == 0))
            {
                return;
            }

            bool eventItemsAdded = system.InitEventItems();

            try
            {
                // Older servers lack a bulk delete, so identities are removed from the collection
                // and checked in as one batch.
                if (system.ServerCompatibilityNumber < 210000000)
                {
                    AFNamedCollectionList<AFSecurityIdentity> list = LoadSecurityIdentities(system, ids.ToArray());
                    List<IAFTransactable> transactables = new List<IAFTransactable>(list.Count);

                    foreach (AFSecurityIdentity identity in list)
                    {
                        // Check to see if deletes are allowed on the identity. If not, they are not allowed on the checked-in Configuration.
                        if (!(identity.CheckOutInfo?.IsCheckedOutToMe ?? true))
                        {
                            // An identity held by another user is force-undone first so the
                            // removal can be checked in. Missing info counts as ours.
                            identity.UndoCheckOut(true);    // cannot delete, so undo checkout
                        }

                        system.SecurityIdentities.Remove(identity);
                        transactables.Add(identity);
                    }

                    system.CheckIn(transactables);
                }
                else
                {
                    using (AFSerialProxy proxy = system.GetProxy())
                    {
                        // The server deletes first. Local objects are updated afterwards, and only
                        // ids found in the cache are touched.
                        proxy.DeleteSecurityIdentities(ids.ToArray());
                    }

                    foreach (Guid id in ids)
                    {
                        AFSecurityIdentity identity = system.Manager.SecurityIdentities.FindObject(id, Guid.Empty, true);

                        // Ids not cached, or already deleted, are skipped.
                        if (!(identity?.IsDeleted ?? true))
                        {
                            // The Delete event is queued before the item is removed locally.
                            identity.AFTransactable.AddChangedEvent(AFChangeAction.Delete, Guid.Empty);

                            identity.DeleteItem(system, false, true, true, false);
                            // Not also removing from the AFSecurityIdentities/server cache in order to maintain old (PI 2.10/2.11) model.
                        }
                    }
                }
            }
            finally
            {
                system.RaiseEventItems(eventItemsAdded);
            }
        }

        /// <summary>
        /// Searches for an <see cref="AFSecurityIdentity"/> given its ID.
        /// </summary>
        /// 
        /// <param name="system">The <see cref="PISystem"/> that the identity belongs to.</param>
        /// <param name="id">The identity's ID.</param>
        /// 
        /// <returns>
        /// The <see cref="AFSecurityIdentity"/> with the given ID; or null
        /// if the identity does not exist.
        /// </returns>
        ///
        /// <exception cref="System.ArgumentNullException">Thrown if the system parameter is null.</exception>
        public static AFSecurityIdentity FindSecurityIdentity(PISystem system, Guid id)
        {
            AFObject.CheckNullOrDeleted(nameof(system), system);

            // The cache is checked first. A miss costs one server round trip.
            AFSecurityIdentity identity = system.Manager.SecurityIdentities.FindObject(system, id, true);

            if (identity == null)
            {
                dcSecurityIdentity dataAry;

                using (AFSerialProxy proxy = system.GetProxy())
                {
                    dataAry = proxy.GetSecurityIdentity(
                        id,
                        null,   // don't need to set myname -- just getting data
                        false,  // checkout
                        out _);
                }

                // A null reply means no such identity on the server.
                if (dataAry != null)
                {

                    identity = AFSecurityIdentity.Create(system, null, dataAry);

                    AFCache.SponsorCreated(identity);
                }
            }

            // Cached identities marked deleted are reported as not found.
            return ((identity == null) || identity.IsDeleted) ? null : identity;
        }

        /// <summary>
        /// Search for <see cref="AFSecurityIdentity"/>s that match the specified query. 
        /// All wildcards are allowed. Passing a null or an empty string will match all identities.
        /// </summary>
        /// 
        /// <param name="system">The PI Asset Framework (PI AF) database to search for identities within.</param>
        /// <param name="query">
        /// A string that contains either the identity name or a search expression.
        /// AF Database Queries will be supportied in future versions.
        /// </param>
        /// <param name="field">Specifies which database field to search.</param>
        /// <param name="sortField">Specifies which database field to sort by.</param>
        /// <param name="sortOrder">Indicates whether to sort in ascending or descending order.</param>
        /// <param name="maxCount">Indicates how many elements to return.</param>
        /// 
        /// <returns>
        /// A list of identities that match the specified search criteria.
        /// The list is not cached in the event that a subsequent search may modify the presorted
        /// order.
        /// </returns>
        ///
        /// <exception cref="System.ArgumentNullException">Thrown if the system parameter is null.</exception>
        /// <exception cref="System.ArgumentOutOfRangeException">maxCount is less than or equal to zero.</exception>
        public static AFNamedCollectionList<AFSecurityIdentity> FindSecurityIdentities(
            PISystem system,
            string query,
            AFSearchField field,
            AFSortField sortField,
            AFSortOrder sortOrder,
            int maxCount)
        {
            AFObject.CheckNullOrDeleted(nameof(system), system);

            // maxCount must be positive. Zero or a negative value throws before any server call.
            if (maxCount <= 0)
            {
                throw new ArgumentOutOfRangeException(nameof(maxCount), maxCount, Resources.ERR_MUST_BE_GREATER_THAN_ZERO);
            }

            // get the data (NOTE:  MUST return dcSecurityIdentity[] even if only one item requested)
            dcSecurityIdentity[] iSearchRetArray;

            using (AFSerialProxy proxy = system.GetProxy())
            {
                iSearchRetArray = proxy.FindSecurityIdentities(query, field, sortField, sortOrder, maxCount);
            }

            // create the list
            return new AFNamedCollectionList<AFSecurityIdentity>(
                AFIdentity.SecurityIdentity,
                AFCollectionType.NoAutoCheckOutUserDefined,
                system,
                iSearchRetArray);
        }

        /// <overloads>
        /// <summary>
        /// Reads a collection of <see cref="AFSecurityIdentity" />s given an array of identity IDs.
        /// </summary>
        /// </overloads>
        /// 
        /// <summary>
        /// Returns a list of <see cref="AFSecurityIdentity"/>s, given a list of identity IDs.
        /// </summary>
        /// 
        /// <param name="system">The PI Asset Framework (PI AF) database to load security identities from.</param>
        /// <param name="ids">The list of identity IDs to load.</param>
        /// 
        /// <exception cref="System.ArgumentNullException">Thrown if the system parameter is null</exception>
        public static AFNamedCollectionList<AFSecurityIdentity> LoadSecurityIdentities(PISystem system, Guid[] ids)
        {
            AFObject.CheckNullOrDeleted(nameof(system), system);

            AFNamedCollectionList<AFSecurityIdentity> results = new AFNamedCollectionList<AFSecurityIdentity>(AFIdentity.SecurityIdentity, system);

            // Null or empty ids return an empty list.
            if (ids == null || ids.Length == 0)
            {
                return results;
            }

            // Filter ids not already loaded
            //
            Dictionary<Guid, AFSecurityIdentity> filteredIDs = new Dictionary<Guid, AFSecurityIdentity>(ids.Length);

            foreach (Guid id in ids)
            {
                AFSecurityIdentity identity = system.Manager.SecurityIdentities.FindObject(system, id, true);

                // Identities that are cached and loaded are used as is. Deleted ones are dropped
                // from the result.
                if (identity?.IsLoaded != true)
                {
                    // The dictionary also removes duplicate ids, so each is requested once. The
                    // stored value is never read.
                    filteredIDs[id] = identity;
                }
                else if (!identity.IsDeleted)
                {
                    results.Add(identity);
                }
            }

            // Load the filtered list and add to the return value
            //
            if (filteredIDs.Count > 0)
            {
                // Only ids that are missing or not yet loaded go to the server, added to the same
                // results list.
                Guid[] idArray = new Guid[filteredIDs.Count];
                filteredIDs.Keys.CopyTo(idArray, 0);

                LoadReferencedObjects(system, idArray, results);
            }

            AFCache.SponsorCreated(results);

            return results;
        }

        #endregion

        #region Public Properties

        /// <summary>
        /// Get or set the identity name.
        /// </summary>
        /// 
        /// <remarks>
        /// The length of the name can't be 0 or greater than 64;
        /// it can not contain control characters, leading or trailing
        /// whitespace, or any of the following special characters: ^ * , ; ' " ? [ ] { } | ` / \ $ @ = < > ~ - 
        /// </remarks>
        /// 
        public string Name
        {
            [DebuggerStepThrough]
            get { return MyName; }
            set { MyName = value; }
        }

        internal override string MyName
        {
            [DebuggerStepThrough]
            get
            {
                // Only the header is loaded, without the deleted check, so reading the name does
                // not fail on a deleted object.
                LoadHeader(false);
                return base.MyName;
            }
        }

        /// <summary>
        /// Get or set the identity description.
        /// </summary>
        public string Description
        {
            [DebuggerStepThrough]
            get
            {
                LoadHeader(true);
                // Never returns null. An unset description reads as a non-null string.
                return NonNullString(_description);
            }
            set
            {
                // Setting the current value does nothing, so no check-out or event happens.
                if (Description != value)
                {
                    // Validated before any check-out, so bad input leaves the object untouched.
                    ValidateDescription(value);

                    bool eventItemsAdded = InitEventItems();

                    try
                    {
                        // Auto check-out happens before the field changes, so the change is
                        // recorded under the check-out.
                        AutoCheckOut(null, false, true, true, true);

                        _description = value;
                    }
                    finally
                    {
                        RaiseEventItems(eventItemsAdded);
                    }
                }
            }
        }

        /// <summary>
        /// Get or set whether the identity is enabled.
        /// </summary>
        public bool IsEnabled
        {
            [DebuggerStepThrough]
            get
            {
                LoadHeader(true);
                return _enabled;
            }
            set
            {
                // Setting the current value does nothing. Otherwise the same check-out-then-assign
                // order as Description applies.
                if (IsEnabled != value)
                {
                    bool eventItemsAdded = InitEventItems();

                    try
                    {
                        AutoCheckOut(null, false, true, true, true);

                        _enabled = value;
                    }
                    finally
                    {
                        RaiseEventItems(eventItemsAdded);
                    }
                }
            }
        }
        #endregion

        #region Methods

        /// <summary>
        /// Gets all the identity's mappings.
        /// </summary>
        /// 
        /// <returns>
        /// All the identity's mappings.
        /// The list is created on demand.
        /// </returns>
        ///
        public AFNamedCollectionList<AFSecurityMapping> GetSecurityMappings()
        {
            AFNamedCollectionList<AFSecurityMapping> list = new AFNamedCollectionList<AFSecurityMapping>(
                                                                AFIdentity.NamedCollectionList,
                                                                AFIdentity.SecurityMapping,
                                                                AFCollectionType.NoAutoCheckOutUserDefined,
                                                                this);

            if (PISystem != null)
            {
                // Builds the list by scanning every mapping on the system on each call. The result
                // is not cached.
                foreach (AFSecurityMapping mapping in PISystem.SecurityMappings)
                {
                    if (!mapping.IsDeleted && this.Equals(mapping.SecurityIdentity))
                    {
                        list.Add(mapping);
                    }
                }
            }

            return list;
        }

        /// <summary>
        /// Validates the name, to see if a rename is allowed.  Internal by design.
        /// </summary>
        protected override void ValidateNameInParentCollection(string newName)
        {
            ValidateName<AFSecurityIdentity>(ParentCollection<AFSecurityIdentities>(), newName, @"name");   // not loc
        }

        internal override string GetEncodedName(AFEncodeType encodeType, bool inLoad)
        {
            // Characters not valid in an encoded name are escaped.
            return EscapeInvalidChararacters(base.GetEncodedName(encodeType, inLoad));
        }

        /// <summary>
        /// Ignoring the context argument, calls the parent's change item name function.
        /// </summary>
        protected override void ChangeItemName(string oldName, string newName, bool force, bool inLoad)
        {
            AFSecurityIdentities parentCollection = ParentCollection<AFSecurityIdentities>();

            if (parentCollection != null)
            {
                // The old name, force and inLoad are not used. The collection re-keys the item
                // under the new name.
                parentCollection.ChangeItemName(this, newName);
            }
        }

        internal sealed override bool AddToCollection(AFCollection parentCollection)
        {
            // The name is expanded and checked for uniqueness in the target collection before the
            // add.
            ExpandAndValidateName<AFSecurityIdentity>(parentCollection, Name, true);

            return base.AddToCollection(parentCollection);
        }

        internal sealed override void DeleteItem(AFObject parent, bool raiseParentEvent, bool inLoad, bool fullDelete, bool setDirty)
        {
            // For PI 2010, the identity mappings and the archive security items need to be deleted in addition to the
            // SecurityIDentity data in dbss. Only do this when doing a full fledged delete -- not when doing a delete
            // on the identity as part of some other bigger operation.

            if (!inLoad && fullDelete && PISystem != null)
            {
                foreach (AFSecurityMapping mapping in this.GetSecurityMappings())
                {
                    // Each mapping is checked out before delete so its removal is part of the next
                    // check-in.
                    mapping.AutoCheckOut(null, false, true, true, true);
                    mapping.DeleteItem(PISystem, raiseParentEvent, inLoad, fullDelete, setDirty);
                }
            }

            // The mappings go first, so none is left pointing at a deleted identity.
            base.DeleteItem(parent, raiseParentEvent, inLoad, fullDelete, setDirty);
        }

        internal sealed override void ExportCore(AFExportInfo exportInfo)
        {
            base.ExportCore(exportInfo);

            bool defValues = exportInfo.DefaultValues;

            exportInfo.ExportStringValue(XML_DESCRIPTION_COL, Description);

            // The enabled flag is written only when false, or when defaults are requested, because
            // true is the default.
            if (!IsEnabled || defValues)
            {
                exportInfo.WriteElementBoolean(XML_ISENABLED_COL, IsEnabled);
            }

            if (exportInfo.UseCSV)
            {
                exportInfo.ExportStringValue(CSV_IDENTITY_COL, Identity.ToString());

                // This could be an identity created on an older AF Version that does not have the ability to have a ModifyDate.
                AFTime modifyDate = AFTransactable.ModifyDate;
                // A ModifyDate is written only when the identity has one.
                if (!modifyDate.IsEmpty)
                {
                    // The date is written in the server's time zone when a system is attached.
                    exportInfo.WriteElementDateTime(
                                    CSV_MODIFYDATE_COL,
                                    (DateTime)AFTransactable.ModifyDate,
                                    PISystem?.ServerTimeZone);
                }

                // CSV rows are closed after all columns of this identity are written.
                exportInfo.ExportFinishCurrentLine(this);
            }
        }

        internal sealed override void ExportChildren(AFExportInfo exportInfo)
        {
            if (exportInfo != null)
            {
                base.ExportChildren(exportInfo);

                // For CSV only, we want to export the security identity mappings
                if (exportInfo.UseCSV && exportInfo.IsExportingType(typeof(AFSecurityMapping)))
                {
                    var mappings = GetSecurityMappings()?.CopyToSortedArray();

                    foreach (AFSecurityMapping mapping in mappings)
                    {
                        if (!mapping.IsDeleted)
                        {
                            mapping.Export(exportInfo);
                        }
                    }
                }
            }
        }

        internal sealed override void ImportNodeUpdate(AFImportInfo importInfo, string newName, IDictionary nodeValues)
        {
            try
            {
                // Name
                Name = newName;

                // Description
                string propStr = nodeValues[XML_DESCRIPTION_COL] as string;

                // Absent columns leave the current value unchanged.
                if (propStr != null)
                {
                    Description = propStr;
                }

                propStr = nodeValues[XML_ISENABLED_COL] as string;

                if (propStr != null)
                {
                    IsEnabled = importInfo.ReadBoolean(propStr);
                }
            }
            catch (Exception exc)
            {
                // Catchable errors go to the progress event. A true reply skips this node and
                // continues the import. Other errors propagate.
                if (AFImportInfo.IsCatchableException(exc))
                {
                    if (importInfo.RaiseProgressEvent(this, exc, true))
                    {
                        return;        //continue processing
                    }
                }
                else
                {
                    throw;  //rethrow exception
                }
            }
        }

        internal bool PromptForDeletion(out string promptStr)
        {
            bool promptUser = false;
            promptStr = null;

            PISystem system = PISystem;

            if (system != null)
            {
                IList<AFSecurityIdentity> userIdentities = system.CurrentUserIdentities;
                // A prompt is needed only if the current user belongs to this identity, because
                // deleting it would affect their own access.
                if (userIdentities != null && userIdentities.Contains(this))
                {
                    promptStr = AFSupport.FormatString(
                        Resources.MSG_IMPORT_DELETE_IDENTITY_PROMPT,
                        AFIdentity.SecurityIdentity.ToString(),
                        Name,
                        Environment.NewLine,
                        Environment.NewLine);

                    promptUser = true;
                }
            }
            return promptUser;
        }

        [Browsable(false)]
        internal static AFCsvColumns GetCsvColumns(IList<Type> childObjTypes)
        {
            var retCsvColumns = GetStandardCsvColumns(false);

            if (retCsvColumns != null)
            {
                retCsvColumns.Add(
                    new AFCsvColumn(
                        false,
                        String.Empty,
                        XML_DESCRIPTION_COL,
                        Resources.CSVCOL_DESC_DESCRIPTION,
                        typeof(AFSecurityIdentity),
                        typeof(string)
                        ));

                retCsvColumns.Add(
                    new AFCsvColumn(
                        false,
                        String.Empty,
                        XML_ISENABLED_COL,
                        Resources.CSVCOL_DESC_IDENTITY_IS_ENABLED,
                        typeof(AFSecurityIdentity),
                        typeof(bool)
                        ));

                retCsvColumns.Add(
                    new AFCsvColumn(
                        false,
                        String.Empty,
                        CSV_MODIFYDATE_COL,
                        Resources.CSVCOL_DESC_MODIFYDATE,
                        typeof(AFSecurityIdentity),
                        typeof(AFTime)));

                retCsvColumns.SetType(typeof(AFSecurityIdentity));

                // A null type list means every child type is included, so the mapping columns are
                // added.
                if (childObjTypes == null || (childObjTypes != null && childObjTypes.Contains(typeof(AFSecurityMapping))))
                {
                    AFCsvColumns secMapCols = AFSecurityMapping.GetCsvColumns();

                    if (secMapCols != null)
                    {
                        retCsvColumns.AddRange(secMapCols);
                    }
                }
            }

            return retCsvColumns;
        }

        #endregion
    }
}
