/*
 * Turns the time column of an AF table into event times and values for a table lookup data
 * reference. GetTimesFromTable selects rows with DataTable.Select filters. The filters are built
 * from the resolved filter expression, the input attribute values and time conditions. It converts
 * each row's time to UTC and merges the times with optional boundary times into a sorted, distinct
 * list, up to a maximum count. GetOutsideTimesFromTable and the prior and later outside value
 * methods find the nearest rows or input values just before or after a range and evaluate them
 * there. The public GetValue, BatchProcessGetValues and the outside value methods evaluate through
 * the private GetValue, which calls Calculate behind a guard against re-entry on the same thread
 * kept in a shared field.
 */
using System;
using System.Collections.Generic;
using System.Data;
using System.Globalization;
using System.Linq;
using System.Resources;
using System.Runtime.Serialization.Formatters;
using System.Security;
using System.Security.Permissions;
using System.Threading;
using System.Windows.Forms;
using OSIsoft.AF;
using OSIsoft.AF.Asset;
using OSIsoft.AF.Asset.DataReference;
using OSIsoft.AF.Asset.DataReference.Properties;
using OSIsoft.AF.Data;
using OSIsoft.AF.Time;
using OSIsoft.AF.UnitsOfMeasure;

namespace OSIsoft.AF.Asset.DataReference
{
    public partial class TableLookupDR : AFDataReference, ITableLookupContext
    {
        #region TimeConverter Stuff

