/*
 * Computes one AF value for a table-lookup data reference by building a DataTable filter from the
 * resolved configuration and querying the DataTable held in the evaluation configuration. Input
 * parameter values are fetched if needed, checked, turned into filter literals and placed into the
 * filter's format items. Time clauses are then added depending on whether the caller asks for
 * interpolation, an exact match, a count of values in one direction, or a time range. The finished
 * filter is scanned for TIMESERIES( and INTERPOLATE( markers, which pick time interpolation,
 * linear interpolation or bilinear interpolation; without them a Compute aggregate or a plain
 * Select runs. The result is stamped with latestTime, which starts at the table version's
 * effective date and can be moved by input timestamps, the requested time or matched rows; missing
 * and DBNull results become replacement values.
 */
using OSIsoft.AF.Asset;
using OSIsoft.AF.Data;
using OSIsoft.AF.EventFrame;
using OSIsoft.AF.PI;
using OSIsoft.AF.Time;
using OSIsoft.AF.UnitsOfMeasure;
using System;
using System.Data;
using System.Drawing.Design;
using System.Linq;
using System.Globalization;
using System.Resources;
using System.Text;
using OSIsoft.AF.Asset.DataReference.Properties;

namespace OSIsoft.AF.Asset.DataReference
{
  public partial class TableLookupDR : AFDataReference, ITableLookupContext
  {
    /// <summary>
    /// Returns one AFValue for timeContext, which the code handles as either an AFTime or an
    /// AFTimeRange. Several failures come back as calculation error values, but bad Select filters,
    /// time-column use on array attributes and incomplete bilinear data throw instead. The values
    /// collection is only appended to in the multi-row branch, where count, forward and the time
    /// column limit and stamp the extra rows; exactMatch and inputTimestamp only matter when a time
    /// column is configured.
    /// </summary>
    private AFValue Calculate(
        TableLookupEvaluationConfiguration evalConfig,
        Object timeContext, 
        AFValues inputValues,
        Boolean interpolateTimeValues,
        ref AFValues values,
        int count = -1,
        Boolean? forward=null,
        Boolean? exactMatch=null,
        Boolean? inputTimestamp = null
        )
    {
        // Every setting below is read from the resolved configuration, so this method never
        // resolves references itself and relies on the caller to have done so.
        TableLookupResolvedConfiguration rc = evalConfig.ResolvedConfig;
        string paramName = rc.Config.TimeColumn;
        // A non-empty time column turns on every time-aware path below: refetching input values,
        // time-column validation, the exact-match, count, interpolation and range clauses, and the
        // multi-row output.
        bool timedDataProvided = !String.IsNullOrEmpty(paramName);
        object context = rc.Context;
        string field = rc.Field;
        string orderBy = rc.OrderBy;
        AFAttributeList inputparams = rc.InputParameters;
        object[] inputParamsUOMs = rc.InputParameterUOMs;
        string filterExpression = rc.FilterExpression;
        // tableNow is the in-memory DataTable that every Select and Compute below runs against;
        // tab is only an alias used for the availability check.
        DataTable tableNow = evalConfig.DataTable;

        //inputValues have usually been supplied when the DR is contained in a PI Point or there are input parameters present
        if ((inputValues == null && inputparams.Count > 0) || (inputValues != null && inputValues.Count != inputparams.Count))
        {
            //we need to go back to the db to get data for input parameters if attribute as any with summary data type != none
            if (timedDataProvided)
                inputValues = GetTableInputValues(rc, timeContext);
            else
                throw new ArgumentException("Number of values does not match number of parameters.", "inputValues");
        }

        // By here inputValues either matches the input parameter count or was refetched through
        // GetTableInputValues, because a mismatch without a time column has already thrown. Arrays
        // are then refused when combined with a time column, and this throws rather than returning
        // an error value.
        if (Attribute.Type.IsArray && timedDataProvided)
            throw new ArgumentException("Array attributes are not supported with Time Column.");

        // An evaluation DataTable that is null, or empty while the AF table itself holds rows,
        // counts as unavailable. With 0 DataTable rows and 5 AF table rows the branch is taken;
        // with 0 rows in both, the query simply finds nothing and the missing replacement is
        // returned later.
        DataTable tab = tableNow;
        AFTable table = rc.Table;
        if ((tab == null) || (tab.Rows.Count <= 0 && table != null && table.Table != null && table.Table.Rows.Count > 0))
        {
            // Both outcomes of this branch are stamped with the time taken from the context, since
            // no row or table version is usable yet.
            AFTime usedTime = GetTimeFromTimeContext(timeContext);
            //Table doesn't exist, either because an error occurred or it wasn't configured
            if (table == null)
            {
                // The message tells the user whether no database table was set up at all or the
                // named table could not be loaded, and includes this attribute's path.
                string error;
                //No error, but not configured.
                if (rc.DatabaseTable == null)
                    error = String.Format(CultureInfo.CurrentCulture, Resources.ERR_NotConfigured, Path);
                else
                    error = String.Format(CultureInfo.CurrentCulture, Resources.ERR_TableNotAvailable, rc.DatabaseTable.Name, Path);
                // The table is not configured or not loaded, so an error value is returned instead
                // of a replacement value.
                return CommonDRHelper.CreateCalculationErrorValue(error, usedTime, null);
            }
            else
            {
                //Something went on with the evaluation, please return a bad value
                AFValue badValue = CreateMissingReplacementValue(rc, usedTime, timeContext);
                // The AF table exists but its DataTable was not produced, so the configured
                // missing-value replacement is used.
                return badValue;
            }
        }
        // 
        // latest version in database
        AFTime latestTime = table.Version.EffectiveDate;
        //validate time column
        if (timedDataProvided && !TimeColumnIsValid(evalConfig))
        {
            // The time column is checked before any filter is built, so an invalid column name
            // becomes an error value stamped with the context time instead of a Select exception.
            AFTime timeNow = GetTimeFromTimeContext(timeContext);
            return CommonDRHelper.CreateCalculationErrorValue(String.Format(CultureInfo.CurrentCulture, Resources.ERR_InvalidTimeColumn, paramName), timeNow, null);
        }
        //
        using (AFETWTraceWrapper.TraceRegion(ETWTraceLevel.Informational, ETWTraceKeywords.Data, "TableLookupDR.Calculate: {0}", evalConfig.Table.Name))
        {
            // selectString ends up as the full DataTable filter: the configured expression with
            // input literals filled in, time parameters substituted and, with a time column, a
            // time clause added.
            string selectString;
            //
            // We need to check for input parameters, if they exist create filter with input parameters
            //
            if (null == inputValues || inputValues.Count <= 0)
            {
                // Without input values the configured filter only needs its time parameters
                // resolved.
                selectString = SubstituteTimeParameters(filterExpression, context, timeContext, rc.TimeZone);

            }
            else
            {
                //
                //	Create array of values with the same length as the number of input parameters
                //	We need some logic to create a AFValues based on the PI Point attribute configured types
                //		note: we are already validating the input paramters and inputvalues match.
                //		
                //	Use this array to fill in paramters '?' in the where clause
                //
                string[] inputs = new string[inputValues.Count];

                // Each input value becomes a string literal; after the loop they fill the filter's
                // format items in order, so inputs[0] replaces {0}. The first bad input ends the
                // method with an error value, so no partial filter is ever run.
                for (int i = 0; i < inputValues.Count; i++)
                {
                    // The raw value is read once and used both for error text and for building the
                    // literal.
                    object inValue = inputValues[i].Value;
                    // A bad input makes the lookup meaningless, so the error names the parameter
                    // and passes along the input's own message or exception.
                    if (!inputValues[i].IsGood)
                    {
                        // The message form depends on what the bad value carries: an exception's
                        // message, a string, or nothing beyond the parameter name.
                        string error;
                        // display exception string or value only if error is not missing value
                        if (inValue is Exception)
                            error = String.Format(CultureInfo.CurrentCulture, Resources.ERR_DataNotAvailableMsg, inputparams[i].Name, ((Exception)inValue).Message);
                        else if (inValue is string)
                            error = String.Format(CultureInfo.CurrentCulture, Resources.ERR_DataNotAvailableMsg, inputparams[i].Name, (string)inValue);
                        else
                            error = String.Format(CultureInfo.CurrentCulture, Resources.ERR_DataNotAvailable, inputparams[i].Name);
                        // The error value keeps the failing input's timestamp, and an exception
                        // carried by the input is attached to it.
                        AFValue badValue = CommonDRHelper.CreateCalculationErrorValue(
                            error,
                            inputValues[i].Timestamp,
                            CommonDRHelper.AddItemToList<Exception>(null, inValue as Exception)
                        );
                        // Returning here skips every later input, so only the first bad parameter
                        // is reported.
                        return badValue;
                    }
                    //
                    //	if object is null, append empty string in a comma separated list, enclosed in parenthesis
                    //		(NULL) not supported by SQL 2000, NULL not producing desired results when null entered
                    //		this avoids the need to handle the object directly
                    if (inValue is null)
                        inputs[i] = "'" + string.Empty + "'";
                    // if the parameter is a datetime and has a UOM datatype of a AFTimeZone.  We need to parse the date time value with the correct tz value for the time string.
                    // if the parameter is a datetime and talbe has a TZ value we need to apply the table timezone for the parameter value and grab it is as a UTC date time value
                    // if the date is a date time and the table is set to convert to local we need to us the system TZ and get that value as a UTC date time value
                    else if (inValue is DateTime)
                    {
                        // Dates are converted to local text by the first rule that applies: the
                        // parameter's own time zone, then the table's time zone, then the current
                        // AF time zone when the table converts to local, otherwise an invariant
                        // conversion of the raw value; each literal is quoted.
                        if (inputParamsUOMs[i] is AFTimeZone)
                            inputs[i] = "'" + ((AFTimeZone)inputParamsUOMs[i]).ToLocalTime((DateTime)inValue).ToString(timeFormatTemplate, CultureInfo.InvariantCulture) + "'";
                        else if (TableTimeZone(table, false) != null)
                            inputs[i] = "'" + TableTimeZone(table, false).ToLocalTime((DateTime)inValue).ToString(timeFormatTemplate, CultureInfo.InvariantCulture) + "'";
                        else if (TableConvertToLocal(table))
                            inputs[i] = "'" + AFTimeZone.CurrentAFTimeZone.ToLocalTime((DateTime)inValue).ToString(timeFormatTemplate, CultureInfo.InvariantCulture) + "'";
                        else
                            inputs[i] = "'" + SafeConvert(inValue, CultureInfo.InvariantCulture) + "'";
                    }
                    else if (inputParamsUOMs[i] is UOM && inputValues[i].UOM != null)
                    {
                        //Create "proper" SQL literals based on the target data type.  We need to convert
                        //the value back to the target type. (ex: String -> Single SQL failures).
                        inputs[i] = "'" + Convert.ToString(((UOM)inputParamsUOMs[i]).Convert(inValue, inputValues[i].UOM), CultureInfo.InvariantCulture) + "'";
                    }
                    else
                    {
                        //Create "proper" SQL literals based on the returned data type -
                        //    If the type is known to be a Numeric/Boolean type, call ToString() directly.
                        //    For char, byte and char array let ADO.NET / OLE DB providers do the conversion
                        //We cannot determine type in the simple case

                        Type currType = inValue.GetType();
                        // The TypeCode range SByte to Double covers the integer types, Single and
                        // Double, and these are written unquoted, so an int 5 becomes 5. Boolean,
                        // Char, Decimal and strings fall outside it and are quoted, so "abc"
                        // becomes 'abc'.
                        TypeCode currTypeCode = Type.GetTypeCode(currType);
                        if (currType.IsPrimitive && currTypeCode >= TypeCode.SByte && currTypeCode <= TypeCode.Double)
                        {
                            // Unquoted numbers let the filter compare numerically against numeric
                            // columns.
                            inputs[i] = SafeConvert(inValue, CultureInfo.InvariantCulture);
                        }
                        else
                        {
                            // Everything else is quoted and left for the DataTable expression
                            // engine to convert.
                            inputs[i] = "'" + SafeConvert(inValue, CultureInfo.InvariantCulture) + "'";
                        }
                    }
                    // How inputs move latestTime depends on the time column. With one, an input's
                    // timestamp counts only when inputTimestamp is true. Without one, the newest
                    // input timestamp always wins, so a table effective at 10:00 with an input
                    // stamped 10:05 gives a result stamped 10:05.
                    if (!String.IsNullOrEmpty(paramName))
                    {
                        // by extension of a Single valued PI Point
                        if (null != inputTimestamp && inputTimestamp.Value && inputValues[i].Timestamp > latestTime)
                            latestTime = inputValues[i].Timestamp;
                    }
                    else
                    {
                        // Taking the latest of the table version and the inputs makes the result
                        // change time whenever any of its sources does.
                        if (inputValues[i].Timestamp > latestTime)
                            latestTime = inputValues[i].Timestamp;
                    }
                }
                //
                selectString = string.Format(CultureInfo.InvariantCulture, filterExpression, inputs);
            }
            // results stays null when nothing matches, which leads to the missing replacement
            // value at the end.
            object results = null;
            // Perform the query...

            if (String.IsNullOrEmpty(paramName))
            {
                // we are not doing any time related interpolation
                // just look for the parameter values and apply the filterExpression to the query and select the value.
                selectString = SubstituteTimeParameters(selectString, context, timeContext, rc.TimeZone);
            } 
            else
            {
                // The exact-match clause is added first, and the if/else that follows is separate
                // from it, so one of the count, interpolation or range clauses is still added
                // afterwards. Because exact match requires interpolateTimeValues to be false, that
                // extra clause is either the count clause or the time range.
                if (!interpolateTimeValues && exactMatch.HasValue && exactMatch.Value)
                {
                    //Only include a single match that is an exact match. Cannot be used with Interpolated Table Lookup. 
                    //Does not apply to the Evaluate method
                    selectString = AddTimeExactMatch(table, paramName, selectString, timeContext);
                    // Time-parameter substitution runs again after every clause is added, so the
                    // new clause goes through the same substitution as the rest of the filter.
                    selectString = SubstituteTimeParameters(selectString, context, timeContext, rc.TimeZone);
                    // An exact match at a single time is stamped with that requested time, not
                    // with the table version or input times.
                    if (timeContext is AFTime)
                        latestTime = (AFTime)timeContext;
                } 
                // The count clause is added only for a positive count with a known direction;
                // forward picks which side of the context time the rows must lie on.
                if (!interpolateTimeValues && count > 0 && forward.HasValue)
                {
                    // The final false argument is passed unchanged to AddTimeCondition; its
                    // meaning lives in that method.
                    selectString = AddTimeCondition(table, paramName, selectString, timeContext, forward.Value, false);
                    selectString = SubstituteTimeParameters(selectString, context, timeContext, rc.TimeZone);
                }
                else if (interpolateTimeValues)
                { //we are only interested in the one time we are doing interpolation for!
                    // For interpolation the filter is limited to the single time being
                    // interpolated, typically through a marker that the parsing below picks up.
                    selectString = AddTimeColumnInterpolation(table, paramName, selectString, timeContext);
                    selectString = SubstituteTimeParameters(selectString, context, timeContext, rc.TimeZone);
                    // Interpolated results are stamped with the requested time, replacing the
                    // version or input time.
                    latestTime = GetTimeFromTimeContext(timeContext);
                }
                else
                {
                    // With no count, direction or interpolation, rows are restricted to the time
                    // range of the context.
                    selectString = AddTimeRange(table, paramName, selectString, timeContext);
                    selectString = SubstituteTimeParameters(selectString, context, timeContext, rc.TimeZone);
                }
            }

            // do we need to perform interpolation check
            int intOpenIdx = selectString.IndexOf("INTERPOLATE(", StringComparison.OrdinalIgnoreCase);
            // The second search starts one character past the first match. If there is no first
            // match, intOpenIdx is -1, the search starts at 0 and also returns -1. A filter such
            // as "INTERPOLATE([P],5) AND INTERPOLATE([T],30)" sets both indexes and selects
            // bilinear interpolation.
            int intOpenSecondIdx = selectString.IndexOf("INTERPOLATE(", intOpenIdx + 1, StringComparison.OrdinalIgnoreCase);
            // A TIMESERIES( marker switches on the time-series interpolation branch below.
            int tsOpenIdx = selectString.IndexOf("TIMESERIES(", StringComparison.OrdinalIgnoreCase);
            // Time-series and value interpolation cannot be mixed in one filter, so any filter
            // with both markers is refused.
            if (tsOpenIdx >= 0 && intOpenIdx >= 0)
                return CommonDRHelper.CreateCalculationErrorValue(Resources.ERR_TimeSeriesInterpolate, latestTime, null);

            // need to evaluate other filter expression for TIMESERIES

            if (tsOpenIdx >= 0)
            {
                // determine TimeColumn ,TimeValue, and filterexpression
                int commaIdx = selectString.IndexOf("(", tsOpenIdx, StringComparison.OrdinalIgnoreCase);
                // commaIdx is actually the index of the opening parenthesis after TIMESERIES;
                // together with the comma and the closing parenthesis it splits the call into a
                // column and a target value, and each missing delimiter yields an error value
                // showing the filter.
                if (commaIdx < 0)
                    return CommonDRHelper.CreateCalculationErrorValue(
                        String.Format(CultureInfo.CurrentCulture, Resources.ERR_TimeSeries, selectString),
                        latestTime,
                        null
                        );
                // The first comma after the parenthesis ends the column argument, so column names
                // containing commas would split early.
                int commaSecondIdx = selectString.IndexOf(",", commaIdx, StringComparison.OrdinalIgnoreCase);
                if (commaSecondIdx < 0)
                    return CommonDRHelper.CreateCalculationErrorValue(
                        String.Format(CultureInfo.CurrentCulture, Resources.ERR_TimeSeries, selectString),
                        latestTime,
                        null
                        );
                // The first closing parenthesis after the comma ends the target, so the target
                // text cannot itself contain a parenthesis.
                int closeIdx = selectString.IndexOf(")", commaSecondIdx, StringComparison.OrdinalIgnoreCase);
                if (closeIdx < 0)
                    return CommonDRHelper.CreateCalculationErrorValue(
                        String.Format(CultureInfo.CurrentCulture, Resources.ERR_TimeSeries, selectString),
                        latestTime,
                        null
                        );

                // The marker call is rewritten into plain comparisons. For a filter P +
                // "TIMESERIES([T],X)" + S, filterBefore becomes P + "[T] >=X" + S and filterAfter
                // becomes P + "[T] <=X" + S, keeping the text on either side.
                string filterBefore = selectString.Substring(0, tsOpenIdx) + selectString.Substring(commaIdx + 1, commaSecondIdx - (commaIdx + 1)) + " >=" + selectString.Substring(commaSecondIdx + 1, closeIdx - (commaSecondIdx + 1));
                string filterAfter = selectString.Substring(0, tsOpenIdx) + selectString.Substring(commaIdx + 1, commaSecondIdx - (commaIdx + 1)) + " <=" + selectString.Substring(commaSecondIdx + 1, closeIdx - (commaSecondIdx + 1));
                var idx = 0;
                // openTag is the column name that FromDBString reads from the first argument; idx
                // is only an output of that call and is not used here.
                string openTag = FromDBString(selectString.Substring(commaIdx + 1, commaSecondIdx - (commaIdx + 1)), 0, out idx);
                // The trimmed target text is what Interpolate treats as the point to interpolate
                // at.
                string timeStampText = selectString.Substring(commaSecondIdx + 1, closeIdx - (commaSecondIdx + 1)).Trim();

                // sortExpr is the column converted back by ToDBString into the form the Select
                // sort argument takes.
                string sortExpr = ToDBString(openTag);
                // Any filter text after the closing parenthesis is kept on both filters so extra
                // conditions still apply.
                if (closeIdx + 1 < selectString.Length)
                {
                    filterBefore += selectString.Substring(closeIdx + 1);
                    filterAfter += selectString.Substring(closeIdx + 1);
                }

                // rowsBefore holds rows at or before the target and rowsAfter rows at or after it;
                // a row exactly at the target lands in both.
                DataRow[] rowsBefore;
                DataRow[] rowsAfter;
                try
                {
                    // Rows at or before the target, newest first, so element 0 is the nearest
                    // earlier row.
                    rowsBefore = tableNow.Select(filterAfter, sortExpr + " DESC");
                }
                catch (Exception e)
                {
                    // A Select failure is rethrown with the filter text included, so a malformed
                    // filter can be diagnosed from the message.
                    throw new InvalidOperationException(String.Format(CultureInfo.CurrentCulture, Resources.ERR_DataTableSelectException, filterAfter, e.Message));
                }

                try
                {
                    // Rows at or after the target, oldest first, so element 0 is the nearest later
                    // row.
                    rowsAfter = tableNow.Select(filterBefore, sortExpr);
                }
                catch (Exception e)
                {
                    // Same rethrow as above, for the at-or-after query.
                    throw new InvalidOperationException(String.Format(CultureInfo.CurrentCulture, Resources.ERR_DataTableSelectException, filterBefore, e.Message));
                }

                // With rows on both sides the field is interpolated between the two nearest rows,
                // using the time column values as the axis and the target text as the position.
                if (rowsBefore.Length != 0 && rowsAfter.Length != 0)
                {
                    results = Interpolate(
                        timeStampText,
                        rowsBefore[0][SafeRemoveBrackets(openTag)],
                        rowsAfter[0][SafeRemoveBrackets(openTag)],
                        rowsBefore[0][SafeRemoveBrackets(field)],
                        rowsAfter[0][SafeRemoveBrackets(field)]
                    );
                    // In Step mode the value is stamped with the earlier row's time, converted by
                    // GetTimestamp, instead of latestTime.
                    if (Step)
                        latestTime = GetTimestamp(table, (DateTime)rowsBefore[0][SafeRemoveBrackets(paramName)]);
                }
                else
                {
                    // With only earlier rows, the nearest earlier value is held and stamped with
                    // its row time; with only later rows nothing is returned and the missing
                    // replacement applies.
                    if (rowsBefore.Length != 0)
                    {
                        // The earlier row's own field is used as is, with no interpolation.
                        results = rowsBefore[0][SafeRemoveBrackets(field)];
                        latestTime = GetTimestamp(table, (DateTime)rowsBefore[0][SafeRemoveBrackets(paramName)]);
                    }
                }
                // results is still null here only when no row lay at or before the target.
                if (results == null)
                {//return Bad Value
                    // No row lay at or before the target, so the configured missing-value
                    // replacement is returned.
                    AFValue badValue = CreateMissingReplacementValue(rc, latestTime, timeContext);
                    return badValue;
                }
                else
                {
                    // A DBNull field, whether read directly or produced by interpolation, returns
                    // the configured null replacement rather than a value.
                    if ((DBNull.Value == results))
                    {//return Bad Value
                        AFValue nullValue = CreateNullReplacementValue(rc, latestTime, timeContext);
                        return nullValue;
                    }
                    // DateTime results, or any non-null result for a DateTime attribute, are
                    // shifted through ApplyTZToDateTime with the configured zone.
                    if ((results is DateTime) || (((Attribute).Type == typeof(DateTime)) && (results != DBNull.Value)))
                    {
                        DateTime gtm = Convert.ToDateTime(results);
                        // if the time zone is NOT set, the System timezone will be used
                        // if the time zone IS set, the table timezone will be used
                        results = ApplyTZToDateTime(rc.TimeZone, gtm);
                    }
                }
            }
            else if (intOpenIdx >= 0)
            {//are we finding a value of a column for a match of a condition?
                // A single INTERPOLATE( marker means a linear lookup on one numeric column; two
                // markers go to the bilinear branch.
                if (intOpenSecondIdx < 0)
                {
                    // Parsing follows the TIMESERIES case, with the parenthesis, the comma and the
                    // closing parenthesis as delimiters and an error value if any is missing.
                    int commaIdx = selectString.IndexOf("(", intOpenIdx, StringComparison.OrdinalIgnoreCase);
                    if (commaIdx < 0)
                        return CommonDRHelper.CreateCalculationErrorValue(
                            String.Format(CultureInfo.CurrentCulture, Resources.ERR_Interpolate, selectString),
                            latestTime,
                            null
                            );
                    // The column argument ends at the first comma, as in the TIMESERIES parsing.
                    int commaSecondIdx = selectString.IndexOf(",", commaIdx, StringComparison.OrdinalIgnoreCase);
                    if (commaSecondIdx < 0)
                        return CommonDRHelper.CreateCalculationErrorValue(
                            String.Format(CultureInfo.CurrentCulture, Resources.ERR_Interpolate, selectString),
                            latestTime,
                            null
                            );
                    // The target ends at the first closing parenthesis after that comma.
                    int closeIdx = selectString.IndexOf(")", commaSecondIdx, StringComparison.OrdinalIgnoreCase);
                    if (closeIdx < 0)
                        return CommonDRHelper.CreateCalculationErrorValue(
                            String.Format(CultureInfo.CurrentCulture, Resources.ERR_Interpolate, selectString),
                            latestTime,
                            null
                            );

                    // Single quotes are stripped from the target so a quoted number compares
                    // numerically: "INTERPOLATE([Temp],'25')" gives "[Temp]>=25" and "[Temp]<=25".
                    string filterBefore = selectString.Substring(0, intOpenIdx) + selectString.Substring(commaIdx + 1, commaSecondIdx - (commaIdx + 1)) + ">=" + selectString.Substring(commaSecondIdx + 1, closeIdx - (commaSecondIdx + 1)).Replace("'", "");
                    string filterAfter = selectString.Substring(0, intOpenIdx) + selectString.Substring(commaIdx + 1, commaSecondIdx - (commaIdx + 1)) + "<=" + selectString.Substring(commaSecondIdx + 1, closeIdx - (commaSecondIdx + 1)).Replace("'", "");
                    var idx = 0;
                    // The column name comes from FromDBString, as in the time-series case, and is
                    // used unchanged to index the matched rows.
                    string openTag = FromDBString(selectString.Substring(commaIdx + 1, commaSecondIdx - (commaIdx + 1)), 0, out idx);
                    // stampText keeps its quotes, since it is taken from the original text rather
                    // than the stripped filter.
                    string stampText = selectString.Substring(commaSecondIdx + 1, closeIdx - (commaSecondIdx + 1)).Trim();

                    // The column converted back by ToDBString sorts both queries, so element 0 is
                    // always the nearest row on that side.
                    string sortExpr = ToDBString(openTag);
                    // Trailing filter text after the marker is added to both filters.
                    if (closeIdx + 1 < selectString.Length)
                    {
                        filterBefore += selectString.Substring(closeIdx + 1);
                        filterAfter += selectString.Substring(closeIdx + 1);
                    }

                    // rowsBefore holds rows at or below the target and rowsAfter rows at or above
                    // it; an exact match appears in both.
                    DataRow[] rowsBefore;
                    DataRow[] rowsAfter;
                    try
                    {
                        // Rows at or below the target, highest first.
                        rowsBefore = tableNow.Select(filterAfter, sortExpr + " DESC");
                    }
                    catch (Exception e)
                    {
                        // Select failures are rethrown with the failing filter included.
                        throw new InvalidOperationException(String.Format(CultureInfo.CurrentCulture, Resources.ERR_DataTableSelectException, filterAfter, e.Message));
                    }
                    // The at-or-above query is wrapped the same way.
                    try
                    {
                        // Rows at or above the target, lowest first.
                        rowsAfter = tableNow.Select(filterBefore, sortExpr);
                    }
                    catch (Exception e)
                    {
                        throw new InvalidOperationException(String.Format(CultureInfo.CurrentCulture, Resources.ERR_DataTableSelectException, filterBefore, e.Message));
                    }

                    // Rows on both sides interpolate between the nearest neighbours. When all rows
                    // are on one side, the two nearest on that side go to Interpolate with the
                    // target outside their range: rows at 10 and 20 with target 25 give
                    // Interpolate(25, 20, 10, f(20), f(10)). A single row gives its value
                    // directly.
                    if (rowsBefore.Length != 0 && rowsAfter.Length != 0)
                    {
                        results = Interpolate(
                          stampText,
                          rowsBefore[0][openTag],
                          rowsAfter[0][openTag],
                          rowsBefore[0][field],
                          rowsAfter[0][field]
                        );
                    }
                    else if (rowsBefore.Length > 1)
                    {
                        results = Interpolate(
                          stampText,
                          rowsBefore[0][openTag],
                          rowsBefore[1][openTag],
                          rowsBefore[0][field],
                          rowsBefore[1][field]
                        );
                    }
                    else if (rowsAfter.Length > 1)
                    {
                        results = Interpolate(
                          stampText,
                          rowsAfter[0][openTag],
                          rowsAfter[1][openTag],
                          rowsAfter[0][field],
                          rowsAfter[1][field]
                        );
                    }
                    else if (rowsBefore.Length != 0)
                    {
                        // Only one row lies below the target and none above, so its value is used
                        // as is.
                        results = rowsBefore[0][field];
                    }
                    else if (rowsAfter.Length != 0)
                    {
                        // Only one row lies above the target and none below, so its value is used
                        // as is.
                        results = rowsAfter[0][field];
                    }
                    // Unlike the other branches, this check also excludes null, since no row may
                    // have matched and results can still be null here.
                    if ((results is DateTime) || (((Attribute).Type == typeof(DateTime)) && (results != null) && (results != DBNull.Value)))
                    {
                        DateTime gtm = Convert.ToDateTime(results);
                        // if the time zone is NOT set, the System timezone will be used
                        // if the time zone IS set, the table timezone will be used
                        results = ApplyTZToDateTime(rc.TimeZone, gtm);
                    }
                }
                else
                { //DATA PORTION OF BILINEAR INTERPOLATIONS
                    // Bilinear lookup: the first marker supplies the x column and target and the
                    // second the y column and target, each parsed with the same delimiters and
                    // error values as the single case.
                    int commaIdx = selectString.IndexOf("(", intOpenIdx, StringComparison.OrdinalIgnoreCase);
                    if (commaIdx < 0)
                        return CommonDRHelper.CreateCalculationErrorValue(
                            String.Format(CultureInfo.CurrentCulture, Resources.ERR_Interpolate, selectString),
                            latestTime,
                            null
                            );
                    int commaSecondIdx = selectString.IndexOf(",", commaIdx, StringComparison.OrdinalIgnoreCase);
                    if (commaSecondIdx < 0)
                        return CommonDRHelper.CreateCalculationErrorValue(
                            String.Format(CultureInfo.CurrentCulture, Resources.ERR_Interpolate, selectString),
                            latestTime,
                            null
                            );
                    int closeIdx = selectString.IndexOf(")", commaSecondIdx, StringComparison.OrdinalIgnoreCase);
                    if (closeIdx < 0)
                        return CommonDRHelper.CreateCalculationErrorValue(
                            String.Format(CultureInfo.CurrentCulture, Resources.ERR_Interpolate, selectString),
                            latestTime,
                            null
                            );

                    // The second marker's delimiters are searched from its own start index, so
                    // they cannot be confused with the first marker's.
                    int secondCommaIdx = selectString.IndexOf("(", intOpenSecondIdx, StringComparison.OrdinalIgnoreCase);
                    if (secondCommaIdx < 0)
                        return CommonDRHelper.CreateCalculationErrorValue(
                             String.Format(CultureInfo.CurrentCulture, Resources.ERR_Interpolate, selectString),
                             latestTime,
                             null
                             );
                    int secondCommaSecondIdx = selectString.IndexOf(",", secondCommaIdx, StringComparison.OrdinalIgnoreCase);
                    if (secondCommaSecondIdx < 0)
                        return CommonDRHelper.CreateCalculationErrorValue(
                             String.Format(CultureInfo.CurrentCulture, Resources.ERR_Interpolate, selectString),
                             latestTime,
                             null
                             );
                    int secondCloseIdx = selectString.IndexOf(")", secondCommaSecondIdx, StringComparison.OrdinalIgnoreCase);
                    if (secondCloseIdx < 0)
                        return CommonDRHelper.CreateCalculationErrorValue(
                             String.Format(CultureInfo.CurrentCulture, Resources.ERR_Interpolate, selectString),
                             latestTime,
                             null
                             );
                    // Four corner filters are built from the prefix, the two comparisons and the
                    // suffix; text between the two markers is dropped and replaced by " AND ".
                    // "INTERPOLATE([P],5) AND INTERPOLATE([T],30)" gives "[P] <=5 AND [T] <=30"
                    // here. Targets keep their quotes in this branch.
                    string filterBothBefore = selectString.Substring(0, intOpenIdx) + selectString.Substring(commaIdx + 1, commaSecondIdx - (commaIdx + 1))
                        + " <=" + selectString.Substring(commaSecondIdx + 1, closeIdx - (commaSecondIdx + 1))
                        + " AND " + selectString.Substring(secondCommaIdx + 1, secondCommaSecondIdx - (secondCommaIdx + 1))
                        + " <=" + selectString.Substring(secondCommaSecondIdx + 1, secondCloseIdx - (secondCommaSecondIdx + 1));
                    // Corner with x at or below its target and y at or above its target.
                    string filterBothAfter = selectString.Substring(0, intOpenIdx) + selectString.Substring(commaIdx + 1, commaSecondIdx - (commaIdx + 1))
                         + " <=" + selectString.Substring(commaSecondIdx + 1, closeIdx - (commaSecondIdx + 1))
                         + " AND " + selectString.Substring(secondCommaIdx + 1, secondCommaSecondIdx - (secondCommaIdx + 1))
                         + " >=" + selectString.Substring(secondCommaSecondIdx + 1, secondCloseIdx - (secondCommaSecondIdx + 1));
                    // Corner with x at or above its target and y at or below its target.
                    string filterBXBefore = selectString.Substring(0, intOpenIdx) + selectString.Substring(commaIdx + 1, commaSecondIdx - (commaIdx + 1))
                         + ">=" + selectString.Substring(commaSecondIdx + 1, closeIdx - (commaSecondIdx + 1))
                         + " AND " + selectString.Substring(secondCommaIdx + 1, secondCommaSecondIdx - (secondCommaIdx + 1))
                         + " <=" + selectString.Substring(secondCommaSecondIdx + 1, secondCloseIdx -(secondCommaSecondIdx + 1));
                    // Corner with both x and y at or above their targets.
                    string filterBXAfter = selectString.Substring(0, intOpenIdx) + selectString.Substring(commaIdx + 1, commaSecondIdx - (commaIdx + 1))
                          + " >=" + selectString.Substring(commaSecondIdx + 1, closeIdx - (commaSecondIdx + 1))
                          + " AND " + selectString.Substring(secondCommaIdx + 1, secondCommaSecondIdx - (secondCommaIdx + 1))
                          + ">=" + selectString.Substring(secondCommaSecondIdx + 1, secondCloseIdx - (secondCommaSecondIdx + 1));

                    var idx = 0;
                    // xBefore and yBefore are the x and y column names, used as row indexers
                    // below; xInterpolation and yInterpolation are the target texts.
                    string xBefore = FromDBString(selectString.Substring(commaIdx + 1, commaSecondIdx - (commaIdx + 1)), 0, out idx);
                    string xInterpolation = selectString.Substring(commaSecondIdx + 1, closeIdx - (commaSecondIdx + 1)).Trim();
                    string xSortExpr = ToDBString(xBefore);

                    string yBefore = FromDBString(selectString.Substring(secondCommaIdx + 1, secondCommaSecondIdx - (secondCommaIdx + 1)), 0, out idx);
                    string yInterpolation = selectString.Substring(secondCommaSecondIdx + 1, secondCloseIdx - (secondCommaSecondIdx + 1)).Trim();
                    string ySortExpr = ToDBString(yBefore);

                    // Suffix text after the second marker is added to all four corner filters.
                    if (secondCloseIdx + 1 < selectString.Length)
                    {
                        filterBothBefore += selectString.Substring(secondCloseIdx + 1);
                        filterBothAfter += selectString.Substring(secondCloseIdx + 1);
                        filterBXBefore += selectString.Substring(secondCloseIdx + 1);
                        filterBXAfter += selectString.Substring(secondCloseIdx + 1);
                    }

                    // The array names do not match the filter names: rowsBothBefore holds (x low,
                    // y low), rowsBXBefore (x low, y high), rowsBXAfter (x high, y low) and
                    // rowsBothAfter (x high, y high).
                    DataRow[] rowsBXBefore;
                    DataRow[] rowsBXAfter;
                    DataRow[] rowsBothBefore;
                    DataRow[] rowsBothAfter;
                    try
                    {
                        // Sorting x then y descending makes element 0 the nearest lower-left
                        // corner.
                        rowsBothBefore = tableNow.Select(filterBothBefore, xSortExpr + " DESC, " + ySortExpr + " DESC");
                    }
                    catch (Exception e)
                    {
                        throw new InvalidOperationException(String.Format(CultureInfo.CurrentCulture, Resources.ERR_DataTableSelectException, filterBothBefore, e.Message));
                    }
                    try
                    {
                        // x descending and y ascending picks the nearest corner with lower x and
                        // higher y.
                        rowsBXBefore = tableNow.Select(filterBothAfter, xSortExpr + " DESC, " + ySortExpr);
                    }
                    catch (Exception e)
                    {
                        throw new InvalidOperationException(String.Format(CultureInfo.CurrentCulture, Resources.ERR_DataTableSelectException, filterBothAfter, e.Message));
                    }
                    try
                    {
                        // x ascending and y descending picks the nearest corner with higher x and
                        // lower y.
                        rowsBXAfter = tableNow.Select(filterBXBefore, xSortExpr + " , " + ySortExpr + " DESC");
                    }
                    catch (Exception e)
                    {
                        throw new InvalidOperationException(String.Format(CultureInfo.CurrentCulture, Resources.ERR_DataTableSelectException, filterBXBefore, e.Message));
                    }
                    try
                    {
                        // Both ascending picks the nearest upper-right corner.
                        rowsBothAfter = tableNow.Select(filterBXAfter, xSortExpr + ", " + ySortExpr);
                    }
                    catch (Exception e)
                    {
                        throw new InvalidOperationException(String.Format(CultureInfo.CurrentCulture, Resources.ERR_DataTableSelectException, filterBXAfter, e.Message));
                    }

                    // All four corners must exist; otherwise no value is returned and the lookup
                    // throws.
                    if (rowsBothBefore.Length != 0 && rowsBXBefore.Length != 0 && rowsBXAfter.Length != 0 && rowsBothAfter.Length != 0)
                    {
                        // Targets and corner coordinates are all converted to double so they can
                        // be compared exactly below.
                        double x = ConvertValue(xInterpolation);
                        double y = ConvertValue(yInterpolation);
                        double xBeforeValue = ConvertValue(rowsBothBefore[0][xBefore]);
                        double yBeforeValue = ConvertValue(rowsBothBefore[0][yBefore]);
                        double xXAfterValue = ConvertValue(rowsBXBefore[0][xBefore]);
                        double yXAfterValue = ConvertValue(rowsBXBefore[0][yBefore]);
                        double xBXBeforeValue = ConvertValue(rowsBXAfter[0][xBefore]);
                        double yBXBeforeValue = ConvertValue(rowsBXAfter[0][yBefore]);
                        double xAfterValue = ConvertValue(rowsBothAfter[0][xBefore]);
                        double yAfterValue = ConvertValue(rowsBothAfter[0][yBefore]);

                        // Because the lower queries include equality, a target on a grid line
                        // matches a corner exactly. If x matches, the result is interpolated along
                        // y between the lower-left and upper-left corners; else if y matches,
                        // along x between the lower-left and lower-right corners.
                        if (xBeforeValue == x)
                        {
                            // Field values are converted to double here, so this path returns a
                            // number.
                            results = Interpolate(yInterpolation, yBeforeValue, yXAfterValue, ConvertValue(rowsBothBefore[0][field]), ConvertValue(rowsBXBefore[0][field]));
                        }
                        else if (yBeforeValue == y)
                        {
                            // Here the raw field values are passed unconverted, unlike the y-only
                            // case above.
                            results = Interpolate(xInterpolation, xBeforeValue, xBXBeforeValue, rowsBothBefore[0][field], rowsBXAfter[0][field]);
                        }
                        else if (xBeforeValue == xXAfterValue && yXAfterValue == yAfterValue && xBXBeforeValue == xAfterValue && yBeforeValue == yBXBeforeValue)
                        {
                            // Bilinear interpolation needs the four corners to form a rectangle.
                            // Corners (4,20), (4,40), (6,20) and (6,40) with target (5,30) pass
                            // every equality test and are blended by BilinearInterpolate.
                            results = BilinearInterpolate(ConvertValue(rowsBothBefore[0][field]), ConvertValue(rowsBXBefore[0][field]), ConvertValue(rowsBXAfter[0][field]), ConvertValue(rowsBothAfter[0][field]), xBeforeValue, xAfterValue, yBeforeValue, yAfterValue, x, y);
                        }
                        else
                        {
                            // Corners that do not share x and y coordinates pairwise, as on a
                            // ragged grid, are refused.
                            throw new InvalidOperationException(String.Format(CultureInfo.CurrentCulture, Resources.ERR_IrregularBilinearInterpolationNotSupported));
                        }

                    }
                    else
                    {
                        // Missing any corner throws rather than returning a missing replacement
                        // value.
                        throw new InvalidOperationException(String.Format(CultureInfo.CurrentCulture, Resources.ERR_InsufficientDataBilinearInterpolation));
                    }

                    // DateTime results are time-zone adjusted here, the same as in the other
                    // branches.
                    if ((results is DateTime) || (((Attribute).Type == typeof(DateTime)) && (results != DBNull.Value)))
                    {
                        DateTime gtm = Convert.ToDateTime(results);
                        // if the time zone is NOT set, the System timezone will be used
                        // if the time zone IS set, the table timezone will be used
                        results = ApplyTZToDateTime(rc.TimeZone, gtm);
                    }
                }
            }
            else
            {
                // A configured Computation runs a DataTable aggregate over the field for rows
                // matching the filter, so "Avg" with field Value computes Avg([Value]). An
                // aggregate such as Avg with no matching rows yields DBNull.Value, which becomes
                // the null replacement below.
                if (!string.IsNullOrEmpty(rc.Config.Computation))
                {//we are computing, say average(Value)
                    results = tableNow.Compute(rc.Config.Computation + "([" + field + "])", selectString);
                }
                else
                {// we are finding the  value of a column for a match of a condition only               
                    DataRow[] rows;
                    // Without an explicit order, matches are sorted by the configured time column,
                    // so element 0 is the earliest row.
                    if (string.IsNullOrEmpty(orderBy))
                    {
                        try
                        {
                            // The sort text is passed to Select as is.
                            rows = tableNow.Select(selectString, Config.TimeColumn);
                        }
                        catch (Exception e)
                        {
                            // Select failures are rethrown with the filter text included.
                            throw new InvalidOperationException(String.Format(CultureInfo.CurrentCulture, Resources.ERR_DataTableSelectException, selectString, e.Message));
                        }
                    }
                    else
                    {
                        try
                        {
                            // An explicit order decides which row counts as first.
                            rows = tableNow.Select(selectString, orderBy);
                        }
                        catch (Exception e)
                        {
                            throw new InvalidOperationException(String.Format(CultureInfo.CurrentCulture, Resources.ERR_DataTableSelectException, selectString, e.Message));
                        }
                    }

                    // Many rows are returned as an array when the attribute is an array but the
                    // field column is missing or not itself an array type, or when a time column
                    // is set, no interpolation is asked for and the caller passed a values
                    // collection.
                    if ((Attribute.Type.IsArray && (tableNow.Columns[field] == null || !tableNow.Columns[field].DataType.IsArray))
                        || (!interpolateTimeValues && !string.IsNullOrEmpty(paramName) && values != null))
                    //look for last interpolated value of a column
                    {
                        // Without a positive count there is no limit on how many rows go into
                        // values.
                        int valueCount = int.MaxValue;
                        if (count > 0)
                            valueCount = count;
                        // Forward or unlimited reads start at zero and add the first count rows:
                        // count 2 over 5 rows adds rows 0 and 1, then stops when resultsCount
                        // reaches 2.
                        int resultsCount = 0;
                        // For a backward read of count values, resultsCount starts negative so
                        // only the last count rows are added. For example, count=3 with 5 rows
                        // starts at -3, which skips rows 0 and 1.
                        if(count > 0 && forward.HasValue && !forward.Value)
                            resultsCount = count - rows.Length - 1;
                        // The array gets every matched row's field whatever the count, and it
                        // becomes the returned value.
                        Array withArray = System.Array.CreateInstance(typeof(object), rows.Length);
                        for (int i = 0; i < rows.Length; i++)
                        {
                            // Brackets are stripped from the field name before it indexes the row.
                            object row = rows[i][SafeRemoveBrackets(field)];
                            // DateTime fields are time-zone adjusted before they go into the array
                            // and into values.
                            if ((row is DateTime) || (((Attribute).Type == typeof(DateTime)) && (row != DBNull.Value)))
                            {
                                DateTime gtm = Convert.ToDateTime(row);
                                // if the time zone is set, the table timezone will be used
                                row = ApplyTZToDateTime(rc.TimeZone, gtm);
                            }
                            withArray.SetValue(row, i);
                            // Rows go into values only when the caller passed a collection and a
                            // time column exists, up to the count limit.
                            if (values != null && !string.IsNullOrEmpty(paramName) && resultsCount < valueCount)
                            {
                                resultsCount += 1;
                                // A negative resultsCount skips the row, which is how backward
                                // reads keep only the last rows.
                                if (resultsCount >= 0)
                                {
                                    // Each value starts from the row's field; a DBNull field is
                                    // swapped for the null replacement.
                                    AFValue value = new AFValue(row);
                                    if ((DBNull.Value == row))
                                    {
                                        // The null replacement takes latestTime here, but it is
                                        // re-stamped below with the row's own time.
                                        value = CreateNullReplacementValue(rc, latestTime, timeContext);
                                    }
                                    // The row's time column gives the value's timestamp; rows
                                    // whose time is null, DBNull or not a DateTime are left out of
                                    // values.
                                    object column = rows[i][SafeRemoveBrackets(paramName)];
                                    bool add = (column != null && column != DBNull.Value && column is DateTime);
                                    if (add)
                                    {
                                        if (column is DateTime)
                                        {
                                            // The row time gets the same zone adjustment as the
                                            // field values.
                                            column = ApplyTZToDateTime(rc.TimeZone, (DateTime)column);
                                        }
                                        // The timestamp is the zone-adjusted row time plus the
                                        // offset CalculateConvertToLocalOffset gives for the
                                        // context time, or for a range's start time. Other
                                        // contexts leave the offset at zero, and a failed
                                        // conversion drops the row instead of failing the call.
                                        try
                                        {
                                            AFTime t;
                                            TimeSpan tz = TimeSpan.Zero;
                                            if (timeContext is AFTime)
                                            {
                                                t = (AFTime)timeContext;
                                                tz = CalculateConvertToLocalOffset(table, t);
                                            }
                                            else if (timeContext is AFTimeRange)
                                            {
                                                t = ((AFTimeRange)timeContext).StartTime;
                                                tz = CalculateConvertToLocalOffset(table, t);
                                            }
                                            value.Timestamp = GetTimeFromObject(column) + tz;
                                        }
                                        catch (Exception e)
                                        {
                                            // A row whose time cannot be converted is silently
                                            // left out of values.
                                            add = false;
                                        }
                                    }
                                    if (add)
                                        values.Add(value);
                                }
                            }
                        }
                        // The full array is the result even when only some rows were added to
                        // values.
                        results = withArray;
                    }
                    else
                    {
                        // With no matches results stays null, and the missing replacement is
                        // returned below.
                        if (rows.Length != 0)
                        {
                            // Only the first row in sort order is used, and any further matches
                            // are ignored.
                            results = rows[0][SafeRemoveBrackets(field)];
                            if ((results is DateTime) || (((Attribute).Type == typeof(DateTime)) && (results != DBNull.Value)))
                            {
                                DateTime gtm = Convert.ToDateTime(results);
                                // if the time zone is NOT set, the System timezone will be used
                                // if the time zone IS set, the table timezone will be used
                                results = ApplyTZToDateTime(rc.TimeZone, gtm);
                            }
                        }
                    }
                }
            }
            // Every branch that found something ends here, stamped with latestTime in the
            // attribute's unit of measure.
            if (results != null)
            {
                AFValue value = null;
                // A DBNull result, from a row or from Compute, returns the configured null
                // replacement instead of a value.
                if ((DBNull.Value == results))
                {
                    value = CreateNullReplacementValue(rc, latestTime, timeContext);
                }
                else
                {//latestTime is Time stamp
                    // latestTime is the value's timestamp, set by the table version, inputs, the
                    // requested time or a matched row, depending on the path taken.
                    value = new AFValue(results, latestTime, UOM);
                }

                return value;
            }
            else
            {//return Bad Value
                // Nothing matched, so the missing replacement is stamped with the context time
                // instead of a table or input time.
                latestTime = GetTimeFromTimeContext(timeContext);
                AFValue badValue = CreateMissingReplacementValue(rc, latestTime, timeContext);
                return badValue;
            }
        }
    }

  }
}
