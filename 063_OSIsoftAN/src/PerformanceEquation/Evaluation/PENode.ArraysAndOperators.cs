/*
 * Evaluates one family of operations in a node of an expression tree. The families are steam
 * property lookups, string splitting, array helpers (length, first/last, filter, map, index),
 * archive reads over a time range, summaries, and the arithmetic, logical and comparison
 * operators. Each method reads its arguments by position from _childNodes, calls Calculate (or
 * GetInputData for a data-source argument) on them, and combines the results into one PEValue.
 * Optional arguments are found by counting the child nodes. The predicate and mapping operations
 * share state through peData: SetLambdaValue publishes the current element before the second child
 * is evaluated, and RemoveLambdaValue withdraws it afterwards.
 */
using OSIsoft.AF.Analysis;
using OSIsoft.AF.Asset;
using OSIsoft.AF.Data;
using OSIsoft.AF.Diagnostics;
using OSIsoft.AF.Time;
using OSIsoft.AF.UnitsOfMeasure;
using OSIsoft.AN.PerformanceEquation.SteamFunctions;
using System;
using System.Collections.Generic;
using System.Linq;

namespace OSIsoft.AN.PerformanceEquation.Evaluation
{
    internal partial class PENode
    {
        /// <summary>
        /// Child 0 is pressure and child 1 is temperature. compressedWater picks SPTL instead of
        /// SPT. The SteamS result is reduced to its InkJkgK value and returned in the JgKAFUnit
        /// unit through the UOM resolver.
        /// </summary>
        private PEValue CalculateSteamSPTImpl(IAFAnalysisRuleState state, PEConstantData peConstantData, PETransientData peData, bool compressedWater)
        {
            // Both arguments are evaluated up front, pressure first, even though the query below
            // converts temperature before pressure.
            var pressure = _childNodes[0].Calculate(state, peConstantData, peData);
            var temperature = _childNodes[1].Calculate(state, peConstantData, peData);

            Func<SteamP, SteamT, ISteamData<SteamS>> sptFunc = (p, t) => compressedWater
                ? PESteamFunctions.SPTL(p, t)
                : PESteamFunctions.SPT(p, t);

            // The chained from clauses compile to SelectMany over the values returned by
            // ToTemperature and ToPressure. Each step's result therefore feeds the next, and the
            // steam function runs only on the converted pair.
            var stemData = 
                        (from t in temperature.ToTemperature(peData.UomResolver)
                        from p in pressure.ToPressure(peData.UomResolver)
                        from s in sptFunc(p, t)
                        select s).ContinueWith(s => PESteamMonadExtensions.AsSteamData(s.InkJkgK));

            return PESteamUnits.GetSteamPEValue(stemData, PESteamUnits.JgKAFUnit, peData.UomResolver);
        }

        /// <summary>
        /// This is the SteamH counterpart of the SPT method above. It has the same argument order
        /// and the same compressedWater switch between HPTL and HPT. It returns InkJkg in the
        /// JgAFUnit unit.
        /// </summary>
        private PEValue CalculateSteamHPTImpl(IAFAnalysisRuleState state, PEConstantData peConstantData, PETransientData peData, bool compressedWater)
        {
            var pressure = _childNodes[0].Calculate(state, peConstantData, peData);
            var temperature = _childNodes[1].Calculate(state, peConstantData, peData);

            Func<SteamP, SteamT, ISteamData<SteamH>> hptFunc = (p, t) => compressedWater
                ? PESteamFunctions.HPTL(p, t)
                : PESteamFunctions.HPT(p, t);

            var stemData =
                (from t in temperature.ToTemperature(peData.UomResolver)
                from p in pressure.ToPressure(peData.UomResolver)
                from h in hptFunc(p, t)
                select h).ContinueWith(h => PESteamMonadExtensions.AsSteamData(h.InkJkg));

            return PESteamUnits.GetSteamPEValue(stemData, PESteamUnits.JgAFUnit, peData.UomResolver);
        }

        /// <summary>
        /// The separator is matched as a whole string, not as a set of characters.
        /// StringSplitOptions.None keeps empty pieces, so "a,,b" split on "," gives three elements,
        /// "a", "" and "b". Each piece becomes its own PEValue inside an array value.
        /// </summary>
        private PEValue CalculateSplit(IAFAnalysisRuleState state, PEConstantData peConstantData, PETransientData peData)
        {
            var inputStr = (string)_childNodes[0].Calculate(state, peConstantData, peData);
            var splitStr = (string)_childNodes[1].Calculate(state, peConstantData, peData);
            return new PEValue(inputStr.Split(new [] { splitStr }, StringSplitOptions.None).Select(val => new PEValue(val)));
        }

