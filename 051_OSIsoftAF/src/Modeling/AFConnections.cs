using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Diagnostics;
using OSIsoft.AF.Analysis;
using OSIsoft.AF.Asset;
using OSIsoft.AF.EventFrame;
using OSIsoft.AF.Modeling;
using OSIsoft.AF.Service;
using AF = OSIsoft.AF;
using OSIsoft.AF.Search;
using OSIsoft.AF.Data;
using OSIsoft.AF.Support;
using OSIsoft.AF.Properties;

namespace OSIsoft.AF.Modeling
{
	/// <summary>
	/// A collection of <see cref="AFConnection"/> objects.
	/// </summary>
	public sealed class AFConnections : AFCollection<AFConnection>
	{
		internal AFConnections(AFCollectionType collectionType, AFModel model)
			: base(AFIdentity.Connections, collectionType, model)
		{
		}

		internal AFConnections(AFCollectionType collectionType, AFCase caseObj)
			: base(AFIdentity.Connections, collectionType, caseObj)
		{
		}

		/// <summary>
		/// Gets the <see cref="AFDatabase"/> associated with the model, case, or analysis objects with connections that are in this collection.
		/// </summary>
		/// <exception cref="AF.AFNotSupportedException">The collection is not of type <see cref="AFCollectionType.UserDefined"/>.</exception>
		/// <exception cref="AF.AFInvalidOperationException">The collection is not associated with a model, case, or analysis object.</exception>
		public AFDatabase Database
		{
			[DebuggerStepThrough]
			get
			{
				// With no parent object there is no database, so the port and template checks
				// against Database receive null.
				if (ParentObject == null)
					return null;

				return ParentObject.MyDatabase;
			}
		}

		/// <summary>
		/// Gets the model associated with this collection.
		/// </summary>
		/// <exception cref="AF.AFNotSupportedException">The collection is not of type <see cref="AFCollectionType.UserDefined"/>.</exception>
		/// <exception cref="AF.AFInvalidOperationException">If the specified collection is not a child of an <see cref="AFModel"/>, <see cref="AFCase"/>, or analysis object.</exception>
		public AFModel Model
		{
			[DebuggerStepThrough]
			get
			{
				// A case's connections belong to the case's model; any other parent yields its
				// model, or null when it is not a model.
				if (ParentObject is AFCase)
				{
					AFCase caseObj = ParentObject as AFCase;
					if (caseObj != null)
						return caseObj.Model;
				}
				return ParentObject as AFModel;
			}
		}

		/// <summary>
		/// Determines whether the connection contructed with the specified ports is valid.
		/// </summary>
		/// <param name="checkSourceMaxConnections">if set to <c>true</c> [check source maximum connections].</param>
		/// <param name="checkDestinationMaxConnections">if set to <c>true</c> [check destination maximum connections].</param>
		/// <param name="sourcePort">The source port.</param>
		/// <param name="destinationPort">The destination port.</param>
		/// <param name="errMsg">If the connect is not valid, then error message will be returned, otherwise the string will be null.</param>
		/// <returns>
		///   <c>True</c> if the connect is valid, otherwise <c>false</c>.
		/// </returns>
		/// <exception cref="AF.AFArgumentNullException">sourcePort</exception>
		/// <exception cref="AF.AFArgumentNullException">destinationPort</exception>
		/// <exception cref="AF.AFArgumentException">Specified sourcePort's element is not the same as the specified sourceElement</exception>
		/// <exception cref="AF.AFArgumentException">Specified destinationPort's element is not the same as the specified destinationElement</exception>
		/// <exception cref="AF.AFArgumentException">Specified port is not an element port</exception>
		/// <exception cref="AF.AFDeletedException">Specified port's element has been deleted</exception>
		public bool IsValidConnection(bool checkSourceMaxConnections, bool checkDestinationMaxConnections,
			AFPort sourcePort, AFPort destinationPort, out string errMsg)
		{
			AFObject.CheckNullOrDeleted("sourcePort", sourcePort);
			AFObject.CheckNullOrDeleted("destinationPort", destinationPort);

			AFObject.VerifyDatabaseParameter("sourcePort", Database, sourcePort);
			AFObject.VerifyDatabaseParameter("destinationPort", Database, destinationPort);

			// This overload accepts only ports that belong to an element; template ports must go
			// through the overload that takes templates.
			if (sourcePort.Element == null)
				throw new ArgumentException(Resources.ERR_MUST_BE_ELEMENT_PORT, "sourcePort");

			if (destinationPort.Element == null)
				throw new ArgumentException(Resources.ERR_MUST_BE_ELEMENT_PORT, "destinationPort");

			// Templates are passed as null because each port's element supplies its own template
			// in the full check.
			return IsValidConnection(checkSourceMaxConnections, checkDestinationMaxConnections,
				(AFElementTemplate)null, sourcePort,
				null, destinationPort,
				out errMsg);
		}

