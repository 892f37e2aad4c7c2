/*
 * Holds the working state of one analysis evaluation. The nested Builder registers each input and
 * output in order and hands back a slot number, while sharing lookup tables of AF objects, AFData
 * items keyed by attribute and time context, and lists of data indexes for multi-value inputs.
 * GetStateData freezes those lists into arrays. Each run then sets the execution time, which
 * empties the per-slot scratch array and the error map. GetValue lazily fetches inputs into that
 * scratch array and SetValue writes outputs there, and the output properties read the results
 * back. GetNewStateData makes another instance over the same tables with its own scratch values
 * and errors.
 */
using System;
using System.Collections.Generic;

using OSIsoft.AF;
using OSIsoft.AF.Analysis;
using OSIsoft.AF.Asset;
using OSIsoft.AF.Data;
using OSIsoft.AF.Diagnostics;
using OSIsoft.AF.EventFrame;
using OSIsoft.AF.Time;

namespace OSIsoft.AN.Analysis.Calculation
{
    internal sealed class ANStateData
    {
        /// <summary>
        /// Create an ANStateData.
        /// </summary>
        /// <param name="ioInfoLookup">The i o info lookup.</param>
        /// <param name="tableIndexLookup">The table index lookup.</param>
        /// <param name="afObjectList">The af object list.</param>
        /// <param name="multipleValuesList">The multiple values list.</param>
        /// <param name="afDataList">The af data list.</param>
        /// <param name="dynamicOutputIndex">Index of the dynamic output.</param>
        private ANStateData(
            IList<IOInfo> ioInfoLookup,
            IList<int> tableIndexLookup,
            IList<AFObject> afObjectList,
            IList<List<int>> multipleValuesList,
            IList<RichAFData> afDataList,
            int? dynamicOutputIndex)
        {
            // The builder's lists are copied into new arrays, so later registrations on the
            // builder leave this instance unchanged; the RichAFData entries themselves are the
            // same objects, not duplicates.
            _ioInfoLookup = new IOInfo[ioInfoLookup.Count];
            ioInfoLookup.CopyTo(_ioInfoLookup, 0);

            // This array runs parallel to _ioInfoLookup: position i holds the table index for slot
            // i, or NullValue/NoTable.
            _tableIndexLookup = new int[tableIndexLookup.Count];
            tableIndexLookup.CopyTo(_tableIndexLookup, 0);

            // A table the builder never needed stays null; no registered slot points into a table
            // that was not created, and UpdateDataItems checks _afDataList for null.
            if (afObjectList != null)
            {
                _afObjectList = new AFObject[afObjectList.Count];
                afObjectList.CopyTo(_afObjectList, 0);
            }

            if (multipleValuesList != null)
            {
                _multipleValuesList = new List<int>[multipleValuesList.Count];
                multipleValuesList.CopyTo(_multipleValuesList, 0);
            }

            if (afDataList != null)
            {
                _afDataList = new RichAFData[afDataList.Count];
                afDataList.CopyTo(_afDataList, 0);
            }

            // One scratch entry per slot, so any slot number from the builder is a valid index
            // here.
            _tmpValues = new object[_ioInfoLookup.Length];

            _dynamicOutputTimeIndex = dynamicOutputIndex;
        }

        /// <summary>
        /// Create an ANStateData.
        /// </summary>
        /// <param name="ioInfoLookup">The i o info lookup.</param>
        /// <param name="tableIndexLookup">The table index lookup.</param>
        /// <param name="afObjectList">The af object list.</param>
        /// <param name="multipleValuesList">The multiple values list.</param>
        /// <param name="afDataList">The af data list.</param>
        /// <param name="outputIndex">Index of the dynamic output.</param>
        private ANStateData(
            IOInfo[] ioInfoLookup,
            int[] tableIndexLookup,
            AFObject[] afObjectList,
            List<int>[] multipleValuesList,
            RichAFData[] afDataList,
            int? outputIndex)
        {
            // The arrays are shared by reference with the instance that called GetNewStateData;
            // only the scratch values, errors, input values and execution time belong to this
            // instance.
            _ioInfoLookup = ioInfoLookup;
            _tableIndexLookup = tableIndexLookup;
            _afObjectList = afObjectList;
            _multipleValuesList = multipleValuesList;
            _afDataList = afDataList;

            _tmpValues = new object[_ioInfoLookup.Length];

            _dynamicOutputTimeIndex = outputIndex;
        }