        /// <summary>
        /// The operation variant comes from _operationType and is passed on unchanged to
        /// PEFindAndTime.Evaluate. Child 0 is the data source. Children 1 and 2 are the time
        /// bounds, coerced into one range. Child 3 is the operand that the variant works with.
        /// </summary>
        private PEValue CalculateFindXXTimeXX(IAFAnalysisRuleState state, PEConstantData peConstantData, PETransientData peData)
        {
            var peFindAndTimeOperation = _operationType;
            var inputData = _childNodes[0].GetInputData(state, peConstantData, peData, this);
            var startTime = _childNodes[1].Calculate(state, peConstantData, peData);
            var endTime = _childNodes[2].Calculate(state, peConstantData, peData);
            var tr = startTime.CoerceToTimeRange(endTime);
            var operationValue = _childNodes[3].Calculate(state, peConstantData, peData);
            return PEFindAndTime.Evaluate(inputData, peFindAndTimeOperation, tr.StartTime, tr.EndTime, operationValue, peData.UomResolver);
        }

        /// <summary>
        /// An array yields its element count. NoResult yields 0 and any other single value yields
        /// 1. A null argument is rejected with ArgumentException.
        /// </summary>
        private PEValue CalculateArrLength(IAFAnalysisRuleState state, PEConstantData peConstantData, PETransientData peData)
        {
            var arrValue = _childNodes[0].Calculate(state, peConstantData, peData);
            if (arrValue == null)
            {
                throw new ArgumentException(string.Format(Resources.NullArgument));
            }

            // Each count is returned as a double PEValue, like the two literals below, so all
            // three branches produce the same value type.
            if (arrValue.Type == PEValueType.Array)
            {
                return new PEValue(arrValue.ToArray().Length);
            }
            else if (arrValue.Type == PEValueType.NoResult)
            {
                return new PEValue(0d);
            }

            // For Scalar return 1
            return new PEValue(1d);
        }

        /// <summary>
        /// reverse false searches from the front and reverse true from the back. With one child it
        /// returns the first or last element. With two children, child 1 is a predicate evaluated
        /// once per element, and the first element for which it is true in search order is
        /// returned. NoResults is returned when nothing matches or the array is empty.
        /// </summary>
        private PEValue CalculateFirstOrLastVal(IAFAnalysisRuleState state, PEConstantData peConstantData, PETransientData peData, bool reverse)
        {
            var arrValue = _childNodes[0].Calculate(state, peConstantData, peData);
            if (arrValue == null)
            {
                throw new ArgumentException(string.Format(Resources.NullArgument));
            }

            // A value that is not an array is treated as a one-element sequence. It is returned as
            // is, or filtered through the predicate when one is given.
            if (arrValue.Type != PEValueType.Array)
            {
                if (ChildNodes.Length == 1)
                {
                    return arrValue;
                }

                // The predicate child reads the current element through the lambda slot. The value
                // is removed right after evaluation so it cannot be seen outside this call.
                peData.SetLambdaValue(arrValue);
                var returnVal = _childNodes[1].Calculate(state, peConstantData, peData).ToBool();
                peData.RemoveLambdaValue();
                return returnVal ? arrValue : PEValue.NoResults;
            }

            var decomposedVals = arrValue.ToArray();
            if (ChildNodes.Length == 1)
            {
                // Reversing and taking element 0 yields the last element. For [3, 5, 7], reverse
                // gives 7 and forward gives 3.
                return decomposedVals.Length == 0
                     ? PEValue.NoResults
                     : (reverse ? decomposedVals.AsEnumerable().Reverse().ElementAt(0) : decomposedVals.ElementAt(0));
            }

            // The search order follows reverse, so with [2, 4, 6] and a predicate "greater than
            // 3", forward returns 4 and reverse returns 6.
            var iterateVals = reverse ? decomposedVals.AsEnumerable().Reverse() : decomposedVals;

            foreach (var val in iterateVals)
            {
                peData.SetLambdaValue(val);
                var returnVal = _childNodes[1].Calculate(state, peConstantData, peData).ToBool();
                peData.RemoveLambdaValue();
                if (returnVal)
                {
                    return val;
                }
            }

            return PEValue.NoResults;
        }

