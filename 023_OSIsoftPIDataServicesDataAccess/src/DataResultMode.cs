namespace OSIsoft.PIDataServices.DataAccess
{
	/// <summary>
	/// Result mode.
	/// </summary>
	public enum DataResultMode
	{
		/// <summary>
		/// Dataset mode.
		/// </summary>
		ModeDataSet = 0,

		/// <summary>
		/// TraceSet mode.
		/// </summary>
		ModeTraceSet = 1,

		/// <summary>
		/// Events mode.
		/// </summary>
		ModeEventData = 2
	}
}