        /// <summary>
        /// Returns the sorted, distinct UTC times at which the table has rows in timeRange, plus
        /// boundary times chosen by boundaryType. It returns null when there is no time column,
        /// DataTable or AFTable. With inputs, rows are selected in pieces between consecutive input
        /// event times, each piece using the filter built from the inputs at its start. A positive
        /// maxCount caps the list size, boundaries included, and sets countExceeded when rows or
        /// the end boundary had to be dropped. Zero or a negative value means no cap. countExceeded
        /// is only ever set to true here, never reset.
        /// </summary>
        static List<AFTime> GetTimesFromTable(TableLookupEvaluationConfiguration evalConfig, AFTimeRange timeRange, int maxCount, TableBoundaryType boundaryType, ref bool countExceeded)
        {
            TableLookupConfiguration config = evalConfig.Config;
            if (string.IsNullOrEmpty(config.TimeColumn))
                return null;

            DataTable localDataTable = evalConfig.DataTable;
            if (localDataTable == null)
                return null;

            AFTable aftable = evalConfig.Table;
            if (null == (AFObject)aftable)
                return null;

            // Zone of the time column, used below to convert boundaries and zone-aware row times
            // to UTC.
            AFTimeZone timeZone = GetTCTimeZone(aftable, config.TimeColumn);
            AFTime? tableStartLimitTime = null;
            AFTime? tableEndLimitTime = null;
            DataRow[] allFilteredRows = null;
            string filter = string.Empty;
            string filter2 = string.Empty;
            AFAttributeList inputAttributes = evalConfig.ResolvedConfig.InputParameters;

            // Interpolated uses the ends of the request range as boundaries. Outside looks for the
            // nearest table rows beyond each end. Inside adds no boundaries, so only the times of
            // rows in the range are returned.
            switch (boundaryType)
            {
                case TableBoundaryType.Interpolated:
                    tableStartLimitTime = timeRange.StartTime;
                    tableEndLimitTime = timeRange.EndTime;
                    break;
                case TableBoundaryType.Outside:
                    // With inputs, the start filter uses the input values at StartTime and the end
                    // filter uses those at EndTime. If an evaluation yields null, that filter
                    // stays empty and only the time condition applies.
                    if (inputAttributes.Count != 0)
                    {
                        var inputAttributesResult = EvaluateInputsForFiltering(inputAttributes, timeRange.StartTime);
                        if (inputAttributesResult != null)
                        {
                            filter = string.Format(CultureInfo.InvariantCulture, evalConfig.ResolvedConfig.FilterExpression, inputAttributesResult);
                        }

                        inputAttributesResult = EvaluateInputsForFiltering(inputAttributes, timeRange.EndTime);
                        if (inputAttributesResult != null)
                        {
                            filter2 = string.Format(CultureInfo.InvariantCulture, evalConfig.ResolvedConfig.FilterExpression, inputAttributesResult);
                        }
                    }

                    filter = AddTimeCondition(aftable, config.TimeColumn, filter, timeRange.StartTime, false, true);

                    filter2 = AddTimeCondition(aftable, config.TimeColumn, filter2, timeRange.EndTime, true, true);
                    try
                    {
                        // Descending order puts the latest matching row first, so row 0 is the
                        // candidate start boundary.
                        allFilteredRows = localDataTable.Select(filter, config.TimeColumn + " DESC");
                    }
                    catch (Exception ex)
                    {
                        throw new InvalidOperationException(string.Format(CultureInfo.CurrentCulture, "DataTable.Select({0}) has thrown an exception: {1}", filter, ex.Message));
                    }
                    DataRow[] outsideRows;
                    try
                    {
                        // Ascending order puts the earliest matching row first, the candidate end
                        // boundary.
                        outsideRows = localDataTable.Select(filter2, config.TimeColumn);
                    }
                    catch (Exception ex)
                    {
                        throw new InvalidOperationException(string.Format(CultureInfo.CurrentCulture, "DataTable.Select({0}) has thrown an exception: {1}", filter2, ex.Message));
                    }

                    // When no row is found beyond an end, the request's own end is used instead,
                    // so the Outside case always leaves both boundaries set.
                    if (allFilteredRows.GetLength(0) > 0)
                    {
                        // The boundary is the row's raw time value adjusted by ApplyTZToDateTime
                        // with the resolved zone. It is converted again from the column zone when
                        // it is added to the set below.
                        DateTime classicPriorTime = (DateTime)allFilteredRows[0][SafeRemoveBrackets(config.TimeColumn)];
                        tableStartLimitTime = ApplyTZToDateTime(evalConfig.ResolvedConfig.TimeZone, classicPriorTime);
                    }
                    else
                    {
                        tableStartLimitTime = timeRange.StartTime;
                    }

                    if (outsideRows.GetLength(0) > 0)
                    {
                        DateTime classicPriorTime = (DateTime)outsideRows[0][SafeRemoveBrackets(config.TimeColumn)];
                        tableEndLimitTime = ApplyTZToDateTime(evalConfig.ResolvedConfig.TimeZone, classicPriorTime);
                    }
                    else
                    {
                        tableEndLimitTime = timeRange.EndTime;
                    }

                    break;
                case TableBoundaryType.Inside:
                    break;
            }

            // build up a temporary has set for containing both raw recorded times and interpolated times
            HashSet<AFTime> hashSet = new HashSet<AFTime>();

            // The start boundary goes in before any row so that it counts toward maxCount. The set
            // absorbs a row whose time equals it.
            if (tableStartLimitTime.HasValue)
            {
                hashSet.Add(ConvertTCTimeToUTC(timeZone, tableStartLimitTime.Value));
            }

            // Resetting these lets the later null check tell whether the input-driven path already
            // gathered rows. filter2 is reused for the in-range query.
            allFilteredRows = null;
            filter2 = string.Empty;
            inputAttributes = evalConfig.ResolvedConfig.InputParameters;
            if (inputAttributes.Count != 0)
            {
                HashSet<AFTime> inputTimeSet = new HashSet<AFTime>();
                foreach (AFAttribute attribute in inputAttributes)
                {
                    // Every good value timestamp of any input in the range becomes a split point.
                    // Duplicates across inputs collapse in the set, and the sort gives ascending
                    // order.
                    AFValues inputValues = attribute.GetValues(timeRange, 0, null);
                    foreach (var value in inputValues)
                    {
                        if (value.IsGood)
                        {
                            inputTimeSet.Add(value.Timestamp);
                        }
                    }
                }
                List<AFTime> inputTimes = inputTimeSet.ToList();
                inputTimes.Sort();

                // With no good input values in the range, filter2 stays empty and allFilteredRows
                // stays null, so the fallback query below runs with an empty filter.
                if (inputTimes.Count > 0)
                {
                    List<DataRow> dataRows = new List<DataRow>();
                    object[] bulkEvalResults;

                    // Both branches produce one result per input time, aligned by index with
                    // inputTimes. An entry may be null, in which case that piece is skipped.
                    if (TableLookupDRConfig.isAF27SDKOrGreater > 0)
                    {
                        bulkEvalResults = BulkEvaluateInputsForFiltering(inputAttributes, inputTimes);
                    }
                    else
                    {
                        int i = 0;
                        bulkEvalResults = new object[inputTimes.Count];
                        foreach (AFTime t in inputTimes)
                        {
                            bulkEvalResults[i] = EvaluateInputsForFiltering(inputAttributes, t);
                            ++i;
                        }
                    }
                    // one less than count to avoid to AFTime i+1 out of range error
                    if (inputTimes.Count > 1)
                    {
                        for (int i = 0; i < inputTimes.Count - 1; i++)
                        {
                            // Example: input times 10:00, 11:00 and 12:00 give the pieces
                            // 10:00–11:00 and 11:00–12:00, each filtered with the values from its
                            // start. The last input time starts no piece of its own.
                            if (bulkEvalResults[i] != null)
                            {
                                filter2 = string.Format(CultureInfo.InvariantCulture, evalConfig.ResolvedConfig.FilterExpression, (string[])bulkEvalResults[i]);

                                // get a range that's exclusive on the high end so we don't do the next iteration's time twice
                                AFTimeRange iterationRange = new AFTimeRange(inputTimes[i], inputTimes[i + 1]);
                                filter2 = AddTimeRange(aftable, config.TimeColumn, filter2, iterationRange);

                                try
                                {
                                    allFilteredRows = localDataTable.Select(filter2, config.TimeColumn);
                                    foreach (var row in allFilteredRows)
                                    {
                                        dataRows.Add(row);
                                    }
                                }
                                catch (Exception ex)
                                {
                                    throw new InvalidOperationException(string.Format(CultureInfo.CurrentCulture, "DataTable.Select({0}) has thrown an exception: {1}", filter2, ex.Message));
                                }
                            }
                        }
                        // Even when no piece matched, this leaves an empty array rather than null,
                        // so the fallback query below is skipped.
                        allFilteredRows = dataRows.ToArray();
                    }
                    else
                    {
                        // one time in the calculation range - keep "filter" as what it was initially
                        filter2 = AddTimeRange(aftable, config.TimeColumn, bulkEvalResults[0] != null ? string.Format(CultureInfo.InvariantCulture, evalConfig.ResolvedConfig.FilterExpression, (string[])bulkEvalResults[0]) : string.Empty, timeRange);
                    }
                }
            }
            else
            {
                // if no input attribute, just get everything in the time range
                filter2 = AddTimeRange(aftable, config.TimeColumn, string.Empty, timeRange);
            }

            // allFilteredRows was assigned above if there are inputs, otherwise grab the rows here
            if (allFilteredRows == null)
            {
                try
                {
                    // Reached with no inputs, a single input time or no input times. Rows come
                    // back in ascending time order.
                    allFilteredRows = localDataTable.Select(filter2, config.TimeColumn);
                }
                catch (Exception ex)
                {
                    throw new InvalidOperationException(string.Format(CultureInfo.CurrentCulture, "DataTable.Select({0}) has thrown an exception: {1}", filter2, ex.Message));
                }
            }

            // handle the rows that are within the range if there are any
            foreach (var row in allFilteredRows)
            {
                // code to handle max values count
                if (maxCount > 0 && hashSet.Count >= maxCount)
                { // return only the first boundary row
                    // Example: maxCount 3 with a start boundary and rows at 10:00, 11:00 and 12:00
                    // keeps the boundary, 10:00 and 11:00, then stops here at the 12:00 row.
                    countExceeded = true;
                    break;
                }

                try
                {
                    // A cell that is not a DateTime, a DBNull included, makes this cast throw, and
                    // the catch below skips that row.
                    DateTime rowTime = (DateTime)row[SafeRemoveBrackets(config.TimeColumn)];
                    AFTime timeValue;
                    // With a resolved zone, unspecified times are read as wall-clock time in that
                    // zone, UTC times are kept and local ones go through the current AF zone.
                    // Without a resolved zone, unspecified times are tagged Local and other kinds
                    // are converted from the column's zone.
                    if (evalConfig.ResolvedConfig.TimeZone != null)
                    {
                        if (rowTime.Kind == DateTimeKind.Unspecified)
                        {
                            timeValue = evalConfig.ResolvedConfig.TimeZone.ToUniversalTime(Convert.ToDateTime(rowTime));
                        }
                        else if (rowTime.Kind == DateTimeKind.Utc)
                        {
                            timeValue = rowTime;
                        }
                        else
                        {
                            timeValue = AFTimeZone.CurrentAFTimeZone.ToUniversalTime(rowTime);
                        }
                    }
                    else
                    {
                        if (rowTime.Kind == DateTimeKind.Unspecified)
                        {
                            timeValue = (AFTime)DateTime.SpecifyKind(rowTime, DateTimeKind.Local);
                        }
                        else
                        {
                            timeValue = new AFTime(rowTime);
                            timeValue = ConvertTCTimeToUTC(timeZone, timeValue);
                        }
                    }

                    // add the actual timestamps
                    hashSet.Add(timeValue);
                }
                catch (Exception)
                { } // couldn't convert time to valid AFTime
            }

            // add the end range
            if (tableEndLimitTime.HasValue)
            {
                // Under a positive maxCount the end boundary is added only while there is room,
                // and is converted from the column's zone. With no limit it is always added, with
                // the same conversion.
                if (maxCount > 0)
                {
                    // Continuing the example above, the set already holds 3 times, so the end
                    // boundary is dropped and countExceeded is set.
                    if (hashSet.Count < maxCount)
                    {
                        hashSet.Add(ConvertTCTimeToUTC(timeZone, tableEndLimitTime.Value));
                    }
                    else
                    {
                        countExceeded = true;
                    }
                }
                else
                {
                    hashSet.Add(ConvertTCTimeToUTC(timeZone, tableEndLimitTime.Value));
                }
            }

            // The HashSet keeps no order, so the times are sorted again before returning.
            List<AFTime> retVal = new List<AFTime>(hashSet);
            retVal.Sort();
            return retVal;
        }

