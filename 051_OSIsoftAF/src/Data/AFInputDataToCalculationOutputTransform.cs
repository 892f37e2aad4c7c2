using System;
using System.Collections.Generic;
using System.Linq;
using OSIsoft.AF.Asset;
using OSIsoft.AF.Data.Query;
using OSIsoft.AF.Diagnostics;
using OSIsoft.AF.Support;
using OSIsoft.AF.Time;

namespace OSIsoft.AF.Data
{
    /// <summary>
    /// This class has the logic to signup for receiving input streams and takes
    /// the streams of data for the inputs to a calculation and uses them to
    /// evaluate the calculation at the appropriate times to generate the
    /// stream of data for the calculation.
    /// </summary>
    internal sealed class AFInputDataToCalculationOutputTransform : IAFEventSink<AFAttribute>
    {
        /// <summary>
        /// This class has the state for each input of a calculation and is
        /// attached as the streamInfo for each upstream signup.
        /// It also has the list of current values for an upstream signup.
        /// </summary>
        private class InputAttributeInfo
        {
            protected AFAttribute _inputAttribute;

            // The list of values of the input stream between the calculation times
            protected AFValues _curEventList;
            protected List<OutputAttributeInfo> _children;

            public InputAttributeInfo(AFAttribute attribute)
            {
                _inputAttribute = attribute;
            }

            public AFAttribute InputAttribute
            {
                get { return _inputAttribute; }
            }

            /// <summary>
            /// whether this input has ouputs that depend on it
            /// </summary>
            public bool HasChildren
            {
                get { return _children.Count != 0; }
            }

            public List<OutputAttributeInfo> DependentOutputs
            {
                get { return _children; }
            }

            public virtual bool AddChild(OutputAttributeInfo child)
            {
                // The buffer and child list are created together on the first child, so
                // HasChildren and the cache may only be used after at least one AddChild.
                if (_children == null)
                {
                    _children = new List<OutputAttributeInfo>();
                    _curEventList = new AFValues();
                    _curEventList.SetAttribute(_inputAttribute, false);
                }

                _children.Add(child);

                // A plain input never asks for an initial event-horizon fill; the future-aware
                // subclass overrides this.
                return false;
            }

            public virtual void RemoveChild(OutputAttributeInfo child)
            {
                _children.Remove(child);
            }

            public virtual void AddEvent(AFDataPipeEvent dataEvent, AFInputDataToCalculationOutputTransform calculationPipeline)
            {
                if (dataEvent.Action == AFDataPipeAction.Delete)
                {
                    RemoveValueFromInputCache(dataEvent.Value);
                    return;
                }

                AFDataPipeAction inputAction;
                // A refresh does not change the buffer; it only forwards the refresh to every
                // dependent output.
                if (dataEvent.Action == AFDataPipeAction.Refresh)
                {
                    inputAction = AFDataPipeAction.Refresh;
                }
                else
                {
                    inputAction = AddValueToInputCache(dataEvent.Value);
                }

                // The change time is carried along so an update at an already published time can
                // be published with it.
                var changeTime = GetChangeTime(dataEvent);
                foreach (OutputAttributeInfo outInfo in _children)
                {
                    outInfo.AddEvaluationTimestamp(inputAction, dataEvent.Value.Timestamp, changeTime, calculationPipeline);
                }
            }

            public virtual AFTime BufferStartTime
            {
                get
                {
                    // Returns the oldest buffered time, or MinValue when nothing is buffered yet.
                    if ((_curEventList != null) &&
                            (_curEventList.Count > 0))
                    {
                        return _curEventList[0].Timestamp;
                    }
                    return AFTime.MinValue;
                }
            }

            public AFDataPipeAction AddValueToInputCache(AFValue value)
            {
                // assumes the end will always have the most recent recorded value
                AFTime eventTimestamp = value.Timestamp;
                // Scans from the newest end because values normally arrive in time order, so the
                // usual case stops at the first comparison.
                for (int i = (_curEventList.Count - 1); i >= 0; i--)
                {
                    int comparison = eventTimestamp.CompareTo(_curEventList[i].Timestamp);
                    if (comparison > 0)
                    {
                        _curEventList.Insert(i + 1, value);
                        return AFDataPipeAction.Add;
                    }
                    if (comparison == 0)
                    {
                        // An exact timestamp match replaces the buffered value in place; only a
                        // match on the oldest entry reports Update, any later match reports Add.
                        _curEventList[i] = value;
                        return i == 0 ? AFDataPipeAction.Update : AFDataPipeAction.Add;
                    }
                }
                // Older than everything buffered: goes to the front. If the buffer already held
                // values, the earlier evaluations may have used a different interpolation, so the
                // outputs are told to refresh instead of add.
                _curEventList.Insert(0, value);

                // notify the output that it has to do a refresh if there are
                // other things in the cache
                return _curEventList.Count == 1 ? AFDataPipeAction.Add : AFDataPipeAction.Refresh;
            }

            public void RemoveValueFromInputCache(AFValue value)
            {
                AFTime eventTimestamp = value.Timestamp;
                int foundIndex = -1;
                for (int i = 0; i < _curEventList.Count; i++)
                {
                    int comparison = eventTimestamp.CompareTo(_curEventList[i].Timestamp);
                    // The buffer is sorted by time, so once a later timestamp is reached there can
                    // be no match and nothing is removed.
                    if (comparison < 0)
                    {
                        return;
                    }
                    if (comparison == 0)
                    {
                        foundIndex = i;
                        break;
                    }
                }
                // The last remaining value is never removed, so interpolation always has at least
                // one value to work from once the buffer has been filled.
                if ((foundIndex != -1) &&
                    (_curEventList.Count > 1))
                {
                    _curEventList.RemoveAt(foundIndex);
                }
            }

            public virtual AFValue GetInterpolatedValue(AFTime requestedTime)
            {
                // The buffer only exists after the first AddChild, so reading an input with no
                // dependent output is an error.
                if (_curEventList == null)
                {
                    throw new InvalidOperationException(AFSupport.FormatString(Properties.Resources.ERR_NULL_INPUT_CACHE, _inputAttribute.Name));
                }

                // Interpolating against the buffer means the requested time must lie within, or
                // after, the buffered values for a real value to come back.
                AFValue returnValue = _curEventList.InterpolatedValue(requestedTime, 0);

                // No interpolated value is reported as a NoData system-state value at the
                // requested time, so the calculation always gets a value.
                if (returnValue == null)
                {
                    returnValue = AFValue.CreateSystemStateValue(_inputAttribute, AFSystemStateCode.NoData, requestedTime);
                }
                
                return returnValue;
            }

            public virtual void TrimBufferedData()
            {
                // With zero or one value there is nothing older to drop.
                if (_curEventList.Count <= 1)
                {
                    return;
                }
                // Keeps only the newest value so the next interpolation between calculation times
                // still has a starting point; for example, values at 10:00, 10:05 and 10:10 become
                // just 10:10.
                AFValue lastValue = _curEventList[_curEventList.Count - 1];
                _curEventList.Clear();
                _curEventList.Add(lastValue);
            }

            public virtual void FillCacheforEventHorizon(AFTimeRange range)
            {
            }
        }

        private class InputInfoWithFutureEvents : InputAttributeInfo
        {
            private bool _hasMixedOutput = false;

            public InputInfoWithFutureEvents(AFAttribute attribute) : 
                base(attribute)
            {
            }

