using System;

using OSIsoft.AF.Time;
using OSIsoft.AF.Diagnostics;
using OSIsoft.AF.Support;
using OSIsoft.AF.Asset;
using OSIsoft.AF.Data;
using OSIsoft.AF.Search;

#region Service
using OSIsoft.AF.Service;
#endregion

namespace OSIsoft.AF.Collective
{
    /// <summary>
    /// Represents a collection of <see cref="AFCollectiveMember"/>.
    /// </summary>
    [System.Diagnostics.DebuggerDisplay("AFCollectiveMembers Count = {Count}")]
    public sealed class AFCollectiveMembers : AFNamedCollection<AFCollectiveMember>
    {
        #region Internal object constructor

        /// <summary>
        /// Collection type and owning collective are passed to the base named collection; the
        /// collective becomes ParentObject, which Collective reads back.
        /// </summary>
        internal AFCollectiveMembers(AFCollectionType collectionType, AFCollective collective)
           : base(AFIdentity.CollectiveMembers, collectionType, collective)
        { }
        #endregion

        #region Public Properties

        /// <summary>
        /// Gets the collective to which this collective member collection
        /// belongs.
        /// </summary>
        /// <value>The parent collective to which this collective member collection belongs.</value>
        public AFCollective Collective
        {
            get
            {
                // Yields null when the parent is not an AFCollective, and Add relies on that null
                // to bail out.
                return this.ParentObject as AFCollective;
            }
        }
        #endregion


        #region Public Methods

        /// <summary>
        /// Adds a given system to the collective as a secondary. Adding a system to the collective requires 
        /// that each system is a secondary server to another system.
        /// </summary>
        /// <param name="system">PI System to add as a member of the collection</param>
        /// <returns>The new collective member</returns>
        /// <remarks>
        /// Replaces the existing <see cref="AFCollectiveMember.Add(OSIsoft.AF.PISystem)"/> functionality 
        /// with an AFCollective aware version. 
        /// </remarks>
        /// <exception cref="OSIsoft.AF.AFException">Failed to add the PISystem.</exception>
        /// <exception cref="System.ArgumentNullException">system is null.</exception>
        public AFCollectiveMember Add(PISystem system)
        {
            // Fails fast on a null or deleted system before any collective state or checkout is
            // touched.
            AFObject.CheckNullOrDeleted("system", system);

            // Return null if the collective no longer exists
            if (this.Collective == null)
            {
                // A missing collective gives null rather than an exception, so callers must check
                // the result.
                return null;
            }

            // Event items are opened before checkout and always closed in the finally, even when
            // the add throws.
            bool raiseEvents = InitEventItems();
            try
            {
                // The collective is checked out before the member list changes.
                AutoCheckOut(true, false);
                // Public adds are always secondaries; only internal callers choose another role.
                return this.Add(system, AFServerRole.Secondary);
            }
            finally
            {
                RaiseEventItems(raiseEvents);
            }
        }

        /// <summary>
        /// Checks run in a set order: load, connect, no other collective, high-availability
        /// support, matching server version, audit, unique ID. Only then is the member created, so
        /// a failed check leaves the collection unchanged.
        /// </summary>
        internal AFCollectiveMember Add(PISystem system, AFServerRole serverRole)
        {
            // Ensure datacache load
            AFCollectionMode raiseEventsMode = AFCollectionMode.RaiseEvents;
            // Loads the data cache so the duplicate-ID lookup below sees the existing members.
            this.Load(ref raiseEventsMode);
            
            // Make connection to target system
            system.Connect();

            // Verify system is not already a member of another collective
            if (system.Collective != null)
            {
                // A system can belong to only one collective.
                throw new System.InvalidOperationException(AFSupport.FormatString(Properties.Resources.ERR_COLLECTIVE_ALREADY_DEFINED, system.Name));
            }

            // Load system if necessary to assure pickup of details; specifically, need
            // PISystem.FeatureFlags verification of HA support on Add().
            system.Load();
            // Throws if the target server lacks high-availability support; Load above must run
            // first so the feature flags are present.
            system.CheckFeatureSupported(PISystemFeatures.HighAvailability, true);

            // Enforce AF schema match for added secondaries
            if (serverRole == AFServerRole.Secondary
                && this.PISystem.ServerVersion != system.ServerVersion)
            {
                // A secondary must report exactly the same ServerVersion as this collective's
                // system.
                throw new InvalidOperationException(AFSupport.FormatString(Properties.Resources.DCERR_SCHEMA_COMPATIBILITY_COLLECTIVE_CHECK, system.ServerVersion, this.PISystem.ServerVersion));
            }
            
            // Don't allow adding a security-audited system as a secondary
            if (serverRole == AFServerRole.Secondary)
            {
                // Secondaries are refused when the audit check fails; primaries skip it.
                AFCollective.CheckAuditEnabled(system);
            }

            // Verify proposed member's ID is not already in use within collective
            AFCollectiveMember existingMember = this[system.ID];
            // Members are keyed by system ID, so a second member with the same ID is rejected.
            if (existingMember != null)
            {
                throw new System.InvalidOperationException(AFSupport.FormatString(Properties.Resources.ERR_DUPLICATE_COLLECTIVEMEMBER_ID, system.Name, this.Collective, existingMember, system.ID));
            }

            // Create instance for new collective member
            AFCollectiveMember reference = new AFCollectiveMember(this, system, serverRole);
            // The member is added before the secondary clean-up below, so the system's aliases
            // move only after the member exists.
            this.AddItem(reference, raiseEventsMode, null);

            // Per SPR#164353, set system name as an Alias and remove the PISystem from its parent collection
            // if it is being added as a Secondary.
            // Note that AF Client does not currently know about the AFCollectiveMember being added if called from
            // a PISystemExplorer instance (e.g., OSIsoft.PISystemExplorer.Framework.DataSource.MemberSystems.AddCollectiveMember (line 517).
            // Thus, the Remove().Update() calls below are still necessary to delete a system in a Collective.
            if (serverRole == AFServerRole.Secondary)
            {
                // Make a copy of AliasList of system being added
                System.Collections.Generic.List<string> aliases = new System.Collections.Generic.List<string>(system.AliasNameList);

                // Add name of server being added as an alias name
                aliases.Add(system.Name);

                // Remove PISystem from its parent collection after PISysExplorer/AFClient
                // has caught up w/ server and no longer is tracking it
                this.PISystem.ParentCollection.Remove(system);

                // Add previous system's aliases to default collective
                foreach (string alias in aliases)
                {
                    // Aliases are copied before the system leaves its parent collection, so its
                    // own name and old aliases end up on this collective's system. AddItem is
                    // called with true for each alias.
                    this.PISystem.AliasNameList.AddItem(alias, true);
                }
            }

            // For a secondary, the PISystem passed in is no longer in its parent collection, so
            // callers should hold on to the returned member.
            return reference;
        }