        public AFTime ExecutionTime
        {
            get
            {
                return _executionTime;
            }

            // Changing the time discards cached inputs, set outputs and recorded statuses, so
            // values from an earlier run can't leak into this one.
            set
            {
                _executionTime = value;
                _errors = null;
                Array.Clear(_tmpValues, 0, _tmpValues.Length);
            }
        }

        public int? DynamicOutputTimeIndex
        {
            get
            {
                return _dynamicOutputTimeIndex;
            }
        }

        /// <summary>
        /// A lazy iterator over slots registered as event frame outputs whose value was set to
        /// non-null since the last time change; the ID is the caller's index from registration, not
        /// the slot position.
        /// </summary>
        public IEnumerable<EventFrameOutput> EventFramesToPublish
        {
            get
            {
                for (int i = 0; i < _ioInfoLookup.Length; i++)
                {
                    if ((_ioInfoLookup[i].Type == IOType.EventFrameOutput) && (_tmpValues[i] != null))
                    {
                        yield return new EventFrameOutput(_ioInfoLookup[i].Index, (AFEventFrame)_tmpValues[i]);
                    }
                }
            }
        }

        /// <summary>
        /// Slots cleared with SetValue(null) are skipped, so only pending schedule requests come
        /// out.
        /// </summary>
        public IEnumerable<AFTime> EvaluationsToSchedule
        {
            get
            {
                for (int i = 0; i < _ioInfoLookup.Length; i++)
                {
                    if ((_ioInfoLookup[i].Type == IOType.ScheduleEvaluationOutput) && (_tmpValues[i] != null))
                    {
                        yield return (AFTime)_tmpValues[i];
                    }
                }
            }
        }

        /// <summary>
        /// Also yields NullOutput slots that were given an AFValue; those carry null AttributeData
        /// because their attribute could not be resolved.
        /// </summary>
        public IEnumerable<IANValueOutput> AllValueOutputs
        {
            get
            {
                return GetOutputValues(SingleValueOutputOrNullOutputPredicate);
            }
        }

        public IEnumerable<SingleValueOutput> SingleValuesToOutput
        {
            get
            {
                return GetOutputValues(SingleValueOutputPredicate);
            }
        }

        /// <summary>
        /// The time is set first because its setter empties the scratch array; the input values are
        /// kept apart from that reset, so setting ExecutionTime alone keeps the previous run's
        /// input values.
        /// </summary>
        public void SetExecutionTimeAndPopulateInputs(AFTime time, AFValues inputValues)
        {
            this.ExecutionTime = time;
            _inputValues = inputValues;
        }

        /// <summary>
        /// The new instance shares the lookup tables but starts with a default execution time, no
        /// input values and no errors.
        /// </summary>
        public ANStateData GetNewStateData()
        {
            return new ANStateData(
                _ioInfoLookup,
                _tableIndexLookup,
                _afObjectList,
                _multipleValuesList,
                _afDataList,
                this.DynamicOutputTimeIndex);
        }

        /// <summary>
        /// Each stored data item is swapped for the provider's item for the same attribute and time
        /// context when one exists. The RichAFData objects are shared, so the change is seen by
        /// every instance built over them.
        /// </summary>
        public void UpdateDataItems(IANDataItemProvider dataItemProvider)
        {
            if (_afDataList is null)
            {
                return;
            }

            for (int i = 0; i < _afDataList.Length; i++)
            {
                if (dataItemProvider.TryGetDataItem(_afDataList[i].Data.Attribute, _afDataList[i].TimeContext, out var dataItem))
                {
                    _afDataList[i].Data = dataItem;
                }
            }
        }

