using System.Collections.ObjectModel;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Shapes;
using System.Xml;
using System.Reflection;
using System.Windows.Media;
using System.Globalization;
using System.Text;
using System;

namespace OSIsoft.PISymbols.Symbols
{
    /// <summary>
    ///  StylePalette class to store immutable styles.
    /// </summary>
    public class StylePalette : ObservableCollection<Style>
    {
        public StylePalette()
            : base()
        { }

        #region Utilities

        /// <summary>
        /// Converts a StylePalette to a XML string representation for serialization and
        /// style detection.
        /// </summary>
        /// <param name="element">
        /// A framework element to pulling dynamic resources from when the StylePalette
        /// is converted into an XML string.
        /// </param>
        /// <returns>
        /// Xml representation of a StylePalette containing Style objects only. Other properties
        /// are ignored and not converted as part of the XML string.
        /// </returns>
        public string ToString(FrameworkElement element)
        {
            // Output is a StylePalette root with one Style element per entry, each with TargetType
            // and an optional Setters child. The element argument is used only to find rendered
            // TraceSegments for template setters.
            XmlWriterSettings writerSettings = new XmlWriterSettings();
            writerSettings.Indent = true;
            writerSettings.NewLineOnAttributes = false;
            writerSettings.OmitXmlDeclaration = true;

            StringBuilder xml = new StringBuilder();
            XmlWriter writer = null;
            // The writer must be disposed before xml is read, because disposing flushes its
            // buffered output into the StringBuilder.
            using (writer = XmlWriter.Create(xml, writerSettings))
            {
                // OmitXmlDeclaration suppresses the declaration this call would otherwise write.
                writer.WriteStartDocument();
                writer.WriteStartElement("StylePalette");
                foreach (Style style in this)
                {
                    WriteStyleXml(element, writer, style);
                }
                writer.WriteEndElement();
                writer.WriteEndDocument();
            }

            return xml.ToString();
        }

        // Generate Xml string for a style.
        private static void WriteStyleXml(FrameworkElement element, XmlWriter writer, Style style)
        {
            writer.WriteStartElement("Style");
            writer.WriteAttributeString("TargetType", style.TargetType.ToString());

            // Write setters
            if (style.Setters.Count > 0)
            {
                writer.WriteStartElement("Setters");
                foreach (Setter setter in style.Setters)
                {
                    // If it's control template, output as a polyline
                    if (setter.Value != null && setter.Value.GetType() == typeof(ControlTemplate))
                    {
                        ControlTemplate template = setter.Value as ControlTemplate;
                        writer.WriteStartElement("Setter");
                        writer.WriteStartElement("Setter.Value");
                        writer.WriteStartElement("ControlTemplate");
                        writer.WriteAttributeString("TargetType", template.TargetType.ToString());

                        // We only handle TraceSegment, or segments, currently.
                        if (template.TargetType == typeof(TraceSegment))
                        {
                            TraceSegmentTemplateXml(element, writer, template);
                        }

                        writer.WriteEndElement();   // ControlTemplate
                        writer.WriteEndElement();   // Setter.Value
                        writer.WriteEndElement();   // Setter
                    }
                    else if (setter.Value != null && setter.Value.GetType() == typeof(Style))
                    {
                        writer.WriteStartElement("Setter");
                        writer.WriteStartElement("Setter.Value");
                        // Nested styles are written recursively in the same shape.
                        WriteStyleXml(element, writer, (Style)setter.Value);
                        writer.WriteEndElement();   // Setter.Value
                        writer.WriteEndElement();   // Setter
                    }
                    else
                    {
                        // The dependency property name is the key to generate a serializable string.
                        string prop = GetDependancyPropertyName(style.TargetType, setter.Property);
                        // A setter whose property is not a public static field of TargetType or
                        // one of its base types gets no name and is left out.
                        if (!String.IsNullOrEmpty(prop))
                        {
                            writer.WriteStartElement("Setter");
                            writer.WriteAttributeString("Property", prop);

                            // If type is SolidColorBrush, retrieve its color info instead.
                            if (setter.Value != null && setter.Value.GetType() == typeof(SolidColorBrush))
                            {
                                // Color.ToString gives #AARRGGBB, for example #FF0000FF for opaque
                                // blue.
                                writer.WriteAttributeString("Value", ((SolidColorBrush)(setter.Value)).Color.ToString());
                            }
                            else
                            {
                                // Other values are converted with the invariant culture; a null
                                // value becomes an empty string.
                                writer.WriteAttributeString("Value", Convert.ToString(setter.Value, CultureInfo.InvariantCulture));
                            }

                            writer.WriteEndElement();   // Setter
                        }
                    }
                }

                writer.WriteEndElement();   // Setters
            }
            writer.WriteEndElement();   // Style
        }

