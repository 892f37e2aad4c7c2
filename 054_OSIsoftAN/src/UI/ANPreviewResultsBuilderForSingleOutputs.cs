using OSIsoft.AF;
using OSIsoft.AF.Analysis;
using OSIsoft.AF.Asset;
using OSIsoft.AF.Data;
using OSIsoft.AF.Time;
using OSIsoft.AF.UnitsOfMeasure;
using OSIsoft.AN.Analysis.Calculation;
using System;
using System.Collections.Generic;
using System.Data;
using System.Linq;

namespace OSIsoft.AN.UI
{
    /// <summary>
    /// Represents a preview results builder for analysis rules wizard.
    /// </summary>
    class ANPreviewResultsBuilderForSingleOutputs : ANPreviewResultsBuilderBase, IANPreviewResultsBuilder
    {
        #region Private Fields

        /// <summary>
        /// Static, so every builder shares the time context of the one constructed most recently,
        /// and IsOutputTimeOveridden follows it.
        /// </summary>
        private static ANTimeContext _outputTimeContext;

        private AFObject _target;
        private IList<AFAnalysisRuleResolvedInput> _resolvedInputs;
        private IList<AFAnalysisRuleResolvedOutput> _resolvedOutputs;
        private List<Tuple<AFAttribute, AFAnalysisInputType>> _inputsWithType;
        private HashSet<ANColumnInfo> _columnHeaders;
        private BuilderState _state = new BuilderState();
        private object _lock = new object();
        /// <summary>
        /// Maps each flattened input position to its column index in the row, or -1 when the input
        /// has no column of its own.
        /// </summary>
        private Tuple<int, ANColumnInfo>[] _inputIndexToRowIndex;
        /// <summary>
        /// Maps each resolved output to its column index in the row, or -1 when the output is not
        /// an attribute output or its column name was already taken.
        /// </summary>
        private Tuple<int, ANColumnInfo>[] _outputIndexToRowIndex;
        private int _qualifyingInputTrends;
        private int _qualifyingOutputTrends;

        #endregion
       

        #region Constructors

        /// <summary>
        /// Initializes an instance of the <see cref="ANPreviewResultsBuilderForSingleOutputs"/> class.
        /// </summary>
        /// <param name="target">The target to use for preview. Cannot be null.</param>
        /// <param name="inputs">The resolved inputs for preview. Cannot be null.</param>
        /// <param name="outputs">The resolved outputs for preview. Cannot be null.</param>
        /// <param name="outputcontext">The target time to use for output calculation in preview, it's same to be the target time of the results preview.</param>
        public ANPreviewResultsBuilderForSingleOutputs(AFObject target, IList<AFAnalysisRuleResolvedInput> inputs, IList<AFAnalysisRuleResolvedOutput> outputs, ANTimeContext outputcontext)
        {
            if (target == null)
                throw new ArgumentNullException("target");
            if (inputs == null)
                throw new ArgumentNullException("inputs");
            if (outputs == null)
                throw new ArgumentNullException("outputs");

            _target = target;
            _resolvedInputs = inputs;
            _resolvedOutputs = outputs;
            // Must be set before Initialize, because the column layout depends on whether the
            // output time is overridden.
            _outputTimeContext = outputcontext;

            Initialize();
        }

        #endregion

        #region Internal Static Properties

        /// <summary>
        /// Whether the output time is overridden or not, i.e. whether the output time context is something other than the trigger time.
        /// </summary>
        public static bool IsOutputTimeOveridden
        {
            get { return !ANTimeContextParser.IsTriggerTime(_outputTimeContext); }
        }

        #endregion

        #region Public Properties

        /// <summary>
        /// Gets or sets the manual data cache.
        /// </summary>
        public IANManualDataCache DataCache { get; set; }

        /// <summary>
        /// Gets the trend column header info.
        /// </summary>
        public IDictionary<int, TrendColumnHeaderInfo> TrendColumnHeaderInfoTable { get; private set; }

        /// <summary>
        /// Gets or sets whether the trend column header information table has been initialized.
        /// </summary>
        private bool TrendColumnHeaderInfoTableInitialized { get; set; }

        #endregion

        #region Overridden Implementation methods

