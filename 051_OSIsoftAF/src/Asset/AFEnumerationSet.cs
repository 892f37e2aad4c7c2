/*
 * Models a named set of integer-valued enumeration values that can exist in three modes. The first
 * is a database object saved through a service proxy. The second is a PI server state set, marked
 * by a null security object, whose saves go through the server's StateSets collection. The third
 * is the built-in System state set, built once in a static. List operations are forwarded to the
 * wrapped AFEnumerationValues collection, and most reads load data on demand through the
 * transactable first. Check-out, check-in, apply and undo branch on the mode. Static helpers find,
 * load, check out and delete sets in batches or pages, reconciling server replies with the
 * manager's cache, and export/import code writes and parses the set and its values.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.ComponentModel;
using System.Diagnostics;
using System.Diagnostics.CodeAnalysis;
using System.Globalization;
using System.Linq;
using System.Runtime.Versioning;
using System.Security;
using System.Threading;
using System.ServiceModel;

using OSIsoft.AF;
using OSIsoft.AF.Diagnostics;
using OSIsoft.AF.PI;
using OSIsoft.AF.Properties;
using OSIsoft.AF.Service;
using OSIsoft.AF.Support;
using OSIsoft.AF.Time;

namespace OSIsoft.AF.Asset
{
    /// <summary>
    /// Represents an enumeration set.
    /// </summary>
    /// <seealso cref="AFEnumerationSets" />
    /// <seealso cref="AFObject" />
    [Serializable]
	[DebuggerDisplay ("{Identity} {GetMyName()} Count = {Count}")]
	public sealed class AFEnumerationSet : AFObject, IAFTransactable, IAFChangedEvent, IAFSecurable, IAFNamedObject, IAFObjectDescription, IComparable<AFEnumerationSet>, IList<AFEnumerationValue>, ICollection<AFEnumerationValue>, IEnumerable<AFEnumerationValue>, System.Collections.IEnumerable, System.Collections.IList, System.Collections.ICollection
	{
        /// <summary>
        /// Name given to the lazily built System state set; IsSystemStateSet(string) compares names
        /// against it through AFSupport.StringCompare.
        /// </summary>
        private const string SYSTEM_STATESET_NAME = "System";
        /// <summary>
        /// Description assigned to the System state set when SystemStateSet first builds it.
        /// </summary>
        private const string SYSTEM_STATESET_DESC = "System StateSet";
        /// <summary>
        /// Revision number stamped on the System state set by MakeSystemState and recorded in a
        /// state set's local check-out info by CheckOut.
        /// </summary>
        private const int STATESET_REVISION_NUMBER = 1;

        #region Private Fields

        /// <summary>
        /// Locally held description; refreshed from server headers in UpdateHeaderImplementation,
        /// sent back in GetChanges, and read through LoadHeader by the Description property.
        /// </summary>
        private string _description;

        /// <summary>
        /// Holds new, dirty, loaded and check-out state; every constructor creates it, so only
        /// IsLoaded, LoadHeader and Load guard against it being null.
        /// </summary>
        private AFTransactable _transactable;

        /// <summary>
        /// A null value is what marks a PI server state set: IsPIStateSet returns true exactly when
        /// this is null, which the PIServer constructor and MakePIStateSet arrange.
        /// </summary>
        private AFSecurity _security;

        /// <summary>
        /// Child values. The id/name and PIServer constructors add AllowDuplicateNames, so CheckIn
        /// scans those sets for duplicate names before committing; the other two constructors
        /// create a plain sub-collection.
        /// </summary>
        private AFEnumerationValues _items;

        #endregion

        /// <summary>
        /// Fetches this set's data from the server and merges it, returning whether local state
        /// changed. The System state set and PI state sets have no server record, so they report no
        /// change and no prior check-out without making a call.
        /// </summary>
        internal override bool RemoteUpdateData(bool checkOut, bool raiseEvents, bool inLoad, out bool alreadyCheckedOut)
        {
            if (IsSystemStateSet(ID) || IsPIStateSet)
            {
                alreadyCheckedOut = false;
                return false;
            }

            dcEnumerationSet data;
            using (var proxy = GetProxy())
            {
                // The proxy is disposed as soon as the reply arrives, before any merging, so no
                // connection is held during the update.
                data = proxy.GetEnumerationSet(ID, GetMyName(), checkOut, out alreadyCheckedOut);
            }

            // A reply is merged as a full load, with header and values, via UpdateData.
            if (data != null)
            {
                return UpdateData(data, data.Header, raiseEvents, inLoad);
            }

            // A null reply means the server no longer has the set. It is marked deleted, removed
            // from the manager cache and given a Delete change event, and true is returned because
            // local state did change.
            if (AFETWTrace.IsCacheVerboseEnabled)
            {
                AFETWTrace.Write(NonTranslatable.ETW_ATTEMPT_LOAD_DELETED_OBJECT, this);
            }

            IsDeleted = true;
            PISystem.Manager.EnumerationSets.RemoveObject(this, true);
            AddChangedEvent(AFChangeAction.Delete);
            return true;
        }

        /// <exclude />
        internal override void RemoteCheckIn()
        {
            dcObjectIdentity identity;
            // A deleted set is checked in by identity alone, with a null change array; otherwise
            // its header and values are gathered into one change record.
            if (IsDeleted)
            {
                identity = new dcObjectIdentity(this);
                AFEnumerationSet.RemoteCheckInEnumerationSet(Database, null, new dcObjectIdentity[] { identity });
                return;
            }

            var changes = new dcEnumerationSet();
            changes.Header = new dcEnumerationSetHeader();
            // GetChanges fills both the data object and its header, including the value list when
            // the set is not deleted.
            this.GetChanges(changes, changes.Header);
            AFEnumerationSet.RemoteCheckInEnumerationSet(Database, new dcEnumerationSet[] { changes }, null);
        }

        /// <exclude />
        internal static void RemoteApplyChangesEnumerationSet(AFDatabase database, dcEnumerationSet[] changes, dcObjectIdentity[] deletedIdentities)
        {
            // Sends changes without checking them in, then lets UpdateChangedObjects apply the
            // returned revision numbers, sort keys and server time to the cached objects; the only
            // difference from RemoteCheckInEnumerationSet is the proxy call and the false passed
            // as its second argument.
            int[] revisionNumbers;
            long[] sortKeys;
            DateTime serverTime;
            using (var proxy = database.GetProxy())
            {
                revisionNumbers = proxy.ApplyChangesEnumerationSet(changes, deletedIdentities, out sortKeys, out serverTime);
            }
            AFObject.UpdateChangedObjects(database.PISystem, false, false, changes, deletedIdentities, revisionNumbers, sortKeys, serverTime);
        }

        /// <exclude />
        internal static void RemoteCheckInEnumerationSet(AFDatabase database, dcEnumerationSet[] changes, dcObjectIdentity[] deletedIdentities)
        {
            // Same flow as RemoteApplyChangesEnumerationSet, but calls CheckInEnumerationSet and
            // passes true as the second argument to UpdateChangedObjects.
            int[] revisionNumbers;
            long[] sortKeys;
            DateTime serverTime;
            using (var proxy = database.GetProxy())
            {
                revisionNumbers = proxy.CheckInEnumerationSet(changes, deletedIdentities, out sortKeys, out serverTime);
            }
            AFObject.UpdateChangedObjects(database.PISystem, true, false, changes, deletedIdentities, revisionNumbers, sortKeys, serverTime);
        }

        /// <exclude />
        internal override void UpdateObjectAndChildren(AFObject.UpdateObjectAction action, bool newValue = false)
        {
            // The base object is updated first, then the same action and flag are pushed down to
            // every child value when the collection exists.
            base.UpdateObjectAndChildren(action, newValue);
            if (_items != null)
            {
                _items.UpdateObjectAndChildren(action, newValue);
            }
        }

        /// <exclude />
        internal override void GetChanges(IdcObjectData changes, IdcObjectHeader header, AFCollection parentCollection = null, int idx = 0)
        {
            // The base fills the common header fields; this override adds the database ID and the
            // local description to the enumeration set header.
            base.GetChanges(changes, header, parentCollection, idx);
            (header as dcEnumerationSetHeader).DatabaseID = Database.ID;
            (header as dcEnumerationSetHeader).Description = _description;
            // Deleted sets send only the header. Live sets let the value collection append its
            // changes to EnumerationValueList, which is then copied into the EnumerationValues
            // array the service reads.
            if (!IsDeleted)
            {
                _items.GetChanges(changes, header);
                (changes as dcEnumerationSet).EnumerationValues = (changes as dcEnumerationSet).EnumerationValueList.ToArray();
            }
        }

        internal override bool UpdateHeaderImplementation(IdcObjectData data, IdcObjectHeader header)
        {
            // Starts from the base result so a change in any common header field also counts.
            bool anyChanged = base.UpdateHeaderImplementation(data, header);

            dcEnumerationSetHeader enumSetHeader = header as dcEnumerationSetHeader;
            // The description is replaced, and the change flag set, only when the header is of the
            // enumeration set type and its description differs under AFSupport.StringCompare.
            if (enumSetHeader != null
                && !AFSupport.StringCompare(_description, enumSetHeader.Description, true))
            {
                AFObject.SetBool(ref anyChanged);
                _description = enumSetHeader.Description;
            }

            // PI state sets have no security object, so security info from the header is applied
            // only to database sets.
            if (_security != null)
            {
                _security.UpdateSecurityInfo(header as IdcSecurityHeader);
            }

            // Check-out info is refreshed from every header, whatever else changed.
            _transactable.UpdateCheckOutInfo(header as IdcCheckOutInfoHeader);

            return anyChanged;
        }

        internal override bool UpdateData(IdcObjectData data, IdcObjectHeader header, bool raiseEvents, bool inLoad)
        {
            bool anyChanged = false;
            // When StartUpdateInProgress returns false the whole merge is skipped and false is
            // returned; when it returns true, the finally block always pairs it with
            // FinishUpdateInProgress, even if loading throws.
            if (AFTransactable.StartUpdateInProgress())
            {
                try
                {
                    anyChanged = base.UpdateData(data, header, raiseEvents, inLoad);

                    var enumSetData = data as dcEnumerationSet;
                    // Full mode, with the caller's raise-events and in-load choices folded in, so
                    // the value collection replaces its contents to match the reply.
                    var mode = AFCollection.AddRaiseEventsAndInLoad(AFCollectionMode.Full, raiseEvents, inLoad);
                    if (_items.Load(data, enumSetData.EnumerationValues, mode))
                    {
                        AFObject.SetBool(ref anyChanged);
                    }

                    // Once values are reloaded, each value re-resolves its hierarchical parent;
                    // the result of that pass does not feed into anyChanged.
                    UpdateAllHierarchicalEnumValues();
                }
                finally
                {
                    AFTransactable.FinishUpdateInProgress();
                }
            }

            return anyChanged;
        }
        /// <exclude />
        internal bool UpdateAllHierarchicalEnumValues()
        {
            // The unresolved-parent flag is cleared at the start of each pass, and PI state sets
            // return false right after clearing it.
            HasUnresolvedParentHierarchicalEnumValue = false;
            if (IsPIStateSet) { return false; }

            bool changed = false;
            // Every value is visited even after one reports a change, so each gets its
            // hierarchical link refreshed; the result is true if any value changed.
            foreach (AFEnumerationValue value in _items)
            {
                bool valueChanged = value.UpdateHierarchicalEnumValue();
                if (valueChanged)
                {
                    AFObject.SetBool(ref changed);
                }
            }
            return changed;
        }

        /// <summary>
        /// Builds a fresh sub-collection owned by the given parent value, holding every value of
        /// this set whose Parent equals that value, in set order. It scans the whole set on each
        /// call and adds items in InLoad mode.
        /// </summary>
        internal AFEnumerationValues LoadEnumerationValues(AFEnumerationValue parent)
        {
            var children = new AFEnumerationValues(AFCollectionType.SubCollection, parent);

            foreach (AFEnumerationValue value in _items)
            {
                if (parent.Equals(value.Parent))
                {
                    children.AddItem(value, AFCollectionMode.InLoad, null);
                }
            }

            return children;
        }

        #region Private AFEnumerationSets Implementation

        /// <exclude />
        internal static void LoadReferencedObjects(PISystem system, ICollection<Guid> ids, AFNamedCollectionList<AFEnumerationSet> list = null)
        {
            // Loads sets by ID in pages of at most CollectionPageSize, creating, refreshing or
            // deleting cached objects to match each reply. With 250 IDs and a page size of 100,
            // the chunks are 100, 100 and 50; the buffer is reallocated to 50 slots only before
            // the last chunk. Found sets are appended to list when one is given.
            if (ids != null && ids.Count > 0)
            {
                int remaining = ids.Count;
                Guid[] givenIDs = new Guid[Math.Min(remaining, AFGlobalSettings.CollectionPageSize)];

                IEnumerator<Guid> iter = ids.GetEnumerator();
                do
                {
                    if (remaining < givenIDs.Length)
                    {
                        // Resize to fit
                        givenIDs = new Guid[remaining];
                    }

                    // Stops early when the ID enumerator yields nothing for the next chunk.
                    if (!AFSupport.GetNextIDChunck(iter, givenIDs))
                    {
                        break;
                    }
                    // remaining counts down by the chunk just taken; the do-while ends when it
                    // reaches zero.
                    remaining -= givenIDs.Length;

                    dcEnumerationSet[] data;
                    using (var proxy = system.GetProxy())
                    {
                        data = proxy.GetEnumerationSets(givenIDs, false);
                    }

                    // Replies are matched to requested IDs by position, and the loop stops at
                    // whichever array is shorter, so requested IDs with no reply entry are
                    // skipped.
                    if (data != null && data.Length > 0)
                    {
                        for (int i = 0; i < givenIDs.Length; ++i)
                        {
                            if (i >= data.Length)
                            {
                                break;
                            }

                            var enumSetData = data[i];
                            // An entry with no header ID means the server has no such set: a
                            // cached copy that is not already deleted is marked deleted, dropped
                            // from the cache and given a Delete event.
                            if ((enumSetData?.Header?.ID ?? Guid.Empty) == Guid.Empty)
                            {
                                AFEnumerationSet enumSet = system.Manager.EnumerationSets.FindObject(null, givenIDs[i], true);

                                if (enumSet != null && !enumSet.IsDeleted)
                                {
                                    if (AFETWTrace.IsCacheVerboseEnabled)
                                    {
                                        AFETWTrace.Write(NonTranslatable.ETW_ATTEMPT_LOAD_DELETED_OBJECT, enumSet);
                                    }

                                    enumSet.IsDeleted = true;
                                    system.Manager.EnumerationSets.RemoveObject(enumSet, true);
                                    enumSet.AddChangedEvent(AFChangeAction.Delete);
                                }
                            }
                            else
                            {
                                // A set already in the cache reloads from the reply through its
                                // transactable; otherwise Create builds one.
                                var existingEnumSet = system.Manager.EnumerationSets.FindObject(null, enumSetData.Header.ID, true);
                                if (existingEnumSet != null)
                                {
                                    existingEnumSet.AFTransactable.Load(enumSetData);
                                }
                                else
                                {
                                    existingEnumSet = Create(system, null, null, enumSetData, enumSetData.Header);
                                    // Create returns null when construction raised a
                                    // SecurityException and no database was given, as here, and
                                    // that entry is then skipped.
                                    if (existingEnumSet == null)
                                    {
                                        if (AFETWTrace.IsCacheVerboseEnabled)
                                        {
                                            AFETWTrace.Write(NonTranslatable.ETW_ATTEMPT_LOAD_DELETED_OBJECT, existingEnumSet);
                                        }
                                        continue;
                                    }
                                }

                                // Both refreshed and newly created sets are added to the caller's
                                // list.
                                if (list != null)
                                {
                                    list.Add(existingEnumSet);
                                }
                            }
                        }
                    }
                } while (remaining > 0);
            }
        }

        /// <exclude />
        internal override AFIdentity StorageForIdentity
        {
            get
            {
                // Identity reported for every enumeration set, including PI state sets and the
                // System state set.
                return AFIdentity.EnumerationSet;
            }
        }

        /// <exclude />
        internal sealed override AFName StorageForName { get; set; }

        /// <exclude />
        internal override bool StorageForIsDeleted { get; set; }

        /// <exclude />
        internal override AFBasicSecurityRights StorageForBasicSecurityRights { get; set; }

        #endregion

        #region Constructors

        /// <include file='PIOMIDocs.xml' path='doc/class[@name="AFEnumerationSet"]/constructor[@name="ctorNew"]/*' />
        public AFEnumerationSet()
            : this("*")
        {
            // * is a placeholder name for a new enumeration set;
            // the name must be a non-whitespace value.
            this.CheckOut();
        }

        /// <include file='PIOMIDocs.xml' path='doc/class[@name="AFEnumerationSet"]/constructor[@name="ctorNameNew"]/*' />
        public AFEnumerationSet(string name)
            : this(AF.Support.AFGuid.NewGuid(AFIdentity.EnumerationSet), name, true)
        {
            // Sets made by the public constructors start checked out; the parameterless
            // constructor also chains here, so it calls CheckOut once through this constructor and
            // once in its own body.
            this.CheckOut();
        }
        #endregion

        #region Internal Constructors

        /// <summary>
        /// Builds a set with a known ID in load mode. When a system is given, the manager cache may
        /// return an already registered instance with the same ID, and that instance is returned
        /// instead of the new one; with a null system, as used for the System state set, the new
        /// object is returned uncached.
        /// </summary>
        internal static AFEnumerationSet Create(PISystem system, Guid id, string name)
        {
            var enumSet = new AFEnumerationSet(id, name, true);
            return system?.Manager.EnumerationSets.AddObjectOrUseExisting(enumSet) ?? enumSet;
        }

        /// <summary>
        /// Internal constructor that allows specifying the GUID.
        /// </summary>
        /// <param name="id">GUID of the enumeration set</param>
        /// <param name="name">Name of the enumeration set</param>
        /// <param name="inLoad">A flag that specifies whether the enumeration set is being loaded from the underlying data store.</param>
        private AFEnumerationSet(Guid id, string name, bool inLoad) :
            base(id)
        {
            // The name is stored trimmed before validation, while ValidateName receives the
            // untrimmed argument and trims its own copy; an invalid name throws out of the
            // constructor.
            this.StorageForName = AFName.Create(this, AFSupport.TrimString(name), inLoad);
            AFEnumerationSet.ValidateName(name);

            _transactable = new AFTransactable(this);
            _security = new AFSecurity(this);
            _items = new AFEnumerationValues(AFCollectionType.AllowDuplicateNames | AFCollectionType.SubCollection, this);
            // A null PIServer together with a non-null security object marks this as a database
            // set.
            this.PIServer = null;
        }

        /// <summary>
        /// Rejects null, empty and all-whitespace names with ArgumentNullException, and any name
        /// with a control character with ArgumentException. For example "  Pump States " passes
        /// once trimmed, while "Pump\tStates" fails on the tab; surrounding spaces alone are
        /// allowed.
        /// </summary>
        internal static void ValidateName(string name)
        {
            if (string.IsNullOrEmpty(name))
            {
                throw new ArgumentNullException("name");
            }
            name = name.Trim();
            if (name.Length == 0)
            {
                throw new ArgumentNullException("name");
            }
            foreach (char c in name)
            {
                if (char.IsControl(c))
                {
                    throw new ArgumentException(AFSupport.FormatString(Resources.ERR_CONTROL_CHARACTER_NOT_ALLOWED_IN_NAME, name), "name");
                }
            }
        }

        /// <summary>
        /// Creates and checks in the health status set with five values, 0 to 4, each with a
        /// description. A null database returns null, and missing write permission on enumeration
        /// sets throws SecurityException before anything is added.
        /// </summary>
        internal static AFEnumerationSet CreateHealthStatusSet(AFDatabase database)
        {
            if (database == null)
            {
                return null;
            }

            if (!database.GetSecurity(AFSecurityItem.EnumerationSet).CanWrite)
            {
                throw new SecurityException(AFSupport.FormatString(Resources.ERR_NO_WRITE_PERMISSION, AFSecurityItem.EnumerationSet));
            }

            // Takes the same lock that guards building the System state set, so this creation
            // never runs at the same time as that one.
            lock (AFEnumerationSet.lockObject)
            {
                var enumSet = database.EnumerationSets.Add(dcServerCommon.EnumerationSetHealthStatusName);
                enumSet.Description = "System Health Status";
                enumSet.Add("Healthy", 0).Description = "Asset is functioning normally.";
                enumSet.Add("Out of Service", 1).Description = "Asset is not in use.";
                enumSet.Add("In Maintenance", 2).Description = "Asset is undergoing maintenance.";
                enumSet.Add("Warning", 3).Description = "Asset has a warning condition.";
                enumSet.Add("Error", 4).Description = "Asset has an error condition.";

                // Read access for all users is granted only when the server compatibility number
                // reaches this constant or the current user holds admin; the principal name used
                // depends on whether the system supports SecurityIdentity.
                if (database.PISystem.ServerCompatibilityNumber >= 210000050 || database.PISystem.Security.HasAdmin)
                {
                    if (database.PISystem.Supports(PISystemFeatures.SecurityIdentity))
                    {
                        enumSet.Security.SetSecurityString("World:A(r)", false);
                    }
                    else
                    {
                        enumSet.Security.SetSecurityString("Everyone:A(r)", false);
                    }
                }
                // The set is checked in inside the lock, so it is committed before the lock is
                // released.
                enumSet.CheckIn();
                return enumSet;
            }
        }

        #region StateSet creation

        /// <summary>
        /// Turns a detached set into a PI server state set: clearing _security flips IsPIStateSet
        /// to true, and the set is marked new and loaded. A set already tied to a PISystem or
        /// database throws InvalidOperationException.
        /// </summary>
        internal void MakePIStateSet(PIServer piServer)
        {
            if (this.PISystem == null && this.Database == null)
            {
                _security = null;
                _transactable.IsNew = true;
                _transactable.IsLoaded = true;
                _transactable.SetDirty(false, true);
                this.PIServer = piServer;
            }
            else
            {
                throw new InvalidOperationException(Resources.ERR_CANNOT_ASSOCIATE_WITH_PISERVER);
            }
        }

        /// <summary>
        /// Builds a state set for a PI server. A new set gets a random GUID, is not in load mode
        /// and starts checked out; an existing one gets a GUID from PIStateSets.GenerateSetID for
        /// that server and the numeric ID, and is built in load mode.
        /// </summary>
        internal static AFEnumerationSet CreateStateSet(long id, string name, PIServer piServer, bool isNew)
        {
            ValidateName(name);
            var newId = isNew ? Guid.NewGuid() : PIStateSets.GenerateSetID(piServer, (int)id);
            var stateSet = new AFEnumerationSet(newId, name, piServer, !isNew);
            if (isNew)
            {
                stateSet.CheckOut();
            }
            return stateSet;
        }

        /// <summary>
        /// Each value's GUID comes from CreateUniqueStateId using the set ID and the state code,
        /// and the value is added in InLoad and Loaded mode.
        /// </summary>
        internal void AddStateSetValue(string name, int stateCode)
        {
            this.AddItem(new AFEnumerationValue(AFEnumerationValue.CreateUniqueStateId(this.ID, stateCode), name, stateCode, this),
                         AFCollectionMode.InLoad | AFCollectionMode.Loaded);
        }

        /// <summary>
        /// Internal constructor that allows specifying the GUID and PIServer.
        /// </summary>
        /// <param name="id">GUID of the enumeration set</param>
        /// <param name="name">Name of the enumeration set</param>
        /// <param name="piServer">PIServer with which the enumeration set is associated</param>
        /// <param name="inLoad">A flag that specifies whether the enumeration set is being loaded from the underlying data store.</param>
        private AFEnumerationSet(Guid id, string name, PIServer piServer, bool inLoad) :
            base(id)
        {
            // Name is neither trimmed nor validated here; CreateStateSet validates before calling.
            // A null _security makes this a PI state set, and IsNew is the opposite of inLoad.
            this.StorageForName = AFName.Create(name);
            _transactable = new AFTransactable(this);
            _security = null;
            _items = new AFEnumerationValues(AFCollectionType.AllowDuplicateNames | AFCollectionType.SubCollection, this);

            _transactable.IsNew = !inLoad;
            _transactable.IsLoaded = false;
            _transactable.ClearDirty(false);

            this.PIServer = piServer;
        }
        #endregion
        /// <summary>
        /// Builds a set inside a parent collection; when the set resolves a PISystem, the manager
        /// cache may return an existing instance with the same ID instead.
        /// </summary>
        internal static AFEnumerationSet Create(AFCollection parentCollection, Guid id, string name, bool inLoad)
        {
            var enumSet = new AFEnumerationSet(parentCollection, id, name, inLoad);
            return enumSet.PISystem?.Manager.EnumerationSets.AddObjectOrUseExisting(enumSet) ?? enumSet;
        }

        /// <summary>
        /// Internal constructor that allows specifying the GUID.
        /// </summary>
        /// <param name="id">GUID of the enumeration set</param>
        /// <param name="name">Name of the enumeration set</param>
        /// <param name="inLoad">A flag that specifies whether the enumeration set is being loaded from the underlying data store.</param>
        private AFEnumerationSet(AFCollection parentCollection, Guid id, string name, bool inLoad) :
            base(parentCollection, id)
        {
            // Sets not being loaded from storage start checked out, as the last step once the
            // transactable, security and values exist.
            this.StorageForName = AFName.Create(this, name, inLoad);
            _transactable = new AFTransactable(this, inLoad, false);

            _security = new AFSecurity(this);

            _items = new AFEnumerationValues(AFCollectionType.SubCollection, this);

            if (!inLoad)
            {
                this.CheckOut();
            }
        }

        /// <summary>
        /// Internal method that creates enumeration set from known header information.
        /// </summary>
        /// <param name="system">The pi system</param>
        /// <param name="database">The database of the enumeration set</param>
        /// <param name="parentCollection">The parent collection of the enumeration set</param>
        /// <param name="data">Input data; if null, the enumeration set is loaded as reference</param>
        /// <param name="header">Input header from which enumeration set data will be taken</param>
        internal static AFEnumerationSet Create(PISystem system, AFDatabase database, AFCollection parentCollection, IdcObjectData data, IdcObjectHeader header)
        {
            // Builds a set from server data. fullLoad is true only when data is an enumeration set
            // record, and a header of another type falls back to the ID and name constructor. A
            // SecurityException during construction returns null when no database is given and is
            // rethrown otherwise. The result goes through the manager cache, which may return an
            // existing instance.
            dcEnumerationSet enumSetData = data as dcEnumerationSet;
            dcEnumerationSetHeader enumSetHeader = header as dcEnumerationSetHeader;
            bool fullLoad = (enumSetData != null);
            AFEnumerationSet enumSet = null;

            try
            {
                if (enumSetHeader == null)
                {
                    enumSet = new AFEnumerationSet(header.UniqueID, header.Name, true);
                }
                else
                {
                    enumSet = new AFEnumerationSet(system, enumSetHeader, fullLoad);
                }
            }
            catch (SecurityException)
            {
                if (database == null)
                {
                    return null;
                }

                throw;
            }

            // The given database is applied only when the constructor did not resolve one; if it
            // did resolve one but no PISystem is set, the given system is applied instead.
            if (enumSet.MyDatabase == null)
            {
                enumSet.MyDatabase = database;
            }
            else if (enumSet.PISystem == null)
            {
                enumSet.PISystem = system;
            }

            if (parentCollection != null)
                enumSet.MyParentCollection = parentCollection;

            // A full load merges header and values in load mode without raising events; otherwise
            // only header fields are applied.
            if (fullLoad)
            {
                enumSet.UpdateData(data, header, false, true);
            }
            else
            {
                enumSet.UpdateHeader(data, header);
            }

            return enumSet.PISystem?.Manager.EnumerationSets.AddObjectOrUseExisting(enumSet) ?? enumSet;
        }
        /// <summary>
        /// Resolves the owning database from the header's DatabaseID through SetMyDatabase, passing
        /// AFTime.MaxValue as the time argument.
        /// </summary>
        private AFEnumerationSet(PISystem system, dcEnumerationSetHeader header, bool fullLoad)
            : base(header.ID)
        {
            StorageForName = AFName.Create(header.Name);
            SetMyDatabase(system, header.DatabaseID, AFTime.MaxValue);
            _transactable = new AFTransactable(this, true, fullLoad);
            _security = new AFSecurity(this);
            _items = new AFEnumerationValues(AFCollectionType.SubCollection, this);
        }

        /// <summary>
        /// Freezes the System state set: read-only rights with the everyone-read-only descriptor, a
        /// fixed revision, and flags for loaded, system-defined, not new and not dirty. It runs
        /// after the values are added so the dirty state from adding them is cleared.
        /// </summary>
        internal void MakeSystemState()
        {
            this.AFSecurity.UpdateSecurityInfo(
                AFSecurityRights.Read,
                dcServerCommon.EveryoneReadOnlySDID,
                null,
                false,
                -1);
            this.AFTransactable.RevisionNumber = STATESET_REVISION_NUMBER;
            this.AFTransactable.IsLoaded = true;
            this.AFTransactable.IsSystemDefined = true;
            this.AFTransactable.IsNew = false;
            this.AFTransactable.ClearDirty(false);
            this.AFSecurity.SecurityDescriptorNeedsToBeSaved = true;
        }
        #endregion
        /// <summary>
        /// Guards every edit entry point (CheckIn, CheckOut, UndoCheckOut, ApplyChanges). A state
        /// set's server must not be in read-only mode, and the System state set always gets a
        /// SecurityException.
        /// </summary>
        private void CheckSystemStateSetPermission()
        {
            this.PIServer?.VerifyNotInReadOnlyMode("CheckSystemStateSetPermission");

            if (AFEnumerationSet.IsSystemStateSet(this.ID))
            {
                throw new SecurityException(AFSupport.FormatString(Resources.ERR_NO_WRITE_PERMISSION, this.FriendlyName()));
            }
        }
        /// <include file='PIOMIDocs.xml' path='doc/class[@name="AFEnumerationSet"]/event[@name="Changed"]/*' />
        public event EventHandler<AFChangedEventArgs> Changed
        {
            // Handlers attach to the transactable's Changed event, and each attach or detach is
            // traced when event tracing is enabled.
            [DebuggerStepThrough]
            add
            {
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

        /// <exclude />
        internal override AFTransactable AFTransactable
        {
            get
            {
                return _transactable;
            }
        }

        /// <summary>
        /// Explicit interface members forward straight to the transactable without loading
        /// anything.
        /// </summary>
        bool IAFTransactable.IsSystemDefined
        {
            get
            {
                return _transactable.IsSystemDefined;
            }
        }

        /// <include file='PIOMIDocs.xml' path='doc/class[@name="AFEnumerationSet"]/property[@name="IsNew"]/*' />
        public bool IsNew
        {
            get
            {
                return _transactable.IsNew;
            }
        }

        /// <include file='PIOMIDocs.xml' path='doc/class[@name="AFEnumerationSet"]/property[@name="IsDirty"]/*' />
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

        /// <include file='PIOMIDocs.xml' path='doc/class[@name="AFEnumerationSet"]/property[@name="CheckOutInfo"]/*' />
        public AFCheckOutInfo CheckOutInfo
        {
            get
            {
                return _transactable.CheckOutInfo;
            }
        }

        /// <summary>
        /// Used only for PI state sets after the server reloads them: marks the set loaded, drops
        /// check-out and dirty state, and raises Refresh; other sets are ignored.
        /// </summary>
        internal void ReloadedByPIServer()
        {
            if (this.IsPIStateSet)
            {
                this.IsLoaded = true;
                _transactable.ClearCheckOutInfo(false);
                _transactable.ClearDirty(false);
                this.AddPIServerEvent(AFChangeAction.Refresh);
            }
        }

        /// <summary>
        /// Used only for PI state sets the server removed: marks the set deleted, then raises a
        /// SubObjectRemove event for the server followed by a Delete event.
        /// </summary>
        internal void RemovedByPIServer()
        {
            if (this.IsPIStateSet)
            {
                this.IsDeleted = true;
                this.AddPIServerSubObjectEvent(AFChangeAction.SubObjectRemove,
                                               AFIdentity.EnumerationSet,
                                               this.ID,
                                               this.PIServer);
                this.AddPIServerEvent(AFChangeAction.Delete);
            }
        }
        /// <include file='PIOMIDocs.xml' path='doc/class[@name="AFEnumerationSet"]/method[@name="CheckIn"]/*' />
        public void CheckIn()
        {
            // The permission check runs before either branch, so a System state set or a read-only
            // server fails before anything changes.
            this.CheckSystemStateSetPermission();

            if (!this.IsPIStateSet)
            {
                // Sets whose values may share names are scanned for duplicates before the
                // transactable commits.
                if (_items.AllowDuplicateNames)
                {
                    _items.CheckForDuplicateNames();
                }

                _transactable.CheckIn();
            }
            else
            {
                // A state set that is not checked out is left alone. A dirty or new one is added
                // to, or updated on, the server; its dirty and check-out state are cleared; and
                // DirtyCleared, SubObjectChange and CheckOut events follow in that order.
                if (this.CheckOutInfo != null)
                {
                    if (this.IsDirty || this.IsNew)
                    {
                        if (this.IsNew)
                        {
                            this.PIServer.StateSets.AddSetToPIServer(this);
                            _transactable.IsNew = false;
                            this.IsLoaded = true;
                        }
                        else
                        {
                            this.PIServer.StateSets.UpdateSetOnPIServer(this);
                        }

                        _transactable.ClearDirty(false);
                        _transactable.ClearCheckOutInfo(false);
                        this.AddPIServerEvent(AFChangeAction.DirtyCleared);

                        this.AddPIServerSubObjectEvent(AFChangeAction.SubObjectChange,
                                                       AFIdentity.EnumerationSet,
                                                       this.ID,
                                                       this.PIServer);
                        this.AddPIServerEvent(AFChangeAction.CheckOut);
                    }
                    else
                    {
                        // A clean checked-out state set only releases its check-out, raising the
                        // CheckOut event before the SubObjectChange event.
                        _transactable.ClearCheckOutInfo(false);
                        this.AddPIServerEvent(AFChangeAction.CheckOut);
                        this.AddPIServerSubObjectEvent(AFChangeAction.SubObjectChange,
                                                       AFIdentity.EnumerationSet,
                                                       this.ID,
                                                       this.PIServer);
                    }
                }
            }
        }

        /// <include file='PIOMIDocs.xml' path='doc/class[@name="AFEnumerationSet"]/method[@name="CheckOut"]/*' />
        public bool CheckOut()
        {
            // Database sets return the transactable's result. State sets always return true:
            // check-out is recorded locally with the thread, user, machine, time and fixed
            // revision, and only when none is recorded yet, so a second call is a no-op.
            this.CheckSystemStateSetPermission();

            if (!this.IsPIStateSet)
            {
                return _transactable.CheckOut();
            }
            else
            {
                if (_transactable.CheckOutInfo == null)
                {
                    _transactable.SetCheckOutInfo(true,
                                                  true,
                                                  true,
                                                  true,
                                                  Thread.CurrentThread.ManagedThreadId,
                                                  AFSupport.CurrentUserName,
                                                  Environment.MachineName,
                                                  AFTime.Now,
                                                  STATESET_REVISION_NUMBER);
                    this.AddPIServerEvent(AFChangeAction.CheckOut);
                    // A new state set does not yet exist on the server, so only existing ones
                    // announce a SubObjectChange.
                    if (!this.IsNew)
                    {
                        this.AddPIServerSubObjectEvent(AFChangeAction.SubObjectChange,
                                                       AFIdentity.EnumerationSet,
                                                       this.ID,
                                                       this.PIServer);
                    }
                }
            }
            return true;
        }

        /// <include file='PIOMIDocs.xml' path='doc/class[@name="AFEnumerationSet"]/method[@name="UndoCheckOut"]/*' />
        public void UndoCheckOut(bool force)
        {
            // force applies only to database sets. An existing state set drops its check-out and
            // reloads from the server, discarding local edits; a new one is removed from the
            // server's StateSets collection and raises Delete.
            this.CheckSystemStateSetPermission();

            if (!this.IsPIStateSet)
            {
                _transactable.UndoCheckOut(force);
            }
            else
            {
                if (this.CheckOutInfo != null)
                {
                    if (!this.IsNew)
                    {
                        _transactable.ClearCheckOutInfo(true);
                        this.PIServer.StateSets.ReloadStateSet(this);
                    }
                    else
                    {
                        this.PIServer.StateSets.Remove(this);
                        this.AddPIServerEvent(AFChangeAction.Delete);
                    }
                }
            }
        }

        /// <summary>
        /// Three overloads over AddChangedEventOnPIServer: this one always names EnumerationValue
        /// as the identity, the next takes any identity, and the third also passes a sender.
        /// </summary>
        internal void AddPIServerSubObjectEvent(AFChangeAction action, Guid id)
        {
            _transactable.AddChangedEventOnPIServer(action, this.PIServer, AFIdentity.EnumerationValue, id, Guid.Empty);
        }

        internal void AddPIServerSubObjectEvent(AFChangeAction action, AFIdentity identity, Guid id)
        {
            _transactable.AddChangedEventOnPIServer(action, this.PIServer, identity, id, Guid.Empty);
        }

        internal void AddPIServerSubObjectEvent(AFChangeAction action, AFIdentity identity, Guid id, Object sender)
        {
            _transactable.AddChangedEventOnPIServer(action, this.PIServer, identity, id, Guid.Empty, sender);
        }

        internal void AddPIServerEvent(AFChangeAction action)
        {
            _transactable.AddChangedEventOnPIServer(action, this.PIServer);
        }

        /// <include file='PIOMIDocs.xml' path='doc/class[@name="AFEnumerationSet"]/method[@name="ApplyChanges"]/*' />
        public void ApplyChanges()
        {
            // Like CheckIn but keeps the check-out. A dirty or new state set is written to the
            // server and only DirtyCleared is raised; database sets defer to the transactable.
            this.CheckSystemStateSetPermission();

            if (!this.IsPIStateSet)
            {
                _transactable.ApplyChanges();
            }
            else
            {
                if (this.IsDirty || this.IsNew)
                {
                    if (this.IsNew)
                    {
                        this.PIServer.StateSets.AddSetToPIServer(this);
                        _transactable.IsNew = false;
                        this.IsLoaded = true;
                    }
                    else
                    {
                        this.PIServer.StateSets.UpdateSetOnPIServer(this);
                    }

                    _transactable.ClearDirty(false);
                    this.AddPIServerEvent(AFChangeAction.DirtyCleared);
                }
            }
        }

        /// <include file='PIOMIDocs.xml' path='doc/class[@name="AFEnumerationSet"]/method[@name="Refresh"]/*' />
        public void Refresh()
        {
            // State sets are reloaded from their server first, and then the transactable refresh
            // runs for every kind of set.
            if (this.IsPIStateSet)
            {
                this.PIServer.StateSets.ReloadStateSet(this);
            }

            _transactable.Refresh(false, false);
        }

        /// <summary>
        /// Reads false and ignores writes while _transactable is null; otherwise forwards to it.
        /// </summary>
        internal bool IsLoaded
        {
            [DebuggerStepThrough]
            get
            {
                return _transactable?.IsLoaded ?? false;
            }
            set
            {
                if (_transactable != null)
                {
                    _transactable.IsLoaded = value;
                }
            }
        }

        internal override void DeleteNewObject(AFCollectionMode mode)
        {
            // Deletes through the parent AFEnumerationSets collection, if there is one.
            DeleteNewObject(this.ParentCollection<AFEnumerationSets>(), mode);
        }

        /// <summary>
        /// No-op for PI state sets, whose contents come from their server rather than the
        /// transactable.
        /// </summary>
        [DebuggerStepThrough]
        private void LoadHeader(bool checkDeleted)
        {
            if (_transactable != null && !IsPIStateSet)
            {
                _transactable.LoadHeader(checkDeleted);
            }
        }

        /// <summary>
        /// Full load counterpart of LoadHeader, also skipped for PI state sets; indexers, Count,
        /// enumerators and Sort call it first.
        /// </summary>
        [DebuggerStepThrough]
        private void Load()
        {
            if (_transactable != null && !IsPIStateSet)
            {
                _transactable.Load();
            }
        }

        /// <exclude />
        internal override void ReloadParents(bool removeReference, object context)
        {
            // Resets the database collection's last-update marker so it is refreshed on next use;
            // does nothing when there is no database.
            Database?.EnumerationSets.ResetLastCollUpdate();
        }

        internal override AFSecurity AFSecurity
        {
            get
            {
                return _security;
            }
        }

        /// <exclude />
        internal override void LoadSecurity()
        {
            // Security info arrives in the header through UpdateHeaderImplementation, so loading
            // the header with a deleted check is enough.
            this.LoadHeader(true);
        }

        /// <include file='PIOMIDocs.xml' path='doc/class[@name="AFEnumerationSet"]/property[@name="Security"]/*' />
        public AFSecurity Security
        {
            // Loads the header before returning; PI state sets return null.
            [DebuggerStepThrough]
            get
            {
                this.LoadHeader(true);
                return _security;
            }
        }

        /// <include file='PIOMIDocs.xml' path='doc/class[@name="AFEnumerationSet"]/method[@name="GetSecurity"]/*' />
        [DebuggerStepThrough]
        public AFSecurity GetSecurity(AFSecurityItem securityItem)
        {
            // Only AFSecurityItem.Default has security on an enumeration set; any other item
            // returns null.
            if (securityItem != AFSecurityItem.Default)
            {
                return null;
            }

            return this.Security;
        }

        /// <include file='PIOMIDocs.xml' path='doc/class[@name="IList"]/method[@name="IndexOf"]/*' />
        public int IndexOf(AFEnumerationValue item)
        {
            return _items.IndexOf(item);
        }

        void IList<AFEnumerationValue>.Insert(int index, AFEnumerationValue item)
        {
            ((IList<AFEnumerationValue>)_items).Insert(index, item);
        }

        /// <include file='PIOMIDocs.xml' path='doc/class[@name="IList"]/method[@name="RemoteAt"]/*' />
        public void RemoveAt(int index)
        {
            _items.RemoveAt(index);
        }

        /// <include file='PIOMIDocs.xml' path='doc/class[@name="IList"]/property[@name="Item1"]/*' />
        public AFEnumerationValue this[int index]
        {
            // The getter loads before indexing, but the setter writes to the collection without
            // loading.
            [DebuggerStepThrough]
            get
            {
                Load();
                return _items[index];
            }
            set
            {
                _items[index] = value;
            }
        }

        /// <include file='PIOMIDocs.xml' path='doc/class[@name="NamedCollection"]/property[@name="Item2"]/*' />
        public AFEnumerationValue this[string name]
        {
            [DebuggerStepThrough]
            get
            {
                Load();
                return _items[name];
            }
        }

        /// <include file='PIOMIDocs.xml' path='doc/class[@name="NamedCollection"]/property[@name="Item3"]/*' />
        public AFEnumerationValue this[Guid id]
        {
            [DebuggerStepThrough]
            get
            {
                Load();
                return _items[id];
            }
        }

        /// <include file='PIOMIDocs.xml' path='doc/class[@name="IList"]/method[@name="Add"]/*' />
        public void Add(AFEnumerationValue item)
        {
            // A null item is ignored silently; otherwise the value is bound to this collection
            // before it is added.
            if (item != null)
            {
                item.InitializeParentCollection(_items);
                _items.Add(item);
            }
        }

        /// <include file='PIOMIDocs.xml' path='doc/class[@name="IList"]/method[@name="Clear"]/*' />
        public void Clear()
        {
            // Emptiness is captured before clearing, so state set events are raised only when
            // something was removed. An unmodified state set is checked out first, so the clear
            // becomes a pending edit.
            bool isEmpty = _items.Count == 0;

            if (this.IsPIStateSet && !this.IsNew && this.CheckOutInfo == null)
            {
                this.CheckOut();
            }

            _items.Clear();

            if (!isEmpty && this.IsPIStateSet)
            {
                this.AddPIServerEvent(AFChangeAction.Change);
                this.AddPIServerSubObjectEvent(AFChangeAction.SubObjectRefresh, Guid.Empty);
            }
        }

        /// <include file='PIOMIDocs.xml' path='doc/class[@name="IList"]/method[@name="Contains1"]/*' />
        public bool Contains(AFEnumerationValue item)
        {
            return _items.Contains(item);
        }

        /// <include file='PIOMIDocs.xml' path='doc/class[@name="IList"]/method[@name="Contains2"]/*' />
        public bool Contains(Guid id)
        {
            return _items.Contains(id);
        }

        /// <include file='PIOMIDocs.xml' path='doc/class[@name="IList"]/method[@name="Contains3"]/*' />
        public bool Contains(string name)
        {
            return _items.Contains(name);
        }

        /// <include file='PIOMIDocs.xml' path='doc/class[@name="AFEnumerationSet"]/method[@name="Contains4"]/*' />
        public bool Contains(int enumValue)
        {
            // Looks up by numeric value rather than by name or ID, and is true when GetByValue
            // finds an entry.
            return (_items.GetByValue(enumValue) != null);
        }

        /// <include file='PIOMIDocs.xml' path='doc/class[@name="IList"]/method[@name="CopyTo"]/*' />
        public void CopyTo(AFEnumerationValue[] array, int index)
        {
            _items.CopyTo(array, index);
        }

        /// <include file='PIOMIDocs.xml' path='doc/class[@name="IList"]/method[@name="Count"]/*' />
        public int Count
        {
            [DebuggerStepThrough]
            get
            {
                // Counting loads the set first, so a header-only set fetches its values.
                Load();
                return _items.Count;
            }
        }

        bool ICollection<AFEnumerationValue>.IsReadOnly
        {
            [DebuggerStepThrough]
            get
            {
                return ((ICollection<AFEnumerationValue>)_items).IsReadOnly;
            }
        }

        /// <include file='PIOMIDocs.xml' path='doc/class[@name="IList"]/method[@name="Remote1"]/*' />
        public bool Remove(AFEnumerationValue item)
        {
            return _items.Remove(item);
        }

        /// <include file='PIOMIDocs.xml' path='doc/class[@name="IList"]/method[@name="Remote2"]/*' />
        public bool Remove(Guid id)
        {
            return _items.Remove(id);
        }

        /// <include file='PIOMIDocs.xml' path='doc/class[@name="IList"]/method[@name="Remote3"]/*' />
        public bool Remove(string name)
        {
            return _items.Remove(name);
        }

        /// <include file='PIOMIDocs.xml' path='doc/class[@name="AFEnumerationSet"]/method[@name="Remote4"]/*' />
        public bool Remove(int enumValue)
        {
            // A read-only collection throws NotSupportedException; an unknown value returns false.
            // Otherwise the value GetByValue returns is removed in full mode with events.
            if (_items.IsReadOnly)
            {
                throw new NotSupportedException(Resources.ERR_COLLECTION_READONLY);
            }

            AFEnumerationValue enumValueObj = _items.GetByValue(enumValue);
            if (enumValueObj == null)
            {
                return false;
            }

            var mode = AFCollectionMode.Full
                        | AFCollectionMode.RaiseEvents
                        | AFCollectionMode.Loaded;

            _items.RemoveItemInternal(enumValueObj, mode);

            return true;
        }

        /// <include file='PIOMIDocs.xml' path='doc/class[@name="IList"]/method[@name="GetEnumerator"]/*' />
        [DebuggerStepThrough]
        public IEnumerator<AFEnumerationValue> GetEnumerator()
        {
            // Both enumerators load before iterating; the non-generic IList and ICollection
            // members below do not.
            Load();
            return _items.GetEnumerator();
        }

        [DebuggerStepThrough]
        System.Collections.IEnumerator System.Collections.IEnumerable.GetEnumerator()
        {
            Load();
            return ((System.Collections.IEnumerable)_items).GetEnumerator();
        }

        /// <summary>
        /// Non-generic IList members cast to the collection's own implementation, with type checks
        /// left to it.
        /// </summary>
        int System.Collections.IList.Add(object value)
        {
            return ((System.Collections.IList)_items).Add(value);
        }

        [DebuggerStepThrough]
        bool System.Collections.IList.Contains(object value)
        {
            return ((System.Collections.IList)_items).Contains(value);
        }

        [DebuggerStepThrough]
        int System.Collections.IList.IndexOf(object value)
        {
            return ((System.Collections.IList)_items).IndexOf(value);
        }

        void System.Collections.IList.Insert(int index, object value)
        {
            ((System.Collections.IList)_items).Insert(index, value);
        }

        bool System.Collections.IList.IsFixedSize
        {
            [DebuggerStepThrough]
            get
            {
                return ((System.Collections.IList)_items).IsFixedSize;
            }
        }

        bool System.Collections.IList.IsReadOnly
        {
            [DebuggerStepThrough]
            get
            {
                return ((System.Collections.IList)_items).IsReadOnly;
            }
        }

        void System.Collections.IList.Remove(object value)
        {
            ((System.Collections.IList)_items).Remove(value);
        }

        object System.Collections.IList.this[int index]
        {
            [DebuggerStepThrough]
            get
            {
                return ((System.Collections.IList)_items)[index];
            }
            [DebuggerStepThrough]
            set
            {
                ((System.Collections.IList)_items)[index] = value;
            }
        }

        [DebuggerStepThrough]
        void System.Collections.ICollection.CopyTo(Array array, int index)
        {
            ((System.Collections.ICollection)_items).CopyTo(array, index);
        }

        bool System.Collections.ICollection.IsSynchronized
        {
            [DebuggerStepThrough]
            get
            {
                return ((System.Collections.ICollection)_items).IsSynchronized;
            }
        }

        object System.Collections.ICollection.SyncRoot
        {
            [DebuggerStepThrough]
            get
            {
                return ((System.Collections.ICollection)_items).SyncRoot;
            }
        }

        /// <exclude />
        int IComparable<AFEnumerationSet>.CompareTo(AFEnumerationSet other)
        {
            // A null other sorts first, because CompareTo(null) returns 1; otherwise names are
            // compared with current-culture rules, ignoring case.
            if (other == null)
                return 1;

            return String.Compare(this.Name, other.Name, StringComparison.CurrentCultureIgnoreCase);
        }

        /// <include file='PIOMIDocs.xml' path='doc/class[@name="AFEnumerationSet"]/method[@name="Persist"]/*' />
        public override string Persist()
        {
            // Only the static System state set (no PISystem, equal to SystemStateSet and not a PI
            // state set) gets a special persistence chunk, built from the constant 2 and its
            // escaped IDThenName encoding under a fixed GUID key; everything else uses
            // base.Persist.
            if (!(this.PISystem == null && this.Equals(AFEnumerationSet.SystemStateSet) && !this.IsPIStateSet))
            {
                return base.Persist();
            }

            string restoreCommand = AFObject.InvariantCultureFormat("{0}\\{1}", 2, AFGlobalRestorer.EscapeString(this.EncodeName(AFEncodeType.IDThenName)));
            return AFGlobalRestorer.CreatePersistenceChunk("648CC2FA-790A-4B11-AA9C-C2BB99C50827", restoreCommand);
        }

        #region System EnumerationSet

        /// <summary>
        /// Fixed GUID of the System state set; the IsSystemStateSet overloads compare against it
        /// and AddSystemStateValue derives value GUIDs from it.
        /// </summary>
        static internal Guid SYSTEM_STATESET_ID = new Guid("D2C4CDA6-E40F-4FA4-A53A-9DD53D1CE0E6");

        /// <summary>
        /// Built on first access to SystemStateSet and never replaced afterwards.
        /// </summary>
        static private AFEnumerationSet _systemStateSet = null;

        /// <summary>
        /// Guards the lazy build of the System state set; CreateHealthStatusSet takes it too.
        /// </summary>
        static private object lockObject = new object();

        /// <include file='PIOMIDocs.xml' path='doc/class[@name="AFEnumerationSet"]/property[@name="SystemStateSet"]/*' />
        static public AFEnumerationSet SystemStateSet
        {
            get
            {
                // Casting to object forces a reference comparison. The field is checked outside
                // the lock and again inside, and it is assigned only after every value is added
                // and MakeSystemState has run, so no reader gets a partly built set through it.
                if ((object)_systemStateSet == null)
                {
                    lock (lockObject)
                    {
                        if ((object)_systemStateSet != null)
                        {
                            return _systemStateSet;
                        }

                        // A null system keeps this set out of the manager cache.
                        AFEnumerationSet stStateSet = AFEnumerationSet.Create(null, SYSTEM_STATESET_ID, SYSTEM_STATESET_NAME);
                        stStateSet.Description = SYSTEM_STATESET_DESC;

                        // Each value takes its name from here and its code from AFSystemStateCode;
                        // GetBySystemStateCode looks values up by these codes.
                        AddSystemStateValue(stStateSet, "AccessDenied", AFSystemStateCode.AccessDenied);
                        AddSystemStateValue(stStateSet, "No Sample", AFSystemStateCode.NoSample);
                        AddSystemStateValue(stStateSet, "No Result", AFSystemStateCode.NoResult);
                        AddSystemStateValue(stStateSet, "Unit Down", AFSystemStateCode.UnitDown);
                        AddSystemStateValue(stStateSet, "Sample Bad", AFSystemStateCode.SampleBad);
                        AddSystemStateValue(stStateSet, "Equip Fail", AFSystemStateCode.EquipFail);
                        AddSystemStateValue(stStateSet, "No Lab Data", AFSystemStateCode.NoLabData);
                        AddSystemStateValue(stStateSet, "Trace", AFSystemStateCode.Trace);
                        AddSystemStateValue(stStateSet, "DCS failed", AFSystemStateCode.DCSFailed);
                        AddSystemStateValue(stStateSet, "Bad Output", AFSystemStateCode.BadOutput);
                        AddSystemStateValue(stStateSet, "Scan Off", AFSystemStateCode.ScanOff);
                        AddSystemStateValue(stStateSet, "Scan On", AFSystemStateCode.ScanOn);
                        AddSystemStateValue(stStateSet, "Configure", AFSystemStateCode.Configure);
                        AddSystemStateValue(stStateSet, "Failed", AFSystemStateCode.Failed);
                        AddSystemStateValue(stStateSet, "Error", AFSystemStateCode.Error);
                        AddSystemStateValue(stStateSet, "Execute", AFSystemStateCode.Execute);
                        AddSystemStateValue(stStateSet, "Filtered", AFSystemStateCode.Filtered);
                        AddSystemStateValue(stStateSet, "Calc Off", AFSystemStateCode.CalcOff);
                        AddSystemStateValue(stStateSet, "I/O Timeout", AFSystemStateCode.IOTimeout);
                        AddSystemStateValue(stStateSet, "Set to Bad", AFSystemStateCode.SetToBad);
                        AddSystemStateValue(stStateSet, "No Data", AFSystemStateCode.NoData);
                        AddSystemStateValue(stStateSet, "Calc Failed", AFSystemStateCode.CalcFailed);
                        AddSystemStateValue(stStateSet, "Calc Overflw", AFSystemStateCode.CalcOverflow);
                        AddSystemStateValue(stStateSet, "Under Range", AFSystemStateCode.UnderRange);
                        AddSystemStateValue(stStateSet, "Over Range", AFSystemStateCode.OverRange);
                        AddSystemStateValue(stStateSet, "Pt Created", AFSystemStateCode.PointCreated);
                        AddSystemStateValue(stStateSet, "Shutdown", AFSystemStateCode.Shutdown);
                        AddSystemStateValue(stStateSet, "Bad Input", AFSystemStateCode.BadInput);
                        AddSystemStateValue(stStateSet, "Bad Total", AFSystemStateCode.BadTotal);
                        AddSystemStateValue(stStateSet, "No_Alarm", AFSystemStateCode.NoAlarm);
                        AddSystemStateValue(stStateSet, "Over UCL", AFSystemStateCode.OverUCL);
                        AddSystemStateValue(stStateSet, "Under LCL", AFSystemStateCode.UnderLCL);
                        AddSystemStateValue(stStateSet, "Over WL", AFSystemStateCode.OverWL);
                        AddSystemStateValue(stStateSet, "Under WL", AFSystemStateCode.UnderWL);
                        AddSystemStateValue(stStateSet, "Substituted", AFSystemStateCode.Substituted);
                        AddSystemStateValue(stStateSet, "Invalid Data", AFSystemStateCode.InvalidData);
                        AddSystemStateValue(stStateSet, "Scan Timeout", AFSystemStateCode.ScanTimeout);
                        AddSystemStateValue(stStateSet, "No_Sample", AFSystemStateCode.No_Sample);
                        AddSystemStateValue(stStateSet, "Arc Off-line", AFSystemStateCode.ArcOffline);
                        AddSystemStateValue(stStateSet, "Good", AFSystemStateCode.Good);
                        AddSystemStateValue(stStateSet, "Bad", AFSystemStateCode.Bad);
                        AddSystemStateValue(stStateSet, "Doubtful", AFSystemStateCode.Doubtful);
                        AddSystemStateValue(stStateSet, "Wrong Type", AFSystemStateCode.WrongType);
                        AddSystemStateValue(stStateSet, "Overflow_st", AFSystemStateCode.Overflow_st);
                        AddSystemStateValue(stStateSet, "Intf Shut", AFSystemStateCode.InterfaceShut);
                        AddSystemStateValue(stStateSet, "Out of Serv", AFSystemStateCode.OutOfService);
                        AddSystemStateValue(stStateSet, "Comm Fail", AFSystemStateCode.CommFail);
                        AddSystemStateValue(stStateSet, "Not Connect", AFSystemStateCode.NotConnect);
                        AddSystemStateValue(stStateSet, "Coercion Failed", AFSystemStateCode.CoercionFailed);
                        AddSystemStateValue(stStateSet, "snapfix", AFSystemStateCode.Snapfix);
                        AddSystemStateValue(stStateSet, "Invalid Float", AFSystemStateCode.InvalidFloat);
                        AddSystemStateValue(stStateSet, "Future Data Unsupported", AFSystemStateCode.FutureDataUnsupported);

                        stStateSet.MakeSystemState();

                        _systemStateSet = stStateSet;
                    }
                }
                return _systemStateSet;
            }
        }

        /// <summary>
        /// Each value's GUID is derived from the System set ID and the code through Long2Guid, so
        /// the same code always maps to the same value ID. Values are added in InLoad and Loaded
        /// mode.
        /// </summary>
        static private void AddSystemStateValue(AFEnumerationSet enumSet, string name, AFSystemStateCode stateCode)
        {
            enumSet.AddItem(new AFEnumerationValue(dcServerCommon.Long2Guid(SYSTEM_STATESET_ID, (int)stateCode), name, (int)stateCode, enumSet),
                            AFCollectionMode.InLoad | AFCollectionMode.Loaded);
        }

        /// <include file='PIOMIDocs.xml' path='doc/class[@name="AFEnumerationSet"]/method[@name="GetBySystemStateCode"]/*' />
        static public AFEnumerationValue GetBySystemStateCode(AFSystemStateCode stateCode)
        {
            // Touching SystemStateSet builds the set on first use; a code with no value gives
            // whatever GetByValue returns for a miss.
            return AFEnumerationSet.SystemStateSet.GetByValue((int)stateCode);
        }
        #endregion

        #region AFEnumerationSets Implementation

        /// <exclude />
        /// <summary>
        /// Checks out the specified enumeration sets.
        /// </summary>
        /// <param name="system">
        /// The enumeration set collections to checkout
        /// </param>
        /// <param name="ids">
        /// List of IDs for the enumeration sets to checkout.
        /// </param>
        /// <param name="queryDate">
        /// Time to perform the initial loading of enumeration sets.
        /// </param>
        /// <returns>
        /// List of checked out enumeration sets.
        /// </returns>
        static public AFNamedCollectionList<AFEnumerationSet> CheckOutEnumerationSets(PISystem system, IList<Guid> ids, object queryDate = null)
        {
            // Checks out sets by ID and returns them. An empty or null ID list returns an empty
            // list with no server call. InitEventItems and RaiseEventItems bracket the work so
            // change events are raised together, and the finally block still raises them on
            // failure.
            AFObject.CheckNullOrDeleted("system", system);

            if (ids == null || ids.Count == 0)
            {
                return new AFNamedCollectionList<AFEnumerationSet>(AFIdentity.EnumerationSet, system);
            }

            bool distributeEvent = false;

            try
            {
                distributeEvent = system.InitEventItems();

                // Newer servers fetch and check out every set in one call, building the result
                // from the returned data at the resolved query date.
                if (system.ServerCompatibilityNumber >= 210000000)
                {
                    dcEnumerationSet[] enumSets;
                    using (var proxy = system.GetProxy())
                    {
                        enumSets = proxy.GetEnumerationSets(ids.ToArray(), true);
                    }

                    var queryDateAfterAdjustment = AFTime.ResolveQueryDate(queryDate);
                    var listOfEnumerationSetsCheckedOut = new AFNamedCollectionList<AFEnumerationSet>(
                        AFIdentity.EnumerationSet, AFCollectionType.AllowDuplicateNames, system, enumSets, queryDateAfterAdjustment);

                    AFCache.SponsorCreated(listOfEnumerationSetsCheckedOut);
                    return listOfEnumerationSetsCheckedOut;
                }
                else //deprecated
                {
                    // Older servers look each set up and check it out one at a time.
                    var listOfEnumerationSetsCheckedOut = AFEnumerationSet.FindEnumerationSets(system, ids.ToArray());

                    foreach (AFEnumerationSet listItemEnumerationSet in listOfEnumerationSetsCheckedOut)
                    {
                        listItemEnumerationSet.CheckOut();
                        // Only a set with check-out info that reports it is not checked out in
                        // this session gets its check-out info moved to this thread; a null
                        // CheckOutInfo is skipped.
                        if (!(listItemEnumerationSet.CheckOutInfo?.IsCheckedOutThisSession ?? true))
                        {
                            listItemEnumerationSet.AFTransactable?.UpdateCheckOutInfoThisThread(false);
                        }
                    }
                    return listOfEnumerationSetsCheckedOut;
                }
            }
            finally
            {
                system.RaiseEventItems(distributeEvent);
            }
        }

        /// <exclude />
        /// <summary>
        /// Deletes the specified enumeration sets.
        /// </summary>
        /// <param name="system">
        /// The enumeration set collection to delete
        /// </param>
        /// <param name="ids">
        /// List of IDs for the enumeration sets to delete.
        /// </param>
        static public void DeleteEnumerationSets(PISystem system, IList<Guid> ids)
        {
            // Deletes sets by ID, with the same event bracketing as CheckOutEnumerationSets; an
            // empty list returns at once.
            AFObject.CheckNullOrDeleted("system", system);

            if (ids == null || ids.Count == 0)
            {
                return;
            }

            bool distributeEvent = false;

            try
            {
                distributeEvent = system.InitEventItems();

                if (system.ServerCompatibilityNumber < 210000000)
                {
                    // Deprecated
                    AFNamedCollectionList<AFEnumerationSet> enumerationSets = AFEnumerationSet.FindEnumerationSets(system, ids.ToArray());

                    List<IAFTransactable> transactables = new List<IAFTransactable>(enumerationSets.Count);
                    foreach (AFEnumerationSet enumSet in enumerationSets)
                    {
                        // On older servers, a set checked out to someone else (non-null info, not
                        // checked out to me) has that check-out force-undone before removal; all
                        // removed sets are then checked in together.
                        if (!(enumSet.CheckOutInfo?.IsCheckedOutToMe ?? true))
                        {
                            enumSet.UndoCheckOut(true);
                        }
					
                        enumSet.Database?.EnumerationSets.Remove(enumSet);
                        transactables.Add(enumSet);
                    }
                    system.CheckIn(transactables);
                }
                else
                {
                    // On newer servers, one service call deletes every ID, and local objects are
                    // updated only after it returns without error.
                    using (var proxy = system.GetProxy())
                    {
                        proxy.DeleteEnumerationSets(ids.ToArray());
                    }

                    // update deleted object on success
                    foreach (Guid id in ids)
                    {
                        AFEnumerationSet enumSet = system.Manager.EnumerationSets.FindObject(id, Guid.Empty, true);
                        // Only a cached set that is not already deleted gets a Delete event and is
                        // removed from its database; IDs not in the cache are skipped.
                        if (!enumSet?.IsDeleted ?? false)
                        {
                            enumSet.AFTransactable.AddChangedEvent(AFChangeAction.Delete, Guid.Empty);
                            enumSet.DeleteItem(enumSet.Database, false, true, true, false);
                        }
                    }
                }
            }
            finally
            {
                system.RaiseEventItems(distributeEvent);
            }
        }

        /// <summary>
        /// Finds the enumeration set with the specified ID on a server.
        /// </summary>
        /// <param name="system">
        /// Reference to PISystem to fetch the AFEnumerationSet from.
        /// </param>
        /// <param name="id">
        /// ID of the AFEnumerationSet.
        /// </param>
        /// <returns>
        /// The requested object, or null if a object with that ID does not exist
        /// in the PISystem.
        /// </returns>
        static public AFEnumerationSet FindEnumerationSet(PISystem system, Guid id)
        {
            // The System state set ID is answered before the system null check, so it works even
            // with a null system.
            if (IsSystemStateSet(id))
            {
                return AFEnumerationSet.SystemStateSet;
            }

            AFObject.CheckNullOrDeleted("system", system);
            AFEnumerationSet enumSet = system.Manager.EnumerationSets.FindObject(
                system,
                id,
                true);

            // A cache miss fetches the set with check-out false; the new object is registered with
            // the cache sponsor.
            if (enumSet == null)
            {
                dcEnumerationSet enumSetData;
                using (var proxy = system.GetProxy())
                {
                    enumSetData = proxy.GetEnumerationSet(id, null, false, out bool alreadyCheckedOut);
                }

                if (enumSetData != null)
                {
                    enumSet = AFEnumerationSet.Create(
                        system,
                        null,
                        null,
                        enumSetData,
                        enumSetData.Header);

                    AFCache.SponsorCreated(enumSet);
                }
            }

            if (enumSet == null)
            {
                return null;
            }

            // Deleted sets are hidden and return null, just as a missing one does.
            return enumSet.IsDeleted ? null : enumSet;
        }

        /// <summary>
        /// Finds the enumeration sets as specified by the query, field, sortField, sortField, and maxCount.
        /// </summary>
        /// <param name="database">
        /// Reference to a database to search within.
        /// </param>
        /// <param name="query">
        /// Search criteria string comprised of one or more valid field:(criteria) specifications, separated by blank spaces.<br />
        /// <br />
        /// NOTE: Users are not required to enter anything for the query parameter of this method. <br />
        /// </param>
        /// <param name="field">
        /// Field to use in the search query.
        /// </param>
        /// <param name="sortField">
        /// Field used to sort the search results.
        /// </param>
        /// <param name="sortOrder">
        /// Order(Ascending/Descending) in which to sort the found objects.
        /// </param>
        /// <param name="maxCount">
        /// Maximum number of elements to return; cannot be less than zero.
        /// </param>
        /// <returns>
        /// An AFNamedCollectionList of type AFEnumerationSet reflecting the found enumeration sets.
        /// </returns>
        static public AFNamedCollectionList<AFEnumerationSet> FindEnumerationSets(AFDatabase database, string query, AFSearchField field, AFSortField sortField, AFSortOrder sortOrder, int maxCount)
        {
            AFObject.CheckNullOrDeleted("database", database);

            // Zero is rejected along with negatives; with 0 this throws
            // ArgumentOutOfRangeException.
            if (maxCount <= 0)
            {
                throw new ArgumentOutOfRangeException("maxCount", maxCount, Resources.ERR_MUST_BE_GREATER_THAN_ZERO);
            }


            dcEnumerationSetHeader[] enumSetHeaders;
            using (var proxy = database.GetProxy())
            {
                enumSetHeaders = proxy.FindEnumerationSets(database, query, field, sortField, sortOrder, maxCount);
            }
            // Builds the result from headers only, so values load on first use, and duplicate
            // names are allowed in the list.
            return new AFNamedCollectionList<AFEnumerationSet>(AFIdentity.EnumerationSet, AFCollectionType.AllowDuplicateNames, database, enumSetHeaders);
        }

        /// <summary>
        /// Finds the enumeration sets with the specified IDs on a server.
        /// </summary>
        /// <param name="system">
        /// Reference to PISystem to fetch the AFEnumerationSet from.
        /// </param>
        /// <param name="ids">
        /// An array of AFIDs for the AFEnumerationSet.
        /// </param>
        /// <returns>
        /// The requested objects.
        /// </returns>
        static public AFNamedCollectionList<AFEnumerationSet> FindEnumerationSets(PISystem system, Guid[] ids)
        {
            AFObject.CheckNullOrDeleted("system", system);

            // Servers below this compatibility number use LoadEnumerationSets, which loads full
            // data instead of headers.
            if (system.ServerCompatibilityNumber < 2600000)
            {
                return LoadEnumerationSets(system, ids);
            }

            var enumSets = new AFNamedCollectionList<AFEnumerationSet>(AFIdentity.EnumerationSet, system);

            if (ids != null && ids.Length > 0)
            {
                // Cached sets that are not deleted are added in ID order; misses are gathered in a
                // set, so repeated IDs are requested once, and all of them go to a single header
                // call.
                HashSet<Guid> missingEnumSetById = null;
                foreach (Guid id in ids)
                {
                    AFEnumerationSet existingEnumSet = system.Manager.EnumerationSets.FindObject(system, id, true);
                    if (existingEnumSet == null)
                    {
                        LazyCollection.Get(ref missingEnumSetById).Add(id);
                    }
                    else
                    {
                        if (!existingEnumSet.IsDeleted)
                        {
                            enumSets.Add(existingEnumSet);
                        }
                    }
                }

                if (!LazyCollection.IsNullOrEmpty(missingEnumSetById))
                {
                    Guid[] missingIDs = missingEnumSetById.ToArray();
                    dcEnumerationSetHeader[] missingHeaders;
                    using (var proxy = system.GetProxy())
                    {
                        missingHeaders = proxy.GetEnumerationSetHeaders(missingIDs);
                    }

                    if (missingHeaders != null)
                    {
                        foreach (dcEnumerationSetHeader gotHeader in missingHeaders)
                        {
                            // Header entries with no ID, and headers for IDs already handled, are
                            // skipped; Remove returns false for the second case.
                            if ((gotHeader?.ID ?? Guid.Empty) == Guid.Empty)
                            {
                                continue;
                            }

                            if (missingEnumSetById.Remove(gotHeader.ID))
                            {
                                AFEnumerationSet newEnumSet = system.Manager.EnumerationSets.FindObject(system, gotHeader.ID, true);
                                if (newEnumSet == null)
                                {
                                    newEnumSet = AFEnumerationSet.Create(
                                        system,
                                        null,
                                        null,
                                        null,
                                        gotHeader);
                                }
                                // Newly built sets carry only header data. IDs the server returns
                                // nothing for are simply left out, so the result can be shorter
                                // than ids.
                                if (newEnumSet != null && !newEnumSet.IsDeleted)
                                {
                                    enumSets.Add(newEnumSet);
                                }
                            }
                        }
                    }
                }
            }

            // Registers the result with the cache sponsor before returning it.
            AFCache.SponsorCreated(enumSets);
            return enumSets;
        }

        /// <summary>
        /// Loads the data of the specified enumeration sets.
        /// </summary>
        /// <param name="enumerationSets">
        /// List of the enumeration sets to load.
        /// </param>
        static public void LoadEnumerationSets(IList<AFEnumerationSet> enumerationSets)
        {
            // Loads, in place, the data of every set in the list that is not loaded yet. An empty
            // or null list returns at once.
            if (enumerationSets == null || enumerationSets.Count == 0)
            {
                return;
            }

            // The first entry that is not the System state set supplies the system for the batch,
            // and that set must belong to a database, or ArgumentException is thrown.
            AFEnumerationSet firstEnumSet = null;
            foreach (AFEnumerationSet enumSet in enumerationSets)
            {
                if (!AFEnumerationSet.IsSystemStateSet(enumSet))
                {
                    firstEnumSet = enumSet;
                    break;
                }
            }

            if (firstEnumSet == null)
            {
                return;
            }

            if (firstEnumSet.Database == null)
            {
                throw new ArgumentException(AFSupport.FormatString(Resources.ERR_MUST_ADD_TO_COLLECTION, firstEnumSet.FriendlyName()), "enumerationSets");
            }

            PISystem system = firstEnumSet.PISystem;
            AFObject.CheckNullOrDeleted("system", system);
            var needsLoading = new Dictionary<Guid, AFEnumerationSet>(enumerationSets.Count);

            foreach (AFEnumerationSet enumSet in enumerationSets)
            {
                if (enumSet != null && !AFEnumerationSet.IsSystemStateSet(enumSet))
                {
                    // Every other set must belong to the same system. Unloaded ones are keyed by
                    // ID, so duplicates are loaded once, and LoadReferencedObjects updates them
                    // through the cache in pages.
                    AFObject.VerifySystemParameter("enumerationSets", system, enumSet);
                    if (!enumSet.IsLoaded)
                    {
                        needsLoading[enumSet.ID] = enumSet;
                    }
                }
            }

            if (needsLoading.Count > 0)
            {
                LoadReferencedObjects(system, needsLoading.Keys);
            }
        }

        /// <summary>
        /// Loads the specified enumeration sets.
        /// </summary>
        /// <param name="system">
        /// The PISystem from which objects are loaded.
        /// </param>
        /// <param name="ids">
        /// List of IDs for the enumeration sets to load.
        /// </param>
        static public AFNamedCollectionList<AFEnumerationSet> LoadEnumerationSets(PISystem system, Guid[] ids)
        {
            // Returns loaded sets for the IDs. Cached, loaded, non-deleted sets are added in ID
            // order, and the rest are fetched and appended in reply order. So for IDs A, B, C
            // where only B is cached and loaded, the result is B, A, C.
            AFObject.CheckNullOrDeleted("system", system);

            var enumSets = new AFNamedCollectionList<AFEnumerationSet>(AFIdentity.EnumerationSet, system);

            if (ids == null || ids.Length == 0)
            {
                return enumSets;
            }

            var needsLoading = new Dictionary<Guid, AFEnumerationSet>(ids.Length);
            foreach (Guid id in ids)
            {
                // The System state set ID is resolved to the static instance without any server
                // call.
                if (IsSystemStateSet(id))
                {
                    enumSets.Add(AFEnumerationSet.SystemStateSet);
                    continue;
                }

                AFEnumerationSet enumSet = system.Manager.EnumerationSets.FindObject(system, id, true);
                // Both uncached and not-yet-loaded sets go into the batch; only the dictionary
                // keys are used, so the stored value may be null.
                if (enumSet?.IsLoaded != true)
                {
                    needsLoading[id] = enumSet;
                }
                else
                {
                    if (!enumSet.IsDeleted)
                    {
                        enumSets.Add(enumSet);
                    }
                }
            }

            if (needsLoading.Count > 0)
            {
                LoadReferencedObjects(system, needsLoading.Keys, enumSets);
            }
            AFCache.SponsorCreated(enumSets);
            return enumSets;
        }
        #endregion

        #region Properties

        /// <summary>
        /// Column names used by export, import and GetCsvColumns; CSV_OBJECT_TYPE labels the
        /// description column's object type.
        /// </summary>
        private const string XML_DESCRIPTION_COL = "Description";
        private const string CSV_CREATIONDATE_COL = "CreationDate";
        private const string CSV_MODIFYDATE_COL = "ModifyDate";

        internal const string CSV_OBJECT_TYPE = "EnumerationSet";

        /// <include file='PIOMIDocs.xml' path='doc/class[@name="AFEnumerationSet"]/property[@name="Name"]/*' />
        public string Name
        {
            [DebuggerStepThrough]
            get
            {
                return MyName;
            }
            set
            {
                // Change is detected with an ordinal comparison against the current name, read
                // through MyName, which loads the header; state sets then raise Change and
                // SubObjectChange events after the rename.
                bool nameChanged = !this.MyName.Equals(value, System.StringComparison.Ordinal);
                MyName = value;
                if (nameChanged && this.IsPIStateSet)
                {
                    this.AddPIServerEvent(AFChangeAction.Change);
                    this.AddPIServerSubObjectEvent(AFChangeAction.SubObjectChange,
                                                   AFIdentity.EnumerationSet,
                                                   this.ID,
                                                   this.PIServer);
                }
            }
        }

        internal override string MyName
        {
            [DebuggerStepThrough]
            get
            {
                // Loading the header first means a reference-only set reports its server name; no
                // deleted check is done here.
                this.LoadHeader(false);
                return base.MyName;
            }
        }

        /// <include file='PIOMIDocs.xml' path='doc/class[@name="AFEnumerationSet"]/property[@name="PIServer"]/*' />
        public PIServer PIServer
        {
            get;
            private set;
        }

        /// <include file='PIOMIDocs.xml' path='doc/class[@name="AFEnumerationSet"]/property[@name="Description"]/*' />
        public string Description
        {
            [DebuggerStepThrough]
            get
            {
                // Loads the header with a deleted check and never returns null.
                this.LoadHeader(true);
                return AFObject.NonNullString(_description);
            }
            set
            {
                // PI state sets cannot hold a description, so setting one throws
                // NotSupportedException.
                if (this.IsPIStateSet)
                {
                    throw new NotSupportedException(Resources.ERR_CANNOT_SET_DESCRIPTION_ON_STATE_SET);
                }

                // Assigning the same text is a no-op. Otherwise the value is validated, the set is
                // auto-checked-out and the field is written inside one event batch, so the change
                // events are raised together in the finally block.
                if (this.Description != value)
                {
                    ValidateDescription(value);
                    bool distributeEvent = this.InitEventItems();
                    try
                    {
                        this.AutoCheckOut(null, false, true, true, true);
                        _description = value;
                    }
                    finally
                    {
                        this.RaiseEventItems(distributeEvent);
                    }
                }
            }
        }

        /// <include file='PIOMIDocs.xml' path='doc/class[@name="AFEnumerationSet"]/property[@name="Database"]/*' />
        public AFDatabase Database
        {
            [DebuggerStepThrough]
            get
            {
                return this.MyDatabase;
            }
        }

        #endregion Properties

        #region Methods related to utilizing holding EnumerationValues

        /// <include file='PIOMIDocs.xml' path='doc/class[@name="AFEnumerationSet"]/method[@name="Add"]/*' />
        public AFEnumerationValue Add(string name, int value)
        {
            // Adds a value by name and number through the collection.
            return _items.Add(name, value);
        }

        /// <summary>
        /// Like Add but with a caller-given ID; used by ImportNodeAdd.
        /// </summary>
        internal AFEnumerationValue AddInternal(Guid id, string name, int value)
        {
            return _items.AddInternal(id, name, value);
        }

        /// <include file='PIOMIDocs.xml' path='doc/class[@name="AFEnumerationSet"]/method[@name="GetByValue"]/*' />
        public AFEnumerationValue GetByValue(int enumValue)
        {
            return _items.GetByValue(enumValue);
        }

        /// <include file='PIOMIDocs.xml' path='doc/class[@name="AFEnumerationSet"]/method[@name="Sort"]/*' />
        public void Sort()
        {
            this.Load();    // ensure that collection is loaded before sorting
            _items.Sort();
        }

        /// <include file='PIOMIDocs.xml' path='doc/class[@name="AFEnumerationSet"]/method[@name="Sort1"]/*' />
        public void Sort(IComparer<AFEnumerationValue> comparer)
        {
            this.Load();    // ensure that collection is loaded before sorting
            _items.Sort(comparer);
        }

        /// <include file='PIOMIDocs.xml' path='doc/class[@name="AFEnumerationSet"]/method[@name="Sort2"]/*' />
        public void Sort(int index, int count, IComparer<AFEnumerationValue> comparer)
        {
            this.Load();    // ensure that collection is loaded before sorting
            _items.Sort(index, count, comparer);
        }
        #endregion Methods related to utilizing holding EnumerationValues

        /// <summary>
        /// Orders values by name, ordinal and ignoring case; ExportChildren sorts with it when the
        /// set has no pending changes.
        /// </summary>
        private class AFEnumerationValuesComparer : IComparer<AFEnumerationValue>
        {
            // Return values:
            //  < 0 - A precedes B in the sort order.
            //    0 - A and B occur in the same position.
            //  > 0 - A follows B in the sort order.
            public int Compare(AFEnumerationValue a, AFEnumerationValue b)
            {
                // Two nulls compare equal; when one side is null the fixed results below apply,
                // and otherwise names decide.
                if (a == null) // Null is "less" than any item
                    if (b == null) // two nulls
                        return 0;
                    else   // a is nothing and b is an object, therefore a < b.
                        return 1;
                else  // a not null
                    if (b == null) // a is not null and b is null, therefore a > b.
                    return -1;
                else // neither are null, continue
                    return String.Compare(a.Name, b.Name, StringComparison.OrdinalIgnoreCase);
            }
        }

        /// <include file='PIOMIDocs.xml' path='doc/class[@name="AFEnumerationSet"]/method[@name="AreEquivalent"]/*' />
        public bool AreEquivalent(AFEnumerationSet set)
        {
            // Two sets match when the names match (ordinal, ignoring case), the counts match, and
            // each value here has an equal value (by Equals) at the same number in the other set.
            // A null set is never equivalent.
            if (set == null)
            {
                return false;
            }

            // This set's own count is read from the collection without loading, while set.Count
            // loads the other set.
            if (_items.Count != set.Count || !this.Name.Equals(set.Name, StringComparison.OrdinalIgnoreCase))
            {
                return false;
            }

            foreach (AFEnumerationValue enumValue in _items)
            {
                AFEnumerationValue value = set.GetByValue(enumValue.Value);
                if (value == null || !enumValue.Equals(value))
                {
                    return false;
                }
            }

            return true;
        }

        #region Internal Methods

        // Internal method to check whether the given id is for the System State Set
        static internal bool IsSystemStateSet(Guid id)
        {
            // The three overloads recognize the System state set by ID, by name (through
            // AFSupport.StringCompare), or by type and ID.
            return id.Equals(AFEnumerationSet.SYSTEM_STATESET_ID);
        }

        static internal bool IsSystemStateSet(string name)
        {
            return AFSupport.StringCompare(name, SYSTEM_STATESET_NAME, true);
        }

        // Internal method to check whether the given AFObject is the System State Set
        static internal bool IsSystemStateSet(AFObject afObject)
        {
            // Any object that is not an enumeration set, including null, returns false.
            if (afObject is AFEnumerationSet enumSet)
            {
                return enumSet.ID.Equals(AFEnumerationSet.SYSTEM_STATESET_ID);
            }

            return false;
        }
        #endregion Internal Methods

        #region StateSet Internal Methods

        internal bool IsPIStateSet
        {
            get
            {
                // True exactly when no security object exists, as for sets made by the PIServer
                // constructor or MakePIStateSet.
                return _security == null;
            }
        }

        /// <exclude />
        internal bool HasUnresolvedParentHierarchicalEnumValue { get; set; }

        #endregion StateSet Internal Methods

        #region AFObject Abstract Implementations

        /// <exclude />
        protected override void ValidateNameInParentCollection(string newName)
        {
            // Database sets are checked against their sibling sets; state sets are only required
            // to have a non-blank name.
            if (!IsPIStateSet)
            {
                this.ValidateName<AFEnumerationSet>(this.ParentCollection<AFEnumerationSets>(), newName, "name");
            }
            else
            {
                if (string.IsNullOrEmpty(newName) || newName.Trim().Length == 0)
                {
                    throw new ArgumentNullException("newName");
                }
            }
        }

        /// <exclude />
        internal override string GetEncodedName(AFEncodeType encodeType, bool inLoad)
        {
            // State set names have invalid characters escaped after the base encoding.
            if (IsPIStateSet)
            {
                return EscapeInvalidChararacters(base.GetEncodedName(encodeType, inLoad));
            }

            return base.GetEncodedName(encodeType, inLoad);
        }

        /// <exclude />
        protected override void ChangeItemName(string oldName, string newName, bool force, bool inLoad)
        {
            // The parent collection is re-keyed under the new name first; a state set is also
            // renamed in its server's StateSets collection.
            AFEnumerationSets parentCollection = this.ParentCollection<AFEnumerationSets>();
            if(parentCollection != null)
                parentCollection.ChangeItemName(this, newName);

            if (IsPIStateSet)
            {
                PIServer.StateSets.ChangeItemName(this, newName);
            }
        }

        /// <exclude />
        internal override bool AddToCollection(AFCollection parentCollection)
        {
            // The name is expanded and validated against the target collection before the base
            // adds the set.
            this.ExpandAndValidateName<AFEnumerationSet>(parentCollection, this.Name, true);
            return base.AddToCollection(parentCollection);
        }

        /// <exclude />
        internal override string FullPathName(AFEncodeType encodeType, AFObject relativeTo, bool inLoad, bool checkInverseRelativity, Stack<AFObject> recurseList)
        {
            // State set paths are built from the server path plus a StateSets segment. Given
            // server part P, the Name encoding yields P\StateSets[name], ShortName yields P\name,
            // and FriendlyName yields the name followed by P formatted with FMT_PATH_In1.
            if (this.IsPIStateSet)
            {
                // Check if the relativeToObj is this object's parent. If so, return '..' for short name and '[..]' for name.
                if (relativeTo != null && checkInverseRelativity && relativeTo.FindParentObject() == this)
                {
                    return (encodeType == AFEncodeType.FriendlyName) ? AFObject.CurrentCultureFormat(Resources.FMT_PATH_Parent, EncodeName(encodeType, inLoad)) : "..";
                }

                // Without a server, or relative to its own server, there is no server part:
                // friendly and short forms get an empty prefix and the others start at StateSets.
                String parentStr;
                if (PIServer == null || PIServer.Equals(relativeTo))
                {
                    if (encodeType == AFEncodeType.FriendlyName || encodeType == AFEncodeType.ShortName)
                    {
                        parentStr = String.Empty;
                    }
                    else
                    {
                        parentStr = "StateSets";
                    }
                }
                else
                {
                    parentStr = PIServer.FullPathName(encodeType, relativeTo, inLoad, checkInverseRelativity, recurseList);
                    if (!String.IsNullOrEmpty(parentStr))
                    {
                        switch (encodeType)
                        {
                            case AFEncodeType.ID:
                            case AFEncodeType.Name:
                            case AFEncodeType.IDThenName:
                            case AFEncodeType.NameThenID:
                            case AFEncodeType.LongName:
                                parentStr = AFObject.InvariantCultureFormat("{0}{1}{2}", parentStr, "\\", "StateSets");
                                break;
                            case AFEncodeType.FriendlyName:
                                parentStr = AFObject.CurrentCultureFormat(Resources.FMT_PATH_In1, parentStr);
                                break;
                            case AFEncodeType.ShortName:
                                parentStr = AFObject.InvariantCultureFormat("{0}{1}", parentStr, "\\");
                                break;
                        }
                    }
                }

                // An encode type not listed here falls through to the base path.
                switch (encodeType)
                {
                    case AFEncodeType.ID:
                    case AFEncodeType.Name:
                    case AFEncodeType.IDThenName:
                    case AFEncodeType.NameThenID:
                    case AFEncodeType.LongName:
                        return AFObject.InvariantCultureFormat("{0}{1}{2}{3}", parentStr, "[", EncodeName(encodeType, inLoad), "]");
                    case AFEncodeType.ShortName:
                        return AFObject.InvariantCultureFormat("{0}{1}", parentStr, EncodeName(encodeType, inLoad));
                    case AFEncodeType.FriendlyName:
                        if (String.IsNullOrEmpty(parentStr))
                        {
                            return EncodeName(encodeType, inLoad);
                        }
                        return AFObject.CurrentCultureFormat("{0}{1}", EncodeName(encodeType, inLoad), parentStr);
                }

            }
            else if (this == AFEnumerationSet.SystemStateSet)
            {
                // Comparing with SystemStateSet builds the System set if it does not exist yet.
                // Its path uses empty brackets instead of a name, so Name gives the
                // EnumerationSets identity followed by [], and ID gives the identity with the
                // braced GUID in brackets.
                const string PATH_EnumSetSysStateSetStr = "[]";
                switch (encodeType)
                {
                    case AFEncodeType.ID:
                        return AFObject.InvariantCultureFormat("{0}{1}{2}{3}", AFIdentity.EnumerationSets, "[",
                            this.ID.ToString("B"), "]");
                    case AFEncodeType.Name:
                    case AFEncodeType.ShortName:
                    case AFEncodeType.LongName:
                        return AFObject.InvariantCultureFormat("{0}{1}", AFIdentity.EnumerationSets, PATH_EnumSetSysStateSetStr);
                    case AFEncodeType.IDThenName:
                        // The combined forms join the braced GUID and the name path with a
                        // semicolon, in the order the encode type names.
                        return AFObject.InvariantCultureFormat("{0}{1}{2}{3}", this.ID.ToString("B"), ';', AFIdentity.EnumerationSets, PATH_EnumSetSysStateSetStr);
                    case AFEncodeType.NameThenID:
                        return AFObject.InvariantCultureFormat("{0}{1}{2}{3}", AFIdentity.EnumerationSets, PATH_EnumSetSysStateSetStr, ';', this.ID.ToString("B"));
                }
            }

            return base.FullPathName(encodeType, relativeTo, inLoad, checkInverseRelativity, recurseList);
        }

        #endregion AFObject Abstract Implementations

        #region Util Methods for multiple objects

        /// <exclude />
        internal AFEnumerationValue FindItemInCollection(ref AFPathToken pathToken, AFObject relativeFrom, bool handlePathInName)
        {
            // This lookup does not load the set, while FindItemsInCollection below loads it first.
            return _items.FindItemInCollection(ref pathToken, relativeFrom, handlePathInName);
        }

        /// <exclude />
        internal AFEnumerationValue FindItemsInCollection(ref AFPathToken pathToken, AFObject relativeFrom, bool handlePathInName, bool returnFoundItems, out IList<AFObject> foundItems)
        {
            Load();
            return _items.FindItemsInCollection(ref pathToken, relativeFrom, handlePathInName, returnFoundItems, out foundItems);
        }

        internal void AddItem(AFEnumerationValue item, AFCollectionMode mode)
        {
            // Adds a value directly in the given mode; the System and PI state set builders use
            // InLoad and Loaded here.
            _items.AddItem(item, mode, null);
        }

        #endregion Util Methods for multiple objects

        #region Export/Import Overrides

        /// <exclude />
        internal override void ExportCore(AFExportInfo exportInfo)
        {
            base.ExportCore(exportInfo);

            bool exportDefaultValue = exportInfo.DefaultValues;

            // The description is written only for database sets, and only when it is non-empty or
            // default values are requested.
            if (!IsPIStateSet && (!string.IsNullOrEmpty(Description) || exportDefaultValue))
            {
                exportInfo.ExportStringValue(XML_DESCRIPTION_COL, Description);
            }

            if (exportInfo.UseCSV)
            {
                // In CSV, state sets are labeled with the digital state set resource text stripped
                // of spaces, and other sets with their identity.
                exportInfo.ExportStringValue(CSV_IDENTITY_COL, IsPIStateSet ? Resources.ENUMExtra_AFIdentity_DigitalStateSet.Replace(" ", string.Empty) : Identity.ToString());

                AFTime dt = AFTransactable.ModifyDate;
                if (!dt.IsEmpty)
                {
                    // Dates are written only when set and are converted with the PISystem's time
                    // zone, falling back to the PIServer's.
                    exportInfo.WriteElementDateTime(CSV_MODIFYDATE_COL, (DateTime)AFTransactable.ModifyDate, this.PISystem?.ServerTimeZone ?? PIServer?.ServerTimeZone);
                }

                dt = AFTransactable.CreationDate;
                if (!dt.IsEmpty)
                {
                    exportInfo.WriteElementDateTime(CSV_CREATIONDATE_COL, (DateTime)AFTransactable.CreationDate, this.PISystem?.ServerTimeZone ?? PIServer?.ServerTimeZone);
                }
                // Ends the CSV row for this set before its children are written.
                exportInfo.ExportFinishCurrentLine(this);
            }
        }

        internal static AFCsvColumns GetCsvColumns(IList<Type> childObjTypes, bool isPIStateSet = false)
        {
            // Starts from the standard columns, or an empty set when none exist. Database sets add
            // description, creation and modify date and optional security columns. Value columns
            // are appended when no child types are given or the list includes AFEnumerationValue.
            AFCsvColumns columns = AFObject.GetStandardCsvColumns(true);
            if (columns == null)
            {
                columns = new AFCsvColumns();
            }

            if (columns != null)
            {
                if (!isPIStateSet)
                {
                    columns.Add(new AFCsvColumn(false, CSV_OBJECT_TYPE, XML_DESCRIPTION_COL, Resources.CSVCOL_DESC_DESCRIPTION, typeof(AFEnumerationSet), typeof(string)));
                    columns.Add(new AFCsvColumn(false, string.Empty, AFEnumerationSet.CSV_CREATIONDATE_COL, Resources.CSVCOL_DESC_CREATIONDATE, typeof(AFEnumerationSet), typeof(AFTime)));
                    columns.Add(new AFCsvColumn(false, string.Empty, AFEnumerationSet.CSV_MODIFYDATE_COL, Resources.CSVCOL_DESC_MODIFYDATE, typeof(AFEnumerationSet), typeof(AFTime)));
                }

                AFCsvColumns enumValueColumns = null;

                if (!isPIStateSet)
                {
                    columns.AddRange(AFSecurity.GetOptionalCsvColumns());
                }

                columns.SetType(typeof(AFEnumerationSet));

                if (childObjTypes == null || (childObjTypes != null && childObjTypes.Contains(typeof(AFEnumerationValue))))
                {
                    enumValueColumns = AFEnumerationValue.GetCsvColumns(isPIStateSet);
                    if (enumValueColumns != null)
                    {
                        columns.AddRange(enumValueColumns);
                    }
                }

            }

            return columns;
        }

        /// <exclude />
        internal override void ExportChildren(AFExportInfo exportInfo)
        {
            base.ExportChildren(exportInfo);

            if (exportInfo.IsExportingType(typeof(AFEnumerationValue)))
            {
                // With pending changes, values are exported from a sorted copy; with none, the
                // collection itself is sorted by name with the comparer below, which changes its
                // stored order.
                if (this.IsDirty || this.CheckOutInfo != null)
                {
                    // pending changes
                    foreach (AFEnumerationValue value in _items.CopyToSortedArray())
                    {
                        value.Export(exportInfo);
                    }
                }
                else
                {
                    // no pending changes, sort collection in the correct order for export
                    _items.Sort(new AFEnumerationValuesComparer());
                    // Exports each value in the order the sort above left the collection.
                    foreach (AFEnumerationValue value in _items)
                    {
                        value.Export(exportInfo);
                    }
                }
            }
        }

        /// <exclude />
        internal override void ImportNodeUpdate(AFImportInfo importInfo, string newName, IDictionary nodeValues)
        {
            try
            {
                this.Name = newName;   // rename first

                if (!IsPIStateSet)
                {
                    // Description is applied only to database sets and only when the node holds it
                    // as a string, so a missing column leaves it unchanged.
                    string description = nodeValues[XML_DESCRIPTION_COL] as string;
                    if (description != null)
                    {
                        this.Description = description;
                    }
                }
            }
            catch (Exception ex)
            {
                // Catchable errors are reported through the progress event and the update ends
                // either way; other exceptions are rethrown.
                if (AFImportInfo.IsCatchableException(ex))
                {
                    if (importInfo.RaiseProgressEvent(this, ex, true))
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

        /// <exclude />
        internal override AFObject ImportNodeAdd(AFImportInfo importInfo, AFIdentity identity, string childName, Guid childID, IDictionary nodeValues)
        {
            // A missing child ID gets a newly generated one; only EnumerationValue children are
            // handled, and other identities return null.
            if (childID == Guid.Empty)
            {
                childID = AFObject.NewGuid(this, identity);
            }

            if (identity == AFIdentity.EnumerationValue)
            {
                // The value column is named differently in CSV and XML imports.
                string valueColName = importInfo.UseCSV ? "EnumerationValue" : XML_VALUE_COL;
                string valueStr = nodeValues[valueColName] as string;
                try
                {
                    if (string.IsNullOrEmpty(valueStr))
                    {
                        throw new FormatException(Resources.ERR_VALUE_INVALID_FORMAT);
                    }
                    int valueInt;

                    // Only text after the first space is parsed, so "State 5" gives 5 and "5"
                    // gives 5, while "State " leaves nothing and throws FormatException.
                    int space = valueStr.IndexOf(' ');
                    if (space >= 0)
                    {
                        valueStr = valueStr.Substring(space + 1);
                        if (String.IsNullOrEmpty(valueStr))
                        {
                            throw new FormatException(Resources.ERR_VALUE_INVALID_FORMAT);
                        }
                    }

                    // Invariant-culture parsing; non-numeric or out-of-range text throws and is
                    // handled by the catch below.
                    valueInt = Convert.ToInt32(valueStr, CultureInfo.InvariantCulture);
                    if (importInfo.GenerateUniqueNames)
                    {
                        // import new enumerationvalue and create new name and value as duplication is detected
                        // to avoid import being blocked.

                        if (childName.EndsWith("*", StringComparison.OrdinalIgnoreCase))
                        {
                            // With unique names on and a name ending in "*", a clashing value
                            // moves to the next free number: with 5 and 6 taken, importing 5 gives
                            // 7. The column is then dropped so the value's ImportNodeUpdate does
                            // not write the original number back.
                            if (this.GetByValue(valueInt) != null)
                            {
                                valueInt++;
                                while (this.GetByValue(valueInt) != null)
                                {
                                    valueInt++;
                                }
                                // remove the value data from the node to allow name generation.
                                nodeValues.Remove(valueColName);
                            }
                        }
                    }
                    // The value is added with the imported ID, and its remaining fields come from
                    // the value's own ImportNodeUpdate.
                    AFEnumerationValue ev = this.AddInternal(childID, childName, valueInt);
                    if (ev != null)
                    {
                        ev.ImportNodeUpdate(importInfo, ev.Name, nodeValues);
                    }
                    return ev;
                }
                catch (Exception ex)
                {
                    // Catchable errors go to the progress event and null is returned; other
                    // exceptions propagate.
                    if (AFImportInfo.IsCatchableException(ex))
                    {
                        if (importInfo.RaiseProgressEvent(this, ex, true))
                        {
                            return null;
                        }
                    }
                    else
                    {
                        throw;
                    }
                }
            }
            return null;
        }

        /// <exclude />
        internal override void ImportRemove(AFImportInfo importInfo, AFObject afobject)
        {
            // Enumeration values are removed from this set directly; other objects go to the base.
            if (afobject.Identity == AFIdentity.EnumerationValue)
            {
                this.Remove((AFEnumerationValue)afobject);
                return;
            }
            base.ImportRemove(importInfo, afobject);
        }

        #endregion Export/Import Overrides
    }
}
