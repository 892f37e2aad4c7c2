using System;
using System.Collections.Generic;
using System.DirectoryServices.AccountManagement;
using System.Linq;
using System.Security.Principal;
using OSIsoft.AF.Support;
using OSIsoft.AF.PI;
using OSIsoft.AF.Asset;
using OSIsoft.AF.Search;
using OSIsoft.AF.Data;
using OSIsoft.AF.EventFrame;
using OSIsoft.AF.Analysis;
using OSIsoft.AF.Notification;
using OSIsoft.AF.Time;

namespace OSIsoft.AF
{
    /// <summary>
    /// Represents a collection of <see cref="AFSecurityMapping"/> objects.
    /// </summary>
    public class AFSecurityMappings : AFNamedCollection<AFSecurityMapping>
    {
        DateTime _lastRemoteUpdateTime;

        /// <summary>
        /// Initializes a new instance of the AFSecurityMappings class.
        /// </summary>
        internal AFSecurityMappings(AFCollectionType collectionType, PISystem parent)
            : base(AFIdentity.SecurityMappings, collectionType, parent)
        {
        }

        /// <summary>
        /// Insert an item to the list.
        /// </summary>
        /// <exception cref="System.InvalidOperationException">
        /// This collection is read only.<br />
        /// [or]<br />
        /// Series insertion is not allowed for SecurityMapping.
        /// </exception>
        public void Insert(int index, AFSecurityMapping item)
        {
            ((IList<AFSecurityMapping>)this).Insert(index, item);
        }

        /// <summary>
        /// Creates an AFSecurityMapping object with the associated NTAccount.
        /// </summary>
        /// <param name="name">The name of the AFSecurityMapping object</param>
        /// <param name="account">The NTAccount for which to map identity</param>
        /// <param name="securityIdentity">An AFSecurityIdentity object</param>
        /// <returns>The new AFSecurityMapping</returns>
        public AFSecurityMapping Add(string name, NTAccount account, AFSecurityIdentity securityIdentity, string machineName = null)
        {
            // A new random id is created on every call, so two calls with the same arguments
            // produce two distinct mappings unless the duplicate check below rejects the second.
            return AddInternal(NewGuid(), name, account, securityIdentity, machineName);
        }

        // UserPrincipal (System.DirectoryServices.AccountManagement) is touched only inside
        // UserPrincipalOf, so this class still loads where that assembly is not shipped (Mono);
        // there the current Windows identity names the user instead.
        private static string CurrentUserPrincipalName()
        {
            return GetCurrentUser(out SecurityIdentifier _);
        }

        private static string GetCurrentUser(out SecurityIdentifier sid)
        {
            try
            {
                return UserPrincipalOf(out sid);
            }
            catch (Exception ex) when (ex is System.IO.FileNotFoundException || ex is TypeLoadException)
            {
                using (WindowsIdentity identity = WindowsIdentity.GetCurrent())
                {
                    sid = identity.User;
                    return identity.Name;
                }
            }
        }

        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        private static string UserPrincipalOf(out SecurityIdentifier sid)
        {
            UserPrincipal user = UserPrincipal.Current;
            sid = user.Sid;
            return user.UserPrincipalName;
        }

