namespace OSIsoft.PIDataServices.DataAccess
{
	/// <summary>
	/// Archival value types.
	/// </summary>
	public enum ArcValueType
	{
		/// <summary>
		/// At or Before.
		/// </summary>
		AtOrBefore = 1,

		/// <summary>
		/// At or After.
		/// </summary>
		AtOrAfter = 2,

		/// <summary>
		///  Interpolated.
		/// </summary>
		Interpolated = 3,

		/// <summary>
		///  Compressed.
		/// </summary>
		Compressed = 4,

		/// <summary>
		/// Auto.
		/// </summary>
		Auto = 5,

		/// <summary>
		/// Before.
		/// </summary>
		Before = 6,

		/// <summary>
		/// After.
		/// </summary>
		After = 7
	}
}
