using System;
using System.Collections.ObjectModel;
using System.Xml.Serialization;
using System.Runtime.Serialization;

namespace OSIsoft.Context.Cog
{
    /// <summary>
    /// A COG container object representing a non-ordered group of datsource references.
    /// </summary>
    [DataContract]
    public class MemberGroup
    {
        /// <summary>
        /// Created lazily because a data contract deserializer skips constructors, so the getter
        /// must handle a null field.
        /// </summary>
        private Collection<MemberDatasource> memberDatasourceCollection;

        #region Public Member Attributes

        /// <summary>
        /// Members of the Member Group.
        /// </summary>
        [XmlElement]
        [DataMember]
        public Collection<MemberDatasource> MemberDatasource
        {
            get
            {
                if (this.memberDatasourceCollection == null)
                {
                    memberDatasourceCollection = new Collection<MemberDatasource>();
                }
                return memberDatasourceCollection;
            }
        }

        /// <summary>
        /// Gets or sets the Id as a unique identifier for this MemberGroup.
        /// </summary>
        /// <value>The Id value.</value>
        [XmlAttribute]
        [DataMember(EmitDefaultValue = false)]
        public string Id { get; set; }

        #endregion

        #region Methods
        /// <summary>
        /// Constructor.
        /// </summary>
        public MemberGroup()
        {

        }

        /// <summary>
        /// Evaluate the object's equality to another. This is based on Id and MemberDatasource Count
        /// Encapsulates the comparison of the MemberDatasources
        /// </summary>
        /// <param name="obj">The System.Object to compare with.</param>
        /// <returns>true if the objects are identical; otherwise false.</returns>
        public override bool Equals(object obj)
        {
            if (object.ReferenceEquals(obj, null))
            { return false; }

            MemberGroup g = obj as MemberGroup;
            if (g == null) { return false; }

            // Id is compared ordinally; member order matters, since the entries are compared by
            // position even though the group is described as unordered.
            if (this.Id != g.Id ||
                this.MemberDatasource.Count != g.MemberDatasource.Count)
            { return false; } // different Id or different member count

            for (int i = 0; i < this.MemberDatasource.Count; i++)
            {
                // The == operator compares by Ref and treats two null entries as equal.
                if (this.MemberDatasource[i] != g.MemberDatasource[i])
                {
                    return false;
                }
            }

            // "not false" means true
            return true;
        }

        /// <summary stype="kscommenttype">
        /// Equality of two Member Group instances. Overloaded ==.
        /// </summary>
        /// <param name="group1">The first Member Group instance to compare for equality.</param>
        /// <param name="group2">The second Member Group instance to compare for equality.</param>
        /// <returns>True if the Member Group instances are identical; otherwise false.</returns>
        public static bool operator ==(MemberGroup group1, MemberGroup group2)
        {
            if (object.ReferenceEquals(group1, null))
            {
                return object.ReferenceEquals(group2, null);
            }
            return group1.Equals(group2);
        }

        /// <summary stype="kscommenttype">
        /// Inequality of two MemberGroup instances. Overloaded !=.
        /// </summary>
        /// <param name="group1">The first Member Group instance to compare for inequality.</param>
        /// <param name="group2">The second Member Group instance to compare for inequality.</param>
        /// <returns>True if the Member Group instances are different; otherwise false.</returns>
        public static bool operator !=(MemberGroup group1, MemberGroup group2)
        {
            return !(group1 == group2);
        }

        /// <summary stype="kscommenttype">
        /// Hash function.
        /// </summary>
        /// <returns>The hashcode uniquely identifying the object.</returns>
        public override int GetHashCode()
        {
            // Count is included so that duplicate refs do not cancel each other out under XOR.
            int hashCode = HashCodeUtility.GetHashCodeOrZero(Id) ^
                           HashCodeUtility.GetHashCodeOrZero(this.MemberDatasource.Count);
            foreach (MemberDatasource g in this.MemberDatasource)
            {
                // A null entry throws here.
                hashCode ^= g.GetHashCode();
            }
            return hashCode;
        }

        /// <summary stype="kscommenttype">
        /// Copies an existing member group.
        /// </summary>
        /// <returns>A new copied MemberGroup.</returns>
        public MemberGroup Copy()
        {
            MemberGroup g = new MemberGroup();
            g.Id = this.Id;

            foreach (MemberDatasource memberDatasource in this.MemberDatasource)
            {
                // Each member is copied, so the new group shares no MemberDatasource instances
                // with this one.
                MemberDatasource memberDatasourceCopy = memberDatasource.Copy();
                g.MemberDatasource.Add(memberDatasourceCopy);
            }
            return g;
        }
        #endregion
    }
}
