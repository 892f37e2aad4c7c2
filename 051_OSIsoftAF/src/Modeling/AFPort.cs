using System;
using System.Collections.Generic;
using System.Collections.Specialized;
using System.ComponentModel;
using System.Diagnostics;
using System.Diagnostics.CodeAnalysis;
using System.Xml;
using OSIsoft.AF;
using OSIsoft.AF.Asset;
using OSIsoft.AF.Properties;
using OSIsoft.AF.Support;
using OSIsoft.AF.Service;

namespace OSIsoft.AF.Modeling
{
	/// <summary>
	/// Represents a category of connection <see cref="OSIsoft.AF.Asset.AFElement">elements</see> can participate in.
	/// </summary>
	/// <remarks>
	/// <p>
	/// <see cref="AFPort">AFPorts</see> define a viewpoint towards an upstream or
	/// downstream relative to some <see cref="OSIsoft.AF.Asset.AFElement">element</see>.
	/// </p>
	/// <p>
	/// Each <see cref="AFPort">port</see> specifies 3 main attributes of the relationship between the <see cref="OSIsoft.AF.Asset.AFElement">element</see> exposing
	/// this <see cref="AFPort">port</see> and its other connected <see cref="OSIsoft.AF.Asset.AFElement">elements</see>:
	/// </p>
	/// <list type="bullet">
	/// <item>Whether the <see cref="OSIsoft.AF.Asset.AFElement">element</see> is connected to upstream or downstream <see cref="OSIsoft.AF.Asset.AFElement">elements</see>.  This is indicated by <see cref="AFPortType"/>. </item>
	/// <item>How many other <see cref="AFPort">ports</see> can be connected.  This is indicated by <see cref="AFPort.MaxConnections"/> and <see cref="AFPort.IsMultiConnect"/>. </item>
	/// <item>What <see cref="OSIsoft.AF.Asset.AFElement">elements</see> can be connected.  This is indicated by <see cref="AFPort.AllowedElementTypes"/>, <see cref="AFPort.AllowedElementTemplate"/>, <see cref="AFPort.AllowedElementCategories"/>. </item>
	/// </list>
	/// <p>
	/// Inheritance for ports works the same as <see cref="AFAttribute">AFAttributes</see>.
	/// </p>
	/// </remarks>
	/// <seealso cref="AFPorts"/>
	/// <seealso cref="AFElement"/>
	/// <seealso cref="ElementConnect(AFPort)"/>
	/// <seealso cref="PortConnect(AFPort)"/>
	[Serializable()]
	public sealed class AFPort : AFObject, IAFNamedObject, IAFObjectDescription, IComparable<AFPort>
	{
		private string _description;
		private AFPortType _portType;
		private Object _allowedElementTemplateOrID;
		private AFBaseElement _element;
		private AFElementTemplate _elementTemplate;
		private AFPort _portTemplate;
		private AFCategories _allowedElementCategories;

		#region XML and CSV Column Names

		private const string XML_DESCRIPTION_COL = "Description";
		private const string XML_PORTTYPE_COL = "Type";
		private const string XML_MAXCONNECTIONS_COL = "MaxConnections";
		private const string XML_ALLOWEDELEMENTTYPES_COL = "AllowedElementTypes";
		private const string XML_ALLOWEDELEMENTTEMPLATE_COL = "AllowedElementTemplate";
		private const string XML_ALLOWEDCATEGORIES_COL = "AllowedCategories";

		internal const string CSV_OBJECT_TYPE = "Port";
		internal const string CSV_DESCRIPTION_COL = "Description";
		internal const string CSV_PORTTYPE_COL = "PortType";
		internal const string CSV_MAXCONNECTIONS_COL = "PortMaxConnections";
		internal const string CSV_ALLOWEDELEMENTTYPES_COL = "PortAllowedElementTypes";
		internal const string CSV_ALLOWEDELEMENTTEMPLATE_COL = "PortAllowedElementTemplate";

		#endregion

		#region Internals

		internal override void GetChanges(IdcObjectData changes, IdcObjectHeader header, AFCollection parentCollection = null, int idx = 0)
		{
			// Inherited ports are skipped here, since their values are owned by the template port
			// and saved with it.
			if (!IsFromTemplate)
			{
				dcPort tempHdr = new dcPort();

				base.GetChanges(changes, tempHdr, parentCollection, idx);
				tempHdr.Description = _description;
				tempHdr.Type = (byte)_portType;
				tempHdr.MaxConnections = _maxConnections;
				tempHdr.AllowedElementTypes = (int)_allowedElementTypes;
				// The last argument true makes GetTemplate resolve the stored Guid or reference. A
				// missing or deleted template is sent as Guid.Empty, meaning no restriction.
				AFElementTemplate elementTemplate = AFElementTemplate.GetTemplate(this, ref _allowedElementTemplateOrID, true);
				tempHdr.AllowedElementTemplateID = ((elementTemplate == null) || elementTemplate.IsDeleted) ? Guid.Empty : elementTemplate.ID;
				AllowedElementCategories.GetChanges(changes, tempHdr);
				tempHdr.AllowedElementCategories = tempHdr.AllowedElementCategoryList.ToArray();

				// A port belongs either to an element or to an element template, and the change
				// goes into that owner's port list. Any other changes type makes the cast yield
				// null and the Add throw.
				if (changes is IdcBaseElement)
					((IdcBaseElement)changes).PortList.Add(tempHdr);
				else
					(changes as dcElementTemplate).PortList.Add(tempHdr);
			}
		}

