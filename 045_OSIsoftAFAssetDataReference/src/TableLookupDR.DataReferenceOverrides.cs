using OSIsoft.AF.Data;
using OSIsoft.AF.UnitsOfMeasure;
using OSIsoft.AF.UI;
using OSIsoft.AF.Time;
using System;
using System.Collections;
using System.Collections.Generic;
using System.ComponentModel;
using System.Data;
using System.Diagnostics.CodeAnalysis;
using System.Globalization;
using System.Linq;
using System.Text;
using System.Windows.Forms;
using OSIsoft.AF.Asset;
using OSIsoft.AF.Asset.DataReference;
using OSIsoft.AF.PI;



namespace OSIsoft.AF.Asset.DataReference
{
    ///<summary>
    ///<para>This plug-in retrieves the value of a field in a database table.</para>
    ///<para>Specifically, the Table Lookup performs a database query on a table or view within a defined database. This query searches for rows where input attribute values match specified search terms. The query result is the value in a specified column of the first row returned. The search terms can be a combination of logical operations and data-matching expressions and may reference other AF attributes within the hierarchy.</para>
    ///</summary>
    public partial class TableLookupDR : AFDataReference, ITableLookupContext
    {
        #region Span and Zero

        // Interpolate a value between a range of span and zero (value can be AFTime as well)
        private object Interpolate(object interpValue, object interpValueLow, object interpValueHigh, object resultValueLow, object resultValueHigh)
        {
            // All four bounds must be present. Any null makes the result undefined, so null is
            // returned rather than the low result.
            if ((interpValueLow == null) ||
                (interpValueHigh == null) ||
                (resultValueLow == null) ||
                (resultValueHigh == null))
            // nothing to interpolate; bad interpolation result otherwise
            {
                return null;
            }

            double interpKey = 0.0;
            double interpKeyLow = 0.0;
            double interpKeyHigh = 0.0;
            double interpResultLow = 0.0;
            double interpResultHigh = 0.0;
            double result;

            try
            {
                // Step mode never blends values. It always returns the low row's result, even when
                // the key matches the high row.
                if (Step)
                {
                    return resultValueLow;
                }

                // A key given as a quoted literal ('x') or a date literal (#x#) has its delimiters
                // and inner whitespace removed before conversion. Any other string is passed on
                // unchanged.
                string intValue = interpValue as string;
                if (intValue != null)
                {
                    string key = intValue.Trim();

                    if (key.StartsWith("\'", StringComparison.Ordinal) && key.EndsWith("\'", StringComparison.Ordinal))
                    {
                        interpValue = key.Substring(1, key.Length - 2).Trim();
                    }
                    else if (key.StartsWith("#", StringComparison.Ordinal) && key.EndsWith("#", StringComparison.Ordinal))
                    {
                        interpValue = key.Substring(1, key.Length - 2).Trim();
                    }
                }

                try
                {
                    // The key is coerced to the low bound's type so that a string such as "5" or a
                    // date text lines up with numeric or time bounds. If the coercion fails, the
                    // key is left as it is, and ConvertValue below decides whether the whole
                    // interpolation falls back to the low result.
                    interpValue = Convert.ChangeType(interpValue, interpValueLow.GetType(), CultureInfo.InvariantCulture);
                }
                catch
                {
                    // ignore
                }

                interpKey = ConvertValue(interpValue);
                interpKeyLow = ConvertValue(interpValueLow);
                interpKeyHigh = ConvertValue(interpValueHigh);
                interpResultLow = ConvertValue(resultValueLow);
                interpResultHigh = ConvertValue(resultValueHigh);
            }
            catch
            {
                // bad conversion; bad interpolation result
                return resultValueLow;
            }

            // A zero key range would divide by zero. Equal results mean every point on the line is
            // the low result, so the low result is returned without computing.
            if (interpKeyLow == interpKeyHigh ||
                interpResultLow == interpResultHigh)
            // nothing to calculate; bad interpolation result otherwise
            {
                return resultValueLow;
            }

            // Dev Note regarding interpretation of interpResultLow and interpResultHigh for large values:
            // interpResultLow and interpResultHigh are double representations of potentially very large magnitude numbers
            // this is necessary because of the situation when trying to interpolate between two times which are the representation as the number of ticks since 1-1-1
            // in such a situation interpResultLow and interpResultHigh are in the > 10^18 range and you might lose
            // precision when you want to calculate the result.  To avoid this, the result is calculated as a fraction
            try
            {
                // The slope is taken first from differences, and only then scaled and offset. For
                // example, a low key of 0, a high key of 10, and results of 100 and 200 give a
                // slope of 10. A key of 4 then gives 10 * 4 + 100 = 140.
                double fraction = (interpResultHigh - interpResultLow) / (interpKeyHigh - interpKeyLow);
                result = fraction * (interpKey - interpKeyLow) + interpResultLow;
            }
            catch
            {
                result = 0;
            }

            // return requested type
            if (resultValueLow is DateTime)
            {
                // DateTime results are rebuilt from the interpolated tick count, keeping the low
                // bound's Kind so that UTC and local values are not mixed. The cast to long
                // truncates any fractional tick.
                return new DateTime((long)result, ((DateTime)resultValueLow).Kind);
            }
            if (resultValueLow is AFTime)
            {
                return new AFTime(result);
            }
            else
            {
                return result;
            }
        }

        /// <summary>
        /// This maps a value onto a double axis. DateTime becomes ticks, AFTime becomes UTC
        /// seconds, and anything else goes through an invariant-culture numeric conversion, which
        /// throws for text that is not a number.
        /// </summary>
        private static double ConvertValue(object value)
        {
            if (value is DateTime)
            {
                return ((DateTime)value).Ticks;
            }
            else if (value is AFTime)
            {
                return (double)((AFTime)value).UtcSeconds;
            }
            else
            {
                return Convert.ToDouble(value, CultureInfo.InvariantCulture);
            }
        }
        #endregion

