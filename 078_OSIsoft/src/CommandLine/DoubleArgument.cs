using System;
using System.Diagnostics.CodeAnalysis;
using System.Globalization;

namespace OSIsoft.CommandLine
{
    /// <summary>
    /// Command-line argument that represents a value string in double format.
    /// </summary>
    [Serializable]
    sealed class DoubleArgument : CommandLineArgument
    {
        /// <summary>
        /// Kept apart from Value so help reports the configured default after parsing.
        /// </summary>
        double _defaultValue;
        bool _wasSet;

        #region Argument Type Specific Properties

        /// <summary>
        /// Assigns this command-line arguments default value.
        /// </summary>
        public double DefaultValue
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
        public double Value { get; private set; }

        /// <summary>
        /// returns true if the value of this command-line argument was specified in command-line.
        /// </summary>
        public override bool HasValue
        {
            // True only after SetValue succeeds; a default alone never counts.
            get { return this._wasSet; }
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
            // A bare option without text is rejected, because a number needs a value.
            if (newValue == null)
                throw new ArgumentNullException(LongName);

            // Parsed with the current culture, so the decimal separator follows the user's
            // settings; bad text throws and _wasSet stays false.
            Value = Convert.ToDouble(newValue, CultureInfo.CurrentCulture);
            this._wasSet = true;
        }

        /// <summary>
        /// Returns syntax for the argument.  
        /// </summary>
        [SuppressMessage("Microsoft.Design", "CA1062:Validate arguments of public methods")]
        internal override string GetHelpSyntax()
        {
            return string.Format(CultureInfo.CurrentCulture, "/{0}:<double>", LongName);
        }

        /// <summary>
        /// Retrieve the default value
        /// </summary>
        /// <returns>string representing the default value.  MAY BE NULL</returns>
        [SuppressMessage("Microsoft.Design", "CA1062:Validate arguments of public methods")]
        internal override string GetHelpDefaultValue()
        {
            // Without NoDefaultValue even a zero default appears in help.
            if (NoDefaultValue == true)
                return null;

            return DefaultValue.ToString(CultureInfo.CurrentCulture);
        }
        #endregion

        /// <summary>
        /// Override debugger string for diagnositcs
        /// </summary>
        /// <returns>Returns a formated string representing this command-line argument.</returns>
        public override string ToString()
        {
            return string.Format(CultureInfo.CurrentCulture, "Double '{0}'={1}", LongName, Value);
        }
    }
}