        /// <summary>
        /// Thin wrapper that takes the zone from ResolveTimeZone for the given table and column.
        /// </summary>
        private static AFTimeZone GetTCTimeZone(AFTable qdtable, string timeColumn)
        {
            return ResolveTimeZone(qdtable, timeColumn);
        }

        #endregion

        /// <summary>
        /// Evaluates the lookup for one time context with interpolation on. When the context is an
        /// AFTime, the result is stamped with that time, whatever timestamp the calculation gave
        /// it.
        /// </summary>
        public override AFValue GetValue(object context, object timeContext, AFAttributeList inputAttributes, AFValues inputValues)
        {
            AFValues vals = null;
            TableLookupResolvedConfiguration config = GetResolvedConfig(context, timeContext);
            TableLookupEvaluationConfiguration evalConfig = new TableLookupEvaluationConfiguration(config, timeContext);
            var result = GetValue(evalConfig, timeContext, inputAttributes, inputValues, true, ref vals);
            if (result != null)
            {
                if (timeContext != null && timeContext is AFTime tContext)
                {
                    if (result.Timestamp != tContext)
                    {
                        result.Timestamp = tContext;
                    }
                }
            }
            return result;
        }

        /// <summary>
        /// Forwards count, forward, exactMatch and inputTimeStamp to Calculate. values receives
        /// whatever Calculate fills in.
        /// </summary>
        AFValue GetValue(TableLookupEvaluationConfiguration evalConfig, object timeContext, AFAttributeList inputAttributes, AFValues inputValues, bool interpolateTimeValues, ref AFValues values, int count = -1, bool? forward = null, bool? exactMatch = null, AFTimeRange? bracketTimeRange = null, bool? valueTimeStamp = null, bool? inputTimeStamp = null)
        {
            // inGetValueThread is shared instance state. A thread that enters again while already
            // inside this method on the same instance gets the circular reference error instead of
            // recursing.
            if (inGetValueThread != null && inGetValueThread.Equals(Thread.CurrentThread))
            {
                throw new InvalidOperationException(string.Format(CultureInfo.CurrentCulture, Resources.ERR_CircularReference, Name));
            }

            try
            {
                inGetValueThread = Thread.CurrentThread;
                return Calculate(evalConfig, timeContext, inputValues, interpolateTimeValues, ref values, count, forward: forward, exactMatch: exactMatch, inputTimestamp: inputTimeStamp);
            }
            catch
            {
                // On any failure the loaded parameters are unloaded before the exception
                // propagates unchanged.
                UnloadParameters();
                throw;
            }
            finally
            {
                // Cleared on every exit, successful or not, so later calls pass the guard.
                inGetValueThread = null;
            }
        }

