/*
 * Evaluates find-style and time-style queries over an attribute's recorded values between two
 * times. Evaluate builds an EvaluationContext, which picks the comparison from the operator token,
 * checks the target against the attribute type and reads recorded values with interpolated
 * boundaries. Find operations walk the values in order and return the time of the first event that
 * meets the comparison, interpolating a crossing time between numeric neighbours where that
 * applies. Time operations add up the seconds during which the comparison holds. Comparisons
 * return CheckResults flags, and TryOperation turns any exception they throw into Error so that
 * one bad event does not stop the scan.
 */
using System;
using System.Collections.Generic;
using OSIsoft.AF;
using OSIsoft.AF.Asset;
using OSIsoft.AF.Data;
using OSIsoft.AF.Time;
using OSIsoft.AN.PerformanceEquation.Parse;
using OSIsoft.AF.UnitsOfMeasure;

namespace OSIsoft.AN.PerformanceEquation.Evaluation
{
    internal static class PEFindAndTime
    {
        /// <summary>
        /// Compares one recorded value with the target and reports the outcome as a CheckResults
        /// flag.
        /// </summary>
        internal delegate CheckResults Operation(PEValue value, PEValue targetValue);

        /// <summary>
        /// Matched against targetValue.Type in ValidateOperationCompatible. This value is accepted
        /// for numeric attribute types and rejected against string attributes.
        /// </summary>
        private const int NumericTargetType = 85;
        /// <summary>
        /// Matched against targetValue.Type in ValidateOperationCompatible, where it is the
        /// non-text target accepted for DateTime attributes.
        /// </summary>
        private const int TimeTargetType = 63;

        /// <summary>
        /// Results are flags so they can be combined. Transition is Less|Greater, so EvaluateFind
        /// ORs the previous and current checks and sees a crossing when one event was Less (4) and
        /// the other Greater (8): 4|8 = 12.
        /// </summary>
        [Flags]
        internal enum CheckResults
        {
            Unknown    = 0,
            True       = 1,
            False      = 2,
            Less       = 4,
            Greater    = 8,
            /// <summary>
            /// Error holds the Less and False bits, so it is only ever tested by equality. Events
            /// that give Error reset the previous check to Unknown, so they never take part in a
            /// Transition test.
            /// </summary>
            Error      = 16 | 4 | 2,
            Transition = 8 | 4
        }

        /// <summary>
        /// Maps each operator token to its comparison and a flag: true means a time operation (sum
        /// the duration), false means a find operation (return a timestamp). Find tokens reuse the
        /// same delegates, as listed. Tokens not in the table make EvaluationContext throw
        /// ArgumentException.
        /// </summary>
        private static readonly Dictionary<int, Tuple<Operation, bool>> OperationsInfo = new Dictionary<int, Tuple<Operation, bool>>
        {
            { PELexClass.TokenTimeEq, new Tuple<Operation, bool>(Compare, true) },
            { PELexClass.IS_NOT_EQUAL, new Tuple<Operation, bool>(AreNotEqual, true) },
            { PEParser.GREATER_THAN_OR_EQUAL, new Tuple<Operation, bool>(IsGreaterOrEqual, true) },
            { PEParser.GREATER_THAN, new Tuple<Operation, bool>(IsGreaterThan, true) },
            { PEParser.LESS_THAN_OR_EQUAL, new Tuple<Operation, bool>(IsLessOrEqual, true) },
            { PEParser.LESS_THAN, new Tuple<Operation, bool>(IsLessThan, true) },
            { PELexClass.GREATEST, new Tuple<Operation, bool>(Compare, false) },
            { PELexClass.LEAST, new Tuple<Operation, bool>(AreNotEqual, false) },
            { PELexClass.ABOVE, new Tuple<Operation, bool>(IsGreaterOrEqual, false) },
            { PELexClass.ABOVE_AMOUNT, new Tuple<Operation, bool>(IsGreaterThan, false) },
            { PELexClass.BELOW, new Tuple<Operation, bool>(IsLessOrEqual, false) },
            { PELexClass.BELOW_AMOUNT, new Tuple<Operation, bool>(IsLessThan, false) }
        };

