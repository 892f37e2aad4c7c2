namespace OSIsoft.PIDataServices.DataAccess
{
#if POCKETPCS
    using PIDataServices.DataAccess.MobileAdapters;
#else
    using System.Runtime.Serialization;
#endif

    using System;

    /// <summary>   Class that describs a subquery.</summary>
    [Serializable]
    [DataContract]
    public class SubQuery : IDeepCloneable
    {
        /// <summary>   The query.</summary>
        [DataMember]
        public DataQuery Query;

        /// <summary>   Name of the value column.</summary>
        [DataMember]
        public string ValueColumnName;

        /// <summary>   Creates a deep clone.</summary>
        ///
        /// <returns>   new instance of this object.</returns>
        public object DeepClone()
        {
            SubQuery newobj = new SubQuery();
            newobj.ValueColumnName = this.ValueColumnName;
            if (this.Query != null)
                newobj.Query = (DataQuery)this.Query.DeepClone();
            return newobj;
        }
    }
}
