using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading;
using System.Threading.Tasks;
using OSIsoft.AF.Asset;
using OSIsoft.AF.Diagnostics;
using OSIsoft.AF.Time;
using OSIsoft.AF.UnitsOfMeasure;

namespace OSIsoft.AF.Data.Query
{
    /// <summary>
    /// Query used for a variety of single time RDA callbacks (Snapshot, PIAFAsync, etc).
    /// </summary>
    internal abstract class RdaSingleTimeQuery : SingleTimeContextQuery, IAFDataReferenceQuery<AFValue>, IErrorPackager<AFValue>, IAFDataReferenceQueryWithInputs<AFValue>
    {
        #region Abstract Methods

        /// <summary>
        /// Data method the data reference must support; checked before every source query.
        /// </summary>
        public abstract AFDataMethods RequiredDataMethod { get; }

        public abstract AFAttributeList.ListRetrievalMode ListRetrievalMode { get; }

        /// <summary>
        /// Overload without a UOM; the public override converts whatever it returns.
        /// </summary>
        protected abstract bool TryGetCachedValueForAttribute(AFAttribute attribute, AFDataProvider inputProvider, out AFValue value);

        public abstract AFValue QueryInternalValue(AFAttribute attribute, UOM desiredUOM);

        protected abstract bool QueryWithInputProvider(InputsAndValues inputsAndValues);

        protected abstract AFValue QuerySourceDataReference(AFDataReference dataReference, AFAttributeList inputAttributes, AFValues inputValues);

        protected abstract Task<AFValue> QuerySourceDataReferenceAsync(AFDataReference dataReference, AFAttributeList inputAttributes, AFValues inputValues, CancellationToken cancellationToken);

        #endregion

        #region Constructor

        /// <summary>
        /// The time context is passed to the base and defines the single time of this query.
        /// </summary>
        protected RdaSingleTimeQuery(AFTime timeContext) : base(timeContext)
        {
        }

        #endregion

        #region IAFDataReferenceQuery<T> Members

        /// <remarks>
        /// Gets a cached value for the attribute and converts it to the desired unit of measure.
        /// </remarks>
        public sealed override bool TryGetCachedValueForAttribute(AFAttribute attribute, UOM desiredUOM, AFDataProvider inputProvider, out AFValue value)
        {
            // A cached value is converted to the desired UOM before it is returned; on a miss
            // value keeps whatever the overload set.
            if (TryGetCachedValueForAttribute(attribute, inputProvider, out value))
            {
                AFValueConverter.UpdateForAttribute(value, attribute, desiredUOM, false, false);
                return true;
            }

            return false;
        }

        /// <summary>
        /// Delegate this to the ultimate concrete type that is derived from this type.
        /// </summary>
        /// <inheritdoc />
        public override AFDataMethods QueryDataMethod
        {
            get 
            {
                return this.RequiredDataMethod;
            }
        }

        /// <inheritdoc />
        public override AFValues GetValueForInputAttributes(AFAttributeList attributes)
        {
            // Inputs are read as recorded values with the input query, which is this query unless
            // GetInputQuery is overridden.
            return attributes.GetRecordedValue(this.GetInputQuery());
        }

        /// <inheritdoc />
        public Task<AFValues> GetValueForInputAttributesAsync(AFAttributeList attributes, CancellationToken cancellationToken)
        {
            return attributes.ListGetValueAsync(this.GetInputQuery(), cancellationToken);
        }

        /// <summary>
        /// Returns the input query for the given triggering inputs; none by default.
        /// </summary>
        /// <returns></returns>
        public virtual RdaSingleTimeQuery GetInputQueryForTriggeringInputs(IEnumerable<AFValue> triggeringInputValues)
        {
            // Null means no input query is defined for triggering inputs.
            return null;
        }

        #endregion

        #region IAFDataReferenceQueryWithInputs<AFValue> Members

        /// <inheritdoc />
        public AFValue QuerySourceDataReference(AFAttribute attribute, AFDataReference dataReference, AFDataProvider inputProvider, UOM desiredUOM)
        {
            if (attribute == null) { throw new ArgumentNullException("attribute"); }
            if (dataReference == null) { throw new ArgumentNullException("dataReference"); }

            // find all of the inputs both static and dynamic for this attribute.  We also need to support the "aggregate data provider" case
            // where a caller can provide input attributes in the attribute that they didn't *expect* to be there.
            AttributeDependencies attributeAllInputs = attribute.GetAllInputs();
            // Only calculated attributes gather input values; an Error input type is thrown, and
            // direct or unknown types use no inputs.
            InputsAndValues inputsAndValues;
            switch (attributeAllInputs.InputType)
            {
                case AttributeInputType.Calculation:
                    inputsAndValues = AFDataReferenceInputCalculator.GetInputValues(attribute, attributeAllInputs, this, inputProvider, true);
                    break;
                case AttributeInputType.Error:
                    throw attributeAllInputs.Error;
                case AttributeInputType.Direct:
                default:
                    inputsAndValues = InputsAndValues.None;
                    break;
            }

            AFValue result;
            // When the concrete query asks for it, the input provider is installed for this thread
            // only while the source is queried and is restored when the using block disposes.
            if (QueryWithInputProvider(inputsAndValues))
            {
                using (AFDataProvider.SetThreadDataProvider(inputProvider))
                {
                    result = QuerySourceDataReference(attribute, dataReference, inputsAndValues.InputAttributes, inputsAndValues.InputValues, desiredUOM);
                }
            }
            else
            {
                result = QuerySourceDataReference(attribute, dataReference, inputsAndValues.InputAttributes, inputsAndValues.InputValues, desiredUOM);
            }

            return result;
        }

