/*
 * Provides three AF named collections: attribute templates owned by an element template or a
 * parent attribute template, base elements owned by a case, and element templates owned by a
 * database or another object. The Add methods validate the name, open event suspension, get a mode
 * from AutoCheckOut, build the new object and pass it to AddItem, then raise the held events in a
 * finally block. Server results become objects through the CreateLoadItem factories, which
 * GetItemTyped, path lookups and loads all rely on. FindItemsInCollection turns path filters into
 * predicates for AFPathFilter.AddFoundItems. Insert, remove and clear overrides keep a
 * notification template's contents or the owning case in step with each change.
 */
using System;
using System.Collections.Generic;
using System.Collections;
using System.Linq;
using System.Diagnostics;
using System.ComponentModel;
using System.Diagnostics.CodeAnalysis;

using OSIsoft.AF;
using OSIsoft.AF.Asset;
using OSIsoft.AF.Time;
using OSIsoft.AF.UnitsOfMeasure;
using OSIsoft.AF.Support;
using OSIsoft.AF.EventFrame;
using OSIsoft.AF.Analysis;

namespace OSIsoft.AF.Asset
{
	#region AFAttributeTemplates

	/// <summary>
	/// Represents a collection of attribute templates.
	/// </summary>
	#endregion
	public sealed class AFAttributeTemplates : AFNamedCollection<AF.Asset.AFAttributeTemplate>, IAFNamedCollection<IAFAttribute>
	{
		/// <summary>
		/// Owning element template, fixed at construction; it can be null, and then Database
		/// returns null and the ID fallback in FindItemInCollection is skipped.
		/// </summary>
		private AF.Asset.AFElementTemplate _elementTemplate = null;

		#region Construction
		internal AFAttributeTemplates(AFCollectionType collectionType, AF.Asset.AFElementTemplate elementTemplate)
			: base(AFIdentity.AttributeTemplates, collectionType, elementTemplate)
		{
			_elementTemplate = elementTemplate;
		}

		/// <summary>
		/// Sub-attribute collection: it copies the parent's ElementTemplate so nested collections
		/// report the same owner as the top level; parent is dereferenced, so it must not be null.
		/// </summary>
		internal AFAttributeTemplates(AFCollectionType collectionType, AF.Asset.AFAttributeTemplate parent)
			: base(AFIdentity.AttributeTemplates, collectionType, parent)
		{
			_elementTemplate = parent.ElementTemplate;
		}
		#endregion

		#region Properties
		/// <summary>
		/// Gets the database that this attribute template belongs to if it exists.
		/// </summary>
		public AFDatabase Database
		{
			[DebuggerStepThrough]
			get 
			{
				if (_elementTemplate == null)
					return null;

				return _elementTemplate.Database; 
			}
		}

		/// <summary>
		/// Gets the parent attribute template if this attribute template 
		/// is a sub-attribute template.
		/// </summary>
		public AF.Asset.AFAttributeTemplate Parent
		{
			[DebuggerStepThrough]
			get { return ParentObject as AF.Asset.AFAttributeTemplate; }
		}

		/// <summary>
		/// Gets the element template that contains the attribute templates. 
		/// </summary>
		public AF.Asset.AFElementTemplate ElementTemplate
		{
			[DebuggerStepThrough]
			get { return _elementTemplate; }
		}
		#endregion

		#region Operations

		#region Add
		/// <summary>
		/// Adds a new attribute template with the specified name to the 
		/// collection.
		/// </summary>
		public AF.Asset.AFAttributeTemplate Add(string name)
		{
			return AddInternal(NewGuid(), name);
		}

		/// <summary>
		/// The name is expanded and validated before anything else, so a bad name throws before
		/// event suspension or checkout begins. InitEventItems reports whether this call started
		/// suspension, and that flag goes back to RaiseEventItems in finally, so held events are
		/// still released if AddItem throws.
		/// </summary>
		internal AF.Asset.AFAttributeTemplate AddInternal(Guid id, string name)
		{
			name = ExpandAndValidateName(name, "name", true);

			bool raise = InitEventItems();

			try
			{
				AFCollectionMode mode = AutoCheckOut(true, false);

				// The last argument is false here and true in CreateLoadItem, which then fills the
				// object from server data with UpdateData.
				AF.Asset.AFAttributeTemplate attrTemplate = new AF.Asset.AFAttributeTemplate(this, id, name, false);
				AddItem(attrTemplate, mode, null);
				return attrTemplate;
			}
			finally
			{
				RaiseEventItems(raise);
			}
		}
		#endregion

		#endregion
		
		#region IAFNamedCollection<IAFAttribute> members

		IAFAttribute IAFNamedCollection<IAFAttribute>.this[string name]
		{
			get { return this[name]; }
		}

