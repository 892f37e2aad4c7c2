using System;
using System.Globalization;

namespace OSIsoft.CommandLine
{
    /// <summary>
    /// Abstract base class for all command-line arguments.
    /// </summary>
    /// <seealso cref="CommandLineParser"/>
    [Serializable]
    internal abstract class CommandLineArgument
    {
        #region Abstract Members
        /// <summary>
        /// Informs the user of whether or not a value has been set for this argument.
        /// In some cases, the usage of this flag may differ from the value of <see cref="IsRequired"/>.
        /// </summary>
        /// <value>Has a value been specified?</value>
        public abstract bool HasValue { get; }

        /// <summary>
        /// Sets the value of the argument to the given string.
        /// In some cases, this value must be converted to another type.
        /// </summary>
        /// <param name="newValue">New value for this argument.</param>
        internal abstract void SetValue(string newValue);

        /// <summary>
        /// Builds the syntax string used to describe the usage of this argument and its (optional) value.
        /// </summary>
        /// <returns>A description of the syntax required to use this argument.</returns>
        /// <seealso cref="GetHelpText"/>
        internal abstract string GetHelpSyntax();


        #endregion
        #region Virtual Members

        /// <summary>
        /// Determines if the argument setting is required.
        /// This is distinct from the name <see cref="HasValue"/> so that <see cref="IsRequired"/> can be
        /// used to specify a default value.
        /// </summary>
        /// <value>True is this argument requires a value.</value>
        public bool IsRequired
        {
            get;
            set;
        }

        /// <summary>
        /// Valudates the argument's state.
        /// </summary>
        /// <exception cref="System.ArgumentException">If the argument is in an invalid state.</exception>
        internal virtual void Validate(bool overrideRequiredArgs)
        {
            // Is this a required argument?
            if (!overrideRequiredArgs && IsRequired && (!HasValue))
            {
                // A value counts as present according to each subclass's HasValue. For string and
                // DateTime arguments, a default alone can satisfy this check.
                throw new ArgumentException(
                    string.Format(CultureInfo.CurrentCulture, "Required argument '{0}' was not specified.", LongName));
            }
        }

        /// <summary>
        /// Overrides required argument validation.
        /// </summary>
        public bool OverrideRequiredArgs
        {
            get;
            set;
        }

        /// <summary>
        /// Determines if the argument should be used as the default argument if none if provided.
        /// </summary>
        /// <value>True to use this argument as the default.</value>
        public bool IsDefault
        {
            get;
            set;
        }

        /// <summary>
        /// Determines if this argument should appear in the help screens.
        /// </summary>
        /// <value>True to hide this argument from end users.</value>
        public bool IsHidden
        {
            get; set;
        }

        /// <summary>
        /// Determines if the argument should show its default value in the help syntax.
        /// </summary>
        /// <value>True to hide the default argument value from end users.</value>
        /// <seealso cref="GetHelpDefaultValue"/>
        public bool NoDefaultValue
        {
            get; set;
        }

        /// <summary>
        /// Determines if the argument should have a (single character) short name.
        /// </summary>
        /// <value>True to hide the short name of this argument from end users.</value>
        public bool NoShortName
        {
            get; set;
        }

        /// <summary>
        /// Gets and sets the description of this argument.
        /// </summary>
        /// <value>The (textual) help for this option.</value>
        public string HelpText
        {
            get; set;
        }

        /// <summary>
        /// Gets or sets the short name of the argument.
        /// </summary>
        /// <value>The shortname for the argument.</value>
        public string ShortName
        {
            get; set;
        }

        /// <summary>
        /// Gets or sets the long name of the argument.
        /// </summary>
        /// <value>The longname for the argument.</value>
        public string LongName
        {
            get; set;
        }

        /// <summary>
        /// Returns true if a non-null, non-empty short name has been specified.
        /// </summary>
        public bool HasShortName { get { return ! string.IsNullOrEmpty(ShortName); } }

        /// <summary>
        /// Set to true when the argument's full short/long name and value can be printed on one line of text.
        /// </summary>
        internal virtual bool UseFullLine { get { return false; } }

        /// <summary>
        /// True if a newline character should be appended to the help syntax after the help text is displayed.
        /// </summary>
        internal virtual bool AppendNewlineAfterHelpText { get { return true; } }

        /// <summary>
        /// Builds the help text used to describe the usage of this argument and its (optional) value.
        /// </summary>
        /// <returns>A description of the syntax required to use this argument.</returns>
        /// <seealso cref="GetHelpSyntax"/>
        internal virtual string GetHelpText()
        {
            return this.HelpText;
        }

        /// <summary>
        /// Builds the string used to describe the default value of this string.
        /// </summary>
        /// <returns>A string representing the default value or null to indicate no help should be shown.</returns>
        internal virtual string GetHelpDefaultValue()
        {
            return null;
        }
        #endregion
    }

    /// <summary>
    /// This class is used to add text (and new lines) before or after other arguments.
    /// </summary>
    [Serializable]
    internal sealed class GroupArgument : CommandLineArgument
    {
        /// <summary>
        /// Creates a group argument with the given help text.
        /// </summary>
        /// <param name="longName">Help text to show.</param>
        public GroupArgument(string longName)
        {
            // The long name holds the heading text, not a switch name. NoShortName keeps it from
            // getting a one-letter alias.
            this.LongName = longName;
            this.NoShortName = true;
        }

