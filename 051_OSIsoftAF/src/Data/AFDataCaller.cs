/*
 * Runs data queries either synchronously or as tasks behind one abstract shape, so calling code
 * can be written once over TResult and pick the caller at run time. AFDataCaller<TValue> hands out
 * a shared synchronous caller, or an asynchronous caller bound to a cancellation token. Each
 * ExecuteQuery overload checks its arguments, forwards to the matching query method, and turns a
 * failure into a value through the query's PackageError, so errors come back as results rather
 * than exceptions. The asynchronous caller differs in letting cancellation escape as an exception
 * instead of packaging it.
 */
using System;
using System.Threading;
using System.Threading.Tasks;
using OSIsoft.AF.Asset;
using OSIsoft.AF.UnitsOfMeasure;

namespace OSIsoft.AF.Data
{
    /// <summary>
    /// TResult is what ExecuteQuery hands back for a TValue result: TValue itself for the
    /// synchronous caller, Task&lt;TValue&gt; for the asynchronous one.
    /// </summary>
    internal abstract class AFDataCaller<TValue, TResult>
        where TValue : class
    {
        /// <summary>
        /// Data methods an attribute must support for this caller to be used; the synchronous
        /// caller asks for none.
        /// </summary>
        public abstract AFDataMethods RequiredDataMethods { get; }

        public abstract bool IsSupported(AFAttribute attribute);


        /// <summary>
        /// Overload for a query that reads from an already resolved AFData object; the four
        /// overloads differ only in which query interface and inputs they forward to.
        /// </summary>
        public abstract TResult ExecuteQuery(IAFRedirectedDataQuery<TValue> query, AFData data, AFDataProvider inputProvider, UOM desiredUOM);


        public abstract TResult ExecuteQuery(IAFDataReferenceQuery<TValue> query, AFAttribute attribute, AFDataReference dataReference, AFDataProvider inputProvider, UOM desiredUOM);


        /// <summary>
        /// Variant where input attributes and their values are passed in directly instead of being
        /// read through an input provider.
        /// </summary>
        public abstract TResult ExecuteQuery(IAFDataReferenceQueryWithInputs<TValue> query, AFAttribute attribute, AFDataReference dataReference, AFAttributeList inputAttributes, AFValues inputValues, UOM desiredUOM);

        public abstract TResult ExecuteQuery(IExecutableDataQuery<TValue> query, AFAttribute attribute, AFDataProvider inputProvider, UOM desiredUOM);


        /// <summary>
        /// Lifts a value already at hand into TResult without running a query, so it can be
        /// returned through the same path as a queried result.
        /// </summary>
        public abstract TResult Wrap(TValue value);
    }