		IAFAttribute IAFNamedCollection<IAFAttribute>.this[Guid id]
		{
			get	{ return this[id]; }
		}

		#region ICollection<IAFAttribute> members

		/// <summary>
		/// Adds an item to the collection.
		/// </summary>
		/// <param name="item">
		/// The object to add to the collection.
		/// </param>
		void ICollection<IAFAttribute>.Add(IAFAttribute item)
		{
			// The as cast passes a template to the typed Add; any other IAFAttribute becomes null.
			Add(item as AF.Asset.AFAttributeTemplate);
		}

		/// <summary>
		/// Determines whether the collection contains a specific value.
		/// </summary>
		/// <param name="item">The object to locate in the collection.</param>
		bool ICollection<IAFAttribute>.Contains(IAFAttribute item)
		{
			return this.Contains(item as AF.Asset.AFAttributeTemplate);
		}

		/// <summary>
		/// Copies the elements of the collection to an Array, starting at a particular Array
		/// index.
		/// </summary>
		/// <param name="array">
		/// The one-dimensional Array that is the destination of the elements copied from the 
		/// collection. The Array must have zero-based indexing.
		/// </param>
		/// <param name="arrayIndex">
		/// The zero-based index in array at which copying begins.
		/// </param>
		[SuppressMessage("Microsoft.Usage", "CA1801:ReviewUnusedParameters")]
		void ICollection<IAFAttribute>.CopyTo(IAFAttribute[] array, int arrayIndex)
		{
			if (array == null)
				throw new ArgumentNullException("array");

			if (arrayIndex < 0)
				throw new ArgumentOutOfRangeException("arrayIndex");

			// Items are written in collection order from arrayIndex onward; for example,
			// arrayIndex 2 and Count 3 fill slots 2, 3 and 4.
			int index = arrayIndex;
			for(int i = 0; i < this.Count; i++)
				array[index++] = this[i];
		}

		bool ICollection<IAFAttribute>.IsReadOnly
		{
			get { return IsReadOnly; }
		}

		/// <summary>
		/// Removes the first occurrence of a specific object from the collection.
		/// </summary>
		/// <param name="item">The object to remove from the collection.</param>
		bool ICollection<IAFAttribute>.Remove(IAFAttribute item)
		{
			return this.Remove(item as AF.Asset.AFAttributeTemplate);
		}
		#endregion

		#region IEnumerable<IAFAttribute> members

		IEnumerator<IAFAttribute> IEnumerable<IAFAttribute>.GetEnumerator()
		{
			// Yields each template lazily as IAFAttribute through the typed enumerator of this
			// collection.
			foreach (AF.Asset.AFAttributeTemplate a in this)
				yield return a;
		}
		#endregion

		#region IList<IAFAttribute> members

		int IList<IAFAttribute>.IndexOf(IAFAttribute item)
		{
			return this.IndexOf(item as AF.Asset.AFAttributeTemplate);
		}

		void IList<IAFAttribute>.Insert(int index, IAFAttribute item)
		{
			this.Insert(index, item as AF.Asset.AFAttributeTemplate);
		}

		IAFAttribute IList<IAFAttribute>.this[int index]
		{
			get { return this[index]; }
			// The setter casts to AFAttributeTemplate, so a value of another IAFAttribute type is
			// stored as null.
			set	{ this[index] = value as AF.Asset.AFAttributeTemplate; }
		}
		#endregion
		#endregion

		#region Internal Members
		internal static AF.Asset.AFAttributeTemplate CreateLoadItem(AFCollection parentCollection,
																   AF.Service.IdcObjectData data,
																   AF.Service.IdcObjectHeader header,
																   AFCollectionType collType) 
		{
			// The object takes its ID and name from the header and is flagged as loaded;
			// UpdateData then copies the remaining state from data.
			AF.Asset.AFAttributeTemplate attrTemplate = new AF.Asset.AFAttributeTemplate(parentCollection, header.UniqueID, header.Name, true);
			attrTemplate.UpdateData(data, header, false, true);
			return attrTemplate;
		}

		internal override AF.Asset.AFAttributeTemplate CreateLoadItem(AF.Service.IdcObjectData data, AF.Service.IdcObjectHeader header)
		{
			return CreateLoadItem(this, data, header, CollectionType);
		}
			
