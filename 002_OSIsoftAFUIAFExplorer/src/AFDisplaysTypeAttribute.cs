using System;

#pragma warning disable CS1591

namespace OSIsoft.AF.UI.AFExplorer
{
  /// <summary>
  /// Allows an <see cref="AFNavigatorPlugIn"/> to register support for one or more .NET types written
  /// as semi-colon delimited string (i.e., "OSIsoft.AF.AFDataBase;OSIsoft.AF.AFElement").
  /// </summary>
  /// <example>
  /// [AFDisplaysType("OSIsoft.AF.AFDataBase")]
  /// </example>
  /// <remarks>
  /// In previous releases, users could apply the static methods: "StaticSupportTypes" and
  /// "StaticHiddenTypes" to an inherited <see cref="AFPalettePlugIn"/> or <see cref="AFNavigatorPlugIn"/>.
  /// With the introduction of attributes in the .NET framework we make use of AttributeType
  /// AttributeTargets.Class.
  /// </remarks>
  [AttributeUsage(AttributeTargets.Class)] 
  public sealed class AFDisplaysTypeAttribute : Attribute
  {
    /// <summary>
    /// A raw string that may hold several type names separated by ';'. It is not trimmed, so "A; B"
    /// gives " B", which will not match a type's FullName.
    /// </summary>
    private string typeName;

    /// <summary>
    /// Initializes a new instance of the AFDisplaysTypeAttribute class.
    /// </summary>
    /// <param name="typeName">The .NET type the <see cref="AFNavigatorPlugIn"/> will support (i.e., "OSIsoft.AF.AFDataBase"). 
    /// This parameter also accepts one or more semi-colon separated strings (i.e., "OSIsoft.Common.AFDataBase; OSIsoft.Common.AFElement").</param>
    public AFDisplaysTypeAttribute(string typeName)
    {
      this.typeName = typeName;
    }

    /// <summary>
    /// Returns the .NET type name (or semi-colon separated strings representing .NET types) the <see cref="AFNavigatorPlugIn"/> will support.
    /// </summary>
    public string DisplaysType
    {
      get
      {
        // Callers split this on ';' and compare each part exactly against Type.FullName.
        return this.typeName;
      }
    }
  }
}
