/*
 * Abstract base for a data source entry: an Id, a DbRef string and an ordered list of data streams
 * such as tags, calculations and AF attributes. The XmlElement attributes map each stream type to
 * its own element name, KnownType does the same for data contracts, and ContentProperty sends XAML
 * children into Items. Equality and hashing cover all three members. CopyTo deep-copies the
 * streams, so subclasses only need a Copy that creates their own type.
 */
using System;
using System.Xml.Serialization;
using System.Collections.ObjectModel;
using System.Runtime.Serialization;
using System.Windows.Markup;
using System.Linq;

namespace OSIsoft.Context.Cog
{
    [DataContract]
    [KnownType(typeof(AFAttribute))]
    [KnownType(typeof(ResolveTag))]
    [KnownType(typeof(Tag))]
    [KnownType(typeof(Calculation))]
    [KnownType(typeof(Dataset))]
    [ContentProperty("Items")]
    public abstract class DatasourceItem
    {
        #region XML Schema

        /// <summary>
        /// Created with the object and readonly, so Items is never null and is always the same
        /// collection.
        /// </summary>
        private readonly Collection<DataStream> itemsCollection = new Collection<DataStream>();

        [XmlElement(typeof(AFAttribute), ElementName = "AFAttribute")]
        [XmlElement(typeof(ResolveTag), ElementName = "ResolveTag")]
        [XmlElement(typeof(Tag), ElementName = "Tag")]
        [XmlElement(typeof(Calculation), ElementName = "Calculation")]
        [XmlElement(typeof(Dataset), ElementName = "Dataset")]
        [DataMember(EmitDefaultValue=false)]
        public Collection<DataStream> Items
        {
            get
            {
                return this.itemsCollection;
            }
        }

        [XmlAttribute]
        [DataMember(EmitDefaultValue=false)]
        public string Id { get; set; }

        [XmlAttribute]
        [DataMember(EmitDefaultValue = false)]
        public string DbRef { get; set; }


        #endregion
        #region Public Methods

        /// <summary>
        /// Scans every item with DataStream's ==, which calls the item's Equals, so a match means
        /// equal fields rather than the same object. The loop continues after a hit and returns
        /// whether any item matched. A null find matches only a null entry.
        /// </summary>
        public virtual bool Contains(DataStream find)
        {
            bool ret = false;
            foreach (DataStream item in Items)
            {
                if (item == find)
                {
                    ret = true;
                }
            }
            return ret;
        }
        #endregion

        #region Overloaded Operators

        public override bool Equals(object obj)
        {
            if (object.ReferenceEquals(obj, null))
                return false;

            DatasourceItem val = obj as DatasourceItem;
            if (val == null)
                return false;
            // Id, DbRef and the item count are checked first; the items are then compared by
            // position.
            if (Id != val.Id || DbRef != val.DbRef || Items.Count != val.Items.Count)
                return false;
            for (int i = 0; i < Items.Count; i++)
            {
                if (!(Items[i] == val.Items[i]))
                    return false;
            }
            return true;
        }
        
        public static bool operator ==(DatasourceItem datasourceItem1, DatasourceItem datasourceItem2)
        {
            if ((datasourceItem1 as object) == null)
                return (datasourceItem2 as object) == null;
            else
                return datasourceItem1.Equals(datasourceItem2);
        }

        public static bool operator !=(DatasourceItem datasourceItem1, DatasourceItem datasourceItem2)
        {
            return !(datasourceItem1 == datasourceItem2);
        }

        public override int GetHashCode()
        {
            int hash = HashCodeUtility.GetHashCodeOrZero(Id) ^ HashCodeUtility.GetHashCodeOrZero(DbRef) ^ HashCodeUtility.GetHashCodeOrZero(Items.Count);
            foreach (DataStream dataStream in Items)
                hash ^= dataStream.GetHashCode();
            return hash;
        }
        #endregion

        #region Copy Methods

        public abstract DatasourceItem Copy();

        public virtual void CopyTo(DatasourceItem obj)
        {
            if (obj != (DatasourceItem)null)
            {
                obj.Id = this.Id;
                obj.DbRef = this.DbRef;
                // Each stream is copied through its own virtual Copy and appended, so a target
                // that already had streams keeps them first.
                foreach (DataStream ds in this.Items)
                {
                    obj.Items.Add(ds.Copy());
                }
            }
        }
        #endregion
    }
}
