namespace Castle.Components.DictionaryAdapter
{
	using System;

	/// <summary>
	/// A coercion strategy.
	/// </summary>
	internal interface IDictionaryCoerceStrategy
	{
		/// <summary>
		/// Produces an object for the given adapter and the requested type.
		/// </summary>
		object Coerce(IDictionaryAdapter adapter, Type type);
	}
}
