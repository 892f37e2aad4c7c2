/*
 * Evaluates and validates the inputs of performance-equation expression nodes. Validation walks
 * the node tree bottom-up: it checks that each function's attribute argument supports the data
 * method that function needs, reporting problems through a callback or the configuration's
 * exception list rather than stopping at the first one. At evaluation time, helpers resolve an
 * Input or Path node into an attribute, data object or value from the rule state, throwing
 * ArgumentException when they cannot. They also fetch recorded values for correlation, and the
 * assignment and separator evaluators share results through the intermediate-value slots in
 * PETransientData.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using OSIsoft.AN.PerformanceEquation.Parse;
using OSIsoft.AF.Asset;
using OSIsoft.AF.Data;
using OSIsoft.AF.EventFrame;
using OSIsoft.AF.Analysis;
using OSIsoft.AF.Search;
using OSIsoft.AF.Time;
using OSIsoft.AF.UnitsOfMeasure;
using OSIsoft.AF.PI;
using OSIsoft.AF;

namespace OSIsoft.AN.PerformanceEquation.Evaluation
{
    /// <summary>
    /// Evaluator for expression nodes in the performance equation
    /// </summary>
    partial class PENode
    {
        #region Utility functions
        /// <summary>
        /// Get boundary type based on substitution parameter
        /// </summary>
        /// <param name="substitutionParameter">substitution parameter for recorded values</param>
        /// <returns>AFBoundaryType</returns>
        private static AFBoundaryType GetBoundaryType(string substitutionParameter)
        {
            // The membership test uppercases the parameter, so matching is case-insensitive, and a
            // null or empty parameter is rejected before ToUpper can be called on it.
            if (string.IsNullOrEmpty(substitutionParameter) || !AllowedRecValsSubstitutionParameters.Contains(substitutionParameter.ToUpper()))
            {
                throw new ArgumentException(string.Format(Resources.P_InvalidBoundaryType, substitutionParameter));
            }
            
            // The parameter is uppercased again here because the comparisons below are exact
            // string equality against the allowed list.
            substitutionParameter = substitutionParameter.ToUpper();
            // Entries 0, 1 and 2 of the allowed list map to Inside, Outside and Interpolated, so
            // the order of that list decides which boundary each keyword selects.
            if (substitutionParameter == AllowedRecValsSubstitutionParameters[0])
            {
                return AFBoundaryType.Inside;
            }
            if (substitutionParameter == AllowedRecValsSubstitutionParameters[1])
            {
                return AFBoundaryType.Outside;
            }
            if (substitutionParameter == AllowedRecValsSubstitutionParameters[2])
            {
                return AFBoundaryType.Interpolated;
            }

            // Reached only by an allowed parameter that matches none of the first three entries;
            // it defaults to Inside.
            return AFBoundaryType.Inside;
        }

        /// <summary>
        /// Get correlation mode based input data.
        /// </summary>
        /// <param name="dataSet1">first attribute data set</param>
        /// <param name="dataSet2">second attribute data set</param>
        /// <param name="correlationMode">correlation time stamp option</param>
        /// <param name="timeRange">time range</param>
        /// <param name="inputX">x-data set</param>
        /// <param name="inputY">y-data set</param>
        private static void GetCorrelationModeBasedInputData(AFData dataSet1, AFData dataSet2, int correlationMode, AFTimeRange timeRange, out AFValues inputX, out AFValues inputY)
        {
            // Both series are read with Inside boundaries in each attribute's own default unit.
            // Both reads happen before the mode is checked, so an invalid mode still queries both
            // attributes before it throws.
            var dataset1RecordedValues = ANRetryOperationHelper.RecordedValuesWithRetry(dataSet1, timeRange, AFBoundaryType.Inside, dataSet1.Attribute.DefaultUOM, null);
            var dataset2RecordedValues = ANRetryOperationHelper.RecordedValuesWithRetry(dataSet2, timeRange, AFBoundaryType.Inside, dataSet2.Attribute.DefaultUOM, null);

            var timeStamps1 = dataset1RecordedValues.Select(a => a.Timestamp);
            var timeStamps2 = dataset2RecordedValues.Select(a => a.Timestamp);
            // The mode picks whose timestamps drive the pairing. The chosen series is used as
            // recorded, and the other attribute is sampled at exactly those times, so inputX and
            // inputY come out the same length and aligned by position.
            switch (correlationMode)
            {
                case (int)AFCorrelationMode.Time2:
                    inputY = dataset2RecordedValues;
                    inputX = ANRetryOperationHelper.RecordedValuesAtTimesWithRetry(dataSet1, timeStamps2.ToList());
                    break;
                case (int)AFCorrelationMode.Time1:
                    inputX = dataset1RecordedValues;
                    inputY = ANRetryOperationHelper.RecordedValuesAtTimesWithRetry(dataSet2, timeStamps1.ToList());
                    break;
                case (int)AFCorrelationMode.TimeAvg:
                    // A sorted set merges and deduplicates both timestamp lists. For example,
                    // times {1, 3} and {2, 3} become {1, 2, 3}, and both attributes are then
                    // sampled at those three times.
                    SortedSet<AFTime> timeStamps = new SortedSet<AFTime>();
                    timeStamps.UnionWith(timeStamps1);
                    timeStamps.UnionWith(timeStamps2);
                    var combinedTimeStamps = timeStamps.ToList();
                    inputX = ANRetryOperationHelper.RecordedValuesAtTimesWithRetry(dataSet1, combinedTimeStamps);
                    inputY = ANRetryOperationHelper.RecordedValuesAtTimesWithRetry(dataSet2, combinedTimeStamps);
                    break;
                default:
                    throw new ArgumentException(string.Format(Resources.P_InvalidCorrelationMode, correlationMode));
            }
        }

        /// <summary>
        /// Pairs X and Y by position and keeps only pairs where both values are non-null and good,
        /// returning the numeric parts as two arrays of equal length. Zip stops at the shorter
        /// input, so trailing values of the longer series are dropped.
        /// </summary>
        private static Tuple<double[], double[]> GetGoodNumericalValues(AFValues inputX, AFValues inputY)
        {
            // valuePairs is a deferred query, so it is enumerated once for xData and again for
            // yData.
            var valuePairs = inputX.Zip(inputY,
                  (x, y) => (x?.IsGood ?? false) && (y?.IsGood ?? false)
                      ? new { x = x, y = y }
                      : null)
                      .Where(a => a != null);
            double[] xData = null;
            double[] yData = null;
            try
            {
                // The conversions run in order, X first. If the X conversion fails, xData is still
                // null, and that is how the catch below tells which argument held non-numeric
                // data.
                xData = valuePairs.Select(a => a.x.ValueAsDouble()).ToArray();
                yData = valuePairs.Select(a => a.y.ValueAsDouble()).ToArray();
                return new Tuple<double[], double[]>(xData, yData);
            }
            catch (Exception e)
            {
                // An AFAnalysisException with error code 35 is passed on unchanged instead of
                // being reported as non-numeric data.
                if (e is AFAnalysisException && (e as AFAnalysisException).ErrorCode == 35)
                {
                    throw;
                }
                if (xData == null)
                {
                    throw new ArgumentException(string.Format("X argument contains non-numeric data."));
                }
                else
                {
                    throw new ArgumentException(string.Format("Y argument contains non-numeric data."));
                }
            }
        }


        /// <summary>
        /// Converts each time to its offset from minTime in seconds, as untimestamped AFValues. For
        /// example, with minTime at 10:00:00, a time of 10:01:30 becomes 90.
        /// </summary>
        private static AFValues GetGranularisedTimes(IEnumerable<AFTime> times, AFTime minTime)
        {
            var x = new AFValues();
            var originalTimes = times.Select(tm => tm - minTime);
            x.AddRange(originalTimes.Select(val => new AFValue(val.TotalSeconds)));
            return x;
        }

        /// <summary>
        /// Turns retrieved values into a PEValue holding a sequence, keeping each value's own
        /// timestamp.
        /// </summary>
        private static PEValue ProcessRetrievedValues(AFValues retrievedValues)
        {
            // A retrieval error comes back as a single value whose payload is an Exception. Only
            // that one-element case is turned into an error PEValue; an empty collection gives an
            // empty sequence.
            if (retrievedValues.Count == 1)
            {
                // report the exception
                Exception exception;
                if ((exception = retrievedValues[0].Value as Exception) != null)
                    return new PEValue(exception);
            }
            return new PEValue(retrievedValues.Select(val => new PEValue(val, val.Timestamp)));
        }
        #endregion

        #region Validation
        /// <summary>
        /// Checks recursively to see which attribute referenced to are supported
        /// For bnary search the checking actually is on the first attribute
        /// </summary>
        /// <param name="getAttribute">Callback method to get input attribute</param>
        /// <param name="onException">Exception to log into</param>
        /// <param name="peData">PeData</param>
        /// <returns>true if support OK, else false</returns>
        private bool CheckSupportedMethods(Func<PENode, PENode, AFAttribute> getAttribute, Action<AFAnalysisException> onException, PETransientData peData)
        {
            // Leaf nodes have nothing to validate and count as supported.
            if (_childNodes == null)
            {
                return true;
            }

            // Every child is validated first with a non-short-circuit &=, so all children are
            // visited and every problem below this node is reported, not just the first.
            var retVal = true;
            foreach (var childNode in _childNodes)
            {
                retVal &= childNode.CheckSupportedMethods(getAttribute, onException, peData);
            }

            // Each function group requires a specific data method on the attribute behind its
            // first argument. The `retVal & ...` form still runs this node's check when a child
            // has already failed, so its error is also reported.
            switch (_operationType)
            {
                case (int)ParseTokens.BinarySearch:
                case (int)ParseTokens.BinarySearchEq:
                case (int)ParseTokens.BinarySearchLt:
                case (int)ParseTokens.BinarySearchGt:
                case (int)ParseTokens.BinarySearchLe:
                case (int)ParseTokens.BinarySearchGe:
                case (int)ParseTokens.Tag:
                case (int)ParseTokens.ValueAt:
                case (int)ParseTokens.ValueAtTime:
                case (int)ParseTokens.ValueAtTimes:
                case (int)ParseTokens.CurRef:
                case (int)ParseTokens.PercentNotGood:
                case (int)ParseTokens.Step:
                    // A Path argument is resolved only at evaluation time, so there is no
                    // attribute to check yet, and only the children's result is returned.
                    if(_childNodes[0].OperationType == (int)ParseTokens.Path)
                        return retVal;
                    return retVal & ValidateDataMethod(getAttribute(_childNodes[0], this), AFDataMethods.RecordedValue, onException);
                case (int)ParseTokens.GoPath:
                case (int)ParseTokens.GoPathFast:
                case (int)ParseTokens.GetTime:
                case (int)ParseTokens.TimeEq:
                case (int)ParseTokens.TimeLe:
                case (int)ParseTokens.TimeLt:
                    if (_childNodes[0].OperationType == (int)ParseTokens.Path)
                        return retVal;
                    return retVal & ValidateDataMethod(getAttribute(_childNodes[0], this), AFDataMethods.RecordedValues, onException);
                case (int)ParseTokens.PathGo:
                    if (_childNodes[0].OperationType == (int)ParseTokens.Path)
                        return retVal;
                    // With a single argument, PathGo also needs a numeric or time attribute. The
                    // && means the type check runs only after the data-method check passes, so at
                    // most one of the two errors is reported.
                    if (_childNodes.Length == 1)
                    {
                        return retVal & (ValidateDataMethod(getAttribute(_childNodes[0], this), AFDataMethods.RecordedValues, onException)
                            && ValidateDataIsNumericOrTime(getAttribute(_childNodes[0], this), onException));
                    }
                    return true;
                case (int)ParseTokens.PathLe:
                    if (_childNodes[0].OperationType == (int)ParseTokens.Path)
                        return retVal;
                    // PathLe is checked only when its first argument is a direct Input. It
                    // requires both recorded values and an interpolated value, combined as flags,
                    // and a numeric or time type.
                    if (_childNodes[0].OperationType == (int)ParseTokens.Input)
                        return retVal & (ValidateDataMethod(getAttribute(_childNodes[0], this), AFDataMethods.RecordedValues | AFDataMethods.InterpolatedValue, onException) 
                            && ValidateDataIsNumericOrTime(getAttribute(_childNodes[0], this), onException));
                    return true;
                case (int)ParseTokens.GoValue:
                    if (_childNodes[0].OperationType == (int)ParseTokens.Path)
                        return retVal;
                    return retVal & ValidateDataMethod(getAttribute(_childNodes[0], this), AFDataMethods.RecordedValue, onException);
                case (int)ParseTokens.Interpolate:
                    if (_childNodes[0].OperationType == (int)ParseTokens.Path)
                        return retVal;
                    return retVal & ValidateDataMethod(getAttribute(_childNodes[0], this), AFDataMethods.InterpolatedValues, onException);
                case (int)ParseTokens.Audit:
                case (int)ParseTokens.Decode:
                case (int)ParseTokens.LookupFirst:
                case (int)ParseTokens.LookupLast:
                case (int)ParseTokens.RecordedValue:
                case (int)ParseTokens.RecordedValues:
                case (int)ParseTokens.Summary:
                case (int)ParseTokens.StDev:
                case (int)ParseTokens.Correlation:
                    if (_childNodes[0].OperationType == (int)ParseTokens.Path)
                        return retVal;
                    return retVal & ValidateDataMethod(getAttribute(_childNodes[0], this), AFDataMethods.RecordedValues, onException);
                case (int)ParseTokens.Description:
                    // These point-attribute functions need a PI point behind the attribute. The
                    // matching point attribute name is passed along so the point can be asked to
                    // load it.
                    return retVal & ValidatePointAttributeFunction(getAttribute(_childNodes[0], this), TagDesc, onException);
                case (int)ParseTokens.Engineeringunits:
                    return retVal & ValidatePointAttributeFunction(getAttribute(_childNodes[0], this), TagEu, onException);
                case (int)ParseTokens.Exdesc:
                    return retVal & ValidatePointAttributeFunction(getAttribute(_childNodes[0], this), TagExdesc, onException);
                case (int)ParseTokens.Pointsource:
                    return retVal & ValidatePointAttributeFunction(getAttribute(_childNodes[0], this), TagSource, onException);
                case (int)ParseTokens.Span:
                    return retVal & ValidatePointAttributeFunction(getAttribute(_childNodes[0], this), TagSpan, onException);
                case (int)ParseTokens.Typicalvalue:
                    return retVal & ValidatePointAttributeFunction(getAttribute(_childNodes[0], this), TagTypeval, onException);
                case (int)ParseTokens.Zero:
                    return retVal & ValidatePointAttributeFunction(getAttribute(_childNodes[0], this), TagZero, onException);
                default:
                    return retVal;
            }
        }
        /// <summary>
        /// Validate the point attribute for functions: descriptor, engunits, exdesc, pointsource, span, typicalvalue, zero
        /// </summary>
        /// <param name="input">the referenced AFAttribute</param>
        /// <param name="function">the function to check</param>
        /// <param name="onException">exception to output to</param>
        /// <returns>true if valid, otherwise, false</returns>
        private bool ValidatePointAttributeFunction(AFAttribute input, string function, Action<AFAnalysisException> onException)
        {
            // A null attribute fails quietly here. Only a missing PI point or a failed load is
            // reported through onException.
            if (input == null)
            {
                return false;
            }
            var pt = input.SafeGetPIPoint();
            if(pt == null)
            {
                onException(PEErrorSupport.CreateError(PEError.FunctionRequiresValidPIPoint, AFAnalysisErrorSeverity.Error, input.Name, PELexClass.tokenToString(OperationType)));
                return false;
            }
            try
            {
                // Loading the one named point attribute is the check itself. Any exception it
                // raises is turned into an analysis error and the check returns false.
                pt.LoadAttributes(new string[] { function });
                return true;
            }
            catch (Exception e)
            {
                onException(PEErrorSupport.CreateError(e));
                return false;
            }
        }

        /// <summary>
        /// Helper method to validate a payload on a PIValue from input AFAttribute
        /// </summary>
        private bool ValidateDataMethod(AFAttribute input, AFDataMethods dataMethod,
            Action<AFAnalysisException> onException)
        {
            // This repeats the Path exemption used by the callers, so a Path first argument always
            // passes.
            if(_childNodes[0]._operationType == (int)ParseTokens.Path)
                return true;
            if (input == null)
            {
                return false;
            }
            // The error message names both the attribute and this node's function token, which is
            // why this node's OperationType is used even though the attribute comes from its
            // child.
            if (!input.TryIsSupportedDataMethod(dataMethod))
            {
                onException(PEErrorSupport.CreateError(PEError.FunctionNotSupportedForInput, AFAnalysisErrorSeverity.Error, input.Name, PELexClass.tokenToString(OperationType)));
                return false;
            }

            return true;
        }

        /// <summary>
        /// Helper method to validate if attribute is numeric or time
        /// </summary>
        private bool ValidateDataIsNumericOrTime(AFAttribute input, Action<AFAnalysisException> onException)
        {
            if (input == null)
            {
                return false;
            }
            // Type.GetTypeCode returns Object for types with no dedicated code, so those are
            // accepted along with integer, floating-point and DateTime types. String, Boolean,
            // Char and Decimal types fall to the default and are reported.
            switch (Type.GetTypeCode(input.Type))
            {
                case TypeCode.Object:
                case TypeCode.SByte:
                case TypeCode.Byte:
                case TypeCode.Int16:
                case TypeCode.UInt16:
                case TypeCode.Int32:
                case TypeCode.UInt32:
                case TypeCode.Int64:
                case TypeCode.UInt64:
                case TypeCode.Single:
                case TypeCode.Double:
                case TypeCode.DateTime:
                    return true;
                default:
                    onException(
                        PEErrorSupport.CreateError(PEError.FunctionRequiresNumericOrDatetimeAttribute, AFAnalysisErrorSeverity.Error, PELexClass.tokenToString(OperationType)));
                    return false;
            }
        }

        /// <summary>
        /// Builds the {x, y} numeric pairs a function receives, either one pair or a CommaList of
        /// pairs. For example, {{1, 2}, {3, 4}} gives the arrays [1, 2] and [3, 4].
        /// </summary>
        private List<double[]> GetPairList(IAFAnalysisRuleState state, PEConstantData peConstantData, PETransientData peData)
        {
            var pairList = new List<double[]>();
            if (_operationType == (int)ParseTokens.CommaList)
            {
                //multiple pairs {{x, y}, {x, y}}
                for (int i = 0; i < _childNodes.Length; i++)
                {
                    var pair = new double[2];
                    // In the CommaList form each child is itself a two-child node; its first child
                    // gives x and its second gives y, and any further children are ignored.
                    pair[0] = (double)_childNodes[i]._childNodes[0].Calculate(state, peConstantData, peData);
                    pair[1] = (double)_childNodes[i]._childNodes[1].Calculate(state, peConstantData, peData);
                    pairList.Add(pair);
                }
            }
            else
            {
                //simple pair {x, y}
                var pair = new double[2];
                pair[0] = (double)_childNodes[0].Calculate(state, peConstantData, peData);
                pair[1] = (double)_childNodes[1].Calculate(state, peConstantData, peData);
                pairList.Add(pair);
            }

            return pairList;
        }

        /// <summary>
        /// Resolves this node to an AFAttribute at evaluation time. callingNode only chooses which
        /// error message names the enclosing function.
        /// </summary>
        private AFAttribute GetInputAttribute(IAFAnalysisRuleState state, PEConstantData peConstantData, PETransientData peData, PENode callingNode = null)
        {
            var attribute = default(AFAttribute);
            switch (this.OperationType)
            {
                case (int)ParseTokens.Input:
                    // For an Input node, the state slot at InputIndex must hold an AFAttribute.
                    // Any other object becomes null here and leads to the invalid-path exception
                    // below.
                    attribute = state.Inputs[this.InputIndex] as AFAttribute;
                    break;
                case (int)ParseTokens.Path:
                    // For a Path node, the first child is evaluated to a path string and resolved
                    // relative to the AFElement held in the state slot at InputIndex.
                    attribute = GetInputAttributeFromPath((string)this._childNodes[0].Calculate(state, peConstantData, peData), state.Inputs[this.InputIndex] as AFElement);
                    break;
                default:
                    // A node with children is a computed expression, not an attribute reference,
                    // so it is rejected. A childless node of another type falls through with a
                    // null attribute.
                    if (this._childNodes != null && this._childNodes.Count() > 0)
                    {
                        if (callingNode == null)
                        {
                            throw new ArgumentException(string.Format(Resources.P_ExpressionNotAttribute, PELexClass.tokenToString(OperationType)));
                        }
                        throw new ArgumentException(string.Format(Resources.P_ExpressionNotAttributeFnName, PELexClass.tokenToString(OperationType), PELexClass.tokenToString(callingNode.OperationType)));
                    }
                    break;
            }
            if (attribute == null && callingNode == null)
            {
                // The error text uses the constant stored at ConstantIndex, which is the text the
                // user wrote for the input or path.
                throw new ArgumentException(string.Format(Resources.P_InvalidInputPath, peConstantData.ConstantValues[this.ConstantIndex].Value));
            }
            if(attribute == null)
                throw new ArgumentException(string.Format(Resources.P_InvalidInputPathFnName, peConstantData.ConstantValues[this.ConstantIndex].Value, PELexClass.tokenToString(callingNode.OperationType)));
            return attribute;
        }

        /// <summary>
        /// Configuration-time counterpart of the resolver above: it records errors in
        /// ConfigurationExceptions and returns null instead of throwing. A Path node resolves no
        /// attribute here, so the attribute stays null.
        /// </summary>
        private AFAttribute GetInputAttribute(AFAnalysisRuleConfiguration configuration, PEConstantData peConstantData, PENode callingNode = null)
        {
            var attribute = default(AFAttribute);
            switch (this.OperationType)
            {
                case (int)ParseTokens.Input:
                    // The attribute comes from the configuration's resolved inputs, not from the
                    // rule state.
                    attribute = configuration.ResolvedInputs[this.InputIndex].Attribute as AFAttribute;
                    break;
                case (int)ParseTokens.Path:
                    break;
                default:
                    if (this._childNodes != null && this._childNodes.Count() > 0)
                    {
                        configuration.ConfigurationExceptions.Add(PEErrorSupport.CreateError(PEError.ExpressionIsNotAnAttributeArgument, AFAnalysisErrorSeverity.Error, PELexClass.tokenToString(OperationType), PELexClass.tokenToString(callingNode.OperationType)));
                        return null;
                    }
                    break;
            }
            // The error names the input from InputAndTypeList at InputIndex and the calling
            // function. callingNode is dereferenced both here and in the default branch above.
            if(attribute == null)
                configuration.ConfigurationExceptions.Add(PEErrorSupport.CreateError(PEError.FunctionRequiresValidAttribute, AFAnalysisErrorSeverity.Error, peConstantData.InputAndTypeList[this.InputIndex].Name, PELexClass.tokenToString(callingNode.OperationType)));
            return attribute;
        }

        /// <summary>
        /// Resolves this node to an AFData at evaluation time, following the same Input, Path and
        /// error rules as the state-based GetInputAttribute.
        /// </summary>
        private AFData GetInputData(IAFAnalysisRuleState state, PEConstantData peConstantData, PETransientData peData, PENode callingNode = null)
        {
            var data = default(AFData);
            switch (this.OperationType)
            {
                case (int)ParseTokens.Input:
                    // The state slot may hold an AFData directly or an AFAttribute; in the second
                    // case the attribute's Data is used.
                    data = state.Inputs[this.InputIndex] as AFData;
                    if (data == null && this.TryGetAttributeFromState(state, out AFAttribute outAttribute))
                    {
                        data = outAttribute.Data;
                    }
                    break;
                case (int)ParseTokens.Path:
                    var attribute = GetInputAttributeFromPath((string)this._childNodes[0].Calculate(state, peConstantData, peData), state.Inputs[this.InputIndex] as AFElement);
                    if (attribute != null)
                    {
                        data = attribute.Data;
                    }
                    break;
                default:
                    if (this._childNodes != null && this._childNodes.Count() > 0)
                    {
                        if (callingNode == null)
                        {
                            throw new ArgumentException(string.Format(Resources.P_ExpressionNotAttribute, PELexClass.tokenToString(OperationType)));
                        }
                        throw new ArgumentException(string.Format(Resources.P_ExpressionNotAttributeFnName, PELexClass.tokenToString(OperationType), PELexClass.tokenToString(callingNode.OperationType)));
                    }
                    break;
            }
            if (data == null && callingNode == null)
            {
                throw new ArgumentException(string.Format(Resources.P_InvalidInputPath, peConstantData.ConstantValues[this.ConstantIndex].Value));
            }
            if (data == null)
                throw new ArgumentException(string.Format(Resources.P_InvalidInputPathFnName, peConstantData.ConstantValues[this.ConstantIndex].Value, PELexClass.tokenToString(callingNode.OperationType)));
            return data;
        }

        /// <summary>
        /// Resolves this node to a single PEValue at the rule's execution time. The error rules
        /// match the other resolvers.
        /// </summary>
        private PEValue GetInputValue(IAFAnalysisRuleState state, PEConstantData peConstantData, PETransientData peData, PENode callingNode = null)
        {
            var value = default(AFValue);
            switch (this.OperationType)
            {
                case (int)ParseTokens.Input:
                    // The state slot may already hold an AFValue. Otherwise an attribute in that
                    // slot is read at state.ExecutionTime.
                    value = state.Inputs[this.InputIndex] as AFValue;
                    if (value == null && this.TryGetAttributeFromState(state, out AFAttribute outAttribute))
                    {
                        value = outAttribute.GetValue(state.ExecutionTime);
                    }
                    break;
                case (int)ParseTokens.Path:
                    var attribute = GetInputAttributeFromPath((string)this._childNodes[0].Calculate(state, peConstantData, peData), state.Inputs[this.InputIndex] as AFElement);
                    if (attribute != null)
                    {
                        // A Path attribute is read as an interpolated value at the execution time
                        // and returned directly, skipping the timestamp wrapping applied at the
                        // end.
                        return GetInterpolatedValue(attribute, state.ExecutionTime, null);
                    }
                    break;
                default:
                    if (this._childNodes != null && this._childNodes.Count() > 0)
                    {
                        if (callingNode == null)
                        {
                            throw new ArgumentException(string.Format(Resources.P_ExpressionNotAttribute, PELexClass.tokenToString(OperationType)));
                        }
                        throw new ArgumentException(string.Format(Resources.P_ExpressionNotAttributeFnName, PELexClass.tokenToString(OperationType), PELexClass.tokenToString(callingNode.OperationType)));
                    }
                    break;
            }
            if (value == null && callingNode == null)
            {
                throw new ArgumentException(string.Format(Resources.P_InvalidInputPath, peConstantData.ConstantValues[this.ConstantIndex].Value));
            }
            if(value == null)
                throw new ArgumentException(string.Format(Resources.P_InvalidInputPathFnName, peConstantData.ConstantValues[this.ConstantIndex].Value, PELexClass.tokenToString(callingNode.OperationType)));
            return WrapValueWithTimeStamp(value);
        }

        /// <summary>
        /// Succeeds only when the state slot at InputIndex holds an AFAttribute.
        /// </summary>
        private bool TryGetAttributeFromState(IAFAnalysisRuleState state, out AFAttribute attribute)
        {
            attribute = state.Inputs[this.InputIndex] as AFAttribute;
            return attribute != null;
        }

        /// <summary>
        /// Like the Input case of GetInputValue, but it never throws: any failure, including
        /// reading the attribute's value, gives null.
        /// </summary>
        private AFValue GetAFValueFromState(IAFAnalysisRuleState state)
        {
            try
            {
                AFValue outValue = null;
                outValue = state.Inputs[this.InputIndex] as AFValue;
                if (outValue == null && this.TryGetAttributeFromState(state, out AFAttribute outAttribute))
                {
                    outValue = outAttribute.GetValue(state.ExecutionTime);
                }
                return outValue;
            }
            catch
            {
                return null;
            }
        }

        /// <summary>
        /// Returns a property of the event frame held in the state slot at InputIndex. The first
        /// child gives the keyword, which is matched without regard to case.
        /// </summary>
        private PEValue GetEventFrameValue(IAFAnalysisRuleState state, PEConstantData peConstantData, PETransientData peData)
        {
            string efSubstitutionParameter = _childNodes[0].Calculate(state, peConstantData, peData).ToString();
            if (string.IsNullOrEmpty(efSubstitutionParameter) || !AllowedEFSubstitutionParameters.Contains(efSubstitutionParameter.ToUpper()))
            {
                // An unknown or empty keyword is thrown as a Warning-severity analysis error
                // rather than an ArgumentException.
                throw PEErrorSupport.CreateError(PEError.InvalidSubstitutionParameter, AFAnalysisErrorSeverity.Warning, efSubstitutionParameter);
            }
            
            // When the slot does not hold an event frame, or the keyword matches no handled entry,
            // the result is NoResults.
            AFEventFrame eventFrame;
            if ((eventFrame = state.Inputs[this.InputIndex] as AFEventFrame) != null)
            {
                efSubstitutionParameter = efSubstitutionParameter.ToUpper();
                // Entries 0, 1 and 2 of the allowed list select start time, end time and duration,
                // so that list's order must stay in step with these checks.
                if (efSubstitutionParameter == AllowedEFSubstitutionParameters[0])
                {
                    return new PEValue(eventFrame.StartTime);
                }
                if (efSubstitutionParameter == AllowedEFSubstitutionParameters[1])
                {
                    return new PEValue(eventFrame.EndTime);
                }
                if (efSubstitutionParameter == AllowedEFSubstitutionParameters[2])
                {
                    UOM uom;
                    // Duration is returned in seconds, tagged with the unit resolved from the
                    // symbol "s". For example, a 2-minute event frame gives 120.
                    peData.UomResolver.TryResolveUom("s", out uom);
                    return new PEValue(eventFrame.Duration.ToTimeSpan().TotalSeconds, uom, false, null);
                }
            }
            return PEValue.NoResults;
        }       

        #endregion

        #region Evaluators
        /// <summary>
        /// Evaluator function for the "current time" (CURTIME) expression
        /// </summary>
        /// <param name="peConstantData"></param>
        /// <returns>PEValue of current time</returns>
        private PEValue CalculateCurtime(IAFAnalysisRuleState state, PEConstantData peConstantData, PETransientData peData)
        {
            // Uses the rule's execution time rather than the wall clock, so recalculating a past
            // time gives the same result.
            return new PEValue(state.ExecutionTime);
        }

        /// <summary>
        /// Evaluator function for the "current time" (CURTIME) expression for constants
        /// </summary>
        /// <param name="peConstantData"></param>
        /// <returns>PEValue of current time</returns>
        private PEValue CalculateCurtimeForConstants(PEConstantData peConstantData)
        {
            // When evaluating constants, CURTIME has already been fixed as a constant at
            // ConstantIndex and is read back from there.
            return peConstantData.ConstantValues[this.ConstantIndex];
        }

        /// <summary>
        /// Evaluator function for the "symbol" (STRING) expression
        /// </summary>
        /// <param name="state"></param>
        /// <param name="peConstantData"></param>
        /// <param name="peData"></param>
        /// <returns>PEValue of the symbol</returns>
        private PEValue CalculateSymbol(IAFAnalysisRuleState state, PEConstantData peConstantData, PETransientData peData)
        {
            // Reads the slot that an earlier assignment to this symbol wrote, so the assignment
            // must be evaluated first in the same pass.
            return peData.IntermediateValues[this.OutputIndex];
        }

        /// <summary>
        /// Evaluator function for the "assign" (=) expression
        /// </summary>
        /// <param name="state"></param>
        /// <param name="peConstantData"></param>
        /// <param name="peData"></param>
        /// <returns></returns>
        private PEValue CalculateAssign(IAFAnalysisRuleState state, PEConstantData peConstantData, PETransientData peData)
        {
            // Clearing the recorded exception first ensures that only an exception raised while
            // evaluating this right-hand side can replace its result.
            peData.IntermediateException = null;
            // Nested evaluators can read CurrentOutputIndex to learn which output they are
            // computing for.
            peData.CurrentOutputIndex = this._childNodes[0].OutputIndex;
            PEValue valueToWrite = this._childNodes[1].Calculate(state, peConstantData, peData);
            // A bad result is replaced by the recorded exception only when one exists, so the
            // stored value carries the underlying error rather than a generic bad status.
            if (!valueToWrite.IsGood && peData.IntermediateException != null)
            {
                valueToWrite = new PEValue(peData.IntermediateException);
            }

            // The result is stored in the slot of the target symbol, where CalculateSymbol reads
            // it later.
            peData.IntermediateValues[this._childNodes[0].OutputIndex] = valueToWrite;
            return valueToWrite;
        }

        /// <summary>
        /// Evaluator function for the "assign" (=) expression for constants
        /// </summary>
        /// <param name="state"></param>
        /// <param name="peConstantData"></param>
        /// <param name="peData"></param>
        /// <returns></returns>
        private PEValue CalculateAssignForConstants(IAFAnalysisRuleState state, PEConstantData peConstantData, PETransientData peData)
        {
            // Evaluates the right-hand side as a constant string expression. Errors are stored as
            // the symbol's value so later references see them, except error code 34, which is
            // rethrown and ends the constant pass.
            PEValue returnValue;
            try
            {
                peData.CurrentOutputIndex = this._childNodes[0].OutputIndex;
                returnValue = this._childNodes[1].CalculateConstantString(state, peConstantData, peData);
            }
            catch (Exception ex)
            {
                if (ex is AFAnalysisException && (ex as AFAnalysisException).ErrorCode == 34)
                    throw;
                returnValue = new PEValue(ex);
            }
            // The slot is written whether evaluation succeeded or failed.
            peData.IntermediateValues[this._childNodes[0].OutputIndex] = returnValue;
            return returnValue;
        }

        /// <summary>
        /// Evaluator function for expression separator ("|")
        /// </summary>
        /// <param name="state"></param>
        /// <param name="peConstantData"></param>
        /// <param name="peData"></param>
        /// <returns></returns>
        private PEValue CalculateMultipleExpressions(IAFAnalysisRuleState state, PEConstantData peConstantData, PETransientData peData)
        {
            // Evaluates each separated expression in order and returns the value of the last one
            // actually evaluated, or NoResults when all are skipped or there are none.
            PEValue returnValue = PEValue.NoResults;
            for (int i = 0; i < this._childNodes.Length; i++)
            {
                // Child position i is used as the output index for the group lookup, so child
                // order must match output order. Skipped children leave their intermediate slots
                // as they were.
                if (!SkipEvaluate(peConstantData.GetGroupForOutput(i), state, peConstantData))
                    returnValue = this._childNodes[i].Calculate(state, peConstantData, peData);
            }
            return returnValue;
        }
        #endregion
    }
}
