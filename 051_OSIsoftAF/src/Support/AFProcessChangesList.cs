/*
 * Collects AFObjects that are waiting for apply-changes or check-in and groups them by database
 * ID, using Guid.Empty for objects that belong to no database. Each group is an
 * AFProcessChangesListItem holding an ordered list of objects keyed by ID. Add replaces an object
 * with its composition parent and filters it by dirty state and mode, and AddReference applies the
 * check-out test and creates the group when needed. ProcessList then passes the root-level group
 * to the PISystem and each database group to its database. After that it runs the remote check-in,
 * updates check-out info, removes deleted objects and refreshes the databases that asked for it.
 * The mode given to the constructor is the default mode for ProcessList.
 */
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.Globalization;
using System.Text;

using OSIsoft.AF.Asset;
using OSIsoft.AF.Diagnostics;
using OSIsoft.AF.Properties;
using OSIsoft.AF.Search;

namespace OSIsoft.AF.Support
{
    [DebuggerDisplay("{ToString()}")]
    internal class AFProcessChangesList : Dictionary<Guid, AFProcessChangesListItem>
    {
        /// <summary>
        /// Passing None to ProcessList means the list's own Mode is used.
        /// </summary>
        public enum ProcessMode
        {
            None = 0,
            ApplyChanges = 1,
            CheckIn = 2,
            Refresh = 3
        };

        public PISystem System
        {
            get;
            private set;
        }

        public ProcessMode Mode
        {
            get;
            private set;
        }

        public AFProcessChangesList(PISystem system, ProcessMode mode)
        {
            System = system;
            Mode = mode;
        }

        /// <summary>
        /// For example, an object with no database maps to Guid.Empty, the group that ProcessList
        /// hands to ProcessSystemChanges.
        /// </summary>
        private static Guid GetKey(AFObject item)
        {
            // Null database is only for object that is not in a database like PISystem, Notification..etc.
            return item.MyDatabase?.ID ?? Guid.Empty;
        }

        /// <summary>
        /// Returns true only when AddReference puts the composition parent into a group for the
        /// first time.
        /// </summary>
        public bool Add(AFObject item)
        {
            if (item == null)
            {
                return false;
            }

            // Ask for the dirty flag up front
            bool isDirty = item.AFTransactable?.IsDirty ?? false;

            // The child's dirty flag is read before this swap and combined with the parent's flag
            // below, so a dirty child still counts when its parent is clean.
            item = item.FindCompositionParent(true);

            if (item?.AFTransactable == null)
            {
                return false;
            }

            if (!isDirty)
            {
                isDirty = item.AFTransactable.IsDirty;
            }

            //in this case, we could just ignore it
            if (!(item.AFTransactable.IsNew && item.IsDeleted))
            {
                // Add only in check-in mode or if the object is dirty.
                if ((Mode == AFProcessChangesList.ProcessMode.CheckIn) || isDirty)
                {
                    // Reached only for objects that are not both new and deleted, and only when
                    // the mode is CheckIn or the object is dirty.
                    return AddReference(item, true);
                }
            }

            // Every other case, such as a new object that was deleted or a clean object outside
            // check-in, is passed to UpdateChangedItem with the mode and its modify date, and
            // false is returned.
            item.UpdateChangedItem(Mode, item.AFTransactable.ModifyDate);
            return false;
        }

        /// <summary>
        /// Takes objects that are new on the server or new in the sandbox and adds their
        /// composition parent with its referenced objects.
        /// </summary>
        public bool AddReferenceIfNew(AFObject item)
        {
            if (item?.AFTransactable != null)
            {
                if (item.AFTransactable.IsNew || item.AFTransactable.IsNewInSandbox)
                {
                    return AddReference(item.FindCompositionParent(true), true);
                }
            }
            return false;
        }

        public bool AddReference(AFObject item, bool addReferencedObjects = true)
        {
            if (item == null)
            {
                return false;
            }

            // Notification and NotificationTemplate objects are forced, which skips the check-out
            // test below.
            bool force = (item.Identity == AFIdentity.Notification || item.Identity == AFIdentity.NotificationTemplate);
            return AddReference(item, addReferencedObjects, force);
        }

        public bool AddReference(AFObject item, bool addReferencedObjects, bool force)
        {
            if (item?.AFTransactable == null)
            {
                return false;
            }

            if (!force)
            {
                // Unless forced, the object must already be in a collection and be checked out to
                // the current user; null check-out info counts as not checked out.
                AFCheckOutInfo cio = item.AFTransactable.GetCheckOutInfo(true);

                if (!item.IsAddedToCollection ||  cio?.IsCheckedOutToMe != true)
                {
                    return false;
                }
            }

            Guid itemKey = GetKey(item);
            AFProcessChangesListItem itemValue;
            // Groups are created lazily, and constructing a group that has a database calls
            // LoadCheckOutInfo on it.
            if (!TryGetValue(itemKey, out itemValue))
            {
                itemValue = new AFProcessChangesListItem(this, item.MyDatabase);
                Add(itemKey, itemValue);
            }

            // Returns false when an object with the same ID is already in the group.
            return itemValue.Add(item, addReferencedObjects, force);
        }