        #region Choose Normal

        /// <summary>
        /// Gets the supported contexts.
        /// </summary>
        ///<value>The supported contexts.</value>
        public override AFDataReferenceContext SupportedContexts
        {
            get { return AFDataReferenceContext.All; }
        }

        /// <summary>
        /// Gets the supported AFDataReferenceMethod methods.
        /// </summary>
        ///<value>An AFDataReferenceMethod enumeration value.</value>
        public override AFDataReferenceMethod SupportedMethods
        {
            get { return AFDataReferenceMethod.GetValue | AFDataReferenceMethod.GenericGetValue | AFDataReferenceMethod.GetValues; }
        }

        /// <summary>
        /// Gets the supported AFData method calls.
        /// </summary>
        ///<value>An AFDataMethods enumeration value.</value>
        public override AFDataMethods SupportedDataMethods
        {
            get
            {
                // This is the base set of data methods that is always advertised. The bits added
                // below depend on whether a time column is configured.
                AFDataMethods methods = (AFDataMethods)0x32F7;

                try
                {
                    if (!string.IsNullOrEmpty(TimeColumn))
                    {
                        // With a time column, the time-based bits are added instead of the base
                        // class defaults, and the cached-input check is skipped.
                        methods |= (AFDataMethods)0x3000000;
                    }
                    else
                    {
                        methods |= base.DefaultSupportedDataMethods;
                        var drCheckConfigCache = _contextFreeResolvedConfig;
                        AFAttributeList cachedInputs;
                        // The check only runs when the context-free configuration is cached and
                        // its inputs are known. When they are unknown, the default methods are
                        // left as they are.
                        if (drCheckConfigCache != null && drCheckConfigCache.TryGetCachedInputAttributes(out cachedInputs))
                        {
                            if ((cachedInputs == null) || (cachedInputs.Count == 0))
                            {
                                // With no input attributes, this bit is removed from the
                                // advertised methods.
                                methods &= ~AFDataMethods.DataPipe;
                            }
                        }
                    }
                }
                catch
                {
                    // just ignore if something unexpected
                }

                return methods;
            }
        }

        /// <summary>
        /// Determines whether the specified data method is supported.
        /// </summary>
        protected override bool? IsSupportedDataMethod(AFDataMethods dataMethod)
        {
            const AFDataMethods AllowedMask = (AFDataMethods)0x32F7;
            const AFDataMethods TimeColumnMask = (AFDataMethods)0x3000000;
            // Any bit outside both masks is rejected at once, without consulting the base class.
            const AFDataMethods NotAllowedMask = ~(AllowedMask | TimeColumnMask);

            if ((dataMethod & NotAllowedMask) != 0)
            {
                return false;
            }

            // A request made only of base-mask bits is accepted here. Anything that carries
            // time-column bits is left for the base class to decide.
            if ((dataMethod & (~AllowedMask)) == 0)
            {
                return true;
            }

            return base.IsSupportedDataMethod(dataMethod);
        }

        #endregion



        #region Configuration



        #region Configuration Property Accessors

        /// <summary>
        /// Gets or sets a value indicating whether the data reference has been configured.
        /// </summary>
        ///<value>Boolean value.</value>
        public override bool IsConfigured
        {
            get
            {
                // The reference counts as configured as soon as any one of these parts is set,
                // even if the others are still empty.
                return !string.IsNullOrEmpty(Field) ||
                       !string.IsNullOrEmpty(Table) ||
                       !string.IsNullOrEmpty(Filter) ||
                       !string.IsNullOrEmpty(OrderBy)
                    ;
            }
        }

        internal TableLookupConfiguration Config
        {
            get { return _config; }

            set
            {
                // Assigning the same instance does nothing, so the cache is kept and no save is
                // triggered.
                if (!ReferenceEquals(_config, value))
                {
                    if (value == null)
                    {
                        // Null is replaced by the default configuration, so Config is never null
                        // after an assignment.
                        value = TableLookupConfiguration.Default;
                    }

                    _config = value;
                    // Resolution depends on the configuration, so the cached resolution must be
                    // dropped whenever the configuration changes.
                    _contextFreeResolvedConfig = null;
                    SaveConfigChangesWithSuspendCheck();
                }
            }
        }

        private TableLookupResolvedConfiguration ContextFreeResolvedConfig
        {
            get
            {
                return GetResolvedConfig(null, null);
            }
        }

        private TableLookupResolvedConfiguration GetResolvedConfig(object context, object timeContext)
        {
            TableLookupResolvedConfiguration resolvedConfig = _contextFreeResolvedConfig;
            if (resolvedConfig != null)
            {
                // A stale cache is cleared and then resolved again below, even when it would have
                // matched this context.
                if (resolvedConfig.IsStale)
                {
                    _contextFreeResolvedConfig = null;
                }
                else if (resolvedConfig.IsValidForContext(context, timeContext))
                {
                    return resolvedConfig;
                }
            }

            var c = TableLookupResolvedConfiguration.Resolve(Config, this, context, timeContext);
            // Only a resolution with no context and no time is cached. Any context-specific
            // resolution is rebuilt on every call.
            if (timeContext == null && context == null)
            {
                // only cache this if we can do so legally; otherwise it is resolved each time.
                if (CommonDRHelper.CanCacheAcrossSecurityBoundaries(base.PISystem) || CommonDRHelper.ObjectsShareOrigin(base.PISystem, c.InputParameters))
                {
                    _contextFreeResolvedConfig = c;
                }
            }

            return c;
        }

