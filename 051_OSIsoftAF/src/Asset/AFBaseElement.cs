using System;
using System.Collections;
using System.Collections.Generic;
using System.Collections.Specialized;
using System.ComponentModel;
using System.Data;
using System.Diagnostics;
using System.Diagnostics.CodeAnalysis;
using System.IO;
using System.Linq;
using System.Security.Principal;
using System.Xml;
using OSIsoft.AF;
using OSIsoft.AF.Analysis;
using OSIsoft.AF.Data;
using OSIsoft.AF.Diagnostics;
using OSIsoft.AF.EventFrame;
using OSIsoft.AF.Modeling;
using OSIsoft.AF.Notification;
using OSIsoft.AF.Support;
using OSIsoft.AF.Time;

namespace OSIsoft.AF.Asset
{
	/// <summary>
	/// Provides an base asset element that can be controlled through template inheritance.
	/// </summary>
	[Serializable]
	public abstract class AFBaseElement : AFObject, IAFNamedObject, IAFObjectDescription, IAFCategories, IComparable<AFBaseElement>
	{
		#region Constants

		/// <summary>
		/// Supplies the server-side data object that GetChanges and UpdateData cast to
		/// Service.IdcBaseElement; the casts there assume a non-null object of that type.
		/// </summary>
		internal abstract Service.IdcBaseElement CreateDataObject();
		/// <summary>
		/// Loads only the header fields (name, description, template, defaults, category string).
		/// The checkDeleted flag is passed through from callers such as Description (true) and
		/// MyName (false).
		/// </summary>
		protected abstract bool LoadHeader(bool checkDeleted);
		/// <summary>
		/// Loads the full object, including sub-collections. Categories, Ports, ExtendedProperties
		/// and the non-partial Attributes path call this before reading their backing field.
		/// </summary>
		protected abstract bool Load();
		internal const string XML_DESCRIPTION_COL = "Description";
		internal const string XML_DEFAULTATTRIBUTE_COL = "DefaultAttribute";
		internal const string XML_DEFAULTINPUTPORT_COL = "DefaultInputPort";
		internal const string XML_DEFAULTOUTPUTPORT_COL = "DefaultOutputPort";
		internal const string XML_DEFAULTUNDIRECTEDPORT_COL = "DefaultUndirectedPort";
		internal const string CSV_LAYERS_COL = "Layers";
		internal const string CSV_PRIMARYREFERENCEDELEMENT_COL = "PrimaryReferencedElement";

		internal const string XML_ISANNOTATED_COL = "IsAnnotated";
		internal const string XML_ANNOTATIONS_COL = "Annotations";
		internal const string CSV_CREATIONDATE_COL = "CreationDate";
		internal const string CSV_MODIFYDATE_COL = "ModifyDate";

		#endregion

		private string _description;
		private AFDeferredObject<AFElementTemplate> _template;
		private string _categoriesString;
		private AFCategories _categories;
		private AFAttributes _attributes;
		private AFPorts _ports;
		private AFExtendedProperties _extendedProperties;

		internal static bool SupportsAddingCategories(PISystem system)
		{
			// With no PISystem the feature is assumed present, so detached elements behave as if
			// categories may be added to template-driven items.
			return system == null ? true : system.Supports(PISystemFeatures.ModifyAttributeDescription);
		}
		internal static bool SupportsCheckOutInfoUpdatedByClient(PISystem system)
		{
			// With no PISystem the fallback number 210000090 is above the 210000000 threshold, so
			// a detached element is treated as supporting client-updated check-out info.
			return (system == null ? 210000090 : system.ServerCompatibilityNumber) >= 210000000;
		}

		#region RemoteAop

		/// <summary>
		/// Adds to the change list every object this element refers to but does not own: the
		/// template, its categories, each port's allowed categories and allowed template, and the
		/// categories of all nested attributes. Only collections already created are walked, so
		/// nothing is loaded from the server here.
		/// </summary>
		internal override void RemoteAddReferencedObjects(AFProcessChangesList changesList)
		{
			base.RemoteAddReferencedObjects(changesList);
			changesList.AddReferenceIfNew(GetTemplate(true, true));
			if (_categories != null)
			{
				var enum2 = _categories.GetLoadedObjectsEnumerator();
				while (enum2.MoveNext())
				{
					changesList.AddReferenceIfNew(enum2.Current);
				}
			}
			// Ports are skipped for element kinds that do not support them, even if a port
			// collection exists.
			if (CheckPortsSupported(false) && _ports != null)
			{
				var enum2 = _ports.GetLoadedObjectsEnumerator();
				while (enum2.MoveNext())
				{
					AFPort port = enum2.Current;

					var enum3 = port.AllowedElementCategories.GetLoadedObjectsEnumerator();
					while (enum3.MoveNext())
					{
						changesList.AddReferenceIfNew(enum3.Current);
					}

					changesList.AddReferenceIfNew(port.AllowedElementTemplate);
				}
			}
			// GetAttributes(true) avoids a server load, but it creates an empty collection when
			// none exists.
			RemoteAddAttributeReferencedObjects(changesList, GetAttributes(true));
		}

		/// <summary>
		/// Recurses through child attributes so that categories on nested attributes are referenced
		/// too. The depth equals the attribute nesting depth.
		/// </summary>
		private void RemoteAddAttributeReferencedObjects(AFProcessChangesList changesList, AFAttributes attributes)
		{
			var attribEnum = attributes.GetLoadedObjectsEnumerator();
			while (attribEnum.MoveNext())
			{
				AFAttribute attribute = attribEnum.Current;
				var catEnum = attribute.Categories.GetLoadedObjectsEnumerator();
				while (catEnum.MoveNext())
				{
					changesList.AddReferenceIfNew(catEnum.Current);
				}

				RemoteAddAttributeReferencedObjects(changesList, attribute.Attributes);
			}
		}
		#endregion

		#region RPC

		/// <summary>
		/// Forwards the update to each owned sub-collection that exists. Categories are not
		/// included, since that collection holds references rather than owned children.
		/// </summary>
		internal override void UpdateObjectAndChildren(UpdateObjectAction action, bool newValue = false)
		{
			base.UpdateObjectAndChildren(action, newValue);

			if (_ports != null)
			{
				_ports.UpdateObjectAndChildren(action, newValue);
			}

			if (_extendedProperties != null)
			{
				_extendedProperties.UpdateObjectAndChildren(action, newValue);
			}

			if (_attributes != null)
			{
				_attributes.UpdateObjectAndChildren(action, newValue);
			}
		}

		/// <summary>
		/// Fills the outgoing header and data with this element's pending state. A pending name
		/// substitution is resolved first so that the header carries the final name.
		/// </summary>
		internal override void GetChanges(Service.IdcObjectData changes, Service.IdcObjectHeader header, AFCollection parentCollection = null, int idx = 0)
		{
			if (InResolveNameMode)
			{
				AFNameSubstitution.ResolveName(this, null, null);
			}

			base.GetChanges(changes, header, parentCollection, idx);

			// Only save over the server when not part of a reference collection
			if (parentCollection == null || !parentCollection.IsRefCollection)
			{
				Service.IdcBaseElementHeader c = header as Service.IdcBaseElementHeader;
				// Database is dereferenced without a null check, so an element saved through this
				// path must already belong to a database.
				c.DatabaseID = Database.ID;
				c.Description = _description;

				AFElementTemplate template = GetTemplate(false, false);
				// A missing or deleted template is sent as Guid.Empty, so the server sees the
				// element as having no template.
				c.PrimaryTemplateID = (template == null || template.IsDeleted) ? Guid.Empty : TemplateID;

				c.TypeOfElement = GetDCElementType(Identity);

				c.DefaultAttributeID = _defaultsStorage.DefaultAttributeID;
				c.DefaultInputPortID = _defaultsStorage.DefaultInputPortID;
				c.DefaultOutputPortID = _defaultsStorage.DefaultOutputPortID;
				c.DefaultUndirectedPortID = _defaultsStorage.DefaultUndirectedPortID;

				var annotatedBase = header as Service.IdcAnnotatedHeader;
				if (annotatedBase != null)
				{
					annotatedBase.IsAnnotated = this.IsAnnotated;
				}

				// When the element is checked out on the client only, or is deleted, only the
				// header is sent and all sub-collection changes are skipped.
				var info = AFTransactable?.GetCheckOutInfo(true);
				if (!(info?.CheckedOutClientOnly ?? false) && !this.IsDeleted)
				{
					// if not deleted and not checked out on the client only, send the relevant changes
					Service.IdcBaseElement sub = changes as Service.IdcBaseElement;

					// _categories and _attributes are used without a null check. They must already
					// have been created, for example by CreateSubCollections.
					_categories.GetChanges(changes, header);

					if (_ports != null)
					{
						_ports.GetChanges(changes, header);
					}

					if (_extendedProperties != null)
					{
						_extendedProperties.GetChanges(changes, header);
					}

					_attributes.GetChanges(changes, header);

					// The sub-collections add to list-backed buffers; each Has* flag converts its
					// list into the array the data object carries. Loaded categories are sent even
					// when none are left, so removing the last one is saved.
					if (sub.HasCategoriesElement || _categories.IsLoaded)
					{
						sub.CategoriesElement = sub.CategoriesElementList.ToArray();
					}

					// The category string is rebuilt from what is being sent, so the cached header
					// string matches the saved categories.
					_categoriesString = AFCategory.BuildCategoryString(sub);
					c.CategoriesString = _categoriesString;

					if (sub.HasPorts)
					{
						sub.Ports = sub.PortList.ToArray();
					}

					if (sub.HasExtendedProperties)
					{
						sub.ExtendedProperties = sub.ExtendedPropertyList.ToArray();
					}

					if (sub.HasAttributes)
					{
						sub.Attributes = sub.AttributeList.ToArray();
					}

					if (sub.HasAttributeValues)
					{
						sub.AttributeValues = sub.AttributeValueList.ToArray();
					}

					if (sub.HasDataReferences)
					{
						sub.DataReferences = sub.DataReferenceList.ToArray();
					}

					if (sub.HasAttributeOverrides)
					{
						sub.AttributeOverrides = sub.AttributeOverrideList.ToArray();
					}
				}
			}
		}

		/// <summary>
		/// Copies header fields from the server and returns true if any local value changed.
		/// SetBool latches replace to true.
		/// </summary>
		internal override bool UpdateHeaderImplementation(Service.IdcObjectData data, Service.IdcObjectHeader header)
		{
			bool replace = base.UpdateHeaderImplementation(data, header);

			Service.IdcBaseElementHeader lpi = header as Service.IdcBaseElementHeader;

			if (lpi != null)
			{
				// Description is compared with a flag of true, which is passed on to
				// AFSupport.StringCompare.
				if (!AFSupport.StringCompare(_description, lpi.Description, true))
				{
					AFObject.SetBool(ref replace);
					_description = lpi.Description;
				}

				// On a template change, items that came from the old template are removed first,
				// but only if that template was already resolved to an instance. The removal runs
				// in load mode, so collections that were never loaded are not created.
				if (this.TemplateID != lpi.PrimaryTemplateID)
				{
					if (_template.IsResolvedToInstance)
					{
						RemoveTemplateItems(false, true);
					}

					AFObject.SetBool(ref replace);
					this.TemplateID = lpi.PrimaryTemplateID;
				}

				// The four defaults are replaced as one immutable snapshot. If all four IDs are
				// empty, Create returns the shared Empty instance.
				if (_defaultsStorage.DefaultAttributeID != lpi.DefaultAttributeID
					|| _defaultsStorage.DefaultInputPortID != lpi.DefaultInputPortID
					|| _defaultsStorage.DefaultOutputPortID != lpi.DefaultOutputPortID
					|| _defaultsStorage.DefaultUndirectedPortID != lpi.DefaultUndirectedPortID)
				{
					AFObject.SetBool(ref replace);
					_defaultsStorage = ElementDefaultsStorage.Create(
						lpi.DefaultAttributeID,
						lpi.DefaultInputPortID,
						lpi.DefaultOutputPortID,
						lpi.DefaultUndirectedPortID);
				}

				if (!AFSupport.StringCompare(_categoriesString, lpi.CategoriesString, true))
				{
					AFObject.SetBool(ref replace);
					_categoriesString = lpi.CategoriesString;
				}
			}

			// The annotation flag is read from any annotated header, independent of the
			// base-element header cast above.
			var base2 = header as Service.IdcAnnotatedHeader;
			if (base2 != null && _isAnnotated != base2.IsAnnotated)
			{
				AFObject.SetBool(ref replace);
				_isAnnotated = base2.IsAnnotated;
			}

			return replace;
		}

		/// <summary>
		/// Applies full server data. The order matters: collections are created, then categories,
		/// ports, extended properties and attributes are loaded, then template-derived items are
		/// filled in, then data references and values are applied to the merged attributes.
		/// </summary>
		internal override bool UpdateData(Service.IdcObjectData data, Service.IdcObjectHeader header, bool raiseEvents, bool inLoad)
		{
			bool replace = base.UpdateData(data, header, raiseEvents, inLoad);

			CreateSubCollections();

			Service.IdcBaseElement sub = data as Service.IdcBaseElement;
			AFCollectionMode mode = AFCollection.AddRaiseEventsAndInLoad(AFCollectionMode.Reference, raiseEvents, inLoad);

			if (_categories.Load(data, sub.CategoriesElement, mode))
			{
				AFObject.SetBool(ref replace);
			}

			// If we're already loaded (or the data holds ports) we'll update our collection.
			if (_ports != null || (sub.Ports != null && sub.Ports.Length > 0))
			{
				if (_ports.Load(data, sub.Ports, mode))
				{
					AFObject.SetBool(ref replace);
				}
			}

			// Same rule as for ports, but the collection is created here on demand.
			if (_extendedProperties != null || (sub.ExtendedProperties != null && sub.ExtendedProperties.Length > 0))
			{
				CreateExtendedPropertiesCollection();
				if (_extendedProperties.Load(data, sub.ExtendedProperties, mode))
				{
					AFObject.SetBool(ref replace);
				}
			}

			if (_attributes.Load(data, sub.Attributes, sub.AttributeDict, Guid.Empty, mode))
			{
				AFObject.SetBool(ref replace);
			}

			// Runs after the attribute load so that template attributes merge with the loaded ones
			// instead of being duplicated.
			if (this.InitializeFromTemplate(this.GetTemplate(true, true), null, sub))
			{
				AFObject.SetBool(ref replace);
			}

			// Runs last so that values also reach attributes that InitializeFromTemplate just
			// created.
			if (_attributes.UpdateDataReferenceAndValue(sub, raiseEvents))
			{
				AFObject.SetBool(ref replace);
			}

			return replace;
		}

		internal bool InitializeFromTemplate()
		{
			return this.InitializeFromTemplate(this.GetTemplate(true, true), null, null);
		}

