/*
 * Defines the argument kinds that the command-line parser fills in. Each subclass turns the raw
 * string passed to SetValue into its own typed Value. HasValue reports whether that argument
 * counts as supplied. GetHelpSyntax, GetHelpText and GetHelpDefaultValue describe the argument for
 * the help listing. Assigning DefaultValue also overwrites Value, so a later SetValue replaces the
 * default. Validate runs once all values are set and rejects required arguments that still have no
 * value.
 */
using System;
using System.Globalization;
using System.Runtime.Versioning;

namespace OSIsoft.CommandLine
{
    [Serializable]
    internal abstract class CommandLineArgument
    {
        public bool IsRequired { get; set; }

        /// <summary>
        /// When this argument has a value, and for a BooleanArgument that value is true, the parser
        /// passes true to every Validate call, so no required argument is checked.
        /// </summary>
        public bool OverrideRequiredArgs { get; set; }

        public bool IsDefault { get; set; }

        public bool IsHidden { get; set; }

        public bool NoDefaultValue { get; set; }

        public bool NoShortName { get; set; }

        public string HelpText { get; set; }

        public string ShortName { get; set; }

        public string LongName { get; set; }

        public bool HasShortName
        {
            get { return !String.IsNullOrEmpty(ShortName); }
        }

        public abstract bool HasValue { get; }

        /// <summary>
        /// Whether a value is present depends only on HasValue. For StringArgument, a non-null
        /// DefaultValue already makes HasValue true, so a required string with such a default never
        /// fails this check.
        /// </summary>
        internal virtual void Validate(bool overrideRequiredArgs)
        {
            // if we override the required arguments we don't need to validate its value
            if (!overrideRequiredArgs)
            {
                if (IsRequired && !HasValue)
                {
                    throw new ArgumentException(
                        String.Format(CultureInfo.CurrentCulture, "Required argument '{0}' was not specified.", LongName));
                }
            }
        }

        internal abstract void SetValue(string newValue);

        /// <summary>
        /// In the help listing, an argument with this false whose syntax is at least as wide as the
        /// syntax column gets its help text moved to the next line; true keeps the text on the same
        /// line.
        /// </summary>
        internal virtual bool UseFullLine
        {
            get { return false; }
        }

        internal virtual bool AppendNewlineAfterHelpText
        {
            get { return true; }
        }

        internal virtual string GetHelpText()
        {
            return HelpText;
        }

        internal abstract string GetHelpSyntax();

        internal virtual string GetHelpDefaultValue()
        {
            return null;
        }
    }

    [Serializable]
    internal sealed class GroupArgument : CommandLineArgument
    {
        /// <summary>
        /// NoShortName stops the parser from auto-assigning the heading's first letter as a short
        /// name.
        /// </summary>
        public GroupArgument(string longName)
        {
            LongName = longName;
            NoShortName = true;
        }

        /// <summary>
        /// Always false, so a group can never trigger the required-argument override.
        /// </summary>
        public override bool HasValue
        {
            get { return false; }
        }

        internal override void SetValue(string newValue)
        {
            throw new InvalidOperationException("Group values cannot be set.");
        }

        internal override string GetHelpSyntax()
        {
            // For LongName "Output" this yields a newline, five spaces and "-- Output --", so the
            // heading gets its own separated line in the help listing.
            return String.Format(CultureInfo.CurrentCulture, "{0}{1}-- {2} --", Environment.NewLine, new string(' ', 5), LongName);
        }

        internal override bool UseFullLine
        {
            get { return true; }
        }

        internal override bool AppendNewlineAfterHelpText
        {
            get { return false; }
        }
    }

    [Serializable]
    internal sealed class FlagArgument : CommandLineArgument
    {
        public bool IsSet { get; private set; }

        public override bool HasValue
        {
            get { return IsSet; }
        }

        /// <summary>
        /// The value is ignored. The parser turns "/name-" into the value "False", yet that still
        /// sets the flag, as does "/name:anything".
        /// </summary>
        internal override void SetValue(string newValue)
        {
            IsSet = true;
        }

        internal override string GetHelpSyntax()
        {
            return String.Format(CultureInfo.CurrentCulture, "/{0}", LongName);
        }

        public override string ToString()
        {
            return String.Format(CultureInfo.CurrentCulture, "Flag '{0}' IsSet={1}", LongName, IsSet);
        }
    }

    [Serializable]
    internal sealed class BooleanArgument : CommandLineArgument
    {
        private bool _defaultValue;

        /// <summary>
        /// Stays false when only DefaultValue is assigned, so Value can hold the default while
        /// HasValue reports false.
        /// </summary>
        private bool _wasSet;

        public bool DefaultValue
        {
            get
            {
                return _defaultValue;
            }
            set
            {
                _defaultValue = value;
                Value = value;
            }
        }

        public bool Value { get; private set; }

        public override bool HasValue
        {
            get { return _wasSet; }
        }

        internal override void SetValue(string newValue)
        {
            // A bare "/name" arrives with a null value and means true. "/name-" arrives as
            // "False". Other text goes through Convert.ToBoolean, which accepts only true/false
            // words, so "/name:yes" throws FormatException; the parser catches it and shows help.
            if (String.IsNullOrEmpty(newValue))
            {
                Value = true;
            }
            else
            {
                Value = Convert.ToBoolean(newValue, CultureInfo.CurrentCulture);
            }

            _wasSet = true;
        }

        internal override string GetHelpSyntax()
        {
            return String.Format(CultureInfo.CurrentCulture, "/{0}[-]", LongName);
        }

        internal override string GetHelpDefaultValue()
        {
            // A default is shown only when it is true. A false default prints nothing.
            return
                NoDefaultValue || !DefaultValue ? null : DefaultValue.ToString();
        }

