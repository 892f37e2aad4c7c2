using System;
using System.ComponentModel;
using OSIsoft.AF.Analysis;
using OSIsoft.AF.Asset;

namespace OSIsoft.AF.Modeling
{
	/// <summary>
	/// Represents a collection of <see cref="AFModel"/> (a.k.a Element Libraries) objects.
	/// </summary>
	[Browsable(false)]
	[Obsolete("Replace with AFModel.FindModels.")]
	public sealed class AFModels : AFNamedCollectionList<AFModel>
	{
		internal AFModels(AFDatabase database)
			: base(AFIdentity.NamedCollectionList, AFIdentity.Model, AFCollectionType.UserDefined | AFCollectionType.NoAutoCheckOut | AFCollectionType.AutoAddObjectManager, database)
		{
			// Find all models in the database, in load mode
			AFNamedCollectionList<AFModel> models = AFModel.FindModels(database, null, "", AFSearchField.Name, false, AFSortField.Name, AFSortOrder.Ascending, NotPagedPageSize);

			if (models != null)
			{
				// Load mode makes InsertItem skip adding models to Database.Elements and applying
				// changes.
				AFCollectionMode mode = AFCollectionMode.InLoad;
				Load(ref mode);
				foreach (AFModel model in models)
				{
					if (model != null && !model.IsDeleted)
						InsertItem(null, -1, model, (int)mode);
				}
			}
		}

		/// <summary>
		/// Gets the database with which this collection is associated.
		/// </summary>
		/// <exception cref="AF.AFInvalidOperationException">Collection is not associated with a <see cref="AFDatabase"/>.</exception>
		public AFDatabase Database
		{
			get { return MyDatabase; }
		}

		/// <summary>
		/// Adds a new model to the end of the collection.
		/// </summary>
		/// <remarks>
		/// The new model is checked out by default and has a globally unique identifier (GUID) to identify it
		/// for the life of the model.
		/// </remarks>
		/// <param name="name">The name of the new model.</param>
		/// <param name="template">The template to use to create the new model.</param>
		/// <returns>A new <see cref="AFModel"/> based on the <paramref name="template"/>.</returns>
		/// <exception cref="AF.AFArgumentNullException"><paramref name="name"/> is null or &quot;&quot;. -or- <paramref name="template"/> is null.</exception>
		/// <exception cref="AF.AFArgumentException">Specified <paramref name="name"/> is not a valid model name. -or- <paramref name="template"/> is not a model.</exception>
		/// <exception cref="AF.AFCheckedOutException">The model is checked out to another user.</exception>
		/// <exception cref="AF.AFInvalidOperationException">An item with that name already exists in the collection.</exception>
		[Browsable(false)]
		[Obsolete("Replace with AFDatabase.Elements.Add.")]
		public AFModel Add(string name, AFElementTemplate template)
		{
			// AutoCheckOut's result is unused; the insert uses fixed RaiseEvents and Loaded mode,
			// which is not load mode.
			AFModel model = new AFModel(name, template);
			AutoCheckOut(true, false);

			AFCollectionMode mode = AFCollectionMode.RaiseEvents | AFCollectionMode.Loaded;
			InsertItem(null, -1, model, (int)mode);

			return model;
		}

		#region AFCollection overrides


		/// <summary>
		/// Inserts the specified element to the collection at the specified index.
		/// If the collection is not in load mode - need to do some extra work to hook up the template to the instance, and register the instance with the database object
		/// </summary>
		/// <param name="list">The AFCollectionPage to add element to</param>
		/// <param name="index">The index to add the element at</param>
		/// <param name="item">The element to insert in the list</param>
		/// <param name="mode">Operational mode of collection</param>
		/// <exception cref="AF.AFArgumentNullException">Specified element is null.</exception>
		/// <exception cref="AF.AFInvalidOperationException">The collection is not in edit or load mode.</exception>
		/// <exception cref="AF.AFCheckedOutException">The specified element is checked out to another user.</exception>
		/// <exception cref="AF.AFArgumentException">The specified element is from a different library and cannot be added to this collection.</exception>
		/// <exception cref="AF.AFArgumentOutOfRangeException">The provided index points to an element outside of the array bounds.</exception>
		internal override void InsertItem(IAFCollectionPage<AFModel> list, int index, AFModel item, int mode, AFReferenceType refType = null)
		{
			if (item == null || item.IsDeleted)
				return;

			if (!IsInLoadMode(mode) && item != null)
			{
				// Outside load mode the model is added to the database's elements, and a new one
				// is saved at once.
				Database.Elements.Add(item);

				if (item.IsNew)
					item.ApplyChanges();
			}

			base.InsertItem(list, index, item, mode, refType);
		}

		/// <summary>
		/// Removes the specified Model (a.k.a Element Library) from the collection.
		/// </summary>
		/// <param name="page">The AFCollection Page to remove Element From</param>
		/// <param name="item">The model to remove</param>
		/// <param name="mode">Operational mode of collection</param>
		/// <returns>True if the specfied Model was successfully removed from the collection, otherwise false.</returns>
		protected override bool RemoveItem(int page, AFModel item, int mode)
		{
			bool raiseEventItems = !IsInLoadMode(mode) && InitEventItems();
			try
			{
				// only remove from the list if the element was removed from AFDatabase
				if (!IsInLoadMode(mode) && !Database.Elements.Remove(item))
					return false;

				return base.RemoveItem(page, item, mode);
			}
			finally
			{
				RaiseEventItems(raiseEventItems);
			}
		}

		/// <summary>
		/// Removes all items from the collection.
		/// </summary>
		protected override void ClearItems(int page, bool inUnload, bool keepNewItems)
		{
			bool raiseEventItems = !inUnload && InitEventItems();
			try
			{
				if (!inUnload)
				{
					foreach (AFModel model in this)
					{
						// Models the user cannot delete stay in the database, yet the base clear
						// still drops them from this list.
						if (model.Security.CanDelete)
							Database.Elements.Remove(model);
					}
				}

				base.ClearItems(page, inUnload, keepNewItems);
			}
			finally
			{
				RaiseEventItems(raiseEventItems);
			}
		}
		#endregion AFCollection overrides
	}
}