		/// <summary>
		/// Adds to this element the attributes, ports and categories defined by the template and
		/// its base templates. Returns true only when the attribute name lookup changed or a
		/// notification reported a change. A null or deleted template is a no-op.
		/// </summary>
		private bool InitializeFromTemplate(AFElementTemplate template, AFBaseElement target, Service.IdcBaseElement data)
		{
			bool changed = false;

			if (template != null && !template.IsDeleted)
			{
				// This read goes through the Template property, which calls LoadHeader, so it can
				// trigger a header load. The value itself is not used.
				var x = this.Template;

				// attributes need to be created by id just in case a super type has renamed one of
				// it's attributes and the element has local values for those attributes
				template.CreateAttributes(true, null, null, this.Attributes, data);
				if (this.Attributes.UpdateNameLookupIfNeeded())
				{
					changed = true;
				}

				if (this.CheckPortsSupported(false))
				{
					template.CreatePorts(true, null, null, this.Ports);
				}

				// Update categories.  We can only copy cats to the attributes if allowed.
				bool removeAttribTemplateItems = !AllowElementToExtend && !SupportsAddingCategories(this.PISystem);
				template.CreateCategories(removeAttribTemplateItems, null, null, this.Categories);

				var notificationTemplate = template as AFNotificationTemplate;
				if (notificationTemplate != null)
				{
					var n = this as AFNotification;
					if (n != null && n.InitializeFromTemplate(notificationTemplate, target, data))
					{
						changed = true;
					}
				}
			}

			return changed;
		}

		/// <summary>
		/// Fills in values for the listed attribute templates from attrInfo without a full
		/// attribute load. Each collection touched is flagged as partially loaded so that later
		/// reads know it is incomplete.
		/// </summary>
		internal void LoadAttributeInformation(Service.dcAttributeInformation attrInfo, IList<AFAttributeTemplate> templates)
		{
			if (this.Template == null || attrInfo == null || templates == null || templates.Count == 0)
			{
				return;
			}

			var attributes = this.GetAttributes(true); ;
			// This is captured before the flag is set on the next line. Existing attributes are
			// looked up only if the collection held data earlier; otherwise each one is added new
			// from its template.
			bool wasLoaded = attributes.IsLoaded || attributes.IsPartiallyLoaded;
			attributes.IsPartiallyLoaded = true;

			if (this.AFTransactable != null)
			{
				// The whole merge runs under the transactable lock. If there is no transactable,
				// nothing is merged, although the partial flag has already been set.
				lock (this.AFTransactable)
				{
					foreach (var template in templates)
					{
						if (this.Template.HasAttribute(template))
						{
							var parentAttributes = GetParentAttributes(template.Parent);
							if (parentAttributes != null)
							{
								parentAttributes.IsPartiallyLoaded = true;

								AFAttribute attribute = null;

								if (wasLoaded)
								{
									// An attribute ID is derived from the element ID and the
									// template ID, so the same pair always maps to the same
									// attribute.
									var id = AFGuid.GenerateAttributeID(this.ID, template.ID);
									attribute = parentAttributes.GetItemTyped(id, false, false, true);
								}

								if (attribute != null)
								{
									attribute.UpdateDataReferenceAndValueAndOverrides(attrInfo, true);
								}
								else
								{
									parentAttributes.AddFromTemplate(template, attrInfo);
								}
							}
						}
					}
				}
			}
		}

		/// <summary>
		/// Walks up the attribute template chain to find the collection that should hold a child of
		/// the given template. It returns the element's top-level attributes when the template is
		/// null or when any ancestor attribute does not exist yet.
		/// </summary>
		private AFAttributes GetParentAttributes(AFAttributeTemplate template)
		{
			if (template != null)
			{
				var parentAttributes = GetParentAttributes(template.Parent);
				if (parentAttributes != null)
				{
					var id = AFGuid.GenerateAttributeID(this.ID, template.ID);
					var attribute = parentAttributes.GetItemTyped(id, false, false, true);
					if (attribute != null)
					{
						return attribute.Attributes;
					}
				}
			}

			return _attributes;
		}

		#endregion

		#region Propeties

		private bool _isAnnotated;

		private bool _databaseRefreshRequired;

		internal bool InResolveNameMode { get; set; }

		internal bool IsQueuedWriteValue { get; set; }

		/// <summary>
		/// A refresh flag set to true is honoured only on servers older than the check-out
		/// compatibility threshold; on newer servers it is stored as false.
		/// </summary>
		internal bool DatabaseRefreshRequired
		{
			get { return _databaseRefreshRequired; }
			set
			{
				if (value)
				{
					// With 2017 and above we've changed the server and client to double-checkout the database
					// when opening a deferred transaction.  This means we don't need to tell the client to
					// force refresh the database cache.  This is only a performance enhancement.
					_databaseRefreshRequired = !AFBaseElement.SupportsCheckOutInfoUpdatedByClient(this.PISystem);
				}
				else
					this._databaseRefreshRequired = false;
			}
		}

		internal bool DatabasePagedRefreshRequired { get; set; }

		internal sealed override AFName StorageForName { get; set; }

		/// <summary>
		/// Gets or sets the name of the element.
		/// </summary>
		public string Name
		{
			[DebuggerStepThrough()]
			get { return MyName; }
			set { MyName = value; }
		}

		/// <summary>
		/// Reading the name loads the header, which can cost a server call. Writing it clears the
		/// pending name resolution.
		/// </summary>
		internal override string MyName
		{
			[DebuggerStepThrough()]
			get
			{
				LoadHeader(false);
				return base.MyName;
			}
			set
			{
				InResolveNameMode = false;
				base.MyName = value;
			}
		}

		/// <summary>
		/// Sets the name without clearing InResolveNameMode, which the MyName setter would
		/// otherwise reset.
		/// </summary>
		internal void SetResolvedName(string newName)
		{
			bool tempResolveNameMode = this.InResolveNameMode;
			this.MyName = newName;
			this.InResolveNameMode = tempResolveNameMode;
		}

		/// <summary>
		/// Gets or sets the description of the element.
		/// </summary>
		public string Description
		{
			[DebuggerStepThrough]
			get
			{
				LoadHeader(true);
				return NonNullString(_description);
			}
			set
			{
				// The comparison uses the getter, so a null stored description compares as the
				// non-null string NonNullString returns.
				if (this.Description != value)
				{
					ValidateDescription(value);
					bool wasEventing = this.InitEventItems();
					try
					{
						// The element is checked out before the field changes, so the change
						// belongs to the check-out. The finally block raises queued events even
						// when check-out throws.
						this.AutoCheckOut(null, false, true, true, true);
						_description = value;
					}
					finally
					{
						RaiseEventItems(wasEventing);
					}
				}
			}
		}

		/// <summary>
		/// Gets the database for this asset.
		/// </summary>
		public AFDatabase Database
		{
			[DebuggerStepThrough]
			get
			{
				return this.MyDatabase;
			}
		}

		/// <summary>
		/// Gets or sets the element template.
		/// </summary>
		/// <remarks>
		/// Getting the element template might result in an 
		/// AFNotFoundException when the user does not have
		/// enough permission to access the template.
		/// </remarks>
		/// <exception cref="AFNotFoundException">Thrown when could not find the template in the server.</exception>
		public AFElementTemplate Template
		{
			[DebuggerStepThrough]
			get
			{
				return this.GetTemplate(false, true);
			}
			// Changing the template keeps the values of same-named attributes. They are exported
			// to XML, template items are removed, the new template is applied, and the saved XML
			// is imported back.
			set
			{
				if ((AFElementTemplate)this.Template != (AFElementTemplate)value)
				{
					VerifyDatabaseParameter<AFElementTemplate>(AFBaseElement.XML_TEMPLATE_COL, this.Database, value, false);
					if (value != null)
					{
						value.CheckInstanceType(AFBaseElement.XML_TEMPLATE_COL, this.GetType());
					}

					if (value != null && value.BaseTemplateOnly)
					{
						// The element is removed from the cache before the throw, so a rejected
						// template leaves no half-configured cached object.
						this.RemoveCachedObject();

						throw new ArgumentException(
							AFSupport.FormatString(Properties.Resources.ERR_OBJECT_FROM_BASE_TEMPLATE_ONLY, value.Name, this.Name), "value");
					}

					bool wasEventing = this.InitEventItems();
					try
					{
						// the actual template attribute needs to be set before
						// ApplyChanges is called at the end or the attribute
						// won't be saved.
						this.AutoCheckOut(null, false, true, true, true);

						string existingTemplateValueAttributeData = null;
						string existingTemplateDataReferenceAttributeData = null;

						// If there are any attributes with the same name we need to copy their
						// data reference / values to attributes that may already exist.  We
						// export the whole set to XML and import it back later.
						if (value != null)
						{
							AFNamedCollectionList<AFAttributeTemplate> t2Attrs = value.GetAllAttributeTemplates();
							AFNamedCollectionList<AFAttribute> existingTemplataDataAttributes = new AFNamedCollectionList<AFAttribute>(AFIdentity.Attribute, this);
							AFNamedCollectionList<AFAttribute> existingTemplateValueAttributes = new AFNamedCollectionList<AFAttribute>(AFIdentity.Attribute, this);

							foreach (var curAttr in this.Attributes)
							{
								// If the new template's inheritance hierarchy contains an attribute with the same name...
								if (t2Attrs.Contains(curAttr.Name))
								{
									// export the data reference / values
									if (curAttr.IsDataReferenceDefinedByTemplate || curAttr.IsValueDefinedByTemplate)
									{
										existingTemplataDataAttributes.Add(curAttr);
									}
									else
									{
										existingTemplateValueAttributes.Add(curAttr);
									}
								}
							}

							// Without a PISystem nothing is exported, so same-named attribute
							// values are not kept across the template change.
							if (this.PISystem != null)
							{
								if (existingTemplataDataAttributes.Count > 0)
								{
									existingTemplateDataReferenceAttributeData = this.PISystem.ExportXml(existingTemplataDataAttributes, PIExportMode.NoUniqueID);
								}

								if (existingTemplateValueAttributes.Count > 0)
								{
									existingTemplateValueAttributeData = this.PISystem.ExportXml(existingTemplateValueAttributes, PIExportMode.NoUniqueID | PIExportMode.DefaultValues);
								}
							}
						}

						// A non-extensible new template removes all items; otherwise only the
						// items from the old template are removed.
						if (value != null && !value.AllowElementToExtend)
						{
							RemoveTemplateItems(true);
						}
						else if (this.Template != null)
						{
							RemoveTemplateItems();
						}

						AFElement root = this as AFElement;
						AFElementTemplate oldTemplate = this.Template;
						if (value == null)
						{
							this._template = this._template.Lookup.Empty;
						}
						else
						{
							var notification = this as AFNotification;
							// A new notification with no database is added to the template's
							// database before it is bound, so the template lookup below has a
							// database context.
							if (notification != null && notification.IsNew && this.Database == null && value.Database != null)
							{
								value.Database.AddNewObject(null, notification);
							}

							this._template = this._template.Lookup[value];
						}
						this.InitializeFromTemplate(value, null, null);
						// A transfer left with no template and no ports gets its default ports
						// back.
						if (value == null)
						{
							var etvf = this as AFTransfer;
							if (etvf != null && etvf.Ports.Count == 0)
								etvf.CreateDefaultPorts();
						}

						if (root != null)
							root.UpdateAutoCreatedObjects(value, oldTemplate, null, false, false);

						// restore the old values now that the ceremony is finished.
						if (this.PISystem != null)
						{
							// Import failures are traced and swallowed, so the template change
							// succeeds even if old values cannot be restored.
							try
							{
								XmlTextReader mdr;

								if (!String.IsNullOrEmpty(existingTemplateDataReferenceAttributeData))
								{
									mdr = new XmlTextReader(existingTemplateDataReferenceAttributeData, XmlNodeType.Document, null);
									// Data-reference attributes are imported before plain values,
									// matching the export split above.
									this.PISystem.ImportXml(this.Attributes, PIImportMode.AllowCreate | PIImportMode.AllowUpdate | PIImportMode.CreateConfig, mdr, CopyTemplateEventHandler);
								}

								if (!String.IsNullOrEmpty(existingTemplateValueAttributeData))
								{
									mdr = new XmlTextReader(existingTemplateValueAttributeData, XmlNodeType.Document, null);
									this.PISystem.ImportXml(this.Attributes, PIImportMode.AllowCreate | PIImportMode.AllowUpdate | PIImportMode.CreateConfig, mdr, CopyTemplateEventHandler);
								}
							}
							catch (Exception ex)
							{
								// There is nothing we can do to make this happen but tell the world
								if (AFETWTrace.IsErrorEnabled)
									AFETWTrace.WriteError(ex, false, "Unable to copy attribute values.");
							}
						}

						this.AddChangedEvent(AFChangeAction.Refresh);
					}
					finally
					{
						this.RaiseEventItems(wasEventing);
					}
				}
			}
		}

		/// <summary>
		/// Event handler for after attribute template is changed.
		/// </summary>
		/// <param name="sender"> </param>
		/// <param name="args"> </param>
		private static void CopyTemplateEventHandler(object sender, AFProgressEventArgs args)
		{
			// If this happens we need to continue with AllowCreate|AllowUpdate to try to reconstruct
			// the template attributes.
			if (args.Status == AFProgressStatus.HasError && args.CanContinue)
			{
				args.Cancel = false;
				args.CancelNext = false;
			}
		}

		/// <summary>
		/// Gets the element's type.
		/// </summary>
		public virtual AFElementType Type
		{
			[DebuggerStepThrough]
			get
			{
				if (this.Template != null)
					return this.Template.Type;

				if (this is AFTransfer)
					return AFElementType.Transfer;

				return AFElementType.None;
			}
		}

