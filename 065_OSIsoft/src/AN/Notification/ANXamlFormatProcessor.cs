using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Text;
using System.Web;
using System.Windows;
using System.Windows.Documents;
using System.Windows.Markup;
using System.Xml;
using NLog;
using NLog.Fluent;
using OSIsoft.PINotifications.Formatting;
using Newtonsoft.Json;

namespace OSIsoft.AN.Notification
{
    /// Helper class for processing content items embedded in XAML strings.
    public static class ANXamlFormatProcessor
    {
        /// The ANSDK namespace mapping to the PINotifications.Formatting namespace.
        private const string _ANSDKNamespaceUri = @"clr-namespace:OSIsoft.AN.Notification;assembly=OSIsoft.PINotifications.Formatting";

        /// Custom namespace tag name for the AN inline content.
        private static readonly string ANInlineContentName = "ANInlineContent";

        /// <summary>
        /// Current logging interface instance.
        /// </summary>
        private static readonly Logger _Logger = LogManager.GetCurrentClassLogger();

        /// Current ANXamlFormat version.
        public const int CurrentANXamlFormatVersion = 1;

        /// Formatter for Link content.
        private static IFormatProvider _linkFormatter = new XamlTextFormatter();

        /// Format string for Link content.
        private const string _linkFormatString = "<Hyperlink xmlns=\"http://schemas.microsoft.com/winfx/2006/xaml/presentation\" NavigateUri=\"{1:X}\">{0:X}</Hyperlink>";

        /// Formatter for embedded Image content.
        private static IFormatProvider _imageFormatter = new XamlTextFormatter();

        /// Format string for embedded Image content.
        private const string _imageFormatString = "<Image xmlns=\"http://schemas.microsoft.com/winfx/2006/xaml/presentation\" Source=\"{0:X}\" />";

        /// Displays exception raised by retrieving value of a result
        private const string _exceptionFormatString = "{0:E}";

        /// The thread pool
        private static readonly DispatcherThreadPool _dispatcherPool;

        /// A property for use in supporting backwards compatibility for A5 documents (v0)
        public static readonly DependencyProperty ANXamlFormatVersionProperty = DependencyProperty.RegisterAttached("ANXamlFormatVersion", typeof(int), typeof(ANXamlFormatProcessor), new PropertyMetadata(0));

        /// <summary>
        /// Serializable property for holding format settings required when processing the field value.
        /// </summary>
        public static readonly DependencyProperty ANXamlFormatSettingsProperty = DependencyProperty.RegisterAttached("ANXamlFormatSettings", typeof(string), typeof(ANXamlFormatProcessor));

        /// <summary>
        /// Serializable property for holding extended properties required when processing the field value.
        /// </summary>
        public static readonly DependencyProperty ANXamlExtendedPropertiesProperty = DependencyProperty.RegisterAttached("ANXamlExtendedProperties", typeof(string), typeof(ANXamlFormatProcessor));

        /// <summary>
        /// Initializes static members of the <see cref="ANXamlFormatProcessor"/> class.
        /// </summary>
        static ANXamlFormatProcessor()
        {
            // At least two workers, otherwise twice the core count; a 4-core host gets 8 threads.
            // The pool starts once per process, when the type is first touched.
            int numThreads = Math.Max(2, (2 * Environment.ProcessorCount));
            _Logger.Debug("Using {0} threads for processing thread pool", numThreads);
            _dispatcherPool = new DispatcherThreadPool(numThreads, "ANXamlFormatProcessor");
            _dispatcherPool.Start();
        }

        /// <summary>
        /// Gets the current ANXamlFormat version of the dependency object
        /// </summary>
        /// <param name="d">The DependencyObject.</param>
        /// <returns>The current AN xaml format version used by the dependency object</returns>
        public static int GetANXamlFormatVersion(DependencyObject d)
        {
            // The default of 0 is what a document that never set the version reads back, so
            // unmarked documents count as v0.
            return (int)d.GetValue(ANXamlFormatVersionProperty);
        }

        /// <summary>
        /// Sets the ANXamlFormat version of the dependency object
        /// </summary>
        /// <param name="d">The DependencyObject.</param>
        /// <param name="i">The ANXamlFormat version</param>
        public static void SetANXamlFormatVersion(DependencyObject d, int i)
        {
            d.SetValue(ANXamlFormatVersionProperty, i);
        }

