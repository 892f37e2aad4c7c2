/*
 * Turns analysis states that carry event frames into preview grid rows and trend series. AddResult
 * stores each generated event frame in a queue keyed by start time, together with the scalar
 * output values read from the state's first child rule state. GetResults takes the shared lock,
 * drains that queue into rows (one per event frame, then one indented row per child frame, depth
 * first) and returns only the rows built since the previous call. Columns start with name,
 * duration, start, end and optional severity; a start-trigger column and one column per scalar
 * attribute output are added lazily while rows are built, so earlier rows can be shorter than
 * later ones.
 */
using OSIsoft.AF;
using OSIsoft.AF.Analysis;
using OSIsoft.AF.Asset;
using OSIsoft.AF.EventFrame;
using OSIsoft.AF.Time;
using OSIsoft.AF.UnitsOfMeasure;
using OSIsoft.AN.Analysis.Calculation;
using OSIsoft.AN.Constants;
using OSIsoft.AN.Library;
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;

namespace OSIsoft.AN.UI
{
    internal class ANPreviewResultsBuilderForEventFrames : ANPreviewResultsBuilderBase, IANPreviewResultsBuilder
    {
        /// <summary>
        /// Index into ChildAnalysisRuleState of the child state whose Outputs must line up
        /// one-to-one with _resolvedOutputs.
        /// </summary>
        private const int PERuleIndex = 0;
        /// <summary>
        /// Spaces added per nesting level before a child frame's name; a frame two levels below the
        /// root gets 8 spaces.
        /// </summary>
        private static readonly int IndentationStep = 4;
        /// <summary>
        /// When true, column 4 holds severity and the first output column moves one place right.
        /// </summary>
        private bool _supportsSeverity;
        /// <summary>
        /// Null until settled by the first frame whose template lacks the trigger trait or whose
        /// trigger value is non-empty; true means the trigger column sits at
        /// _startIndexForEFOutputs - 1.
        /// </summary>
        private bool? _supportsTriggerName = null;
        /// <summary>
        /// One entry per resolved output: Item1 is the column index of its value, or -1 when it got
        /// no column (not scalar, no attribute, or name already taken); a null entry means the
        /// output is not yet processed.
        /// </summary>
        private Tuple<int, ANColumnInfo>[] _outputIndexToRowIndex = null;
        private IList<AFAnalysisRuleResolvedOutput> _resolvedOutputs = null;
        /// <summary>
        /// Rows built since the last GetResults; that method copies and then clears them.
        /// </summary>
        private List<object[]> _rowValuesList = new List<object[]>();

        /// <summary>
        /// The code uses enumeration position as the column index (Count - 1 on add,
        /// ToArray()[count] on read), so columns are only ever appended; Add returning false under
        /// ColumnNameEqualityComparer decides whether an output gets a column.
        /// </summary>
        private HashSet<ANColumnInfo> _columnDefinitions;

        //Stores the values of EVs which need to be converted and displayed.
        private SortedDictionary<AFTime, EventFrameRowData> _queuedEventFrames = new SortedDictionary<AFTime, EventFrameRowData>();

        /// <summary>
        /// Used by GetRowsToDisplay to find the attribute template behind a column and take its
        /// display digits.
        /// </summary>
        private AFElementTemplate _efTemplate;
        /// <summary>
        /// Gates output columns, collection of output values, display conversion and trending;
        /// stays false when no outputs resolve.
        /// </summary>
        private bool _hasStaticOrPIPtOutputs = false;
        /// <summary>
        /// Null when the target passed in is not an AFElement; assigned to every queued frame as
        /// its primary referenced element.
        /// </summary>
        private AFElement _target;
        /// <summary>
        /// Guards the queue, _rowValuesList and the column state changed by the methods whose names
        /// end in Unsafe.
        /// </summary>
        private Object _lock = new Object();
        /// <summary>
        /// Set to the fixed-column count at construction (4, or 5 with severity) and moved one
        /// right when the trigger column is added.
        /// </summary>
        private int _startIndexForEFOutputs = -1;
        /// <summary>
        /// Taken from the last row built: trend columns counted plus those past the trace limit;
        /// passed to ANPreviewResults.
        /// </summary>
        private int _qualifyingOutputTrends = 0;

