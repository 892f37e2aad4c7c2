/*
 * Replaces ANInlineContent and ANLinkInlineContent placeholder elements in XAML text with resolved
 * content, and can also list the content items those placeholders refer to without resolving them.
 * Every conversion runs on a static pool of dispatcher threads. Each conversion fills in default
 * format strings, then streams the input through an XmlReader into an XmlTextWriter: ordinary
 * nodes are copied as they are, and each placeholder subtree goes to ProcessContent. Placeholder
 * values come from IContentResolver, may become link or image-link markup, and are wrapped in a
 * Span when font or decoration attributes exist; failures write an error string in their place.
 */
using System;
using System.Collections.Generic;
using System.Collections.Specialized;
using System.Diagnostics;
using System.IO;
using System.Linq;
using System.Security;
using System.Text;
using System.Web;
using System.Windows;
using System.Windows.Documents;
using System.Xml;

using NLog;
using NLog.Fluent;
using Newtonsoft.Json;
using OSIsoft.PINotifications.Formatting.Content.Metadata;
using OSIsoft.PINotifications.Internal.Extensions;
using OSIsoft.PINotifications.Internal.Xml;

using AN = OSIsoft.AN;

namespace OSIsoft.PINotifications.Formatting
{
    internal static class ANXamlFormatProcessor
    {

        /// <summary>
        /// Default link template, installed with _LinkFormatter only when the caller's settings
        /// carry no link format string; it takes two format arguments.
        /// </summary>
        private const string LinkFormatString = @"<Hyperlink xmlns=""http://schemas.microsoft.com/winfx/2006/xaml/presentation"" NavigateUri=""{1:X}"">{0:X}</Hyperlink>";
        /// <summary>
        /// Placeholder element name; it is also the prefix of its property element, e.g.
        /// "ANInlineContent.TextDecorations", which WriteInlineContent looks for.
        /// </summary>
        private const string ANInlineContentName = "ANInlineContent";
        private const string ANLinkInlineContentName = "ANLinkInlineContent";
        private const string ImageFormatString = @"<Image xmlns=""http://schemas.microsoft.com/winfx/2006/xaml/presentation"" Source=""{0:X}"" />";
        /// <summary>
        /// Default exception template, paired per call with a LogAndInsertErrorTextFormatter built
        /// for that call's context properties.
        /// </summary>
        private const string ExceptionFormatString = @"{0:E}";

        private static readonly Logger _Logger = LogManager.GetCurrentClassLogger();
        /// <summary>
        /// Every conversion is handed to this pool through Invoke, so the processing code below
        /// runs on pool threads and not on the caller's thread.
        /// </summary>
        private static readonly DispatcherThreadPool _DispatcherPool;

        private static readonly IFormatProvider _LinkFormatter = new XamlTextFormatter();
        private static readonly IFormatProvider _ImageFormatter = new XamlTextFormatter();

        /// <summary>
        /// Prohibiting DTDs applies when resolved content strings are parsed as markup, both in
        /// IsPresentationMarkup and when copying them.
        /// </summary>
        private static readonly XmlReaderSettings _DefaultXmlReaderSettings = new XmlReaderSettings()
        {
            DtdProcessing = DtdProcessing.Prohibit,
        };

        static ANXamlFormatProcessor()
        {
            // Pool size is twice the processor count with a floor of two, e.g. 4 processors give 8
            // threads and 1 processor gives 2.
            int poolSize = Math.Max(2, 2 * Environment.ProcessorCount);
            _Logger.Debug("Using {0} threads for processing thread pool", poolSize);
            _DispatcherPool = new DispatcherThreadPool(poolSize, "ANXamlFormatProcessor");
            // Started once here, before any caller can reach Invoke.
            _DispatcherPool.Start();
        }

