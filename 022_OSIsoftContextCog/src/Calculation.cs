/*
 * Models a calculation data stream whose source is exactly one of a statement string, a Tag or an
 * AFAttribute. It also holds interval, sync time, conversion factor, cache interval, a stepped
 * flag and an ordered list of output columns. The three source setters clear each other, so
 * assigning one replaces whichever was set before. Equals and GetHashCode cover every field and
 * the columns in order, then defer to DataStream. Copy builds a new Calculation, and CopyTo moves
 * the scalar fields, appends the columns and reassigns the single source.
 */
using System;
using System.Xml.Serialization;
using System.Collections.ObjectModel;
using System.Runtime.Serialization;

namespace OSIsoft.Context.Cog
{
    [DataContract]
    public class Calculation : DataStream
    {
        #region XML Schema

        /// <summary>
        /// Backing fields for the three mutually exclusive sources; only the property setters write
        /// them, and each setter nulls the other two.
        /// </summary>
        private Tag _tag;
        private string _statement;
        private AFAttribute _afAttribute;
        /// <summary>
        /// Created on first read of Columns, so that getter never returns null.
        /// </summary>
        private Collection<string> columnsCollection;

        [XmlAttribute]
        [DataMember(EmitDefaultValue=false)]
        public string Id { get; set; }

        [XmlAttribute]
        [DataMember(EmitDefaultValue=false)]
        public string CalcInterval { get; set; }

        [XmlAttribute]
        [DataMember(EmitDefaultValue = false)]
        public CalculationIntervalType IntervalType { get; set; }
        
        [XmlAttribute]
        [DataMember(EmitDefaultValue = false)]
        public string SyncTime { get; set; }

        [XmlAttribute]
        [DataMember(EmitDefaultValue = false)]
        public string ConversionFactor { get; set; }

        [DataMember(EmitDefaultValue = false)]
        [XmlAttribute]
        public string CacheInterval { get; set; }

        [DataMember(EmitDefaultValue = false)]
        [XmlAttribute]
        public bool Stepped { get; set; }
        
        /// <summary>
        /// Assigning a value different from the current one drops any Tag and AFAttribute, while
        /// assigning the same string changes nothing. For example, with a Tag set, assigning
        /// Statement = "x" leaves Tag and AFAttribute null.
        /// </summary>
        [DataMember(EmitDefaultValue = false)]
        public string Statement
        {
            get
            {
                return _statement;
            }
            set
            {
                if (_statement != value)
                {
                    _tag = null;
                    _afAttribute = null;
                    _statement = value;
                }
            }
        }

        /// <summary>
        /// The setter compares with Tag's overloaded !=, so a different Tag object with the same
        /// Name counts as unchanged: it is not stored, and the other sources are left as they are.
        /// </summary>
        [DataMember(EmitDefaultValue = false)]
        public Tag Tag
        {
            get
            {
                return _tag;
            }
            set
            {
                if (_tag != value)
                {
                    _statement = null;
                    _afAttribute = null;
                    _tag = value;
                }
            }
        }

        [DataMember(EmitDefaultValue = false)]
        public AFAttribute AFAttribute
        {
            get
            {
                return _afAttribute;
            }
            set
            {
                if (_afAttribute != value)
                {
                    _statement = null;
                    _tag = null;
                    _afAttribute = value;
                }
            }
        }

        [DataMember(EmitDefaultValue = false)]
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

        /// <summary>
        /// XmlSerializer reads this XxxSpecified property to decide whether to write Columns, so an
        /// empty list is left out of the XML. Reading it creates the collection if needed.
        /// </summary>
        [XmlIgnore]
        public bool ColumnsSpecified
        {
            get
            {
                return this.Columns.Count > 0;
            }
        }
        #endregion
        
        #region Constructor

        /// <summary>
        /// XmlSerializer runs this constructor, so attributes absent from the XML keep these
        /// defaults: Stepped true, a Moving interval and SyncTime 00:00:00.
        /// </summary>
        public Calculation()
        {
            this.Stepped = true;
            this.IntervalType = CalculationIntervalType.Moving;
            this.SyncTime = "00:00:00";
        }
        #endregion

        #region Overloaded Operator

