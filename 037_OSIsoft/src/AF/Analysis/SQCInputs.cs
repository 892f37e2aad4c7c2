using OSIsoft.AF.Analysis;
using OSIsoft.AF.Asset;
using System;
using System.Collections.Generic;
using System.Linq;

namespace OSIsoft.AF.Analysis
{
    /// <summary>
    /// Contains the index, count, and reader methods for SQC input source attributes and data.
    /// </summary>
    internal static class SQCInputs
    {
        #region Public Enumerations
        /// <summary>
        /// Indices for the SQC input attributes
        /// </summary>
        public enum SQCInputIndex
        {
            /// <summary>
            /// Index for the SQC input source.
            /// </summary>
            Source,

            /// <summary>
            /// Index for the upper control limit.
            /// </summary>
            UCL,

            /// <summary>
            /// Index for the center line.
            /// </summary>
            CL,

            /// <summary>
            /// Index for the lower control limit.
            /// </summary>
            LCL,
        }
        #endregion

        #region Public Const Readonly
        /// <summary>
        /// The total number of SQC input attributes.
        /// </summary>
        public static readonly int NumberOfInputs = Enum.GetNames(typeof(SQCInputIndex)).Length;

        /// <summary>
        /// The names of the SQC input attributes.
        /// </summary>
        public static readonly IList<string> InputNames = Enum.GetNames(typeof(SQCInputIndex));
        #endregion

        #region Public Methods
        /// <summary>
        /// Reads the value from a input attribute.
        /// </summary>
        /// <param name="state">SQC AF Analysis Rule state</param>
        /// <param name="index">Index to read from</param>
        /// <returns>The Value</returns>
        public static AFValue GetInputValue(IAFAnalysisRuleState state, SQCInputIndex index)
        {
            // Returns an empty AFValue, not null, when state is null or the input is neither
            // AFData, AFAttribute nor AFValue.
            AFValue inputValue = new AFValue();

            if (state == null)
            {
                return inputValue;
            }

            // The input slot can hold either AFData, which is read here at execution time, or an
            // AFValue that was already resolved.
            if (state.Inputs[(int)index] is AF.Data.AFData || state.Inputs[(int)index] is AFAttribute)
            {
                OSIsoft.AF.Data.AFData data = state.Inputs[(int)index] as OSIsoft.AF.Data.AFData;
                // sometimes when communications are restored, AFDR does a take over cycle
                // and for a short period of time, the inputs[] will contain AFAttributes instead of AFData
                if (data == null)
                {
                    // This branch runs when the slot holds an AFAttribute instead of AFData. The
                    // fallback to an AFAttribute is kept for the take-over cycle described above.
                    AFAttribute sqcInputAttr = state.Inputs[(int)index] as AFAttribute;
                    if (sqcInputAttr != null)
                    {
                        data = sqcInputAttr.Data;
                    }
                }
                if (data != null)
                {
                    // ideal choice should be to use interpolated. However, if user updates source value when periodic trigger is hit,
                    // interpolated may return that updated source value. We use "RecordedValue" so that this value
                    // is in line with the expectation of the other values.
                    inputValue = data.RecordedValue(state.ExecutionTime, OSIsoft.AF.Data.AFRetrievalMode.AtOrBefore, null);
                }
            }
            else if (state.Inputs[(int)index] is AFValue)
            {
                inputValue = (AFValue)(state.Inputs[(int)index]);
                // sometimes when communications are restored, AFDR does a take over cycle
                // and for a short period of time, the inputs[] will contain AFAttributes instead of AFValue
                if (inputValue == (AFValue)null)
                {
                    AFAttribute sqcInputAttr = state.Inputs[(int)index] as AFAttribute;
                    if (sqcInputAttr != null)
                    {
                        inputValue = sqcInputAttr.GetValue(state.ExecutionTime);
                    }
                }
            }
            return inputValue;
        }

        /// <summary>
        /// Gets the input source values.
        /// </summary>
        /// <param name="state">SQC AF Analysis Rule state</param>
        /// <param name="endTime">Time to start getting values from, back in time.</param>
        /// <param name="count">Number of recorded values to return.</param>
        /// <returns>A collection of input source values.</returns>
        public static AFValues GetSourceValues(IAFAnalysisRuleState state, AF.Time.AFTime endTime, int count)
        {
            // An empty collection, not null, is returned for a null state, a zero or negative
            // count, or a source that is not AFData.
            AFValues values = new AFValues();

            if (state == null || count <= 0)
            {
                return values;
            }

            AF.Data.AFData data = state.Inputs[(int)SQCInputIndex.Source] as OSIsoft.AF.Data.AFData;
            if (data != null)
            {
                // Reads count recorded values going backward from endTime (reverse direction is
                // false for forward), in the source attribute's default UOM. With count 8, it
                // returns up to the 8 most recent values at or before endTime.
                values = data.RecordedValuesByCount(endTime, count, false, AF.Data.AFBoundaryType.Inside, data.Attribute.DefaultUOM, null, false);
            }

            return values;
        }
        #endregion
    }
}
