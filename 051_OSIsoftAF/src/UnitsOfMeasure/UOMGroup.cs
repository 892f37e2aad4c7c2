using System;
using System.Globalization;

using OSIsoft.AF;
using OSIsoft.AF.Data;
using OSIsoft.AF.Support;
using OSIsoft.AF.Service;
using OSIsoft.AF.UnitsOfMeasure;
using OSIsoft.AF.Asset;
using OSIsoft.AF.Time;

using System.Xml;
using System.Collections;
using System.Collections.Generic;

namespace OSIsoft.AF.UnitsOfMeasure
{
	/// <summary>
	/// Represents a collection of mappings between <see cref="UOM"/> objects.
	/// </summary>
	/// <remarks>Instances of this class can be accessed in code by way of
	/// <see cref="UOM.GetGroupMapping"/>,
	/// <see cref="UOM.GetGroupListMapping"/>, and
	/// <see cref="UOMGroup.Convert(object,UOM)"/>.</remarks>
	[Serializable]
	public sealed class UOMGroup : AFObject, IAFNamedObject, IAFObjectDescription, IComparable<UOMGroup>
	{
		private string _description;

		private UOMDatabase _uomDatabase;
		private AFDictionary<UOM, UOM> _mappings;

		#region Xml/Csv Support
		internal const string XML_UOMGROUPMAPPING_COL = "Mapping";

		internal const string CSV_OBJECT_TYPE = "UOMGroup";
		internal const string XML_DESCRIPTION_COL = "Description";

		internal const string CSV_UOMGROUPMAPPING_COL = "UOMGroupMapping";
		#endregion

		#region ISupportID

		internal override AFIdentity StorageForIdentity
		{
			get { return AFIdentity.UOMGroup; }
		}
		#endregion

		#region ISupportName

		internal sealed override AFName StorageForName { get; set; }

		#endregion

		#region Security
		internal override bool StorageForIsDeleted { get; set; }
		internal override AFBasicSecurityRights StorageForBasicSecurityRights { get; set; }

		#endregion

		#region Factory
		internal static UOMGroup Create(AFCollection parentCollection, Guid id, string name, bool inLoad)
		{
			// The returned group may differ from the one just constructed; callers must use the
			// return value, since an already persisted instance with the same ID wins.
			var uomGroup = new UOMGroup(parentCollection, id, name, inLoad);

			// If already persisted, return that instead
			return uomGroup.PISystem?.Manager.FindObject<UOMGroup>(AFTime.MaxValue, AFIdentity.UOMGroup, uomGroup.ID) ?? uomGroup;
		}

		internal static UOMGroup Create(AFCollection parentCollection, IdcObjectData data, IdcObjectHeader header)
		{
			var uomGroup = new UOMGroup(parentCollection, header.UniqueID, header.Name, true);

			// A persisted instance is returned untouched, so its state is never overwritten by
			// this header's data.
			var persisted = uomGroup.PISystem?.Manager.FindObject<UOMGroup>(AFTime.MaxValue,
				AFIdentity.UOMGroup, uomGroup.ID);
			if (persisted != null)
			{
				return persisted;
			}

			// Runs with events suppressed and inLoad set, so loading from the server does not mark
			// the group as changed.
			uomGroup.UpdateData(data, header, raiseEvents: false, inLoad: true);

			return uomGroup;
		}
		#endregion

		#region "Constructors"

		/// <summary>
		/// UOMGroup constructor
		/// </summary>
		UOMGroup(AFCollection parentCollection, Guid id, string name, bool inLoad)
			: base(parentCollection, id)
		{
			StorageForName = AFName.Create(this, name, inLoad);

			// if we have been persisted to the database then get database from our container
			var uoMs = parentCollection as UOMGroups;
			if (uoMs != null)
			{
				_uomDatabase = uoMs.Database;
			}
			CreateSubCollections();

		}
		#endregion
		#region UOMGroupMapping Validation

