using System;
using System.Globalization;

namespace OSIsoft
{
    /// <summary>
    /// AssemblyProductVersionAttribute represents the product version of this AFSDK.
    /// </summary>
    [AttributeUsage(AttributeTargets.Assembly)]
    public sealed class AssemblyProductVersionAttribute : Attribute
    {
        /// <summary>
        /// AssemblyProductVersionAttribute constructor 
        /// </summary>
        /// <param name="productVersion"> The product version.</param>
        public AssemblyProductVersionAttribute(string productVersion)
        {
            ProductVersion = productVersion;
        }

        /// <summary>
        /// ProductVersion property
        /// </summary>
        public string ProductVersion { get; private set; }

        /// <summary>
        /// Return the AssemblyProductVersionAttribute.
        /// </summary>
        /// <returns>string - "ProductVersion: " + [AF SDK product version]</returns>
        public override string ToString()
        {
            // A null version is concatenated as an empty string, giving "ProductVersion: ".
            return "ProductVersion: " + ProductVersion;
        }
    }

    /// <summary>
    /// AssemblyBuildLabelAttribute represents the build number of this AFSDK.
    /// </summary>
    [AttributeUsage(AttributeTargets.Assembly)]
    public sealed class AssemblyBuildLabelAttribute : Attribute
    {
        /// <summary>
        /// AssemblyBuildLabelAttribute constructor 
        /// </summary>
        /// <param name="buildLabel"> The build number.</param>
        public AssemblyBuildLabelAttribute(string buildLabel)
        {
            BuildLabel = buildLabel;
        }

        /// <summary>
        /// BuildLabel property
        /// </summary>
        public string BuildLabel { get; private set; }

        /// <summary>
        /// Return the AssemblyBuildLabelAttribute.
        /// </summary>
        /// <returns>string - "BuildLabel: " + [AF SDK build number]</returns>
        public override string ToString()
        {
            // A null label prints as "BuildLabel: " with nothing after it.
            return "BuildLabel: " + BuildLabel;
        }
    }

    /// <summary>
    /// AssemblyBuildTimeAttribute represents the building time of this AFSDK.
    /// </summary>
    [AttributeUsage(AttributeTargets.Assembly)]
    public sealed class AssemblyBuildTimeAttribute : Attribute
    {
        /// <summary>
        /// AssemblyBuildTimeAttribute constructor 
        /// </summary>
        /// <param name="buildTime"> The build time.</param>
        public AssemblyBuildTimeAttribute(string buildTime)
        {
            IFormatProvider culture = new CultureInfo("en-US", false);
            // Parsing with a fixed en-US culture (false means user overrides on the machine are
            // ignored) makes the same attribute string give the same date on every machine, so
            // "03/04/2020" is always March 4, never April 3. An unparsable string throws
            // FormatException here, which surfaces when the attribute is read through reflection,
            // not at compile time.
            BuildTime = DateTime.Parse(buildTime, culture);
        }

        /// <summary>
        /// BuildTime property
        /// </summary>
        public DateTime BuildTime { get; private set; }

        /// <summary>
        /// Return the AssemblyBuildTimeAttribute.
        /// </summary>
        /// <returns>string - "BuildTime: " + the [AF SDK build time] in the current culture.</returns>
        public override string ToString()
        {
            // Output uses the current culture, so the text varies by machine and may not parse
            // back with the en-US rule used by the constructor.
            return "BuildTime: " + BuildTime.ToString(CultureInfo.CurrentCulture);
        }
    }

    /// <summary>
    /// AssemblyTimeOutDateAttributeto represents the expiring date of this AFSDK.
    /// </summary>
    [AttributeUsage(AttributeTargets.Assembly)]
    public sealed class AssemblyTimeOutDateAttribute : Attribute
    {
        /// <summary>
        /// AssemblyTimeOutDateAttribute constructor 
        /// </summary>
        /// <param name="timeOutDate"> The time-out date.</param>
        public AssemblyTimeOutDateAttribute(string timeOutDate)
        {
            IFormatProvider culture = new CultureInfo("en-US", false);
            // Same rule as the build time: the string must be in en-US form, for example
            // "12/31/2025" meaning December 31; a day-first value such as "31/12/2025" throws
            // FormatException when the attribute is read.
            TimeOutDate = DateTime.Parse(timeOutDate, culture);
        }

        /// <summary>
        /// TimeOutDate property
        /// </summary>
        public DateTime TimeOutDate { get; private set; }

        /// <summary>
        /// Return the AssemblyTimeOutDateAttribute.
        /// </summary>
        /// <returns>string - "TimeOutDate: " + the [AF SDK time-out date] in the current culture.</returns>
        public override string ToString()
        {
            // Printed in the current culture, so the result is for display only and is not
            // guaranteed to round-trip through the constructor.
            return "TimeOutDate: " + TimeOutDate.ToString(CultureInfo.CurrentCulture);
        }
    }
}
