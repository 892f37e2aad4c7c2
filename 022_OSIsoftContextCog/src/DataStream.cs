/*
 * Abstract root of the stream types held by a DatasourceItem. Its Equals only checks that the
 * argument is a non-null DataStream, and its hash is 0, so each subclass compares its own fields
 * and then calls base.Equals. Copy is left to each subclass, and CopyTo is the empty end of their
 * base-call chain.
 */
using System;
using System.Xml.Serialization;
using System.Runtime.Serialization;

namespace OSIsoft.Context.Cog
{
    [DataContract]
    public abstract class DataStream
    {
        #region Copy Methods

        public abstract DataStream Copy();

        public virtual void CopyTo(DataStream obj)
        {
        }
        #endregion
        #region Overloaded Operators

        public override bool Equals(object obj)
        {
            if (object.ReferenceEquals(obj, null))
                return false;

            if (!(obj is DataStream))
                return false;

            return true;
        }

        public static bool operator ==(DataStream datastream1, DataStream datastream2)
        {
            if ((datastream1 as object) == null)
                return (datastream2 as object) == null;
            else
                return datastream1.Equals(datastream2);
        }

        public static bool operator !=(DataStream datastream1, DataStream datastream2)
        {
            return !(datastream1 == datastream2);
        }
        
        public override int GetHashCode()
        {
            return 0;
        }
        #endregion
    }
}
