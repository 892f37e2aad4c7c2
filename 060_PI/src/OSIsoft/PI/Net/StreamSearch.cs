/*
 * Searches the server for streams and turns each returned row into a T. The constructors build a
 * query table and the attribute table that is sent with every request, and record which attributes
 * are passed on to the factory. Results are paged: each GetPoints call asks for up to _blockSize
 * rows, a Bookmark shared across calls carries the position, and HasMoreItem reads the handle
 * status to decide whether to fetch again. FindStreams and FindStreamsAsync page lazily through
 * all blocks, while GetStreams and GetStreamsAsync read only the first block. Dispose releases
 * both tables.
 */
using OSIsoft.PI.Configuration;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;
using OSIsoft.PI.Net.ServiceOperations;

namespace OSIsoft.PI.Net
{
    internal class StreamSearch<T> : IDisposable
    {
        /// <summary>
        /// Largest row count requested by each GetPoints call.
        /// </summary>
        private readonly int _blockSize;

        private readonly VariantTableTable _query;
        private readonly VariantTable _attributes = new VariantTable();
        /// <summary>
        /// Built only by the factory constructor and passed to row.ToEnumerable for every row.
        /// </summary>
        private readonly HashSet<StreamAttributeIdentifier> _filteredAttributes = new HashSet<StreamAttributeIdentifier>();
        private readonly ClientChannel _channel;
        private readonly Func<IVariantTableTable, IEnumerable<T>> _marshal;
        /// <summary>
        /// When true, GetPoints is told to return all attributes, and _attributes stays empty.
        /// </summary>
        private readonly bool _allAttributes;

        private static VariantTableTable GetQueryTable(IEnumerable<StreamQuery> query)
        {
            var table = new VariantTableTable();

            // Keys are 1-based strings in query order; three queries become "1", "2" and "3".
            var index = 1;
            foreach (var q in query)
            {
                table.Add(index.ToString(), q.Query);
                index++;
            }

            return table;
        }

        public StreamSearch(ClientChannel channel, IEnumerable<StreamQuery> query, Func<IVariantTableTable, IEnumerable<T>> marshal, int blockSize)
        {
            _channel = channel;
            _blockSize = blockSize;
            _marshal = marshal;
            _query = GetQueryTable(query);

            // Only the point ID is requested; the caller's marshal delegate interprets the rows.
            _attributes.AddStreamSearch(StreamAttributes.PointIdAttribute, null);
        }

        public StreamSearch(ClientChannel channel, IEnumerable<StreamQuery> query, StreamFactory<T> factory, int blockSize, StreamSearchDefaultAttributes defaultAttribute, IEnumerable<StreamAttributeIdentifier> attributes = null)
        {
            _channel = channel;
            _blockSize = blockSize;
            _marshal = results => Marshal(results, factory);

            var nativeAttributes = new List<StreamAttributeIdentifier>();

            switch (defaultAttribute)
            {
                case StreamSearchDefaultAttributes.AllAttributes:
                    _allAttributes = true;
                    _query = GetQueryTable(query);
                    // Returns before the attribute setup below, so no attributes are listed and
                    // _filteredAttributes stays empty.
                    return;
                case StreamSearchDefaultAttributes.StreamProperties:
                    nativeAttributes.Add(StreamAttributes.StepAttribute);
                    nativeAttributes.Add(StreamAttributes.PointTypeAttribute);
                    Version serverVersion;
                    // The future attribute is requested only from servers that report future-data
                    // support; Marshal checks the same condition before reading it.
                    if (channel.ServerVersion.SupportFutureData(out serverVersion))
                    {
                        nativeAttributes.Add(StreamAttributes.FutureAttribute);
                    }
                    break;
            }

            var pointIdAttribute = StreamAttributes.PointIdAttribute;
            nativeAttributes.Add(pointIdAttribute);

            _query = new VariantTableTable();

            var index = 1;
            foreach (var q in query)
            {
                _query.Add(index.ToString(), q.Query);
                index++;

                foreach (var attribute in q.Identifiers)
                {
                    // An attribute named by a query counts for the factory only when
                    // TryAddStreamAttribute succeeds for it and it is not the point ID.
                    if (_attributes.TryAddStreamAttribute(attribute) && !attribute.Equals(pointIdAttribute))
                    {
                        _filteredAttributes.Add(attribute);
                    }
                }
            }

            if (attributes != null)
            {
                foreach (var attribute in attributes)
                {
                    // An explicit attribute that TryAddStreamAttribute does not add is taken out
                    // of _filteredAttributes; one that it does add is not put into that set.
                    if (!_attributes.TryAddStreamAttribute(attribute))
                        _filteredAttributes.Remove(attribute);
                }
            }

            foreach (var attribute in nativeAttributes)
            {
                // Native attributes, including the point ID, join _filteredAttributes only when
                // this call adds them to the request; an attribute already added above keeps its
                // earlier membership.
                if (_attributes.TryAddStreamAttribute(attribute))
                    _filteredAttributes.Add(attribute);
            }
        }

        /// <summary>
        /// Each block gets its own OperationHandle, while the bookmark persists across blocks.
        /// Nothing is requested until enumeration starts, and the next request is sent only when
        /// the consumer asks past the current block.
        /// </summary>
        private IEnumerable<IVariantTableTable> Excecute()
        {
            using (var bookmark = new Bookmark())
            {
                bool moreItem;
                do
                {
                    using (var handle = new OperationHandle(_channel, PIObjectType.User, isAuthenticationRequired: true))
                    {
                        var result = GetOneBlock(handle, bookmark);
                        // Read before the yield, because the handle is disposed as soon as the
                        // consumer resumes.
                        moreItem = HasMoreItem(handle, bookmark);
                        yield return result;
                    }
                } while (moreItem);
            }
        }

