/*
 * Builds and keeps one named trace's SymbolEventDataSet from batches of AFValue, holding it in the
 * ShaperResult stored in TraceData. BuildData is the main path: GetOrCreateEventDataSet makes the
 * set from DisplayRange when none exists, InitializeDataSet infers the type from the first value
 * of the first batch, and AddValuesToDataSetAndUpdateStartEndTime turns each value into a number
 * and a display string through GetValue, ChangeToDouble and ChangeToString. AddValues wraps
 * BuildData and raises DataAdded, passing on whether the trace definition must be reset. Zooming
 * swaps in a set filtered from a backup of the current one, which RestoreOriginalDataSet puts
 * back. In output-time-override mode the builder tracks the earliest and latest timestamps it has
 * seen and, with the last-value option, rewrites the set's time span and DisplayRange from them.
 */
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Text;
using OSIsoft.AF.Asset;
using OSIsoft.AF.Diagnostics;
using OSIsoft.AF.Time;
using OSIsoft.AF.UI;
using OSIsoft.Context.Cog;
using NLog;
using OSIsoft.PISymbols.DataAccess;
using OSIsoft.PIDataServices.DataAccess;
using System.ComponentModel;

namespace OSIsoft.AN.UI {
    // Value Output, Run-Time, Indicator and Trend plugin all needs to build event data set.
    internal class ANTraceBuilder {
        /// <summary>
        /// Seconds of padding added on each side when the overridden output range collapses to one
        /// timestamp: a single timestamp at 5000 seconds gives a data set from 1400 to 8600.
        /// </summary>
        private const int IntervalWhenDisplayRangeIsOneTimestamp = 3600;
        /// <summary>
        /// One logger shared by every instance; per-value conversion failures are written here and
        /// then skipped rather than rethrown.
        /// </summary>
        private static readonly Logger _Logger = LogManager.GetCurrentClassLogger();
        /// <summary>
        /// Built once at type initialization from the current AF time zone and culture, so a later
        /// change to either does not reach this provider; used when the overridden range is turned
        /// into DisplayRange's actual range.
        /// </summary>
        private static AFTimeZoneFormatProvider _formatProvider = new AFTimeZoneFormatProvider(AFTimeZone.CurrentAFTimeZone, CultureInfo.CurrentCulture);
        
        /// <summary>
        /// The data set that was live before the first zoom. NewShapeResultWithInitialDataSet
        /// filters it into each zoomed set, and RestoreOriginalDataSet reinstates it.
        /// </summary>
        private OSIsoft.PISymbols.DataAccess.SymbolEventDataSet _datasetBackup;
        // the following is only needed by output time overidden feature
        private AFTime _startTimeForOutputTimeOverridden;
        // the following is only needed by output time overidden feature
        private AFTime _endTimeForOutputTimeOverridden;

        /// <summary>
        /// Only matters together with the override flag: the overridden time span is rewritten only
        /// for output traces.
        /// </summary>
        private bool _isOutputTrace;

        // The property type inferred when the data set was last initialized.
        private int _propertyType = (int)PropertyType.Numeric;

        // the following are only needed by output time overidden feature
        private bool _isOutputTimeOverride;

        /// <summary>
        /// Construction
        /// </summary>
        /// <param name="range"></param>
        /// <param name="name"></param>
        public ANTraceBuilder(Range range, String name, bool isOutputTrace, bool isOutputTimeOverridden = false) {
            // Each argument failure throws, so no half-built instance escapes; name is checked
            // only after DisplayRange and the sentinel times are set, which has no effect because
            // the throw discards the object.
            if (range == null) {
                throw new System.ArgumentNullException("range");
            }

            DisplayRange = range;
            // Start begins at the largest time and end at the smallest, so the first timestamp
            // seen by SetOuputTimeOverriddenStartEndTime replaces both.
            _startTimeForOutputTimeOverridden = DateTime.MaxValue;
            _endTimeForOutputTimeOverridden = DateTime.MinValue;
            if (String.IsNullOrEmpty(name)) {
                throw new System.ArgumentNullException("name");
            }

            DisplayName = name;
            _isOutputTrace = isOutputTrace;
            _isOutputTimeOverride = isOutputTimeOverridden;
            // -1 until a caller assigns a position; the value is copied into each ShaperResult
            // created later, so it should be set before data is first built.
            Index = -1;
        }

        #region properties
        /// <summary>
        /// One AFTimeZoneFormatProvider all ANTraceBuilder instances share
        /// </summary>
        public static AFTimeZoneFormatProvider FormatProvider {
            // The same static instance for every builder, handed to
            // ActualRangeDetails.CreateActualRange when the overridden range is applied.
            get {
                return _formatProvider;
            }
        }

        /// <summary>
        /// True only when the builder was constructed both as an output trace and with the override
        /// flag.
        /// </summary>
        public bool IsOutputTimeOverriddenOutputTrace {
            get {
                return _isOutputTimeOverride && _isOutputTrace;
            }
        }

        /// <summary>
        /// The name of the trace to display when shaping
        /// </summary>
        public String DisplayName {
            get;
            set;
        }

        /// <summary>
        /// The time range to display when shaping
        /// </summary>
        public Range DisplayRange {
            // Supplies the start and end for a newly created data set; the override path replaces
            // it with a range built from the observed timestamps.
            get;
            set;
        }

        /// <summary>
        /// What shaper returns.
        /// </summary>
        public ShaperResult TraceData {
            // Holds the ShaperResult whose EventDataSet is the live data; zooming replaces the
            // whole ShaperResult, not just its data set.
            get;
            set;
        }

        /// <summary>
        /// How the trace order in the trace tree oon UX.
        /// </summary>
        public int Index {
            get;
            set;
        }

