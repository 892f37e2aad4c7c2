namespace OSIsoft.PIDataServices.DataAccess
{
    using System;
    using System.Runtime.Serialization;

    /// <summary>
    /// Names the data source an AdHoc request is sent to.
    /// </summary>
    [Serializable]
    [DataContract]
    public class DataSource : IDeepCloneable
    {
        /// <summary>
        /// Name of the data source.
        /// </summary>
        [DataMember]
        public string Name = string.Empty;

        /// <summary>
        /// Kind of data source.
        /// </summary>
        [DataMember]
        public DataSourceCategory Category;

        /// <summary>
        /// Creates a deep clone.
        /// </summary>
        public object DeepClone()
        {
            return new DataSource { Name = this.Name, Category = this.Category };
        }
    }
}
