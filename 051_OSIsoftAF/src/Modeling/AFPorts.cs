using System;
using System.Collections.Generic;
using OSIsoft.AF.Asset;
using OSIsoft.AF.Data;
using OSIsoft.AF.Support;
using OSIsoft.AF.Properties;
using OSIsoft.AF.Diagnostics;
using OSIsoft.AF.Notification;
using afservice = OSIsoft.AF.Service;

namespace OSIsoft.AF.Modeling
{
	/// <summary>Represents a collection of <see cref="AFPort"/> objects.</summary>
	public sealed class AFPorts : AFNamedCollection<AFPort>
	{
		internal AFPorts(AFCollectionType collectionType, AFElementTemplate parent) :
			base(AFIdentity.Ports, collectionType, parent)
		{ }

		internal AFPorts(AFCollectionType collectionType, AFBaseElement parent) :
			base(AFIdentity.Ports, collectionType, parent)
		{ }

		/// <summary>
		/// Creates an instance port copied from a template port. The collection is loaded first so
		/// the insert uses the mode that Load reports back.
		/// </summary>
		internal AFPort Add(AFPort tmplPort, bool fromTemplate)
		{
			AFCollectionMode loadMode = AFCollectionMode.InLoad;
			Load(ref loadMode);

			AFPort item = new AFPort(this, tmplPort);
			InsertItem(null, -1, item, (int)loadMode);
			return item;
		}

		/// <summary>The AF database that is associated with this object.</summary>
		public AFDatabase Database
		{
			get
			{
				AFBaseElement element = Element;
				// A collection has exactly one kind of owner, so the database comes from the
				// element when present and otherwise from the element template.
				return (element != null) ? element.Database : ElementTemplate.Database;
			}
		}

		/// <summary>The <see cref="OSIsoft.AF.Asset.AFElementTemplate"/> owned by this object, or null
		/// if this object does not have an owning element template.</summary>
        public AFElementTemplate ElementTemplate	
        {
            get
            {
				return ParentObject as AFElementTemplate;
            }
		}

		/// <summary>The <see cref="OSIsoft.AF.Asset.AFBaseElement"/> owned by this object, or null
		/// if this object does not have an owning base element.</summary>
		public AFBaseElement Element
		{
			get
			{
				return ParentObject as AFBaseElement;
			}
		}

		/// <summary>Creates and adds a new item to the collection.</summary>
		/// <param name="name">The name of the item to add to the collection.</param>
		/// <returns>The <see cref="AFPort"/> object that is added to the collection.</returns>
		/// <exception cref="System.ArgumentException"> <paramref name="name"/> is null or contains invalid characters.</exception>
		/// <exception cref="System.ArgumentNullException"> <paramref name="name"/> is null.</exception>
		/// <exception cref="System.ArgumentOutOfRangeException"> <paramref name="name"/> exceeds the maximum length.</exception>
		/// <exception cref="System.InvalidOperationException"> The parent object of this collection is null.</exception>
		public AFPort Add(string name)
		{			
			return AddInternal(NewGuid(), name);
		}

		/// <summary>
		/// The id is supplied by the caller so a port can be recreated under a known Guid; the
		/// public Add passes a fresh one.
		/// </summary>
		internal AFPort AddInternal(Guid id, string name)
		{
			// This is checked before the name is validated, so a non-extendable element rejects
			// the add whatever name is given.
			if (Element != null && !Element.AllowElementToExtend)
			{
				throw new InvalidOperationException(
					AFSupport.FormatString(Resources.ERR_ALLOWELEMENTTOEXTEND, Identity, name, Element.FriendlyName(true, false)));
			}

			CheckPortsSupported();

			name = ExpandAndValidateName(name, "name", true);

			// Event batching wraps the whole add, so subscribers see a single notification after
			// the port is fully set up.
			bool raiseEvent = InitEventItems();
			try
			{
				AFCollectionMode mode = AutoCheckOut(true, false);
				AFPort item = new AFPort(this, id, name, false);
				AddItem(item, mode);

				// by default assume that this port is not the default. 
				item.SetDefaultPort(false);
				return item;
			}
			finally
			{
				RaiseEventItems(raiseEvent);
			}
		}

