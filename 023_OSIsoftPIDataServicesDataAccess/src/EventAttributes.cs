namespace OSIsoft.PIDataServices.DataAccess
{
	using System;

	/// <summary>
	/// Event attributes bitmask.
	/// </summary>
	[Flags]
	public enum EventAttributes
	{
		/// <summary>
		/// None.
		/// </summary>
		None = 0x00,

		/// <summary>
		/// IsGood mask.
		/// </summary>
		IsGood = 0x01,

		/// <summary>
		/// Annotated mask.
		/// </summary>
		Annotated = 0x02,

		/// <summary>
		/// Substituted mask.
		/// </summary>
		Substituted = 0x04,

		/// <summary>
		/// Questionable mask.
		/// </summary>
		Questionable = 0x08,

		/// <summary>
		/// All attributes mask.
		/// </summary>
		AttributeMask = 0x0f,

		/// <summary>
		/// Event is a snapshot.
		/// </summary>
		Snapshot = 0x10,

		/// <summary>
		/// Do not overwrite an existing event.
		/// </summary>
		ArchiveNoReplace = 0x20, 

		/// <summary>
		/// Deletes a value at a particular timestamp.
		/// </summary>
		ArchiveDelete = 0x40,

		/// <summary>
		/// Only valid when in Edit mode. If set, set the value to edit.
		/// </summary>
		ArchiveEdit = 0x80, 

		/// <summary>
		/// Archive event mask.
		/// </summary>
		ArchiveMask = 0xF0,

		/// <summary>
		/// Every bit is on.
		/// </summary>
		All = AttributeMask | ArchiveMask,

		// Names that later callers (052, 054 trends) use.

		/// <summary>
		/// A good value: IsGood.
		/// </summary>
		Good = IsGood,

		/// <summary>
		/// A bad value: no attribute.
		/// </summary>
		Bad = None,

		/// <summary>
		/// No attribute.
		/// </summary>
		Null = None
	}
}