        /// <summary>
        /// Indicate if sliding timer needs to update last value
        /// </summary>
        internal bool NeedToUpdateLastValue {
            // When true, each BuildData call with values ends with ProcessUpdateLastValueOption,
            // which re-sets the data set and may move CurrentTime or the time span.
            get;
            set;
        }
        #endregion

        #region event
        /// <summary>
        /// The event to signal when the data is added
        /// </summary>
        public event EventHandler DataAdded;

        /// <summary>
        /// Raise the DataAdded event with data added event args.
        /// </summary>
        internal void OnDataAdded(ANTraceBuilderDataAddedEventArgs e) {
            // With no subscribers the null-conditional call does nothing.
            DataAdded ?.Invoke(this, e);
        }
        #endregion
        #region public
        /// <summary>
        /// Override ToString to return the display name.
        /// </summary>
        /// <returns>The name of this trace</returns>
        public override string ToString() {
            return DisplayName;
        }
        #endregion
        #region internal
        /// <summary>
        /// Raised when a new data set is created or a value widens Minimum or Maximum; AddValues
        /// copies it into the event args and clears it, so only the next DataAdded carries it.
        /// </summary>
        internal bool NeedToSetTraceDef {
            get;
            set;
        }

        /// <summary>
        /// Build or rebuilds the event data set based on the supplied values.  If no values are supplied and 
        /// the data set already exists, nothing happens and the data set is returned.  If no values are supplied
        /// and the data set does not exist, an empty data set is created and returned.
        /// </summary>
        /// <param name="values">The values to include in the data set shaping.</param>
        /// <returns>The event data set for use in visualization.  This may return null 
        /// if the supplied trace is not configured properly (i.e. no time range).</returns>
        internal SymbolEventDataSet BuildData(IList<AFValue> values) {
            // Returns null only when DisplayRange cannot yield a start and end time; AddValues
            // then stops without raising DataAdded.
            SymbolEventDataSet dataSet = GetOrCreateEventDataSet();
            if (dataSet == null) {
                return null;
            }

            // These two flags are reset on every call, including calls with no values.
            dataSet.IsUpdating = false;
            dataSet.MarkersOn = false;

            if (values == null || values.Count < 1) {
                return dataSet;
            }

            // Passed to GetValue as its descriptor, so the inferred property type picks the
            // normalization branch for every value in this and later batches.
            int propertyType = _propertyType;
            DataType dataType = DataType.Float64;
            // The type is inferred from the first value only when the data set is still empty. On
            // later calls propertyType keeps the type the first batch decided.
            if (dataSet.Count == 0) {
                InitializeDataSet(values[0], dataSet, out propertyType, out dataType);
                _propertyType = propertyType;
            }

            // CurrentTime takes the timestamp of the last element in the list, not the latest
            // timestamp, so the order of values decides it.
            dataSet.CurrentTime = values[values.Count - 1].Timestamp.UtcSeconds;

            AddValuesToDataSetAndUpdateStartEndTime(values, dataSet, propertyType);

            // Called after all values are added; ProcessUpdateLastValueOption runs afterwards so
            // its CurrentTime or time-span change is the final one.
            dataSet.CompleteDataSet(false);

            ProcessUpdateLastValueOption(dataSet);

            return dataSet;
        }

        /// <summary>
        /// Get or create the event data set.
        /// </summary>
        /// <remarks>
        /// Get the event data set stored in TraceData.  If not already there, create it based on the 
        /// time range in the trace definition and stored the new one in TraceData.
        /// </remarks>        
        internal SymbolEventDataSet GetOrCreateEventDataSet() {
            DateTime startTime, endTime;
            // The time range comes from DisplayRange's actual range; if it cannot be resolved, no
            // data set is made and TraceData is left as it was.
            if (DisplayRange.ActualRangeDetails.ActualRange.GetTimeRange(out startTime, out endTime) == false) {
                return null;
            }
            double utcStartTime = startTime.ToUtcSeconds();
            double utcEndTime = endTime.ToUtcSeconds();
            ShaperResult shapeResult = this.TraceData;
            if (shapeResult == null) {
                // A new ShaperResult takes the current Index; an existing one keeps whatever Index
                // it already had.
                shapeResult = new ShaperResult() { Index = this.Index };
            }
            SymbolEventDataSet dataSet = shapeResult.EventDataSet;
            if (dataSet == null) {
                // A new set starts as a non-stepped Float64 set scaled 0 to 100; values outside
                // that scale widen it later, so values 20 to 80 keep 0..100 while a value of 250
                // raises Maximum to 250.
                dataSet = new SymbolEventDataSet {
                    StartTime = utcStartTime,
                    EndTime = utcEndTime
                };
                dataSet.SetNameProperties(null, DisplayName);
                dataSet.Formatter = DefaultFormatters.GeneralFormatter;
                dataSet.DataType = DataType.Float64;
                dataSet.Minimum = 0;
                dataSet.Maximum = 100;
                dataSet.Stepped = false;
                shapeResult.EventDataSet = dataSet;

                // A fresh data set needs the trace definition applied, which the next AddValues
                // passes on through DataAdded.
                this.NeedToSetTraceDef = true;
            }
            // Also stores a ShaperResult created above; when one already existed this writes back
            // the same object.
            this.TraceData = shapeResult;
            return this.TraceData.EventDataSet;
        }

        /// <summary>
        /// Add values to the event data set for this trace.
        /// Do not account for duplicates here as the data server is expected to send the delta values.
        /// </summary>
        /// <param name="afValues"></param>
        internal void AddValues(AFValues afValues) {
            // Started before the empty check so the logged time covers the whole BuildData call.
            AFStopwatch watch = new AFStopwatch();
            if (afValues == null || afValues.Count < 1) {
                return;
            }

            SymbolEventDataSet dataSet = BuildData(afValues);
            // A set that is still empty, for example because every value was null or failed to
            // convert, raises no event.
            if ((dataSet == null) || (dataSet.Count < 1)) {
                // no values to add
                return;
            }

            _Logger.Debug("{0} events added in {1} ms.", afValues.Count, watch.ElapsedMilliseconds);
            ANTraceBuilderDataAddedEventArgs args = new ANTraceBuilderDataAddedEventArgs();
            // Copied and then cleared so the flag reaches subscribers once per change.
            if (this.NeedToSetTraceDef) {
                args.NeedToSetTraceDef = this.NeedToSetTraceDef;
                this.NeedToSetTraceDef = false;
            }
            OnDataAdded(args);
        }