		internal override bool UpdateHeaderImplementation(IdcObjectData data, IdcObjectHeader header)
		{
			// Each field compares against the server header and sets the flag on a difference, so
			// callers can tell whether a refresh actually changed anything.
			bool changed = base.UpdateHeaderImplementation(data, header);
			dcPort tempHdr = header as dcPort;

			if (tempHdr != null)
			{
				if (!AFSupport.StringCompare(_description, tempHdr.Description, true))
				{
					SetBool(ref changed);
					_description = tempHdr.Description;
				}
				if (_portType != (AFPortType)tempHdr.Type)
				{
					SetBool(ref changed);
					_portType = (AFPortType)tempHdr.Type;
				}
				if (_maxConnections != tempHdr.MaxConnections)
				{
					SetBool(ref changed);
					_maxConnections = tempHdr.MaxConnections;
				}
				if (_allowedElementTypes != (AFElementType)tempHdr.AllowedElementTypes)
				{
					SetBool(ref changed);
					_allowedElementTypes = (AFElementType)tempHdr.AllowedElementTypes;
				}
				// This compares by ID, not by reference, so a reference and a bare Guid for the
				// same template count as equal.
				if (AllowedElementTemplateID != tempHdr.AllowedElementTemplateID)
				{
					SetBool(ref changed);
					AllowedElementTemplateID = tempHdr.AllowedElementTemplateID;
				}
			}

			return changed;
		}

		internal override bool UpdateData(IdcObjectData data, IdcObjectHeader header, bool raiseEvents, bool inLoad)
		{
			bool changed = base.UpdateData(data, header, raiseEvents, inLoad);

			// Server data can arrive before the category collection exists, so create it before
			// loading into it.
			CreateSubCollections();

			dcPort tempHdr = header as dcPort;
			var lookupMode = AFCollection.AddRaiseEventsAndInLoad(AFCollectionMode.Full, raiseEvents, inLoad);

			if (_allowedElementCategories.Load(data, tempHdr.AllowedElementCategories, lookupMode))
			{
				SetBool(ref changed);
			}
			return changed;
		}

		internal override AFIdentity StorageForIdentity
		{
			get
			{
				return AFIdentity.Port;
			}
		}

		internal override sealed AFName StorageForName { get; set; }

		internal override bool StorageForIsDeleted { get; set; }
		internal override AFBasicSecurityRights StorageForBasicSecurityRights { get; set; }

		#endregion Internals

		int _maxConnections = int.MaxValue;
		AFElementType _allowedElementTypes = AFElementType.Any;

		#region Construction

		internal AFPort(AFCollection parentCollection, Guid id, String name, bool inLoad) : base(parentCollection, id)
		{
			StorageForName = AFName.Create<AFPort>(this, name, inLoad);
			var parentPorts = parentCollection as AFPorts;
			if (parentPorts != null)
			{
				_element = parentPorts.Element;

				// A port owned by an element never records a template here. The copy constructor
				// sets it afterwards for inherited ports, and IsFromTemplate depends on that.
				if (_element == null)
				{
					_elementTemplate = parentPorts.ElementTemplate;
				}
			}
			CreateSubCollections();
		}

		/// <summary>
		/// This builds an element's copy of a template port. It keeps the template's ID and name
		/// and loads with inLoad true. Setting _portTemplate makes the getters read from the
		/// template port.
		/// </summary>
		internal AFPort(AFCollection parentCollection, AFPort orgItem) : this(parentCollection, orgItem.ID, orgItem.Name, true)
		{
			_elementTemplate = orgItem.ElementTemplate;
			_portTemplate = orgItem;
		}

		private void CreateSubCollections()
		{
			if (_allowedElementCategories == null)
			{
				_allowedElementCategories = new AFCategories(AFIdentity.CategoriesElement, AFCollectionType.SubCollection | AFCollectionType.RefCollection | AFCollectionType.AllowedChildSubType, this);
			}
		}

		#endregion Construction

		int IComparable<AFPort>.CompareTo(AFPort other)
		{
			if (other == null)
			{
				return 1;
			}
			else
			{
				return String.Compare(Name, other.Name, StringComparison.CurrentCultureIgnoreCase);
			}
		}


		#region Properties

		//--------

		/// <summary>
		/// Gets or sets the <see cref="AFPort">port's</see> name.
		/// </summary>
		/// <seealso cref="AFNamedCollectionList{T}.ChangeItemName(IEnumerable{T},String)"/>
		/// <exception cref="ArgumentException">
		///		Thrown from the set accessor if <c>Name</c> is empty, or contains invalid characters.
		/// </exception>
		/// <exception cref="ArgumentNullException">
		///		Thrown from the set accessor if <c>Name</c> is <see langword="null"/>.
		/// </exception>
		/// <exception cref="InvalidOperationException">
		///		Thrown from the set accessor if the <see cref="AFPort">port's</see> name is read-only.
		/// </exception>
		public string Name
		{
			[DebuggerStepThrough]
			get { return MyName; }
			[DebuggerStepThrough]
			set { MyName = value; }
		}
		internal override string MyName
		{
			[DebuggerStepThrough]
			get
			{
				// A port inherited from a template reports the template port's name. A deleted
				// port falls back to its own stored name, so a deleted copy still has a readable
				// name.
				if (!IsDeleted && _portTemplate != null)
					return _portTemplate.Name;
				else
					return base.MyName;
			}
			set
			{
				if (MyName != value)
				{
					// An inherited port (element and template both set) is read-only. Every setter
					// refuses the change, even when the template port is also being edited.
					if (ElementTemplate != null && Element != null)
					{
						throw new InvalidOperationException(AFSupport.FormatString(Resources.ERR_PROPERTY_DEFINED_BY_TEMPLATE, "Name", FriendlyName(true)));
					}

					base.MyName = value;
				}
			}
		}

