namespace OSIsoft.PIDataServices.DataAccess
{
	/// <summary>
	/// Data Types.
	/// </summary>
	public enum DataType
	{
		/// <summary>
		/// None.
		/// </summary>
		None = 0,

		/// <summary>
		/// Integer.
		/// </summary>
		Integer = 1,

		/// <summary>
		/// Float.
		/// </summary>
		Float = 2,

		/// <summary>
		/// Digital.
		/// </summary>
		Digital = 3,

		/// <summary>
		/// String.
		/// </summary>
		String = 4,

		/// <summary>
		/// Time.
		/// </summary>
		Time = 5,

		/// <summary>
		/// Bool.
		/// </summary>
		Bool = 6,

		/// <summary>
		/// Blob.
		/// </summary>
		Blob = 7,

		/// <summary>
		/// Decimal.
		/// </summary>
		Decimal = 8,

		/// <summary>
		/// Uuid.
		/// </summary>
		Guid = 9,

		/// <summary>
		/// TimeSpan.
		/// </summary>
		TimeSpan = 10,

		/// <summary>
		/// Data saver trace: its events carry no value column.
		/// </summary>
		DataSaver = 11
	}
}