		/// <summary>
		/// Determines whether the connection contructed with the specified ports is valid.
		/// </summary>
		/// <param name="checkSourceMaxConnections">if set to <c>true</c> [check source maximum connections].</param>
		/// <param name="checkDestinationMaxConnections">if set to <c>true</c> [check destination maximum connections].</param>
		/// <param name="sourceTemplate">The source template.</param>
		/// <param name="sourcePort">The source port.</param>
		/// <param name="destinationTemplate">The destination template.</param>
		/// <param name="destinationPort">The destination port.</param>
		/// <param name="errMsg">If the connect is not valid, then error message will be returned, otherwise the string will be null.</param>
		/// <returns>
		///   <c>True</c> if the connect is valid, otherwise <c>false</c>.
		/// </returns>
		/// <exception cref="AF.AFArgumentNullException">sourcePort</exception>
		/// <exception cref="AF.AFArgumentNullException">destinationPort</exception>
		/// <exception cref="AF.AFArgumentException">Specified sourcePort's element is not the same as the specified sourceElement</exception>
		/// <exception cref="AF.AFArgumentException">Specified destinationPort's element is not the same as the specified destinationElement</exception>
		/// <exception cref="AF.AFArgumentException">Specified port is not an element port</exception>
		/// <exception cref="AF.AFDeletedException">Specified port's element has been deleted</exception>
		/// <example>
		/// <code>
		/// AFConnections connections = model.Connections;
		/// 
		/// AFElementTemplate template = model.Database.ElementTemplates[30];
		/// 
		/// foreach (AFPort port1 in template.Ports)
		/// {
		///    foreach (AFPort port2 in template.Ports)
		///    {
		///       string error;
		///   
		///       if (connections.IsValidConnection(true, true, template, port1, template, port2, out error))
		///          Trace.WriteLine("Is a valid connect " + port1.Name + " -> " + port2.Name);
		///       else
		///          Trace.WriteLine("Not a valid connect " + port1.Name + " -> " + port2.Name + " : " + error);
		///    }
		/// }
		/// </code>
		/// </example>
		public bool IsValidConnection(bool checkSourceMaxConnections, bool checkDestinationMaxConnections, 
			AFElementTemplate sourceTemplate, AFPort sourcePort,
			AFElementTemplate destinationTemplate, AFPort destinationPort,
			out string errMsg)
		{
			AFObject.CheckNullOrDeleted("sourcePort", sourcePort);
			AFObject.CheckNullOrDeleted("destinationPort", destinationPort);

			AFObject.VerifyDatabaseParameter("sourcePort", Database, sourcePort);
			AFObject.VerifyDatabaseParameter("destinationPort", Database, destinationPort);
			AFObject.VerifyDatabaseParameter("sourceTemplate", Database, sourceTemplate);
			AFObject.VerifyDatabaseParameter("destinationTemplate", Database, destinationTemplate);

			// Exactly one of element and template may describe each end: an element port takes its
			// template from the element, and a template port needs a caller-supplied template.
			AFBaseElement sourceElement = sourcePort.Element;
			if (sourceElement != null && sourceTemplate != null)
				throw new ArgumentException(Resources.ERR_TEMPLATE_SHOULD_BE_NULL_FOR_ELEMENT_PORT, "sourceTemplate");

			if (sourceElement == null && sourceTemplate == null)
				throw new ArgumentNullException("sourceTemplate");

			if (sourceElement != null)
				sourceTemplate = sourceElement.Template;
			else
			{
				// A template port can be used with a template derived from the port's own
				// template, so IsTypeOf accepts subclasses as well as the exact template.
				if (!sourceTemplate.IsTypeOf(sourcePort.ElementTemplate))
					throw new ArgumentException(AFSupport.FormatString(Resources.ERR_TEMPLATE_IS_INVALID,
						sourcePort.FriendlyName(true, false), sourceTemplate.FriendlyName(true, false)), "sourceTemplate");
			}

			AFBaseElement destElement = destinationPort.Element;
			// The argument name reported here is "destinationPort", while the matching source
			// check reports "sourceTemplate".
			if (destElement != null && destinationTemplate != null)
				throw new ArgumentException(Resources.ERR_TEMPLATE_SHOULD_BE_NULL_FOR_ELEMENT_PORT, "destinationPort");

			if (destElement == null && destinationTemplate == null)
				throw new ArgumentNullException("destinationTemplate");

			if (destElement != null)
				destinationTemplate = destElement.Template;
			else
			{
				if (!destinationTemplate.IsTypeOf(destinationPort.ElementTemplate))
					throw new ArgumentException(AFSupport.FormatString(Resources.ERR_TEMPLATE_IS_INVALID,
						destinationPort.FriendlyName(true, false), destinationTemplate.FriendlyName(true, false)), "destinationPort");
			}

			// Names fall back to the template when the end is a template port, so error messages
			// still name something.
			string sourceElemName = sourceElement != null ? sourceElement.Name : sourceTemplate.Name;
			string destElemName = destElement != null ? destElement.Name : destinationTemplate.Name;
			string sourceElemFriendlyName = sourceElement != null ? sourceElement.FriendlyName(Model, true) : sourceTemplate.FriendlyName(true, false);
			string destElemFriendlyName = destElement != null ? destElement.FriendlyName(Model, true) : destinationTemplate.FriendlyName(true, false);
			// errMsg stays null only when the method returns true; every false return sets it.
			errMsg = null;

			// Any exception thrown while checking, such as from loading categories or counting
			// connections, becomes a false result with its message, not a throw.
			try
			{
				// Event-frame ends are allowed only when they are transfers inside a case; in a
				// model, no event frame can be connected.
				if (sourceElement is AFEventFrame)
				{
					if (!(ParentObject is AFCase) || !(sourceElement is AFTransfer))
					{
						errMsg = ConnectErrorMessage(sourcePort, destinationPort, sourceElemFriendlyName, destElemFriendlyName, 
							AFSupport.FormatString(Resources.ERR_ELEMENT_INVALID_FOR_CONNECTION, sourceElement.GetType().Name));
						return false;
					}
				}

				if (destElement is AFEventFrame)
				{
					if (!(ParentObject is AFCase) || !(destElement is AFTransfer))
					{
						errMsg = ConnectErrorMessage(sourcePort, destinationPort, sourceElemFriendlyName, destElemFriendlyName,
							AFSupport.FormatString(Resources.ERR_ELEMENT_INVALID_FOR_CONNECTION, destElement.GetType().Name));
						return false;
					}
				}

				// Direction rules: an input port can never be a source, an output must go to an
				// input, and undirected must go to undirected. Any other port type passes here
				// unchecked.
				switch (sourcePort.Type)
				{
					case AFPortType.Input:
						{
							errMsg = ConnectErrorMessage(sourcePort, destinationPort, sourceElemFriendlyName, destElemFriendlyName,
								AFSupport.FormatString(Resources.ERR_INVALID_CONNECT_PORTTYPE, sourceElemName, sourcePort.Name, sourcePort.Type));
							return false;
						}
					case AFPortType.Output:
						{
							if (destinationPort.Type != AFPortType.Input)
							{
								errMsg = ConnectErrorMessage(sourcePort, destinationPort, sourceElemFriendlyName, destElemFriendlyName, Resources.ERR_MUST_CONNECT_OUTPUT_TO_INPUT);
								return false;
							}

							break;
						}
					case AFPortType.Undirected:
						{
							if (destinationPort.Type != AFPortType.Undirected)
							{
								errMsg = ConnectErrorMessage(sourcePort, destinationPort, sourceElemFriendlyName, destElemFriendlyName, Resources.ERR_MUST_CONNECT_UNDIRECTED_TO_UNDIRECTED);
								return false;
							}

							break;
						}
				}

				var sourceElemType = (sourceElement != null) ? (sourceElement.Type) : (sourceTemplate.Type);
				// A source with type None is rejected only when the destination limits types to
				// specific flags; Any or None on the port accepts it.
				if (sourceElemType == AFElementType.None && destinationPort.AllowedElementTypes != AFElementType.Any
					&& destinationPort.AllowedElementTypes != AFElementType.None)
				{
					errMsg = ConnectErrorMessage(sourcePort, destinationPort, sourceElemFriendlyName, destElemFriendlyName,
						AFSupport.FormatString(Resources.ERR_ELEMENTTYPE_INVALID_FOR_CONNECTION, destinationPort.AllowedElementTypes, destinationPort.Name, destElemFriendlyName));
					return false;
				}

				// Types are flags, so one shared bit is enough. For example, if the source is of
				// type A and the port allows A|B, the AND is nonzero and the check passes.
				if (sourceElemType != AFElementType.None && (sourceElemType & destinationPort.AllowedElementTypes) == 0)
				{
					errMsg = ConnectErrorMessage(sourcePort, destinationPort, sourceElemFriendlyName, destElemFriendlyName,
						AFSupport.FormatString(Resources.ERR_ELEMENTTYPE_INVALID_FOR_CONNECTION, destinationPort.AllowedElementTypes, destinationPort.Name, destElemFriendlyName));
					return false;
				}

				// The destination port's template and category limits apply to the source end;
				// further down, the source port's limits apply to the destination end in mirror
				// order.
				if (destinationPort.AllowedElementTemplate != null)
				{
					// element template for AFElement can be null - we cannot check in that case
					if (sourceTemplate == null || !sourceTemplate.IsTypeOf(destinationPort.AllowedElementTemplate))
					{
						errMsg = ConnectErrorMessage(sourcePort, destinationPort, sourceElemFriendlyName, destElemFriendlyName,
							AFSupport.FormatString(Resources.ERR_TEMPLATE_INVALID_FOR_CONNECTION,
								destinationPort.AllowedElementTemplate.FriendlyName(true, false), destinationPort.Name, destElemName));
						return false;
					}
				}

				// At least one of the port's allowed categories must be on the source; an empty
				// allowed list means no restriction.
				if (destinationPort.AllowedElementCategories.Count > 0)
				{
					bool matchFound = false;
					AFNamedCollection<AFCategory> sourceCategories;

					if (sourceElement != null)
					{
						sourceCategories = sourceElement.Categories;
					}
					else
					{
						// A template source uses GetAllCategories, which may include inherited
						// ones, while the mirrored destination check below uses only the
						// template's own Categories.
						sourceCategories = sourceTemplate.GetAllCategories();
					}
					foreach (AFCategory category in destinationPort.AllowedElementCategories)
					{
						if (sourceCategories.Contains(category))
						{
							matchFound = true;
							break;
						}
					}

					if (!matchFound)
					{
						errMsg = ConnectErrorMessage(sourcePort, destinationPort, sourceElemFriendlyName, destElemFriendlyName,
							AFSupport.FormatString(Resources.ERR_CATEGORY_INVALID_FOR_CONNECTION,
							AFCategory.BuildCategoryString(destinationPort.AllowedElementCategories), destinationPort.Name, destElemFriendlyName));
						return false;
					}
				}

				var destElemType = (destElement != null) ? (destElement.Type) : (destinationTemplate.Type);
				if (destElemType == AFElementType.None && sourcePort.AllowedElementTypes != AFElementType.Any
					&& sourcePort.AllowedElementTypes != AFElementType.None)
				{
					errMsg = ConnectErrorMessage(sourcePort, destinationPort, sourceElemFriendlyName, destElemFriendlyName,
						AFSupport.FormatString(Resources.ERR_ELEMENTTYPE_INVALID_FOR_CONNECTION, sourcePort.AllowedElementTypes, sourcePort.Name, sourceElemFriendlyName));
					return false;
				}

				if (destElemType != AFElementType.None && (destElemType & sourcePort.AllowedElementTypes) == 0)
				{
					errMsg = ConnectErrorMessage(sourcePort, destinationPort, sourceElemFriendlyName, destElemFriendlyName,
						AFSupport.FormatString(Resources.ERR_ELEMENTTYPE_INVALID_FOR_CONNECTION,
						sourcePort.AllowedElementTypes, sourcePort.Name, sourceElemFriendlyName));
					return false;
				}

				if (sourcePort.AllowedElementTemplate != null)
				{
					if (destinationTemplate == null || !destinationTemplate.IsTypeOf(sourcePort.AllowedElementTemplate))
					{
						errMsg = ConnectErrorMessage(sourcePort, destinationPort, sourceElemFriendlyName, destElemFriendlyName,
							AFSupport.FormatString(Resources.ERR_TEMPLATE_INVALID_FOR_CONNECTION,
								sourcePort.AllowedElementTemplate.FriendlyName(true, false), sourcePort.Name, sourceElemName));
						return false;
					}
				}

				if (sourcePort.AllowedElementCategories.Count > 0)
				{
					bool matchFound = false;
					// This uses only the destination template's own Categories, unlike the source
					// side, which uses GetAllCategories.
					var destCategories = (destElement != null) ? (destElement.Categories) : (destinationTemplate.Categories);
					foreach (var category in sourcePort.AllowedElementCategories)
					{
						if (destCategories.Contains(category))
						{
							matchFound = true;
							break;
						}
					}

					if (!matchFound)
					{
						errMsg = ConnectErrorMessage(sourcePort, destinationPort, sourceElemFriendlyName, destElemFriendlyName,
							AFSupport.FormatString(Resources.ERR_CATEGORY_INVALID_FOR_CONNECTION,
							AFCategory.BuildCategoryString(sourcePort.AllowedElementCategories), sourcePort.Name, sourceElemFriendlyName));
						return false;
					}
				}

				// A MaxConnections at or above NotPagedPageSize counts as unlimited and is not
				// checked.
				if (checkSourceMaxConnections && sourcePort.MaxConnections < NotPagedPageSize)
				{
					// A limit of zero or less rejects every connection. Otherwise the limit counts
					// existing connections in this collection only: with a limit of 2 and 2
					// existing, a third fails.
					if (sourcePort.MaxConnections <= 0 || CountConnections(sourcePort) >= sourcePort.MaxConnections)
					{
						errMsg = ConnectErrorMessage(sourcePort, destinationPort, sourceElemFriendlyName, destElemFriendlyName,
							AFSupport.FormatString(Resources.ERR_MAX_CONNECTIONS_ON_PORT, sourcePort.MaxConnections, sourcePort.Name, sourceElemName));
						return false;
					}
				}

				if (checkDestinationMaxConnections && destinationPort.MaxConnections < NotPagedPageSize)
				{
					if (destinationPort.MaxConnections <= 0 || CountConnections(destinationPort) >= destinationPort.MaxConnections)
					{
						errMsg = ConnectErrorMessage(sourcePort, destinationPort, sourceElemFriendlyName, destElemFriendlyName,
							AFSupport.FormatString(Resources.ERR_MAX_CONNECTIONS_ON_PORT, destinationPort.MaxConnections, destinationPort.Name, destElemName));
						return false;
					}
				}

				return true;
			}
			catch (Exception e)
			{
				errMsg = e.Message;
				return false;
			}
		}

