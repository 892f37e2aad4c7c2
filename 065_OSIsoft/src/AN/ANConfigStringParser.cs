using System;
using System.Collections.Generic;
using System.Text;

namespace OSIsoft.AN
{
    /// <summary>
    /// This class implements a simple Name Value configuration string parser.
    /// the configuration string has the following format 
    /// &lt;name&gt;&lt;innerseparator&gt;&lt;value&gt;[&lt;outerseparator&gt;&lt;name&gt;&lt;innerseparator&gt;&lt;value&gt;[&lt;outerseparator&gt;&lt;name&gt;&lt;innerseparator&gt;&lt;value&gt;...]]
    /// where &lt;innerseparator&gt; is by default '=' and &lt;outerseparator&gt; is by default ';'
    /// By default these are the only two separators supported and the name value pair cannot contain any space or other white space
    /// these separator can be set to other values by the special named values InnerSeparator and OuterSeparator and their values will
    /// be set accordingly.
    /// 
    /// Leading and trailing spaces in the names or the values will be removed.
    /// Duplicated values are not supported by default.
    /// There is not way to escape a separator currently.
    /// </summary>
    public class ANConfigStringParser
    {
        //Local variables
        private SortedList<string, string> _namedValues;
        private string _innerSeparator = "=";
        private char _outerSeparator = ';';

        /// <summary>
        /// Creates a new instance of ANConfigSrtingParser and initializes it
        /// from the configuration string if it is not null.
        /// </summary>
        /// <param name="configuration">The configuration string to initialize the parser.</param>
        public ANConfigStringParser(string configuration)
        {
            // Names are compared case-insensitively under the current culture, so "Timeout" and
            // "TIMEOUT" are one name. The sorted order can differ between cultures.
            _namedValues = new SortedList<string, string>(StringComparer.CurrentCultureIgnoreCase);
            ParseString(configuration);
        }

        /// <summary>
        /// Creates a new instance of ANConfigSrtingParser and initializes it
        /// </summary>
        public ANConfigStringParser()
        {
            _namedValues = new SortedList<string, string>(StringComparer.CurrentCultureIgnoreCase);
        }

        // Properties

        /// <summary>
        /// Gets or sets the current configuration string which can be parsed again. 
        /// Setting the string causes the existing configuration to be parsed and replaced by the new one.
        /// </summary>
        public string Configuration
        {
            get
            {
                StringBuilder sb = new StringBuilder();

                int last = 0;

                // Every pair but the last gets a trailing outer separator, so {a=1, b=2} gives
                // "a=1;b=2". Output follows sorted name order, not the order the pairs were parsed
                // in.
                for (; last < _namedValues.Count - 1; ++last)
                {
                    sb.Append( _namedValues.Keys[last] + _innerSeparator + _namedValues.Values[last] + _outerSeparator.ToString() );
                }
                if (_namedValues.Count > 0)
                {
                    sb.Append(_namedValues.Keys[last] + _innerSeparator + _namedValues.Values[last]);
                }

                return sb.ToString();
            }
            set
            {
                ParseString(value);
            }
        }

        /// <summary>
        /// Gets the list of properties in the configuration string, sorted by name.
        /// </summary>
        public IEnumerable<KeyValuePair<String, String>> Properties
        {
            get
            {
                return _namedValues;
            }
        }

        /// <summary>
        /// Gets the number of properties in the configuration string.
        /// </summary>
        public int Count
        {
            get
            {
                return _namedValues.Count;
            }
        }

        /// <summary>
        /// Gets or sets the inner separator used by the parser, by default the inner is "="
        /// This property cannot be empty.
        /// </summary>
        public string InnerSeparator
        {
            get
            {
                return _innerSeparator;
            }
            set
            {
                // Changing a separator does not reparse. It applies to the next parse and to the
                // Configuration text.
                _innerSeparator = value;
            }
        }

        /// <summary>
        /// Gets or sets the Outer separator used by the parser, by default the outer is ';'
        /// This property cannot be empty.
        /// </summary>
        public char OuterSeparator
        {
            get
            {
                return _outerSeparator;
            }
            set
            {
                // Changing a separator does not reparse. It applies to the next parse and to the
                // Configuration text.
                _outerSeparator = value;
            }
        }

        // Methods