        /// <summary>
        /// For Last Value Option, treated as new addition and mimic the data markers in Spark
        /// </summary>
        internal void SetLastValue() {
            // Does nothing when no data has been built; otherwise the data set is detached and
            // reattached as the same object.
            ShaperResult shapeResult = this.TraceData;
            if (shapeResult != null) {
                // Clear the data to get around the precondition for set event data
                SymbolEventDataSet backup = shapeResult.EventDataSet;
                shapeResult.EventDataSet = null;
                // Now reset the data.
                shapeResult.EventDataSet = backup;
            }
        }

        internal void SetDataToRange(Range range, bool alreadyInZoom) {
            // Passes this builder to the static helper, which backs up the current set unless
            // alreadyInZoom is true and then replaces TraceData with a filtered set.
            SetDataToRangeAndSaveOriginal(range, this, alreadyInZoom);
        }
        
        internal void RestoreOriginalDataSet() {
            // Reinstates whatever _datasetBackup holds, which is null if no zoom has backed
            // anything up or ClearBackup has run since.
            if (this.TraceData != null) {
                this.TraceData.EventDataSet = _datasetBackup;
            }
        }

        internal void ClearBackup() {
            // After this, the next SetDataToRange with alreadyInZoom false takes a fresh backup of
            // the current set.
            _datasetBackup = null;
        }
        #endregion
        #region private

        /// <summary>
        /// The attribute's declared type wins when an attribute is present; only without one is the
        /// runtime type of the value used. Either way, any enumeration result becomes
        /// PropertyType.Enum and makes the set stepped.
        /// </summary>
        private static void InitializeDataSet(AFValue value, SymbolEventDataSet dataSet, out int propertyType, out DataType dataType) {
            // By default, configure it as double
            propertyType = (int)PropertyType.Numeric;
            dataType = DataType.Float64;
            Type attributeType;
            AFValue afValue = value;
            dataSet.DataType = DataType.Float64;
            dataSet.Stepped = false;
            if (afValue.Attribute != null) {
                attributeType = afValue.Attribute.Type;
                dataType = GetDataType(attributeType, out propertyType);
                // An attribute typed as Object or AFEnumerationValue is treated as an enumeration
                // only if this first value really is an AFEnumerationValue.
                if ((attributeType == typeof(Object) || attributeType == typeof(AFEnumerationValue)) && afValue.Value is AFEnumerationValue) {
                    propertyType = (int)PropertyType.Enum;
                    dataType = DataType.Enumeration;
                }
            } else {
                attributeType = afValue.Value.GetType();
                dataType = GetDataType(attributeType, out propertyType);
                // GetDataType reports enumerations with PropertyType.Integer, so that pair is
                // turned into PropertyType.Enum here.
                if (dataType == DataType.Enumeration && propertyType == (int)PropertyType.Integer) {
                    propertyType = (int)PropertyType.Enum;
                }
            }

            // Only enumeration traces are stepped; every other inferred type draws as a continuous
            // line.
            dataSet.Stepped = propertyType == (int)PropertyType.Enum;
            dataSet.DataType = dataType;
        }

        private static void SetDataToRangeAndSaveOriginal(Range range, ANTraceBuilder builder, bool alreadyInZoom) {
            // Any missing part of the range, or a range that cannot give start and end times,
            // leaves TraceData and the backup unchanged.
            if (range == null || range.ActualRangeDetails == null || range.ActualRangeDetails.ActualRange == null) {
                return;
            }

            DateTime startTime, endTime;
            if (range.ActualRangeDetails.ActualRange.GetTimeRange(out startTime, out endTime) == false) {
                return;
            }
            // Requires TraceData to be set on a first zoom. Because every zoomed set is filtered
            // from this backup, zooming in again or widening the zoom can still show events
            // outside the current zoomed set.
            if (alreadyInZoom == false) {
                // Only back up the dataset on the first zoom in (i.e. not on rezoom in).
                builder._datasetBackup = builder.TraceData.EventDataSet;
            }

            // The new ShaperResult replaces TraceData entirely, so the previous zoomed set is
            // dropped.
            ShaperResult newShapeResult = NewShapeResultWithInitialDataSet(builder, startTime, endTime);

            builder.TraceData = newShapeResult;
        }

        /// <summary>
        /// Makes a set with the same defaults as GetOrCreateEventDataSet and copies in the backup
        /// events whose time lies within the inclusive range: for 1000 to 2000, events at 999,
        /// 1000, 2000 and 2001 yield only 1000 and 2000. Minimum and Maximum stay at 0 and 100
        /// instead of being taken from the backup.
        /// </summary>
        private static ShaperResult NewShapeResultWithInitialDataSet(ANTraceBuilder builder, DateTime startTime, DateTime endTime) {
            double utcStartTime = startTime.ToUtcSeconds();
            double utcEndTime = endTime.ToUtcSeconds();
            ShaperResult newShapeResult = new ShaperResult() { Index = builder.Index };
            var tempSet = new SymbolEventDataSet {
                StartTime = utcStartTime,
                EndTime = utcEndTime
            };
            tempSet.SetNameProperties(null, builder.DisplayName);
            tempSet.Formatter = DefaultFormatters.GeneralFormatter;
            tempSet.DataType = DataType.Float64;
            tempSet.Minimum = 0;
            tempSet.Maximum = 100;
            tempSet.Stepped = false;
            tempSet.IsUpdating = false;
            tempSet.MarkersOn = false;
            if ((builder._datasetBackup != null) && (builder._datasetBackup.Count > 0)) {
                // With copied data, the current time is placed at the zoom end rather than at the
                // last copied event.
                tempSet.CurrentTime = utcEndTime;
                foreach (var evt in builder._datasetBackup) {
                    try {
                        if ((evt.Time >= utcStartTime) && (evt.Time <= utcEndTime)) {
                            tempSet.Add(evt);
                        }
                    } catch (Exception ex) {
                        // An event that fails to be added is logged and skipped so the rest of the
                        // range is still copied.
                        _Logger.Error(ex.Message);
                        continue;
                    }
                }

                // Only called when events were copied; an empty backup yields an empty,
                // uncompleted set.
                tempSet.CompleteDataSet(false);
            }
            newShapeResult.EventDataSet = tempSet;
            return newShapeResult;
        }

