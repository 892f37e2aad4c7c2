namespace OSIsoft.PIDataServices.DataAccess
{
	using System;

	/// <summary>
	/// DataRequest modes bitmask.
	/// </summary>
	[Flags]
	public enum DataRequestModes
	{
		/// <summary>
		/// Skip UTC to DateTime conversion.
		/// </summary>
		SkipUtcToDateTimeConversion = 0x01,

		/// <summary>
		/// Returns updates.
		/// </summary>
		ReturnUpdates = 0x02,

		/// <summary>
		/// No Caching.
		/// </summary>
		NoCaching = 0x04,

		/// <summary>
		/// Use AF Time Conversion.
		/// </summary>
		UseAFTimeConversion = 0x08,

		/// <summary>
		/// Only evaluate the singleton time range.
		/// </summary>
		SingletonTimeRange = 0x10,

		/// <summary>
		/// Intervals exceeded, so return partial results.
		/// </summary>
		IntervalsExceededPartialResults = 0x40
	}
}
