using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.Diagnostics.CodeAnalysis;
using System.Security;
using OSIsoft.AF.Support;
using OSIsoft.AF.Search;
using OSIsoft.AF.Asset;
using OSIsoft.AF.Service;
using OSIsoft.AF.Diagnostics;
using OSIsoft.AF.EventFrame;

namespace OSIsoft.AF.Notification
{
	/// <summary>
	/// Represents a collection of AFNotificationRule objects.
	/// </summary>
	[SuppressMessage("Microsoft.Maintainability", "CA1506:AvoidExcessiveClassCoupling")]
	public sealed class AFNotificationRules : AFNamedCollection<AFNotificationRule>, Support.IAFTargetedCollection, IAFList
	{
		DateTime _lastRemoteUpdateTime;

		internal AFNotificationRules(AFCollectionType collectionType, AFElement parent)
			: base(AFIdentity.NotificationRules, collectionType, parent)
		{ }

		/// <summary>
		/// Gets the database containing this collection.
		/// </summary>
		/// <value>
		/// The database containing this collection.
		/// </value>
		public AFDatabase Database
		{
			[DebuggerStepThrough]
			get { return MyDatabase; }
		}

		/// <summary>
		/// Adds an AFNotificationRule object with the specified name to the collection.
		/// </summary>
		/// <param name="name">
		/// The name of the AFNotificationRule object that is being added.
		/// </param>
		/// <returns>
		/// An AFNotificationRule with the specified name will be added to the top
		/// of the collection.
		/// </returns>
		/// <exception cref="System.ArgumentNullException">
		/// name is a null reference (Nothing in Visual Basic) or an empty string.
		/// </exception>
		/// <exception cref="System.InvalidOperationException">
		/// This collection is read-only.
		/// </exception>
		public AFNotificationRule Add(string name)
		{
			return Add(name, (AFNotificationRuleTemplate)null);
		}

		/// <summary>
		/// Adds an AFNotificationRule object with the specified name to the collection.
		/// </summary>
		/// <param name="name">
		/// The name of the AFNotificationRule object that is being added.
		/// </param>
		/// <param name="template">
		/// The template for the AFNotificationRule object that is being added.
		/// </param>
		/// <returns>
		/// An AFNotificationRule with the specified name will be added to the top
		/// of the collection.
		/// </returns>
		/// <exception cref="System.ArgumentNullException">
		/// name is a null reference (Nothing in Visual Basic) or an empty string.
		/// </exception>
		/// <exception cref="System.InvalidOperationException">
		/// This collection is read-only.
		/// </exception>
		/// <exception cref="System.ArgumentException">
		/// A value that is not valid was passed to a method.
		/// The argument is not in the correct context.
		/// </exception>
		public AFNotificationRule Add(string name, AFNotificationRuleTemplate template)
		{
			// The name is validated, and the template checked against this database, before
			// anything is checked out or created, so a bad argument leaves the collection
			// unchanged.
			name = ExpandAndValidateName(name, nameof(name), true);
			AFObject.VerifyDatabaseParameter(nameof(template), Database, template, true);
			bool raiseEvents = InitEventItems();
			try
			{
				// The collection is checked out before the item is created; event raising set up
				// above is always flushed in the finally block, even when the add fails.
				AFCollectionMode mode = AutoCheckOut(true, false);
				AFNotificationRule item = AFNotificationRule.Create(
					this, NewGuid(), name, template, false);
				AddItem(item, mode, null);
				return item;
			}
			finally
			{
				RaiseEventItems(raiseEvents);
			}
		}

		/// <summary>
		/// Refreshes the collection.
		/// </summary>
		/// <exception cref="System.InvalidOperationException">
		/// The collection has unsaved changes, which would be lost due to the refresh.
		/// </exception>
		public void Refresh()
		{
			BaseRefresh();
		}

		internal override DateTime LastRemoteUpdateTime
		{
			get { return _lastRemoteUpdateTime; }
			set { _lastRemoteUpdateTime = value; }
		}

