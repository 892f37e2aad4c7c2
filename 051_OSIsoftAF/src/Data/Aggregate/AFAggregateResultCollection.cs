using System;
using System.Collections;
using System.Collections.Generic;

using OSIsoft.AF.Properties;

namespace OSIsoft.AF.Data.Aggregate
{
   /// <summary>
   /// A collection of summary result objects returned by a data provider.
   /// </summary>
   public sealed class AFAggregateResultCollection : IReadOnlyList<AFAggregateResult>
   {
      private readonly AFAggregateResult[] _results;
      private readonly Exception _error;

      internal AFAggregateResultCollection(AFAggregateResult[] results, Exception error, long totalCount)
      {
         _results = results;
         _error = error;
         // TotalCount is kept apart from the array length so callers can see the full result count
         // across pages.
         TotalCount = totalCount;
      }

      /// <summary>
      /// Gets the summaries' error information. If no errors resulted, this member will be <c>null</c>.
      /// </summary>
      public Exception Error
      {
         get { return _error; }
      }

      /// <summary>
      /// Gets the total count of results.
      /// </summary>
      public long TotalCount { get; }

      /// <summary>
      /// Gets the result at the specified index.
      /// </summary>
      /// <param name="index">The index in the collection.</param>
      public AFAggregateResult this[int index]
      {
         get { return _results[index]; }
      }

      /// <summary>
      /// Gets the summary result for the specified request.
      /// </summary>
      /// <param name="request">The request for which to retrieve the result.</param>
      public AFSummaryResult GetResult(AFSummaryRequest request)
      {
         return GetResultInternal(request);
      }

      /// <summary>
      /// Gets the grouped summary result for the specified request.
      /// </summary>
      /// <typeparam name="TGroup">The type of the grouping value.</typeparam>
      /// <param name="request">The request for which to retrieve the result.</param>
      public AFGroupedResult<TGroup> GetResult<TGroup>(AFGroupingRequest<TGroup> request)
      {
         return GetResultInternal(request);
      }

      /// <summary>
      /// Gets the binned summary result for the specified request.
      /// </summary>
      /// <typeparam name="TBin">The type of the bin value.</typeparam>
      /// <param name="request">The request for which to retrieve the result.</param>
      public AFBinnedResult<TBin> GetResult<TBin>(AFBinningRequest<TBin> request)
         where TBin : IComparable<TBin>
      {
         return GetResultInternal(request);
      }

      /// <summary>
      /// Gets the compound-partitioned result for the specified request.
      /// </summary>
      /// <typeparam name="T1">The type of the first grouping value.</typeparam>
      /// <typeparam name="T2">The type of the second grouping value.</typeparam>
      /// <param name="request">The request.</param>
      public AFCompoundPartitionedResult<T1, T2> GetResult<T1, T2>(AFCompoundPartitioningRequest<T1, T2> request)
      {
         return GetResultInternal(request);
      }

      /// <summary>
      /// Gets the aggregate result for the given request.
      /// </summary>
      internal TResult GetResultInternal<TResult>(IAFRequest<TResult> request)
         where TResult : AFAggregateResult
      {
         if (request == null)
            throw new ArgumentNullException("request");

         // Linear scan over all results, so each lookup costs O(n); the first result whose request
         // equals the given one wins, so a duplicate request only ever yields the earlier entry.
         for (int i = 0; i < _results.Length; i++)
         {
            // Matching relies on the request type's Equals, not on reference identity; each stored
            // result is assumed to carry a non-null Request.
            if (request.Equals(_results[i].Request))
               return (TResult)_results[i];
         }

         // A request that was never part of this batch is reported as an argument error rather
         // than as a null result.
         throw new ArgumentException(Resources.ERR_Aggregate_RequestNotFound);
      }

      /// <summary>
      /// Count is the number of results held here, which can be smaller than TotalCount when
      /// results are paged.
      /// </summary>
      int IReadOnlyCollection<AFAggregateResult>.Count
      {
         get { return _results.Length; }
      }

      public IEnumerator<AFAggregateResult> GetEnumerator()
      {
         // The cast gives the array's typed enumerator, which walks results in stored order.
         return ((IEnumerable<AFAggregateResult>)_results).GetEnumerator();
      }

      IEnumerator IEnumerable.GetEnumerator()
      {
         return GetEnumerator();
      }
   }
}
