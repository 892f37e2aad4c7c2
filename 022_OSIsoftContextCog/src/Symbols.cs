using System.Xml.Serialization;
using System.Collections.ObjectModel;
using System;
using System.Windows.Markup;
using System.Runtime.Serialization;

namespace OSIsoft.Context.Cog
{
    /// <summary>
    /// This is the root element in the cog namespace; the Symbol children are both XAML content and
    /// repeated XML elements.
    /// </summary>
    [Serializable]
    [XmlRoot(Namespace = "http://xml.osisoft.com/context/cog", IsNullable = false)]
    [ContentProperty("Items")]
    [System.Runtime.Serialization.DataContractAttribute()]
    public class Symbols
    {
        /// <summary>
        /// Lazy so that Items is never null, even after DataContract deserialization that skips the
        /// constructor.
        /// </summary>
        private Collection<Symbol> itemsCollection;

        #region Public Member Attributes
        /// <summary>
        /// Gets the symbols. <see cref="Symbol"/>
        /// </summary>
        /// <value>The symbols.</value>
        [System.Runtime.Serialization.DataMemberAttribute()]
        [XmlElement("Symbol")]
        public Collection<Symbol> Items
        {
            get
            {
                if (this.itemsCollection == null)
                {
                    this.itemsCollection = new Collection<Symbol>();
                }
                return this.itemsCollection;
            }
        }

        /// <summary>
        /// Gets or sets the version number.
        /// </summary>
        /// <value>The version number.</value>
        [XmlAttribute]
        [DataMember]
        public string Version { get; set; }

        #endregion

        #region Constructors
        /// <summary stype="ctor">
        /// Constructor.
        /// </summary>        
        public Symbols()
        {
            // The default version is kept when XML has no Version attribute.
            Version = "1.0";
        }
        #endregion

        #region Methods
        /// <summary stype="kscommenttype">
        /// Evaluate the object's equality to another. This is based on Version and Symbol Count
        /// Encapsulates the comparison of the Symbols
        /// </summary>
        /// <param name="obj">The System.Object to compare with.</param>
        /// <returns>true if the objects are identical; otherwise false.</returns>
        public override bool Equals(object obj)
        {
            if (object.ReferenceEquals(obj, null))
            { return false; }

            Symbols s = obj as Symbols;
            if (s == null) { return false; }

            // Version and count are checked first so that the indexed loop stays in range.
            if (this.Version != s.Version ||
                this.Items.Count != s.Items.Count)
            { return false; } // different version or different number of symbols inside

            for (int i = 0; i < this.Items.Count; i++)
            {
                // The Symbol == operator compares by value; symbol order matters.
                if (this.Items[i] != s.Items[i])
                {
                    return false;
                }
            }

            // "not false" means true
            return true;
        }

        /// <summary stype="kscommenttype">
        /// Equality of two Symbols instances. Overloaded ==.
        /// </summary>
        /// <param name="symbols1">The first Symbols instance to compare for equality.</param>
        /// <param name="symbols2">The second Symbols instance to compare for equality.</param>
        /// <returns>True if the Symbols instances are identical; otherwise false.</returns>
        public static bool operator ==(Symbols symbols1, Symbols symbols2)
        {
            if (object.ReferenceEquals(symbols1, null))
            {
                return object.ReferenceEquals(symbols2, null);
            }
            return symbols1.Equals(symbols2);
        }

        /// <summary stype="kscommenttype">
        /// Inequality of two Symbols instances. Overloaded !=.
        /// </summary>
        /// <param name="symbols1">The first Symbols instance to compare for inequality.</param>
        /// <param name="symbols2">The second Symbols instance to compare for inequality.</param>
        /// <returns>True if the Symbol instances are different; otherwise false.</returns>
        public static bool operator !=(Symbols symbols1, Symbols symbols2)
        {
            return !(symbols1 == symbols2);
        }

        /// <summary stype="kscommenttype">
        /// Hash function.
        /// </summary>
        /// <returns>The hashcode uniquely identifying the object.</returns>
        public override int GetHashCode()
        {
            // Count is folded in so that duplicate symbols do not cancel to zero under XOR.
            int hashCode = HashCodeUtility.GetHashCodeOrZero(Version) ^
                           HashCodeUtility.GetHashCodeOrZero(Items.Count);
            foreach (Symbol sym in Items)
            {
                // A null Symbol entry throws here.
                hashCode ^= sym.GetHashCode();
            }
            return hashCode;
        }

        /// <summary stype="kscommenttype">
        /// Serializes the current .NET object to an XML string buffer.
        /// </summary>
        /// <returns>a serialized XML string. Could be null if an exception was thrown.</returns>
        public string ToXml()
        {
            // The result of COG.ToXml, including null, is returned unchanged.
            return COG.ToXml(this);
        }

        /// <summary stype="kscommenttype">
        /// Returns a string that represents the current object.
        /// </summary>
        /// <returns>
        /// A string that represents the current object.
        /// </returns>
        public override string ToString()
        {
            return this.ToXml();
        }

        /// <summary stype="kscommenttype">
        /// Copies an existing symbols instance.
        /// </summary>
        /// <returns>A new copied Symbols instance.</returns>
        public Symbols Copy()
        {
            Symbols symbols = new Symbols();
            symbols.Version = Version;

            foreach (Symbol symbol in Items)
            {
                // Each symbol is deep-copied, so the copy shares no Symbol instances with this
                // one.
                Symbol symbolCopy = symbol.Copy();
                symbols.Items.Add(symbolCopy);
            }
            return symbols;
        }
        #endregion
    }
}
