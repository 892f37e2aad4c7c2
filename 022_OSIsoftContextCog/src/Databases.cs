/*
 * Root XML and data-contract document listing database connections. Items holds PI, AF and
 * PIDataServices entries, each written under its own element name, and Version defaults to "1.0".
 * Equality walks the items in order, and ToXml hands the object to COG.ToXml. Copy rebuilds the
 * list by calling each entry's virtual Copy, so every copy keeps its runtime type.
 */
using System;
using System.Xml;
using System.Collections.ObjectModel;
using System.Xml.Serialization;
using System.Windows.Markup;
using System.Runtime.Serialization;

namespace OSIsoft.Context.Cog
{
    [Serializable()]
    [XmlRoot(Namespace = "http://xml.osisoft.com/context/cog", IsNullable = false)]
    [DataContract]
    [ContentProperty("Items")]
    public class Databases
    {
        #region XML Schema

        private Collection<Database> itemsCollection;

        /// <summary>
        /// XmlSerializer picks the element name from each item's runtime type, so a PI entry is
        /// written as a PI element and an AF element is read back as an AF.
        /// </summary>
        [XmlElement(typeof(PI), ElementName = "PI")]
        [XmlElement(typeof(AF), ElementName = "AF")]
        [XmlElement(typeof(PIDataServices), ElementName = "PIDataServices")]
        [DataMember]
        public Collection<Database> Items
        {
            get
            {
                if (Object.ReferenceEquals(this.itemsCollection, null))
                    this.itemsCollection = new Collection<Database>();
                return this.itemsCollection;
            }
        }
        [XmlAttribute(AttributeName = "Version")]
        [DataMember]
        public string Version { get; set; }
        #endregion

        #region Constructor

        public Databases()
        {
            Version = "1.0";
        }
        #endregion

        #region Overloaded Operators

        public override bool Equals(object obj)
        {
            Databases databases = obj as Databases;
            if (Object.ReferenceEquals(databases, null))
                return false;

            // A different version string or item count fails at once, before any item is compared.
            if (Version != databases.Version || Items.Count != databases.Items.Count)
                return false;

            for (int i = 0; i < Items.Count; i++)
            {
                // Both sides are typed Database, so Database's operator runs and dispatches to the
                // left item's Equals override. An AF against a PI at the same index fails there
                // because AF.Equals needs an AF.
                if (!(Items[i] == databases.Items[i]))
                    return false;
            }
            return true;
        }

        public static bool operator ==(Databases databases1, Databases databases2)
        {
            if ((databases1 as object) == null)
                return (databases2 as object) == null;
            else
                return databases1.Equals(databases2);
        }

        public static bool operator !=(Databases databases1, Databases databases2)
        {
            return !(databases1 == databases2);
        }

        public override int GetHashCode()
        {
            int hash = HashCodeUtility.GetHashCodeOrZero(Version) ^ HashCodeUtility.GetHashCodeOrZero(Items.Count);
            foreach (Database database in Items)
                hash ^= database.GetHashCode();
            return hash;
        }
        #endregion

        #region Copy Methods

        /// <summary>
        /// Returns a string representation of the Databases object.
        /// </summary>
        /// <returns>string representation of the Databases object</returns>
        public override string ToString()
        {
            return this.ToXml();
        }

       /// <summary>
        /// Writes the Databases object to XML format.
        /// </summary>
        /// <returns>string representation of the Databases object</returns>
        public string ToXml()
        {
            return COG.ToXml(this);
        }

        public Databases Copy()
        {
            Databases ret = new Databases();
            ret.Version = this.Version;
            foreach (Database db in this.Items)
            {
                // The virtual Copy returns an object of the item's own type with its fields
                // filled, so the new list holds separate objects of the same types.
                Database copy = db.Copy();
                ret.Items.Add(copy);
            }
            return ret;
        }
        #endregion
    }
}
