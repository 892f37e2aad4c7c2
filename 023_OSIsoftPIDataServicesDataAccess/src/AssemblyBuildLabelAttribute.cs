using System;

/// <summary>   Custom attribute to store an assembly's buildlabel.</summary>
[AttributeUsage(AttributeTargets.Assembly)]
public sealed class AssemblyBuildLabelAttribute : Attribute
{
    /// <summary>   Sets the buildlabel so that the assembly can store it as part of its metadata 
    ///             and return the value through its attribute.</summary>
    ///
    /// <param name="buildLabel">   The build label. </param>
    public AssemblyBuildLabelAttribute(string buildLabel)
    {
        // Stored as given with no validation, so a null or empty label passes through.
        this.BuildLabel = buildLabel;
    }

    /// <summary>   Gets the build label. </summary>
    ///
    /// <value> The build label. </value>
    public string BuildLabel { get; private set; }

    /// <summary>   Returns a <see cref="System.String" /> that represents this
    ///             AssemblyBuildLabelAttribute.</summary>
    ///
    /// <returns>   A <see cref="System.String" /> that represents this
    ///             AssemblyBuildLabelAttribute.</returns>
    public override string ToString()
    {
        // A null label concatenates as empty, which leaves only the prefix.
        return "BuildLabel: " + this.BuildLabel;
    }
}
