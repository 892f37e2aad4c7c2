using System;
using System.Collections.Generic;
using System.Globalization;
using System.Text;

namespace OSIsoft.CommandLine
{
    /// <summary>A command line argument consisting of character strings.</summary>
    /// <seealso cref="OSIsoft.CommandLine.CommandLineArgument"/>
    // This class can be used as is.
    [Serializable]
    internal sealed class StringsArgument : CommandLineArgument
    {
        /// <summary>
        /// Checks that the values are unique (case insensitve). The default is <c>false</c>.
        /// </summary>
        public bool Unique { get; set; }

        /// <summary>
        /// Get/sets the list of Strings values from the command line.
        /// </summary>
        public List<string> Value { get; private set; }

        public StringsArgument()
        {
            // The list exists from construction, so HasValue and ToString never meet a null list;
            // it stays empty until the first SetValue.
            Value = new List<string>();
        }

        /// <summary>
        /// Returns true if a value was present on the command line.
        /// </summary>
        public override bool HasValue
        {
            get { return ((Value != null) && (Value.Count > 0)); }
        }

        /// <summary>
        /// Each occurrence of the switch appends one value, so repeating it builds the list in
        /// command-line order.
        /// </summary>
        internal override void SetValue(string newValue)
        {
            if (newValue == null)
            {
                throw new ArgumentNullException(LongName);
            }

            // Duplicates are compared ordinal and case-insensitive, so "Abc" and "ABC" count as
            // the same value.
            if (Unique)
            {
                if (Value.Find(delegate(string s) { return string.Equals(s, newValue, StringComparison.OrdinalIgnoreCase); }) != null)
                {
                    throw new ArgumentException(String.Format(CultureInfo.CurrentCulture,
                        "'{0}:{1}' was defined more than once with the same value.", LongName, newValue));
                }
            }
            // With Unique false, duplicate values are kept as separate entries.
            Value.Add(newValue);
        }

        internal override string GetHelpSyntax()
        {
            return String.Format(CultureInfo.CurrentCulture, "/{0}:<string>", LongName);
        }

        internal override string GetHelpText()
        {
            string s = base.GetHelpText();

            // The note about repeating is left out for the default argument, which is given by
            // position, not by switch name.
            if (!this.IsDefault)
            {
                if (Unique)
                {
                    s += " This parameter may be specified more than once, but values must be unique.";
                }
                else
                {
                    s += " This parameter may be specified more than once.";
                }
            }

            return s;
        }

        /// <summary>
        /// Gets diagnostic information for debugging purposes.
        /// </summary>
        public override string ToString()
        {
            StringBuilder result = new StringBuilder();
            result.AppendFormat(CultureInfo.CurrentCulture, "Strings[{0}] '{1}':", Value.Count, LongName);

            foreach (string s in Value)
            {
                result.AppendLine();
                result.AppendFormat(CultureInfo.CurrentCulture, "  {0}", s);
            }

            return result.ToString();
        }
    }
}
