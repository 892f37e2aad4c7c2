namespace Castle.Components.DictionaryAdapter
{
	using System.Collections;

	/// <summary>
	/// Describes a collection that can project a source into a simpler representation.
	/// </summary>
	internal interface ICollectionProjection : ICollection
	{
		/// <summary>
		/// Replace the contents of the projection with that of the source.
		/// </summary>
		/// <param name="source">The source items to project.</param>
		void Replace(IEnumerable source);

		/// <summary>
		/// Removes all items from the <see cref="ICollectionProjection"/>,
		/// without affecting the source collection.
		/// </summary>
		void Clear();

		/// <summary>
		/// Detaches the projection from its source.
		/// </summary>
		void ClearReferences();
	}
}
