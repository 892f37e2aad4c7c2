/*
 * Assembly-level attribute holding a product version string unchanged, with no parsing or checks,
 * and showing it behind a name prefix.
 */
using System;

[AttributeUsage(AttributeTargets.Assembly)]
public sealed class AssemblyProductVersionAttribute : Attribute
{
    public AssemblyProductVersionAttribute(string productVersion)
    {
        this.ProductVersion = productVersion;
    }
    public string ProductVersion { get; private set; }
    /// <summary>
    /// A null version gives just the prefix.
    /// </summary>
    public override string ToString()
    {
        return "ProductVersion: " + ProductVersion;
    }
}
