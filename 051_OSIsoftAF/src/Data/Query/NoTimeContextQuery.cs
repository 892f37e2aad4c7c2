using OSIsoft.AF.Asset;
using OSIsoft.AF.EventFrame;
using OSIsoft.AF.Time;

namespace OSIsoft.AF.Data.Query
{
    /// <summary>
    /// Query with no time context. The nested subclasses differ only in their error timestamp.
    /// </summary>
    internal abstract class NoTimeContextQuery : SingleValueQuery
    {
        private sealed class NoTimeContextQuery_ErrorAtNow : NoTimeContextQuery
        {
            public override AFTime ErrorTimeStamp => AFTime.Now;
        }

        private sealed class NoTimeContextQuery_ErrorAtMinTime : NoTimeContextQuery
        {
            public override AFTime ErrorTimeStamp => AFTime.MinValue;
        }

        /// <summary>
        /// Shared stateless instances, so equality by reference holds between users of the same
        /// one.
        /// </summary>
        public static readonly SingleValueQuery ErrorAtNow = new NoTimeContextQuery_ErrorAtNow();
        public static readonly SingleValueQuery ErrorAtMinTime = new NoTimeContextQuery_ErrorAtMinTime();

        public override bool IsTimeContextUnspecified => true;

        public override bool IsTimeRange => false;

        public override AFTime? ExplicitTimeStamp => null;

        /// <summary>
        /// With no time, the query date is reported as the latest possible time.
        /// </summary>
        public override AFTime QueryTime => AFTime.MaxValue;

        public override bool TryGetCachedValueForAttribute(AFAttribute attribute, OSIsoft.AF.UnitsOfMeasure.UOM desiredUOM, AFDataProvider inputProvider, out AFValue value)
        {
            // A captured event frame answers from its own cached value before the provider is
            // asked.
            if (((attribute.Element as AFEventFrame)?.AreValuesCaptured ?? false) && attribute.HasCachedValue)
            {
                value = attribute.GetInternalAFValue(desiredUOM);
                return true;
            }
            // The provider lookup takes no time argument.
            return inputProvider.TryGetCachedValueForAttribute(attribute, out value);
        }

        public override AFValues GetValueForInputAttributes(AFAttributeList attributes)
        {
            return attributes.GetValue();
        }

        public override object GetTimeContextForCall(AFDataReferenceContext dataReferenceContexts, bool allowTimeRange)
        {
            // Unspecified time context
            return null;
        }
        
        public override IDataQuery<AFValue> GetQueryForAttribute(AFAttribute attributeRequestingInput)
        {
            // An event frame owner narrows the query to that frame's span.
            if (attributeRequestingInput?.Element is AFEventFrame eventFrame)
            {
                // This query came from an input that's evaluating at the timestamp of its parent event frame, some of our query agregates push the time context to the
                // event frame.  This is a bit of an edge case, but if the parent is already an event frame we know InheritedTimeRange is already set
                return new EventFrameContextQuery(eventFrame.TimeRange);
            }
            return this;
        }
    }
}
