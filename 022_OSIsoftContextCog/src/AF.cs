/*
 * Describes an AF database entry: an OSIDatabase that adds a Db attribute, written to XML as an
 * attribute. Copy builds a fresh AF, and CopyTo fills the inherited Id, Node and Port through the
 * base chain before setting Db. Equality and hashing extend the OSIDatabase checks with Db in the
 * same way.
 */
using System;
using System.Xml.Serialization;
 
namespace OSIsoft.Context.Cog
{
    public class AF : OSIDatabase
    {
        #region XML Schema

        [XmlAttribute]
        public string Db { get; set; }
        #endregion
        
        #region Copy Methods

        public override Database Copy()
        {
            AF ret = new AF();
            this.CopyTo(ret);
            return ret;
        }

        public override void CopyTo(Database obj)
        {
            base.CopyTo(obj);
            // When the target is only a Database or OSIDatabase, the base call has already copied
            // the shared fields and Db is dropped.
            AF afObj = obj as AF;
            if (afObj != null)
            {
                afObj.Db = this.Db;
            }
        }
        #endregion

        #region Overloaded Operators

        public override bool Equals(object obj)
        {
            if (object.ReferenceEquals(obj, null))
                return false;
            AF val = obj as AF;
            if (val == null)
                return false;
            // Db is checked here first; base.Equals then compares Node, Port and Id.
            if (Db != val.Db)
                return false;
            return base.Equals(obj);
        }
        
        public static bool operator ==(AF af1, AF af2)
        {
            if ((af1 as object) == null)
                return (af2 as object) == null;
            else
                return af1.Equals(af2);
        }
        
        public static bool operator !=(AF af1, AF af2)
        {
            return !(af1 == af2);
        }

        public override int GetHashCode()
        {
            return HashCodeUtility.GetHashCodeOrZero(Db) ^ base.GetHashCode();
        }
        #endregion
    }
}
