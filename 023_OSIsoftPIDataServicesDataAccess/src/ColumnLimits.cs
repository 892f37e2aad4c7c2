namespace OSIsoft.PIDataServices.DataAccess
{
	/// <summary>
	/// Column limit type.
	/// </summary>
	public enum ColumnLimits
	{
		/// <summary>
		/// Use high/low limits.
		/// </summary>
		Defined = 0x00,

		/// <summary>
		/// User high/low range.
		/// </summary>
		Range = 0x10,

		/// <summary>
		/// Use percent values.
		/// </summary>
		Percent = 0x20,

		/// <summary>
		/// No limits.
		/// </summary>
		NoLimits = 0x30
	}
}
