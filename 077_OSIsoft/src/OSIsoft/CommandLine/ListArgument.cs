using System;
using System.Collections.Generic;
using System.Globalization;
using System.Text;

namespace OSIsoft.CommandLine
{
    /// <summary>A command line argument that contains a list of a primitive data type.</summary>
    /// <typeparam name="T">The list data type.</typeparam>
    /// <seealso cref="OSIsoft.CommandLine.CommandLineArgument"/>
    // This class can be used as is.
    [Serializable]
    internal sealed class ListArgument<T> : CommandLineArgument where T : struct
    {
        /// <summary>
        /// Get/sets the list of typed values from the command line.
        /// </summary>
        public List<T> Value { get; private set; }

        public ListArgument()
        {
            // The list starts empty, so HasValue is false until at least one value has been
            // parsed.
            Value = new List<T>();
        }

        /// <summary>
        /// Returns true if a value was present on the command line.
        /// </summary>
        public override bool HasValue
        {
            get { return ((Value != null) && (Value.Count > 0)); }
        }

        internal override void SetValue(string newValue)
        {
            if (newValue == null)
            {
                throw new ArgumentNullException(LongName);
            }
            // Conversion uses the current culture, so "1,5" for a double reads differently on
            // different machines; a bad value throws, and Parse reports the message and shows
            // help.
            T t = (T)Convert.ChangeType(newValue, typeof(T), CultureInfo.CurrentCulture);
            Value.Add(t);
        }

        internal override string GetHelpSyntax()
        {
            // The type name loses its namespace, so List<int> shows as "/name:<Int32>".
            return String.Format(CultureInfo.CurrentCulture, "/{0}:<{1}>", LongName, typeof(T).ToString().Replace("System.", string.Empty));
        }

        internal override string GetHelpText()
        {
            string s = base.GetHelpText();
            if (!this.IsDefault)
            {
                s += " This parameter may be specified more than once.";
            }
            return s;
        }

        /// <summary>
        /// Gets diagnostic information for debugging purposes.
        /// </summary>
        public override string ToString()
        {
            StringBuilder result = new StringBuilder();
            result.AppendFormat(CultureInfo.CurrentCulture, "List[{0}] '{1}':", Value.Count, LongName);

            foreach (T val in Value)
            {
                result.AppendLine();
                result.AppendFormat(CultureInfo.CurrentCulture, "  {0}", val);
            }

            return result.ToString();
        }
    }
}
