/*
 * Describes a PI server entry: an OSIDatabase with a default user, a connection type and two
 * integer timeouts. The constructor sets ConnectionType to "PI3", so a new PI, or one read by
 * XmlSerializer without that attribute, carries that value. Equals, GetHashCode and the copy
 * methods cover the four fields and pass the rest to OSIDatabase.
 */
using System;
using System.Xml.Serialization;
using System.Runtime.Serialization;
 
namespace OSIsoft.Context.Cog
{
    [DataContract]
    public class PI : OSIDatabase
    {
        #region XML Schema

        [XmlAttribute]
        [DataMember(EmitDefaultValue = false)]
        public string DefaultUser { get; set; }

        /// <summary>
        /// Zero is left out of the data contract as the default value, but with no Specified
        /// property XmlSerializer always writes it.
        /// </summary>
        [XmlAttribute]
        [DataMember(EmitDefaultValue = false)]
        public int ConnectionTimeout { get; set; }

        [XmlAttribute]
        [DataMember(EmitDefaultValue = false)]
        public string ConnectionType { get; set; }

        [XmlAttribute]
        [DataMember(EmitDefaultValue = false)]
        public int DataAccessTimeout { get; set; }
        #endregion
        
        #region Constructor

        public PI()
        {
            this.ConnectionType = "PI3";
        }
        #endregion
  
        #region Overloaded Operators

        public override bool Equals(object obj)
        {
            if (object.ReferenceEquals(obj, null))
                return false;
            PI val = obj as PI;
            if (val == null)
                return false;
            // All four PI fields must match before Node, Port and Id are checked in OSIDatabase.
            if (DefaultUser != val.DefaultUser || ConnectionTimeout != val.ConnectionTimeout || ConnectionType != val.ConnectionType || DataAccessTimeout != val.DataAccessTimeout)
                return false;
            return base.Equals(obj);
        }
        
        public static bool operator ==(PI pi1, PI pi2)
        {
            if ((pi1 as object) == null)
                return (pi2 as object) == null;
            else
                return pi1.Equals(pi2);
        }

        public static bool operator !=(PI pi1, PI pi2)
        {
            return !(pi1 == pi2);
        }

        public override int GetHashCode()
        {
            return HashCodeUtility.GetHashCodeOrZero(DefaultUser) ^
                   HashCodeUtility.GetHashCodeOrZero(ConnectionType) ^
                   HashCodeUtility.GetHashCodeOrZero(ConnectionTimeout) ^
                   HashCodeUtility.GetHashCodeOrZero(DataAccessTimeout) ^
                   base.GetHashCode();
        }
        #endregion

        #region Copy Methods
        
        public override Database Copy()
        {
            // Creating a PI first runs the constructor, and CopyTo then overwrites ConnectionType
            // with this object's value, even when that value is null.
            PI ret = new PI();
            this.CopyTo(ret);
            return ret;
        }


        public override void CopyTo(Database obj)
        {
            base.CopyTo(obj);
            // When the target is not a PI, only the OSIDatabase fields and Id are copied.
            PI piObj = obj as PI;
            if (piObj != null)
            {
                piObj.DefaultUser = this.DefaultUser;
                piObj.ConnectionTimeout = this.ConnectionTimeout;
                piObj.ConnectionType = this.ConnectionType;
                piObj.DataAccessTimeout = this.DataAccessTimeout;
            }
        }
        #endregion
    }
}
