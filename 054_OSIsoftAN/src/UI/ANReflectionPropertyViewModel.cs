using System;
using System.Reflection;

namespace OSIsoft.AN.UI
{
    /// <summary>
    /// This class is a data wrapper on PropertyInfo.
    /// </summary>
    internal class ANReflectionPropertyViewModel : IComparable, IEquatable<ANReflectionPropertyViewModel>
    {
        #region Private Members

        /// <summary>
        /// PropertyInfo.
        /// </summary>
        PropertyInfo _property;

        /// <summary>
        /// The object to load property for.
        /// </summary>
        object _objectForProperty;

        #endregion

        #region Public Members

        #region Constructor and dispose
        /// <summary>
        /// Initializes a new instance of the <see cref="ANReflectionPropertyViewModel"/> class.
        /// The specified property's CanWrite should be true.
        /// </summary>
        /// <param name="property">The property.</param>
        /// <param name="objectForProperty">The object for property.</param>
        public ANReflectionPropertyViewModel(PropertyInfo property, object objectForProperty)
        {
            if (property == null)
            {
                throw new ArgumentNullException("property");
            }

            if (objectForProperty == null)
            {
                throw new ArgumentNullException("objectForProperty");
            }

            _property = property;
            _objectForProperty = objectForProperty;
        }
        #endregion

        #region Properties

        /// <summary>
        /// Gets or sets the value.
        /// </summary>
        public object Value
        {
            get
            {
                return _property.GetValue(_objectForProperty);
            }

            set
            {
                try
                {
                    // The incoming value is converted to the property type first, so for example
                    // the string "5" can be stored into an int property.
                    object obj = Convert.ChangeType(value, _property.PropertyType);
                    _property.SetValue(_objectForProperty, obj);
                }
                catch (InvalidCastException) { }
                catch (FormatException) { }
                catch (OverflowException) { }
                catch (ArgumentNullException) { }
            }
        }

        /// <summary>
        /// Gets the name.
        /// </summary>
        public string Name
        {
            get
            {
                return _property.Name;
            }
        }
        #endregion
        #endregion

        #region IComparable Implementation
        /// <summary>
        /// Implementation of IComparable.
        /// Required by entry control.
        /// </summary>
        /// <param name="obj">Object to compare with.</param>
        /// <returns>Whether the object is the same or not</returns>
        public int CompareTo(Object obj)
        {
            if (obj is ANReflectionPropertyViewModel)
            {
                ANReflectionPropertyViewModel property = (ANReflectionPropertyViewModel)obj;
                // Ordering is by name only, using the culture-sensitive string comparison.
                return Name.CompareTo(property.Name);
            }

            // Comparing with any other type, including null, throws rather than ordering.
            throw new ArgumentException("Object is not a ANReflectionPropertyViewModel.");
        }

        #endregion

        #region IEquatable Implementation
        /// <summary>
        /// Determines whether the specified <see cref="object" />, is equal to this instance.
        /// Required by the entry control.
        /// </summary>
        /// <param name="other">The <see cref="object" /> to compare with this instance.</param>
        /// <returns><c>true</c> if the specified <see cref="object" /> is equal to this instance; otherwise, <c>false</c>.</returns>
        public bool Equals(ANReflectionPropertyViewModel other)
        {
            if (other == null)
            {
                return false;
            }

            // Equal means the same property on an object that is equal to the other, not just the
            // same name.
            return _property.Equals(other._property) && _objectForProperty.Equals(other._objectForProperty);
        }
        #endregion

        #region Object overrides
        public override bool Equals(object obj)
        {
            return Equals(obj as ANReflectionPropertyViewModel);
        }

        public override int GetHashCode()
        {
            // The shift mixes the two hashes so that swapping the property and the object gives
            // different values.
            return (_property.GetHashCode() ^ (_objectForProperty.GetHashCode() << 5));
        }
        #endregion
    }
}