        /// <summary>
        /// Throws on a null target or rule. The output map and trend table are created only when
        /// the rule resolves at least one scalar output; otherwise both stay null and only fixed
        /// columns appear.
        /// </summary>
        public ANPreviewResultsBuilderForEventFrames(AFObject target, string serverVersion, AFAnalysisRule analysisRule, bool hasMixedOutputs = false)
            : base()
        {
            Validate.NotNull(target, "target");
            Validate.NotNull(analysisRule, "analysisRule");
            _target = target as AFElement;
            _supportsSeverity = ANConfigurationValidator.SupportsSeverity(serverVersion);
            _resolvedOutputs = ANEventFrameHelper.GetResolvedScalarOutputs(analysisRule);
            _efTemplate = ANEventFrameHelper.GetEventFrameTemplate(analysisRule);
            if (_resolvedOutputs != null && _resolvedOutputs.Count > 0)
            {
                // hasMixedOutputs turns on output handling even when no resolved output has an
                // attribute.
                if (hasMixedOutputs || _resolvedOutputs.Where(o => o.Attribute != null).Any())
                {
                    this._hasStaticOrPIPtOutputs = true;
                }
                else
                {
                    this._hasStaticOrPIPtOutputs = false;
                }

                // Entries start null and are filled by AddOutputToColumnHeadersImpl the first time
                // rows are built.
                this._outputIndexToRowIndex = new Tuple<int, ANColumnInfo>[_resolvedOutputs.Count];
                this.TrendColumnHeaderInfoTable = new Dictionary<int, TrendColumnHeaderInfo>();
            }

            // Must follow the severity lookup, which decides whether column 4 exists and where
            // output columns begin.
            BuildColumnHeaders();
        }

        /// <summary>
        /// Sets up fixed headers only: _resolvedOutputs, the output map and
        /// TrendColumnHeaderInfoTable stay null and HasStaticOrPIPtOutputs is false, so
        /// GetTrendColumnHeaders returns null.
        /// </summary>
        internal ANPreviewResultsBuilderForEventFrames(string serverVersion)
        {
            _supportsSeverity = ANConfigurationValidator.SupportsSeverity(serverVersion);
            BuildColumnHeaders();
        }

        /// <summary>
        /// Use to resolve outputs where AFAnalysisRuleResolvedOutput.Attribute is <c>null</c>
        /// </summary>
        public IANManualDataCache DataCache { get; set; }

        /// <summary>
        /// Keyed by the column index of a trended output; null when the rule resolved no outputs.
        /// </summary>
        public IDictionary<int, TrendColumnHeaderInfo> TrendColumnHeaderInfoTable { get; private set; }

        /// <summary>
        /// The lock covers only reading the field; the returned object is the live queue itself.
        /// </summary>
        internal SortedDictionary<AFTime, EventFrameRowData> QueuedEventFrames
        {
            get
            {
                lock (_lock)
                {
                    return _queuedEventFrames;
                }
            }
        }

        private bool HasStaticOrPIPtOutputs
        {
            get
            {
                return _hasStaticOrPIPtOutputs;
            }
        }

        /// <summary>
        /// States with no event frame output are ignored. Output values are collected before the
        /// lock is taken; only the queue update runs under it.
        /// </summary>
        public void AddResult(IAFAnalysisRuleState state, AFTime? outputTimeStamp)
        {
            if (state.Outputs.OfType<AFEventFrame>().Any())
            {
                List<object> staticPipointOutputValues = null;
                if (this.HasStaticOrPIPtOutputs)
                {
                    // A child state whose output count differs from the resolved outputs throws,
                    // naming the execution time.
                    IAFAnalysisRuleState subRuleState = state.ChildAnalysisRuleState[PERuleIndex];
                    if (subRuleState.Outputs.Count != this._resolvedOutputs.Count)
                    {
                        throw new InvalidOperationException(string.Format(LocalizedResources.E_FailedToAddIncompatiblePreviewResult, state.ExecutionTime));
                    }

                    // Holds values only for outputs that have an attribute, in resolved order:
                    // with outputs A (attribute), B (none), C (attribute) the list has two
                    // entries, for A and C.
                    staticPipointOutputValues = new List<object>();
                    for (int i = 0; i < subRuleState.Outputs.Count; i++)
                    {
                        if (_resolvedOutputs[i].Attribute != null)
                        {
                            if (subRuleState.Outputs[i] == null)
                            {
                                // A missing output still takes a slot, as a "No output" value
                                // stamped with the execution time.
                                staticPipointOutputValues.Add(new AFValue(LocalizedResources.N_NoOutput, state.ExecutionTime));
                            }
                            else
                            {
                                // Get the AFValue based on the output which is read using GetOutput().
                                AFValue val = ANPreviewResultsBuilderBase.GetConvertedValue((AFValue)subRuleState.Outputs[i]);
                                // Values come from the child state's Outputs, converted by the
                                // base class's GetConvertedValue.
                                staticPipointOutputValues.Add(val);
                            }
                        }
                    }
                }

                lock (_lock)
                {
                    foreach (var eventFrame in state.Outputs.OfType<AFEventFrame>())
                    {
                        // Each frame is tied to the target element before its name is resolved.
                        eventFrame.PrimaryReferencedElement = this._target;
                        ANEventFrameHelper.ResolveName(eventFrame, false, this.DataCache, true, false);
                        // Keyed by start time, so a later state for the same frame is merged with
                        // the existing entry by FindAndSetRowValuesForEventFrame and replaces it.
                        _queuedEventFrames[eventFrame.StartTime] = FindAndSetRowValuesForEventFrame(eventFrame, staticPipointOutputValues, state.ExecutionTime);
                    }
                }
            }
        }

