/*
 * Turns a list of trace sets into an ADO.NET DataSet. Each trace set carries attribute properties,
 * column definitions and event rows. The public CreateDataSetFromTraceSets checks its arguments,
 * reads properties of the first trace set to choose between two builders, and passes them a time
 * converter or null. The PI builder makes either a "Tag Attributes" table plus value tables, or a
 * single table with one row per trace-set group, naming and typing columns through the two
 * PropertyType lookups. The non-PI builder makes fixed attribute columns plus columns copied from
 * the first trace set. Both can sort and range events through DataRangeSelect and then hand the
 * source data to an optional callback.
 */
namespace OSIsoft.PIDataServices.DataAccess
{
    using System;
    using System.Collections.Generic;
    using System.Data;
    using System.Diagnostics.CodeAnalysis;
    using System.Linq;

    /// <summary>
    /// Conversion routines for creating a DataSet from TraceSets
    /// </summary>
    [SuppressMessage("Microsoft.StyleCop.CSharp.MaintainabilityRules", "SA1402:FileMayOnlyContainASingleClass", Justification = "This is just splitting out a private nested class out of the DataSetConversion class.")]
    public static class DataSetConversion
    {
        /// <summary>
        /// Query spec names are split on '|'. A name starting with calculationQueryPre puts the PI
        /// builder into calculation mode. QueryNameFromQuerySpecName returns the text between the
        /// first and second bar, so "0|Calculation|summary" yields "Calculation".
        /// </summary>
        private const string calculationQueryOption = "Calculation";
        private const string calculationQueryPre = "0|Calculation";
        private const string calculationQuerySummary = "0|Calculation|summary";

        /// <summary>
        /// The tolerance used when comparing the times of events of different trace sets
        /// </summary>
        private const double IntervalTolerance = .001;

        /// <summary>
        /// Gets the CalculationQueryOption
        /// </summary>
        public static string CalculationQueryOption
        {
            get { return calculationQueryOption; }
        }

        /// <summary>
        /// Gets the CalculationQueryPre
        /// </summary>
        public static string CalculationQueryPre
        {
            get { return calculationQueryPre; }
        }

        /// <summary>
        /// Gets the CalculationQuerySummary
        /// </summary>
        public static string CalculationQuerySummary
        {
            get { return calculationQuerySummary; }
        }

        /// <summary>
        /// Converts an event or attribute property to a column name
        /// </summary>
        /// <param name="type">A property type</param>
        /// <param name="snapshotValues">If true is a snapshot query else it's a recorded query</param>
        /// <returns>A column name</returns>
        public static string ColumnNameFromPropertyType(int type, bool snapshotValues)
        {
            // Several property types share one column name. The four user numeric columns all
            // become "Value". The user GUID and string columns, AnnotationStringValue and, for
            // snapshots, ErrorDescription and ErrorDescriptor all become "StringValue". Callers
            // therefore check Columns.Contains before adding a column, and a row filled from more
            // than one such property keeps the last value written.
            switch (type)
            {
                case PropertyType.StartTime:
                    return "StartTime";
                case PropertyType.EndTime:
                    return "EndTime";
                case PropertyType.Updating:
                    return "Updating";
                case PropertyType.Minimum:
                    return "Minimum";
                case PropertyType.Maximum:
                    return "Maximum";
                case PropertyType.EventType:
                    return "EventType";
                case PropertyType.SteppedData:
                    return "SteppedData";
                case PropertyType.Descriptor:
                    return "Descriptor";
                case PropertyType.ServerName:
                    return "ServerName";
                case PropertyType.TagName:
                    return "TagName";
                case PropertyType.DisplayDigits:
                    return "DisplayDigits";
                case PropertyType.EngineeringUnits:
                    return "EngineeringUnits";
                case PropertyType.TypicalValue:
                    return "TypicalValue";
                case PropertyType.CurrentTime:
                    return "CurrentTime";
                case PropertyType.Interval:
                    return "Interval";
                case PropertyType.Annotated:
                    return "Annotated";
                case PropertyType.Questionable:
                    return "Questionable";
                case PropertyType.Substituted:
                    return "Substituted";
                case PropertyType.ErrorCode:
                    // Snapshot naming sends ErrorCode to the Value column, and ErrorDescription
                    // and ErrorDescriptor to StringValue. The single-table layout passes true only
                    // for trace-set value columns, so an error carried in a column shares cells
                    // with ordinary values there, while attribute properties always use the
                    // separate error names.
                    return snapshotValues ? "Value" : "ErrorCode";
                case PropertyType.ErrorDescription:
                    return snapshotValues ? "StringValue" : "ErrorDescription";
                case PropertyType.QueryType:
                    return "QueryType";
                case PropertyType.MarkersOn:
                    return "MarkersOn";
                case PropertyType.RelativeEndTime:
                    return "RelativeEndTime";
                case PropertyType.ModContext:
                    return "Context";
                case PropertyType.PathName:
                    return "PathName";
                case PropertyType.AnnotationStringValue:
                    return "StringValue";
                case PropertyType.AnnotationCreationDate:
                    return "CreationDate";
                case PropertyType.AnnotationCreator:
                    return "Creator";
                case PropertyType.AnnotationDescription:
                    return "Description";
                case PropertyType.AnnotationType:
                    return "Type";
                case PropertyType.TimeColumn:
                    return "Time";
                case PropertyType.IsGoodColumn:
                    return "IsGood";
                case PropertyType.UserProperty:
                    return "UserProperty";
                case PropertyType.UserIntColumn:
                case PropertyType.UserFloatColumn:
                case PropertyType.UserBoolColumn:
                case PropertyType.UserDecimalColumn:
                    return "Value";
                case PropertyType.UserGuidColumn:
                case PropertyType.UserStringColumn:
                    return "StringValue";
                case PropertyType.ErrorDescriptor:
                    return snapshotValues ? "StringValue" : "ErrorDescription";
                case PropertyType.MinimumColumnID:
                    return "IntervalMinimum";
                case PropertyType.MaximumColumnID:
                    return "IntervalMaximum";
                case PropertyType.StdDevColumnID:
                    return "StdDev";
                case PropertyType.RangeColumnID:
                    return "Range";
                case PropertyType.AverageColumnID:
                    return "Average";
                case PropertyType.MeanColumnID:
                    return "Mean";
                case PropertyType.PercentGoodColumnID:
                    return "PercentGood";
                case PropertyType.StartValueColumnID:
                    return "StartValue";
                case PropertyType.EndValueColumnID:
                    return "EndValue";
                case PropertyType.MaximumTimeColumnID:
                    return "IntervalMaximumTime";
                case PropertyType.MinimumTimeColumnID:
                    return "IntervalMinimumTime";
                case PropertyType.EndOfIntervalTimeColumnID:
                    return "EndOfIntervalTime";
                case PropertyType.StartOfIntervalTimeColumnID:
                    return "StartOfIntervalTime";
                case PropertyType.PStdDevColumnID:
                    return "PStdDev";
                case PropertyType.CountColumnID:
                    return "Count";
            }

            // An unknown type yields the empty string. Callers that build columns from properties
            // test for zero length and skip the property, so a new PropertyType constant produces
            // no column in those paths until it gets a case here.
            return string.Empty;
        }