        /// <summary>
        /// Add a name and value to the configuration string.
        /// If the configuration string already contains the specified name
        /// the new value for this will replace any previosus one.
        /// </summary>
        /// <param name="name">The name part of the specified value</param>
        /// <param name="value">The value to assign to the specified name</param>
        public void AddNameValue(string name, string value)
        {
            CheckName(ref name);

            if (_namedValues.ContainsKey(name))
            {
                // value must not be null. It is trimmed before storing, and an existing name is
                // overwritten instead of raising an error.
                _namedValues[name] = value.Trim();
                return;
            }
            _namedValues.Add(name, value.Trim());
        }

        /// <summary>
        /// Determines if a specified name exists in the configuration string.
        /// </summary>
        /// <param name="name">The name to check.</param>
        /// <returns>True if the name exists in the configuration string and false otherwise.</returns>
        public bool ContainsName(string name)
        {
            CheckName(ref name);
            return _namedValues.ContainsKey(name.Trim());
        }

        /// <summary>
        /// Retrieves the value assigned to a specified name in the configuration string.
        /// </summary>
        /// <param name="name">The name which we want its value.</param>
        /// <returns>The value to which this name is assigned or null if the name is not found.</returns>
        public string GetValue(string name)
        {
            CheckName(ref name);

            if (this._namedValues.ContainsKey(name))
            {
                return this._namedValues[name];
            }
            return null;
        }

        /// <summary>
        /// Removes a named value from the configuration string.
        /// </summary>
        /// <param name="name">The name of the value to remove.</param>
        /// <returns>True if the name existed and was removed and false otherwise.</returns>
        public bool Remove(string name)
        {
            try
            {
                // Unlike GetValue, a null or blank name here returns false instead of throwing.
                CheckName(ref name);

                if (this._namedValues.ContainsKey(name))
                {
                    this._namedValues.Remove(name);
                    return true;
                }

                return false;
            }
            catch
            {
                return false;
            }
        }

        /// <summary>
        /// Compares 2 text strings using an ordinal, case insensitive technique.
        /// This is appropriate for PI names.  It treats strings that only differ in case as the same value.
        /// </summary>
        /// <param name="string1">First string to compare.</param>
        /// <param name="string2">Second string to compare</param>
        /// <returns>Does the first string equal the second.</returns>
        public static bool StringCompare(string string1, string string2)
        {
            // Null and empty count as equal, so null and "" compare as the same.
            if ((String.IsNullOrEmpty(string1)) && (String.IsNullOrEmpty(string2)))
                return true;
            if (String.Compare(string1, string2, true) == 0)
                return true;
            return false;
        }
        private static void CheckName(ref string name)
        {
            if (String.IsNullOrEmpty(name))
                throw new ANException("Invalid name");

            // The first check catches null and "", the second catches a name made only of white
            // space such as "  ".
            name = name.Trim();

            if (String.IsNullOrEmpty(name))
                throw new ANException("Invalid name");
        }
        private void ParseString(string value)
        {
            if (String.IsNullOrEmpty(value) )
            {
                _namedValues.Clear();
                return;
            }

            // Earlier pairs are dropped, so a parse replaces the contents rather than merging into
            // them.
            _namedValues.Clear();

            char[] charSep = { _outerSeparator };

            // Empty entries are skipped, so "a=1;;b=2;" yields two pairs.
            string[] values = value.Split(charSep, StringSplitOptions.RemoveEmptyEntries);

            for (int i = 0; i < values.Length; ++i)
            {
                int index = values[i].IndexOf(_innerSeparator);
                if (index == -1)
                {
                    // The list is cleared before throwing, so a failed parse never leaves some
                    // pairs loaded.
                    _namedValues.Clear();
                    throw new ANException(String.Format("{0} has invalid format.", value));
                }
                string name = values[i].Substring(0, index).Trim();
                // Only the first inner separator splits an entry: "a=b=c" gives name "a" and value
                // "b=c".
                string val = values[i].Substring(index + _innerSeparator.Length).Trim();

                // Duplicates are found case-insensitively, so "A=1;a=2" throws.
                if (_namedValues.ContainsKey(name))
                {
                    _namedValues.Clear();
                    throw new ANException(String.Format("{0} contains multiple values for the same name.", value));
                }
                else
                    _namedValues.Add(name, val);
            }
        }
    }
}
