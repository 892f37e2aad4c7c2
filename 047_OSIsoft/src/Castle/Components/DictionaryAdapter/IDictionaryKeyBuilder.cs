namespace Castle.Components.DictionaryAdapter
{
	/// <summary>
	/// Constructs keys from property names and annotations.
	/// </summary>
	internal interface IDictionaryKeyBuilder : IDictionaryBehavior
	{
		// Methods

		string GetKey(IDictionaryAdapter dictionaryAdapter, string key, PropertyDescriptor property);
	}
}