        /// <summary>
        /// Always false.
        /// </summary>
        public override bool HasValue
        {
            get
            {
                return false;
            }
        }

        /// <summary>
        /// Always throws an exception.
        /// </summary>
        internal override void SetValue(string newValue)
        {
            // Groups are display-only, so any attempt to assign a value throws.
            throw new InvalidOperationException("Group values cannot be set.");
        }

        /// <summary>
        /// Returns a string containing the long name framed by dashes, on a new indented line.
        /// </summary>
        internal override string GetHelpSyntax()
        {
            // This produces a blank line, five spaces of indent, and then "-- Name --".
            return string.Format(
                  CultureInfo.CurrentCulture
                , "{0}{1}-- {2} --"
                , Environment.NewLine
                , new string(' ', 5)
                , this.LongName
                );
        }

        /// <summary>
        /// Always true.
        /// </summary>
        internal override bool UseFullLine { get { return true; } }

        /// <summary>
        /// Always false, because we don't want to insert a newline following the help text.
        /// </summary>
        internal override bool AppendNewlineAfterHelpText { get { return false; } }
    }

    /// <summary>
    /// This class is used for a command-line parameter with a presence or no-presence value.
    /// </summary>
    [Serializable]
    internal sealed class FlagArgument : CommandLineArgument
    {
        /// <summary>
        /// Gets a flag indicating whether or not the flag was set on the command-line.
        /// </summary>
        /// <value>True if the user specified this flag.</value>
        public bool IsSet
        {
            get;
            private set;
        }

        /// <summary>
        /// Gets a flag indicating whether or not the flag was set on the command-line.
        /// </summary>
        /// <value>True if the user specified this flag.</value>
        public override bool HasValue
        {
            get
            {
                return this.IsSet;
            }
        }

        /// <summary>
        /// Sets this flag to true.  Note that the only valid value to this argument is
        /// the empty string, see BooleanArgument.SetValue for better support for flags
        /// with arguments.
        /// </summary>
        /// <param name="newValue">The value to set (note that the empty string is used here).</param>
        internal override void SetValue(string newValue)
        {
            // The value is ignored, so any text after the flag still just marks it as set.
            this.IsSet = true;
        }

        /// <summary>
        /// Returns a string in the form /{LongName}
        /// </summary>
        /// <returns>A string describing the format of using this flag.</returns>
        internal override string GetHelpSyntax()
        {
            return string.Format(CultureInfo.CurrentCulture, "/{0}", this.LongName);
        }

        #region Utility Methods
        /// <summary>
        /// Returns a string containing the current flag's long name and its state.
        /// </summary>
        /// <returns>A string containing the current flag's long name and its state.</returns>
        public override string ToString()
        {
            return string.Format(CultureInfo.CurrentCulture, "Flag '{0}' IsSet={1}", this.LongName, this.IsSet);
        }
        #endregion
    }

    /// <summary>
    /// This class is used for a command-line boolean parameter.
    /// </summary>
    [Serializable]
    internal sealed class BooleanArgument : CommandLineArgument
    {
        #region Member Variables
        private bool _defaultValue;
        #endregion
        #region Public Properties
        /// <summary>
        /// Gets and sets the default value of this argument.  The default is only used when the
        /// argument is not explicitly specified on the command-line.  If a value is not specified in the command-line
        /// arguments and IsRequired is false, the value of the argument will be the default.
        /// </summary>
        /// <value>The default value of the argument.</value>
        public bool DefaultValue
        {
            get
            {
                return this._defaultValue;
            }

            set
            {
                // Assigning the default also overwrites Value. Setting DefaultValue after parsing
                // would discard the parsed value, so defaults must be set before SetValue is
                // called. This same rule holds for every typed argument below.
                this._defaultValue = value;
                this.Value = value;
            }
        }

        /// <summary>
        /// Gets a boolean indicating whether or not the argument was specified on the command-line.
        /// </summary>
        public bool Value
        {
            get;
            private set;
        }

        /// <summary>
        /// Specifies whether or not a value was specified for this parameter.
        /// The behavior of this flag may differ from the use of the IsRequired state,
        /// which is used to determine whether or not a default value has been specified.
        /// </summary>
        /// <value>True if the user specified this flag.</value>
        public override bool HasValue
        {
            get
            {
                return this._wasSet;
            }
        }
        #endregion
        #region Member Variables
        /// <summary>
        /// Set to true when the value has been specified by the user.
        /// </summary>
        private bool _wasSet;
        #endregion
        #region Public Methods
        /// <summary>
        /// Sets this flag's value based on the passed parameter.  Valid inputs
        /// are: empty (meaning true), True and False.
        /// </summary>
        /// <param name="newValue">The new value of this flag.</param>
        internal override void SetValue(string newValue)
        {
            if (string.IsNullOrEmpty(newValue))
            {
                // An empty value means the flag was given bare, as in "/name", and reads as true.
                this.Value = true;
            }
            else
            {
                // Only text that Convert.ToBoolean accepts ("True"/"False", any case) is valid
                // here. Other text throws FormatException, and _wasSet stays false.
                this.Value = Convert.ToBoolean(newValue, CultureInfo.CurrentCulture);
            }

            this._wasSet = true;
        }

