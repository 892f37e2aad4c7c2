using System;

namespace OSIsoft.AF;

/// <summary>
/// Defines a path filter keyword.
/// </summary>
public enum AFPathFilterType
{
    /// <summary>
    /// Matches AF objects that contain a Name, or Database, time rule
    /// whose Name matches the pattern specified
    /// by the argument string. If the object is an attribute,
    /// its Description will be searched as well.
    /// </summary>
    Name,

    /// <summary>
    /// Matches AF objects that have an Index, or Database, adjustment
    /// whose Index value is accepted by the argument string. 
    /// </summary>
    Index,

    /// <summary>
    /// Matches AF objects of the template specified by
    /// the argument string, or Database, has its derived
    /// template named matching the argument string.
    /// </summary>
    Template,

    /// <summary>
    /// Matches AF elements that have any category Name in
    /// their collection whose Name matches the pattern specified
    /// by the argument string. If the object is an attribute,
    /// its Description will be searched as well.
    /// </summary>
    Category,

    /// <summary>
    /// Matches AF elements that are the base for any
    /// element reference whose Name matches the pattern specified
    /// by the argument string.
    /// </summary>
    ReferenceType,

    /// <summary>
    /// Matches objects whose Description matches the pattern specified
    /// by the argument string. For an attribute, its Name will be searched as well.
    /// </summary>
    Description,

    /// <summary>
    /// Array notation, represents attributes whose Type is of the pattern specified
    /// by the argument string.
    /// </summary>
    Type,

    /// <summary>
    /// Angle brackets, represents attributes whose Default UOM Name matches the pattern specified
    /// by the argument string.
    /// </summary>
    UOM,

    /// <summary>
    /// Implied by commas, represents attributes containing any traits that match the pattern specified
    /// by the argument string.
    /// </summary>
    Trait,

    /// <summary>No filter.</summary>
    None,
}
