using System;

namespace OSIsoft.AF
{
    /// <summary>
    /// Represents specific exporting behavior for the PISystem instance when used for ObjectTransfer.
    /// </summary>
    /// <remarks>
    /// These flags only apply to PISystem. This class provides additional support for moving data from one source to another, including UFLs.
    /// If no flags are set the default behavior will provide a copy of the source with full strong references to all referenced
    /// objects (e.g. referenced elements and servers are transfered for the current object).
    /// </remarks>
    [Flags]
    public enum PIExportMode : int
    {
        /// <summary>
        /// Normal behavior, export object with full strong references to referenced objects.
        /// </summary>
        StrongReferences = 0x0000,

        /// <summary>
        /// Export object with full weak references to referenced objects. This means the referenced object could differ when importing.
        /// Configuration string based attributes that reference PI points are not effected by this flag.
        /// </summary>
        AllReferences = 0x0001,

        /// <summary>
        /// Export object with no references to referenced objects making as small as possible. This means the referenced objects could differ when importing.
        /// Configuration string based attributes WILL reference PI points because they are serving the purpose of a weak-reference.
        /// </summary>
        NoReferences = 0x0002,

        /// <summary>
        /// Only export changes to the objects and ignore the object definition.
        /// </summary>
        ChangesOnly = 0x0008,

        /// <summary>
        /// Export empty unique IDs as "NEW" instead of an actual GUID.
        /// </summary>
        NoUniqueID = 0x0010,

        /// <summary>
        /// Export all attribute and element attribute default values, otherwise, do not export default values.
        /// </summary>
        DefaultValues = 0x0020,

        /// <summary>
        /// Export object as a library object, otherwise, export object as a non-library object. Only some AF objects can be exported as library objects.
        /// </summary>
        Library = 0x0040,

        /// <summary>
        /// Export object security, otherwise, do not export object security.
        /// </summary>
        Security = 0x0080,

        /// <summary>
        /// Export elements without attributes.
        /// </summary>
        Flat = 0x0100,

        /// <summary>
        /// Use simplified configuration strings.
        /// </summary>
        SimplifiedConfigStrings = 0x0200,

        /// <summary>
        /// Append units of measure when exporting attribute values.
        /// </summary>
        AppendUnitsOfMeasure = 0x0400,

        /// <summary>
        /// Export attribute values of referenced attributes.
        /// </summary>
        ReferencedAttributeValues = 0x0800,

        /// <summary>
        /// Export transposed attribute values of referenced attributes.
        /// </summary>
        ReferencedTransposedValues = 0x1000,

        /// <summary>
        /// Export time stamps with milliseconds to remain with backward compatibility.
        /// </summary>
        UseMilliseconds = 0x2000,

        /// <summary>
        /// Export object to be used in a paste operation. This will export new IDs and will ignore UserIDs so we
        /// do not overlap when pasting.
        /// </summary>
        PasteOperation = 0x4000,

        /// <summary>
        /// Export the time stamp in Utc to the server time zone. ex. Utc --> PST
        /// </summary>
        UseServerTimeZone = 0x8000,

        /// <summary>
        /// Export the time using Utc. ex. Utc --> Utc
        /// Note: Definition of Local and Utc: Utc --> Local (PST)
        /// </summary>
        UseUtcTime = 0x10000,
        // Names callers written against other SDK versions use.
        None = StrongReferences,
        Default = StrongReferences,
        IncludeLibrary = Library,
        SimpleCfgStrings = SimplifiedConfigStrings,
        SimpleConfigStrings = SimplifiedConfigStrings,
        AppendUOM = AppendUnitsOfMeasure,
        IncludeMilliseconds = UseMilliseconds,
        ParentValues = ReferencedAttributeValues,
        ChildValues = ReferencedTransposedValues,
        IncludeTimeZone = UseServerTimeZone,
        IncludeUTCTimeZone = UseUtcTime,
        // Names the UI (050) tells apart that this library has no counterpart for (new values, never aliases; the library ignores them).
        Config = 0x20000,
        Connections = 0x40000,
        ExcludeChildElements = 0x80000,
        Recurse = 0x100000,
    }
}
