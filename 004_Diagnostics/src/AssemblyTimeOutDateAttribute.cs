/*
 * Assembly-level attribute that parses a time-out date string into a DateTime when constructed and
 * shows it with a name prefix.
 */
using System;
using System.Globalization;

[AttributeUsage(AttributeTargets.Assembly)]
public sealed class AssemblyTimeOutDateAttribute : Attribute
{
    public AssemblyTimeOutDateAttribute(string timeOutDate)
    {
        // Parsing uses en-US rules with user overrides off, so the month comes first on any
        // machine, and invalid text throws here.
        IFormatProvider culture = new System.Globalization.CultureInfo("en-US", false);
        this.TimeOutDate = DateTime.Parse(timeOutDate, culture);
    }
    public DateTime TimeOutDate { get; private set; }
    public override string ToString()
    {
        // The shown text uses the current culture, not the input format.
        return "TimeOutDate: " + TimeOutDate.ToString(CultureInfo.CurrentCulture);
    }
}
