namespace OSIsoft.PIDataServices.DataAccess
{
	/// <summary>
	/// Data Column categories.
	/// </summary>
	public enum ColumnCategory
	{
		/// <summary>
		/// Value colummn.
		/// </summary>
		Value = 0x0,

		/// <summary>
		/// Time column.
		/// </summary>
		Time = 0x01,

		/// <summary>
		/// Error colummn.
		/// </summary>
		Error = 0x02,

		/// <summary>
		/// Attributes colummn.
		/// </summary>
		Attribute = 0x03
	}
}
