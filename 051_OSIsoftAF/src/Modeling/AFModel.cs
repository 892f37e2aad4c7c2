using System;
using System.IO;
using System.Xml.Schema;
using System.Collections;
using System.Collections.Generic;
using System.Collections.Specialized;
using OSIsoft.AF;
using OSIsoft.AF.Asset;
using OSIsoft.AF.Time;
using OSIsoft.AF.Support;
using OSIsoft.AF.Diagnostics;
using OSIsoft.AF.Analysis;
using OSIsoft.AF.Search;
using OSIsoft.AF.Service;
using OSIsoft.AF.Properties;
using OSIsoft.AF.Modeling;
using OS = OSIsoft.AF.Support;
using Data = OSIsoft.AF.Data;

#pragma warning disable 0612, 0618

namespace OSIsoft.AF.Modeling
{
    /// <summary>
    /// Class representing the Model element in the AF SDK.
    /// </summary>
    [Serializable]
    public sealed class AFModel
           : AFElement, IComparable<AFModel>
	{
        // when building the AFModel objects, create the sub-collections in a consistent manner
		private AFConnections _connections;
		private AFLayers _layers;
		/// <summary>
		/// Starts at 1 and only ever grows through ModelModified. Computations compare a saved copy
		/// of this counter to decide whether their cached results are stale.
		/// </summary>
		private long _lastModelModification = 1;

		/// <summary>
		/// Asks the server for this model, optionally checking it out. A null reply means the model
		/// no longer exists on the server: it is then marked deleted, dropped from the element
		/// cache and a Delete change is raised. True is returned in that case because the local
		/// state did change.
		/// </summary>
		internal override bool RemoteUpdateData(bool checkOut, bool raiseEvents, bool inLoad, out bool alreadyCheckedOut)
		{
			dcObjectIdentity[] checkedOutIdentities;
			dcModel model;

			using (OS.AFSerialProxy proxy = GetProxy(false))
			{
				model = proxy.GetModel(ID, Guid.Empty, GetMyName(), QueryDate, checkOut, out alreadyCheckedOut, out checkedOutIdentities);
			}

			if (model != null)
			{
				// The check-out bookkeeping is updated before the data is applied, so that
				// UpdateData sees the current check-out state.
				UpdateCheckedOutObjects(PISystem, QueryDate, model.Header.ID, checkedOutIdentities, alreadyCheckedOut);
				return UpdateData(model, model.Header, raiseEvents, inLoad);
			}

			if (AFETWTrace.IsCacheVerboseEnabled)
			{
				AFETWTrace.Write(NonTranslatable.ETW_ATTEMPT_LOAD_DELETED_OBJECT, new object[] { this });
			}

			IsDeleted = true;
			PISystem.Manager.Elements.RemoveObject((AFElement)this, true);
			AddChangedEvent(AFChangeAction.Delete);
			return true;
		}

		internal override void RemoteAddReferencedObjects(OS.AFProcessChangesList changesList)
		{
			base.RemoteAddReferencedObjects(changesList);

			AFCheckOutInfo checkOutInfo = AFTransactable.GetCheckOutInfo(true);
			// Connection endpoints are only added as references when the model's changes go to the
			// server. A client-only check-out or a deleted model sends no connections, so it needs
			// no references.
			if (!(checkOutInfo != null && checkOutInfo.CheckedOutClientOnly) && !IsDeleted)
			{
				IEnumerator<AFConnection> enumerator = Connections.GetLoadedObjectsEnumerator();
				while (enumerator.MoveNext())
				{
					AFConnection connection = enumerator.Current;
					if (connection != null)
					{
						changesList.AddReferenceIfNew(connection.Source);
						changesList.AddReferenceIfNew(connection.Destination);
					}
				}
			}
		}

		internal override void RemoteCheckIn()
		{
			// A deleted model is checked in by identity alone, with no change payload.
			if (IsDeleted)
			{
				dcObjectIdentity identity = new dcObjectIdentity(this);
				RemoteCheckInModel(Database, null, new dcObjectIdentity[] { identity });
				return;
			}

			dcModel model = new dcModel();
			model.Header = new dcElementHeader();
			// Collects the pending changes of the model, its connections and its layers into one
			// dcModel for a single check-in call.
			GetChanges(model, model.Header, null, 0);
			RemoteCheckInModel(Database, new dcModel[] { model }, null);
		}

		internal override IAFVersionable RemoteCreateVersion(Guid versionID, AFTime effectiveDate, string comment, AFTime newQueryDate)
		{
			dcModel changes = new dcModel();
			changes.Header = new dcElementHeader();
			GetChanges(changes, changes.Header, null, 0);

			dcModel model;
			DateTime modifyDate;

			using (OS.AFSerialProxy proxy = GetProxy(false))
			{
				model = proxy.CreateVersionModel(changes, versionID, effectiveDate, comment, out modifyDate);
			}

			if (model == null)
			{
				return null;
			}

			// The new version is built from the server's reply rather than from the local object,
			// so it carries the server's identity and header.
			AFModel newVersion = AFBaseElement.Create<AFModel>(PISystem, Database, (AFCollection)null, model, model.Header, newQueryDate, (AFVersion)null, false, true);
			// DateTime.MinValue means the server returned no modify date, and the default date set
			// by Create is kept.
			if (modifyDate != DateTime.MinValue)
			{
				newVersion.AFTransactable.ModifyDate = (AFTime)modifyDate;
			}

			return newVersion;
		}

		internal static void RemoteApplyChangesModel(AFDatabase database, dcModel[] changes, dcObjectIdentity[] deletedIdentities)
		{
			int[] results;
			long[] versions;
			DateTime serverTime;

			using (OS.AFSerialProxy proxy = database.GetProxy(false))
			{
				results = proxy.ApplyChangesModel(changes, deletedIdentities, out versions, out serverTime);
			}

			// The first two flags are false here because this path applies changes without
			// checking anything in.
			UpdateChangedObjects(database.PISystem, false, false, changes, deletedIdentities, results, versions, serverTime);
		}

		internal static void RemoteCheckInModel(AFDatabase database, dcModel[] changes, dcObjectIdentity[] deletedIdentities)
		{
			bool checkInResult;
			int[] results;
			long[] versions;
			DateTime serverTime;

			using (OS.AFSerialProxy proxy = database.GetProxy(false))
			{
				results = proxy.CheckInModel(changes, deletedIdentities, out checkInResult, out versions, out serverTime);
			}

			UpdateChangedObjects(database.PISystem, true, checkInResult, changes, deletedIdentities, results, versions, serverTime);
		}

		internal override IdcBaseElement CreateDataObject()
		{
			dcModel model = new dcModel();
			model.Header = new dcElementHeader();
			// The element header type code for a model.
			model.Header.TypeOfElement = 1;
			return model;
		}

		internal override void UpdateObjectAndChildren(UpdateObjectAction action, bool newValue = false)
		{
			base.UpdateObjectAndChildren(action, newValue);

			if (_connections != null)
			{
				_connections.UpdateObjectAndChildren(action, newValue);
			}

			if (_layers != null)
			{
				_layers.UpdateObjectAndChildren(action, newValue);
			}
		}

		internal override void GetChanges(IdcObjectData changes, IdcObjectHeader header, AFCollection parentCollection = null, int idx = 0)
		{
			base.GetChanges(changes, header, parentCollection, idx);

			// Connections and layers are only serialised when the model is reached as an owned
			// child, not through a reference collection, and only for a server check-out of a
			// model that is not deleted.
			if (parentCollection == null || !parentCollection.IsRefCollection)
			{
				AFCheckOutInfo checkOutInfo = AFTransactable.GetCheckOutInfo(true);
				if (!(checkOutInfo != null && checkOutInfo.CheckedOutClientOnly) && !IsDeleted)
				{
					dcModel model = changes as dcModel;
					_connections.GetChanges(changes, header);
					_layers.GetChanges(changes, header);
					// The collections fill the list forms during GetChanges, and the wire arrays
					// are copied from them afterwards, so these two lines must stay after the two
					// GetChanges calls.
					model.Connections = model.ConnectionList.ToArray();
					model.Layers = model.LayerList.ToArray();
				}
			}
		}

		internal override bool UpdateData(IdcObjectData data, IdcObjectHeader header, bool raiseEvents, bool inLoad)
		{
			bool changed = false;

			// When an update is already in progress, nothing is loaded and false is returned. This
			// keeps re-entrant loads from applying the same data twice.
			if (AFTransactable.StartUpdateInProgress())
			{
				try
				{
					changed = base.UpdateData(data, header, raiseEvents, inLoad);
					// The sub-collections must exist before Load is called on them below, and a
					// model built from a header may not have them yet.
					CreateSubCollections();

					dcModel model = data as dcModel;
					if (model != null)
					{
						if (inLoad)
						{
							// Child elements are loaded first during a load, because connections
							// and layers refer to them.
							AFElement.LoadElements(Elements);
						}

						AFCollectionMode mode = AFCollection.AddRaiseEventsAndInLoad(AFCollectionMode.Full, raiseEvents, inLoad);
						if (_connections.Load(data, model.Connections, mode))
						{
							SetBool(ref changed);
						}

						if (_layers.Load(data, model.Layers, mode))
						{
							SetBool(ref changed);
						}
					}
				}
				finally
				{
					// Runs even when loading throws, so the in-progress flag is always cleared.
					AFTransactable.FinishUpdateInProgress();
				}
			}

			return changed;
		}

		/// <summary>
		/// Construct a new blank AFModel object.
		/// Construction of a AFModel object from this method only constructs an in-memory
		/// copy of the object. To persist this object, add it to the AFElements collection
		/// available on the AFDatabase class via the Elements property.
		/// </summary>
		public AFModel()
			: base(AFIdentity.Model)
		{
		}

		/// <summary>
		/// Construct a AFModel object with the specified element name.
		/// If the element name is not specified or set to null, then a default name is
		/// given to the element.
		/// Construction of a AFModel object from this method only constructs an in-memory
		/// copy of the object. To persist this object, add it to the AFElements collection
		/// available on the AFDatabase class via the Elements property.
		/// </summary>
		/// <param name="name">The name of the new element.</param>
		public AFModel(string name)
			: base(AFIdentity.Model, name)
		{
		}

		/// <summary>
		/// Construct a AFModel object with the specified element name and using the
		/// specified template.
		/// If the element name is not specified or set to null, then a default name is
		/// given to the element.
		/// Construction of a AFModel object from this method only constructs an in-memory
		/// copy of the object. To persist this object, add it to the AFElements collection
		/// available on the AFDatabase class via the Elements property.
		/// </summary>
		/// <param name="name">The name of the new element.</param>
		/// <param name="template">The template to use to create the new element.</param>
		public AFModel(string name, AFElementTemplate template)
            : this(null, AFObject.NewGuid(template, AFIdentity.Model), name, template, false)
		{
            // A model may come from a template whose instance type is either element or model, but
            // not from a boundary template or a base-only template. The cached object made by the
            // chained constructor is removed before each throw so that no half-built model stays
            // in the cache.
            if (template != null)
            {
				// AFModel can come from a template of AFElementtype Element or Model
                if ((template.InstanceType != typeof(AFModel)) &&
                    (template.InstanceType != typeof(AFElement)))
                {
                    RemoveCachedObject();
					string typeString = typeof(AFModel).ToString();
                    throw new ArgumentException(AFSupport.FormatString(Resources.ERR_INVALID_TEMPLATE_INSTANCETYPE, template.FriendlyName(true, false), typeString, template.InstanceType), nameof(template));
                }
				// Cannot create an AFModel from a Boundary template
                if (template.Type == AFElementType.Boundary)
                {
                    RemoveCachedObject();
					throw new ArgumentException(AFSupport.FormatString(Resources.ERR_INVALID_TYPE_FOR_MODEL, template.FriendlyName(true, false), template.Type), nameof(template));
				}
				// Only template that is BaseTemplateOnly cannot be used.
				if (template.BaseTemplateOnly)
				{
					RemoveCachedObject();
					throw new ArgumentException(AFSupport.FormatString(Resources.ERR_OBJECT_FROM_BASE_TEMPLATE_ONLY, template.Name, name), nameof(template));
				}
            }
		}

        internal AFModel(AFDatabase database, Guid id, string name, AFElementTemplate template, bool inLoad)
			: base(AFIdentity.Model, database, id, name, template, inLoad)
		{
		}

        internal AFModel(AFCollection parentCollection, Guid id, string name, AFTime queryDate, Guid ownerID, AFReferenceStrength ownerStrength, bool inLoad)
			: base(AFIdentity.Model, parentCollection, id, name, queryDate, ownerID, ownerStrength, inLoad)
		{
		}

		internal AFModel(IdcBaseElementHeader header)
			: base(AFIdentity.Model, header)
		{
		}

		internal override void Finalize(AFElementTemplate template, AFObject parent, IdcBaseElement data, AFVersion version, AFBaseElement target, bool inLoad, bool expandName)
		{
			base.Finalize(template, parent, data, version, target, inLoad, expandName);

			// Ensures that every finalised model has its connection and layer collections before
			// anything reads them.
			CreateSubCollections();
		}

		private void CreateSubCollections()
		{
			if (_connections == null)
			{
				_connections =  new AFConnections(AFCollectionType.SubCollection, this);
			}

			if (_layers == null)
			{
				_layers =  new AFLayers(AFCollectionType.SubCollection, this);
			}
		}

		int IComparable<AFModel>.CompareTo(AFModel other)
		{
			// A null other sorts first, following the usual IComparable rule. Otherwise the order
			// is by name, ignoring case, in the current culture.
			if (other == null)
			{
				return 1;
			}

			return string.Compare(this.Name, other.Name, StringComparison.CurrentCultureIgnoreCase);
		}

        /// <summary>
        /// Use the database pattern search tool to find models with the specified query.
        /// Search provides the ablility to search for objects based on their name, description, path, category or template.  It can include or exclude children
        /// based on how fully you want the path to be searched.  The penalty for searching full path or child levels is time to examine the other child elements.
        /// </summary>
        /// <param name="database">An AFDatabase object.</param>
        /// <param name="searchRoot">The root object of the search.
        /// When set to null, AF will search all models in the database.</param>
        /// <param name="query">The query string. Example: "將*", "將?".  Wildcards can include * for multiple characters and ? for a
        /// single character.</param>
        /// <param name="field">The field to search for.  The default is AFSearchField.Name.</param>
        /// <param name="searchFullHierarchy">Boolean variable to determine if the entire path from top level should be searched or only children
        /// from the searchRoot on.  Default is true.</param>
        /// <param name="sortField">An enumerator specifying how to sort the results: name (default), path, or category.</param>
        /// <param name="sortOrder">An enumerator specifying the sort criteria: ascending (default) or descending.</param>
        /// <param name="maxCount">The maximum number of models to find. The value must be greater than 0.</param>
        /// <returns>An AFCollectionList of models that match the query.</returns>
        public static AFNamedCollectionList<AFModel> FindModels(AFDatabase database, AFElement searchRoot, string query, AFSearchField field, 
			bool searchFullHierarchy, AFSortField sortField, AFSortOrder sortOrder, int maxCount)
		{
			CheckNullOrDeleted("database", database);

			// Rejected before any call goes to the server.
			if (maxCount <= 0)
			{
				throw new ArgumentOutOfRangeException(nameof(maxCount), maxCount, Resources.ERR_MUST_BE_GREATER_THAN_ZERO);
			}

            VerifyDatabaseParameter("searchRoot", database, searchRoot, false);

            dcElementHeader[] headers;
			
			using (OS.AFSerialProxy proxy = database.GetProxy(false))
			{
                int totalCount;
				// The true argument limits the element search to models. Zero is the start index,
				// so results begin at the first match.
				headers = proxy.FindElements(database, searchRoot, true, query, field, searchFullHierarchy, 0, sortField, sortOrder, maxCount, false, out totalCount);
			}

            // With no search root, the list is owned by the database.
            return new AFNamedCollectionList<AFModel>(AFIdentity.Model, AFCollectionType.NamedList, searchRoot ?? (AFObject) database, headers);
        }

        internal override void AfterUndoCheckOut(bool databaseLevel, bool updateCheckedOutItems, bool force, object context)
        {
            base.AfterUndoCheckOut(databaseLevel, updateCheckedOutItems, force, context);
            // Undoing a check-out can restore connections or layers, so any computation cached
            // against the old counter must be invalidated.
            ModelModified(); // modification undone... invalidate computations
        }

        internal override void ResetLastUpdate()
        {
            base.ResetLastUpdate();
            ModelModified(); // we don't know what changed - invalidate computations
        }

        /// <summary>
        /// Gets the connections owned by the element.
        /// </summary>
		public AFConnections Connections
		{
            [System.Diagnostics.DebuggerStepThrough] 
            get
            { 
                // Load runs before the field is returned, so that callers always see a loaded
                // collection.
                Load();

                return _connections;
            }
		}

		/// <summary>
		/// Gets the Layers collection owned by the element.
		/// </summary>
		public AFLayers Layers
		{
            [System.Diagnostics.DebuggerStepThrough]
            get
            {
                Load();

                return _layers;
            }
		}

        /// <summary>
        /// Gets all of the layers that this element is part of. Does not check if the layer contains
        /// the children of this element.
        /// </summary>
        /// <param name="element">The child element to check the layers for.</param>
        /// <returns>A collection of layers owned by this element for this child element.</returns>
		public AFNamedCollectionList<AFLayer> GetLayers(AFElement element)
		{
			CheckNullOrDeleted("element", element);
            VerifyDatabaseParameter("element", Database, element, false);

			Load();
			// Layers hold the model's direct children. A nested element is therefore matched
			// through its ancestor under the model first, and only falls back to a match on the
			// element itself when that ancestor is in no layer.
			AFElement elementUnderModel = ParentUnderModel(element);

			AFNamedCollectionList<AFLayer> layers = new AFNamedCollectionList<AFLayer>(AFIdentity.Layer, this);

			foreach (AFLayer layer in Layers)
			{
				if (elementUnderModel != null && layer.Elements.Contains(elementUnderModel))
				{
					layers.Add(layer);
				}
				else if (layer.Elements.Contains(element))
				{
					layers.Add(layer);
				}
			}

			return layers;
		}

        /// <summary>
        /// Gets all of the connections that the element owns and any child elements.
        /// </summary>
        /// <param name="element">An AFElement object. If not specified or set to null, then all connections will be returned.</param>
        /// <returns>Returns a collection of connections for the AFElement and its children.</returns>
        public AFCollectionList<AFConnection> GetConnections(AFElement element)
		{
			CheckNullOrDeleted("element", element);
            VerifyDatabaseParameter("element", Database, element, false);

			return GetConnections(element, false);
		}

		internal AFCollectionList<AFConnection> GetConnections(AFElement element, bool inLoad)
		{
			// The inLoad path skips Load, so it can be used while the model is itself loading
			// without starting a nested load.
			if (!inLoad)
			{
				Load();
			}

            AFCollectionList<AFConnection> connections = new AFCollectionList<AFConnection>(AFIdentity.Connection, element);

			foreach (AFConnection connection in Connections)
			{
				// Matches through EqualsParentInModel, so connections on a nested element count
				// for its ancestor too.
				if (element.EqualsParentInModel(connection.Source)
					|| element.EqualsParentInModel(connection.Destination))
				{
                    connections.Add(connection);
				}
			}

            return connections;
		}

        /// <summary>
        /// Gets the connections for the specified port.
        /// </summary>
        /// <returns>Returns the connections for the specified port.</returns>
        public AFCollectionList<AFConnection> GetConnections(AFElement element, string portName)
		{
			CheckNullOrDeleted("element", element);

			// An empty port name is rejected with the same exception as null.
			if (string.IsNullOrEmpty(portName))
			{
				throw new ArgumentNullException(nameof(portName));
			}

            VerifyDatabaseParameter("element", Database, element, false);

			Load();

            AFCollectionList<AFConnection> connections = new AFCollectionList<AFConnection>(AFIdentity.Connection, element);

			foreach (AFConnection connection in Connections)
			{
                // Unlike the port-type overload, this one matches the element itself only, not its
                // descendants. The port name is compared case-insensitively.
                if ((connection.SourcePort != null &&
                    element.Equals(connection.Source) &&
                    AFSupport.StringCompare(portName, connection.SourcePort.Name, true)) ||
					(connection.DestinationPort != null &&
                     element.Equals(connection.Destination) &&
                     AFSupport.StringCompare(portName, connection.DestinationPort.Name, true)))
				{
                    connections.Add(connection);
				}
			}

            return connections;
        }

        /// <summary>
        /// Gets the connections for the specified port type.
        /// </summary>
        /// <returns>Returns the connections for the specified port type.</returns>
        public AFCollectionList<AFConnection> GetConnections(AFElement element, AFPortType portType)
		{
			CheckNullOrDeleted("element", element);
            VerifyDatabaseParameter("element", Database, element, false);

			Load();

            AFCollectionList<AFConnection> connections = new AFCollectionList<AFConnection>(AFIdentity.Connection, element);

			foreach (AFConnection connection in Connections)
			{
				if ((connection.SourcePort != null &&
					portType == connection.SourcePort.Type &&
					element.EqualsParentInModel(connection.Source)) ||
					(connection.DestinationPort != null &&
					portType == connection.DestinationPort.Type &&
					element.EqualsParentInModel(connection.Destination)))
				{
                    connections.Add(connection);
				}
			}

            return connections;
		}

		/// <summary>
		/// Gets all of the elements connected to the specified element through connection in the
		/// model.
		/// </summary>
		/// <param name="element">The element to get the elements connected to.</param>
		/// <returns>A collection of AFElement objects connected to the specified element.</returns>
		public AFNamedCollectionList<AFElement> GetConnectedElements(AFElement element)
		{
			CheckNullOrDeleted("element", element);
            VerifyDatabaseParameter("element", Database, element, false);

			Load();

			AFNamedCollectionList<AFElement> elements = new AFNamedCollectionList<AFElement>(AFIdentity.Element, this);

			foreach (AFConnection connection in Connections)
			{
				if (element.EqualsParentInModel(connection.Source))
				{
					AFElement elementFrom = connection.Destination as AFElement;
					// Skips self-connections and elements already listed, so each neighbour
					// appears once even when several connections join the two elements.
					if (elementFrom != null && !(element.Equals(elementFrom)) && !(elements.Contains(elementFrom.ID)))
					{
						elements.Add(elementFrom);
					}
				}

				if (element.EqualsParentInModel(connection.Destination))
				{
					AFElement elementTo = connection.Source as AFElement;
					if (elementTo != null && !(element.Equals(elementTo)) && !(elements.Contains(elementTo.ID)))
					{
						elements.Add(elementTo);
					}
				}
			}

			return elements;
		}

		/// <summary>
		/// Gets all of the elements connected to the specified element and port name through
		/// connections in the model.
		/// </summary>
		/// <param name="element">The element to get the elements connected to.</param>
		/// <param name="portName">The name of the port on the element used for the connection.</param>
		/// <returns>A collection of AFElement objects connected to the specified element.</returns>
		public AFNamedCollectionList<AFElement> GetConnectedElements(AFElement element, string portName)
		{
			CheckNullOrDeleted("element", element);

			if (string.IsNullOrEmpty(portName))
			{
				throw new ArgumentNullException(nameof(portName));
			}

            VerifyDatabaseParameter("element", Database, element, false);

			Load();

			AFNamedCollectionList<AFElement> elements = new AFNamedCollectionList<AFElement>(AFIdentity.Element, this);

			foreach (AFConnection connection in Connections)
			{
				// Exact element match only. A connection that reaches the element on both ends
				// through this port adds nothing, because the element never lists itself.
				if ((element.Equals(connection.Source)) &&
					(connection.SourcePort != null) &&
                    AFSupport.StringCompare(portName, connection.SourcePort.Name, true))
				{
					AFElement toElement = connection.Destination as AFElement;
					if (toElement != null && !element.Equals(toElement) && !elements.Contains(toElement.ID))
					{
					   elements.Add(toElement);
					}
				}

				if ((element.Equals(connection.Destination)) &&
					(connection.DestinationPort != null) &&
                    AFSupport.StringCompare(portName, connection.DestinationPort.Name, true))
				{
					AFElement fromElement = connection.Source as AFElement;
					if (fromElement != null && !element.Equals(fromElement) && !elements.Contains(fromElement.ID))
					{
						elements.Add(fromElement);
					}
				}
			}

			return elements;
		}

		/// <summary>
		/// Gets all of the elements connected to the specified element and port type through
		/// connections in the model.
		/// </summary>
		/// <param name="element">The element to get the elements connected to.</param>
		/// <param name="portType">The type of port on the element that is used for the connection.</param>
		/// <returns>A collection of AFElement objects connected to the specified element.</returns>
		public AFNamedCollectionList<AFElement> GetConnectedElements(AFElement element, AFPortType portType)
		{
			CheckNullOrDeleted("element", element);
            VerifyDatabaseParameter("element", Database, element, false);

			Load();

			AFNamedCollectionList<AFElement> elements = new AFNamedCollectionList<AFElement>(AFIdentity.Element, this);

			foreach (AFConnection connection in Connections)
			{
				// The port type must match on the element's own side of the connection. A
				// connection from an output to an input is therefore found from the source side
				// with Output and from the destination side with Input.
				if (connection.SourcePort != null &&
					(portType == connection.SourcePort.Type) &&
					(element.EqualsParentInModel(connection.Source)))
				{
					AFElement toElement = connection.Destination as AFElement;
					if (toElement != null && !element.Equals(toElement) && !elements.Contains(toElement.ID))
					{
						elements.Add(toElement);
					}
				}

				if (connection.DestinationPort != null &&
					(portType == connection.DestinationPort.Type) &&
					(element.EqualsParentInModel(connection.Destination)))
				{
					AFElement fromElement = connection.Source as AFElement;
					if (fromElement != null && !element.Equals(fromElement) && !elements.Contains(fromElement.ID))
					{
						elements.Add(fromElement); 
					}
				}
			}

			return elements;
		}

		// used by the various computation classes
		internal long LastModelModification
		{
			get
			{
				return _lastModelModification;
			}
		}

		internal void ModelModified()
		{
			++_lastModelModification;
		}

        /// <summary>
        /// Gets the element underneath the model.
        /// If the given element is the model, it is returned.
        /// </summary>
        /// <param name="element">An instance of an AFElement.</param>
        /// <returns>The element that the model is using.</returns>
		internal AFElement ParentUnderModel(AFElement element)
		{
			// Walks up until the parent is this model or there is no parent. For a grandchild C of
			// child B of this model, B is returned. An element with no ancestor that is this model
			// comes back as its top-most ancestor.
			while ((element.Parent != null) && ((element.Parent as AFModel)?.Equals(this) != true))
			{
				element = element.Parent;
			}

			return element;
		}

		internal override void ExportChildren(AFExportInfo exportInfo)
		{
			base.ExportChildren(exportInfo);

			bool exportLayers = false;
			bool exportConnections = false;

			if (exportInfo.UseXML)
			{
				// AF2.0 and above we export layers as part of the model now
				// AF3 and above we export connections as part of the model
				if(!exportInfo.NoReferences)
				{
					exportConnections = true;
					exportLayers = true;
				}
			}
			else
			{
				exportConnections = exportInfo.IsExportingType(typeof(AFConnection));
			}

			if (exportLayers)
			{
				// Sorted copies give a stable output order and keep the loop independent of any
				// change to the live collections.
				foreach (AFLayer afobject in Layers.CopyToSortedArray())
				{
					afobject.Export(exportInfo);
				}
			}

			if (exportConnections)
			{
				foreach (AFConnection connection in Connections.CopyToSortedArray())
				{
					connection.Export(exportInfo);
				}
			}
		}

		internal override AFObject ImportNodeAdd(AFImportInfo importInfo, AFIdentity identity, string childName, Guid childID, IDictionary nodeValues)
		{
			// An imported child with no ID is given a new one.
			if (childID == Guid.Empty)
			{
				childID = NewGuid(this, identity);
			}

			if (identity == AFIdentity.Layer)
			{
				// create the layer
				AFLayer layer = Layers.AddInternal(childID, childName); // does not support setting name to blank
				if (layer != null)
				{
					layer.ImportNodeUpdate(importInfo, layer.Name, nodeValues);
				}

				return layer;
			}
			if (identity == AFIdentity.Connection)
			{
				StringDictionary columns = null;

				if (importInfo.UseCSV)
				{
					columns = AFConnection.CsvColumnDictionary;
				}

				// In CSV the keys are looked up through the connection column map. Otherwise the
				// plain property names are used.
				string sourceName = nodeValues[AFCsvColumn.GetColumnName(columns, "Source")] as string;
				string sourcePortName = nodeValues[AFCsvColumn.GetColumnName(columns, "SourcePort")] as string;
				string destName = nodeValues[AFCsvColumn.GetColumnName(columns, "Destination")] as string;
				string destPortName = nodeValues[AFCsvColumn.GetColumnName(columns, "DestinationPort")] as string;

				// All four names are required. A missing one is reported and the row is skipped,
				// and the import goes on.
				if (string.IsNullOrEmpty(sourceName) ||
					string.IsNullOrEmpty(destName) ||
					string.IsNullOrEmpty(sourcePortName) ||
					string.IsNullOrEmpty(destPortName))
				{
					Exception ex = new ArgumentException(AFSupport.FormatString(Resources.ERR_IMPORT_CONNECTION_MUST_BE_SPECIFIED, FriendlyName(true, false)));
					importInfo.RaiseProgressEvent(this, ex, true);
					return null;
				}

				if (importInfo.IsAF1Schema)
				{
					// Paths in the older schema carry an extra element segment, which is removed
					// here so the names resolve against Elements.
					sourceName = sourceName.Replace("\\AFElement\\", "\\");
					destName = destName.Replace("\\AFElement\\", "\\");
				}

				// An endpoint that has not been imported yet is deferred with everything needed to
				// retry it later. Index 2 holds the type name and indexes 3 to 6 hold the names
				// that ImportDeferred reads back.
				AFElement sourceElement = Elements[sourceName];
				if (sourceElement == null)
				{
					string str = AFSupport.FormatString(Resources.ERR_IMPORT_CONNECTION_SOURCE_NOT_FOUND, sourceName, FriendlyName(true, false));
					AFDeferredChange change = new AFDeferredChange(new object[] {this, str, typeof(AFConnection).Name, sourceName, sourcePortName, destName, destPortName }, importInfo.ReaderCurrentLineNumber, importInfo.ReaderCurrentPosition);
					importInfo.AddDeferredChange(change);
					return null;
				}

				AFPort fromPort = sourceElement.Ports[sourcePortName];
				if (fromPort == null)
				{
					var toThrow = new ArgumentException(AFSupport.FormatString(Resources.ERR_IMPORT_CONNECTION_SOURCE_PORT_NOT_FOUND, sourcePortName, sourceElement.FriendlyName(true, false)));
					// open is set to true so that the import of the file will continue. This is because we cannot defer the creation of the Port itself.
					// The port will have to be manually added after the connection is created.
					importInfo.RaiseProgressEvent(this, toThrow, true);
					return null;
				}

				AFElement destElement = Elements[destName];
				if (destElement == null)
				{
					string str = AFSupport.FormatString(Resources.ERR_IMPORT_CONNECTION_DESTINATION_NOT_FOUND, destName, FriendlyName(true, false));
					AFDeferredChange change = new AFDeferredChange(new object[] { this, str, typeof(AFConnection).Name, sourceName, sourcePortName, destName, destPortName }, importInfo.ReaderCurrentLineNumber, importInfo.ReaderCurrentPosition);
					importInfo.AddDeferredChange(change);
					return null;
				}

				AFPort toPort = destElement.Ports[destPortName];
				if (toPort == null)
				{
					var toThrow = new ArgumentException(AFSupport.FormatString(Resources.ERR_IMPORT_CONNECTION_DESTINATION_PORT_NOT_FOUND, destPortName, destElement.FriendlyName(true, false)));
					// open is set to false so that the import of the file will not continue. This is because we cannot defer the creation of the Port itself.
					// The port will have to be manually added after the connection is created so the closing of the writer should be delayed until then.
					// We want to throw here since the import there is an invalid import scenario that if we continue importing we may get some really weird results.
					importInfo.RaiseProgressEvent(this, toThrow, false);
				}

				// A model that already exists may already hold this exact port pair. The existing
				// connection is returned instead of adding a duplicate. A new model cannot have
				// one, so the scan is skipped.
				if (!IsNew)
				{
					foreach (AFConnection curConn in Connections)
					{
						if (!curConn.IsDeleted &&
							curConn.SourcePort == fromPort &&
							curConn.DestinationPort == toPort)
						{
							if (importInfo.UseCSV && importInfo.HasEventHandler)
							{
								AFProgressEventArgs args = new AFProgressEventArgs(AFProgressStatus.InProgress, curConn.Identity, curConn.ID, AFSupport.FormatString(Resources.MSG_SKIPPING_PROCESSING_DUPLICATES_NOT_ALLOWED, curConn.IdentityString, curConn.ToString(), curConn.IdentityString));
								importInfo.RaiseProgressEvent(this, args);
							}
							return curConn;
						}
					}
				}

				AFConnection newConn = Connections.AddInternal(childID, fromPort, toPort);

				if (importInfo.UseCSV && importInfo.HasEventHandler && newConn != null)
				{
					AFProgressEventArgs args = new AFProgressEventArgs(AFProgressStatus.InProgress, newConn.Identity, newConn.ID, AFSupport.FormatString(Resources.MSG_PROCESSING_LONG, newConn.IdentityString, newConn.ToString()));
					importInfo.RaiseProgressEvent(this, args);
				}
				return newConn;
			}
			// Any other child is handled by the base class. Boundaries from the older schema then
			// get a matching port on the model.
			AFObject obj = base.ImportNodeAdd(importInfo, identity, childName, childID, nodeValues);

			// create the port
			AFElement element = obj as AFElement;
			if (importInfo.IsAF1Schema && element != null && element.Type == AFElementType.Boundary)
			{
				CreateBoundaryPort(element);
			}

			return obj;
		}

		internal override AFObject ImportAddReference(AFImportInfo importInfo, AFIdentity identity, string refName, Guid refID, AFReferenceType refType)
		{
			try
			{
				if (identity == AFIdentity.Element || identity == AFIdentity.Model)
				{
					// Files in the older schema store no reference type, so element and model
					// references default to weak.
					if (importInfo.IsAF1Schema && refType == null) // no reference type saved to file
					{
						refType = Database.WeakReferenceType;
					}
				}
			}
			catch (Exception ex)
			{
				// A catchable error goes to the progress handler. It returns null only when the
				// handler chooses to continue. Otherwise the base class still adds the reference.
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

			AFObject obj = base.ImportAddReference(importInfo, identity, refName, refID, refType);

			// create the port
			AFElement element = obj as AFElement;
			if (importInfo.IsAF1Schema && element != null && element.Type == AFElementType.Boundary)
			{
				CreateBoundaryPort(element);
			}

			return obj;
		}


		internal void ImportUpdateLayers(AFImportInfo importInfo, AFElement targetElement, string layerString)
		{
			if (Layers != null && importInfo != null && targetElement != null && layerString != null)
			{
				AFNamedCollectionList<AFLayer> newLayers = GetLayers(targetElement);
				if (newLayers != null)
				{
					char[] delimiters = {';'};
					// Layer names are separated by semicolons. Each name is trimmed, and blank
					// entries are ignored.
					string[] strLayerNames = layerString.Split(delimiters);

					List<string> layersNotFound = new List<string>();
					AFNamedCollectionList<AFLayer> foundLayers = new AFNamedCollectionList<AFLayer>(AFIdentity.Layer);
					if (layersNotFound != null && foundLayers != null)
					{
						// find the layers the target element is currently part of in the model
						// add them to the "foundLayers" collection if they are specified again in layerString
						// or remove them if they are not (this will happen in the next code block)
						foreach (string str in strLayerNames)
						{
							if(!string.IsNullOrEmpty(str))
							{
								string strTemp = str.Trim();
								if(!string.IsNullOrEmpty(strTemp))
								{
									AFLayer layer = Layers[strTemp];
									if (layer != null)
									{
										foundLayers.Add(layer);
									}
									else
									{
										layersNotFound.Add(strTemp);
									}
								}
							}
						}

						// if we didn't find all the layers then we don't want to do anything
						if (layersNotFound.Count <= 0)
						{
							// add the element to all the layers it should be part of
							foreach (AFLayer layer in foundLayers)
							{
								if (layer != null && !layer.IsDeleted)
								{
									// Layers that are both current and requested are removed from
									// newLayers, so the loop below removes the element only from
									// layers it should leave.
									if (newLayers.Contains(layer))
									{
										// remove from this collection so we don't remove this layer from the element later
										newLayers.Remove(layer);
									}
									else
									{
										layer.Elements.Add(targetElement);
									}
								}
							}

							// remove the element from all the layers that are not in the layerString
							foreach (AFLayer layer in newLayers)
							{
								if (layer != null && !layer.IsDeleted)
								{
									layer.Elements.Remove(targetElement);
								}
							}
						}
						else
						{
							// build up the list of layers that were not found
							bool first = true;
							System.Text.StringBuilder builder = new System.Text.StringBuilder();
							foreach (string name in layersNotFound)
							{
								if (name != null)
								{
									if (!first)
									{
										builder.Append(';'); // add it back in since that is what the user had
									}
									else
									{
										first = false;
									}

									builder.Append(name);
								}
							}

							string messageFormat = (layersNotFound.Count == 1) ? Resources.ERR_IMPORT_LAYER_NOT_FOUND : Resources.ERR_IMPORT_LAYERS_NOT_FOUND;
							throw new ArgumentException(AFSupport.FormatString(messageFormat, builder.ToString(), targetElement.Name));
						}
					}
				}
			}
		}

		internal override void ImportRemove(AFImportInfo importInfo, AFObject afobject)
		{
			AFIdentity identity = afobject.Identity;
			if (identity == AFIdentity.Layer)
			{
				Layers.Remove(afobject as AFLayer);
			}
			else if (identity == AFIdentity.Connection)
			{
				Connections.Remove(afobject as AFConnection);
			}
			else
			{
				base.ImportRemove(importInfo, afobject);
			}
		}

        internal override bool ImportDeferred(AFImportInfo importInfo, object[] deferredChanges)
        {
			// check types
            if ((deferredChanges[2] as string) == typeof(AFConnection).Name)
            {
                string sourceName = deferredChanges[3] as string;
				string sourcePortName = deferredChanges[4] as string;
				string destName = deferredChanges[5] as string;
				string destPortName = deferredChanges[6] as string;

                AFElement sourceElement = Elements[sourceName];
                if (sourceElement == null)
                {
                    string str = AFSupport.FormatString(Resources.ERR_IMPORT_CONNECTION_SOURCE_NOT_FOUND, sourceName, FriendlyName(true, false));

					// update the message
					deferredChanges[1] = str;

                    return false;
                }

                AFPort sourcePort = sourceElement.Ports[sourcePortName];
                if (sourcePort == null)
                {
                    throw new ArgumentException(AFSupport.FormatString(Resources.ERR_IMPORT_CONNECTION_SOURCE_PORT_NOT_FOUND, sourcePortName, sourceElement.FriendlyName(true, false)));
                }


                AFElement destElement = Elements[destName];
                if (destElement == null)
                {
                    string str = AFSupport.FormatString(Resources.ERR_IMPORT_CONNECTION_DESTINATION_NOT_FOUND, destName, FriendlyName(true, false));

					// update the message
					deferredChanges[1] = str;

                    return false;
                }

                AFPort destPort = destElement.Ports[destPortName];
                if (destPort == null)
                {
                    throw new ArgumentException(AFSupport.FormatString(Resources.ERR_IMPORT_CONNECTION_DESTINATION_PORT_NOT_FOUND, destPortName, destElement.FriendlyName(true, false)));
                }

				// Same duplicate check as the first import pass, so a deferred retry does not add
				// a second connection between the same ports.
				if (!IsNew)
				{
					foreach (AFConnection curConn in Connections)
					{
						if (!curConn.IsDeleted &&
							curConn.SourcePort == sourcePort &&
							curConn.DestinationPort == destPort)
						{
							return true;
						}
					}
				}

                Connections.Add(sourcePort, destPort);
                return true;
            }

            return base.ImportDeferred(importInfo, deferredChanges);
        }

		private void CreateBoundaryPort(AFElement boundaryElement)
		{
			// Acts only when the model has no port named after the boundary yet and the boundary
			// has at least one port to mirror, so a repeated import does not add a second port.
			if (boundaryElement.Type == AFElementType.Boundary && Ports[boundaryElement.Name] == null && boundaryElement.Ports.Count > 0)
			{
				// The database changes are applied before the template is changed, so that pending
				// work is sent first and the template change is applied on its own.
				if (this.Template != null && !this.Template.AllowElementToExtend)
				{
					// Every model is associated with an Element Template. If Extended is False and ElementReferences
					// need to be imported to generate a dependency on a boundary in a connection we need to make
					// AllowElementToExtend true in order for the Port to be allowed to be added to the corresponding
					// Model so that the Connection can be created.
					Database.ApplyChanges(AFCheckedOutMode.ObjectsCheckedOutThisThread);
					this.Template.AllowElementToExtend = true;
					this.Template.ApplyChanges();
				}

				// Only the boundary's first port is mirrored. Its direction is flipped below
				// because a boundary input is seen from inside the model, while the model port
				// faces outward.
				AFPort boundaryPort = boundaryElement.Ports[0];

				// flip port direction
				AFPortType portType;
				if (boundaryPort.Type == AFPortType.Input)
				{
					portType = AFPortType.Output;
				}
				else if (boundaryPort.Type == AFPortType.Output)
				{
					portType = AFPortType.Input;
				}
				else
				{
					portType = AFPortType.Undirected;
				}

				// create the new port
				AFPort port = Ports.Add(boundaryElement.Name, boundaryElement.Description, portType, true);

				// update port properties
				port.AllowedElementTypes = boundaryPort.AllowedElementTypes;
				port.AllowedElementTemplate = boundaryPort.AllowedElementTemplate;
				port.MaxConnections = boundaryPort.MaxConnections;
			}
		}

        // AF2.0 backwards compatibility
        #region AF2.0 compatible

        /// <summary>
        /// Obsoleted - Replaced with AFAnalysis.FindAnalyses.
        /// </summary>
        [System.ComponentModel.Browsable(false)]
        [Obsolete(@"Replace with AFAnalysis.FindAnalyses.")]
        public AFModelAnalyses ModelAnalyses
        {
            get
            {
                return new AFModelAnalyses(this);
            }
        }

        #endregion

        #region CSV Stuff
        // These only need to be internal because the csv classes and the model class are in the same assembly
        internal static AFCsvColumns GetCsvColumns(IList<Type> childObjTypes)
        {
            AFCsvColumns model = GetCsvColumns(AFIdentity.Model);
            if (model != null)
            {
                // version is optional for Model and Connection
                AFCsvColumns draft = AFVersion.GetOptionalCsvColumns();
                if (draft != null)
                {
                    model.AddRange(draft);
                }

                // This is Date stuff
                draft = GetTransactibleDateCsvColumns(model);
                if (draft != null)
                {
                    model.AddRange(draft);
                }

                draft = AFSecurity.GetOptionalCsvColumns();
                if (draft != null)
                {
                    model.AddRange(draft);
                }

                // reset object type to model since GetCsvColumns resets it
                model.SetType(typeof(AFModel));

                // Add children
                GetChildCsvColumns(ref model, AFIdentity.Model, childObjTypes);

                // Add more types so they can get called when needed
                List<Type> extraTypes = new List<Type>();
                if (extraTypes != null)
                {
                    // These types take part in CSV handling of a model even though they are not
                    // direct child columns.
                    extraTypes.Add(typeof(OSIsoft.AF.Modeling.AFLayers));
                    extraTypes.Add(typeof(OSIsoft.AF.Asset.AFElements));
                    extraTypes.Add(typeof(OSIsoft.AF.Asset.AFReferenceTypes));
                    model.AddExtraTypes(extraTypes);
                }
            }

            return model;
        }
        #endregion
	}
}

#pragma warning restore 0612, 0618