        /// <summary>
        /// Evaluates the lookup once per time in tableTimes and returns only the good results, in
        /// tableTimes order. Input values are fetched in one pass for all times and then split up
        /// per time.
        /// </summary>
        AFValues BatchProcessGetValues(TableLookupEvaluationConfiguration evalConfig, List<AFTime> tableTimes, AFAttributeList inputAttributes, bool interpolateTimeValues)
        {
            List<AFValues> transposedAFValues = null;

            // Get the AFValues for the Inputs of the Table
            if (inputAttributes != null && inputAttributes.Count > 0)
            {
                // Get the interpolated index values for all the Table LookUp input attributes
                var inputAttributeValues = GetTableInputInterpolatedValues(tableTimes, inputAttributes);

                // Each AFValues is a single column from each input attribute for multiple rows in time
                // here we will need transpose them so we have multiple AFValues with a single
                // row in time across all input columns
                transposedAFValues = TransposeInputValues(inputAttributeValues);
            }

            AFValues retVal = new AFValues();
            AFValues goodValues = new AFValues();

            // This does the actual retrieval by building and running a query for each row
            int count = tableTimes.Count;
            for (int i = 0; i < count; ++i)
            {
                // get the input values for this row
                AFValues inputValues = null;
                if (transposedAFValues != null)
                {
                    // Relies on the transposed list having one entry per table time, in the same
                    // order as tableTimes.
                    inputValues = transposedAFValues[i];
                }
                AFTime tableTime = tableTimes[i];
                AFValues vals = null;

                // Without interpolation an exact row match is requested. With interpolation the
                // choice is left to Calculate.
                bool? exactMatch = interpolateTimeValues ? null : (bool?)true;

                AFValue result = GetValue(evalConfig, tableTime, inputAttributes, inputValues, interpolateTimeValues, ref vals, count: 0, exactMatch: exactMatch);

                // test for prior rows
                if (!interpolateTimeValues && result != null && tableTime != result.Timestamp)
                {
                    // Without interpolation, a result stamped at a different time is discarded.
                    // Example: table time 10:00 answered with a row at 09:00 yields nothing for
                    // 10:00.
                    result = null;
                }

                // Missing or bad results are dropped, so the output can be shorter than
                // tableTimes.
                if (null != result && result.IsGood)
                {
                    goodValues.Add(result);
                }
            }

            foreach (AFValue av in goodValues)
            {
                retVal.Add(av);
            }
            return retVal;
        }