        /// <summary>
        /// Inputs are fetched on demand and cached in the scratch array until the next time change.
        /// For example, a SingleValueInput slot with table index 2 reads _afDataList[2] on the
        /// first call and returns the cached AFValue afterwards. DataInput returns the AFData
        /// object itself rather than a value.
        /// </summary>
        public object GetValue(int index)
        {
            var ioType = _ioInfoLookup[index].Type;

            switch (ioType)
            {
                case IOType.SingleValueInput:
                    {
                        return GetSingleValue(index);
                    }

                case IOType.MultipleValueInput:
                    {
                        return GetMultipleValues(index);
                    }

                case IOType.DataInput:
                    {
                        int indexValue = _tableIndexLookup[index];
                        return _afDataList[indexValue].Data;
                    }

                case IOType.AFObjectInput:
                    {
                        int indexValue = _tableIndexLookup[index];
                        return _afObjectList[indexValue];
                    }

                case IOType.None:
                case IOType.NullOutput:
                case IOType.SingleValueOutput:
                case IOType.EventFrameOutput:
                case IOType.ScheduleEvaluationOutput:
                    {
                        // Output and None slots return whatever SetValue stored since the last
                        // time change, or null.
                        return _tmpValues[index];
                    }

                case IOType.NullInput:
                    {
                        return null;
                    }

                default:
                    {
                        throw new InvalidOperationException(string.Format("Unknown value type '{0}'", ioType.ToString()));
                    }
            }
        }

        /// <summary>
        /// The casts reject values of the wrong type for typed output slots with an
        /// InvalidCastException; null is accepted for every writable slot.
        /// </summary>
        public void SetValue(int index, object value)
        {
            var ioType = _ioInfoLookup[index].Type;

            switch (ioType)
            {
                case IOType.None:
                case IOType.NullOutput:
                    {
                        _tmpValues[index] = value;
                        break;
                    }

                case IOType.SingleValueOutput:
                    {
                        _tmpValues[index] = (AFValue)value;
                        break;
                    }

                case IOType.EventFrameOutput:
                    {
                        _tmpValues[index] = (AFEventFrame)value;
                        break;
                    }

                case IOType.ScheduleEvaluationOutput:
                    {
                        // Null skips the cast and clears the slot, which withdraws a pending
                        // schedule request.
                        if( value != null )
                        {
                            _tmpValues[index] = (AFTime)value;
                        }
                        else
                        {
                            _tmpValues[index] = null;
                        }

                        break;
                    }

                // Input slots are read-only. Settable inputs avoid this throw because
                // RegisterInput gives them type None.
                case IOType.NullInput:
                case IOType.SingleValueInput:
                case IOType.DataInput:
                case IOType.MultipleValueInput:
                case IOType.AFObjectInput:
                    {
                        throw new InvalidOperationException(string.Format("Cannot set value type '{0}'", ioType.ToString()));
                    }

                default:
                    {
                        throw new InvalidOperationException(string.Format("Unknown value type '{0}'", ioType.ToString()));
                    }
            }
        }

        /// <summary>
        /// A state object with no recorded entry reports the default status.
        /// </summary>
        public AFAnalysisRuleStatus GetStatus(ANAnalysisRuleState stateObj)
        {
            if ((_errors != null) && _errors.TryGetValue(stateObj, out StateObjectError stateError))
            {
                return stateError.Status;
            }

            return default(AFAnalysisRuleStatus);
        }

        public void SetStatus(ANAnalysisRuleState stateObj, AFAnalysisRuleStatus status)
        {
            if (_errors == null)
            {
                // The map is created lazily. A default status with no map is dropped, because
                // GetStatus would return the default anyway.
                if (status == default(AFAnalysisRuleStatus))
                {
                    return;
                }

                _errors = new Dictionary<ANAnalysisRuleState, StateObjectError>();
            }

            // Status and error for one state object share a single entry, so setting one keeps the
            // other.
            if (_errors.TryGetValue(stateObj, out StateObjectError stateError))
            {
                stateError.Status = status;
            }
            else
            {
                _errors.Add(
                    stateObj,
                    new StateObjectError()
                    {
                        Status = status
                    });
            }
        }

