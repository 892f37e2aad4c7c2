/*
 * Base for visitors that turn each node of an input walk into an EvaluationInput and hand it to
 * RegisterInput. RegisterInput's return type, chosen by the subclass, serves as the node's
 * identifier. Static, excluded, cached, error, cycle and invalid-context nodes become values here,
 * while sources, calculations, registration and result extraction are left to subclasses. The
 * explicit interface members forward to the protected abstract ones, so callers visit through
 * IInputVisitor or IAsyncInputVisitor and read results through the extractor interfaces.
 */
using OSIsoft.AF.Asset;
using System;
using System.Collections.Generic;
using System.Diagnostics.CodeAnalysis;
using System.Threading;
using System.Threading.Tasks;

namespace OSIsoft.AF.Data
{
    internal abstract class InputEvaluatingVisitor<TIdentifier, TValue> : IInputVisitor<TIdentifier, TValue>, IVisitorResultExtractor<TIdentifier, TValue>, IAsyncVisitorResultExtractor<TIdentifier, TValue>, IAsyncInputVisitor<TIdentifier, TValue>
         where TValue : class
    {
        /// <summary>
        /// May return a placeholder whose value is filled in later by PrepareResults.
        /// </summary>
        protected abstract EvaluationInput<TValue> VisitSource(AFAttribute attribute, IExecutableDataQuery<TValue> query, AFDataReference dataReference);

        /// <summary>
        /// inputIds are the identifiers returned by RegisterInput for the calculation's inputs.
        /// </summary>
        protected abstract EvaluationInput<TValue> VisitCalculation(ICalculationParameters<TValue> calculationParameters, TIdentifier[] inputIds);

        /// <summary>
        /// Stores or wraps the input and returns the identifier that is later passed to GetResult.
        /// </summary>
        protected abstract TIdentifier RegisterInput(EvaluationInput<TValue> input);

        protected abstract void PrepareResults(object pagingConfiguration);

        protected abstract TValue GetResult(TIdentifier indexToEvaluate);

        /* Async */

        protected abstract EvaluationInput<TValue> VisitSourceAsync(AFAttribute attribute, IAsyncExecutableDataQuery<TValue> query, AFDataReference dataReference, CancellationToken cancellationToken);

        protected abstract Task PrepareResultsAsync(CancellationToken cancellationToken);

        [SuppressMessage("Microsoft.Usage", "CA1801:ReviewUnusedParameters", MessageId = "2#")]
        protected abstract Task<TValue> GetResultAsync(TIdentifier identifier, CancellationToken cancellationToken);

        bool IInputVisitor<TIdentifier, TValue>.IsCompleted => false;

        TIdentifier IInputVisitor<TIdentifier, TValue>.VisitNoDataReference(AFAttribute attribute, IExecutableDataQuery<TValue> query)
        {
            TValue result = query.ExecuteQueryForStaticAttribute(attribute, null);
            EvaluationInput<TValue> input = EvaluationInput<TValue>.FromValue(result);
            return RegisterInput(input);
        }

        TIdentifier IInputVisitor<TIdentifier, TValue>.VisitExcluded(AFAttribute attribute, IExecutableDataQuery<TValue> query)
        {
            TValue result = query.GetExcludedValue(attribute);
            EvaluationInput<TValue> input = EvaluationInput<TValue>.FromValue(result);
            return RegisterInput(input);
        }

        TIdentifier IInputVisitor<TIdentifier, TValue>.VisitCachedValue(AFAttribute attribute, IExecutableDataQuery<TValue> query, TValue cachedValue)
        {
            EvaluationInput<TValue> input = EvaluationInput<TValue>.FromValue(cachedValue);
            return RegisterInput(input);
        }

        TIdentifier IInputVisitor<TIdentifier, TValue>.VisitSourceDataReference(AFAttribute attribute, IExecutableDataQuery<TValue> query, AFDataReference dataReference)
        {
            // Any exception from the subclass's source read becomes an Unspecified error value, so
            // one failing source does not stop the walk over the others.
            try
            {
                EvaluationInput<TValue> input = VisitSource(attribute, query, dataReference);
                return RegisterInput(input);
            }
            catch (Exception ex)
            {
                TValue errorValue = query.CreateErrorValue(attribute, ex, DataErrorType.Unspecified);
                EvaluationInput<TValue> input = EvaluationInput<TValue>.FromValue(errorValue);
                return RegisterInput(input);
            }
        }

        /// <summary>
        /// Unlike the other visits, this one is public; the error type passed in is carried onto
        /// the error value.
        /// </summary>
        public TIdentifier VisitError(AFAttribute attribute, IExecutableDataQuery<TValue> query, IErrorSource errorSource, DataErrorType errorType)
        {
            TValue error = query.CreateErrorValue(attribute, errorSource.GetError(), errorType);
            EvaluationInput<TValue> input = EvaluationInput<TValue>.FromValue(error);
            return RegisterInput(input);
        }

        TIdentifier IInputVisitor<TIdentifier, TValue>.VisitCycle(AFAttribute attribute, IExecutableDataQuery<TValue> query, IErrorSource errorSource, IEnumerable<AFAttribute> cyclePath)
        {
            // The query may be null here, in which case the cycle registers a null value instead
            // of an error value.
            TValue errorValue = query?.CreateErrorValue(attribute, errorSource.GetError(), DataErrorType.CircularReference) ?? default(TValue);
            EvaluationInput<TValue> input = EvaluationInput<TValue>.FromValue(errorValue);
            return RegisterInput(input);
        }

        TIdentifier IInputVisitor<TIdentifier, TValue>.VisitInvalidContext(AFAttribute attribute, IExecutableDataQuery<TValue> query, AFAttribute invalidAttribute)
        {
            // The NoData state is stamped on the invalid attribute, not on the visited one, at the
            // query's time, and then wrapped by PackageErrorValue.
            AFValue noData = AFValue.CreateSystemStateValue(invalidAttribute, AFSystemStateCode.NoData, query.QueryTime);
            EvaluationInput<TValue> input = EvaluationInput<TValue>.FromValue(query.PackageErrorValue(noData));
            return RegisterInput(input);
        }

        /// <summary>
        /// Calculations go through the same registration as every other node, so identifiers follow
        /// visit order.
        /// </summary>
        TIdentifier IInputVisitor<TIdentifier, TValue>.VisitCalculation(ICalculationParameters<TValue> calculationParameters, TIdentifier[] inputIds)
        {
            EvaluationInput<TValue> input = VisitCalculation(calculationParameters, inputIds);
            return RegisterInput(input);
        }

        void IVisitorResultExtractor<TIdentifier, TValue>.PrepareResults(object pagingConfiguration)
        {
            PrepareResults(pagingConfiguration);
        }

        TValue IVisitorResultExtractor<TIdentifier, TValue>.GetResult(TIdentifier indexToEvaluate)
        {
            return GetResult(indexToEvaluate);
        }

        /* Async */

        TIdentifier IAsyncInputVisitor<TIdentifier, TValue>.VisitSourceDataReferenceAsync(AFAttribute attribute, IAsyncExecutableDataQuery<TValue> query, AFDataReference dataReference, CancellationToken cancellationToken)
        {
            // Cancellation is checked before starting. Unlike the synchronous source visit,
            // exceptions from VisitSourceAsync are not turned into error values.
            cancellationToken.ThrowIfCancellationRequested();

            EvaluationInput<TValue> input = VisitSourceAsync(attribute, query, dataReference, cancellationToken);
            return RegisterInput(input);
        }

        Task IAsyncVisitorResultExtractor<TIdentifier, TValue>.PrepareResultsAsync(CancellationToken cancellationToken)
        {
            return PrepareResultsAsync(cancellationToken);
        }

        Task<TValue> IAsyncVisitorResultExtractor<TIdentifier, TValue>.GetResultAsync(TIdentifier identifier, CancellationToken cancellationToken)
        {
            return GetResultAsync(identifier, cancellationToken);
        }
    }
}