        /// <summary>
        /// Retrieves the rows and returns the Boundry Times in UTC.
        /// </summary>
        /// <param name="evalConfig">Evaluation configuration</param>
        /// <param name="timeRange">Time range</param>
        /// <param name="prior">True for the rows before the range; false for the rows after it.</param>
        /// <returns>Returns the times of the found rows; otherwise null.</returns>
        private static List<AFTime> GetOutsideTimesFromTable(TableLookupEvaluationConfiguration evalConfig, AFTimeRange timeRange, bool prior)
        {
            // Returns null when there is no time column, no DataTable or no matching row.
            // Otherwise it returns the converted time of each matching row, latest first for prior
            // and earliest first for later.
            if (string.IsNullOrEmpty(evalConfig.Config.TimeColumn))
                return null;

            DataTable localDataTable = evalConfig.DataTable;
            AFTable aftable = evalConfig.Table;

            if (localDataTable == null)
                return null;

            string timeColumn = evalConfig.Config.TimeColumn;
            AFTimeZone timeZone = GetTCTimeZone(evalConfig.Table, timeColumn);
            DataRow[] filteredRows = null;
            List<AFTime> retVal = null;

            AFAttributeList inputAttributes = evalConfig.ResolvedConfig.InputParameters;
            string filter = string.Empty;
            string filter2 = string.Empty;
            // With no filter expression, both filters start empty and only the time condition
            // applies. Without inputs the expression is used as it is. With inputs it is formatted
            // with the input values at StartTime for prior or at EndTime for later, and stays
            // empty if that evaluation returns null.
            if (evalConfig.ResolvedConfig.FilterExpression != null)
            {
                if (inputAttributes.Count == 0)
                {
                    filter = evalConfig.ResolvedConfig.FilterExpression;
                    filter2 = evalConfig.ResolvedConfig.FilterExpression;
                }
                else
                {
                    if (prior)
                    {
                        var inputAttributesResult = EvaluateInputsForFiltering(inputAttributes, timeRange.StartTime);
                        if (inputAttributesResult != null)
                        {
                            filter = string.Format(CultureInfo.InvariantCulture, evalConfig.ResolvedConfig.FilterExpression, inputAttributesResult);
                        }
                    }
                    else
                    {
                        var inputAttributesResult = EvaluateInputsForFiltering(inputAttributes, timeRange.EndTime);
                        if (inputAttributesResult != null)
                        {
                            filter2 = string.Format(CultureInfo.InvariantCulture, evalConfig.ResolvedConfig.FilterExpression, inputAttributesResult);
                        }
                    }

                }
            }

            // Prior
            if (prior)
            {
                // Sorted descending so the row nearest the start comes first.
                filter = AddTimeCondition(aftable, timeColumn, filter, timeRange.StartTime, false, true);
                try
                {
                    filteredRows = localDataTable.Select(filter, timeColumn + " DESC");
                }
                catch (Exception ex)
                {
                    throw new InvalidOperationException(string.Format(CultureInfo.CurrentCulture, "DataTable.Select({0}) has thrown an exception: {1}", filter, ex.Message));
                }
            }
            else // Later
            {
                // Sorted ascending so the row nearest the end comes first.
                filter2 = AddTimeCondition(aftable, timeColumn, filter2, timeRange.EndTime, true, true);
                try
                {
                    filteredRows = localDataTable.Select(filter2, timeColumn);
                }
                catch (Exception ex)
                {
                    throw new InvalidOperationException(string.Format(CultureInfo.CurrentCulture, "DataTable.Select({0}) has thrown an exception: {1}", filter2, ex.Message));
                }
            }

            if (filteredRows != null && filteredRows.GetLength(0) > 0)
            {
                retVal = new List<AFTime>();
                foreach (var row in filteredRows)
                {
                    try
                    {
                        // Uses the same time conversion as GetTimesFromTable. A row whose time
                        // can't be read or converted is skipped, so the returned list can be
                        // shorter than the rows found, or even empty.
                        DateTime rowTime = (DateTime)row[SafeRemoveBrackets(timeColumn)];
                        AFTime timeValue;
                        if (evalConfig.ResolvedConfig.TimeZone != null)
                        {
                            if (rowTime.Kind == DateTimeKind.Unspecified)
                            {
                                timeValue = evalConfig.ResolvedConfig.TimeZone.ToUniversalTime(Convert.ToDateTime(rowTime));
                            }
                            else if (rowTime.Kind == DateTimeKind.Utc)
                            {
                                timeValue = rowTime;

                            }
                            else
                            {
                                timeValue = AFTimeZone.CurrentAFTimeZone.ToUniversalTime(rowTime);
                            }
                        }
                        else
                        {
                            if (rowTime.Kind == DateTimeKind.Unspecified)
                            {
                                timeValue = (AFTime)DateTime.SpecifyKind(rowTime, DateTimeKind.Local);
                            }
                            else
                            {
                                timeValue = new AFTime(rowTime);
                                timeValue = ConvertTCTimeToUTC(timeZone, timeValue);
                            }
                        }

                        retVal.Add(timeValue);
                    }
                    catch (Exception)
                    { } // ignore it and continue
                }
            }
            return retVal;
        }