		/// <summary>
		///  Adds a connection to the end of the collection.
		/// </summary>
		/// <remarks>
		/// The new connection has a globally unique identifier (GUID) and it
		/// has a <see cref="AFObject.CheckedOut"/> checked out status.
		///  </remarks>
		/// <param name="sourcePort">The source port</param>
		/// <param name="destinationPort">The destination port</param>
		/// <returns>The new connection</returns>
		/// <exception cref="AF.AFInvalidOperationException">Connection is not valid.  Check that there are no errors from AFConnections.IsValidConnection(), the port is not null, port's element is not deleted, port's enabled state is true if the element is Enabled or Disabled state otherwise, etc...</exception>
		/// <exception cref="AF.AFCheckedOutException">An item with the same identity is already checked out.</exception>
		public AFConnection Add(AFPort sourcePort, AFPort destinationPort)
		{
			return AddInternal(NewGuid(), sourcePort, destinationPort);
		}

		internal AFConnection AddInternal(Guid id, AFPort sourcePort, AFPort destinationPort)
		{
			string errMsg;
			// The new connection is checked with both limits before anything is checked out or
			// created, so an invalid request changes nothing.
			if (!IsValidConnection(true, true, sourcePort, destinationPort, out errMsg))
				throw new InvalidOperationException(errMsg);

			// Events held back by InitEventItems are always released in finally, even if checkout
			// or AddItem throws.
			bool raiseEventItems = InitEventItems();
			try
			{
				AFCollectionMode mode = AutoCheckOut(true, false);

				AFConnection connection = new AFConnection(this, id);
				connection.Initialize(sourcePort, destinationPort);
				AddItem(connection, mode);
				return connection;
			}
			finally
			{
				RaiseEventItems(raiseEventItems);
			}
		}

