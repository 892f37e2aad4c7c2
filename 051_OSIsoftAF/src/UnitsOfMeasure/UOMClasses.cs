using System;
using System.Collections.Generic;

namespace OSIsoft.AF.UnitsOfMeasure
{
	/// <summary>
	/// Represents a collection of AFUnitOfMeasureClasses objects, which can be used to support attributes with DefaultUOM constraints.
	/// </summary>
	public sealed class UOMClasses : AFNamedCollection<UOMClass>
	{
		private UOMDatabase _uomDatabase;

		internal UOMClasses(AFCollectionType collectionType, UOMDatabase uomDatabase)
			: base(AFIdentity.UOMClasses, collectionType, uomDatabase)
		{
			AFObject.CheckNullOrDeleted("uomDatabase", uomDatabase);
			_uomDatabase = uomDatabase;
		}

		/// <summary>
		/// Gets the AFUnitOfMeasureDatabase.
		/// </summary>
		public UOMDatabase Database
		{
			[System.Diagnostics.DebuggerStepThrough]
			get { return _uomDatabase; }
		}

		/// <summary>
		/// Adds a UOMClass to the collection.
		/// </summary>
		/// <param name="name">The UOMClass name.</param>
		/// <param name="canonicalUnit">The canonical unit.</param>
		/// <param name="canonicalAbbreviation">This canonical unit abbreviation.</param>
		/// <returns>Returns the unit of measure class object.</returns>
		public UOMClass Add(string name, string canonicalUnit, string canonicalAbbreviation)
		{
			return AddInternal(NewGuid(), name, canonicalUnit, canonicalAbbreviation, Guid.Empty);
		}

		internal UOMClass AddInternal(Guid classID, string name, string canonicalUnit, string canonicalAbbreviation, Guid canonicalID)
		{
			// Validate names and abbreviations.
			name = ExpandAndValidateName(name, "name", false);
			// The canonical unit is checked against the database's units, not this collection,
			// since the unit lives in the database's unit list.
			canonicalUnit = Database.UOMs.ExpandAndValidateName(canonicalUnit, "canonicalUnit", false);
			canonicalAbbreviation = Database.UOMs.ExpandUniqueName(canonicalAbbreviation, "canonicalAbbreviation", canonicalUnit);
			if (!Database.UOMs.CheckNameAndAbbreviation(AFSupport.FormatString("'{0}'", canonicalUnit), canonicalUnit, canonicalAbbreviation, out string msg))
			{
				throw new ArgumentException(msg);
			}
			ValidateName(name, "name");
			
			// Begin the add.
			bool select = InitEventItems();
			// From here the add changes the collection, so the finally must always raise the
			// events begun by InitEventItems, even when AddItem or AddCanonical throws.
			try
			{
				AFCollectionMode mode = AutoCheckOut(true, false);
				
				//Create the new UOM class.
				UOMClass item = UOMClass.Create(this, classID, name, false);
				AddItem(item, mode, null);
				
				// An empty canonical ID means the caller chose none, so a new one is made; callers
				// passing a known ID keep it.
				if (canonicalID == Guid.Empty)
					canonicalID = OSIsoft.AF.Support.AFGuid.NewGuid(AFIdentity.UOM, PISystem);
				
				// Add the canonical unit.
				Database.UOMs.AddCanonical(item, canonicalUnit, canonicalAbbreviation, canonicalID);
				
				return item;
			}
			finally
			{
				RaiseEventItems(select);
			}
		}

		#region Class Load
		//*** Create object to load the list.
		internal static UOMClass CreateLoadItem(PISystem system, AFCollection parentCollection, OSIsoft.AF.Service.IdcObjectData data, OSIsoft.AF.Service.IdcObjectHeader header, AFCollectionType collType)
		{
			// An object already known to the manager is reused and only refreshed if the server
			// header is newer, so one class stays one instance.
			UOMClass item = system.Manager.FindObject<UOMClass>(Time.AFTime.MaxValue, AFIdentity.UOMClass, header.UniqueID, true);
			if (item != null)
			{
				item.UpdateHeaderIfNewer(data, header);
				return item;
			}
			else if (collType.IsFlagSet(AFCollectionType.RefCollection) || collType.IsFlagSet(AFCollectionType.UserDefined))
			{
				// Reference and user-defined collections do not own their items, so they take the
				// instance from the database's own class list.
				return system.UOMDatabase.UOMClasses[header.UniqueID];
			}
			else
			{
				//*** or create a new item ***
				item = UOMClass.Create(parentCollection, data, header);
				return item;
			}
		}

