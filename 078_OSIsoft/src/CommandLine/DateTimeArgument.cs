using System;
using System.Diagnostics.CodeAnalysis;
using System.Globalization;

namespace OSIsoft.CommandLine
{
    /// <summary>
    /// Command-line argument that represents a value string in DateTime format.
    /// </summary>
    [Serializable]
    sealed class DateTimeArgument : CommandLineArgument
    {
        /// <summary>
        /// Only the default is stored; whether a value exists is judged from Value.
        /// </summary>
        DateTime _defaultValue;

        #region Argument Type Specific Properties
        /// <summary>
        /// Assigns this command-line arguments default value.
        /// </summary>
        public DateTime DefaultValue {
            get { return _defaultValue; }
            set
            {
                _defaultValue = value;
                // Any default other than DateTime.MinValue makes HasValue true before parsing.
                Value = value;
            }
        }

        /// <summary>
        /// Contains current value of this command-line argument.
        /// </summary>
        public DateTime Value { get; private set; }

        /// <summary>
        /// returns true if the value of this command-line argument was specified in command-line.
        /// </summary>
        public override bool HasValue
        {
            // DateTime.MinValue marks unset, so parsing to exactly that value also reads as unset.
            get { return this.Value != DateTime.MinValue; }
        }
        #endregion

        #region CommandLineArgument overrides

        /// <summary>
        /// Sets value of this command-line argument from value string.
        /// </summary>
        /// <param name="newValue">Value string from command-line.</param>
        [SuppressMessage("Microsoft.Design", "CA1062:Validate arguments of public methods")]
        internal override void SetValue(string newValue)
        {
            // Parsed with the current culture, so date order follows the user's settings; null or
            // unreadable text throws.
            Value = DateTime.Parse(newValue, CultureInfo.CurrentCulture);
        }

        /// <summary>
        /// Returns syntax for the argument.  
        /// </summary>
        [SuppressMessage("Microsoft.Design", "CA1062:Validate arguments of public methods")]
        internal override string GetHelpSyntax()
        {
            return string.Format(CultureInfo.CurrentCulture, "/{0}:<DateTime string>", LongName);
        }

        /// <summary>
        /// Retrieve the default value
        /// </summary>
        /// <returns>string representing the default value.  MAY BE NULL</returns>
        [SuppressMessage("Microsoft.Design", "CA1062:Validate arguments of public methods")]
        internal override string GetHelpDefaultValue()
        {
            if (NoDefaultValue == true)
                return null;
            // A MinValue default is treated as no default in help.
            if (DefaultValue != DateTime.MinValue)
                return DefaultValue.ToString(CultureInfo.CurrentCulture);

            return base.GetHelpDefaultValue();
        }
        #endregion

        /// <summary>
        /// Override debugger string for diagnositcs
        /// </summary>
        /// <returns>Returns a formated string representing this command-line argument.</returns>
        public override string ToString()
        {
            return string.Format(CultureInfo.CurrentCulture, "DateTime '{0}'='{1}'", LongName, Value);
        }
    }
}
