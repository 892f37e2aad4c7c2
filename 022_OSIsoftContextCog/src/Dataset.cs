using System.Collections.ObjectModel;
using System.Collections.Generic;
using System.Xml.Serialization;

namespace OSIsoft.Context.Cog
{
    ///<summary>
    ///It represents a combination of data streams that are grouped together for a given
    ///duration.
    ///</summary>
    public class Dataset : DataStream
    {
        #region Public member attributes

        /// <summary>
        /// Gets or sets the name of the dataset.
        /// </summary>
        /// <value>The name of the data set. The name must be predefined in the data store implementing IContextData.LoadDataset.
        /// </value>
        [XmlAttribute]
        public string Name { get; set; }

        /// <summary>
        /// Gets the column names, pass-through to IContextData. Columns.Collection.
        /// </summary>
        /// <value>
        /// The column names. The column number must equal the length of arrays in the values collections of the time series.
        /// </value>
        [XmlArray("Columns")]
        [XmlArrayItem("Column")]
        public Collection<string> Columns
        {
            get
            {
                return this.columnsCollection;
            }
        }

        /// <summary>
        /// Flag used for serialization. Returns true if columns collection was filled using XmlDocument parsing.
        /// </summary>
        [XmlIgnore]
        public bool ColumnsSpecified
        {
            get
            {
                // XmlSerializer reads a "<Member>Specified" property to decide whether to write
                // the element, so an empty Columns list leaves no empty <Columns/> in the XML.
                return (this.columnsCollection != null && this.columnsCollection.Count > 0);
            }
        }
        /// <summary>
        /// The field is readonly and set in the constructor, so Columns is never null and
        /// XmlSerializer fills the existing list instead of replacing it.
        /// </summary>
        private readonly Collection<string> columnsCollection;
        #endregion

        #region public methods

        /// <summary>
        /// Initializes a new instance of the <see cref="Dataset"/> class.
        /// </summary>
        public Dataset()
        {
            // This has to run before deserialization adds items, because Columns has no setter.
            this.columnsCollection = new Collection<string>();
        }

        /// <summary>
        /// Evaluate the object's equality to another. This is based on base.Equals(obj) and checks
        /// that they share a common type, Name, Columns.
        /// </summary>
        /// <param name="obj">The System.Object to compare with.</param>
        /// <returns>true if the objects are identical; otherwise false.</returns>
        public override bool Equals(object obj)
        {
            if (object.ReferenceEquals(obj, null))
            { return false; }

            Dataset item = obj as Dataset;
            // Name is checked first as the cheap test; null names on both sides count as equal.
            if (item == null || this.Name != item.Name) { return false; }

            //Compare each element in the column
            if ((this.Columns == null && item.Columns != null) ||
                (this.Columns != null && item.Columns == null))
            { return false; } // one is null and the other is not
            else if (item.Columns != null && this.Columns != null)
            {
                // Column order matters: ["A","B"] does not equal ["B","A"].
                if (this.Columns.Count != item.Columns.Count)
                { return false; } // different number of columns
                else
                {
                    for (int i = 0; i < this.Columns.Count; i++)
                    {
                        if (this.Columns[i] != item.Columns[i])
                        {
                            return false;
                        }
                    }
                }
            }
            // Integrated further comparison for base class
            return base.Equals(obj);
        }

        /// <summary>
        /// Checks equality of two datasets. Identical to the Equals method. Overloaded ==.
        /// </summary>
        /// <param name="ds1">The dataset on the left.</param>
        /// <param name="ds2">The dataset on the right.</param>
        /// <returns>True if the datasets are identical.</returns>
        public static bool operator ==(Dataset ds1, Dataset ds2)
        {
            if (object.ReferenceEquals(ds1, null))
            {
                return object.ReferenceEquals(ds2, null);
            }
            return ds1.Equals(ds2);
        }

        /// <summary>
        /// Checks inequality of two datasets. Overloaded !=.
        /// </summary>
        /// <param name="ds1">The first dataset to compare.</param>
        /// <param name="ds2">The second dataset to compare.</param>
        /// <returns>True if the datasets are different.</returns>
        public static bool operator !=(Dataset ds1, Dataset ds2)
        {
            return !(ds1 == ds2);
        }

        /// <summary>
        /// Hash function.
        /// </summary>
        /// <returns>An int value that identifies the object.</returns>
        public override int GetHashCode()
        {
            // The count is mixed in because XOR of equal strings cancels out; ["A","A"] alone
            // would hash like an empty list.
            int ret = HashCodeUtility.GetHashCodeOrZero(this.Name) ^
                HashCodeUtility.GetHashCodeOrZero(this.Columns.Count);

            foreach (string c in this.Columns)
            {
                // A null column name throws here, even though Equals accepts null entries.
                ret ^= c.GetHashCode();
            }

            // The base hash is folded in last, matching Equals, which also defers to the base
            // comparison.
            return ret ^ base.GetHashCode();
        }

        /// <summary>
        /// Copies attributes that are consistent between time-based values and event-based values.
        /// </summary>
        /// <returns>New Dataset copied from current dataset.</returns>
        public override DataStream Copy()
        {
            Dataset ds = new Dataset();
            CopyTo(ds);
            return ds;
        }

        /// <summary>
        /// Copies the current object to the given Datset object.
        /// </summary>
        /// <param name="obj">Object to copy to.</param>
        public override void CopyTo(DataStream obj)
        {
            base.CopyTo(obj);
            Dataset dataset = obj as Dataset;
            if (dataset != null)
            {
                dataset.Name = this.Name;
                // Columns are appended, not replaced; a target that already has columns keeps
                // them, so Copy always starts from a new Dataset.
                foreach (string s in this.Columns)
                {
                    dataset.Columns.Add(s);
                }
            }
        }

        #endregion
    }
}