		internal override AF.Asset.AFAttributeTemplate FindItemInCollection(ref AFPathToken pathToken, AFObject relativeFrom, bool handlePathInName)
		{
			// When the base lookup misses but the token carries a non-empty ID and an owning
			// element template exists, the search is retried by ID through
			// AFAttributeTemplate.FindAttributeTemplate on that element template instead of only
			// this collection.
			AF.Asset.AFAttributeTemplate attrTemplate = base.FindItemInCollection(ref pathToken, relativeFrom, handlePathInName);

			if (attrTemplate == null && Guid.Empty.Equals(pathToken.ID) == false && this.ElementTemplate != null)
			{
				attrTemplate = AF.Asset.AFAttributeTemplate.FindAttributeTemplate(this.ElementTemplate, pathToken.ID);
			}

			return attrTemplate;
		}

		internal override IList<AF.Asset.AFAttributeTemplate> FindItemsInCollection(IList<AF.Asset.AFAttributeTemplate> items, 
                                                                      ref AFPathToken pathToken, 
                                                                      AFPathFilter filter, 
                                                                      bool returnFoundItems, 
                                                                      AFObject relativeFrom)
		{
			if (items == null)
				return null;

			// Each filter case builds a predicate for AddFoundItems; when a filter value cannot be
			// resolved, an empty list is returned instead of deferring to the base class.
			switch (filter.Type)
			{
				case AFPathFilterType.Description:
					return filter.AddFoundItems(items, ref pathToken, returnFoundItems, 
						(i) => AFSupport.StringCompare((i as AFAttributeTemplate).Description, filter.Expression, true) );
				case AFPathFilterType.Category:
					// An empty Category expression matches templates with no categories. Otherwise
					// the category is resolved in the database's AttributeCategories, and a
					// missing database or unknown category yields no matches. The match name is
					// computed once, outside the per-item lambda.
					if (String.IsNullOrEmpty(filter.Expression))
						return filter.AddFoundItems(items, ref pathToken, returnFoundItems, 
							(i) => String.IsNullOrEmpty((i as AFAttributeTemplate).CategoriesString) );
					else
					{
						AFCategory cat = this.Database?.AttributeCategories[filter.Expression];

						if (cat != null)
						{
							string catName = AFCategory.GetCategoryMatchName(cat.Name);

							return filter.AddFoundItems(items, ref pathToken, returnFoundItems, 
								(i) => AFCategory.IsMatch(catName, (i as AFAttributeTemplate).CategoriesString, false) );
						}
						else return new List<AFAttributeTemplate>();
					}
				case AFPathFilterType.Trait:
					// An empty Trait expression matches templates without a trait. The parser can
					// return either one trait, compared with Equals, or a set of traits, where a
					// template matches only with a non-null trait in the set; a parse failure
					// returns an empty list.
					if (String.IsNullOrEmpty(filter.Expression))
						return filter.AddFoundItems(items, ref pathToken, returnFoundItems, 
							(i) => (i as AFAttributeTemplate).Trait == null );
					else
					{
						AFAttributeTrait attrTrait;
						ICollection<AFAttributeTrait> attrTraits;

						if (AFAttributeTrait.FindTraitFromPathExpression(filter.Expression, out attrTrait, out attrTraits))
						{
							if (attrTrait != null)
							{
								return filter.AddFoundItems(items, ref pathToken, returnFoundItems, 
									(i) => attrTrait.Equals((i as AFAttributeTemplate).Trait) );
							}
							else
							{
								return filter.AddFoundItems(items, ref pathToken, returnFoundItems, 
									(i) => (i as AFAttributeTemplate).Trait != null && attrTraits.Contains((i as AFAttributeTemplate).Trait) );
							}
						}
						return new List<AFAttributeTemplate>();
					}
				case AFPathFilterType.Type:
					// Type.GetType is called with throwOnError false and ignoreCase true, so an
					// unknown name gives null and an empty result; matching uses Equals, so only
					// the exact type matches, not derived types.
					Type t = global::System.Type.GetType(filter.Expression, false, true);
					if (t != null)
						return filter.AddFoundItems(items, ref pathToken, returnFoundItems, 
							(i) => t.Equals((i as AFAttributeTemplate).Type) );
					else
						return new List<AFAttributeTemplate>();
				case AFPathFilterType.UOM:
				{
					// An empty UOM expression matches templates with no default UOM. Otherwise the
					// UOM is looked up in the PISystem's UOM database, and the null-conditional
					// chain makes a missing system, database or UOM yield an empty list.
					if (string.IsNullOrEmpty(filter.Expression))
					{
						return filter.AddFoundItems(items, ref pathToken, returnFoundItems, 
							(i) => (i as AFAttributeTemplate).DefaultUOM == null);
					}
					else
					{
						UOM uom = this.PISystem?.UOMDatabase?.UOMs[filter.Expression];

						if (uom != null)
						{
							return filter.AddFoundItems(items, ref pathToken, returnFoundItems, 
							(i) => uom.Equals((i as AFAttributeTemplate).DefaultUOM));
						}
					}
					return new List<AFAttributeTemplate>();
				}
				default:
					return base.FindItemsInCollection(items, ref pathToken, filter, returnFoundItems, relativeFrom);
			}
		}