        /// <summary>
        /// The id is supplied by the caller so that a mapping can be added with a known id; all
        /// name, account and duplicate rules apply the same way either way.
        /// </summary>
        internal AFSecurityMapping AddInternal(Guid id, string name, NTAccount account, AFSecurityIdentity securityIdentity, string machineName = null)
        {
            // check the security identity
            AFObject.CheckNullOrDeleted("securityIdentity", securityIdentity);

            // name
            name = AFSupport.TrimString(name);        // trim it at first
            // Name emptiness is tested after trimming, so a name of only spaces counts as no name
            // and gets generated.
            bool hasName = !String.IsNullOrEmpty(name);

            // A reference collection never accepts a new named mapping, so this branch always
            // throws; the name is generated first only so the error message can show it.
            if (IsRefCollection)
            {
                // generate a name
                if (!hasName)
                {
                    // The cast to object compares the reference itself, so a null account is
                    // detected no matter how equality is defined for the account type.
                    if ((object)account == null)
                        name = CurrentUserPrincipalName();
                    else
                        name = account.Value;
                }

                // The generated name has no trailing asterisk here, because it is used only for
                // the message and never becomes an object name.
                throw new InvalidOperationException(AFSupport.FormatString(Properties.Resources.ERR_ADDING_NAMEDOBJECT_TO_REFCOLLECTION,
                    AFCollection.GetItemIdentity(Identity), name));
            }

            // get the account and new name
            SecurityIdentifier sid = null;
            // With no account given, the mapping is made for the user running the code, and its
            // SID comes from that user's principal.
            if ((object)account == null)
            {
                string userName = GetCurrentUser(out sid);
                // The trailing asterisk lets ExpandAndValidateName derive a unique name, so that a
                // second mapping for the same account does not collide on name alone.
                if (!hasName)
                    name = userName + "*";    // always generate a name with *
            }
            else
            {
                if (!hasName)
                    name = account.Value + "*";             // always generate a name with *
                // The account name is resolved to a SID here, and the SID is what gets stored and
                // compared later; two spellings of the same account therefore count as one.
                sid = AFSecurity.GetSIDForAccountName(account.Value, machineName);
            }

            // expand the name
            name = ExpandAndValidateName(name, "name", true);

            // check the passed in account is not already defined in this PISystem
            foreach (AFSecurityMapping item in PISystem.SecurityMappings)
            {
                // Deleted mappings are skipped, so an account whose old mapping was deleted but
                // not yet saved can be mapped again.
                if (!item.IsDeleted)
                {
                    // A duplicate needs both the same security identity and the same SID, compared
                    // without case; the same account may be mapped to different identities.
                    if (securityIdentity.Equals(item.SecurityIdentity) &&
                        String.Equals(sid.Value, item.Account, StringComparison.OrdinalIgnoreCase))
                    {
                        // The error names the account as the caller knows it, not as the stored
                        // SID string.
                        string acc = (object)account == null ? CurrentUserPrincipalName() : account.Value;
                        throw new ArgumentException(AFSupport.FormatString(Properties.Resources.ERR_ALREADY_EXISTS_IN,
                            acc, item.FriendlyName(true, false)), "account");
                    }
                }
            }

            // raise the event flag
            bool raiseEventItems = InitEventItems();

            // Events are raised in finally, so listeners are notified even when check-out or add
            // throws partway.
            try
            {
                // check out our stuff
                AFCollectionMode mode = AutoCheckOut(true, false);

                // add the object with the converted name
                var item = AFSecurityMapping.Create(this, id, name, false, false);
                // The account is stored as the SID string, never as the name of the account.
                item.Account = sid.Value;
                item.SecurityIdentity = securityIdentity;
                AddItem(item, mode, null);

                return item;
            }
            finally
            {
                //Raise Event
                RaiseEventItems(raiseEventItems);
            }
        }

        /// <summary>
        /// Load the current collection from the AF server.
        /// </summary>
        /// <exception cref="System.InvalidOperationException">
        /// This collection is read only.
        /// </exception>
        /// <exception cref="AFStaleObjectException">
        /// This object state in AF has changed since AF was last checked or this collection
        /// was last refreshed.
        /// </exception>
        public void Refresh()
        {
            BaseRefresh();
        }

        #region Override Implementations

        internal override DateTime LastRemoteUpdateTime
        {
            get
            {
                return _lastRemoteUpdateTime;
            }
            set
            {
                _lastRemoteUpdateTime = value;
            }
        }

        internal override IAFCollectionPage<AFSecurityMapping> LoadObjects(
            int page,
            bool fullReload)
        {
            Service.dcSecurityMapping[] dataServerObjects;
            using (AFSerialProxy proxy = GetProxy())
            {
                dataServerObjects = proxy.GetSecurityMappingList();
            }

            // The whole list comes back in one server call, so page and count are passed as zero
            // and the page argument is ignored.
            return this.Load(0, 0, fullReload, true, false, (IList<Service.IdcObjectHeader>)dataServerObjects);
        }