        /// <summary>
        /// Adds the analysis result to the preview results.
        /// If the output time is not overridden, the trigger time of the state is used for both the state time and output time.
        /// If the state does not match the resolved inputs and outputs, an exception is thrown.
        /// </summary>
        /// <param name="state">The analysis state to add.</param>
        /// <param name="outputTimeStamp">The output time to use when the first output has no value.</param>
        public void AddResult(IAFAnalysisRuleState state, AFTime? outputTimeStamp)
        {
            // The column maps were built from the resolved inputs and outputs, so a state with
            // other counts would index past them.
            if (!(TryValidateState(state)))
                throw new InvalidOperationException(string.Format(LocalizedResources.E_FailedToAddIncompatiblePreviewResult, state.ExecutionTime));

            object[] newRow = new object[_columnHeaders.Count];
            AFTime overrideTime = state.ExecutionTime;

            // Column 0 always holds the trigger time; column 1 holds the output time only when it
            // is overridden.
            newRow[0] = state.ExecutionTime;
            if (IsOutputTimeOveridden)
            {
                AFValue outputvalue = (AFValue)state.Outputs[0];
                // The override time comes from the first output's timestamp; when that output is
                // null the caller's timestamp is required, and Value throws if it is missing too.
                overrideTime = (outputvalue != null) ? outputvalue.Timestamp : outputTimeStamp.Value;
                // An empty override time is shown as a localized text, which is why that column is
                // typed as object.
                newRow[1] = (overrideTime.IsEmpty) ? LocalizedResources.InvalidOutputTime : (object)overrideTime;

            }
            for (int i = 0; i < state.Outputs.Count; ++i)
            {
                int outputRowIndex = _outputIndexToRowIndex[i].Item1;
                if (outputRowIndex != -1)
                {
                    if (state.Outputs[i] == null)
                    {
                        // A missing output still gets a value that carries a time, so the row
                        // shows a "no output" text instead of an empty cell.
                        newRow[outputRowIndex] = new AFValue(LocalizedResources.N_NoOutput, IsOutputTimeOveridden ? overrideTime : state.ExecutionTime);
                    }
                    else
                    {
                        AFValue val = GetConvertedValue((AFValue)state.Outputs[i]);
                        newRow[outputRowIndex] = val;
                    }
                }
            }

            // Counts flattened inputs, so a Value input with several attributes advances the
            // counter once per attribute, as the index map was built.
            int inputCounter = 0;
            foreach (object inputValue in GetFlattenedInputValues(state.Inputs))
            {
                int inputRowIndex = _inputIndexToRowIndex[inputCounter].Item1;
                if (inputRowIndex != -1)
                {
                    newRow[inputRowIndex] = inputValue;
                }
                inputCounter++;
            }

            lock (_lock)
            {
                _state.AddRow(state.ExecutionTime, overrideTime, newRow);
                // Trend columns are chosen once, from the first row added, since array detection
                // needs actual values.
                if (!TrendColumnHeaderInfoTableInitialized)
                {
                    int trendColumnCounter = 0;
                    int trendsOverLimit = 0;

                    AddOutputColumnsToTrend(ref trendColumnCounter, ref trendsOverLimit, newRow);
                    var primaryTrendsCounts = trendColumnCounter;
                    // Output trends that qualified, both charted and over the limit.
                    _qualifyingOutputTrends = trendColumnCounter + trendsOverLimit;
                    // Reset so the input count below does not include outputs over the limit.
                    trendsOverLimit = 0;

                    AddInputColumnsToTrend(ref trendColumnCounter, ref trendsOverLimit, newRow);
                    // Only the trend columns added for inputs count, plus the inputs over the
                    // limit.
                    _qualifyingInputTrends = trendColumnCounter - primaryTrendsCounts + trendsOverLimit;
                    TrendColumnHeaderInfoTableInitialized = true;
                }

            }
        }