		internal void ValidateMapping(UOM mappedUOM, UOM targetUOM)
		{
			// Both null also counts as the same reference, so a null-to-null mapping is rejected
			// here too.
			if (ReferenceEquals(mappedUOM, targetUOM))
			{
				throw new InvalidOperationException(Properties.Resources.ERR_CANNOT_MAP_UOM_TO_ITSELF);
			}
			// The class check applies only when both sides are non-null; a mapping with one null
			// side passes this check.
			if (mappedUOM != null && targetUOM != null && !ReferenceEquals(mappedUOM.Class, targetUOM.Class))
			{
				throw new InvalidOperationException(Properties.Resources.ERR_UOM_MAPPINGS_NOT_ALLOWED_ACROSS_CLASSES);
			}
		}

		#endregion
		#region Create Sub Collections

		private void CreateSubCollections()
		{
			if (_mappings == null)
			{
				// Created lazily so both the constructor and UpdateData can call this; an existing
				// dictionary and its contents are kept.
				_mappings = new AFDictionary<UOM, UOM>(CSV_UOMGROUPMAPPING_COL, this, ValidateMapping);
			}
		}

		#endregion
		#region IComparable<UOMGroup> Members

		/// <summary>
		/// Null sorts before any group; names compare ignoring case in the current culture.
		/// </summary>
		int IComparable<UOMGroup>.CompareTo(UOMGroup other)
		{
			if (other == null)
			{
				return 1;
			}
			return String.Compare(Name, other.Name, StringComparison.CurrentCultureIgnoreCase);
		}
		#endregion
		#region Public Properties

		/// <summary>
		/// UOMGroup Name
		/// </summary>
		public string Name
		{
			[System.Diagnostics.DebuggerStepThrough]
			get { return MyName; }
			set { MyName = value; }
		}

		/// <summary>
		/// UOMGroup Description
		/// </summary>
		public string Description
		{
			[System.Diagnostics.DebuggerStepThrough]
			get { return NonNullString(_description); }
			set
			{
				if (Description != value)
				{
					// Force a proper exception with the new value before we call AutoCheckOut which would throw a different one
					ValidateDescription(value);
					// Validation runs before this so an invalid value gets its own exception
					// instead of one from AutoCheckOut.
					bool eventItemsChanged = InitEventItems();
					try
					{
						AutoCheckOut(null, false, true, true, true);
						// Assigned only after AutoCheckOut succeeds; if checkout throws, the old
						// description stays and queued events are still raised.
						_description = value;
					}
					finally
					{
						RaiseEventItems(eventItemsChanged);
					}
				}
			}
		}

		/// <summary>
		/// UOMDatabase for this UOMGroup
		/// </summary>
		public UOMDatabase Database
		{
			get { return _uomDatabase; }
		}

		/// <summary>
		/// Mappings
		/// </summary>
		public IDictionary<UOM, UOM> Mappings
		{
			get { return _mappings; }
		}
		#endregion
		#region Convert
		/// <summary>
		/// Converts the <paramref name="fromValue"/> in unit of <paramref name="fromUOM"/> into a value in this UOMGroup.
		/// </summary>
		/// <exception cref="T:System.InvalidCastException">Cannot convert <paramref name="fromValue"/> to a double value.</exception>
		/// <exception cref="T:System.ArgumentNullException">A null reference (<see langword="Nothing"/> in Visual Basic)  was given for the parameter <paramref name="fromValue"/>.</exception>
		/// <exception cref="T:System.ArgumentException">The type of the <paramref name="fromValue"/> argument given is not convertible to a <see cref="T:System.Double"/>.</exception>
		/// <exception cref="T:System.OverflowException">The value <paramref name="fromValue"/> is defined in its type but is outside the range of the Double type.</exception>
		/// <param name="fromValue"><see cref="T:System.IConvertible"/> object containing the source value.</param>
		/// <param name="fromUOM"><see cref="UOM"/> used to interpret the source value.</param>
		/// <returns>Value in this UOMGroup.</returns>
		public double Convert(object fromValue, UOM fromUOM)
		{
			double resultValue;
			UOM resultUOM;

			// Get UOM from the string -- if possible.
			if (UOM.ConvertString(this._uomDatabase, fromValue as string, CultureInfo.CurrentCulture, out resultValue, out resultUOM))
			{
				fromValue = resultValue;
				fromUOM = resultUOM;
			}

			// convert fromValue from same class
			var toUOM = fromUOM?.GetGroupMapping(this);
			// Without a mapping for fromUOM, or with fromUOM null, the value is returned
			// unconverted in its own unit.
			if (toUOM != null)
			{
				//  use mapped UOM
				resultValue = toUOM.Convert(fromValue, fromUOM);
			}
			else
			{
				//  no mapped UOM - use identity
				try
				{
					resultValue = System.Convert.ToDouble(fromValue, CultureInfo.CurrentCulture);
				}
				catch (Exception ex)
				{
					// Any conversion failure, including null or non-numeric input, surfaces as
					// InvalidCastException with the original as the inner exception.
					throw new InvalidCastException(AFSupport.FormatString(Properties.Resources.ERR_CONVERT_TODOUBLE, fromValue, Name), ex);
				}
			}
			return resultValue;
		}
		#endregion