        /// <summary>
        /// Returns a timestamp, NoResults or CalcFailed for find operations, and seconds for time
        /// operations. Null data or a null target throws. Building the context can also throw
        /// ArgumentException for an unknown token or a target the attribute cannot be compared
        /// with.
        /// </summary>
        public static PEValue Evaluate(AFData data, int operation, AFTime startTime, AFTime endTime, PEValue targetValue, IPEUomResolver uomResolver = null)
        {
            if (data == null)
            {
                throw new ArgumentNullException(nameof(data));
            }
            if (PEValue.IsNull(targetValue))
            {
                throw new ArgumentNullException(nameof(targetValue));
            }

            var context = new EvaluationContext(data, operation, startTime, endTime, targetValue);

            // A data read that came back as a single exception value is returned as an error
            // PEValue instead of being thrown.
            if (context.ValueException != null)
            {
                return new PEValue(context.ValueException);
            }

            // There were no recorded values in the range.
            if (!context.IsValuesInitialized)
            {
                return PEValue.NoResults;
            }
            return context.IsTimeOperation ? EvaluateTime(context, uomResolver) : EvaluateFind(context);
        }

        /// <summary>
        /// Holds the resolved operation, the effective time range, the scan direction and the
        /// fetched values. The constructor does these steps in a fixed order: the values are read
        /// over the effective range, so the fetch has to come after any swap of start and end.
        /// </summary>
        internal sealed class EvaluationContext
        {
            public EvaluationContext(AFData data, int operation, AFTime startTime, AFTime endTime, PEValue targetValue)
            {
                Tuple<Operation, bool> operationInfo;
                if (!OperationsInfo.TryGetValue(operation, out operationInfo))
                {
                    throw new ArgumentException(@"Invalid operation type", nameof(operation));
                }

                this.Operation = operationInfo.Item1;
                this.IsTimeOperation = operationInfo.Item2;
                this.Attribute = data.Attribute;
                this.TargetValue = targetValue;
                // Treated as step data when the attribute is stepped or the target is neither
                // numeric nor time. Step data is never interpolated, so find returns event
                // timestamps and time credits whole segments.
                this.IsEffectivelyStep = (this.Attribute != null && this.Attribute.Step) || !this.TargetValue.IsNumericOrTime;

                this.EffectiveStartTime = startTime;
                this.EffectiveEndTime = endTime;
                // Only time operations swap a reversed range, so durations stay positive. A find
                // with start 10:00 and end 09:00 keeps that order and scans backwards, with
                // IsForward false.
                if (this.IsTimeOperation && this.EffectiveStartTime > this.EffectiveEndTime)
                {
                    var temp = this.EffectiveStartTime;
                    this.EffectiveStartTime = this.EffectiveEndTime;
                    this.EffectiveEndTime = temp;
                }
                // Equal start and end times also give IsForward false.
                this.IsForward = this.EffectiveStartTime < this.EffectiveEndTime;

                ValidateOperationCompatible(this.TargetValue, this.Operation, operation, this.Attribute);

                this.IsValuesInitialized = TryFillEvaluationContextValues(this, data, out var e);
                this.ValueException = e;
            }

            public AFTime EffectiveStartTime { get; private set; }

            public AFTime EffectiveEndTime { get; private set; }

            public bool IsTimeOperation { get; private set; }

            public IEnumerable<AFValue> Values { get; set; }

            public PEValue TargetValue { get; private set; }

            public Operation Operation { get; private set; }

            public AFAttribute Attribute { get; private set; }

            public bool IsEffectivelyStep { get; private set; }

            public bool IsForward { get; private set; }

            public bool IsValuesInitialized { get; private set; }

            public Exception ValueException { get; private set; }
        }

        /// <summary>
        /// Maps CompareTo to True, Greater or Less. Any other result, such as an inconsistent
        /// comparison, becomes False. The Greater and Less results let EvaluateFind find equality
        /// crossings.
        /// </summary>
        private static CheckResults Compare(PEValue value, PEValue targetValue)
        {
            switch (value.CompareTo(targetValue))
            {
                case 0:
                    return CheckResults.True;
                case 1:
                    return CheckResults.Greater;
                case -1:
                    return CheckResults.Less;
                default:
                    return CheckResults.False;
            }
        }

        /// <summary>
        /// True only when CompareTo reports strictly less. Every other result, including an
        /// inconsistent comparison, is False.
        /// </summary>
        private static CheckResults IsLessThan(PEValue value, PEValue targetValue)
        {
            var result = value.CompareTo(targetValue);
            return result != PEValue.InconsistentResult && result == -1 ? CheckResults.True : CheckResults.False;
        }

