using System.Xml.Serialization;

namespace OSIsoft.Context.Cog
{
    /// <summary>
    /// A non-typed COG object that references a COG datasource defined in the connected symbols COG Context file.
    /// </summary>
    /// <remarks>The MemberDatasource and MemberGroup classes are used to create a COG
    /// Context file to control the displaying of a collection of datasource symbols
    /// and groups. The members of the MemberGroup class can be identified by a unique
    /// name.
    /// </remarks>
    public class MemberDatasource
    {
        #region Public Member Attributes

        /// <summary>
        /// Gets or sets the name, or unique identifier, of this datasource
        /// that could be mapped to a symbol within a symbols set.
        /// </summary>
        /// <value>The name of the datasource.</value>
        [XmlAttribute]
        public string Ref { get; set; }

        #endregion

        #region Methods

        /// <summary>
        /// Evaluate the object's equality to another. This is based on object type and Ref.
        /// </summary>
        /// <param name="obj">The System.Object to compare with.</param>
        /// <returns>true if the objects are identical; otherwise false.</returns>
        public override bool Equals(object obj)
        {
            // Only Ref takes part in equality, so two instances with the same Ref are
            // interchangeable in lists and hashed sets.
            if (object.ReferenceEquals(obj, null))
            { return false; }

            MemberDatasource ds = obj as MemberDatasource;
            if (ds == null) { return false; }

            // The string comparison is ordinal and case-sensitive; two null Refs count as equal.
            if (this.Ref != ds.Ref) { return false; }

            return true;
        }

        /// <summary stype="kscommenttype">
        /// Equality of two COGDatasource instances. Overloaded ==.
        /// </summary>
        /// <param name="ds1">The first COGDatasource instance to compare for equality.</param>
        /// <param name="ds2">The second COGDatasource instance to compare for equality.</param>
        /// <returns>True if the COGDatasource instances are identical; otherwise false.</returns>
        public static bool operator ==(MemberDatasource ds1, MemberDatasource ds2)
        {
            // ReferenceEquals avoids calling this operator again for the null test.
            if (object.ReferenceEquals(ds1, null))
            {
                return object.ReferenceEquals(ds2, null);
            }
            return ds1.Equals(ds2);
        }

        /// <summary stype="kscommenttype">
        /// Inequality of two COGDatasource instances. Overloaded !=.
        /// </summary>
        /// <param name="ds1">The first COGDatasource instance to compare for inequality.</param>
        /// <param name="ds2">The second COGDatasource instance to compare for inequality.</param>
        /// <returns>True if the COGDatasource instances are different; otherwise false.</returns>
        public static bool operator !=(MemberDatasource ds1, MemberDatasource ds2)
        {
            return !(ds1 == ds2);
        }

        /// <summary stype="kscommenttype">
        /// Hash function.
        /// </summary>
        /// <returns>The hashcode uniquely identifying the object.</returns>
        public override int GetHashCode()
        {
            // Equal Refs give equal hashes, and a null Ref hashes to 0, consistent with Equals.
            int ret = HashCodeUtility.GetHashCodeOrZero(Ref);
            return ret;
        }

        /// <summary stype="kscommenttype">
        /// Copies an existing datsource.
        /// </summary>
        public MemberDatasource Copy()
        {
            // A string Ref is immutable, so sharing it gives an independent copy.
            return new MemberDatasource
            {
                Ref = this.Ref
            };
        }
        #endregion
    }
}