            public override bool AddChild(OutputAttributeInfo child)
            {
                base.AddChild(child);

                bool sendInitialValue = false;

                // The first non-future output added to a future input asks for the initial fill,
                // once; later non-future outputs do not repeat it.
                if (!child.Future)
                {
                    if (!_hasMixedOutput)
                    {
                        sendInitialValue = true;
                    }
                    _hasMixedOutput = true;
                }

                return sendInitialValue;
            }

            public override void RemoveChild(OutputAttributeInfo child)
            {
                base.RemoveChild(child);

                // The mixed flag stays set only while at least one non-future output remains.
                if (_hasMixedOutput)
                {
                    foreach (OutputAttributeInfo outputInfo in _children)
                    {
                        if (!outputInfo.Future)
                        {
                            _hasMixedOutput = true;
                            return;
                        }
                    }
                    _hasMixedOutput = false;
                }
            }

            public override void AddEvent(AFDataPipeEvent dataEvent, AFInputDataToCalculationOutputTransform calculationPipeline)
            {
                if (dataEvent.Action == AFDataPipeAction.Delete)
                {
                    RemoveValueFromInputCache(dataEvent.Value);
                    return;
                }

                // Unlike the base class, a refresh is not forwarded here; the value is put into
                // the buffer like any other event.
                AFDataPipeAction inputAction = AddValueToInputCache(dataEvent.Value);
                var changeTime = GetChangeTime(dataEvent);

                foreach (OutputAttributeInfo outInfo in _children)
                {
                    // filter out events that happened after the current event horizon
                    if (outInfo.Future || dataEvent.Value.Timestamp <= calculationPipeline.CurrentTime)
                    {
                        outInfo.AddEvaluationTimestamp(inputAction, dataEvent.Value.Timestamp, changeTime, calculationPipeline);
                    }
                }
            }

            public override void TrimBufferedData()
            {
                // With mixed outputs the buffer must keep values past the current time, so the
                // plain single-value trim is skipped and TrimBufferedData(AFTime) is used instead.
                if (!_hasMixedOutput)
                {
                    base.TrimBufferedData();
                }
            }

            public override void FillCacheforEventHorizon(AFTimeRange range)
            {
                // Only needed when a non-future output reads this future input; future-only
                // outputs get their values through the normal event stream.
                if (!_hasMixedOutput)
                {
                    return;
                }

                // calculations inputs are Inside boundary, but subsequent events
                // at #Future are needed to determine the interpolated value at #Future
                AFValues valuesAfterTime = _inputAttribute.Data.RecordedValues(range, AFBoundaryType.Outside, null, null, false, 0);
                // With no recorded values in the range, the current value is used so the buffer
                // still has something to interpolate from.
                if (valuesAfterTime.Count == 0)
                {
                    // if no events, use last event
                    valuesAfterTime.Add(_inputAttribute.GetValue());
                }

                // this input for this calc has Future >= event horizon,
                // use all the events up to the the event horizon to
                // calculate the interpolated value at #Future
                foreach (AFValue value in valuesAfterTime)
                {
                    // Virtual NoData values are skipped so they do not overwrite real buffered
                    // values.
                    if (!value.IsVirtualNoDataValue)
                    {
                        AddValueToInputCache(value);
                    }
                }
            }

            public void TrimBufferedData(AFTime curTime)
            {
                if (!_hasMixedOutput)
                {
                    return;
                }

                if (_curEventList.Count <= 1)
                {
                    return;
                }

                // Finds the first value after curTime.
                int i = 0;
                for (; i < _curEventList.Count; i++)
                {
                    if (_curEventList[i].Timestamp > curTime)
                    {
                        break;
                    }
                }

                // keep the value before so that we can interpolate the next event horizon
                --i;

                // Keeps one value at or before curTime; for example, with values at 1, 2, 3, 5 and
                // curTime 4, i becomes 3 and then 2, so 1 and 2 are removed and 3 and 5 remain.
                if (i <= 0)
                {
                    return;
                }

                _curEventList.RemoveRange(0, i);
            }

            /// <summary>
            /// insert the events from the cache that are before the event horizon
            /// </summary>
            public void UpdateEvaluationTimes(AFInputDataToCalculationOutputTransform calculationPipeline)
            {
                if (!_hasMixedOutput)
                {
                    return;
                }

                // loop through the cached values until we reach the current time
                // and add that value into the list output's evaluation times and only when it is before the current time
                AFTime curTime = calculationPipeline.CurrentTime;
                // Starts at index 1 because the first buffered value was kept only as an
                // interpolation anchor and has already been evaluated.
                for (int i = 1; i < _curEventList.Count; i++)
                {
                    if (_curEventList[i].Timestamp > curTime)
                    {
                        break;
                    }

                    foreach (OutputAttributeInfo outInfo in _children)
                    {
                        // we only want to build the evaluation times for the non-future outputs at their
                        // current time. No need to evaluate at Future because nothing happens at Future
                        if (!outInfo.Future)
                        {
                            outInfo.AddEvaluationTimestamp(AFDataPipeAction.Add, _curEventList[i].Timestamp, null, calculationPipeline);
                        }
                    }
                }
            }
        }

        /// <summary>
        /// This class has the list of evaluation timestamps for an output
        /// stream. It also has the list of inputs for the calculation that
        /// creates the output stream. It is used to drive executing the
        /// calculation whenever one of the stream values changes.
        /// </summary>
        private class OutputAttributeInfo : AFDataProvider
        {
            // inputs for a calculation can be from external streams as well as other calculations
            // if empty, there is nothing to evaluate for the calculation and we can remove it immediately
            // if one input, this is held in inputOrInputList as a InputAttributeInfo
            // if two or more, this is held as a list of InputAttributeInfo
            private object _inputOrInputList;

            // the list of times that we need to publish output events
            // to have the outputs continuous and pre-scanned
            private List<AFTime> _evaluationTimes;

            // an event came in which downstream needs refreshed
            private AFTime _outOfOrderEventRefreshTime = AFTime.MaxValue;
            private AFTime? _changeTime;

            public object ChildMetadata;

            public AFTime LastOutputTime { get; private set; }

            public OutputAttributeInfo(int numInput, AFAttribute stream)
            {
                // With one input no list is allocated; AddInput stores the single input directly.
                if (numInput > 1)
                {
                    _inputOrInputList = new List<InputAttributeInfo>(numInput);
                }
                LastOutputTime = AFTime.MinValue;
                OutputAttribute = stream;
                Future = stream.Future;
            }

            public AFAttribute OutputAttribute { get; private set; }

            public bool Future { get; private set; }

            public void AddInput(InputAttributeInfo inputInfo)
            {
                // if we have a list, just putting it in the list
                // if we don't have a list and this the first, add it
                // if we do not have a list and this is the second, make a list and add both
                if (_inputOrInputList is List<InputAttributeInfo>)
                {
                    ((List<InputAttributeInfo>)_inputOrInputList).Add(inputInfo);
                }
                else if (_inputOrInputList == null)
                {
                    _inputOrInputList = inputInfo;
                }
                else
                {
                    var inputList = new List<InputAttributeInfo>();
                    // Moves the single input already stored into the new list so that it keeps
                    // first place.
                    if (_inputOrInputList is InputAttributeInfo)
                    {
                        inputList.Add(_inputOrInputList as InputAttributeInfo);
                    }
                    inputList.Add(inputInfo);
                    _inputOrInputList = inputList;
                }
            }

