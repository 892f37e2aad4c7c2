using System.Collections.ObjectModel;
using System.Runtime.Serialization;
using System.Xml.Serialization;

namespace OSIsoft.Context.Cog
{
    /// <summary>
    /// session reference for COG data sources.
    /// </summary>
    [DataContract]
    public class Datasource : SymbolItem
    {
        private Collection<string> columnsCollection;

        #region Constructors
        /// <summary stype="ctor">
        /// Default constructor.
        /// </summary>
        public Datasource() { }

        /// <summary stype="kscommenttype">
        /// Constructor that initializes with a collection of columns.
        /// </summary>
        /// <param name="columns">The columns to initialize.</param>
        public Datasource(Collection<string> columns)
        {
            // The caller's collection is kept by reference, not copied, so later changes on either
            // side are shared.
            this.columnsCollection = columns;
        }
        #endregion

        #region Public member attributes
        /// <summary>
        /// Gets the columns associated with multi-column symbols.
        /// </summary>
        /// <value>The columns.</value>
        [DataMember()]
        [XmlArray("Columns")]
        [XmlArrayItem("Column")]
        public Collection<string> Columns
        {
            get
            {
                if (columnsCollection == null)
                {
                    columnsCollection = new Collection<string>();
                }
                return columnsCollection;
            }
        }

        /// <summary>
        /// Flag used for serialization.
        /// </summary>
        [XmlIgnore]
        public bool ColumnsSpecified { get { return Columns.Count > 0; } }

        #endregion

        #region Methods

        /// <summary stype="kscommenttype">
        /// Evaluate this equals another object.  This object may be equal (if all the members are the same).
        /// </summary>
        /// <param name="obj">The object to test for equality</param>
        /// <returns>True if the object is the same; otherwise false.</returns>
        public override bool Equals(object obj)
        {
            if (object.ReferenceEquals(obj, null))
            { return false; }

            Datasource ds = obj as Datasource;
            if (ds == null) { return false; }

            // Columns are always compared, in order, so this check is symmetric.
            if (ds.Columns != null)
            {
                if (this.Columns.Count != ds.Columns.Count)
                { return false; }

                for (int i = 0; i < this.Columns.Count; i++)
                {
                    if (this.Columns[i] != ds.Columns[i])
                    {
                        return false;
                    }
                }
            }
            // The base compares Ref; its "as SymbolItem" cast also accepts a Group, so the check
            // above is the only one that needs the type.
            return base.Equals(obj);
        }

        /// <summary>
        /// Check equality of two Datasource instances.
        /// </summary>
        /// <param name="ds1">Datasource1</param>
        /// <param name="ds2">Datasource2</param>
        /// <returns>True if the Datasource instances are identical; otherwise false.</returns>
        public static bool operator ==(Datasource ds1, Datasource ds2)
        {
            if (object.ReferenceEquals(ds1, null))
            {
                return object.ReferenceEquals(ds2, null);
            }
            return ds1.Equals(ds2);
        }

        /// <summary>
        /// Check inequality of two Datasource instances.
        /// </summary>
        /// <param name="ds1">Datasource1</param>
        /// <param name="ds2">Datasource2</param>
        /// <returns>True if the Datasource instances are different.</returns>
        public static bool operator !=(Datasource ds1, Datasource ds2)
        {
            return !(ds1 == ds2);
        }

        /// <summary stype="kscommenttype">
        /// Hash function.
        /// </summary>
        /// <returns>The hashcode uniquely identifying the object.</returns>
        public override int GetHashCode()
        {
            // Count is included so that duplicate column names do not cancel out under XOR.
            int hashCode = HashCodeUtility.GetHashCodeOrZero(Columns.Count);

            foreach (string dataSourceColumn in Columns)
            {
                // A null column name throws here.
                hashCode ^= dataSourceColumn.GetHashCode();
            }
            return hashCode ^ base.GetHashCode();
        }

        /// <summary stype="kscommenttype">
        /// Copies an existing datasource instance.
        /// </summary>
        /// <returns>A new copied Datasource.</returns>
        public override SymbolItem Copy()
        {
            Datasource ds = new Datasource();
            CopyTo(ds);
            return ds;
        }

        /// <summary stype="kscommenttype">
        /// Copies the this object to a new instance.
        /// </summary>
        /// <param name="obj">Object to copy this object to.</param>
        public override void CopyTo(SymbolItem obj)
        {
            // Ref is set first by the base; the columns are copied only for a Datasource target.
            base.CopyTo(obj);
            Datasource cds = obj as Datasource;
            if (cds != null)
            {
                // Columns are appended, so they are duplicated if the target already has some.
                foreach (string dataSourceColumn in Columns)
                {
                    cds.Columns.Add(dataSourceColumn);
                }
            }
        }
        #endregion
    }

}