        /// <summary>
        /// Returns null when nothing new was built and the analysis is still running; once
        /// completed it always returns a result, possibly with no rows, after flushing every queued
        /// frame, open ones included.
        /// </summary>
        public ANPreviewResults GetResults(bool isCompleted)
        {
            // BuildRowData takes the lock itself, so it is called before the lock here.
            bool hasMillisecondsStart = BuildRowData(isCompleted);
            ANPreviewResults result;
            lock (_lock)
            {
                if (_rowValuesList.Count == 0 && !isCompleted)
                {
                    return null;
                }

                result = new ANPreviewResults(
                    this,
                    this._columnDefinitions,
                    _rowValuesList.ToArray(),
                    hasMillisecondsStart,
                    false,
                    false,
                    0,
                    _qualifyingOutputTrends);
                // Clearing here makes the next call return only rows built after this one.
                _rowValuesList.Clear();
            }
            return result;
        }

        /// <summary>
        /// Returns DisplayValue for EF Template specific attribute columns and , unchanged AFValue otherwise
        /// to display in preview results
        /// </summary>
        /// <param name="previewResults">Tthe ANPreviewResults containing both row and column values</param>
        public IEnumerable<object[]> GetRowsToDisplay(ANPreviewResults previewResults)
        {
            // Lazy iterator: rows are converted only as the caller enumerates them, and without
            // outputs every row passes through as stored.
            foreach (object[] rowData in previewResults.RowValues)
            {
                // Do not alter row values if there are no static or pipoint outputs
                if (!this.HasStaticOrPIPtOutputs)
                {
                    yield return rowData;
                }
                else
                {
                    // A new array, so the row stored in previewResults keeps its AFValue objects.
                    object[] filteredRowData = new object[rowData.Length];

                    for (int i = 0; i < rowData.Length; i++)
                    {
                        // Non-AFValue cells such as name, duration, times, severity and trigger
                        // name are copied unchanged.
                        AFValue afVal = rowData[i] as AFValue;

                        if (afVal == null)
                        {
                            filteredRowData[i] = rowData[i];
                            continue;
                        }
                        else
                        {
                            // We can not read nested values inside a DBNull object. 
                            // Thus, we need to convert the value inside an AFValue to DBNull if it is null
                            // so that the value is allowed to be displayed in a data grid.
                            if (afVal.Value == null)
                            {
                                filteredRowData[i] = DBNull.Value;
                                continue;
                            }
                        }

                        // Nested attribute may not be initialized if added initially but not configured from UI
                        AFAttributeTemplate subAttr = AFAttributeTemplate.FindAttributeTemplate(
                            previewResults.ColumnHeaders[i].DisplayName,
                            _efTemplate);

                        // The attribute template is looked up by the column's display name in the
                        // event frame template, and its digits go into the nested display value
                        // built for the cell.
                        int? digits = DisplayValueBuilder.GetDisplayDigitsSafe(subAttr);
                        filteredRowData[i] = DisplayValueBuilder.GetNestedDisplayValue(afVal, LocalizedResources.N_NoOutput, false, digits);
                    }

                    yield return filteredRowData;
                }
            }
        }

        /// <summary>
        /// Returns a list of numerical static attribute column data / EF outputs (with no array / PI point data reference DataReferenceIDs.PIPoint)
        /// within the limit for trending
        /// Call GetTrendColumnHeaders to obtain the corresponding column headers
        /// </summary>
        /// <param name="previewResults">the ANPreviewResults containing both row and column values</param>
        public IEnumerable<AFValues> GetColumnsToTrend(ANPreviewResults previewResults)
        {
            // No rows or no outputs give an empty sequence; otherwise the base class builds the
            // series from the columns recorded in TrendColumnHeaderInfoTable.
            if (!previewResults.RowValues.Any() || !this.HasStaticOrPIPtOutputs)
            {
                return Enumerable.Empty<AFValues>();
            }

            return ANPreviewResultsBuilderBase.GetColumnsToTrend(previewResults, this.TrendColumnHeaderInfoTable, false, true);
        }

        public IEnumerable<ANColumnInfo> GetTrendColumnHeaders(ANPreviewResults previewResults)
        {
            var table = this.TrendColumnHeaderInfoTable;
            // Returns null rather than an empty sequence when the table was never created.
            return table?.Values.Select(item => item.ColumnInfo);
        }

        private static void CreateAndAddItem(EventFrameRowData rowData, AFEventFrame childEventFrame, List<object> rowValues)
        {
            // Replaces any existing child map with a new one holding only this child; callers use
            // it only when the map is null.
            Dictionary<AFEventFrame, List<object>> dictChildEFRowValues = new Dictionary<AFEventFrame, List<object>>();
            dictChildEFRowValues.Add(childEventFrame, rowValues);
            rowData.ChildEFOutputValues = dictChildEFRowValues;
        }