        /// <summary>
        /// Converts an event or attribute property to a .NET data type
        /// </summary>
        /// <param name="type">A property type</param>
        /// <param name="snapshotValues">If true is a snapshot query else it's a recorded query</param>
        /// <returns>The .NET data type representing the event or attribute property, string if the property isn't handled</returns>
        [SuppressMessage("Microsoft.StyleCop.CSharp.MaintainabilityRules", "SA1408:ConditionalExpressionsMustDeclarePrecedence", Justification = "The precedence of the conditional expressions is clear.")]
        internal static Type DataTypeFromPropertyType(int type, bool snapshotValues)
        {
            // Parallels ColumnNameFromPropertyType so that a column's DataType fits the value
            // stored under its name. A DateTime result makes callers add a second, double-typed
            // column whose name is the same with a "UTC" prefix, holding the unconverted number.
            switch (type)
            {
                case PropertyType.StartTime:
                    return typeof(DateTime);
                case PropertyType.EndTime:
                    return typeof(DateTime);
                case PropertyType.Updating:
                    return typeof(int);
                case PropertyType.RelativeEndTime:
                    return typeof(int);
                case PropertyType.Minimum:
                    return typeof(double);
                case PropertyType.Maximum:
                    return typeof(double);
                case PropertyType.EventType:
                    return typeof(string);
                case PropertyType.SteppedData:
                    return typeof(string);
                case PropertyType.Descriptor:
                    return typeof(string);
                case PropertyType.ServerName:
                    return typeof(string);
                case PropertyType.TagName:
                    return typeof(string);
                case PropertyType.DisplayDigits:
                    return typeof(int);
                case PropertyType.EngineeringUnits:
                    return typeof(string);
                case PropertyType.TypicalValue:
                    return typeof(double);
                case PropertyType.CurrentTime:
                    return typeof(DateTime);
                case PropertyType.Filter:
                    return typeof(string);
                case PropertyType.Annotated:
                    return typeof(int);
                case PropertyType.Questionable:
                    return typeof(int);
                case PropertyType.Substituted:
                    return typeof(int);
                case PropertyType.ErrorCode:
                    // Types follow the snapshot naming. When ErrorCode lands in Value it becomes
                    // double, and user int and bool columns also turn double for snapshots,
                    // because one DataColumn named Value can hold only one type.
                    return snapshotValues ? typeof(double) : typeof(string);
                case PropertyType.ErrorDescription:
                    return typeof(string);
                case PropertyType.QueryType:
                    return typeof(string);
                case PropertyType.MarkersOn:
                    return typeof(string);
                case PropertyType.ModContext:
                    return typeof(string);
                case PropertyType.PathName:
                    return typeof(string);
                case PropertyType.AnnotationCreationDate:
                    return typeof(DateTime);
                case PropertyType.TimeColumn:
                    return typeof(DateTime);
                case PropertyType.IsGoodColumn:
                    return typeof(int);
                case PropertyType.UserProperty:
                    return typeof(string);
                case PropertyType.UserIntColumn:
                case PropertyType.UserBoolColumn:
                    return snapshotValues ? typeof(double) : typeof(int);
                case PropertyType.UserFloatColumn:
                    return typeof(double);
                case PropertyType.UserGuidColumn:
                case PropertyType.UserStringColumn:
                    return typeof(string);
                case PropertyType.UserDecimalColumn:
                    return typeof(double);
                case PropertyType.ErrorDescriptor:
                    return typeof(string);
                case PropertyType.MinimumColumnID:
                    return typeof(double);
                case PropertyType.MaximumColumnID:
                    return typeof(double);
                case PropertyType.StdDevColumnID:
                    return typeof(double);
                case PropertyType.RangeColumnID:
                    return typeof(double);
                case PropertyType.AverageColumnID:
                    return typeof(double);
                case PropertyType.MeanColumnID:
                    // Mean, StartValue and EndValue columns are typed string while the other
                    // statistics are double, so those three columns accept non-numeric values.
                    return typeof(string);
                case PropertyType.StartValueColumnID:
                    return typeof(string);
                case PropertyType.PercentGoodColumnID:
                    return typeof(double);
                case PropertyType.EndValueColumnID:
                    return typeof(string);
                case PropertyType.MaximumTimeColumnID:
                    return typeof(DateTime);
                case PropertyType.MinimumTimeColumnID:
                    return typeof(DateTime);
                case PropertyType.EndOfIntervalTimeColumnID:
                    return typeof(DateTime);
                case PropertyType.StartOfIntervalTimeColumnID:
                    return typeof(DateTime);
                case PropertyType.IntervalSet:
                case PropertyType.BusObj:
                case PropertyType.QueryTime:
                case PropertyType.ClientTimeZone:
                case PropertyType.ServerTimeZone:
                case PropertyType.MergeType:
                case PropertyType.RelativeStartTime:
                case PropertyType.DatasetName:
                case PropertyType.CompValueMode:
                    return typeof(int);
                case PropertyType.PStdDevColumnID:
                    return typeof(double);
                case PropertyType.CountColumnID:
                    return typeof(double);
                case PropertyType.StateSet:
                case PropertyType.ModPath:
                case PropertyType.AnnotationStringValue:
                case PropertyType.AnnotationCreator:
                case PropertyType.AnnotationDescription:
                case PropertyType.AnnotationType:
                    return typeof(string);
            }

            // Unhandled types fall back to string, so a column for a type missing from this switch
            // is still created, as text.
            return typeof(string);
        }

        /// <summary>
        /// Only properties whose non-snapshot type is DateTime are converted; any other value
        /// passes through unchanged. With no converter a time becomes DBNull, which leaves the
        /// local cell empty while the caller still copies the unconverted number into the UTC
        /// column. Callers test the result for DateTime or DBNull to decide whether to write that
        /// UTC column. The stored value must unbox as a double.
        /// </summary>
        private static object CheckConvertFromPiTime(int propID, object value, Func<double, DateTime> timeZoneConverter)
        {
            if (DataTypeFromPropertyType(propID, false) != typeof(DateTime))
            {
                return value;
            }

            if (timeZoneConverter == null)
            {
                return DBNull.Value;
            }

            return timeZoneConverter((double)value);
        }

        /// <summary>
        /// Returns the second '|'-separated part: "a|B|c" gives "B", and a name with no bar gives
        /// the empty string. The result names the value tables in the multiple-table layout.
        /// </summary>
        private static string QueryNameFromQuerySpecName(string qsName)
        {
            var parts = qsName.Split('|');
            if (parts.Length >= 2)
            {
                return parts[1];
            }

            return string.Empty;
        }

        /// <summary>
        /// Create a new DataSet from the trace sets using the supplied compression select as a filter.
        /// This overload is kept for backwards compatibility.
        /// </summary>
        /// <param name="traceSets">A TraceSets instance to convert</param>
        /// <param name="multipleTables">If true then use multiple table else use single table</param>
        /// <param name="timeZoneConverter">Method to convert from UTC to local time, null if you don't want time conversion</param>
        /// <param name="dataRangeSelect">The PI SDK Data Range objects used to range the results in the DataSet</param>
        /// <returns>The new DataSet instance</returns>
        [Obsolete("New version with creation parameters")]
        public static DataSet CreateDataSetFromTraceSetsPI(TraceSetList traceSets, bool multipleTables, Func<double, DateTime> timeZoneConverter, DataRangeSelect[] dataRangeSelect)
        {
            // Passes a null createSource, so no source information is recorded.
            return CreateDataSetFromTraceSetsPI(traceSets, multipleTables, timeZoneConverter, null, dataRangeSelect);
        }