        public static IEnumerable<ContentEvaluationInfo> EnumerateContentItems(string xamlText)
        {
            // Null or empty input returns at once. EnumerateContentItemsInternal is a deferred
            // iterator, so otherwise the failure on bad input would only appear on the first
            // MoveNext.
            if (string.IsNullOrEmpty(xamlText))
                return Enumerable.Empty<ContentEvaluationInfo>();

            return EnumerateContentItemsInternal(xamlText);
        }

        /// <summary>
        /// Keeps only EmbeddedImage items that carry a persisted name. The list is materialized
        /// here, so the XAML is parsed fully once per call.
        /// </summary>
        public static IList<ContentEvaluationInfo> GetEmbeddedImageAttributeContents(string xamlText)
        {
            List<ContentEvaluationInfo> raw = new List<ContentEvaluationInfo>();

            var contents = EnumerateContentItems(xamlText);
            foreach (var content in contents)
            {
                if (content.PropertyId == (int)AN.Notification.Content.AttributeProperties.EmbeddedImage)
                {
                    if (!string.IsNullOrEmpty(content.Name))
                        raw.Add(content);
                }
            }

            return raw;
        }

        public static string ConvertRawXamlToProcessedXaml(string xamlString, IContentResolver contentResolver, FormatStringSettings formatSettings)
            => ConvertRawXamlToProcessedXaml(xamlString, contentResolver, formatSettings, null);

        public static string ConvertRawXamlToProcessedXaml(string xamlString, IContentResolver contentResolver, FormatStringSettings formatSettings, XamlFormatProcessorCallbacks callbacks)
        {
            return _DispatcherPool.Invoke(() =>
            {
                // A null callbacks argument is replaced by a default instance, so CreateImageLink
                // can always call OnGenerateImage. The caller gets back the string produced on the
                // pool thread.
                return ConvertRawXamlToProcessedXamlOnStaThread(xamlString, contentResolver, formatSettings, callbacks ?? new XamlFormatProcessorCallbacks());
            });
        }

        #region Content Enumeration

        /// <summary>
        /// Lazy: the XAML is parsed each time the sequence is enumerated. An ANInlineContent
        /// element yields one item read from its attributes. A non-File ANLinkInlineContent element
        /// yields the ContentInfo of each LinkParamData whose ValueType is Content. Unreadable
        /// items are skipped, but malformed XML still throws from reader.Read.
        /// </summary>
        private static IEnumerable<ContentEvaluationInfo> EnumerateContentItemsInternal(string xamlText)
        {
            using (var textReader = new StringReader(xamlText))
            using (var reader = XmlReader.Create(textReader))
            {
                while (reader.Read())
                {
                    if (reader.NodeType != XmlNodeType.Element)
                        continue;

                    if (reader.LocalName == ANInlineContentName)
                    {
                        ContentEvaluationInfo info;
                        try
                        {
                            info = ReadInlineContentDataFromReader(reader);
                        }
                        catch
                        {
                            // A ContentID or ContentProperty that fails to parse drops the item;
                            // ReadInlineContentDataFromReader has already trace-logged it.
                            continue;
                        }

                        yield return info;
                    }
                    else if (reader.LocalName == ANLinkInlineContentName)
                    {
                        // File links take only a FilePath in GetLinkContentString, so they
                        // contribute no content items.
                        if (reader.GetAttribute("LinkType") == "File")
                            continue;

                        // The subtree reader confines the search to this element; disposing it
                        // leaves the outer reader at the element's end, so the outer loop resumes
                        // after it.
                        using (var subReader = reader.ReadSubtree())
                        {
                            while (ReadToNextLocalName(subReader, "LinkParamData"))
                            {
                                LinkContentEvaluationInfo linkInfo = null;
                                try
                                {
                                    // Every "{}" substring is stripped before JSON parsing. A
                                    // missing ParamInfo attribute makes Replace throw, which the
                                    // catch turns into a skip.
                                    linkInfo = JsonConvert.DeserializeObject<LinkContentEvaluationInfo>(subReader.GetAttribute("ParamInfo").Replace("{}", string.Empty));
                                }
                                catch
                                {
                                    continue;
                                }

                                if (linkInfo != null && linkInfo.ValueType == LinkContentValueType.Content)
                                    yield return linkInfo.ContentInfo;
                            }
                        }
                    }
                }
            }
        }