		/// <summary>
		/// Gets or sets the default attribute for the element.
		/// </summary>
		public AFAttribute DefaultAttribute
		{
			// With a template, the default comes from the template and is matched by path name,
			// and an excluded result is hidden unless ShowExcludedAttributes is set. Without a
			// template, the stored ID is used.
			get
			{
				if (this.Template != null)
				{
					var templateDefaultAttribute = this.Template.FindDefaultAttribute();
					if (templateDefaultAttribute == null)
					{
						return null;
					}
					AFAttribute result = this.Attributes[templateDefaultAttribute.FullPathName(AFEncodeType.Name, templateDefaultAttribute.ElementTemplate, false, false)];
					if (!AFGlobalSettings.ShowExcludedAttributes && result != null && result.IsExcluded)
					{
						result = null;
					}
					return result;
				}
				this.LoadHeader(true);

				if (this._defaultsStorage.DefaultAttributeID == Guid.Empty)
				{
					return null;
				}

				return this.Attributes[this._defaultsStorage.DefaultAttributeID];
			}
			set
			{
				// The default attribute is stored on the element that set it.
				// If it came from a template its taken from the hierarchy;
				// we raise an error in this case.
				if (this.Template != null)
				{
					throw new InvalidOperationException(AFSupport.FormatString(Properties.Resources.ERR_DEFAULT_ATTRIBUTE_TMPL_DEFINED, this.FriendlyName(true, false), Template.FriendlyName(true, false)));
				}
				// The attribute must already belong to this element's Attributes; null clears the
				// default.
				if (value != null && !Attributes.Contains(value))
				{
					throw new InvalidOperationException(AFSupport.FormatString(Properties.Resources.ERR_DEFAULT_ATTRIBUTE_INVALID, value.FriendlyName(true, false), this.FriendlyName(true, false)));
				}

				if (this.DefaultAttribute != value)
				{
					bool wasEventing = this.InitEventItems();
					try
					{
						this.AutoCheckOut(null, false, true, true, true);
						this._defaultsStorage = this._defaultsStorage.WithAttribute(value != null ? value.ID : Guid.Empty);
					}
					finally
					{
						RaiseEventItems(wasEventing);
					}
				}
			}
		}

        /// <summary>
        /// Gets or sets the default port of type <see cref="AFPortType.Input"/> for the element.
        /// </summary>
        public AFPort DefaultInputPort
		{
			// The same rules apply to all three default-port properties. Kinds without ports
			// return null. A template's default is matched by port name; otherwise the stored ID
			// is looked up.
			get
			{
				if (!this.CheckPortsSupported(false))
				{
					return null;
				}

				// Get the port from element template
				if (this.Template != null)
				{
					var defaultPort = this.Template.FindDefaultInputPort();
					if (defaultPort == null)
					{
						return null;
					}

					return Ports[defaultPort.Name];
				}

				LoadHeader(true);

				// Return null if no default port is defined
				if (this._defaultsStorage.DefaultInputPortID == Guid.Empty)
				{
					return null;
				}

				// Get the port from the list of available ports
				return Ports[this._defaultsStorage.DefaultInputPortID];
			}
			set
			{
				// Check the access to this operation
				CheckPortsSupported(true);

				// The default Port is stored on the element that set it.

				// If it came from a template its taken from the hierarchy. We raise an error in this case.
				if (this.Template != null)
				{
					throw new InvalidOperationException(AFSupport.FormatString(
						Properties.Resources.ERR_DEFAULT_PORT_TMPL_DEFINED, this.FriendlyName(true, false), Template.FriendlyName(true, false)));
				}

				if (this.DefaultInputPort != value)
				{
					// Verify the new port value
					if (null == value || value.Type == AFPortType.Input)
					{
						bool wasEventing = this.InitEventItems();
						try
						{
							this.AutoCheckOut(null, false, true, true, true);
							this._defaultsStorage = this._defaultsStorage.WithInputPort(value != null ? value.ID : Guid.Empty);
						}
						finally
						{
							RaiseEventItems(wasEventing);
						}
					}
				}
			}
		}

        /// <summary>
        /// Gets or sets the default port of type <see cref="AFPortType.Output"/> for the element.
        /// </summary>
        public AFPort DefaultOutputPort
		{
			get
			{
				if (!this.CheckPortsSupported(false))
				{
					return null;
				}

				// Get the port from element template
				if (this.Template != null)
				{
					var defaultPort = this.Template.FindDefaultOutputPort();
					if (defaultPort == null)
					{
						return null;
					}

					return Ports[defaultPort.Name];
				}

				LoadHeader(true);

				// Return null if no default port is defined
				if (this._defaultsStorage.DefaultOutputPortID == Guid.Empty)
				{
					return null;
				}
				
				// Get the port from the list of available ports
				return Ports[this._defaultsStorage.DefaultOutputPortID];
			}
			set
			{
				// Check the access to this operation
				CheckPortsSupported(true);

				// The default Port is stored on the element that set it.
				// If it came from a template its taken from the hierarchy;
				// we raise an error in this case.
				if (this.Template != null)
				{
					throw new InvalidOperationException(AFSupport.FormatString(
						Properties.Resources.ERR_DEFAULT_PORT_TMPL_DEFINED, this.FriendlyName(true, false), Template.FriendlyName(true, false)));
				}

				if (this.DefaultOutputPort != value)
				{
					// Verify the new port value
					if (null == value || value.Type == AFPortType.Output)
					{
						bool wasEventing = this.InitEventItems();
						try
						{
							this.AutoCheckOut(null, false, true, true, true);
							this._defaultsStorage = this._defaultsStorage.WithOutputPort(value != null ? value.ID : Guid.Empty);
						}
						finally
						{
							RaiseEventItems(wasEventing);
						}
					}
				}
			}
		}

        /// <summary>
        /// Gets or sets the default port of type <see cref="AFPortType.None"/> (Undirected) for the element.
        /// </summary>
        public AFPort DefaultUndirectedPort
		{
			get
			{
				if (!this.CheckPortsSupported(false))
				{
					return null;
				}

				// Get the port from element template
				if (this.Template != null)
				{
					var defaultPort = this.Template.FindDefaultUndirectedPort();
					if (defaultPort == null)
					{
						return null;
					}

					return Ports[defaultPort.Name];
				}

				LoadHeader(true);

				// Return null if no default port is defined
				if (this._defaultsStorage.DefaultUndirectedPortID == Guid.Empty)
				{
					return null;
				}

				// Get the port from the list of available ports
				return Ports[this._defaultsStorage.DefaultUndirectedPortID];
			}
			set
			{
				// Check the access to this operation
				CheckPortsSupported(true);

				// The default Port is stored on the element that set it.
				// If it came from a template its taken from the hierarchy;
				// we raise an error in this case.
				if (this.Template != null)
				{
					throw new InvalidOperationException(AFSupport.FormatString(
						Properties.Resources.ERR_DEFAULT_PORT_TMPL_DEFINED, this.FriendlyName(true, false), Template.FriendlyName(true, false)));
				}

				if (this.DefaultUndirectedPort != value)
				{
					// Verify the new port value
					if (null == value || value.Type == AFPortType.Undirected)
					{
						bool wasEventing = this.InitEventItems();
						try
						{
							this.AutoCheckOut(null, false, true, true, true);
							this._defaultsStorage = this._defaultsStorage.WithUndirectedPort(value != null ? value.ID : Guid.Empty);
						}
						finally
						{
							RaiseEventItems(wasEventing);
						}
					}
				}
			}
		}

		/// <summary>
		/// Gets the annotation status of the element.  Annotated elements will
		/// result in events to consuming PI products so that they know to reprocess
		/// the element.
		/// </summary>
		public bool IsAnnotated
		{
			get
			{
				// Annotations modified but not yet saved in the database cache also count, so this
				// can be true before the flag itself is set.
				return _isAnnotated || Database?.HasModifiedAnnotations(this.ID) == true;
			}
			internal set
			{
				_isAnnotated = value;
			}
		}

		internal virtual bool CanAnnotate { get { return true; } }
		#endregion

		#region Factory Methods

		/// <summary>
		/// Returns the element identity that corresponds to the given type.
		/// If the type is not one of the specialized element types, the AFIdentity.Element identity is returned.
		/// </summary>
		/// <param name="type">
		/// The element type to convert to an identity.  This must be AFBaseElement
		/// or a subtype of that basetype for this operation to be successful.
		/// </param>
		/// <returns>The element identity matching the given type.</returns>
		internal static AFIdentity ElementTypeToIdentity(Type type)
		{
			if (type == typeof(AFModel))
			{
				return AFIdentity.Model;
			}

			if (type == typeof(AFTransfer))
			{
				return AFIdentity.Transfer;
			}

			if (type == typeof(AFEventFrame))
			{
				return AFIdentity.EventFrame;
			}

			if (type == typeof(AFCase))
			{
				return AFIdentity.Case;
			}

			if (type == typeof(AFNotification))
			{
				return AFIdentity.Notification;
			}

			return AFIdentity.Element;
		}

		#endregion

		#region Methods

		//This passes the call into Create with target set to this.
		internal static T Create<T>(AFDatabase database, Guid id, string name, AFElementTemplate template, AFBaseElement parent, AFBaseElement target, bool inLoad) where T : AFBaseElement
		{
			return Create(ElementTypeToIdentity(typeof(T)), database, id, name, template, parent, target, inLoad) as T;
		}

		/// <summary>
		/// Creation happens in two phases. Initialize runs before the object-manager check, and
		/// Finalize runs only if this instance is the one kept, so no duplicate Finalize work is
		/// done.
		/// </summary>
		internal static AFBaseElement Create(AFIdentity identity, AFDatabase database, Guid id, string name, AFElementTemplate template, AFBaseElement parent, AFBaseElement target, bool inLoad)
		{
			//Create a new object, but don't save it yet
			if (id == Guid.Empty)
			{
				// A new ID is generated when the caller passes Guid.Empty.
				id = AFObject.NewGuid(database, identity);
			}

			AFBaseElement obj;

			switch (identity)
			{
				case AFIdentity.Model:
					obj = new AFModel(database, id, name, template, true);
					break;

				case AFIdentity.Transfer:
					obj = new AFTransfer(database, id, name, template, false, true);
					break;

				case AFIdentity.EventFrame:
					obj = new AFEventFrame(identity, database, Guid.Empty, id, name, template, null, false, true);
					break;

				case AFIdentity.Case:
					obj = new AFCase(database, Guid.Empty, id, name, template, true);
					break;

				case AFIdentity.Notification:
					obj = new AFNotification(database, id, name, template, target, true);
					break;

				default:
					obj = new AFElement(identity, database, id, name, template, true);
					break;
			}

			obj.Initialize(template, null, null, target, inLoad);

			// if the object manager already holds the object, return the cached one
			if (obj.PISystem != null)
			{
				// If the manager already holds an object with this ID, that object is returned and
				// the new instance is dropped.
				AFBaseElement cached = obj.PISystem.Manager.AddObject(obj, true);
				if (cached != null)
				{
					return cached;
				}
			}

			try
			{
				obj.Finalize(template, parent, null, null, target, inLoad, true);
			}
			catch
			{
				// During a load, Finalize errors are swallowed and the partly built object is
				// still returned. Outside a load it is removed from the cache and the error is
				// rethrown.
				if (!inLoad)
				{
					obj.RemoveCachedObject();
					throw;
				}
			}

			return obj;
		}

		private ElementDefaultsStorage _defaultsStorage = ElementDefaultsStorage.Empty;

		#endregion

		#region AFBaseElement

		// This constructor is called with template from all element factory methods
		// that don't set the template after the constructor.
		internal AFBaseElement(AFDatabase database, Guid id, string name, AFElementTemplate template, bool inLoad) : base(id)
		{
			this.StorageForName = AFName.Create(name);

			try
			{
				if (database != null)
				{
					this.MyDatabase = database;
				}

				if (template != null)
				{
					// Outside a load, a template that does not belong to any database is rejected.
					if (!inLoad && template.Database == null)
					{
						throw new ArgumentException(AFSupport.FormatString(Properties.Resources.ERR_MUST_ADD_TO_COLLECTION, template.FriendlyName(true, false)), "template");
					}

					if (database != null)
					{
						VerifyDatabaseParameter<AFElementTemplate>("template", database, template, false);
					}
					else
					{
						// With no database given, the element takes the template's database.
						this.MyDatabase = template.Database;
					}
				}
			}
			catch
			{
				// During a load, constructor errors are swallowed so that a partly built element
				// can still be created.
				if (!inLoad)
				{
					// Note: MyDatabase could have been set and might need to be removed.
					this.RemoveCachedObject();
					throw;
				}
			}
			// The template reference starts empty and uses the database's deferred lookup when one
			// exists. The template itself is bound later in Finalize.
			this._template = (this.ObjectContext?.Database?.DeferredTemplateLookup ?? AFDatabase.DynamicTemplateLookup).Empty;
		}

		internal static AFBaseElement Create(AFIdentity identity, AFCollection parentCollection, Guid id, string name, AFElementTemplate template, AFAnalysis analysis, AFTime queryDate, Guid ownerID, AFReferenceStrength ownerStrength = AFReferenceStrength.Strong,
			bool isTemporary = false, AFCollectionMode mode = AFCollectionMode.None)
		{
			AFBaseElement element;

			switch (identity)
			{
				case AFIdentity.Model:
					element = new AFModel(parentCollection, id, name, queryDate, ownerID, ownerStrength, true);
					break;
				case AFIdentity.Transfer:
					element = new AFTransfer(parentCollection, id, name, analysis, queryDate, true);
					break;
				case AFIdentity.EventFrame:
					element = new AFEventFrame(identity, parentCollection, id, name, analysis, queryDate, isTemporary, true);
					break;
				case AFIdentity.Case:
					element = new AFCase(parentCollection, id, name, analysis, queryDate, true);
					break;
				case AFIdentity.Notification:
					element = new AFNotification(parentCollection, id, name, true);
					break;
				default:
					element = new AFElement(identity, parentCollection, id, name, queryDate, ownerID, ownerStrength, true);
					break;
			}

			bool inLoad = mode.IsFlagSet(AFCollectionMode.InLoad);

			element.Initialize(template, null, null, null, inLoad);

			// if the object manager already holds the object, return the cached one
			if (element.PISystem != null)
			{
				AFBaseElement cached = element.PISystem.Manager.AddObject(element, true);
				if (cached != null)
				{
					return cached;
				}
			}

			try
			{
				element.Finalize(template, parentCollection?.ParentObject, null, null, null, inLoad, true);
			}
			catch
			{
				if (!inLoad)
				{
                    element.RemoveCachedObject();
                    throw;
				}
			}

			return element;
		}

		internal AFBaseElement(AFCollection parentCollection, Guid id, string name, AFTime queryDate, bool inLoad) : base(parentCollection, id, queryDate)
		{
			this.StorageForName = AFName.Create(this, name, inLoad);
			this._template = (this.ObjectContext.Database?.DeferredTemplateLookup ?? AFDatabase.DynamicTemplateLookup).Empty;
		}

