namespace OSIsoft.PIDataServices.DataAccess
{
    using System;
    using System.Runtime.Serialization;

    /// <summary>
    /// A data view given with an AdHoc request: its name and the parameters it takes.
    /// </summary>
    [Serializable]
    [DataContract]
    public class DataView : IDeepCloneable
    {
        /// <summary>
        /// Name of the data view.
        /// </summary>
        [DataMember]
        public string Name = string.Empty;

        /// <summary>
        /// Parameters of the data view.
        /// </summary>
        [DataMember]
        public DataViewParameter[] Parameters;

        /// <summary>
        /// Creates a deep clone.
        /// </summary>
        public object DeepClone()
        {
            DataView newobj = new DataView { Name = this.Name };
            if (this.Parameters != null)
            {
                newobj.Parameters = Array.ConvertAll(this.Parameters, p => (DataViewParameter)p.DeepClone());
            }

            return newobj;
        }
    }
}