        /// <summary>
        /// Returns a string in the form /{LongName}[-]
        /// </summary>
        /// <returns>A string describing the format of using this boolean argument.</returns>
        internal override string GetHelpSyntax()
        {
            return string.Format(CultureInfo.CurrentCulture, "/{0}[-]", this.LongName);
        }

        /// <summary>
        /// Returns 'true' or 'false' of the default value (unless the default hasn't been set or NoDefaultValue is true).
        /// </summary>
        /// <returns>A string to use while displaying help regarding the default value or null to hide it.</returns>
        internal override string GetHelpDefaultValue()
        {
            // A false default is hidden from help, so only a true default is shown.
            if (this.NoDefaultValue || (! this.DefaultValue))
            {
                return null;
            }
            else
            {
                return this.DefaultValue.ToString();
            }
        }
        #endregion
        #region Utility Methods
        /// <summary>
        /// Returns a string containing the current flag's long name and its value.
        /// </summary>
        /// <returns>A string containing the current flag's long name and its value.</returns>
        public override string ToString()
        {
            return string.Format(CultureInfo.CurrentCulture, "Boolean '{0}'={1}", this.LongName, this.Value);
        }
        #endregion
    }

    /// <summary>
    /// This class is used for a command-line integer parameter.
    /// This class derives from CommandLineArgument.
    /// </summary>
    [Serializable]
    internal sealed class IntegerArgument : CommandLineArgument
    {
        #region Member Variables
        private int _defaultValue;
        #endregion
        #region Public Properties
        /// <summary>
        /// Gets and sets the default value of this argument.  The default is only used when the
        /// argument is not explicitly specified on the command-line.  If a value is not specified in the command-line
        /// arguments and IsRequired is false, the value of the argument will be the default.
        /// </summary>
        /// <value>The default value of the argument.</value>
        public int DefaultValue
        {
            get
            {
                return this._defaultValue;
            }

            set
            {
                // Setting the default also resets Value, so it must happen before parsing.
                this._defaultValue = value;
                this.Value = value;
            }
        }

        /// <summary>
        /// Gets an integer indicating the value of the argument.
        /// </summary>
        public int Value
        {
            get;
            private set;
        }

        /// <summary>
        /// Specifies whether or not a value was specified for this parameter.
        /// The behavior of this flag may differ from the use of the IsRequired state,
        /// which is used to determine whether or not a default value has been specified.
        /// </summary>
        /// <value>True if the user specified this flag.</value>
        public override bool HasValue
        {
            get
            {
                return this._wasSet;
            }
        }
        #endregion
        #region Member Variables
        /// <summary>
        /// Set to true when the value has been specified by the user.
        /// </summary>
        private bool _wasSet;
        #endregion
        #region Public Methods
        /// <summary>
        /// Sets this flag's value based on the passed parameter.
        /// </summary>
        /// <param name="newValue">The new value of this flag.</param>
        internal override void SetValue(string newValue)
        {
            if (newValue == null)
            {
                throw new ArgumentNullException(this.LongName);
            }

            // The current culture applies to parsing. Non-numeric text throws FormatException, and
            // values outside the int range throw OverflowException. In both cases _wasSet stays
            // false.
            this.Value = Convert.ToInt32(newValue, CultureInfo.CurrentCulture);
            this._wasSet = true;
        }

        /// <summary>
        /// Returns a string in the form /{LongName}:<integer>
        /// </summary>
        /// <returns>A string describing the format of using this integer argument.</returns>
        internal override string GetHelpSyntax()
        {
            return string.Format(CultureInfo.CurrentCulture, "/{0}:<integer>", this.LongName);
        }

        /// <summary>
        /// Returns a string version of the default value (unless NoDefaultValue is true).
        /// </summary>
        /// <returns>A string to use while displaying help regarding the default value or null to hide it.</returns>
        internal override string GetHelpDefaultValue()
        {
            if (this.NoDefaultValue)
            {
                return null;
            }
            else
            {
                return this.DefaultValue.ToString(CultureInfo.CurrentCulture);
            }
        }
        #endregion
        #region Utility Methods
        /// <summary>
        /// Returns a string containing the current argument's long name and its value.
        /// </summary>
        /// <returns>A string containing the current argument's long name and its value.</returns>
        public override string ToString()
        {
            return string.Format(CultureInfo.CurrentCulture, "Integer '{0}'={1}", this.LongName, this.Value);
        }
        #endregion
    }

    /// <summary>
    /// This class is used for a command-line parameter representing a double.
    /// </summary>
    [Serializable]
    internal sealed class DoubleArgument : CommandLineArgument
    {
        #region Member Variables
        private double _defaultValue;
        #endregion
        #region Public Properties
        /// <summary>
        /// Gets and sets the default value of this argument.  The default is only used when the
        /// argument is not explicitly specified on the command-line.  If a value is not specified in the command-line
        /// arguments and IsRequired is false, the value of the argument will be the default.
        /// </summary>
        /// <value>The default value of the argument.</value>
        public double DefaultValue
        {
            get
            {
                return this._defaultValue;
            }

            set
            {
                this._defaultValue = value;
                this.Value = value;
            }
        }

