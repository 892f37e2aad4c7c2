using System;
using System.Globalization;

namespace OSIsoft.CommandLine
{
    /// <summary>A command line argument that contains a <see cref="System.DateTime"/> value.</summary>
    /// <seealso cref="OSIsoft.CommandLine.CommandLineArgument"/>
    // This class can be used as is.
    /// <remarks>
    /// If this argument is not spefied, the <see cref="DateTimeArgument.Value"/> returns <see cref="System.DateTime.MinValue"/>, which is used
    /// as the marker for a missing value. Use the <see cref="DateTimeArgument.HasValue"/> method to check if the argument was specified on the command line.
    /// </remarks>
    [Serializable]
    internal sealed class DateTimeArgument : CommandLineArgument
    {
        /// <summary>
        /// Gets/sets the default value for this argument. The default is <see cref="System.DateTime.MinValue"/>.
        /// </summary>
        public DateTime DefaultValue
        {
            get { return _defaultValue; }
            set
            {
                _defaultValue = value;
                // Setting the default also overwrites Value, so set DefaultValue before parsing or
                // it will clobber a parsed value.
                Value = value;
            }
        }
        DateTime _defaultValue;

        /// <summary>
        /// Gets the DateTime value of this argument.
        /// </summary>
        public DateTime Value { get; private set; }

        /// <summary>
        /// Returns true if a value was present on the command line.
        /// </summary>
        public override bool HasValue
        {
            // MinValue means "not given", so a default other than MinValue makes HasValue true
            // even when the switch was never typed, and a parsed MinValue counts as absent.
            get { return Value != DateTime.MinValue; }
        }

        internal override void SetValue(string newValue)
        {
            // DateTime.MinValue is used as a marker for a missing value.
            this.Value = DateTime.Parse(newValue, CultureInfo.CurrentCulture);
        }

        internal override string GetHelpSyntax()
        {
            return string.Format(CultureInfo.CurrentCulture, "/{0}:<DateTime string>", LongName);
        }

        internal override string GetHelpDefaultValue()
        {
            if (NoDefaultValue) return null;
            // A MinValue default is the "none" marker, so the base text is shown instead of
            // printing year one.
            if (DefaultValue != DateTime.MinValue)
            {
                return DefaultValue.ToString(CultureInfo.CurrentCulture);
            }
            return base.GetHelpDefaultValue();
        }

        /// <summary>
        /// Gets diagnostic information for debugging purposes.
        /// </summary>
        public override string ToString()
        {
            return String.Format(CultureInfo.CurrentCulture,
                "DateTime '{0}'='{1}'", LongName, Value);
        }
    }
}
