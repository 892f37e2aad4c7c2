namespace Castle.Components.DictionaryAdapter
{
	using System;
	using System.Collections;

	/// <summary>
	/// A dictionary creation strategy.
	/// </summary>
	internal interface IDictionaryCreateStrategy
	{
		/// <summary>
		/// Receives the adapter, the requested type and the backing dictionary, and returns the
		/// created object.
		/// </summary>
		object Create(IDictionaryAdapter adapter, Type type, IDictionary dictionary);
	}
}