        /// <summary>
        /// Keeps the elements for which child 1 evaluates true, in their original order. A value
        /// that is not an array is treated as one element. The result is always an array value,
        /// which may be empty.
        /// </summary>
        private PEValue CalculateFilterData(IAFAnalysisRuleState state, PEConstantData peConstantData, PETransientData peData)
        {
            var inputVal = _childNodes[0].Calculate(state, peConstantData, peData);
            if (inputVal == null)
            {
                throw new ArgumentException(string.Format(Resources.NullArgument));
            }

            var returnVals = new List<PEValue>();
            // The lambda value is set before the predicate runs and removed only after the element
            // has been added.
            foreach (var val in inputVal.Type == PEValueType.Array ? inputVal.ToArray() : new[] { inputVal })
            {
                peData.SetLambdaValue(val);
                var returnVal = _childNodes[1].Calculate(state, peConstantData, peData).ToBool();

                if (returnVal)
                {
                    returnVals.Add(val);
                }

                peData.RemoveLambdaValue();
            }

            return new PEValue(returnVals);
        }

        /// <summary>
        /// Evaluates child 1 once per element, with the element published as the lambda value. The
        /// result is always an array with exactly one output per input element.
        /// </summary>
        private PEValue CalculateMapData(IAFAnalysisRuleState state, PEConstantData peConstantData, PETransientData peData)
        {
            var inputVal = _childNodes[0].Calculate(state, peConstantData, peData);
            if (inputVal == null)
            {
                throw new ArgumentException(string.Format(Resources.NullArgument));
            }

            var returnVals = new List<PEValue>();
            foreach (var val in inputVal.Type == PEValueType.Array ? inputVal.ToArray() : new[] { inputVal })
            {
                peData.SetLambdaValue(val);
                var returnVal = _childNodes[1].Calculate(state, peConstantData, peData);
                peData.RemoveLambdaValue();

                // Any error result is replaced by CalcFailed. One failing element therefore does
                // not stop the mapping.
                returnVal = returnVal.IsError ? PEValue.CalcFailed : returnVal;
                // Each output takes the RawTimeStamp of the input element it came from, so the
                // mapped array keeps the source timestamps.
                returnVals.Add(new PEValue(returnVal, val.RawTimeStamp));
            }

            return new PEValue(returnVals);
        }

        /// <summary>
        /// Child 0 is the data source and children 1 and 2 bound the time range. An optional child
        /// 3 means a boundary type name when isRecVal is true, and a time step otherwise. A zero
        /// step reads recorded values, capped at MaxValuesCount. A non-zero step reads interpolated
        /// values at that interval. Both reads use the attribute's DefaultUOM and up to 2 retries.
        /// </summary>
        private PEValue CalculateGetData(IAFAnalysisRuleState state, PEConstantData peConstantData, PETransientData peData, bool isRecVal = true)
        {
            var inputData = _childNodes[0].GetInputData(state, peConstantData, peData, this);
            var startTime = _childNodes[1].Calculate(state, peConstantData, peData);
            var endTime = _childNodes[2].Calculate(state, peConstantData, peData);
            var tr = startTime.CoerceToTimeRange(endTime);
            var timeStep = AFTimeSpan.Zero;
            AFBoundaryType boundaryType = AFBoundaryType.Inside;
            if (ChildNodes.Length > 3)
            {
                var val = _childNodes[3].Calculate(state, peConstantData, peData);
                if (isRecVal)
                {
                    boundaryType = GetBoundaryType(val.ToString());
                    
                }
                else
                {
                    // The value is rejected when it parses as a bare number, such as "5", or when
                    // it does not parse as an AFTimeSpan. A step string such as "1h" passes, and
                    // it also fills timeStep.
                    if(double.TryParse(val.Value.ToString(), out double res) || !AFTimeSpan.TryParse(val.Value.ToString(), out timeStep))
                    {
                        throw new ArgumentException(string.Format(Resources.P_InvalidTimeStep, val));
                    }
                }
            }

            AFValues vals = null;
            if (timeStep == AFTimeSpan.Zero)
            {
                vals = inputData.RecordedValuesWithRetry(tr, boundaryType, inputData.Attribute.DefaultUOM,filterExpression: null, includeFilteredValues: true, maxCount: MaxValuesCount, maxRetry: 2);
            }
            else
            {
                vals = inputData.InterpolatedValuesWithRetry(tr, timeStep, inputData.Attribute.DefaultUOM, filterExpression: null, includeFilteredValues: true, maxRetry: 2);
            }

            return ProcessRetrievedValues(vals);
        }