		#region Obsolete Methods

		/// <summary>
		/// This function is being obsoleted.  Please use the overloaded function IsValidConnection(AFPort sourcePort, AFPort destinationPort, out string errMsg).
		/// </summary>
		/// <param name="checkSourceMaxConnections">Parameter not used.</param>
		/// <param name="checkDestinationMaxConnections">Parameter not used.</param>
		/// <param name="sourceElement">Parameter not used.</param>
		/// <param name="sourcePort">The source port.</param>
		/// <param name="destinationElement">Parameter not used.</param>
		/// <param name="destinationPort">The destination port.</param>
		/// <param name="errMsg">Parameter not used.</param>
		/// <returns>Is the connect valid or not.</returns>
		[Browsable(false)]
		[Obsolete("Use AFConnections.IsValidConnection(AFPort sourcePort, AFPort destinationPort).  There is no need to specify both a element and its port.")]
		public bool IsValidConnection(bool checkSourceMaxConnections, bool checkDestinationMaxConnections,
			AFElement sourceElement, AFPort sourcePort, AFElement destinationElement, AFPort destinationPort, out string errMsg)
		{
			// Old callers passed a template port with its element; the element's port with the
			// same name is looked up so the newer overload sees an element port. The indexer's
			// result for an unknown name is passed on as is.
			if (sourcePort != null && sourcePort.Element == null && sourceElement != null)
				sourcePort = sourceElement.Ports[sourcePort.Name];
			if (destinationPort != null && destinationPort.Element == null && destinationElement != null)
				destinationPort = destinationElement.Ports[destinationPort.Name];

			return IsValidConnection(checkSourceMaxConnections, checkDestinationMaxConnections, sourcePort, destinationPort, out errMsg);
		}

