using System;

namespace OSIsoft.AF;

/// <summary>
/// Members that plug-ins built for several versions of this library call instead of members of
/// the framework that older frameworks do not have.
/// </summary>
public static class AFBackwardCompatibility
{
    /// <summary>
    /// An empty argument list.
    /// </summary>
    public static readonly object[] EmptyArray = new object[0];

    /// <summary>
    /// Formats <paramref name="format"/> with <paramref name="args"/> in
    /// <paramref name="provider"/>'s culture.
    /// </summary>
    public static string Format(IFormatProvider provider, string format, params object[] args)
    {
        return string.Format(provider, format, args ?? EmptyArray);
    }
}