        /// <summary>
        /// Create a new DataSet from the trace sets using the supplied compression select as a filter
        /// </summary>
        /// <param name="traceSets">A TraceSets instance to convert</param>
        /// <param name="multipleTables">If true then use multiple table else use single table</param>
        /// <param name="timeZoneConverter">Method to convert from UTC to local time, null if you don't want time conversion</param>
        /// <param name="createSource">This action (if not null) is called after the data filling is complete allowing the recording of additional source information</param>
        /// <param name="dataRangeSelect">The PI SDK Data Range objects used to range the results in the DataSet</param>
        /// <returns>The new DataSet instance</returns>
        internal static DataSet CreateDataSetFromTraceSetsPI(TraceSetList traceSets, bool multipleTables, Func<double, DateTime> timeZoneConverter, Action<TraceSetList, IList<Properties>, IEnumerable<Properties>> createSource, DataRangeSelect[] dataRangeSelect)
        {
            DataSet dataSet = new DataSet();

            // calculationMode depends only on the first trace set's query spec name, compared
            // ordinally. forceSortedValues also needs more than one trace set. In that case the
            // attribute data collapses into one row, and in the multiple-table layout only summary
            // trace sets get value tables.
            bool calculationMode = false;
            bool forceSortedValues = false;
            if (traceSets.Count > 0)
            {
                calculationMode = traceSets[0].QuerySpecName.StartsWith(CalculationQueryPre, StringComparison.Ordinal);
                if (calculationMode)
                {
                    forceSortedValues = traceSets.Count > 1;
                }
            }

            // Multiple-table layout: "Tag Attributes" is added first, then one value table per
            // trace set that qualifies, in list order.
            if (multipleTables)
            {
                var tagAttributesTable = dataSet.Tables.Add("Tag Attributes");
                // The first pass builds the attribute columns as the union over all trace sets, so
                // a property present in only one trace set still gets a column and the other rows
                // leave it DBNull. Each DateTime column is followed by a double column with the
                // "UTC" prefix.
                foreach (var traceSet in traceSets)
                {
                    foreach (var property in traceSet.Properties)
                    {
                        int propID = property.Descriptor;
                        string colName = ColumnNameFromPropertyType(propID, false);
                        if (colName.Length > 0 && !tagAttributesTable.Columns.Contains(colName))
                        {
                            DataColumn dc = new DataColumn();
                            dc.ColumnName = colName;
                            dc.DataType = DataTypeFromPropertyType(propID, false);
                            dc.AllowDBNull = true;
                            tagAttributesTable.Columns.Add(dc);
                            if (dc.DataType == typeof(DateTime))
                            {
                                dc = new DataColumn();
                                dc.ColumnName = "UTC" + colName;
                                dc.DataType = typeof(double);
                                dc.AllowDBNull = true;
                                tagAttributesTable.Columns.Add(dc);
                            }
                        }
                    }
                }
                #region Populate Tag Attributes Table

                // Under forceSortedValues one row is shared by every group and added once after
                // the loop, so a property found in several groups keeps the value of the last
                // group processed. Otherwise each group gets its own row, added at the end of its
                // iteration.
                DataRow newTagAttrRow = null;
                if (forceSortedValues)
                {
                    newTagAttrRow = tagAttributesTable.NewRow();
                }

                foreach (var sortedTraceSets in traceSets.SortTraceSetListByIndex())
                {
                    if (sortedTraceSets.Count > 0)
                    {
                        TraceSet ts;
                        // When a group of two or more starts with a summary trace set, the second
                        // one supplies the attributes. A lone summary trace set falls through to
                        // the else branch and supplies its own.
                        if (sortedTraceSets.Count > 1 && TraceSetList.IsSummaryQuerySpecName(sortedTraceSets[0].QuerySpecName))
                        {
                            ts = sortedTraceSets[1];    // The summary is supposed to be the first that we did a calc on
                        }
                        else
                        {
                            ts = sortedTraceSets[0];
                        }

                        if (!forceSortedValues)
                        {
                            newTagAttrRow = tagAttributesTable.NewRow();
                        }

                        foreach (var property in ts.Properties)
                        {
                            int propID = property.Descriptor;
                            string colName = ColumnNameFromPropertyType(propID, false);
                            if (colName.Length > 0)
                            {
                                // property.Value is kept as the unconverted number for the UTC
                                // column. Only DateTime-typed properties received a UTC column in
                                // the first pass, and only those can be turned into DateTime or
                                // DBNull by CheckConvertFromPiTime.
                                var utcTimeValue = property.Value;
                                var convertedValue = CheckConvertFromPiTime(propID, utcTimeValue, timeZoneConverter);
                                newTagAttrRow[colName] = convertedValue;
                                if (convertedValue is DateTime || convertedValue is DBNull)
                                {
                                    newTagAttrRow["UTC" + colName] = utcTimeValue;
                                }
                            }
                        }

                        if (!forceSortedValues)
                        {
                            tagAttributesTable.Rows.Add(newTagAttrRow);
                        }
                    }
                }

                if (forceSortedValues)
                {
                    tagAttributesTable.Rows.Add(newTagAttrRow);
                }

                #endregion

                // tableNumber counts only tables actually created, so dataRangeSelect[i] applies
                // to the i-th value table. Trace sets skipped under forceSortedValues use up no
                // entry.
                int tableNumber = 0;
                foreach (var traceSet in traceSets)
                {
                    var qsParsed = QueryNameFromQuerySpecName(traceSet.QuerySpecName);
                    var isSummary = TraceSetList.IsSummaryQuerySpecName(traceSet.QuerySpecName);
                    // Under forceSortedValues only summary trace sets get tables, and a
                    // non-summary trace set is merged into them below.
                    if (!forceSortedValues || isSummary)
                    {
                        // Calculation mode leaves the name empty, and DataTableCollection.Add then
                        // assigns a generated name such as Table1, so several such tables don't
                        // clash. Otherwise "a|B|c" names the table "B", and a summary spec makes
                        // it "B;summary".
                        var tableName = calculationMode ? string.Empty : isSummary ? qsParsed + ";summary" : qsParsed;
                        var valueTable = dataSet.Tables.Add(tableName);

                        // columnInfo holds, in table-column order, the loaders that fill each row
                        // array. extraColumns keeps the trace set's own column name whenever the
                        // table column was named differently, so a DataRangeSelect sort column can
                        // be found under either name.
                        var columnInfo = new List<ColumnInfo>(traceSet.Columns.Count);
                        var extraColumns = new List<ColumnInfo>();
                        foreach (var eventColumn in traceSet.Columns)
                        {
                            // CreateFromColumn adds one or two table columns and returns a loader
                            // that writes the same number of array slots. Snapshot naming is off
                            // here. A property-22000 column keeps its own trace-set name when it
                            // differs from the looked-up name.
                            var c = ColumnInfo.CreateFromColumn(eventColumn, valueTable.Columns, false, true, timeZoneConverter);
                            if (c != null)
                            {
                                columnInfo.Add(c);
                                // Compared case-insensitively, so a name that differs only in case
                                // adds no alias.
                                if (!StringComparer.OrdinalIgnoreCase.Equals(c.Name, eventColumn.Name))
                                {
                                    extraColumns.Add(new GenericColumnInfo(c.PropertyId, eventColumn.Name, c.ColumnType));
                                }
                            }
                        }

                        TraceSet intervalTraceSet = null;
                        if (forceSortedValues)
                        {
                            // The interval trace set is the last non-summary trace set in the
                            // whole list, not in this table's group.
                            foreach (var ts in traceSets)
                            {
                                if (!TraceSetList.IsSummaryQuerySpecName(ts.QuerySpecName))
                                {
                                    intervalTraceSet = ts;
                                }
                            }

                            if (intervalTraceSet != null)
                            {
                                // The extra column is named and typed from property 22000 but
                                // loaded from property 22030, which the merge below stores on each
                                // event. Its loader comes last in columnInfo, matching the
                                // column's last position in the table.
                                var intervalCol = new DataColumn();
                                intervalCol.ColumnName = ColumnNameFromPropertyType(22000, false);
                                intervalCol.DataType = DataTypeFromPropertyType(22000, false);
                                intervalCol.AllowDBNull = true;
                                valueTable.Columns.Add(intervalCol);
                                var c = new GenericColumnInfo(22030, intervalCol.ColumnName, DataType.Float);
                                if (c != null)
                                {
                                    columnInfo.Add(c);
                                }
                            }
                        }

                        List<Properties> intEvents;
                        IEnumerable<Properties> events;
                        // Without forceSortedValues or without an interval trace set, the trace
                        // set's own event list is used directly, and intEvents and events refer to
                        // that same list.
                        if (forceSortedValues && intervalTraceSet != null)
                        {
                            // Two-pointer merge on property 100, which must be a double on every
                            // event of both trace sets because it is unboxed directly. ixInt
                            // advances only when the current interval event lies within
                            // IntervalTolerance of the summary event. For summary times 10.0, 20.0
                            // and 30.0 against interval times 10.0004 and 30.0, the code matches
                            // 10.0 and 30.0 and leaves 20.0 without an interval value. A matched
                            // summary event is replaced by a new Properties that adds 22030 with
                            // the interval event's 22000 value.
                            intEvents = new List<Properties>(traceSet.Events.Count);
                            int ixInt = 0;
                            foreach (var evt in traceSet.Events)
                            {
                                Properties calcProperty;
                                if (ixInt < intervalTraceSet.Events.Count)
                                {
                                    var tval = (double)evt.GetPropertyValue(100);
                                    var intet = (double)intervalTraceSet.Events[ixInt].GetPropertyValue(100);
                                    if (Math.Abs(tval - intet) < IntervalTolerance)
                                    {
                                        var valProp = intervalTraceSet.Events[ixInt++][22000];
                                        if (valProp != null)
                                        {
                                            calcProperty = new Properties(evt);
                                            calcProperty.Add(22030, valProp.Value);
                                        }
                                        else
                                        {
                                            calcProperty = evt;
                                        }
                                    }
                                    else
                                    {
                                        calcProperty = evt;
                                    }
                                }
                                else
                                {
                                    calcProperty = evt;
                                }

                                intEvents.Add(calcProperty);
                            }

                            // catch any remaining interval values
                            while (ixInt < intervalTraceSet.Events.Count)
                            {
                                // Interval events still unconsumed after the last summary event
                                // become rows of their own, with 22000 removed and its value added
                                // as 22030, so these rows show it only in the interval column. An
                                // interval event that matched no summary event stays at ixInt, so
                                // it and every interval event after it end up here.
                                var intEvent = intervalTraceSet.Events[ixInt++];
                                var valProp = intEvent[22000];
                                Properties calcProperty;
                                if (valProp != null)
                                {
                                    calcProperty = new Properties(intEvent);
                                    calcProperty.Remove(22000);
                                    calcProperty.Add(22030, valProp.Value);
                                }
                                else
                                {
                                    calcProperty = intEvent;
                                }

                                intEvents.Add(calcProperty);
                            }
                        }
                        else
                        {
                            intEvents = traceSet.Events;
                        }

                        events = intEvents;
                        int rowCount = intEvents.Count;
                        // A missing or null entry for this table leaves the events in their merged
                        // order and unranged.
                        if (tableNumber < dataRangeSelect.Length)
                        {
                            var dataRange = dataRangeSelect[tableNumber];
                            if (dataRange != null)
                            {
                                // The sort column name is matched case-insensitively against table
                                // column names first, then against the trace set names kept in
                                // extraColumns. A name that matches neither, outside the digital
                                // StringValue case, yields a null comparer for SortAndRange.
                                var comp = columnInfo.Concat(extraColumns).FirstOrDefault(x => StringComparer.OrdinalIgnoreCase.Equals(x.Name, dataRange.SortColumn));
                                IComparer<Properties> columnComp;
                                if (comp != null)
                                {
                                    // The loader's ColumnType and property id choose the comparer.
                                    // For a time column that type is Float, as set by
                                    // TimeColumnInfo.
                                    columnComp = DataRangeSelect.GetComparer(comp.ColumnType, comp.PropertyId);
                                }
                                else if (StringComparer.OrdinalIgnoreCase.Equals("StringValue", dataRange.SortColumn) && traceSet.Properties.GetPropertyValue(9, DataType.None) == DataType.Digital)
                                {
                                    // This is a hack to support sorting by StringValue for the calc SDS case, here we use the state lookup VTQ to sort on StringValue,
                                    // but that column isn't given to PISDS, it does the DS conversion on the back end.  We have to 'hack' this here to work around that,
                                    // so sorting by that column works properly
                                    columnComp = new DataRangeSelect.DigitalStateStringComparerComparer(PropertyType.UserIntColumn, traceSet.Columns.First(x => x.ColumnType == DataType.Digital).States);
                                }
                                else
                                {
                                    columnComp = null;
                                }

                                // ToList runs the ranged sequence once, so it isn't evaluated
                                // again when rows are loaded below and when it is passed to
                                // createSource.
                                events = dataRange.SortAndRange(events, columnComp).ToList();     // Order and range the events
                                // dataRange.Count only presizes the table. Zero keeps the event
                                // count as the capacity.
                                if (dataRange.Count > 0)
                                {
                                    rowCount = dataRange.Count;
                                }
                            }
                        }

                        tableNumber++;
                        // newData is reused for every event: position restarts at zero and each
                        // loader overwrites its own slots, covering every table column.
                        // MinimumCapacity presizes row storage. BeginLoadData suspends
                        // notifications, index maintenance and constraints until EndLoadData.
                        var newData = new object[valueTable.Columns.Count];
                        valueTable.MinimumCapacity = rowCount;
                        valueTable.BeginLoadData();

                        foreach (Properties evt in events)
                        {
                            int position = 0;
                            foreach (var c in columnInfo)
                            {
                                c.LoadData(evt, newData, ref position);
                            }

                            // With true, LoadDataRow adds the row and accepts it, so it ends up
                            // Unchanged rather than Added.
                            valueTable.LoadDataRow(newData, true);
                        }

                        valueTable.EndLoadData();

                        // createSource receives this table's trace set, plus the interval trace
                        // set when one was merged. It also gets the merged event list before
                        // ranging and the sequence actually loaded; without a data range these two
                        // are the same list.
                        if (createSource != null)
                        {
                            TraceSetList sourceraceSetList = new TraceSetList();
                            sourceraceSetList.Add(traceSet);
                            if (intervalTraceSet != null)
                            {
                                // Append the original interval trace set that was replaced to accomodate the additional interval column.
                                sourceraceSetList.Add(intervalTraceSet);
                            }

                            createSource(sourceraceSetList, intEvents, events);
                        }
                    }
                }
            }
            else
            {
                #region Populating Single Table
                // Single-table layout: one table with a generated name. Its columns are the union
                // of every trace set's attribute properties and value columns. It gets one row per
                // trace-set group, or one row in total under forceSortedValues.
                DataTable valueTable = dataSet.Tables.Add();

                #region Single Table Tag Attributes
                foreach (TraceSet traceSet in traceSets)
                {
                    foreach (Property property in traceSet.Properties)
                    {
                        int propID = property.Descriptor;
                        string colName = ColumnNameFromPropertyType(propID, false);
                        // Attribute columns use non-snapshot naming and the same union and UTC
                        // pairing as the multiple-table layout.
                        if (colName.Length > 0 && !valueTable.Columns.Contains(colName))
                        {
                            DataColumn dc = new DataColumn();
                            dc.ColumnName = colName;
                            dc.DataType = DataTypeFromPropertyType(propID, false);
                            dc.AllowDBNull = true;
                            valueTable.Columns.Add(dc);
                            if (dc.DataType == typeof(DateTime))
                            {
                                dc = new DataColumn();
                                dc.ColumnName = "UTC" + colName;
                                dc.DataType = typeof(double);
                                dc.AllowDBNull = true;
                                valueTable.Columns.Add(dc);
                            }
                        }
                    }

                    foreach (Column column in traceSet.Columns)
                    {
                        // Value columns use snapshot naming, so error codes go to Value and
                        // StringValue, and user int and bool columns are typed double to share
                        // Value with floats. A property-22000 column whose trace-set name differs
                        // keeps that name: a column named "Avg" stays "Avg".
                        string colName = ColumnNameFromPropertyType(column.PropertyColumn, true);
                        if (colName.Length > 0)
                        {
                            DataColumn dc = new DataColumn();
                            dc.ColumnName = colName;
                            dc.DataType = DataTypeFromPropertyType(column.PropertyColumn, true);
                            if (column.PropertyColumn == 22000 && dc.ColumnName.CompareTo(column.Name) != 0)
                            {
                                dc.ColumnName = column.Name;
                            }

                            dc.AllowDBNull = true;
                            // The check uses the final name, so value columns repeated across
                            // trace sets, such as Value from several tags, become one shared
                            // column. Its UTC partner uses the looked-up name, not a renamed one.
                            if (!valueTable.Columns.Contains(dc.ColumnName))
                            {
                                valueTable.Columns.Add(dc);
                                if (dc.DataType == typeof(DateTime))
                                {
                                    dc = new DataColumn();
                                    dc.ColumnName = "UTC" + colName;
                                    dc.DataType = typeof(double);
                                    dc.AllowDBNull = true;
                                    valueTable.Columns.Add(dc);
                                }
                            }

                            // A digital value column also needs the shared StringValue column,
                            // which receives the state text while rows are built.
                            if (column.Category == ColumnCategory.Value && column.ColumnType == DataType.Digital && !valueTable.Columns.Contains("StringValue"))
                            {
                                dc = new DataColumn();
                                dc.ColumnName = "StringValue";
                                dc.DataType = typeof(string);
                                dc.AllowDBNull = true;
                                valueTable.Columns.Add(dc);
                            }
                        }
                    }
                }
                #region Create columns to handle missing values
                // Value always exists, even if no trace set maps a column to it. ServerName and
                // TagName are needed only when each group gets its own row, because the fallback
                // from the query spec name runs only then. TagName gets the default column type,
                // string.
                if (!valueTable.Columns.Contains("Value"))
                {
                    valueTable.Columns.Add("Value", typeof(double));
                }

                if (!forceSortedValues)
                {
                    if (!valueTable.Columns.Contains("ServerName"))
                    {
                        valueTable.Columns.Add("ServerName", typeof(string));
                    }

                    if (!valueTable.Columns.Contains("TagName"))
                    {
                        valueTable.Columns.Add("TagName");
                    }
                }
                #endregion

                // Same row scheme as the attribute table of the multiple-table layout: one shared
                // row added after the loop under forceSortedValues, otherwise one row per group.
                DataRow newRow = null;
                if (forceSortedValues)
                {
                    newRow = valueTable.NewRow();
                }

                foreach (var traceSetList in traceSets.SortTraceSetListByIndex())
                {
                    if (!forceSortedValues)
                    {
                        newRow = valueTable.NewRow();
                    }

                    // Every trace set in the group writes its attribute properties in turn, so a
                    // later trace set overwrites values an earlier one set.
                    foreach (var traceSet in traceSetList)
                    {
                        foreach (Property property in traceSet.Properties)
                        {
                            int propID = property.Descriptor;
                            string colName = ColumnNameFromPropertyType(propID, false);
                            if (colName.Length > 0)
                            {
                                var utcTimeValue = property.Value;
                                var convertedValue = CheckConvertFromPiTime(propID, utcTimeValue, timeZoneConverter);
                                newRow[colName] = convertedValue;
                                if (convertedValue is DateTime || convertedValue is DBNull)
                                {
                                    newRow["UTC" + colName] = utcTimeValue;
                                }
                            }
                        }
                    }

                    if (!forceSortedValues)
                    {
                        // The rest of the attributes, we are only taking from the first non-null new value we find when going through trace sets.
                        if (newRow["ServerName"] is DBNull || newRow["TagName"] is DBNull)
                        {
                            // Fallback taken from the first trace set's query spec name. The third
                            // '|' part is split on backslashes. If that gives exactly four pieces,
                            // the third is the server and the fourth the tag: two backslashes,
                            // srvA, a backslash and tagB split into "", "", "srvA" and "tagB". Any
                            // other shape leaves the server empty and uses the whole part as the
                            // tag. With fewer than three bar-separated parts, both cells stay
                            // DBNull.
                            string[] tagstuff = traceSetList[0].QuerySpecName.Split('|');
                            if (tagstuff.GetLength(0) >= 3)
                            {
                                string servtag = tagstuff[2];
                                var serverornamepionly = servtag.Split('\\');
                                string serverName, tagName;
                                if (serverornamepionly.Length == 4)
                                {
                                    serverName = serverornamepionly[2];
                                    tagName = serverornamepionly[3];
                                }
                                else
                                {
                                    serverName = string.Empty;
                                    tagName = servtag;
                                }

                                if (newRow["ServerName"] is DBNull)
                                {
                                    newRow["ServerName"] = serverName;
                                }

                                if (newRow["TagName"] is DBNull)
                                {
                                    newRow["TagName"] = tagName;
                                }
                            }
                        }
                    }

                    // Value cells come only from each trace set's last event. The first trace set
                    // in the group writes every column it has. Later ones fill Value, StringValue
                    // and Time only while those cells are DBNull, but overwrite all other columns.
                    // first turns false after the first trace set even when it has no events, so
                    // the next one then gets no unconditional write for those three columns.
                    bool first = true;
                    foreach (var traceSet in traceSetList)
                    {
                        if (traceSet.Events.Count > 0)
                        {
                            Properties evt = traceSet.Events[traceSet.Events.Count - 1];

                            foreach (Column column in traceSet.Columns)
                            {
                                int propID = column.PropertyColumn;
                                string colName = ColumnNameFromPropertyType(column.PropertyColumn, true);
                                if (colName.Length > 0)
                                {
                                    // Same rename as during column creation, so the value lands in
                                    // the column named after the trace-set column.
                                    if (propID == 22000 && colName.CompareTo(column.Name) != 0)
                                    {
                                        colName = column.Name;
                                    }

                                    bool overrideExistingEvent = first;
                                    if (!overrideExistingEvent)
                                    {
                                        if (colName == "Value")
                                        {
                                            overrideExistingEvent = newRow["Value"] is DBNull;
                                        }
                                        else if (colName == "StringValue")
                                        {
                                            overrideExistingEvent = newRow["StringValue"] is DBNull;
                                        }
                                        else if (colName == "Time")
                                        {
                                            overrideExistingEvent = newRow["Time"] is DBNull;
                                        }
                                        else
                                        {
                                            overrideExistingEvent = true;
                                        }
                                    }

                                    if (overrideExistingEvent)
                                    {
                                        // evt[propID] is null when the event lacks the property,
                                        // and the cell then keeps whatever an earlier trace set
                                        // wrote.
                                        Property eventProperty = evt[propID];
                                        if (eventProperty != null)
                                        {
                                            var utcTimeValue = eventProperty.Value;
                                            var convertedValue = CheckConvertFromPiTime(propID, utcTimeValue, timeZoneConverter);
                                            newRow[colName] = convertedValue;
                                            if (convertedValue is DateTime || convertedValue is DBNull)
                                            {
                                                // The UTC cell is written only while empty, so the
                                                // first trace set to supply a time keeps its number
                                                // even if a later one overwrites the local time.
                                                if (newRow["UTC" + colName] == DBNull.Value)
                                                {
                                                    newRow["UTC" + colName] = utcTimeValue;
                                                }
                                            }

                                            if (column.Category == ColumnCategory.Value && column.ColumnType == DataType.Digital)
                                            {
                                                // State text is looked up only for a boxed int raw
                                                // value. An int missing from the state map sets
                                                // StringValue to DBNull, and a non-int value leaves
                                                // StringValue untouched.
                                                var stateMap = State.CreateDictionary(column.States);
                                                string stateString;
                                                if (utcTimeValue is int)
                                                {
                                                    if (stateMap.TryGetValue((int)utcTimeValue, out stateString))
                                                    {
                                                        newRow["StringValue"] = stateString;
                                                    }
                                                    else
                                                    {
                                                        newRow["StringValue"] = DBNull.Value;
                                                    }
                                                }
                                            }
                                        }
                                    }
                                }
                            }
                        }

                        first = false;
                    }

                    if (!forceSortedValues)
                    {
                        valueTable.Rows.Add(newRow);
                    }
                }

                if (forceSortedValues)
                {
                    valueTable.Rows.Add(newRow);
                }
                #endregion
                #endregion
            }

            if (calculationMode)    // Fix up the summary traceSets to fit into the common table
            {
                // Runs after either layout and covers every table, including Tag Attributes. Only
                // the column names change; the data stays.
                foreach (DataTable table in dataSet.Tables)
                {
                    if (table.Columns.Contains("IntervalMinimum"))
                    {
                        table.Columns["IntervalMinimum"].ColumnName = "Minimum";
                    }

                    if (table.Columns.Contains("IntervalMaximum"))
                    {
                        table.Columns["IntervalMaximum"].ColumnName = "Maximum";
                    }
                }
            }

            // AcceptChanges leaves every row Unchanged, so GetChanges on the result reports
            // nothing pending.
            dataSet.AcceptChanges();
            return dataSet;
        }