        /// <summary>
        /// Sets the flow document to the current ANXamlFormat version.
        /// </summary>
        /// <param name="flowDocument">The flow document.</param>
        public static void SetANXamlFormatToCurrentVersion(FlowDocument flowDocument)
        {
            flowDocument.SetValue(ANXamlFormatVersionProperty, CurrentANXamlFormatVersion);
        }

        /// <summary>
        /// Determines whether dependency object should be serialized
        /// </summary>
        /// <param name="d">The DependencyObject.</param>
        /// <returns>A boolean defining if the got property should be serialized</returns>
        public static bool ShouldSerializeANXamlFormatVersion(DependencyObject d)
        {
            // Only the FlowDocument root carries the version when saved; inner elements skip it
            // even when a value is set.
            return d is FlowDocument;
        }

        /// <summary>
        /// Gets the ANXamlFormat settings of the dependency object
        /// </summary>
        /// <param name="d">The DependencyObject.</param>
        /// <returns>The value stored in the ANXamlFormatSettings dependency property</returns>
        public static string GetANXamlFormatSettings(DependencyObject d)
        {
            return (string)d.GetValue(ANXamlFormatSettingsProperty);
        }

        /// <summary>
        /// Sets the ANXamlFormat settings on the dependency object
        /// </summary>
        /// <param name="d">The DependencyObject.</param>
        /// <param name="value">The settings to store on the dependency object</param>
        public static void SetANXamlFormatSettings(DependencyObject d, string value)
        {
            d.SetValue(ANXamlFormatSettingsProperty, value);
        }

        /// <summary>
        /// Determines whether dependency object should be serialized
        /// </summary>
        /// <param name="d">The DependencyObject.</param>
        /// <returns>A boolean defining if the got property should be serialized</returns>
        public static bool ShouldSerializeANXamlFormatSettings(DependencyObject d)
        {
            // Settings are written out for any content element (Run, Span, Paragraph and so on)
            // but not for visual FrameworkElements.
            return d is FrameworkContentElement;
        }

        /// <summary>
        /// Gets the ANXamlFormat extended properties of the dependency object
        /// </summary>
        /// <param name="d">The DependencyObject.</param>
        /// <returns>The value stored in the ANXamlExtendedPropertiesProperty dependency property</returns>
        public static string GetANXamlExtendedProperties(DependencyObject d)
        {
            return (string)d.GetValue(ANXamlExtendedPropertiesProperty);
        }

        /// <summary>
        /// Sets the ANXamlFormat extended properties on the dependency object
        /// </summary>
        /// <param name="d">The DependencyObject.</param>
        /// <param name="value">The extended properties to store on the dependency object</param>
        public static void SetANXamlExtendedProperties(DependencyObject d, string value)
        {
            d.SetValue(ANXamlExtendedPropertiesProperty, value);
        }

        /// <summary>
        /// Determines whether to serialize an <see cref="ANXamlExtendedPropertiesProperty"/>.
        /// </summary>
        /// <param name="d">The dependency object.</param>
        /// <returns><see langword="true" /> if <see cref="ANXamlExtendedPropertiesProperty"/> needs to be serialized; otherwise, <see langword="false" />.</returns>
        public static bool ShouldSerializeANXamlExtendedProperties(DependencyObject d)
        {
            return d is FrameworkContentElement;
        }

        /// <summary>
        /// Enumerates the content items within a XAML string.
        /// </summary>
        /// <param name="xamlText">The xaml text.</param>
        /// <returns>list of content objects</returns>
        /// <exception cref="System.Xml.XmlException">If reader encounters a malformed XML structure.</exception>
        public static IEnumerable<ContentEvaluationInfo> EnumerateContentItems(string xamlText)
        {
            // Null or empty text gives an empty sequence without creating a reader. Any other text
            // is read lazily, so an XmlException only surfaces while the caller enumerates.
            return string.IsNullOrEmpty(xamlText) ? Enumerable.Empty<ContentEvaluationInfo>() : EnumerateContentItemsInternal(xamlText);
        }