        /// <summary>
        /// True only when CompareTo reports strictly greater.
        /// </summary>
        private static CheckResults IsGreaterThan(PEValue value, PEValue targetValue)
        {
            var result = value.CompareTo(targetValue);
            return result != PEValue.InconsistentResult && result == 1 ? CheckResults.True : CheckResults.False;
        }

        /// <summary>
        /// CompareTo results of 0 or -1 count as a match. An inconsistent result falls to False.
        /// </summary>
        private static CheckResults IsLessOrEqual(PEValue value, PEValue targetValue)
        {
            var result = value.CompareTo(targetValue);
            switch (result)
            {
                case 0:
                case -1:
                    return CheckResults.True;
                default:
                    return CheckResults.False;
            }
        }

        /// <summary>
        /// CompareTo results of 0 or 1 count as a match.
        /// </summary>
        private static CheckResults IsGreaterOrEqual(PEValue value, PEValue targetValue)
        {
            var result = value.CompareTo(targetValue);
            switch (result)
            {
                case 0:
                case 1:
                    return CheckResults.True;
                default:
                    return CheckResults.False;
            }
        }

        /// <summary>
        /// A null value against a non-null target counts as unequal. Any exception during the
        /// comparison also counts as True here, instead of reaching TryOperation as Error. An
        /// inconsistent CompareTo result is non-zero, so it gives True as well.
        /// </summary>
        private static CheckResults AreNotEqual(PEValue value, PEValue targetValue)
        {
            try
            {
                if (value == null && targetValue != null)
                {
                    return CheckResults.True;
                }
                if (value.CompareTo(targetValue) != 0)
                {
                    return CheckResults.True;
                }
                else
                {
                    return CheckResults.False;
                }
            }
            catch
            {
                return CheckResults.True;
            }
        }

        /// <summary>
        /// Reads recorded values over the effective range with interpolated boundaries, in the
        /// attribute's default unit, through the retry helper. An empty result returns false with e
        /// null, so Evaluate gives NoResults. A single value holding an Exception is reported
        /// through e.
        /// </summary>
        private static bool TryFillEvaluationContextValues(EvaluationContext context, AFData data, out Exception e)
        {
            e = null;
            var values = ANRetryOperationHelper.RecordedValuesWithRetry(data, new AFTimeRange(context.EffectiveStartTime, context.EffectiveEndTime), AFBoundaryType.Interpolated, data.Attribute.DefaultUOM, null, false, 0, 2);
            var count = values.Count;
            if (count == 0)
            {
                return false;
            }

            if (count == 1 && values[0].Value is Exception)
            {
                e = values[0].Value as Exception;
                return false;
            }

            context.Values = values;
            return true;

        }