        public Exception GetError(ANAnalysisRuleState stateObj)
        {
            if ((_errors != null) && (_errors.TryGetValue(stateObj, out StateObjectError stateError)))
            {
                return stateError.Error;
            }

            return null;
        }

        public void SetError(ANAnalysisRuleState stateObj, Exception error)
        {
            if (_errors == null)
            {
                // As with status, a null error before any entry exists changes nothing observable,
                // so no map is allocated.
                if (error == null)
                {
                    return;
                }

                _errors = new Dictionary<ANAnalysisRuleState, StateObjectError>();
            }

            if (_errors.TryGetValue(stateObj, out StateObjectError stateError))
            {
                stateError.Error = error;
            }
            else
            {
                _errors.Add(
                    stateObj,
                    new StateObjectError()
                    {
                        Error = error
                    });
            }
        }

        /// <summary>
        /// Slots whose scratch value is not an AFValue are skipped. When the slot has a data table
        /// entry, the output value's Attribute is overwritten with that entry's attribute, so the
        /// same AFValue object is changed by enumeration.
        /// </summary>
        private IEnumerable<SingleValueOutput> GetOutputValues(Func<IOType, bool> outputPredicate)
        {
            for (int i = 0; i < _ioInfoLookup.Length; i++)
            {
                AFValue outputValue = _tmpValues[i] as AFValue;
                if (outputPredicate(_ioInfoLookup[i].Type) && (outputValue != null))
                {
                    int tableIndex = _tableIndexLookup[i];
                    AFData attributeData = null;
                    // Only NullValue needs checking: NoTable slots are None, event frame or
                    // schedule types, which neither predicate accepts.
                    if (tableIndex != NullValue)
                    {
                        attributeData = _afDataList[tableIndex].Data;
                        outputValue.Attribute = attributeData.Attribute;
                    }

                    yield return new SingleValueOutput(outputValue, attributeData);
                }
            }
        }

        /// <summary>
        /// A null result is stored as null, so an unresolvable attribute is looked up again on
        /// every call instead of being cached.
        /// </summary>
        private AFValue GetSingleValue(int index)
        {
            AFValue value = _tmpValues[index] as AFValue;
            if (value == null)
            {
                int tableIndex = _tableIndexLookup[index];
                value = GetSingleValueFromInputValuesOrData(tableIndex);
                _tmpValues[index] = value;
            }

            return value;
        }

        /// <summary>
        /// Each attribute is first resolved one by one. Interpolations that would hit an uncached
        /// data item are deferred and made in one bulk call. Example: three attributes where only
        /// the second is uncached give [v0, null, v2] with deferred position 1, and the bulk result
        /// fills position 1. The read-only list is cached for the rest of the run; an empty
        /// attribute list yields an empty list.
        /// </summary>
        private IList<AFValue> GetMultipleValues(int index)
        {
            var values = _tmpValues[index] as IList<AFValue>;
            if (values == null)
            {
                int tableIndex = _tableIndexLookup[index];
                List<int> dataIndexes = _multipleValuesList[tableIndex];
                var resultValues = new List<AFValue>(dataIndexes.Count);

                AFAttributeList deferredAttributes = null;
                List<int> deferredPositions = null;

                for (int i = 0; i < dataIndexes.Count; i++)
                {
                    if (TryGetSingleValueFromInputValuesOrData(dataIndexes[i], true, out AFValue value))
                    {
                        resultValues.Add(value);
                    }
                    else
                    {
                        if (deferredAttributes == null)
                        {
                            deferredAttributes = new AFAttributeList();
                            deferredPositions = new List<int>();
                        }

                        deferredAttributes.Add(_afDataList[dataIndexes[i]].Data.Attribute);
                        deferredPositions.Add(resultValues.Count);
                        resultValues.Add(null);
                    }
                }

                if (deferredAttributes != null)
                {
                    // The bulk results are placed by order, so deferredAttributes and
                    // deferredPositions must keep the same order.
                    IList<AFValue> deferredValues = deferredAttributes.Data.InterpolatedValue(this.ExecutionTime);
                    for (int i = 0; i < deferredPositions.Count; i++)
                    {
                        resultValues[deferredPositions[i]] = deferredValues[i];
                    }
                }

                values = resultValues.AsReadOnly();
                _tmpValues[index] = values;
            }

            return values;
        }