		internal override AF.Asset.AFAttributeTemplate GetItemTyped(string name,
																	bool returnDeletedItems,
																	bool handlePathInName,
																	bool inLoad)
		{
			AF.Asset.AFAttributeTemplate attrTemplate = base.GetItemTyped(name, returnDeletedItems, handlePathInName, inLoad);

			// The path fallback runs only when the direct lookup failed, path handling was
			// requested and the name is non-empty. A name that starts with "." or contains any
			// path separator is resolved with AFObject.FindObject, relative to the parent
			// attribute template for a sub-collection, or else relative to the element template; a
			// non-template result becomes null.
			if (attrTemplate == null && handlePathInName && string.IsNullOrEmpty(name) == false)
			{
				// if the name starts with special characters indicating explicit path or contains a path separator,
				// we take it as a full path to object if parent is element then callchild find object...)
				if (name.StartsWith(".", StringComparison.OrdinalIgnoreCase) || name.IndexOfAny(AF.Support.AFConstants.ANY_PATH_SEPARATOR) >= 0)
				{
					if (this.Parent != null)
					{					
						attrTemplate = AFObject.FindObject(name, this.Parent) as AF.Asset.AFAttributeTemplate;
					}
					else
					{
						attrTemplate = AFObject.FindObject(name, this.ElementTemplate) as AF.Asset.AFAttributeTemplate;
					}
				}
			}
			return attrTemplate;
		}

		internal override void InsertItem(IAFCollectionPage<AFAttributeTemplate> list, int index, AFAttributeTemplate item, int mode, AFReferenceType refType = null)
		{
			// Null or deleted items are ignored silently.
			if (item == null || item.IsDeleted)
				return;

			// For user defined collection and ref collections, we do not perform any checks, but just let them be inserted.
			if (!AFCollection.IsInLoadMode(mode) && !this.IsRefCollection && !this.IsUserDefined)
			{
				// Outside load mode, an owned collection refuses an item whose parent collection
				// is a different AFAttributeTemplates instance.
				AFAttributeTemplates itemParentCollection = item.ParentCollection<AFAttributeTemplates>();

				if (itemParentCollection != null && itemParentCollection != this)
					throw new InvalidOperationException(AFSupport.FormatString(OSIsoft.AF.Properties.Resources.ERR_ITEM_OWNED_BY_ANOTHER, item.Identity, item.Name, itemParentCollection.ParentObject.Identity, itemParentCollection.ParentObject.FriendlyName(true, false)));

				// If the parent attribute is hidden or exlcuded, the sub attributes must be hidden or excluded also
				if (this.Parent != null)
				{
					// Hidden and excluded flags are only set from the parent, never cleared, so a
					// sub-attribute template stays hidden or excluded while its parent is.
					if (this.Parent.IsHidden)
						item.IsHidden = true;

					if (this.Parent.IsExcluded)
						item.IsExcluded = true;
				}
			}

			base.InsertItem(list, index, item, mode, refType);
		}

		/// <summary>
		/// A null item returns false before any work. For a notification template, the content with
		/// the same ID as the attribute is removed first, under event suspension. For other element
		/// templates the as cast gives null and the ?. call does nothing.
		/// </summary>
		protected override bool RemoveItem(int page, AF.Asset.AFAttributeTemplate item, int mode)
		{
			if (item == null)
				return false;

			bool raise = InitEventItems();

			try
			{
				// Remove its corresponding content from notification element template
				AF.Notification.AFNotificationTemplate notificationTemplate = this.ElementTemplate as AF.Notification.AFNotificationTemplate;
				notificationTemplate?.Contents.RemoveItemInternal(notificationTemplate.GetContent(item.ID), (AFCollectionMode) mode);
			}
			finally
			{
				RaiseEventItems(raise);
			}

			// The base removal runs after the finally block, outside the event suspension used for
			// the content removal.
			return base.RemoveItem(page, item, mode);
		}

