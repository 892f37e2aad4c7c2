using System;
using System.Collections;
using System.Collections.Generic;

#if !DEBUG_LEAK
using System.Diagnostics.CodeAnalysis;
#endif

using OSIsoft.AF;
using OSIsoft.AF.Support;
using OSIsoft.AF.Service;
using OSIsoft.AF.Time;

namespace OSIsoft.AF.UnitsOfMeasure
{
	/// <summary>
	/// Represents a collection of <see cref="UOMGroup"/> objects.
	/// </summary>
	public sealed class UOMGroups : AFNamedCollection<UOMGroup>
	{
		#region	Data

		private readonly UOMDatabase _uomDatabase;

		#endregion

		#region Constructors

		internal UOMGroups(AFCollectionType collectionType, UOMDatabase uomDatabase)
			: base(AFIdentity.UOMGroups, collectionType, uomDatabase)
		{
			AFObject.CheckNullOrDeleted("uomDatabase", uomDatabase);

			this._uomDatabase = uomDatabase;
		}
		#endregion

		#region Public Properties

		/// <summary>
		/// UOMDatabase for this collection
		/// </summary>
		public UOMDatabase Database
		{
			get { return this._uomDatabase; }
		}
		#endregion
		#region Add Member
		/// <summary>
		/// Adds the given item to the collection.
		/// </summary>
		/// <exception cref="T:System.InvalidOperationException">Collection is read-only.</exception>
		/// <exception cref="T:System.ArgumentNullException">An argument was null.</exception>
		/// <exception cref="T:System.ArgumentOutOfRangeException">An argument was out of range.</exception>
		/// <exception cref="T:System.ArgumentException">An argument was incorrect or unexpected.</exception>
		/// <param name="name">Name of the <see cref="UOMGroup"/> to add..</param>
		/// <returns><see cref="UOMGroup"/> that was added.</returns>
		public UOMGroup Add(string name)
		{
			return AddInternal(NewGuid(), name);
		}

		#endregion

		#region CreateLoadItem
		internal UOMGroup AddInternal(Guid id, string name)
		{
			if (IsRefCollection)
				throw new InvalidOperationException(AFSupport.FormatString(Properties.Resources.ERR_ADDING_NAMEDOBJECT_TO_REFCOLLECTION, AFCollection.GetItemIdentity(Identity), name));

			name = ExpandAndValidateName(name, "name", true);
			bool eventItemsChanged = InitEventItems();
			try
			{
				AFCollectionMode checkoutMode = AutoCheckOut(true, false);

				var uomGroup = UOMGroup.Create(this, id, name, false);
				AddItem(uomGroup, checkoutMode, null);

				return uomGroup;
			}
			finally
			{
				RaiseEventItems(eventItemsChanged);
			}
		}

		internal static UOMGroup CreateLoadItem(PISystem system, AFCollection parentCollection, IdcObjectData data, IdcObjectHeader header, AFCollectionType collType)
		{
			var existingObj = system.Manager.FindObject<UOMGroup>(AFTime.MaxValue, AFIdentity.UOMGroup, header.UniqueID);
			if (existingObj != null)
			{
				existingObj.UpdateHeaderIfNewer(data, header);

				return existingObj;
			}

			// if it's a RefCollection or UserDefined, we need to find it in the collection, don't create a new one
			if (collType.IsFlagSet(AFCollectionType.RefCollection) || collType.IsFlagSet(AFCollectionType.UserDefined))
				return system.UOMDatabase.UOMGroups[header.UniqueID];

			existingObj = UOMGroup.Create(parentCollection, data, header);

			return existingObj;
		}

		internal override UOMGroup CreateLoadItem(IdcObjectData data, IdcObjectHeader header)
		{
			return CreateLoadItem(this.PISystem, this, data, header, this.CollectionType);
		}
		#endregion

		#region Find Members
		internal override IList<UOMGroup> FindItemsInCollection(IList<UOMGroup> items, ref AFPathToken pathToken, AFPathFilter filter, bool returnFoundItems, AFObject relativeFrom)
		{
			if (items == null)
				return null;

			if (filter.Type == AFPathFilterType.Description)
			{
				return filter.AddFoundItems(items, ref pathToken, returnFoundItems, (i) => AFSupport.StringCompare(i.Description, filter.Expression, true));
			}
			else
			{
				return base.FindItemsInCollection(items, ref pathToken, filter, returnFoundItems, relativeFrom);
			}
		}
		#endregion
	}
}
