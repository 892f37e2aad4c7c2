namespace Castle.Components.DictionaryAdapter
{
	/// <summary>
	/// An interface to implement to provide custom setting behaviors.
	/// </summary>
	internal interface IDictionaryPropertySetter : IDictionaryBehavior
	{
		/// <summary>
		/// The value is passed by reference, so a setter may replace it for the caller.
		/// </summary>
		bool SetPropertyValue(IDictionaryAdapter dictionaryAdapter, string key, ref object value, PropertyDescriptor property);
	}
}