        /// <summary>
        /// Gets the results of the analysis preview.
        /// </summary>
        /// <param name="isCompleted">Whether the results are complete for the time interval or not.</param>
        /// <returns>Returns the results of the analysis preview.</returns>
        public ANPreviewResults GetResults(bool isCompleted)
        {
            object[][] rowValues;
            bool canTrend;
            bool hasDuplicateTimestamps;
            bool hasInvalidOutputTimestamps;
            lock (_lock)
            {
                rowValues = _state.GetRowValues();
                // Trending is offered only when the millisecond count exceeds half the row count;
                // for example, 10 rows need at least 6.
                canTrend = _state.MillisecondCount > (rowValues.Length / 2);
                hasDuplicateTimestamps = _state.HasDuplicateOutputTimestamps;
                hasInvalidOutputTimestamps = _state.HasInvalidOutputTimestamps;
                // Read and cleared under one lock, so rows added concurrently are neither lost nor
                // returned twice.
                _state.Clear(isCompleted);
            }


            return new ANPreviewResults(this, _columnHeaders, rowValues, canTrend, hasDuplicateTimestamps, hasInvalidOutputTimestamps,_qualifyingInputTrends,_qualifyingOutputTrends);
        }

        /// <summary>
        /// Gets all rows (excluding column headers) with converted values that should be displayed in the UI.
        /// </summary>
        /// <param name="previewResults">The preview results.</param>
        /// <returns>List of list of objects.</returns>
        public IEnumerable<object[]> GetRowsToDisplay(ANPreviewResults previewResults)
        {
            foreach (var rowToConvert in previewResults.RowValues)
                yield return GetDisplayValues(rowToConvert);
        }

        /// <summary>
        /// When trending, you cannot do arithmetic on non-numeric data types (for example enums).
        /// This method will be called by the trending viewmodel to retrieve individual values (columns) for trending.
        /// Multiples calls each time one of the columns in the preview result is deemed 'trendable'.
        /// The IEnumerable returned will only be used until the next time this method is called.
        /// </summary>
        /// <param name="previewResults">Preview results to be trended.</param>
        public IEnumerable<AFValues> GetColumnsToTrend(ANPreviewResults previewResults)
        {
            // With no rows there are no first-row values to trend.
            if (!previewResults.RowValues.Any())
                return Enumerable.Empty<AFValues>();

            return GetColumnsToTrend(previewResults, TrendColumnHeaderInfoTable, IsOutputTimeOveridden, false);
        }

        /// <summary>
        /// Gets the column headers that should be used for preview results in trend.
        /// </summary>
        /// <param name="previewResults">Preview results</param>
        /// <returns>Trendable columns</returns>
        public IEnumerable<ANColumnInfo> GetTrendColumnHeaders(ANPreviewResults previewResults)
        {
            var traceInfoTable = TrendColumnHeaderInfoTable;
            if (traceInfoTable == null)
            {
                // Null, not empty, when the table is missing.
                return null;
            }
            return traceInfoTable.Values.Select(item => item.ColumnInfo);
        }

        #endregion

        #region Private Display methods

        /// <summary>
        /// Converts a row of raw values into the values to display. The time columns are kept as they are.
        /// </summary>
        private static object[] GetDisplayValues(object[] values)
        {
            int count = values.Length;
            object[] displayValues = new object[count];
            int index = 0;
            if (count < 1)
                return displayValues;

            // Time columns are copied unchanged; only the value columns are formatted.
            displayValues[index] = values[index];
            index++;
            if (IsOutputTimeOveridden)
            {
                displayValues[index] = values[index];
                index++;
            }

            for (int i = index; i < count; i++)
            {
                // Data inputs are read at the row's trigger time; if column 0 is not a time, the
                // current time is used.
                displayValues[i] = GetValueToDisplay(values[i], values[0] is AFTime ? (AFTime)values[0] : AFTime.Now);
            }
            return displayValues;
        }

        /// <summary>
        /// Gets the display value of a single cell, reading data inputs at the given time.
        /// </summary>
        private static object GetValueToDisplay(object value, AFTime time)
        {
            AFValue afValue = null;
            if (value is AFValue)
            {
                afValue = (AFValue)value;
            }
            else
            {
                AFData afData = value as AFData;
                if (afData != null)
                {
                    AFAttribute attribute = afData.Attribute;
                    if (attribute != null)
                    {
                        // Interpolation is preferred; a plain GetValue is the fallback, and
                        // without either the cell is shown as empty.
                        if (ANExtensions.TryIsSupportedDataMethod(attribute, AFDataMethods.InterpolatedValue))
                        {
                            afValue = afData.InterpolatedValue(time, null);
                        }
                        else if ((attribute.SupportedMethods & AFDataReferenceMethod.GetValue) != 0)
                        {
                            afValue = afData.Attribute.GetValue(time);
                        }
                    }
                }
            }

