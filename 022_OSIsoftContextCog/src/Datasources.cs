/*
 * Root document listing data source entries of the AFData, PIData and PIDSData types under a fixed
 * XML namespace, with a Version that defaults to "1.0". GetSourceByRef looks entries up by Id, and
 * Equals and GetHashCode cover the version and the items in order. ToXml and ToString both go
 * through COG.ToXml. Copy builds a separate list by calling each entry's virtual Copy.
 */
using System;
using System.Linq;
using System.Xml;
using System.Collections;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Xml.Serialization;
using System.Windows.Markup;
using System.Runtime.Serialization;

namespace OSIsoft.Context.Cog
{
    [Serializable]
    [XmlRoot(Namespace = "http://xml.osisoft.com/context/cog", IsNullable = false)]
    [DataContract]
    [KnownType(typeof(AFData))]
    [KnownType(typeof(PIData))]
    [KnownType(typeof(PIDSData))]
    [ContentProperty("Items")]
    public class Datasources
    {
        #region XML Schema

        private Collection<DatasourceItem> itemsCollection;

        /// <summary>
        /// The element name comes from each entry's runtime type on write and picks the type to
        /// create on read.
        /// </summary>
        [XmlElement(typeof(AFData), ElementName = "AFData")]
        [XmlElement(typeof(PIData), ElementName = "PIData")]
        [XmlElement(typeof(PIDSData), ElementName = "PIDSData")]
        [DataMember]
        public Collection<DatasourceItem> Items
        {
            get
            {
                // Created on first read, so Items never returns null.
                if (Object.ReferenceEquals(this.itemsCollection, null))
                    this.itemsCollection = new Collection<DatasourceItem>();
                return this.itemsCollection;
            }
        }
        [XmlAttribute(AttributeName = "Version")]
        [DataMember]
        public string Version { get; set; }
        #endregion

        #region Constructor

        public Datasources()
        {
            Version = "1.0";
        }
        #endregion
        
        #region Public Methods

        /// <summary>
        /// Every entry whose Id equals referenceId by ordinal string comparison is visited, and the
        /// last one wins; with no match the result is null. For example, two entries with Id "a"
        /// give back the second one. A null referenceId matches entries whose Id is null.
        /// </summary>
        public DatasourceItem GetSourceByRef(string referenceId)
        {
            IEnumerable<DatasourceItem> datasources = Items.Where(datasource => datasource.Id == referenceId);
            DatasourceItem datasourceItem = null;
            foreach (DatasourceItem datasource in datasources)
            {
                datasourceItem = datasource;
            }
            return datasourceItem;
        }
        #endregion

        #region Overloaded Operators

        public override bool Equals(object obj)
        {
            if (object.ReferenceEquals(obj, null))
                return false;
            Datasources val = obj as Datasources;
            if (val == null)
                return false;
            // Version and count must match before the entries are compared position by position
            // through DatasourceItem's ==.
            if (Version != val.Version || Items.Count != val.Items.Count)
                return false;
            for (int i = 0; i < Items.Count; i++)
            {
                if (!(Items[i] == val.Items[i]))
                    return false;
            }
            return true;
        }

        public static bool operator ==(Datasources datasource1, Datasources datasource2)
        {
            if ((datasource1 as object) == null)
                return (datasource2 as object) == null;
            else
                return datasource1.Equals(datasource2);
        }

        public static bool operator !=(Datasources datasource1, Datasources datasource2)
        {
            return !(datasource1 == datasource2);
        }
        
        public override int GetHashCode()
        {
            // Entries are XORed in without their positions, so the hash stays the same when
            // entries are reordered even though Equals then fails; the hash contract allows this.
            int hash = HashCodeUtility.GetHashCodeOrZero(Version) ^ HashCodeUtility.GetHashCodeOrZero(Items.Count);
            foreach (DatasourceItem datasource in Items)
                hash ^= datasource.GetHashCode();
            return hash;
        }
        #endregion
        
        #region Copy Methods
        
        /// <summary>
        /// Writes the Datasources object to Xml string.
        /// </summary>
        /// <returns>string representation of the Datasources object</returns>
        public string ToXml()
        {
            return COG.ToXml(this);
        }

        /// <summary>
        /// Returns a string representation of the Datasources object.
        /// </summary>
        /// <returns>string representation of the Datasources object</returns>
        public override string ToString()
        {
            return this.ToXml();
        }

        public Datasources Copy()
        {
            // Each entry's Copy also copies its streams, so changing the new list's entries leaves
            // this one untouched. The exception is the Tag and AFAttribute objects, which a
            // Calculation's copy shares.
            Datasources ret = new Datasources();
            ret.Version = this.Version;
            foreach (DatasourceItem ds in this.Items)
            {
                DatasourceItem copy = ds.Copy();
                ret.Items.Add(copy);
            }
            return ret;
        }
        #endregion
    }
}
