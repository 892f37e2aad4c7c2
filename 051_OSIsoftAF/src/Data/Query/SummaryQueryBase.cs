/*
 * Adapts summary results, which hold one AFValue per requested summary type, to the DataQuery
 * error and conversion contract. Errors are packaged through SummaryHelper, and an error value
 * overwrites the entry for each requested summary type. ConvertResultFromPI rewrites the given
 * dictionary in place. CloneAndConvertResultFromPI builds new AFValue objects, so the source
 * dictionary can serve several attributes. In both cases a conversion failure becomes an error
 * value rather than an exception.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using OSIsoft.AF.Asset;
using OSIsoft.AF.Diagnostics;
using OSIsoft.AF.Time;

namespace OSIsoft.AF.Data.Query
{
    /// <summary>
    /// Base class for Summary queries in this assembly.  Provides some base functionality for conforming
    /// the return types of this query to the expected conventions.
    /// </summary>
    internal abstract class SummaryQueryBase : DataQuery<IDictionary<AFSummaryTypes, AFValue>>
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
        public sealed override IDictionary<AFSummaryTypes, AFValue> PackageErrorValue(AFValue value)
        {
            return this.SummaryHelper.PackageErrorValue(value);
        }

        /// <inheritdoc />
        public sealed override void UpdateWithErrorValue(IDictionary<AFSummaryTypes, AFValue> returnValue, AFValue errorValue)
        {
            if (returnValue == null) { throw new ArgumentNullException("returnValue"); }
            if (errorValue == null) { throw new ArgumentNullException("errorValue"); }
            // Only keys that are both in AFData.ExposedSummaryTypes and set in the requested flags
            // are written, and other keys keep their values because the dictionary is not cleared.
            // For example, if the request is Average|Maximum, only the Average and Maximum entries
            // become the error.
            AFSummaryTypes setSummariesOfInterest = this.SummaryHelper.RequestedSummaries;
            foreach (AFSummaryTypes s in AFData.ExposedSummaryTypes)
            {
                if ((setSummariesOfInterest & s) != 0)
                {
                    // The same errorValue instance is stored under every matching key.
                    returnValue[s] = errorValue;
                }
            }
        }

        #region Conversion methods

        /// <inheritdoc />
        public sealed override void ConvertResultFromPI(IDictionary<AFSummaryTypes, AFValue> piPointResult, AFAttribute attribute)
        {
            if (piPointResult == null) { throw new ArgumentNullException("piPointResult"); }
            // Helper conversion runs first, then each value is stamped with the attribute, and
            // ConvertSummaryValues runs last.
            this.SummaryHelper.ConvertDataReferenceSummaryResults(piPointResult);

            foreach (KeyValuePair<AFSummaryTypes, AFValue> pair in piPointResult)
            {
                pair.Value.Attribute = attribute;
            }

            try
            {
                AFData.ConvertSummaryValues(piPointResult, this.CalculationBasis, attribute, false);
            }
            catch (Exception ex)
            {
                // A conversion failure replaces every requested summary with one Bad value stamped
                // at ErrorTimeStamp, so the caller does not get an exception.
                UpdateWithErrorValue(piPointResult, this.PackageErrorInValue(attribute, ex));
            }
        }

        /// <inheritdoc />
        public override void CloneAndConvertResultFromPI(ref IDictionary<AFSummaryTypes, AFValue> piPointResult, AFAttribute attribute)
        {
            if (piPointResult == null) { throw new ArgumentNullException("piPointResult"); }
            IDictionary<AFSummaryTypes, AFValue> summaries = new Dictionary<AFSummaryTypes, AFValue>(piPointResult.Count);

            foreach (KeyValuePair<AFSummaryTypes, AFValue> pair in piPointResult)
            {
                // Only the timestamp and measurement are copied into new values bound to this
                // attribute, so the shared source values stay unmodified.
                summaries[pair.Key] = new AFValue(pair.Value.Timestamp, pair.Value.Measurement, attribute);
            }
            this.SummaryHelper.ConvertDataReferenceSummaryResults(summaries);
            try
            {
                AFData.ConvertSummaryValues(summaries, this.CalculationBasis, attribute, false);
                // The ref is reassigned only after conversion succeeds.
                piPointResult = summaries;
            }
            catch (Exception ex)
            {
                // On failure the ref points at a freshly packaged error dictionary, and the
                // original dictionary is left as it was.
                piPointResult = PackageError(attribute, ex);
            }
        }

        #endregion
    }
}