		protected override void ClearItems(int page, bool inUnload, bool keepNewItems)
		{
			// Unloads, user-defined collections and element templates that are not notification
			// templates take the plain base clear.
			if (inUnload || IsUserDefined || !(ElementTemplate is AF.Notification.AFNotificationTemplate))
			{
				base.ClearItems(page, inUnload, keepNewItems);
				return;
			}

			// Notification contact template will sync attribute name with notification content.
			// Therefore when removing a content, the corresponding attribute must be removed, and vice versa.
			// In this case, we need to remove each attribute normally.
			if (ElementTemplate is AF.Notification.AFNotificationTemplate)
			{
				// The items are copied into a list first so that each RemoveItem call, which also
				// removes the matching notification content, changes the collection without
				// disturbing this loop.
				List<AF.Asset.AFAttributeTemplate> attrs = new List<AF.Asset.AFAttributeTemplate>(this);

				if (attrs.Count > 0)
				{
					//
					// Turn on event suspension
					//
					bool raise = (!inUnload && InitEventItems());

					try
					{
						// When there is a parent object, per-item removal events are replaced by a
						// single SubObjectRefresh event queued on the parent after all removals.
						bool raiseEvent = (ParentObject != null);

						AFCollectionMode mode = AFCollection.AddRaiseEventsAndInLoad(AFCollectionMode.Full, (raiseEvent == false), inUnload);
						foreach (AF.Asset.AFAttributeTemplate attr in attrs)
							this.RemoveItem(page, attr, (int)mode);

						if (raiseEvent)
							ParentObject.AddSubObjectChangedEvent(AFChangeAction.SubObjectRefresh, ItemIdentity, Guid.Empty, ParentObject.ID, (inUnload == false));
					}
					finally
					{
						RaiseEventItems(raise);
					}
				}
			}
		}
		#endregion
	}

	#region AFBaseElements

	/// <summary>
	/// Represnets a collection of base elements.
	/// </summary>
	#endregion
	public sealed class AFBaseElements : AFNamedCollection<AF.Asset.AFBaseElement>
	{
		#region Construction
		/// <summary>
		/// The only constructor takes an AFCase, so the insert, remove and clear logic below treats
		/// the owning case as the normal parent.
		/// </summary>
		internal AFBaseElements(AFCollectionType collectionType, AFCase parent)
			: base(AFIdentity.BaseElements, collectionType, parent)
		{
		}
		#endregion

		#region Properties
		/// <summary>
		/// Gets the database that this base element belongs to.
		/// </summary>
		public AFDatabase Database
		{
			[DebuggerStepThrough]
			get { return this.MyDatabase; }
		}

		/// <summary>
		/// Gets the parent object that contains the referenced element.
		/// </summary>
		public AFObject Parent
		{
			[DebuggerStepThrough]
			get { return this.ParentObject; }
		}
		#endregion

		#region Internal Members
		internal static AF.Asset.AFBaseElement CreateLoadItem(PISystem system, AF.AFDatabase database, AFCollection parentCollection, 
		                                                      AF.Service.IdcObjectData data, AF.Service.IdcObjectHeader header, AFCollectionType collType, AFTime queryDate)
		{
			// A header that is not a dcElementReference produces null. Otherwise ElementType
			// chooses the factory, and Element, Model and any unlisted type are built as elements.
			AF.Service.dcElementReference elementRefHeader = header as AF.Service.dcElementReference;
			if (elementRefHeader == null) return null;

			switch (elementRefHeader.ElementType)
			{
				case AF.Service.dcBaseElementType.EventFrame:
					return OSIsoft.AF.EventFrame.AFEventFrames.CreateLoadItem(
						system, database, parentCollection, data, header, collType, queryDate);
				case AF.Service.dcBaseElementType.Transfer:
					return OSIsoft.AF.EventFrame.AFTransfer.CreateLoadItem(
						system, database, parentCollection, data, header, collType, queryDate);
				case AF.Service.dcBaseElementType.Case:
					return OSIsoft.AF.Analysis.AFCase.CreateLoadItem(
						system, database, parentCollection, data, header, collType, queryDate);
				case AF.Service.dcBaseElementType.Notification:
					return OSIsoft.AF.Notification.AFNotification.CreateLoadItem(
						system, database, parentCollection, data, header, collType, queryDate);
				case AF.Service.dcBaseElementType.Element:
				case AF.Service.dcBaseElementType.Model:
				default:
					return OSIsoft.AF.Asset.AFElements.CreateLoadItem(
						system, database, parentCollection, data, header, collType, queryDate);
			}
		}

		internal override AF.Asset.AFBaseElement CreateLoadItem(AF.Service.IdcObjectData data, AF.Service.IdcObjectHeader header)
		{
			// Passes this collection's system, database, collection type and QueryDate to the
			// static factory.
			return CreateLoadItem(this.PISystem, this.Database, this, data, header, this.CollectionType, this.QueryDate);
		}