		/// <summary>
		/// Builds an element from server data. The concrete type comes from the header's element
		/// type, or from T when the header is not a base-element header. The result is cached
		/// unless addObjectManager is false.
		/// </summary>
		internal static T Create<T>(PISystem system, AFDatabase database, AFCollection parentCollection, Service.IdcObjectData data, Service.IdcObjectHeader header, AFTime queryDate, AFVersion version = null, bool addObjectManager = true, bool useExistingObject = true) where T : AFBaseElement
		{
			var sub = data as Service.IdcBaseElement;
			var header2 = header as Service.IdcBaseElementHeader;
			AFBaseElement data2 = null;

			try
			{
				if (header2 == null)
				{
					AFIdentity actual = AFBaseElement.ElementTypeToIdentity(typeof(T));
					switch (actual)
					{
						case AFIdentity.Model:
							data2 = new AFModel(database, header.UniqueID, header.Name, null, true);
							break;
						case AFIdentity.Transfer:
							data2 = new AFTransfer(database, header.UniqueID, header.Name, null, false, true);
							break;
						case AFIdentity.Notification:
							data2 = new AFNotification(database, header.UniqueID, header.Name, null, null, true);
							break;
						case AFIdentity.Case:
							data2 = new AFCase(database, Guid.Empty, header.UniqueID, header.Name, null, true);
							break;
						case AFIdentity.EventFrame:
							data2 = new AFEventFrame(AFIdentity.EventFrame, database, Guid.Empty, header.UniqueID, header.Name, null, null, false, true);
							break;
						default:
							data2 = new AFElement(AFIdentity.Element, database, header.UniqueID, header.Name, null, true);
							break;
					}

					// Should already be set if we got headers
					if (data2.MyDatabase == null)
					{
						data2.MyDatabase = database;
					}

					// Should already be set if we got headers
					if (data2.PISystem == null)
					{
						data2.PISystem = system;
					}
				}
				else
				{
					switch (header2.TypeOfElement)
					{
						case Service.dcBaseElementType.Model:
							data2 = new AFModel(header2);
							break;
						case Service.dcBaseElementType.Transfer:
							data2 = new AFTransfer(header2);
							break;
						case Service.dcBaseElementType.Notification:
							data2 = new AFNotification(header2);
							break;
						case Service.dcBaseElementType.Case:
							data2 = new AFCase(header2);
							break;
						case Service.dcBaseElementType.EventFrame:
							data2 = new AFEventFrame(header2);
							break;
						default:
							data2 = new AFElement(AFIdentity.Element, header2);
							break;
					}
					data2.SetMyDatabase(system, header2.DatabaseID, queryDate);
				}
			}
			catch (System.Security.SecurityException) when (database == null)
			{
				// We'll suppress the exception in this case since the caller isn't asking for
				// the element and wouldn't be able to do anything about this exception anyways.
				return default(T);
			}

			data2.Initialize(null, sub, version, null, true);
			data2.SetParentCollection(header2, parentCollection);

			// Without a full data body, only the header fields are applied.
			if (sub == null)
			{
				data2.UpdateHeader(data, header);
			}

			data2.Finalize(null, parentCollection?.ParentObject, sub, version, null, true, true);
			if (addObjectManager)
			{
				T obj = system?.Manager.AddObject(data2 as T, useExistingObject);
				if (obj != null)
				{
					// If the object made it to the cache, return the cached instance;
					// otherwise, carry on by returning the element created.
					return obj;
				}
			}

			return data2 as T;
		}

		internal AFBaseElement(Service.IdcBaseElementHeader header) : base(header.UniqueID)
		{ 
			this.StorageForName = AFName.Create(header.Name);
			this._template = AFDatabase.DynamicTemplateLookup.Empty;
		}

		internal override void OnDatabaseUpdated()
		{
			this._template = (this.ObjectContext.Database?.DeferredTemplateLookup ?? AFDatabase.DynamicTemplateLookup).Empty;
		}

		/// <summary>
		/// Outside a load, the new element is checked out right away so that later edits belong to
		/// that check-out.
		/// </summary>
		internal virtual void Initialize(AFElementTemplate template, Service.IdcBaseElement data, AFVersion version, AFBaseElement target, bool inLoad)
		{
			// Initialize and Finalize are called in the create flow.  Outside of a load
			// the new element is checked out here.
			if (!inLoad)
			{
				AFTransactable?.CheckOut();
			}
		}

		/// <summary>
		/// Applies server data when it is given. Outside a load, it also creates collections, binds
		/// the template, copies the template description and items, and expands the name. Those
		/// template steps run only after the collections exist.
		/// </summary>
		internal virtual void Finalize(AFElementTemplate template, AFObject parent, Service.IdcBaseElement data, AFVersion version, AFBaseElement target, bool inLoad, bool expandName)
		{
			if (data != null)
			{
				UpdateData(data, data.Header, false, true);
			}

			if (!inLoad)
			{
				CreateSubCollections();

				if (template != null)
				{
					// Finally set the template now that all the rest of the creation ceremony has completed.
					this._template = this._template.Lookup[template];
					this._description = template.Description;
					InitializeFromTemplate(template, target, data);

					(this as AFElement)?.UpdateAutoCreatedObjects(Template, null, null, true, false);
				}

				// Name expansion is skipped when there is no system, parent or template to expand
				// against.
				if (expandName && (this.PISystem != null || parent != null || template != null))
				{
					// Expand and Validate the name
					InResolveNameMode = this.ExpandAndValidateName(template, parent, null, false);
				}
			}
		}

		/// <summary>
		/// Each collection is created with double-checked locking on AFTransactable, so it must not
		/// be null here. Ports are created only for kinds that support them.
		/// </summary>
		private void CreateSubCollections()
		{
			// Categories aren't lazily loaded yet, we don't expect the cats to be large enough to warrant it
			if (_categories == null)
			{
				lock (this.AFTransactable)
				{
					if (_categories == null)
					{
						_categories = new AFCategories(AFCollectionType.RefSubCollection, this);
					}
				}
			}

			if (_ports == null)
			{
				if (this.CheckPortsSupported(false))
				{
					this.CreatePortCollection();
				}
			}

			if (_attributes == null)
			{
				lock (this.AFTransactable)
				{
					if (_attributes == null)
					{
						_attributes = new AFAttributes(AFCollectionType.SubCollection, this);
					}
				}
			}
		}

		private void CreatePortCollection()
		{
			if (_ports == null)
			{
				lock (this.AFTransactable)
				{
					if (_ports == null)
					{
						_ports = new AFPorts(AFCollectionType.SubCollection, this);
					}
				}
			}
		}

		private void CreateExtendedPropertiesCollection()
		{
			if (_extendedProperties == null)
			{
				lock (this.AFTransactable)
				{
					if (_extendedProperties == null)
					{
						_extendedProperties = new AFExtendedProperties(this);
					}
				}
			}
		}

		internal static Service.dcBaseElementType GetDCElementType(AFIdentity identity)
		{
			switch (identity)
			{
				case AFIdentity.Model: return Service.dcBaseElementType.Model;
				case AFIdentity.Transfer: return Service.dcBaseElementType.Transfer;
				case AFIdentity.Notification: return Service.dcBaseElementType.Notification;
				case AFIdentity.Case: return Service.dcBaseElementType.Case;
				case AFIdentity.EventFrame: return Service.dcBaseElementType.EventFrame;
				default: return Service.dcBaseElementType.Element;
			}
		}

		internal static AFCsvColumns GetCsvColumns(AFIdentity elementIdentity)
		{
			// CSV column order follows the order of the Add calls, and the set of columns depends
			// on the element kind.
			AFCsvColumns cols = AFObject.GetStandardCsvColumns(true);

			if (cols == null)
			{
				cols = new AFCsvColumns();
			}

			if (cols != null)
			{
				if (elementIdentity != AFIdentity.Transfer && elementIdentity != AFIdentity.Case && elementIdentity != AFIdentity.Notification)
				{
					cols.Add(new AFCsvColumn(false, String.Empty, AFObject.CSV_NEW_PARENT_COL, Properties.Resources.CSVCOL_DESC_NEWPARENT, typeof(AFBaseElement), typeof(string)));
				}

				if (elementIdentity == AFIdentity.Element || elementIdentity == AFIdentity.Model || elementIdentity == AFIdentity.EventFrame || elementIdentity == AFIdentity.Transfer)
				{
					cols.Add(new AFCsvColumn(false, String.Empty, AFObject.CSV_PARENT_UNIQUEID_COL, Properties.Resources.CSVCOL_DESC_PARENT_UNIQUEID, typeof(AFObject), typeof(Guid)));
				}

				cols.Add(new AFCsvColumn(false, String.Empty, AFBaseElement.XML_DESCRIPTION_COL, Properties.Resources.CSVCOL_DESC_DESCRIPTION, typeof(AFBaseElement), typeof(string)));

				if (elementIdentity == AFIdentity.Model)
				{
					cols.Add(new AFCsvColumn(false, String.Empty, AFBaseElement.CSV_LAYERS_COL, Properties.Resources.CSVCOL_DESC_LAYERS, typeof(AFBaseElement), typeof(AFLayer)));
				}

				if (elementIdentity == AFIdentity.Element || elementIdentity == AFIdentity.EventFrame || elementIdentity == AFIdentity.Model)
				{
					cols.Add(new AFCsvColumn(false, String.Empty, "ReferenceType", Properties.Resources.CSVCOL_DESC_BASEELEMENT_REFTYPE, typeof(AFBaseElement), typeof(AFReferenceType)));
				}

				cols.Add(new AFCsvColumn(false, String.Empty, AFObject.XML_TEMPLATE_COL, Properties.Resources.CSVCOL_DESC_TEMPLATE, typeof(AFBaseElement), typeof(AFElementTemplate)));
				if (elementIdentity == AFIdentity.EventFrame)
				{
					cols.Add(new AFCsvColumn(false, String.Empty, AFBaseElement.CSV_PRIMARYREFERENCEDELEMENT_COL, Properties.Resources.CSVCOL_DESC_PRIMARY_REFERENCED_ELEMENT, typeof(AFBaseElement), typeof(AFElement)));

				}

				cols.Add(new AFCsvColumn(false, String.Empty, AFBaseElement.XML_DEFAULTATTRIBUTE_COL, Properties.Resources.CSVCOL_DESC_DEFAULTATTRIBUTE, typeof(AFBaseElement), typeof(AFAttribute)));
				if (elementIdentity != AFIdentity.EventFrame)
				{
					cols.Add(new AFCsvColumn(false, String.Empty, AFBaseElement.XML_DEFAULTINPUTPORT_COL, Properties.Resources.CSVCOL_DESC_DEFAULTINPUTPORT, typeof(AFBaseElement), typeof(AFPort)));
					cols.Add(new AFCsvColumn(false, String.Empty, AFBaseElement.XML_DEFAULTOUTPUTPORT_COL, Properties.Resources.CSVCOL_DESC_DEFAULTOUTPUTPORT, typeof(AFBaseElement), typeof(AFPort)));
					cols.Add(new AFCsvColumn(false, String.Empty, AFBaseElement.XML_DEFAULTUNDIRECTEDPORT_COL, Properties.Resources.CSVCOL_DESC_DEFAULTUNDIRECTEDPORT, typeof(AFBaseElement), typeof(AFPort)));
				}
				cols.Add(new AFCsvColumn(false, String.Empty, AFObject.CSV_CATEGORIES_COL, Properties.Resources.CSVCOL_DESC_CATEGORIES, typeof(AFBaseElement), typeof(AFCategories)));

				if (elementIdentity != AFIdentity.Notification)
				{
					cols.Add(new AFCsvColumn(false, String.Empty, AFBaseElement.XML_ISANNOTATED_COL, Properties.Resources.CSVCOL_DESC_ANNOTATED, typeof(AFEventFrame), typeof(bool)));
				}
			}

			return cols;
		}
		/// <summary>
		/// Returns null when cols is null. The ModifyDate column reuses the creation-date
		/// description resource.
		/// </summary>
		internal static AFCsvColumns GetTransactibleDateCsvColumns(AFCsvColumns cols)
		{
			AFCsvColumns dtCols = null;

			if (cols != null)
			{
				dtCols = new AFCsvColumns();
				dtCols.Add(new AFCsvColumn(false, String.Empty, CSV_CREATIONDATE_COL, Properties.Resources.CSVCOL_DESC_CREATIONDATE, typeof(AFBaseElement), typeof(AFTime)));
				dtCols.Add(new AFCsvColumn(false, String.Empty, CSV_MODIFYDATE_COL, Properties.Resources.CSVCOL_DESC_CREATIONDATE, typeof(AFBaseElement), typeof(AFTime)));
			}

			return dtCols;
		}

		/// <summary>
		/// A null childObjTypes includes every child column group. Otherwise a group is included
		/// only when its type is in the list; extended properties are listed as IDictionary.
		/// </summary>
		internal static void GetChildCsvColumns(ref AFCsvColumns columnHeadings, AFIdentity elementIdentity, IList<Type> childObjTypes)
		{
			if (columnHeadings != null)
			{
				AFCsvColumns childCols = null;

				// Extended Properties
				if (childObjTypes == null || (childObjTypes != null && childObjTypes.Contains(typeof(IDictionary))))
				{
					childCols = AFExtendedProperty.GetCsvColumns();
					if (childCols != null)
					{
						columnHeadings.AddRange(childCols);
					}
				}

				if (childObjTypes == null || (childObjTypes != null && childObjTypes.Contains(typeof(AFAttribute))))
				{
					childCols = AFAttribute.GetCsvColumns();
					if (childCols != null)
					{
						columnHeadings.AddRange(childCols);
					}
				}

				if (elementIdentity == AFIdentity.Element)
				{
					if (childObjTypes == null || (childObjTypes != null && childObjTypes.Contains(typeof(AFAnalysis))))
					{
						childCols = AFAnalysis.GetCsvColumns();
						if (childCols != null)
						{
							columnHeadings.AddRange(childCols);
						}
					}
				}

				if (elementIdentity == AFIdentity.Element)
				{
					if (childObjTypes == null || (childObjTypes != null && childObjTypes.Contains(typeof(AFNotificationRule))))
					{
						childCols = AFNotificationRule.GetCsvColumns();
						if (childCols != null)
						{
							columnHeadings.AddRange(childCols);
						}
					}
				}

				if (elementIdentity != AFIdentity.EventFrame)
				{
					if (childObjTypes == null || (childObjTypes != null && childObjTypes.Contains(typeof(AFPort))))
					{
						childCols = AFPort.GetCsvColumns();
						if (childCols != null)
						{
							columnHeadings.AddRange(childCols);
						}
					}
				}
				if (elementIdentity == AFIdentity.Model)
				{
					if (childObjTypes == null || (childObjTypes != null && childObjTypes.Contains(typeof(AFConnection))))
					{
						childCols = AFConnection.GetCsvColumns();
						if (childCols != null)
						{
							columnHeadings.AddRange(childCols);
						}
					}
				}
			}
		}
		#endregion

		#region IComparable<AFBaseElement> Members
		/// <summary>
		/// A null argument sorts before every element. Names are compared with the current culture,
		/// ignoring case.
		/// </summary>
		int IComparable<AFBaseElement>.CompareTo(AFBaseElement other)
		{
			if (other == null)
				return 1;

			return string.Compare(Name, other.Name, StringComparison.CurrentCultureIgnoreCase);
		}
		#endregion