        /// <summary>
        /// Scans the events in read order and returns the time of the first one that meets the
        /// comparison, or NoResults if none does. The previous event is kept so a crossing time can
        /// be interpolated.
        /// </summary>
        private static PEValue EvaluateFind(EvaluationContext context)
        {
            PEValue prevValue = null, currentValue = null;
            var prevCheck = CheckResults.Unknown;
            var currCheck = CheckResults.Unknown;
            var firstEvent = true;
            foreach (var value in context.Values)
            {
                currentValue = new PEValue(value, value.Timestamp);
                currCheck = TryOperation(context, currentValue);
                // Error events become the previous value, but with the check reset to Unknown, so
                // they cannot pair with the next event to form a Transition.
                if (currCheck == CheckResults.Error)
                {
                    prevCheck = CheckResults.Unknown;
                    prevValue = currentValue;
                    firstEvent = false;
                    continue;
                }

                if (currCheck == CheckResults.True)
                {
#pragma warning disable 253
                    if (context.Operation == AreNotEqual && currentValue.Type == PEDataTypes.State && currentValue.Value as AFEnumerationValue == PEValue.NoDataEnumerationValue)
#pragma warning restore 253                   
                    {
                        // we can't interpolate with no data anyway - don't change the previous value
                        prevValue = currentValue;
                        // firstEvent is left as it was, so if this was the first event, the next
                        // matching event is still returned without interpolation.
                        prevCheck = currCheck;
                        continue;
                    }

                    // A match on the first event means the condition already holds at the range
                    // start, so the boundary timestamp is returned. An equality match from Compare
                    // is exact.
                    if (firstEvent ||
                        context.Operation == Compare ||
                        context.IsEffectivelyStep ||
                        !IsGoodAndNumeric(prevValue) ||
                        !currentValue.IsNumericOrTime)
                    {
                        // cannot (or does not make sense to) interpolate - return current value
                        return currentValue.TimeStamp;
                    }
                    
                    if (IsGoodAndNumeric(currentValue))
                    {
                        var addTicks = 0;
                        // Strict comparisons add one tick in the scan direction, because at the
                        // exact crossing the value equals the target and does not yet meet a
                        // strict inequality.
                        if (context.Operation == IsLessThan || context.Operation == IsGreaterThan)
                        {
                            addTicks = context.IsForward ? 1 : -1;
                        }
                        // Example with ABOVE and target 50: 40 at 10:00 gives False, then 60 at
                        // 10:10 gives True. The ratio is (50-40)/(60-40) = 0.5, so the result is
                        // 10:05.
                        var res = InterpolateTime(prevValue, currentValue, context.TargetValue, addTicks);
                        return ValidateInterpolatedTime(context, res);
                    }

                    // Reached when the matching current value is numeric but not good, so its own
                    // timestamp is used.
                    return currentValue.TimeStamp;
                }
                
                // Handles equality that falls between two events. Example with target 50: 40
                // (Less) then 70 (Greater) gives a ratio of 10/30, so the result is one third of
                // the way between the two timestamps. Unknown from the first event or after an
                // Error cannot form a Transition.
                if (context.Operation == Compare && 
                    ((currCheck | prevCheck).HasFlag(CheckResults.Transition)) &&
                    IsGoodAndNumeric(currentValue) && 
                    !context.IsEffectivelyStep)
                {
                    // for compare operation (for example, equal to) we want to interpolate when transition happenes 
                    var res = InterpolateTime(prevValue, currentValue, context.TargetValue);
                    return ValidateInterpolatedTime(context, res);
                };

                firstEvent = false;
                prevCheck = currCheck;
                prevValue = currentValue;
                continue;
            }

            // No event met the comparison.
            return PEValue.NoResults;
        }

