namespace Castle.Components.DictionaryAdapter
{
	/// <summary>
	/// A behavior that can augment dictionary behavior.
	/// </summary>
	internal interface IDictionaryBehavior
	{
		/// <summary>
		/// Describes the execution order of the behavior.
		/// </summary>
		int ExecutionOrder { get; }

		/// <summary>
		/// Performs a deep copy of the behavior instance, if necessary.
		/// </summary>
		/// <returns>The copied behavior.</returns>
		IDictionaryBehavior Copy();
	}
}