    internal static class AFDataCaller<TValue>
        where TValue : class
    {
        /// <summary>
        /// One stateless synchronous caller is shared by every user of this TValue.
        /// </summary>
        public static AFDataCaller<TValue, TValue> Sync { get; } = new SyncCaller();

        public static AFDataCaller<TValue, Task<TValue>> CreateAsync(CancellationToken cancellationToken)
        {
            // a token that can never be canceled shares one caller, to reduce the cost of checking for cancellation
            if (cancellationToken.CanBeCanceled)
            {
                return new AsyncCaller(cancellationToken);
            }

            return AsyncNoCancellation;
        }

        /// <summary>
        /// Shared per closed TValue type; since CancellationToken.None cannot be canceled, its
        /// cancellation checks do not throw.
        /// </summary>
        private static readonly AFDataCaller<TValue, Task<TValue>> AsyncNoCancellation = new AsyncCaller(CancellationToken.None);

        private sealed class SyncCaller : AFDataCaller<TValue, TValue>
        {
            public override AFDataMethods RequiredDataMethods => AFDataMethods.None;

            public override bool IsSupported(AFAttribute attribute)
            {
                // Every attribute is accepted, because a synchronous query needs no special data
                // method.
                return true;
            }

            public override TValue Wrap(TValue value)
            {
                return value;
            }

            public override TValue ExecuteQuery(IAFRedirectedDataQuery<TValue> query, AFData data, AFDataProvider inputProvider, UOM desiredUOM)
            {
                // Null arguments are thrown before the try block, so they reach the caller instead
                // of being packaged as an error value.
                if (query == null) throw new ArgumentNullException(nameof(query));
                if (data == null) throw new ArgumentNullException(nameof(data));

                try
                {
                    return query.QueryData(data, inputProvider, desiredUOM);
                }
                catch (Exception error)
                {
                    // Any exception from the query, whatever its type, becomes a packaged error
                    // value tied to data.Attribute instead of propagating.
                    return query.PackageError(data.Attribute, error);
                }
            }

            public override TValue ExecuteQuery(IAFDataReferenceQuery<TValue> query, AFAttribute attribute, AFDataReference dataReference, AFDataProvider inputProvider, UOM desiredUOM)
            {
                if (query == null) throw new ArgumentNullException(nameof(query));

                try
                {
                    return query.QuerySourceDataReference(attribute, dataReference, inputProvider, desiredUOM);
                }
                catch (Exception error)
                {
                    return query.PackageError(attribute, error);
                }
            }

            public override TValue ExecuteQuery(IAFDataReferenceQueryWithInputs<TValue> query, AFAttribute attribute, AFDataReference dataReference, AFAttributeList inputAttributes, AFValues inputValues, UOM desiredUOM)
            {
                if (query == null) throw new ArgumentNullException(nameof(query));

                try
                {
                    return query.QuerySourceDataReference(attribute, dataReference, inputAttributes, inputValues, desiredUOM);
                }
                catch (Exception error)
                {
                    return query.PackageError(attribute, error);
                }
            }

            public override TValue ExecuteQuery(IExecutableDataQuery<TValue> query, AFAttribute attribute, AFDataProvider inputProvider, UOM desiredUOM)
            {
                if (query == null) throw new ArgumentNullException(nameof(query));

                try
                {
                    // The desired unit is attached to the query itself, and the query runs through
                    // InputAnalyzer with the input provider rather than being called directly.
                    return InputAnalyzer.ExecuteWithVisitor(query.WithDesiredUOM(desiredUOM), attribute, inputProvider);
                }
                catch (Exception error)
                {
                    return query.PackageError(attribute, error);
                }
            }
        }


        private sealed class AsyncCaller : AFDataCaller<TValue, Task<TValue>>
        {

            /// <summary>
            /// Passed to every asynchronous query call and checked both before it starts and after
            /// it fails.
            /// </summary>
            private readonly CancellationToken _cancellationToken;

            public AsyncCaller(CancellationToken cancellationToken)
            {
                _cancellationToken = cancellationToken;
            }

            /// <summary>
            /// When a task scheduler for async emulation is set globally, no native asynchronous
            /// support is required; otherwise the attribute must offer AFDataMethods.Asynchronous.
            /// </summary>
            public override AFDataMethods RequiredDataMethods => AFGlobalSettings.TaskSchedulerForAsyncEmulation != null ? AFDataMethods.None : AFDataMethods.Asynchronous;

            public override bool IsSupported(AFAttribute attribute)
            {
                // A null attribute is reported as unsupported rather than throwing.
                return attribute?.IsSupportedDataMethod(AFDataMethods.Asynchronous) ?? false;
            }

            public override Task<TValue> Wrap(TValue result)
            {
                // Returns an already completed task holding the value.
                return Task.FromResult(result);
            }

            public override async Task<TValue> ExecuteQuery(IAFRedirectedDataQuery<TValue> query, AFData data, AFDataProvider inputProvider, UOM desiredUOM)
            {
                if (query == null) throw new ArgumentNullException(nameof(query));
                if (data == null) throw new ArgumentNullException(nameof(data));

                // Checked before the query starts, so a token canceled beforehand ends the
                // returned task as canceled without invoking the query.
                _cancellationToken.ThrowIfCancellationRequested();

                try
                {
                    // ConfigureAwait(false) lets the continuation run without returning to the
                    // caller's synchronization context.
                    return await query.QueryDataAsync(data, inputProvider, desiredUOM, _cancellationToken).ConfigureAwait(false);
                }
                catch (OperationCanceledException)
                {
                    // Cancellation is rethrown unchanged so it is never packaged as a data error.
                    throw;
                }
                catch (Exception error)
                {
                    // If the token was canceled while the query failed with some other exception,
                    // cancellation is reported instead; only failures on a token that is still
                    // live become packaged error values.
                    _cancellationToken.ThrowIfCancellationRequested();
                    return query.PackageError(data.Attribute, error);
                }
            }

            public override async Task<TValue> ExecuteQuery(IAFDataReferenceQuery<TValue> query, AFAttribute attribute, AFDataReference dataReference, AFDataProvider inputProvider, UOM desiredUOM)
            {
                if (query == null) throw new ArgumentNullException(nameof(query));

                _cancellationToken.ThrowIfCancellationRequested();

                try
                {
                    return await query.QuerySourceDataReferenceAsync(attribute, dataReference, inputProvider, desiredUOM, _cancellationToken).ConfigureAwait(false);
                }
                catch (OperationCanceledException)
                {
                    throw;
                }
                catch (Exception error)
                {
                    _cancellationToken.ThrowIfCancellationRequested();
                    return query.PackageError(attribute, error);
                }
            }

            public override async Task<TValue> ExecuteQuery(IAFDataReferenceQueryWithInputs<TValue> query, AFAttribute attribute, AFDataReference dataReference, AFAttributeList inputAttributes, AFValues inputValues, UOM desiredUOM)
            {
                if (query == null) throw new ArgumentNullException(nameof(query));

                _cancellationToken.ThrowIfCancellationRequested();

                try
                {
                    return await query.QuerySourceDataReferenceAsync(attribute, dataReference, inputAttributes, inputValues, desiredUOM, _cancellationToken).ConfigureAwait(false);
                }
                catch (OperationCanceledException)
                {
                    throw;
                }
                catch (Exception error)
                {
                    _cancellationToken.ThrowIfCancellationRequested();
                    return query.PackageError(attribute, error);
                }
            }

            public override async Task<TValue> ExecuteQuery(IExecutableDataQuery<TValue> query, AFAttribute attribute, AFDataProvider inputProvider, UOM desiredUOM)
            {
                if (query == null) throw new ArgumentNullException(nameof(query));

                _cancellationToken.ThrowIfCancellationRequested();

                try
                {
                    // Same flow as the synchronous overload, but through ExecuteWithVisitorAsync,
                    // which also receives the token.
                    return await InputAnalyzer.ExecuteWithVisitorAsync(query.WithDesiredUOM(desiredUOM), attribute, inputProvider, _cancellationToken).ConfigureAwait(false);
                }
                catch (OperationCanceledException)
                {
                    throw;
                }
                catch (Exception error)
                {
                    _cancellationToken.ThrowIfCancellationRequested();
                    return query.PackageError(attribute, error);
                }
            }
        }
    }
}
