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
		DataSaver = 11,

		// Names that later callers (071 symbols, 054 analysis trends) use for the types above.

		/// <summary>
		/// No type known yet: None.
		/// </summary>
		Undefined = None,

		/// <summary>
		/// A value of no type of its own: None.
		/// </summary>
		Other = None,

		/// <summary>
		/// Unknown: None.
		/// </summary>
		Unknown = None,

		/// <summary>
		/// Single precision: Float.
		/// </summary>
		Float32 = Float,

		/// <summary>
		/// Double precision: Float.
		/// </summary>
		Float64 = Float,

		/// <summary>
		/// 32-bit integer: Integer.
		/// </summary>
		Int32 = Integer,

		/// <summary>
		/// 64-bit integer: Integer.
		/// </summary>
		Int64 = Integer,

		/// <summary>
		/// A state of an enumeration (digital) set: Digital.
		/// </summary>
		EnumeratedSet = Digital,

		/// <summary>
		/// Enumeration: Digital.
		/// </summary>
		Enumeration = Digital,

		/// <summary>
		/// Text: String.
		/// </summary>
		AnsiString = String,

		/// <summary>
		/// A point in time: Time.
		/// </summary>
		DateTime = Time,

		/// <summary>
		/// A point in time: Time.
		/// </summary>
		TimeStamp = Time,

		/// <summary>
		/// Bool.
		/// </summary>
		Boolean = Bool,

		/// <summary>
		/// Binary coded decimal: Decimal.
		/// </summary>
		Bcd = Decimal,

		/// <summary>
		/// An array of numbers, kept as bytes: Blob.
		/// </summary>
		Int16Array = Blob
	}
}