        // The row data returned from archive always displays static attribute values of the queue / cookDown event frame (and not the rootCause
        // event frame within it). To display rootCause event frame, CA implementation uses RootCauseAttribute template naming convention
        // to retrieve event frame attribute values from the child event frames.
        private static bool TryGetRootCause(AFEventFrame eventFrame, EventFrameRowData rowData, out List<object> rootCauseOutputs)
        {
            // The child output map is searched by frame name, not by instance, and the first match
            // wins.
            rootCauseOutputs = null;
            if (ANEventFrameHelper.IsRootCause(eventFrame))
            {
                if (rowData.ChildEFOutputValues != null)
                {
                    List<object> childEFOutputs = rowData.ChildEFOutputValues
                                                        .Where(r => r.Key.Name.Equals(eventFrame.Name))
                                                        .Select(v => v.Value).FirstOrDefault();
                    if (childEFOutputs != null)
                    {
                        rootCauseOutputs = childEFOutputs;
                        return true;
                    }
                }
            }
            return false;
        }

        private static bool TryGetZeroTimeEF(AFEventFrame eventFrame, EventFrameRowData rowData, out List<object> zeroTimeEFOutputs)
        {
            // The child list's length follows the parent's output list, so the child row has as
            // many cells as the parent's outputs.
            int rowDataCount = 0;
            if (rowData.EFOutputValues != null)
            {
                rowDataCount = rowData.EFOutputValues.Count;
            }

            zeroTimeEFOutputs = null;
            // A zero-duration child whose parent has no outputs falls through to false and later
            // gets a row with no outputs.
            if (ANEventFrameHelper.IsZeroDuration(eventFrame))
            {
                if (rowDataCount > 0)
                {
                    zeroTimeEFOutputs = new List<object>();
                    // set zerotime EF outputs to NA to build preview results with these values
                    for (int i = 0; i < rowDataCount; i++)
                    {
                        // With a parent holding 3 outputs the child gets 3 values, each the
                        // NA-for-preview text.
                        zeroTimeEFOutputs.Add(new AFValue(LocalizedResources.N_NAForPreview));
                    }

                    return true;
                }
            }

            return false;
        }

        private static bool CheckIfNAForPreviewOutput(object eventFrameRowDataAtCount)
        {
            // True only for an AFValue whose Value is a string equal to the NA-for-preview text;
            // any other object or value gives false.
            var eventFrameRowDataAtCountAsAFValue = eventFrameRowDataAtCount as AFValue;
            if (eventFrameRowDataAtCountAsAFValue != null)
            {
                return eventFrameRowDataAtCountAsAFValue.Value as string == LocalizedResources.N_NAForPreview;
            }

            return false;
        }

        private void BuildColumnHeaders()
        {
            // Fixed columns go in this order and CreateRowData writes them by position: 0 name, 1
            // duration, 2 start, 3 end, 4 severity.
            _columnDefinitions = new HashSet<ANColumnInfo>(new ColumnNameEqualityComparer());
            this._columnDefinitions.Add(new ANColumnInfo()
            {
                DisplayName = LocalizedResources.N_Name,
                IsSpecial = true,
                ColumnType = typeof(string)
            });

            this._columnDefinitions.Add(new ANColumnInfo()
            {
                DisplayName = LocalizedResources.N_Duration,
                IsSpecial = true,
                ColumnType = typeof(TimeSpan)
            });

            this._columnDefinitions.Add(new ANColumnInfo()
            {
                DisplayName = LocalizedResources.N_StartTime,
                IsSpecial = true,
                ColumnType = typeof(AFTime)
            });

            this._columnDefinitions.Add(new ANColumnInfo()
            {
                DisplayName = LocalizedResources.N_EndTime,
                IsSpecial = true,
                ColumnType = typeof(AFTime)
            });

            if (this._supportsSeverity)
            {
                this._columnDefinitions.Add(new ANColumnInfo()
                {
                    DisplayName = LocalizedResources.N_Severity,
                    IsSpecial = true,
                    ColumnType = typeof(string)
                });
            }

            // If EF Template itself does not have additional attributes defined, we need to add the EF output columns here
            if (_startIndexForEFOutputs < 0)
            {
                // With severity supported five fixed columns exist, so outputs start at index 5;
                // without it, at 4.
                this._startIndexForEFOutputs = _columnDefinitions.Count;
            }
        }

