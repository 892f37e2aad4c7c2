namespace OSIsoft.AF.Modeling
{
	/// <summary>
	/// Indicates the modeling direction of a port type.
	/// </summary>
	[System.ComponentModel.TypeConverter( typeof( AFEnumConverter ) )]
	public enum AFPortType : byte
	{
		/// <summary>
		/// The port type has no direction.
		/// </summary>
		Undirected = 0,
		/// <summary>
		/// The port type is an input.
		/// </summary>
		Input = 1,
		/// <summary>
		/// The port type is an output.
		/// </summary>
		Output = 2,
		/// <summary>
		/// The port is reached on another server.
		/// </summary>
		Remote = 3,
		/// <summary>
		/// The port is reached by a remote procedure call.
		/// </summary>
		RPC = 4,
		/// <summary>
		/// The port is reached in the same process.
		/// </summary>
		Local = 5
	} // enum
} // namespace