        /// <summary>
        /// Gets a double indicating the value of the argument.
        /// </summary>
        public double Value
        {
            get;
            private set;
        }

        /// <summary>
        /// Specifies whether or not a value was specified for this parameter.
        /// The behavior of this flag may differ from the use of the IsRequired state,
        /// which is used to determine whether or not a default value has been specified.
        /// </summary>
        /// <value>True if the user specified this flag.</value>
        public override bool HasValue
        {
            get
            {
                return this._wasSet; 
            }
        }
        #endregion
        #region Member Variables
        /// <summary>
        /// Set to true when the value has been specified by the user.
        /// </summary>
        private bool _wasSet;
        #endregion
        #region Public Methods
        /// <summary>
        /// Sets this flag's value based on the passed parameter.
        /// </summary>
        /// <param name="newValue">The new value of this flag.</param>
        internal override void SetValue(string newValue)
        {
            if (newValue == null)
            {
                throw new ArgumentNullException(this.LongName);
            }

            // The current culture decides the decimal separator. For example, "1,5" parses as 1.5
            // where the comma is the decimal mark.
            this.Value = Convert.ToDouble(newValue, CultureInfo.CurrentCulture);
            this._wasSet = true;
        }

        /// <summary>
        /// Returns a string in the form /{LongName}:<double>
        /// </summary>
        /// <returns>A string describing the format of using this double argument.</returns>
        internal override string GetHelpSyntax()
        {
            return string.Format(CultureInfo.CurrentCulture, "/{0}:<double>", this.LongName);
        }

        /// <summary>
        /// Returns a string version of the default value (unless NoDefaultValue is true).
        /// </summary>
        /// <returns>A string to use while displaying help regarding the default value or null to hide it.</returns>
        internal override string GetHelpDefaultValue()
        {
            if (this.NoDefaultValue)
            {
                return null;
            }
            else
            {
                return this.DefaultValue.ToString(CultureInfo.CurrentCulture);
            }
        }
        #endregion
        #region Utility Methods
        /// <summary>
        /// Returns a string containing the current argument's long name and its value.
        /// </summary>
        /// <returns>A string containing the current argument's long name and its value.</returns>
        public override string ToString()
        {
            return string.Format(CultureInfo.CurrentCulture, "Double '{0}'={1}", this.LongName, this.Value);
        }
        #endregion
    }

    /// <summary>
    /// This class is used for a command-line parameter of type char.
    /// </summary>
    [Serializable]
    internal sealed class CharArgument : CommandLineArgument
    {
        #region Member Variables
        private char _defaultValue;
        #endregion
        #region Public Properties
        /// <summary>
        /// Gets and sets the default value of this argument.  The default is only used when the
        /// argument is not explicitly specified on the command-line.  If a value is not specified in the command-line
        /// arguments and IsRequired is false, the value of the argument will be the default.
        /// </summary>
        /// <value>The default value of the argument.</value>
        public char DefaultValue
        {
            get
            {
                return this._defaultValue;
            }

            set
            {
                this._defaultValue = value;
                this.Value = value;
            }
        }

        /// <summary>
        /// Gets a character indicating the value of the argument.  If the value has not been
        /// set on the command line, the value is the default value.
        /// </summary>
        public char Value
        {
            get;
            private set;
        }

        /// <summary>
        /// Specifies whether or not a value was specified for this parameter.
        /// The behavior of this flag may differ from the use of the IsRequired state,
        /// which is used to determine whether or not a default value has been specified.
        /// </summary>
        /// <value>True if the user specified this flag.</value>
        public override bool HasValue
        {
            get
            {
                return this._wasSet;
            }
        }
        #endregion
        #region Member Variables
        /// <summary>
        /// Set to true when the value has been specified by the user.
        /// </summary>
        private bool _wasSet;
        #endregion
        #region Public Methods
        /// <summary>
        /// Sets this flag's value based on the passed parameter,
        /// which must be exactly one character long.
        /// </summary>
        /// <param name="newValue">The new value of this flag.</param>
        internal override void SetValue(string newValue)
        {
            // The input must be exactly one character. Null, empty or longer text throws, and
            // _wasSet stays false.
            this.Value = Convert.ToChar(newValue, CultureInfo.CurrentCulture);
            this._wasSet = true;
        }

        /// <summary>
        /// Returns a string in the form /{LongName}:<char>
        /// </summary>
        /// <returns>A string describing the format of using this char argument.</returns>
        internal override string GetHelpSyntax()
        {
            return string.Format(CultureInfo.CurrentCulture, "/{0}:<char>", this.LongName);
        }

        /// <summary>
        /// Returns a string version of the default value (unless the default hasn't been set or NoDefaultValue is true).
        /// </summary>
        /// <returns>A string to use while displaying help regarding the default value or null to hide it.</returns>
        internal override string GetHelpDefaultValue()
        {
            if (this.NoDefaultValue)
            {
                return null;
            }
            else if (this.DefaultValue != '\0')
            {
                return this.DefaultValue.ToString();
            }
            else
            {
                return base.GetHelpDefaultValue();
            }
        }
        #endregion
        #region Utility Methods
        /// <summary>
        /// Returns a string containing the current argument's long name and its value.
        /// </summary>
        /// <returns>A string containing the current argument's long name and its value.</returns>
        public override string ToString()
        {
            return string.Format(CultureInfo.CurrentCulture, "Char '{0}'='{1}'", this.LongName, this.Value);
        }
        #endregion
        }

