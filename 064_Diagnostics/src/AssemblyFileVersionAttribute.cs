/*
 * Defines four assembly-level attributes holding a product version, build label, build time and
 * time-out date. Each one stores its constructor argument in a privately set property and prints
 * it with a labelled ToString. The two date attributes parse their text with fixed en-US rules, so
 * bad text makes construction throw.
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

    public override string ToString()
    {
        return "BuildLabel: " + this.ProductVersion;
    }
}

[AttributeUsage(AttributeTargets.Assembly)]
public sealed class AssemblyBuildLabelAttribute : Attribute
{
    public AssemblyBuildLabelAttribute(string buildLabel)
    {
        this.BuildLabel = buildLabel;
    }

    public string BuildLabel { get; private set; }

    public override string ToString()
    {
        return "BuildLabel: " + this.BuildLabel;
    }
}

[AttributeUsage(AttributeTargets.Assembly)]
public sealed class AssemblyBuildTimeAttribute : Attribute
{
    public AssemblyBuildTimeAttribute(string buildTime)
    {
        // The en-US culture keeps month/day order the same on every machine. Text that
        // DateTime.Parse cannot read throws FormatException, and null throws
        // ArgumentNullException.
        System.IFormatProvider formatProvider = new System.Globalization.CultureInfo("en-US", false /* readonly*/);
        this.BuildTime = System.DateTime.Parse(buildTime, formatProvider);
    }

    public System.DateTime BuildTime { get; private set; }

    public override string ToString()
    {
        // Printing uses the current culture, unlike parsing, so the same value can read
        // differently on each machine.
        return "BuildTime: " + this.BuildTime.ToString(System.Globalization.CultureInfo.CurrentCulture);
    }
}

[AttributeUsage(AttributeTargets.Assembly)]
public sealed class AssemblyTimeOutDateAttribute : Attribute
{
    public AssemblyTimeOutDateAttribute(string timeOutDate)
    {
        System.IFormatProvider formatProvider = new System.Globalization.CultureInfo("en-US", false /* readonly*/);
        // Parsed with the same en-US rules as the build time.
        this.TimeOutDate = System.DateTime.Parse(timeOutDate, formatProvider);
    }

    public System.DateTime TimeOutDate { get; private set; }

    public override string ToString()
    {
        return "TimeOutDate: " + this.TimeOutDate.ToString(System.Globalization.CultureInfo.CurrentCulture);
    }
}
