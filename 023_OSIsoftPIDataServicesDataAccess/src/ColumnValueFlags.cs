namespace OSIsoft.PIDataServices.DataAccess
{
	using System;

	/// <summary>
	/// Column value flags.
	/// </summary>
	[Flags]
	public enum ColumnValueFlags
	{
		/// <summary>
		/// None.
		/// </summary>
		None = 0x000,

		/// <summary>
		/// Value category.
		/// </summary>
		Value = (int)ColumnCategory.Value,

		/// <summary>
		/// Time category.
		/// </summary>
		Time = (int)ColumnCategory.Time,

		/// <summary>
		/// Error category.
		/// </summary>
		Error = (int)ColumnCategory.Error,

		/// <summary>
		/// Attribute category.
		/// </summary>
		Attribute = (int)ColumnCategory.Attribute,

		/// <summary>
		/// Mask for categories.
		/// </summary>
		CategoryMask = 0x00f,

		/// <summary>
		/// Defined limits. This and mask cannot be or'd together.
		/// </summary>
		Limits = (int)ColumnLimits.Defined,

		/// <summary>
		/// Range.
		/// </summary>
		Range = (int)ColumnLimits.Range,

		/// <summary>
		/// Percent.
		/// </summary>
		Percent = (int)ColumnLimits.Percent,

		/// <summary>
		/// No limits.
		/// </summary>
		NoLimits = (int)ColumnLimits.NoLimits,

		/// <summary>
		/// Mask for limits.
		/// </summary>
		LimitsMask = 0x0f0,

		/// <summary>
		/// Column can be scaled.
		/// </summary>
		Scalable = 0x100,

		/// <summary>
		/// Column does not have units.
		/// </summary>
		NoUnits = 0x200
	}
}
