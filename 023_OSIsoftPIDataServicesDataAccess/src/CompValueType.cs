namespace OSIsoft.PIDataServices.DataAccess
{
	/// <summary>
	/// Value Type of a computed value calculation.
	/// </summary>
	public enum CompValueType
	{
		/// <summary>
		/// Computes the trend presented to the outside of the time range.
		/// </summary>
		Outside = 0,

		/// <summary>
		/// Compute the point presented to the inside of the time range.
		/// </summary>
		Inside = 1,

		/// <summary>
		/// Interpolates the value.
		/// </summary>
		Interpreted = 2,

		/// <summary>
		/// Computes the value.
		/// </summary>
		Auto = 3
	}
}