        /// <summary>
        /// Child 1 is the reference time and child 2 is the number of values. With five children,
        /// child 3 gives the direction and child 4 the boundary type. With three children, the read
        /// goes backward with Inside boundaries. Any other count, including four, is rejected.
        /// </summary>
        private PEValue CalculateRecValuesByCount(IAFAnalysisRuleState state, PEConstantData peConstantData, PETransientData peData)
        {
            var inputData = _childNodes[0].GetInputData(state, peConstantData, peData, this);
            var timeVal = _childNodes[1].Calculate(state, peConstantData, peData);
            var calcCount = _childNodes[2].Calculate(state, peConstantData, peData).ToInt();
            AFValues vals = null;

            if (ChildNodes.Length == 5)
            {
                var timeDir = _childNodes[3].Calculate(state, peConstantData, peData).ToString();
                // The direction text is compared case-insensitively and must be "forward" or
                // "backward". Anything else throws before any data is read.
                if (!timeDir.Equals("forward", StringComparison.OrdinalIgnoreCase) && !timeDir.Equals("backward", StringComparison.OrdinalIgnoreCase))
                {
                    throw new ArgumentException(string.Format(Resources.E_InvalidTimeDirection, timeDir));
                }

                var forward = timeDir.Equals("forward", StringComparison.OrdinalIgnoreCase);
                AFBoundaryType boundaryType = GetBoundaryType(_childNodes[4].Calculate(state, peConstantData, peData).ToString());
                vals = inputData.RecordedValuesByCountWithRetry((AFTime)timeVal, calcCount, forward, boundaryType, inputData.Attribute.DefaultUOM, filterExpression: null, includeFilteredValues: true, maxRetry: 2);
            }
            else if (ChildNodes.Length == 3)
            {
                vals = inputData.RecordedValuesByCountWithRetry((AFTime)timeVal, calcCount, false, AFBoundaryType.Inside, inputData.Attribute.DefaultUOM, filterExpression: null, includeFilteredValues: true, maxRetry: 2); 
            }
            else
            {
                throw new ArgumentException(string.Format(Resources.E_InvalidParameterNumber));
            }

            return ProcessRetrievedValues(vals);
        }

        /// <summary>
        /// Returns one element of an array by its 1-based index. A value that is not an array gives
        /// CalcFailed when it is not good and throws when it is good. For example, index 1 returns
        /// element 0 and index 3 on a two-element array goes past the end of the array.
        /// </summary>
        private PEValue CalculateArrayByIndex(IAFAnalysisRuleState state, PEConstantData peConstantData, PETransientData peData)
        {
            var arr = _childNodes[0].Calculate(state, peConstantData, peData);
            if (arr.Type != PEValueType.Array && !arr.IsGood)
            {
                return PEValue.CalcFailed;
            }
            else if (arr.Type != PEValueType.Array)
            {
                throw new ArgumentException(Resources.P_InvalidIndexBasedAccess);
            }

            var index = _childNodes[1].Calculate(state, peConstantData, peData).ToInt();
            if (index < 1)
            {
                throw new ArgumentException(string.Format(Resources.P_InvalidIndex, index));
            }

            return arr.ToArray()[index-1];
        }