        /// <summary>
        /// Counters are passed in by the caller, which starts them at zero for every row, so the
        /// table grows across rows while the counts describe the last row only.
        /// </summary>
        private void AddOutputColumnsToTrend(ref int trendColumnCounter, ref int trendsOverLimit, object[] rowValues)
        {
            // Add static attributes/PIPoint outputs to DisplayName and TrendColumnHeaderInfoTable if they are numerical
            for (int i = 0; i < this._outputIndexToRowIndex.Length; i++)
            {
                // Outputs without a column are skipped.
                if (this._outputIndexToRowIndex[i].Item1 != -1)
                {
                    int rowIndex = this._outputIndexToRowIndex[i].Item1;
                    ANColumnInfo columnInfo = this._outputIndexToRowIndex[i].Item2;

                    // Exclude DisplayValue which has type other than double, long and datetime, or is an array
                    if (columnInfo.ColumnType == typeof(DisplayValue))
                    {
                        // Array values are left out of the trend; a cell that is not an AFValue
                        // still goes on to the checks below.
                        AFValue val = rowValues[rowIndex] as AFValue;
                        if (val != null && DisplayValueHelper.IsArray(val))
                        {
                            continue;
                        }

                        // Exlude duplicate attributes as it is allowed in UI. Stop adding when the limit has been reached 
                        if (TrendColumnHeaderInfoTable.ContainsKey(rowIndex))
                        {
                            // An output already in the table is counted again so that
                            // trendColumnCounter covers it for this row.
                            trendColumnCounter++;
                        }
                        else if ((TrendColumnHeaderInfoTable.Count < ANTrendViewModel.MaxNoOfOutputOnlyTracesDisplayed) &&
                            (!TrendColumnHeaderInfoTable.Any(item => String.Compare(item.Value.ColumnInfo.DisplayName, columnInfo.DisplayName, true) == 0)))
                        {
                            // A new trace is added only below the limit and only if no trace has
                            // the same name, ignoring case; a same-name output under the limit is
                            // neither added nor counted.
                            TrendColumnHeaderInfoTable.Add(rowIndex, new TrendColumnHeaderInfo() { TraceIndex = trendColumnCounter++, ColumnInfo = columnInfo });
                        }
                        else if (TrendColumnHeaderInfoTable.Count >= ANTrendViewModel.MaxNoOfOutputOnlyTracesDisplayed)
                        {
                            // Past the limit an output is counted but not added; for example 3 new
                            // outputs with a full table give trendsOverLimit 3.
                            trendsOverLimit++;
                        }
                    }
                }
            }
        }

        /// <summary>
        /// Adds the output to column headers.
        /// </summary>
        private void AddOutputToColumnHeadersImpl()
        {
            // Runs on every row but acts only on outputs whose entry is still null, so each output
            // is mapped once, in resolved order.
            for (int i = 0; i < this._resolvedOutputs.Count; i++)
            {
                AFAnalysisRuleResolvedOutput output = this._resolvedOutputs[i];
                if (this._outputIndexToRowIndex[i] != null)
                {
                    continue;
                }
                // Marked -1 first, so an output that gets no column is not examined again.
                this._outputIndexToRowIndex[i] = new Tuple<int, ANColumnInfo>(-1, null);
                if (output.OutputType == AFAnalysisOutputType.Scalar && output.Attribute != null)
                {
                    string columnName = output.Attribute.Name;

                    UOM defaultUOM = output.Attribute.DefaultUOM;

                    if (defaultUOM != null)
                    {
                        // An attribute Flow with default unit abbreviation m3/h becomes the column
                        // Flow (m3/h).
                        columnName = columnName + " (" + defaultUOM.Abbreviation + ")";
                    }

                    ANColumnInfo columnInfo = new ANColumnInfo()
                    {
                        DisplayName = columnName,
                        IsOutputColumn = true,
                        ColumnType = typeof(DisplayValue)
                    };

                    // Add returns false for a name already present, leaving the entry at -1;
                    // otherwise the new column's position is its last index.
                    if (this._columnDefinitions.Add(columnInfo))
                    {
                        this._outputIndexToRowIndex[i] = new Tuple<int, ANColumnInfo>(this._columnDefinitions.Count - 1, columnInfo);
                    }
                }
            }
        }

        /// <summary>
        /// This method has to be called while holding the _lock object.
        /// </summary>
        private void AddTemplateSpecificColumnHeadersUnsafe(AFEventFrame eventFrame)
        {
            if (_supportsTriggerName == null)
            { // We only have to look at the outputs of the EF generated by the first analysis, since all EFs generated will have the same template
                // A null frame or template also gives null here, which settles the flag as false.
                AFAttributeTemplate startTriggerAttributeTemplate = eventFrame?.Template?.GetAttributeTemplateByTrait(AFAttributeTrait.AnalysisStartTriggerName); // May be null
                if (startTriggerAttributeTemplate == null)
                {
                    this._supportsTriggerName = false;
                }
                else
                {
                    // The value is read from the frame's attribute with the trait template's name;
                    // a missing attribute or value gives null.
                    string startTriggerAttributeValue = eventFrame.Attributes[startTriggerAttributeTemplate.Name]?.GetValue()?.Value?.ToString();
                    // Compared before adding, because the trigger column has to come before any
                    // output column.
                    if (this._columnDefinitions.Count > this._startIndexForEFOutputs)
                    {
                        // Output columns already follow the fixed columns, so the trigger column cannot be placed before them.
                        this._supportsTriggerName = false;
                    }
                    else if (!string.IsNullOrEmpty(startTriggerAttributeValue))
                    { // We only want to add the column if there's a value in the trigger name attribute (otherwise, it means that the person
                        // configuring the template questionnaire left the column configuration empty). As such, we don't set _supportsTriggerName = false
                        // after this test.
                        this._columnDefinitions.Add(new ANColumnInfo()
                        {
                            DisplayName = LocalizedResources.N_StartTriggerName,
                            IsSpecial = true,
                            ColumnType = typeof(string)
                        });
                        this._supportsTriggerName = true;
                        // The trigger column goes right after the fixed columns and outputs move
                        // one place right. No output columns are there yet, as checked above.
                        this._startIndexForEFOutputs = _columnDefinitions.Count;
                    }
                }
            }
        }