    /// <summary>
    /// This class is used for a command-line parameter of type string.
    /// </summary>
    [Serializable]
    internal sealed class StringArgument : CommandLineArgument
    {
        #region Member Variables
        private string _defaultValue;
        #endregion
        #region Public Properties
        /// <summary>
        /// Set true to allow a null value.
        /// </summary>
        public bool AllowNullValue
        {
            get;
            set;
        }

        /// <summary>
        /// Gets and sets the default value of this argument.  The default is only used when the
        /// argument is not explicitly specified on the command-line.  If a value is not specified in the command-line
        /// arguments and IsRequired is false, the value of the argument will be the default.
        /// </summary>
        /// <value>The default value of the argument.</value>
        public string DefaultValue
        {
            get
            {
                return this._defaultValue;
            }

            set
            {
                this._defaultValue = value;
                this.Value = value;
            }
        }

        /// <summary>
        /// Gets a string indicating the value of the argument.  If the value has not been
        /// set on the command line, the value is null.  If this parameter was empty on the command
        /// line (for instance "cmdstub /str:", it will be the empty string.
        /// </summary>
        public string Value
        {
            get;
            private set;
        }

        /// <summary>
        /// Specifies whether or not a value was specified for this parameter.
        /// The behavior of this flag may differ from the use of the IsRequired state,
        /// which is used to determine whether or not a default value has been specified.
        /// </summary>
        /// <value>True if the user specified this flag.</value>
        public override bool HasValue
        {
            get
            {
                // HasValue depends on Value being non-null, not on a set flag. Setting a non-null
                // DefaultValue therefore makes HasValue true, and a required string argument with
                // a default passes Validate. An empty string "/str:" also counts as having a
                // value.
                return this.Value != null;
            }
        }
        #endregion
        #region Public Methods
        /// <summary>
        /// Sets this flag's value based on the passed parameter.
        /// Note that this function never sets the Value member to null (empty
        /// strings will be used instead).
        /// </summary>
        /// <param name="newValue">The new value of this flag.</param>
        internal override void SetValue(string newValue)
        {
            // With AllowNullValue, a null input becomes the empty string, so Value is never null
            // after SetValue. Without it, null is rejected below.
            if (this.AllowNullValue && newValue == null)
            {
                newValue = string.Empty;
            }

            if (newValue == null)
            {
                throw new ArgumentNullException(this.LongName);
            }

            this.Value = newValue;
        }

        /// <summary>
        /// Returns a string in the form /{LongName}:<string>
        /// </summary>
        /// <returns>A string describing the format of using this string argument.</returns>
        internal override string GetHelpSyntax()
        {
            return string.Format(CultureInfo.CurrentCulture, "/{0}:<string>", this.LongName);
        }

        /// <summary>
        /// Returns a string version of the default value (unless the default hasn't been set or NoDefaultValue is true).
        /// </summary>
        /// <returns>A string to use while displaying help regarding the default value or null to hide it.</returns>
        internal override string GetHelpDefaultValue()
        {
            if (this.NoDefaultValue)
            {
                return null;
            }
            else if (! string.IsNullOrEmpty(this.DefaultValue))
            {
                return this.DefaultValue.ToString();
            }
            else
            {
                return base.GetHelpDefaultValue();
            }
        }
        #endregion
        #region Utility Methods
        /// <summary>
        /// Returns a string containing the current argument's long name and its value.
        /// </summary>
        /// <returns>A string containing the current argument's long name and its value.</returns>
        public override string ToString()
        {
            return string.Format(CultureInfo.CurrentCulture, "String '{0}'='{1}'", this.LongName, this.Value);
        }
        #endregion
        }

    /// <summary>
    /// This class is used for a command-line parameters of type string repeated multiple times.
    /// </summary>
    [Serializable]
    internal sealed class StringsArgument : CommandLineArgument
    {
        /// <summary>
        /// Constructor
        /// </summary>
        public StringsArgument()
        {
            // The list starts out empty rather than null, so SetValue can append without a null
            // check.
            Value = new System.Collections.Generic.List<string>();
        }

        #region Public Properties
        /// <summary>
        /// Set to true to insure that values are not repeated (case-insensitive).
        /// </summary>
        public bool Unique
        {
            get;
            set;
        }

        /// <summary>
        /// Gets the list of values specified for the argument.  If the value has not been
        /// set on the command line, the list is empty.
        /// </summary>
        public System.Collections.Generic.List<string> Value
        {
            get;
            private set;
        }

