namespace Castle.Components.DictionaryAdapter
{
	/// <summary>
	/// Initializes property descriptors for properties.
	/// </summary>
	internal interface IPropertyDescriptorInitializer : IDictionaryBehavior
	{
		/// <summary>
		/// Receives the descriptor together with an array of behaviors.
		/// </summary>
		void Initialize(PropertyDescriptor propertyDescriptor, object[] behaviors);
	}
}
