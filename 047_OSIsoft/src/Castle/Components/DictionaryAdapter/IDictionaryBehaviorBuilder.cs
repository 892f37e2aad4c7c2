namespace Castle.Components.DictionaryAdapter
{
	/// <summary>
	/// Describes an object that can dynamically generate behaviors.
	/// </summary>
	internal interface IDictionaryBehaviorBuilder
	{
		// Methods

		object[] BuildBehaviors();
	}
}