        /// <summary>
        /// Computes one archive summary over the time range formed from children 1 and 2. The
        /// operation code selects the summary type and default basis: TagCount, TagMean and the
        /// default case are event-weighted, and the rest are time-weighted. Optional unit,
        /// percent-good and basis arguments sit at positions that depend on the function and the
        /// child count. The summary is returned with a timestamp for Minimum or Maximum, converted
        /// to the unit if one was given, or as is.
        /// </summary>
        private PEValue CalculateTagArcSummary(IAFAnalysisRuleState state, PEConstantData peConstantData, PETransientData peData)
        {
            var inputData = _childNodes[0].GetInputData(state, peConstantData, peData, this);
            var startTime = _childNodes[1].Calculate(state, peConstantData, peData);
            var endTime = _childNodes[2].Calculate(state, peConstantData, peData);
            var tr = startTime.CoerceToTimeRange(endTime);
            AFSummaryTypes summaryType = AFSummaryTypes.None;
            AFCalculationBasis calculationBasis = AFCalculationBasis.TimeWeighted;
            PEValue uom = null;
            switch (_operationType)
            {                
                case PEOperationCode.TagTot:
                    // Tagtot has an opt param Unit
                    if (_childNodes.Length == 3)
                    {
                        summaryType = AFSummaryTypes.Total;    
                    }
                    else
                    {
                        PEValue unitStr = null;
                        var unit = _childNodes[3].Calculate(state, peConstantData, peData);
                        try
                        {
                            summaryType = GetSummaryTypeforTagTot(unit, out unitStr);                            
                        }
                        catch (NotSupportedException ex)
                        {
                            // A NotSupportedException from the TagTot parsing is returned as an
                            // error value instead of being thrown.
                            return new PEValue(ex);
                        }
                        uom = unitStr;
                    }
                    break;

                case PEOperationCode.TagMax:
                    summaryType = (AFSummaryTypes.Maximum);
                    break;
                case PEOperationCode.TagMin:
                    summaryType = (AFSummaryTypes.Minimum);
                    break;
                case PEOperationCode.TagAvg:
                    summaryType = (AFSummaryTypes.Average);
                    break;
                case PEOperationCode.TagSD:
                    summaryType = (AFSummaryTypes.StdDev);
                    break;
                case PEOperationCode.TagCount:
                    summaryType = (AFSummaryTypes.Count);
                    calculationBasis = AFCalculationBasis.EventWeighted;
                    break;
                case PEOperationCode.PctGood:
                    summaryType = (AFSummaryTypes.PercentGood);
                    break;
                case PEOperationCode.TagArc:
                    summaryType = (AFSummaryTypes.Range);
                    break;

                case PEOperationCode.TagMean:
                    summaryType = (AFSummaryTypes.Average);
                    calculationBasis = AFCalculationBasis.EventWeighted;
                    break;
                default:
                    summaryType = (AFSummaryTypes.Count);
                    calculationBasis = AFCalculationBasis.EventWeighted;
                    break;
            }

            // This keeps the single requested type before PercentGood may be OR-ed in. It is the
            // key used to read the main result from the summary dictionary.
            AFSummaryTypes basicSummaryTypeValue = summaryType;
            double pctGood = 0.0;
            string calcBasisStr = string.Empty;
            // optional parameters
            if (_childNodes.Length > 5)
            {
                uom = (uom != null && !string.IsNullOrEmpty(uom?.Value?.ToString())) ? uom : null;
                pctGood = (double)_childNodes[4].Calculate(state, peConstantData, peData);
                calcBasisStr = _childNodes[5].Calculate(state, peConstantData, peData).ToString();
            }
            else if (_childNodes.Length > 3)
            {
                // For PctGood the fourth child is the calculation basis, not a threshold.
                if (basicSummaryTypeValue == AFSummaryTypes.PercentGood)
                {
                    calcBasisStr = _childNodes[3].Calculate(state, peConstantData, peData).ToString();
                }
                else if (_childNodes.Length == 5)
                {
                    if (uom == null)
                    {
                        if (basicSummaryTypeValue == AFSummaryTypes.Total)
                        {
                            throw new ArgumentException(Resources.E_InvalidFunctionSignature);
                        }
                        pctGood = (double)_childNodes[3].Calculate(state, peConstantData, peData);
                        calcBasisStr = _childNodes[4].Calculate(state, peConstantData, peData).ToString();

                    }
                    else
                    {
                        pctGood = (double)_childNodes[4].Calculate(state, peConstantData, peData);
                    }
                }
                else
                {
                    // With four children and no unit, child 3 is the threshold. With a unit, child
                    // 3 was already consumed, so nothing more is read.
                    if (uom == null)
                    {
                        pctGood = (double)_childNodes[3].Calculate(state, peConstantData, peData);
                    }
                }
            }
            // An empty basis and "timeweighted" both leave the basis chosen by the switch. For
            // example, TagCount stays event-weighted even when "timeweighted" is passed. Any other
            // text throws.
            if (calcBasisStr.Equals("eventweighted", StringComparison.OrdinalIgnoreCase))
            {
                calculationBasis = AFCalculationBasis.EventWeighted;
            }
            else if (!calcBasisStr.Equals("timeweighted", StringComparison.OrdinalIgnoreCase) && !string.IsNullOrEmpty(calcBasisStr))
            {
                throw new ArgumentException(string.Format(Resources.E_InvalidCalculationBasis, calcBasisStr));
            }

            // The threshold must lie between 0 and 100 inclusive. A threshold of 0 disables the
            // check, and any other value adds PercentGood to the requested summaries.
            if (pctGood < 0 || pctGood > 100)
            {
                throw new ArgumentOutOfRangeException("pctGood", Resources.P_PercentGoodRange);
            }
            if (pctGood != 0)
            {
                summaryType = summaryType | AFSummaryTypes.PercentGood;
            }
            var results = inputData.Summary(tr, summaryType, calculationBasis, AFTimestampCalculation.Auto);

            var summary = results[basicSummaryTypeValue];

            double actualPctGood;
            if (pctGood != 0)
            {
                // When the PercentGood result does not parse as a double, that raw result is
                // returned wrapped instead of the summary. Otherwise a threshold of 80 against an
                // actual 75 throws.
                if (!double.TryParse(results[AFSummaryTypes.PercentGood].Value.ToString(), out actualPctGood))
                {
                    return new PEValue(results[AFSummaryTypes.PercentGood], false);
                }

                if (actualPctGood < pctGood)
                {
                    throw new ArgumentException(Resources.P_LessThanPercentGood);
                }
            }

            // This is true only when the basic type has no bits outside Minimum|Maximum, for
            // example Minimum alone. Those results keep their own timestamp through
            // WrapValueWithTimeStamp.
            if (((AFSummaryTypes.Minimum | AFSummaryTypes.Maximum) & basicSummaryTypeValue) == basicSummaryTypeValue)
            {
                return WrapValueWithTimeStamp(summary);
            }

            // With no unit, or when the summary is not good, the value is returned without
            // conversion.
            if (uom == null || !summary.IsGood)
            {
                return new PEValue(summary);
            }

            var resVal = new PEValue(summary);
            // A unit that is already a UOM value is applied directly. Otherwise it is resolved by
            // name through the UomResolver, and if that does not produce a UOM value the resolved
            // value is returned in place of the summary.
            if (uom.Type == PEValueType.UOM)
            {
                return resVal.ConvertUOM(uom);
            }

            if (peData.UomResolver != null)
            {
                var newUom = uom.ResolveToUomPEValue(peData.UomResolver);
                if (newUom.Type == PEValueType.UOM)
                {
                    return resVal.ConvertUOM(newUom);                    
                }

                return newUom;
            }

            // Without a resolver a named unit cannot be applied, so an error value is returned
            // rather than thrown.
            return new PEValue(new InvalidOperationException(Resources.P_MissingUomResolver));
        }

