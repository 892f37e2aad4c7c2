namespace Castle.Components.DictionaryAdapter
{
	/// <summary>
	/// A base condition interface.
	/// </summary>
	internal interface ICondition
	{
		// Methods

		bool SatisfiedBy(object value);
	}
}