        /// <summary>
        /// Always advances at least one node before testing, so the current node is never matched.
        /// It matches any node type with that local name, including end tags, and returns false at
        /// end of input.
        /// </summary>
        private static bool ReadToNextLocalName(XmlReader reader, string localName)
        {
            if (!reader.Read())
                return false;
            while (reader.LocalName != localName)
            {
                if (!reader.Read())
                    return false;
            }
            return true;
        }

        #endregion

        #region Content Processing

        /// <summary>
        /// Carries everything a processing step needs. The copy constructor lets a nested step swap
        /// in its own Reader while sharing the same writer, resolver, settings and callbacks.
        /// ProcessContent also reassigns Reader directly.
        /// </summary>
        private class XamlFormatProcessorState
        {
            public XamlFormatProcessorState(
                XmlReader reader, XmlWriter writer,
                IContentResolver contentResolver, FormatStringSettings formatSettings,
                XamlFormatProcessorCallbacks callbacks)
            {
                Reader = reader;
                Writer = writer;
                ContentResolver = contentResolver;
                FormatSettings = formatSettings;
                Callbacks = callbacks;
            }

            public XamlFormatProcessorState(XamlFormatProcessorState other)
                : this(other.Reader, other.Writer, other.ContentResolver, other.FormatSettings, other.Callbacks) { }

            public XmlReader Reader { get; set; }
            public XmlWriter Writer { get; set; }
            public IContentResolver ContentResolver { get; set; }
            public FormatStringSettings FormatSettings { get; set; }
            public XamlFormatProcessorCallbacks Callbacks { get; set; }
        }

        private static string ConvertRawXamlToProcessedXamlOnStaThread(string xamlString, IContentResolver contentResolver, FormatStringSettings formatSettings, XamlFormatProcessorCallbacks callbacks)
        {
            // The defaults below are assigned to this new instance built from the caller's
            // settings, not to the caller's object.
            formatSettings = new FormatStringSettings(formatSettings);
            // Each default applies only when its format string is null or empty; a caller-supplied
            // format string keeps the caller's own provider.
            if (string.IsNullOrEmpty(formatSettings.LinkFormatString))
            {
                formatSettings.LinkFormatProvider = _LinkFormatter;
                formatSettings.LinkFormatString = LinkFormatString;
            }
            if (string.IsNullOrEmpty(formatSettings.ImageFormatString))
            {
                formatSettings.ImageFormatProvider = _ImageFormatter;
                formatSettings.ImageFormatString = ImageFormatString;
            }
            if (string.IsNullOrEmpty(formatSettings.ExceptionFormatString))
            {
                // Created per call rather than shared, because it captures this resolver's context
                // properties.
                formatSettings.ExceptionFormatProvider = new LogAndInsertErrorTextFormatter(AN.LocalizedResources.E_RetrievingContentResult, contentResolver.ContextProperties);
                formatSettings.ExceptionFormatString = ExceptionFormatString;
            }

            using (var textReader = new StringReader(xamlString))
            using (var reader = XmlReader.Create(textReader, new XmlReaderSettings { IgnoreWhitespace = true }))
            {
                StringBuilder result = new StringBuilder();
                // The writers are disposed, and so flushed, before result.ToString reads the
                // builder.
                using (var textWriter = new StringWriter(result))
                using (var writer = new XmlTextWriter(textWriter))
                    ProcessXaml(new XamlFormatProcessorState(reader, writer, contentResolver, formatSettings, callbacks));
                return result.ToString();
            }
        }