        #endregion

        #region Internal Methods

        /// <summary>
        /// Builds a member from server data during load. No security setup is done, because
        /// AFCollectiveMember is not securable.
        /// </summary>
        internal new static AFCollectiveMember CreateLoadItem(AFCollection parentCollection,
            IdcObjectData data, IdcObjectHeader header, AFCollectionType collType)
        {
            // Create an empty AFCollectiveMember and fill it in separately since 
            // AFCollectiveMember is not an AFSecurable
            var item = new AFCollectiveMember(
                parentCollection as AFCollectiveMembers, header.UniqueID, 
                header.Name, true);
            // Fills in the remaining state from the loaded data and header after the bare object
            // is built.
            item.UpdateData(data, header, false, true);

            return item;
        }

        internal override AFCollectiveMember CreateLoadItem(IdcObjectData data, IdcObjectHeader header)
        {
            // Passes this collection and its own collection type to the static factory.
            return CreateLoadItem(this, data, header, this.CollectionType);
        }

        internal override void InsertItem(IAFCollectionPage<AFCollectiveMember> list, int index, 
            AFCollectiveMember item, int mode, AFReferenceType refType = null)
        {
            if (item == null)
            {
                // A null item is ignored without error.
                return;
            }

            // Event items are opened before the permission check so the finally always closes
            // them.
            bool raiseEvents = InitEventItems();
            try
            {
                if (!AFCollection.IsInLoadMode(mode))
                {
                    // Admin permission is required for user inserts but not while loading from the
                    // server.
                    this.PISystem.CheckAdminPermission();
                }

                // The base insert must succeed before a change event is queued; if it throws, no
                // event is raised.
                base.InsertItem(list, index, item, mode, refType);

                // Using SubObjectAdd on the Collective captures the necessary
                // events to the EventHistory table on the server and
                // to AFDatabase.SubscribedEvents on the client.
                // Without it, you cannot detect the call to InsertItem
                // in a subscription (AFDatabase.SubscribedEvents).

                // Test for raiseEvents rather than !inLoad since we might call InsertItem
                // from InitializeDefaults and we don't want to have that event raised.
                // This also avoids raising events when there are no subscribers.
                if (AFCollection.IsRaiseEventsMode(mode))
                {
                    // Uses the raise-events mode rather than just "not loading", so inserts during
                    // default setup or with no subscribers raise no event.
                    this.Collective.AddCollectiveSubObjectChangedEvent(AFChangeAction.SubObjectAdd, item.ID, true);
                }
            }
            finally
            {
                this.RaiseEventItems(raiseEvents);
            }
        }

