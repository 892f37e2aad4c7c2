/*
 * Evaluates the built-in functions from R to Z, plus a few others such as delta, ceiling, floor,
 * remainder and log base, for one expression-tree node. Each method evaluates its child nodes and
 * turns the results into a PEValue. The stateful functions keep the previous result in the private
 * data's PENodesPreviousValues slot at _nodeInfoStartIndex. They are the rate, delta with state,
 * deadband comparison and value-changed functions. Each reads that slot, computes, then writes the
 * new value back, so successive executions must run in order against the same state object. When a
 * function's first child is an INTERPOLATENUM node, it fetches attribute data through GetInputData
 * and queries archived values around the execution time. The point-attribute functions look up the
 * point through SafeGetPIPoint and return CalcFailed when it yields null.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text;
using OSIsoft.AF.Analysis;
using OSIsoft.AF.Asset;
using OSIsoft.AF.Data;
using OSIsoft.AF.Time;
using OSIsoft.AF.UnitsOfMeasure;
using OSIsoft.AN.PerformanceEquation.Parse;

namespace OSIsoft.AN.PerformanceEquation.Evaluation
{
    internal partial class PENode
    {
        #region Interpolation Calculations

        /// <summary>
        /// Returns the change per second between the current value and the previous one. For
        /// example, previous 10 at t=100 s and current 40 at t=130 s give (40-10)/30 = 1 per
        /// second.
        /// </summary>
        private PEValue CalculateRate(IAFAnalysisRuleState state, PEConstantData peConstantData, PETransientData peData)
        {
            // Stays null unless the first child is an attribute reference; the archive fallback
            // below only uses it under that same condition.
            AFData tagData = null;
            // A stateful function needs PEPrivateData and an assigned state slot; without either
            // the analysis state is treated as corrupted, with Severe severity.
            if (!(state.PrivateData is PEPrivateData eps) || _nodeInfoStartIndex == -1)
                throw PEErrorSupport.CreateError(PEError.CorruptedState, errorSeverity: AFAnalysisErrorSeverity.Severe,
                    elementNames: PELexClass.tokenToString(_operationType));

            //Get Previous state info
            var prevValue = eps.PENodesPreviousValues[_nodeInfoStartIndex];

            //Calculate Current Value
            PEValue currenttValue;
            // An attribute input is interpolated at the execution time; any other expression is
            // evaluated directly.
            if (_childNodes[0].OperationType == PELexClass.INTERPOLATENUM)
            {
                tagData = _childNodes[0].GetInputData(state, peConstantData, peData, this);
                currenttValue = GetInterpolatedValue(tagData, state.ExecutionTime);
            }
            else
            {
                currenttValue = _childNodes[0].Calculate(state, peConstantData, peData);
                // A computed expression is wrapped with the execution time as its timestamp, which
                // the timestamp check and the time difference below depend on.
                WrapValueWithTimeStamp(currenttValue, state.ExecutionTime);
            }

            //Update Previous State
            eps.PENodesPreviousValues[_nodeInfoStartIndex] = currenttValue;

            // The state slot was overwritten just above, so even a NoOutput or invalid current
            // value becomes the previous value for the next execution.
            if (currenttValue.IsNoOutput)
                return PEValue.NoOutput;
            // The current value must be a number or a time; other types raise an error instead of
            // returning CalcFailed.
            if (!currenttValue.IsNumericOrTime)
                throw PEErrorSupport.CreateError(PEError.ArgumentMustBeNumericOrDatetimeValue,
                    errorSeverity: AFAnalysisErrorSeverity.Error,
                    elementNames: PELexClass.tokenToString(_operationType));

            // Without a timestamp no elapsed time can be computed, so this is an error rather than
            // CalcFailed.
            if (currenttValue.TimeStamp == null)
                throw PEErrorSupport.CreateError(PEError.CurrentValueNotHavingTimestamp,
                    errorSeverity: AFAnalysisErrorSeverity.Error,
                    elementNames: PELexClass.tokenToString(_operationType));

            // On the first execution, or after a NoOutput, an attribute input falls back to the
            // archived value strictly before the current timestamp. This lets a rate be produced
            // right away instead of waiting one more run.
            if (prevValue.IsNoOutput && _childNodes[0].OperationType == PELexClass.INTERPOLATENUM)
                prevValue = GetValue(tagData, currenttValue.TimeStampAFTime, AFRetrievalMode.Before);

            //If Previous value does not exist, return No Output
            if (prevValue.IsNoOutput)
                return PEValue.NoOutput;

            //If either current or previous values are non-numeric, the result of calcultation is Calc Failed
            if (prevValue.IsNumericOrTime)
            {
                double valueDiff = currenttValue.ToDouble() - prevValue.ToDouble();
                // The elapsed time comes from the two timestamps in UTC seconds; a zero gap
                // returns CalcFailed rather than dividing by zero.
                double secondsDifference = currenttValue.TimeStampUtcSeconds - prevValue.TimeStampUtcSeconds;

                //In case the time diff is zero, makes the value Calc Failed
                if (secondsDifference == 0)
                    return PEValue.CalcFailed;
                return new PEValue(valueDiff/secondsDifference);
            }

            // The previous value exists but is neither numeric nor a time.
            return PEValue.CalcFailed;
        }

        /// <summary>
        /// Returns the last `length` characters. For "Pressure" with length 3, startIndex = 8-3 =
        /// 5, giving "ure". A length longer than the string clamps startIndex to 0 and returns the
        /// whole string.
        /// </summary>
        private PEValue CalculateRight(IAFAnalysisRuleState state, PEConstantData peConstantData, PETransientData peData)
        {
            var targetString = (string) _childNodes[0].Calculate(state, peConstantData, peData);
            var length = (int) _childNodes[1].Calculate(state, peConstantData, peData);

            var startIndex = targetString.Length - length;

            if (startIndex < 0)
                startIndex = 0;

            return new PEValue(targetString.Substring(startIndex));
        }

        /// <summary>
        /// Rounds to the nearest multiple of an increment. For 7.3 with increment 0.5: 7.3/0.5 =
        /// 14.6, which rounds to 15, times 0.5 gives 7.5. The second argument may be either the
        /// increment or a rounding-mode string.
        /// </summary>
        private PEValue CalculateRound(IAFAnalysisRuleState state, PEConstantData peConstantData, PETransientData peData)
        {
            PEValue operand = _childNodes[0].Calculate(state, peConstantData, peData);
            double increment = 1.0;
            string roundingMode = null;
            PEValue resultValue = null;
            // The third argument is read first as the mode; if the second argument turns out to be
            // a mode string, it replaces this one.
            if (_childNodes.Length > 2)
            {
                roundingMode = (string) _childNodes[2].Calculate(state, peConstantData, peData);
            }
            if (_childNodes.Length > 1)
            {
                var childValue = _childNodes[1].Calculate(state, peConstantData, peData);
                // A numeric or interval second argument is the increment; anything else is taken
                // as the mode string, and the increment stays 1.0.
                if (childValue.IsNumericOrInterval)
                {
                    increment = childValue.ToDouble();
                }
                else
                {
                    // Rounding modes apply only to plain numbers, not to times or intervals.
                    if (operand.IsTimeOrInterval)
                    {
                        throw new ArgumentException("The rounding option is supported only for numeric values.");
                    }
                    // Evaluates the second child a second time, now cast to a string.
                    roundingMode = (string) _childNodes[1].Calculate(state, peConstantData, peData);
                }
            }

            // Catches the case where the mode came from the third argument together with a time or
            // interval operand.
            if (!String.IsNullOrEmpty(roundingMode) && operand.IsTimeOrInterval)
            {
                throw new ArgumentException("The rounding option is supported only for numeric values.");
            }

            switch (operand.Type)
            {
                case PEValue.NUMBER:
                case PEValue.INTERVAL:
                case PEValue.TIME:
                    // A missing mode or "ToEven", trimmed and compared case-insensitively, uses
                    // Math.Round's default midpoint-to-even rounding. Thus 2.5 with increment 1
                    // gives 2, while "AwayFromZero" gives 3.
                    if (String.IsNullOrEmpty(roundingMode) ||
                        roundingMode.Trim().Equals("ToEven", StringComparison.OrdinalIgnoreCase))
                    {
                        // The result keeps the operand's type, unit and unit-dirty flag, so a
                        // rounded time or interval stays a time or interval.
                        resultValue = new PEValue(Math.Round((operand.ToDouble())/increment)*increment, operand.Type,
                            operand.Uom, operand.IsUomDirty, null);
                    }
                    else if (roundingMode.Trim().Equals("AwayFromZero", StringComparison.OrdinalIgnoreCase))
                    {
                        resultValue = new PEValue(
                            Math.Round((operand.ToDouble())/increment, MidpointRounding.AwayFromZero)*increment,
                            operand.Type, operand.Uom, operand.IsUomDirty, null);
                    }
                    else
                    {
                        // Any other mode text is reported as an invalid rounding mode, naming the
                        // text given.
                        throw PEErrorSupport.CreateError(PEError.InvalidRoundingMode,
                            errorSeverity: AFAnalysisErrorSeverity.Error, elementNames: roundingMode);
                    }
                    break;
                default:
                    throw new ArgumentException(String.Format(
                        "Invalid type: {0}. Supported data type(s): number, time span or time.", operand.ToString()));
            }

            return resultValue;
        }

        /// <summary>
        /// Removes trailing whitespace only; leading whitespace is kept.
        /// </summary>
        private PEValue CalculateRTrim(IAFAnalysisRuleState state, PEConstantData peConstantData, PETransientData peData)
        {
            return new PEValue(((string) _childNodes[0].Calculate(state, peConstantData, peData)).TrimEnd());
        }

        /// <summary>
        /// Returns the seconds component, 0 to 59, of the date-time argument as a number.
        /// </summary>
        private PEValue CalculateSecond(IAFAnalysisRuleState state, PEConstantData peConstantData, PETransientData peData)
        {
            return new PEValue((double) ((DateTime) _childNodes[0].Calculate(state, peConstantData, peData)).Second);
        }

        /// <summary>
        /// Returns -1, 0 or 1 as a double, by the sign of the argument.
        /// </summary>
        private PEValue CalculateSgn(IAFAnalysisRuleState state, PEConstantData peConstantData, PETransientData peData)
        {
            return new PEValue((double) Math.Sign((double) _childNodes[0].Calculate(state, peConstantData, peData)));
        }

        /// <summary>
        /// The angle is taken in radians, as Math.Sin expects.
        /// </summary>
        private PEValue CalculateSin(IAFAnalysisRuleState state, PEConstantData peConstantData, PETransientData peData)
        {
            return new PEValue(Math.Sin((double) _childNodes[0].Calculate(state, peConstantData, peData)));
        }

        private PEValue CalculateSinh(IAFAnalysisRuleState state, PEConstantData peConstantData, PETransientData peData)
        {
            return new PEValue(Math.Sinh((double) _childNodes[0].Calculate(state, peConstantData, peData)));
        }

        /// <summary>
        /// Square root; Math.Sqrt gives NaN for a negative argument.
        /// </summary>
        private PEValue CalculateSqr(IAFAnalysisRuleState state, PEConstantData peConstantData, PETransientData peData)
        {
            return new PEValue(Math.Sqrt((double) _childNodes[0].Calculate(state, peConstantData, peData)));
        }

        /// <summary>
        /// Returns the integer code of an enumeration value as a number; any other type throws,
        /// naming the "digstate" parameter.
        /// </summary>
        private PEValue CalculateStateNo(IAFAnalysisRuleState state, PEConstantData peConstantData,
            PETransientData peData)
        {
            var result = _childNodes[0].Calculate(state, peConstantData, peData);
            switch (result.Type)
            {
                case PEValue.ENUM:
                    return new PEValue((double) result.ToInt());
                default:
                    throw new ArgumentException(string.Format(
                            "Invalid type: {0}. Supported data type(s): enumeration value.",
                            result.ToString()), "digstate");
            }
        }

        /// <summary>
        /// Computes a difference in one of two ways. When the second argument is true, it is the
        /// current value minus the value stored from the previous execution. For example, stored 12
        /// and current 15 give 3, and 15 becomes the stored value. Otherwise the result is the
        /// latest archived attribute value minus the archived value just before it.
        /// </summary>
        private PEValue CalculateDeltaValue(IAFAnalysisRuleState state, PEConstantData peConstantData,
            PETransientData peData)
        {
            PEValue resultPe = null;

            if (_childNodes.Length > 1)
            {
                var childResult = _childNodes[1].Calculate(state, peConstantData, peData);
                // The optional second argument must evaluate to a boolean; other types are
                // reported as a syntax error.
                if (!childResult.IsBool)
                    throw PEErrorSupport.CreateError(PEError.Syntax, errorSeverity: AFAnalysisErrorSeverity.Error,
                        elementNames: PELexClass.tokenToString(_childNodes[1].OperationType));

                // A false flag falls through to the stateless archive-based path below.
                if (childResult.ToBool())
                {
                    // An attribute input uses the recorded value at or before the execution time,
                    // not an interpolated one.
                    if (_childNodes[0].OperationType == PELexClass.INTERPOLATENUM)
                        resultPe = GetValue(_childNodes[0].GetInputData(state, peConstantData, peData, this),
                            state.ExecutionTime, AFRetrievalMode.AtOrBefore);
                    else
                        resultPe = _childNodes[0].Calculate(state, peConstantData, peData);

                    if (!(state.PrivateData is PEPrivateData privateData) || _nodeInfoStartIndex == -1)
                        throw PEErrorSupport.CreateError(PEError.CorruptedState,
                            errorSeverity: AFAnalysisErrorSeverity.Severe,
                            elementNames: PELexClass.tokenToString(_operationType));

                    // NoOutput is let through here so the state can be reset below instead of
                    // raising an error.
                    if (!resultPe.IsNumericOrTime && !resultPe.IsNoOutput)
                        throw PEErrorSupport.CreateError(PEError.FirstArgumentMustBeNumericOrDatetimeValue,
                            errorSeverity: AFAnalysisErrorSeverity.Error,
                            elementNames: PELexClass.tokenToString(_operationType));

                    var prevValue = privateData.PENodesPreviousValues[_nodeInfoStartIndex];

                    // On the first run, or after a NoOutput on either side, the current value is
                    // stored and NoOutput returned. A difference is therefore produced only from
                    // the second consecutive valid value.
                    if (prevValue.IsNoOutput || resultPe.IsNoOutput)
                    {
                        privateData.PENodesPreviousValues[_nodeInfoStartIndex] = resultPe;
                        return PEValue.NoOutput;
                    }

                    if (prevValue.IsNumericOrTime && resultPe.IsNumericOrTime)
                    {
                        // The result's unit is inferred from both operands for a difference
                        // operation.
                        var diff = PEValue.CreateWithInferredUom(resultPe.ToDouble() - prevValue.ToDouble(),
                            resultPe, prevValue, UomConversions.DiffOperation);
                        privateData.PENodesPreviousValues[_nodeInfoStartIndex] = resultPe; // update the state.
                        return diff;
                    }
                    // The state is updated before throwing, so the next execution compares against
                    // this value.
                    privateData.PENodesPreviousValues[_nodeInfoStartIndex] = resultPe; // update the state.

                    throw PEErrorSupport.CreateError(PEError.FirstArgumentMustBeNumericOrDatetimeValue,
                        errorSeverity: AFAnalysisErrorSeverity.Error,
                        elementNames: PELexClass.tokenToString(_operationType));
                }
            }

            // The stateless form works only for attribute inputs, since it needs archived history.
            if (_childNodes[0].OperationType == PELexClass.INTERPOLATENUM)
            {
                var pAFData = _childNodes[0].GetInputData(state, peConstantData, peData, this);

                //Get the values at the current time and at the last change
                resultPe = GetValue(pAFData, state.ExecutionTime, AFRetrievalMode.AtOrBefore);
                // Takes the event strictly before the current value's timestamp. With events 5 at
                // t=100 s and 8 at t=130 s, and execution at t=150 s, the result is 8 - 5 = 3.
                PEValue lastChangePe = GetValue(pAFData, resultPe.TimeStampAFTime, AFRetrievalMode.Before);

                if (resultPe.IsNumericOrTime && lastChangePe.IsNumericOrTime)
                {
                    var diff = PEValue.CreateWithInferredUom(resultPe.ToDouble() - lastChangePe.ToDouble(),
                        resultPe, lastChangePe, UomConversions.DiffOperation);
                    return diff;
                }
            }

            // Reached for a non-attribute input without state, or when either archived value is
            // not numeric or a time.
            throw PEErrorSupport.CreateError(PEError.FunctionRequiresNumericOrDatetimeAttribute,
                errorSeverity: AFAnalysisErrorSeverity.Error,
                elementNames:
                PELexClass.tokenToString(_operationType) + " without state");
        }

        /// <summary>
        /// Returns the seconds from the latest value at or before the execution time up to the
        /// execution time. A value stamped at t=440 s with execution at t=500 s gives 60, tagged
        /// with the unit "s".
        /// </summary>
        private PEValue CalculateSecSinceChange(IAFAnalysisRuleState state, PEConstantData peConstantData,
            PETransientData peData)
        {
            var attribute = _childNodes[0].GetInputData(state, peConstantData, peData, this);
            var val = GetValue(attribute, state.ExecutionTime, AFRetrievalMode.AtOrBefore);

            // Resolves the seconds unit that the result carries.
            peData.UomResolver.TryResolveUom("s", out var unitOfTime);
            // The NoData enumeration value means there is no usable event, so the result is
            // CalcFailed.
            if (!(val.Value as AFEnumerationValue == PEValue.NoDataEnumerationValue))
                return new PEValue((state.ExecutionTime - val.TimeStampAFTime).TotalSeconds, unitOfTime, false, null);

            return PEValue.CalcFailed;
        }

        /// <summary>
        /// Returns true when the latest value at or before the execution time is stamped at or
        /// after the given time. Both sides are compared in local time.
        /// </summary>
        private PEValue CalculateHasChanged(IAFAnalysisRuleState state, PEConstantData peConstantData,
            PETransientData peData)
        {
            var attribute = _childNodes[0].GetInputData(state, peConstantData, peData, this);
            var currentValue = GetValue(attribute, state.ExecutionTime, AFRetrievalMode.AtOrBefore);
            var childValue = _childNodes[1].Calculate(state, peConstantData, peData);
            if (childValue.Type == PEValue.TIME)
            {
                var timeBefore = (DateTime) childValue.Value;
                // A reference time later than the execution time is rejected as an error.
                if (timeBefore > state.ExecutionTime.LocalTime)
                {
                    throw PEErrorSupport.CreateError(PEError.FunctionRequiresTimeBeforeExecutionTime,
                        errorSeverity: AFAnalysisErrorSeverity.Error,
                        elementNames: PELexClass.tokenToString(_operationType));
                }
                return new PEValue(currentValue.TimeStampAFTime.LocalTime >= timeBefore);
            }
            // Any second argument other than a time is an error.
            throw PEErrorSupport.CreateError(PEError.FunctionRequiresTimeAsSecondArgument,
                errorSeverity: AFAnalysisErrorSeverity.Error,
                elementNames: PELexClass.tokenToString(_operationType));
        }

        /// <summary>
        /// A comparison with hysteresis. After a true result, the second operand is moved by the
        /// deadband before comparing, so a result that has become true needs the value to cross
        /// farther back before it turns false again. For example, with value2 = 100, deadband = 5
        /// and a true previous result, EQUAL and IS compare against 95, while ISNOT and MINUS
        /// compare against 105.
        /// </summary>
        private PEValue CalculateCompareWithDeadband(IAFAnalysisRuleState state, PEConstantData peConstantData,
            PETransientData peData)
        {
            PEValue value1, value2, deadband, lastState;
            int compareOp = 0;

            value1 = _childNodes[0].Calculate(state, peConstantData, peData);
            value2 = _childNodes[1].Calculate(state, peConstantData, peData);
            // The operator comes in as text and is matched exactly against the token strings of
            // EQUAL, IS, ISNOT and MINUS; anything else is a Severe error.
            string compareOpString = _childNodes[2].Calculate(state, peConstantData, peData).Value.ToString();
            if (compareOpString.Equals(PELexClass.tokenToString(PELexClass.EQUAL)))
                compareOp = PELexClass.EQUAL;
            else if (compareOpString.Equals(PELexClass.tokenToString(PELexClass.IS)))
                compareOp = PELexClass.IS;
            else if (compareOpString.Equals(PELexClass.tokenToString(PELexClass.ISNOT)))
                compareOp = PELexClass.ISNOT;
            else if (compareOpString.Equals(PELexClass.tokenToString(PELexClass.MINUS)))
                compareOp = PELexClass.MINUS;
            else
            {
                throw PEErrorSupport.CreateError(PEError.InvalidOperator, errorSeverity: AFAnalysisErrorSeverity.Severe,
                    elementNames: PELexClass.tokenToString(_operationType));
            }

            deadband = _childNodes[3].Calculate(state, peConstantData, peData);

            //Get the current state
            PEPrivateData privateData = state.PrivateData as PEPrivateData;
            // The previous comparison result lives in this node's state slot, so valid private
            // data and a slot index are required.
            if (privateData == null || _nodeInfoStartIndex == -1)
                throw PEErrorSupport.CreateError(PEError.CorruptedState, errorSeverity: AFAnalysisErrorSeverity.Severe,
                    elementNames: PELexClass.tokenToString(_operationType));

            bool lastStateIsNotCompared = false;
            lastState = privateData.PENodesPreviousValues[_nodeInfoStartIndex];

            //No need to compare deadband first case or after no output and if last state is false
            if (lastState.IsNoOutput)
                lastStateIsNotCompared = true;
            else
            {
                // A stored false result means the plain comparison is used, without the deadband.
                if ((bool) lastState.Value == false)
                    lastStateIsNotCompared = true;
            }

            //Compare with deadband only if last state is true
            if (!lastStateIsNotCompared)
            {
                // ISNOT and MINUS widen the threshold upward; the other operators lower it.
                if (compareOp == PELexClass.ISNOT || compareOp == PELexClass.MINUS)
                {
                    value2 = value2 + deadband;
                }
                else
                {
                    value2 = value2 - deadband;
                }
            }

            // The result is stored in the slot below and decides whether the next execution
            // applies the deadband.
            PEValue result = new PEValue(value1.CompareTo(value2, compareOp));

            //Save current state
            privateData.PENodesPreviousValues[_nodeInfoStartIndex] = result;
            return result;
        }

        /// <summary>
        /// Returns true when the current value differs, by PEValue.Equals, from the value stored at
        /// the previous execution. Every path stores the current value for the next run.
        /// </summary>
        private PEValue CalculateHasValueChanged(IAFAnalysisRuleState state, PEConstantData peConstantData,
            PETransientData peData)
        {
            // Set only for attribute inputs; it is needed for the archive lookup on the first run.
            AFData attribute = null;
            PEValue resultPe;
            if (_childNodes[0].OperationType == PELexClass.INTERPOLATENUM)
            {
                attribute = _childNodes[0].GetInputData(state, peConstantData, peData, this);
                resultPe = GetValue(attribute, state.ExecutionTime, AFRetrievalMode.AtOrBefore);
            }
            else
            {
                resultPe = _childNodes[0].Calculate(state, peConstantData, peData);
            }

            //Get the current state
            PEPrivateData privateData = state.PrivateData as PEPrivateData;
            if (privateData == null || _nodeInfoStartIndex == -1)
                throw PEErrorSupport.CreateError(PEError.CorruptedState, errorSeverity: AFAnalysisErrorSeverity.Severe,
                    elementNames: PELexClass.tokenToString(_operationType));

            bool returnFalse = false;
            PEValue prevValue = privateData.PENodesPreviousValues[_nodeInfoStartIndex];
            // No stored value yet, on the first run or after NoOutput: an attribute input compares
            // against the archived value strictly before the current one. A non-attribute input
            // simply returns false.
            if (prevValue.IsNoOutput)
            {
                if (_childNodes[0].OperationType == PELexClass.INTERPOLATENUM)
                {
                    prevValue = GetValue(attribute, resultPe.TimeStampAFTime, AFRetrievalMode.Before);
                    // When no earlier archived value exists, NoData is returned, which counts as
                    // "not changed".
                    if (prevValue.Value as AFEnumerationValue == PEValue.NoDataEnumerationValue)
                    {
                        returnFalse = true;
                    }
                }
                else
                {
                    returnFalse = true;
                }
            }

            if (returnFalse)
            {
                privateData.PENodesPreviousValues[_nodeInfoStartIndex] = resultPe;
                return PEValue.False;
            }

            bool valueChanged = !resultPe.Equals(prevValue);

            //Save Last State
            privateData.PENodesPreviousValues[_nodeInfoStartIndex] = resultPe;

            return new PEValue(valueChanged);
        }

        #endregion

        /// <summary>
        /// Converts any value to its string form.
        /// </summary>
        private PEValue CalculateString(IAFAnalysisRuleState state, PEConstantData peConstantData, PETransientData peData)
        {
            return new PEValue(_childNodes[0].Calculate(state, peConstantData, peData).ToString());
        }

        /// <summary>
        /// Returns true when the value's quality is not good. A second argument picks the time of
        /// the recorded value; otherwise the execution time is used.
        /// </summary>
        private PEValue CalculateTagBad(IAFAnalysisRuleState state, PEConstantData peConstantData, PETransientData peData)
        {
            if (_childNodes.Length > 1)
            {
                PEValue eps = _childNodes[1].Calculate(state, peConstantData, peData);
                // The second argument is converted to an AFTime, and the recorded value at or
                // before it is checked.
                var afValue = GetRecordedValue(_childNodes[0].GetInputData(state, peConstantData, peData, this), (AFTime)eps, AFRetrievalMode.AtOrBefore, (UOM)null);
                return new PEValue(!afValue.IsGood);
            }
            // An attribute reference node supplies its own input value; other nodes are resolved
            // to an attribute and read at the execution time.
            if (_childNodes[0]._operationType == PELexClass.INTERPOLATENUM)
            {
                var inputValue = _childNodes[0].GetInputValue(state, peConstantData, peData, this);
                return new PEValue(!inputValue.IsGood);
            }
            else
            {
                var inputValue = GetRecordedValue(_childNodes[0].GetInputAttribute(state, peConstantData, peData, this), state.ExecutionTime, AFRetrievalMode.AtOrBefore, (UOM)null);
                return new PEValue(!inputValue.IsGood);
            }
        }

        /// <summary>
        /// Returns the interpolated value, either at the time given by the second argument or at
        /// the execution time.
        /// </summary>
        private PEValue CalculateTagVal(IAFAnalysisRuleState state, PEConstantData peConstantData, PETransientData peData)
        {
            if (_childNodes.Length > 1)
            {
                PEValue eps = _childNodes[1].Calculate(state, peConstantData, peData);
                return GetInterpolatedValue(_childNodes[0].GetInputData(state, peConstantData, peData, this), (AFTime)eps);
            }
            if (_childNodes[0]._operationType == PELexClass.INTERPOLATENUM)
                return _childNodes[0].GetInputValue(state, peConstantData, peData, this);
            else
            {
                return GetInterpolatedValue(_childNodes[0].GetInputAttribute(state, peConstantData, peData, this), state.ExecutionTime);
            }
        }

        private PEValue CalculateTan(IAFAnalysisRuleState state, PEConstantData peConstantData, PETransientData peData)
        {
            return new PEValue(Math.Tan((double) _childNodes[0].Calculate(state, peConstantData, peData)));
        }

        private PEValue CalculateTanh(IAFAnalysisRuleState state, PEConstantData peConstantData, PETransientData peData)
        {
            return new PEValue(Math.Tanh((double) _childNodes[0].Calculate(state, peConstantData, peData)));
        }

        /// <summary>
        /// Evaluates each expression in the first child's expression list in order and joins their
        /// string forms; an empty list gives an empty string.
        /// </summary>
        private PEValue CalculateText(IAFAnalysisRuleState state, PEConstantData peConstantData, PETransientData peData)
        {
            var calculatedString = new StringBuilder();
            var expressionArray = _childNodes[0].GetExpressionList();
            PEValue operandVal = null;
            for (var counter = 0; counter < expressionArray.Length; counter++)
            {
                operandVal = expressionArray[counter].Calculate(state, peConstantData, peData);
                calculatedString.Append(operandVal.ToString());
            }
            return new PEValue(calculatedString.ToString());
        }

        /// <summary>
        /// Returns the timestamp of a value. For an array, it returns one timestamp per element, in
        /// order.
        /// </summary>
        private PEValue CalculateTimeStamp(IAFAnalysisRuleState state, PEConstantData peConstantData, PETransientData peData)
        {
            IEnumerable<PEValue> GetArrayTimestamp(PEValue[] peArray)
            {
                List<PEValue> arrayTimestamps = new List<PEValue>();

                foreach (var value in peArray)
                {
                    PEValue timestamps;
                    try
                    {
                        // A null element, or one without a timestamp, yields CalcFailed in its
                        // position.
                        timestamps = PEValue.IsNull(value?.TimeStamp) ? PEValue.CalcFailed : value.TimeStamp;
                    }
                    catch
                    {
                        // Any exception while reading one element's timestamp affects only that
                        // element, which becomes CalcFailed; the rest of the array is still
                        // returned.
                        timestamps = PEValue.CalcFailed;
                    }

                    arrayTimestamps.Add(timestamps);
                }

                return arrayTimestamps;
            }
            
            var val = _childNodes[0].Calculate(state, peConstantData, peData);
            if (val?.Type == PEValue.ARRAY)
            {
                PEValue[] arrayValue = val.ToArray();
                return new PEValue(GetArrayTimestamp(arrayValue));
            }

            // A scalar without a timestamp throws instead of returning CalcFailed, unlike array
            // elements.
            if (PEValue.IsNull(val?.TimeStamp))
                throw new ArgumentException(string.Format("Invalid argument for {0}. It does not contain a timestamped value.",
                    PELexClass.tokenToString(PELexClass.TIMESTAMP)));

            return val.TimeStamp;
        }

        private PEValue CalculateTrim(IAFAnalysisRuleState state, PEConstantData peConstantData, PETransientData peData)
        {
            var result = _childNodes[0].Calculate(state, peConstantData, peData);
            switch (result.Type)
            {
                case PEValue.STRING:
                    // Passing a null character array makes Trim remove whitespace from both ends.
                    return new PEValue(result.ToString().Trim((Char[])null));
                default:
                    throw new ArgumentException(string.Format("Invalid type: {0}. Supported data type(s): string.",
                            result.ToString()), "s");
            }
        }

        /// <summary>
        /// Truncates toward zero to a multiple of the increment. For -7.8 with increment 2: -7.8/2
        /// = -3.9, which truncates to -3, times 2 gives -6.
        /// </summary>
        private PEValue CalculateTrunc(IAFAnalysisRuleState state, PEConstantData peConstantData, PETransientData peData)
        {
            PEValue operand = _childNodes[0].Calculate(state, peConstantData, peData);
            double increment = 1.0;

            if (_childNodes.Length > 1)
            {
                increment = _childNodes[1].Calculate(state, peConstantData, peData).ToDouble();
            }

            switch (operand.Type)
            {
                case PEValue.NUMBER:
                case PEValue.INTERVAL:
                case PEValue.TIME:
                    // The quotient is cast to int, and the result keeps the operand's type, unit
                    // and unit-dirty flag.
                    return new PEValue((int) (operand.ToDouble()/increment)*increment, operand.Type,
                        operand.Uom, operand.IsUomDirty, null);
                default:
                    throw new ArgumentException("Invalid type. Supported data type(s): number, time span or time.", operand.ToString());
            }

        }

        /// <summary>
        /// ToUpper uses the current culture's casing rules.
        /// </summary>
        private PEValue CalculateUCase(IAFAnalysisRuleState state, PEConstantData peConstantData, PETransientData peData)
        {
            return new PEValue(((string) _childNodes[0].Calculate(state, peConstantData, peData)).ToUpper());
        }

        private PEValue CalculateWeekday(IAFAnalysisRuleState state, PEConstantData peConstantData, PETransientData peData)
        {
            // DayOfWeek counts Sunday as 0, so adding 1 gives 1 for Sunday through 7 for Saturday.
            return new PEValue((double) (Convert.ToInt32(((DateTime) _childNodes[0].Calculate(state, peConstantData, peData)).DayOfWeek) + 1));
        }

        private PEValue CalculateYear(IAFAnalysisRuleState state, PEConstantData peConstantData, PETransientData peData)
        {
            return new PEValue((double) ((DateTime) _childNodes[0].Calculate(state, peConstantData, peData)).Year);
        }

        private PEValue CalculateYearday(IAFAnalysisRuleState state, PEConstantData peConstantData, PETransientData peData)
        {
            // Day of the year, from 1 to 366.
            return new PEValue((double) ((DateTime) _childNodes[0].Calculate(state, peConstantData, peData)).DayOfYear);
        }

        private PEValue CalculateTagDesc(IAFAnalysisRuleState state, PEConstantData peConstantData, PETransientData peData)
        {
            // Reads the point's description attribute; CalcFailed when SafeGetPIPoint returns null
            // for the input attribute.
            var pIPoint = _childNodes[0].GetInputAttribute(state, peConstantData, peData, this).SafeGetPIPoint();
            return pIPoint != null ? new PEValue(pIPoint.GetAttribute(TagDesc).ToString()) : PEValue.CalcFailed;
        }

        private PEValue CalculateTagEU(IAFAnalysisRuleState state, PEConstantData peConstantData, PETransientData peData)
        {
            var pIPoint = _childNodes[0].GetInputAttribute(state, peConstantData, peData, this).SafeGetPIPoint();
            return pIPoint != null ? new PEValue(pIPoint.GetAttribute(TagEu).ToString()) : PEValue.CalcFailed;
        }

        private PEValue CalculateTagExDesc(IAFAnalysisRuleState state, PEConstantData peConstantData, PETransientData peData)
        {
            var pIPoint = _childNodes[0].GetInputAttribute(state, peConstantData, peData, this).SafeGetPIPoint();
            return pIPoint != null ? new PEValue(pIPoint.GetAttribute(TagExdesc).ToString()) : PEValue.CalcFailed;
        }

        private PEValue CalculateTagName(IAFAnalysisRuleState state, PEConstantData peConstantData, PETransientData peData)
        {
            var pIPoint = _childNodes[0].GetInputAttribute(state, peConstantData, peData, this).SafeGetPIPoint();
            // Returns the point's name, or CalcFailed when no point is found.
            return pIPoint != null ? new PEValue(pIPoint.Name) : PEValue.CalcFailed;
        }

        private PEValue CalculateTagNum(IAFAnalysisRuleState state, PEConstantData peConstantData, PETransientData peData)
        {
            // Like the other point-attribute functions, this one reads the attribute from its
            // first child.
            var pIPoint = _childNodes[0].GetInputAttribute(state, peConstantData, peData, this).SafeGetPIPoint();
            // The numeric ID is returned as a double.
            return pIPoint != null ? new PEValue((double)pIPoint.ID) : PEValue.CalcFailed;
        }

        private PEValue CalculateTagSource(IAFAnalysisRuleState state, PEConstantData peConstantData, PETransientData peData)
        {
            var pIPoint = _childNodes[0].GetInputAttribute(state, peConstantData, peData, this).SafeGetPIPoint();
            return pIPoint != null ? new PEValue(pIPoint.GetAttribute(TagSource).ToString()) : PEValue.CalcFailed;
        }

        private PEValue CalculateTagSpan(IAFAnalysisRuleState state, PEConstantData peConstantData, PETransientData peData)
        {
            var pIPoint = _childNodes[0].GetInputAttribute(state, peConstantData, peData, this).SafeGetPIPoint();
            return pIPoint != null ? new PEValue(Convert.ToDouble(pIPoint.GetAttribute(TagSpan).ToString())) : PEValue.CalcFailed;
        }

        private PEValue CalculateTagType(IAFAnalysisRuleState state, PEConstantData peConstantData, PETransientData peData)
        {
            var pIPoint = _childNodes[0].GetInputAttribute(state, peConstantData, peData, this).SafeGetPIPoint();
            // Returns the name of the point type as a string.
            return pIPoint != null ? new PEValue(pIPoint.PointType.ToString()) : PEValue.CalcFailed;
        }

        private PEValue CalculateTagTypVal(IAFAnalysisRuleState state, PEConstantData peConstantData, PETransientData peData)
        {
            var pIPoint = _childNodes[0].GetInputAttribute(state, peConstantData, peData, this).SafeGetPIPoint();
            return pIPoint != null ? new PEValue(Convert.ToDouble(pIPoint.GetAttribute(TagTypeval).ToString())) : PEValue.CalcFailed;
        }

        private PEValue CalculateTagZero(IAFAnalysisRuleState state, PEConstantData peConstantData, PETransientData peData)
        {
            var pIPoint = _childNodes[0].GetInputAttribute(state, peConstantData, peData, this).SafeGetPIPoint();
            return pIPoint != null ? new PEValue(Convert.ToDouble(pIPoint.GetAttribute(TagZero).ToString())) : PEValue.CalcFailed;
        }

        private PEValue CalculateCeiling(IAFAnalysisRuleState state, PEConstantData peConstantData,
            PETransientData peData)
        {
            var operand = _childNodes[0].Calculate(state, peConstantData, peData);
            // The result keeps the operand's unit and unit-dirty flag.
            return new PEValue(Math.Ceiling((double) operand), operand.Uom, operand.IsUomDirty);
        }

        private PEValue CalculateFloor(IAFAnalysisRuleState state, PEConstantData peConstantData, PETransientData peData)
        {
            var operand = _childNodes[0].Calculate(state, peConstantData, peData);
            // The result keeps the operand's unit and unit-dirty flag.
            return new PEValue(Math.Floor((double) operand), operand.Uom, operand.IsUomDirty);
        }

        private PEValue CalculateRemainder(IAFAnalysisRuleState state, PEConstantData peConstantData,
            PETransientData peData)
        {
            PEValue operand1 = _childNodes[0].Calculate(state, peConstantData, peData);
            PEValue operand2 = _childNodes[1].Calculate(state, peConstantData, peData);
            // Math.IEEERemainder rounds the quotient to the nearest integer rather than truncating
            // it. So 10 and 3 give 10 - 3*3 = 1, while 11 and 3 give 11 - 4*3 = -1. The unit is
            // the delta unit of the first operand's unit.
            return new PEValue(Math.IEEERemainder((double) operand1, (double) operand2), UomConversions.DeltaUOM(operand1.Uom),
                operand1.IsUomDirty);
        }

        private PEValue CalculateLogbase(IAFAnalysisRuleState state, PEConstantData peConstantData, PETransientData peData)
        {
            var operand1 = (double)_childNodes[0].Calculate(state, peConstantData, peData);
            var operand2 = (double)_childNodes[1].Calculate(state, peConstantData, peData);
            // The first child is the value and the second the base, so arguments 8 and 2 give 3.
            return new PEValue(Math.Log(operand1, operand2));
        }
    }
}