        /// <summary>
        /// Adds (up to) one column to the DataTable for each value type provided.
        /// Will not add a column if the TraceSet doesn't provide the value.
        /// </summary>
        /// <param name="traceSet">The source TraceSet of the resulting value table</param>
        /// <param name="valueTable">The resulting table, will add up to one column per value type</param>
        private static void FillInDataSetTraceSetColumns(TraceSet traceSet, DataTable valueTable)
        {
            // Builds the table columns from the trace set's own column definitions. Any column
            // whose name is already taken is collected and removed from traceSet.Columns after the
            // loop, because a collection can't be changed while it is being enumerated. The
            // removal keeps the two lists in step: the non-PI loaders walk traceSet.Columns and
            // advance one table position per column, two for Time.
            List<Column> extraColumns = null;
            foreach (Column column in traceSet.Columns)
            {
                // As called here the table starts empty, so a name already present means a
                // repeated name within this trace set.
                if (valueTable.Columns.Contains(column.Name))
                {
                    if (extraColumns == null)
                    {
                        extraColumns = new List<Column>();
                    }

                    extraColumns.Add(column);
                }
                else if (column.ColumnType == DataType.Time)
                {
                    // A Time column needs both its own name and the UTC-prefixed name, so it also
                    // counts as a duplicate when only the UTC name is taken.
                    if (valueTable.Columns.Contains("UTC" + column.Name))
                    {
                        // have to handle this case specially because the original code didn't really handle
                        // a TraceSet containing a UTC column named the same as a Time column
                        if (extraColumns == null)
                        {
                            extraColumns = new List<Column>();
                        }

                        extraColumns.Add(column);
                    }
                    else
                    {
                        // A Time column takes two positions, local DateTime first and the
                        // unconverted double second, which the event loops match with an extra
                        // step.
                        valueTable.Columns.Add(column.Name, typeof(DateTime));
                        valueTable.Columns.Add("UTC" + column.Name, typeof(double));
                    }
                }
                else
                {
                    Type colType;
                    if (string.IsNullOrEmpty(column.OriginalType))
                    {
                        colType = column.ColumnType.GetDotNetType();
                    }
                    else
                    {
                        // OriginalType, when set, is resolved with Type.GetType, which returns
                        // null for a name it can't resolve. In that case the column falls back to
                        // the DataType mapping.
                        colType = Type.GetType(column.OriginalType);
                        if (colType == null)
                        {
                            colType = column.ColumnType.GetDotNetType();
                        }
                    }

                    valueTable.Columns.Add(column.Name, colType);
                }
            }

            // Remove the columns that already exist in the table from the trace set's columns
            if (extraColumns != null)
            {
                foreach (Column column in extraColumns) 
                {
                    // This changes the caller's TraceSet, so later code, including createSource,
                    // sees it without these columns.
                    traceSet.Columns.Remove(column);
                }
            }
        }