        /// <summary>Adds the specified port to the current collection.</summary>
		/// <param name="name">The name of the port</param>
		/// <param name="description">The description of the port.</param>
		/// <param name="portType">The type of the port</param>
		/// <param name="isDefault">Specifies if this port is the default port for the <see cref="AFElement"/>.</param>
		/// <returns>The port that was added to the collection.</returns>
		/// <exception cref="System.ArgumentException"> <paramref name="name"/> is null or contains invalid characters.</exception>
		/// <exception cref="System.ArgumentNullException"> <paramref name="name"/> is null.</exception>
		/// <exception cref="System.ArgumentOutOfRangeException"> <paramref name="name"/> exceeds the maximum length.</exception>
		/// <exception cref="System.InvalidOperationException"> The parent object of this collection was a template object.</exception>
		public AFPort Add(string name, string description, AFPortType portType, bool isDefault)
		{
			// The outer batch holds back the events from the nested Add and the property sets
			// until all three values are applied, so subscribers never see a half-initialised
			// port.
			bool raiseEvent = InitEventItems();
			try
			{
				AFPort item = Add(name);
				item.Description = description;
				item.Type = portType;
				item.SetDefaultPort(isDefault);
				return item;
			}
			finally
			{
				RaiseEventItems(raiseEvent);
			}
		}

		#region Load

		internal static AFPort CreateLoadItem(AFCollection parentCollection, afservice.IdcObjectData data, afservice.IdcObjectHeader header, AFCollectionType collType)
		{
			var item = new AFPort(parentCollection, header.UniqueID, header.Name, true);
			item.UpdateData(data, header, raiseEvents: false, inLoad: true);

			return item;
		}

		internal override AFPort CreateLoadItem(afservice.IdcObjectData data, afservice.IdcObjectHeader header)
		{
			return CreateLoadItem(this, data, header, CollectionType);
		}

		#endregion

		#region Find

		/// <summary>
		/// Description matching is a case-insensitive string comparison. A Type filter whose
		/// expression does not parse as an AFPortType yields an empty list rather than falling
		/// through to the base filters.
		/// </summary>
		internal override IList<AFPort> FindItemsInCollection(IList<AFPort> items, ref AFPathToken pathToken, AFPathFilter filter, bool returnFoundItems, AFObject relativeFrom)
		{
			if (items == null)
				return null;

			switch (filter.Type)
			{
				case AFPathFilterType.Description:
					return filter.AddFoundItems(items, ref pathToken, returnFoundItems, i => AFSupport.StringCompare(i.Description, filter.Expression, true));
				case AFPathFilterType.Type:
					AFPortType type;
					if (AFSupport.EnumTryParse<AFPortType>(filter.Expression, out type))
					{
						return filter.AddFoundItems(items, ref pathToken, returnFoundItems, i => type.Equals(i.Type));
					}
					else
					{
						return new List<AFPort>();
					}
				default:
					return base.FindItemsInCollection(items, ref pathToken, filter, returnFoundItems, relativeFrom);
			}
		}

		#endregion

		/// <summary>InsertItem.  See <see cref="AFNamedCollection&lt;T&gt;"/>.</summary>
		internal override void InsertItem(IAFCollectionPage<AFPort> list, int index, AFPort item, int mode, AFReferenceType refType = null)
		{
			// Null or already-deleted ports are silently ignored, so inserting them is a no-op
			// rather than an error.
			if (item == null || item.IsDeleted) return;

			// The extension check is skipped while loading, so template-derived or server-loaded
			// ports can still populate an element that does not allow extension.
			if (!IsInLoadMode(mode) && Element != null && !Element.AllowElementToExtend)
			{
				throw new InvalidOperationException(
					AFSupport.FormatString(Resources.ERR_ALLOWELEMENTTOEXTEND, Identity, item, Element.FriendlyName(true, false)));
			}

			CheckPortsSupported();

			base.InsertItem(list, index, item, mode, refType);
		}

		/// <summary>RemoveItem. See <see cref="AFNamedCollection&lt;T&gt;"/>.</summary>
		protected override bool RemoveItem(int page, AFPort item, int mode)
		{
			if (item == null) return false;

			// cannot remove/delete template items, except as part of element template load/unload/remove
			if (Element != null && item.ElementTemplate != null)
			{
				if (!IsInLoadMode(mode))
				{
					throw new InvalidOperationException(AFSupport.FormatString(OSIsoft.AF.Properties.Resources.ERR_CANNOT_REMOVE_TMPLITEM, item.Identity, item, Element.FriendlyName(true, false), item.ElementTemplate.FriendlyName(true, false)));
				}

				// template item was removed from my owning element's element template
				// can only delete it
				if (item.PortTemplate != null && item.PortTemplate.IsDeleted)
				{
					mode = SetFullMode(mode);
				}
				else if (!IsDeleteMode(mode))
				{
					return false;
				}
			}

			// Events are batched only outside load mode, so loading and unloading never raise
			// item-change events.
			bool raiseEvent = (!IsInLoadMode(mode) && InitEventItems());
			try
			{
				if (!IsInLoadMode(mode))
				{
					CheckDeletePermission(item);
					// The default-port reference is cleared before removal so the owner is not
					// left pointing at a port that is no longer in the collection.
					item.ClearDefaultPort();
				}

				return base.RemoveItem(page, item, mode);
			}
			finally
			{
				RaiseEventItems(raiseEvent);
			}
		}