        /// <summary>
        /// Finds the value at or just before the start of timeRange. Without inputs it evaluates
        /// the table rows nearest the start. With inputs it evaluates the table at the latest input
        /// event at or before the start.
        /// </summary>
        private AFValue GetPriorOutsideValue(TableLookupEvaluationConfiguration evalConfig, AFTimeRange timeRange, AFAttributeList inputAttributes, AFValues[] inputValues)
        {
            AFTable localAFTable;

            localAFTable = evalConfig.Table;

            AFValue result = null;
            AFValues outVals = null;
            List<AFTime> boundaryTimes = null;
            TimeSpan convertToLocal;

            if (inputAttributes.Count == 0)
            {// Single Dimensional
                // Times arrive latest first, so the loop tries the nearest row and moves back in
                // time until it gets a good result at or before the start. If none qualifies, the
                // last attempted result, possibly null or bad, is returned.
                boundaryTimes = GetOutsideTimesFromTable(evalConfig, timeRange, true);
                if (boundaryTimes == null)
                {
                    return null; // this should never happen, but if it does...bad entry for this table
                }
                foreach (AFTime boundaryAFTime in boundaryTimes)
                {
                    convertToLocal = CalculateConvertToLocalOffset(localAFTable, boundaryAFTime);
                    // The offset from CalculateConvertToLocalOffset is added to the UTC boundary
                    // before the exact-match evaluation.
                    result = GetValue(evalConfig, boundaryAFTime + convertToLocal, null, null, false, ref outVals, count: 0, exactMatch: true, valueTimeStamp: true);

                    if (null != result && result.IsGood && result.Timestamp <= timeRange.StartTime)
                    {
                        break;
                    }
                }
            }
            else
            {// Multi-Dimensional
                // Across all inputs, only the single latest value at or before the start ends up
                // in tmpValues. Example: with a start of 10:00 and values at 09:00 and 09:30,
                // 09:30 is picked. If no value qualifies, priorTime stays AFTime.MinValue and
                // tmpValues stays empty.
                AFTime priorTime = AFTime.MinValue;
                AFValues tmpValues = new AFValues();
                // find the first item prior to the time range
                foreach (AFValues v in inputValues)
                {
                    foreach (AFValue av in v)
                    {
                        if (av.Timestamp <= timeRange.StartTime && av.Timestamp > priorTime)
                        {
                            tmpValues.Clear();
                            tmpValues.Add(av);
                            priorTime = av.Timestamp;
                        }
                    }
                }

                convertToLocal = CalculateConvertToLocalOffset(localAFTable, priorTime);
                result = GetValue(evalConfig, priorTime + convertToLocal, inputAttributes, tmpValues, true, ref outVals, count: 0, exactMatch: true, valueTimeStamp: true);
                // When a result is found, its timestamp is forced to the found input time.
                if (result != null)
                    result.Timestamp = priorTime + convertToLocal;
            }
            return result;
        }

