using System;
using OSIsoft.AF.Asset;

namespace OSIsoft.AN.Analysis.Calculation
{
    /// <summary>
    /// Base class for input and output attributes.
    /// </summary>
    abstract class ANAttributeInfo : IEquatable<ANAttributeInfo>
    {
        protected ANAttributeInfo(AFAttribute attribute)
        {
            // Equality and hashing both rest on this attribute, so a null one makes GetHashCode
            // throw.
            Attribute = attribute;
        }

        /// <summary>
        /// Getter for associated AF attribute.
        /// </summary>
        public AFAttribute Attribute
        {
            get; private set;
        }

        /// <summary>
        /// ANAttributeInfo Equality operator
        /// </summary>
        /// <param name="attributeInfo1">Left hand side object to compare <see cref="ANAttributeInfo"/></param>
        /// <param name="attributeInfo2">Right hand side object to compare <see cref="ANAttributeInfo"/></param>
        /// <returns>Return TRUE if objects are the same else FALSE.</returns>
        public static bool operator == (ANAttributeInfo attributeInfo1, ANAttributeInfo attributeInfo2) 
        {
            // The casts to object stop these comparisons from calling this operator again and
            // recursing.
            if (((object)attributeInfo1 == null) || ((object)attributeInfo2 == null)) 
            {
                return Object.Equals(attributeInfo1, attributeInfo2);
            }
        
            return attributeInfo1.Equals(attributeInfo2);
        }

        /// <summary>
        /// ANAttributeInfo Not eqquals operator
        /// </summary>
        /// <param name="attributeInfo1">Left hand side object to compare <see cref="ANAttributeInfo"/></param>
        /// <param name="attributeInfo2">Right hand side object to compare <see cref="ANAttributeInfo"/></param>
        /// <returns>Return TRUE if objects are not the same else FALSE.</returns>
        public static bool operator != (ANAttributeInfo attributeInfo1, ANAttributeInfo attributeInfo2)
        {
            // Same null handling as the equality operator, inverted.
            if ((object)attributeInfo1 == null || ((object)attributeInfo2 == null))
            {
                return !Object.Equals(attributeInfo1, attributeInfo2);
            }
        
            return !attributeInfo1.Equals(attributeInfo2);
        }

        /// <summary>
        /// Implementation for IEquatable interface.
        /// </summary>
        /// <param name="other">The other object to compare</param>
        /// <returns>Return TRUE if objects are the same else FALSE.</returns>
        public bool Equals(ANAttributeInfo other)
        {
            // Uses the overloaded operator, which takes the null path through Object.Equals, so no
            // recursion occurs.
            if (other == null)
            {
                return false;
            }
            else if (Attribute == other.Attribute)
            {
                return true;
            }

            return false;
        }

        /// <summary>
        /// ANAttributeInfo equals operator
        /// </summary>
        public override bool Equals(object obj)
        {
            if (obj == null)
            {
                return false;
            }

            ANAttributeInfo attributeInfo = obj as ANAttributeInfo;

            if (attributeInfo == null)
            {
                return false;
            }

            return Equals(attributeInfo);
        }

        /// <summary>
        /// Override GetHashCode because equality operator was overridden
        /// </summary>
        public override int GetHashCode()
        {
            // Must stay consistent with Equals, which compares only Attribute.
            return Attribute.GetHashCode();
        }
    }
}