		internal override AF.Asset.AFBaseElement GetItemTyped(string name, bool returnDeletedItems, bool handlePathInName, bool inLoad)
		{
			AF.Asset.AFBaseElement obj = base.GetItemTyped(name, returnDeletedItems, handlePathInName, inLoad);
			
			// Same fallback as for attribute templates, except only a leading "." or a backslash
			// marks a path, and resolution is always relative to the parent object.
			if (obj == null && handlePathInName && string.IsNullOrEmpty(name) == false)
			{
                // if the name starts with special characters indicating explicit path or contains a path separator,
				// we take it as a full path to object if parent is element then callchild find object...)
				if (name.StartsWith(".", StringComparison.OrdinalIgnoreCase) || name.IndexOf('\\') >= 0)
                {
					obj = AFObject.FindObject(name, this.Parent) as AF.Asset.AFBaseElement;
                }
			}
			return obj;
		}

		internal override void InsertItem(IAFCollectionPage<AFBaseElement> list, int index, AFBaseElement item, int mode, AF.Asset.AFReferenceType refType)
		{
			if (item == null || item.IsDeleted)
				return;

			AF.Analysis.AFCase parent = this.ParentObject as AFCase;
			
			// Outside load mode, while the case is collecting elements, FlagDependents is added to
			// the mode passed down to the base insert and checks.
			if(AFCollection.IsInLoadMode(mode) == false && parent != null)
			{
                if (parent.IsCollectElementsInProgress)
					mode |= (int)AFCollectionMode.FlagDependents;
				
				if (AFCollection.IsInLoadMode(mode) == false)
				{
					// Check if subelement is a legal type before added
					if (item.Identity == AFIdentity.Transfer)
					{
						AFTransfer transfer = item as AFTransfer;
						
						if (transfer.DefaultInputPort == null)
							throw new InvalidOperationException(AFSupport.FormatString(OSIsoft.AF.Properties.Resources.ERR_DEFAULT_INPUT_PORT_NOTDEFINED, transfer.FriendlyName(true, false)));
						
						if (transfer.DefaultOutputPort == null)
							throw new InvalidOperationException(AFSupport.FormatString(OSIsoft.AF.Properties.Resources.ERR_DEFAULT_OUTPUT_PORT_NOTDEFINED, transfer.FriendlyName(true, false)));

						if(parent.IsCollectTransfersInProgress)
							mode |= (int)AFCollectionMode.FlagDependents;
					}
					else if ((item is AFElement) == false)
					{
						throw new ArgumentException(AFSupport.FormatString(OSIsoft.AF.Properties.Resources.ERR_TYPE_ISNOT_SUPPORTED, item.FriendlyName(true, false)));
					}
				}
			}

			bool raiseEvent = InitEventItems();

			try
			{	
				// The case loads its elements before the base insert, and afterwards
				// AddBaseElement tells it about the new item and whether this is a load.
				if (parent != null)
					parent.LoadElements(false, true);

				base.InsertItem(list, index, item, mode, refType);

				if (item != null && parent != null)
					parent.AddBaseElement(item, AFCollection.IsInLoadMode(mode));
			}
			finally
			{
				RaiseEventItems(raiseEvent);
			}
		}

		protected override bool RemoveItem(int page, AF.Asset.AFBaseElement item, int mode)
		{
			AF.Analysis.AFCase parent = this.ParentObject as AFCase;
			
			// FlagDependents is added under the same rule as InsertItem; event suspension is used
			// only outside load mode.
			if (AFCollection.IsInLoadMode(mode) == false && parent != null)
			{
                if (parent.IsCollectElementsInProgress)
					mode |= (int)AFCollectionMode.FlagDependents;
			}
			
			//
			// Turn on event suspension
			//
			bool raise = (AFCollection.IsInLoadMode(mode) == false && InitEventItems());
			
			try
			{
				bool result = base.RemoveItem(page, item, mode);

				// The case is told through RemoveBaseElement only when the base removal reports
				// success.
				if (result && item != null && parent != null)
					parent.RemoveBaseElement(item, AFCollection.IsInLoadMode(mode));
				
				return result;
			}
			finally
			{
				RaiseEventItems(raise);
			}
		}

		protected override void ClearItems(int page, bool inUnload, bool keepNewItems)
		{
			AF.Analysis.AFCase parent = this.ParentObject as AFCase;
			
			// Unloads, user-defined collections and collections without an owning case use the
			// plain base clear; an empty collection does nothing.
			if (inUnload || IsUserDefined || parent == null)
			{
				base.ClearItems(page, inUnload, keepNewItems);
				return;
			}
			
			if (parent != null && Count > 0)
			{
				bool raise = (inUnload == false && InitEventItems());
				
				try
				{
					// Items are copied into an array and removed one at a time in Full mode, so
					// each removal goes through RemoveItem and updates the case; one
					// SubObjectRefresh event for the case follows.
					AF.Asset.AFBaseElement[] items = new AFBaseElement[this.Count];
					this.CopyTo(items, 0);
					foreach(AF.Asset.AFBaseElement item in items)
						RemoveItem(page, item, (int) AFCollectionMode.Full);

					ParentObject.AddSubObjectChangedEvent(AFChangeAction.SubObjectRefresh, ItemIdentity, Guid.Empty, parent.ID, false);
				}
				finally
				{
					RaiseEventItems(raise);
				}
			}
		}