        /// <summary>
        /// Helper method for retrieving content from a xaml string
        /// </summary>
        /// <param name="xamlText">Text with content within it</param>
        /// <returns>list of content objects</returns>
        private static IEnumerable<ContentEvaluationInfo> EnumerateContentItemsInternal(string xamlText)
        {
            using (StringReader sr = new StringReader(xamlText))
            using (XmlReader xr = XmlReader.Create(sr))
            {
                while (xr.Read())
                {
                    if (xr.NodeType == XmlNodeType.Element && xr.LocalName == ANInlineContentName)
                    {
                        ContentEvaluationInfo evalInfo;
                        try
                        {
                            // If the id does not parse, or the guid is missing or malformed, that
                            // item is skipped without a trace instead of ending the whole
                            // enumeration.
                            int propertyId = int.Parse(xr.GetAttribute("ContentProperty"));
                            Guid contentID = new Guid(xr.GetAttribute("ContentID"));
                            string contentName = xr.GetAttribute("PersistedContentName");

                            evalInfo = new ContentEvaluationInfo { Id = contentID, Name = contentName, PropertyId = propertyId };
                        }
                        catch
                        {
                            continue;
                        }

                        // Yielding from inside the using blocks keeps the reader open until the
                        // caller finishes or disposes the enumerator.
                        yield return evalInfo;
                    }
                }
            }
        }

        /// <summary>
        /// Returns a list of ContentEvaultion types with property type 3012 (embedded image).
        /// </summary>
        /// <param name="xamlText">The xaml text.</param>
        /// <returns>A list of ContentEvaluation types</returns>
        public static IList<ContentEvaluationInfo> GetEmbeddedImageAttributeContents(string xamlText)
        {
            List<ContentEvaluationInfo> embeddedImageContents = new List<ContentEvaluationInfo>();
            foreach (var content in ANXamlFormatProcessor.EnumerateContentItems(xamlText))
            {
                // Only items with a persisted name are returned, so unnamed image placeholders are
                // left out.
                if (content.PropertyId == 3012 && !string.IsNullOrEmpty(content.Name))
                {
                    embeddedImageContents.Add(content);
                }
            }

            return embeddedImageContents;
        }

        /// <summary>
        /// Copy current node content from reader to writer
        /// </summary>
        /// <param name="reader">XML Reader</param>
        /// <param name="writer">XML Writer</param>
        public static void CopyNode(XmlReader reader, XmlWriter writer)
        {
            switch (reader.NodeType)
            {
                case XmlNodeType.Element:
                    // Prefix and namespace are both passed, so the element keeps the form it had
                    // in the source.
                    writer.WriteStartElement(reader.Prefix, reader.LocalName, reader.NamespaceURI);
                    writer.WriteAttributes(reader, false);
                    // An empty element such as <Run/> gives no EndElement node, so it must be
                    // closed here. Other elements are closed when their EndElement arrives.
                    if (reader.IsEmptyElement)
                    {
                        writer.WriteEndElement();
                    }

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
                case XmlNodeType.XmlDeclaration:
                    // An XmlDeclaration is copied through the processing-instruction writer, which
                    // can only be done before any other output has been written.
                    writer.WriteProcessingInstruction(reader.Name, reader.Value);
                    break;
                case XmlNodeType.DocumentType:
                    writer.WriteDocType(reader.Name, reader.GetAttribute("PUBLIC"), reader.GetAttribute("SYSTEM"), reader.Value);
                    break;
                case XmlNodeType.Comment:
                    writer.WriteComment(reader.Value);
                    break;
                case XmlNodeType.EndElement:
                    writer.WriteFullEndElement();
                    break;
            }
        }

        /// <summary>
        /// Convert formatted AN XAML to standard XAML on an STA thread to prevent blocking the calling thread.
        /// </summary>
        /// <param name="xamlString">Raw AN-specific XAML format</param>
        /// <param name="contentResolver">Resolver to retrieve AN Element Attribute values via content ID / contentName</param>
        /// <param name="formatSettings">AN-specific format settings (e.g. units of measure, time/date/dateTime)</param>
        /// <returns>Standard XAML string</returns>
        public static string ConvertRawXamlToProcessedXamlOnSTAThread(string xamlString, IANContentResolver contentResolver, ANFormatSettings formatSettings)
        {
            // The conversion blocks until a pool thread returns the result. The work is handed to
            // the pool so that XamlReader.Parse runs on a dispatcher thread and not on the
            // caller's thread.
            return _dispatcherPool.Invoke(() => ConvertRawXamlToProcessedXaml(xamlString, contentResolver, formatSettings));
        }