		/// <summary>
		/// This method validate the name of the UOMGroup object against others in the collection;
		/// </summary>
		/// <exception cref="System.ArgumentException">If name already exists in the collection.</exception>
		protected override void ValidateNameInParentCollection(string newName)
		{
			//		Parent will be the UOMGroups collection
			this.ValidateName<UOMGroup>(this.ParentCollection<UOMGroups>(), newName, "name");
		}

		/// <summary>
		/// Coordinates items in membership with change to the name of the item.
		/// Specifically coordinates changes to the <see cref="UOMGroups"/> collection.
		/// </summary>
		/// <remarks>
		/// Note that the <see cref="AFObject.SetMyName"/> function has already verified that the new name is unique,
		/// so use of the internal collection method setting name is appropriate.
		/// </remarks>
		/// <param name="oldName">Existing name</param>
		/// <param name="newName">New name</param>
		/// <param name="inLoad">flags that the name is being set during asset load</param>
		/// <param name="force">If set, push <paramref name="newName"/> even if it matches the cached name
		/// This is needed if we're potentially fixing a problem with the UI name cache.</param>
		protected override void ChangeItemName(string oldName, string newName, bool force, bool inLoad)
		{
			var parentCollection = ParentCollection<UOMGroups>();
			parentCollection?.ChangeItemName(this, newName);
		}

		#region Export / Import

		internal override void ExportCore(AFExportInfo exportInfo)
		{
			base.ExportCore(exportInfo);

			bool writeDefaults = exportInfo.DefaultValues;

			// An empty description is written only when default values are requested, keeping
			// exports minimal.
			if ((!String.IsNullOrEmpty(Description)) || writeDefaults)
			{
				exportInfo.ExportStringValue(XML_DESCRIPTION_COL, Description);
			}
			// CSV rows need the identity column and an explicit line end; XML export does not.
			if (exportInfo.UseCSV)
			{
				exportInfo.ExportStringValue(CSV_IDENTITY_COL, Identity.ToString());
				exportInfo.ExportFinishCurrentLine(this);
			}
		}

