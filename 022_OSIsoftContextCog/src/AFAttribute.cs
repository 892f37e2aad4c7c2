using System.ComponentModel;
using System.Runtime.Serialization;
using System.Xml.Serialization;

namespace OSIsoft.Context.Cog
{
    /// <summary>
    /// This class represents a time series (data stream) derived from an AF attribute.
    /// It is a communication object for AF data.
    /// </summary>
    [DataContract]
    public class AFAttribute : DataStream
    {
        #region Public member attributes

        /// <summary stype="kscommenttype">
        /// The name of symbol, specified in the XML file.
        /// </summary>
        [XmlAttribute]
        [DataMember(EmitDefaultValue = false)]
        public string Name { get; set; }

        /// <summary stype="kscommenttype">
        ///  Goes up to the first ';' of the name.
        /// </summary>
        public string DisplayName
        {
            get
            {
                // A null Name throws here, because IndexOf is called on it without a check.
                string fullName = this.Name;
                // A ';' at position 0 is treated as absent, so ";abc" returns the whole name
                // rather than an empty string; "Tank1;Level" gives "Tank1".
                int i = fullName.IndexOf(';');
                if (i <= 0)
                {
                    return fullName;
                }
                else
                {
                    return fullName.Substring(0, i);
                }
            }
        }

        /// <summary stype="kscommenttype">
        /// Provides access to the element path for connecting
        /// to an AFAttribute as data source.
        /// </summary>
        [XmlAttribute]
        [DataMember(EmitDefaultValue = false)]
        public string ElementPath { get; set; }

        #endregion

        #region public methods

        /// <summary stype="kscommenttype">
        /// Evaluate the equality of two AFAttributes.
        /// The two objects are equal if the Name and ElementPath properties are identical
        /// and the base class comparison succeeds.
        /// </summary>
        /// <param name="obj">A <see cref="System.Object"/> to compare with.</param>
        /// <returns>True if the objects are identical; otherwise false</returns>
        public override bool Equals(object obj)
        {
            // Null never equals an instance, which keeps Equals in line with the == operator
            // below.
            if (object.ReferenceEquals(obj, null)) { return false; }

            AFAttribute target = obj as AFAttribute;
            // The "as" cast rejects unrelated types; Name and ElementPath are compared ordinally
            // and case-sensitively, and two nulls count as equal.
            if (target == null || this.Name != target.Name || this.ElementPath != target.ElementPath) { return false; }

            // Integrated further comparison for base class
            return base.Equals(obj);
        }

        /// <summary stype="kscommenttype">
        /// Equality operator for two AF Attributes. Identical to the <see cref="OSIsoft.Context.Cog.AFAttribute.Equals(System.Object)">Equals</see> method. Overloaded ==.
        /// </summary>
        /// <param name="attribute1">The first AF Attribute for equality comparison</param>
        /// <param name="attribute2">The second AF Attribute for equality comparison</param>
        /// <returns>True if the AF Attributes are identical</returns>
        public static bool operator ==(AFAttribute attribute1, AFAttribute attribute2)
        {
            // The null check has to use ReferenceEquals, because == on AFAttribute here would call
            // this operator again and recurse without end.
            if (object.ReferenceEquals(attribute1, null))
            {
                return object.ReferenceEquals(attribute2, null);
            }
            return attribute1.Equals(attribute2);
        }

        /// <summary stype="kscommenttype">
        /// Inequality operator for two AF Attributes. Overloaded !=.
        /// </summary>
        /// <param name="attribute1">The first AF Attribute for inequality comparison</param>
        /// <param name="attribute2">The second AF Attribute for inequality comparison</param>
        /// <returns>True if the AF Attributes are different</returns>
        public static bool operator !=(AFAttribute attribute1, AFAttribute attribute2)
        {
            // Defined through == so the two operators can never disagree.
            return !(attribute1 == attribute2);
        }

        /// <summary stype="kscommenttype">
        /// Returns the hashcode derived from Name, ElementPath and the base class.
        /// </summary>
        /// <returns>A hashcode.</returns>
        public override int GetHashCode()
        {
            // XOR makes the hash symmetric in Name and ElementPath, so swapping the two values
            // gives the same hash; that is allowed, because equality still tells them apart.
            return HashCodeUtility.GetHashCodeOrZero(Name)
                ^ HashCodeUtility.GetHashCodeOrZero(ElementPath)
                ^ base.GetHashCode();
        }

        /// <summary stype="kscommenttype">
        /// Casts the object to AFAttribute without changing (much) of the object.
        /// </summary>
        /// <returns>The object being copied: AFAttribute.</returns>
        public override DataStream Copy()
        {
            // A fresh AFAttribute is created so that CopyTo sees the derived type and also copies
            // Name and ElementPath.
            AFAttribute ds = new AFAttribute();
            CopyTo(ds);
            return ds;
        }

        /// <summary stype="kscommenttype">
        /// Copies the current object to an AFAttribute object, which is passed as an argument, using base class method CopyTo(DataStream obj).
        /// </summary>
        /// <param name="obj">The AFAttribute object into which the current object will be copied.</param>
        public override void CopyTo(DataStream obj)
        {
            // The base fields are copied first; the derived fields are copied only when the target
            // really is an AFAttribute, so a plain DataStream target gets just the base part.
            base.CopyTo(obj);
            AFAttribute cds = obj as AFAttribute;
            if (cds != null)
            {
                cds.Name = this.Name;
                cds.ElementPath = this.ElementPath;
            }
        }
        #endregion
    }
}
