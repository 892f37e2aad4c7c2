using OSIsoft.AF.Asset;
using OSIsoft.AF.UnitsOfMeasure;
using OSIsoft.AF.Time;

namespace OSIsoft.AF.Data.Query
{
    /// <summary>
    /// Query at a single explicit timestamp, which also serves as the error and query time.
    /// </summary>
    internal class SingleTimeContextQuery : SingleValueQuery
    {
        protected readonly AFTime _timeContext;

        public SingleTimeContextQuery(AFTime timeContext)
        {
            _timeContext = timeContext;
        }

        public sealed override bool IsTimeContextUnspecified => false;

        public sealed override bool IsTimeRange => false;

        public sealed override AFTime? ExplicitTimeStamp => _timeContext;

        public sealed override AFTime ErrorTimeStamp => _timeContext;

        public sealed override AFTime QueryTime => _timeContext;

        public override bool TryGetCachedValueForAttribute(AFAttribute attribute, UOM desiredUOM, AFDataProvider inputProvider, out AFValue value)
        {
            // A hit is converted to the desired UOM before it is used in a calculation.
            if (inputProvider.TryGetCachedValueForAttribute(attribute, _timeContext, out value))
            {
                //Some data reference classes can return results in different uoms than desired (for instance, a PI Point could return a value in a different UoM than what the PI Point has configured as it's UoM)
                //so we need to run any conversion logic required to get it into the right UoM before we place it in a calculation.
                AFValueConverter.UpdateForAttribute(value, attribute, desiredUOM, false, false);
                return true;
            }

            return false;
        }

        public override AFValues GetValueForInputAttributes(AFAttributeList attributes)
        {
            return attributes.GetValue(_timeContext);
        }

        public sealed override object GetTimeContextForCall(AFDataReferenceContext dataReferenceContexts, bool allowTimeRange)
        {
            // References without time support receive a null context.
            if (dataReferenceContexts.HasFlag(AFDataReferenceContext.Time))
            {
                return _timeContext;
            }
            return null;
        }

        public override IDataQuery<AFValue> GetQueryForDataReference(AFDataReference calculationDataReference)
        {
            // Step references are read as the recorded value at or before the time instead of
            // being interpolated.
            if (calculationDataReference.Step)
            {
                return new RecordedValueQuery(_timeContext, AFRetrievalMode.AtOrBefore);
            }
            return base.GetQueryForCalculationInputs(calculationDataReference);
        }
    }
}