		internal void RemoveAll(bool inUnload)
		{
			// Forwards to ClearItems with page -1 and keepNewItems false, so inUnload alone
			// decides whether the base clear is used.
			this.ClearItems(-1, inUnload, false );
		}

		#endregion
	}

	#region AFElementTemplates

	/// <summary>
	/// A collection of all element templates in the database
	/// </summary>
	#endregion
	public sealed class AFElementTemplates : AFNamedCollection<AF.Asset.AFElementTemplate>
	{
		/// <summary>
		/// Starts at DateTime.MinValue, is sent with each GetElementTemplateList request and is
		/// replaced by the server's collection last-modified time after each load.
		/// </summary>
		DateTime _lastRemoteUpdateTime = DateTime.MinValue;

		#region Construction
		internal AFElementTemplates(AFCollectionType collectionType, AFDatabase database)
			: base(AFIdentity.ElementTemplates, collectionType, database)
		{
		}

		internal AFElementTemplates(AFCollectionType collectionType, AFObject parent)
			: base(AFIdentity.ElementTemplates, collectionType, parent)
		{
		}
		#endregion

		#region Properties
		/// <summary>
		/// Gets the database which contains this collection.
		/// </summary>
		public AF.AFDatabase Database
		{
			[DebuggerStepThrough]
			get { return this.MyDatabase; }
		}
		#endregion

		#region Operations

		#region Add
		/// <summary>
		/// Add a new item with the specified name to the collection.
		/// </summary>
		public AF.Asset.AFElementTemplate Add(string name)
		{
			return AddInternal(NewGuid(), name);
		}

		internal AF.Asset.AFElementTemplate AddInternal(Guid id, string name)
		{
			// Reference collections reject additions before the name is validated, and the error
			// message uses the collection's item identity and the raw name.
			if (this.IsRefCollection == true)
				throw new InvalidOperationException(AFSupport.FormatString(OSIsoft.AF.Properties.Resources.ERR_ADDING_NAMEDOBJECT_TO_REFCOLLECTION, AFCollection.GetItemIdentity(this.Identity), name));

			name = ExpandAndValidateName(name, "name", true);

			bool raiseEvent = InitEventItems();

			try
			{
				AFCollectionMode mode = AutoCheckOut(true, false);
				AF.Asset.AFElementTemplate eleTemplate = AFElementTemplate.Create(AFIdentity.ElementTemplate, this, id, name, false);
				AddItem(eleTemplate, mode, null);
				return eleTemplate;
			}
			finally
			{
				RaiseEventItems(raiseEvent);
			}
		}
		#endregion
		#region Refresh

		/// <summary>
		/// Synchronizes the current in-memory collection with the collection on
		/// the AF Server. The method refreshes all the items in the collection by 
		/// comparing the last-modified date (registered locally) with the 
		/// last-modified date on the AF Server. Only the items whose local last-modified 
		/// date is older than the date on the server are re-loaded. The other items 
		/// are unmodified. Items that are on the server but not yet in the cached 
		/// collection are added to it. Items that are cached but not present on the
		/// server (i.e. they are deleted) are eliminated from the collection.
		/// </summary>
		public void Refresh()
		{
			BaseRefresh();
		}
		#endregion

		#endregion
	
		#region Internal Members
		internal override DateTime LastRemoteUpdateTime
		{
			get { return _lastRemoteUpdateTime; }
			set { _lastRemoteUpdateTime = value; }
		}

		internal override IAFCollectionPage<AF.Asset.AFElementTemplate> LoadObjects(int page, bool fullReload)
		{
			bool isNetPaging;
			DateTime collLastModifiedRemoteTime;
			AF.Service.dcElementTemplateHeader[] elementTemplateHeaders;
			// The proxy is disposed before Load runs. The request sorts by name ascending with
			// NotPagedPageSize, and the returned timestamp is stored before the headers are loaded
			// from index 0.
			using (AFSerialProxy server = this.GetProxy())
			{
                elementTemplateHeaders = server.GetElementTemplateList(
					AF.Service.dcElementTemplateCollections.ElementTemplate, this.ParentObject, this.LastRemoteUpdateTime,
					AFSortField.Name, AFSortOrder.Ascending, NotPagedPageSize, out isNetPaging, out collLastModifiedRemoteTime);
			}
			this.LastRemoteUpdateTime = collLastModifiedRemoteTime;

			return this.Load(0, 0, fullReload, isNetPaging, false, elementTemplateHeaders);
		}