        /// <summary>
        /// Deferral is disabled here, so the Try call always produces its final value, possibly
        /// null.
        /// </summary>
        private AFValue GetSingleValueFromInputValuesOrData(int afDataIndex)
        {
            TryGetSingleValueFromInputValuesOrData(afDataIndex, false, out AFValue value);
            return value;
        }

        /// <summary>
        /// The lookup order is: a supplied input value with the same attribute ID, then
        /// interpolation at the execution time, then the attribute's GetValue, and otherwise null.
        /// It returns false only when interpolation is supported, deferral was requested and the
        /// data item has no cache enabled.
        /// </summary>
        private bool TryGetSingleValueFromInputValuesOrData(int afDataIndex, bool deferWhenUncached, out AFValue result)
        {
            RichAFData richData = _afDataList[afDataIndex];
            // A missing entry, data item or attribute yields null with true, so callers treat it
            // as resolved rather than deferred.
            if (richData?.Data?.Attribute != null)
            {
                if (_inputValues != null)
                {
                    // A linear scan where the first matching ID wins, so duplicate input values
                    // for one attribute shadow later ones.
                    foreach (AFValue inputValue in _inputValues)
                    {
                        if (inputValue?.Attribute?.ID == richData.Data.Attribute.ID)
                        {
                            result = inputValue;
                            return true;
                        }
                    }
                }

                if (ANExtensions.TryIsSupportedDataMethod(richData.Data.Attribute, AFDataMethods.InterpolatedValue))
                {
                    if (richData.Data.CacheEnabled || !deferWhenUncached)
                    {
                        result = richData.Data.InterpolatedValue(this.ExecutionTime, null);
                        return true;
                    }

                    result = null;
                    return false;
                }

                if ((richData.Data.Attribute.SupportedMethods & AFDataReferenceMethod.GetValue) == AFDataReferenceMethod.GetValue)
                {
                    result = richData.Data.Attribute.GetValue(this.ExecutionTime, null);
                    return true;
                }

                if (AFTrace.IsTraced(AFTraceSwitchLevel.Detail))
                {
                    AFTrace.TraceDetail("Attribute {0} does not support AFDataMethods.InterpolatedValue or AFDataReferenceMethod.GetValue", richData.Data.Attribute.ToString());
                }
            }

            // Unsupported attributes also return true with null, so GetMultipleValues stores null
            // instead of sending them to the bulk interpolation.
            result = null;
            return true;
        }

        /// <summary>
        /// Filters used by GetOutputValues for SingleValuesToOutput and AllValueOutputs
        /// respectively.
        /// </summary>
        private static readonly Func<IOType, bool> SingleValueOutputPredicate = (IOType type) => { return type == IOType.SingleValueOutput; };
        private static readonly Func<IOType, bool> SingleValueOutputOrNullOutputPredicate = (IOType type) => { return (type == IOType.SingleValueOutput) || (type == IOType.NullOutput); };

        /// <summary>
        /// NullValue marks slots whose attribute or object was missing, which became
        /// NullInput/NullOutput. NoTable marks slots that never use a table.
        /// </summary>
        private const int NullValue = -1;
        private const int NoTable = -2;

        /// <summary>
        /// Both are indexed by slot number.
        /// </summary>
        private readonly IOInfo[] _ioInfoLookup;
        private readonly int[] _tableIndexLookup;

        private readonly AFObject[] _afObjectList;

        /// <summary>
        /// Each entry lists indexes into _afDataList, one per attribute of a multi-value input, in
        /// attribute order.
        /// </summary>
        private readonly List<int>[] _multipleValuesList;
        /// <summary>
        /// Each entry is unique per attribute and time context, and is shared by every slot that
        /// refers to that pair.
        /// </summary>
        private readonly RichAFData[] _afDataList;