        private IVariantTableTable GetOneBlock(OperationHandle handle, Bookmark bookmark)
        {
            // requestedCount is passed by ref, but the value GetPoints leaves in it is not used.
            var requestedCount = _blockSize;
            IVariantTableTable results;
            ServiceOperationFactory.Operations.GetPoints(handle, _query, _attributes, _allAttributes, bookmark, ref requestedCount, out results);

            return results;
        }

        private async Task<IVariantTableTable> GetOneBlockAsync(AsyncOperationHandle handle, Bookmark bookmark)
        {
            var requestedCount = _blockSize;
            IVariantTableTable results;
            ServiceOperationFactory.Operations.GetPoints(handle, _query, _attributes, _allAttributes, bookmark, ref requestedCount, out results);
            // When the handle cannot be awaited, the operation is treated as finished and any
            // recorded error is thrown directly.
            if (handle.IsAwaitable)
            {
                await handle;
            }
            else if (handle.Error != null)
                throw handle.Error;

            return results;
        }

        /// <summary>
        /// Yields one task per block. When the consumer advances, Wait blocks until the current
        /// task ends before the status is checked. Blocks therefore run one after another, and the
        /// bookmark is current for the next request; a faulted task makes Wait throw
        /// AggregateException.
        /// </summary>
        private IEnumerable<Task<IVariantTableTable>> ExecuteAsync()
        {
            using (var bookmark = new Bookmark())
            {
                bool hasMoreItem;
                do
                {
                    using (var handle = new AsyncOperationHandle(_channel))
                    {
                        var task = GetOneBlockAsync(handle, bookmark);
                        yield return task;
                        task.Wait();

                        hasMoreItem = HasMoreItem(handle, bookmark);
                    }
                } while (hasMoreItem);
            }
        }

        /// <summary>
        /// Status 0 continues only while the bookmark says so, -10568 ends the search without an
        /// error, and any other code throws the handle's error.
        /// </summary>
        private static bool HasMoreItem(OperationHandle handle, Bookmark bookmark)
        {
            switch (handle.Status.Code)
            {
                case 0:
                    return bookmark.Continue;
                case -10568:
                    return false;
                default:
                    throw handle.Error;
            }
        }

        private IEnumerable<T> Marshal(IVariantTableTable results, StreamFactory<T> factory)
        {
            var pointId = StreamAttributes.PointIdAttribute;
            var pointType = StreamAttributes.PointTypeAttribute;
            var future = StreamAttributes.FutureAttribute;
            var isStep = StreamAttributes.StepAttribute;

            // Without a factory, each block yields a single default(T) instead of one item per
            // row.
            if (factory != null)
            {
                foreach (var result in results)
                {
                    // The row is disposed once the consumer moves past the item built from it.
                    using (var row = result.Value)
                    {
                        uint id;
                        row.TryGetValue(pointId.NativeName, out id);
                        // Convert.ToInt32 throws OverflowException for an ID above int.MaxValue.
                        var s = new Stream(_channel, Convert.ToInt32(id), result.Key);

                        byte type;
                        if (row.TryGetValue(pointType.NativeName, out type))
                        {
                            s.Type = (PointType)type;
                        }

                        byte isFuture;
                        sbyte step;
                        Version version;
                        if (_channel.ServerVersion.SupportFutureData(out version) && row.TryGetValue(future.NativeName, out isFuture))
                        {
                            // Only a stored value of 1 sets IsFuture or IsStep to true; any other
                            // value gives false.
                            s.IsFuture = isFuture == 1;
                        }

                        if (row.TryGetValue(isStep.NativeName, out step))
                        {
                            s.IsStep = step == 1;
                        }

                        yield return factory(s, row.ToEnumerable(_filteredAttributes));
                    }
                }
            }
            else
            {
                yield return default(T);
            }

            // The block's table is disposed only when this iterator runs to its end.
            results.Dispose();
        }

        public IEnumerable<T> FindStreams()
        {
            // Select and SelectMany keep the search lazy, so each block is fetched only after the
            // previous block's items are used up.
            return Excecute().Select(_marshal).SelectMany(t => t);
        }

        public IEnumerable<Task<IEnumerable<T>>> FindStreamsAsync()
        {
            // Each task completes with the marshaled block; t.Result rethrows a failed fetch as
            // AggregateException.
            return ExecuteAsync().Select(task => task.ContinueWith(t => _marshal(t.Result)));
        }

        public async Task<IEnumerable<T>> GetStreamsAsync()
        {
            using (var bookmark = new Bookmark())
            using (var handle = new AsyncOperationHandle(_channel))
            {
                // ConfigureAwait(false) lets the rest of the method run without the captured
                // synchronization context; only this first block is read.
                var results = await GetOneBlockAsync(handle, bookmark).ConfigureAwait(false);
                // The result is not used, but a status other than 0 or -10568 still throws here.
                var hasMoreItem = HasMoreItem(handle, bookmark);

                return _marshal(results);
            }
        }

        /// <summary>
        /// Synchronous single-block counterpart of GetStreamsAsync, using an authenticated user
        /// operation handle.
        /// </summary>
        public IEnumerable<T> GetStreams()
        {
            using (var bookmark = new Bookmark())
            using (var handle = new OperationHandle(_channel, PIObjectType.User, isAuthenticationRequired: true))
            {
                var results = GetOneBlock(handle, bookmark);
                var hasMoreItem = HasMoreItem(handle, bookmark);

                return _marshal(results);
            }
        }

        public void Dispose()
        {
            // Disposes the two tables that every request uses, so call it only after all
            // enumeration has ended.
            _query.Dispose();
            _attributes.Dispose();
        }
    }
}
