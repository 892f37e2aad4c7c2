namespace OSIsoft.PIDataServices.DataAccess
{
    using System;
#if POCKETPCS
    using PIDataServices.DataAccess.MobileAdapters;
#endif
    using System.Runtime.Serialization;
    using System.Xml.Serialization;

    /// <summary>   Class that describes a query that requests data from multiple <see cref="DataSource">Data
    ///             Sources</see>. This query object associates a <see cref="DataQuery" /> with a
    ///             named result value to allow application logic to perform calculations on the
    ///             results. </summary>
    [Serializable]
    [DataContract]
    public class AggregatedQuery : DataQuery
    {
        /// <summary>   The sub queries.</summary>
        [DataMember]
        public SubQuery[] subQueries;

        /// <summary>   Creates a deep clone.</summary>
        ///
        /// <returns>   new instance of this object.</returns>
        public override object DeepClone()
        {
            AggregatedQuery newobj = new AggregatedQuery();
            CopyTo(newobj);

            if (this.subQueries != null)
            {
                newobj.subQueries = new SubQuery[this.subQueries.Length];
                for (int i = 0; i < this.subQueries.Length; i++)
                {
                    newobj.subQueries[i] = (SubQuery)this.subQueries[i].DeepClone();
                }
            }

            return newobj;
        }
    }
#pragma warning restore 1591
}