        /// <summary>
        /// Convert formatted AN XAML to standard XAML
        /// </summary>
        /// <param name="xamlString">Raw AN-specific XAML format</param>
        /// <param name="contentResolver">Resolver to retrieve AN Element Attribute values via content ID / contentName</param>
        /// <param name="formatSettings">AN-specific format settings (e.g. units of measure, time/date/dateTime)</param>
        /// <returns>Standard XAML string</returns>
        private static string ConvertRawXamlToProcessedXaml(string xamlString, IANContentResolver contentResolver, ANFormatSettings formatSettings)
        {
            // The settings are copied before defaults are filled in, so the caller's object is
            // never changed and concurrent calls sharing it do not affect each other.
            formatSettings = new ANFormatSettings(formatSettings);
            
            // Provider and format string are replaced together, so a caller's custom provider is
            // used only when its format string is set as well.
            if (string.IsNullOrEmpty(formatSettings.LinkFormatString))
            {
                formatSettings.LinkFormatProvider = _linkFormatter;
                formatSettings.LinkFormatString = _linkFormatString;
            }

            if (string.IsNullOrEmpty(formatSettings.ImageFormatString))
            {
                formatSettings.ImageFormatProvider = _imageFormatter;
                formatSettings.ImageFormatString = _imageFormatString;
            }

            // if the exceptionFormatString is not set, use the default formatter
            if (string.IsNullOrEmpty(formatSettings.ExceptionFormatString))
            {
                // Because this provider needs the resolver's context properties, a new one is
                // built for every call instead of sharing a static.
                formatSettings.ExceptionFormatProvider = new LogAndInsertErrorTextFormatter(LocalizedResources.E_RetrievingContentResult, contentResolver.ContextProperties);
                formatSettings.ExceptionFormatString = _exceptionFormatString;
            }

            using (StringReader sr = new StringReader(xamlString))
            using (XmlTextReader xtr = new XmlTextReader(sr))
            {
                // With no resolver, external DTDs or entities named in the template are never
                // fetched while reading.
                xtr.XmlResolver = null;
                StringBuilder sb = new StringBuilder();
                using (StringWriter sw = new StringWriter(sb))
                using (XmlTextWriter xtw = new XmlTextWriter(sw))
                {
                    // Parsing starts at version 0 and only changes if a FlowDocument element
                    // declares another version.
                    ProcessXaml(xtr, xtw, contentResolver, formatSettings, 0);
                }

                return sb.ToString();
            }
        }

        /// <summary>
        /// Reads the xaml and processes the embedded content.
        /// </summary>
        /// <param name="reader">XML Reader.</param>
        /// <param name="writer">XML Writer.</param>
        /// <param name="contentResolver">Content Resolver.</param>
        /// <param name="formatSettings">The Format Settings.</param>
        /// <param name="version">The ANXamlFormat version</param>
        private static void ProcessXaml(XmlReader reader, XmlWriter writer, IANContentResolver contentResolver, ANFormatSettings formatSettings, int version)
        {
            // The version is passed by value. A FlowDocument element met later changes it only for
            // the rest of this loop.
            while (reader.Read())
            {
                // Process inline and link content found as embedded elements inline with the text.
                if (reader.LocalName == ANInlineContentName || reader.LocalName == "ANLinkInlineContent")
                {
                    // Only and element can have an XML sub-tree
                    if (reader.NodeType == XmlNodeType.Element)
                    {
                        // ReadSubtree keeps ProcessContent inside the placeholder element. After
                        // the subtree reader closes, the outer reader sits on the element's end,
                        // so the outer Read moves past it.
                        using (XmlReader elementReader = reader.ReadSubtree())
                        {
                            ProcessContent(elementReader, writer, contentResolver, formatSettings, version);

                            // Closing the sub-tree reader positions the parent reader at the end of the element.
                            elementReader.Close();
                        }
                    }
                }
                else
                {
                    // Search for the FlowDocument element that will specify the version
                    if (reader.LocalName == typeof(FlowDocument).Name && reader.NodeType == XmlNodeType.Element)
                    {
                        var versionAttribute = reader.GetAttribute(ANXamlFormatVersionProperty.OwnerType.Name + "." + ANXamlFormatVersionProperty.Name, _ANSDKNamespaceUri);
                        if (!string.IsNullOrEmpty(versionAttribute))
                        {
                            // If the value does not parse, TryParse sets version to 0 and does not
                            // keep the earlier value.
                            int.TryParse(versionAttribute, out version);
                        }
                    }

                    // Copy the node as is
                    CopyNode(reader, writer);
                }
            }
        }

