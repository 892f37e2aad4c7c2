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
    sealed class ListArgument<T> : CommandLineArgument where T : struct
    {
        /// <summary>
        /// Used to access the string values actually passed on the command line.
        /// </summary>
        public List<T> Value { get; private set; }

        /// <summary>
        /// Constructor
        /// </summary>
        public ListArgument()
        {
            // Created empty so parsed items can be added straight away.
            Value = new List<T>();
        }

        /// <summary>
        /// returns number of value strings collected from the command line that match this take.
        /// </summary>
        public override bool HasValue
        {
            // True once any item has been parsed; there is no default.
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

            // Each occurrence is converted to T with the current culture; text that does not
            // convert throws, and nothing is added.
            T val = (T)Convert.ChangeType(newValue, typeof(T), CultureInfo.CurrentCulture);
            Value.Add(val);
        }

        /// <summary>
        /// Returns syntax for the argument.  
        /// </summary>
        [SuppressMessage("Microsoft.Design", "CA1062:Validate arguments of public methods")]
        internal override string GetHelpSyntax()
        {
            // Help shows the short type name, for example System.Int32 becomes "<Int32>".
            return string.Format(CultureInfo.CurrentCulture, "/{0}:<{1}>",
                LongName, typeof(T).ToString().Replace("System.", string.Empty));
        }

        /// <summary>
        /// Appends some extra text when dealing with arrays.
        /// </summary>
        /// <returns>String with collection descriptor appended.</returns>
        [SuppressMessage("Microsoft.Design", "CA1062:Validate arguments of public methods")]
        internal override string GetHelpText()
        {
            string s = base.GetHelpText();

            // The repetition note is left off for the default argument.
            if (!IsDefault)
                s += " This parameter may be specified more than once.";

            return s;
        }


        /// <summary>
        /// Override debugger string 
        /// </summary>
        /// <returns>Returns a formated string representing this command-line argument.</returns>
        [SuppressMessage("Microsoft.Design", "CA1062:Validate arguments of public methods")]
        [SuppressMessage("Microsoft.Globalization", "CA1305:SpecifyIFormatProvider",
            MessageId = "System.String.AppendFormat(System.String,System.Object)")]
        [SuppressMessage("Microsoft.Design", "CA1062:Validate arguments of public methods")]
        [SuppressMessage("Microsoft.Globalization", "CA1305:SpecifyIFormatProvider",
            MessageId = "System.Text.StringBuilder.AppendFormat(System.String,System.Object,System.Object)")]
        [SuppressMessage("Microsoft.Design", "CA1062:Validate arguments of public methods")]
        [SuppressMessage("Microsoft.Globalization", "CA1305:SpecifyIFormatProvider",
            MessageId = "System.Text.StringBuilder.AppendFormat(System.String,System.Object)")]
        public override string ToString()
        {
            StringBuilder sb = new StringBuilder();

            sb.AppendFormat(CultureInfo.CurrentCulture, "List[{0}] '{1}':", Value.Count, LongName);

            foreach (T s in Value)
            {
                sb.AppendLine();
                sb.AppendFormat(CultureInfo.CurrentCulture, "  {0}", s);
            }

            return sb.ToString();
        }
        #endregion
    }
}