		#region Check-in/Refresh/Apply Lists Overrides

		/// <summary>
		/// Do not use this except when absolutely necessary.
		/// </summary>
		internal override void UpdateChangedItem(AFProcessChangesList.ProcessMode mode, DateTime modifyDate)
		{
			base.UpdateChangedItem(mode, modifyDate);

			// The flag is cleared before the refresh, so a refresh that throws is not repeated.
			if (DatabaseRefreshRequired)
			{
				DatabaseRefreshRequired = false;

				if (this.Database != null)
				{
					this.Database.RefreshDatabase(false, false, true);
				}
			}
		}

		internal override void AfterApplyChanges(DateTime modifyDate)
		{
			base.AfterApplyChanges(modifyDate);

			IsQueuedWriteValue = false;
		}

		internal override void AfterCheckIn(bool updateCheckedOutItems, DateTime modifyDate)
		{
			base.AfterCheckIn(updateCheckedOutItems, modifyDate);
			
			IsQueuedWriteValue = false;
		}
		
		internal override void AfterUndoCheckOut(bool databaseLevel, bool updateCheckedOutItems, bool force, object context)
		{
			base.AfterUndoCheckOut(databaseLevel, updateCheckedOutItems, force, context);
			
			IsQueuedWriteValue = false;
		}

		internal override void AfterRefresh(bool wasUpdated)
		{
			base.AfterRefresh(wasUpdated);
			
			IsQueuedWriteValue = false;
		}

		#endregion // Check-in/Refresh/Lists Overrides

		#region Misc

		/// <summary>
		/// Checks whether the provided element is an instance of the given template.
		/// </summary>
		/// <param name="template">The template.</param>
		/// <returns>Returns <c>true</c> if this element is an instance of the given template; otherwise <c>false</c>.</returns>
		/// <exception cref="AFNotFoundException">Could not find the template in the server.</exception>
		public bool IsTypeOf(AFElementTemplate template)
		{
			return this.IsTypeOf(template, false);
		}

		/// <summary>
		/// Turns this element into an instance of a new template. The local categories, attributes
		/// and ports move to the template, the element is bound to it, and changes are applied so
		/// that the moved sub-collections reach the cache.
		/// </summary>
		public AFElementTemplate CreateElementTemplate(string name)
		{
			if (this.Database == null)
			{
				throw new InvalidOperationException(AFSupport.FormatString(Properties.Resources.ERR_CANNOT_CREATE_TEMPLATE, FriendlyName(true, false)));
			}

			bool wasEventing = this.InitEventItems();
			try
			{
				this.AutoCheckOut(null, false, true, true, true);

				AFElementTemplate newTemplate;
				switch (this.Identity)
				{
					case AFIdentity.Model:
						newTemplate = new AFElementTemplate(name);
						newTemplate.InstanceType = typeof(AFModel);
						break;
					case AFIdentity.Transfer:
						newTemplate = new AFElementTemplate(name);
						newTemplate.InstanceType = typeof(AFTransfer);
						break;
					case AFIdentity.EventFrame:
						newTemplate = new AFElementTemplate(name);
						newTemplate.InstanceType = typeof(AFEventFrame);
						break;
					case AFIdentity.Case:
						newTemplate = new AFElementTemplate(name);
						newTemplate.InstanceType = typeof(AFCase);
						break;
					case AFIdentity.Notification:
						newTemplate = new AFNotificationTemplate(name);
						newTemplate.InstanceType = typeof(AFNotification);
						break;
					default:
						newTemplate = new AFElementTemplate(name);
						newTemplate.InstanceType = typeof(AFElement);
						break;
				}

				newTemplate.Type = this.Type;
				this.Database.ElementTemplates.Add(newTemplate);


				if (this.Template != null)
				{
					// The new template inherits from the current one and copies its extension
					// rule.
					newTemplate.BaseTemplate = this.Template;
					newTemplate.AllowElementToExtend = this.Template.AllowElementToExtend;
				}

				this.InitializeCreatedElementTemplate(newTemplate, null);
				this.Template = newTemplate;


				// We need to apply changes in order to put the sub collections into
				// the cache's linkmaps
				if (this.AFTransactable != null)
				{
					((IAFTransactable)this).ApplyChanges();
				}
				return newTemplate;
			}
			finally
			{
				this.RaiseEventItems(wasEventing);
			}
		}

		/// <summary>
		/// Returns the first Attribute with the given trait.
		/// </summary>
		/// <param name="trait">The attribute trait to look for.</param>
		/// <returns>The first attribute with the trait, or null if no attribute has the trait.</returns>
		public AFAttribute GetAttributeByTrait(AFAttributeTrait trait)
		{
			// Searches the element's attributes first. With an extensible template it then
			// searches level by level through the base templates. Child attributes are searched
			// without the template filter.
			if (trait == null)
			{
				throw new ArgumentNullException("trait");
			}

			// When the template allows extension, the search is restricted level by level
			// to the inheritance hierarchy of the element's template.
			var extendible = (this.Template == null ? false : this.Template.AllowElementToExtend);

			// First try to find it with the element
			AFAttribute attr = GetAttributeByTraitInternal(this.Attributes, trait, extendible);

			// If we didn't find it on the element, look for it in the template, allowing for template
			// inheritance since the server will return attribute templates from super/base types.
			if (extendible)
			{
				for (AFElementTemplate t = this.Template; (attr == null && t != null); t = t.BaseTemplate)
				{
					attr = GetAttributeByTraitInternal(this.Attributes, trait, extendible, t);
				}
			}

			return attr;
		}

		/// <summary>
		/// Returns a list of Attributes that have one of the given traits.
		/// </summary>
		/// <param name="traits">The traits to look for.</param>
		/// <returns>List holding all Attributes that have a trait in the list.</returns>
		public IList<AFAttribute> GetAttributesByTrait(ICollection<AFAttributeTrait> traits)
		{
			List<AFAttribute> attrList = new List<AFAttribute>();

			// A null or empty trait list returns an empty list, not null.
			if (traits?.Count > 0)
			{
				GetAttributesByTraitInternal(this.Attributes, attrList, traits);
			}

			return attrList;
		}

		internal virtual void SetParentCollection(Service.IdcBaseElementHeader header, AFCollection parentCollection)
		{
		}

		internal bool LoadIfNeeded()
		{
			return LoadHeader(false);
		}

		internal Guid ElementID
		{
			// A versioned element reports its version ID instead of its object ID.
			get { return this.AFVersion?.VersionID ?? this.ID; }
		}

		internal bool AllowElementToExtend
		{
			// With no template, extension is allowed.
			get { return this.Template?.AllowElementToExtend ?? true; }
		}

		internal bool IsTypeOf(AFElementTemplate template, bool inLoad)
		{
			if (template == null)
			{
				return false;
			}

			VerifyDatabaseParameter<AFElementTemplate>("template", this.Database, template, false);
			AFElementTemplate myTemplate = GetTemplate(inLoad, true);
			return myTemplate != null && myTemplate.IsTypeOf(template, inLoad);
		}

		private Guid TemplateID
		{
			get { return _template.ID; }
			set
			{
				if (value != _template.ID)
				{
					_template = _template.Lookup[value];
				}
			}
		}

		/// <summary>
		/// In load mode the header is not loaded, so the result reflects whatever is already
		/// cached.
		/// </summary>
		internal AFElementTemplate GetTemplate(bool inLoad = false, bool checkDeleted = true)
		{
			if (!inLoad)
			{
				LoadHeader(checkDeleted);
			}

			return AFElementTemplate.GetTemplate(ref _template, inLoad);
		}

		internal AFAttributes GetAttributes(bool inLoad)
		{
			if (!inLoad)
			{
				Load();
			}

			// Without a transactable, the collection is created with no lock.
			if (_attributes == null)
			{
				if (this.AFTransactable != null)
				{
					lock (this.AFTransactable)
					{
						if (_attributes == null)
						{
							_attributes = new AFAttributes(AFCollectionType.SubCollection, this);
						}
					}
				}
				else
				{
					_attributes = new AFAttributes(AFCollectionType.SubCollection, this);
				}
			}

			return _attributes;
		}

		internal bool CheckPortsSupported(bool generateError)
		{
			switch (this.Identity)
			{
				case AFIdentity.Element:
				case AFIdentity.Model:
				case AFIdentity.Transfer:
					return true;
			}

			if (generateError)
			{
				throw new InvalidOperationException(AFSupport.FormatString(Properties.Resources.ERR_PORTS_NOT_SUPPORTED, FriendlyName(true, false)));
			}

			return false;
		}

		/// <summary>
		/// Walks up the parents from item and stops after checking the first AFModel. A non-element
		/// item is compared directly.
		/// </summary>
		internal bool EqualsParentInModel(AFBaseElement item)
		{
			AFElement element = item as AFElement;
			if (element != null)
			{
				for (; element != null; element = element.Parent)
				{
					if (this.Equals(element))
					{
						return true;
					}

					// Stop at the model boundary
					if (element is AFModel)
					{
						break;
					}
				}

				return false;
			}

			return this.Equals(item);
		}

		internal void UpdateIsExcluded(AFAttributeTemplate template)
		{
			// Template attributes are created first so that the attribute can be found before its
			// exclusion flag is set.
			template.ElementTemplate.CreateAttributes(true, null, null, this.Attributes, null);
			AFAttribute.FindAttribute(this, template)?.SetIsExcluded(template.IsExcluded);
		}

		internal AFExtendedProperty FindExtendedPropertyByID(Guid id)
		{
			Load();
			if (_extendedProperties != null)
			{
				return _extendedProperties[id];
			}

			return null;
		}

		internal AFExtendedProperty FindExtendedPropertyByName(string name)
		{
			Load();
			if (_extendedProperties != null)
			{
				return _extendedProperties[name];
			}

			return null;
		}

		internal override string FullPathName(AFEncodeType encodeType, AFObject relativeTo, bool inLoad, bool checkInverseRelativity, Stack<AFObject> recurseList)
		{
			// Guard against cycles
			if (recurseList != null && recurseList.Contains(this))
			{
				return null;
			}

			if (recurseList == null)
			{
				recurseList = new Stack<AFObject>();
			}

			recurseList.Push(this);
			try
			{
				if (relativeTo != null && relativeTo.MyBaseElement == this)
				{
					if (encodeType == AFEncodeType.FriendlyName)
					{
						if (relativeTo.FindParentObject() == this)
						{
							return AFObject.CurrentCultureFormat(Properties.Resources.FMT_PATH_Parent, EncodeName(encodeType, inLoad));
						}

						return AFObject.CurrentCultureFormat(Properties.Resources.FMT_PATH_This, EncodeName(encodeType, inLoad));
					}

					if (relativeTo == this)
					{
						return ".";
					}

					if (relativeTo is AFAttribute)
					{
						return "Element[.]";
					}

					if (checkInverseRelativity && relativeTo.FindParentObject() == this)
					{
						return "..";
					}

					return "Element[.]";
				}

				return base.FullPathName(encodeType, relativeTo, inLoad, checkInverseRelativity, recurseList);
			}
			finally
			{
				recurseList.Pop();
			}
		}

		/// <summary>
		/// Returns values in the same order as objectIds. Null input returns null, and an empty
		/// list returns an empty list. Unresolved or unreadable entries stay null.
		/// </summary>
		internal static IList<AFValue> GetAttributeValuesInternal<T>(PISystem system, IList<AFAttributeValueQueryID> objectIds, object queryDate, bool useSandbox, WindowsIdentity userIdentity) where T : AFBaseElement
		{
			AFObject.CheckNullOrDeleted("system", system);

			if (objectIds == null)
			{
				return null;
			}

			if (objectIds.Count == 0)
			{
				return ArrayHelper<AFValue>.EmptyList;
			}

			AFTime resolvedQueryDate = AFTime.ResolveQueryDate(queryDate);
			AFValue[] results = new AFValue[objectIds.Count];
			AFIdentity identity = AFObject.TypeToIdentity(typeof(T));
			HashSet<Guid> elementIds = new HashSet<Guid>();
			List<int> unresolvedIndexes = null;

			// Older servers cannot resolve the values, so the client loads the objects itself
			bool resolveOnClient = system.ServerCompatibilityNumber < 210000000;

			if (!resolveOnClient)
			{
				Service.dcValue[] serverValues;
				using (var proxy = system.GetProxy(false))
				{
					serverValues = proxy.GetAttributeValues(identity, objectIds, resolvedQueryDate, useSandbox, userIdentity);
				}

				if (serverValues != null && serverValues.Length > 0)
				{
					// The results array is replaced with one sized to the server reply, so the
					// index mapping assumes the server returns one entry per request.
					results = new AFValue[serverValues.Length];
					unresolvedIndexes = new List<int>();
					for (int i = 0; i < serverValues.Length; i++)
					{
						Service.dcValue serverValue = serverValues[i];
						if (serverValue != null)
						{
							// These ActualType codes mark the entries the server did not resolve.
							if ((int)serverValue.ActualType == 0 || (int)serverValue.ActualType == 35)
							{
								// The server could not resolve this value; load it on the client
								unresolvedIndexes.Add(i);
								if (!elementIds.Contains(objectIds[i].ElementID))
								{
									elementIds.Add(objectIds[i].ElementID);
								}
							}
							else
							{
								results[i] = AFValue.GetAFValueFromDCValue(system, resolvedQueryDate, null, null, serverValue);
							}
						}
					}
				}
			}
			else
			{
				for (int i = 0; i < objectIds.Count; i++)
				{
					if (!elementIds.Contains(objectIds[i].ElementID))
					{
						elementIds.Add(objectIds[i].ElementID);
					}
				}
			}

			if (resolveOnClient || unresolvedIndexes?.Count > 0)
			{
				AFNamedCollection<T> objects = LoadObjects<T>(system, elementIds.ToArray(), resolvedQueryDate);
				AFAttributeList attributeList = new AFAttributeList();
				int count = resolveOnClient ? objectIds.Count : unresolvedIndexes.Count;
				List<int> skippedIndexes = new List<int>();
				IDictionary<Guid, AFSecurityRights> securityRights = null;

				// Security is checked on the client only in client-only mode. Values already
				// resolved by the server are not checked again here.
				if (resolveOnClient)
				{
					if (userIdentity != null)
					{
						securityRights = OSIsoft.AF.AFSecurity.CheckSecurity(system, userIdentity, objects.Select(o => o.AFSecurity.Token).ToArray());
					}
					else
					{
						securityRights = objects.ToDictionary(o => o.ID, o => o.AFSecurity.SecurityRights);
					}
				}

				for (int i = 0; i < count; i++)
				{
					int index = resolveOnClient ? i : unresolvedIndexes[i];
					AFAttributeValueQueryID queryId = objectIds[index];
					T obj = objects[queryId.ElementID];
					AFAttribute attribute = null;
					if (obj != null)
					{
						attribute = AFAttribute.FindAttribute(obj, queryId.AttributeID);
					}

					bool skip = attribute == null;
					if (resolveOnClient && !skip)
					{
						// This indexer assumes that CheckSecurity returns a key for each loaded
						// object's ID.
						AFSecurityRights rights = securityRights[obj.ID];
						if (identity == AFIdentity.EventFrame)
						{
							skip = !rights.CanReadData();
						}
						else
						{
							// Configuration attributes need read rights; other attributes need
							// read-data rights. Event frames always need read-data rights.
							skip = (attribute.IsConfigurationItem && !rights.CanRead()) || (!attribute.IsConfigurationItem && !rights.CanReadData());
						}
					}

					if (skip)
					{
						skippedIndexes.Add(i);
					}
					else
					{
						attributeList.Add(attribute);
					}
				}

				AFValues attributeValues = attributeList.GetValue();
				int skippedCount = 0;
				// Skipped entries are not in attributeValues, so each value index is shifted back
				// by the number skipped so far. Example: with count 4 and index 1 skipped, slot 2
				// takes value 1 and slot 3 takes value 2.
				for (int i = 0; i < count; i++)
				{
					if (!skippedIndexes.Contains(i))
					{
						int index = resolveOnClient ? i : unresolvedIndexes[i];
						results[index] = attributeValues[i - skippedCount];
					}
					else
					{
						skippedCount++;
					}
				}
			}

			return results;
		}