        /// <summary>
        /// Specifies whether or not a value was specified for this parameter.
        /// The behavior of this flag may differ from the use of the IsRequired state,
        /// which is used to determine whether or not a default value has been specified.
        /// </summary>
        /// <value>True if the user specified this flag.</value>
        public override bool HasValue
        {
            get
            {
                return Value != null && Value.Count > 0;
            }
        }
        #endregion
        #region Public Methods
        /// <summary>
        /// Sets this flag's value based on the passed parameter.
        /// </summary>
        /// <param name="newValue">The new value of this flag.</param>
        internal override void SetValue(string newValue)
        {
            if (newValue == null)
            {
                throw new ArgumentNullException(this.LongName);
            }
            // The duplicate check ignores case, so "/x:Abc /x:abc" is rejected when Unique is set.
            // Without Unique, duplicates are kept in the order given.
            if (Unique &&
                Value.Find(delegate(string s) { return string.Equals(s, newValue, StringComparison.OrdinalIgnoreCase); })
                    != null)
            {
                throw new ArgumentException(
                    string.Format(CultureInfo.CurrentCulture,
                    "'{0}:{1}' was defined more than once with the same value.", this.LongName, newValue));
            }

            // Each occurrence appends a value. Nothing here clears the list, so values build up
            // across calls.
            this.Value.Add(newValue);
        }

        /// <summary>
        /// Returns a string in the form /{LongName}:<string>
        /// </summary>
        /// <returns>A string describing the format of using this string argument.</returns>
        internal override string GetHelpSyntax()
        {
            return string.Format(CultureInfo.CurrentCulture, "/{0}:<string>", this.LongName);
        }

        /// <summary>
        /// Returns the help text of this argument.
        /// </summary>
        /// <returns>Help text for this argument.</returns>
        internal override string GetHelpText()
        {
            string helpText = base.GetHelpText();
            // When this is the default argument, the note about repetition is not added to the
            // help text.
            if (!this.IsDefault)
            {
                if (this.Unique)
                {
                    helpText = helpText + " This parameter may be specified more than once, but values must be unique.";
                }
                else
                {
                    helpText = helpText + " This parameter may be specified more than once.";
                }
            }

            return helpText;
        }
        #endregion
        #region Utility Methods
        /// <summary>
        /// Returns a string containing the current argument's long name and all its values;
        /// </summary>
        /// <returns>A string containing the current argument's long name and its values.</returns>
        public override string ToString()
        {
            System.Text.StringBuilder sb = new System.Text.StringBuilder();
            sb.AppendFormat(CultureInfo.CurrentCulture, "Strings[{0}] '{1}':", this.Value.Count, this.LongName);
            foreach (string s in this.Value)
            {
                sb.AppendLine();
                sb.AppendFormat(CultureInfo.CurrentCulture, "  {0}", s);
            }

            return sb.ToString();
        }
        #endregion
        }

    /// <summary>
    /// This class is used for a command-line parameters of type T repeated multiple times.
    /// </summary>
    [Serializable]
    internal sealed class ListArgument<T> : CommandLineArgument
        where T : struct
    {
        #region Public Properties
        /// <summary>
        /// Gets the list of values specified for the argument.  If the value has not been
        /// set on the command line, the list is empty.
        /// </summary>
        public System.Collections.Generic.List<T> Value
        {
            get;
            private set;
        }

        /// <summary>
        /// Specifies whether or not a value was specified for this parameter.
        /// The behavior of this flag may differ from the use of the IsRequired state,
        /// which is used to determine whether or not a default value has been specified.
        /// </summary>
        /// <value>True if the user specified this flag.</value>
        public override bool HasValue
        {
            get
            {
                return Value != null && Value.Count > 0;
            }
        }
        #endregion
        #region Public Methods
        /// <summary>
        /// Constructor
        /// </summary>
        public ListArgument()
        {
            // The list starts out empty, which lets SetValue append directly.
            Value = new System.Collections.Generic.List<T>();
        }

        /// <summary>
        /// Sets this flag's value based on the passed parameter.
        /// </summary>
        /// <param name="newValue">The new value of this flag.</param>
        internal override void SetValue(string newValue)
        {
            if (newValue == null)
            {
                throw new ArgumentNullException(this.LongName);
            }

            T theValue;
            // Convert.ChangeType uses the current culture, so decimal separators in numeric lists
            // follow regional settings. Text that cannot convert throws, and nothing is added to
            // the list.
            theValue = (T)Convert.ChangeType(newValue, typeof(T), CultureInfo.CurrentCulture);
            Value.Add(theValue);
        }

        /// <summary>
        /// Returns a string in the form /{LongName}:<type>
        /// </summary>
        /// <returns>A string describing the format of using this list argument.</returns>
        internal override string GetHelpSyntax()
        {
            // Dropping the "System." prefix turns typeof(Int32) into "<Int32>" in the help syntax.
            return string.Format(CultureInfo.CurrentCulture, "/{0}:<{1}>", this.LongName,
                 typeof(T).ToString().Replace("System.", String.Empty));
        }

        /// <summary>
        /// Returns the help text of this argument.
        /// </summary>
        /// <returns>Help text for this argument.</returns>
        internal override string GetHelpText()
        {
            string helpText = base.GetHelpText();
            // The repetition note is left out when this is the default argument.
            if (!this.IsDefault)
            {
                helpText = helpText + " This parameter may be specified more than once.";
            }

            return helpText;
        }
        #endregion
        #region Utility Methods
        /// <summary>
        /// Returns a string containing the current argument's long name and all its values;
        /// </summary>
        /// <returns>A string containing the current argument's long name and its values.</returns>
        public override string ToString()
        {
            System.Text.StringBuilder sb = new System.Text.StringBuilder();
            sb.AppendFormat(CultureInfo.CurrentCulture, "List[{0}] '{1}':", this.Value.Count, this.LongName);
            foreach (T t in this.Value)
            {
                sb.AppendLine();
                sb.AppendFormat(CultureInfo.CurrentCulture, "  {0}", t);
            }

            return sb.ToString();
        }
        #endregion
    }