        public override string ToString()
        {
            return String.Format(CultureInfo.CurrentCulture, "Boolean '{0}'={1}", LongName, Value);
        }
    }

    [Serializable]
    internal sealed class IntegerArgument : CommandLineArgument
    {
        private int _defaultValue;

        private bool _wasSet;

        public int DefaultValue
        {
            get
            {
                return _defaultValue;
            }
            set
            {
                _defaultValue = value;
                Value = value;
            }
        }

        public int Value { get; private set; }

        public override bool HasValue
        {
            get { return _wasSet; }
        }

        internal override void SetValue(string newValue)
        {
            // A bare "/count" with no colon gives null and throws here, with the argument's
            // LongName as the parameter name.
            if (newValue == null)
            {
                throw new ArgumentNullException(LongName);
            }

            // Convert.ToInt32 throws FormatException for text such as "1,000" or "abc", and
            // OverflowException beyond the Int32 range. Value and _wasSet stay unchanged in either
            // case.
            Value = Convert.ToInt32(newValue, CultureInfo.CurrentCulture);
            _wasSet = true;
        }

        internal override string GetHelpSyntax()
        {
            return String.Format(CultureInfo.CurrentCulture, "/{0}:<integer>", LongName);
        }

        internal override string GetHelpDefaultValue()
        {
            return NoDefaultValue ? null : DefaultValue.ToString(CultureInfo.CurrentCulture);
        }

        public override string ToString()
        {
            return String.Format(CultureInfo.CurrentCulture, "Integer '{0}'={1}", LongName, Value);
        }
    }

    [Serializable]
    internal sealed class DoubleArgument : CommandLineArgument
    {
        private double _defaultValue;

        private bool _wasSet;

        public double DefaultValue
        {
            get
            {
                return _defaultValue;
            }
            set
            {
                _defaultValue = value;
                Value = value;
            }
        }

        public double Value { get; private set; }

        public override bool HasValue
        {
            get { return _wasSet; }
        }

        internal override void SetValue(string newValue)
        {
            if (newValue == null)
            {
                throw new ArgumentNullException(LongName);
            }

            // The decimal and group separators follow the current culture, so the same text can
            // parse differently on machines with different regional settings.
            Value = Convert.ToDouble(newValue, CultureInfo.CurrentCulture);
            _wasSet = true;
        }

        internal override string GetHelpSyntax()
        {
            return String.Format(CultureInfo.CurrentCulture, "/{0}:<double>", LongName);
        }

        internal override string GetHelpDefaultValue()
        {
            return NoDefaultValue ? null : DefaultValue.ToString(CultureInfo.CurrentCulture);
        }

        public override string ToString()
        {
            return String.Format(CultureInfo.CurrentCulture, "Double '{0}'={1}", LongName, Value);
        }
    }

    [Serializable]
    internal sealed class CharArgument : CommandLineArgument
    {
        private char _defaultValue;

        private bool _wasSet;

        public char DefaultValue
        {
            get
            {
                return _defaultValue;
            }
            set
            {
                _defaultValue = value;
                Value = value;
            }
        }

        public char Value { get; private set; }

        public override bool HasValue
        {
            get { return _wasSet; }
        }

        internal override void SetValue(string newValue)
        {
            // Convert.ToChar needs a string of exactly one character. A bare "/name" (null) and
            // "/name:ab" both throw, so _wasSet is not reached.
            Value = Convert.ToChar(newValue, CultureInfo.CurrentCulture);
            _wasSet = true;
        }

        internal override string GetHelpSyntax()
        {
            return String.Format(CultureInfo.CurrentCulture, "/{0}:<char>", LongName);
        }

        internal override string GetHelpDefaultValue()
        {
            if (NoDefaultValue)
            {
                return null;
            }

            // The '\0' character is treated as having no default, so nothing is shown for an
            // unassigned default.
            return DefaultValue != '\0' ? DefaultValue.ToString() : base.GetHelpDefaultValue();
        }

        public override string ToString()
        {
            return String.Format(CultureInfo.CurrentCulture, "Char '{0}'='{1}'", LongName, Value);
        }
    }

    [Serializable]
    internal sealed class StringArgument : CommandLineArgument
    {
        private string _defaultValue;

        public bool AllowNullValue { get; set; }

        public string DefaultValue
        {
            get
            {
                return _defaultValue;
            }
            set
            {
                _defaultValue = value;
                Value = value;
            }
        }

        public string Value { get; private set; }

        public override bool HasValue
        {
            // Presence is judged by null, not emptiness, so an empty string still counts as a
            // supplied value.
            get { return Value != null; }
        }

        internal override void SetValue(string newValue)
        {
            // With AllowNullValue, a bare "/name" becomes an empty string, which then passes the
            // null check and counts as set. Without it, the bare form throws
            // ArgumentNullException.
            if (AllowNullValue && newValue == null)
            {
                newValue = String.Empty;
            }

            if (newValue == null)
            {
                throw new ArgumentNullException(LongName);
            }

            Value = newValue;
        }

        internal override string GetHelpSyntax()
        {
            return String.Format(CultureInfo.CurrentCulture, "/{0}:<string>", LongName);
        }

        internal override string GetHelpDefaultValue()
        {
            if (NoDefaultValue)
            {
                return null;
            }

            // An empty or null default prints no "Default value" note.
            return !String.IsNullOrEmpty(DefaultValue) ? DefaultValue.ToString() : base.GetHelpDefaultValue();
        }

        public override string ToString()
        {
            return String.Format(CultureInfo.CurrentCulture, "String '{0}'='{1}'", LongName, Value);
        }
    }
}
