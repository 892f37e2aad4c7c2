/*
 * Extends an XML accessor for collections: it selects the item nodes under a parent node and
 * gathers their values into a caller-supplied list.
 */
namespace Castle.Components.DictionaryAdapter.Xml
{
	using System.Collections;

	internal interface IXmlCollectionAccessor : IXmlAccessor
	{
		IXmlCursor SelectCollectionItems(IXmlNode parentNode, bool mutable);

		void GetCollectionItems(IXmlNode parentNode, 
			IDictionaryAdapter parentObject, XmlReferenceManager references,
			IList values);
	}
}