		/// <summary>
		/// This function is being obsoleted.  Please use the overloaded function Add(AFPort sourcePort, AFPort destinationPort).
		/// </summary>
		/// <param name="sourceElement">Parameter not used.</param>
		/// <param name="sourcePort">The source port.</param>
		/// <param name="destinationElement">Parameter not used.</param>
		/// <param name="destinationPort">The destination port.</param>
		/// <returns>The new connection</returns>
		[Browsable(false)]
		[Obsolete("Use AFConnections.Add(AFPort sourcePort, AFPort destinationPort).  There is no need to specify both a element and its port.")]
		public AFConnection Add(AFElement sourceElement, AFPort sourcePort, AFElement destinationElement, AFPort destinationPort)
		{
			if (sourcePort != null && sourcePort.Element == null && sourceElement != null)
				sourcePort = sourceElement.Ports[sourcePort.Name];
			if (destinationPort != null && destinationPort.Element == null && destinationElement != null)
				destinationPort = destinationElement.Ports[destinationPort.Name];

			return Add(sourcePort, destinationPort);
		}

		#endregion Obsolete Methods

		#region AFCollection overrides

		internal static AFConnection CreateLoadItem(AFCollection parentCollection, IdcObjectData data, IdcObjectHeader header, AFCollectionType collType)
		{
			// Loaded connections skip IsValidConnection; stored data is taken as it is.
			var newConnection = new AFConnection(parentCollection, header.UniqueID);
			newConnection.UpdateData(data, header, false, true);
			return newConnection;
		}

