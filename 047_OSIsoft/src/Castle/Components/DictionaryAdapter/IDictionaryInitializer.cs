namespace Castle.Components.DictionaryAdapter
{
	/// <summary>
	/// Describes how to initialize dictionaries after construction.
	/// </summary>
	internal interface IDictionaryInitializer : IDictionaryBehavior
	{
		/// <summary>
		/// Initialize the dictionary.
		/// </summary>
		/// <param name="dictionaryAdapter">The newly constructed <see cref="IDictionaryAdapter"/>.</param>
		/// <param name="behaviors">The <see cref="IDictionaryAdapter"/> behaviors.</param>
		void Initialize(IDictionaryAdapter dictionaryAdapter, object[] behaviors);
	}
}