            public IEnumerable<InputAttributeInfo> GetInputs()
            {
                // check for the counts: any, zero, one or more.
                if (_inputOrInputList is InputAttributeInfo)
                {
                    // A single input is wrapped in a one-item sequence so callers can always
                    // enumerate.
                    return GetSingleItemEnumerator();
                }
                if (_inputOrInputList is List<InputAttributeInfo>)
                {
                    return (List<InputAttributeInfo>)_inputOrInputList;
                }
                return Enumerable.Empty<InputAttributeInfo>();
            }

            public void ClearOutputTimes()
            {
                // reset the refresh, change time and output time list
                ClearRefreshTime();
                ClearChangeTime();
                FlushOutputTimes();
            }

            public List<AFTime> FlushOutputTimes()
            {
                var oldTimes = _evaluationTimes;
                // Remembers the last flushed time so that a later evaluation at or before it
                // becomes an update of that output instead of an add.
                if (!LazyCollection.IsNullOrEmpty(oldTimes))
                {
                    if (oldTimes.Count != 0)
                    {
                        LastOutputTime = oldTimes[oldTimes.Count - 1];
                    }
                    _evaluationTimes = null;
                    return oldTimes;
                }

                return null;
            }

            /// <summary>
            /// get the earliest time we have data at
            /// </summary>
            public AFTime GetEarliestTimeWithInputData()
            {
                // Returns the latest of the inputs' oldest buffered times, the first time at which
                // every input has data; for example, inputs starting at 10:00 and 10:05 give
                // 10:05.
                AFTime earliestTimeWithData = AFTime.MinValue;
                foreach (InputAttributeInfo input in GetInputs())
                {
                    if (input.BufferStartTime > earliestTimeWithData)
                    {
                        earliestTimeWithData = input.BufferStartTime;
                    }
                }
                return earliestTimeWithData;
            }

            public void InitializeLastOutputTime()
            {
                this.LastOutputTime = GetEarliestTimeWithInputData();
            }

            public void TrimOutputTimesBeforeInputData()
            {
                AFTime earliestTimeWithData = GetEarliestTimeWithInputData();
                if (!LazyCollection.IsNullOrEmpty(_evaluationTimes))
                {
                    int index = 0;
                    foreach (AFTime time in _evaluationTimes)
                    {
                        if (time >= earliestTimeWithData)
                        {
                            break;
                        }
                        index++;
                    }
                    // Evaluation times before every input has data are dropped, since at least one
                    // input would be NoData there.
                    _evaluationTimes.RemoveRange(0, index);
                }

                // when we get Add signups followed by removes without evaluating the output calc,
                // make sure there is output time at the right place
                // this is necessary to maintain the UOM conversions correctly
                // e.g.: two inputs (f1 and f2 without UOM) with output (F2 -> C change UOM at zero light count), calc f1+f2
                //  - disabling and enabling the calculations will cause this to flip flop between degC and degF if this is not done
                if (_evaluationTimes == null || _evaluationTimes.Count == 0)
                {
                    // MinValue means some input has no data, so no time is added.
                    if (earliestTimeWithData != AFTime.MinValue)
                    {
                        LazyCollection.Get(ref _evaluationTimes).Add(earliestTimeWithData);
                    }
                }
            }

            public bool TryGetInputInfo(AFAttribute inputAttribute, out InputAttributeInfo inputInfo)
            {
                inputInfo = null;
                if (_inputOrInputList is List<InputAttributeInfo>)
                {
                    foreach (InputAttributeInfo currentInput in (List<InputAttributeInfo>)_inputOrInputList)
                    {
                        // Matched by reference, so the same attribute used with different context
                        // specifiers counts as a different input.
                        if (ReferenceEquals(inputAttribute, currentInput.InputAttribute))
                        {
                            inputInfo = currentInput;
                            return true;
                        }
                    }
                    return false;
                }

                if (_inputOrInputList is InputAttributeInfo)
                {
                    inputInfo = (InputAttributeInfo)_inputOrInputList;
                    if (ReferenceEquals(inputAttribute, inputInfo.InputAttribute))
                    {
                        return true;
                    }
                    inputInfo = null;
                }
                return false;
            }

            public void AddEvaluationTimestamp(AFDataPipeAction inputAction, AFTime evalTime, AFTime? changeTime, AFInputDataToCalculationOutputTransform calculationPipeline)
            {
                if (inputAction == AFDataPipeAction.Refresh)
                {
                    // A refresh only records the earliest refresh time; it is published before the
                    // next set of evaluations.
                    SetRefreshTime(evalTime);
                    // no need to merge with existing times
                    calculationPipeline._outputsNeedingCalculation.Add(this);
                    return;
                }

                // A time at or before the last output is moved to that output time, so it
                // republishes that point as an update instead of going back in time; the latest
                // change time is kept for it.
                if (evalTime.CompareTo(LastOutputTime) <= 0)
                {
                    evalTime = LastOutputTime;

                    if (changeTime != null)
                    {
                        if ((_changeTime == null) || changeTime.Value > _changeTime.Value)
                        {
                            _changeTime = changeTime;
                        }
                    }
                }

                var times = LazyCollection.Get(ref _evaluationTimes);
                // An output is queued for calculation only when its first time arrives, so it
                // appears once in the pending list.
                if (times.Count == 0)
                {
                    calculationPipeline._outputsNeedingCalculation.Add(this);
                    times.Add(evalTime);
                    return;
                }

                // Keeps the times sorted and free of duplicates, scanning from the end because new
                // times are usually the latest.
                for (int i = times.Count - 1; i >= 0; i--)
                {
                    int comp = evalTime.CompareTo(times[i]);
                    if (comp > 0)
                    {
                        times.Insert(i + 1, evalTime);
                        return;
                    }
                    if (comp == 0)
                    {
                        // already there - nothing to do
                        return;
                    }
                }
                times.Insert(0, evalTime);
            }

            public bool TryFlushRefreshTime(out AFTime refreshTime)
            {
                // MaxValue is the marker for no pending refresh.
                refreshTime = _outOfOrderEventRefreshTime;
                ClearRefreshTime();
                return refreshTime != AFTime.MaxValue;
            }

            public bool TryFlushChangeTime(out AFTime changeTime)
            {
                if (_changeTime != null)
                {
                    changeTime = (AFTime)_changeTime;
                    ClearChangeTime();
                    return true;
                }
                changeTime = AFTime.MinValue;
                return false;
            }

            public override bool HasCachedData
            {
                get { return true; }
            }

            public override AFData GetDataForAttribute(AFAttribute attribute)
            {
                return attribute.Data;
            }

            public override IAFDataProvider GetPublicDataProvider()
            {
                return null;
            }

            public override bool TryGetDataForAttribute(AFAttribute attribute, out AFData data)
            {
                data = null;
                return false;
            }

            public override bool TryGetCachedValueForAttribute(AFAttribute attribute, AFTime time, AFRetrievalMode retrievalMode, out AFValue value)
            {
                value = null;
                return false;
            }

            public override bool TryGetCachedValueForAttribute(AFAttribute attribute, AFTimeRange timeRange, out AFValue value)
            {
                value = null;
                return false;
            }

            /// <summary>
            /// This method has to either handle requests for values of its own attributes from calculations
            /// or handle requests for input attribute values.
            /// The input to a calculation can be another calculation, so we need to handle this case.
            /// </summary>
            /// <param name="attribute">the attribute to get the value for</param>
            /// <param name="value">the resulting value</param>
            /// <returns>whether the value was found in the buffer</returns>
            public override bool TryGetCachedValueForAttribute(AFAttribute attribute, out AFValue value)
            {
                value = null;
                return false;
            }

