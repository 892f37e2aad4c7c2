/*
 * Adds a server Node and Port to Database for the PI, AF and PIDataServices entries that derive
 * from it. Copy, CopyTo, Equals and GetHashCode each handle Node and Port and hand Id to Database.
 */
using System;
using System.Xml.Serialization;
using System.Runtime.Serialization;

namespace OSIsoft.Context.Cog
{
    [DataContract]
    public class OSIDatabase : Database
    {
        #region XML Schema

        [DataMember(EmitDefaultValue = false)]
        [XmlAttribute]
        public string Node { get; set; }

        /// <summary>
        /// A Port of 0 means unset: the data contract omits it as a default value, and
        /// PortSpecified, which XmlSerializer reads as the XxxSpecified flag, keeps it out of the
        /// XML.
        /// </summary>
        [XmlAttribute]
        [DataMember(EmitDefaultValue = false)]
        public int Port { get; set; }

        [XmlIgnore]
        public bool PortSpecified
        {
            get
            {
                return this.Port != 0;
            }
        }
        #endregion

        #region Copy Methods

        public override Database Copy()
        {
            OSIDatabase ret = new OSIDatabase();
            this.CopyTo(ret);
            return ret;
        }

        public override void CopyTo(Database obj)
        {
            base.CopyTo(obj);
            // Node and Port are set only when the target is an OSIDatabase; a plain Database
            // target gets just the Id from base.CopyTo.
            OSIDatabase osidatabase = obj as OSIDatabase;
            if (osidatabase != null)
            {
                osidatabase.Node = this.Node;
                osidatabase.Port = this.Port;
            }
        }
        #endregion

        #region Overloaded Operators
        
        public override bool Equals(object obj)
        {
            if (object.ReferenceEquals(obj, null))
                return false;
            OSIDatabase val = obj as OSIDatabase;
            if (val == null)
                return false;
            // The argument may be any OSIDatabase subtype; only Node, Port and then Id decide the
            // result here.
            if (Node != val.Node || Port != val.Port)
                return false;
            return base.Equals(obj);
        }
        
        public static bool operator ==(OSIDatabase database1, OSIDatabase database2)
        {
            if ((database1 as object) == null)
                return (database2 as object) == null;
            else
                return database1.Equals(database2);
        }
        
        public static bool operator !=(OSIDatabase database1, OSIDatabase database2)
        {
            return !(database1 == database2);
        }

        public override int GetHashCode()
        {
            return HashCodeUtility.GetHashCodeOrZero(Node) ^
                   HashCodeUtility.GetHashCodeOrZero(Port) ^
                   base.GetHashCode();
        }
        #endregion
    }
}
