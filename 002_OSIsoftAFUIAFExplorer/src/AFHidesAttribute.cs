using System;

#pragma warning disable CS1591

namespace OSIsoft.AF.UI.AFExplorer
{
  /// <summary>
  /// Allows an Explorer PlugIn to hide one or more .NET types written as semi-colon delimited 
  /// string (i.e., "OSIsoft.AF.AFDataBase;OSIsoft.AF.AFElement") from the Explorer host. 
  /// </summary>
  /// <example>
  /// [AFHides("OSIsoft.AF.AFDataBase")]
  /// </example>
  /// <remarks>
  /// In previous releases, users could apply the static methods: "StaticSupportTypes" and
  /// "StaticHiddenTypes" to an inherited PalettePlugIn or NavigatorPlugIn.  
  /// With the introduction of attributes in the .NET framework we make use of AttributeType
  /// AttributeTargets.Class, which means you now have to decorate your subclass with an AFHidesAttribute.
  /// </remarks>
 [AttributeUsage(AttributeTargets.Class)]
  public sealed class AFHidesAttribute : Attribute
  {
    /// <summary>
    /// Holds one type name or several separated by ';', stored as given without trimming.
    /// </summary>
    private string typeName;

    /// <summary>
    /// Initializes a new instance of the AFHidesAttribute class.
    /// </summary>
    /// <param name="typeName">The .NET type the Explorer PlugIn should hide from the Explorer host (i.e., "OSIsoft.AF.AFDataBase"). 
    /// This parameter also accepts one or more semi-colon separated strings (i.e., "OSIsoft.Common.AFDataBase; OSIsoft.Common.AFElement").</param>
    public AFHidesAttribute(string typeName)
    {
      this.typeName = typeName;
    }

    /// <summary>
    /// Returns the .NET type name (or semi-colon separated strings representing .NET types) the Explorer Plug-Ins will hide.
    /// </summary>
    public string HidesType
    {
      get
      {
        // Returns the raw string; any split on ';' is left to the code that reads it.
        return this.typeName;
      }
    }
  }
}
