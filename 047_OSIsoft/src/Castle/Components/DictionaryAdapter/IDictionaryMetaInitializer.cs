namespace Castle.Components.DictionaryAdapter
{
	/// <summary>
	/// Describes how to initialize dictionary metadata after construction.
	/// </summary>
	internal interface IDictionaryMetaInitializer : IDictionaryBehavior
	{
		/// <summary>
		/// Receives the factory together with the metadata being initialized.
		/// </summary>
		void Initialize(IDictionaryAdapterFactory factory, DictionaryAdapterMeta dictionaryMeta);
		bool ShouldHaveBehavior(object behavior);
	}
}
