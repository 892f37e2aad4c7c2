/*
 * Lets one executable data query be reused with a fixed unit of measure. WithDesiredUOM wraps a
 * query in DataQueryWithDefaultUOM. The wrapper forwards each member to the inner query, but swaps
 * the unit argument of execution, cache and result-update calls for its own. The two extension
 * methods run a query for a source or a calculation and pass the raw value through UpdateResult.
 * If either step throws, they return the query's packaged error value instead of throwing.
 * Attribute- and data-reference-specific queries are rewrapped so they keep the override;
 * calculation-input queries come back unwrapped.
 */
using OSIsoft.AF.Asset;
using OSIsoft.AF.Time;
using OSIsoft.AF.UnitsOfMeasure;
using System;
using System.Collections.Generic;

namespace OSIsoft.AF.Data
{
    internal static class DataQueryExtensions
    {
        public static IExecutableDataQuery<T> WithDesiredUOM<T>(this IExecutableDataQuery<T> query, UOM desiredUOM)
        {
            // A null unit returns the query unchanged, so callers may pass an optional unit
            // without checking. Any other unit makes a new wrapper on each call.
            if (desiredUOM == null)
                return query;
            return new DataQueryWithDefaultUOM<T>(query, desiredUOM);
        }

        /// <summary>
        /// Executes the query and returns an object of type T.
        /// Handles possible exceptions.
        /// </summary>
        public static TValue ExecuteQueryForSource<TValue>(this IExecutableDataQuery<TValue> query, AFAttribute attribute, AFDataReference dataReference, UOM desiredUOM)
        {
            try
            {
                // Execution and UpdateResult both sit inside the try, so an exception from either
                // becomes the query's error value. Callers get a TValue back instead of an
                // exception from these steps.
                var value = query.ExecuteQueryForSource(attribute, dataReference, desiredUOM);
                // UpdateResult receives the same attribute, unit and data reference used for
                // execution.
                value = query.UpdateResult(value, attribute, desiredUOM, dataReference);

                return value;
            }
            catch (Exception ex)
            {
                return query.PackageError(attribute, ex);
            }
        }

        /// <summary>
        /// Executes the query and returns an object of type T.
        /// Handles possible exceptions.
        /// </summary>
        public static TValue ExecuteQueryForCalculation<TValue>(this IExecutableDataQuery<TValue> query, AFAttribute attribute, AFDataReference dataReference, AFAttributeList inputAttributes, IEnumerable<TValue> inputValues, AFDataProvider inputProvider, UOM desiredUOM)
        {
            try
            {
                // Same pattern as for sources. Note that the inner method takes the desired unit
                // before the input attributes, values and provider, which is a different order
                // from this method's own parameters.
                var value = query.ExecuteQueryForCalculation(attribute, dataReference, desiredUOM, inputAttributes, inputValues, inputProvider);
                value = query.UpdateResult(value, attribute, desiredUOM, dataReference);

                return value;
            }
            catch (Exception ex)
            {
                return query.PackageError(attribute, ex);
            }
        }
    }

    /// <summary>
    /// This class wraps an existing data query, overriding 
    /// the ExecuteQueryForCalculation and ExecuteQueryForSource methods to always
    /// use a different uom than was passed in.  This allows multiple aggregates
    /// to produce in different uoms without requiring numerous queries.
    /// </summary>
    internal class DataQueryWithDefaultUOM<T> : IExecutableDataQuery<T>, IAsyncExecutableDataQuery<T>
    {
        /// <summary>
        /// The inner query that does all the real work; the constructor ensures it is never null.
        /// </summary>
        private readonly IExecutableDataQuery<T> _query;
        /// <summary>
        /// The unit that replaces whatever unit callers pass in; the constructor ensures it is
        /// never null.
        /// </summary>
        private readonly UOM _desiredUOM;

        public DataQueryWithDefaultUOM(IExecutableDataQuery<T> query, UOM desiredUOM)
        {
            if (query == null)
                throw new ArgumentNullException(nameof(query));

            if (desiredUOM == null)
                throw new ArgumentNullException(nameof(desiredUOM));

            _query = query;
            _desiredUOM = desiredUOM;
        }

        public AFDataMethods QueryDataMethod
        {
            get { return _query.QueryDataMethod; }
        }

        public bool Equals(IDataQuery<T> other)
        {
            var asThis = other as DataQueryWithDefaultUOM<T>;
            if (asThis == null)
                return false;

            // Equal only when both wrappers hold the same unit (by ==) and equal inner queries. A
            // wrapper never equals an unwrapped query, not even the one it wraps.
            return asThis._desiredUOM == _desiredUOM && _query.Equals(asThis._query);
        }

        public IDataQuery<T> GetQueryForAttribute(AFAttribute attribute)
        {
            // The inner query may return itself when no attribute-specific query is needed. In
            // that case this wrapper is reused; otherwise the new query is wrapped with the same
            // unit.
            var impl = _query.GetQueryForAttribute(attribute).GetExecutableQuery();
            if (impl == _query)
                return this;

            return new DataQueryWithDefaultUOM<T>(impl, _desiredUOM);
        }