            // Null values and cells that could not be read both become DBNull.
            if (afValue?.Value == null)
                return DBNull.Value;

            return DisplayValueBuilder.GetNestedDisplayValue(afValue, LocalizedResources.N_NoOutput, false, null);
        }

        #endregion

        #region Private Initialization Methods

        /// <summary>
        /// Initializes all private fields.
        /// </summary>
        private void Initialize()
        {
            _inputsWithType = new List<Tuple<AFAttribute, AFAnalysisInputType>>();
            foreach (AFAnalysisRuleResolvedInput resolvedInput in _resolvedInputs)
            {
                // A Value input expands into one entry per attribute in its list, so one input can
                // fill several columns.
                if (resolvedInput.InputType == AFAnalysisInputType.Value)
                {
                    foreach (AFAttribute resolvedAttribute in resolvedInput.AttributeList)
                    {
                        _inputsWithType.Add(Tuple.Create(resolvedAttribute, resolvedInput.InputType));
                    }
                }
                else
                {
                    _inputsWithType.Add(Tuple.Create(resolvedInput.Attribute as AFAttribute, resolvedInput.InputType));
                }
            }
            // Columns are compared by name, so a duplicate name is not added and its source keeps
            // index -1.
            _columnHeaders = new HashSet<ANColumnInfo>(new ColumnNameEqualityComparer());
            TrendColumnHeaderInfoTable = new Dictionary<int, TrendColumnHeaderInfo>();
            _inputIndexToRowIndex = new Tuple<int, ANColumnInfo>[_inputsWithType.Count];
            _outputIndexToRowIndex = new Tuple<int, ANColumnInfo>[_resolvedOutputs.Count];
            BuildColumnHeaders();
        }


        private void BuildColumnHeaders()
        {
            ANColumnInfo timeColumnInfo = new ANColumnInfo { DisplayName = LocalizedResources.N_Time, IsSpecial = true, ColumnType = typeof(AFTime) };
            _columnHeaders.Add(timeColumnInfo);
            if (IsOutputTimeOveridden)
            {
                timeColumnInfo = new ANColumnInfo() { DisplayName = LocalizedResources.N_OverrideTime, IsSpecial = true, IsOutputColumn = true, ColumnType = typeof(object) };
                _columnHeaders.Add(timeColumnInfo);
            }

            // Paths relative to the target, compared with output display names to mark attributes
            // used both as input and as output.
            HashSet<string> inputNames = new HashSet<string>(_inputsWithType.Where(pair => pair.Item1 != null).Select(pair => pair.Item1.GetPath(_target)));
            List<string> inputsUsedAsOutput = new List<string>();

            // Outputs go first so their names are known when input columns are named.
            AddOutputToColumnHeadersImpl(inputNames, inputsUsedAsOutput);
            AddInputToColumnHeadersImpl(inputsUsedAsOutput);
        }

        #endregion

        #region Private Trend Column method
        /// <summary>
        /// Chooses the output columns to trend. Without an overridden output time the traces are limited by the overall trace limit;
        /// with an overridden output time they are limited by the output-only trace limit and duplicate display names are skipped.
        /// </summary>
        private void AddOutputColumnsToTrend(ref int trendColumnCounter, ref int trendsOverLimit, object[] rowValues)
        {
            for (int i = 0; i < _outputIndexToRowIndex.Length; i++)
            {
                // Skips outputs without a column of their own.
                if (_outputIndexToRowIndex[i].Item1 == -1) continue;
                int rowArrayIndex = _outputIndexToRowIndex[i].Item1;
                var columnInfo = _outputIndexToRowIndex[i].Item2;
                var currentRow = rowValues[rowArrayIndex] as AFValue;
                // Array values cannot be charted.
                if (currentRow != null && DisplayValueHelper.IsArray(currentRow))
                {
                    continue;
                }
                if (!IsOutputTimeOveridden)
                {
                    if (trendColumnCounter < ANTrendViewModel.MaxNoOfTracesDisplayed)
                    {
                        TrendColumnHeaderInfoTable.Add(rowArrayIndex, new TrendColumnHeaderInfo() { TraceIndex = trendColumnCounter++, ColumnInfo = columnInfo });
                    }
                    else
                    {
                        trendsOverLimit++;
                    }
                }
                else
                {
                    // Here the limit applies to the whole table, which holds only outputs at this
                    // point; a name already charted, compared without case, is skipped but not
                    // counted as over the limit.
                    if (TrendColumnHeaderInfoTable.Count < ANTrendViewModel.MaxNoOfOutputOnlyTracesDisplayed &&
                        TrendColumnHeaderInfoTable.All(item => string.Compare(item.Value.ColumnInfo.DisplayName, columnInfo.DisplayName, true) != 0))
                    {
                        TrendColumnHeaderInfoTable.Add(rowArrayIndex, new TrendColumnHeaderInfo() { TraceIndex = trendColumnCounter++, ColumnInfo = columnInfo });
                    }
                    else
                    {
                        if (TrendColumnHeaderInfoTable.Count >= ANTrendViewModel.MaxNoOfOutputOnlyTracesDisplayed)
                        {
                            trendsOverLimit++;
                        }
                    }
                }
            }
        }