        /// <summary>
        /// Maps a CLR or AF type to a data type and an out property type. A type that matches no
        /// branch, such as Int64, falls through to AnsiString with PropertyType.Unknown, while
        /// arrays get Int16Array with Unknown.
        /// </summary>
        private static DataType GetDataType(Type type, out int propertyType) {
            // Reset for safety
            propertyType = (int)PropertyType.Unknown;
            if (type == null) {
                return DataType.Unknown;
            } else if ((type == typeof(Int32)) || (type == typeof(Int16))) {
                propertyType = (int)PropertyType.Integer;
                return DataType.Int32;
            } else if ((type == typeof(Single)) || (type == typeof(Double))) {
                propertyType = (int)PropertyType.Numeric;
                return DataType.Float64;
            } else if ((type == typeof(Enum)) || (type == typeof(AFEnumerationValue))) {
                propertyType = (int)PropertyType.Integer;
                return DataType.Enumeration;
            } else if (type == typeof(String)) {
                propertyType = (int)PropertyType.String;
                return DataType.AnsiString;
            } else if (type == typeof(DateTime) || type == typeof(AFTime)) {
                // Timestamps are reported as numeric, so they are plotted rather than treated as
                // text.
                propertyType = (int)PropertyType.Numeric;
                return DataType.TimeStamp;
            } else if (type == typeof(Boolean)) {
                propertyType = (int)PropertyType.Boolean;
                return DataType.Boolean;
            } else if (type == typeof(decimal)) {
                propertyType = (int)PropertyType.Decimal;
                return DataType.Bcd;
            } else if (type == typeof(Guid)) {
                propertyType = (int)PropertyType.Guid;
                return DataType.Guid;
            } else if (type == typeof(TimeSpan)) {
                // TimeSpan becomes Int64 with a numeric property type.
                propertyType = (int)PropertyType.Numeric;
                return DataType.Int64;
            } else if (type.IsArray) {
                propertyType = (int)PropertyType.Unknown;
                return DataType.Int16Array;
            }
            return DataType.AnsiString;
        }

        /// <summary>
        /// Turns a raw value into the object stored for the given descriptor and also returns a
        /// display string. Enumeration values are handled first whatever the descriptor; other
        /// values go through the switch on StockDescriptor values and, failing a match, through
        /// PropertyType ranges. Parse and conversion failures throw to the caller, which logs and
        /// skips the value.
        /// </summary>
        private static object GetValue(int descriptor, object value, out string theString, ref bool isEnum, bool isGood) {
            isEnum = false;
            theString = string.Empty;
            if (value == null) {
                throw new ArgumentNullException("value");
            }

            object normalize = value;

            // For CLR enums the display string comes from ChangeToString, so a TypeConverter or
            // Convert.ToString supplies the name; an empty string replaces null.
            if (value.GetType().IsEnum) {
                isEnum = true;

                normalize = (int)((Enum)value).GetTypeCode();

                theString = ChangeToString(value);
                if (theString == null) {
                    theString = string.Empty;
                }
                return normalize;
            } else if (value is AFEnumerationValue) {
                isEnum = true;
                AFEnumerationValue enumSetValue = value as AFEnumerationValue;
                normalize = enumSetValue.Value;
                theString = enumSetValue.Name;
                return normalize;
            } else if (value is String) {
                // A string is kept as the display string and still goes through the switch, so it
                // may also be parsed into a number.
                theString = value as String;
            }

