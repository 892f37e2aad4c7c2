using System;
using System.ComponentModel;

namespace OSIsoft.AF;

/// <summary>
/// Represents the fields that will be included in a search.
/// </summary>
[Flags]
[TypeConverter(typeof(AFEnumConverter))]
public enum AFSearchField
{
    /// <summary>
    /// Include the name field in the search.
    /// </summary>
    Name = 0x00000001,

    /// <summary>
    /// Include the description field in the search.
    /// </summary>
    Description = 0x00000002,

    /// <summary>
    /// Include the categories field in the search.
    /// </summary>
    Categories = 0x00000004,

    /// <summary>
    /// Include the template field in the search.
    /// </summary>
    Template = 0x00000008,

    /// <summary>
    /// Include the department field in the search.
    /// </summary>
    Department = 0x00000010,

    /// <summary>
    /// Include the email field in the search.
    /// </summary>
    EMail = 0x00000020,
    // Names callers written against other SDK versions use.
    Category = Categories,
    ElementTemplate = Template,
    TemplateName = Template,
}
