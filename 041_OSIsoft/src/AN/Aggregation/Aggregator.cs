/*
 * Runs the Rollup calculation on a rule state: the first input is filtered to good values, each
 * function that has an output gets a value, and failures are gathered instead of stopping the
 * loop. Count is taken straight from the good values. Every other function first passes through
 * NumericValues, which demands a single numeric kind and converts to the output unit, and then
 * through Calculate. The output unit and the delta unit come from the state's RollupPrivateData
 * when it is present; without it, results carry no unit and no conversion is done. Errors from
 * single functions end up as one warning in the state's EvaluationError.
 */
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using OSIsoft.AF.Analysis;
using OSIsoft.AF.Analysis.AnalysisRule;
using OSIsoft.AF.Asset;
using OSIsoft.AF.UnitsOfMeasure;

namespace OSIsoft.AN.Aggregation
{
    /// <summary>
    /// The calculation of the Rollup rule: the enabled aggregate functions over the good values of
    /// the matched attributes (the rule's single input), each written to its output. A function that
    /// cannot be calculated gets a "Calc Failed" output and an error whose Source is its name; these
    /// errors are reported together as the state's evaluation error.
    /// </summary>
    internal sealed class Aggregator
    {
        /// <summary>
        /// The kinds of values the functions tell apart.
        /// </summary>
        internal enum DataType
        {
            Unsupported,
            Numeric,
            Enumeration,
            Text,
            Time,
        }

        /// <summary>
        /// Indexed by each function's numeric value; a function whose value lies past the end of
        /// the array is treated as not calculated.
        /// </summary>
        private readonly int[] _outputIndexes;

        /// <param name="outputIndexes">For each <see cref="AggregateFunction"/> (by value) the index of its output, or -1 when it is not calculated.</param>
        public Aggregator(int[] outputIndexes)
        {
            _outputIndexes = outputIndexes ?? throw new ArgumentNullException(nameof(outputIndexes));
        }

        public static DataType GetDataType(AFValue value)
        {
            // A null AFValue or a null Value falls through to Unsupported, as does any type not
            // listed here.
            switch (value?.Value)
            {
                case double _:
                case float _:
                case int _:
                case long _:
                case short _:
                case byte _:
                case sbyte _:
                case uint _:
                case ulong _:
                case ushort _:
                case decimal _:
                    return DataType.Numeric;
                case AFEnumerationValue _:
                    return DataType.Enumeration;
                case string _:
                    return DataType.Text;
                case DateTime _:
                case OSIsoft.AF.Time.AFTime _:
                    return DataType.Time;
                default:
                    return DataType.Unsupported;
            }
        }

        public void Aggregate(IAFAnalysisRuleState state)
        {
            if (state == null)
            {
                throw new ArgumentNullException(nameof(state));
            }

            // The input must be a sequence of AFValue; a missing input list, an empty one, or a
            // first input of another type fails the whole call before any output is written.
            if (state.Inputs == null || state.Inputs.Count == 0 || !(state.Inputs[0] is IEnumerable<AFValue> inputValues))
            {
                throw RollupErrorSupport.CreateError(RollupError.InputsNull);
            }

            var privateData = state.PrivateData as RollupPrivateData;
            UOM outputUom = privateData?.OutputUom;
            // Null entries and values that are not good are dropped here, so every function, Count
            // included, sees only good values.
            List<AFValue> good = inputValues.Where(v => v != null && v.IsGood).ToList();
            // The distinct kinds of the good values: empty when there are none, and more than one
            // entry when kinds are mixed.
            var types = good.Select(GetDataType).Distinct().ToList();

            var errors = new List<Exception>();
            foreach (AggregateFunction function in Rollup.AggregateFunctions)
            {
                // An index outside the output list skips the function and leaves that output
                // untouched.
                int outputIndex = (int)function < _outputIndexes.Length ? _outputIndexes[(int)function] : -1;
                if (outputIndex < 0 || outputIndex >= state.Outputs.Count)
                {
                    continue;
                }

                AFValue result;
                try
                {
                    // ValueRange and the two standard deviations take the delta unit when one is
                    // set, falling back to the output unit; the other functions take the output
                    // unit.
                    UOM uom = IsSpread(function) ? (privateData?.OutputDeltaUom ?? outputUom) : outputUom;
                    if (function == AggregateFunction.Count)
                    {
                        // Count needs no type check and no unit, so it succeeds even for mixed or
                        // non-numeric values; with no good values it is 0.
                        result = new AFValue(good.Count, state.ExecutionTime);
                    }
                    else
                    {
                        result = new AFValue(Calculate(function, NumericValues(good, types, outputUom)), state.ExecutionTime) { UOM = uom };
                    }
                }
                catch (AFAnalysisException error)
                {
                    // Only AFAnalysisException is caught. The function name is stored as Source so
                    // the combined message below can say which function failed, and the output
                    // gets a Calc Failed value in place of a result.
                    error.Source = function.ToString();
                    errors.Add(error);
                    result = AFValue.CreateSystemStateValue(AFSystemStateCode.CalcFailed, state.ExecutionTime);
                }

                state.Outputs[outputIndex] = result;
            }

            if (errors.Count > 0)
            {
                // Failures are joined as "Source: Message" pairs separated by semicolons, such as
                // "Median: ...; SStDev: ...", and reported with Warning severity, with the single
                // exceptions attached.
                state.EvaluationError = RollupErrorSupport.CreateError(
                    string.Join("; ", errors.Select(e => e.Source + ": " + e.Message)),
                    AFAnalysisErrorSeverity.Warning,
                    errors);
            }
        }