            switch (descriptor) {
                case (int)StockDescriptor.HighHighAlarmTrigger:
                case (int)StockDescriptor.HighAlarmTrigger:
                case (int)StockDescriptor.LowAlarmTrigger:
                case (int)StockDescriptor.LowLowAlarmTrigger:
                case (int)StockDescriptor.RawValue:
                case (int)StockDescriptor.InterpolateName:
                case (int)StockDescriptor.MinimumValue:
                case (int)StockDescriptor.MaximumValue:
                case (int)StockDescriptor.InterpolateDuration:
                case (int)StockDescriptor.RatioTypedName:
                case (int)StockDescriptor.ArchiveAggregateTimeDetails:
                case (int)StockDescriptor.IndicatorLowAlarmTriggerAdv:
                case (int)StockDescriptor.IndicatorHighAlarmTriggerAdv:
                case (int)StockDescriptor.IndicatorHighHighAlarmTriggerAdv:
                    // real, read-only
                    if (value is double) {
                        normalize = (double)value;
                        return normalize;
                    }
                    normalize = double.Parse(value.ToString());
                    return normalize;
                case (int)StockDescriptor.Active:
                case (int)StockDescriptor.ExcludeBadInterval:
                case (int)StockDescriptor.SortIsEnabled:
                case (int)StockDescriptor.ShowIntervalMarkers:
                case (int)StockDescriptor.Hidden:
                case (int)StockDescriptor.Stepped:
                case (int)StockDescriptor.RatioTypedFlipInput:
                case (int)StockDescriptor.RatioTypedFlipOutput:
                case (int)StockDescriptor.UseCalculationCache:
                case (int)StockDescriptor.LegacyIndicatorHighAlarm:
                case (int)StockDescriptor.LegacyIndicatorLowAlarm:
                case (int)StockDescriptor.LegacyIndicatorHighHighAlarm:
                case (int)StockDescriptor.LegacyIndicatorLowLowAlarm:
                case (int)StockDescriptor.IridiumBuildEtab:
                    // boolean
                    if (value is bool) {
                        normalize = (bool)value ? 1 : 0;
                        return normalize;
                    }
                    if (value is int) {
                        normalize = ((int)value == 0) ? 0 : 1;
                        return normalize;
                    }
                    bool boolSourceKind;
                    if (bool.TryParse(value.ToString(), out boolSourceKind)) {
                        normalize = boolSourceKind ? 1 : 0;
                        return normalize;
                    }
                    normalize = Convert.ToInt32(value, CultureInfo.CurrentCulture) == 0 ? 0 : 1;
                    return normalize;
                case (int)StockDescriptor.ArchiveQueryType:
                    // The next five cases share one pattern: the enum itself or a boxed int is
                    // cast directly, a numeric string is cast after int.TryParse, and any other
                    // text is matched case-insensitively by name, throwing when no member matches.
                    if (typeof(OSIsoft.PIDataServices.DataAccess.QueryType) == value.GetType()) {
                        normalize = (OSIsoft.PIDataServices.DataAccess.QueryType)value;
                        return normalize;
                    } else if (typeof(int) == value.GetType()) {
                        normalize = (OSIsoft.PIDataServices.DataAccess.QueryType)value;
                        return normalize;
                    }
                    string queryType = value.ToString();
                    int queryTypeValue;
                    if (int.TryParse(queryType, out queryTypeValue)) {
                        normalize = (OSIsoft.PIDataServices.DataAccess.QueryType)queryTypeValue;
                    } else {
                        normalize = Enum.Parse(typeof(OSIsoft.PIDataServices.DataAccess.QueryType), queryType, true);
                    }
                    return normalize;
                case (int)StockDescriptor.QueryType: {
                        if (typeof(DataType) == value.GetType()) {
                            normalize = (DataType)value;
                            return normalize;
                        } else if (typeof(int) == value.GetType()) {
                            normalize = (DataType)value;
                            return normalize;
                        }
                        string dataTypeName = value.ToString();
                        int dataTypeValue;
                        if (int.TryParse(dataTypeName, out dataTypeValue)) {
                            normalize = (DataType)dataTypeValue;
                        } else {
                            normalize = Enum.Parse(typeof(DataType), dataTypeName, true);
                        }
                        return normalize;
                    }
                case (int)StockDescriptor.IndicatorConditionCompareTypeAdv:
                    if (typeof(CompValueType) == value.GetType()) {
                        normalize = (CompValueType)value;
                        return normalize;
                    } else if (typeof(int) == value.GetType()) {
                        normalize = (CompValueType)value;
                        return normalize;
                    }
                    string compareType = value.ToString();
                    int compareTypeValue;
                    if (int.TryParse(compareType, out compareTypeValue)) {
                        normalize = (CompValueType)compareTypeValue;
                    } else {
                        normalize = Enum.Parse(typeof(CompValueType), compareType, true);
                    }
                    return normalize;
                case (int)StockDescriptor.MergeMethod:
                    if (typeof(MergeType) == value.GetType()) {
                        normalize = (MergeType)value;
                        return normalize;
                    } else if (typeof(int) == value.GetType()) {
                        normalize = (MergeType)value;
                        return normalize;
                    }
                    string mergeMethod = value.ToString();
                    int mergeMethodValue;
                    if (int.TryParse(mergeMethod, out mergeMethodValue)) {
                        normalize = (MergeType)mergeMethodValue;
                    } else {
                        normalize = Enum.Parse(typeof(MergeType), mergeMethod, true);
                    }
                    return normalize;
                case (int)StockDescriptor.RatioCalctype:
                    if (typeof(CalculationBasis) == value.GetType()) {
                        normalize = (CalculationBasis)value;
                        return normalize;
                    } else if (typeof(int) == value.GetType()) {
                        normalize = (CalculationBasis)value;
                        return normalize;
                    }
                    string calculationBasis = value.ToString();
                    int calculationBasisValue;
                    if (int.TryParse(calculationBasis, out calculationBasisValue)) {
                        normalize = (CalculationBasis)calculationBasisValue;
                    } else {
                        normalize = Enum.Parse(typeof(CalculationBasis), calculationBasis, true);
                    }
                    return normalize;
                case (int)StockDescriptor.CalculationArcValue:
                    if (typeof(ArcValueType) == value.GetType()) {
                        normalize = (ArcValueType)value;
                        return normalize;
                    } else if (typeof(int) == value.GetType()) {
                        normalize = (ArcValueType)value;
                        return normalize;
                    }
                    string arcValueType = value.ToString();
                    int arcValueTypeValue;
                    if (int.TryParse(arcValueType, out arcValueTypeValue)) {
                        normalize = (ArcValueType)arcValueTypeValue;
                    } else {
                        normalize = Enum.Parse(typeof(ArcValueType), arcValueType, true);
                    }
                    return normalize;
                case (int)StockDescriptor.RawHistoryServer:
                case (int)StockDescriptor.RatioTypedName1:
                case (int)StockDescriptor.RatioTypedScaleMax:
                case (int)StockDescriptor.RatioTypedScaleMin:
                case (int)StockDescriptor.TimeZone:
                case (int)StockDescriptor.IndicatorActivityPriority:
                case (int)StockDescriptor.IntervalCount:
                    // Integer descriptors accept a boxed int or anything whose ToString parses as
                    // an int; anything else throws FormatException.
                    if (typeof(int) == value.GetType()) {
                        normalize = (int)value;
                        return normalize;
                    }
                    normalize = int.Parse(value.ToString());
                    return normalize;
                case (int)StockDescriptor.EventDefinition:
                case (int)StockDescriptor.ConditionExpressionTest:
                case (int)StockDescriptor.TimingEvaluationSchedule:
                    // These descriptors keep text with surrounding whitespace removed; non-strings
                    // are stringified first.
                    if (value is string) {
                        normalize = ((string)value).Trim();
                        return normalize;
                    }
                    normalize = value.ToString().Trim();
                    return normalize;
                case (int)StockDescriptor.Description:
                case (int)StockDescriptor.Name:
                case (int)StockDescriptor.Argument:
                case (int)StockDescriptor.HighWarning:
                case (int)StockDescriptor.HighHighWarning:
                case (int)StockDescriptor.LowWarning:
                case (int)StockDescriptor.LowLowWarning:
                case (int)StockDescriptor.Value:
                case (int)StockDescriptor.LegacyAlarmHighDescription:
                case (int)StockDescriptor.LegacyAlarmLowDescription:
                case (int)StockDescriptor.LegacyWarningHighDescription:
                case (int)StockDescriptor.LegacyWarningLowDescription:
                case (int)StockDescriptor.UnitOfMeasure:
                case (int)StockDescriptor.Filter:
                case (int)StockDescriptor.TimingSchedule:
                case (int)StockDescriptor.IndicatorConditionPriorityAdv:
                case (int)StockDescriptor.IndicatorAlarmStartCommands:
                case (int)StockDescriptor.IndicatorAlarmEndCommands:
                case (int)StockDescriptor.IStructName:
                    // Text descriptors store strings as they are and anything else through
                    // ToString.
                    if (value is String) {
                        normalize = (string)value;
                        return normalize;
                    }
                    normalize = value.ToString();
                    return normalize;
                case (int)StockDescriptor.Uom:
                case (int)StockDescriptor.CompressionMinimum:
                case (int)StockDescriptor.ExceptionMinimum:
                    double retvalue;
                    // A string that parses as a double is stored as that number; otherwise the
                    // text itself is kept, so "12.5" gives 12.5 and "n/a" stays "n/a".
                    if (value is string) {
                        if (double.TryParse((string)value, out retvalue)) {
                            normalize = retvalue;
                            return normalize;
                        }
                        normalize = (string)value;
                        return normalize;
                    } else if (value is double) {
                        normalize = (double)value;
                        return normalize;
                    }
                    normalize = double.Parse(value.ToString());
                    return normalize;
                case (int)StockDescriptor.TimedOperationsStartTime:
                case (int)StockDescriptor.TimedOperationsEndTime:
                    // Strings and doubles pass through unchanged; anything else is stored as its
                    // ToString form.
                    if (value is string) {
                        normalize = (string)value;
                    } else if (value is double) {
                        normalize = (double)value;
                    } else {
                        normalize = value.ToString();
                    }
                    return normalize;
                case (int)StockDescriptor.SortSource:
                case (int)StockDescriptor.ArcValue:
                    // Stored exactly as received, with no conversion.
                    normalize = value;
                    return normalize;
                case (int)StockDescriptor.RatioTypedExpectedValue: {
                        normalize = value;
                        return normalize;
                    }
                default:
                    // Determine default type handling by the descriptor range.
                    if (descriptor < (int)PropertyType.Unknown) {
                        throw new ArgumentException("Descriptor out of supported range");
                    } else if ((descriptor >= (int)PropertyType.Unknown) &&
                               (descriptor < (int)PropertyType.Integer)) {
                        normalize = Convert.ToString(value);
                    } else if ((descriptor >= (int)PropertyType.Integer) &&
                               (descriptor < (int)PropertyType.Numeric)) {
                        normalize = Convert.ToInt32(value);
                    } else if ((descriptor >= (int)PropertyType.Numeric) &&
                               (descriptor < (int)PropertyType.Boolean)) {
                        // A bad-quality value is not converted: a double keeps its value and
                        // anything else becomes 0.0, so status objects on bad values do not make
                        // the conversion throw.
                        if (isGood) {
                            normalize = Convert.ToDouble(value);
                        } else if (value is double) {
                            normalize = (double)value;
                        } else {
                            normalize = 0.0D;
                        }
                    } else if ((descriptor >= (int)PropertyType.Boolean) &&
                               (descriptor < (int)PropertyType.String)) {
                        // boolean
                        if (value is bool) {
                            normalize = (bool)value ? 1 : 0;
                            return normalize;
                        }
                        if (value is int) {
                            normalize = ((int)value == 0) ? 0 : 1;
                            return normalize;
                        }
                        bool boolValue;
                        if (bool.TryParse(value.ToString(), out boolValue)) {
                            normalize = boolValue ? 1 : 0;
                        } else {
                            normalize = Convert.ToInt32(value, CultureInfo.CurrentCulture) == 0 ? 0 : 1;
                        }
                    } else if ((descriptor >= (int)PropertyType.String) &&
                               (descriptor < (int)PropertyType.Decimal)) {
                        normalize = Convert.ToString(value);
                    } else if ((descriptor >= (int)PropertyType.Decimal) &&
                               (descriptor < (int)PropertyType.Guid)) {
                        normalize = Convert.ToDecimal(value);
                    } else if (descriptor == (int)PropertyType.Guid) {
                        // Text is parsed with the Guid constructor, which throws on malformed
                        // input.
                        if (value.GetType() == typeof(Guid)) {
                            normalize = value;
                        } else {
                            normalize = new Guid(value.ToString());
                        }
                    }
                    break;
            }
            return normalize;
        }

