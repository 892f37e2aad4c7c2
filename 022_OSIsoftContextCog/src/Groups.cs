using System;
using System.Collections.ObjectModel;
using System.Xml.Serialization;
using System.Runtime.Serialization;

namespace OSIsoft.Context.Cog
{
    /// <summary>
    /// An object representing multiple MemberGroup instances.
    /// </summary>
    [Serializable]
    [XmlRoot(Namespace = "http://xml.osisoft.com/context/cog", IsNullable = false)]
    [DataContract]
    public class Groups
    {
        /// <summary>
        /// Created lazily by Items, so a Groups read from XML or a data contract without a
        /// MemberGroup element still returns an empty list, never null.
        /// </summary>
        private Collection<MemberGroup> itemsCollection;

        #region Public Member Attributes

        /// <summary>
        /// Members of the Groups.
        /// </summary>
        [XmlElement("MemberGroup")]
        [DataMember]
        public Collection<MemberGroup> Items
        {
            get
            {
                if (this.itemsCollection == null)
                {
                    this.itemsCollection = new Collection<MemberGroup>();
                }
                return this.itemsCollection;
            }
        }

        /// <summary>
        /// Gets or sets the version number.
        /// </summary>
        /// <value>The version number.</value>
        [DataMember]
        [XmlAttribute]
        public string Version
        {
            get;
            set;
        }

        #endregion

        #region Methods
        /// <summary stype="kscommenttype">
        /// Constructor.
        /// </summary>
        public Groups()
        {
            // The default version is written out on serialization; a deserialized document without
            // a Version attribute keeps "1.0".
            Version = "1.0";
        }

        /// <summary stype="kscommenttype">
        /// Evaluate the object's equality to another. This is based on Version and MemberGroup Count
        /// Encapsulates the comparison of the MemberGroups
        /// </summary>
        /// <param name="obj">The System.Object to compare with.</param>
        /// <returns>true if the objects are identical; otherwise false.</returns>
        public override bool Equals(object obj)
        {
            if (object.ReferenceEquals(obj, null))
            { return false; }

            Groups g = obj as Groups;
            if (g == null) { return false; }

            // Comparing counts first means the loop below can index both lists safely.
            if (this.Version != g.Version ||
                this.Items.Count != g.Items.Count)
            { return false; } // different version or different number of groups inside

            for (int i = 0; i < this.Items.Count; i++)
            {
                // The MemberGroup == operator is used, which compares by value and treats two null
                // entries as equal.
                if (this.Items[i] != g.Items[i])
                {
                    return false;
                }
            }

            // "not false" means true
            return true;
        }

        /// <summary stype="kscommenttype">
        /// Equality of two Groups instances. Overloaded ==.
        /// </summary>
        /// <param name="groups1">The first Groups instance to compare for equality.</param>
        /// <param name="groups2">The second Groups instance to compare for equality.</param>
        /// <returns>True if the Groups instances are identical; otherwise false.</returns>
        public static bool operator ==(Groups groups1, Groups groups2)
        {
            if (object.ReferenceEquals(groups1, null))
            {
                return object.ReferenceEquals(groups2, null);
            }
            return groups1.Equals(groups2);
        }

        /// <summary stype="kscommenttype">
        /// Inequality of two Group instances. Overloaded !=.
        /// </summary>
        /// <param name="groups1">The first Groups instance to compare for inequality.</param>
        /// <param name="groups2">The second Groups instance to compare for inequality.</param>
        /// <returns>True if the Group instances are different; otherwise false.</returns>
        public static bool operator !=(Groups groups1, Groups groups2)
        {
            return !(groups1 == groups2);
        }

        /// <summary stype="kscommenttype">
        /// Hash function.
        /// </summary>
        /// <returns>The hashcode uniquely identifying the object.</returns>
        public override int GetHashCode()
        {
            // Hashing the count keeps lists of repeated equal groups from cancelling to zero under
            // XOR.
            int hashCode = HashCodeUtility.GetHashCodeOrZero(Version) ^
                           HashCodeUtility.GetHashCodeOrZero(Items.Count);
            foreach (MemberGroup g in Items)
            {
                // A null MemberGroup entry throws here, although Equals tolerates it.
                hashCode ^= g.GetHashCode();
            }
            return hashCode;
        }

        /// <summary stype="kscommenttype">
        /// Serializes the current .NET object to an XML string buffer.
        /// </summary>
        /// <returns>a serialized XML string. Could be null if an exception was thrown.</returns>
        public string ToXml()
        {
            // COG.ToXml does the serialization; whatever it returns, including null, is passed on
            // unchanged.
            return COG.ToXml(this);
        }

        /// <summary stype="kscommenttype">
        /// Returns a string that represents this.
        /// </summary>
        /// <returns>A System.String that represents this.</returns>
        public override string ToString()
        {
            // ToString produces the full XML, so it can be costly on large trees.
            return this.ToXml();
        }

        /// <summary stype="kscommenttype">
        /// Copies an existing groups instance.
        /// </summary>
        /// <returns>A new copied Groups instance.</returns>
        public Groups Copy()
        {
            Groups gs = new Groups();
            gs.Version = this.Version;

            foreach (MemberGroup g in this.Items)
            {
                // Each group is deep-copied, so editing the copy never changes this instance.
                MemberGroup mg = g.Copy();
                gs.Items.Add(mg);
            }
            return gs;
        }
        #endregion
    }
}
