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
		Output = 2
	} // enum
} // namespace
