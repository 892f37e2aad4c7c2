/*
 * Declares the option enums, callback delegates and small interfaces shared by Json.NET's
 * serializer, LINQ, utility and XML-converter namespaces. The file holds declarations only, so
 * nothing here runs. Every enum member carries an explicit value, and four enums are flag sets in
 * which a combined member equals the OR of its bits. Interfaces such as the contract resolver,
 * binder and value provider let other code supply type lookup, name mapping and member access.
 */
using System.Collections;
using System.Collections.Generic;

namespace Newtonsoft.Json
{
    [System.Flags]
    internal enum DefaultValueHandling
    {
        Include = 0,
        Ignore = 1,
        Populate = 2,
        /// <summary>
        /// Equals Ignore (1) | Populate (2), so a bit test for either flag also matches this
        /// member; Include is 0 and sets no bit.
        /// </summary>
        IgnoreAndPopulate = 3
    }
    internal enum FloatFormatHandling
    {
        String = 0,
        Symbol = 1,
        DefaultValue = 2
    }
    internal enum FloatParseHandling
    {
        Double = 0,
        Decimal = 1
    }
    internal enum Formatting
    {
        None = 0,
        Indented = 1
    }
    internal enum JsonContainerType
    {
        None = 0,
        Object = 1,
        Array = 2,
        Constructor = 3
    }
    internal enum MemberSerialization
    {
        OptOut = 0,
        OptIn = 1,
        Fields = 2
    }
    internal enum MetadataPropertyHandling
    {
        Default = 0,
        ReadAhead = 1,
        Ignore = 2
    }
    internal enum MissingMemberHandling
    {
        Ignore = 0,
        Error = 1
    }
    internal enum NullValueHandling
    {
        Include = 0,
        Ignore = 1
    }
    internal enum ObjectCreationHandling
    {
        Auto = 0,
        Reuse = 1,
        Replace = 2
    }
    [System.Flags]
    internal enum PreserveReferencesHandling
    {
        None = 0,
        Objects = 1,
        Arrays = 2,
        /// <summary>
        /// Equals Objects (1) | Arrays (2).
        /// </summary>
        All = 3
    }
    internal enum ReferenceLoopHandling
    {
        Error = 0,
        Ignore = 1,
        Serialize = 2
    }
    internal enum Required
    {
        Default = 0,
        AllowNull = 1,
        Always = 2,
        /// <summary>
        /// Required has no Flags attribute, so DisallowNull (3) is its own choice and not AllowNull
        /// (1) combined with Always (2).
        /// </summary>
        DisallowNull = 3
    }
    internal enum StringEscapeHandling
    {
        Default = 0,
        EscapeNonAscii = 1,
        EscapeHtml = 2
    }
    internal enum TypeNameAssemblyFormatHandling
    {
        Simple = 0,
        Full = 1
    }
    [System.Flags]
    internal enum TypeNameHandling
    {
        None = 0,
        Objects = 1,
        Arrays = 2,
        /// <summary>
        /// Equals Objects (1) | Arrays (2).
        /// </summary>
        All = 3,
        /// <summary>
        /// Auto is a separate bit (4) that All does not contain; All | Auto would be 7.
        /// </summary>
        Auto = 4
    }
    internal interface IJsonLineInfo
    {
        int LineNumber { get; }
        int LinePosition { get; }
        bool HasLineInfo();
    }
    internal interface IArrayPool<T>
    {
        T[] Rent(int minimumLength);
        void Return(T[] array);
    }
}

namespace Newtonsoft.Json.Linq
{
    internal enum LineInfoHandling
    {
        Ignore = 0,
        Load = 1
    }
    internal enum MergeArrayHandling
    {
        Concat = 0,
        Union = 1,
        Replace = 2,
        Merge = 3
    }
    [System.Flags]
    internal enum MergeNullValueHandling
    {
        /// <summary>
        /// As the zero member of a flag set, Ignore matches any HasFlag test, so test for Merge (1)
        /// instead.
        /// </summary>
        Ignore = 0,
        Merge = 1
    }
    internal enum CommentHandling
    {
        Ignore = 0,
        Load = 1
    }
}

namespace Newtonsoft.Json.Serialization
{
    internal delegate IEnumerable<KeyValuePair<object, object>> ExtensionDataGetter(object o);
    internal delegate void ExtensionDataSetter(object o, string key, object value);
    internal delegate void SerializationCallback(object o, System.Runtime.Serialization.StreamingContext context);
    internal delegate void SerializationErrorCallback(object o, System.Runtime.Serialization.StreamingContext context, ErrorContext errorContext);
    internal delegate object ObjectConstructor<T>(params object[] args);
    internal interface IContractResolver
    {
        JsonContract ResolveContract(System.Type type);
    }
    internal interface ISerializationBinder
    {
        System.Type BindToType(string assemblyName, string typeName);
        /// <summary>
        /// Returns the assembly and type names through out parameters, the same pair that
        /// BindToType accepts, so a binder can map a type to names and back again.
        /// </summary>
        void BindToName(System.Type serializedType, out string assemblyName, out string typeName);
    }
    internal interface IValueProvider
    {
        void SetValue(object target, object value);
        object GetValue(object target);
    }
}

namespace Newtonsoft.Json.Utilities
{
    internal delegate T Creator<T>();
    internal enum ParseResult
    {
        None = 0,
        Success = 1,
        Overflow = 2,
        Invalid = 3
    }
    internal enum ParserTimeZone
    {
        Unspecified = 0,
        Utc = 1,
        LocalWestOfUtc = 2,
        LocalEastOfUtc = 3
    }
    internal delegate TResult MethodCall<T, TResult>(T target, params object[] args);
    /// <summary>
    /// Keeps the non-generic list surface and also exposes the wrapped object, so callers can reach
    /// the original collection.
    /// </summary>
    internal interface IWrappedCollection : IList, ICollection, IEnumerable
    {
        object UnderlyingCollection { get; }
    }
    internal interface IWrappedDictionary : IDictionary, ICollection, IEnumerable
    {
        object UnderlyingDictionary { get; }
    }
}

namespace Newtonsoft.Json.Converters
{
    internal interface IXmlDeclaration : IXmlNode
    {
        /// <summary>
        /// Version is read-only, while Encoding and Standalone can be changed on an existing
        /// declaration.
        /// </summary>
        string Version { get; }
        string Encoding { get; set; }
        string Standalone { get; set; }
    }
    internal interface IXmlElement : IXmlNode
    {
        bool IsEmpty { get; }
        void SetAttributeNode(IXmlNode attribute);
        string GetPrefixOfNamespace(string namespaceUri);
    }
}