		//--------

		/// <summary>
		/// Gets or sets object description.
		/// </summary>
		public string Description
		{
			[DebuggerStepThrough]
			get
			{
				if (_portTemplate != null)
					return _portTemplate.Description;
				else
					return NonNullString(_description);
			}
			set
			{
				if (Description != value)
				{
					if (ElementTemplate != null && Element != null)
					{
						throw new InvalidOperationException(AFSupport.FormatString(Resources.ERR_PROPERTY_DEFINED_BY_TEMPLATE, "Description", FriendlyName(true)));
					}

					ValidateDescription(value);

					bool raiseEvents = InitEventItems();

					try
					{
						AutoCheckOut(null, false, true, true, true);
						_description = value;
					}
					finally
					{
						RaiseEventItems(raiseEvents);
					}
				}
			}
		}

		/// <summary>
		/// Gets the <see cref="AFDatabase">database</see> which contains this port.
		/// </summary>
		/// <returns>
		/// The <see cref="AFDatabase">database</see> which contains this port.
		/// </returns>
		public AFDatabase Database
		{
			[DebuggerStepThrough]
			get
			{
				if (Element != null)
					return Element.Database;
				else
					return ElementTemplate.Database;
			}
		}

		/// <summary>
		/// Gets or sets the type of <see cref="OSIsoft.AF.Asset.AFElement">element</see> that can be connected using this <see cref="AFPort">port</see>.
		/// If setting this to anything less derived than <see cref="OSIsoft.AF.Asset.AFElementType.Element">AFElement</see> then <see cref="MaxConnections"/> should be one.
		/// </summary>
		/// <value>
		/// Defaults to <see cref="OSIsoft.AF.Asset.AFElementType.Any">AFElementType.Any</see>.
		/// </value>
		public AFElementType AllowedElementTypes
		{
			[DebuggerStepThrough]
			get
			{
				if (_portTemplate != null)
					return _portTemplate.AllowedElementTypes;
				else
					return _allowedElementTypes;
			}
			set
			{
				if (AllowedElementTypes != value)
				{
					if (ElementTemplate != null && Element != null)
						throw new InvalidOperationException(AFSupport.FormatString(Resources.ERR_PROPERTY_DEFINED_BY_TEMPLATE, XML_ALLOWEDELEMENTTYPES_COL, FriendlyName(true)));

					bool raiseEvents = InitEventItems();

					try
					{
						AutoCheckOut(null, false, true, true, true);
						_allowedElementTypes = value;
					}
					finally
					{
						RaiseEventItems(raiseEvents);
					}
				}
			}
		}

		/// <summary>
		/// Gets the AFElementTemplate that this port is a member of.  If this port was members of an <see cref="AFElement">element</see> to created the
		/// element template is the element's. 
		/// </summary>
		/// <value>
		/// An AFElementTemplate of the <see cref="OSIsoft.AF.Asset.AFElement">element</see> that this port
		/// is a member of.  Can also return null if this port is not a member of an <see cref="OSIsoft.AF.Asset.AFElement">element</see> or <see cref="OSIsoft.AF.Asset.AFElementTemplate">element template</see>.
		/// </value>
		public AFElementTemplate ElementTemplate
		{
			[DebuggerStepThrough]
			get { return _elementTemplate; }
		}

		/// <summary>
		/// Gets the <see cref="OSIsoft.AF.Asset.AFElement">element</see> that this port is a member of.  
		/// </summary>
		/// <value>
		/// An AFElement which this port belongs to.  Can also return null if this port is not a member of an
		/// <see cref="OSIsoft.AF.Asset.AFElement">element</see>.
		/// </value>
		public AFBaseElement Element
		{
			[DebuggerStepThrough]
			get { return _element; }
		}

		/// <summary>
		/// Gets or sets the location of this port.
		/// </summary>
		/// <value>
		/// Defaults to <see cref="AFPortType.Undirected">AFPortType.Undirected</see>.
		/// </value>
		/// <remarks>
		/// This value is used to guide  which <see cref="AFPort">ports</see> get connected by framework to make an
		/// <see cref="OSIsoft.AF.Asset.AFElement">element</see>/<see cref="OSIsoft.AF.Asset.AFElementTemplate">element template</see>'s input and output <see cref="AFPort">ports</see>
		/// accessible.
		/// </remarks>
		public AFPortType Type
		{
			[DebuggerStepThrough]
			get
			{
				if (_portTemplate != null)
					return _portTemplate.Type;
				else
					return _portType;
			}
			set
			{
				if (Type != value)
				{
					if (ElementTemplate != null && Element != null)
					{
						throw new InvalidOperationException(AFSupport.FormatString(Resources.ERR_PROPERTY_DEFINED_BY_TEMPLATE, XML_PORTTYPE_COL, FriendlyName(true)));
					}

					bool raiseEvents = InitEventItems();

					try
					{
						AutoCheckOut(null, false, true, true, true);

						// Before changing the type, clear this port from the default slot for its
						// old type. Otherwise the owner would keep it as, say, default input after
						// it becomes an output.
						if (Element != null)
						{
							switch (Type)
							{
								case AFPortType.Undirected:
									if (Equals(Element.DefaultUndirectedPort))
										Element.DefaultUndirectedPort = null;
									break;
								case AFPortType.Input:
									if (Equals(Element.DefaultInputPort))
										Element.DefaultInputPort = null;
									break;
								case AFPortType.Output:
									if (Equals(Element.DefaultOutputPort))
										Element.DefaultOutputPort = null;
									break;
							}
						}
						else
						{
							switch (Type)
							{
								case AFPortType.Undirected:
									if (Equals(ElementTemplate.DefaultUndirectedPort))
										ElementTemplate.DefaultUndirectedPort = null;
									break;

								case AFPortType.Input:
									if (Equals(ElementTemplate.DefaultInputPort))
										ElementTemplate.DefaultInputPort = null;
									break;

								case AFPortType.Output:
									if (Equals(ElementTemplate.DefaultOutputPort))
										ElementTemplate.DefaultOutputPort = null;
									break;
							}
						}

						_portType = value;
						// With isDefault false, the port claims the new type's default slot only
						// if that slot is empty.
						SetDefaultPort(false);
					}
					finally
					{
						RaiseEventItems(raiseEvents);
					}
				}
			}
		}