        /// <summary>
        /// Process an inline or link element
        /// </summary>
        /// <param name="reader"></param>
        /// <param name="writer"></param>
        /// <param name="contentResolver"></param>
        /// <param name="formatSettings"></param>
        /// <param name="version"></param>
        private static void ProcessContent(XmlReader reader, XmlWriter writer, IANContentResolver contentResolver, ANFormatSettings formatSettings, int version)
        {
            // The first Read puts the subtree reader on the placeholder element itself, where its
            // attributes can be read.
            if (reader.Read())
            {
                Guid contentId = Guid.Empty;
                int propertyId = -1;
                bool isOpenElement = false;

                try
                {
                    string contentString;
                    if (reader.LocalName == ANInlineContentName)
                    {
                        contentString = GetContentString(reader, contentResolver, formatSettings);                        
                    }
                    else
                    {
                        XmlNode linkNode = new XmlDocument().ReadNode(reader);
                        XmlReader linkReader = new XmlNodeReader(linkNode);
                        linkReader.Read();
                        contentString = GetLinkContentString(linkReader, contentResolver, formatSettings);
                        reader = new XmlNodeReader(linkNode);
                        reader.Read();
                    }

                    // This may write an opening Span. The finally block closes it even when
                    // resolving or writing fails partway, so the output stays well-formed.
                    isOpenElement = WriteInlineContent(reader, writer, contentString);
                }
                catch (Exception ex)
                {
                    // a generic error in processing the content property retrieval occurred.
                    writer.WriteString(LocalizedResources.E_InsertingContentResult);

                    // Failures are logged at trace level only. contentId and propertyId are never
                    // set here, so the message always shows an empty guid and -1.
                    if (_Logger.IsTraceEnabled)
                    {
                        _Logger.Trace()
                               .Exception(ex)
                               .Message("Error inserting result while processing ContentID '{0}' Property {1}", contentId, propertyId)
                               .Properties(contentResolver.ContextProperties)
                               .Write();
                    }

                }
                finally
                {
                    // close the previously opened open inline element
                    if (isOpenElement)
                    {
                        // After an error, the error text ends up inside the Span that was opened
                        // and keeps its styling.
                        writer.WriteEndElement();
                    }
                }
            }
        }
        
        /// <summary>
        /// Build the content evaluation info object from the ANInlineContent xml and resolve it to a string
        /// </summary>
        /// <param name="reader"></param>
        /// <param name="contentResolver"></param>
        /// <param name="formatSettings"></param>
        private static string GetContentString(XmlReader reader, IANContentResolver contentResolver, ANFormatSettings formatSettings)
        {
            // A missing or malformed ContentID or ContentProperty throws here. ProcessContent
            // catches it and writes the error text in its place.
            ContentEvaluationInfo contentInfo = new ContentEvaluationInfo
            {
                Id = new Guid(reader.GetAttribute("ContentID")),
                PropertyId = Convert.ToInt32(reader.GetAttribute("ContentProperty")),
                Name = reader.GetAttribute("PersistedContentName")};

            // get the content as a string
            string contentString = contentResolver.GetFormattedResult(contentInfo, formatSettings) ?? string.Empty;

            return contentString;
        }