        // Generate Xml string for a segment.
        private static void TraceSegmentTemplateXml(FrameworkElement element, XmlWriter writer, ControlTemplate template)
        {
            writer.WriteStartElement("Polyline");

            // Find the TraceSegment instance
            TraceSegment segment = FindTraceSegment(element, template);
            // Stroke data comes from a live TraceSegment in the element's visual tree that uses
            // this exact template. If none is found, the Polyline element is written without
            // attributes.
            if (segment != null)
            {
                Polyline polyline = FindVisualChild<Polyline>(segment);
                if (polyline != null)
                {
                    writer.WriteAttributeString("Stroke",
                        ((SolidColorBrush)(polyline.Stroke)).Color.ToString());

                    writer.WriteAttributeString("StrokeThickness",
                        Math.Round((polyline.StrokeThickness), 2).ToString(CultureInfo.InvariantCulture));

                    // Omitted for solid lines, where the dash array is null or empty.
                    if (polyline.StrokeDashArray != null && polyline.StrokeDashArray.Count > 0)
                    {
                        writer.WriteAttributeString("StrokeDashArray",
                            DoubleCollectionToString(polyline.StrokeDashArray));
                    }
                }
            }

            writer.WriteEndElement();   // Polyline
        }

        // Retrieve the DP name so we can display it in XML.
        private static string GetDependancyPropertyName(Type targetType, DependencyProperty prop)
        {
            // Go through the class hierarchy.
            for (Type currentType = targetType; currentType != null; currentType = currentType.BaseType)
            {
                // Go through the public static members.
                foreach (FieldInfo fi in currentType.GetFields(BindingFlags.Static | BindingFlags.Public | BindingFlags.GetField))
                {
                    // If the field implements IDependencyProperty, 
                    // then check whether we have been given that property.
                    if (typeof(DependencyProperty).IsAssignableFrom(fi.FieldType) &&
                        (DependencyProperty)fi.GetValue(null) == prop)
                    {   // Fast: Get the IDependencyProperty object,
                        // extract its name, and return it.
                        string[] element_parts = fi.ToString().Split(' ');
                        // FieldInfo.ToString gives "<type> <name>", for example
                        // "System.Windows.DependencyProperty FillProperty". The last token is the
                        // field name, and removing the 8-character suffix gives "Fill".
                        string element = element_parts[element_parts.Length - 1];

                        if (element.EndsWith(("Property"), StringComparison.Ordinal))
                        {
                            element = element.Substring(0, element.Length - 8);  // remove 'Property'
                        }

                        return element;
                    }
                }
            }
            // Null makes the caller drop the setter.
            return null;
        }

        // Find a visual child in a FrameworkElement
        private static childItem FindVisualChild<childItem>(DependencyObject obj) where childItem : DependencyObject
        {
            // Depth-first search returning the first descendant of type childItem in child order;
            // obj itself is not tested.
            for (int i = 0; i < VisualTreeHelper.GetChildrenCount(obj); i++)
            {
                DependencyObject child = VisualTreeHelper.GetChild(obj, i);
                if (child != null && child is childItem)
                    return (childItem)child;
                else
                {
                    childItem childOfChild = FindVisualChild<childItem>(child);
                    if (childOfChild != null)
                        return childOfChild;
                }
            }
            return null;
        }

        private static TraceSegment FindTraceSegment(DependencyObject obj, ControlTemplate controlTemplate)
        {
            // Same depth-first search, matching a TraceSegment whose current Template is this
            // exact template instance.
            for (int i = 0; i < VisualTreeHelper.GetChildrenCount(obj); i++)
            {
                DependencyObject child = VisualTreeHelper.GetChild(obj, i);
                TraceSegment segment = child as TraceSegment;
                if (segment != null && ((segment.Template) == controlTemplate))
                    return (TraceSegment)segment;
                else
                {
                    TraceSegment childOfChild = FindTraceSegment(child, controlTemplate);
                    if (childOfChild != null)
                        return childOfChild;
                }
            }
            return null;
        }

        // Convert a double collection to a space-separated string.
        private static string DoubleCollectionToString(DoubleCollection doubleCollection)
        {
            string collection = string.Empty;
            foreach (double n in doubleCollection)
            {
                // Example: {4, 2} becomes "4 2"; Trim drops the trailing space.
                collection = collection + n.ToString(CultureInfo.InvariantCulture) + " ";
            }
            return collection.Trim();
        }
        #endregion
    }
}