        /// <summary>
        /// Gets or sets the data reference-specific configuration string.
        /// </summary>
        ///<value>
        ///The data reference-specific configuration string.
        ///</value>
        public override string ConfigString
        {
            get
            {
                return Config.ToString();
            }

            set
            {
                // Setting the same string does nothing, except that one containing '%' still
                // unloads the parameters, so substitutions are looked up again.
                if (ConfigString != value)
                {
                    // we are about to change the config string so get rid of any attribute references we might be holding on to.
                    // note that if we fail while changing the ConfigString we could be in pretty poor shape.
                    UnloadParameters();

                    if (!string.IsNullOrEmpty(value))
                    {
                        string table = string.Empty;
                        string interpolatedColumn = string.Empty;
                        string computedColumn = string.Empty;
                        string searchCondition = string.Empty;
                        string sortExpression = string.Empty;
                        string timeColumn = string.Empty;
                        string missingStringValue = kNoData;
                        string missingOtherValue = kDBNull;
                        string uom = null;
                        string resourceTimeZone = null;
                        Dictionary<string, object> tableParameters = null;
                        bool stepFlag = false;

                        //---------------------- Parse Special Parameters -----------------------------
                        value = ParseStringForUOM(value, out uom);
                        value = ParseStringForTimeZone(value, out resourceTimeZone);

                        string tmpStr;
                        value = ParseStringForTimeColumn(value, out tmpStr);
                        if (!string.IsNullOrEmpty(tmpStr))
                        {
                            timeColumn = tmpStr;
                        }

                        value = ParseStringForStep(value, out stepFlag);
                        value = ParseStringForReplacementValues(value, out missingStringValue, out missingOtherValue);

                        var serverVersion = CompletionAidHelper.GetServerVersion(PISystem);
                        // On an unknown server version, or one before 2.9.5, an empty-string
                        // replacement value is rejected before anything else is parsed.
                        if (serverVersion == null || serverVersion < new Version(2,9,5))
                        {
                            if (missingStringValue == kEmptyString || missingOtherValue == kEmptyString)
                            {
                                throw new ArgumentException(OSIsoft.AF.AFBackwardCompatibility.Format(CultureInfo.CurrentCulture, Properties.Resources.ERR_EmptyStringReplacementValueNotSupported));
                            }
                        }
                        value = ParseStringForTableParameters(value, out tableParameters);
                        //---------------------- ~Parse Special Parameters -----------------------------

                        int fromIndex = 0;
                        int whereIndex = 0;
                        int orderByIndex = 0;

                        //Very simple solution to whitespace causing issues while parsing.
                        value = value.Replace("\r\n", " ");
                        value = value.Replace("\t", " ");
                        value = value.Replace("  ", " ");
                        value = value.Trim();

                        // The uppercase copy is used only to find keyword positions. Substrings
                        // are always taken from the original value, so names keep their case.
                        string upperCaseValue = value.ToUpper(CultureInfo.InvariantCulture);

                        //the first 7 characters had better be "SELECT "
                        int curlyIndex = 0;
                        // The select column is read starting just after the 7-character "SELECT "
                        // prefix. A '(' straight after the name means the first name was a
                        // function, and the column inside the parentheses becomes the interpolated
                        // column.
                        if (upperCaseValue.StartsWith("SELECT "))
                        {
                            interpolatedColumn = FromDBString(value, 7, out curlyIndex);
                            if ((curlyIndex < value.Length) && (value[curlyIndex] == '('))
                            {
                                //it is the time weighted average function
                                curlyIndex++;
                                computedColumn = interpolatedColumn;
                                interpolatedColumn = FromDBString(value, curlyIndex, out curlyIndex);
                            }
                        }
                        else
                        {
                            throw new ArgumentException(OSIsoft.AF.AFBackwardCompatibility.Format(CultureInfo.CurrentCulture, Properties.Resources.ERR_MissingSELECT, value));
                        }

                        // FROM is searched from the end of the select part, so a "FROM " inside a
                        // column name is not taken for the keyword.
                        if ((fromIndex = upperCaseValue.IndexOf("FROM ", curlyIndex)) >= 0)
                        {
                            table = FromDBString(value, fromIndex + 5, out curlyIndex);
                        }
                        else
                        {
                            throw new ArgumentException(OSIsoft.AF.AFBackwardCompatibility.Format(CultureInfo.CurrentCulture, Properties.Resources.ERR_MissingFROM, value));
                        }

                        // A "WHERE <FILTER>" placeholder counts as having no filter and no
                        // ordering.
                        if (upperCaseValue.EndsWith("WHERE <FILTER>"))
                        {
                            searchCondition = string.Empty;
                            sortExpression = string.Empty;
                        }
                        else if ((whereIndex = upperCaseValue.IndexOf("WHERE ", curlyIndex)) >= 0)
                        {
                            orderByIndex = upperCaseValue.IndexOf("ORDER BY ", whereIndex + 6);

                            // When ORDER BY comes after WHERE, the search condition stops just
                            // before it. Otherwise the condition runs to the end of the string.
                            if (orderByIndex > whereIndex)
                            {
                                searchCondition = value.Substring(whereIndex + 6, orderByIndex - (whereIndex + 6)).Trim();
                            }
                            else
                            {
                                searchCondition = value.Substring(whereIndex + 6);
                            }
                        }
                        else if ((tableParameters != null) && (tableParameters.Count > 0))
                        {
                            // no where clause but queried with table parameters
                            orderByIndex = upperCaseValue.IndexOf("ORDER BY ", curlyIndex);
                        }
                        else if (string.IsNullOrEmpty(timeColumn))
                        {
                            throw new ArgumentException(OSIsoft.AF.AFBackwardCompatibility.Format(CultureInfo.CurrentCulture, Properties.Resources.ERR_MissingWHERE, value));
                        }

                        // An "ORDER BY <ORDER>" placeholder means no sort. An index of 0 also
                        // means no sort, because ORDER BY can never start the string.
                        if (upperCaseValue.EndsWith("ORDER BY <ORDER>"))
                        {
                            sortExpression = string.Empty;
                        }
                        else if (orderByIndex > 0)
                        {
                            sortExpression = value.Substring(orderByIndex + 9);
                        }
                        else
                        {
                            sortExpression = string.Empty;
                        }

                        // _config is set directly and not through Config, so the cached resolution
                        // is not cleared here. UnloadParameters above runs before this point.
                        _config = new TableLookupConfiguration(
                            table,
                            interpolatedColumn,
                            computedColumn,
                            searchCondition,
                            sortExpression,
                            timeColumn,
                            uom,
                            resourceTimeZone,
                            missingStringValue,
                            missingOtherValue,
                            tableParameters,
                            stepFlag);
                    }
                    else
                    {
                        _config = TableLookupConfiguration.Default;
                    }

                    SaveConfigChangesWithSuspendCheck();
                }
                else if ((value != null) && (value.IndexOf('%') >= 0))
                {
                    UnloadParameters();
                }
                
            }
        }