		internal override AFConnection CreateLoadItem(IdcObjectData data, IdcObjectHeader header)
		{
			return CreateLoadItem(this, data, header, CollectionType);
		}

		internal override IList<AFConnection> FindItemsInCollection(IList<AFConnection> items,
			ref AFPathToken pathToken, AFPathFilter filter,
			bool returnFoundItems, AFObject relativeFrom)
		{
			if (items == null)
				return null;

			// Connections have no real names, so wildcard name filters are refused rather than
			// matched against derived names.
			if (filter.Type == AFPathFilterType.Name)
				throw new NotSupportedException(AFSupport.FormatString(Resources.ERR_UNSUPPORTED_PATH_FILTER, filter.Type, Identity));

			return base.FindItemsInCollection(items, ref pathToken, filter, returnFoundItems, relativeFrom);
		}

		/// <summary>
		/// Searches for the item with the specified name in the collection.
		/// </summary>
		/// <remarks>
		/// Connections are not named.
		/// name is derived from connection sourceElement/sourcePort and destinationElement/destinationPort names.
		/// </remarks>
		/// <param name="name">Speicifies the name of the item to locate.</param>
		/// <param name="returnDeletedItems">Specifies whether to search for the item in the deleted items list as well as the normal item list.</param>
		/// <param name="handlePathInName">Specifies whether to interpret and resolve a name like "sysinfo:idfiles[0]" or an AF link string that is used as the name in the call.</param>
		/// <param name="inLoad">Specifies whether an item is being loaded into the collection.</param>
		/// <returns>An object derived from type T or null if the item was not found.</returns>
		/// <exception cref="AF.AFArgumentNullException">Specified name to search for is null.</exception>
		/// <exception cref="AF.AFInvalidOperationException">Operation being attempted on the collection is not valid, e.g. an item with the same name has already been added to the collection.</exception>
		/// <exception cref="AF.AFNotSupportedException">Specified a database object name using SysInfo syntax on an object following a database.</exception>
		/// <exception cref="AF.AFArgumentException">Specified link does not refer to an item in the collection but an item of the same AFObject derived type.</exception>
		/// <exception cref="AF.AFArgumentOutOfRangeException">The provided index points to an element outside of the array bounds.</exception>
		protected override AFObject GetItem(string name, bool returnDeletedItems, bool handlePathInName, bool inLoad)
		{
			// A connection's name is its ToString text, which this lookup expects to contain " - "
			// after at least one character; other names cannot match and return null at once.
			if (name == null || name.IndexOf(" - ", StringComparison.Ordinal) <= 0)
				return null;

			AFCollectionMode mode = AFCollectionMode.None;

			if (inLoad)
				mode = AFCollectionMode.InLoad | AFCollectionMode.Loaded;

			Load(ref mode);

			// Linear scan with a case-insensitive compare, so lookup cost grows with the number of
			// connections.
			foreach (AFConnection connection in GetItems(ref mode))
			{
				if (String.Equals(name, connection.ToString(), StringComparison.OrdinalIgnoreCase))
					return connection;
			}
			return null;
		}