        /// <summary>
        /// endTime is the state's execution time. Rebuilds the queue entry for a frame: outputs go
        /// to the child frame ending at that time when one exists, or to the frame itself when it
        /// ends then.
        /// </summary>
        private EventFrameRowData FindAndSetRowValuesForEventFrame(AFEventFrame eventFrame, List<object> rowValues, AFTime endTime)
        {
            EventFrameRowData foundParentEFRowData = null;
            // An entry with the same start time, if any, carries child outputs from earlier
            // states.
            _queuedEventFrames.TryGetValue(eventFrame.StartTime, out foundParentEFRowData);
            // Among children ending at the execution time, one with non-zero duration is
            // preferred; otherwise the first child ending then, zero-duration or not, is taken.
            var childEventFrame = eventFrame.EventFrames.Any(e => e.EndTime.Equals(endTime) && !ANEventFrameHelper.IsZeroDuration(e)) ?
                                    eventFrame.EventFrames.Where(e => e.EndTime.Equals(endTime) && !ANEventFrameHelper.IsZeroDuration(e)).FirstOrDefault() :
                                    eventFrame.EventFrames.Where(e => e.EndTime.Equals(endTime)).FirstOrDefault();

            if (childEventFrame != null)
            {
                if (foundParentEFRowData == null)
                {
                    foundParentEFRowData = new EventFrameRowData(eventFrame);
                    CreateAndAddItem(foundParentEFRowData, childEventFrame, rowValues);
                }
                else
                {
                    Dictionary<AFEventFrame, List<object>> listChildEFRowValues = foundParentEFRowData.ChildEFOutputValues;
                    if (listChildEFRowValues == null)
                    {
                        CreateAndAddItem(foundParentEFRowData, childEventFrame, rowValues);
                    }
                    else
                    {
                        listChildEFRowValues[childEventFrame] = rowValues;
                    }
                    // The entry is pointed at the latest frame instance, whose end time the check
                    // below reads.
                    foundParentEFRowData.EventFrame = eventFrame;
                }
            }
            if (foundParentEFRowData == null)
            {
                // Reached only when no child ends now and nothing was queued: the frame carries
                // these outputs itself.
                return new EventFrameRowData(eventFrame, rowValues);
            }
            else
            {
                // Parent outputs are set only when the parent closes at this execution time.
                if (foundParentEFRowData.EventFrame.EndTime.Equals(endTime))
                {
                    if (childEventFrame == null)
                    {
                        foundParentEFRowData.EFOutputValues = rowValues;
                    }
                    else
                    {
                        // When a child ends at the same time, the child keeps the real values and
                        // the parent shows NA-for-preview with the same timestamps.
                        foundParentEFRowData.EFOutputValues = rowValues != null ? (from r in rowValues select new AFValue(LocalizedResources.N_NAForPreview, (r as AFValue).Timestamp)).ToList<object>() : null;
                    }
                    List<object> zeroDurationEFOutputs;
                    // A zero-duration parent whose only child entry is this child gets the real
                    // values, and the child gets the NA copies instead.
                    if (ANEventFrameHelper.IsZeroDuration(eventFrame) && childEventFrame != null && foundParentEFRowData.ChildEFOutputValues != null && (foundParentEFRowData.ChildEFOutputValues.TryGetValue(childEventFrame, out zeroDurationEFOutputs)) &&
                        (foundParentEFRowData.ChildEFOutputValues.Count == 1))
                    {
                        foundParentEFRowData.EFOutputValues = rowValues;
                        foundParentEFRowData.ChildEFOutputValues[childEventFrame] = rowValues != null ? (from r in rowValues select new AFValue(LocalizedResources.N_NAForPreview, (r as AFValue).Timestamp)).ToList<object>() : null;
                    }
                }
                return foundParentEFRowData;
            }
        }
        