        /// <summary>
        /// Both operands are always evaluated, left first. How types, units and errors combine is
        /// decided by PEValue's + operator, and the same holds for the -, * and / methods below.
        /// </summary>
        private PEValue CalculatePlus(IAFAnalysisRuleState state, PEConstantData peConstantData, PETransientData peData)
        {
            var left = _childNodes[0].Calculate(state, peConstantData, peData);
            var right = _childNodes[1].Calculate(state, peConstantData, peData);
            return left + right;
        }

        private PEValue CalculateMinus(IAFAnalysisRuleState state, PEConstantData peConstantData, PETransientData peData)
        {
            // With a single child this is unary negation. With two children it is subtraction.
            if (_childNodes.Length == 1)
            {
                return -_childNodes[0].Calculate(state, peConstantData, peData);
            }

            var left = _childNodes[0].Calculate(state, peConstantData, peData);
            var right = _childNodes[1].Calculate(state, peConstantData, peData);
            return left - right;
        }

        private PEValue CalculateMult(IAFAnalysisRuleState state, PEConstantData peConstantData, PETransientData peData)
        {
            var left = _childNodes[0].Calculate(state, peConstantData, peData);
            var right = _childNodes[1].Calculate(state, peConstantData, peData);
            return left * right;
        }

        private PEValue CalculateDiv(IAFAnalysisRuleState state, PEConstantData peConstantData, PETransientData peData)
        {
            var left = _childNodes[0].Calculate(state, peConstantData, peData);
            var right = _childNodes[1].Calculate(state, peConstantData, peData);
            return left / right;
        }

