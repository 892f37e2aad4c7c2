using System;

namespace OSIsoft.AF;

/// <summary>
/// Specifies how to encode strings in AF equations.
/// </summary>
public enum AFEncodeType
{
    /// <summary>
    /// Always encode object names as object IDs. Object IDs are more precise,
    /// but they are not human-readable.
    /// </summary>
    ID,

    /// <summary>
    /// Always encode object names as object names. Object names are human-readable,
    /// but they may not be unique, especially for elements and attributes.
    /// </summary>
    Name,

    /// <summary>
    /// Encode object names with IDs, but name the object if possible, like '--type name (id)--'.
    /// </summary>
    IDThenName,

    /// <summary>
    /// Encode object names with names, but include IDs if needed, like '--type name (id)--'.
    /// </summary>
    NameThenID,

    /// <summary>
    /// Encode object names as object short names.
    /// </summary>
    ShortName,

    /// <summary>
    /// Encode object names as object long names.
    /// </summary>
    LongName,

    /// <summary>
    /// Encode object names as object friendly names.
    /// </summary>
    FriendlyName,

    /// <summary>The ID alone: the same value as <see cref="ID"/>.</summary>
    IDOnly = ID,
    /// <summary>The form used for directory (Active Directory) paths.</summary>
    ActiveDirectory = FriendlyName + 1,
    /// <summary>No encoding chosen.</summary>
    None,
    /// <summary>The name inside its collection's name, as "Collection[name]".</summary>
    Collection,
    /// <summary>Object names as with <see cref="Name"/>, for paths their callers enclose in double quotes.</summary>
    DoubleQuoted,
    /// <summary>Object names as with <see cref="Name"/>, for relative paths their callers enclose in double quotes.</summary>
    DoubleQuotedRelative,
    /// <summary>Object names as with <see cref="Name"/>, for paths shown in messages.</summary>
    Hex,
}