            /// <summary>
            /// This method has to either handle requests for values of its own attributes from calculations
            /// or handle requests for input attribute values.
            /// The input to a calculation can be another calculation, so we need to handle this case.
            /// </summary>
            /// <param name="attribute">the attribute to get the value for</param>
            /// <param name="time">the time to get the value at</param>
            /// <param name="value">the resulting value</param>
            /// <returns>whether the value was found in the buffer</returns>
            public override bool TryGetCachedValueForAttribute(AFAttribute attribute, AFTime time, out AFValue value)
            {
                InputAttributeInfo inputInfo;
                if (TryGetInputInfo(attribute, out inputInfo))
                {
                    // Calculation inputs are read from this output's buffers at the evaluation
                    // time instead of from the data source.
                    value = inputInfo.GetInterpolatedValue(time);
                    return true;
                }
                value = null;
                return false;
            }

            /// <summary>
            /// The one should be checking for identity so that things will work if a calculation uses the same attribute
            /// with different non-default context specifiers applied.
            /// </summary>
            /// <param name="obj">the other DP to check for equality</param>
            /// <returns>whether they are equal</returns>
            protected override bool IsEquivalent(AFDataProvider obj)
            {
                return System.Object.ReferenceEquals(obj, this);
            }

            private void SetRefreshTime(AFTime refreshTime)
            {
                // keep the earliest refresh time
                if (refreshTime < _outOfOrderEventRefreshTime)
                {
                    _outOfOrderEventRefreshTime = refreshTime;
                }
            }

            private void ClearRefreshTime()
            {
                _outOfOrderEventRefreshTime = AFTime.MaxValue;
            }

            private void ClearChangeTime()
            {
                _changeTime = null;
            }

            private IEnumerable<InputAttributeInfo> GetSingleItemEnumerator()
            {
                yield return _inputOrInputList as InputAttributeInfo;
            }
        }

        private class UpdateToken
        {
            public string ConfigString;
            public List<SubscribedInputUpdateToken> SubscribedInputs;
            public List<AttributeUpdateToken> DependentInputs;
        }

        private class SubscribedInputUpdateToken
        {
            public InputAttributeInfo InputInfo;
            public AttributeUpdateToken AttributeUpdateToken;
        }

        private readonly Dictionary<AFAttribute, OutputAttributeInfo> _outputInfoLookupTable =
            new Dictionary<AFAttribute, OutputAttributeInfo>();

        private readonly AFDataPipeContext _dataPipeContext;
        private readonly IAFEventSource<AFAttribute> _upstreamPipe;
        private IAFEventSink<AFAttribute> _eventSink;
        private readonly List<OutputAttributeInfo> _outputsNeedingCalculation = new List<OutputAttributeInfo>();
        private HashSet<InputAttributeInfo> _newInputSignupsNeedingSnapshotValue;
        private HashSet<InputAttributeInfo> _existingInputSignupsNeedingSnapshotValue;
        private List<OutputAttributeInfo> _newOutputNeedingInititalization;
        private HashSet<InputInfoWithFutureEvents> _futureInputs = new HashSet<InputInfoWithFutureEvents>();
        private HashSet<InputAttributeInfo> _inputsNeedingEventHorizonFilling;
        private readonly TopTimeConsumersTracker _topTimeConsumers = new TopTimeConsumersTracker(4);

        public AFTime CurrentTime;
        public AFInputDataToCalculationOutputTransform(AFDataPipeContext dataPipeContext, IAFEventSource<AFAttribute> upstreamPipe)
        {
            if (dataPipeContext == null)
            {
                throw new ArgumentNullException("dataPipeContext");
            }
            _dataPipeContext = dataPipeContext;
            _upstreamPipe = upstreamPipe;
            _upstreamPipe.SetEventSink(this);
        }

        /// <summary>
        /// This method determines what inputs, if any, the requested stream
        /// has, adds the input streams upstream as needed if they are not
        /// already signup for, and builds data structures so that the values
        /// in the cache can be processed asynchronously when ProcessInput()
        /// is called.
        /// </summary>
        /// <param name="stream">the stream the downstream consumer wants to signup for</param>
        /// <returns>true if the downstream consumer may need to refresh its list of streams</returns>
        public bool TryQueueAddSignup(AFAttribute stream, object childMetadata, out DataPipeSignupResult signupResult)
        {
            List<AFAttribute> subscribedInputsForNonCachableOutput;
            AttributeDependencies inputInfo = stream.GetAllInputs();
            // Direct inputs need no calculation here and errors are reported at once; only
            // calculations continue to the signup.
            switch (inputInfo.InputType)
            {
                case AttributeInputType.Direct:
                    signupResult = DataPipeSignupResult.Success;
                    return false;
                case AttributeInputType.Error:
                    signupResult = DataPipeSignupResult.WithError(inputInfo.Error);
                    return true;
            }
            // A partial success names the inputs that could be signed up, so the caller can handle
            // the rest another way.
            if (QueueAddSignup(stream, childMetadata, inputInfo, out subscribedInputsForNonCachableOutput))
            {
                if (subscribedInputsForNonCachableOutput == null)
                {
                    signupResult = DataPipeSignupResult.SuccessWithReferencedItems(inputInfo.DependentInputs.Select(i => i.Attribute).Concat(inputInfo.SourceInputs));
                }
                else
                {
                    signupResult = DataPipeSignupResult.PartialSuccessWithReferencedItems(inputInfo.DependentInputs.Select(i => i.Attribute).Concat(inputInfo.SourceInputs), subscribedInputsForNonCachableOutput);
                }
            }
            else
            {
                signupResult = DataPipeSignupResult.WithError(new NotSupportedException(Properties.Resources.ERR_NO_DATAPIPE_INPUTS_FOUND));
            }
            return true;
        }

        public bool TryGetTokenForChangingStream(AFAttribute stream, out object streamToken)
        {
            OutputAttributeInfo outputInfo;
            if (!_outputInfoLookupTable.TryGetValue(stream, out outputInfo))
            {
                streamToken = null;
                return false;
            }

            AttributeDependencies inputInfo = stream.GetAllInputs();
            switch (inputInfo.InputType)
            {
                case AttributeInputType.Direct:
                    streamToken = null;
                    return false;
                case AttributeInputType.Error:
                    streamToken = null;
                    return true;
            }

            streamToken = new UpdateToken
            {
                ConfigString = stream.ConfigString,
                SubscribedInputs = outputInfo.GetInputs().Select(i => new SubscribedInputUpdateToken
                {
                    InputInfo = i,
                    AttributeUpdateToken = new AttributeUpdateToken(i.InputAttribute, _upstreamPipe.GetTokenForChangingStream(i.InputAttribute))
                }).ToList(),
                DependentInputs = inputInfo.DependentInputs.Select(i => new AttributeUpdateToken(i.Attribute, i.Attribute.ConfigString)).ToList()
            };
            return true;
        }

        public bool TryValidateChangedStream(AFAttribute stream, object streamToken, out DataPipeUpdateAction changeAction)
        {
            OutputAttributeInfo outputInfo;
            if (!_outputInfoLookupTable.TryGetValue(stream, out outputInfo))
            {
                changeAction = DataPipeUpdateAction.Unchanged;
                return false;
            }
            var currentToken = (UpdateToken)streamToken;
            if (currentToken == null)
            {
                changeAction = DataPipeUpdateAction.Resubscribe;
                return true;
            }
            changeAction = GetChangeAction(stream, currentToken);
            return true;
        }
        
