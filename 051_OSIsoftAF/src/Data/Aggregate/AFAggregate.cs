/*
 * Runs a set of aggregate requests over the items a binding factory yields, in a synchronous and
 * an asynchronous form. Both build one observer from all requests, feed it every item once in
 * enumeration order, and extract the combined results at the end. A failure while finding or
 * feeding items becomes an error result in the returned collection rather than an exception.
 */
using System;
using System.Collections.Generic;
using System.Threading;
using System.Threading.Tasks;

namespace OSIsoft.AF.Data.Aggregate
{
    /// <summary>
    /// Runs aggregate requests over the items a binding factory finds (for example the objects of a
    /// search): every item is passed once through one observer built for all the requests.
    /// </summary>
    internal static class AFAggregate
    {
        internal static AFAggregateResultCollection Aggregate<TItem>(FieldBindingFactory<TItem> bindingFactory, IEnumerable<AFAggregateRequest> aggregateRequests)
        {
            if (bindingFactory == null)
                throw new ArgumentNullException(nameof(bindingFactory));
            if (aggregateRequests == null)
                throw new ArgumentNullException(nameof(aggregateRequests));

            var builder = new AggregateBuilder(aggregateRequests);
            // With no usable requests the items are never enumerated; only the factory's total
            // count is returned, together with an empty result set.
            if (builder.IsEmpty)
                return new AFAggregateResultCollection(new AFAggregateResult[0], null, bindingFactory.GetTotalCount());

            AggregateObserver<TItem> observer = builder.ToObserver(bindingFactory);
            try
            {
                foreach (TItem item in bindingFactory.FindItems())
                    observer.OnNext(item);
            }
            catch (Exception ex) when (!(ex is OutOfMemoryException))
            {
                // Any failure except OutOfMemoryException is packaged by the observer instead of
                // propagating, including one thrown partway through the items.
                return observer.CreateErrorResult(ex);
            }
            return observer.ExtractResults();
        }

        internal static async Task<AFAggregateResultCollection> AggregateAsync<TItem>(FieldBindingFactory<TItem> bindingFactory, IEnumerable<AFAggregateRequest> aggregateRequests, CancellationToken cancellationToken)
        {
            if (bindingFactory == null)
                throw new ArgumentNullException(nameof(bindingFactory));
            if (aggregateRequests == null)
                throw new ArgumentNullException(nameof(aggregateRequests));

            var builder = new AggregateBuilder(aggregateRequests);
            if (builder.IsEmpty)
                return new AFAggregateResultCollection(new AFAggregateResult[0], null, bindingFactory.GetTotalCount());

            AggregateObserver<TItem> observer = builder.ToObserver(bindingFactory);
            try
            {
                IEnumerable<TItem> items = await bindingFactory.FindItemsAsync(cancellationToken).ConfigureAwait(false);
                foreach (TItem item in items)
                {
                    // Checked before each item, so cancellation can stop a long enumeration
                    // between items and not only while FindItemsAsync is running.
                    cancellationToken.ThrowIfCancellationRequested();
                    observer.OnNext(item);
                }
            }
            catch (OperationCanceledException)
            {
                // Cancellation propagates to the caller; without this clause the general handler
                // below would turn it into an error result.
                throw;
            }
            catch (Exception ex) when (!(ex is OutOfMemoryException))
            {
                return observer.CreateErrorResult(ex);
            }
            return observer.ExtractResults();
        }
    }
}