		/// <summary>
		/// Gets or sets the maximum number of connections this port allows.  Input and output ports need only <see cref="AFPort.MaxConnections">MaxConnections</see> to be one.
		/// Also, input and output ports cannot be inherited so when this <see cref="AFPort.Type">port type</see> is either of those two this element
		/// always returns false.
		/// </summary>
		/// <value>
		/// If <c>value</c> is less than 1 then this is used to indicate the maximum number of connections is infinite.  Defaults to 
		/// <see cref="Int32.MaxValue">Int32.MaxValue</see>.
		/// <para> 
		/// Getter can return <see cref="Int32.MaxValue">Int32.MaxValue</see> to indicate that the maximum number of connections is infinite. 
		/// </para>
		/// </value>
		/// <exception cref="ArgumentOutOfRangeException">
		///		Thrown from the set accessor if <c>MaxConnections</c> is negative.
		/// </exception>
		/// <seealso cref="IsMultiConnect"/>
		/// <seealso cref="AFElement.ElementConnect(AFPort)"/>
		/// <seealso cref="AFPort.PortConnect(AFPort)"/>
		public int MaxConnections
		{
			[DebuggerStepThrough]
			get
			{
				if (_portTemplate != null)
					return _portTemplate.MaxConnections;
				else
					return _maxConnections;
			}
			set
			{
				if (MaxConnections != value)
				{
					if (ElementTemplate != null && Element != null)
					{
						throw new InvalidOperationException(AFSupport.FormatString(Resources.ERR_PROPERTY_DEFINED_BY_TEMPLATE, XML_MAXCONNECTIONS_COL, FriendlyName(true)));
					}

					bool raiseEvents = InitEventItems();

					try
					{
						// The check runs inside the try so the finally still balances
						// InitEventItems. Zero is accepted and read as unlimited, the same as
						// int.MaxValue.
						if (value < 0)
							throw new ArgumentOutOfRangeException(XML_MAXCONNECTIONS_COL, value, Resources.ERR_MUST_BE_GREATER_THAN_EQUAL_ZERO);

						AutoCheckOut(null, false, true, true, true);
						_maxConnections = value;
					}
					finally
					{
						RaiseEventItems(raiseEvents);
					}
				}
			}
		}

		/// <summary>
		/// Gets or sets element template associated with this port.
		/// </summary>
		/// <value>
		/// Will be restricted to <see cref="OSIsoft.AF.Asset.AFElementTemplate">templates</see> from the same database as
		/// the <see cref="AFPort">port's</see> parent.  Defaults to null which means any element template in the database.
		/// </value>
		/// <exception cref="ArgumentException">
		///		Setter thrown if <c>AllowedTemplate</c> is not a template from the <see cref="AFDatabase">database</see>
		///		for this <see cref="AFPort">port's</see> parent.
		/// </exception>
		public AFElementTemplate AllowedElementTemplate
		{
			[DebuggerStepThrough]
			get
			{
				if (_portTemplate != null)
					return _portTemplate.AllowedElementTemplate;
				else
					return AFElementTemplate.GetTemplate(this, ref _allowedElementTemplateOrID, false);
			}
			set
			{
				if (AllowedElementTemplate != value)
				{
					if (ElementTemplate != null && Element != null)
					{
						throw new InvalidOperationException(AFSupport.FormatString(Resources.ERR_PROPERTY_DEFINED_BY_TEMPLATE, XML_ALLOWEDELEMENTTEMPLATE_COL, FriendlyName(true)));
					}

					// The template must come from this port's database. Null passes and means any
					// template.
					VerifyDatabaseParameter<AFElementTemplate>(XML_ALLOWEDELEMENTTEMPLATE_COL, Database, value, false);

					bool raiseEvents = InitEventItems();

					try
					{
						AutoCheckOut(null, false, true, true, true);
						if (value == null)
						{
							_allowedElementTemplateOrID = null;
						}
						else
						{
							_allowedElementTemplateOrID = value;
						}
					}
					finally
					{
						RaiseEventItems(raiseEvents);
					}
				}
			}
		}

		/// <summary>
		/// Gets <see cref="OSIsoft.AF.Asset.AFElement">element</see> categories associated with this <see cref="AFPort">port</see>.
		/// </summary>
		/// <returns>
		/// A returned <see cref="AFCategories">categories</see> collection contains all the categories this port can contain.
		/// </returns>
		/// <exception cref="InvalidOperationException">
		///		Thrown if called on an instance that is <see cref="AFObject.IsDeleted">deleted</see>.
		/// </exception>
		public AFCategories AllowedElementCategories
		{
			[DebuggerStepThrough]
			get
			{
				if (_portTemplate != null)
					return _portTemplate.AllowedElementCategories;
				else
					return _allowedElementCategories;
			}
		}

		/// <summary>
		/// Returns a string that represents the AFPort.
		/// </summary>
		/// <returns>
		/// A string that represents the AFPort.
		/// </returns>
		[DebuggerStepThrough]
		public override string ToString()
		{
			if (Element != null)
			{
				return AFSupport.FormatString(Resources.FMT_Port, Element.Name, Name);
			}
			if (ElementTemplate != null)
			{
				return AFSupport.FormatString(Resources.FMT_Port, ElementTemplate.Name, Name);
			}
			return base.ToString();
		}

