using System;
using System.Collections;
using System.Collections.Generic;
using System.Diagnostics;
using OSIsoft.AF.Asset;
using OSIsoft.AF.Properties;
using OSIsoft.AF.Search;
using OSIsoft.AF.Service;
using OSIsoft.AF.Support;
using OSIsoft.AF.Time;

namespace OSIsoft.AF.Notification
{
	/// <summary>
	/// Represents a collection of AF Element Notification Rule Templates that
	/// are attached to an AF Element Template.
	/// </summary>
	public sealed class AFNotificationRuleTemplates
		: AFNamedCollection<AFNotificationRuleTemplate>, IAFTargetedCollection, IAFList
	{
		private DateTime _lastRemoteUpdateTime;

		internal AFNotificationRuleTemplates(AFCollectionType collectionType, AFDatabase parent)
			: base(AFIdentity.NotificationRuleTemplates, collectionType, parent)
		{ }

		internal AFNotificationRuleTemplates(AFCollectionType collectionType, AFElementTemplate parent)
			: base(AFIdentity.NotificationRuleTemplates, collectionType, parent)
		{ }

		/// <summary>
		/// Gets the associated AF Database. 
		/// </summary>
		public AFDatabase Database { [DebuggerStepThrough]get { return MyDatabase; } }

		/// <summary>
		/// Adds and returns a newly-created AF Element Notification Rule
		/// Template to this collection.
		/// </summary>
		/// <param name="name">
		/// The name of the AF Element Notification Rule Template to create and
		/// add to this collection.
		/// </param>
		/// <param name="createEnabled">
		/// Indicates whether the new AF Element Notification Rule Template
		/// should be enabled when it is created. The default is false.
		/// </param>
		/// <returns>
		/// The newly-created AF Element Notification Rule Template added to
		/// this collection.
		/// </returns>
		public AFNotificationRuleTemplate Add(string name, bool createEnabled = false)
		{
			name = ExpandAndValidateName(name, nameof(name), true);
			// Suppressed item events are raised in the finally block even when creating or adding
			// fails.
			bool eventItemsSupressed = InitEventItems();
			try
			{
				AFCollectionMode mode = AutoCheckOut(true, false);
				AFNotificationRuleTemplate template = AFNotificationRuleTemplate.Create(
					this, NewGuid(), name, createEnabled, false);
				AddItem(template, mode, null);
				return template;
			}
			finally
			{
				RaiseEventItems(eventItemsSupressed);
			}
		}

		/// <summary>
		/// Updates AF Element Notification Rule Template objects in this
		/// collection from the Asset Database and updates their properties.
		/// For example, you should call the Refresh method to retrieve the
		/// latest values from the server.
		/// </summary>
		public void Refresh()
		{
			BaseRefresh();
		}

		//
		// Loading and refreshing notification rule templates collection
		//
		internal override DateTime LastRemoteUpdateTime
		{
			get { return _lastRemoteUpdateTime; }
			set { _lastRemoteUpdateTime = value; }
		}

		internal override void InsertItem(IAFCollectionPage<AFNotificationRuleTemplate> list, int index,
			AFNotificationRuleTemplate item, int mode, AFReferenceType refType = null)
		{
			// Outside a load, a template added to an element template's collection is tied to that
			// template, and one already tied to a different template is rejected. During a load,
			// or when the parent is the database, the item is inserted as is.
			if (!((AFCollectionMode)mode).IsFlagSet(AFCollectionMode.InLoad) && item != null)
			{
				AFElementTemplate template = ParentObject as AFElementTemplate;
				if (template != null)
				{
					if (item.Target == null)
					{
						// An untargeted item is checked out and given this template as target, and
						// this call returns without inserting it into the list itself.
						item.AutoCheckOut(null, false, true, true, true);
						item.SetTarget(template, null, true, false);
						return;
					}
					else if (!template.Equals(item.Target))
					{
						// The same template as target falls through to a normal insert; any other
						// target throws.
						throw new InvalidOperationException(AFSupport.FormatString(Resources.ERR_TARGET_ALREADY_SET,
							item.FriendlyName(template, true), template.FriendlyName(true, false)));
					}
				}
			}
			base.InsertItem(list, index, item, mode, refType);
		}

		internal override AFNotificationRuleTemplate CreateLoadItem(IdcObjectData data, IdcObjectHeader header)
		{
			return CreateLoadItem(PISystem, Database, this, data, header, CollectionType, AFVersion.GetQueryDate(this));
		}

		internal static AFNotificationRuleTemplate CreateLoadItem(PISystem system, AFDatabase database, AFCollection parentCollection,
			IdcObjectData data, IdcObjectHeader header, AFCollectionType collType, AFTime queryDate)
		{
			// In a reference collection, a header that is not a full template header is resolved
			// by its unique ID rather than built from the data.
			if (!(header is dcNotificationRuleTemplateHeader) && collType.IsFlagSet(AFCollectionType.RefCollection))
			{
				return AFNotificationRuleTemplate.FindNotificationRuleTemplate(system, header.UniqueID, queryDate);
			}
			
			// An object already known to the manager for this ID is reused and only updated when
			// the header is newer; a new object is created only when none is found.
			AFNotificationRuleTemplate item = system.Manager.NotificationRuleTemplates.FindObject(queryDate, header.UniqueID, true);
			if (item != null)
			{
				item.UpdateHeaderIfNewer(data, header);
			}
			else
			{
				item = AFNotificationRuleTemplate.Create(system, database, parentCollection, data, header, queryDate);
			}
			return item;
		}

		internal override IList<AFNotificationRuleTemplate> FindItemsInCollection(
			IList<AFNotificationRuleTemplate> items, ref AFPathToken pathToken, AFPathFilter filter, bool returnFoundItems,
			AFObject relativeFrom)
		{
			if (items == null)
			{
				return null;
			}
			switch (filter.Type)
			{
				case AFPathFilterType.Category:
					// An empty category expression matches only templates that have no categories.
					if (string.IsNullOrEmpty(filter.Expression))
					{
						return filter.AddFoundItems(items, ref pathToken, returnFoundItems, i => string.IsNullOrEmpty(i.CategoriesString));
					}
					AFCategory category = Database?.ElementCategories[filter.Expression];
					if (category != null)
					{
						string catName = AFCategory.GetCategoryMatchName(category.Name);
						return filter.AddFoundItems(items, ref pathToken, returnFoundItems, i => AFCategory.IsMatch(catName, i.CategoriesString, false));
					}
					// No database or an unknown category yields an empty list, not the base
					// search.
					return new List<AFNotificationRuleTemplate>();

				case AFPathFilterType.Description:
					return filter.AddFoundItems(items, ref pathToken, returnFoundItems, i => AFSupport.StringCompare(i.Description, filter.Expression, true));

				default:
					return base.FindItemsInCollection(items, ref pathToken, filter, returnFoundItems, relativeFrom);
			}
		}

		internal override IAFCollectionPage<AFNotificationRuleTemplate> LoadObjects(int page, bool fullReload)
		{
			AFElementTemplate parentObj = ParentObject as AFElementTemplate;
			bool useChildRefs;
			DateTime refreshTime;
			if (parentObj != null)
			{
				// An element template's collection is filled by the element template itself, so no
				// page is returned here.
				parentObj.LoadNotificationRuleTemplates();
				useChildRefs = true;
				refreshTime = DateTime.UtcNow;
				LastRemoteUpdateTime = refreshTime;
				return null;
			}
			// The time is taken before the search, so the recorded update time never falls after
			// the data was read.
			refreshTime = DateTime.UtcNow;
			useChildRefs = false;
			dcNotificationRuleTemplateHeader[] headers;
			using (AFNotificationRuleTemplateSearch search = new AFNotificationRuleTemplateSearch(
				Database, string.Empty, new AFSearchTokenBase[] { new AFSearchFilterToken(
					AFSearchFilter.Sandbox, bool.TrueString, AFSearchOperator.Equal) }))
			{
				// Only templates whose Sandbox flag equals true are fetched, in a single unpaged
				// request.
				headers = search.GetSearchHeaders<dcNotificationRuleTemplateHeader>(0, NotPagedPageSize);
			}
			LastRemoteUpdateTime = refreshTime;
			return Load(0, 0, fullReload, useChildRefs, false, headers);
		}

		//
		// Removing items 
		//
		/// <summary>
		/// Helper method for removing items from this collection. Ensures
		/// proper sequence of modify calls, and performs the actual removal.
		/// </summary>
		/// <param name="page">The page number of the item.</param>
		/// <param name="item">The item to be removed.</param>
		/// <param name="mode">
		/// Passed to RemoveItem to indicate to method whether the remove is
		/// part of client code or from a checkout operation.
		/// </param>
		/// <returns>True if the removal was successful, false otherwise.</returns>
		protected override bool RemoveItem(int page, AFNotificationRuleTemplate item, int mode)
		{
			// The result reflects only the removal from this collection.
			bool removedAnItem = base.RemoveItem(page, item, mode);
			AFElementTemplate target = item?.GetTarget(true);
			// Don't invoke remove on the element template when we are currently in a load.
			if (!((AFCollectionMode)mode).IsFlagSet(AFCollectionMode.InLoad) && target != null)
			{
				target.RemoveNotificationRuleTemplate(item, null, false);
			}
			return removedAnItem;
		}

		internal void RemoveOnlyInternal(AFNotificationRuleTemplate template)
		{
			// InLoad keeps RemoveItem from calling back into the element template, which is
			// already doing the removal.
			AFCollectionMode mode = AFCollectionMode.InLoad | AFCollectionMode.Loaded;
			mode = AFCollection.SetReferenceMode(mode);
			RemoveItem(-1, template, (int)mode);
		}

		IEnumerator IAFTargetedCollection.GetEnumerator(bool loadFirstPageFromServer, bool inLoad)
		{
			return GetEnumerator(loadFirstPageFromServer, inLoad);
		}

		void IAFTargetedCollection.RemoveOnlyInternal(IAFTargetedObject item)
		{
		}

		bool IAFList.Contains(string name)
		{
			return Contains(name);
		}
	}
}