        /// <summary>
        /// Get a tooltip for the data reference suitable for showing in UI.
        /// Controls that wish to display tooltips for references should call this method.
        /// </summary>
        ///<returns>The tooltip for the data reference.</returns>
        public override string GetToolTip()
        {
            StringBuilder sb = new StringBuilder(ConfigString);

            // The tooltip breaks the query at each clause keyword, and at each semicolon that
            // separates the special parameters.
            sb.Replace(" FROM ", "\r\nFROM ");
            sb.Replace(" WHERE ", "\r\nWHERE ");
            sb.Replace(" ORDER BY ", "\r\nORDER BY ");
            sb.Replace(";", "\r\n");

            return sb.ToString();
        }

        #endregion



        #region UOM

        /// <summary>
        /// Gets or sets the Unit of Measure of the data pulled using the data reference (optional).
        /// </summary>
        /// <exception cref="System.InvalidOperationException">The UOM is defined by the table.</exception>
        [TypeConverter(typeof(UOMTypeConverter))]
        public override UOM UOM
        {
            get
            {
                return ContextFreeResolvedConfig.UOM;
            }

            set
            {
                // Setting a unit the table itself defines throws, but only when the value actually
                // changes.
                if (UOM != value)
                {
                    if (ContextFreeResolvedConfig.UOMDefinedByTable)
                    {
                        throw new InvalidOperationException(OSIsoft.AF.AFBackwardCompatibility.Format(CultureInfo.CurrentCulture, Properties.Resources.ERR_CannotSetUOM, base.Path));
                    }

                    if (value == null)
                    {

                        Config = Config.WithUOMName(null);
                    }
                    else
                    {
                        Config = Config.WithUOMName(value.Abbreviation);
                    }
                }
            }
        }

        #endregion




        /// <summary>
        /// Gets the type that implements the OSIsoft.AF.ComponentEditor interface
        /// to call the editor used to configure the reference.
        /// </summary>
        ///<value>
        ///The type that implements the OSIsoft.AF.ComponentEditor interface.
        ///</value>
        public override Type EditorType
        {
            get { return typeof(TableLookupDRConfig); }
        }

        /// <summary>
        /// The Step Flag.
        /// True to denote that the configuration calls for step-style interpolation (no interpolation over a range).
        /// </summary>
        public override bool Step
        {
            get
            {
                return Stepped;
            }
        }

        /// <summary>
        /// Assess whether data type supports Span and Zero interpolation.  Note that we do not allow DataTime as it
        /// is impossible to create a time range into which any live data ought to fall.  Previously, we allowed AFTime,
        /// but we don't see any reason for this support (and it can cause an exception if any column types are unsupported
        /// by AFTime).
        /// </summary>
        /// <returns>True if data type is supported, else False</returns>
        private static bool SupportedSpanAndZeroDataType(Type type)
        {
            // Byte - -
            // Decimal Decimal
            // Double Double
            // Int16 Short INT16
            // Int32 Integer INT32
            // Int64 BigInt INT64
            // UInt16 - UINT16
            // UInt32 - UINT32
            // UInt64 - UINT64
            // SByte - INT8
            // Single Float
            if (typeof(byte) == type)
            {
                return (true);
            }
            if (typeof(decimal) == type)
            {
                return (true);
            }
            if (typeof(double) == type)
            {
                return (true);
            }
            if (typeof(short) == type)
            {
                return (true);
            }
            if (typeof(int) == type)
            {
                return (true);
            }
            if (typeof(long) == type)
            {
                return (true);
            }
            if (typeof(ushort) == type)
            {
                return (true);
            }
            if (typeof(uint) == type)
            {
                return (true);
            }
            if (typeof(ulong) == type)
            {
                return (true);
            }
            if (typeof(sbyte) == type)
            {
                return (true);
            }
            if (typeof(float) == type)
            {
                return (true);
            }
            return (false);  // AFTime is not supported
        }

        private double ComputeSpanAndZero(out double Span)
        {
            return ComputeSpanAndZero(ContextFreeResolvedConfig, out Span);
        }

