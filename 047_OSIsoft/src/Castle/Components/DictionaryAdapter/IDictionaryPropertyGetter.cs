namespace Castle.Components.DictionaryAdapter
{
	/// <summary>
	/// An interface to implement to provide custom getter behaviors.
	/// </summary>
	internal interface IDictionaryPropertyGetter : IDictionaryBehavior
	{
		// Methods

		object GetPropertyValue(
			IDictionaryAdapter dictionaryAdapter, string key,
			object storedValue, PropertyDescriptor property,
			bool ifExists);
	}
}