        /// <summary>
        /// remove a single item from intrinsic list, returns true is removed
        /// </summary>
        protected override bool RemoveItem(int page, AFCollectiveMember item, int mode)
        {
            if (item == null)
            {
                // Returns false for a null item without checking permission.
                return false;
            }

            // Event items are only opened outside load mode; during load raiseEvents stays false.
            bool raiseEvents = !AFCollection.IsInLoadMode(mode) && InitEventItems();
            try
            {
                if (!AFCollection.IsInLoadMode(mode))
                {
                    // Admin permission is required for user removals but not while loading.
                    this.PISystem.CheckAdminPermission();
                }

                // If removing PISystem to which Collective is connected, need to switch to a new server first
                if (item.IsConnected)
                {
                    // Removing the connected member would leave the collective without a
                    // connection, so it switches to another member first, using the system's
                    // connection preference.
                    this.Collective.SwitchMember(this.PISystem.ConnectionInfo.Preference);
                }

                // The follow-up work below runs only when the base removal succeeded, outside load
                // mode, and while the collective still exists.
                bool success = base.RemoveItem(page, item, mode);

                if (!AFCollection.IsInLoadMode(mode) && success && item != null && this.Collective != null)
                {
                    // Remove member object from Collective list
                    this.Collective.RemoveMember(item);

                    // Remove name of system from alias list
                    this.PISystem.AliasNameList.Remove(item.Name);

                    // Per SPR#164352, add PISystem object onto collection list to load it into AFClient
                    // Then save the PISystem object so that AFClient remembers the connection information
                    // Upon deleting a secondary system, this repopulates the default collective with the credentials
                    // for that system.
                    if (!this.PISystem.ParentCollection.Contains(item.Name))
                    {
                        // The removed secondary comes back as a standalone system under its member
                        // name, unless one with that name already exists.
                        PISystem newSys = this.PISystem.ParentCollection.Add(item.Name);

                        // Update connection information that is not known through AF Client
                        // knowledge of the secondary is gone and thus lacks connection parameters
                        newSys.Host = item.Host;
                        // Connection settings are copied from the member, because without the
                        // member the client has no other record of them.
                        newSys.ConnectionAccountName = item.AccountName;
                        newSys.ConnectionProtocol = item.Protocol;
                        newSys.ConnectionPort = item.Port;
                        newSys.ConnectionStreamedPort = item.StreamedPort;
                        // Timeout is copied last; all settings must be in place before the save
                        // below.
                        newSys.ConnectionTimeout = item.TimeOut;

                        // Saving to AFDatabaseExtended similar to HASetup/SyncCollectiveMemberstoAFPISystem
                        Support.AFConfigSettings.Save(newSys, AFChangeInfoAction.Updated, false, true, null, null);
                    }

                    // Using SubObjectRemove on the Collective captures the necessary
                    // events to the EventHistory table on the server and
                    // to AFDatabase.SubscribedEvents on the client.
                    // Without it, you cannot detect the call to RemoveItem
                    // in a subscription (AFDatabase.SubscribedEvents).

                    // Test for raiseEvents rather than !inLoad since we might call RemoveItem
                    // from ClearItems and we don't want to have that event raised.
                    // This also avoids raising events when there are no subscribers.
                    if (AFCollection.IsRaiseEventsMode(mode))
                    {
                        // Event is raised only in raise-events mode, so calls from ClearItems with
                        // mode 1 do not each raise a remove event.
                        this.Collective.AddCollectiveSubObjectChangedEvent(AFChangeAction.SubObjectRemove, item.ID, true);
                    }
                }

                return success;
            }
            finally
            {
                // Closes the event items opened above; this is a no-op when none were opened.
                RaiseEventItems(raiseEvents);
            }
        }

        /// <summary>
        /// clear the entire existing intrinsic list
        /// </summary>
        protected override void ClearItems(int page, bool inUnload, bool keepNewItems)
        {
            // do the fast clean if we are in unload or if it is a user defined list
            if (inUnload || IsUserDefined)
            {
                // Unload and user-defined lists take the base clear with no permission checks,
                // alias clean-up or events.
                base.ClearItems(page, inUnload, keepNewItems);
                return;
            }

            // no point in iterating if there is no containing collective or no members
            if (this.Collective != null && this.Count > 0)
            {
                // inUnload is always false here because unload returned early above.
                bool raiseEvents = !inUnload && InitEventItems();
                try
                {
                    // Works on a snapshot because RemoveItem changes the live collection while the
                    // loop runs.
                    AFCollectiveMember[] items = new AFCollectiveMember[this.Count];
                    CopyTo(items, 0);
                    foreach (AFCollectiveMember item in items)
                    {
                        // Do NOT remove Primary member of collective and 
                        // AFCollectiveMembers.Count becomes 0 (causing extra SetDefaults() call)
                        if (item.ServerRole != AFServerRole.Primary)
                        {
                            // Mode 1 is passed so each removal does the full clean-up but raises
                            // no per-item remove event; one refresh event follows instead.
                            RemoveItem(page, item, 1);
                        }
                    }

                    // Per similar behavior in AFMonitorIntervals::ClearItems, this also captures
                    // calls to ClearItems for subscribed change events.
                    this.Collective.AddCollectiveSubObjectChangedEvent(AFChangeAction.SubObjectRefresh, Guid.Empty, !inUnload);
                }
                finally
                {
                    // Closes the event items whether or not a removal threw.
                    RaiseEventItems(raiseEvents);
                }
            }
        }

        #endregion
    }
}