		internal override void InsertItem(IAFCollectionPage<AFNotificationRule> list, int index, AFNotificationRule item,
			int mode, AFReferenceType refType = null)
		{
			// Only items added outside a load are bound to this collection's element; during a
			// load the rule already carries its target from the server data.
			if (!((AFCollectionMode)mode).IsFlagSet(AFCollectionMode.InLoad) && item != null)
			{
				AFElement target = ParentObject as AFElement;
				if (target != null)
				{
					// A rule with no target is adopted by the parent element. A rule already bound
					// to a different element is rejected, so a rule never belongs to two elements.
					if (item.Target == null)
					{
						// Template dependency for new item
						item.AutoCheckOut(null, false, true, true, true);
						// Have to set directly on item because the item may not
						// be in this collection, and therefore this collection
						// would be locked for loading.
						item.SetTarget(target, null, false, false);
					}
					else if (!target.Equals(item.Target))
					{
						throw new InvalidOperationException(
							AFSupport.FormatString(Properties.Resources.ERR_TARGET_ALREADY_SET,
							item.FriendlyName(target, true), target.FriendlyName(true, false)));
					}
				}
			}
			// The base insert always runs, including during loads and for collections whose parent
			// is not an element.
			base.InsertItem(list, index, item, mode, refType);
		}

		internal override IAFCollectionPage<AFNotificationRule> LoadObjects(int page, bool fullReload)
		{
			bool raiseEvents;
			DateTime loadTime;
			// For an element, the element loads its own rules and fills this collection, so
			// nothing is returned here and the update time is simply stamped.
			if ((ParentObject as AFElement) != null)
			{
				((AFElement)ParentObject).LoadNotificationRules();
				raiseEvents = true;
				loadTime = DateTime.UtcNow;
				LastRemoteUpdateTime = loadTime;
				return null;
			}
			else
			{
				// The time is taken before the search so changes made on the server during the
				// search are not treated as older than the load.
				loadTime = DateTime.UtcNow;
				raiseEvents = false;
				dcNotificationRuleHeader[] searchHeaders;
				// Database-level rules are fetched through one unpaged search limited to sandbox
				// items, starting at index zero.
				using (AFNotificationRuleSearch search = new AFNotificationRuleSearch(Database, String.Empty,
					new AFSearchFilterToken[] { new AFSearchFilterToken(AFSearchFilter.Sandbox, Boolean.TrueString, AFSearchOperator.Equal) }))
				{
					searchHeaders = search.GetSearchHeaders<dcNotificationRuleHeader>(0, NotPagedPageSize);
				}

				LastRemoteUpdateTime = loadTime;
				return Load(0, 0, fullReload, raiseEvents, false, searchHeaders);
			}
		}
		internal override AFNotificationRule CreateLoadItem(IdcObjectData data, IdcObjectHeader header)
		{
			return AFNotificationRule.CreateLoadItem(
				PISystem, Database, this, data, header, CollectionType, AFVersion.GetQueryDate(this));
		}

		internal override IList<AFNotificationRule> FindItemsInCollection(IList<AFNotificationRule> items,
			ref AFPathToken pathToken, AFPathFilter filter, bool returnFoundItems, AFObject relativeFrom)
		{
			if (items == null)
				return null;
			switch (filter.Type)
			{
				case AFPathFilterType.Description:
					return filter.AddFoundItems(items, ref pathToken, returnFoundItems,
						i => AFSupport.StringCompare(i.Description, filter.Expression, true));
				case AFPathFilterType.Template:
					return filter.AddFoundItems(items, ref pathToken, returnFoundItems,
						i => AFSupport.StringCompare(i.Template?.Name, filter.Expression, true));
				case AFPathFilterType.Category:
					// An empty category expression matches rules that have no categories at all.
					if (String.IsNullOrEmpty(filter.Expression))
					{
						return filter.AddFoundItems(items, ref pathToken, returnFoundItems,
							i => String.IsNullOrEmpty(i.CategoriesString));
					}
					else
					{
						// Categories are resolved against the database's element categories; an
						// unknown name, or no database, yields an empty result rather than falling
						// back to the base search.
						AFCategory cat = Database?.ElementCategories[filter.Expression];
						if (cat != null)
						{
							string catName = AFCategory.GetCategoryMatchName(cat.Name);
							return filter.AddFoundItems(items, ref pathToken, returnFoundItems,
								i => AFCategory.IsMatch(catName, i.CategoriesString, false));
						}
						else
							return new List<AFNotificationRule>();
					}
				default:
					return base.FindItemsInCollection(items, ref pathToken, filter, returnFoundItems, relativeFrom);
			}
		}

