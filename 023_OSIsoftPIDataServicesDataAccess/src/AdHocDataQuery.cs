namespace OSIsoft.PIDataServices.DataAccess
{
    using System;
    using System.Runtime.Serialization;
#if POCKETPCS
    using PIDataServices.DataAccess.MobileAdapters;
#endif
    using System.Xml.Serialization;

    /// <summary>
    /// Specifies an AdHoc Request to a Data Source. The results of an AdHoc Request
    /// are in a neutral format and not part of the core namespace.
    /// </summary>
    [DataContract, Serializable]
    public class AdHocDataQuery : DataQuery
    {
        /// <summary>
        /// Optional specification for file-based or format-specific Data.
        /// </summary>
        [DataMember]
        public DataSource Source;

        /// <summary>
        /// Optional specification for format of output results.
        /// </summary>
        [DataMember]
        public DataView View;

        /// <summary>
        /// Create a new AdHoc Request.
        /// </summary>
        public AdHocDataQuery()
        {
        }

        /// <summary>
        /// Creates a deep clone.
        /// </summary>
        /// <returns>new instance of this object.</returns>
        public override object DeepClone()
        {
            AdHocDataQuery newobj = new AdHocDataQuery();
            CopyTo(newobj);
            return newobj;
        }

        /// <summary>
        /// Copies to.
        /// </summary>
        /// <param name="query">The query.</param>
        protected override void CopyTo(DataQuery query)
        {
            base.CopyTo(query);
            AdHocDataQuery newobj = (AdHocDataQuery)query;
            if (this.Source != null)
            {
                newobj.Source = (DataSource)this.Source.DeepClone();
            }

            if (View != null)
            {
                newobj.View = (DataView)this.View.DeepClone();
            }
        }
    }
}