        /// <summary>
        /// Copies every node except placeholder start elements. ReadSubtree hands ProcessContent
        /// just one placeholder element. Disposing the subtree reader leaves the main reader on
        /// that element's end, so the next Read continues after it. A placeholder-named node that
        /// is not an element is neither copied nor processed.
        /// </summary>
        private static void ProcessXaml(XamlFormatProcessorState state)
        {
            while (state.Reader.Read())
            {
                if (state.Reader.LocalName == ANInlineContentName
                 || state.Reader.LocalName == ANLinkInlineContentName)
                {
                    if (state.Reader.NodeType == XmlNodeType.Element)
                    {
                        using (var subReader = state.Reader.ReadSubtree())
                            ProcessContent(new XamlFormatProcessorState(state) { Reader = subReader });
                    }
                }
                else
                {
                    XmlHelper.CopyNode(state.Reader, state.Writer);
                }
            }
        }

        private static void ProcessContent(XamlFormatProcessorState state)
        {
            // The first Read moves the fresh subtree reader onto the placeholder element itself.
            if (!state.Reader.Read())
                return;

            bool contentWritenSuccessfully = false;
            string resultString;
            string localname = null;
            Dictionary<string, string> debugattributes = null;
            try
            {
                localname = state.Reader.LocalName;
                if (localname == ANInlineContentName)
                {
                    debugattributes = GetAttributes(state.Reader);
                    resultString = GetContentString(state);
                }
                else if (localname == ANLinkInlineContentName)
                {
                    debugattributes = GetAttributes(state.Reader);
                    // The link element is loaded into an XmlNode so it can be read twice.
                    // GetLinkContentString walks the reader forward through the parameters.
                    // WriteInlineContent then needs a fresh reader on the element's attributes and
                    // first child.
                    XmlNode linkNode = new XmlDocument().ReadNode(state.Reader);
                    state.Reader = new XmlNodeReader(linkNode);
                    // The Read places the node reader on the root element so that GetAttribute
                    // works.
                    state.Reader.Read();
                    resultString = GetLinkContentString(state);
                    state.Reader = new XmlNodeReader(linkNode);
                    state.Reader.Read();
                }
                else
                {
                    // A subtree rooted in any other name writes nothing.
                    return;
                }

                contentWritenSuccessfully = WriteInlineContent(state, resultString);
            }
            catch (Exception exception)
            {
                // The localized error text is written at whatever point output stopped, in place
                // of the missing content.
                state.Writer.WriteString(AN.LocalizedResources.E_InsertingContentResult);
                // The attribute dump is built only when trace logging is enabled, so nothing is
                // spent on it otherwise.
                if (_Logger.IsTraceEnabled)
                {
                    var builder = new StringBuilder();
                    if (debugattributes != null)
                    {
                        foreach (var entry in debugattributes)
                            builder.AppendFormat("{0}={1}\n", entry.Key, entry.Value);
                    }
                    _Logger.Trace()
                        .Exception(exception)
                        .Message("Error inserting result while processing '{0}' Attributes:\n{1}'", localname, builder)
                        .Properties(state.ContentResolver.ContextProperties)
                        .Write();
                }
            }
            finally
            {
                if (contentWritenSuccessfully)
                {
                    // close the inline content element
                    state.Writer.WriteEndElement();
                }
            }
        }

        /// <summary>
        /// Returns null rather than an empty map when there are no attributes. MoveToElement in
        /// finally puts the reader back on the element, so later GetAttribute, Read or ReadNode
        /// calls start from the right place.
        /// </summary>
        private static Dictionary<string, string> GetAttributes(XmlReader reader)
        {
            if (!reader.HasAttributes)
                return null;
            Dictionary<string, string> map = new Dictionary<string, string>(reader.AttributeCount);
            try
            {
                while (reader.MoveToNextAttribute())
                {
                    string name = reader.Name;
                    string value = reader.Value;
                    map[name] = value;
                }
            }
            finally
            {
                reader.MoveToElement();
            }
            return map;
        }

