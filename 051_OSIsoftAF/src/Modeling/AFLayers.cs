using System;
using OSIsoft.AF.Analysis;
using OSIsoft.AF.Asset;
using OSIsoft.AF.Service;
using System.Diagnostics;
using System.Collections.Generic;
using AF = OSIsoft.AF;
using OSIsoft.AF.Search;
using OSIsoft.AF.Data;
using OSIsoft.AF.Support;
using OSIsoft.AF.Properties;

namespace OSIsoft.AF.Modeling
{
	/// <summary>
	/// Represents a collection of <see cref="AFLayer"/> objects.
	/// </summary>
	public sealed class AFLayers : AFNamedCollection<AFLayer>
	{
		internal AFLayers(AFCollectionType collectionType, AFModel model)
			: base(AFIdentity.Layers, collectionType, model)
		{
		}

		internal AFLayers(AFCollectionType collectionType, AFCase caseObj)
			: base(AFIdentity.Layers, collectionType, caseObj)
		{
		}

		/// <summary>
		/// Gets the database that this object is associated with.
		/// </summary>
		/// <exception cref="AF.AFNotSupportedException">The object is not of type <see cref="AFCollectionType.UserDefined"/>.</exception>
		/// <exception cref="AF.AFInvalidOperationException">The database for this object has not been specified.</exception>
		public AFDatabase Database
		{
			[DebuggerStepThrough]
			get
			{
				// Throws a NullReferenceException when Model is null, that is, when the parent is
				// neither a case with a model nor a model.
				return Model.Database;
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
		/// Create a new layer in the model
		/// </summary>
		/// <param name="name">Name of the new layer</param>
		/// <returns>New AFLayer</returns>
		/// <remarks>
		/// The new layer is checked out by default and has a globally unique identifier (GUID) to 
		/// identify it for the life of the layer. 
		/// </remarks>
		/// <exception cref="AF.AFArgumentNullException">Specified name is null or zero length string.</exception>
		/// <exception cref="AF.AFArgumentException">Specified name is not a valid layer name.</exception>
		/// <exception cref="AF.AFCheckedOutException">The model is checked out to another user.</exception>
		/// <exception cref="AF.AFInvalidOperationException">The collection does not represent a model's layers. This operation is only valid on the model's layers collection.</exception>
		/// <exception cref="AF.AFInvalidOperationException">An item with that name already exists in the collection.</exception>
		public AFLayer Add(string name)
		{
			return AddInternal(NewGuid(), name);
		}

		internal AFLayer AddInternal(Guid id, string name)
		{
			// Layers can be created only on a model's collection; a case's layers are not added
			// here.
			if (!(ParentObject is AFModel))
				throw new InvalidOperationException(AFSupport.FormatString(Resources.ERR_ADD_ONLY_ALLOWED_ON_MODEL, name, ParentObject.FriendlyName(true, false)));

			// The name is expanded and validated before events start or checkout happens, so a bad
			// name changes nothing.
			name = ExpandAndValidateName(name, "name");

			bool raiseEventItems = InitEventItems();
			try
			{
				AFCollectionMode mode = AutoCheckOut(true, false);

				AFLayer layer = new AFLayer(this, id, name, false);
				AddItem(layer, mode);
				return layer;
			}
			finally
			{
				RaiseEventItems(raiseEventItems);
			}
		}

		#region AFCollection overrides

		internal static AFLayer CreateLoadItem(AFCollection parentCollection, IdcObjectData data, IdcObjectHeader header, AFCollectionType collType)
		{
			// Step 1. find item in collection (ref collection only)
			if (AFSDKExtension.IsFlagSet(collType, AFCollectionType.RefCollection))
			{
				AFLayers parent = parentCollection as AFLayers;
				if (parent == null || parent.Model == null)
					return null;

				return parent.Model.Layers[header.UniqueID];
			}

			// Step 2. Create a new layer
			var newLayer = new AFLayer(parentCollection, header.UniqueID, header.Name, true);
			newLayer.UpdateData(data, header, false, true);
			return newLayer;
		}

		internal override IList<AFLayer> FindItemsInCollection(IList<AFLayer> items,
			ref AFPathToken pathToken, AFPathFilter filter,
			bool returnFoundItems, AFObject relativeFrom)
		{
			if (items == null)
				return null;

			if (filter.Type == AFPathFilterType.Description)
			{
				Func<AFLayer, bool> isLayerMatch = delegate (AFLayer i)
				{
					// The description filter matches by StringCompare with its third argument set
					// to true, instead of using the base name matching.
					return AFSupport.StringCompare(i.Description, filter.Expression, true);
				};

				return filter.AddFoundItems(items, ref pathToken, returnFoundItems, isLayerMatch);
			}

			return base.FindItemsInCollection(items, ref pathToken, filter, returnFoundItems, relativeFrom);
		}


		internal override AFLayer CreateLoadItem(IdcObjectData data, IdcObjectHeader header)
		{
			return CreateLoadItem(this, data, header, CollectionType);
		}

		/// <summary>
		/// Inserts the specified layer to the collection at the specified index.
		/// On success the specified layer is added to the Model.Layers collection.
		/// </summary>
		/// <param name="list">The AFCollection Page to add Element to</param>
		/// <param name="index">The index to add the Element at</param>
		/// <param name="item">The layer to insert in the list</param>
		/// <param name="mode">Operational mode of collection</param>
		/// <exception cref="AF.AFArgumentNullException">Specified layer is null.</exception>
		/// <exception cref="AF.AFInvalidOperationException">Operation being attempted on the collection is not valid, e.g. an item with the same name has already been added to the collection.</exception>
		/// <exception cref="AF.AFArgumentException">The specified layer is from a different design and cannot be added to this collection.</exception>
		/// <exception cref="AF.AFArgumentOutOfRangeException">The provided index points to an element outside of the array bounds.</exception>
		/// <exception cref="AF.AFNotSupportedException">The collection does not represent a model's layers.  This operation is only valid on the model's layers collection.</exception>
		internal override void InsertItem(IAFCollectionPage<AFLayer> list, int index, AFLayer item, int mode, AFReferenceType refType = null)
		{
			if (item == null || item.IsDeleted)
				return;

			// Only layers of this collection's own model can be inserted outside load mode;
			// user-defined collections skip this check.
			if (!IsInLoadMode(mode) && item != null && !IsUserDefined && item.Model != Model)
				throw new ArgumentException(AFSupport.FormatString(Resources.ERR_ADDING_LAYER_FROM_DIFF_MODEL, item.FriendlyName(true, false), 
					(Model != null ? Model.FriendlyName (true, false) : Resources.MSG_NULL)), "item");

			base.InsertItem(list, index, item, mode, refType);
		}

		#endregion AFCollection overrides
	}

}