		//*** Create object to load the list.
		internal override UOMClass CreateLoadItem(OSIsoft.AF.Service.IdcObjectData data, OSIsoft.AF.Service.IdcObjectHeader header)
		{
			return CreateLoadItem(PISystem, this, data, header, CollectionType);
		}
		#endregion

		/// <summary>Searches items in the collection using pathToken information.</summary>
		/// <exclude/>
		internal override IList<UOMClass> FindItemsInCollection(IList<UOMClass> items, ref AFPathToken pathToken, AFPathFilter filter, bool returnFoundItems, AFObject relativeFrom)
		{
			if (items == null)
				return null;

			if (filter.Type == AFPathFilterType.Description)
			{
				// Description search ignores case; other filter types use the base search.
				return filter.AddFoundItems(items, ref pathToken, returnFoundItems, i => AFSupport.StringCompare(i.Description, filter.Expression, true));
			}
			else
				return base.FindItemsInCollection(items, ref pathToken, filter, returnFoundItems, relativeFrom);
		}

		//*** remove object from collection
		/// <summary>
		/// Removes the unit of measure class from the collection.
		/// </summary>
		/// <remarks>
		/// Note: removing a unit of measure class also removes all classes that use it as a base class, and its units of measure.
		/// </remarks>
		/// <param name="page">Page in which to remove item</param>
		/// <param name="item">Item to remove</param>
		/// <param name="mode">Mode of removal</param>
		protected override bool RemoveItem(int page, UOMClass item, int mode)
		{
			if (item == null)
				return false;

			// Starts false so the finally raises nothing when loading skipped InitEventItems.
			bool select = false;
			try
			{
				if (!IsInLoadMode(mode))
				{
					select = InitEventItems();
					CheckDeletePermission(item);
					AutoCheckOut(true, false);
				}

				// Cascade the delete (base to all)
				if (!IsInLoadMode(mode) && !IsUserDefined)
				{
					// Collect dependents first and remove them after the loop, because removing
					// from this collection while enumerating it would break the enumeration.
					List<UOMClass> toRemove = new List<UOMClass>();
					foreach (UOMClass uomClass in  this)
					{
						if (!item.Equals(uomClass))
						{
							foreach (UOMBaseClass baseClass in uomClass.BaseClasses)
							{
								if (item.Equals(baseClass.Class))
								{
									toRemove.Add(uomClass);
									break;
								}
							}
						}
					}
					// Each Remove runs RemoveItem again, so the cascade reaches classes built on
					// the dependents as well.
					foreach (UOMClass uomClass in toRemove)
						Remove(uomClass);
					// Remove base classes.
					item.BaseClasses.Clear();
					// Remove this class's UOMs
					item.UOMs.RemoveAll(IsInLoadMode(mode));
				}

				return base.RemoveItem(page, item, mode);
			}
			finally
			{
				RaiseEventItems(select);
			}
		}

		/// <summary>
		/// Removes all UOMClasses within UOMDatabase.
		/// </summary>
		protected override void ClearItems(int page, bool inUnload, bool keepNewItems)
		{
			// An unload of a collection that was never loaded has nothing to drop.
			if (inUnload && !(IsLoaded))
				return;

			bool select = false;
			try
			{
				if (!inUnload)
				{
					select = InitEventItems();
					// Check out the collection.
					AutoCheckOut(true, false);
				}

				// Cascade the delete.
				if (!inUnload && !IsUserDefined)
				{
					// Clearing every class drops every unit in the database, not only units of the
					// classes in this list.
					Database.UOMs.RemoveAll(inUnload);
				}
	
				base.ClearItems(page, inUnload, keepNewItems);
			}
			finally
			{
				RaiseEventItems(select);
			}
		}
	}
}