        /// <summary>
        /// The good values as numbers in the output unit; the functions other than Count take only
        /// numbers, all of one kind.
        /// </summary>
        private static List<double> NumericValues(List<AFValue> good, List<DataType> types, UOM outputUom)
        {
            // Checked only when a function other than Count runs, so a mixed set makes each of
            // those functions fail separately.
            if (types.Count > 1)
            {
                throw RollupErrorSupport.CreateError(RollupError.InvalidTypeAllDataMustBeSameType, AFAnalysisErrorSeverity.Error);
            }

            // An empty kind list passes both checks and yields an empty list, which Calculate then
            // rejects as not enough good values.
            if (types.Count == 1 && types[0] != DataType.Numeric)
            {
                throw RollupErrorSupport.CreateError(
                    types[0] == DataType.Enumeration ? RollupError.InvalidTypeEnumNotAllowed : RollupError.InvalidTypeForFunction,
                    AFAnalysisErrorSeverity.Error);
            }

            // A value is converted only when both it and the output have a unit and the two units
            // differ; otherwise the raw number is read with the invariant culture.
            return good.Select(v => (outputUom != null && v.UOM != null && !Equals(v.UOM, outputUom))
                    ? outputUom.Convert(v.Value, v.UOM)
                    : Convert.ToDouble(v.Value, CultureInfo.InvariantCulture))
                .ToList();
        }

        private static double Calculate(AggregateFunction function, List<double> values)
        {
            // The sample deviation divides by count minus one, so it needs two values; every other
            // function needs one.
            int needed = function == AggregateFunction.SStDev ? 2 : 1;
            if (values.Count < needed)
            {
                throw RollupErrorSupport.CreateError(RollupError.NotEnoughGoodValues, AFAnalysisErrorSeverity.Warning);
            }

            switch (function)
            {
                case AggregateFunction.Sum:
                    return values.Sum();
                case AggregateFunction.Average:
                    return values.Average();
                case AggregateFunction.Maximum:
                    return values.Max();
                case AggregateFunction.Minimum:
                    return values.Min();
                case AggregateFunction.ValueRange:
                    return values.Max() - values.Min();
                case AggregateFunction.Median:
                    // An odd count takes the middle element: 3, 1, 2 sorts to 1, 2, 3 and gives 2.
                    // An even count averages the two middle ones: 1, 2, 3, 4 gives (2 + 3) / 2 =
                    // 2.5.
                    var sorted = values.OrderBy(v => v).ToList();
                    int middle = sorted.Count / 2;
                    return sorted.Count % 2 == 1 ? sorted[middle] : (sorted[middle - 1] + sorted[middle]) / 2;
                case AggregateFunction.PStDev:
                case AggregateFunction.SStDev:
                    // Both deviations share the squared distances from the mean and differ only in
                    // the divisor. For 2 and 4 the mean is 3 and the squares sum to 2, so PStDev
                    // is sqrt(2 / 2) = 1 and SStDev is sqrt(2 / 1) ≈ 1.414.
                    double mean = values.Average();
                    double squares = values.Sum(v => (v - mean) * (v - mean));
                    return Math.Sqrt(squares / (function == AggregateFunction.PStDev ? values.Count : values.Count - 1));
                default:
                    // Any function without a case above, Count included, is reported as a type
                    // error.
                    throw RollupErrorSupport.CreateError(RollupError.InvalidTypeForFunction, AFAnalysisErrorSeverity.Error);
            }
        }

        /// <summary>
        /// Functions whose result is a difference of values, so it takes the delta unit.
        /// </summary>
        private static bool IsSpread(AggregateFunction function)
        {
            return function == AggregateFunction.ValueRange || function == AggregateFunction.PStDev || function == AggregateFunction.SStDev;
        }
    }
}
