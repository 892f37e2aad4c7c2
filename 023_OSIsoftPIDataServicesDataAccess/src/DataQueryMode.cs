namespace OSIsoft.PIDataServices.DataAccess
{
	/// <summary>
	/// Query mode.
	/// </summary>
	public enum DataQueryMode
	{
		/// <summary>
		/// Singleton.
		/// </summary>
		ModeSingleton = 0,

		/// <summary>
		/// Events mode.
		/// </summary>
		ModeEvents = 1,

		/// <summary>
		/// Events Outside mode.
		/// </summary>
		ModeEventsOutside = 2,

		/// <summary>
		/// Plot mode.
		/// </summary>
		ModePlotValues = 3,

		/// <summary>
		/// Points mode -- cannot be sorted.
		/// </summary>
		ModeRawValues = 4,

		/// <summary>
		/// Markers mode.
		/// </summary>
		ModeMarkers = 5,

		/// <summary>
		/// Test mode.
		/// </summary>
		ModeTest = 6,

		/// <summary>
		/// Events Interpreted mode.
		/// </summary>
		ModeEventsInterpreted = 7,

		/// <summary>
		/// Events Auto mode.
		/// </summary>
		ModeEventsAuto = 8,

		/// <summary>
		/// At Or Before mode.
		/// </summary>
		ModeAtOrBefore = 9,

		/// <summary>
		/// At Or After mode.
		/// </summary>
		ModeAtOrAfter = 10,

		/// <summary>
		/// Interpolated mode.
		/// </summary>
		ModeInterpolated = 11,

		/// <summary>
		/// Compressed mode.
		/// </summary>
		ModeCompressed = 12,

		/// <summary>
		/// Auto mode.
		/// </summary>
		ModeAuto = 13,

		/// <summary>
		/// Before mode.
		/// </summary>
		ModeBefore = 14,

		/// <summary>
		/// After mode.
		/// </summary>
		ModeAfter = 15,

		/// <summary>
		/// Forward Count mode.
		/// </summary>
		ModeForwardCount = 16,

		/// <summary>
		/// Forward Count Outside mode.
		/// </summary>
		ModeForwardCountOutside = 17,

		/// <summary>
		/// Forward Count Interpreted mode.
		/// </summary>
		ModeForwardCountInterpreted = 18,

		/// <summary>
		/// Forward Count AUTO mode.
		/// </summary>
		ModeForwardCountAuto = 19,

		/// <summary>
		/// Reverse Count mode.
		/// </summary>
		ModeReverseCount = 20,

		/// <summary>
		/// Reverse Count Outside mode.
		/// </summary>
		ModeReverseCountOutside = 21,

		/// <summary>
		/// Reverse Count Interpreted mode.
		/// </summary>
		ModeReverseCountInterpreted = 22,

		/// <summary>
		/// Reverse Count Auto mode.
		/// </summary>
		ModeReverseCountAuto = 23,

		/// <summary>
		/// Update mode.
		/// </summary>
		ModeUpdates = 24
	}
}
