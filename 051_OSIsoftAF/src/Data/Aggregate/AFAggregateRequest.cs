using System;

namespace OSIsoft.AF.Data.Aggregate
{
    /// <summary>
    /// A request for an aggregate (a summary, a grouping, a binning) computed over the items a
    /// search finds; see <see cref="AFAggregateResultCollection"/> for the results.
    /// </summary>
    public abstract class AFAggregateRequest
    {
        /// <summary>
        /// The field is stored as given; the concrete requests reject a null field.
        /// </summary>
        internal AFAggregateRequest(string field)
        {
            Field = field;
        }

        /// <summary>
        /// Retrieves the name of the field (object property or attribute) the request aggregates.
        /// </summary>
        public string Field { get; }

        /// <summary>
        /// Retrieves a localized, human-readable description of the request.
        /// </summary>
        public abstract string Description { get; }

        /// <summary>
        /// Retrieves the request performed on the items of each partition, or null.
        /// </summary>
        public virtual AFAggregateRequest SubAggregate => null;

        /// <summary>
        /// Registers the fields, summaries and partitionings the request needs.
        /// </summary>
        internal abstract void AddToBuilder(IAggregateBuilder aggregateBuilder);

        /// <summary>
        /// Builds the result of the request from the aggregate of the items.
        /// </summary>
        internal abstract AFAggregateResult ExtractResult(IAggregateResult aggregateResult);

        /// <summary>
        /// Builds a result of the request that carries an error instead of values.
        /// </summary>
        internal abstract AFAggregateResult CreateErrorResult(Exception error);

        /// <summary>
        /// Gets the <see cref="Description"/>.
        /// </summary>
        public override string ToString()
        {
            return Description;
        }
    }

    /// <summary>
    /// A request whose result is of type <typeparamref name="TResult"/>; lets
    /// <see cref="AFAggregateResultCollection.GetResult(AFSummaryRequest)"/> and its overloads give
    /// the result typed.
    /// </summary>
    /// <typeparam name="TResult">The type of the result.</typeparam>
    public interface IAFRequest<out TResult> where TResult : AFAggregateResult
    {
    }
}