        private static double ComputeSpanAndZero(TableLookupResolvedConfiguration resolvedConfig, out double Span)
        {
            // These defaults, MinValue for Zero and MaxValue for Span, mean the range is unknown.
            // They are returned whenever the field, the table or the data is missing, or whenever
            // the computation fails.
            double Zero = double.MinValue;
            Span = double.MaxValue;

            DataTable table = GetDataTable(resolvedConfig, resolvedConfig.TimeContext);
            var config = resolvedConfig.Config;

            if (!string.IsNullOrEmpty(config.Field)
                    && null != resolvedConfig.Table
                    && table != null)
            {
                object computedMax = null;
                double maxDoubleValue = double.NaN;
                object computedMin = null;

                // Trying to cast a non-numeric column type to System.double will throw a system.cast.exception.  So we try to identify eligible
                // data types before attempting the computations.
                DataColumn myDataColumn;
                myDataColumn = table.Columns[config.Field];

                try
                {

                    // The return type of "Min" applied to a Column object whose "DataType" is:
                    // System.Int64 is System.Int64
                    // System.Single is System.Double
                    // System.Double is System.Double
                    // System.Boolean will throw a system.cast.exception.  This should be addressed as a system cast exception will cause zero and span to be set
                    // to unspecified values instead of  just excluding a boolean from the calulation (remember boolean can only ever have a
                    // min value of false and a max value of true).

                    // The return type of "Max" applied to a Column object whose DataType is...
                    // System.Int64  is System.Int64
                    // System.Single is System.Double
                    // System.Double is System.Double
                    // System.Boolean will throw a system.cast.exception.
                    if (myDataColumn != null && myDataColumn.DataType != null && SupportedSpanAndZeroDataType(myDataColumn.DataType))
                    {
                        string computeMax;
                        computeMax = string.Format(CultureInfo.InvariantCulture, "MAX({0})", SafeBracketColumn(config.Field));
                        // Compute over an empty table returns DBNull rather than null, so the
                        // conversion below throws and the catch restores the defaults.
                        computedMax = table.Compute(computeMax, null);

                        string computeMin;
                        computeMin = string.Format(CultureInfo.InvariantCulture, "MIN({0})", SafeBracketColumn(config.Field));
                        computedMin = table.Compute(computeMin, null);
                    }

                    if (computedMin != null)
                    {
                        Zero = Convert.ToDouble(computedMin);
                    }

                    if (computedMax != null)
                    {
                        maxDoubleValue = Convert.ToDouble(computedMax);
                    }

                    // Span is set only when both the minimum and the maximum were found. For
                    // example, a MIN of 10 and a MAX of 250 give Zero = 10 and Span = 240.
                    if (!double.IsNaN(Zero) && !double.IsNaN(maxDoubleValue))
                    {
                        Span = maxDoubleValue - Zero;
                    }
                }
                catch
                {
                    // any problems just ignore
                    Zero = double.MinValue;
                    Span = double.MaxValue;
                }
            }

            return Zero;
        }


        /// <summary>
        /// helper function to skip through the contents of a configuration string that we  expect to correspond to a table name or column name
        /// obviously we don't want to flag semicolons in column or table names as if they were meaningful for parsing the confiuguration.  If we don't skip
        /// tables already known by name, then our durable store sql queries will freakout because the the statements will have been cutoff prematurely.
        /// </summary>
        private static int IndexOfFirstUnescapedSemicolon(string configString)
        {
            // insideBrackets marks being inside [ ] brackets. A backslash skips the next character, so
            // an escaped ']' or ';' does not change the state.
            bool insideBrackets = false;

            for (int configStringIndex = 0; configStringIndex < configString.Length; configStringIndex++)
            {
                switch (configString[configStringIndex])
                {
                    case '[':
                        {
                            insideBrackets = true;
                            break;
                        }
                    case '\\':
                        {
                            configStringIndex++;
                            break;
                        }
                    case ']':
                        {
                            insideBrackets = false;
                            break;
                        }
                    case ';':
                        {
                            // Only a semicolon outside brackets counts. -1 means the string has
                            // none.
                            if (insideBrackets == false)
                            {
                                return configStringIndex;
                            }
                            break;
                        }
                }
            }

            return -1;
        }

        private static void SafeSetTableExtendedProperty(PropertyCollection collection, string label, object value)
        {
            // An existing key is overwritten, because Add would throw on a duplicate.
            if (collection.ContainsKey(label))
            {
                collection[label] = value;
                return;
            }

            collection.Add(label, value);
        }

        private double FindOrCreateSpanAndZero(TableLookupResolvedConfiguration resolvedConfig, bool zero)
        {
            double value = zero ? double.MinValue : double.MaxValue;
            AFTable table = resolvedConfig.Table;

            // With no table, CheckConfig is called so that it can raise the configuration error.
            // If it does not throw, the default is returned.
            if (null == table)
            {
                // Force error
                resolvedConfig.CheckConfig();
            }

            if (null != table)
            {
                string label = zero ? zeroValueLabel : spanValueLabel;
                DataTable dataset = GetDataTable(resolvedConfig, resolvedConfig.TimeContext);

                if (dataset != null)
                {
                    // Zero and Span are cached on the DataTable itself, so they are computed only
                    // once for each loaded table. Both values are stored together, whichever of
                    // them was asked for.
                    if (dataset.ExtendedProperties.ContainsKey(label) &&
                        dataset.ExtendedProperties[label] != null &&
                        dataset.ExtendedProperties[label] is double)
                    {
                        value = (double)dataset.ExtendedProperties[label];
                    }
                    else
                    {
                        double Zero = double.MinValue;
                        double Span = double.MaxValue;
                        // The values are computed from the context-free resolution, not from
                        // resolvedConfig. Both are currently the same, because callers pass (null,
                        // null).
                        Zero = this.ComputeSpanAndZero(out Span);
                        SafeSetTableExtendedProperty(dataset.ExtendedProperties, zeroValueLabel, Zero);
                        SafeSetTableExtendedProperty(dataset.ExtendedProperties, spanValueLabel, Span);
                        value = zero ? Zero : Span;
                    }
                }
            }

            return value;
        }


        /// <summary>
        /// Gets the Zero value for the data reference.
        /// </summary>
        /// <value>The zero value.</value>
        public override double Zero
        {
            get
            {
                try
                {
                    TableLookupResolvedConfiguration resolvedConfig = GetResolvedConfig(null, null);
                    return FindOrCreateSpanAndZero(resolvedConfig, true);
                }
                catch
                {
                    // return default if something goes wrong in the above calculations
                }

                // Any failure, including a configuration error raised by CheckConfig, falls back
                // to the unbounded Zero.
                return double.MinValue;
            }
        }