        /// <summary>
        /// Returns true with the number when the object can be read as a double. Arrays use their
        /// first element; DateTime gives UTC seconds; text goes through StripEndText so a leading
        /// number is read, "12.5 kg" giving 12.5. Null, empty text and text with no readable number
        /// return false with 0.
        /// </summary>
        private static bool ChangeToDouble(object inObj, out double outDouble) {
            outDouble = (Double)0;
            if (inObj == null) {
                return false;
            }

            object workingObject = inObj;
            Array myArray = inObj as Array;
            if (myArray != null && myArray.Length > 0) {
                workingObject = myArray.GetValue(0);
            }

            object outObj = null;

            // Don't try the general conversion for a string or a DateTime as 'byte' etc will
            // do a crude conversion
            if ((inObj is String) == false && (inObj is DateTime) == false) {
                outObj = AFType.ChangeType(workingObject, outDouble.GetType());
            }

            bool changed = false;
            if (outObj != null) {
                outDouble = (Double)outObj;
                changed = true;
            } else if (workingObject is DateTime) {
                var dt = (DateTime)workingObject;
                var time = new AFTime(dt);
                outDouble = time.UtcSeconds;
                changed = true;
            } else if (workingObject is String) {
                string inStr = workingObject as string;
                if (inStr.Length > 0) {
                    string endText = String.Empty;
                    inStr = StripEndText(inStr, out endText);
                    if (String.IsNullOrEmpty(inStr)) {
                        // When nothing numeric leads the text, the stripped tail is tried instead,
                        // so "kg" is parsed as "kg" and fails.
                        inStr = endText;
                    }

                    // NumberStyles.Any with the current culture allows group separators and
                    // currency symbols, so "1,234.5" parses as 1234.5 under an invariant-like
                    // culture.
                    if (Double.TryParse(inStr, NumberStyles.Any, CultureInfo.CurrentCulture, out outDouble)) {
                        changed = true;
                    }
                }
            }

            return changed;
        }

