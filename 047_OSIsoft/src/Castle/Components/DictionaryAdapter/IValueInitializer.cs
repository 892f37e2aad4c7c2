namespace Castle.Components.DictionaryAdapter
{
	/// <summary>
	/// Customizes instance initialization.
	/// </summary>
	internal interface IValueInitializer
	{
		/// <summary>
		/// Receives the adapter and the value to initialize.
		/// </summary>
		void Initialize(IDictionaryAdapter dictionaryAdapter, object value);
	}
}