        /// <summary>
        /// Gets the Span value for the data reference.
        /// </summary>
        /// <value>The span value.</value>
        public override double Span
        {
            get
            {
                try
                {
                    TableLookupResolvedConfiguration resolvedConfig = GetResolvedConfig(null, null);
                    return FindOrCreateSpanAndZero(resolvedConfig, false);
                }
                catch
                {
                    // return default if something goes wrong in the above calculations
                }

                // Any failure falls back to the unbounded Span.
                return double.MaxValue;
            }
        }


        #endregion



        #region Inputs/Outputs/Runtime

        /// <summary>
        /// Returns the set of input attributes (a non-null, empty set may be returned).
        /// </summary>
        /// <param name="context">
        /// The data reference context.  If the data reference doesn't support the context it should
        /// throw an exception stating the context isn't supported.
        /// </param>
        /// <returns>The set of attributes used as input for the data reference calculation.</returns>
        public override AFAttributeList GetInputs(Object context)
        {
            using (AFETWTraceWrapper.TraceRegion(ETWTraceLevel.Informational, ETWTraceKeywords.Data, "TableLookupDR.GetInputs"))
            {
                TableLookupResolvedConfiguration resolvedConfig = GetResolvedConfig(context, null);
                resolvedConfig.CheckConfig();

                // With a time column, GetInputs returns null rather than an empty list. Without
                // one, it returns the resolved input attributes.
                if (string.IsNullOrEmpty(resolvedConfig.Config.TimeColumn))
                {
                    return resolvedConfig.InputParameters;
                }
            }

            return null;
        }

        /// <summary>
        /// Create a pipe object of the correct type.
        /// </summary>
        /// <returns>A pipe object.</returns>
        public static object CreateDataPipe()
        {
            using (AFETWTraceWrapper.TraceRegion(ETWTraceLevel.Informational, ETWTraceKeywords.Data, "TableLookupDR.CreateDataPipe"))
            {
                // Once loading the newer pipe type has failed, the older pipe is always used from
                // then on, so the type load is not retried on every call.
                if (gDontTry27Pipe)
                {
                    return Create26Pipe();
                }

                try
                {
                    Object o = Create27Pipe();
                    return o;
                }
                catch (TypeLoadException)
                {
                    gDontTry27Pipe = true;    // Don't keep trying if it's not there
                    return Create26Pipe();
                }
            }
        }

        private static Object Create27Pipe()
        {
            var q = new TblTimeBasePipe();
            return q;

        }

        private static Object Create26Pipe()
        {
            DirectEventPipe prio = new DirectEventPipe();
            return prio;
        }
        /// <summary>
        /// Gets the table of the context-free configuration.
        /// </summary>
        protected AFTable GetTableForPipe()
        {
            return ContextFreeResolvedConfig.Table;
        }

        #endregion

        #region Getting Values

        /// <summary>
        /// Get the value at a specific time.
        /// The UOM is not honored, however.
        /// </summary>
        /// <param name="time">Time to evaluate the resource.</param>
        /// <param name="inputAttributes">The attributes names and paths to use for the function calculations.</param>
        /// <param name="inputValues">The values to use for the function calculations (array length must equal inputAttributes length).</param>
        /// <returns>The value at the specified time.  We perform an (interpolated) value retrieval where we seek a value
        /// in the bounding range (time - Eposition, time + Epsiton) where Epsilon is a very small period of time.  If we
        /// cannot find a value in that range, we return something to indicate that the value retrieval cannot be made.</returns>
        public override AFValue InterpolatedValue(OSIsoft.AF.Time.AFTime time, AFAttributeList inputAttributes, AFValues inputValues)
        {
            if (string.IsNullOrEmpty(TimeColumn))
            {
                return base.InterpolatedValue(time, inputAttributes, inputValues);
            }

            object context = time;
            TableLookupResolvedConfiguration resolvedConfig = GetResolvedConfig(null, context);
            var evalConfig = new TableLookupEvaluationConfiguration(resolvedConfig, context);
            AFValues values = null;
            // Without a time column, the request goes to the base class. With one, the lookup may
            // find a row whose timestamp differs from the requested time, so the result is
            // re-stamped with the requested time.
            AFValue val = this.GetValue(evalConfig, context, inputAttributes, inputValues, true, ref values, -1);

            if (val != null && context != null && context is AFTime)
            {
                AFTime timeContext = (AFTime)context;
                if (val.Timestamp != timeContext)
                {
                    val.Timestamp = timeContext;
                }
            }

            return val;
        }

        /// <summary>
        /// Get a set of values corresponding to an expanded set of input times.
        /// The UOM is not honored, however.
        /// </summary>
        /// <param name="times">Times to evaluate the resource.</param>
        /// <param name="filterExpression">The filter expression. Not supported</param>
        /// <param name="includeFilteredValues">Whether to include filtered values in the result.</param>
        /// <param name="inputAttributes">Input attributes to use when calculating the output. </param>
        /// <param name="inputValues">The input values to use when calculating the output.</param>
        /// <returns>List of values.  We perform an (interpolated) value retrieval where we seek a value
        /// in the bounding range (time - Eposition, time + Epsiton) where Epsilon is a very small period of time.  If we
        /// cannot find a value in that range, we return something to indicate that the value retrieval cannot be made.</returns>
        public override AFValues InterpolatedValuesAtTimes(IList<AFTime> times, string filterExpression, bool includeFilteredValues, AFAttributeList inputAttributes, AFValues[] inputValues)
        {
            if (string.IsNullOrEmpty(TimeColumn))
            {
                return base.InterpolatedValuesAtTimes(times, filterExpression, includeFilteredValues, inputAttributes, inputValues);
            }

            if (!string.IsNullOrWhiteSpace(filterExpression))
            {
                throw new NotSupportedException(OSIsoft.AF.AFBackwardCompatibility.Format(CultureInfo.CurrentCulture, Properties.Resources.ERR_FilterNotSupported, filterExpression));
            }
            if (times == null)
            {
                throw new ArgumentNullException("times");
            }

            AFValues results = new AFValues();
            foreach (AFTime time in times)
            {
                // Input values are not passed on. Each time is evaluated independently, and times
                // that produce null are left out of the result.
                AFValue value = this.InterpolatedValue(time, inputAttributes, null);
                if (null != value)
                {
                    results.Add(value);
                }
            }

            return results;
        }