        /// <summary>
        /// Chooses the input columns to trend. Array values are skipped. Without an overridden output time the traces are limited
        /// by the overall trace limit; with an overridden output time they are limited by the input-only trace limit and duplicate
        /// display names are skipped.
        /// </summary>
        private void AddInputColumnsToTrend(ref int trendColumnCounter, ref int trendsOverLimit, object[] rowValues)
        {
            // Counts only the input traces, so inputs get their own limit separate from the
            // outputs.
            int overallInputTracesCounter = 0;
            for (int i = 0; i < _inputIndexToRowIndex.Length; i++)
            {
                if (_inputIndexToRowIndex[i].Item1 == -1) continue;
                int rowArrayIndex = _inputIndexToRowIndex[i].Item1;
                var columnInfo = _inputIndexToRowIndex[i].Item2;
                var currentRow = rowValues[rowArrayIndex] as AFValue;
                if (currentRow != null && DisplayValueHelper.IsArray(currentRow))
                {
                    continue;
                }
                var afData = rowValues[rowArrayIndex] as AFData;
                // An unread data input is judged by its attribute type, because it has no value
                // yet.
                if (afData != null && afData.Attribute?.Type?.IsArray == true)
                {
                    continue;
                }

                if (!IsOutputTimeOveridden)
                {
                    if (trendColumnCounter < ANTrendViewModel.MaxNoOfTracesDisplayed)
                    {
                        TrendColumnHeaderInfoTable.Add(rowArrayIndex, new TrendColumnHeaderInfo() { TraceIndex = trendColumnCounter++, ColumnInfo = columnInfo });
                    }
                    else
                    {
                        trendsOverLimit++;
                    }
                }
                else
                {
                    // A name already charted, compared without case and including output columns,
                    // is skipped and not counted as over the limit.
                    if (overallInputTracesCounter < ANTrendViewModel.MaxNoOfInputOnlyTracesDisplayed &&
                        TrendColumnHeaderInfoTable.All(item => string.Compare(item.Value.ColumnInfo.DisplayName, columnInfo.DisplayName, true) != 0))
                    {
                        TrendColumnHeaderInfoTable.Add(rowArrayIndex, new TrendColumnHeaderInfo() { TraceIndex = trendColumnCounter++, ColumnInfo = columnInfo });
                        overallInputTracesCounter++;
                    }
                    else
                    {
                        if (overallInputTracesCounter >= ANTrendViewModel.MaxNoOfInputOnlyTracesDisplayed)
                        {
                            trendsOverLimit++;
                        }
                    }
                }
            }
        }
        #endregion

        #region Private Column Header methods

