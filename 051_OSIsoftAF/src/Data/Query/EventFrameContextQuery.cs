/*
 * Answers single-value requests for an input whose parent event frame fixes its time: errors and
 * query time fall on the frame's end, and time-context resolution reuses the shared time-range
 * helper.
 */
using OSIsoft.AF.Asset;
using OSIsoft.AF.EventFrame;
using OSIsoft.AF.UnitsOfMeasure;
using OSIsoft.AF.Time;

namespace OSIsoft.AF.Data.Query
{
    internal sealed class EventFrameContextQuery : NoTimeContextQuery
    {
        private readonly AFTimeRange InheritedTimeRange;

        public EventFrameContextQuery(AFTimeRange inheritedTimeRange)
        {
            InheritedTimeRange = inheritedTimeRange;
        }

        public override AFTime ErrorTimeStamp => InheritedTimeRange.EndTime;

        public override bool Equals(SingleValueQuery other)
        {
            // Equality rests only on the inherited range, so queries for different frames with
            // identical ranges compare equal.
            return other is EventFrameContextQuery obj && obj.InheritedTimeRange == InheritedTimeRange;
        }

        public override AFTime QueryTime => InheritedTimeRange.EndTime;

        public override bool TryGetCachedValueForAttribute(AFAttribute attribute, UOM desiredUOM, AFDataProvider inputProvider, out AFValue value)
        {
            // A frame with captured values answers from the attribute's own value; otherwise the
            // provider is asked for the value cached at the frame's end time.
            if (((attribute.Element as AFEventFrame)?.AreValuesCaptured ?? false) && attribute.HasCachedValue)
            {
                value = attribute.GetInternalAFValue(desiredUOM);
                return true;
            }
            return inputProvider.TryGetCachedValueForAttribute(attribute, InheritedTimeRange.EndTime, out value);
        }
        public override object GetTimeContextForCall(AFDataReferenceContext dataReferenceContexts, bool allowTimeRange)
        {
            return TimeRangeContextQuery.GetTimeContextForCall(InheritedTimeRange, dataReferenceContexts, allowTimeRange);
        }
    }
}
