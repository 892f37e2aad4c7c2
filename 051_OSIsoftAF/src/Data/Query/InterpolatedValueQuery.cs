/*
 * Interpolates attribute values at one fixed time. Cache lookups, internal attribute reads and
 * both sync and async data-reference calls all use the same time context, and data-reference
 * results are restamped to that exact time.
 */
using System;
using System.Threading;
using System.Threading.Tasks;
using OSIsoft.AF.Asset;
using OSIsoft.AF.UnitsOfMeasure;
using OSIsoft.AF.Time;

namespace OSIsoft.AF.Data.Query
{
    internal class InterpolatedValueQuery : RdaSingleTimeQuery
    {
        public InterpolatedValueQuery(AFTime timeContext) : base(timeContext) { }

        /// <summary>
        /// Declares interpolated-value support as the data method this query needs, paired with
        /// interpolated list retrieval.
        /// </summary>
        public override AFDataMethods RequiredDataMethod => AFDataMethods.InterpolatedValue;

        public override AFAttributeList.ListRetrievalMode ListRetrievalMode => AFAttributeList.ListRetrievalMode.Interpolated;

        protected override bool TryGetCachedValueForAttribute(AFAttribute attribute, AFDataProvider inputProvider, out AFValue value)
        {
            // The cache key is the attribute and the single time, with no retrieval mode, unlike
            // the recorded-value query, which also passes its mode.
            return inputProvider.TryGetCachedValueForAttribute(attribute, _timeContext, out value);
        }

        public override AFValue QueryInternalValue(AFAttribute attribute, UOM desiredUOM)
        {
            return attribute.GetInternalAFValueInterpolated(_timeContext, desiredUOM);
        }

        protected override bool QueryWithInputProvider(InputsAndValues inputsAndValues)
        {
            // Answers false whatever the inputs; the recorded-value query answers true whenever
            // inputs are present.
            return false;
        }

        protected override AFValue QuerySourceDataReference(AFDataReference dataReference, AFAttributeList inputAttributes, AFValues inputValues)
        {
            var value = dataReference.InterpolatedValue(_timeContext, inputAttributes, inputValues);
            // Interpolated value timestamps are converted to exact context
            value.Timestamp = _timeContext;
            return value;
        }

        protected override async Task<AFValue> QuerySourceDataReferenceAsync(AFDataReference dataReference, AFAttributeList inputAttributes, AFValues inputValues, CancellationToken cancellationToken)
        {
            // ConfigureAwait(false) lets the continuation that restamps the value run without the
            // caller's synchronization context, since nothing after the await needs it.
            var value = await dataReference.InterpolatedValueAsync(_timeContext, inputAttributes, inputValues, cancellationToken).ConfigureAwait(false);
            // Interpolated value timestamps are converted to exact context
            value.Timestamp = _timeContext;
            return value;
        }
    }
}
