using System;

namespace OSIsoft.AF;

/// <summary>
/// Bit flags; the combined members at the end are only shorthands for ORed bits.
/// </summary>
[Flags]
internal enum AFCollectionType
{
    None = 0x0000,
    AllowDuplicateIDs = 0x00001,
    AllowDuplicateNames = 0x00002,
    UserDefined = 0x00004,
    ServerCollection = 0x00008,
    NoAutoCheckOut = 0x00010,
    SubCollection = 0x00020,
    RefCollection = 0x00040,
    NamedCollection = 0x00080,
    AutoAddObjectManager = 0x00100,
    MultipleQueryDates = 0x00200,
    PagedCollection = 0x00400,
    AutoCheckOutClientOnly = 0x00800,
    /// <summary>
    /// The five subtype bits 0x01000 to 0x10000 are mirrored by AFCollectionSubType.
    /// </summary>
    AllowedParentSubType = 0x01000,
    AllowedChildSubType = 0x02000,
    IndirectSubType = 0x04000,
    DerivedSubType = 0x08000,
    ReferenceSubType = 0x10000,
    StrongReference = 0x20000,

    /// <summary>
    /// Combined values: 0x04 | 0x10 = 0x14; RefSubCollection is 0x40 | 0x20 = 0x60.
    /// </summary>
    NoAutoCheckOutUserDefined = UserDefined | NoAutoCheckOut,
    RefSubCollection = RefCollection | SubCollection,
    ServerSubCollection = ServerCollection | SubCollection,
    PagedServerCollection = ServerCollection | PagedCollection,
    /// <summary>
    /// Builds on NoAutoCheckOutUserDefined: 0x14 | 0x40 = 0x54.
    /// </summary>
    NoAutoCheckOutUserDefinedRefCollection = NoAutoCheckOutUserDefined | RefCollection,
    AutoAddObjectManagerServerCollection = AutoAddObjectManager | ServerCollection,

    /// <summary>
    /// Names the callers give the lists of objects they find or load; such a list belongs to no
    /// parent and does not check anything out when it changes.
    /// </summary>
    Default = NoAutoCheckOutUserDefined,
    AnalysisByDatabase = NoAutoCheckOutUserDefined,
    CategoriesGeneric = NoAutoCheckOutUserDefined,
    Many = NoAutoCheckOutUserDefined,
    NamedList = NoAutoCheckOutUserDefined,
    Query = NoAutoCheckOutUserDefined,
    SecurityMappings = NoAutoCheckOutUserDefined,
    Versioned = NoAutoCheckOutUserDefined,

    /// <summary>
    /// A list whose items are loaded completely; no flag of its own.
    /// </summary>
    FullyLoaded = None,

    /// <summary>
    /// No collection type.
    /// </summary>
    Invalid = None,
}
