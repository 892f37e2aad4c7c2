/*
 * Holds the parameters of an AF attribute reference: the Node, Db, DbRef and ElementPath strings.
 * Each is written as an XML attribute and as a data-contract member that is left out when null.
 * Equals compares the four strings by ordinal value and then defers to ContextBase.Equals. Copy
 * creates an AFAttributeParameter, and CopyTo calls the base copy before setting the four strings,
 * so the copy holds the same string values.
 */
using System;
using System.Xml.Serialization;
using System.Runtime.Serialization;

namespace OSIsoft.Context.Cog
{
    [DataContract]
    public class AFAttributeParameter : ContextBase
    {
        #region XML Schema

        [XmlAttribute]
        [DataMember(EmitDefaultValue = false)]
        public string Node { get; set; }

        [XmlAttribute]
        [DataMember(EmitDefaultValue = false)]
        public string Db { get; set; }

        [DataMember(EmitDefaultValue = false)]
        [XmlAttribute]
        public string DbRef { get; set; }

        [XmlAttribute]
        [DataMember(EmitDefaultValue = false)]
        public string ElementPath { get; set; }

        #endregion

        #region Overloaded Operators

        public override bool Equals(object obj)
        {
            if (object.ReferenceEquals(obj, null))
                return false;
            AFAttributeParameter val = obj as AFAttributeParameter;
            if (val == null)
                return false;
            // Any one differing string, including null against empty, makes the two unequal before
            // the base comparison runs.
            if (Node != val.Node || Db != val.Db || DbRef != val.DbRef || ElementPath != val.ElementPath)
                return false;
            return base.Equals(obj);
        }


        public static bool operator ==(AFAttributeParameter attributeParameter1, AFAttributeParameter attributeParameter2)
        {
            if ((attributeParameter1 as object) == null)
                return (attributeParameter2 as object) == null;
            else
                return attributeParameter1.Equals(attributeParameter2);
        }

        public static bool operator !=(AFAttributeParameter attributeParameter1, AFAttributeParameter attributeParameter2)
        {
            return !(attributeParameter1 == attributeParameter2);
        }

        public override int GetHashCode()
        {
            // XOR of the four field hashes with the base hash. Because XOR ignores order, swapping
            // the Db and DbRef values gives the same hash, which is allowed because Equals still
            // tells them apart.
            return HashCodeUtility.GetHashCodeOrZero(Node) ^
                   HashCodeUtility.GetHashCodeOrZero(Db) ^
                   HashCodeUtility.GetHashCodeOrZero(DbRef) ^
                   HashCodeUtility.GetHashCodeOrZero(ElementPath) ^
                   base.GetHashCode();
        }
        #endregion

        #region Copy Methods

        public override ContextBase Copy()
        {
            AFAttributeParameter ret = new AFAttributeParameter();
            this.CopyTo(ret);
            return ret;
        }


        public override void CopyTo(ContextBase obj)
        {
            base.CopyTo(obj);
            // A target of another ContextBase type gets only what base.CopyTo sets.
            AFAttributeParameter afattributeparameter = obj as AFAttributeParameter;
            if (afattributeparameter != null)
            {
                afattributeparameter.Node = this.Node;
                afattributeparameter.Db = this.Db;
                afattributeparameter.DbRef = this.DbRef;
                afattributeparameter.ElementPath = this.ElementPath;
            }
        }
        #endregion
    }
}