        public IDataQuery<T> GetQueryForDataReference(AFDataReference dataReference)
        {
            // The reference-specific query is wrapped, keeping the UOM override.
            var impl = _query.GetQueryForDataReference(dataReference).GetExecutableQuery();
            // As with attributes, an unchanged inner query returns this wrapper, so the override
            // is kept either way.
            if (impl == _query)
                return this;

            return new DataQueryWithDefaultUOM<T>(impl, _desiredUOM);
        }

        public IDataQuery<T> GetQueryForCalculationInputs(AFDataReference calculationDataReference)
        {
            // Not wrapped, so queries for calculation inputs use the units passed to them rather
            // than the override.
            return _query.GetQueryForCalculationInputs(calculationDataReference);
        }

        public IExecutableDataQuery<T> GetExecutableQuery()
        {
            // The wrapper itself is executable; returning it instead of the inner query keeps the
            // override in effect.
            return this;
        }

        public bool TryGetQueryDate(out AFTime queryDate)
        {
            return _query.TryGetQueryDate(out queryDate);
        }

        public bool BulkRequiresPaging
        {
            get { return _query.BulkRequiresPaging; }
        }

        public AFTime QueryTime
        {
            get { return _query.QueryTime; }
        }

        public T CreateErrorValue(AFAttribute attribute, Exception error, DataErrorType errorType)
        {
            return _query.CreateErrorValue(attribute, error, errorType);
        }

        public bool TryGetCachedValueForAttribute(AFAttribute attribute, UOM ignored, AFDataProvider dataProvider, out T cachedValue)
        {
            // The cache is searched under the override unit, the same unit that execution uses.
            return _query.TryGetCachedValueForAttribute(attribute, _desiredUOM, dataProvider, out cachedValue);
        }

        public bool TryGetCachedValueForDataReference(AFDataReference dataReference, AFDataProvider dataProvider, out T cachedValue)
        {
            // Data-reference lookups and bulk source queries take no unit, so the override does
            // not affect them.
            return _query.TryGetCachedValueForDataReference(dataReference, dataProvider, out cachedValue);
        }

        public IList<T> ExecuteBulkQueryForSource(IList<AFAttribute> attributeList, object pagingConfiguration)
        {
            return _query.ExecuteBulkQueryForSource(attributeList, pagingConfiguration);
        }

        public T ExecuteQueryForSource(AFAttribute attribute, AFDataReference dataReference, UOM ignored)
        {
            // The unit argument is discarded and _desiredUOM is sent instead; the same applies to
            // every parameter named ignored.
            return _query.ExecuteQueryForSource(attribute, dataReference, _desiredUOM);
        }

        public T ExecuteQueryForCalculation(AFAttribute attribute, AFDataReference dataReference, UOM ignored, AFAttributeList inputAttributes, IEnumerable<T> inputValues, AFDataProvider inputProvider)
        {
            return _query.ExecuteQueryForCalculation(attribute, dataReference, _desiredUOM, inputAttributes, inputValues, inputProvider);
        }

        public T ExecuteQueryForStaticAttribute(AFAttribute attribute, UOM ignored)
        {
            return _query.ExecuteQueryForStaticAttribute(attribute, _desiredUOM);
        }

        public T GetExcludedValue(AFAttribute attribute)
        {
            return _query.GetExcludedValue(attribute);
        }

        public T UpdateResult(T value, AFAttribute attribute, UOM ignored, AFDataReference dataReferenceForSourceUOM)
        {
            // The result is finished in the same unit it was executed in.
            return _query.UpdateResult(value, attribute, _desiredUOM, dataReferenceForSourceUOM);
        }

        public T PackageError(AFAttribute attribute, Exception ex)
        {
            return _query.PackageError(attribute, ex);
        }

        public T PackageErrorValue(AFValue value)
        {
            return _query.PackageErrorValue(value);
        }

        public IAsyncExecutableDataQuery<T> GetAsyncExecutableQuery()
        {
            // The wrapper offers async only when the inner query does; otherwise it returns null.
            if (_query.GetAsyncExecutableQuery() != null)
                return this;
            return null;
        }

        private IAsyncExecutableDataQuery<T> UnderlyingAsyncExecutableQuery
        {
            // The inner async query is looked up again on each async call. If the inner query has
            // none, InvalidOperationException is thrown, so check GetAsyncExecutableQuery for
            // non-null before calling the async methods.
            get { return _query.GetAsyncExecutableQuery() ?? throw new InvalidOperationException(); }
        }

        public System.Threading.Tasks.Task<T> ExecuteQueryForSourceAsync(AFAttribute attribute,
            AFDataReference dataReference, UOM ignored, System.Threading.CancellationToken cancellationToken)
        {
            // Returns the inner query's own task, with the override unit substituted.
            return UnderlyingAsyncExecutableQuery.ExecuteQueryForSourceAsync(attribute, dataReference, _desiredUOM,
                cancellationToken);
        }

        public System.Threading.Tasks.Task<T> ExecuteQueryForCalculationAsync(AFAttribute attribute,
            AFDataReference dataReference, UOM ignored, AFAttributeList inputAttributes, IEnumerable<T> inputValues,
            AFDataProvider inputProvider, System.Threading.CancellationToken cancellationToken)
        {
            return UnderlyingAsyncExecutableQuery.ExecuteQueryForCalculationAsync(attribute, dataReference, _desiredUOM,
                inputAttributes, inputValues, inputProvider, cancellationToken);
        }
    }
}