        private DataPipeUpdateAction GetChangeAction(AFAttribute stream, UpdateToken currentToken)
        {
            // Any change in configuration, input type, input set or order, or any upstream stream
            // change, means the whole output must be signed up again.
            if (!String.Equals(currentToken.ConfigString, stream.ConfigString))
            {
                return DataPipeUpdateAction.Resubscribe;
            }
            var dependentInputs = stream.GetAllInputs();
            if (dependentInputs.InputType != AttributeInputType.Calculation)
            {
                return DataPipeUpdateAction.Resubscribe;
            }
            if (!AreSequencesEqual(dependentInputs.SourceInputs, currentToken.SubscribedInputs, i => i.InputInfo.InputAttribute))
            {
                return DataPipeUpdateAction.Resubscribe;
            }
            // Dependent inputs are not signed up here, so only their identity and configuration
            // are compared.
            if (!AreSequencesEqual(dependentInputs.DependentInputs.Select(i => i.Attribute), currentToken.DependentInputs, i => i.Stream))
            {
                return DataPipeUpdateAction.Resubscribe;
            }

            foreach (var token in currentToken.DependentInputs)
            {
                var dependentInput = token.Stream;
                if (dependentInput.IsDeleted || token.IsAttributeConfigurationChanged || !String.Equals(dependentInput.ConfigString, (string)token.StreamData))
                {
                    return DataPipeUpdateAction.Resubscribe;
                }
            }
            for (int i = 0; i < currentToken.SubscribedInputs.Count; i++)
            {
                SubscribedInputUpdateToken subscribedInput = currentToken.SubscribedInputs[i];
                if (subscribedInput.AttributeUpdateToken.Stream.IsDeleted || subscribedInput.AttributeUpdateToken.IsAttributeConfigurationChanged)
                {
                    return DataPipeUpdateAction.Resubscribe;
                }
                if (_upstreamPipe.ValidateChangedStream(subscribedInput.InputInfo.InputAttribute, subscribedInput.AttributeUpdateToken.StreamData) != DataPipeUpdateAction.Unchanged)
                {
                    return DataPipeUpdateAction.Resubscribe;
                }
            }

            return DataPipeUpdateAction.Unchanged;
        }

        public bool TryQueueRemoveSignup(AFAttribute stream, object routingToken, out object childMetadata)
        {
            // unsigning up is easier than signing up
            OutputAttributeInfo root;
            if (!_outputInfoLookupTable.TryGetValue(stream, out root))
            {
                // we may not have had a signup for this output
                childMetadata = null;
                return false;
            }

            var token = (UpdateToken)routingToken;
            // Without a token the current inputs are released; with a token the inputs recorded
            // when the change began are released, since the configuration may have changed since
            // then.
            if (token == null)
            {
                // this is not resubscribe, so just realease the inputs
                foreach (InputAttributeInfo inputInfo in root.GetInputs())
                {
                    inputInfo.RemoveChild(root);
                    if (!inputInfo.HasChildren)
                    {
                        // The upstream signup is dropped only when no other output still uses that
                        // input.
                        _upstreamPipe.QueueRemoveSignup(inputInfo.InputAttribute, null);
                        // we need to remove it because we shouldn't be evaluating it
                        var futureInputInfo = inputInfo as InputInfoWithFutureEvents;
                        if (futureInputInfo != null)
                        {
                            _futureInputs.Remove(futureInputInfo);
                        }
                    }
                }
            }
            else
            {
                foreach (SubscribedInputUpdateToken subscribedInput in token.SubscribedInputs)
                {
                    subscribedInput.InputInfo.RemoveChild(root);
                    if (!subscribedInput.InputInfo.HasChildren)
                    {
                        _upstreamPipe.QueueRemoveSignup(subscribedInput.InputInfo.InputAttribute, subscribedInput.AttributeUpdateToken.StreamData);
                        // we need to remove it because we shouldn't be evaluating it
                        var futureInputInfo = subscribedInput.InputInfo as InputInfoWithFutureEvents;
                        if (futureInputInfo != null)
                        {
                            _futureInputs.Remove(futureInputInfo);
                        }
                    }
                }
            }

            _outputInfoLookupTable.Remove(stream);
            if (_newOutputNeedingInititalization != null)
            {
                // An output removed before its first evaluation must not be initialized later.
                _newOutputNeedingInititalization.Remove(root);
                if (_newOutputNeedingInititalization.Count == 0)
                {
                    _newOutputNeedingInititalization = null;
                }
            }

            childMetadata = root.ChildMetadata;
            return true;
        }

        public bool TrySetMetadataForStream(AFAttribute stream, object routingToken, object streamInfo)
        {
            OutputAttributeInfo outputInfo;
            if (_outputInfoLookupTable.TryGetValue(stream, out outputInfo))
            {
                outputInfo.ChildMetadata = streamInfo;
                return true;
            }
            return false;
        }

        public bool HasQueuedRemoveSignups { get; set; }

        /// <summary>
        /// This method has to evaluate at the future streams
        /// then loop through all the outputs for calculations and call
        /// evaluationTimes.TryRemoveFirst(out queuedData) enough times so that
        /// queuedData.Timestamp is <= evaluationTimes.LastBufferTime
        /// When the outputs are all caught up (regular or future attributes),
        /// trim the data in the input buffers so that only the last value is
        /// saved
        /// </summary>
        public int FlushCalculationBuffer()
        {
            int retVal;

            //before we flush the calculation buffer, we need to queue the events at future that are < current time
            foreach (InputInfoWithFutureEvents input in _futureInputs)
            {
                input.UpdateEvaluationTimes(this);
            }

            retVal = 0;

            _topTimeConsumers.Clear();

            foreach (OutputAttributeInfo outputInfo in _outputsNeedingCalculation)
            {
                TimeSpan startElapsed = _dataPipeContext.UpdateElapsedTime;
                int count = EvaluateOutput(outputInfo);
                retVal += count;
                TimeSpan elapsed = _dataPipeContext.UpdateElapsedTime - startElapsed;
                _topTimeConsumers.Record(outputInfo.OutputAttribute, elapsed, count);
            }

            foreach (var t in _topTimeConsumers)
            {
                _dataPipeContext.AddUpdateTimerSubItem(t.Attribute.GetPath(), t.ElapsedTime, t.EventCount);
            }

            // trim the input buffers of the outputs that were just evaluated
            foreach (OutputAttributeInfo outputInfo in _outputsNeedingCalculation)
            {
                foreach (InputAttributeInfo inputInfo in outputInfo.GetInputs())
                {
                    inputInfo.TrimBufferedData();
                }
            }

            //once we evaluated the calculation up to the current time, we can eliminate the past events
            foreach (InputInfoWithFutureEvents input in _futureInputs)
            {
                input.TrimBufferedData(CurrentTime);
            }

            // The pending list is cleared last; the loops above rely on it.
            _outputsNeedingCalculation.Clear();
            return retVal;
        }

        public int FlushInitialCalculations()
        {
            if (_newOutputNeedingInititalization == null)
            {
                return 0;
            }

            int retVal = 0;
            foreach (OutputAttributeInfo outInfo in _newOutputNeedingInititalization)
            {
                // Times before every input has data are dropped before the first evaluation.
                outInfo.TrimOutputTimesBeforeInputData();
                int count = EvaluateOutput(outInfo);
                retVal += count;
            }
            _newOutputNeedingInititalization = null;
            // Initial evaluation already flushed their times, so any queued entries for those
            // outputs would evaluate nothing.
            _outputsNeedingCalculation.Clear();
            return retVal;
        }

