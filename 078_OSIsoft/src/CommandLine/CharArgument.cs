using System;
using System.Diagnostics.CodeAnalysis;
using System.Globalization;

namespace OSIsoft.CommandLine
{
    /// <summary>
    /// Command-line argument that represents a single character value.
    /// </summary>
    [Serializable]
    sealed class CharArgument : CommandLineArgument
    {
        /// <summary>
        /// Kept apart from Value so help reports the configured default after parsing.
        /// </summary>
        char _defaultValue;
        bool _wasSet;

        #region Argument Type Specific Properties
        /// <summary>
        /// Assigns this command-line arguments default value.
        /// </summary>
        public char DefaultValue
        {
            get { return _defaultValue; }
            set
            {
                _defaultValue = value;
                // Assigning a default also sets the current value; assign it before parsing.
                Value = value;
            }
        }

        /// <summary>
        /// Contains current value of this command-line argument.
        /// </summary>
        public char Value { get; private set; }

        /// <summary>
        /// returns true if the value of this command-line argument was specified in command-line.
        /// </summary>
        public override bool HasValue
        {
            // True only after SetValue succeeds; a default alone never counts.
            get { return _wasSet; }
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
            // Convert.ToChar on a string needs exactly one character; null, empty or longer text
            // throws, and _wasSet stays false.
            Value = Convert.ToChar(newValue, CultureInfo.CurrentCulture);
            this._wasSet = true;
        }

        /// <summary>
        /// Returns syntax for the argument.  
        /// </summary>
        [SuppressMessage("Microsoft.Design", "CA1062:Validate arguments of public methods")]
        internal override string GetHelpSyntax()
        {
            return string.Format(CultureInfo.CurrentCulture, "/{0}:<char>", LongName);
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
            // Char.MinValue is the unset state, so a zero character is never shown as a default.
            if (DefaultValue != Char.MinValue)
                return DefaultValue.ToString();

            return base.GetHelpDefaultValue();
        }
        #endregion

        /// <summary>
        /// Override debugger string for diagnositcs
        /// </summary>
        /// <returns>Returns a formated string representing this command-line argument.</returns>
        public override string ToString()
        {
            return string.Format(CultureInfo.CurrentCulture, "Char '{0}'='{1}'", LongName, Value);
        }
    }
}