        /// <summary>
        /// Splits trimmed text at the first character that is not a digit, '.', ',', '+', '-', 'e'
        /// or 'E': "1,234.5 psi" returns "1,234.5" with endText "psi", and "12 meters" returns "12"
        /// with "meters". Null or empty input is returned as is.
        /// </summary>
        private static string StripEndText(string str, out string endText) {
            endText = String.Empty;
            if (str == null || str.Length <= 0) {
                return str;
            }
            string tmpStr = str.Trim();
            for (int i = 0; i < tmpStr.Length; i++) {
                char ch = tmpStr[i];
                if (Char.IsDigit(ch) || ch == '.' || ch == ',' || ch == '+' || ch == '-' || ch == 'e' || ch == 'E') {
                    continue;
                }

                endText = tmpStr.Substring(i).Trim();
                tmpStr = tmpStr.Substring(0, i).Trim(); ;
                break;
            }
            return tmpStr;
        }

        /// <summary>
        /// Produces the display text for a value: arrays join their elements with no separator, so
        /// {1, 2, 3} becomes "123"; DateTime uses the millisecond format; types with a two-way
        /// string TypeConverter use it; the rest use Convert.ToString with the current culture.
        /// </summary>
        private static string ChangeToString(object inObj) {
            if (inObj == null) {
                return null;
            }
            string outString = String.Empty;
            try {
                Array myArray = inObj as Array;
                if (myArray != null) {
                    StringBuilder sb = new StringBuilder();
                    for (int i = 0; i < myArray.Length; i++) {
                        sb.AppendFormat("{0}", myArray.GetValue(i).ToString());
                    }
                    outString = sb.ToString();
                } else {
                    string converted = string.Empty;
                    if (inObj is DateTime) {
                        outString = ((DateTime)inObj).ToString(ANTimeConversionHelper.MillisecondFormat);
                    } else if (StringConvertibleType(inObj, out converted)) {
                        outString = converted;
                    } else {
                        outString = Convert.ToString(inObj, CultureInfo.CurrentCulture);
                    }
                }
            } catch { }
            return outString;
        }

        private static bool StringConvertibleType(object inObj, out string convertedString) {
            convertedString = string.Empty;
            TypeConverter converter = null;
            bool convertible = false;
            if (inObj != null) {
                if (inObj is Boolean) {
                    // Booleans skip the TypeConverter and use the localized True and False texts.
                    convertedString = ((Boolean)inObj == true ? LocalizedResources.True : LocalizedResources.False);
                    return true;
                }
                convertible = StringConvertibleType(inObj.GetType(), out converter);
                // When the type is not convertible both ways, the out string stays empty and false
                // tells ChangeToString to fall back to Convert.ToString.
                if (convertible == true && converter != null) {
                    convertedString = converter.ConvertToString(inObj);
                }
            }
            return convertible;
        }

        private static bool StringConvertibleType(Type type, out TypeConverter converter) {
            converter = null;
            bool convertible = false;
            if (type != null) {
                // Array types are judged by their element type's converter.
                if (type.IsArray && type.HasElementType) {
                    type = type.GetElementType();
                }
                converter = TypeDescriptor.GetConverter(type);
                // A converter counts only if it converts both from and to string; otherwise it is
                // dropped so callers get null.
                if (converter != null && converter.CanConvertFrom(typeof(String)) && converter.CanConvertTo(typeof(String))) {
                    convertible = true;
                } else {
                    converter = null;
                }
            }
            return convertible;
        }

