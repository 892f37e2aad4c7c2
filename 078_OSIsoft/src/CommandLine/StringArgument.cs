using System;
using System.Diagnostics.CodeAnalysis;
using System.Globalization;

namespace OSIsoft.CommandLine
{
    /// <summary>
    /// Command-line argument that represents a value string.
    /// </summary>
    [Serializable]
    sealed class StringArgument : CommandLineArgument
    {
        /// <summary>
        /// Kept apart from Value so help reports the configured default even after parsing replaces
        /// Value.
        /// </summary>
        string _defaultValue;

        /// <summary>
        /// Indicates if the result string is allowed to be null otherwise empty string is substituted.
        /// </summary>
        public bool AllowNullValue { get; set; }

        /// <summary>
        /// Assigns this command-line arguments default value.
        /// </summary>
        public string DefaultValue {
            get { return _defaultValue; }
            set
            {
                _defaultValue = value;
                // A non-null default makes HasValue true before any parsing, so a required check
                // is met by the default alone.
                Value = value;
            }
        }

        /// <summary>
        /// Contains current value of this command-line argument.
        /// </summary>
        public string Value { get; private set; }

        /// <summary>
        /// returns true if the value of this command-line argument was specified in command-line.
        /// </summary>
        public override bool HasValue
        {
            // Unlike the other value types, having a value means Value is not null rather than
            // having been parsed.
            get { return Value != null; }
        }

        #region CommandLineArgument overrides

        /// <summary>
        /// Sets value of this command-line argument from value string.
        /// </summary>
        /// <param name="newValue">Value string from command-line.</param>
        [SuppressMessage("Microsoft.Design", "CA1062:Validate arguments of public methods")]
        internal override void SetValue(string newValue)
        {
            // With AllowNullValue a bare option becomes the empty string, which still counts as a
            // value.
            if (AllowNullValue && (newValue == null))
                newValue = string.Empty;

            // Without AllowNullValue a bare option is an error.
            if (newValue == null)
                throw new ArgumentNullException(LongName);

            Value = newValue;
        }

        /// <summary>
        /// Returns syntax for the argument.  
        /// </summary>
        [SuppressMessage("Microsoft.Design", "CA1062:Validate arguments of public methods")]
        internal override string GetHelpSyntax()
        {
            return string.Format(CultureInfo.CurrentCulture, "/{0}:<string>", LongName);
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

            // An empty default is treated as no default in help.
            if (!String.IsNullOrEmpty(DefaultValue))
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
            return string.Format(CultureInfo.CurrentCulture, "String '{0}'='{1}'", LongName, Value);
        }
    }
}