		/// <summary>
		/// Returns a string representing the AFPort.
		/// </summary>
		/// <param name="relativeTo">
		///	The database for which the returned string is relative.
		///	If relativeTo is null, the returned string is fully qualified.
		///	If relativeTo is the AFPort's parent database, the returned string is unqualified and the AFPort's path will be relative to said parent database.
		///	If relativeTo is someting other than null or the AFPort's parent database, the returned string is unqualified and relative to the appropriate AFDatabase object that was passed in.
		/// </param>
		/// <returns>
		/// A string that represents the AFPort, relative as specified by relativeTo.
		/// </returns>
		public string ToString(AFModel relativeTo)
		{
			if (relativeTo != null && Element is AFElement)
			{
				string path = Element.GetPath(relativeTo);

				if (path.StartsWith(@".\", StringComparison.OrdinalIgnoreCase))
				{
					path = path.Substring(2);
				}

				if (!path.StartsWith(@"\\", StringComparison.OrdinalIgnoreCase))
				{
					if (!path.StartsWith(".", StringComparison.OrdinalIgnoreCase))
					{
						return AFSupport.FormatString(Resources.FMT_Port, path, Name);
					}
				}
			}

			return this.ToString();
		}

		internal AFPort PortTemplate
		{
			get { return _portTemplate; }
		}

		private Guid AllowedElementTemplateID
		{
			get
			{
				// Copy the field to a local first so the type test and the cast both see the same
				// object, even if another thread replaces the field in between.
				object id = _allowedElementTemplateOrID; // cache reference in case it becomes a non-deleted AFElementTemplate reference after null check but before deref so we don't throw a NullReferenceException

				if (id is Guid)
					return (Guid)id;

				// Returns Guid.Empty when nothing is set, so the sync header writes an empty ID to
				// mean "any template".
				return (id as AFElementTemplate)?.ID ?? Guid.Empty;
			}
			set
			{
				// Guid.Empty always clears the field. Any other ID is stored only when it differs,
				// so a resolved template reference is not swapped back for a bare Guid.
				if (value == Guid.Empty)
				{
					_allowedElementTemplateOrID = null;
				}
				else if (AllowedElementTemplateID != value)
				{
					_allowedElementTemplateOrID = value;
				}
			}
		}

		#endregion Properties

		#region Delete Protection

		protected override void ValidateNameInParentCollection(string newName)
		{
			ValidateName<AFPort>(ParentCollection<AFPorts>(), newName, "name");
		}

		protected override void ChangeItemName(string oldName, string newName, bool force, bool inLoad)
		{
			AFPorts ports = this.ParentCollection<AFPorts>();
			if (ports != null)
			{
				// Detach from the template before renaming. Otherwise MyName would still return
				// the template's name and the rename would look like no change.
				AFPort temp = _portTemplate;
				_portTemplate = null;

				ports.ChangeItemName(this, newName);

				// A forced rename leaves the port detached from its template, so the new name
				// sticks. A normal rename reattaches it, and the template's name shows again.
				if (!force)
				{
					_portTemplate = temp;		// this item can diverge
				}
			}
		}

		/// <summary>
		/// True only for a port copied onto an element from its template. Such ports are not sent
		/// to the server, because the template defines them.
		/// </summary>
		internal bool IsFromTemplate
		{
			[DebuggerStepThrough]
			get { return _element != null && _elementTemplate != null; }
		}

		//--------

		internal void SetDefaultPort(bool isDefault)
		{
			// Someone else is controlling default port
			if (Element != null && Element.Template != null)
				return;

			switch (Type)
			{
				case AFPortType.Undirected:
					if (Element != null && (isDefault || Element.DefaultUndirectedPort == null))
						Element.DefaultUndirectedPort = this;
					else if (ElementTemplate != null && (isDefault || ElementTemplate.FindDefaultUndirectedPort() == null))
						ElementTemplate.DefaultUndirectedPort = this;
					break;
				case AFPortType.Input:
					if (Element != null && (isDefault || Element.DefaultInputPort == null))
						Element.DefaultInputPort = this;
					else if (ElementTemplate != null && (isDefault || ElementTemplate.FindDefaultInputPort() == null))
						ElementTemplate.DefaultInputPort = this;
					break;
				case AFPortType.Output:
					if (Element != null && (isDefault || Element.DefaultOutputPort == null))
						Element.DefaultOutputPort = this;
					else if (ElementTemplate != null && (isDefault || ElementTemplate.FindDefaultOutputPort() == null))
						ElementTemplate.DefaultOutputPort = this;
					break;
			}
		}

		//--------

		internal void ClearDefaultPort()
		{
			// Someone else is controlling default port
			if (Element != null && Element.Template != null)
				return;

			switch (Type)
			{
				case AFPortType.Undirected:
					if (Element != null && this == Element.DefaultUndirectedPort)
						Element.DefaultUndirectedPort = null;
					else if (ElementTemplate != null && this == ElementTemplate.DefaultUndirectedPort)
						ElementTemplate.DefaultUndirectedPort = null;
					break;
				case AFPortType.Input:
					if (Element != null && this == Element.DefaultInputPort)
						Element.DefaultInputPort = null;
					else if (ElementTemplate != null && this == ElementTemplate.DefaultInputPort)
						ElementTemplate.DefaultInputPort = null;
					break;
				case AFPortType.Output:
					if (Element != null && this == Element.DefaultOutputPort)
						Element.DefaultOutputPort = null;
					else if (ElementTemplate != null && this == ElementTemplate.DefaultOutputPort)
						ElementTemplate.DefaultOutputPort = null;
					break;
			}
		}

		#endregion Delete Protection
		#region CSV Support

		private static StringDictionary _csvColNameDictionary;
		private static StringDictionary CsvColumnDictionary
		{
			get
			{
				// Built lazily without a lock. Concurrent first calls may each build a table, but
				// every table has the same contents.
				if (_csvColNameDictionary == null)
				{
					_csvColNameDictionary = new StringDictionary();
					_csvColNameDictionary[XML_DESCRIPTION_COL] = CSV_DESCRIPTION_COL;
					_csvColNameDictionary[XML_PORTTYPE_COL] = CSV_PORTTYPE_COL;
					_csvColNameDictionary[XML_MAXCONNECTIONS_COL] = CSV_MAXCONNECTIONS_COL;
					_csvColNameDictionary[XML_ALLOWEDELEMENTTYPES_COL] = CSV_ALLOWEDELEMENTTYPES_COL;
					_csvColNameDictionary[XML_ALLOWEDELEMENTTEMPLATE_COL] = CSV_ALLOWEDELEMENTTEMPLATE_COL;
					// Categories use the same column name in XML and CSV.
					_csvColNameDictionary[XML_ALLOWEDCATEGORIES_COL] = XML_ALLOWEDCATEGORIES_COL;
				}
				return _csvColNameDictionary;
			}
		}

		internal static AFCsvColumns GetCsvColumns()
		{
			AFCsvColumns colTemplate = GetStandardCsvColumns(true);
			if (colTemplate == null)
			{
				colTemplate = new AFCsvColumns();
			}
			if (colTemplate != null)
			{
				colTemplate.Add(new AFCsvColumn(false, CSV_OBJECT_TYPE, CSV_DESCRIPTION_COL, Resources.CSVCOL_DESC_DESCRIPTION, typeof(AFPort), typeof(String)));
				colTemplate.Add(new AFCsvColumn(false, CSV_OBJECT_TYPE, CSV_CATEGORIES_COL, Resources.CSVCOL_DESC_PORT_ALLOWEDELEMENTCATEGORIES, typeof(AFPort), typeof(AFCategories)));
				colTemplate.Add(new AFCsvColumn(false, CSV_OBJECT_TYPE, CSV_PORTTYPE_COL, Resources.CSVCOL_DESC_PORT_TYPE, typeof(AFPort), typeof(AFPortType)));
				colTemplate.Add(new AFCsvColumn(false, CSV_OBJECT_TYPE, CSV_MAXCONNECTIONS_COL, Resources.CSVCOL_DESC_PORT_MAXCONNECTIONS, typeof(AFPort), typeof(Int32)));
				colTemplate.Add(new AFCsvColumn(false, CSV_OBJECT_TYPE, CSV_ALLOWEDELEMENTTYPES_COL, Resources.CSVCOL_DESC_PORT_ALLOWEDELEMENTTYPES, typeof(AFPort), typeof(AFElementType)));
				colTemplate.Add(new AFCsvColumn(false, CSV_OBJECT_TYPE, CSV_ALLOWEDELEMENTTEMPLATE_COL, Resources.CSVCOL_DESC_PORT_ALLOWEDELEMENTTEMPLATE, typeof(AFPort), typeof(AFElementTemplate)));
				colTemplate.SetType(typeof(AFPort));
			}
			return colTemplate;
		}

		#endregion
		#region Save Support
		internal override void ExportCore(AFExportInfo exportInfo)
		{
			base.ExportCore(exportInfo);

			bool defaultValues = exportInfo.DefaultValues;
			StringDictionary colDictionary = null;

			if (exportInfo.UseCSV)
				colDictionary = CsvColumnDictionary;

			if (!String.IsNullOrEmpty(Description) || defaultValues)
				exportInfo.ExportStringValue(AFCsvColumn.GetColumnName(colDictionary, XML_DESCRIPTION_COL), Description);

			exportInfo.ExportStringValue(AFCsvColumn.GetColumnName(colDictionary, XML_PORTTYPE_COL), Type.ToString());

			// Both int.MaxValue and 0 mean unlimited, so neither is written unless default values
			// are requested. For example, 5 is written and 0 is left out.
			if ((MaxConnections != int.MaxValue && MaxConnections != 0) || defaultValues)		// Check alternate default of 0
				exportInfo.WriteElementInteger(AFCsvColumn.GetColumnName(colDictionary, XML_MAXCONNECTIONS_COL), MaxConnections);

			if (AllowedElementTypes != AFElementType.Any || defaultValues)
				exportInfo.ExportStringValue(AFCsvColumn.GetColumnName(colDictionary, XML_ALLOWEDELEMENTTYPES_COL), AllowedElementTypes.ToString());

			if (AllowedElementTemplate != null)
				exportInfo.ExportStringValue(AFCsvColumn.GetColumnName(colDictionary, XML_ALLOWEDELEMENTTEMPLATE_COL), AllowedElementTemplate.Name);
			else if (defaultValues)
				exportInfo.ExportStringValue(AFCsvColumn.GetColumnName(colDictionary, XML_ALLOWEDELEMENTTEMPLATE_COL), String.Empty);

			if (exportInfo.UseXML)
			{
				foreach (AFCategory cat in AllowedElementCategories.CopyToSortedArray())
				{
					cat.ExportReference(exportInfo);
				}
			}
			else if (exportInfo.UseCSV)
			{
				string elemTemplateIdentity = String.Empty;

				AFBaseElement element = Element;
				if (element != null && !element.IsDeleted)
				{
					AFElement elementCast = element as AFElement;
					if (elementCast != null)
					{
						exportInfo.ExportStringValue(CSV_PARENT_COL, elementCast.PrimaryPathFromDatabase);
						exportInfo.ExportStringValue(CSV_PARENT_UNIQUEID_COL, XmlConvert.ToString(elementCast.ID));
					}
					else
					{
						exportInfo.ExportStringValue(CSV_PARENT_COL, element.GetPath(Database));
						exportInfo.ExportStringValue(CSV_PARENT_UNIQUEID_COL, XmlConvert.ToString(element.ID));
					}
				}
				else
				{
					AFElementTemplate template = ElementTemplate;

					if (template != null && !template.IsDeleted)
					{
						exportInfo.ExportStringValue(CSV_PARENT_COL, template.GetPath(AFEncodeType.ShortName, template.Database));
						exportInfo.ExportStringValue(CSV_PARENT_UNIQUEID_COL, XmlConvert.ToString(template.ID));

						// Save off parent's identity to strip off the 'element' part
						string parentIdentity = template.Identity.ToString();
						string elemIdentity = AFIdentity.Element.ToString();
						elemTemplateIdentity = parentIdentity.Replace(elemIdentity, "");
					}
				}

				exportInfo.ExportStringValue(CSV_IDENTITY_COL, elemTemplateIdentity + Identity.ToString());

				AFCategories categories = AllowedElementCategories;
				if (categories != null)
				{
					exportInfo.ExportStringValue(CSV_CATEGORIES_COL, AFCategory.BuildCategoryString(categories));
				}

				// CSV writes one line per port, and this ends it. XML adds categories as child
				// references instead.
				exportInfo.ExportFinishCurrentLine(this);
			}
		}
		#endregion Save Support
		#region Load Support

		internal override void ImportNodeUpdate(
			AFImportInfo importInfo, String newName, System.Collections.IDictionary nodeValues)
		{
			try
			{
				// The name is set first, so any error messages below refer to the new name.
				Name = newName;

				StringDictionary colDictionary = null;

				if (importInfo.UseCSV)
					colDictionary = CsvColumnDictionary;

				string value = nodeValues[AFCsvColumn.GetColumnName(colDictionary, XML_DESCRIPTION_COL)] as string;
				if (value != null)
				{
					Description = value;
				}

				value = nodeValues[AFCsvColumn.GetColumnName(colDictionary, XML_PORTTYPE_COL)] as string;
				if (value != null)
				{
					try
					{
						Type = (AFPortType)Enum.Parse(typeof(AFPortType), value, true);
					}
					catch (Exception esVal)
					{
						Exception ex = new ArgumentException(
							AFSupport.FormatString(Resources.ERR_IMPORT_PORTTYPE_ENUM_NOT_RECOGNIZED, value, Name, FindParentObject().FriendlyName(true)),
							esVal);
						// RaiseProgressEvent returning true stops the import of this port.
						// Returning false skips only the bad value and carries on.
						if (importInfo.RaiseProgressEvent(this, ex, true))
						{
							return;
						}
					}
				}

				value = nodeValues[AFCsvColumn.GetColumnName(colDictionary, XML_MAXCONNECTIONS_COL)] as string;
				if (value != null)
				{
					// An empty cell resets to unlimited rather than being parsed.
					if (String.IsNullOrEmpty(value))
						MaxConnections = int.MaxValue;
					else
						MaxConnections = importInfo.ReadInteger(value);
				}

				value = nodeValues[AFCsvColumn.GetColumnName(colDictionary, XML_ALLOWEDELEMENTTYPES_COL)] as string;
				if (value != null)
				{
					try
					{
						if (String.IsNullOrEmpty(value))
							AllowedElementTypes = AFElementType.Any;
						else
							AllowedElementTypes = (AFElementType)Enum.Parse(typeof(AFElementType), value, true);
					}
					catch (Exception esVal)
					{
						Exception ex = new ArgumentException(
							AFSupport.FormatString(Resources.ERR_IMPORT_ELEMENTTYPE_ENUM_NOT_RECOGNIZED, value, FriendlyName(true)),
							esVal);
						if (importInfo.RaiseProgressEvent(this, ex, true))
						{
							return;
						}
					}
				}

				value = nodeValues[AFCsvColumn.GetColumnName(colDictionary, XML_ALLOWEDELEMENTTEMPLATE_COL)] as string;
				if (value != null)
				{
					// An unknown name leaves no restriction set for now. The lookup is deferred
					// and retried once the whole file is read, since the template may come later
					// in the file.
					AllowedElementTemplate = Database.ElementTemplates[value];

					// An empty value just clears the restriction. Only a non-empty name that was
					// not found is deferred.
					if (AllowedElementTemplate == null && !String.IsNullOrEmpty(value))
					{
						string msg = AFSupport.FormatString(Resources.ERR_IMPORT_ALLOWED_ELEMENT_TEMPLATE_NOT_FOUND,
																value, Name, FindParentObject().FriendlyName(true));

						// ImportDeferred reads index 2 as the column name and index 3 as the
						// template name, so this array layout must stay in step with it.
						var deferredChange = new AFDeferredChange(new object[] { this, msg, AFCsvColumn.GetColumnName(colDictionary, XML_ALLOWEDELEMENTTEMPLATE_COL), value }, importInfo.ReaderCurrentLineNumber, importInfo.ReaderCurrentPosition);
						importInfo.AddDeferredChange(deferredChange);
					}
				}

				if (importInfo.UseCSV)
				{
					value = nodeValues[CSV_CATEGORIES_COL] as string;
					if (value != null)
						AllowedElementCategories.ImportCategories(importInfo, value);
				}
			}
			catch (Exception innerEx)
			{
				if (AFImportInfo.IsCatchableException(innerEx))
				{
					if (importInfo.RaiseProgressEvent(this, innerEx, true))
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

		internal override bool ImportDeferred(AFImportInfo importInfo, object[] deferredChange)
		{
			string columnName = deferredChange[2] as string;
			string value = deferredChange[3] as string;

			if (columnName == XML_ALLOWEDELEMENTTEMPLATE_COL || columnName == CSV_ALLOWEDELEMENTTEMPLATE_COL)
			{
				AllowedElementTemplate = Database.ElementTemplates[value];
				if (AllowedElementTemplate == null && !String.IsNullOrEmpty(value))
				{
					// Returning false reports that the template still could not be found.
					return false;
				}
				return true;
			}
			return false;
		}

		internal override AFObject ImportNodeAdd(
			AFImportInfo importInfo, AFIdentity identity, string childName, Guid childID, System.Collections.IDictionary nodeValues)
		{
			// A reference without an ID gets a new one, which is used if the category must be
			// created.
			if (childID == Guid.Empty)
				childID = NewGuid(this, identity);

			if (identity == AFIdentity.CategoryElement)
			{
				return ImportAddReference(importInfo, identity, childName, childID, null);
			}
			return null;
		}

		internal override AFObject ImportAddReference(AFImportInfo importInfo, AFIdentity identity, String refName, Guid refID, AFReferenceType refType)
		{
			try
			{
				if (identity == AFIdentity.CategoryElement)
				{
					AFCategory category = MyDatabase.ElementCategories.FindItemInCollection(refName, refID, false, false);
					// A missing category is created only when the import allows both creation and
					// categories, and only if it has a name. Otherwise the reference is dropped
					// and null is returned.
					if (category == null && importInfo.AllowCreate && importInfo.CreateCategories && !String.IsNullOrEmpty(refName))
					{
						category = MyDatabase.ElementCategories.AddInternal(refID, refName);
					}

					if (category != null)
					{
						AllowedElementCategories.Add(category);
					}
					return category;
				}
			}
			catch (Exception innerEx)
			{
				if (AFImportInfo.IsCatchableException(innerEx))
				{
					if (importInfo.RaiseProgressEvent(this, innerEx, true))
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
			if (afobject.Identity == AFIdentity.CategoryElement)
			{
				AllowedElementCategories.Remove(afobject as AFCategory);
				return;
			}
			base.ImportRemove(importInfo, afobject);
		}

		#endregion Load Support
		#region Obsolete
		#pragma warning disable 809	// disable the obsolete warning for overriding obsolete base members

		/// <summary>
		/// Gets or sets whether this <see cref="AFPort">port</see> is considered the default input or output 
		/// <see cref="AFPort">port</see> for both directly connected <see cref="OSIsoft.AF.Asset.AFElement">elements</see> and used by parent <see cref="OSIsoft.AF.Asset.AFElement">elements</see> to support grandchild connections.
		/// </summary>
		/// <value>
		/// True if this port is considered the default input or output port for both directly connected <see cref="OSIsoft.AF.Asset.AFElement">elements</see> and used by parent
		/// <see cref="OSIsoft.AF.Asset.AFElement">elements</see> to support grandchild connections.  Defaults to <see langword="false"/>.
		/// </value>
		/// <remarks>
		/// If this <see cref="AFPort">port</see> is directly attached or is made an <see cref="OSIsoft.AF.Asset.AFElement">element</see>s then the <see cref="AFPort">port</see> of the same
		/// type (input or output) on the <see cref="OSIsoft.AF.Asset.AFElement">element</see> attached to this <see cref="AFPort">port</see> will be marked as the parent's default port.
		/// Likewise if that <see cref="AFPort">port</see> does not already exist this <see cref="AFPort">port</see> will be added as a default port of the <see cref="OSIsoft.AF.Asset.AFElement">element</see>.
		/// </remarks>
		[Browsable(false)]
		[Obsolete("Use DefaultInputPort, DefaultOutputPort, and DefaultUndirectedPort properties.")]
		public bool IsDefault
		{
			get
			{
				if (Element != null)
				{
					switch (Type)
					{
						case AFPortType.Undirected:
							return this == Element.DefaultUndirectedPort;
						case AFPortType.Input:
							return this == Element.DefaultInputPort;
						case AFPortType.Output:
							return this == Element.DefaultOutputPort;
					}
				}
				else if (ElementTemplate != null)
				{
					switch (Type)
					{
						case AFPortType.Undirected:
							return this == ElementTemplate.DefaultUndirectedPort;
						case AFPortType.Input:
							return this == ElementTemplate.DefaultInputPort;
						case AFPortType.Output:
							return this == ElementTemplate.DefaultOutputPort;
					}
				}
				return false;
			}
			set
			{
				// Even though template elements can't be default, the parent can
				if (IsDefault != value)
				{
					AFPort port = value ? this : null;

					switch (Type)
					{
						case AFPortType.Undirected:
							if (Element != null)
								Element.DefaultUndirectedPort = port;
							else if (ElementTemplate != null)
								ElementTemplate.DefaultUndirectedPort = port;
							break;
						case AFPortType.Input:
							if (Element != null)
								Element.DefaultInputPort = port;
							else if (ElementTemplate != null)
								ElementTemplate.DefaultInputPort = port;
							break;
						case AFPortType.Output:
							if (Element != null)
								Element.DefaultOutputPort = port;
							else if (ElementTemplate != null)
								ElementTemplate.DefaultOutputPort = port;
							break;
					}

				}
			}
		}

		#pragma warning restore 809
		#endregion Obsolete
	}
}
