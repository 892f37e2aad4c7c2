/*
 * Exposes an IXmlNode through a single read-only Node property.
 */
namespace Castle.Components.DictionaryAdapter.Xml
{
	internal interface IXmlNodeSource
	{
		IXmlNode Node { get; }
	}
}
