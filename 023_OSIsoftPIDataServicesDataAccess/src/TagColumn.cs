namespace OSIsoft.PIDataServices.DataAccess
{
    using System;
    using System.Runtime.Serialization;

    /// <summary>
    /// A result column whose values are tag names, so that the data of those tags can be shown
    /// for each row.
    /// </summary>
    [Serializable]
    [DataContract]
    public class TagColumn
    {
        /// <summary>
        /// Name of the column holding the tag names.
        /// </summary>
        [DataMember]
        public string ColumnName = string.Empty;

        /// <summary>
        /// Column names compare without regard to case.
        /// </summary>
        public override bool Equals(object obj)
        {
            TagColumn other = obj as TagColumn;
            return other != null && StringComparer.OrdinalIgnoreCase.Equals(this.ColumnName, other.ColumnName);
        }

        public override int GetHashCode()
        {
            return this.ColumnName == null ? 0 : StringComparer.OrdinalIgnoreCase.GetHashCode(this.ColumnName);
        }
    }
}