		/// <summary>
		/// Inserts the specified connection to the collection at the specified index, adding an AFConnectionAddedEvent to the EventQueue if called from runtime.
		/// On success the specified connection is added to the MyElement.Connections collection.
		/// </summary>
		/// <param name="list">The AFCollection Page to add Element to</param>
		/// <param name="index">The index to add the Element at.</param>
		/// <param name="item">The connection to insert in the list.</param>
		/// <param name="mode">Operational mode of collection</param>
		/// <exception cref="AF.AFArgumentNullException">Specified connection is null.</exception>
		/// <exception cref="AF.AFInvalidOperationException">Operation being attempted on the collection is not valid, e.g. an item with the same name has already been added to the collection.</exception>
		/// <exception cref="AF.AFArgumentException">The specified connection is from a different design and cannot be added to this collection.</exception>
		/// <exception cref="AF.AFArgumentOutOfRangeException">The provided index points to an element outside of the array bounds.</exception>
		internal override void InsertItem(IAFCollectionPage<AFConnection> list, int index, AFConnection item, int mode, AFReferenceType refType = null)
		{
			// Null or deleted items are silently ignored, not rejected.
			if (item == null || item.IsDeleted)
				return;

			AFCase caseObj = (ParentObject as AFCase);

			// Validation and ownership checks run only outside load mode; loaded data is inserted
			// without them.
			if (!IsInLoadMode(mode))
			{
				string msg;
				// This check runs again even when AddInternal has already validated.
				// CountConnections does not yet include the item, so the limits still hold.
				if (!IsValidConnection(true, true, item.SourcePort, item.DestinationPort, out msg))
					throw new InvalidOperationException(msg);

				if (caseObj != null)
				{
					if (item.ParentCase != null && !item.ParentCase.Equals(caseObj))
						throw new ArgumentException(AFSupport.FormatString(Resources.ERR_INVALID_CONNECTION_ADD, item, caseObj.FriendlyName(true, false), item.ParentCase.FriendlyName(true, false)), "item");

					// Connections to or from transfers cannot be added by hand to a case.
					if (item.Source is AFTransfer || item.Destination is AFTransfer)
						throw new ArgumentException(AFSupport.FormatString(Resources.ERR_CANNOT_ADD_CONNECTION_TO_TRANSFER, item.FriendlyName(true, false)), "item");

					// While the case is collecting elements, the insert must raise events.
					if (caseObj.IsCollectElementsInProgress)
						mode |= (int)AFCollectionMode.RaiseEvents;
				}
				else
				{
					var model = (ParentObject as AFModel);
					if (model != null && item.Model != null && !item.Model.Equals(model))
						throw new ArgumentException(AFSupport.FormatString(Resources.ERR_INVALID_CONNECTION_ADD, item, model.FriendlyName(true, false), item.Model.FriendlyName(true, false)), "item");
				}
			}

			base.InsertItem(list, index, item, mode, refType);

			// Parent bookkeeping happens only after the base insert succeeds, so a failed insert
			// leaves the case or model untouched.
			if (!IsInLoadMode(mode) && item != null)
			{
				if (caseObj != null)
				{
					caseObj.AddConnection(item);
				}
				else
				{
					var model = (ParentObject as AFModel);
					if (model != null)
						model.ModelModified();
				}
			}
		}


