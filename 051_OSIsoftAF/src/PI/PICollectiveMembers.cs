using System;
using OSIsoft.AF.Asset;
using OSIsoft.AF.Collective;
using OSIsoft.PI.Net;

namespace OSIsoft.AF.PI
{
	/// <summary>
	/// Represents a collection of PI Server that belong to the PI Server collective
	/// </summary>
	/// <remarks>This collection is not constructed through the normal methods as the members are read from the HA configuration. Similarly, this object is not directly stored to or removed from the PI SDK database.</remarks>
	[System.Diagnostics.DebuggerDisplay("PICollectiveMembers Count = {Count}")]
	public sealed class PICollectiveMembers : AFNamedCollection<PICollectiveMember>
	{
		internal PICollectiveMembers(AFCollectionType collectionType, PICollective collective) : base(AFIdentity.PICollectiveMembers, collectionType, collective)
		{
		}

		/// <summary>
		/// Retrieves the PI Collective for this object
		/// </summary>
		public PICollective Collective
		{
			get { return this.ParentObject as PICollective; }
		}

		/// <summary>
		/// Add a PI Server
		/// </summary>
		/// <remarks>This method is only valid for Read-Only servers</remarks>
		internal PICollectiveMember Add(DataArchiveInfo collectiveMemberInfo, bool addAlias = false)
		{
			// The server ID is derived from the member's Uid, so two records with the same Uid
			// give the same ID.
			var id = PIServer.ConvertToServerID(collectiveMemberInfo.Uid);
			var name = collectiveMemberInfo.Name;

			// Add it to the end
			var item = new PICollectiveMember(this, id, name, collectiveMemberInfo);
			// Added in load mode, so the administrator check in InsertItem is skipped.
			this.AddItem(item, AFCollectionMode.InLoad, null);

			// Add this name as an alias
			if (addAlias && (this.Collective.PIServer != null) && !AFSupport.StringCompare(name, this.Collective.Name, true))
				this.Collective.PIServer.AliasNameList.AddItem(name, true, false, false, true);
			return item;
		}

		/// <summary>
		/// Insert an item into the list
		/// </summary>
		internal override void InsertItem(IAFCollectionPage<PICollectiveMember> list, int index, PICollectiveMember item, int mode, AFReferenceType refType = null)
		{
			if (item == null)
				return;

			var hasEvents = this.InitEventItems();
			try
			{
				// Only user-initiated inserts require administrator rights; loads from
				// configuration do not.
				if (!AFCollection.IsInLoadMode(mode))
					OSIsoft.AF.AFSecurity.CheckIsUserAdministrator(Properties.Resources.OPER_InsertPICollectiveMember);

				base.InsertItem(list, index, item, mode, refType);

				if (AFCollection.IsRaiseEventsMode(mode))
				{
					this.Collective.AddCollectiveSubObjectChangedEvent(AFChangeAction.SubObjectAdd, item.ID, true);
				}
			}
			finally
			{
				this.RaiseEventItems(hasEvents);
			}
		}

		protected override bool RemoveItem(int page, PICollectiveMember item, int mode)
		{
			if (item == null)
				return false;

			// Events are only queued outside load mode.
			bool bHasEvents = (!AFCollection.IsInLoadMode(mode) && this.InitEventItems());
			try
			{
				if (!AFCollection.IsInLoadMode(mode))
					OSIsoft.AF.AFSecurity.CheckIsUserAdministrator(Properties.Resources.OPER_RemovePICollectiveMember);

				// Removing the member currently in use first switches the collective to another
				// member by the system's connection preference.
				if (item.IsConnected)
				{
					this.Collective.SwitchMember(this.PISystem.ConnectionInfo.Preference);
				}
				var returnValue = base.RemoveItem(page, item, mode);

				// A removal event is raised only when raise-events mode is on, load mode is off
				// and the item was actually removed.
				if ((AFCollection.IsRaiseEventsMode(mode) && !AFCollection.IsInLoadMode(mode)) && (returnValue && (item != null) && (this.Collective != null)))
					this.Collective.AddCollectiveSubObjectChangedEvent(AFChangeAction.SubObjectRemove, item.ID, true);
				return returnValue;
			}
			finally
			{
				this.RaiseEventItems(bHasEvents);
			}
		}

		/// <summary>
		/// Clear all items from the list
		/// </summary>
		protected override void ClearItems(int page, bool inUnload, bool keepNewItems)
		{
			// On unload, or for user-defined collections, the normal full clear applies.
			if (inUnload || this.IsUserDefined)
			{
				base.ClearItems(page, inUnload, keepNewItems);
				return;
			}

			// Default behavior of caching is to clear all elements and consider it reset.  Do not do this for PI collective since it will cause the user's
			// connection to switch to default.
			if ((this.Collective != null) && (this.Count > 0))
			{
				var hasEvents = (!inUnload ? this.InitEventItems() : false);
				try
				{
					// Remove everything but the current primary and the connected member.
					var items = new PICollectiveMember[this.Count];
					this.CopyTo(items, 0);
					foreach (var item in items)
					{
						if (item.ServerRole != AFServerRole.Primary && !item.IsConnected)
						{
							// Mode 1 is passed to each removal and the primary and connected member
							// are skipped, so a refresh does not drop the current connection.
							this.RemoveItem(page, item, 1);
						}
					}
					this.Collective.AddCollectiveSubObjectChangedEvent(AFChangeAction.SubObjectRefresh, Guid.Empty, !inUnload);
				}
				finally
				{
					this.RaiseEventItems(hasEvents);
				}
			}
		}
	}
}