        public override bool Equals(object obj)
        {
            if (object.ReferenceEquals(obj, null))
                return false;
            Calculation val = obj as Calculation;
            if (val == null)
                return false;
            // localizing a lot of value accesses
            System.Collections.ObjectModel.Collection<string> Columns = this.Columns;
            System.Collections.ObjectModel.Collection<string> Columns2 = val.Columns;
            if ((Columns == null && Columns2 != null) || (Columns != null && Columns2 == null))
                return false;
            if (Columns2 != null && Columns != null)
            {
                // Columns are matched by position with string equality, so the same names in
                // another order make the calculations unequal.
                if (Columns.Count != Columns2.Count)
                    return false;

                for (int i = 0; i < Columns.Count; i++)
                {
                    if (!(Columns[i] == Columns2[i]))
                        return false;
                }
            }
            // Tag is compared by Name through its overloaded operator; base.Equals then only
            // checks that obj is a DataStream.
            if (Id != val.Id || CalcInterval != val.CalcInterval || IntervalType != val.IntervalType  ||
                SyncTime != val.SyncTime || ConversionFactor != val.ConversionFactor || CacheInterval != val.CacheInterval ||
                Stepped != val.Stepped ||
                Statement != val.Statement || Tag != val.Tag || this.AFAttribute != val.AFAttribute)
                return false;
            return base.Equals(obj);
        }

        public static bool operator ==(Calculation calc1, Calculation calc2)
        {
            if ((calc1 as object) == null)
                return (calc2 as object) == null;
            else
                return calc1.Equals(calc2);
        }

        public static bool operator !=(Calculation calc1, Calculation calc2)
        {
            return !(calc1 == calc2);
        }
        
        public override int GetHashCode()
        {
            // Every field that Equals reads is folded in with XOR, plus the column count and each
            // column's hash. A null entry in Columns makes column.GetHashCode throw
            // NullReferenceException.
            int hash = HashCodeUtility.GetHashCodeOrZero(Id) ^ HashCodeUtility.GetHashCodeOrZero(CalcInterval) ^
                       HashCodeUtility.GetHashCodeOrZero(SyncTime) ^
                       HashCodeUtility.GetHashCodeOrZero(Statement) ^ HashCodeUtility.GetHashCodeOrZero(IntervalType) ^
                       HashCodeUtility.GetHashCodeOrZero(ConversionFactor) ^ HashCodeUtility.GetHashCodeOrZero(CacheInterval) ^
                       HashCodeUtility.GetHashCodeOrZero(Stepped) ^
                       HashCodeUtility.GetHashCodeOrZero(Tag) ^ HashCodeUtility.GetHashCodeOrZero(this.AFAttribute) ^ HashCodeUtility.GetHashCodeOrZero(this.Columns.Count);
            foreach (string column in Columns)
                hash ^= column.GetHashCode();
            return hash ^ base.GetHashCode() ;
        }
        #endregion

        public override DataStream Copy()
        {
            Calculation ret = new Calculation();
            this.CopyTo(ret);
            return ret;
        }

        /// <summary>
        /// Duplicates this Calculation onto the given Calculation object.
        /// </summary>
        public override void CopyTo(DataStream obj)
        {
            base.CopyTo(obj);
            Calculation c = obj as Calculation;
            if (c != null)
            {
                c.Id = this.Id;
                c.CalcInterval = this.CalcInterval;
                c.IntervalType = this.IntervalType;
                c.SyncTime = this.SyncTime;
                c.ConversionFactor = this.ConversionFactor;
                c.CacheInterval = this.CacheInterval;
                c.Stepped = this.Stepped;
                // Columns are appended, so a target that already has columns keeps them ahead of
                // the copied ones; Copy passes an empty new Calculation.
                foreach( string column in Columns )
                {
                    c.Columns.Add(column);
                }
                // The setters leave at most one of the three sources non-null, so at most one
                // branch below runs. The Tag and AFAttribute objects are assigned, not copied, so
                // the source and the copy share them.
                if (this.AFAttribute != null)
                {
                    c.AFAttribute = this.AFAttribute;
                }
                if (this.Tag != null)
                {
                    c.Tag = this.Tag as Tag;
                }
                if (this.Statement != null)
                {
                    c.Statement = this.Statement;
                }
            }
        }
    }
}