		/// <summary>
		/// Removes the specified connection from the collection.
		/// On success the connection is removed from the MyElement.Connections collection on the specified connection.
		/// </summary>
		/// <param name="page">The AFCollection Page to remove Element From</param>
		/// <param name="item">The connection to remove.</param>
		/// <param name="mode">Operational mode of collection</param>
		/// <returns><c>true</c> if the specified connection was successfully removed from the collection, otherwise <c>false</c>.</returns>
		protected override bool RemoveItem(int page, AFConnection item, int mode)
		{
			if (item == null)
				return false;

			AFCase caseObj = (ParentObject as AFCase);
			
			if (caseObj != null)
			{
				// A connection with no parent case is treated as a reference in the case's
				// collection, and its mode is switched before any load-mode tests below.
				if(item.ParentCase == null) {
					mode = (int)SetReferenceMode(mode);
				}
				if (!IsInLoadMode(mode))
				{
					if (caseObj.IsCollectElementsInProgress)
						mode |= (int)AFCollectionMode.RaiseEvents;
				}
				if (!IsInLoadMode(mode) && item != null)
				{
					// Transfer connections belong to the case's own collection logic and cannot be
					// removed directly outside load mode.
					if (item.Source is AFTransfer || item.Destination is AFTransfer)
						throw new ArgumentException(AFSupport.FormatString(Resources.ERR_CANNOT_REMOVE_CONNECTION_TO_TRANSFER, item.FriendlyName(true, false)), "item");
				}
			}

			// The short-circuit matters: in load mode InitEventItems is never called, so nothing
			// is queued.
			bool raiseEventItems = !IsInLoadMode(mode) && InitEventItems();
			try
			{
				bool itemRemoved = base.RemoveItem(page, item, mode);
				if (!IsInLoadMode(mode) && itemRemoved && item != null)
				{
					if (caseObj != null)
					{
						caseObj.RemoveConnection(item);
					}
					else
					{
						var model = (ParentObject as AFModel);
						if (model != null)
							model.ModelModified();
					}
				}
				return itemRemoved;
			}
			finally
			{
				RaiseEventItems(raiseEventItems);
			}
		}

		#endregion AFCollection overrides


		#region AFCollectionInternal overrides
		/// <summary>
		/// Removes all items from the collection.
		/// </summary>
		protected override void ClearItems(int page, bool inUnload, bool keepNewItems)
		{
			AFCase caseObj = (ParentObject as AFCase);
			// The base clear is used on unload, for user-defined collections and for model
			// collections. A case collection being cleared normally removes items one by one so
			// each removal updates the case.
			if (inUnload || IsUserDefined || caseObj == null)
			{
				base.ClearItems(page, inUnload, keepNewItems);

				AFModel model = (ParentObject as AFModel);
				if (model != null)
					model.ModelModified();
			}
			else if (caseObj != null && Count > 0)
			{
				bool raiseEventItems = !inUnload && InitEventItems();
				try
				{
					// The items are copied first because RemoveItem changes the collection during
					// the loop.
					AFConnection[] array = new AFConnection[Count];
					CopyTo(array, 0);
					foreach (AFConnection connection in array)
					{
						RemoveItem(page, connection, (int)AFCollectionMode.RaiseEvents);
					}
					// One refresh change event is added for the whole clear after the individual
					// removals.
					ParentObject.AddSubObjectChangedEvent(AFChangeAction.SubObjectRefresh, ItemIdentity, Guid.Empty, caseObj.ID, !inUnload);
				}
				finally
				{
					RaiseEventItems(raiseEventItems);
				}
			}
		}

		internal void RemoveAll(bool inUnload)
		{
			ClearItems(-1, inUnload, false);
		}

		/// <summary>
		/// Bypasses the override's validation and parent updates by calling the base insert
		/// directly under the caller's load mode.
		/// </summary>
		internal AFConnection LoadConnection(Guid id, AFPort sourcePort, AFPort destinationPort, AFCollectionMode mode)
		{
			AFConnection connection = new AFConnection(this, id);
			connection.Initialize(sourcePort, destinationPort);

			Load(ref mode);
			base.InsertItem(null, -1, connection, (int)mode, null);

			return connection;
		}
		#endregion

		private string ConnectErrorMessage(AFPort sourcePort, AFPort destinationPort, string sourceElemFriendlyName, string destElemFriendlyName, string reason)
		{
			string result = AFSupport.FormatString(Resources.ERR_CONNECT_MESSAGE, reason, 
				sourcePort.Name, sourceElemFriendlyName, destinationPort.Name, destElemFriendlyName, ParentObject.FriendlyName(true, false));
			return result;
		}

		internal int CountConnections(AFPort port)
		{
			// Template ports are never counted, so limit checks for them always see zero.
			if (port == null || port.Element == null)
				return 0;

			int count = 0;

			foreach (AFConnection connection in this)
			{
				if (connection.UsesPort(port))
					++count;
			}

			return count;
		}
	}

}
