namespace Castle.Components.DictionaryAdapter.Xml
{
	/// <summary>
	/// Describes a value that may not yet exist that can be converted
	/// into a <see cref="IRealizable{T}"/>.
	/// </summary>
	internal interface IRealizableSource
	{
		/// <summary>
		/// Converts the source into a <see cref="IRealizable{T}"/>.
		/// </summary>
		IRealizable<T> AsRealizable<T>();
	}

	/// <summary>
	/// Describes a typed value that may not yet exist.
	/// </summary>
	internal interface IRealizable<out T> : IRealizableSource
	{
		/// <summary>
		/// Gets an indication of whether the target exists.
		/// </summary>
		bool IsReal { get; }

		/// <summary>
		/// Gets a realized value, creating it if necessary.
		/// </summary>
		T Value { get; }
	}
}