        /// <summary>
        /// Get a set of values with counts over a period.
        /// The UOM is not honored, however.
        /// </summary>
        /// <param name="timeRange">Range of dates to search</param>
        /// <param name="numberOfValues">Maximum number of values to be returned for each attribute</param>
        /// <param name="filterExpression">The filter expression. Not supported</param>
        /// <param name="includeFilteredValues">Whether to include filtered values in the result</param>
        /// <param name="inputAttributes">Input attributes to use when calculating the output. </param>
        /// <param name="inputValues">The input values to use when calculating the output.</param>
        /// <returns>List of values with times.  We perform an (interpolated) value retrieval where we seek a value
        /// in the bounding range (time - Eposition, time + Epsiton) where Epsilon is a very small period of time.  If we
        /// cannot find a value in that range, we return something to indicate that the value retrieval cannot be made.</returns>
        public override AFValues InterpolatedValuesByCount(AFTimeRange timeRange, int numberOfValues, string filterExpression, bool includeFilteredValues, AFAttributeList inputAttributes, AFValues[] inputValues)
        {

            if (!string.IsNullOrWhiteSpace(filterExpression))
            {
                throw new NotSupportedException(OSIsoft.AF.AFBackwardCompatibility.Format(CultureInfo.CurrentCulture, Properties.Resources.ERR_FilterNotSupported, filterExpression));
            }
            // A zero-length range cannot be divided into evenly spaced times, so it is rejected
            // before anything else.
            if (timeRange.Span == TimeSpan.Zero)
            {
                throw new NotSupportedException(OSIsoft.AF.AFBackwardCompatibility.Format(CultureInfo.CurrentCulture, Properties.Resources.ERR_InvalidTimeRange, timeRange.ToString()));
            }

            if (string.IsNullOrEmpty(TimeColumn))
            {
                TableLookupResolvedConfiguration resolvedConfigAtStart = GetResolvedConfig(null, timeRange.StartTime);
                var evaluationConfigAtStart = new TableLookupEvaluationConfiguration(resolvedConfigAtStart, timeRange.StartTime);
                var originalDataTable = evaluationConfigAtStart.DataTable;
                var oldConfigString = this.ConfigString;

                if (inputAttributes == null || inputAttributes.Count <= 0)
                {
                    // The shortcut applies only with no input attributes, the same table at both
                    // ends of the range, and a configuration string with no time substitutions.
                    // Then one evaluation is copied to every evenly spaced timestamp.
                    if (originalDataTable == GetDataTable(GetResolvedConfig(null, timeRange.EndTime), timeRange.EndTime)
                        && oldConfigString == SubstituteTimeParameters(oldConfigString, null, timeRange, AFTimeZone.CurrentAFTimeZone))
                    {
                        AFValues results = new AFValues();

                        // The configuration and the selected table are the same over the whole time range, so every interpolated result is the same
                        AFValues valuesDummy = null;
                        AFValue oldValue = this.GetValue(evaluationConfigAtStart, timeRange.StartTime, inputAttributes, null, true, ref valuesDummy, -1);
                        // Passing numberOfValues - 1 intervals gives numberOfValues timestamps,
                        // both ends included. For example, 5 values over 0 to 4 hours give stamps
                        // at 0, 1, 2, 3 and 4 hours.
                        var timestamps = AFDataReference.GenerateEvenTimestamps(timeRange, numberOfValues - 1);
                        for (int n = 0; n < numberOfValues; ++n)
                        {
                            AFValue newValue = new AFValue(oldValue);
                            newValue.Timestamp = timestamps[n];
                            results.Add(newValue);
                        }

                        return results;
                    }
                }

                return base.InterpolatedValuesByCount(timeRange, numberOfValues, filterExpression, includeFilteredValues, inputAttributes, inputValues);
            }

            if (numberOfValues > 0)
            {
                // A positive count is negated before it is passed to GetValues, while a negative
                // count is passed through unchanged. A count of zero returns an empty result.
                return this.GetValues(null, timeRange, -numberOfValues, inputAttributes, inputValues);
            }

            if (numberOfValues < 0)
            {
                return this.GetValues(null, timeRange, numberOfValues, inputAttributes, inputValues);
            }

            return new AFValues();
        }



