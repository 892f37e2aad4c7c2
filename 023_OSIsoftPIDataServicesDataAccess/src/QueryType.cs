namespace OSIsoft.PIDataServices.DataAccess
{
	/// <summary>
	/// Query type.
	/// </summary>
	public enum QueryType
	{
		/// <summary>
		/// Snapshot mode.
		/// </summary>
		ModeSnapshot = 0,

		/// <summary>
		/// Events mode.
		/// </summary>
		ModeEvents = 2,

		/// <summary>
		/// Componded values mode.
		/// </summary>
		ModeCompValues = 6,

		/// <summary>
		/// Foward count mode.
		/// </summary>
		ModeForwardCount = 7,

		/// <summary>
		/// Reverse count mode.
		/// </summary>
		ModeReverseCount = 8,

		/// <summary>
		/// Updates mode.
		/// </summary>
		ModeUpdates = 9
	}
}
