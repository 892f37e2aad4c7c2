/*
 * Holds one named configuration entry: a name, an untyped value and its configuration type, set by
 * the internal constructors or fields and read through get-only properties.
 */
using System;

namespace OSIsoft.PI.Net
{
    /// <summary>
    /// Represents a single named configuration value together with its configuration type.
    /// </summary>
    public class PIConfiguration<TEnum> where TEnum : IConvertible, IComparable, IFormattable
    {
        internal string _name;
        /// <summary>
        /// Stored as object, so callers must cast Value to the expected type themselves.
        /// </summary>
        internal object _value;
        internal TEnum _configurationType;

        /// <summary>
        /// Leaves the name and value null and the type at its default.
        /// </summary>
        internal PIConfiguration()
        {
        }

        internal PIConfiguration(string name, object value, TEnum configurationType)
        {
            _name = name;
            _value = value;
            _configurationType = configurationType;
        }

        public string Name { get { return _name; } }

        public object Value { get { return _value; } }

        public TEnum ConfigurationType { get { return _configurationType; } }
    }
}
