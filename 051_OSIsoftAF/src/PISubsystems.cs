using System;
using System.Collections;
using System.ComponentModel;
using System.Runtime.InteropServices;
using OSIsoft.AF.Modeling;

namespace OSIsoft.AF
{
	/// <summary>
	/// Represents the collection of PI subsystems for a given PISystem
	/// </summary>
	[Guid("B7AD2790-BBA6-4243-A447-C7EDB924FDC0")]
	[Browsable(false)]
	[Obsolete("The PISubSystems collection can be replaced by using PISystem.UOMDatabase and PISystem.Databases.")]
	public class PISubSystems : ReadOnlyCollectionBase, ICollection, IEnumerable
	{
		//===================
		// Private Members
		//===================

		PISystem _piSystem;

		//===================
		// Public Indexers
		//===================

		/// <summary>
		/// Returns the subsystem object with the specified name
		/// </summary>
		/// <param name="strName">The case insensitive name or unique identifier of the subsystem</param>
		/// <returns>The PISubSystem object</returns>
		public IPISubSystem this[string strName]
		{
			get
			{
				// Check for null or Empty
				if (string.IsNullOrEmpty(strName))
					return null;

				// Whitespace-only input trims to an empty string, matches nothing and returns
				// null, the same as null or empty input.
				strName = strName.Trim();

				foreach (IPISubSystem pisubsys in this.InnerList)
				{
					// Name and unique identifier are both checked per item, so the first item in
					// list order that matches either one wins.
					if (string.Equals(strName, pisubsys.Name, StringComparison.OrdinalIgnoreCase) ||
						string.Equals(strName, pisubsys.UniqueID, StringComparison.OrdinalIgnoreCase))
					{
						return pisubsys;
					}
				}
				return null;
			}
		}

		/// <summary>
		/// Get a PISubSystem object by index in the collection
		/// </summary>
		/// <param name="index">The zero based index of the PISubSystem</param>
		/// <returns>The pi subsystem</returns>
		public IPISubSystem this[int index]
		{
			// An index outside the list throws ArgumentOutOfRangeException from the inner list
			// rather than returning null.
			get { return this.InnerList[index] as IPISubSystem; }
		}

		public void CopyTo(Array array, int index)
		{
			this.InnerList.CopyTo(array, index);
		}

		public bool IsSynchronized
		{
			get { return this.InnerList.IsSynchronized; }
		}

		public object SyncRoot
		{
			get { return ((ICollection)this.InnerList).SyncRoot; }
		}

		internal PISubSystems(PISystem piSystem)
		{
			this._piSystem = piSystem;
			// The list is filled once here and never reloaded, so later changes to the system's
			// UOM database are not reflected.
			Load();
		}

		//===================
		// Private Methods
		//===================

		/// <summary>
		/// Constructs the list of subsystems supported by this PISystem
		/// </summary>
		private void Load()
		{
			// Add UOM subsystem first
			if (_piSystem.UOMDatabase != null)
				this.InnerList.Add(_piSystem.UOMDatabase);

			// Add AF Subsystem
			this.InnerList.Add(new AFModelFramework(_piSystem));
		}
	}
}
