using System.Runtime.Serialization;
using System.Xml.Serialization;

namespace OSIsoft.Context.Cog
{
    /// <summary>
    /// KnownType lets the DataContract serializer accept the derived items stored as SymbolItem in
    /// Symbol.Items.
    /// </summary>
    [KnownType(typeof(Group))]
    [KnownType(typeof(Datasource))]
    [DataContractAttribute]
    public class SymbolItem
    {
        #region Public Member Attributes
        /// <summary>
        /// Gets or sets the ref.
        /// </summary>
        /// <value>The ref.</value>
        [System.Xml.Serialization.XmlAttributeAttribute()]
        [System.Runtime.Serialization.DataMemberAttribute(EmitDefaultValue = false)]
        public string Ref { get; set; }
        #endregion

        #region Methods

        /// <summary stype="kscommenttype">
        /// Evaluate this equals another object.  This object may be equal (if all the members are the same).
        /// </summary>
        /// <param name="obj">The object to test for equality</param>
        /// <returns>True if the object is the same; otherwise false.</returns>
        public override bool Equals(object obj)
        {
            if (object.ReferenceEquals(obj, null))
            { return false; }

            SymbolItem symItem = obj as SymbolItem;
            if (object.ReferenceEquals(symItem, null))
            { return false; }

            // Ordinal, case-sensitive string comparison; two null Refs are equal.
            if (this.Ref != symItem.Ref)
            {
                return false;
            }

            return true;
        }

        /// <summary stype="kscommenttype">
        /// Equality of two SymbolItem instances. Overloaded ==.
        /// </summary>
        /// <param name="symItem1">The first SymbolItem instance to compare for equality.</param>
        /// <param name="symItem2">The second SymbolItem instance to compare for equality.</param>
        /// <returns>True if the SymbolItem instances are identical; otherwise false.</returns>
        public static bool operator ==(SymbolItem symItem1, SymbolItem symItem2)
        {
            if (object.ReferenceEquals(symItem1, null))
            {
                return object.ReferenceEquals(symItem2, null);
            }
            return symItem1.Equals(symItem2);
        }

        /// <summary stype="kscommenttype">
        /// Inequality of two Symbol instances. Overloaded !=.
        /// </summary>
        /// <param name="symItem1">The first SymbolItem instance to compare for inequality.</param>
        /// <param name="symItem2">The second SymbolItem instance to compare for inequality.</param>
        /// <returns>True if the SymbolItem instances are different; otherwise false.</returns>
        public static bool operator !=(SymbolItem symItem1, SymbolItem symItem2)
        {
            return !(symItem1 == symItem2);
        }

        /// <summary stype="kscommenttype">
        /// Hash function.
        /// </summary>
        /// <returns>The hashcode uniquely identifying the object.</returns>
        public override int GetHashCode()
        {
            // Null Ref hashes to 0, consistent with Equals.
            return HashCodeUtility.GetHashCodeOrZero(this.Ref);
        }

        /// <summary stype="kscommenttype">
        /// Clones the SymbolItem by calling the CopyTo() method.
        /// </summary>
        /// <returns>A SymbolItem instane.</returns>
        public virtual SymbolItem Copy()
        {
            // Derived types override Copy so that the copy keeps its runtime type instead of this
            // base instance.
            SymbolItem symItem = new SymbolItem();
            CopyTo(symItem);
            return symItem;
        }

        /// <summary stype="kscommenttype">
        /// Copies an existing SymbolItem object to the specified SymbolItem object argument.
        /// </summary>
        /// <param name="obj">Copied SymbolItem from current SymbolItem.</param>
        public virtual void CopyTo(SymbolItem obj)
        {
            // A null target is ignored silently instead of throwing.
            if (obj != null)
            {
                obj.Ref = this.Ref;
            }
        }
        #endregion
    }
}