        /// <summary>
        /// Create a new DataSet from the trace sets using the supplied compression select as a filter
        /// </summary>
        /// <param name="traceSets">A TraceSets instance to convert</param>
        /// <param name="queryMode">Defines the type of data being returned (like RecordedPoints)</param>
        /// <param name="columns">Columns requested (may have an impact on description in some cases)</param>
        /// <param name="timeZoneConverter">Method to convert from UTC to local time, null if you don't want time conversion</param>
        /// <param name="createSource">This action (if not null) is called after the data filling is complete allowing the recording of additional source information</param>
        /// <param name="dataRangeSelect">The PI SDK Data Range objects used to range the results in the DataSet</param>
        /// <returns>The new DataSet instance</returns>
        [SuppressMessage("Microsoft.StyleCop.CSharp.MaintainabilityRules", "SA1408:ConditionalExpressionsMustDeclarePrecedence", Justification = "The precedence of the conditional expressions is clear.")]
        internal static DataSet CreateDataSetFromTraceSetsNonPI(TraceSetList traceSets, DataQueryMode queryMode, RequestedColumns columns, Func<double, DateTime> timeZoneConverter, Action<TraceSetList, IList<Properties>, IEnumerable<Properties>> createSource, DataRangeSelect[] dataRangeSelect)
        {
            // Builds from the first trace set only; any other trace set in the list is ignored. An
            // empty list gives a DataSet with no tables.
            var ret = new DataSet();

            if (traceSets.Count < 1)
            {
                return ret;
            }

            TraceSet traceSet = traceSets[0];

            // A null request is treated as an empty column list, which skips the single-column
            // Descriptor lookup.
            if (columns == null)
            {
                columns = new RequestedColumns();
            }

            // Multi-value modes produce a "Tag Attributes" table (omitted for raw values) plus a
            // "Table" with one row per event. Single-value modes produce one "Table" row that
            // combines the last event's values with Attribute columns.
            if (!queryMode.IsSingleValue())
            {
                if (queryMode != DataQueryMode.ModeRawValues)
                {
                    // The attribute columns are fixed rather than derived from the properties. The
                    // two error columns exist only when property 27 is present, and the same test
                    // guards writing them below.
                    DataTable attrTable = ret.Tables.Add("Tag Attributes");
                    attrTable.Columns.Add("StartTime", typeof(DateTime));
                    attrTable.Columns.Add("UTCStartTime", typeof(double));
                    attrTable.Columns.Add("EndTime", typeof(DateTime));
                    attrTable.Columns.Add("UTCEndTime", typeof(double));
                    attrTable.Columns.Add("CurrentTime", typeof(DateTime));
                    attrTable.Columns.Add("UTCCurrentTime", typeof(double));
                    attrTable.Columns.Add("Updating", typeof(int));
                    attrTable.Columns.Add("RelativeEndTime", typeof(int));
                    attrTable.Columns.Add("SteppedData", typeof(string));
                    attrTable.Columns.Add("Descriptor", typeof(string));
                    if (traceSet.Properties.GetPropertyValue(27) != null)
                    {
                        attrTable.Columns.Add("ErrorCode", typeof(double));
                        attrTable.Columns.Add("ErrorDescription", typeof(string));
                    }

                    DataRow row;
                    row = attrTable.NewRow();
                    // Properties 1, 2 and 20 go unconverted into the UTC columns. When a converter
                    // is given, they are also converted into StartTime, EndTime and CurrentTime.
                    // An exception from the converter is caught and leaves that local cell DBNull.
                    object propertyValue = traceSet.Properties.GetPropertyValue(1);
                    if (propertyValue != null)
                    {
                        row["UTCStartTime"] = propertyValue;
                        if (timeZoneConverter != null)
                        {
                            try
                            {
                                row["StartTime"] = timeZoneConverter((double)propertyValue);
                            }
                            catch
                            {
                            }
                        }
                    }

                    propertyValue = traceSet.Properties.GetPropertyValue(2);
                    if (propertyValue != null)
                    {
                        row["UTCEndTime"] = propertyValue;
                        if (timeZoneConverter != null)
                        {
                            try
                            {
                                row["EndTime"] = timeZoneConverter((double)propertyValue);
                            }
                            catch
                            {
                            }
                        }
                    }

                    propertyValue = traceSet.Properties.GetPropertyValue(20);
                    if (propertyValue != null)
                    {
                        row["UTCCurrentTime"] = propertyValue;
                        if (timeZoneConverter != null)
                        {
                            try
                            {
                                row["CurrentTime"] = timeZoneConverter((double)propertyValue);
                            }
                            catch
                            {
                            }
                        }
                    }

                    propertyValue = traceSet.Properties.GetPropertyValue(4);
                    if (propertyValue != null)
                    {
                        row["Updating"] = propertyValue;
                    }

                    propertyValue = traceSet.Properties.GetPropertyValue(68);
                    if (propertyValue != null)
                    {
                        row["RelativeEndTime"] = propertyValue;
                    }

                    propertyValue = traceSet.Properties.GetPropertyValue(11);
                    if (propertyValue != null)
                    {
                        row["SteppedData"] = propertyValue;
                    }

                    // With exactly one requested column, that column's non-empty Description fills
                    // Descriptor. Otherwise, or when the description is empty or the column isn't
                    // found, property 12 fills it if present.
                    if (columns.Count == 1)
                    {
                        Column c = traceSet.Columns[columns[0]];
                        if (c != null && c.Description != null && c.Description.Length > 0)
                        {
                            row["Descriptor"] = c.Description;
                        }
                    }

                    if (row["Descriptor"] == DBNull.Value)
                    {
                        propertyValue = traceSet.Properties.GetPropertyValue(12);
                        if (propertyValue != null)
                        {
                            row["Descriptor"] = propertyValue;
                        }
                    }

                    if (traceSet.Properties.GetPropertyValue(27) != null)
                    {
                        row["ErrorCode"] = traceSet.Properties.GetPropertyValue(27);
                        row["ErrorDescription"] = traceSet.Properties.GetPropertyValue(28);
                    }

                    attrTable.Rows.Add(row);
                }

                // Added after the attribute table when there is one, so "Table" holds the events
                // in every multi-value mode.
                var valTable = ret.Tables.Add("Table");

                // The table was just created, so this is zero and event columns start at position
                // 0.
                int columnsToCopy = valTable.Columns.Count; // column count before adding values columns

                // Must run before the load loop. It adds the table columns and also removes
                // duplicate-named columns from traceSet.Columns, and the loop's position counting
                // needs both lists to match.
                FillInDataSetTraceSetColumns(traceSet, valTable);

                IEnumerable<Properties> events = traceSet.Events;
                int rowCount = traceSet.Events.Count;
                if (dataRangeSelect.Length > 0)
                {
                    var dataRange = dataRangeSelect[0];     // Always use the first data range in the one table case
                    if (dataRange != null)
                    {
                        // The sort column is matched case-insensitively against the trace set's
                        // column names after duplicates were removed. The matched column's
                        // ColumnType and PropertyColumn choose the comparer, and no match gives a
                        // null comparer.
                        var comp = traceSet.Columns.FirstOrDefault(x => StringComparer.OrdinalIgnoreCase.Equals(x.Name, dataRange.SortColumn));
                        var columnComp = comp != null ? DataRangeSelect.GetComparer(comp.ColumnType, comp.PropertyColumn) : null;

                        events = dataRange.SortAndRange(traceSet.Events, columnComp).ToList();     // Order and range the events
                        if (dataRange.Count > 0)
                        {
                            rowCount = dataRange.Count;
                        }
                    }
                }

                valTable.MinimumCapacity = rowCount;
                valTable.BeginLoadData();

                foreach (Properties evt in events)
                {
                    DataRow row = valTable.NewRow();
                    // cpos walks the table columns in step with traceSet.Columns. A Time column
                    // uses two positions and advances both even when the event lacks the value.
                    // For columns Time and Value, Time's local value is at 0, its UTC number at 1
                    // and Value at 2.
                    int cpos = columnsToCopy;

                    foreach (Column eventColumn in traceSet.Columns)
                    {
                        int propID = eventColumn.PropertyColumn;

                        // A missing property leaves the cell DBNull, but cpos still advances.
                        object val = evt.GetPropertyValue(propID);
                        if (val != null)
                        {
                            if (eventColumn.ColumnType == DataType.Time)
                            {
                                if (timeZoneConverter != null)
                                {
                                    try
                                    {
                                        // Local time goes first and the unconverted double second,
                                        // matching FillInDataSetTraceSetColumns. A converter
                                        // exception is caught and the local cell stays DBNull.
                                        row[cpos] = timeZoneConverter((double)val);
                                    }
                                    catch
                                    {
                                    }
                                }

                                cpos++;

                                row[cpos] = val;
                            }
                            else if (eventColumn.ColumnType == DataType.TimeSpan)
                            {
                                // The value is taken as seconds: 90.0 becomes one minute thirty
                                // seconds.
                                row[cpos] = TimeSpan.FromSeconds((double)val);
                            }
                            else if (eventColumn.ColumnType != default(DataType))
                            {
                                // A column whose type is the default DataType still takes a
                                // position, but its cell stays DBNull.
                                row[cpos] = val;
                            }
                        }
                        else if (eventColumn.ColumnType == DataType.Time)
                        {
                            cpos++;
                        }

                        cpos++;
                    }

                    valTable.Rows.Add(row);
                }

                valTable.EndLoadData();

                // Here the list passed to createSource holds only the first trace set, and the
                // unranged argument is traceSet.Events itself.
                if (createSource != null)
                {
                    var sourceTraceSetList = new TraceSetList();
                    sourceTraceSetList.Add(traceSet);
                    createSource(sourceTraceSetList, traceSet.Events, events);
                }
            }
            else
            {
                // Event columns come first, from position zero, followed by the Attribute columns,
                // so cpos below counts only event columns. No DataRangeSelect is applied in this
                // branch.
                var valTable = ret.Tables.Add("Table");

                int columnsToCopy = valTable.Columns.Count; // column count before adding values columns

                FillInDataSetTraceSetColumns(traceSet, valTable);

                // When property 98 is present, the table gets an unconverted and a local
                // original-end-time column. Otherwise both column variables stay null, and every
                // use of them is guarded by the same null test on SummaryValue.
                object SummaryValue = traceSet.Properties.GetPropertyValue(98);
                var UTCStartTimeColumn = valTable.Columns.Add("UTCAttribute.StartTime", typeof(double));
                var UTCEndTimeColumn = valTable.Columns.Add("UTCAttribute.EndTime", typeof(double));
                var UTCCurrentTimeColumn = valTable.Columns.Add("UTCAttribute.CurrentTime", typeof(double));

                DataColumn UTCOriginalEndTimeColumn = SummaryValue != null ? valTable.Columns.Add("UTCAttribute.OrginalEndTime", typeof(double)) : null;

                var UpdatingColumn = valTable.Columns.Add("Attribute.Updating", typeof(int));
                var RelativeEndTimeColumn = valTable.Columns.Add("Attribute.RelativeEndTime", typeof(int));
                var SteppedDataColumn = valTable.Columns.Add("Attribute.SteppedData", typeof(string));
                var DescriptorColumn = valTable.Columns.Add("Attribute.Descriptor", typeof(string));
                var localStartTimeColumn = valTable.Columns.Add("Attribute.StartTime", typeof(DateTime));
                var localEndTimeColumn = valTable.Columns.Add("Attribute.EndTime", typeof(DateTime));
                var localCurrentTimeColumn = valTable.Columns.Add("Attribute.CurrentTime", typeof(DateTime));

                DataColumn LocalOriginalEndTimeColumn = SummaryValue != null ? valTable.Columns.Add("Attribute.OriginalEndTime", typeof(DateTime)) : null;

                // The error columns exist only when property 27 is set, and the row filling below
                // repeats that test before writing them.
                if (traceSet.Properties.GetPropertyValue(27) != null)
                {
                    valTable.Columns.Add("Attribute.ErrorCode", typeof(double));
                    valTable.Columns.Add("Attribute.ErrorDescription", typeof(string));
                }

                // The single row collects the attributes first, then the last event's values.
                DataRow row = valTable.NewRow();
                var tsStartTimeAttr = traceSet.Properties.GetPropertyValue(1);
                if (tsStartTimeAttr != null)
                {
                    row[UTCStartTimeColumn] = tsStartTimeAttr;
                }

                var tsEndTimeAttr = traceSet.Properties.GetPropertyValue(2);
                if (tsEndTimeAttr != null)
                {
                    row[UTCEndTimeColumn] = tsEndTimeAttr;
                }

                var tsCurrentTimeAttr = traceSet.Properties.GetPropertyValue(20);
                if (tsCurrentTimeAttr != null)
                {
                    row[UTCCurrentTimeColumn] = tsCurrentTimeAttr;
                }

                if (SummaryValue != null)
                {
                    row[UTCOriginalEndTimeColumn] = SummaryValue;
                }

                var tsUpdatingAttr = traceSet.Properties.GetPropertyValue(4);
                if (tsUpdatingAttr != null)
                {
                    row[UpdatingColumn] = tsUpdatingAttr;
                }

                tsUpdatingAttr = traceSet.Properties.GetPropertyValue(68);
                if (tsUpdatingAttr != null)
                {
                    row[RelativeEndTimeColumn] = tsUpdatingAttr;
                }

                // SteppedData defaults to "0" when property 11 is missing, whereas the multi-value
                // attribute table leaves it DBNull.
                tsUpdatingAttr = traceSet.Properties.GetPropertyValue(11);
                if (tsUpdatingAttr != null)
                {
                    row[SteppedDataColumn] = tsUpdatingAttr;
                }
                else
                {
                    row[SteppedDataColumn] = "0";
                }

                // Same Descriptor rule as the multi-value path: one requested column with a
                // non-empty description wins, otherwise property 12.
                if (columns.Count == 1)
                {
                    Column c = traceSet.Columns[columns[0]];
                    if (c != null && c.Description != null && c.Description.Length > 0)
                    {
                        row[DescriptorColumn] = c.Description;
                    }
                }

                if (row[DescriptorColumn] == DBNull.Value)
                {
                    object prop = traceSet.Properties.GetPropertyValue(12);
                    if (prop != null)
                    {
                        row[DescriptorColumn] = prop;
                    }
                }

                // Local times are filled only when there is a converter. Each conversion is tried
                // on its own, so one failing value doesn't stop the others.
                if (timeZoneConverter != null)
                {
                    if (tsStartTimeAttr != null)
                    {
                        try
                        {
                            row[localStartTimeColumn] = timeZoneConverter((double)tsStartTimeAttr);
                        }
                        catch
                        {
                        }
                    }

                    if (tsEndTimeAttr != null)
                    {
                        try
                        {
                            row[localEndTimeColumn] = timeZoneConverter((double)tsEndTimeAttr);
                        }
                        catch
                        {
                        }
                    }

                    if (tsCurrentTimeAttr != null)
                    {
                        try
                        {
                            row[localCurrentTimeColumn] = timeZoneConverter((double)tsCurrentTimeAttr);
                        }
                        catch
                        {
                        }
                    }

                    if (SummaryValue != null)
                    {
                        try
                        {
                            row[LocalOriginalEndTimeColumn] = timeZoneConverter((double)SummaryValue);
                        }
                        catch
                        {
                        }
                    }
                }

                if (traceSet.Properties.GetPropertyValue(27) != null)
                {
                    row["Attribute.ErrorCode"] = traceSet.Properties.GetPropertyValue(27);
                    row["Attribute.ErrorDescription"] = traceSet.Properties.GetPropertyValue(28);
                }

                // Only the last event feeds the row. With no events, the event columns stay DBNull
                // and the row still carries the attributes.
                if (traceSet.Events.Count > 0)
                {
                    Properties evt = traceSet.Events[traceSet.Events.Count - 1];
                    int cpos = columnsToCopy;

                    foreach (Column eventColumn in traceSet.Columns)
                    {
                        int propID = eventColumn.PropertyColumn;

                        object val = evt.GetPropertyValue(propID);
                        if (val != null)
                        {
                            if (eventColumn.ColumnType == DataType.Time)
                            {
                                if (timeZoneConverter != null)
                                {
                                    try
                                    {
                                        row[cpos] = timeZoneConverter((double)val);
                                    }
                                    catch
                                    {
                                    }
                                }

                                cpos++;

                                row[cpos] = val;
                            }
                            else if (eventColumn.ColumnType == DataType.TimeSpan)
                            {
                                row[cpos] = TimeSpan.FromSeconds((double)val);
                            }
                            else if (eventColumn.ColumnType != default(DataType))
                            {
                                row[cpos] = val;
                            }
                        }
                        else if (eventColumn.ColumnType == DataType.Time)
                        {
                            cpos++;
                        }

                        cpos++;
                    }
                }

                valTable.Rows.Add(row);
            }

            ret.AcceptChanges();
            return ret;
        }