        /// <summary>
        /// Write all the stream names to the trace.
        /// For internal debugging purposes.
        /// </summary>
        public void DumpStreams()
        {
            foreach (KeyValuePair<AFAttribute, OutputAttributeInfo> kv in _outputInfoLookupTable)
            {
                _eventSink.ReportStreamInfo(kv.Key, kv.Value.ChildMetadata, true, "calculated value");
            }
        }

        /// <summary>
        /// Tell the class object what connects to the ouput of the class
        /// </summary>
        /// <param name="eventSink"></param>
        public void SetEventSink(IAFEventSink<AFAttribute> eventSink)
        {
            if (_eventSink != null)
            {
                throw new InvalidOperationException(Properties.Resources.ERR_SETEVENTSINK);
            }
            _eventSink = eventSink;
        }

        public int ProcessAddSignups(bool getInitialEvents)
        {
            _upstreamPipe.ProcessAddSignups(getInitialEvents);

            // Without new outputs there is nothing to initialize, so evaluations queued by the
            // signup are discarded instead of published.
            if (_newOutputNeedingInititalization == null)
            {
                // nothing new to initialize: drop the pending evaluations
                if (_outputsNeedingCalculation.Count > 0)
                {
                    foreach (OutputAttributeInfo outputInfo in _outputsNeedingCalculation)
                    {
                        outputInfo.ClearOutputTimes();
                    }
                    _outputsNeedingCalculation.Clear();
                }

                _existingInputSignupsNeedingSnapshotValue = null;
                _newInputSignupsNeedingSnapshotValue = null;

                return 0;
            }

            HashSet<InputAttributeInfo> inputsNeedingSnapshot = null;
            if (getInitialEvents)
            {
                if (_existingInputSignupsNeedingSnapshotValue != null)
                {
                    // getting the initial events for all the ones that were previously signedup - excluding the new ones
                    if (_newInputSignupsNeedingSnapshotValue == null)
                    {
                        inputsNeedingSnapshot = _existingInputSignupsNeedingSnapshotValue;
                    }
                    else
                    {
                        inputsNeedingSnapshot = new HashSet<InputAttributeInfo>();
                        foreach (InputAttributeInfo attributeInfo in _existingInputSignupsNeedingSnapshotValue)
                        {
                            if (!_newInputSignupsNeedingSnapshotValue.Contains(attributeInfo))
                            {
                                inputsNeedingSnapshot.Add(attributeInfo);
                            }
                        }
                        if (inputsNeedingSnapshot.Count == 0)
                        {
                            inputsNeedingSnapshot = null;
                        }
                    }
                }
            }
            else
            {
                // Without initial events only new inputs are snapshotted, to seed their buffers.
                inputsNeedingSnapshot = _newInputSignupsNeedingSnapshotValue;
            }
            if (inputsNeedingSnapshot != null)
            {
                if (_dataPipeContext.IsEventHorizonOffset ||
                    _dataPipeContext.IsEndOfStreamPipe)
                {
                    // split future attributes and non future attributes, because when we ask for
                    // non-future attributes the NoData events will be snapshotted as NoData
                    // and will overwrite any good value already cached by a future attribute
                    List<AFInputDataToCalculationOutputTransform.InputAttributeInfo> futureInputsNeedingSnapshot =
                        new List<AFInputDataToCalculationOutputTransform.InputAttributeInfo>();
                    List<AFInputDataToCalculationOutputTransform.InputAttributeInfo> nonfutureInputsNeedingSnapshot =
                        new List<AFInputDataToCalculationOutputTransform.InputAttributeInfo>();
                    foreach (InputAttributeInfo info in inputsNeedingSnapshot)
                    {
                        if (info.InputAttribute.Future)
                        {
                            futureInputsNeedingSnapshot.Add(info);
                        }
                        else
                        {
                            nonfutureInputsNeedingSnapshot.Add(info);
                        }
                    }

                    // Future inputs go first and the lists are kept apart, so the NoData snapshot
                    // of a non-future input cannot overwrite a good future value.
                    GetInitValueForInputs(futureInputsNeedingSnapshot, getInitialEvents, true);
                    GetInitValueForInputs(nonfutureInputsNeedingSnapshot, getInitialEvents, false);
                }
                else
                {
                    var inputList = new List<InputAttributeInfo>(inputsNeedingSnapshot);
                    GetInitValueForInputs(inputList, getInitialEvents, false);
                }
            }

            // get the values from EventHorizon through MaxValue now, and then empty the
            // values from the buffer as we evaluate.
            if (_dataPipeContext.IsEventHorizonOffset ||
                _dataPipeContext.IsEndOfStreamPipe)
            {
                // Runs after the snapshots so the event-horizon values are added after the initial
                // values.
                ProcessEventHorizonFilling();
            }

            int initCount = 0;

            if (getInitialEvents)
            {
                initCount = FlushInitialCalculations();
            }
            else
            {
                foreach (OutputAttributeInfo outInfo in _newOutputNeedingInititalization)
                {
                    // Without initial evaluation, later evaluations start from the time every
                    // input has data.
                    outInfo.InitializeLastOutputTime();
                }
            }
            _newOutputNeedingInititalization = null; 
            _newInputSignupsNeedingSnapshotValue = null;
            _existingInputSignupsNeedingSnapshotValue = null;
            return initCount;
        }

        public bool TryGetMetadataForStream(AFAttribute stream, object routingToken, out object metadata)
        {
            OutputAttributeInfo outputInfo;
            if (_outputInfoLookupTable.TryGetValue(stream, out outputInfo))
            {
                metadata = outputInfo.ChildMetadata;
                return true;
            }
            metadata = null;
            return false;
        }

        void IAFEventSink<AFAttribute>.PublishEvent(AFDataPipeEvent data, object streamInfo)
        {
            ((InputAttributeInfo)streamInfo).AddEvent(data, this);
        }

        void IAFEventSink<AFAttribute>.ReportStreamInfo(AFAttribute stream, object streamInfo, bool isDirect, string relationship)
        {
            foreach (OutputAttributeInfo outputInfo in ((InputAttributeInfo)streamInfo).DependentOutputs)
            {
                _eventSink.ReportStreamInfo(stream, outputInfo.OutputAttribute, false, "input of calculation '" + outputInfo.OutputAttribute + "'>" + relationship);
            }
        }

