/*
 * Assembly-level attribute that turns a build-time string into a DateTime when constructed and
 * shows it with a name prefix.
 */
using System;
using System.Globalization;

[AttributeUsage(AttributeTargets.Assembly)]
public sealed class AssemblyBuildTimeAttribute : Attribute
{
    public AssemblyBuildTimeAttribute(string buildTime)
    {
        // The fixed en-US culture with user overrides off reads dates month-first on any machine,
        // and bad or null text throws here.
        IFormatProvider culture = new System.Globalization.CultureInfo("en-US", false);
        this.BuildTime = DateTime.Parse(buildTime, culture);
    }
    public DateTime BuildTime { get; private set; }
    public override string ToString()
    {
        // Output follows the current culture, so it may differ from the input text.
        return "BuildTime: " + BuildTime.ToString(CultureInfo.CurrentCulture);
    }
}