        /// <summary>
        /// Create a new DataSet from the trace sets using the supplied compression select as a filter
        /// </summary>
        /// <param name="dataQuery">Data query instance containing query and result parameters</param>
        /// <param name="traceSets">A TraceSets instance to convert</param>
        /// <param name="timeZoneConverter">Method to convert from UTC to local time, null if you don't want time conversion</param>
        /// <param name="dataRangeSelect">The PI SDK Data Range objects used to range the results in the DataSet</param>
        /// <returns>The new DataSet instance</returns>
        public static DataSet CreateDataSetFromTraceSets(DataQuery dataQuery, TraceSetList traceSets, Func<double, DateTime> timeZoneConverter, params DataRangeSelect[] dataRangeSelect)
        {
            // Forwards with no createSource callback.
            return CreateDataSetFromTraceSets(dataQuery, traceSets, timeZoneConverter, null, dataRangeSelect);
        }

        /// <summary>
        /// Checks both arguments and chooses a builder from the first trace set. In every branch,
        /// SkipUtcToDateTimeConversion replaces the converter with null, and createSource and
        /// dataRangeSelect are passed through.
        /// </summary>
        public static DataSet CreateDataSetFromTraceSets(DataQuery dataQuery, TraceSetList traceSets, Func<double, DateTime> timeZoneConverter, Action<TraceSetList, IList<Properties>, IEnumerable<Properties>> createSource, params DataRangeSelect[] dataRangeSelect)
        {
            if (dataQuery == null)
            {
                throw new ArgumentNullException("dataQuery");
            }

            if (traceSets == null)
            {
                throw new ArgumentNullException("traceSets");
            }

            DataSet ret;

            // A non-zero int in property 62 of the first trace set selects the PI builder. It
            // builds multiple tables unless the query mode is single-value. An empty list skips
            // this test and ends in the non-PI builder, which returns an empty DataSet.
            bool isPIDs = traceSets.Count > 0 && traceSets[0].Properties.GetPropertyValue<int>(62, 0) != 0;
            if (isPIDs)
            {
                ret = CreateDataSetFromTraceSetsPI(traceSets, !dataQuery.QueryMode.IsSingleValue(), dataQuery.SkipUtcToDateTimeConversion ? null : timeZoneConverter, createSource, dataRangeSelect);
            }
            else 
            {
                // For raw values, property 28 on the first trace set is taken as an error message
                // and thrown as an ApplicationException before any DataSet is built. It is cast
                // directly, so it must be a string.
                if (dataQuery.QueryMode == DataQueryMode.ModeRawValues && traceSets.Count > 0 && traceSets[0].Properties.GetPropertyValue(28) != null)
                {
                    throw new ApplicationException((string)traceSets[0].Properties.GetPropertyValue(28));
                }

                // Failing that, a present property 9 also selects the PI builder. With neither,
                // the non-PI builder runs, and it alone receives the query mode and requested
                // columns.
                if (traceSets.Count > 0 && traceSets[0].Properties.GetPropertyValue(9) != null)
                {
                    ret = CreateDataSetFromTraceSetsPI(traceSets, !dataQuery.QueryMode.IsSingleValue(), dataQuery.SkipUtcToDateTimeConversion ? null : timeZoneConverter, createSource, dataRangeSelect);
                }
                else
                {
                    ret = CreateDataSetFromTraceSetsNonPI(traceSets, dataQuery.QueryMode, dataQuery.RequestedColumns, dataQuery.SkipUtcToDateTimeConversion ? null : timeZoneConverter, createSource, dataRangeSelect);
                }
            }

            return ret;
        }