        void IAFEventSink<AFAttribute>.ReportError(AFAttribute streamWithError, object streamInfo, Exception ex, bool isStreamRemoved)
        {
            bool skipEvaluation = false;

            // if this exception is thrown, the child was removed from signup, so we don't want to downstream this exception
            if (ex is AFDataPipeSignupSuspendedException)
            {
                skipEvaluation = true;
            }

            var inputInfo = (InputAttributeInfo)streamInfo;
            foreach (OutputAttributeInfo child in inputInfo.DependentOutputs)
            {
                if (isStreamRemoved)
                {
                    // unsign up for all the other inputs - but not this one, it is being handled upstream
                    foreach (InputAttributeInfo currentInput in child.GetInputs())
                    {
                        // The failing input is skipped because upstream already removes it.
                        if (!ReferenceEquals(inputInfo, currentInput))
                        {
                            currentInput.RemoveChild(child);
                            if (!currentInput.HasChildren)
                            {
                                try
                                {
                                    _upstreamPipe.QueueRemoveSignup(currentInput.InputAttribute, null);
                                    HasQueuedRemoveSignups = true;
                                }
                                catch (Exception catchException)
                                {
                                    if (AFETWTrace.IsErrorEnabled)
                                    {
                                        AFETWTrace.WriteError(catchException);
                                    }
                                }

                                // we need to remove it because we shouldn't be evaluating it
                                var futureInputInfo = currentInput as InputInfoWithFutureEvents;
                                if (futureInputInfo != null)
                                {
                                    _futureInputs.Remove(futureInputInfo);
                                }

                                if (_newInputSignupsNeedingSnapshotValue != null && 
                                    _newInputSignupsNeedingSnapshotValue.Remove(currentInput))
                                {
                                    if (_newInputSignupsNeedingSnapshotValue.Count == 0)
                                    {
                                        _newInputSignupsNeedingSnapshotValue = null;
                                    }
                                }
                            }
                            if (_existingInputSignupsNeedingSnapshotValue != null &&
                                _existingInputSignupsNeedingSnapshotValue.Remove(currentInput))
                            {
                                if (_existingInputSignupsNeedingSnapshotValue.Count == 0)
                                {
                                    _existingInputSignupsNeedingSnapshotValue = null;
                                }
                            }
                        }
                    }

                    // don't add the event, because the input is likely to be removed soon
                    _outputInfoLookupTable.Remove(child.OutputAttribute);
                    if (_newOutputNeedingInititalization != null)
                    {
                        _newOutputNeedingInititalization.Remove(child);
                        if (_newOutputNeedingInititalization.Count == 0)
                        {
                            _newOutputNeedingInititalization = null;
                        }
                    }
                    string inputName = (streamWithError == null) ? Properties.Resources.MSG_UNKNOWN : streamWithError.FriendlyName(true, false);
                    string exceptionMessage = (ex == null) ? String.Empty : ex.Message;
                    var dataPipeException = new InvalidOperationException(AFSupport.FormatString(Properties.Resources.ERR_INPUT_ATTRIBUTE, inputName, exceptionMessage), ex);
                    _eventSink.ReportError(child.OutputAttribute, child.ChildMetadata, dataPipeException, isStreamRemoved);
                }
                else if (skipEvaluation)
                {
                    // MinValue is moved up to the last output time by AddEvaluationTimestamp, so
                    // this re-evaluates the last published point.
                    child.AddEvaluationTimestamp(AFDataPipeAction.Add, AFTime.MinValue, null, this);
                }
                else
                {
                    _eventSink.ReportError(child.OutputAttribute, child.ChildMetadata, ex, isStreamRemoved);
                }
            }

            if (isStreamRemoved)
            {
                if (_newInputSignupsNeedingSnapshotValue != null &&
                    _newInputSignupsNeedingSnapshotValue.Remove(inputInfo))
                {
                    if (_newInputSignupsNeedingSnapshotValue.Count == 0)
                    {
                        _newInputSignupsNeedingSnapshotValue = null;
                    }
                }

                // we need to remove it because we shouldn't be evaluating it
                var futureInputInfo = inputInfo as InputInfoWithFutureEvents;
                if (futureInputInfo != null)
                {
                    _futureInputs.Remove(futureInputInfo);
                }
            }
        }

        void IAFEventSink<AFAttribute>.ReportPISystemError(PISystem errorSource, Exception ex)
        {
            _eventSink.ReportPISystemError(errorSource, ex);
        }

        void IAFEventSink<AFAttribute>.ReportPIServerError(PI.PIServer errorSource, Exception ex)
        {
            _eventSink.ReportPIServerError(errorSource, ex);
        }

        private static AFTime? GetChangeTime(AFDataPipeEvent dataPipeEvent)
        {
            var eventWithChangeTime = dataPipeEvent as AFDataPipeEventWithChangeTime;
            if (eventWithChangeTime == null)
            {
                return null;
            }
            return eventWithChangeTime.ChangeTime;
        }

        private static bool AreSequencesEqual<T1, T2>(IEnumerable<T1> items, List<T2> list, Func<T2, T1> listSelector)
        {
            // short-circut the count-check if it is available
            var itemSequenceAsList = items as ICollection<T1>;
            
            if (itemSequenceAsList != null)
            {
                if (itemSequenceAsList.Count != list.Count)
                {
                    return false;
                }
            }

            int count = list.Count;
            int index = 0;

            foreach (T1 t in items)
            {
                // if list is shorter, items is larger
                if (index == count)
                {
                    return false;
                }

                // reference compare, because AFAttriuteTrait.LockClose vs AFAttriute.LockClose may be reference equal but not .Equals()
                if (!ReferenceEquals(t, listSelector(list[index])))
                {
                    return false;
                }

                ++index;
            }

            // since we checked each item in list vs items sequence, if count is still < list.Count then it is shorter
            return index == count;
        }

        private bool QueueAddSignup(AFAttribute stream, object childMetadata, AttributeDependencies calculationInputs, out List<AFAttribute> subscribedInputsForNonCachableOutput)
        {
            // iterate only through the source inputs of the calculation
            var inputVars = calculationInputs.SourceInputs;
            var rootOutputInfo = new OutputAttributeInfo(inputVars.Count, stream);
            rootOutputInfo.ChildMetadata = childMetadata;

            bool isPartialSuccess;

            // A data reference that cannot use the cache makes the result partial from the start,
            // and each input signed up is listed.
            if (stream.DataReference?.CheckCacheNotSupported(calculationInputs) ?? false)
            {
                isPartialSuccess = true;
                subscribedInputsForNonCachableOutput = new List<AFAttribute>();
            }
            else
            {
                isPartialSuccess = false;
                subscribedInputsForNonCachableOutput = null;
            }

            for (int i = 0; i < inputVars.Count; i++)
            {
                AFAttribute inputStream = inputVars[i];

                InputAttributeInfo inputInfo = AddInput(inputStream);
                if (inputInfo != null)
                {
                    // only need to keep it if there is an input
                    rootOutputInfo.AddInput(inputInfo);

                    bool sendInitialValue = inputInfo.AddChild(rootOutputInfo);
                    if (sendInitialValue)
                    {
                        if (_dataPipeContext.IsEventHorizonOffset ||
                            _dataPipeContext.IsEndOfStreamPipe)
                        {
                            LazyCollection.Get(ref _inputsNeedingEventHorizonFilling).Add(inputInfo);
                        }
                    }
                    var futureInputInfo = inputInfo as InputInfoWithFutureEvents;
                    if (futureInputInfo != null)
                    {
                        _futureInputs.Add(futureInputInfo);
                    }

                    if (isPartialSuccess)
                    {
                        subscribedInputsForNonCachableOutput.Add(inputStream);
                    }
                }
                else if (!isPartialSuccess)
                {
                    isPartialSuccess = true;
                    subscribedInputsForNonCachableOutput = new List<AFAttribute>();
                    for (int j = 0; j < i; j++)
                    {
                        subscribedInputsForNonCachableOutput.Add(inputVars[j]);
                    }
                }
            }

            // at this point the streams for the child attributes have been looked up

            bool outputCreated = !isPartialSuccess || subscribedInputsForNonCachableOutput.Count > 0;
            if (outputCreated)
            {
                // only keep track of it if we processed the output at all
                _outputInfoLookupTable.Add(stream, rootOutputInfo);
                LazyCollection.Get(ref _newOutputNeedingInititalization).Add(rootOutputInfo);
            }

            return outputCreated;
        }

