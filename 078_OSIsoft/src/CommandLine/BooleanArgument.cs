using System;
using System.Diagnostics.CodeAnalysis;
using System.Globalization;

namespace OSIsoft.CommandLine
{
    /// <summary>
    /// Command-line argument representing a true/false value.
    /// </summary>
    [Serializable]
    sealed class BooleanArgument : CommandLineArgument
    {
        /// <summary>
        /// Kept apart from Value so help can show the configured default even after the command
        /// line changes Value.
        /// </summary>
        bool _defaultValue;
        bool _wasSet;

        /// <summary>
        /// Assigns this command-line arguments default value.
        /// </summary>
        public bool DefaultValue
        {
            get { return _defaultValue; }
            set
            {
                _defaultValue = value;
                // Setting the default also sets the current value, so DefaultValue must be
                // assigned before parsing.
                Value = value;
            }
        }

        /// <summary>
        /// Contains current value of this command-line argument.
        /// </summary>
        public bool Value { get; private set; }

        /// <summary>
        /// returns true if the value of this command-line argument was specified in command-line.
        /// </summary>
        public override bool HasValue
        {
            // True only when the command line supplied the option; a default does not count.
            get { return _wasSet; }
        }

        #region CommandLineArgument overrides

        /// <summary>
        /// Sets value of this command-line argument from value string.
        /// </summary>
        /// <param name="newValue">Value string from command-line.</param>
        [SuppressMessage("Microsoft.Design", "CA1062:Validate arguments of public methods")]
        internal override void SetValue(string newValue)
        {
            // A bare option with no text means true.
            if (String.IsNullOrEmpty(newValue))
            {
                Value = true;
            }
            else
            {
                // Text other than true or false, in any casing, makes Convert throw.
                Value = Convert.ToBoolean(newValue, CultureInfo.CurrentCulture);
            }
            _wasSet = true;
        }

        /// <summary>
        /// Returns syntax for the argument.  "value" is for argument name only "value:value" specifies the value type.
        /// </summary>
        [SuppressMessage("Microsoft.Design", "CA1062:Validate arguments of public methods")]
        internal override string GetHelpSyntax()
        {
            return string.Format(CultureInfo.CurrentCulture, "/{0}[-]", LongName);
        }

        /// <summary>
        /// Retrieve the default value
        /// </summary>
        /// <returns>string representing the default value.  MAY BE NULL</returns>
        [SuppressMessage("Microsoft.Design", "CA1062:Validate arguments of public methods")]
        internal override string GetHelpDefaultValue()
        {
            // Help shows a default only when it is true, since false is the unset state.
            if ((NoDefaultValue == true) || (DefaultValue == false))
                return null;

            return DefaultValue.ToString();
        }
        #endregion

        public override string ToString()
        {
            return string.Format(CultureInfo.CurrentCulture, "Boolean '{0}'={1}", LongName, Value);
        }
    }
}