    /// <summary>
    /// This class is used for a command-line parameter of type DateTime.
    /// </summary>
    [Serializable]
    internal sealed class DateTimeArgument : CommandLineArgument
    {
        #region Member Variables
        private System.DateTime _defaultValue;
        #endregion
        #region Public Properties
        /// <summary>
        /// Gets and sets the default value of this argument.  The default is only used when the
        /// argument is not explicitly specified on the command-line.  If a value is not specified in the command-line
        /// arguments and IsRequired is false, the value of the argument will be the default.
        /// </summary>
        /// <value>The default value of the argument.</value>
        public System.DateTime DefaultValue
        {
            get
            {
                return this._defaultValue;
            }

            set
            {
                this._defaultValue = value;
                this.Value = value;
            }
        }

        /// <summary>
        /// Gets a DateTime indicating the value of the argument.  If the value has not been
        /// set on the command-line and no default was given, the value is DateTime.MinValue.
        /// </summary>
        public System.DateTime Value
        {
            get;
            private set;
        }

        /// <summary>
        /// Specifies whether or not a value was specified for this parameter.
        /// The behavior of this flag may differ from the use of the IsRequired state,
        /// which is used to determine whether or not a default value has been specified.
        /// </summary>
        /// <value>True if the user specified this flag.</value>
        public override bool HasValue
        {
            get
            {
                // HasValue compares against DateTime.MinValue, not a set flag. A non-MinValue
                // DefaultValue makes the argument count as specified. An explicit value equal to
                // MinValue counts as unspecified.
                return this.Value != System.DateTime.MinValue;
            }
        }
        #endregion
        #region Public Methods
        /// <summary>
        /// Sets this flag's value based on the passed parameter.
        /// </summary>
        /// <param name="newValue">The new value of this flag.</param>
        internal override void SetValue(string newValue)
        {
            // DateTime.Parse uses the current culture, so the accepted date order depends on the
            // machine's regional settings. Invalid text throws FormatException, and null throws
            // ArgumentNullException.
            this.Value = DateTime.Parse(newValue, CultureInfo.CurrentCulture);
        }

        /// <summary>
        /// Returns a string in the form /{LongName}:<DateTime string>
        /// </summary>
        /// <returns>A string describing the format of using this DateTime argument.</returns>
        internal override string GetHelpSyntax()
        {
            return string.Format(CultureInfo.CurrentCulture, "/{0}:<DateTime string>", this.LongName);
        }

        /// <summary>
        /// Returns a string version of the default value (unless the default hasn't been set or NoDefaultValue is true).
        /// </summary>
        /// <returns>A string to use while displaying help regarding the default value or null to hide it.</returns>
        internal override string GetHelpDefaultValue()
        {
            if (this.NoDefaultValue)
            {
                return null;
            }
            else if (this.DefaultValue != System.DateTime.MinValue)
            {
                return this.DefaultValue.ToString(CultureInfo.CurrentCulture);
            }
            else
            {
                return base.GetHelpDefaultValue();
            }
        }
        #endregion
        #region Utility Methods
        /// <summary>
        /// Returns a string containing the current argument's long name and its value.
        /// </summary>
        /// <returns>A string containing the current argument's long name and its value.</returns>
        public override string ToString()
        {
            return string.Format(CultureInfo.CurrentCulture, "DateTime '{0}'='{1}'", this.LongName, this.Value);
        }
        #endregion
    }