        /// <summary>
        /// Mirror of GetPriorOutsideValue for the end of timeRange. It uses rows at or after
        /// EndTime, earliest first, or the earliest input event at or after EndTime.
        /// </summary>
        private AFValue GetLaterOutsideValue(TableLookupEvaluationConfiguration evalConfig, AFTimeRange timeRange, AFAttributeList inputAttributes, AFValues[] inputValues)
        {
            AFTable localAFTable;
            localAFTable = evalConfig.Table;

            AFValue result = null;
            AFValues outVals = null;
            List<AFTime> boundaryTimes = null;
            TimeSpan convertToLocal;

            if (inputAttributes.Count == 0)
            {// Single Dimensional
                // Tries the row nearest the end first and moves forward until it gets a good
                // result at or after the end. Otherwise the last attempted result is returned.
                boundaryTimes = GetOutsideTimesFromTable(evalConfig, timeRange, false);
                if (boundaryTimes == null)
                {
                    return null; // this should never happen, but if it does...bad entry for this table
                }
                foreach (AFTime boundaryAFTime in boundaryTimes)
                {
                    convertToLocal = CalculateConvertToLocalOffset(localAFTable, boundaryAFTime);
                    result = GetValue(evalConfig, boundaryAFTime + convertToLocal, null, null, false, ref outVals, count: 0, exactMatch: true, valueTimeStamp: true);

                    if (null != result && result.IsGood && result.Timestamp >= timeRange.EndTime)
                    {
                        break;
                    }
                }
            }
            else
            {// Multi-Dimensional
                // Across all inputs, only the earliest value at or after the end is kept. With
                // none, priorTime stays AFTime.MaxValue and tmpValues stays empty.
                AFTime priorTime = AFTime.MaxValue;
                AFValues tmpValues = new AFValues();
                // find the first item after the time range
                foreach (AFValues v in inputValues)
                {
                    foreach (AFValue av in v)
                    {
                        if (av.Timestamp >= timeRange.EndTime && av.Timestamp < priorTime)
                        {
                            tmpValues.Clear();
                            tmpValues.Add(av);
                            priorTime = av.Timestamp;
                        }
                    }
                }

                convertToLocal = CalculateConvertToLocalOffset(localAFTable, priorTime);
                result = GetValue(evalConfig, priorTime + convertToLocal, inputAttributes, tmpValues, true, ref outVals, count: 0, exactMatch: true, valueTimeStamp: true);

                // Unlike the prior case, the result keeps its own timestamp and is rejected when
                // it is missing or stamped before the end.
                if (result == null || result.Timestamp < timeRange.EndTime)
                {
                    return null;
                }
            }

            return result;
        }