        /// <summary>
        /// A Span is opened only when at least one format attribute is non-empty or a
        /// TextDecorations property element follows. The return value tells ProcessContent whether
        /// it must close it. For example, FontWeight="Bold" alone gives &lt;Span
        /// FontWeight="Bold"&gt;content, closed later; with no attributes the content is written
        /// bare.
        /// </summary>
        private static bool WriteInlineContent(XamlFormatProcessorState state, string contentString)
        {
            var reader = state.Reader;
            var writer = state.Writer;
            bool elementIsOpen = false;
            CopyContentDependencyPropertyAttribute(reader, writer, TextElement.FontWeightProperty, ref elementIsOpen);
            CopyContentDependencyPropertyAttribute(reader, writer, TextElement.FontStyleProperty, ref elementIsOpen);
            CopyContentDependencyPropertyAttribute(reader, writer, TextElement.FontFamilyProperty, ref elementIsOpen);
            CopyContentDependencyPropertyAttribute(reader, writer, TextElement.FontSizeProperty, ref elementIsOpen);
            CopyContentDependencyPropertyAttribute(reader, writer, TextElement.ForegroundProperty, ref elementIsOpen);
            CopyContentDependencyPropertyAttribute(reader, writer, TextElement.BackgroundProperty, ref elementIsOpen);
            // This Read moves to the element's first child. Decorations are copied only when that
            // child is named "ANInlineContent.TextDecorations".
            if (reader.Read() && reader.LocalName == ANInlineContentName + "." + Inline.TextDecorationsProperty.Name)
                CopyContentTextDecorations(reader, writer, ref elementIsOpen);

            bool isXaml = false;
            // A quick shape test before the fuller markup check: more than two
            // characters, starting with '<' and ending with '>'.
            if (contentString != null
                && contentString.Length > 2
                && contentString[0] == '<'
                && contentString[contentString.Length - 1] == '>')
            {
                try
                {
                    // Only checks that the string is well-formed markup made solely of
                    // presentation elements; the raw string is copied node by node below.
                    isXaml = IsPresentationMarkup(contentString);
                }
                catch (Exception e)
                {
                    _Logger.Trace()
                        .Exception(e)
                        .Message("Could not parse content string as xaml:{0}", contentString)
                        .Properties(state.ContentResolver.ContextProperties)
                        .Write();
                }
            }

            // Accepted markup is copied node by node and so becomes nested elements; anything else
            // is escaped as text. For example, "<Run>x</Run>" has no presentation namespace, fails
            // IsPresentationMarkup and is written as "&lt;Run&gt;x&lt;/Run&gt;".
            if (isXaml)
            {
                using (var textReader = new StringReader(contentString))
                using (var subReader = XmlReader.Create(textReader, _DefaultXmlReaderSettings))
                {
                    while (subReader.Read())
                    {
                        XmlHelper.CopyNode(subReader, writer);
                    }
                }
            }
            else
            {
                writer.WriteString(contentString);
            }
            return elementIsOpen;
        }