        private readonly object[] _tmpValues;

        /// <summary>
        /// Copied from the builder and exposed as is; nothing else in this class reads it.
        /// </summary>
        private int? _dynamicOutputTimeIndex;
        private AFValues _inputValues;

        private AFTime _executionTime;

        /// <summary>
        /// Null until the first non-default status or non-null error since the last time change.
        /// </summary>
        private Dictionary<ANAnalysisRuleState, StateObjectError> _errors;

        /// <summary>
        /// Registration order sets the slot numbers. GetStateData can be called more than once, and
        /// each call takes a separate snapshot of what has been registered so far.
        /// </summary>
        internal sealed class Builder
        {
            public ANStateData GetStateData()
            {
                return new ANStateData(
                    _ioInfoLookup,
                    _tableIndexLookup,
                    _afObjectList,
                    _multipleValuesList,
                    _afDataList,
                    _dynamicOutputTimeIndex);
            }

            public void SetDynamicOutputTimeIndex(int? dynamicOutputTimeIndex)
            {
                _dynamicOutputTimeIndex = dynamicOutputTimeIndex;
            }

            /// <summary>
            /// Returns the slot number to use with GetValue/SetValue; index is the caller's own
            /// identifier, kept in IOInfo.Index. All attribute inputs use TriggerTime. Data/Value
            /// inputs become DataInput, which yields AFData, and Attribute/SingleValue inputs
            /// become SingleValueInput, which yields AFValue.
            /// </summary>
            public int RegisterInput(AFAnalysisRuleResolvedInput resolvedInput, IANDataItemProvider dataItemProvider, int index)
            {
                IOType ioType;
                int tableIndex;

                if (resolvedInput.IsSettable)
                {
                    // Settable inputs never get input values from the analysis. rule so we need to mark it as type 'None'
                    // so that setting the variable does not error in SetValue.
                    ioType = IOType.None;
                    tableIndex = NoTable;
                }
                else
                {
                    switch (resolvedInput.InputType)
                    {
                        case AFAnalysisInputType.Target:
                        case AFAnalysisInputType.EventFrame:
                            {
                                tableIndex = GetIndexForAFObjectInput(resolvedInput, out ioType);
                                break;
                            }

                        case AFAnalysisInputType.Data:
                        case AFAnalysisInputType.Value:
                            {
                                tableIndex = GetIndexForSingleValue(resolvedInput.Attribute, true, true, ANTimeContext.TriggerTime, dataItemProvider, out ioType);
                                break;
                            }

                        case AFAnalysisInputType.Attribute:
                        case AFAnalysisInputType.SingleValue:
                            {
                                tableIndex = GetIndexForSingleValue(resolvedInput.Attribute, true, false, ANTimeContext.TriggerTime, dataItemProvider, out ioType);
                                break;
                            }

                        case AFAnalysisInputType.MultipleValues:
                            {
                                ioType = ANStateData.IOType.MultipleValueInput;
                                tableIndex = GetIndexForMultipleInput(resolvedInput, dataItemProvider);
                                break;
                            }

                        case AFAnalysisInputType.None:
                            {
                                ioType = IOType.None;
                                tableIndex = NoTable;
                                break;
                            }

                        default:
                            {
                                throw new InvalidOperationException("Unknown input type: " + resolvedInput.InputType.ToString());
                            }
                    }
                }

                // Both lists grow together here, which keeps them parallel.
                _ioInfoLookup.Add(
                    new IOInfo()
                    {
                        Type = ioType,
                        Index = index
                    });

                _tableIndexLookup.Add(tableIndex);
                return _ioInfoLookup.Count - 1;
            }

