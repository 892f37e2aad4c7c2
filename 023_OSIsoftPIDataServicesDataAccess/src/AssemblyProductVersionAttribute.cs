using System;

/// <summary>   Custom attribute to store an assembly's product version. </summary>
[AttributeUsage(AttributeTargets.Assembly)]
public sealed class AssemblyProductVersionAttribute : Attribute
{
    /// <summary>   Sets the product version so that the assembly can store it as part of its metadata 
    ///             and return the value through its attribute.</summary>
    ///
    /// <param name="productVersion">   Assembly's ProductVersion attribute. </param>
    public AssemblyProductVersionAttribute(string productVersion)
    {
        // Stored as given with no validation, so a null or empty version passes through.
        this.ProductVersion = productVersion;
    }

    /// <summary>   Gets the version of the product. </summary>
    ///
    /// <value> The product version. </value>
    public string ProductVersion { get; private set; }

    /// <summary>   Returns a <see cref="System.String" /> that represents this instance.</summary>
    ///
    /// <returns>   A <see cref="System.String" /> that represents this instance.</returns>
    public override string ToString()
    {
        // A null version concatenates as empty, which leaves only the "BuildLabel: " prefix.
        return "BuildLabel: " + this.ProductVersion;
    }
}
