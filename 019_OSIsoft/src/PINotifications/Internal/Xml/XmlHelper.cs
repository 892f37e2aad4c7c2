/*
 * Copies XML from a reader to a writer one node per call, so a caller looping over the reader can
 * stream a document across while inspecting or skipping nodes. CopyNode never advances the reader
 * itself, and element nesting stays balanced only if the caller passes every start and end node in
 * order.
 */
using System.Xml;

namespace OSIsoft.PINotifications.Internal.Xml
{
    internal static class XmlHelper
    {
        /// <summary>
        /// Writes the reader's current node to the writer; an element's children follow as the
        /// reader moves on, and its end is written when the reader reaches it.
        /// </summary>
        public static void CopyNode(XmlReader reader, XmlWriter writer)
        {
            // Node types without a case, such as the XML declaration or a document type, write
            // nothing.
            switch (reader.NodeType)
            {
                case XmlNodeType.Element:
                    writer.WriteStartElement(reader.Prefix, reader.LocalName, reader.NamespaceURI);
                    writer.WriteAttributes(reader, false);
                    // An empty element such as <a/> produces no EndElement node later, so it must
                    // be closed here; any other element is closed when its EndElement node is
                    // copied.
                    if (reader.IsEmptyElement)
                        writer.WriteEndElement();
                    break;
                case XmlNodeType.EndElement:
                    // WriteFullEndElement keeps an explicit start and end tag pair even if no
                    // children were written in between.
                    writer.WriteFullEndElement();
                    break;
                case XmlNodeType.Text:
                    writer.WriteString(reader.Value);
                    break;
                case XmlNodeType.Whitespace:
                case XmlNodeType.SignificantWhitespace:
                    writer.WriteWhitespace(reader.Value);
                    break;
                case XmlNodeType.CDATA:
                    writer.WriteCData(reader.Value);
                    break;
                case XmlNodeType.EntityReference:
                    writer.WriteEntityRef(reader.Name);
                    break;
                case XmlNodeType.ProcessingInstruction:
                    writer.WriteProcessingInstruction(reader.Name, reader.Value);
                    break;
                case XmlNodeType.Comment:
                    writer.WriteComment(reader.Value);
                    break;
            }
        }
    }
}
