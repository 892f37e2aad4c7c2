namespace OSIsoft.PIDataServices.DataAccess
{
    using System;
    using System.Collections.Generic;
    using System.Diagnostics;
    using System.Diagnostics.CodeAnalysis;

    /// <summary>   A collection of Column objects. These detailed defined the capabilities and
    ///             attributes of the data set returned in a result. This object is mutable.</summary>
    [DebuggerDisplay("Count = {" + nameof(Count) + "}")]
    [Serializable]
    public class Columns : IList<Column>, IComparable<Columns>
    {
        /// <summary>   The columns.</summary>
        private List<Column> columns = new List<Column>();

        /// <summary>   Create an empty Columns object.</summary>
        public Columns()
        {
        }

        /// <summary>   Create a new <see cref="Columns" /> and copies all the details from the
        ///             source.</summary>
        ///
        /// <exception cref="ArgumentNullException">    Thrown when a null argument was passed to the
        ///                                             constructor.</exception>
        ///
        /// <param name="source">   The source columns to copy.</param>
        public Columns(Columns source)
        {
            // A null source throws ArgumentNullException.
            if (source == null)
            {
                throw new ArgumentNullException("source");
            }

            // Each column is copied with the Column copy constructor. The new collection owns new
            // Column objects, but their States arrays stay shared with the source.
            foreach (Column c in source.columns)
            {
                this.Add(new Column(c));
            }
        }

        /// <summary>   Default column comparer.</summary>
        internal static ColumnComparer DefaultColumnComparer = new ColumnComparer();

        /// <summary>   Represents a column comparer.</summary>
        internal class ColumnComparer : IComparer<Column>, IEqualityComparer<Column>
        {
            #region IComparer<Column> Members

            /// <summary>   Compares this .</summary>
            ///
            /// <param name="x">    [IN,OUT] The Column left to compare.</param>
            /// <param name="y">    [IN,OUT] The Column to the right to compare.</param>
            ///
            /// <returns>   <list type="bullet">
            ///                 <item> Less than zero if x is less than y</item>
            ///                 <item> Zero if x is equal to y</item>
            ///                 <item> Greater than zero if x is greater than y</item>
            ///             </list>
            ///         </returns>
            public int Compare(Column x, Column y)
            {
                // Null sorts before any column and two nulls tie. This is the reverse of
                // Column.CompareTo, which places null last.
                if (x == null)
                {
                    if (y == null)
                    {
                        return 0;
                    }
                    else
                    {
                        return -1;
                    }
                }
                else if (y == null)
                {
                    return 1;
                }

                int result;

                // Only Category and then Name, ignoring case, are compared. Columns that differ in
                // type, description or other flags tie. Example: Value columns "Temp" and "TEMP"
                // compare equal.
                result = (int)x.Category - ((int)y.Category);
                if (result != 0)
                {
                    return result;
                }

                result = StringComparer.OrdinalIgnoreCase.Compare(x.Name, y.Name);
                return result;
            }

            #endregion

            #region IEqualityComparer<Column> Members

            /// <summary>   Determines if these objects are equal.</summary>
            ///
            /// <param name="x">    The first object.</param>
            /// <param name="y">    The second object.</param>
            ///
            /// <returns>   true if the x is equal to y, false if not.</returns>
            public bool Equals(Column x, Column y)
            {
                // This uses the same identity as Compare, so Contains, IndexOf and Merge treat
                // category plus name as the key.
                return Compare(x, y) == 0;
            }

            /// <summary>   Gets the hash code.</summary>
            ///
            /// <param name="obj">  The object.</param>
            ///
            /// <returns>   The computed hash code.</returns>

            [SuppressMessage("Microsoft.CodeQuality",
                             "CA1062:Validate arguments of public methods",
                             MessageId = "0",
                             Justification = "Null checking not necessary here since all columns will contain these 'fields'.")]

            public int GetHashCode(Column obj)
            {
                // The hash is built from the same two fields, with a case-insensitive name, so it
                // agrees with Equals.
                return StringComparer.OrdinalIgnoreCase.GetHashCode(obj.Name)
                        ^ ((int)obj.Category);
            }

            #endregion
        }

        /// <summary>
        /// Gets or sets the <see cref="Column">Column</see> in this object. This indexer searches
        /// through the elements with the Category bits set to value and exactly matching the
        /// parameter item (using a case-ignore match).
        /// </summary>
        ///
        /// <value> The indexed item. Null if not found.</value>
        [SuppressMessage("Microsoft.Performance",
                         "CA1812:AvoidUninstantiatedInternalClasses",
                         MessageId = "OSIsoft.PIDataServices.DataAccess.Columns+ColumnComparer",
                         Justification = "The DefaultColumnComparer is instantiated by this class (but the compiler doesn't that).")]
        public Column this[string item]
        {
            get
            {
                foreach (Column c in columns)
                {
                    // Only Value columns are searched, so a column of another category with this
                    // name is never returned. The first match wins, and null is returned when
                    // there is none.
                    if (((c.Category) == ColumnCategory.Value)
                        && StringComparer.OrdinalIgnoreCase.Equals(c.Name, item))
                    {
                        return c;
                    }
                }

                return null;
            }
        }
#pragma warning restore 1591

        /// <summary>   Returns an enumerator that iterates through the columns object.</summary>
        ///
        /// <returns>   An enumerator that allows foreach to be used to process the columns in this
        ///             collection.</returns>
        public IEnumerator<Column> GetEnumerator()
        {
            return columns.GetEnumerator();
        }

        /// <summary>   Sorts the columns using the default sort comparer.
        ///             this action 'fixes up' a Columns object that was created on the client in an
        ///             unsorted way into a proper form.</summary>
        public void DefaultSort()
        {
            // Sorts in place by category, then name. List.Sort is unstable, so tying columns keep
            // no guaranteed order.
            this.columns.Sort(Columns.DefaultColumnComparer);
        }

        /// <summary>   Adds an item to this object.</summary>
        ///
        /// <param name="item"> Column values to add to object.</param>
        public void Add(Column item)
        {
            // There is no duplicate or null check, so a column whose category and name already
            // exist is still appended.
            columns.Add(item);
        }

        /// <summary>   Remove column values for matching column name.</summary>
        ///
        /// <param name="item"> Column value to remove based on column name.</param>
        public void Remove(string item)
        {
            int i = 0;
            foreach (Column c in columns)
            {
                // Same rule as the string indexer: only the first Value column with this name,
                // ignoring case. Nothing happens when none matches.
                if (((c.Category) == ColumnCategory.Value) && StringComparer.OrdinalIgnoreCase.Equals(c.Name, item))
                {
                    this.columns.RemoveAt(i);
                    // Leaving the loop right after RemoveAt is required, because continuing a
                    // foreach over a changed list throws InvalidOperationException.
                    break;
                }

                i++;
            }
        }

        /// <summary>   Merges the indicated Columns information into this object (only additive).</summary>
        ///
        /// <exception cref="ArgumentNullException">    Thrown when a null argument was passed to the
        ///                                             method.</exception>
        ///
        /// <param name="mergeColumns">     The merge Columns.</param>
        [SuppressMessage("Microsoft.CodeQuality",
                         "CA1062:Validate arguments of public methods",
                         MessageId = "0",
                         Justification = "Explicitlly validated and different body for null.")]
        public void Merge(Columns mergeColumns)
        {
            if (mergeColumns == null)
            {
                throw new ArgumentNullException("mergeColumns");
            }

            foreach (Column c in mergeColumns.columns)
            {
                // Only columns whose category and name are missing get added, as copies. An
                // existing column with that key is kept even if its other fields differ.
                // Duplicates inside mergeColumns are added once, since the first copy makes
                // Contains true for the rest.
                if (!this.Contains(c))
                {
                    this.Add(new Column(c));
                }
            }
        }

        /// <summary>   Returns a <see cref="System.String"/> that represents this instance.</summary>
        ///
        /// <returns>   An empty string.</returns>
        [SuppressMessage("Microsoft.Design", "CA1062:Validate arguments of public methods" , MessageId="0", Justification="Need not be null to use XmlSerializer.")]
        [SuppressMessage("Microsoft.Security", "CA2104:DoNotDeclareReadOnlyMutableReferenceTypes", MessageId = "System.Xml.Serialization.XmlSerializer.#ctor(System.Type)", Justification = "Not a security issue for DataObjects.")]
        [SuppressMessage("Microsoft.Security", "CA2104:DoNotDeclareReadOnlyMutableReferenceTypes", MessageId = "System.IO.StringWriter.#ctor(System.Globalization.CultureInfo)", Justification = "Not a security issue for DataObjects.")]
        public override string ToString()
        {
            return string.Empty;
        }

        #region ICollection<Column> Members

        /// <summary>   Removes all items.</summary>
        public void Clear()
        {
            columns.Clear();
        }

        /// <summary>   Contains the indicated Column.</summary>
        ///
        /// <param name="item"> [IN,OUT] The Column.</param>
        ///
        /// <returns>   true if the object contains the queried item, false if not.</returns>
        public bool Contains(Column item)
        {
            foreach (Column c in columns)
            {
                // Matches by category and name through DefaultColumnComparer, not Column.Equals. A
                // null item matches only a null entry.
                if (DefaultColumnComparer.Equals(c, item))
                {
                    return true;
                }
            }

            return false;
        }

        /// <summary>   Copies to.</summary>
        ///
        /// <param name="array">        [IN,OUT] The array.</param>
        /// <param name="arrayIndex">   Index of the array.</param>
        public void CopyTo(Column[] array, int arrayIndex)
        {
            columns.CopyTo(array, arrayIndex);
        }

        /// <summary>   Gets a value indicating whether this object is read only.</summary>
        ///
        /// <value> true if this object is read only, false if not.</value>
        public bool IsReadOnly
        {
            get
            {
                return false;
            }
        }

        /// <summary>   Removes a given item.</summary>
        ///
        /// <param name="item"> The item.</param>
        ///
        /// <returns>   true if it succeeds, false if it fails.</returns>
        public bool Remove(Column item)
        {
            // Unlike Contains and IndexOf, this relies on Column.Equals, so every field must
            // match. A column sharing only category and name is not removed.
            return this.columns.Remove(item);
        }

        #endregion

        #region IEnumerable Members

        /// <summary>   Gets the enumerator.</summary>
        ///
        /// <returns>   The enumerator.</returns>
        System.Collections.IEnumerator System.Collections.IEnumerable.GetEnumerator()
        {
            return this.columns.GetEnumerator();
        }
        #endregion

        #region IList<Column> Members

        /// <summary>   Gets the count.</summary>
        ///
        /// <value> The count.</value>
        public int Count
        {
            get { return this.columns.Count; }
        }

        /// <summary>   Indexes the of the given item.</summary>
        ///
        /// <param name="item"> [IN,OUT] The Column.</param>
        ///
        /// <returns>   Index where elements matching item are located in this collection. -1 if not
        ///             found.</returns>
        public int IndexOf(Column item)
        {
            int i = 0;
            foreach (Column c in columns)
            {
                // Uses the same key as Contains, so IndexOf can report a position where
                // Remove(Column) finds nothing.
                if (DefaultColumnComparer.Equals(c, item))
                {
                    return i;
                }

                i++;
            }

            return -1;
        }

        /// <summary>   Inserts Column at given index.</summary>
        ///
        /// <exception cref="NotSupportedException">  Always.</exception>
        /// <param name="index">    Zero-based index at which to insert Column. </param>
        /// <param name="item">     The Column to insert.</param>
        public void Insert(int index, Column item)
        {
            // Insertion at a position is refused. Append with Add or replace through the index
            // setter instead.
            throw new NotSupportedException();
        }

        /// <summary>   Removes the at given index.</summary>
        ///
        /// <param name="index">    Index of the item to remove.</param>
        public void RemoveAt(int index)
        {
            this.columns.RemoveAt(index);
        }

        /// <summary>   Gets or sets the <see cref="Column">Column</see> at this index.</summary>
        ///
        /// <value> The indexed item.</value>
        public Column this[int index]
        {
            get
            {
                return this.columns[index];
            }

            set
            {
                // Replaces the column with no check for duplicates or null.
                this.columns[index] = value;
            }
        }
        #endregion

        #region IComparable<Columns> Members

        /// <summary>   Determines if object are equal.</summary>
        /// <param name="obj">  The other Columns (left side of operation).</param>
        ///
        /// <returns>   true if it succeeds, false if it fails.</returns>
        public override bool Equals(object obj)
        {
            // Columns are compared position by position with Column.CompareTo, so the same columns
            // in another order are unequal. Call DefaultSort on both first to ignore order.
            return this.CompareTo(obj as Columns) == 0;
        }

        /// <summary>   Returns a hash code for this instance.</summary>
        ///
        /// <returns>   A hash code for this instance, suitable for use in hashing algorithms and data
        ///             structures like a hash table.</returns>
        /// <seealso cref="Object.GetHashCode()"/>
        public override int GetHashCode()
        {
            int x = 0;
            for (int i = 0; i < this.Count; i++)
            {
                // The XOR ignores order, which stays consistent with Equals because equal
                // collections hold equal columns at each position. Two identical columns cancel
                // out.
                x = x ^ this[i].GetHashCode();
            }

            return x;
        }

        /// <summary>   Inequality operator.</summary>
        /// <param name="first">    The first comparable object.</param>
        /// <param name="second">   The second comparable object.</param>
        ///
        /// <returns>   result of operation.</returns>
        [SuppressMessage("Microsoft.Design",
                         "CA1062:Validate arguments of public methods",
                         MessageId = "0",
                         Justification = "(Microsoft is wrong here.)")]
        [SuppressMessage("Microsoft.Design",
                         "CA1062:Validate arguments of public methods",
                         MessageId = "1",
                         Justification = "(Microsoft is wrong here.)")]
        public static bool operator !=(Columns first, Columns second)
        {
            // Two nulls are equal and a null never equals a collection. Otherwise CompareTo
            // decides.
            if (ReferenceEquals(first, null))
            {
                return !ReferenceEquals(second, null);
            }

            return first.CompareTo(second) != 0;
        }

        /// <summary>   Equality operator.</summary>
        /// <param name="first">    The first comparable object.</param>
        /// <param name="second">   The second comparable object.</param>
        ///
        /// <returns>   result of operation.</returns>
        [SuppressMessage("Microsoft.Design",
                         "CA1062:Validate arguments of public methods",
                         MessageId = "0",
                         Justification = "(Microsoft is wrong here.)")]
        [SuppressMessage("Microsoft.Design",
                         "CA1062:Validate arguments of public methods",
                         MessageId = "1",
                         Justification = "(Microsoft is wrong here.)")]
        public static bool operator ==(Columns first, Columns second)
        {
            // Two nulls are equal and a null never equals a collection. Otherwise CompareTo
            // decides.
            if (ReferenceEquals(first, null))
            {
                return ReferenceEquals(second, null);
            }

            return first.CompareTo(second) == 0;
        }

        /// <summary>   Less-than operator.</summary>
        /// <param name="first">    The first comparable object.</param>
        /// <param name="second">   The second comparable object.</param>
        ///
        /// <returns>   result of operation.</returns>
        [SuppressMessage("Microsoft.Design",
                         "CA1062:Validate arguments of public methods",
                         MessageId = "0",
                         Justification = "(Microsoft is wrong here.)")]
        [SuppressMessage("Microsoft.Design",
                         "CA1062:Validate arguments of public methods",
                         MessageId = "1",
                         Justification = "(Microsoft is wrong here.)")]
        public static bool operator <(Columns first, Columns second)
        {
            if (ReferenceEquals(first, null))
            {
                return !ReferenceEquals(second, null);
            }

            return first.CompareTo(second) < 0;
        }

        /// <summary>   Greater-than operator.</summary>
        /// <param name="first">    The first comparable object.</param>
        /// <param name="second">   The second comparable object.</param>
        ///
        /// <returns>   result of operation.</returns>
        [SuppressMessage("Microsoft.Design",
                         "CA1062:Validate arguments of public methods",
                         MessageId = "0",
                         Justification = "(Microsoft is wrong here.)")]
        [SuppressMessage("Microsoft.Design",
                         "CA1062:Validate arguments of public methods",
                         MessageId = "1",
                         Justification = "(Microsoft is wrong here.)")]
        public static bool operator >(Columns first, Columns second)
        {
            if (ReferenceEquals(first, null))
            {
                return !ReferenceEquals(second, null);
            }

            return first.CompareTo(second) > 0;
        }
#pragma warning restore 1591

        /// <summary>   Compares the current Columns object to <c>other</c> in the sort order.</summary>
        ///
        /// <param name="other">    The Columns object to compare.</param>
        ///
        /// <returns>   <list type="bullet">
        ///             <item>-1 (less than zero) if this object is less than <c>other</c>. This
        ///             indicates that the client Columns can be augmented by adding Properties from
        ///             the <c>other</c> Columns which represent additional content in this
        ///             instance.</item>
        ///             <item> 0 (zero) if this object is equal to <c>other</c>. </item>
        ///             <item> 1 (greater than zero) if this object is greater than <c>other</c>.
        ///             This indicates that the client Columns can't be augmented by adding
        ///             Properties from the <c>other</c> Columns in the same sense as
        ///             <see cref="IComparable&lt;T&gt;.CompareTo">'less or zero'</see> but it may be
        ///             that the client is mismatched with the current Data Source in some other
        ///             important way.</item>
        ///             </list>
        ///             </returns>
        [SuppressMessage("Microsoft.CodeQuality",
                         "CA1062:Validate arguments of public methods",
                         MessageId = "0",
                         Justification = "Explicitlly validated and different body for null.")]
        [SuppressMessage("Microsoft.Performance",
                         "CA1812:AvoidUninstantiatedInternalClasses",
                         MessageId = "OSIsoft.PIDataServices.DataAccess.Columns+ColumnComparer",
                         Justification = "The DefaultColumnComparer field is instantiated by this class (even though the compiler doesn't think so).")]
        public int CompareTo(Columns other)
        {
            if (ReferenceEquals(other, null))
            {
                // Any collection sorts before null.
                return -1;
            }

            int result;
            // Count decides first, so a collection with fewer columns sorts first. Example: 3
            // columns against 5 gives -2.
            result = this.Count - other.Count;
            if (result != 0)
            {
                return result;
            }

            for (int i = 0; i < this.Count; i++)
            {
                // The first differing position decides, using the full Column comparison rather
                // than only category and name.
                result = this[i].CompareTo(other[i]);
                if (result != 0)
                {
                    return result;
                }
            }

            return 0;
        }

        #endregion
    }
}