        /// <summary>
        /// Build the xaml for a link text and hyperlink, wrap with the linkinlineelement, and assign all formats from the xml
        /// </summary>
        /// <param name="reader">XML Reader</param>
        /// <param name="contentResolver">Content Resolver</param>
        /// <param name="formatSettings">The Format Settings</param>
        private static string GetLinkContentString(XmlReader reader, IANContentResolver contentResolver, ANFormatSettings formatSettings)
        {
            // write the link to xaml, and wrap it in a link element
            // Read the link type and whether or not to format the content, instead of standard format as a web url
            string ContentType = reader.GetAttribute("LinkContentType");
            string LinkText = reader.GetAttribute("LinkText");

            // as plain text
            if (ContentType == "DisplayName")
            {
                // return the formatted text part
                return formatSettings.FormatObject(LinkText);
            }

            string encodedParameters = string.Empty;

            // read the link type, and based on type, construct the appropriate link
            string LinkType = reader.GetAttribute("LinkType");
            // Anything other than File is treated as an address-based link, including Web and any
            // other type value.
            if (LinkType != "File")
            {
                string LinkAddress = reader.GetAttribute("LinkAddress");

                // get the link parameters
                while (reader.Read() && reader.LocalName != "LinkParamData")
                {
                }

                if (reader.LocalName == "LinkParamData")
                {
                    List<string> parameters = new List<string>();
                    do
                    {
                        var name = reader.GetAttribute("Name");
                        // "{}" is removed before deserializing. A missing ParamInfo attribute
                        // throws here.
                        var contentInfo = JsonConvert.DeserializeObject<LinkContentEvaluationInfo>(reader.GetAttribute("ParamInfo").Replace("{}", ""));

                        string value = string.Empty;

                        // content evaluation
                        if (contentInfo.ValueType == LinkContentValueType.ClientResolutionContentID)
                        {
                            value = contentResolver.GetFormattedResult(contentInfo.ContentInfo, formatSettings) ?? string.Empty;
                        }
                        // string value
                        else
                        {
                            value = contentInfo.ContentInfo.Name;
                        }
                        // Append the query string
                        parameters.Add(name + "=" + HttpUtility.UrlEncode(value));
                    }
                    while (reader.Read() && reader.LocalName == "LinkParamData");

                    // join any parameters together
                    encodedParameters = string.Join("&", parameters.ToArray());
                }

                // for an extenal link, create the link object and determine the corresponding navigate uri to insert workspace or external links
                if (LinkType == "Web")
                {
                    // Append the parameters to the link address
                    var builder = new UriBuilder(LinkAddress);
                    if (!string.IsNullOrEmpty(encodedParameters))
                    {
                        // UriBuilder.Query starts with "?", so that character is removed before
                        // existing parameters are joined: a=1 plus b=2 gives a=1&b=2.
                        builder.Query = string.IsNullOrEmpty(builder.Query) ? encodedParameters : builder.Query.Substring(1) + "&" + encodedParameters;
                    }

                    // external link, format the link using the format provider
                    string webLink = builder.Uri.ToString();

                    if (ContentType == "Hyperlink")
                    {
                        return CreateContentLink(formatSettings, webLink, LinkText);
                    }

                    return formatSettings.FormatObject(webLink);
                }

                // For non-Web links the parameters are added with "?" even when the address
                // already has a query string.
                string link = string.IsNullOrEmpty(encodedParameters) ? LinkAddress : LinkAddress + '?' + encodedParameters;
                return CreateContentLink(formatSettings, link, LinkText);
            }

            // for a file link, create the link object from the file path
            string file = reader.GetAttribute("FilePath");

            if (ContentType == "Hyperlink")
            {
                return CreateContentLink(formatSettings, file, LinkText);
            }

            return formatSettings.FormatObject(file);
        }

        /// <summary>
        /// Format a links displayname and uri via the format provider
        /// </summary>
        /// <param name="formatSettings"></param>
        /// <param name="link"></param>
        /// <param name="displayname"></param>
        private static string CreateContentLink(ANFormatSettings formatSettings, string link, string displayname)
        {
            // setup the link to format
            ContentLink CL = new ContentLink();
            CL.Link = link;

            // Set the display name, or the link itself if none is supplied
            CL.DisplayName = !string.IsNullOrEmpty(displayname) ? displayname : link;

            // use the link formatter to format the content, and insert inline for correct rendering / parsing
            return formatSettings.FormatObject(CL);
        }

        /// <summary>
        /// Copies a dependency property attribute from the inline content to the output xaml
        /// </summary>
        /// <param name="reader">The xml reader containing the input attributes.</param>
        /// <param name="writer">The xml writer to put the output attributes.</param>
        /// <param name="formatProperty">The format property to check and copy.</param>
        /// <param name="elementIsOpen">A flag to determine if the element needs to be opened or not.</param>
        private static void CopyContentDependencyPropertyAttribute(XmlReader reader, XmlWriter writer, DependencyProperty formatProperty, ref bool elementIsOpen)
        {
            var attribValue = reader.GetAttribute(formatProperty.Name);
            if (!string.IsNullOrEmpty(attribValue))
            {
                if (!elementIsOpen)
                {
                    writer.WriteStartElement("Span");
                    elementIsOpen = true;
                }

                // The local name is used without a prefix, so the attribute lands in the writer's
                // current default namespace.
                writer.WriteAttributeString(formatProperty.Name, attribValue);
            }
        }

