/*
 * Base type for the database entries of a Databases list, carrying only an Id. Its KnownType list
 * lets data-contract serialization accept the derived AF, PI and PIDataServices objects. Copy,
 * CopyTo, Equals and GetHashCode form the bottom of the chains that each subclass extends with its
 * own fields.
 */
using System;
using System.Xml.Serialization;
using System.Runtime.Serialization;

namespace OSIsoft.Context.Cog
{
    [DataContract]
    [KnownType(typeof(AF))]
    [KnownType(typeof(PI))]
    [KnownType(typeof(PIDataServices))]
    [KnownType(typeof(Database))]
    [KnownType(typeof(OSIDatabase))]
    [XmlInclude(typeof(OSIDatabase))]
    public class Database
    {
        #region XML Schema

        [XmlAttribute]
        [DataMember]
        public string Id { get; set; }
        #endregion

        #region Copy Methods

        // This should be overridden in the derived classes
        public virtual Database Copy()
        {
            Database ret = new Database();
            this.CopyTo(ret);
            return ret;
        }

        public virtual void CopyTo(Database obj)
        {
            // Casting null to Database picks this type's != operator; a null target leaves nothing
            // to copy.
            if (obj != (Database)null)
            {
                obj.Id = Id;
            }
        }
        #endregion

        #region Overloaded Operators

        public override bool Equals(object obj)
        {
            if (object.ReferenceEquals(obj, null))
                return false;
            Database val = obj as Database;
            if (val == null)
                return false;
            // Only Id is compared, so any Database subtype with the same Id passes this final
            // check.
            if (Id != val.Id)
                return false;
            return true;
        }

        public static bool operator ==(Database database1, Database database2)
        {
            // The cast to object compares references, which keeps this null test from re-entering
            // the overloaded operator.
            if ((database1 as object) == null)
                return (database2 as object) == null;
            else
                return database1.Equals(database2);
        }
        
        public static bool operator !=(Database database1, Database database2)
        {
            return !(database1 == database2);
        }
        
        public override int GetHashCode()
        {
            return HashCodeUtility.GetHashCodeOrZero(Id);
        }
        #endregion
    }
}
