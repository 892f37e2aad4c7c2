using System.Collections;
using System.Collections.Generic;
using System.IO;
using System.Text;

namespace OSIsoft.PINotifications.Internal
{
    /// <summary>
    /// A utility class for manipulating parameters of the notification destination config strings
    /// </summary>
    internal class ConfigStringBuilder : IEnumerable<KeyValuePair<string, string>>
    {
        private const char KeyValueSeparator = '=';
        private const char PairsSeparator = ';';

        private string _configString;
        /// <summary>
        /// Keys compare case-insensitively, so "Subject" and "subject" name the same entry.
        /// </summary>
        private Dictionary<string, string> _values = new Dictionary<string, string>(System.StringComparer.InvariantCultureIgnoreCase);

        /// <summary>
        /// Creates an empty ConfigStringBuilder
        /// </summary>
        public ConfigStringBuilder()
        {
        }

        /// <summary>
        /// The number of name-value pairs in this ConfigStringBuilder
        /// </summary>
        public int Count => _values.Count;

        /// <summary>
        /// Gets and sets the ConfigString for this notification destination.  The
        /// ConfigString is used for those notification destination types that
        /// require formatted text in the UI.  For those types (like email and custom
        /// SMTP), properties such as subject and recipients can be represented in a 
        /// single string that can be displayed to the user.
        /// </summary>
        /// <remarks>The ConfigString format is designed for display purposes but
        /// treat this as opaque data since it may change with different
        /// versions of PI Builder or the PI AF Client.</remarks> 
        public string ConfigString
        {
            get
            {
                // Built lazily and cached; every change through the indexer or CopyFrom clears the
                // cache.
                if (_configString == null)
                    _configString = CreateConfigString();

                return _configString;
            }
            set
            {
                // Null is stored as empty, so the getter returns "" rather than rebuilding from
                // the parsed values.
                _configString = value ?? string.Empty;
                Parse(_configString);
            }
        }

        /// <summary>
        /// Gets or sets the string value associated with the specified key
        /// </summary>
        public string this[string key]
        {
            get
            {
                string value;
                if (_values.TryGetValue(key, out value))
                    return value;
                // A missing key yields null rather than throwing.
                return null;
            }
            set
            {
                if (key == null)
                    throw new System.ArgumentNullException(nameof(key));
                // Setting null removes the key, so a key can never hold a null value.
                if (value == null)
                    _values.Remove(key);
                else
                    _values[key] = value;

                _configString = null;
            }
        }

        /// <summary>
        /// Updates this ConfigStringBuilder instance from a collection of name-value pairs
        /// </summary>
        public ConfigStringBuilder CopyFrom(IEnumerable<KeyValuePair<string, string>> source)
        {
            foreach (var pair in source)
            {
                // Existing keys are overwritten; keys not in source are kept.
                _values[pair.Key] = pair.Value;
            }
            _configString = null;
            return this;
        }

        /// <summary>
        /// Creates a new Dictionary instance containing the name-value pairs from this ConfigStringBuilder
        /// </summary>
        /// <param name="comparer">The string comparer for the new Dictionary instance</param>
        /// <returns>A new Dictionary instance that contains the name-value pairs</returns>
        public Dictionary<string, string> ToDictionary(IEqualityComparer<string> comparer)
        {
            return new Dictionary<string, string>(_values, comparer);
        }

        public IEnumerator<KeyValuePair<string, string>> GetEnumerator()
        {
            return _values.GetEnumerator();
        }

        IEnumerator IEnumerable.GetEnumerator()
        {
            return GetEnumerator();
        }

        private string CreateConfigString()
        {
            StringBuilder sb = new StringBuilder();

            foreach (var pair in _values)
            {
                // Keys and values are not escaped, so a value holding '=' or ';' will not parse
                // back the same way.
                sb.Append(pair.Key).Append(KeyValueSeparator).Append(pair.Value).Append(PairsSeparator);
            }

            // Drops the final ';', e.g. "A=1;B=2;" becomes "A=1;B=2".
            if (sb.Length > 0)
                sb.Length--; // remove trailing pair separator

            return sb.ToString();
        }

        private void Parse(string configString)
        {
            // Parsing replaces every existing entry instead of merging.
            _values.Clear();

            // written like a traditional FA as much as possible to enhance
            // portability and allow optimizations by the compiler.

            const int StateName = 1;
            const int StateValue = 3;

            int state = StateName;
            string name = null;

            using (var reader = new StringReader(configString))
            {
                int nextChar;
                StringBuilder buf = new StringBuilder();

                while ((nextChar = reader.Read()) != -1)
                {
                    char c = (char)nextChar;

                    switch (state)
                    {
                        case StateName:
                            if (c == KeyValueSeparator)
                            {
                                // Splits at the first '=', so "a=b=c" gives key "a" and value
                                // "b=c".
                                name = buf.ToString().Trim();
                                buf.Clear();
                                state = StateValue;
                                break;
                            }
                            buf.Append(c);
                            break;
                        case StateValue:
                            // A later duplicate key overwrites the earlier one.
                            if (c == PairsSeparator)
                            {
                                _values[name] = buf.ToString().Trim();
                                buf.Clear();
                                name = null;
                                state = StateName;
                                break;
                            }
                            buf.Append(c);
                            break;
                    }
                }

                // Keeps a final pair with no trailing ';'; text with no '=' at the end is dropped.
                if (name != null)
                {
                    _values[name] = buf.ToString().Trim();
                }
            }
        }
    }
}