        /// <summary>
        /// Returns true only when every element is in the presentation namespace and every
        /// attribute has no namespace or the xmlns or xml namespace. Malformed text throws from
        /// Read, which the caller logs and treats as plain text.
        /// </summary>
        private static bool IsPresentationMarkup(string text)
        {
            const string presentationNamespace = "http://schemas.microsoft.com/winfx/2006/xaml/presentation";
            const string xmlnsNamespace = "http://www.w3.org/2000/xmlns/";
            const string xmlNamespace = "http://www.w3.org/XML/1998/namespace";
            using (var textReader = new StringReader(text))
            using (var reader = XmlReader.Create(textReader, _DefaultXmlReaderSettings))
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

        /// <summary>
        /// With GenerateImage set, the raw result is fetched first. A ContentLink becomes an image
        /// link, targeting Notification for event-details hyperlink content and Visualization
        /// otherwise, and any other raw result is formatted directly. Without GenerateImage the
        /// resolver formats the value, and null becomes "".
        /// </summary>
        private static string GetContentString(XamlFormatProcessorState state)
        {
            var info = ReadInlineContentDataFromReader(state.Reader, state.ContentResolver.ContextProperties);
            LinkOptions options = GetOptionsFromAdditionalData(state.Reader);

            if (options.GenerateImage)
            {
                object result = state.ContentResolver.GetRawResult(info);
                if (result is ContentLink link)
                {
                    var linkType = info.Id == WellKnownContentTypes.EventDetailsHyperlink.Id
                        ? LinkTarget.Notification
                        : LinkTarget.Visualization;
                    return CreateImageLink(state, linkType, options, link.Link);
                }

                return state.FormatSettings.FormatObject(result);
            }


            return state.ContentResolver.GetFormattedResult(info, state.FormatSettings) ?? string.Empty;
        }

        /// <summary>
        /// ContentID must parse as a Guid. A missing ContentProperty is passed to Convert.ToInt32
        /// as null and yields 0. A missing PersistedContentName sets Name to null, replacing the
        /// class's empty-string default.
        /// </summary>
        private static ContentEvaluationInfo ReadInlineContentDataFromReader(XmlReader reader, IReadOnlyDictionary<string, object> contextProperties = null)
        {
            string id = null;
            string property = null;
            string persistedContentName = null;
            try
            {
                id = reader.GetAttribute("ContentID");
                property = reader.GetAttribute("ContentProperty");
                persistedContentName = reader.GetAttribute("PersistedContentName");
                return new ContentEvaluationInfo
                {
                    Id = new Guid(id),
                    PropertyId = Convert.ToInt32(property),
                    Name = persistedContentName
                };
            }
            catch (Exception e)
            {
                var builder = _Logger.Trace()
                    .Exception(e)
                    .Message("Failed to read raw content info id:{0}, property:{1}, name:{2}", id, property, persistedContentName);

                if (contextProperties != null)
                    builder = builder.Properties(contextProperties);

                builder.Write();

                // The rethrow keeps the original stack. Enumeration then skips the item, while
                // processing writes the error text.
                throw;
            }
        }

        /// <summary>
        /// A DisplayName link yields only its text. For other non-File links, the attributes are
        /// read before ReadToNextLocalName moves off the element, and parameters are gathered into
        /// a query string. Web links merge that string into the URI's query, and the remaining link
        /// types append it after "?". File links use FilePath.
        /// </summary>
        private static string GetLinkContentString(XamlFormatProcessorState state)
        {
            var reader = state.Reader;
            var formatSettings = state.FormatSettings;

            string linkContentType = reader.GetAttribute("LinkContentType");
            string linkText = reader.GetAttribute("LinkText");

            if (linkContentType == "DisplayName")
                return formatSettings.FormatObject(linkText);

            string linkType = reader.GetAttribute("LinkType");
            string paramListString = string.Empty;
            if (linkType != "File")
            {
                LinkOptions options = GetOptionsFromAdditionalData(reader);

                string linkUri = reader.GetAttribute("LinkAddress");
                var hasParams = ReadToNextLocalName(reader, "LinkParamDataList");
                if (hasParams)
                {
                    // Read all of the params
                    NameValueCollection parameters = HttpUtility.ParseQueryString(string.Empty);
                    using (XmlReader subReader = reader.ReadSubtree())
                    {
                        while (ReadToNextLocalName(subReader, "LinkParamData"))
                        {
                            string name = subReader.GetAttribute("Name");
                            LinkContentEvaluationInfo linkInfo = JsonConvert.DeserializeObject<LinkContentEvaluationInfo>(subReader.GetAttribute("ParamInfo").Replace("{}", string.Empty));
                            string strVal;
                            // Content parameters are resolved and formatted, and other value types
                            // use ContentInfo.Name literally. Unlike enumeration, a bad ParamInfo
                            // here throws to ProcessContent's catch.
                            if (linkInfo.ValueType == LinkContentValueType.Content)
                            {
                                strVal = state.ContentResolver.GetFormattedResult(linkInfo.ContentInfo, formatSettings) ?? string.Empty;
                            }
                            else
                            {
                                strVal = linkInfo.ContentInfo.Name;
                            }

                            parameters.Add(name, strVal);
                        }
                    }

                    paramListString = parameters.ToString();
                }

                if (linkType == "Web")
                {
                    UriBuilder uriBuilder = new UriBuilder(linkUri);
                    if (!string.IsNullOrEmpty(paramListString))
                    {
                        uriBuilder.Query =
                            string.IsNullOrEmpty(uriBuilder.Query)
                            ? paramListString
                            : uriBuilder.Query.Substring(1) + "&" + paramListString;
                    }
                    string outUri = uriBuilder.Uri.ToString();

                    // Only the Hyperlink content type builds a link or image link; any other Web
                    // content type gets the bare URI formatted.
                    if (linkContentType == "Hyperlink")
                    {
                        if (options.GenerateImage)
                            return CreateImageLink(state, LinkTarget.Web, options, outUri);
                        return CreateContentLink(formatSettings, outUri, linkText);
                    }
                    return formatSettings.FormatObject(outUri);
                }

                // Parameters are appended after "?" without checking for an existing query, e.g.
                // "v" plus "a=1" gives "v?a=1".
                var visUri = string.IsNullOrEmpty(paramListString) ? linkUri : linkUri + "?" + paramListString;
                if (options.GenerateImage)
                    return CreateImageLink(state, LinkTarget.Visualization, options, visUri);
                return CreateContentLink(formatSettings, visUri, linkText);
            }

            // File links never use parameters or image options.
            var fileUri = reader.GetAttribute("FilePath");
            if (linkContentType == "Hyperlink")
                return CreateContentLink(formatSettings, fileUri, linkText);
            return formatSettings.FormatObject(fileUri);
        }

        /// <summary>
        /// An empty display name falls back to the link itself, so the link always has visible
        /// text.
        /// </summary>
        private static string CreateContentLink(FormatStringSettings formatSettings, string link, string displayname)
        {
            ContentLink inlineLink = new ContentLink
            {
                Link = link,
                DisplayName = string.IsNullOrEmpty(displayname) ? link : displayname
            };
            return formatSettings.FormatObject(inlineLink);
        }

        private class LinkOptions
        {
            public bool GenerateImage { get; set; }
            public ImageFormat? ImageFormat { get; set; }
            public int? ViewPortWidth { get; set; }
            public int? ViewPortHeight { get; set; }

            /// <summary>
            /// A null options object maps to GenerateImage false, with no image format or viewport
            /// set.
            /// </summary>
            public static LinkOptions FromInlineOptions(InlineContentOptions options)
            {
                return options == null
                    ? new LinkOptions() { GenerateImage = false }
                    : new LinkOptions()
                    {
                        GenerateImage = options.GenerateImage,
                        ImageFormat = options.ImageFormat,
                        ViewPortHeight = options.ViewPortHeight,
                        ViewPortWidth = options.ViewPortWidth,
                    };
            }

            private static bool? TryParseBool(string value)
            {
                if (string.IsNullOrEmpty(value))
                    return null;

                return bool.TryParse(value, out var result)
                    ? (bool?)result
                    : null;
            }

            private static TEnum? TryParseEnum<TEnum>(string value)
                where TEnum : struct
            {
                if (string.IsNullOrEmpty(value))
                    return null;

                return Enum.TryParse(value, true, out TEnum result)
                    ? (TEnum?)result
                    : null;
            }

            private static bool ParseBoolOrDefault(string value, bool defaultValue)
            {
                if (string.IsNullOrEmpty(value))
                    return defaultValue;

                return bool.TryParse(value, out var result)
                    ? result
                    : defaultValue;
            }
        }

        /// <summary>
        /// The attribute name is the dependency property's name, e.g. "FontWeight". Empty values
        /// are skipped, and the first non-empty one opens the shared Span.
        /// </summary>
        private static void CopyContentDependencyPropertyAttribute(XmlReader reader, XmlWriter writer, DependencyProperty formatProperty, ref bool elementIsOpen)
        {
            string attributeValue = reader.GetAttribute(formatProperty.Name);
            if (!string.IsNullOrEmpty(attributeValue))
            {
                if (!elementIsOpen)
                {
                    writer.WriteStartElement("Span");
                    elementIsOpen = true;
                }
                writer.WriteAttributeString(formatProperty.Name, attributeValue);
            }
        }


        /// <summary>
        /// Only absolute http or https URIs are accepted; anything else returns "", so the
        /// placeholder renders no link. OnGenerateImage receives the URI and options and returns
        /// the value used as the Image Source. The URI is escaped for use inside the NavigateUri
        /// attribute.
        /// </summary>
        private static string CreateImageLink(XamlFormatProcessorState state, LinkTarget target, LinkOptions options, string uri)
        {
            if (!Uri.TryCreate(uri, UriKind.Absolute, out var parsedUri))
            {
                _Logger.Trace()
                    .Message("Skipping invalid uri: {0}", uri)
                    .Properties(state.ContentResolver.ContextProperties)
                    .Write();
                return string.Empty;
            }

            if (parsedUri.Scheme != Uri.UriSchemeHttp && parsedUri.Scheme != Uri.UriSchemeHttps)
            {
                _Logger.Trace()
                    .Message("Skipping uri with invalid scheme: {0}", uri)
                    .Properties(state.ContentResolver.ContextProperties)
                    .Write();
                return string.Empty;
            }

            var imageOptions = new ImageGenerationOptions();
            imageOptions.Target = target;
            imageOptions.ImageFormat = options.ImageFormat;
            imageOptions.ViewPortWidth = options.ViewPortWidth;
            imageOptions.ViewPortHeight = options.ViewPortHeight;
            string fileName = state.Callbacks.OnGenerateImage(uri, imageOptions);

            string outUri = SecurityElement.Escape(uri);
            const string href = @"<Hyperlink xmlns=""http://schemas.microsoft.com/winfx/2006/xaml/presentation"" NavigateUri=""";
            string image = @"""><Image Source=""" + fileName + @""" /></Hyperlink>";
            return href + outUri + image;
        }

        /// <summary>
        /// Reads forward while nodes are named "TextDecoration", copying each into one
        /// Span.TextDecorations property element and opening the Span first if needed. The property
        /// element is closed only if something was copied.
        /// </summary>
        private static void CopyContentTextDecorations(XmlReader reader, XmlWriter writer, ref bool elementIsOpen)
        {
            bool tdOpen = false;
            while (reader.Read() && reader.LocalName == typeof(TextDecoration).Name)
            {
                if (!elementIsOpen)
                {
                    writer.WriteStartElement("Span");
                    elementIsOpen = true;
                }
                if (!tdOpen)
                {
                    writer.WriteStartElement("Span.TextDecorations");
                    tdOpen = true;
                }
                XmlHelper.CopyNode(reader, writer);
            }
            if (tdOpen)
                writer.WriteEndElement();
        }

        /// <summary>
        /// AdditionalData holds Base64 JSON for InlineContentOptions; an absent value means no
        /// image generation. Invalid Base64 throws to the caller.
        /// </summary>
        private static LinkOptions GetOptionsFromAdditionalData(XmlReader reader)
        {
            string additionalData = reader.GetAttribute("AdditionalData");
            return string.IsNullOrEmpty(additionalData)
                ? new LinkOptions() { GenerateImage = false }
                : LinkOptions.FromInlineOptions(Base64JsonStringSerializer.Deserialize<InlineContentOptions>(additionalData));
        }

        #endregion
    }
}
