/*
 * Represents a value request at one time context, so callers can read input values without knowing
 * which kind of context is in use. There are three concrete forms: no context (current values,
 * served by a shared singleton), a single AFTime, and an AFTimeRange. Each form sends cache
 * lookups to the AFDataProvider and batch reads to the AFAttributeList using its own context.
 * ComputeInputValue hands that same context, typed as object, to a calculated attribute's data
 * reference. ErrorTimeStamp supplies the time to attach to failed values.
 */
using System.Diagnostics.CodeAnalysis;
using OSIsoft.AF.Asset;
using OSIsoft.AF.Time;

namespace OSIsoft.AF.Data
{
    internal abstract class SingleValueQuery
    {
        /// <summary>
        /// Typed as object so that one signature can carry an AFTime, an AFTimeRange or null
        /// through to data references.
        /// </summary>
        public abstract object TimeContext { get; }

        /// <summary>
        /// True when the query has no time context (current values): a data reference then picks
        /// its own, such as the time range of an event frame.
        /// </summary>
        public bool IsTimeContextUnspecified => TimeContext == null;

        [SuppressMessage("Microsoft.Security", "CA2122:DoNotIndirectlyExposeMethodsWithLinkDemands")]
        public abstract bool TryGetCachedValueForAttribute(
            AFAttribute attribute, AFDataProvider inputProvider, out AFValue value);

        [SuppressMessage("Microsoft.Security", "CA2122:DoNotIndirectlyExposeMethodsWithLinkDemands")]
        public abstract AFValues GetValueForAttributes(
            AFAttributeList attributes);

        /// <summary>
        /// Gives the time at which a value that failed to evaluate is reported; each form picks the
        /// point its context stands for.
        /// </summary>
        public abstract AFTime ErrorTimeStamp { get; }

        [SuppressMessage("Microsoft.Security", "CA2114:MethodSecurityShouldBeASupersetOfType"),
         SuppressMessage("Microsoft.Security", "CA2122:DoNotIndirectlyExposeMethodsWithLinkDemands")]
        public AFValue ComputeInputValue(AFAttribute calculatedInput, AFAttributeList inputAttributes, AFValues inputValues)
        {
            // Evaluates the calculated input through its data reference at this query's
            // TimeContext, passing along the input attributes and the values already read for
            // them.
            return calculatedInput.GetValueFromDataReference(null, TimeContext, inputAttributes, inputValues, null);
        }
    }

    internal sealed class NoTimeContextQuery : SingleValueQuery
    {
        /// <summary>
        /// The class holds no state, so one shared instance serves every current-value request.
        /// </summary>
        public static readonly SingleValueQuery Instance = new NoTimeContextQuery();
        private NoTimeContextQuery(){} // don't allow instances to be created
        public override object TimeContext => null;

        /// <summary>
        /// Evaluated on each read, so an error gets the clock time of the moment it is reported.
        /// </summary>
        public override AFTime ErrorTimeStamp => AFTime.Now;

        [SuppressMessage("Microsoft.Security", "CA2122:DoNotIndirectlyExposeMethodsWithLinkDemands")]
        public override bool TryGetCachedValueForAttribute(AFAttribute attribute, AFDataProvider inputProvider, out AFValue value)
        {
            // Uses the provider overload without a time, which matches a current-value request.
            return inputProvider.TryGetCachedValueForAttribute(attribute, out value);
        }

        [SuppressMessage("Microsoft.Security", "CA2114:MethodSecurityShouldBeASupersetOfType"),
         SuppressMessage("Microsoft.Security", "CA2122:DoNotIndirectlyExposeMethodsWithLinkDemands")]
        public override AFValues GetValueForAttributes(AFAttributeList attributes)
        {
            // Reads current values for the whole list in one call instead of one attribute at a
            // time.
            return attributes.GetValue();
        }
    }

    internal class SingleTimeContextQuery : SingleValueQuery
    {
        /// <summary>
        /// Protected so that derived queries can use the time as an AFTime without going through
        /// the object-typed TimeContext.
        /// </summary>
        protected readonly AFTime _timeContext;
        /// <summary>
        /// Filled on the first TimeContext read and kept, so later reads return the same object
        /// instead of converting again.
        /// </summary>
        private object _boxedValue;

        public SingleTimeContextQuery(AFTime timeContext)
        {
            _timeContext = timeContext;
        }

        public override object TimeContext
        {
            get
            {
                if (object.ReferenceEquals(_boxedValue, null))
                {
                    _boxedValue = _timeContext;
                }

                return _boxedValue;
            }
        }

        /// <summary>
        /// A single-time query reports errors at that time itself.
        /// </summary>
        public override AFTime ErrorTimeStamp => _timeContext;

        [SuppressMessage("Microsoft.Security", "CA2122:DoNotIndirectlyExposeMethodsWithLinkDemands")]
        public override bool TryGetCachedValueForAttribute(AFAttribute attribute, AFDataProvider inputProvider, out AFValue value)
        {
            // Passes the typed AFTime rather than the boxed TimeContext, so the provider's
            // time-specific overload is chosen.
            return inputProvider.TryGetCachedValueForAttribute(attribute, _timeContext, out value);
        }

        [SuppressMessage("Microsoft.Security", "CA2114:MethodSecurityShouldBeASupersetOfType"),
         SuppressMessage("Microsoft.Security", "CA2122:DoNotIndirectlyExposeMethodsWithLinkDemands")]
        public override AFValues GetValueForAttributes(AFAttributeList attributes)
        {
            return attributes.GetValue(_timeContext);
        }
    }

    internal sealed class TimeRangeContextQuery : SingleValueQuery
    {
        private readonly AFTimeRange _timeContext;
        /// <summary>
        /// Same lazy caching as in SingleTimeContextQuery: it is converted once on first read and
        /// then reused.
        /// </summary>
        private object _boxedValue;

        public TimeRangeContextQuery(AFTimeRange timeContext)
        {
            _timeContext = timeContext;
        }

        public override object TimeContext
        {
            get
            {
                if (object.ReferenceEquals(_boxedValue, null))
                {
                    _boxedValue = _timeContext;
                }

                return _boxedValue;
            }
        }

        /// <summary>
        /// A range reports errors at its end, so a range from T1 to T2 stamps failures at T2.
        /// </summary>
        public override AFTime ErrorTimeStamp => _timeContext.EndTime;

        [SuppressMessage("Microsoft.Security", "CA2122:DoNotIndirectlyExposeMethodsWithLinkDemands")]
        public override bool TryGetCachedValueForAttribute(AFAttribute attribute, AFDataProvider inputProvider, out AFValue value)
        {
            return inputProvider.TryGetCachedValueForAttribute(attribute, _timeContext, out value);
        }

        [SuppressMessage("Microsoft.Security", "CA2114:MethodSecurityShouldBeASupersetOfType"),
         SuppressMessage("Microsoft.Security", "CA2122:DoNotIndirectlyExposeMethodsWithLinkDemands")]
        public override AFValues GetValueForAttributes(AFAttributeList attributes)
        {
            // Reads the whole list over the range in one call.
            return attributes.GetValue(_timeContext);
        }
    }
}
