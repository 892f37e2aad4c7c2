/*
 * Marks a PI Data Services entry; it adds no fields to OSIDatabase, so copying, equality and
 * hashing are all those of OSIDatabase and Database.
 */
using System;
using System.Xml.Serialization;

namespace OSIsoft.Context.Cog
{
    public class PIDataServices : OSIDatabase
    {
        #region Copy Methods

        public override Database Copy()
        {
            // The new object starts empty, and CopyTo fills in Id, Node and Port through the base
            // chain.
            PIDataServices ret = new PIDataServices();
            this.CopyTo(ret);
            return ret;
        }


        public override void CopyTo(Database obj)
        {
            base.CopyTo(obj);
        }
        #endregion

        #region Overloaded Operators

        public override bool Equals(object obj)
        {
            if (object.ReferenceEquals(obj, null))
                return false;
            // OSIDatabase.Equals only needs an OSIDatabase, so another subtype with the same Node,
            // Port and Id also compares equal here.
            return base.Equals(obj);
        }
        
        public static bool operator ==(PIDataServices dataService1, PIDataServices dataService2)
        {
            if ((dataService1 as object) == null )
                return (dataService2 as object) == null ;
            else
                return dataService1.Equals(dataService2);
        }

        public static bool operator !=(PIDataServices dataService1, PIDataServices dataService2)
        {
            return !(dataService1 == dataService2);
        }
 
        public override int GetHashCode()
        {
            return base.GetHashCode();
        }
        #endregion
    }
}