		[SuppressMessage("Microsoft.Design", "CA1062:Validate arguments of public methods", MessageId = "0")]
		protected override bool RemoveItem(int page, AFNotificationRule item, int mode)
		{
			// Auto-created rules may only leave the collection as part of a load or unload; any
			// other removal throws, even for callers with delete rights.
			if (!((AFCollectionMode)mode).IsFlagSet(AFCollectionMode.InLoad) &&
				item != null && item.AutoCreated)
			{
				throw new SecurityException(
					AFSupport.FormatString(Properties.Resources.ERR_NO_DELETE_PERMISSION_AUTOCREATED,
					item.FriendlyName(true, false)));
			}
			bool result = base.RemoveItem(page, item, mode);
			// The target is read after the base removal so the element can drop its own reference.
			// That is skipped during a load so that loading never changes the element.
			AFElement target = item?.GetTarget(true);
			if (!((AFCollectionMode)mode).IsFlagSet(AFCollectionMode.InLoad) && target != null)
				target.RemoveNotificationRule(item, false);
			return result;
		}

		protected override void ClearItems(int page, bool inUnload, bool keepNewItems)
		{
			// Unloading and user-defined collections use the plain clear; otherwise only rules the
			// caller may delete are removed, and the others stay.
			if (inUnload || IsUserDefined)
				base.ClearItems(page, inUnload, keepNewItems);
			else
			{
				// No change events are raised while unloading.
				bool raiseEvents = !inUnload && InitEventItems();
				try
				{
					// Rules are collected first because removing them while enumerating this
					// collection would invalidate the enumerator.
					List<AFNotificationRule> RulesToDelete = new List<AFNotificationRule>();
					foreach (AFNotificationRule rule in this)
						if (rule.Security.CanDelete)
						{   // Can't modify this within the loop...
							RulesToDelete.Add(rule);
						}

					if (RulesToDelete.Count > 0)
					{
						bool parentSet = ParentObject != null;
						// Individual removal events are raised only when there is no parent; with
						// a parent, a single refresh change on the parent is recorded after the
						// loop instead.
						AFCollectionMode mode = AFCollection.AddRaiseEventsAndInLoad(
							AFCollectionMode.Full, !parentSet, inUnload);
						foreach (AFNotificationRule del in RulesToDelete)
							RemoveItem(page, del, (int)mode);
						if (parentSet)
						{
							// Auto check-out of the parent is used only for reference or
							// sub-collections, and only when auto check-out is not disabled.
							bool autoCheckout = !NoAutoCheckOut && (IsRefCollection || IsSubCollection);
							ParentObject.AddSubObjectChangedEvent(AFChangeAction.SubObjectRefresh,
								ItemIdentity, Guid.Empty, ParentObject.ID, autoCheckout);
						}
					}
				}
				finally
				{
					RaiseEventItems(raiseEvents);
				}
			}
		}

		internal void RemoveOnlyInternal(AFNotificationRule item)
		{ // Remove the item from the collection, but do nothing else
			// InLoad bypasses the auto-created guard and the target cleanup in RemoveItem, so the
			// rule is only taken out of this list.
			AFCollectionMode mode = AFCollectionMode.InLoad | AFCollectionMode.Loaded;
			mode = AFCollection.SetReferenceMode(mode);
			RemoveItem(-1, item, (int)mode);
		}

		#region IAFTargetedCollection Members

		System.Collections.IEnumerator Support.IAFTargetedCollection.GetEnumerator(
			bool loadFirstPageFromServer, bool inLoad)
		{
			return GetEnumerator(loadFirstPageFromServer, inLoad);
		}

		void Support.IAFTargetedCollection.RemoveOnlyInternal(Support.IAFTargetedObject item)
		{
			RemoveOnlyInternal(item as AFNotificationRule);
		}

		bool IAFList.Contains(string name)
		{
			return Contains(name);
		}

		#endregion

	}
}