        /// <summary>
        /// Manually Add <see cref="OSIsoft.AF.Asset.AFElement"/> will allow For AppendReferencedObjects, to AppendOrUpdate the objects (e.g. Attribute Templates...etc.) referenced by the elements.
        /// </summary>
        /// <param name="item">Element with templates to be added.</param>
        /// <returns></returns>
        public bool AddElementWithAutoCreatedObjects(AFElement item)
        {
            // Unlike AddReference, this applies no check-out or dirty test; it only records the
            // element's ID in the group's separate set.
            if (item?.AFTransactable == null)
            {
                return false;
            }

            Guid itemKey = GetKey(item);
            AFProcessChangesListItem itemValue;
            if (!TryGetValue(itemKey, out itemValue))
            {
                itemValue = new AFProcessChangesListItem(this, item.MyDatabase);
                Add(itemKey, itemValue);
            }

            return itemValue.AddElementWithAutoCreatedObjects(item);
        }

        public void RemoveIfExists(AFObject item)
        {
            if (item == null)
            {
                return;
            }

            Guid itemKey = GetKey(item);
            AFProcessChangesListItem itemValue;
            TryGetValue(itemKey, out itemValue);

            // A group is removed once its last object is removed, so ToString and
            // UpdateCheckOutInfo no longer visit it.
            if (itemValue != null)
            {
                if (itemValue.Remove(item))
                {
                    if (itemValue.Count == 0)
                    {
                        Remove(itemKey);
                    }
                }
            }
        }

        /// <summary>
        /// The steps run in this order: root-level objects, then each database, then the remote
        /// check-in, then check-out info, then removal of deleted objects, then database refresh.
        /// </summary>
        public void ProcessList(ProcessMode mode = ProcessMode.None)
        {
            if (System == null) { return; }

            // If caller is null, use Mode
            if (mode == ProcessMode.None)
            {
                mode = Mode;
            }

            if (AFETWTrace.IsServerEnabled)
            {
                AFETWTrace.Write(NonTranslatable.ETW_START_PROCESSLIST, mode);
            }

            if (mode == ProcessMode.ApplyChanges ||
                mode == ProcessMode.CheckIn)
            {
                //just to pick up any UOM changes that may have occurred. This will traverse all units since the database.
                if (System.UOMDatabase.IsDirty)
                {
                    AddReference(System.UOMDatabase, true);
                }
            }

            List<AFDatabase> databaseList = null;

            // Iterate over complete list to find changed items
            List<AFObject> addedItemList = new List<AFObject>();

            // Process root level objects
            AFProcessChangesListItem itemValue;
            // The Guid.Empty group holds objects with no database and goes to the PISystem.
            if (TryGetValue(Guid.Empty, out itemValue))
            {
                if (itemValue != null)
                {
                    System.ProcessSystemChanges(mode, AFCheckedOutMode.ObjectsCheckedOutToMe, itemValue.ItemList, addedItemList);
                }

            }

            // Process objects for each database
            databaseList = new List<AFDatabase>();
            // Values also holds the Guid.Empty group, but its null Database makes the check below
            // skip it.
            foreach (var dbItemValue in Values)
            {
                AFDatabase db = dbItemValue.Database;

                if (db != null)
                {
                    bool loadCheckOutInfo = db.ProcessDatabaseChanges(mode, AFCheckedOutMode.ObjectsCheckedOutToMe, dbItemValue.ItemList, addedItemList, dbItemValue.ElementsWithAutoCreatedObjects);

                    // Databases that return true are refreshed at the end, after check-out info
                    // has been updated and deleted objects have been removed.
                    if (loadCheckOutInfo)
                    {
                        databaseList.Add(db);
                    }
                }
            }

            // Process objects for PISystem
            if (mode == ProcessMode.CheckIn)
            {
                // addedItemList was filled by both the system step and the database steps, and it
                // is sent only in check-in mode.
                System.RemoteCheckInList(addedItemList);
            }

            UpdateCheckOutInfo(mode);
            System.Manager.RemovedDeletedObjects(null);

            if (databaseList != null)
            {
                foreach (AFDatabase db in databaseList)
                {
                    db.RefreshDatabase(false, true, true);
                }
            }

            if (AFETWTrace.IsServerEnabled)
            {
                AFETWTrace.Write(NonTranslatable.ETW_FINISH_PROCESSLIST);
            }
        }

        /// <summary>
        /// Client will set the serverUpdated flag to update the CheckOutInfo
        /// after all of object are checked in on the (all) DBs
        /// </summary>
        /// <param name="mode"></param>
        private void UpdateCheckOutInfo(ProcessMode mode)
        {
            // When the server supports it, the client leaves check-out info alone and neither
            // dirty flags nor check-out info are touched here.
            if (AFBaseElement.SupportsCheckOutInfoUpdatedByClient(System))
            {
                return; // The newer OSIsoft.AFData will loads the CheckoutInfo on its own.
            }

            AFDatabase.UpdateAction action = (mode == ProcessMode.CheckIn) ?
                AFDatabase.UpdateAction.CheckIn : AFDatabase.UpdateAction.ApplyChanges;

            foreach (var dbItemValue in Values)
            {
                AFDatabase db = dbItemValue.Database;

                // A null Database means the root-level group, so the PISystem's state is cleared
                // and updated instead.
                if (db == null)
                {
                    System.ClearDirty();
                    System.UpdateCheckOutInfo(action);
                }
                else
                {
                    db.ClearDirty();
                    db.UpdateCheckOutInfo(action);
                }
            }
        }

        public override string ToString()
        {
            StringBuilder sb = new StringBuilder("AFProcessChangesList: ");
            foreach (var dbItemValue in Values)
            {
                // Each group is written as name=count, for example "AFProcessChangesList: DB1=3,
                // "; the root-level group is named after the system.
                sb.AppendFormat(CultureInfo.CurrentCulture, "{0}={1}, ",
                    (dbItemValue.Database != null) ? dbItemValue.Database.GetMyName() : System.GetMyName(), dbItemValue.Count);
            }
            return sb.ToString();
        }
    }
}
