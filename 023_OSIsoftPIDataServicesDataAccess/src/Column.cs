namespace OSIsoft.PIDataServices.DataAccess
{
    using System;
    using System.Collections.Generic;
    using System.Diagnostics;
    using System.Diagnostics.CodeAnalysis;
    using System.Runtime.Serialization;
    using System.Xml.Serialization;

    /// <summary>   Details about a Column.</summary>
    [DebuggerDisplay("Name = {" + nameof(Name) + "}, " +
        nameof(ColumnType) + " = {" + nameof(ColumnType) + "}, " +
        nameof(PropertyColumn) + " = {" + nameof(PropertyColumn) + "}, " +
        nameof(Category) + " = {" + nameof(Category) + "}")]
    [Serializable]
    [DataContract]
    public class Column : IComparable<Column>
    {
        /// <summary>   Creates a new empty Column object.</summary>
        public Column()
        {
        }

        /// <summary>   Create a new <see cref="Column" /> and copies all the details from the
        ///             source.</summary>
        ///
        /// <exception cref="ArgumentNullException">    Thrown if a null argument is passed as an
        ///                                             input to this method.</exception>
        ///
        /// <param name="source">   A reference to a <see cref="Column" />
        ///                         that is the source of this copy..</param>
        [SuppressMessage("Microsoft.CodeQuality",
                         "CA1062:Validate arguments of public methods",
                         MessageId = "source",
                         Justification = "Validated explicitlly and body is different for null argument.")]
        public Column(Column source)
        {
            // A null source throws ArgumentNullException before any field is read.
            if (source == null)
            {
                throw new ArgumentNullException("source");
            }

            this.Name = source.Name;
            this.Description = source.Description;
            this.ColumnType = source.ColumnType;
            this.OriginalType = source.OriginalType;
            this.PropertyColumn = source.PropertyColumn;
            // Category, Limits, Scale and EngineeringUnits all live in ValueFlags, so copying
            // ValueFlags carries all of them over.
            this.ValueFlags = source.ValueFlags;
            // The States array is shared with the source, not copied. Changing an element through
            // either column changes both.
            this.States = source.States;
        }

        /// <summary>   Creates a new Column object for a value column.</summary>
        ///
        /// <param name="name">         Name of the column.</param>
        /// <param name="dataType">     Type of the data.</param>
        /// <param name="propertyId">   Identifier for the property.</param>
        ///
        /// <returns>   new value column.</returns>
        public static Column CreateValueColumn(string name, DataType dataType, int propertyId)
        {
            // Scale and Category are stored as bits of ValueFlags rather than as separate fields.
            return new Column()
            {
                Name = name,
                PropertyColumn = propertyId,
                ColumnType = dataType,
                Scale = dataType.Scalable(),
                Category = ColumnCategory.Value
            };
        }

        /// <summary>   Gets the name of the column.</summary>
        ///
        /// <value> The name.</value>
        [DataMember]
        public string Name { get; set; }

        /// <summary>   Provides additional information about the column.</summary>
        ///
        /// <value> The description.</value>
        [DataMember]
        public string Description { get; set; }

        /// <summary>   Gets the type of the values for this column.</summary>
        ///
        /// <value> Type of the column.</value>
        [DataMember]
        public DataType ColumnType { get; set; }

        /// <summary>   The original type in a non-normalized form.</summary>
        ///
        /// <value> The type of the original.</value>
        [DataMember]
        public string OriginalType { get; set; }

        /// <summary>   Gets a Property Column offset which represents a time series index number
        ///             related to the Data Source Model. Usually set to indicate column offset
        ///             used to source attached annotations.</summary>
        ///
        /// <value> The property column.</value>
        [DataMember]
        public int PropertyColumn { get; set; }

        /// <summary>   Gets the value flags.</summary>
        ///
        /// <value> The value flags.</value>
        [DataMember]
        public ColumnValueFlags ValueFlags { get; set; }

        #region explicit states

        /// <summary>   List of states a for boolean, digital or other type that has
        ///             discrete states.</summary>
        ///
        /// <value> The states.</value>
        [DataMember]
        public State[] States { get; set; }

        #endregion

        #region conversions to ValueFlags

        /// <summary>   Gets or sets the category of the output value.</summary>
        ///
        /// <value> The category.</value>
        [XmlIgnore]
        public ColumnCategory Category
        {
            get
            {
                // Only the bits under the Category mask are returned, and the other flags are
                // ignored.
                return (ColumnCategory)(this.ValueFlags & ColumnValueFlags.CategoryMask);
            }

            set
            {
                // Only the Category bits are cleared before the new value is OR-ed in, so the
                // Limits, Scalable and NoUnits bits survive. A value with bits outside the mask
                // would set those other flags too.
                this.ValueFlags = (this.ValueFlags & ~ColumnValueFlags.CategoryMask)
                                    | (ColumnValueFlags)value;
            }
        }

        /// <summary>   Gets or sets the limit condition for values represented in this column.</summary>
        ///
        /// <value> The limits.</value>
        [XmlIgnore]
        public ColumnLimits Limits
        {
            get
            {
                // Only the bits under the Limit mask are returned.
                return (ColumnLimits)(this.ValueFlags & ColumnValueFlags.LimitsMask);
            }

            set
            {
                // Only the Limit bits are cleared first, so the other flags survive. Bits of the
                // value outside that mask would set other flags.
                this.ValueFlags = (this.ValueFlags & ~ColumnValueFlags.LimitsMask)
                                    | (ColumnValueFlags)value;
            }
        }

        /// <summary>   Gets or sets a value indicating whether the values of this column can be
        ///             scaled.</summary>
        ///
        /// <value> true if this object can be scaled, false if not.</value>
        [XmlIgnore]
        public bool Scale
        {
            get
            {
                return ((this.ValueFlags & ColumnValueFlags.Scalable) == ColumnValueFlags.Scalable);
            }

            set
            {
                if (value)
                {
                    this.ValueFlags |= ColumnValueFlags.Scalable;
                }
                else
                {
                    this.ValueFlags &= ~ColumnValueFlags.Scalable;
                }
            }
        }

        /// <summary>   Gets a value indicating whether engineering units are defined.</summary>
        ///
        /// <value> true if engineering units, false if not.</value>
        [XmlIgnore]
        public bool EngineeringUnits
        {
            get
            {
                // Units are stored inverted as the NoUnits flag, so a column with all flags zero
                // reports units as defined.
                return ((this.ValueFlags & ColumnValueFlags.NoUnits) == 0);
            }

            set
            {
                if (value)
                {
                    this.ValueFlags &= ~ColumnValueFlags.NoUnits;
                }
                else
                {
                    this.ValueFlags |= ColumnValueFlags.NoUnits;
                }
            }
        }
        #endregion

        /// <summary>   Returns a <see cref="System.String"/> that represents this instance.</summary>
        ///
        /// <returns>   An empty string.</returns>
        public override string ToString()
        {
            // An empty string is returned; the DebuggerDisplay attribute supplies the debugger
            // view.
            return string.Empty;
        }

        /// <summary>   Compares to.</summary>
        ///
        /// <param name="other">    The other.</param>
        ///
        /// <returns>   An int.</returns>
        public int CompareTo(Column other)
        {
            if (ReferenceEquals(other, null))
            {
                // Any column sorts before null, so nulls come last.
                return -1;
            }

            int result;

            // Fields are compared in a fixed order: ValueFlags, Name, Description, ColumnType,
            // OriginalType, PropertyColumn, then States. Only the sign of the result matters,
            // since the magnitude is a raw difference.
            result = ((int)ValueFlags) - ((int)other.ValueFlags);
            if (result != 0)
            {
                return result;
            }

            // Name ignores case, so "Flow" and "FLOW" tie here. Description and OriginalType are
            // case-sensitive.
            result = StringComparer.OrdinalIgnoreCase.Compare(this.Name, other.Name);
            if (result != 0)
            {
                return result;
            }

            result = StringComparer.Ordinal.Compare(this.Description, other.Description);
            if (result != 0)
            {
                return result;
            }

            result = ((int)this.ColumnType) - ((int)other.ColumnType);
            if (result != 0)
            {
                return result;
            }

            result = StringComparer.Ordinal.Compare(OriginalType, other.OriginalType);
            if (result != 0)
            {
                return result;
            }

            result = this.PropertyColumn - other.PropertyColumn;
            if (result != 0)
            {
                return result;
            }

            // A column without States sorts after one with States, and two without States are
            // equal at this point.
            if (this.States == null && other.States == null)
            {
                return 0;
            }
            else if (this.States == null)
            {
                return 1;
            }
            else if (other.States == null)
            {
                return -1;
            }

            // Shorter arrays sort first. Equal lengths are compared pairwise in order, name before
            // value, so the same states in another order are unequal.
            result = this.States.Length - other.States.Length;
            if (result != 0)
            {
                return result;
            }

            for (int i = 0; i < this.States.Length; i++)
            {
                result = StringComparer.Ordinal.Compare(this.States[i].Name, other.States[i].Name);
                if (result != 0)
                {
                    return result;
                }

                result = this.States[i].Value - other.States[i].Value;
                if (result != 0)
                {
                    return result;
                }
            }

            return 0;
        }

        /// <summary>   Determines whether the specified <see cref="object"/> is equal to the current
        ///             <see cref="Column"/>.</summary>
        ///
        /// <param name="obj">  The <see cref="object"/> to compare with the current
        ///             <see cref="Column"/>.</param>
        ///
        /// <returns>   <c>true</c> if the specified <see cref="object"/> is equal to the current
        ///             <see cref="Column"/>; otherwise, <c>false</c>.</returns>
        /// <seealso cref="Object.Equals(Object)"/>

        public override bool Equals(object obj)
        {
            // Equality means CompareTo returns zero, so Name matching ignores case. A null or
            // non-Column argument gives -1 and so false.
            return CompareTo(obj as Column) == 0;
        }

        /// <summary>   Returns a hash code for this instance.</summary>
        ///
        /// <returns>   A hash code for this instance, suitable for use in hashing algorithms and data
        ///             structures like a hash table.</returns>
        /// <seealso cref="Object.GetHashCode()"/>
        public override int GetHashCode()
        {
            // States are XOR-ed without regard to position. Reordered states hash the same while
            // comparing unequal, which the hash contract allows.
            int states = 0;
            if (States != null)
            {
                foreach (State s in States)
                {
                    states
                        ^= StringComparer.Ordinal.GetHashCode(s.Name)
                            ^ s.Value;
                }
            }

            // Name is hashed ignoring case to agree with CompareTo. Otherwise columns differing
            // only in Name case would be equal but hash differently.
            return
            ((int)ValueFlags)
                ^ (Name == null ? 0 : StringComparer.OrdinalIgnoreCase.GetHashCode(Name))
                ^ (Description == null ? 0 : StringComparer.Ordinal.GetHashCode(Description))
                ^ (this.ColumnType.GetHashCode())
                ^ (OriginalType == null ? 0 : StringComparer.Ordinal.GetHashCode(OriginalType))
                ^ PropertyColumn.GetHashCode()
                ^ states;
        }

        /// <summary>   Inequality operator.</summary>
        ///
        /// <param name="first">    The first.</param>
        /// <param name="second">   The second.</param>
        ///
        /// <returns>   The result of the operation.</returns>
        [SuppressMessage("Microsoft.CodeQuality",
                         "CA1062:Validate arguments of public methods",
                         MessageId = "0",
                         Justification = "Not relevent for operators.")]
        [SuppressMessage("Microsoft.CodeQuality",
                         "CA1062:Validate arguments of public methods",
                         MessageId = "1",
                         Justification = "Not relevent for operators.")]
        public static bool operator !=(Column first, Column second)
        {
            // Two nulls are equal and a null never equals a column. Otherwise the full CompareTo
            // decides.
            if (ReferenceEquals(first, null))
            {
                return !ReferenceEquals(second, null);
            }

            return first.CompareTo(second) != 0;
        }

        /// <summary>   Less-than operator.</summary>
        ///
        /// <param name="first">    The first.</param>
        /// <param name="second">   The second.</param>
        ///
        /// <returns>   The result of the operation.</returns>
        [SuppressMessage("Microsoft.CodeQuality",
                         "CA1062:Validate arguments of public methods",
                         MessageId = "0",
                         Justification = "Not relevent for operators.")]
        [SuppressMessage("Microsoft.CodeQuality",
                         "CA1062:Validate arguments of public methods",
                         MessageId = "1",
                         Justification = "Not relevent for operators.")]
        public static bool operator <(Column first, Column second)
        {
            if (ReferenceEquals(first, null))
            {
                return !ReferenceEquals(second, null);
            }

            return first.CompareTo(second) < 0;
        }

        /// <summary>   Equality operator.</summary>
        ///
        /// <param name="first">    The first.</param>
        /// <param name="second">   The second.</param>
        ///
        /// <returns>   The result of the operation.</returns>
        [SuppressMessage("Microsoft.CodeQuality",
                         "CA1062:Validate arguments of public methods",
                         MessageId = "0",
                         Justification = "Not relevent for operators.")]
        [SuppressMessage("Microsoft.CodeQuality",
                         "CA1062:Validate arguments of public methods",
                         MessageId = "1",
                         Justification = "Not relevent for operators.")]
        public static bool operator ==(Column first, Column second)
        {
            // Two nulls are equal and a null never equals a column. Otherwise the full CompareTo
            // decides.
            if (ReferenceEquals(first, null))
            {
                return ReferenceEquals(second, null);
            }

            return first.CompareTo(second) == 0;
        }

        /// <summary>   Greater-than operator.</summary>
        ///
        /// <param name="first">    The first.</param>
        /// <param name="second">   The second.</param>
        ///
        /// <returns>   The result of the operation.</returns>
        [SuppressMessage("Microsoft.CodeQuality",
                         "CA1062:Validate arguments of public methods",
                         MessageId = "0",
                         Justification = "Not relevent for operators.")]
        [SuppressMessage("Microsoft.CodeQuality",
                         "CA1062:Validate arguments of public methods",
                         MessageId = "1",
                         Justification = "Not relevent for operators.")]
        public static bool operator >(Column first, Column second)
        {
            if (ReferenceEquals(first, null))
            {
                return !ReferenceEquals(second, null);
            }

            return first.CompareTo(second) > 0;
        }
    }
}