        // the following are only needed by output time overidden feature
        private void UpdateStartEndTimeIfOutputTimeOverrideCase(SymbolEventDataSet dataSet) {
            // If no timestamp has been seen the sentinels are still reversed, and the swap leaves
            // start at the smallest and end at the largest time.
            if (_startTimeForOutputTimeOverridden > _endTimeForOutputTimeOverridden) {
                AFTime temp = _startTimeForOutputTimeOverridden;
                _startTimeForOutputTimeOverridden = _endTimeForOutputTimeOverridden;
                _endTimeForOutputTimeOverridden = temp;
            }

            // A zero-width span would give the data set no visible width, so an hour is added on
            // each side.
            if (_startTimeForOutputTimeOverridden == _endTimeForOutputTimeOverridden) {
                dataSet.StartTime = _startTimeForOutputTimeOverridden.UtcSeconds - IntervalWhenDisplayRangeIsOneTimestamp;
                dataSet.EndTime = _endTimeForOutputTimeOverridden.UtcSeconds + IntervalWhenDisplayRangeIsOneTimestamp;
            } else {
                dataSet.StartTime = _startTimeForOutputTimeOverridden.UtcSeconds;
                dataSet.EndTime = _endTimeForOutputTimeOverridden.UtcSeconds;
            }

            dataSet.CompleteDataSet(false);
            // DisplayRange is built from the unpadded start and end, then its actual range is
            // created with the shared format provider.
            DisplayRange = new Range(_startTimeForOutputTimeOverridden.LocalTime, (DateTime)_endTimeForOutputTimeOverridden);
            ActualRangeDetails.CreateActualRange(DisplayRange, FormatProvider);
        }

        private void ProcessUpdateLastValueOption(SymbolEventDataSet dataSet) {
            // The last-value option must be on; otherwise the set is left as BuildData produced
            // it.
            if (NeedToUpdateLastValue == false) {
                return;
            }
            // In override mode only output traces change their time span, and CurrentTime keeps
            // the last value's timestamp; without override, CurrentTime moves to the present.
            if (_isOutputTimeOverride) {
                if (_isOutputTrace) {
                    UpdateStartEndTimeIfOutputTimeOverrideCase(dataSet);
                }
            } else {
                dataSet.CurrentTime = DateTime.Now.ToUtcSeconds();
            }

            // Detaches and reattaches the same data set, the same step SetLastValue uses;
            // TraceData is set here because GetOrCreateEventDataSet stored it earlier in
            // BuildData.
            TraceData.EventDataSet = null;
            TraceData.EventDataSet = dataSet;
        }

        /// <summary>
        /// Converts each value into one event: the stored value is normalized, made a double where
        /// possible, used to widen the scale, and otherwise described by a display string.
        /// Non-numeric values are stored with 0 and their text. A value that throws is logged and
        /// skipped, so one bad value does not stop the batch.
        /// </summary>
        private void AddValuesToDataSetAndUpdateStartEndTime(IList<AFValue> values, SymbolEventDataSet dataSet, int propertyType) {
            foreach (var afValue in values) {
                try {
                    // the following is needed by output time overidden feature
                    SetOuputTimeOverriddenStartEndTime(afValue);
                    if (afValue.Value == null) {
                        continue;
                    }

                    string theString = String.Empty;
                    double utcSeconds = ((DateTime)afValue.Timestamp).ToUtcSeconds();
                    bool isEnum = false;
                    object normalize = null;
                    double numValue = 0.0;

                    normalize = GetValue(propertyType, afValue.Value, out theString, ref isEnum, afValue.IsGood);

                    // Bad-quality values are always plotted at 0, whatever GetValue returned,
                    // though any display string it set is kept.
                    if (normalize == null || afValue.IsGood == false) {
                        normalize = (double)0;
                    }

                    if (!(normalize is Double)) {
                        double converted; 
                        // An int from an enumeration or a boolean becomes a double here when
                        // conversion succeeds; text that cannot be read as a number stays
                        // non-numeric.
                        if (ChangeToDouble(normalize, out converted)) {
                            normalize = converted;
                        }
                    }

                    numValue = 0.0;

                    if (normalize is Double) {
                        numValue = (Double)normalize;
                        // The two checks run separately: with the scale at 0..100, values -5, 50
                        // and 120 leave Minimum -5 and Maximum 120 and flag the trace definition
                        // for reset.
                        if (numValue < dataSet.Minimum) {
                            // Set the low/high "initialization" values with the first value found in the data outside of existing low/high values
                            dataSet.Minimum = numValue;
                            this.NeedToSetTraceDef = true;
                        } if (numValue > dataSet.Maximum) {
                            dataSet.Maximum = numValue;
                            this.NeedToSetTraceDef = true;
                        }
                    } else if (afValue.IsGood || normalize is String) {
                        if (String.IsNullOrEmpty(theString)) {
                            theString = ChangeToString(normalize);
                        }
                        if (theString == null) {
                            theString = string.Empty;
                        }
                    }

                    // The quality flag goes into the event attributes so good and bad points can
                    // be drawn differently.
                    EventAttributes attributes = afValue.IsGood ? EventAttributes.Good : EventAttributes.Bad;
                    EventDataVisual visualData = dataSet.CreateEventData(numValue, theString, utcSeconds, attributes);
                    dataSet.Add(visualData);
                } catch (Exception ex) {
                    // It doesn't make sense to add more than a log, so we just go on with the next value
                    _Logger.Error(ex.Message);
                    continue;
                }
            }
        }

        // the following method is needed by output time overidden feature
        private void SetOuputTimeOverriddenStartEndTime(AFValue afValue) { 
            // Expands the tracked span to cover each timestamp only in override mode: timestamps
            // 10:00, 09:00 and 11:00 give 09:00 to 11:00. No member of this class resets these
            // fields, so the span accumulates across batches.
            if (_isOutputTimeOverride) {
                if (_startTimeForOutputTimeOverridden > afValue.Timestamp) {
                    _startTimeForOutputTimeOverridden = afValue.Timestamp;
                }
                if (_endTimeForOutputTimeOverridden < afValue.Timestamp) {
                    _endTimeForOutputTimeOverridden = afValue.Timestamp;
                }
            }
        }
        #endregion
    }
}