        private void AddOutputToColumnHeadersImpl(HashSet<string> inputNames, List<string> inputsUsedAsOutput)
        {
            for (int i = 0; i < _resolvedOutputs.Count; ++i)
            {
                AFAnalysisRuleResolvedOutput resolvedOutput = _resolvedOutputs[i];
                _outputIndexToRowIndex[i] = new Tuple<int, ANColumnInfo>(-1, null);
                // Single-value outputs (the outputs this builder is chosen for) are written to
                // their mapped attribute as attribute outputs are.
                if (resolvedOutput.OutputType != AFAnalysisOutputType.Attribute && resolvedOutput.OutputType != AFAnalysisOutputType.Single)
                    continue;

                string displayName = resolvedOutput.DisplayName;

                // Compared before the unit suffix is added, as input names here have none.
                bool isAttributeUsedAsInput = inputNames.Contains(displayName);
                if (isAttributeUsedAsInput)
                {
                    // Stored without the unit suffix, to match input paths without a unit.
                    inputsUsedAsOutput.Add(displayName);
                }

                UOM uom = resolvedOutput.Attribute?.DefaultUOM;
                if (uom != null)
                {
                    displayName += " (" + uom.Abbreviation + ")";
                }

                if (isAttributeUsedAsInput)
                {
                    displayName = string.Format(LocalizedResources.P_AttributeUsedAsOutput, displayName);
                }

                ANColumnInfo columnInfo = new ANColumnInfo { DisplayName = displayName, IsOutputColumn = true, ColumnType = typeof(DisplayValue) };
                if (_columnHeaders.Add(columnInfo)) //if it already exists, the column is not added again.
                {
                    // Column index equals the set count minus one, which holds only while columns
                    // are added in order and never removed.
                    _outputIndexToRowIndex[i] = new Tuple<int, ANColumnInfo>(_columnHeaders.Count - 1, columnInfo);
                }
            }

        }

        private void AddInputToColumnHeadersImpl(List<string> inputsUsedAsOutput)
        {
            for (int i = 0; i < _inputsWithType.Count; i++)
            {
                _inputIndexToRowIndex[i] = new Tuple<int, ANColumnInfo>(-1, null);
                var resolvedAttribute = _inputsWithType[i].Item1;
                var currentInputType = _inputsWithType[i].Item2;

                // Other input types get no column; their index stays -1.
                if (currentInputType != AFAnalysisInputType.Attribute && currentInputType != AFAnalysisInputType.Value
                    && currentInputType != AFAnalysisInputType.Data)
                    continue;

                if (resolvedAttribute != null)
                {
                    string displayName = resolvedAttribute.GetPath(_target);
                    // Checked before the unit suffix is added.
                    bool isAttributeUsedAsOutput = inputsUsedAsOutput.Contains(displayName);
                    UOM uom = resolvedAttribute.DefaultUOM;
                    if (uom != null)
                    {
                        displayName += " (" + uom.Abbreviation + ")";
                    }
                    if (isAttributeUsedAsOutput)
                    {
                        displayName = string.Format(LocalizedResources.P_AttributeUsedAsInput, displayName);
                    }
                    var columnInfo = new ANColumnInfo { DisplayName = displayName, ColumnType = typeof(DisplayValue) };
                    if (_columnHeaders.Add(columnInfo))
                    {
                        // Same count-minus-one rule as for outputs.
                        _inputIndexToRowIndex[i] = new Tuple<int, ANColumnInfo>(_columnHeaders.Count - 1, columnInfo);
                    }
                }
            }

        }

        #endregion

        #region Private Add Result methods

        private bool TryValidateState(IAFAnalysisRuleState state)
        {
            // Only counts are compared; the value types are not checked.
            return state.Inputs.Count == _resolvedInputs.Count && state.Outputs.Count == _resolvedOutputs.Count;
        }

        private IEnumerable<object> GetFlattenedInputValues(IList<object> inputs)
        {
            int index = 0;

            foreach (object inputValue in inputs)
            {
                // Indexes the flattened list; the raw input loop advances it by the size of each
                // Value list to stay aligned.
                AFAnalysisInputType inputType = _inputsWithType[index].Item2;
                int increment = 1;

                switch (inputType)
                {
                    case AFAnalysisInputType.Attribute:
                        yield return (AFValue)inputValue;
                        break;
                    case AFAnalysisInputType.Value:
                        IList<AFValue> inputValues = inputValue as IList<AFValue>;
                        // Assumes a Value input always arrives as an IList of AFValue.
                        increment = inputValues.Count;
                        foreach (AFValue value in inputValues)
                        {
                            yield return value;
                        }
                        break;
                    case AFAnalysisInputType.Data:
                        yield return (AFData)inputValue;
                        break;
                    default:
                        // Yields null to keep each position aligned with its map entry.
                        yield return null;
                        break;
                }
                index += increment;
            }
        }

        #endregion
    }
}
