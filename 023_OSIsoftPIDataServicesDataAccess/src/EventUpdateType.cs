namespace OSIsoft.PIDataServices.DataAccess
{
	/// <summary>
	/// Event update type.
	/// </summary>
	public enum EventUpdateType
	{
		/// <summary>
		/// Archival event.
		/// </summary>
		Archive,

		/// <summary>
		/// Snapshot event.
		/// </summary>
		Snapshot,

		/// <summary>
		/// Archival with no replace.
		/// </summary>
		ArchiveNoReplace,

		/// <summary>
		/// Archival with delete.
		/// </summary>
		ArchiveDelete,

		/// <summary>
		/// Archival with edit.
		/// </summary>
		ArchiveEdit
	}
}
