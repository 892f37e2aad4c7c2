namespace OSIsoft.PIDataServices.DataAccess
{
	/// <summary>
	/// How the events of two data sets are paired by time (an XY plot of one against the other).
	/// </summary>
	public enum JoinType
	{
		/// <summary>
		/// Only the times at which both sets have an event.
		/// </summary>
		Inner = 0,

		/// <summary>
		/// Every time at which either set has an event; the other set's value is interpolated at
		/// that time.
		/// </summary>
		Outer = 1
	}
}