    /// <summary>
    /// Parameterized class used for arguments that map to enumerated values.
    /// </summary>
    [Serializable]
    internal sealed class EnumArgument<T> : CommandLineArgument
        where T : struct
    {
        #region Member Variables
        private T _defaultValue;
        #endregion
        #region Public Properties
        /// <summary>
        /// Commands that the specified value multiple flags are valid.
        /// </summary>
        public bool AllowMultipleFlags
        {
            get;
            set;
        }

        /// <summary>
        /// Gets and sets the default value of this argument.  The default is only used when the
        /// argument is not explicitly specified on the command-line.  If a value is not specified in the command-line
        /// arguments and IsRequired is false, the value of the argument will be the default.
        /// </summary>
        /// <value>The default value of the argument.</value>
        public T DefaultValue
        {
            get
            {
                return this._defaultValue;
            }

            set
            {
                this._defaultValue = value;
                this.Value = value;
            }
        }

        /// <summary>
        /// Set to true to show all parameter values, including the default value.
        /// </summary>
        public bool ListDefaultValue
        {
            get;
            set;
        }

        /// <summary>
        /// Gets the enumerated value (as type T) of the argument.
        /// </summary>
        public T Value
        {
            get;
            private set;
        }

        /// <summary>
        /// Use to determine if one particular enum flag is set.
        /// </summary>
        /// <param name="other">The flag to check.</param>
        /// <returns>Returns true if other is one of the specified flags for this instance.</returns>
        public bool IsFlagSet(T other)
        {
            // Both values are converted to int, so enums with an underlying type wider than int
            // can overflow here. A flag whose value is 0 can never report as set, because 0 ANDed
            // with anything is 0. Any shared bit counts, so for a composite flag this returns true
            // when only part of it is present.
            int thisValue = Convert.ToInt32(other, CultureInfo.CurrentCulture);
            int currentValue= Convert.ToInt32(this.Value, CultureInfo.CurrentCulture);
            return (thisValue & currentValue) != 0;
        }
        
        /// <summary>
        /// Specifies whether or not a value was specified for this parameter.
        /// The behavior of this flag may differ from the use of the IsRequired state,
        /// which is used to determine whether or not a default value has been specified.
        /// </summary>
        /// <value>True if the user specified this flag.</value>
        public override bool HasValue
        {
            get
            {
                return _wasSet;
            }
        }
        #endregion
        #region Member Variables
        /// <summary>
        /// True if the user set the value on the command line.
        /// </summary>
        private bool _wasSet;
        #endregion
        #region Public Methods
        /// <summary>
        /// Sets this flag's value based on the passed parameter.
        /// </summary>
        /// <param name="newValue">The new value of this flag.</param>
        internal override void SetValue(string newValue)
        {
            if (newValue == null)
            {
                throw new ArgumentNullException(this.LongName);
            }

            try
            {
                string value = newValue;
                if (_wasSet && AllowMultipleFlags)
                {
                    value = value + "," + this.Value.ToString();
                }
                // When AllowMultipleFlags is set and a value was already given, the new name and
                // the current value are joined with a comma. Enum.Parse then ORs them together, so
                // "/opt:A /opt:B" yields A|B. Otherwise each later occurrence replaces the earlier
                // one. Parsing ignores case.
                this.Value = (T)Enum.Parse(typeof(T), value, true);
                this._wasSet = true;
            }
            catch (ArgumentException)
            {
                // Alows a partial match
                if (newValue.Length > 0)
                {
                    // A partial match is tried only after an exact parse fails and the input is
                    // not empty. Names are scanned in the order Enum.GetNames returns them, and
                    // the first name that starts with the input wins. For example, "cre" picks the
                    // first name beginning with "Cre", even if another name also matches.
                    foreach (string item in Enum.GetNames(typeof(T)))
                    {
                        if (item.StartsWith(newValue, StringComparison.OrdinalIgnoreCase))
                        {
                            string value = item;
                            if (_wasSet && AllowMultipleFlags)
                            {
                                value = value + "," + this.Value.ToString();
                            }
                            this.Value = (T)Enum.Parse(typeof(T), value, true);
                            this._wasSet = true;
                            // Returning here skips the rethrow below. Only input that matches no
                            // name as a prefix reaches the throw.
                            return;
                        }
                    }
                }
                // The rethrow keeps the original ArgumentException from Enum.Parse, so the caller
                // sees the exact-parse failure and not a prefix failure.
                throw;
            }
            }

        /// <summary>
        /// Returns a string in the form /{LongName}:{enum values} - the default value is left out unless
        /// the argument is required, ListDefaultValue is set or NoDefaultValue is set.
        /// </summary>
        /// <returns>A string describing the format of using this enum argument.</returns>
        internal override string GetHelpSyntax()
        {
            System.Text.StringBuilder sb = new System.Text.StringBuilder();
            sb.AppendFormat(CultureInfo.CurrentCulture, "/{0}:", this.LongName);
            bool first = true;
            sb.Append('{');
            foreach (System.Reflection.FieldInfo fi in typeof(T).GetFields())
            {
                // Only static fields are enum members; the instance field holds the underlying
                // value and is skipped. The default member is left out of the list unless the
                // argument is required, ListDefaultValue is set or NoDefaultValue is set. This is
                // because GetHelpDefaultValue shows the default separately.
                if (fi.IsStatic &&
                    (this.IsRequired || this.ListDefaultValue || this.NoDefaultValue || fi.Name != this.DefaultValue.ToString()))
                {
                    if (first)
                    {
                        first = false;
                    }
                    else
                    {
                        sb.Append("|");
                    }
                    sb.Append(fi.Name);
                }
            }
            sb.Append('}');
            return sb.ToString();
        }

        /// <summary>
        /// Returns a string version of the default value (unless the argument is required or NoDefaultValue is true).
        /// </summary>
        /// <returns>A string to use while displaying help regarding the default value or null to hide it.</returns>
        internal override string GetHelpDefaultValue()
        {
            if (this.NoDefaultValue)
            {
                return null;
            }
            else if (! this.IsRequired)
            {
                return this.DefaultValue.ToString();
            }
            else
            {
                return base.GetHelpDefaultValue();
            }
        }
        #endregion
        #region Utility Methods
        /// <summary>
        /// Returns a string containing the current argument's long name and its value.
        /// </summary>
        /// <returns>A string containing the current argument's long name and its value.</returns>
        public override string ToString()
        {
            return string.Format(CultureInfo.CurrentCulture, "Enum '{0}'='{1}'", this.LongName, this.Value);
        }
        #endregion
    }
}