        internal static AFSecurityMapping CreateLoadItem(PISystem system, AFCollection parentCollection,
            Service.IdcObjectData data, Service.IdcObjectHeader header, AFCollectionType collType)
        {
            // Reference and user-defined collections hold no items of their own, so loading
            // resolves each header against the owning system's mapping list.
            if (collType.IsFlagSet(AFCollectionType.RefCollection) || collType.IsFlagSet(AFCollectionType.UserDefined))
            {
                return system.SecurityMappings[header.UniqueID];
            }
            else
            {
                // first check the cache
                AFSecurityMapping item = system.Manager.SecurityMappings.FindObject(AFTime.MaxValue, header.UniqueID, true);
                // A cached object is reused and updated only when the server header is newer, so
                // references already held by callers stay valid after a reload.
                if ((object)item != null)
                {
                    item.UpdateHeaderIfNewer(data, header);
                    return item;
                }
                else
                {
                    item = AFSecurityMapping.Create(system, parentCollection, header);
                    return item;
                }
            }
        }

        internal override AFSecurityMapping CreateLoadItem(Service.IdcObjectData data, Service.IdcObjectHeader header)
        {
            return CreateLoadItem(PISystem, this, data, header, CollectionType);
        }

        internal override IList<AFSecurityMapping> FindItemsInCollection(IList<AFSecurityMapping> items, ref AFPathToken pathToken, AFPathFilter filter, bool returnFoundItems, AFObject relativeFrom)
        {
            if (items == null)
                return null;

            // add search by description
            if (filter.Type == AFPathFilterType.Description)
            {
                // A description filter is matched here with the case-insensitive flag set; every
                // other filter type goes to the base search.
                return filter.AddFoundItems(items, ref pathToken, returnFoundItems,
                    i => AFSupport.StringCompare(i.Description, filter.Expression, true));
            }
            else
            {
                return base.FindItemsInCollection(items, ref pathToken, filter, returnFoundItems, relativeFrom);
            }
        }

        /// <summary>
        /// Clears all the items in the collection.
        /// Throws an exception if this collection is read-only.
        /// </summary>
        protected override void ClearItems(int page, bool inUnload, bool keepNewItems)
        {
            // Unloading and user-defined collections remove everything, because these steps clear
            // only local state and no server delete rights apply.
            if (inUnload || this.IsUserDefined)     // clear during unload and if user defined
            {
                // call base for unload collection, or user defined collections
                base.ClearItems(page, inUnload, keepNewItems);
                return;
            }

            // copy all the items that are safe to delete
            var copyItems = new List<AFSecurityMapping>();
            // Items are copied into a new list first, because removing while enumerating this
            // collection would break the enumeration.
            foreach (var item in this)
            {
                // Only mappings the current user may delete are removed, so clearing can leave
                // items in place and nothing here reports that.
                if (item.Security.CanDelete)
                {
                    copyItems.Add(item);
                }
            }

            // nothing to do
            if (copyItems.Count > 0)
            {
                // init the event
                bool raiseEventItems = (!inUnload && InitEventItems());

                try
                {
                    // Raising events is left to the parent when there is one, and that parent then
                    // gets a single refresh event instead of one event per item.
                    bool hasParentObject = (object)ParentObject != null;

                    // this could take a sec. Go into load mode
                    AFCollectionMode mode = AFCollection.AddRaiseEventsAndInLoad(AFCollectionMode.Full,
                        !hasParentObject, inUnload);

                    foreach (var item in copyItems)
                    {
                        RemoveItem(page, item, (int)mode);
                    }

                    if (hasParentObject)
                    {
                        // send event since this is a sub-object of something
                        ParentObject.AddSubObjectChangedEvent(AFChangeAction.SubObjectRefresh, ItemIdentity,
                            Guid.Empty, ParentObject.ID, !inUnload);
                    }
                }
                finally
                {
                    //Raise Event
                    RaiseEventItems(raiseEventItems);
                }
            }
        }

        #endregion
    }
}
