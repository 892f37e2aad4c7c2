using System;
using System.Collections.Generic;
using OSIsoft.AF.PI;
using OSIsoft.AF.Search;
using OSIsoft.AF.Support;
using OSIsoft.AF.Time;


namespace OSIsoft.AF
{
	/// <summary>
	/// Represents a collection of security identities.
	/// </summary>
	public class AFSecurityIdentities : AFNamedCollection<AFSecurityIdentity>
	{
		#region Construction

		internal AFSecurityIdentities(AFCollectionType collectionType, PISystem parent)
			: base(AFIdentity.SecurityIdentities, collectionType, parent) { }

		#endregion

		#region List override methods

		/// <summary>
		/// Inserts an item to the collection at the specified index.
		/// </summary>
		/// <param name="index">The zero-based index at which item should be inserted.</param>
		/// <param name="item">The object to insert.</param>
		public void Insert(int index, AFSecurityIdentity item)
		{
			((IList<AFSecurityIdentity>)this).Insert(index, item);
		}
		#endregion

		#region Methods

		/// <summary>
		/// Add a security identity.
		/// </summary>
		/// <param name="name">
		/// The name of the identity object.
		/// </param>
		public AFSecurityIdentity Add(string name)
		{
			// Each new identity gets a fresh unique ID.
			AFSecurityIdentity securityIdentity = AddInternal(NewGuid(), name);
			return securityIdentity;
		}

		/// <summary>
		/// Add a security identity.
		/// </summary>
		/// <param name="name">
		/// The name of the identity object.
		/// </param>
		internal AFSecurityIdentity AddInternal(Guid id, string name)
		{
			// Reference collections cannot own new identities, so adding by name to one is
			// rejected before the name is checked.
			if (IsRefCollection)
			{
				throw new InvalidOperationException(AFSupport.FormatString(Properties.Resources.ERR_ADDING_NAMEDOBJECT_TO_REFCOLLECTION,
							AFCollection.GetItemIdentity(Identity), name));
			}
			name = ExpandAndValidateName(name, "name", true);

			// Events are batched from here and released in the finally block, so listeners are
			// notified even if creating or adding the item throws.
			bool raiseEvents = InitEventItems();
			try
			{
				AFCollectionMode autoCheckout = AutoCheckOut(true, false);

				AFSecurityIdentity securityIdentity = AFSecurityIdentity.Create(this, id, name, false, false);
				AddItem(securityIdentity, autoCheckout, null);
				return securityIdentity;
			}
			finally
			{
				RaiseEventItems(raiseEvents);
			}
		}

        /// <summary>
        /// Refreshes data in the security identity collection by reloading all the values.
        /// </summary>
        /// <remarks>
        /// Use this method to reload collection items without reloading individual objects.
        /// Previous security identity object references within the collection are released. Consider
        /// capturing new security identity object references after calling this method.
        /// </remarks>
        public void Refresh()
        {
            BaseRefresh();
        }

        private DateTime _lastRemoteUpdateTime;
		internal override DateTime LastRemoteUpdateTime
		{
			get { return _lastRemoteUpdateTime; }
			set { _lastRemoteUpdateTime = value; }
		}

		#endregion

		#region Load methods

		internal override IAFCollectionPage<AFSecurityIdentity> LoadObjects(int page, bool fullReload)
		{
			Service.dcSecurityIdentity[] securityIdentities;
			using (Support.AFSerialProxy proxy = GetProxy())
			{
				securityIdentities = proxy.GetSecurityIdentityList();
			}
			// The whole list arrives in one call, so it is loaded as a single page starting at
			// zero.
			return Load(0, 0, fullReload, true, false, securityIdentities);
		}

		internal static AFSecurityIdentity CreateLoadItem(PISystem system, AFCollection parentCollection,
			Service.IdcObjectData data, Service.IdcObjectHeader header, AFCollectionType collType)
		{
			// Reference and user-defined collections only point at identities owned by the system
			// collection, so the shared instance is returned rather than creating a new object.
			if (collType.IsFlagSet(AFCollectionType.RefCollection) || collType.IsFlagSet(AFCollectionType.UserDefined))
			{
				return system.SecurityIdentities[header.UniqueID];
			}
			else
			{
                // Reuse a cached identity so existing references stay valid, and refresh its
                // header only when the loaded data is newer.
                AFSecurityIdentity si = system.Manager.SecurityIdentities.FindObject(AFTime.MaxValue, header.UniqueID, true);
				if (si != null)
				{
					si.UpdateHeaderIfNewer(data, header);
				}
				else
				{
					si = AFSecurityIdentity.Create(system, parentCollection, header);
				}
				return si;
			}
		}

		internal override AFSecurityIdentity CreateLoadItem(Service.IdcObjectData data, Service.IdcObjectHeader header)
		{
			return CreateLoadItem(PISystem, this, data, header, CollectionType);
		}

		#endregion

		#region FindObject methods

		internal override IList<AFSecurityIdentity> FindItemsInCollection(IList<AFSecurityIdentity> items, 
			ref AFPathToken pathToken, AFPathFilter filter, bool returnFoundItems, AFObject relativeFrom)
		{
			// A null item list yields null rather than an empty result.
			if (items == null)
			{ return null; }

			// Description filters are matched here with a case-insensitive comparison. Every other
			// filter type is handled by the base class.
			if (filter.Type == AFPathFilterType.Description)
			{
				return filter.AddFoundItems(items, ref pathToken, returnFoundItems,
					(i) => AFSupport.StringCompare(i.Description, filter.Expression, true));
			}

			return base.FindItemsInCollection(items, ref pathToken, filter, returnFoundItems, relativeFrom);
		}

		#endregion

		#region Unload methods

		protected override void ClearItems(int page, bool inUnload, bool keepNewItems)
		{
			if (inUnload || IsUserDefined)
			{
				base.ClearItems(page, inUnload, keepNewItems);
			}
			else
			{
				// Collect the deletable items first, then remove them in a second pass, because
				// removing while enumerating the collection would invalidate the enumerator.
				List<AFSecurityIdentity> list = new List<AFSecurityIdentity>();
				foreach (AFSecurityIdentity item in this)
				{
					// Items the current user cannot delete stay in the collection when it is
					// cleared.
					if (item.Security.CanDelete)
					{
						list.Add(item);
					}
				}
				if (list.Count > 0)
				{
					// When called during an unload, no event batch is opened.
					bool raiseEvents = !inUnload && InitEventItems();
					try
					{
						bool isSubobject = ParentObject != null;
						// Collection-level events are raised only for a top-level collection. A
						// sub-collection reports one refresh through its parent object instead.
						AFCollectionMode collMode = AFCollection.AddRaiseEventsAndInLoad(AFCollectionMode.Full, !isSubobject, inUnload);
						foreach (AFSecurityIdentity item in list)
						{
							RemoveItem(page, item, (int)collMode);
						}
						if (isSubobject)
						{ ParentObject.AddSubObjectChangedEvent(AFChangeAction.SubObjectRefresh, ItemIdentity, Guid.Empty, ParentObject.ID, !inUnload); }
					}
					finally
					{
						RaiseEventItems(raiseEvents);
					}
				}
			}
		}

		#endregion

	}
}
