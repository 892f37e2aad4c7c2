/*
 * Data source reference identified only by its Ref string: its equality, hashing and copying all
 * use Ref alone, and ContextBase uses these when it compares, hashes and copies its
 * DatasourceContent.
 */
using System.Xml.Serialization;
using System.Runtime.Serialization;

namespace OSIsoft.Context.Cog
{
    [DataContract]
    public class DatasourceBase
    {
        [DataMember(EmitDefaultValue = false)]
        [XmlAttribute]
        public string Ref
        {
            get;
            set;
        }
        #region Equality
        /// <summary>
        /// The checks must use ReferenceEquals; comparing with == null here would call this
        /// operator again and recurse forever. Two null instances count as equal.
        /// </summary>
        public static bool operator ==(DatasourceBase datasource1, DatasourceBase datasource2)
        {
            if (ReferenceEquals(datasource1, null))
            {
                return ReferenceEquals(datasource2, null);
            }
            if (ReferenceEquals(datasource2, null))
            {
                return false;
            }

            return datasource1.Ref == datasource2.Ref;
        }

        public static bool operator !=(DatasourceBase datasource1, DatasourceBase datasource2)
        {
            return !(datasource1 == datasource2);
        }

        /// <summary>
        /// Delegates to the operator, so two instances with the same Ref are equal and a null or
        /// non-DatasourceBase argument gives false.
        /// </summary>
        public override bool Equals(object obj)
        {
            DatasourceBase datasource = obj as DatasourceBase;
            if (datasource == null)
            {
                return false;
            }

            return this == datasource;
        }

        public override int GetHashCode()
        {
            // Hashes only Ref, matching equality; a null Ref gives 0.
            return HashCodeUtility.GetHashCodeOrZero(this.Ref);
        }
        #endregion

        #region Copy
        /// <summary>
        /// Returns a new instance with the same Ref, so changing one instance's Ref does not affect
        /// the other.
        /// </summary>
        public DatasourceBase Copy()
        {
            return new DatasourceBase()
            {
                Ref = this.Ref
            };
        }
        #endregion
    }
}
