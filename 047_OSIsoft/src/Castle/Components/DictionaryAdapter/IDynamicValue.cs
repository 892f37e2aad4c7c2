namespace Castle.Components.DictionaryAdapter
{
	/// <summary>
	/// A dynamic default value provider.
	/// </summary>
	internal interface IDynamicValue
	{
		/// <summary>
		/// This is the untyped accessor, and the generic interface adds a typed Value.
		/// </summary>
		object GetValue();
	}

	/// <summary>
	/// A dynamic default value provider.
	/// </summary>
	internal interface IDynamicValue<T> : IDynamicValue
	{
		T Value { get; }
	}
}