        /// <summary>
        /// Loader for one trace-set column in the multiple-table layout. It keeps the property id,
        /// the table column name and a DataType. LoadData writes that column's one or two slots
        /// into a row array starting at position and moves position past them. Name and ColumnType
        /// are also used to find a DataRangeSelect sort column and choose its comparer.
        /// </summary>
        private abstract class ColumnInfo
        {
            public readonly int PropertyId;
            public readonly string Name;
            public readonly DataType ColumnType;

            public abstract void LoadData(Properties evt, object[] newDataArray, ref int position);

            public ColumnInfo(int propertyId, string name, DataType columnType)
            {
                PropertyId = propertyId;
                Name = name;
                ColumnType = columnType;
            }

            /// <summary>
            /// Adds table columns and returns the matching loader, or returns null and adds nothing
            /// when the property has no column name. A DateTime column is followed by a "UTC"
            /// double column and gets a TimeColumnInfo. A digital value column is followed by a
            /// StringValue column and gets a DigitalColumnInfo. Anything else gets a single column
            /// and a GenericColumnInfo. The UTC name is built from the looked-up name even when the
            /// value column took the trace-set name.
            /// </summary>
            public static ColumnInfo CreateFromColumn(Column column, DataColumnCollection tableColumns, bool snapshot, bool checkSummaries, Func<double, DateTime> timeZoneConverter)
            {
                ColumnInfo ret;
                var colName = ColumnNameFromPropertyType(column.PropertyColumn, snapshot);
                if (colName.Length > 0)
                {
                    var valueColumn = new DataColumn();
                    valueColumn.ColumnName = colName;
                    if (checkSummaries && column.PropertyColumn == 22000 && column.Name.CompareTo(valueColumn.ColumnName) != 0)
                    {
                        valueColumn.ColumnName = column.Name;
                    }

                    valueColumn.DataType = DataTypeFromPropertyType(column.PropertyColumn, false); // Never Snapshot
                    valueColumn.AllowDBNull = true;
                    tableColumns.Add(valueColumn);

                    if (valueColumn.DataType == typeof(DateTime))
                    {
                        ret = new TimeColumnInfo(column.PropertyColumn, valueColumn.ColumnName, timeZoneConverter);
                        valueColumn = new DataColumn();
                        valueColumn.ColumnName = "UTC" + colName;
                        valueColumn.DataType = typeof(double);
                        valueColumn.AllowDBNull = true;
                        tableColumns.Add(valueColumn);
                    }
                    else if (column.Category == ColumnCategory.Value && column.ColumnType == DataType.Digital)
                    {
                        var stateMap = State.CreateDictionary(column.States);
                        ret = new DigitalColumnInfo(column.PropertyColumn, valueColumn.ColumnName, stateMap);
                        valueColumn = new DataColumn();
                        // The companion column takes the UserStringColumn name and type, which the
                        // lookups map to StringValue as a string column.
                        valueColumn.ColumnName = ColumnNameFromPropertyType(PropertyType.UserStringColumn, false);
                        valueColumn.DataType = DataTypeFromPropertyType(PropertyType.UserStringColumn, false);
                        valueColumn.AllowDBNull = true;
                        tableColumns.Add(valueColumn);
                    }
                    else
                    {
                        ret = new GenericColumnInfo(column.PropertyColumn, valueColumn.ColumnName, column.ColumnType);
                    }
                }
                else
                {
                    ret = null;
                }

                return ret;
            }
        }

