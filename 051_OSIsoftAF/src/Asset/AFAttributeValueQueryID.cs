/*
 * Pairs an element ID with an attribute ID in one serializable value that compares by both IDs, so
 * it can act as a composite key; the == and != operators route through the typed Equals.
 */
using System;
using System.Diagnostics;

namespace OSIsoft.AF.Asset
{
    /// <summary>
    /// Struct storing the ID of an attribute together with the ID of its parent element.
    /// </summary>
    [Serializable]
    public struct AFAttributeValueQueryID : IEquatable<AFAttributeValueQueryID>
    {
        public Guid ElementID { get; set; }
        public Guid AttributeID { get; set; }

        /// <inherits />
        [DebuggerStepThrough]
        public override bool Equals(object obj)
        {
            // A null or any other type returns false before the unbox cast runs, so the cast
            // cannot throw.
            return obj is AFAttributeValueQueryID && this.Equals((AFAttributeValueQueryID)obj);
        }

        /// <inherits />
        public bool Equals(AFAttributeValueQueryID obj)
        {
            // Both IDs must match, so one attribute ID under two different elements gives unequal
            // values.
            return ElementID == obj.ElementID && AttributeID == obj.AttributeID;
        }

        /// <inherits />
        [DebuggerStepThrough]
        public override int GetHashCode()
        {
            return base.GetHashCode();
        }

        /// <inherits />
        [DebuggerStepThrough]
        public static bool operator ==(AFAttributeValueQueryID lhs, AFAttributeValueQueryID rhs)
        {
            return lhs.Equals(rhs);
        }

        /// <inherits />
        [DebuggerStepThrough]
        public static bool operator !=(AFAttributeValueQueryID lhs, AFAttributeValueQueryID rhs)
        {
            // Negating == keeps the two operators from ever disagreeing.
            return !(lhs == rhs);
        }
    }
}
