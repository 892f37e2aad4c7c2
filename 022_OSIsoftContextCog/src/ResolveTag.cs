/*
 * Represents a stream that refers to a tag by TagRef together with an ordered list of column
 * names. Columns is created on first use. Equals, GetHashCode and the copy methods cover TagRef
 * and every column, with DataStream supplying the type check.
 */
using System;
using System.Xml.Serialization;
using System.Collections.ObjectModel;

namespace OSIsoft.Context.Cog
{
    public class ResolveTag : DataStream
    {
        #region XML Schema

        private Collection<string> columnsCollection;

        [XmlAttribute]
        public string TagRef { get; set; }

        [XmlArray("Columns")]
        [XmlArrayItem("Column")]
        public Collection<string> Columns 
        {
            get
            {
                if (Object.ReferenceEquals(this.columnsCollection, null))
                    this.columnsCollection = new Collection<string>();
                return this.columnsCollection;
            }
        }
        #endregion

        #region Constructor

        /// <summary>
        /// Reading Columns here creates the empty collection, so a new object starts with a
        /// non-null, empty list.
        /// </summary>
        public ResolveTag()
		{
            Columns.Clear();
        }
        #endregion

        #region Overloaded Operators

        public override bool Equals(object obj)
        {
            if (object.ReferenceEquals(obj, null))
                return false;
            ResolveTag val = obj as ResolveTag;
            if (val == null)
                return false;
            // Equal counts are required first, so the loop below can index both lists at the same
            // position; columns in another order compare unequal.
            if (Columns.Count != val.Columns.Count)
                return false;
            if (val.Columns != null && val.Columns.Count > 0)
            {
                for (int i = 0; i < Columns.Count; i++)
                {
                    if (!(Columns[i] == val.Columns[i]))
                        return false;
                }
            }
            if (TagRef != val.TagRef)
                return false;
            return base.Equals(obj);
        }

        public static bool operator ==(ResolveTag resolveTag1, ResolveTag resolveTag2)
        {
            if ((resolveTag1 as object) == null)
                return (resolveTag2 as object) == null;
            else
                return resolveTag1.Equals(resolveTag2);
        }

        public static bool operator !=(ResolveTag resolveTag1, ResolveTag resolveTag2)
        {
            return !(resolveTag1 == resolveTag2);
        }
 
        public override int GetHashCode()
        {
            // The column count and each column's hash are XORed with TagRef's hash. A column name
            // that appears twice cancels out of the XOR, although Equals still counts both
            // entries.
            int hash = HashCodeUtility.GetHashCodeOrZero(TagRef) ^ HashCodeUtility.GetHashCodeOrZero(Columns.Count);
            foreach (string column in Columns)
                hash ^= column.GetHashCode();
            return hash ^ base.GetHashCode();
        }
        #endregion

        #region Copy Methods

        public override DataStream Copy()
        {
            ResolveTag ret = new ResolveTag();
            this.CopyTo(ret);
            return ret;
        }

        public override void CopyTo(DataStream obj)
        {
            base.CopyTo(obj);
            ResolveTag resTag = obj as ResolveTag;
            if (resTag != null)
            {
                resTag.TagRef = this.TagRef;
                // Columns are appended, so a target with existing columns keeps them first; Copy
                // always passes a fresh, empty ResolveTag.
                foreach (string column in Columns)
                {
                    resTag.Columns.Add(column);
                }
            }
        }
        #endregion
    }
}