		internal static AF.Asset.AFElementTemplate CreateLoadItem(PISystem system, AF.AFDatabase database, AFCollection parentCollection,
		                                                          AF.Service.IdcObjectData data, AF.Service.IdcObjectHeader header, AFCollectionType collType, AFTime queryDate)
		{
			// In a reference collection, a header that is not a full dcElementTemplateHeader is
			// resolved only by ID and query date through FindElementTemplate.
			if (!(header is AF.Service.dcElementTemplateHeader) && AFSDKExtension.IsFlagSet(collType, AFCollectionType.RefCollection)) 
				return AFElementTemplate.FindElementTemplate(system, header.UniqueID, queryDate);
		    // An object already cached in the system manager for this ID and query date is reused
		    // and refreshed only if the header is newer; otherwise a new template is created.
		    AF.Asset.AFElementTemplate template = system.Manager.ElementTemplates.FindObject(queryDate, header.UniqueID, true);
		    if (template != null)
		    {
		        template.UpdateHeaderIfNewer(data, header);
		    }
		    else
		    {
		        template = AF.Asset.AFElementTemplate.Create(system, database, parentCollection, data, header, queryDate);
		    }
		    return template;
		}

		internal override AF.Asset.AFElementTemplate CreateLoadItem(AF.Service.IdcObjectData data, AF.Service.IdcObjectHeader header)
		{
			// The query date comes from AFVersion.GetQueryDate for this collection, not from a
			// QueryDate property as in AFBaseElements.
			return CreateLoadItem(this.PISystem, this.Database, this, data, header, this.CollectionType, AFVersion.GetQueryDate(this));
		}
		
		internal override IList<AF.Asset.AFElementTemplate> FindItemsInCollection(IList<AF.Asset.AFElementTemplate> items, 
		                                                              ref AFPathToken pathToken, 
                                                                      AFPathFilter filter, bool returnFoundItems, AFObject relativeFrom)
		{
			if (items == null)
				return null;

			switch (filter.Type)
			{
				case AFPathFilterType.Description:
					return filter.AddFoundItems(items, ref pathToken, returnFoundItems, 
						(i) => AFSupport.StringCompare((i as AFElementTemplate).Description, filter.Expression, true) );
				// An empty Template expression matches templates without a base template.
				// Otherwise the name is resolved in the database, and a template matches when its
				// BaseTemplate IsTypeOf that template; a null BaseTemplate counts as no match.
				case AFPathFilterType.Template:
					if (String.IsNullOrEmpty(filter.Expression))
						return filter.AddFoundItems(items, ref pathToken, returnFoundItems, 
							(i) => ((i as AFElementTemplate).BaseTemplate == null));
					else
					{
						AFElementTemplate template = this.Database?.ElementTemplates[filter.Expression];
						if (template != null)
							return filter.AddFoundItems(items, ref pathToken, returnFoundItems, 
								(i) => (i as AFElementTemplate).BaseTemplate?.IsTypeOf(template) ?? false);
						else if (String.IsNullOrEmpty(filter.Expression))
							return filter.AddFoundItems(items, ref pathToken, returnFoundItems, 
								(i) => ((i as AFElementTemplate).BaseTemplate == null));
						else
							return new List<AFElementTemplate>();
					}
				case AFPathFilterType.Category:
					// Category filtering works as for attribute templates but resolves names in
					// the database's ElementCategories.
					if (String.IsNullOrEmpty(filter.Expression))
						return filter.AddFoundItems(items, ref pathToken, returnFoundItems, 
							(i) => String.IsNullOrEmpty((i as AFElementTemplate).CategoriesString));
					else
					{
                        AFCategory cat = Database?.ElementCategories[filter.Expression];

                        if (cat != null)
						{
							string catName = AFCategory.GetCategoryMatchName(cat.Name);

							return filter.AddFoundItems(items, ref pathToken, returnFoundItems, 
								(i) => AFCategory.IsMatch(catName, (i as AFElementTemplate).CategoriesString, false) );
						}
						else return new List<AFElementTemplate>();
					}

				case AFPathFilterType.Type:
					AFElementType t;
					
					// The expression is parsed into an AFElementType; text that does not parse
					// returns an empty list, and parsed values are compared with Equals against
					// each template's Type.
					if (AFSupport.EnumTryParse(filter.Expression, out t) == true)
						return filter.AddFoundItems(items, ref pathToken, returnFoundItems, 
							(i) => t.Equals((i as AFElementTemplate).Type) );
					else
						return new List<AFElementTemplate>();
				default:
					return base.FindItemsInCollection(items, ref pathToken, filter, returnFoundItems, relativeFrom);
			}
		}
		#endregion
	}
}
