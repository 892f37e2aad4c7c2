namespace OSIsoft.PIDataServices.DataAccess
{
	using System;

	/// <summary>
	/// Data view parameter type.
	/// </summary>
	[Serializable]
	public enum DataViewParameterDataType : short
	{
		/// <summary>
		/// Default.
		/// </summary>
		Default,

		/// <summary>
		/// UTC Seconds.
		/// </summary>
		UTCSeconds,

		/// <summary>
		/// DateTime.
		/// </summary>
		DateTime,

		/// <summary>
		/// UTC DateTime.
		/// </summary>
		UTCDateTime,

		/// <summary>
		/// Float.
		/// </summary>
		Float
	}
}