        /// <summary>
        /// Writes one slot: the event's value for PropertyId, or DBNull when the event lacks it.
        /// Also serves as the loader for the merged interval column and as the sort-name alias in
        /// extraColumns.
        /// </summary>
        private sealed class GenericColumnInfo : ColumnInfo
        {
            public GenericColumnInfo(int propertyId, string name, DataType columnType)
                : base(propertyId, name, columnType)
            {
            }

            public override void LoadData(Properties evt, object[] newDataArray, ref int position)
            {
                object val = evt.GetPropertyValue(PropertyId);
                if (val == null)
                {
                    val = DBNull.Value;
                }

                newDataArray[position++] = val;
            }
        }

        /// <summary>
        /// Writes two slots, local DateTime then the unconverted double, matching the two columns
        /// CreateFromColumn adds. Without a converter the local slot is DBNull, and a missing value
        /// gives DBNull in both. Its ColumnType is Float, which is what GetComparer receives when
        /// it is the sort column.
        /// </summary>
        private sealed class TimeColumnInfo : ColumnInfo
        {
            private Func<double, DateTime> TimeZoneConverter;

            public TimeColumnInfo(int propertyId, string name, Func<double, DateTime> timeZoneConverter)
                : base(propertyId, name, DataType.Float)
            {
                TimeZoneConverter = timeZoneConverter;
            }

            public override void LoadData(Properties evt, object[] newDataArray, ref int position)
            {
                object val = evt.GetPropertyValue(PropertyId);
                if (val != null)
                {
                    if (TimeZoneConverter == null)
                    {
                        newDataArray[position++] = DBNull.Value;
                    }
                    else
                    {
                        newDataArray[position++] = TimeZoneConverter((double)val);
                    }

                    newDataArray[position++] = val;
                }
                else
                {
                    newDataArray[position++] = DBNull.Value;
                    newDataArray[position++] = DBNull.Value;
                }
            }
        }

        /// <summary>
        /// Writes the raw state number and then its text from the state map. A value that isn't a
        /// boxed int gives DBNull in both slots. An int missing from the map keeps the number but
        /// gives DBNull text. Its ColumnType is Integer for comparer selection.
        /// </summary>
        private sealed class DigitalColumnInfo : ColumnInfo
        {
            private IDictionary<int, string> StateMap;

            public DigitalColumnInfo(int propertyId, string name, IDictionary<int, string> stateMap)
                : base(propertyId, name, DataType.Integer)
            {
                StateMap = stateMap;
            }

            public override void LoadData(Properties evt, object[] newDataArray, ref int position)
            {
                string state;
                object val = evt.GetPropertyValue(PropertyId);
                object sval;
                if (val is int)
                {
                    if (StateMap.TryGetValue((int)val, out state))
                    {
                        sval = state;
                    }
                    else
                    {
                        sval = DBNull.Value;
                    }
                }
                else
                {
                    val = DBNull.Value;
                    sval = DBNull.Value;
                }

                newDataArray[position++] = val;
                newDataArray[position++] = sval;
            }
        }
    }
}
