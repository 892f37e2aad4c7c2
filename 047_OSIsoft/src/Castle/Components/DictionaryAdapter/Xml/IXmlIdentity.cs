/*
 * Identifies an XML node by its element name and its xsi:type name.
 */
namespace Castle.Components.DictionaryAdapter.Xml
{
	internal interface IXmlIdentity
	{
		XmlName Name { get; }
		XmlName XsiType { get; }
	}
}
