using System.Collections.Generic;
using System.Diagnostics;
using System.Linq;
using System.Threading;
using System.Threading.Tasks;
using OSIsoft.AF.Asset;
using OSIsoft.AF.Data.Measurement;
using OSIsoft.AF.Time;

namespace OSIsoft.AF.Data.Query
{
    /// <summary>
    /// Recorded-value lookup at one timestamp. Exact mode is kept in _mode but mapped to AtOrBefore
    /// in _listRetrievalMode, so list and calculation calls never see Exact.
    /// </summary>
    internal sealed class RecordedValueQuery : RdaSingleTimeQuery
    {
        private AFRetrievalMode _mode;
        private AFAttributeList.ListRetrievalMode _listRetrievalMode;

        /// <summary>
        /// Shared instance that asks for the last value at or before the latest representable time.
        /// </summary>
        public static RecordedValueQuery EndOfStream { get; } = new RecordedValueQuery(AFTime.MaxValue, AFRetrievalMode.AtOrBefore);

        public RecordedValueQuery(AFTime timeContext, AFRetrievalMode mode) : base(timeContext)
        {
            _mode = mode;

            //For all of the retrieval modes available to recorded value I do not believe that the pseudo retrieval mode of exact is used in the calculation engine
            AFRetrievalMode pseudoRetrievalMode = (mode == AFRetrievalMode.Exact) ? AFRetrievalMode.AtOrBefore : mode;
            // The cast relies on AFRetrievalMode and ListRetrievalMode sharing numeric values. The
            // assert below checks that no mode maps onto Interpolated.
            _listRetrievalMode = (AFAttributeList.ListRetrievalMode)pseudoRetrievalMode;
            Debug.Assert(!( _listRetrievalMode == AFAttributeList.ListRetrievalMode.Interpolated));
        }

        public override AFDataMethods RequiredDataMethod => AFDataMethods.RecordedValue;

        public override AFAttributeList.ListRetrievalMode ListRetrievalMode => _listRetrievalMode;

        public AFRetrievalMode RetrievalMode => _mode;

        public override RdaSingleTimeQuery GetInputQueryForTriggeringInputs(IEnumerable<AFValue> triggeringInputValues)
        {
            // Only forward-looking modes can move the timestamp. A good generated timestamp turns
            // the request into an interpolation there.
            if (_mode == AFRetrievalMode.After || _mode == AFRetrievalMode.AtOrAfter)
            {
                AFValue interpolateAt = AFListData.GenerateRecordedValueTimestamp(triggeringInputValues, _mode, _timeContext);
                if (interpolateAt.IsGood)
                    return new InterpolatedValueQuery(interpolateAt.Timestamp);
            }
            // Any other mode, or a bad generated timestamp, keeps the base behaviour.
            return base.GetInputQueryForTriggeringInputs(triggeringInputValues);
        }

        protected override bool TryGetCachedValueForAttribute(AFAttribute attribute, AFDataProvider inputProvider, out AFValue value)
        {
            // Passes the original mode, Exact included, so the cache lookup keeps exact semantics.
            return inputProvider.TryGetCachedValueForAttribute(attribute, _timeContext, _mode, out value);
        }
        
        //This routine is needed because of the unusual semantics for exact mode that can require us to convert the interpolated cached result we get from the server back to a NoData if it's not exact
        protected override void PostProcessResult(AFValue result)
        {
            //the nested if might seem unnecessarily complicated, but we often have a lot of recorded value queries executing and this avoids many, many comparisons, we only have to do a single check to see if there's exact
            if (_mode == AFRetrievalMode.Exact)
            {
                //Because of our unusual combination of interpolated caching and exact semantics we may need to convert this result back to no data because the server is likely doing an interpolated look up.
                if (AFTime.CompareWithPIPrecision(_timeContext, result.Timestamp) != 0)
                    result.Measurement = AFMeasurement.VirtualNoData;

                //The CVN Dac likes to add a little bit onto exact records, this tries to counteract that.
                result.Timestamp = _timeContext;
            }
        }

        protected override bool QueryWithInputProvider(InputsAndValues inputsAndValues)
        {
            // The input provider is consulted only when the calculation has inputs.
            return !inputsAndValues.HasNoInputs;
        }

        //This routine is snapshot recalculation and is used when recalculating during single value evaluation, this routine also calls into the public API and reduces recursion on snapshot evaluation to a single level
        public override AFValue QueryInternalValue(AFAttribute attribute, UnitsOfMeasure.UOM desiredUOM)
        {
            // Uses _mode rather than the mapped list mode, so Exact reaches the internal API
            // unchanged.
            return attribute.GetInternalAFValue(_timeContext, _mode, desiredUOM);
        }
        protected override RdaSingleTimeQuery GetInputQuery()
        {
            //If we are in exact it's possible we will have a type conversion that will need to interpolate to compute the correct result.  Exact wants us to find the answer that's exactly on the given timestamp.
            //We may already have a cached query that's using the interpolated value!  If we cache that later value as the answer it will not be an exact value and the interpolated value will be returned from the cache.
            //To work around this we request an interpolated recorded value at a different timestamp so that we are forced to ask the server for the exact result and we ensure that the latest results will always have one interpolated at a non-overlapping time
            if (_mode == AFRetrievalMode.Exact)
                return new RecordedValueQuery(_timeContext, AFRetrievalMode.AtOrBefore);
            // Non-exact modes keep the base input query.
            return base.GetInputQuery();
        }

        protected override AFValue ExecuteQueryForSource(AFDataReference dataReference)
        {
            // Source references get the unmapped mode, Exact included, with no inputs.
            var value = dataReference.RecordedValue(_timeContext, _mode, null /*attributeList*/, null /*values*/);
            return value;
        }

        protected override AFValue ExecuteQueryForCalculation(AFDataReference dataReference, AFAttributeList inputAttributes, AFValues inputValues)
        {
            // Calculations receive the mapped mode, so Exact arrives as AtOrBefore.
            AFValue value = dataReference.RecordedValue(_timeContext, (AFRetrievalMode) _listRetrievalMode, inputAttributes, inputValues);

            return value;
        }

        protected override AFValue QuerySourceDataReference(AFDataReference dataReference, AFAttributeList inputAttributes, AFValues inputValues)
        {
            // No input list means a plain source call with the unmapped mode.
            if (inputAttributes == null)
                return ExecuteQueryForSource(dataReference);
            return dataReference.RecordedValue(_timeContext, (AFRetrievalMode)_listRetrievalMode, inputAttributes, inputValues);
        }

        protected override Task<AFValue> QuerySourceDataReferenceAsync(AFDataReference dataReference, AFAttributeList inputAttributes, AFValues inputValues, CancellationToken cancellationToken)
        {
            // The sync and async paths agree: a null input list keeps the unmapped mode, otherwise
            // the mapped one.
            if (inputAttributes == null)
                return dataReference.RecordedValueAsync(_timeContext, _mode, inputAttributes, inputValues, cancellationToken);
            return dataReference.RecordedValueAsync(_timeContext, (AFRetrievalMode)_listRetrievalMode, inputAttributes, inputValues, cancellationToken);
        }

        public override bool Equals(SingleValueQuery other)
        {
            // Equality ignores _listRetrievalMode because it is derived from _mode.
            return other is RecordedValueQuery obj && obj._timeContext == _timeContext && obj._mode == _mode;
        }
    }
}
