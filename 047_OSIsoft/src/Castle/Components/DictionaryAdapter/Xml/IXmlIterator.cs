namespace Castle.Components.DictionaryAdapter.Xml
{
	/// <summary>
	/// Describes an iterator over an XML node or collection.
	/// </summary>
	internal interface IXmlIterator :
		IXmlNode,
		IXmlKnownType,
		IRealizableSource,
		IVirtual
	{
		/// <summary>
		/// The iterator is itself the node, and MoveNext advances it to the next one.
		/// </summary>
		bool MoveNext();
	}
}