        /// <summary>
        /// Adds up the time during which the comparison holds across each segment between
        /// consecutive events, starting from EffectiveStartTime. Returns the total in seconds, with
        /// the unit "s" if the resolver finds it; otherwise the unit is null.
        /// </summary>
        private static PEValue EvaluateTime(EvaluationContext context, IPEUomResolver uomResolver)
        {
            var totalTime = new TimeSpan(0);
            var prevTime = context.EffectiveStartTime;
            PEValue prevValue = null, currentValue = null;
            var prevCheck = CheckResults.Unknown;
            var currCheck = CheckResults.Unknown;
            var firstEvent = true;

            foreach (var value in context.Values)
            {
                // first event
                if (firstEvent)
                {
                    prevValue = new PEValue(value, value.Timestamp);
                    prevCheck = TryOperation(context, prevValue);
                    // collapse Error and False to False since we don't know if current value is good
                    prevCheck = prevCheck == CheckResults.True ? CheckResults.True : CheckResults.False;
                    // The first event only sets the starting state; it adds no time.
                    firstEvent = false;
                    continue;
                }

                currentValue = new PEValue(value, value.Timestamp);
                var currTime = currentValue.TimeStampAFTime;
                var delta = currTime - prevTime;
                currCheck = TryOperation(context, currentValue);
                // Collapses every result except True into False, so prev and current are compared
                // as two states.
                var currCheckFalse = currCheck == CheckResults.True ? CheckResults.True : CheckResults.False;

                // For an Error event, the segment before it is fully credited only when the
                // previous event matched and could not be interpolated. Otherwise the segment adds
                // nothing.
                if (currCheck == CheckResults.Error)
                {
                    if (prevCheck == CheckResults.True)
                    {
                        if (context.IsEffectivelyStep || !IsGoodAndNumeric(prevValue))
                        {
                            // successful events without data or Error events are not asked to interpolate, add full timeframe
                            totalTime += delta;
                        }
                    }
                    prevCheck = CheckResults.Unknown;

                    prevTime = currTime;
                    prevValue = currentValue;
                    continue;
                }

                // prev event matches criteria, calculate the whole time segment
                if (prevCheck == CheckResults.True && 
                    (context.IsEffectivelyStep || !IsGoodAndNumeric(prevValue)))
                {
                    totalTime += delta;
                }
                // prev and current events match criteria, or current event is not good, add the whole time segment
                else if (prevCheck == CheckResults.True && 
                         (currCheckFalse == CheckResults.True || !currentValue.IsGood)
                )
                {
                    totalTime += delta;
                }
                // checks evaluated to different results, interpolate the crossing time
                else if (prevCheck != currCheckFalse && 
                    IsGoodAndNumeric(currentValue) && 
                    IsGoodAndNumeric(prevValue) &&
                    !context.IsEffectivelyStep)
                {
                    // interpolate
                    var interpTime = InterpolateTime(prevValue, currentValue, context.TargetValue);
                    // MaxValue means the interpolation failed, and the segment adds nothing.
                    if (interpTime != AFTime.MaxValue)
                    {
                        // Example with IsGreaterOrEqual and target 50: 60 at 10:00 (True) then 40
                        // at 10:10 (False) crosses at 10:05 and adds 5 minutes. The reverse, 40
                        // then 60, adds currTime minus 10:05, which is also 5 minutes.
                        if (prevCheck == CheckResults.True)
                        {
                            // The credited span is capped at the end of the range.
                            if (interpTime > context.EffectiveEndTime)
                            {
                                totalTime += context.EffectiveEndTime - prevTime;
                            }
                            else
                            {
                                totalTime += interpTime - prevTime;
                            }
                        }
                        else
                        {
                            if (interpTime < currTime)
                            {
                                totalTime += currTime - interpTime;
                            }
                        }
                    }
                }

                // The collapsed result is stored, so the next segment is judged by True or False
                // only.
                prevCheck = currCheckFalse;
                prevTime = currTime;
                prevValue = currentValue;
            }

            UOM secondsUom = null;
            // With no resolver, or if "s" cannot be resolved, secondsUom stays null.
            uomResolver?.TryResolveUom("s", out secondsUom);
            return new PEValue(totalTime.TotalSeconds, secondsUom, false);
        }

        /// <summary>
        /// Turns an interpolated time into the find result. MaxValue becomes CalcFailed. A time
        /// past the range end in the scan direction becomes NoResults; for example, a backward scan
        /// ending at 09:00 rejects 08:59.
        /// </summary>
        private static PEValue ValidateInterpolatedTime(EvaluationContext context, AFTime interpTime)
        {
            if (interpTime == AFTime.MaxValue)
            {
                return PEValue.CalcFailed;
            }
            if (context.IsForward)
            {
                // Interpolated time is greater than EffectiveEndTime; result is NoResults
                if (interpTime > context.EffectiveEndTime)
                {
                    return PEValue.NoResults;
                }
            }
            else
            {
                // Interpolated time is less than EffectiveEndTime; result is NoResults
                if (interpTime < context.EffectiveEndTime)
                {
                    return PEValue.NoResults;
                }
            }

            return new PEValue(interpTime);
        }