        /// <inheritdoc />
        public async Task<AFValue> QuerySourceDataReferenceAsync(AFAttribute attribute, AFDataReference dataReference, AFDataProvider inputProvider, UOM desiredUOM, CancellationToken cancellationToken)
        {
            if (attribute == null) { throw new ArgumentNullException("attribute"); }
            if (dataReference == null) { throw new ArgumentNullException("dataReference"); }

            AttributeDependencies allInputs = attribute.GetAllInputs();
            InputsAndValues inputsAndValues;
            switch (allInputs.InputType)
            {
                case AttributeInputType.Calculation:
                    // ConfigureAwait(false) avoids resuming on the caller's context; this matches
                    // the rest of the async path.
                    inputsAndValues = await AFDataReferenceInputCalculator.GetInputValuesAsync(attribute, allInputs, this, inputProvider, true, cancellationToken).ConfigureAwait(false);
                    break;
                case AttributeInputType.Error:
                    throw allInputs.Error;
                case AttributeInputType.Direct:
                default:
                    inputsAndValues = InputsAndValues.None;
                    break;
            }

            AFValue result;
            // After an await the query may resume on another thread, so the thread-scoped provider
            // is set only while the source query is started and is restored on this thread before the await.
            if (QueryWithInputProvider(inputsAndValues))
            {
                Task<AFValue> sourceTask;
                using (AFDataProvider.SetThreadDataProvider(inputProvider))
                {
                    sourceTask = QuerySourceDataReferenceAsync(attribute, dataReference, inputsAndValues.InputAttributes, inputsAndValues.InputValues, desiredUOM, cancellationToken);
                }
                result = await sourceTask.ConfigureAwait(false);
            }
            else
            {
                result = await QuerySourceDataReferenceAsync(attribute, dataReference, inputsAndValues.InputAttributes, inputsAndValues.InputValues, desiredUOM, cancellationToken).ConfigureAwait(false);
            }

            return result;
        }

        /// <inheritdoc />
        public AFValue QuerySourceDataReference(AFAttribute attribute, AFDataReference dataReference, AFAttributeList inputAttributes, AFValues inputValues, UOM desiredUOM)
        {
            // Throws before any query if the data reference lacks the required data method.
            dataReference.CheckDataMethodSupport(this.RequiredDataMethod);

            AFValue result = this.QuerySourceDataReference(dataReference, inputAttributes, inputValues);
            // Post-processing runs before UOM conversion, so it sees the value in source units.
            this.PostProcessResult(result);
            AFValueConverter.UpdateForAttribute(result, attribute, desiredUOM, true, true);
            return result;
        }

        /// <inheritdoc />
        public async Task<AFValue> QuerySourceDataReferenceAsync(AFAttribute attribute, AFDataReference dataReference, AFAttributeList inputAttributes, AFValues inputValues, UOM desiredUOM, CancellationToken cancellationToken)
        {
            // With no emulation scheduler the data reference itself must support asynchronous
            // calls; with one, only the required data method is checked.
            if (AFGlobalSettings.TaskSchedulerForAsyncEmulation == null)
            {
                //Without an async emulation scheduler the data reference must support asynchronous calls itself
                dataReference.CheckDataMethodSupport(this.RequiredDataMethod | AFDataMethods.Asynchronous);
            }
            else
            {
                //Async emulation is available, so the Asynchronous capability is not required
                dataReference.CheckDataMethodSupport(this.RequiredDataMethod);
            }
            AFValue result = await this.QuerySourceDataReferenceAsync(dataReference, inputAttributes, inputValues, cancellationToken).ConfigureAwait(false);
            this.PostProcessResult(result);
            // UOM conversion happens last, as in the synchronous path.
            AFValueConverter.UpdateForAttribute(result, attribute, desiredUOM, true, true);
            return result;
        }
        #endregion

        #region Private methods
        /// <summary>
        /// Returns the query used to retrieve the values of input attributes.
        /// </summary>
        /// <returns></returns>
        protected virtual RdaSingleTimeQuery GetInputQuery() { return this; }
        #endregion
    }
}