		internal override void ImportNodeUpdate(AFImportInfo importInfo, string strName, IDictionary nodeValues)
		{
			try
			{
				// Name is set first, so a rename failure skips the description update through the
				// catch below.
				this.Name = strName;

				string strDescription = nodeValues[XML_DESCRIPTION_COL] as string;
				if (strDescription != null)
				{
					// Assigning only on change avoids a checkout when the imported description
					// matches.
					if (this.Description != strDescription)
					{
						this.Description = strDescription;
					}
				}
			}
			catch (Exception e)
			{
				if (AFImportInfo.IsCatchableException(e))
				{
					// A catchable error is reported as progress; returning here skips the rest of
					// this item, otherwise the loop continues as if handled.
					if (importInfo.RaiseProgressEvent(this, e, true))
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

		internal static AFCsvColumns GetCsvColumns()
		{
			var columns = GetStandardCsvColumns(true);

			if (columns == null)
				columns = new AFCsvColumns();

			// Always true after the fallback above.
			if (columns != null)
			{
				columns.Add(new AFCsvColumn(false, CSV_OBJECT_TYPE, XML_DESCRIPTION_COL, AF.Properties.Resources.CSVCOL_DESC_DESCRIPTION, typeof(UOMGroup), typeof(string)));
			}
			columns.SetType(typeof(UOMGroup));

			return columns;
		}

		#endregion


		#region  Publish / Subscribe
		internal override void GetChanges(IdcObjectData changes, IdcObjectHeader header, AFCollection parentCollection = null, int idx = 0)
		{
			var header2 = new dcUOMGroup();
			base.GetChanges(changes, header2, parentCollection, idx);

			header2.Description = _description;

			//  don't send the dictionaries, lists, and collections down
			//  if the item is deleted
			if (!IsDeleted)
			{
				//  send the property arrays down
				int sumIdx = 0;

				// Mappings are sent only for a live group; a deleted group sends just its header.
				var mapCount = _mappings?.Count ?? 0;
				if (mapCount > 0)
				{
					sumIdx = 0;
					// Sized to the full count, so entries with a null key or value are skipped and
					// leave null slots at the end of the array.
					header2.Mappings = new dcUOMGroupMapping[_mappings.Count];
					foreach (KeyValuePair<UOM, UOM> kvp in _mappings)
					{
						if (kvp.Key == null || kvp.Value == null)
						{
							continue;
						}
						dcUOMGroupMapping item = new dcUOMGroupMapping
						{
							UOMID = kvp.Key.ID,
							MappedUOMID = kvp.Value.ID
						};
						header2.Mappings[sumIdx++] = item;

					}
				}

			}

			var headerList = ((dcUOMDatabase)changes).UOMGroupList;
			headerList.Add(header2);
		}

		internal override bool UpdateHeaderImplementation(IdcObjectData data, IdcObjectHeader header)
		{
			bool ret = base.UpdateHeaderImplementation(data, header);

			dcUOMGroup header2 = header as dcUOMGroup;
			if (header2 != null)
			{
				// Description comparison ignores case, so a change in case alone is not applied
				// from the server.
				if (!AFSupport.StringCompare(_description, header2.Description, true))
				{
					SetBool(ref ret);
					_description = header2.Description;
				}

			}

			return ret;
		}

		internal override bool UpdateData(IdcObjectData data, IdcObjectHeader header, bool raiseEvents, bool inLoad)
		{
			bool ret = base.UpdateData(data, header, raiseEvents, inLoad);

			//  Create sub collections needed here
			CreateSubCollections();

			dcUOMGroup header2 = header as dcUOMGroup;
			if (header2?.Mappings != null)
			{
				// Server IDs that do not resolve in this database are dropped, so the local
				// dictionary can hold fewer entries than the server sent.
				var kvpMappings = new Dictionary<UOM, UOM>(header2.Mappings.Length);
				foreach (dcUOMGroupMapping mapping in header2.Mappings)
				{
					UOM uom = Database.UOMs[mapping.UOMID];
					UOM mappingUOM = Database.UOMs[mapping.MappedUOMID];

					if (uom != null && mappingUOM != null)
					{
						kvpMappings[uom] = mappingUOM;
					}
				}
				// The inner dictionary is replaced only on a real difference, so unchanged data
				// raises no event and leaves the return flag alone.
				if (!AFSupport.DictionaryCompare(_mappings, kvpMappings))
				{
					_mappings.SetInnerDictionary(kvpMappings);
					if (raiseEvents)
					{
						AddChangedEvent(!inLoad);
					}
					SetBool(ref ret);
				}
			}

			else if (_mappings.Count != 0)
			{
				var kvpMappings = new Dictionary<UOM, UOM>();
				_mappings.SetInnerDictionary(kvpMappings);
				if (raiseEvents)
				{
					AddChangedEvent(!inLoad);
				}
				SetBool(ref ret);
			}
			return ret;
		}
		#endregion
	}
}
