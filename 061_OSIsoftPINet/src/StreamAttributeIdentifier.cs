using System;
using System.Runtime.ExceptionServices;
using System.Globalization;
using OSIsoft.PI.Resources;

namespace OSIsoft.PI.Net
{
    /// <summary>
    /// Represents a PI point attribute.
    /// </summary>
    public class StreamAttributeIdentifier : IEquatable<StreamAttributeIdentifier>, IComparable<StreamAttributeIdentifier>
    {
        private StreamAttribute _attributeID;
        private unsafe PIstring* _nativeName;
        private string _name;
        private Type _type;
        private StringHash _hash;

        /// <summary>
        /// Only runs when the object was not disposed explicitly; the native name is freed on this
        /// path alone.
        /// </summary>
        ~StreamAttributeIdentifier()
        {
            Dispose(false);
        }

        /// <summary>
        /// Releases the native string and then its holder; both calls are skipped when no native
        /// name was ever allocated.
        /// </summary>
        private unsafe void FreeNativeName()
        {
            PIstring* curr;

            curr = _nativeName;
            if (curr != null)
            {
                Module1.nstd_PIStringFree(curr);
                Module1.delete(curr);
            }
        }

        /// <summary>
        /// Returns the pointer still owned by this object, so callers must not free it or keep it
        /// past finalization.
        /// </summary>
        internal unsafe PIstring* GetNativeAttributeName()
        {
            return _nativeName;
        }

        internal StringHash Hash { get { return _hash; } }
        internal StreamAttribute Attribute { get { return _attributeID; } }

        /// <summary>
        /// Gets the CLI Type that the value from the attribute is returned as.
        /// </summary>
        public Type AttributeType { get { return _type; } }
        /// <summary>
        /// Gets the Attribute's native string representation
        /// </summary>
        public string NativeAttributeName { get { return _name; } }

        /// <summary>
        /// Runs the provided object through <see cref="Convert.ChangeType(object, Type, IFormatProvider)"/> if the object is not null and the desired type is not a string or null.  
        /// </summary>
        /// <param name="value">Object that will be coerced into the attribute's type</param>
        /// <returns>A boxed object with the static type of the specific value type that was assigned to it by the <see cref="AttributeType"/>, for this <see cref="StreamAttributeIdentifier"/></returns>
        public object CoerceType(object value)
        {
            // Null passes straight through, and string or untyped attributes are returned
            // unchanged without conversion.
            if (value == null)
                return null;
            else if (_type != null && _type != typeof(System.String))
            {
                // The point type is an enum, so it is parsed by name ignoring case rather than
                // converted, which would fail on text such as "float32".
                if (_attributeID == StreamAttribute.PointType)
                {
                    return Enum.Parse(_type, value.ToString(), true);
                }
                else
                {
                    // Invariant culture keeps parsing of values like "1.5" the same whatever the
                    // thread culture.
                    return Convert.ChangeType(value, _type, CultureInfo.InvariantCulture);
                }
            }
            else
                return value;
        }

        /// <returns>The name (not necessarily unique) for the stream attribute</returns>
        public override string ToString()
        {
            return _name;
        }

        /// <returns>Hashcode of attributes type</returns>
        public override int GetHashCode()
        {
            // Hashes only the attribute kind, so all user stream identifiers share one bucket;
            // this stays consistent with Equals because equal objects always have the same kind.
            return (int)_attributeID;
        }

        public virtual bool Equals(StreamAttributeIdentifier obj)
        {
            if (obj == null) return false;

            if (ReferenceEquals(this, obj))
                return true;

            StreamAttribute attr = _attributeID;
            if (attr != obj._attributeID)
                return false;

            // User streams are told apart by name and type; every other attribute kind is equal to
            // itself regardless of name.
            if (attr == StreamAttribute.UserStream)
            {
                if (_name.Equals(obj._name))
                {
                    return _type.Equals(obj._type);
                }
                return false;
            }
            else
            {
                return true;
            }
        }

      

        /// <summary>
        /// Compares this object with another StreamAttributeIdentifier according to the rules of the <see cref="IComparable"/> interface
        /// </summary>
        public virtual int CompareTo(StreamAttributeIdentifier obj)
        {
            int tmp;

            // A null argument sorts after this instance.
            if (obj == null) return -1;

            if (ReferenceEquals(this, obj))
                return 0;

            StreamAttribute a = _attributeID;
            StreamAttribute b = obj._attributeID;
            if (a != b)
            {
                // Enum subtraction orders by the underlying attribute value.
                return a - b;
            }
            else if (a == StreamAttribute.UserStream)
            {
                // Ordinal-or-culture comparison of names comes first; type full names break ties
                // only when the types differ.
                tmp = string.Compare(_name, obj._name);
                if(tmp != 0)
                    return tmp;
                if (_type.Equals(obj._type))
                    return 0;
                return string.Compare(_type.FullName, obj._type.FullName);
            }
            else
            {
                return 0;
            }
        }

        [HandleProcessCorruptedStateExceptions]
        protected virtual void Dispose(bool disposing)
        {
            // Native memory is released only from the finalizer path; a true argument frees
            // nothing here.
            if (!disposing)
            {
                FreeNativeName();
            }
        }
    }
}
