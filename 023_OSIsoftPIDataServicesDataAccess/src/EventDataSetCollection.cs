namespace OSIsoft.PIDataServices.DataAccess {
    using System;
    using System.Collections;
    using System.Collections.Generic;
    using System.Globalization;
    using System.Linq;

    /// <summary>
    /// This class represents a collection of data sets, one for each column requested.
    /// </summary>
    /// <typeparam name="TEventData">The type of the event data.</typeparam>
    /// <typeparam name="TEventDataSet">The type of the event data set.</typeparam>
    public abstract class EventDataSetCollectionBase<TEventData, TEventDataSet>
        : IList<TEventDataSet>
        where TEventData : class, IEventData
        where TEventDataSet : EventDataSetBase<TEventData>, new() {
        /// <summary>
        /// Holds data sets for every trace set group in order; Initialize appends to it without
        /// clearing first.
        /// </summary>
        private List<TEventDataSet> _eventDS = new List<TEventDataSet>();

        /// <summary>
        /// This property allows indexing into the collection using
        /// event attribute names.
        /// </summary>
        /// <param name="key">event attribute name</param>
        /// <returns>value corresponding to key</returns>
        public TEventDataSet this[string key] {
            get {
                foreach( TEventDataSet eds in this._eventDS ) {
                    if( StringComparer.OrdinalIgnoreCase.Equals( key, eds.ColumnName ) ) {
                        return eds;
                    }
                }
                return null;
            }
        }

        /// <summary>
        /// Returns the first case-insensitive match, or -1 if none; slots still null are skipped by
        /// the null-conditional lookup only if ColumnName can be read, so callers pass lists whose
        /// null slots never reach this.
        /// </summary>
        static int FindIndexByColumnName( string columnName, List<TEventDataSet> list ) {
            for( int i = 0; i < list.Count; ++ i ) {
                var item = list[i];
                if( StringComparer.OrdinalIgnoreCase.Equals( item.ColumnName, columnName ) ) {
                    return i;
                }
            }
            return -1;
        }

        /// <summary>
        /// Group 0 keeps the plain name and later groups get a suffix, for example "Flow" in group
        /// 2 becomes "Flow|2".
        /// </summary>
        static string FindColumnName( string columName, int index ) {
            string newname;
            if( index == 0 ) {
                newname = columName;
            } else {
                // The invariant culture keeps the suffix digits the same on every machine.
                newname = columName + '|' + index.ToString( CultureInfo.InvariantCulture.NumberFormat );
            }
            return newname;
        }

        /// <summary>
        /// When the suffixed name is already taken a counter is added, for example "Flow|2" becomes
        /// "Flow|2|1", then "Flow|2|2", until no column matches case-insensitively.
        /// </summary>
        static string FindUniqueColumnName( string columName, int index, List<TEventDataSet> list ) {
            string newNamebase = FindColumnName( columName, index );
            string newName = newNamebase;
            int unique = 1;
            while( FindIndexByColumnName( newName, list ) >= 0 ) {
                // pretty unlikely!
                newName = columName + '|' + index.ToString( CultureInfo.InvariantCulture.NumberFormat ) + '|' + unique.ToString( CultureInfo.InvariantCulture.NumberFormat );
                ++unique;
            }
            return newName;
        }

        /// <summary>
        /// Collects event data from trace sets into a single collection and optionally sorts the event by pathway
        /// </summary>
        /// <param name="traceSetList">The TraceSetList, with pathways and event information that has been retrieved from the DataSource</param>
        /// <param name="columns">A collection of column names, in the order they should appear. The comparison is case insensitive.
        /// The columns and this list do not have to match. Additional columns will be included first, in the order returned, and error columns for
        /// missing data will be appended if any column name in the list is not found.</param>
        public virtual void Initialize( TraceSetList traceSetList, ICollection<string> columns ) {
            // Null and empty column lists are treated alike: every value column is then added in
            // the order found.
            bool emptyColumns = columns == null || columns.Count == 0;
            int indexTS = 0;

            // sort traceSet by trace set index to ensure that if any item in a trace set has a value,
            // they can be correctly aligned in the EventDataSetCollection.
            foreach( var traceSetPathgroup in traceSetList.SortTraceSetListByIndex() ) {
                if( traceSetPathgroup.Count > 0 ) {
                    List<TEventDataSet> listEventDS = new List<TEventDataSet>();
                    // first create columns in the right order
                    if( !emptyColumns ) {
                        // This allows the eventDS to get filled later in random order, and if they are missing
                        // they can be output in the right order
                        for( int i = 0; i < columns.Count; ++i ) {
                            // One null slot per requested column lets the trace sets fill slots in
                            // any order; slots still null at the end become error columns.
                            listEventDS.Add( default( TEventDataSet ) );
                        }
                    }
                    bool includesData = false;

                    // each column
                    foreach( TraceSet traceSet in traceSetPathgroup ) {
                        int indexTimeProperty = -1;
                        Column columnTime = null;
                        // first look for the right kind of time property
                        foreach( var column in traceSet.Columns ) {
                            if( column.Category == ColumnCategory.Time ) {
                                indexTimeProperty = column.PropertyColumn;
                                columnTime = column;
                                break;
                            }
                            if( indexTimeProperty < 0 && column.ColumnType == DataType.Time ) {
                                indexTimeProperty = column.PropertyColumn;
                            }
                        }

                        // When property 9 is present the trace set lacks a full column definition
                        // and is handled by the Value-only branch below.
                        var columnTypeProp = traceSet.Properties[9];
                        if( columnTypeProp == null ) {
                            if( emptyColumns ) {
                                // Add all value columns in the definition
                                foreach( var column in traceSet.Columns ) {
                                    if( column.Category == ColumnCategory.Value ) {
                                        // Only this branch needs a unique name, because with no
                                        // requested columns two trace sets in one group can offer
                                        // the same column name.
                                        string columnName = FindUniqueColumnName( column.Name, indexTS, listEventDS );

                                        var newEventDS = Activator.CreateInstance<TEventDataSet>();
                                        newEventDS.Initialize( columnName, traceSet, column, indexTimeProperty );
                                        listEventDS.Add( newEventDS );
                                        includesData = true;
                                    }
                                }
                            } else {
                                // place the requested columns in the requested order
                                int indexReq = 0;
                                foreach( var column in columns ) {
                                    // A requested name not among the columns can still match the
                                    // time column by name, case-insensitively.
                                    Column requestedColumn = traceSet.Columns[column];
                                    if( requestedColumn == null && columnTime != null && StringComparer.OrdinalIgnoreCase.Equals( columnTime.Name, column ) ) {
                                        requestedColumn = columnTime;
                                    }
                                    // The first trace set in the group that supplies a column
                                    // keeps the slot; later ones offering the same column are
                                    // ignored.
                                    if( requestedColumn != null && listEventDS[indexReq] == null ) {
                                        string columnName = FindColumnName( column, indexTS );
                                        var newEventDS = Activator.CreateInstance<TEventDataSet>();
                                        newEventDS.Initialize( columnName, traceSet, requestedColumn, indexTimeProperty );
                                        listEventDS[indexReq] = newEventDS;
                                    }
                                    ++indexReq;
                                }
                            }
                        } else {
                            // This cast assumes the property value holds a DataType; another value
                            // type throws here.
                            DataType columnType = (DataType)columnTypeProp.Value;

                            // special case in which we do not have the full definition
                            // if valueColumn found, use that for Value properties and ignore everything else
                            Column valueColumn = null;
                            // For DataSaver no value column is chosen, so the data set is
                            // initialized with a null column.
                            if( columnType != DataType.DataSaver ) {
                                foreach( var column in traceSet.Columns ) {
                                    if( column.Category == ColumnCategory.Value ) {
                                        valueColumn = column;
                                        break;
                                    }
                                }
                            }

                            // Add a Value column and other columns in the requested order
                            String valueName = "Value";
                            bool valuePlaceholderAdded = false;
                            int indexReq;
                            if( emptyColumns ) {
                                valuePlaceholderAdded = true;
                                indexReq = -1;
                                // indexReq of -1 marks that the value data set is appended rather
                                // than placed into a requested slot.
                                valueName = FindUniqueColumnName( "Value", indexTS, listEventDS );
                            } else {
                                indexReq = 0;
                                // The first request naming Value or StringValue, in any case,
                                // chooses the slot; if neither is requested indexReq ends equal to
                                // the column count.
                                foreach( var column in columns ) {
                                    if( StringComparer.OrdinalIgnoreCase.Equals( column, "Value" ) ) {
                                        valuePlaceholderAdded = true;
                                        break;
                                    }
                                    if( StringComparer.OrdinalIgnoreCase.Equals( column, "StringValue" ) ) {
                                        valuePlaceholderAdded = true;
                                        valueName = "StringValue";
                                        break;
                                    }
                                    ++indexReq;
                                }
                                valueName = FindColumnName( valueName, indexTS );
                            }

                            // With no value column requested, a request for the time column's name
                            // is served from the time column instead.
                            if( !valuePlaceholderAdded && columnTime != null ) {
                                indexReq = 0;
                                foreach( var column in columns ) {
                                    if( StringComparer.OrdinalIgnoreCase.Equals( columnTime.Name, column ) ) {
                                        valuePlaceholderAdded = true;
                                        valueName = columnTime.Name;
                                        valueColumn = columnTime;
                                        break;
                                    }
                                    ++indexReq;
                                }
                                valueName = FindColumnName( valueName, indexTS );
                            }

                            // If nothing matched, this trace set adds no data set, and its
                            // requested slots stay null to be filled as errors below.
                            if( valuePlaceholderAdded ) {
                                includesData = true;
                                var newEventDS = Activator.CreateInstance<TEventDataSet>();
                                newEventDS.Initialize( valueName, traceSet, valueColumn, indexTimeProperty );
                                if( indexReq < 0 ) {
                                    listEventDS.Add( newEventDS );
                                } else {
                                    listEventDS[indexReq] = newEventDS;
                                }
                            }
                        }
                    }

                    // if no data in traceset item at all
                    if( emptyColumns && !includesData && traceSetPathgroup.Count > 0 ) {
                        // Ensures each group still yields one column when nothing added data, so
                        // its errors and metadata are not lost.
                        String columnName = FindUniqueColumnName( "Value", indexTS, listEventDS );
                        var dummyEventDS = Activator.CreateInstance<TEventDataSet>();
                        dummyEventDS.Initialize( columnName, traceSetPathgroup[0], null, -1 );
                        listEventDS.Add( dummyEventDS );
                        includesData = true;
                    }
                    
                    if( !emptyColumns && traceSetPathgroup.Count > 0 ) {
                        int indexReq2 = 0;
                        // fill in missing ones in order
                        foreach( var column in columns ) {
                            // Requested columns no group member supplied get a placeholder from
                            // the first trace set, keeping output order equal to the request
                            // order.
                            if( listEventDS[indexReq2] == null ) {
                                var dummyEventDS = Activator.CreateInstance<TEventDataSet>();
                                String columnName = FindColumnName( column, indexTS );
                                dummyEventDS.Initialize( columnName, traceSetPathgroup[0], null, -1 );
                                // An error already reported by the trace set is kept; only
                                // otherwise is "column not found" (1004) set.
                                if( !dummyEventDS.HasError ) {
                                    dummyEventDS.ErrorCode = 1004;
                                    dummyEventDS.ErrorDescription = DataAccessLiterals.errColumnNotFound;
                                }
                                listEventDS[indexReq2] = dummyEventDS;
                            }
                            ++indexReq2;
                        }
                    }

                    ++indexTS;

                    // add to collection
                    this._eventDS.AddRange( listEventDS );
                }
            }
        }

        #region IList<DataViewEventData> Members

        /// <summary>
        /// Determines the index of a specific item in the <see cref="T:System.Collections.Generic.IList`1"/>.
        /// </summary>
        /// <param name="item">The object to locate in the <see cref="T:System.Collections.Generic.IList`1"/>.</param>
        /// <returns>
        /// The index of <paramref name="item"/> if found in the list; otherwise, -1.
        /// </returns>
        public int IndexOf( TEventDataSet item ) {
            return this._eventDS.IndexOf( item );
        }

        /// <summary>
        /// Inserts an item to the <see cref="T:System.Collections.Generic.IList`1"/> at the specified index.
        /// </summary>
        /// <param name="index">The zero-based index at which <paramref name="item"/> should be inserted.</param>
        /// <param name="item">The object to insert into the <see cref="T:System.Collections.Generic.IList`1"/>.</param>
        public void Insert( int index, TEventDataSet item ) {
            this._eventDS.Insert( index, item );
        }

        /// <summary>
        /// Removes the <see cref="T:System.Collections.Generic.IList`1"/> item at the specified index.
        /// </summary>
        /// <param name="index">The zero-based index of the item to remove.</param>
        public void RemoveAt( int index ) {
            this._eventDS.RemoveAt( index );
        }

        /// <summary>
        /// Gets or sets the <see cref="OSIsoft.PIDataServices.DataAccess.EventDataSet"/> at the specified indexed location.
        /// </summary>
        /// <value></value>
        public TEventDataSet this[int index] {
            get {
                return this._eventDS[ index ];
            }
            set {
                this._eventDS[ index ] = value;
            }
        }

        #endregion

        #region ICollection<DataViewEventData> Members

        /// <summary>
        /// Adds an item to the <see cref="T:System.Collections.Generic.ICollection`1"/>.
        /// </summary>
        /// <param name="item">The object to add to the <see cref="T:System.Collections.Generic.ICollection`1"/>.</param>
        public void Add( TEventDataSet item ) {
            this._eventDS.Add( item );
        }

        /// <summary>
        /// Removes all items from the <see cref="T:System.Collections.Generic.ICollection`1"/>.
        /// </summary>
        public void Clear() {
            this._eventDS.Clear();
        }

        /// <summary>
        /// Determines whether the <see cref="T:System.Collections.Generic.ICollection`1"/> contains a specific value.
        /// </summary>
        /// <param name="item">The object to locate in the <see cref="T:System.Collections.Generic.ICollection`1"/>.</param>
        /// <returns>
        /// true if <paramref name="item"/> is found in the <see cref="T:System.Collections.Generic.ICollection`1"/>; otherwise, false.
        /// </returns>
        public bool Contains( TEventDataSet item ) {
            return this._eventDS.Contains( item );
        }

        /// <summary>
        /// Copies to.
        /// </summary>
        /// <param name="array">The array.</param>
        /// <param name="arrayIndex">Index of the array.</param>
        public void CopyTo( TEventDataSet[] array, int arrayIndex ) {
            this._eventDS.CopyTo( array, arrayIndex );
        }

        /// <summary>
        /// Gets the number of elements contained in the <see cref="T:System.Collections.Generic.ICollection`1"/>.
        /// </summary>
        /// <value>The count.</value>
        public int Count {
            get { return this._eventDS.Count; }
        }

        /// <summary>
        /// Gets a value indicating whether this instance is read only.
        /// </summary>
        /// <value><c>true</c> if this instance is read only.</value>
        public bool IsReadOnly {
            get { return false; }
        }

        /// <summary>
        /// Removes the specified item.
        /// </summary>
        /// <param name="item">The item.</param>
        /// <returns></returns>
        public bool Remove( TEventDataSet item ) {
            return this._eventDS.Remove( item );
        }

        #endregion

        #region IEnumerable<DataViewEventData> Members

        /// <summary>
        /// Returns an enumerator that iterates through the collection.
        /// </summary>
        /// <returns>
        /// A <see cref="T:System.Collections.Generic.IEnumerator`1"/> that can be used to iterate through the collection.
        /// </returns>
        public IEnumerator<TEventDataSet> GetEnumerator() {
            return this._eventDS.GetEnumerator();
        }

        #endregion

        #region IEnumerable Members

        /// <summary>
        /// Returns an enumerator that iterates through a collection.
        /// </summary>
        /// <returns>
        /// An <see cref="T:System.Collections.IEnumerator"/> object that can be used to iterate through the collection.
        /// </returns>
        IEnumerator IEnumerable.GetEnumerator() {
            return this._eventDS.GetEnumerator();
        }

        #endregion
    } // EventDataSetCollection

    /// <summary>
    /// This class represents a collection of data sets, one for each column requested.
    /// </summary>
    public class EventDataSetCollection : EventDataSetCollectionBase<EventData, EventDataSet> {
    }
}