        /// <summary>
        /// Logical negation is delegated to PEValue's ! operator.
        /// </summary>
        private PEValue CalculateNot(IAFAnalysisRuleState state, PEConstantData peConstantData, PETransientData peData)
        { 
            return !_childNodes[0].Calculate(state, peConstantData, peData);
        }

        /// <summary>
        /// When left is Boolean false the result is false without needing the right operand. If the
        /// current output is stateful, the right child is still evaluated and its result discarded,
        /// so that output evaluates the same child nodes on every pass. A Boolean true left returns
        /// the right operand coerced with ToBool. Any other left type evaluates both operands and
        /// uses PEValue's &amp; operator.
        /// </summary>
        private PEValue CalculateAnd(IAFAnalysisRuleState state, PEConstantData peConstantData, PETransientData peData)
        {
            var left = _childNodes[0].Calculate(state, peConstantData, peData);
            var isOutputStateful = peConstantData.Outputs[peData.CurrentOutputIndex].Features.HasFlag(RuntimeFeatures.Output.Stateful);
            switch (left.Type)
            {
                case PEValueType.Boolean:
                    if ((bool)left)
                    {
                        var right = _childNodes[1].Calculate(state, peConstantData, peData);
                        return new PEValue(right.ToBool());
                    }
                    else
                    {
                        if (isOutputStateful)
                        {
                            _childNodes[1].Calculate(state, peConstantData, peData);
                        }

                        return new PEValue(false);
                    }
                default:
                    var rightVal = _childNodes[1].Calculate(state, peConstantData, peData);
                    return left & rightVal;
            }
        }

        /// <summary>
        /// This mirrors the And method. A Boolean true left short-circuits to true, except that a
        /// stateful output still evaluates and discards the right child. A false left returns the
        /// right operand coerced with ToBool. Any other left type evaluates both operands and uses
        /// PEValue's | operator.
        /// </summary>
        private PEValue CalculateOr(IAFAnalysisRuleState state, PEConstantData peConstantData, PETransientData peData)
        {
            var left = _childNodes[0].Calculate(state, peConstantData, peData);
            var isOutputStateful = peConstantData.Outputs[peData.CurrentOutputIndex].Features.HasFlag(RuntimeFeatures.Output.Stateful);
            switch (left.Type)
            {
                case PEValueType.Boolean:
                    if (((bool)left) == true)
                    {
                        if (isOutputStateful)
                        {
                            _childNodes[1].Calculate(state, peConstantData, peData);
                        }

                        return new PEValue(true);
                    }
                    else
                    {
                        var right = _childNodes[1].Calculate(state, peConstantData, peData);
                        return new PEValue(right.ToBool());
                    }
                default:
                    var rightVal = _childNodes[1].Calculate(state, peConstantData, peData);
                    return left | rightVal;
            }
        }

        /// <summary>
        /// Both operands are always evaluated, left first. The comparison itself is PEValue's
        /// overloaded &gt; operator, and GE works the same way with &gt;=.
        /// </summary>
        private PEValue CalculateGT(IAFAnalysisRuleState state, PEConstantData peConstantData, PETransientData peData)
        {
            var left = _childNodes[0].Calculate(state, peConstantData, peData);
            var right = _childNodes[1].Calculate(state, peConstantData, peData);
            return left > right;
        }

        private PEValue CalculateGE(IAFAnalysisRuleState state, PEConstantData peConstantData, PETransientData peData)
        {
            var left = _childNodes[0].Calculate(state, peConstantData, peData);
            var right = _childNodes[1].Calculate(state, peConstantData, peData);
            return left >= right;
        }

        /// <summary>
        /// Because the result is a PEValue, the == here and the != below are PEValue's overloaded
        /// operators, not reference equality checks.
        /// </summary>
        private PEValue CalculateEQ(IAFAnalysisRuleState state, PEConstantData peConstantData, PETransientData peData)
        {
            var left = _childNodes[0].Calculate(state, peConstantData, peData);
            var right = _childNodes[1].Calculate(state, peConstantData, peData);
            return left == right;
        }

        private PEValue CalculateNE(IAFAnalysisRuleState state, PEConstantData peConstantData, PETransientData peData)
        {
            var left = _childNodes[0].Calculate(state, peConstantData, peData);
            var right = _childNodes[1].Calculate(state, peConstantData, peData);
            return left != right;
        }
    }
}