        private bool BuildRowData(bool isCompleted)
        {
            // Keys are collected and removed after the loop, since the dictionary cannot change
            // while being enumerated.
            List<AFTime> eventFrameKeysToRemove = new List<AFTime>();
            int millisecondCount = 0;
            bool hasMillisecondsCount = false;
            if (this._queuedEventFrames != null)
            {
                lock (_lock)
                {
                    foreach (var eventFrame in this._queuedEventFrames)
                    {
                        // The condition reduces to closed frames while running and every frame
                        // once completed; open frames stay queued until then.
                        if (eventFrame.Value.EventFrame.EndTime < AFTime.MaxValue && !isCompleted || isCompleted
                            )
                        {
                            // Each queued frame starts at level 0; its children are added by
                            // recursion.
                            AddEventFrameToRowUnsafe(eventFrame.Value, 0, ref millisecondCount);
                            eventFrameKeysToRemove.Add(eventFrame.Key);
                        }
                    }

                    foreach (var aftime in eventFrameKeysToRemove)
                    {
                        this._queuedEventFrames.Remove(aftime);
                    }
                    // True when more timestamps carry milliseconds than there are rows: 3 rows
                    // with 4 such start or end times give true.
                    hasMillisecondsCount = millisecondCount > _rowValuesList.Count;
                }
            }
            else
            {
                return hasMillisecondsCount;
            }

            return hasMillisecondsCount;
        }

        /// <summary>
        /// Adds the row for one frame, then rows for its children one level deeper; the caller must
        /// hold _lock.
        /// </summary>
        private void AddEventFrameToRowUnsafe(EventFrameRowData rowData, int level, ref int millisecondCount)
        {
            AFEventFrame eventFrame = rowData.EventFrame;

            // The trigger column has to exist before any output column is added, so this check
            // comes first.
            if (this._supportsTriggerName == null)
            {
                // Must run before output columns are added, so that the trigger column comes right
                // after the fixed columns.
                AddTemplateSpecificColumnHeadersUnsafe(eventFrame);
            }

            if (this.HasStaticOrPIPtOutputs)
            {
                // Output columns are added before the row array is sized, so this row already has
                // cells for them.
                AddOutputToColumnHeadersImpl();
            }

            //Need to add Event Frames properties
            object[] rowValues = CreateRowData(rowData, level, ref millisecondCount);

            if (this.HasStaticOrPIPtOutputs)
            {
                int trendColumnCounter = 0;
                int trendsOverLimit = 0;
                // _qualifyingOutputTrends is overwritten for every row, so the last row built sets
                // it.
                this.AddOutputColumnsToTrend(ref trendColumnCounter, ref trendsOverLimit, rowValues);
                _qualifyingOutputTrends = trendColumnCounter + trendsOverLimit;
            }
            this._rowValuesList.Add(rowValues);

            if (eventFrame.HasChildEventFrames)
            {
                level++;
                foreach (AFEventFrame childEventFrame in eventFrame.EventFrames)
                {
                    List<object> efRowValues;
                    // A child's outputs are taken from the explicit child map first, then by
                    // root-cause name match, then as NA copies for a zero-duration child.
                    if (rowData.ChildEFOutputValues != null && (rowData.ChildEFOutputValues.TryGetValue(childEventFrame, out efRowValues)))
                    {
                        AddEventFrameToRowUnsafe(new EventFrameRowData(childEventFrame, efRowValues), level, ref millisecondCount);
                    }
                    else
                    {
                        List<object> rootCauseOutputs;
                        List<object> zeroTimeEFOutputs;
                        if (TryGetRootCause(childEventFrame, rowData, out rootCauseOutputs))
                        {
                            AddEventFrameToRowUnsafe(new EventFrameRowData(childEventFrame, rootCauseOutputs), level, ref millisecondCount);
                        }
                        else if (TryGetZeroTimeEF(childEventFrame, rowData, out zeroTimeEFOutputs))
                        {
                            AddEventFrameToRowUnsafe(new EventFrameRowData(childEventFrame, zeroTimeEFOutputs), level, ref millisecondCount);
                        }
                        else
                        {
                            // With no outputs found, CreateRowData fills every output cell with
                            // "No output".
                            AddEventFrameToRowUnsafe(new EventFrameRowData(childEventFrame, null), level, ref millisecondCount);
                        }
                    }
                }
            }
        }

        private object[] CreateRowData(EventFrameRowData rowData, int level, ref int millisecondCount)
        {
            AFEventFrame eventFrame = rowData.EventFrame;
            // Sized to the current column count, so columns added later are missing from rows
            // built earlier.
            object[] rowValues = new object[this._columnDefinitions.Count];

            int count = this._startIndexForEFOutputs;

            // A level-1 child named Pump becomes "    Pump" (four spaces); root frames are not
            // indented.
            rowValues[0] = level > 0 ? new string(' ', level * ANPreviewResultsBuilderForEventFrames.IndentationStep) + eventFrame.Name : eventFrame.Name;

            if (eventFrame.EndTime == AFTime.MaxValue)
            {
                // If the event frame is still open, we set the duration to be rel(*) - event frame start time.
                // The UI will not update this value as time changes but will update the time when a calculation is run.
                rowValues[1] = AFTime.Now - eventFrame.StartTime;
            }
            else
            {
                rowValues[1] = eventFrame.EndTime - eventFrame.StartTime;
                rowValues[3] = eventFrame.EndTime;
            }

            rowValues[2] = eventFrame.StartTime;

