using System;
using System.Xml;
using System.IO;
using System.Xml.Serialization;
using System.Globalization;
using System.Xml.Schema;

namespace OSIsoft.Context.Cog
{
    public static class XmlUtility
    {

        /// <summary>
        /// Helper method to serialize a serializable object with an xml
        /// serialized and default namespaces.
        /// </summary>
        /// <typeparam name="T">The type to serialize.</typeparam>
        /// <param name="obj">Required. The object to serialize.</param>
        /// <returns>The serialized string.</returns>
        public static String ToXml<T>(T obj) where T : class
        {
            return ToXml<T>(obj, null);
        }

        /// <summary>
        /// Helper method to serialize a serializable object with an xml
        /// serialized.
        /// </summary>
        /// <typeparam name="T">The type to serialize.</typeparam>
        /// <param name="obj">Required. The object to serialize.</param>
        /// <param name="namespaces">Required.Namespaces and prefixes to use.</param>
        /// <returns>The serialized string.</returns>
        public static String ToXml<T>(T obj, XmlSerializerNamespaces namespaces) where T : class
        {
            XmlSerializer s = new XmlSerializer(typeof(T));
            return ToXml<T>(obj, s, namespaces);
        }

        /// <summary>
        /// Helper method to serialize a serializable object.
        /// </summary>
        /// <typeparam name="T">The type ot serialize.</typeparam>
        /// <param name="obj">Required. The object to serialize.</param>
        /// <param name="ser">Required. The serializer to user.</param>
        /// <param name="namespaces">Required.Namespaces and prefixes to use.</param>
        /// <returns>The serialized string.</returns>
        public static String ToXml<T>(T obj, XmlSerializer ser, XmlSerializerNamespaces namespaces) where T : class
        {
            String result = String.Empty;

            // A null object or serializer yields an empty string, not an exception.
            if (!object.ReferenceEquals(null, obj) &&
                !object.ReferenceEquals(null, ser))
            {
                XmlWriterSettings settings = new XmlWriterSettings();
                // No XML declaration is written, so the result can be embedded in other XML.
                // Indentation is on.
                settings.OmitXmlDeclaration = true;
                settings.Indent = true;
                using (StringWriter sw = new StringWriter(CultureInfo.InvariantCulture))
                {
                    XmlWriter writer = XmlWriter.Create(sw, settings);
                    ser.Serialize(writer, obj, namespaces);
                    // Flush is needed before reading sw, or buffered output would be missing from
                    // the string.
                    writer.Flush();
                    result = sw.ToString();
                }
            }
            return result;
        }

        public static void WriteGenericStartElement(XmlWriter writer, Object value)
        {
            if (object.ReferenceEquals(null, writer))
            {
                throw new ArgumentException("WriteStartElement parameter cannot be null", "writer");
            }

            if (object.ReferenceEquals(null, value))
            {
                throw new ArgumentException("WriteStartElement parameter cannot be null", "value");
            }


            // The element is named after the runtime type's short name. The namespace and generic
            // arity are not included.
            string typeName = value.GetType().Name;


            writer.WriteStartElement(typeName);
        }
    }
}