		/// <summary>ClearItems. See <see cref="AFNamedCollection&lt;T&gt;"/>.</summary>
		protected override void ClearItems(int page, bool inUnload, bool keepNewItems)
		{
			// A full clear happens when unloading, for user-defined collections, or when there is
			// no element template; only then are the owner's three default ports reset to null.
			if (inUnload || IsUserDefined || Element == null || Element.Template == null)
			{
				// clear out everything if unloading or in unload mode or no def/not instantiated from template
				base.ClearItems(page, inUnload, keepNewItems);

				// clear defaults
				if (Element != null)
				{
					Element.DefaultInputPort = null;
					Element.DefaultOutputPort = null;
					Element.DefaultUndirectedPort = null;
				}
				else if (ElementTemplate != null)
				{
					ElementTemplate.DefaultInputPort = null;
					ElementTemplate.DefaultOutputPort = null;
					ElementTemplate.DefaultUndirectedPort = null;
				}
			}
			else
			{
				// remove only the instance level items (don't have ElementTemplate)
				var instItems = new List<AFPort>();
				// Items are gathered into a separate list first because removing while enumerating
				// this collection would invalidate the enumerator.
				foreach (AFPort port in this)
				{
					if (port.ElementTemplate == null)
						instItems.Add(port);
				}

				if (instItems.Count > 0)
				{
					bool raiseEvent = (!inUnload && InitEventItems());
					try
					{
						// With a parent, the individual removal events are suppressed and a single
						// SubObjectRefresh is sent on the parent instead.
						bool sendSubObjChg = (ParentObject != null);

						AFCollectionMode mode = AddRaiseEventsAndInLoad(AFCollectionMode.Full, !sendSubObjChg, inUnload);

						foreach (AFPort item in instItems)
						{
							RemoveItem(page, item, (int)mode);
						}

						if (sendSubObjChg)
						{
							ParentObject.AddSubObjectChangedEvent(AFChangeAction.SubObjectRefresh, ItemIdentity, Guid.Empty, ParentObject.ID, !inUnload);
						}
					}
					finally
					{
						RaiseEventItems(raiseEvent);
					}
				}
			}
		}

		/// <summary>
		/// Tests if this element <see cref="AFElementTemplate"/> has the correct extension and supports Ports, and if so, throws an exception if the
		/// <see cref="AFElement"/> does not allow ports to be extended.
		/// </summary>
		private void CheckPortsSupported()
		{
			if (Element != null)
				Element.CheckPortsSupported(true);
		}

		internal void RemoveTemplateItem(AFPort item, bool fullDelete)
		{
			// A full delete removes the port outright; otherwise it is only detached from the
			// template. InLoad is always added so RemoveItem skips the template-item and
			// permission checks.
			AFCollectionMode mode = (fullDelete) ? (AFCollectionMode.Full | AFCollectionMode.Delete) : AFCollectionMode.NotDefinedByTemplate;
			mode |= AFCollectionMode.InLoad;

			RemoveItem(-1, item, (int)mode);
		}

		/// <summary>
		/// With removeAll false, only ports marked IsFromTemplate are removed; with true, every
		/// port is, and NotDefinedByTemplate is added to the mode to cover instance ports.
		/// </summary>
		internal void RemoveTemplateItems(bool removeAll)
		{
			List<AFPort> removeItems = new List<AFPort>();

			foreach (AFPort item in this)
			{
				if (removeAll || item.IsFromTemplate)
					removeItems.Add(item);
			}

			AFCollectionMode mode = AFCollectionMode.Full | AFCollectionMode.DefinedByTemplate | AFCollectionMode.InLoad | AFCollectionMode.Delete;
			if (removeAll)
				mode = mode | AFCollectionMode.NotDefinedByTemplate;

			foreach (var item in removeItems)
			{
				RemoveItem(-1, item, (int)mode);
			}
		}

		/// <summary>
		/// Each Has*Port check is a linear scan that stops at the first port of the matching type.
		/// </summary>
		internal bool HasInputPort
		{
			get
			{
				foreach (AFPort p in this)
				{
					if (p.Type == AFPortType.Input)
						return true;
				}
				return false;
			}
		}

		internal bool HasOutputPort
		{
			get
			{
				foreach (AFPort p in this)
				{
					if (p.Type == AFPortType.Output)
						return true;
				}
				return false;
			}
		}

		internal bool HasUndirectedPort
		{
			get
			{
				foreach (AFPort p in this)
				{
					if (p.Type == AFPortType.Undirected)
						return true;
				}
				return false;
			}
		}
	}
}
