/*
 * Base for queries that resolve one value per attribute. Subclasses supply the time context, error
 * timestamp and cache lookup, while this class drives execution through the executable-query
 * interface. Each execute entry point fetches a raw value from a data reference, a calculation or
 * the attribute's static value, lets PostProcessResult adjust it in place, then passes it through
 * the unit converter. Data-reference cache lookups and source reads share the same case and time
 * context helpers, so changing GetTimeContextForCall in a subclass changes both.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using OSIsoft.AF.Analysis;
using OSIsoft.AF.Asset;
using OSIsoft.AF.EventFrame;
using OSIsoft.AF.UnitsOfMeasure;
using OSIsoft.AF.Time;

namespace OSIsoft.AF.Data.Query
{
    // Design: one IDataQuery object per entire "recursive branch" of a calculation
    internal abstract class SingleValueQuery : IErrorPackager<AFValue>, IErrorValuePackager<AFValue>, IExecutableDataQuery<AFValue>, IDataQuery<AFValue>, IEquatable<IDataQuery<AFValue>>
    {
        public virtual AFDataMethods QueryDataMethod => AFDataMethods.None;
        
        public abstract bool IsTimeContextUnspecified { get; }

        public abstract bool IsTimeRange { get; }

        public abstract AFTime ErrorTimeStamp { get; }
        
        /// <summary>
        /// When overridden to true, excluded-attribute errors are stamped with the attribute's
        /// default timestamp, falling back to MaxValue when that lookup yields null, instead of
        /// ErrorTimeStamp.
        /// </summary>
        protected virtual bool ContextlessErrorsAtDefaultTimestamp => false;

        AFValue IExecutableDataQuery<AFValue>.CreateErrorValue(AFAttribute attribute, Exception error, DataErrorType errorType)
        {
            // Deleted attributes always get an error at MinValue regardless of the query; excluded
            // ones get a Bad value built from the error; any other error type goes to
            // PackageError.
            if (errorType == DataErrorType.AttributeDeleted)
                return ErrorValuePackager.CreateAttributeDeletedErrorValue(attribute, AFTime.MinValue);
            if (errorType == DataErrorType.AttributeExcluded)
                return new AFValue(attribute, error, ContextlessErrorsAtDefaultTimestamp ? attribute?.DefaultTimestamp ?? AFTime.MaxValue : ErrorTimeStamp, uom: null, status: AFValueStatus.Bad);
            return PackageError(attribute, error);
        }
        public abstract AFTime? ExplicitTimeStamp { get; }

        public abstract AFTime QueryTime { get; }

        public bool TryGetCachedValueForDataReference(AFDataReference dataReference, AFDataProvider dataProvider, out AFValue value)
        {
            // Cleared first so every early return leaves the out value null.
            value = null;
            IAFDataProvider publicProvider = dataProvider?.GetPublicDataProvider();
            // With no public provider or no data reference there is nothing to ask, so this
            // reports a miss instead of throwing.
            if (publicProvider == null)
                return false;

            if (dataReference == null)
                return false;

            // The provider is asked with the same case context and time context (ranges allowed)
            // that ExecuteQueryForSource passes to GetValue.
            if (dataReference.TryGetValueFromDataProvider(GetCaseContextForCall(), GetTimeContextForCall(dataReference.SupportedContexts, true), publicProvider, out value))
            {
                //Some data reference classes can return results in different uoms than desired (for instance, a PI Point could return a value in a different UoM than what the PI Point has configured as it's UoM)
                //so we need to run any conversion logic required to get it into the right UoM before we place it in a calculation.
                AFValueConverter.UpdateForAttribute(value, dataReference.Attribute, null, true, false);
                return true;
            }
            // The out argument may have been assigned during a miss, so it is reset to keep misses
            // returning null.
            value = null;
            return false;
        }
        public abstract bool TryGetCachedValueForAttribute(AFAttribute attribute, UOM desiredUOM, AFDataProvider inputProvider, out AFValue value);

        public AFValue ComputeInputValue(AFAttribute calculatedInput, AFAttributeList inputAttributes, AFValues inputValues)
        {
            // Passes this query together with the inputs and null for the other arguments.
            return calculatedInput.GetValueFromDataReference(null, this, inputAttributes, inputValues, null);
        }

        public abstract AFValues GetValueForInputAttributes(AFAttributeList attributes);

        public abstract object GetTimeContextForCall(AFDataReferenceContext dataReferenceContexts, bool allowTimeRange);

        /// <summary>
        /// Null unless a subclass overrides it; this null reaches every data-reference call made
        /// here.
        /// </summary>
        protected virtual AFCase GetCaseContextForCall() => null;

        public AFValue PackageError(AFAttribute attribute, Exception ex)
        {
            // Errors are stamped at ErrorTimeStamp, for example the end of the range for a range
            // query, marked Bad and given no unit.
            return new AFValue(attribute, ex, ErrorTimeStamp, null, OSIsoft.AF.Asset.AFValueStatus.Bad);
        }

        public AFValue PackageErrorValue(AFValue value)
        {
            return value;
        }

        public virtual bool TryGetQueryDate(out AFTime queryDate)
        {
            // Always succeeds; for a query with no time context the date is MaxValue.
            queryDate = QueryTime;
            return true;
        }

        protected virtual void PostProcessResult(AFValue result) {   }
        
        protected virtual AFValue ExecuteQueryForSource(AFDataReference dataReference)
        {
            // When the time context is unspecified and this is an event frame context query,
            // an event frame with captured values answers from its captured value.
            if (IsTimeContextUnspecified && this is EventFrameContextQuery)
            {
                if (dataReference.Attribute?.Element is AFEventFrame eventFrame && eventFrame.AreValuesCaptured)
                {
                    return dataReference.Attribute.GetInternalAFValue();
                }
            }

            // Time ranges are allowed here, so a reference that supports them can receive the
            // whole range.
            object timeContext = GetTimeContextForCall(dataReference.SupportedContexts, true);

            return dataReference.GetValue(GetCaseContextForCall(), timeContext, null, null);
        }

        private AFValue ExecuteQueryForCalculation(AFDataReference dataReference, AFAttributeList inputAttributes, IEnumerable<AFValue> inputValues)
        {
            // Copies the inputs into an AFValues sized to the attribute count so the overridable
            // overload gets the concrete list; inputAttributes is dereferenced for that count, so
            // it must not be null.
            AFValues newInputValues = new AFValues(inputAttributes.Count);
            foreach (AFValue newInputValue in inputValues)
            {
                newInputValues.Add(newInputValue);
            }
            return ExecuteQueryForCalculation(dataReference, inputAttributes, newInputValues);
        }

        protected virtual AFValue ExecuteQueryForCalculation(AFDataReference dataReference, AFAttributeList inputAttributes, AFValues inputValues)
        {
            object timeContext = GetTimeContextForCall(dataReference.SupportedContexts, true);

            return dataReference.GetValue(GetCaseContextForCall(), timeContext, inputAttributes, inputValues);
        }

        /// <summary>
        /// The default redirections all return this same instance, so a recursive branch keeps one
        /// query unless a subclass narrows it.
        /// </summary>
        public virtual IDataQuery<AFValue> GetQueryForAttribute(AFAttribute attributeRequestingInput)
        {
            return this;
        }

        public virtual IDataQuery<AFValue> GetQueryForDataReference(AFDataReference dataReference)
        {
            return this;
        }

        public virtual IDataQuery<AFValue> GetQueryForCalculationInputs(AFDataReference calculationDataReference)
        {
            return this;
        }

        public virtual bool Equals(SingleValueQuery other)
        {
            // Reference equality unless a subclass compares its own fields.
            return other == this;
        }

        /// <summary>
        /// Single-value bulk reads are never paged.
        /// </summary>
        bool IExecutableDataQuery<AFValue>.BulkRequiresPaging => false;

        IExecutableDataQuery<AFValue> IDataQuery<AFValue>.GetExecutableQuery()
        {
            return this;
        }
        
        public virtual IAsyncExecutableDataQuery<AFValue> GetAsyncExecutableQuery()
        {
            // Null means this query has no async execution path unless a subclass provides one.
            return null;
        }

        IList<AFValue> IExecutableDataQuery<AFValue>.ExecuteBulkQueryForSource(IList<AFAttribute> attributeList, object pagingConfiguration)
        {
            // Bulk reads go through the attribute list's multi-value call with this query; the
            // paging configuration is not used.
            return AFAttributeList.GetMultipleValues(attributeList, null, this);
        }

        AFValue IExecutableDataQuery<AFValue>.ExecuteQueryForSource(AFAttribute attribute, AFDataReference dataReference, UOM desiredUOM)
        {
            AFValue ret = ExecuteQueryForSource(dataReference);
            PostProcessResult(ret);
            // The order is fetch, post-process in place, then convert; only this source path
            // passes a data reference, which sets the converter's source-unit flag.
            return UpdateResult(ret, attribute, desiredUOM, dataReference);
        }
        AFValue IExecutableDataQuery<AFValue>.ExecuteQueryForCalculation(AFAttribute attribute, AFDataReference dataReference, UOM desiredUOM, AFAttributeList inputAttributes, IEnumerable<AFValue> inputValues, AFDataProvider inputProvider)
        {
            AFValue ret = ExecuteQueryForCalculation(dataReference, inputAttributes, inputValues);
            PostProcessResult(ret);
            // No data reference is passed, so the source-unit flag is false for calculated
            // results.
            return UpdateResult(ret, attribute, desiredUOM, null);
        }

        AFValue IExecutableDataQuery<AFValue>.ExecuteQueryForStaticAttribute(AFAttribute attribute, UOM desiredUOM)
        {
            // A static attribute reads its own stored value but still gets the same
            // post-processing and unit conversion.
            AFValue ret = attribute.GetInternalAFValue();
            PostProcessResult(ret);
            return UpdateResult(ret, attribute, desiredUOM, null);
        }

        AFValue IExecutableDataQuery<AFValue>.GetExcludedValue(AFAttribute attribute)
        {
            // Uses ExplicitTimeStamp, which is null for range queries and queries without a time
            // context.
            return attribute.GetExcludedValue(ExplicitTimeStamp);
        }

        public AFValue UpdateResult(AFValue value, AFAttribute attribute, UOM desiredUOM, AFDataReference dataReferenceForSourceUOM)
        {
            return AFValueConverter.GetUpdatedValueForAttribute(this, value, attribute, desiredUOM, true, dataReferenceForSourceUOM != null);
        }

        bool IEquatable<IDataQuery<AFValue>>.Equals(IDataQuery<AFValue> other)
        {
            // A non-SingleValueQuery becomes null here, and the base Equals then answers false.
            return Equals(other as SingleValueQuery);
        }
    }
}