        /// <summary>
        /// Return a single recorded value for a specified time across all attributes.
        /// The UOM is not honored, however.
        /// </summary>
        /// <param name="time">Time to evaluate the resource.</param>
        /// <param name="mode">Retrieval mode for the recorded value.  Supported modes are:
        /// AFRetrievalMode.AtOrBefore,
        /// AFRetrievalMode.AtOrAfter,
        /// AFRetrievalMode.Before,
        /// AFRetrievalMode.After,
        /// AFRetrievalMode.Exact,
        /// AFRetrievalMode.Auto,
        /// </param>
        /// <param name="inputAttributes">Input attributes to use when calculating the output. </param>
        /// <param name="inputValues">The input values to use when calculating the output.</param>
        /// <returns>Value matching the retrieval modes.</returns>
        public override AFValue RecordedValue(OSIsoft.AF.Time.AFTime time, AFRetrievalMode mode, AFAttributeList inputAttributes, AFValues inputValues)
        {
            if (string.IsNullOrEmpty(TimeColumn))
            {
                return base.RecordedValue(time, mode, inputAttributes, inputValues);
            }

            AFValue value = null;
            TableLookupResolvedConfiguration resolvedConfig = GetResolvedConfig(null, time);
            var evalConfig = new TableLookupEvaluationConfiguration(resolvedConfig, time);
            switch (mode)
            {
                case AFRetrievalMode.After:
                    {
                        AFValues values = new AFValues();
                        this.GetValue(evalConfig, time, inputAttributes, inputValues, false, ref values, 1, true);
                        if (values.Count > 0)
                        {
                            value = values[0];
                        }
                        else
                        {
                            // create value here based on replacements
                            value = CreateMissingReplacementValue(resolvedConfig, time);
                        }
                    }
                    break;

                case AFRetrievalMode.AtOrAfter:
                    {
                        AFValues values = new AFValues();
                        // AtOrAfter first looks for an exact match, then retries with the flag
                        // that After uses. A replacement value is used only when both lookups
                        // fail.
                        this.GetValue(evalConfig, time, inputAttributes, inputValues, false, ref values, 1, null, true);
                        if (values.Count > 0)
                        {
                            value = values[0];
                        }
                        else
                        {
                            this.GetValue(evalConfig, time, inputAttributes, inputValues, false, ref values, 1, true);
                            if (values.Count > 0)
                            {
                                value = values[0];
                            }
                            else
                            {
                                // create value here based on replacements
                                value = CreateMissingReplacementValue(resolvedConfig, time);
                            }
                        }
                    }
                    break;

                case AFRetrievalMode.AtOrBefore:
                    {
                        AFValues values = new AFValues();
                        // AtOrBefore first tries an exact match and keeps its first value. Otherwise
                        // it uses the last value of the lookup that Before also uses.
                        this.GetValue(evalConfig, time, inputAttributes, inputValues, false, ref values, 1, null, true);
                        if (values.Count > 0)
                        {
                            value = values[0];
                        }
                        else
                        {
                            this.GetValue(evalConfig, time, inputAttributes, inputValues, false, ref values, 1, false);
                            if (values.Count > 0)
                            {
                                value = values[values.Count - 1];
                            }
                            else
                            {
                                // create value here based on replacements
                                value = CreateMissingReplacementValue(resolvedConfig, time);
                            }
                        }
                    }
                    break;

                case AFRetrievalMode.Auto:
                    {
                        AFValues nullValues = null;
                        // Auto uses the interpolating lookup, so it never falls back to a
                        // replacement value here.
                        value = this.GetValue(evalConfig, time, inputAttributes, inputValues, true, ref nullValues, -1);
                    }
                    break;

                case AFRetrievalMode.Before:
                    {
                        AFValues values = new AFValues();
                        this.GetValue(evalConfig, time, inputAttributes, inputValues, false, ref values, 1, false);
                        if (values.Count > 0)
                        {
                            value = values[values.Count - 1];
                        }
                        else
                        {
                            // create value here based on replacements
                            value = CreateMissingReplacementValue(resolvedConfig, time);
                        }
                    }
                    break;

                case AFRetrievalMode.Exact:
                    {
                        AFValues values = new AFValues();
                        this.GetValue(evalConfig, time, inputAttributes, inputValues, false, ref values, 1, null, true);

                        if (values.Count > 0)
                        {
                            value = values[0];
                        }
                        else
                        {
                            // create value here based on replacements
                            value = CreateMissingReplacementValue(resolvedConfig, time);
                        }
                    }
                    break;
            }

            return value;
        }

        /// <summary>
        /// Get a list of values for an attribute over a period.
        /// The UOM is not honored, however.
        /// </summary>
        /// <param name="timeRange">Time range to search over.</param>
        /// <param name="boundaryType">Inside, Outside, or Interpolated.</param>
        /// <param name="filterExpression">The filter expression.</param>
        /// <param name="includeFilteredValues">Whether to include filtered values in the result.</param>
        /// <param name="inputAttributes">Input attributes to use when calculating the output. </param>
        /// <param name="inputValues">The input values to use when calculating the output.</param>
        /// <param name="inputTimes">The input times parameter. Will be set by the data reference.
        ///                          If time is relative, make sure the new time is set here.</param>
        /// <param name="maxCount">The maximum number of events returned.</param>
        /// <returns> List of values (AFValues). </returns>
        [SuppressMessage("Microsoft.Usage", "CA2241:ProvideCorrectArgumentsToFormattingMethods",
          MessageId = "System.String.Format(System.String,System.Object[])", Justification = "Resource text now localizable, placeholders are more secure than blind concatenation")]
        public override AFValues RecordedValues(AFTimeRange timeRange, AFBoundaryType boundaryType, string filterExpression,
            bool includeFilteredValues, AFAttributeList inputAttributes, AFValues[] inputValues, List<AFTime> inputTimes, int maxCount = 0)
        {
            if (string.IsNullOrEmpty(TimeColumn))
            {
                return base.RecordedValues(timeRange, boundaryType, filterExpression, includeFilteredValues, inputAttributes, inputValues, inputTimes, maxCount);
            }

            if (!string.IsNullOrWhiteSpace(filterExpression))
            {
                throw new NotSupportedException(OSIsoft.AF.AFBackwardCompatibility.Format(CultureInfo.CurrentCulture, Properties.Resources.ERR_FilterNotSupported, filterExpression));
            }

            TableLookupResolvedConfiguration resolvedConfig = GetResolvedConfig(null, timeRange);
            var evalConfig = new TableLookupEvaluationConfiguration(resolvedConfig, timeRange);
            AFValues values = this.GetValues(evalConfig, true, null, timeRange, 0, inputAttributes, inputValues, ConvertBoundaryType(boundaryType), 0, true, inputTimes, maxCount);
            // The values are put in time order before the boundary check, because that check
            // inspects the first and last entries.
            AFValues sortedValues = TimeSortOutputAFValues(values);

            //the recorded values for the bounding prefetch time range had better be inside the bounding prefetch time range.  otherwise, the AFValuesCache
            //will just discard it
            return ValidateRecordedValuesBoundaryValues(resolvedConfig, timeRange, boundaryType, sortedValues, maxCount);
        }

        #endregion
    }
}
