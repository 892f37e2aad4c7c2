/*
 * Rewrites XAML as an XDocument on its way between the application and XamlWriter or XamlReader.
 * Parse finds the XML namespace and prefix currently used by five fixed types plus any caller
 * types. It then strips the format-version attribute, unused clr-namespace declarations, Label
 * elements and Child attributes. Next it redeclares each prefix with a clr-namespace naming the
 * type's assembly and version and moves the matching elements into it. Finally it loads the result
 * with XamlReader. Save applies the same Label and Child stripping to XamlWriter output.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Windows.Markup;
using System.Xml;
using System.Xml.Linq;

namespace OSIsoft.PINotifications.Formatting
{
    /// <summary>
    /// Patch XAML namespace inconsistencies.
    /// </summary>
    /// <remarks>
    /// XamlWriter gives us XAML with inconsistencies that need patching. 
    /// 1) XamlWriter always assigns arbitrary namespace prefixes, e.g., "d1", "d2", ..., in a non-deterministic order.
    ///    The namespace and prefix names we want are already in our schemas. We want XamlWriter to write XAML using these namespace names, which it can't do. 
    /// 2) XamlWriter gives every type in a defined assembly the same namespace name "clr-namespace:A.B;assembly=C", where A.B is the namespace, and C is the assembly. 
    ///    We want unique XML namespace names in schemas, and we can't change the ones we already used. We need to change "clr-namespace:A.B;assembly=C" to a namespace we did use. 
    /// </remarks>
    internal static class XamlFixups
    {
        #region Methods

        #region Public

        /// <summary>
        /// Maps only StandardTypes, adds no extra internal types to the reader and writes no copy
        /// of the rewritten XML.
        /// </summary>
        public static object Parse(string xaml)
        {
            return Parse(xaml, null, null);
        }

        /// <summary>
        /// Namespace mappings are captured from the untouched document first, so the old names are
        /// known before anything is removed or renamed. modDocWriter, when given, receives the same
        /// rewritten XML that is loaded and is not disposed here. Malformed XML throws from
        /// XDocument.Parse.
        /// </summary>
        public static object Parse(string xaml, Type[] typesToMap, XmlWriter modDocWriter)
        {
            XDocument doc = XDocument.Parse(xaml);

            HashSet<NodeWithNamespace> nodesWithNamespace = new HashSet<NodeWithNamespace>();
            // Seeded with StandardTypes, so caller types that repeat them are processed only once.
            HashSet<Type> allTypes = new HashSet<Type>(StandardTypes);

            if (typesToMap != null)
            {
                foreach (Type t in typesToMap)
                {
                    allTypes.Add(t);
                }
            }

            foreach (Type t in allTypes)
            {
                var nodeWithNamespace = GetNamespaceInfoForType(doc, t);
                if (nodeWithNamespace != null)
                {
                    nodesWithNamespace.Add(nodeWithNamespace);
                }
            }

            // Remove the format version attribute from the root element.
            List<XAttribute> deadAttributes = new List<XAttribute>();

            // Attributes are collected here and removed later, so the tree is not changed while
            // Attributes() is being enumerated.
            foreach (XAttribute xa in doc.Root.Attributes())
            {
                if (xa.Name.LocalName == "ANXamlFormatProcessor.ANXamlFormatVersion")
                {
                    deadAttributes.Add(xa);
                }
            }

            // Look for declared namespaces that are no longer used.
            foreach (XAttribute xa in doc.Root.Attributes())
            {
                // Only clr-namespace declarations are candidates. One is dropped when no
                // descendant element's namespace equals its value; the root element and attributes
                // are not counted as uses.
                if (xa.Name.Namespace == XNamespace.Xmlns && xa.Value.Contains("clr-namespace") && doc.Root.Descendants().FirstOrDefault(n => n.Name.NamespaceName == xa.Value) == null)
                {
                    deadAttributes.Add(xa);
                }
            }

            foreach (XAttribute node in deadAttributes)
            {
                node.Remove();
            }

            // Remove non-desirable.
            RemoveUndesirableAttributes(doc);
            RemoveUndesirableElements(doc);

            // For each mapping the existing prefix is redeclared on the root with the new value,
            // and every descendant element still in the old namespace is moved into it. Attributes
            // keep their namespaces.
            foreach (NodeWithNamespace nodeWithNamespace in nodesWithNamespace)
            {
                XNamespace newNs = nodeWithNamespace.NewNamespace;
                XNamespace oldNs = nodeWithNamespace.OldNamespace;

                // Declare new namespace and prefix names.
                doc.Root.SetAttributeValue(XNamespace.Xmlns + nodeWithNamespace.Prefix, nodeWithNamespace.NewNamespace);

                // Move elements to the new namespace names.
                foreach (var e in doc.Root.Descendants().Where(e => e.Name.Namespace == oldNs))
                {
                    e.Name = newNs + e.Name.LocalName;
                }
            }

            // XmlWriter.Create leaves the stream open by default, so disposing the writer flushes
            // its output into ms, which is then rewound for XamlReader.
            using (var ms = new MemoryStream())
            {
                using (var writer = XmlWriter.Create(ms))
                {
                    doc.WriteTo(writer);

                    if (modDocWriter != null)
                    {
                        doc.WriteTo(modDocWriter);
                    }
                }

                // Only typesToMap reach the mapper; StandardTypes are renamed but are not added to
                // its allow-list of internal types.
                ParserContext context = new ParserContext
                {
                    XamlTypeMapper = new InternalTypeMapper(typesToMap)
                };

                ms.Position = 0;

                return XamlReader.Load(ms, context);
            }
        }

        /// <summary>
        /// Unlike Parse, keeps whitespace and leaves XamlWriter's namespace prefixes as they are;
        /// only Label elements and Child attributes are removed.
        /// </summary>
        public static string Save(Object obj)
        {
            XDocument doc = XDocument.Parse(XamlWriter.Save(obj), LoadOptions.PreserveWhitespace);
            RemoveUndesirableAttributes(doc);
            RemoveUndesirableElements(doc);
            return doc.ToString(SaveOptions.DisableFormatting);
        }

        /// <summary>
        /// Collects first and removes afterwards, so Descendants() is never enumerated while the
        /// tree changes.
        /// </summary>
        private static void RemoveUndesirableElements(XDocument doc)
        {
            List<XElement> undesiredElements = new List<XElement>();
            foreach (var element in doc.Descendants())
            {
                if (IsRemovableElement(element))
                {
                    undesiredElements.Add(element);
                }
            }

            foreach (var element in undesiredElements)
            {
                element.Remove();
            }
        }

        private static void RemoveUndesirableAttributes(XDocument doc)
        {
            List<XAttribute> undesiredAttributes = new List<XAttribute>();
            foreach (var element in doc.Descendants())
            {
                foreach (var attribute in element.Attributes())
                {
                    if (IsRemovableAttribute(attribute))
                    {
                        undesiredAttributes.Add(attribute);
                    }
                }
            }

            foreach (var attribute in undesiredAttributes)
            {
                attribute.Remove();
            }
        }

        /// <summary>
        /// The root is never removed because its Parent is null. Any other element whose local name
        /// is Label, in any namespace, is removed.
        /// </summary>
        private static bool IsRemovableElement(XElement element)
        {
            if (element == null || element.Parent == null)
            {
                return false;
            }

            if (element.Name.LocalName == "Label")
            {
                return true;
            }

            return false;
        }

        /// <summary>
        /// Matches an attribute named Child in any namespace, but only while it is attached to an
        /// element.
        /// </summary>
        private static bool IsRemovableAttribute(XAttribute attribute)
        {
            if (attribute == null || attribute.Parent == null)
            {
                return false;
            }

            if (attribute.Name.LocalName == "Child")
            {
                return true;
            }

            return false;
        }


        #endregion

        #region Private    

        /// <summary>
        /// Matches elements by local name only, so any element named like the type counts
        /// regardless of namespace. Returns null when there is none, and Single throws
        /// InvalidOperationException if the matches span more than one namespace.
        /// </summary>
        private static NodeWithNamespace GetNamespaceInfoForType(XDocument doc, Type localType)
        {
            string localName = localType.Name;

            // Look for a node with the given type in all namespaces
            List<XElement> nodes = doc.Descendants().Where(e => e.Name.LocalName == localName).ToList();
            if (nodes.Count == 0)
            {
                return null;
            }

            XNamespace ns = nodes
                .Select(n => n.Name.Namespace)
                .Distinct()
                .Single();
            // GetPrefixOfNamespace returns null when the root has no prefix for the namespace, for
            // example when it is the default namespace.
            string prefix = doc.Root.GetPrefixOfNamespace(ns);

            // A type in namespace A.B from an assembly named C with version V gives
            // "clr-namespace:A.B;assembly=C,Version=V".
            string newNamespace = $"clr-namespace:{localType.Namespace};assembly={localType.Assembly.GetName().Name},Version={localType.Assembly.GetName().Version.ToString()}";

            return new NodeWithNamespace
            {
                OldNamespace = ns.NamespaceName,
                Prefix = prefix,
                NewNamespace = newNamespace
            };            
        }

        #endregion

        /// <summary>
        /// Maps an old XML namespace and its prefix to the new clr-namespace. Equals compares all
        /// three strings, so identical mappings collapse into one entry in Parse's HashSet.
        /// </summary>
        private class NodeWithNamespace
        {
            public string Prefix { get; set; }

            public string OldNamespace { get; set; }

            public string NewNamespace { get; set; }

            public override int GetHashCode()
            {
                return unchecked((17 * 23 + Prefix?.GetHashCode() ?? 0) * 23 + OldNamespace.GetHashCode()) * 23 + NewNamespace.GetHashCode();
            }

            public override bool Equals(object obj)
            {
                if (obj is NodeWithNamespace nwn)
                {
                    return Prefix == nwn.Prefix && OldNamespace == nwn.OldNamespace && NewNamespace == nwn.NewNamespace;
                }

                return false;
            }
        }
        /// <summary>
        /// Starts from an empty list of assembly names. It allows an internal type when
        /// AdditionalAllowedTypes contains it and otherwise defers to the base decision.
        /// </summary>
        private class InternalTypeMapper : XamlTypeMapper
        {
            private static readonly string[] Empty = new string[0];
            /// <summary>
            /// A null array gives an empty allow-list.
            /// </summary>
            public InternalTypeMapper(params Type[] internalTypes) : base(Empty)
            {
                if (internalTypes == null)
                {
                    this.AdditionalAllowedTypes = new List<Type>();
                }
                else
                {
                    this.AdditionalAllowedTypes = new List<Type>(internalTypes);
                }
            }

            public IReadOnlyList<Type> AdditionalAllowedTypes { get; }

            protected override bool AllowInternalType(Type type)
            {
                if (AdditionalAllowedTypes.Contains(type))
                {
                    return true;
                }

                return base.AllowInternalType(type);
            }
        }

        private static readonly Type[] StandardTypes = new Type[] {
                typeof(OSIsoft.AN.Notification.ANInlineContent),
                typeof(OSIsoft.AN.Notification.ANLinkInlineContent),
                typeof(OSIsoft.AN.UI.WPF.LinkParameters),
                typeof(OSIsoft.AN.UI.WPF.LinkParamDataList),
                typeof(OSIsoft.AN.UI.WPF.LinkParamData)
            };
        #endregion
    }
}
