using System;
using System.Xml.Serialization;
using System.Collections.ObjectModel;
using System.Windows.Markup;
using System.Runtime.Serialization;

namespace OSIsoft.Context.Cog
{
    /// <summary>
    /// This holds Datasource or Group items as XAML content and as mixed XML elements.
    /// </summary>
    [DataContract]
    [ContentProperty("Items")]
    public class Symbol
    {
        /// <summary>
        /// Both collections are lazy because DataContract deserialization bypasses constructors.
        /// </summary>
        private Collection<SymbolItem> itemsCollection;
        private Collection<string> columnsCollection;

        #region Public member attributes
        /// <summary>
        /// Gets the items.
        /// </summary>
        /// <value>The items.</value>
        [System.Xml.Serialization.XmlElement(typeof(Datasource), ElementName = "Datasource")]
        [System.Xml.Serialization.XmlElement(typeof(Group), ElementName = "Group")]
        [System.Runtime.Serialization.DataMemberAttribute()]
        public Collection<SymbolItem> Items
        {
            get
            {
                if (itemsCollection == null)
                {
                    itemsCollection = new Collection<SymbolItem>();
                }
                return itemsCollection;
            }
        }

        /// <summary>
        /// Gets or sets the Id.
        /// </summary>
        /// <value>The name.</value>
        [XmlAttribute]
        [System.Runtime.Serialization.DataMemberAttribute(EmitDefaultValue = false)]
        public string Id { get; set; }

        /// <summary>
        /// Gets the columns. <see cref="String"/>
        /// </summary>
        /// <value>The columns.</value>
        [XmlArray("Columns")]
        [XmlArrayItem("Column")]
        [System.Runtime.Serialization.DataMemberAttribute()]
        public Collection<string> Columns
        {
            get
            {
                if (columnsCollection == null)
                {
                    columnsCollection = new Collection<string>();
                }
                return columnsCollection;
            }
        }

        /// <summary>
        /// Flag used for serialization.
        /// </summary>
        [XmlIgnore]
        public bool ColumnsSpecified
        {
            get
            {
                // When false, XmlSerializer leaves out the empty <Columns> element.
                return Columns.Count > 0;
            }
        }
        #endregion

        #region Methods

        /// <summary stype="kscommenttype">
        /// Evaluate this equals another object.  This object may be equal (if all the members are the same).
        /// </summary>
        /// <param name="obj">The object to test for equality</param>
        /// <returns>True if the object is the same; otherwise false.</returns>
        public override bool Equals(object obj)
        {
            // A failed cast and a null both give null, so one check covers both.
            Symbol s = obj as Symbol;
            if (object.ReferenceEquals(s, null))
            { return false; }

            if (this.Id != s.Id ||
                this.Items.Count != s.Items.Count)
            { return false; } // different Id or Items count

            for (int i = 0; i < this.Items.Count; i++)
            {
                // SymbolItem == dispatches to the virtual Equals, so Datasource columns are
                // compared too.
                if (this.Items[i] != s.Items[i])
                {
                    return false;
                }
            }

            // The columns are compared whenever either symbol has any, so the test is symmetric.
            if (s.Columns != null && (s.Columns.Count > 0 || this.Columns.Count > 0))
            {
                if (this.Columns.Count != s.Columns.Count)
                { return false; }

                for (int i = 0; i < this.Columns.Count; i++)
                {
                    if (this.Columns[i] != s.Columns[i])
                    {
                        return false;
                    }
                }
            }

            //"not false" means true
            return true;
        }

        /// <summary stype="kscommenttype">
        /// Equality of two Symbol instances. Overloaded ==.
        /// </summary>
        /// <param name="sym1">The first Symbol instance to compare for equality.</param>
        /// <param name="sym2">The second Symbol instance to compare for equality.</param>
        /// <returns>True if the Symbol instances are identical; otherwise false.</returns>
        public static bool operator ==(Symbol sym1, Symbol sym2)
        {
            if (object.ReferenceEquals(sym1, null))
            {
                return object.ReferenceEquals(sym2, null);
            }
            return sym1.Equals(sym2);
        }

        /// <summary stype="kscommenttype">
        /// Inequality of two Symbol instances. Overloaded !=.
        /// </summary>
        /// <param name="sym1">The first Symbol instance to compare for inequality.</param>
        /// <param name="sym2">The second Symbol instance to compare for inequality.</param>
        /// <returns>True if the Symbol instances are different; otherwise false.</returns>
        public static bool operator !=(Symbol sym1, Symbol sym2)
        {
            return !(sym1 == sym2);
        }

        /// <summary stype="kscommenttype">
        /// Hash function.
        /// </summary>
        /// <returns>The hashcode uniquely identifying the object.</returns>
        public override int GetHashCode()
        {
            // Both counts are included so that repeated items or columns do not cancel out under
            // XOR.
            int hashCode = HashCodeUtility.GetHashCodeOrZero(Id) ^ HashCodeUtility.GetHashCodeOrZero(Items.Count) ^ HashCodeUtility.GetHashCodeOrZero(Columns.Count);
            foreach (SymbolItem item in Items)
            {
                hashCode ^= item.GetHashCode();
            }
            foreach (string str in Columns)
            {
                // A null column string throws here.
                hashCode ^= str.GetHashCode();
            }
            return hashCode;
        }

        /// <summary stype="kscommenttype">
        /// Copies an existing symbol instance.
        /// </summary>
        /// <returns>A new copied Symbol.</returns>
        public Symbol Copy()
        {
            Symbol symbol = new Symbol();
            symbol.Id = Id;

            foreach (SymbolItem item in Items)
            {
                // The virtual Copy keeps each item's runtime type, Datasource or Group.
                SymbolItem itemCopy = item.Copy();
                symbol.Items.Add(itemCopy);
            }
            foreach (string column in Columns)
            {
                symbol.Columns.Add(column);
            }
            return symbol;
        }
        #endregion
    }
}
