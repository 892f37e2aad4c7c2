namespace Castle.Components.DictionaryAdapter.Xml
{
	/// <summary>
	/// Describes a source for namespaces and namespace prefixes.
	/// </summary>
	internal interface IXmlNamespaceSource
	{
		/// <summary>
		/// There are separate prefix lookups for elements and attributes in a given namespace.
		/// </summary>
		string GetElementPrefix(IXmlNode node, string namespaceUri);
		string GetAttributePrefix(IXmlNode node, string namespaceUri);
	}
}
