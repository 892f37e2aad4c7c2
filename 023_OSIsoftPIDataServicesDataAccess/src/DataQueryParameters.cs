namespace OSIsoft.PIDataServices.DataAccess
{
    using System;
    using System.Collections.Generic;
    using System.Runtime.Serialization;

    /// <summary>
    /// The named values a query hands to its data view, such as
    /// <see cref="DataQuery.DataStreamNameParameter"/>.
    /// </summary>
    [Serializable]
    public class DataQueryParameters : List<DataQueryParameter>, IDeepCloneable
    {
        /// <summary>
        /// The parameters by name, without regard to case; a later parameter of the same name wins.
        /// </summary>
        public IDictionary<string, string> GetParametersAsDictionary()
        {
            var parameters = new Dictionary<string, string>(StringComparer.OrdinalIgnoreCase);
            foreach (DataQueryParameter parameter in this)
            {
                parameters[parameter.Name] = parameter.Value;
            }

            return parameters;
        }

        /// <summary>
        /// Creates a deep clone.
        /// </summary>
        public object DeepClone()
        {
            var newobj = new DataQueryParameters();
            foreach (DataQueryParameter parameter in this)
            {
                newobj.Add(new DataQueryParameter { Name = parameter.Name, Value = parameter.Value });
            }

            return newobj;
        }
    }

    /// <summary>
    /// One named query parameter.
    /// </summary>
    [Serializable]
    [DataContract]
    public class DataQueryParameter
    {
        [DataMember]
        public string Name = string.Empty;

        [DataMember]
        public string Value = string.Empty;

        /// <summary>
        /// Names compare without regard to case, values exactly.
        /// </summary>
        public override bool Equals(object obj)
        {
            DataQueryParameter other = obj as DataQueryParameter;
            return other != null
                && StringComparer.OrdinalIgnoreCase.Equals(this.Name, other.Name)
                && StringComparer.Ordinal.Equals(this.Value, other.Value);
        }

        public override int GetHashCode()
        {
            return (this.Name == null ? 0 : StringComparer.OrdinalIgnoreCase.GetHashCode(this.Name))
                ^ (this.Value == null ? 0 : StringComparer.Ordinal.GetHashCode(this.Value));
        }
    }
}