        /// <summary>
        /// Evaluates over timeRange with interpolated boundaries through the evaluation overload,
        /// then pulls the first and last timestamps into the range. Example: range 08:00–09:00 with
        /// results at 07:45, 08:20 and 09:10 becomes 08:00, 08:20 and 09:00.
        /// </summary>
        public override AFValues GetValues(object context, AFTimeRange timeRange, int numberOfValues, AFAttributeList inputAttributes, AFValues[] inputValues)
        {
            TableLookupResolvedConfiguration config = GetResolvedConfig(context, timeRange);

            TableLookupEvaluationConfiguration evalConfig = new TableLookupEvaluationConfiguration(config, timeRange);

            AFValues resultValues = GetValues(evalConfig, false, context, timeRange, numberOfValues, inputAttributes, inputValues, TableBoundaryType.Interpolated, 0, true, null, 0, true);
            if (null != resultValues && resultValues.Count > 0)
            {
                if (resultValues[0].Timestamp < timeRange.StartTime)
                {
                    resultValues[0].Timestamp = timeRange.StartTime;
                }

                if (resultValues[resultValues.Count - 1].Timestamp > timeRange.EndTime)
                {
                    resultValues[resultValues.Count - 1].Timestamp = timeRange.EndTime;
                }
            }

            // Results are sorted by timestamp only when the table has a time column.
            if (!string.IsNullOrEmpty(config.Config.TimeColumn))
            {
                resultValues.Sort();
            }
            return resultValues;
        }
    }
}