            /// <summary>
            /// Single-value outputs use the caller's time context. They share an AFData entry with
            /// an input only when both the attribute and the time context match.
            /// </summary>
            public int RegisterOutput(AFAnalysisRuleResolvedOutput resolvedOutput, ANTimeContext timeContext, IANDataItemProvider dataItemProvider, int index)
            {
                IOType ioType;
                int tableIndex;

                switch (resolvedOutput.OutputType)
                {
                    case AFAnalysisOutputType.Attribute:
                    case AFAnalysisOutputType.SingleValue:
                        {
                            tableIndex = GetIndexForSingleValue(resolvedOutput.Attribute, false, false, timeContext, dataItemProvider, out ioType);
                            break;
                        }

                    case AFAnalysisOutputType.EventFrame:
                        {
                            ioType = IOType.EventFrameOutput;
                            tableIndex = NoTable;
                            break;
                        }

                    case AFAnalysisOutputType.ScheduleEvaluation:
                        {
                            ioType = IOType.ScheduleEvaluationOutput;
                            tableIndex = NoTable;
                            break;
                        }

                    case AFAnalysisOutputType.None:
                        {
                            ioType = IOType.None;
                            tableIndex = NoTable;
                            break;
                        }

                    default:
                        {
                            throw new InvalidOperationException("Unknown output type: " + resolvedOutput.OutputType.ToString());
                        }
                }

                _ioInfoLookup.Add(
                    new IOInfo()
                    {
                        Type = ioType,
                        Index = index
                    });

                _tableIndexLookup.Add(tableIndex);
                return _ioInfoLookup.Count - 1;
            }

            /// <summary>
            /// Equal objects are stored once and share a table index; a missing object gives a
            /// NullInput slot that GetValue answers with null.
            /// </summary>
            private int GetIndexForAFObjectInput(AFAnalysisRuleResolvedInput resolvedInput, out IOType ioType)
            {
                AFObject afObject;

                if (resolvedInput.InputType == AFAnalysisInputType.Target)
                {
                    // The target element is carried in the Target property; a missing one makes a
                    // NullInput.
                    afObject = resolvedInput.Target;
                }
                else if (resolvedInput.InputType == AFAnalysisInputType.EventFrame)
                {
                    afObject = resolvedInput.Target;
                }
                else
                {
                    throw new InvalidOperationException("Expected AFObject input, got " + resolvedInput.InputType);
                }

                if (afObject == null)
                {
                    ioType = IOType.NullInput;
                    return NullValue;
                }

                if (_afObjectList == null)
                {
                    _afObjectList = new List<AFObject>();
                }

                ioType = IOType.AFObjectInput;

                int index = _afObjectList.IndexOf(afObject);
                if (index < 0)
                {
                    index = _afObjectList.Count;
                    _afObjectList.Add(afObject);
                }

                return index;
            }

            /// <summary>
            /// Anything that isn't an AFAttribute, including null, gives a Null slot with no table
            /// entry. Otherwise a linear search reuses a matching entry. Example: attribute A as an
            /// input at TriggerTime gets 0, A as an output at TriggerTime also gets 0, and A at
            /// ExecutionTime gets a new entry 1.
            /// </summary>
            private int GetIndexForSingleValue(IAFAttribute attribute, bool isInput, bool isData, ANTimeContext timeContext, IANDataItemProvider dataItemProvider, out IOType ioType)
            {
                AFAttribute afAttribute = attribute as AFAttribute;
                if (afAttribute == null)
                {
                    ioType = isInput ? IOType.NullInput : IOType.NullOutput;
                    return ANStateData.NullValue;
                }

                if (isInput)
                {
                    ioType = isData ? IOType.DataInput : IOType.SingleValueInput;
                }
                else
                {
                    ioType = IOType.SingleValueOutput;
                }

                if (_afDataList == null)
                {
                    _afDataList = new List<RichAFData>();
                }
                else
                {
                    for (int i = 0; i < _afDataList.Count; i++)
                    {
                        if ((_afDataList[i].TimeContext == timeContext) && (_afDataList[i].Data.Attribute == afAttribute))
                        {
                            return i;
                        }
                    }
                }

                // The provider's data item is preferred; without one the attribute's own Data is
                // used.
                if (!dataItemProvider.TryGetDataItem(afAttribute, timeContext, out var data))
                {
                    data = afAttribute.Data;
                }

                _afDataList.Add(
                    new RichAFData
                    {
                        Data = data,
                        TimeContext = timeContext
                    });

                return _afDataList.Count - 1;
            }