        /// <summary>
        /// Copies the text decorations from the reader to the writer.
        /// </summary>
        /// <param name="reader">The xml reader containing the input attributes.</param>
        /// <param name="writer">The xml writer to put the output attributes.</param>
        /// <param name="elementIsOpen">A flag to determine if the element needs to be opened or not.</param>
        private static void CopyContentTextDecorations(XmlReader reader, XmlWriter writer, ref bool elementIsOpen)
        {
            bool elementIsOpenDecorations = false;
            // Every TextDecoration sibling is copied. The Read that ends the loop has already
            // moved the reader past the decoration block.
            while (reader.Read() && reader.LocalName == typeof(TextDecoration).Name)
            {
                if (!elementIsOpen)
                {
                    writer.WriteStartElement("Span");
                    elementIsOpen = true;
                }

                if (!elementIsOpenDecorations)
                {
                    // The property element has to sit inside the Span, which is why the Span is
                    // opened first.
                    writer.WriteStartElement("Span.TextDecorations");
                    elementIsOpenDecorations = true;
                }

                CopyNode(reader, writer);
            }

            // close the decorations element, if it was opened
            if (elementIsOpenDecorations)
            {
                writer.WriteEndElement();
            }
        }

        /// <summary>
        /// Takes the content and processes it as a span element inline, with all appropriate W3c properties carried over to the output xaml.
        /// </summary>
        /// <param name="reader">The xml reader containing the input attributes.</param>
        /// <param name="writer">The xml writer to put the output attributes.</param>
        /// <param name="contentString">The content that should be written to the writer.</param>
        private static bool WriteInlineContent(XmlReader reader, XmlWriter writer, string contentString)
        {
            // flag to determine if an element is open
            bool elementIsOpen = false;

            // copy the content attributes to the output element
            CopyContentDependencyPropertyAttribute(reader, writer, Inline.FontWeightProperty, ref elementIsOpen);
            CopyContentDependencyPropertyAttribute(reader, writer, Inline.FontStyleProperty, ref elementIsOpen);
            CopyContentDependencyPropertyAttribute(reader, writer, Inline.FontFamilyProperty, ref elementIsOpen);
            CopyContentDependencyPropertyAttribute(reader, writer, Inline.FontSizeProperty, ref elementIsOpen);
            CopyContentDependencyPropertyAttribute(reader, writer, Inline.ForegroundProperty, ref elementIsOpen);
            CopyContentDependencyPropertyAttribute(reader, writer, Inline.BackgroundProperty, ref elementIsOpen);
            
            // check for text decorations
            if (reader.Read() && reader.LocalName == ANInlineContentName + "." + Inline.TextDecorationsProperty.Name)
            {
                CopyContentTextDecorations(reader, writer, ref elementIsOpen);
            }

            // Try to make the element string into xaml if it is valid xaml, and copy the nodes over from the content response.
            bool parsedAsXaml = false;
            // Only strings shaped like markup are parsed; plain text skips the parse. The minimum
            // length of 3 rules out "<>".
            if (contentString != null && contentString.Length > 2 && contentString[0] == '<' && contentString[contentString.Length - 1] == '>')
            {
                try
                {
                    // A parse that throws counts as plain text, so the markup below is escaped
                    // instead of failing the conversion. Only markup made solely of presentation
                    // elements counts; nothing in it is instantiated.
                    parsedAsXaml = IsPresentationMarkup(contentString);
                }
                catch
                {
                }
            }

            if (parsedAsXaml)
            {
                using (StringReader responseReader = new StringReader(contentString))
                using (XmlTextReader responseXaml = new XmlTextReader(responseReader))
                {
                    responseXaml.XmlResolver = null;
                    // The string has been confirmed as XAML, and its nodes are copied into the
                    // output rather than escaped.
                    while (responseXaml.Read())
                    {
                        CopyNode(responseXaml, writer);
                    }
                }
            }
            else
            {
                // Assume the result is a simple formatted text string
                writer.WriteString(contentString);
            }

            // The caller uses this to decide whether an end element must be written for the Span.
            return elementIsOpen;
        }