		/// <summary>
		/// Only elements and event frames can be loaded here. Any other T returns null, which the
		/// caller above does not check.
		/// </summary>
		internal static AFNamedCollection<T> LoadObjects<T>(PISystem system, Guid[] ids, object queryDate) where T : AFBaseElement
		{
			switch (AFObject.TypeToIdentity(typeof(T)))
			{
				case AFIdentity.Element:
					return AFElement.LoadElements(system, ids, queryDate) as AFNamedCollection<T>;
				case AFIdentity.EventFrame:
					return AFEventFrame.LoadEventFrames(system, ids, queryDate) as AFNamedCollection<T>;
				default:
					return null;
			}
		}

		#endregion

		#region IAFCategories

		/// <summary>
		/// The category names associated with this element.
		/// </summary>
		/// <remarks>
		/// Getting this property will not result in a database server call
		/// if the element is cached in the PISystem.  Once the element is
		/// not cached, if properties are accessed that require teh client to
		/// contact the AF server a server call will occur.  With AF 2015
		/// and compatibility set accordingly, the category information will
		/// be loaded as part of the regular element refresh.
		/// <para/>
		/// The AF server always uses the ; (semicolon) character to separate
		/// all categories and their names in this property no matter the local
		/// culture setting for the list separator.
		/// </remarks>
		/// <example>
		/// The following code gets the string representation of the categories for each element in the root collection.
		/// <code source="..\Documentation.AF_Examples\AF\Asset\AFBaseElement.cs" lang="cs" region="AFBaseElement.CategoriesString" />
		/// </example>
		public string CategoriesString
		{
			get
			{
				LoadHeader(true);

				// Before a full load, the string is built from the template and the cached header
				// string, with no server call.
				if (!AFTransactable.IsLoaded)
				{
					// This method can use the template name 
					return AFSupport.BuildCategoryString(this.Template, _categoriesString);
				}

				List<string> catList = new List<string>(Categories.Count);
				foreach (var cat in Categories)
				{
					if (!cat.IsDeleted)
					{
						// The category string is sorted so that it is identical
						// from session to session.
						catList.Add(cat.Name);
					}
				}

				// Deleted categories are left out, and the names are sorted so that the string is
				// stable.
				return AFSupport.SortCagetoryString(catList);
			}
		}

		/// <summary>
		/// Gets the categories for this element.
		/// </summary>
		/// <remarks>
		/// Getting this property might result in a server call if the
		/// categories were previously not loaded or was invalidated. <para/>
		/// A <see cref="AFNotFoundException"/> can be thrown if the categories could not be found in the server
		/// or if the user does not have enough permission to access the elements in the list.
		/// </remarks>
		/// <exception cref="AFNotFoundException">
		/// Thrown when the categories could not be found in the server or
		/// </exception>
		/// <example>
		/// The following code shows how to iterate through the categories list.
		/// <code source="..\Documentation.AF_Examples\AF\Asset\AFBaseElement.cs" lang="cs" region="AFBaseElement.Categories" />
		/// </example>
		public AFCategories Categories
		{
			[DebuggerStepThrough]
			get
			{
				Load();
				return _categories;
			}
		}

		#endregion

		#region IAFAttributes

		/// <summary>
		/// Gets the attributes for this element.
		/// </summary>
		/// <remarks>
		/// Getting this property might result in a server call if the
		/// attributes were previously not loaded or was invalidated.
		/// </remarks>
		/// <exception cref="AFNotFoundException">
		/// Thrown when the attributes could not be found in the server or
		/// the user does not have sufficient permission to access the attributes.
		/// </exception>
		/// <example>
		/// The following code shows how to iterate through the attributes list.
		/// <code source="..\Documentation.AF_Examples\AF\Asset\AFBaseElement.cs" lang="cs" region="AFBaseElement.Attributes" />
		/// </example>
		public AFAttributes Attributes
		{
			[DebuggerStepThrough]
			get
			{
				// A collection that is partially loaded is returned without calling Load, so
				// partial data does not trigger a full load.
				return GetAttributes(_attributes != null && _attributes.IsPartiallyLoaded);
			}
		}

		#endregion

		#region IAFPorts

		/// <summary>
		/// Gets the ports for this element.
		/// </summary>
		/// <remarks>
		/// Getting this property might result in a server call if the list is not previously loaded or was invalidated.
		/// </remarks>
		/// <example>
		/// The following code shows how to iterate through all ports.
		/// <code source="..\Documentation.AF_Examples\AF\Asset\AFBaseElement.cs" lang="cs" region="AFBaseElement.Ports" />
		/// </example>
		public virtual AFPorts Ports
		{
			[DebuggerStepThrough]
			get
			{
				Load();

				if (_ports == null)
				{
					this.CreatePortCollection();
				}

				return _ports;
			}
		}

		#endregion

		#region IAFExtendedProperties

		/// <summary>
		/// The dictionary of extended properties for this object.
		/// </summary>
		/// <remarks>
		/// Getting this property might result in a server call as extended
		/// properties are part of the partially loaded object which needs
		/// to pick up additional properties after it is cached in the
		/// PISystem cache.  Setting the <see cref="AFObject.AFLazyLoadFunctions">AFLazyLoadFunctions</see>
		/// is one way of controlling how a partially loaded object is completed or filled in.
		/// </remarks>
		/// <exception cref="AFNotFoundException">
		/// Thrown when the extended properties could not be found in the server or
		/// the user does not have sufficient permission to access the extended properties.
		/// </exception>
		/// <example>
		/// The following code shows how to iterate through the extended properties list.
		/// <code source="..\Documentation.AF_Examples\AF\Asset\AFBaseElement.cs" lang="cs" region="AFBaseElement.ExtendedProperties" />
		/// </example>
		public IDictionary<String, Object> ExtendedProperties
		{
			[DebuggerStepThrough]
			get
			{
				Load();

				if (_extendedProperties == null)
				{
					lock (this.AFTransactable)
					{
						if (_extendedProperties == null)
						{
							CreateExtendedPropertiesCollection();
						}
					}
				}

				return _extendedProperties;
			}
		}

		#endregion

		#region New V2 methods

		#region Annotations

		/// <summary>
		/// Returns all the annotations associated with the element.
		/// Only elements can have annotations associated with them, not
		/// subcollection items.
		/// </summary>
		/// <returns>
		/// A list of annotations using the element as an owning target.
		/// </returns>
		public IList<AFAnnotation> GetAnnotations()
		{
			List<AFAnnotation> annotations = new List<AFAnnotation>();

			// Annotations are supported only from compatibility 2800000. Older servers return an
			// empty list.
			if (this.PISystem != null && this.PISystem.ServerCompatibilityNumber >= 2800000)
			{
				// We need this list so that we can make sure that uncommitted annotations always take priority.
				var reconcileDictionary = new Dictionary<Guid, int>();

				// Load the element header outside the lock while we can tolerant a call to the server
				LoadHeader(true);

				// New objects are omitted here.
				if (AFTransactable?.IsNew == false)
				{
					Service.dcAnnotation[] anns = null;
					// Below 210000060 the proxy is asked to ignore element versions.
					bool forceIgnoringElementVersions = PISystem.ServerCompatibilityNumber < 210000060;

					using (var proxy = GetProxy(forceIgnoringElementVersions))
					{

						anns = proxy.GetAnnotations(this);
					}

					if (anns?.Length > 0)
					{
						int i = 0;
						foreach (var ann in AFAnnotation.ConvertToAFAnnotations(this, anns))
						{
							annotations.Add(ann);
							reconcileDictionary.Add(ann.ID, i++);
						}
					}
				}

				// Cached items are always given preference.
				if (Database?.HasModifiedAnnotations(this.ID) == true)
				{
					// Modified annotations in the cache replace server copies with the same ID.
					// New ones are appended in creation order.
					foreach (var ann in Database.FindModifiedAnnotations(this.ID).OrderBy(a => a.CreationDate))
					{
						int curIdx;

						if (reconcileDictionary.TryGetValue(ann.ID, out curIdx))
						{
							annotations[curIdx] = ann;
						}
						else
						{
							annotations.Add(ann);
						}
					}
				}
			}

			return annotations;
		}

		#endregion
		#endregion

		/// <summary>
		/// Moves local content into the new template. Default names are captured first because the
		/// items are removed from the element when they move, and the defaults are matched again by
		/// name afterwards.
		/// </summary>
		protected virtual void InitializeCreatedElementTemplate(AFElementTemplate newTemplate, IDictionary<Guid, Guid> contactIdMap)
		{
			if (newTemplate != null)
			{
				newTemplate.Description = this.Description;

				if (this.AllowElementToExtend || SupportsAddingCategories(this.PISystem))
				{
					CopyCategoriesToTemplate(newTemplate);
				}

				if (this.AllowElementToExtend)
				{
					// Remember the default names before the items move to the template
					string defaultAttributeName = this.DefaultAttribute != null ? this.DefaultAttribute.Name : string.Empty;
					string defaultInputPortName = this.DefaultInputPort != null ? this.DefaultInputPort.Name : string.Empty;
					string defaultOutputPortName = this.DefaultOutputPort != null ? this.DefaultOutputPort.Name : string.Empty;
					string defaultUndirectedPortName = this.DefaultUndirectedPort != null ? this.DefaultUndirectedPort.Name : string.Empty;

					CopyAttributesToTemplate(this.Attributes, newTemplate.AttributeTemplates, contactIdMap);
					CopyPortsToTemplate(newTemplate);

					if (!string.IsNullOrEmpty(defaultAttributeName))
					{
						newTemplate.DefaultAttribute = newTemplate.AttributeTemplates[defaultAttributeName];
					}

					if (!string.IsNullOrEmpty(defaultInputPortName))
					{
						newTemplate.DefaultInputPort = newTemplate.Ports[defaultInputPortName];
					}

					if (!string.IsNullOrEmpty(defaultOutputPortName))
					{
						newTemplate.DefaultOutputPort = newTemplate.Ports[defaultOutputPortName];
					}

					if (!string.IsNullOrEmpty(defaultUndirectedPortName))
					{
						newTemplate.DefaultUndirectedPort = newTemplate.Ports[defaultUndirectedPortName];
					}
				}
			}
		}

		private void CopyCategoriesToTemplate(AFElementTemplate newTemplate)
		{
			List<AFCategory> elementCats = new List<AFCategory>();
			foreach (var elementCat in this.Categories)
			{
				// Categories already supplied by the template are not copied.
				if (!elementCat.IsFromTemplate(this.Categories))
				{
					newTemplate.Categories.Add(elementCat);
					elementCats.Add(elementCat);
				}
			}

			// Remove the copied cats from the element
			foreach (var cat in elementCats)
			{
				this.Categories.Remove(cat);
			}
		}

		private void CopyPortsToTemplate(AFElementTemplate newTemplate)
		{
			// Any existing ports on the new template are cleared before the local ports are
			// copied.
			newTemplate.Ports.Clear();
			if (_ports != null)
			{
				List<AFPort> portsToRemove = new List<AFPort>();
				foreach (AFPort port in this.Ports)
				{
					if (!port.IsFromTemplate)
					{
						AFPort newPort = newTemplate.Ports.Add(port.Name);
						newPort.Description = port.Description;
						newPort.Type = port.Type;
						newPort.MaxConnections = port.MaxConnections;
						newPort.AllowedElementTypes = port.AllowedElementTypes;
						newPort.AllowedElementTemplate = port.AllowedElementTemplate;
						foreach (var cat in port.AllowedElementCategories)
						{
							newPort.AllowedElementCategories.Add(cat);
						}

						portsToRemove.Add(port);
					}
				}
				// Ports are removed after the loop so the collection is not changed while it is
				// being enumerated.
				foreach (AFPort port in portsToRemove)
				{
					this.Ports.Remove(port);
				}
			}
		}

		private void CopyAttributesToTemplate(AFAttributes attributes, AFAttributeTemplates templates, IDictionary<Guid, Guid> contactIdMap)
		{
			var notification = this as AFNotification;
			var removeList = new List<AFAttribute>();

			// Create attribute templates for the local attributes and remove them from the element
			foreach (AFAttribute subAttribute in attributes)
			{
				// Only local attributes, those without a template, are moved. Their children are
				// handled by recursion into the new sub-template.
				if (subAttribute.Template == null)
				{
					AFAttributeTemplate subTemplate = templates.Add(subAttribute.Name);
					subTemplate.Description = subAttribute.Description;
					subTemplate.DisplayDigits = subAttribute.DisplayDigits;
					subTemplate.IsConfigurationItem = subAttribute.IsConfigurationItem;
					subTemplate.IsManualDataEntry = subAttribute.IsManualDataEntry;
					subTemplate.IsHidden = subAttribute.IsHidden;
					subTemplate.Trait = subAttribute.Trait;

					if (subAttribute.Trait == null)
					{
						// If the new element's attributes don't have a trait, lets set the type off the attribute.
						subTemplate.Type = subAttribute.Type;
						subTemplate.TypeQualifier = subAttribute.TypeQualifier;
						subTemplate.DefaultUOM = subAttribute.DefaultUOM;
					}
					else
					{
						// In case the trait has an inherited type or UOM, leave it to the inheritance.
						if (!subAttribute.Trait.IsTypeInherited)
						{
							subTemplate.TypeQualifier = subAttribute.TypeQualifier;
							subTemplate.Type = subAttribute.Type;
						}

						if (!subAttribute.Trait.IsUOMInherited)
						{
							subTemplate.DefaultUOM = subAttribute.DefaultUOM;
						}
					}

					if (subAttribute.DataReferencePlugIn != null)
					{
						subTemplate.DataReferencePlugIn = subAttribute.DataReferencePlugIn;
						subTemplate.ConfigString = subAttribute.ConfigString;
					}
					else
					{
						AFValue val = subAttribute.GetValue();
						if (val != null)
						{
							// See if we have to do any special copying, renaming the file if needed
							object val2 = AFFile.CopyValue(subTemplate, val);

							if (val2 != null)
							{
								val.Value = val2;
							}

							subTemplate.SetValue(val.Value, val.UOM);

						}
					}

					foreach (AFCategory state in subAttribute.Categories)
					{
						subTemplate.Categories.Add(state);
					}

					if (notification != null)
					{
						notification.CopyContentToTemplate(subAttribute, subTemplate, contactIdMap);
					}

					removeList.Add(subAttribute);

					CopyAttributesToTemplate(subAttribute.Attributes, subTemplate.AttributeTemplates, contactIdMap);
				}
			}

			// Removal happens after enumeration, and each moved attribute is marked deleted.
			foreach (var attrib in removeList)
			{
				attributes.RemoveTemplateItem(attrib, false);
				attrib.IsDeleted = true;
			}
		}

