using System;
using System.Collections.Generic;
using System.Linq;
using OSIsoft.AF.Asset;
using OSIsoft.AF.Diagnostics;
using OSIsoft.AF.Time;

namespace OSIsoft.AF.Data.Query
{
    /// <summary>
    /// Base class for Summaries queries in this assembly.  Provides some base functionality for conforming
    /// the return types of this query to the expected conventions.
    /// 
    /// Note: Summaries queries should return partitioned and sorted data ordered by timestamp ascending
    /// (due to the contract of this class regarding paging).
    /// </summary>
    internal abstract class SummariesQueryBase : DataQuery<IDictionary<AFSummaryTypes, AFValues>>
    {   
        /// <summary>
        /// Helper describing the requested summaries and converting their results.
        /// </summary>
        public abstract AFSummaryTypesHelper SummaryHelper { get; }

        /// <summary>
        /// The calculation basis used for the summaries.
        /// </summary>
        protected abstract AFCalculationBasis CalculationBasis { get; }

        /// <inheritdoc />
        public sealed override IDictionary<AFSummaryTypes, AFValues> PackageErrorValue(AFValue value)
        {
            // The helper builds the dictionary-of-lists shape used for errors.
            return this.SummaryHelper.PackageErrorValues(value);
        }

        /// <remarks>
        /// Clears the return value array and updates the error value to contain only the error value in all positions.
        /// </remarks>
        /// <inheritdoc />
        public override void UpdateWithErrorValue(IDictionary<AFSummaryTypes, AFValues> returnValue, AFValue errorValue)
        {
            if (returnValue == null) { throw new ArgumentNullException("returnValue"); }
            if (errorValue == null) { throw new ArgumentNullException("errorValue"); }

            // One single-item list is built and shared by every requested summary key, so a change
            // to one entry shows in all of them.
            AFValues errorValueArray = new AFValues(1);
            errorValueArray.Add(errorValue);
            errorValueArray.SetAttribute(errorValue.Attribute, false);

            // Only requested summaries among the exposed types are overwritten; existing entries
            // for other keys stay in the dictionary.
            AFSummaryTypes setSummariesOfInterest = this.SummaryHelper.RequestedSummaries;
            foreach (AFSummaryTypes s in AFData.ExposedSummaryTypes)
            {
                if ((setSummariesOfInterest & s) != 0)
                {
                    returnValue[s] = errorValueArray;
                }
            }
        }

        #region Conversion methods

        /// <inheritdoc />
        public sealed override void ConvertResultFromPI(IDictionary<AFSummaryTypes, AFValues> piPointResult, AFAttribute attribute)
        {
            if (piPointResult == null) { throw new ArgumentNullException("piPointResult"); }
            // Summary conversion comes first and changes the dictionary in place; the caller's PI
            // result is no longer valid after this.
            this.SummaryHelper.ConvertDataReferenceSummariesResults(piPointResult);

            foreach (KeyValuePair<AFSummaryTypes, AFValues> pair in piPointResult)
            {
                // Passes true here, while the clone path sets the attribute with false on its
                // copies.
                pair.Value.SetAttribute(attribute, true);
            }

            try
            {
                AFData.ConvertSummaryValues(piPointResult, this.CalculationBasis, attribute, false);
            }
            catch (Exception ex)
            {
                // A failure replaces the requested summaries with an error list instead of
                // propagating.
                UpdateWithErrorValue(piPointResult, this.PackageErrorInValue(attribute, ex));
            }
        }

        /// <inheritdoc />
        public override void CloneAndConvertResultFromPI(ref IDictionary<AFSummaryTypes, AFValues> piPointResult, AFAttribute attribute)
        {
            if (piPointResult == null) { throw new ArgumentNullException("piPointResult"); }
            IDictionary<AFSummaryTypes, AFValues> summaries = new Dictionary<AFSummaryTypes, AFValues>(piPointResult.Count);

            foreach (KeyValuePair<AFSummaryTypes, AFValues> pair in piPointResult)
            {
                // Each list is rebuilt with new AFValue objects so the shared PI result stays
                // unchanged for other attributes.
                AFValues values = new AFValues(pair.Value.Count);
                foreach (AFValue value in pair.Value)
                {
                    values.Add(new AFValue(value.Timestamp, value.Measurement, attribute));
                }
                values.SetAttribute(attribute, false);

                summaries[pair.Key] = values;
            }
            // Runs on the copies, after the attribute has been assigned to each list.
            SummaryHelper.ConvertDataReferenceSummariesResults(summaries);
            try
            {
                AFData.ConvertSummaryValues(summaries, this.CalculationBasis, attribute, false);
                // The caller's reference changes only on success; on failure it receives a
                // packaged error dictionary.
                piPointResult = summaries;
            }
            catch (Exception ex)
            {
                piPointResult = PackageError(attribute, ex);
            }
        }

        #endregion
    }
}