        private static bool IsPresentationMarkup(string text)
        {
            const string presentationNamespace = "http://schemas.microsoft.com/winfx/2006/xaml/presentation";
            const string xmlnsNamespace = "http://www.w3.org/2000/xmlns/";
            const string xmlNamespace = "http://www.w3.org/XML/1998/namespace";
            using (StringReader textReader = new StringReader(text))
            using (XmlReader reader = XmlReader.Create(textReader))
            {
                while (reader.Read())
                {
                    if (reader.NodeType != XmlNodeType.Element)
                        continue;
                    if (reader.NamespaceURI != presentationNamespace)
                        return false;
                    while (reader.MoveToNextAttribute())
                    {
                        if (reader.NamespaceURI.Length != 0 && reader.NamespaceURI != xmlnsNamespace && reader.NamespaceURI != xmlNamespace)
                            return false;
                    }
                    reader.MoveToElement();
                }
            }
            return true;
        }
    }

    /// <summary>
    /// Converter for converting FrameworkElement and FrameworkContentElemnt objects to and from their XAML string representation.
    /// </summary>
    internal class FrameworkContentElementToXamlConverter : TypeConverter
    {
        #region [TypeConverter]

        #region ConvertFrom

        /// <summary>
        /// Returns whether this converter can convert an object of the given type to an instance of FrameworkContentElement.
        /// </summary>
        /// <param name="context">The ITypeDescriptorContext.</param>
        /// <param name="sourceType">The source Type being requesting.</param>
        /// <returns>True if this converter can convert from a String object.</returns>
        public override bool CanConvertFrom(ITypeDescriptorContext context, Type sourceType)
        {
            return sourceType == typeof(string);
        }

        /// <summary>
        /// Attempts to convert a Format String object to a FrameworkContentElement.
        /// </summary>
        /// <param name="context">The ITypeDescriptorContext for this call.</param>
        /// <param name="culture">The CultureInfo.</param>
        /// <param name="value">The value to convert to.</param>
        /// <returns>The provided value as an object.</returns>
        public override object ConvertFrom(ITypeDescriptorContext context, CultureInfo culture, object value)
        {
            if (value is string)
            {
                // A string that is not valid XAML throws from the parser; no fallback value is
                // returned.
                return XamlReader.Parse(value as string);
            }

            return base.ConvertFrom(context, culture, value);
        }
        #endregion

        #region ConvertTo

        /// <summary>
        /// Returns whether this converter can convert the FrameworkContentElement to the specified type.
        /// </summary>
        /// <param name="context">The ITypeDescriptorContext.</param>
        /// <param name="destinationType">The destination Type being queried.</param>
        /// <returns>True if the destination type is a FrameworkContentElement.</returns>
        public override bool CanConvertTo(ITypeDescriptorContext context, Type destinationType)
        {
            // This answers only for FrameworkContentElement targets, yet ConvertTo below only
            // handles string.
            return typeof(FrameworkContentElement).IsAssignableFrom(destinationType);
        }

        /// <summary>
        /// Attempts to convert a FrameworkContent object to the specified type.
        /// </summary>
        /// <param name="context">The ITypeDescriptorContext for this call.</param>
        /// <param name="culture">The CultureInfo.</param>
        /// <param name="value">The value to convert to.</param>
        /// <param name="destinationType">The type to convert to.</param>
        /// <returns>The provided value as an object.</returns>
        public override object ConvertTo(ITypeDescriptorContext context, CultureInfo culture, object value, Type destinationType)
        {
            if (destinationType == typeof(string))
            {
                return Serialize(value);
            }

            return base.ConvertTo(context, culture, value, destinationType);
        }

        /// <summary>
        /// Serializes a FrameworkContentElement into its XAML string representation.
        /// </summary>
        /// <param name="value">The value to convert to.</param>
        /// <returns>The formatted xaml string.</returns>
        public static string Serialize(object value)
        {
            return XamlWriter.Save(value);
        }

        #endregion

        #endregion [TypeConverter]
    }
}