		private void RemoveTemplateItems(bool removeAll = false, bool inLoad = false)
		{
			var notification = this as AFNotification;
			// Category template items are removed only when the server cannot add categories and
			// removeAll is requested.
			var removeCategoryTemplateItems = SupportsAddingCategories(this.PISystem) == false ? removeAll : false;

			// In load mode only collections already loaded are cleaned, so nothing new is loaded
			// from the server.
			if (inLoad)
			{
				// If these have not been instantiated, we do not need to fully
				// instantiate them here just to oretend they were never loaded.
				if (_attributes != null && _attributes.IsLoaded)
				{
					_attributes.RemoveTemplateItems(removeAll);
				}

				if (_categories != null && _categories.IsLoaded)
				{
					_categories.RemoveTemplateItems(removeCategoryTemplateItems);
				}

				if (_ports != null && _ports.IsLoaded)
				{
					_ports.RemoveTemplateItems(removeAll);
				}

				if (notification != null)
				{
					if (notification.NotificationContacts.IsLoaded)
					{
						notification.NotificationContacts.RemoveTemplateItems(false);
					}

					if (notification.IsContentsLoaded)
					{
						notification.Contents.RemoveTemplateItems(removeAll);
					}
				}
			}
			else
			{
				this.Attributes.RemoveTemplateItems(removeAll);
				this.Categories.RemoveTemplateItems(removeCategoryTemplateItems);
				this.Ports.RemoveTemplateItems(removeAll);
				if (notification != null)
				{
					notification.NotificationContacts.RemoveTemplateItems(false);
					notification.Contents.RemoveTemplateItems(removeAll);
				}
			}
		}

		private AFAttribute GetAttributeByTraitInternal(AFAttributes attributes, AFAttributeTrait trait, bool checkTemplate = false, AFElementTemplate template = null)
		{
			foreach (AFAttribute attr in attributes)
			{
				// With checkTemplate, only attributes whose template belongs to the given element
				// template match at this level.
				if (checkTemplate && !object.Equals(attr.Template?.ElementTemplate, template))
				{
					continue;
				}

				if (trait.Equals(attr.Trait))
				{
					return attr;
				}

				// check sub-attributes
				if (attr.HasChildren)
				{
					var result = GetAttributeByTraitInternal(attr.Attributes, trait);
					if (result != null)
					{
						return result;
					}
				}
			}

			return null;
		}

		private void GetAttributesByTraitInternal(AFAttributes attributes, List<AFAttribute> attrList, ICollection<AFAttributeTrait> traits)
		{
			foreach (AFAttribute attr in attributes)
			{
				if (attr.Trait != null && traits.Contains(attr.Trait))
				{
					attrList.Add(attr);
				}

				// check sub-attributes
				if (attr.HasChildren)
				{
					GetAttributesByTraitInternal(attr.Attributes, attrList, traits);
				}
			}
		}

		#region Import & Export

		internal override bool ExportBuildList(AFExportInfo exportInfo, bool includePeers, bool topLevelOnly)
		{
			bool exportObject;

			AFElement root = this as AFElement;
			AFEventFrame root2 = this as AFEventFrame;

			// A non-root element or event frame is exported only when a top-level export does not
			// already list it.
			if (topLevelOnly && root != null && !root.IsRoot)
			{
				exportObject = !exportInfo.ExportListContains(this);
			}
			else if (topLevelOnly && root2 != null && !root2.IsRoot)
			{
				exportObject = !exportInfo.ExportListContains(this);
			}
			else
			{
				exportObject = base.ExportBuildList(exportInfo, includePeers, topLevelOnly);
			}

			if (exportObject)
			{
				if (exportInfo.AllReferences)
				{
					// For a db export, the cats, templates, and attributes should already be on the queue
					if (!exportInfo.DatabaseExport)
					{
						if (!exportInfo.UseCSV)
						{
							foreach (var cat in this.Categories)
							{
								cat.ExportBuildList(exportInfo, false, true);
							}
						}

						if (this.Template == null || this.Template.AllowElementToExtend)
						{
							foreach (var attrib in this.Attributes)
							{
								// Attributes from templates are exported with the template itself
								if (attrib.Template == null)
								{
									attrib.ExportBuildList(exportInfo, false, true);
								}
							}
						}
					}
					if (!exportInfo.UseCSV && this.Template != null)
					{
						this.Template.ExportBuildList(exportInfo, false, true);
					}
				}

				return true;
			}
			else
			{
				return false;
			}
		}

		internal virtual void ExportReference(AFExportInfo exportInfo, AFReferenceType refType)
		{
			base.ExportReference(exportInfo);
			this.InternalExportCore(exportInfo, refType);
		}

		internal override void ExportCore(AFExportInfo exportInfo)
		{
			base.ExportCore(exportInfo);
			this.InternalExportCore(exportInfo, null);
		}

		private void InternalExportCore(AFExportInfo exportInfo, AFReferenceType refType)
		{
			// Field columns are written for XML objects that are not references, and for CSV rows
			// that are not references.
			if ((exportInfo.UseXML && refType == null) || (exportInfo.UseCSV && !exportInfo.ExportObjectIsReference))
			{
				bool defaultValues = exportInfo.DefaultValues;

				if (!String.IsNullOrEmpty(this.Description) || defaultValues || (this.Template != null && !String.IsNullOrEmpty(this.Template.Description)))
				{
					exportInfo.ExportStringValue(AFBaseElement.XML_DESCRIPTION_COL, this.Description);
				}

				if (this.TemplateID != Guid.Empty && this.Template != null)
				{
					exportInfo.ExportStringValue(AFBaseElement.XML_TEMPLATE_COL, this.Template.Name);
				}

				if (defaultValues || this.IsAnnotated)
				{
					exportInfo.WriteElementBoolean(AFBaseElement.XML_ISANNOTATED_COL, this.IsAnnotated);
				}

				// Defaults are exported only when there is no template, because a template defines
				// them itself. CSV always writes them.
				if (this.TemplateID == Guid.Empty || this.Template == null || exportInfo.UseCSV)
				{
					if (this.DefaultAttribute != null)
					{
						exportInfo.ExportStringValue(AFBaseElement.XML_DEFAULTATTRIBUTE_COL, this.DefaultAttribute.Name);
					}
					else if (defaultValues)
					{
						exportInfo.ExportStringValue(AFBaseElement.XML_DEFAULTATTRIBUTE_COL, string.Empty);
					}

					if (this.CheckPortsSupported(false))
					{
						if (this.DefaultInputPort != null)
						{
							exportInfo.ExportStringValue(AFBaseElement.XML_DEFAULTINPUTPORT_COL, this.DefaultInputPort.Name);
						}
						else if (defaultValues || this.Ports.HasInputPort)
						{
							exportInfo.ExportStringValue(AFBaseElement.XML_DEFAULTINPUTPORT_COL, string.Empty);
						}

						if (this.DefaultOutputPort != null)
						{
							exportInfo.ExportStringValue(AFBaseElement.XML_DEFAULTOUTPUTPORT_COL, this.DefaultOutputPort.Name);
						}
						else if (defaultValues || this.Ports.HasOutputPort)
						{
							exportInfo.ExportStringValue(AFBaseElement.XML_DEFAULTOUTPUTPORT_COL, string.Empty);
						}

						if (this.DefaultUndirectedPort != null)
						{
							exportInfo.ExportStringValue(AFBaseElement.XML_DEFAULTUNDIRECTEDPORT_COL, this.DefaultUndirectedPort.Name);
						}
						else if (defaultValues || this.Ports.HasUndirectedPort)
						{
							exportInfo.ExportStringValue(AFBaseElement.XML_DEFAULTUNDIRECTEDPORT_COL, string.Empty);
						}
					}
				}
			}

			if (exportInfo.UseCSV)
			{
				if (refType != null)
				{
					exportInfo.ExportStringValue("ReferenceType", refType.Name);
					// A reference row carries only its reference type, with no categories or
					// attribute values.
					return;
				}
				else if (exportInfo.CurrentReferenceType != null)
				{
					exportInfo.ExportStringValue("ReferenceType", exportInfo.CurrentReferenceType.Name);
				}

				if (!exportInfo.ExportObjectIsReference)
				{
					exportInfo.ExportStringValue(AFObject.CSV_CATEGORIES_COL, this.CategoriesString);
					ExportAttrConfigOrValue(exportInfo);
				}
			}
		}

		internal override void ExportChildren(AFExportInfo exportInfo)
		{
			base.ExportChildren(exportInfo);

			// Export any child items of this data node
			if (exportInfo.IsExportingType(typeof(IDictionary)))
			{
				if (_extendedProperties == null)
				{
					// The Load call recreates the collection
					Load();
				}

				if (_extendedProperties != null)
				{
					foreach (AFExtendedProperty property in _extendedProperties.CopyToSortedArray())
					{
						property.Export(exportInfo);
					}
				}
			}

			if (exportInfo.UseXML)
			{
				// The base template will take care of exporting removed and override categories
				foreach (AFCategory category in this.Categories.CopyToSortedArray())
				{
					if (this.Template == null || !this.Template.Categories.Contains(category))
					{
						category.ExportReference(exportInfo);
					}
				}
			}

			AFModel model = this as AFModel;
			if (exportInfo.UseCSV && model != null && model.Layers != null && exportInfo.IsExportingType(typeof(AFLayers)))
			{
				foreach (AFLayer layer in model.Layers)
				{
					if (layer != null)
					{
						layer.Export(exportInfo);
					}
				}
			}

			// Export child attributes from "Attributes".
			if (exportInfo.IsExportingType(typeof(AFAttribute)) && this.Attributes.Count > 0)
			{
				ExportAttributes(exportInfo, this.Attributes);
			}

			if (_ports != null && exportInfo.IsExportingType(typeof(AFPort)))
			{
				foreach (AFPort port in this.Ports.CopyToSortedArray())
				{
					if (!port.IsFromTemplate)
					{
						port.Export(exportInfo);
					}
				}
			}

			// Export Annotations
			if (this.IsAnnotated && exportInfo.IsExportingType(typeof(AFAnnotation)))
			{
				foreach (var ann in this.GetAnnotations())
				{
					ann.ExportXml(exportInfo);
				}
			}
		}

		internal void ExportAttributes(AFExportInfo exportInfo, AFAttributes attributes)
		{
			foreach (AFAttribute attrib in attributes.CopyToSortedArray())
			{
				attrib.Export(exportInfo);

				// A flat export lists nested attributes as separate entries.
				if (exportInfo.Flat && attrib.HasChildren)
				{
					ExportAttributes(exportInfo, attrib.Attributes);
				}
			}
		}

		internal void ExportAttrConfigOrValue(AFExportInfo exportInfo)
		{

			if (exportInfo.UseCSV)
			{

				// Add config or results values for the attribute columns of the export.

				String[] headings = exportInfo.ExportHeadings;
				if (headings != null)
				{
					// Look for nested attributes
					foreach (String s in headings)
					{
						// Column headings that start with "|" name attribute paths.
						if ((!string.IsNullOrEmpty(s)) && s.StartsWith("|", StringComparison.Ordinal))
						{
							AFAttribute attribute = AFAttribute.FindAttribute(s, this);
							if (attribute != null)
							{
								attribute.ExportConfigOrValue(exportInfo);
							}
						}
					}
				}
			}
		}

