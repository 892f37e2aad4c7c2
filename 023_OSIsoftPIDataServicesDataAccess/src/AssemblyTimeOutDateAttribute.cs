using System;
using System.Globalization;

/// <summary>   Custom attribute to store an assembly's TimeOutDate.
///             </summary>
[AttributeUsage(AttributeTargets.Assembly)]
public sealed class AssemblyTimeOutDateAttribute : Attribute
{
    DateTime timeOutDate;

    /// <summary>   Sets the time out date so that the assembly can store it as part of its metadata 
    ///             and return the value through its attribute.</summary>
    ///
    /// <param name="timeOutDate">  Set
    ///                             AssemblyTimeOutDateAttribute to this value. </param>
    public AssemblyTimeOutDateAttribute(string timeOutDate)
    {
        // A fixed en-US culture with user overrides off makes the text parse month-first on every
        // machine, whatever the local settings.
        IFormatProvider provider = new CultureInfo("en-US", false);
        // This runs when the attribute is read through reflection, so text that does not parse
        // throws FormatException there and not at build.
        this.timeOutDate = DateTime.Parse(timeOutDate, provider);
    }

    /// <summary>   Gets the time out date. </summary>
    ///
    /// <value> The time out date. </value>
    public DateTime TimeOutDate
    {
        get { return this.timeOutDate; }
    }

    /// <summary>   Returns a <see cref="System.String" /> that represents this AssemblyTimeOutDate.
    ///             </summary>
    ///
    /// <returns>   A <see cref="System.String" /> that represents this AssemblyTimeOutDate.
    ///             </returns>
    public override string ToString()
    {
        return "TimeOutDate: " + this.timeOutDate.ToString(CultureInfo.CurrentCulture);
    }
}