            if (this._supportsSeverity)
            {
                // Index 4 holds severity only when the severity column was added.
                rowValues[4] = eventFrame.Severity.ToString();
            }

            if (this._supportsTriggerName ?? false)
            {
                AFAttribute triggerAttr = eventFrame.GetAttributeByTrait(AFAttributeTrait.AnalysisStartTriggerName); // May be null
                // The trigger column is the one just before the first output column; a frame
                // without the trait attribute gets null there.
                rowValues[this._startIndexForEFOutputs - 1] = triggerAttr?.GetValue()?.Value;
            }

            // Counts start and end times with milliseconds for the flag BuildRowData computes.
            if (eventFrame.StartTime.UtcTime.Millisecond > 0)
            {
                millisecondCount++;
            }

            if (eventFrame.EndTime.UtcTime.Millisecond > 0)
            {
                millisecondCount++;
            }

            // Add the event frame template attribute columns
            if (this.HasStaticOrPIPtOutputs && count != -1)
            {
                // Fills every column from the first output column to the end; for example with
                // outputs starting at 6 and 8 columns, EFOutputValues[0] and [1] go to columns 6
                // and 7.
                int outputValuesLength = this._columnDefinitions.Count - count;

                for (int i = 0; i < outputValuesLength; i++)
                {
                    if (rowData.EFOutputValues != null && rowData.EFOutputValues[i] != null)
                    {
                        rowValues[count] = rowData.EFOutputValues[i];
                    }
                    else
                    {
                        rowValues[count] = new AFValue(LocalizedResources.N_NoOutput);
                    }

                    // A non-null result replaces the cell; null keeps the value just written.
                    AFValue convertedOutputValue = OverwritePIPointOutputsSpecificCases(eventFrame, rowValues[count], count);
                    if (convertedOutputValue != null)
                    {
                        rowValues[count] = convertedOutputValue;
                    }

                    count++;
                }
            }
            return rowValues;
        }

        /// <summary>
        /// Returns "No output" for a cell whose column maps to a PI Point attribute of the frame in
        /// three cases: root-cause frames, root frames with more than one child, and zero-duration
        /// child frames whose cell holds NA-for-preview. Otherwise returns null.
        /// </summary>
        private AFValue OverwritePIPointOutputsSpecificCases(AFEventFrame eventFrame, object eventFrameRowDataAtCount, int count)
        {
            AFValue convertedOverwritingValue = null;
            if (ANEventFrameHelper.IsRootCause(eventFrame) ||
                (eventFrame.Parent == null && ((eventFrame.EventFrames)?.Count > 1)) ||
                (ANEventFrameHelper.IsZeroDuration(eventFrame) && eventFrame.Parent != null && CheckIfNAForPreviewOutput(eventFrameRowDataAtCount)))
            {
                // The column's name is found by its position in the header set, matching the row
                // index.
                string name = this._columnDefinitions.ToArray()[count].DisplayName;
                AFAttribute attr = null;
                foreach (AFAttribute eventFrameAttribute in eventFrame.Attributes)
                {
                    // The attribute matches by plain name or by name plus the " (abbreviation)"
                    // suffix used when the column was created.
                    if (eventFrameAttribute.Name == name || (eventFrameAttribute.DefaultUOM != null && eventFrameAttribute.Name + " (" + eventFrameAttribute.DefaultUOM.Abbreviation + ")" == name))
                    {
                        attr = eventFrameAttribute;
                        break;
                    }
                }
                if (attr != null)
                {
                    // Attributes whose data reference is not a PI Point keep their value.
                    if (attr.DataReferencePlugIn?.ID == DataReferenceIDs.PIPoint)
                    {
                        convertedOverwritingValue = new AFValue(LocalizedResources.N_NoOutput);
                    }
                }
            }
            return convertedOverwritingValue;
        }

        /// <summary>
        /// Per-frame data held in the queue: the frame, its own output values, and output values
        /// for its child frames.
        /// </summary>
        internal class EventFrameRowData
        {
            private List<object> _efOutputValues;
            private AFEventFrame _eventFrame;
            private Dictionary<AFEventFrame, List<object>> _childEFRowValues;

            public EventFrameRowData(AFEventFrame eventFrame, List<object> efOutputValues = null)
            {
                this._eventFrame = eventFrame;
                this._efOutputValues = efOutputValues;
            }

            public AFEventFrame EventFrame
            {
                get { return this._eventFrame; }
                set { this._eventFrame = value; }
            }

            public List<object> EFOutputValues
            {
                get { return this._efOutputValues; }
                set { this._efOutputValues = value; }
            }

            /// <summary>
            /// Keyed by child frame; set through CreateAndAddItem or by assignment in
            /// FindAndSetRowValuesForEventFrame, and null until a child receives outputs.
            /// </summary>
            public Dictionary<AFEventFrame, List<object>> ChildEFOutputValues
            {
                get { return this._childEFRowValues; }
                set { this._childEFRowValues = value; }
            }
        }
    }
}
