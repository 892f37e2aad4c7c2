using System;
using System.Globalization;
using System.Reflection;
using System.Text;

namespace OSIsoft.CommandLine
{
    #region class EnumArgument
    /// <summary>A command line argument that contains an <see cref="System.Enum"/> value.</summary>
    /// <typeparam name="T">The enumeration data type. It should be a numerical enumeration
    /// in order to use the flags feature. Other non-zero enumerations will result in undefined
    /// behavior.</typeparam>
    /// <seealso cref="OSIsoft.CommandLine.CommandLineArgument"/>
    /// <remarks>
    /// By default this is a numerical <see cref="System.Enum"/> without support for
    /// using the flags (bitwise operators). Set the <see cref="AllowMultipleFlags"/> property
    /// to enable flag support. If you use flags, the <see cref="DefaultValue"/> must be a
    /// numerical value.
    /// </remarks>
    // This class can be used as is.
    [Serializable]
    internal sealed class EnumArgument<T> : CommandLineArgument where T : struct
    {
        /// <summary>
        /// Gets/sets a value indicating if this enumeration supports flags. The default is
        /// <c>false</c>.
        /// </summary>
        public bool AllowMultipleFlags { get; set; }

        /// <summary>
        /// Gets/sets the default value for this argument. An exception will be thrown if the
        /// <see cref="System.Enum"/> type is not numeric.
        /// </summary>
        public T DefaultValue
        {
            get { return _defaultValue; }
            set
            {
                _defaultValue = value;
                // Setting the default also overwrites Value, so it must be set before parsing, and
                // it does not set _wasSet.
                Value = value;
            }
        }
        T _defaultValue;

        /// <summary>
        /// Gets/sets a value indicating if the default list should be displayed in
        /// the command line arguments using the '{valid value 1|valid value 2}' format. The
        /// <see cref="OSIsoft.CommandLine.CommandLineArgument.IsRequired"/> and
        /// <see cref="OSIsoft.CommandLine.CommandLineArgument.NoDefaultValue"/> properties
        /// must be set appropriately in order to display a default value.
        /// </summary>
        public bool ListDefaultValue { get; set; }

        /// <summary>
        /// Gets the <see cref="System.Enum"/> value for this argument.
        /// </summary>
        public T Value { get; private set; }

        /// <summary>
        /// The logical AND of the specified value and this argument's value, cast to an integer.
        /// A non-zero value indicates that the flag is set.
        /// </summary>
        public bool IsFlagSet(T other)
        {
            // Both values are taken as Int32, so enums backed by long or ulong with values beyond
            // Int32 throw on conversion.
            return ((Convert.ToInt32(other, CultureInfo.CurrentCulture) &
                    (Convert.ToInt32(this.Value, CultureInfo.CurrentCulture))) != 0);
        }

        /// <summary>
        /// Returns true if a value was present on the command line.
        /// </summary>
        public override bool HasValue
        {
            get { return _wasSet; }
        }
        bool _wasSet;

        internal override void SetValue(string newValue)
        {
            if (newValue == null)
            {
                throw new ArgumentNullException(LongName);
            }

            try
            {
                string s = newValue;
                // With flags allowed, a repeated switch joins the new name with the earlier value,
                // e.g. "Write" after "Read" parses "Write,Read"; without flags the last value
                // wins.
                if (_wasSet && AllowMultipleFlags) s = s + "," + Value;
                Value = (T)Enum.Parse(typeof(T), s, true);
                _wasSet = true;
            }
            catch (ArgumentException)
            {
                // An empty value skips the prefix search, because every name starts with the empty
                // string and the first one would always match.
                if (newValue.Length > 0)
                {
                    // Looking for a non-case-sensitive prefix match.
                    string[] names = Enum.GetNames(typeof(T));
                    // The first name in declaration order that matches wins, so an ambiguous
                    // prefix like "Re" for Read and Remove picks whichever is declared first.
                    foreach (string name in names)
                    {
                        if (name.StartsWith(newValue, StringComparison.OrdinalIgnoreCase))
                        {
                            string s = name;
                            if (_wasSet && AllowMultipleFlags) s = s + "," + Value;
                            Value = (T)Enum.Parse(typeof(T), s, true);
                            _wasSet = true;
                            return;
                        }
                    }
                }

                // For all other failures, rethrow the exception.
                throw;
            }
        }

        internal override string GetHelpSyntax()
        {
            StringBuilder result = new StringBuilder();
            result.AppendFormat(CultureInfo.CurrentCulture, "/{0}:", LongName);
            bool first = true;
            result.Append('{');
            // An enum's public static fields are its members; the instance field value__ is
            // skipped by the IsStatic test.
            foreach (FieldInfo fi in typeof(T).GetFields())
            {
                if (fi.IsStatic)
                {
                    // Hide the default value.
                    if (!IsRequired && !ListDefaultValue && !NoDefaultValue)
                    {
                        // The default member is dropped from the list for an optional argument
                        // unless ListDefaultValue is set, since it is shown separately as the
                        // default value.
                        if (fi.Name == DefaultValue.ToString()) continue;
                    }
                    if (first)
                    {
                        first = false;
                    }
                    else
                    {
                        result.Append("|");
                    }
                    result.Append(fi.Name);
                }
            }
            result.Append('}');

            return result.ToString();
        }

        internal override string GetHelpDefaultValue()
        {
            if (NoDefaultValue) return null;
            if (!IsRequired)
            {
                // Without NoDefaultValue or IsRequired the default always prints, even when it is
                // the zero member.
                return DefaultValue.ToString();
            }
            return base.GetHelpDefaultValue();
        }

        /// <summary>
        /// Gets diagnostic information for debugging purposes.
        /// </summary>
        public override string ToString()
        {
            return String.Format(CultureInfo.CurrentCulture,
                "Enum '{0}'='{1}'", LongName, Value);
        }
    }
    #endregion class EnumArgument
}