        /// <summary>
        /// This method gets the existing attribute info if we already
        /// are signed up for a given attribute or if not, it signs up for it.
        /// If we sign up for an attribute, it is whether it is able to be 
        /// be signed up for is returned.
        /// </summary>
        /// <param name="input">The attribute we want to get info for.</param>
        /// <returns>The attribute info or null if the attribute wasn't signed up for.</returns>
        private InputAttributeInfo AddInput(AFAttribute input)
        {
            object existingStreamInfo;
            // An input already signed up is reused and only needs a fresh snapshot; its buffer is
            // shared with other outputs.
            if (_upstreamPipe.TryGetMetadataForStream(input, null, out existingStreamInfo))
            {
                var inputInfo = (InputAttributeInfo)existingStreamInfo;
                LazyCollection.Get(ref _existingInputSignupsNeedingSnapshotValue).Add(inputInfo);
                return inputInfo;
            }

            Exception error = AFDataPipe.ValidateNewSignUp(input);
            if (error != null)
            {
                return null;
            }

            // Future attributes get the future-aware buffer so values past the event horizon can
            // be held.
            InputAttributeInfo newInputInfo = 
                input.Future ? 
                    new InputInfoWithFutureEvents(input) :
                    new InputAttributeInfo(input);

            DataPipeSignupResult signupResult = _upstreamPipe.QueueAddSignup(input, newInputInfo);
            
            if (!signupResult.IsSuccess)
            {
                return null;
            }

            LazyCollection.Get(ref _newInputSignupsNeedingSnapshotValue).Add(newInputInfo);

            return newInputInfo;
        }

        private void ProcessEventHorizonFilling()
        {
            if (_inputsNeedingEventHorizonFilling == null)
            {
                return;
            }

            // get the values from EventHorizon through MaxValue now, and then empty the
            // values from the buffer as we evaluate.  
            AFTime queryTime = _dataPipeContext.GetQueryTime();
            // An end-of-stream pipe fills all the way to MaxValue.
            AFTime queryEventHorizon = _dataPipeContext.IsEndOfStreamPipe
                ? AFTime.MaxValue
                : _dataPipeContext.GetQueryEventHorizon();
            var range = new AFTimeRange(queryTime, queryEventHorizon);
            foreach (InputAttributeInfo info in _inputsNeedingEventHorizonFilling)
            {
                info.FillCacheforEventHorizon(range);
            }
            _inputsNeedingEventHorizonFilling = null;
        }

        private void GetInitValueForInputs(List<InputAttributeInfo> inputsNeedingSnapshot, bool InitOutput, bool IsFuture)
        {
            if (inputsNeedingSnapshot == null)
            {
                return;
            }

            if (inputsNeedingSnapshot.Count == 0)
            {
                return;
            }

            var initialValueAttributeList = new AFAttributeList(inputsNeedingSnapshot.Select((InputAttributeInfo info) => { return info.InputAttribute; }));
            // The attribute list drops duplicates, so when counts differ the values are matched by
            // attribute instead of by position.
            bool hasDuplicates = (initialValueAttributeList.Count != inputsNeedingSnapshot.Count);

            IList<AFValue> initialValues;
            if (IsFuture)
            {
                initialValues = AFDataPipe.GetInitialValuesForList(initialValueAttributeList, _dataPipeContext);
            }
            else
            {
                initialValues = initialValueAttributeList.GetValue();
            }

            // we have to recreate the dictionary because GetValue() collapses duplicate-named attributes into one which messes up the count
            Dictionary<AFAttribute, AFValue> dictInitialValues = null;
            if (hasDuplicates)
            {
                dictInitialValues = new Dictionary<AFAttribute, AFValue>(inputsNeedingSnapshot.Count);
                foreach (AFValue afv in initialValues)
                {
                    if (afv.Attribute != null)
                    {
                        dictInitialValues[afv.Attribute] = afv;
                    }
                }
            }

            for (int i = 0; i < inputsNeedingSnapshot.Count; ++i)
            {
                InputAttributeInfo inputInfo = inputsNeedingSnapshot[i];

                AFValue afValue;
                if (hasDuplicates)
                {
                    if (!dictInitialValues.TryGetValue(inputInfo.InputAttribute, out afValue))
                    {
                        afValue = null;
                    }
                }
                else
                {
                    afValue = initialValues[i];
                }

                if (afValue != null)
                {
                    inputInfo.AddValueToInputCache(afValue);
                    if (InitOutput)
                    {
                        foreach (OutputAttributeInfo outputInfo in inputInfo.DependentOutputs)
                        {
                            // Only new outputs get an evaluation time from the snapshot; existing
                            // outputs have already published.
                            if (_newOutputNeedingInititalization.Contains(outputInfo))
                            {
                                outputInfo.AddEvaluationTimestamp(AFDataPipeAction.Add, afValue.Timestamp, null, this);
                            }
                        }
                    }
                }
            }
        }

        private int EvaluateOutput(OutputAttributeInfo outputInfo)
        {
            int pointCount = 0;

            // first refreshes
            AFTime refreshTime;
            // A refresh is published first as a NoResult value at the earliest refresh time,
            // before any adds or updates.
            if (outputInfo.TryFlushRefreshTime(out refreshTime))
            {
                var refreshValue = new AFValue(outputInfo.OutputAttribute, AFSystemStateCode.NoResult, refreshTime);
                _eventSink.PublishEvent(new AFDataPipeEvent(AFDataPipeAction.Refresh, refreshValue), outputInfo.ChildMetadata);
                pointCount++;
            }

            AFTime lastOutputTime = outputInfo.LastOutputTime;
            // Read before flushing, since flushing moves LastOutputTime forward.
            List<AFTime> evalTimes = outputInfo.FlushOutputTimes();
            if (!LazyCollection.IsNullOrEmpty(evalTimes))
            {
                foreach (AFTime evalTime in evalTimes)
                {
                    AFValue computedValue = EvaluateAttribute(outputInfo.OutputAttribute, outputInfo, evalTime);
                    // A single Event is added or updated and will eventually get sent downstream
                    computedValue.Attribute = outputInfo.OutputAttribute;

                    // A time equal to the previous last output replaces that point, carrying the
                    // change time if one was kept.
                    if (evalTime == lastOutputTime)
                    {
                        // update
                        AFTime changeTime;
                        if (outputInfo.TryFlushChangeTime(out changeTime))
                        {
                            _eventSink.PublishEvent(new AFDataPipeEventWithChangeTime(AFDataPipeAction.Update, computedValue, changeTime), outputInfo.ChildMetadata);
                        }
                        else
                        {
                            _eventSink.PublishEvent(new AFDataPipeEvent(AFDataPipeAction.Update, computedValue), outputInfo.ChildMetadata);
                        }
                    }
                    else
                    {
                        //add
                        _eventSink.PublishEvent(new AFDataPipeEvent(AFDataPipeAction.Add, computedValue), outputInfo.ChildMetadata);
                    }
                    pointCount++;
                }
            }

            return pointCount;
        }

        /// <summary>
        /// Evaluates the attribute at the given time, using the output info as the data provider
        /// for the buffered input values.
        /// </summary>
        private static AFValue EvaluateAttribute(AFAttribute attribute, OutputAttributeInfo rootOutputInfo, AFTime evaluationTime)
        {
            var query = new Query.SingleTimeContextQuery(evaluationTime);
            try
            {
                return InputAnalyzer.ExecuteWithVisitor(query, attribute, rootOutputInfo);
            }
            catch (Exception ex)
            {
                return query.PackageError(attribute, ex);
            }
        }
    }
}
