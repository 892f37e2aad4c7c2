using System;
using System.Collections.Generic;
using System.Diagnostics.CodeAnalysis;
using System.Globalization;
using System.Text;

namespace OSIsoft.CommandLine
{
    /// <summary>
    /// Command-line argument that represents a value string.
    /// MULTIPLE command line definitions of same Argument ARE allowed.
    /// </summary>
    [Serializable]
    sealed class StringsArgument : CommandLineArgument
    {
        /// <summary>
        /// Indicates if the StringArray is to be treated like a dictionary and only allow
        /// unique key values
        /// </summary>
        public bool Unique { get; set; }

        /// <summary>
        /// Used to access the string values actually passed on the command line.
        /// </summary>
        public List<string> Value { get; private set; }

        /// <summary>
        /// Constructor
        /// </summary>
        public StringsArgument()
        {
            // Created empty so values can be added straight away and HasValue starts false.
            Value = new List<string>();
        }

        /// <summary>
        /// returns number of value strings collected from the command line that match this take.
        /// </summary>
        public override bool HasValue
        {
            // True once any value has been collected; there is no default.
            get { return Value != null && Value.Count > 0; }
        }

        #region CommandLineArgument overrides

        /// <summary>
        /// Sets value of this command-line argument from value string.
        /// </summary>
        /// <param name="newValue">Value string from command-line.</param>
        [SuppressMessage("Microsoft.Design", "CA1062:Validate arguments of public methods")]
        internal override void SetValue(string newValue)
        {
            if (newValue == null)
                throw new ArgumentNullException(LongName);

            // With Unique, a repeat that matches an earlier value ignoring case, such as "A" after
            // "a", is rejected.
            if (Unique)
                if (Value.Find(s => string.Equals(s, newValue, StringComparison.OrdinalIgnoreCase)) != null)
                    throw new ArgumentException(string.Format(CultureInfo.CurrentCulture,
                        "'{0}:{1}' was defined more than once with the same value.",
                        LongName, newValue));

            // Values keep command-line order, and repeats are kept when Unique is off.
            Value.Add(newValue);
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
        /// Appends some extra text when dealing with arrays.
        /// </summary>
        /// <returns>String with collection descriptor appended.</returns>
        [SuppressMessage("Microsoft.Design", "CA1062:Validate arguments of public methods")]
        internal override string GetHelpText()
        {
            String s = base.GetHelpText();

            // The repetition note is left off for the default argument.
            if (!IsDefault)
                if (Unique)
                    s += " This parameter may be specified more than once, but values must be unique.";
                else
                    s += " This parameter may be specified more than once.";

            return s;
        }
        #endregion

        /// <summary>
        /// Override debugger string 
        /// </summary>
        /// <returns>Returns a formated string representing this command-line argument.</returns>
        [SuppressMessage("Microsoft.Design", "CA1062:Validate arguments of public methods")]
        [SuppressMessage("Microsoft.Globalization", "CA1305:SpecifyIFormatProvider", MessageId = "System.String.AppendFormat(System.String,System.Object)")]
        [SuppressMessage("Microsoft.Design", "CA1062:Validate arguments of public methods")]
        [SuppressMessage("Microsoft.Globalization", "CA1305:SpecifyIFormatProvider", MessageId = "System.Text.StringBuilder.AppendFormat(System.String,System.Object,System.Object)")]
        [SuppressMessage("Microsoft.Design", "CA1062:Validate arguments of public methods")]
        [SuppressMessage("Microsoft.Globalization", "CA1305:SpecifyIFormatProvider", MessageId = "System.Text.StringBuilder.AppendFormat(System.String,System.Object)")]
        public override string ToString()
        {
            StringBuilder sb = new StringBuilder();

            // First line gives the count and name, followed by one indented line per value.
            sb.AppendFormat(CultureInfo.CurrentCulture, "Strings[{0}] '{1}':", Value.Count, LongName);

            foreach (string s in Value)
            {
                sb.AppendLine();
                sb.AppendFormat(CultureInfo.CurrentCulture, "  {0}", s);
            }

            return sb.ToString();
        }
    }
}