        /// <summary>
        /// Throws ArgumentException with a resource message when the target cannot be compared
        /// under this operator or attribute type. A NoOutput target is always rejected. Other
        /// non-numeric, non-time targets that are not state or string are allowed only with Compare
        /// or AreNotEqual. String targets on attributes that are not enumerations are limited to
        /// the four equality-style tokens. Type codes the switch does not list are not checked
        /// further.
        /// </summary>
        private static void ValidateOperationCompatible(PEValue targetValue, Operation operation, int operationType, AFAttribute attribute)
        {
            if (targetValue.Type == PEDataTypes.NoOutput)
            {
                throw new ArgumentException(Resources.P_CannotCompareNoOutput);
            }
            if (!targetValue.IsNumericOrTime && targetValue.Type != PEDataTypes.State && targetValue.Type != PEDataTypes.String && operation != Compare && operation != AreNotEqual)
            {
                throw new ArgumentException(string.Format(Resources.P_IncompatibleType, targetValue,
                PELexClass.tokenToString(operationType)));
            }
            var attrType = attribute.Type;
            var typeCode = Type.GetTypeCode(attrType);
            if (targetValue.Type == PEDataTypes.String && attrType != typeof(AFEnumerationValue) && operationType != PELexClass.TokenTimeEq && operationType != PELexClass.IS_NOT_EQUAL && operationType != PELexClass.GREATEST && operationType != PELexClass.LEAST)
            {
                throw new ArgumentException(string.Format(Resources.P_IncompatibleType, targetValue,
                    PELexClass.tokenToString(operationType)));
            }
            if (targetValue.Type == NumericTargetType && attrType == typeof(string))
            {
                throw new ArgumentException(string.Format(Resources.P_IncompatibleType, targetValue,
                    PELexClass.tokenToString(operationType)));
            }

            bool isStringOrState = targetValue.Type == PEDataTypes.String || targetValue.Type == PEDataTypes.State;
            bool isNumericStateText = targetValue.Type == PEDataTypes.String || targetValue.Type == PEDataTypes.State || targetValue.Type == NumericTargetType;

            switch (typeCode)
            {
                case TypeCode.SByte:
                case TypeCode.Byte:
                case TypeCode.Int16:
                case TypeCode.Int32:
                case TypeCode.Int64:
                case TypeCode.UInt16:
                case TypeCode.UInt32:
                case TypeCode.UInt64:
                case TypeCode.Double:
                case TypeCode.Single:
                    // Numeric attribute types accept the numeric target type, a string or a state.
                    if (targetValue.Type != NumericTargetType && !isStringOrState)
                    {
                        throw new ArgumentException(
                            string.Format(Resources.P_CannotCompareAttributeToValue, typeCode, PELexClass.tokenToString(targetValue.Type)));
                    }
                    break;
                case TypeCode.DateTime:
                    if (targetValue.Type != TimeTargetType && !isStringOrState)
                    {
                        throw new ArgumentException(
                            string.Format(Resources.P_CannotCompareAttributeToValue, typeCode, PELexClass.tokenToString(targetValue.Type)));
                    }
                    break;
                case TypeCode.Object:
                    // Enumeration attributes are recognised by their type name under
                    // TypeCode.Object.
                    if (@"AFEnumerationValue".Equals(attrType.Name) && !isNumericStateText)
                    {
                        throw new ArgumentException(
                            string.Format(Resources.P_CannotCompareEnumAttributeToValue, PELexClass.tokenToString(targetValue.Type)));
                    }
                    break;
            }

        }

        /// <summary>
        /// Any exception thrown by the comparison becomes Error, so the scan carries on with the
        /// next event.
        /// </summary>
        private static CheckResults TryOperation(EvaluationContext context, PEValue value)
        {
            try
            {
                return context.Operation(value, context.TargetValue);
            }
            catch
            {
                // nop
            }

            return CheckResults.Error;
        }

        /// <summary>
        /// Interpolation needs the value to be both good and numeric or time.
        /// </summary>
        private static bool IsGoodAndNumeric(PEValue value)
        {
            return value.IsGood && value.IsNumericOrTime;
        }

        /// <summary>
        /// Interpolates linearly. The events are first ordered by timestamp, so the ratio (target -
        /// v1) / (v2 - v1) is always measured from the earlier one. Example: 40 at 10:00 and 60 at
        /// 10:10 with target 50 gives 0.5, so the result is 10:05 plus addTicks.
        /// </summary>
        private static AFTime InterpolateTime(PEValue firstEvent, PEValue secondEvent, PEValue target, int addTicks = 0)
        {
            PEValue normalizedFirstEvent = firstEvent;
            PEValue normalizedSecondEvent = secondEvent;
            if (firstEvent.TimeStampAFTime > secondEvent.TimeStampAFTime)
            {
                normalizedFirstEvent = secondEvent;
                normalizedSecondEvent = firstEvent;
            }
            var targetDbl = target.ToDouble();
            var firstEventDbl = normalizedFirstEvent.ToDouble();
            try
            {
                var ratio = (targetDbl - firstEventDbl) / (normalizedSecondEvent.ToDouble() - firstEventDbl);
                return new AFTime(((DateTime)normalizedFirstEvent.TimeStampAFTime).Ticks + addTicks + Convert.ToInt64(ratio * (normalizedSecondEvent.TimeStampAFTime - normalizedFirstEvent.TimeStampAFTime).Ticks));
            }
            catch
            {
                return AFTime.MaxValue;
            }
        }
    }
}