            /// <summary>
            /// Unlike single inputs, an attribute that isn't an AFAttribute throws instead of
            /// becoming a Null slot. A null attribute list gives an empty set. Each call appends a
            /// new set, even when an identical set already exists.
            /// </summary>
            private int GetIndexForMultipleInput(AFAnalysisRuleResolvedInput resolvedInput, IANDataItemProvider dataItemProvider)
            {
                var set = new List<int>();

                if (resolvedInput.AttributeList != null)
                {
                    foreach (IAFAttribute tmpAttribute in resolvedInput.AttributeList)
                    {
                        AFAttribute afAttribute = tmpAttribute as AFAttribute;
                        if (afAttribute == null)
                        {
                            throw new InvalidOperationException("Multi-value input is not an AFAttribute");
                        }

                        IOType ioType;
                        // The inner slot type is discarded; only the shared data index matters for
                        // multi-value reads.
                        int index = GetIndexForSingleValue(afAttribute, true, false, ANTimeContext.TriggerTime, dataItemProvider, out ioType);
                        set.Add(index);
                    }
                }

                set.TrimExcess();

                if (_multipleValuesList == null)
                {
                    _multipleValuesList = new List<List<int>>();
                }

                _multipleValuesList.Add(set);

                return _multipleValuesList.Count - 1;
            }

            private readonly List<IOInfo> _ioInfoLookup = new List<IOInfo>();
            private readonly List<int> _tableIndexLookup = new List<int>();

            private List<AFObject> _afObjectList;

            private List<List<int>> _multipleValuesList;
            private List<RichAFData> _afDataList;

            private int? _dynamicOutputTimeIndex;
        }

        #region State Object Output Helper Classes
        /// <summary>
        /// Pairs an event frame set on a slot with the caller's output index for that slot.
        /// </summary>
        public sealed class EventFrameOutput
        {
            public EventFrameOutput(int id, AFEventFrame eventFrame)
            {
                _outputID = id;
                _eventFrame = eventFrame;
            }

            public int OutputID
            {
                get
                {
                    return _outputID;
                }
            }

            public AFEventFrame EventFrame
            {
                get
                {
                    return _eventFrame;
                }
            }

            private readonly int _outputID;
            private readonly AFEventFrame _eventFrame;
        }

        /// <summary>
        /// AttributeData is null for values from NullOutput slots.
        /// </summary>
        public sealed class SingleValueOutput : IANValueOutput
        {
            public SingleValueOutput(AFValue outputValue, AFData attributeData)
            {
                this.OutputValue = outputValue;
                this.AttributeData = attributeData;
            }

            public AFValue OutputValue { get; private set; }

            public AFData AttributeData { get; private set; }
        }
        #endregion

        #region Internal Classes
        /// <summary>
        /// Slot kinds. Input kinds are read-only in SetValue; output kinds and None are writable.
        /// </summary>
        private enum IOType
        {
            None,
            NullInput,
            NullOutput,
            SingleValueInput,
            DataInput,
            MultipleValueInput,
            AFObjectInput,
            SingleValueOutput,
            EventFrameOutput,
            ScheduleEvaluationOutput
        }

        /// <summary>
        /// A mutable holder, so SetStatus and SetError can update an existing entry in place.
        /// </summary>
        private sealed class StateObjectError
        {
            internal AFAnalysisRuleStatus Status;
            internal Exception Error;
        }

        /// <summary>
        /// Data is replaced by UpdateDataItems. TimeContext is part of the key that the builder
        /// uses to reuse entries.
        /// </summary>
        private sealed class RichAFData
        {
            internal AFData Data;
            internal ANTimeContext TimeContext;
        }

        /// <summary>
        /// Index is the caller-supplied identifier, which is separate from the slot's position in
        /// the lookup arrays.
        /// </summary>
        private sealed class IOInfo
        {
            public IOType Type
            {
                get;
                set;
            }

            public int Index
            {
                get;
                set;
            }
        }
        #endregion
    }
}
