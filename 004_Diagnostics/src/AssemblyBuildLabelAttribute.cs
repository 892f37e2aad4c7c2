/*
 * Assembly-level attribute holding a build label string exactly as given, and showing it behind a
 * fixed name prefix.
 */
using System;

[AttributeUsage(AttributeTargets.Assembly)]
public sealed class AssemblyBuildLabelAttribute : Attribute
{
    public AssemblyBuildLabelAttribute(string buildLabel)
    {
        this.BuildLabel = buildLabel;
    }
    public string BuildLabel { get; private set; }
    /// <summary>
    /// A null label gives just the prefix.
    /// </summary>
    public override string ToString()
    {
        return "BuildLabel: " + BuildLabel;
    }
}
