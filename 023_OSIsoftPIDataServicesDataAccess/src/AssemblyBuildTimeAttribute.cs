using System;
using System.Globalization;

/// <summary>   Custom attribute to store an assembly's build time.</summary>
[AttributeUsage(AttributeTargets.Assembly)]
public sealed class AssemblyBuildTimeAttribute : Attribute
{
    /// <summary>   Sets the build time so that the assembly can store it as part of its metadata 
    ///             and return the value through its attribute.</summary>
    ///
    /// <param name="buildTime">    The build date and time in the form "MM/DD/YYYY HH:MM:SS" </param>
    public AssemblyBuildTimeAttribute(string buildTime)
    {
        IFormatProvider provider = new CultureInfo("en-US", false);
        // Parsed with a fixed en-US culture so month-first text reads the same on every machine.
        // Text that does not parse throws FormatException when reflection reads the attribute.
        this.BuildTime = DateTime.Parse(buildTime, provider);
    }

    /// <summary>   Gets the build time. </summary>
    ///
    /// <value> The build time. </value>
    public DateTime BuildTime { get; private set; }

    /// <summary>   Returns a <see cref="System.String" /> that represents this BuildTimeAttribute.
    ///             </summary>
    ///
    /// <returns>   A <see cref="System.String" /> that represents this BuildTimeAttribute.
    ///             </returns>
    public override string ToString()
    {
        // Formatted in the current culture, so this output differs between machines even though
        // parsing does not.
        return "BuildTime: " + this.BuildTime.ToString(CultureInfo.CurrentCulture);
    }
}