		internal override void ImportNodeUpdate(AFImportInfo importInfo, string newName, IDictionary nodeValues)
		{
			try
			{
				// A new object from an XML import with CreateConfig is marked for config creation,
				// unless the node already names an operation.
				if (importInfo.UseXML && importInfo.CreateConfig && this.AFTransactable != null && this.AFTransactable.IsNew && nodeValues[XML_OPERATION_ATTR] == null)
				{
					nodeValues[XML_OPERATION_ATTR] = XML_OPERATION_CREATECONFIG;
				}

				if (!String.IsNullOrEmpty(newName))
				{
					// Only the last segment after a backslash is used as the name, unless the
					// backslash is the last character.
					int lastSlashIndex = newName.LastIndexOf('\\');
					if (lastSlashIndex >= 0 && lastSlashIndex < newName.Length - 1)
					{
						this.Name = newName.Substring(lastSlashIndex + 1);
					}
					else
					{
						this.Name = newName;
					}
				}

				string description = nodeValues[XML_DESCRIPTION_COL] as string;
				if (description != null)
				{
					this.Description = description;
				}

				string templateName = nodeValues[XML_TEMPLATE_COL] as string;
				if (!String.IsNullOrEmpty(templateName))
				{
					AFElementTemplate templ = this.Database.ElementTemplates[templateName];
					if (templ == null)
					{
						Exception error = new ArgumentException(AFSupport.FormatString(Properties.Resources.ERR_IMPORT_TEMPLATE_NOT_FOUND, templateName, this.FriendlyName(true, false)));
						importInfo.RaiseProgressEvent(this, error, true);
						return;
					}
					else
					{
						this.Template = templ;
					}
				}
				else if (templateName != null && templateName.Length == 0)
				{
					this.Template = null;
				}

				// Not set for paste operations
				if (importInfo.UseXML && this.AFTransactable != null && this.AFTransactable.IsNew && !importInfo.PasteOperation)
				{
					string isAnnotatedString = nodeValues[XML_ISANNOTATED_COL] as string;
					if (!String.IsNullOrEmpty(isAnnotatedString))
					{
						this.IsAnnotated = importInfo.ReadBoolean(isAnnotatedString);
					}
				}

				if (importInfo.UseCSV)
				{
					string categoriesString = nodeValues[AFBaseElement.CSV_CATEGORIES_COL] as string;
					if (categoriesString != null)
					{
						Categories.ImportCategories(importInfo, categoriesString);
					}

					foreach (string key in nodeValues.Keys)
					{
						// Keys starting with "|" are attributes

						if (!String.IsNullOrEmpty(key) && key.StartsWith("|", StringComparison.OrdinalIgnoreCase))
						{
							try
							{
								string attributeName = key.Substring(1);
								categoriesString = nodeValues[key] as string;
								AFAttribute attr = this.Attributes[attributeName];
								if (attr != null && !attr.IsDeleted)
								{
									attr.ImportCsvUpdateConfigOrValue(importInfo, categoriesString);
								}
								else if (!String.IsNullOrEmpty(categoriesString))
								{
									throw new ArgumentException(AFSupport.FormatString(Properties.Resources.MSG_ERROR_SETTING_MISSING_ATTR_VALUE, attributeName));
								}
							}
							catch (Exception ex)
							{
								if (AFImportInfo.IsCatchableException(ex))
								{
									// A true return from the progress event stops processing of
									// the rest of this node.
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
					}
				}
			}
			catch (Exception ex)
			{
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

		internal override void ImportEnd(AFImportInfo importInfo, IDictionary nodeValues)
		{
			try
			{
				// Defaults can be set only when there is no template. A missing attribute or port
				// in CSV is deferred, since records may arrive out of order.
				if (this.Template == null)
				{
					string itemName = nodeValues[XML_DEFAULTATTRIBUTE_COL] as string;
					if (itemName != null)
					{
						if (string.IsNullOrEmpty(itemName))
						{
							this.DefaultAttribute = null;
						}
						else
						{
							AFAttribute attribute = this.Attributes[itemName];

							if (importInfo.UseCSV && attribute == null)
							{
								AFDeferredChange change = new AFDeferredChange(new object[] { this, XML_DEFAULTATTRIBUTE_COL, itemName }, importInfo.ReaderCurrentLineNumber, importInfo.ReaderCurrentPosition);
								importInfo.AddDeferredChange(change);
							}
							else
							{
								this.DefaultAttribute = attribute;
							}
						}
					}

					if (this.CheckPortsSupported(false))
					{
						itemName = nodeValues[XML_DEFAULTINPUTPORT_COL] as string;
						if (itemName != null)
						{
							if (string.IsNullOrEmpty(itemName))
							{
								this.DefaultInputPort = null;
							}
							else
							{
								AFPort port = this.Ports[itemName];
								if (port == null)
								{
									if (importInfo.UseCSV)
									{
										// It is possible that the records don't come in the order we expect,
										// so we try again later
										AFDeferredChange change = new AFDeferredChange(new object[] { this, XML_DEFAULTINPUTPORT_COL, itemName }, importInfo.ReaderCurrentLineNumber, importInfo.ReaderCurrentPosition);
										importInfo.AddDeferredChange(change);
									}
									else
									{
										Exception error = new InvalidOperationException(AFSupport.FormatString(Properties.Resources.ERR_IMPORT_DEFAULT_PORT_NOT_FOUND, itemName, this.FriendlyName(true, false)));
										if (importInfo.RaiseProgressEvent(this, error, true))
										{
											return;
										}
									}
								}
								else
								{
									this.DefaultInputPort = port;
								}
							}
						}

						itemName = nodeValues[XML_DEFAULTOUTPUTPORT_COL] as string;
						if (itemName != null)
						{
							if (string.IsNullOrEmpty(itemName))
							{
								this.DefaultOutputPort = null;
							}
							else
							{
								AFPort port = this.Ports[itemName];
								if (port == null)
								{
									if (importInfo.UseCSV)
									{
										// It is possible that the records don't come in the order we expect,
										// so we try again later
										AFDeferredChange change = new AFDeferredChange(new object[] { this, XML_DEFAULTOUTPUTPORT_COL, itemName }, importInfo.ReaderCurrentLineNumber, importInfo.ReaderCurrentPosition);
										importInfo.AddDeferredChange(change);
									}
									else
									{
										Exception error = new InvalidOperationException(AFSupport.FormatString(Properties.Resources.ERR_IMPORT_DEFAULT_PORT_NOT_FOUND, itemName, this.FriendlyName(true, false)));
										if (importInfo.RaiseProgressEvent(this, error, true))
										{
											return;
										}
									}
								}
								else
								{
									this.DefaultOutputPort = port;
								}
							}
						}

						itemName = nodeValues[XML_DEFAULTUNDIRECTEDPORT_COL] as string;
						if (itemName != null)
						{
							if (string.IsNullOrEmpty(itemName))
							{
								this.DefaultUndirectedPort = null;
							}
							else
							{
								AFPort port = this.Ports[itemName];
								if (port == null)
								{
									if (importInfo.UseCSV)
									{
										// It is possible that the records don't come in the order we expect,
										// so we try again later
										AFDeferredChange change = new AFDeferredChange(new object[] { this, XML_DEFAULTUNDIRECTEDPORT_COL, itemName }, importInfo.ReaderCurrentLineNumber, importInfo.ReaderCurrentPosition);
										importInfo.AddDeferredChange(change);
									}
									else
									{
										Exception error = new InvalidOperationException(AFSupport.FormatString(Properties.Resources.ERR_IMPORT_DEFAULT_PORT_NOT_FOUND, itemName, this.FriendlyName(true, false)));
										if (importInfo.RaiseProgressEvent(this, error, true))
										{
											return;
										}
									}
								}
								else
								{
									this.DefaultUndirectedPort = port;
								}
							}
						}
					}
				}
				else if (string.Equals(nodeValues[XML_OPERATION_ATTR] as string, XML_OPERATION_CREATECONFIG, StringComparison.OrdinalIgnoreCase))
				{
					AFDataReference.CreateConfig(this, false, null);
				}
				else if (importInfo.UseCSV && importInfo.CreateConfig)
				{
					// Configure the element's data references at the end of the import.
					importInfo.AddObjectToConfigure(this);
				}
			}
			catch (Exception ex)
			{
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

			base.ImportEnd(importInfo, nodeValues);
		}

		internal override AFObject ImportNodeAdd(AFImportInfo importInfo, AFIdentity identity, string childName, Guid childID, IDictionary nodeValues)
		{
			// An empty child ID gets a new ID scoped to this element.
			if (childID == Guid.Empty)
			{
				childID = AFObject.NewGuid(this, identity);
			}

			switch (identity)
			{
				case AFIdentity.Port:
					AFPort port = this.Ports.AddInternal(childID, childName);
					if (port != null)
					{
						port.ImportNodeUpdate(importInfo, port.Name, nodeValues);
					}
					return port;

				case AFIdentity.Attribute:
					AFAttribute attrib;
					// Only add attributes to the attributes collection after we know that the attribute does
					// not exist already.
					attrib = this.Attributes[childName];
					if (attrib != null)
					{
						// An existing attribute is only updated when it is not excluded.
						StringDictionary columnDictionary = null;
						if (importInfo.UseCSV)
						{
							columnDictionary = AFAttribute.CsvColumnDictionary;
						}

						string isExcludedKey = AFCsvColumn.GetColumnName(columnDictionary, "IsExcluded");
						if (nodeValues.Contains(isExcludedKey))
						{
							attrib.IsExcluded = Convert.ToBoolean(nodeValues[isExcludedKey], importInfo.Culture);
						}

						if (attrib.IsExcluded)
						{
							return attrib;
						}
					}
					else
					{
						// A leading "|" means a top-level attribute. Text before the last "|"
						// names the parent attribute, which must already exist.
						int separatorIndex = childName.LastIndexOf('|');
						if (separatorIndex == 0) //  handle  empty parent attribute name (non-nesting attributes)
						{
							attrib = this.Attributes.AddInternal(childID, childName.Substring(1));
						}
						else if (separatorIndex > 0)
						{
							AFAttribute parent = this.Attributes[childName.Substring(0, separatorIndex)];
							if (parent != null)
							{
								attrib = parent.Attributes.AddInternal(childID, childName.Substring(separatorIndex + 1));
							}
							else
							{
								Exception error = new InvalidOperationException(AFSupport.FormatString(Properties.Resources.ERR_IMPORT_ATTRIBUTE_NOT_FOUND, childName.Substring(0, separatorIndex), this.FriendlyName(true, false)));
								importInfo.RaiseProgressEvent(this, error, true);
								return null;
							}
						}
						else
						{
							attrib = this.Attributes.AddInternal(childID, childName);
						}
					}

					if (attrib != null)
					{
						// For nested attributes only the name of the last level is used.
						attrib.ImportNodeUpdate(importInfo, attrib.Name, nodeValues);
					}

					return attrib;

				case AFIdentity.Unknown:
					// Links are not processed as extended properties.
					if (childName.StartsWith("PIAFLINK%", StringComparison.OrdinalIgnoreCase))
					{
						return null;
					}
					this.Load();

					if (_extendedProperties == null)
					{
						CreateExtendedPropertiesCollection();
					}

					AFExtendedProperty extprop = this._extendedProperties.AddInternal(childID, childName, null, true);
					if (extprop != null)
					{
						extprop.ImportNodeUpdate(importInfo, extprop.Name, nodeValues);
					}

					return extprop;

				case AFIdentity.CategoryElement:
					{
						// If adding the reference fails, let the database import the category.
						AFObject item = this.ImportAddReference(importInfo, identity, childName, childID, null);

						if (item != null)
						{
							return item;
						}
						else
						{
							return Database?.ImportNodeAdd(importInfo, identity, childName, childID, nodeValues);
						}
					}

				case AFIdentity.Analysis:
					// The analysis belongs to the element that we are importing it to.
					nodeValues["Target"] = this;
					var analysis = Database.ImportNodeAdd(importInfo, identity, childName, childID, nodeValues) as AFAnalysis;
					if (importInfo.PasteOperation)
					{
						analysis.SetStatus(AFStatus.NotConfigured);
					}

					return analysis;

				case AFIdentity.Notification:
					nodeValues["Target"] = this;
					return Database.ImportNodeAdd(importInfo, identity, childName, childID, nodeValues) as AFNotification;

				case AFIdentity.Element:
					// The database builds a child element as it builds a root one, into this element's children.
					if (this is AFElement parentElement && Database != null)
						return Database.ImportNodeAdd(importInfo, identity, childName, childID, nodeValues, parentElement.Elements);
					break;

				case AFIdentity.Annotation:
					// Annotations are created only for new, annotated elements, and each is saved
					// at once.
					if (this.AFTransactable?.IsNew == true && IsAnnotated)
					{
						// This supports an L6 DB export/reimport workflow.
						AFAnnotation ann = new AFAnnotation(this, childID);
						ann.ImportXml(importInfo, nodeValues);
						ann.Save();
					}

					return null;

				// Have the database object handle it...
				case AFIdentity.CategoryAnalysis:
				case AFIdentity.CategoryAttribute:
				case AFIdentity.CategoryReferenceType:
				case AFIdentity.CategoryTable:
				case AFIdentity.ElementTemplate:
				case AFIdentity.EnumerationSet:
				case AFIdentity.ReferenceType:
				case AFIdentity.Table:
				case AFIdentity.TableConnection:
				case AFIdentity.CategoryNotificationRule:
					if (this.Database != null)
					{
						return Database.ImportNodeAdd(importInfo, identity, childName, childID, nodeValues);
					}
					break;

				// Have the system handle it...
				case AFIdentity.UOMDatabase:
				case AFIdentity.Contact:
				case AFIdentity.NotificationContactTemplate:
					if (this.PISystem != null)
					{
						return this.PISystem.ImportNodeAdd(importInfo, identity, childName, childID, nodeValues);
					}
					break;
			}

			return null;
		}

		internal override AFObject ImportAddReference(AFImportInfo importInfo, AFIdentity identity, string refName, Guid refID, AFReferenceType refType)
		{
			try
			{
				switch (identity)
				{
					case AFIdentity.CategoryElement:
						AFCategory category = this.MyDatabase.ElementCategories.FindItemInCollection(refName, refID, false, false);
						// A missing category is created only when the import allows both creation
						// and new categories and the name is not empty.
						if (category == null && importInfo.AllowCreate && importInfo.CreateCategories && !String.IsNullOrEmpty(refName))
						{
							category = this.MyDatabase.ElementCategories.AddInternal(refID, refName);
						}

						if (category != null)
						{
							this.Categories.Add(category);
						}
						return category;
				}
			}
			catch (Exception ex)
			{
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

			return null;
		}

		internal override void ImportRemove(AFImportInfo importInfo, AFObject afobject)
		{
			switch (afobject.Identity)
			{
				case AFIdentity.CategoryElement:
					Categories.Remove(afobject as AFCategory);
					return;

				case AFIdentity.Port:
					Ports.Remove(afobject as AFPort);
					return;

				case AFIdentity.Attribute:
					AFAttribute attrib = afobject as AFAttribute;
					if (attrib != null)
					{
						// Child attributes are removed only when they belong to this element.
						if (attrib.Parent == null)
						{
							Attributes.Remove(attrib);
						}
						else if (attrib.Element == this)
						{
							AFAttribute parentAttribute = attrib.Parent;
							if (parentAttribute.Attributes != null)
							{
								parentAttribute.Attributes.Remove(attrib);
							}
						}
					}
					return;

				case AFIdentity.Unknown:
					AFExtendedProperty extprop = afobject as AFExtendedProperty;
					if (extprop != null)
					{
						ExtendedProperties.Remove(extprop.Name);
						return;
					}

					break;
			}

			// Let the base class handle the rest
			base.ImportRemove(importInfo, afobject);
		}

		#endregion

		private Guid DefaultAttributeID
		{
			get { return _defaultsStorage.DefaultAttributeID; }
		}

		private Guid DefaultInputPortID
		{
			get { return _defaultsStorage.DefaultInputPortID; }
		}

		private Guid DefaultOutputPortID
		{
			get { return _defaultsStorage.DefaultOutputPortID; }
		}

		private Guid DefaultUndirectedPortID
		{
			get { return _defaultsStorage.DefaultUndirectedPortID; }
		}

		/// <summary>
		/// Returns the default port of the given type.
		/// </summary>
		[Browsable(false)]
		[Obsolete("Use DefaultInputPort, DefaultOutputPort, and DefaultUndirectedPort properties.")]
		public AFPort GetDefaultPort(AFPortType portType)
		{
			if (portType == AFPortType.Input)
			{
				return this.DefaultInputPort;
			}

			if (portType == AFPortType.Output)
			{
				return this.DefaultOutputPort;
			}

			if (portType == AFPortType.Undirected)
			{
				return this.DefaultUndirectedPort;
			}

			return null;
		}
	}
}
